/*
 * Holds a level path that callers set through SetLevelPath.
 */
using UnityEngine;

public class BonusLevelNameLoader : MonoBehaviour
{
    private string levelPath;

    public void SetLevelPath(string path)
    {
        levelPath = path;
    }

    public void LoadLevel()
    {
    }
}
