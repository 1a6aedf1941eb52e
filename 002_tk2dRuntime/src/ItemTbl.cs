/*
 * Item master data lives in static tables. SetBaseData takes the full item list and sizes four
 * parallel arrays. SetEquipData, SetMaterialData, SetOtherData and SetFoodData then each put a
 * kind-specific record at the index of the base entry whose ItemType and ItemTypeID match it. A
 * lookup by item ID, by kind plus kind ID, or by index bundles the entries at one index into a new
 * ItemData. Equipment records also report which monster base types can wear them, and list their
 * passive skills and materials by position, taking names from the skill and item tables.
 */
using System;
using System.Text;

public class ItemBase
{
	/// <summary>
	/// IsSkillBook counts this item ID as a skill book even when its Other record has another Type.
	/// </summary>
	public const int ForgetBookID = 3700;
	
	public ItemBase()
	{
		// -1 marks an unset entry, and isInvalidity tests ItemID for it.
		ItemID = -1;
		Name = string.Empty;
		ItemType = -1;
		ItemTypeID = -1;
		SalePrice = 0;
	}

	public int ItemID;
	public string Name;
	public int ItemType;
	public int ItemTypeID;
	public int SalePrice;
	public int Rank;
	public string Summary;

	public bool isInvalidity{
			get{ return ItemID<0; }
	}
}

public class EquipPartsData
{
	public int PartsID = -1;
	public string Name0 = string.Empty;
	public string Name1 = string.Empty;
	public string Name2 = string.Empty;
	public string Name3 = string.Empty;
	public string Name4 = string.Empty;
	public string Name5 = string.Empty;
}


/// <summary>
/// Static list of equipment part records. GetData scans it linearly and returns the first entry
/// with the given PartsID, or null when nothing is loaded or no entry matches.
/// </summary>
public class EquipPartsTbl
{
	static EquipPartsData[]			s_Data = null;
	public static void	SetData(EquipPartsData[] Data)
	{
		s_Data = Data;
	}
	
	public static EquipPartsData GetData(int ID)
	{
		if(s_Data == null){	return null;	}
		
		for(int ci=0; ci<s_Data.Length; ci++){
			if(s_Data[ci].PartsID == ID){
				return s_Data[ci];
			}
		}
		return null;
	}
}

public class EquipBase
{
	public EquipBase()
	{
		EquipID = -1;
	}

	public int EquipID;
	public int EquipArea;
	public int HP;
	public int Attack;
	public int Guard;
	public int Speed;
	public int Critical;
	public int RequiredTime;
	public int Mat1;
	public int Mat2;
	public int Mat3;
	public int Gold;
	public int Flag;
	public int WVPartsID;
	public int WOPartsID;
	public int HRPartsID;
	public int BDPartsID;
	public int BFPartsID;
	public int DRPartsID;
	public int MatAddGold;
	public double MaterialRateLeaf;
	public double MaterialRateLeather;
	public double MaterialRateStone;
	public double MaterialRateMonster;

	/// <summary>
	/// Builds a new 12-slot array on each read. Only the slots of the six non-boss base types are
	/// set, each true when that type's parts ID is zero or more. Every other slot stays false.
	/// </summary>
	public bool[] CanEquipArray{
		get{
			bool[]	Check = new bool[12];
			Check[(int)eMonsterBaseType.WV] = (0<=WVPartsID);			
			Check[(int)eMonsterBaseType.WO] = (0<=WOPartsID);			
			Check[(int)eMonsterBaseType.HR] = (0<=HRPartsID);			
			Check[(int)eMonsterBaseType.BD] = (0<=BDPartsID);			
			Check[(int)eMonsterBaseType.DR] = (0<=DRPartsID);			
			Check[(int)eMonsterBaseType.BF] = (0<=BFPartsID);			

			return Check;
		}
	}

