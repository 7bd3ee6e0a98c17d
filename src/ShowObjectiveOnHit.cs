/*
 * When the player touches this trigger, sets foundObjective on the shared objective controller and
 * destroys this object.
 */
using UnityEngine;

public class ShowObjectiveOnHit : MonoBehaviour
{
    ObjectiveController objectiveController => PlayerReferences.instance.objectiveController;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            objectiveController.foundObjective = true;
            Destroy(gameObject);
        }
    }
}
