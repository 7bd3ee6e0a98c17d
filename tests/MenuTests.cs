using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void NewGameMakesTheProfileAndLoadsTheFirstLevel()
    {
        NewGame("Alice", 3);

        Assert.Equal("Intro Level", ActiveScene);
        Assert.Equal("Alice", File.ReadAllLines(Path.Combine(DataPath, "FileNames.config"))[0]);
        Assert.True(File.Exists(Path.Combine(DataPath, "Save 1", "difficulty.visc")));
        Assert.Equal(DifficultyManager.DifficultyLevel.difficulty4, DifficultyManager.difficultyLevel);
        Assert.Equal(0, Engine.errorCount);
    }
}
