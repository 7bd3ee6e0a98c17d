/*
 * Powerup that sets the gun's doNotDispenseAmmo flag on pickup and clears it in Finish, with the
 * base class timing the stretch between the two.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AmmoPowerup : Powerup
{
	private GunScript gunScript
	{
		get
		{
			return PlayerReferences.instance.gunScript;
		}
	}

	protected override void Start()
	{
		base.Start();
	}

	public override void Pickup()
	{
		base.Pickup();
		this.gunScript.doNotDispenseAmmo = true;
	}

	protected override IEnumerator ActionRoutine()
	{
		yield return base.StartCoroutine(base.ActionRoutine());
		this.Finish();
		yield break;
	}

	public override void Finish()
	{
		this.gunScript.doNotDispenseAmmo = false;
		base.Finish();
	}
}
