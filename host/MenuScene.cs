/*
 * Builds the main menu by creating a camera, a post-process volume, a canvas and one "Menu"
 * object, then handing every panel, button, video player and sound emitter to fields on its
 * MenuScript. Each button's listener calls back into MenuScript or toggles a panel, so the menu's
 * behaviour lives in MenuScript and this code only wires it. Emitter is shared: EndGameScene also
 * calls it for the ending sound.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// Scene 0, "Menu": the splash, "press any key", the main buttons, the six profiles with their
/// delete buttons, the profile name input and the difficulty choice, wired as the inspector holds
/// them on MenuScript.
/// </summary>
public static class MenuScene
{
    public static void Build()
    {
        // The MainCamera tag is what lets Camera.main find this camera.
        var camera = new GameObject("Menu Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        Assets.PostProcessVolume();

        var canvas = Ui.Canvas("Menu Canvas");
        var root = canvas.transform;
        var menuObject = new GameObject("Menu");
        var menu = menuObject.AddComponent<MenuScript>();
        menu.canvas = canvas;

        // The splash player keeps VideoPlayer's default playOnAwake, but the intro video is
        // switched off and waits to be started.
        menu.splashVideo = new GameObject("Splash Video").AddComponent<VideoPlayer>();
        menu.video = new GameObject("Intro Video").AddComponent<VideoPlayer>();
        menu.video.playOnAwake = false;
        menu.videoSound = Emitter("Intro Video Sound", "event:/Cutscenes/Intro");
        menu.music = Emitter("Menu Music", "event:/Music/Menu");

        var parallax = menuObject.AddComponent<ParallaxMenu>();
        parallax.menuGraphics = new GameObject("Menu Graphics").transform;
        parallax.maxParalax = Vector2.one;

        var buttons = Ui.Panel("Menu Buttons", root);
        menu.menuButtons = buttons.AddComponent<UITransform>();
        menu.menuButtons.position2 = new Vector3(0, 100, 0);
        var play = Ui.Button("Play", buttons.transform, "Play");
        menu.menuButtons.mainSelection = play.gameObject;
        // FocusOnEnable is attached to Play but starts disabled.
        play.gameObject.AddComponent<FocusOnEnable>().enabled = false;
        Ui.Button("Options", buttons.transform, "Options", menu.OpenSettings);
        Ui.Button("Quit", buttons.transform, "Quit", menu.QuitGame);

        menu.fileListCanvas = Ui.Panel("Profiles", root, false);
        // Play gets no click action when it is created because fileListCanvas does not exist yet;
        // its listener is added here, once the panel is built.
        play.onClick.AddListener(() => menu.fileListCanvas.SetActive(true));
        menu.fileSlotTexts = new TMPro.TextMeshProUGUI[6];
        menu.profileButtons = new Button[6];
        menu.deleteButtons = new Button[6];
        for (int i = 0; i < 6; i++)
        {
            // slot is a per-iteration copy, so each lambda keeps its own value rather than the
            // loop's final i. Profiles open with a 1-based number and delete with a 0-based one:
            // on the third pass, i 2 gives OpenSaveSlot(3) and QuestionDeleteFile(2).
            int slot = i + 1;
            menu.profileButtons[i] = Ui.Button("Profile " + slot, menu.fileListCanvas.transform, "EMPTY", () => menu.OpenSaveSlot(slot));
            menu.fileSlotTexts[i] = Ui.Label(menu.profileButtons[i]);
            menu.deleteButtons[i] = Ui.Button("Delete " + slot, menu.fileListCanvas.transform, "X", () => menu.QuestionDeleteFile(slot - 1));
            // GetChild(0) assumes the delete button already has a child, its label; without one it
            // throws.
            menu.deleteButtons[i].transform.GetChild(0).gameObject.AddComponent<Image>();
        }
        Ui.Button("Profiles Back", menu.fileListCanvas.transform, "Back", () => menu.fileListCanvas.SetActive(false));

        menu.deleteFileCanvas = Ui.Panel("Delete Profile", root, false);
        menu.deleteFileWarningText = Ui.Text("Delete Warning", menu.deleteFileCanvas.transform);
        Ui.Button("Confirm Delete", menu.deleteFileCanvas.transform, "Delete", menu.DeleteFile);
        Ui.Button("Cancel Delete", menu.deleteFileCanvas.transform, "Cancel", () => menu.deleteFileCanvas.SetActive(false));

        menu.fileNameInputCanvas = Ui.Panel("Profile Name Entry", root, false);
        menu.fileNameInputField = Ui.InputField("Profile Name", menu.fileNameInputCanvas.transform);
        Ui.Button("Create", menu.fileNameInputCanvas.transform, "Create", menu.CreateFile);
        Ui.Button("Cancel Create", menu.fileNameInputCanvas.transform, "Cancel", menu.CancelCreateSlot);

        menu.difficultySelectCanvas = Ui.Panel("Difficulty Select", root, false);
        menu.difficultyTexts = new TMPro.TextMeshProUGUI[5];
        for (int i = 0; i < 5; i++)
        {
            // level copies i (0..4) for the lambda; the choice is stored in menu.difficulty before
            // SelectDifficulty runs, and the label text is left empty here.
            int level = i;
            var b = Ui.Button("Difficulty Choice " + (i + 1), menu.difficultySelectCanvas.transform, "", () =>
            {
                menu.difficulty = level;
                menu.SelectDifficulty();
            });
            menu.difficultyTexts[i] = Ui.Label(b);
        }

        menu.pressAnyKeyText = Ui.Text("Press Any Key", root, "Press any key");
        menu.logo = Ui.Image("Logo", root);
        menu.message = Ui.Panel("Message", root, false);
        menu.skipCircle = Ui.Image("Skip Circle", root, false);
        menu.skipText = Ui.Text("Skip Text", root, "Hold to skip");
        menu.skipText.enabled = false;
        // The black fader is created last, so it is the canvas's last child and draws over
        // everything added before it.
        menu.fader = Ui.Image("Fader", root);
        menu.fader.color = Color.black;
    }

    /// <summary>
    /// Creates a named object, parents it without moving its local transform when a parent is
    /// given, and returns its StudioEventEmitter set to the FMOD event path.
    /// </summary>
    public static StudioEventEmitter Emitter(string name, string eventPath, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        var e = go.AddComponent<StudioEventEmitter>();
        e.Event = eventPath;
        return e;
    }
}
