using UnityEngine;

/// <summary>
/// "C1L1": Combat: weapon pickups and enemies of each kind.
/// </summary>
public static class C1L1Scene
{
    public static void Build() => Level.Build("C1L1", StoryProgression.C1L1, "C1L2", new Vector3(0, 1.1f, 0), Content);

    static void Content()
    {
        WeaponsArea();
        EnemyRooms();
        // Past both rows of rooms, in the north-east corner at the end of the way up their east
        // side: the exit.
        Level.Exit(new Vector3(98.5f, 1.9f, 98.5f));
    }

    /// <summary>The north: two rows of rooms (z 35 to 63 and 68 to 96, seven of 24 m from x -84 to
    /// 84), one for each enemy kind, standing at the far (north) end of its room facing its door.</summary>
    static void EnemyRooms()
    {
        Enemies.Make(Enemies.Kind.Gunner, Room("Gunner Room", -72, 49) + new Vector3(0, 0, 22), 180);
        // A sentry holds its post past the baffle for a while once it sees the player; a second
        // gunner waits behind the baffle, out of sight of the room, near enough to be pushed aside.
        var door = Room("Sentry Room", -48, 49);
        var sentry = Enemies.Make(Enemies.Kind.Gunner, door + new Vector3(0, 0, 5)).GetComponent<EnemyPathFinding>();
        sentry.stayStill = true;
        sentry.stayStillTime = 4;
        Enemies.Make(Enemies.Kind.Gunner, door + new Vector3(0, 0, 1.5f));
        // The multi-attack enemy holds its place until the player is past its door.
        door = Room("Multi Attack Room", -24, 49);
        var multi = Enemies.Make(Enemies.Kind.MultiAttack, door + new Vector3(0, 0, 22), 180);
        multi.GetComponent<EnemyPathFinding>().stayStill = true;
        multi.gameObject.AddComponent<UnstayStillIfDisabled>().checkerObject = Wake("Multi Attack Wake", door + new Vector3(0, 1.5f, 7));
        Enemies.Make(Enemies.Kind.Randomized, Room("Randomized Room", 0, 49) + new Vector3(0, 0, 22), 180);
        Enemies.Make(Enemies.Kind.Stalker, Room("Stalker Room", 24, 49) + new Vector3(0, 0, 22), 180);
        Enemies.Make(Enemies.Kind.Pulper, Room("Pulper Room", 48, 49) + new Vector3(0, 0, 22), 180);
        Enemies.Make(Enemies.Kind.Watcher, Room("Watcher Room", 72, 49) + new Vector3(0, 0, 22), 180);

        // The flyer's room has a pillar to hide behind, and the path nodes around it.
        door = Room("Flyer Room", -72, 82);
        Level.Box("Flyer Pillar", door + new Vector3(0, 5, 14), new Vector3(4, 10, 2));
        Enemies.Make(Enemies.Kind.Flyer, door + new Vector3(0, 5, 22), 180);
        var master = new GameObject("Arial Path Master").AddComponent<ArialPathMaster>();
        foreach (var z in new[] { 8, 14, 20, 25 })
            foreach (var x in new[] { -8, 0, 8 })
                if (x != 0 || z != 14) master.AddNode(door + new Vector3(x, 5, z));
        master.FindPaths(false);
        // The spawnling waits until the player is past its door.
        door = Room("Spawnling Room", -48, 82);
        var spawnling = Enemies.Make(Enemies.Kind.Spawnling, door + new Vector3(0, 0, 22), 180);
        var chase = new GameObject("Spawnling Chase").AddComponent<ChaseIfDisabled>();
        chase.enemies = new System.Collections.Generic.List<EnemyPathFinding> { spawnling.GetComponent<EnemyPathFinding>() };
        chase.checkerObject = Wake("Spawnling Wake", door + new Vector3(0, 1.5f, 7));
        chase.desiredCheckObjectState = false;
        Enemies.Make(Enemies.Kind.Turret, Room("Turret Room", -24, 82) + new Vector3(0, 0, 22), 180);
        Enemies.Make(Enemies.Kind.Ratakthul, Room("Ratakthul Room", 0, 82) + new Vector3(0, 0, 22), 180);
        Enemies.Make(Enemies.Kind.Pung, Room("Pung Room", 24, 82) + new Vector3(0, 0, 22), 180);
        // Two scientists, the second in a grinder that hurts the enemies in it.
        door = Room("Scientist Room", 48, 82);
        Enemies.Make(Enemies.Kind.Scientist, door + new Vector3(-4, 0, 20), 180);
        // When the first scientist is dead, the health it kept locked away is left in the room.
        var watch = new GameObject("Scientist Watch").AddComponent<WhenScientistsAreDead>();
        watch.scientist = Object.FindObjectOfType<Scientist>();
        var reward = Pickups.Health("Lab Health", door + new Vector3(-4, 1, 16), 25, 0).gameObject;
        reward.SetActive(false);
        watch.eventInvoke.AddListener(() => reward.SetActive(true));
        Enemies.Make(Enemies.Kind.Scientist, door + new Vector3(6, 0, 22), 180);
        var grinder = new GameObject("Grinder").AddComponent<EnemyDamageOverTime>();
        grinder.transform.position = door + new Vector3(6, 1, 22);
        grinder.damagePerTick = 5;
        grinder.damageBox = new Vector3(1, 1, 1);
    }

