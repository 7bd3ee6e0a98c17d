using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class HealthTests : GameTest
{
    static PlayerStats Stats => PlayerReferences.instance.stats;
    static float Z => PlayerReferences.instance.transform.position.z;

    void WalkUntil(Func<bool> condition, int frames = 600)
    {
        Input.SetKey(KeyCode.W, true);
        Assert.True(Host.Until(condition, frames), Log.ToString());
        Input.SetKey(KeyCode.W, false);
    }

    [Fact]
    public void DyingInAcidThenAnyKeyBringsTheLevelBackAtTheSavedHealth()
    {
        GoToLevel("C1L3");
        // The mine on the way hurts; past it a save beacon keeps that health in the latest slot.
        WalkUntil(() => Z > 15);
        int saved = Stats.health;
        Assert.Equal(60, saved);
        PlayerReferences.instance.playerSaveBeaconSpawn.currentSaves = 1;
        Host.Press(KeyCode.F5);

        // Into the acid pit until dead: the death camera slows time to 0 and asks for a key.
        var before = PlayerReferences.instance;
        WalkUntil(() => GameManager.GAME_STATE == GameManager.GameState.Dead, 1200);
        Assert.True(Host.Until(() => Time.timeScale == 0 && Host.Screen().Contains("text Death Text: Press any key to continue")));
        Host.Press(KeyCode.Space);

        Assert.True(Host.Until(() => PlayerReferences.instance != before && PlayerReferences.instance.gameObject.activeInHierarchy), Log.ToString());
        Host.Frames(5);
        Assert.Equal(("C1L3", 1f, GameManager.GameState.Playing), (ActiveScene, Time.timeScale, GameManager.GAME_STATE));
        Assert.Equal(saved, Stats.health);
        Assert.Equal(0, Engine.errorCount);
    }

    [Fact]
    public void ArmourTakesHitsFirstAndAssistOptionsChangeTheNumbers()
    {
        GoToLevel("C1L3");
        Stats.PickupHealth(0, 50);
        // The mine's 40 with more armour than that: armour takes it all, health half of it.
        WalkUntil(() => Stats.health < 100);
        Assert.Equal((80, 10), (Stats.health, Stats.armor));
        Assert.Contains("text Health: 80", Host.Screen());
        Assert.Contains("text Armor: 10", Host.Screen());
        // 30 with 10 armour: health loses half the armour, then the 20 the armour did not cover.
        Stats.DoDamage(30, null);
        Assert.Equal((55, 0), (Stats.health, Stats.armor));

        // Damage buffer: a second hit inside the window is dropped; one after it lands.
        GameManager.AssistOptions.damageBuffer = true;
        Stats.DoDamage(10, null);
        Stats.DoDamage(10, null);
        Assert.Equal(45, Stats.health);
        Host.Frames(12);
        Stats.DoDamage(10, null);
        Assert.Equal(35, Stats.health);

        // Min health: health loaded from a save below the minimum comes back at the minimum.
        GameManager.AssistOptions.minHealth = true;
        Stats.SaveHealth(0);
        Stats.LoadHealth(0);
        Assert.Equal(GameManager.instance.assistOptionValuesSO.minHealth, Stats.health);
    }
}
