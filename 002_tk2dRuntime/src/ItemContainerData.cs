/*
 * Wraps one selectable entry, either an owned item (Data) or a monster (MonsterInfo), together
 * with its check state and list index. The name, isLock and isBuddy properties read from whichever
 * source is set, trying Data first. The constructor derives Type once: from the material values
 * for items, and as Monster otherwise.
 */
using System;
using UnityEngine;

public class ItemContainerData
{
	public ItemData		Data;
	public MonsterInfo	MonsterInfo;
	public bool			Check;
	public eType		Type;
	public int			Index;

	public enum eType
	{
		Leaf = 0,
		Skin,
		Stone,
		SpecialMaterial,
		Monster,
		Max,
	};
	
	private ItemContainerData()
	{
	}
	
	public ItemContainerData(ItemData itemData , MonsterInfo monsterInfo , bool chk = false , int idx = -1)
	{
		Data = itemData;
		Check = chk;
		Index = idx;
		MonsterInfo = monsterInfo;
		CheckType();
	}
	
	public string name
	{
		get
		{
			if (Data != null) {return Data.Base.Name;}
			if (MonsterInfo != null) {return MonsterInfo.GetMonsterName();}
			return null;
		}
	}
	
	public bool isLock
	{
		get
		{
			if (Data != null) { return Data.UserData.CheckFlag(UserItemData.eFlag.ItemLock);}
			// A monster's lock state is read from the user's owned-monster record found by own_id.
			// The setter writes it there between BeginEdit and EndEdit.
			if (MonsterInfo != null) { return UserStatus.gameInfo.GetOwnMonsterInfoByID(MonsterInfo.own_id).is_lock != 0; }
			return false;
		}
		set
		{
			if (Data != null) {Data.UserData.SetFlag(UserItemData.eFlag.ItemLock,value);}
			else if (MonsterInfo != null) 
			{ 
				UserStatus.BeginEdit();
				UserStatus.gameInfo.SetMonsterLock(MonsterInfo.own_id, value);
				UserStatus.EndEdit();
			}
		}
	}
	
	public bool isBuddy
	{
		get
		{
			if (Data != null) { return false;}
			// A monster counts as assigned if any of home_flag, friend_supporter or
			// ev_battle_party is positive.
			if (MonsterInfo != null){ return MonsterInfo.home_flag > 0 || MonsterInfo.friend_supporter > 0 || MonsterInfo.ev_battle_party > 0; }
			return false;
		}
	}
	
	private void CheckType()
	{
		if (Data != null)
		{
			Type = GetType(Data);
		}
		else
		{
			Type = eType.Monster;
		}
	}
	
	/// <summary>
	/// Items that are not materials return SpecialMaterial. For a material, the strictly largest of
	/// Mat1, Mat2 and Mat3 picks Leaf, Skin or Stone; for example, Mat1=2, Mat2=5, Mat3=1 gives
	/// Skin. A tie for the largest value matches no rule and leaves SpecialMaterial.
	/// </summary>
	public static eType GetType(ItemData itemData)
	{
	
		eType type = eType.SpecialMaterial;
		
		if ((int)eItemType.Material != itemData.Base.ItemType)  { return type; }
		
		if (itemData.Material.Mat2 < itemData.Material.Mat1 && itemData.Material.Mat3 < itemData.Material.Mat1)  { type = eType.Leaf; }
		if (itemData.Material.Mat1 < itemData.Material.Mat2 && itemData.Material.Mat3 < itemData.Material.Mat2)  { type = eType.Skin; }
		if (itemData.Material.Mat2 < itemData.Material.Mat3 && itemData.Material.Mat1 < itemData.Material.Mat3)  { type = eType.Stone; }
		
		return type;
	}
}
