/*
 * Runs the HUD objective panel. It slides the panel between a hidden position and two shown
 * positions, blinks its sprite until the player first toggles it, and shows one image per
 * collected objective. foundObjective gates the showing. DeCompleteObjective sets that flag and
 * restarts blinking, while CompleteObjs plays the completion sound and clears it 1.75 seconds
 * later so the panel slides away. CollectObjective counts a pickup, forces the panel shown and
 * fires the player's key notification.
 */
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

public class ObjectiveController : MonoBehaviour
{
    //Data
    public bool foundObjective = false;
    public int objectivesCollected = 0;
    public float timeBetweenFlash = 0.75f;
    public Vector3 offScreenLocation;
    public Vector3 shownOnScreenLocation;
    public Vector3 shownOffScreenLocation;
    private bool shouldShow = true;
    private LevelStats ls
    {
        get { return PlayerReferences.instance.levelStats; }
    }
    private PlayerStats stats
    {
        get { return PlayerReferences.instance.stats; }
    }
    private bool blinking = true;
    private bool running = true;
    //References
    public RectTransform objectivePanelTransform;
    public TextMeshProUGUI objectiveText;
    public Image objectivePanelImg;
    public Sprite objectiveOnSprite;
    public Sprite objectiveOffSprite;
    public Image[] objectiveImgs;
    bool playedObjPopup = false;

    private Coroutine blinkRoutine;
    private Vector3 targetPosition;
    // Use this for initialization
    void Start ()
    {
        // Update overwrites targetPosition every frame, so this value only matters before the
        // first Update.
        targetPosition = offScreenLocation;
        blinkRoutine = StartCoroutine(Blink());
        objectiveText.text = ls.objectiveDescription;
        if (ls.objSprite != null)
        {
            foreach (Image objImg in objectiveImgs)
            {
                objImg.sprite = ls.objSprite;
            }
        }
    }
	
	// Update is called once per frame
	void Update () {
		if(!foundObjective)
        {
            targetPosition = offScreenLocation;
        }
        else
        {
            // The popup sound plays once per found cycle and waits until no tutorial is showing.
            // CompleteObjectives resets the flag for the next objective.
            if (!playedObjPopup && !GameManager.ShowingTutorial)
            {
                RuntimeManager.PlayOneShot("event:/Misc. SFX/Objective New");
                playedObjPopup = true;
            }
                
            if(InputSetup.GetKeyDown(InputSetup.IsKey(InputSetup.ObjectiveToggleKey, false)))
            {
                if (blinking)//Turn blinking off if its still blinking
                {
                    StopCoroutine(blinkRoutine);
                    objectivePanelImg.sprite = objectiveOffSprite;
                    blinking = false;
                }

                // Because shouldShow starts true, the first press both ends blinking and moves the
                // panel to shownOffScreenLocation.
                shouldShow = !shouldShow;
            }
            targetPosition = shouldShow ? shownOnScreenLocation : shownOffScreenLocation;
        }

        // Each frame covers 5 × deltaTime of the remaining distance, about 8% at 60 fps, so the
        // panel eases in and slows near its target.
        objectivePanelTransform.anchoredPosition = Vector3.Lerp(objectivePanelTransform.anchoredPosition, targetPosition, 5 * Time.deltaTime);

        for (int i = 0; i < objectiveImgs.Length; i++)
        {
            // With 2 collected and 4 images, images 0 and 1 are enabled and images 2 and 3 are
            // hidden.
            if(objectivesCollected > i)
            {
                objectiveImgs[i].enabled = true;
            }
            else
            {
                objectiveImgs[i].enabled = false;
            }
        }
    }

    IEnumerator Blink()
    {
        
        while (running)
        {
            // WaitForSeconds follows scaled time, so blinking halts while Time.timeScale is 0.
            // With the default 0.75, one on-off cycle takes 1.5 seconds.
            yield return new WaitForSeconds(timeBetweenFlash);
            objectivePanelImg.sprite = objectiveOnSprite;
            yield return new WaitForSeconds(timeBetweenFlash);
            objectivePanelImg.sprite = objectiveOffSprite;
            yield return null;
        }
    }
    public void CompleteObjs()
    {
        StartCoroutine(CompleteObjectives());
    }

    public void DeCompleteObjective()
    {
        // Stopping the previous routine first keeps two Blink loops from both writing the sprite.
        if(blinkRoutine != null)
            StopCoroutine(blinkRoutine);
        foundObjective = true;
        playedObjPopup = false;
        running = true;
        blinking = true;
        blinkRoutine = StartCoroutine(Blink());
    }

    IEnumerator CompleteObjectives()
    {
        StopCoroutine(blinkRoutine);
        running = false;
        objectivePanelImg.sprite = objectiveOnSprite;
        RuntimeManager.PlayOneShot("event:/Misc. SFX/Objective Complete");
        playedObjPopup = false;
        yield return new WaitForSeconds(1.75f);
        foundObjective = false;
    }

    public void CollectObjective(Sprite notifIcon)
    {
        shouldShow = true;
        objectivesCollected++;
        stats.keyNotif.sprite = notifIcon;
        stats.StartCoroutine(stats.DoNotification());
        stats.keyNotifColor = Color.white;
    }
}
