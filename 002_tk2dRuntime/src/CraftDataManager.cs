/*
 * Runs a per-frame state machine for crafting-related web requests. Public Start and Request
 * methods refuse while the mode is anything but Ready. Otherwise they store their arguments and
 * switch the mode, and Request methods also send their call at once. Update then advances the
 * matching Exec method one step per frame, but only after none of the four request components
 * reports work in flight. Each Exec issues at most one request per step, copies results back from
 * AppWebCraft once the previous request has finished, and returns to Ready. Awake must run before
 * any Start call, because it creates the seven craft slots and the helper components.
 */
using UnityEngine;

public class CraftDataManager : CraftDataManagerProperties
{
	/// <summary>
	/// NotInit makes isExec true, so every Start and Request call returns false until Awake has
	/// created the components.
	/// </summary>
	public CraftDataManager()
	{
		m_Mode = eMode.NotInit;
	}
	
	//------------------------------------------
	private void Awake()
	{
		// One slot per equip area; the download step stores each CraftEquip at index EquipArea, so
		// areas must lie between 0 and 6.
		m_CraftEquipData = new CraftEquip[7];
		for( int i = 0; i < 7; i++ )
		{
			m_CraftEquipData[i] = new CraftEquip();
		}
		// Two separate ItemList components: one is filled from the item IDs in the craft slots,
		// the other from the craftable item ID list.
		m_CraftEquipItemList = this.gameObject.AddComponent<ItemList>();
		m_CraftItemList = this.gameObject.AddComponent<ItemList>();
		m_UserItemList = this.gameObject.AddComponent<UserItemList>();
		m_AppWebCraft = this.gameObject.AddComponent<AppWebCraft>();
		m_AppWebGameStatus = this.gameObject.AddComponent<AppWebGameStatus>();
		m_AppWebOwnMonster = this.gameObject.AddComponent<AppWebUserOwnMonster>();

		m_Mode = eMode.Ready;
	}

	//------------------------------------------
	private void Update()
	{
		// Holding back here makes each step run only after the request issued by the previous step
		// has finished, so the next step can read its results.
		if( isExecRequest )
			return;

		switch( m_Mode )
		{
		case eMode.DL_CraftEquip:		DL_CraftEquipExec();		break;
		case eMode.DL_UserItem:			DL_UserItemExec();			break;
		case eMode.EntryEquipItem:		EntryEquipItemExec();		break;
		case eMode.EquipAddMaterialArray:	EquipAddMaterialArrayExec();		break;

		// These modes sent their request in the public method; reaching this line means the
		// request has finished, so the manager becomes free again.
		case eMode.RequestLock:
		case eMode.RequestMonsterLock:
		case eMode.RequestCraftCancel :
		case eMode.RequestForceComplete :
			ChangeMode(eMode.Ready);
			break;
			
		}
	}

	//------------------------------------------
	private void ChangeMode( eMode Mode )
	{
		// Resetting the step makes every mode start at case 0 of its Exec method.
		m_Mode = Mode;
		m_Step = 0;
	}

	//------------------------------------------
	public bool StartCraftEquipDL()
	{
		if( isExec )
			return false;

		CircleIndicator.SetEnable(true);
		ChangeMode(eMode.DL_CraftEquip);
		return true;
	}

	//------------------------------------------
	public bool StartUserItemDL()
	{
		if( isExec )
			return false;

		ChangeMode(eMode.DL_UserItem);
		return true;
	}

	//------------------------------------------
	public bool StartEntryEquipItem( int EquipID )
	{
		if( isExec )
			return false;

		// Kept until step 0 of EntryEquipItemExec sends it.
		m_EntryItemEquipID = EquipID;
		ChangeMode(eMode.EntryEquipItem);
		return true;
	}

	//------------------------------------------
	public bool StartEquipAddMaterialArray( AddMaterialData[] UserItemID )
	{
		if( isExec )
			return false;
		// The array reference is stored and sent later together with m_EquipArea, which the caller
		// sets through equipArea beforehand.
		m_EquipAddMatUserItemIDList = UserItemID;
		ChangeMode(eMode.EquipAddMaterialArray);
		return true;
	}

	//------------------------------------------
	public bool RequestLock( int ID, bool Lock )
	{
		if( isExec )
		{
			return false;
		}

		// The lock request starts immediately; its busy flag reaches Update through isExecRequest.
		m_UserItemList.RequestItemLock( ID, Lock );
	
		ChangeMode(eMode.RequestLock);
		return true;
	}
	//------------------------------------------
	public bool RequestCraftCancel( )
	{
		if( isExec )
			return false;
		
		// The cancel targets whichever area equipArea was last set to.
		m_AppWebCraft.RequestCraftCancel( m_EquipArea );
		
		ChangeMode(eMode.RequestCraftCancel);
		return true;
	}
	//------------------------------------------
	public bool RequestMonsterLock( int OwnID, bool isLock )
	{
		if( isExec )
			return false;
		
		m_AppWebOwnMonster.RequestMonsterLock( OwnID, isLock );
		
		ChangeMode(eMode.RequestMonsterLock);
		return true;
	}

	//------------------------------------------
	public bool RequestForceComplete()
	{
		if( isExec )
			return false;

		m_AppWebCraft.RequestForceComplete();

		ChangeMode(eMode.RequestForceComplete);
		return true;
	}

