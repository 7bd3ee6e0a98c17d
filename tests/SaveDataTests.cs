using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SaveDataTests
{
    [Fact]
    public void LevelProgressKeepsOnlyTheHighestLevel()
    {
        string data = Path.Combine(Path.GetTempPath(), "game-tests-" + Path.GetRandomFileName());
        System.Environment.SetEnvironmentVariable("GAME_DATA_PATH", data);
        GameManager.loadedFileName = "Save 1";
        Directory.CreateDirectory(Path.Combine(data, "Save 1"));

        LevelSaveData.SaveLevels(2);
        LevelSaveData.SaveLevels(1);

        Assert.Equal(2, LevelSaveData.LoadLevels());
    }
}
