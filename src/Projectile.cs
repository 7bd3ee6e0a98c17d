/*
 * Moves a projectile in one of three modes: Original resets the rigidbody velocity each frame, New
 * moves the transform itself and sweeps spheres from the previous position, and PhysicsDriven gets
 * one impulse on enable and is left to physics. The camera ray in Start, the New sweeps,
 * OnTriggerStay and the lifetime coroutine all lead to Hit, which deals damage, spawns effects and
 * destroys the projectile unless dontDestroyOnHit spares it on enemy hits. With that flag set,
 * currentTickTime limits how often damage lands.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Projectile : MonoBehaviour
{
    public enum Type
    {
        Original,
        New,
        PhysicsDriven
    }
    
    [HideInInspector]
    public int damage;
    [HideInInspector]
    public float trailDelay;

    [Tooltip("Leave this at 0 for no max lifetime. ")]
    public float maxLifetime;

    [Tooltip("This is only relevant on Physics types")]
    public bool bounce;
    public Type type = Type.New;
    public GameObject impact;
    public GameObject enemyImpact;
    public Transform spriteGraphic;
    public TrailMesh trailGraphic;
    public float radius = 0.5f;
    public float geoRadius = 0.25f;
    public int travelSpeed = 25;
    public bool hasBurnAttribute;
    public bool shouldntpassThrough;
    public bool dropBloodSprays = true;
    public bool particleSystemChild;
    public bool inheritBloodColor = true;
    public bool goThroughGib;
    public bool executeHitOnMaxLifetimeReached;
    public bool dontDestroyOnHit;

    [Tooltip("This is only used if don't destroy on hit is enabled. ")]
    public float damageTickTime = 0.15f;

    public LayerMask detectionMask;
    public LayerMask enemyMask;
    
    Vector3 _direction;
    Collider col;
    Rigidbody rb;
    ParticleSystem m;

    Vector3 prevPosition; 
    RaycastHit hit;

    /// <summary>
    /// Setting the direction also turns the transform to face it when a trail mesh is attached.
    /// </summary>
    Vector3 direction
    {
        get => _direction;
        set
        {
            _direction = value;
            if (trailGraphic)
            {
                transform.LookAt(transform.position + direction, Vector3.up);
            }
        }
    }

    GunScript gs { get { return PlayerReferences.instance.gunScript; } }
    Vector3 camPos { get { return PlayerReferences.instance.CameraPosition; } }
    Vector3 camFor { get { return PlayerReferences.instance.CameraForward; } }
    float distFromPrev { get { return Vector3.Distance(transform.position, prevPosition); } }

    Vector3 growToSize;
    float deadTime;
    float currentTickTime;

    void OnEnable()
    {
        // Collider and rigidbody are fetched only for non-New types, which gives PhysicsDriven the
        // rb its impulse needs.
        if (!rb && type != Type.New)
        {
            col = GetComponent<Collider>();
            rb = GetComponent<Rigidbody>();
            rb.velocity = Vector3.zero;
        }
        // The impulse is added on every enable, while velocity is zeroed only on the first, when
        // rb is still unset.
        if (type == Type.PhysicsDriven) rb.AddForce(transform.forward * travelSpeed, ForceMode.Impulse);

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

    // Start is called before the first frame update
    void Start()
    {
        damage = gs.weapon.damage;
        prevPosition = transform.position;

        float distToObj = Vector3.Distance(transform.position, camPos) + 0.1f;

        if (type != Type.PhysicsDriven)
        {
            // Thin rays run from behind the camera to one frame of travel past the spawn point:
            // geometry from 0.1 back, enemies from 0.75 back only if geometry misses. E.g. 2 units
            // out, speed 25, 0.02 s frame: lengths 2.6 and 3.35. PhysicsDriven skips this.
            if (Physics.Raycast(camPos - camFor * 0.1f, direction, out hit, distToObj + travelSpeed * Time.deltaTime, detectionMask) ||
            Physics.Raycast(camPos - camFor * 0.75f, direction, out hit, distToObj + 0.75f + travelSpeed * Time.deltaTime, enemyMask))
            {
                Hit(hit.transform.gameObject, true);
            }
        }

        if (maxLifetime > 0)
        StartCoroutine(DieAfterLifetime());
    }

    // Update is called once per frame
    void Update()
    {
        if (spriteGraphic)
        {
            spriteGraphic.localScale = Vector3.Lerp(spriteGraphic.localScale, growToSize, 7 * Time.deltaTime);
        }
        switch (type)
        {
            case Type.Original:
                {
                    // Velocity is overwritten every frame, so a direction reflected by Hit takes
                    // effect at once.
                    rb.velocity = direction.normalized * travelSpeed;
                    break;
                }
            case Type.New:
                {
                    transform.position += direction.normalized * travelSpeed * Time.deltaTime;
                    // deadTime starts at 0, so checks run from the first frame; a reflection sets
                    // 0.01 and pauses them until it counts down.
                    if (deadTime <= 0)
                    {
                        if (Physics.CheckSphere(prevPosition, geoRadius, detectionMask) || Physics.CheckSphere(prevPosition, radius, enemyMask))
                        {
                            // Each collider within geoRadius on either mask gets a 0.1 ray from
                            // its closest bounds point toward the current position, which fills
                            // hit with a point and normal for Hit.
                            Collider[] colliders = Physics.OverlapSphere(prevPosition, geoRadius, detectionMask | enemyMask);
                            foreach (Collider collider in colliders)
                            {
                                Vector3 point = collider.ClosestPointOnBounds(prevPosition);

                                if (Physics.Raycast(point, transform.position - point, out hit, 0.1f, detectionMask | enemyMask))
                                {
                                    Hit(hit.transform.gameObject);
                                }
                            }
                        }


                        // The sphere is swept over the distance moved this frame; the enemy cast
                        // with the wider radius runs only if the geometry cast misses.
                        if (Physics.SphereCast(prevPosition, geoRadius, direction, out hit, distFromPrev, detectionMask) || Physics.SphereCast(prevPosition, radius, direction, out hit, distFromPrev, enemyMask))
                        {
                            Hit(hit.transform.gameObject);
                        }
                    }
                    else deadTime -= Time.deltaTime;

                    // Updated every frame, including while deadTime counts down, so paused frames
                    // are never swept later.
                    prevPosition = transform.position;
                    break;
                }
            case Type.PhysicsDriven:
                {
                    // Nothing runs here; movement comes from the impulse and hits come from
                    // OnTriggerStay.
                    break;
                }
        }

        // The timer counts down until it drops below zero; Hit refills it on each enemy hit it
        // lets through.
        if (dontDestroyOnHit && currentTickTime >= 0)
        {
            currentTickTime -= Time.deltaTime;
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, radius);
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, geoRadius);
    }

    IEnumerator DieAfterLifetime()
    {
        yield return new WaitForSeconds(maxLifetime);
        // With executeHitOnMaxLifetimeReached set, Hit runs on the projectile's own object, so the
        // outcome depends on its own tag and layer; otherwise the projectile is removed with no
        // hit effects.
        if (executeHitOnMaxLifetimeReached)
        {
            Hit(gameObject);
        }
        else
        {
            if (particleSystemChild && m)
            {
                m.transform.parent = null;
                m.Stop();
                Destroy(m.gameObject, 1);
            }
            if (trailGraphic)
            {
                // Unparenting the trail keeps it from being destroyed along with the projectile.
                trailGraphic.transform.SetParent(null);
                trailGraphic.destroy = true;
            }

            Destroy(gameObject);
        }
    }

    IEnumerator TurnOnTrail()
    {
        if (m) m.Stop();
        yield return new WaitForSeconds(0.005f);
        if (m) m.Play();
    }

    public void Hit(GameObject obj, bool close = false)
    {
        // positionChange allows the snap to hit.point; destroy stays true except on enemy hits
        // with dontDestroyOnHit.
        bool positionChange = true;
        bool destroy = true;

        IShootable shootable = obj.GetComponent<IShootable>();
        if (obj.CompareTag("Reflectable"))
        {
            FMODUnity.RuntimeManager.PlayOneShot("event:/Enemies/Drone/Drone Reflect", obj.transform.position);
            // The normal comes from the most recent cast; returning here skips damage, Shot and
            // destruction.
            direction = Vector3.Reflect(direction, hit.normal).normalized;
            deadTime = 0.01f;
            return;
        }
        else if (obj.CompareTag("Enemy"))
        {
            bool gotHit = true;
            // E.g. with damageTickTime 0.15 the first contact deals damage and sets the timer;
            // further contacts, such as repeated OnTriggerStay calls, deal none until Update
            // brings it to 0 or below, giving about one hit per 0.15 s.
            if (dontDestroyOnHit)
            {
                if (currentTickTime > 0) gotHit = false;
                else
                {
                    currentTickTime = damageTickTime;
                }
            }

            EnemyStats burnStats = null;

            if (gotHit)
            {
                Color c = Color.white;

                if (!obj.name.ToLower().Contains("gib"))
                {
                    if (obj.GetComponent<Scientist>())
                    {
                        Scientist scientist = obj.GetComponent<Scientist>();
                        scientist.DoDamage(damage);
                        if (scientist.health - damage < 0) gs.Hitmarker(true);
                        else gs.Hitmarker(false);

                        c = Color.red;
                        if (particleSystemChild) m.transform.parent = null;
                    }
                    else
                    {
                        EnemyStats es = obj.GetComponent<EnemyStats>();
                        es.DoDamage(damage, false, dropBloodSprays);
                        c = es.bloodColor;
                        if (es.health < 1) gs.Hitmarker(true);
                        else gs.Hitmarker(false);
                        // A surviving enemy lets the projectile continue; with shouldntpassThrough
                        // it is not moved to the hit point.
                        if (es.health > 0 && !shouldntpassThrough)
                        {
                            if (particleSystemChild) m.transform.parent = null;
                        }
                        else
                        {
                            if (shouldntpassThrough)
                            {
                                positionChange = false;
                                if (particleSystemChild && m)
                                {
                                    m.transform.parent = null;
                                }
                            }
                        }
                        // Only non-Scientist, non-gib enemies without burnInvulnerability are
                        // handed to the burn effect.
                        if (hasBurnAttribute && !es.burnInvulnerability)
                        {
                            burnStats = es;
                        }
                    }
                }
                else if (!goThroughGib)
                {
                    GibParent gp = obj.GetComponent<GibParent>();
                    c = gp.bloodColor;
                    gp.DoDamage(damage);
                    if (particleSystemChild)
                    {
                        m.transform.parent = null;
                        Destroy(m.gameObject, 1);
                    }
                }
                else if (goThroughGib)
                {
                    // Passing through gibs returns before the spray, Shot and destruction, so the
                    // projectile flies on.
                    positionChange = false;
                    return;
                }



                GameObject spray = Instantiate(enemyImpact, transform.position - transform.forward, Quaternion.identity);

                if (inheritBloodColor)
                {
                    ParticleSystem.MainModule mm = spray.GetComponent<ParticleSystem>().main;
                    mm.startColor = c;
                }

                if (hasBurnAttribute)
                {
                    CrematorBurnEffect bEffect = spray.GetComponent<CrematorBurnEffect>();
                    // The spray's CrematorBurnEffect is attached to the enemy when it can burn and
                    // stopped otherwise.
                    if (burnStats)
                    {
                        bEffect.attachedToStats = burnStats;
                    }
                    else bEffect.Stop();

                }
                
            }

            // This runs even when the tick timer blocked damage, so a throttled contact still
            // leaves the projectile in place.
            destroy = !dontDestroyOnHit;
        }

        if (shootable != null)
        {
            shootable.Shot(damage, transform.position, transform);
        }


        // Objects on the Ignore Raycast layer stop here: damage and Shot have happened, but there
        // is no snap, impact or destruction.
        if (obj.gameObject.layer == LayerMask.NameToLayer("Ignore Raycast")) return;


        // OnTriggerStay does not update hit, so a trigger hit may reuse the point from an earlier
        // cast; a zero point counts as no point.
        if (positionChange && hit.point != Vector3.zero) transform.position = hit.point;

        if (!obj.CompareTag("Enemy") && impact)
        {
            Vector3 lastPos = transform.position - direction;
            // The impact spawns one unit back along direction, or 0.25 units back for a close hit
            // from Start.
            GameObject hole = Instantiate(impact, close ? transform.position - direction * 0.25f : lastPos, Quaternion.identity);
        }

        if (destroy)
        {
            ModifierManager.rocketwoman.Explode(transform.position);

            if (particleSystemChild && m)
            {
                m.transform.parent = null;
                m.Stop();
                Destroy(m.gameObject, 1);
            }
            if (trailGraphic)
            {
                trailGraphic.transform.SetParent(null);
                trailGraphic.destroy = true;
            }
            Destroy(gameObject);
        }
    }

    private void OnTriggerStay(Collider other)
    {
        // Trigger colliders are ignored; with bounce set, only enemies cause a hit and other
        // contacts are left to physics.
        if (other.isTrigger) return;
        if (bounce && !other.CompareTag("Enemy")) return;

        Hit(other.gameObject, false);
    }
}
