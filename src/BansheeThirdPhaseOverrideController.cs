/*
 * When ExitLightEnterNight is called, replaces the listed turrets' fire interval and the
 * projectile manager's AOE lifetime, AOE pattern, laser spin speed and scream projectile with
 * inspector-set values.
 */
using UnityEngine;

public class BansheeThirdPhaseOverrideController : MonoBehaviour
{
    BansheeProjectileManager manager;

    public float turretTimeBetweenEachShotOverride;
    public float[] laserSpinSpeedOverride;
    public float[] AOELifeTimeOverride;
    public AttackSpread AOEAttackPatternOverride;
    public GameObject SAProjectileOverride;

    public Turret[] turrets;

    void Start() {
        manager = GetComponent<BansheeProjectileManager>();
    }

    public void ExitLightEnterNight() {
        foreach (var item in turrets) {
            item.timeBetweenEachShot = turretTimeBetweenEachShotOverride;
        }

        // Arrays are assigned whole and then read per difficulty, so each override needs an entry
        // for every level.
        manager.AOELifeTime = AOELifeTimeOverride;
        manager.aoeAttackPattern = AOEAttackPatternOverride;
        manager.laserRotateSpeed = laserSpinSpeedOverride;
        manager.SAProjectile = SAProjectileOverride;
    }
}
