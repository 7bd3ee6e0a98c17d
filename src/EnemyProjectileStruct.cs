using UnityEngine;

/// <summary>
/// One projectile type an enemy can swap to, with its sound, animation, wind-up and speeds.
/// </summary>
[System.Serializable]
public struct EnemyProjectileStruct
{
    public GameObject projectile;
    [FMODUnity.EventRef] public string attackSound;
    public string attackAnimation;
    public float waitToPrime;
    public int bulletSpawnIndex;
    public float[] projectileSpeedPerDifficulty;
}
