/*
 * Swaps between level segments. Each segment has a parent object, extra objects, a spawn point, an
 * ambient colour and a fade speed. Only one segment is active at a time, tracked by currentSegment
 * and mirrored into specialSerialization[0] of an optional serialization component. When a quick
 * save is loaded, Start restores that index instantly. ChangeSegment fades to black, swaps
 * segments, moves the player to the new spawn and fades back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class LevelSegmentHandler : MonoBehaviour
{
    private Transform player
    {
        get
        {
            return PlayerReferences.instance.playerTransform;
        }
    }
    public SegmentStructure[] segments;
    public Image blackout;
    int currentSegment = 0;
    GenericSerializationClass generic;
    IEnumerator Start()
    {
        TryGetComponent(out generic);
        // The restore waits one frame, then reads the saved index from slot 0.
        if(generic && GameManager.LoadingQuickSave)
        {
            yield return new WaitForEndOfFrame();
            ChangeSegmentQuick(generic.genericAttributes.specialSerialization[0]);
        }
    }
    /// <summary>
    /// Swaps segments at once, with no fade or teleport; the player keeps its position.
    /// </summary>
    public void ChangeSegmentQuick(int index)
    {
        SegmentStructure s = segments[currentSegment];
        currentSegment = index;
        foreach (GameObject g in s.otherParents)
        {
            g.SetActive(false);
        }
        s.segmentParent.SetActive(false);
        segments[currentSegment].segmentParent.SetActive(true);
        foreach (GameObject g in segments[currentSegment].otherParents)
        {
            g.SetActive(true);
        }
        RenderSettings.ambientSkyColor = segments[currentSegment].ambiantLightColor;
        if (generic)
        {
            generic.genericAttributes.specialSerialization[0] = currentSegment;
        }

    }
    public void ChangeSegment(int index)
    {
        // Stopping the running routine first ensures only one change runs at a time.
        StopAllCoroutines();
        StartCoroutine(ChangeSegmentRoutine(index));
    }
    IEnumerator ChangeSegmentRoutine(int index)
    {
        SegmentStructure s = segments[currentSegment];
        // transitionTime is the alpha change per second; at 2, reaching 0.95 takes about 0.48
        // seconds. At zero or below, the swap happens without any fade.
        if(segments[index].transitionTime > 0)
        {
            while (blackout.color.a < 0.95f)
            {
                blackout.color += Color.black * segments[index].transitionTime * Time.deltaTime;
                yield return null;
            }
            blackout.color = Color.black;
        }
        // Unparenting first keeps the player from being deactivated along with an old segment it
        // was a child of.
        player.parent = null;
        foreach (GameObject g in s.otherParents)
        {
            g.SetActive(false);
        }
        s.segmentParent.SetActive(false);
        // Changed only now, so a change that cancels this one during the fade still turns off
        // the segment that is active.
        currentSegment = index;
        segments[currentSegment].segmentParent.SetActive(true);
        foreach (GameObject g in segments[currentSegment].otherParents)
        {
            g.SetActive(true);
        }
        player.position = segments[currentSegment].segmentSpawn.position;
        PlayerReferences.instance.mouseLook.yRotation = segments[currentSegment].segmentSpawn.transform.eulerAngles.y;
        RenderSettings.ambientSkyColor = segments[currentSegment].ambiantLightColor;
        // KillVelocity clears the player's movement after the teleport.
        PlayerReferences.instance.movement.KillVelocity();
        
        if (segments[currentSegment].transitionTime > 0)
        {
            while (blackout.color.a > 0.05f)
            {
                blackout.color -= Color.black * segments[index].transitionTime * Time.deltaTime;
                yield return null;
            }
            blackout.color = new Color(0, 0, 0, 0);
        }
        if (generic)
        {
            generic.genericAttributes.specialSerialization[0] = currentSegment;
        }
    }
}
