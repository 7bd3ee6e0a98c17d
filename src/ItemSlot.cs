/*
 * Each frame marks the slot as holding its named weapon once the inventory reports that weapon
 * found, and stores its index.
 */
using UnityEngine;

public class ItemSlot:MonoBehaviour
{
    public string weaponName;
    [HideInInspector]
    public int itemIndexInInventory;
    [HideInInspector]
    public bool hasWeapon;
    private Inventory inv
    {
        get { return PlayerReferences.instance.inventory; }
    }
    private void Update()
    {
        for (int i = 0; i < inv.weapons.Count; i++)
        {
            if(inv.weapons[i].itemName == weaponName)
            {
                if (inv.weapons[i].found)
                {
                    // Neither field is cleared here, and with duplicate names the last found match
                    // wins.
                    itemIndexInInventory = i;
                    hasWeapon = true;
                }
            }    
        }
    }

}
