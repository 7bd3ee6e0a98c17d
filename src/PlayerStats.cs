/*
 * Holds the player's health, armor and keys and drives the HUD that shows them. Each frame, Update
 * clamps and ticks the stats, refreshes the HUD through UpdateUI and picks the bust animator from
 * health. In dev builds it also reads typed input into cheat buffers. Damage enters through
 * DoDamage, which Bleed, Crush and outside callers use, and when health reaches zero Update calls
 * Die. Awake decides whether entering the scene should autosave and Start performs that save two
 * frames later, while LoadHealth and SaveHealth move health and armor to and from a binary file
 * per save slot.
 */
using System;
using System.Collections;
using System.IO;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

public class PlayerStats : MonoBehaviour
{
    [Header("Stats")]
    public int health;

    public int armor;

    [Header("Keys")]
    public bool blueKey;

    public bool greenKey;

    public bool pinkKey;

    public Sprite blueKeyNotif;

    public Sprite greenKeyNotif;

    public Sprite pinkKeyNotif;
    
    [Header("References")] [EventRef] public string keyCollectSound;

    [EventRef] public string highHealthDamage;

    [EventRef] public string warningSound;

    [EventRef] public string lowHealthDamage;

    [EventRef] public string acidDamageSound;

    public RuntimeAnimatorController damaged1AnimatorController;

    public RuntimeAnimatorController damaged2AnimatorController;

    public RuntimeAnimatorController normalAnimatorController;

    public RuntimeAnimatorController awesreekAnimatorController;

    public Image blueKeyIcon;

    public Image greenKeyIcon;

    public Image pinkKeyIcon;

    public Image keyNotif;

    public Image hurtHud;
    
    public Image TPVignette;

    public Image powerupVignette;

    public GameObject blueAcidCover;

    public TextMeshProUGUI healthText;

    public TextMeshProUGUI armorText;

    public TextMeshProUGUI levelName;

    public GameObject deathObject;

    public DeathCamera deathCamera;

    public Transform lookAheadDeathTransform;

    public TextMeshProUGUI frc;

    public bool bleeding;

    public Animator bustAnim;

    public GameObject lockerPrefab;

    public GameObject[] enemyTypes;
    
    /// <summary>
    /// Set in Awake and read once in Start to decide whether to autosave on entering the scene.
    /// </summary>
    private bool shouldSave;

    public float eldritchWalkingAlphaRemoveAmount = 0.5f;

    private bool awes;

    public Color missingColor = Color.gray;

    public Color collectedColor = Color.white;

    /// <summary>
    /// Seconds between one-point steps when health or armor above 100 decays, or when health
    /// regenerates under bloodFury.
    /// </summary>
    public float healthTickDownTime = 0.75f;

    private int bleedingTimes;

    /// <summary>
    /// Smoothed unscaled frame time used only for the FPS readout.
    /// </summary>
    private float deltaTime;

    /// <summary>
    /// Countdown to the next health step. It starts at 1.5 and PickupHealth resets it to 1.5, so
    /// the first step after a pickup comes later than the ones after it.
    /// </summary>
    private float healthTickDown = 1.5f;

    private float armorTickDown = 1.5f;

    private string awesString = "";

    private string cheatString = "";

    /// <summary>
    /// Target alpha for the hurt overlay. Damage and pickups raise it, UpdateUI decays it and caps
    /// it at 5, so values above 1 keep the overlay fully opaque for longer.
    /// </summary>
    private float hurtHudColorA;

    private Color hurtHudColor = Color.white;

    [HideInInspector] public Color keyNotifColor;

    /// <summary>
    /// Remaining damage buffer in seconds; a negative value means no buffer is running.
    /// </summary>
    private float currentDamageBuffer = -1f;

    /// <summary>
    /// DoNotification clears this for 1.5 seconds so the key notification stays visible before
    /// UpdateUI fades it.
    /// </summary>
    private bool fadeNotification = true;

    /// <summary>
    /// Handle of the running Bleed coroutine, kept so a new bleed or StopBleed can cancel it.
    /// </summary>
    private Coroutine bleedRoutine;

