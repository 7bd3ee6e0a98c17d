/*
 * Disables the assigned Projectile for disableTime seconds after this starts, then enables it
 * again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WaitToEnable : MonoBehaviour
{
    public float disableTime = 0.1f;
    public Projectile proj;

    IEnumerator Start()
    {
        proj.enabled = false;
        yield return new WaitForSeconds(disableTime);
        proj.enabled = true;
    }
}
