/*
 * Tests pickups in C1L2. The helpers read the player's stats, the first ammo type and a HUD text
 * by object name, and Put moves the player at height 1.1. The tests walk or put the player onto
 * health, ammo, key and powerup pickups. They then check the values, HUD texts and notices, the
 * ammo cap, overheal decay, respawn timers and how powerups replace one another.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PickupTests : GameTest
{
    static PlayerStats Stats => PlayerReferences.instance.stats;
    /// <summary>
    /// ammo[0] is the bullets: the HUD shows it as AmmoCount and its notices say Bullets.
    /// </summary>
    static AmmoTypes Bullets => PlayerReferences.instance.inventory.ammo[0];
    static string Hud(string name) => Find(name).GetComponent<TextMeshProUGUI>().text;
    /// <summary>
    /// Each Put is followed by frames, so the pickups can react before anything is checked.
    /// </summary>
    static void Put(float x, float z) => PlayerReferences.instance.transform.position = new Vector3(x, 1.1f, z);

    [Fact]
    public void HealthAmmoAndKeyPickupsRaiseTheirValuesAndTheHud()
    {
        GoToLevel("C1L2");
        // C1L2 starts at 100 health and 50 bullets.
        Assert.Equal((100, 50, "100"), (Stats.health, Bullets.currentAmmo, Hud("Health")));

        // The walk ends once the named pickup no longer exists; 2 more frames let the HUD update.
        Walk(() => Find("Health Pickup") == null);
        Host.Frames(2);
        // 100 + 25 gives 125.
        Assert.Equal((125, "125", "+25 Health"), (Stats.health, Hud("Health"), Hud("health Notification")));

        Walk(() => Find("Ammo Pickup") == null);
        Host.Frames(2);
        // 50 + 20 gives 70.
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
        // 200 is the bullets' maximum here, and the unmoved position shows the pickup was neither
        // drawn in nor taken.
        Assert.Equal((200, second), (Bullets.currentAmmo, Find("Second Ammo Pickup").transform.position));
        Assert.Equal(0, Engine.errorCount);
    }

    [Fact]
    public void APickupWhileItsNoticeFadesIsAddedAndShown()
    {
        GoToLevel("C1L2");
        var notice = Find("ammo Notification").GetComponent<TextMeshProUGUI>();
        // At z 19 an ammo pickup shows its notice. Once that has faded below half, another is
        // taken at z 35, and the notice must read +40 Bullets.
        Put(0, 19);
        Assert.True(Host.Until(() => notice.color.a > 0.9f, 120), Log.ToString());
        Assert.True(Host.Until(() => notice.color.a < 0.5f, 300), Log.ToString());
        Put(0, 35);
        Host.Frames(60);
        Assert.Contains("text ammo Notification: +40 Bullets", Host.Screen());
    }

    [Fact]
    public void HealthStopsAtTheCapOverhealDecaysAndARespawningPickupComesBack()
    {
        GoToLevel("C1L2");
        Stats.health = 150;
        var large = Find("Large Health Pickup").GetComponent<HealthPickup>();
        large.respawning = true; // as a crusher's health pickup comes back
        large.respawnTime = 5;
        Put(-20, 17); // 3 short of the large health pickup, +100: it flies to the player
        // 150 + 100 would be 250, but it stops at 200.
        Assert.True(Host.Until(() => Stats.health == 200, 30));
        Host.Frames(1);
        Assert.Equal((200, "200"), (Stats.health, Hud("Health")));
        Host.Frames(180); // decay waits 1.5 s after a pickup, then takes 1 a second
        // At 60 frames a second, as the powerup test counts, 180 frames is 3 s: 1.5 s of waiting,
        // then 1.5 s at 1 a second, which gives 2 lost.
        Assert.Equal(198, Stats.health);

        var respawning = Find("Respawning Ammo Pickup").GetComponent<Collider>();
        Put(-20, 52);
        Host.Frames(2);
        // Bullets start at 50, so this pickup adds 10, and its collider turns off while it waits
        // to respawn.
        Assert.Equal((60, false), (Bullets.currentAmmo, respawning.enabled));
        // Moved 10 away so it is not taken again; after 292 frames, under 5 s, it is still off.
        Put(-10, 52);
        Host.Frames(290);
        Assert.False(respawning.enabled);
        Assert.True(Host.Until(() => respawning.enabled, 30)); // its 5 s timer
        Put(-20, 52);
        Host.Frames(2);
        // The respawned pickup adds another 10: 60 becomes 70.
        Assert.Equal(70, Bullets.currentAmmo);
        // The health pickup came back where it was taken, and stays there with the player away.
        Assert.InRange(large.transform.position.z, 17, 20);
    }

    [Fact]
    public void EachPowerupEndsTheLastAndItselfEndsAfterItsTime()
    {
        GoToLevel("C1L2");
        var gun = PlayerReferences.instance.gunScript;
        var sentry = Find("Sentry").GetComponent<EnemyPathFinding>();
        // The powerups lie 8 apart in z; each one taken clears the flag of the one before.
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
        // The sentry has chased the player, and health is still 100.
        Assert.Equal((EnemyPathFinding.Status.ChasePlayer, 100), (sentry.status, Stats.health));
        Put(20, 36);
        Host.Frames(2);
        // With eldritch walking on, the sentry goes back to Idle.
        Assert.Equal((false, true, EnemyPathFinding.Status.Idle), (Stats.invincible, Stats.eldritchWalking, sentry.status));

        // 840 frames is 14 s from the pickup, still inside its time.
        Host.Frames(60 * 14);
        Assert.True(Stats.eldritchWalking);
        Host.Frames(70); // 15 s in all
        // When it ends, hasPowerup and currentPowerup are cleared and the Eldritch Walker object
        // is gone.
        Assert.Equal((false, false, null), (Stats.eldritchWalking, Stats.hasPowerup, Stats.currentPowerup));
        Assert.Null(Find("Eldritch Walker"));
        Assert.Equal(0, Engine.errorCount);
    }
}
