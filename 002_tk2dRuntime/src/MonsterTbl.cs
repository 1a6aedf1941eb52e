/*
 * Monster master data comes from three sources: per-monster records handed in through
 * SetMonsterData, growth curves in a separate static table, and per-base-type display values read
 * from the MonsterBaseTbl CSV resource when the singleton is first built. GetBaseStateData clamps
 * a level, finds where it falls on a growth curve, and interpolates each stat between its base and
 * max values. Name lookups wrap the monster name with optional head and tail names from
 * OpHeadNameTbl and OpTailNameTbl.
 */
using System;
using UnityEngine;
using System.Collections;

public class MonsterData
{
	// レアリティ
	public const int RarityC      = 0;
	public const int RarityUC     = 1;
	public const int RarityR      = 2;
	public const int RaritySR     = 3;
	public const int RarityL      = 4;

	public int ID;
	public string Name;
	public int BaseType;
	public int ModelNo;
	public int MonsterNo;
	public int Rarity;
	public int RarityRank;
	public int BaseCost;
	public int MaxLV;
	public int HP;
	public double Critical;
	public double Speed;
	public double AtkBase;
	public double GrdBase;
	public double[] RegioADJ;
	public int MaxHP;
	public double MaxCritical;
	public double MaxSpeed;
	public double MaxAtkBase;
	public double MaxGrdBase;
	public int UpgrowthTypeHP;
	public int UpgrowthTypeCritical;	
	public int UpgrowthTypeSpeed;		
	public int UpgrowthTypeAtkBase;		
	public int UpgrowthTypeGrdBase;		
	public int AtkSkill;
	public int SubSkill;
	public int SplSkill;
	public int SalePrice;
	public int[] AdvPassiveSkill;
	public int[] BtlPassiveSkill;
	public int Flag;
	public int MonsterGroup;		// 属性グループ

	/// <summary>
	/// Any rarity above RarityL counts as a boss.
	/// </summary>
	public bool IsBoss{
		get {
			return RarityL < Rarity;
		}
	}

	/// <summary>
	/// Groups the base types in pairs, with each boss form in the same group as its base type. Any
	/// other value falls into group 2.
	/// </summary>
	public int BaseTypeGroup{
		get{
			switch(BaseType){
			case (int)eMonsterBaseType.WO:		return 2;
			case (int)eMonsterBaseType.BD:		return 2;
			case (int)eMonsterBaseType.BOSS_WO:	return 2;
			case (int)eMonsterBaseType.BOSS_BD:	return 2;
			case (int)eMonsterBaseType.HR:		return 1;
			case (int)eMonsterBaseType.BF:		return 1;
			case (int)eMonsterBaseType.BOSS_HR:	return 1;
			case (int)eMonsterBaseType.BOSS_BF:	return 1;
			case (int)eMonsterBaseType.WV:		return 0;
			case (int)eMonsterBaseType.DR:		return 0;
			case (int)eMonsterBaseType.BOSS_WV:	return 0;
			case (int)eMonsterBaseType.BOSS_DR:	return 0;
			}
			
			return 2;
		}
	}
}

public class MonsterUpgrowthCurve
{
	public int ID;
	public double Step1;
	public double Step2;
	public double Step3;
	public double Step4;
	public double Step5;
	public double Step6;
	public double Step7;
	public double Step8;
	public double Step9;

	/// <summary>
	/// Twelve points: 0 at index 0, Step1 to Step9 at indexes 1 to 9, and 1 at both 10 and 11. This
	/// way the top index 10 read by GetBaseStateData still has a next point at 11.
	/// </summary>
	public double[] Step{
		get{
			double[] s = new double[]{
				0.0f, Step1, Step2, Step3, Step4,
				Step5, Step6, Step7, Step8, Step9,
				1.0f,1.0f
			};
			return s;
		}
	}
	
}


public class MonsterUpgrowthCurveTbl
{
	static MonsterUpgrowthCurve[]	s_Curve;
	
	public static void	SetUpgrowthCurve(MonsterUpgrowthCurve[] Data)
	{
		s_Curve = Data;
	}
	
	/// <summary>
	/// Needs SetUpgrowthCurve first. Returns null when no curve has this ID.
	/// </summary>
	public static MonsterUpgrowthCurve GetCurve(int ID)
	{
		for(int ci=0; ci<s_Curve.Length; ci++){
			if(s_Curve[ci].ID == ID){
				return s_Curve[ci];
			}
		}

		return null;
	}

}

/**
 * マスタデータ管理スクリプト.
 */
public class MonsterTbl
{
	/// <summary>
	/// Static, so the data is shared even though it is set and read through the instance.
	/// </summary>
	static MonsterData[] 	s_Data;
	static MonsterBaseData[] s_BaseData;

	
	private static MonsterTbl s_instance = null;
	
	private MonsterTbl()
	{
		LoadBaseData();
	}

	public void SetMonsterData(MonsterData[] Data)
	{
		s_Data = Data;
	}
	
	private void LoadBaseData()
	{
		// Each CSV row becomes one MonsterBaseData with seven float columns, in file order.
		// GetBaseData indexes these rows by base type.
		TextAsset textasset = (TextAsset)Resources.Load("MonsterBaseTbl");
		ArrayList arrayList = CSVReader.CsvToArrayList(textasset.text);
		s_BaseData = new MonsterBaseData[arrayList.Count];
		for(int i=0; i<arrayList.Count; ++i)
		{
			ArrayList line = (ArrayList)arrayList[i];
			s_BaseData[i] = new MonsterBaseData();			
			s_BaseData[i].BaseY				= float.Parse((string)line[ 0]);
			s_BaseData[i].PlayerRadius		= float.Parse((string)line[ 1]);
			s_BaseData[i].CameraRadius		= float.Parse((string)line[ 2]);
			s_BaseData[i].ShadowScale		= float.Parse((string)line[ 3]);
			s_BaseData[i].EnemyBaseY		= float.Parse((string)line[ 4]);
			s_BaseData[i].EnemyScale		= float.Parse((string)line[ 5]);
			s_BaseData[i].EnemyShadowScale	= float.Parse((string)line[ 6]);
		}
	}
	
