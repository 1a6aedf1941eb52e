/*
 * Holds the selectable entries for a material screen and the subset chosen from them. CreateList
 * builds m_ListData from the type-1 items of an ItemList, followed by monsters. AllAdd sets check
 * flags in bulk, and GenAddList copies one entry, or all checked entries, into m_AddList.
 * GetAddItemIDArray turns m_AddList into IDs. GenAddList must run before DeleteAddList or
 * GetAddItemIDArray, because both read m_AddList.
 */
using System;
using UnityEngine;
using System.Collections;

public class ItemContainerDataList
{
	private ItemContainerData[]	m_ListData = null;
	private ItemContainerData[] m_AddList = null;

	public ItemContainerDataList()
	{
	}
	
	public ItemContainerData[] listData{
		get { return m_ListData; }
	}
	
	public ItemContainerData[] addList{
		get { return m_AddList; }
	}
	
	public bool IsListVoid()
	{
		if(m_ListData == null)  { return true; }
		return false;
	}
	
	public void CreateList(ItemList itemList , MonsterInfo[] MonsterList = null)
	{
		m_ListData = null;
		ArrayList	list = new ArrayList();
		
		if(itemList != null)
		{		
			// Only indexes whose ItemType is 1 are taken. Each entry keeps its ItemList index as
			// its Index.
			int[]       mat_Array = itemList.GetIndexList(1);
        	
			if(mat_Array != null)
			{
		    	for(int i = 0; i < mat_Array.Length; i++)
	        	{
	        		list.Add(new ItemContainerData(itemList.GetItemData(mat_Array[i]), null, false ,mat_Array[i]));
				}
			}
		}
		
		// Without a monster array, this walks the owned monsters by slot number until
		// GetOwnMonsterInfo returns null. In both branches, Index is the monster id.
		if (MonsterList == null) {
			MonsterInfo monster = null;
			int no = 0;
			while((monster = UserStatus.gameInfo.GetOwnMonsterInfo(no)) != null)
			{
				list.Add(new ItemContainerData(null,monster, false ,monster.id));
				no++;
			}
		}else{
			for(int i=0;i<MonsterList.Length;i++){
				list.Add(new ItemContainerData(null,MonsterList[i], false ,MonsterList[i].id));
			}
		}
		
		// An empty result leaves m_ListData null, which IsListVoid reports.
		if(0 < list.Count) {m_ListData = (ItemContainerData[])list.ToArray(typeof(ItemContainerData));}
	}
	
	/// <summary>
	/// Locked and assigned entries keep their current Check value.
	/// </summary>
	public void AllAdd(bool Add)
	{
		for(int i=0;i<m_ListData.Length;i++){
				if (m_ListData[i].isLock == true) {continue;}
				if (m_ListData[i].isBuddy == true) {continue;}
				m_ListData[i].Check = Add;
		}
	}
	
	public void AllAdd(bool Add,ItemContainerData.eType Type)
	{
		for(int i=0;i<m_ListData.Length;i++){
				if (m_ListData[i].isLock == true) {continue;}
				if (m_ListData[i].isBuddy == true) {continue;}
				if (m_ListData[i].Type != Type) {continue;}
				
				m_ListData[i].Check = Add;
		}
	}
	
	public void GenAddList(int No)
	{
		m_AddList = null;
		// A non-negative No selects that single entry, whatever its check flag. A negative No
		// collects every checked entry in list order and leaves m_AddList null if there are none.
		if(0 <= No)
		{
			m_AddList = new ItemContainerData[1];
			m_AddList[0] = m_ListData[No];
			return;
		}
		
		if(m_ListData == null) {return;}
		
		ArrayList	list = new ArrayList();
		for(int i = 0; i < m_ListData.Length; i++)
		{
			if(m_ListData[i].Check) {list.Add(m_ListData[i]);}
		}
		
		if(list.Count <= 0) {return;}
		
		m_AddList = (ItemContainerData[])list.ToArray( typeof(ItemContainerData));
	}
	
	public int GetAddItemNum()
	{
		int num = 0;
		
		if(m_ListData == null){return num;}
		
		for(int i = 0; i < m_ListData.Length; i++)
		{
			if( m_ListData[i].Check) num++;
		}
		return num;
	}
	
	public bool isAddItem(int DataNo)
	{
		return m_ListData[DataNo].Check;
	}
	
	/// <summary>
	/// Removes entry No by shifting the later entries down and copying them into an array one
	/// shorter. Example: [A,B,C] with No=1 gives [A,C].
	/// </summary>
	public void DeleteAddList(int No)
	{
		for(int i=No;i<m_AddList.Length-1;i++)
		{
			m_AddList[i] = m_AddList[i+1];
		}
		ItemContainerData[] list = new ItemContainerData[m_AddList.Length - 1];
		for(int i=0;i<m_AddList.Length - 1;i++){
			list[i] = m_AddList[i];
		}
		m_AddList = list;
	}
	
	public AddMaterialData[] GetAddItemIDArray()
	{
		// Items get isItem 1 and their user item id. Monsters get isItem 0 and their monster id.
		AddMaterialData[]  id = new AddMaterialData[m_AddList.Length];
		for(int i=0;i<m_AddList.Length;i++){
			if (m_AddList[i].Data != null) {
				id[i].ID = m_AddList[i].Data.UserData.id;
				id[i].isItem = 1;
			}else{
				id[i].ID = m_AddList[i].MonsterInfo.id;
				id[i].isItem = 0;
			}
		}
		return id;
	}
}
