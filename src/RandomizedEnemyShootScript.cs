/*
 * After each shooting routine, rolls a new shot count from the balance min and max; the int
 * Random.Range excludes the max, so 2 and 5 give 2, 3 or 4.
 */
using UnityEngine;

public class RandomizedEnemyShootScript : EnemyShootScript
{
    
    Vector2 minAndMaxShotsPerFire => stats.balance.balance.minAndMaxShotsPerFire;
    int shotsPerFire => Random.Range((int)minAndMaxShotsPerFire.x, (int)minAndMaxShotsPerFire.y);

    public override void FinishShootRoutine(bool immediate = false) {
        base.FinishShootRoutine(immediate);
        timesToShoot = shotsPerFire;
    }
}
