/*
 * Drives scripted sequences in C2L4, C1L2 and C1L4 by placing and walking the player and pressing
 * interact, then checks phase fields, gate and switch objects, objective counts and started sound
 * events. Three of the four tests end with QuickSaveAndLoad, which returns only once a new
 * PlayerReferences instance exists. References taken before it belong to the old scene, so the
 * checks after it look objects up again or read PlayerReferences.instance.
 */
using FMODUnity;
using UnityEngine;
using Xunit;

public class SequenceTests : GameTest
{
    [Fact]
    public void SolvedPuzzleFreesTheElevatorAndAQuickLoadKeepsThePhases()
    {
        GoToLevel("C2L4");
        var player = PlayerReferences.instance;
        player.playerTransform.position = new Vector3(30, 1.1f, 34);
        // Entering the room raises the pieces and locks the elevator; the first piece blocks the gap.
        Walk(() => player.transform.position.z > 41.5f);
        Host.Frames(60);
        // The elevator reads phase 2 once the room is entered. After the load it must read 3 while
        // the manager stays at 2.
        Assert.Equal(2, Find("Puzzle Elevator").GetComponent<C2L4PuzzleElevator>().phase);
        Host.Press(KeyCode.E);
        // It slides to the farthest slot it can reach: the second piece bars the east ones.
        Assert.True(Host.Until(() => Find("Puzzle Piece 1").transform.position == new Vector3(24, 1, 43.5f), 120), Host.Pos("Puzzle Piece 1"));
        // This walk north past z 49 can only succeed once the piece has left the gap.
        Walk(() => player.transform.position.z > 49);
        Assert.Equal(2, Find("Puzzle Manager").GetComponent<C2L4PuzzleManager>().phase);
        // canSave is checked before saving, so a refused save fails here rather than later as a
        // wrong phase after the load.
        Assert.True(player.playerSaveBeaconSpawn.canSave);

        QuickSaveAndLoad(player);
        Host.Frames(5);
        Assert.Equal(2, Find("Puzzle Manager").GetComponent<C2L4PuzzleManager>().phase);
        Assert.Equal(3, Find("Puzzle Elevator").GetComponent<C2L4PuzzleElevator>().phase);
        Assert.Equal(new Vector3(24, 1, 43.5f), Find("Puzzle Piece 1").transform.position);
    }

    [Fact]
    public void TheSacrificeAtItsMarkOpensTheOnlyWayToTheExit()
    {
        GoToLevel("C2L4");
        var player = PlayerReferences.instance;
        // The exit's room is closed before the sacrifice: by the gate and round its side.
        foreach (var start in new[] { new Vector3(-30, 1.1f, 62), new Vector3(-36, 1.1f, 62) })
        {
            player.playerTransform.position = start;
            Host.Hold(KeyCode.W, 60);
            Host.Hold(KeyCode.D, 60);
            Assert.True(player.transform.position.z < 66 || player.transform.position.x < -33, Host.Pos(player.name));
            Host.Frames(60);
        }

        // Pressed, the creature follows the player to its mark, dies there and opens the gate.
        player.playerTransform.position = new Vector3(-30, 1.1f, 27);
        Host.Frames(10);
        Host.Press(KeyCode.E);
        // This walk has a larger limit of 900, so the creature has time to follow the player to
        // its mark and for the gate to go inactive.
        Walk(() => !Find("Sacrifice Gate").activeSelf, 900);
        Walk(() => player.transform.position.z > 78);
        PressExit();
        Assert.True(Engine.errorCount == 0, Log.ToString());
    }

    [Fact]
    public void PlacingAPowerCellUsesItsObjectiveOnceEvenAfterALoad()
    {
        GoToLevel("C1L2");
        var player = PlayerReferences.instance;
        player.playerTransform.position = new Vector3(-50, 1.1f, 68);
        Walk(() => player.transform.position.z > 83.5f);
        // Walking onto the cell collects one objective, and placing it at the station spends it
        // back to 0.
        Assert.Equal(1, player.objectiveController.objectivesCollected);
        Host.Frames(60);
        Host.Press(KeyCode.E);
        Assert.True(Host.Until(() => Find("Power Station Switch").activeSelf, 120));
        Assert.Equal(0, player.objectiveController.objectivesCollected);

        // After the load, the switch must be active again, the count must stay 0 rather than
        // return to 1, and the cell must be gone, so it cannot be placed twice.
        QuickSaveAndLoad(player);
        Assert.True(Host.Until(() => Find("Power Station Switch").activeSelf, 120));
        Assert.Equal(0, PlayerReferences.instance.objectiveController.objectivesCollected);
        Assert.Null(Find("Power Cell"));
    }

    [Fact]
    public void AStationPressedWithoutACellRefusesAndALoadKeepsItEmpty()
    {
        GoToLevel("C1L4");
        var player = PlayerReferences.instance;
        player.playerTransform.position = new Vector3(-66, 1.1f, -92);
        Walk(() => player.transform.position.z > -75.2f);
        Host.Frames(60);
        Host.Press(KeyCode.E);
        Assert.True(Host.Until(() => Find("Power Station 1 Switch").activeSelf, 120));

        // The second station, with the one cell used.
        player.playerTransform.position = new Vector3(-74, 1.1f, -75.1f);
        Host.Frames(10);
        Host.Press(KeyCode.E);
        Host.Frames(60);
        // RuntimeManager.started lists every started event path, and the refuse sound shows that
        // the press was turned down.
        Assert.Contains("event:/Misc. SFX/Power Cell Refuse", RuntimeManager.started);
        Assert.Equal(0, player.objectiveController.objectivesCollected);
        QuickSaveAndLoad(player);
        Assert.True(Host.Until(() => Find("Power Station 1 Switch").activeSelf, 300));
        Assert.False(Find("Power Station 2 Switch").activeSelf);
        Assert.Equal(0, PlayerReferences.instance.objectiveController.objectivesCollected);
    }

    /// <summary>A beacon as a pickup gives it, the quick save (F5), then the quick load (F9).</summary>
    void QuickSaveAndLoad(PlayerReferences player)
    {
        player.playerSaveBeaconSpawn.currentSaves = 1;
        Host.Press(KeyCode.F5);
        Host.Frames(60);
        Host.Press(KeyCode.F9);
        // A PlayerReferences instance different from the one passed in marks the reloaded scene.
        Assert.True(Host.Until(() => PlayerReferences.instance != null && PlayerReferences.instance != player, 300), Log.ToString());
    }
}
