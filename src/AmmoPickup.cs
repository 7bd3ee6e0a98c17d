/*
 * Ammo pickup that adds ammo to the player's inventory on trigger contact. Afterwards it either
 * destroys itself or, when respawning is set, waits out a countdown and comes back. The
 * waitingForRespawn setter is where sprite, shader values, collider and timers change together.
 * Update runs the countdown and the brief flash on return. StartCountdown and Respawn let other
 * code change the delay or restore the pickup early.
 */
using FMODUnity;
using Unity;
using UnityEngine;

[RequireComponent(typeof(GenericSerializationClass))]
public class AmmoPickup : MonoBehaviour
{
	public bool playerAmmoConditionsMet
	{
		get
		{
			// This gates collection here and also the pull in Gravitate, so while this ammo type
			// is full the pickup stays put.
			return !this.inv.CheckAmmoFull(this.ammoType);
		}
	}

	public bool waitingForRespawn
	{
		get
		{
			return this._waiting;
		}
		set
		{
			// Setting the same value again is ignored, so a running countdown is not restarted.
			if (this._waiting == value)
			{
				return;
			}
			this._waiting = value;
			this.rend.sprite = (value ? this.disabledSprite : this.flashSprite);
			this.mat.SetFloat("_ColorBobSpeed", value ? 0f : 15f);
			this.mat.SetFloat("_ColorAmount", value ? 0f : 1f);
			this.currentWaitToRespawn = this.respawnTime;
			this.col.enabled = !value;
			// On return, flashSprite shows for 0.1 s before Update swaps in defaultSprite.
			this.currentWaitForFlash = 0.1f;
		}
	}

	private SpriteRenderer rend
	{
		get
		{
			if (!this._rend)
			{
				this._rend = base.GetComponent<SpriteRenderer>();
			}
			return this._rend;
		}
	}

	private Inventory inv
	{
		get
		{
			return PlayerReferences.instance.inventory;
		}
	}

	private Collider col
	{
		get
		{
			if (!this._col)
			{
				this._col = base.GetComponent<Collider>();
			}
			return this._col;
		}
	}

	private void OnEnable()
	{
		// The sprite is captured only on the first enable, so a later enable while the flash or
		// disabled sprite is showing keeps the original.
		if (!this.defaultSprite)
		{
			this.defaultSprite = this.rend.sprite;
		}
		this.mat = this.rend.material;
		this.waitingForRespawn = this.startDespawned;
	}

	private void Update()
	{
		if (!this.respawning)
		{
			return;
		}
		if (this.rend.sprite == this.flashSprite)
		{
			if (this.currentWaitForFlash > 0f)
			{
				this.currentWaitForFlash -= Time.deltaTime;
			}
			else
			{
				this.rend.sprite = this.defaultSprite;
			}
		}
		// A respawnTime of zero or less leaves the pickup waiting until Respawn is called.
		if (this.waitingForRespawn && this.respawnTime > 0f)
		{
			if (this.currentWaitToRespawn > 0f)
			{
				this.currentWaitToRespawn -= Time.deltaTime;
				return;
			}
			this.Respawn();
		}
	}

	public void StartCountdown(float newSpawnTime)
	{
		this.currentWaitToRespawn = newSpawnTime;
		this.respawnTime = newSpawnTime;
	}

	public void Respawn()
	{
		this.waitingForRespawn = false;
		this.currentWaitToRespawn = 0f;
	}

	private void OnTriggerEnter(Collider other)
	{
		if (!other.CompareTag("Player") || !this.playerAmmoConditionsMet)
		{
			return;
		}
		this.inv.AddAmmo(this.ammoType, this.ammoAmount);
		RuntimeManager.PlayOneShot(this.collectSound, default(Vector3));
		if (this.respawning)
		{
			this.waitingForRespawn = true;
			return;
		}
		Object.Destroy(base.gameObject);
	}

	public string ammoType = "Pistol";

	public int ammoAmount;

	public bool respawning;

	public float respawnTime = 5f;

	[EventRef]
	public string collectSound;

	public bool startDespawned;

	public Sprite disabledSprite;

	public Sprite flashSprite;

	private bool _waiting;

	private float currentWaitToRespawn;

	private float currentWaitForFlash;

	private Sprite defaultSprite;

	private Material mat;

	private Color targetColor;

	private Collider _col;

	private SpriteRenderer _rend;
}
