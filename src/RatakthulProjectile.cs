/*
 * Runs a lobbed projectile that bounces, spins its sprite with its speed and explodes. SetVars
 * must be called after spawning: it passes damage and radius to the explosion child and applies
 * the launch forces. The projectile explodes after its lifetime, on any contact when
 * destroyOnCollision is set, or on hitting the player fast enough. Explode frees the explosion
 * object so it survives the projectile's Destroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RatakthulProjectile : MonoBehaviour
{
    public float minVelocityForPlayerDestruction = 1.5f;
    public Vector2 minMaxAutoSpeed = new Vector2(0, 100);
    public float travelSpeed = 15;
    public float lifeTime = 3;
    public float angle = 3;
    public float spriteRotateSpeed = 16; 
    public bool adjustSpeedForDistance;
    public bool destroyOnCollision;
    public GameObject explosionObject;
    public Transform spriteParent;
    int damage;
    Vector3 direction;
    Collider _col;
    Rigidbody _rb;
    Transform originator;
    /// <summary>
    /// The collider and rigidbody are fetched on first use and cached.
    /// </summary>
    Collider col { get { if (!_col) { _col = GetComponent<Collider>(); } return _col; } }
    Rigidbody rb { get { if (!_rb) { _rb = GetComponent<Rigidbody>(); } return _rb; } }
    
    PlayerStats playerStats => PlayerReferences.instance.stats;
    [FMODUnity.EventRef]
    public string bounceSound = "event:/Enemies/Ratakthul/Ratakthul Bounce";

    private bool bounced;

    private void Start() {
        StartCoroutine(DestroyUs());
    }

    public void SetVars(Transform t, int dmg, float speed, float ang, float rad ) {
        originator = t;
        angle = ang;
        damage = dmg;
        travelSpeed = speed;
        // Speed scales with distance to the player and is clamped: speed 2 at 10 units gives 20,
        // within 0 to 100.
        if (adjustSpeedForDistance) {
            travelSpeed = (Mathf.Clamp((travelSpeed * Vector3.Distance(transform.position, playerStats.transform.position)), minMaxAutoSpeed.x, minMaxAutoSpeed.y));
        }
        var explosion = explosionObject.GetComponent<EnemyExplosionScript>();
        explosion.SetVars(originator, damage, rad);
        // The upward impulse equals the angle value. The forward push is a plain force of 75 times
        // the speed, so speed 20 gives 1500.
        rb.AddForce(Vector3.up * angle, ForceMode.Impulse);
        rb.AddForce(transform.forward * (100f * travelSpeed * 0.75f));
    }

    IEnumerator DestroyUs() {
        yield return new WaitForSeconds(lifeTime);
        Explode();
    }

    private void Update() {
        var vel = rb.velocity;
        // A normalized vector has length 1 or 0, so this only checks that the projectile is
        // moving; spin still scales with the real speed.
        vel = vel.normalized;
        if (vel.magnitude > 0.2f) {
            spriteParent.Rotate((Vector3.forward * 50 * spriteRotateSpeed * Time.deltaTime) * rb.velocity.magnitude);
        }
    }

    private void OnCollisionEnter(Collision other) {
        // Contacts with the Ignore Raycast layer have no effect.
        if (other.gameObject.layer == LayerMask.NameToLayer("Ignore Raycast")) return;
        
        if (destroyOnCollision) {
            Explode();
            return;
        }    
        if (other.collider.CompareTag("Player")) {
            // A slow hit on the player neither explodes nor bounces, so the projectile stays live.
            if (rb.velocity.magnitude >= minVelocityForPlayerDestruction) {
                Explode();
                return;
            }
        } else {
                FMODUnity.RuntimeManager.PlayOneShotAttached(bounceSound, gameObject);
                if (!bounced) {
                    bounced = true;
                }
        }
    }
    

    void Explode() {
        for (int i = 0; i < transform.childCount; i++) {
            // Particle children are detached through ParticleTrail if they have one, and other
            // children are hidden. Unparenting the explosion keeps it alive after Destroy.
            if (transform.GetChild(i).GetComponent<ParticleSystem>()) {
                transform.GetChild(i).GetComponent<ParticleTrail>()?.Detach();
            } else {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        explosionObject.SetActive(true);
        explosionObject.transform.parent = null;
        Destroy(gameObject);
    }
    
    /// <summary>
    /// This computes the launch speed for a given angle. The horizontal direction is tilted up by
    /// the angle, and the range is adjusted by height over tan(angle). Then v =
    /// sqrt(range*g/sin(2*angle)); 10 units level at 45 degrees with g 9.81 gives about 9.9.
    /// </summary>
    Vector3 calcBallisticVelocityVector(Vector3 source, Vector3 target, float angle)
    {   
        Vector3 direction = target - source;
 
        float h = direction.y;
        direction.y = 0;
        float distance = direction.magnitude;
            
        float a = angle * Mathf.Deg2Rad;
        direction.y = distance * Mathf.Tan(a);
        distance += h/Mathf.Tan(a);

        float velocity = Mathf.Sqrt(distance * Physics.gravity.magnitude / Mathf.Sin(2*a));
        return velocity * direction.normalized;
    }
}
