/*
 * Holds an enemy's health and handles damage, stuns, death and blood decals, and supplies the
 * shared references (animator, agent, collider, balance, pathfinding) that its attack scripts
 * read. DoDamage lowers health through the health setter, which runs Die once health drops below
 * 1; DoDamage may also start the Stun coroutine. Stun turns off the attack scripts and pathfinding
 * and holds the agent in place for stunAmount seconds, while DoStun keeps a count of stuns still
 * active in stunTimesBy. Die turns off movement and scripts, passes the overkill to GibParent, and
 * updates the kill count.
 */
using System.Collections;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using UnityEngine.AI;

[System.Serializable]
public class EnemyStats : MonoBehaviour
{
    [ReadOnly]
    public bool dead = false;
    [Header("Basic Stats")]
    public int _health = 100;
    public float stunAmount = 0.5f;
    public int requiredDamageForStun;
    public bool canBeStunnedOutOfAttack;
    public float meleeMultiplier = 1;
    [Header("Burn Stuff")]
    public bool burnInvulnerability;
    [ReadOnly]
    public bool beingBurned;
    public Vector3 burnEffectPositionModifier = Vector3.up;
    public Vector3 burnEffectBoxModifier;
    [EventRef]
    public string deathSound;
    [EventRef]
    public string hurtSound;
    [Header("Audio References")]
    public bool canPlayOneLiner = true;
    public Vector2 minMaxPitchShift = new Vector2(0.8f, 1.3f);

    float stunAudioTimeGate = 0.3f;

    /// <summary>
    /// Becomes false after one failed lookup, so enemies without EnemyPathFinding do not search for
    /// it on every read.
    /// </summary>
    bool hasPathfinding = true;

    public EnemyPathFinding pathfinding {
        get {
            if (_pathfinding == null && hasPathfinding) {
                TryGetComponent(out _pathfinding);
                if (!_pathfinding) {
                    hasPathfinding = false;
                }
            }

            if (!hasPathfinding) {
                return null;
            }
            return _pathfinding;
        }
    }
    public EnemyBalanceBehaviour balance { get; private set; }
    public Animator anim { get; private set; }
    public NavMeshAgent agent { get; private set; }
    public Collider col { get; private set; }
    CharacterController cc;
    public virtual int health {
        get { 
            return _health;
        }
        set {
            _health = value;
            // The dead flag keeps Die from running twice, except while
            // GameManager.LoadingQuickSave is set. DoubleDeathCheck is invoked with zero delay so
            // it runs after the current call and replays the Die clip if the animator is not in it
            // yet.
            if (health < 1 && (!dead || GameManager.LoadingQuickSave)) {
                Die();
                dead = true;
                ModifierManager.boomPower.Explode(this);
                Invoke(nameof(DoubleDeathCheck), 0);
            }
        }
    }

    /// <summary>
    /// Counts stuns still in progress; it is raised and lowered by DoStun, and EnemyShootScript
    /// pauses its burst timer while it is above zero.
    /// </summary>
    int _stunTimesBy;

    public int stunTimesBy { get => _stunTimesBy; 
        set { 
            _stunTimesBy = value; 
        } 
    }


    bool _attacking;
    public bool attacking { 
        get => _attacking; 
        set { 
            _attacking = value; 
        } 
    }
    /// <summary>
    /// Random offset within ±1.25 units on X and Z, used to scatter blood decals around the enemy.
    /// </summary>
    public Vector3 RandomBloodSpawnPos { get => new Vector3(Random.Range(-1.25f, 1.25f), 0, Random.Range(-1.25f, 1.25f)); }

    [Header("Damage References")]
    public GameObject gibParent;
    public GameObject floorSpray;
    public GameObject bloodPool;
    public Color bloodColor;
    public MonoBehaviour[] disableWhenDead;
    public Behaviour[] attackScripts;
    public LayerMask mask;
    bool isLoading;
    Coroutine co;
    float oldSpeed;

    EventInstance hurtEv;

