/*
 * Moves the main camera up and down for a decaying random shake or a downward landing jolt. Shake
 * and ForceShake set shake to 1. While shake is above zero, Update blends toward a random offset
 * and counts shake down by decreaseFactor per second. Otherwise Update blends toward the rest
 * height minus jolt, which SmoothDamp eases back to zero.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    public float shakeAmount = 0.7f;
    public float decreaseFactor = 1f;

    public float landingJolt = 0.5f;
    public float landJoltRecovery = 5f;

    public float landJoltExtraDistanceCap = 1f;

    public float lerpSpeed = 12;

    Transform cam;
    public float shake;
    float orig;

    float realJolt;
    float jolt;

    // Start is called before the first frame update
    void Start()
    {
        cam = Camera.main.transform;
        // orig is the rest height that every offset is measured from.
        orig = cam.localPosition.y;
    }

    // Update is called once per frame
    void Update()
    {
        if (shake > 0)
        {
            cam.transform.localPosition = Vector3.Lerp(cam.transform.localPosition, Vector3.up * orig + Vector3.ClampMagnitude(Random.insideUnitSphere * shakeAmount * shake, 2), 10 * Time.deltaTime);

            shake -= Time.deltaTime * decreaseFactor;
        }
        else
        {
            shake = 0f;
            cam.transform.localPosition = Vector3.Lerp(cam.transform.localPosition, Vector3.up * orig - Vector3.up * jolt, lerpSpeed * Time.deltaTime);
        }

        jolt = Mathf.SmoothDamp(jolt, 0.0f, ref v, landJoltRecovery);
        realJolt = Mathf.SmoothDamp(realJolt, jolt, ref realV, landJoltRecovery);
    }

	float v;
	float realV;

   public void Jolt(float landDistance, float prevVel)
    {
        landDistance = Mathf.Clamp(landDistance, 0, landJoltExtraDistanceCap);

        // prevVel is negated, so a falling velocity of -4 with landingJolt 0.5 adds 2. Half of the
        // clamped landing distance is added on top.
        jolt += (landingJolt * -prevVel) + (landDistance / 2);
    }

    public void ForceShake(float amount)
    {
        // Reset decrease so we dont get a tiny shake
        decreaseFactor = 0;
        shake = 1;
        shakeAmount = amount;
    }

    public void Shake()
    {
        shake = 1;
    }
}