	/// <summary>
	/// The boss and non-boss forms of a base type share one parts ID. Any other value yields -1.
	/// </summary>
	public int GetPartsID(int MonsterBaseType)
	{
		switch(MonsterBaseType)
		{
		case (int)eMonsterBaseType.WV:
		case (int)eMonsterBaseType.BOSS_WV:          return WVPartsID;
		case (int)eMonsterBaseType.WO:
		case (int)eMonsterBaseType.BOSS_WO:          return WOPartsID;
		case (int)eMonsterBaseType.HR:
		case (int)eMonsterBaseType.BOSS_HR:          return HRPartsID;
		case (int)eMonsterBaseType.BD:
		case (int)eMonsterBaseType.BOSS_BD:          return BDPartsID;
		case (int)eMonsterBaseType.BF:
		case (int)eMonsterBaseType.BOSS_BF:          return BFPartsID;
		case (int)eMonsterBaseType.DR:
		case (int)eMonsterBaseType.BOSS_DR:          return DRPartsID;
		}
		return -1;
	}	
	
}

public class EquipPassiveSkill
{
	public EquipPassiveSkill()
	{
		EquipID = -1;
		Index = -1;
		SkillID = -1;
		LV = -1;
	}
	
	public int EquipID;
	public int Index;
	public int SkillID;
	public int LV;
	
}

public class EquipMaterialItem
{
	public int EquipID;
	public int Index;
	public int ItemID;
	public int Num;
}

public class EquipMaterialMonster
{
	public int EquipID;
	public int Index;
	public int MonsterID;
	public int Num;
}

public class EquipDonneeItem
{
	public int EquipID;
	public int Index;
	public int ItemID;
}

/// <summary>
/// Equipment record. Base holds the stats and parts IDs, and the arrays hold passive skills and
/// materials. isInvalidity and CanEquip read Base, so Base must be set before either is used.
/// </summary>
public class ItemEquip
{
	public EquipBase Base = null;
	public EquipPassiveSkill[] BtlSkill;
	public EquipPassiveSkill[] AdvSkill;
	public EquipMaterialItem[] MatItem;
	public EquipMaterialMonster[] MatMonster;
	public EquipDonneeItem[] DoneItem;

	public bool isInvalidity{
		get{ return Base.EquipID<0; }
	}
	
	/// <summary>
	/// Counts entries that exist and have a SkillID of zero or more. Null slots and negative IDs
	/// are skipped, so the count can be smaller than AdvSkill.Length.
	/// </summary>
	public int GetAdvSkillNum()
	{
		if(AdvSkill == null){	return 0;	}
		int Num = 0;
		for(int ci=0; ci<AdvSkill.Length; ci++){
			if(AdvSkill[ci] == null){	continue;	}
			if(0<=AdvSkill[ci].SkillID){
				Num++;
			}
		}
		return Num;
	}
	
	public int GetBtlSkillNum()
	{
		if(BtlSkill == null){	return 0;	}
		int Num = 0;
		for(int ci=0; ci<BtlSkill.Length; ci++){
			if(BtlSkill[ci] == null){	continue;	}
			if(0<=BtlSkill[ci].SkillID){
				Num++;
			}
		}
		return Num;
	}
	
	/// <summary>
	/// index runs over the valid adventure skills first and then the valid battle skills, using the
	/// same validity test as the counters. Example: with two valid AdvSkill entries, index 2 gives
	/// the name of the first valid BtlSkill entry. Past the last valid skill, the BattleItemEmpty
	/// text is returned.
	/// </summary>
	public string GetSkillName(int index)
	{
		int CurrentSkillNum = 0;
		if(AdvSkill != null){
			for(int ci=0; ci<AdvSkill.Length; ci++){
				if(AdvSkill[ci] == null){	continue;	}
				if(0<=AdvSkill[ci].SkillID){
					if(CurrentSkillNum == index){
						return PassiveAdvTbl.GetData(AdvSkill[ci].SkillID).Name;
					}
					CurrentSkillNum++;
				}
			}
		}
		
		// A null BtlSkill only ends the search here, because the adventure skills were already
		// checked above.
		if(BtlSkill == null){	return AllText.GetString(AllText.BattleItemEmpty);	}
		for(int ci=0; ci<BtlSkill.Length; ci++){
			if(BtlSkill[ci] == null){	continue;	}
			if(0<=BtlSkill[ci].SkillID){
				if(CurrentSkillNum == index){
					return PassiveBtlTbl.GetData(BtlSkill[ci].SkillID).Name;
				}
				CurrentSkillNum++;
			}
		}
		return AllText.GetString(AllText.BattleItemEmpty);
	}
	
