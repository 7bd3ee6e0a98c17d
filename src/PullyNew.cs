/*
 * A pushable object the player grabs with TogglePulling. While pulling, the player's movement,
 * animator, sprite, shooting, melee and mouse look are off, and the camera is set to cameraLookAt.
 * The player is pinned at playerStandOffset, and input drives the rigidbody's velocity. When the
 * local position comes within targetLooseness of targetLocation, the object latches. Latching
 * fires latchedEvent and a sound, swaps materials and can snap it into place. Start must run
 * before pulling changes, because the setter uses the rigidbody, collider and renderer fetched
 * there.
 */
using UnityEngine;
using FMODUnity;
using UnityEngine.Events;

public class PullyNew : MonoBehaviour
{
    public bool pulling { 
        get {
            return _pulling;
        }
        set {
            // Returning on an unchanged value keeps the player-side switches below from being
            // applied twice.
            if (_pulling == value) return;
            
            if(!value)
            {
                rb.velocity = Vector3.zero;
            }

            _pulling = value;
            movementScript.enabled = !value;
            playerAnimator.enabled = !value;
            playerAnimator.GetComponent<SpriteRenderer>().enabled = !value;
            // Snaps the player to the stand point both on grabbing and on letting go.
            playerTransform.position = t.position + t.TransformDirection(playerStandOffset);

            PlayerReferences.instance.gunScript.canShoot = !value;
            PlayerReferences.instance.melee.canMelee = !value;

            mouseLook.enabled = !value;
            mouseLook.xRotation = cameraLookAt.x;
            mouseLook.yRotation = cameraLookAt.y;
            // The camera is forced to cameraLookAt on both transitions, not only when grabbing.
            mouseLook.transform.eulerAngles = cameraLookAt;
            ((BoxCollider)col).size = pulling ? colSizePulling : colSizeLetGo;
            ((BoxCollider)col).center = pulling ? colPositionPulling : colPositionLetGo;
            // While pulling, the object ignores the player's controller and melee collider so it
            // doesn't collide with the player pinned against it; releasing restores those
            // collisions.
            Physics.IgnoreCollision(col, PlayerReferences.instance.controller, pulling);
            Physics.IgnoreCollision(col, PlayerReferences.instance.melee.castCollider.GetComponent<Collider>(), pulling);

          
            // Includes inactive gibs, so the scene is searched on every change of pulling.
            var gibs = FindObjectsOfType<GibScript>(true);
            foreach (var gib in gibs)
            {
                Collider gibCollider = gib.GetComponent<Collider>();
                if (gibCollider)
                {
                    Physics.IgnoreCollision(gibCollider, col, pulling);
                }
            }
            

            // Kinematic when released, so only the velocity set in Update moves it while held.
            rb.isKinematic = !pulling;

            if(movingSound.IsPlaying() && !value)
            {
                movingSound.Stop();
            }

            rend.materials = inPosition ? onMats : offMats;
        }
    }
    private float hInput { get { return InputSetup.horAxis; } }
    private float vInput { get { return InputSetup.verAxis; } }

    [Header("Collider Stats")]
    public Vector3 colPositionPulling;
    public Vector3 colSizePulling;
    public Vector3 colPositionLetGo;
    public Vector3 colSizeLetGo;

    [Header("Location Stats")]
    public float targetLooseness = 0.01f;
    public Vector3 targetLocation;
    public Vector3 playerStandOffset;
    public Vector2 cameraLookAt;
    public bool useCameraDirectionForMovement;

    [Header("Stats")]
    public float speed = 8;
    public bool hasHorMovement = true;
    public bool hasVerMovement = true;
    public bool autoLockInPosition = true;
    /// <summary>
    /// Caches transform on first use, so OnDrawGizmos can call it before Start.
    /// </summary>
    private Transform t { get {
            if (_t == null) _t = transform;
            return _t;
        } }

    public float latchBuffer = 2;

    private Collider col;
    private bool _pulling;
    private Vector3 pos;
    private Transform _t;
    /// <summary>
    /// Counts down in Update; the latch check is skipped until it drops to zero or below.
    /// </summary>
    private float bufferAfterLatch = 0.1f;
    private Animator playerAnimator;
    private Renderer rend;
    private GameObject gunPivot;

    private Vector3 collisionPoint;
    private bool colliding;

    [Header("Latch Stats")]
    public bool autoUnlatch;
    [SerializeField]
    private bool _inPosition;
    private bool inPosition
    {
        get { return _inPosition; }
        set {
            // As with pulling, sound, events and snapping only happen on an actual change.
            if (_inPosition == value) return;

            _inPosition = value;
            
            if(inPosition)
            {
                if(autoUnlatch)
                {
                    // Clearing pulling here releases the player the moment the object latches.
                    pulling = false;
                }

                latchedEvent.Invoke();
            }
            else
            {
                unlatchedEvent.Invoke();
            }

            RuntimeManager.PlayOneShot(inPosition ? metSound : unmetSound, transform.position);
            
            rend.materials = inPosition ? onMats : offMats;

            if(value && autoLockInPosition)
            {
                // Snapping sets the exact target local position, so later distance checks read
                // zero.
                pos = targetLocation;
                t.localPosition = pos;
            }

            rb.velocity = Vector3.zero;
        } 
    }

