/// <summary>
/// Joins guest entries from two different sources into one record, so later code can read a single
/// shape. Set(Normal) copies a guest's full monster details, including name parts and equipment. It
/// gives battle points, rank and ranking fixed values, and sets IsSelect to true. Set(Select)
/// copies battle points, rank and ranking. It fills the monster name parts and equipment with -1
/// placeholders, and sets IsSelect to false. Each call overwrites every public field, so the record
/// reflects only the last source given.
/// </summary>
public class EventBattleAddGuestData_Normal
{
	public int UserID; 
	public int MobageID; 
	public int MonsterID; 
	public int MonsterOPNameHead; 
	public int MonsterOPNameTail; 
	public int[] MonsterEquipArray; 
	public int MonsterLevel; 
	public string UserName; 
}

public class EventBattleAddGuestData_Select
{
	public int UserID; 
	public int MobageID; 
	public int MonsterID; 
	public int MonsterLevel; 
	public int BattlePoint; 
	public int BattlePointMax; 
	public string UserName; 
	public int UserRank; 
	public int Ranking; 
}

public class EventBattleAddGuestData
{
	public int UserID; 
	public int MobageID; 
	public int MonsterID; 
	public int MonsterOPNameHead; 
	public int MonsterOPNameTail; 
	public int[] MonsterEquipArray; 
	public int MonsterLevel; 
	public int BattlePoint; 
	public int BattlePointMax; 
	public string UserName; 
	public int UserRank; 
	public int Ranking; 

	/// <summary>
	/// Tells which Set overload filled this record: true after the Normal one, false after the
	/// Select one.
	/// </summary>
	private bool m_IsSelect;

	public bool IsSelect{get{return m_IsSelect;}
		  				set{m_IsSelect = value;}}

	public void Set(EventBattleAddGuestData_Normal data)
	{
		UserID = data.UserID;
		MobageID = data.MobageID;
		MonsterID = data.MonsterID;
		MonsterOPNameHead = data.MonsterOPNameHead;
		MonsterOPNameTail = data.MonsterOPNameTail;
		// Only the array reference is assigned, so this record and the source share one array.
		MonsterEquipArray = data.MonsterEquipArray;
		MonsterLevel = data.MonsterLevel;
		// The Normal source has no battle point or ranking fields, so these are filled with fixed
		// values: 5 of 5 points, rank 1 and ranking 1.
		BattlePoint = 5;
		BattlePointMax = 5;
		UserName = data.UserName;
		UserRank = 1;
		Ranking = 1;
		IsSelect = true;
	}

	public void Set(EventBattleAddGuestData_Select data)
	{
		UserID = data.UserID;
		MobageID = data.MobageID;
		MonsterID = data.MonsterID;
		MonsterOPNameHead = -1;
		MonsterOPNameTail = -1;
		// Seven slots, all -1, because the Select source carries no equipment.
		MonsterEquipArray = new int[]{-1, -1, -1, -1, -1, -1, -1};
		MonsterLevel = data.MonsterLevel;
		BattlePoint = data.BattlePoint;
		BattlePointMax = data.BattlePointMax;
		UserName = data.UserName;
		UserRank = data.UserRank;
		Ranking = data.Ranking;
		IsSelect = false;
	}
}
