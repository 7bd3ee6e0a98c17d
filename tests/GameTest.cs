using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh start of the game through the host, with its own data folder, as a new launch gives.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Path.GetRandomFileName());
    protected readonly StringWriter Log = new StringWriter();
    protected readonly GameHost Host;

    protected GameTest()
    {
        Directory.CreateDirectory(DataPath);
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
        Host = new GameHost(Log);
        Host.Start();
    }

    /// <summary>A new start of the host on the same data, as quitting and launching again gives.</summary>
    protected void Restart() => Host.Start();

    protected string ActiveScene => SceneManager.GetActiveScene().name;

    /// <summary>From the start: press a key, until the main buttons are in.</summary>
    protected void MainMenu()
    {
        Assert.True(Host.Until(() => GameManager.instance != null && Find("Press Any Key") != null));
        Host.Frames(60);
        Host.Press(KeyCode.Return);
        // The main buttons slide in once the logo has faded and the profiles are read.
        Assert.True(Host.Until(() => Find("Play").GetComponent<FocusOnEnable>().enabled), Log.ToString());
    }

    /// <summary>From the menu: press a key, make a profile with that name in slot 1, choose the
    /// difficulty and start a new game, until the first level is loaded.</summary>
    protected void NewGame(string profile = "Tester", int difficulty = 2)
    {
        MainMenu();
        Assert.True(Host.Click("Play"), Log.ToString());
        Assert.True(Host.Click("Profile 1"), Log.ToString());
        Assert.True(Host.Set("Profile Name", profile), Log.ToString());
        Assert.True(Host.Click("Create"), Log.ToString());
        Assert.True(Host.Click("Difficulty Choice " + (difficulty + 1)), Log.ToString());
        Assert.True(Host.Until(() => ActiveScene == "Intro Level" && PlayerReferences.instance != null, 900), Log.ToString());
        Host.Frames(5);
    }

    /// <summary>A new game, then the level loaded by name as the hub and the level ends load it,
    /// until its player is awake.</summary>
    protected void GoToLevel(string scene, int difficulty = 2)
    {
        NewGame("Tester", difficulty);
        SceneManager.LoadScene(scene);
        Assert.True(Host.Until(() => ActiveScene == scene && PlayerReferences.instance != null
            && PlayerReferences.instance.gameObject.scene == SceneManager.GetActiveScene()), Log.ToString());
        Host.Frames(5);
    }

    protected static GameObject Find(string name) => GameHost.Find(name);

    /// <summary>Holds the forward key until the condition holds, then lets the player stop.</summary>
    protected void Walk(Func<bool> until, int frames = 600)
    {
        Input.SetKey(KeyCode.W, true);
        try { Assert.True(Host.Until(until, frames), Log.ToString()); }
        finally { Input.SetKey(KeyCode.W, false); }
        Host.Frames(10);
    }

    /// <summary>Presses the interact key at a level's exit, until the score screen's counts are in.</summary>
    protected void PressExit()
    {
        Host.Press(KeyCode.E);
        Assert.True(Host.Until(() => Host.Screen().Any(l => l.StartsWith("text SkulliesText")), 900), Log.ToString());
    }

    /// <summary>The quicksave key with one beacon in hand, until the save is written.</summary>
    protected void QuickSave()
    {
        PlayerReferences.instance.playerSaveBeaconSpawn.currentSaves = 1;
        Host.Press(KeyCode.F5);
        Host.Frames(2);
        Assert.Contains("text SaveBeaconCounter: 00", Host.Screen());
    }

    /// <summary>Runs a load that reloads the scene, until the new player has had the save applied.</summary>
    protected void Loads(Action load)
    {
        var before = PlayerReferences.instance;
        load();
        Assert.True(Host.Until(() => PlayerReferences.instance != before && !GameManager.LoadingQuickSave, 900), Log.ToString());
        Host.Frames(5);
    }

    public void Dispose()
    {
        try { Directory.Delete(DataPath, true); } catch (IOException) { }
    }
}
