/*
 * Looks up item counts in a flat array of id and count pairs.
 */
using UnityEngine;

public struct EventBattleItemData
{
	private int[] data;

	public void Set(int[] setData)
	{
		data = setData;
	}
	public int CountItemID(int id)
	{
		if(data == null)	return 0; 

		for(int i = 0;i < data.Length / 2;i++){
			// Pairs sit at even and odd indices. For {3,10,5,2}, CountItemID(5) returns 2, and an
			// unknown id returns 0.
			if(data[(i*2)+0] == id)	return data[(i*2)+1];
		}
		return 0;
	}
}
