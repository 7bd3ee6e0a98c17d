/*
 * In Start, detaches the object from its parent, making it a scene root that keeps its world
 * position.
 */
using UnityEngine;

public class UnparentOnStart: MonoBehaviour
{
    void Start()
    {
        transform.parent = null;
    }
}
