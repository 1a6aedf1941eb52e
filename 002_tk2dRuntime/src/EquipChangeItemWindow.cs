/*
 * Shows a scrollable list of the items that can be equipped in the selected slot, together with
 * the item now in that slot and four sort tabs. Create builds the sorted index array, the
 * current-equip window, a pool of six list windows and the buttons, in that order. Update recycles
 * the pooled windows as the flick offset changes and positions them each frame. InputCheck is
 * polled by the owner and reports whether an item was equipped or the current one removed, after
 * applying the change through the shared equip manager.
 */
using UnityEngine;

public class EquipChangeItemWindow : MonoBehaviour
{
	// Prefab.
	public GameObject			BasePrefab;
	public GameObject			EquipBaseWindowPrefab;

	// GameObject.
	private GameObject			m_Base;
	private EquipBaseWindow		m_NowEqip;
	/// <summary>
	/// Pool of row windows; slot i shows data index m_Ofs + i, and slots stay null when fewer items
	/// exist.
	/// </summary>
	private EquipBaseWindow[]	m_Select = null;

	// var.
	private int					m_Ofs = 0;
	private static int			s_BaseWindowNum = 6;

	// Component.
	private CommonFlick			m_Flick;
	private CommonUIScrollBar	m_ScrollBar;
	private CommonUIButton[]	m_Button = null;

	// Sort.
	private int[]	m_ItemListIndex	= null;
	private int		m_SortType		= 0;
	private enum eButton
	{
		// Sort.
		TopIsNew,
		TopIsABC,
		TopIsAtk,
		TopIsGrd,

		// Max.
		Max,
	}

	// Callback.
	public enum eInput
	{
		None,
		Equip,
		Remove,
	}

	/// <summary>
	/// Labels are indexed by eButton, so their order must match TopIsNew, TopIsABC, TopIsAtk,
	/// TopIsGrd.
	/// </summary>
	private string[]	LabelName		= new string[] { AllText.GetString( AllText.EquipSortNew ),
														 AllText.GetString( AllText.EquipSortABC ),
														 AllText.GetString( AllText.EquipSortAtk ),
														 AllText.GetString( AllText.EquipSortGrd ), };

	public void Create()
	{
		// Component.
		m_Flick			= gameObject.AddComponent<CommonFlick>();
		// Matches the 0.36 row pitch used when placing windows, so one flick offset step equals
		// one row.
		m_Flick.posToOfsY = 0.36f;

		// Create.
		m_Base			= Instantiate( BasePrefab ) as GameObject;
		m_Base.transform.parent = transform;

		// ScrollBar.
		m_ScrollBar		= CommonFunc.SearchChild( m_Base, "scroll_barB " ).AddComponent<CommonUIScrollBar>();

		// Index.
		SortIndexData( eButton.TopIsNew );

		// Create.
		CreateNowEquip();
		CreateItemSelect();
		CreateButton();

		// Noneイベントで使いまわすため追加.
		if( BMApplication.GetLoadedLevenName() == "EventBattleParty" )
		{
			CommonFunc.SearchChildAndActive( m_Base, "IconItem ", false );
			CommonFunc.SearchChildAndActive( m_Base, "Text_AllItem ", false );
			CommonFunc.SearchChildAndActive( m_Base, "Base_Item ", false );
		}
		else
		{
			Tk2dUtil.SetText( m_Base, "Text_AllItem", HomeMenu.Info.item_num.ToString() );
		}
	}

