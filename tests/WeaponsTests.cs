using System.Linq;
using UnityEngine;
using Xunit;

public class WeaponsTests : GameTest
{
    static PlayerReferences P => PlayerReferences.instance;

    /// <summary>In C1L1: takes up that weapon from the pickup row, then stands in the range's door
    /// facing its gunner.</summary>
    EnemyStats TakeToTheRange(string weapon)
    {
        GoToLevel("C1L1");
        PickUp(weapon);
        P.transform.position = new Vector3(37, 1.1f, -60);
        return Object.FindObjectsOfType<EnemyStats>().Single(e => e.transform.position == new Vector3(60, 0, -60));
    }

    /// <summary>Walks east from just before that weapon's pickup until the weapon is found and in
    /// hand.</summary>
    void PickUp(string weapon)
    {
        var pickup = Find(weapon + " Pickup").transform.position;
        P.transform.position = new Vector3(pickup.x - 3, 1.1f, pickup.z);
        P.mouseLook.yRotation = 90;
        Input.SetKey(KeyCode.W, true);
        Assert.True(Host.Until(() => P.inventory.weapons.Single(w => w.itemName == weapon).found, 120), Log.ToString());
        Input.SetKey(KeyCode.W, false);
        // A weapon's first pickup shows its tutorial, with time stopped until the interact key.
        Assert.True(Host.Until(() => Time.timeScale == 0, 120));
        Host.Frames(60);
        Host.Press(KeyCode.E);
        Assert.True(Host.Until(() => P.gunScript.weapon.itemName == weapon && !P.inventory.switching && P.gunScript.waitTilNextShot < 0));
    }

    [Fact]
    public void APickedUpWeaponShootsAnEnemyDeadSpendingItsAmmo()
    {
        var enemy = TakeToTheRange("Repeater");
        var weapon = P.gunScript.weapon;
        int ammo = P.inventory.CheckAmmo(weapon.ammoType), health = enemy.health;
        bool noticeAtStart = Host.Screen().Contains("text Out Of Ammo: Out of ammo");

        // With the gunner 18 degrees off centre, the target key turns the view onto it.
        P.mouseLook.yRotation = 108;
        Input.SetKey(KeyCode.Mouse1, true);
        Host.Frames(2);
        Assert.True(P.gunScript.tracking, Log.ToString());
        Assert.Equal(90, P.mouseLook.yRotation, 1f);
        Input.SetKey(KeyCode.Mouse0, true);
        Assert.True(Host.Until(() => enemy.dead, 300), Log.ToString());
        Input.SetKey(KeyCode.Mouse0, false);
        Input.SetKey(KeyCode.Mouse1, false);
        Host.Frames(2);

        int shots = (health + weapon.damage - 1) / weapon.damage;
        Assert.Equal(health - shots * weapon.damage, enemy.health);
        Assert.Equal(ammo - shots * weapon.fireCost, P.inventory.CheckAmmo(weapon.ammoType));
        Assert.Equal((ammo - shots * weapon.fireCost).ToString("00"), Find("Rounds Count").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal(1, P.endGameManager.KilledEnemies);

        // Emptied, a fresh press flashes the out-of-ammo notice, hidden until then.
        P.inventory.ammo.Single(a => a.ammoName == weapon.ammoType).currentAmmo = 0;
        Host.Frames(30);
        Host.Press(KeyCode.Mouse0);
        Assert.Equal((false, true), (noticeAtStart, Host.Screen().Contains("text Out Of Ammo: Out of ammo")));
        Assert.Equal(0, Engine.errorCount);
    }

    [Fact]
    public void ABladeBackFromAReflectorHitsTheSameEnemyAgain()
    {
        var enemy = TakeToTheRange("Eviscerator");
        int health = enemy.health, damage = P.gunScript.weapon.damage;
        // The blade here has no trail particles, as its prefab may be set up.
        P.gunScript.weapon.projectile.GetComponent<EvisceratorProjectile>().particleSystemChild = false;

        Host.Press(KeyCode.Mouse0);
        // Through the gunner, off the reflector behind it, and through the gunner again.
        Assert.True(Host.Until(() => enemy.health <= health - 2 * damage, 180), Log.ToString());
        Host.Frames(30);
        Assert.Equal(health - 2 * damage, enemy.health);

        // The next kills it and goes on through its corpse, bursting it.
        var gibs = enemy.gibParent.GetComponent<GibParent>();
        Host.Press(KeyCode.Mouse0);
        Assert.True(Host.Until(() => gibs.gibHealth < 1, 180), Log.ToString());
        Assert.Equal(0, Engine.errorCount);
    }

    [Fact]
    public void ARocketBlastShootsATargetInItsRadiusOnce()
    {
        GoToLevel("C1L4");
        // A rocket launcher laid in the row of targets (a shortcut: C1L4 has none).
        Weapons.Pickup(P.inventory.weapons.Single(w => w.itemName == "Rocket Launcher"), new Vector3(-39, 0.5f, 33));
        PickUp("Rocket Launcher");
        int Toggles() => Log.ToString().Split("Target Toggle").Length;
        int toggles = Toggles();

        // Aimed at the floor a little before the toggle target, whose every shot steps it on.
        P.transform.position = new Vector3(-36, 1.1f, 30);
        P.mouseLook.yRotation = 0;
        P.mouseLook.xRotation = 6;
        Host.Frames(2);
        Host.Press(KeyCode.Mouse0);
        Host.Frames(60);
        Assert.Equal(1, Toggles() - toggles);
        // Every third step shows the hidden platform.
        Assert.False(Find("Noclip Platform").activeSelf);
        Assert.Equal(0, Engine.errorCount);
    }
}
