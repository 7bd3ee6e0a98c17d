using UnityEngine;

/// <summary>
/// An enemy's explosion: when it goes off it hurts the player once if the player is inside its
/// radius, credited to the enemy that caused it. It stays, so what it carries (a Ratakthul's acid
/// pool) lives out its own time.
/// </summary>
public class EnemyExplosionScript : MonoBehaviour
{
    public int damage;
    public float radius = 3;

    Transform originator;

    public void SetVars(Transform originator, int damage, float radius)
    {
        this.originator = originator;
        this.damage = damage;
        this.radius = radius;
    }

    void Start()
    {
        if (Vector3.Distance(transform.position, PlayerReferences.instance.PlayerPosition) < radius)
        {
            PlayerReferences.instance.stats.DoDamage(damage, originator, true);
        }
    }
}
