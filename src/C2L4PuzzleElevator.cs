/*
 * Drives a puzzle elevator between preset local positions and keeps its three rows of buttons, its
 * laser doors and its animator in step with a puzzle phase that can only rise. The phase and
 * targetLevel setters both write into the GenericSerializationClass save array, with the level in
 * slot 0 and the phase in slot 1, so Start restores state just by assigning the saved values back
 * through those setters. Update moves the car each frame and shows the laser doors only while it
 * travels. It also blinks the top buttons in phase 3, and in phases 4 and 5 it moves the phase on
 * by itself, based on the car's position and the animator state. Other objects raise the phase
 * from outside, and buttons call PressElevatorButton to pick a level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(GenericSerializationClass))]
public class C2L4PuzzleElevator : MonoBehaviour
{
    public float speed = 7.5f;
    /// <summary>
    /// Indexed by target level; Update lights the middle buttons for level 0, the bottom ones for
    /// level 1 and the top ones for level 2.
    /// </summary>
    public Vector3[] locations;
    public BoxCollider shootTarget;
    public GameObject[] laserDoors;
    public Animator elevatorAnim;

    [Header("Button Materials")]
    public Material buttonDisabledMaterial;
    public Material buttonEnabledMaterial;
    public Material buttonActiveMaterial;
    [Header("Button Objects")]
    public GameObject[] topButtons;
    public GameObject[] middleButtons;
    public GameObject[] bottomButtons;

    private int _phase = 0;
    public int phase
    {
        get { return _phase; }
        set
        {
            // Lower values are dropped, so a phase restored from a save cannot be rolled back by a
            // later call that sets an earlier phase; an equal value passes and re-applies its
            // button states.
            if (value < phase) return;
            _phase = value;
            generic.genericAttributes.specialSerialization[1] = value;
            // Phase 1 has no case, so it is only saved and leaves the buttons as they were.
            switch (value) {
                case 0:
                    ChangeMaterial(middleButtons, buttonEnabledMaterial);
                    ChangeMaterial(bottomButtons, buttonEnabledMaterial);
                    break;
                case 2:
                    ToggleColliderActive(bottomButtons, false);
                    ToggleColliderActive(middleButtons, false);
                    ToggleColliderActive(topButtons, false);
                    ChangeMaterial(middleButtons, buttonDisabledMaterial);
                    ChangeMaterial(bottomButtons, buttonDisabledMaterial);
                    ChangeMaterial(topButtons, buttonDisabledMaterial);
                    break;
                case 3:
                    ToggleColliderActive(bottomButtons, true);
                    ToggleColliderActive(middleButtons, true);
                    ToggleColliderActive(topButtons, true);
                    ChangeMaterial(middleButtons, buttonEnabledMaterial);
                    ChangeMaterial(bottomButtons, buttonEnabledMaterial);
                    ChangeMaterial(topButtons, buttonEnabledMaterial);
                    break;
                case 4:
                    // Saving is blocked for the pod shooting stage and allowed again when phase 6
                    // is reached.
                    PlayerReferences.instance.playerSaveBeaconSpawn.canSave = false;
                    ToggleColliderActive(bottomButtons, false);
                    ToggleColliderActive(middleButtons, true);
                    ToggleColliderActive(topButtons, true);
                    ChangeMaterial(topButtons, buttonEnabledMaterial);
                    ChangeMaterial(middleButtons, buttonEnabledMaterial);
                    ChangeMaterial(bottomButtons, buttonDisabledMaterial);
                    break;
                case 5:
                    ToggleColliderActive(bottomButtons, true);
                    ToggleColliderActive(middleButtons, true);
                    ToggleColliderActive(topButtons, false);
                    ChangeMaterial(bottomButtons, buttonEnabledMaterial);
                    ChangeMaterial(middleButtons, buttonEnabledMaterial);
                    ChangeMaterial(topButtons, buttonDisabledMaterial);
                    break;
                case 6:
                    ToggleColliderActive(bottomButtons, true);
                    ToggleColliderActive(middleButtons, true);
                    ToggleColliderActive(topButtons, false);
                    ChangeMaterial(bottomButtons, buttonEnabledMaterial);
                    ChangeMaterial(middleButtons, buttonEnabledMaterial);
                    ChangeMaterial(topButtons, buttonDisabledMaterial);
                    ToggleGroupActive(laserDoors, false);
                    PlayerReferences.instance.playerSaveBeaconSpawn.canSave = true;
                    // Starts the Success state at its end, normalized time 1, so a restored phase
                    // 6 shows the finished pose instead of replaying it.
                    elevatorAnim.Play("Success", 0, 1.0f);
                    break;
            }
        }
    }

    private int _targetLevel = 0;
    public int targetLevel
    {
        get { return _targetLevel; }
        set
        {
            _targetLevel = value;
            // locations needs an entry for every level that is set here, or this indexing throws.
            targetLoc = locations[value];
            generic.genericAttributes.specialSerialization[0] = value;
        }
    }
    private Vector3 targetLoc;

    private GenericSerializationClass generic;
    private float buttonMatBuffer = 0.1f;
    private bool buttonMatOn;
    private IEnumerator Start() {
        generic = GetComponent<GenericSerializationClass>();
        // Assigning through the setters applies the saved state and writes the same values
        // straight back into the save array.
        targetLevel = generic.genericAttributes.specialSerialization[0];
        phase = generic.genericAttributes.specialSerialization[1];
        yield return new WaitForEndOfFrame();
    }
    private void Update() {
        #region Elevator Location
        // MoveTowards never overshoots: at speed 7.5 and 60 frames per second the car moves 0.125
        // units a frame and stops exactly on targetLoc, which the equality tests below depend on.
        if (transform.localPosition != targetLoc)
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, targetLoc, speed * Time.deltaTime);

        // laserDoors[1] stands in for the whole group, so this block runs only on the frame where
        // movement starts or stops, and doors and button materials change once per trip rather
        // than every frame.
        if (phase > 0 && laserDoors[1].activeInHierarchy != (transform.localPosition != targetLoc)) {
            ToggleGroupActive(laserDoors, transform.localPosition != targetLoc);
            // Stopping turns every door off, but in phase 3 the first door is switched straight
            // back on.
            if (phase == 3 && !laserDoors[0].activeInHierarchy) {
                laserDoors[0].SetActive(true);
            }
            // The row for the target level shows the active material while the car travels and
            // goes back to enabled on arrival.
            switch (targetLevel) {
                case 0:
                    ChangeMaterial(middleButtons, (transform.localPosition == targetLoc) ? buttonEnabledMaterial : buttonActiveMaterial);
                    break;
                case 1:
                    ChangeMaterial(bottomButtons, (transform.localPosition == targetLoc) ? buttonEnabledMaterial : buttonActiveMaterial);
                    break;
                case 2:
                    ChangeMaterial(topButtons, (transform.localPosition == targetLoc) ? buttonEnabledMaterial : buttonActiveMaterial);
                    break;
            }
        }
        #endregion

        #region Button Materials
        // The buffer counts down and then flips the top buttons every 0.45 s, the first flip
        // coming after the initial 0.1 s, until level 2 is chosen.
        if (phase == 3 && targetLevel != 2) {
            if (buttonMatBuffer >= 0) buttonMatBuffer -= Time.deltaTime;
            else {
                buttonMatOn = !buttonMatOn;
                buttonMatBuffer = 0.45f;
                ChangeMaterial(topButtons, (buttonMatOn) ? buttonActiveMaterial : buttonEnabledMaterial);
            }
        }
        #endregion

        #region Pod Shooting
        if (phase == 4) {
            // Reaching level 0 in phase 4 sends the car up to level 2 and enables the shoot
            // target.
            if (targetLevel == 0 && transform.localPosition == targetLoc) {
                targetLevel = 2;
                shootTarget.enabled = true;
            }
            // As soon as the animator is in Success, the car is sent back to level 0 and the phase
            // moves to 5.
            if (elevatorAnim.GetCurrentAnimatorStateInfo(0).IsName("Success")) {
                targetLevel = 0;
                phase = 5;
            }
            // Collision is true only while the car is above local height 8.13.
            elevatorAnim.SetBool("Collision", transform.localPosition.y > 8.13f);
        }
        #endregion

        #region Final Animation
        if (phase == 5) {
            // Phase 6 follows once the current animator state is more than 95 percent through.
            if (elevatorAnim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.95f) phase = 6;
        }
        #endregion
    }
    public void PressElevatorButton(int target) {
        // Presses while the car moves are ignored, so a trip cannot be redirected partway.
        if (transform.localPosition != targetLoc) return;
        targetLevel = target;
    }
    /// <summary>
    /// Moves the car without touching targetLevel or the save data, so Update's button mapping and
    /// a reload still use the previous level.
    /// </summary>
    public void ChangeLocation(int location) {
        targetLoc = locations[location];
    }

    #region Helper Functions
    void ToggleGroupActive(GameObject[] group, bool active) {
        foreach (GameObject member in group) {
            member.SetActive(active);
        }
    }
    void ToggleColliderActive(GameObject[] group, bool active) {
        foreach (GameObject member in group) {
            // Every member needs a Collider; ChangeMaterial likewise needs a Renderer on each.
            member.GetComponent<Collider>().enabled = active;
        }
    }
    void ChangeMaterial(GameObject[] group, Material targetMaterial) {
        foreach (GameObject member in group) {
            member.GetComponent<Renderer>().material = targetMaterial;
        }
    }
    #endregion
}
