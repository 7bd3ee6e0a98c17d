/*
 * Plays an enter sound when the water player comes into this water and an exit sound when it
 * leaves. The played flag keeps the two sounds alternating. Two paths update it. One is a downward
 * ray of length 0.25, cast every frame from the water player's position against this collider
 * only. The other is the trigger enter and exit events for that same collider. Either path plays a
 * sound only when the flag changes.
 */
using UnityEngine;

public class WaterSoundPlayer : MonoBehaviour
{
    [FMODUnity.EventRef]
    [SerializeField] string enterSound = "event:/Player/Movement Sounds/Water Enter";
    [FMODUnity.EventRef]
    [SerializeField] string exitSound = "event:/Player/Movement Sounds/Water Exit";

    bool played;

    Collider waterCollider;

    System.Collections.IEnumerator Start()
    {
        // The ray's origin is replaced every frame before use, so only its downward direction
        // carries over.
        var ray = new Ray(PlayerReferences.instance.PlayerPosition, Vector3.down);
        waterCollider = GetComponent<Collider>();

        while (true)
        {
            ray.origin = PlayerReferences.instance.waterPlayer.transform.position;

            // Collider.Raycast tests only this collider, so ground or other geometry under the
            // player does not count as water.
            if (waterCollider.Raycast(ray, out RaycastHit hit, 0.25f))
            {
                if (!played)
                {
                    FMODUnity.RuntimeManager.PlayOneShot(enterSound);
                    played = true;
                }
            }
            else
            {
                if (played)
                {
                    FMODUnity.RuntimeManager.PlayOneShot(exitSound);
                    played = false;
                }
            }

            yield return null;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other == PlayerReferences.instance.waterPlayer && !played)
        {
            played = true;
            FMODUnity.RuntimeManager.PlayOneShot(enterSound);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other == PlayerReferences.instance.waterPlayer && played)
        {
            played = false;
            FMODUnity.RuntimeManager.PlayOneShot(exitSound);
        }
    }
}
