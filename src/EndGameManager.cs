/*
 * Tracks kills, secrets and elapsed time during play and shows them in a toggleable in-game stats
 * line. FinishLevel then turns the level into a score screen. It freezes the game, fades out,
 * starts score music, reveals each stat in turn and slides the buttons in, and the player can skip
 * the reveal. LoadLevel loads the next scene in the background. It holds activation until Update's
 * dark-panel fade passes 1.5, so Update and LoadLevel share _async and darkPanelAlpha. The done
 * flag moves Update from counting time to running the score screen.
 */
using FMOD.Studio;
using FMODUnity;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EndGameManager : MonoBehaviour
{
	public int enemyCount;
	public float time;
    public int secrets;
    public GameObject statsObj;
	/// <summary>
	/// Static, so other scripts can read it. Start clears it, FinishLevel sets it, and
	/// OnApplicationQuit saves progress only while it is set.
	/// </summary>
	public static bool GameEnded = false;
	public TextMeshProUGUI levelNameText;
	public TextMeshProUGUI nextText;
	public GameObject replayButton;
	public GameObject menuButton;

	public TextMeshProUGUI killText;
	public TextMeshProUGUI timeText;
	public TextMeshProUGUI secretsText;
	public TextMeshProUGUI skulliesText;
    public TextMeshProUGUI inGameStatsDisplay;

    private int killedEnemies;
	public Image skullyBar;

	public Image loreImg;
	public Image beastImg;
	public Image modImg;
	public Image darkPanel;

	public ImageFader fader;
	public GameObject exitUI;
	public Animator anim;
	public Transform nextButtons;

	private Vector3 originalButtonsPosition;
    public Vector3 nextButtonsPosition;

    private Camera mainCam;
	public GameObject gunParent;

	public GameObject endscreen;
	public GameObject gamescreen;

    public MonoBehaviour[] behaviours;

    private bool loaded;
    private float darkPanelAlpha;
    private bool showButtons;
    private bool done;
	private bool hasSkipped;

	/// <summary>
	/// Setting kills through this property refreshes the stats line at once; OnEnable writes the
	/// field directly and skips the refresh.
	/// </summary>
	public int KilledEnemies
	{
		get
		{
            return killedEnemies;
		}
		set
		{
			killedEnemies = value;
            UpdateStatText();
		}
	}
	#region Other component getting (){}

	/// <summary>
	/// These read PlayerReferences.instance on every access, so they need that instance to exist
	/// whenever they are used.
	/// </summary>
	private CollectableHandler ch => PlayerReferences.instance.collectableHandler;

	private LevelStats ls => PlayerReferences.instance.levelStats;

	private PickupNotificationScript notifScript => PlayerReferences.instance.notificationScript;

	private Image secretNotificationImage => PlayerReferences.instance.secretNotificationImage;

    #endregion

    private void OnEnable()
	{
        killedEnemies = 0;
		mainCam = Camera.main;
        fader.gameObject.SetActive(true);
		// Fixed off-screen spot that DisplayButtons(false) slides the buttons back to.
		originalButtonsPosition = new Vector3(0,-1000, -26.30643f);
	}

	private void Start()
	{
        GameEnded = false;
        // The animator stays frozen until RevealTexts or a skip sets the speed back to 1.
        anim.speed = 0;

        levelNameText.text = ls.levelName ?? "";   
		
        // The current scene is used as the default, so with no saved key the level counts as the
        // same one. CurrentDeaths is reset only when the player moves to a different level.
        if (PlayerPrefs.GetString("LastLevelPlayed", SceneManager.GetActiveScene().name) != SceneManager.GetActiveScene().name)
        {
            PlayerPrefs.SetString("LastLevelPlayed", SceneManager.GetActiveScene().name);
            PlayerPrefs.SetInt("CurrentDeaths", 0);
        }
		StartCoroutine(UpdateTimeStatText());

    }

    public void PingEnemyCount()
	{
        // Needs an object named "Enemies"; inactive enemies under it count too.
        enemies = GameObject.Find("Enemies").GetComponentsInChildren<EnemyStats>(true);
        enemyCount = enemies.Length;
        SlotSaveData.GetEnemies();
    }

    /// <summary>
    /// Refreshes once a second so the timer keeps moving even when no kill or secret triggers a
    /// refresh.
    /// </summary>
    public IEnumerator UpdateTimeStatText()
	{
        while(true)
		{
            UpdateStatText();
            yield return new WaitForSeconds(1);
		}
	}

	public void UpdateStatText()
	{
        if (!inGameStatsDisplay.gameObject.activeInHierarchy || ls == null)
            return;

        // The default TimeSpan format gives "hh:mm:ss" plus any fraction, and the first 8
        // characters keep whole seconds. For example, 75.5 s gives "00:01:15.5000000", then
        // "00:01:15", then "00.01.15".
        var timeSpan = TimeSpan.FromSeconds(time);
        string timeText = timeSpan.ToString();
        timeText = timeText.Substring(0, 8);
        timeText = timeText.Replace(':', '.');

        inGameStatsDisplay.text = "K - " + (killedEnemies) + "/" + enemyCount
            + "\nS - " + secrets + "/" + ls.secretCount
            + "\nT - " + timeText
            + "\nC - " + PlayerReferences.instance.collectableHandler.collection + "/" + ls.skullyCount;
	}


    public void ChangeHubSpawnLocation(int newLocation) => HubManager.SpawnLocation = (HubManager.SpawnLocations)newLocation;

    private void Update () 
	{
        if(GameManager.instance == null)
            return;

		// Reads the saved display preference once, on the first frame where GameManager exists.
		if(!loaded)
		{
            loaded = true;
            inGameStatsDisplay.gameObject.SetActive(PlayerPrefs.GetInt("In Game Stats Display", 1) != 0);
        }

        if (GameManager.IsDev)
        {
            if (Input.GetKeyDown(KeyCode.RightArrow))
                FinishLevel();
        }


        if(GameManager.GAME_STATE == GameManager.GameState.Playing)
		{
            // In the hub the stats line is forced off. Elsewhere the show-stats key flips it and
            // saves the new state.
            if (GameManager.InHub)
            {
                if (inGameStatsDisplay.gameObject.activeInHierarchy)
                    inGameStatsDisplay.gameObject.SetActive(false);
            }
            else if (InputSetup.GetKeyDown(InputSetup.IsKey(InputSetup.ShowStatsKey)))
            {
                inGameStatsDisplay.gameObject.SetActive(!inGameStatsDisplay.gameObject.activeInHierarchy);
                PlayerPrefs.SetInt("In Game Stats Display", inGameStatsDisplay.gameObject.activeInHierarchy ? 1 : 0);
            }
        }

        // Once background loading passes 0.8, the panel's alpha climbs 1.5 per second. LoadLevel
        // waits for the value to pass 1.5, which is about one second after it starts from 0.
        if (_async != null)
        {
            if (_async.progress > 0.8f)
            {
                darkPanel.color = new Color(0, 0, 0, darkPanelAlpha);
                darkPanelAlpha += Time.deltaTime * 1.5f;
            }
        }

		// Time counts only until the score screen begins.
		if (!done)
			time += Time.deltaTime;
		else
		{
			// When the reveal's final "Next" trigger reaches that state, the buttons start sliding
			// in, once only.
			if(anim.GetCurrentAnimatorStateInfo(0).IsName("Next"))
			{
				if (!showButtons)
				{
					showButtons = true;
					displayPanelsRoutine = StartCoroutine(DisplayButtons());
				}
			}
			
			// A single skip stops the staged reveal, fills every stat at once and runs the
			// animation at full speed.
			if(InputSetup.GetKeyDown(InputSetup.IsKey(InputSetup.InteractKey)) && !hasSkipped)
			{
				hasSkipped = true;
                RuntimeManager.PlayOneShot("event:/Weapons/Flayer Shot 2");
                if(displayTextsRoutine != null)
					StopCoroutine(displayTextsRoutine);
                // The buttons start here only if Update has not already started them.
                if (displayPanelsRoutine == null)
                    StartCoroutine(DisplayButtons());
                anim.speed = 1;
				darkPanel.color = new Color(0,0,0,0);

                var timeSpan = TimeSpan.FromSeconds(time);
                // Hours are dropped and the fraction is shrunk. For example, 75.5 s gives
                // "00:01:15.5000000", then Substring(3,9) gives "01:15.500". That becomes
                // "01.15.500", and the size tag is inserted before "500" so the milliseconds show
                // at 75% size.
                string timeText = timeSpan.ToString(@"hh\:mm\:ss\.fffffff");
                timeText = timeText.Substring(3, 9);
                timeText = timeText.Replace(":", ".");
                timeText = timeText.Insert(6, "<size=" + (this.timeText.fontSize * 0.75f).ToString() + ">");

                this.timeText.text = "Time - " + timeText;
				killText.text = "Kills -  " + killedEnemies + " of " + enemyCount;
                secretsText.text = "Secrets -  " + secrets + " of " + ls.secretCount;
				skulliesText.text = "Skullies -  " + ch.collection + " of " + ls.skullyCount;
				anim.SetTrigger("Next");
			}
		}

		// Collection progress sets the bar. For example, 3 of 4 gives 0.75, which lights both the
		// lore and beast images. Nothing here dims them again.
		skullyBar.fillAmount = (float)ch.collection / ls.skullyCount;

		if(skullyBar.fillAmount >= 0.5f)
			loreImg.color = Color.white;
		if (skullyBar.fillAmount >= 0.75f)
			beastImg.color = Color.white;
		if (skullyBar.fillAmount >= 1)
			modImg.color = Color.white;
	}

		/// <summary>
		/// When showing, it waits 0.75 s, then eases the buttons toward the target by 7×deltaTime
		/// per frame until they are within 0.01. In both directions it then enables focus on the
		/// third child.
		/// </summary>
		IEnumerator DisplayButtons(bool should = true)
		{
        Vector3 target = should ? nextButtonsPosition : originalButtonsPosition;

            if (should)
                yield return new WaitForSeconds(0.75f);
            while (Vector3.Distance(target, nextButtons.localPosition) > 0.01f)
			{
                nextButtons.localPosition = Vector3.Lerp(nextButtons.localPosition, target, 7f * Time.deltaTime);
				yield return null;
			}
		    nextButtons.GetChild(2).GetComponent<FocusOnEnable>().enabled = true;
		}

		/// <summary>
		/// Fades the panel from black until alpha falls below 0.1 and then clears it. It starts the
		/// animator and waits until the animation is 90% done. It then writes time, kills, secrets
		/// and skullies 0.75 s apart, each with a sound, and finally fires the "Next" trigger that
		/// Update watches for.
		/// </summary>
		IEnumerator RevealTexts()
		{
			darkPanel.color = Color.black;
			while (darkPanel.color.a > 0.1f)
			{
				darkPanel.color = darkPanel.color.LerpAlpha(0, 3f);
				yield return null;
			}
			darkPanel.color = new Color(0,0,0,0);
			yield return new WaitForSeconds(0.75f);
			anim.speed = 1;
			var waitBetweenReveals = 0.75f;

            var timeSpan = TimeSpan.FromSeconds(time);
            string timeText = timeSpan.ToString(@"hh\:mm\:ss\.fffffff");
            timeText = timeText.Substring(3, 9);
            timeText = timeText.Replace(":", ".");
            timeText = timeText.Insert(6, "<size=" + (this.timeText.fontSize * 0.75f).ToString() + ">");

            while (anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.9f)
				yield return null;
			this.timeText.text = "Time - " + timeText;
            RuntimeManager.PlayOneShot("event:/Weapons/Flayer Shot 2");
            yield return new WaitForSeconds(waitBetweenReveals);
            RuntimeManager.PlayOneShot("event:/Weapons/Flayer Shot 2");
            killText.text = "Kills -  " + killedEnemies + " of " + enemyCount;
            yield return new WaitForSeconds(waitBetweenReveals);
            RuntimeManager.PlayOneShot("event:/Weapons/Flayer Shot 2");
            secretsText.text = "Secrets -  " + secrets + " of " + ls.secretCount;
            yield return new WaitForSeconds(waitBetweenReveals);
            RuntimeManager.PlayOneShot("event:/Weapons/Flayer Shot 3");

            skulliesText.text = "Skullies -  " + ch.collection + " of " + ls.skullyCount;
			yield return new WaitForSeconds(waitBetweenReveals);

			anim.SetTrigger("Next");
		}

	/// <summary>
	/// Kept so the skip in Update can stop the staged reveal.
	/// </summary>
	private Coroutine displayTextsRoutine;
    private Coroutine displayPanelsRoutine;

    /// <summary>
    /// Flashes the notification, counts the secret, refreshes the stats line and plays the level's
    /// secret sound.
    /// </summary>
    public void FoundSecret()
	{
        notifScript.FlashImage(secretNotificationImage, secretNotificationImage.sprite);
        secrets++;
        UpdateStatText();
        RuntimeManager.PlayOneShot(PlayerReferences.instance.levelStats.secretSound);
    }
    public string scoreScreenMusic => ls.scoreScreenMusic;
    private EventInstance music;

    private EnemyStats[] enemies;
    public void FinishLevel()
	{
        // Clears the finished flag unless the story is at the C2Interim point.
        if (GameManager.HasFinishedEA && GameManager.progression != StoryProgression.C2Interim)
        {
            GameManager.HasFinishedEA = false;
            PlayerPrefs.SetInt("Finished", 0);
        }

		// On a chapter's last level only the next button stays, relabelled.
		if(ls.lastLevel)
		{
			replayButton.SetActive(false);
			menuButton.SetActive(false);
			nextText.text = "Finish Chapter";
		}

        SlotSaveData.neededExtraObjects.Clear();

		GameManager.GAME_STATE = GameManager.GameState.ScoreScreen;
		GameEnded = true;
        GameManager.StopAllSounds();

        RuntimeManager.PlayOneShot(ls.finishLevelSound);
		// Saves the level after this one as reached.
		LevelSaveData.SaveLevels((int)ls.levelSave+1);

        PlayerPrefs.SetString("LastLevelPlayed", SceneManager.GetActiveScene().name);
        PlayerPrefs.SetInt("CurrentDeaths", 0);
        ls.UpdateInfo();
        StartCoroutine(FinishRoutine());
	}

    private AsyncOperation _async;

	/// <summary>
	/// Shuts the level down: it disables the listed behaviours, the player's second child Animator
	/// and the player's collider, and removes enemies and billboards. Time.timeScale is 0, so the
	/// waits here use real time. After one real second it swaps to the end screen, restores time,
	/// sets done, starts the reveal, reloads story progression from the saved levels and deletes
	/// the "Save 0" folder.
	/// </summary>
	public IEnumerator FinishRoutine()
	{
		if (scoreScreenMusic != "")
			ls.GetComponent<StudioEventEmitter>().Stop();
		foreach (var item in behaviours)
		{
			item.enabled = false;
		}
		PlayerReferences.instance.playerGameObject.GetComponentsInChildren<Animator>()[1].enabled = false;
		PlayerReferences.instance.playerGameObject.GetComponent<Collider>().enabled = false;
		Destroy(GameObject.Find("Enemies"));
		var billboards = FindObjectsOfType<Billboard>();
		for (int i = 0; i < billboards.Length; i++)
		{
			Destroy(billboards[i].gameObject);
		}

		Time.timeScale = 0;
		// Runs while the game is frozen because ImageFader steps with unscaled time.
		fader.Fade(255, 0.025f);

		yield return new WaitForSecondsRealtime(0.5f);

		if (scoreScreenMusic != "")
			music = RuntimeManager.CreateInstance(scoreScreenMusic);
		
		music.start();

		yield return new WaitForSecondsRealtime(0.5f);

		gamescreen.SetActive(false);
		endscreen.SetActive(true);
		Time.timeScale = 1;
		done = true;
		GameManager.ToggleCursor(true);
		displayTextsRoutine = StartCoroutine(RevealTexts());
		GameManager.progression = (StoryProgression)LevelSaveData.LoadLevels();

		GameManager.DeleteFolder(GameManager.appPath + "/" + GameManager.loadedFileName, "Save 0");
	}



	/// <summary>
	/// Called from InteractScript.CanActivate to show or hide the exit prompt.
	/// </summary>
	public void ExitUI(bool yes)
	{
		exitUI.SetActive(yes);
	}

	public void LoadNextLevel()
	{
        StartCoroutine(LoadLevel(ls.nextLevelSceneName));
    }

    public void Replay()
	{
        StartCoroutine(LoadLevel(SceneManager.GetActiveScene().name));
    }

	public void LoadHub()
	{
        PlayerPrefs.SetInt("CurrentDeaths", 0);
        music.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
		GameManager.StopAllMusicAndSounds();
        SceneManager.LoadScene("Menu");
    }

	/// <summary>
	/// Time.timeScale is set back to 1 so the reloaded scene does not start frozen.
	/// </summary>
	public void ReloadQuick()
	{
		Time.timeScale = 1;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        GameManager.StopAllMusicAndSounds();
    }

    public void SaveStuff()
    {
        PlayerReferences.instance.stats.SaveHealth(-1);
        SlotSaveData.SaveSaves();
        PlayerReferences.instance.inventory.SaveWeapons(-1);
    }

    private void OnApplicationQuit()
    {
        if (EndGameManager.GameEnded)
            SaveStuff();
    }

    /// <summary>
    /// Slides the buttons away, plays the exit animation and waits half a real second before
    /// starting the background load. GetComponentsInChildren includes gunParent itself, so it is
    /// hidden along with its children.
    /// </summary>
    public IEnumerator LoadLevel(string level)
	{
        StartCoroutine(DisplayButtons(false));
		anim.SetTrigger("Exit");
        yield return new WaitForSecondsRealtime(0.5f);
		_async = SceneManager.LoadSceneAsync(level);
		levelNameText.text = ls.nextLevelRealName + " Loading...";

        mainCam.enabled = false;
        foreach (var item in gunParent.GetComponentsInChildren<Transform>())
        {
            item.gameObject.SetActive(false);
        }

        yield return new WaitForEndOfFrame();
        music.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        // The menu may activate at once; other scenes are held until the fade finishes.
        if (level != "Menu")
            _async.allowSceneActivation = false;
		else
			_async.allowSceneActivation = true;

        // Unity keeps progress at 0.9 while activation is held, so this waits until loading is
        // done but the scene is not yet shown.
        while (_async.progress < 0.9f)
            yield return null;

        levelNameText.text = ls.nextLevelRealName + " Loaded.";

        // Spins until Update's fade takes darkPanelAlpha past 1.5, then lets the scene activate and
        // stops the audio.
        while (_async.progress > 0.89f)
        {
            if (darkPanelAlpha > 1.5f)
            {
                music.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                music.release();
                PauseScript.CanPause = true;
                _async.allowSceneActivation = true;
                GameManager.StopAllMusicAndSounds();
            }

            yield return null;
        }
    }
}
