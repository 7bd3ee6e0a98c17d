/*
 * Gives an object hit points that drop when it is shot. When health reaches zero or below, Die
 * runs once; it sets dead and shows deathObject. If a GenericSerializationClass is present, the
 * health setter copies the value to slot 0. One frame into Start, health comes from that slot if a
 * quick-save load was under way when Start began; otherwise the inspector value is written back
 * through the setter.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class GenericShootable : MonoBehaviour, IShootable
{
    [ReadOnly]
    public bool dead;
    public int _health;
    public int health { get { return _health; } 
        set {
            _health = value;
            if(generic)
                generic.genericAttributes.specialSerialization[0] = health;
            if (!dead && health <= 0)
            {
                Die();
            }
        } 
    }

    public ParticleSystem hitEffect;
    public GameObject deathObject;

    //Temp referneces
    GenericSerializationClass generic;


    IEnumerator Start()
    {
        // The loading flag is captured before the frame wait, so it reflects the state when Start
        // began.
        bool loading = GameManager.LoadingQuickSave;
        TryGetComponent(out generic);

        yield return new WaitForEndOfFrame();

        if(generic)
        {    
            if (loading)
            {
                health = generic.genericAttributes.specialSerialization[0];
            }
            else
            {
                // Writing through the setter saves the starting value, and calls Die at once if it
                // is zero or below.
                health = _health;
            }
        }
    }

    public virtual void Die()
    {
        dead = true;
        if (deathObject)
            deathObject.SetActive(true);
    }

    public void Shot(int damage, Vector3 fromPosition, Transform transform)
    {
        // Once dead, shots are ignored, so neither health nor the hit effect changes.
        if (dead) return;
        health -= damage;
        if(hitEffect)
        {
            hitEffect.transform.position = fromPosition;
            hitEffect.Play();
        }
    }
}
