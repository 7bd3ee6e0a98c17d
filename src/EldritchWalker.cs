/*
 * Eldritch walker powerup: for its duration it replaces the three bust animator controllers, sets
 * eldritchWalking and sets each cached enemy pathfinder to Idle. Finish then puts the saved
 * controllers back. Pathfinders are gathered once in Start, inactive ones included, so enemies
 * created later are not reached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EldritchWalker : Powerup
{
	protected override void Start()
	{
		base.Start();
		this.pathFinders = Object.FindObjectsOfType<EnemyPathFinding>(true);
	}

	public override void Pickup()
	{
		// These are saved before base.Pickup, which starts ActionRoutine and overwrites these
		// controllers before it returns.
		this.oldBust = base.stats.normalAnimatorController;
		this.oldBustDamaged1 = base.stats.damaged1AnimatorController;
		this.oldBustDamaged2 = base.stats.damaged2AnimatorController;
		base.Pickup();
	}

	protected override IEnumerator ActionRoutine()
	{
		base.stats.normalAnimatorController = this.bust;
		base.stats.damaged1AnimatorController = this.bustDamaged1;
		base.stats.damaged2AnimatorController = this.bustDamaged2;
		base.stats.eldritchWalking = true;
		foreach (EnemyPathFinding pathFinder in this.pathFinders)
		{
			// This is set once, when the effect begins.
			pathFinder.status = EnemyPathFinding.Status.Idle;
		}
		yield return base.StartCoroutine(base.ActionRoutine());
		this.Finish();
		yield break;
	}

	public override void Finish()
	{
		base.stats.normalAnimatorController = this.oldBust;
		base.stats.damaged1AnimatorController = this.oldBustDamaged1;
		base.stats.damaged2AnimatorController = this.oldBustDamaged2;
		base.stats.eldritchWalking = false;
		base.Finish();
	}

	public RuntimeAnimatorController bust;

	public RuntimeAnimatorController bustDamaged1;

	public RuntimeAnimatorController bustDamaged2;

	private RuntimeAnimatorController oldBust;

	private RuntimeAnimatorController oldBustDamaged1;

	private RuntimeAnimatorController oldBustDamaged2;

	private EnemyPathFinding[] pathFinders;
}
