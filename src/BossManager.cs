using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Runs the boss's moves one at a time through the projectile manager beside it, which calls
/// FinishMove when a move ends. Off until the fight starts; enabling it starts the first move.
/// </summary>
public class BossManager : MonoBehaviour
{
    public enum Move { PussMissile, AOE, Scream, Lasers, Turrets }

    /// <summary>
    /// A phase begins, between moves, once the boss's health is at or below its health, so the
    /// first phase's health must be the boss's full health.
    /// </summary>
    [System.Serializable]
    public class Phase
    {
        public int health;
        public Move[] moves;
        public UnityEvent startEvent;
    }

    public static Transform bossTransform;

    public float timeBetweenMoves = 1;
    public Phase[] phases;

    BansheeProjectileManager projectileManager;
    EnemyStats stats;
    int phase = -1;
    int lastMove = -1;

    void Awake()
    {
        bossTransform = transform;
        projectileManager = GetComponent<BansheeProjectileManager>();
        stats = GetComponent<EnemyStats>();
    }

    void Start()
    {
        FinishMove();
    }

    /// <summary>
    /// Once the boss is dead its attack stops where it is: putting the lasers away stops any
    /// other attack too, and both put-aways leave a dead boss's move unfinished.
    /// </summary>
    void Update()
    {
        if (!stats.dead) return;
        enabled = false;
        projectileManager.PutAwayLasers();
        projectileManager.PutAwayTurrets();
    }

    public void FinishMove()
    {
        StartCoroutine(NextMove());
    }

    /// <summary>
    /// Draws the next move from the phase's moves, never the one just made; none for a dead boss.
    /// </summary>
    IEnumerator NextMove()
    {
        yield return new WaitForSeconds(timeBetweenMoves);
        if (stats.dead) yield break;

        while (phase + 1 < phases.Length && stats.health <= phases[phase + 1].health)
            phases[++phase].startEvent.Invoke();

        Move[] moves = phases[phase].moves;
        Move move;
        do move = moves[Random.Range(0, moves.Length)];
        while (moves.Length > 1 && (int)move == lastMove);
        lastMove = (int)move;

        switch (move)
        {
            case Move.PussMissile: projectileManager.ShootPussMissile(); break;
            case Move.AOE: projectileManager.StartAOEAttack(); break;
            case Move.Scream: projectileManager.ScreamAttack(); break;
            case Move.Lasers: projectileManager.TriggerLasers(); break;
            case Move.Turrets: projectileManager.TriggerTurrets(); break;
        }
    }
}
