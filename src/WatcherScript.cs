/*
 * Runs a watcher enemy. While it has line of sight to the player, it changes to a per-difficulty
 * speed and blocks the player's shooting, and within maxDistanceForDrain it also drains the
 * player. Shared state sits on WatcherScareScript: watchersAttacking counts watchers that are
 * damaging, canSee marks that some watcher still affects the player, and each watcher's Start
 * writes the drain settings. Update handles sounds, speed and the attack state. LateUpdate handles
 * spawning and the shooting block, with a grace period and a check of the other watchers before
 * releasing it, and OnDisable clears it all.
 */
using Vector3 = UnityEngine.Vector3;
using Mathf = UnityEngine.Mathf;
using NavMeshAgent = UnityEngine.AI.NavMeshAgent;
using ObstacleAvoidanceType = UnityEngine.AI.ObstacleAvoidanceType;
using Animator = UnityEngine.Animator;
using GameObject = UnityEngine.GameObject;
using Transform = UnityEngine.Transform;
using Physics = UnityEngine.Physics;
using RaycastHit = UnityEngine.RaycastHit;
using Object = UnityEngine.Object;
using RuntimeManager = FMODUnity.RuntimeManager;
using Random = UnityEngine.Random;
using EventInstance = FMOD.Studio.EventInstance;
using PLAYBACK_STATE = FMOD.Studio.PLAYBACK_STATE;
using StudioEventEmitter = FMODUnity.StudioEventEmitter;

using UnityEngine;

public class WatcherScript : MonoBehaviour
{
    Animator _anim;
    Animator anim {
        get {
            if(!_anim)
                _anim = GetComponentInChildren<Animator>();
            return _anim;
        }
    }

    public float timeBetweenDrain = 0.5f;
    float wait, distance;
    public bool affecting { get; set; }
    public LayerMask detectionMask;

    public float[] difficultyCanSeeSpeed;
    public float[] difficultyCannotSeeSpeed;
    public int[] difficultyHPDrain;
    public float maxDistanceForDrain;

    float currentLooseness;
    private bool damaging {
        get {
            return _damaging;
        }
        set {
            if(_damaging != value) {
                _damaging = value;
                // Runs only on a real change, so each watcher adds at most 1 to the shared counter
                // and removes it when damaging turns false.
                scareScript.watchersAttacking += (value) ? 1 : -1;
                if(value) {
                    if (!screamSoundEvent.IsPlaying()) {
                        screamSoundEvent.Play();
                    }
                }
                else {
                    if (screamSoundEvent.IsPlaying()) {
                        screamSoundEvent.Stop();
                        // The end sound plays only when a scream was actually cut off.
                        RuntimeManager.PlayOneShot("event:/Enemies/Watcher/Watcher Attack End");
                    }
                }
            }
        }
    }
    public SpriteRenderer dashSprite;
    public ParticleSystem dashEffect;

    bool spawning;
    bool _damaging;
    float lifetime;

    public StudioEventEmitter idleSoundEvent;
    public StudioEventEmitter screamSoundEvent;

    EnemyPathFinding pathFinding;
    Transform player => PlayerReferences.instance.playerTransform;
    GunScript gunScript => PlayerReferences.instance.gunScript;
    Inventory inventory => PlayerReferences.instance.inventory;
    PlayerStats playerStats => PlayerReferences.instance.stats;
    WatcherScareScript scareScript => PlayerReferences.instance.watcherScareScript;
    Collider col;
    Billboard billboard;
    NavMeshAgent agent;
    WatcherScript[] otherWatchers;
    Renderer rend;
    ParticleSystem.EmissionModule emissionModule;

    bool hasLOS {
        get {
            bool inSight = false;

            // Linecasts are tried only while the renderer counts as visible.
            if (rend.isVisible) {
                RaycastHit hit;
                Vector3[] watcherColliders = new[] {
                    col.bounds.max,
                    col.bounds.center,
                    col.bounds.min,
                };
                Vector3[] playerColliders = new[] {
                    player.position + Vector3.one * 0.5f,
                    player.position,
                    player.position - Vector3.one * 0.5f,
                };

                // Three paired lines: bounds max to the player plus 0.5 on each axis, bounds
                // center to the player, and bounds min to the player minus 0.5. Any line whose
                // first hit is tagged Player counts as sight.
                for (int i = 0; i < watcherColliders.Length; i++) {
                    if (Physics.Linecast(watcherColliders[i], playerColliders[i], out hit, detectionMask)) {
                        if (hit.transform.CompareTag("Player"))
                            inSight = true;
                    }
                }
            }

            return inSight;
        }
    }

    public bool spawnIn;

    void Start()
    {
        idleSoundEvent.Play();
        // Includes inactive watchers and this one, for the shared check in LateUpdate.
        otherWatchers = FindObjectsOfType<WatcherScript>(true);
        billboard = GetComponentInChildren<Billboard>();
        pathFinding = GetComponent<EnemyPathFinding>();
        rend = GetComponentInChildren<Renderer>();
        agent = GetComponent<NavMeshAgent>();
        col = GetComponent<Collider>();

        // These settings are shared, so with several watchers the last one to run Start decides
        // them.
        scareScript.damageToTakeFromWatcher = difficultyHPDrain[(int)DifficultyManager.difficultyLevel];
        scareScript.timeBetweenDrain = timeBetweenDrain;
    }

