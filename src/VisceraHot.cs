/*
 * Modifier that slows game time while the player stands still and is not meleeing, and restores it
 * on movement. It does nothing while paused, in the weapon wheel or outside play.
 */
using FMODUnity;
using UnityEngine;

public class VisceraHot : BaseModifier
{
	private PlayerMovement movement
	{
		get
		{
			return PlayerReferences.instance.movement;
		}
	}

	private GunScript gs
	{
		get
		{
			return PlayerReferences.instance.gunScript;
		}
	}

	private bool weaponWheelOpen
	{
		get
		{
			return PlayerReferences.instance.inventory.weaponWheelOpen;
		}
	}

	private bool meleeing
	{
		get
		{
			return PlayerReferences.instance.melee.meleeing;
		}
	}

	public override void Init()
	{
		base.Init();
	}

	private void Update()
	{
		if (PauseScript.paused || this.weaponWheelOpen || GameManager.GAME_STATE != GameManager.GameState.Playing)
		{
			return;
		}
		if (this.movement.rawDir.magnitude > 0.5f || this.meleeing)
		{
			this.targetTimeScale = 1f;
			RuntimeManager.StudioSystem.setParameterByName("Menu Filter", 0f, false);
		}
		else
		{
			this.targetTimeScale = 0.025f;
			// Unscaled time is used so the gun's cooldown keeps falling at a third of real time
			// during the slowdown.
			this.gs.waitTilNextShot -= Time.unscaledDeltaTime / 3f;
			RuntimeManager.StudioSystem.setParameterByName("Menu Filter", 1f, false);
		}
		// Eases toward the target time scale; at 60 fps each frame closes about 7.5% of the gap.
		Time.timeScale = Mathf.Lerp(Time.timeScale, this.targetTimeScale, 4.5f * Time.unscaledDeltaTime);
	}

	private float targetTimeScale;
}
