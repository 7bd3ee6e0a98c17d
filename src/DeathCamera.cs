/*
 * Runs the death sequence on a separate camera. On enable it copies the main camera's field of
 * view, turns every billboard to face this camera and sets the menu audio filter. UpdatePosition
 * supplies the transform to watch and starts the slow-motion and blinking-text coroutines. Update
 * turns toward that target. After the one-second delay set in OnEnable, any key starts Continue,
 * which fades out and reloads either a save or the current level.
 */
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DeathCamera : MonoBehaviour
{
    public Image fade;
    public TextMeshProUGUI text;
    public ImageFader fader;

    float t = 0;
    bool continueStarted;

    Transform tracking;

    Billboard[] billboards;

    void OnEnable()
    {
        billboards = FindObjectsOfType<Billboard>();

        RuntimeManager.StudioSystem.setParameterByName("Menu Filter", 1);

        GetComponent<Camera>().fieldOfView = Camera.main.fieldOfView;

        foreach (Billboard billboard in billboards)
        {
            if (billboard)
            {
                billboard.stareAt = transform;
            }
        }

        t = 1;
    }

    public void UpdatePosition(Transform pos)
    {
        tracking = pos;
        StartCoroutine(TimeControl());
        StartCoroutine(NewFadeTarget());
    }

    IEnumerator TimeControl()
    {
        // Time scale drops by half of the real elapsed time, so from 1 it reaches the 0.1 cutoff
        // after about 1.8 real seconds and is then set to 0.
        while (Time.timeScale > 0.1f)
        {
            // Weird error i need to catch
            try
            {
                Time.timeScale -= Time.unscaledDeltaTime * 0.5f;
            }
            catch (System.Exception e)
            {
                Debug.Log("Time dipped too low, please tell Sam Example :( " + e.Message + " ):");
                Time.timeScale = 0.05f;
            }

            // Only fade when switching from projectile to player
            if (tracking != transform)
            {
                // Alpha rises by a quarter per real second, so a full fade from clear takes about
                // four seconds.
                fade.color = new Color(0, 0, 0, fade.color.a + (Time.unscaledDeltaTime * 0.25f));
            }
            else
            {
                fade.color = new Color(0, 0, 0, 255);
            }
            yield return null;
        }

        Time.timeScale = 0f;
    }

    void Update()
    {
        if (!tracking) return;

        t -= Time.unscaledDeltaTime;

        Vector3 pos = tracking.position - transform.position;
        // Zeroing y keeps the look rotation level, so the camera only yaws.
        pos.y = 0f;

        if (tracking && tracking != transform)
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(pos), Time.time * 7f);

        // continueStarted makes sure Continue starts only once.
        if(t < 0 && Input.anyKey && !continueStarted)
        {
            continueStarted = true;
            StartCoroutine(Continue());
        }
    }

    IEnumerator Continue()
    {
        fader.Fade(255, 0.01f);

        yield return new WaitForSecondsRealtime(1f);

        Time.timeScale = 1;

        // When the stored autosave value is below this scene's build index plus one, the slot
        // recorded as Latest Save is loaded and stored as the loading slot. Otherwise the current
        // level restarts.
        if (PlayerPrefs.GetFloat(GameManager.AutoSaveDesignationString) < SceneManager.GetActiveScene().buildIndex + 1)
        {
            GameManager.instance.LoadSave(SlotSaveData.saveScenes.slots[PlayerPrefs.GetInt("Latest Save", 0)]);
            PlayerPrefs.SetInt("Loading Slot", PlayerPrefs.GetInt("Latest Save", 0));
        }
        else
        {
            GameManager.instance.RestartLevel(false);
        }

        RuntimeManager.StudioSystem.setParameterByName("Menu Filter", 0);

        GameManager.StopAllMusicAndSounds();
    }

    IEnumerator NewFadeTarget()
    {
        while (true)
        {
            text.enabled = !text.enabled;
            yield return new WaitForSecondsRealtime(0.75f);
        }
    }
}
