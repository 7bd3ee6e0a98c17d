/*
 * Parents a Player-tagged collider to this object while it is inside the trigger, and unparents it
 * on exit.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public class ParentOnCollision : MonoBehaviour
{
    void OnTriggerEnter(Collider collision)
    {
     if(collision.CompareTag("Player"))
     {
         collision.transform.parent = transform;
     }   
    }

    void OnTriggerExit(Collider collision)
    {
     if(collision.CompareTag("Player"))
     {
         collision.transform.parent = null;
     }   
    }
}
