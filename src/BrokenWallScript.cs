/*
 * Swaps an intact wall for its broken version: it hides this object, plays the break sound here,
 * and detaches and shows the broken-wall object.
 */
using UnityEngine;

using FMODUnity;

[RequireComponent(typeof(GenericSerializationClass))]
public class BrokenWallScript : MonoBehaviour
{
    public GameObject brokenWallObject;
    [EventRef]
    public string wallBreakSound = "event:/Misc. SFX/Doors/Wall Break";
    public float force = 2.5f;
    public float radius = 5f;

    public void DestroyWall(Vector3 pos)
    {
        gameObject.SetActive(false);
        RuntimeManager.PlayOneShot(wallBreakSound, transform.position);
        // Unparenting first matters because this object was just deactivated; a child left under
        // it would stay hidden.
        brokenWallObject.transform.SetParent(null);
        brokenWallObject.SetActive(true);
    }
}
