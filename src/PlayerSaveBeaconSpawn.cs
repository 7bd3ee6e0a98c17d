/*
 * Tracks the player's save-beacon count and, on the quick-save key, places or moves a single
 * beacon under the player and writes save slot 1. On the quick-load key it reloads the latest
 * save. At Start it restores health, weapons and slot data from the slot named by the Loading Slot
 * preference, or otherwise through the loaders' no-slot calls. Saving and loading both go through
 * the static SaveState and QuickLoad, which handle health, weapons and slot data in that order.
 * The player is reached through PlayerReferences.instance, so that object's Awake must run first.
 */
using FMODUnity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;


public class PlayerSaveBeaconSpawn : MonoBehaviour
{
    public int CurrentSaves = 0; //public for visualization in editor

    /// <summary>
    /// The setter clamps negatives to zero and refreshes the counter text, so setting -1 stores 0.
    /// Assigning CurrentSaves directly skips both steps.
    /// </summary>
    public int currentSaves
    {
        get => CurrentSaves;
        set{
            CurrentSaves = value;
            if (CurrentSaves < 0)
                CurrentSaves = 0;
            PingTextChange();
        }
    }
    public bool canSave { get; set; } = true;


    public GameObject beaconPrefab = null;
    public LayerMask mask;
    public TextMeshProUGUI saveBeaconCounter;

    private float cooldown = 0;

    [Serializable]
    public struct SerializableAssetsStruct
    {
        public string name;
        public GameObject obj;
    }

    /// <summary>
    /// Filled in Awake from the inspector array serializableAssetsStruct.
    /// </summary>
    public Dictionary<string, GameObject> serializableAssets = new Dictionary<string, GameObject>();
    public SerializableAssetsStruct[] serializableAssetsStruct;

    PickupNotificationScript notifs => PlayerReferences.instance.notificationScript;

    private bool unlimitedSaves = false;

    public void Awake()
    {
        PingTextChange();
        // When names repeat, the first entry wins and later ones are ignored.
        foreach (SerializableAssetsStruct str in serializableAssetsStruct)
        {
            if (!serializableAssets.ContainsKey(str.name))
                serializableAssets.Add(str.name, str.obj);
        }
        SlotSaveData.Init();
    }
    public void PingTextChange()
    {
        // The "00" format pads to two digits: 3 shows as "03" and 12 as "12".
        saveBeaconCounter.text = currentSaves.ToString("00");
    }
    /// <summary>
    /// Runs as a coroutine so the animator ping and the reset of LoadingQuickSave wait until the
    /// end of the first frame, after loading has run.
    /// </summary>
    private IEnumerator Start()
    {
        GameManager.GetScreenshots();

        if (GameManager.LoadingQuickSave)
        {
            // The slot number comes from the Loading Slot preference and falls back to 0 if it was
            // never set.
            QuickLoad(PlayerPrefs.GetInt("Loading Slot"));
        }
        else
        {
            PlayerReferences.instance.stats.LoadHealth(-1);
            PlayerReferences.instance.inventory.LoadWeapons();
            SlotSaveData.LoadSaves();
        }

        yield return new WaitForEndOfFrame();

        GameManager.instance.PingSaveBeaconAnimators();

        GameManager.LoadingQuickSave = false;
    }

