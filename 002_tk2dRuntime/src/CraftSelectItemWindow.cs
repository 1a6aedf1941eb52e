/*
 * Builds and shows the list of craftable equipment for selection. CraftItemList turns the
 * manager's item list into a flat array of entries, each with a depth, filtered by equip area: a
 * root is an item whose DoneItem is null or lists only negative IDs, and it is followed
 * recursively by the items whose DoneItem names it. CraftSelectItemWindow owns the filter tabs and
 * nine row objects that it reuses as a CommonFlick scrolls. Update shifts rows when the flick's
 * row offset changes and builds the row at the new edge. InputCheck rebuilds the list on a filter
 * tap, and on a row tap records that entry's item ID and returns the row index.
 */
using UnityEngine;

/// <summary>
/// One list entry: an item ID and its depth in the recipe tree, 0 for a root.
/// </summary>
public class CraftItemListData {
	
	public	int		ItemID;
	public	int		Hierarchy;
	
	public CraftItemListData( int itemID, int hierarchy ){
		ItemID		= itemID;
		Hierarchy	= hierarchy;
	}

}

public class CraftItemList {
	
	/// <summary>
	/// Equip-area filter used by IsFilteredOut for every item scanned.
	/// </summary>
	private CraftSelectItemWindow.eFilterButton		m_Type;
	
	/// <summary>
	/// Entries written so far; AddItem's write position and the final size after Create trims.
	/// </summary>
	private int										m_Head;
	private CraftItemListData[]						m_Data;
	
	public CraftItemList(){
		
	}
		
	public void Create( CraftSelectItemWindow.eFilterButton Type ) {
		m_Type = Type;
		m_Head = 0;
		
		ItemList	itemList = NewCraftMain.manager.craftItemList;

		//リスト作成
		int num = 0;
		
		// First pass counts the items that pass the filter to size the array; the tree may write
		// more or fewer entries, which AddItem's growth and the final Resize absorb.
		for( int i = 0; i < itemList.GetListMax(); i++ ){
			
			if( IsFilteredOut( itemList.GetItemData( i ) ) ){
				continue;
			}
			
			num++;
		}
		
		m_Data = new CraftItemListData[num];
		
		for( int i = 0; i < itemList.GetListMax(); i++ ){

			//タイプ別ソート
			if( IsFilteredOut( itemList.GetItemData( i ) ) ){
				continue;
			}

			//材料が出来たアイテムを省く
			bool notCraft = false;
			
			// A null DoneItem makes the item a root.
			if( itemList.GetItemData( i ).Equip.DoneItem == null ){
				notCraft = true;
			}
			else {
				// notCraft stays true only if every entry's ID is negative; {-1, 2005} ends false
				// at 2005, and an empty array leaves it false, so that item is not a root.
				for( int h = 0; h < itemList.GetItemData( i ).Equip.DoneItem.Length; h++){
					if( itemList.GetItemData( i ).Equip.DoneItem[h].ItemID < 0 ){
						notCraft = true;
					}
					else {
						notCraft = false;
						break;
					}
				}
			}
			
			//なまえリストに保存
			if( notCraft == true ){
				// Each root is written with its subtree right after it, so the list reads parent,
				// then descendants.
				AddItem( itemList.GetItemData( i ), 0 );
			}
		}
		// Trims the array to the entries actually written.
		System.Array.Resize( ref m_Data, m_Head );
		
	}

	//-------------
	//武器だけ作れるように
	public void CreateIntroItemList( CraftSelectItemWindow.eFilterButton Type ) {
		m_Type = Type;
		m_Head = 0;
			
		ItemList itemList = NewCraftMain.manager.craftItemList;
				
		for( int i = 0; i < itemList.GetListMax(); i++ ){
			// The intro list holds one root entry, for the item whose base ID is 1012.
			if( itemList.GetItemData( i ).Base.ItemID == 1012 ){
				m_Data = new CraftItemListData[1];
				m_Data[0] = new CraftItemListData( itemList.GetItemData( i ).Base.ItemID, 0 );
			}
		}
	}



