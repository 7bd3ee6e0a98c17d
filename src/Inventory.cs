/*
 * Tracks the player's weapons and ammo pools, switches between weapons, and saves both lists to
 * binary files. Update polls input each frame: slot keys, next and previous keys, the last-weapon
 * key, auto-swap on an empty shot, and a weapon wheel that stops time. Each of these calls
 * ChangeWeapon, which stops any running switch and starts ChangeWeaponRoutine. That coroutine
 * picks the target index, lowers the gun pivot, hands the weapon to the gun script and raises the
 * pivot again while the switching flag is set. Ammo is looked up by matching a weapon's ammoType
 * string against ammoName, and the current index is cached in currentWeaponAmmo. SaveWeapons
 * writes the found flags and the ammo list; LoadWeapons reads them back, rebuilds files that are
 * shorter than the scene lists, and restores names and maximums from the scene entries.
 */
using FMODUnity;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lives on the player; WeaponWheelSlot reaches it through PlayerReferences.instance.inventory
/// rather than through a direct reference.
/// </summary>
public class Inventory : MonoBehaviour
{
    [Tooltip("Our ammo type entries")]
    [Header("Ammo")]
    public List<AmmoTypes> ammo;
    [Tooltip("Our held weapon entries")]
    [Header("Weapons")]
    public List<Weapon> weapons;

    /// <summary>
    /// Copied into currentWaitToSwitch at the end of each switch routine, and Update counts that
    /// copy down.
    /// </summary>
    public float waitToSwap;

    [Tooltip("A reference for our gun pivot object")]
    public Transform gunPivot;

    [Header("Inv. Management")]
    [SerializeField]
    KeyCode[] binds;

    [SerializeField]
    KeyCode[] binds2;

    /// <summary>
    /// Per-slot data read by HitSwitchKey: the weapon's name, whether it is held, and its index in
    /// weapons.
    /// </summary>
    public ItemSlot[] slots;

    [Header("Weapon Wheel References")]
    public Image weaponPreview;
    public GameObject weaponWheelParent;
    public Transform mouseCursor;
    public RectTransform cursor;
    public WeaponWheelSlot[] weaponWheelSlots;
    /// <summary>
    /// Set to 0.15 when the wheel opens. While the wheel key is released it drains in unscaled
    /// time, because the wheel sets timeScale to 0, and the wheel closes once it goes negative.
    /// UpdateWheel steers only while it is still 0.15, so the hover freezes as soon as the key is
    /// let go.
    /// </summary>
    float weaponWheelOpenDelay;
    int _hoveredWeapon;
    /// <summary>
    /// Index into weaponWheelSlots, not into weapons. The setter dims the old slot's images to half
    /// white, brightens the new slot, and copies its sprite to the preview. The old index is read
    /// before the backing field changes, so the order of these lines matters.
    /// </summary>
    int hoveredWeapon
    {
        get => _hoveredWeapon;
        set
        {
            weaponWheelSlots[hoveredWeapon].weaponImage.color = (Color.white / 2);
            weaponWheelSlots[hoveredWeapon].pocketImage.color = (Color.white / 2);
            _hoveredWeapon = value;
            weaponWheelSlots[hoveredWeapon].weaponImage.color = Color.white;
            weaponWheelSlots[hoveredWeapon].pocketImage.color = Color.white;
            weaponPreview.sprite = weaponWheelSlots[hoveredWeapon].weaponImage.sprite;
        }
    }
    bool _wheelOpen;
    /// <summary>
    /// Inspector data for one wheel position; weaponIndex points into the weapons list.
    /// </summary>
    [System.Serializable]
    public struct WeaponWheelSlot
    {
        public int weaponIndex;
        public Image pocketImage;
        public Image weaponImage;
        public Image noAmmoImage;
        public Sprite hasWeaponSprite;
        public Sprite noWeaponSprite;

        /// <summary>
        /// A nested struct has no reference to the enclosing instance, so both checks go through
        /// the global player references.
        /// </summary>
        public bool HasAmmo()
        {
            return PlayerReferences.instance.inventory.GetAmmoFromWeapon(weaponIndex) > 0;
        }

        public bool HasWeapon()
        {
            return PlayerReferences.instance.inventory.weapons[weaponIndex].found;
        }
    }

    /// <summary>
    /// The setter repeats its side effects on each assignment, even when the value is unchanged.
    /// Update assigns true again if the wheel key is pressed while the wheel is open, which
    /// restarts the delay and recentres the cursor target.
    /// </summary>
    public bool weaponWheelOpen
    {
        get => _wheelOpen;
        set
        {
            _wheelOpen = value;

            weaponWheelParent.SetActive(value);

            if (!value)
            {
                // Closing commits the hovered slot's weapon as an absolute index. StartCoroutine
                // runs the routine up to its first yield, so for a found weapon currentWeapon has
                // already changed when the hover is reset below.
                ChangeWeapon(weaponWheelSlots[hoveredWeapon].weaponIndex, true);
                // Counts down in Update from 0.25 while it is non-negative.
                lastTimeWheelOpen = 0.25f;
                Time.timeScale = 1f;
                RuntimeManager.StudioSystem.setParameterByName("Menu Filter", 0f);
                GameManager.PauseAllSounds(false);
            }
            else
            {
                weaponWheelOpenDelay = 0.15f;
                // Freezing time here is why the wheel countdown and the mouse steering do not rely
                // on scaled deltaTime.
                Time.timeScale = 0f;
                desiredCursorPosition = Vector2.zero;
                RuntimeManager.StudioSystem.setParameterByName("Menu Filter", 1f);
                GameManager.PauseAllSounds(true);
            }

            // currentWeapon is a weapons index used as a weaponWheelSlots index, so both arrays
            // are expected to line up and weaponWheelSlots must hold at least currentWeapon + 1
            // entries.
            hoveredWeapon = currentWeapon;
        }
    }
    [HideInInspector]
    public float lastTimeWheelOpen = 0f;

