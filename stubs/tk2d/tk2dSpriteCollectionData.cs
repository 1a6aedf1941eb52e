// Stand-in for 2D Toolkit (tk2d): a sprite collection, the list of sprite definitions that sprites index by id.
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public tk2dSpriteDefinition[] spriteDefinitions;
	public bool premultipliedAlpha;

	public int Count
	{
		get { return spriteDefinitions == null ? 0 : spriteDefinitions.Length; }
	}

	/// <summary>
	/// Index of the first definition named name; -1 when none is.
	/// </summary>
	public int GetSpriteIdByName(string name)
	{
		for (int i = 0; i < Count; ++i)
		{
			if (spriteDefinitions[i] != null && spriteDefinitions[i].name == name)
				return i;
		}
		return -1;
	}
}