	// 装備している武器.
	private void CreateNowEquip()
	{
		EquipChangeManager	d = EquipChangeMain.equipChangeManager;

		// 装備品決定.
		ItemData			itemData = ItemTbl.GetData( d.equipData[d.selectEquipArea].ItemID );

		// シーンに配置.
		Vector3				pos = EquipBaseWindowPrefab.transform.position;
		pos.y = 0.6f;
		pos.z = 1.354f;
		var					eqipObj = Instantiate( EquipBaseWindowPrefab, pos, Quaternion.identity ) as GameObject;
		eqipObj.transform.parent	= transform;

		m_NowEqip	= eqipObj.AddComponent<EquipBaseWindow>();
		m_NowEqip.SetGUICamera( EquipChangeMain.guiCamera );
		m_NowEqip.SetData( itemData, null );
		m_NowEqip.ChangeEquip( false, true, false );
	}

	// 装備アイテム選択.
	private void CreateItemSelect()
	{
		// Rebuilding restarts the list at the top; any windows from an earlier sort are destroyed
		// first.
		m_Ofs = 0;
		if( m_Select != null )
		{
			for( int i = 0; i < m_Select.Length; i++ )
			{
				if( m_Select[i] != null )
					Destroy( m_Select[i].gameObject );
			}
			m_Select = null;
		}

		// ウィンドウ数だけ作成.
		m_Select	= new EquipBaseWindow[s_BaseWindowNum];

		EquipChangeManager	d = EquipChangeMain.equipChangeManager;
		UserItemList		u = d.userItemList;

		// 現在のモンスターに装備できる武器.
		int[]				flagParamArray = u.data.GetEquipBaseIndexArray( d.selectEquipArea, true );
		if( flagParamArray == null )
		{
			// なかった.
			m_Flick.max		= Vector2.zero;
			m_Flick.listOfsYMax = 0;
			m_ScrollBar.Create( 0.0f, 0.0f, 0.0f );
			return;
		}

		// 存在しないテキストを隠す.
		GameObject			guideObj = CommonFunc.SearchChild( m_Base, "Base_Guide" );
		CommonFunc.SetActiveRecursively( guideObj, false );

		// 表示行分作成.
		for( int i = 0; i < s_BaseWindowNum; i++ )
		{
			if( !( i < flagParamArray.Length ) )
				break;

			CreateWindow( i, i );
		}

		// Max.
		m_Flick.max		= new Vector2( 0.0f, CommonFunc.ReturnBig( 0, flagParamArray.Length - 3 ) * 0.36f );
		m_Flick.listOfsYMax	=  (int)CommonFunc.ReturnBig( 0, flagParamArray.Length - s_BaseWindowNum );

		m_ScrollBar.Create( 0.00932949f, -0.009329678f, m_Flick.max.y );
	}

	public EquipChangeItemWindow.eInput InputCheck()
	{
		// Flick.
		m_Flick.InputCheck();
		m_ScrollBar.CalcBarPos( m_Flick.pos.y );

		// Sort.
		for( int m = (int)eButton.TopIsNew; m < (int)eButton.Max; m++ )
		{
			if( m_Button[m] == null )
				continue;

			if( m_Button[m].HitCheck( true ) == false )
				continue;
			{
				// Yes.
				SortIndexData( (eButton)m );
				CreateItemSelect();
				CreateButton();

				// Flickのポジションをリセット.
				m_Flick.pos = new Vector2( 0.0f, 0.0f );
				return EquipChangeItemWindow.eInput.None;
			}
		}

		// Select.
		for( int i = 0; i < m_Select.Length; i++ )
		{
			if( m_Select[i] == null )
				continue;

			if( m_Select[i].InputCheck() != EquipBaseWindow.eButton.Equip )
				continue;

			// 装備更新.
			EquipChangeMain.equipChangeManager.SetEquipData( EquipChangeMain.equipChangeManager.selectEquipArea, m_Select[i].itemData.Base.ItemID, m_Select[i].itemData.UserData.id );
			return EquipChangeItemWindow.eInput.Equip;
		}

		// Release.
		if( m_NowEqip != null )
		{
			// 委譲.
			EquipBaseWindow.eButton	nowButton = m_NowEqip.InputCheck();
			if( nowButton == EquipBaseWindow.eButton.Remove )
				return EquipChangeItemWindow.eInput.Remove;
		}
		return EquipChangeItemWindow.eInput.None;
	}

