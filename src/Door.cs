/*
 * Slides an object between two local positions and saves both positions plus the open state so a
 * reload restores them. Toggle records the new state, waits delay, then sets the target. Update
 * moves toward the target and, on arrival, fires openEvent or closeEvent, plays the finish sound
 * and stops the looping emitter. Two flags track arrival separately so that a move can skip the
 * close-side effects through dontReach. LoadFromFile reads the saved data once, then unsubscribes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.AI;
using FMODUnity;

[RequireComponent(typeof(GenericSerializationClass))]
public class Door : MonoBehaviour
{
    public bool open;
    public float delay;
    public float slideSpeed = 5;
    public Vector3 openPosition;
    public Vector3 closedPosition;

    [FMODUnity.EventRef]
    public string openSound = "event:/Misc. SFX/Doors/door";
    public UnityEvent closeEvent, openEvent;
    [FMODUnity.EventRef]
    public string finishSound;
    public int materialChangeIndex = 1;

    protected bool hasReached = true;
    protected bool hasReached2 = true;

    public bool dontReach;

    /// <summary>
    /// Becomes true once Update has snapped the object exactly onto its target.
    /// </summary>
    public bool doneMoving //If we want to wait for an SO to finish moving
    {
        get
        {
            return transform.localPosition == targetPosition;
        }
    }

    Vector3 targetPosition;
    protected StudioEventEmitter aud;
    public bool l3Door;
    Renderer rend;

    GenericSerializationClass generic;

    bool subbed;

    private void Awake()
    {
        SubscribeToDelegate();
    }

    public void SubscribeToDelegate()
    {
        // The guard means a second call neither subscribes twice nor appends the positions again.
        if (subbed) return;
        generic = GetComponent<GenericSerializationClass>();
        // A fresh object writes its state into the attributes. Slot 0 is the open flag, and
        // strings 0 and 1 are the open and closed positions; LoadFromFile and the Change methods
        // rely on this layout.
        if (!GameManager.LoadingQuickSave)
        {
            generic.genericAttributes.specialSerialization[0] = open ? 1 : 0;

            generic.genericAttributes.specialSerializationStrings.Add(openPosition.ToStringLong());
            generic.genericAttributes.specialSerializationStrings.Add(closedPosition.ToStringLong());
        }

        generic.DeserializeDelegate += LoadFromFile;
        subbed = true;
    }

    protected virtual void Start()
    {
        TryGetComponent(out aud);

        rend = GetComponent<Renderer>();

        targetPosition = open ? openPosition : closedPosition;
    }

    /// <summary>
    /// Any component equal to 9999 is treated as a failed parse and replaced by that component of
    /// origValue, and an error is logged.
    /// </summary>
    Vector3 SafePosition(Vector3 targetParse, Vector3 origValue)
    {
        bool success = true;

        if (targetParse.x == 9999)
        {
            targetParse.x = origValue.x;
            success = false;
        }
        if (targetParse.y == 9999)
        {
            targetParse.y = origValue.y;
            success = false;
        }
        if (targetParse.z == 9999)
        {
            targetParse.z = origValue.z;
            success = false;
        }  
        
        if (!success)
        {
            Debug.LogError(string.Format("{0} failed to parse closed/open values! Original value: {1}", this.name, origValue));
        }

        return targetParse;
    }

    public virtual void LoadFromFile()
    {
        // Positions are restored only if saved strings exist, and then both index 0 and index 1
        // are read.
        if (generic.genericAttributes.specialSerializationStrings.Count > 0)
        {
            openPosition = SafePosition(generic.genericAttributes.specialSerializationStrings[0].ToVector(), openPosition);
            closedPosition = SafePosition(generic.genericAttributes.specialSerializationStrings[1].ToVector(), closedPosition);
        }

        open = generic.genericAttributes.specialSerialization[0] != 0;

        targetPosition = open ? openPosition : closedPosition;

        // A door restored away from its target gets both flags cleared, so it slides the rest of
        // the way and fires its arrival events. A door already at its target stays silent.
        if (Vector3.Distance(transform.localPosition, targetPosition) > 0.05f)
        {
            hasReached2 = false;
            hasReached = false;
        }
        else
        {
            hasReached = true;
            hasReached2 = true;
        }

        generic.DeserializeDelegate -= LoadFromFile;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        // The positions are local, so they are drawn relative to world position minus local
        // position.
        Gizmos.DrawLine(transform.position + openPosition - transform.localPosition, transform.position + closedPosition - transform.localPosition);

        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position + closedPosition - transform.localPosition, 0.25f);

        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(transform.position + openPosition - transform.localPosition, Vector3.one * 0.25f);
    }

    public void SetDelay(float newDelay)
    {
        delay = newDelay;
    }

    public void SetSpeed(float newSpeed)
    {
        slideSpeed = newSpeed;
    }

    protected virtual void Update()
    {
        if (GameManager.LoadingQuickSave) return;

        // Speed is slideSpeed times 7 units per second, which is 35 with the default of 5.
        transform.localPosition = Vector3.MoveTowards(transform.localPosition, targetPosition, (slideSpeed * 7) * Time.deltaTime);

        // hasReached2 drives only openEvent, which fires on arrival at openPosition. Only
        // inspector-assigned listeners are counted, so events whose listeners are all added at
        // runtime are never invoked here.
        if (Vector3.Distance(transform.localPosition, targetPosition) < 0.05f && !hasReached2)
        {
            hasReached2 = true;
            transform.localPosition = targetPosition;
            if (openEvent.GetPersistentEventCount() > 0 && targetPosition == openPosition)
            {
                openEvent.Invoke();
            }
        }

        if (Vector3.Distance(transform.localPosition, targetPosition) < 0.05f && !hasReached)
        {
            hasReached = true;

            if (closeEvent.GetPersistentEventCount() > 0)
            {
                // A door with l3Door set fires closeEvent on arrival at either end; other doors
                // fire it only at closedPosition.
                if(targetPosition == closedPosition && !l3Door || l3Door)
                {
                    closeEvent.Invoke();
                }
            }

            transform.localPosition = targetPosition;

            if (finishSound != "")
                RuntimeManager.PlayOneShotAttached(finishSound, gameObject);

            aud?.Stop();
        }
        else
        {
            // While the door is moving, the emitter is restarted whenever it has stopped.
            if (aud && !hasReached)
            {
                if(aud.Event != null)
                {
                    if(!aud.IsPlaying() && aud.enabled)
                        aud.Play();
                }
            }
        }
    }

    public void ResetHasReached()
    {
        hasReached = true;
        hasReached2 = true;
    }

    public void ChangeMaterial(Material newMat)
    {
        // The materials array is a copy, so the changed array must be assigned back.
        var mat = rend.materials;
        mat[materialChangeIndex] = newMat;
        rend.materials = mat;
    }

    public void ChangeOpenYPosition(float newPosition)
    {
        openPosition.y = newPosition;
        // The saved string is updated too, so a later save keeps the new height.
        generic.genericAttributes.specialSerializationStrings[0] = openPosition.ToStringLong();
    }

    public void ChangeClosedYPosition(float newPosition)
    {
        closedPosition.y = newPosition;
        generic.genericAttributes.specialSerializationStrings[1] = closedPosition.ToStringLong();
    }

    public void ToggleOpen()
    {
        StartCoroutine(Toggle(!open));
    }

    public void ToggleOpen(bool _open)
    {
        if(_open == open) return;

        StartCoroutine(Toggle(_open));
    }

    public void DontReach(bool yes)
    {
        dontReach = yes;
    }

    protected virtual IEnumerator Toggle(bool _open)
    {
        // The saved state changes before the delay, so a save made during the wait already records
        // the new state; open itself changes only afterward.
        generic.genericAttributes.specialSerialization[0] = _open ? 1 : 0;
        yield return new WaitForSeconds(delay);

        RuntimeManager.PlayOneShotAttached(openSound, this.gameObject);

        open = _open;

        targetPosition = open ? openPosition : closedPosition;

        hasReached2 = false;
        // With dontReach set, hasReached stays true. This move then fires openEvent but no
        // closeEvent, finish sound or emitter stop, and Update does not restart the emitter.
        if (!dontReach)
        {
            hasReached = false;
            dontReach = false;
        }

        if (aud)
        {
            yield return new WaitForSeconds(0.1f);
            aud.Play();
        }
    }

    public void ResetPath(float timeToReset)
    {
        StartCoroutine(ResetPathRoutine(timeToReset));
    }

    IEnumerator ResetPathRoutine(float timeToReset)
    {
        // Waits for the full toggle, including its delay, then snaps to the new target. The
        // cleared flags make the next Update fire the arrival events at once.
        yield return Toggle(!open);

        transform.localPosition = targetPosition;

        yield return new WaitForSeconds(timeToReset);

        // After timeToReset the door toggles back and moves normally.
        ToggleOpen();
    }
}