    private bool _eldritchWalking;
    public bool eldritchWalking
    {
        get => _eldritchWalking;
        // Switches the body sprite between transparent and opaque shaders by name. It then moves
        // the alpha of the gun sprite's current color by eldritchWalkingAlphaRemoveAmount and
        // copies that color to the hand, body, gun and both assault rifle sprites. Because the
        // shift is relative, setting true and then false returns the alpha to where it was; with
        // the default 0.5, alpha 1 becomes 0.5 and then 1 again.
        set
        {
            _eldritchWalking = value;
            var shaderToUse = eldritchWalking ? "BRP Transparent Enemy Shader" : "BRP Enemy Shader";

            var sr = movement.graphicPivot.GetComponentInChildren<SpriteRenderer>();

            sr.material.shader = Shader.Find(shaderToUse);

            var col = gunScript.gunSpr.color;

            col = value ? col - new Color(0,0,0,eldritchWalkingAlphaRemoveAmount) : col + new Color(0,0,0,eldritchWalkingAlphaRemoveAmount);

            PlayerReferences.instance.melee.hand.GetComponent<SpriteRenderer>().color = col;
            movement.graphicPivot.GetComponentInChildren<SpriteRenderer>().color = col;
            gunScript.gunSpr.color = col;
            gunScript.assaultRifle1.color = col;
            gunScript.assaultRifle2.color = col;
        }
    }
    public bool bloodFury { get; set; }
    public bool hasPowerup { get; set; }
    /// <summary>
    /// Counts cheats used in the current level. DoCheat increments it and Start resets it to 0.
    /// </summary>
    public static int DidCheat = 0;
    /// <summary>
    /// Shortcuts into the shared PlayerReferences instance, read afresh on each access.
    /// </summary>
    private PlayerReferences references => PlayerReferences.instance;
    private PlayerSaveBeaconSpawn saveBeaconScript => references.playerSaveBeaconSpawn;
    private PickupNotificationScript pickupNotifs => references.notificationScript;
    private PlayerMovement movement => references.movement;
    private GunScript gunScript => references.gunScript;
    private Inventory inv => references.inventory;
    private LevelStats levelStats => references.levelStats;
    private VoiceManager vm => PlayerReferences.instance.voiceManager;
    public Powerup currentPowerup { get; set; }
    public Transform damagedFromPosition { get; set; }
    public bool overrideBustAnim { get; set; }
    public bool invincible { get; set; }

    private void Awake()
    {
        if (!GameManager.LoadingQuickSave)
        {
            shouldSave = true;
        }

        // A stored designation strictly between this scene's build index and the next, such as 3.5
        // in scene 3, marks a save made partway through this level, so entering it does not
        // autosave again. A whole number equal to the index fails the first test and leaves
        // shouldSave as set above.
        if (PlayerPrefs.GetFloat(GameManager.AutoSaveDesignationString) > SceneManager.GetActiveScene().buildIndex)
        {
            if (PlayerPrefs.GetFloat(GameManager.AutoSaveDesignationString) <
                SceneManager.GetActiveScene().buildIndex + 1)
            {
                shouldSave = false;
            }
        }

        // Loads the pause menu additively when no GameManager exists and this is the only loaded
        // scene.
        if (GameManager.instance == null && SceneManager.sceneCount < 2)
            SceneManager.LoadScene("Pause Menu", LoadSceneMode.Additive);
        GameManager.ToggleCursor(false);
        GameManager.GAME_STATE = GameManager.GameState.Playing;

        if (GameManager.instance)
        {
            GameManager.instance.generalSettings.PingSettingsChange();
        }
    }

    /// <summary>
    /// The default of -1 stands for the current scene's build index. A caller can pass another
    /// designation, such as a fractional one that Awake treats as partway through a level.
    /// </summary>
    public void AutoSave(float saveDesignation = -1f)
    {
        if (saveDesignation == -1f)
        {
            saveDesignation = SceneManager.GetActiveScene().buildIndex;
        }
        
        PlayerSaveBeaconSpawn.SaveState(0);
        // Records the designation that Awake compares against on the next scene load.
        PlayerPrefs.SetFloat(GameManager.AutoSaveDesignationString, saveDesignation);
    }

