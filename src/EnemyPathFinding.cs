using FMODUnity;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Assertions;

public class EnemyPathFinding : MonoBehaviour
{
    public enum Status
    {
        Idle,
        ChasePlayer
    }

    [HideInInspector] public bool spotted; // Whether the player has been found yet
    [HideInInspector] public EnemyStats es;
    bool avoiding; // Is the enemy currently avoiding everyone?

    public bool _stayStill;
    public bool stayStill
    {
        get
        {
            return _stayStill;
        }
        set
        {
            _stayStill = value;
        }
    }
    bool elevated;
    public Status status;
    bool pathDirty; // Time to get a new path? ("Dirty": needs to get cleaned up)
    [Tooltip("Time it'll take for the enemy to begin attacking after spotting you (this is randomized between -.1, and .3)")]
    public float agroTime = 0.1f; // Time it'll take for the enemy to begin attacking after spotting you (this is randomized between -.1, and .3)
    private NavMeshAgent _agent;
    protected NavMeshAgent agent
    {
        get
        {
            if (!_agent && hasAgent)
            {
                if (GetComponent<NavMeshAgent>())
                {
                    // Prefers the agent held by EnemyStats when present, else the one on this
                    // object.
                    _agent = es ? es.agent : GetComponent<NavMeshAgent>();
                }
                else
                    hasAgent = false;
            }

            return _agent;
        }
    }


    protected Transform player => PlayerReferences.instance.playerTransform;
    protected PlayerStats pStats => PlayerReferences.instance.stats;
    public float waitTimeToStartAttack = 0.75f; // How long to wait after the spotted sound before starting to chase
    public float minDistanceToAttack = 5.0f; // Radius of attack (meters)

    private float originalBaseOffset;
    private float timer; // Our general-purpose timer

    [Header("Misc. Stats")]
    public float stayStillTime; // The amount of time to stand still (if 0, will stand still forever); Only works if starting still
    private float yNonElevated; // Originally called yPrime; The current Y position of the enemy, on ground
    private float currentWait; // Waiting time of the enemy (already defined by waitOnSpot)
    private float currentStayTime; // Current time remaining until we move again (only if stayStillTime > 0; only valid if stayStill == true)
    private float visionWaitTime; // Current time remaining until we move again
    private int lacksVisionTicks; // How many "ticks" without visibility of the player have we had? (Sometimes visibility can be fickle)
    /// <summary>
    /// Offsets added to the player's position, giving five sight lines from feet to head; vision
    /// counts if any of them reaches the player.
    /// </summary>
    private Vector3[] playerPositions = new Vector3[] { Vector3.down, Vector3.down * 0.5f, Vector3.zero, Vector3.up * 0.5f, Vector3.up };
    private Vector3 lastVisionPosition; // The last recorded position on the player with valid vision

    [Header("References")]
    [EventRef] public string spottedSound; // Sound played when the enemy spots the player
    public MonoBehaviour attackScript; // The script that handles attacking

    public float speed = 8; // Ground speed
    public float jumpTraverseSpeed = 7; // Speed the AI goes down alt. from JumpLinks
    [Header("Agent Settings")]
    public float tickTime = 0.125f; // The time (in seconds) it will take to stop to find a new path
    public float angularSpeed = 300; // How quickly the AI turns; Higher = faster turn
    public float acceleration = 12; // How quickly the AI accelerates; Higher = faster acceleration
    public float stoppingDistance = 2; // How close the AI is allowed to get to their destination
    public float avoidRadius = 5; // The general radius that the script uses to check if an object should be avoided
    public float playerSpotRandomness = 5; // When calling on Search Pattern B, it will find a new position that is within this distance (this is a random radius)
    public float waitOnSpot = 0.5f; // The amount of time that the enemy will wait at the spot (set via currentWait), before choosing a new position
    public LayerMask visionMask; // The layermask that allows the AI to see the player
    public LayerMask avoidMask; // The mask that allows this enemy to know if an object is illegal to go near
    private float initialSurpriseTime = 0.15f; // The time the enemy will wait until they are truly spotting the player

    private bool hasAgent = true;
    private EnemyShootScript enemyShootScript;

    [SerializeField] protected bool hasVisionOnPlayer;

