/*
 * Runs a scripted boss encounter as a chain of coroutines. Initialize starts ScreenSegment, which
 * hands off to PutScreenUp, which hands off to BossLowering. DestroyScreen cuts the chain and runs
 * GetMad, which joins it again at PutScreenUp. Progress is kept in GenericSerializationClass
 * slots: slot 0 is set to 1 once the fight has begun, and slot 1 holds the music intensity as an
 * int. Start restores both after quick-save loading finishes. AlarmSequence runs on its own and
 * tints the ambient light each frame to match a sync sprite.
 */
using System.Collections;
using UnityEngine;

public class BossSequenceScript : MonoBehaviour
{
    public L7BossScreen bossScreen;
    public Material crackedScreenMaterial;
    public SpriteChanger[] basicLights;
    public Color ambientColorRed;
    public Color ambiantColorNeutral;
    public Sprite offSprite;
    public Sprite onSprite;
    [FMODUnity.EventRef]
    public string alarmSound;
    public SpriteRenderer alarmSyncObject;
    public Door screenLift;
    public Door bossLift;
    public L7Crushers[] crushers;
    public VoiceManagerEventEmitter conversation;
    public VoiceManagerEventEmitter madConversation;
    public BansheeProjectileManager projectileManager;
    public Animator screenAnimation;
    public BossManager bossManager;
    public GameObject healthBarObject;
    public Door[] quarterDoors;
    public FMODUnity.StudioEventEmitter musicPlayer;

    private AmmoSpawner ammoSpawner;
    private float _musicIntensity;
    private GenericSerializationClass genericSerializationClass;
    private EnemyHealthBar bossHealthbar;

    /// <summary>
    /// Every write goes through this setter. It pushes the value to the FMOD "Intensity" parameter
    /// and stores the truncated int in slot 1. It spawns ammo only when the value equals exactly
    /// 75. For example, 75.5 is stored as 75 but spawns nothing.
    /// </summary>
    public float musicIntensity
    {
        get { return _musicIntensity; }
        set
        {
            _musicIntensity = value;
            musicPlayer.EventInstance.setParameterByName("Intensity", value, false);
            genericSerializationClass.genericAttributes.specialSerialization[1] = (int)musicIntensity;
            if (value == 75f)
                ammoSpawner.Spawn();
        }
    }

    IEnumerator Start()
    {
        genericSerializationClass = GetComponent<GenericSerializationClass>();
        ammoSpawner = FindObjectOfType<AmmoSpawner>();
        bossHealthbar = healthBarObject.GetComponent<EnemyHealthBar>();

        // Saved slots are read only after quick-save loading ends. Slot 0 equal to 1 means the
        // fight began, as set at the end of BossLowering; the music intensity in slot 1 comes
        // back either way.
        while (GameManager.LoadingQuickSave)
            yield return null;

        if (genericSerializationClass.genericAttributes.specialSerialization[0] == 1)
        {
            LoadFromSave();
        }
        // Assigning through the property, not the field, also updates FMOD. If the saved value is
        // 75, this spawns ammo again.
        if (genericSerializationClass.genericAttributes.specialSerialization[1] != (int)musicIntensity)
        {
            musicIntensity = genericSerializationClass.genericAttributes.specialSerialization[1];
        }
    }

    private void Update()
    {
        if (GameManager.IsDev && Input.GetKeyDown(KeyCode.End))
        {
            conversation.Stop();
        }
    }

    public void LoadFromSave()
    {
        // On resume, saving from the beacon is switched off and the health bar is shown, matching
        // the state BossLowering leaves behind.
        PlayerReferences.instance.playerSaveBeaconSpawn.canSave = false;
        healthBarObject.SetActive(true);
    }

    public void Initialize()
    {
        StartCoroutine(ScreenSegment());
    }

    void ToggleQuarterDoors(bool open)
    {
        foreach (Door door in quarterDoors)
            door.ToggleOpen(open);
    }

