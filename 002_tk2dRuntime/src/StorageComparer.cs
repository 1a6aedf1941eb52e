/*
 * Orders StorageItemContainer.Data entries for Array.Sort, and each comparer casts both arguments
 * to that type. MonsterComparer puts entries with item data first, then buddies, then higher
 * MonsRarity, then lower MonsType. ItemIDComparer and FoodComparer put entries without the needed
 * item data first, then compare item fields in ascending order.
 */
using System.Collections;
using System.Collections.Generic;

public class MonsterComparer : IComparer {
	public MonsterComparer(){ }
	
	public int Compare(object x, object y) {
		StorageItemContainer.Data a = (StorageItemContainer.Data)x;
		StorageItemContainer.Data b = (StorageItemContainer.Data)y;

		// An entry with m_ItemData sorts before one without, and two such entries count as equal.
		if(b.m_ItemData != null){
			return a.m_ItemData != null ? 0 : 1;
		}
		if(a.m_ItemData != null){
			return -1;
		}
		if(!a.IsBuddy && b.IsBuddy){
			return 1;
		}
		if(a.IsBuddy && !b.IsBuddy){
			return -1;
		}

		// Rarity sorts high to low but type sorts low to high: rarity 5 against 3 returns -1, so
		// the 5 comes first.
		if(a.MonsRarity > b.MonsRarity){
			return -1;
		}
		if(a.MonsRarity < b.MonsRarity){
			return 1;
		}
		if(a.MonsType > b.MonsType){
			return 1;
		}
		if(a.MonsType < b.MonsType){
			return -1;
		}

		return 0;
	}
}

public class ItemIDComparer : IComparer {
	public ItemIDComparer(){ }
	
	public int Compare(object x, object y) {
		StorageItemContainer.Data a = (StorageItemContainer.Data)x;
		StorageItemContainer.Data b = (StorageItemContainer.Data)y;

		// An entry without item data sorts before one with it. After that, ItemID decides, and
		// UserData.id breaks ties.
		if(b.m_ItemData == null){
			return a.m_ItemData == null ? 0 : 1;
		}
		if(a.m_ItemData == null){
			return -1;
		}
		if( a.m_ItemData.Base.ItemID > b.m_ItemData.Base.ItemID ){
			return 1;
		}
		if( a.m_ItemData.Base.ItemID < b.m_ItemData.Base.ItemID ){
			return -1;
		}
		if( a.m_ItemData.UserData.id > b.m_ItemData.UserData.id ){
			return 1;
		}
		if( a.m_ItemData.UserData.id < b.m_ItemData.UserData.id ){
			return -1;
		}
		return 0;
	}
}


public class FoodComparer : IComparer {
	public FoodComparer(){ }
	
	public int Compare(object x, object y) {
		StorageItemContainer.Data a = (StorageItemContainer.Data)x;
		StorageItemContainer.Data b = (StorageItemContainer.Data)y;

		// Null entries and non-stack items count as equal and sort before stack items. Stack items
		// are then ordered by FoodType, then ItemID.
		if(b.m_ItemData == null ||
			b.m_ItemData.Base.ItemType != ItemList.ITEM_TYPE_STACK){
			return (a.m_ItemData == null ||
				a.m_ItemData.Base.ItemType != ItemList.ITEM_TYPE_STACK) ? 0 : 1;
		}
		if(a.m_ItemData == null ||
			a.m_ItemData.Base.ItemType != ItemList.ITEM_TYPE_STACK){
			return -1;
		}
		if( a.m_ItemData.Food.FoodType > b.m_ItemData.Food.FoodType ){
			return 1;
		}
		if( a.m_ItemData.Food.FoodType < b.m_ItemData.Food.FoodType ){
			return -1;
		}
		if( a.m_ItemData.Base.ItemID > b.m_ItemData.Base.ItemID ){
			return 1;
		}
		if( a.m_ItemData.Base.ItemID < b.m_ItemData.Base.ItemID ){
			return -1;
		}
		return 0;
	}
}
