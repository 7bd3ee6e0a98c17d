/*
 * Turns a named joystick axis into button-like state for its positive and negative directions.
 * Each SetState call reads the axis and sets plusPressed and minusPressed, and their setters raise
 * the Down or Up flags only when the state changes.
 */
using UnityEngine;

public class JoyAxis
{
	public string joyName = "JAxis 1";

	public bool invert;

	public KeyCode plusKey;

	public KeyCode minusKey;

	public bool plusDown;

	public bool minusDown;

	public bool plusUp;

	public bool minusUp;

	public bool excluded;

	private float timePressed;

	private float timeReleased;

	private bool _pPress;

	private bool _mPress;

	public bool plusPressed
	{
		get
		{
			return _pPress;
		}
		set
		{
			if (_pPress != value)
			{
				_pPress = value;
				if (value)
				{
					timePressed = Time.time;
					plusDown = true;
				}
				else
				{
					timeReleased = Time.time;
					plusUp = true;
				}
			}
		}
	}

	public bool minusPressed
	{
		get
		{
			return _mPress;
		}
		set
		{
			if (_mPress != value)
			{
				_mPress = value;
				if (value)
				{
					timePressed = Time.time;
					minusDown = true;
				}
				else
				{
					timeReleased = Time.time;
					minusUp = true;
				}
			}
		}
	}

	public float axisDirection
	{
		get
		{
			// An excluded axis always reads 0, so it never counts as pressed.
			if (excluded)
			{
				return 0f;
			}
			return Input.GetAxis(joyName) * (invert ? -1 : 1);
		}
	}

	public JoyAxis(string name, KeyCode posKey, KeyCode minKey)
	{
		joyName = name;
		plusKey = posKey;
		minusKey = minKey;
	}

	public JoyAxis(string name, KeyCode posKey, KeyCode minKey, bool _excluded)
	{
		joyName = name;
		plusKey = posKey;
		minusKey = minKey;
		excluded = _excluded;
	}

	/// <summary>
	/// Edge flags are cleared before the new reading, so a flag raised at Time.time t survives
	/// until the first SetState with a later time. timePressed and timeReleased are shared by both
	/// directions.
	/// </summary>
	public void SetState()
	{
		if (Time.time > timePressed)
		{
			plusDown = false;
			minusDown = false;
		}
		if (Time.time > timeReleased)
		{
			plusUp = false;
			minusUp = false;
		}
		plusPressed = !excluded && axisDirection > 0f;
		minusPressed = !excluded && axisDirection < 0f;
	}
}
