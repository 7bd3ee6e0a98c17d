/*
 * Moves a first-person player each frame through the CharacterController found via
 * PlayerReferences.instance, which must exist before Start and Update run. Update reads input,
 * eases it into effectiveX/effectiveY, and scales it by walk, air and momentum speed and a
 * bunny-hop bonus. It then adds dash and knockback impulses held in extraPower, applies gravity or
 * ladder climbing, calls Move, and stores the collision flags as the grounded and wall state used
 * on the next frame. DoJump and the Dash coroutine write to the same fields (dir, extraPower,
 * stance, inputInfluence, bunnyHopIncrease) that Update reads. The class also triggers voice lines
 * and FMOD sounds, feeds the Animator, drives gun bob and sway in LateUpdate, and draws a
 * developer overlay in OnGUI.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using FMODUnity;

public class PlayerMovement : MonoBehaviour
{
    /// <summary>
    /// Dashing is set only by the Dash coroutine and is left only when that coroutine finishes;
    /// Update switches between Idle and Walking but never out of Dashing. Sliding is never assigned
    /// in this class.
    /// </summary>
    public enum Stance
    {
        Idle,
        Walking,
        Dashing,
        Sliding
    }

    /// <summary>
    /// When false, Update zeroes horizontal movement and DoJump does nothing; PullTowards sets it
    /// false.
    /// </summary>
    public bool canMove { get; set; } = true;
    /// <summary>
    /// Multiplier applied to base speed while the walk key is held or cinematic movement is on,
    /// through slowSpeedRatio.
    /// </summary>
    public float slowSpeed = 0.5f;
    [Tooltip("Your 'momentum'")]
    public float maxSpeedIncrease = 5f;
    /// <summary>
    /// Growth of currentSpeedIncrease per second per unit of current velocity.
    /// </summary>
    public float maxSpeedIncreasePerSecond = 0.2f;
    [HideInInspector]
    public float timeToPlayIdleClip = 6f;
    [Tooltip("Your default walk speed")]
    public float walkSpeed;
    [Tooltip("Your speed you'll have when you dash")]
    public float dashSpeed;
    [Tooltip("There isn't sliding so this doesn't matter")]
    public float slideSpeed;
    [Tooltip("The speed you'll move at when you're in the air")]
    public float airSpeed;
    public float groundEase;
    public float ladderAscendSpeed = 8f;
    public float ladderSpeedMultiplier = 0.5f;
    public float airDashDecrease = 13f;

    public float groundDashDecrease = 13f;

    [Tooltip("How long your dash will last")]
    public float dashLength;
    [Tooltip("How long your dash cause you to be invincible to enemy damage")]
    public float dashInvincibilityTime;
    public float dashCoolDown = 3f;
    [Tooltip("How much power you'll apply to your jump (Height wise)")]
    public float jumpHeight;
    [Tooltip("How fast you'll be pulled down")]
    public float gravity;
    [Space(12f)]
    [Tooltip("How much you'll constantly be pulled down (This is to prevent from 'bumpy' stairs when walking down")]
    public float antiBumpFactor;
    /// <summary>
    /// Counts seconds spent descending, with negative vertical velocity, while airborne and not
    /// climbing; it drives the falling scream.
    /// </summary>
    private float fallingTime;
    public VoiceLineSO screamVoiceLine;
    public bool playedScream;

    [Tooltip("Only collisions on these layers will be looked for when checking if we're grounded")]
    public LayerMask groundedMask;
    public Transform graphic;
    public Transform graphicPivot;


    [FMODUnity.EventRef]
    public string dashSound;
    [EventRef]
    public string jumpSound;
    [EventRef]
    public string landSound;
    [EventRef]
    public string ladderClimbSound;
    [EventRef]
    public string wallJumpSound;

    [Tooltip("A reference for our gun pivot object")]
    public Transform gunPivot;


    public LayerMask enemyDetectionMask;

    [HideInInspector]
    public float enemySlowDownSpeed = 0.6f;
    /// <summary>
    /// Grounded countdown, in seconds, set to bunnyHopResetTime by DoJump; when it reaches zero on
    /// the ground the bunny-hop chain is reset. Its starting value of 1.5 delays the first reset
    /// after spawn.
    /// </summary>
    private float bunnyHopDecrease = 1.5f;
    /// <summary>
    /// Scales raw axis input: 1 normally, 0.05 during a dash, 0.8 after a wall jump, 0.75 after a
    /// jump with an active bunny-hop bonus; it is restored to 1 on landing while not dashing.
    /// </summary>
    private float inputInfluence = 1f;

    /// <summary>
    /// Impulse in world space from dashes, knockback and wall jumps; Update converts it to local
    /// space, adds it to movement, and decays it toward zero except while dashing.
    /// </summary>
    public Vector3 extraPower;
    public Stance stance;
    public Image dashVignette;
    private float currentSpeedIncrease = 0f;
    
    public float landingBob = 0.25f;
    public float lungeResetSpeed = 7f;
    public float fallingScreamThreshold = 7f;
    public float fallingScreamMinTimeInAir = 0.5f;


    private float idling;
    private float speed;
    /// <summary>
    /// Either slowSpeed or 1, set each frame unless climbing.
    /// </summary>
    private float slowSpeedRatio = 1f;
    private float inputX;
    private float inputY;
    [HideInInspector]
    public float gunY;
    [HideInInspector]
    public float currentDashInvincibility;
    /// <summary>
    /// Bunny-hop speed bonus added to airSpeed while airborne after a jump; it is clamped to
    /// 0..maxBunnyHopPower at the end of each frame but can be briefly negative to mark a broken
    /// chain.
    /// </summary>
    private float bunnyHopIncrease;

    [HideInInspector]
    public Vector3 rawDir {
        get {
            // Raw key axes (each typically -1, 0 or 1) laid on the X/Z plane and doubled.
            return new Vector3(inputXRaw, 0f, inputYRaw) * 2f;
        }
    }


    private bool canWallJump = true;
    /// <summary>
    /// 0.75 for diagonal input, otherwise 1.
    /// </summary>
    private float inputModifier;
    private float currentDashCoolDown;
    private float timeOnGround;
    private float yMovement;
    private float extraGunY;
    private float gruntTime;
    private bool grounded;
    private bool collidingWithWall;
    private bool falling;
    private bool showMovementStats;
    private float bhopInfluence = 1f;
    private float gunVel;
    private float ladderClimbTime;
    private Vector3 extraGunPivot;
    private Vector3 dir;
    private RaycastHit hitGrounded;
    private Animator _anim;
    [HideInInspector]
    public Animator anim {
        get {
            if (_anim == null) {
                // Looked up once on first access and cached.
                _anim = graphic.GetComponent<Animator>();
            }
            return _anim;
        }
    }
    private Vector3 momentum;
    [HideInInspector]
    public float lungePower;
    private bool jumped;
    private float timeSpentInAir;
    /// <summary>
    /// Smoothed forward input that is multiplied by speed; it lags inputY by an ease rate chosen
    /// from grounded and bunny-hop state.
    /// </summary>
    private float effectiveY;
    private float effectiveX;

    private float inputXRaw;
    private float inputYRaw;
    /// <summary>
    /// Jump buffer in seconds: set to jumpBufferRange when jump is pressed in the air, counted down
    /// each frame; a landing while it is above zero triggers an automatic bunny hop.
    /// </summary>
    private float jumpTimer;
    private bool isClimbing;

    [SerializeField]
    private Image dashCoolDownImage;
    [SerializeField]
    private Sprite[] dashBarSprites;
    private int dashBarIndex;
    private float dashDecreaseSpeed = 3f;
    private bool bunnyHopped;
    /// <summary>
    /// Ladder multiplier, applied twice: in the dir.x/dir.z sum and again on the Move vector. It
    /// starts at 0, so the very first Update produces no input-driven horizontal movement.
    /// </summary>
    private float currentLadderSpeed;
    /// <summary>
    /// Target set by PullTowards; cleared once the player is within 0.25 units of it horizontally.
    /// </summary>
    private Transform pullTowardsTransform;
    private CollisionFlags collisionFlags;
    private string debugString = "Debug: ";

    [HideInInspector]
    public bool doBob {
        get {
            return GameManager.gunBob;
        }
    }

    public float weaponSwayResetTime = 20f;

    public float weaponSwayAmount = 0.5f;
    public Vector2 weaponSwayYClamp = new Vector2(-0.5f, 0.01f);
    public Vector2 weaponSwayXClamp = new Vector2(-0.5f, 0.5f);



    [Header("Bunny Hop Settings")]
    [Tooltip("The distance you have to be within the ground to perform a jump (On the Y Axis)")]
    public float jumpBufferRange = 0.5f;

    [Tooltip("How long you have to Idle before resetting your bunny hop power")]
    public float bunnyHopResetTime = 0.5f;

    [Tooltip("How much increase you'll get when you perform a bunny hop")]
    public float bunnyHopIncreasePerJump = 0.5f;

    [Tooltip("When you reach MAX BUNNY HOP POTENTIAL! You'll no longer gain speed from bunny hops")]
    public float maxBunnyHopPower = 10f;
    [Tooltip("How much influence you have over your player when you're not bhopping, the higher the more influence (default was 5, 7)")]
    public Vector2 nonBunnyHopEase = new Vector2(11, 5);
    [Tooltip("How much influence you have over your player when you're bhopping, the higher the more influence (default was 5, 3)")]
    public Vector2 bunnyHopEase = new Vector2(5, 3);

    [Tooltip("The speed your gun will sway")]
    public float bobSpeed = 0.2f;
    [Tooltip("The extra amount your gun's pivot transform will try to obtain when bobbing")]
    public float bobAmount = 0.05f;

    private Vector3 lunge {
        get {
            // Local forward push; Update adds it to dir after the horizontal sum, so it affects
            // only dir.z.
            return Vector3.forward * lungePower;
        }
    }

    private Vector3 horizontalVelocity {
        get {
            // Velocity with its vertical part removed, used for bunny-hop and wall checks.
            return controller.velocity - Vector3.up * controller.velocity.y;
        }
    }

    private PlayerReferences references {
        get {
            return PlayerReferences.instance;
        }
    }
    private CharacterController controller {
        get {
            return references.controller;
        }
    }
    private MouseLook mouseLook {
        get {
            return references.mouseLook;
        }
    }
    private CameraShake camShake {
        get {
            return PlayerReferences.instance.cameraShake;
        }
    }
    private VoiceManager vm
    {
        get
        {
            return PlayerReferences.instance.voiceManager;
        }
    }

    public bool _cMovement;

    public bool cinematicMovement {
        get {
            return _cMovement;
        }
        set {
            _cMovement = value;
            // Turning cinematic movement on disables melee and gun scripts; turning it off
            // re-enables both.
            PlayerReferences.instance.melee.enabled = !value;
            PlayerReferences.instance.gunScript.enabled = !value;
        }
    }

    void Start() {
        // currentDashCoolDown starts above dashCoolDown so the first dash is available
        // immediately, since the dash check needs it strictly greater.
        speed = walkSpeed;
        currentDashCoolDown = dashCoolDown + 1;
        PingLegsVisible();

    }

    public void KillVelocity() {
        // Clears every accumulated velocity source; bunny-hop state and vertical gravity in dir.y
        // are cleared only insofar as dir is zeroed here.
        dir = Vector3.zero;
        momentum = Vector3.zero;
        extraPower = Vector3.zero;
        effectiveX = 0f;
        effectiveY = 0f;
        currentSpeedIncrease = 0f;
    }

    public void KnockBack(Vector3 v) {
        // The vector is scaled down to a fifth, so (10,0,0) adds (2,0,0), which then decays with
        // the other extraPower impulses.
        extraPower += v / 5f;
    }

    void Update() {
        // Nothing moves or counts down while paused or while a tutorial is shown.
        if (GameManager.GAME_STATE == GameManager.GameState.Paused || GameManager.ShowingTutorial) return;

        if (GameManager.IsDev && Input.GetKeyDown(KeyCode.Slash)) {
            showMovementStats = !showMovementStats;
        }

       

        if (currentDashInvincibility > 0) {
            // While invincibility remains, the vignette alpha is 2.5 times the remaining time,
            // capped at 0.35, so it fades out over the last 0.14 seconds.
            currentDashInvincibility -= Time.deltaTime;
            dashVignette.color = new Color(255, 255, 255, Mathf.Clamp(currentDashInvincibility * 2.5f, 0, 0.35f));
        } else {
            if (dashVignette.color.a != 0) {
                dashVignette.color = new Color(255, 255, 255, 0);
            }
        }

        // Maps cooldown progress to a sprite. With dashCoolDown 3 and 4 sprites, a cooldown of 1.5
        // gives 0.5*4-1 = 1; a full cooldown gives 3, the last index; 0 gives -1, clamped to 0.
        dashBarIndex = (int)Mathf.Clamp((currentDashCoolDown / dashCoolDown) * dashBarSprites.Length - 1f, 0, dashBarSprites.Length - 1);
        dashCoolDownImage.sprite = dashBarSprites[dashBarIndex];


        #region Momentum Nonsense
        // An idle line plays after timeToPlayIdleClip seconds of near-zero velocity with no key
        // pressed; resetting to -1.5 makes the next one wait 1.5 seconds longer, so 7.5 seconds
        // with the default of 6.
        if (controller.velocity.magnitude < 0.25f && !Input.anyKeyDown) {
            if (idling < timeToPlayIdleClip) {
                idling += Time.deltaTime;
            } else {
                vm.PlayIdleLine();
                idling = -1.5f;
            }
        } else {
            idling = 0f;
        }

        gruntTime -= Time.deltaTime;

        //default walk speed
        if (!isClimbing) {
            // Holding walk or being in cinematic movement applies slowSpeed and clears momentum;
            // on a ladder slowSpeedRatio keeps whatever value it had.
            if (InputSetup.GetKey(InputSetup.IsKey(InputSetup.WalkKey))||cinematicMovement) {
                slowSpeedRatio = slowSpeed;
                momentum = Vector3.zero;
            } else {
                slowSpeedRatio = 1f;
            }
        }

        if (!isClimbing) {
            // Animation plays at full rate above a speed of 8 and at half rate below it.
            anim.SetFloat("Walk Speed Modifier", Mathf.Abs(controller.velocity.magnitude) > 8 ? 1f: 0.5f);
            anim.SetFloat("Speed", Mathf.Abs(controller.velocity.magnitude) * 2);
            anim.SetFloat("Sideways Speed", effectiveX);
            anim.SetFloat("Forwards Speed", effectiveY);
            anim.SetBool("Grounded", grounded);
        } else {
            anim.SetBool("Grounded", false);
        }
        if (jumpTimer > 0f) {
            jumpTimer -= Time.deltaTime;
        }

        if (lungePower > 0.15f) {
            // Exponential decay at lungeResetSpeed per second, snapped to exactly zero once it
            // falls to 0.15 or below so it does not linger.
            lungePower = Mathf.Lerp(lungePower, 0f, lungeResetSpeed * Time.deltaTime);
        } else {
            if (lungePower != 0f) {
                lungePower = 0f;
            }
        }



        #endregion
        #region Input Movement

        // Diagonal input sums to about 2, so each axis is cut to 0.75 and the combined magnitude
        // is about 1.06 instead of 1.41.
        inputModifier = Mathf.Abs(InputSetup.horAxis) + Mathf.Abs(InputSetup.verAxis) > 1.5f ? 0.75f : 1;
        inputXRaw = InputSetup.HorizontalMovementAxis.rawKey;
        inputYRaw = InputSetup.VerticalMovementAxis.rawKey;

        if (grounded) {
            timeOnGround += Time.deltaTime;
            inputX = InputSetup.horAxis * inputModifier * inputInfluence;
            inputY = InputSetup.verAxis * inputModifier * inputInfluence;

            // While a bunny-hop bonus is active the smoothed input is frozen on the ground, so a
            // quick hop keeps the air direction.
            if (bunnyHopIncrease <= 0) {
                effectiveY = Mathf.Lerp(effectiveY, inputY, groundEase * Time.deltaTime);
                effectiveX = Mathf.Lerp(effectiveX, inputX, groundEase * Time.deltaTime);
            }
        } else {
            timeOnGround = 0;
            inputX = InputSetup.horAxis * inputModifier * inputInfluence;
            inputY = InputSetup.verAxis * inputModifier * inputInfluence;

            // In the air the forward value only eases while a vertical key is held, so releasing
            // it keeps the current forward drift.
            if (inputYRaw != 0) {
                if (bunnyHopIncrease > 0) {
                    effectiveY = Mathf.Lerp(effectiveY, inputY, bunnyHopEase.y * Time.deltaTime);
                } else {
                    effectiveY = Mathf.Lerp(effectiveY, inputY, nonBunnyHopEase.y * Time.deltaTime);
                }
            }

            if (inputXRaw != 0) {
                if (bunnyHopIncrease > 0) {
                    effectiveX = Mathf.Lerp(effectiveX, inputX, bunnyHopEase.x * Time.deltaTime);
                } else {
                    effectiveX = Mathf.Lerp(effectiveX, inputX, nonBunnyHopEase.x * Time.deltaTime);
                }
            } else {
                // Without a horizontal key the sideways value always eases back toward the input
                // at the non-hop rate.
                effectiveX = Mathf.Lerp(effectiveX, inputX, nonBunnyHopEase.x * Time.deltaTime);
            }
        }

        if (inputY != 0 || inputX != 0) {
            if (currentSpeedIncrease < maxSpeedIncrease) {
                // Grows in proportion to real velocity, for example 10 * 0.2 = 2 per second,
                // reaching a cap of 5 in 2.5 seconds; the cap check comes before the add, so it
                // can exceed the cap for one frame before it is set back.
                currentSpeedIncrease += controller.velocity.magnitude * maxSpeedIncreasePerSecond * Time.deltaTime;
            } else {
                currentSpeedIncrease = maxSpeedIncrease;
            }
        } else {
            // With no input the bonus decays exponentially at rate 3.
            currentSpeedIncrease = Mathf.Lerp(currentSpeedIncrease, 0, 3f * Time.deltaTime);
        }




        if (inputX != 0f || inputY != 0f) {
            if (stance != Stance.Dashing) {
                stance = Stance.Walking;
            }
        } else {
            if (stance != Stance.Dashing) {
                stance = Stance.Idle;
            }
        }

        //reset the jump so we don't just keep bhopping as we hold, apparently valorant does this and it's really annoying to get used to.

        if (!InputSetup.GetKey(InputSetup.IsKey(InputSetup.JumpKey)) && grounded) {
            // The jump must be released on the ground before jumped clears, so holding jump does
            // not count as a fresh jump for air speed.
            jumped = false;
        }

        #endregion
        #region Gravity

        if (!grounded) {
            // Slow horizontal movement, or touching a wall with no input, drains the hop bonus at
            // 50 per second, which clears it within a frame or two.
            if (horizontalVelocity.magnitude < 3f || (inputX == 0 && inputY == 0 && collidingWithWall)) {
                bunnyHopIncrease -= Time.deltaTime * 50f;
            }


            // Pure strafing in the air slowly drains the bonus at 2.5 per second.
            if (inputY == 0 && inputX != 0) {
                bunnyHopIncrease -= Time.deltaTime * 2.5f;
                bunnyHopIncrease = Mathf.Clamp(bunnyHopIncrease, 0, maxBunnyHopPower);
            }

            if (!isClimbing) {
                timeSpentInAir += Time.deltaTime;

                if (controller.velocity.y < 0f) {
                    fallingTime += Time.deltaTime;
                } else {
                    fallingTime = 0f;
                }
            } else {
                // Grabbing a ladder mid-fall stops the scream and plays a grunt if the fall lasted
                // more than half a second past the scream threshold.
                if (playedScream) {
                    playedScream = false;
                    vm.StopLine(vm.screamLine);
                    if (fallingTime > fallingScreamMinTimeInAir + 0.5f) {
                        vm.landingGrunt.PlayClip(100);
                    }
                }
                fallingTime = 0f;
            }

            

            // The scream needs enough descending time, no ladder, and nothing within
            // fallingScreamThreshold below on layer mask 1, which covers the first layer only;
            // playedScream makes it play once per fall.
            if (fallingTime > fallingScreamMinTimeInAir && !isClimbing && !Physics.Raycast(transform.position, Vector3.down, fallingScreamThreshold, 1) && !playedScream) {
                playedScream = true;
                vm.screamLine.PlayClip();
            }

            if (!falling) {
                falling = true;
            }

            // Air speed with the hop bonus applies only after a real jump, so walking off a ledge
            // keeps the previous speed.
            if (stance != Stance.Dashing) {
                if (jumped) {
                    speed = airSpeed + bunnyHopIncrease;
                }
            }


            // Pressing jump in the air, or holding it when the holdToBhop assist is on, arms the
            // landing buffer.
            if (InputSetup.GetKeyDown(InputSetup.IsKey(InputSetup.JumpKey)) || (GameManager.AssistOptions.holdToBhop && InputSetup.GetKey(InputSetup.IsKey(InputSetup.JumpKey)))) {
                jumpTimer = jumpBufferRange;
            }

            dir.y -= gravity * Time.deltaTime;
        } else {
            // A small constant downward push keeps the controller touching slopes and stairs so
            // the Below collision flag stays set.
            dir.y = -antiBumpFactor;

            if (falling) {
                // A buffered jump fires on the landing frame and counts as a bunny hop.
                if (jumpTimer > 0f) {
                    bunnyHopped = true;
                    DoJump();

                    if (timeSpentInAir > 0.25f) {
                        RuntimeManager.PlayOneShot(landSound);
                        extraGunY = -landingBob;
                        camShake.Jolt(timeSpentInAir, controller.velocity.y);
                    }
                }



                falling = false;
                // Landing effects need at least 0.25 seconds of air time, and a grunt needs more
                // than 1.25 seconds; the jolt is scaled by air time and vertical velocity.
                if (timeSpentInAir > 0.25f) {
                    if (timeSpentInAir > 1.25f) {
                        vm.landingGrunt.PlayClip();
                    }
                    RuntimeManager.PlayOneShot(landSound);
                    extraGunY = -landingBob;
                    camShake.Jolt(timeSpentInAir, controller.velocity.y);
                }
            }

            timeSpentInAir = 0f;
            fallingTime = 0f;

            // A scream still playing on touchdown is cut off and replaced with a landing grunt.
            if (playedScream) {
                playedScream = false;
                vm.StopLine(vm.screamLine);
                vm.landingGrunt.PlayClip(100);
            }

            if (stance != Stance.Dashing) {
                inputInfluence = 1;
                canWallJump = true;
            }



            // Once the grounded countdown runs out, the chain resets: the bonus goes to minus one
            // step, so a jump this frame is not a hop, and the clamp below raises it to 0.
            if (bunnyHopDecrease <= 0f) {
                bunnyHopDecrease = 0f;
                bunnyHopIncrease = -bunnyHopIncreasePerJump;
                bhopInfluence = 1f;
            } else {
                bunnyHopDecrease -= Time.deltaTime;
            }


            if (InputSetup.GetKeyDown(InputSetup.IsKey(InputSetup.JumpKey))) {
                // A ground jump counts as a bunny hop only while the chain is still active.
                bunnyHopped = bunnyHopIncrease > 0f;
                DoJump();
            }

            bunnyHopIncrease = Mathf.Clamp(bunnyHopIncrease, 0, maxBunnyHopPower);

            if (stance != Stance.Dashing) {
                // Ground speed is always walkSpeed outside a dash; air speed is set separately
                // while airborne.
                speed = walkSpeed;
            }
            
        }
        #endregion

        // Dash and knockback impulses decay at the ground rate when there is no hop bonus,
        // otherwise at the air rate.
        dashDecreaseSpeed = (bunnyHopIncrease <= 0) ? groundDashDecrease : airDashDecrease;

        if (stance != Stance.Dashing) {
            // During a dash extraPower is held at full strength; afterwards it decays
            // exponentially.
            extraPower = Vector3.Lerp(extraPower, Vector3.zero, dashDecreaseSpeed * Time.deltaTime);
        }

        // 1 normally, or enemySlowDownSpeed while dashing near an enemy.
        float dirMod = DetectionSphere();


        //Overall Movement

        dir.x = effectiveX * ((speed * slowSpeedRatio) + currentSpeedIncrease) * dirMod * currentLadderSpeed + transform.InverseTransformDirection(extraPower).x;
        // Example: effective 1, speed 10, slowSpeedRatio 1, bonus 2, dirMod 1, ladder 1 gives 12,
        // plus extraPower in local space. Both axes use the same formula, so scaling must change
        // in both lines together.
        dir.z = effectiveY * ((speed * slowSpeedRatio) + currentSpeedIncrease) * dirMod * currentLadderSpeed + transform.InverseTransformDirection(extraPower).z;
        dir += lunge;

        // On a ladder vertical movement comes only from the ascend and descend keys, gravity is
        // ignored, and a climb sound plays at most every 0.35 seconds.
        if (isClimbing) {
            dir.y = 0f;
            if (InputSetup.GetKey(InputSetup.IsKey(InputSetup.LadderAscendKey))) {
                ladderClimbTime -= Time.deltaTime;
                if (ladderClimbTime < 0f) {
                    ladderClimbTime = 0.35f;
                    RuntimeManager.PlayOneShot(ladderClimbSound);
                }
                dir.y = ladderAscendSpeed;
            } else if (InputSetup.GetKey(InputSetup.IsKey(InputSetup.LadderDescendKey))) {
                ladderClimbTime -= Time.deltaTime;
                if (ladderClimbTime < 0f) {
                    ladderClimbTime = 0.35f;
                    RuntimeManager.PlayOneShot(ladderClimbSound);
                }
                // Descending is 4 units per second faster than ascending.
                dir.y = -(ladderAscendSpeed + 4f);
            } else {
                dir.y = 0f;
            }
            if (inputX == 0) {
                dir.x = 0f;
            }

            if (inputY == 0) {
                dir.z = 0f;
            }


            // Set after dir is computed, so the first ladder frame still uses 1; with the default
            // 0.5 the double application gives 0.25 for horizontal input and 0.5 for vertical
            // climbing.
            currentLadderSpeed = ladderSpeedMultiplier;

            // Dash and knockback impulses and momentum are discarded every frame on a ladder.
            extraPower = Vector3.zero;
            momentum = Vector3.zero;
        } else {
            currentLadderSpeed = 1f;
        }
        if (!canMove) {
            dir.x = 0f;
            dir.z = 0f;

            // While movement is locked, the player is pulled toward the target at a rate of 7 per
            // second until within 0.25 units horizontally; the lerp moves all three axes.
            if (pullTowardsTransform) {
                if (Vector3.Distance(pullTowardsTransform.position.ZeroY(), transform.position.ZeroY()) > 0.25f) {
                    transform.position = Vector3.Lerp(transform.position, pullTowardsTransform.position, 7f * Time.deltaTime);
                } else {
                    pullTowardsTransform = null;
                }
            }
        }



        // Halves horizontal speed while CheckSlowMovement reports a SlowInside volume.
        dir.x *= slowModifier;
        dir.z *= slowModifier;
        // dir is in local space and converted to world space; the resulting flags become grounded
        // and collidingWithWall for the rest of this frame and the next Update.
        collisionFlags = controller.Move((transform.TransformDirection(dir) * currentLadderSpeed) * Time.deltaTime);
        grounded = (collisionFlags & CollisionFlags.Below) != 0;
        collidingWithWall = (collisionFlags & CollisionFlags.Sides) != 0;

        // Casts a short line, 3% of the world movement vector, along the horizontal direction of
        // travel; if it hits while no key is held, leftover drift is zeroed so the player does not
        // keep pressing into the obstacle, except on the ground after the hop chain has ended.
        if (Physics.Linecast(transform.position, transform.position + new Vector3(transform.TransformDirection(dir).x, 0f, transform.TransformDirection(dir).z) * 0.03f, out RaycastHit hitSides, groundedMask)) {
            if (inputYRaw == 0f && inputXRaw == 0f) {
                if (!(grounded && bunnyHopDecrease <= 0)) {
                    effectiveY = 0f;
                    effectiveX = 0f;
                }
            }
        }

        

        // The body yaw follows the camera only with key input, or after more than 0.1 seconds
        // grounded with the hop chain over, so an airborne player without input keeps the heading
        // it had.
        if ((inputYRaw != 0 || inputXRaw != 0) || (grounded && bunnyHopDecrease <= 0 && timeOnGround > 0.1f)) {
            transform.rotation = Quaternion.Euler(0, mouseLook.yRotation, 0);
            
        }

        // The visible graphic always follows camera yaw, even when the body heading is locked.
        graphicPivot.rotation = Quaternion.Euler(0, mouseLook.yRotation, 0f);
        #region Dash

        // A dash needs a fresh key press, no dash in progress, a finished cooldown, a velocity
        // above 3, a held movement key and no cinematic movement.
        if (InputSetup.GetKeyDown(InputSetup.IsKey(InputSetup.DashKey)) && stance != Stance.Dashing && currentDashCoolDown > dashCoolDown) {
            if (controller.velocity.magnitude > 3f && ((inputXRaw != 0) || (inputYRaw != 0)) && !cinematicMovement) {
                StartCoroutine(Dash());
            }
        }

        if (currentDashCoolDown < dashCoolDown) {
            // The cooldown counter stops advancing once it reaches dashCoolDown.
            currentDashCoolDown += Time.deltaTime;
        }

        // A landing sets extraGunY to -landingBob, and this springs it back toward gunY in about
        // 0.1 seconds.
        extraGunY = Mathf.SmoothDamp(extraGunY, gunY, ref gunVel, 0.1f);
        bunnyHopIncrease = Mathf.Clamp(bunnyHopIncrease, 0, maxBunnyHopPower);

        #endregion
    }

    private Vector3 camPosition {
        get {
            return PlayerReferences.instance.CameraPosition;
        }
    }

    private Vector3 camForward {
        get {
            return PlayerReferences.instance.CameraForward;
        }
    }

    Door inspectingDoor;
    GenericSerializationClass inspectingGeneric;

    RaycastHit checkHit;

    private void OnGUI() {
        GUIStyle textStyle = new GUIStyle();
        textStyle.alignment = TextAnchor.UpperRight;
        if (showMovementStats) {
            // In the developer overlay, Tab raycasts from the camera and rebuilds debugString with
            // the hit object's Door and saved-attribute data; the text stays on screen until the
            // next Tab hit.
            if (Input.GetKeyDown(KeyCode.Tab)) {
                if (Physics.Raycast(camPosition, camForward, out checkHit)) {
                    checkHit.transform.TryGetComponent(out inspectingGeneric);
                    checkHit.transform.TryGetComponent(out inspectingDoor);
                    debugString = "Info For Object: " + checkHit.transform.name + "\n";

                    if (inspectingDoor != null) {
                        debugString +="\nDoor Info:" + "\nOpen: " + inspectingDoor?.open + "\nDoor Open Position: " + inspectingDoor.openPosition.ToStringLong() + "\nDoor Closed Position: " + inspectingDoor.closedPosition.ToStringLong() + "\n" ;
                    }

                    if (inspectingGeneric) {
                        debugString += "\nSaved Information:";
                        for (int i = 0; i < inspectingGeneric.genericAttributes.specialSerialization.Count; i++) {
                            debugString += "\nSaved Attribute " + i + ": " + inspectingGeneric.genericAttributes.specialSerialization[i];
                        }

                        for (int i = 0; i < inspectingGeneric.genericAttributes.specialSerializationStrings.Count; i++) {
                            debugString +=  "\nOther Saved Attributes " + i + ": " + inspectingGeneric.genericAttributes.specialSerializationStrings[i];
                        }

                    }
              
                }
            }
            GUI.Label(new Rect(20, 10, Screen.width, Screen.height), debugString, textStyle);
            GUI.Label(new Rect(0, 0, Screen.width, Screen.height), "Velocity: " + controller.velocity + "\nWalk Speed: " + walkSpeed + "\nSpeed: " + speed + "\nSlow Speed Ratio: " + slowSpeedRatio + "\nInput X + Y: " + inputX + ", " + inputY + "\nEffective X + Y " + effectiveX + ", " + effectiveY + " \nSpeed Increase: " + currentSpeedIncrease + " \nBHOP Increase: " + bunnyHopIncrease + "\n\nRaw Vertical Axis: " + InputSetup.VerticalMovementAxis.rawKey + "\nMovement Vertical Axis: " + InputSetup.VerticalMovementAxis.axisPosition + "\nUnity Vertical Axis: " + Input.GetAxis("Vertical") + "\n\nRaw Horizontal Axis: " + InputSetup.HorizontalMovementAxis.rawKey + "\nMovement Horizontal Axis: " + InputSetup.HorizontalMovementAxis.axisPosition + "\nUnity Horizontal Axis: " + Input.GetAxis("Horizontal") + "\nTotal Skullies: " + GameManager.totalCollectedSkullies + "\nHas Ammo in a weapon: " + PlayerReferences.instance.inventory.hasAmmoInOneWeapon + "\nFall Time: " + fallingTime + "\nPlayed Scream: " + playedScream, textStyle);
        }
    }

    private float DetectionSphere() {
        if (stance != Stance.Dashing) {
            return 1f;
        }

        // Checks a 2-unit sphere around the position expected next frame for any collider on
        // enemyDetectionMask.
        Collider[] cols = Physics.OverlapSphere(transform.position + transform.TransformDirection(dir) * Time.deltaTime, 2f, enemyDetectionMask);

        if (cols.Length == 0) {
            return 1f;
        }
        return enemySlowDownSpeed;
    }

    void OnTriggerEnter(Collider other) {
        // Climbing lasts from entering to leaving any trigger tagged Ladder.
        if (other.CompareTag("Ladder")) {
            isClimbing = true;
        }
    }

    void OnTriggerExit(Collider other) {
        if (other.CompareTag("Ladder")) {
            isClimbing = false;
            // Clearing forward input and impulses on exit stops the player from being thrown off
            // the top of the ladder.
            effectiveY = 0f;
            extraPower = Vector3.zero;
        }
    }


    public void PullTowards(Transform t) {
        // Movement stays locked after the pull ends; something else has to set canMove back to
        // true.
        canMove = false;
        pullTowardsTransform = t;
    }


    void LateUpdate() {
        // The gun pivot rests at (0, -1.05, 0.5) plus the landing dip when bob is on, or plus gunY
        // directly when it is off, then adds bob, sway and the extra pivot offset.
        Vector3 extra = new Vector3(0, -1.05f + (doBob ? extraGunY : gunY), 0.5f) + GunBob() + GunSway();

        // Eased at a rate of 5 per second instead of snapped, so every offset change is smoothed.
        gunPivot.localPosition = Vector3.Lerp(gunPivot.localPosition, extra + extraGunPivot, 5f * Time.deltaTime);
    }

    void FixedUpdate() {
        if (controller.velocity.magnitude > 1) {
            // Any real movement, above a speed of 1, resets the voice manager's one-liner state.
            PlayerReferences.instance.voiceManager.ResetOneLiner();
        }
        CheckSlowMovement();


    }

    public void ChangeExtraPivot(Vector3 pivot) {
        extraGunPivot = pivot;
    }

    void OnControllerColliderHit(ControllerColliderHit hit) {
        CheckSlowMovement();
    }

    public bool checkSlow = false;
    /// <summary>
    /// Runs only after checkSlow has been set; it keeps checking each physics step and collision
    /// until no SlowInside collider remains, then restores full speed and stops.
    /// </summary>
    void CheckSlowMovement() {
        if (!checkSlow) {
            return;
        }

        bool reset = true;
        // The capsule spans the middle half of the controller height, from a quarter below to a
        // quarter above centre, minus 0.1 at each end, at 95% of the radius, on layer mask 1 with
        // triggers included.
        Vector3 point0 = transform.position - Vector3.up * (controller.height / 4 - 0.1f);
        Vector3 point1 = transform.position + Vector3.up * (controller.height / 4 - 0.1f);

        foreach (var c in Physics.OverlapCapsule(point0, point1, controller.radius * 0.95f, 1, QueryTriggerInteraction.Collide)) {
            if (c.GetComponent<SlowInside>()) {
                reset = false;
            }
        }

        if (reset) {
            slowModifier = 1f;
            checkSlow = false;
        } else {
            slowModifier = 0.5f;
        }
    }

    public float slowModifier = 1f;

    void DoJump() {
        // Jumps are ignored while movement is locked or cinematic movement is on.
        if (!canMove || cinematicMovement) {
            return;
        }

        if (grounded) {
            // jumped is set only when grounded, so air speed with the hop bonus applies after real
            // jumps.
            jumped = true;
        }
        vm.bhopping.PlayClip();

        RuntimeManager.PlayOneShot(jumpSound);

        // Jump strength drops to 75% while slowed.
        dir.y = jumpHeight * (slowModifier == 1f ? 1f : 0.75f);

        dir.x = inputX * speed;
        dir.z = inputY * speed;

        // After a jump with an active bonus, input control is reduced to 75% until the next
        // landing.
        if(bunnyHopIncrease > 0) {
            inputInfluence = 0.75f;
        }

        // Jumping from a standstill restarts the chain at minus one step, which the clamp turns
        // into 0.
        if (horizontalVelocity.magnitude == 0) {
            bunnyHopDecrease = bunnyHopResetTime;
            bunnyHopIncrease = -bunnyHopIncreasePerJump;
            bhopInfluence = 1f;
            return;
        }

        // Each hop above a horizontal speed of 1.5 adds one step and restarts the grounded
        // countdown. With 0.5 per step and a cap of 10, the bonus peaks after 20 chained hops.
        // Between 0 and 1.5 the chain is left as it was.
        if (horizontalVelocity.magnitude > 1.5f && bunnyHopped) {
            bunnyHopDecrease = bunnyHopResetTime;
            bunnyHopIncrease += bunnyHopIncreasePerJump;
            if (bunnyHopIncrease > 0) {
                bhopInfluence -= 0.1f;
            }
            bhopInfluence = Mathf.Clamp(bhopInfluence, 0.25f, 1f);
        }
    }

    IEnumerator Dash() {
        PlayerReferences.instance.stats.StopBleed();
        // Invincibility lasts dashInvincibilityTime, plus the assist option's extra time when
        // longer dash frames are enabled.
        currentDashInvincibility = dashInvincibilityTime + (GameManager.AssistOptions.longerDashIFrames ? GameManager.instance.assistOptionValuesSO.extraDashIFrameTime : 0);

  
        stance = Stance.Dashing;
        // Input is cut to 5% so the dash impulse controls direction.
        inputInfluence = 0.05f;

        // Raw keys give the direction; for example forward only with dashSpeed 4 gives 20 units
        // forward in world space, held constant until dashLength elapses.
        extraPower = transform.TransformDirection(new Vector3(inputXRaw * dashSpeed, 0, inputYRaw * dashSpeed)) * 5;
        RuntimeManager.PlayOneShot(dashSound);
        yield return new WaitForSeconds(dashLength);

        speed = walkSpeed;

        inputInfluence = 1f;
        if (inputX != 0 || inputY != 0) {
            stance = Stance.Walking;
        } else {
            stance = Stance.Idle;
        }
        // The cooldown starts counting from the end of the dash, not its start.
        currentDashCoolDown = 0;
    }

    public void PingLegsVisible() {
        // The legs sprite follows the global legsVisible setting; call again after that setting
        // changes.
        graphic.GetComponent<SpriteRenderer>().enabled = GeneralSettings.globalSettings.legsVisible;
    }

    IEnumerator WallJump(Vector3 direction) {
        // Only one wall jump per ground contact; landing resets canWallJump.
        if (!canWallJump) {
            yield break;
        }

        RuntimeManager.PlayOneShot(wallJumpSound);
       
        // The push grows with the hop bonus, so a bonus of 2 gives 12 units along direction.
        extraPower = direction * (10f + bunnyHopIncrease);
        inputInfluence = 0.8f;

        dir.y = jumpHeight;
        // Sets the dash cooldown counter to 1, and to 0 when the coroutine ends a second later.
        currentDashCoolDown = 1f;

        canWallJump = false;
        yield return new WaitForSeconds(1f);

        inputInfluence = 1f;
        if (inputX != 0 || inputY != 0) {
            stance = Stance.Walking;
        } else {
            stance = Stance.Idle;
        }
        currentDashCoolDown = 0f;
    }

    float headBobStepCounter;
    private float timer = 0.0f;

    private Vector3 controllerLastPos;

    public Vector3 GunBob() {
        if (!canMove) {
            return Vector3.zero;
        }

        if (controller && doBob) {
            Vector3 horVelocity = new Vector3(Mathf.Abs(controller.velocity.x), 0, Mathf.Abs(controller.velocity.z));
            float distance = Vector3.Distance(controllerLastPos, controller.transform.position);
            // Bob advances only on the ground with a horizontal speed above 1.5 and at least 0.05
            // units moved since the last sample; controllerLastPos updates only then, so short
            // per-frame moves add up until they pass the threshold.
            if (controller.isGrounded && distance > 0.05f && horVelocity.magnitude > 1.5f) {
                float controllerVelocity = controller.velocity.magnitude * bobSpeed;
                headBobStepCounter += distance * controllerVelocity;
                controllerLastPos = controller.transform.position;
                // Horizontal sine at one frequency and vertical cosine at double that frequency
                // trace a figure-eight, with twice bobAmount side to side and bobAmount
                // vertically.
                return new Vector3(Mathf.Sin(headBobStepCounter) * (bobAmount * 2f), -Mathf.Cos(headBobStepCounter * 2) * bobAmount, 0f);
            }

            return Vector3.zero;
          } else {
            return Vector3.zero;
           }
    }

    float xRotation;
    float yRotation;

    float currentXRotation;
    float currentYRotation;

    float xRotationV;
    float yRotationV;
    Vector3 targetSway;
    Vector3 swayVel;
    Vector3 sway = Vector3.zero;

    public Vector3 GunSway() {
       
        if (!GameManager.gunSway || !canMove) {
            return Vector3.zero;
        }

            xRotation = -Input.GetAxis("Mouse X") * mouseLook.sensitivity;
            yRotation = -Input.GetAxis("Mouse Y") * mouseLook.sensitivity;
        // Mouse motion pushes the gun the opposite way at 1% of the scaled delta; during a dash
        // the sideways raw key also leans it.
        targetSway.x = (xRotation * 0.01f) - (stance == Stance.Dashing ? inputXRaw : 0);
        targetSway.y = yRotation * 0.01f;
        sway = Vector3.Lerp(sway, targetSway, weaponSwayAmount * Time.deltaTime);

        // The default Y clamp allows sway down to -0.5 but only 0.01 upward.
        sway.x = Mathf.Clamp(sway.x, weaponSwayXClamp.x, weaponSwayXClamp.y);
        sway.y = Mathf.Clamp(sway.y, weaponSwayYClamp.x, weaponSwayYClamp.y);

        return sway;
    }
}
