using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.IO;
using UnityEngine.SceneManagement;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class SlotSaveData
{
    [System.Serializable]
    public struct ScenesForSaves
    {
        //0, autosave, 1 save slot 
        public string[] slots;
    }

    /// <summary>
    /// One file shared by all slots, holding the scene name for each slot index.
    /// </summary>
    public static string pathToSlots { get { return GameManager.appPath + "/" + GameManager.loadedFileName + "/SavedSceneData.visc"; } }
    public static PlayerSerialization playerData;
    static Transform player; //The player only
    public static GenericSerializationClass[] generics;
    /// <summary>
    /// Positional: index i here matches index i in enemyTransformData and enemyStats.
    /// </summary>
    static GameObject[] enemies;
    public static List<TransformSerializationClass> enemyTransformData = new List<TransformSerializationClass>();
    public static List<EnemySerialized> enemyStats = new List<EnemySerialized>();
    public static List<GenericsSerialized> genericsS = new List<GenericsSerialized>();
    public static List<string> neededExtraObjects = new List<string>();
    static Dictionary<string, GameObject> serializedAssets;
    static EndGameManager endGameManager;
    /// <summary>
    /// Index 0 is the autosave, index 1 the save slot.
    /// </summary>
    public static ScenesForSaves saveScenes = new ScenesForSaves { slots = new string[2] };


    public static void Init2()
    {
        if (!Directory.Exists(GameManager.appPath + "/" + GameManager.loadedFileName + "/")) Directory.CreateDirectory(GameManager.appPath + "/" + GameManager.loadedFileName + "/");

        FileStream slotsFile;
        BinaryFormatter slotsFormatter;


        // A new file gets a default scene for the autosave slot, and nothing is read back.
        if (!File.Exists(pathToSlots))
        {
            // File.Create returns an open stream; closing it lets the FileStream below open the
            // file.
            File.Create(pathToSlots).Close();

            slotsFile = new FileStream(pathToSlots, FileMode.OpenOrCreate);
            slotsFormatter = new BinaryFormatter();
            saveScenes.slots[0] = "Intro Level"; //Autosaves should only save to level 2, from the intro, but i dont want it to break
            slotsFormatter.Serialize(slotsFile, saveScenes);
            slotsFile.Flush();
            slotsFile.Close();

            return;
        }

        slotsFile = new FileStream(pathToSlots, FileMode.OpenOrCreate);
        slotsFormatter = new BinaryFormatter();
        slotsFormatter.Binder = new SaveTypesSerializationBinder();
        try
        {
            // On failure the error is logged and saveScenes keeps its previous value.
            saveScenes = (ScenesForSaves)slotsFormatter.Deserialize(slotsFile);
        }
        catch (System.Exception err)
        {
            Debug.LogError(err.Message + " : " + err.StackTrace);
        }
        slotsFile.Flush();
        slotsFile.Close();
    }

    public static void Init() //Called before saving or loading
    {
        Init2();
        Object.FindObjectOfType<PlayerReferences>().Awake();

        endGameManager = PlayerReferences.instance.endGameManager;

        player = PlayerReferences.instance.playerTransform; //Find the player 
        serializedAssets = PlayerReferences.instance.playerSaveBeaconSpawn.serializableAssets;

        playerData = new PlayerSerialization(player); //Make the player serialization class
        generics = Object.FindObjectsOfType<GenericSerializationClass>(true); //Find all the generics

        foreach (GenericSerializationClass g in generics) g.ForceInstanceID(); //We need to make sure the IDs are definately set, even if something cleared the list and GenericSerializationClass.Awake() isnt called, as this is required for the genericsS and needed as an assumption to be made that genericsS[i] is equal to generics[i]

        GetEnemies(); //Gets all the enemies in the scene
        // Sorting by instance ID gives generics the same order at save and load, which the index
        // pairing with genericsS relies on. Objects added later through AddGeneric are appended
        // unsorted.
        generics = generics.OrderBy(m => m.genericAttributes.ourInstanceID).ToArray();
    }

    /// <summary>
    /// Gets an updated list of all the enemies in the scene
    /// </summary>
    public static void GetEnemies()
    {
        // Both lookups throw if no object named Enemies exists. Inactive enemies are included.
        // EnemyStats objects come before Scientists, so the list order follows the hierarchy.
        Scientist[] scientists = GameObject.Find("Enemies").GetComponentsInChildren<Scientist>(true); //Returns all the scientists
        EnemyStats[] stats = GameObject.Find("Enemies").GetComponentsInChildren<EnemyStats>(true); //All the enemies with enemystats

        List<GameObject> combinedList = new List<GameObject>();//Create the new list

        // An object carrying both components is listed twice.
        foreach (EnemyStats s in stats) combinedList.Add(s.gameObject); //Adds enemystats from stats
        foreach (Scientist s in scientists) combinedList.Add(s.gameObject);    //Adds scientists from scien

        enemies = combinedList.ToArray();
    }

    public static void RemoveFromGenericList(GenericSerializationClass g)
    {
        if (g == null) return;
        if (generics.Contains(g))
        {
            // Every entry with the same instance ID is nulled, not only g itself.
            for (int i = 0; i < generics.Length; i++)
            {
                if (generics[i] == null) continue;
                if (generics[i].genericAttributes.ourInstanceID == g.genericAttributes.ourInstanceID) generics[i] = null; //RemoveAt shouldnt be used here as it will displace the saving functionality
            }
        }
    }

    public static void RemoveFromEnemyList(GameObject e)
    {
        if (e == null) return;
    }

    public static void AddNeededAsset(string id)
    {
        neededExtraObjects.Add(id);
    }

    public static void AddGeneric(GenericSerializationClass g)
    {
        // The ID is forced before appending. The array is not re-sorted, so new objects sit after
        // the sorted ones.
        g.ForceInstanceID();
        List<GenericSerializationClass> l = generics.ToList();
        l.Add(g);
        generics = l.ToArray();
    }

    public static void SaveSlotData(int slot)  //Saves all the data to the specified slot
    {
        PlayerPrefs.SetInt("Latest Save", slot);
        PlayerPrefs.SetInt("Loading Slot", slot);
        string path = GameManager.appPath + "/" + GameManager.loadedFileName + "/Save " + slot.ToString() + "/slot.visc";
        // endGameManager is only set by Init, so null here means the static references have not
        // been filled yet.
        if (!endGameManager) Init();
        BinaryFormatter bf = new BinaryFormatter();
        SurrogateSelector surrogateSelector = new SurrogateSelector();

        Vector3Surrogate v3s = new Vector3Surrogate();
        // Vector3 fields go through Vector3Surrogate. LoadSlotData registers the same surrogate,
        // and both sides must agree for the stream to read back.
        surrogateSelector.AddSurrogate(typeof(Vector3), new StreamingContext(StreamingContextStates.All), v3s);
        bf.SurrogateSelector = surrogateSelector;

        // The Save folder for this slot must already exist; FileStream does not create
        // directories.
        FileStream file = new FileStream(path, FileMode.OpenOrCreate);
        FileStream slotsFile = new FileStream(pathToSlots, FileMode.OpenOrCreate);

        ScreenCapture.CaptureScreenshot(GameManager.appPath + "/" + GameManager.loadedFileName + "/Save " + slot.ToString() + "/" + "Snapshot.png");

        // slot indexes saveScenes.slots, which has two entries when freshly created. A larger slot
        // throws here, after the player prefs and screenshot request have already been made.
        saveScenes.slots[slot] = SceneManager.GetActiveScene().name;
        bf.Serialize(slotsFile, saveScenes);
        slotsFile.Flush();
        slotsFile.Close();

        playerData.Serialize(player, endGameManager); //Saving the player, by setting the variables from player to the serialization class

        enemyTransformData.Clear(); //Reset enemy transform list
        enemyStats.Clear();
        genericsS.Clear();


        // enemyStats and enemyTransformData stay index-aligned with enemies. Every index gets an
        // entry, and a missing enemy gets null in both lists. Loading reads them back by the same
        // index, so the scene's enemy order must be the same at save and load.
        for (int i = 0; i < enemies.Length; i++) //loop over every enemy
        { //add to list a new serialization of the enemy
            if (enemies[i] && enemies[i].GetComponent<EnemyStats>()) // A destroyed enemy is saved as null, so the load removes it
            {
                enemyStats.Add(new EnemySerialized(enemies[i].GetComponent<EnemyStats>()));
                enemyTransformData.Add(new TransformSerializationClass(enemies[i].transform));
            }
            else if (enemies[i] && enemies[i].GetComponent<Scientist>())
            {
                enemyStats.Add(new EnemySerialized(enemies[i].GetComponent<Scientist>()));
                enemyTransformData.Add(new TransformSerializationClass(enemies[i].transform));
            }
            else
            {
                // A null entry tells LoadSlotData to destroy the enemy at this index.
                enemyStats.Add(null);
                enemyTransformData.Add(null);
            }
        }

        foreach (GenericSerializationClass g in generics) if (g != null) g.GetTransform(); //Update the transform on the serializable class


        // genericsS keeps one entry per generics slot so that genericsS[i] matches generics[i] on
        // load. Removed generics get an empty placeholder instead of being skipped.
        for (int i = 0; i < generics.Length; i++)
        {
            if (generics[i] != null)
            {
                generics[i].genericAttributes.ReserializeT(generics[i].transform);
                if (generics[i].SerializeDelegate != null) generics[i].SerializeDelegate();
                genericsS.Add(generics[i].genericAttributes); //Add to the list of generics
            }
            else
            {
                genericsS.Add(new GenericsSerialized());
            }
        }


        // The order of these five writes is the file format. LoadSlotData reads the objects back
        // in exactly this order, so adding or reordering one breaks every existing save.
        bf.Serialize(file, playerData); //Serialize the player data to the file
        bf.Serialize(file, enemyTransformData); //Serialize the enemy transform data to the file
        bf.Serialize(file, enemyStats); //Serialize the enemy stats to the file
        bf.Serialize(file, genericsS); //Serialize the generics to the file
        bf.Serialize(file, neededExtraObjects); //Serialize the list of needed extra objects for spawning 



        file.Flush();
        file.Close();
    }

    public static void LoadSlotData(int slot) //Loads the slot data
    {
        // Cleared first so CreateNeededGameObjects never sees ids left from an earlier load.
        neededExtraObjects.Clear(); //Resets the needed objs 

        // Init reruns only when the cached player transform no longer matches the current one.
        if (player != PlayerReferences.instance.playerTransform) {
            Init();
        }
        // Tutorials set timeScale to zero while shown, so loading resets it to keep the restored
        // scene from staying frozen.
        Time.timeScale = 1;//Set the timescale to be safe
        if (!PlayerReferences.instance.endGameManager) { //If there isnt an endgamemgr then we need to properly reinit
            PlayerReferences.instance.Awake();
        }

        string path = GameManager.appPath + "/" + GameManager.loadedFileName + "/Save " + slot.ToString() + "/slot.visc";
        BinaryFormatter bf = new BinaryFormatter();
        SurrogateSelector surrogateSelector = new SurrogateSelector();

        Vector3Surrogate v3s = new Vector3Surrogate();
        surrogateSelector.AddSurrogate(typeof(Vector3), new StreamingContext(StreamingContextStates.All), v3s);
        bf.SurrogateSelector = surrogateSelector;
        // Reading goes through SaveTypesSerializationBinder; saving sets no binder.
        bf.Binder = new SaveTypesSerializationBinder();

        using FileStream file = new FileStream(path, FileMode.OpenOrCreate);
        playerData = (PlayerSerialization)bf.Deserialize(file); //Deserialize the player data
        enemyTransformData = (List<TransformSerializationClass>)bf.Deserialize(file); //Deserialize the enemy transform data
        enemyStats = (List<EnemySerialized>)bf.Deserialize(file); //Deserialize the enemy stats
        genericsS = (List<GenericsSerialized>)bf.Deserialize(file); //Deserialize the generics
        neededExtraObjects = (List<string>)bf.Deserialize(file); //Deserialize the list of needed extra objects for spawning 


        // player and endGameManager are the values cached by the last Init.
        playerData.Deserialize(player, endGameManager); //Edit the player


        file.Flush();
        file.Close();

        Object.FindObjectOfType<DifficultyManager>().SetEnemyExistence();
        // Runs before the generics loop below so the spawned objects are already in generics when
        // saved data is applied.
        CreateNeededGameObjects();
        for (int i = 0; i < enemies.Length; i++) //For all the enemies, deserialize the transform data and the stats data
        {
            // Enemies already gone in the current scene are skipped. A null saved entry means the
            // enemy was gone at save time, so it is destroyed now.
            if (enemies[i] == null) continue;
            if (enemyTransformData[i] == null) { Object.Destroy(enemies[i]); continue; }

            enemyTransformData[i].UpdateTransform(enemies[i].transform); //update transform data
            if (enemies[i].GetComponent<EnemyStats>())
            {
                EnemyStats stats = enemies[i].GetComponent<EnemyStats>();
                GibParent gibParent = stats.gibParent.GetComponent<GibParent>();
                stats.SetIsLoading();
                gibParent.isLoading = true; //Disables ejection on lag 
                stats.GetReferences();
                stats.health = enemyStats[i].health; //Set health
                if (stats.pathfinding) stats.pathfinding.status = enemyStats[i].state; //set pathfinding states
                gibParent.gibHealth = enemyStats[i].gibHealth; //Set the gibhealth for the enemy
            }
            if (enemies[i].GetComponent<Scientist>())
            {
                Scientist scientist = enemies[i].GetComponent<Scientist>();
                scientist.gibParent.GetComponent<GibParent>().isLoading = true;
                // Awake runs again before values are restored. Die runs only after dead is set, so
                // the death state is reapplied.
                scientist.Awake();
                scientist.health = enemyStats[i].health;
                scientist.dead = enemyStats[i].dead;
                if (scientist.dead) scientist.Die();
            }
        }

        for (int i = 0; i < generics.Length; i++) //for the generics in the level currently, update them
        {
            // Assumes genericsS has at least as many entries as generics; an index past its end
            // throws.
            if (generics[i] != null && genericsS[i] != null)
            {
                Door d = null;
                generics[i].TryGetComponent(out d);
                // A Door subscribes before its attributes are replaced and deserialized.
                if (d != null) d.SubscribeToDelegate();
                // The loaded object is assigned by reference, so the component now holds the
                // deserialized instance.
                generics[i].genericAttributes = genericsS[i];
                generics[i].Deserialize();
                generics[i].CheckIfWeShouldExist();
            }
        }

        // Only reports duplicates. Each clashing pair is logged twice, once from each side.
        for (int i = 0; i < generics.Length; i++) //check the generics for duplicate instance IDs
        {
            if (generics[i] == null) continue;
            for (int i2 = 0; i2 < generics.Length; i2++)
            {
                if (generics[i2] == null) continue;
                if (generics[i].genericAttributes.ourInstanceID == generics[i2].genericAttributes.ourInstanceID && i != i2) // Log every pair of objects sharing an instance ID
                {
                    Debug.LogError($"{generics[i2].transform}, {generics[i].transform} : i-{i}, i2{i2}");
                }
            }
        }
    }

    public static void CreateNeededGameObjects()
    {
        foreach (string s in neededExtraObjects)
        {
            // Throws if an id has no entry in serializedAssets. Objects spawn at the origin, and
            // their saved state comes from the generics loop in LoadSlotData.
            AddGeneric(GameObject.Instantiate(serializedAssets[s], Vector3.zero, Quaternion.identity).GetComponent<GenericSerializationClass>());
        }
    }

    public static void SaveSaves()
    {
        string path = GameManager.appPath + "/" + GameManager.loadedFileName + "/Generics.visc"; //Path to serialized file
        PlayerSaveBeaconSpawn instance = PlayerReferences.instance.playerSaveBeaconSpawn; //Reference to the spawner
        FileStream file = new FileStream(path, FileMode.OpenOrCreate); //Either creates the file or loads it if it already exists
        BinaryFormatter bf = new BinaryFormatter();
        // The file holds a single int; LoadSaves reads it back with IntOnlySerializationBinder.
        bf.Serialize(file, instance.currentSaves); // Write the currentSaves variable to the opened file
        file.Flush();
        file.Close();
    }

    public static void LoadSaves()
    {
        PlayerSaveBeaconSpawn instance = PlayerReferences.instance.playerSaveBeaconSpawn; //Reference to the spawner

        string path = GameManager.appPath + "/" + GameManager.loadedFileName + "/Generics.visc"; //Path to serialized file
        // With no file, the count starts at zero.
        if(!File.Exists(path))
        {
            instance.currentSaves = 0;
            return;
        }
        using FileStream file = new FileStream(path, FileMode.OpenOrCreate); //Opens the serialized data
        BinaryFormatter bf = new BinaryFormatter();
        bf.Binder = new IntOnlySerializationBinder();
        instance.currentSaves = (int)bf.Deserialize(file);
        file.Flush();
        file.Close();

    }
}
