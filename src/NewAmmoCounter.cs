/*
 * Drives one ammo entry of the HUD each frame. It decides whether the player owns any weapon in
 * weaponNames, tints the icon by whether the held weapon is one of them, and prints the
 * inventory's count for ammoType. Its state comes from the inventory and gun script reached
 * through PlayerReferences.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Rendering.PostProcessing;
using TMPro;

public class NewAmmoCounter : MonoBehaviour
{
    //Reference
    public List<string> weaponNames;
    public string ammoType;
    public TextMeshProUGUI ammoText;
    [HideInInspector]
    public Image icon;
    public bool hasWeapon;
    public Color textColor = Color.white;
    public Color usingColor;
    public Color notUsingColor;

    private Color desiredColor = Color.white;
    private Inventory inv
    {
        get { return PlayerReferences.instance.inventory; }
    }
    private GunScript gs
    {
        get { return PlayerReferences.instance.gunScript; }
    }
    // Use this for initialization
    void Start () {
        icon = GetComponent<Image>();
        // The glow color is set once here, so later changes to textColor do not reach the
        // material.
        ammoText.fontMaterial.SetColor("_GlowColor", textColor);
    }
	
	// Update is called once per frame
	void Update () {
        for (int i = 0; i < inv.weapons.Count; i++)
        {
            foreach(string s in weaponNames)
            {
                if (inv.weapons[i].itemName == s)
                {
                    if (inv.weapons[i].found)
                    {
                        // Nothing here sets hasWeapon back to false, so once a listed weapon is
                        // found it stays true.
                        hasWeapon = true;
                    }
                }
            }
            
        }

        bool usingAmmo = false;
        for (int i = 0; i < weaponNames.Count; i++)
        {
            if (hasWeapon && gs.weapon != null)
            {
                foreach (string s in weaponNames)
                {
                    if (weaponNames.Contains(gs.weapon.itemName))
                    {
                        usingAmmo = true;
                    }
                }
                // Holding a weapon whose itemName is in weaponNames gives usingColor, and holding
                // another weapon or none gives notUsingColor. With an empty weaponNames list this
                // loop never runs, so the icon keeps its last desired color.
                desiredColor = usingAmmo ? usingColor : notUsingColor;
            }
            else
                desiredColor = notUsingColor;
        }

        if (hasWeapon || inv.CheckAmmo(ammoType) > 0)
        {
            // The "00" format pads to two digits, so 7 shows as 07 and 120 stays 120. The text is
            // assigned only when it differs.
            if (ammoText.text != inv.CheckAmmo(ammoType).ToString("00"))
            {
                ammoText.text = inv.CheckAmmo(ammoType).ToString("00");
            }
        }
        else if (ammoText.text != "") ammoText.text = "";

        if(icon.color != desiredColor)
        {
            icon.color = desiredColor;
        }
    }
}
