using System.Linq;
using FMODUnity;
using UnityEngine;
using Xunit;

public class WorldTests : GameTest
{
    [Fact]
    public void KeyLockedDoorRefusesUntilThePlayerPicksUpTheKey()
    {
        GoToLevel("C1L4");
        var player = PlayerReferences.instance;
        var door = Find("Blue Key Door").GetComponent<Door>();
        var closed = door.transform.position;
        // In front of the door, with the blue key lying behind the player.
        player.playerTransform.position = new Vector3(20, 1.1f, 37.5f);
        Host.Frames(70); // an interactable takes a press once its first second has passed
        Assert.Equal(player.GetComponent<PlayerInteract>().interactCrosshair, player.GetComponent<PlayerInteract>().crosshair.sprite);

        Host.Press(KeyCode.E);
        Host.Frames(60);
        Assert.Contains("event:/Misc. SFX/Doors/No Key Error", RuntimeManager.started);
        Assert.False(door.open);
        Assert.Equal(closed, door.transform.position);

        Input.SetKey(KeyCode.S, true);
        Assert.True(Host.Until(() => player.stats.blueKey, 120), Host.Pos("Player"));
        Input.SetKey(KeyCode.S, false);
        Assert.Null(Find("Blue Key"));
        Host.Hold(KeyCode.W, 60);

        Host.Press(KeyCode.E);
        Assert.True(Host.Until(() => door.transform.position == door.openPosition, 120), Host.Pos("Blue Key Door"));
        Assert.True(door.open);
        Assert.False(player.stats.blueKey);
    }

    [Fact]
    public void AShotBarrelHitsThePropOnceAndItsPiecesFlyApartFacingThePlayerWhoIsPushedAway()
    {
        GoToLevel("C1L4");
        var player = PlayerReferences.instance;
        var prop = Find("Prop").GetComponent<PropHealth>();
        var pieces = Find("Barrel Remnants").GetComponentsInChildren<Rigidbody>(true);
        var barrel = Find("Barrel").transform.position;
        // North-west of the barrel, within its pieces' reach, facing it.
        player.playerTransform.position = new Vector3(-2, 1.1f, -35);
        player.mouseLook.yRotation = 135;
        Host.Frames(10);
        var start = player.playerTransform.position;

        Host.Press(KeyCode.Mouse0);
        Host.Frames(30);
        Assert.True(Find("Barrel").GetComponent<Barrel>().destroyed);
        // The blast grows over several frames; the prop in it takes its damage once.
        Assert.Equal((75, 2), (prop.health, prop.hitPoints));
        // The crate by the barrel stands in the floor's line to the blast; the pieces either side
        // still fly apart.
        Assert.True(pieces.First().transform.position.x < barrel.x - 2 && pieces.Last().transform.position.x > barrel.x + 2, Host.Pos(pieces.First().name));
        // The player is pushed straight away from the barrel.
        var moved = player.playerTransform.position - start;
        Assert.InRange(Vector3.Angle(new Vector3(moved.x, 0, moved.z), new Vector3(start.x - barrel.x, 0, start.z - barrel.z)), 0, 10);
        // Each piece turns to the player.
        var toPlayer = player.transform.position - pieces.First().transform.position;
        Assert.True(Vector3.Angle(pieces.First().transform.forward, new Vector3(toPlayer.x, 0, toPlayer.z)) < 1, Host.Pos(pieces.First().name));
        Assert.Equal(0, Engine.errorCount);
    }

    /// <summary>The block in its pen stays where it is grabbed and goes east to its latch; the new
    /// block's moving sound stops once it is held still.</summary>
    [Fact]
    public void PushBlocksMoveFromWhereTheyAreGrabbedAndSoundOnlyWhileMoving()
    {
        GoToLevel("C1L4");
        var player = PlayerReferences.instance;
        var block = Find("Push Block").transform;
        player.playerTransform.position = new Vector3(16, 1.1f, -41.6f);
        Host.Frames(70);
        Host.Press(KeyCode.E);
        Host.Frames(2);
        Assert.Equal(new Vector3(16, 1, -40), block.position);
        Host.Hold(KeyCode.D, 300);
        Assert.Equal(new Vector3(24, 1, -40), block.position);

        var sound = Find("Push Block New").GetComponent<StudioEventEmitter>();
        Host.Frames(60);
        player.playerTransform.position = new Vector3(36, 1.1f, -41.6f);
        Host.Frames(10);
        Host.Press(KeyCode.E);
        Host.Hold(KeyCode.W, 10);
        Assert.True(sound.IsPlaying());
        Host.Frames(20); // the axis falls back to 0 in a fifth of a second
        Assert.False(sound.IsPlaying());
    }

    [Fact]
    public void AFakeDoorAndADoorShortOfObjectivesRefuseAndTheKeyIsKept()
    {
        GoToLevel("C1L4");
        var player = PlayerReferences.instance;
        player.playerTransform.position = new Vector3(54, 1.1f, 37.5f);
        Host.Frames(70);
        Host.Press(KeyCode.E);
        Host.Frames(60);
        Assert.False(Find("Fake Door").GetComponent<Door>().open);

        // The green key lies before its door, which needs an objective too.
        player.playerTransform.position = new Vector3(62, 1.1f, 31);
        Walk(() => player.stats.greenKey);
        Host.Hold(KeyCode.W, 30);
        Host.Press(KeyCode.E);
        Host.Frames(60);
        Assert.Contains("event:/Misc. SFX/Doors/No Key Error", RuntimeManager.started);
        Assert.False(Find("Green Key Door").GetComponent<Door>().open);
        Assert.True(player.stats.greenKey);
    }
}
