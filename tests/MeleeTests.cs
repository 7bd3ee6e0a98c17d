/*
 * Tests the player's melee attack. StandAt loads C1L3 and places the player at a spot facing +z,
 * and Punch taps the melee key until a swing starts, then waits for it to end. The tests read
 * health afterwards: on the enemy ahead and the one behind a wall, on a prop and a shootable
 * target, and on a scientist in C1L1. They also check that holding the key changes the crosshair
 * mode.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MeleeTests : GameTest
{
    static PlayerReferences P => PlayerReferences.instance;

    /// <summary>In C1L3's melee area, standing at that spot facing +z.</summary>
    void StandAt(float x, float z)
    {
        // Each call starts a new game first, so it must come before any lookup of the level's
        // objects; the 10 frames let the moved player settle.
        GoToLevel("C1L3");
        P.transform.position = new Vector3(x, 1.1f, z);
        P.mouseLook.yRotation = 0;
        Host.Frames(10);
    }

    /// <summary>Taps the melee key until a swing starts, then waits for it to end.</summary>
    void Punch()
    {
        // Up to 60 taps of one frame each, stopping once meleeing turns true. If no swing ever
        // starts, the wait below passes at once and the health asserts are what fail.
        for (int i = 0; i < 60 && !P.melee.meleeing; i++)
        {
            Host.Press(KeyCode.F);
            Host.Frames(1);
        }
        Assert.True(Host.Until(() => !P.melee.meleeing, 120), Log.ToString());
    }

    [Fact]
    public void PunchesKillTheEnemyInFrontAndNotTheOneBehindTheWall()
    {
        StandAt(-70, 0);
        var enemy = Find("Melee Gunner").GetComponent<EnemyStats>();
        var walled = Find("Walled Gunner").GetComponent<EnemyStats>();
        var healths = new List<int>();
        // The cap of 10 ends the loop if the enemy never dies; the list then holds ten entries and
        // the assert fails.
        while (!enemy.dead && healths.Count < 10)
        {
            Punch();
            // Health is read after each swing has ended, so each entry is one punch's result: 100
            // to 75, 50, 10, then -15, where dead ends the loop.
            healths.Add(enemy.health);
        }
        // The combo's 25, 25 and heavy 40, then the first punch again.
        Assert.Equal(new[] { 75, 50, 10, -15 }, healths);
        Assert.Equal(100, walled.health);
        Assert.Equal(0, Engine.errorCount);
    }

    [Fact]
    public void APunchShootsThePropOnceAndNotTheTargetBehindTheWall()
    {
        StandAt(-70, -10);
        var prop = Find("Melee Prop").GetComponent<PropHealth>();
        Punch();
        // One punch leaves the prop at 75 health and 1 hit point.
        Assert.Equal(75, prop.health);
        Assert.Equal(1, prop.hitPoints);
        Assert.Equal(30, Find("Melee Target").GetComponent<GenericShootable>().health);
    }

    [Fact]
    public void APunchHurtsAScientistOnce()
    {
        GoToLevel("C1L1");
        // Before the scientist outside the grinder, facing it.
        var scientist = Object.FindObjectsOfType<Scientist>().OrderBy(s => s.transform.position.x).First();
        int health = scientist.health;
        // Placed 1.5 short of it in z and facing +z, so it is straight ahead.
        P.transform.position = scientist.transform.position + new Vector3(0, 1.1f, -1.5f);
        P.mouseLook.yRotation = 0;
        Host.Frames(10);
        Punch();
        // Exactly one 25 hit; a second hit from the same swing would show as 50.
        Assert.Equal(health - 25, scientist.health);
    }

    [Fact]
    public void HeldFullTheMeleeKeyMarksTheCrosshairAndThrowsTheHeavyPunch()
    {
        StandAt(-70, 0);
        // Mode 1 before the key is held and 2 after 60 frames held; the release then has to start
        // a swing within 5 frames.
        Assert.Equal(1, P.interact.meleeColorMode);
        Input.SetKey(KeyCode.F, true);
        Host.Frames(60);
        Assert.Equal(2, P.interact.meleeColorMode);
        Input.SetKey(KeyCode.F, false);
        Assert.True(Host.Until(() => P.melee.meleeing, 5));
        Assert.True(Host.Until(() => !P.melee.meleeing, 120));
        // 60 left of 100 shows the held punch dealt 40, the heavy hit.
        Assert.Equal(60, Find("Melee Gunner").GetComponent<EnemyStats>().health);
    }
}
