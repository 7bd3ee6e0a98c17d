using UnityEngine;

/// <summary>
/// Runs the boss's moves.
/// </summary>
public class BossManager : MonoBehaviour
{
    public static Transform bossTransform;

    public void FinishMove()
    {
    }
}
