/*
 * Fires a burst of projectiles each time the turret is enabled. OnEnable sets the first delay to
 * enableTime and plays a windup; Update counts down and, once the windup state has ended, fires.
 * The shot index setter reloads timeBetweenEachShot after every shot.
 */
using FMODUnity;
using UnityEngine;

public class Turret : MonoBehaviour
{
    public GameObject projectile;
    public Transform projectileSpawn;

    [EventRef]
    public string shootSound;

    [ReadOnly]
    public float enableTime;
    public float timeBetweenEachShot;
    public int[] timesToShootPerBurst;
    public int[] damage;
    public float[] projectileSpeed;
    float currentTimeToShoot;

    /// <summary>
    /// Assigning 0 in OnEnable leaves the delay set from enableTime untouched, because only
    /// positive values reload it.
    /// </summary>
    int _shotIndex = -1;
    int shotIndex {
        get => _shotIndex;
        set {
            _shotIndex = value;
            if (value > 0) {
                currentTimeToShoot = timeBetweenEachShot;
            }
        }
    }

    int diff {
        get => (int)DifficultyManager.difficultyLevel;
    }

    Animator _anim;
    Animator animator {
        get {
            if (!_anim) {
                _anim = GetComponent<Animator>();
            }
            return _anim;
        }
    }

    void OnEnable() {
        currentTimeToShoot = enableTime;
        shotIndex = 0;
        animator.Play("Windup", 0, 0);
    }

    void Update() {
        // Shots fire until the index reaches the burst size, so a burst of 3 fires three shots,
        // then the turret returns to idle.
        if (shotIndex >= timesToShootPerBurst[diff]) {
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("Shoot")) animator.Play("Idle", 0, 0);
            return;
        }
        if (currentTimeToShoot > 0) {
            currentTimeToShoot -= Time.deltaTime;
        } else {
            // Shots are held while the windup animation is still playing, even after the delay has
            // run out.
            if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Windup")) {
                shotIndex++;
                Shoot();
            }
        }
    }

    void Shoot() {
        RuntimeManager.PlayOneShotAttached(shootSound, gameObject);
        GameObject go = Instantiate(projectile, projectileSpawn.position, Quaternion.identity);
        go.GetComponent<EnemyProjectile>().SetVars(transform, damage[diff], projectileSpeed[diff]);
        animator.Play("Shoot", 0, 0);
    }
}
