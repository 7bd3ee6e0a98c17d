/*
 * Serializable weapon data recording whether the weapon has been found.
 */
using UnityEngine;

[System.Serializable]
public class WeaponClass
{
    public bool found = false;

}