	/// <summary>
	/// The type filter: an item outside the chosen equip area is left out, and with the All filter
	/// the special areas Spl_0 and Spl_1 are.
	/// </summary>
	bool IsFilteredOut( ItemData Item ){
		if( m_Type != CraftSelectItemWindow.eFilterButton.All ){
			// The filter's enum value is compared directly with EquipArea, so Head to Body must
			// equal the area numbers.
			return (int)m_Type != Item.Equip.Base.EquipArea;
		}
		switch( Item.Equip.Base.EquipArea ){
		case (int)eEquipArea.Spl_0 :
		case (int)eEquipArea.Spl_1 :
			return true;
		}
		return false;
	}

	/// <summary>
	/// Recursive. Writes this item, then every filtered item whose DoneItem names it, one level
	/// deeper. An item reachable through several paths is written again, so the array grows when the
	/// size from the count is exceeded.
	/// </summary>
	public void AddItem( ItemData Item, int Hierarchy ){
		
		if( m_Head >= m_Data.Length ){
			System.Array.Resize( ref m_Data, m_Head + 1 );
		}
		m_Data[m_Head] = new CraftItemListData( Item.Base.ItemID, Hierarchy );
		m_Head++;

		ItemList	itemList = NewCraftMain.manager.craftItemList;

		// Children are found by scanning the whole list; an item is written once for each DoneItem
		// entry that names the parent.
		for( int i = 0; i < itemList.GetListMax(); i++ ){

			if( IsFilteredOut( itemList.GetItemData( i ) ) ){
				continue;
			}
				
			if( itemList.GetItemData( i ).Equip.DoneItem == null ){
				continue;
			}
	
			for( int j = 0; j < itemList.GetItemData( i ).Equip.DoneItem.Length; j++){
				if( itemList.GetItemData( i ).Equip.DoneItem[j].ItemID == Item.Base.ItemID ){
					AddItem( itemList.GetItemData( i ), Hierarchy + 1 );
				}

			}
			
		}
	}
	

	public int listMax{
		// After Create this equals the number of entries written.
		get { return m_Data.Length; }
	}
	
	public CraftItemListData[] listData{
		get { return m_Data; }
	}
}

public class CraftSelectItemWindow : MonoBehaviour {

	//------------
	public enum eFilterButton{
		Head = 0,
		Hand,
		Foot,
		Shoulder,
		Body,
		All,

		Max
	};


	//------------
	public GameObject		BasePrefab			= null;
	public GameObject		BottomPrefab		= null;
	
	public GameObject		ListParentPrefab	= null;
	public GameObject		ListChildPrefab		= null;
	
	private GameObject		m_Base;
	private GameObject		m_Bottom;
	/// <summary>
	/// Row objects for the visible window; slot i shows entry m_Ofs + i, and slots past the list
	/// end stay null.
	/// </summary>
	private GameObject[]	m_List				= null;
	
	private CraftItemList	m_ItemList			= null;
		
	private CommonFlick		m_Flick;
	private CommonUIScrollBar		m_ScrollBar;
	private CommonUIButton[] m_Button = null;
	private bool[]			m_ButtonDown = null;
	
	private CommonUIButton[]		m_FilterButton	= null;
		
	/// <summary>
	/// List index of the entry in slot 0.
	/// </summary>
	private int				m_Ofs;
	
	private int				m_SelectItemID;
	
	/// <summary>
	/// Number of row slots; scrolling reuses these instead of making one row per entry.
	/// </summary>
	private static int s_ListNum	= 9;
	private static float s_ListOfsY = 0.18f;
	private static float s_ListBasePosY = 0.413f;
	

	//------------
	public int selectItemID {
		get{ return m_SelectItemID; }
	}

