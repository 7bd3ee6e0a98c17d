using UnityEngine;

/// <summary>
/// Gives an enemy the entry of its balance asset for the current difficulty.
/// </summary>
public class EnemyBalanceBehaviour : MonoBehaviour
{
    public EnemyDifficultyBalance balanceObject;

    public EnemyDifficultyBalance.Balance balance => balanceObject.balance[(int)DifficultyManager.difficultyLevel];
}
