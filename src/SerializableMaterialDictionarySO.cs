using UnityEngine;

/// <summary>
/// Indexed list of materials, so a material can be saved as its position in the array.
/// </summary>
[CreateAssetMenu(fileName = "Material Library", menuName = "Viscerafest/Create Serialized Material Library", order = 1)]
public class SerializableMaterialDictionarySO : ScriptableObject
{
    public Material[] library;
}
