/*
 * Modifier that divides player gravity by 3 on each Init; for example, 30 becomes 10.
 */
using UnityEngine;

public class LowGravModifier : BaseModifier
{
	public override void Init()
	{
		base.Init();
		PlayerReferences.instance.movement.gravity /= 3f;
	}
}
