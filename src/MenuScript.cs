/*
 * Drives the main menu: splash video, fade-in, a blinking "press any key" prompt, then the
 * save-slot list. Save slots are folders "Save 1" to "Save 6" under GameManager.appPath, and their
 * display names are the lines of FileNames.config, where "EMPTY" marks a free slot. Creating a
 * slot runs OpenSaveSlot, then CreateFile, then SelectDifficulty, which reopens the slot.
 * OpenSaveSlot either plays the intro video for a new game or loads the scene that matches
 * GameManager.progression. Slot choice travels through the static GameManager.loadedFileName and
 * the testingSlot field.
 */
using System;
using System.Collections;
using System.Linq;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

public class MenuScript : MonoBehaviour
{
    [Header("References")]
    public Canvas canvas;
    public VideoPlayer splashVideo;
    public VideoPlayer video;
    public StudioEventEmitter videoSound;
    public GameObject difficultySelectCanvas;
    public GameObject fileListCanvas;
    public GameObject deleteFileCanvas;
    public TextMeshProUGUI deleteFileWarningText;
    public TextMeshProUGUI[] fileSlotTexts;
    public TextMeshProUGUI[] difficultyTexts;
    public Button[] deleteButtons;
    public Button[] profileButtons;
    public GameObject fileNameInputCanvas;
    public TMP_InputField fileNameInputField;
    public UITransform menuButtons;
    public TextMeshProUGUI pressAnyKeyText;
    public Image logo;
    public GameObject message;
    public Image fader;
    public StudioEventEmitter music;
    public Image skipCircle;
    public TextMeshProUGUI skipText;

    /// <summary>
    /// Seconds the skip key must be held; it counts down while the key is held and refills when the
    /// key is released.
    /// </summary>
    float skipTime = 1.75f;

    /// <summary>
    /// Only alpha is non-zero, so subtracting fadeColor * deltaTime changes alpha alone at 2 per
    /// second: a full fade from 1 to 0 takes about 0.5 s.
    /// </summary>
    Color fadeColor = new Color(0, 0, 0, 2);

    /// <summary>
    /// True while waiting for any key; Update clears it, which ends the blinking loop in Start.
    /// </summary>
    bool blinking = false;

    GameObject menuButtonsObj;

    AsyncOperation _async;

    public int difficulty { get; set; }

    string appPath
    {
        get
        {
            return GameManager.appPath;
        }
    }
    string loadedFileName
    {
        get
        {
            return GameManager.loadedFileName;
        }
        set
        {
            GameManager.loadedFileName = value;
        }
    }

    string[] fileNames;

    int testingSlot;
    /// <summary>
    /// True for C2Interim, C3Interim and FinishedGame, and for C1L1 unless the current scene is
    /// already C1L1; every other progression loads its own scene.
    /// </summary>
    public static bool progressionMeansWeShouldLoadHub
    {
        get
        {
            switch (GameManager.progression)
            {
                case StoryProgression.C1L1:
                    if (GameManager.GetCurrentSceneName() == "C1L1")
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                case StoryProgression.C2Interim:
                    return true;
                case StoryProgression.C3Interim:
                    return true;
                case StoryProgression.FinishedGame:
                    return true;
                default:
                    return false;
            }
        }
    }

    bool playSplashScreen;

    private void Awake()
    {
        GameManager.CheckVersion();
    }

    IEnumerator Start()
    {
        // With no GameManager yet, the Pause Menu scene is loaded additively and the splash plays;
        // otherwise the splash is stopped at once.
        if(GameManager.instance == null)
        {
            SceneManager.LoadSceneAsync("Pause Menu", LoadSceneMode.Additive);
            playSplashScreen = true;
        }

        if(playSplashScreen)
        {
            while (!splashVideo.isPrepared)
            {
                yield return null;
            }
            yield return new WaitForSeconds(0.1f);

            while (splashVideo.isPlaying)
            {
                // Escape or controller button 7 cuts the splash short.
                if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKey(KeyCode.Joystick1Button7))
                {
                    splashVideo.Stop();
                }
                    yield return null;
            }
        }
        else
        {
            splashVideo.Stop();
        }

        // The menu setup below needs GameManager.instance, so Start waits for it.
        while (GameManager.instance == null)
        {
            yield return null;
        }
        GameManager.instance.InitMenu();

        menuButtonsObj = menuButtons.gameObject;

        GameManager.instance.mainMenuButtons = menuButtonsObj;

        GameManager.GAME_STATE = GameManager.GameState.MainMenu;

        splashVideo.enabled = false;
        music.Play();
        while (fader.color.a > 0)
        {
            fader.color -= fadeColor * Time.deltaTime;
            yield return null;
        }

