using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class HubTests : GameTest
{
    [Fact]
    public void AFinishedLevelsRowShowsThatRunsTimeAndCounts()
    {
        // C1L5 as the objectives test plays it: a skully of two, the secret, the one enemy, the exit.
        GoToLevel("C1L5");
        var player = PlayerReferences.instance.transform;
        var end = PlayerReferences.instance.endGameManager;
        Walk(() => player.position.z > 38);
        Assert.True(Host.Until(() => { Host.Press(KeyCode.F); return end.KilledEnemies == 1; }, 300), Log.ToString());
        Walk(() => player.position.z > 59);
        PressExit();
        string time = TimeSpan.FromSeconds(end.time).ToString().Substring(0, 8).Replace(':', '.');
        Assert.NotEqual("00.00.00", time);

        // Back to the hub, loaded by name as a level end or the pause menu's hub button loads it.
        SceneManager.LoadScene("Hub");
        Assert.True(Host.Until(() => ActiveScene == "Hub" && PlayerReferences.instance != null, 900), Log.ToString());
        Host.Frames(90);
        Assert.True(Vector3.Distance(Find("Welcome Slipgate Spawn").transform.position, PlayerReferences.instance.transform.position) < 0.5f);

        // The terminal ahead opens the level select; pointing at a level shows its row.
        Host.Press(KeyCode.E);
        Assert.True(Find("C1L5").activeInHierarchy, Log.ToString());
        var screen = Hover("C1L5");
        Assert.Contains("text Level Name: Chapter 1 - Level 5", screen);
        Assert.Contains("text Time Counter: Time: " + time, screen);
        Assert.Contains("text Secret Counter: Secrets: 1/1", screen);
        Assert.Contains("text Skully Counter: Skullies: 1/2", screen);
        Assert.Equal(1, GameManager.levelInformation.Find(i => i.levelName == "C1L5").killedEnemies);

        // A level never played shows its own name and "N/A".
        screen = Hover("C1L3");
        Assert.Contains("text Level Name: Chapter 1 - Level 3", screen);
        Assert.Contains("text Time Counter: N/A", screen);
        Assert.Equal(0, Engine.errorCount);
    }

    [Fact]
    public void ANewGameLeavesTheIntroByItsExitForTheHubWithTheAmmoItEndedWith()
    {
        NewGame();
        for (int i = 0; i < 3; i++)
        {
            Host.Press(KeyCode.Mouse0);
            Host.Frames(30);
        }
        string ammo = Host.Screen().Single(l => l.StartsWith("text Bullets Count"));
        Assert.NotEqual("text Bullets Count: 50", ammo);

        // Ahead through the slipgate, on east to the exit; the score screen's Next loads the hub.
        var player = PlayerReferences.instance.transform;
        Walk(() => player.position.x > 67);
        PressExit();
        Assert.True(Host.Click("Next Level"), Log.ToString());
        Assert.True(Host.Until(() => ActiveScene == "Hub" && PlayerReferences.instance.gameObject.scene == SceneManager.GetActiveScene(), 900), Log.ToString());
        Host.Frames(5);
        Assert.Contains(ammo, Host.Screen());
        Assert.Equal(0, Engine.errorCount);
    }

    string[] Hover(string button)
    {
        ExecuteEvents.Execute<IPointerEnterHandler>(Find(button), h => h.OnPointerEnter(new PointerEventData(EventSystem.current)));
        Host.Frames(1);
        return Host.Screen();
    }
}
