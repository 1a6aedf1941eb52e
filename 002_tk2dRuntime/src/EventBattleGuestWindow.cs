/*
 * Builds a scrolling list of guest players for an event battle, with a Help and a Cancel button,
 * and runs a small state machine behind it. Create sets up the window, two thumbnail managers and
 * one row per entry of the manager's addGuestData, using a normal or a selectable row layout
 * depending on isAddGuestData_Select. Update animates the buttons and then runs the state
 * registered in Awake. InputCheck, which nothing in this class calls, is what moves the flick
 * scroll and records Yes/No presses for IsButtonDown. In Select, tapping rows toggles guests up to
 * the free slots; going past that opens the ask-help flow, which can use a horn, reload the event
 * data and then return to Select.
 */
using UnityEngine;
 
public class EventBattleGuestWindow : StateBehaviour
{
	public GameObject	WindowBasePrefab;
	public GameObject	GuestListWindowPrefab;
	public GameObject	GuestListPrefab;
	public GameObject	AskHelpWindowPrefab;
	
	public MobageThumnailManager	MobageThumnailManagerPrefab;
	public MonsterThumnailManager	MonsterThumnailManagerPrefab;
 
	private	GameObject						m_Window;
	private GameObject[]					m_GuestList;
	private	CommonFlick						m_Flick;
	
	private CommonUIButton[]				m_Button;
	private CommonUIButton[]				m_ButtonSelect;
	
	private	bool[]							m_ButtonDown;		// これが押されたかどうか
	
	// サムネイル作成マネージャ
	private MobageThumnailManager		m_MobageThumnailManager	= null;
	private MonsterThumnailManager		m_MonsterThumnailManager = null;
	
	private EventBattleAskHelpWindow	m_AskHelpWindow = null;		// 助け求め：共通ウィンドウ
	
	private int			m_SelectEventBattleID;
	private static int  s_ListNum           = 6;     // 表示人数
	/// <summary>
	/// Vertical spacing between rows in world units; also used as the flick's position-to-offset
	/// factor.
	/// </summary>
	private static float s_ListOfsY           = 0.2f;
	/// <summary>
	/// World y of row 0 before any scrolling.
	/// </summary>
	private static float s_ListBasePosY     = 0.4f;

	public enum eButton{
		Yes	= 0,									// はい
		No,											// いいえ
		Max,
	};
	
	public enum eState
	{
		Select = 0,				// 検索人選択
		AskHelp, 				// 助け求め
		UseHorn, 				// ホーン使用
		RequestEventData, // イベントデータのリクエスト
	};
	
	// 指定ステートから処理開始
	private void Awake()
	{
		// Select has only an update step, so entering or leaving it does no setup or cleanup; the
		// other three states each pair a request or window with its own cleanup.
		var funcs = new StateBehaviour.StateFuncs[]{
			new StateBehaviour.StateFuncs( (int)eState.Select,				
										   null, 
			                               UpdateSelect, 
			                               null ),
				
			new StateBehaviour.StateFuncs( (int)eState.AskHelp, 
			                               InitAskHelp, 
			                               UpdateAskHelp, 
			                               ExitAskHelp ),
			
			new StateBehaviour.StateFuncs( (int)eState.UseHorn, 
			                               InitUseHorn, 
			                               UpdateUseHorn, 
			                               ExitUseHorn ),
			
			new StateBehaviour.StateFuncs( (int)eState.RequestEventData, 
			                               InitRequestEventData, 
			                               UpdateRequestEventData, 
			                               ExitRequestEventData ),
		};
		// The machine starts in Select, so UpdateSelect runs from the first frame that calls
		// UpdateState.
		SetStateFuncs( funcs, (int)eState.Select );
	}
 
	// 破棄
	void OnDestroy()
	{
		// WindowManage is a shared dialog that is not a child of this object, so any dialog opened
		// from AskHelp or UseHorn is closed here explicitly.
		WindowManage.ReqClose();
		
		if( m_AskHelpWindow != null )
		{
			Destroy( m_AskHelpWindow.gameObject );
		}
	}
	
