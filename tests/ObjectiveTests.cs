/*
 * Plays C1L5 from its spawn to its exit and checks the score screen's counts, the saved story
 * progression before and after, and that the score screen's Next Level button loads C1L6.
 */
using UnityEngine;
using Xunit;

public class ObjectiveTests : GameTest
{
    [Fact]
    public void FinishingTheLevelShowsTheCountsAndRaisesProgression()
    {
        GoToLevel("C1L5");
        var player = PlayerReferences.instance.transform;
        var end = PlayerReferences.instance.endGameManager;
        Assert.Equal((int)StoryProgression.C1L5, LevelSaveData.LoadLevels());

        // Ahead of the spawn: the objective trigger and item, a skully, the secret room, an enemy.
        Walk(() => player.position.z > 38);
        Assert.Contains("image Objective 1", Host.Screen());
        // F is pressed repeatedly until exactly one enemy is counted killed, giving up after 300
        // tries and failing with the log.
        Assert.True(Host.Until(() => { Host.Press(KeyCode.F); return end.KilledEnemies == 1; }, 300), Log.ToString());

        Walk(() => player.position.z > 59);
        PressExit();
        var screen = Host.Screen();
        Assert.Contains("text KillText: Kills -  1 of 1", screen);
        Assert.Contains("text SecretsText: Secrets -  1 of 1", screen);
        Assert.Contains("text SkulliesText: Skullies -  1 of 2", screen);
        Assert.Contains(screen, l => l.StartsWith("text TimeText: Time - 00.0"));
        // The skully left standing (removed with the level's billboards) was never collected.
        Assert.Contains("text Skullies: 1", screen);
        // Finishing C1L5 raises the saved progression from C1L5's value to C1L6's.
        Assert.Equal((int)StoryProgression.C1L6, LevelSaveData.LoadLevels());

        // Next Level is clicked only once the Next Buttons panel has risen above a local y of
        // -301.
        Assert.True(Host.Until(() => Find("Next Buttons").transform.localPosition.y > -301));
        Assert.True(Host.Click("Next Level"));
        Assert.True(Host.Until(() => ActiveScene == "C1L6", 900), Log.ToString());
    }
}