	/// <summary>
	/// Only entries with an item ID of zero or more and a positive Num are counted. The index-th
	/// one is formatted as item name, "×", count; for example, Num 3 ends in "×3". Past the end, or
	/// with no MatItem, the BattleItemEmpty text is returned.
	/// </summary>
	public string GetSplMatName(int index)
	{
		int CurrentMatNum=0;
		if(MatItem == null){	return AllText.GetString(AllText.BattleItemEmpty);	}
		
		for(int ci=0; ci<MatItem.Length; ci++){
			if((0<=MatItem[ci].ItemID)&&(0<MatItem[ci].Num)){
				if(index == CurrentMatNum){
					ItemData d = ItemTbl.GetData(MatItem[ci].ItemID);
					return d.Base.Name + "×" + MatItem[ci].Num.ToString();
				}
				CurrentMatNum++;
			}
		}
		
		return AllText.GetString(AllText.BattleItemEmpty);
	}

	/// <summary>
	/// Uses the same mapping as EquipBase.GetPartsID: a boss type uses its base type's parts ID.
	/// Any type outside the twelve cases returns false.
	/// </summary>
	public bool CanEquip(int BaseType)
	{
		switch((eMonsterBaseType)BaseType){
		case eMonsterBaseType.WV:
		case eMonsterBaseType.BOSS_WV:
			return (0 <= Base.WVPartsID);
		case eMonsterBaseType.WO:
		case eMonsterBaseType.BOSS_WO:
			return (0<=Base.WOPartsID);
		case eMonsterBaseType.HR:
		case eMonsterBaseType.BOSS_HR:
			return (0<=Base.HRPartsID);
		case eMonsterBaseType.BD:
		case eMonsterBaseType.BOSS_BD:
			return (0<=Base.BDPartsID);
		case eMonsterBaseType.BF:
		case eMonsterBaseType.BOSS_BF:
			return (0<=Base.BFPartsID);
		case eMonsterBaseType.DR:
		case eMonsterBaseType.BOSS_DR:
			return (0<=Base.DRPartsID);
		}
		return false;
	}

}

public class ItemMaterial
{
	public int MaterialID;
	public int Mat1;
	public int Mat2;
	public int Mat3;
	
	
	public enum eType{
		Leaf,
		Leather,
		Stone,
		SpecialMaterial,
		Max
	}
	
	public bool isInvalidity{
		get{ return MaterialID<0; }
	}
	
	/// <summary>
	/// The kind comes from the ID range: below 2000 is Leaf, below 3000 is Leather, below 4000 is
	/// Stone, and anything else is SpecialMaterial, returned as its eType number. Example:
	/// MaterialID 3500 gives Stone, 2. A negative ID also falls in the first range and gives Leaf.
	/// </summary>
	public int type{
		get{ 
			eType type = eType.SpecialMaterial;
			if(MaterialID < 2000)
				type = eType.Leaf;
			else if(MaterialID < 3000)
				type = eType.Leather;
			else if(MaterialID < 4000)
				type = eType.Stone;
			return (int)type;
		}
	}
}

public class ItemOther
{	
	public enum eType{
		Horn,
		RecoverSortiePoint,
		RecoverMonsterHP,
		RecoverActPoint,
		SkillBook,
		SummonTicket,
		ContinueStone,
		ExStorage,
		ExFriend,
		ExCost,
		ExDig,
		
		DigEventItem,	// 掘り起こしイベントで使う必要なくなったドーピングの実_系
		// The kinds below are sorted and drawn apart, but no item of this game's table has them.
		PureOtherItem,
		SpriteItem,
		GrowthMaterial,
	}

	// OtherItemID of the items whose icon differs within their kind.
	public enum eHornType{
		SuperBig = 2,
	}
	public enum eRecoverSortiePointType{
		Alter = 4,
	}
	
	
	public int OtherItemID;
	public int Type;
	public int Opt1;
	public int Opt2;
	public int Opt3;
	
