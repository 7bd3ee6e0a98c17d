/*
 * Each time it is enabled, the button becomes interactable only if the folder for its save slot
 * exists under appPath and the loaded file name, such as "Save 2" for slot 2.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class DisableIfSaveIsNotSaved : MonoBehaviour
{
    public int slot;

    private Button button;

    private void OnEnable()
    {
        if (!button)
            button = GetComponent<Button>();
        button.interactable = Directory.Exists(GameManager.appPath + "/" + GameManager.loadedFileName + "//Save " + slot.ToString());
    }
}
