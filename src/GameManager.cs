/*
 * Keeps one scene-surviving object that loads settings, assist options, key bindings and per-level
 * progress at startup and exposes them through static fields that the rest of the game reads.
 * Awake sets flags from the command line, migrates or wipes stale data when the stored version
 * string differs, applies assist options and resolution, publishes the instance and loads level
 * information; Start then loads key bindings, which needs that instance. Controller setup runs
 * from a layout table, per-axis flag arrays in INPUT and the static axes in InputSetup, and every
 * change is written back through SaveKeys. Level progress lives in the static levelInformation
 * list, which is merged, totalled and written to a binary file under the loaded save folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using FMODUnity;
using UnityEngine.UI;
using FMOD.Studio;
using UnityEngine.Rendering;
using UnityEngine.EventSystems;
using TMPro;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Current high-level state; other code compares against it, for example CloseLoadScreen and
    /// LoadTotalSkullies. Starts as MainMenu, the enum's zero value.
    /// </summary>
    public static GameManager.GameState GAME_STATE;
    /// <summary>
    /// Name of the save folder under appPath; level information, screenshots, difficulty and the
    /// autosave key are all built from it.
    /// </summary>
    public static string loadedFileName = "ENGINE";
    /// <summary>
    /// Holds the UTF-16 code of the last character of loadedFileName, read once when the type
    /// initializes, which works because loadedFileName is declared and set first. A name ending in
    /// '3' gives 51, and "ENGINE" gives 69; later changes to loadedFileName do not update it.
    /// </summary>
    public static int loadedFileSlot = loadedFileName[loadedFileName.Length - 1];

    /// <summary>
    /// One entry per level name, filled from disk by LoadLevelInformationFromFile and extended by
    /// SetupLevelInformation.
    /// </summary>
    public static List<LevelSaveInformation> levelInformation = new List<LevelSaveInformation>();

    /// <summary>
    /// Active binding set; LoadKeyBinds points it at the initialInput object, and SaveKeys writes
    /// it out as JSON.
    /// </summary>
    public static InputSetup INPUT;
    public InputSetup initialInput;
    private static string alphaVersion = "2.7";
    /// <summary>
    /// Set from outside to make BindAxises give up on the stick it is currently waiting for;
    /// BindAxises clears it again once read.
    /// </summary>
    public bool skipAxis { get; set; }
    public static bool noAssetBundle = false;


    [SerializeField]
    public AssistOptionsSO assistOptionValuesSO;

    [HideInInspector]
    public GeneralSettings generalSettings
    {
        // Looks the component up on first use and caches it, so it works even when read before
        // Awake has run.
        get
        {
            if (_generalSettings == null)
            {
                _generalSettings = GetComponent<GeneralSettings>();
            }
            return _generalSettings;
        }
    }

    private GeneralSettings _generalSettings;

    public static GameManager instance;

    [HideInInspector]
    public PauseScript pauseScript;

    [Header("Assist Option Toggles")]
    public TextMeshProUGUI controllerWizardHeader;
    public TextMeshProUGUI controllerDefaultTypeHeader;
    public Toggle minHealthToggle, damageBufferToggle, holdToBhopToggle, longerDashToggle, minCellsToggle, doubleSaveBeaconPickupToggle;

    [Header("Controller UI References")]
    public GameObject controllerPopupMessage;
    public Button wizardBindingBackButton;
    public GameObject[] stickIconsForBinding;
    public Toggle[] axisToggles;
    public Image controllerIcon;
    public TextMeshProUGUI controllerName;
    /// <summary>
    /// One entry per controller layout, indexed by InputSetup.CurrentControllerLayout, giving
    /// default stick axis names, an icon, default binds and the display-name overrides used by
    /// UpdateControllerUI.
    /// </summary>
    [System.Serializable]
    public struct ControllerLayoutOptions
    {
        public string controllerName;
        public string fwdAxisName;
        public string sideAxisName;
        public string lookXAxisName;
        public string lookYAxisName;
        public Sprite controllerLayoutSprite;
        public DefaultControllerInputOverride defaultBinds;
        public InputConversion[] inputNameOverrides;

    }
    public ControllerLayoutOptions[] controllerLayoutOptions;

    public enum GameState
    {
        MainMenu = 0,
        Playing = 1,
        Paused = 2,
        Dead = 3,
        ScoreScreen = 4,
        DemoEnd = 5,
    }

    [Header("Other References")]
    public CustomStandaloneInputModule[] inputModules;
    public Sprite toggleSpriteOn;
    public Sprite toggleSpriteOff;
    public GameObject canvas;
    public RawImage screenshotWindow;
    public GameObject loadScreen;

    [Header("Menu Buttons")]
    public GameObject menuButtons;
    public GameObject optionButtons;
    public GameObject loadSelectionScreen;
    public Button backBtnOptions;
    /// <summary>
    /// Set from the level data when LoadLevelInformationFromFile runs, or to Intro when no level
    /// file exists yet.
    /// </summary>
    public static StoryProgression progression;

    [SerializeField]
    private static Texture2D[] screensnaps = new Texture2D[5];

    /// <summary>
    /// Live assist settings; GetAssistOptions fills it from storage and SaveAssistOptions copies
    /// the toggle states back before saving.
    /// </summary>
    public static AssistOptions AssistOptions;

    /// <summary>
    /// These read GeneralSettings.globalSettings on every access, so they reflect setting changes
    /// at once without being copied here.
    /// </summary>
    public static bool pistolStart => GeneralSettings.globalSettings.pistolStart;

    public static bool gunSway => GeneralSettings.globalSettings.gunSway;
    public static bool gunBob => GeneralSettings.globalSettings.gunBob;

    public static bool tutorialsEnabled => GeneralSettings.globalSettings.tutorials;
    public static bool weaponTutsEnabled => GeneralSettings.globalSettings.weaponTutorials;

    public static int GibsInteractitvityLevel => GeneralSettings.globalSettings.gibsInteractivityLevel;
    [HideInInspector]
    public GameObject mainMenuButtons;

    public static bool InHub;
    public static bool LoadingQuickSave;
    public static bool ShowingTutorial;

    public static int totalCollectedSkullies;

    public static bool IsDev;
    public static bool IsSafe;
    public static bool HasFinishedEA;

    public static string appPath => Application.persistentDataPath;
    /// <summary>
    /// Controller navigation hides and locks the cursor; mouse navigation shows it only if
    /// ToggleCursor last asked for it. With WantedCursorVisibility true, setting this false gives a
    /// visible, unlocked cursor; setting it true gives a hidden, locked one.
    /// </summary>
    public static bool NavigatingWithController
    {
        get { return _controllerNavigation; }
        set
        {
            _controllerNavigation = value;
            Cursor.visible = !value && WantedCursorVisibility;
            if (NavigatingWithController)
            {
                Cursor.lockState = CursorLockMode.Locked;
            }
            else
                Cursor.lockState = WantedCursorVisibility ? CursorLockMode.None : CursorLockMode.Locked;
        }
    }

    private static bool _controllerNavigation;
    /// <summary>
    /// Last visibility requested through ToggleCursor, kept so that leaving controller navigation
    /// can restore it.
    /// </summary>
    private static bool WantedCursorVisibility = false;
    /// <summary>
    /// True while a key or axis binding routine is running; ChangeKeyStart refuses to start another
    /// while it is set.
    /// </summary>
    public static bool BindingKey;

    /// <summary>
    /// Autosave key scoped to the loaded save folder, for example "AutoSaveDesignation - ENGINE".
    /// </summary>
    public static string AutoSaveDesignationString => "AutoSaveDesignation - " + GameManager.loadedFileName;

    private EndGameManager endGameManager => PlayerReferences.instance.endGameManager;
    public Texture2D noSaveTexture;

    /// <summary>
    /// Deletes path/folder with all its contents when it exists, and does nothing otherwise.
    /// </summary>
    public static void DeleteFolder(string path, string folder)
    {
        if (Directory.Exists(path + "/" + folder))
        {
            Directory.Delete(path + "/" + folder, true);
        }
    }

    private static void DeleteFile(string path, string file)
    {
        if (File.Exists(path + "/" + file))
        {
            File.Delete(path + "/" + file);
        }
    }
    #region AxisBinding

    /// <summary>
    /// Excludes each joystick axis that reads a nonzero value at the moment of calibration, so axes
    /// resting off-centre are ignored, and writes each result to the same index of
    /// INPUT.savedAxisConfig. savedAxisConfig must hold at least as many entries as
    /// InputSetup.joyAxis.
    /// </summary>
    public void CalibrateAxises()
    {
        int index = 0;
        foreach (var joy in InputSetup.joyAxis)
        {
            joy.excluded = false;

            if (joy.axisDirection != 0)
            {
                joy.excluded = true;
            }
            else
            {
                joy.excluded = false;
            }
            INPUT.savedAxisConfig[index] = joy.excluded;
            index++;
        }

        // Layout 2 always keeps axis 2 included, whatever it read during calibration.
        if (InputSetup.CurrentControllerLayout == 2)
        {
            INPUT.savedAxisConfig[2] = false;
        }
        UpdateControllerAxisToggles();
    }
    #endregion
    /// <summary>
    /// Compares the stored "Last Version" with alphaVersion. On a mismatch it removes key bindings
    /// and legacy files, renames an old-layout first save, clears nested save folders and resets
    /// PlayerPrefs. When they match, it only loads the slot screenshots. A first run has no stored
    /// value, so the default equals alphaVersion and nothing is deleted.
    /// </summary>
    public static void CheckVersion()
    {
        string version = PlayerPrefs.GetString("Last Version", alphaVersion);

        float floatVersion = 0;

        if (version != alphaVersion)
        {
            string directoryPath = appPath + "/";


            DeleteFile(directoryPath, "KeyBinds.visc");

            // floatVersion is only used in the log line at the end; a string that cannot be parsed
            // leaves it at 0.
            float.TryParse(version, out floatVersion);

            // A snapshot directly inside "Save 1" marks the older folder layout, so that folder is
            // moved aside as "Save 1 (OLD)" instead of being deleted.
            if (File.Exists(directoryPath + "Save 1/Snapshot.png"))
            {
                Debug.Log("Detected Old Save");
                Directory.Move(directoryPath + "Save 1", directoryPath + "Save 1 (OLD)");
                DeleteFolder(directoryPath, "Save 0");
            }

            DeleteFile(directoryPath, "ammo.visc");

            DeleteFile(directoryPath, "health.visc");
            DeleteFile(directoryPath, "inventory.visc");

            // Covers folders "Save 1" through "Save 6", removing "Save 0" and "Save 1" folders
            // nested inside each.
            for (int i = 1; i < 7; i++)
            {
                string saveFolderPath = string.Format("Save {0}/", i);

                DeleteFolder(directoryPath + saveFolderPath, "Save 0");
                DeleteFolder(directoryPath + saveFolderPath, "Save 1");
            }
            // The controller name is read before DeleteAll and written back after it, so a version
            // change does not count as a newly connected controller in GetControllers.
            var name = PlayerPrefs.GetString("Last Controller Used Name");
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetString("Last Controller Used Name", name);
        }
        else
        {
            GetScreenshots();
        }

        // Written in both branches, so the migration only runs once per version change.
        PlayerPrefs.SetString("Last Version", alphaVersion);

        Debug.Log(string.Format("DEMO_VERSION: {0}\nLAST_VERSION: {1}\nPARSED VERSION: {2}", alphaVersion, version, floatVersion));
    }

    /// <summary>
    /// Order matters: CheckVersion may clear PlayerPrefs before the assist options and resolution
    /// are applied, and instance is published before level data loads. LoadKeyBinds reads
    /// instance.initialInput, which is why input is set up later in Start.
    /// </summary>
    private void Awake()
    {
        MaterialSaveScheduler.GetMaterialLibrary();
        IsDev = ExtendedMethods.CheckCommandLineArgs("dev");
        IsSafe = ExtendedMethods.CheckCommandLineArgs("safemode");
        HasFinishedEA = PlayerPrefs.GetInt("Finished", 0) == 1;

        generalSettings.Init();

        CheckVersion();

        GetAssistOptions();

        // Safe mode skips the change and keeps the current resolution; otherwise the screen uses
        // the main display's native size with the stored fullscreen mode.
        if (!IsSafe) Screen.SetResolution(Display.main.systemWidth, Display.main.systemHeight, (FullScreenMode)GeneralSettings.globalSettings.fullscreenMode);

        instance = this;

        LoadLevelInformationFromFile();
    }

    /// <summary>
    /// Only the first reported joystick is checked. A name that differs from the last one stored
    /// freezes time and opens the controller defaults screen for a layout choice; a known name
    /// restores the saved layout through the backing field, without going through the
    /// CurrentControllerLayout setter. Needs instance to be set.
    /// </summary>
    public static void GetControllers()
    {
        if (Input.GetJoystickNames().Length == 0) return;
        string name = Input.GetJoystickNames()[0];

        if (name != PlayerPrefs.GetString("Last Controller Used Name", ""))
        {
            Time.timeScale = 0;
            instance.OpenControllerDefaultsScreen(true);
            PlayerPrefs.SetString("Last Controller Used Name", name);
        }
        else
        {
            InputSetup._currentControllerLayout = PlayerPrefs.GetInt("Controller Layout");
        }
        instance.UpdateUISubmissionButtons();
    }
    /// <summary>
    /// Runs after all Update calls, so the four axes advance once per frame after gameplay has read
    /// them; any mouse movement hands navigation back to the mouse.
    /// </summary>
    private void LateUpdate()
    {
        InputSetup.VerticalMovementAxis.UpdatePosition();
        InputSetup.HorizontalMovementAxis.UpdatePosition();
        InputSetup.XLookAxis.UpdatePosition();
        InputSetup.YLookAxis.UpdatePosition();

        if (Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0)
        {
            NavigatingWithController = false;
        }
    }
    /// <summary>
    /// i must be 0–4. Unity's object test is false for a missing or destroyed texture, and then the
    /// placeholder is shown instead.
    /// </summary>
    public void PaintLoadSnapshot(int i)
    {
        if (screensnaps[i])
        {
            screenshotWindow.texture = screensnaps[i];
            return;
        }
        screenshotWindow.texture = noSaveTexture;
    }


    /// <summary>
    /// The click a changed option value gives.
    /// </summary>
    public static void ChangeSelectValue()
    {
        RuntimeManager.PlayOneShot("event:/UI/Menu Click");
    }

    /// <summary>
    /// Stops the three player-related buses at once without fade-out; StopAllSounds also stops the
    /// SFX bus.
    /// </summary>
    public static void StopAllPlayerSounds()
    {
        RuntimeManager.GetBus("bus:/Master/Caroline Internal").stopAllEvents(STOP_MODE.IMMEDIATE);
        RuntimeManager.GetBus("bus:/Master/Player").stopAllEvents(STOP_MODE.IMMEDIATE);
        RuntimeManager.GetBus("bus:/Master/Important Events").stopAllEvents(STOP_MODE.IMMEDIATE);
    }
    public static void StopAllSounds()
    {
        RuntimeManager.GetBus("bus:/Master/Caroline Internal").stopAllEvents(STOP_MODE.IMMEDIATE);
        RuntimeManager.GetBus("bus:/Master/Important Events").stopAllEvents(STOP_MODE.IMMEDIATE);
        RuntimeManager.GetBus("bus:/Master/Player").stopAllEvents(STOP_MODE.IMMEDIATE);
        RuntimeManager.GetBus("bus:/Master/SFX").stopAllEvents(STOP_MODE.IMMEDIATE);
    }

    public static void StopMusicSlow()
    {

    }

    /// <summary>
    /// Stops everything under the master bus, which includes music as well as the buses named
    /// above.
    /// </summary>
    public static void StopAllMusicAndSounds()
    {
        RuntimeManager.GetBus("Bus:/Master").stopAllEvents(STOP_MODE.IMMEDIATE);
    }

    /// <summary>
    /// Developer builds get shortcuts: Home returns to the hub, Comma switches between 3x and
    /// normal speed, and Period switches between 0.45x and normal. Comma from 1 gives 3, again
    /// gives 1; from 0.45 it jumps to 3. Period from 1 or 3 gives 0.45, and from 0.45 gives 1.
    /// </summary>
    private void Update()
    {
        if (IsDev)
        {
            if (Input.GetKeyDown(KeyCode.Home))
            {
                pauseScript.GoToHub();
            }
            if (Input.GetKeyDown(KeyCode.Comma))
            {
                Time.timeScale = Time.timeScale <= 1 ? 3 : 1;
            }
            if (Input.GetKeyDown(KeyCode.Period))
            {
                Time.timeScale = Time.timeScale >= 1 ? 0.45f : 1;
            }
        }
        // Input is polled every frame in all builds, after the developer shortcuts.
        INPUT.Update();
    }

    /// <summary>
    /// Loads the stored options and mirrors them onto the menu toggles. The global:: prefix is
    /// needed because the static field AssistOptions hides the type of the same name.
    /// </summary>
    public void GetAssistOptions()
    {
        AssistOptions = global::AssistOptions.LoadAssistOptions();

        minCellsToggle.isOn = AssistOptions.minCells;
        damageBufferToggle.isOn = AssistOptions.damageBuffer;
        longerDashToggle.isOn = AssistOptions.longerDashIFrames;
        minHealthToggle.isOn = AssistOptions.minHealth;
        holdToBhopToggle.isOn = AssistOptions.holdToBhop;
        doubleSaveBeaconPickupToggle.isOn = AssistOptions.doubleSaveBeaconPickup;
    }
    public void PingSaveBeaconAnimators()
    {
        // The true argument includes inactive beacons, so hidden ones also pick up the new
        // setting.
        var allObjects = FindObjectsOfType<SaveBeaconPickup>(true);
        if (allObjects != null && allObjects.Length > 0)
        {
            foreach (var item in allObjects)
            {
                item.UpdateAnimator();
            }
        }
    }
    /// <summary>
    /// Reads the six toggles into AssistOptions, refreshes beacon animators so the double-pickup
    /// option shows at once, and then saves.
    /// </summary>
    public void SaveAssistOptions()
    {
        AssistOptions.damageBuffer = damageBufferToggle.isOn;
        AssistOptions.longerDashIFrames = longerDashToggle.isOn;
        AssistOptions.minCells = minCellsToggle.isOn;
        AssistOptions.minHealth = minHealthToggle.isOn;
        AssistOptions.holdToBhop = holdToBhopToggle.isOn;
        AssistOptions.doubleSaveBeaconPickup = doubleSaveBeaconPickupToggle.isOn;

        PingSaveBeaconAnimators();

        global::AssistOptions.SaveAssistOptions(AssistOptions);
    }
    /// <summary>
    /// Reads appPath/loadedFileName/Save i/Snapshot.png for slots 0–4. A missing file clears that
    /// slot; an existing texture is reused, and LoadImage resizes it to the image, which is why it
    /// can start at 1x1.
    /// </summary>
    public static void GetScreenshots()
    {
        for (int i = 0; i < 5; i++)
        {
            var path = GameManager.appPath + "/" + GameManager.loadedFileName + "/" + "Save " + (i) + "/Snapshot.png";
            if (!File.Exists(path))
            {
                screensnaps[i] = null;
                continue;
            }
            byte[] fileData = File.ReadAllBytes(path);
            if (screensnaps[i] == null)
            {
                screensnaps[i] = new Texture2D(1, 1);
            }
            screensnaps[i].LoadImage(fileData);
            screensnaps[i].Apply();
        }
    }

    /// <summary>
    /// The manager and its canvas survive scene loads, so the static state and menus persist.
    /// InitInput runs here, after Awake has set instance.
    /// </summary>
    void Start()
    {
        SlotSaveData.Init2();
        DontDestroyOnLoad(gameObject);
        DontDestroyOnLoad(canvas);

        pauseScript = GetComponent<PauseScript>();

        InitInput();
    }

    /// <summary>
    /// Runs the player's PlayerReferences setup directly, then rewires the options back button to
    /// play a click and return to the pause menu. RemoveAllListeners clears only listeners added
    /// from code, not ones set in the Inspector.
    /// </summary>
    public void InitPlayer(GameObject obj)
    {
        obj.GetComponent<PlayerReferences>().Awake();
        backBtnOptions.onClick.RemoveAllListeners();
        backBtnOptions.onClick.AddListener(delegate
            {
                RuntimeManager.PlayOneShot("event:/UI/Menu Click");
            });
        backBtnOptions.onClick.AddListener(CloseToMenu);
        menuButtons.SetActive(true);
        optionButtons.SetActive(false);
    }

    /// <summary>
    /// Reloads the active scene by build index; the new scene can read LoadingQuickSave to decide
    /// whether to restore a quick save.
    /// </summary>
    public void RestartLevel(bool quickSave = false)
    {
        LoadingQuickSave = quickSave;
        StopAllSounds();
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    /// <summary>
    /// Does nothing unless the slot's folder exists. The slot number indexes
    /// SlotSaveData.saveScenes.slots to choose the scene, and "Loading Slot" is recorded right
    /// after the load request; SceneManager.LoadScene finishes in the next frame.
    /// </summary>
    public void LoadSaveFromSlot(int slot)
    {
        if (Directory.Exists(appPath + "/" + loadedFileName + "/" + "Save " + slot))
        {
            instance.LoadSave(SlotSaveData.saveScenes.slots[slot]);
            PlayerPrefs.SetInt("Loading Slot", slot);
        }
    }

    /// <summary>
    /// Sets LoadingQuickSave to true, so the loaded scene restores saved state instead of starting
    /// fresh.
    /// </summary>
    public void LoadSave(string scene)
    {
        LoadingQuickSave = true;
        StopAllSounds();
        SceneManager.LoadScene(scene);
    }

    /// <summary>
    /// Pauses or resumes the same four buses StopAllSounds stops; the rest of the master bus keeps
    /// playing.
    /// </summary>
    public static void PauseAllSounds(bool pause)
    {
        RuntimeManager.GetBus("bus:/Master/Caroline Internal").setPaused(pause);
        RuntimeManager.GetBus("bus:/Master/Important Events").setPaused(pause);
        RuntimeManager.GetBus("bus:/Master/Player").setPaused(pause);
        RuntimeManager.GetBus("bus:/Master/SFX").setPaused(pause);
    }

    /// <summary>
    /// Stops everything on the master bus, then loads build index 0.
    /// </summary>
    public void QuitToMenu()
    {
        RuntimeManager.GetBus("bus:/Master").stopAllEvents(STOP_MODE.IMMEDIATE);
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// Wiring for the main menu: back from options calls CloseAndClose, while InitPlayer wires it
    /// to CloseToMenu instead.
    /// </summary>
    public void InitMenu()
    {
        backBtnOptions.onClick.RemoveAllListeners();
        backBtnOptions.onClick.AddListener(CloseAndClose);
        menuButtons.SetActive(false);
        optionButtons.SetActive(true);
    }

    public void CloseToMenu()
    {
        menuButtons.SetActive(true);
        optionButtons.SetActive(false);
    }
    /// <summary>
    /// Leaves the options panel, hides the pause canvas and shows the main menu buttons.
    /// </summary>
    public void CloseAndClose()
    {
        menuButtons.SetActive(false);
        mainMenuButtons.SetActive(true);
        optionButtons.SetActive(true);
        GetComponent<PauseScript>().canvas.gameObject.SetActive(false);
    }

    /// <summary>
    /// In the shown code LoadKeyBinds returns null only in safe mode, and then the defaults are
    /// used and written over the saved key file. PingChange then passes the result to InputSetup.
    /// </summary>
    private void InitInput()
    {
        INPUT = LoadKeyBinds();
        if (INPUT == null)
        {
            INPUT = initialInput;
            SaveKeys();
        }
        InputSetup.PingChange(INPUT);
    }

    /// <summary>
    /// Steps the layout index by amount and saves; any limit on the range is left to the
    /// CurrentControllerLayout setter.
    /// </summary>
    public void IterateController(int amount)
    {
        InputSetup.CurrentControllerLayout += amount;
        SaveKeys();
    }

    /// <summary>
    /// Applies the fixed axis mapping for layouts 0, 1 and 2, and a fallback for any other value.
    /// It only sets chosen exclude and invert flags to true; flags already set stay as they were,
    /// unlike ApplyControllerDefaultType, which clears both arrays first. Then it copies the four
    /// stick names onto the InputSetup axes.
    /// </summary>
    public void ChangeControllerLayout(int i)
    {
        InputSetup.CurrentControllerLayout = i;

        switch (i)
        {
            case 0:
                INPUT.savedAxisConfig[2] = true;
                INPUT.savedInvertAxisConfig[1] = true;
                INPUT.savedInvertAxisConfig[4] = true;

                INPUT.controllerVerAxisName = "JAxis 2";
                INPUT.controllerHorAxisName = "JAxis 1";
                INPUT.controllerXAxisName = "JAxis 4";
                INPUT.controllerYAxisName = "JAxis 5";
                INPUT.controllerDpadVerName = "JAxis 7";
                INPUT.controllerDpadHorName = "JAxis 6";

                break;

            case 1:

                INPUT.savedAxisConfig[3] = true;
                INPUT.savedAxisConfig[4] = true;

                INPUT.savedInvertAxisConfig[1] = true;
                INPUT.savedInvertAxisConfig[4] = true;
                INPUT.savedInvertAxisConfig[5] = true;
                INPUT.controllerVerAxisName = "JAxis 2";
                INPUT.controllerHorAxisName = "JAxis 1";
                INPUT.controllerXAxisName = "JAxis 3";
                INPUT.controllerYAxisName = "JAxis 6";
                INPUT.controllerDpadVerName = "JAxis 8";
                INPUT.controllerDpadHorName = "JAxis 7";

                break;

            case 2:
                INPUT.savedAxisConfig[2] = true;

                INPUT.savedInvertAxisConfig[1] = true;
                INPUT.savedInvertAxisConfig[4] = true;

                INPUT.controllerVerAxisName = "JAxis 2";
                INPUT.controllerHorAxisName = "JAxis 1";
                INPUT.controllerXAxisName = "JAxis 4";
                INPUT.controllerYAxisName = "JAxis 5";
                INPUT.controllerDpadVerName = "JAxis 6";
                INPUT.controllerDpadHorName = "JAxis 7";

                break;
            default:
                INPUT.savedInvertAxisConfig[1] = true;
                INPUT.savedInvertAxisConfig[3] = true;
                INPUT.controllerVerAxisName = "JAxis 2";
                INPUT.controllerHorAxisName = "JAxis 1";
                INPUT.controllerXAxisName = "JAxis 3";
                INPUT.controllerYAxisName = "JAxis 4";
                INPUT.controllerDpadVerName = "JAxis 6";
                INPUT.controllerDpadHorName = "JAxis 5";
                break;
        }
        UpdateUISubmissionButtons();
        InputSetup.VerticalMovementAxis.controllerAxisName = INPUT.controllerVerAxisName;
        InputSetup.HorizontalMovementAxis.controllerAxisName = INPUT.controllerHorAxisName;
        InputSetup.XLookAxis.controllerAxisName = INPUT.controllerXAxisName;
        InputSetup.YLookAxis.controllerAxisName = INPUT.controllerYAxisName;
    }

    /// <summary>
    /// Layout 0 keeps Submit as confirm and Cancel as back; every other layout swaps the two. Only
    /// the input module that FindObjectOfType returns is changed.
    /// </summary>
    public void UpdateUISubmissionButtons()
    {
        if (InputSetup.CurrentControllerLayout == 0)
        {
            FindObjectOfType<CustomStandaloneInputModule>().submitButton = "Submit";
            FindObjectOfType<CustomStandaloneInputModule>().cancelButton = "Cancel";
        }
        else
        {
            FindObjectOfType<CustomStandaloneInputModule>().submitButton = "Cancel";
            FindObjectOfType<CustomStandaloneInputModule>().cancelButton = "Submit";
        }
    }

    public void StartBindAxis()
    {
        StartCoroutine(BindAxises());
    }
    /// <summary>
    /// Binding wizard coroutine: for each stick icon in turn it waits, one frame at a time, for an
    /// axis not yet bound to pass 0.25 in either direction. The sign of that push sets the stored
    /// invert flag at the axis's index in joyAxis. Step indices map to 0 look Y, 1 look X, 2
    /// forward movement, 3 side movement, 4 d-pad vertical, 5 d-pad horizontal; later steps only
    /// record the axis as bound.
    /// </summary>
    private IEnumerator BindAxises()
    {
        BindingKey = true;
        List<JoyAxis> boundAxises = new List<JoyAxis>();

        // Invert is cleared first so axisDirection reports raw direction; a stick pushed the
        // negative way then gets invert = true.
        foreach (var item in InputSetup.joyAxis)
        {
            item.invert = false;
        }
        foreach (var item in stickIconsForBinding)
        {
            item.SetActive(false);
        }
        for (int i = 0; i < stickIconsForBinding.Length; i++)
        {
            bool foundMovement = false;

            stickIconsForBinding[i].SetActive(true);

            while (!foundMovement)
            {
                // A skip ends the current step without binding anything and moves on to the next
                // icon.
                if (skipAxis)
                {
                    skipAxis = false;
                    break;
                }
                int index = 0;
                foreach (JoyAxis axis in InputSetup.joyAxis)
                {
                    if (Mathf.Abs(axis.axisDirection) > 0.25f && !boundAxises.Contains(axis))
                    {
                        if (axis.axisDirection > 0)
                        {
                            INPUT.savedInvertAxisConfig[index] = false;
                        }
                        else
                        {
                            INPUT.savedInvertAxisConfig[index] = true;
                        }
                        axis.invert = INPUT.savedInvertAxisConfig[index];
                        switch (i)
                        {
                            case 0:
                                InputSetup.YLookAxis.controllerAxisName = axis.joyName;
                                break;
                            case 1:
                                InputSetup.XLookAxis.controllerAxisName = axis.joyName;
                                break;
                            case 2:
                                InputSetup.VerticalMovementAxis.controllerAxisName = axis.joyName;
                                break;
                            case 3:
                                InputSetup.HorizontalMovementAxis.controllerAxisName = axis.joyName;
                                break;
                            case 4:
                                INPUT.controllerDpadVerName = axis.joyName;
                                break;
                            case 5:
                                INPUT.controllerDpadHorName = axis.joyName;
                                break;

                        }


                        boundAxises.Add(axis);
                        foundMovement = true;
                    }
                    index++;
                }
                // Yields once per pass, so the wait spreads over frames and does not block.
                yield return null;
            }
            stickIconsForBinding[i].SetActive(false);
        }
        // Defaults and axis names are refreshed, the wizard is closed through its back button and
        // the result saved before BindingKey is cleared again.
        INPUT.UpdateControllerDefaults();
        INPUT.UpdateAxisNames();
        wizardBindingBackButton.onClick.Invoke();
        SaveKeys();
        BindingKey = false;
    }

    /// <summary>
    /// controllerLayout must be a valid index into controllerLayoutOptions.
    /// </summary>
    public void PingWizardHeaderText(int controllerLayout)
    {
        ControllerLayoutOptions c = controllerLayoutOptions[controllerLayout];
        controllerWizardHeader.text = "Choose your controller layout\n<color=yellow>" + c.controllerName + "</color>";
        controllerDefaultTypeHeader.text = "Choose your controller layout\n<size=20>*if there's a problem with your axis calibration you will need go to the controller setup wizard in the control settings</size>\n<color=yellow>" + c.controllerName + "</color>";
    }
    /// <summary>
    /// Shows the current layout's icon and name, then applies its display-name overrides to
    /// matching InputSetup.inputStrings. A formattedName starting with "!" is used as plain text
    /// with every "!" removed, so "!LB" shows "LB"; any other value becomes a TextMeshPro sprite
    /// tag, so "A" becomes "&lt;sprite name=A&gt;".
    /// </summary>
    public void UpdateControllerUI()
    {
        ControllerLayoutOptions c = controllerLayoutOptions[InputSetup.CurrentControllerLayout];
        controllerIcon.sprite = c.controllerLayoutSprite;
        controllerName.text = c.controllerName;


        foreach (var item in c.inputNameOverrides)
        {
            foreach (var input in InputSetup.inputStrings)
            {
                if (item.originalName == input.originalName)
                {
                    if (!item.formattedName.StartsWith("!"))
                    {
                        input.formattedName = "<sprite name=" + item.formattedName + ">";
                    }
                    else
                    {
                        input.formattedName = item.formattedName.Replace("!", "");
                    }
                }
            }
        }

        ResetInputBindButtonTexts();

        UpdateControllerAxisToggles();
    }
    /// <summary>
    /// Refreshes every bind button, including inactive ones, then points UI navigation at the bound
    /// axes: module 0 follows the movement stick with its invert flags, and module 1 follows the
    /// d-pad. At least two modules must be assigned.
    /// </summary>
    public void ResetInputBindButtonTexts()
    {
        foreach (var item in FindObjectsOfType<InputBindButton>(true))
        {
            item.SetText();
        }

        inputModules[0].verticalAxis = INPUT.controllerVerAxisName;
        inputModules[0].horizontalAxis = INPUT.controllerHorAxisName;
        inputModules[0].invertHorizontalAxis = InputSetup.HorizontalMovementAxis.invert;
        inputModules[0].invertVerticalAxis = InputSetup.VerticalMovementAxis.invert;


        inputModules[1].verticalAxis = INPUT.controllerDpadVerName;
        inputModules[1].horizontalAxis = INPUT.controllerDpadHorName;
        // An empty axis name falls back to Unity's default "Horizontal" or "Vertical" input axes,
        // so navigation still works before anything is bound.
        foreach (var item in inputModules)
        {
            if (item.horizontalAxis == "") item.horizontalAxis = "Horizontal";
            if (item.verticalAxis == "") item.verticalAxis = "Vertical";
        }
    }

    /// <summary>
    /// Copies the four default stick axis names from the current layout entry onto the InputSetup
    /// axes.
    /// </summary>
    public void SetSticksToLayoutDefault()
    {
        ControllerLayoutOptions c = controllerLayoutOptions[InputSetup.CurrentControllerLayout];
        InputSetup.XLookAxis.controllerAxisName = c.lookXAxisName;
        InputSetup.YLookAxis.controllerAxisName = c.lookYAxisName;
        InputSetup.VerticalMovementAxis.controllerAxisName = c.fwdAxisName;
        InputSetup.HorizontalMovementAxis.controllerAxisName = c.sideAxisName;
    }

    /// <summary>
    /// Layout stick defaults are applied only when no look-X axis is bound yet; the menu toggles
    /// are then copied into the axis exclude flags.
    /// </summary>
    public void ApplyControllerDefaults()
    {

        ControllerLayoutOptions c = controllerLayoutOptions[InputSetup.CurrentControllerLayout];

        if (InputSetup.XLookAxis.controllerAxisName == "")
        {
            SetSticksToLayoutDefault(); ;
        }
        UpdateControllerAxisToBools();
    }
    /// <summary>
    /// Toggle to axis direction: an unticked toggle excludes the axis, and its sprite is updated to
    /// match. Assumes twelve toggles and twelve joystick axes.
    /// </summary>
    public void UpdateControllerAxisToBools()
    {
        ControllerLayoutOptions c = controllerLayoutOptions[InputSetup.CurrentControllerLayout];
        for (int i = 0; i < 12; i++)
        {
            InputSetup.joyAxis[i].excluded = !axisToggles[i].isOn;

            axisToggles[i].image.sprite = InputSetup.joyAxis[i].excluded ? toggleSpriteOff : toggleSpriteOn;
        }
    }
    /// <summary>
    /// Axis to toggle direction, the reverse of UpdateControllerAxisToBools; SetIsOnWithoutNotify
    /// keeps the toggles' change callbacks from firing back into the axis flags.
    /// </summary>
    public void UpdateControllerAxisToggles()
    {
        ControllerLayoutOptions c = controllerLayoutOptions[InputSetup.CurrentControllerLayout];
        for (int i = 0; i < 12; i++)
        {
            axisToggles[i].SetIsOnWithoutNotify(!InputSetup.joyAxis[i].excluded);
            axisToggles[i].image.sprite = InputSetup.joyAxis[i].excluded ? toggleSpriteOff : toggleSpriteOn;
        }
    }
    /// <summary>
    /// Opens the controller settings screen on its defaults page: child 0 is hidden and child 2
    /// shown, so it depends on the order of that screen's children. With showMessage true in the
    /// "Menu" scene, the pause canvas is also forced open, because no pause menu is already showing
    /// there.
    /// </summary>
    public void OpenControllerDefaultsScreen(bool showMessage)
    {
        pauseScript.controllerSettingsScreen.SetActive(true);
        pauseScript.controllerSettingsScreen.transform.GetChild(0).gameObject.SetActive(false);
        pauseScript.controllerSettingsScreen.transform.GetChild(2).gameObject.SetActive(true);
        if (showMessage)
        {
            if (GetCurrentSceneName() == "Menu")
            {
                foreach (var item in instance.pauseScript.elementsDisabledInMenu)
                {
                    item.gameObject.SetActive(false);
                }
                instance.pauseScript.canvas.gameObject.SetActive(true);
                instance.pauseScript.pauseScreenParent.gameObject.SetActive(true);
                instance.optionButtons.SetActive(false);
                instance.pauseScript.ChangeAspectRatioThing();
            }


            controllerPopupMessage.SetActive(true);
        }
        else
        {
            controllerPopupMessage.SetActive(false);
        }
    }
    public static string GetCurrentSceneName()
    {
        return SceneManager.GetActiveScene().name;
    }
    /// <summary>
    /// Writes INPUT as indented JSON to KeyBinds.visc in appPath, replacing the previous contents.
    /// </summary>
    public static void SaveKeys()
    {
        if (!File.Exists(appPath + "/" + "KeyBinds.visc")) { File.Create(appPath + "/" + "KeyBinds.visc").Close(); }

        string json = JsonUtility.ToJson(INPUT, true);
        File.WriteAllText(appPath + "/" + "KeyBinds.visc", json);
    }

    /// <summary>
    /// Returns null in safe mode so InitInput uses the defaults. Otherwise the JSON is read into
    /// the initialInput object itself, so loadedInput and initialInput are the same object in every
    /// branch; a read error is logged and loading goes on.
    /// </summary>
    public static InputSetup LoadKeyBinds()
    {
        if (IsSafe) return null;

        InputSetup loadedInput = instance.initialInput;
        if (File.Exists(appPath + "/" + "KeyBinds.visc"))
        {
            try
            {
                JsonUtility.FromJsonOverwrite(File.ReadAllText(appPath + "/" + "KeyBinds.visc"), loadedInput);
            }
            catch (Exception e)
            {
                Debug.LogError("Input failed to load. Reason: " + e.Message);
                loadedInput = instance.initialInput;
            }
        }
        else
        {
            loadedInput = instance.initialInput;
        }

        // Flag arrays from an older or empty file are replaced by fresh all-false arrays of
        // twelve; both are reset together, so they keep the same length.
        if (loadedInput.savedInvertAxisConfig.Length < 12)
        {
            loadedInput.savedInvertAxisConfig = new bool[12];
            loadedInput.savedAxisConfig = new bool[12];
        }

        // INPUT must be set before ApplySavedAxisConfig, which reads it.
        INPUT = loadedInput;

        ApplySavedAxisConfig();

        InputSetup.VerticalMovementAxis.controllerAxisName = INPUT.controllerVerAxisName;
        InputSetup.HorizontalMovementAxis.controllerAxisName = INPUT.controllerHorAxisName;
        InputSetup.XLookAxis.controllerAxisName = INPUT.controllerXAxisName;
        InputSetup.YLookAxis.controllerAxisName = INPUT.controllerYAxisName;

        return loadedInput;
    }

    /// <summary>
    /// Copies the twelve saved invert and exclude flags onto InputSetup.joyAxis; both arrays and
    /// joyAxis must hold at least twelve entries.
    /// </summary>
    public static void ApplySavedAxisConfig()
    {
        for (int i = 0; i < 12; i++)
        {
            InputSetup.joyAxis[i].invert = INPUT.savedInvertAxisConfig[i];
            InputSetup.joyAxis[i].excluded = INPUT.savedAxisConfig[i];
        }
    }
    /// <summary>
    /// Records the wanted visibility in every case, but changes the visible cursor only under mouse
    /// navigation; the lock state is always updated. Calling it with true while a controller is in
    /// use unlocks the cursor but keeps it hidden until the mouse moves.
    /// </summary>
    public static void ToggleCursor(bool unlocked)
    {
        WantedCursorVisibility = unlocked;
        if (!NavigatingWithController)
            Cursor.visible = unlocked;
        Cursor.lockState = unlocked ? CursorLockMode.None : CursorLockMode.Locked;
    }
    /// <summary>
    /// Full layout reset: it sets the layout, loads its defaults, clears every exclude and invert
    /// flag and then sets the layout's own ones. After that it applies them to the axes, refreshes
    /// navigation, names and UI, and saves. In the "Menu" scene it also closes the screen and
    /// restores time that GetControllers froze; elsewhere it closes through the wizard back button.
    /// </summary>
    public void ApplyControllerDefaultType(int t)
    {
        InputSetup.CurrentControllerLayout = t;
        UpdateControllerDefaults();
        ApplyControllerDefaults();

        for (int i = 0; i < INPUT.savedAxisConfig.Length; i++)
        {
            INPUT.savedAxisConfig[i] = false;
        }
        for (int i = 0; i < INPUT.savedInvertAxisConfig.Length; i++)
        {
            INPUT.savedInvertAxisConfig[i] = false;
        }
        switch (t)
        {
            case 0:
                INPUT.savedAxisConfig[2] = true;
                INPUT.savedInvertAxisConfig[1] = true;
                INPUT.savedInvertAxisConfig[4] = true;

                INPUT.controllerVerAxisName = "JAxis 2";
                INPUT.controllerHorAxisName = "JAxis 1";
                INPUT.controllerXAxisName = "JAxis 4";
                INPUT.controllerYAxisName = "JAxis 5";
                INPUT.controllerDpadVerName = "JAxis 7";
                INPUT.controllerDpadHorName = "JAxis 6";

                break;

            case 1:

                INPUT.savedAxisConfig[3] = true;
                INPUT.savedAxisConfig[4] = true;

                INPUT.savedInvertAxisConfig[1] = true;
                INPUT.savedInvertAxisConfig[4] = true;
                INPUT.savedInvertAxisConfig[5] = true;
                INPUT.controllerVerAxisName = "JAxis 2";
                INPUT.controllerHorAxisName = "JAxis 1";
                INPUT.controllerXAxisName = "JAxis 3";
                INPUT.controllerYAxisName = "JAxis 6";
                INPUT.controllerDpadVerName = "JAxis 8";
                INPUT.controllerDpadHorName = "JAxis 7";

                break;

            case 2:
                INPUT.savedAxisConfig[2] = true;

                INPUT.savedInvertAxisConfig[1] = true;
                INPUT.savedInvertAxisConfig[4] = true;

                INPUT.controllerVerAxisName = "JAxis 2";
                INPUT.controllerHorAxisName = "JAxis 1";
                INPUT.controllerXAxisName = "JAxis 4";
                INPUT.controllerYAxisName = "JAxis 5";
                INPUT.controllerDpadVerName = "JAxis 6";
                INPUT.controllerDpadHorName = "JAxis 7";

                break;
            default:
                INPUT.savedInvertAxisConfig[1] = true;
                INPUT.savedInvertAxisConfig[3] = true;
                INPUT.controllerVerAxisName = "JAxis 2";
                INPUT.controllerHorAxisName = "JAxis 1";
                INPUT.controllerXAxisName = "JAxis 3";
                INPUT.controllerYAxisName = "JAxis 4";
                INPUT.controllerDpadVerName = "JAxis 6";
                INPUT.controllerDpadHorName = "JAxis 5";
                break;
        }
        ApplySavedAxisConfig();
        UpdateUISubmissionButtons();
        InputSetup.VerticalMovementAxis.controllerAxisName = INPUT.controllerVerAxisName;
        InputSetup.HorizontalMovementAxis.controllerAxisName = INPUT.controllerHorAxisName;
        InputSetup.XLookAxis.controllerAxisName = INPUT.controllerXAxisName;
        InputSetup.YLookAxis.controllerAxisName = INPUT.controllerYAxisName;

        UpdateControllerUI();
        SaveKeys();
        if (GetCurrentSceneName() == "Menu")
        {
            instance.pauseScript.controllerSettingsScreen.SetActive(false);
            CloseAndClose();
            Time.timeScale = 1;
        }
        else
        {
            wizardBindingBackButton.onClick.Invoke();
        }
    }
    /// <summary>
    /// Ignored while a binding routine is running. Holding Left Control clears the binding to
    /// KeyCode.None at once instead of waiting for input.
    /// </summary>
    public void ChangeKeyStart(InputBindButton b)
    {
        if (BindingKey)
        {
            return;
        }
        if (Input.GetKey(KeyCode.LeftControl))
        {
            b.SwitchKey(KeyCode.None);
            SaveKeys();
        }
        else
        {
            StartCoroutine(ChangeKeyRoutine(b));
        }
    }

    /// <summary>
    /// Same Left Control shortcut as ChangeKeyStart, but it does not check BindingKey.
    /// </summary>
    public void ChangeAxisStart(InputBindButton b)
    {
        if (Input.GetKey(KeyCode.LeftControl))
        {
            b.SwitchKey(KeyCode.None);
            SaveKeys();
        }
        else
        {
            StartCoroutine(ChangeControllerAxisRoutine(b));
        }
    }
    /// <summary>
    /// Waits up to about 5.9 seconds of unscaled time, so it still counts down while the game is
    /// paused; the first joystick axis in joyAxis order with any nonzero value is bound.
    /// ToString("0") rounds, so 2.6 seconds left shows as 3.
    /// </summary>
    private IEnumerator ChangeControllerAxisRoutine(InputBindButton b)
    {
        b.text.text = "Waiting 5...";
        float timeLeft = 5.9f;
        while (timeLeft > 0)
        {
            timeLeft -= Time.unscaledDeltaTime;
            b.text.text = "Waiting " + timeLeft.ToString("0") + "...";
            bool foundAxis = false;

            foreach (JoyAxis axis in InputSetup.joyAxis)
            {
                if (axis.axisDirection != 0)
                {
                    b.SwitchAxis(axis.joyName);
                    foundAxis = true;
                    break;
                }
            }
            if (foundAxis)
            {
                b.text.text = "Success";
                // The "Success" text stays for 0.2 seconds before the routine ends.
                yield return new WaitForSeconds(0.2f);
                break;
            }

            yield return null;
        }
        // Text still starting with "Waiting" means the time ran out, so the button goes back to
        // its current binding label.
        if (b.text.text.StartsWith("Waiting"))
        {
            b.SetText();
        }
        INPUT.UpdateAxisNames();
        SaveKeys();
    }

    /// <summary>
    /// Binds the next input to the button: a scroll, a joystick axis push, or any pressed key,
    /// whichever is seen first. It gives up after about 5.9 seconds of unscaled time.
    /// </summary>
    private IEnumerator ChangeKeyRoutine(InputBindButton b)
    {
        BindingKey = true;
        b.text.text = "Waiting 5...";
        float timeLeft = 5.9f;
        // Two frame-end waits come before polling, so a key-down from the frame in which binding
        // started is not read as the new key.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        while (timeLeft > 0)
        {
            timeLeft -= Time.unscaledDeltaTime;
            b.text.text = "Waiting " + timeLeft.ToString("0") + "...";
            if (Input.mouseScrollDelta.y != 0)
            {
                b.SwitchKey(InputSetup.isScrollwheel());
                break;
            }
            bool foundAxis = false;

            foreach (JoyAxis axis in InputSetup.joyAxis)
            {
                if (axis.axisDirection != 0)
                {
                    // An axis push binds the key code tied to that axis direction, not the axis
                    // itself.
                    if (axis.plusPressed) { b.SwitchKey(axis.plusKey); }
                    if (axis.minusPressed) { b.SwitchKey(axis.minusKey); }
                    foundAxis = true;
                    break;
                }
            }
            if (foundAxis)
            {
                break;
            }
            if (Input.anyKeyDown)
            {
                // KeyCode names starting with joystick1 to joystick4 are skipped, so the
                // per-joystick button codes are never bound. If several keys are down in the same
                // frame, the last one in enum order is the one kept.
                foreach (KeyCode g in System.Enum.GetValues(typeof(KeyCode)))
                {
                    if (!g.ToString().ToLower().StartsWith("joystick1")
                        && !g.ToString().ToLower().StartsWith("joystick2")
                        && !g.ToString().ToLower().StartsWith("joystick3")
                        && !g.ToString().ToLower().StartsWith("joystick4"))
                    {
                        if (Input.GetKeyDown(g))
                        {
                            b.SwitchKey(g);
                        }
                    }
                }
                // Any key-down ends the wait, even one skipped above; in that case nothing is
                // bound and the label is restored below.
                break;
            }

            yield return null;
        }
        if (b.text.text.StartsWith("Waiting"))
        {
            b.SetText();
        }
        SaveKeys();
        BindingKey = false;
    }

    /// <summary>
    /// Rebuilds levelInformation from LevelInformation.visc in the loaded save folder, creating the
    /// folder if it is missing. A missing file is created empty, and progression starts at Intro
    /// without recomputing the skully total.
    /// </summary>
    public static void LoadLevelInformationFromFile()
    {
        levelInformation = new List<LevelSaveInformation>();

        if (!Directory.Exists(appPath + "/" + GameManager.loadedFileName))
        {
            Directory.CreateDirectory(GameManager.appPath + "/" + GameManager.loadedFileName + "/");
        }

        if (!File.Exists(appPath + "/" + GameManager.loadedFileName + "/LevelInformation.visc"))
        {
            File.Create(appPath + "/" + GameManager.loadedFileName + "/LevelInformation.visc").Close();
            progression = StoryProgression.Intro;
            return;
        }
        FileStream fstream = File.OpenRead(appPath + "/" + GameManager.loadedFileName + "/LevelInformation.visc");
        // An unreadable or empty file is logged and leaves levelInformation empty; the stream is
        // closed in finally in every case.
        try
        {
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Binder = new SaveTypesSerializationBinder();
            levelInformation = (List<LevelSaveInformation>)formatter.Deserialize(fstream);
            fstream.Close();
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
        finally
        {
            fstream.Close();
        }
        // Progression and the skully total are refreshed even when reading the file failed.
        progression = (StoryProgression)LevelSaveData.LoadLevels();

        LoadTotalSkullies();
    }

    /// <summary>
    /// Replaces the collected-ID array of every entry whose level name matches; if no name matches,
    /// nothing changes.
    /// </summary>
    public static void SetSavedCollectiblesFromPlayer(int[] skullies, string levelName)
    {
        foreach (LevelSaveInformation info in levelInformation)
        {
            if (info.levelName == levelName)
            {
                info.collectedCollectableIDs = skullies;
            }
        }
    }

    /// <summary>
    /// Looks up by level name only and returns the stored array, or null when the level is unknown.
    /// </summary>
    public static int[] GetSavedCollectables(LevelSaveInformation info)
    {
        foreach (LevelSaveInformation inf in levelInformation)
        {
            if (inf.levelName == info.levelName)
            {
                return inf.collectedCollectableIDs;
            }
        }
        return null;
    }

    /// <summary>
    /// Creates the file when needed, then serializes the whole levelInformation list into it.
    /// </summary>
    public static void SaveLevelInformationToFile()
    {
        if (!File.Exists(appPath + "/" + GameManager.loadedFileName + "/LevelInformation.visc"))
        {
            File.Create(appPath + "/" + GameManager.loadedFileName + "/LevelInformation.visc").Close();
        }
        FileStream fstream = File.OpenWrite(appPath + "/" + GameManager.loadedFileName + "/LevelInformation.visc");
        BinaryFormatter formatter = new BinaryFormatter();
        formatter.Serialize(fstream, levelInformation);
        fstream.Close();
    }

    /// <summary>
    /// Adds an entry only for a level name not yet listed; a repeat name is ignored, so the first
    /// stored totals stay.
    /// </summary>
    public static void SetupLevelInformation(LevelSaveInformation info)
    {
        foreach (LevelSaveInformation inf in levelInformation)
        {
            if (inf.levelName == info.levelName)
            {
                return;
            }
        }
        levelInformation.Add(new LevelSaveInformation(info.levelName, info.totalSecrets, info.totalSkullies, info.collectedCollectableIDs));
    }

    public void UpdateControllerDefaults()
    {
        SetSticksToLayoutDefault();
        INPUT.UpdateControllerDefaults();
        ResetInputBindButtonTexts();
    }

    public void CloseLoadScreen()
    {
        if (GAME_STATE == GameState.MainMenu)
        {
            loadSelectionScreen.SetActive(false);
            CloseAndClose();
        }
        else
        {
            loadSelectionScreen.SetActive(false);
            menuButtons.SetActive(true);
        }
    }
    /// <summary>
    /// Merges a finished run into the stored entry for the same level, keeping the best values, and
    /// then saves. Counts keep the higher value, and time keeps the lower one once a time exists:
    /// stored 120 and new 150 gives 120, while stored 0 and new 150 gives 150. The passed info is
    /// changed to the merged values as well; an unknown level saves nothing.
    /// </summary>
    public static void UpdateLevelInformation(LevelSaveInformation info)
    {
        LevelSaveInformation saveInfo = null;
        foreach (LevelSaveInformation inf in levelInformation)
        {
            // The loop does not stop at the first match, so the last entry with that name is the
            // one used.
            if (inf.levelName == info.levelName)
            {
                saveInfo = inf;
            }
        }
        if (saveInfo == null)
        {
            return;
        }
        if (info.secretsFound < saveInfo.secretsFound)
        {
            info.secretsFound = saveInfo.secretsFound;
        }
        if (info.skulliesFound < saveInfo.skulliesFound)
        {
            info.skulliesFound = saveInfo.skulliesFound;
        }
        if (info.killedEnemies < saveInfo.killedEnemies)
        {
            info.killedEnemies = saveInfo.killedEnemies;
        }
        if (saveInfo.time > 0 && info.time > saveInfo.time)
        {
            info.time = saveInfo.time;
        }
        saveInfo.secretsFound = info.secretsFound;
        saveInfo.skulliesFound = info.skulliesFound;
        saveInfo.killedEnemies = info.killedEnemies;
        saveInfo.time = info.time;
        // Collected IDs are replaced outright, not merged.
        saveInfo.collectedCollectableIDs = info.collectedCollectableIDs;
        Debug.Log(saveInfo.time);
        SaveLevelInformationToFile();
    }

    /// <summary>
    /// Needs at least five level entries, and each one must have found every skully it counts.
    /// </summary>
    public static bool HasAllRelevantSkullies()
    {
        if (levelInformation.Count < 5)
        {
            return false;
        }
        foreach (LevelSaveInformation info in levelInformation)
        {
            if (info.skulliesFound < info.totalSkullies)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Sums the lengths of all collected-ID arrays, skipping null ones, and refreshes the on-screen
    /// total only while playing.
    /// </summary>
    public static void LoadTotalSkullies()
    {
        totalCollectedSkullies = 0;
        for (int i = 0; i < levelInformation.Count; i++)
        {
            if (levelInformation[i].collectedCollectableIDs != null)
            {
                totalCollectedSkullies += levelInformation[i].collectedCollectableIDs.Length;
            }
        }
        if (GAME_STATE == GameState.Playing && PlayerReferences.instance.transform)
        {
            PlayerReferences.instance.collectableHandler.UpdateTotalCollectionText();
        }
    }
    public void RefreshGenericsForMaterialSafety()
    {
        // Only active objects are found here; inactive ones keep their current materials.
        foreach (var item in FindObjectsOfType<GenericSerializationClass>())
        {
            item.RefreshMaterial();
        }
    }

    /// <summary>
    /// Stores the difficulty as an int in difficulty.visc inside the loaded save folder, which must
    /// already exist; LoadLevelInformationFromFile creates it.
    /// </summary>
    public void SerializeDifficulty()
    {
        string fileName = appPath + "/" + loadedFileName + "/";
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = new FileStream(fileName + "difficulty.visc", FileMode.OpenOrCreate);
        bf.Serialize(file, (int)DifficultyManager.difficultyLevel);
        file.Flush();
        file.Close();
    }
}
