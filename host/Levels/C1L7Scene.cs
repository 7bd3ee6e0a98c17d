using FMODUnity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "C1L7": The end of chapter 1. Scripted level events in the south half (z &lt; 0); the
/// north half is left for the boss fight.
/// West: the laser corridor (three laser doors cycling their phases) into the arena; entering it
/// shuts the lasers behind (the fight) and wakes the gunners; when all are dead the exit door and
/// its laser open and a reward teleports in; the level's exit stands in a room behind that door.
/// East: the crusher guarding its pickup, the gate cell and the gate to the lower floor, a segment
/// of its own with its spawn and ambient colour.
/// North: the boss arena (BossArena).
/// </summary>
public static class C1L7Scene
{
    public static void Build() => Level.Build("C1L7", StoryProgression.C1L7, "End Game", new Vector3(0, 1.1f, 0), Content);

    const C1L7LaserDoors.SequenceSegment I1 = C1L7LaserDoors.SequenceSegment.Interval1, I2 = C1L7LaserDoors.SequenceSegment.Interval2,
        I3 = C1L7LaserDoors.SequenceSegment.Interval3, Finished = C1L7LaserDoors.SequenceSegment.Finished;

    static void Content()
    {
        // The chapter's last level: its score screen finishes the chapter.
        Object.FindObjectOfType<LevelStats>().lastLevel = true;
        // The laser doors: each corridor laser is off in its own interval, the arena entrance in
        // every interval, the exit laser only once the fight is finished.
        var lasers = new GameObject("Laser Doors").AddComponent<C1L7LaserDoors>();
        lasers.gameObject.AddComponent<GenericSerializationClass>();
        lasers.normalTexture = Assets.Material("Laser");
        lasers.whiteTexture = Assets.Material("Laser Flash");
        foreach (var (wall, x) in new[] { ("Corridor West Wall", -43.5f), ("Corridor East Wall", -36.5f) })
            Level.Box(wall, new Vector3(x, 5, -30), new Vector3(1, 10, 40));
        Laser("Laser Door 1", new Vector3(-40, 5, -20), I1 | Finished);
        Laser("Laser Door 2", new Vector3(-40, 5, -28), I2 | Finished);
        Laser("Laser Door 3", new Vector3(-40, 5, -36), I3 | Finished);

        // The arena (x -60..-20, z -50..-90).
        Level.Box("Arena North Wall West", new Vector3(-51.5f, 5, -50), new Vector3(17, 10, 1));
        Level.Box("Arena North Wall East", new Vector3(-28.5f, 5, -50), new Vector3(17, 10, 1));
        Level.Box("Arena West Wall", new Vector3(-60, 5, -70), new Vector3(1, 10, 40));
        Level.Box("Arena South Wall", new Vector3(-40, 5, -90), new Vector3(40, 10, 1));
        Level.Box("Arena East Wall North", new Vector3(-20, 5, -61.5f), new Vector3(1, 10, 23));
        Level.Box("Arena East Wall South", new Vector3(-20, 5, -84.5f), new Vector3(1, 10, 11));
        Laser("Arena Laser Door", new Vector3(-40, 5, -50), I1 | I2 | I3 | Finished);
        Laser("Exit Laser Door", new Vector3(-18, 5, -76), Finished, true);
        var exit = Level.SlidingDoor("Arena Exit Door", new Vector3(-20, 2, -76), new Vector3(0.5f, 4, 6));
        // Behind the exit door a room closed on its other sides, so the level ends only after the fight.
        Level.Box("Exit Room North Wall", new Vector3(-15, 5, -72.5f), new Vector3(10, 10, 1));
        Level.Box("Exit Room South Wall", new Vector3(-15, 5, -79.5f), new Vector3(10, 10, 1));
        Level.Box("Exit Room East Wall", new Vector3(-10, 5, -76), new Vector3(1, 10, 8));
        Level.Exit(new Vector3(-11, 1.9f, -76), 90);

        // The gunners wait still until the player walks in; the entry trigger shuts the lasers
        // and turns itself off, which sets them loose.
        var gunners = new GameObject("Arena Gunners").transform;
        gunners.SetParent(Level.AllDifficulties, false);
        var entry = Level.Trigger("Arena Entry", new Vector3(-40, 2, -56), new Vector3(6, 4, 4));
        entry.AddComponent<GenericSerializationClass>();
        var send = entry.AddComponent<SendEventOnCollision>();
        send.collisionEvent.AddListener(lasers.DoFight);
        send.collisionEvent.AddListener(() => entry.SetActive(false));
        EnemyStats captain = null;
        foreach (var pos in new[] { new Vector3(-50, 0, -80), new Vector3(-30, 0, -80), new Vector3(-40, 0, -84) })
        {
            var gunner = Enemies.Make(Enemies.Kind.Gunner, pos, 0, gunners);
            gunner.GetComponent<EnemyPathFinding>().stayStill = true;
            gunner.gameObject.AddComponent<UnstayStillIfDisabled>().checkerObject = entry;
            captain ??= gunner;
        }
        var chase = new GameObject("Arena Chase").AddComponent<ChaseIfDisabled>();
        chase.enemyParents = new[] { gunners };
        chase.checkerObject = entry;
        chase.desiredCheckObjectState = false;

        // The reward, teleported in a moment after the fight (the wait is saved).
        var rewards = new GameObject("Arena Reward");
        for (int i = 0; i < 2; i++)
        {
            var armour = Pickups.Health("Reward Armour " + (i + 1), new Vector3(-44 + 8 * i, 1, -70), 0, 50);
            armour.transform.SetParent(rewards.transform, true);
            armour.gameObject.SetActive(false);
        }
        var enable = rewards.AddComponent<EnableGameObjects>();
        enable.parents = new[] { rewards };
        enable.teleporterEffect = Assets.Prefab("Teleporter Effect", go => go.AddComponent<ParticleSystem>());
        var rewardDelay = rewards.AddComponent<DoEventDelayed>();
        rewards.AddComponent<GenericSerializationClass>();
        rewardDelay.delay = 2;
        rewardDelay.saveDelayTime = true;
        rewardDelay._event.AddListener(enable.EnableOurObjects);

        // All gunners dead: the lasers finish, the exit opens, the reward comes; once. The entry
        // turns off too, so a walk in after gunners shot from the corridor starts no fight.
        var check = new GameObject("Arena Check").AddComponent<CheckEnemiesDead>();
        check.parents = new[] { gunners.gameObject };
        check.eventAfter.AddListener(() => check.enabled = false);
        check.eventAfter.AddListener(() => entry.SetActive(false));
        check.eventAfter.AddListener(lasers.Finish);
        check.eventAfter.AddListener(() => exit.ToggleOpen(true));
        check.eventAfter.AddListener(rewardDelay.Invoke);

        Crusher();

        // The gate to the lower floor shows once the arena's captain is dead and the gate cell is
        // taken. The segments: the main floor and the lower floor, each with its spawn and light.
        var handler = new GameObject("Level Segments").AddComponent<LevelSegmentHandler>();
        handler.gameObject.AddComponent<GenericSerializationClass>();
        var canvas = Ui.Canvas("Segment Canvas");
        handler.blackout = Ui.Image("Segment Blackout", canvas.transform);
        handler.blackout.color = new Color(0, 0, 0, 0);
        GameObject Lit(string name, Color ambient) { var light = new GameObject(name + " Light"); light.AddComponent<Light>().color = ambient; return light; }
        Color mainColor = new Color(0.5f, 0.5f, 0.5f), lowerColor = new Color(0.1f, 0.2f, 0.4f);
        var main = Level.Segment(new GameObject("Main Floor"), new Vector3(10, 1.1f, -60), 180, mainColor, Lit("Main Floor", mainColor));
        var lower = Level.Segment(new GameObject("Lower Floor"), new Vector3(80, 1.1f, -85), 0, lowerColor, Lit("Lower Floor", lowerColor));
        lower.segmentParent.SetActive(false);
        foreach (var other in lower.otherParents) other.SetActive(false);
        handler.segments = new[] { main, lower };

        var gate = Level.Trigger("Lower Floor Gate", new Vector3(20, 2, -70), new Vector3(4, 4, 4));
        gate.transform.SetParent(main.segmentParent.transform, true);
        gate.AddComponent<GenericSerializationClass>();
        gate.AddComponent<SendEventOnCollision>().collisionEvent.AddListener(() => handler.ChangeSegment(1));
        gate.SetActive(false);
        var back = Level.Trigger("Main Floor Gate", new Vector3(80, 2, -92), new Vector3(4, 4, 2));
        back.transform.SetParent(lower.segmentParent.transform, true);
        back.AddComponent<SendEventOnCollision>().collisionEvent.AddListener(() => handler.ChangeSegment(0));

        var cell = Pickups.Health("Gate Cell", new Vector3(26, 1, -64), 10, 0);
        cell.despawn = false;
        var gateCheck = new GameObject("Gate Check").AddComponent<CheckInstancesExist>();
        gateCheck.objectsToCheck.Add(captain.gameObject);
        gateCheck.objectsToCheck.Add(cell.gameObject);
        gateCheck.checkConstant = true;
        gateCheck._event.AddListener(() => gate.SetActive(true));

        BossArena();
    }

