// Stand-in for 2D Toolkit (tk2d): one sprite of a sprite collection, holding the geometry the game reads.
using UnityEngine;

[System.Serializable]
public class tk2dSpriteDefinition
{
	public string name;
	public Vector3[] boundsData;
	public Vector3[] positions;
	public Vector2[] uvs;
	public int[] indices;
	public Material material;
}