	// データをソート.
	private void SortIndexData( eButton Type )
	{
		// Stored so CreateButton can mark the active tab.
		m_SortType = (int)Type;
		UserItemList	userItemList = EquipChangeMain.equipChangeManager.userItemList;
		m_ItemListIndex = userItemList.data.GetEquipBaseIndexArray( EquipChangeMain.equipChangeManager.selectEquipArea, true );
		if( m_ItemListIndex == null )
			return;

		// Exchange sort over every pair l < r, swapping whenever SwapCheck says the head should
		// give way. Example for TopIsNew with ids [3, 7]: 3 < 7 swaps to [7, 3], so larger ids
		// move to the front.
		for( int l = 0; l < m_ItemListIndex.Length; l++ )
		for( int r = l + 1; r < m_ItemListIndex.Length; r++ )
		{
			if( !SwapCheck( Type, l, r ) )
				continue;

			int		swap		= m_ItemListIndex[l];
			m_ItemListIndex[l]	= m_ItemListIndex[r];
			m_ItemListIndex[r]	= swap;
		}
	}

	// ソートする必要があるか.
	private bool SwapCheck( eButton Type, int Head, int Tail )
	{
		UserItemList	userItemList = EquipChangeMain.equipChangeManager.userItemList;
		var				itemDataH	 = userItemList.data.GetItemData( m_ItemListIndex[Head] );
		var				itemDataT	 = userItemList.data.GetItemData( m_ItemListIndex[Tail] );

		// NowCraftフラグのアイテムは必ず入れ替える.
		if( itemDataH.UserData.CheckFlag( UserItemData.eFlag.NowCraft ) == true )
			return true;

		switch( (int)Type )
		{
			case (int)eButton.TopIsNew:
				return ( itemDataH.UserData.id < itemDataT.UserData.id );
			case (int)eButton.TopIsAtk:
				return ( itemDataH.Equip.Base.Attack < itemDataT.Equip.Base.Attack );
			case (int)eButton.TopIsGrd:
				return ( itemDataH.Equip.Base.Guard < itemDataT.Equip.Base.Guard );
			case (int)eButton.TopIsABC:
				// Name compare swaps when the head sorts after the tail, so names end in ascending
				// order, unlike the descending numeric keys.
				return ( itemDataH.Base.Name.CompareTo( itemDataT.Base.Name ) > 0 );
			default:
				return false;
		}
	}

	private void CreateButton()
	{
		// Btn_Sort01~04.
		m_Button	= new CommonUIButton[(int)eButton.Max];		// 4.
		for( int i = (int)eButton.TopIsNew; i <= (int)eButton.TopIsGrd; i++ )
		{
			// Objects are named Btn_Sort01 to Btn_Sort04, one above the eButton value.
			GameObject	buttonObj	= CommonFunc.SearchChild( m_Base, "Btn_Sort0" + (i + 1) );
			GameObject	pushObj		= CommonFunc.SearchChild( buttonObj, "Btn_Push" );
			Tk2dUtil.SetText( buttonObj, "Text_Btn", LabelName[i] );

			// 選択されてる.
			if( m_SortType == i )
			{
				m_Button[i] = null;
				CommonFunc.SetActive( pushObj, true );
				continue;
			}

			// アイコンを使う.
			m_Button[i] = new CommonUIButton();

			m_Button[i].Create( EquipChangeMain.guiCamera, pushObj, null, buttonObj );
			m_Button[i].PushSE = eCommonSE.Tab;
			// During the intro every tab is disabled so the tutorial flow cannot be re-sorted.
			if( EquipChangeMain.equipChangeManager.isIntro )
				m_Button[i].Disable();

		}
	}

