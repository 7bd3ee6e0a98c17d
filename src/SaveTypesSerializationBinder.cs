using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Lets BinaryFormatter make only the types the game's save files hold: the save classes, the
/// plain types, arrays and lists in them, and Vector3 for Vector3Surrogate. Any other type in a
/// file throws SerializationException, as a corrupt file does.
/// </summary>
public sealed class SaveTypesSerializationBinder : SerializationBinder
{
    static readonly Dictionary<string, Type> saveTypes = new Type[]
    {
        typeof(int), typeof(float), typeof(bool), typeof(string), typeof(int[]), typeof(string[]), typeof(List<int>), typeof(List<string>),
        typeof(Vector3), typeof(DifficultyManager.DifficultyLevel), typeof(EnemyPathFinding.Status),
        typeof(LevelSaveInformation), typeof(List<LevelSaveInformation>), typeof(SlotSaveData.ScenesForSaves),
        typeof(PlayerSerialization), typeof(TransformSerializationClass), typeof(List<TransformSerializationClass>),
        typeof(EnemySerialized), typeof(List<EnemySerialized>), typeof(GenericsSerialized), typeof(List<GenericsSerialized>),
        typeof(WeaponClass), typeof(WeaponClass[]), typeof(AmmoTypes), typeof(List<AmmoTypes>)
    }.ToDictionary(t => TypeName(t.FullName));

    public override Type BindToType(string assemblyName, string typeName)
    {
        Type type;
        if (saveTypes.TryGetValue(TypeName(typeName), out type))
        {
            return type;
        }
        throw new SerializationException("Unexpected type in save file: " + typeName);
    }

    /// <summary>
    /// The type's name without the assemblies of its generic arguments, which the file names as
    /// the runtime that wrote it did (mscorlib for System.Int32, for instance).
    /// </summary>
    static string TypeName(string fullName)
    {
        return Regex.Replace(fullName, @", [^\[\]]*", "");
    }
}
