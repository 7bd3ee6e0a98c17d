/*
 * Tests player movement from the intro level's start: a jump that lands back at the starting
 * height, a dash that covers more ground than a walk of the same length, and a dash that is slowed
 * beside enemies. WalkForward and DashEast hold the forward key, press shift where asked and
 * measure the distance. They then wait 90 frames so the next run starts from rest.
 */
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
        // The walk spends one frame in place of the shift press, so both runs last the same number
        // of frames.
        if (dash) Host.Press(KeyCode.LeftShift); else Host.Frames(1);
        Host.Frames(frames - 11);
        Input.SetKey(KeyCode.W, false);
        // Measured before the 90-frame wait, so any coasting after the key is released is left
        // out.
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
        // The jump must lift the player more than 1 within 30 frames, and the landing must follow
        // within 120.
        Assert.True(Host.Until(() => Player.position.y > start.y + 1, 30));
        Assert.True(Host.Until(() => PlayerReferences.instance.controller.isGrounded, 120));
        Input.SetKey(KeyCode.W, false);
        Assert.True(Player.position.z > start.z + 5);
        // Landing within 0.1 of the start height.
        Assert.InRange(Player.position.y, start.y - 0.1f, start.y + 0.1f);

        Host.Frames(90);
        float walk = WalkForward(40, false);
        float dash = WalkForward(40, true);
        Assert.True(dash > walk + 2, $"dash {dash} walk {walk}");
    }

    /// <summary>From x 0 at that z, facing east: walks 10 frames, dashes, and gives how far east
    /// the next 8 frames of the dash carry the player.</summary>
    float DashEast(float z)
    {
        // Height 1.1 with yRotation 90 faces the player along +x; the 30 frames let the move
        // settle before walking.
        Player.position = new Vector3(0, 1.1f, z);
        PlayerReferences.instance.mouseLook.yRotation = 90;
        Host.Frames(30);
        Input.SetKey(KeyCode.W, true);
        Host.Frames(10);
        Host.Press(KeyCode.LeftShift);
        float x = Player.position.x;
        Host.Frames(8);
        Input.SetKey(KeyCode.W, false);
        float distance = Player.position.x - x;
        Host.Frames(90);
        return distance;
    }

    [Fact]
    public void ADashFacingEastIsSlowedBesideEnemies()
    {
        NewGame();
        // Two gunners beside the way at z 0, their pathfinding off so that no shot pushes the player.
        foreach (float x in new[] { 2f, 6f })
            Enemies.Make(Enemies.Kind.Gunner, new Vector3(x, 0, 1.5f), 270).GetComponent<EnemyPathFinding>().enabled = false;
        // At z -20 the dash is away from the gunners at z 1.5, and at z 0 it passes them; the near
        // dash must be more than 0.2 shorter.
        float clear = DashEast(-20), near = DashEast(0);
        Assert.True(near < clear - 0.2f, $"near {near} clear {clear}");
    }
}
