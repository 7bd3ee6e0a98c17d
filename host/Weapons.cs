using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's Weapon assets and ammo types, as plain data, with the prefabs their shots spawn
/// (hitscan tracers, projectiles, the explosion, the Eviscerator's blade, the Cremator's flame and
/// burn), the gun animator data GunScript plays and waits on, and the weapon pickup.
/// </summary>
public static class Weapons
{
    const int Geometry = 1, Enemy = 1 << Enemies.Layer;

    static List<Weapon> assets;

    /// <summary>The inventory's weapons in slot order; the pistol is found from the start. They are
    /// project assets: made once a launch, so what the game sets on them (found) lasts from scene
    /// to scene, as it does in Unity.</summary>
    public static List<Weapon> All() => new List<Weapon>(assets ??= Make());

    /// <summary>A new launch makes the assets afresh.</summary>
    public static void Reset() => assets = null;

    static List<Weapon> Make()
    {
        var explosion = Explosion();
        var pistol = Make("Pistol", "Bullets", 10, 20, 0.3f, Color.yellow, Shot("Pistol Tracer", 600, true));
        pistol.found = true;
        var repeater = Make("Repeater", "Rounds", 30, 60, 0.12f, new Color(0, 1, 1), Shot("Repeater Tracer", 600, true));
        repeater.assaultRifle = true;
        repeater.firingMode = Weapon.FiringMode.Auto;
        var plasma = Make("Plasma Rifle", "Plasma", 15, 40, 0.15f, Color.green, Shot("Plasma Bolt", 60, false));
        plasma.firingMode = Weapon.FiringMode.Auto;
        var rocket = Make("Rocket Launcher", "Rockets", 40, 8, 0.8f, Color.red, Rocket(explosion));
        var eviscerator = Make("Eviscerator", "Blades", 35, 10, 0.6f, Color.white, Blade());
        var cremator = Make("Cremator", "Fuel", 8, 100, 0.1f, new Color(1, 0.5f, 0), Flame());
        cremator.holdToFire = true;
        cremator.firingMode = Weapon.FiringMode.Auto;
        cremator.animatorController.AddState("Shooting", 0.5f, true)
            .AddTransition(null, "Shooting", true, "Shooting").AddTransition("Shooting", "Shooting", false, "Idle");
        return new List<Weapon> { pistol, repeater, plasma, rocket, eviscerator, cremator };
    }

    /// <summary>One entry per weapon's ammo type, the pistol's first.</summary>
    public static List<AmmoTypes> Ammo() => new List<AmmoTypes>
    {
        new AmmoTypes { ammoName = "Bullets", currentAmmo = 50, maxAmmo = 200 },
        new AmmoTypes { ammoName = "Rounds", currentAmmo = 0, maxAmmo = 300 },
        new AmmoTypes { ammoName = "Plasma", currentAmmo = 0, maxAmmo = 200 },
        new AmmoTypes { ammoName = "Rockets", currentAmmo = 0, maxAmmo = 30 },
        new AmmoTypes { ammoName = "Blades", currentAmmo = 0, maxAmmo = 50 },
        new AmmoTypes { ammoName = "Fuel", currentAmmo = 0, maxAmmo = 300 },
    };

    /// <summary>A weapon lying in a level: walking onto it gives the player that weapon.</summary>
    public static GameObject Pickup(Weapon weapon, Vector3 position)
    {
        var go = new GameObject(weapon.itemName + " Pickup") { layer = Pickups.Layer };
        go.transform.position = position;
        go.AddComponent<SpriteRenderer>().sprite = weapon.icon;
        var trigger = go.AddComponent<SphereCollider>();
        trigger.isTrigger = true;
        trigger.radius = 1;
        go.AddComponent<WeaponPickup>().weapon = weapon;
        return go;
    }

    /// <summary>The explosion rockets, Boom Power and Rocket Woman leave: it hurts what is in its radius.</summary>
    public static GameObject Explosion() => Assets.Prefab("Explosion", go =>
    {
        var e = go.AddComponent<ProjectileExplosionScript>();
        e.damage = 60;
        e.radius = 5;
        e.playerShakeRadius = 6;
        e.playerDamage = 20;
        e.mask = Geometry | Enemy | 1 << Player.Layer;
        go.AddComponent<ParticleSystem>();
    });

