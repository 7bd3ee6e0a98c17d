/*
 * Modifier that spawns explosionPrefab at a given point, unless a quick save is loading or this
 * object is inactive.
 */
using Unity;
using UnityEngine;

public class RocketWoman : BaseModifier
{
	public override void Init()
	{
		base.Init();
	}

	public void Explode(Vector3 origin)
	{
		if (GameManager.LoadingQuickSave)
		{
			return;
		}
		if (!base.gameObject.activeInHierarchy)
		{
			return;
		}
		Object.Instantiate<GameObject>(this.explosionPrefab, origin, Quaternion.identity);
	}

	public GameObject explosionPrefab;
}