    /// <summary>
    /// Only the first door is checked; it stands in for the whole set.
    /// </summary>
    bool QuarterDoorsMoving()
    {
        return !quarterDoors[0].doneMoving;
    }

    IEnumerator ScreenSegment()
    {
        ToggleQuarterDoors(true);
        yield return new WaitForSeconds(2.25f);
        screenLift.ToggleOpen(true);
        // The two frame waits come before doneMoving is polled, so the poll sees the movement that
        // ToggleOpen just started rather than the flag from before it.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        while (!screenLift.doneMoving)
            yield return null;

        projectileManager.ToggleBossLights(true);
        conversation.Play();
        yield return new WaitForSeconds(0.25f);
        bossScreen.enabled = true;
        screenAnimation.Play("Play", 0, 0f);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        // The screen stays enabled for about 50 seconds plus two frames. After that, the coroutine
        // still waits for the conversation itself to end.
        yield return new WaitForSeconds(50f);
        bossScreen.enabled = false;
        while (conversation.IsPlaying())
            yield return null;

        StartCoroutine(PutScreenUp());
    }

    IEnumerator PutScreenUp()
    {
        bossScreen.enabled = false;
        yield return new WaitForSeconds(1.15f);
        // The closed height is changed before closing, so the screen stops at 70.75 rather than at
        // its earlier closed position.
        screenLift.ChangeClosedYPosition(70.75f);
        projectileManager.ToggleBossLights(false);
        screenLift.ToggleOpen(false);
        yield return new WaitForSeconds(4.15f);
        ToggleQuarterDoors(false);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        while (!quarterDoors[0].doneMoving)
            yield return null;

        StartCoroutine(BossLowering());
    }

    /// <summary>
    /// Called only through DestroyScreen. It swaps in the cracked material, plays the angry
    /// conversation, then rejoins the normal chain at PutScreenUp.
    /// </summary>
    IEnumerator GetMad()
    {
        conversation.Stop();
        screenAnimation.GetComponent<Renderer>().material = crackedScreenMaterial;
        yield return new WaitForSeconds(1.5f);
        madConversation.Play();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        while (madConversation.IsPlaying())
            yield return null;

        StartCoroutine(PutScreenUp());
    }

    IEnumerator BossLowering()
    {
        bossLift.ToggleOpen(true);
        while (!quarterDoors[0].doneMoving)
            yield return null;

        yield return new WaitForSeconds(1.85f);
        ToggleQuarterDoors(true);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        healthBarObject.SetActive(true);
        while (!bossLift.doneMoving)
            yield return null;

        foreach (L7Crushers crusher in crushers)
            crusher.FirstLower();

        healthBarObject.SetActive(true);
        projectileManager.ToggleBossLights(true);
        // Slot 0 is marked only after the crushers drop, so a save made from here on makes Start
        // call LoadFromSave.
        genericSerializationClass.genericAttributes.specialSerialization[0] = 1;
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0f);
        PlayerReferences.instance.stats.AutoSave(9.75f);
    }

    public void DestroyScreen()
    {
        // This stops every coroutine on this component, including a running AlarmRoutine, not just
        // the boss chain.
        StopAllCoroutines();
        StartCoroutine(GetMad());
    }

    public void AlarmSequence()
    {
        StartCoroutine(AlarmRoutine());
    }

    public IEnumerator AlarmRoutine()
    {
        yield return new WaitForSeconds(8f);
        foreach (SpriteChanger light in basicLights)
            light.enabled = true;

        FMODUnity.RuntimeManager.PlayOneShot(alarmSound);
        // The loop has no exit. Once started, it only ends when the coroutines are stopped or the
        // object is disabled.
        while (true)
        {
            if (alarmSyncObject.sprite == onSprite)
                RenderSettings.ambientSkyColor = ambientColorRed;
            else
                RenderSettings.ambientSkyColor = ambiantColorNeutral;
            yield return null;
        }
    }
}
