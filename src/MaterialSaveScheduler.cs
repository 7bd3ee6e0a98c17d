/*
 * Converts material arrays to arrays of names for saving and back again, using a name-keyed
 * library loaded through Addressables under the key "MaterialLibrary". GetMaterialLibrary starts
 * the load, and until its callback has stored the asset, materialLibrary stays null. A null slot,
 * or a material missing from the library, is recorded as the "Non Serializable" sentinel, so name
 * arrays always line up index by index with the material arrays.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

public static class MaterialSaveScheduler
{
    static SerializableMaterialDictionarySO materialDictionarySO;

    public static Dictionary<string, Material> _materialLibrary = null;
    public static void GetMaterialLibrary()
    {
        Addressables.LoadAssetAsync<SerializableMaterialDictionarySO>("MaterialLibrary").Completed +=
            MaterialLibrary_Completed;
    }
    public static Dictionary<string, Material> materialLibrary
    {
        get
        {
            // The dictionary is built once, on the first access after the asset has loaded;
            // Dictionary.Add throws if two library materials share a name.
            if (_materialLibrary == null && materialDictionarySO)
            {
                Dictionary<string, Material> lib = new Dictionary<string, Material>();

                for(int i = 0; i < materialDictionarySO.library.Length; i ++)
                {
                    lib.Add(materialDictionarySO.library[i].name, materialDictionarySO.library[i]);
                }

                _materialLibrary = lib;
            }

            return _materialLibrary;
        }
    }

    public static string[] GetMaterialStringArray (Material mat)
    {
        return new string[1] { mat.name };
    }
    public static string[] GetMaterialStringArray(Material[] mats)
    {
        string[] toReturn = new string[mats.Length];
        for(int i = 0; i < mats.Length; i++)
        {
            if(mats[i] == null)
            {
                // Null slots keep their index with the sentinel, so a later
                // ApplySerializedMaterials call still pairs names with the right slot.
                toReturn[i] = "Non Serializable";
                continue;
            }

            toReturn[i] = mats[i].name;
        }
        return toReturn;
    }

    public static bool TestForMaterial(string mat)
    {
        return TestForMaterial(new string[] { mat });
    }
    /// <summary>
    /// Returns true if at least one name is a library key; false when the library has not loaded
    /// yet or the array is empty.
    /// </summary>
    public static bool TestForMaterial (string[] mats)
    {
        bool anyTrue = false;
        for(int i = 0; i < mats.Length; i ++)
        {
            if (materialLibrary == null)
            {
                return false;
            }
            if(materialLibrary.ContainsKey(mats[i]))
            {
                anyTrue = true;
            }
        }

        return anyTrue;
    }

    public static Material[] ApplySerializedMaterials(Material[] mats, string[] desiredMats)
    {
        Material[] appliedMats = new Material[mats.Length];

        for (int i = 0; i < mats.Length; i++)
        {
            // When the arrays differ in length every slot is skipped, so the result is an all-null
            // array the size of mats.
            if (mats.Length != desiredMats.Length)
            {
                Debug.Log(mats.Length + ", " + desiredMats.Length);
                continue;
            }
            if (mats[i] == null)
            {
                continue;
            }
            // The sentinel means no saved choice, so the object's current material stays.
            if(desiredMats[i] == "Non Serializable")
            {
                if(mats[i])
                {
                    appliedMats[i] = mats[i];
                }
                continue;
            }

            // Unity appends " (Instance)" to instanced material names, so both sides drop it
            // before comparing. Example: "Rock (Instance)" against "Rock" counts as equal and
            // keeps the current material. A differing name is looked up in the library, and if it
            // is missing, that slot stays null.
            if (mats[i].name.Replace(" (Instance)", "") != desiredMats[i].Replace(" (Instance)", ""))
            {
                if (materialLibrary.ContainsKey(desiredMats[i]))
                {
                    appliedMats[i] = materialLibrary[desiredMats[i]];
                }
                else
                {
                    Debug.LogWarning("Looked for " + mats[i].name + " because of " + desiredMats[i] + " but I couldn't find it :(");
                }

                continue;
            }
            else
            {
                appliedMats[i] = mats[i];
                continue;
            }
        }

        return appliedMats;
    }

    public static string[] GetSerializableMaterialList(Material[] matsOnObject)
    {
        string[] serializableMats = new string[matsOnObject.Length];
        for (int i = 0; i < matsOnObject.Length; i++)
        {
            if (serializableMats.Length == matsOnObject.Length)
            {
                if (matsOnObject[i] == null)
                {
                    serializableMats[i] = "Non Serializable";
                    continue;
                }

                // Names are matched exactly, so a name the library does not hold as a key is saved
                // as the sentinel.
                if (materialLibrary.ContainsKey(matsOnObject[i].name))
                {
                    serializableMats[i] = matsOnObject[i].name;
                }
                else
                {
                    serializableMats[i] = "Non Serializable";
                }
            }
        }

        return serializableMats;
    }

    /// <summary>
    /// Only stores the loaded asset; the dictionary itself is built on the next access to
    /// materialLibrary.
    /// </summary>
    static void MaterialLibrary_Completed(AsyncOperationHandle<SerializableMaterialDictionarySO> result)
    {
        materialDictionarySO = result.Result;
    }
}
