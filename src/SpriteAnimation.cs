/*
 * Holds sprite frames for diffuse and emissive maps and a cycle speed.
 */
using UnityEngine;

[System.Serializable]
public class SpriteAnimation
{
	public Sprite[] diffuseMaps;

	public Sprite[] emitMaps;

	public float cycleSpeed;
}
