/*
 * Pauses a new game and checks that time, game state and the FMOD SFX bus are all stopped. It then
 * changes the difficulty from the pause menu, which loads the level again with a new player and
 * unpaused. Finally it quits, restarts and continues the profile, to show that the new difficulty
 * is read back from the save.
 */
using FMODUnity;
using UnityEngine;
using Xunit;

public class PauseTests : GameTest
{
    [Fact]
    public void ChangedDifficultyRestartsTheLevelAndContinueLoadsIt()
    {
        // Difficulty 1 clicks the second choice, so the pick of 4 below is a real change.
        NewGame("Tester", 1);
        Host.Press(KeyCode.Escape);
        Assert.True(PauseScript.paused);
        Assert.Equal(GameManager.GameState.Paused, GameManager.GAME_STATE);
        Assert.Equal(0, Time.timeScale);
        RuntimeManager.GetBus("bus:/Master/SFX").getPaused(out bool soundPaused);
        Assert.True(soundPaused);
        Assert.True(Find("Pause Screen").activeInHierarchy);

        Assert.True(Host.Click("Change Difficulty"), Log.ToString());
        Assert.True(Host.Click("Pick Difficulty 4"), Log.ToString());
        // The player is taken before confirming, so a different instance afterwards shows the
        // level was loaded again.
        var before = PlayerReferences.instance;
        Assert.True(Host.Click("Confirm Difficulty"), Log.ToString());
        Assert.True(Host.Until(() => PlayerReferences.instance != before && PlayerReferences.instance != null), Log.ToString());
        Assert.Equal(DifficultyManager.DifficultyLevel.difficulty4, DifficultyManager.difficultyLevel);
        Assert.False(PauseScript.paused);
        Assert.Equal(1, Time.timeScale);

        Host.Frames(5);
        Host.Press(KeyCode.Escape);
        Assert.True(Host.Click("Quit To Menu"), Log.ToString());
        Assert.True(Host.Until(() => ActiveScene == "Menu"), Log.ToString());

        Restart();
        MainMenu();
        // Clicking the existing Profile 1 goes on to the level with no difficulty chosen here, so
        // difficulty4 must come from the save.
        Assert.True(Host.Click("Play"));
        Assert.True(Host.Click("Profile 1"));
        Assert.True(Host.Until(() => ActiveScene == "Intro Level" && PlayerReferences.instance != null, 900), Log.ToString());
        Assert.Equal(DifficultyManager.DifficultyLevel.difficulty4, DifficultyManager.difficultyLevel);
        Assert.True(Engine.errorCount == 0, Log.ToString());
    }
}
