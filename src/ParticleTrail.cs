/*
 * Detach unparents the trail so it outlives its parent, and stops new emission.
 */
using UnityEngine;

public class ParticleTrail : MonoBehaviour
{
	public void Detach()
	{
		this.trail.transform.parent = null;
		ParticleSystem.EmissionModule emission = this.trail.emission;
		emission.enabled = false;
	}

	public ParticleSystem trail;
}
