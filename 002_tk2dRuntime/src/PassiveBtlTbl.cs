/*
 * Each battle passive skill record is a flag word plus a list of typed options. Checks decide
 * whether a terrain-bonus or level-based damage-up effect applies. PassiveBtlTbl keeps the records
 * in a static array that can be replaced whole or patched by ID.
 */
using System;
using UnityEngine;

public class PassiveBtlSkillOpt
{
	public int Type;
	public int[] OptValue;
	public int[]    OptLvUP;
}

public class PassiveBtlSkillData
{
	public enum eFlag
	{
		EnableSubChara,		// サブキャラにそのスキルを使えるかどうか
	}

	public int BtlSkillID;
	public string Name;
	public string Info; 
	public int Flag;
	public PassiveBtlSkillOpt[] Opt;
	
	/// <summary>
	/// Each eFlag value is a bit position. EnableSubChara is 0, so it tests bit 0x1: Flag 3 gives
	/// true and Flag 2 gives false.
	/// </summary>
	public bool CheckFlag(eFlag flg)
	{
		return (((Flag & (0x1<<(int)flg)) != 0) ? true : false);
	}

	// 地形ボーナスが対象かどうかを判定して返す
	public bool IsTerrainBonusSkill()
	{
		for(int i=0; i<Opt.Length; i++) {
			if(Opt[i].Type==(int)ePassiveBtlSkillEffect.TerrainBonus) { return true; }
		}
		return false;
	}
	
	// 地形IDから地形ボーナスの該当チェック
	public bool	CheckTerrainBonus(int MotifID)
	{
		// Only the first TerrainBonus option decides, by comparing its first value with MotifID. A
		// skill with no such option returns true.
		for(int i=0; i<Opt.Length; i++) {
			if(Opt[i].Type==(int)ePassiveBtlSkillEffect.TerrainBonus) {
				if(Opt[i].OptValue[0]==MotifID) { return true; }
				return false;
			}
		}
		return true;
	}
	
	// レベル値参照ダメージアップ対象かどうかを判定して返す
	public bool IsLevelDmgUpSkill()
	{
		for(int i=0; i<Opt.Length; i++) {
			if(Opt[i].Type==(int)ePassiveBtlSkillEffect.LevelDmgUp) { return true; }
		}
		return false;
	}
	
	// 敵のレベル値から該当チェック
	public bool CheckLevelDmgUp(int EnemyLevel)
	{
		// Reads the level and comparison type from the first LevelDmgUp option. With no such
		// option, or a negative level, it returns true. Type 0 needs an equal enemy level, type 1
		// an enemy level at or above it, and type 2 at or below it. For example, level 10 with
		// type 1 passes for enemy level 12. Any other type returns false.
		int Lv = -1;
		int LvType = -1;
		
		for(int i=0; i<Opt.Length; i++) {
			if(Opt[i].Type==(int)ePassiveBtlSkillEffect.LevelDmgUp) {
				Lv = Opt[i].OptValue[0];
				LvType = Opt[i].OptValue[1];
				break;
			}
		}
		
		if(Lv<0) { return true; }
		
		switch(LvType) {
			case 0:		// 完全一致
				if(EnemyLevel==Lv) { return true; }
				break;
			case 1:		// 指定のレベル値「以上」
				if(Lv<=EnemyLevel) { return true; }
				break;
			case 2:		// 指定のレベル値「以下」
				if(EnemyLevel<=Lv) { return true; }
				break;
		}
		return false;
	}
}

public class PassiveBtlTbl : MonoBehaviour
{
	static PassiveBtlSkillData[] s_Data;
	
	/// <summary>
	/// Returns 0 before SetData.
	/// </summary>
	public static int Count{
		get{
			if(s_Data != null){
				return s_Data.Length;
			}
			return 0;
		}
	}
	
	public static void	SetData(PassiveBtlSkillData[] Data)
	{
		s_Data = Data;
	}
	
	/// <summary>
	/// Replaces each stored record whose BtlSkillID appears in Data. IDs not already stored are not
	/// added, and nothing happens before SetData.
	/// </summary>
	public static void  UpdateData(PassiveBtlSkillData[] Data)
	{
		if(s_Data == null || Data == null){	return;	}
		for(int i=0; i<Data.Length; i++){
			for(int j=0; j<s_Data.Length; j++){
				if(s_Data[j].BtlSkillID == Data[i].BtlSkillID){
					s_Data[j] = Data[i];
				}
			}
		}
	}

	/// <summary>
	/// Returns the first record with this BtlSkillID, or null.
	/// </summary>
	public static PassiveBtlSkillData GetData(int ID)
	{
		if(s_Data == null){	return null;	}
		for(int ci=0; ci<s_Data.Length; ci++){
			if(s_Data[ci].BtlSkillID == ID){
				return s_Data[ci];
			}
		}
		return null;
	}

	public static int GetIndex(int ID)
	{
		if(s_Data == null){	return -1;	}
		for(int ci=0; ci<s_Data.Length; ci++){
			if(s_Data[ci].BtlSkillID == ID){
				return ci;
			}
		}
		return -1;
	}
	
	public static PassiveBtlSkillData GetDataFromIndex(int Index)
	{
		if(s_Data == null){	return null;	}

		if(Index<0 || s_Data.Length<=Index){	return null;	}

		return s_Data[Index];
	}
}
