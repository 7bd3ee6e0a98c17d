/*
 * Holds per-save level progress and assist options, and drives the options menu, which copies
 * GlobalSettings into UI widgets and back. Init fills the FPS and resolution dropdowns, loads
 * GlobalSettings, and copies its values into the widgets through GetSettings after GetSafeSettings
 * clamps them. It then calls PingSettingsChange, which reads every widget back into the static
 * globalSettings and applies the result to post-processing, screen mode, camera, frame rate and
 * FMOD audio. Both settings objects live in static fields, and SaveSettings writes both to disk.
 */
using System.Collections.Generic;
using System.IO;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

/// <summary>
/// Per-level progress record, serializable so its public fields can be written as JSON or by Unity.
/// </summary>
[System.Serializable]
public class LevelSaveInformation
{
    public string levelName;
    public int secretsFound;
    public int totalSecrets;
    public int skulliesFound;
    public int totalSkullies;
    public int totalEnemies;
    public int killedEnemies;
    public int[] collectedCollectableIDs;
    public float time;

    /// <summary>
    /// Constructor for a level with recorded results; the enemy counts are not parameters here and
    /// stay at zero.
    /// </summary>
    public LevelSaveInformation(string _name, int sFound, int tSecrets, int _skulliesFound, int tSkullies, float _time, int[] _collectedCollectableIDs)
    {
        levelName = _name;
        secretsFound = sFound;
        totalSecrets = tSecrets;
        skulliesFound = _skulliesFound;
        totalSkullies = tSkullies;
        time = _time;
        collectedCollectableIDs = _collectedCollectableIDs;
    }
    
    /// <summary>
    /// Starting record for an unplayed level: found counts, time and enemy counts are zero, and
    /// only the totals and collectable IDs are supplied.
    /// </summary>
    public LevelSaveInformation (string _name, int tSecrets, int tSkullies, int[] _collectedCollectableIDs)
    {
        levelName = _name;
        secretsFound = 0;
        totalSecrets = tSecrets;
        skulliesFound = 0;
        totalSkullies = tSkullies;
        collectedCollectableIDs = _collectedCollectableIDs;
        time = 0;
    }
}

/// <summary>
/// Assist toggles stored per save as JSON; every flag is false when the file is missing or cannot
/// be parsed.
/// </summary>
[System.Serializable]
public class AssistOptions
{
    public bool minHealth;
    public bool minCells;
    public bool damageBuffer;
    public bool longerDashIFrames;
    public bool holdToBhop;
    public bool doubleSaveBeaconPickup;

    /// <summary>
    /// Built on every read, so it follows whichever save GameManager.loadedFileName names at the
    /// moment of the call.
    /// </summary>
    static string path { get { return GameManager.appPath + "/" + GameManager.loadedFileName + "/Assist Options.visc"; } }

    public static AssistOptions LoadAssistOptions()
    {
        if (!File.Exists(path))
        {
            return new AssistOptions();
        }
        string data = File.ReadAllText(path);
        var retVal = new AssistOptions();
        try
        {
            // FromJsonOverwrite sets only the fields present in the JSON, so fields absent from an
            // older file keep their defaults.
            JsonUtility.FromJsonOverwrite(data, retVal);
        }
        catch (System.Exception e)
        {
            Debug.Log("Assist Option Parse Failed: " + e.Message);
            // A parse error discards the partly overwritten object, so a corrupt file quietly
            // resets all options to false.
            retVal = new AssistOptions();
        }
        return retVal;
    }

    public static void SaveAssistOptions(AssistOptions toSave)
    {
        if (!File.Exists(path))
        {
            // File.Create returns an open stream; closing it releases the handle before
            // WriteAllText opens the same path.
            File.Create(path).Close();
        }
        string data = JsonUtility.ToJson(toSave);
        File.WriteAllText(path, data);
    }
}

