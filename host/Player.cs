/*
 * Builds the player for a level scene at a given position and facing, then fills every component's
 * inspector fields with fixed numbers, named sound events and blank art. Build works top to
 * bottom: it adds all components to the root first, then creates the child objects (camera, gun
 * pivot, hand, legs, HUD canvas, death body) and wires them in one section per component. Later
 * sections read what earlier ones made. Stats takes its texts from the references' text effects,
 * the inventory reuses the gun's ammo count, the voice manager reuses movement's scream line, and
 * the end-of-level manager looks the components up by type on the root.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player every level scene holds: the Player-tagged object with PlayerReferences and the
/// components its scripts look up on it, the first-person camera with MouseLook and CameraShake,
/// the gun pivot with the hand and gun, the legs, the death camera, the end-of-level manager and
/// the HUD, with the inspector values a player needs and blank art.
/// </summary>
public static class Player
{
    /// <summary>
    /// Layer 9, named "Player" by Build. The masks below use 1 &lt;&lt; Layer (512) to exclude the
    /// player from, or include it in, raycasts.
    /// </summary>
    public const int Layer = 9;

    /// <summary>
    /// Returns the root object. yRotation is passed only to MouseLook; the root transform itself is
    /// left unrotated.
    /// </summary>
    public static GameObject Build(Vector3 position, float yRotation = 0)
    {
        // This runs on every Build, so the name is set before any object is placed on layer 9.
        LayerMask.SetLayerName(Layer, "Player");
        // The "Player" tag is what Pickups.PlayerHand finds with FindWithTag when a Blood Fury
        // powerup is built.
        var player = new GameObject("Player") { tag = "Player", layer = Layer };
        player.transform.position = position;
        // A 2-high, 0.5-radius capsule with its default centre, so it reaches 1 below and 1 above
        // the root's position.
        var cc = player.AddComponent<CharacterController>();
        cc.height = 2f;
        cc.radius = 0.5f;
        var refs = player.AddComponent<PlayerReferences>();
        var movement = player.AddComponent<PlayerMovement>();
        var melee = player.AddComponent<PlayerMelee>();
        var stats = player.AddComponent<PlayerStats>();
        var gun = player.AddComponent<GunScript>();
        var inventory = player.AddComponent<Inventory>();
        var interact = player.AddComponent<PlayerInteract>();
        var voice = player.AddComponent<VoiceManager>();
        var collectables = player.AddComponent<CollectableHandler>();
        var objectives = player.AddComponent<ObjectiveController>();
        var beacons = player.AddComponent<PlayerSaveBeaconSpawn>();
        var watcher = player.AddComponent<WatcherScareScript>();
        var notifications = player.AddComponent<PickupNotificationScript>();
        player.AddComponent<Animator>();
        // Kinematic and without gravity, so the physics engine neither pushes nor pulls the root.
        var body = player.AddComponent<Rigidbody>();
        body.isKinematic = true;
        body.useGravity = false;

        // The first-person camera at eye height.
        var cameraObject = Level.Child("Main Camera", player.transform, new Vector3(0, 0.8f, 0));
        // With the MainCamera tag, Camera.main returns this camera.
        cameraObject.tag = "MainCamera";
        // Field of view 100, the same value given to the death camera below.
        cameraObject.AddComponent<Camera>().fieldOfView = 100;
        var look = cameraObject.AddComponent<MouseLook>();
        // The starting facing in degrees, held by the look script rather than the transform.
        look.yRotation = yRotation;
        var shake = cameraObject.AddComponent<CameraShake>();
        shake.shakeAmount = 0.2f;
        shake.decreaseFactor = 1f;
        shake.landingJolt = 0.2f;
        shake.landJoltRecovery = 5f;
        shake.landJoltExtraDistanceCap = 0.5f;
        shake.lerpSpeed = 10f;

        // Under the camera, so the gun turns with the view: 1.05 below and 0.5 ahead of the eye
        // point.
        var gunPivot = Level.Child("Gun Pivot", cameraObject.transform, new Vector3(0, -1.05f, 0.5f));
        var hand = Level.Child("Hand", gunPivot.transform, Vector3.zero);
        hand.AddComponent<SpriteRenderer>();
        hand.AddComponent<Animator>();
        var gunSprite = Level.Child("Gun", gunPivot.transform, Vector3.zero).AddComponent<SpriteRenderer>();
        // The muzzle sits 0.3 up and 0.5 forward of the gun sprite and moves with it.
        var bulletSpawn = Level.Child("Bullet Spawn", gunSprite.transform, new Vector3(0, 0.3f, 0.5f)).transform;

        // At the root's origin. The legs sit 0.6 below it, inside the capsule's lower half.
        var graphicPivot = Level.Child("Graphic Pivot", player.transform, Vector3.zero);
        var legs = Level.Child("Legs", graphicPivot.transform, new Vector3(0, -0.6f, 0));
        legs.AddComponent<SpriteRenderer>();
        legs.AddComponent<Animator>();

        // The HUD canvas is a child of the player, so every HUD object made below moves and dies
        // with it.
        var canvas = Ui.Canvas("Player Canvas", player.transform);
        var hud = canvas.transform;
        refs.gameCanvas = canvas.gameObject;
        refs.UICamera = Level.Child("UI Camera", player.transform, Vector3.zero).AddComponent<Camera>();
        // This runs after gameCanvas and UICamera are assigned, with the same hud transform used
        // throughout Build.
        Ui.Fill(refs, hud);
        refs.waterPlayer = Level.Child("Water Check", player.transform, Vector3.zero).AddComponent<SphereCollider>();
        refs.waterPlayer.isTrigger = true;
        refs.waterPlayer.gameObject.layer = Layer; // explosions' line of sight to the player passes it
        // Each field is assigned inside the array initializer, so the references, the stats
        // section and this loop all hold the same three UIEffects components, each left enabled.
        foreach (var effects in new[] { refs.armorTextEffects = Ui.Text("Armor", hud).gameObject.AddComponent<UIEffects>(), refs.healthTextEffects = Ui.Text("Health", hud).gameObject.AddComponent<UIEffects>(), refs.skullyTextEffects = Ui.Text("Skullies", hud).gameObject.AddComponent<UIEffects>() })
            effects.enabled = true;

        // Moving and looking.
        movement.graphic = legs.transform;
        // Movement drives three separate transforms: the legs graphic, the pivot above it, and the
        // gun pivot under the camera.
        movement.graphicPivot = graphicPivot.transform;
        movement.gunPivot = gunPivot.transform;
        movement.walkSpeed = 10f;
        movement.airSpeed = 10f;
        movement.dashSpeed = 6f;
        movement.slideSpeed = 12f;
        movement.slowSpeed = 0.5f;
        movement.groundEase = 10f;
        movement.maxSpeedIncrease = 3f;
        movement.maxSpeedIncreasePerSecond = 0.1f;
        movement.jumpHeight = 8f;
        movement.gravity = 25f;
        movement.antiBumpFactor = 0.75f;
        movement.dashLength = 0.2f;
        movement.dashInvincibilityTime = 0.3f;
        movement.dashCoolDown = 1f;
        movement.ladderAscendSpeed = 6f;
        movement.ladderSpeedMultiplier = 0.5f;
        movement.airDashDecrease = 3f;
        movement.groundDashDecrease = 8f;
        movement.enemySlowDownSpeed = 0.5f;
        movement.landingBob = 0.2f;
        movement.lungeResetSpeed = 5f;
        movement.fallingScreamThreshold = 20f;
        movement.fallingScreamMinTimeInAir = 2f;
        movement.timeToPlayIdleClip = 20f;
        // Bit 0 only, so just the Default layer counts as ground.
        movement.groundedMask = 1;
        // The enemy mask holds the enemy layer alone. For example, if Enemies.Layer were 10, this
        // would be 1024.
        movement.enemyDetectionMask = 1 << Enemies.Layer;
        movement.dashSound = "event:/Player/Dash";
        movement.jumpSound = "event:/Player/Jump";
        movement.landSound = "event:/Player/Land";
        movement.ladderClimbSound = "event:/Player/Ladder Climb";
        movement.wallJumpSound = "event:/Player/Wall Jump";
        movement.dashVignette = Ui.Image("Dash Vignette", hud, true, 0);
        // Set by field name through Assets.Set, not by direct assignment.
        Assets.Set(movement, "dashCoolDownImage", Ui.Image("Dash Bar", hud));
        // Four dash bar sprites, in order 1 to 4.
        Assets.Set(movement, "dashBarSprites", new[] { Assets.Sprite("Dash Bar 1"), Assets.Sprite("Dash Bar 2"), Assets.Sprite("Dash Bar 3"), Assets.Sprite("Dash Bar 4") });
        // The same voice line object is handed to the voice manager as its scream line further
        // down.
        movement.screamVoiceLine = Assets.VoiceLine("event:/Player/Caroline/Global/Scream", 8, 100, 0);

        // Health, armour and the HUD they show on.
        stats.health = 100;
        // Play starts at 100 health and no armour.
        stats.armor = 0;
        stats.keyCollectSound = "event:/Pickups/Key";
        stats.highHealthDamage = "event:/Player/Hurt High";
        stats.lowHealthDamage = "event:/Player/Hurt Low";
        stats.warningSound = "event:/Player/Low Health Warning";
        stats.acidDamageSound = "event:/Player/Acid";
        stats.healthTickDownTime = 1f;
        // Four bust controllers, each an empty controller told apart only by its name. The bust
        // animator starts on the normal one.
        stats.normalAnimatorController = new RuntimeAnimatorController { name = "Bust" };
        stats.damaged1AnimatorController = new RuntimeAnimatorController { name = "Bust Damaged 1" };
        stats.damaged2AnimatorController = new RuntimeAnimatorController { name = "Bust Damaged 2" };
        stats.awesreekAnimatorController = new RuntimeAnimatorController { name = "Bust Cheat" };
        stats.blueKeyNotif = Assets.Sprite("Blue Key");
        stats.greenKeyNotif = Assets.Sprite("Green Key");
        stats.pinkKeyNotif = Assets.Sprite("Pink Key");
        stats.bustAnim = Ui.Image("Bust", hud).gameObject.AddComponent<Animator>();
        stats.bustAnim.runtimeAnimatorController = stats.normalAnimatorController;
        // These read the TextMeshProUGUI on the same Health and Armor texts whose UIEffects the
        // references hold.
        stats.healthText = refs.healthTextEffects.GetComponent<TextMeshProUGUI>();
        stats.armorText = refs.armorTextEffects.GetComponent<TextMeshProUGUI>();
        stats.TPVignette = Ui.Image("Teleport Vignette", hud, true, 0);
        stats.powerupVignette = Ui.Image("Powerup Vignette", hud, true, 0);
        stats.hurtHud = Ui.Image("Hurt", hud, true, 0);
        stats.keyNotif = Ui.Image("Key Notification", hud, true, 0);
        // A point at eye height, 2 ahead of the player.
        stats.lookAheadDeathTransform = Level.Child("Death Look", player.transform, new Vector3(0, 0.8f, 2)).transform;
        stats.blueAcidCover = Ui.Panel("Blue Acid Cover", hud, false);
        // An empty array rather than null.
        stats.enemyTypes = new GameObject[0];

        // The dead body: under the player until Die unparents it, falling with the death camera
        // and its own screen (the HUD goes with the player).
        var dead = stats.deathObject = Level.Child("Dead Player", player.transform, new Vector3(0, 0.8f, 0));
        // A 0.3 sphere with a non-kinematic Rigidbody, so once activated it falls and collides on
        // its own.
        dead.AddComponent<SphereCollider>().radius = 0.3f;
        dead.AddComponent<Rigidbody>();
        dead.AddComponent<PlayerGibScript>();
        var death = Level.Child("Death Camera", dead.transform, Vector3.zero);
        death.AddComponent<Camera>().fieldOfView = 100;
        stats.deathCamera = death.AddComponent<DeathCamera>();
        var deathScreen = Ui.Canvas("Death Canvas", dead.transform).transform;
        stats.deathCamera.fade = Ui.Image("Death Fade", deathScreen, true, 0);
        stats.deathCamera.text = Ui.Text("Death Text", deathScreen, "Press any key to continue");
        stats.deathCamera.fader = Ui.Image("Death Fader", deathScreen, true, 0).gameObject.AddComponent<ImageFader>();
        // Inactive while the player lives, so its collider, body and death camera do nothing until
        // then.
        dead.SetActive(false);
        // Filled after the death object and its camera are assigned.
        Ui.Fill(stats, hud);
        // The key icons are only read here, after Ui.Fill(stats, hud). All three start in
        // missingColor.
        foreach (var icon in new[] { stats.blueKeyIcon, stats.greenKeyIcon, stats.pinkKeyIcon })
            icon.color = stats.missingColor;

        // The gun, the weapons and the inventory.
        gun.gunSpr = gunSprite;
        gun.bulletSpawn = bulletSpawn;
        gun.controllerLock = Level.Child("Controller Lock", hud, Vector3.zero).transform;
        Level.Child("Lock Icon", gun.controllerLock, Vector3.zero);
        gun.hitmarker = Ui.Image("Hitmarker", hud, true, 0).transform;
        // Everything except the player (512) and the pickups (4) layers, which is ~516. Shots pass
        // through both.
        gun.mask = ~(1 << Layer | 1 << Pickups.Layer);
        gun.dryFireSound = "event:/Weapons/Dry Fire";
        gun.hitmarkerSound = "event:/Weapons/Hitmarker";
        // The assault rifle's two guns, left and right, fire in turn from their own muzzles.
        gun.assaultRifle1 = Level.Child("Gun 1", gunPivot.transform, new Vector3(-0.4f, 0, 0)).AddComponent<SpriteRenderer>();
        gun.assaultRifle2 = Level.Child("Gun 2", gunPivot.transform, new Vector3(0.4f, 0, 0)).AddComponent<SpriteRenderer>();
        gun.bulletSpawnAR = new[] { Level.Child("Bullet Spawn 1", gun.assaultRifle1.transform, new Vector3(0, 0.3f, 0.5f)).transform, Level.Child("Bullet Spawn 2", gun.assaultRifle2.transform, new Vector3(0, 0.3f, 0.5f)).transform };
        // Same order as the muzzles above: index 0 is the left gun at -0.4, index 1 the right gun
        // at +0.4.
        gun.assaultRifleAnimators = new[] { gun.assaultRifle1.gameObject.AddComponent<Animator>(), gun.assaultRifle2.gameObject.AddComponent<Animator>() };
        gun.sticky = 1f;
        gun.waitToShootAfterSwitch = 0.2f;
        // The gun is filled here, and its ammoCount is read by the inventory below. Nothing in
        // Build assigns that field directly.
        Ui.Fill(gun, hud);

        // The gun starts holding the first weapon, so the list from Weapons.All() must not be
        // empty, or the index at [0] throws.
        inventory.weapons = Weapons.All();
        inventory.ammo = Weapons.Ammo();
        gun.weapon = inventory.weapons[0];
        inventory.gunPivot = gunPivot.transform;
        inventory.waitToSwap = 0.2f;
        inventory.gunPickupSound = "event:/Pickups/Gun";
        inventory.switchSound = "event:/Weapons/Switch";
        inventory.ammoPickup = "event:/Pickups/Ammo";
        // One entry per weapon, all zero at start.
        inventory.skipNumbers = new int[inventory.weapons.Count];
        // The inventory and the gun share one ammo text, which also gets its own UIEffects.
        inventory.ammoCount = gun.ammoCount;
        inventory.ammoCount.gameObject.AddComponent<UIEffects>();
        inventory.cursor = (RectTransform)Ui.Obj("Wheel Cursor", hud).transform;
        Ui.Obj("Wheel Cursor Tip", inventory.cursor);
        inventory.mouseCursor = Ui.Obj("Mouse Cursor", hud).transform;
        inventory.inventoryPanel = (RectTransform)Ui.Obj("Inventory Panel", hud).transform;
        var slots = new List<ItemSlot>();
        var wheel = new List<Inventory.WeaponWheelSlot>();
        inventory.weaponWheelParent = Ui.Panel("Weapon Wheel", hud, false);
        // One inventory slot and one wheel entry per weapon. For example, the third weapon (i = 2)
        // gets "Slot 3", slot index 2 and "Wheel Pocket 3" with weaponIndex 2.
        for (int i = 0; i < inventory.weapons.Count; i++)
        {
            var slot = Ui.Image("Slot " + (i + 1), inventory.inventoryPanel).gameObject.AddComponent<ItemSlot>();
            slot.weaponName = inventory.weapons[i].itemName;
            slot.itemIndexInInventory = i;
            slots.Add(slot);
            var w = inventory.weaponWheelParent.transform;
            wheel.Add(new Inventory.WeaponWheelSlot
            {
                weaponIndex = i, pocketImage = Ui.Image("Wheel Pocket " + (i + 1), w), weaponImage = Ui.Image("Wheel Weapon " + (i + 1), w),
                noAmmoImage = Ui.Image("Wheel No Ammo " + (i + 1), w), hasWeaponSprite = Assets.Sprite("Has Weapon"), noWeaponSprite = Assets.Sprite("No Weapon"),
            });
        }
        // The lists are turned into arrays only after the loop has run over every weapon.
        inventory.slots = slots.ToArray();
        // The HUD ammo counters, one per ammo type, lit while the held weapon uses it.
        foreach (var type in inventory.ammo)
        {
            // One counter per ammo type, named after that type, with its count text as a child.
            var counter = Ui.Image(type.ammoName + " Counter", hud).gameObject.AddComponent<NewAmmoCounter>();
            counter.ammoType = type.ammoName;
            counter.ammoText = Ui.Text(type.ammoName + " Count", counter.transform);
            // Every weapon whose ammoType equals this type's name. A type that no weapon uses gets
            // an empty list.
            counter.weaponNames = inventory.weapons.FindAll(w => w.ammoType == type.ammoName).ConvertAll(w => w.itemName);
            counter.usingColor = Color.white;
            counter.notUsingColor = Color.gray;
        }
        // Each weapon's icon is paired with a sprite named "<weapon> Emission", in the weapon
        // list's order. blankEmit is a 1×1 texture.
        var emission = gunSprite.gameObject.AddComponent<WeaponSpriteEmissionHandler>();
        emission.blankEmit = new Texture2D(1, 1);
        emission.sprites = inventory.weapons.ConvertAll(w => new WeaponSpriteEmissionHandler.Images
        {
            weaponName = w.itemName, diffuseImage = new[] { w.icon }, emissionImage = new[] { Assets.Sprite(w.itemName + " Emission") },
        }).ToArray();
        // Filled after the wheel slots are assigned.
        inventory.weaponWheelSlots = wheel.ToArray();
        Ui.Fill(inventory, hud);

        // Melee: the hand's three-punch combo and the charged punch (held full, it throws the
        // third, heavy move). The box reaches from the eyes 1.5 ahead, 2 wide and 2 high; a target
        // is in view when the line from it to the eyes meets the player before any geometry.
        melee.hand = hand;
        // Radius 2, a 90° field of view and range 3, with 4 for barrels and a vertical reach of 2.
        melee.radius = 2f;
        melee.fov = 90f;
        melee.range = 3f;
        melee.barrelRange = 4f;
        melee.verticality = 2f;
        melee.timeToCombo = 0.6f;
        melee.chargeTime = 0.75f;
        melee.dashPredictionLooseness = 1f;
        melee.meleeSound = "event:/Player/Melee/Swing";
        melee.enemyHitSound = "event:/Player/Melee/Hit";
        melee.wallHitSound = "event:/Player/Melee/Wall";
        // The same exclusion as the gun: the player and pickup layers are skipped.
        melee.mask = ~(1 << Layer | 1 << Pickups.Layer);
        // The Default layer plus the player layer, which is 1 | 512 = 513. The player's own
        // colliders can end the sight line, as the note above describes.
        melee.visionMask = 1 | 1 << Layer;
        // Only the main gun sprite is listed, not the two assault rifle sprites.
        melee.guns = new[] { gunSprite };
        melee.castCollider = Level.Child("Melee Cast", cameraObject.transform, new Vector3(0, 0, 1.5f)).transform;
        // Parented to no object, so the impact effect stays at the scene root instead of following
        // the player.
        melee.impactEffect = Level.Child("Melee Impact", null, Vector3.zero).AddComponent<ParticleSystem>();
        // Punches 1 and 2 deal 25 each with a 0.3 cooldown. The third deals 40, has a 0.5 cooldown
        // and a movement bump of 2.
        melee.moves = new[]
        {
            new PlayerMelee.Move { animation = "Punch 1", cooldown = 0.3f, damage = 25, timeToMeleeFor = 0.1f, movementBump = 0 },
            new PlayerMelee.Move { animation = "Punch 2", cooldown = 0.3f, damage = 25, timeToMeleeFor = 0.1f, movementBump = 0 },
            new PlayerMelee.Move { animation = "Punch 3", cooldown = 0.5f, damage = 40, timeToMeleeFor = 0.1f, movementBump = 2 },
        };
        // The hand shows only while a swing runs; PlayerMelee waits on each move's state to near
        // its end (normalizedTime 0.95). The states hold at their end until the next Play.
        hand.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { name = "Hand" }
            .AddState("Idle", 1f, true).AddState("Punch 1", 0.25f).AddState("Punch 2", 0.25f).AddState("Punch 3", 0.4f);
        // Pickups.PlayerHand reads this animator's controller for Blood Fury's normalMelee. A
        // powerup built before the player gets null there instead.
        hand.SetActive(false);

        // Looking at what can be used.
        interact.range = 3f;
        // Interaction looks 3 ahead, skipping the player and pickup layers. That is why the
        // pickups sit on layer 2.
        interact.interactMask = ~(1 << Layer | 1 << Pickups.Layer);
        interact.normalCrosshair = Assets.Sprite("Crosshair");
        interact.interactCrosshair = Assets.Sprite("Interact Crosshair");
        interact.meleeCrosshair = Assets.Sprite("Melee Crosshair");
        interact.normalColor = Color.white;
        interact.interactColor = Color.green;
        interact.meleeColor = Color.red;
        interact.chargedMeleeColor = Color.yellow;
        Ui.Fill(interact, hud);

        // Voice lines.
        Assets.Set(voice, "oneLinerSO", Assets.VoiceLine("event:/Player/Caroline/One Liners", 5, 30, 10));
        // The same object movement holds, so the two share one scream line.
        Assets.Set(voice, "screamLineSO", movement.screamVoiceLine);
        Assets.Set(voice, "bhoppingSO", Assets.VoiceLine("event:/Player/Caroline/Bunny Hop", 2, 20, 3));
        Assets.Set(voice, "landingGruntSO", Assets.VoiceLine("event:/Player/Caroline/Landing Grunt", 3, 100, 0.5f));
        Assets.Set(voice, "painGruntSO", Assets.VoiceLine("event:/Player/Caroline/Pain", 4, 100, 0.5f));
        Assets.Set(voice, "idleLineSO", Assets.VoiceLine("event:/Player/Caroline/Idle", 1, 100, 10));
        // Her lines go to the Caroline bus (paused with the game, stopped on death); grunts are short.
        FMODUnity.RuntimeManager.eventBuses["event:/Player/Caroline"] = "bus:/Master/Caroline Internal";
        FMODUnity.RuntimeManager.eventLengths["event:/Player/Caroline/Landing Grunt"] = 0.4f;
        FMODUnity.RuntimeManager.eventLengths["event:/Player/Caroline/Pain"] = 0.4f;
        // Audio rooms are met by the player's colliders; the legs' run state steps twice a loop.
        player.AddComponent<AudioRoomSizeController>();
        // The footstep emitter hangs on the legs, whose Run state fires PlaySound at 0 and 0.5 of
        // each loop.
        legs.AddComponent<FootstepPlayer>().emit = MenuScene.Emitter("Footsteps", "event:/Player/Footstep", legs.transform);
        // From any state, the legs go to Air when Grounded is false, and from Air back to Idle
        // when it is true. Idle and Run switch on Speed, with the threshold 2 in both directions.
        legs.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { name = "Legs" }
            .AddState("Idle", 1f, true).AddState("Run", 0.6f, true).AddState("Air", 1f, true)
            .AddEvent("Run", 0f, "PlaySound").AddEvent("Run", 0.5f, "PlaySound")
            .AddTransition(null, "Grounded", false, "Air").AddTransition("Air", "Grounded", true, "Idle")
            .AddTransition("Idle", "Speed", 2f, true, "Run").AddTransition("Run", "Speed", 2f, false, "Idle");

        // Collectables, objectives, save beacons, watcher drain and notifications.
        // The skully panel (the profile's total) slides up on each pickup; the objective panel
        // slides in once the objective is found and out and back on its key.
        collectables.collectSound = "event:/Pickups/Skully";
        // The bar starts at its off position (0, -100) and has (0, 60) as its on position.
        collectables.collectibleBar = (RectTransform)Ui.Image("Skully Bar", hud).transform;
        collectables.collectibleText = refs.skullyTextEffects.GetComponent<TextMeshProUGUI>();
        // The skully text is reparented into the bar, so it slides with it.
        collectables.collectibleText.transform.SetParent(collectables.collectibleBar, false);
        collectables.skullyPanelOnPosition = new Vector2(0, 60);
        collectables.skullyPanelOffPosition = new Vector2(0, -100);
        collectables.collectibleBar.anchoredPosition = collectables.skullyPanelOffPosition;
        // The panel starts at x = -600. It has 0 as its shown position and -250 as its
        // shown-but-off position.
        objectives.objectivePanelTransform = (RectTransform)Ui.Obj("Objective Panel", hud).transform;
        objectives.objectivePanelImg = objectives.objectivePanelTransform.gameObject.AddComponent<Image>();
        objectives.objectiveText = Ui.Text("Objective Text", objectives.objectivePanelTransform);
        objectives.offScreenLocation = new Vector3(-600, 0, 0);
        objectives.shownOnScreenLocation = new Vector3(0, 0, 0);
        objectives.shownOffScreenLocation = new Vector3(-250, 0, 0);
        objectives.objectivePanelTransform.anchoredPosition = objectives.offScreenLocation;
        objectives.objectiveOnSprite = Assets.Sprite("Objective On");
        objectives.objectiveOffSprite = Assets.Sprite("Objective Off");
        // Three objective images inside the panel.
        objectives.objectiveImgs = new[] { Ui.Image("Objective 1", objectives.objectivePanelTransform), Ui.Image("Objective 2", objectives.objectivePanelTransform), Ui.Image("Objective 3", objectives.objectivePanelTransform) };
        // The player starts with three save beacons.
        beacons.CurrentSaves = 3;
        // Bit 0 only: the Default layer.
        beacons.mask = 1;
        // The prefab is listed under "Save Beacon", the same id that Pickups.SaveBeaconPrefab puts
        // on it.
        beacons.beaconPrefab = Pickups.SaveBeaconPrefab();
        beacons.serializableAssetsStruct = new[] { new PlayerSaveBeaconSpawn.SerializableAssetsStruct { name = "Save Beacon", obj = beacons.beaconPrefab } };
        Ui.Fill(beacons, hud);
        watcher.scareSound = "event:/Enemies/Watcher/Scare";
        watcher.whisperEventEmitter = MenuScene.Emitter("Watcher Whisper", "event:/Enemies/Watcher/Whisper", player.transform);
        Ui.Fill(watcher, hud);
        // Each pickup text shows its running count; the item text names the item. Hidden until a pickup.
        foreach (var (n, text) in new[] { ("health", "+<value> Health"), ("armor", "+<value> Armour"), ("ammo", "+<value> <value-name>"), ("saveBeacon", "+<value> Save Beacon"), ("skully", "+<value> Skully"), ("item", "<value-name>") })
        {
            // Every container except "item" counts up on repeat pickups. The ammo and item texts
            // also carry the item name.
            var container = new PickupNotificationScript.TextNotifContainer { text = Ui.Text(n + " Notification", hud), defaultString = text, changingNameString = "", incrementalIncrease = n != "item" };
            container.text.gameObject.SetActive(false);
            // The field is found by name through reflection. For example, "ammo" targets
            // ammoGrabNotif. If no public instance field has that name, GetField returns null and
            // SetValue throws.
            typeof(PickupNotificationScript).GetField(n + "GrabNotif").SetValue(notifications, container);
        }
        // The three flash texts each get an Animation component. Their text is disabled just
        // below.
        notifications.outOfAmmoNotif = Ui.Text("Out Of Ammo", hud, "Out of ammo").gameObject.AddComponent<Animation>();
        notifications.outOfSaveBeacons = Ui.Text("Out Of Save Beacons", hud, "Out of save beacons").gameObject.AddComponent<Animation>();
        notifications.cannotSaveHere = Ui.Text("Cannot Save Here", hud, "Cannot save here").gameObject.AddComponent<Animation>();
        // Hidden until their animation flashes them.
        foreach (var flash in new[] { notifications.outOfAmmoNotif, notifications.outOfSaveBeacons, notifications.cannotSaveHere })
            flash.GetComponent<TextMeshProUGUI>().enabled = false;
        // Notifications stay for 2 and animate at speed 5. Image notifications stay opaque for
        // 1.25 and fade at speed 5.
        notifications.timeToStay = 2f;
        notifications.animationSpeed = 5f;
        notifications.imageNotifFadeSpeed = 5f;
        notifications.imageNotifTimeToStayOpaque = 1.25f;

        // Runs last among the component sections, because LevelEnd looks up the player's
        // components by type and they must all exist.
        LevelEnd(player.transform, hud);
        Tutorials(hud);
        return player;
    }

    /// <summary>The tutorial and weapon-tutorial panels, below the screen until a tutorial is sent.</summary>
    static void Tutorials(Transform hud)
    {
        // The tutorial script sits on its own object. Its two panels are siblings under the HUD.
        var tutorial = Ui.Obj("Tutorials", hud).AddComponent<TutorialScript>();
        var panel = tutorial.baseTutorialParent = (RectTransform)Ui.Obj("Tutorial Panel", hud).transform;
        tutorial.bodyText = Ui.Text("Tutorial Body", panel);
        // The continue texts carry an <interact> placeholder in place of a key name.
        tutorial.continueText = Ui.Text("Tutorial Continue", panel, "Press <interact> to continue");
        tutorial.image = Ui.Image("Tutorial Image", panel);
        var weaponPanel = tutorial.weaponTutorialParent = (RectTransform)Ui.Obj("Weapon Tutorial Panel", hud).transform;
        tutorial.weaponBodyText = Ui.Text("Weapon Tutorial Body", weaponPanel);
        tutorial.weaponContinueText = Ui.Text("Weapon Tutorial Continue", weaponPanel, "Press <interact> to continue");
        tutorial.weaponNameText = Ui.Text("Weapon Tutorial Name", weaponPanel);
        tutorial.weaponIcon = Ui.Image("Weapon Tutorial Icon", weaponPanel);
        // The backdrop image is made with false as its third argument, unlike most HUD images
        // here.
        tutorial.backdrop = Ui.Image("Tutorial Backdrop", hud, false);
    }

    /// <summary>The end-of-level manager under the player, with the score screen (its animator
    /// waits in "Score" until shown, moves to "Next" and "Exit" on their triggers), its next,
    /// replay and menu buttons, and the in-game stats overlay.</summary>
    static void LevelEnd(Transform player, Transform hud)
    {
        // The manager is a child of the player, so it is destroyed along with it.
        var end = Level.Child("End Game Manager", player, Vector3.zero).AddComponent<EndGameManager>();
        // The score screen panel doubles as the stats object.
        var screen = Ui.Panel("Score Screen", hud, false);
        end.endscreen = screen;
        end.statsObj = screen;
        end.gamescreen = Ui.Panel("Game Screen", hud);
        end.exitUI = Ui.Text("Exit UI", hud, "Press to leave the level").gameObject;
        end.exitUI.SetActive(false);
        end.fader = Ui.Image("End Fader", hud, true, 0).gameObject.AddComponent<ImageFader>();
        end.anim = screen.AddComponent<Animator>();
        // Score plays for 1.5, then its trigger leads to Next. Next loops and leads to Exit on its
        // own trigger. Exit runs 0.5.
        var states = new RuntimeAnimatorController { name = "Score Screen" }
            .AddState("Score", 1.5f).AddState("Next", 1f, true).AddState("Exit", 0.5f)
            .AddTransition("Score", "Next", true, "Next").AddTransition("Next", "Exit", true, "Exit");
        states.defaultState = "Score";
        end.anim.runtimeAnimatorController = states;
        end.darkPanel = Ui.Image("Dark Panel", screen.transform, true, 0);
        // The dark panel starts fully transparent.
        end.darkPanel.color = Color.clear;
        // The lore, beast and modifier unlock images start grey.
        foreach (var unlock in new[] { end.loreImg = Ui.Image("Lore", screen.transform), end.beastImg = Ui.Image("Beast", screen.transform), end.modImg = Ui.Image("Modifier", screen.transform) })
            unlock.color = Color.gray;
        end.nextButtons = Ui.Obj("Next Buttons", screen.transform).transform;
        // The buttons start at y = -1000, well below the screen, with -300 as the position they
        // move to.
        end.nextButtons.localPosition = new Vector3(0, -1000, 0);
        end.nextButtonsPosition = new Vector3(0, -300, 0);
        // Next and Replay save the player's health, beacons and weapons first, for the level they load.
        end.nextText = Ui.Label(Ui.Button("Next Level", end.nextButtons, "Next", () => { end.SaveStuff(); end.LoadNextLevel(); }));
        end.replayButton = Ui.Button("Replay", end.nextButtons, "Replay", () => { end.SaveStuff(); end.Replay(); }).gameObject;
        // Menu calls LoadHub directly, without SaveStuff, unlike Next and Replay.
        end.menuButton = Ui.Button("Back To Menu", end.nextButtons, "Menu", end.LoadHub).gameObject;
        // Index 2 is the third button made under Next Buttons here: the menu button. Its
        // FocusOnEnable starts disabled.
        end.nextButtons.GetChild(2).gameObject.AddComponent<FocusOnEnable>().enabled = false;
        // The gun parent is the game screen panel, the same object as gamescreen.
        end.gunParent = end.gamescreen;
        // What the player controls stops when the level ends.
        end.behaviours = new MonoBehaviour[] { player.GetComponent<PlayerMovement>(), player.GetComponent<PlayerMelee>(), player.GetComponent<GunScript>(),
            player.GetComponent<Inventory>(), player.GetComponent<PlayerInteract>(), player.GetComponent<PlayerSaveBeaconSpawn>(), player.GetComponentInChildren<MouseLook>() };
        end.inGameStatsDisplay = Ui.Text("In Game Stats", hud);
        // Filled against the score screen, not the HUD as the other components are.
        Ui.Fill(end, screen.transform);
    }
}
