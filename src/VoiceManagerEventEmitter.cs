using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using FMODUnity;

public class VoiceManagerEventEmitter : MonoBehaviour
{
    [Header("Clip Settings")]
    [EventRef] public bool followOneLinerRule;
    public string studioEvent;
    public int priority = 9;
    public float chance = 100f;
    public float coolOff;
    public bool oneShot = true;
    [Header("Play Options")]
    public bool playOnAwake;
    public float delayOnPlay;
    public GameObject[] attachedTo;
    public UnityEvent afterPlayedEvent;

    bool playing;

    VoiceClip clip;

    void Start()
    {
        clip = NewClip(studioEvent);
        if (playOnAwake) Play();
    }

    // Turning the object off stops the play routine, and Play on an inactive object starts none,
    // so the flag is cleared each time the emitter comes back on.
    void OnEnable() => playing = false;

    // An empty attachedTo array is passed on as null.
    VoiceClip NewClip(string e) => new VoiceClip(PlayerReferences.instance.voiceManager, e, priority, chance, coolOff, attachedTo.Length == 0 ? null : attachedTo);

    public void Play()
    {
        // Ignored while already playing, or when one-liners are switched off globally and this
        // clip follows that rule.
        if (playing || !GeneralSettings.globalSettings.oneliners && followOneLinerRule) return;
        playing = true;

        if (gameObject.activeInHierarchy)
            StartCoroutine(PlayRoutine());
    }

    /// <summary>
    /// Stops the audio from playing
    /// </summary>
    public void Stop() => clip.GetInstance().stop(FMOD.Studio.STOP_MODE.IMMEDIATE);

    /// <summary>
    /// Checks if the audio is playing
    /// </summary>
    /// <returns>Returns true if the audio is playing</returns>
    public bool IsPlaying()
    {
        clip.GetInstance().getPlaybackState(out var state);
        return state == FMOD.Studio.PLAYBACK_STATE.PLAYING || state == FMOD.Studio.PLAYBACK_STATE.STARTING;
    }

    IEnumerator PlayRoutine()
    {
        yield return new WaitForSeconds(delayOnPlay);
        clip.PlayClip(0);

        clip.GetInstance().getPlaybackState(out var state);
    
        // Polls each frame until the event instance reports STOPPED.
        while(state != FMOD.Studio.PLAYBACK_STATE.STOPPED)
        {
            clip.GetInstance().getPlaybackState(out state);
            yield return null;
        }
        // After another event has played, the clip goes back to this emitter's own event.
        if (clip.studioEvent != studioEvent) clip = NewClip(studioEvent);

        // Counts only listeners assigned in the inspector; listeners added only from code will not
        // fire here.
        if(afterPlayedEvent.GetPersistentEventCount() > 0)
            afterPlayedEvent.Invoke();

        // One-shot emitters deactivate themselves, so they cannot play again until reactivated.
        if (oneShot) gameObject.SetActive(false);

        playing = false;
    }

    /// <summary>
    /// Plays another event once on a new clip; refused while one is playing.
    /// </summary>
    public void PlayOtherEvent(string newEvent)
    {
        if (playing) return;
        clip = NewClip(newEvent);
        Play();
    }
}
