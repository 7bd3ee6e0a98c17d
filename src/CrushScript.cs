/*
 * Each physics step checks a box, set by center and size around this object, for colliders on
 * detectionMask. It calls the player stats' Crush when the player's collider and any
 * detectsAgainst collider are both inside the box.
 */
using System.Linq;
using UnityEngine;

public class CrushScript : MonoBehaviour
{
    public Collider[] detectsAgainst;
    public LayerMask detectionMask;

    public Vector3 center, size;
    private Collider[] currentlyColliding;

    private Collider player;
    private void Start() {
        player = PlayerReferences.instance.playerTransform.GetComponent<Collider>();
    }
    private void OnDrawGizmos() {
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(transform.position + center, size);
    }
    private void FixedUpdate() {
        // OverlapBox takes half extents; size is the whole box, as the gizmo draws it.
        currentlyColliding = Physics.OverlapBox(transform.position + center, size / 2, transform.rotation, (int)detectionMask);
        // Fewer than two colliders cannot include both the player and a crusher.
        if (currentlyColliding.Length <= 1) return;
        foreach (Collider col in detectsAgainst) {
            // Crush runs once for each listed collider found together with the player, so two
            // crushers give two calls in one step.
            if (currentlyColliding.Contains(player) && currentlyColliding.Contains(col)) {
                Crush();
            }
        }
    }
    private void Crush() {
        PlayerReferences.instance.stats.Crush();
    }
}
