/*
 * Hurts the player while they are inside a trigger or touching a collider, using a tick timer, an
 * acid bleed or instant death. Settings can come from a shared stat asset, which Start copies
 * once.
 */
using UnityEngine;
using UnityEngine.Events;

public class DamagePlayerZone : MonoBehaviour
{
    [Tooltip("Leave this blank to use on-object stats")]
    public LiquidStatSO statReference;
    public int damageAmount = 5;
    public float tickTime = 0.85f;
    public int timesToTick = 5;
    public bool acid;
    public bool instantDeath;
    public bool crush;

    bool hitting;
    float currentTick;

    Coroutine co;

    private PlayerStats stats => PlayerReferences.instance.stats;

    private void Start()
    {
        if (statReference)
        {
            acid = statReference.acid;
            timesToTick = statReference.timesToTick;
            crush = statReference.crush;
            damageAmount = statReference.damageAmount;
            instantDeath = statReference.instantDeath;
            tickTime = statReference.tickTime;
        }
    }

    private void Update()
    {
        if (hitting)
        {
            // The timer keeps falling while the player is away. If the player enters after more
            // than tickTime outside, the first tick lands on the next frame; with tickTime 0.85,
            // damage then repeats every 0.85 s.
            if (currentTick < 0)
            {
                currentTick = tickTime;
                // Acid starts a single-tick bleed only when the player is not already bleeding.
                // Otherwise the code falls through to direct damage.
                if (acid && !stats.bleeding)
                {
                    stats.BleedCall(1, damageAmount, tickTime);
                }
                else
                    stats.DoDamage(damageAmount, crush ? stats.deathCamera.transform : null);
            }
            else
                currentTick -= Time.deltaTime;
        }
        else
            currentTick -= Time.deltaTime;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            hitting = true;
            // Trigger messages reach disabled components too, so enabled is checked before
            // killing.
            if (instantDeath && enabled)
            {
                stats.damagedFromPosition = crush ? stats.deathCamera.transform : other.transform;
                stats.Die();
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // Leaving an acid zone starts a longer bleed of timesToTick ticks.
            if (acid)
            {
                stats.BleedCall(timesToTick, damageAmount, tickTime);
            }
            hitting = false;
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        if (other.transform.CompareTag("Player"))
        {
            hitting = true;
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.transform.CompareTag("Player") && instantDeath && enabled)
        {
            stats.damagedFromPosition = crush ? stats.deathCamera.transform : other.transform;
            stats.Die();
        }
    }

    private void OnCollisionExit(Collision other)
    {
        if (other.transform.CompareTag("Player"))
        {
            if (acid)
            {
                stats.BleedCall(timesToTick, damageAmount, tickTime);
            }
            hitting= false;
        }
    }
}
