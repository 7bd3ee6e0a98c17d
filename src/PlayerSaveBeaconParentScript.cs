/*
 * At startup, attaches the object to the Untagged collider found straight below a point one unit
 * behind it, so it moves with that surface.
 */
using UnityEngine;

public class PlayerSaveBeaconParentScript : MonoBehaviour
{
    void Start()
    {
        RaycastHit floorHit;
        if (Physics.Raycast(transform.position - transform.forward, Vector3.down, out floorHit,
        float.PositiveInfinity, 1)){
            if(floorHit.transform.CompareTag("Untagged"))
            {
                transform.parent = floorHit.transform;
            }
        }
    }

}