    /// <summary>
    /// Steering direction, each axis in -1..1; it is reset to zero when the wheel opens.
    /// </summary>
    [SerializeField] Vector2 desiredCursorPosition;

    [Header("Refrences")]
    [EventRef] public string gunPickupSound;
    [EventRef] public string switchSound;
    [EventRef] public string ammoPickup;
    /// <summary>
    /// Indexed like weapons, and needs at least weapons.Count entries. A value of 1 excludes that
    /// weapon from hasAmmoInOneWeapon and from the auto-swap search.
    /// </summary>
    public int[] skipNumbers;

    public RectTransform inventoryPanel;
    public Vector2 inventoryPanelOnPosition;
    public Vector2 inventoryPanelOffPosition;
    /// <summary>
    /// Seconds the inventory bar stays shown. ChangeWeapon resets it to 3, and Update counts it
    /// down and chooses inventoryPanelOffPosition once it reaches zero.
    /// </summary>
    float waitToPutBarUp = 3;

public TextMeshProUGUI ammoCount;
    public Image ammoTypeIcon;

    Vector3 defaultGunPivot;
    Vector3 targetBarPos;

    /// <summary>
    /// Cached in Awake from the ammo counter; it pulses on ammo gain and stores the counter's base
    /// colour after each switch.
    /// </summary>
    UIEffects ammoCountEffect;

    /// <summary>
    /// These properties read PlayerReferences.instance on each access, so they follow whatever that
    /// singleton holds at the time.
    /// </summary>
    private PickupNotificationScript notifScript { get { return references.notificationScript; } }
    PlayerReferences references { get { return PlayerReferences.instance; } }
    PlayerMovement movement { get { return references.movement; } }
    PlayerInteract interact { get { return references.interact; } }
    PlayerMelee melee { get { return references.melee; } }
    GunScript gs { get { return references.gunScript; } }

    
    /// <summary>
    /// World position of the wheel cursor, captured in Awake; UpdateWheel places and aims the
    /// cursor relative to this centre.
    /// </summary>
    Vector3 wheelCursorOffset;

    private void Awake()
    {
        wheelCursorOffset = cursor.position;

        ammoCountEffect = ammoCount.GetComponent<UIEffects>();

        // On a pistol start that is not a quicksave load, only weapon 0 stays found. The first
        // ammo pool gets 0 rounds in the scene named Intro Level and 50 elsewhere. Both lists need
        // at least one entry.
        if (GameManager.instance && GameManager.pistolStart && !GameManager.LoadingQuickSave)
        {
            if (GameManager.GetCurrentSceneName() == "Intro Level") ammo[0].currentAmmo = 0;
            else ammo[0].currentAmmo = 50;

            for (int i = 0; i < weapons.Count; i++)
            {
                weapons[i].found = false;
            }

            weapons[0].found = true;
        }
    }

    /// <summary>
    /// Returns the count of the last pool whose name matches the weapon's ammoType, or 0 when none
    /// matches. For example, a weapon whose ammoType names a pool holding 12 gives 12.
    /// </summary>
    int GetAmmoFromWeapon(int weaponIndex)
    {
        int amount = 0;

        for (int i = 0; i < ammo.Count; i++)
        {
            if (ammo[i].ammoName == weapons[weaponIndex].ammoType)
                amount = ammo[i].currentAmmo;
        }

        return amount;
    }

    void Start()
    {
        // The first equip runs in a coroutine that waits for the end of the first frame before
        // setting up the gun script.
        StartCoroutine(FirstEquip());
    }


    /// <summary>
    /// Handle to the running ChangeWeaponRoutine, so a new request can stop the old one first.
    /// </summary>
    Coroutine switchRoutine;
    /// <summary>
    /// Seconds a fire press held during a switch is remembered; it is copied into inputBuffer.
    /// </summary>
    public float inputBufferForgiveness = 0.3f;
    float waitToPutObjectivesUp;

    /// <summary>
    /// Update adds the number of found weapons on each pass while this is below weapons.Count, and
    /// never resets it. Next and previous switching only check that it is above 1.
    /// </summary>
    int foundWeapons;
    /// <summary>
    /// Index into ammo for the current weapon, or for the candidate weapon while a switch routine
    /// is searching.
    /// </summary>
    int currentWeaponAmmo;
    /// <summary>
    /// Set to the outgoing weapon at the start of each switch routine; the last-weapon key jumps
    /// back to it.
    /// </summary>
    int lastWeaponHeld;

    float currentWaitToSwitch;
    /// <summary>
    /// Cooldown between switches. It is set to 0.075 or 0.05 after a request and reduced by
    /// deltaTime in each Update with no floor. Next, previous and slot keys act only while it is
    /// below zero.
    /// </summary>
    float waitTime;
    public float inputBuffer;
    /// <summary>
    /// True while an out-of-ammo auto swap is running. It changes the routine's search, blocks the
    /// buffered shot, and is cleared at the end of the routine.
    /// </summary>
    bool autoSwap;

