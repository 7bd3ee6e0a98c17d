using UnityEngine;

/// <summary>
/// The pickups the levels hold, and the save beacon the player places. Each pickup is a blank
/// sprite with a trigger sphere on layer 2 ("Ignore Raycast"), so shots, sight lines and the
/// interact ray pass it while the player's touch and a locker's overlap still find it.
/// </summary>
public static class Pickups
{
    public const int Layer = 2;

    /// <summary>The beacon the player places: saved, under its asset id, so a load builds it again.</summary>
    public static GameObject SaveBeaconPrefab() => Assets.Prefab("Save Beacon", go =>
        go.AddComponent<GenericSerializationClass>().genericAttributes.idForAssetSerialization = "Save Beacon");

    /// <summary>A health or armour pickup placed in a level: it stays (no despawn) and falls to the ground.</summary>
    public static HealthPickup Health(string name, Vector3 position, int health, int armor, bool respawning = false, float respawnTime = 10)
    {
        var p = Pickup(name, position).AddComponent<HealthPickup>();
        p.healthAmount = health;
        p.armorAmount = armor;
        p.despawn = false;
        p.respawning = respawning;
        p.respawnTime = respawnTime;
        p.collectSound = health > 0 ? "event:/Pickups/Health" : "event:/Pickups/Armor";
        return p;
    }

    public static AmmoPickup Ammo(string name, Vector3 position, string ammoType, int amount, bool respawning = false, float respawnTime = 5)
    {
        var p = Pickup(name, position).AddComponent<AmmoPickup>();
        p.ammoType = ammoType;
        p.ammoAmount = amount;
        p.respawning = respawning;
        p.respawnTime = respawnTime;
        p.collectSound = "event:/Pickups/Ammo";
        p.disabledSprite = Assets.Sprite(name + " Disabled");
        p.flashSprite = Assets.Sprite(name + " Flash");
        return p;
    }

    public static Key Key(string name, Vector3 position, Key.KeyColor color)
    {
        var k = Pickup(name, position).AddComponent<Key>();
        k.keyColor = color;
        return k;
    }

    public static SaveBeaconPickup SaveBeacon(string name, Vector3 position)
    {
        var go = Pickup(name, position);
        var p = go.AddComponent<SaveBeaconPickup>();
        p.pickupSound = "event:/Pickups/Save Beacon";
        p.regularAnimatorController = new RuntimeAnimatorController { name = "Save Beacon Pickup" };
        p.doubleAnimatorController = new RuntimeAnimatorController { name = "Save Beacon Pickup Double" };
        go.AddComponent<Animator>().runtimeAnimatorController = p.regularAnimatorController;
        p.ps = new GameObject("Pickup Particles").AddComponent<ParticleSystem>();
        p.ps.transform.SetParent(go.transform, false);
        return p;
    }

    /// <summary>A powerup of kind T, tagged "Powerup" as the player's stats pick it up, its sprite billboarded.</summary>
    public static T Powerup<T>(string name, Vector3 position, Color vignette, float length = 15) where T : Powerup
    {
        var go = Pickup(name, position);
        go.tag = "Powerup";
        go.AddComponent<Billboard>();
        var p = go.AddComponent<T>();
        p.vignetteColor = vignette;
        p.powerupLength = length;
        p.notifSprite = Assets.Sprite(name + " Notification");
        string sound = "event:/Misc. SFX/Powerups/" + name;
        p.pickupSound = sound + "/Pickup";
        p.drainSound = sound + "/Drain";
        switch (p)
        {
            case BloodFury fury:
                fury.bust = new RuntimeAnimatorController { name = "Bust Blood Fury" };
                fury.bfMelee = new RuntimeAnimatorController { name = "Hand Blood Fury" };
                fury.normalMelee = PlayerHand()?.runtimeAnimatorController;
                break;
            case RingOfInvincibility ring:
                ring.bust = new RuntimeAnimatorController { name = "Bust Invincible" };
                break;
            case EldritchWalker walker:
                walker.bust = new RuntimeAnimatorController { name = "Bust Eldritch" };
                walker.bustDamaged1 = new RuntimeAnimatorController { name = "Bust Eldritch Damaged 1" };
                walker.bustDamaged2 = new RuntimeAnimatorController { name = "Bust Eldritch Damaged 2" };
                break;
        }
        return p;
    }

    /// <summary>
    /// A locker facing -z: a door on a hinge that the interact key opens, and the point inside
    /// (LockerDisable) where pickups wait, frozen, until the door opens. Returns that point.
    /// </summary>
    public static Transform Locker(string name, Vector3 position)
    {
        var root = new GameObject(name);
        root.transform.position = position;
        root.AddComponent<GenericSerializationClass>();
        var locker = root.AddComponent<Locker>();
        var hinge = new GameObject("Door Hinge");
        hinge.transform.SetParent(root.transform, false);
        hinge.transform.localPosition = new Vector3(-0.5f, 1, -0.6f);
        var door = Level.Box(name + " Door", Vector3.zero, new Vector3(1, 2, 0.1f), hinge.transform);
        door.transform.localPosition = new Vector3(0.5f, 0, 0);
        Level.Interact(door, locker.ToggleDoor);
        locker.doorTransform = hinge.transform;
        locker.doorCollider = door.GetComponent<Collider>();
        locker.openEuler = new Vector3(0, 100, 0);
        locker.openEvent = "event:/Misc. SFX/Locker/Open";
        locker.closeEvent = "event:/Misc. SFX/Locker/Close";
        var inside = new GameObject("Locker Inside");
        inside.transform.SetParent(root.transform, false);
        inside.transform.localPosition = new Vector3(0, 1, 0);
        inside.AddComponent<LockerDisable>().mask = 1 << Layer;
        return inside.transform;
    }

    static Animator PlayerHand() => GameObject.FindWithTag("Player")?.GetComponent<PlayerMelee>().hand.GetComponent<Animator>();

    static GameObject Pickup(string name, Vector3 position)
    {
        var go = new GameObject(name) { layer = Layer };
        go.transform.position = position;
        go.AddComponent<SpriteRenderer>().sprite = Assets.Sprite(name);
        go.AddComponent<GenericSerializationClass>(); // saved, so a pickup taken stays gone after a load
        var col = go.AddComponent<SphereCollider>();
        col.radius = 0.5f;
        col.isTrigger = true;
        return go;
    }
}
