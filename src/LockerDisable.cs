/*
 * Keeps pickups inside a locker inactive until it opens. On Start it switches off ammo, health and
 * gravitate components on masked colliders, triggers included, within 0.25 units. After SendOpen
 * it waits 0.25 seconds and switches them on again.
 */
using UnityEngine;
using System.Collections;

public class LockerDisable : MonoBehaviour
{
    public LayerMask mask;

    private void Start()
    {
        var cols = Physics.OverlapSphere(transform.position, 0.25f, mask.value, QueryTriggerInteraction.Collide);

        foreach (var col in cols)
        {
            SendTarget(false, col);
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, 0.5f);
    }

    /// <summary>
    /// A pickup without Gravitate gets one added with the same enabled state. Objects with neither
    /// pickup type only have an existing Gravitate toggled.
    /// </summary>
    void SendTarget(bool enable, Collider other)
    {
        Gravitate g;
        other.TryGetComponent<Gravitate>(out g);

        HealthPickup h;
        other.TryGetComponent<HealthPickup>(out h);

        AmmoPickup a;
        other.TryGetComponent<AmmoPickup>(out a);

        if(a)
        {
            a.enabled = enable;
        }

        if (h)
        {
            h.enabled = enable;
        }

        if(g)
        {
            g.enabled = enable;
        }
        else
        {
            if(a || h)
            {
                var g1 = other.gameObject.AddComponent<Gravitate>();
                g1.enabled = enable;
            }
        }
    }

    IEnumerator DoOpen()
    {
        // The sphere is queried again after the delay, so only what is inside at that moment is
        // re-enabled.
        yield return new WaitForSeconds(0.25f);

        var cols = Physics.OverlapSphere(transform.position, 0.25f, mask.value, QueryTriggerInteraction.Collide);

        foreach (var col in cols)
        {
            SendTarget(true, col);
        }
    }

    public void SendOpen()
    {
        StartCoroutine(DoOpen());
    }
}
