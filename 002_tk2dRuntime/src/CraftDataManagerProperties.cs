/*
 * Holds the state and helper components used by CraftDataManager and exposes them mostly
 * read-only. Callers may set equipArea and craftType. The mode enum doubles as the busy flag, and
 * several properties read AppWebCraft's latest results directly, so their values change whenever a
 * request finishes.
 */
using UnityEngine;

public class CraftDataManagerProperties : MonoBehaviour
{   
	public enum eCraftType
	{
		Normal,
		Intro_1,
		Intro_2,
	}
	/// <summary>
	/// NotInit counts as busy because isExec only checks for Ready.
	/// </summary>
	protected enum eMode
	{
		NotInit = 0,
		Ready,
		DL_CraftEquip,
		DL_UserItem,
		EntryEquipItem,
		RequestLock,
		RequestMonsterLock,
		RequestCraftCancel,
		EquipAddMaterialArray,
		RequestForceComplete,
	}
	
	protected eMode m_Mode;
	protected int m_Step;

	protected CraftEquip[]	m_CraftEquipData;
	protected ItemList		m_CraftEquipItemList;
	protected ItemList		m_CraftItemList;
	protected UserItemList	m_UserItemList;
	protected AppWebCraft	m_AppWebCraft;
	protected AppWebGameStatus m_AppWebGameStatus;
	protected AppWebUserOwnMonster	m_AppWebOwnMonster;

	/// <summary>
	/// Set by callers and read by the cancel and add-material requests, so it must name the target
	/// area before those are started.
	/// </summary>
	protected int m_EquipArea;

	protected int m_EntryItemEquipID;
	protected int m_EquipAddMatItemID;
	protected int m_LastEntryEqip;
	protected int m_LastCraft;

	protected AddMaterialData[] m_EquipAddMatUserItemIDList;
	protected AddMaterialResult[] m_AddMaterialResult;
	protected int[] m_CraftDoneList;
	protected eCraftType	m_CraftType;

	public bool		isExec{ get{ return (m_Mode != eMode.Ready); } }
	/// <summary>
	/// True while any of the four helper components is busy. It dereferences all four, so it is
	/// only valid after Awake has added them.
	/// </summary>
	protected bool	isExecRequest
	{
		get
		{
			if( m_AppWebGameStatus.IsExecRequest() )
				return true;
			if( m_AppWebOwnMonster.isExecRequest )
				return true;
			if( m_AppWebCraft.isExecRequest )
				return true;
			if( m_UserItemList.isExec )
				return true;

			return false;
		}
	}
	public int		lastEntryEqip{ get{ return m_LastEntryEqip; } }
	public int		lastCraft{ get{ return m_LastCraft; } }
	public ItemList	craftEquipItemList{ get{ return m_CraftEquipItemList; } }
	public ItemList	craftItemList{ get{ return m_CraftItemList; } }
	/// <summary>
	/// Returns the data list held by the UserItemList component, not the component itself.
	/// </summary>
	public ItemList userItemList{ get{ return m_UserItemList.data; } }
	public CraftEquip[]	craftEquip { get{ return m_CraftEquipData; } }
	public int		equipArea{ get{ return m_EquipArea; } set{ m_EquipArea = value; } }
	public AddMaterialResult[]	addMaterialResult { get{ return m_AddMaterialResult; } }
	public CraftTimeData		craftTimeData{ get{return m_AppWebCraft.craftTimeData; } }
	public int		forceComplete { get{ return m_AppWebCraft.forceComplete; } }

	public CraftInfo		craftInfo { get{ return m_AppWebCraft.craftInfo; } }

	public eCraftType		craftType
	{
		get{ return m_CraftType; }
		set{ m_CraftType = value; }
	}
	public bool		isNormal{ get{ return m_CraftType == eCraftType.Normal; } }
	/// <summary>
	/// Both Intro_1 and Intro_2 count as intro; isNormal and isIntro are always opposite.
	/// </summary>
	public bool		isIntro{ get{ return m_CraftType != eCraftType.Normal; } }
}
