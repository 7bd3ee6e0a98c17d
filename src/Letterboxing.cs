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
		float num = (float)Screen.width / (float)Screen.height;
		// Example: on 4:3, ratio 0.75 gives num2 0.25, so the rect is y 0.125 and height 0.75.
		float num2 = 1f - num / (16f / 9f);
		float num3 = num / (16f / 9f);
		float num4 = 1f / num3;
		if (num3 < 1f)
		{
			cam.rect = new Rect(0f, num2 / 2f, 1f, 1f - num2);
		}
		else
		{
			// Example: on 21:9, num4 is about 0.76, so about 12% of the width is barred on each
			// side.
			cam.rect = new Rect((1f - num4) / 2f, 0f, num4, 1f);
		}
	}
}
