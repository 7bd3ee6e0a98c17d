/*
 * Gives its weapon to the player's inventory on player trigger contact and destroys itself.
 */
using UnityEngine;

[RequireComponent(typeof(GenericSerializationClass))]
public class WeaponPickup : MonoBehaviour
{
	private void Start()
	{
		this.rend = base.GetComponent<SpriteRenderer>();
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player"))
		{
			PlayerReferences.instance.inventory.AddWeapon(this.weapon);
			Object.Destroy(base.gameObject);
		}
	}

	public Weapon weapon;

	private SpriteRenderer rend;

	private Color targetColor;
}
