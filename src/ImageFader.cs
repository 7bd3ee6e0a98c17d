/*
 * Fades the attached Image's alpha toward fadeTarget using unscaled time, so fades run even while
 * the game is frozen. A Fade call on an inactive object only stores the target, and OnEnable
 * starts it later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ImageFader : MonoBehaviour
{
	public float fadeTarget;
    public float defaultSpeed = 3;
    private Image img;

    public void OnEnable()
	{
		img = GetComponent<Image>();
		img.enabled = true;
		if (img.color.a != fadeTarget)
			Fade(fadeTarget, defaultSpeed);
    }

    public void Fade(float target, float speed = 3)
	{
		fadeTarget = target;
        if (gameObject.activeInHierarchy)
            StartCoroutine(FadeRoutine(speed));
    }

	IEnumerator FadeRoutine(float speed)
	{
		// Stops once the alpha is within 0.1 of the target, then sets the exact target.
		while (Mathf.Abs(fadeTarget - img.color.a) > 0.1)
		{
            img.color = img.color.LerpAlpha(fadeTarget, speed, Time.unscaledDeltaTime);
            yield return null;
		}

		img.color = new Color(img.color.r,img.color.g,img.color.b, fadeTarget);
	}
}
