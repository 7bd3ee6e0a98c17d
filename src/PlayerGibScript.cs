using UnityEngine;

public class PlayerGibScript : MonoBehaviour
{
    public float rotateRatio = 8f;
    Rigidbody rb;
    float time;
    // Use this for initialization
    void Start () {
        rb = transform.GetComponent<Rigidbody>();

    }
	
	// Update is called once per frame
	void Update ()
    {

    }

    void OnCollisionEnter(Collision collision)
    {
        // On first contact the body turns kinematic and stops moving.
        rb.isKinematic = true;
    }
}
