using UnityEngine;

/// <summary>
/// List of the materials a save can name; MaterialSaveScheduler looks them up by name.
/// </summary>
[CreateAssetMenu(fileName = "Material Library", menuName = "Viscerafest/Create Serialized Material Library", order = 1)]
public class SerializableMaterialDictionarySO : ScriptableObject
{
    public Material[] library;
}
