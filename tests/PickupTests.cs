using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PickupTests : GameTest
{
    static PlayerStats Stats => PlayerReferences.instance.stats;
    static AmmoTypes Bullets => PlayerReferences.instance.inventory.ammo[0];
    static string Hud(string name) => Find(name).GetComponent<TextMeshProUGUI>().text;
    static void Put(float x, float z) => PlayerReferences.instance.transform.position = new Vector3(x, 1.1f, z);

    [Fact]
    public void HealthAmmoAndKeyPickupsRaiseTheirValuesAndTheHud()
    {
        GoToLevel("C1L2");
        Assert.Equal((100, 50, "100"), (Stats.health, Bullets.currentAmmo, Hud("Health")));

        Walk(() => Find("Health Pickup") == null);
        Host.Frames(2);
        Assert.Equal((125, "125", "+25 Health"), (Stats.health, Hud("Health"), Hud("health Notification")));

        Walk(() => Find("Ammo Pickup") == null);
        Host.Frames(2);
        Assert.Equal((70, "70", "+20 Bullets"), (Bullets.currentAmmo, Hud("AmmoCount"), Hud("ammo Notification")));

        var icon = Find("BlueKeyIcon").GetComponent<Image>();
        Assert.Equal(Stats.missingColor, icon.color);
        Walk(() => Find("Blue Key") == null);
        Host.Frames(2);
        Assert.Equal((true, Stats.collectedColor), (Stats.blueKey, icon.color));

        // With the bullets full, the next ammo pickup neither drifts to the player nor is taken.
        Bullets.currentAmmo = Bullets.maxAmmo;
        var second = Find("Second Ammo Pickup").transform.position;
        Walk(() => PlayerReferences.instance.transform.position.z > second.z + 3);
        Host.Frames(10);
        Assert.Equal((200, second), (Bullets.currentAmmo, Find("Second Ammo Pickup").transform.position));
        Assert.Equal(0, Engine.errorCount);
    }

    [Fact]
    public void HealthStopsAtTheCapOverhealDecaysAndARespawningPickupComesBack()
    {
        GoToLevel("C1L2");
        Stats.health = 150;
        Put(-20, 20); // the large health pickup, +100
        Host.Frames(2);
        Assert.Equal((200, "200"), (Stats.health, Hud("Health")));
        Host.Frames(180); // decay waits 1.5 s after a pickup, then takes 1 a second
        Assert.Equal(198, Stats.health);

        var respawning = Find("Respawning Ammo Pickup").GetComponent<Collider>();
        Put(-20, 52);
        Host.Frames(2);
        Assert.Equal((60, false), (Bullets.currentAmmo, respawning.enabled));
        Put(-10, 52);
        Host.Frames(290);
        Assert.False(respawning.enabled);
        Assert.True(Host.Until(() => respawning.enabled, 30)); // its 5 s timer
        Put(-20, 52);
        Host.Frames(2);
        Assert.Equal(70, Bullets.currentAmmo);
    }

    [Fact]
    public void EachPowerupEndsTheLastAndItselfEndsAfterItsTime()
    {
        GoToLevel("C1L2");
        var gun = PlayerReferences.instance.gunScript;
        var sentry = Find("Sentry").GetComponent<EnemyPathFinding>();
        Put(20, 12);
        Host.Frames(2);
        Assert.True(gun.doNotDispenseAmmo);
        Put(20, 20);
        Host.Frames(2);
        Assert.Equal((false, true), (gun.doNotDispenseAmmo, Stats.bloodFury));
        Put(20, 28);
        Host.Frames(2);
        Assert.Equal((false, true), (Stats.bloodFury, Stats.invincible));
        // The room's gunner chases and shoots; the ring takes its hit and the health stays.
        Assert.True(Host.Until(() => Log.ToString().Contains("Ring of Invincibility/Use"), 600), Log.ToString());
        Assert.Equal((EnemyPathFinding.Status.ChasePlayer, 100), (sentry.status, Stats.health));
        Put(20, 36);
        Host.Frames(2);
        Assert.Equal((false, true, EnemyPathFinding.Status.Idle), (Stats.invincible, Stats.eldritchWalking, sentry.status));

        Host.Frames(60 * 14);
        Assert.True(Stats.eldritchWalking);
        Host.Frames(70); // 15 s in all
        Assert.Equal((false, false, null), (Stats.eldritchWalking, Stats.hasPowerup, Stats.currentPowerup));
        Assert.Null(Find("Eldritch Walker"));
        Assert.Equal(0, Engine.errorCount);
    }
}
