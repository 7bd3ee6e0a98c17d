using UnityEngine;

/*
 * Enemy Projectile Parent
 * This script manages the enemy projectile, it will destroy itself if no projectiles are left
 */

public class EnemyProjectileParent : MonoBehaviour
{
    public void SetVars(Transform org, int dmg, float speed)
    {
        // noRotation resets the parent to world axes before children read their forward direction.
        if (noRotation)
            transform.eulerAngles = Vector3.zero;

        foreach (var p in GetComponentsInChildren<EnemyProjectile>())
        {
            p.SetVars(org, dmg, speed);
            p.UpdateDirection();
        }
    }

    public bool noRotation;

    private void Update()
    {
        // Destroys itself once all child projectiles have been destroyed.
        if (transform.childCount == 0)
            Destroy(gameObject);
    }
}
