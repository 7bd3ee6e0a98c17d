/*
 * Applies an explosion over several frames: Start runs as a coroutine that shakes the camera once
 * if the player is near, then for timeToTestForCollisions seconds repeats a sphere overlap and
 * damages, breaks, shoots or pushes what it finds. The hits list limits each object to one dose of
 * damage or force across frames. The destroyAfter objects and this object are then destroyed one
 * second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProjectileExplosionScript : MonoBehaviour
{
    public int damage = 120;
    public float radius = 5;
    public float playerShakeRadius = 3;
    public int playerDamage;
    public float timeToTestForCollisions = 0.15f;
    public GameObject[] destroyAfter;
    public float pushForce = 15;

    public LayerMask mask;

    PlayerStats playerStats { get { return PlayerReferences.instance.stats; } }
    PlayerMovement playerMovement { get { return PlayerReferences.instance.movement; } }

    bool playerIsInShakeRadius { get { return Vector3.Distance(this.transform.position, PlayerReferences.instance.PlayerPosition) < playerShakeRadius; } }

    IEnumerator Start()
    {
        // The shake is checked once, at the start, against the player position.
        if (playerIsInShakeRadius) PlayerReferences.instance.cameraShake.Shake();

        float lifeTime = timeToTestForCollisions;
        // Shared by damage, player hits, barrels, shootables and push force, so a Rigidbody on a
        // damaged enemy, player or shootable is not pushed.
        List<GameObject> hits = new List<GameObject>();

        while (lifeTime > 0)
        {
            Collider[] colliders = Physics.OverlapSphere(this.transform.position, radius, mask);

            foreach (Collider c in colliders)
            {
                Rigidbody rb = c.GetComponent<Rigidbody>();
                IShootable shootable = c.GetComponent<IShootable>();

                


                if (c.CompareTag("Enemy"))
                {
                    // The distance test uses the enemy's pivot, so a collider that touches the
                    // sphere while its pivot is outside takes no damage.
                    if (Vector3.Distance(this.transform.position, c.transform.position) < radius)
                    {
                        if (!hits.Contains(c.gameObject))
                        {
                            c.SendMessage("DoDamage", damage);
                            hits.Add(c.gameObject);
                        }
                    }
                }
                
                if (c.CompareTag("Breakable Wall"))
                {
                    // Walls are not recorded in hits, so DestroyWall is called on each frame the
                    // wall is still overlapped.
                    c.GetComponent<BrokenWallScript>().DestroyWall(transform.position);
                }

                if (c.CompareTag("Player"))
                {
                    if (Vector3.Distance(this.transform.position, c.transform.position) < radius)
                    {
                        if (!hits.Contains(c.gameObject))
                        {
                            playerStats.DoDamage(playerDamage, transform);
                            hits.Add(c.gameObject);
                            if (pushForce > 0)
                            {
                                // The push magnitude is 200 divided by the distance and does not
                                // scale with pushForce: 2 units away gives 100, 1 unit gives 200.
                                playerMovement.extraPower += (c.transform.position - transform.position).normalized * 100f / Vector3.Distance(transform.position, c.transform.position) * 2;
                            }

                        }
                    }
                }



                if (c.CompareTag("Barrel"))
                {
                    // Barrels must be a unit closer than the radius, so within 4 at radius 5, and
                    // because of the else they never receive Shot.
                    if (Vector3.Distance(this.transform.position, c.transform.position) < radius - 1)
                    {
                        if (!hits.Contains(c.gameObject))
                        {
                            c.GetComponent<Barrel>().Die();
                            hits.Add(c.gameObject);
                        }
                        
                    }
                }
                else if(shootable != null && !hits.Contains(c.gameObject))
                {
                    shootable.Shot(damage, transform.position, transform);
                    hits.Add(c.gameObject);
                }

                if (rb != null)
                {
                    if (!hits.Contains(rb.gameObject))
                    {
                        // Force is 400 to 500 times pushForce, so 6000 to 7500 at 15, falling off
                        // across the radius.
                        rb.AddExplosionForce(Random.Range(pushForce * 400, pushForce * 500), transform.position, radius);
                        hits.Add(rb.gameObject);
                    }
                }
            }
            // At 0.15 s and 60 frames per second the loop runs about nine times.
            lifeTime -= Time.deltaTime;

            yield return null;
        }

        if (destroyAfter.Length > 0)
        {
            foreach (GameObject g in destroyAfter)
                Destroy(g, 1);
        }
        
        Destroy(gameObject, 1);
    }
}
