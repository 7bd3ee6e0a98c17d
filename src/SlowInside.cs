using UnityEngine;

/// <summary>
/// Halves player movement while inside the trigger and restores full speed on exit.
/// </summary>
public class SlowInside : MonoBehaviour {

    [SerializeField] private bool advanced;

    private void OnTriggerExit(Collider other)
    {
        bool cond = false;

        // With advanced set, only the waterPlayer collider counts; otherwise any Player-tagged
        // collider does.
        if(advanced)
        {
            cond = other == PlayerReferences.instance.waterPlayer;
        }
        else
        {
            cond = other.CompareTag("Player");
        }

        if (cond)
        {
            PlayerReferences.instance.movement.slowModifier = 1f;
            PlayerReferences.instance.movement.checkSlow = true;
        }

    }

    private void OnTriggerEnter(Collider other)
    {
        bool cond = false;

        if (advanced)
        {
            cond = other == PlayerReferences.instance.waterPlayer;
        }
        else
        {
            cond = other.CompareTag("Player");
        }

        if (cond)
        {
            PlayerReferences.instance.movement.slowModifier = 0.5f;
            PlayerReferences.instance.movement.checkSlow = true;
        }
    }
}
