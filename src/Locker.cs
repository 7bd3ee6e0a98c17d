/*
 * A locker door that eases toward an open or closed rotation every frame. Its open state is kept
 * in GenericSerializationClass specialSerialization[0], where 1 means open. Start restores a saved
 * open door without sound. Opening tells the child LockerDisable to switch back on the pickups
 * inside.
 */
using FMODUnity;
using UnityEngine;

public class Locker : MonoBehaviour
{
    public Transform doorTransform;
    public Vector3 closedEuler;
    public Vector3 openEuler;
    public Collider doorCollider;

    [EventRef]
    public string openEvent;
    [EventRef]
    public string closeEvent;

    Vector3 targetEuler;
    bool open;
    private LockerDisable lockerDisable;
    private GenericSerializationClass generic;
    private void OnEnable()
    {
        // Taken in OnEnable so it is set before Start reads the saved state.
        generic = GetComponent<GenericSerializationClass>();
    }

    void Start()
    {
        lockerDisable = GetComponentInChildren<LockerDisable>();
        targetEuler = closedEuler;
        if (generic.genericAttributes.specialSerialization[0] == 1)
        {
            ToggleDoor(true, false);
        }
    }

    void Update()
    {
        // Moves a fixed fraction of the remaining angle each frame; at 60 fps that is 10/60, about
        // a sixth, so the swing slows as it arrives.
        doorTransform.localRotation = Quaternion.Lerp(doorTransform.localRotation, Quaternion.Euler(targetEuler), 10 * Time.deltaTime);
    }

    public void TurnDoorColliderOn()
    {
        doorCollider.enabled = true;
    }

    public void ToggleDoor(bool _open, bool playSound)
    {
        open = _open;

        if(doorCollider)
        {
            doorCollider.enabled = false;
            // The collider is off for half a second while the door swings, then this Invoke turns
            // it back on.
            Invoke("TurnDoorColliderOn", 0.5f);
        }

        if(lockerDisable && open)
        {
            lockerDisable.SendOpen();
        }

        targetEuler = open ? openEuler : closedEuler;
        if(playSound)
        RuntimeManager.PlayOneShotAttached(open ? openEvent : closeEvent, gameObject);

        // Writes the new state back so a save records it.
        generic.genericAttributes.specialSerialization[0] = open ? 1 : 0;
    }

    public void ToggleDoor()
    {
        // The no-argument overload flips the state and always plays the sound.
        ToggleDoor(!open, true);
    }
}
