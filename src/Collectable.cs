/*
 * Collectible that drifts under a decaying push and counts itself into the collectable handler on
 * player contact. When destroyed after collection, it records its ID in level stats. SetFound
 * marks already found ones so their destruction records nothing.
 */
using UnityEngine;

public class Collectable : MonoBehaviour
{
	private Animator anim
	{
		get
		{
			if (!this._anim)
			{
				this._anim = base.GetComponent<Animator>();
			}
			return this._anim;
		}
	}

	private CollectableHandler ch
	{
		get
		{
			return PlayerReferences.instance.collectableHandler;
		}
	}

	private void Update()
	{
		if (this.forceToMove.magnitude > 0.1f)
		{
			// Each frame it moves by forceToMove times 10·dt and shrinks the push by the same
			// share. At dt 0.02 it moves 20% of the push and keeps 80%, until the push drops below
			// 0.1.
			base.transform.position = Vector3.Lerp(base.transform.position, base.transform.position + this.forceToMove, Time.deltaTime * 10f);
			this.forceToMove = Vector3.Lerp(this.forceToMove, Vector3.zero, Time.deltaTime * 10f);
		}
	}

	public void SetFound()
	{
		this.anim.runtimeAnimatorController = this.foundAnimatorController;
		this.found = true;
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player") && !this.collected)
		{
			this.Collect();
		}
	}

	private void Collect()
	{
		this.collected = true;
		this.ch.StartCoroutine(this.ch.StartCollectPlaySound());
		PlayerReferences.instance.collectableHandler.collection++;
		this.anim.Play("Collect", 0, 0f);
		// The 0.15 s delay lets the Collect animation start before removal.
		Object.Destroy(base.gameObject, 0.15f);
	}

	/// <summary>
	/// Records the ID when a collected, not yet found collectable is destroyed.
	/// </summary>
	private void OnDestroy()
	{
		if (this.found || !this.collected)
		{
			return;
		}
		PlayerReferences.instance.levelStats.CollectID(this);
	}

	public Vector3 forceToMove;

	public RuntimeAnimatorController foundAnimatorController;

	private bool collected;

	private bool found;

	private Animator _anim;
}
