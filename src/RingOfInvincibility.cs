/*
 * Invincibility powerup that sets invincible and a special bust animator controller for the base
 * duration. Finish then clears the flag and returns the bust to the stats' normal controller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RingOfInvincibility : Powerup
{
	protected override void Start()
	{
		base.Start();
	}

	public override void Pickup()
	{
		this.oldBust = base.stats.bustAnim.runtimeAnimatorController;
		base.Pickup();
	}

	protected override IEnumerator ActionRoutine()
	{
		base.stats.overrideBustAnim = true;
		base.stats.bustAnim.runtimeAnimatorController = this.bust;
		// These lines run during base.Pickup, since StartCoroutine executes up to the first yield
		// at once.
		base.stats.invincible = true;
		yield return base.StartCoroutine(base.ActionRoutine());
		this.Finish();
		yield break;
	}

	public override void Finish()
	{
		base.stats.invincible = false;
		base.stats.bustAnim.runtimeAnimatorController = base.stats.normalAnimatorController;
		base.stats.overrideBustAnim = false;
		base.Finish();
	}

	public RuntimeAnimatorController bust;

	private RuntimeAnimatorController oldBust;
}
