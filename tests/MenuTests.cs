/*
 * Checks that a new game writes the profile name and difficulty file into the data folder and sets
 * the difficulty, and that the main buttons get no selection until a joystick is reported.
 */
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void NewGameMakesTheProfileAndLoadsTheFirstLevel()
    {
        NewGame("Alice", 3);

        Assert.Equal("Intro Level", ActiveScene);
        // The profile's name is the first line of FileNames.config.
        Assert.Equal("Alice", File.ReadAllLines(Path.Combine(DataPath, "FileNames.config"))[0]);
        Assert.True(File.Exists(Path.Combine(DataPath, "Save 1", "difficulty.visc")));
        // NewGame clicks choice difficulty + 1, so 3 is the fourth button, difficulty4.
        Assert.Equal(DifficultyManager.DifficultyLevel.difficulty4, DifficultyManager.difficultyLevel);
        Assert.Equal(0, Engine.errorCount);
    }

    [Fact]
    public void TheMainButtonsTakeFocusOnlyWithAController()
    {
        MainMenu();
        Host.Frames(5);
        Assert.Null(EventSystem.current.currentSelectedGameObject);
        Host.Joystick("Pad");
        Host.Frames(2);
        Assert.Equal("Play", EventSystem.current.currentSelectedGameObject?.name);
        Assert.Equal(0, Engine.errorCount);
    }
}
