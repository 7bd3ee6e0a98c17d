/*
 * Drives a melee enemy that stops, winds up, then charges in a fixed direction at the player.
 * Update runs only while the enemy chases and the player is not eldritch walking. It counts down
 * the cooldown while the player is in range and starts the Melee coroutine. Update also lifts the
 * NavMeshAgent's base offset over ground tagged Hopup. Melee disables the pathfinder during the
 * attack and re-enables it and resets the cooldown at the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class PulperAttackScript : MonoBehaviour
{
    public float damage;
    public float attackSpeed;
    public float waitToDoCharge = 1f;
    public float distanceToChargeOver = 3f;
    public float rangeToStartAttack = 5f;
    public float attackCooldown = 0.75f;
    public float meleeReach = 2f;

    public LayerMask mask;

    string attackPrimeSound = "event:/Enemies/Pulper/Pulper Prime";
    string attackSwingSound = "event:/Enemies/Pulper/Pulper Swing";
    
    private bool elevated;
    private float yNonElevated;
    private float originalBaseOffset;
    private bool attacking;
    private float distanceToPlayer;
    private float waitToAttack;
    
    bool chasing => pathF.status == EnemyPathFinding.Status.ChasePlayer;
    
    EnemyPathFinding pathF;
    Animator anim;
    NavMeshAgent agent;
    EnemyStats stats;
    
    PlayerStats playerStats => PlayerReferences.instance.stats;
    Transform player => PlayerReferences.instance.playerTransform;

    private void Start() {
        stats = GetComponent<EnemyStats>();
        pathF = GetComponent<EnemyPathFinding>();
        agent = GetComponent<NavMeshAgent>();
        anim = GetComponentInChildren<Animator>();
        // Melee damage and charge speed come from the enemy's balance data, overriding the
        // inspector values.
        damage = stats.balance.balance.meleeDamage;
        attackSpeed = stats.balance.balance.projectileSpeed;
        originalBaseOffset = agent.baseOffset;
    }

    private void Update() {
        if (playerStats.eldritchWalking) return;
        if (!chasing) return;
        // Distance is measured from one unit above the pivot, and Melee reads this value each
        // frame to decide whether the charge lands.
        distanceToPlayer = Vector3.Distance(transform.position + Vector3.up, player.position);
        if (distanceToPlayer <= rangeToStartAttack) {
            // The cooldown only ticks down while the player is in range.
            waitToAttack -= Time.deltaTime;
            if (!attacking && waitToAttack < 0f) {
                attacking = true;
                StartCoroutine(Melee());
            }
        }
        
        // The ray starts 5 units up and casts straight down. On Hopup ground the offset rises by
        // the ground height above the last ground height, minus any scale above 1. With the last
        // ground at y 0, a hit at 1.5 and scale 1, the offset gains 1.5.
        if(Physics.Raycast(transform.position + Vector3.up * 5, Vector3.down, out var hit, Mathf.Infinity, mask)) {
            if (hit.collider.tag == "Hopup" ) {
                elevated = true;
                agent.baseOffset = originalBaseOffset + (hit.point.y - yNonElevated - (transform.localScale.y - 1));
            } else {
                agent.baseOffset = originalBaseOffset;
                elevated = false;
            }
        } else {
            elevated = false;
            agent.baseOffset = originalBaseOffset;
        }

        // The reference height is frozen while elevated, so the lift is always measured from the
        // last ground height.
        if(!elevated) yNonElevated = transform.position.y;
    }
    public void FinishShootRoutine() {
        attacking = false;
    }
    
    IEnumerator Melee() {
        stats.attacking = true;
        pathF.enabled = false;
        agent.SetDestination(transform.position);
        anim.Play("Attack 1");
        FMODUnity.RuntimeManager.PlayOneShotAttached(attackPrimeSound,gameObject);
        // The enemy stands in place for the wind-up, then commits to the direction to the player
        // at the end of it.
        yield return new WaitForSeconds(waitToDoCharge);
        anim.Play("Attack", 0, 0f);
        Vector3 attackDirection = (player.position - transform.position).normalized;
        // The charge runs for distanceToChargeOver seconds of frame time, not a set distance.
        float chargeTimeLeft = distanceToChargeOver;
        bool hit = false;
        agent.velocity = Vector3.zero;
        FMODUnity.RuntimeManager.PlayOneShotAttached(attackSwingSound,gameObject);

        while (chargeTimeLeft > 0f) {
            chargeTimeLeft -= Time.deltaTime;
            // Anything on the mask within 1.75 units ahead ends the charge early; setting the time
            // to -1 ends the loop.
            if (Physics.Raycast(transform.position, attackDirection, out var obstruction, 1.75f, mask)) {
                chargeTimeLeft = -1;
            } else {
                agent.Move(attackDirection * Time.deltaTime * attackSpeed);
            }
            if (distanceToPlayer <= meleeReach) {
                // The flag keeps one charge to one hit even if the player stays in reach for
                // several frames.
                if (!hit) {
                    playerStats.DoDamage((int)damage, transform, true);
                    hit = true;
                }
                
            }
            yield return null;
        }
        // The agent stays halted for a quarter second before the pathfinder and walking resume.
        agent.isStopped = true;
        agent.destination = transform.position;
        yield return new WaitForSeconds(0.25f);
        agent.destination = transform.position;
        attacking = false;
        pathF.enabled = true;
        anim.Play("Walk");
        agent.isStopped = false;
        stats.attacking = false;
        // Resets the cooldown, which Update only counts down while the player is in range.
        waitToAttack = attackCooldown;
    }

    void StopAttack() {
        
    }
}