	// イベントバトルID
	public void Create( int event_id )
	{
		// Kept for the horn-use and event-data requests made in later states.
		m_SelectEventBattleID = event_id;
		
		m_MonsterThumnailManager = Instantiate( MonsterThumnailManagerPrefab ) as MonsterThumnailManager;
		m_MonsterThumnailManager.gameObject.transform.parent = transform;
		
		m_MobageThumnailManager = Instantiate( MobageThumnailManagerPrefab ) as MobageThumnailManager;
		m_MobageThumnailManager.transform.parent = transform;
		// The player thumbnail manager gets the GUI camera; the monster manager is given none
		// here.
		m_MobageThumnailManager.SetGUICamera(EventBattleMain.guiCamera);
		
		// --------------------------
		// WindowBase
		// --------------------------
		// Create
		GameObject go = Instantiate( WindowBasePrefab ) as GameObject;
		go.transform.parent = transform;
		
		// --------------------------
		// GuestListWindow
		// --------------------------
		// Create
		m_Window = Instantiate( GuestListWindowPrefab ) as GameObject;
		m_Window.transform.parent = transform;
		// The heading text depends on the mode, and the same flag later chooses the row layout in
		// CreateGuestList.
		if(EventBattleMain.eventBattleManager.isAddGuestData_Select)
		{
			Tk2dUtil.SetText( m_Window, "Text_Midashi ", AllText.GetString( AllText.EventBattlePlayerList2 ) );
		}else{
			Tk2dUtil.SetText( m_Window, "Text_Midashi ", AllText.GetString( AllText.EventBattlePlayerList ) );
		}
		
		// This has to run after m_Window exists, because CreateButton looks up its buttons among
		// the window's children.
		CreateButton();
		
		// リストひとつぶんずつ生成
		int maxNum = EventBattleMain.eventBattleManager.addGuestData.Length;
		// This array is sized for every row, but only CreateList_Select fills it; in normal mode
		// every entry stays null, and Update skips null entries.
		m_ButtonSelect = new CommonUIButton[maxNum];
		m_GuestList = new GameObject[ maxNum ];
		for( int i = 0; i < maxNum; ++i ) {
			CreateGuestList( i );
		}
		// フリック作成
		m_Flick = gameObject.AddComponent< CommonFlick >();
		m_Flick.SetRect( 0.0f, 0.15f, 1.0f, 0.86f );
		m_Flick.posToOfsY = s_ListOfsY;
		// With 9 guests ReturnBig gets 0 and 3 here, and 0 and 4 on the next line, where the 4 is
		// scaled by 0.2 to give 0.8.
		m_Flick.listOfsYMax = (int)CommonFunc.ReturnBig( 0.0f, maxNum - s_ListNum );
		m_Flick.max = new Vector2( 0.0f, CommonFunc.ReturnBig( 0.0f, maxNum - s_ListNum + 1 ) * s_ListOfsY );
	}
	
	/* ---------------------------------------------
	 * 
	 * ボタン
	 * 
	 *  --------------------------------------------*/
	private void CreateButton()
	{
		// Both arrays have eButton.Max (two) slots, indexed by eButton.Yes and eButton.No.
		m_Button = new CommonUIButton[ (int)eButton.Max ];
		m_ButtonDown = new bool[ (int)eButton.Max ];
	
		// --------------------------
		// HelpButton
		// --------------------------
		GameObject	obj = CommonFunc.SearchChild( m_Window, "Btn_02" );
		GameObject	sen = CommonFunc.SearchChild( obj, "Btn_Push" );
		
		Tk2dUtil.SetText( obj, "Text_Btn", AllText.GetString( AllText.EventBattleHelpMe ) );
		
		m_Button[ (int)eButton.Yes ] = new CommonUIButton();
		// The Btn_Push child is the touch area, and the Btn_02 object is passed as the button's
		// base.
		m_Button[ (int)eButton.Yes ].Create( EventBattleMain.guiCamera, sen, null, obj );
		m_Button[(int)eButton.Yes].PushSE = eCommonSE.YesGoEtc;
		
		// --------------------------
		// CancelButton
		// --------------------------
		obj = CommonFunc.SearchChild( m_Window, "Btn_03" );
		sen = CommonFunc.SearchChild( obj, "Btn_Push" );
		
		Tk2dUtil.SetText( obj, "Text_Btn", AllText.GetString( AllText.CommonCancel ) );
		
		m_Button[ (int)eButton.No ] = new CommonUIButton();
		m_Button[ (int)eButton.No ].Create( EventBattleMain.guiCamera, sen, null, obj );
		m_Button[(int)eButton.No].PushSE = eCommonSE.NoBackEtc;
	}
	
