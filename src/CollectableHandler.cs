/*
 * Tracks skull collectibles in a level. It keeps the running count, slides a counter panel on
 * screen after each change and back off once a timer runs out, and plays a pickup sound whose
 * pitch rises when pickups overlap. In the hub Start disables the component; elsewhere it reads
 * the level's total one frame later. Update then announces full collection once, after a
 * one-second grace period. Setting the count refreshes end-game stats and keeps the panel shown.
 */
using FMOD.Studio;
using FMODUnity;
using System.Collections;
using TMPro;
using UnityEngine;

public class CollectableHandler : MonoBehaviour
{
    public int collectiblesInLevel;
    public TextMeshProUGUI collectibleText;
    public float baseShiftCollectable = 0.9f;
    public float pitchShiftPerPickup = 0.2f;
    [EventRef]
    public string collectSound;

    public RectTransform collectibleBar;
    public Vector2 skullyPanelOnPosition, skullyPanelOffPosition;
    Vector2 targetBarPos;
    float timesPlayed = 0;
    public float waitToPutBarUpDefault = 2;
    float timeToPutAwayTotal = 1;
    [ReadOnly] public bool allCollected = false;

    int _collection;
    public int collection
    {
        get
        {
            return _collection;
        }
        set
        {
            _collection = value;
            PlayerReferences.instance.endGameManager.UpdateStatText();
            // Each change restarts the show timer, so the panel stays out for 4.5 seconds after
            // the latest pickup.
            timeToPutAwayTotal = 4.5f;
        }
    }

    PickupNotificationScript pickupNotifScript
    {
        get
        {
            return PlayerReferences.instance.notificationScript;
        }
    }

    private IEnumerator Start()
    {
        if (GameManager.InHub)
        {
            enabled = false;
            yield break;
        }
        GameManager.LoadTotalSkullies();
        // The total is read only after the end of the first frame, so until then
        // collectiblesInLevel keeps its inspector value.
        yield return new WaitForEndOfFrame();
        collectiblesInLevel = PlayerReferences.instance.levelStats.skullyCount;
    }

    float lifeTime = 0;

    void Update()
    {
        // The full-collection check waits about one second of lifetime, so it never compares the
        // count against the total before Start has read the real total.
        if (lifeTime < 1)
        {
            lifeTime += Time.deltaTime;
        }
        else
        {
            if (!allCollected && collection >= collectiblesInLevel)
            {
                allCollected = true;
                RuntimeManager.PlayOneShot("event:/Pickups/Skully Full Collect");
            }
        }

        if (timeToPutAwayTotal > 0)
        {
            timeToPutAwayTotal -= Time.deltaTime;
            targetBarPos = skullyPanelOnPosition;
        }
        else
        {
            targetBarPos = skullyPanelOffPosition;
        }

        // Each frame the bar covers 5 times deltaTime of the remaining gap; at 60 fps that is
        // about 8% per frame, which gives an eased slide.
        collectibleBar.anchoredPosition = Vector3.Lerp(collectibleBar.anchoredPosition, targetBarPos, 5 * Time.deltaTime);
    }

    public IEnumerator StartCollectPlaySound()
    {
        pickupNotifScript.PopupTextNotif(pickupNotifScript.skullyGrabNotif, 1);
        PlayerReferences.instance.skullyTextEffects.Boom();

        // Overlapping calls share this pitch: with the defaults, two quick pickups play at 1.1 and
        // 1.3, and the second is delayed by 0.02 s. Both steps are undone 0.5 s later, so the
        // pitch drifts back once pickups stop.
        timesPlayed++;
        baseShiftCollectable += pitchShiftPerPickup;
        float ourShift = baseShiftCollectable;
        yield return new WaitForSeconds(0.01f * timesPlayed);

        PlaySound(ourShift);

        yield return new WaitForSeconds(0.5f);
        timesPlayed--;
        baseShiftCollectable -= pitchShiftPerPickup;
    }

    void PlaySound(float shift)
    {
        // A fresh instance per pickup lets overlapping sounds keep their own pitch, and releasing
        // it after start lets FMOD free it when playback ends.
        EventInstance collectSoundInst = RuntimeManager.CreateInstance(collectSound);
        collectSoundInst.setPitch(shift);
        collectSoundInst.start();
        collectSoundInst.release();
    }

    public void UpdateTotalCollectionText()
    {
        collectibleText.text = GameManager.totalCollectedSkullies.ToString();
    }
}