	//--------
	public void Create() {
		m_Flick = gameObject.AddComponent<CommonFlick>();
		// The flick is given the row spacing.
		m_Flick.posToOfsY = s_ListOfsY;

		
		m_Base = Instantiate( BasePrefab ) as GameObject;
		m_Base.transform.parent = transform;

		//所持G表示
		Tk2dUtil.SetText( m_Base, "Text_Money", UserStatus.gameInfo.Gold.ToString() );
		Tk2dUtil.SetText( m_Base, "Text_01", AllText.GetString( AllText.ShopCraftSelectEquip ) );

		m_Bottom = Instantiate( BottomPrefab ) as GameObject;
		m_Bottom.transform.parent = transform;


		//きえとけきえとけボタン
		GameObject obj;
		obj = CommonFunc.SearchChild( m_Bottom, "Btn_01 " );
		CommonFunc.SetActiveRecursively( obj, false );
		obj = CommonFunc.SearchChild( m_Bottom, "Btn_02 " );
		CommonFunc.SetActiveRecursively( obj, false );
		obj = CommonFunc.SearchChild( m_Bottom, "Base_Page " );
		CommonFunc.SetActiveRecursively( obj, false );

		//スクロールバー
		m_ScrollBar = CommonFunc.SearchChild( m_Base, "scroll_barB " ).AddComponent<CommonUIScrollBar>();

		
		// Reused for every filter change; each Create or CreateIntroItemList replaces its entries.
		m_ItemList = new CraftItemList();
		
		CreateFilterButton();
		// Head is the filter shown first.
		CheckFilter( eFilterButton.Head );
	}
	
	//--------
	private void CreateFilterButton(){
		GameObject btn;
		GameObject btn_push;

		m_FilterButton = new CommonUIButton[ (int)eFilterButton.Max ];

		//ボタン生成
		//ぜんぶ
		btn = CommonFunc.SearchChild( m_Base, "Btn_MonsterFilter00" );
		btn_push = null;
		m_FilterButton[ (int)eFilterButton.All ] = new CommonUIButton();
		m_FilterButton[ (int)eFilterButton.All ].Create( NewCraftMain.guiCamera, btn_push, null, btn );
		m_FilterButton[ (int)eFilterButton.All ].PushSE = eCommonSE.Tab;

		//タイプ別
		btn = CommonFunc.SearchChild( m_Base, "Btn_MonsterFilter01" );
		btn_push = null;
		m_FilterButton[ (int)eFilterButton.Head ] = new CommonUIButton();
		m_FilterButton[ (int)eFilterButton.Head ].Create( NewCraftMain.guiCamera, btn_push, null, btn );
		m_FilterButton[ (int)eFilterButton.Head ].PushSE = eCommonSE.Tab;

		btn = CommonFunc.SearchChild( m_Base, "Btn_MonsterFilter02" );
		btn_push = null;
		m_FilterButton[ (int)eFilterButton.Hand ] = new CommonUIButton();
		m_FilterButton[ (int)eFilterButton.Hand ].Create( NewCraftMain.guiCamera, btn_push, null, btn );
		m_FilterButton[ (int)eFilterButton.Hand ].PushSE = eCommonSE.Tab;

		btn = CommonFunc.SearchChild( m_Base, "Btn_MonsterFilter03" );
		btn_push = null;
		m_FilterButton[ (int)eFilterButton.Foot ] = new CommonUIButton();
		m_FilterButton[ (int)eFilterButton.Foot ].Create( NewCraftMain.guiCamera, btn_push, null, btn );
		m_FilterButton[ (int)eFilterButton.Foot ].PushSE = eCommonSE.Tab;

		btn = CommonFunc.SearchChild( m_Base, "Btn_MonsterFilter04" );
		btn_push = null;
		m_FilterButton[ (int)eFilterButton.Shoulder ] = new CommonUIButton();
		m_FilterButton[ (int)eFilterButton.Shoulder ].Create( NewCraftMain.guiCamera, btn_push, null, btn );
		m_FilterButton[ (int)eFilterButton.Shoulder ].PushSE = eCommonSE.Tab;

		btn = CommonFunc.SearchChild( m_Base, "Btn_MonsterFilter05" );
		btn_push = null;
		m_FilterButton[ (int)eFilterButton.Body ] = new CommonUIButton();
		m_FilterButton[ (int)eFilterButton.Body ].Create( NewCraftMain.guiCamera, btn_push, null, btn );
		m_FilterButton[ (int)eFilterButton.Body ].PushSE = eCommonSE.Tab;
	}