	void CreateGuestList( int No )
	{
		// サポーターデータ(list)を取得
		EventBattleAddGuestData[] list = EventBattleMain.eventBattleManager.addGuestData;
		
		// Both layouts index list[No], so No has to be below addGuestData.Length, which the loop
		// in Create guarantees.
		if(EventBattleMain.eventBattleManager.isAddGuestData_Select)
		{
			// 選択用リスト
			CreateList_Select( No, list[ No ] );
		}else{
			// 通常
			CreateList_Normal( No, list[ No ] );
		}
	}
	
	void CreateList_Normal( int No, EventBattleAddGuestData Data )
	{
		Vector3		pos = GuestListPrefab.transform.position;
		// Rows step down from 0.4 by 0.2 each: row 0 at 0.4, row 3 at -0.2; FlickUpdate later
		// recomputes y with the same formula plus the scroll offset.
		pos.y = s_ListBasePosY + (No * -s_ListOfsY);
		pos.z = 0.02640588f;
		
		m_GuestList[ No ] = Instantiate( GuestListPrefab, 
											pos,
											GuestListPrefab.transform.rotation ) as GameObject;
		m_GuestList[ No ].transform.parent = transform;
		
		// プレイヤー名
		Tk2dUtil.SetText( m_GuestList[ No ], "Text_PCName ", Data.UserName );
		
		// SNS表示
		GameObject helpButton = CommonFunc.SearchChild( m_GuestList[ No ], "Btn_FriendOk " );
		// Normal rows hide the friend button, SNS icons, rank and battle-power text; only the
		// name, player thumbnail, monster and level stay visible.
		CommonFunc.SetActiveRecursively( helpButton, false );
	
		// SNS
		CommonFunc.SearchChildAndActive( m_GuestList[ No ], "Icon_Friend ", false );
		CommonFunc.SearchChildAndActive( m_GuestList[ No ], "Icon_HappyBell ", false );
		CommonFunc.SearchChildAndActive( m_GuestList[ No ], "Text_01 ", false );
		CommonFunc.SearchChildAndActive( m_GuestList[ No ], "Text_02 ", false );
		CommonFunc.SearchChildAndActive( m_GuestList[ No ], "Base_Rank ", false );
		CommonFunc.SearchChildAndActive( m_GuestList[ No ], "Text_Rank ", false );
		
		// 討伐力
		CommonFunc.SearchChildAndActive( m_GuestList[ No ], "Text_Toubatsu-Ryoku ", false );
		
		// ---------------------------
		// プレイヤー情報
		// ---------------------------
		GameObject	obj = CommonFunc.SearchChild( m_GuestList[ No ], "Dammy_PC" );
		m_MobageThumnailManager.Request( obj, Data.MobageID );

		// モンスター
		GameObject	m_base = CommonFunc.SearchChild( m_GuestList[ No ], "Base_Monster " );
		// レアリティ
		tk2dSprite	sp = m_base.GetComponent< tk2dSprite >();
		MonsterData mdata = MonsterTbl.Instance.GetData( Data.MonsterID );
		// The monster's rarity from MonsterTbl picks the background sprite by name within the
		// sprite's own collection.
		sp.spriteId = CommonFunc.SearchSpriteID( sp.Collection.spriteDefinitions, MonsterPortraitBG.GetSpriteNameRarity( mdata.Rarity ) );
		// モンスター描画
		m_MonsterThumnailManager.Request( m_base, Data.MonsterID, Data.MonsterEquipArray );
		
		// モンスター
		Tk2dUtil.SetText( m_GuestList[ No ], "Text_MonsterName ", MonsterTbl.Instance.GetMonsterName( Data.MonsterID, Data.MonsterOPNameHead, Data.MonsterOPNameTail ) );
		
		// ランク
		Tk2dUtil.SetText( m_GuestList[ No ], "Text_Monster_Rank ", "Lv." + Data.MonsterLevel.ToString() );
	}
	
