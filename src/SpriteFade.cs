/*
 * Fades a sprite out and destroys it. It also destroys the sprite early once nothing is close to
 * it. Fade waits waitToStartFade seconds, lowers alpha from 1 until it reaches 0.1, and then sets
 * it to 0. CheckAlive casts three rays every frame: forward 0.25, up 0.5 and down 0.5. It destroys
 * the object when all three miss.
 */
using System.Collections;
using UnityEngine;

public class SpriteFade : MonoBehaviour {

    public float waitToStartFade = 2.5f;
    public float fadeTime = 3f;

    public bool needsToBeConnected;

    SpriteRenderer rend;

    void Start()
    {
        rend = GetComponent<SpriteRenderer>();
        StartCoroutine(Fade());
        StartCoroutine(CheckAlive());
    }

    // Update is called once per frame
    void Update () {
		
	}

    IEnumerator CheckAlive()
    {
        while (gameObject.activeInHierarchy)
        {
            if(!Physics.Raycast(transform.position, transform.forward, 0.25f) && !Physics.Raycast(transform.position, Vector3.up, 0.5f) && !Physics.Raycast(transform.position, Vector3.down, 0.5f)) Destroy(gameObject);

            yield return null;
        }
    }

    IEnumerator Fade()
    {
        Color newColor = Color.white;

        yield return new WaitForSeconds(waitToStartFade);

        while(rend.color.a > 0.1f)
        {
            // Alpha drops by fadeTime per second: with fadeTime 3, it goes from 1 to 0.1 in about
            // 0.3 seconds.
            newColor.a -= Time.deltaTime * fadeTime;
            rend.color = newColor;
            yield return null;
        }

        newColor.a = 0; rend.color = newColor;

        yield return new WaitForEndOfFrame();

        Destroy(gameObject);
    }
}
