using FMODUnity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "C1L7": The end of chapter 1. Scripted level events (job 18) in the south half (z &lt; 0); the
/// north half is left for the boss fight.
/// West: the laser corridor (three laser doors cycling their phases) into the arena; entering it
/// shuts the lasers behind (the fight) and wakes the gunners; when all are dead the exit door and
/// its laser open and a reward teleports in. East: the crusher guarding its pickup, the gate cell
/// and the gate to the lower floor, a segment of its own with its spawn and ambient colour.
/// </summary>
public static class C1L7Scene
{
    public static void Build() => Level.Build("C1L7", StoryProgression.C1L7, "End Game", new Vector3(0, 1.1f, 0), Content);

    const C1L7LaserDoors.SequenceSegment I1 = C1L7LaserDoors.SequenceSegment.Interval1, I2 = C1L7LaserDoors.SequenceSegment.Interval2,
        I3 = C1L7LaserDoors.SequenceSegment.Interval3, Finished = C1L7LaserDoors.SequenceSegment.Finished;

    static void Content()
    {
        // The laser doors: each corridor laser is off in its own interval, the arena entrance in
        // every interval, the exit laser only once the fight is finished.
        var lasers = new GameObject("Laser Doors").AddComponent<C1L7LaserDoors>();
        lasers.gameObject.AddComponent<GenericSerializationClass>();
        lasers.normalTexture = Mat("Laser");
        lasers.whiteTexture = Mat("Laser Flash");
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
        var exit = Level.Box("Arena Exit Door", new Vector3(-20, 2, -76), new Vector3(0.5f, 4, 6)).AddComponent<Door>();
        exit.closedPosition = exit.transform.position;
        exit.openPosition = exit.transform.position + new Vector3(0, 4, 0);
        exit.finishSound = "event:/Misc. SFX/Doors/Door Stop";

        // The gunners wait still until the player walks in; the entry trigger shuts the lasers
        // and turns itself off, which sets them loose.
        var gunners = new GameObject("Arena Gunners").transform;
        gunners.SetParent(Level.AllDifficulties, false);
        var entry = Trigger("Arena Entry", new Vector3(-40, 2, -56), new Vector3(6, 4, 4));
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

        // All gunners dead: the lasers finish, the exit opens, the reward comes; once.
        var check = new GameObject("Arena Check").AddComponent<CheckEnemiesDead>();
        check.parents = new[] { gunners.gameObject };
        check.eventAfter.AddListener(lasers.Finish);
        check.eventAfter.AddListener(() => exit.ToggleOpen(true));
        check.eventAfter.AddListener(rewardDelay.Invoke);
        check.eventAfter.AddListener(() => check.enabled = false);

        Crusher();

        // The gate to the lower floor shows once the arena's captain is dead and the gate cell is
        // taken. The segments: the main floor and the lower floor, each with its spawn and light.
        var handler = new GameObject("Level Segments").AddComponent<LevelSegmentHandler>();
        handler.gameObject.AddComponent<GenericSerializationClass>();
        var canvas = Ui.Canvas("Segment Canvas");
        handler.blackout = Ui.Image("Segment Blackout", canvas.transform);
        handler.blackout.color = new Color(0, 0, 0, 0);
        var main = Segment("Main Floor", new Vector3(10, 1.1f, -60), 180, new Color(0.5f, 0.5f, 0.5f));
        var lower = Segment("Lower Floor", new Vector3(80, 1.1f, -85), 0, new Color(0.1f, 0.2f, 0.4f));
        lower.segmentParent.SetActive(false);
        foreach (var other in lower.otherParents) other.SetActive(false);
        handler.segments = new[] { main, lower };

        var gate = Trigger("Lower Floor Gate", new Vector3(20, 2, -70), new Vector3(4, 4, 4));
        gate.transform.SetParent(main.segmentParent.transform, true);
        gate.AddComponent<GenericSerializationClass>();
        gate.AddComponent<SendEventOnCollision>().collisionEvent.AddListener(() => handler.ChangeSegment(1));
        gate.SetActive(false);
        var back = Trigger("Main Floor Gate", new Vector3(80, 2, -92), new Vector3(4, 4, 2));
        back.transform.SetParent(lower.segmentParent.transform, true);
        back.AddComponent<SendEventOnCollision>().collisionEvent.AddListener(() => handler.ChangeSegment(0));

        var cell = Pickups.Health("Gate Cell", new Vector3(26, 1, -64), 10, 0);
        cell.despawn = false;
        var gateCheck = new GameObject("Gate Check").AddComponent<CheckInstancesExist>();
        gateCheck.objectsToCheck.Add(captain.gameObject);
        gateCheck.objectsToCheck.Add(cell.gameObject);
        gateCheck.checkConstant = true;
        gateCheck._event.AddListener(() => gate.SetActive(true));
    }

