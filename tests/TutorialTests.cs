using UnityEngine;
using Xunit;

public class TutorialTests : GameTest
{
    [Fact]
    public void ATutorialNamesTheReboundJumpKeyAndHoldsTimeUntilInteract()
    {
        NewGame();
        Host.Press(KeyCode.Escape);
        foreach (var button in new[] { "Options", "Controls", "Key Bindings Open", "Bind jump 1" })
            Assert.True(Host.Click(button), Log.ToString());
        Host.Frames(3);
        Host.Press(KeyCode.K);
        Host.Frames(2);
        Host.Press(KeyCode.Escape);
        Assert.True(Host.Until(() => GameManager.GAME_STATE == GameManager.GameState.Playing && Time.timeScale == 1, 60));

        // Walk into the jump tutorial's trigger.
        PlayerReferences.instance.playerTransform.position = new Vector3(-20, 1.1f, 6);
        Input.SetKey(KeyCode.W, true);
        Assert.True(Host.Until(() => GameManager.ShowingTutorial, 120), Log.ToString());
        Input.SetKey(KeyCode.W, false);
        Host.Frames(90);

        var tutorial = Object.FindObjectOfType<TutorialScript>();
        Assert.Contains("<color=blue>K</color>", tutorial.bodyText.text);
        Assert.DoesNotContain("Space", tutorial.bodyText.text);
        Assert.Equal(0f, Time.timeScale);
        Host.Press(KeyCode.E);
        Host.Frames(2);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(GameManager.ShowingTutorial);
    }
}
