/*
 * Converts live player and enemy state into [Serializable] snapshots and writes saved values back
 * onto scene objects. PlayerSerialization reads keys, collectables, objectives, level time,
 * secrets, save beacon count and difficulty from the PlayerReferences singleton in Serialize and
 * restores them in Deserialize, so PlayerReferences.instance must be set up first.
 * TransformSerializationClass keeps position and euler rotation and syncs the Player's look angles
 * through mouseLook. EnemySerialized holds health, pathfinding status and gib health, or health
 * and death for a Scientist.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.SceneManagement;
using UnityEngine.AI;
using System.Linq;

[System.Serializable]
public class PlayerSerialization
{
    public DifficultyManager.DifficultyLevel diffLevel;
    public TransformSerializationClass transform;
    public bool pinkKey;
    public bool greenKey;
    public bool blueKey;
    public int skullies;
    public int objectivesCollected;
    public float timePlayedInLevel;
    public int secretsFound;
    public int saveBeaconCount;

    public int[] collectedSkullies;
    private bool allSkulliesCollected;
    /// <summary>
    /// Only the transform snapshot is taken here; every other field keeps its default until
    /// Serialize runs.
    /// </summary>
    public PlayerSerialization(Transform player)
    {
        transform = new TransformSerializationClass(player);
    }
    /// <summary>
    /// Copies live values into this object field by field; the transform is refreshed last through
    /// UpdateProperties, which replaces the rotation taken at construction with the transform's
    /// euler angles.
    /// </summary>
    public void Serialize(Transform player, EndGameManager endGame)
    {
        ObjectiveController objectiveController = PlayerReferences.instance.objectiveController;
        CollectableHandler collectableHandler = PlayerReferences.instance.collectableHandler;
        PlayerStats playerStats = PlayerReferences.instance.stats;
        PlayerSaveBeaconSpawn beaconSpawner = PlayerReferences.instance.playerSaveBeaconSpawn;
        LevelStats levelStats = PlayerReferences.instance.levelStats;

        diffLevel = DifficultyManager.difficultyLevel;
        allSkulliesCollected = collectableHandler.allCollected;
        saveBeaconCount = beaconSpawner.currentSaves;

        pinkKey = playerStats.pinkKey;
        greenKey = playerStats.greenKey;
        blueKey = playerStats.blueKey;
        skullies = collectableHandler.collection;
        objectivesCollected = objectiveController.objectivesCollected;
        timePlayedInLevel = endGame.time;
        secretsFound = endGame.secrets;

        collectedSkullies = levelStats.collectedCollectables.ToArray();


        transform.UpdateProperties(player);
    }

    public void Deserialize(Transform player, EndGameManager endGame)
    {
        DifficultyManager.difficultyLevel = diffLevel;
        ObjectiveController objectiveController = PlayerReferences.instance.objectiveController;
        CollectableHandler collectableHandler = PlayerReferences.instance.collectableHandler;
        PlayerStats playerStats = PlayerReferences.instance.stats;
        PlayerSaveBeaconSpawn beaconSpawner = PlayerReferences.instance.playerSaveBeaconSpawn;
        LevelStats levelStats = PlayerReferences.instance.levelStats;

        //Update player keyCards
        if (pinkKey) playerStats.PickupKey("Pink");
        if (greenKey) playerStats.PickupKey("Green");
        if (blueKey) playerStats.PickupKey("Blue");
        // The key flags above call PickupKey only when true, so a key already held is kept even if
        // the save had it false; the fields below are plain overwrites.
        collectableHandler.allCollected = allSkulliesCollected;
        beaconSpawner.currentSaves = saveBeaconCount;
        collectableHandler.collection = skullies;
        objectiveController.objectivesCollected = objectivesCollected;
        endGame.time = timePlayedInLevel;
        endGame.secrets = secretsFound;
        // The collected skully IDs are handed to GameManager under the level name instead of being
        // written onto LevelStats directly.
        GameManager.SetSavedCollectiblesFromPlayer(collectedSkullies, levelStats.levelName);

        transform.UpdateTransform(player);
    }
}

[System.Serializable]
public class TransformSerializationClass
{
    Vector3 position;
    Vector3 rotation;
    public bool local;

    /// <summary>
    /// Takes the position at construction; rotation is filled only for the Player-tagged object,
    /// with x and y read from mouseLook, and otherwise stays zero.
    /// </summary>
    public TransformSerializationClass(Transform t)
    {
        position = local ? t.localPosition : t.position;
        if (t.CompareTag("Player")) //a lil icky wacky
        {
            rotation.x = PlayerReferences.instance.mouseLook.xRotation;
            rotation.y = PlayerReferences.instance.mouseLook.yRotation;
        }
    }

    //Update Transform Data
    public void UpdateTransform(Transform t) 
    {
        // Any NavMeshAgent is switched off while the position is written and then set back to its
        // earlier enabled state, so the agent cannot hold the object at its own tracked position.
        NavMeshAgent agent;
        t.TryGetComponent(out agent);
        bool enabled = false;
        if (agent) 
        {
            enabled = agent.enabled;
            agent.enabled = false;
        }
        if (local)
        {
            t.localPosition = position;
        }
        else
        {
            t.position = position;
        }
        if (agent) agent.enabled = enabled;
        // Objects with a Billboard keep their current rotation; for the Player, the look angles
        // are also pushed back into mouseLook.
        if(!t.GetComponent<Billboard>()) t.eulerAngles = rotation;
        if (t.CompareTag("Player")) //a lil icky wacky
        {
            PlayerReferences.instance.mouseLook.xRotation = rotation.x;
            PlayerReferences.instance.mouseLook.yRotation = rotation.y;
        }
    }
    //Update our Serialization to have current Data
    public void UpdateProperties(Transform t)
    {
        rotation = t.eulerAngles;
        position = local ? t.localPosition : t.position;
    }
}

[System.Serializable]
public class EnemySerialized
{
    public bool dead;
    public int health; //The enemies health
    public EnemyPathFinding.Status state; //What status the current enemy has 
    public int gibHealth;
    /// <summary>
    /// Records health, the pathfinding status when a pathfinding component exists, and gib health,
    /// using zero when the gib parent has no GibParent.
    /// </summary>
    public EnemySerialized(EnemyStats es)
    {
        health = es.health;
        if (es.pathfinding)
        {
            state = es.pathfinding.status;
        }
        if (es.gibParent.GetComponent<GibParent>())
        {
            gibHealth = es.gibParent.GetComponent<GibParent>().gibHealth;
        }
        else
        {
            gibHealth = 0;
        }
    }
    /// <summary>
    /// Scientist variant: only health and dead are stored, and state and gibHealth stay at their
    /// defaults.
    /// </summary>
    public EnemySerialized(Scientist sci)
    {
        health = sci.health;
        dead = sci.dead;
    }
     
    public void UpdateEnemy(EnemyStats es)
    {
        es.health = health;
        if (es.pathfinding) es.pathfinding.status = state;
        if (es.gibParent.GetComponent<GibParent>()) es.gibParent.GetComponent<GibParent>().gibHealth = gibHealth;
    }
}
