/*
 * Wraps FusionSelectContainers for picking feed monsters and snapshots the check flags around each
 * input, so the owner can compare or undo a change. With an empty feed list no container is
 * created, and each query returns zero, an empty array or false. InputCheck saves the flags before
 * passing input on, and ResetLastCheckMonster writes them back.
 */
using UnityEngine;

public class SelectFeedMonster : MonoBehaviour
{
	static GameObject s_ItemIconPrefab;
	public GameObject ItemIconPrefab;
	public GameObject MaterialItemPrefab;
	public GameObject CraftAddCheckWindowPrefab;
	public GameObject InformationWindowPrefab;
	public MonsterThumnailManager MonsterThumnailManagerPrefab;
	
	Camera m_GUICamera;
	MonsterThumnailManager m_MonsterThumnailManager;
	FusionSelectContainers m_SelectContainer;
	eMode m_Mode;
	public enum eMode
	{
		Select,
		AddCheck,
	}
	
	void Awake()
	{
	}
	
	void OnDestroy()
	{
	}
	
	/// <summary>
	/// FeedMonsterList must not be null. The base monster's BaseType is passed so the SameType
	/// filter matches it, and the method ends in Select mode with AllMonster even when the list is
	/// empty.
	/// </summary>
	public void Create( MonsterInfo BaseMonster, MonsterInfo[] FeedMonsterList, FusionDataManager Manager, Camera GUICamera,
		GameObject ScrollBar = null )
	{
		m_GUICamera = GUICamera;
		
		if( FeedMonsterList.Length < 1 )
		{
			CommonFunc.SetActive( ScrollBar, false ); // 所持モンスターが0体
		}
		else
		{
			m_MonsterThumnailManager = Instantiate( MonsterThumnailManagerPrefab ) as MonsterThumnailManager;
			m_MonsterThumnailManager.gameObject.transform.parent = this.transform;
			
			var monsterData = MonsterTbl.Instance.GetData( BaseMonster.type );
			
			m_SelectContainer = this.gameObject.AddComponent<FusionSelectContainers>();
			
			m_SelectContainer.Create(
				Manager, 
				monsterData.BaseType,
				FeedMonsterList, 
				m_GUICamera, 
				MaterialItemPrefab, 
				ScrollBar,
				m_MonsterThumnailManager
				);
		}
		
		ChangeMode( eMode.Select, FusionMonsterGousei.eCategory.AllMonster );
	}
	
	public eMode GetMode()
	{
		return m_Mode;
	}

	public void ChangeMode( eMode Mode, FusionMonsterGousei.eCategory Category )
	{
		m_Mode = Mode;
		if( m_SelectContainer != null ) // 所持モンスターが1体以上
		{
			if( m_Mode == eMode.Select ) m_SelectContainer.ChangeMode( FusionSelectContainers.eMode.SelectMaterial, Category );
			else						 m_SelectContainer.ChangeMode( FusionSelectContainers.eMode.CheckMaterial, Category );
		}
	}
	
	public void ChangeCategory( FusionMonsterGousei.eCategory Category )
	{
		if( m_SelectContainer != null ) // 所持モンスターが1体以上
		{
			m_SelectContainer.ChangeCategory( Category, true );
		}
	}
	
	public int GetCheckMonsterNum()
	{
		if( m_SelectContainer == null ) return 0; // 所持モンスターが0体
		return m_SelectContainer.GetCheckMonsterNum();
	}
	
	public MonsterInfo[] GetCheckMonsterList()
	{
		if( m_SelectContainer == null ) return new MonsterInfo[0]; // 所持モンスターが0体
		return m_SelectContainer.GetCheckMonsterList();
	}

	void Update()
	{
	}
	
	// チェックが変更されたらtrue
	public bool InputCheck()
	{
		if( m_SelectContainer != null ) // 所持モンスターが1体以上
		{
			// Saves every entry's Check flag and the checked count before the container handles
			// this frame's input.
			m_LastCheckStatus = new bool[m_SelectContainer.ItemList.Length];
			m_LastCheckCount = 0;
			m_LastCheckCountAfter = 0;
			
			for( int i = 0; i < m_LastCheckStatus.Length; i++ )
			{
				m_LastCheckStatus[i] = m_SelectContainer.ItemList[i].Check;
				if( m_LastCheckStatus[i] ) m_LastCheckCount++;
			}
			
			// Only a CheckMaterial result counts the checks again and returns true, so
			// m_LastCheckCountAfter stays 0 on other frames. Example: 3 checked before and one
			// more checked gives counts 3 and 4.
			FusionSelectContainers.eButton ret = m_SelectContainer.InputCheck();
			switch ( ret )
			{
			case FusionSelectContainers.eButton.CheckMaterial:
				for( int i = 0; i < m_LastCheckStatus.Length; i++ )
				{
					if( m_SelectContainer.ItemList[i].Check ) m_LastCheckCountAfter++;
				}
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Results of the most recent InputCheck that had a container.
	/// </summary>
	int m_LastCheckCount;
	int m_LastCheckCountAfter;
	
	bool[] m_LastCheckStatus;
	
	public int GetLastCheckCount()
	{
		return m_LastCheckCount;
	}
	
	public int GetLastCheckCountAfter()
	{
		return m_LastCheckCountAfter;
	}
	
	/// <summary>
	/// Restores the flags saved by the last InputCheck and redraws the rows. It needs an earlier
	/// InputCheck with a container, because m_LastCheckStatus stays null until then.
	/// </summary>
	public void ResetLastCheckMonster()
	{
		for( int i = 0; i < m_LastCheckStatus.Length; i++ )
		{
			m_SelectContainer.ItemList[i].Check = m_LastCheckStatus[i];
		}
		m_SelectContainer.UpdatContainers();
	}
}
