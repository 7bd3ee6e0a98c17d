/*
 * Runs a follower that walks after the player while toggled on and is sacrificed on reaching a
 * hint object. HitHint sends it to the hint, and DoEvent then plays the death, destroys both
 * objects and invokes successEvent. The first slot of the specialSerialization array marks a
 * sacrifice in progress: 1 triggers HitHint at start and skips the walk. It is cleared back to 0
 * after the event fires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.Playables;

public class SacrificeScript : MonoBehaviour
{
    public float speed;
    public float stopDistance;
    public Transform hint;
    public LayerMask mask;
    public UnityEvent successEvent;
    public float idleSoundCooloff;

    [FMODUnity.EventRef]
    public string idleSound;
    [FMODUnity.EventRef]
    public string stopSound;
    [FMODUnity.EventRef]
    public string followSound;
    [FMODUnity.EventRef]
    public string deathSound;

    private bool reachedTarget; 
    
    NavMeshAgent agent;
    RaycastHit hit;
    Animator anim;
    GenericSerializationClass generic;

    public bool found { get; set; }
    Transform player => PlayerReferences.instance.playerTransform;
    

    /// <summary>
    /// Waiting one frame lets the serialization data load before the flag is read.
    /// </summary>
    private IEnumerator Start() {
        agent = GetComponent<NavMeshAgent>();
        agent.speed = speed;
        anim = GetComponentInChildren<Animator>();
        StartCoroutine(PlayIdleSound());
        TryGetComponent<GenericSerializationClass>(out generic);
        yield return new WaitForEndOfFrame();
        if (generic.genericAttributes.specialSerialization[0] == 1) HitHint();
    }

    /// <summary>
    /// Setting the destination to its own position halts the agent on either toggle.
    /// </summary>
    public void ToggleFollowing() {
        found = !found;
        agent.SetDestination(transform.position);
        FMODUnity.RuntimeManager.PlayOneShot(found ? followSound : stopSound, transform.position);
    }
    IEnumerator PlayIdleSound() {
        // The idle sound repeats every idleSoundCooloff seconds only while not following;
        // otherwise the loop just waits a frame.
        while (true) {
            if (!found) {
                FMODUnity.RuntimeManager.PlayOneShot(idleSound, transform.position);
               yield return new WaitForSeconds(idleSoundCooloff);
            }
            yield return null;
        }
    }

    private void Update() {
        
        anim.SetFloat("Speed", agent.velocity.magnitude);
        
        // Once the hint is reached, Update only drives the animation speed.
        if (reachedTarget) return;
        if (!found) return;
        if (Vector3.Distance(transform.position, player.position) > stopDistance) {
            agent.SetDestination(player.position);
        } 
    }

    private void OnTriggerEnter(Collider other) {
        if (other.transform == hint) {
            HitHint();
        }
    }

    void HitHint() {
        reachedTarget = true;
        // A zero stopping distance makes the agent walk right onto the hint.
        agent.stoppingDistance = 0f;
        if (hint) {
            agent.SetDestination(hint.position);
        }
       StartCoroutine(DoEvent());
    }
    IEnumerator DoEvent() {
        // A restored sacrifice skips the walk; otherwise this waits until the agent is within 0.15
        // units.
        if (generic.genericAttributes.specialSerialization[0] != 1) {
            while (agent.remainingDistance > 0.15f) {
                yield return null;
            }        
        }
        
        generic.genericAttributes.specialSerialization[0] = 1;
        transform.position = agent.destination;
        agent.enabled = false;
        GetComponentInChildren<Animator>().Play("Die", 0, 0f);
        // Disabling the component does not stop this coroutine. The sound plays at 0.75 seconds
        // and the event at 1.5, both before the 2 second Destroy.
        this.enabled = false;
        if (hint) {
            Destroy(hint.gameObject);
        }
        Destroy(gameObject, 2);
        
        yield return new WaitForSeconds(0.75f);
        
        FMODUnity.RuntimeManager.PlayOneShot(deathSound, transform.position);
        
        yield return new WaitForSeconds(0.75f);
        
        successEvent.Invoke();
        generic.genericAttributes.specialSerialization[0] = 0;

    }
}
