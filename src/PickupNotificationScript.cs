/*
 * Shows pickup feedback on the HUD. Text notices fade in, stay while pickups keep arriving, then
 * fade out and reset; there are also image flashes and one-shot animations. PopupTextNotif updates
 * a TextNotifContainer's running total and text, and starts AnimateTextPopup only when that
 * container is not already on screen. The running coroutine watches the container's increase and
 * text to decide when to leave. Each container's defaultString is a template in which <value> and
 * <value-name> are replaced.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PickupNotificationScript : MonoBehaviour
{

	// Use this for initialization
	void Start () {
        healthGrabNotif.text.text = healthGrabNotif.defaultString;
        armorGrabNotif.text.text = armorGrabNotif.defaultString;
        ammoGrabNotif.text.text = ammoGrabNotif.defaultString;
        itemGrabNotif.text.text = itemGrabNotif.defaultString;
        skullyGrabNotif.text.text = skullyGrabNotif.defaultString;
    }
    [HeaderAttribute("Text Settings")]
    public float timeToStay = 1;
    public float animationSpeed = 2.5f;

    [HeaderAttribute("Other Settings")]
    public float imageNotifFadeSpeed = .1f; //1f for each second it takes to go from 1 to
    public float imageNotifTimeToStayOpaque = 0.75f;
    [HeaderAttribute("References")]
    public TextNotifContainer healthGrabNotif = new TextNotifContainer { incrementalIncrease = true };
    public TextNotifContainer armorGrabNotif = new TextNotifContainer { incrementalIncrease = true };
    public TextNotifContainer ammoGrabNotif = new TextNotifContainer { incrementalIncrease = true };
    public TextNotifContainer saveBeaconGrabNotif = new TextNotifContainer { incrementalIncrease = true };
    public TextNotifContainer skullyGrabNotif = new TextNotifContainer { incrementalIncrease = true };
    public TextNotifContainer itemGrabNotif;
    public Animation outOfAmmoNotif;
    public Animation outOfSaveBeacons;
    public Animation cannotSaveHere;

    /// <summary>
    /// Per-notice state: increase is the running total shown, and onScreen marks a live
    /// AnimateTextPopup. changingNameString holds the last name, or the whole stacked text, and
    /// decides when the total resets and when lines stack.
    /// </summary>
    [System.Serializable]
    public class TextNotifContainer
    {
        public TextMeshProUGUI text;
        [HideInInspector]
        public int increase;
        [HideInInspector]
        public bool onScreen;
        public bool incrementalIncrease;
        public string defaultString;
        public string changingNameString;
    }

    IEnumerator FadeImageNotif(Image img)
    {
        yield return new WaitForSeconds(1.25f);
        // Alpha drops 5 per second, so after the 1.25-second wait a fully opaque image fades out
        // in about 0.2 seconds.
        Color amountToDecrease = new Color(0, 0, 0, 5);
        while (img.color.a > 0)
        {
            img.color = img.color - amountToDecrease * Time.deltaTime;
            yield return null;
        }
    }

    IEnumerator ImageNotification(Sprite notifSprite, Image notif)
    {
        // Alpha moves by imageNotifFadeSpeed per second, so with the default 0.1 the fade from 0
        // to 0.95 takes about 9.5 seconds.
        Color amountToIncrease = new Color(0, 0, 0, imageNotifFadeSpeed);
        notif.sprite = notifSprite;
        notif.enabled = true;
        notif.color = new Color(255, 255, 255, 0);

        while (notif.color.a < 0.95f)
        {
            notif.color = notif.color + amountToIncrease * Time.deltaTime;
            yield return null;
        }
        notif.color = new Color(255, 255, 255, 1);
        yield return new WaitForSeconds(imageNotifTimeToStayOpaque);
        while (notif.color.a > 0.1f)
        {
            notif.color = notif.color - amountToIncrease * Time.deltaTime;
            yield return null;
        }

        notif.color = new Color(255, 255, 255, 0);
        notif.enabled = false;
    }

    public void FlashImage(Image image, Sprite newNotif)
    {
        // The image appears at full opacity at once, then FadeImageNotif fades it out.
        image.enabled = true;
        image.sprite = newNotif;
        image.color = Color.white;
        StartCoroutine(FadeImageNotif(image));
    }

    //GRAB METHODS//
    public void PopupTextNotif(TextNotifContainer target, int increaseAmount)
    {
        PopupTextNotif(target, increaseAmount, "", false);
    }

    public void PopupTextNotif(TextNotifContainer target, int increaseAmount, string newText = "", bool shouldStackTexts = false)
    {
        // Stacking is dropped when the notice is not on screen or when the new name equals the
        // last one, so a repeat of the same name adds to its total instead of adding a line.
        if (!target.onScreen && shouldStackTexts || target.changingNameString == newText)
            shouldStackTexts = false;

        if (target.incrementalIncrease && !shouldStackTexts)
        {
            // With defaultString "+<value>", pickups of 10 then 25 while on screen show +10 and
            // then +35. A different newText resets the total to 0 before adding.
            if(target.changingNameString != newText)
                target.increase = 0;
            target.increase += increaseAmount;
            target.text.text = target.defaultString.Replace("<value>", target.increase.ToString());
            
        }

        if (newText != "")
        {
            if (shouldStackTexts) //has to be true for it to stack, as when a new type pops up, its attempting to stack 
            {
                // The stacked line uses this pickup's amount rather than the running total, and
                // changingNameString takes the whole text.
                target.text.text = target.text.text + "\n" + target.defaultString.Replace("<value-name>", newText).Replace("<value>", increaseAmount.ToString());
                target.changingNameString = target.text.text; //this is used to make sure that game will attempt to stack texts as long as they are the same
            }
            else
            {
                target.text.text = target.defaultString.Replace("<value-name>", newText).Replace("<value>", target.increase.ToString());
                target.changingNameString = newText;
            }
        }

            // When the notice is already on screen, the running AnimateTextPopup sees the changed
            // text or total and stays up.
            if (!target.onScreen)
            StartCoroutine(AnimateTextPopup(target));
        
    }

    public void FlashNotif(Animation anim)
    {
        anim.Stop();
        anim.Play();
    }

    IEnumerator AnimateTextPopup(TextNotifContainer target)
    {
        Color color = target.text.color;
        // These snapshots are compared after each wait to tell whether new pickups arrived.
        int amountSinceLastCheck = target.increase;
        string textSinceLastCheck = target.text.text;

        target.text.gameObject.SetActive(true);
        target.onScreen = true;
        target.text.enabled = true;
        while (target.text.color.a < .95f)
        {
            // The alpha lerps toward 1 by animationSpeed × deltaTime, about 4% of the gap per
            // frame at 60 fps with 2.5, so the fade-in slows as it nears the 0.95 cutoff.
            target.text.color = new Color(color.r, color.g, color.b, Mathf.Lerp(target.text.color.a, 1, animationSpeed * Time.deltaTime));
            yield return null;
        }

        target.text.color = new Color(color.r, color.g, color.b, 1);

        yield return new WaitForSeconds(timeToStay);

        // Each timeToStay wait that saw a change extends the display by another timeToStay.
        while (amountSinceLastCheck != target.increase || textSinceLastCheck != target.text.text)
        {
            amountSinceLastCheck = target.increase;
            textSinceLastCheck = target.text.text;
            yield return new WaitForSeconds(timeToStay);
        }
        while (target.text.color.a > .05f && amountSinceLastCheck == target.increase && textSinceLastCheck == target.text.text)
        {
            target.text.color = new Color(color.r, color.g, color.b, Mathf.Lerp(target.text.color.a, 0, animationSpeed * Time.deltaTime));
            yield return null;
        }
        // A pickup during the fade shows again from here instead of being reset away.
        if (amountSinceLastCheck != target.increase || textSinceLastCheck != target.text.text)
        {
            StartCoroutine(AnimateTextPopup(target));
            yield break;
        }
        // The reset restores the raw template and a zero total, so the next pickup starts a fresh
        // notice.
        target.text.color = new Color(color.r, color.g, color.b, 0);
        target.onScreen = false;
        target.increase = 0;
        target.text.text = target.defaultString;
        target.text.enabled = false;
        target.text.gameObject.SetActive(false);
    }
}
