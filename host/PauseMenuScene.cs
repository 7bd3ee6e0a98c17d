/*
 * Builds the persistent pause and options UI. One "Game Manager" object carries GameManager,
 * GeneralSettings, PauseScript and DifficultyManager, with the EventSystem and the modifiers as
 * its children. Each screen is a panel on the pause canvas, mostly built hidden. Button listeners
 * hide one panel and show the next, and most of them read PauseScript or GameManager fields when
 * clicked, not when built, so a listener may refer to a panel assigned further down. Settings
 * controls report every change to GeneralSettings. The whole canvas is switched off once
 * everything is built.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// "Pause Menu", loaded beside the menu on a cold start: the GameManager object (GameManager,
/// GeneralSettings, PauseScript, DifficultyManager) with the EventSystem, and the pause canvas with
/// the pause, options, assist, controller, load, help, difficulty and modifier screens, wired as the
/// inspector holds them.
/// </summary>
public static class PauseMenuScene
{
    public static void Build()
    {
        Assets.RegisterMaterialLibrary();

        var managerObject = new GameObject("Game Manager");
        var gm = managerObject.AddComponent<GameManager>();
        var gs = managerObject.AddComponent<GeneralSettings>();
        var pause = managerObject.AddComponent<PauseScript>();
        var difficulty = managerObject.AddComponent<DifficultyManager>();
        // The difficulty names come from an asset; the assist option values come from a fresh,
        // empty ScriptableObject.
        difficulty.namesAsset = Assets.DifficultyNames();
        gm.assistOptionValuesSO = ScriptableObject.CreateInstance<AssistOptionsSO>();
        gm.initialInput = Assets.DefaultBinds();
        gm.controllerLayoutOptions = Assets.ControllerLayouts();
        gm.toggleSpriteOn = Assets.Sprite("Toggle On");
        gm.toggleSpriteOff = Assets.Sprite("Toggle Off");
        gm.noSaveTexture = new Texture2D(1, 1) { name = "No Save" };
        pause.snapshot = "snapshot:/Ingame";

        var eventSystem = new GameObject("EventSystem");
        eventSystem.transform.SetParent(managerObject.transform);
        eventSystem.AddComponent<EventSystem>();
        var dpad = new GameObject("Dpad Input Module");
        dpad.transform.SetParent(eventSystem.transform);
        // Two input modules exist, one on the EventSystem and one on its child. Only index 0 is
        // active at start; index 1 is disabled on the next line.
        gm.inputModules = new[] { eventSystem.AddComponent<CustomStandaloneInputModule>(), dpad.AddComponent<CustomStandaloneInputModule>() };
        gm.inputModules[1].enabled = false;

        var canvas = Ui.Canvas("Pause Canvas");
        gm.canvas = canvas.gameObject;
        pause.canvas = canvas;
        var screen = Ui.Panel("Pause Screen", canvas.transform, false);
        screen.AddComponent<AspectRatioFitter>();
        pause.pauseScreenParent = screen;
        var s = screen.transform;
        var pausedTitle = Ui.Text("Paused Title", s, "Paused").gameObject;

        // The pause buttons.
        var menu = Ui.Panel("Pause Buttons", s);
        // The same panel is assigned to both scripts, so either one can show or hide the pause
        // buttons.
        pause.menuButtons = gm.menuButtons = menu;
        Ui.Button("Resume", menu.transform, "Resume", pause.TogglePause);
        // optionButtons, loadSlotsButtons and helpList are assigned further down. These lambdas
        // read the fields at click time, so they see the finished panels.
        Ui.Button("Options", menu.transform, "Options", () => { menu.SetActive(false); pause.optionButtons.SetActive(true); });
        Ui.Button("Load", menu.transform, "Load", () => { menu.SetActive(false); pause.loadSlotsButtons.SetActive(true); });
        Ui.Button("Help", menu.transform, "Help", () => { menu.SetActive(false); pause.helpList.SetActive(true); });
        // Opens the difficulty list and then has PauseScript fill in its names;
        // difficultyChangeCanvas is assigned later, in the difficulty section.
        pause.swapDifficultyButton = Ui.Button("Change Difficulty", menu.transform, "Change Difficulty", () =>
        {
            pause.difficultyChangeCanvas.SetActive(true);
            pause.GenerateDifficultyNames();
        }).gameObject;
        // Both exits call TogglePause first, so the game is unpaused before it goes to the hub or
        // quits to the menu.
        pause.hubButton = Ui.Button("Go To Hub", menu.transform, "Go To Hub", () => { pause.TogglePause(); pause.GoToHub(); }).gameObject;
        Ui.Button("Quit To Menu", menu.transform, "Quit To Menu", () => { pause.TogglePause(); gm.QuitToMenu(); });

        // The option categories.
        var options = Ui.Panel("Option Buttons", s, false);
        pause.optionButtons = gm.optionButtons = options;
        pause.gameplayButtons = Category("Gameplay", options, s);
        pause.graphicsButtons = Category("Graphics", options, s);
        pause.videoButtons = Category("Video", options, s);
        pause.audioButtons = Category("Audio", options, s);
        pause.controlButtons = Category("Controls", options, s);
        pause.assistOptionScreen = Category("Assist", options, s);
        // The options Back button closes options and reopens the pause buttons. The persistent
        // listener added on the next line makes the same click also call SaveSettings.
        gm.backBtnOptions = Back("Options Back", options.transform, () => { options.SetActive(false); menu.SetActive(true); });
        gm.backBtnOptions.onClick.AddPersistentListener(gs, nameof(GeneralSettings.SaveSettings));

        // Gameplay, graphics, video and audio settings: each change is applied through GeneralSettings.
        var gameplayView = Ui.Obj("Gameplay View", pause.gameplayButtons.transform).AddComponent<ScrollRect>();
        // The ScrollRect serves as its own viewport, and the list created under it is the scrolled
        // content.
        gameplayView.viewport = (RectTransform)gameplayView.transform;
        var g = gameplayView.content = (RectTransform)Ui.Obj("Gameplay List", gameplayView.transform).transform;
        gs.controllerModeToggle = SettingToggle("Controller Mode", g, gs);
        gs.doNothingToggle = SettingToggle("Do Nothing", g, gs);
        gs.autoSwapToggle = SettingToggle("Auto Swap", g, gs);
        gs.gunBobToggle = SettingToggle("Gun Bob", g, gs);
        gs.gunSwayToggle = SettingToggle("Gun Sway", g, gs);
        gs.legsVisibleToggle = SettingToggle("Legs Visible", g, gs);
        gs.weaponTutorialsToggle = SettingToggle("Weapon Tutorials", g, gs);
        gs.tutorialsToggle = SettingToggle("Tutorials", g, gs);
        gs.pistolStartToggle = SettingToggle("Pistol Start", g, gs);
        gs.invertYToggle = SettingToggle("Invert Y", g, gs);
        gs.oneLinersToggle = SettingToggle("One Liners", g, gs);
        gs.mouseSensLabel = Ui.Text("Mouse Sensitivity Label", g);
        // Mouse sensitivity runs from 1 to 100 and starts at 45. Its text is refreshed before the
        // change is reported, and FOV does the same with 10 to 179, starting at 100.
        gs.mouseSensSlider = Ui.Slider<CustomSlider>("Mouse Sensitivity", g, 1, 100, 45, true, v => { gs.PingMouseSensText(); gs.PingSettingsChange(); });
        gs.gibsInteractivityLabel = Ui.Text("Gibs Label", g);
        gs.gibsSlider = Ui.Slider<CustomSlider>("Gibs", g, 1, 3, 2, true, v => gs.PingSettingsChange());
        gs.fovLabel = Ui.Text("Field Of View Label", g);
        gs.fovSlider = Ui.Slider<CustomSlider>("Field Of View", g, 10, 179, 100, true, v => { gs.PingFOVText(); gs.PingSettingsChange(); });
        // Includes inactive children (true). This runs after every gameplay control exists, so
        // each one keeps itself visible in the gameplay view; a control added to g after this loop
        // would not.
        foreach (var item in g.GetComponentsInChildren<Selectable>(true))
        {
            var keep = item.gameObject.AddComponent<KeepInScrollViewScrollBar>();
            keep.scroll = gameplayView;
            keep.window = gameplayView.viewport;
        }

        var gr = pause.graphicsButtons.transform;
        gs.lightEffectsToggle = SettingToggle("Light Effects", gr, gs);
        gs.ambientOcclusionToggle = SettingToggle("Ambient Occlusion", gr, gs);
        gs.vignetteToggle = SettingToggle("Vignette", gr, gs);
        // Gamma runs from -1 to 1 and applies post-processing directly instead of pinging a
        // settings change. The text input applies only when editing ends.
        gs.gammaSlider = Ui.Slider<CustomSlider>("Gamma", gr, -1, 1, 0, false, v => gs.ApplyPostProcessingSettings());
        gs.gammaInput = Ui.InputField("Gamma Input", gr);
        gs.gammaInput.onEndEdit.AddListener(v => gs.SetGammaViaText());

        var v = pause.videoButtons.transform;
        gs.vSyncToggle = SettingToggle("VSync", v, gs);
        gs.frameRateToggle = SettingToggle("Show Frame Rate", v, gs);
        gs.fpsDropdown = Ui.Dropdown("Frame Rate Limit", v, i => gs.PingSettingsChange());
        gs.resolutionDropdown = Ui.Dropdown("Resolution", v, i => gs.PingSettingsChange());
        gs.fullScreenDropdown = Ui.Dropdown("Full Screen Mode", v, i => gs.PingSettingsChange());
        // Only the full-screen dropdown receives options here, so its index follows this order: 0
        // is exclusive full screen and 3 is windowed. The frame-rate and resolution dropdowns get
        // no options in this code.
        gs.fullScreenDropdown.AddOptions(new System.Collections.Generic.List<string> { "Exclusive Full Screen", "Full Screen Window", "Maximized Window", "Windowed" });

        var a = pause.audioButtons.transform;
        gs.masterVolumeLabel = Ui.Text("Master Volume Label", a);
        // Volumes run from 0 to 1. Music starts at 0.5, the others at 1, and each slider calls
        // ApplyAudio.
        gs.masterVolumeSlider = Ui.Slider<CustomSlider>("Master Volume", a, 0, 1, 1, false, x => gs.ApplyAudio());
        gs.musicVolumeLabel = Ui.Text("Music Volume Label", a);
        gs.musicVolumeSlider = Ui.Slider<CustomSlider>("Music Volume", a, 0, 1, 0.5f, false, x => gs.ApplyAudio());
        gs.sfxVolumeLabel = Ui.Text("SFX Volume Label", a);
        gs.sfxVolumeSlider = Ui.Slider<CustomSlider>("SFX Volume", a, 0, 1, 1, false, x => gs.ApplyAudio());

        // Assist options: saved when the pause menu closes.
        var assist = pause.assistOptionScreen.transform;
        // No change listener is attached to the assist toggles.
        gm.minHealthToggle = Ui.Toggle("Min Health", assist);
        gm.damageBufferToggle = Ui.Toggle("Damage Buffer", assist);
        gm.holdToBhopToggle = Ui.Toggle("Hold To Bunny Hop", assist);
        gm.longerDashToggle = Ui.Toggle("Longer Dash", assist);
        gm.minCellsToggle = Ui.Toggle("Min Cells", assist);
        gm.doubleSaveBeaconPickupToggle = Ui.Toggle("Double Save Beacon Pickup", assist);

        // Controls. The key bindings: a scroll view, scrolled by a slider, with the keyboard and the
        // pad bind of each action and the weapon slots in both of their bind sets.
        pause.keybindingButtons = Ui.Panel("Key Bindings", s, false);
        Ui.Button("Key Bindings Open", pause.controlButtons.transform, "Key Bindings", () => { pause.controlButtons.SetActive(false); pause.keybindingButtons.SetActive(true); });
        Back("Key Bindings Back", pause.keybindingButtons.transform, () => { pause.keybindingButtons.SetActive(false); pause.controlButtons.SetActive(true); });
        var bindView = Ui.Obj("Key Bindings View", pause.keybindingButtons.transform).AddComponent<ScrollRect>();
        bindView.content = (RectTransform)Ui.Obj("Key Bindings List", bindView.transform).transform;
        // The slider starts at 1 and is linked both ways through SliderAsScrollBar: moving the
        // slider calls PingChange, and scrolling the view calls PingChangeInWindow.
        var bindScroll = Ui.Slider("Key Bindings Scroll", pause.keybindingButtons.transform, 0, 1, 1);
        var scrollBar = bindScroll.gameObject.AddComponent<SliderAsScrollBar>();
        scrollBar.ourView = bindView;
        bindScroll.onValueChanged.AddListener(v => scrollBar.PingChange());
        bindView.onValueChanged.AddListener(p => scrollBar.PingChangeInWindow());
        // The loop relies on the enum's order: every member from forwardsKey through lastWeapon,
        // except slot, gets two buttons, bind indexes 0 and 1, with no slot set (-1). forwardsKey
        // gives "Bind forwardsKey 1" and "Bind forwardsKey 2".
        for (var bind = InputBindButton.BindType.forwardsKey; bind <= InputBindButton.BindType.lastWeapon; bind++)
        {
            if (bind == InputBindButton.BindType.slot) continue;
            for (int i = 0; i < 2; i++) BindButton("Bind " + bind + " " + (i + 1), bindView.content, bind, i, -1, bindScroll);
        }
        // Weapon slots use two sets of nine: 18 buttons, bindIndex 0..8, slotIndex 1 or 2. "Bind
        // slot 4 2" is index 3 in set 2.
        for (int set = 1; set <= 2; set++)
            for (int i = 0; i < 9; i++) BindButton("Bind slot " + (i + 1) + " " + set, bindView.content, InputBindButton.BindType.slot, i, set, bindScroll);
        var controller = Ui.Panel("Controller Settings", s, false);
        pause.controllerSettingsScreen = controller;
        var layoutScreen = Ui.Panel("Controller Layout", controller.transform);
        var axisScreen = Ui.Panel("Axis Setup", controller.transform, false);
        var defaultsScreen = Ui.Panel("Controller Defaults", controller.transform, false);
        // Opening controller settings always shows the layout screen and hides the defaults
        // screen.
        Ui.Button("Controller Settings Open", pause.controlButtons.transform, "Controller", () =>
        {
            pause.controlButtons.SetActive(false);
            controller.SetActive(true);
            layoutScreen.SetActive(true);
            defaultsScreen.SetActive(false);
        });
        Ui.Button("Axis Setup Open", layoutScreen.transform, "Axis Setup", () => { layoutScreen.SetActive(false); axisScreen.SetActive(true); });
        // Each axis from forwardAxis through lookXAxis gets one button. It is passed no scroll
        // slider, so it gets no KeepInScrollView.
        for (var bind = InputBindButton.BindType.forwardAxis; bind <= InputBindButton.BindType.lookXAxis; bind++)
            BindButton("Bind " + bind, axisScreen.transform, bind, 0, -1, null);
        gm.controllerWizardHeader = Ui.Text("Controller Wizard Header", layoutScreen.transform);
        gm.controllerDefaultTypeHeader = Ui.Text("Controller Default Type Header", defaultsScreen.transform);
        gm.controllerIcon = Ui.Image("Controller Icon", layoutScreen.transform);
        gm.controllerName = Ui.Text("Controller Name", layoutScreen.transform);
        Ui.Button("Previous Layout", layoutScreen.transform, "<", () => gm.IterateController(-1));
        Ui.Button("Next Layout", layoutScreen.transform, ">", () => gm.IterateController(1));
        // type copies i (0..3). Clicking applies that default layout, and hovering updates the
        // wizard header for it.
        for (int i = 0; i < 4; i++)
        {
            int type = i;
            var b = Ui.Button("Controller Default " + (i + 1), defaultsScreen.transform, "Layout " + (i + 1), () => gm.ApplyControllerDefaultType(type));
            b.gameObject.AddComponent<OnHover>().HoverEvent.AddListener(() => gm.PingWizardHeaderText(type));
        }
        gm.axisToggles = new Toggle[12];
        // All 12 axis toggles start off, and any change makes GameManager rebuild its axis flags
        // from them.
        for (int i = 0; i < 12; i++)
            gm.axisToggles[i] = Ui.Toggle("Axis " + (i + 1), axisScreen.transform, false, on => gm.UpdateControllerAxisToBools());
        gm.stickIconsForBinding = new GameObject[6];
        for (int i = 0; i < 6; i++) gm.stickIconsForBinding[i] = Ui.Panel("Stick Icon " + (i + 1), axisScreen.transform, false);
        Ui.Button("Calibrate Axes", axisScreen.transform, "Calibrate", gm.CalibrateAxises);
        Ui.Button("Bind Axes", axisScreen.transform, "Bind", gm.StartBindAxis);
        // This only sets skipAxis, which GameManager checks for itself.
        Ui.Button("Skip Axis", axisScreen.transform, "Skip", () => gm.skipAxis = true);
        gm.wizardBindingBackButton = Back("Controller Back", controller.transform, () => { controller.SetActive(false); pause.controlButtons.SetActive(true); });
        gm.controllerPopupMessage = Ui.Panel("Controller Popup", controller.transform, false);

        // Loading a save slot, with its snapshot.
        pause.loadSlotsButtons = gm.loadSelectionScreen = Ui.Panel("Load Slots", s, false);
        gm.screenshotWindow = Ui.RawImage("Save Snapshot", pause.loadSlotsButtons.transform);
        // slot 0 is the autosave and 1 the quicksave. Each button unpauses before loading, shows
        // its snapshot on hover, and carries its slot index for DisableIfSaveIsNotSaved.
        for (int i = 0; i < 2; i++)
        {
            int slot = i;
            var b = Ui.Button(i == 0 ? "Load Autosave" : "Load Quicksave", pause.loadSlotsButtons.transform, i == 0 ? "Autosave" : "Quicksave", () =>
            {
                pause.TogglePauseIf(true);
                gm.LoadSaveFromSlot(slot);
            });
            b.gameObject.AddComponent<OnHover>().HoverEvent.AddListener(() => gm.PaintLoadSnapshot(slot));
            b.gameObject.AddComponent<DisableIfSaveIsNotSaved>().slot = slot;
        }
        Back("Load Back", pause.loadSlotsButtons.transform, gm.CloseLoadScreen);
        // The loading screen is a child of the canvas itself, not of the pause screen.
        gm.loadScreen = Ui.Panel("Loading Screen", canvas.transform, false);

        // Help pages.
        pause.helpList = Ui.Panel("Help List", s, false);
        pause.helpInfoScreen = Ui.Panel("Help Info", s, false);
        pause.helpUIScreen = pause.UIHelpScreen = Ui.Panel("Help UI", s, false);
        pause.helpInfoDescription = Ui.Text("Help Description", pause.helpInfoScreen.transform);
        // Only Movement and Combat have HelpInfo entries.
        pause.helpInfo = new[]
        {
            new PauseScript.HelpInfo { label = "Movement", description = "Move, jump and dash with the bound keys." },
            new PauseScript.HelpInfo { label = "Combat", description = "Shoot, punch and switch weapons with the bound keys." },
        };
        // A foreach variable is a fresh copy on each pass, so each lambda keeps its own label. For
        // "GUI" the info screen stays hidden, and ChangeHelpInfo receives a label that has no
        // HelpInfo entry.
        foreach (var label in new[] { "Movement", "Combat", "GUI" })
            Ui.Button("Help " + label, pause.helpList.transform, label, () =>
            {
                if (label != "GUI") pause.helpInfoScreen.SetActive(true);
                pause.ChangeHelpInfo(label);
            });
        // The back button hides all three help screens before showing the pause buttons, whichever
        // screen was open.
        Back("Help Back", pause.helpList.transform, () => { pause.helpList.SetActive(false); pause.helpInfoScreen.SetActive(false); pause.helpUIScreen.SetActive(false); menu.SetActive(true); });

        // Changing difficulty: pick one, then confirm.
        pause.difficultyChangeCanvas = Ui.Panel("Difficulty Change", s, false);
        pause.difficultyWarningCanvas = Ui.Panel("Difficulty Warning", s, false);
        pause.difficultyTexts = new TextMeshProUGUI[5];
        for (int i = 0; i < 5; i++)
        {
            // level copies i (0..4). Picking only stores pendingDifficulty and shows the warning;
            // HotswapDifficulty runs only on Restart. Cancel hides the warning and leaves the list
            // open.
            int level = i;
            var b = Ui.Button("Pick Difficulty " + (i + 1), pause.difficultyChangeCanvas.transform, "", () =>
            {
                pause.pendingDifficulty = level;
                pause.difficultyWarningCanvas.SetActive(true);
            });
            pause.difficultyTexts[i] = Ui.Label(b);
        }
        Ui.Button("Difficulty Change Back", pause.difficultyChangeCanvas.transform, "Back", () => pause.difficultyChangeCanvas.SetActive(false));
        Ui.Button("Confirm Difficulty", pause.difficultyWarningCanvas.transform, "Restart", pause.HotswapDifficulty);
        Ui.Button("Cancel Difficulty", pause.difficultyWarningCanvas.transform, "Cancel", () => pause.difficultyWarningCanvas.SetActive(false));

        pause.behavioursToDisableWhenPaused = new Behaviour[0];
        // The canvas is built active and hidden only at the end, so every panel above keeps its
        // own active state for when the canvas is shown again.
        canvas.gameObject.SetActive(false);

        // The cursor textures are 1x1 and named, on an object outside the Game Manager.
        var cursor = new GameObject("Cursor Settings").AddComponent<CursorSettings>();
        cursor.normalCursor = new Texture2D(1, 1) { name = "Cursor" };
        cursor.hoverCursor = new Texture2D(1, 1) { name = "Cursor Hover" };
        cursor.pressCursor = new Texture2D(1, 1) { name = "Cursor Press" };

        // The modifiers ModifierManager finds (off until toggled, indexes 0-3 in this order);
        // enemies' deaths and the player's projectile hits ask Boom Power and Rocket Woman for an
        // explosion.
        var modifiers = new GameObject("Modifiers");
        modifiers.transform.SetParent(managerObject.transform);
        var modifierManager = modifiers.AddComponent<ModifierManager>();
        // Each of the two explosive modifiers gets its own Weapons.Explosion() result.
        Modifier<BoomPower>("Boom Power", modifiers.transform).explosionPrefab = Weapons.Explosion();
        Modifier<RocketWoman>("Rocket Woman", modifiers.transform).explosionPrefab = Weapons.Explosion();
        Modifier<LowGravModifier>("Low Gravity", modifiers.transform);
        Modifier<VisceraHot>("Viscera Hot", modifiers.transform);

        // The modifiers page: a toggle named after each modifier, its event calling
        // ToggleModifier(index) as the inspector's does. It opens over the pause buttons, as the
        // difficulty change does, and stays open until its Back; being theirs, it is hidden with them.
        var modifierPage = Ui.Panel("Modifier Toggles", menu.transform, false);
        // The loop counts children when it runs, so it sees these four modifiers. ToggleModifier
        // receives only the index, not the toggle's value, and the toggles start off, as the
        // modifier objects do.
        for (int i = 0; i < modifiers.transform.childCount; i++)
        {
            int index = i;
            Ui.Toggle(modifiers.transform.GetChild(i).name, modifierPage.transform, false, on => modifierManager.ToggleModifier(index));
        }
        Ui.Button("Modifiers Back", modifierPage.transform, "Back", () => modifierPage.SetActive(false));
        var modifiersOpen = Ui.Button("Modifiers Open", menu.transform, "Modifiers", () => modifierPage.SetActive(true));

        // Shown in game only: the title, the assist options (a profile's own) and the modifiers
        // (low gravity and viscera hot need a level's player).
        pause.elementsDisabledInMenu = new[] { pausedTitle, options.transform.Find("Assist").gameObject, modifiersOpen.gameObject };
    }

    /// <summary>A back button: the cancel button presses it too.</summary>
    static Button Back(string name, Transform parent, UnityEngine.Events.UnityAction onClick)
    {
        var b = Ui.Button(name, parent, "Back", onClick);
        b.gameObject.AddComponent<BackButtonInvoke>();
        return b;
    }

    /// <summary>A text button that rebinds one bind of an action and shows its key; in a scroll view
    /// it keeps itself in sight.</summary>
    static void BindButton(string name, Transform parent, InputBindButton.BindType bind, int index, int slot, Slider scroll)
    {
        // The text object doubles as the Button's target graphic, so the key text itself is what
        // gets clicked and highlighted.
        var text = Ui.Text(name, parent);
        text.gameObject.AddComponent<Button>().targetGraphic = text;
        var b = text.gameObject.AddComponent<InputBindButton>();
        b.bind = bind;
        b.bindIndex = index;
        // slotIndex is -1 for ordinary binds, and 1 or 2 for the two weapon-slot sets.
        b.slotIndex = slot;
        if (scroll != null) b.gameObject.AddComponent<KeepInScrollView>().scroll = scroll;
    }

    /// <summary>
    /// The object is deactivated before AddComponent, so the modifier's Awake and OnEnable wait
    /// until something activates it.
    /// </summary>
    static T Modifier<T>(string name, Transform parent) where T : BaseModifier
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    /// <summary>An options category: a button in the options list that opens its panel, and the panel's back button.</summary>
    static GameObject Category(string name, GameObject options, Transform screen)
    {
        // The category panel lives under the pause screen, and its button lives in the option
        // list. Opening one and going back swap which of the two is shown, and the panel is
        // returned for the caller to fill.
        var panel = Ui.Panel(name + " Options", screen, false);
        Ui.Button(name, options.transform, name, () => { options.SetActive(false); panel.SetActive(true); });
        Back(name + " Back", panel.transform, () => { panel.SetActive(false); options.SetActive(true); });
        return panel;
    }

    /// <summary>
    /// The toggle starts off, and any change, whatever its value, reports a settings change.
    /// </summary>
    static Toggle SettingToggle(string name, Transform parent, GeneralSettings gs) =>
        Ui.Toggle(name, parent, false, on => gs.PingSettingsChange());
}