    // update our inventory, primarily ammo management as well as weapon change
    // is this "good code"?
    // no.
    void Update()
    {
        // Compares array references, so the local binds are refreshed only when InputSetup holds a
        // different array object.
        if (binds != InputSetup.InventoryBinds)
        {
            binds = InputSetup.InventoryBinds;
            binds2 = InputSetup.InventoryBinds2;
        }

        if (lastTimeWheelOpen >= 0f) lastTimeWheelOpen -= Time.deltaTime;

        if (GameManager.GAME_STATE == GameManager.GameState.Playing)
        {
            // The wheel opens only in the Playing state, but once open it keeps updating below in
            // any state.
            if (InputSetup.GetKeyDown(InputSetup.IsKey(InputSetup.WeaponWheel)))
            {
                weaponWheelOpen = true;
            }

            if (weaponWheelOpen)
            {
                // A held key keeps the delay at 0.15. After release, the wheel closes about 0.15 s
                // of real time later, when the delay goes negative.
                if (weaponWheelOpenDelay >= 0f)
                {
                    if (!InputSetup.GetKey(InputSetup.IsKey(InputSetup.WeaponWheel)))
                        weaponWheelOpenDelay -= Time.unscaledDeltaTime;
                }
                else weaponWheelOpen = false;
            }
        }

        if (weaponWheelOpen) UpdateWheel();

        // Both binding arrays are checked each frame, and the key returned by IsKey is passed to
        // HitSwitchKey to find its slot.
        KeyCode slotKey = InputSetup.IsKey(InputSetup.InventoryBinds);
        KeyCode slotKey2 = InputSetup.IsKey(InputSetup.InventoryBinds2);
        if (InputSetup.GetKeyDown(slotKey))
        {
            HitSwitchKey(slotKey);
        }
        if (InputSetup.GetKeyDown(slotKey2))
        {
            HitSwitchKey(slotKey2);
        }

        // Jumps back to the weapon held before the last switch. If that is the current weapon, it
        // steps forward by one and wraps to 0. For example, with 5 weapons and lastWeaponHeld
        // equal to currentWeapon at 4, the value becomes 5 and wraps to 0. The index is absolute,
        // so an unfound target does not become current.
        if (InputSetup.GetKeyDown(InputSetup.IsKey(InputSetup.LastWeapon)) && amountOfHeldWeapons > 1)
        {
            if (lastWeaponHeld == currentWeapon) lastWeaponHeld += 1;
            if (lastWeaponHeld > weapons.Count - 1) lastWeaponHeld = 0;
            ChangeWeapon(lastWeaponHeld, true);
        }

        // Everything below is skipped while paused; the wheel and the switch keys above still run.
        if (GameManager.GAME_STATE == GameManager.GameState.Paused) return;

        if (currentWaitToSwitch > 0f)
        {
            currentWaitToSwitch -= Time.deltaTime;
        }
        // The cached ammo index is refreshed only while no switch is running, because the switch
        // routine writes its candidate's index into the same field.
        for (int i = 0; i < ammo.Count; i++)
        {
            if (ammo[i].ammoName == weapons[currentWeapon].ammoType && !switching)
            {
                currentWeaponAmmo = i;
            }
        }

        int checkAmount = 0;
        
        // Firing with an empty current pool counts the empty pools. If at least one pool still has
        // rounds, the out-of-ammo notice flashes and a beep plays. With auto swap enabled and a
        // non-skipped weapon holding ammo, it then requests a +1 relative switch flagged as
        // autoSwap. For example, pools of 0, 0 and 8 give checkAmount 2, which is below 3, so the
        // notice fires.
        if (ammo[currentWeaponAmmo].currentAmmo == 0 && InputSetup.GetKeyDown(InputSetup.IsKey(InputSetup.ShootKey)))
        {
            for (int i = 0; i < ammo.Count; i++)
            {
                if (ammo[i].currentAmmo == 0)
                {
                    checkAmount += 1;
                }
            }

            if (checkAmount < ammo.Count)
            {
                notifScript.FlashNotif(notifScript.outOfAmmoNotif);
                RuntimeManager.PlayOneShot("event:/Player/No Ammo Beep");
                if (hasAmmoInOneWeapon)
                {
                    if (GeneralSettings.globalSettings.autoSwap)
                    {
                        autoSwap = true;
                        ChangeWeapon(1, false);
                        waitTime = 0.075f;
                    }
                }
            }
        }

        if (foundWeapons < weapons.Count)
        {
            for (int i = 0; i < weapons.Count; i++)
            {
                if (weapons[i].found)
                {
                    foundWeapons += 1;
                }
            }
        }

        // Next wins if both keys are pressed in the same frame; the step is +1 or -1 from
        // currentWeapon.
        if (InputSetup.GetKeyDown(InputSetup.IsKey(InputSetup.PrevWeapon)) || InputSetup.GetKeyDown(InputSetup.IsKey(InputSetup.NextWeapon)))
        {
            if (foundWeapons > 1 && waitTime < 0f)
            {
                if (InputSetup.GetKeyDown(InputSetup.IsKey(InputSetup.NextWeapon)))
                {
                    ChangeWeapon(1, false);
                    waitTime = 0.075f;
                }
                else if (InputSetup.GetKeyDown(InputSetup.IsKey(InputSetup.PrevWeapon)))
                {
                    ChangeWeapon(-1, false);
                    waitTime = 0.075f;
                }
            }
        }

        waitTime -= Time.deltaTime;

        if (waitToPutBarUp > 0)
        {
            waitToPutBarUp -= Time.deltaTime;
        }

        // Only the target is chosen here, on while the timer runs and off once it hits zero.
        if (waitToPutBarUp <= 0)
        {
            targetBarPos = inventoryPanelOffPosition;
        }
        else
        {
            targetBarPos = inventoryPanelOnPosition;
        }

        if (waitToPutObjectivesUp > 0)
        {
            waitToPutObjectivesUp -= Time.deltaTime;
        }

        // Negative counts are raised to zero first, then capped at maxAmmo, so after this point
        // each pool lies in 0..maxAmmo.
        CheckAmmoEmpty();

        for (int i = 0; i < ammo.Count; i++)
        {
            if (ammo[i].currentAmmo > ammo[i].maxAmmo)
            {
                ammo[i].currentAmmo = ammo[i].maxAmmo;
            }
        }

        // Keeps the ammo text underlay at half the text colour, and touches the material only when
        // the two differ.
        if (ammoCount.fontMaterial.GetColor(ShaderUtilities.ID_UnderlayColor) != (ammoCount.color / 2))
        {
            ammoCount.fontMaterial.SetColor(ShaderUtilities.ID_UnderlayColor, (ammoCount.color / 2));
        }

        // Holding fire during a switch refills the buffer each frame. Once the switch ends the
        // buffer drains, and ChangeWeaponRoutine fires a buffered shot if it is still positive.
        if (switching && InputSetup.GetKey(InputSetup.IsKey(InputSetup.ShootKey)))
        {
            inputBuffer = inputBufferForgiveness;
        }

        if (inputBuffer >= 0) inputBuffer -= Time.deltaTime;
    }

