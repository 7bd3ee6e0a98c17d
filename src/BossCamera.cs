/*
 * Keeps this camera and a child depth camera matched to the player camera's pose and field of
 * view, and renders both into render textures scaled down from the screen size by minisculeAmount.
 * Start turns on the boss render texture output and applies the initial size, and a left click
 * applies it again.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class BossCamera : MonoBehaviour
{
    Camera _cam;
    Camera _depthCam;

    public float _amount;

    public float minisculeAmount
    {
        get
        {
            return _amount;
        }
        set
        {
            // Dividing the screen size by the amount and rounding up gives both textures' size,
            // e.g. 1920x1080 at 4 gives 480x270; each texture is released before resizing and
            // created again after.
            _amount = value;
            int width = Mathf.CeilToInt(Screen.width / minisculeAmount);
            int height = Mathf.CeilToInt(Screen.height / minisculeAmount);

            depthCam.targetTexture.Release();
            depthCam.targetTexture.width = width;
            depthCam.targetTexture.height = height;
            depthCam.targetTexture.Create();
            texture.Release();
            texture.width = width;
            texture.height = height;
            texture.Create();
        }
    }


    Camera cam
    {
        get
        {
            if (!_cam) _cam = GetComponent<Camera>();
            return _cam;
        }
    }



    Camera depthCam
    {
        get
        {
            // Index 1 skips this object's own Camera, which GetComponentsInChildren returns first.
            if (_depthCam == null) _depthCam = GetComponentsInChildren<Camera>()[1];
            return _depthCam;
        }
    }

    Camera playerCamera {  get { return PlayerReferences.instance.playerCamera; } }
    Vector3 playerCameraPos { get { return PlayerReferences.instance.CameraPosition; } }
    Quaternion playerCameraRot { get { return PlayerReferences.instance.CameraRotation; } }

    RenderTexture texture { get { return cam.targetTexture; } }

    // Start is called before the first frame update
    void Start()
    {
        depthCam.fieldOfView = cam.fieldOfView;
        PlayerReferences.instance.bossRenderTexture.enabled = true;
        minisculeAmount = _amount;
    }

    // Update is called once per frame
    void Update()
    {
        if (cam.fieldOfView != PlayerReferences.instance.playerCamera.fieldOfView)
        {
            cam.fieldOfView = PlayerReferences.instance.playerCamera.fieldOfView;
            depthCam.fieldOfView = cam.fieldOfView;
        }

        transform.position = playerCameraPos;
        transform.rotation = playerCameraRot;

        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            // Assigning the same value runs the setter again, rebuilding both textures at the
            // current screen size.
            minisculeAmount = minisculeAmount;
        }
    }
}
