/*
 * Asset, creatable from the editor's create menu, holding a list of levels, each with a load name,
 * a real name and a display name.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Level Name List", menuName = "Viscerafest/Level Name List", order = 1)]
public class LevelNamesSO: ScriptableObject
{
    public LevelName[] levelNames;

    [System.Serializable]
    public struct LevelName
    {
        public string loadName;

        public string realName;
        public string displayName;
    }


}
