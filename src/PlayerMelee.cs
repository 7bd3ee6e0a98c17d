/*
 * Handles the player's melee: a charge-and-release punch combo that hits targets inside an
 * oriented box in front of the camera. LateUpdate reads the melee key: a press resets the charge,
 * holding builds it up (shifting the hand pivot, starting the charge sound and forcing the third
 * move once full), and release starts the Melee coroutine. Poll runs every frame, fills the shared
 * collider array c with an overlap box and line-of-sight checks, and pushes the result through
 * detectedEnemy to the interact highlight. Melee rescans the same box for the move's hit window
 * and damages each target once. Afterwards it sets the cooldown and combo window and advances
 * currentMelee; while meleeing is true, Poll reuses Melee's scan instead of making its own.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;
using FMOD.Studio;
using TMPro;
using System.Linq;

public class PlayerMelee : MonoBehaviour
{

    /// <summary>
    /// Box width along the camera's right axis. The full box is radius × verticality × (range ×
    /// checkExtendedRange), doubled in blood fury, and halved because OverlapBox takes half
    /// extents.
    /// </summary>
    public float radius = 1.25f;

    /// <summary>
    /// Largest allowed angle, in degrees, between the camera forward and the direction to a point
    /// (see GetAngle). Vector3.Angle returns 0 to 180, so 90 accepts the whole half-space in front.
    /// </summary>
    public

    float fov = 90f;
    public float range = 2;

    /// <summary>
    /// Farthest horizontal distance at which a non-collectable barrel breaks, and only if it is
    /// also the nearest in-view collider of the swing.
    /// </summary>
    public float barrelRange = 2f;


    public float verticality = 1.75f;

    /// <summary>
    /// Combo window opened when a swing ends. If it runs out before the next release and the charge
    /// is not full, LateUpdate resets currentMelee to 1.
    /// </summary>
    public float timeToCombo = 0.5f;

    /// <summary>
    /// Seconds the key must be held to reach full charge, which forces the third move.
    /// </summary>
    public float chargeTime = 2.65f;


    [Range(0.5f, 3)]
    public float dashPredictionLooseness = 1.15f;

    [EventRef]
    public string meleeSound = "event:/Player/Melee Sound";
    [EventRef]
    public string enemyHitSound = "event:/Player/Melee Enemy Hit Sound";
    [EventRef]
    public string wallHitSound = "event:/Player/Melee Wall Hit Sound";

    public Move[] moves = new Move[] {
        new Move {animation = "Punch 1", cooldown =  0.25f, damage = 50f, timeToMeleeFor = 0.15f},
        new Move {animation = "Punch 2", cooldown = 0.25f, damage = 50f, timeToMeleeFor = 0.15f},
        new Move {animation = "Punch 3", cooldown = 1.5f, damage = 75f, timeToMeleeFor = 0.25f}
    };
    /// <summary>
    /// One-based index into moves. Melee increments it after each swing and wraps it back to 1 when
    /// it passes 3.
    /// </summary>
    private int currentMelee = 1;

    [System.Serializable]
    public struct Move
    {
        public string animation;
        public float cooldown;
        public float damage;
        public float timeToMeleeFor;

        /// <summary>
        /// Added to mov.lungePower when a swing starts; the default moves leave it at 0.
        /// </summary>
        public float movementBump; 
    }

    [ReadOnly]
    public bool canMelee = true;

    PlayerStats stats { get { return PlayerReferences.instance.stats; } }
    PlayerMovement mov { get { return PlayerReferences.instance.movement; } }
    PlayerInteract interact { get { return PlayerReferences.instance.interact; } }
    GunScript gs { get { return PlayerReferences.instance.gunScript; } }

    Transform camT { get { return PlayerReferences.instance.cameraTransform; } }

    /// <summary>
    /// Dashing widens the scan box and relaxes the angle checks in Poll and Melee.
    /// </summary>
    bool dashing { get { return mov.extraPower.magnitude > 5f;   } }

    bool bloodFury { get { return stats.bloodFury; } }

    public bool meleeing { get; set; }

    public Vector2 handShiftAmount;
    public GameObject hand;
    public Animator anim { get; set; }

    public LayerMask mask;
    public LayerMask visionMask;

    public SpriteRenderer[] guns;

    /// <summary>
    /// Valid only while currentMelee is 1 to 3; Melee wraps the index before it first reads this.
    /// </summary>
    private Move currentMove { get { return moves[currentMelee - 1]; } }

    float damage { get { return currentMove.damage; } }
    public ParticleSystem impactEffect;

    public Transform castCollider;

    float currentCharge;
    float currentCooldown;
    float currentComboPeriod;

    EventInstance chargeEventSound;
    PLAYBACK_STATE chargeEventPlaybackState;

    /// <summary>
    /// Together these place and size the box. With range 2 and no dash, the centre is 0.5 ahead of
    /// the camera and the full depth is 1. When dashing with looseness 1.15, the centre is 0.2
    /// ahead and the depth is 2.3.
    /// </summary>
    float checkBackDistance { get { return dashing ? 0.1f : 0.25f; } }
    float checkExtendedRange { get { return dashing ? dashPredictionLooseness : 0.5f; } }

    Vector3 fwd { get { return camT.forward; } }
    Vector3 pos { get { return camT.position; } }

    /// <summary>
    /// Shared by Poll and Melee; during a swing Poll reads whatever Melee last wrote.
    /// </summary>
    Collider[] c;


    // Start is called before the first frame update
    void Start()
    {
        anim = hand.GetComponent<Animator>();
        chargeEventSound = RuntimeManager.CreateInstance("event:/Player/Melee/Uppercut Charge");
    }

    private void OnEnable()
    {
        StartCoroutine(Poll());

    }

    void LateUpdate()
    {
        // While blocked, the charge is dropped and the pivot reset. The 0.1 cooldown means input
        // stays ignored for at least 0.1 s after unblocking.
        if(GameManager.GAME_STATE == GameManager.GameState.Paused 
            || GameManager.ShowingTutorial
            || !canMelee
            || PlayerReferences.inputBufferFromMenu > 0)
        {
            currentCharge = 0;
            currentCooldown = 0.1f;
            mov.ChangeExtraPivot(Vector3.zero);
            return;
        }
            


        // Input is read only once the cooldown has expired and no swing is running; otherwise the
        // else branch keeps counting the cooldown down.
        if (currentCooldown < 0 && !meleeing)
        {

            if (InputSetup.GetKeyDown(InputSetup.IsKey(InputSetup.MeleeKey)))
            {
                currentCharge = 0;
            }

            //SHOULD DO A MELEE
            if (InputSetup.GetKeyUp(InputSetup.IsKey(InputSetup.MeleeKey, true)))
            {
                // Stops the charge sound at once so it does not overlap the swing.
                chargeEventSound.stop(STOP_MODE.IMMEDIATE);
                StartCoroutine(Melee());
            }
            if (InputSetup.GetKey(InputSetup.IsKey(InputSetup.MeleeKey)))
            {
                // Play charge sound
                if (currentCharge <= 0.5f && currentCharge > 0.05f)
                {
                    chargeEventSound.getPlaybackState(out chargeEventPlaybackState);
                    if (chargeEventPlaybackState == PLAYBACK_STATE.STOPPED)
                    {
                        chargeEventSound.start();
                    }
                }

                if (currentCharge < chargeTime)
                {
                    currentCharge += Time.deltaTime;
                    // The pivot shift grows linearly; after 1 s of holding it is handShiftAmount ×
                    // 0.1.
                    mov.ChangeExtraPivot(handShiftAmount * currentCharge * 0.1f);
                }
                else
                {
                    // Clamping to exactly chargeTime lets the combo check below compare for
                    // equality. The highlight mode 2 is kept because the detectedEnemy setter
                    // skips the colour while fully charged.
                    interact.meleeColorMode = 2;
                    currentMelee = 3;
                    currentCharge = chargeTime;
                }


            }

            //INCREASE COMBO WINDOW
            if (currentComboPeriod > 0)
                currentComboPeriod -= Time.deltaTime;
            else
            {
                // An expired combo window drops back to the first punch unless a full charge is
                // waiting to be released.
                if (currentCharge != chargeTime)
                    currentMelee = 1;
            }
        }
        else
        {
            currentCooldown -= Time.deltaTime;
        }


    }

    IEnumerator Poll()
    {
        yield return new WaitForEndOfFrame();
        while (true)
        {
            bool targetDetected = false;

            // During a swing Melee refreshes c itself, so the scan is skipped here.
            if (!meleeing)
            {
                //grab enemies within melee range
                c = Physics.OverlapBox
                    (
                    pos + fwd * range * checkBackDistance,
                    new Vector3(radius, verticality, range * checkExtendedRange)
                    * (bloodFury ? 2 : 1) * 0.5f,
                    camT.rotation,
                    mask
                    );
            }

            for (int i = 0; i < c.Length; i++)
            {
                bool targetInVision = false;
                //do a raycast from player to enemy see if there are not objects blocking the way
                RaycastHit hit;

                // Four sample points are tested. A point outside fov, or a linecast that hits
                // nothing, sets the flag false, while a blocked in-view point leaves it unchanged,
                // so later points largely decide the result.
                List<Vector3> points = new List<Vector3> { c[i].bounds.min, c[i].bounds.center, c[i].bounds.max, c[i].transform.position + Vector3.up };
                foreach (Vector3 p in points)
                {
                    // The line runs from the point to the camera; hitting this object or
                    // castCollider means nothing lies in between.
                    if (Physics.Linecast(p, pos, out hit, visionMask))
                    {
                        if (GetAngle(p) <= fov || dashing)
                        {
                            if (hit.transform == transform || hit.transform == null || hit.transform == castCollider){
                                targetInVision = true;
                            }
                        }
                        else
                        {
                            targetInVision = false;
                        }
                    }
                    else
                    {
                        targetInVision = false;
                    }
                }
                // Because && binds tighter than ||, the "collectable" name test applies only to
                // barrels; enemies and power supplies need only the vision flag.
                if (((c[i].CompareTag("Enemy") || c[i].CompareTag("Power Supply")) || c[i].CompareTag("Barrel") && c[i].name.ToLower().Contains("collectable")) && targetInVision)
                {
                    if (targetInVision)
                        targetDetected = true;
                }
            }

            // The setter fires only on a change, so interact is not updated every frame.
            if(targetDetected != detectedEnemy)
                detectedEnemy = targetDetected;

            yield return null;
        }
       
    }


    /// <summary>
    /// Draws the undashed box without the blood fury scale, relative to the main camera.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.matrix = Camera.main.transform.localToWorldMatrix;
        Gizmos.DrawCube(Vector3.forward * range * 0.25f, new Vector3(radius, verticality, range * 0.5f));
    }


    IEnumerator Melee()
    {

        // Holds every transform hit during this swing, so each target takes damage once even
        // though the box is rescanned every frame.
        List<Transform> esList = new List<Transform>();

        PlayerReferences.instance.voiceManager.ResetOneLiner();

        meleeing = true;

        // After the third punch currentMelee is 4, so it wraps here before currentMove is read.
        if (currentMelee > 3)
        {
            currentMelee = 1;
        }
 
        RuntimeManager.PlayOneShot(meleeSound);

        float currentTime = 0;
        float smallestDistance = 999;

        hand.SetActive(true);

        anim.Play(currentMove.animation);

        mov.ChangeExtraPivot(Vector3.down * 2);
        mov.lungePower += currentMove.movementBump;



        // Detecting enemies around player in a cube
        while (currentTime < currentMove.timeToMeleeFor)
        {
            // Waits for the end of each frame, then scans with the same box as Poll.
            yield return new WaitForEndOfFrame();
            c = Physics.OverlapBox
                    (
                    pos + fwd * range * checkBackDistance,
                    new Vector3(radius, verticality, range * checkExtendedRange)
                    * (bloodFury ? 2 : 1) * 0.5f,
                    camT.rotation,
                    mask
                    );


            //get closest one for barrel hit
            for (int i = 0; i < c.Length; i++)
            {
                //floor both to check in 2D
                Vector3 pointerTransform = new Vector3(transform.position.x, 0f, transform.position.z);
                // Heights are zeroed so the distance is horizontal. For example, the player at
                // (0,1,0) and a target at (3,0,4) are 5 apart.
                Vector3 enemyTransform = new Vector3(c[i].transform.position.x, 0f, c[i].transform.position.z);

                float extraAngle = Vector3.Angle(c[i].transform.position + Vector3.one - pos, fwd);
                float distance = Vector3.Distance(pointerTransform, enemyTransform);
                float effRange = fov;
                // smallestDistance is set outside the loop, so over the swing it only shrinks,
                // tracking the nearest in-view collider of any kind.
                if (distance < smallestDistance)
                {
                    if (GetAngle(c[i].transform.position) <= effRange || dashing)
                    {
                        smallestDistance = distance;
                    }
                }
            }

            //process grabbed enemies
            for (int i = 0; i < c.Length; i++)
            {
                RaycastHit hit = new RaycastHit();
                IShootable entity = c[i].GetComponent<IShootable>();
                Vector3 pointerTransform = new Vector3(transform.position.x, 0f, transform.position.z);
                Vector3 enemyTransform = new Vector3(c[i].transform.position.x, 0f, c[i].transform.position.z);

                bool targetInVision = false;
                float distance = Vector3.Distance(pointerTransform, enemyTransform);
                //do a raycast from player to enemy see if there are not objects blocking the way
                List<Vector3> points = new List<Vector3> { c[i].bounds.center, c[i].bounds.max, c[i].bounds.min, c[i].transform.position + Vector3.up };
                for (int j = 0; j < points.Count; j++)
                {
                    // Keeps each sample's height but moves it onto the collider's pivot in x and
                    // z.
                    points[j] = new Vector3(c[i].transform.position.x, points[j].y, c[i].transform.position.z);
                }


                // For each point the flag becomes true, unless the linecast hits, within fov,
                // something other than this object or castCollider; in that case the previous
                // value stays.
                foreach (Vector3 p in points)
                {
                    if (Physics.Linecast(p, camT.position, out hit, visionMask))
                    {
                        // When dashing, points within fov of the backward direction also count as
                        // in view.
                        if (GetAngle(p) <= fov || (dashing && GetAngle(p, -camT.forward) <= fov))
                        {
                            if (hit.transform == transform || hit.transform == castCollider)
                            {
                                targetInVision = true;

                            }
                        }
                        else
                        {
                            targetInVision = true;
                        }
                    }
                    else
                    {
                        targetInVision = true;
                    }
                }
                if (c[i].CompareTag("Enemy") && targetInVision)
                {
                    if (c[i].name != "Gib")
                    {
                        if (c[i].GetComponent<Scientist>())
                        {
                            Scientist e = c[i].GetComponent<Scientist>();
                            // esList stops a scientist taking damage on every frame of the hit
                            // window, as for the enemies below.
                            if (!esList.Contains(e.transform))
                            {
                                // The cast happens before the multiply, and scientists ignore
                                // meleeMultiplier: 75 damage becomes 150 in blood fury.
                                e.DoDamage((int)damage * (bloodFury ? 2 : 1));
                                esList.Add(e.transform);
                                if (e.health - damage < 0)
                                {
                                    gs.Hitmarker(true);

                                }
                                else
                                {
                                    gs.Hitmarker(false);

                                }

                                //Damage enemy sound
                                RuntimeManager.PlayOneShot(enemyHitSound);
                            }
                        }
                        else
                        {
                            EnemyStats e = c[i].GetComponent<EnemyStats>();
                            if (!esList.Contains(e.transform))
                            {
                                // Multipliers apply before the cast: 50 × 1.5 × 2 gives 150.
                                e.DoDamage((int)(damage * e.meleeMultiplier * (bloodFury ? 2 : 1)));
                                esList.Add(e.transform);

                                // The hitmarker's kill flag compares health against the unscaled
                                // move damage.
                                if (e.health - damage < 0)
                                {
                                    gs.Hitmarker(true);
                                }
                                else
                                {
                                    gs.Hitmarker(false);
                                }

                                //Damage enemy sound
                                RuntimeManager.PlayOneShot(enemyHitSound);
                            }
                        }
                    }
                    else
                    {
                        GibParent gib = c[i].GetComponent<GibParent>();

                        // Gibs are keyed by their parent, so several pieces of one body take
                        // damage once per swing.
                        if (!esList.Contains(gib.transform.parent))
                        {
                            esList.Add(gib.transform.parent);
                            gib.DoDamage((int)damage * (bloodFury ? 2 : 1));

                            //Damage gib sound
                            RuntimeManager.PlayOneShot(enemyHitSound);
                        }
                    }
                }
                // Collectable barrels break on any in-view hit. Others break only if they are the
                // nearest in-view collider and within barrelRange.
                if (c[i].transform.CompareTag("Barrel") && targetInVision)
                {
                    if (c[i].name.ToLower().Contains("collectable"))
                    {
                        c[i].transform.GetComponent<Barrel>().Die();
                    }
                    else
                    {
                        if (distance <= smallestDistance)
                        {
                            if (distance <= barrelRange)
                            {
                                c[i].transform.GetComponent<Barrel>().Die();
                            }
                        }
                    }
                }
                else if (entity != null && targetInVision && !esList.Contains(c[i].transform))
                {
                    esList.Add(c[i].transform);
                    // Other shootables take the unscaled move damage, once per swing.
                    entity.Shot((int)damage, transform.position, transform);
                }
            }
            currentTime += Time.deltaTime;
            yield return null;
        }

        //impact some environment
        RaycastHit hit2;
        // The environment probe reaches half the range, times 1.5 in blood fury: range 2 gives 1
        // or 1.5.
        if (Physics.Raycast(pos, fwd, out hit2, range / 2 * (bloodFury ? 1.5f : 1), mask))
        {
            if (!hit2.transform.CompareTag("Enemy") && !hit2.transform.CompareTag("Power Supply") && !hit2.transform.CompareTag("Barrel"))
            {
                // The effect is pulled 0.1 back toward the camera so it does not sit inside the
                // surface.
                impactEffect.transform.position = hit2.point - fwd * 0.1f;

                //Damage wall sound
                RuntimeManager.PlayOneShot(wallHitSound);

                impactEffect.Emit(1);
            }
        }

        hand.SetActive(true);

        //wait for animation end
        while (anim.GetCurrentAnimatorStateInfo(0).normalizedTime < (1 - 0.05f))
        {
            // Waits until layer 0's current state reaches 95% of its normalized time.
            yield return null;
        }

        hand.SetActive(false);

        mov.ChangeExtraPivot(Vector3.zero);

        //finished meleeing
        meleeing = false;

        currentComboPeriod = timeToCombo;
        // Blood fury quarters the cooldown; the third punch's 1.5 becomes 0.375.
        currentCooldown = currentMove.cooldown * (bloodFury ? 0.25f : 1);

        currentCharge = 0;

        // Can reach 4; the next Melee wraps it back to 1.
        currentMelee++;

        // Restores the normal highlight, replacing the full-charge mode 2.
        interact.meleeColorMode = detectedEnemy ? 1 : 0;

    }

    private float GetAngle(Vector3 v)
    {
        return GetAngle(v, Vector3.zero);
    }

    /// <summary>
    /// Returns the angle in degrees between the aim direction and the vector from the camera to v.
    /// A zero newFwd means the camera forward is used.
    /// </summary>
    private float GetAngle(Vector3 v, Vector3 newFwd)
    {
        Vector3 pointerPosition = camT.position;
        Vector3 pointerRotation = camT.forward;

        if(newFwd != Vector3.zero)
        {
            pointerRotation = newFwd;
        }

        return Vector3.Angle(pointerRotation, v - pointerPosition);
    }


    bool _detectedEnemy;
    private bool detectedEnemy
    {
        get
        {
            return _detectedEnemy;
        }
        set
        {
            _detectedEnemy = value;
            interact.meleeDetected = value;
            // While fully charged the colour is left alone, so mode 2 survives detection changes.
            if (currentCharge < chargeTime)
            {
                interact.meleeColorMode = detectedEnemy ? 1 : 0;
            }
        }
    }


    List<Transform> detected;
}