	/// <summary>
	/// Returns a new three-element array on each read, so writing into it does not change Opt1 to
	/// Opt3.
	/// </summary>
	public int[] OptArray{
		get{
			int[] retArray = new int[]{Opt1, Opt2, Opt3};
			return retArray;
		}
	}
}

public class ItemFood
{
	public int FoodID;
	public int FoodType;
	public int ModelNo;
	public int Dearness;
	public int Power;
	public int OptType;
	public int[] OptValue;
		
	public enum eType
	{
		Vegetable,
		Fruit,	
		Meat,
		Spl,
		Num
	}

	public enum eOpt
	{
		Non=0,			// 効果なし
	}

	public enum eOptParam
	{
		Opt1,
		Opt2,
		Opt3,
		Max,
	}
}


/// <summary>
/// A member is null when the item has no record of that kind, because the parallel arrays start
/// empty and only matching entries are filled.
/// </summary>
public class ItemData
{
	public ItemBase		Base;
	public ItemEquip	Equip;
	public ItemMaterial Material;
	public ItemOther	Other;
	public ItemFood		Food;
	public UserItemData	UserData;
}

public class ItemTbl
{
	/// <summary>
	/// Index i of each kind array belongs to s_BaseData[i]. Entries stay null for items of other
	/// kinds.
	/// </summary>
	static ItemBase[]				s_BaseData  = null;
	static ItemEquip[]				s_EquipData;
	static ItemMaterial[]			s_MaterialData;
	static ItemFood[]				s_FoodData;
	static ItemOther[]				s_OtherData;

	/// <summary>
	/// Returns false when the item is unknown or has no Other record, so the ForgetBookID test only
	/// matters for an item that has an Other record.
	/// </summary>
	public static bool IsSkillBook(int id)
	{
		ItemData d = GetData(id);
		if(d == null){	return false;	}
		if(d.Other == null){	return false;	}
		return (d.Other.Type == (int)ItemOther.eType.SkillBook) || (id == ItemBase.ForgetBookID);
	}

	
	/// <summary>
	/// Allocates new kind arrays the length of the base list and discards anything set before. Call
	/// it first and the four kind setters after it, or their data is lost. A null argument leaves
	/// everything unchanged.
	/// </summary>
	public static void	SetBaseData(ItemBase[] BaseData)
	{
		if(BaseData == null){	return;	}
		
		s_BaseData	= BaseData;
		s_EquipData	= new ItemEquip[s_BaseData.Length];
		s_MaterialData	= new ItemMaterial[s_BaseData.Length];
		s_OtherData		= new ItemOther[s_BaseData.Length];
		s_FoodData		= new ItemFood[s_BaseData.Length];
	}
	
	/// <summary>
	/// Needs SetBaseData first, because it walks s_BaseData. For each Equip-type base item, every
	/// EquipData entry with a matching EquipID is stored at that item's index, so if IDs repeat,
	/// the last match wins. Base items with no match keep null.
	/// </summary>
	public static void	SetEquipData(ItemEquip[] EquipData)
	{
		if(EquipData == null){	return;	}
		
		for(int ci=0; ci<s_BaseData.Length; ci++)
		{
			for(int cj=0; cj<EquipData.Length; cj++)
			{
				if(s_BaseData[ci].ItemType == (int)eItemType.Equip)
				{
					if(s_BaseData[ci].ItemTypeID == EquipData[cj].Base.EquipID)
					{
						s_EquipData[ci] = EquipData[cj];
					}
				}
			}
		}
	}
	/// <summary>
	/// Same pairing as SetEquipData, matching Material-type items on MaterialID.
	/// </summary>
	public static void	SetMaterialData(ItemMaterial[] MaterialData)
	{
		if(MaterialData == null){	return;	}
		
		for(int ci=0; ci<s_BaseData.Length; ci++)
		{
			for(int cj=0; cj<MaterialData.Length; cj++)
			{
				if(s_BaseData[ci].ItemType == (int)eItemType.Material)
				{
					if(s_BaseData[ci].ItemTypeID == MaterialData[cj].MaterialID)
					{
						s_MaterialData[ci] = MaterialData[cj];
					}
				}
			}
		}
	}