    public void GetReferences() {
        if (GetComponent<NavMeshAgent>()) {
            agent = GetComponent<NavMeshAgent>();
        }
        balance = GetComponent<EnemyBalanceBehaviour>();
        anim = GetComponentInChildren<Animator>();
        col = GetComponent<Collider>();
        cc = GetComponent<CharacterController>();
    }

    void DoubleDeathCheck() {
        if (!anim.GetCurrentAnimatorStateInfo(0).IsName("Die")) {
            anim.Play("Die", 0, 0);
        }        
    }
    /// <summary>
    /// GetReferences runs only when the animator has not been set yet. The enemy is then placed
    /// under the object named Enemies unless its root already has that name.
    /// </summary>
    public void Awake() {
        if (!anim) {
            GetReferences();
        }
        if (hurtSound != "") {
            hurtEv = RuntimeManager.CreateInstance(hurtSound);
        }
        if (transform.root.name != "Enemies") {
            transform.parent = GameObject.Find("Enemies").transform;
        }
    }

    void LateUpdate() {
        // Once a loaded enemy turns out to be alive, the loading flag is cleared on this component
        // and on its GibParent, which lets death sounds and one-liners play again.
        if (isLoading && health > 0) {
            isLoading = false;
            gibParent.GetComponent<GibParent>().isLoading = false;
        }
    }

    void Update() {
        if (stunAudioTimeGate >= 0) {
            stunAudioTimeGate -= Time.deltaTime;
        }
    }

    /// <summary>
    /// A call with one argument binds here, because C# prefers the overload that needs no default
    /// arguments.
    /// </summary>
    public void DoDamage(int damageTaken) {
        DoDamage(damageTaken, false);
    }
    public void DoDamage(int damageTaken, bool alwaysStun = false) {
        DoDamage(damageTaken, alwaysStun, true);
    }

    public void DoDamage(int damageTaken, bool alwaysStun, bool drawBlood) {
        if (pathfinding && !pathfinding.spotted) {
            pathfinding.SurpriseCall();
        }
        // Hurt sounds are limited to one per 0.3 seconds and are pitched randomly within
        // minMaxPitchShift.
        if (stunAudioTimeGate < 0 && hurtEv.isValid()) {
            hurtEv.setPitch(Random.Range(minMaxPitchShift.x, minMaxPitchShift.y));
            RuntimeManager.AttachInstanceToGameObject(hurtEv, transform, GetComponent<Rigidbody>());
            hurtEv.start();
            stunAudioTimeGate = 0.3f;
        }
        health -= damageTaken;
        // A stun needs damage strictly above requiredDamageForStun: with a value of 10, a hit of
        // 10 does not stun and 11 does. While attacking, this also requires
        // canBeStunnedOutOfAttack; alwaysStun skips every check. Any running Stun is stopped first
        // so they do not overlap.
        if (((!attacking || canBeStunnedOutOfAttack) && damageTaken > requiredDamageForStun) || alwaysStun) {
            if (co != null) {
                StopCoroutine(co);
            }
            co = StartCoroutine(Stun());
        }


        RaycastHit hit;
        if (drawBlood)
            if (Physics.Raycast(
                transform.position + RandomBloodSpawnPos + Vector3.up * 0.01f, Vector3.down, out hit, Mathf.Infinity, mask)) {
                if (floorSpray) {
                    // The decal is rotated so its -forward matches the floor normal and is lifted
                    // 0.01 units to sit just above the surface.
                    GameObject flr = Instantiate(floorSpray, hit.point + Vector3.up * 0.01f, Quaternion.FromToRotation(-Vector3.forward, hit.normal));
                    flr.GetComponent<SpriteRenderer>().color = bloodColor;
                    ParticleSystem.MainModule main = flr.GetComponent<ParticleSystem>().main;
                    main.startColor = bloodColor;
                }
            }
    }

    private void OnDrawGizmos() {
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(transform.position + burnEffectPositionModifier, new Vector3(1, 2, 1) + burnEffectBoxModifier);
    }