	void CreateList_Select( int No, EventBattleAddGuestData Data )
	{
		Vector3		pos = GuestListPrefab.transform.position;
		pos.y = s_ListBasePosY + (No * -s_ListOfsY);
		pos.z = 0.02640588f;
		
		m_GuestList[ No ] = Instantiate( GuestListPrefab, 
											pos,
											GuestListPrefab.transform.rotation ) as GameObject;
		m_GuestList[ No ].transform.parent = transform;
		
		// プレイヤー名
		Tk2dUtil.SetText( m_GuestList[ No ], "Text_PCName ", Data.UserName );
		
		// ランク
		Tk2dUtil.SetText( m_GuestList[ No ], "Text_Rank ", string.Format(AllText.GetString(AllText.CommonRank),Data.UserRank));
		
		// A positive Ranking puts the ranking, left-aligned and padded to 18 characters by "{0,
		// -18}", in the monster-name label, and remaining tries as BattlePoint/BattlePointMax in
		// the battle-power label; otherwise the monster-name label shows the no-entry text.
		if(0 < Data.Ranking)
		{
			string rank_str = string.Format( AllText.GetString(AllText.CommonRanking),Data.Ranking);
			rank_str = string.Format("{0, -18}",rank_str);
			
			string attack_point_str = string.Format( AllText.GetString( AllText.EventBattleRestTryNum ) + " {0}/{1}", 
							Data.BattlePoint ,
							Data.BattlePointMax  );
			
			Tk2dUtil.SetText( m_GuestList[ No ], "Text_MonsterName ", rank_str );
			Tk2dUtil.SetText( m_GuestList[ No ], "Text_Toubatsu-Ryoku ", attack_point_str );
		}
		else
		{
			// モンスター
			Tk2dUtil.SetText( m_GuestList[ No ], "Text_MonsterName ", AllText.GetString( AllText.HomeEventNoEntry ) );
		}
		// ランク
		Tk2dUtil.SetText( m_GuestList[ No ], "Text_Monster_Rank ", "Lv." + Data.MonsterLevel.ToString() );
		
		// SNS表示
		GameObject helpButton = CommonFunc.SearchChild( m_GuestList[ No ], "Btn_FriendOk " );
		CommonFunc.SetActiveRecursively( helpButton, false );
	
		// SNS
		CommonFunc.SearchChildAndActive( m_GuestList[ No ], "Icon_Friend ", false );
		CommonFunc.SearchChildAndActive( m_GuestList[ No ], "Icon_HappyBell ", false );
		CommonFunc.SearchChildAndActive( m_GuestList[ No ], "Text_01 ", false );
		CommonFunc.SearchChildAndActive( m_GuestList[ No ], "Text_02 ", false );
		
		// ---------------------------
		// プレイヤー情報
		// ---------------------------
		GameObject	obj = CommonFunc.SearchChild( m_GuestList[ No ], "Dammy_PC" );
		m_MobageThumnailManager.Request( obj, Data.MobageID );

		// モンスター
		GameObject	m_base = CommonFunc.SearchChild( m_GuestList[ No ], "Base_Monster " );
		// レアリティ
		tk2dSprite	sp = m_base.GetComponent< tk2dSprite >();
		MonsterData mdata = MonsterTbl.Instance.GetData( Data.MonsterID );
		sp.spriteId = CommonFunc.SearchSpriteID( sp.Collection.spriteDefinitions, MonsterPortraitBG.GetSpriteNameRarity( mdata.Rarity ) );
		// モンスター描画
		m_MonsterThumnailManager.Request( m_base, Data.MonsterID, new int[]{-1,-1,-1,-1,-1,-1,-1} );
		
		// 「はい」ボタン作成
		m_ButtonSelect[ No ] = new CommonUIButton();
		// Each row gets its own touch button, which UpdateSelect checks to toggle that guest.
		m_ButtonSelect[ No ].CreateSimple( EventBattleMain.guiCamera, CommonFunc.SearchChild( m_GuestList[ No ], "Btn_List" ) );
		
		EventBattleData			event_battle_data = EventBattleMain.eventBattleManager.eventBattleData;
		// The first GuestMax - GuestNow rows start selected: with GuestMax 10 and GuestNow 7, rows
		// 0 to 2 are selected.
		bool is_select = ( No < ( event_battle_data.Unique.GuestMax - event_battle_data.Unique.GuestNow ) );
		SetFriendSelectDisp( m_GuestList[ No ], is_select );
		
		// The flag is written back into the shared guest data, which UpdateSelect counts and
		// toggles.
		Data.IsSelect = is_select;
	}
	
