/*
 * Serialization surrogate that saves an enemy as four values: health, the dead flag, pathfinding
 * status and the gib health on its gib parent's GibParent. On load it writes them back into the
 * EnemyStats object it is given instead of building a new one. Both directions go through
 * enemyStats.pathfinding and gibParent, so those must be set before either call.
 */
using UnityEngine;
using System.Runtime.Serialization;

sealed class EnemySurrogate : ISerializationSurrogate
{
    // Method called to serialize my object
    public void GetObjectData(System.Object obj, SerializationInfo info, StreamingContext context)
    {
        EnemyStats enemyStats = (EnemyStats)obj;
        EnemyPathFinding enemyPathFinding = enemyStats.pathfinding;

        info.AddValue("health", enemyStats.health);
        info.AddValue("dead", enemyStats.dead);

        info.AddValue("state", enemyPathFinding.status);

        info.AddValue("gibHealth", enemyStats.gibParent.GetComponent<GibParent>().gibHealth);
    }

    // Method called to deserialize my object
    public System.Object SetObjectData(System.Object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
    {
        EnemyStats enemyStats = (EnemyStats)obj;
        EnemyPathFinding enemyPathFinding = enemyStats.pathfinding;

        enemyStats.health = (int)info.GetValue("health", typeof(int));
        enemyStats.dead = (bool)info.GetValue("dead", typeof(bool));

        // The status is stored as the enum value under "state" and cast back to
        // EnemyPathFinding.Status.
        enemyPathFinding.status = (EnemyPathFinding.Status)info.GetValue("state", typeof(EnemyPathFinding.Status));

        enemyStats.gibParent.GetComponent<GibParent>().gibHealth = (int)info.GetValue("gibHealth", typeof(int));

        // Returning the same instance means the passed object is filled in place.
        return enemyStats;
    }
}
