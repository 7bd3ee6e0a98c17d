using System;
using TMPro;
using UnityEngine;
using Xunit;

public class PickupTests : GameTest
{
    static PlayerStats Stats => PlayerReferences.instance.stats;
    static AmmoTypes Bullets => PlayerReferences.instance.inventory.ammo[0];
    static string Hud(string name) => Find(name).GetComponent<TextMeshProUGUI>().text;

    void WalkUntil(Func<bool> done)
    {
        Input.SetKey(KeyCode.W, true);
        try { Assert.True(Host.Until(done), Log.ToString()); }
        finally { Input.SetKey(KeyCode.W, false); }
    }

    [Fact]
    public void HealthAmmoAndKeyPickupsRaiseTheirValuesAndTheHud()
    {
        GoToLevel("C1L2");
        Assert.Equal((100, 50, "100"), (Stats.health, Bullets.currentAmmo, Hud("Health")));

        WalkUntil(() => Find("Health Pickup") == null);
        Host.Frames(2);
        Assert.Equal((125, "125", "+25 Health"), (Stats.health, Hud("Health"), Hud("health Notification")));

        WalkUntil(() => Find("Ammo Pickup") == null);
        Host.Frames(2);
        Assert.Equal((70, "70", "+20 Bullets"), (Bullets.currentAmmo, Hud("AmmoCount"), Hud("ammo Notification")));

        Assert.NotEqual(Stats.collectedColor, Find("BlueKeyIcon").GetComponent<UnityEngine.UI.Image>().color);
        WalkUntil(() => Find("Blue Key") == null);
        Host.Frames(2);
        Assert.True(Stats.blueKey);
        Assert.Equal(Stats.collectedColor, Find("BlueKeyIcon").GetComponent<UnityEngine.UI.Image>().color);

        // With the bullets full, the next ammo pickup neither drifts nor is taken.
        Bullets.currentAmmo = Bullets.maxAmmo;
        var second = Find("Second Ammo Pickup").transform.position;
        WalkUntil(() => PlayerReferences.instance.transform.position.z > second.z + 3);
        Host.Frames(10);
        Assert.Equal((200, second), (Bullets.currentAmmo, Find("Second Ammo Pickup").transform.position));
        Assert.Equal(0, Engine.errorCount);
    }
}
