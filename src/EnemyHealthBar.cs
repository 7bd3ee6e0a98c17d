using UnityEngine;

/// <summary>
/// Marks the boss's health bar.
/// </summary>
public class EnemyHealthBar : MonoBehaviour
{
}