	public MonsterData GetData(int ID)
	{
		if(s_Data == null){	return null;	}
		
		for(int ci=0; ci<s_Data.Length; ci++){
			if(s_Data[ci].ID == ID){
				return s_Data[ci];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Example with MaxLV 50: level 30 gives sr 6.0, so csp is Step6. Level 50 gives sr 10 and csp
	/// 1, which yields the max stats. Level 3 gives 0.6, which is under 1, so sr becomes 10*2/50 =
	/// 0.4 plus 0.2*0.4, giving 0.48, and csp is 0.48 times Step1. Level 1 is pinned to 0, which
	/// yields the base stats. The curve chosen by UpgrowthTypeHP supplies the single factor applied
	/// to all five stats.
	/// </summary>
	public MonsterBaseState GetBaseStateData(int ID, int Level)
	{
		MonsterData d = GetData(ID);
		
		if(d.MaxLV<Level){
			Level = d.MaxLV;
		}

		MonsterBaseState ret = new MonsterBaseState();
		
		double[] c = MonsterUpgrowthCurveTbl.GetCurve(d.UpgrowthTypeHP).Step;
		
		float sr = (10f*Level / d.MaxLV);
		if(Level==1){	sr = 0;	}
		else if(sr<1.0f){
			sr = ( 10f*(Level-1) / d.MaxLV );
			sr += (10/(float)d.MaxLV)*sr;
		}
		// sri picks the curve segment, and srs is the fraction within it.
		int sri = Mathf.FloorToInt(sr);
		float srs = sr-sri;
		int sri2 = sri+1;

		float c1 = (float)c[sri];
		float c2 = (float)c[sri2];
		
		float csp = c1 + ((c2-c1)*srs);

		ret.Level = Level;
		// For HP only the added growth is rounded down to a whole number; the other stats floor
		// the full value.
		ret.HP = d.HP + Mathf.FloorToInt((d.MaxHP - d.HP) * csp);
		ret.Critical = Mathf.Floor((float)(d.Critical + ((d.MaxCritical - d.Critical) * (csp))));
		ret.Speed    = Mathf.Floor((float)(d.Speed + ((d.MaxSpeed - d.Speed) * (csp))));
		ret.AtkBase  = Mathf.Floor((float)(d.AtkBase + ((d.MaxAtkBase - d.AtkBase) * (csp))));
		ret.GrdBase  = Mathf.Floor((float)(d.GrdBase + ((d.MaxGrdBase - d.GrdBase) * (csp))));
		
		return ret;
	}

	public int GetIndex(int ID)
	{
		if(s_Data == null){	return -1;	}
		
		for(int ci=0; ci<s_Data.Length; ci++){
			if(s_Data[ci].ID == ID){
				return ci;
			}
		}
		return -1;
	}
	
	public MonsterData GetDataFormIndex(int Index)
	{
		return s_Data[Index];
	}
	
	/// <summary>
	/// Boss rows sit BOSS_WV rows after their base type's row in the CSV table.
	/// </summary>
	public MonsterBaseData GetBaseData(int ID)
	{
		MonsterData d = GetData(ID);
		if(d.IsBoss){
			return s_BaseData[d.BaseType + (int)eMonsterBaseType.BOSS_WV];
		}
		return s_BaseData[d.BaseType];
	}

	/// <summary>
	/// A negative HeadID or TailID leaves that part out. A missing head or tail name is null, which
	/// string concatenation treats as empty. Returns "UnKnown" when nothing is loaded or the ID is
	/// not found.
	/// </summary>
	public string GetMonsterName(int ID, int HeadID, int TailID)
	{
		if(s_Data == null){	return "UnKnown";	}
		
		for(int ci=0; ci<s_Data.Length; ci++){
			if(s_Data[ci].ID == ID){
				string retName = string.Empty;
				if(0<=HeadID){
					retName += OpHeadNameTbl.GetName(HeadID);
				}
				retName += s_Data[ci].Name;
				if(0<=TailID){
					retName += OpTailNameTbl.GetName(TailID);
				}
				return retName;
			}
		}
		
		return "UnKnown";	
	}

	/// <summary>
	/// Unlike GetMonsterName, this wraps the tail name in double quotes and returns an empty string
	/// when nothing is loaded.
	/// </summary>
	public string GetMonsterNameFromIndex(int index, int HeadID, int TailID)
	{
		string retName = string.Empty;
		if(s_Data == null){	return retName;	}
		if(0<=HeadID){
			retName += OpHeadNameTbl.GetName(HeadID);
		}
		retName += s_Data[index].Name;
		if(0<=TailID){
			retName += '\"' + OpTailNameTbl.GetName(TailID) +'\"';
		}

		return retName;
	}
	
	
	/// <summary>
	/// Created on first use, which also loads the CSV.
	/// </summary>
	public static MonsterTbl Instance{
		get{
			if (s_instance == null) {
				s_instance = new MonsterTbl();
			}
			return s_instance;	
		}
	}

	/// <summary>
	/// Builds the singleton first so the CSV is loaded, then reports the monster count, which is 0
	/// before SetMonsterData.
	/// </summary>
	public static int Count {
		get{		
			// Singleton
			if (s_instance == null) {
				s_instance = new MonsterTbl();
			}
			
			if(s_Data == null){	return 0;	}
			return s_Data.Length;
		}
	}

}