    void Update()
    {
        // While the game is paused or not playing, all input is ignored and the cooldown is
        // frozen.
        if (PauseScript.paused || GameManager.GAME_STATE != GameManager.GameState.Playing) { return; }

        if (unlimitedSaves && currentSaves < 1)
        {
            currentSaves = 1;
        }

        // After a save the cooldown is 5, so the next quick save is accepted after about five
        // seconds of unpaused play.
        if (cooldown >= 0)
        {
            cooldown -= Time.deltaTime;
        }

        RaycastHit beaconPlaceRay;
        if (InputSetup.GetKeyDown(InputSetup.IsKey(InputSetup.QuickSave)) && cooldown < 0f)
        {
            if (canSave)
            {
                if (currentSaves > 0)
                {
                    // The ray starts one unit behind the player and goes straight down with no
                    // range limit, filtered by mask. With no hit, nothing happens and no beacon is
                    // spent.
                    if (Physics.Raycast(transform.position - transform.forward, Vector3.down, out beaconPlaceRay,
                        float.PositiveInfinity, mask))
                    {
                        // A beacon is found under either of its two names. A new one is spawned
                        // only when neither exists; otherwise each one found is moved to the hit
                        // point and parented to the hit object.
                        if (!GameObject.Find("Save Beacon Instance") && !GameObject.Find("Save Beacon(Clone)"))
                        {
                            Instantiate(beaconPrefab, beaconPlaceRay.point, Quaternion.identity).name = "Save Beacon Instance";
                        }
                        else
                        {
                            if (GameObject.Find("Save Beacon Instance"))
                            {
                                GameObject beacon = GameObject.Find("Save Beacon Instance");
                                beacon.transform.position = beaconPlaceRay.point;
                                beacon.transform.parent = beaconPlaceRay.transform;
                            }
                            if (GameObject.Find("Save Beacon(Clone)"))
                            {
                                GameObject beacon = GameObject.Find("Save Beacon(Clone)");
                                beacon.transform.position = beaconPlaceRay.point;
                                beacon.transform.parent = beaconPlaceRay.transform;
                            }
                        }

                        RuntimeManager.PlayOneShot("event:/Misc. SFX/Save Beacon Use");
                        // Goes through the setter, so the counter text updates.
                        currentSaves--;
                        cooldown = 5;
                        // DoSave writes slot 1 at the end of the frame and, if that succeeds,
                        // refreshes the screenshots one second later.
                        StartCoroutine(DoSave());
                    }
                }
                else
                {
                    notifs.FlashNotif(notifs.outOfSaveBeacons);
                }
            }
            else
            {
                notifs.FlashNotif(notifs.cannotSaveHere);
            }
        }

        if (InputSetup.GetKeyDown(InputSetup.IsKey(InputSetup.QuickLoad)))
        {
            // The path is appPath/loadedFileName/Save N, where N is the Latest Save preference,
            // and loading only goes ahead if ammo.visc exists there.
            string latestSavePath = GameManager.appPath + "/" + GameManager.loadedFileName + "/Save " + PlayerPrefs.GetInt("Latest Save");
            if (File.Exists(latestSavePath + "/ammo.visc"))
            {
                string latestSaveFolder = GameManager.appPath + "/" + GameManager.loadedFileName + "/Save " + PlayerPrefs.GetInt("Latest Save");
                if (Directory.Exists(latestSaveFolder))
                {
                    // Slot data is initialised through Init2 when its slots array is still null.
                    if (SlotSaveData.saveScenes.slots == null)
                    {
                        SlotSaveData.Init2();
                    }
                    //RELOAD FROM FILES
                    GameManager.instance.LoadSaveFromSlot(PlayerPrefs.GetInt("Latest Save", 0));
                }
            }
        }
    }
    void CallScreenShots()
    {
        GameManager.GetScreenshots();
    }
    IEnumerator DoSave()
    {
        yield return new WaitForEndOfFrame();
        if (SaveState(1))
        {
            Invoke("CallScreenShots", 1);
        }
    }
    /// <summary>
    /// Returns false if the slot folder is missing. Weapons get true as their second argument only
    /// for slot 1. An exception is logged and returns false, and steps already done are not undone.
    /// </summary>
    public static bool QuickLoad(int slot = 0)
    {
        string testPath = GameManager.appPath + "/" + GameManager.loadedFileName + "/Save " + slot;
        if (!Directory.Exists(testPath))
        {
            return false;
        }

        try
        {
            PlayerReferences.instance.stats.LoadHealth(slot);
            PlayerReferences.instance.inventory.LoadWeapons(slot, slot == 1);
            SlotSaveData.LoadSlotData(slot);
            return true;
        }
        catch (Exception e)
        {
            Debug.Log("Load Failed! :: " + e.Message + " :: " + e.StackTrace);
            return false;
        }
    }

    public void Notify(int addAmount)
    {
        notifs.PopupTextNotif(notifs.saveBeaconGrabNotif, addAmount);
    }
    /// <summary>
    /// Creates the slot folder if needed. On an exception it logs, returns false and leaves earlier
    /// writes in place.
    /// </summary>
    public static bool SaveState(int slot = 0)
    {
        string path = GameManager.appPath + "/" + GameManager.loadedFileName + "/Save " + slot;
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        try
        {
            PlayerReferences.instance.stats.SaveHealth(slot);
            PlayerReferences.instance.inventory.SaveWeapons(slot);
            SlotSaveData.SaveSlotData(slot);
            return true;
        }
        catch (Exception e)
        {
            Debug.Log("Save Failed! " + e.StackTrace);
            return false;
        }
    }
}