    /// <summary>
    /// The boss arena (x -26..26, z 30..90), entered from the south. Walking in starts the
    /// BossSequenceScript: the quarter doors open, the screen comes down for the conversation
    /// (shooting it meanwhile breaks it), goes up, the boss is lowered, its crushers come down and
    /// its health bar shows, which a moment later turns its BossManager on. The boss's phases raise
    /// the music; the third brings its override values and the alarm. Its lasers spin on a hub in
    /// the middle that rises for them; its turrets rise on a platform.
    /// </summary>
    static void BossArena()
    {
        Level.Box("Boss Arena South Wall West", new Vector3(-14.5f, 5, 30), new Vector3(23, 10, 1));
        Level.Box("Boss Arena South Wall East", new Vector3(14.5f, 5, 30), new Vector3(23, 10, 1));
        Level.Box("Boss Arena North Wall", new Vector3(0, 5, 90), new Vector3(52, 10, 1));
        Level.Box("Boss Arena West Wall", new Vector3(-26, 5, 60), new Vector3(1, 10, 60));
        Level.Box("Boss Arena East Wall", new Vector3(26, 5, 60), new Vector3(1, 10, 60));

        var sequence = new GameObject("Boss Sequence").AddComponent<BossSequenceScript>();
        // Slot 0: the fight began; slot 1: the music intensity.
        sequence.gameObject.AddComponent<GenericSerializationClass>().genericAttributes.specialSerialization = new System.Collections.Generic.List<int> { 0, 0 };
        var entry = Level.Trigger("Boss Arena Entry", new Vector3(0, 2, 34), new Vector3(6, 4, 4));
        entry.AddComponent<GenericSerializationClass>();
        var send = entry.AddComponent<SendEventOnCollision>();
        send.collisionEvent.AddListener(sequence.Initialize);
        send.collisionEvent.AddListener(() => entry.SetActive(false));

        // The quarter doors sink into the floor together (the sequence polls only the first).
        sequence.quarterDoors = new Door[4];
        for (int i = 0; i < 4; i++)
        {
            var at = new Vector3(i % 2 == 0 ? -26 : 26, 3, i < 2 ? 45 : 75);
            sequence.quarterDoors[i] = Lift(Level.Box("Quarter Door " + (i + 1), at, new Vector3(1.2f, 6, 6)), at, at - new Vector3(0, 6, 0));
        }

        // The screen comes down in front of the boss for the conversation.
        var screenLift = Lift(new GameObject("Boss Screen Lift"), new Vector3(0, 20, 62), new Vector3(0, 3, 62));
        var screen = Level.Box("Boss Screen", screenLift.transform.position, new Vector3(10, 5, 0.5f), screenLift.transform);
        screen.AddComponent<MeshRenderer>().material = Assets.Material("Boss Screen");
        var screenData = new RuntimeAnimatorController { name = "Boss Screen" };
        screenData.AddState("Idle", 1, true).AddState("Play", 50, true);
        screen.AddComponent<Animator>().runtimeAnimatorController = screenData;
        var bossScreen = screen.AddComponent<L7BossScreen>();
        bossScreen._health = 30;
        bossScreen.breakSound = "event:/Misc. SFX/Boss Screen Break";
        bossScreen.bossSequenceScript = sequence;
        bossScreen.enabled = false;
        sequence.screenLift = screenLift;
        sequence.bossScreen = bossScreen;
        sequence.screenAnimation = screen.GetComponent<Animator>();
        sequence.crackedScreenMaterial = Assets.Material("Boss Screen Cracked");
        sequence.conversation = Level.Voice("Boss Conversation", Vector3.zero, "event:/Voice/Boss/Conversation", 60);
        sequence.madConversation = Level.Voice("Boss Mad Conversation", Vector3.zero, "event:/Voice/Boss/Mad", 4);
        sequence.conversation.priority = sequence.madConversation.priority = 10;

        // The boss hangs above the arena; it is its own lift.
        var boss = Enemies.Make(Enemies.Kind.Boss, new Vector3(0, 20, 75), 180);
        sequence.bossLift = Lift(boss.gameObject, boss.transform.position, new Vector3(0, 0, 75), 1);
        var attacks = boss.GetComponent<BansheeProjectileManager>();
        var manager = boss.GetComponent<BossManager>();
        sequence.projectileManager = attacks;
        sequence.bossManager = manager;
        var tracker = new GameObject("Boss Strike Tracker").transform;
        tracker.SetParent(GameObject.Find("Player").transform, false);
        // Its up is the player's forward, so the strike's rows lie along the ground.
        tracker.localRotation = Quaternion.Euler(90, 0, 0);
        attacks.AOETrackingObject = tracker;

        // The lasers: two beams on a hub that rises in the middle, turned so its z axis is up.
        var hub = Lift(new GameObject("Boss Laser Hub"), new Vector3(0, -2, 60), new Vector3(0, 1, 60));
        hub.transform.rotation = Quaternion.Euler(-90, 0, 0);
        attacks.laserDoor = hub;
        attacks.lasers = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            var beam = Level.Box("Boss Laser " + (i + 1), Vector3.zero, new Vector3(24, 0.4f, 1.6f), hub.transform);
            beam.transform.localPosition = new Vector3(i == 0 ? 12.5f : -12.5f, 0, 0);
            beam.layer = 2;
            beam.GetComponent<BoxCollider>().isTrigger = true;
            var burn = beam.AddComponent<DamagePlayerZone>();
            burn.damageAmount = 10;
            burn.tickTime = 0.5f;
            beam.SetActive(false);
            attacks.lasers[i] = beam;
        }
        attacks.laserSound = MenuScene.Emitter("Boss Laser Sound", "event:/Enemies/Boss/Lasers", hub.transform);
        RuntimeManager.eventLengths[attacks.laserSound.Event] = 0;
        // Once up, the hub makes one whole turn, then the lasers are put away.
        hub.openEvent.AddPersistentListener(attacks, nameof(attacks.laserRotationLeft), 360f);
        hub.openEvent.AddPersistentListener(attacks, nameof(attacks.laserCanGoBack), true);