    /// <summary>
    /// Mouse motion is added at a quarter of the axis value and clamped to -1..1. Any non-zero
    /// look-axis input replaces that motion outright and swaps the mouse cursor for the stick
    /// cursor.
    /// </summary>
    void UpdateWheel()
    {
        wheelMovementX += Input.GetAxis("Mouse X") * 0.25f;
        wheelMovementY += Input.GetAxis("Mouse Y") * 0.25f;
        wheelMovementX = Mathf.Clamp(wheelMovementX, -1, 1);
        wheelMovementY = Mathf.Clamp(wheelMovementY, -1, 1);


        if (InputSetup.xLookAxis != 0.0f || InputSetup.yLookAxis != 0.0f)
        {
            if (mouseCursor.gameObject.activeInHierarchy)
            {
                mouseCursor.gameObject.SetActive(false);
                cursor.gameObject.SetActive(true);
            }
            wheelMovementX = InputSetup.xLookAxis;
            wheelMovementY = InputSetup.yLookAxis;
        }

        // Refreshes each slot's sprite, found or not, and its no-ammo marker; the marker's enabled
        // state is written only when it changes.
        for (int i = 0; i < weaponWheelSlots.Length; i++)
        {
            Weapon weaponType = weapons[weaponWheelSlots[i].weaponIndex];
            WeaponWheelSlot slot = weaponWheelSlots[i];
            Sprite wantedSprite = slot.weaponImage.sprite = weaponType.found ? slot.hasWeaponSprite : slot.noWeaponSprite;
            bool noAmmo = CheckAmmo(weaponType.ammoType) <= 0;
            // Change sprite
            
            if (slot.weaponImage.sprite != wantedSprite)
                slot.weaponImage.sprite = wantedSprite;

            if (slot.noAmmoImage.enabled != noAmmo)
                slot.noAmmoImage.enabled = noAmmo;
        }

        // With no input, or after the key has been released (delay below 0.15), the current hover
        // stays as it is.
        if ((wheelMovementX == 0f && wheelMovementY == 0f) || weaponWheelOpenDelay < 0.15f) return;

        desiredCursorPosition.x = wheelMovementX;
        desiredCursorPosition.y = wheelMovementY;
        desiredCursorPosition = desiredCursorPosition.Clamp(-Vector2.one, Vector2.one);

        // The cursor target sits up to 10 units from the centre in the input direction; input (1,
        // 0), for example, puts it 10 units to the right. LookRotation points forward from that
        // target back to the centre, using world forward as the up hint.
        Vector3 wantedPos = wheelCursorOffset + new Vector3(desiredCursorPosition.x, desiredCursorPosition.y, 0) * 10f;
        Quaternion wantedRotation = Quaternion.LookRotation(wheelCursorOffset - wantedPos, Vector3.forward);

        cursor.rotation = wantedRotation;

        // Starts at 500, so any slot closer than that can win. Slots without a found weapon are
        // skipped, so the hover lands only on held weapons. Each closer slot is assigned through
        // the hoveredWeapon setter, which restyles it at once.
        float nearestObjectDistance = 500;

        for (int i = 0; i < weaponWheelSlots.Length; i++)
        {
            if (!weaponWheelSlots[i].HasWeapon()) continue;

            float distance = Vector2.Distance(cursor.GetChild(0).position, weaponWheelSlots[i].pocketImage.transform.position);

            if (distance < nearestObjectDistance)
            {
                hoveredWeapon = i;
                nearestObjectDistance = distance;
            }
        }
    }

    /// <summary>
    /// True if any pool holds more than zero; it scans the whole list even after a hit.
    /// </summary>
    bool HasAmmoSomewhere()
    {
        bool hasAmmo = false;

        for (int i = 0; i < ammo.Count; i++)
        {
            if (ammo[i].currentAmmo > 0)
            {
                hasAmmo = true;
            }
        }

        return hasAmmo;
    }

    /// <summary>
    /// The coroutine sets every pool to its maximum on each frame for as long as it keeps running.
    /// </summary>
    public void FillMe()
    {
        StartCoroutine(FillMe2());
    }

    IEnumerator FillMe2()
    {
        bool keepFilling = true;
        while (keepFilling)
        {
            for (int i = 0; i < ammo.Count; i++)
            {
                ammo[i].currentAmmo = ammo[i].maxAmmo;
            }

            yield return null;

        }
    }

    /// <summary>
    /// Recounts the found flags on each read; switching needs at least 2.
    /// </summary>
    int amountOfHeldWeapons
    {
        get
        {
            int amount = 0;

            for (int i = 0; i < weapons.Count; i++)
            {
                if (weapons[i].found)
                    amount += 1;
            }

            return amount;
        }
    }
    /// <summary>
    /// Index into weapons. Within this class it is written only by ChangeWeaponRoutine, when the
    /// target weapon is found.
    /// </summary>
    public int currentWeapon { get; set; }

