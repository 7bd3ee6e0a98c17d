/*
 * Animates a cell slot by moving a vertical sprite-sheet offset and handles placing the cell into
 * it. Place spends one collected objective, plays a sound and runs a coroutine that steps through
 * the placement frames; after that the end switch is shown and its sprite changers are enabled.
 * Until then Update shows a random idle blink on frames 0 and 1. Once the end switch is active, or
 * when the object is animation only, it shows a looping animation over frames 10 to 12. A saved
 * flag lets LoadFromFile redo the placement without spending an objective.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;

public class L2VilePlacement : MonoBehaviour
{
    public float offsetForAnimation;
    public float animationCycleSpeed;
    public int frames;

    [Header("References")]
    public SpriteChanger[] switchSpriteChangers;
    public GameObject endSwitchObject;
    public GameObject powerStationInteract;
    private ObjectiveController objectiveController { get { return PlayerReferences.instance.objectiveController; } }
    private Renderer rend;

    [EventRef]
    public string placeSound;
    [EventRef]
    public string noPlaceSound;
    [EventRef]
    public string noPlaceVoiceClip;
    public bool animationOnly;
    public int currentIdleFrame;
    private float checkRatio;
    private int currentFrame;
    private bool placed;
    private bool loading;
    private GenericSerializationClass generic;
    private void Awake() {
        rend = GetComponent<Renderer>();
        if (!animationOnly) {
            generic = GetComponent<GenericSerializationClass>();
            // Only slots that are not animation only use save data, and LoadFromFile runs through
            // the deserialization delegate.
            generic.DeserializeDelegate += LoadFromFile;
        }
    }
    private void OnDestroy() {
        if (!animationOnly)
            generic.DeserializeDelegate -= LoadFromFile;
    }
    public void LoadFromFile() {
        if (animationOnly) return;
        bool savedPlaced = generic.genericAttributes.specialSerialization[0] == 1;
        if (savedPlaced) {
            // loading makes Place skip both the objective check and the decrement, so restoring a
            // save costs nothing.
            this.loading = true;
            Place();
        }
    }

    private bool goingDown;
    private void Update() {
        if (!animationOnly) {
            if (!endSwitchObject.activeInHierarchy) {
                // Once placed, the idle blink stops, which also keeps it from overwriting the
                // frames the placement coroutine sets.
                if (placed) return;
                if (checkRatio < 0) {
                    currentIdleFrame = (currentIdleFrame == 0) ? 1 : 0;
                    // Frame 1 shows for 0.1 s and frame 0 for a random 0.1 to 1.3 s, which gives
                    // an irregular blink.
                    if (currentIdleFrame == 1) checkRatio = 0.1f;
                    else checkRatio = Random.Range(0.1f, 1.3f);
                }
                checkRatio -= Time.deltaTime;
                rend.material.mainTextureOffset = new Vector2(0, currentIdleFrame * offsetForAnimation);
            } else {
                if (checkRatio < 0) {
                    // Ping-pongs one frame every 0.1 s: starting from 10 it goes 11, 12, 11, 10,
                    // 11 and so on.
                    if (currentIdleFrame + 1 > 12 && !goingDown) goingDown = true;
                    else if (currentIdleFrame - 1 < 10 && goingDown) goingDown = false;
                    if (!goingDown) currentIdleFrame++;
                    else currentIdleFrame--;
                    checkRatio = 0.1f;
                }
                checkRatio -= Time.deltaTime;
                rend.material.mainTextureOffset = new Vector2(0, currentIdleFrame * offsetForAnimation);
            }
        } else {
            // Animation-only slots have no placement or save data and always run the same loop.
            if (checkRatio < 0) {
                if (currentIdleFrame + 1 > 12 && !goingDown) goingDown = true;
                else if (currentIdleFrame - 1 < 10 && goingDown) goingDown = false;
                if (!goingDown) currentIdleFrame++;
                else currentIdleFrame--;
                checkRatio = 0.1f;
            }
            checkRatio -= Time.deltaTime;
            rend.material.mainTextureOffset = new Vector2(0, currentIdleFrame * offsetForAnimation);
        }
    }
    public void Place() {
        // Marks the cell as placed in the save data before the objective count is checked; a
        // refusal clears the mark again.
        placed = true;
        generic.genericAttributes.specialSerialization[0] = 1;
        // Placing needs a collected objective (the cell), except when a save restores it.
        if (!loading && objectiveController.objectivesCollected <= 0) {
            RuntimeManager.PlayOneShot(noPlaceSound, transform.position);
            placed = false;
            generic.genericAttributes.specialSerialization[0] = 0;
            return;
        }
        StartCoroutine(StartPlacement());
        RuntimeManager.PlayOneShot(placeSound, transform.position);
        // The count drops only for a real placement; the sound and animation play in both cases.
        if (!loading) objectiveController.objectivesCollected--;
    }
    private IEnumerator StartPlacement() {
        currentIdleFrame = 0;
        rend.material.mainTextureOffset = new Vector2(0, currentIdleFrame * offsetForAnimation);
        powerStationInteract.SetActive(false);
        // Runs frames steps of animationCycleSpeed seconds each, and the offset grows by
        // offsetForAnimation per step.
        for (int i = 0; i < frames; i++) {
            rend.material.mainTextureOffset = new Vector2(0, i * offsetForAnimation);
            yield return new WaitForSeconds(animationCycleSpeed);
        }
        // Frame 12 is shown while the loop is set to start at 10, from where Update moves to 11
        // next.
        currentIdleFrame = 10;

        rend.material.mainTextureOffset = new Vector2(0, 12 * offsetForAnimation);
        FinishPlacement();
    }
    private void FinishPlacement() {
        foreach (SpriteChanger changer in switchSpriteChangers) {
            changer.enabled = true;
        }
        // The first loop step comes 0.2 s later, and activating endSwitchObject switches Update
        // over to the loop.
        checkRatio = 0.2f;
        endSwitchObject.SetActive(true);
    }
}
