/*
 * Fires a UnityEvent after a delay, with only one pending wait at a time, and can carry the
 * remaining wait through a save and reload. When serialization happens, SaveDelay stores the time
 * left, and Start later resumes from that stored value. The event is skipped if the game has
 * ended.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

public class DoEventDelayed : MonoBehaviour
{
    public float delay = 10;
    public UnityEvent _event;
    public bool sendOnStart;
    public bool saveDelayTime;

    GenericSerializationClass _generic;

    /// <summary>
    /// The serialization component is found on first use and cached; when it is absent, Awake,
    /// Start and OnDestroy skip their work.
    /// </summary>
    GenericSerializationClass generic
    {
        get
        {
            if (_generic == null)
            {
                _generic = GetComponent<GenericSerializationClass>();
            }
            return _generic;
        }
    }

    float timeDelayStarted;
    bool routineRunning;

    private void Awake()
    {
        if (generic)
        {
            generic.SerializeDelegate += SaveDelay;
        }
    }

    private IEnumerator Start()
    {
        // Waits until the end of the first frame before reading the saved time, and does nothing
        // if OnEnable has already started the wait.
        yield return new WaitForEndOfFrame();
        if (generic && saveDelayTime && generic.genericAttributes.savedDelayEventTime != 0 && !routineRunning)
        {
            Invoke();
        }
    }

    void SaveDelay()
    {
        // Remaining time is delay minus elapsed time, clamped at 0, and 0 when no delay is running.
        // Example: delay 10, started 3 s ago, saves 7.
        generic.genericAttributes.savedDelayEventTime = routineRunning ? delay - (Time.time - timeDelayStarted) : 0;
        generic.genericAttributes.savedDelayEventTime = Mathf.Clamp(generic.genericAttributes.savedDelayEventTime, 0, float.PositiveInfinity);
    }

    private void OnDestroy()
    {
        if (generic)
        {
            generic.SerializeDelegate -= SaveDelay;
        }
    }

    private void OnEnable()
    {
        if (sendOnStart)
        {
            Invoke();
        }
    }

    public void Invoke()
    {
        // A call made while a wait is pending is ignored rather than restarting the wait.
        if (routineRunning)
        {
            return;
        }
        StartCoroutine(Routine());
    }

    IEnumerator Routine()
    {
        routineRunning = true;
        timeDelayStarted = Time.time;
        if (saveDelayTime)
        {
            if (generic.genericAttributes.savedDelayEventTime != 0)
            {
                // Counted from when the full delay would have started, so that a save during this
                // wait stores what is left of it.
                timeDelayStarted -= delay - generic.genericAttributes.savedDelayEventTime;
                // Example: with delay 10 and 4 s saved, the start moves 6 s back.
                yield return new WaitForSeconds(generic.genericAttributes.savedDelayEventTime);
            }
            else
            {
                yield return new WaitForSeconds(delay);
            }
        }
        else
        {
            yield return new WaitForSeconds(delay);
        }

        if (!EndGameManager.GameEnded)
        {
            _event.Invoke();
        }

        routineRunning = false;
    }
}
