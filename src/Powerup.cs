/*
 * Base for timed powerups. Pickup makes this the player's current powerup, hides the object and
 * starts ActionRoutine. That routine plays a drain sound and ends the effect on a fixed schedule,
 * then Finish destroys the object. Subclasses apply their effect in ActionRoutine and undo it in
 * Finish.
 */
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;

public class Powerup : MonoBehaviour
{
	private PickupNotificationScript notifScript
	{
		get
		{
			return PlayerReferences.instance.notificationScript;
		}
	}

	protected PlayerStats stats
	{
		get
		{
			return PlayerReferences.instance.stats;
		}
	}

	protected virtual void Start()
	{
		this.rend = base.GetComponentInChildren<SpriteRenderer>();
		this.vignette = this.stats.powerupVignette;
		this.col = base.GetComponent<Collider>();
		this.billboard = base.GetComponentInChildren<Billboard>();
	}

	public virtual void Pickup()
	{
		this.stats.ClearPowerups();
		this.stats.currentPowerup = this;
		this.vignette.color = this.vignetteColor;
		this.billboard.enabled = false;
		// The object is hidden and made untouchable rather than deactivated, because deactivating
		// it would stop the coroutine started below.
		this.col.enabled = false;
		this.rend.enabled = false;
		RuntimeManager.PlayOneShot(this.pickupSound, default(Vector3));
		this.stats.hasPowerup = true;
		base.StartCoroutine(this.ActionRoutine());
		if (this.notifSprite)
		{
			this.notifScript.FlashImage(PlayerReferences.instance.powerupNotificationImage, this.notifSprite);
		}
	}

	protected virtual IEnumerator ActionRoutine()
	{
		// With the default 15 s, the drain sound plays at 11.5 s, hasPowerup is cleared at 14.5 s
		// and Finish runs at 15 s.
		yield return new WaitForSeconds(this.powerupLength - 3.5f);
		RuntimeManager.PlayOneShot(this.drainSound, default(Vector3));
		yield return new WaitForSeconds(3f);
		this.stats.hasPowerup = false;
		yield return new WaitForSeconds(0.5f);
		this.Finish();
		yield break;
	}

	public virtual void Finish()
	{
		this.stats.currentPowerup = null;
		Object.Destroy(base.gameObject);
	}

	[EventRef]
	public string pickupSound;

	[EventRef]
	public string drainSound;

	public Color vignetteColor = Color.yellow;

	public float powerupLength = 15f;

	public Sprite notifSprite;

	private Image vignette;

	private Collider col;

	private SpriteRenderer rend;

	private Billboard billboard;
}
