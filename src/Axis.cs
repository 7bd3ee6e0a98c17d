/*
 * Combines keyboard keys and an optional controller axis into one smoothed value from -1 to 1.
 * Each UpdatePosition call picks a target direction, then either copies the controller reading or
 * eases axisPosition toward that target.
 */
using System;
using UnityEngine;

[Serializable]
public class Axis
{
	public float axisPosition;

	private string _controllerAxisName = "";

	public KeyCode[] positiveKeys;

	public KeyCode[] negativeKeys;

	public int rawKey;

	[HideInInspector]
	public bool invert;

	public string controllerAxisName
	{
		get
		{
			return _controllerAxisName;
		}
		set
		{
			_controllerAxisName = value;
			// Copies invert from the JoyAxis whose joyName matches; if several match the last one
			// wins, and if none match invert keeps its old value.
			foreach (JoyAxis joyAxis in InputSetup.joyAxis)
			{
				if (joyAxis.joyName == value)
				{
					invert = joyAxis.invert;
				}
			}
		}
	}

	private float sensitivity
	{
		get
		{
			// Easing runs at 10 per second toward a pressed direction and 5 per second otherwise:
			// from rest, full deflection takes 0.1 s and release back to 0 takes 0.2 s.
			return (Mathf.Abs(rawKey) > Mathf.Abs(axisPosition)) ? 10 : 5;
		}
	}

	public void UpdatePosition()
	{
		float controllerValue = 0f;
		if (controllerAxisName.Length > 0)
		{
			controllerValue = Input.GetAxis(controllerAxisName) * (invert ? -1 : 1);
		}
		// While both key sets are held, the direction already stored in rawKey keeps priority.
		if (KeyPressed(positiveKeys) && rawKey != -1)
		{
			rawKey = 1;
		}
		else if (KeyPressed(negativeKeys) && rawKey != 1)
		{
			rawKey = -1;
		}
		else if (controllerValue != 0f)
		{
			rawKey = (controllerValue < 0f) ? -1 : 1;
		}
		else
		{
			rawKey = 0;
		}
		// Reversing direction snaps to 0 first, so easing starts from the centre rather than
		// crossing it slowly.
		if (axisPosition > 0f && rawKey == -1)
		{
			axisPosition = 0f;
		}
		if (axisPosition < 0f && rawKey == 1)
		{
			axisPosition = 0f;
		}
		if (controllerValue != 0f)
		{
			axisPosition = controllerValue;
		}
		else
		{
			axisPosition = Mathf.MoveTowards(axisPosition, rawKey, sensitivity * Time.unscaledDeltaTime);
		}
		if (Mathf.Abs(axisPosition) > 0.4f)
		{
			GameManager.NavigatingWithController = true;
		}
	}

	private bool KeyPressed(KeyCode[] keys)
	{
		if (keys == null)
		{
			return false;
		}
		foreach (KeyCode key in keys)
		{
			if (InputSetup.GetKey(key))
			{
				return true;
			}
		}
		return false;
	}
}
