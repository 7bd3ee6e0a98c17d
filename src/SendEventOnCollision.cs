/*
 * Turns trigger contact into inspector events: collisionEvent fires when a Player-tagged collider
 * enters, and outOfCollisionEvent fires when it leaves.
 */
using UnityEngine;
using UnityEngine.Events;

public class SendEventOnCollision : MonoBehaviour {

    public UnityEvent collisionEvent;
    public UnityEvent outOfCollisionEvent;

    private void OnTriggerEnter(Collider collision)
    {
        if (collision.CompareTag("Player"))
        {
            collisionEvent.Invoke();
        }
    }

    private void OnTriggerExit(Collider collision)
    {
        if (collision.CompareTag("Player"))
        {
            outOfCollisionEvent.Invoke();
        }
    }
}
