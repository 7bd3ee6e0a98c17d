/*
 * Runs the hub scene. Start builds a load-name to real-name table, loads saved level records,
 * places the player at a slipgate chosen by the static SpawnLocation and, 1.5 seconds later, may
 * show a finishing message. Setting openLevelSelect freezes or frees player control, and Update
 * then slides the level-select panels in or out a little each frame. DisplayShow fills the stat
 * labels for one level. LoadLevel sets the loading flag, so Update fades the foreground to black
 * and starts loading levelInQuestion once; QuickLoadLevel skips that fade.
 */
using FMODUnity;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HubManager : MonoBehaviour
{
    [Header("References")]
    public Sprite finishMessageImage;
    public Transform chapterSlipgateSpawn;
    public Transform welcomeSlipgateSpawn;
    public Transform c1SlipgateSpawn;
    public RectTransform statParent;
    public RectTransform buttonParent;
    public Image background;
    public Image foreground;
    public TextMeshProUGUI levelNameLabel, skullyCounter, secretCounter, timeCounter;
    public Button[] buttons;
    public LevelNamesSO levelNamesSO;
    public LevelSegmentHandler segmentHandler;
    [EventRef] public string teleportSound;

    /// <summary>
    /// Maps each levelNamesSO loadName to its realName. It is filled once in Start and used by
    /// DisplayShow, because saved records are matched by real name.
    /// </summary>
    Dictionary<string, string> levelNames = new Dictionary<string, string>();

    [Header("Settings")]
    public float backgroundIncreaseTime = .1f;
    /// <summary>
    /// Only the alpha changes: the teleport vignette loses 4 alpha per second, so the .9 set by
    /// DoTPEffect fades out in about 0.225 seconds.
    /// </summary>
    Color fadeDecreaseColor = new Color(0f, 0f, 0f, 4f);
    private bool _openLevelSelect = false;
    public float buttonPopoutSpeed = 7f;
    bool loading = false;
    /// <summary>
    /// Holds the level-load coroutine from either load path. Once it is set, Update's loading
    /// branch won't start a second load.
    /// </summary>
    Coroutine coroutine;
    /// <summary>
    /// Static, so a value set before the hub loads survives the scene change and is read by
    /// SpawnPlayer.
    /// </summary>
    public static SpawnLocations SpawnLocation;
    [TextArea] public string thankYouMessage = "We've been working tirelessly to bring you a small piece of the carnage to come, and we are relentlessly excited for you to see whats in store. From here you can replay levels and view your stats for each one. Thank you for playing! We hope you had a good time, and have a wonderful day.";

    public bool openLevelSelect
    {
        get => _openLevelSelect; set
        {
            // Selecting buttons[2] needs at least three buttons. Each control below takes the
            // opposite of value, so opening the menu freezes the player and hides the HUD, and
            // closing it restores them.
            EventSystem.current.SetSelectedGameObject(buttons[2].gameObject);
            buttons[2].OnSelect(null);

            PlayerReferences.instance.mouseLook.enabled = !value;
            PlayerReferences.instance.gunScript.enabled = !value;
            PlayerReferences.instance.movement.canMove = !value;
            PlayerReferences.instance.melee.enabled = !value;
            PauseScript.CanPause = !value;
            PlayerReferences.instance.gameCanvas.SetActive(!value);
            GameManager.ToggleCursor(value);
            // This must be stored before the loop, because the loop reads the property back to set
            // each button active.
            _openLevelSelect = value;
            foreach (var button in buttons)
            {
                button.gameObject.SetActive(openLevelSelect);
            }
            PlayerReferences.inputBufferFromMenu = .01f; 
        }
    }

    public string levelInQuestion { get; set; }

    /// <summary>
    /// Alpha per second for both background and foreground fades. With the default .1, the
    /// background reaches the .45 snap point in 4.5 seconds, and the foreground goes from 0 to 1 in
    /// 10 seconds.
    /// </summary>
    private Color colorIncreaseAmount => new Color(0f, 0f, 0f, backgroundIncreaseTime);

    Image tpVignette => PlayerReferences.instance.stats.TPVignette;
    Transform playerTransform => PlayerReferences.instance.playerTransform;

    private void Start()
    {
        PlayerPrefs.SetFloat(GameManager.AutoSaveDesignationString, -1);
        // The name table must exist before DisplayShow runs, because DisplayShow indexes it.
        SetupLevelNames();
        GameManager.LoadLevelInformationFromFile();
        PlayerReferences.instance.playerSaveBeaconSpawn.canSave = false;
        SpawnPlayer();
        Invoke(nameof(CheckFinished), 1.5f);
    }

    /// <summary>
    /// Changes the slipgate spawn to the Chapter spawn
    /// </summary>
    public void ChangeSpawnToChapter()
    {
        segmentHandler.segments[0].segmentSpawn = chapterSlipgateSpawn;
    }

    void SpawnPlayer()
    {
        // Progression C1L1 overrides any stored location with Welcome. C2 and C3 have no case
        // here, so they also fall to the welcome slipgate.
        if (GameManager.progression == StoryProgression.C1L1)
            SpawnLocation = SpawnLocations.Welcome;

        switch (SpawnLocation)
        {
            case SpawnLocations.ChapterEntrance:
                // Segment 0's spawn is pointed at the slipgate the player is moved to, before
                // ChangeSegment(0) runs.
                segmentHandler.segments[0].segmentSpawn = chapterSlipgateSpawn;
                playerTransform.position = chapterSlipgateSpawn.position;
                segmentHandler.ChangeSegment(0);
                break;
            case SpawnLocations.C1:
                playerTransform.position = segmentHandler.segments[1].segmentSpawn.position;
                segmentHandler.ChangeSegment(1);
                break;
            default:
                segmentHandler.segments[0].segmentSpawn = welcomeSlipgateSpawn;
                playerTransform.position = welcomeSlipgateSpawn.position;
                segmentHandler.ChangeSegment(0);
                break;
        }
    }

    void CheckFinished()
    {
        // Shows the thank-you tutorial only when HasFinishedEA is false and progression is
        // C2Interim. Before showing it, this writes Finished = 1 to PlayerPrefs.
        if (!GameManager.HasFinishedEA && GameManager.progression == StoryProgression.C2Interim)
        {
            PlayerPrefs.SetInt("Finished", 1);
            var tutorial = FindObjectOfType<TutorialScript>();
            tutorial.ChangeBody(thankYouMessage);
            tutorial.ChangeImage(finishMessageImage);
            tutorial.SendTutorial(true);
        }
    }

    public void QuickLoadLevel(string scene)
    {
        GameManager.StopAllMusicAndSounds();
        RuntimeManager.PlayOneShot("event:/Misc. SFX/End Teleport");
        StartCoroutine(QuickLoadLevelRoutine(scene));
    }

    IEnumerator QuickLoadLevelRoutine(string scene)
    {
        PauseScript.CanPause = false;
        PlayerReferences.instance.melee.canMelee = false;
        PlayerReferences.instance.gunScript.canShoot = false;
        RuntimeManager.PlayOneShot(teleportSound);
        // The foreground turns opaque at once instead of fading. The load starts .25 seconds
        // later, and its coroutine is stored in the shared field.
        foreground.color = Color.black;
        yield return new WaitForSeconds(.25f);
        coroutine = StartCoroutine(PlayerReferences.instance.endGameManager.LoadLevel(scene));
    }

    void Update()
    {
        if (tpVignette.color.a > 0)
        {
            tpVignette.color -= fadeDecreaseColor * Time.deltaTime;
        }

        if (!loading)
        {
            if (openLevelSelect)
            {
                // The panels start sliding only when background alpha is exactly .5. Snapping to
                // .5 once alpha reaches .45 guarantees that exact value is hit.
                if (background.color.a != .5f)
                {
                    if (background.color.a < .45f)
                        background.color += colorIncreaseAmount * Time.deltaTime;
                    else
                        background.color = new Color(0f, 0f, 0f, .5f);
                }
                else
                {
                    if (buttonParent.anchoredPosition != Vector2.zero)
                    {
                        if (Vector2.Distance(buttonParent.anchoredPosition, Vector2.zero) > .05f)
                        {
                            // Lerp covers a fixed fraction of the remaining gap each frame: about
                            // 0.117 at speed 7 and 60 fps, so a 200-unit gap becomes about 177.
                            // The .05 snap ends the approach, which would otherwise never finish.
                            buttonParent.anchoredPosition = Vector2.Lerp(buttonParent.anchoredPosition, Vector2.zero, buttonPopoutSpeed * Time.deltaTime);
                        }
                        else
                        {
                            buttonParent.anchoredPosition = Vector2.zero;
                        }
                    }

                    if (statParent.anchoredPosition != Vector2.zero)
                    {
                        if (Vector2.Distance(statParent.anchoredPosition, Vector2.zero) > .05f)
                        {
                            statParent.anchoredPosition = Vector2.Lerp(statParent.anchoredPosition, Vector2.zero, buttonPopoutSpeed * Time.deltaTime);
                        }
                        else
                        {
                            statParent.anchoredPosition = Vector2.zero;
                        }
                    }
                    
                }
            }
            else
            {
                // Closing sends the buttons 200 units down and the stats 500 units left, and fades
                // the background to zero. All three run in parallel, not in sequence.
                if (buttonParent.anchoredPosition != Vector2.down * 200f)
                {
                    if (Vector2.Distance(buttonParent.anchoredPosition, Vector2.down * 200f) > .05f)
                    {
                        buttonParent.anchoredPosition = Vector2.Lerp(buttonParent.anchoredPosition, Vector2.down * 200f, buttonPopoutSpeed * Time.deltaTime);
                    }
                    else
                    {
                        buttonParent.anchoredPosition = Vector2.down * 200f;
                    }
                }

                if (statParent.anchoredPosition != Vector2.left * 500)
                {
                    if (Vector2.Distance(statParent.anchoredPosition, Vector2.left * 500) > .05f)
                    {
                        statParent.anchoredPosition = Vector2.Lerp(statParent.anchoredPosition, Vector2.left * 500f, buttonPopoutSpeed * Time.deltaTime);
                    }
                    else
                    {
                        statParent.anchoredPosition = Vector2.left * 500f;
                    }
                }

                if (background.color.a != 0f)
                {
                    if (background.color.a > .05f)
                        background.color -= colorIncreaseAmount * Time.deltaTime;
                    else
                        background.color = new Color(0f, 0f, 0f, 0f);
                }
            }
        }
        else
        {
            if (foreground.color.a < 1)
                foreground.color += colorIncreaseAmount * Time.deltaTime;
            else
            {
                // The null check starts the load only once, although this branch runs every frame
                // after alpha reaches 1. It also skips the load if QuickLoadLevel already stored a
                // coroutine.
                if (coroutine == null) 
                {
                    coroutine = StartCoroutine(PlayerReferences.instance.endGameManager.LoadLevel(levelInQuestion));
                    GameManager.StopAllMusicAndSounds();
                    RuntimeManager.PlayOneShot(teleportSound);
                }
            }
        }
    }

    public void DoTPEffect()
    {
        var vignetteColor = tpVignette.color;

        // Keeps the vignette's colour and raises only its alpha to .9; Update then fades it out.
        tpVignette.color = new Color(vignetteColor.r, vignetteColor.g, vignetteColor.b, .9f);
    }

    public void DisplayShow(string level)
    {
        LevelSaveInformation info = null;

        // A linear scan with no break, so if two records share a real name, the last one wins. The
        // level must be a levelNames key, or the lookup throws KeyNotFoundException.
        for (int i = 0; i < GameManager.levelInformation.Count; i++)
        {
            if (GameManager.levelInformation[i].levelName == levelNames[level])
            {
                info = GameManager.levelInformation[i];
            }
            
        }

        // The display name comes from this level's own levelNamesSO entry; a blank one shows the
        // real name.
        var entry = Array.Find(levelNamesSO.levelNames, n => n.loadName == level);
        var name = entry.displayName == "" ? levelNames[level] : entry.displayName;

        levelNameLabel.text = name;

        if (info != null)
        {
            TimeSpan t = TimeSpan.FromSeconds(info.time);
            // The first eight characters keep hh:mm:ss and drop any fraction. For example, 83.5
            // seconds gives "00:01:23.5000000", then "00:01:23", then "00.01.23".
            string timeText = t.ToString();
            timeText = timeText.Substring(0, 8);
            timeText = timeText.Replace(':', '.');

            skullyCounter.text = $"Skullies: {info.skulliesFound}/{info.totalSkullies}";
            secretCounter.text = $"Secrets: {info.secretsFound}/{info.totalSecrets}";
            timeCounter.text = $"Time: {timeText}";
        }
        else
        {
            skullyCounter.text = "N/A";
            secretCounter.text = "N/A";
            timeCounter.text = "N/A";
        }

    }

    public void LoadLevel()
    {
        if (loading) { return; }

        // Setting loading switches Update to its fade-and-load branch, which loads
        // levelInQuestion, so that property must be set before this call.
        loading = true;
        PauseScript.CanPause = false;
        

        foreach (var b in buttons)
        {
            // Disables the Button components, not their objects, so the buttons stay visible but
            // can't be pressed during the fade.
            b.enabled = false;
        }
    }

    void SetupLevelNames()
    {
        for (int i = 0; i < levelNamesSO.levelNames.Length; i++)
        {
            var value = levelNamesSO.levelNames[i];

            // Dictionary.Add throws ArgumentException on a duplicate loadName, so each loadName in
            // levelNamesSO must be unique.
            levelNames.Add(value.loadName, value.realName);
        }
    }

    public enum SpawnLocations
    {
        Welcome,
        ChapterEntrance,
        C1,
        C2,
        C3
    }
}
