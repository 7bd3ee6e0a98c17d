/*
 * Turns on this object's InteractScript the first LateUpdate after the player holds at least one
 * objective.
 */
using UnityEngine;
using UnityEngine.UI;

//making the head interaction appear after grabbing the skull
public class C1L2HeadPlacement : MonoBehaviour
{
    private ObjectiveController inv { get { return PlayerReferences.instance.objectiveController; } }
    /// <summary>
    /// This latch makes the enable happen once, so if another script later disables the
    /// InteractScript, it is not switched back on.
    /// </summary>
    bool interactEnabled;

    InteractScript interactScript;

    private void Start()
    {
        interactScript = GetComponent<InteractScript>();
    }

    private void LateUpdate()
    {
        if(inv.objectivesCollected >= 1 && !interactEnabled)
        {
            interactEnabled = true;
            interactScript.enabled = true;
        }
    }
}
