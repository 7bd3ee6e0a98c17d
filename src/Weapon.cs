/*
 * Defines a weapon as an asset made from the Inventory/Weapon create menu. It holds display and
 * pickup text, the firing mode, damage, ammo and cost per shot, fire rate, sprites, the projectile
 * prefab, FMOD event paths and an animator controller. Its values live on the asset, so every
 * object that references it sees the same data.
 */
using UnityEngine;
using FMODUnity;

[System.Serializable]
[CreateAssetMenu(fileName = "New Weapon", menuName = "Inventory/Weapon", order = 1)]
public class Weapon : ScriptableObject
{
    public bool found;
    [TextArea] public string tutorialBodyText;
    public bool holdToFire;
    public bool assaultRifle;
    public enum FiringMode { Semiauto, Auto }
    public FiringMode firingMode;
    public float gunY;
    public string itemName = "The coolest gun ever";
    public string realItemName = "The name that the weapon is called in the lore";
    public string pickupString = "You gnabbed the bag";
    public int damage = 15;
    public int ammo = 15, fireCost = 1;
    public string ammoType = "Pistol";
    public float fireRate = 0.3f;
    public Sprite icon, crosshair, ammoIcon;
    public GameObject projectile;
    public Color ammoColor = Color.white;
    /// <summary>
    /// EventRef marks these strings as FMOD event paths that are picked in the inspector.
    /// </summary>
    [EventRef] public string[] firingSounds = { "event:/Weapons/" };
    [EventRef]
    public string swapSound;
    [EventRef]
    public string oneLiner = "event:/Player/Caroline/Weapon Lines/";
    public RuntimeAnimatorController animatorController;
}
