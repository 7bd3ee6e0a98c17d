using System.Collections;
using UnityEngine;
using FMODUnity;

/*
 This script handles Pistol and Sniper tracer travel.
*/


public class EnemyProjectile : MonoBehaviour
{
    public bool particleSystemChild; // Is this a child of a particle system? 
    public float travelSpeed = 25; // Speed to travel at (since the projectiles are so far away, we need a fast speed)
    public float trailDelay = .5f; // Delay to turn on the trail

    public float radius = .15f; // Hitscan radius
    public float geoRadius = .1f; // The radius in which to get geometry in the way
    public LayerMask detectionMask; // The geometry to use
    public bool doNotReOrient;

    [Header("Impact Info")]
    public GameObject impact; // VFX for the weapon hit
    public TrailMesh graphic; // The graphic to kill if we hit something (this is separate from the other children, since it stretches)
    private HitscanTrail hitscanTrail; // The trail graphic to kill

    private void OnEnable()
    {
        hitscanTrail = GetComponentInChildren<HitscanTrail>();

        if (particleSystemChild)
        {
            m = GetComponentInChildren<ParticleSystem>();
            StartCoroutine(TurnOnTrail()); // Start when it's supposed to
        }

        // Only an unrotated projectile is aimed at the player unless doNotReOrient is set.
        if (transform.localRotation == Quaternion.identity && !doNotReOrient)
            transform.LookAt(PlayerReferences.instance.playerTransform);

        direction = transform.forward;
        prevPosition = transform.position;

        TrailRend = GetComponentInChildren<TrailRenderer>();
        if (TrailRend)
        {
            // The trail is detached so it stays in the world after the projectile is destroyed;
            // Update moves it along each frame.
            TrailRend.transform.SetParent(null);
        }

        if (impact)
        {
            impact.TryGetComponent(out explosionScript);
            if (explosionScript)
            {
                // When the impact carries an explosion, the explosion takes the damage and the
                // direct hit deals 0; SetVars hands its damage on to the explosion.
                explosionScript.damage = damage;
                damage = 0;
            }
        }
    }

    private int damage;
    private Vector3 direction;
    [HideInInspector] public Transform originator;
    private ParticleSystem m;
    private Vector3 prevPosition;
    private string impactSound = "event:/Weapons/Bullet Impact";
    private RaycastHit hit;
    private TrailRenderer TrailRend;
    private EnemyExplosionScript explosionScript;

    public void SetVars(Transform org, int dmg, float speed)
    {
        originator = org;
        if (explosionScript) explosionScript.damage = dmg; else damage = dmg;
        travelSpeed = speed;
    }

    public void UpdateDirection()
    {
        direction = transform.forward;
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.black;
        Gizmos.DrawWireSphere(transform.position, radius);

        Gizmos.color = Color.red;
        Gizmos.DrawRay(transform.position, transform.forward);
    }

    // Update is called once per frame
    void Update()
    {
        // Moves first, then sphere-casts the swept segment from the previous position so fast
        // shots don't tunnel through thin geometry.
        transform.position += direction * travelSpeed * Time.deltaTime;

        float dist = Vector3.Distance(transform.position, prevPosition);
        // Geometry uses the small geoRadius; layer 9 uses the wider radius.
        if (Physics.SphereCast(prevPosition, geoRadius, direction, out hit, dist, detectionMask) || Physics.SphereCast(prevPosition, radius, direction, out hit, dist, 0x0200))
        {
            transform.position = hit.point;
            Hit(hit.transform.gameObject);
        }
            
        prevPosition = transform.position;

        if (TrailRend)
        {
            TrailRend.transform.position = transform.position;
        }
    }

    IEnumerator TurnOnTrail()
    {
        if (trailDelay > 0)
            yield return new WaitForSeconds(trailDelay);

        m.Play();
    }

    void OnTriggerEnter(Collider other)
    {
        Hit(other.gameObject);
    }

    private void StopParticleSystem()
    {
        m.Stop();
    }

    void Hit(GameObject other)
    {
        if (particleSystemChild)
        {
            m.transform.parent = null;
            m.transform.position = transform.position;
            Destroy(m.gameObject, 1);
            // Stopped now, as an Invoke would be cancelled when this object is destroyed below; the
            // detached particle object is destroyed after 1 s.
            StopParticleSystem();
        }

        if (other.CompareTag("Player"))
        {
            PlayerReferences.instance.stats.DoDamage(damage, originator, true);
        }
        else
        {
            RuntimeManager.PlayOneShot(impactSound, transform.position);
        }

        if (impact)
        {
            impact.SetActive(true);
            impact.transform.SetParent(null);
        }

        if (graphic)
        {
            graphic.transform.SetParent(null);
            graphic.destroy = true;
        }

        if (hitscanTrail) 
        {
            // hit is only set by the sphere-cast, so trigger hits leave the trail where it is.
            if (hit.transform != null)
                hitscanTrail.transform.position = hit.point;
            hitscanTrail.transform.SetParent(null);
            hitscanTrail.destroy = true;
        }

        Destroy(gameObject); // Destroy basic projectile
    }
}
