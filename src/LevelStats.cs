/*
 * Keeps a level's collectables and progress in step with GameManager's save data. In the editor,
 * SetSkullies appends scene Collectables to the serialized list with new IDs, and FitCollectables
 * checks that list against the scene, handing the positions of broken entries to OnDrawGizmos. At
 * runtime, Awake recounts the scene's Collectables and Start builds a LevelSaveInformation,
 * registers it and marks already saved IDs as found. CollectID then records pickups by ID, and
 * UpdateInfo copies the player's counters into the same record and sends it back. In a hub level
 * Start does not build info, and UpdateInfo returns at once.
 */
using FMODUnity;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelStats : MonoBehaviour
{
    public string levelName = "Processing";
    public bool lastLevel;

    public string nextLevelSceneName = "Next Level Name";
    public string nextLevelRealName = "Next Level Readable Name";

    [EventRef] public string finishLevelSound = "event:/Misc. SFX/End Level Switch";
    [EventRef] public string scoreScreenMusic = "event:/Music/C1 Music/C1 Scorescreen";

    [EventRef] public string secretSound = "event:/Misc. SFX/Secrets/C1 Secret";

    public StoryProgression levelSave;
    public bool hasObjectiveCounter;
    
    [TextArea]
    public string objectiveDescription = "The objective";

    public string time;
    public int secretCount = 3;
    public int skullyCount = 85;
    public bool hub;

    /// <summary>
    /// Each entry pairs a scene Collectable with its saved ID. Save data holds these IDs, not list
    /// positions.
    /// </summary>
    public List<SeralizedCollectable> collectables;

    /// <summary>
    /// Start replaces this with the saved IDs when any come back, and UpdateInfo writes it into
    /// info.
    /// </summary>
    [ReadOnly] public List<int> collectedCollectables;

    [ReadOnly] public List<Vector3> missingCollectables;

    public Sprite objSprite;
    public LevelSaveInformation info;

    void Awake()
    {
        GameManager.InHub = hub;

        // Overwrites the inspector value. Passing true also counts inactive Collectables.
        skullyCount =Object.FindObjectsOfType<Collectable>(true).Length;
    }
    
    void Start()
    {
        if(hub) return;
        
        // Built with an empty ID array. The saved IDs are read in below, once GameManager holds
        // the record.
        info = new LevelSaveInformation(levelName, secretCount, skullyCount, new int[0]);
        GameManager.SetupLevelInformation(info);
        
        LevelSaveData.SaveLevels((int)levelSave);
        
        info.collectedCollectableIDs = GameManager.GetSavedCollectables(info);
        // When no IDs come back, the list keeps what it already held.
        if(info.collectedCollectableIDs != null) collectedCollectables = info.collectedCollectableIDs.ToList();
        
        foreach(SeralizedCollectable col in collectables)
        {
            // Only entries whose ID is saved are marked. An entry with a null object is skipped.
            if(collectedCollectables.Contains(col.ID))
            {
                if(col.collectable != null) col.collectable.SetFound();
            }
        }
    }

    void OnDrawGizmos()
    {
     foreach(Vector3 col in missingCollectables)
     {
         Gizmos.color =Color.red;
         Gizmos.DrawWireSphere(col, 0.5f);
     }
    }
    /// <summary>
    /// Needs the info built in Start, so it must not run before Start. It copies skulls, secrets,
    /// kills, time and the collected IDs from the player's handlers, then sends the whole record.
    /// </summary>
    public void UpdateInfo()
    {
        if(hub) return;
        
        info.skulliesFound = PlayerReferences.instance.collectableHandler.collection;
        info.secretsFound = PlayerReferences.instance.endGameManager.secrets;
        info.killedEnemies = PlayerReferences.instance.endGameManager.KilledEnemies;
        info.time = PlayerReferences.instance.endGameManager.time;
        info.collectedCollectableIDs = collectedCollectables.ToArray();
        GameManager.UpdateLevelInformation(info);
    }

    /// <summary>
    /// Matches by object reference, not by ID. Each matching entry adds its ID and raises the
    /// global total by one, and a Collectable not in the list changes nothing.
    /// </summary>
    public void CollectID(Collectable id)
    {
        for(int i = 0; i < collectables.Count; i++)
        {
         if(collectables[i].collectable == id)
         {
             collectedCollectables.Add(collectables[i].ID);
             GameManager.totalCollectedSkullies++;
             PlayerReferences.instance.collectableHandler.UpdateTotalCollectionText();
             
         }   
        }
    }

    /// <summary>
    /// Returns true if any problem was found. Every ordered pair is compared, so entries 2 and 5
    /// sharing an ID log once at i=2 and again at i=5. ID -1 is exempt from the shared-ID check,
    /// and its warning does not make the result true.
    /// </summary>
    public bool FitCollectables()
    {
        bool anyError = false;
        missingCollectables = new List<Vector3>();
        Collectable[] cols = Object.FindObjectsOfType<Collectable>(true).OrderBy(x => Vector3.Distance(x.transform.position, Vector3.zero)).ToArray();
        for(int i = 0; i < collectables.Count; i++)
        {
            if(!collectables[i].collectable)
            {
                Debug.LogError($"ERROR: Collectable with ID {collectables[i].ID} is missing! Position was at: {collectables[i].pos}");
                missingCollectables.Add(collectables[i].pos);
                anyError = true;
            }
            for(int w = 0; w < collectables.Count; w++)
            {
             if(i != w)
             {
              if(collectables[i].ID == collectables[w].ID && collectables[i].ID != -1)
              {
                  Debug.LogError($"ERROR: Collectable: {collectables[i].collectable.name} shares the same ID as {collectables[w].collectable.name}. ID: {collectables[i].ID}. Index: {i} / {w}");
                  anyError = true;
              }
              if (collectables[i].collectable == collectables[w].collectable)
              {
                  Debug.LogError($"ERROR: Collectable at index: {i} is a duplicate of collectable at {w}");
                  anyError = true;
              }
              if (collectables[w].ID == -1)
              {
                  Debug.LogError($"There are unnassigned Skullies!");
              }
             }
            }
        }

        // Also fails when the scene's count, inactive Collectables included, differs from the list
        // length.
        if (cols.Length != collectables.Count)
        {
            string bigger =
                cols.Length > collectables.Count
                    ? "larger"
                    : "smaller";
            Debug.LogError($"ERROR: Collectables in scene is {bigger} than serialized");
            anyError = true;
        }
        
        return anyError;
    }
    /// <summary>
    /// Only appends entries for scene collectables not yet listed. Existing entries keep their IDs,
    /// so saved progress still matches.
    /// </summary>
    public void SetSkullies()
    {
        int addedCount = 0;
        // Sorting by distance from the origin gives a repeatable order, so new entries are appended
        // in the same order between runs as long as nothing moves.
        Collectable[] cols = Object.FindObjectsOfType<Collectable>(true).OrderBy(x => Vector3.Distance(x.transform.position, Vector3.zero)).ToArray();
        // Appends nothing unless the scene holds more Collectables than the list. Each unlisted
        // one gets a new ID and its current position.
        if (cols.Length > collectables.Count)
        {
            for (int i = 0; i < cols.Length; i++)
            {
                if (!collectables.Exists(c => c.collectable == cols[i]))
                {
                    collectables.Add(new SeralizedCollectable()
                    {
                        collectable = cols[i], ID = CheckSkullyID(cols[i]), pos = cols[i].transform.position
                    });
                    addedCount++;
                }
            }
        }
        else
        {
            Debug.LogError("SETTING SKULLIES ABORTED: You have less or the same amount of skullies in the scene as before. ");
        }

        Debug.Log($"Applied {addedCount} ID's to Skullies");
    }

    /// <summary>
    /// Starts at a random value from 1000 to 9998, since Unity's int Range excludes the top. It
    /// adds one on each clash with another entry's ID and rescans until a pass finds no clash. For
    /// example, drawing 4000 with 4000 and 4001 already taken returns 4002. The result can pass
    /// 9999.
    /// </summary>
    int CheckSkullyID(Collectable cInQuestion)
    {
     int randomInt = Random.Range(1000, 9999);

     bool newIntFound = false;
     do
     {
      newIntFound = false;
      for (int i = 0; i < collectables.Count; i++)
      {
          if (collectables[i].collectable != cInQuestion)
          {
              if (collectables[i].ID == randomInt)
              {
                  randomInt++;
                  newIntFound = true;
              }
          }
      }
     } while (newIntFound);
     
     return randomInt;
    }
}
