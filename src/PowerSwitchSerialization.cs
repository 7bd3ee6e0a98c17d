/*
 * Saves and restores a power switch's look and interactivity through the GenericSerializationClass
 * on the same object. Slot 1 of its specialSerialization list is an initialized flag, and slot 2
 * is a state code (0 off, 1 on, 2 no power) taken from whichever sprite is showing. Awake hooks
 * Serialize onto SerializeDelegate and OnDestroy unhooks it. Start waits for the end of the first
 * frame, then, if slot 1 is 1, applies the sprite and the interact and emitter enablement for the
 * stored code.
 */
using System.Collections;
using UnityEngine;

public class PowerSwitchSerialization : MonoBehaviour
{
    public Sprite onSprite, offSprite, noPowerSprite;

    FMODUnity.StudioEventEmitter emitter;
    GenericSerializationClass generic;
    InteractScript interact;
    SpriteRenderer rend;

    void Awake()
    {
        emitter = transform.GetChild(0).GetComponent<FMODUnity.StudioEventEmitter>();
        generic = GetComponent<GenericSerializationClass>();
        interact = GetComponent<InteractScript>();
        rend = GetComponentInChildren<SpriteRenderer>();

        generic.SerializeDelegate += Serialize;
    }

    private IEnumerator Start()
    {
        // Reading waits until the end of the first frame, after every Awake and Start has run;
        // slots 1 and 2 must exist by then, or the index throws.
        yield return new WaitForEndOfFrame();

        bool isInitalized = generic.genericAttributes.specialSerialization[1] == 1;
        int emitState = generic.genericAttributes.specialSerialization[2];

        if (isInitalized)
        {
            switch (emitState)
            {
                case 0: // Off
                    rend.sprite = offSprite;
                    interact.enabled = true;
                    emitter.enabled = true;
                break;
                
                case 1: // On
                    rend.sprite = onSprite;
                    interact.enabled = false;
                    emitter.enabled = false;
                    emitter.Stop();
                break;
                
                case 2: // No Power
                    rend.sprite = noPowerSprite;
                    interact.enabled = false;
                    emitter.enabled = false;
                    emitter.Stop();
                break;
            }
        }
    }

    public void Serialize()
    {
        generic.genericAttributes.specialSerialization[1] = 1; // First line of code to serialize this object

        // -1 is stored when the sprite matches none of the three; Start has no case for it, so the
        // switch stays as placed.
        int spriteTemplate = -1;

        if (rend.sprite == onSprite) { spriteTemplate = 1; }
        else if (rend.sprite == offSprite) { spriteTemplate = 0; }
        else if (rend.sprite == noPowerSprite) { spriteTemplate = 2; }

        // Slot 2 is added when the list has no third entry yet, else overwritten.
        if (generic.genericAttributes.specialSerialization.Count < 3) 
        { 
            generic.genericAttributes.specialSerialization.Add(spriteTemplate);
        }
        else { generic.genericAttributes.specialSerialization[2] = spriteTemplate; }
    }

    private void OnDestroy()
    {
        generic.SerializeDelegate -= Serialize;
    }
}
