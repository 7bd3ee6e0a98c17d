/*
 * Randomly switches the EnemyShootScript on the same object between the first two projectileTypes
 * entries. It copies the chosen entry's fields and the current difficulty's speed, then rebinds
 * the script's event instances.
 */
using UnityEngine;

public class StalkerShootScript : MonoBehaviour {
    public EnemyProjectileStruct[] projectileTypes;

    EnemyProjectileStruct currentProjectileType => projectileTypes[currentProjectile];
    int currentProjectile = 0;
    EnemyShootScript shootScript;
    private void Awake() {
        shootScript = GetComponent<EnemyShootScript>();
    }


    public void ChangeProjectile() {
        if (shootScript.enabled) {
            var random = Random.Range(0, 100);

            // Random.Range(0, 100) yields 0 to 99, so 51 to 99 picks entry 1 (49 of 100 values)
            // and the rest pick entry 0.
            currentProjectile = random > 50 ? 1 : 0;

            shootScript.projectile = currentProjectileType.projectile;
            shootScript.shootSound = currentProjectileType.attackSound;
            shootScript.attackAnimation = currentProjectileType.attackAnimation;
            shootScript.waitToDoShoot = currentProjectileType.waitToPrime;
            shootScript.bulletSpawnIndex = currentProjectileType.bulletSpawnIndex;

            shootScript.currentProjectileSpeed = currentProjectileType.projectileSpeedPerDifficulty[(int)DifficultyManager.difficultyLevel];
            shootScript.RebindEventInstances();
        }
    }
}
