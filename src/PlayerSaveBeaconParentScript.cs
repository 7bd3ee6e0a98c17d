using UnityEngine;

public class PlayerSaveBeaconParentScript : MonoBehaviour
{
    void Start()
    {
        RaycastHit floorDist;
        if (Physics.Raycast(transform.position - transform.forward, Vector3.down, out floorDist,
        float.PositiveInfinity, 1)){
            // Parents the beacon only to untagged floor on layer mask 1, the Default layer, so it
            // moves with platforms.
            if(floorDist.transform.CompareTag("Untagged"))
            {
                transform.parent = floorDist.transform;
            }
        }
    }

}