public class GeneralSettings : MonoBehaviour
{
    public Toggle controllerModeToggle;
    public Toggle vSyncToggle;
    public Toggle lightEffectsToggle;
    public Toggle ambientOcclusionToggle;
    public Toggle vignetteToggle;
    public Toggle doNothingToggle;
    public Toggle autoSwapToggle;
    public Toggle gunBobToggle;
    public Toggle gunSwayToggle;
    public Toggle legsVisibleToggle;
    public Toggle weaponTutorialsToggle;
    public Toggle tutorialsToggle;
    public Toggle pistolStartToggle;
    public Toggle invertYToggle;
    public Toggle frameRateToggle;
    public Toggle oneLinersToggle;
    public TextMeshProUGUI gibsInteractivityLabel;
    public TextMeshProUGUI mouseSensLabel;
    public TextMeshProUGUI fovLabel;
    public TextMeshProUGUI masterVolumeLabel;
    public TextMeshProUGUI musicVolumeLabel;
    public TextMeshProUGUI sfxVolumeLabel;
    public Slider masterVolumeSlider;
    public Slider musicVolumeSlider;
    public Slider sfxVolumeSlider;
    public Slider mouseSensSlider;
    public Slider gibsSlider;
    public Slider fovSlider;
    public Slider gammaSlider;
    public TMP_InputField gammaInput;
    public TMP_Dropdown fpsDropdown;
    public TMP_Dropdown resolutionDropdown;
    public TMP_Dropdown fullScreenDropdown;

    /// <summary>
    /// Static so other code can read the current values without a reference to this component;
    /// GetSettings and Init fill them.
    /// </summary>
    public static Settings settings;
    public static GlobalSettings globalSettings;

    /// <summary>
    /// Effect settings are looked up again from the scene's PostProcessVolume on each
    /// ApplyPostProcessingSettings call.
    /// </summary>
    Bloom bloom;
    AmbientOcclusion ambientOcclusion;
    Vignette vignette;
    ColorGrading colorGrading;
    PostProcessVolume volume;

    private static string fpsLabelString = "FPS - "; //Wooooo Code Reuse
    List<string> fpsOptionsLabels = new() { fpsLabelString + "30", fpsLabelString + "60", fpsLabelString + "75", fpsLabelString + "90", fpsLabelString + "144", fpsLabelString + "165", fpsLabelString + "240", "Uncapped" };
    /// <summary>
    /// Parallel to fpsOptionsLabels: dropdown index i selects fpsOptions[i], and the last value,
    /// 999, pairs with the Uncapped label.
    /// </summary>
    int[] fpsOptions = new int[] { 30, 60, 75, 90, 144, 165, 240, 999 };
    
    List<string> availableResolutions; //Only contains supported resolution strings, but not sorted by refresh rate
    /// <summary>
    /// Indexed by gibsInteractivityLevel minus one, so levels 1 to 3 map to these three strings in
    /// order.
    /// </summary>
    private static string[] gibsInteractivityDescriptions = new string[] { "Gibs destroy themselves after 20 seconds", "Gibs will remain static upon resting", "Gibs will be movable via explosions" };

    public void Init()
    {
        // This sets a 144 cap before the saved settings load. PingSettingsChange only changes the
        // cap when targetFPS differs from the value it held before, so the saved cap is applied
        // at the end.
        Application.targetFrameRate = 144;
        // The dropdown options must exist before GetSettings picks indices in them.
        SetupDropdowns();
        // Loaded before GetSettings, which clamps these values and copies them into the widgets.
        globalSettings = GlobalSettings.LoadSettings();
        GetSettings();
        // Reading the freshly filled widgets back applies the loaded values to screen, audio and
        // post-processing.
        PingSettingsChange();
        Application.targetFrameRate = globalSettings.targetFPS;
    }

