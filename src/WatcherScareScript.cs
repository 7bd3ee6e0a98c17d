/*
 * Screen overlay for watchers. Public properties hold the number of attacking watchers, the
 * damage, the drain timing and the source, and canSee gates the sleeping image and the whispers.
 * While any watcher attacks, Update shakes the camera, raises a damage vignette and starts
 * DamageFlicker, which pulses the awake image and damages the player each time it fades low. While
 * the player can see and is not under attack, a shoot press after the cooldown starts Flicker, a
 * scare that flashes the awake image. The flickering and damageFlickering flags keep the two
 * coroutines from driving the image at the same time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using FMODUnity;

public class WatcherScareScript : MonoBehaviour
{
    public bool gettingDamaged { get { return watchersAttacking > 0; } }
    public int watchersAttacking { get; set; }
    public int damageToTakeFromWatcher { get; set; }
    public float timeBetweenDrain { get; set; }
    public Transform damagingWatcher { get; set; }

    [HideInInspector]
    public bool canSee = false;

    [EventRef]
    public string scareSound;

    public Image sleepingImg;
    public Image awakeImg;

    public Image damageVignette;

    public float awakeTargetAlpha;

    public StudioEventEmitter whisperEventEmitter;

    /// <summary>
    /// Counts down while canSee; once it drops below zero, a shoot press may start Flicker.
    /// </summary>
    float currentCooldown;

    bool flickering;
    bool spawning;

    bool damageFlickering = false;

    CameraShake camShake => PlayerReferences.instance.cameraShake;

    public float sleepingTargetAlpha = 0.1f;
    public float damageChangeImgSpeed = 0.05f;
    public float flickerCooldown = 0.5f;
    public float damageOpaqueness = 0.65f;
    public float damageFlickerSpeed = 1.5f;

    void Start()
    {
        canSee = false;
    }

    private void Update()
    {
        if (gettingDamaged)
        {
            // I think when there's a delay in getting hurt but the animation has started it starts to flicker and
            // break everything, adding this after
            if (!flickering && !damageFlickering)
            {
                damageFlickering = true;

                StartCoroutine(DamageFlicker());
            }

            camShake.Shake();

            // Under attack the vignette's alpha is pushed toward 1 each frame; afterwards it is
            // pushed toward 0 and snaps fully clear once below 0.01.
            damageVignette.color = damageVignette.color.LerpAlpha(1, 6);
        }
        else
        {
            if (damageVignette.color.a > 0.01f)
            {
                damageVignette.color = damageVignette.color.LerpAlpha(0.0f, 6);
            }
            else if (damageVignette.color.a != 0.0f)
            {
                damageVignette.color = new Color(0, 0, 255, 0);
            }
        }

        if (canSee)
        {
            // Only do this sleeping stuff like this when we're not getting damaged
            if (!gettingDamaged)
            {
                if (!flickering && !spawning)
                {
                    #region Awake
                    if (awakeImg.enabled)
                    {
                        if (awakeImg.color.a > 0.1f)
                        {
                            // Fades at 0.1 alpha per second, so from 0.65 it takes about 5.5
                            // seconds to reach the 0.1 cutoff where the image is disabled.
                            awakeImg.color = awakeImg.color - new Color(0.0f, 0.0f, 0.0f, 0.1f) * Time.deltaTime;
                        }
                        else
                        {
                            awakeImg.enabled = false;
                        } 
                    }
                    #endregion

                    if (!sleepingImg.enabled)
                    {
                        sleepingImg.enabled = true;
                    }
                }

                if (!whisperEventEmitter.IsPlaying())
                {
                    whisperEventEmitter.Play();
                }

                if (sleepingImg.color.a != sleepingTargetAlpha)
                {
                    // A 5% band around the target stops endless tiny lerp steps: with a target of
                    // 0.1, alpha snaps straight to 0.1 once it is within 0.095 to 0.105.
                    if (sleepingImg.color.a < sleepingTargetAlpha * 0.95f ||
                    sleepingImg.color.a > sleepingTargetAlpha * 1.05f)
                    {
                        sleepingImg.color = sleepingImg.color.LerpAlpha(sleepingTargetAlpha, 7);
                    }
                    else if (sleepingImg.color.a != sleepingTargetAlpha)
                    {
                        sleepingImg.color = new Color(255, 255, 255, sleepingTargetAlpha);
                    }
                }
            }
            else
            {
                sleepingImg.enabled = false;
            }

            if (currentCooldown >= 0.0f)
            {
                currentCooldown -= Time.deltaTime;
            }

            else if (InputSetup.GetKeyDown(InputSetup.IsKey(InputSetup.ShootKey)) && !gettingDamaged)
            {
                currentCooldown = flickerCooldown;

                StartCoroutine(Flicker());
            }
        }
        else
        {
            if (whisperEventEmitter.IsPlaying())
            {
                whisperEventEmitter.Stop();
            }

            if (sleepingImg.color.a > 0.015f)
            {
                sleepingImg.color = sleepingImg.color.LerpAlpha(0, 7);
            }
            else if (sleepingImg.color != new Color(255, 255, 255, 0))
            {
                sleepingImg.color = new Color(255, 255, 255, 0);
            }
        }

        if (flickering)
        {
            // During Flicker the awake image jumps each frame to a random whole-number offset from
            // -5 to 4.
            awakeImg.rectTransform.anchoredPosition = new Vector2(Random.Range(-5, 5), Random.Range(-5, 5));
        }
    }

    IEnumerator DamageFlicker()
    {
        bool up = false;

        awakeImg.color = new Color(255, 255, 255, 0.0f);
        awakeImg.enabled = true;

        // damageFlickerSpeed is alpha per second on the way up; on the way down it is also
        // multiplied by timeBetweenDrain, so a larger value brings damage sooner. With speed 1.5
        // and drain 0.5, falling from 0.65 to 0.05 takes 0.8 seconds.
        Color colorToChangePer = new Color(0.0f, 0.0f, 0.0f, damageFlickerSpeed);

        while (gettingDamaged)
        {
            // A player Flicker takes over: the loop exits and the fade-out below finishes before
            // damageFlickering clears.
            if (flickering) { break; }

            // while we are getting damaged
            // 
            // step1: fade image in till we are at max of our palette
            // step2: fade image out till we are at bottom of palette
            // step3: if we are not at min value go to step1
            // step4: if we are at min value, do damage, go to step1

            if (up)
            {
                awakeImg.color = awakeImg.color + colorToChangePer * Time.deltaTime;
            }
            else
            {
                awakeImg.color = awakeImg.color - colorToChangePer * Time.deltaTime * timeBetweenDrain;
            }

            // step1

            if (up)
            {
                if (awakeImg.color.a > damageOpaqueness) { up = false; }
            }

            // step4

            else if (awakeImg.color.a <= 0.05f)
            {
                PlayerReferences.instance.stats.DoDamage(damageToTakeFromWatcher, damagingWatcher, true);

                up = true;
            }

            yield return null;
        }

        // After an attack, the image fades at a tenth of the rise speed before damageFlickering is
        // cleared, which is the flag Flicker waits on.
        while (awakeImg.color.a > 0.01f)
        {
            awakeImg.color = awakeImg.color - colorToChangePer * Time.deltaTime * 0.1f;

            yield return null;
        }

        if (!flickering)
        {
            awakeImg.enabled = false;
        }

        damageFlickering = false;
    }

    public void SpawnInFlicker()
    {
        StartCoroutine(SpawnIn());
    }

    IEnumerator SpawnIn()
    {
        yield return null;
    }

    public IEnumerator Flicker()
    {
        // The scare costs the player 1 damage at once, then waits for any damage flicker to wind
        // down before it shows.
        PlayerReferences.instance.stats.DoDamage(1, transform);

        flickering = true;

        while (damageFlickering) { yield return null; }

        currentCooldown = flickerCooldown;

        RuntimeManager.PlayOneShotAttached(scareSound, gameObject);

        sleepingImg.enabled = false;

        awakeImg.enabled = true;

        awakeImg.color = new Color(255, 255, 255, awakeTargetAlpha);

        yield return new WaitForSeconds(0.25f);

        // After a 0.25 second hold, the awake image lerps out. Both images are then reset to clear
        // and the sleeping image is re-enabled, so Update can fade it back up.
        while (awakeImg.color.a > 0.015f)
        {
            awakeImg.color = awakeImg.color.LerpAlpha(0, 5);

            yield return null;
        }

        awakeImg.color = new Color(255, 255, 255, 0);

        sleepingImg.color = new Color(255, 255, 255, 0);

        sleepingImg.enabled = true;

        awakeImg.enabled = false;

        flickering = false;
    }
}
