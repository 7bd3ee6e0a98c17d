/*
 * Replaces the body's built-in gravity with a per-object scaled acceleration applied each physics
 * step. It can also bounce off surfaces on collision and play a sound.
 */
using UnityEngine;
using FMODUnity;

public class CustomGravity : MonoBehaviour
{
    public float gravityScale = 1.0f;

    public static float globalGravity = -9.81f;

    public bool bounceAfterCollision;
    public float deaccelerationAfterBounce = .95f;

    [EventRef]
    public string bounceSound;

    private Vector3 lastVel;

    private Rigidbody m_rb;
    private Vector3 gravity;

    void OnEnable()
    {
        m_rb = GetComponent<Rigidbody>();
        m_rb.useGravity = false;
    }

    private void Update()
    {
        // Gravity eases toward its target instead of jumping, so after a bounce flips its sign it
        // swings back within a few frames.
        gravity = Vector3.Lerp(gravity, globalGravity * gravityScale * Vector3.up, 30 * Time.deltaTime);
    }

    private void FixedUpdate()
    {
        try
        {
            m_rb.AddForce(gravity, ForceMode.Acceleration);

            lastVel = m_rb.velocity;
        }
        catch
        {
            Destroy(this);
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        if (bounceAfterCollision)
        {
            RuntimeManager.PlayOneShot(bounceSound, transform.position);
            // The reflected impulse is the previous step's velocity scaled by 0.005 and by
            // deaccelerationAfterBounce.
            m_rb.AddForce(Vector3.Reflect(lastVel * 0.005f, other.contacts[0].normal) * deaccelerationAfterBounce, ForceMode.Impulse);

            gravity = -gravity;
        }
    }
}