    void Start()
    {
        TryGetComponent(out es);

        if (stayStillTime > 0)
        {
            currentStayTime = stayStillTime;
        }

        if (es)
        {
            speed = es.balance.balance.speed;
            tickTime = es.balance.balance.tickTime;
        }

        if (agent)
        {
            originalBaseOffset = agent.baseOffset;
            agent.speed = speed;
            agent.angularSpeed = angularSpeed;
            agent.acceleration = acceleration;
            agent.stoppingDistance = stoppingDistance;
        }

        // The path tick only runs when the attack script is not an EnemyShootScript, so shooters
        // never set pathDirty from the timer and only re-path through the wait and vision checks
        // in Update.
        if(attackScript && !attackScript.GetType().Equals(typeof(EnemyShootScript)))
            StartCoroutine(PathTick());

        TryGetComponent(out enemyShootScript);
    }

    IEnumerator PathTick()
    {
        while (true)
        {
            // Sets pathDirty once every tickTime seconds; the extra frame yield keeps two sets
            // from landing in the same frame.
            yield return new WaitForSeconds(tickTime);
            pathDirty = true;
            yield return null;
        }
    }

    protected virtual void Update()
    {
        // Handle stayStill
        if (stayStill) // If we're supposed to be a still enemy
        {
            // Pinning the destination to our own position each frame keeps the agent from
            // wandering while still.
            if (agent)
                agent.SetDestination(transform.position);

            if (stayStillTime > 0)
            {
                // The countdown only runs while chasing, so an idle still enemy stays put until it
                // has spotted the player.
                if (currentStayTime > 0)
                {
                    if (status == Status.ChasePlayer)
                        currentStayTime -= Time.deltaTime;
                }
                else
                {
                    // With stayStillTime at 0 this branch is never reached, so the enemy stays
                    // still forever.
                    stayStill = false;
                }
            }
        }

        // Check for inclines to get our Y addition correct
        if (Physics.Raycast(transform.position + Vector3.up * 5f, Vector3.down, out RaycastHit hitIncline, Mathf.Infinity, visionMask)) // If our ray points to a hopup
        {
            if (hitIncline.collider.tag == "Hopup") // Have we reached a hopup?
            {
                elevated = true;

                if (agent)
                    agent.baseOffset = originalBaseOffset + (hitIncline.point.y - yNonElevated - (transform.localScale.y - 1) + 0.125f);
            }
            else // If we actually hit flat ground
            {
                if (agent)
                    agent.baseOffset = originalBaseOffset;
                elevated = false;
            }
        }
        else // If we're off the incline (our ray hit nothing)
        {
            elevated = false;
            if (agent)
                agent.baseOffset = originalBaseOffset;
        }

        // yNonElevated only updates on flat ground, so it keeps the ground height while standing
        // on a hopup.
        if (!elevated)
        {
            yNonElevated = transform.position.y;
        }

        // Spotting needs an unobstructed line from one metre above us to the player; spotted stops
        // a second Surprise from starting.
        if (status == Status.Idle && !pStats.eldritchWalking && Physics.Linecast(transform.position + Vector3.up, player.position, out RaycastHit p, visionMask) && !spotted && p.collider.CompareTag("Player"))
        {
            SurpriseCall();
        }

        if (status == Status.ChasePlayer)
        {
            if (attackScript && !attackScript.enabled)
                attackScript.enabled = true;

            // While other enemies are being pushed away, this enemy holds its current path instead
            // of re-targeting the player.
            if (!avoiding)
            {
                if (Vector3.Distance(transform.position, player.position) < minDistanceToAttack)
                {
                    RunFrom();
                }
                else
                {
                    FindDestinationOnPlayerCall();
                }
            }

            // The avoid routine is started once per chase; the flag keeps further frames from
            // stacking more coroutines.
            if (!avoidingEachOther)
            {
                avoidingEachOther = true;
                StartCoroutine(AvoidEachOtherRoutine());
            }

            // currentWait handling
            if (agent)
            {
                // Within a metre past the stopping distance we count down the wait, then ask for a
                // new path.
                if (Vector3.Distance(transform.position, agent.destination) < stoppingDistance + 1f)
                {
                    if (currentWait > 0)
                    {
                        currentWait -= Time.deltaTime;
                    }
                    else
                    {
                        pathDirty = true; // If we're not waiting anymore
                    }
                }

                if (!HasVisionOnPlayer())
                {
                    // After about 5 seconds without sight, forces a re-path; the timer then resets
                    // to 5.
                    if (visionWaitTime < 0) // If we've gone too long without seeing the player, search again, but at the last area recorded
                    {
                        pathDirty = true;
                        visionWaitTime = 5;
                    }
                    else
                    {
                        visionWaitTime -= Time.deltaTime;
                    }
                }
            }
        }

        if (agent)
        {
            if (agent.isOnOffMeshLink)
            {
                // Traversing off-mesh links (such as jump links) happens at a fifth of normal
                // speed.
                agent.speed = speed * 0.2f;
            }
            else
            {
                agent.speed = speed;
            }
        }

        if (timer > 1)
        {
            timer = 0;
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, avoidRadius);
    }

