/*
 * Cycles laser doors through three interval phases until a fight or finish phase stops the cycle.
 * Every write to currentPhase saves the phase to slot 0, stops iteration for Fighting or Finished,
 * and pings each door. A ping warms doors whose partOfSegment shares a bit with the phase for half
 * an interval, flashes them for 0.1 seconds, then deactivates them; all other doors are activated.
 * Start restores the saved phase and, if it is before Fighting, runs Iterate. Iterate steps
 * Interval1 to 2 to 3 and back every 1.5 intervals.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class C1L7LaserDoors : MonoBehaviour
{
    public Material whiteTexture;
    public Material normalTexture;
    public SequenceSegment segment;
    [ReadOnly]
    public bool iterating = true;
    public float interval = 0.75f;

    public float warmSpeed = 7f;

    public Color warmColor = Color.red;

    /// <summary>
    /// Because these are bit flags, a door can belong to several phases. For example,
    /// Interval1|Interval3 (value 5) is off in both phase 1 and phase 3 and on in phase 2.
    /// </summary>
    [Flags]
    public enum SequenceSegment
    {
        Interval1 = 1 << 0,
        Interval2 = 1 << 1,
        Interval3 = 1 << 2,
        Fighting = 1 << 3,
        Finished = 1 << 4
    }

    SequenceSegment currentPhase
    {
        get
        {
            return segment;
        }

        set
        {
            segment = value;
            generic.genericAttributes.specialSerialization[0] = (int)segment;
            switch (currentPhase)
            {
                case SequenceSegment.Fighting:
                    iterating = false;
                    break;
                case SequenceSegment.Finished:
                    iterating = false;
                    break;
                default:
                    break;
            }
            foreach (C1L7LaserDoor door in doors)
            {
                StartCoroutine(PingDoor(door));
            }
        }
    }

    C1L7LaserDoor[] _doors;
    C1L7LaserDoor[] doors
    {
        get
        {
            // The lookup includes inactive doors, because pinged doors are deactivated. It runs on
            // first use and is then cached.
            if (_doors == null) _doors = FindObjectsOfType<C1L7LaserDoor>(true);
            return _doors;
        }
    }

    GenericSerializationClass generic;

    private void Start()
    {
        generic = GetComponent<GenericSerializationClass>();
        currentPhase = (SequenceSegment)generic.genericAttributes.specialSerialization[0];
        // The values compare numerically: the intervals are 1, 2 and 4 and Fighting is 8. A fresh
        // save holding 0 also passes this test, and Iterate's default case then moves it to
        // Interval1.
        if (currentPhase < SequenceSegment.Fighting)
        {
            StartCoroutine(Iterate());
        }
    }

    public void DoFight()
    {
        currentPhase = SequenceSegment.Fighting;
    }

    public void Finish()
    {
        currentPhase = SequenceSegment.Finished;
    }

    public IEnumerator PingDoor(C1L7LaserDoor d)
    {
        // For example, with segment Interval2 (2), a door with partOfSegment 6 gives 2 & 6 = 2, so
        // it warms, flashes and is hidden. A door with 1 gives 0 and is shown.
        d.warming = (segment & d.partOfSegment) != 0;
        yield return new WaitForSeconds(interval / 2);
        d.warming = false;
        d.flash = (segment & d.partOfSegment) != 0;
        yield return new WaitForSeconds(0.1f);
        if ((segment & d.partOfSegment) != 0)
        {
            d.gameObject.SetActive(false);
        }
        else
        {
            d.gameObject.SetActive(true);
        }
    }

    IEnumerator Iterate()
    {
        // iterating is checked only after each wait, so after DoFight or Finish the loop exits at
        // its next check without another phase change.
        while (iterating)
        {
            switch (currentPhase)
            {
                case SequenceSegment.Interval1:
                    currentPhase = SequenceSegment.Interval2;
                    break;
                case SequenceSegment.Interval2:
                    currentPhase = SequenceSegment.Interval3;
                    break;
                case SequenceSegment.Interval3:
                    currentPhase = SequenceSegment.Interval1;
                    break;
                default:
                    currentPhase = SequenceSegment.Interval1;
                    break;
            }
            // With the default interval of 0.75, phases change every 1.125 seconds, while a ping
            // takes 0.375 + 0.1 = 0.475 seconds.
            yield return new WaitForSeconds(interval * 1.5f);
        }
        yield break;
    }
}
