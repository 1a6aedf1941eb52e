/*
 * Each adventure passive skill record holds up to three effect IDs, with a six-value option row
 * and a six-value level-up row for each effect. Helpers flag the fusion effects and total their
 * values. PassiveAdvTbl keeps the records in a static array with lookups by ID and by position.
 */
using System;
using UnityEngine;

public class PassiveAdvSkillData
{
	public int AdvSkillID;
	public string Name;
	public string Info; 
	public int EffectID_0;
	public int EffectID_1;
	public int EffectID_2;
	public int Opt_00;
	public int Opt_01;
	public int Opt_02;
	public int Opt_03;
	public int Opt_04;
	public int Opt_05;
	public int Opt_10;
	public int Opt_11;
	public int Opt_12;
	public int Opt_13;
	public int Opt_14;
	public int Opt_15;
	public int Opt_20;
	public int Opt_21;
	public int Opt_22;
	public int Opt_23;
	public int Opt_24;
	public int Opt_25;
	public int OptLvUp_00;
	public int OptLvUp_01;
	public int OptLvUp_02;
	public int OptLvUp_03;
	public int OptLvUp_04;
	public int OptLvUp_05;
	public int OptLvUp_10;
	public int OptLvUp_11;
	public int OptLvUp_12;
	public int OptLvUp_13;
	public int OptLvUp_14;
	public int OptLvUp_15;
	public int OptLvUp_20;
	public int OptLvUp_21;
	public int OptLvUp_22;
	public int OptLvUp_23;
	public int OptLvUp_24;
	public int OptLvUp_25;

	// エフェクト種別を配列に詰めて返す
	public int[] GetEffectIDArray()
	{
		int[] effect;
		effect = new int[]{EffectID_0, EffectID_1, EffectID_2};
		return effect;
	}
	
	// パラメータを配列に詰めて返す
	public int[][] GetOptArray()
	{
		// Row i holds the options for EffectID_i, so opt[i] pairs with GetEffectIDArray()[i]. The
		// arrays are rebuilt on each call.
		int[][] opt;
		opt = new int[][] {new int[]{Opt_00, Opt_01, Opt_02, Opt_03, Opt_04, Opt_05},
						   new int[]{Opt_10, Opt_11, Opt_12, Opt_13, Opt_14, Opt_15},
						   new int[]{Opt_20, Opt_21, Opt_22, Opt_23, Opt_24, Opt_25}};
		return opt;
	}

	// パラメータlvUpを配列に詰めて返す
	public int[][] GetOptLvUpArray()
	{
		int[][] optLvUp;
		optLvUp = new int[][] {
							new int[]{OptLvUp_00, OptLvUp_01, OptLvUp_02, OptLvUp_03, OptLvUp_04, OptLvUp_05},
						   	new int[]{OptLvUp_10, OptLvUp_11, OptLvUp_12, OptLvUp_13, OptLvUp_14, OptLvUp_15},
						   	new int[]{OptLvUp_20, OptLvUp_21, OptLvUp_22, OptLvUp_23, OptLvUp_24, OptLvUp_25}
						};
		return optLvUp;
	}
	
	// 合成経験値スキルかどうかを判定して返す
	public bool	IsFusionExpSetSkill()
	{
		var eff = GetEffectIDArray();
		for(int i=0; i<eff.Length; i++) {
			if(eff[i]==(int)ePassiveAdvSkillEffect.FusionExp_Set)  { return true; }
		}
		return false;
	}
	
	// レアリティに紐づく合成経験値を返す
	public int GetFusionExp(int rarity)
	{
		// Sums column rarity from the option row of every effect that is FusionExp_Set. Example:
		// with EffectID_0 and EffectID_2 both FusionExp_Set and rarity 2, the result is Opt_02 +
		// Opt_22. A rarity outside 0 to CraftManager.eRarityType.L gives 0.
		if(rarity<0 || (int)CraftManager.eRarityType.L<rarity) { return 0; }
		int exp = 0;
		var eff = GetEffectIDArray();
		var opt = GetOptArray();
		for(int i=0; i<eff.Length; i++) {
			if(eff[i]==(int)ePassiveAdvSkillEffect.FusionExp_Set) { exp += opt[i][rarity]; }
		}
		return exp;
	}
	
	// 合成Lvアップスキルかどうかを判定して返す
	public bool IsFusionMaxLvUpSkill()
	{
		var eff = GetEffectIDArray();
		for(int i=0; i<eff.Length; i++) {
			if(eff[i]==(int)ePassiveAdvSkillEffect.FusionMaxLvUp) { return true; }
		}
		return false;
	}
}

public class PassiveAdvTbl : MonoBehaviour
{
	static PassiveAdvSkillData[] s_Data;
	
	public static void	SetData(PassiveAdvSkillData[] Data)
	{
		s_Data = Data;
	}
	
	/// <summary>
	/// Scans linearly and returns the first record with this AdvSkillID, or null when nothing is
	/// loaded or none matches.
	/// </summary>
	public static PassiveAdvSkillData GetData(int ID)
	{
		if(s_Data == null){	return null;	}
		for(int ci=0; ci<s_Data.Length; ci++){
			if(s_Data[ci].AdvSkillID == ID){
				return s_Data[ci];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Returns null for a negative or too-large index.
	/// </summary>
	public static PassiveAdvSkillData GetDataFromIndex(int Index)
	{
		if(s_Data == null){	return null;	}

		if(Index<0 || s_Data.Length<=Index){	return null;	}

		return s_Data[Index];
	}

}
