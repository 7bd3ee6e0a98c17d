/*
 * Drives an enemy's ranged attack: every frame it moves a smoothed aim point toward the player,
 * counts down a burst timer while it has line of sight, and starts the Shoot coroutine once the
 * timer reaches zero. Shoot stops pathfinding and the NavMeshAgent, plays a windup or a frozen
 * attack pose, then fires timesToShoot rounds of projectiles aimed at that point and hands each
 * projectile its damage and speed. FinishShootRoutine restores movement and resets the timer; it
 * is called at the end of Shoot and can also be called from outside with immediate set. Stats,
 * animator, agent and collider all come through the sibling EnemyStats component.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using FMOD.Studio;
using FMODUnity;

public class EnemyShootScript : MonoBehaviour
{
    [Header("Shot Stats")]
    public bool hasWindup;

    [Tooltip("Amount of time to wait after following through with the shoot routine after [waitToStartAttack] (in seconds)")]
    public float waitToDoShoot;
    /// <summary>
    /// Ordered fires one projectile per shot from the next spawn point in turn; Simultanious fires
    /// one from every spawn point on each shot.
    /// </summary>
    public enum BulletSpawnMode { Ordered, Simultanious };
    public BulletSpawnMode bulletSpawnMode;
    public Transform[] bulletSpawns;
    private int _bulletSpawnIndex;
    /// <summary>
    /// Only the upper end wraps: with 3 spawns, index 2 incremented becomes 3 and is reset to 0, so
    /// repeated increments cycle 0, 1, 2, 0.
    /// </summary>
    public int bulletSpawnIndex { 
        get {
            return _bulletSpawnIndex;
        } 
        set {
            _bulletSpawnIndex = value;
            if (_bulletSpawnIndex >= bulletSpawns.Length) {
                _bulletSpawnIndex = 0;
            }
        }
    }
    public Transform bulletSpawn { get { return bulletSpawns[bulletSpawnIndex]; } }
    public float waitBetweenBursts = 1.0f;
    public float waitBetweensShots = 0.1f;

    [Tooltip("Amount of time you should wait before the shoot routine starts after being called (in seconds)")]
    public float waitToStartAttack = 0.2f;
    public int timesToShoot = 3;

    [Tooltip("After finishing the attack routine, wait this amount of time before becoming active again.")]
    public float waitToBeginMovingAgain = 0.1f;
    public string attackAnimation = "Attack";
    public string windupAnimation = "Windup";
    public bool stunResetsWaitTimer;
    private int _currentAnimationIndex;
    public string[] attackAnimations;
    public string winddownAnimation;
    /// <summary>
    /// Wraps like bulletSpawnIndex and also copies the selected name into attackAnimation, so the
    /// next anim.Play in Shoot uses the following clip; with an empty array attackAnimation is left
    /// as set in the inspector.
    /// </summary>
    public int currentAnimationIndex { 
        get {
            return _currentAnimationIndex;
        } 
        set {
            _currentAnimationIndex = value;
            if (_currentAnimationIndex >= attackAnimations.Length) {
                _currentAnimationIndex = 0;
            }

            if (attackAnimations.Length != 0) {
                attackAnimation = attackAnimations[_currentAnimationIndex];
            }
        }
    }

    /// <summary>
    /// Five vertical offsets from one unit below to one unit above player.position;
    /// HasVisionOnPlayer casts a line to each of them, so a partly covered player can still be
    /// seen.
    /// </summary>
    private Vector3[] playerPositions = new Vector3[5] {
        Vector3.down,
        Vector3.down * 0.5f,
        Vector3.zero,
        Vector3.up * 0.5f,
        Vector3.up
    };

    [Header("References")]
    [EventRef] public string primeFireSound;
    [EventRef] public string shootSound;
    public GameObject projectile;
    public LayerMask mask;
    [ReadOnly] public float currentWaitBetweenBursts;


    [HideInInspector] public float currentProjectileSpeed;
    [HideInInspector] public float currentGrenadeAngle;
    [HideInInspector] public float currentGrenadeRadius;
    [HideInInspector] public float trackingSpeed;

    [HideInInspector]
    public bool shooting;
    private IEnumerator shootingC;

    EnemyStats _stats;
    /// <summary>
    /// Fetched lazily through the private setter, so the accessors below work even when they are
    /// read before Start.
    /// </summary>
    protected EnemyStats stats {
        get {
            if (_stats == null) {
                stats = GetComponent<EnemyStats>();
            }
            return _stats;
        }
        private set {
            _stats = value;
        }
    }
    protected Collider col { get { return stats.col; } }

    protected Animator anim { get { return stats.anim; } }
    protected NavMeshAgent agent { get { return stats.agent; } }
    protected EnemyPathFinding paths { get { return stats.pathfinding; } }
    protected Transform player { get => PlayerReferences.instance.playerTransform; }
    PlayerStats pStats { get => PlayerReferences.instance.stats; }

    FMOD.Studio.EventInstance primeSoundInstance;
    
    Rigidbody _rb;
    Rigidbody rb {
        get {
            if (_rb == null) {
                _rb = GetComponent<Rigidbody>();
            }
            return _rb;
        }
    }

    [ReadOnly]
    public bool hasVisionOnPlayer;
    [ReadOnly]
    public Vector3 lastVisionPosition;
    [ReadOnly]
    [SerializeField] bool beingStunned;


    Vector3 trackingPos;
    Vector3 targetTracking;
    protected virtual int damage => stats.balance.balance.projectileDamage;
    protected virtual int explosionDamage => stats.balance.balance.explosionDamage;

    /// <summary>
    /// Init runs before the prime sound instance is created, so every balance value is in place
    /// before the first Update.
    /// </summary>
    void Start() {
        Init();
        primeSoundInstance = RuntimeManager.CreateInstance(primeFireSound);
    }

    public virtual void Init() {
        // This reads waitBetweenBursts before it is overwritten below, so the first
        // countdown uses the inspector value and later resets use the balance value.
        currentWaitBetweenBursts = waitBetweenBursts;
        currentProjectileSpeed = stats.balance.balance.projectileSpeed;
        currentGrenadeAngle = stats.balance.balance.angle;
        currentGrenadeRadius = stats.balance.balance.grenadeRadius;
        trackingSpeed = stats.balance.balance.tracking;
        // Only the x component of minAndMaxShotsPerFire is read, so each burst fires that fixed
        // count.
        timesToShoot = (int)stats.balance.balance.minAndMaxShotsPerFire.x;
        waitBetweenBursts = stats.balance.balance.waitBetweenBursts;
        waitBetweensShots = stats.balance.balance.waitBetweenShots;
        if (GetComponent<StalkerShootScript>()) {
            GetComponent<StalkerShootScript>().ChangeProjectile();
        }
    }

    void OnDrawGizmosSelected() {
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(trackingPos, 1);
    }

    private void Update() {
        // Above 100, tracking leads the target: at 120 the point is moved ahead by (120 - 100) *
        // 0.0075 = 0.15 times the player's velocity as returned by ZeroY(); at 100 or below there
        // is no lead.
        targetTracking = player.position + (trackingSpeed > 100 ? PlayerReferences.instance.PlayerVelocity.ZeroY() * ((trackingSpeed-100) * 0.0075f) : Vector3.zero);
        // Exactly 100 snaps to the target. Otherwise the point eases toward it, e.g. 10 at 60 fps
        // gives 10 * 0.5 * 0.0167 ≈ 0.08 of the gap per frame; Lerp clamps t at 1, so high values
        // snap too.
        if (trackingSpeed == 100) {
            trackingPos = targetTracking;
        } else {
            trackingPos = Vector3.Lerp(trackingPos, targetTracking, trackingSpeed * 0.5f * Time.deltaTime);
        }

        if (stats.stunTimesBy <= 0) {
            beingStunned = false;
        } else {
            beingStunned = true;
        }

        // A burst starts only when the timer has run out, no burst is running, the player is not
        // eldritch walking and a line of sight exists.
        if (currentWaitBetweenBursts <= 0 && !shooting && !pStats.eldritchWalking && HasVisionOnPlayer()) {


            shooting = true;
            shootingC = Shoot();
            StartCoroutine(shootingC);
        }
        else if (HasVisionOnPlayer()) {
            if (!beingStunned)
                currentWaitBetweenBursts -= Time.deltaTime;
        }
        else {
            // Out of sight the timer refills at a quarter of real time and is capped at
            // waitBetweenBursts, e.g. 2 seconds unseen adds 0.5 seconds.
            currentWaitBetweenBursts += Time.deltaTime * 0.25f;
            if (currentWaitBetweenBursts > waitBetweenBursts) {
                currentWaitBetweenBursts = waitBetweenBursts;
            }
        }
    }

    /// <summary>
    /// Releases the old prime sound instance, creates a new one and attaches it to this transform
    /// and rigidbody.
    /// </summary>
    public void RebindEventInstances() {
        primeSoundInstance.release();
        primeSoundInstance = RuntimeManager.CreateInstance(primeFireSound);
        RuntimeManager.AttachInstanceToGameObject(primeSoundInstance, transform, rb);
    }

    void OnDestroy() {
        primeSoundInstance.release();
    }

    IEnumerator Shoot() {
        stats.attacking = true;
        paths.enabled = false;
        // One frame passes after pathfinding is disabled and before the agent is told to hold its
        // current position and stop.
        yield return null;
        if (agent && agent.isActiveAndEnabled) {
            agent.SetDestination(transform.position);
            agent.isStopped = true;
        }
        anim.speed = 1;

        if (primeFireSound != "") {
            RuntimeManager.AttachInstanceToGameObject(primeSoundInstance, transform, rb);
            primeSoundInstance.start();
        }

        // With a windup, waitToDoShoot is spent before the windup clip. The extra frame lets the
        // Animator switch to the new state, then the loop waits until layer 0 is 90% through it.
        if (hasWindup) {
            if (waitToDoShoot != 0)
                yield return new WaitForSeconds(waitToDoShoot);
            anim.Play(windupAnimation);
            yield return null;
            while (anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.9) {
                yield return null;
            }
        }
        else {
            // Without a windup, speed 0 holds the attack clip on its first frame as a telegraph
            // during waitToStartAttack; the loop below sets the speed back to 1.
            anim.speed = 0;
            anim.Play(attackAnimation, 0, 0);
            if (waitToStartAttack > 0)
                yield return new WaitForSeconds(waitToStartAttack);
        }
        for (int i = 0; i < timesToShoot; i++) {
            // Eldritch walking ends the burst at once; the rounds already fired stay fired.
            if (pStats.eldritchWalking) {
                break;
            }
            anim.speed = 1;
            anim.Play(attackAnimation, 0, 0);
            // Only non-windup attacks wait here on every round, since the windup path has already
            // used waitToDoShoot once.
            if (waitToDoShoot != 0 && !hasWindup)
                yield return new WaitForSeconds(waitToDoShoot);
            int amountOfBullets = bulletSpawnMode == BulletSpawnMode.Ordered ? 1 : bulletSpawns.Length;
            for (int j = 0; j < amountOfBullets; j++) {
                // Each projectile faces the tracking point from its own spawn, so shots from
                // different spawns converge on it. Ignoring collision with this enemy's collider
                // stops a shot from hitting its shooter.
                Quaternion rot = Quaternion.LookRotation(trackingPos - bulletSpawn.position);
                GameObject shot = Instantiate(projectile, bulletSpawn.position, rot);
                Collider bulletCol;
                if (shot.TryGetComponent(out bulletCol)) {
                    Physics.IgnoreCollision(bulletCol, col);
                }
                // Advancing inside the inner loop makes Simultanious mode visit every spawn once
                // per round, and Ordered mode move to the next spawn on each round.
                bulletSpawnIndex++;
                if (attackAnimations.Length != 0)
                    currentAnimationIndex++;

                EnemyProjectile bulletScript;
                EnemyProjectileParent bulletParent;
                RatakthulProjectile boomScript;
                StalkerProjectileScript spScript;

                // A projectile can carry several of these components; each one found gets
                // configured. Plain projectiles get damage, grenades get explosionDamage plus
                // angle and radius.
                if (shot.TryGetComponent(out bulletScript)) {
                    bulletScript.SetVars(transform, damage, currentProjectileSpeed);
                }

                if (shot.TryGetComponent(out bulletParent)) {
                    bulletParent.SetVars(transform, damage, currentProjectileSpeed);
                }

                if (shot.TryGetComponent(out boomScript)) {
                    boomScript.SetVars(transform, explosionDamage, currentProjectileSpeed, currentGrenadeAngle, currentGrenadeRadius);
                }

                if (shot.TryGetComponent(out spScript)) {
                    spScript.SetVars(explosionDamage, transform, currentProjectileSpeed);
                }

                RuntimeManager.PlayOneShotAttached(shootSound, gameObject);
            }
            yield return new WaitForSeconds(waitBetweensShots);
        }
        if (winddownAnimation != "") {
            anim.Play(winddownAnimation);
        }
        // When the burst ended because of eldritch walking, movement resumes without the
        // waitToBeginMovingAgain pause.
        if (!pStats.eldritchWalking) {
            yield return new WaitForSeconds(waitToBeginMovingAgain);
        }

        FinishShootRoutine();
    }

    /// <summary>
    /// With immediate set, the prime sound is cut off and the burst timer keeps its current value,
    /// so an interrupted enemy can fire again soon after. A normal finish refills the timer to
    /// waitBetweenBursts.
    /// </summary>
    public virtual void FinishShootRoutine(bool immediate = false) {
        shooting = false;
        if (agent && agent.isActiveAndEnabled) {
            agent.isStopped = false;
        }
        paths.enabled = true;
        stats.attacking = false;
        if (immediate) {
            primeSoundInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        } else {
            currentWaitBetweenBursts = waitBetweenBursts;
        }
        // When stunResetsWaitTimer is set, the timer is refilled even after an immediate finish.
        if (stunResetsWaitTimer) {
            currentWaitBetweenBursts = waitBetweenBursts;
        }
    }

    /// <summary>
    /// Runs all five linecasts without stopping early and reports sight if any of them first hits
    /// an object tagged Player; hits on anything else in the mask count as blocked.
    /// </summary>
    bool HasVisionOnPlayer() {
        bool seesPlayer = false;
        for (int i = 0; i < playerPositions.Length; i++) {
            RaycastHit hit;
            Vector3 pPos = player.position + playerPositions[i];
            if (Physics.Linecast(bulletSpawn.position, pPos, out hit, mask)) {
                if (hit.transform.CompareTag("Player")) {
                    seesPlayer = true;
                    // Stores this enemy's own position at the time of sight, not the player's.
                    lastVisionPosition = transform.position;
                }
            }
        }
        hasVisionOnPlayer = seesPlayer;
        return seesPlayer;
    }
}
