/*
 * Blood fury powerup: it swaps the bust and melee animator controllers, sets the stats flag and
 * runs the base timer. It then waits for any melee swing to end before Finish restores the normal
 * controllers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BloodFury : Powerup
{
	private PlayerMelee melee
	{
		get
		{
			return PlayerReferences.instance.melee;
		}
	}

	protected override void Start()
	{
		base.Start();
	}

	public override void Pickup()
	{
		// This is captured before base.Pickup because that call starts ActionRoutine, which runs
		// to its first yield at once and already uses meleeAnim.
		this.meleeAnim = this.melee.anim;
		this.oldBust = base.stats.bustAnim.runtimeAnimatorController;
		base.Pickup();
	}

	protected override IEnumerator ActionRoutine()
	{
		base.stats.overrideBustAnim = true;
		base.stats.bustAnim.runtimeAnimatorController = this.bust;
		base.stats.bloodFury = true;
		this.meleeAnim.runtimeAnimatorController = this.bfMelee;
		yield return base.StartCoroutine(base.ActionRoutine());
		while (this.melee.meleeing)
		{
			yield return null;
		}
		this.Finish();
		yield break;
	}

	public override void Finish()
	{
		base.stats.bloodFury = false;
		base.stats.bustAnim.runtimeAnimatorController = base.stats.normalAnimatorController;
		base.stats.overrideBustAnim = false;
		this.meleeAnim.runtimeAnimatorController = this.normalMelee;
		base.Finish();
	}

	public RuntimeAnimatorController bust;

	public RuntimeAnimatorController bfMelee;

	public RuntimeAnimatorController normalMelee;

	private RuntimeAnimatorController oldBust;

	private Animator meleeAnim;
}
