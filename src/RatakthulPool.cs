/*
 * Places a damaging pool on the nearest surface and removes it after its lifetime. Start casts
 * short rays in 25 directions and snaps onto the closest hit, facing away from it. A player
 * entering the trigger takes damage credited to the originator, once for the pool's life and not
 * while already bleeding.
 */
using UnityEngine;

public class RatakthulPool : MonoBehaviour
{
    public float timeBetweenTick = 0.5f;
    public int timesToTick = 6;
    public int damage = 3;
    float lifeTime = 7;
    private bool dealingDamage;

    /// <summary>
    /// One slot per probe direction; a ray that misses leaves its slot empty with a null transform.
    /// </summary>
    RaycastHit[] hit = new RaycastHit[25];
    
    PlayerStats stats => PlayerReferences.instance.stats;

    Transform originator;

    private void Start() {
        // The directions are the 6 axes, 11 two-axis diagonals and 8 corners. Each ray reaches at
        // most 1 world unit whether or not its direction is normalized.
        Physics.Raycast(transform.position, Vector3.down, out hit[0], 1);
        Physics.Raycast(transform.position, Vector3.up, out hit[1], 1);
        Physics.Raycast(transform.position, Vector3.left, out hit[2], 1);
        Physics.Raycast(transform.position, Vector3.right, out hit[3], 1);
        Physics.Raycast(transform.position, Vector3.forward, out hit[4], 1);
        Physics.Raycast(transform.position, Vector3.back, out hit[5], 1);
        Physics.Raycast(transform.position, Vector3.forward + Vector3.right, out hit[6], 1);
        Physics.Raycast(transform.position, Vector3.up + Vector3.right, out hit[7], 1);
        Physics.Raycast(transform.position, Vector3.down + Vector3.right , out hit[8], 1);
        Physics.Raycast(transform.position, Vector3.forward + Vector3.left, out hit[9], 1);
        Physics.Raycast(transform.position, Vector3.up + Vector3.left , out hit[10], 1);
        Physics.Raycast(transform.position, Vector3.down + Vector3.left , out hit[11], 1);
        Physics.Raycast(transform.position, Vector3.back + Vector3.left, out hit[12], 1);
        Physics.Raycast(transform.position, Vector3.up + Vector3.left + Vector3.forward, out hit[13], 1);
        Physics.Raycast(transform.position, Vector3.down + Vector3.left + Vector3.forward, out hit[14], 1);
        Physics.Raycast(transform.position, Vector3.up + Vector3.left + Vector3.back, out hit[15], 1);
        Physics.Raycast(transform.position, Vector3.down + Vector3.left + Vector3.back, out hit[16], 1);
        Physics.Raycast(transform.position, Vector3.up + Vector3.right + Vector3.forward, out hit[17], 1);
        Physics.Raycast(transform.position, Vector3.down + Vector3.right + Vector3.forward, out hit[18], 1);
        Physics.Raycast(transform.position, Vector3.up + Vector3.right + Vector3.back, out hit[19], 1);
        Physics.Raycast(transform.position, Vector3.down + Vector3.right + Vector3.back, out hit[20], 1);
        Physics.Raycast(transform.position, Vector3.down + Vector3.back, out hit[21], 1);
        Physics.Raycast(transform.position, Vector3.down + Vector3.forward, out hit[22], 1);
        Physics.Raycast(transform.position, Vector3.up + Vector3.back, out hit[23], 1);
        Physics.Raycast(transform.position, Vector3.up + Vector3.forward, out hit[24], 1);
        

        RaycastHit closest = new RaycastHit();
        // Only hits closer than 1 unit count. If no ray hits, closest stays default, with a zero
        // point and normal.
        float minDistance = 1;
        
        
        for (int i = 0; i < hit.Length; i++) {
            if (hit[i].transform != null) {
                
                
                float distance = Vector3.Distance(transform.position, hit[i].point);
                
                if (distance < minDistance) {
                    minDistance = distance;
                    closest = hit[i];
                }
            }
        }
        
        
        // This turns the pool so that forward points into the surface. Moving back 0.01 along
        // forward lifts it just off the surface along the normal.
        var rotation = Quaternion.FromToRotation(-Vector3.forward, closest.normal).eulerAngles;
        transform.eulerAngles = rotation;
        transform.position = closest.point - transform.forward * 0.01f;

    }

    public void Originator(Transform t) {
        originator = t;
    }

    private void Update() {
        // The pool lives about 7 seconds; the check runs before the countdown, so it is destroyed
        // one frame after the time runs out.
        if (lifeTime < 0) {
            Destroy(gameObject);
        }

        lifeTime -= Time.deltaTime;
    }

    public void OnTriggerEnter(Collider other) {
        if (!other.CompareTag("Player")) return;
        // The flag is set on the first hit and never cleared, so each pool damages the player at
        // most once.
        if (dealingDamage) return;
        if (stats.bleeding) return;
        dealingDamage = true;
        stats.DoDamage(damage, originator);
    }

    private void OnTriggerExit(Collider other) {
        
    }
}
