/*
 * Moves a small enemy in hops instead of by NavMesh. The agent is switched off each frame, and
 * Update alternates between a landed wait and a curve-shaped hop toward where the player stood
 * when the hop began. Every change of state goes through the hopState setter, which resets the
 * timers, takes a snapshot of positions and re-aims. A sphere cast along each frame's movement
 * lands the enemy on floor-like hits and bounces it off steeper ones, and FixedUpdate damages the
 * player on contact mid-hop.
 */
using GameObject = UnityEngine.GameObject;
using Animator = UnityEngine.Animator;
using Transform = UnityEngine.Transform;
using Physics = UnityEngine.Physics;
using LayerMask = UnityEngine.LayerMask;
using RaycastHit = UnityEngine.RaycastHit;
using AnimationCurve = UnityEngine.AnimationCurve;
using SphereCollider = UnityEngine.SphereCollider;
using UnityEngine;

public class SpawnlingPathfinding : EnemyPathFinding {

    public enum HopState {
        Landed,
        Hopping
    }

    private HopState _hopState;

    public HopState hopState {
        get {
            return _hopState;
        }

        // Only a real change resets anything; setting the current state again does nothing, so
        // repeated collisions do not restart a landing.
        set {
            if (_hopState == value)
                return;
            _hopState = value;
            hopWaitTime = timeBetweenHops;
            hopEvaluation = 0f;
            playerPosition = player.position;
            lastPosition = transform.position;

            if (hopState == HopState.Hopping) {
                anim.Play("Jump");
            } else {
                anim.Play("Land");
            }

            // During the damage cooloff, the knockback direction set in FixedUpdate is kept
            // instead of re-aiming at the player.
            if(playerDamageCooloff <= 0f)
                dir = playerPosition - transform.position;
        }
    }

    private float hopSpeed { get { return hopSpeedsPerDifficulty[diff]; } }
    
    [Header("Spawnling Settings")]
    public float[] hopSpeedsPerDifficulty;
    public float hopHeight;
    public float hopCurveEvaluationSpeed;
    public float timeBetweenHops;
    public AnimationCurve hopCurve;
    public int[] damage;
    public float radius;

    float hopWaitTime, hopEvaluation, yOnHopStart;
    Vector3 lastPosition, playerPosition;
    float offsetYGUI;
    Vector3 dir, prevDir;
    float distanceTraveled;

    int diff => (int) DifficultyManager.difficultyLevel;

    Animator _anim;
    Animator anim {
        get {
            if(_anim == null) {
                _anim = GetComponentInChildren<Animator>();
            }
            return _anim;
        }
    }

    private void Awake() {
        lastPosition = transform.position;
    }

    public override void FindDestinationOnPlayerCall() {
        if(hopState == HopState.Landed && !hasVisionOnPlayer) {
            agent.SetDestination(player.position);
        }
    }

    float playerDamageCooloff;

    private void OnDrawGizmos() {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position + Vector3.up * 0.5f, radius);
        Gizmos.DrawRay(lastPosition, prevDir);
    }

    private void FixedUpdate() {
        if (playerDamageCooloff > 0f || hopState == HopState.Landed)
            return;
        
        var colls = Physics.OverlapSphere(transform.position + Vector3.up * 0.5f, radius, 512);
            
        foreach (var item in colls) {
            if (item.CompareTag("Player")) {
                PlayerReferences.instance.stats.DoDamage(damage[diff], transform);
                playerDamageCooloff = 0.5f;
                // This points away from the player; Update normalizes dir, so only the direction
                // survives.
                dir = (transform.position - player.position).normalized * 5f;
            }
        }
    }

    protected override void Update() {
        if(status == Status.Idle) {
            if (hasVisionOnPlayer) {
                status = Status.ChasePlayer;
            }
            return;
        }

        // The origin of the sphere cast only moves up once the enemy has covered more than 0.5
        // units from it.
        if (distanceTraveled > 0.5f)
            lastPosition = transform.position;

        base.Update();

        if (playerDamageCooloff >= 0f)
            playerDamageCooloff -= Time.deltaTime;

        // Disabled every frame after base.Update, so only the hop code below changes the position.
        agent.enabled = false;

        if (hopState == HopState.Landed) {
            dir = Vector3.zero;
            agent.speed = 0f;

            if (hopWaitTime > 0f ) {
                hopWaitTime -= Time.deltaTime;
            } else {
                hopState = HopState.Hopping;
            }

            // Tracked while landed, so the hop curve's height is added to the ground height at
            // takeoff.
            yOnHopStart = transform.position.y;
        } else {
            dir.Normalize();
            float height = hopCurve.Evaluate(hopEvaluation) * hopHeight;
            hopEvaluation += hopCurveEvaluationSpeed * Time.deltaTime;

            // Past the end of the curve the height is no longer set, and dir.y eases to -1 at 4
            // per second, so the enemy falls until something stops it.
            if (hopEvaluation > 1f) {
                dir.y = Mathf.MoveTowards(dir.y, -1f, 4f * Time.deltaTime);
            } else {
                offsetYGUI = yOnHopStart + height;
                transform.position = new Vector3(transform.position.x, yOnHopStart + height, transform.position.z);
            }

            transform.position += dir * hopSpeed * Time.deltaTime;
        }

        distanceTraveled = Vector3.Distance(transform.position, lastPosition);
        prevDir = transform.position - lastPosition;

        // Sweeps from lastPosition along this frame's displacement. Hits within 50 degrees of
        // straight down count as ground; steeper ones restore the earlier position and reflect dir
        // off the surface.
        if(Physics.SphereCast(lastPosition, radius, prevDir, out RaycastHit hit, distanceTraveled, 32769)) {
            if(GetAngle(hit.point) < 50f) {
                dir = Vector3.zero;
                hopState = HopState.Landed;
                transform.position = hit.point;
            } else {
                transform.position = lastPosition;
                dir = Vector3.Reflect(dir, hit.normal);
            }
        }
    }

    float GetAngle(Vector3 point) {
        // Angle between straight down from the enemy and the direction to the point: 0 for a point
        // directly below, 90 for one level with it.
        return Vector3.Angle(-transform.up, point - transform.position);
    }

    private void OnCollisionEnter(Collision other) {
        hopState = HopState.Landed;
    }
}
