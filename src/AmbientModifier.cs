using FMODUnity;
using UnityEngine;

public class AmbientModifier: MonoBehaviour
{
    public StudioEventEmitter[] ambientSounds;

    // No sound is current before Start, so the saved index starts its sound even when it is 0.
    private int _currentAmbientSound = -1;
    private GenericSerializationClass _generic;

    public int currentAmbientSound
    {
        get
        {
            return _currentAmbientSound;
        }
        set
        {
            // Returning early when the value is unchanged stops the sound from restarting; a value
            // out of range throws. The index is kept in slot 0, which Start reads back.
            if (_currentAmbientSound == value)
                return;
            _currentAmbientSound = value;
            generic.genericAttributes.specialSerialization[0] = value;
            for (int i = 0; i < ambientSounds.Length; i++)
            {
                ambientSounds[i].Stop();
            }
            ambientSounds[currentAmbientSound].Play();
        }
    }

    private GenericSerializationClass generic
    {
        get
        {
            if (_generic == null)
                _generic = GetComponent<GenericSerializationClass>();
            return _generic;
        }
    }

    private void Start()
    {
        // The saved index comes from slot 0; at the default of 0 the first sound plays.
        currentAmbientSound = generic.genericAttributes.specialSerialization[0];
    }
}
