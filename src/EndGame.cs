/*
 * Plays the ending video with its sound and lets the player hold Escape or joystick button 0 to
 * skip it. When the video ends it loads the Hub scene at spawn C1. Start is a coroutine that waits
 * for the video to be prepared, plays it, and loops while it runs. Update hides the cursor every
 * frame.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.SceneManagement;

public class EndGame : MonoBehaviour
{
    public VideoPlayer videoPlayer;
    public StudioEventEmitter videoSound;

    public TextMeshProUGUI skipText;
    public Image skipCircle;
    float skipTime = 1.75f;

    public IEnumerator Start()
    {
        float masterVolume = -1;

        Time.timeScale = 1;

        RuntimeManager.GetVCA("vca:/Master VCA").getVolume(out masterVolume);

        // Wait until video is prepared
        videoPlayer.Prepare();

        yield return new WaitForSeconds(0.5f);

        while (!videoPlayer.isPrepared)
        {
            yield return null;
        }

        // Play Video
        videoPlayer.Play();

        // Play Sound
        videoSound.Play();

        yield return new WaitForSeconds(0.5f);

        // skipTime counts down from 1.75 while a skip key is held and back up when it is released.
        // Holding for 1.75 seconds stops the video, which ends this loop.
        while (videoPlayer.isPlaying)
        {
            if (Input.GetKey(KeyCode.Escape) || Input.GetKey(KeyCode.JoystickButton0))
            {
                skipTime -= Time.deltaTime;
            }
            else
            {
                if (skipTime < 1.75f)
                    skipTime += Time.deltaTime;
            }

            if (skipTime < 1.75f)
            {
                // The skip hint fades in to half opacity while a hold is in progress and fades out
                // again when idle.
                if (skipText.color.a < 0.5f)
                    skipText.color += Color.white * Time.deltaTime;

                if (skipTime > 0)
                {
                    // Fill grows from 0 to 1 as the hold goes on. At skipTime 0.875 it is |0.5 -
                    // 1| = 0.5.
                    skipCircle.fillAmount = Mathf.Abs(skipTime / 1.75f - 1);
                }
                else
                {
                    skipCircle.fillAmount = 0;
                }
            }
            else
            {
                if (skipText.color.a > 0.05f)
                    skipText.color -= Color.white * Time.deltaTime;

                skipCircle.fillAmount = 0;
            }

            if (skipTime < 0)
            {
                videoSound.Stop();
                videoPlayer.Stop();
            }

            yield return null;
        }

        skipCircle.enabled = false;
        skipText.enabled = false;

        yield return new WaitForSeconds(0.5f);

        HubManager.SpawnLocation = HubManager.SpawnLocations.C1;
        SceneManager.LoadScene("Hub");
    }

    private void Update()
    {
        GameManager.ToggleCursor(false);
    }
}
