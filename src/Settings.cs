/*
 * Per-save options object stored as JSON in Game Options.visc inside the loaded save's folder.
 * Loading returns a default object when the file is missing or fails to parse, and saving
 * overwrites the file, the same pattern GlobalSettings uses.
 */
using System.IO;
using UnityEngine;

[System.Serializable]
public class Settings
{
    /// <summary>
    /// Resolved on each access, so it points at whichever save folder is loaded at that moment.
    /// </summary>
    static string path { get { return GameManager.appPath + "/" + GameManager.loadedFileName + "/Game Options.visc"; } }
    public static Settings LoadSettings()
    {
        if (!File.Exists(path))
        {
            return new Settings();
        }
        string data = File.ReadAllText(path);
        var retVal = new Settings();
        try
        {
            JsonUtility.FromJsonOverwrite(data, retVal);
        }
        catch(System.Exception e)
        {
            Debug.Log("Settings Parse Failed: " + e.Message);
            retVal = new Settings(); //If we fail the JSON Parse
        }
        return retVal;
    }

    public static void SaveSettings(Settings toSave)
    {
        if (!File.Exists(path))
        {
            File.Create(path).Close();
        }
        string data = JsonUtility.ToJson(toSave);
        File.WriteAllText(path, data);
    }
}
