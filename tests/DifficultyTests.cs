/*
 * Checks difficulty in play on the C1L6 and C1L7 levels. One test loads C1L6 at two settings and
 * checks that only the matching "Difficulty N" group and the "NG+" marker exist, then walks the
 * player to that group's gunner and compares one hit and its speed with its balance entry. The
 * other switches modifiers from the pause menu and follows the player's gravity across two loads
 * of C1L7, through the helpers at the end.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class DifficultyTests : GameTest
{
    static PlayerReferences P => PlayerReferences.instance;

    [Fact]
    public void EachDifficultyKeepsItsOwnEnemyGroupAndItsBalanceDamageAndSpeed()
    {
        var damage = new int[2];
        for (int run = 0; run < 2; run++)
        {
            // Run 0 plays difficulty 0 and run 1 difficulty 4, the two ends of the five groups
            // "Difficulty 1" to "Difficulty 5".
            int difficulty = run * 4;
            if (run == 1)
            {
                // A new launch on fresh data, this time in new game plus.
                Directory.Delete(DataPath, true);
                Directory.CreateDirectory(DataPath);
                Restart();
                // Set after Restart and before GoToLevel, so the second load of C1L6 happens with
                // new game plus on.
                DifficultyManager.newGamePlus = true;
            }
            GoToLevel("C1L6", difficulty);
            for (int i = 0; i < 5; i++)
                Assert.Equal(i == difficulty, Find("Difficulty " + (i + 1)) != null);
            Assert.Equal(run == 1, Find("NG+") != null);

            // In through the room's door and round its baffle towards the kept group's gunner,
            // which shoots the player: one shot takes its difficulty's entry.
            var gunner = Find("Difficulty " + (difficulty + 1)).GetComponentInChildren<EnemyStats>();
            // The gunner's side of the room, +1 or -1 along z, picks which way round the baffle to
            // walk.
            float side = Mathf.Sign(gunner.transform.position.z);
            P.transform.position = new Vector3(60, 1.1f, 0);
            // A yaw of 90 faces +x, and the walk through the door stops once x passes 71.5.
            P.mouseLook.yRotation = 90;
            Walk(() => P.transform.position.x > 71.5f);
            // A yaw of 0 faces +z and 180 faces -z; the walk stops once z is past 9 on the
            // gunner's side, e.g. z < -9 when side is -1.
            P.mouseLook.yRotation = side > 0 ? 0 : 180;
            Walk(() => P.transform.position.z * side > 9);
            Assert.True(Host.Until(() => P.stats.health < 100, 600), Log.ToString());
            // Health is taken to start at 100, so the first hit's damage is 100 minus what is
            // left.
            damage[run] = 100 - P.stats.health;
            Assert.Equal(gunner.balance.balanceObject.balance[difficulty].projectileDamage, damage[run]);
            Assert.Equal(gunner.balance.balanceObject.balance[difficulty].speed, gunner.pathfinding.speed);
        }
        // The two difficulties' entries must differ, or the per-run checks could pass on one
        // shared entry.
        Assert.NotEqual(damage[0], damage[1]);
        Assert.Equal(0, Engine.errorCount);
    }

    [Fact]
    public void LowGravityTurnedOffKeepsTheLevelsGravityAndIsNotRedoneOnTheNextLevel()
    {
        GoToLevel("C1L6");
        float gravity = P.movement.gravity;

        // Switched on with boom power from the pause menu's modifiers page: a killed gunner explodes.
        SetModifiers(true, "Low Gravity", "Boom Power");
        // Low gravity divides the level's gravity by three, e.g. 30 becomes 10.
        Assert.Equal(gravity / 3, P.movement.gravity);
        Assert.Null(Find("Explosion(Clone)"));
        Find("Difficulty 3").GetComponentInChildren<EnemyStats>().DoDamage(1000);
        // An explosion object appearing only after the kill is what shows boom power took effect.
        Assert.NotNull(Find("Explosion(Clone)"));
        NextLevel();
        Assert.Equal(gravity / 3, P.movement.gravity);
        SetModifiers(false, "Low Gravity");
        // Switched off mid-level, the reduced gravity stays for the rest of this level.
        Assert.Equal(gravity / 3, P.movement.gravity);
        NextLevel();
        // Only the next load brings back the full gravity measured at the start.
        Assert.Equal(gravity, P.movement.gravity);
    }

    /// <summary>Pause, open the modifiers page, switch the named toggles, resume.</summary>
    void SetModifiers(bool on, params string[] toggles)
    {
        Host.Press(KeyCode.Escape);
        Assert.True(Host.Click("Modifiers Open"), Log.ToString());
        foreach (var toggle in toggles)
            Assert.True(Host.Set(toggle, on ? "true" : "false"), Log.ToString());
        Host.Press(KeyCode.Escape);
        Assert.True(Host.Until(() => GameManager.GAME_STATE == GameManager.GameState.Playing, 60));
    }

    void NextLevel()
    {
        var before = P;
        SceneManager.LoadScene("C1L7");
        // The level counts as loaded once PlayerReferences.instance is a new, non-null player, not
        // the one held before the load.
        Assert.True(Host.Until(() => P != before && P != null), Log.ToString());
    }
}
