/*
 * A developer free-fly camera. Backspace switches between the player and free flight. Flying hides
 * the player, freezes time and points every Billboard at this camera. Leaving flight moves the
 * player to where the camera is. While flying, the mouse turns the view, keys move it using
 * unscaled time and the scroll wheel changes FOV. Enter saves a normal screenshot and a 3840x2160
 * render from whichever camera is live.
 */
using UnityEngine;

public class FlyCamera : MonoBehaviour
{
    public float cameraSensitivity = 90;
    public float climbSpeed = 4;
    public float normalMoveSpeed = 10;
    public float slowMoveFactor = 0.25f;
    public float fastMoveFactor = 3;
    private float speedFactor = 1;
    private float rotationX = 0.0f;
    private float rotationY = 0.0f;

    bool playing;

    Camera cam;
    /// <summary>
    /// Looked up on every access through PlayerReferences.instance, so that instance must exist
    /// whenever these are read.
    /// </summary>
    private GameObject player { get { return PlayerReferences.instance.playerGameObject; } }
    private Transform mainCam { get { return PlayerReferences.instance.cameraTransform; } }

    Billboard[] billboards;
    void Start()
    {
        // Removes itself unless a file named DEV sits in the folder above Assets or
        // GameManager.IsDev is set.
        if (!System.IO.File.Exists(Application.dataPath.Replace("/Assets", "") + "/DEV") && !GameManager.IsDev)
        {
            Destroy(gameObject);
        }

        cam = GetComponent<Camera>();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Return)) {
            // Checked before the flight branch, so capture works whether or not flying.
            CaptureScreen();
        }
            
        if (playing)
        {
            Movement();
            DoFOV();
        }

        if (Input.GetKeyDown(KeyCode.Backspace))
        {
            ToggleMove();
        }
    }

    private void CaptureScreen()
    {
        ScreenCapture.CaptureScreenshot(ScreenShotName(1, 1), 1);
        TakeHiRes();
    }

    void TakeHiRes()
    {
        // In flight this camera renders, otherwise the player's main camera does.
        var camera = playing ? cam : mainCam.GetComponent<Camera>();
        int resWidth = 3840;
        int resHeight = 2160;

        RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
        // Points the camera at an offscreen texture, renders one frame, and reads it back from the
        // active render texture. It then restores both, so on-screen rendering resumes next frame.
        camera.targetTexture = rt;
        Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
        camera.Render();
        RenderTexture.active = rt;
        screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
        camera.targetTexture = null;

        RenderTexture.active = null;
        Destroy(rt);
        byte[] bytes = screenShot.EncodeToPNG();
        string filename = ScreenShotName(resWidth, resHeight);
        System.IO.File.WriteAllBytes(filename, bytes);
        Debug.Log(string.Format("Took screenshot to: {0}", filename));
    }

    public static string ScreenShotName(int width, int height)
    {
        // The date-time stamp puts screenshots of different seconds in separate files. Removing
        // "Assets/" moves the folder up, e.g.
        // ".../Game/Assets/screenshots/<stamp>_CAPTURE_3840x2160.png" becomes
        // ".../Game/screenshots/...".
        return string.Format("{0}/screenshots/{3}_CAPTURE_{1}x{2}.png", Application.dataPath, width, height, System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss")).Replace("Assets/", "");
    }

    void DoFOV()
    {
        var ax = Input.GetAxisRaw("Mouse ScrollWheel");

        // Scrolling up gives a positive axis value, which narrows the field of view.
        cam.fieldOfView += -ax;
    }

    void ToggleMove()
    {
        // Refreshed on every toggle, so billboards spawned since the last toggle are included.
        billboards = FindObjectsOfType<Billboard>();
        if (playing)
        {
            // Runs only when leaving flight, because playing still holds the old state here.
            player.transform.position = transform.position;
        }

        // Flight always starts from the main camera's current pose.
        transform.position = mainCam.position;
        transform.rotation = mainCam.rotation;
        rotationX = mainCam.rotation.x;
        rotationY = mainCam.rotation.y;
        playing = !playing;

        cam.enabled = playing;
        player.SetActive(!playing);
        // Freezes gameplay while flying; that is why Movement uses unscaled time.
        Time.timeScale = playing ? 0 : 1;

        foreach (var item in billboards)
        {
            // Billboards face the fly camera while flying and the player otherwise.
            item.stareAt = playing ? transform : player.transform;
        }
    }

    void Movement()
    {

        // fixedDeltaTime is a fixed setting rather than a scaled value, so mouse turning keeps
        // working while timeScale is 0.
        rotationX += Input.GetAxis("Mouse X") * cameraSensitivity * Time.fixedDeltaTime;
        rotationY += Input.GetAxis("Mouse Y") * cameraSensitivity * Time.fixedDeltaTime;
        // Limits pitch so the view cannot flip over the vertical.
        rotationY = Mathf.Clamp(rotationY, -90, 90);

        transform.localRotation = Quaternion.AngleAxis(rotationX, Vector3.up);
        transform.localRotation *= Quaternion.AngleAxis(rotationY, Vector3.left);

        if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
        {
            speedFactor = fastMoveFactor;
        }
        else if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
        {
            speedFactor = slowMoveFactor;
        }
        else
        {
            speedFactor = 1.0f;
        }

        // With the defaults, holding Shift moves at 10 × 3 = 30 units per second, and Ctrl at 10 ×
        // 0.25 = 2.5.
        transform.position += transform.forward * (normalMoveSpeed * speedFactor) * InputSetup.verAxis * Time.unscaledDeltaTime;
        transform.position += transform.right * (normalMoveSpeed * speedFactor) * InputSetup.horAxis * Time.unscaledDeltaTime;

        if (Input.GetKey(KeyCode.E))
        {
            transform.position += transform.up * speedFactor * climbSpeed * Time.unscaledDeltaTime;
        }

        if (Input.GetKey(KeyCode.Q))
        {
            transform.position -= transform.up * speedFactor * climbSpeed * Time.unscaledDeltaTime;
        }
    }
}
