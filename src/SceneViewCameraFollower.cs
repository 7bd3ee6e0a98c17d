/*
 * Also runs in edit mode: every gizmo draw moves this object onto the Player-tagged object and
 * stores that position in the static pos.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SceneViewCameraFollower : MonoBehaviour {

	public static Vector3 pos;

	Transform player;

	public Transform myTransform;

	void Awake()
	{
		player = GameObject.FindWithTag("Player").transform;
		myTransform = transform;
	}

	public void OnDrawGizmos()
	{
		Follow ();
	}

	void Follow()
	{
		pos = player.position;

		//change transform
		transform.position = pos;
	}
}