    public void ApplyPostProcessingSettings() //Runs off a ping from the slider
    {
        volume = FindObjectOfType<PostProcessVolume>();
        // With no volume in the scene, the method returns before copying the vignette, light,
        // occlusion and gamma widgets into globalSettings, so those values stay unchanged.
        if (volume == null)
        {
            return;
        }
        else
        {
            volume.profile.TryGetSettings(out bloom);
            volume.profile.TryGetSettings(out ambientOcclusion);
            volume.profile.TryGetSettings(out vignette);
            volume.profile.TryGetSettings(out colorGrading);
        }

        if (globalSettings.vignette != vignetteToggle.isOn)
        {
            // ChangeSelectValue is called once for each value that differs from its widget.
            GameManager.ChangeSelectValue();
            globalSettings.vignette = vignetteToggle.isOn;
        }
        if (globalSettings.lightEffects != lightEffectsToggle.isOn)
        {
            GameManager.ChangeSelectValue();
            globalSettings.lightEffects = lightEffectsToggle.isOn;
        }
        if (globalSettings.ambientOcclusion != ambientOcclusionToggle.isOn)
        {
            GameManager.ChangeSelectValue();
            globalSettings.ambientOcclusion = ambientOcclusionToggle.isOn;
        }
        if (globalSettings.gamma != gammaSlider.value)
        {
            GameManager.ChangeSelectValue();
            globalSettings.gamma = gammaSlider.value;
        }

        // Gamma fills all four components of the colour grading vector, and the text box shows the
        // slider to two decimals, e.g. 0.256 shows as 0.26.
        if (colorGrading.gamma.value.x != globalSettings.gamma)
        {
            gammaInput.text = gammaSlider.value.ToString("0.00");
            colorGrading.gamma.value = new Vector4(globalSettings.gamma, globalSettings.gamma, globalSettings.gamma, globalSettings.gamma);
        }

        // Each effect's active flag is assigned only when it differs from the stored setting.
        if (ambientOcclusion.active != globalSettings.ambientOcclusion)
        {
            ambientOcclusion.active = globalSettings.ambientOcclusion;
        }
        if (bloom.active != globalSettings.lightEffects)
        {
            bloom.active = globalSettings.lightEffects;
        }
        if (vignette.active != globalSettings.vignette)
        {
            vignette.active = globalSettings.vignette;
        }
    }

    void SetupDropdowns()
    {
        // Any options set in the editor are replaced by the FPS labels and the resolutions the
        // screen reports.
        fpsDropdown.ClearOptions();
        fpsDropdown.AddOptions(fpsOptionsLabels);
        availableResolutions = GenerateResolutions();
        resolutionDropdown.ClearOptions();
        resolutionDropdown.AddOptions(availableResolutions);
    }

    public void GetSettings()
    {
        // Loads the per-save Settings; the widgets below are then set with the WithoutNotify calls
        // so their change handlers, and through them PingSettingsChange, do not run while loading.
        settings = Settings.LoadSettings();
        // Clamping must happen before the values reach the sliders and dropdowns, and before
        // PingGibsText indexes its array with the gibs level.
        GetSafeSettings();

        controllerModeToggle.SetIsOnWithoutNotify(globalSettings.controllerMode);
        vSyncToggle.SetIsOnWithoutNotify(globalSettings.vSync);
        gunBobToggle.SetIsOnWithoutNotify(globalSettings.gunBob);
        gunSwayToggle.SetIsOnWithoutNotify(globalSettings.gunSway);
        doNothingToggle.SetIsOnWithoutNotify(globalSettings.doNothingToggle);        
        tutorialsToggle.SetIsOnWithoutNotify(globalSettings.tutorials);
        legsVisibleToggle.SetIsOnWithoutNotify(globalSettings.legsVisible);
        pistolStartToggle.SetIsOnWithoutNotify(globalSettings.pistolStart);
        weaponTutorialsToggle.SetIsOnWithoutNotify(globalSettings.weaponTutorials);
        invertYToggle.SetIsOnWithoutNotify(globalSettings.invertY);
        frameRateToggle.SetIsOnWithoutNotify(globalSettings.displayFrameRate);        
        autoSwapToggle.SetIsOnWithoutNotify(globalSettings.autoSwap);
        lightEffectsToggle.SetIsOnWithoutNotify(globalSettings.lightEffects);
        vignetteToggle.SetIsOnWithoutNotify(globalSettings.vignette);
        ambientOcclusionToggle.SetIsOnWithoutNotify(globalSettings.ambientOcclusion);
        gibsSlider.SetValueWithoutNotify(globalSettings.gibsInteractivityLevel);
        mouseSensSlider.SetValueWithoutNotify(globalSettings.mouseSens);
        oneLinersToggle.SetIsOnWithoutNotify(globalSettings.oneliners);
        gammaSlider.SetValueWithoutNotify(globalSettings.gamma);
        fovSlider.SetValueWithoutNotify(globalSettings.fov);
        masterVolumeSlider.SetValueWithoutNotify(globalSettings.masterVolume);
        musicVolumeSlider.SetValueWithoutNotify(globalSettings.musicVolume);
        sfxVolumeSlider.SetValueWithoutNotify(globalSettings.sfxVolume);


        // Maps the stored FPS to a dropdown index, e.g. 90 gives 3, 999 gives the last index, and
        // an unlisted value such as 100 falls back to 4.
        fpsDropdown.SetValueWithoutNotify(FindFPSOptionInDropDown(globalSettings.targetFPS));
        // The key uses the same width x height form as GenerateResolutions, e.g. 1920x1080; a
        // resolution not in the list selects the last entry.
        resolutionDropdown.SetValueWithoutNotify(FindResolutionOptionInDropdown(globalSettings.resolutionWidth.ToString()+"x"+globalSettings.resolutionHeight.ToString()));
        fullScreenDropdown.SetValueWithoutNotify(globalSettings.fullscreenMode);
        gammaInput.SetTextWithoutNotify(globalSettings.gamma.ToString("0.00"));
        // Labels are refreshed here by hand because the WithoutNotify calls above skip the
        // handlers that would update them.
        PingFOVText();
        PingMouseSensText();
        PingGibsText();
        PingMouseSensText();
    }

