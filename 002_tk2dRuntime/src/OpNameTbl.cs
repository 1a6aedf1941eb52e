/*
 * Two static tables hold the same OpNameData records, one for head names and one for tail names.
 * Each is set with SetData and searched linearly by ID. Both offer the same lookups: record, name
 * and position by ID, record by position, and count. Missing data gives null or -1. MonsterTbl
 * joins the head and tail names around a monster name.
 */
using System;
using UnityEngine;

public class OpNameData
{
	public int ID;
	public string Name;
	public int Rarity;
	public int BaseDirectHP;
	public int BaseDirectAtk;
	public int BaseDirectGrd;
	public int BaseDirectSpd;
	public int BaseDirectCri;
	public double BaseHP;
	public double BaseAtk;
	public double BaseGrd;
	public double BaseSpd;
	public double BaseCri;
	public int LvDirectHP;
	public int LvDirectAtk;
	public int LvDirectGrd;
	public int LvDirectSpd;
	public int LvDirectCri;
	public int LvDist;
	public int LvRnd;
	public int AdvSkillID;
	public int AdvSkillLV;
	public int BtlSkillID;
	public int BtlSkillLV;
}

public class OpHeadNameTbl
{
	static OpNameData[]	s_Data;
	public static void	SetData(OpNameData[] Data)
	{
		s_Data = Data;
	}
	
	public static OpNameData GetData(int ID)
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
	/// Returns null both when nothing is loaded and when no record has this ID.
	/// </summary>
	public static string GetName(int ID)
	{
		if(s_Data == null){	return null;	}

		for(int ci=0; ci<s_Data.Length; ci++){
			if(s_Data[ci].ID == ID){
				return s_Data[ci].Name;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the position used by GetDataFormIndex, or -1 when nothing is loaded or no record
	/// matches.
	/// </summary>
	public static int GetIndex(int ID)
	{
		if(s_Data == null){	return -1;	}
		
		for(int ci=0; ci<s_Data.Length; ci++){
			if(s_Data[ci].ID == ID){
				return ci;
			}
		}
		return -1;
	}

	/// <summary>
	/// Index is a position from GetIndex, in the range 0 to Count-1.
	/// </summary>
	public static OpNameData GetDataFormIndex(int Index)
	{
		return s_Data[Index];
	}
	
	public static int Count{
		get{
			if(s_Data == null){	return 0;	}
			return s_Data.Length;
		}
	}
}

public class OpTailNameTbl
{
	static OpNameData[]	s_Data;
	public static void	SetData(OpNameData[] Data)
	{
		s_Data = Data;
	}
	
	public static OpNameData GetData(int ID)
	{
		if(s_Data == null){	return null;	}

		for(int ci=0; ci<s_Data.Length; ci++){
			if(s_Data[ci].ID == ID){
				return s_Data[ci];
			}
		}
		return null;
	}

	public static int GetIndex(int ID)
	{
		if(s_Data == null){	return -1;	}
		
		for(int ci=0; ci<s_Data.Length; ci++){
			if(s_Data[ci].ID == ID){
				return ci;
			}
		}
		return -1;
	}

	public static OpNameData GetDataFormIndex(int Index)
	{
		return s_Data[Index];
	}
	
	/// <summary>
	/// Returns 0 before SetData.
	/// </summary>
	public static int Count{
		get{
			if(s_Data == null){	return 0;	}
			return s_Data.Length;
		}
	}
	

	public static string GetName(int ID)
	{
		if(s_Data == null){	return null;	}

		for(int ci=0; ci<s_Data.Length; ci++){
			if(s_Data[ci].ID == ID){
				return s_Data[ci].Name;
			}
		}
		return null;
	}

	
}
