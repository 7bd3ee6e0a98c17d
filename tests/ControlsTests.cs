using UnityEngine;
using Xunit;

public class ControlsTests : GameTest
{
    [Fact]
    public void ReboundJumpKeyIsKeptAndJumpsAfterARestart()
    {
        MainMenu();
        foreach (var button in new[] { "Options", "Controls", "Key Bindings Open", "Bind jump 1" })
            Assert.True(Host.Click(button), Log.ToString());
        Host.Frames(3);
        Host.Press(KeyCode.K);
        Host.Frames(2);
        Assert.Equal("K", Find("Bind jump 1").GetComponent<TMPro.TextMeshProUGUI>().text);

        Restart();
        NewGame();
        var player = PlayerReferences.instance.playerTransform;
        float y = player.position.y;
        Host.Press(KeyCode.Space);
        Host.Frames(20);
        Assert.InRange(player.position.y, y - 0.1f, y + 0.1f);
        Host.Press(KeyCode.K);
        Assert.True(Host.Until(() => player.position.y > y + 1, 30));
        Assert.True(Engine.errorCount == 0, Log.ToString());
    }
}
