/*
 * A pickup that, when an object tagged Player enters its trigger, hands its colour name (Green,
 * Blue or Pink) to the player and destroys itself.
 */
using UnityEngine;

public class Key : MonoBehaviour
{
	public enum KeyColor
	{
		Green,Blue,Pink
    }

	public KeyColor keyColor;
	private SpriteRenderer rend;

	private Color targetColor;

	private PlayerStats playerStats => PlayerReferences.instance.stats;

	void Start()
	{
		rend = GetComponent<SpriteRenderer>();
    }

	private void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag("Player"))
		{
			playerStats.PickupKey(keyColor.ToString());
			Destroy(this.gameObject);
		}
	}
}