        // The turrets rise on their platform; once up they fire.
        var platform = Lift(new GameObject("Boss Turret Platform"), new Vector3(0, -3, 60), new Vector3(0, 0, 60));
        foreach (var at in new[] { new Vector3(-14, 0, 48), new Vector3(14, 0, 48), new Vector3(-14, 0, 72), new Vector3(14, 0, 72) })
            Enemies.Make(Enemies.Kind.Turret, at - new Vector3(0, 3, 0), 180, platform.transform);
        attacks.turretDoor = platform;
        attacks.turrets = boss.GetComponent<BansheeThirdPhaseOverrideController>().turrets = platform.GetComponentsInChildren<Turret>(true);
        platform.openEvent.AddPersistentListener(attacks, nameof(attacks.turretsUp), true);

        // The crushers stand raised with their health until the boss is down.
        sequence.crushers = new L7Crushers[2];
        for (int i = 0; i < 2; i++)
        {
            var at = new Vector3(i == 0 ? -18 : 18, 4, 84);
            var pedestal = Level.Box("Boss Crusher " + (i + 1), at, new Vector3(2, 2, 2));
            pedestal.AddComponent<MeshRenderer>();
            var lift = Lift(pedestal, new Vector3(at.x, 0.5f, at.z), at);
            lift.open = true;
            pedestal.transform.position = at;
            var crusher = sequence.crushers[i] = pedestal.AddComponent<L7Crushers>();
            crusher.matSetOn = new[] { Assets.Material("Crusher Light On") };
            crusher.matSetOff = new[] { Assets.Material("Crusher Light Off") };
            crusher.noItemHeight = -0.5f;
            crusher.secondHeight = 0.5f;
            crusher.eventEmitter = MenuScene.Emitter("Boss Crusher Alarm", "event:/Misc. SFX/Crusher Alarm", pedestal.transform);
            var health = Pickups.Health("Boss Crusher Health " + (i + 1), at + new Vector3(0, 1.5f, 0), 25, 0, true, 0);
            health.shouldHavePhysics = false;
            health.despawn = false;
            crusher.pickup = health.transform;
        }

