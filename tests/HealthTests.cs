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
}