    /// <summary>
    /// The crusher: a pedestal carrying a health pickup. Stepping near it the first time sends it
    /// up into the ceiling slab (crushing whoever rides it) and back down slowly; taken, it sinks
    /// empty. Its steam (ParticleSystemEventSystem) lights the warning lamp while it moves up.
    /// </summary>
    static void Crusher()
    {
        var pedestal = Level.Box("Crusher", new Vector3(40, 0.5f, -40), new Vector3(2, 2, 2));
        pedestal.AddComponent<MeshRenderer>().materials = new[] { Mat("Crusher Light On") };
        var door = pedestal.AddComponent<Door>();
        door.closedPosition = pedestal.transform.position;
        door.openPosition = new Vector3(40, 4, -40);
        door.finishSound = "event:/Misc. SFX/Crusher Stop";
        var ceiling = Level.Box("Crusher Ceiling", new Vector3(40, 5.75f, -40), new Vector3(4, 0.5f, 4));
        var crush = pedestal.AddComponent<CrushScript>();
        crush.detectsAgainst = new[] { ceiling.GetComponent<Collider>() };
        crush.detectionMask = 1 | 1 << Player.Layer;
        crush.center = new Vector3(0, 2, 0);
        crush.size = new Vector3(0.9f, 1, 0.9f);

        var crushers = pedestal.AddComponent<L7Crushers>();
        crushers.matSetOn = new[] { Mat("Crusher Light On") };
        crushers.matSetOff = new[] { Mat("Crusher Light Off") };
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

        var zone = Trigger("Crusher Zone", new Vector3(40, 2, -40), new Vector3(10, 4, 10));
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

    static SegmentStructure Segment(string name, Vector3 spawn, float yRotation, Color ambient)
    {
        var parent = new GameObject(name);
        var point = new GameObject(name + " Spawn").transform;
        point.SetParent(parent.transform, false);
        point.position = spawn;
        point.rotation = Quaternion.Euler(0, yRotation, 0);
        var light = new GameObject(name + " Light");
        light.AddComponent<Light>().color = ambient;
        return new SegmentStructure { segmentParent = parent, otherParents = new[] { light }, segmentSpawn = point, ambiantLightColor = ambient, transitionTime = 2 };
    }

    static void Laser(string name, Vector3 position, C1L7LaserDoors.SequenceSegment segments, bool alongZ = false)
    {
        var laser = Level.Box(name, position, alongZ ? new Vector3(0.2f, 10, 6) : new Vector3(6, 10, 0.2f));
        laser.AddComponent<MeshRenderer>();
        laser.AddComponent<C1L7LaserDoor>().partOfSegment = segments;
    }

    /// <summary>A trigger volume the player walks into, on "Ignore Raycast" so shots and looks pass it.</summary>
    static GameObject Trigger(string name, Vector3 position, Vector3 size)
    {
        var go = Level.Box(name, position, size);
        go.layer = 2;
        go.GetComponent<BoxCollider>().isTrigger = true;
        return go;
    }

    static Material Mat(string name) => new Material((Shader)null) { name = name };
}