    static Weapon Make(string name, string ammoType, int damage, int ammo, float fireRate, Color color, GameObject projectile)
    {
        var w = ScriptableObject.CreateInstance<Weapon>();
        w.name = w.itemName = w.realItemName = name;
        w.pickupString = "You got the " + name;
        w.tutorialBodyText = "Press <shoot> to fire the " + name + ".";
        w.damage = damage;
        w.ammo = ammo;
        w.fireCost = 1;
        w.ammoType = ammoType;
        w.fireRate = fireRate;
        w.firingMode = Weapon.FiringMode.Semiauto;
        w.firingSounds = new[] { "event:/Weapons/" + name + "/Fire" };
        w.swapSound = "event:/Weapons/" + name + "/Swap";
        w.oneLiner = "event:/Player/Caroline/Weapon Lines/" + name;
        w.icon = Assets.Sprite(name);
        w.crosshair = Assets.Sprite(name + " Crosshair");
        w.ammoIcon = Assets.Sprite(ammoType);
        w.ammoColor = color;
        w.projectile = projectile;
        // GunScript plays "Shoot" per shot; the animation returns to "Idle" by itself.
        w.animatorController = new RuntimeAnimatorController { name = name };
        w.animatorController.AddState("Idle", 1, true).AddState("Shoot", 0.2f, false, "Idle");
        return w;
    }

    /// <summary>A Projectile moving itself and sweeping for hits; hitscan tracers and rockets leave a trail.</summary>
    static GameObject Shot(string name, int speed, bool trail) => Assets.Prefab(name, go => AddProjectile(go, name, speed, trail));

    static Projectile AddProjectile(GameObject go, string name, int speed, bool trail)
    {
        var p = go.AddComponent<Projectile>();
        p.type = Projectile.Type.New;
        p.travelSpeed = speed;
        p.radius = 0.3f;
        p.geoRadius = 0.1f;
        p.maxLifetime = 3;
        p.detectionMask = Geometry;
        p.enemyMask = Enemy;
        p.impact = Assets.Prefab(name + " Impact");
        p.enemyImpact = Spray(name + " Spray");
        if (trail)
        {
            p.trailGraphic = Level.Child("Trail", go.transform).AddComponent<TrailMesh>();
            p.trailGraphic.desiredScaleNormal = new Vector3(1, 1, 20);
        }
        else p.spriteGraphic = Level.Child("Sprite", go.transform).transform;
        return p;
    }

    static GameObject Rocket(GameObject explosion) => Assets.Prefab("Rocket", go =>
    {
        // WaitToEnable holds the rocket at the muzzle a moment before it flies and checks for hits.
        var wait = go.AddComponent<WaitToEnable>();
        wait.disableTime = 0.05f;
        var p = wait.proj = AddProjectile(go, "Rocket", 30, true);
        p.impact = p.enemyImpact = explosion;
        p.inheritBloodColor = false;
        p.executeHitOnMaxLifetimeReached = true;
    });

    static GameObject Blade() => Assets.Prefab("Eviscerator Blade", go =>
    {
        var b = go.AddComponent<EvisceratorProjectile>();
        b.travelSpeed = 40;
        b.bounces = 3;
        b.length = 0.75f;
        b.radius = 0.5f;
        b.geoRadius = 0.25f;
        b.detectionMask = Geometry;
        b.enemyMask = Enemy;
        b.impact = Assets.Prefab("Blade Impact");
        b.enemyImpact = Spray("Blade Spray");
        b.particleSystemChild = true;
        Level.Child("Blade Trail", go.transform).AddComponent<ParticleSystem>();
        b.graphicsPivot = Level.Child("Blade Graphic", go.transform).transform;
        b.spriteGraphic = Level.Child("Blade Sprite", b.graphicsPivot).transform;
        b.explodeGib = Level.Child("Blade Shatter", go.transform);
        b.explodeGib.SetActive(false);
    });

    /// <summary>The Cremator's short-lived flame; an enemy it hits burns until it dies.</summary>
    static GameObject Flame() => Assets.Prefab("Cremator Flame", go =>
    {
        var p = AddProjectile(go, "Cremator Flame", 30, false);
        p.maxLifetime = 0.5f;
        p.hasBurnAttribute = true;
        p.enemyImpact = Assets.Prefab("Cremator Burn", fx =>
        {
            fx.AddComponent<ParticleSystem>();
            var burn = fx.AddComponent<CrematorBurnEffect>();
            burn.damage = 4;
            burn.tickTime = 0.5f;
        });
    });

    static GameObject Spray(string name) => Assets.Prefab(name, go => go.AddComponent<ParticleSystem>());
}
