/*
 * Keeps a sprite's emission map matched to the sprite being shown: the current sprite's position
 * in sprites.diffuseImage selects the texture at the same position in sprites.emissionImage.
 * OnEnable sets up the material and applies the intensity, and LateUpdate swaps the map whenever
 * the sprite changes, such as during animation. Both arrays have to line up by index. If no
 * diffuse sprite matches, the previous index is kept; if several match, the last one wins.
 */
using UnityEngine;

public class EnemySpriteEmissionHandler : MonoBehaviour
{
    int index;
    [System.Serializable]
    public struct Images {
        public Sprite[] diffuseImage;
        public Sprite[] emissionImage;
    }
    public Images sprites;

    SpriteRenderer spr;
    Material mat;
    ParticleSystem ps;

    [Range(-10, 10)]
    public float emissionIntensity = 2.3f;

    /// <summary>
    /// Starts at 0, so any nonzero intensity is applied on the first enable.
    /// </summary>
    float lastEmissionIntensity;

    public void EmitParticle() {
        ps.Play();
    }

    private void Start() {
        ps = GetComponentInChildren<ParticleSystem>();
    }
    void OnEnable() {
        spr = GetComponent<SpriteRenderer>();
        mat = spr.material;
        mat.EnableKeyword("_EMISSION");
        for (int i=0;i<sprites.diffuseImage.Length;i++) {
            if (sprites.diffuseImage[i] == spr.sprite) {
                index = i;
            }
        }
        spr.material.SetTexture("_EmissionMap", sprites.emissionImage[index].texture);

        if (lastEmissionIntensity != emissionIntensity) {
            ChangeEmission();
        }
    }

    public void ChangeEmission() {
        // Intensity becomes a white emission color through LinearToGammaSpace, e.g. 2.3 gives
        // about 1.44 on each channel.
        spr.material.SetColor("_EmissionColor", Color.white * Mathf.LinearToGammaSpace(emissionIntensity));
        spr.material.EnableKeyword("_EMISSION");
        lastEmissionIntensity = emissionIntensity;
    }
    void LateUpdate() {
        // Only when the shown sprite no longer matches the cached index does the code search again
        // and upload a new emission map.
        if (sprites.diffuseImage[index] != spr.sprite) {
            for (int i=0;i<sprites.diffuseImage.Length;i++) {
                if (sprites.diffuseImage[i] == spr.sprite) {
                    index = i;
                }
            }
            spr.material.SetTexture("_EmissionMap", sprites.emissionImage[index].texture);
        }
    }
}
