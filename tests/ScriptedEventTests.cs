using UnityEngine;
using Xunit;
using Phase = C1L7LaserDoors.SequenceSegment;

public class ScriptedEventTests : GameTest
{
    static Transform Player => PlayerReferences.instance.playerTransform;

    static void KillArenaGunners()
    {
        foreach (var gunner in Find("Arena Gunners").GetComponentsInChildren<EnemyStats>())
            gunner.DoDamage(1000);
    }

    /// <summary>From the arena just west of its open exit door, east through it as far as the exit.</summary>
    void WalkToArenaExit()
    {
        Player.position = new Vector3(-26, 1.1f, -76);
        PlayerReferences.instance.mouseLook.yRotation = 90;
        Walk(() => Player.position.x > -14);
    }

    [Fact]
    public void KillingTheArenaOpensTheExitAndALoadRestoresTheSavedLaserPhase()
    {
        GoToLevel("C1L7");
        var lasers = Find("Laser Doors").GetComponent<C1L7LaserDoors>();
        var exit = Find("Arena Exit Door").GetComponent<Door>();
        // The corridor lasers cycle: each interval hides its own laser.
        Assert.True(Host.Until(() => lasers.segment == Phase.Interval2 && !Find("Laser Door 2").activeSelf, 200));
        Assert.True(Find("Laser Door 1").activeSelf && Find("Laser Door 3").activeSelf && !Find("Arena Laser Door").activeSelf);

        // Into the arena: the fight shuts the entrance and stops the cycle; a save beacon there.
        Player.position = new Vector3(-40, 1.1f, -56);
        Assert.True(Host.Until(() => lasers.segment == Phase.Fighting && Find("Arena Laser Door").activeSelf, 120));
        PlayerReferences.instance.playerSaveBeaconSpawn.currentSaves = 1;
        Host.Press(KeyCode.F5);
        Host.Frames(5);

        KillArenaGunners();
        Assert.True(Host.Until(() => exit.open && exit.transform.position == exit.openPosition, 300), Log.ToString());
        Assert.True(Host.Until(() => lasers.segment == Phase.Finished && !Find("Exit Laser Door").activeSelf && !Find("Arena Laser Door").activeSelf, 120));

        Host.Press(KeyCode.F9);
        Assert.True(Host.Until(() => Find("Laser Doors") != null && Find("Laser Doors").GetComponent<C1L7LaserDoors>() != lasers, 120));
        Host.Frames(60);
        lasers = Find("Laser Doors").GetComponent<C1L7LaserDoors>();
        Assert.Equal(Phase.Fighting, lasers.segment);
        Assert.True(Find("Exit Laser Door").activeSelf && Find("Arena Laser Door").activeSelf);
        Assert.False(Find("Arena Exit Door").GetComponent<Door>().open);

        // The chapter's last level: its exit's score screen finishes the chapter, with the ending next.
        KillArenaGunners();
        Assert.True(Host.Until(() => Find("Arena Exit Door").GetComponent<Door>().open, 300), Log.ToString());
        WalkToArenaExit();
        Host.Press(KeyCode.E);
        Assert.True(Host.Until(() => Find("Next Buttons").transform.localPosition.y > -301, 900), Log.ToString());
        var screen = Host.Screen();
        Assert.Contains("text Text: Finish Chapter", screen);
        Assert.DoesNotContain("image Replay", screen);
        Assert.DoesNotContain("image Back To Menu", screen);
        Assert.True(Host.Click("Next Level"), Log.ToString());
        Assert.True(Host.Until(() => ActiveScene == "End Game", 900), Log.ToString());
        Assert.True(Engine.errorCount == 0, Log.ToString());
    }

    /// <summary>Into the lower floor's gate, out and in again while the screen fades: one floor
    /// is left on, the lower one.</summary>
    [Fact]
    public void ASecondGateEntryDuringTheFadeLeavesOnlyTheNewFloorOn()
    {
        GoToLevel("C1L7");
        var gate = Find("Lower Floor Gate");
        gate.SetActive(true); // as the gate check shows it, the captain dead and the cell taken
        foreach (var at in new[] { gate.transform.position, new Vector3(26, 1.1f, -64), gate.transform.position })
        {
            Player.position = at;
            Host.Frames(3);
        }
        Assert.True(Host.Until(() => Find("Lower Floor").activeSelf && Find("Segment Blackout").GetComponent<UnityEngine.UI.Image>().color.a == 0, 180));
        Assert.False(Find("Main Floor").activeSelf);
    }

    [Fact]
    public void GunnersKilledBeforeTheWalkInLeaveTheLasersFinished()
    {
        GoToLevel("C1L7");
        var lasers = Find("Laser Doors").GetComponent<C1L7LaserDoors>();
        KillArenaGunners();
        Assert.True(Host.Until(() => lasers.segment == Phase.Finished && Find("Arena Exit Door").GetComponent<Door>().open, 300), Log.ToString());

        Player.position = new Vector3(-40, 1.1f, -56);
        Host.Frames(60);
        Assert.Equal(Phase.Finished, lasers.segment);
        Assert.False(Find("Arena Laser Door").activeSelf || Find("Exit Laser Door").activeSelf);
        WalkToArenaExit();
        PressExit();
    }
}
