/*
 * Saves level 2 and then level 1 under the loaded save's folder, and checks that loading returns
 * 2.
 */
using System.IO;
using Xunit;

public class SaveDataTests : GameTest
{
    [Fact]
    public void LevelProgressKeepsOnlyTheHighestLevel()
    {
        GameManager.loadedFileName = "Save 1";
        Directory.CreateDirectory(Path.Combine(DataPath, "Save 1"));

        LevelSaveData.SaveLevels(2);
        LevelSaveData.SaveLevels(1);

        Assert.Equal(2, LevelSaveData.LoadLevels());
    }
}