    public int materialChangeIndex;
    private Material[] onMats;
    private Material[] offMats;
    public Material metMaterial;
    public Material unmetMaterial;

    [EventRef]
    public string metSound;
    [EventRef]
    public string unmetSound;

    private float playerInputTotal { get {
            Vector2 input = new Vector2(hInput, vInput);
            input = input.normalized;
            // Normalizing makes this 1 for any nonzero input and 0 otherwise, e.g. (0.3, 0) gives
            // 1.
            return input.magnitude; 
        } }

    private Vector3 beginVis;
    private Vector3 endVis;


    private PlayerMovement movementScript { get {
            return PlayerReferences.instance.movement;
        } }
    private MouseLook mouseLook { get {
            return PlayerReferences.instance.mouseLook;
        } }
    private Transform playerTransform { get {
            return PlayerReferences.instance.playerTransform;
        } }
    
    private Rigidbody rb;
    private Vector3 prevPosition;
    private StudioEventEmitter movingSound;

    [Header("Events")]
    public UnityEvent latchedEvent;
    public UnityEvent unlatchedEvent;

    void Start()
    {
        movingSound = GetComponent<StudioEventEmitter>();
        rb = GetComponent<Rigidbody>();
        col = GetComponent<Collider>();
        rend = GetComponent<Renderer>();
        // Renderer.materials returns a new array of copies on each call, so onMats and offMats are
        // separate arrays. They differ only at materialChangeIndex.
        onMats = rend.materials;
        offMats = rend.materials;
        onMats[materialChangeIndex] = metMaterial;
        offMats[materialChangeIndex] = unmetMaterial;
        pos = t.position;
        gunPivot = PlayerReferences.instance.inventory.gunPivot.gameObject;
        playerAnimator = movementScript.anim;
        // Setting the starting state goes through the setter, so an object that begins in place
        // fires latchedEvent and the met sound at start. Nothing fires if the serialized
        // _inPosition already matches.
        inPosition = Vector3.Distance(t.localPosition, targetLocation) <= targetLooseness;

    }

    public void TogglePulling()
    {
        pos = t.position;
        pulling = !pulling;

        if(inPosition)
        {
            // Grabbing an already latched object postpones the latch check for latchBuffer
            // seconds, 2 by default, so inPosition stays true while it starts moving away.
            bufferAfterLatch = latchBuffer;
        }
    }

    void Update()
    {
        Vector3 velocity = Vector3.zero;

        if(bufferAfterLatch >= 0) bufferAfterLatch -= Time.deltaTime;

        if (!pulling)
        {       
            return;
        }

        // Input maps to world X and Z, and a disabled axis contributes zero.
        velocity = new Vector3(hasHorMovement ? hInput : 0, 0, hasVerMovement ? vInput : 0);
        // Lowers the gun pivot toward 1.5 units below its origin while pulling.
        gunPivot.transform.localPosition = Vector3.Lerp(gunPivot.transform.localPosition, Vector3.down * 1.5f, 7 * Time.deltaTime);

        // Camera-relative mode rotates the input by the camera, so a pitched camera adds a
        // vertical component.
        velocity = useCameraDirectionForMovement ? PlayerReferences.instance.cameraTransform.TransformDirection(velocity) : velocity;

        // Full input on one axis at speed 8 gives 8 units per second.
        rb.velocity = velocity * speed;

        // Compares the position before the latest physics step with the current one, so the
        // sound follows the object's movement, also in frames without a physics step.
        if(Vector3.Distance(prevPosition, t.position) >= 0.01f)
        {
            if(!movingSound.IsPlaying())
            {
                movingSound.Play();
            }
        }
        else
        {
            if(movingSound.IsPlaying())
            {
                movingSound.Stop();
            }
        }

        // Keeps the player pinned to the stand point as the object moves.
        playerTransform.position = t.position + t.TransformDirection(playerStandOffset);

        if (bufferAfterLatch > 0) return;
        inPosition = Vector3.Distance(t.localPosition, targetLocation) <= targetLooseness;
        
    }

    private void FixedUpdate()
    {
        // Recorded before each physics step, which is what moves the object.
        prevPosition = t.position;
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(t.position + t.TransformDirection(playerStandOffset), 0.5f);
        // The ray direction is a flat vector made of cameraLookAt's y then x, with zero z.
        Gizmos.DrawRay(t.position + t.TransformDirection(playerStandOffset), new Vector2(cameraLookAt.y, cameraLookAt.x));
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(beginVis, 0.5f);
        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(endVis, 0.5f);
        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(beginVis, endVis);
    }

    public void Lock()
    {
        // Releases the player first, then disables the component so Update stops and it cannot be
        // grabbed through Update again.
        pulling = false;
        this.enabled = false;
    }
}
