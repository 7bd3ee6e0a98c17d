using FMODUnity;
using UnityEngine;

public class AmbientModifier: MonoBehaviour
{
    public StudioEventEmitter[] ambientSounds;

    private int _currentAmbientSound;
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
            // out of range throws.
            if (_currentAmbientSound == value)
                return;
            _currentAmbientSound = value;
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
        // The saved index comes from slot 0, so at the default of 0 nothing plays at start.
        currentAmbientSound = generic.genericAttributes.specialSerialization[0];
    }
}
