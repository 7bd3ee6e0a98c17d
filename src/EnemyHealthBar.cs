using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The boss's health bar: its fill follows the enemy's health over the health it had when the bar
/// first showed.
/// </summary>
public class EnemyHealthBar : MonoBehaviour
{
    public EnemyStats enemy;
    public Image fill;
    int fullHealth;

    void Awake()
    {
        fullHealth = enemy.health;
    }

    void Update()
    {
        fill.fillAmount = (float)enemy.health / fullHealth;
    }
}
