/*
 * Holds an ItemData array and answers index, count and filter queries over it. One SetList
 * overload fills it from item IDs, one from the user's owned items, attaching each UserItemData,
 * and the parameterless one from every row of ItemTbl. Queries return indexes into this array,
 * which ItemContainerDataList feeds back into GetItemData. Most queries return null, 0 or -1 when
 * no list has been set.
 */
using System;
using UnityEngine;
using System.Collections;

public class ItemList : MonoBehaviour 
{
	// ItemBase.ItemType の値
	public const int ITEM_TYPE_KIT		= (int)eItemType.Equip;
	public const int ITEM_TYPE_MATERIAL	= (int)eItemType.Material;
	public const int ITEM_TYPE_OTHER	= (int)eItemType.Other;
	public const int ITEM_TYPE_STACK	= (int)eItemType.Food;

	private ItemData[] m_Data = null;
	
	public ItemList ()
	{
	}
	
	public bool SetList(int[] IDList)
	{
		if(IDList == null)
		{
			return false;
		}
 		
		m_Data = new ItemData[IDList.Length];
		for(int i = 0; i < IDList.Length; i++)
		{
			m_Data[i] = ItemTbl.GetData(IDList[i]);
		}
		return true;
	}
	
	public bool SetList(UserItemData[] UserData)
	{
		if(UserData == null)
		{
			return false;
		}
		
		m_Data = new ItemData[UserData.Length];
		for(int i = 0; i < UserData.Length; i++)
		{
			m_Data[i] = ItemTbl.GetData(UserData[i].item_id);
			// Each entry carries its UserItemData, which the lock checks and user-id lookups below
			// depend on.
			m_Data[i].UserData = UserData[i];
		}
		return true;
	}
	
	/// <summary>
	/// ItemTbl.csvから素敵な形でもってきておく。
	/// </summary>
	public void SetList()
	{
		m_Data = new ItemData[ItemTbl.count];
		for(int i=0; i<ItemTbl.count;i++)
		{
			m_Data[i]	= ItemTbl.GetDataFromIndex(i);
		}
	}
	
	/// <summary>
	/// True only for an index inside a list that has been set. GetItemData uses it to return null
	/// instead of indexing out of range.
	/// </summary>
	private bool CheckItemList(int Index)
	{
		if(m_Data == null)
		{
			return false;
		}
		
		if(Index < 0 || m_Data.Length <= Index)
		{
			return false;
		}
		return true;
	}
	
	public ItemData GetItemData(int index)
	{
		if(!CheckItemList(index))
		{
			return null;
		}
		
		return m_Data[index];
	}
	
	/// <summary>
	/// Entries without UserData are skipped. Returns the first match, or null.
	/// </summary>
	public ItemData GetItemDataFromUserItemID(int ID)
	{
		for(int i=0;i<m_Data.Length;i++)
		{
			if(m_Data[i].UserData == null)
			{
				continue;
			}
			
			if(m_Data[i].UserData.id == ID)
			{
				return m_Data[i];
			}
		}
		return null;
	}
		
	/// <summary>
	/// Both GetIndex overloads return the first matching index, or -1.
	/// </summary>
	public int GetIndex(int ItemID)
	{
		for(int i = 0; i < m_Data.Length; i++)
		{
			if(m_Data[i].Base.ItemID == ItemID)
			{
				return i;
			}
		}
		return -1;
	}
	
	public int GetIndex(int ItemType , int ItemTypeID)
	{
		for(int i = 0; i < m_Data.Length; i++)
		{
			if(m_Data[i].Base.ItemType == ItemType && m_Data[i].Base.ItemTypeID == ItemTypeID)
			{
				return i;
			}
		}
		return -1;
	}
	
	public int[] GetIndexList(int ItemType)
	{
		if(m_Data == null) {return null;}
		
		ArrayList       list            = new ArrayList();
		
		for ( int i = 0; i < m_Data.Length; i++ )
		{
			if ( m_Data[i].Base.ItemType == ItemType )
			{
				list.Add ( i );
			}
		}

		if ( list.Count <= 0 ) {return null;}

		int[]   list_Array  = ( int[] )list.ToArray ( typeof( int ) );
		
		return list_Array;
	}
	
	/// <summary>
	/// When IsDuplicateOK is false, each ItemTypeID is kept once, in first-seen order. Returns null
	/// when nothing matches.
	/// </summary>
	public int[] GetItemTypeIDList(int ItemType , bool IsDuplicateOK)
	{
		if(m_Data == null) {return null;}
		
		ArrayList list = new ArrayList();
		for ( int i = 0; i < m_Data.Length; i++ )
		{
			if ( m_Data[i].Base.ItemType != ItemType )
			{
				continue;
			}
			
			if ( IsDuplicateOK == false && -1 != CommonFunc.SearchIntArray ( ( int[] )list.ToArray ( typeof( int ) ), m_Data[i].Base.ItemTypeID ) )
			{
				continue;
			}
			
			list.Add ( m_Data[i].Base.ItemTypeID );
		}
		
		if ( list.Count <= 0 ) {return null;}

        int[]	list_Array = ( int[] )list.ToArray ( typeof( int ) );
		
		return list_Array;
	}
	
	public int GetListMax()
	{
		if(m_Data == null) {return 0;}
		return m_Data.Length;
	}
	