    private IEnumerator Start()
    {
        // The cheat count is per level, so it restarts at zero whenever a level's player starts.
        DidCheat = 0;
        
        levelName.text = levelStats.levelName;

        // Loading a quick save skips the level-name fade.
        if (!GameManager.LoadingQuickSave)
        {
            StartCoroutine(DisplayLevelName());
        }

        PauseScript.CanPause = true;
        
        StartCoroutine(InitGameManager());

        if (shouldSave)
        {
            SlotSaveData.neededExtraObjects.Clear();
            
            // InitGameManager waits one end of frame, so after two of them InitPlayer has already
            // run when AutoSave is called.
            yield return new WaitForEndOfFrame();
            
            yield return new WaitForEndOfFrame();

            AutoSave();
        }
    }

    private IEnumerator InitGameManager()
    {
        yield return new WaitForEndOfFrame();
        
        GameManager.instance.InitPlayer(gameObject);
    }

    /// <summary>
    /// Waits a second and eases the title's alpha toward 1 until it passes 0.95. It then holds for
    /// a second and eases the alpha toward 0 until it is under 0.05, then snaps the title to fully
    /// transparent black.
    /// </summary>
    private IEnumerator DisplayLevelName()
    {
        yield return new WaitForSeconds(1f);
        while (levelName.color.a < 0.95f)
        {
            levelName.color = levelName.color.LerpAlpha(1f, 3f);
            yield return null;
        }

        levelName.color = new Color(levelName.color.r, levelName.color.g, levelName.color.b, 1f);
        yield return new WaitForSeconds(1f);
        while (levelName.color.a > 0.05)
        {
            levelName.color = levelName.color.LerpAlpha(0f, 3f);
            yield return null;
        }

        levelName.color = new Color(0, 0, 0, 0);
    }

