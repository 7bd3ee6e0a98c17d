using UnityEngine;

[ExecuteInEditMode]
public class SpriteMaskController : MonoBehaviour
{
    SpriteRenderer m_spriteRenderer;
    Vector4 m_uvs;

    /// <summary>
    /// This writes to the shared material, so every renderer using it gets these UVs.
    /// </summary>
    void OnEnable()
    {
        m_spriteRenderer = GetComponent<SpriteRenderer>();

        // Get the UVs from the Sprite
        m_uvs = UnityEngine.Sprites.DataUtility.GetInnerUV(m_spriteRenderer.sprite);
        
        // Send it to the material 
        m_spriteRenderer.sharedMaterial.SetVector("_CustomUVS", m_uvs);
    }
}
