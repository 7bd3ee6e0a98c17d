using UnityEngine;

/// <summary>
/// "C1L2": Pickups and powerups. Ahead of the spawn (x 0, along +z): health, ammo, the
/// blue key, a second ammo pickup and, further on, the exit. West (x -20): armour, a large health,
/// the green and pink keys, a save beacon and a respawning ammo pickup. East (x 20): the four
/// powerups and a gunner, in a room. Far west (x -40): a locker with health and ammo
/// inside. Far north (x -50): a power cell and the power station that takes it and lights
/// its switch.
/// </summary>
public static class C1L2Scene
{
    public static void Build() => Level.Build("C1L2", StoryProgression.C1L2, "C1L3", new Vector3(0, 1.1f, 0), Content);

    static void Content()
    {
        Pickups.Health("Health Pickup", new Vector3(0, 1, 12), 25, 0);
        Pickups.Ammo("Ammo Pickup", new Vector3(0, 0.5f, 20), "Bullets", 20).gameObject.AddComponent<Gravitate>();
        Pickups.Key("Blue Key", new Vector3(0, 1, 28), Key.KeyColor.Blue);
        Pickups.Ammo("Second Ammo Pickup", new Vector3(0, 0.5f, 36), "Bullets", 20).gameObject.AddComponent<Gravitate>();
        Level.Exit(new Vector3(0, 1.9f, 80));

        Pickups.Health("Armour Pickup", new Vector3(-20, 1, 12), 0, 25);
        Pickups.Health("Large Health Pickup", new Vector3(-20, 1, 20), 100, 0);
        Pickups.Key("Green Key", new Vector3(-20, 1, 28), Key.KeyColor.Green);
        Pickups.Key("Pink Key", new Vector3(-20, 1, 36), Key.KeyColor.Pink);
        Pickups.SaveBeacon("Save Beacon Pickup", new Vector3(-20, 1, 44));
        Pickups.Ammo("Respawning Ammo Pickup", new Vector3(-20, 0.5f, 52), "Bullets", 10, true, 5);

        Pickups.Powerup<AmmoPowerup>("Ammo Powerup", new Vector3(20, 1, 12), Color.yellow);
        Pickups.Powerup<BloodFury>("Blood Fury", new Vector3(20, 1, 20), Color.red);
        Pickups.Powerup<RingOfInvincibility>("Ring Of Invincibility", new Vector3(20, 1, 28), Color.white);
        Pickups.Powerup<EldritchWalker>("Eldritch Walker", new Vector3(20, 1, 36), new Color(0.5f, 0, 1));
        // A gunner that chases and shoots the player in the powerups' room (the ring keeps it
        // from hurting, the eldritch walker makes it idle); the room's door is in its south wall.
        Level.Box("Powerup Room West", new Vector3(10, 2.5f, 26), new Vector3(1, 5, 42));
        Level.Box("Powerup Room East", new Vector3(30, 2.5f, 26), new Vector3(1, 5, 42));
        Level.Box("Powerup Room North", new Vector3(20, 2.5f, 47), new Vector3(20, 5, 1));
        Level.Box("Powerup Room South West", new Vector3(13.5f, 2.5f, 5), new Vector3(7, 5, 1));
        Level.Box("Powerup Room South East", new Vector3(26.5f, 2.5f, 5), new Vector3(7, 5, 1));
        Enemies.Make(Enemies.Kind.Gunner, new Vector3(20, 0, 44), 180).name = "Sentry";

        var inside = Pickups.Locker("Locker", new Vector3(-40, 0, 20));
        Pickups.Health("Locker Health", inside.position, 10, 0).shouldHavePhysics = false;
        Pickups.Ammo("Locker Ammo", inside.position, "Bullets", 15);

        PowerCell("Power Cell", new Vector3(-50, 1, 70));
        PowerStation("Power Station", new Vector3(-50, 1.5f, 86));
    }

    /// <summary>A power cell: an objective item the player walks into (its save keeps it taken).</summary>
    internal static void PowerCell(string name, Vector3 position)
    {
        var go = Level.Box(name, position, new Vector3(1, 2, 1));
        go.AddComponent<GenericSerializationClass>();
        go.layer = 2;
        go.GetComponent<BoxCollider>().isTrigger = true;
        Assets.Set(go.AddComponent<ObjectiveItem>(), "collectSound", "event:/Pickups/Objective");
        go.GetComponent<ObjectiveItem>().powerCoreNotif = Assets.Sprite("Power Cell");
    }

    /// <summary>A power station (its save keeps the cell placed). Its interact, on the south face,
    /// shows once a cell is carried and places it; then the station's switch lights.</summary>
    internal static L2VilePlacement PowerStation(string name, Vector3 position)
    {
        var station = Level.Box(name, position, new Vector3(2, 3, 1));
        station.AddComponent<MeshRenderer>().materials = new[] { Assets.Material("Power Station") };
        station.AddComponent<GenericSerializationClass>();
        var vile = station.AddComponent<L2VilePlacement>();
        vile.offsetForAnimation = 1f / 16;
        vile.animationCycleSpeed = 0.1f;
        vile.frames = 10;
        vile.placeSound = "event:/Misc. SFX/Power Cell Place";
        vile.noPlaceSound = "event:/Misc. SFX/Power Cell Refuse";
        vile.noPlaceVoiceClip = "event:/Player/Caroline/Global/Won't Open";
        var slot = Level.Box(name + " Slot", Vector3.zero, new Vector3(2, 3, 0.1f), station.transform);
        slot.transform.localPosition = new Vector3(0, 0, -0.55f);
        // The station itself refuses a press without a cell.
        var use = Level.Interact(slot, vile.Place);
        use.enabled = false;
        slot.AddComponent<C1L2HeadPlacement>();
        vile.powerStationInteract = slot;
        var light = new GameObject(name + " Switch");
        light.transform.SetParent(station.transform, false);
        light.transform.localPosition = new Vector3(0, 2, -0.6f);
        light.AddComponent<SpriteRenderer>().sprite = Assets.Sprite("Switch On");
        var changer = light.AddComponent<SpriteChanger>();
        changer.animationInformation = new SpriteAnimation { diffuseMaps = new Sprite[0], emitMaps = new Sprite[0] };
        changer.enabled = false;
        vile.switchSpriteChangers = new[] { changer };
        vile.endSwitchObject = light;
        light.SetActive(false);
        return vile;
    }
}