    private void Update()
    {
        // While a damage buffer runs, the gun sprite flickers. The remaining time times 100,
        // modulo 3, is above 2 about a third of the time: at 0.539 s this gives 2.9 and the gun
        // shows, at 0.53 s it gives 2 and the gun hides. When the buffer ends, the gun is turned
        // back on.
        if (GameManager.AssistOptions.damageBuffer)
        {
            if (currentDamageBuffer >= 0f)
            {
                currentDamageBuffer -= Time.deltaTime;

                gunScript.gunSpr.enabled = currentDamageBuffer * 100 % 3 > 2;
            }
            else if(!gunScript.gunSpr.enabled)
            {
                gunScript.gunSpr.enabled = true;
            }
        }

        if (invincible)
        {
            // Invincibility keeps health at 100 or more.
            health = health > 100 ? health : 100;
        }

        UpdateUI();

        // Exponential moving average that moves 10% of the way toward the latest unscaled frame
        // time, smoothing the FPS shown.
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;

        if (frc.enabled != GeneralSettings.globalSettings.displayFrameRate)
        {
            frc.enabled = GeneralSettings.globalSettings.displayFrameRate;
        }

        if (frc.enabled)
        {
            var frcValue = 1.0f / deltaTime;
            frc.text = $"FPS - {frcValue:0.}";
        }

        // Both stats are capped at 200 every frame, whatever raised them.
        if (health > 200)
            health = 200;
        if (armor > 200)
            armor = 200;

        // Anything that drops health to 0 or below triggers Die on the next Update. Die
        // deactivates this object, which stops further Updates.
        if (health <= 0)
        {
            Die();
        }


        // Chooses the bust from health unless another animator is forced: 76 or more shows normal,
        // 36 to 75 damaged1, and 35 or less damaged2. Once awes is set, none of these apply.
        if (!overrideBustAnim)
        {
            if (health < 76 && !awes)
            {
                if (health > 35)
                {
                    bustAnim.runtimeAnimatorController = damaged1AnimatorController;
                }
                else
                {
                    bustAnim.runtimeAnimatorController = damaged2AnimatorController;
                }
            }
            else if (!awes)
            {
                bustAnim.runtimeAnimatorController = normalAnimatorController;
            }
        }

        // In dev builds, typed characters feed two rolling buffers: the last 8 for awesString and
        // 16 for cheatString, with one character dropped from the front per frame. Matches are
        // checked before this frame's input is appended, so a code fires on the frame after its
        // last key.
        if (GameManager.IsDev)
        {
            //true cheats
            if (awesString.Length > 8 && !awes)
                awesString = awesString.Substring(1);

            if (cheatString.Length > 16)
                cheatString = cheatString.Substring(1);

            if (awesString == "awesreek" && !awes)
            {
                SetAwesFace();
                DoCheat();
            }

            // Each matched code runs its action and then DoCheat, which empties cheatString so the
            // same code does not fire again next frame.
            if (cheatString.Contains("frespects"))
            {
                NukeEm();
                DoCheat();
            }

            if (cheatString.Contains("amghp"))
            {
                invincible = !invincible;
                DoCheat();
            }

            if (cheatString.Contains("4ever"))
            {
                // Adds 50 to the save beacon count and shows a notification for that amount.
                saveBeaconScript.Notify(50);
                saveBeaconScript.currentSaves += 50;
                DoCheat();
            }

            if (cheatString.Contains("mounlocking"))
            {
                PickupKey("Blue");
                PickupKey("Green");
                PickupKey("Pink");
                DoCheat();
            }

            if (cheatString.Contains("sarapockets"))
            {
                for (var i = 0; i < inv.weapons.Count; i++)
                {
                    inv.weapons[i].found = true;
                }

                DoCheat();
            }

            if (cheatString.Contains("fpgap"))
            {
                // SendMessage calls FillMe on each component of this GameObject that defines it.
                SendMessage("FillMe");
                DoCheat();
            }

            if (!awes)
                awesString += Input.inputString;
            cheatString += Input.inputString;
        }

        // Without a powerup, the vignette fades toward transparent and stops once alpha reaches
        // 0.05 or below.
        var powerupAlpha = powerupVignette.color.a;
        if (powerupAlpha > 0.05f && !hasPowerup)
        {
            var powerupColor = powerupVignette.color;
            powerupColor.a = 0;
            powerupVignette.color = Color.Lerp(powerupVignette.color, powerupColor,
                3f * Time.deltaTime);
        }


        // Health above 100 decays by one point per healthTickDownTime seconds and never goes below
        // 100. With the default 0.75, health of 150 takes about 37.5 seconds to reach 100.
        // Invincibility and bloodFury stop this decay.
        if (health > 100 && !invincible && !bloodFury)
        {
            healthTickDown -= Time.deltaTime;
            if (healthTickDown < 0)
            {
                references.healthTextEffects.Boom();
                healthTickDown = healthTickDownTime;
                health -= 1;
                if (health < 100)
                    health = 100;
            }
        }

        // Under bloodFury, health instead regenerates one point per tick while below 100, sharing
        // the same countdown.
        if (health < 100 && bloodFury)
        {
            healthTickDown -= Time.deltaTime;
            if (healthTickDown < 0)
            {
                references.healthTextEffects.Boom();
                healthTickDown = healthTickDownTime;
                health += 1;
            }
        }

        // Armor above 100 decays the same way, also timed by healthTickDownTime and floored at
        // 100.
        if (armor > 100)
        {
            armorTickDown -= Time.deltaTime;
            if (armorTickDown < 0)
            {
                references.armorTextEffects.Boom();
                armorTickDown = healthTickDownTime;
                armor -= 1;
                if (armor < 100)
                    armor = 100;
            }
        }
    }

    private void SetAwesFace()
    {
        awes = true;
        bustAnim.runtimeAnimatorController = awesreekAnimatorController;
    }