        // The alarm lights blink once the alarm sounds; the first one keeps the ambient colour in step.
        sequence.offSprite = Assets.Sprite("Alarm Light Off");
        sequence.onSprite = Assets.Sprite("Alarm Light On");
        sequence.basicLights = new SpriteChanger[2];
        for (int i = 0; i < 2; i++)
        {
            var light = new GameObject("Boss Alarm Light " + (i + 1));
            light.transform.position = new Vector3(i == 0 ? -25 : 25, 8, 60);
            light.AddComponent<SpriteRenderer>().sprite = sequence.offSprite;
            var blink = sequence.basicLights[i] = light.AddComponent<SpriteChanger>();
            blink.animationInformation = new SpriteAnimation { diffuseMaps = new[] { sequence.offSprite, sequence.onSprite }, emitMaps = new[] { sequence.offSprite, sequence.onSprite }, cycleSpeed = 0.5f };
            blink.enabled = false;
        }
        sequence.alarmSyncObject = sequence.basicLights[0].GetComponent<SpriteRenderer>();
        sequence.alarmSound = "event:/Misc. SFX/Alarm";
        sequence.ambientColorRed = new Color(0.6f, 0, 0);
        sequence.ambiantColorNeutral = new Color(0.5f, 0.5f, 0.5f);

