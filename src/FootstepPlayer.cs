/*
 * Plays the attached FMOD emitter when PlaySound is called.
 */
using UnityEngine;
using FMODUnity;


public class FootstepPlayer : MonoBehaviour
{
    public StudioEventEmitter emit;

    public void PlaySound()
    {
        emit.Play();
    }
}