    IEnumerator Stun() {
        if (health <= 0 || dead) {
            yield break;
        }

        anim.speed = 1;
        if (attackScripts != null) {
            foreach (Behaviour scriptToDisable in attackScripts) {
                // Every entry must be a MonoBehaviour for this cast. SendMessage with true reaches
                // every FinishShootRoutine method on that object, which ends a burst at once.
                MonoBehaviour script = (MonoBehaviour)scriptToDisable;
                script.StopAllCoroutines();
                script.SendMessage("FinishShootRoutine", true);
                script.enabled = false;
            }

        }
        // DoStun runs as its own coroutine, so stopping this Stun early for a new one does not
        // skip the decrement of stunTimesBy.
        StartCoroutine(DoStun());
        if (pathfinding) {
            pathfinding.enabled = false;
        }

        // The agent speed is saved so it can be restored after the stun. A zero speed holds the
        // enemy in place, so a stun that restarts one still waiting keeps the speed saved first.
        if (stunTimesBy == 1) oldSpeed = agent ? agent.speed : 0;
        if (agent) {
            agent.destination = transform.position;
            agent.speed = 0;
        }

        anim.Play("Stun", 0, 0);
        yield return new WaitForSeconds(stunAmount);
        if (agent) {
            agent.speed = oldSpeed;
        }
        // After the wait, scripts and pathfinding are turned back on only if the enemy did not die
        // during the stun.
        if (!dead) {
            if (pathfinding) {
                pathfinding.enabled = true;
            }
            foreach (Behaviour scriptToDisable in attackScripts) {
                scriptToDisable.enabled = true;
            }
        }
    }

    IEnumerator DoStun() {
        stunTimesBy++;
        yield return new WaitForSeconds(stunAmount);
        stunTimesBy--;
    }

    public virtual void Die() {
        anim.speed = 1;
        foreach (MonoBehaviour script in disableWhenDead) {
            script.StopAllCoroutines();
            script.enabled = false;
        }

        if (cc) {
            cc.enabled = false;
        }

        // This also stops any Stun in progress, so its code that turns things back on never runs
        // after death.
        StopAllCoroutines();
        if (agent) {
            agent.enabled = false;
        }
        col.enabled = false;
        gibParent.SetActive(true);
        GibParent gp = gibParent.GetComponent<GibParent>();
        // Overkill becomes gib damage: health -20 deals 20 to the GibParent, so heavier hits are
        // more likely to gib the body.
        gp.DoDamage(-health);
        anim.Play("Die", 0, 0);
        Destroy(GetComponent<Rigidbody>());
        if (!isLoading) {
            // The death sound plays only when the body was not gibbed, and neither it nor the
            // one-liner plays while loading.
            if (gp.gibHealth > 0) {
                RuntimeManager.PlayOneShotAttached(deathSound, gameObject);
            }
            try {
                if (!PlayerReferences.instance.voiceManager) {
                    PlayerReferences.instance.Awake();
                }

                if (canPlayOneLiner) {
                    PlayerReferences.instance.voiceManager.PlayOneLiner();
                }
            } catch (System.Exception e) {
                Debug.LogError("Playing one liner failed! " + e.Message);
            }

        }

        // The kill counter goes up on every death, including ones replayed while loading.
        PlayerReferences.instance.endGameManager.KilledEnemies++;


        RaycastHit hit;
        // The blood pool is placed only when the floor is within 1.5 units below the enemy.
        if (Physics.Raycast(transform.position + Vector3.up * 0.01f, Vector3.down, out hit, 1.5f, mask) && bloodPool) {
            Instantiate(bloodPool, hit.point + (Vector3.up * 0.001f), Quaternion.FromToRotation(-Vector3.forward, hit.normal)).GetComponent<SpriteRenderer>().color = bloodColor;
        }
    }

    public void SetIsLoading() {
        isLoading = true;
    }
    EnemyPathFinding _pathfinding;

    HealthPickup _healthPickup;
    [HideInInspector]
    public HealthPickup healthPickup {
        get {
            if (!_healthPickup) {
                // The search includes inactive children, and the result is cached after it is
                // first found.
                _healthPickup = GetComponentInChildren<HealthPickup>(true);
            }
            return _healthPickup;
        }
    }
}
