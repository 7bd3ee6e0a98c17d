/*
 * Runs three scripted sequences: an elevator knockout that leads into a full-screen video, a
 * finale that ends the level, and the level-change fade. ElevatorRoutine flashes the segment
 * handler's blackout overlay and then starts PlayVideo. PlayVideo hides and freezes the player,
 * fades the master volume and plays the video with its FMOD sound, which the player can skip by
 * holding a button. Afterwards it hands the player back, moves to segment 1 and restores combat.
 * StartFinale clears save beacons and calls EndLevel, which fades blackoutImage to black around
 * the end-game manager's FinishLevel call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using FMODUnity;
using TMPro;

public class L6Sequence : MonoBehaviour
{
    [EventRef] public string knockoutLine;
    public LevelSegmentHandler segmentHandler;
    public StudioEventEmitter musicEmitter;
    public StudioEventEmitter videoSound;
    public float waitToFade;
    public Image blackoutImage;
    public VideoPlayer videoPlayer;
    [EventRef] public string videoPlayerSound;
    public float knockoutMidDensity = 0.4f;
    public float knockoutBlackoutSpeed = 5;
    public float blackoutSpeed = 0.75f;
    public float waitToChangeLevelAfterFade = 0.75f;
    public Image skipCircle;
    public TextMeshProUGUI skipText;
    /// <summary>
    /// Only the alpha channel is set, so adding multiples of it fades the overlay without changing
    /// its black colour.
    /// </summary>
    Color alphaStep = new Color(0, 0, 0, 1);
    public void EndLevel()
    {
        // The inventory is switched off before the fade starts, so it stays off through
        // ChangeRoutine.
        PlayerReferences.instance.inventory.enabled = false;
        StartCoroutine(ChangeRoutine());

    }
    
    public void PlayVideoCall()
    {

        StartCoroutine(PlayVideo());
    }

    public void StartElevatorSequence()
    {
        StartCoroutine(ElevatorRoutine());
    }

    IEnumerator ElevatorRoutine()
    {
        // These flags stay false until PlayVideo turns them back on at its end.
        PlayerReferences.instance.melee.canMelee = false;
        PlayerReferences.instance.gunScript.canShoot = false;
        PlayerReferences.instance.inventory.canSwap = false;
        RuntimeManager.PlayOneShot(knockoutLine, Vector3.zero);
        // At knockoutBlackoutSpeed 5 and 60 fps, alpha rises by about 0.083 a frame, so it passes
        // 0.4 in about five frames, drops back to zero, and then goes fully dark.
        while (segmentHandler.blackout.color.a < knockoutMidDensity)
        {
            segmentHandler.blackout.color += alphaStep * knockoutBlackoutSpeed * Time.deltaTime;
            yield return null;
        }
        while (segmentHandler.blackout.color.a > 0)
        {
            segmentHandler.blackout.color -= alphaStep * knockoutBlackoutSpeed * Time.deltaTime;
            yield return null;
        }

        while (segmentHandler.blackout.color.a < 1)
        {
            segmentHandler.blackout.color += alphaStep * knockoutBlackoutSpeed * Time.deltaTime;
            yield return null;
        }
        PlayVideoCall();

    }

    public void StartFinale()
    {
        StartCoroutine(FinaleRoutine());
    }
    IEnumerator FinaleRoutine()
    {
        // Each search by name destroys only the first match, and only when one exists.
        if (GameObject.Find("Save Beacon Instance"))
        {
            Destroy(GameObject.Find("Save Beacon Instance"));
        }
        if (GameObject.Find("Save Beacon(Clone)"))
        {
            Destroy(GameObject.Find("Save Beacon(Clone)"));
        }
        
        yield return new WaitForSeconds(waitToFade);
   
        EndLevel();
    }
    IEnumerator PlayVideo()
    {
        GameManager.ShowingTutorial = true;
        // At blackoutSpeed 0.75, alpha goes from 0 to 0.95 in about 1.27 seconds.
        while (blackoutImage.color.a < 0.95f)
        {
            blackoutImage.color += Color.black * Time.deltaTime * blackoutSpeed;
            yield return null;
        }
        yield return new WaitForSeconds(1.75f);
        blackoutImage.color = Color.black;
        // Every MonoBehaviour on the player is disabled before the object itself, and the same
        // loop after the video turns them all back on.
        foreach(MonoBehaviour monoBehaviour in PlayerReferences.instance.playerGameObject.GetComponents<MonoBehaviour>())
        {
            monoBehaviour.enabled = false;
        }
        PlayerReferences.instance.gameCanvas.SetActive(false);
        PlayerReferences.instance.playerGameObject.SetActive(false);
        // This object's own camera shows the video while the player, with its camera, is inactive.
        GetComponent<Camera>().enabled = true;
        PauseScript.CanPause = false;
        System.GC.Collect(0);
        float volume = -1;
        float orig;
        // The first read keeps the starting volume, so it can be restored once every sound has
        // been stopped.
        RuntimeManager.GetVCA("vca:/Master VCA").getVolume(out orig);
        RuntimeManager.GetVCA("vca:/Master VCA").getVolume(out volume);
        // The volume falls by 0.75 a second, so from 1 it reaches zero in about 1.33 seconds.
        while (volume > 0)
        {
            RuntimeManager.GetVCA("vca:/Master VCA").setVolume(volume - (Time.deltaTime * 0.75f));
            RuntimeManager.GetVCA("vca:/Master VCA").getVolume(out volume);
            yield return null;
        }

        GameManager.StopAllMusicAndSounds();
        RuntimeManager.GetVCA("vca:/Master VCA").setVolume(orig);
        blackoutImage.color = new Color(0,0,0,0);
        videoPlayer.Prepare();
        // The loop waits until the video is prepared and the FMOD event reports PLAYING before the
        // picture starts, so that picture and sound begin close together.
        while(!videoPlayer.isPrepared)
        {
            yield return null;
        }
        videoSound.Play();
        FMOD.Studio.PLAYBACK_STATE state;
        videoSound.EventInstance.getPlaybackState(out state);
        while (state != FMOD.Studio.PLAYBACK_STATE.PLAYING)
        {
            videoSound.EventInstance.getPlaybackState(out state);
            yield return null;
        }
        
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        videoPlayer.Play();
        float skipTime = 1.75f;
        // Skipping is not possible during the first ten seconds of the video.
        yield return new WaitForSeconds(10);
        // skipTime starts at 1.75, drains while Escape or joystick button 0 is held and refills
        // when released. Fill is 1 - skipTime/1.75; after 0.875 seconds of holding it is 0.5.
        // Below zero, both video and sound stop, isPlaying turns false and the loop ends.
        while (videoPlayer.isPlaying)
        {
            if (Input.GetKey(KeyCode.Escape) || Input.GetKey(KeyCode.JoystickButton0))
            {
                skipTime -= Time.deltaTime;
            }
            else if (skipTime < 1.75f)
            {
                skipTime += Time.deltaTime;
            }
            if(skipTime < 1.75f)
            {
                // While the button is held, the hint text fades in only up to half alpha, and it
                // fades out again once skipTime is full.
                if(skipText.color.a < 0.5f)
                {
                    skipText.color += Color.white * Time.deltaTime;
                }
                if (skipTime > 0)
                {
                    skipCircle.fillAmount = Mathf.Abs((skipTime / 1.75f) - 1);
                }
                else
                {
                    skipCircle.fillAmount = 0;
                }
            }
            else
            {
                if (skipText.color.a > 0.05f)
                {
                    skipText.color -= Color.white * Time.deltaTime;
                }
                skipCircle.fillAmount = 0;
            }
            if (skipTime < 0)
            {
                videoSound.Stop();
                videoPlayer.Stop();
            }
            yield return null;
        }
        skipText.enabled = false;
        skipCircle.enabled = false;
        videoPlayer.Stop();
        blackoutImage.color = new Color(0,0,0,1);
        PlayerReferences.instance.playerGameObject.SetActive(true);
        foreach (MonoBehaviour monoBehaviour in PlayerReferences.instance.playerGameObject.GetComponents<MonoBehaviour>())
        {
            monoBehaviour.enabled = true;
        }
        PlayerReferences.instance.gameCanvas.SetActive(true);
        // The cutscene camera is switched off one frame after the player is back, so a camera is
        // rendering on every frame in between.
        yield return new WaitForEndOfFrame();
        GetComponent<Camera>().enabled = false;
        // ChangeSegment(1) teleports the player to segment 1's spawn, using that segment's own
        // fade.
        FindObjectOfType<LevelSegmentHandler>().ChangeSegment(1);
        PlayerReferences.instance.movement.canMove = true;
        GameManager.ShowingTutorial = false;
        PauseScript.CanPause = true;
        musicEmitter.Play();
        PlayerReferences.instance.melee.canMelee = true;
        PlayerReferences.instance.gunScript.canShoot = true;
        PlayerReferences.instance.inventory.canSwap = true;
    }
    IEnumerator ChangeRoutine()
    {
        while (blackoutImage.color.a < 0.95f)
        {
            blackoutImage.color += Color.black * Time.deltaTime * blackoutSpeed;
            yield return null;
        }
        blackoutImage.color = Color.black;
        // FinishLevel runs while the screen is fully black, and the overlay clears afterwards.
        yield return new WaitForSeconds(waitToChangeLevelAfterFade);
        PlayerReferences.instance.endGameManager.FinishLevel();
        while (blackoutImage.color.a > 0.05f)
        {
            blackoutImage.color -= Color.black * Time.deltaTime * blackoutSpeed;
            yield return null;
        }
        blackoutImage.color = new Color(0, 0, 0, 0);
    }
}