	public int[] GetEquipBaseIndexArray(int EquipArea)
	{
		return GetEquipBaseIndexArray(EquipArea,false);
	}
	
	/// <summary>
	/// When isEquipOK is true, only entries whose user flag is exactly 0 are kept, so an entry with
	/// any flag set is excluded.
	/// </summary>
	public int[] GetEquipBaseIndexArray(int EquipArea,bool isEquipOK)
	{
		ArrayList list = new ArrayList();
		if(m_Data == null) {return null;}
		
		for ( int i = 0; i < m_Data.Length; i++ )
		{
			if ( m_Data[i] == null ) { continue; }
			
			if ( m_Data[i].Base.ItemType != ( int )eItemType.Equip ) 
			{ 
				continue; 
			}
			
			if ( m_Data[i].Equip == null ) 
			{ 
				continue; 
			}
			if ( isEquipOK == true )
			{
				//所持品チェック
				if(m_Data[i].UserData.flag != 0) { continue;}
			}
				   
			//BASEの中にあるequipのEquipAreaを取る
			ItemEquip equipData = m_Data[i].Equip;
			if ( equipData.Base.EquipArea == EquipArea )
			{
				list.Add(i);
			}
		}

		if ( list.Count <= 0 ) {return null;}
		return ( int[] )list.ToArray ( typeof( int ) );
	}
	
	/// <summary>
	/// OtherItemData.OtherItemType(eOtherItemType)
	/// で分けたデータ
	/// </summary>
	public int[] GetOtherItemIndexArray(int OtherItemType)
	{
		ArrayList	list = new ArrayList();
		if(m_Data == null) {return null;}
		
		for(int i = 0; i < m_Data.Length ; i++)
		{
			if(m_Data[i] == null) { continue;}
			if(m_Data[i].Base.ItemType != (int)eItemType.Other) { continue;}
			if(m_Data[i].Other == null) { continue;}
			
			if(m_Data[i].Other.Type == OtherItemType)
			{
				list.Add(i);
			}
		}

		if(list.Count <= 0)
		{
			return null;
		}
		
		return (int[])list.ToArray(typeof(int));
	}
	
	/// <summary>
	/// ItemIDから配列の何番目に入っているか調べます
	/// </summary>
	public int SearchItemID(int ItemID)
	{
		if(m_Data == null) {return -1;}
		for(int i = 0; i < m_Data.Length; i++)
		{
			if(ItemID == m_Data[i].Base.ItemID)
			{
				return i;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// 指定されたItemIDの個数を数えます
	/// </summary>
	public int CountItemID(int ItemID)
	{
		int num = 0;
		if(m_Data == null) {return 0;}
		
		for(int i = 0; i < m_Data.Length; i++)
		{
			if(ItemID == m_Data[i].Base.ItemID)
			{
				num++;
			} 
		}
		return num;
	}
	
	/// <summary>
	/// ロックのチェック付き
	/// 使用目的は錬金で使用可能であるかのチェックです
	/// </summary>
	public int CountItemID_CheckLock(int ItemID)
	{
		int num = 0;
		if (m_Data == null) { return 0; }
		
		for (int i = 0; i < m_Data.Length; i++)
		{
			if (ItemID == m_Data[i].Base.ItemID && m_Data[i].UserData.CheckFlag(UserItemData.eFlag.ItemLock) == false)
			{
				num++;
			}
		}
		return num;
	}
	
	/// <summary>
	/// Counts unlocked materials per Material.type into four slots, so each type must lie in 0 to
	/// 3. Returns null for an unset list.
	/// </summary>
	public int[] CountMaterialNum_CheckLock()
	{
		int[] num = new int[4];
		if (m_Data == null) { return null; }
		
		for (int i = 0; i < num.Length; i++)
		{
			num[i] = 0;
		}
		
		for (int i = 0; i < m_Data.Length; i++)
		{
			if (m_Data[i].Base.ItemType == (int)eItemType.Material && m_Data[i].UserData.CheckFlag(UserItemData.eFlag.ItemLock) == false)
			{
				num[m_Data[i].Material.type]++;
			}
		}
		return num;
	}
	
	/// <summary>
	/// Gives the same count as CountItemID, except that an unset list gives -1 instead of 0.
	/// </summary>
	public int ItemIDNum(int ItemID)
    {
    	if(m_Data == null) {return -1;}
    	int num = 0;
		for(int i = 0; i < m_Data.Length; i++)
		{
			if(ItemID == m_Data[i].Base.ItemID)
			{
				num++;
			} 
		}
		return num;
	}
	
	/// <summary>
	/// Collects the user ids of unlocked copies of itemId in list order. A positive num caps the
	/// count, for example num 2 with three unlocked copies returns the first two ids, while num 0
	/// or below takes all. Returns an empty array, not null, when nothing matches.
	/// </summary>
	public int[] GetUserItemIDListFromItemID(int itemId , int num = 0)
	{
		if(m_Data == null) { return null;}
		
		System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
		int count = 0;
		
		for(int i = 0; i < m_Data.Length; i++)
		{
			if(m_Data[i].Base.ItemID != itemId)
			{
				continue;
			}
			
			if(m_Data[i].UserData.CheckFlag(UserItemData.eFlag.ItemLock))
			{
				continue;
			}
			
			list.Add(m_Data[i].UserData.id);
			count++;
			
			if(num > 0 && count == num)
			{
				break;
			}
		}
		
		return list.ToArray();
	}
}
