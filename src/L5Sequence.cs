/*
 * Runs a timed ending sequence and keeps a saved music intensity. Start restores the intensity
 * from the music object's save slot. StartRoutine blocks saving, plays the scene sound and starts
 * EndSequence. The coroutine times the dialogue, paired light activations, tube animations, a
 * portal that grows brighter while the camera shakes harder, and a white fade, and then finishes
 * the level. Update does the per-frame portal and shake growth once EndSequence sets shaking.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using FMODUnity;
using UnityEngine.UI;

public class L5Sequence : MonoBehaviour
{
    public GenericSerializationClass musicGeneric;

    [EventRef]
    public string sceneSound;
    public float timeAfterHittingSwitchToPlaySound = 0.5f;
    public float timeToWaitAfterDoorCloses = 0.75f;
    public float timeToWaitBetweenLightActivations = 0.555f;
    public Sprite lightOnSprite;
    public GameObject[] lightsToEnable;
    public float timeToWaitAfterLightsTurnOn = 0.75f;
    [EventRef]
    public string convoLine;
    public Animation[] tubeAnimations;
    public float timeBetweenTubeActivations = 0.5f;
    public float timeToStartShakingScreen = 0.25f;
    public float shakeAmount;
    public float screenShakeIncreaseSpeed = 0.3f;
    public float whiteScreenStartsGrowingIn = 1.25f;
    public Image whiteImage;
    public Canvas whiteCanvas;
    public float whiteScreenIncreaseSpeed = 0.75f;
    public Renderer portalRenderer;
    public float startEmission = 1f, emissionGrowthSpeed = 3f;
    public float endEmission = 7f;

    public StudioEventEmitter musicPlayer; 

    private float _musicIntensity;
    public float musicIntensity
    {
        get
        {
            return _musicIntensity;
        }
        set
        {
            _musicIntensity = value;
            // Every assignment sends the value to the FMOD Intensity parameter and saves it cut to
            // an int, so 75.6 would be saved as 75.
            musicPlayer.EventInstance.setParameterByName("Intensity", value);
            musicGeneric.genericAttributes.specialSerialization[0] = (int)musicIntensity;
        }
    }

    private bool shaking;
    private float currentShakeAmount;
    [SerializeField] private float currentPortalEmission;
    private Material portalMaterial { get { return portalRenderer.material; } }
    private Color baseEmissionColor, currentEmissionColor;
    private CameraShake shakeScript { get { return PlayerReferences.instance.cameraShake; } }
    private void Start() {
        baseEmissionColor = portalMaterial.GetColor("_EmissionColor");
        currentPortalEmission = startEmission;
        musicIntensity = musicGeneric.genericAttributes.specialSerialization[0];
    }
    private void Update() {
        if (shaking) {
            // Lerping by a fraction each frame eases toward endEmission, quickly at first and then
            // more slowly.
            currentPortalEmission = Mathf.Lerp(currentPortalEmission, endEmission, emissionGrowthSpeed * Time.deltaTime);
            // Squaring scales the brightness: emission 1 keeps the base colour, and 7 gives 49
            // times it.
            currentEmissionColor = baseEmissionColor * Mathf.Pow(currentPortalEmission, 2f);
            portalMaterial.SetColor("_EmissionColor", currentEmissionColor);
            currentShakeAmount = Mathf.Lerp(currentShakeAmount, shakeAmount, screenShakeIncreaseSpeed * Time.deltaTime);
            shakeScript.shakeAmount = currentShakeAmount;
            shakeScript.Shake();
        }
    }
    public void StartRoutine() {
        PlayerReferences.instance.playerSaveBeaconSpawn.canSave = false;
        RuntimeManager.PlayOneShot(sceneSound);
        StartCoroutine(EndSequence());
    }
    public void PlayDialogue() {
        VoiceClip convoClip = new VoiceClip(PlayerReferences.instance.voiceManager, convoLine, 9, 100f, 0, null);
        convoClip.PlayClip();
    }
    private void TurnOnLight(int index) {
        lightsToEnable[index].GetComponentInChildren<SpriteRenderer>().sprite = lightOnSprite;
        lightsToEnable[index].GetComponentInChildren<Light>().enabled = true;
    }
    public IEnumerator EndSequence() {
        whiteCanvas.enabled = true;
        shakeScript.shakeAmount = 0;
        // Invoke starts the dialogue after its own delay while the coroutine goes on with its
        // timing.
        Invoke("PlayDialogue", timeAfterHittingSwitchToPlaySound);
        yield return new WaitForSeconds(timeToWaitAfterDoorCloses);

        // Each step lights the entries at i and i + 1, so lightsToEnable needs an even count.
        for (int i = 0; i < lightsToEnable.Length; i += 2) {
            TurnOnLight(i);
            TurnOnLight(i + 1);
            yield return new WaitForSeconds(timeToWaitBetweenLightActivations);
        }

        yield return new WaitForSeconds(timeToWaitAfterLightsTurnOn);

        for (int i = 0; i < tubeAnimations.Length; i ++) {
            tubeAnimations[i].Play();
            yield return new WaitForSeconds(timeBetweenTubeActivations);
        }

        yield return new WaitForSeconds(timeToStartShakingScreen);
        portalRenderer.enabled = true;
        shaking = true;

        yield return new WaitForSeconds(whiteScreenStartsGrowingIn);
        while (whiteImage.color.a < 0.98f) {
            // White is added to every channel, alpha included; at speed 0.75, alpha goes from 0
            // past 0.98 in about 1.3 s, and the colour is then set to full white.
            whiteImage.color += (Color.white * whiteScreenIncreaseSpeed) * Time.deltaTime;
            yield return null;
        }

        whiteImage.color = Color.white;

        PlayerReferences.instance.endGameManager.FinishLevel();
        // Sets intensity 75, which the setter also saves into the music object's save slot.
        Invoke("SetMusicIntensity", 0);
    }

    private void SetMusicIntensity() {
        musicIntensity = 75;
    }
}