    /// <summary>A room 24 by 28 m and 10 m high centred at (x, z), entered by a 4 m door in its south
    /// wall, behind a baffle that keeps eyes outside off the room's north end. Returns the door.</summary>
    static Vector3 Room(string name, float x, float z)
    {
        Level.Box(name + " North Wall", new Vector3(x, 5, z + 14), new Vector3(24, 10, 1));
        Level.Box(name + " West Wall", new Vector3(x - 12, 5, z), new Vector3(1, 10, 28));
        Level.Box(name + " East Wall", new Vector3(x + 12, 5, z), new Vector3(1, 10, 28));
        Level.Box(name + " South Wall 1", new Vector3(x - 7, 5, z - 14), new Vector3(10, 10, 1));
        Level.Box(name + " South Wall 2", new Vector3(x + 7, 5, z - 14), new Vector3(10, 10, 1));
        Level.Box(name + " Baffle", new Vector3(x, 5, z - 11), new Vector3(8, 10, 1));
        return new Vector3(x, 0, z - 14);
    }

    /// <summary>A trigger that turns itself off when the player walks in: what wakes the enemies
    /// watching it.</summary>
    static GameObject Wake(string name, Vector3 position)
    {
        var wake = Level.Box(name, position, new Vector3(22, 3, 2));
        wake.layer = 2;
        wake.GetComponent<BoxCollider>().isTrigger = true;
        wake.AddComponent<SendEventOnCollision>().collisionEvent.AddListener(() => wake.SetActive(false));
        return wake;
    }

    /// <summary>The south-east: a row of weapon pickups (z -30), and south of it two walled rooms
    /// (x 40 to 100) entered by doors in their west walls: the range (z -70 to -50, door at z -60)
    /// with a gunner before a reflecting plate and shoot targets, and the pit (z -100 to -70, door
    /// at z -93.5) with two gunners and a target.</summary>
    static void WeaponsArea()
    {
        var weapons = Weapons.All();
        for (int i = 0; i < weapons.Count; i++)
            Weapons.Pickup(weapons[i], new Vector3(45 + 5 * i, 0.5f, -30));

        Level.Box("Range North Wall", new Vector3(70, 3, -50), new Vector3(60, 6, 1));
        Level.Box("Range West Wall 1", new Vector3(40, 3, -54), new Vector3(1, 6, 8));
        Level.Box("Range West Wall 2", new Vector3(40, 3, -66), new Vector3(1, 6, 8));
        Level.Box("Range South Wall", new Vector3(70, 3, -70), new Vector3(60, 6, 1));
        Level.Box("Pit West Wall 1", new Vector3(40, 3, -81), new Vector3(1, 6, 22));
        Level.Box("Pit West Wall 2", new Vector3(40, 3, -97.5f), new Vector3(1, 6, 5));

        Enemies.Make(Enemies.Kind.Gunner, new Vector3(60, 0, -60), -90);
        Level.Box("Reflector", new Vector3(72, 2, -60), new Vector3(1, 4, 4)).tag = "Reflectable";
        Target("Range Target 1", new Vector3(90, 1.5f, -52));
        Target("Range Target 2", new Vector3(90, 1.5f, -68));
        Enemies.Make(Enemies.Kind.Gunner, new Vector3(70, 0, -80), -90);
        Enemies.Make(Enemies.Kind.Gunner, new Vector3(85, 0, -92), -90);
        Target("Pit Target", new Vector3(95, 1.5f, -85));
    }

    /// <summary>A ShootTarget: one shot turns it off and fires its interact event.</summary>
    static void Target(string name, Vector3 position)
    {
        var target = Level.Box(name, position, new Vector3(1, 1, 1));
        target.AddComponent<MeshRenderer>();
        target.AddComponent<FMODUnity.StudioEventEmitter>().Event = "event:/Misc. SFX/Target Hit";
        target.AddComponent<ShootTarget>().offMat = Assets.Material("Target Off");
    }
}