        blinking = true;
        // A do-while loop, so the prompt toggles at least once; it flips every 0.5 s of real time
        // until Update sees a key.
        do
        {
            yield return new WaitForSecondsRealtime(.5f);
            while (GameManager.instance == null)
            {
                yield return null;
            }

            pressAnyKeyText.enabled = !pressAnyKeyText.enabled;
        } while (blinking);
        // The loop can end on either toggle state, so the prompt is hidden explicitly.
        pressAnyKeyText.enabled = false;

        GameManager.GetControllers();

        while (logo.color.a > 0)
        {
            logo.color -= fadeColor * Time.deltaTime;
            yield return null;
        }
        while (GameManager.instance == null)
        {
            yield return null;
        }
        // GetFileNames must run first, because RefreshSaveDirectories writes into the fileNames
        // array it fills.
        GetFileNames();
        RefreshSaveDirectories();
        RuntimeManager.PlayOneShot("event:/UI/Menu Close");
        menuButtons.ChangePosition();
        menuButtons.mainSelection.GetComponent<FocusOnEnable>().enabled = true;
        RefreshDeleteButtons();
    }
    void Update()
    {
        if(Input.anyKeyDown && blinking)
        {
            blinking = false;
            RuntimeManager.PlayOneShot("event:/UI/Menu Click");
        }
    }
    IEnumerator NewGameRoutine()
    {
        GameManager.ToggleCursor(false);
        // Fades to black, plays the intro video with hold-to-skip, then starts the Intro level.
        difficultySelectCanvas.SetActive(false);
        while (fader.color.a < 1)
        {
            fader.color += fadeColor * Time.deltaTime;
            yield return null;
        }
        float volume;

        RuntimeManager.GetVCA("vca:/Master VCA").getVolume(out volume);

        video.Play();

        while (!video.isPrepared)
        {
            yield return null;
        }
        music.Stop();
        videoSound.Play();
        yield return new WaitForSeconds(0.25f);
        canvas.enabled = false;
        while (video.isPlaying)
        {
            // Hold-to-skip: fill is |skipTime / 1.75 - 1|, the fraction held. Example: after 0.875
            // s held, skipTime is 0.875 and the fill is 0.5; once skipTime drops below 0 the video
            // stops, which ends this loop.
            if (Input.GetKey(KeyCode.Escape) || Input.GetKey(KeyCode.Joystick1Button7))
            {
                skipTime -= Time.deltaTime;
            }
            else if (skipTime < 1.75f)
            {
                skipTime += Time.deltaTime;
            }

            if (skipTime < 1.75f)
            {
                if (skipText.color.a < 0.5f)
                {
                    skipText.color += Color.white * Time.deltaTime;
                }
                if (skipTime > 0)
                {
                    skipCircle.fillAmount = Mathf.Abs((skipTime / 1.75f) - 1);
                }
                else
                {
                    skipCircle.fillAmount = 0;
                }
            }
            else
            {
                if (skipText.color.a > .05f)
                {
                    skipText.color -= Color.white * Time.deltaTime;
                }
                skipCircle.fillAmount = 0;
            }

            if (skipTime < 0)
            {
                canvas.enabled = true;
                fader.enabled = true;
                fader.color = Color.black;
                videoSound.Stop();
                video.Stop();
            }
            yield return null;
        }

        canvas.enabled = true;
        fader.enabled = true;
        fader.color = Color.black;
        skipCircle.enabled = false;
        skipText.enabled = false;

        // Progression is set before LoadLevel because LoadLevel reads it to decide whether to load
        // a save.
        GameManager.progression = StoryProgression.Intro;
        StartCoroutine(LoadLevel("Intro Level"));
    }

    public void ToggleProfileButtonInteractiveness(bool active)
    {
        foreach (Button b in profileButtons)
        {
            b.interactable = active;
        }
    }

    IEnumerator LoadLevel(string level)
    {
        // Refreshes assist and general settings, fades to black, and loads the scene
        // asynchronously, waiting until progress reaches 0.9.
        GameManager.instance.GetAssistOptions();
        GameManager.instance.generalSettings.GetSettings();
        while (fader.color.a < 1)
        {
            fader.color += fadeColor * Time.deltaTime;
            yield return null;
        }
        _async = SceneManager.LoadSceneAsync(level);

        while (_async.progress < 0.9f)
        {
            yield return null;
        }
        _async.allowSceneActivation = true;

        if (!progressionMeansWeShouldLoadHub)
        {
            // Outside the hub cases, the save numbered by the PlayerPrefs key "Latest Save" is
            // loaded if its folder exists inside the current slot folder.
            if (Directory.Exists(appPath + "/" + loadedFileName + string.Format("/Save {0}", PlayerPrefs.GetInt("Latest Save"))))
            {
                GameManager.instance.LoadSaveFromSlot(PlayerPrefs.GetInt("Latest Save"));
            }
        }
    }
    /// <summary>
    /// Reuses the pause menu UI for settings: it hides the elements listed as disabled in the menu
    /// and shows the pause canvas with its option buttons.
    /// </summary>
    public void OpenSettings()
    {
        foreach (var go in GameManager.instance.pauseScript.elementsDisabledInMenu)
        {
            go.gameObject.SetActive(false);
        }

        GameManager.instance.pauseScript.canvas.gameObject.SetActive(true);
        GameManager.instance.pauseScript.pauseScreenParent.gameObject.SetActive(true);
        GameManager.instance.optionButtons.SetActive(true);
        GameManager.instance.pauseScript.SetSwapDifficultyExistence();
        GameManager.instance.pauseScript.ChangeAspectRatioThing();
    }
    /// <summary>
    /// Slot indexes here are 1-based and map to the folder "Save N". There are three cases: a
    /// missing folder is created and the name prompt opens, with the flow continuing in CreateFile;
    /// an empty folder starts a new game; any other folder loads the game.
    /// </summary>
    public void OpenSaveSlot(int slotIndex)
    {
        string slotPath = appPath + string.Format("/Save {0}/", slotIndex);
        loadedFileName = string.Format("Save {0}", slotIndex);

        ToggleProfileButtonInteractiveness(false);

        if (!Directory.Exists(slotPath))
        {
            fileNameInputField.text = "";
            Directory.CreateDirectory(slotPath);
            fileNameInputCanvas.SetActive(true);

            return;
        }

        // An empty folder has been named but never played, so a new game starts and the chosen
        // difficulty is stored.
        if (!Directory.EnumerateFileSystemEntries(slotPath).Any())
        {
            StartCoroutine(NewGameRoutine());
            GameManager.levelInformation = new System.Collections.Generic.List<LevelSaveInformation>();

            BinaryFormatter bf = new BinaryFormatter();
            FileStream diff = new FileStream(slotPath + "difficulty.visc", FileMode.OpenOrCreate);

            // The difficulty is written as a boxed int, which the int-only binder below accepts
            // when it is read back.
            bf.Serialize(diff, difficulty);

            diff.Flush();
            diff.Close();

            SlotSaveData.Init2();
        }
        else
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new IntOnlySerializationBinder();
            using FileStream diff = new FileStream(slotPath + "difficulty.visc", FileMode.OpenOrCreate);
            DifficultyManager.difficultyLevel = (DifficultyManager.DifficultyLevel)((int)bf.Deserialize(diff));

            GameManager.LoadLevelInformationFromFile();
            if (progressionMeansWeShouldLoadHub)
            {
                StartCoroutine(LoadLevel("Hub"));
            }
            else
            {
                // The scene name is the enum member's name, except that Intro maps to the "Intro
                // Level" scene.
                string sceneName = Enum.GetName(typeof(StoryProgression), GameManager.progression);
                if (sceneName == "Intro")
                {
                    sceneName = "Intro Level";
                }
                StartCoroutine(LoadLevel(sceneName));
            }
            SlotSaveData.Init2();
            diff.Flush();
            diff.Close();
        }

    }
    /// <summary>
    /// Button i maps to the folder "Save i+1"; it is interactable with a white icon only if that
    /// folder exists.
    /// </summary>
    void RefreshDeleteButtons()
    {
        for (int i = 0; i < deleteButtons.Length; i++)
        {
            deleteButtons[i].interactable = false;
            deleteButtons[i].transform.GetChild(0).GetComponent<Image>().color = Color.black;
            if (Directory.Exists(appPath + "/Save " + (i + 1).ToString()))
            {
                deleteButtons[i].interactable = true;
                deleteButtons[i].transform.GetChild(0).GetComponent<Image>().color = Color.white;
            }
        }
    }
    public void CreateFile()
    {
        string file = appPath + "/FileNames.config";
        // Blank names and "empty" in any letter case are rejected, because "EMPTY" marks a free
        // slot in the config.
        if (string.IsNullOrWhiteSpace(fileNameInputField.text) || fileNameInputField.text.ToLower() == "empty")
        {
            return;
        }

        // The slot index comes from the last character of loadedFileName. Example: "Save 3" gives
        // '3', so the index is 2 and testingSlot becomes 3.
        int slot = int.Parse(loadedFileName[loadedFileName.Length - 1].ToString()) - 1;

        fileNames[slot] = fileNameInputField.text;

        File.WriteAllLines(file, fileNames);

        fileNameInputCanvas.SetActive(false);

        testingSlot = slot + 1;

        GenerateDifficultyNames();

        difficultySelectCanvas.SetActive(true);

        fileListCanvas.SetActive(false);
    }
    public void SelectDifficulty()
    {
        // Reopening the slot finds an empty folder, so OpenSaveSlot takes the new-game path and
        // writes this difficulty to difficulty.visc.
        DifficultyManager.difficultyLevel = (DifficultyManager.DifficultyLevel)difficulty;
        difficultySelectCanvas.SetActive(false);
        OpenSaveSlot(testingSlot);
    }
    public void CancelCreateSlot()
    {
        ToggleProfileButtonInteractiveness(true);
        // Removes the folder that OpenSaveSlot created; the non-recursive Directory.Delete throws
        // if the folder is not empty.
        Directory.Delete(appPath + "/" + loadedFileName);
        loadedFileName = "ENGINE";
        fileNameInputCanvas.SetActive(false);
    }
    public void GetFileNames()
    {
        string file = appPath + "/FileNames.config";
        if (File.Exists(file))
        {
            fileNames = File.ReadAllLines(file);
        }
        else
        {
            // A missing config is created with six "EMPTY" lines, one per slot.
            fileNames = new string[6] { "EMPTY", "EMPTY", "EMPTY", "EMPTY", "EMPTY", "EMPTY" };
            File.Create(file).Close();
            File.WriteAllLines(file, fileNames);
        }

        // Reads one line per slot text, so the config needs at least as many lines as there are
        // fileSlotTexts.
        for (int i = 0; i < fileSlotTexts.Length; i++)
        {
            fileSlotTexts[i].text = fileNames[i];
        }
    }
    public void QuestionDeleteFile(int slot)
    {
        // Takes a 0-based slot index; DeleteFile adds 1 for the folder name and the PlayerPrefs
        // keys.
        testingSlot = slot;
        deleteFileCanvas.SetActive(true);
        deleteFileWarningText.text = "Are you sure you want to delete this file? " + "\n" +
            "This cannot be undone." + "\n" +
            "File - " + fileNames[slot];
    }
    public void DeleteFile()
    {
        string file = appPath + "/FileNames.config";
        deleteFileCanvas.SetActive(false);
        fileNames[testingSlot] = "EMPTY";
        File.WriteAllLines(file, fileNames);
        for (int i = 0; i < fileSlotTexts.Length; i++)
        {
            fileSlotTexts[i].text = fileNames[i];
        }

        PlayerPrefs.DeleteKey($"AutoSaveDesignation - Save {testingSlot + 1}");
        PlayerPrefs.DeleteKey($"Aquired Weapons - Save {testingSlot + 1}");
        // A recursive delete removes the slot folder together with all of its save files.
        Directory.Delete(appPath + "/Save " + (testingSlot + 1).ToString(),true);
        RefreshDeleteButtons();
    }
    void RefreshSaveDirectories()
    {
        string file = appPath + "/FileNames.config";

        // Checks slots 1 to 6: an existing but empty folder (named but never played) is deleted
        // and its name reset, a missing folder is also reset to "EMPTY", and the config is
        // rewritten.
        for (int i = 1; i < 7; i++)
        {
            string path = appPath + "/Save " + i.ToString() + "/";

            if (Directory.Exists(path))
            {
                if (CheckFolderEmpty(path))
                {
                    Directory.Delete(path);
                    fileNames[i - 1] = "EMPTY";
                }
            }
            else
            {
                fileNames[i - 1] = "EMPTY";
            }
        }
        File.WriteAllLines(file, fileNames);
    }
    public void GenerateDifficultyNames()
    {
        // Regenerates the names in DifficultyManager first, then copies one name into each
        // difficulty label.
        GameManager.instance.GetComponent<DifficultyManager>().GenerateDifficultyNames();

        for (int i = 0; i < difficultyTexts.Length; i++)
        {
            difficultyTexts[i].text = DifficultyManager.difficultyNames[i];
        }
    }
    public bool CheckFolderEmpty(string path)
    {
        // Throws for a null or empty path and for a missing directory; returns true only when the
        // folder holds no files and no subfolders.
        if (String.IsNullOrEmpty(path))
        {
            throw new ArgumentNullException("path");
        }
        var dir = new DirectoryInfo(path);
        if (dir.Exists)
        {
            return dir.GetFileSystemInfos().Length == 0;
        }
        throw new DirectoryNotFoundException();
    }
    public void QuitGame()
    {
        Application.Quit();
    }
}
