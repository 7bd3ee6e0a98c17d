/*
 * Draws the camera image through a material, both in play mode and in the editor. Without a
 * material, the component disables itself in Awake.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PostProcessExample : MonoBehaviour
{
    public Material PostProcessMat = null;

	void Awake ()
    {
		if (PostProcessMat == null)
        {
            enabled = false;
            return;
        }
        PostProcessMat.mainTexture = PostProcessMat.mainTexture;
    }

    void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        Graphics.Blit(src, dest, PostProcessMat);
    }
}
