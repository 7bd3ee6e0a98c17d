/*
 * When a Player-tagged collider enters the trigger, reports the objective with its sprite, plays
 * the collect sound and destroys this item.
 */
using FMODUnity;
using UnityEngine;

public class ObjectiveItem : MonoBehaviour
{
    [SerializeField] [EventRef] string collectSound;
    
    public Sprite powerCoreNotif;
    void OnTriggerEnter(Collider other)
    {
     if(other.CompareTag("Player"))
     {
      PlayerReferences.instance.objectiveController.CollectObjective(powerCoreNotif);
      RuntimeManager.PlayOneShot(collectSound);
      Destroy(gameObject);
     }   
    }
}
