using UnityEngine;
using Xunit;

public class MovementTests : GameTest
{
    Transform Player => PlayerReferences.instance.playerTransform;

    float WalkForward(int frames, bool dash)
    {
        var start = Player.position;
        Input.SetKey(KeyCode.W, true);
        Host.Frames(10);
        if (dash) Host.Press(KeyCode.LeftShift); else Host.Frames(1);
        Host.Frames(frames - 11);
        Input.SetKey(KeyCode.W, false);
        float distance = Vector3.Distance(start, Player.position);
        Host.Frames(90);
        return distance;
    }

    [Fact]
    public void WalkJumpLandAndDash()
    {
        NewGame();
        var start = Player.position;

        Input.SetKey(KeyCode.W, true);
        Host.Frames(20);
        Host.Press(KeyCode.Space);
        Assert.True(Host.Until(() => Player.position.y > start.y + 1, 30));
        Assert.True(Host.Until(() => PlayerReferences.instance.controller.isGrounded, 120));
        Input.SetKey(KeyCode.W, false);
        Assert.True(Player.position.z > start.z + 5);
        Assert.InRange(Player.position.y, start.y - 0.1f, start.y + 0.1f);

        Host.Frames(90);
        float walk = WalkForward(40, false);
        float dash = WalkForward(40, true);
        Assert.True(dash > walk + 2, $"dash {dash} walk {walk}");
    }
}
