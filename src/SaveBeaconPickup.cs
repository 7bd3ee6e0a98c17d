/*
 * Save beacon pickup that, on player contact, adds saves to the player's beacon spawner, notifies
 * it, releases its particle effect and destroys itself. The double beacon assist option sets both
 * how many saves are added and which animator controller UpdateAnimator shows.
 */
using FMODUnity;
using UnityEngine;

public class SaveBeaconPickup : MonoBehaviour
{
	private Animator anim
	{
		get
		{
			if (this._anim == null)
			{
				this._anim = base.GetComponentInChildren<Animator>();
			}
			return this._anim;
		}
	}

	private void Start()
	{
		this.beaconScript = PlayerReferences.instance.playerSaveBeaconSpawn;
	}

	public void UpdateAnimator()
	{
		this.anim.runtimeAnimatorController = (GameManager.AssistOptions.doubleSaveBeaconPickup ? this.doubleAnimatorController : this.regularAnimatorController);
	}

	private void OnTriggerEnter(Collider col)
	{
		if (!col.CompareTag("Player"))
		{
			return;
		}
		if (this.pickupSound != "")
		{
			RuntimeManager.PlayOneShot(this.pickupSound, base.transform.position);
		}
		// Adds 1 save normally, or the configured per-pickup count when the assist option is on.
		int savesToAdd = GameManager.AssistOptions.doubleSaveBeaconPickup ? GameManager.instance.assistOptionValuesSO.beaconsPerPickupWhenExtraEnabled : 1;
		this.beaconScript.currentSaves += savesToAdd;
		this.beaconScript.Notify(savesToAdd);
		// The effect is unparented first so it keeps playing after this object is destroyed.
		this.ps.transform.parent = null;
		this.ps.Play();
		Object.Destroy(base.gameObject);
	}

	[EventRef]
	public string pickupSound;

	public ParticleSystem ps;

	public RuntimeAnimatorController regularAnimatorController;

	public RuntimeAnimatorController doubleAnimatorController;

	private PlayerSaveBeaconSpawn beaconScript;

	private Animator _anim;
}
