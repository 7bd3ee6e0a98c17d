/*
 * Rotates its object every frame about rotateAxis times rotateStrength, scaled by Time.deltaTime
 * so speed is per second.
 */
using UnityEngine;

public class RotateOverTime : MonoBehaviour
{
    public Vector3 rotateAxis;
    public float rotateStrength = 5f;

    Transform _t;

    Transform t
    {
        get
        {
            // The transform is looked up on first use and cached.
            if (!_t) _t = transform;
            return _t;
        }
    }

    void Update()
    {
        t.Rotate(rotateAxis * rotateStrength * Time.deltaTime);
    }
}
