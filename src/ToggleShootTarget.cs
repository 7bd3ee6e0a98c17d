/*
 * Cycles a target through a list of states, one step per shot, wrapping after the last. Setting
 * currentState applies that state's materials, invokes its event, plays its sound and saves the
 * index to slot 0. Start restores the saved index one frame in by writing the backing field
 * directly, so only the materials are reapplied; no event or sound fires on load.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(GenericSerializationClass))]
public class ToggleShootTarget : MonoBehaviour, IShootable
{
    private int _currentState;
    public int currentState
    {
        get { return _currentState; }
        set {
            // For example, with 3 states, 3 wraps to 0 and -1 wraps to 2.
            if (value == states.Length)
                value = 0;
            else if (value < 0)
                value = states.Length - 1;

            _currentState = value;
            if (rend)
                rend.materials = states[currentState].shotMaterials;
            states[currentState].shotEvent?.Invoke();
            FMODUnity.RuntimeManager.PlayOneShot(states[currentState].sound);
            generic.genericAttributes.specialSerialization[0] = currentState;
        }
    }

    [System.Serializable]
    public class ToggleState
    {
        public UnityEvent shotEvent;
        public Material[] shotMaterials;
        [FMODUnity.EventRef]
        public string sound;
    }

    public ToggleState[] states;

    //Referneces
    private Renderer rend;
    private GenericSerializationClass generic;

    IEnumerator Start()
    {
        rend = GetComponentInChildren<Renderer>();
        generic = GetComponent<GenericSerializationClass>();

        yield return new WaitForEndOfFrame();
        _currentState = generic.genericAttributes.specialSerialization[0];
        if(rend)
        {
            rend.materials = states[currentState].shotMaterials;
        }        
    }

    public void Shot(int damage, Vector3 fromPosition, Transform transform)
    {
        currentState++;
    }
}