	/// <summary>
	/// Same pairing as SetEquipData, matching Other-type items on OtherItemID.
	/// </summary>
	public static void	SetOtherData(ItemOther[] OtherData)
	{
		if(OtherData == null){	return;	}
		
		for(int ci=0; ci<s_BaseData.Length; ci++)
		{
			for(int cj=0; cj<OtherData.Length; cj++)
			{
				if(s_BaseData[ci].ItemType == (int)eItemType.Other)
				{
					if(s_BaseData[ci].ItemTypeID == OtherData[cj].OtherItemID)
					{
						s_OtherData[ci] = OtherData[cj];
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Same pairing as SetEquipData, matching Food-type items on FoodID.
	/// </summary>
	public static void	SetFoodData(ItemFood[] FoodData)
	{
		if(FoodData == null){	return;	}
		
		for(int ci=0; ci<s_BaseData.Length; ci++)
		{
			for(int cj=0; cj<FoodData.Length; cj++)
			{
				if(s_BaseData[ci].ItemType == (int)eItemType.Food)
				{
					if(s_BaseData[ci].ItemTypeID == FoodData[cj].FoodID)
					{
						s_FoodData[ci] = FoodData[cj];
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Scans linearly for the first base entry with this ItemID. The ItemData built around it holds
	/// references to the stored records, so changes made through it reach the tables. Returns null
	/// when nothing is loaded or no entry matches.
	/// </summary>
	public static ItemData GetData(int ItemID)
	{
		if(s_BaseData == null){	return null;	}
		
		for(int ci=0; ci<s_BaseData.Length; ci++){
			if(s_BaseData[ci].ItemID == ItemID){
				ItemData RetData = new ItemData();
				RetData.Base          = s_BaseData[ci];
				RetData.Equip         = s_EquipData[ci];
				RetData.Material      = s_MaterialData[ci];
				RetData.Other         = s_OtherData[ci];
				RetData.Food		  = s_FoodData[ci];

				return RetData;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Returns the position in the base list, usable with GetDataFromIndex, or -1 when nothing is
	/// loaded or no entry matches.
	/// </summary>
	public static int GetIndex(int ItemID)
	{
		if(s_BaseData == null){	return -1;	}
		
		for(int ci=0; ci<s_BaseData.Length; ci++){
			if(s_BaseData[ci].ItemID == ItemID){
				return ci;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Returns the first entry whose ItemType and ItemTypeID both match, or null.
	/// </summary>
	public static ItemData GetData(eItemType ItemType, int ItemTypeID)
	{
		if(s_BaseData == null){	return null;	}
		
		for(int ci=0; ci<s_BaseData.Length; ci++){
			if((s_BaseData[ci].ItemType == (int)ItemType)&&(s_BaseData[ci].ItemTypeID == ItemTypeID)){
				
				ItemData RetData = new ItemData();
				RetData.Base          = s_BaseData[ci];
				RetData.Equip         = s_EquipData[ci];
				RetData.Material      = s_MaterialData[ci];
				RetData.Other         = s_OtherData[ci];

				return RetData;
			}
		}
		return null;
	}


	/// <summary>
	/// An out-of-range index, negative or too large, gives null instead of throwing.
	/// </summary>
	public static ItemData GetDataFromIndex(int Index)
	{
		if(s_BaseData == null){	return null;	}

		if(Index<0 || s_BaseData.Length<=Index){	return null;	}

		ItemData RetData = new ItemData();
		RetData.Base          = s_BaseData[Index];
		RetData.Equip         = s_EquipData[Index];
		RetData.Material      = s_MaterialData[Index];
		RetData.Other         = s_OtherData[Index];
		
		return RetData;
	}
	
	/// <summary>
	/// Returns 0 before SetBaseData.
	/// </summary>
	public static int count{
		get{
			if(s_BaseData == null){	return 0;	}
			return s_BaseData.Length;
		}
	}


}
