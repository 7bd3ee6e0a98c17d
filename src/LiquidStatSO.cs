/*
 * Editor-created asset describing a liquid's effects: acid, instant death and crush flags, plus
 * damage, tick count and tick time.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "New Liquid Stats", menuName = "Viscerafest/Create Liquid Stat Asset")]
public class LiquidStatSO : ScriptableObject
{
    public bool acid, instantDeath, crush;

    public int damageAmount, timesToTick;

    public float tickTime;
}
