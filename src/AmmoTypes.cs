/*
 * Serializable record holding an ammo name with its current and maximum counts.
 */
using System;
using UnityEngine;

[Serializable]
public class AmmoTypes
{
    public string ammoName;
    public int currentAmmo;
    public int maxAmmo;
}