	private bool CreateWindow( int WindowNo, int DataNo )
	{
		// Data.
		EquipChangeManager	d = EquipChangeMain.equipChangeManager;
		UserItemList		u = d.userItemList;

		// ソート済みのインデックス.
		int[] indexArray = m_ItemListIndex;

		// シーンに配置.
		Vector3 pos = EquipBaseWindowPrefab.transform.position;
		// Rows are 0.36 apart downward; slot 2 starts at 0.06411982 - 0.72 = -0.65588018. Update
		// overwrites this each frame.
		pos.y = 0.06411982f - 0.36f * WindowNo;
		pos.z = 2.658737f;
		var	itemData = u.data.GetItemData( indexArray[DataNo] );

		// 使っているかどうか.
		MonsterData monsterData	= MonsterTbl.Instance.GetData( d.selectMonsterInfo.type );
		// Marks the row whose user item is the one already equipped in the selected slot.
		bool		isUsing			= ( d.equipData[d.selectEquipArea].UserItemID == itemData.UserData.id );

		// NowCraftフラグと装備できるかどうか.
		bool		isNowCraft		= itemData.UserData.CheckFlag( UserItemData.eFlag.NowCraft );
		bool		isCanEquip		= itemData.Equip.CanEquip( monsterData.BaseType );

		var			eqipObj			= Instantiate( EquipBaseWindowPrefab, pos, Quaternion.identity ) as GameObject;
		eqipObj.transform.parent	= transform;

		m_Select[WindowNo]			= eqipObj.AddComponent<EquipBaseWindow>();
		m_Select[WindowNo].SetData( itemData, null );
		m_Select[WindowNo].SetGUICamera( EquipChangeMain.guiCamera );
		m_Select[WindowNo].ChangeEquip( isNowCraft, isUsing, !isCanEquip );

		// チュートリアルの矢印.
		if( EquipChangeMain.equipChangeManager.isIntro == true && DataNo == 0 )
		{
			if( TutorialArrow.isEnable == false )
				TutorialArrow.OldOn( eqipObj, null, 0.0f );
		}

		return true;
	}

	private void Update()
	{
		// Sort.
		for( int m = (int)eButton.TopIsNew; m < (int)eButton.Max; m++ )
		{
			if( m_Button[m] == null )
				continue;
			m_Button[m].Exec( Time.deltaTime );
		}

		// ウィンドウをフリックさせたら配置変更.
		while( m_Flick.listOfsY < m_Ofs ) 
		{
			m_Ofs--;

			// 一番下にあるオブジェを削除.
			Destroy( m_Select[s_BaseWindowNum - 1].gameObject );

			for( int i = s_BaseWindowNum - 1; 0 < i; i-- )
			{
				m_Select[i] = m_Select[i - 1];
			}

			CreateWindow( 0, m_Ofs );
		}
		// Scrolling forward: drop the top window, shift up, and fill the last slot. Example: m_Ofs
		// becoming 1 loads data index 6 + 1 - 1 = 6.
		while( m_Flick.listOfsY > m_Ofs )
		{
			m_Ofs++;

			Destroy( m_Select[0].gameObject );
			for( int i = 1; i < s_BaseWindowNum; i++ )
			{
				m_Select[i - 1] = m_Select[i];
			}
			CreateWindow( s_BaseWindowNum - 1, s_BaseWindowNum + m_Ofs - 1 );
		}

		// 位置決定.
		for( int i = 0; i < s_BaseWindowNum; i++ )
		{
			if( m_Select[i] == null )
				continue;

			Vector3		pos = EquipBaseWindowPrefab.transform.position;
			pos.y = 0.06411982f;
			pos.z = 2.658737f;
			// Position follows data index plus the live flick offset, so rows move smoothly
			// between whole-row recycles.
			pos.y += ( i + m_Ofs ) * -0.36f + m_Flick.pos.y;
			m_Select[i].gameObject.transform.position = pos;
		}
	}
}
