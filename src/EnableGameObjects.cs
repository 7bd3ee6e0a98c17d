/*
 * Collects the children of each non-null parent into the enable list at Start, so that a later
 * EnableOurObjects call activates them together with any objects listed by hand.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnableGameObjects : MonoBehaviour
{
	public List<GameObject> objectsToEnable;
	public GameObject[] parents;
	public GameObject teleporterEffect;

	void Start()
	{
		if (parents.Length > 0)
		{
			for (int i = 0; i < parents.Length; i++)
			{
				if (parents[i] != null)
				{
					for (int j = 0; j < parents[i].transform.childCount; j++)
					{
						objectsToEnable.Add(parents[i].transform.GetChild(j).gameObject);
					}
				}
			}
		}
	}
	public void EnableOurObjects()
	{
		for (int i = 0; i < objectsToEnable.Count; i++)
		{
			if (objectsToEnable[i] != null)
			{
				objectsToEnable[i].SetActive(true);
				// When an effect prefab is set, a copy spawns one unit above each object that gets
				// enabled.
				if (teleporterEffect)
				{
					var tran = objectsToEnable[i].transform;
					Instantiate(teleporterEffect, tran.transform.position + Vector3.up, tran.rotation);
				}
			}
		}
	}
}
