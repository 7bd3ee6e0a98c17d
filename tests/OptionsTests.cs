/*
 * Checks settings that outlast a launch. Options changed through the menu are present after a
 * Restart. Values written straight into Global Settings.ini are read at start, and the gibs level
 * and frame cap are replaced when they are out of range or not listed.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Xunit;

public class OptionsTests : GameTest
{
    [Fact]
    public void SettingsChangedInTheMenuAreSavedAndAppliedInTheNextLaunch()
    {
        MainMenu();
        Assert.True(Host.Click("Options"));
        Assert.True(Host.Click("Gameplay"));
        Assert.True(Host.Set("Field Of View", "90"));
        Assert.True(Host.Click("Gameplay Back"));
        Assert.True(Host.Click("Graphics"));
        Assert.True(Host.Set("Vignette", "false"));
        Assert.True(Host.Click("Graphics Back"));
        Assert.True(Host.Click("Options Back"));

        // Restart keeps the same data folder, so the next start reads what the menu saved.
        Restart();
        NewGame();
        Assert.Equal(90, Camera.main.fieldOfView);
        // The vignette is checked both in the post-processing profile and on the options toggle,
        // so the loaded value reaches both the effect and the menu.
        Object.FindObjectOfType<PostProcessVolume>().profile.TryGetSettings(out Vignette vignette);
        Assert.False(vignette.active);
        Assert.False(Find("Vignette").GetComponent<UnityEngine.UI.Toggle>().isOn);
        Assert.True(Engine.errorCount == 0, Log.ToString());
    }

    [Fact]
    public void GibsLevelZeroFromTheFileIsSetBackInRange()
    {
        // The file holds only this one key, as JSON.
        File.WriteAllText(Path.Combine(DataPath, "Global Settings.ini"), "{\"gibsInteractivityLevel\": 0}");
        Restart();
        Assert.True(Host.Until(() => GameManager.instance != null), Log.ToString());
        Assert.Equal(3, GameManager.GibsInteractitvityLevel);
        Assert.Equal(0, Engine.errorCount);
    }

    [Fact]
    public void TheSavedFrameCapIsAppliedAndOneNotListedFallsBackTo144()
    {
        string file = Path.Combine(DataPath, "Global Settings.ini");
        // 60 is a listed cap and is applied as is; 50 is not, and the game sets 144 with no error
        // logged.
        File.WriteAllText(file, "{\"targetFPS\": 60}");
        Restart();
        Assert.True(Host.Until(() => GameManager.instance != null), Log.ToString());
        Assert.Equal(60, Application.targetFrameRate);

        File.WriteAllText(file, "{\"targetFPS\": 50}");
        Restart();
        Assert.True(Host.Until(() => GameManager.instance != null), Log.ToString());
        Assert.Equal((144, 0), (Application.targetFrameRate, Engine.errorCount));
    }
}
