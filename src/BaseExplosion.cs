/*
 * A one-shot explosion that damages, breaks and pushes everything in line of sight within radius.
 * It uses a single overlap check at full size rather than a growing sphere. Die runs the blast at
 * most once, guarded by destroyed, and it can fire by itself from Start when destroyOnStart is
 * set. Remnants are detached to the scene root before the check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class BaseExplosion : MonoBehaviour
{
    public bool destroyOnStart;
    public bool destroyed;
    public int damage = 25, enemyDamage = 25;
    public GameObject remnants;
    public float pushForce;
    public LayerMask visionMask;
    bool playerIsInShakeRadius => Vector3.Distance(transform.position, PlayerReferences.instance.PlayerPosition) < playerShakeRadius;

    public float playerShakeRadius = 7;
    public float radius = 10;

    public bool destroyWall;

    private void Start()
    {
        if (destroyOnStart)
        {
            Die();
        }
    }

    public void Die()
    {
        // destroyed is set before the routine's first yield, so any call after the first is
        // ignored.
        if (!destroyed)
        {
            StartCoroutine(DieRoutine());
        }
    }

    IEnumerator DieRoutine()
    {
        List<GameObject> hits = new List<GameObject>();

        destroyed = true;

        remnants.transform.SetParent(null);
        remnants.SetActive(true);

        yield return new WaitForEndOfFrame();

        // Unlike the barrel, the shake here does not depend on pushForce.
        if (playerIsInShakeRadius)
        {
            PlayerReferences.instance.cameraShake.Shake();
        }

        Collider[] hit = Physics.OverlapSphere(transform.position, radius, visionMask);

        foreach (Collider h in hit)
        {
            bool inSight = false;

            // Visibility uses layer mask 1. The collider counts when the line to it hits nothing
            // on that layer, or when it hits this collider first.
            if (Physics.Linecast(transform.position, h.transform.position, out RaycastHit _hit, 1))
            {
                if (_hit.collider == h) inSight = true;
            }
            else
            {
                inSight = true;
            }

            if (inSight)
            {
                IShootable shootable = h.GetComponent<IShootable>();
                Rigidbody rb = h.GetComponent<Rigidbody>();

                // Only the enemy, player and force branches consult hits. Wall breaking and Shot
                // run for every visible matching collider, so an Enemy-tagged object that
                // implements IShootable gets both enemyDamage and a Shot, while anything already
                // in hits gets no explosion force.
                if (h.CompareTag("Enemy") && Vector3.Distance(transform.position, h.transform.position) < radius && !hits.Contains(h.gameObject))
                {
                    Scientist scientist = h.GetComponent<Scientist>();
                    var blackOpsEnemy = h.GetComponent<EnemyStats>();

                    if (scientist)
                    {
                        scientist.DoDamage(enemyDamage);
                    }
                    else if (blackOpsEnemy)
                    {
                        blackOpsEnemy.DoDamage(enemyDamage);
                    }

                    hits.Add(h.gameObject);
                }

                if (h.CompareTag("Breakable Wall") && destroyWall)
                {
                    h.GetComponent<BrokenWallScript>().DestroyWall(transform.position);
                }

                if (shootable is not null)
                {
                    shootable.Shot(damage, transform.position, transform);
                }

                if (h.CompareTag("Player") && Vector3.Distance(transform.position, h.transform.position) < radius && !hits.Contains(h.gameObject))
                {
                    PlayerReferences.instance.stats.DoDamage(damage, transform);
                    hits.Add(h.gameObject);
                    if (pushForce > 0)
                    {
                        // Push magnitude is 200 / distance, for example 50 for a player 4 units
                        // away.
                        PlayerReferences.instance.movement.extraPower += (h.transform.position - transform.position).normalized * 100 / Vector3.Distance(transform.position, h.transform.position) * 2;
                    }
                }

                if (rb != null && !hits.Contains(rb.gameObject))
                {
                    // Force is drawn between 400 and 500 times pushForce and falls off over
                    // radius.
                    rb.AddExplosionForce(Random.Range(pushForce * 400, pushForce * 500), transform.position, radius);
                    hits.Add(rb.gameObject);
                }
            }
        }

        yield break;
    }
}
