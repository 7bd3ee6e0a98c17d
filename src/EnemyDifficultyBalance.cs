/*
 * A designer asset holding an array of enemy tuning values: speed, damage by type, projectile and
 * fire timing, grenade radius, angle and tracking.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "Enemy Balance", menuName = "Viscerafest/Create Enemy Balance Object")]
public class EnemyDifficultyBalance : ScriptableObject
{
    [Serializable]
    public struct Balance
    {
        public float speed;
        public int projectileDamage;
        public int meleeDamage;
        public int explosionDamage;
        public float projectileSpeed;
        public Vector2 minAndMaxShotsPerFire;
        public float waitBetweenBursts;
        public float waitBetweenShots;
        public float tickTime;
        public float grenadeRadius;
        public float angle;
        public float tracking;
    }

    /// <summary>
    /// The default array has a single entry with tracking 100; every other field starts at zero.
    /// </summary>
    public Balance[] balance = new[]
    {
        new Balance
        {
            tracking = 100
        }
    };
}