	private void CheckFilter( eFilterButton Type ){
		//リスト作成
		if( NewCraftMain.manager.isNormal == true ){
			m_ItemList.Create( Type );
		} else {
			m_ItemList.CreateIntroItemList( Type );
		}

		bool isAll = ( eFilterButton.All == Type );

		//選択中を暗く

		Color a = new Color( 1, 1, 1, 1.0f );
		// The selected tab is drawn opaque and the others partly transparent.
		Color d = new Color( 1.0f , 1.0f, 1.0f , 0.588235294f );

		Color color;

		//ALLボタン
		color = isAll ? a : d;
		CommonFunc.SearchChild( m_Base, "Btn_MonsterFilter00" ).GetComponent<tk2dSprite>().color = 
			color;

		//ALLだった場合のOK表示
		CommonFunc.SetActive( CommonFunc.SearchChildNameStrict( m_Base, "00" ), isAll );

		
		//各ボタンの色
		if( isAll == true ){
			CommonFunc.SearchChild( m_Base, "Btn_MonsterFilter01" ).GetComponent<tk2dSprite>().color = d;
			CommonFunc.SearchChild( m_Base, "Btn_MonsterFilter02" ).GetComponent<tk2dSprite>().color = d;
			CommonFunc.SearchChild( m_Base, "Btn_MonsterFilter03" ).GetComponent<tk2dSprite>().color = d;
			CommonFunc.SearchChild( m_Base, "Btn_MonsterFilter04" ).GetComponent<tk2dSprite>().color = d;
			CommonFunc.SearchChild( m_Base, "Btn_MonsterFilter05" ).GetComponent<tk2dSprite>().color = d;

			CommonFunc.SetActive( CommonFunc.SearchChildNameStrict( m_Base, "01" ), false );
			CommonFunc.SetActive( CommonFunc.SearchChildNameStrict( m_Base, "02" ), false );
			CommonFunc.SetActive( CommonFunc.SearchChildNameStrict( m_Base, "03" ), false );
			CommonFunc.SetActive( CommonFunc.SearchChildNameStrict( m_Base, "04" ), false );
			CommonFunc.SetActive( CommonFunc.SearchChildNameStrict( m_Base, "05" ), false );

		} else {
			CommonFunc.SearchChild( m_Base, "Btn_MonsterFilter01" ).GetComponent<tk2dSprite>().color = 
				( Type == eFilterButton.Head ) ? a : d;
			CommonFunc.SearchChild( m_Base, "Btn_MonsterFilter02" ).GetComponent<tk2dSprite>().color = 
				( Type == eFilterButton.Hand ) ? a : d;
			CommonFunc.SearchChild( m_Base, "Btn_MonsterFilter03" ).GetComponent<tk2dSprite>().color = 
				( Type == eFilterButton.Foot ) ? a : d;
			CommonFunc.SearchChild( m_Base, "Btn_MonsterFilter04" ).GetComponent<tk2dSprite>().color = 
				( Type == eFilterButton.Shoulder ) ? a : d;
			CommonFunc.SearchChild( m_Base, "Btn_MonsterFilter05" ).GetComponent<tk2dSprite>().color = 
				( Type == eFilterButton.Body ) ? a : d;

			CommonFunc.SetActive( CommonFunc.SearchChildNameStrict( m_Base, "01" ), ( eFilterButton.Head == Type ) );
			CommonFunc.SetActive( CommonFunc.SearchChildNameStrict( m_Base, "02" ), ( eFilterButton.Hand == Type ) );
			CommonFunc.SetActive( CommonFunc.SearchChildNameStrict( m_Base, "03" ), ( eFilterButton.Foot == Type ) );
			CommonFunc.SetActive( CommonFunc.SearchChildNameStrict( m_Base, "04" ), ( eFilterButton.Shoulder == Type ) );
			CommonFunc.SetActive( CommonFunc.SearchChildNameStrict( m_Base, "05" ), ( eFilterButton.Body == Type ) );

		}


		
		
		//なまえリストを表示
		CreateItemList();
	}

