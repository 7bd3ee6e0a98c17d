/*
 * Each gib polls every frame. Once its one-second lifetime has passed and it is nearly still
 * within 0.5 units above a surface in mask, it spawns one blood splash tinted bloodColor, raised
 * by the next offset from the depth table. What follows depends on
 * GameManager.GibsInteractitvityLevel. Level 3 allows another splash once the gib moves faster
 * than 1. Level 2 toggles the object off and on, then removes the Rigidbody and this script after
 * 5 seconds. Level 1 removes the Rigidbody, shrinks the gib after 20 seconds and destroys it.
 */
using System.Collections;
using UnityEngine;

public class GibScript : MonoBehaviour
{
    public GameObject splashObj;
    public LayerMask mask;
    public Color bloodColor;

    private Rigidbody rb;
    private bool moving;
    private Coroutine destroyRoutine;
    private float lifeTime = 1f;
    private float[] depth = { 0.001f, 0.01f, 0.015f, 0.02f, 0.025f, 0.05f, 0.075f, 0.1f };

    private int current_depth;
    /// <summary>
    /// Reading advances and wraps the index, so each read returns a new offset. For example, a
    /// current index of 7 returns 0. Start seeds the index from 0 to 7.
    /// </summary>
    private int currentDepth
    {
        get
        {
            int next = current_depth;
            next++;
            if (next >= depth.Length)
                next = 0;
            current_depth = next;
            return current_depth;
        }
        set
        {
            current_depth = value;
        }
    }

    private void Start()
    {
        currentDepth = Random.Range(0, depth.Length);
        rb = GetComponent<Rigidbody>();
        StartCoroutine(Poll());
    }

    IEnumerator Poll()
    {
        while (true)
        {
            if (lifeTime > 0)
                lifeTime -= Time.deltaTime;

            if (!moving)
            {
                RaycastHit hit;
                if (rb.velocity.magnitude < 0.1f && lifeTime < 0 && Physics.Raycast(transform.position, Vector3.down, out hit, 0.5f, mask))
                {
                    if (splashObj)
                    {
                        GameObject splash = Instantiate(splashObj, hit.point + Vector3.up * depth[currentDepth], Quaternion.FromToRotation(-Vector3.forward, hit.normal));
                        ParticleSystem.MainModule main = splash.GetComponent<ParticleSystem>().main;
                        main.startColor = bloodColor;
                        splash.GetComponent<SpriteRenderer>().color = bloodColor;
                    }
                    moving = true;
                    yield return null;
                }
            }
            else
            {
                // Any other level leaves the gib in this branch, polling with no further effect.
                switch (GameManager.GibsInteractitvityLevel)
                {
                    case 3:
                        if (rb.velocity.magnitude > 1f)
                            moving = false;
                        break;
                    case 2:
                        rb.gameObject.SetActive(false);
                        rb.gameObject.SetActive(true);
                        Destroy(rb, 5f);
                        Destroy(this, 5f);
                        yield break;
                    case 1:
                        // The guard makes level 1 start the destroy routine only once.
                        if (destroyRoutine == null)
                        {
                            destroyRoutine = StartCoroutine(Destroy());
                            yield break;
                        }
                        break;
                }
            }
            yield return new WaitForEndOfFrame();
        }
    }

    IEnumerator Destroy()
    {
        Destroy(rb, 0.5f);
        yield return new WaitForSeconds(20f);
        while (transform.localScale.magnitude > 0.05f)
        {
            // Shrinking runs at 7 units per second of scale magnitude, so a unit scale (magnitude
            // about 1.73) is gone in roughly 0.24 seconds.
            transform.localScale = Vector3.MoveTowards(transform.localScale, Vector3.zero, 7f * Time.deltaTime);
            yield return null;
        }
        Destroy(gameObject);
    }
}
