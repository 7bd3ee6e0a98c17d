/*
 * Runs a scientist enemy that cowers and plays a scared sound while the player is near,
 * unobstructed and facing it, and that dies into gibs and a blood pool once health falls below 1.
 * FixedUpdate sets the cowering flag. Update turns that flag into sound and animator changes and
 * also checks health, so DoDamage only lowers health and the death follows on the next Update.
 */
using GameObject = UnityEngine.GameObject;
using Animator = UnityEngine.Animator;
using Transform = UnityEngine.Transform;
using UnityEngine;
using FMOD.Studio;
using FMODUnity;
using Toggle = UnityEngine.UI.Toggle;

public class Scientist : MonoBehaviour {
    private Transform player => PlayerReferences.instance.playerTransform;

    [HideInInspector]
    public HealthPickup healthPickup {
        get {
            if (_healthPickup == null) {
                _healthPickup = GetComponentInChildren<HealthPickup>(true);
            }
            return _healthPickup;
        }
    }
    
    public int health = 100;
    public float minDistance = 7.5f;
    public float minAngle = 35f;

    public bool dead;
    public bool hasAirAnimation;
    [EventRef]
    public string[] scaredSound;
    public Vector2 minMaxPitchShift = new Vector2(0.8f, 1.3f);
    public MonoBehaviour[] disableWhenDead;

    public GameObject gibParent;
    public Color bloodColor = Color.red;
    public GameObject floorSpray;
    public GameObject bloodPool;
    public LayerMask mask;
    public EventInstance scaredEv;
    public StudioEventEmitter idleSound;
    bool linecastMet, cowering = false, air;
    float wait;
    Animator anim;
    Collider col;
    GibParent gibParentScript;
    Rigidbody rb;
    bool playedIdleSound;
    bool playedScaredSound;
    
    private HealthPickup _healthPickup;

    public void Awake() {
        gibParentScript = gibParent.GetComponent<GibParent>();
        anim = GetComponentInChildren<Animator>();
        col = GetComponent<Collider>();
        rb = GetComponent<Rigidbody>();
        // With no scared events, scaredEv stays unset; the later play and pitch paths check the
        // array length first.
        if (scaredSound.Length == 0) return;
        scaredEv = RuntimeManager.CreateInstance(scaredSound[Random.Range(0, scaredSound.Length)]);
        RuntimeManager.AttachInstanceToGameObject(scaredEv, transform, GetComponent<Rigidbody>());
    }

    void Start() {
        if (idleSound)
            idleSound.Play();
    }

    void Update() {
        if (dead)
            return;

        if (hasAirAnimation) {
            // Airborne means a downward sphere cast with the capsule's radius hits nothing within
            // 1.5 units on layer mask 1; col must be a CapsuleCollider for this cast.
            air = !Physics.SphereCast(transform.position, ((CapsuleCollider)col).radius, Vector3.down, out _, 1.5f, 1);
            anim.SetBool("Air", air);
        }
        
        // Read each frame so the idle sound below waits until the scared event has stopped.
        scaredEv.getPlaybackState(out PLAYBACK_STATE state);

        
        if (health < 1) {
            if(!dead)
                Die();
        } else {
            if (gibParentScript.isLoading)
                gibParentScript.isLoading = false;
        }
        if (cowering) {
            if (idleSound) {
                if (idleSound.IsPlaying()) {
                    idleSound.Stop();
                }

                playedIdleSound = false;
            }

            // wait is set to 0.75 when cowering ends, so cowering again 0.3 s later holds the
            // scared sound back for another 0.45 s.
            if (wait < 0f) {
                if (scaredSound.Length != 0) {
                    if (!playedScaredSound) {
                        // The old instance is released and a freshly picked event is created, so
                        // the scared sound plays once per cowering stretch.
                        scaredEv.release();
                        scaredEv = RuntimeManager.CreateInstance(scaredSound[Random.Range(0, scaredSound.Length)]);
                        RuntimeManager.AttachInstanceToGameObject(scaredEv, transform, GetComponent<Rigidbody>());
                        scaredEv.start();
                        playedScaredSound = true;
                    }
                }
            }
        }
        else {
            // Idle sound resumes at most once per calm stretch, once the scared event has stopped
            // playing.
            if (!playedIdleSound && idleSound && state != PLAYBACK_STATE.PLAYING) {
                playedIdleSound = true;
                if (!idleSound.IsPlaying()) {
                    idleSound.Play();
                }
            }
            playedScaredSound = false;
        }


        wait -= Time.deltaTime;
        if (anim != null) {
            anim.SetBool("Cowering", cowering);
        }
    }
    private void FixedUpdate() {
        if (dead)
            return;
        // Cowering is decided only within 10 units, with a clear line from 1 unit above the
        // scientist to the player, and only while grounded; otherwise the flag keeps its value.
        if (!Physics.Linecast(transform.position + Vector3.up, player.position, mask) && !air &&
            Vector3.Distance(transform.position, player.position) < 10f) {

            // This is the angle between the player's forward and the direction from the player to
            // the scientist; a small angle means the player is looking at the scientist.
            float angle = Vector3.Angle(transform.position - player.position, player.forward);
            if (angle >= -minAngle && angle <= minAngle) {
                if (!cowering)
                    cowering = true;
                return;
            }
            // The player is near and visible but looking away, so cowering ends and wait starts
            // the scared-sound delay.
            if (cowering) {
                wait = 0.75f;
                cowering = false;
            }
        }
    }
    public void DoDamage(int damageTaken) {
        if (scaredSound.Length != 0) {
            scaredEv.setPitch(Random.Range(minMaxPitchShift.x, minMaxPitchShift.y));
        }
        health -= damageTaken;
    }

    public void Die() {
        if (idleSound)
            idleSound.Stop();
        dead = true;
        foreach (MonoBehaviour item in disableWhenDead) {
            // Coroutines are stopped as well, since disabling a MonoBehaviour does not stop them.
            item.StopAllCoroutines();
            item.enabled = false;
        }

        Rigidbody r = null;
        transform.TryGetComponent(out r);

        if (r) {
            r.isKinematic = true;
            r.useGravity = false;
        }

        col.enabled = false;
        gibParent.SetActive(true);
        // health is zero or below here, so the gibs get the overkill: a health of -30 passes 30.
        gibParent.GetComponent<GibParent>().DoDamage(-health);
        anim.Play("Die", 0, 0f);
        
        if (Physics.Raycast(transform.position + Vector3.up * 0.01f, Vector3.down, out var hit, 1.5f)) {
            if (bloodPool) {
                // The pool's back faces the surface normal and it is lifted slightly, so it lies
                // flat on the floor.
                var bloodPoolGO = Instantiate(bloodPool, hit.point + Vector3.up * 0.0001f,
                    Quaternion.FromToRotation(-Vector3.forward, hit.normal));
                var spriteRend = bloodPoolGO.GetComponent<SpriteRenderer>();
                spriteRend.color = bloodColor;
            }
        }
    }
}
