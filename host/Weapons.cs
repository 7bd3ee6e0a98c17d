using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's Weapon assets and ammo types, as plain data.
/// </summary>
public static class Weapons
{
    public static List<Weapon> All() => new List<Weapon> { Pistol() };

    public static List<AmmoTypes> Ammo() => new List<AmmoTypes>
    {
        new AmmoTypes { ammoName = "Bullets", currentAmmo = 50, maxAmmo = 200 },
    };

    static Weapon Pistol()
    {
        var w = ScriptableObject.CreateInstance<Weapon>();
        w.name = w.itemName = "Pistol";
        w.realItemName = "Pistol";
        w.pickupString = "You got the pistol";
        w.found = true;
        w.damage = 10;
        w.ammo = 20;
        w.fireCost = 1;
        w.ammoType = "Bullets";
        w.fireRate = 0.3f;
        w.firingMode = Weapon.FiringMode.Semiauto;
        w.firingSounds = new[] { "event:/Weapons/Pistol/Fire" };
        w.swapSound = "event:/Weapons/Pistol/Swap";
        w.oneLiner = "event:/Player/Caroline/Pistol";
        w.icon = Assets.Sprite("Pistol");
        w.crosshair = Assets.Sprite("Pistol Crosshair");
        w.ammoIcon = Assets.Sprite("Bullets");
        w.ammoColor = Color.yellow;
        w.animatorController = new RuntimeAnimatorController { name = "Pistol" };
        w.projectile = Assets.Prefab("Pistol Bullet");
        return w;
    }
}
