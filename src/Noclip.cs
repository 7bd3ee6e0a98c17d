/*
 * Counts shots, and from the maxShoots-th shot on, each shot activates enableObject and plays the
 * teleport sound.
 */
using FMODUnity;
using UnityEngine;

public class Noclip : MonoBehaviour
{
	public void Shot()
	{
		this.shots++;
		if (this.shots >= this.maxShoots)
		{
			this.enableObject.SetActive(true);
			RuntimeManager.PlayOneShot("event:/Misc. SFX/Teleport", default(Vector3));
		}
	}

	public int maxShoots;

	public GameObject enableObject;

	private int shots;
}
