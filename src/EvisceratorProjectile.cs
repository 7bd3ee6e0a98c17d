/*
 * Moves a projectile in a straight line and, each frame, sweeps a capsule laid along its right
 * axis from the previous to the current position to find hits. Start first casts from the camera,
 * so anything between the camera and the spawn point is hit at once. Every hit goes through Hit,
 * which reflects off surfaces while spending bounces, damages each enemy once per bounce count,
 * and destroys the projectile when bounces run out. The checks and the reflection share the last
 * RaycastHit stored in hit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EvisceratorProjectile : MonoBehaviour
{
    public enum Type
    {
        Original,
        New,
        PhysicsDriven
    }

    [HideInInspector]
    public int damage;
    public GameObject impact;
    public GameObject enemyImpact;
    public Transform spriteGraphic;
    public Transform graphicsPivot;
    public GameObject explodeGib;
    public int bounces = 5;
    public float length = 1;
    public float radius = 0.5f;
    public float geoRadius = 0.25f;
    public int travelSpeed = 25;
    public bool inheritBloodColor = true;
    public bool shouldntpassThrough;
    public bool particleSystemChild;
    public bool goThroughGib;

    public LayerMask detectionMask;
    public LayerMask enemyMask;
    
    /// <summary>
    /// Maps each enemy hit to the bounce count at that moment; a repeat hit at the same count is
    /// ignored, and any non-enemy hit clears the map.
    /// </summary>
    Dictionary<GameObject, int> hitEnemies = new Dictionary<GameObject, int>();
    Vector3 direction;
    ParticleSystem m;

    Vector3 prevPosition;
    RaycastHit hit;

    GunScript gs { get { return PlayerReferences.instance.gunScript; } }
    Vector3 camPos { get { return PlayerReferences.instance.CameraPosition; } }
    Vector3 camFor { get { return PlayerReferences.instance.CameraForward; } }
    /// <summary>
    /// Capsule ends at the previous position, length units either side along transform.right; with
    /// length 1 the capsule spans 2 units, plus the radius at each end.
    /// </summary>
    Vector3 p1P { get { return prevPosition - transform.right * length; } }
    Vector3 p2P { get { return prevPosition + transform.right * length; } }
    Vector3 p1T { get { return transform.position - transform.right * length; } }
    Vector3 p2T { get { return transform.position + transform.right * length; } }
    float distFromPrev { get { return Vector3.Distance(transform.position, prevPosition); } }

    Vector3 growToSize;
    Vector3 lastHit;
    /// <summary>
    /// Hit checks in Update run only while this is below zero; it starts at 0, so the first Update
    /// only counts it down, and a reflection sets it to 0.01 to pause checks again.
    /// </summary>
    float deadTime;

    void OnEnable()
    {
        if (spriteGraphic)
        {
            growToSize = spriteGraphic.localScale;
            spriteGraphic.localScale = Vector3.zero;
        }
        direction = transform.forward;
    }

    private void Awake()
    {
        if (particleSystemChild)
        {
            m = GetComponentInChildren<ParticleSystem>();
            StartCoroutine(TurnOnTrail());
        }
    }

    void OnDrawGizmos()
    {
        float[] sizes = new float[] { radius, geoRadius };
        Color[] colors = new Color[] { Color.red, Color.yellow };
        for (int i = 0; i < sizes.Length; i++)
        {
            Gizmos.color = colors[i];
            Gizmos.DrawWireSphere(p1T, sizes[i]);
            Gizmos.DrawWireSphere(p2T, sizes[i]);

            Gizmos.DrawLine(p1T + Vector3.up * sizes[i], p2T + Vector3.up * sizes[i]);
            Gizmos.DrawLine(p1T - Vector3.up * sizes[i], p2T - Vector3.up * sizes[i]);
            Gizmos.DrawLine(p1T - Vector3.forward * sizes[i], p2T - Vector3.forward * sizes[i]);
            Gizmos.DrawLine(p1T + Vector3.forward * sizes[i], p2T + Vector3.forward * sizes[i]);
        }
    }

    private void Start()
    {
        damage = gs.weapon.damage;
        prevPosition = transform.position;

        float distToObj = Vector3.Distance(transform.position, camPos) + 0.1f;

        // The casts run from just behind the camera along the flight direction to one frame of
        // travel past the spawn point: geometry with geoRadius from 0.1 back, enemies with the
        // wider radius from 0.75 back, and only if geometry misses. E.g. spawn 2 units out, speed
        // 25, 0.02 s frame: cast lengths 2.6 and 3.35.
        if (Physics.SphereCast(camPos - camFor * 0.1f, geoRadius, direction, out hit, distToObj + travelSpeed * Time.deltaTime, detectionMask) ||
            Physics.SphereCast(camPos - camFor * 0.75f, radius, direction, out hit, distToObj + 0.75f + travelSpeed * Time.deltaTime, enemyMask))
        {
            lastHit = hit.point;
            Hit(hit.transform.gameObject, true);
        }
    }

    private void Update()
    {
        if (spriteGraphic)
        {
            spriteGraphic.localScale = Vector3.Lerp(spriteGraphic.localScale, growToSize, 7 * Time.deltaTime);
        }
        transform.position += direction.normalized * travelSpeed * Time.deltaTime;
        if (deadTime < 0)
        {
            if (Physics.CheckCapsule(p1P, p2P, geoRadius, detectionMask) || Physics.CheckCapsule(p1P, p2P, radius, enemyMask))
            {
                // The overlap uses geoRadius for both masks; for each collider, a 0.1 ray from its
                // closest bounds point toward the current position fills hit with a point and
                // normal for Hit, and a point equal to lastHit is skipped so the same contact is
                // not hit twice.
                Collider[] colliders = Physics.OverlapCapsule(p1P, p2P, geoRadius, detectionMask | enemyMask);
                foreach (Collider collider in colliders)
                {
                    Vector3 point = collider.ClosestPointOnBounds(prevPosition);

                    if (Physics.Raycast(point, transform.position - point, out hit, 0.1f, detectionMask | enemyMask))
                    {
                        if (hit.point != lastHit)
                        {
                            lastHit = hit.point;
                            Hit(hit.transform.gameObject);
                        }
                    }
                }
            }


            // The capsule is swept over the distance moved this frame; enemies are tested only if
            // the geometry cast misses, and lastHit is not updated on this path.
            if (Physics.CapsuleCast(p1P, p2P, geoRadius, direction, out hit, distFromPrev, detectionMask) || Physics.CapsuleCast(p1P, p2P, radius, direction, out hit, distFromPrev, enemyMask))
            {
                if (lastHit != hit.point) Hit(hit.transform.gameObject);
            }


            // Not updated while deadTime counts down, so the next sweep also covers the frames
            // that were skipped.
            prevPosition = transform.position;
        }
        else deadTime -= Time.deltaTime;

        graphicsPivot.LookAt(transform.position + direction);
    }

    IEnumerator TurnOnTrail()
    {
        if (m) m.Stop();
        yield return new WaitForSeconds(0.005f);
        if (m) m.Play();
    }

    /// <summary>
    /// The Reflectable branch returns right after bouncing, so it never reaches Shot or the destroy
    /// check.
    /// </summary>
    public void Hit(GameObject obj, bool close = false)
    {
        // While this stays true and hit.point is nonzero, the projectile steps back one unit along
        // its unit-length direction after the hit.
        bool breakOut = true;

        IShootable shootable = obj.GetComponent<IShootable>();
        if (obj.CompareTag("Reflectable"))
        {
            FMODUnity.RuntimeManager.PlayOneShot("event:/Enemies/Drone/Drone Reflect", obj.transform.position);
            direction = Vector3.Reflect(direction, hit.normal).normalized;
            deadTime = 0.01f;
            bounces--;
            return;
        }
        else if (obj.CompareTag("Enemy"))
        {
            if (hitEnemies.ContainsKey(obj))
            {
                // E.g. with bounces at 5 an enemy is stored as 5; touching it again before another
                // bounce returns here.
                if (hitEnemies[obj] == bounces) return;
            }
            
            Color c = Color.white;

            if (!obj.name.ToLower().Contains("gib"))
            {
                if (obj.GetComponent<Scientist>())
                {
                    Scientist scientist = obj.GetComponent<Scientist>();
                    scientist.DoDamage(damage);
                    scientist.healthPickup.gravitate = true;
                    if (scientist.health - damage < 0) gs.Hitmarker(true);
                    else gs.Hitmarker(false);

                    c = Color.red;
                    if (particleSystemChild && m) m.transform.parent = null;
                }
                else
                {
                    EnemyStats es = obj.GetComponent<EnemyStats>();
                    es.DoDamage(damage);
                    c = es.bloodColor;
                    if (es.health - damage < 0) gs.Hitmarker(true);
                    else gs.Hitmarker(false);
                    // A surviving enemy lets the projectile pass; a killed enemy, or
                    // shouldntpassThrough, takes the else branch, and shouldntpassThrough also
                    // stops the step back.
                    if (es.health > 0 && !shouldntpassThrough)
                    {
                        if (particleSystemChild && m) m.transform.parent = null;
                    }
                    else
                    {
                        if (es.healthPickup && es.gibParent.GetComponent<GibParent>().gibHealth <= 0) es.healthPickup.gravitate = true;
                        if (shouldntpassThrough)
                        {
                            breakOut = false;
                            if (particleSystemChild && m) m.transform.parent = null;
                        }
                    }
                }
            }
            else if (!goThroughGib)
            {
                GibParent gp = obj.GetComponent<GibParent>();
                if (gp.healthPickup) gp.healthPickup.gravitate = true;
                c = gp.bloodColor;
                gp.DoDamage(damage);
                if (particleSystemChild && m)
                {
                    m.transform.parent = null;
                    Destroy(m.gameObject, 1);
                }
            }
            else if (goThroughGib)
            {
                breakOut = false;
                return;
            }

            // The spray spawns one unit behind the projectile along its forward axis, tinted with
            // the enemy's blood color when inheritBloodColor is set.
            GameObject spray = Instantiate(enemyImpact, transform.position - transform.forward, Quaternion.identity);
            if (inheritBloodColor)
            {
                ParticleSystem.MainModule mm = spray.GetComponent<ParticleSystem>().main;
                mm.startColor = c;
            }


            // Records or updates the count, as an enemy is hit again after a bounce.
            hitEnemies[obj] = bounces;
        }
        else
        {
            // Any other surface spends a bounce and clears the record, so enemies can be hit again
            // on the new path.
            hitEnemies.Clear();
            bounces--;
        }

        if (shootable != null)
        {
            shootable.Shot(damage, transform.position, transform);
        }

        // Objects on the Ignore Raycast layer stop here, after damage and Shot, with no step back,
        // reflection, impact or destruction.
        if (obj.gameObject.layer == LayerMask.NameToLayer("Ignore Raycast")) return;


        if (breakOut && hit.point != Vector3.zero) transform.position -= direction;

        if (!obj.CompareTag("Enemy"))
        {
            // Reflection needs bounces above zero: starting from 5, the fifth surface brings it to
            // 0 so the projectile flies straight on, and the sixth brings it to -1 and destroys
            // it.
            if (bounces > 0)
                direction = Vector3.Reflect(direction, hit.normal).normalized;
            Vector3 lastPos = transform.position - direction;
            // The impact spawns one unit back along the new direction, or 0.25 units back for a
            // close hit from Start.
            GameObject hole = Instantiate(impact, close ? transform.position - direction * 0.25f : lastPos, Quaternion.identity);
            
        }


        

        if (bounces < 0)
        {
            // Detaching the particle system lets it live one more second after the projectile is
            // gone.
            if (particleSystemChild && m)
            {
                m.transform.parent = null;
                Destroy(m.gameObject, 1);
            }
            explodeGib.SetActive(true);
            Destroy(gameObject);
        }
    }
}
