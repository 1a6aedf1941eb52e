/*
 * Holds one shop entry's data. Static fields hold the full shop table plus the storage, friend and
 * dig maximums that the shop window reads for slot expansions.
 */
using System;
using System.Collections;
using UnityEngine;

public class ShopContents
{
	public int id = -1;
	public string name_text = string.Empty;
	public int category = -1;
	public string explain_text = string.Empty;
	public int price = -1;
	public int is_new = -1;
	public int limit_num = -1;
	public string topic_text = string.Empty;
	/// <summary>
	/// Item IDs granted per purchase. Negative values are empty slots, and a repeated ID means
	/// several of that item.
	/// </summary>
	public int[] item_tbl;
	public int event_item = -1;
	public string event_period = string.Empty;
	public int icon_id = -1; // テクスチャの名前に使うから数字が1始まり
	
	//! 購入対象となるアイテムの種類数
	public int GetIndividualItemTypeNum()
	{
		// Counts distinct non-negative IDs, so {3, 3, -1, 4} gives 2.
		ArrayList idList = new ArrayList();
		for(int index = 0; index < item_tbl.Length; index++){
			if( 0 <= item_tbl[index] && !idList.Contains(item_tbl[index]) ){
				idList.Add(item_tbl[index]);
			}
		}
		return idList.Count;
	}
}




public class ShopContentsTbl
{
	/// <summary>
	/// Set from outside through SetContentsTbl; null until then.
	/// </summary>
	static ShopContents[] s_Tbl = null;
	public static void SetContentsTbl(ShopContents[] d)
	{
		s_Tbl = d;
	}
	public static ShopContents[] tbl{get{return(s_Tbl);}}
	
	static int s_FriendMax;
	static int s_StorageMax;
	static int s_DigMax;
	public static int friendMax{
		get{ return (s_FriendMax); }
		set{ s_FriendMax = value; }
	}
	public static int storageMax{
		get{ return (s_StorageMax); }
		set{ s_StorageMax = value; }
	}
	public static int digMax{
		get{ return (s_DigMax); }
		set{ s_DigMax = value; }
	}
}
