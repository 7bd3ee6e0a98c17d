/*
 * Save record for one object: each component owns a GenericsSerialized holding its transform,
 * enabled state, instance ID, material names and integer and string slots. Other components fill
 * those slots through SerializeDelegate and read them back through DeserializeDelegate. Awake
 * gives the object an ID, records its transform unless a quick save is loading, and registers
 * material saving. At end of frame it adds itself to SlotSaveData if it is not already listed. On
 * load, CheckIfWeShouldExist destroys objects whose ID is not in the saved list, and Deserialize
 * restores materials, then the transform, then the delegate state.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GenericSerializationClass: MonoBehaviour
{
    public GenericsSerialized genericAttributes;
    public serialized DeserializeDelegate;
    public Serialize SerializeDelegate;
    public delegate void Serialize();
    public delegate void serialized();
    public bool local = false;
    /// <summary>
    /// Starts true and is cleared only when CheckIfWeShouldExist finds this ID in the saved list;
    /// OnDestroy reads it.
    /// </summary>
    private bool shouldDestroySelf = true;
    private bool _hasSerializableMaterial;
    private bool checkedIfWeShouldSerializeMaterials;
    private Renderer _rend;

    /// <summary>
    /// The material test runs only while the checked flag is false; RefreshMaterial clears the flag
    /// to force a new test.
    /// </summary>
    private bool hasSerializableMaterial
    {
        get
        {
            if (!checkedIfWeShouldSerializeMaterials && rend && rend.sharedMaterials != null)
            {
                _hasSerializableMaterial = MaterialSaveScheduler.TestForMaterial(MaterialSaveScheduler.GetMaterialStringArray(rend.sharedMaterials));
                checkedIfWeShouldSerializeMaterials = true;
            }

            return _hasSerializableMaterial;
        }
    }
    /// <summary>
    /// The renderer is looked up only until the first material check; after that, a missing
    /// renderer stays null.
    /// </summary>
    private Renderer rend
    {
        get
        {
            if (!_rend && !checkedIfWeShouldSerializeMaterials)
            {
                TryGetComponent(out _rend);
            }
            return _rend;
        }
    }

    public void Awake()
    {
        genericAttributes.t.local = local;
        ForceInstanceID();
        // While a quick save loads, no transform record is created from the scene's current
        // transform.
        if (!GameManager.LoadingQuickSave)
        {
            GetTransform();
        }
        StartCoroutine(TestIfWeExist());
        RefreshMaterial();

    }

    void OnEnable()
    {
        genericAttributes.enabled = true;
    }

    private void OnDisable()
    {
        genericAttributes.enabled = false;
    }

    IEnumerator TestIfWeExist()
    {
        // Runs once the rest of the frame is done, so objects registered during that frame are
        // already in generics when the check runs.
        yield return new WaitForEndOfFrame();
        if (!SlotSaveData.generics.ToList().Contains(this))
        {
            // Objects with no asset id are not registered. Any other object gets an ID from the
            // count of needed extra objects, for example "CreatedObject: 3" when three are already
            // listed.
            if (genericAttributes.idForAssetSerialization == "") yield break;
            genericAttributes.ourInstanceID = "CreatedObject: " + SlotSaveData.neededExtraObjects.Count.ToString();
            SlotSaveData.AddNeededAsset(genericAttributes.idForAssetSerialization);
            SlotSaveData.AddGeneric(this);
        }

    }

    public void CheckIfWeShouldExist()
    {
        // The saved enabled state is applied before the existence check.
        if (genericAttributes.enabled != gameObject.activeInHierarchy)
            gameObject.SetActive(genericAttributes.enabled);
        shouldDestroySelf = true;
        foreach (GenericsSerialized g in SlotSaveData.genericsS)
        {
            // An empty ID never matches, so an object with an empty ID is destroyed.
            if (g.ourInstanceID == genericAttributes.ourInstanceID && genericAttributes.ourInstanceID != "")
            {
                shouldDestroySelf = false;
            }
        }

        if (shouldDestroySelf)
        {
            DestroyImmediate(gameObject);
        }
        // This try block also runs after the DestroyImmediate above, when gameObject can no longer
        // be read.
        try
        {
            if(gameObject.activeInHierarchy)
                StartCoroutine(TestIfWeExist());
        }
        catch
        {

        }
    }

    public void SerializeMaterials()
    {

        // Stores the renderer's shared materials as strings; it runs through SerializeDelegate.
        genericAttributes.matList = MaterialSaveScheduler.GetMaterialStringArray(rend.sharedMaterials);
    }

    public void GetTransform()
    {
        // A transform record is created only when none exists, so a record read from a save is
        // kept.
        if(genericAttributes.t == null)
            genericAttributes.t = new TransformSerializationClass(transform);
    }

    public void ForceInstanceID()
    {
        // Built only when no ID is set, from the sibling index, the name, the parent's sibling
        // index and the grandparent's sibling index and name, passed through Md5Sum; the same
        // place in the same hierarchy gives the same ID each run.
        if (genericAttributes.ourInstanceID == "")
            genericAttributes.ourInstanceID = (transform.GetSiblingIndex().ToString() + name + ((transform.parent != null) ? transform.parent.GetSiblingIndex().ToString() : "") + ((transform.parent != null && transform.parent.parent != null) ? (transform.parent.parent.GetSiblingIndex().ToString() + transform.parent.parent.name) : "")).Md5Sum();
    }

    void OnDestroy()
    {
        if (hasSerializableMaterial)
        {
            SerializeDelegate -= SerializeMaterials;

        }

        // Removal happens only after CheckIfWeShouldExist found this ID; objects never checked
        // keep the default true and skip it.
        if (!shouldDestroySelf)
            SlotSaveData.RemoveFromGenericList(this);
    }

    public void Deserialize()
    {
        if (hasSerializableMaterial)
        {
            // Materials are replaced only when the saved list differs from the current one.
            if (MaterialSaveScheduler.GetSerializableMaterialList(rend.sharedMaterials) != genericAttributes.matList)
                rend.materials = MaterialSaveScheduler.ApplySerializedMaterials(rend.materials, genericAttributes.matList);
        }

        // Without a transform record, neither the transform nor the delegate state is restored.
        if (genericAttributes.t != null)
        {
            genericAttributes.t.UpdateTransform(transform);
            if (DeserializeDelegate != null)
            {
                DeserializeDelegate();
            }
        }
    }

    public void RefreshMaterial()
    {
        // An object without a renderer never registers material saving.
        if (!rend)
            return;
        checkedIfWeShouldSerializeMaterials = false;
        if (hasSerializableMaterial)
        {
            // During a quick-save load, the matList read from the save is left in place instead of
            // being taken from the scene.
            if (!GameManager.LoadingQuickSave)
            {
                if (MaterialSaveScheduler.materialLibrary == null)
                {
                    Debug.LogError("Hey, Material Library is null? Called from " + gameObject.name);

                }
                else
                    genericAttributes.matList = MaterialSaveScheduler.GetMaterialStringArray(rend.sharedMaterials);
            }
            // From here on, material names are captured again each time SerializeDelegate runs.
            SerializeDelegate += SerializeMaterials;
        }
    }
}

[System.Serializable]
public class GenericsSerialized
{

    /// <summary>
    /// Starts with one zero entry, so index 0 can be read and written without adding one; the
    /// ambient and interact serializers both use slot 0.
    /// </summary>
    public List<int> specialSerialization = new List<int>{0};
    public List<string> specialSerializationStrings = new List<string>();
    [HideInInspector]
    public TransformSerializationClass t;
    [HideInInspector]
    public string ourInstanceID = "";
    public bool enabled;
    public string idForAssetSerialization;
    [ReadOnly]
    public float savedDelayEventTime;
    public string[] matList;



    /// <summary>
    /// Updates the existing transform record from another transform, so t must already be set.
    /// </summary>
    public void ReserializeT(Transform tNew)
    {
        t.UpdateProperties(tNew);
    }
}
