/*
 * Draws a line from where this object was enabled to its current position. Once destroy is set,
 * the start point chases the end each frame, and the object is destroyed when the two are within
 * 0.5 units.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class HitscanTrail : MonoBehaviour
{
    public float fadeSpeed = 45f;

    private LineRenderer line;

    public bool destroy { get; set; }

    private void OnEnable()
    {
        line = GetComponent<LineRenderer>();
        line.SetPosition(0, transform.position);
        line.SetPosition(1, transform.position);
    }

    private void Update()
    {
        line.SetPosition(1, transform.position);
        if (!destroy) return;

        // The step is fadeSpeed times deltaTime; at the default of 45 and 60 fps, that is about
        // 0.75 of the remaining gap per frame.
        line.SetPosition(0, Vector3.Lerp(line.GetPosition(0), transform.position, fadeSpeed * Time.deltaTime));
        if (Vector3.Distance(line.GetPosition(0), line.GetPosition(1)) < 0.5f)
        {
            Destroy(gameObject);
        }
    }
}