	// フリック
	private void FlickUpdate()
	{

		// m_Flick.InputCheck updates m_Flick.pos, from which every row's position is rebuilt
		// below.
		m_Flick.InputCheck();
		

		
		// フリックしたらリストを移動させる
		for( int i = 0; i < m_GuestList.Length; i++ ) {
			float px = 0.0f;
			
			// The row position is the flick offset plus the layout formula used when the row was
			// created.
			float py = m_Flick.pos.y + (-i * s_ListOfsY) + s_ListBasePosY;
			// Rows at or above 0.59, or at or below -0.59, are parked at x 10000; with no scroll,
			// row 0 at 0.4 stays in place while row 5 at -0.6 is moved.
			if( py >= s_ListBasePosY + s_ListOfsY - 0.01f )
				px = 10000.0f;
			if( py <= s_ListBasePosY - s_ListOfsY * (s_ListNum-1) + 0.01f )
				px = 10000.0f;
			
			Vector3	pos = m_GuestList[ i ].transform.position;
			pos.x = px;
			pos.y = py;
			m_GuestList[ i ].transform.position = pos;

		}
	}
	
	// 更新
	private void Update()
	{
		// Buttons are advanced before UpdateState, so state code reads this frame's button state.
		for (int i = 0; i < (int)eButton.Max; i++)
		{
			if( m_Button[i] == null )	continue;
			m_Button[i].Exec( Time.deltaTime );
		}
		{
			for (int i = 0, num = m_ButtonSelect.Length; i < num; ++i)
			{
				if( m_ButtonSelect[i] == null )	continue;
				m_ButtonSelect[i].Exec( Time.deltaTime );
			}
		}
		
		UpdateState();
	}
	
	// 入力チェック
	public void InputCheck()
	{
		// Only Select takes input; in the other states the list neither scrolls nor reports
		// Yes/No.
		if(m_State != (int)eState.Select){return;}
		FlickUpdate();
	
		// Yes is tested before No, and the loop returns at the first hit.
		for (int i = 0; i < (int)eButton.Max; i++)
		{
			m_ButtonDown[i] = false;
			if( m_Button[i] == null ) continue;
			
			if (!m_Button[i].HitCheck(true))	continue;
			
			m_ButtonDown[i] = true;
			
			return;
		}
	}
	
	// ボタンが押されたか
	public bool IsButtonDown( eButton Type )
	{
		// Reports the flag recorded by the last InputCheck call.
		return m_ButtonDown[ (int)Type ];
	}
	
	
	/* ---------------------------------------------
	 * 
	 * 選択処理
	 * 
	 *  --------------------------------------------*/
	void SetFriendSelectDisp( GameObject btn, bool is_select )
	{
		// Shows or hides the row's "Select " marker to match the guest's IsSelect flag.
		GameObject	helpButton = CommonFunc.SearchChild( btn, "Select " );
		CommonFunc.SetActiveRecursively( helpButton, is_select );
	}
	
	/* ---------------------------------------------
	 * 
	 * 助け求めウィンドウ
	 * 
	 *  --------------------------------------------*/
	private void CreateAskHelpWindow(int select_max)
	{
		// The caller passes GuestMax here; up to 10 shows the item window built from the event
		// item list, while above 10 shows an OK dialog. UpdateAskHelp tells the two apart by
		// whether m_AskHelpWindow is set.
		if (select_max <= 10){
			GameObject go = Instantiate( AskHelpWindowPrefab ) as GameObject;
			go.transform.parent = transform;
			m_AskHelpWindow = go.GetComponent< EventBattleAskHelpWindow >();
			m_AskHelpWindow.Create( EventBattleMain.eventBattleManager.eventBattleItemList, EventBattleMain.guiCamera );
		}else{
			WindowManage.SetText_OK( AllText.GetString( AllText.EventBattleAskHelp_2 ), EventBattleMain.guiCamera, false );
			WindowManage.ReqOpen();
		}
		ChangeState( (int)eState.AskHelp );
	}
	
