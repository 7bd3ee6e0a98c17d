/*
 * Slides a tutorial panel up from below the screen, freezes the game until the interact key is
 * pressed, then slides the panel back out. Callers fill the text and icon through ChangeBody,
 * ChangeImage and ChangeWeaponName. They then call SendTutorial for the general panel (type 1) or
 * SendWeaponTutorial for the weapon panel (type 2); both run the same coroutine. Only one routine
 * is kept in co, and starting a new one stops the previous one. Placeholder tags in the texts are
 * swapped for the player's current key bindings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class TutorialScript : MonoBehaviour
{
    [Header("Base Tutorial References")]
    public TextMeshProUGUI bodyText;
    public TextMeshProUGUI continueText;
    public RectTransform baseTutorialParent;
    public Image image;
    [Header("Weapon Tutorial References")]
    public TextMeshProUGUI weaponBodyText;
    public TextMeshProUGUI weaponContinueText;
    public TextMeshProUGUI weaponNameText;
    public RectTransform weaponTutorialParent;
    public Image weaponIcon;
    [Header("Other")]
    public Image backdrop;
    /// <summary>
    /// Distance below the anchor at which each panel rests while hidden; with the default 200, a
    /// hidden panel sits at (0, -200).
    /// </summary>
    public float downSpace = 200;

    Coroutine co;
    /// <summary>
    /// Initial continue texts, captured at Start, so the interact placeholder is filled from the
    /// template each time and not from an already substituted string.
    /// </summary>
    string continueTemplate, weaponContinueTemplate;

    private void Start()
    {
        continueTemplate = continueText.text;
        weaponContinueTemplate = weaponContinueText.text;
        baseTutorialParent.anchoredPosition = Vector3.down * downSpace;
        weaponTutorialParent.anchoredPosition = Vector3.down * downSpace;
    }

    /// <summary>
    /// Destroying this object on the score screen removes the panels and stops any running routine
    /// along with them.
    /// </summary>
    private void Update()
    {
        if (GameManager.GAME_STATE == GameManager.GameState.ScoreScreen)
        {
            Destroy(gameObject);
        }
    }

    public void SendWeaponTutorial()
    {
        if (co != null) StopCoroutine(co);
        co = StartCoroutine(SendTutorialRoutine(2, false));
    }

    public void SendTutorial()
    {
        SendTutorial(false);
    }

    /// <summary>
    /// forceSend skips the tutorialsEnabled setting but not the Dead check.
    /// </summary>
    public void SendTutorial(bool forceSend)
    {
        if (co != null) StopCoroutine(co);
        co = StartCoroutine(SendTutorialRoutine(1, forceSend));
    }

    IEnumerator SendTutorialRoutine(int tut, bool force)
    {
        // Shows nothing when the player is dead, or, unless forced, when the matching setting is
        // off: tutorialsEnabled for type 1 and weaponTutsEnabled for type 2.
        if (GameManager.GAME_STATE == GameManager.GameState.Dead ||  (!force && ((!GameManager.tutorialsEnabled && tut == 1) || (!GameManager.weaponTutsEnabled && tut == 2)))) yield break;
        //Tutorial "type switch"
         TextMeshProUGUI cont = tut == 1 ? continueText : weaponContinueText;  //Storing the used continuetext
         RectTransform chosenTutorialParent = tut == 1 ? baseTutorialParent : weaponTutorialParent; //Storing the used parent

        GameManager.ShowingTutorial = true;
         backdrop.enabled = true;
         // Rebuilt from the stored template on every call, so a key rebound between tutorials
         // shows the new binding.
         cont.text = (tut == 1 ? continueTemplate : weaponContinueTemplate).Replace("<interact>", GameManager.INPUT.GetCleanInputString(GameManager.INPUT.interactKey));

        //Time.timeScale lerping out so we do not get a sharp change in audio volume
         while (Vector2.Distance(chosenTutorialParent.anchoredPosition, new Vector2(0f,275f)) > 0.15f)
         {
             // While the panel moves toward (0, 275), timeScale decays toward 0.01 and snaps to 0
             // once it is at or below 0.12. At 60 fps the lerp factor is 12/60 = 0.2, so 1.0
             // becomes 0.802, then about 0.644, and it drops under 0.12 after ten frames.
             if (Time.timeScale > 0.12f) 
             {
                 Time.timeScale = Mathf.Lerp(Time.timeScale, 0.01f, 12 * Time.unscaledDeltaTime);
             }
             else {
                 Time.timeScale = 0.0f;
             }
             // Unscaled time keeps the slide moving while timeScale falls to 0; each frame closes
             // 15 × unscaledDeltaTime of the remaining gap (0.25 at 60 fps) until the panel is
             // within 0.15 units.
             chosenTutorialParent.anchoredPosition = Vector2.Lerp(chosenTutorialParent.anchoredPosition, new Vector2(0f, 275f), 15f * Time.unscaledDeltaTime);
            
             yield return null;
         }
         // Forces a full stop even if the panel arrived before timeScale dropped under 0.12.
         Time.timeScale = 0.0F;
         // Waits for a new interact key press made while the game is not paused.
         while(!InputSetup.GetKeyDown(InputSetup.IsKey(InputSetup.InteractKey)) || PauseScript.paused)
         {
             yield return null;
         }
         Time.timeScale = 1.0F;
        GameManager.ShowingTutorial = false;
         backdrop.enabled = false;
         // The slide out starts after the game resumes, also on unscaled time, and ends within
         // 0.15 units of the hidden position.
         while (Vector2.Distance(chosenTutorialParent.anchoredPosition, Vector2.down * downSpace) > 0.15f) //exit the "tutorial"
         {
             chosenTutorialParent.anchoredPosition = Vector2.Lerp(chosenTutorialParent.anchoredPosition, Vector2.down * downSpace, 15f * Time.unscaledDeltaTime);
            
             yield return null;
         }
    }
    public void ChangeImage(Sprite img)
    {
        image.sprite = img;
        weaponIcon.sprite = img;
    }
    public void ChangeWeaponName(string txt, Color c)
    {
        weaponNameText.color = c;
        weaponNameText.text = txt;
    }
    /// <summary>
    /// The same text goes to both panels, with each listed tag replaced by the current binding for
    /// its action; any other tags are left as typed.
    /// </summary>
    public void ChangeBody(string txt)
    {
        bodyText.text = txt;
        bodyText.text = bodyText.text.Replace("<melee>", GameManager.INPUT.GetCleanInputString(GameManager.INPUT.meleeKey));
        bodyText.text = bodyText.text.Replace("<shoot>", GameManager.INPUT.GetCleanInputString(GameManager.INPUT.shootKey));
        bodyText.text = bodyText.text.Replace("<dash>", GameManager.INPUT.GetCleanInputString(GameManager.INPUT.dashKey));
        bodyText.text = bodyText.text.Replace("<climb up>", GameManager.INPUT.GetCleanInputString(GameManager.INPUT.ladderAscendKey));
        bodyText.text = bodyText.text.Replace("<climb down>", GameManager.INPUT.GetCleanInputString(GameManager.INPUT.ladderDescendKey));
        bodyText.text = bodyText.text.Replace("<jump>", GameManager.INPUT.GetCleanInputString(GameManager.INPUT.jumpKey));
        bodyText.text = bodyText.text.Replace("<interact>", GameManager.INPUT.GetCleanInputString(GameManager.INPUT.interactKey));
        bodyText.text = bodyText.text.Replace("<objective>", GameManager.INPUT.GetCleanInputString(GameManager.INPUT.objectiveToggleKey));
        bodyText.text = bodyText.text.Replace("<save>", GameManager.INPUT.GetCleanInputString(GameManager.INPUT.quickSave));
        // Turns the escaped backslash-n sequence stored in the text into a real line break.
        bodyText.text = bodyText.text.Replace("\\\\n", "\n");
        weaponBodyText.text = txt;
        weaponBodyText.text = weaponBodyText.text.Replace("<melee>", GameManager.INPUT.GetCleanInputString(GameManager.INPUT.meleeKey));
        weaponBodyText.text = weaponBodyText.text.Replace("<shoot>", GameManager.INPUT.GetCleanInputString(GameManager.INPUT.shootKey));
        weaponBodyText.text = weaponBodyText.text.Replace("<dash>", GameManager.INPUT.GetCleanInputString(GameManager.INPUT.dashKey));
        weaponBodyText.text = weaponBodyText.text.Replace("<climb up>", GameManager.INPUT.GetCleanInputString(GameManager.INPUT.ladderAscendKey));
        weaponBodyText.text = weaponBodyText.text.Replace("<climb down>", GameManager.INPUT.GetCleanInputString(GameManager.INPUT.ladderDescendKey));
        weaponBodyText.text = weaponBodyText.text.Replace("<jump>", GameManager.INPUT.GetCleanInputString(GameManager.INPUT.jumpKey));
        weaponBodyText.text = weaponBodyText.text.Replace("<interact>", GameManager.INPUT.GetCleanInputString(GameManager.INPUT.interactKey));
        weaponBodyText.text = weaponBodyText.text.Replace("<objective>", GameManager.INPUT.GetCleanInputString(GameManager.INPUT.objectiveToggleKey));
        weaponBodyText.text = weaponBodyText.text.Replace("<save>", GameManager.INPUT.GetCleanInputString(GameManager.INPUT.quickSave));
        weaponBodyText.text = weaponBodyText.text.Replace("\\\\n", "\n");
    }
}
