/*
 * Records which part prefabs an equippable item uses on one monster base type, and turns those
 * part names into load paths. CreateData looks the item up in ItemTbl and resolves its parts ID
 * for the base type through EquipPartsTbl. It then copies the six part names, or returns null when
 * the item has no parts for that type. GetPrefabPath and GetAssetPath later derive paths from one
 * stored name.
 */
using UnityEngine;
using System.Text.RegularExpressions;

[System.Serializable]
public class MonsterEquipData
{
	private static string[] s_EquipAreaName = new string[7]{"Head", "Hand", "Leg", "Shoulder", "Body", "Spl_0", "Spl_1" };
	static private int s_PrefabMax = 6;
	public int ItemID = 0;
	public int ID = 0;
	public int MonsterType = 0;
	public int EquipArea = 0;
	public string[] PrefabName;

	// コンストラクタ
	public MonsterEquipData( )
	{
		PrefabName = new string[s_PrefabMax];
	}

	static public MonsterEquipData CreateData( int ItemID, int MonsterBaseType)
	{
		ItemData itemData = ItemTbl.GetData( ItemID);
		// A negative parts ID means the item cannot be equipped on this base type.
		if (itemData.Equip.Base.GetPartsID( MonsterBaseType) < 0)
		{	//	装備できなければ無視
			return null;
		}

		EquipPartsData data = EquipPartsTbl.GetData( itemData.Equip.Base.GetPartsID( MonsterBaseType));

		// 装備出来なかったら抜ける。
		if( data == null ) { return null; }

		// 作成
		MonsterEquipData Equipment = new MonsterEquipData();
		
		// コピー
		Equipment.ID = data.PartsID;
		Equipment.ItemID = ItemID;
		Equipment.EquipArea = itemData.Equip.Base.EquipArea;

		// 要素確保
		Equipment.PrefabName = new string[s_PrefabMax];

		// コピー
		Equipment.PrefabName[0] = data.Name0;
		Equipment.PrefabName[1] = data.Name1;
		Equipment.PrefabName[2] = data.Name2;
		Equipment.PrefabName[3] = data.Name3;
		Equipment.PrefabName[4] = data.Name4;
		Equipment.PrefabName[5] = data.Name5;

		return Equipment;
	}

	static public string GetAttachNullName( string PrefabName)
	{
		string null_name = Regex.Replace( PrefabName, @"^.+_\d\d\d_(?<attach>.+)", "AM_${attach} ");
		return null_name;
	}
	
	public int prefabMax{
		get{ return s_PrefabMax;}
	}
	
	static public string GetEquipAreaName( int EquipArea)
	{
		return s_EquipAreaName[ EquipArea];
	}
	
	public string GetPrefabPath( int PrefabNo)
	{
		// 不正な数値。
		if( PrefabNo < 0 || s_PrefabMax <= PrefabNo ){ return null; }

		// 名前設定されていない時
		if( PrefabName[PrefabNo] == null) { return null; }

		// For example, "abc_012_head" becomes "Armor/abc012/abc_012_head". A name that does not
		// match the pattern is returned unchanged.
		string path = Regex.Replace( PrefabName[ PrefabNo], @"(^.*)_(\d*)_.*", "Armor/$1$2/$0");

		return path;
	}
	
	public string GetAssetPath( int PrefabNo)
	{
		return GetPrefabPath( PrefabNo) + ".asb";
	}
}