	//--------
	private void CreateItemList(){
		if( m_List == null ){
			m_List = new GameObject[s_ListNum];
		}
		
		// Fresh arrays on every rebuild; buttons from the previous list are dropped, and their
		// rows are destroyed next.
		m_Button = new CommonUIButton[s_ListNum];
		m_ButtonDown = new bool[s_ListNum];
		

		
		for( int i = 0; i < s_ListNum; i++ ){
			if( m_List[i] != null ){
				Destroy( m_List[i] );
				m_List[i] = null;
			}
		}
		
		// Fills at most nine slots, fewer when the list is shorter.
		for( int i = 0; i < s_ListNum; i++ ){
			if( i >= m_ItemList.listMax ){
				break;
			}
			CreateList( i, i );
		}
		
		// Scrolling restarts at the top on each rebuild.
		m_Ofs = 0;
		m_Flick.pos = Vector2.zero;
		m_Flick.listOfsY = 0;
		// Scroll range is entries minus 7 rows of spacing, never below 0; 20 entries give 13 ×
		// 0.18 = 2.34.
		m_Flick.max = new Vector2( 0.0f, CommonFunc.ReturnBig( 0, ( m_ItemList.listMax - ( s_ListNum - 2 ) ) ) * s_ListOfsY );
		// Highest row offset is entries minus 9, so the last window ends on the last entry; 20
		// entries give 11.
		m_Flick.listOfsYMax = (int)CommonFunc.ReturnBig( 0, m_ItemList.listMax - s_ListNum );
		
		m_Flick.SetRect( 0.0f, 0.24f, 1.0f, 0.88f );

		m_ScrollBar.Create( 0.00929306f, -0.009329645f,  m_Flick.max.y );

	}
	
	
	private bool CreateList( int No, int DataNo ) {
		Vector3 pos = ListParentPrefab.transform.position;
		pos.z = 2.5f;

		//上位か
		if( m_ItemList.listData[DataNo].Hierarchy != 0 ){
			pos = ListChildPrefab.transform.position;
			pos.z = 2.66f;
		}
		
		// Slot y is 0.413 minus 0.18 per slot; slot 2 sits at 0.053.
		pos.y = s_ListBasePosY - s_ListOfsY * No;

		//上位か
		if( m_ItemList.listData[DataNo].Hierarchy == 0 ){
			m_List[No] = Instantiate( ListParentPrefab, pos, Quaternion.identity ) as GameObject;

			//チュートリアル
			if( NewCraftMain.manager.isIntro == true ){
				TutorialArrow.OldOn( m_List[No] , null, 0);
			}

			//部位アイコン
			tk2dSprite icon = CommonFunc.SearchChild( m_List[No], "Icon_Parts" ).GetComponent<tk2dSprite>();
			string[] iconNames = { "Gousei_BtnA1", "Gousei_BtnA4", "Gousei_BtnA5", "Gousei_BtnA3", "Gousei_BtnA2" };
			// iconNames is indexed by EquipArea; an area of 5 or more keeps the default icon and
			// logs the item name.
			int equipArea = ItemTbl.GetData( m_ItemList.listData[DataNo].ItemID ).Equip.Base.EquipArea;
			if( iconNames.Length > equipArea ){
				icon.spriteId = CommonFunc.SearchSpriteID( icon.Collection.spriteDefinitions, iconNames[equipArea] );
			}
			else {
				Util.Log( ItemTbl.GetData( m_ItemList.listData[DataNo].ItemID ).Base.Name );
			}
		}
		else {
			m_List[No] = Instantiate( ListChildPrefab, pos, Quaternion.identity ) as GameObject;
		}


		m_List[No].transform.parent = transform;

		//左に追加
		Vector3 posWk = m_List[No].transform.localPosition;
		if( m_ItemList.listData[DataNo].Hierarchy == 0 ){
			posWk.x = -0.5362541f;
		}
		else {
			// Indent by depth: depth 1 at -0.4806, each further level 0.08 to the right; depth 3
			// gives -0.3206.
			posWk.x = -0.4805947f + 0.08f * ( m_ItemList.listData[DataNo].Hierarchy - 1 );
		}
		m_List[No].transform.localPosition = posWk;
		
		
		
		//ボタンを探して生成
		GameObject btn;
		GameObject btn_FukidashiBase;
		GameObject btn_FukidashiBtnPush;


		//ボタン生成
		btn =
			CommonFunc.SearchChild( m_List[No], "Btn_Arrow" );
		btn_FukidashiBase = 
			CommonFunc.SearchChild( m_List[No], "WindowB_Base01" );		
		btn_FukidashiBtnPush = 
			CommonFunc.SearchChild( btn, "Btn_Push" );
		
		// The arrow button's hit area is its Btn_Push child.
		m_Button[No] = new CommonUIButton();
		m_Button[No].Create( NewCraftMain.guiCamera, btn_FukidashiBtnPush, null, btn_FukidashiBase );

		
		//タイトル作成
		Tk2dUtil.SetText( m_List[No], "Text_Status01", ItemTbl.GetData( m_ItemList.listData[DataNo].ItemID ).Base.Name );


		return true;
	}
	
	
	//--------
	public int InputCheck(){
		
		//判定
		m_Flick.InputCheck();
		// The flick is updated before any check, so the scroll bar follows it even on a tap.
		m_ScrollBar.CalcBarPos( m_Flick.pos.y );


		//タイプボタン
		if( NewCraftMain.manager.isNormal == true ){
			for( int i = 0; i < (int)eFilterButton.Max; i++ ){
				if( m_FilterButton[i] == null ){
					continue;
				}
				if( m_FilterButton[i].HitCheck( true ) == false ){
					continue;
				}
			
				//リストを作り直し
				CheckFilter( (eFilterButton)i );
				return -1;
			}
		}
			
		//フリック中は抜ける
		if( m_Flick.IsFlicking() == true ){
			return -1;
		}
		
		//矩形範囲内か
		if( m_Flick.isRectOK == false ){
			return -1;
		}
		

		//判定
		for(int i = 0; i < s_ListNum; i++){
			m_ButtonDown[i] = false;
			
			if( m_Button[i] == null ){
				continue;
			}

			if( m_Button[i].HitCheck( true ) == false ){
				continue;
			}
			
			m_ButtonDown[i] = true;

			// Slot i shows entry m_Ofs + i, so the ID comes from that entry; the return value is
			// the slot.
			m_SelectItemID = m_ItemList.listData[ m_Ofs + i ].ItemID;
			
			return i;
		}
		


		return -1;
	}
	