    public void SurpriseCall()
    {
        spotted = true;
        StartCoroutine(Surprise());
    }

    IEnumerator AvoidEachOtherRoutine()
    {
        // Checks once a second for nearby colliders on the avoid mask; it only clears avoiding
        // when none are found.
        while (avoidingEachOther)
        {
            yield return new WaitForSeconds(1);
            Collider[] hitColliders = Physics.OverlapSphere(transform.position, avoidRadius, avoidMask);
            if (hitColliders.Length != 0)
            {
                for (int j = 0; j < hitColliders.Length; j++)
                {
                    // Colliders whose names contain "scientist" or "gib" are never pushed away.
                    if (hitColliders[j].gameObject != gameObject && !hitColliders[j].name.ToLower().Contains("scientist") && !hitColliders[j].name.ToLower().Contains("gib"))
                    {
                        if (agent)
                        {
                            NavMeshAgent enemyNavMeshAgent = hitColliders[j].GetComponent<NavMeshAgent>();
                            if (enemyNavMeshAgent && Vector3.Distance(enemyNavMeshAgent.destination, player.position) > Vector3.Distance(agent.destination, player.position) && agent)
                            {
                                avoiding = true;
                                // Double negation moves the other agent to a point
                                // minDistanceToAttack metres from us, on the side facing away from
                                // that agent.
                                enemyNavMeshAgent.SetDestination(transform.position - -(transform.position - enemyNavMeshAgent.transform.position).normalized * minDistanceToAttack);  
                            }
                        }
                    }
                     
                }
            }
            else
            {
                avoiding = false;
            }
        }
        avoiding = false;
    }

    public IEnumerator Climb()
    {
        if (agent)
        {
            // Slow but near-instant acceleration for half a second, then the normal values are
            // restored.
            agent.speed = speed / 3;
            agent.acceleration = 500;

            yield return new WaitForSeconds(0.50f);
            agent.speed = speed;
            agent.acceleration = acceleration;
        }
    }

    IEnumerator Surprise()
    {
        // With eldritch walking the enemy only wanders to a random nearby point and never enters
        // the chase.
        if (pStats.eldritchWalking)
        {
            agent.SetDestination(Random.insideUnitSphere * playerSpotRandomness + transform.position);
            yield break;
        }

        float wait = initialSurpriseTime;

        // A random delay of up to 0.15 s keeps a group's alert sounds from firing in unison.
        yield return new WaitForSeconds(Random.Range(0f, 0.15f));
        RuntimeManager.PlayOneShotAttached(spottedSound, gameObject);

        yield return new WaitForSeconds(waitTimeToStartAttack);

        // For up to initialSurpriseTime seconds the enemy keeps backing off while the player is
        // too close; it starts chasing as soon as the player is far enough away.
        while (wait > 0)
        {
            wait -= Time.deltaTime;
            if (Vector3.Distance(transform.position, player.position) < minDistanceToAttack)
            {
                RunFrom();
                yield return null;
            }
            else
            {
                break;
            }
        }
        status = Status.ChasePlayer;
    }

    public void RunFrom()
    {
        // Shooters never back away while mid-shot.
        if (!stayStill && agent && (!enemyShootScript || !enemyShootScript.shooting))
        {
            // Double negation puts the destination minDistanceToAttack metres from us, on the side
            // facing away from the player.
            agent.SetDestination(transform.position - -(transform.position - player.position).normalized * minDistanceToAttack); // Stay away from player X (minDistanceToAttack) meters
        }
    }

    public virtual void FindDestinationOnPlayerCall()
    {
        StartCoroutine(FindDestinationOnPlayer());
    }

