using UnityEngine;

/// <summary>
/// Fits the camera viewport to 16:9 with bars on the narrower axis.
/// </summary>
public class Letterboxing : MonoBehaviour
{
	private const float KEEP_ASPECT = 16f / 9f;

	private Camera cam;

	private void Start()
	{
		cam = GetComponent<Camera>();
	}

	private void Update()
	{
		float screenAspect = (float)Screen.width / Screen.height;
		// Example: on 4:3, ratio 0.75 gives barHeight 0.25, so the rect is y 0.125 and height 0.75.
		float barHeight = 1f - screenAspect / KEEP_ASPECT;
		float heightScale = screenAspect / KEEP_ASPECT;
		float widthScale = 1f / heightScale;
		if (heightScale < 1f)
		{
			cam.rect = new Rect(0f, barHeight / 2f, 1f, 1f - barHeight);
		}
		else
		{
			// Example: on 21:9, widthScale is about 0.76, so about 12% of the width is barred on
			// each side.
			cam.rect = new Rect((1f - widthScale) / 2f, 0f, widthScale, 1f);
		}
	}
}