    public void PingSettingsChange() //We're passing basically the UI bullshit of what is set here into the global settings
    {
        // Runs first because it copies vignette, light effects, ambient occlusion and gamma into
        // globalSettings, which this method does not copy itself.
        ApplyPostProcessingSettings();
        globalSettings.controllerMode = controllerModeToggle.isOn;
        globalSettings.autoSwap = autoSwapToggle.isOn;
        globalSettings.gunBob = gunBobToggle.isOn;
        globalSettings.gunSway = gunSwayToggle.isOn;
        globalSettings.doNothingToggle = doNothingToggle.isOn;
        globalSettings.tutorials = tutorialsToggle.isOn;
        globalSettings.legsVisible = legsVisibleToggle.isOn;
        globalSettings.pistolStart = pistolStartToggle.isOn;
        globalSettings.weaponTutorials = weaponTutorialsToggle.isOn;
        globalSettings.invertY = invertYToggle.isOn;
        globalSettings.displayFrameRate = frameRateToggle.isOn;
        globalSettings.oneliners = oneLinersToggle.isOn;
        globalSettings.mouseSens = mouseSensSlider.value;
        globalSettings.gibsInteractivityLevel = (int) gibsSlider.value;
        globalSettings.vSync = vSyncToggle.isOn;

        // The previous fullscreen mode, FPS and resolution are kept so the screen and frame rate
        // calls below run only when these values change.
        int currentFSmode = globalSettings.fullscreenMode;
        globalSettings.fullscreenMode = fullScreenDropdown.value;
        int currentFPS = globalSettings.targetFPS;
        globalSettings.targetFPS = fpsOptions[fpsDropdown.value];
        globalSettings.fov = fovSlider.value;

        string currentResolution = globalSettings.resolutionWidth.ToString() + "x" + globalSettings.resolutionHeight.ToString();
        // The selected label is split on 'x', e.g. "2560x1440" gives width 2560 and height 1440.
        globalSettings.resolutionWidth = int.Parse(resolutionDropdown.options[resolutionDropdown.value].text.Split('x')[0]);
        globalSettings.resolutionHeight = int.Parse(resolutionDropdown.options[resolutionDropdown.value].text.Split('x')[1]);
        if (currentResolution != globalSettings.resolutionWidth.ToString() + "x" + globalSettings.resolutionHeight.ToString() || currentFSmode != globalSettings.fullscreenMode)
        {
            ApplyResolutionSettings();
        }
        // Outside the Menu scene, the main camera's field of view follows the slider at once.
        if (GameManager.GetCurrentSceneName() != "Menu")
        {
            Camera.main.fieldOfView = globalSettings.fov;
        }
        if (QualitySettings.vSyncCount != (globalSettings.vSync ? 1 : 0))
        {
            QualitySettings.vSyncCount = globalSettings.vSync ? 1 : 0;
        }
        if (currentFPS != globalSettings.targetFPS)
        {
            Application.targetFrameRate = globalSettings.targetFPS;
        }
        // The legs are refreshed only when a player exists in the scene.
        if (PlayerReferences.instance != null)
        {
            PlayerReferences.instance.movement.PingLegsVisible();
        }
        // Volumes and the gibs label are refreshed on every settings change, not only when their
        // own controls move.
        ApplyAudio();
        PingGibsText();
    }