        sequence.musicPlayer = MenuScene.Emitter("Boss Music", "event:/Music/Boss");
        sequence.musicPlayer.PlayEvent = EmitterGameEvent.ObjectStart;
        RuntimeManager.eventLengths[sequence.musicPlayer.Event] = 0;

        // The ammo that respawns when the music reaches 75.
        var ammo = new GameObject("Boss Ammo").AddComponent<AmmoSpawner>();
        ammo.overrideSpawnTime = 10;
        ammo.pickups = new AmmoPickup[2];
        for (int i = 0; i < 2; i++)
        {
            ammo.pickups[i] = Pickups.Ammo("Boss Ammo " + (i + 1), new Vector3(i == 0 ? -20 : 20, 1, 40), "Bullets", 40, true, 0);
            ammo.pickups[i].startDespawned = true;
        }

        // The health bar's showing starts the fight a moment later, on a load as well.
        var bar = Ui.Image("Boss Health Bar", Ui.Canvas("Boss Canvas").transform);
        var healthBar = bar.gameObject.AddComponent<EnemyHealthBar>();
        healthBar.enemy = boss;
        healthBar.fill = Ui.Image("Boss Health Fill", bar.transform);
        healthBar.fill.type = Image.Type.Filled;
        var start = bar.gameObject.AddComponent<DoEventDelayed>();
        start.delay = 2;
        start.sendOnStart = true;
        start._event.AddListener(() => manager.enabled = true);
        bar.gameObject.SetActive(false);
        sequence.healthBarObject = bar.gameObject;

        // The phases: the music rises; at 75 the ammo comes; the third brings the night and the alarm.
        var third = boss.GetComponent<BansheeThirdPhaseOverrideController>();
        var basic = new[] { BossManager.Move.PussMissile, BossManager.Move.AOE, BossManager.Move.Scream };
        var all = new[] { BossManager.Move.PussMissile, BossManager.Move.AOE, BossManager.Move.Scream, BossManager.Move.Lasers, BossManager.Move.Turrets };
        manager.phases = new[] { new BossManager.Phase { health = boss._health, moves = basic }, new BossManager.Phase { health = 800, moves = all }, new BossManager.Phase { health = 400, moves = all } };
        for (int i = 0; i < 3; i++)
        {
            float intensity = 50 + 25 * i;
            (manager.phases[i].startEvent = new UnityEngine.Events.UnityEvent()).AddListener(() => sequence.musicIntensity = intensity);
        }
        manager.phases[2].startEvent.AddListener(third.ExitLightEnterNight);
        manager.phases[2].startEvent.AddListener(sequence.AlarmSequence);

        // The boss dead: the fight is over.
        var over = new GameObject("Boss Check").AddComponent<CheckEnemiesDead>();
        over.enemiesToCheck.Add(boss);
        over.eventAfter.AddListener(() => over.enabled = false);
        over.eventAfter.AddListener(() => bar.gameObject.SetActive(false));
        over.eventAfter.AddListener(() => attacks.ToggleBossLights(false));
        over.eventAfter.AddListener(sequence.musicPlayer.Stop);

