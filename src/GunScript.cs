/*
 * Runs the player's gun. Each frame it reads fire input and checks cooldown, ammo, weapon
 * switching and melee. If a shot is allowed, it starts a coroutine that plays the fire animation,
 * spends ammo, plays a sound and spawns the projectile. RefreshComponents must be called after the
 * weapon changes: it swaps between the single gun sprite and the two assault-rifle sprites and
 * finds the weapon's ammo slot. Holding the target key locks onto an enemy picked by ClosestEnemy
 * and turns the mouse-look toward it each frame. It also shows the ammo count and animates a
 * hitmarker.
 */
using FMODUnity;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GunScript : MonoBehaviour
{
    public Weapon weapon;
    public float waitToShootAfterSwitch = 0.1f;


    public LayerMask mask;

    public Transform controllerLock;

    public SpriteRenderer gunSpr;
    public Transform bulletSpawn;

    public Transform[] bulletSpawnAR;

    /// <summary>
    /// Shot cooldown in seconds. A shot is allowed only once this drops below zero, and Update
    /// lowers it every unpaused frame.
    /// </summary>
    public float waitTilNextShot { get; set; }
    [ReadOnly] public bool canShoot = true;

    /// <summary>
    /// This is an index into inv.ammo. The loops below leave it at the last slot whose name matches
    /// the weapon's ammo type.
    /// </summary>
    public int currentAmmoType { get; set; }


    public float gunY;

    [EventRef]
    public string dryFireSound;

    public TextMeshProUGUI ammoCount;


    PickupNotificationScript notifs { get { return references.notificationScript; } }
    PlayerReferences references { get { return PlayerReferences.instance; } }
    PlayerMovement movement { get { return references.movement; } }
    PlayerMelee melee { get { return references.melee; } }
    Inventory inv { get { return references.inventory; } }
    Transform camTransform { get { return PlayerReferences.instance.cameraTransform; } }
    /// <summary>
    /// When set, shots spend no ammo and play a powerup sound instead.
    /// </summary>
    public bool doNotDispenseAmmo { get; set; }

    EnemyStats _trackingEnemy;

    EnemyStats trackingEnemy
    {
        get
        {
            return _trackingEnemy;
        }
        set
        {
            // Keeps tracking and the lock-on marker in step with the target; assigning null hides
            // the marker.
            _trackingEnemy = value;
            tracking = value != null;
            controllerLock.gameObject.SetActive(tracking);
            if (!tracking)
            {
                return;
            }
            controllerLock.position = trackingEnemy.transform.position + Vector3.up;
        }
    }

    [HideInInspector] public bool tracking;
    public float sticky;

    public SpriteRenderer assaultRifle1, assaultRifle2;
    public Animator[] assaultRifleAnimators;

    public Transform hitmarker;

    [EventRef]
    public string hitmarkerSound;
    Animator anim;

    new Rigidbody rb;
    private void Start()
    {
        controllerLock.gameObject.SetActive(false);
        anim = GetComponent<Animator>();
        rb = GetComponent<Rigidbody>();
        hitmarkerRend = hitmarker.GetComponent<Image>();

        anim.runtimeAnimatorController = weapon.animatorController;
        for (int i = 0; i < inv.ammo.Count; i++)
        {
            if (inv.ammo[i].ammoName == weapon.ammoType)
            {
                currentAmmoType = i;
            }
        }
    }

    public void RefreshComponents()
    {
        // After a weapon switch, the first shot waits waitToShootAfterSwitch.
        waitTilNextShot = waitToShootAfterSwitch;
        gunY = weapon.gunY;
        movement.gunY = gunY;

        for (int i = 0; i < inv.ammo.Count; i++)
        {
            if (inv.ammo[i].ammoName == weapon.ammoType)
            {
                currentAmmoType = i;
            }
        }

        if (weapon.assaultRifle)
        {
            assaultRifle1.gameObject.SetActive(true);
            assaultRifle2.gameObject.SetActive(true);
            gunSpr.gameObject.SetActive(false);

            assaultRifle1.sprite = weapon.icon;
            assaultRifle2.sprite = weapon.icon;
            assaultRifleAnimators[0].runtimeAnimatorController = weapon.animatorController;
            assaultRifleAnimators[1].runtimeAnimatorController = weapon.animatorController;
        }
        else
        {
            assaultRifle1.gameObject.SetActive(false);
            assaultRifle2.gameObject.SetActive(false);
            gunSpr.gameObject.SetActive(true);

            gunSpr.sprite = weapon.icon;
            anim.runtimeAnimatorController = weapon.animatorController;
        }
    }

    private void Update()
    {
        // In these states the whole update is skipped, including cooldown, the ammo text and the
        // hitmarker animation.
        if (GameManager.GAME_STATE == GameManager.GameState.Paused || GameManager.ShowingTutorial || !canShoot || PlayerReferences.inputBufferFromMenu > 0)
        {
            return;
        }
        sticky = 1;
        if (tracking)
        {
            controllerLock.transform.position = trackingEnemy.transform.position + trackingEnemy.burnEffectPositionModifier * 1.5f;
            Quaternion rot = Quaternion.LookRotation((trackingEnemy.transform.position + trackingEnemy.burnEffectPositionModifier * 1.5f - camTransform.position).normalized);
            // Pitch is moved from 0..360 into -180..180 so the mouse-look gets a signed angle; 350
            // degrees becomes -10.
            float x = rot.eulerAngles.x % 360;
            if (x > 180)
            {
                x -= 360;
            }
            PlayerReferences.instance.mouseLook.yRotation = rot.eulerAngles.y;
            PlayerReferences.instance.mouseLook.xRotation = x;
            controllerLock.GetChild(0).Rotate(Vector3.forward * 130 * Time.deltaTime);
        }
        else
        {
            // A hard-coded layer mask and a 100-unit range; sticky drops to 0.5 only in controller
            // mode with an enemy under the crosshair.
            if (Physics.Raycast(camTransform.position, camTransform.forward, out RaycastHit raycastHit, 100f, 102401))
            {
                if (raycastHit.transform.CompareTag("Enemy") && GeneralSettings.globalSettings.controllerMode)
                {
                    sticky = 0.5f;
                }
                else
                {
                    sticky = 1;
                }
            }
            else
            {
                sticky = 1;
            }
        }
        if (InputSetup.GetKeyDown(InputSetup.IsKey(InputSetup.TargetEnemy, false)))
        {
            // A new target may be null if no enemy qualifies; releasing the key or the target
            // dying clears it below.
            trackingEnemy = ClosestEnemy();
        }
        if (tracking)
        {
            if (InputSetup.GetKeyUp(InputSetup.IsKey(InputSetup.TargetEnemy, true)) || trackingEnemy.dead)
            {
                trackingEnemy = null;
            }
        }
        if (
            (InputSetup.GetKeyDown(InputSetup.IsKey(InputSetup.ShootKey, false)) && weapon.firingMode == Weapon.FiringMode.Semiauto)
            || (InputSetup.GetKey(InputSetup.IsKey(InputSetup.ShootKey, false)) && weapon.firingMode == Weapon.FiringMode.Auto)
            )
        {
            // With no ammo, the out-of-ammo notice flashes only on the frame the key goes down, so
            // holding an automatic weapon does not repeat it.
            if (waitTilNextShot < 0 && !inv.switching)
            {
                if (inv.ammo[currentAmmoType].currentAmmo > 0 && !melee.meleeing)
                {
                    // PrepShot sets the cooldown to 1 at once, so an automatic weapon held down
                    // cannot start a second coroutine before the first finishes.
                    shootRoutine = StartCoroutine(PrepShot());
                }
                else
                {
                    if (!melee.meleeing && InputSetup.GetKeyDown(InputSetup.IsKey(InputSetup.ShootKey, false)))
                    {
                        notifs.FlashNotif(notifs.outOfAmmoNotif);
                    }
                }
            }
        }

        if (weapon.holdToFire)
        {
            // Releasing the key or running dry stops the fire animation and the pending shot
            // coroutine. It also sets the cooldown to -1, so the next press fires at once.
            if (!InputSetup.GetKey(InputSetup.IsKey(InputSetup.ShootKey, false)) || inv.ammo[currentAmmoType].currentAmmo <= 0)
            {
                anim.SetBool("Shooting", false);
                if (shootRoutine != null)
                {
                    StopCoroutine(shootRoutine);
                }
                if (shootingFromBuffer)
                {
                    shootingFromBuffer = false;
                }
                waitTilNextShot = -1;
            }
        }
        waitTilNextShot -= Time.deltaTime;

        // The format pads to two digits, so 5 shows as 05.
        ammoCount.text = inv.ammo[currentAmmoType].currentAmmo.ToString("00");

        //Grow the hitmarker back up while fading it out, then hide it.
        if (hitmarker.localScale.magnitude < 1f)
        {
            // Scale eases toward one at rate 7 while alpha drops 4 per second. The else branch
            // takes over once the scale vector's length reaches 1, about 0.58 per axis.
            hitmarker.localScale = Vector3.Lerp(hitmarker.localScale, Vector3.one, Time.deltaTime * 7f);
            hitmarkerColor.a -= Time.deltaTime * 4f;
            hitmarkerRend.color = hitmarkerColor;
        }
        else
        {
            hitmarker.localScale = Vector3.zero;
            hitmarkerColor.a = 0f;
            hitmarkerRend.color = hitmarkerColor;
        }
    }

    Coroutine shootRoutine;

    public void Hitmarker(bool death)
    {
        // Resetting the scale to zero makes Update replay the grow-and-fade; red marks a kill and
        // white a plain hit.
        hitmarker.localScale = Vector3.zero;
        if (!death)
        {
            hitmarkerColor = Color.white;
        }
        else
        {
            hitmarkerColor = Color.red;
        }
        RuntimeManager.PlayOneShot(hitmarkerSound, transform.position);
    }

    /// <summary>
    /// Scans every EnemyStats in the scene for enemies that are alive, within 25 degrees of the
    /// view direction, and seen by a linecast from the camera to one unit above them. An enemy
    /// replaces the current pick only when its angle is smaller, so the result is the one nearest
    /// the crosshair by angle. The distance test only re-assigns that same enemy. Returns null if
    /// none qualifies.
    /// </summary>
    EnemyStats ClosestEnemy()
    {
        float distance = 999;
        float angle = 25;
        EnemyStats closestEnemy = null;
        foreach (var enemy in FindObjectsOfType<EnemyStats>())
        {
            Physics.Linecast(camTransform.position, enemy.transform.position + Vector3.up, out RaycastHit hit, 4097);
            float dist = Vector3.Distance(transform.position, enemy.transform.position);
            float angleAmt = Vector3.Angle(camTransform.forward, enemy.transform.position + enemy.burnEffectPositionModifier - camTransform.position);
            if (hit.transform == enemy.transform && !enemy.dead && angleAmt < angle)
            {
                angle = angleAmt;
                closestEnemy = enemy;
                if (dist < distance)
                {
                    distance = dist;
                    closestEnemy = enemy;
                }
            }
        }
        return closestEnemy;
    }


    //Color used for the hitmarker.
    Color hitmarkerColor;
    Image hitmarkerRend;
    /// <summary>
    /// Only one buffered shot can be pending; a second call returns at once. After end of frame it
    /// fires only if the current ammo slot's name still matches ammoType. It does not check the
    /// cooldown or the ammo count.
    /// </summary>
    public IEnumerator PrepShotFromBuffer(string ammoType)
    {
        if (!shootingFromBuffer)
        {
            shootingFromBuffer = true;
        }
        else
        {
            yield break;
        }
        yield return new WaitForEndOfFrame();
        if (inv.ammo[currentAmmoType].ammoName == ammoType)
        {
            shootRoutine = StartCoroutine(PrepShot());
        }
        shootingFromBuffer = false;
    }
    bool shootingFromBuffer = false;
    IEnumerator PrepShot()
    {
        PlayerReferences.instance.voiceManager.ResetOneLiner();
        // Holding the cooldown at 1 blocks new shots while this one waits. For hold-to-fire
        // weapons it stays held each frame until the main animator reaches its Shooting state,
        // then becomes fireRate.
        waitTilNextShot = 1f;
        if (weapon.assaultRifle)
        {
            if (weapon.holdToFire)
            {
                assaultRifleAnimators[assaultRifleIndex].SetBool("Shooting", true);
            }
            else
            {
                assaultRifleAnimators[assaultRifleIndex].Play("Shoot", 0, 0f);
            }
        }
        else
        {
            if (weapon.holdToFire)
            {
                anim.SetBool("Shooting", true);
            }
            else
            {
                anim.Play("Shoot", 0, 0f);
            }
        }

        if (weapon.holdToFire)
        {
            while (!anim.GetCurrentAnimatorStateInfo(0).IsName("Shooting"))
            {
                waitTilNextShot = 1;
                yield return null;
            }
        }
        waitTilNextShot = weapon.fireRate;
        if (!doNotDispenseAmmo)
        {
            inv.RemoveAmmo(weapon.ammoType, weapon.fireCost);
        }
        else
        {
            RuntimeManager.PlayOneShot("event:/Misc. SFX/Powerups/Serious Ammo/Use");
        }
        // Integer Random.Range excludes its upper bound, so every index into firingSounds is
        // valid.
        RuntimeManager.PlayOneShot(weapon.firingSounds[Random.Range(0, weapon.firingSounds.Length)]);
        Quaternion rot = Camera.main.transform.rotation;
        if (weapon.assaultRifle)
        {
            // Adding the rigidbody velocity offsets the spawn point by one second of the player's
            // movement.
            Instantiate(weapon.projectile, bulletSpawnAR[assaultRifleIndex].position + rb.velocity, rot);
            // Alternates barrels and animators in the order 0, 1, 0, 1.
            assaultRifleIndex++;
            if (assaultRifleIndex > 1)
            {
                assaultRifleIndex = 0;
            }
        }
        else
        {
            Instantiate(weapon.projectile, bulletSpawn.position + rb.velocity, rot);
        }
    }


    int assaultRifleIndex = 0;
}
