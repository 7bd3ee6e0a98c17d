/*
 * A destructible barrel that explodes when shot. It damages, pushes and breaks whatever it can see
 * inside a sphere that grows each frame, and it records its destruction in the serialized
 * attributes so that a reload shows it already broken. Shot and Die both start DieRoutine.
 * LoadData is subscribed to the serialization component's deserialize callback in Awake and
 * removed in OnDestroy. When the barrel is restored as destroyed, it only swaps to the broken
 * sprite and disables its collider, with no remnants, blast or damage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

[RequireComponent(typeof(GenericSerializationClass))]
public class Barrel : MonoBehaviour, IShootable
{
    public bool destroyed;
    public int damage = 25, enemyDamage = 25;
    public float radius = 10, playerShakeRadius = 7;

    public Sprite destroyedSprite;
    public GameObject remnants;
    public float pushForce;
    public LayerMask visionMask;
    bool playerIsInShakeRadius => Vector3.Distance(transform.position, PlayerReferences.instance.PlayerPosition) < playerShakeRadius;
    bool loadedDeath;
    public bool destroyWall;

    SpriteRenderer rend;
    Collider col;
    GenericSerializationClass generic;

    private void Awake()
    {
        col = GetComponent<Collider>();
        rend = GetComponent<SpriteRenderer>();
        generic = GetComponent<GenericSerializationClass>();
        generic.DeserializeDelegate += LoadData;
    }

    /// <summary>
    /// The incoming damage, position and source are ignored, so any shot destroys the barrel.
    /// </summary>
    public void Shot(int damage, Vector3 fromPosition, Transform transform)
    {
        Die();
    }

    public void Die()
    {
        StartCoroutine(DieRoutine());
    }

    /// <summary>
    /// Slot 0 of the special serialization array holds 1 once the barrel has exploded. An inactive
    /// object cannot start coroutines, so in that case the sprite and collider change is applied
    /// directly through DieQuick.
    /// </summary>
    public void LoadData()
    {
        loadedDeath = generic.genericAttributes.specialSerialization[0] == 1;

        if (loadedDeath)
        {
            if (gameObject.activeInHierarchy)
            {
                Die();
            }
            else
            {
                DieQuick();
            }
        }
    }

    void DieQuick()
    {
        destroyed = true;
        rend.sprite = destroyedSprite;
        col.enabled = false;
    }

    private void OnDestroy()
    {
        generic.DeserializeDelegate -= LoadData;
    }

    IEnumerator DieRoutine()
    {
        destroyed = true;
        rend.sprite = destroyedSprite;
        col.enabled = false;

        // A restored death stops here, after the visual change, so a reload does not set off the
        // blast again.
        if (loadedDeath) yield break;

        // Marks the barrel as exploded for the next save; this is the value LoadData reads back.
        generic.genericAttributes.specialSerialization[0] = 1;

        remnants.transform.SetParent(transform.parent == null ? null : transform.parent);
        remnants.SetActive(true);

        float newRadius = 0;

        yield return new WaitForEndOfFrame();

        // Camera shake only happens for barrels with a positive pushForce, and only when the
        // player is closer than playerShakeRadius.
        if (playerIsInShakeRadius && pushForce > 0)
        {
            PlayerReferences.instance.cameraShake.Shake();
        }

        List<GameObject> hits = new List<GameObject>();

        // The blast sphere grows by 25 units per second, with one overlap check per frame. With
        // radius 10 it lasts about 0.4 s. The hits list stops repeat damage, shots, wall
        // destruction and force on the later frames a collider is inside.
        while (newRadius < radius)
        {
            Collider[] hit = Physics.OverlapSphere(transform.position, newRadius, visionMask);

            foreach (Collider h in hit)
            {
                bool inSight = false;

                // Line of sight uses layer mask 1 rather than visionMask. A collider counts as
                // visible when nothing on that layer is hit, or when the first hit is the collider
                // itself.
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

                    // The checks run in this order and each one adds its object to hits, so an
                    // object is handled only by the first branch that matches. A damaged enemy is
                    // not also shot or pushed, and a shootable object gets no explosion force.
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

                    if (h.CompareTag("Breakable Wall") && destroyWall && !hits.Contains(h.gameObject))
                    {
                        h.GetComponent<BrokenWallScript>().DestroyWall(transform.position);
                        hits.Add(h.gameObject);
                    }

                    if (shootable is not null && !hits.Contains(h.gameObject))
                    {
                        shootable.Shot(damage, transform.position, transform);
                        hits.Add(h.gameObject);
                    }

                    if (h.CompareTag("Player") && Vector3.Distance(transform.position, h.transform.position) < radius && !hits.Contains(h.gameObject))
                    {
                        PlayerReferences.instance.stats.DoDamage(damage, transform);
                        hits.Add(h.gameObject);
                        if (pushForce > 0)
                        {
                            // The push shrinks with distance, with magnitude 100 / distance * 2. A
                            // player 5 units away gets 40 added to extraPower, and one 2 units
                            // away gets 100.
                            PlayerReferences.instance.movement.extraPower += (h.transform.position - transform.position).normalized * 100 / Vector3.Distance(transform.position, h.transform.position) * 2;
                        }
                    }

                    if (rb != null && !hits.Contains(rb.gameObject))
                    {
                        // Force is a random value between 400 and 500 times pushForce, so with
                        // pushForce 0 nothing is moved.
                        rb.AddExplosionForce(Random.Range(pushForce * 400, pushForce * 500), transform.position, radius);
                        hits.Add(rb.gameObject);
                    }
                }
            }

            newRadius += Time.deltaTime * 25;

            yield return null;
        }
    }
}
