using System.Linq;
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
    static PlayerStats Stats => PlayerReferences.instance.stats;
    static EnemyStats Gunner => Find("Gunner").GetComponent<EnemyStats>();
    static RotateDoor Door => Find("Rotating Door").GetComponent<RotateDoor>();

    /// <summary>Pause, then the pause menu's Load and its autosave slot.</summary>
    void LoadAutosave()
    {
        Host.Press(KeyCode.Escape);
        Assert.True(Host.Click("Load"), Log.ToString());
        Assert.True(Host.Click("Load Autosave"), Log.ToString());
    }

    /// <summary>The interact key at the rotating door, until it has turned the other way.</summary>
    void ToggleDoor()
    {
        bool open = !Door.open;
        Host.Press(KeyCode.E);
        Assert.True(Host.Until(() => Door.open == open && Quaternion.Angle(Door.transform.rotation, open ? Door.openRotation : Door.closedRotation) < 0.01f), Log.ToString());
    }

    [Fact]
    public void AContinueThatReadsTheEmptyLevelInformationLeavesItFreeForTheLevelEnd()
    {
        NewGame();
        // The first continue makes the profile's level information file, empty; the second reads it.
        for (int i = 0; i < 2; i++)
        {
            GameManager.instance.QuitToMenu();
            MainMenu();
            Assert.True(Host.Click("Play"));
            Assert.True(Host.Click("Profile 1"));
        }
        Assert.Contains("Attempting to deserialize an empty stream.", Log.ToString());
        // The write a level's end makes (a shortcut), as the file's reader has let it go.
        GameManager.SaveLevelInformationToFile();
    }

    [Fact]
    public void ASaveDuringAResumedDelayKeepsOnlyWhatWasLeftOfIt()
    {
        // C1L7's arena reward comes two seconds after its gunners die, and the wait is saved.
        GoToLevel("C1L7");
        foreach (var gunner in Find("Arena Gunners").GetComponentsInChildren<EnemyStats>())
            gunner.DoDamage(1000);
        Assert.True(Host.Until(() => Find("Arena Exit Door").GetComponent<Door>().open));
        Host.Frames(60);
        QuickSave();

        // Loaded, saved again partway through the second left, loaded: only the rest is waited.
        Loads(() => Host.Press(KeyCode.F9));
        Host.Frames(20);
        QuickSave();
        Loads(() => Host.Press(KeyCode.F9));
        Assert.False(Find("Reward Armour 1").activeSelf);
        Assert.True(Host.Until(() => Find("Reward Armour 1").activeSelf, 60), Log.ToString());
    }

    [Fact]
    public void PistolStartEmptiesEveryAmmoTypeButThePistolsAtTheNextLevel()
    {
        GoToLevel("C1L1");
        var inventory = PlayerReferences.instance.inventory;
        foreach (var ammo in inventory.ammo) ammo.currentAmmo = 20; // ammo for every weapon (a shortcut)
        Host.Press(KeyCode.Escape);
        Assert.True(Host.Click("Options") && Host.Click("Gameplay") && Host.Set("Pistol Start", "true"));
        Assert.True(Host.Click("Gameplay Back") && Host.Click("Options Back") && Host.Click("Resume"));

        // The exit, whose score screen keeps the ammo for the next level; pistol start empties it.
        PlayerReferences.instance.playerTransform.position = new Vector3(98.5f, 1.1f, 97);
        PlayerReferences.instance.mouseLook.yRotation = 0;
        Host.Frames(60); // an interactable takes a press once its first second has passed
        PressExit();
        Assert.True(Host.Click("Next Level"), Log.ToString());
        Assert.True(Host.Until(() => ActiveScene == "C1L2" && PlayerReferences.instance.inventory != inventory, 900), Log.ToString());
        Host.Frames(5);
        Assert.Equal(new int[5], PlayerReferences.instance.inventory.ammo.Skip(1).Select(a => a.currentAmmo));
    }

    [Fact]
    public void QuickloadBringsBackHealthTheOpenDoorAndTheDeadEnemy()
    {
        GoToLevel("C1L4");
        Stats.DoDamage(30, null);
        PlayerReferences.instance.playerTransform.position = new Vector3(36, 1.1f, 37.5f);
        Host.Frames(70); // an interactable takes a press once its first second has passed
        ToggleDoor();
        Gunner.DoDamage(100);
        Assert.True(Gunner.dead);
        QuickSave();

        // Healed and the door shut; the reload itself brings the gunner back alive.
        Stats.PickupHealth(30, 0);
        ToggleDoor();
        Assert.Equal((100, false), (Stats.health, Door.open));

        Loads(() => Host.Press(KeyCode.F9));
        Assert.Equal(("C1L4", 70, true, true), (ActiveScene, Stats.health, Door.open, Gunner.dead));
        Assert.True(Quaternion.Angle(Door.transform.rotation, Door.openRotation) < 0.01f);
        // No error either, such as a quicksave invoking a method its target lacks.
        Assert.Equal(0, Engine.errorCount);
    }

    [Fact]
    public void QuickloadAndContinueTakeTheLatestSaveAfterTheAutosaveWasLoaded()
    {
        GoToLevel("C1L4");
        Stats.DoDamage(30, null);
        QuickSave();

        // The autosave, from the pause menu's load slot, then the quickload key: the quicksave,
        // the latest.
        Loads(LoadAutosave);
        Assert.Equal(100, Stats.health);
        Loads(() => Host.Press(KeyCode.F9));
        Assert.Equal(70, Stats.health);

        // The autosave again, then quit and continue from the main menu: the quicksave again.
        Loads(LoadAutosave);
        GameManager.instance.QuitToMenu();
        Assert.True(Host.Until(() => ActiveScene == "Menu" && Find("Press Any Key") != null));
        Host.Frames(60);
        Host.Press(KeyCode.Return);
        Assert.True(Host.Until(() => Find("Play").GetComponent<FocusOnEnable>().enabled), Log.ToString());
        Assert.True(Host.Click("Play"));
        Loads(() => Host.Click("Profile 1"));
        Assert.Equal(("C1L4", 70), (ActiveScene, Stats.health));
        Assert.DoesNotContain("Failed", Log.ToString());
    }
}
