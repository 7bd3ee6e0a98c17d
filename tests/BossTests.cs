using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BossTests : GameTest
{
    static PlayerReferences P => PlayerReferences.instance;

    /// <summary>The attack the boss is making, by what shows it: its animation, its lasers out or
    /// its turrets up.</summary>
    static string Attack(BansheeProjectileManager m)
    {
        var state = m.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0);
        foreach (var name in new[] { "PA", "AA", "SA" })
            if (state.IsName(name)) return name;
        return m.lasers[0].activeSelf ? "Lasers" : m.turretsUp ? "Turrets" : null;
    }

    /// <summary>Into the arena, facing the screen as it comes down; shot, it breaks and the boss
    /// comes, until its fight starts.</summary>
    EnemyStats StartTheFight()
    {
        GoToLevel("C1L7");
        P.transform.position = new Vector3(0, 1.1f, 34);
        var screen = Find("Boss Screen").GetComponent<L7BossScreen>();
        Assert.True(Host.Until(() => screen.enabled, 600), Log.ToString());
        for (int i = 0; i < 10 && !screen.dead; i++)
        {
            Host.Press(KeyCode.Mouse0);
            Host.Frames(20);
        }
        var boss = Find("Boss").GetComponent<EnemyStats>();
        Assert.True(Host.Until(() => boss.GetComponent<BossManager>().enabled, 1800), Log.ToString());
        return boss;
    }

    [Fact]
    public void TheBossAttacksInTurnHurtingThePlayerUntilKilled()
    {
        var boss = StartTheFight();
        var attacks = boss.GetComponent<BansheeProjectileManager>();
        P.transform.position = new Vector3(0, 1.1f, 45);

        // Each attack hurts the player before the next one begins.
        var seen = new List<(string attack, int health)>();
        Assert.True(Host.Until(() =>
        {
            string now = Attack(attacks);
            if (now != null && (seen.Count == 0 || seen[^1].attack != now)) seen.Add((now, P.stats.health));
            return seen.Count == 3;
        }, 1800), Log.ToString());
        Assert.True(seen[1].health < seen[0].health && seen[2].health < seen[1].health, string.Join(", ", seen));

        // Killed as its third attack begins, it stops at once and no attack follows (what the one
        // before had fired lands in the first half second).
        boss.DoDamage(boss.health);
        Host.Frames(30);
        int health = P.stats.health;
        Assert.False(Host.Until(() => Attack(attacks) != null, 600));
        Assert.Equal(health, P.stats.health);
        Assert.Equal(0f, Find("Boss Health Fill").GetComponent<UnityEngine.UI.Image>().fillAmount);
        Assert.Equal(0, Engine.errorCount);
    }

    [Fact]
    public void AQuickLoadInTheFightBringsBackTheMusicIntensity()
    {
        var boss = StartTheFight();
        var music = Find("Boss Sequence").GetComponent<BossSequenceScript>();
        // Down to the second phase's health: the music rises to 75 as its next move begins.
        boss.DoDamage(boss.health - 800);
        Assert.True(Host.Until(() => music.musicIntensity == 75, 600), Log.ToString());
        QuickSave();
        Loads(() => Host.Press(KeyCode.F9));
        Assert.Equal(75, Find("Boss Sequence").GetComponent<BossSequenceScript>().musicIntensity);
    }

    [Fact]
    public void EachTurretFiresItsBurstOnceUp()
    {
        GoToLevel("C1L7");
        P.transform.position = new Vector3(0, 1.1f, 45);
        P.stats.invincible = true;
        var attacks = Find("Boss").GetComponent<BansheeProjectileManager>();
        int Shots() => Log.ToString().Split("Turret/Shoot").Length;
        int before = Shots();
        attacks.TriggerTurrets();
        Assert.True(Host.Until(() => attacks.turretsUp));
        Assert.True(Host.Until(() => !attacks.turretsUp, 300));
        Assert.Equal(attacks.turrets.Sum(t => t.timesToShootPerBurst[(int)DifficultyManager.difficultyLevel]), Shots() - before);
    }
}
