/*
 * Shootable target. When shot, it swaps one renderer material slot to offMat and plays its emitter
 * (both skipped when hidden), invokes the InteractScript's interact event, and disables
 * interaction, its collider and itself. Reset restores the original material and re-enables all of
 * them.
 */
using UnityEngine;
using FMODUnity;

[RequireComponent(typeof(InteractScript))]
public class ShootTarget : MonoBehaviour, IShootable
{
    FMODUnity.StudioEventEmitter emitter;
    InteractScript interact;
    Renderer rend;
    Collider col;

    Material originalMat;
    Material[] mats;

    public bool hidden;

    public Material offMat;

    public int materialIndex;

    private void Awake()
    {
        rend = GetComponent<Renderer>();
        col = GetComponent<Collider>();
        emitter = GetComponent<StudioEventEmitter>();

        interact = GetComponent<InteractScript>();

        // An existing tag that already starts with "Power Supply" is kept; any other tag is
        // replaced.
        if (!transform.tag.StartsWith("Power Supply"))
        {
            transform.tag = "Power Supply";
        }

        // Renderer.materials returns a copy, so Shot and Reset edit this array and assign it back
        // for the swap to show.
        mats = rend.materials;

        originalMat = mats[materialIndex];
    }

    public void Shot(int damage, Vector3 fromPosition, Transform transform)
    {
        if (!hidden)
        {
            emitter.Play();

            mats[materialIndex] = offMat;

            rend.materials = mats;
        }

        interact.interactEvent.Invoke();

        interact.enabled = false;

        col.enabled = false;

        this.enabled = false;
    }

    public void Reset()
    {
        if (!hidden)
        {
            emitter.Play();

            mats[materialIndex] = originalMat;

            rend.materials = mats;
        }

        interact.enabled = true;

        col.enabled = true;

        this.enabled = true;
    }
}
