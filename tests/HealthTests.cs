using System.Linq;
using UnityEngine;
using Xunit;

public class HealthTests : GameTest
{
    static PlayerStats Stats => PlayerReferences.instance.stats;

    [Fact]
    public void DyingInAcidThenAnyKeyBringsTheLevelBackAtTheSavedHealth()
    {
        GoToLevel("C1L3");
        // In the room behind the spawn, the Ratakthul's bomb bursts at the player: its blast and
        // the acid pool it leaves hurt. A save beacon keeps that health in the latest slot.
        var ratakthul = Find("Ratakthul").GetComponent<EnemyStats>();
        PlayerReferences.instance.transform.position = new Vector3(0, 1.1f, -48);
        Assert.True(Host.Until(() => Stats.health < 100, 600), Log.ToString());
        Host.Frames(30);
        int saved = Stats.health;
        Assert.Equal(100 - ratakthul.balance.balance.explosionDamage - UnityEngine.Object.FindObjectOfType<RatakthulPool>().damage, saved);
        PlayerReferences.instance.playerSaveBeaconSpawn.currentSaves = 1;
        Host.Press(KeyCode.F5);

        // From the spawn into the acid pit until dead: the death camera slows time to 0 and asks
        // for a key.
        var before = PlayerReferences.instance;
        before.transform.position = new Vector3(0, 1.1f, 0);
        Walk(() => GameManager.GAME_STATE == GameManager.GameState.Dead, 1200);
        Assert.True(Host.Until(() => Time.timeScale == 0 && Host.Screen().Contains("text Death Text: Press any key to continue")));
        Host.Press(KeyCode.Space);

        Assert.True(Host.Until(() => PlayerReferences.instance != before && PlayerReferences.instance.gameObject.activeInHierarchy), Log.ToString());
        Host.Frames(5);
        Assert.Equal(("C1L3", 1f, GameManager.GameState.Playing), (ActiveScene, Time.timeScale, GameManager.GAME_STATE));
        Assert.Equal(saved, Stats.health);
        Assert.Equal(0, Engine.errorCount);
    }

    [Fact]
    public void TheCrusherKillsInsideItsBoxAndNotBesideIt()
    {
        GoToLevel("C1L3");
        // Just east of the 5 wide box under the press (x -32.5 to -27.5), then a step west into it.
        PlayerReferences.instance.transform.position = new Vector3(-26.5f, 1.1f, 25);
        Host.Frames(30);
        Assert.Equal(GameManager.GameState.Playing, GameManager.GAME_STATE);
        Host.Hold(KeyCode.A, 20);
        Assert.True(Host.Until(() => GameManager.GAME_STATE == GameManager.GameState.Dead, 60), Host.Pos("Player"));
    }

    [Fact]
    public void ArmourTakesHitsFirstAndAssistOptionsChangeTheNumbers()
    {
        GoToLevel("C1L3");
        Stats.PickupHealth(0, 50);
        // The gunner across the pit shoots the player at the spawn. Its 10 with more armour than
        // that: armour takes it all, health half of it.
        Assert.True(Host.Until(() => Stats.health < 100, 600), Log.ToString());
        Assert.Equal((95, 40), (Stats.health, Stats.armor));
        Assert.Contains("text Health: 95", Host.Screen());
        Assert.Contains("text Armor: 40", Host.Screen());
        // Out of its sight (behind the room at the back) while the rest of its burst flies past.
        PlayerReferences.instance.transform.position = new Vector3(8, 1.1f, -56);
        Host.Frames(60);
        // 50 with 40 armour: health loses half the armour, then the 10 the armour did not cover.
        Stats.DoDamage(50, null);
        Assert.Equal((65, 0), (Stats.health, Stats.armor));

        // Damage buffer: a second hit inside the window is dropped; one after it lands.
        GameManager.AssistOptions.damageBuffer = true;
        Stats.DoDamage(10, null);
        Stats.DoDamage(10, null);
        Assert.Equal(55, Stats.health);
        Host.Frames(12);
        Stats.DoDamage(10, null);
        Assert.Equal(45, Stats.health);

        // Min health: health loaded from a save below the minimum comes back at the minimum.
        GameManager.AssistOptions.minHealth = true;
        Stats.SaveHealth(0);
        Stats.LoadHealth(0);
        Assert.Equal(GameManager.instance.assistOptionValuesSO.minHealth, Stats.health);
    }

    [Fact]
    public void TheCrusherKillsThroughArmour()
    {
        GoToLevel("C1L3");
        Stats.PickupHealth(0, 150);
        PlayerReferences.instance.transform.position = new Vector3(-30, 1.1f, 25);
        Assert.True(Host.Until(() => Stats.armor < 150 || GameManager.GAME_STATE == GameManager.GameState.Dead, 30), Log.ToString());
        Assert.Equal(GameManager.GameState.Dead, GameManager.GAME_STATE);
    }
}
