/*
 * Shows the player's blue acid cover object while the camera is lower than this object's height,
 * and hides it otherwise.
 */
using UnityEngine;

public class AcidCovering : MonoBehaviour
{
    GameObject acidCovering;
    Transform camTransform;

    private void Start()
    {
        acidCovering = PlayerReferences.instance.stats.blueAcidCover;
        camTransform = PlayerReferences.instance.cameraTransform;
    }

    private void Update()
    {
        bool coveringConditions = camTransform.position.y < transform.position.y;
        // SetActive is called only when the state changes, not every frame.
        if (acidCovering.activeInHierarchy != coveringConditions)
        {
            acidCovering.SetActive(coveringConditions);
        }
        
    }
}