    // switch key detection
    void HitSwitchKey(KeyCode k)
    {
        if (amountOfHeldWeapons < 2)
            return;

            for (int i = 0; i < binds.Length; i++)
        {
            // Slots 1 and 2 sharing a key pick one of the two on the first pass only.
            if (i == 0 && ((binds[0] == binds[1] && k == binds[0]) || (binds2[0] == binds2[1] && k == binds2[0])))
            {
                // If the current weapon is not named Shredder and weapon 1 is found, the loop
                // jumps to slot 1; otherwise it stays on 0. Setting i to 1 skips slot 0 for the
                // rest of the loop.
                i = (weapons[currentWeapon].itemName != "Shredder" && weapons[1].found) ? 1 : 0;
            }

            if (binds[i] == k || binds2[i] == k)
            {
                if (k != KeyCode.None && slots[i].weaponName != weapons[currentWeapon].itemName && slots[i].hasWeapon && waitTime < 0f)
                {
                    waitTime = 0.05f;
                    // Breaking after the first successful switch keeps one press to one change.
                    ChangeWeapon(slots[i].itemIndexInInventory, true);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Subtracts from every pool with that name without a floor; CheckAmmoEmpty in Update later
    /// lifts a negative count back to zero.
    /// </summary>
    public void RemoveAmmo(string ammoToRemove, int amountToRemove)
    {
        for (int i = 0; i < ammo.Count; i++)
        {
            if (ammo[i].ammoName == ammoToRemove)
            {
                ammo[i].currentAmmo -= amountToRemove;
            }
        }
    }

    /// <summary>
    /// Adds to every matching pool and pulses the counter once per match. The popup appears even
    /// when no name matches, and the maxAmmo cap is applied later by Update.
    /// </summary>
    public void AddAmmo(string ammoToAdd, int amountToAdd)
    {
        for (int i = 0; i < ammo.Count; i++)
        {
            if (ammo[i].ammoName == ammoToAdd)
            {
                ammo[i].currentAmmo += amountToAdd;
                ammoCountEffect.Boom();
            }
        }
        notifScript.PopupTextNotif(notifScript.ammoGrabNotif, amountToAdd, ammoToAdd, true);
    }

    /// <summary>
    /// Compares the last matching pool's count with its maximum. An unknown name leaves both at 0
    /// and returns true.
    /// </summary>
    public bool CheckAmmoFull(string ammoType)
    {
        int thisAmmo = 0;
        int thisMax = 0;
        for (int i = 0; i < ammo.Count; i++)
        {
            if (ammo[i].ammoName == ammoType)
            {
                thisAmmo = ammo[i].currentAmmo;
                thisMax = ammo[i].maxAmmo;
            }
        }

        return thisAmmo == thisMax;
    }

    /// <summary>
    /// Writing through the foreach variable compiles only because AmmoTypes is a class, so each
    /// change lands on the list's own entry.
    /// </summary>
    public void CheckAmmoEmpty()
    {
        foreach (AmmoTypes ammunition in ammo)
        {
            if (ammunition.currentAmmo < 0)
            {
                ammunition.currentAmmo = 0;
            }
        }
    }

    /// <summary>
    /// Returns the last matching pool's count, or 0 for an unknown name.
    /// </summary>
    public int CheckAmmo(string ammoType)
    {
        int amount = 0;
        for (int i = 0; i < ammo.Count; i++)
        {
            if (ammo[i].ammoName == ammoType)
            {
                amount = ammo[i].currentAmmo;
            }
        }
        return amount;
    }

    /// <summary>
    /// Each switch in this class goes through here. addAmount is a relative step when instant is
    /// false and an absolute index when it is true. Requests are ignored when canSwap is false or
    /// fewer than two weapons are held. Otherwise the bar shows for 3 s, switching is set, and any
    /// running routine is stopped, so only the latest request finishes.
    /// </summary>
    void ChangeWeapon(int addAmount, bool instant)
    {
        if (!canSwap || amountOfHeldWeapons < 2)
            return;
        waitToPutBarUp = 3f; // 3 seconds
        switching = true;
        if (switchRoutine != null)
        {
            StopCoroutine(switchRoutine);
        }
        switchRoutine = StartCoroutine(ChangeWeaponRoutine(addAmount, instant));
    }

    /// <summary>
    /// True when some weapon, found or not, with a skipNumbers entry other than 1 has a non-empty
    /// pool.
    /// </summary>
    public bool hasAmmoInOneWeapon
    {
        get
        {
            for (int i = 0; i < weapons.Count; i++)
            {
                if (GetAmmoFromWeapon(i) > 0 && skipNumbers[i] != 1)
                    return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Set in ChangeWeapon and cleared by the routine only after it equips a found weapon.
    /// </summary>
    public bool switching { get; set; }

    bool _canShoot = true;

    public bool canShoot
    {
        get
        {
            return _canShoot;
        }
        set
        {
            _canShoot = true;
        }
    }



    /// <summary>
    /// When false, ChangeWeapon ignores each request.
    /// </summary>
    public bool canSwap = true;

    IEnumerator ChangeWeaponRoutine(int addAmount, bool instant)
    {
        lastWeaponHeld = currentWeapon;
        PlayerReferences.instance.voiceManager.ResetOneLiner();

        int newWeapon = 0;

        // The target is a step from currentWeapon or the given index as is, and it is wrapped once
        // into range. With 6 weapons, +1 from 5 gives 6, which wraps to 0; -1 from 0 wraps to 5.
        if (!instant)
        {
            newWeapon = currentWeapon + addAmount;
        }
        else
        {
            newWeapon = (addAmount);
        }

        float wait = 0f;

        // if our looping variable goes out of bounds (ammount of weapons) it will reset to 0
        if (newWeapon >= weapons.Count)
        {
            newWeapon = 0;
        }
        // if our looping variable goes out of bounds (like -1) it will set back to the max value of the list
        else if (newWeapon < 0)
        {
            newWeapon = weapons.Count - 1;
        }

        int checkNumber = 0;

        for (int i = 0; i < ammo.Count; i++)
        {
            if (ammo[i].ammoName == weapons[newWeapon].ammoType)
            {
                currentWeaponAmmo = i;
            }
        }
        // Manual next and previous only, one candidate per frame: skip unfound weapons, and also
        // skip empty ones while some weapon still has ammo. Because | binds tighter than &&, the
        // !autoSwap && !instant guard covers both clauses. For example, found flags T, T, F, T
        // with a +1 step from 1 skip index 2 and land on 3.
        while (!weapons[newWeapon].found | (ammo[currentWeaponAmmo].currentAmmo == 0 & hasAmmoInOneWeapon)
            && !autoSwap && !instant) // if we don't have the weapon or don't have the ammo, skip over it
        {

            // if our looping variable goes out of bounds (ammount of weapons) it will reset to 0
            newWeapon += addAmount;
            if (newWeapon > weapons.Count - 1)
            {
                newWeapon = 0;
            }
            // if our looping variable goes out of bounds (like -1) it will set back to the max value of the list
            else if (newWeapon < 0)
            {
                newWeapon = weapons.Count - 1;
            }
            for (int i = 0; i < ammo.Count; i++)
            {
                if (ammo[i].ammoName == weapons[newWeapon].ammoType)
                {
                    currentWeaponAmmo = i;
                }
            }

            // it will then continue to the next weapon in the list

            yield return null;
        }
        for (int i = 0; i < ammo.Count; i++)
        {
            if (ammo[i].ammoName == weapons[newWeapon].ammoType)
            {
                currentWeaponAmmo = i;
            }
        }
        for (int i = 0; i < ammo.Count; i++)
        {
            if (ammo[i].ammoName == weapons[newWeapon].ammoType)
            {
                currentWeaponAmmo = i;
            }
        }
        checkNumber = 1;
        // Auto swap scans forward for a weapon that is found, not skipped and not empty. Past the
        // end it wraps to 1 if weapon 1 is found, otherwise to 0. checkNumber starts at 1 and
        // stops the scan at 2 × weapons.Count, so 4 weapons allow at most 7 steps.
        if (!instant && autoSwap)
        {
            while (skipNumbers[newWeapon] == 1 || !weapons[newWeapon].found || ammo[currentWeaponAmmo].currentAmmo == 0)
            {
                if (checkNumber >= weapons.Count * 2) break;
                newWeapon += 1;
                if (newWeapon > weapons.Count - 1)
                {
                    if (weapons[1].found)
                        newWeapon = 1;
                    else newWeapon = 0;
                }
                
                // if our looping variable goes out of bounds (like -1) it will set back to the max value of the list
                else if (newWeapon < 0)
                {
                    newWeapon = weapons.Count - 1;
                }
                for (int i = 0; i < ammo.Count; i++)
                {
                    if (ammo[i].ammoName == weapons[newWeapon].ammoType)
                    {
                        currentWeaponAmmo = i;
                    }
                }

                // it will then continue to the next weapon in the list
                checkNumber += 1;
                yield return null;
            }
        }

        // if we have the current weapon, swap to it
        if (weapons[newWeapon].found)
        {
            currentWeapon = newWeapon;
            interact.normalCrosshair = weapons[currentWeapon].crosshair;
            ammoCount.color = weapons[currentWeapon].ammoColor;

            RuntimeManager.PlayOneShot(weapons[currentWeapon].swapSound);
            ammoTypeIcon.sprite = weapons[currentWeapon].ammoIcon;

            while (wait < 0.25f)
            {
                wait += Time.deltaTime * 2;

                gunPivot.transform.localPosition -= Vector3.up * wait;

                yield return null;
            }

            wait = 0;

            // Remember this.
            gs.weapon = weapons[currentWeapon];
            // The gun script is handed the new weapon while the pivot is lowered, before it rises
            // again.
            gs.RefreshComponents();


            Vector3 cv = Vector3.zero;

            // Vector3(0, -1.05, 0.5) is more or less where the gun is when it's supposed to look like the gun is in the usual place. Its default position.
            // Changing this as to allow there to be a y weapon offset.
            defaultGunPivot = new Vector3(0, -1.05f + gs.gunY, 0.5f);
            // Eases the pivot back to its default, offset by the gun's Y, with a 0.1 s smooth time
            // for 0.25 s. switching clears only after this, so the fire buffer spans the whole
            // animation.
            while (wait < (0.25f))
            {
                wait += Time.deltaTime;
                gunPivot.transform.localPosition = Vector3.SmoothDamp(gunPivot.transform.localPosition, defaultGunPivot, ref cv, 0.1f);

                yield return null;
            }
            switching = false;
        }

        // These lines also run when the target was not found, restoring the counter colour of
        // whichever weapon is still current.
        currentWaitToSwitch = waitToSwap;
        ammoCount.color = weapons[currentWeapon].ammoColor;
        ammoCountEffect.SetOriginalColor(ammoCount.color);

        // A buffered fire press is replayed only when the buffer is still live, the gun's ammo
        // type has rounds, the player is not meleeing, the switch was not an auto swap, and
        // canShoot holds. The shot runs as a coroutine on the gun script.
        if (inputBuffer > 0 && ammo[gs.currentAmmoType].currentAmmo > 0 && !melee.meleeing && !autoSwap && canShoot)
        {
            gs.StartCoroutine(gs.PrepShotFromBuffer(ammo[gs.currentAmmoType].ammoName));
        }
        autoSwap = false;
    }

    /// <summary>
    /// Runs only the raising half of a normal switch. It applies the current weapon's Y offset,
    /// eases the pivot to its default for 0.25 s, and sets the counter colour last.
    /// </summary>
    IEnumerator FirstEquip()
    {
        yield return new WaitForEndOfFrame();

        gs.gunY = weapons[currentWeapon].gunY;
        gs.RefreshComponents();

        float wait = 0f;

        Vector3 cv = Vector3.zero;

        // We only need the change back to the default pivot, usually done in a IE above.
        defaultGunPivot = new Vector3(0, -1.05f + gs.gunY, 0.5f);
        while (wait < 0.25f)
        {
            wait += Time.deltaTime;
            gunPivot.transform.localPosition = Vector3.SmoothDamp(gunPivot.transform.localPosition, defaultGunPivot, ref cv, 0.1f);

            yield return null;
        }
        ammoCount.color = weapons[currentWeapon].ammoColor;
        ammoCountEffect.SetOriginalColor(ammoCount.color);
    }

    /// <summary>
    /// Matches the pickup by itemName. If that weapon is already held, only its ammo is granted and
    /// the pickup sound plays, with no tutorial, switch or one-liner. Otherwise it is marked found,
    /// and the index of its last name match is used below.
    /// </summary>
    public void AddWeapon(Weapon newWeapon)
    {
        notifScript.PopupTextNotif(notifScript.itemGrabNotif, 0, newWeapon.pickupString, true);

        foreach (Weapon item in weapons)
        {
            if (item.itemName == newWeapon.itemName)
            {
                if (item.found)
                {
                    AddAmmo(item.ammoType, item.ammo);
                    RuntimeManager.PlayOneShot(gunPickupSound);
                    return; // stop here, don't take the gun again
                }
                else
                    item.found = true;
            }
        }


        int weaponIndex = -1;

        for (int i = 0; i < weapons.Count; i++)
        {
            if (weapons[i].itemName == newWeapon.itemName)
            {
                weaponIndex = i;
            }
        }

        // The tutorial is sent once per save file. Acquired names are appended to a PlayerPrefs
        // string keyed by the loaded file name, and ShouldSendTutorial checks that string.
        if (newWeapon.tutorialBodyText != "" && ShouldSendTutorial(newWeapon.realItemName)) // prevents a bug in which gun.tutorialObj = null;
        {
            TutorialScript ts = FindObjectOfType<TutorialScript>();
            ts.ChangeBody(newWeapon.tutorialBodyText);
            ts.ChangeWeaponName(newWeapon.realItemName, newWeapon.ammoColor);
            ts.ChangeImage(newWeapon.icon);
            ts.SendWeaponTutorial();

            PlayerPrefs.SetString("Aquired Weapons - " + GameManager.loadedFileName, PlayerPrefs.GetString("Aquired Weapons - " + GameManager.loadedFileName) + " " + newWeapon.realItemName + ",");
        }

        // AddAmmo shows its own popup, so a first pickup produces two notifications.
        AddAmmo(newWeapon.ammoType, newWeapon.ammo);
        RuntimeManager.PlayOneShot(gunPickupSound);
        // Auto swap goes straight to the new weapon by absolute index.
        if (GeneralSettings.globalSettings.autoSwap)
            ChangeWeapon(weaponIndex, true);
        if (GeneralSettings.globalSettings.oneliners)
        {
            VoiceClip oneLinerSpecific = new VoiceClip(PlayerReferences.instance.voiceManager, weapons[weaponIndex].oneLiner, 6, 100, 0);
            oneLinerSpecific.PlayClip();
        }
    }

    /// <summary>
    /// This is a substring test, so a name that appears anywhere inside the recorded string also
    /// returns false.
    /// </summary>
    public bool ShouldSendTutorial(string itemInQuestion)
    {
        if (PlayerPrefs.GetString("Aquired Weapons - " + GameManager.loadedFileName).Contains(itemInQuestion))
        {
            return false; // no need to send the tutorial again
        }
        return true;
    }

    /// <summary>
    /// Writes to appPath/loadedFileName, or to its Save N folder when a slot is given.
    /// inventory.visc holds one WeaponClass per weapon carrying only the found flag, and ammo.visc
    /// holds the whole ammo list, both through BinaryFormatter. On the unslotted path, a missing
    /// inventory file is treated as a new game: every weapon except index 0 is set unfound before
    /// writing.
    /// </summary>
    public void SaveWeapons(int slot = -1)
    {
        string filePath = GameManager.appPath + "/" + GameManager.loadedFileName + (slot == -1 ? "" : "/Save " + slot.ToString()) + "/inventory.visc";
        string ammopath = GameManager.appPath + "/" + GameManager.loadedFileName + (slot == -1 ? "" : "/Save " + slot.ToString()) + "/ammo.visc";

        if (!File.Exists(filePath) && slot == -1)
        {
            FileStream tempFile = File.Create(filePath);

            for (int i = 0; i < weapons.Count; i++)
            {
                if (i != 0)
                {
                    weapons[i].found = false;
                }
                else
                {
                    weapons[i].found = true;
                }
            }
            tempFile.Close();
        }

        if (!File.Exists(ammopath))
        {
            FileStream tempFile = File.Create(ammopath);
            tempFile.Close();
        }

        // FileMode.Create truncates both files. The finally block flushes and closes them even
        // when serialization throws, though only SerializationException is caught.
        FileStream dataStream = new FileStream(filePath, FileMode.Create);
        FileStream dataStreamAmmo = new FileStream(ammopath, FileMode.Create);

        BinaryFormatter bf = new BinaryFormatter();
        try
        {
            WeaponClass[] weaps = new WeaponClass[weapons.Count];
            for (int i = 0; i < weapons.Count; i++)
            {
                weaps[i] = new WeaponClass();
                weaps[i].found = weapons[i].found;
            }
            
            bf.Serialize(dataStream, weaps);
            bf.Serialize(dataStreamAmmo, ammo);
        }
        catch(System.Runtime.Serialization.SerializationException e)
        {
            Debug.Log("Failed to save loadout. Reason: " + e.Message);
        }
        finally
        {
            dataStream.Flush(); // helps make sure the file is as we want it to be
            dataStreamAmmo.Flush();
            dataStream.Close();
            dataStreamAmmo.Close();
        }
    }

    /// <summary>
    /// The scene's ammo names and maximums are copied first and written back over the loaded list
    /// at the end, so the files supply only counts and found flags. Missing files are created by
    /// SaveWeapons from the current state before reading.
    /// </summary>
    public void LoadWeapons(int slot = -1, bool loadingQuickSave = false)
    {
        string filePath = GameManager.appPath + "/" + GameManager.loadedFileName + (slot == -1 ? "" : "/Save " + slot.ToString()) + "/inventory.visc";
        string ammopath = GameManager.appPath + "/" + GameManager.loadedFileName + (slot == -1 ? "" : "/Save " + slot.ToString()) + "/ammo.visc";

        string[] ammoNames = new string[ammo.Count];
        for (int i = 0; i < ammoNames.Length; i++)
        {
            ammoNames[i] = ammo[i].ammoName;
        }

        int[] maxAmmoStored = new int[ammo.Count];
        for (int i = 0; i < maxAmmoStored.Length; i++)
        {
            maxAmmoStored[i] = ammo[i].maxAmmo;
        }

        if (!File.Exists(filePath))
        {
            SaveWeapons(slot);
        }

        if (!File.Exists(ammopath))
        {
            SaveWeapons(slot);
        }

        FileStream dataStream = new FileStream(filePath, FileMode.Open);
        FileStream dataStreamAmmo = new FileStream(ammopath, FileMode.Open);

        try
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveTypesSerializationBinder();
            WeaponClass[] loadedWeaps = (WeaponClass[])bf.Deserialize(dataStream);
            List<AmmoTypes> loadedAmmo = (List<AmmoTypes>)bf.Deserialize(dataStreamAmmo);
            
            // A saved ammo list shorter than the scene's is discarded. The ammo file is deleted,
            // SaveWeapons rewrites both files from the current lists, and both are read back.
            if (ammo.Count > loadedAmmo.Count) // catch & fix nonexistant ammo errors
            {
                // reset save files and try again
                dataStream.Close();
                dataStreamAmmo.Close();
                File.Delete(ammopath);
                    
                SaveWeapons(slot);
                dataStream = new FileStream(filePath, FileMode.Open);
                dataStreamAmmo = new FileStream(ammopath, FileMode.Open);
                loadedAmmo = (List<AmmoTypes>)bf.Deserialize(dataStreamAmmo);
                loadedWeaps = (WeaponClass[])bf.Deserialize(dataStream);
            }

            // A fractional value under the autosave designation key, while GameManager reports a
            // quicksave load, also counts as loading a quicksave.
            if (!loadingQuickSave && GameManager.LoadingQuickSave && PlayerPrefs.GetFloat(GameManager.AutoSaveDesignationString) % 1 != 0)
            {
                loadingQuickSave = true;
            }
            
            // Pistol start: every pool after the first is emptied, and the first gets 0 rounds
            // when the level save is 0, otherwise 50.
            if (GameManager.pistolStart && !loadingQuickSave)
            {
                for (int i = 1; i < loadedAmmo.Count; i++)
                {
                    loadedAmmo[i].currentAmmo = 0;
                }

                loadedAmmo[0].currentAmmo = (PlayerReferences.instance.levelStats.levelSave == 0 ? 0 : 50);
            }
            // With the assist option on, the first pool is raised to the assist minimum.
            if (GameManager.AssistOptions.minCells && loadedAmmo[0].currentAmmo < GameManager.instance.assistOptionValuesSO.minCells)
            {
                loadedAmmo[0].currentAmmo = GameManager.instance.assistOptionValuesSO.minCells;
            }  
            ammo = loadedAmmo;

            // A weapons file shorter than the scene list gets the same treatment. With slot -1,
            // SaveWeapons sees the deleted file and resets the found flags to weapon 0 only before
            // writing.
            if (weapons.Count > loadedWeaps.Length)
            {
                // reset save files and try again
                dataStream.Close();
                dataStreamAmmo.Close();
                File.Delete(filePath);

                SaveWeapons(slot);
                dataStream = new FileStream(filePath, FileMode.Open);
                dataStreamAmmo = new FileStream(ammopath, FileMode.Open);
                loadedWeaps = (WeaponClass[])bf.Deserialize(dataStream);
                loadedAmmo = (List<AmmoTypes>)bf.Deserialize(dataStreamAmmo);
            }
            for (int i = 1; i < loadedWeaps.Length - 1; i++)
            {
                weapons[i].found = false;
            }

            // Found flags are copied by index, so weapons needs at least as many entries as the
            // loaded array.
            if (!GameManager.pistolStart | loadingQuickSave) // if we're loading a quicksave, the pistol start option doesn't matter
            {
                for (int i = 0; i < loadedWeaps.Length; i++)
                {
                    weapons[i].found = loadedWeaps[i].found; // you're gonna keep what you got
                }
            }
            else if (GameManager.pistolStart)
            {
                // Keeping weapon 0 found guarantees at least one held weapon.
                weapons[0].found = true; // this saves us from a freeze

                for (int i = 1; i < loadedWeaps.Length; i++)
                {
                    weapons[i].found = false;
                }
            }
            // Clamps the first pool to zero after the pistol-start and assist adjustments.
            if (ammo[0].currentAmmo < 0)
                ammo[0].currentAmmo = 0;

        }
        catch (System.Runtime.Serialization.SerializationException e)
        {
            Debug.Log("Failed to load inventory. Reason: " + e.Message);
        }
        finally
        {
            dataStream.Close();
            dataStreamAmmo.Close();
        }

        // Runs after the finally block, whether or not deserialization succeeded, and writes names
        // and maximums back by index. The loaded list needs at least as many entries as the scene
        // had, which the length check above enforces.
        for (int i = 0; i < ammoNames.Length; i++)
        {
            ammo[i].ammoName = ammoNames[i];
        }

        for (int i = 0; i < maxAmmoStored.Length; i++)
        {
            ammo[i].maxAmmo = maxAmmoStored[i];
        }

        // The gun script is pointed at weapon 0 whatever currentWeapon holds.
        gs.weapon = weapons[0]; // again just in case of random encounter
    }

    /// <summary>
    /// Accumulated by UpdateWheel within -1..1. It is not reset when the wheel opens, so the last
    /// steering direction carries over.
    /// </summary>
    [HideInInspector]
    public float wheelMovementX;
    [HideInInspector]
    public float wheelMovementY;
}
