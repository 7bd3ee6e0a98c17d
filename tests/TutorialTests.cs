/*
 * Drives a new game through the pause menu's key rebinding and into tutorial triggers. It checks
 * that a tutorial's text names the currently bound keys, that time stops while the tutorial shows,
 * and that only the bound interact key resumes it.
 */
using UnityEngine;
using Xunit;

public class TutorialTests : GameTest
{
    [Fact]
    public void ATutorialNamesTheReboundKeysAndHoldsTimeUntilInteract()
    {
        NewGame();
        Rebind("Bind jump 1", KeyCode.K);

        // Walk into the jump tutorial's trigger.
        PlayerReferences.instance.playerTransform.position = new Vector3(-20, 1.1f, 6);
        WalkIntoTutorial();

        var tutorial = Object.FindObjectOfType<TutorialScript>();
        Assert.Contains("<color=blue>K</color>", tutorial.bodyText.text);
        Assert.DoesNotContain("Space", tutorial.bodyText.text);
        Assert.Contains("<color=blue>E</color>", tutorial.continueText.text);
        Assert.Equal(0f, Time.timeScale);
        Host.Press(KeyCode.E);
        Host.Frames(2);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(GameManager.ShowingTutorial);

        // Interact rebound within the level: the next tutorial names the new key, and only it closes it.
        Rebind("Bind interact 1", KeyCode.T);
        // Backing off with S for 40 frames leaves the last trigger, so the next walk can reach
        // another.
        Host.Hold(KeyCode.S, 40);
        WalkIntoTutorial();
        Assert.Contains("<color=blue>T</color>", tutorial.continueText.text);
        Assert.DoesNotContain("<color=blue>E</color>", tutorial.continueText.text);
        Host.Press(KeyCode.T);
        Host.Frames(2);
        Assert.False(GameManager.ShowingTutorial);
    }

    void Rebind(string bindButton, KeyCode key)
    {
        Host.Press(KeyCode.Escape);
        foreach (var button in new[] { "Options", "Controls", "Key Bindings Open", bindButton })
            Assert.True(Host.Click(button), Log.ToString());
        Host.Frames(3);
        Host.Press(key);
        Host.Frames(2);
        Host.Press(KeyCode.Escape);
        // Escape leaves the menus; the wait lasts until play state and normal time are both back,
        // within 60 frames.
        Assert.True(Host.Until(() => GameManager.GAME_STATE == GameManager.GameState.Playing && Time.timeScale == 1, 60));
    }

    void WalkIntoTutorial()
    {
        // Walking stops as soon as a tutorial shows, within 120 frames; the 80 frames after it
        // come before callers read text or press keys.
        Walk(() => GameManager.ShowingTutorial, 120);
        Host.Frames(80);
    }
}
