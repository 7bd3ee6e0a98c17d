using UnityEngine;

/// <summary>
/// A class to destroy an attached GameObject after a certain amount of time.
/// </summary>
public class DestroyAfterTime : MonoBehaviour
{
    public float maxLifetime;

    private void Start()
    {
        // Delay is in seconds from Start. A value of 0 or less destroys the object at the end of
        // this frame.
        Destroy(gameObject, maxLifetime);
    }
}
