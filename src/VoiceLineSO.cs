/*
 * Asset holding one voice line's FMOD event together with its priority, play chance and cool-off.
 */
using FMODUnity;
using UnityEngine;

[CreateAssetMenu(fileName = "Voice Line", menuName = "Viscerafest/Voice Line", order = 1)]
public class VoiceLineSO : ScriptableObject
{
    [EventRef] public string studioEvent;

    public int priority;
    public float chanceToPlay;
    public float coolOff;
}
