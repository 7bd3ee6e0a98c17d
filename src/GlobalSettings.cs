/*
 * Machine-wide settings shared by every save, stored as indented JSON in Global Settings.ini
 * directly under GameManager.appPath. LoadSettings returns defaults when the file is missing or
 * fails to parse, and fills only the fields present in the file, so other fields keep their
 * initializers. SaveSettings overwrites the whole file. GeneralSettings keeps the loaded instance
 * in a static field and edits it through the options menu.
 */
using System.IO;
using UnityEngine;

[System.Serializable]
public class GlobalSettings
{
    static string path { get { return GameManager.appPath + "/Global Settings.ini"; } }

    public static GlobalSettings LoadSettings()
    {
        if (!File.Exists(path))
        {
            return new GlobalSettings();
        }
        string data = File.ReadAllText(path);
        var retVal = new GlobalSettings();
        try
        {
            JsonUtility.FromJsonOverwrite(data, retVal);
        }
        catch (System.Exception e)
        {
            Debug.Log("Global Settings Parse Failed: " + e.Message);
            retVal = new GlobalSettings();
        }
        return retVal;
    }

    public static void SaveSettings(GlobalSettings toSave)
    {
        if (!File.Exists(path))
        {
            File.Create(path).Close();
        }
        // The true argument pretty-prints the JSON, unlike the per-save files.
        string data = JsonUtility.ToJson(toSave, true);
        File.WriteAllText(path, data);
    }

    public bool controllerMode;
    public float masterVolume = 1f;
    public float musicVolume = 0.5f;
    public float sfxVolume = 1f;
    public int targetFPS = 144;
    public float gamma;
    public bool lightEffects = true;
    public bool ambientOcclusion = true;
    public bool vSync = false;
    /// <summary>
    /// Defaults to the display's native size, read each time an instance is constructed.
    /// </summary>
    public int resolutionWidth = Display.main.systemWidth;
    public int resolutionHeight = Display.main.systemHeight;
    public int fullscreenMode;
    public bool displayFrameRate = false;
    public bool oneliners = true;
    public float fov = 100;
    public bool vignette = true;
    public bool gunBob = true;
    public bool gunSway = true;
    public bool doNothingToggle;
    public bool autoSwap = true;
    public bool legsVisible = true;
    /// <summary>
    /// Valid levels are 1 to 3, one for each gibs description.
    /// </summary>
    public int gibsInteractivityLevel = 2;
    public bool weaponTutorials = true;
    public bool tutorials = true;
    public bool pistolStart;
    public float mouseSens = 45;
    public bool invertY;
}