    /// <summary>
    /// Deals 9000 damage to every EnemyStats found in the scene.
    /// </summary>
    private void NukeEm()
    {
        foreach (var eStat in FindObjectsOfType<EnemyStats>())
        {
            eStat.DoDamage(9000);
            cheatString = "";
        }
    }

    /// <summary>
    /// Stops any running bleed first, so only one Bleed coroutine deals damage at a time.
    /// </summary>
    public void BleedCall(int timesToTick, int damage, float timeBetweenTick)
    {
        StopBleed();
        bleedRoutine = StartCoroutine(Bleed(timesToTick, damage, timeBetweenTick));
    }

    /// <summary>
    /// Returns early when no bleed has been started. Otherwise it cancels the routine, clears the
    /// bleeding flag and resets the bust's Bleed parameter.
    /// </summary>
    public void StopBleed()
    {
        if (bleedRoutine == null) return;
        StopCoroutine(bleedRoutine);
        bleeding = false;
        bleedingTimes--;
        bustAnim.SetInteger("Bleed", 0);
    }

    /// <summary>
    /// Deals damage timesToTick times with a wait after each tick, so 3 ticks at 1 second take
    /// about 3 seconds, then ends the bleed itself. Each hit records lookAheadDeathTransform as its
    /// source. While bleeding is true, DoDamage skips the Take Damage animation.
    /// </summary>
    private IEnumerator Bleed(int timesToTick, int damage, float timeBetweenTick)
    {
        bustAnim.SetInteger("Bleed", 1);
        bleeding = true;
        bleedingTimes++;
        
        for (var i = 0; i < timesToTick; i++)
        {
            DoDamage(damage, lookAheadDeathTransform);
            RuntimeManager.PlayOneShot(acidDamageSound);
            yield return new WaitForSeconds(timeBetweenTick);
        }

        StopBleed();
    }

    /// <summary>
    /// Replaces every EnemyStats under the object named Enemies with a lockerPrefab instance at the
    /// enemy's position and a random rotation.
    /// </summary>
    public void DoLockers()
    {
        var gObj = GameObject.Find("Enemies");
        foreach (var enemy in gObj.GetComponentsInChildren<EnemyStats>())
        {
            Instantiate(lockerPrefab, enemy.transform.position, Random.rotation);
            Destroy(enemy.gameObject);
        }
       RuntimeManager.PlayOneShot("event:/Pickups/Skully Full Collect");
    }

    /// <summary>
    /// Dealing the current health plus the armour kills through any armour, and the death camera
    /// as the source marks this as a crush. Die then plays the gib sound instead of the death line.
    /// </summary>
    public void Crush()
    {
        DoDamage(health + armor, deathCamera.transform);
    }