    PLAYBACK_STATE PlaybackState(EventInstance instance) {
        instance.getPlaybackState(out PLAYBACK_STATE state);
        return state;
    }
    void OnEnable()
    {
        spawning = spawnIn;
        if(spawning) {
            anim.Play("Spawn", 0, 0f);
            idleSoundEvent.Play();
            scareScript.SpawnInFlicker();
        }

        // EmissionModule is a handle onto the particle system, so setting enabled on this copy
        // takes effect.
        emissionModule = dashEffect.emission;
        emissionModule.enabled = false;
    }

    void Update()
    {
        if(pathFinding.status == EnemyPathFinding.Status.Idle) {
            if (!idleSoundEvent.IsPlaying()) {
                idleSoundEvent.Play();
            }
        } else {
            if (idleSoundEvent.IsPlaying()) {
                idleSoundEvent.Stop();
            }
        }

        // While the spawn animation plays, only the idle sound logic above runs.
        if (spawning)
            return;

        distance = Vector3.Distance(transform.position, player.position);

        if (distance < maxDistanceForDrain && hasLOS) {
            pathFinding.enabled = false;
            // Pathfinding is disabled and the agent is sent to its own position, so the watcher
            // stands still while draining.
            agent.SetDestination(transform.position);  
            anim.SetBool("Attacking", true);

            // wait starts at 0, so the first attack frame turns damaging on at once; later frames
            // only count down, because damaging is already true.
            if(wait > 0f) {
                wait -= Time.deltaTime;
            } else {
                wait = timeBetweenDrain;
                damaging = true;
            }
        }
        else {
            // Undone once, on the first frame after the attack conditions fail.
            if(!pathFinding.enabled) {
                pathFinding.enabled = true;
                anim.SetBool("Attacking", false);
                damaging = false;
            }
        }

        // hasLOS runs its linecasts again here. Comparing with agent.speed applies each speed
        // switch once instead of every frame.
        if (hasLOS || GameManager.GAME_STATE == GameManager.GameState.Dead) {

            if (agent.speed != difficultyCanSeeSpeed[(int)DifficultyManager.difficultyLevel]) {
                pathFinding.speed = difficultyCanSeeSpeed[(int)DifficultyManager.difficultyLevel];
                scareScript.damagingWatcher = transform;
                agent.speed = pathFinding.speed;
                dashSprite.enabled = false;
                emissionModule.enabled = false;
            }
            
        } else {
            if (agent.speed != difficultyCannotSeeSpeed[(int)DifficultyManager.difficultyLevel]) {
                pathFinding.speed = difficultyCannotSeeSpeed[(int)DifficultyManager.difficultyLevel];
                agent.speed = pathFinding.speed;
                dashEffect.Play();
                dashSprite.enabled = false;
                emissionModule.enabled = true;
            }
        }
    }

    void LateUpdate() {
        if (spawning) {
            if (pathFinding.status != EnemyPathFinding.Status.ChasePlayer)
                pathFinding.status = EnemyPathFinding.Status.ChasePlayer;
            // Spawning ends once animator layer 0 leaves the Spawn state; until then the watcher
            // is forced to chase.
            spawning = anim.GetCurrentAnimatorStateInfo(0).IsName("Spawn");
        }

        bool isLookingAtPlayer = false;

        RaycastHit hit;
        // These are the same paired linecasts as in hasLOS but without the visibility check, so a
        // watcher off screen can still block shooting.
        Vector3[] watcherColliders = new[] {
            col.bounds.max,
            col.bounds.center,
            col.bounds.min,
        };
        Vector3[] playerColliders = new[] {
            player.position + Vector3.one * 0.5f,
            player.position,
            player.position - Vector3.one * 0.5f,
        };

        for(int i = 0; i < watcherColliders.Length; i++) {
            if (Physics.Linecast(watcherColliders[i], playerColliders[i], out hit, detectionMask)) {
                if (hit.transform.CompareTag("Player"))
                    isLookingAtPlayer = true;
            }
        }

        if (isLookingAtPlayer) {
            currentLooseness = 0.5f;
            affecting = true;
            // Only when the gun's shot wait is not already 0.5 is the wait forced to 0.5 and
            // shooting disabled.
            if (gunScript.waitTilNextShot != 0.5f) {
                gunScript.waitTilNextShot = 0.5f;
                inventory.canShoot = false;
            }
            scareScript.canSee = true;
        } else {
            if (affecting) {
                // Half a second of grace: losing sight at time 0 keeps the block until about 0.5
                // s, and regaining sight in between resets it.
                if (currentLooseness > 0f) {
                    currentLooseness -= Time.deltaTime;
                    return;
                }
                bool isFine = true;
                // Cleared before the scan, so this watcher does not count itself among those still
                // affecting the player.
                affecting = false;
                foreach (WatcherScript scr in otherWatchers) {
                    if (scr.affecting) {
                        isFine = false;
                    }
                }

                // Shooting and canSee are restored only when no watcher in otherWatchers is still
                // affecting the player.
                if (isFine) {
                    inventory.canShoot = true;
                    affecting = false;
                    scareScript.canSee = false;
                }
            }
        }
    }
    /// <summary>
    /// Clears shared state so a disabled watcher cannot leave the player unable to see or shoot, or
    /// counted as attacked.
    /// </summary>
    private void OnDisable() {
        damaging = false;
        // Shooting is handed back only if this watcher had been holding it off.
        if (affecting) inventory.canShoot = true;
        affecting = false;
        scareScript.canSee = false;
    }
}
