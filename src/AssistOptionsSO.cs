/*
 * Editor-created asset holding tunable assist numbers: minimum health and cells, beacons per
 * pickup, damage buffer and dash i-frame lengths.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "Assist Option Values", menuName = "Viscerafest/Create Assist Option Settings")]
public class AssistOptionsSO : ScriptableObject
{
    public int minHealth = 50;

    public int minCells = 25;

    public int beaconsPerPickupWhenExtraEnabled = 2;

    public float damageBufferLength = 0.15f;

    public float extraDashIFrameTime = 0.35f;
}
