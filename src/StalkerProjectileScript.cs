/*
 * Moves a homing enemy projectile by setting its rigidbody velocity each frame. It turns toward
 * the player at a per-difficulty rate, can stop homing for good after passing the player, and
 * speeds up or slows down depending on nearby colliders. SetVars supplies damage, originator and
 * speed; without it, damage stays 0 and travelSpeed keeps its inspector value. The first trigger
 * contact ends the projectile.
 */
using GameObject = UnityEngine.GameObject;
using Vector3 = UnityEngine.Vector3;
using Quaternion = UnityEngine.Quaternion;
using Random = UnityEngine.Random;
using Time = UnityEngine.Time;

using UnityEngine;

public class StalkerProjectileScript : MonoBehaviour {

    public float[] seekTolerancePerDifficulty;
    float seekTolerance => seekTolerancePerDifficulty[(int)DifficultyManager.difficultyLevel];
    public float travelSpeed = 25f;
    public bool particleSystemChild;
    public float seekLetGoRange = 3f;
    public bool letGoAfterPass;
    public Transform hitEffect;
    public LayerMask mask;

    Vector3 direction;
    Collider col;
    Rigidbody rb;
    ParticleSystem m;
    Transform player;
    Transform org;
    int damage;
    float lastDistanceToPlayer;
    bool shouldCheck;
    bool didCheck;
    float slowFactor = 1f;

    public void SetVars(int newDamage, Transform originator, float spd) {
        org = originator;
        travelSpeed = spd;
        damage = newDamage;
    }
    private void OnEnable() {
        player = PlayerReferences.instance.playerTransform;
        // Seeds the distance used to detect the moment the projectile starts moving away from the
        // player.
        lastDistanceToPlayer = Vector3.Distance(transform.position, player.position);
        if (!rb) {
            rb = GetComponent<Rigidbody>();
        }

        if (particleSystemChild) {
            m = GetComponentInChildren<ParticleSystem>();
        }

        direction = transform.forward;
        rb.velocity = Vector3.zero;
    }

    float distanceToPlayer;

    void Update() {
        if (!didCheck) {
            //This is the new rotation for the bullet.
            Quaternion targetRotation = Quaternion.LookRotation(player.position - transform.position);
            //Makes the bullet rotate based off the new rotation and the speed.
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * seekTolerance);
            // direction lags behind the rotation, easing toward the new forward at a rate of 5 per
            // second, which softens turns.
            direction = Vector3.Lerp(direction, transform.forward, Time.deltaTime * 5f);

            if (letGoAfterPass) {
                distanceToPlayer = Vector3.Distance(player.position, transform.position);

                if (distanceToPlayer < seekLetGoRange) {
                    shouldCheck = true;
                }

                // Letting go needs both steps: first coming within seekLetGoRange, then getting
                // farther from the player than on the last frame. Once didCheck is set, homing
                // never resumes.
                if (distanceToPlayer > lastDistanceToPlayer && shouldCheck) {
                    didCheck = true;
                }
            }

            lastDistanceToPlayer = Vector3.Distance(player.position, transform.position);
        }

        // Trigger colliders on the mask are counted too.
        var colls = Physics.OverlapSphere(transform.position, 1.35f, mask, QueryTriggerInteraction.Collide);

        slowFactor = 1f;
        if (colls.Length != 0) {
            for (int i = 0; i < colls.Length; i++) {
                if (colls[i].gameObject != gameObject) {
                    // Each other collider nearer the player than this projectile subtracts 0.25,
                    // and each one farther away adds 0.25: with two ahead and one behind, the
                    // factor is 0.75.
                    if (Vector3.Distance(transform.position, player.position) >
                        Vector3.Distance(player.position, colls[i].transform.position)) {
                        slowFactor -= 0.25f;
                    }
                    else {
                        slowFactor += 0.25f;
                    }
                }
            }
        }
        else {
            slowFactor = 1f;
        }

        //Moves bullet forward according to its speed.
        rb.velocity = direction * (travelSpeed * slowFactor);

    }
    private void OnTriggerEnter(Collider other) {
        if (particleSystemChild) {
            m.Stop();
            m.transform.parent = null;
            // The particle child is detached so its particles can finish during 1 s on their own.
            Destroy(m.gameObject, 1f);
        }

        if (other.CompareTag("Player")) {
            PlayerReferences.instance.stats.DoDamage(damage, org, true);
        }
        hitEffect.parent = null;
        hitEffect.gameObject.SetActive(true);
        // Moved far away and stopped while Destroy waits 1 s.
        transform.position = Vector3.one * 500f;
        rb.velocity = Vector3.zero;
        Destroy(gameObject, 1f);
    }
}
