/*
 * Spawns 1000 copies of a prefab at random points in an 8-unit cube centered at height 4. Each
 * copy gets a random color through its own MaterialPropertyBlock, so all of them can share one
 * instanced material.
 */
using UnityEngine;

public class SimpleGPUInstancingExample : MonoBehaviour
{
    public Transform Prefab;

    public Material InstancedMaterial;

    private void Awake()
    {
        InstancedMaterial.enableInstancing = true;
        float bounds = 4f;
        // spawn instances
        for (int i = 0; i < 1000; ++i)
        {
            // spawn instance
            Transform instance = Instantiate(Prefab, new Vector3(Random.Range(-bounds, bounds), bounds + Random.Range(-bounds, bounds), Random.Range(-bounds, bounds)), Quaternion.identity);

            // set random color
            var prop = new MaterialPropertyBlock();
            Color color = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));
            // The property block colors each renderer without creating a separate material.
            prop.SetColor("_Color", color);
            instance.GetComponent<MeshRenderer>().SetPropertyBlock(prop);
        }
    }
}
