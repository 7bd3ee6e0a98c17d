/*
 * A shootable power source whose sprite pulses until it is shot. The first hit switches it off,
 * stores 1 in the first saved attribute, stops its sound and fires powerOffEvent. LoadGeneric
 * restores that off state from saved data.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.Events;
[RequireComponent(typeof(GenericSerializationClass))]
public class PowerSupply : MonoBehaviour, IShootable
{
    public bool off;
    public Sprite offSprite;
    public UnityEvent powerOffEvent;
    
    [EventRef]
    public string shotAud;

    public ParticleSystem damagedEffect;

    StudioEventEmitter aud;
    SpriteRenderer sprRend;

    Color targetColor;
    GenericSerializationClass generic;
    void Awake()
    {
        sprRend = GetComponent<SpriteRenderer>();
        aud = GetComponent<StudioEventEmitter>();
        generic = GetComponent<GenericSerializationClass>();
        generic.DeserializeDelegate += LoadGeneric;
    }

    public void LoadGeneric()
    {
        off = generic.genericAttributes.specialSerialization[0] == 1;
        if (off)
        {
            sprRend.sprite = offSprite;
            aud.Stop();
        }
        
        // Unsubscribes itself, so the saved state is applied only once.
        generic.DeserializeDelegate -= LoadGeneric;
    }

    void Update()
    {
        if(off) return;
        sprRend.color = targetColor;
        // Brightness swings between 0.5 and 1 every half second. Each value is applied on the
        // following frame.
        targetColor = Color.white * (.5f+Mathf.PingPong((Time.time - .5f) * 2, .5f));
        targetColor.a = 1;
    }

    public void Shot(int damage, Vector3 fromPosition, Transform transform)
    {
        if(off) return;
        
        off = true;
        generic.genericAttributes.specialSerialization[0] = off ? 1 : 0;
        tag = "Untagged";
        sprRend.sprite = offSprite;
        damagedEffect.Play();
        powerOffEvent.Invoke();
        aud.Stop();
        RuntimeManager.PlayOneShotAttached(shotAud, gameObject);
    }
}