    /// <summary>
    /// Copies the three volume sliders into globalSettings, updates their labels and sets the
    /// matching FMOD VCAs, one found by path and two by GUID.
    /// </summary>
    public void ApplyAudio()
    {
        globalSettings.masterVolume = masterVolumeSlider.value;
        globalSettings.musicVolume = musicVolumeSlider.value;
        globalSettings.sfxVolume = sfxVolumeSlider.value;
        // Slider values are 0 to 1 fractions shown as percentages with at least two digits, e.g.
        // 0.5 reads "50" and 0.05 reads "05".
        masterVolumeLabel.text = "Master Volume: " + (masterVolumeSlider.value * 100).ToString("00") + " - 100";
        musicVolumeLabel.text = "Music Volume: " + (musicVolumeSlider.value * 100).ToString("00") + " - 100";
        sfxVolumeLabel.text = "SFX Volume: " + (sfxVolumeSlider.value * 100).ToString("00") + " - 100";
        RuntimeManager.GetVCA("vca:/Master VCA").setVolume(globalSettings.masterVolume);
        RuntimeManager.GetVCA("{6fdf02ad-958a-4abd-ab42-8c5d99b79de2}").setVolume(globalSettings.musicVolume);
        RuntimeManager.GetVCA("{145e5a5a-86c2-4e6c-b789-1db8b5349949}").setVolume(globalSettings.sfxVolume);
    }

    public void PingFOVText()
    {
        // 179 is the same upper bound GetSafeSettings enforces; the extra text appears only at
        // exactly that value.
        fovLabel.text = "Field Of View: " + fovSlider.value.ToString() + " - 179 " + (fovSlider.value != 179 ? "" : "Okay, we're cutting you off here");
    }

    public void PingGibsText()
    {
        // The index is level minus one, so level 1 shows the first description.
        gibsInteractivityLabel.text = gibsInteractivityDescriptions[globalSettings.gibsInteractivityLevel - 1];
    }

    public void PingMouseSensText()
    {
        // The value is rounded to at least two digits and shown beside the slider maximum, e.g.
        // 7.6 with a maximum of 100 reads "08-100".
        mouseSensLabel.text = "Look Sensitivity: " + mouseSensSlider.value.ToString("00") + "-" + mouseSensSlider.maxValue.ToString();
    }

    public void ApplyResolutionSettings()
    {
        // When GameManager.IsSafe is false, both resolution and mode are applied; otherwise only
        // the fullscreen mode changes and the resolution is left as it is.
        if (!GameManager.IsSafe)
        {
            // The stored int is cast straight to FullScreenMode, whose four values are 0 to 3;
            // GetSafeSettings resets anything outside that range to 0.
            Screen.SetResolution(globalSettings.resolutionWidth, globalSettings.resolutionHeight, (FullScreenMode)globalSettings.fullscreenMode);
        }
        else
        {
             if ((int)Screen.fullScreenMode != globalSettings.fullscreenMode)
             {
                Screen.fullScreenMode = (FullScreenMode)globalSettings.fullscreenMode;
             }
        }
    }

