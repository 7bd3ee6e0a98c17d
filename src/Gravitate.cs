/*
 * Pulls a pickup toward the player once the player is within range with a clear line of sight. For
 * an ammo pickup, movement is held while the player's ammo of that type is full.
 */
using UnityEngine;

public class Gravitate : MonoBehaviour
{
	private Transform player
	{
		get
		{
			return PlayerReferences.instance.playerTransform;
		}
	}

	private void Start()
	{
		base.TryGetComponent<AmmoPickup>(out this.ammoPickup);
		// The default 1.5 becomes 10.5, so at a 0.02 s physics step each step closes about 21% of
		// the gap; once gravitate is set it stays set.
		this.gravitateSpeed += 9f;
	}

	private void FixedUpdate()
	{
		if (this.ammoPickup && !this.ammoPickup.playerAmmoConditionsMet)
		{
			return;
		}
		RaycastHit raycastHit;
		if (!this.gravitate && Vector3.Distance(base.transform.position, this.player.position) < this.gravitateRange && Physics.Linecast(base.transform.position, this.player.position, out raycastHit, 513) && raycastHit.transform == this.player)
		{
			this.gravitate = true;
		}
		if (this.gravitate)
		{
			base.transform.position = Vector3.Lerp(base.transform.position, this.player.position, this.gravitateSpeed * Time.deltaTime);
		}
	}

	private bool gravitate;

	private bool isAmmoGravitate;

	private AmmoPickup ammoPickup;

	public float gravitateRange = 6f;

	public float gravitateSpeed = 1.5f;
}
