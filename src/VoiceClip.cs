/*
 * One voice line tied to an FMOD event, with one instance per attached object or a single
 * unattached instance, plus a priority, a percent chance and a cooldown. PlayClip checks, in
 * order, the cooldown, whether its own first instance is playing, and a random roll. It then
 * weighs itself against the VoiceManager's currentVoiceClip: it gives way to an equal or higher
 * priority, unless both priorities are equal and above 7, in which case the old line is cut off.
 * On success it becomes currentVoiceClip, starts its instances and runs CoolOffRoutine on the
 * manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FMOD.Studio;
using FMODUnity;

[System.Serializable]
public class VoiceClip
{
    /// <summary>
    /// Result of PlayClip; only Complete means the line started.
    /// </summary>
    public enum ReturnReason
    {
        Complete,
        NeedsCoolDown,
        MissedChance,
        AlreadyPlaying,
        PlayingHigherPrioritySound
    }

    public string studioEvent;

    public int priority;

    public float chanceToPlay;

    public GameObject[] objectsAttachedTo;

    public float coolOff, currentCoolOff;

    VoiceManager manager;

    List<EventInstance> eventInstance = new List<EventInstance>();

    /// <summary>
    /// Reads only instance 0, so with several attached instances the playing check rests on the
    /// first.
    /// </summary>
    PLAYBACK_STATE PlayBackState
    {
        get
        {
            PLAYBACK_STATE playbackState;

            eventInstance[0].getPlaybackState(out playbackState);

            return playbackState;
        }

    }

    // Creates a voice clip not using the VoiceLineSO
    public VoiceClip(VoiceManager vm, string e, int p, float chance, float CoolOff = 0.0f, GameObject[] attachedTo = null)
    {
        manager = vm;

        studioEvent = e;

        priority = p;

        chanceToPlay = chance;

        objectsAttachedTo = attachedTo;

        coolOff = CoolOff;

        // Unlike the VoiceLineSO constructor, this one does not attach instances; PlayClip
        // attaches each one before starting it.
        if (attachedTo != null)
        {
            for (int i = 0; i < objectsAttachedTo.Length; i++)
            {
                eventInstance.Add(RuntimeManager.CreateInstance(studioEvent));
            }
        }
        else
        {
            eventInstance.Add(RuntimeManager.CreateInstance(studioEvent));
        }
    }

    public VoiceClip(VoiceManager vm, VoiceLineSO so, GameObject[] attachedTo = null)
    {
        manager = vm;

        studioEvent = so.studioEvent;

        priority = so.priority;

        chanceToPlay = so.chanceToPlay;

        objectsAttachedTo = attachedTo;

        coolOff = so.coolOff;

        if (attachedTo != null)
        {
            for (int i = 0; i < objectsAttachedTo.Length; i++)
            {
                eventInstance.Add(RuntimeManager.CreateInstance(studioEvent));
                RuntimeManager.AttachInstanceToGameObject(eventInstance[i], attachedTo[i].transform);
            }
        }
        else
        {
            eventInstance.Add(RuntimeManager.CreateInstance(studioEvent));
        }
    }

    public EventInstance GetInstance() { return eventInstance[0]; }

    public ReturnReason PlayClip(float extraChance = 0.0f)
    {
        // Integer Random.Range returns 0 to 99, so chanceToPlay is a percentage: with chance 30
        // and no extra, rolls 31 to 99 miss, 69 out of 100.
        float playChance = UnityEngine.Random.Range(0, 100);

        // An extraChance of exactly 100 skips the cooldown and also makes the roll pass.
        if (currentCoolOff > 0 && extraChance != 100) 
        {  return ReturnReason.NeedsCoolDown; } 

        if (PlayBackState == PLAYBACK_STATE.PLAYING) 
        { return ReturnReason.AlreadyPlaying; }

        if (playChance > chanceToPlay + extraChance) 
        { return ReturnReason.MissedChance; }

        if (manager.currentVoiceClip != null &&
            manager.currentVoiceClip.eventInstance != null &&
            manager.currentVoiceClip.PlayBackState == FMOD.Studio.PLAYBACK_STATE.PLAYING)
        {
            if (manager.currentVoiceClip.priority >= priority)
            {
                if (manager.currentVoiceClip.priority > 7 && priority == manager.currentVoiceClip.priority)
                {
                    foreach (EventInstance instance in manager.currentVoiceClip.eventInstance)
                    {
                        instance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
                    }
                }
                else { return ReturnReason.PlayingHigherPrioritySound; }
            }
            else
            {
                foreach (EventInstance instance in manager.currentVoiceClip.eventInstance)
                {
                    instance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
                }
            }
        }

        manager.currentVoiceClip = this;

        if (objectsAttachedTo != null)
        {
            for (int i = 0; i < eventInstance.Count; i++)
            {
                // Instance i follows object i, so objectsAttachedTo needs at least as many entries
                // as there are instances.
                RuntimeManager.AttachInstanceToGameObject(eventInstance[i], objectsAttachedTo[i].transform);
                eventInstance[i].start();
            }
        }
        else
        {
            eventInstance[0].start();
        }

        currentCoolOff = coolOff;

        PlayerReferences.instance.voiceManager.ResetOneLiner();

        manager.StartCoroutine(CoolOffRoutine());

        return ReturnReason.Complete;
    }

    public IEnumerator CoolOffRoutine()
    {
        while (currentCoolOff > 0)
        {
            // Unscaled time lets the cooldown keep running while time is paused or slowed.
            currentCoolOff -= Time.unscaledDeltaTime;

            yield return null;
        }
    }
}
