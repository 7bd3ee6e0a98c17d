/*
 * Drives a crusher that holds either a health or an ammo pickup as a child and switches its
 * materials and its closed height by whether that item has been taken. MatCheck runs every frame
 * and after each change. Trigger closes on the item through the Door component only when the item
 * is present. TurnOnPickup resets it and shows the item again after 2.25 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;
public class L7Crushers : MonoBehaviour
{
    public Transform pickup;
    public Material[] matSetOn;
    public Material[] matSetOff;
    public StudioEventEmitter eventEmitter;
    public bool triggered { get; set; }
    public float noItemHeight = 22.42419f;
    public float secondHeight = 24.6f;
    HealthPickup healthPickup;
    AmmoPickup ammoPickup;
    bool isGone
    {
        // The ammo pickup is read only when no health pickup was found.
        get
        {
            if (!healthPickup)
            {
                return ammoPickup.waitingForRespawn;
            }
            else
            {
                return healthPickup.waitingForRespawn;
            }
        }
    }
    Renderer rend;
    Door door;
    public float crushSpeed = 5f;
    IEnumerator Start()
    {
        rend = GetComponent<Renderer>();
        door = GetComponent<Door>();
        pickup.TryGetComponent(out ammoPickup);
        pickup.TryGetComponent(out healthPickup);
        // Parenting the pickup to the crusher makes it move along with the door.
        pickup.parent = transform;
        // The first MatCheck waits until the end of the first frame.
        yield return new WaitForEndOfFrame();
        MatCheck();

    }
    private void Update()
    {
        MatCheck();

    }
    public void Trigger()
    {

        MatCheck();
        // Triggering is ignored while the item is taken, hidden, or already being crushed.
        if (isGone || triggered || !pickup.gameObject.activeInHierarchy)
        {

            return;
        }
        door.ToggleOpen(true);
        eventEmitter.Play();
        triggered = true;
    }
    public void FirstLower()
    {
        door.slideSpeed = 1;
        door.ToggleOpen(false);

    }
    void TurnOnPickupActual()
    {
        pickup.gameObject.SetActive(true);
    }
    public void TurnOnPickup()
    {


        Invoke("TurnOnPickupActual", 2.25f);
        door.ChangeClosedYPosition(secondHeight);
        door.SetSpeed(1);
        door.open = true;
        door.ToggleOpen(false);
        triggered = false;
        if (pickup.TryGetComponent(out HealthPickup healthPickup))
        {
            healthPickup.Respawn();
        }

        MatCheck();
    }
    public void MatCheck()
    {
        // Off materials are shown when the item is taken or inactive. An active item is hidden
        // once taken, and the closed height falls back to noItemHeight.
        rend.materials = isGone | !pickup.gameObject.activeInHierarchy ? matSetOff : matSetOn;
        if (pickup.gameObject.activeInHierarchy)
        {
            pickup.gameObject.SetActive(!isGone);
            door.ChangeClosedYPosition((isGone ? noItemHeight : secondHeight));
        }
    }
}
