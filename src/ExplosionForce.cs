/*
 * Pushes nearby rigidbodies away from this object once, in Start, using the inspector multiplier
 * scaled by 500 as the force; when pushPlayer is set, the player also gets a direct knockback.
 */
using UnityEngine;

public class ExplosionForce : MonoBehaviour {
    public float multiplier = 5f;
    public float radius = 2.5f;
    public bool pushPlayer;

    public LayerMask visionMask;

    private void Start() {
        // Runs once per instance, so the default 5 becomes a force of 2500.
        multiplier *= 500f;

        foreach (Collider col in Physics.OverlapSphere(transform.position, radius)) {
            if(Physics.Linecast(col.transform.position, transform.position, out RaycastHit hit, visionMask)) {
                // A collider with a blocked line of sight gets no force; the others still do.
                if(hit.transform != transform)
                    continue;
            }

            if (col.GetComponent<Rigidbody>()) {
                if(col.CompareTag("Player") && pushPlayer) {
                    // The knockback points from the blast centre to the player, and its length
                    // equals the scaled multiplier.
                    PlayerReferences.instance.movement.KnockBack((col.transform.position - transform.position).normalized * multiplier);
                }
                col.GetComponent<Rigidbody>().AddExplosionForce(multiplier, transform.position, radius);
            }
        }
    }
}
