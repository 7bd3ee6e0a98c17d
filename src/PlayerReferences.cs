/*
 * Gathers the player's scripts, camera and scene objects once at startup and exposes them through
 * read-only properties and a static instance, so other objects can reach them without their own
 * lookups. Each frame it also runs down a shared static timer, inputBufferFromMenu, until it drops
 * below zero.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.UI;

// References most player components for easy lookup by other objects
public class PlayerReferences : MonoBehaviour
{
    // Assets that rely on references
    public Collider waterPlayer;

    // UI references
    [Header("UI References")]
    public Image powerupNotificationImage;
    public Image secretNotificationImage;
    public UIEffects armorTextEffects;
    public UIEffects healthTextEffects;
    public UIEffects skullyTextEffects;
    public RawImage bossRenderTexture;

    // Misc stuff
    [Header("Other References")]
    public Camera UICamera;
    public GameObject gameCanvas;

    // Scripts
    public CharacterController controller { get; private set; }
    public PlayerMovement movement { get; private set; }
    public PlayerMelee melee { get; private set; }
    public PlayerStats stats { get; private set; }
    public GunScript gunScript { get; private set; }
    public Inventory inventory { get; private set; }
    public PlayerInteract interact { get; private set; }
    public CollectableHandler collectableHandler { get; private set; }
    public PlayerSaveBeaconSpawn playerSaveBeaconSpawn { get; private set; }
    public WatcherScareScript watcherScareScript { get; private set; }
    public PickupNotificationScript notificationScript { get; private set; }
    public ObjectiveController objectiveController { get; private set; }
    public EndGameManager endGameManager { get; private set; }
    public LevelStats levelStats { get; private set; }
    public MouseLook mouseLook { get; private set; }
    public CameraShake cameraShake { get; private set; }
    public VoiceManager voiceManager { get; private set; }

    // Components
    public Camera playerCamera { get; private set; }
    public Transform playerTransform { get; private set; }
    public GameObject playerGameObject { get; private set; }

    // Member variables
    public Vector3 PlayerPosition { get { return cameraTransform.position; } }
    public Vector3 PlayerForward { get { return cameraTransform.forward; } }
    public Vector3 PlayerVelocity { get { return controller.velocity; } }

    // Camera specific
    public Transform cameraTransform { get; private set; }
    public Vector3 CameraPosition { get { return cameraTransform.position; } }
    public Vector3 CameraForward { get { return cameraTransform.forward; } }
    public Quaternion CameraRotation { get { return cameraTransform.rotation; } }

    /// <summary>
    /// The lookups run only once, because the block is skipped when playerTransform is already set.
    /// Camera.main is the camera tagged MainCamera, so cameraShake and mouseLook are read from that
    /// camera's object and not from the player.
    /// </summary>
    public void Awake()
    {
        // Get all the components when the  game starts up
        if (!playerTransform)
        {
            playerTransform = this.transform;
            playerGameObject = this.gameObject;
            cameraTransform = Camera.main.transform;
            playerCamera = Camera.main;

            // Searched across the whole scene rather than on the player object.
            levelStats = FindObjectOfType<LevelStats>();

            controller = GetComponent<CharacterController>();
            movement = GetComponent<PlayerMovement>();
            melee = GetComponent<PlayerMelee>();
            stats = GetComponent<PlayerStats>();
            gunScript = GetComponent<GunScript>();
            inventory = GetComponent<Inventory>();
            interact = GetComponent<PlayerInteract>();
            voiceManager = GetComponent<VoiceManager>();
            // GetComponentInChildren also checks this object itself before its children.
            endGameManager = GetComponentInChildren<EndGameManager>();
            collectableHandler = GetComponent<CollectableHandler>();
            objectiveController = GetComponent<ObjectiveController>();
            playerSaveBeaconSpawn = GetComponent<PlayerSaveBeaconSpawn>();
            watcherScareScript = GetComponent<WatcherScareScript>();
            notificationScript = GetComponent<PickupNotificationScript>();
            cameraShake = cameraTransform.GetComponent<CameraShake>();
            mouseLook = cameraTransform.GetComponent<MouseLook>();

            // Set last, so instance points here only after every field above is filled.
            instance = this;
        }
    }

    private void Update()
    {
        // Counts down only while the value is zero or above, and once negative it stays there
        // until something assigns it again. Starting at 0.1 at 60 frames per second (about 0.0167
        // per frame), it goes negative after six or seven frames.
        if (inputBufferFromMenu < 0)
            return;

        inputBufferFromMenu -= Time.deltaTime;
    }

    public static PlayerReferences instance;

    /// <summary>
    /// Static, so all instances share one value, which starts at 0.1 seconds.
    /// </summary>
    public static float inputBufferFromMenu = .1f;
}