    public virtual IEnumerator FindDestinationOnPlayer()
    {
        bool choosePlayerPos = false;
        if (pathDirty)
        {
            if (!HasVisionOnPlayer())
            {
                // Without sight, sets the player as a trial target, then waits one frame so the
                // path can be computed before remainingDistance and status are read.
                agent.SetDestination(player.position);
                yield return null;

                // Accepts the player target when the path is complete and no more than 7.5 m
                // longer than the straight-line distance.
                if (agent.remainingDistance < Vector3.Distance(transform.position, player.position) + 7.5f &&
                    agent.path.status == NavMeshPathStatus.PathComplete)
                {
                    choosePlayerPos = true;
                }
            }
            else
            {
                choosePlayerPos = true;
            }

            if (choosePlayerPos)
            {
                SetToPlayerPosition();
            }
            else
            {
                lacksVisionTicks++;
                SetToOtherPosition();
            }
        }
    }

    private void SetToOtherPosition()
    {
        Vector3 destination = transform.position;

        // After more than 3 ticks without sight, falls back to the last place vision was recorded
        // and resets the count.
        if (lacksVisionTicks > 3)
        {
            destination = lastVisionPosition;
            lacksVisionTicks = 0;
        }

        // ignoreVisionCorrection overrides everything and heads straight for the player.
        if (ignoreVisionCorrection)
        {
            destination = player.position;
        }

        if (agent)
            agent.SetDestination(destination);
        pathDirty = false;
        currentWait = waitOnSpot;
    }
    
    public bool ignoreVisionCorrection;

    private void SetToPlayerPosition()
    {
        // Random point in a square of half-side playerSpotRandomness around the player, on the
        // horizontal plane only.
        Vector3 randomPos = player.position + ((Vector3.right * Random.Range(-playerSpotRandomness, playerSpotRandomness)) + (Vector3.forward * Random.Range(-playerSpotRandomness, playerSpotRandomness)));
        // Only the sample's success is used; the sampled point itself is not.
        bool onNavMesh = NavMesh.SamplePosition(randomPos, out NavMeshHit pathHit, 5, 1 << NavMesh.GetAreaFromName("Walkable"));

        Vector3 destination = randomPos;

        if (lacksVisionTicks > 3)
        {
            destination = lastVisionPosition;
            lacksVisionTicks = 0;
        }

        // If the point is off the walkable NavMesh nothing is set and pathDirty stays true, so the
        // next call retries.
        if (onNavMesh)
        {
            Collider[] hitColliders = Physics.OverlapSphere(destination, avoidRadius, avoidMask);
            if (hitColliders.Length != 0)
            {
                for (int j = 0; j < hitColliders.Length; j++)
                {
                    // If another enemy is near the target, moves away from that enemy instead and
                    // skips the wait.
                    if (hitColliders[j].gameObject != gameObject && hitColliders[j].GetComponent<EnemyStats>() && agent) // Don't target oneself
                    {
                        agent.SetDestination(transform.position - -(transform.position - hitColliders[j].transform.position).normalized * minDistanceToAttack);
                        pathDirty = false;
                        return;
                    }
                }
            }

            if (agent)
                agent.SetDestination(destination);
            pathDirty = false;
            currentWait = waitOnSpot;
        }
    }

    private bool avoidingEachOther;

    protected virtual bool HasVisionOnPlayer() // Do we have vision on the player?
    {
        // Shooters reuse their shoot script's vision result instead of casting here.
        if (enemyShootScript)
        {
            if (enemyShootScript.hasVisionOnPlayer)
            {
                lastVisionPosition = enemyShootScript.lastVisionPosition;
                lacksVisionTicks = 0;
            }
            hasVisionOnPlayer = enemyShootScript.hasVisionOnPlayer;
            return hasVisionOnPlayer;
        }

        bool returned = false;
        for (int i = 0; i < playerPositions.Length; i++)
        {
            // Casts against layers 0 and 9 only, hard-coded here rather than taken from
            // visionMask.
            if (Physics.Linecast(transform.position + Vector3.up, player.position + playerPositions[i], out RaycastHit viewHit, 0x0200 | 1))
            {
                if (viewHit.transform.CompareTag("Player"))
                {
                    returned = true;
                    // Records our own position, not the player's, as the last place vision held.
                    lastVisionPosition = transform.position;
                    lacksVisionTicks = 0;
                }
            }
        }

        hasVisionOnPlayer = returned;
        return hasVisionOnPlayer;
    }
}
