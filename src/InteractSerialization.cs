/*
 * Saves whether the InteractScript is enabled into slot 0 of the object's save record and restores
 * it on load; an object that also has a PowerSwitchSerialization is skipped.
 */
using UnityEngine;

public class InteractSerialization: MonoBehaviour
{
    private InteractScript interact;
    private GenericSerializationClass generic;

    private void Awake()
    {
        if (GetComponent<PowerSwitchSerialization>())
            return;
        interact = GetComponent<InteractScript>();
        generic = GetComponent<GenericSerializationClass>();
        generic.SerializeDelegate += Serialize;
        generic.DeserializeDelegate += Deserialize;
    }

    public void Serialize()
    {
        // Stored inverted, with 0 for enabled and 1 for disabled, so the default slot value of 0
        // loads as enabled.
        generic.genericAttributes.specialSerialization[0] = interact.enabled ? 0 : 1;
    }

    public void Deserialize()
    {
        interact.enabled = generic.genericAttributes.specialSerialization[0] != 1;
    }


    private void OnDestroy()
    {
        // Matches the Awake check, so the delegates are removed only where they were added.
        if (GetComponent<PowerSwitchSerialization>())
            return;

        generic.SerializeDelegate -= Serialize;
        generic.DeserializeDelegate -= Deserialize;
    }
}
