/*
 * Swings a door between two local rotations, building on the base Door's toggling and loading.
 * Start, Toggle and LoadFromFile set the target from the base open flag. Update turns toward that
 * target at slideSpeed × 7 degrees per second. Within 0.01 degrees of it, Update re-enables the
 * collider, may fire open or close events and plays the finish sound.
 */
using System.Collections;
using UnityEngine;

public class RotateDoor : Door
{
	[Header("Rotate Stuff")]
	public Quaternion openRotation;

	public Quaternion closedRotation;

	public bool keepCollider;

	private Quaternion targetRotation;

	private Collider col;

	protected override void Start()
	{
		base.Start();
		col = GetComponent<Collider>();
		targetRotation = (open ? openRotation : closedRotation);
	}

	protected override void Update()
	{
		if (GameManager.LoadingQuickSave)
		{
			return;
		}
		transform.localRotation = Quaternion.RotateTowards(transform.localRotation, targetRotation, slideSpeed * 7f * Time.deltaTime);
		if (Quaternion.Angle(transform.localRotation, targetRotation) < 0.01f && !hasReached2)
		{
			hasReached2 = true;
			if (!col.enabled)
			{
				col.enabled = true;
			}
			if (openEvent.GetPersistentEventCount() > 0 && targetRotation == openRotation)
			{
				openEvent.Invoke();
			}
		}
		// hasReached separately gates the close event and the finish sound; until it is set, the
		// door audio is replayed whenever it stops.
		if (Quaternion.Angle(transform.localRotation, targetRotation) < 0.01f && !hasReached)
		{
			hasReached = true;
			if (!col.enabled)
			{
				col.enabled = true;
			}
			if (closeEvent.GetPersistentEventCount() > 0 && ((targetRotation == closedRotation && !l3Door) || l3Door))
			{
				closeEvent.Invoke();
			}
			if (finishSound != "")
			{
				FMODUnity.RuntimeManager.PlayOneShotAttached(finishSound, gameObject);
			}
		}
		else if (aud && !hasReached && aud.Event != null && !aud.IsPlaying())
		{
			aud.Play();
		}
	}

	public override void LoadFromFile()
	{
		base.LoadFromFile();
		targetRotation = (open ? openRotation : closedRotation);
	}

	protected override IEnumerator Toggle(bool _open)
	{
		// The collider stays off while the door swings unless keepCollider is set; Update turns it
		// back on once the target is reached.
		col.enabled = keepCollider;
		yield return StartCoroutine(base.Toggle(_open));
		targetRotation = (open ? openRotation : closedRotation);
		yield return null;
	}
}