        var view = new GameObject("Boss Camera").AddComponent<Camera>();
        view.targetTexture = new RenderTexture(1, 1, 0);
        var depth = new GameObject("Boss Depth Camera").AddComponent<Camera>();
        depth.transform.SetParent(view.transform, false);
        depth.targetTexture = new RenderTexture(1, 1, 0);
        view.gameObject.AddComponent<BossCamera>()._amount = 4;
    }

    /// <summary>A door (saved) that slides the object between closed and open, both in world space.</summary>
    static Door Lift(GameObject go, Vector3 closed, Vector3 open, float speed = 5)
    {
        if (!go.GetComponent<GenericSerializationClass>()) go.AddComponent<GenericSerializationClass>();
        go.transform.position = closed;
        var door = go.AddComponent<Door>();
        door.closedPosition = closed;
        door.openPosition = open;
        door.slideSpeed = speed;
        return door;
    }

    /// <summary>
    /// The crusher: a pedestal carrying a health pickup. Stepping near it the first time sends it
    /// up into the ceiling slab (crushing whoever rides it) and back down slowly; taken, it sinks
    /// empty. Its steam (ParticleSystemEventSystem) lights the warning lamp while it moves up.
    /// </summary>
    static void Crusher()
    {
        var pedestal = Level.Box("Crusher", new Vector3(40, 0.5f, -40), new Vector3(2, 2, 2));
        pedestal.AddComponent<MeshRenderer>().materials = new[] { Assets.Material("Crusher Light On") };
        var door = pedestal.AddComponent<Door>();
        door.closedPosition = pedestal.transform.position;
        door.openPosition = new Vector3(40, 4, -40);
        door.finishSound = "event:/Misc. SFX/Crusher Stop";
        var ceiling = Level.Box("Crusher Ceiling", new Vector3(40, 5.75f, -40), new Vector3(4, 0.5f, 4));
        var crush = pedestal.AddComponent<CrushScript>();
        crush.detectsAgainst = new[] { ceiling.GetComponent<Collider>() };
        crush.detectionMask = 1 | 1 << Player.Layer;
        crush.center = new Vector3(0, 2, 0);
        crush.size = new Vector3(1.8f, 2, 1.8f);

        var crushers = pedestal.AddComponent<L7Crushers>();
        crushers.matSetOn = new[] { Assets.Material("Crusher Light On") };
        crushers.matSetOff = new[] { Assets.Material("Crusher Light Off") };
        crushers.noItemHeight = -0.5f;
        crushers.secondHeight = 0.5f;
        var alarm = new GameObject("Crusher Alarm").AddComponent<StudioEventEmitter>();
        alarm.transform.SetParent(pedestal.transform, false);
        alarm.Event = "event:/Misc. SFX/Crusher Alarm";
        crushers.eventEmitter = alarm;
        var health = Pickups.Health("Crusher Health", new Vector3(40, 2, -40), 25, 0, true, 0);
        health.shouldHavePhysics = false;
        health.despawn = false;
        health.pickupRadius = 2;
        crushers.pickup = health.transform;
        door.openEvent.AddPersistentListener(crushers, nameof(L7Crushers.FirstLower));

        var zone = Level.Trigger("Crusher Zone", new Vector3(40, 2, -40), new Vector3(10, 4, 10));
        zone.AddComponent<SendEventOnCollision>().collisionEvent.AddListener(crushers.Trigger);

        var steam = new GameObject("Crusher Steam").AddComponent<ParticleSystem>();
        steam.transform.SetParent(pedestal.transform, false);
        door.openEvent.AddPersistentListener(steam, nameof(ParticleSystem.Play));
        door.closeEvent.AddPersistentListener(steam, nameof(ParticleSystem.Stop));
        var lamp = new GameObject("Crusher Warning Lamp").AddComponent<Light>();
        lamp.transform.position = new Vector3(44, 4, -40);
        lamp.enabled = false;
        var events = steam.gameObject.AddComponent<ParticleSystemEventSystem>();
        events.enableEvent.AddListener(() => lamp.enabled = true);
        events.disableEvent.AddListener(() => lamp.enabled = false);
    }

    static void Laser(string name, Vector3 position, C1L7LaserDoors.SequenceSegment segments, bool alongZ = false)
    {
        var laser = Level.Box(name, position, alongZ ? new Vector3(0.2f, 10, 6) : new Vector3(6, 10, 0.2f));
        laser.AddComponent<MeshRenderer>();
        laser.AddComponent<C1L7LaserDoor>().partOfSegment = segments;
    }
}