	// サポーターの選択更新
	private void UpdateSelect()
	{
		// Selection only applies to the selectable layout; in normal mode this state does nothing.
		if(!EventBattleMain.eventBattleManager.isAddGuestData_Select){return;}
		
		// In a frame where Yes or No was pressed, row taps are left unprocessed.
		if( IsButtonDown( eButton.Yes )
		 || IsButtonDown( eButton.No ) ){
			return;
		}
		
		EventBattleData			event_battle_data = EventBattleMain.eventBattleManager.eventBattleData;
		
		EventBattleAddGuestData[] event_guest_data = EventBattleMain.eventBattleManager.addGuestData;
		
		int		num = event_guest_data.Length;
		// Free slots: with GuestMax 10 and GuestNow 7, at most three guests can be selected.
		int select_max = event_battle_data.Unique.GuestMax - event_battle_data.Unique.GuestNow;
		int select_num = 0;
		for( int i = 0; i < num; ++i )
			if( event_guest_data[ i ].IsSelect )
				++select_num;
			
		for( int i = 0; i < num; ++i ) {
			if( m_ButtonSelect[ i ].HitCheck() == false )
				continue;
			
			bool new_sel = !event_guest_data[ i ].IsSelect;
			// Adding past the limit opens the ask-help flow and stops the scan. With 3 free and 3
			// selected, tapping an unselected row opens it, while tapping a selected row drops the
			// count to 2.
			if( select_num >= select_max && new_sel ) {
				CreateAskHelpWindow(event_battle_data.Unique.GuestMax);
				break;
			}
			event_guest_data[ i ].IsSelect = new_sel;
			SetFriendSelectDisp( m_GuestList[ i ], new_sel );
			if( event_guest_data[ i ].IsSelect )
				++select_num;
			else
				--select_num;
		}
		
		// Help is only pressable while at least one guest is selected.
		if(0 < select_num)
		{
			m_Button[(int)eButton.Yes].Enable();
		}else{
			m_Button[(int)eButton.Yes].Disable();
		}
	}
	
	private void InitAskHelp()
	{
	}
	
	private void UpdateAskHelp()
	{
		if (m_AskHelpWindow != null)
		{
			// Item window path: Use goes to horn use, Buy loads the item shop on its Special
			// category, and Close returns to the list.
			var selectIndex = (EventBattleAskHelpWindow.eButton)m_AskHelpWindow.InputCheck();
			switch (selectIndex)
			{
			// 使用する
			case EventBattleAskHelpWindow.eButton.Use:
				ChangeState( (int)eState.UseHorn );
				break;
				
			// 購入する
			case EventBattleAskHelpWindow.eButton.Buy:
				ItemShop.openCategory = ItemShop.Category.Special;
				BMApplication.FadeoutLoadLevel("ItemShop", EventBattleMain.guiCamera );
				break;
				
			// 閉じる
			case EventBattleAskHelpWindow.eButton.Close:
				ChangeState( (int)eState.Select );
				break;
			}
		}
		else if( true == WindowManage.CheckOpen() ) 
		{
			// Dialog path: any button index of 0 or more returns to the list.
			if( 0 <= WindowManage.CheckBtnOn() ) {
				ChangeState( (int)eState.Select );
			}
		}
	}
	
	private void ExitAskHelp()
	{
		// Either the item window or the dialog may have been opened, so both are cleaned up.
		if (m_AskHelpWindow != null)
		{
			Destroy(m_AskHelpWindow.gameObject);
		}
		WindowManage.ReqClose();
	}
	
	private void InitUseHorn()
	{
		// Sends the horn-use request for the stored event ID with 0 as the second argument and
		// shows the spinner until it finishes.
		EventBattleMain.eventBattleManager.RequestUseHorn(m_SelectEventBattleID, 0);
		CircleIndicator.SetEnable(true);
	}
	
	private void UpdateUseHorn()
	{
		// Waits while the manager's request is running.
		if(EventBattleMain.eventBattleManager.isExec){return;}
		
		// Opens the result dialog once; later frames see it open and wait for a button press,
		// which then moves on to reloading the event data.
		if( false == WindowManage.CheckOpen() )
		{
			CircleIndicator.SetEnable(false);
			
			WindowManage.SetText_OK( AllText.GetString( AllText.EventBattleSortieMemberPlus ), EventBattleMain.guiCamera, false );
			WindowManage.ReqOpen();
		}
		else 
		{
			if( 0 <= WindowManage.CheckBtnOn() ) {
				ChangeState( (int)eState.RequestEventData );
			}
		}

	}
	
	private void ExitUseHorn()
	{
		WindowManage.ReqClose();
	}

	private void InitRequestEventData()
	{
		// The spinner stays on until ExitRequestEventData hides it.
		CircleIndicator.SetEnable(true);
		EventBattleMain.eventBattleManager.RequestEventBattleData(m_SelectEventBattleID);
	}
	
	private void UpdateRequestEventData()
	{
		// Once the reload finishes, control returns to the guest list.
		if(EventBattleMain.eventBattleManager.isExec){return;}
		ChangeState((int)eState.Select);
	}
	
	private void ExitRequestEventData()
	{
		CircleIndicator.SetEnable(false);
	}
}
