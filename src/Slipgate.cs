/*
 * Teleports the player to targetTransform after delayTime once they enter this trigger, while a
 * screen vignette fades in and back out. Entry starts two coroutines. DoTP stops the player's
 * velocity, waits, then moves the player and sets the look angles. TPVignette fades the shared
 * vignette image. The teleporting and doingVignette flags stop a second entry from starting either
 * routine again while it is still running.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Slipgate : MonoBehaviour
{
    public Transform targetTransform;
    public float delayTime;

    bool teleporting;
    bool doingVignette;

    Image vignette;

    Transform player => PlayerReferences.instance.playerTransform;
    MouseLook mouseLook => PlayerReferences.instance.mouseLook;

    void Start()
    {
        vignette = PlayerReferences.instance.stats.TPVignette;
    }

    private void OnTriggerEnter(Collider col)
    {
        // teleporting blocks re-entry until DoTP has moved the player and cleared it.
        if (col.CompareTag("Player") && !teleporting)
        {
            teleporting = true;
            StartCoroutine(DoTP());
            // The vignette has its own flag, so a fade still running from an earlier trip is not
            // started a second time.
            if(!doingVignette) StartCoroutine(TPVignette());
        }
    }

    System.Collections.IEnumerator TPVignette()
    {
        doingVignette = true;

        while(vignette.color.a < 0.95f)
        {
            vignette.color = vignette.color.LerpAlpha(1, 7, 0);
            yield return null;
        }

        vignette.color = new Color(255, 0, 255, 1);

        while (vignette.color.a > 0.05)
        {
            vignette.color = vignette.color.LerpAlpha(0, 7, 0);
            yield return null;
        }

        vignette.color = new Color(255, 0, 255, 0);

        doingVignette = false;
    }

    IEnumerator DoTP()
    {
        PlayerReferences.instance.movement.KillVelocity();

        yield return new WaitForSeconds(delayTime);

        player.transform.position = targetTransform.position;
        // Pitch is set to level and yaw is taken from the target's Y rotation, so the player faces
        // the way the exit point faces.
        mouseLook.xRotation = 0;
        mouseLook.yRotation = targetTransform.eulerAngles.y;
        teleporting = false;

        // Every particle system under the target, including inactive ones, is moved one unit in
        // front of the main camera and switched on.
        ParticleSystem[] particleSystems = targetTransform.GetComponentsInChildren<ParticleSystem>(true);

        foreach (var item in particleSystems)
        {
            item.transform.position = Camera.main.transform.position + Camera.main.transform.forward;
            item.gameObject.SetActive(true);
        }
    }



}