    public void DoRandomizer()
    {
        var gObj = GameObject.Find("Enemies");
        foreach (var enemy in gObj.GetComponentsInChildren<EnemyStats>())
        {
            // Integer Random.Range excludes the upper bound, so every index of enemyTypes can be
            // picked and none past the end.
            Instantiate(enemyTypes[Random.Range(0, enemyTypes.Length)], enemy.transform.position, Random.rotation);
            Destroy(enemy.gameObject);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Touching a Powerup-tagged trigger hands pickup handling to that Powerup.
        if (other.CompareTag("Powerup"))
        {
            other.GetComponent<Powerup>().Pickup();
        }
    }

    /// <summary>
    /// Adds health and armor, each capped at 200. For each positive amount it shows a notification,
    /// tints the overlay and resets that stat's decay countdown to 1.5 seconds. Switching tint
    /// color restarts the overlay alpha from 0. Each pickup adds 0.025 per point, clamped to 0.2
    /// through 1, so 20 health adds 0.5 and 4 adds 0.2.
    /// </summary>
    public void PickupHealth(int h, int a)
    {
        health += h;
        armor += a;
        
        if (health > 200) health = 200;
        
        if (armor > 200) armor = 200;

        if (h > 0)
        {
            pickupNotifs.PopupTextNotif(pickupNotifs.healthGrabNotif, h);
            if (hurtHudColor != new Color(67f, 50f, 173f, hurtHudColor.a))
            {
                hurtHudColorA = 0;
                hurtHudColor = new Color(67f, 50f, 173f, hurtHudColor.a);
            }

            hurtHudColorA += Mathf.Clamp(h * 0.025f, 0.2f, 1f);
            healthTickDown = 1.5f;
        }

        // When both amounts are positive, the armor tint replaces the health tint.
        if (a > 0)
        {
            pickupNotifs.PopupTextNotif(pickupNotifs.armorGrabNotif, a);
            if (hurtHudColor != new Color(Color.green.r, Color.green.g, Color.green.b, hurtHudColor.a))
            {
                hurtHudColorA = 0;
                hurtHudColor = new Color(Color.green.r, Color.green.g, Color.green.b, hurtHudColor.a);
            }

            hurtHudColor = new Color(Color.green.r, Color.green.g, Color.green.b, hurtHudColor.a);
            hurtHudColorA += Mathf.Clamp(a * 0.025f, 0.2f, 1f);
            armorTickDown = 1.5f;
        }

        if (h > 0)
        {
            references.healthTextEffects.Boom();
        }

        if (a > 0)
        {
            references.armorTextEffects.Boom();
        }
    }

    /// <summary>
    /// Passes fromEnemy as false, so dash invincibility does not block this damage.
    /// </summary>
    public void DoDamage(int damageToDeal, Transform hurtFrom)
    {
        DoDamage(damageToDeal, hurtFrom, false);
    }

    /// <summary>
    /// Ignored when the game state is Dead or the player is invincible, and for enemy hits while a
    /// dash is invincible. With the damage buffer option, a hit starts the buffer and any hit
    /// during it is dropped entirely.
    /// </summary>
    public void DoDamage(int damageToDeal, Transform hurtFrom, bool fromEnemy)
    {
        if (GameManager.GAME_STATE == GameManager.GameState.Dead)
        {
            return;
        }

        if (invincible)
        {
            RuntimeManager.PlayOneShot("event:/Misc. SFX/Powerups/Ring of Invincibility/Use");
            return;
        }
        
        if (fromEnemy && movement.currentDashInvincibility > 0)
        {
            RuntimeManager.PlayOneShot("event:/Weapons/Bullet Impact", transform.position);
            return;
        }

        if (GameManager.AssistOptions.damageBuffer)
        {
            if (currentDamageBuffer <= 0)
            {
                currentDamageBuffer = GameManager.instance.assistOptionValuesSO.damageBufferLength;
            }
            else
            {
                return;
            }
        }

        // A null source falls back to lookAheadDeathTransform, giving Die a position for the death
        // camera.
        if(hurtFrom == null)
            hurtFrom = lookAheadDeathTransform;
        
        damagedFromPosition = hurtFrom;
        // The warning plays only when this hit crosses from above 35 to 35 or below, such as 50
        // health taking 20, and not while bleeding.
        if (health - damageToDeal <= 35 && health > 35 && !bleeding)
            RuntimeManager.PlayOneShot(warningSound);
        if (health > 50)
        {
            RuntimeManager.PlayOneShot(highHealthDamage);
            
            vm.painGrunt.PlayClip();
        }
        else
        {
            RuntimeManager.PlayOneShot(lowHealthDamage);
            vm.painGrunt.PlayClip();
        }

        hurtHudColor = new Color(Color.red.r, Color.red.g, Color.red.b, hurtHudColor.a);
        // Each point of damage adds 0.025, but any hit lifts the overlay to at least 0.4 and caps
        // it at 1. For example, 10 damage from 0 gives 0.25, which is raised to 0.4.
        hurtHudColorA += damageToDeal * 0.025f;
        hurtHudColorA = Mathf.Clamp(hurtHudColorA, 0.4f, 1);
        // Picks the bust from the health expected after this hit, using the same 76 and 35 bands
        // as Update.
        if (!overrideBustAnim)
        {
            if (health - damageToDeal < 76 && !awes)
            {
                if (health - damageToDeal > 35 && !awes)
                {
                    bustAnim.runtimeAnimatorController = damaged1AnimatorController;
                }
                else
                {
                    bustAnim.runtimeAnimatorController = damaged2AnimatorController;
                }
            }
            else if(!awes)
            {
                bustAnim.runtimeAnimatorController = normalAnimatorController;
            }
        }

        if (!bleeding)
        {
            bustAnim.Play("Take Damage", 0, 0);
        }
        else
        {
            RuntimeManager.PlayOneShot(acidDamageSound);
        }

        // When armor is larger than the damage, armor absorbs it and health loses half, rounded
        // down: 50 armor taking 30 leaves 20 armor and costs 15 health. Otherwise health loses
        // half the armor plus the overflow: 20 armor taking 50 costs 10 + 30 = 40 health and
        // empties the armor. Health is floored at 0 only in the branch without armor.
        if (armor > 0)
        {
            if (armor > damageToDeal)
            {
                armor -= damageToDeal;
                health -= damageToDeal / 2;
            }
            else
            {
                health -= armor / 2;
                damageToDeal -= armor;
                armor = 0;
                health -= damageToDeal;
            }
        }
        else
        {
            health -= damageToDeal;
            if (health < 0)
                health = 0;
        }
    }

    /// <summary>
    /// Sets the key flag and icon, and shows the notification at full opacity for 1.5 seconds
    /// before UpdateUI fades it. An unrecognised name still shows the notification with its
    /// previous sprite and plays the sound.
    /// </summary>
    public void PickupKey(string key)
    {
        if (key == "Blue")
        {
            blueKey = true;
            blueKeyIcon.color = collectedColor;
            keyNotif.sprite = blueKeyNotif;
        }

        if (key == "Pink")
        {
            pinkKey = true;
            pinkKeyIcon.color = collectedColor;
            keyNotif.sprite = pinkKeyNotif;
        }

        if (key == "Green")
        {
            greenKey = true;
            greenKeyIcon.color = collectedColor;
            keyNotif.sprite = greenKeyNotif;
        }

        StartCoroutine(DoNotification());
        keyNotifColor = Color.white;
        
        RuntimeManager.PlayOneShot(keyCollectSound);
    }

    /// <summary>
    /// Any name other than the three colors changes nothing.
    /// </summary>
    public void LoseKey(string key)
    {
        if (key == "Blue")
        {
            blueKey = false;
            blueKeyIcon.color = missingColor;
        }

        if (key == "Pink")
        {
            pinkKey = false;
            pinkKeyIcon.color = missingColor;
        }

        if (key == "Green")
        {
            greenKey = false;
            greenKeyIcon.color = missingColor;
        }
    }
    
    public void ClearPowerups()
    {
        if (currentPowerup)
        {
            currentPowerup.Finish();
        }
    }

    /// <summary>
    /// Writes the texts only when a value changed. The overlay alpha decays by 0.5 per second, so a
    /// full 1 clears in two seconds.
    /// </summary>
    private void UpdateUI()
    {
        if (healthText.text != health.ToString())
            healthText.text = health.ToString();
        if (armorText.text != armor.ToString())
            armorText.text = armor.ToString();
        if (hurtHudColor.a != hurtHudColorA)
        {
            hurtHudColor.a = hurtHudColorA;
            hurtHud.color = hurtHudColor;
        }

        if (hurtHudColorA > 0)
        {
            hurtHudColorA -= Time.deltaTime * 0.5f;
        }
        else
        {
            hurtHudColorA = 0;
        }

        if (hurtHudColorA > 5)
            hurtHudColorA = 5;

        if (fadeNotification)
            keyNotifColor.a = Mathf.Lerp(keyNotifColor.a, 0, 4f * Time.deltaTime);
        if (keyNotif.color != keyNotifColor)
            keyNotif.color = keyNotifColor;
    }

    public IEnumerator DoNotification()
    {
        fadeNotification = false;
        yield return new WaitForSeconds(1.5f);
        fadeNotification = true;
    }

    /// <summary>
    /// Counts the death and remembers the level in PlayerPrefs, and detaches and shows the death
    /// view positioned from the last damage source. It then disables the player and sets the game
    /// state to Dead, which makes DoDamage ignore further hits.
    /// </summary>
    public void Die()
    {
        var deaths = PlayerPrefs.GetInt("CurrentDeaths");
        deaths++;
        PlayerPrefs.SetString("LastLevelPlayed", SceneManager.GetActiveScene().name);
        PlayerPrefs.SetInt("CurrentDeaths", deaths);
        deathObject.SetActive(true);
        deathCamera.UpdatePosition(damagedFromPosition);
        deathObject.transform.SetParent(null);
        gameObject.SetActive(false);
        GameManager.GAME_STATE = GameManager.GameState.Dead;
        GameManager.StopAllPlayerSounds();
        if (damagedFromPosition != deathCamera.transform)
        {
            var voiceClip = new VoiceClip(PlayerReferences.instance.voiceManager,
                "event:/Player/Caroline/Global/Death", 10, 100f);
            voiceClip.PlayClip();
        }
        else
        {
            RuntimeManager.PlayOneShot("event:/Enemies/Gib", transform.position);
        }
    }

    public void DoCheat()
    {
        // DoCheat also clears cheatString, so a code must be typed again to repeat.
        DidCheat++;
        RuntimeManager.PlayOneShot("event:/Misc. SFX/Secrets/C1 Secret");
        cheatString = "";
    }

    /// <summary>
    /// Reads health, then armor, as two Int32 values from health.visc in the loaded save folder;
    /// slot n uses its Save n subfolder and slot -1 the folder itself. A missing file is first
    /// written from the current values. A pistol start on slot -1 sets 100 health and no armor. A
    /// failed read logs and keeps the defaults of 100 and 0, and the minHealth assist option raises
    /// low health to its minimum.
    /// </summary>
    public void LoadHealth(int slot)
    {
        var filePath = GameManager.appPath + "/" + GameManager.loadedFileName +
                       (slot == -1 ? "" : "/Save " + slot.ToString()) + "/health.visc";
        //if there isnt a save file, make one
        if (!File.Exists(filePath))
        {
            SaveHealth(slot);
        }

        if((GameManager.pistolStart && slot == -1)) {
            health = 100;
            armor = 0;
            return;
        }
        
        var newHealth = 100;
        var newArmor = 0;

        var fs = new FileStream(filePath, FileMode.Open);
        try
        {
            var reader = new BinaryReader(fs);
            newHealth = reader.ReadInt32();
            newArmor = reader.ReadInt32();
        }
        catch (IOException e)
        {
            Debug.Log("Failed to load health. Reason: " + e.Message);
        }
        finally
        {
            fs.Flush();
            fs.Close();
        }

        if (GameManager.AssistOptions.minHealth && newHealth < GameManager.instance.assistOptionValuesSO.minHealth)
        {
            newHealth = GameManager.instance.assistOptionValuesSO.minHealth;
        }
        
        health = newHealth;
        armor = newArmor;
    }

    /// <summary>
    /// Writes health then armor as two Int32 values, the layout LoadHealth reads; FileMode.Create
    /// truncates any existing file.
    /// </summary>
    public void SaveHealth(int slot)
    {
        var healthToSave = health;
        var armorToSave = armor;
        var filePath = GameManager.appPath + "/" + GameManager.loadedFileName +
                       (slot == -1 ? "" : "/Save " + slot.ToString()) + "/health.visc";
        //if there isnt a save file, make one
        if (!File.Exists(filePath) && slot == -1)
        {
            var fileT = File.Create(filePath);
            fileT.Flush();
            fileT.Close();
        }

        var fileStream = new FileStream(filePath, FileMode.Create);
        var writer = new BinaryWriter(fileStream);

        writer.Write(healthToSave);
        writer.Write(armorToSave);

        writer.Flush();
        fileStream.Flush();
        fileStream.Close();
    }
}
