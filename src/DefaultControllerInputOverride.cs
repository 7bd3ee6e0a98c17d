/*
 * Holds one controller KeyCode per game action, serializable so the defaults can be overridden
 * wherever an instance is stored.
 */
using System;
using UnityEngine;

[Serializable]
public class DefaultControllerInputOverride
{
	/// <summary>
	/// Most actions default to JoystickButton7, so several actions share that button unless
	/// changed.
	/// </summary>
	public KeyCode shootKey = KeyCode.JoystickButton7;

	public KeyCode meleeKey = KeyCode.JoystickButton7;

	public KeyCode jumpKey = KeyCode.JoystickButton1;

	public KeyCode dashKey = KeyCode.JoystickButton7;

	public KeyCode walkKey = KeyCode.JoystickButton6;

	/// <summary>
	/// Interact and lastUsedWeaponKey both default to JoystickButton2.
	/// </summary>
	public KeyCode interactKey = KeyCode.JoystickButton2;

	public KeyCode ladderAscendKey = KeyCode.JoystickButton7;

	public KeyCode ladderDescendKey = KeyCode.JoystickButton7;

	public KeyCode pauseKey = KeyCode.JoystickButton7;

	public KeyCode quickSaveKey = KeyCode.JoystickButton7;

	public KeyCode quickLoadKey = KeyCode.JoystickButton7;

	public KeyCode objectiveKey = KeyCode.JoystickButton7;

	public KeyCode showStatsKey = KeyCode.JoystickButton7;

	public KeyCode nextWeaponKey = KeyCode.JoystickButton7;

	public KeyCode prevWeaponKey = KeyCode.JoystickButton7;

	public KeyCode weaponWheelKey = KeyCode.JoystickButton7;

	public KeyCode targetEnemyKey = KeyCode.JoystickButton7;

	public KeyCode lastUsedWeaponKey = KeyCode.JoystickButton2;
}