    public void SaveSettings()
    {
        // Writes the global file and the per-save file; no other method here calls this, so
        // changes persist only when a caller invokes it.
        GlobalSettings.SaveSettings(globalSettings);
        Settings.SaveSettings(settings);
    }

    /// <summary>
    /// Screen.resolutions can list one size at several refresh rates; the Contains check keeps the
    /// first of each width x height string, in the order Unity reports them.
    /// </summary>
    private List<string> GenerateResolutions() //Only generates supported resolutions
    {
        List<string> retVal = new();
        for (int i = 0; i < Screen.resolutions.Length; i++)
        {
            if (!retVal.Contains(Screen.resolutions[i].width.ToString() + "x" + Screen.resolutions[i].height.ToString()))
            {
                retVal.Add(Screen.resolutions[i].width.ToString() + "x" + Screen.resolutions[i].height.ToString());
            }
        }
        return retVal;
    }

    private int FindResolutionOptionInDropdown(string targetResolution)
    {
        // Starts at the last index so an unmatched resolution selects the final option; if one
        // text appeared twice, the later index would be returned.
        int index = resolutionDropdown.options.Count - 1;
        for (int i = 0; i < resolutionDropdown.options.Count; i++)
        {
            if (resolutionDropdown.options[i].text == targetResolution)
            {
                index = i;
            }
        }
        return index;
    }

    private int FindFPSOptionInDropDown(int targetFPS)
    {
        // 999 is the value paired with the Uncapped label in fpsOptions.
        if (targetFPS == 999)
        {
            return fpsDropdown.options.Count - 1;
        }
        for (int i = 0; i < fpsDropdown.options.Count - 1; i++)
        {
            // The label is parsed as a number once the prefix is removed. The last label,
            // "Uncapped", has no prefix, so the loop stops before it and the 999 check above
            // handles it.
            if (int.Parse(fpsDropdown.options[i].text.Replace(fpsLabelString, "")) == targetFPS)
            {
                return i;
            }
        }
        return 4; //Corresponds to 144
    }

    /// <summary>
    /// Pulls loaded values into the ranges that widgets and arrays accept; it must run after
    /// globalSettings is loaded and uses the sliders' own min and max values.
    /// </summary>
    private void GetSafeSettings()
    {
        // Modes outside 0 to 3 are reset to 0 rather than clamped.
        if (globalSettings.fullscreenMode > 3 || globalSettings.fullscreenMode < 0)
        {
            globalSettings.fullscreenMode = 0;
        }
        // Out-of-range gibs levels become 3, e.g. both 0 and 7 become 3.
        if (globalSettings.gibsInteractivityLevel < 1 || globalSettings.gibsInteractivityLevel > 3)
        {
            globalSettings.gibsInteractivityLevel = 3;
        }
        // Gamma outside the slider range is reset to 0, not clamped to the nearest bound.
        if (globalSettings.gamma < gammaSlider.minValue || globalSettings.gamma > gammaSlider.maxValue)
        {
            globalSettings.gamma = 0;
        }
        // Sensitivity is clamped to the nearest slider bound, e.g. a value above the maximum
        // becomes the maximum.
        if (globalSettings.mouseSens < mouseSensSlider.minValue)
        {
            globalSettings.mouseSens = mouseSensSlider.minValue;
        }
        else if(globalSettings.mouseSens > mouseSensSlider.maxValue)
        {
            globalSettings.mouseSens = mouseSensSlider.maxValue;
        }
        // FOV is clamped to 10 to 179, the same upper bound PingFOVText checks.
        if (globalSettings.fov < 10)
        {
            globalSettings.fov = 10;
        }
        else if (globalSettings.fov > 179)
        {
            globalSettings.fov = 179;
        }
    }

    public void SetGammaViaText()
    {
        // float.Parse uses the current culture and throws on non-numeric text; the slider clamps a
        // parsed value to its range before PingSettingsChange copies it into gamma.
        gammaSlider.value = float.Parse(gammaInput.text);
        PingSettingsChange();
    }
}
