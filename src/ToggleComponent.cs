/*
 * Flips the enabled state of the assigned behaviour each time Toggle is called.
 */
using UnityEngine;

public class ToggleComponent : MonoBehaviour {

    public Behaviour behv;

    public void Toggle()
    {
        behv.enabled = !behv.enabled;
    }
}
