/*
 * Lets the player drag an object inside limits until it latches at a target position.
 * TogglePulling starts or ends pulling. The pulling setter freezes the player, pins it at a stand
 * offset and fixes the camera. While pulling, Update moves the object from the axis input, pushes
 * it off nearby colliders, and plays a sound while it moves. The inPosition setter fires the latch
 * and unlatch events, sounds and materials, and snaps the object to targetLocation.
 */
using UnityEngine;
using FMODUnity;
using UnityEngine.Events;
public class Pully : MonoBehaviour
{
    public Vector3 moveAlongVectorMin;
    public Vector3 moveAlongVectorMax;
    public Vector3 targetLocation;
    public float targetLooseness = 0.01f;
    public Vector3 playerStandOffset;
    public Vector2 cameraLookAt;
    public float ease = 2;
    public bool useCameraDirectionForMovement;
    public bool autoUnlatch;
    public float dragLooseness = 7;
    public int materialChangeIndex = 0;
    public Material metMaterial;
    public Material unmetMaterial;
    [EventRef]
    public string metSound;
    [EventRef]
    public string unmetSound;
    StudioEventEmitter movingSound;
    public UnityEvent latchedEvent;
    public UnityEvent unlatchedEvent;
    Collider col;
    private bool _pulling = false;
    public bool pulling
    {
        get
        {
            return _pulling;
        }
        set
        {
            // The setter acts only on a real change. Ending a pull also stops the moving sound and
            // hands the player its components back.
            if (_pulling == value)
            {
                return;
            }
            _pulling = value;
            movementScript.enabled = !value;
            playerAnimator.enabled = !value;
            playerAnimator.GetComponent<SpriteRenderer>().enabled = !value;
            playerTransform.position = t.position + t.TransformDirection(playerStandOffset);
            PlayerReferences.instance.gunScript.canShoot = !value;
            PlayerReferences.instance.melee.canMelee = !value;
            mouseLook.enabled = !value;
            // The camera is set to cameraLookAt both when a pull starts and when it ends; x is
            // pitch and y is yaw.
            mouseLook.xRotation = cameraLookAt.x;
            mouseLook.yRotation = cameraLookAt.y;
            mouseLook.transform.eulerAngles = cameraLookAt;
            if (movingSound.IsPlaying() && !value)
            {
                movingSound.Stop();
            }
        }
    }
    private Transform _t;
    private Transform t
    {
        get
        {
            if (_t == null)
            {
                _t = transform;
            }
            return _t;
        }
    }
    private float hInput;
    private float vInput;
    private float currentEaseness;
    private Vector3 pos;
    Animator playerAnimator;
    Renderer rend;
    GameObject gunPivot;
    Vector3 collisionPoint;
    bool colliding = false;
    [SerializeField]
    private bool _inPosition = false;
    bool inPosition
    {
        get
        {
            return _inPosition;
        }
        set
        {
            if (_inPosition == value)
            {
                return;
            }
            _inPosition = value;
            // With autoUnlatch, reaching the target also ends the pull.
            if (inPosition)
            {
                if (autoUnlatch)
                {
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
            // Any change in either direction snaps the object exactly onto targetLocation.
            pos = targetLocation;
            t.localPosition = pos;
        }
    }
    Material[] onMats;
    Material[] offMats;
    float playerInputTotal
    {
        get
        {
            // Normalizing makes this 1 for any nonzero input and 0 for none.
            Vector2 inputs = new Vector2(hInput, vInput);
            inputs = inputs.normalized;
            return inputs.magnitude;
        }
    }
    PlayerMovement movementScript
    {
        get
        {
            return PlayerReferences.instance.movement;
        }
    }
    MouseLook mouseLook
    {
        get
        {
            return PlayerReferences.instance.mouseLook;
        }
    }
    Transform playerTransform
    {
        get
        {
            return PlayerReferences.instance.playerTransform;
        }
    }
    void Start()
    {
        inPosition = _inPosition;

        movingSound = GetComponent<StudioEventEmitter>();
        col = GetComponent<Collider>();
        rend = GetComponent<Renderer>();
        // Each read of Renderer.materials gives its own array, so onMats and offMats differ only
        // in the materialChangeIndex slot.
        onMats = rend.materials;
        offMats = rend.materials;
        onMats[materialChangeIndex] = metMaterial;
        offMats[materialChangeIndex] = unmetMaterial;
        pos = t.position;
        gunPivot = PlayerReferences.instance.inventory.gunPivot.gameObject;
        playerAnimator = movementScript.anim;
        // This runs last because a change here calls the setter, which needs rend and the material
        // arrays.
        inPosition = Vector3.Distance(t.localPosition, targetLocation) <= targetLooseness;
    }
    /// <summary>
    /// After an unlatch, TogglePulling raises this to 2 seconds, so Update can't re-latch while the
    /// object still sits within targetLooseness.
    /// </summary>
    float bufferAfterLatch = 0.1f;
    public void TogglePulling()
    {
        pos = t.localPosition;
        pulling = !pulling;
        if (inPosition)
        {
            bufferAfterLatch = 2;
            inPosition = false;
        }
    }

    private void Update()
    {
        if(bufferAfterLatch > 0)
        {
            bufferAfterLatch -= Time.deltaTime;
        }
        if (!pulling)
        {
            return;
        }

        gunPivot.transform.localPosition = Vector3.Lerp(gunPivot.transform.localPosition, Vector3.down * 1.5f, 7 * Time.deltaTime);
        vInput = InputSetup.verAxis;
        hInput = InputSetup.horAxis;
        // With ease 2, dragLooseness 7 and a 0.02-second frame, speed rises from 0 to 0.28 on the
        // first frame of input. With no input, the blend factor is 0, so the speed keeps its
        // value.
        currentEaseness = Mathf.Lerp(currentEaseness, ease * playerInputTotal, dragLooseness * Time.deltaTime * playerInputTotal);
        Vector3 finalMovement = Vector3.zero;
        finalMovement += t.forward * vInput * Time.deltaTime * currentEaseness;
        finalMovement += t.right * hInput * Time.deltaTime * currentEaseness;


        RaycastHit hit;
        Vector3 point = col.bounds.center;
        Vector3 thisExtents = col.bounds.extents / 2;
        // The box uses 1.125 times the collider's extents minus 1 on y, and layer mask 1 checks
        // only the Default layer.
        Collider[] overlapping = Physics.OverlapBox(point, (thisExtents * 2.25f) - Vector3.up, Quaternion.identity, 1);
        for (int i = 0; i < overlapping.Length; i++)
        {
            if (overlapping[i] == col)
            {
                continue;
            }
            Vector3 closestPoint = overlapping[i].bounds.ClosestPoint(point);
            Vector3 currentClosestPoint = col.bounds.ClosestPoint(closestPoint);
            beginVis = currentClosestPoint;
            endVis = closestPoint;
            // When a ray from the neighbour toward this collider hits within 1 unit, the object is
            // pushed by 5% of the offset from the hit point to its centre. Zeroing y also clears
            // any vertical movement added so far.
            if (Physics.Raycast(closestPoint, currentClosestPoint - closestPoint, out hit, 1f))
            {
                Vector3 dir = t.position - hit.point;
                finalMovement += dir * 0.05f;
                finalMovement.y = 0;
            }
        }
        Vector3 prevPos = pos;
        if (useCameraDirectionForMovement)
        {
            pos += PlayerReferences.instance.cameraTransform.TransformDirection(finalMovement);
        }
        else
        {

            pos += finalMovement;
        }
        pos = pos.Clamp(moveAlongVectorMin, moveAlongVectorMax);
        // The moving sound plays only while the object moves at least 0.01 in a frame.
        if (Vector3.Distance(prevPos, pos) >= 0.01f)
        {
            if (!movingSound.IsPlaying())
            {
                movingSound.Play();
            }
        }
        else
        {
            if (movingSound.IsPlaying())
            {
                movingSound.Stop();
            }
        }
        t.localPosition = pos;
        // The player is re-pinned to the stand offset every frame so it follows the object.
        playerTransform.position = t.position + t.TransformDirection(playerStandOffset);
        if (bufferAfterLatch <= 0)
        {
            inPosition = Vector3.Distance(t.localPosition, targetLocation) <= targetLooseness;
        }
    }
    Vector3 prevPosition;
    private void LateUpdate()
    {
        prevPosition = t.position;
    }
    void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(t.position + t.TransformDirection(playerStandOffset), 0.5f);
        Gizmos.DrawRay(t.position + t.TransformDirection(playerStandOffset), new Vector2(cameraLookAt.y, cameraLookAt.x));
    }
    Vector3 beginVis;
    Vector3 endVis;
    /// <summary>
    /// Draws the last pair of closest points found by the overlap check.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(beginVis, 0.5f);
        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(endVis, 0.5f);
        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(beginVis, endVis);
    }

    /// <summary>
    /// Ends the pull, then disables the component, so Update stops and it can't move again.
    /// </summary>
    public void Lock()
    {
        pulling = false;
        enabled = false;
    }
}
