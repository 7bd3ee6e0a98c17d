using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests : GameTest
{
    static PlayerReferences P => PlayerReferences.instance;

    /// <summary>In C1L1, the player steps into that room, facing its far end, that far from its door.</summary>
    void EnterRoom(string room, float depth)
    {
        P.transform.position = Find(room + " Baffle").transform.position + new Vector3(0, -3.9f, depth - 3);
        P.mouseLook.yRotation = 0;
    }

    static EnemyStats EnemyAt(Vector3 position) =>
        Object.FindObjectsOfType<EnemyStats>().OrderBy(e => (e.transform.position - position).sqrMagnitude).First();

    [Fact]
    public void ARangedEnemySeesChasesAndHurtsThePlayerAndItsDeathIsCounted()
    {
        GoToLevel("C1L1");
        EnterRoom("Gunner Room", 4);
        var gunner = EnemyAt(P.transform.position + new Vector3(0, 0, 18));
        float distance = Vector3.Distance(gunner.transform.position, P.transform.position);

        Assert.True(Host.Until(() => gunner.pathfinding.status == EnemyPathFinding.Status.ChasePlayer, 120), Log.ToString());
        Assert.Contains("FMOD event: event:/Enemies/Gunner/Spotted", Log.ToString());
        Assert.True(Host.Until(() => Vector3.Distance(gunner.transform.position, P.transform.position) < distance - 4, 120));
        Assert.True(Host.Until(() => P.stats.health < 100, 600), Log.ToString());

        // The pistol, aimed at it and fired again and again, until it dies.
        for (int i = 0; i < 600 && !gunner.dead; i++)
        {
            var to = gunner.transform.position - P.transform.position;
            P.mouseLook.yRotation = Mathf.Atan2(to.x, to.z) * Mathf.Rad2Deg;
            Input.SetKey(KeyCode.Mouse0, i % 20 == 0);
            Host.Frames(1);
        }
        Input.SetKey(KeyCode.Mouse0, false);
        Assert.True(gunner.dead, Log.ToString());
        Assert.True(gunner.gibParent.activeSelf);
        Assert.Equal(1, P.endGameManager.KilledEnemies);
        Assert.Equal(0, Engine.errorCount);
    }

    [Fact]
    public void AChasingEnemyPushesAsideAnEnemyWhoseDestinationIsFartherFromThePlayer()
    {
        GoToLevel("C1L1");
        // The sentry sees the player from its post; the gunner behind the baffle cannot.
        EnterRoom("Sentry Room", 20);
        var hidden = EnemyAt(Find("Sentry Room Baffle").transform.position + new Vector3(0, -5, -1.5f));
        var start = hidden.transform.position;
        // A flyer, which has no navmesh agent, waits beside the hidden gunner: it is passed over.
        Object.FindObjectOfType<ArialEnemyPathFinding>().transform.position = start + new Vector3(2, 0, 0);

        Assert.True(Host.Until(() => hidden.transform.position.z > start.z + 2, 240), Log.ToString());
        Assert.Equal(0, Engine.errorCount);
    }

    [Fact]
    public void APungChargeThatHitsThePlayerInTheAirStaysWhereItHit()
    {
        GoToLevel("C1L1");
        EnterRoom("Pung Room", 8);
        // Jumping again and again until a charge hits.
        PungExplosive charge = null;
        for (int i = 0; i < 600 && charge == null; i++)
        {
            Input.SetKey(KeyCode.Space, i % 30 < 3);
            Host.Frames(1);
            charge = Object.FindObjectOfType<PungExplosive>();
        }
        Input.SetKey(KeyCode.Space, false);
        Assert.NotNull(charge);
        Host.Frames(2);
        // With no surface in reach of its rays, it stays by the player rather than at the world's origin.
        Assert.True(Vector3.Distance(charge.transform.position, P.transform.position) < 2, Host.Pos(charge.name) + Host.Pos("Player"));
    }
}
