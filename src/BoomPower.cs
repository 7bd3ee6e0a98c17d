/*
 * Modifier that spawns explosionPrefab one unit above a given enemy, skipped while a quick save is
 * loading or when this object is inactive.
 */
using Unity;
using UnityEngine;

public class BoomPower : BaseModifier
{
	public override void Init()
	{
		base.Init();
	}

	public void Explode(EnemyStats es)
	{
		if (GameManager.LoadingQuickSave)
		{
			return;
		}
		if (!base.gameObject.activeInHierarchy)
		{
			return;
		}
		Object.Instantiate<GameObject>(this.explosionPrefab, es.transform.position + Vector3.up, Quaternion.identity);
	}

	public GameObject explosionPrefab;
}
