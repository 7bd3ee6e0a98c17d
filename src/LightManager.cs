/*
 * Enables the Light only while the SceneViewCameraFollower's transform is within radius of center,
 * taken from local space, and it does this in edit mode too. For example, with radius 10 the light
 * is still on at a distance of exactly 10.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LightManager : MonoBehaviour
{
    public float radius;

    public Vector3 center;
    
    void Awake()
    {
        _light =GetComponent<Light>();
        player =FindObjectOfType<SceneViewCameraFollower>().myTransform;
    }
[SerializeField] private Transform player;
[SerializeField] private Light _light;
    private void Update()
    {
        if(!player)player=FindObjectOfType<SceneViewCameraFollower>().myTransform;
        _light.enabled = Vector3.Distance(transform.TransformPoint(center), player.position) <= radius;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.TransformPoint(center), radius);
    }
}
