/*
 * Spawn restarts every listed pickup's countdown, all with the one overrideSpawnTime value.
 */
using UnityEngine;

public class AmmoSpawner: MonoBehaviour
{
    public AmmoPickup[] pickups;
    public float overrideSpawnTime = 45;

    public void Spawn()
    {
        foreach (var pickup in pickups)
        {
            pickup.StartCountdown(overrideSpawnTime);
        }
    }
}
