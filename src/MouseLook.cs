/*
 * Turns the object from mouse and look-stick input plus a recoil offset. LateUpdate scales input
 * by the sensitivity setting, a 0.05 ratio, a tracking multiplier and the gun's sticky factor,
 * then clamps pitch to ±90 degrees. Kick adds recoil to extraX and extraY and subtracts the same
 * amount from their targets. The offset then eases toward the negative target while that target
 * decays to zero, which gives a kick followed by a recovery.
 */
using UnityEngine;

public class MouseLook : MonoBehaviour
{
    public float xRotation;
    public float yRotation;

    [HideInInspector]
    public float extraX;
    [HideInInspector]
    public float extraY;

    [HideInInspector]
    public float newExtraTarX;
    [HideInInspector]
    public float newExtraTarY;

    float xRotationV;
    float yRotationV;

    float readableRatio = 0.05f;

    [HideInInspector] public bool aiming;

    public float smoothing = 0.01f;

    public float sensitivity
    {
        get
        {
            return GeneralSettings.globalSettings.mouseSens;
        }
    }

    public float trackingMult
    {
        get
        {
            if (!PlayerReferences.instance.gunScript.tracking)
            {
                return 1;
            }
            return 5;
        }
    }

    private float sticky
    {
        get
        {
            return PlayerReferences.instance.gunScript.sticky;
        }
    }

    public float mouseXMovement
    {
        get
        {
            // Stick input is scaled by frame time and 80, so it turns at a steady rate per second,
            // unlike the per-frame mouse delta.
            return Input.GetAxis("Mouse X") + InputSetup.xLookAxis * Time.deltaTime * 80;
        }
    }

    public float mouseYMovement
    {
        get
        {
            return Input.GetAxis("Mouse Y") + InputSetup.yLookAxis * Time.deltaTime * 80;
        }
    }

    // Update is called once per frame
    private void LateUpdate()
    {
        // Look input is ignored while paused, during a tutorial, or while the weapon wheel is open
        // or has only just closed.
        if(GameManager.GAME_STATE == GameManager.GameState.Paused || GameManager.ShowingTutorial || PlayerReferences.instance.inventory.weaponWheelOpen || PlayerReferences.instance.inventory.lastTimeWheelOpen > 0)
        {
            return;
        }

        yRotation += (mouseXMovement * sensitivity * readableRatio * trackingMult * sticky) + extraY;
        // invertY flips the sign of the ratio, which reverses pitch.
        xRotation -= (mouseYMovement * sensitivity * (GeneralSettings.globalSettings.invertY ? -readableRatio : readableRatio) * trackingMult * sticky) + extraX;

        extraX = Mathf.Lerp(extraX, newExtraTarX, 7f * Time.deltaTime);
        extraY = Mathf.Lerp(extraY, newExtraTarY, 7f * Time.deltaTime);

        newExtraTarX = Mathf.Lerp(newExtraTarX, 0, 7f * Time.deltaTime);
        newExtraTarY = Mathf.Lerp(newExtraTarY, 0, 7f * Time.deltaTime);

        xRotation = Mathf.Clamp(xRotation, -90, 90);

        transform.rotation = Quaternion.Euler(xRotation, yRotation, 0);
    }

    public void Kick(Vector3 amount)
    {
        extraY += amount.x * 2;
        extraX += amount.y * 2;

        newExtraTarX -= amount.y * 2;
        newExtraTarY -= amount.x * 2;
    }
}
