/*
 * Polls the ParticleSystem each fixed step and fires enableEvent or disableEvent when its alive
 * state changes.
 */
using UnityEngine;
using UnityEngine.Events;

public class ParticleSystemEventSystem : MonoBehaviour
{
    public UnityEvent enableEvent;
    public UnityEvent disableEvent;

    bool _alive;

    bool alive
    {
        get { return _alive; }
        // Returns early when the value is unchanged. Because _alive starts false, a system that is
        // never alive fires nothing.
        set
        {
            if(_alive == value) return;
            _alive = value;

            if(alive)
            {
                enableEvent.Invoke();
            }
            else{disableEvent.Invoke();}
        }
    }

    ParticleSystem system;
    
    void Start()
    {
        system = GetComponent<ParticleSystem>();
    }

    void FixedUpdate()
    {
        if(system.IsAlive() != alive) alive = system.IsAlive();
    }
}
