using UnityEngine;

/// <summary>
/// The pickups the levels hold, and the save beacon the player places.
/// </summary>
public static class Pickups
{
    public static GameObject SaveBeaconPrefab() => Assets.Prefab("Save Beacon");
}
