/*
 * Routes pointer and selection events on a UI element to hover sounds and the HoverEvent and
 * UnHoverEvent callbacks. With an interactable Selectable, pointer entry selects it, and OnSelect
 * then plays the sound and raises HoverEvent. Without a Selectable, pointer entry does both
 * directly.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OnHover : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
{
	private void Start()
	{
		this.selectable = base.GetComponent<Selectable>();
	}

	public void OnPointerEnter(PointerEventData pointerEventData)
	{
		// A Selectable that is present but disabled or not interactable gets no hover on pointer
		// entry.
		if (this.selectable && this.selectable.enabled && this.selectable.interactable)
		{
			this.selectable.Select();
			return;
		}
		if (!this.selectable)
		{
			RuntimeManager.PlayOneShot(this.hoverSound, default(Vector3));
			this.HoverEvent?.Invoke();
		}
	}

	public void OnSelect(BaseEventData eventData)
	{
		if (this.selectable && !this.selectable.enabled && !this.selectable.interactable)
		{
			return;
		}
		RuntimeManager.PlayOneShot(this.hoverSound, default(Vector3));
		this.HoverEvent?.Invoke();
	}

	public void OnDeselect(BaseEventData data)
	{
		if (this.UnHoverOnDeslect)
		{
			// OnPointerExit does not read its argument, so null is passed.
			this.OnPointerExit(null);
		}
	}

	public void OnPointerExit(PointerEventData pointerEventData)
	{
		if (this.selectable && !this.selectable.enabled && !this.selectable.interactable)
		{
			return;
		}
		this.UnHoverEvent?.Invoke();
	}

	public void PlayClickSound()
	{
		RuntimeManager.PlayOneShot(this.clickSound, default(Vector3));
	}

	[EventRef]
	public string hoverSound;

	[EventRef]
	public string clickSound;

	public UnityEvent HoverEvent;

	public UnityEvent UnHoverEvent;

	public bool UnHoverOnDeslect;

	private Selectable selectable;
}
