/*
 * Turns an object toward the camera each frame. It either rotates the object itself or, when the
 * object has no body and hasContainer is set, rotates a parent container created in Start so the
 * object's own rotation stays free. Turning pauses while the renderer is off screen and, unless
 * faceAllAxis is set, is limited to the vertical axis.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
    Transform myContainer;
    [HideInInspector]

    public Transform stareAt;

    public bool faceAllAxis;
    public bool hasContainer = true;
    [HideInInspector]

    public bool billboarding = true;

    Rigidbody rb;
    Renderer rend;

    Vector3 targetPos;

    Transform t;

    private void Start()
    {
        t = transform;

        billboarding = true;

        TryGetComponent(out rend);

        if (PlayerReferences.instance.cameraTransform)
        {
            stareAt = PlayerReferences.instance.cameraTransform;
        }

        TryGetComponent(out rb);
        // An object with a body gets no container (below), so Update turns the object itself.
        if (rb) hasContainer = false;

        if (hasContainer && !rb) //Rigidbodies break with containers so we can assume that the object doesn't need one
        {
            // The container takes the object's position and place in the hierarchy, and the object
            // then sits at the container's local origin.
            myContainer = new GameObject().transform;
            myContainer.name = "Billboard Container_" + t.name;
            myContainer.position = t.position;

            if (transform.parent != null)
            {
                myContainer.parent = transform.parent;
            }

            t.parent = myContainer;
            t.localPosition = Vector3.zero;
        }
    }

    private void OnBecameVisible()
    {
        billboarding = true;
    }

    private void OnBecameInvisible()
    {
        if (rend)
        {
            billboarding = false;
        }
    }

    private void Update()
    {
        targetPos = stareAt.position;

        // Any local offset from the container is cancelled every frame, even while billboarding is
        // paused.
        if (t.localPosition != Vector3.zero && hasContainer)
        {
            t.localPosition = Vector3.zero;
        }

        if (!billboarding) return;

        // Aiming at a point at the pivot's own height leaves only a turn about the vertical axis,
        // so the object stays upright.
        if (!faceAllAxis)
        {
            if (hasContainer)
            {
                targetPos.y = myContainer.position.y;
            }
            else
            {
                targetPos.y = transform.position.y;
            }
        }

        if (hasContainer)
        {
            myContainer.LookAt(targetPos);
        }
        else
        {
            t.LookAt(targetPos);
        }
    }
}
