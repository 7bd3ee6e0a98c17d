/*
 * Spins a gib sprite around its local Z axis while its parent rigidbody moves, and sets it back to
 * its starting Z angle when the body nearly stops. Once two seconds have passed, the spin rate
 * falls by elapsed time times deltaTime each frame, with a floor of 0. Starting from 8, it reaches
 * 0 at about 4.5 seconds, where (t² - 4) / 2 = 8.
 */
using UnityEngine;

public class GibRotate : MonoBehaviour
{
    public float defaultZRotation;
    public float rotateRatio = 8;
    Rigidbody rb;
    float time;
    private void Start() {
        defaultZRotation = transform.localEulerAngles.z;
        rb = transform.parent.GetComponent<Rigidbody>();
        StartCoroutine(Poll());
    }

    System.Collections.IEnumerator Poll() {
        while (true) {
            // The loop ends once the parent rigidbody is destroyed, since Unity's null check
            // treats destroyed objects as null.
            if (rb == null) {
                break;
            }
            time += Time.deltaTime;
            if (time > 2) {
                rotateRatio -= Time.deltaTime * time;
            }
            if (rotateRatio < 0) {
                rotateRatio = 0;
            }
            // Below 0.1 speed the angle resets and one extra frame passes before the spin check;
            // between 0.1 and 1 nothing changes.
            if (rb.velocity.magnitude < 0.1f) {
                transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, defaultZRotation);
                yield return null;
            }
            try {
                if (rb.velocity.magnitude > 1f) {
                    // At the starting rate of 8 this spins 400 degrees per second; any exception
                    // here ends the coroutine.
                    transform.Rotate(0, 0, rotateRatio * 50 * Time.deltaTime);
                }
            } catch {
                yield break;
            }

            yield return new WaitForEndOfFrame();
        }
    }
}