	//------------------------------------------
	private void DL_CraftEquipExec()
	{
		switch( m_Step )
		{
		case 0:
			CircleIndicator.SetEnable(true);
			m_AppWebCraft.GetCraftInfo();
			m_Step++;
			break;
			
		case 1:
			// Step 1 runs only after GetCraftInfo has finished. All seven slots are replaced with
			// new objects first, so areas missing from the response do not keep data from an
			// earlier download.
			m_CraftDoneList = m_AppWebCraft.craftDoneList;
			for( int i = 0; i < 7; i++ )
			{
				m_CraftEquipData[i] = new CraftEquip();
			}
			if( m_AppWebCraft.craftItemIDList != null )
			{
				m_CraftItemList.SetList( m_AppWebCraft.craftItemIDList );
			}
			// With no slot data the download ends here, and the craft equip item list keeps its
			// previous contents.
			if( m_AppWebCraft.craftEquip == null )
			{
				CircleIndicator.SetEnable(false);
				ChangeMode(eMode.Ready);
				return;
			}
			for( int i = 0; i < m_AppWebCraft.craftEquip.Length; i++ )
			{
				m_CraftEquipData[m_AppWebCraft.craftEquip[i].EquipArea] = m_AppWebCraft.craftEquip[i];
			}
			// Example: a response with entries for areas 2 and 5 produces a two-element ID list in
			// response order. Slots 2 and 5 hold those entries and the other five hold new
			// CraftEquip objects.
			int[] EquipItemIDList = new int[ m_AppWebCraft.craftEquip.Length ];
			for( int i = 0; i < m_AppWebCraft.craftEquip.Length; i++ )
			{
				EquipItemIDList[i] = m_AppWebCraft.craftEquip[i].ItemID;
			}
			m_CraftEquipItemList.SetList( EquipItemIDList );
			m_Step++;
			break;
		// Step 2 runs on a later frame and only turns off the indicator started at step 0.
		default:
			CircleIndicator.SetEnable(false);
			ChangeMode(eMode.Ready);
			break;
		}
	}

	//------------------------------------------
	private void EntryEquipItemExec()
	{
		switch( m_Step )
		{
		case 0:
			m_AppWebCraft.GetCraftStart( m_EntryItemEquipID );
			m_Step++;
			break;
		case 1:
			// The game status refresh waits until the craft start request has finished.
			m_AppWebGameStatus.RequestGameStatus( UserStatus.systemInfo.UserID );
			m_Step++;
			break;
		default:
			m_LastEntryEqip = m_AppWebCraft.craftStart;
			// Ready must be set before StartCraftEquipDL, because StartCraftEquipDL refuses while
			// isExec is true.
			ChangeMode(eMode.Ready);
			StartCraftEquipDL();
			break;
		}
	}

	//------------------------------------------
	private void EquipAddMaterialArrayExec()
	{
		switch( m_Step )
		{
		case 0:
			m_AppWebCraft.GetCraftAddMaterialArray
				( m_EquipArea, m_EquipAddMatUserItemIDList );
			m_Step++;
			break;
		default:
			// Copied only after the add-material request has finished.
			m_AddMaterialResult = m_AppWebCraft.addMaterilaResult;
			ChangeMode(eMode.Ready);
			break;
		}
	}

	//------------------------------------------
	private void DL_UserItemExec()
	{
		switch( m_Step )
		{
		case 0:
			// Three requests run in sequence, each sent only after the one before it has finished.
			m_UserItemList.StartDownload();
			m_Step++;
			break;
		
		case 1:
			m_AppWebGameStatus.RequestGameStatus( UserStatus.systemInfo.UserID );
			m_Step++;
			break;
			
		case 2:
			m_AppWebOwnMonster.RequestMonsterList(true);
			m_Step++;
			break;

		default:
			ChangeMode(eMode.Ready);
			break;      
		}
	}

	//------------------------------------------
	public bool IsNowCraft( int Area )
	{
		// Area is not range-checked; it must be between 0 and 6.
		return 0 < m_CraftEquipData[Area].ItemID;
	}

	//------------------------------------------
	public int IsNowCraft()
	{
		// Returns the ItemID of the lowest-numbered area with a positive ItemID, or -1 when no
		// slot holds one.
		for( int i = 0; i < 7; i++ )
		{
			if( 0 < m_CraftEquipData[i].ItemID )
			{
				return m_CraftEquipData[i].ItemID;
			}
		}
		return -1;
	}
	public CraftEquip GetNowCraftData()
	{
		for( int i = 0; i < 7; i++ )
		{
			if( 0 < m_CraftEquipData[i].ItemID )
				return m_CraftEquipData[i];
		}
		// Null when no slot has a positive ItemID.
		return null;
	}

	//------------------------------------------
	public void ResetCraftItemList()
	{
		// Unlike download step 1, this passes craftItemIDList on even when it is null.
		m_CraftItemList.SetList( m_AppWebCraft.craftItemIDList );
	}
	//------------------------------------------
	public bool CheckCraftDone( int ItemID )
	{
		// Null until a craft download has completed step 1.
		if( m_CraftDoneList == null )
		{
			return false;
		}

		for( int i = 0; i < m_CraftDoneList.Length; i++ )
		{
			if( m_CraftDoneList[ i ] == ItemID )
			{
				return true;
			}
		}
		
		return false;
	}

	public string GetDwarfMessage()
	{
		return m_AppWebCraft.DwarfMessage;
	}
}
