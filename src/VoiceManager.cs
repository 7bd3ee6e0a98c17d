/*
 * Builds a VoiceClip for each configured voice line asset, exposes them to other scripts and
 * tracks the currently playing clip. One-liners get a growing extra chance after each missed roll.
 * Each completed one-liner restarts the idle line's cool-off, so idle lines wait.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class VoiceManager : MonoBehaviour
{
    [SerializeField] private VoiceLineSO oneLinerSO;
    [SerializeField] private VoiceLineSO screamLineSO;
    [SerializeField] private VoiceLineSO bhoppingSO;
    [SerializeField] private VoiceLineSO landingGruntSO;
    [SerializeField] private VoiceLineSO painGruntSO;
    [SerializeField] private VoiceLineSO idleLineSO;
    [HideInInspector] public VoiceClip oneLiner;
    [HideInInspector] public VoiceClip bhopping;
    [HideInInspector] public VoiceClip landingGrunt;
    [HideInInspector] public VoiceClip painGrunt;
    [HideInInspector] public VoiceClip idleLine;
    [HideInInspector] public VoiceClip screamLine;
    
    public VoiceClip currentVoiceClip;

    /// <summary>
    /// Extra chance passed to the one-liner clip. It grows by 5 on each missed roll and returns to
    /// 0 on any other result, so two misses in a row give 10.
    /// </summary>
    private float extraChanceForOneLiner;

    /// <summary>
    /// Builds the clips in Awake, before any Start runs in the scene, and starts the idle cool-off
    /// with ResetOneLiner.
    /// </summary>
    private void Awake()
    {
        oneLiner = new VoiceClip(this, oneLinerSO);
        bhopping = new VoiceClip(this, bhoppingSO);
        landingGrunt = new VoiceClip(this, landingGruntSO);
        painGrunt = new VoiceClip(this, painGruntSO);
        idleLine = new VoiceClip(this, idleLineSO);
        screamLine = new VoiceClip(this, screamLineSO);
        ResetOneLiner();
    }

    public void PlayOneLiner()
    {
        if (GameManager.GAME_STATE == GameManager.GameState.Dead || !GeneralSettings.globalSettings.oneliners) return;
        var result = oneLiner.PlayClip(extraChanceForOneLiner);

        extraChanceForOneLiner = result == VoiceClip.ReturnReason.MissedChance ? extraChanceForOneLiner + 5 : 0;

        if (result == VoiceClip.ReturnReason.Complete)
        {
            ResetOneLiner();
        }
    }

    /// <summary>
    /// Fades the given clip out and clears currentVoiceClip, whichever clip it held.
    /// </summary>
    public void StopLine(VoiceClip clip)
    {
        clip.GetInstance().stop(STOP_MODE.ALLOWFADEOUT);
        currentVoiceClip = null;
    }

    /// <summary>
    /// The running idle cool-off coroutine, kept so a reset cancels it before starting another.
    /// </summary>
    Coroutine idleCoolOff;

    /// <summary>
    /// Restarts the idle line's full cool-off after a one-liner, delaying the next idle line.
    /// </summary>
    public void ResetOneLiner()
    {
        idleLine.currentCoolOff = idleLine.coolOff;
        if (idleCoolOff != null) StopCoroutine(idleCoolOff);
        idleCoolOff = StartCoroutine(idleLine.CoolOffRoutine());
    }

    public void PlayIdleLine()
    {
        idleLine.PlayClip();
    }
}
