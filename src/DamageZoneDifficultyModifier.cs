/*
 * Overrides the sibling damage zone's damage and tick time from per-difficulty arrays indexed by
 * the current difficulty level, so each array needs an entry for every level.
 */
using UnityEngine;

public class DamageZoneDifficultyModifier : MonoBehaviour
{
    public int[] damagePerDifficulties;
    public float[] tickTimePerDifficulty;

    private void Start()
    {
        var damagePlayerZone = GetComponent<DamagePlayerZone>();
        damagePlayerZone.damageAmount = damagePerDifficulties[(int)DifficultyManager.difficultyLevel];
        damagePlayerZone.tickTime = tickTimePerDifficulty[(int)DifficultyManager.difficultyLevel];
    }
}
