/*
 * Pushes the Rigidbody with a fixed force every time this object is enabled.
 */
using UnityEngine;

public class InitialVelocity : MonoBehaviour
{
    public Vector3 force = new Vector3(0f, 3f, 3f);

    private void OnEnable()
    {
        GetComponent<Rigidbody>().AddForce(force);
    }
}
