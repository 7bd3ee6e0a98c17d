/*
 * Drives emission maps and sprite textures on a SpriteRenderer or, when the object has none, on a
 * MeshRenderer. Emission goes through a MaterialPropertyBlock that carries the map and a white
 * colour scaled by emissionIntensity. ChangeEmission records the intensity and the map it applied,
 * and Update reapplies that map whenever the intensity changes. Start applies any starting
 * emission texture or sprite. If animation frames are set and the cycle speed is positive, it then
 * loops through the frames for as long as the object runs.
 */
using UnityEngine;
using System.Collections;

public class SpriteChanger : MonoBehaviour {

	SpriteRenderer rend;
	Renderer meshRend;
	Material mat;

	public Texture emitTex;
	public Sprite emitSprite;

	public int changeMatIndex;

	private float lastEmissionIntensity;
	private Texture currentEmitMap;

	[Range(-10, 10)]public float emissionIntensity = 1.4f;

	public SpriteAnimation animationInformation;

	void Awake()
	{
		if(GetComponent<SpriteRenderer>())
		{
			rend = GetComponent<SpriteRenderer>();
		}
		else
		{
			// Every later method uses meshRend whenever rend is unset.
			meshRend = GetComponent<MeshRenderer>();
		}
	}

	// Use this for initialization
	void Start ()
	{
        if (emitTex != null) ChangeEmission(emitTex);

        // If both are assigned, the sprite's texture is applied second and replaces emitTex.
        if (emitSprite != null) ChangeEmission(emitSprite.texture);

        if (animationInformation.diffuseMaps.Length != 0 && animationInformation.cycleSpeed > 0)
            StartCoroutine(Animate());
    }

    IEnumerator Animate()
    {
        while (true)
        {
            for (int i = 0; i < animationInformation.diffuseMaps.Length; i++)
            {
                // Frame i reads diffuseMaps[i] and emitMaps[i], so the two arrays are walked by
                // the same index.
                ChangeSprite(animationInformation.diffuseMaps[i]);

                ChangeEmission(animationInformation.emitMaps[i].texture);

                yield return new WaitForSeconds(animationInformation.cycleSpeed);
            }

            yield return null;
        }
    }

    // Update is called once per frame
    void Update () {

		// Reapplies the current emission map whenever emissionIntensity differs from the last
		// value applied.
		if(lastEmissionIntensity != emissionIntensity)
		{
			ChangeEmission(currentEmitMap);
		}
	}

	public void ChangeEmissionSprite(Sprite emitMap)
	{
		ChangeEmission (emitMap.texture);
	}

	public void ChangeEmission(Texture emitMap)
	{
		MaterialPropertyBlock block = new MaterialPropertyBlock();

		if (rend)
		{
			rend.GetPropertyBlock (block);

			// Reading material gives this renderer its own material instance. The keyword is
			// enabled on that instance, while the map and colour go into the block.
			if (!rend.material.IsKeywordEnabled ("_EMISSION"))
			{
				rend.material.EnableKeyword ("_EMISSION");
			}
		} else
		{
			meshRend.GetPropertyBlock (block);

			if (!meshRend.material.IsKeywordEnabled ("_EMISSION"))
			{
				meshRend.material.EnableKeyword ("_EMISSION");
			}
		}

		try
		{
			block.SetTexture ("_EmissionMap", emitMap);
			// The intensity goes through LinearToGammaSpace, so an intensity of 1 stays 1.
			block.SetColor ("_EmissionColor", Color.white * Mathf.LinearToGammaSpace(emissionIntensity));
		}
		catch
		{
		}
			
		if (rend) rend.SetPropertyBlock (block);
		else meshRend.SetPropertyBlock (block);

		// Saving these lets Update compare against the last applied intensity and reuse the same
		// map.
		lastEmissionIntensity = emissionIntensity;
		currentEmitMap = emitMap;
	}

	public void ChangeSprite(Sprite newSprite)
	{
		if(rend)
		{
			rend.sprite = newSprite;
		}
		else
		{
            meshRend.material.mainTexture = newSprite.texture;
        }
	}

	public void ChangeMat(Material newMat)
	{
		// materials returns a copy of the array, so the array is edited and then assigned back.
		Material[] mat = meshRend.materials;
		mat [changeMatIndex] = newMat;
		meshRend.materials = mat;
	}
}