	void Update () {




		//リスト移動
		while( m_Flick.listOfsY < m_Ofs ){		
			m_Ofs--;
			
			
			Destroy( m_List[s_ListNum-1] );
			m_Button[s_ListNum-1] = null;
			
			
			for( int j = s_ListNum-1; 0 < j; j-- ){
				m_List[j] = m_List[j - 1];
				m_Button[j] = m_Button[j - 1];
			}
				
			CreateList( 0, m_Ofs );		
		}
		//リスト移動
		while( m_Flick.listOfsY > m_Ofs ){		
			m_Ofs++;
			
			
			Destroy( m_List[0].gameObject );
			m_Button[0] = null;
			
			
			for( int j = 1; j < s_ListNum; j++ ){
				m_List[j - 1] = m_List[j];
				m_Button[j - 1] = m_Button[j];
			}
			
			
			// With m_Ofs 3, slot 8 gets entry 11.
			CreateList( s_ListNum -1, s_ListNum + m_Ofs -1 );
			
		}
		
		for( int i = 0; i < s_ListNum; i++ ){
			if( m_List[i] == null ){
				continue;
			}
			
			Vector3 pos = m_List[i].transform.position;
			pos.y = s_ListBasePosY;
			// Placed from the entry's absolute index plus the flick position, so rows move
			// smoothly between shifts; slot 0 with m_Ofs 2 and flick 0.36 gives 0.413.
			pos.y += ( ( i + m_Ofs ) * -s_ListOfsY ) + m_Flick.pos.y;
			pos.z = 2.5f;
			if( m_ItemList.listData[ m_Ofs + i ].Hierarchy != 0 ){
				pos.z = 2.66f;
			}
		
			m_List[i].transform.position = pos;


			// x is set again in local space after the world-space move, so the depth indent stays
			// relative to this window.
			Vector3 posWk = m_List[i].transform.localPosition;
			if( m_ItemList.listData[ m_Ofs + i ].Hierarchy == 0 ){
				posWk.x = -0.5362541f;
			}
			else {
				posWk.x = -0.4805947f + 0.08f * ( m_ItemList.listData[ m_Ofs + i ].Hierarchy - 1 );
			}
			m_List[i].transform.localPosition = posWk;

		}		
		
		
		//ボタン
		for(int i = 0; i < s_ListNum; i++){
			if( m_Button[i] == null ){
				continue;
			}
			// Only live slots animate; null slots past the list end are skipped.
			m_Button[i].Exec( Time.deltaTime );
		}

		//タイプボタン
		for(int i = 0; i < (int)eFilterButton.Max; i++){
			if( m_FilterButton[i] == null ){
				continue;
			}
			m_FilterButton[i].Exec( Time.deltaTime );
		}

	}

	
	

}
