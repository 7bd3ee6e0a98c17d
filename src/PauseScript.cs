/*
 * Opens and closes the pause menu and applies its side effects: game state, cursor, FMOD menu
 * filter and sound pausing, time scale, and the listed behaviours. Update listens for the pause
 * key, and TogglePause does the work and flips the static paused flag, which the other methods
 * read. Closing resets every submenu and saves settings. The remaining public methods serve menu
 * buttons for help text, difficulty names and hot-swapping, and loading the menu and hub scenes.
 */
using FMODUnity;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PauseScript : MonoBehaviour
{
    //Reference
    [Header("References")]
    public Canvas canvas;
    public GameObject pauseScreenParent;
    public GameObject swapDifficultyButton;
    public Behaviour[] behavioursToDisableWhenPaused;
    public GameObject[] elementsDisabledInMenu;
    public TextMeshProUGUI[] difficultyTexts;
    public TextMeshProUGUI helpInfoDescription;
    public GameObject controllerSettingsScreen;
    public GameObject assistOptionScreen;
    public GameObject helpList;
    public GameObject helpInfoScreen;
    public GameObject helpUIScreen;
    public GameObject menuButtons;
    public GameObject optionButtons;
    public GameObject controlButtons;
    public GameObject audioButtons;
    public GameObject graphicsButtons;
    public GameObject videoButtons;
    public GameObject gameplayButtons;
    public GameObject keybindingButtons;
    public GameObject loadSlotsButtons;
    public GameObject hubButton;
    public GameObject difficultyChangeCanvas;
    public GameObject difficultyWarningCanvas;
    public int pendingDifficulty { get; set; }
    public HelpInfo[] helpInfo;
    public GameObject UIHelpScreen;
    void Start()
    {
        GameManager.PauseAllSounds(false);
        // Sounds and the menu filter are set to their unpaused values, and the snapshot event
        // instance is started and kept in ei.
        RuntimeManager.StudioSystem.setParameterByName("Menu Filter", 0f);
        ei = RuntimeManager.CreateInstance(snapshot);
        ei.start();
    }

    // Update is called once per frame
    void Update()
    {
        // While the player is dead, or playing while CanPause is false, the pause key is ignored.
        if (GameManager.GAME_STATE == GameManager.GameState.Dead || (GameManager.GAME_STATE == GameManager.GameState.Playing && !CanPause))
            return;


        if (InputSetup.GetKeyDown(InputSetup.IsKey(InputSetup.PauseKey, false)))
        {
            if (GameManager.GAME_STATE == GameManager.GameState.Playing || GameManager.GAME_STATE == GameManager.GameState.Paused) //If they are on the mainmenu, they can't pause the game
            {
                TogglePause();
            }
        }
    }

    public void ChangeHelpInfo(string label)
    {
        // The label GUI opens the separate UI help screen instead of changing the description
        // text.
        if(label == "GUI")
        {
            UIHelpScreen.SetActive(true);
            return;
        }
        for (int i = 0; i < helpInfo.Length; i++)
        {
            // If several entries share a label, the last one wins. An unknown label leaves the
            // text unchanged.
            if(helpInfo[i].label == label)
            {
                helpInfoDescription.text = helpInfo[i].description;
            }
        }
    }

    public void ChangeAspectRatioThing()
    {
        pauseScreenParent.GetComponent<AspectRatioFitter>().enabled = true;
    }

    public void TogglePauseIf(bool pause)
    {
        // TogglePause runs only when paused already equals the argument, so passing true closes an
        // open menu and does nothing when the game is unpaused.
        if (paused == pause)
            TogglePause();
    }
    public void SetSwapDifficultyExistence()
    {
        swapDifficultyButton.SetActive(GameManager.GetCurrentSceneName() != "Menu");
    }
    public void TogglePause()
    {
        // Pausing and unpausing are both refused while a tutorial shows, while a key is being
        // bound, or in the End Game scene.
        if(GameManager.ShowingTutorial || GameManager.GetCurrentSceneName() == "End Game" || GameManager.BindingKey)
            return;
        // These elements are reactivated through GameManager's pause script reference, both when
        // opening and when closing.
        foreach (GameObject elem in GameManager.instance.pauseScript.elementsDisabledInMenu)
        {
            elem.gameObject.SetActive(true);
        }
        SetSwapDifficultyExistence();
        GameManager.GetScreenshots();

        hubButton.SetActive(MenuScript.progressionMeansWeShouldLoadHub);

        if (GameManager.InHub)
            hubButton.SetActive(false);

        // paused still holds the old value here, so this branch is the closing path and the else
        // branch is the opening path.
        if (paused)
        {
            // The state to return to depends on the active scene. End Demo and Menu have their own
            // states, and every other scene resumes play.
            switch (SceneManager.GetActiveScene().name) {
                case "End Demo":
                    GameManager.GAME_STATE = GameManager.GameState.DemoEnd;
                    break;
                case "Menu":
                    GameManager.GAME_STATE = GameManager.GameState.MainMenu;
                    pauseScreenParent.GetComponent<AspectRatioFitter>().enabled = true;
                    break;
                default:
                    GameManager.GAME_STATE = GameManager.GameState.Playing;
                    break;
            };
            canvas.gameObject.SetActive(false);
            // Hiding every submenu and showing menuButtons makes the next open start on the main
            // pause page, whatever screen was left open.
            assistOptionScreen.SetActive(false);
            controllerSettingsScreen.SetActive(false);
            menuButtons.SetActive(true);
            optionButtons.SetActive(false);
            controlButtons.SetActive(false);
            audioButtons.SetActive(false);
            graphicsButtons.SetActive(false);
            videoButtons.SetActive(false);
            keybindingButtons.SetActive(false);
            loadSlotsButtons.SetActive(false);
            gameplayButtons.SetActive(false);
            difficultyChangeCanvas.SetActive(false);
            difficultyWarningCanvas.SetActive(false);
            helpInfoScreen.SetActive(false);
            helpUIScreen.SetActive(false);
            helpList.SetActive(false);

            GameManager.ToggleCursor(false);
            RuntimeManager.PlayOneShot("event:/UI/Menu Close");
            canvas.GetComponentInChildren<Canvas>().sortingOrder = 0;

            RuntimeManager.StudioSystem.setParameterByName("Menu Filter", 0);
            GameManager.PauseAllSounds(false);
            GameManager.instance.SaveAssistOptions();
            GameManager.instance.generalSettings.SaveSettings();
        }
        else
        {
            if (GameManager.GAME_STATE == GameManager.GameState.MainMenu)
                pauseScreenParent.GetComponent<AspectRatioFitter>().enabled = true;
            else
            {
                // Outside the main menu the aspect fitter is turned off and sizeDelta is zeroed,
                // so the pause screen fills its anchors.
                pauseScreenParent.GetComponent<AspectRatioFitter>().enabled = false;
                pauseScreenParent.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
            }

            GameManager.ToggleCursor(true);
            GameManager.GAME_STATE = GameManager.GameState.Paused;
            RuntimeManager.PlayOneShot("event:/UI/Menu Open");
            canvas.GetComponentInChildren<Canvas>().sortingOrder = 2;
            canvas.gameObject.SetActive(true);
            GameManager.PauseAllSounds(true);
            RuntimeManager.StudioSystem.setParameterByName("Menu Filter", 1);
        }
        // The flag flips only after both branches. The panel, behaviours and time scale below
        // follow its new value.
        paused = !paused;
        pauseScreenParent.SetActive(paused);

        foreach (Behaviour behaviour in behavioursToDisableWhenPaused)
        {
            behaviour.enabled = !paused;
        }
        
        if (paused)
        {
            // timeScale 0 freezes scaled time, which also halts WaitForSeconds coroutines.
            // Unpausing sets PlayerReferences.inputBufferFromMenu before time resumes.
            Time.timeScale = 0;
        }
        else
        {
            PlayerReferences.inputBufferFromMenu = 0.01f;
            Time.timeScale = 1;
        }
    }

    public void GenerateDifficultyNames()
    {
        GameManager.instance.GetComponent<DifficultyManager>().GenerateDifficultyNames();
        // difficultyTexts is indexed in parallel with DifficultyManager.difficultyNames, and each
        // index is compared with the DifficultyLevel value. The current level's button gets its
        // own tint and is made non-interactable.
        for (int i = 0; i < difficultyTexts.Length; i++)
        {
            difficultyTexts[i].text = DifficultyManager.difficultyNames[i];
            if (i == (int)DifficultyManager.difficultyLevel)
            {
                difficultyTexts[i].color = new Color(.5f, 0, .4f, 1);
                difficultyTexts[i].GetComponentInParent<Button>().interactable = false;
            }
            else
            {
                difficultyTexts[i].color = new Color(1, 0, .7725491f, 1);
                difficultyTexts[i].GetComponentInParent<Button>().interactable = true;
            }
        }
    }

    public void HotswapDifficulty()
    {
        // pendingDifficulty is cast straight to the DifficultyLevel enum, so it must hold a valid
        // level index.
        DifficultyManager.difficultyLevel = (DifficultyManager.DifficultyLevel)pendingDifficulty;

        // Both save folders of the loaded file are deleted recursively before the restart.
        // Afterwards the screenshot window shows noSaveTexture.
        if (Directory.Exists(GameManager.appPath + "/" + GameManager.loadedFileName + "/Save 0"))
            Directory.Delete(GameManager.appPath + "/" + GameManager.loadedFileName + "/Save 0", true);

        if (Directory.Exists(GameManager.appPath + "/" + GameManager.loadedFileName + "/Save 1"))
            Directory.Delete(GameManager.appPath + "/" + GameManager.loadedFileName + "/Save 1", true);

        // TogglePauseIf(true) closes the menu first, which restores the time scale before the
        // restart.
        TogglePauseIf(true);
        GameManager.instance.RestartLevel(false);
        GameManager.instance.SerializeDifficulty();
        GameManager.instance.screenshotWindow.texture = GameManager.instance.noSaveTexture;
    }

    public void GoToMenu()
    {
        SceneManager.LoadScene("Menu");
    }

    public void GoToHub()
    {
        GoToHub(HubManager.SpawnLocations.Welcome);
    }

    public void GoToHub(HubManager.SpawnLocations location)
    {
        HubManager.SpawnLocation = location;
        SceneManager.LoadScene("Hub");
    }

    [System.Serializable]
    public struct HelpInfo
    {
        public string label;
        [TextArea]
        public string description;
    }


    //Data
    public static bool paused = false;
    public static bool CanPause = true; // Used to prevent the game from being paused during cutscenes
    [EventRef]
    public string snapshot;
    FMOD.Studio.EventInstance ei;

}
