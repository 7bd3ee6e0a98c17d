/*
 * Steps the material's vertical texture offset through the intervals array. Each offset is held
 * for timeBetweenInterval seconds, and the sequence runs once or loops while loop is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UVAnimator : MonoBehaviour
{
    public float[] intervals;
    public float timeBetweenInterval = 0.1f;

    public bool loop;
    public bool startOnAwake;

    Material mat;

    private void OnEnable()
    {
        // Renderer.material gives this object its own material instance, so other objects sharing
        // the material keep their offsets.
        mat = GetComponent<Renderer>().material;

        // When startOnAwake is set, each time the object is enabled the sequence starts again from
        // the first interval.
        if (startOnAwake)
        {
            AnimateVoid();
        }
    }

    public void AnimateVoid()
    {
        StartCoroutine(Animate());
    }

    public void SetInterval(float i)
    {
        mat.mainTextureOffset = new Vector2(0, i);
    }

    IEnumerator Animate()
    {
        bool animate = true;

        while(animate)
        {
            for (int i = 0; i < intervals.Length; i++)
            {
                mat.mainTextureOffset = new Vector2(0, intervals[i]);

                yield return new WaitForSeconds(timeBetweenInterval);
            }

            if (!loop)
            {
                animate = false;
            }
            yield return null;
        }
    }
}
