/*
 * At Start, turns off collisions between this object's collider and the player's controller.
 */
using UnityEngine;

public class IgnorePhysicsWithPlayer : MonoBehaviour
{
	void Start()
	{
		Physics.IgnoreCollision(GetComponent<Collider>(), PlayerReferences.instance.controller);	
	}
}
