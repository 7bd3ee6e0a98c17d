/*
 * Slows the player inside this trigger: entering sets the movement slowModifier to 0.5, leaving
 * sets it back to 1, and both set checkSlow.
 */
using UnityEngine;

public class SlowInside : MonoBehaviour {

    /// <summary>
    /// When advanced is on, only the collider stored as waterPlayer counts as the player. Otherwise
    /// any Player-tagged collider counts.
    /// </summary>
    [SerializeField] private bool advanced;

    private void OnTriggerExit(Collider other)
    {
        bool isPlayer = false;

        if(advanced)
        {
            isPlayer = other == PlayerReferences.instance.waterPlayer;
        }
        else
        {
            isPlayer = other.CompareTag("Player");
        }

        if (isPlayer)
        {
            PlayerReferences.instance.movement.slowModifier = 1f;
            PlayerReferences.instance.movement.checkSlow = true;
        }

    }

    private void OnTriggerEnter(Collider other)
    {
        bool isPlayer = false;

        if (advanced)
        {
            isPlayer = other == PlayerReferences.instance.waterPlayer;
        }
        else
        {
            isPlayer = other.CompareTag("Player");
        }

        if (isPlayer)
        {
            PlayerReferences.instance.movement.slowModifier = 0.5f;
            PlayerReferences.instance.movement.checkSlow = true;
        }
    }
}
