/*
 * Health and armor pickup collected by distance rather than by trigger. Update lets it fall to the
 * ground, pulls it toward a nearby player in sight and applies it within pickupRadius. After
 * collection it is destroyed or, when respawning, greyed out through waitingForRespawn until its
 * countdown ends. Pickups with health can also shrink away after despawnTime.
 */
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;

public class HealthPickup : MonoBehaviour
{
	public bool waitingForRespawn
	{
		get
		{
			return this._waiting;
		}
		set
		{
			// There is no equality check or collider change here, so each set restarts the
			// countdown. The early return in Update is what blocks collection while waiting.
			this._waiting = value;
			this.mat.SetColor("_DisabledColor", value ? new Color(0.2f, 0.2f, 0.2f, 0f) : Color.white);
			this.mat.SetFloat("_ColorBobSpeed", value ? 0f : 15f);
			this.mat.SetFloat("_ColorAmount", value ? 0f : 1f);
			this.currentWaitToRespawn = this.respawnTime;
		}
	}

	private SpriteRenderer rend
	{
		get
		{
			if (!this._rend)
			{
				base.TryGetComponent<SpriteRenderer>(out this._rend);
				if (this._rend)
				{
					this.mat = this._rend.material;
				}
			}
			return this._rend;
		}
	}

	private Material mat
	{
		get
		{
			if (this.rend)
			{
				// The material is read from the renderer on every access while a renderer exists.
				this._mat = this.rend.material;
			}
			return this._mat;
		}
		set
		{
			this._mat = value;
		}
	}

	private PlayerStats playerStats
	{
		get
		{
			return PlayerReferences.instance.stats;
		}
	}

	private Transform playerT
	{
		get
		{
			return PlayerReferences.instance.playerTransform;
		}
	}

	private float dist
	{
		get
		{
			return Vector3.Distance(this.playerT.position, base.transform.position);
		}
	}

	private void Start()
	{
		if (this.rend)
		{
			this.startColor = this.rend.color;
		}
	}

	private void OnDrawGizmos()
	{
		if (this.shouldHavePhysics)
		{
			// With the default yCheckPosition of -0.6 the origin sits 0.6 units below the pivot,
			// the same origin the ground check in Update uses.
			Gizmos.DrawRay(base.transform.position - Vector3.down * this.yCheckPosition, Vector3.down);
		}
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(base.transform.position, this.pickupRadius);
	}

	private void OnEnable()
	{
		// Only pickups with health despawn; armor-only ones stay.
		if (this.healthAmount > 0 && this.despawn)
		{
			base.StartCoroutine(this.StartDespawn());
		}
	}

	private IEnumerator StartDespawn()
	{
		yield return new WaitForSeconds(this.despawnTime);
		// The pickup shrinks toward zero and sinks 3 units per second until its scale is under
		// 0.1, then the object is removed.
		while (base.transform.localScale.magnitude > 0.1f)
		{
			base.transform.localScale = Vector3.Lerp(base.transform.localScale, Vector3.zero, 10f * Time.deltaTime);
			base.transform.position -= Vector3.up * Time.deltaTime * 3f;
			yield return null;
		}
		Object.Destroy(base.gameObject);
		yield break;
	}

	private void Update()
	{
		// It falls at fallSpeed only while a 0.25-radius sphere cast on layer mask 1 finds nothing
		// within checkLength.
		if (this.shouldHavePhysics && !Physics.SphereCast(base.transform.position - Vector3.down * this.yCheckPosition, 0.25f, Vector3.down, out this.hit, this.checkLength, 1))
		{
			base.transform.Translate(Vector3.down * this.fallSpeed * Time.deltaTime);
		}
		if (this.waitingForRespawn)
		{
			// With respawnTime at zero or below, the pickup stays waiting until Respawn is called.
			if (this.respawnTime > 0f)
			{
				if (this.currentWaitToRespawn > 0f)
				{
					this.currentWaitToRespawn -= Time.deltaTime;
					return;
				}
				this.Respawn();
			}
			return;
		}
		if (this.gravitate)
		{
			base.transform.position = Vector3.Lerp(base.transform.position, this.playerT.position, Time.deltaTime * this.gravitateSpeed);
		}
		// The pull starts only for health pickups, with the player under 200 health, within 4
		// units, and either first on the line or with skipLinecast set. Once set, it stays until
		// Respawn.
		if (!this.gravitate && this.healthAmount > 0 && this.playerStats.health < 200 && this.dist < 4f)
		{
			RaycastHit raycastHit;
			if (Physics.Linecast(base.transform.position, this.playerT.position, out raycastHit) || this.skipLinecast)
			{
				if (raycastHit.transform == this.playerT || this.skipLinecast)
				{
					this.gravitate = true;
				}
			}
		}
		// Collection checks distance only, not the player's health.
		if (this.dist < this.pickupRadius)
		{
			this.playerStats.PickupHealth(this.healthAmount, this.armorAmount);
			RuntimeManager.PlayOneShot(this.collectSound, default(Vector3));
			if (this.respawning)
			{
				this.waitingForRespawn = true;
				return;
			}
			Object.Destroy(base.gameObject);
		}
	}

	public void Respawn()
	{
		this.waitingForRespawn = false;
		this.gravitate = false;
	}

	[Header("Stats")]
	public int healthAmount;

	public int armorAmount;

	[Header("Physics")]
	public bool shouldHavePhysics = true;

	public float yCheckPosition = -0.6f;

	public float checkLength = 0.5f;

	public float fallSpeed = 10.25f;

	public bool despawn = true;

	public float pickupRadius = 1f;

	public float gravitateSpeed = 10f;

	public float despawnTime = 4f;

	public float respawnTime = 5f;

	public bool respawning;

	public bool skipLinecast;

	[EventRef]
	public string collectSound;

	private bool _waiting;

	private float currentWaitToRespawn;

	[ReadOnly]
	public bool gravitate;

	private Material _mat;

	private Color targetColor;

	private Color startColor;

	private SpriteRenderer _rend;

	private RaycastHit hit;
}
