/*
 * Fires pairs of projectiles forever. Each cycle waits the current difficulty's spawn interval,
 * then spawns one projectile along rightSpawn's rotation and one along leftSpawn's, both from this
 * position. Both get the originator read in Awake and the difficulty's damage and speed.
 */
using System.Collections;
using System.Collections.Generic;
using GameObject = UnityEngine.GameObject;
using Transform = UnityEngine.Transform;

using UnityEngine;

public class StalkerBulletHellSpawner : MonoBehaviour {

    public int[] damagesPerDifficulty = new int[5];

    public float[] spawnRatePerDifficulty = new float[5];

    public float[] projectileSpeedPerDifficulty = new float[5];

    public GameObject projectile;
    public Transform rightSpawn;
    public Transform leftSpawn;
    Transform org;

    private void Awake() {
        // The originator is read once from the EnemyProjectile on this object, and both spawned
        // projectiles are credited to it.
        org = GetComponent<EnemyProjectile>().originator;
    }

    private IEnumerator Start() {
        while (true) {
            // Difficulty is read again every cycle, so a level change applies from the next pair
            // on.
            yield return new WaitForSeconds(spawnRatePerDifficulty[(int)DifficultyManager.difficultyLevel]);

            EnemyProjectile rightProj = Instantiate(projectile, transform.position, rightSpawn.rotation)
                .GetComponent<EnemyProjectile>();

            FMODUnity.RuntimeManager.PlayOneShot("event:/Enemies/Stalker/Stalker Spreading Shots");


            rightProj.SetVars(org, damagesPerDifficulty[(int)DifficultyManager.difficultyLevel], 
                projectileSpeedPerDifficulty[(int)DifficultyManager.difficultyLevel]);

            EnemyProjectile leftProj = Instantiate(projectile, transform.position,
                leftSpawn.rotation).GetComponent<EnemyProjectile>();
            leftProj.SetVars(org, damagesPerDifficulty[(int)DifficultyManager.difficultyLevel],
                projectileSpeedPerDifficulty[(int)DifficultyManager.difficultyLevel]);
            yield return null;
        }
    }
}
