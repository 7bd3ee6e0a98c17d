/*
 * Damage zone that starts in Start and keeps going until the object is destroyed or deactivated.
 * Every timeBetweenTicks seconds it deals damagePerTick to each Enemy-tagged collider in a box
 * around it.
 */
using System.Collections;
using System.Collections.Generic;
using Unity;
using UnityEngine;

public class EnemyDamageOverTime : MonoBehaviour
{
	private GunScript gs
	{
		get
		{
			return PlayerReferences.instance.gunScript;
		}
	}

	private void Start()
	{
		base.StartCoroutine(this.DamageEnemies());
	}

	private void OnDrawGizmos()
	{
		Gizmos.DrawWireCube(base.transform.position, this.damageBox);
	}

	private IEnumerator DamageEnemies()
	{
		for (;;)
		{
			// OverlapBox takes half extents, so the default damageBox of 4 covers a box 8 units on
			// each side.
			Collider[] colliders = Physics.OverlapBox(base.transform.position, this.damageBox);
			for (int i = 0; i < colliders.Length; i++)
			{
				if (colliders[i].CompareTag("Enemy"))
				{
					// Scientist is checked first and also drives the hitmarker, which shows the
					// kill variant once health drops below 1.
					if (colliders[i].GetComponent<Scientist>())
					{
						Scientist scientist = colliders[i].GetComponent<Scientist>();
						scientist.DoDamage(this.damagePerTick);
						if (scientist.health < 1)
						{
							this.gs.Hitmarker(true);
						}
						else
						{
							this.gs.Hitmarker(false);
						}
					}
					else if (colliders[i].GetComponent<EnemyStats>())
					{
						colliders[i].GetComponent<EnemyStats>().DoDamage(this.damagePerTick, true);
					}
				}
			}
			yield return new WaitForSeconds(this.timeBetweenTicks);
		}
		yield break;
	}

	public List<EnemyStats> enemies;

	public int damagePerTick = 1;

	public float timeBetweenTicks = 0.5f;

	public Vector3 damageBox = new Vector3(4f, 4f, 4f);
}
