using UnityEngine;

/// <summary>
/// Anything the player's shots, punches and explosions can hit.
/// </summary>
public interface IShootable
{
    void Shot(int damage, Vector3 fromPosition, Transform transform);
}
