/*
 * An explosive charge that sticks to the nearest surface and then explodes. Start casts 25 short
 * rays and keeps the closest hit. From that hit's normal it picks a floor, ceiling or wall sprite,
 * an orientation and a remnant offset, then starts Die. Die waits detonateTime, swaps in the
 * remnant sprite and grows a sphere at 25 units a second up to radius. Each frame it damages
 * enemies, the player, props and barrels, breaks walls and pushes rigidbodies, but only those with
 * a clear line to the charge. The hits list limits each object to one effect per explosion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;
using FMOD;
using Debug = UnityEngine.Debug;

public class PungExplosive : MonoBehaviour
{
    /// <summary>
    /// Used for enemies, gib parts and destructible props alike.
    /// </summary>
    public int enemyDamage = 65;
    public int playerDamage = 10;
    /// <summary>
    /// At detonation, the camera shakes when the player is closer than this, whatever the damage
    /// radius.
    /// </summary>
    public float playerShakeRadius = 7;
    
    public float radius = 10;
    /// <summary>
    /// Set as soon as Die starts, before the delay.
    /// </summary>
    public bool destroyed;
    public GameObject remnants;
    
    public float detonateTime = 1.5f;
    
    public Sprite spriteWallRemnant;
    public Sprite spriteOtherRemnant;
    public Sprite wallSprite;
    public Sprite otherSprite;
    public LayerMask visionMask;

    /// <summary>
    /// One slot per probe direction in Start. A slot whose ray missed has no transform, and the
    /// nearest-hit loop skips it.
    /// </summary>
    RaycastHit[] hit = new RaycastHit[25]; RaycastHit myHit;
    SpriteRenderer rend;

    GunScript gs => PlayerReferences.instance.gunScript;
    bool playerIsInShakeRadius => Vector3.Distance(transform.position, PlayerReferences.instance.PlayerPosition) < playerShakeRadius;
    /// <summary>
    /// Draws the 25 probe directions used in Start. The lines are 1 to about 1.7 units long, not
    /// the 1.5-unit ray range.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.DrawLine(transform.position, transform.position + Vector3.up);
        Gizmos.DrawLine(transform.position, transform.position + Vector3.down);
        Gizmos.DrawLine(transform.position, transform.position + Vector3.right);
        Gizmos.DrawLine(transform.position, transform.position + Vector3.left);
        Gizmos.DrawLine(transform.position, transform.position + Vector3.back);
        Gizmos.DrawLine(transform.position, transform.position + Vector3.forward);
        Gizmos.DrawLine(transform.position, transform.position + Vector3.forward + Vector3.right);
        Gizmos.DrawLine(transform.position, transform.position + Vector3.up + Vector3.right);
        Gizmos.DrawLine(transform.position, transform.position + Vector3.down + Vector3.right);
        Gizmos.DrawLine(transform.position, transform.position + Vector3.forward + Vector3.left);
        Gizmos.DrawLine(transform.position, transform.position + Vector3.up + Vector3.left);
        Gizmos.DrawLine(transform.position, transform.position + Vector3.down + Vector3.left);
        Gizmos.DrawLine(transform.position, transform.position + Vector3.back + Vector3.left);
        Gizmos.DrawLine(transform.position, transform.position + Vector3.up + Vector3.left + Vector3.forward);
        Gizmos.DrawLine(transform.position, transform.position + Vector3.down + Vector3.left + Vector3.forward);
        Gizmos.DrawLine(transform.position, transform.position + Vector3.up + Vector3.left + Vector3.back);
        Gizmos.DrawLine(transform.position, transform.position + Vector3.down + Vector3.left + Vector3.back);
        Gizmos.DrawLine(transform.position, transform.position + Vector3.up + Vector3.right + Vector3.forward);
        Gizmos.DrawLine(transform.position, transform.position + Vector3.down + Vector3.right + Vector3.forward);
        Gizmos.DrawLine(transform.position, transform.position + Vector3.up + Vector3.right + Vector3.back);
        Gizmos.DrawLine(transform.position, transform.position + Vector3.down + Vector3.right + Vector3.back);
        Gizmos.DrawLine(transform.position, transform.position + Vector3.down + Vector3.back);
        Gizmos.DrawLine(transform.position, transform.position + Vector3.down + Vector3.forward);
        Gizmos.DrawLine(transform.position, transform.position + Vector3.up + Vector3.back);
        Gizmos.DrawLine(transform.position, transform.position + Vector3.up + Vector3.forward);
    }
    void Start()
    {
        // Keeps the player from colliding with the charge.
        Physics.IgnoreCollision(GetComponent<Collider>(), PlayerReferences.instance.playerGameObject.GetComponent<Collider>());
        rend = GetComponentInChildren<SpriteRenderer>();
        // Larger than any 1.5-unit hit, so the first hit found always replaces it.
        float distance = 999;
        
        
        // Unity normalizes the direction, so diagonal rays also reach exactly 1.5 units.
        Physics.Raycast(transform.position, Vector3.down, out hit[0], 1.5f, visionMask);
        Physics.Raycast(transform.position, Vector3.up, out hit[1], 1.5f, visionMask);
        Physics.Raycast(transform.position, Vector3.left, out hit[2], 1.5f, visionMask);
        Physics.Raycast(transform.position, Vector3.right, out hit[3], 1.5f, visionMask);
        Physics.Raycast(transform.position, Vector3.forward, out hit[4], 1.5f, visionMask);
        Physics.Raycast(transform.position, Vector3.back, out hit[5], 1.5f, visionMask);
        Physics.Raycast(transform.position, Vector3.forward + Vector3.right, out hit[6], 1.5f, visionMask);
        Physics.Raycast(transform.position, Vector3.up + Vector3.right, out hit[7], 1.5f, visionMask);
        Physics.Raycast(transform.position, Vector3.down + Vector3.right, out hit[8], 1.5f, visionMask);
        Physics.Raycast(transform.position, Vector3.forward + Vector3.left, out hit[9], 1.5f, visionMask);
        Physics.Raycast(transform.position, Vector3.up + Vector3.left, out hit[10], 1.5f, visionMask);
        Physics.Raycast(transform.position, Vector3.down + Vector3.left, out hit[11], 1.5f, visionMask);
        Physics.Raycast(transform.position, Vector3.back + Vector3.left, out hit[12], 1.5f, visionMask);
        Physics.Raycast(transform.position, Vector3.up + Vector3.left + Vector3.forward, out hit[13], 1.5f, visionMask);
        Physics.Raycast(transform.position, Vector3.down + Vector3.left + Vector3.forward, out hit[14], 1.5f, visionMask);
        Physics.Raycast(transform.position, Vector3.up + Vector3.left + Vector3.back, out hit[15], 1.5f, visionMask);
        Physics.Raycast(transform.position, Vector3.down + Vector3.left + Vector3.back, out hit[16], 1.5f, visionMask);
        Physics.Raycast(transform.position, Vector3.up + Vector3.right + Vector3.forward, out hit[17], 1.5f, visionMask);
        Physics.Raycast(transform.position, Vector3.down + Vector3.right + Vector3.forward, out hit[18], 1.5f, visionMask);
        Physics.Raycast(transform.position, Vector3.up + Vector3.right + Vector3.back, out hit[19], 1.5f, visionMask);
        Physics.Raycast(transform.position, Vector3.down + Vector3.right + Vector3.back, out hit[20], 1.5f, visionMask);
        Physics.Raycast(transform.position, Vector3.down + Vector3.back, out hit[21], 1.5f, visionMask);
        Physics.Raycast(transform.position, Vector3.down + Vector3.forward, out hit[22], 1.5f, visionMask);
        Physics.Raycast(transform.position, Vector3.up + Vector3.back, out hit[23], 1.5f, visionMask);
        Physics.Raycast(transform.position, Vector3.up + Vector3.forward, out hit[24], 1.5f, visionMask);

        // Keeps the nearest hit. Because of <=, a tie goes to the later direction.
        for(int i = 0; i < hit.Length;i++)
        {
         if(hit[i].transform == null) continue;
         float localDistance = Vector3.Distance(transform.position, hit[i].point);
         if (localDistance <= distance)
         {
             distance = localDistance;
             myHit = hit[i];
         }
        }

        // This rotation turns the back axis onto the normal, so forward then points into the
        // surface.
        Vector3 rot = Quaternion.FromToRotation(-Vector3.forward, myHit.normal).eulerAngles;
        // Round normals to tell floors and ceilings from walls. A zero normal, which is what myHit
        // holds if nothing was hit, is handled like the floor and ceiling case, and a zero point is
        // treated as no hit, so the charge stays where it is rather than going to the world origin.
        if (myHit.normal.Round() == new Vector3(0, 1, 0) || myHit.normal.Round() == new Vector3(0, -1, 0) || myHit.normal.Round() == new Vector3(0,0,0))
        {
            rend.sprite = otherSprite;
            if (myHit.point != Vector3.zero) transform.position = myHit.point;
            // A rounded y of 1 is the floor: upright, with remnants one unit above. The ceiling
            // and the no-hit case both take the else path: flipped, with remnants one unit below.
            if (myHit.normal.Round().y == 1)
            {
                transform.eulerAngles = Vector3.zero;
                remnants.transform.localPosition = Vector3.up;
            } else 
            {
                
                rend.flipY = true;
                remnants.transform.localPosition = Vector3.down;
            }

             
        }
        else
        {
         if (myHit.point != Vector3.zero)
         {
             transform.eulerAngles = rot;
             // Forward is the reversed normal, so this places the charge 0.1 units out from the
             // wall.
             transform.position = myHit.point - (transform.forward*.1f) ;
         }   
            rend.sprite = wallSprite;
         GetComponentInChildren<Billboard>().enabled = false;
         // Moves the remnants one unit along the normal, away from the wall.
         remnants.transform.position -= transform.forward;
        }
        
        StartCoroutine(Die());
    }

    IEnumerator Die()
    {
     destroyed = true;
     float newRadius = 0;

     yield return new WaitForSeconds(detonateTime);
     yield return new WaitForEndOfFrame();
     // Detached before being shown, so later moves of the charge no longer carry them.
     remnants.transform.SetParent(null);
     remnants.SetActive(true);

     if (playerIsInShakeRadius) PlayerReferences.instance.cameraShake.Shake();
     
     // The remnant sprite follows the placement sprite chosen in Start.
     if (rend.sprite == otherSprite)
     {
         rend.sprite = spriteOtherRemnant;
     }
     else
     {
         rend.sprite = spriteWallRemnant;
     }

     // OverlapSphere returns the same colliders on every later frame, so this list is what stops
     // repeat damage.
     List<GameObject> hits = new List<GameObject>();
     // Radius 10 at 60 fps takes about 24 frames, roughly 0.4 seconds.
     while (newRadius < radius)
     {
      if (newRadius > radius) newRadius = radius;
      foreach (Collider c in Physics.OverlapSphere(transform.position, newRadius))
      {
       Rigidbody r = c.GetComponent<Rigidbody>();
       bool blocked = false;

       RaycastHit checkBlock;
       // Line of sight runs from the collider's transform to the charge and ignores triggers. It
       // counts as blocked only when the first thing hit is neither the charge nor the target
       // itself.
       if (Physics.Linecast(c.transform.position, transform.position, out checkBlock, visionMask,
               QueryTriggerInteraction.Ignore))
       {
           if(checkBlock.transform != transform && checkBlock.transform != null && checkBlock.transform != c.transform)
               blocked = true;
       }
           
       if (!blocked)
       {

        // Walls are not added to hits; a destroyed wall is turned off, so it is not found again.
        if (c.CompareTag("Breakable Wall"))
        {
         c.GetComponent<BrokenWallScript>().DestroyWall(transform.position);
        }

        // This distance check uses transform positions. An enemy whose collider reaches into the
        // sphere but whose centre lies beyond radius is skipped.
        if (c.CompareTag("Enemy") && Vector3.Distance(transform.position, c.transform.position) < radius && !hits.Contains(c.gameObject))
        {
            // Names containing "gib", in any letter case, go to their GibParent instead.
            if (!c.name.ToLower().Contains("gib"))
            {
                if (c.GetComponent<Scientist>())
                {
                    Scientist scientist = c.GetComponent<Scientist>();
                    scientist.DoDamage(enemyDamage);
                    // The hitmarker gets true when the health read after the damage call, minus
                    // enemyDamage, is below zero. For example, 60 - 65 = -5 gives true.
                    if (scientist.health - enemyDamage < 0)
                    {
                        gs.Hitmarker(true);
                    }
                    else gs.Hitmarker(false);
                }
                else
                {
                    EnemyStats stats = c.GetComponent<EnemyStats>();
                    // Other enemies are damaged by message, and their EnemyStats supplies the
                    // health for the hitmarker.
                    c.SendMessage("DoDamage", enemyDamage);
                    if (stats.health - enemyDamage < 0)
                    {
                        gs.Hitmarker(true);
                    }
                    else gs.Hitmarker(false);
                }
            }
            else
            {
                c.GetComponent<GibParent>().DoDamage(enemyDamage);
            }
            hits.Add(c.gameObject);
        }



        if (c.CompareTag("Player") && Vector3.Distance(transform.position, c.transform.position) < radius && !hits.Contains(c.gameObject))
        {
         PlayerReferences.instance.stats.DoDamage(playerDamage, PlayerReferences.instance.playerTransform);
         hits.Add(c.gameObject);
         // The push is 100 / distance × 2, directed away from the charge: 50 at 4 units and 200 at
         // 1 unit.
         PlayerReferences.instance.movement.extraPower +=
             (c.transform.position - transform.position).normalized * 100 /
             Vector3.Distance(transform.position, c.transform.position) * 2;
        }

        // Props need only the sphere and line of sight, with no distance check.
        if (c.CompareTag("Destructible Prop") && !hits.Contains(c.gameObject))
        {
         c.GetComponent<PropHealth>().Hit(enemyDamage);
         hits.Add(c.gameObject);
        }

        // Barrels must lie more than one unit inside radius to be set off.
        if (c.CompareTag("Barrel") && Vector3.Distance(transform.position, c.transform.position) < radius - 1f && !hits.Contains(c.gameObject))
        {
         c.SendMessage("Die");
         hits.Add(c.gameObject);
        }
        

        // Anything already in hits, such as a damaged enemy, gets no force here. Others get a
        // random 600–899 that falls off over radius.
        if (r != null && !hits.Contains(r.gameObject))
        {
            r.AddExplosionForce( Random.Range(600, 900),transform.position, radius);
            hits.Add(r.gameObject);
        }
       }

      }

      newRadius += Time.deltaTime*25f;
      yield return null;
     }

     // Runs once the sphere has reached radius.
     GetComponentInChildren<SpriteFade>().enabled = true;

    }
}
