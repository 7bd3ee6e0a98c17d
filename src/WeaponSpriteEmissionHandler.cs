/*
 * Keeps the weapon sprite's emission map matched to the sprite being shown. For the player's
 * current weapon, the emissionImage at the same index as the matching diffuseImage becomes the
 * material's _EmissionMap. Start turns on emission with a white color and picks the first index.
 * LateUpdate rescans whenever the shown sprite differs from the remembered one, and uses blankEmit
 * when the sprite is not in the list.
 */
using UnityEngine;

public class WeaponSpriteEmissionHandler : MonoBehaviour
{
    public Texture blankEmit;

    int index;

    [System.Serializable]
    public struct Images
    {
        [Tooltip("Only used for editor cleanliness")]
        public string weaponName;
        
        public Sprite[] diffuseImage, emissionImage;
    }

    public Images[] sprites;

    int itemHeld => inv.currentWeapon;
    Inventory inv => PlayerReferences.instance.inventory;

    SpriteRenderer spr;
    Material mat;

    bool dirty;

    void Start()
    {
        spr = GetComponent<SpriteRenderer>();
        // Renderer.material gives this renderer its own material instance, so the keyword and
        // color changes do not alter the shared asset.
        mat = spr.material;

        mat.EnableKeyword("_EMISSION");
        mat.SetColor("_EmissionColor", Color.white);

        // Sprites from the same object are made to be at the same index as their associated textures

        for (int i = 0; i < sprites[itemHeld].diffuseImage.Length; i++)
        {
            if (sprites[itemHeld].diffuseImage[i] == spr.sprite)
            {
                index = i;
            }
        }

        spr.material.SetTexture("_EmissionMap", sprites[itemHeld].emissionImage[index].texture);

        dirty = true;
    }

    void LateUpdate()
    {
        // The length check catches a switch to a weapon with a shorter list, and that counts as a
        // change.
        if (index < sprites[itemHeld].diffuseImage.Length)
        {
            if (sprites[itemHeld].diffuseImage[index] != spr.sprite)
            {
                dirty = true;
            }
        }
        else
        {
            dirty = true;
        }

        if (dirty)
        {
            // Sprites from the same object are made to be at the same index as their associated textures

            bool itemInList = false;

            for (int i = 0; i < sprites[itemHeld].diffuseImage.Length; i++)
            {
                if (sprites[itemHeld].diffuseImage[i] == spr.sprite)
                {
                    index = i;

                    itemInList = true;
                }
            }

            if (itemInList)
            {
                spr.material.SetTexture("_EmissionMap", sprites[itemHeld].emissionImage[index].texture);
            }
            else
            {
                spr.material.SetTexture("_EmissionMap", blankEmit);
            }
        }
    }
}
