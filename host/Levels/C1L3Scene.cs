using UnityEngine;

/// <summary>
/// "C1L3": Health, armour, hazards and death. Ahead of the spawn (+z) a pit of acid deeper
/// than the player's eyes; east of it a zone that kills at once; west of it a crusher that has come
/// down to head height. Across the pit a gunner that shoots at the player on the way; behind the
/// spawn (-z) a room with a Ratakthul that lobs its bombs at the player who comes in.
/// Past the pit, on the far side of the level: the exit.
/// </summary>
public static class C1L3Scene
{
    public static void Build() => Level.Build("C1L3", StoryProgression.C1L3, "C1L4", new Vector3(0, 1.1f, 0), Content);

    static void Content()
    {
        // The floor, 5 deep here, leaves a 10 x 10 pit at z 20..30.
        var floor = GameObject.Find("Floor");
        floor.transform.position = new Vector3(0, -2.5f, -40);
        floor.GetComponent<BoxCollider>().size = new Vector3(200, 5, 120);
        Level.Box("Floor North", new Vector3(0, -2.5f, 65), new Vector3(200, 5, 70));
        Level.Box("Floor West", new Vector3(-52.5f, -2.5f, 25), new Vector3(95, 5, 10));
        Level.Box("Floor East", new Vector3(52.5f, -2.5f, 25), new Vector3(95, 5, 10));
        Level.Box("Acid Pit Floor", new Vector3(0, -4.5f, 25), new Vector3(10, 1, 10));
        Level.Exit(new Vector3(0, 1.9f, 80));

        // The acid: ticks damage and bleed while the player stands in it, per difficulty.
        var acid = ScriptableObject.CreateInstance<LiquidStatSO>();
        acid.acid = true;
        acid.damageAmount = 10;
        acid.timesToTick = 3;
        acid.tickTime = 0.5f;
        var pool = Zone("Acid Pool", new Vector3(0, -2.5f, 25), new Vector3(10, 3, 10), acid);
        var perDifficulty = pool.AddComponent<DamageZoneDifficultyModifier>();
        perDifficulty.damagePerDifficulties = new[] { 5, 8, 10, 15, 20 };
        perDifficulty.tickTimePerDifficulty = new[] { 0.85f, 0.6f, 0.5f, 0.5f, 0.4f };
        new GameObject("Acid Surface").AddComponent<AcidCovering>().transform.position = new Vector3(0, -1, 25);

        var deathZone = ScriptableObject.CreateInstance<LiquidStatSO>();
        deathZone.instantDeath = true;
        Zone("Death Zone", new Vector3(30, 1.5f, 25), new Vector3(10, 3, 10), deathZone);

        // The crusher's press rests just above the player's head; its box reaches the floor.
        var press = Level.Box("Crusher", new Vector3(-30, 3.5f, 25), new Vector3(6, 2, 6));
        var crush = press.AddComponent<CrushScript>();
        crush.detectsAgainst = new Collider[] { GameObject.Find("Floor West").GetComponent<Collider>() };
        crush.detectionMask = 1 | 1 << Player.Layer;
        crush.center = new Vector3(0, -2.5f, 0);
        crush.size = new Vector3(5, 2.5f, 5);

        // Across the pit a gunner holds its post, its shots at the player on the way there. Behind
        // the spawn, in a room whose door is in its south wall, a Ratakthul's bombs burst on the
        // player who comes in.
        Enemies.Make(Enemies.Kind.Gunner, new Vector3(0, 0, 45), 180).GetComponent<EnemyPathFinding>().stayStill = true;
        Level.Box("Bomb Room North", new Vector3(0, 2.5f, -30), new Vector3(20, 5, 1));
        Level.Box("Bomb Room West", new Vector3(-10, 2.5f, -40), new Vector3(1, 5, 20));
        Level.Box("Bomb Room East", new Vector3(10, 2.5f, -40), new Vector3(1, 5, 20));
        Level.Box("Bomb Room South West", new Vector3(-6, 2.5f, -50), new Vector3(8, 5, 1));
        Level.Box("Bomb Room South East", new Vector3(6, 2.5f, -50), new Vector3(8, 5, 1));
        Enemies.Make(Enemies.Kind.Ratakthul, new Vector3(0, 0, -33), 180).GetComponent<EnemyPathFinding>().stayStill = true;

        // Melee, far west: each thing a punch's reach (1.5) north of a spot where the
        // player stands facing +z. At (-70, 0): a gunner in front, a second one beside it behind a
        // wall. At (-70, -10): a prop with two damage stages, a shootable target behind a wall.
        // At (-80, -10) a barrel; at (-80, 0) a corpse's gibs. A room walls them off from the rest
        // of the level (the gunners would spot the player anywhere in sight); its door is at the
        // south-west corner.
        Level.Box("Melee Room East", new Vector3(-60, 2.5f, -2.5f), new Vector3(1, 5, 35));
        Level.Box("Melee Room North", new Vector3(-80, 2.5f, 15), new Vector3(40, 5, 1));
        Level.Box("Melee Room South", new Vector3(-75, 2.5f, -20), new Vector3(30, 5, 1));
        foreach (var (name, x) in new[] { ("Melee Gunner", -70f), ("Walled Gunner", -68.8f) })
        {
            var gunner = Enemies.Make(Enemies.Kind.Gunner, new Vector3(x, 0, 1.5f), 180);
            gunner.name = name;
            gunner.GetComponent<EnemyPathFinding>().stayStill = true;
        }
        Level.Box("Melee Wall", new Vector3(-69.4f, 1.5f, 1.5f), new Vector3(0.1f, 3, 2.4f));
        var prop = Level.Box("Melee Prop", new Vector3(-70, 1, -8.5f), new Vector3(1, 1, 1));
        prop.AddComponent<SpriteRenderer>();
        prop.AddComponent<SpriteChanger>().animationInformation = new SpriteAnimation { diffuseMaps = new Sprite[0], emitMaps = new Sprite[0] };
        var propHealth = prop.AddComponent<PropHealth>();
        prop.GetComponent<GenericSerializationClass>().genericAttributes.specialSerialization.AddRange(new[] { 0, 0, 0, 0 });
        propHealth.healthLevels = new[] { 100, 80, 1 };
        propHealth.hitLevelSprites = new[] { Assets.Sprite("Crate Broken"), Assets.Sprite("Crate Damaged"), Assets.Sprite("Crate") };
        propHealth.hitLevelEmitSprites = propHealth.hitLevelSprites;
        propHealth.hitLevelSounds = new[] { "event:/Misc. SFX/Props/Break", "event:/Misc. SFX/Props/Crack" };
        propHealth.damageEffects = new[] { new GameObject("Crate Dust 1").AddComponent<ParticleSystem>(), new GameObject("Crate Dust 2").AddComponent<ParticleSystem>() };
        propHealth.gib = new GameObject("Crate Pieces");
        propHealth.gib.SetActive(false);
        propHealth.disableCol = true;
        Level.Box("Target Wall", new Vector3(-69.4f, 1.5f, -8.5f), new Vector3(0.1f, 3, 2.4f));
        Level.Box("Melee Target", new Vector3(-68.6f, 1, -8.5f), new Vector3(1, 2, 1)).AddComponent<GenericShootable>()._health = 30;
        var barrel = Level.Box("Melee Barrel", new Vector3(-80, 1, -8.5f), new Vector3(1, 2, 1));
        barrel.tag = "Barrel";
        barrel.AddComponent<SpriteRenderer>();
        var blast = barrel.AddComponent<Barrel>();
        blast.radius = 3;
        blast.visionMask = ~(1 << 2);
        blast.destroyedSprite = Assets.Sprite("Barrel Destroyed");
        blast.remnants = new GameObject("Barrel Remnants");
        blast.remnants.SetActive(false);
        // A corpse: its gib body takes melee damage until it bursts into pieces.
        var gib = Level.Box("Gib", new Vector3(-80, 0.5f, 1.5f), new Vector3(1, 1, 1), new GameObject("Corpse").transform);
        gib.tag = "Enemy";
        var gibs = gib.AddComponent<GibParent>();
        gibs.gibHealth = 30;
        gibs.gibSounds = new[] { "event:/Enemies/Gib" };
        gibs.piecesParent = Level.Box("Gib Piece", gib.transform.position, new Vector3(0.3f, 0.3f, 0.3f), gib.transform);
        gibs.piecesParent.AddComponent<Rigidbody>();
        gibs.gibs = new[] { new GibPart { gib = gibs.piecesParent } };
        gibs.piecesParent.SetActive(false);
    }

    /// <summary>A damage zone trigger on the Ignore Raycast layer, with its liquid's stats.</summary>
    static GameObject Zone(string name, Vector3 position, Vector3 size, LiquidStatSO stats)
    {
        var go = Level.Trigger(name, position, size);
        go.AddComponent<DamagePlayerZone>().statReference = stats;
        return go;
    }
}
