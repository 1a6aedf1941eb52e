/*
 * Runs a Unity friend-list screen as a state machine on StateBehaviour. Start builds the top menu,
 * home button, flick scroller and thumbnail manager, then registers the state handlers, with
 * GetInfo as the first state. Web components fetch the friend list and profile arrays. ModeChange
 * then shows the cached or freshly fetched list for the current mode, or opens the search menu.
 * The List state builds a scrollable panel root whose rows are created and destroyed through the
 * CommonList callback, and it fills in one portrait every five frames. Dialog states accept or
 * deny friend requests, then shrink RequestList and clear both profile caches so the next
 * ModeChange fetches them again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Mobage;

///////////////////////////////////////////////////////////////
//! FriendList
///////////////////////////////////////////////////////////////
public class FriendList : StateBehaviour
{
	/// <summary>GUiSkin</summary>
	public GUISkin GuiSkin;
	/// <summary>GUiCamera</summary>
	public Camera GuiCamera;
	/// <summary>自分の名前</summary>
	public string MyName = null;

	//--------------------------------------
	// Const
	//--------------------------------------
	//! mode
	public enum ListMode {
		/// <summary>
		/// The top menu returns mode choices as ints that are cast straight to this enum, so member
		/// order decides what each int means. ExecState_ModeChange has no case for Max.
		/// </summary>
		Normal,
		Request,
		Search,
		Max,
	};

	//! state
	enum State
	{
		/// <summary>
		/// Each of these members is registered in Start, and GetInfo is the state the machine
		/// starts in.
		/// </summary>
		GetInfo = 0,
		GetProfile,
		GetReqProfile,
		List,
		SearchMenu,
		ModeChange,
		SelectReqFriend,
		SelectReqFriend_Accept,
		SelectReqFriend_Deny,
		AcceptWait,
		AcceptFailed,		//!< 申請が流されていた
	};

	//! サムネイル取得状態
	enum eThumnailState
	{
		/// <summary>
		/// Cycle used by UpdateThumnail. Init builds at most one portrait and moves to Wait, Wait
		/// counts frames back to Init, and End stops all work when there is no list.
		/// </summary>
		Init,						//!< 初期化
		Wait,						//!< 待ち
		End,						//!< 終了
	};

	//--------------------------------------
	// public var
	//--------------------------------------
	/// <summary>モード</summary>
	public ListMode		Mode = ListMode.Normal;
	/// <summary>フレンド申請一覧</summary>
	public int[] RequestList = null;
	/// <summary>home機能切り替えフラグ</summary>
	public bool IsOtherHome = false;
	/// <summary>マイページのユーザーIDを指定するための専用変数</summary>
	public int UserID = -1;		// 指定なし
	/// <summary>サムネイル管理prefab</summary>
	public MobageThumnailManager MobageThumnailManagerPrefab = null;
	/// <summary>トップUIPrefab</summary>
	public GameObject TopUIPrefab = null;
	/// <summary>ボタンUIPrefab</summary>
	public GameObject BottomUIPrefab = null;
	/// <summary>パネルPrefab</summary>
	public GameObject PanelPrefab = null;
	/// <summary>帰還ボタン</summary>
	public GameObject HomeButtonPrefab = null;
	/// <summary>モンスター検索メニュープレハブ</summary>
	public FriendListSearchMenu FriendListSearchMenuPrefab = null;
	/// <summary>モンスターアイコンプレハブ</summary>
	public MonsterPortrait MonsterPortraitPrefab = null;

	//--------------------------------------
	// protected
	//--------------------------------------
	/// <summary>サムネイル管理</summary>
	MobageThumnailManager m_MobageThumnailManager = null;
	/// <summary>AppWebProfile</summary>
	AppWebUserProfile m_AppWeb = null;
	/// <summary>AppWebFriendList</summary>
	AppWebFriendList m_AppWebFriendList = null;
	/// <summary>リクエスト承認者</summary>
	AppWebFriendList m_AppWebFriendAccept = null;
	/// <summary>パネル全体</summary>
	GameObject m_PanelRoot = null;
	/// <summary>パネル</summary>
	GameObject[] m_Panel = null;
	/// <summary>戻るボタン</summary>
	CommonHomeButton m_HomeBtn = null;
	/// <summary>フリック用オブジェクト</summary>
	CommonFlick		m_Flick = null;
	/// <summary>プロフィールAPI結果（フレンド）</summary>
	UserProfile[] m_ProfileListFriend = null;
	/// <summary>プロフィールAPI結果（申請）</summary>
	UserProfile[] m_ProfileListReq = null;
	/// <summary>プロフィールAPI結果</summary>
	UserProfile[] m_ProfileListDisp  = null;
	/// <summary>モンスターアイコン</summary>
	MonsterPortrait[] m_Portrait = null;
	/// <summary>サムネイル状態</summary>
	eThumnailState m_ThumnailState = eThumnailState.Init;
	/// <summary>サムネイルカウントする</summary>
	int m_ThumnailIter = 0;
	/// <summary>サムネイル待ちカウント</summary>
	int m_ThumnailWaitCount = 0;
	/// <summary>モード変更待ち</summary>
	bool m_SearchReq = false;
	/// <summary>検索メニュー</summary>
	FriendListSearchMenu m_SearchMenu = null;
	/// <summary>ModeUIControl</summary>
	FriendListTopMenu m_TopMenu = null;
	/// <summary>選択中のフレンドパネル</summary>
	FriendListPanel m_SelectReqFriendPanel = null;
	/// <summary>フレンドリスト</summary>
	CommonList m_List = null;
	/// <summary>間隔</summary>
	float		ADD_CHILD_OFFSET = -0.2f;
	/// <summary>選択中のフレンドユーザーID</summary>
	int m_SelectReqFriendUserID = -1;

	/// <summary>
	/// サムネイル取得リクエスト
	/// </summary>
	private	static FriendList s_Instance = null;
	/// <summary>
	/// Lets other objects queue a thumbnail for a user without holding a reference to this screen.
	/// It goes through s_Instance, which Awake sets and OnDestroy clears.
	/// </summary>
	public static void RequestCreateMobageThumnail( GameObject obj, int user_id )
	{
		// Calls made before Awake or after OnDestroy are dropped.
		if( null == s_Instance )
		{
			return;
		}

		MobageThumnailManager mngr = s_Instance.m_MobageThumnailManager;
		// Calls are also dropped before Start has instantiated the manager.
		if( null == mngr )
		{
			return;
		}

		mngr.Request( obj, user_id );
	}

	/// <summary>
	/// 申請リストから除去
	/// </summary>
	/// <param name="user_id"></param>
	public void DecRequest( int user_id )
	{
		// RequestList must already be non-null. An empty list, or an ID that is not in it, leaves
		// everything unchanged, including the profile caches.
		if( 0 >= RequestList.Length )
		{
			return;
		}

		if( 0 > Array.IndexOf( RequestList, user_id ) )
		{
			return;
		}

		// The new array is one slot shorter because one match is expected; for example, [5,8,9]
		// without 8 becomes [5,9]. If the ID appeared twice, both copies would be skipped and the
		// last slot would keep the default 0.
		int[] req_list = new int[RequestList.Length-1];
		int iter = 0;

		for( int i = 0; i < RequestList.Length; i++ )
		{
			if( user_id == RequestList[i] ){ continue; }
			req_list[iter++] = RequestList[i];
		}

		RequestList = req_list;
		// HomeMenu's shared info is given the same array, and its popup menu is refreshed
		// afterwards.
		HomeMenu.Info.friend_request = req_list;
		if( m_TopMenu )
		{
			m_TopMenu.Reset( RequestList );
		}

		HomeMenu.UpdatePopupMenu();

		// Clearing both caches makes ExecState_ModeChange fetch profiles again for whichever mode
		// is shown next, because the request set and possibly the friend set have changed.
		m_ProfileListFriend = null;
		m_ProfileListReq = null;
	}

	/// <summary>
	/// 直接申請のフレンド選択
	/// </summary>
	/// <param name="panel"></param>
	public void SelectReqFriend( FriendListPanel panel )
	{
		// Public entry that opens the accept/deny dialog for one request row. The panel is kept
		// for its avatar name, and the user ID is copied out for the web calls made later.
		m_SelectReqFriendPanel = panel;
		m_SelectReqFriendUserID = panel.GetUserID();
		ChangeState( (int)State.SelectReqFriend );
	}

	/// <summary>
	/// Awake
	/// </summary>
	void Awake()
	{
		// Only one instance is tracked: a second FriendList would replace this pointer, and
		// destroying either one clears it.
		s_Instance = this;
	}

	/// <summary>
	/// 終了
	/// </summary>
	void OnDestroy()
	{
		s_Instance = null;
	}

	/// <summary>
	/// ロードが完了するとシーンが持っている全オブジェクトに対して
	/// 1回だけコールされる関数
	/// </summary>
	void Start()
	{
		//	最前面に表示される画面が無いのでここで生成する
		CreateTopObj();
		// The home button is parented under this screen. With IsOtherHome it gets both home and
		// back buttons; otherwise it gets only the home button, which UpdateHomeButton treats as
		// back.
		GameObject btn_gobj = (GameObject)Instantiate( HomeButtonPrefab );
		if( btn_gobj )
		{
			btn_gobj.transform.parent = this.transform;

			m_HomeBtn = btn_gobj.GetComponent<CommonHomeButton>();
			if( IsOtherHome )
			{
				m_HomeBtn.Create( CommonHomeButton.eType.HomeAndBackButton, GuiCamera );
			}
			else
			{
				m_HomeBtn.Create( CommonHomeButton.eType.OnlyHomeButton, GuiCamera );
			}
		}

		//	フリックオブジェクト生成
		m_Flick = gameObject.AddComponent<CommonFlick>();
		// posToOfsY is the row spacing (0.2), and both scroll limits start at zero; UpdateList
		// raises them once the row count is known.
		m_Flick.SetRect( 0.0f, 0.13f, 1.0f, 1.0f );
		m_Flick.posToOfsY = -ADD_CHILD_OFFSET;
		m_Flick.listOfsYMax = 0;
		m_Flick.max = Vector3.zero;

		//	サムネイル管理生成
		m_MobageThumnailManager = Instantiate( MobageThumnailManagerPrefab ) as MobageThumnailManager;
		// RequestCreateMobageThumnail forwards its requests to this manager, which lives under
		// this object.
		m_MobageThumnailManager.transform.parent = this.transform;
		m_MobageThumnailManager.SetGUICamera( GuiCamera );

		// Each entry ties a State to its init, exec and optional exit handlers; List and
		// ModeChange register no exit handler. The second argument makes GetInfo the first state.
		SetStateFuncs( new StateFuncs[]{
			new StateFuncs( 	(int) State.GetInfo,	InitState_GetInfo,			ExecState_GetInfo,				ExitState_GetInfo ),
			new StateFuncs( 	(int) State.GetProfile,	InitState_GetProfile,		ExecState_GetProfile,			ExitState_GetProfile ),
			new StateFuncs( 	(int) State.GetReqProfile,	InitState_GetReqProfile,ExecState_GetReqProfile,		ExitState_GetReqProfile ),
			new StateFuncs( 	(int) State.List,		InitState_List,				ExecState_List ),
			new StateFuncs( 	(int) State.SearchMenu,	InitState_SearchMenu,		ExecState_SearchMenu,			ExitState_SearchMenu ),
			new StateFuncs( 	(int) State.ModeChange,	InitState_ModeChange,		ExecState_ModeChange ),
			new StateFuncs( 	(int) State.SelectReqFriend,	InitState_SelectReqFriend,	ExecState_SelectReqFriend,	ExitState_SelectReqFriend ),
			new StateFuncs( 	(int) State.SelectReqFriend_Accept,	InitState_SelectReqFriend_Accept,	ExecState_SelectReqFriend_Accept,	ExitState_SelectReqFriend_Accept ),
			new StateFuncs( 	(int) State.AcceptWait,	InitState_AcceptWait,		ExecState_AcceptWait,			ExitState_AcceptWait ),
			new StateFuncs( 	(int) State.AcceptFailed,	InitState_AcceptFailed,	ExecState_AcceptFailed,			ExitState_AcceptFailed ),
			new StateFuncs( 	(int) State.SelectReqFriend_Deny,	InitState_SelectReqFriend_Deny,	ExecState_SelectReqFriend_Deny,	ExitState_SelectReqFriend_Deny ),
		}, (int)State.GetInfo );
	}

	/// <summary>
	/// Update
	/// </summary>
	void Update()
	{
		// State logic runs first each frame. Input is then checked in priority order: home/back
		// button, mode buttons, each live panel, then the flick. The first check that reports true
		// ends input handling for the frame, so a button press never also scrolls the list.
		UpdateState();
		//	ボタン状態変更確認
		if( UpdateHomeButton() ){ return; }
		if( UpdateModeButton() ){ return; }
		//	フレンドパネルの状態変更
		if( null != m_Panel )
		{
			for ( int i = 0; i < m_Panel.Length; i++ )
			{
				if ( m_Panel[i] == null )
				{
					continue;
				}
				// Null slots are rows whose panels have been destroyed or not yet created.
				FriendListPanel	flp = m_Panel[i].GetComponent<FriendListPanel>();
				if ( flp.InputCheck() ){ return; }
			}
		}
		//	フリック
		UpdateFlick();
	}

	/// <summary>
	/// 戻るボタン
	/// </summary>
	bool UpdateHomeButton()
	{
		// Returns true when the screen is being left, so Update skips the rest of that frame's
		// input.
		if( null == m_HomeBtn ){ return false; }

		//	ボタン判定
		m_HomeBtn.InputCheck();
		bool push_back = false;
		bool push_home = false;
		// With IsOtherHome, home loads the HomeMain scene and back closes this list. Otherwise the
		// single home button closes this list.
		if( IsOtherHome )
		{
			push_home = m_HomeBtn.isPushHome;
			push_back = m_HomeBtn.isPushBack;
		}
		else
		{
			push_back = m_HomeBtn.isPushHome;
		}
		if ( push_back )
		{
			// Closing is handed to whichever of HomeMenu or HomeOtherMenu sits on the parent
			// object, so this screen must have a parent transform.
			GameObject	comp = transform.parent.gameObject;
			HomeMenu	hm = comp.GetComponent<HomeMenu>();
			if ( hm )
			{
				hm.FinishFriendList();
			}
			HomeOtherMenu	hom = comp.GetComponent<HomeOtherMenu>();
			if ( hom )
			{
				hom.FinishFriendList();
			}
			return true;
		}
		else if ( push_home )
		{
			//	ホーム移行
			BMApplication.LoadLevel( "HomeMain" );
			return true;
		}
		return false;
	}

	/// <summary>
	/// フリックする
	/// </summary>
	void UpdateFlick()
	{
		// The flick's y position is copied onto the panel root every frame, which scrolls all rows
		// together. ExecState_List then passes the same y to CommonList.
		if( m_Flick && m_PanelRoot )
		{
			m_Flick.InputCheck();
			Vector3	pos = m_PanelRoot.transform.localPosition;
			pos.y = m_Flick.pos.y;
			m_PanelRoot.transform.localPosition = pos;
		}
	}

	/// <summary>
	/// フレンド情報取得
	/// </summary>
	void InitState_GetInfo()
	{
		// A UserID below zero (the -1 default) fetches the player's own list; any other value
		// fetches that user's list.
		m_AppWebFriendList = gameObject.AddComponent<AppWebFriendList>();
		if( m_AppWebFriendList )
		{
			if ( UserID < 0 )
			{
				m_AppWebFriendList.RequestGetFriendList( UserStatus.systemInfo.UserID );
			}
			else
			{
				m_AppWebFriendList.RequestGetFriendList( UserID );
			}
		}
	}
	/// <summary>
	/// フレンド情報取得終了待ち
	/// </summary>
	void ExecState_GetInfo()
	{
		// Completion is polled every frame. Once the fetch is done, the top menu is refreshed from
		// RequestList before ModeChange picks the list to show.
		if( m_AppWebFriendList.IsDone() )
		{
			if( m_TopMenu )
			{
				m_TopMenu.Reset( RequestList );
			}
			ChangeState( (int)State.ModeChange );
		}
	}
	void ExitState_GetInfo()
	{
		// Removes the web component whenever GetInfo is left.
		Destroy( m_AppWebFriendList );
	}

	/// <summary>
	/// モード変更
	/// </summary>
	void InitState_ModeChange()
	{
		// Every mode switch starts from an empty view: the old rows are destroyed with their root,
		// and the scroll limits return to zero until UpdateList sets them again.
		if( m_PanelRoot )
		{
			Destroy( m_PanelRoot );
		}
		if( m_Flick )
		{
			m_Flick.listOfsYMax = 0;
			m_Flick.max = Vector2.zero;
		}
	}
	void ExecState_ModeChange()
	{
		// Normal and Request reuse their cached profile arrays when present and fetch otherwise.
		// Search always opens the search menu and has no cache.
		switch( Mode ){
		case ListMode.Normal:
			if( null == m_ProfileListFriend )
			{
				ChangeState( (int)State.GetProfile );
			}
			else
			{
				m_ProfileListDisp = m_ProfileListFriend;
				ChangeState( (int)State.List );
			}
			break;
		case ListMode.Request:
			if( null == m_ProfileListReq )
			{
				ChangeState( (int)State.GetReqProfile );
			}
			else
			{
				m_ProfileListDisp = m_ProfileListReq;
				ChangeState( (int)State.List );
			}
			break;
		case ListMode.Search:
			ChangeState( (int)State.SearchMenu );
			break;
		}
	}

	/// <summary>
	/// プロフィール情報取得開始
	/// </summary>
	void InitState_GetProfile()
	{
		// Friend IDs come from UserStatus.socialInfo. With no friends, nothing is requested and
		// the display list is cleared.
		int len = UserStatus.socialInfo.GetFriendNum();
		if( 0 >= len )
		{
			m_ProfileListDisp = null;
			return;
		}

		int[] list = new int[len];
		for( int i = 0; i < len; i++ )
		{
			list[i] = UserStatus.socialInfo.GetFriendID( i );
		}

		m_AppWeb = gameObject.AddComponent<AppWebUserProfile>();
		if( m_AppWeb )
		{
			m_AppWeb.RequestGetProfileArray( list );
		}
	}
	/// <summary>
	/// プロフィール情報取得終了待ち
	/// </summary>
	void ExecState_GetProfile()
	{
		// The count is checked again because InitState_GetProfile creates no web component when
		// there are no friends. In that case m_ProfileListFriend stays null, so every return to
		// Normal mode comes back through this state.
		int len = UserStatus.socialInfo.GetFriendNum();
		if( 0 >= len )
		{
			ChangeState( (int)State.List );
			return;
		}

		if( m_AppWeb.IsDone() )
		{
			// The result fills the Normal-mode cache and becomes the displayed list.
			m_ProfileListFriend = m_AppWeb.GetProfileArray();
			m_ProfileListDisp = m_ProfileListFriend;
			ChangeState( (int)State.List );
		}
	}
	/// <summary>
	/// プロフィール情報取得終了待ち
	/// </summary>
	void ExitState_GetProfile()
	{
		Destroy( m_AppWeb );
	}
	void InitState_GetReqProfile()
	{
		// Works like the friend fetch, but the IDs are the pending requests in RequestList. With
		// none, both the request cache and the display list are cleared.
		if( 0 >= RequestList.Length )
		{
			m_ProfileListReq = null;
			m_ProfileListDisp = null;
			return;
		}

		m_AppWeb = gameObject.AddComponent<AppWebUserProfile>();
		if( m_AppWeb )
		{
			m_AppWeb.RequestGetProfileArray( RequestList );
		}
	}
	void ExecState_GetReqProfile()
	{
		// Checked again for the same reason as in ExecState_GetProfile: no request was started
		// when RequestList is empty.
		if( 0 >= RequestList.Length )
		{
			ChangeState( (int)State.List );
			return;
		}

		if( m_AppWeb.IsDone() )
		{
			m_ProfileListReq = m_AppWeb.GetProfileArray();
			m_ProfileListDisp = m_ProfileListReq;
			ChangeState( (int)State.List );
		}
	}
	void ExitState_GetReqProfile()
	{
		Destroy( m_AppWeb );
	}

	/// <summary>
	/// リストを表示
	/// </summary>
	void InitState_List()
	{
		// With nothing to show, the thumbnail cycle is parked at End; otherwise it restarts from
		// row 0. m_Portrait is reset so that it is sized for the new list.
		if( null != m_ProfileListDisp )
		{
			m_ThumnailState = eThumnailState.Init;
		}
		else
		{
			m_ThumnailState = eThumnailState.End;
		}
		m_ThumnailIter = 0;
		m_ThumnailWaitCount = 0;
		m_Portrait = null;
		UpdateList( m_ProfileListDisp );
	}
	void ExecState_List()
	{
		// Thumbnails are handled first. CommonList is then given the root's current y so it can
		// switch rows in or out through OnSwitchActivePanel.
		UpdateThumnail();

		if( null != m_List )
		{
			if( null != m_PanelRoot )
			{
				m_List.Update( m_PanelRoot.transform.localPosition.y );
			}
		}

		// A pending search request is consumed once and opens the search menu.
		if( m_SearchReq )
		{
			m_SearchReq = false;
			ChangeState( (int)State.SearchMenu );
		}
	}

	/// <summary>
	/// 検索メニュー生成
	/// </summary>
	void InitState_SearchMenu()
	{
		// The menu is parented under this screen and uses the same GUI camera.
		m_SearchMenu = Instantiate( FriendListSearchMenuPrefab ) as FriendListSearchMenu;
		if( m_SearchMenu )
		{
			m_SearchMenu.GuiCamera = GuiCamera;
			m_SearchMenu.transform.parent = this.transform;
		}

		//	表示をずらす
		if( m_PanelRoot )
		{
			// The list is pushed 100 world units along x while the menu is open, and
			// ExitState_SearchMenu moves it back by the same amount.
			m_PanelRoot.transform.position += new Vector3( 100.0f, 0.0f, 0.0f );
		}
		m_HomeBtn.Disable();
	}
	/// <summary>
	/// 検索メニュー
	/// </summary>
	void ExecState_SearchMenu()
	{
		if( null == m_SearchMenu )
		{
			ChangeState( (int)State.List );
			return;
		}

		// The home button, disabled on entry, is re-enabled once the menu reports name input.
		if( m_SearchMenu.IsInputName() )
		{
			m_HomeBtn.Enable();
		}

		if ( m_SearchMenu.IsEnd() )
		{
			// The menu's result becomes the displayed list but is stored in neither profile cache.
			m_ProfileListDisp = m_SearchMenu.GetProfileList();
			ChangeState( (int)State.List );
			return;
		}
	}
	void ExitState_SearchMenu()
	{
		// Undoes InitState_SearchMenu's effects, however the state is left.
		if( m_SearchMenu )
		{
			Destroy( m_SearchMenu.gameObject );
		}
		if( m_PanelRoot )
		{
			m_PanelRoot.transform.position -= new Vector3( 100.0f, 0.0f, 0.0f );
		}
		if( m_AppWeb )
		{
			Destroy( m_AppWeb );
		}
		m_HomeBtn.Enable();
	}

	/// <summary>
	/// 直接申請のフレンド選択
	/// </summary>
	void InitState_SelectReqFriend()
	{
		// Button order matters: ExecState_SelectReqFriend maps index 0 to accept, 1 to deny and 2
		// to cancel.
		string[] btnText = new string[]{
			AllText.GetString( AllText.FriendInviteAccept ),
			AllText.GetString( AllText.FriendInviteDeny ),
			AllText.GetString( AllText.CommonCancel ),
		};

		string comment = m_SelectReqFriendPanel.GetAvatarName();
		WindowManage.SetText_TextBtn( string.Format(AllText.GetString(AllText.FriendInviteSelectInfo), comment), btnText, GuiCamera, false );

		WindowManage.ReqOpen();
		int friend_num = UserStatus.socialInfo.GetFriendNum();
		int friend_max = HomeMenu.Info.friend_max;

		// At capacity the accept button is disabled; for example, friend_max 30 with 30 friends
		// leaves only deny and cancel.
		if ( friend_max <= friend_num )
		{
			//	これ以上フレンドを登録できないので承認ボタンを殺す
			WindowManage.SetButtonDisable( 0 );
		}

		// While a dialog is open, the home button and every live panel are disabled so taps cannot
		// reach the list underneath. Each dialog state's exit handler turns them back on.
		SetButtonEnable( false );
	}
	void ExecState_SelectReqFriend()
	{
		// CheckBtnOn gives the pressed button's index; any other value keeps the dialog waiting.
		switch ( WindowManage.CheckBtnOn() ){
		case 0:
			ChangeState( (int)State.SelectReqFriend_Accept );
			break;
		case 1:
			ChangeState( (int)State.SelectReqFriend_Deny );
			break;
		case 2:
			ChangeState( (int)State.List );
			break;
		}
	}
	void ExitState_SelectReqFriend()
	{
		WindowManage.ReqClose();
		SetButtonEnable( true );
	}

	/// <summary>
	/// 直接申請のフレンド選択 承認
	/// </summary>
	void InitState_SelectReqFriend_Accept()
	{
		// Yes/no confirmation: index 0 is yes and 1 is no.
		WindowManage.SetText_YesNo( AllText.GetString( AllText.FriendInviteAcceptQuestion ), GuiCamera, false );
		WindowManage.ReqOpen();
		SetButtonEnable( false );
	}
	void ExecState_SelectReqFriend_Accept()
	{
		switch ( WindowManage.CheckBtnOn() )
		{
		case 0:
			//	yes
			m_AppWebFriendAccept = gameObject.AddComponent<AppWebFriendList>();
			if( m_AppWebFriendAccept )
			{
				m_AppWebFriendAccept.RequestAddFriend( m_SelectReqFriendUserID );
			}
			m_ProfileListReq = null;
			ChangeState( (int)State.AcceptWait );
			break;
		case 1:
			//	no
			ChangeState( (int)State.SelectReqFriend );
			break;
		}
	}
	void ExitState_SelectReqFriend_Accept()
	{
		WindowManage.ReqClose();
		SetButtonEnable( true );
	}

	void InitState_AcceptWait()
	{
	}

	void ExecState_AcceptWait()
	{
		// If the component could not be added, there is nothing to wait for, so the list is
		// rebuilt.
		if( null == m_AppWebFriendAccept )
		{
			ChangeState( (int)State.ModeChange );
			return;
		}

		// failedAdd marks a request that was no longer pending. The ID is removed from RequestList
		// only when the add succeeds.
		if( m_AppWebFriendAccept.IsDone() )
		{
			//	申請が流されている
			if ( m_AppWebFriendAccept.failedAdd )
			{
				ChangeState( (int)State.AcceptFailed );
			}
			else
			{
				DecRequest( m_SelectReqFriendUserID );
				ChangeState( (int)State.ModeChange );
			}
			return;
		}
	}

	void ExitState_AcceptWait()
	{
		Destroy( m_AppWebFriendAccept );
	}

	void InitState_AcceptFailed()
	{
		SetButtonEnable( false );
		// The notice names the requester, taken from the panel kept in SelectReqFriend.
		string avatarName = m_SelectReqFriendPanel.GetAvatarName();
		string comment = string.Format( AllText.GetString( AllText.FriendInviteFailed ), avatarName );
		WindowManage.SetText_OK( comment, GuiCamera, false );
		WindowManage.ReqOpen();
	}

	void ExecState_AcceptFailed()
	{
		// Any button closes the notice. The request cache was already cleared on accept, so
		// ModeChange fetches it again.
		if( 0 <= WindowManage.CheckBtnOn() )
		{
			ChangeState( (int)State.ModeChange );
		}
	}

	void ExitState_AcceptFailed()
	{
		WindowManage.ReqClose();
		SetButtonEnable( true );
	}

	/// <summary>
	/// 直接申請のフレンド選択 拒否
	/// </summary>
	void InitState_SelectReqFriend_Deny()
	{
		WindowManage.SetText_YesNo( AllText.GetString( AllText.FriendInviteDenyQuestion ), GuiCamera, false );
		WindowManage.ReqOpen();
		SetButtonEnable( false );
	}
	void ExecState_SelectReqFriend_Deny()
	{
		switch ( WindowManage.CheckBtnOn() )
		{
		case 0:
			//	yes
			AppWebFriendList	friendWeb = gameObject.AddComponent<AppWebFriendList>();
			if ( friendWeb )
			{
				friendWeb.DeleteFriendRequest( m_SelectReqFriendUserID );
			}
			DecRequest( m_SelectReqFriendUserID );
			m_ProfileListReq = null;
			ChangeState( (int)State.ModeChange );
			break;
		case 1:
			//	no
			ChangeState( (int)State.SelectReqFriend );
			break;
		}
	}
	void ExitState_SelectReqFriend_Deny()
	{
		WindowManage.ReqClose();
		SetButtonEnable( true );
	}

	/// <summary>
	/// Turns the home button and every live panel on or off together; m_Panel must be non-null when
	/// this runs.
	/// </summary>
	void SetButtonEnable( bool flag )
	{
		if( flag )
		{
			m_HomeBtn.Enable();
		}
		else
		{
			m_HomeBtn.Disable();
		}

		for ( int i = 0; i < m_Panel.Length; i++ )
		{
			if ( m_Panel[i] == null )
			{
				continue;
			}
			FriendListPanel	flp = m_Panel[i].GetComponent<FriendListPanel>();
			if ( flp == null )
			{
				continue;
			}
			flp.SetButtonEnable( flag );
		}
	}


	/// <summary>
	/// 上部UI物を生成
	/// </summary>
	void CreateTopObj()
	{
		// The top menu is added as a component on this object and set to the current Mode.
		// HideForOtherHome is called when IsOtherHome is set.
		m_TopMenu = gameObject.AddComponent<FriendListTopMenu>();
		if ( m_TopMenu )
		{
			m_TopMenu.Create( TopUIPrefab, MyName, GuiCamera );
			m_TopMenu.ResetMode( Mode );
			if ( IsOtherHome )
			{
				m_TopMenu.HideForOtherHome();
			}
		}
	}

	/// <summary>
	/// 一覧表示
	/// </summary>
	void UpdateList( UserProfile[] list )
	{
		// A null list (no friends or no requests) builds nothing, so the view stays empty after
		// ModeChange destroyed the old root.
		if( null == list ){ return; }

		if( m_PanelRoot )
		{
			Destroy( m_PanelRoot );
		}
		// A fresh root holds every row, so the flick can scroll them all by moving one transform.
		m_PanelRoot = new GameObject();
		m_PanelRoot.name = "PanelRoot";
		m_PanelRoot.transform.parent = this.transform;
		m_PanelRoot.transform.localPosition = Vector3.zero;

		// Slots start empty and are filled by CreatePanel only when CommonList reports a row
		// active.
		m_Panel = new GameObject[list.Length];

		m_List = new CommonList();
		m_List.Init( 0, 0.2f, list.Length, -1.6f, 0.25f, OnSwitchActivePanel );

		// Scroll limits come from the row count and the 0.2 spacing. listOfsYMax is the count
		// minus 5 (1/0.2), and ReturnBig is given 0 and 0.2×count−1.6. For example, 12 rows give 7
		// and 0.8.
		m_Flick.listOfsYMax = list.Length - (int)( 1.0f / -ADD_CHILD_OFFSET );
		m_Flick.max = new Vector2(0.0f, CommonFunc.ReturnBig( 0.0f, -ADD_CHILD_OFFSET*list.Length-1.6f ) );
	}

	///	<summary>
	///	表示状態切り替わり通知
	///	</summary>
	void OnSwitchActivePanel( int panel_no, bool active )
	{
		// CommonList callback: a row switched active gets a panel built, and a row switched
		// inactive has its panel destroyed.
		if( active )
		{
			CreatePanel( panel_no );
		}
		else
		{
			DestroyPanel( panel_no );
		}
	}

	/// <summary>
	/// パネル生成
	/// </summary>
	void CreatePanel( int panel_no )
	{
		GameObject panel = (GameObject)Instantiate( PanelPrefab );
		if( null == panel ){ return; }
		panel.transform.position = m_PanelRoot.transform.position;
		panel.transform.parent = m_PanelRoot.transform;
		// Rows stack downward from y −0.45 in −0.2 steps; for example, row 3 sits at −0.45 +
		// 3×−0.2 = −1.05 under the root.
		panel.transform.localPosition = new Vector3( -0.01f, -0.45f + panel_no*ADD_CHILD_OFFSET, 0 );


		FriendListPanel flp = panel.GetComponent<FriendListPanel>();
		if( flp )
		{
			// The last argument is true only in Request mode.
			flp.Create( panel_no, m_ProfileListDisp[panel_no], GuiCamera, ListMode.Request == Mode );
		}

		m_Panel[panel_no] = panel;

		//	ゲットモンスター
		GameObject	OtherWaku		= CommonFunc.SearchChild( m_Panel[panel_no], "Waku" );			//	「Waku」モンスターポートレートの「th」
		GameObject	KaoObj			= CommonFunc.SearchChild( m_Panel[panel_no], "Base_Monster " );	//	「Base_Monster」ハイライトで出る「もんスターポートレート」

		//	モンスターアイコンをEmptyにする
		MonsterPortrait.SetEmpty( OtherWaku, KaoObj );
		//	モンスターの位置を考慮するために初期位置を設定する
		Vector3	OtherPos = KaoObj.transform.localPosition;
		// The face is moved slightly forward in z and starts hidden, as does the rank.
		// CreateThumnail reactivates both when the row has a monster.
		OtherPos.z = -0.01f;
		KaoObj.transform.localPosition = OtherPos;
		//	再活性禁止
		CommonFunc.SetActive( KaoObj, false );

		GameObject	RankObj			= CommonFunc.SearchChild( m_Panel[panel_no], "Base_Monster_Rank" );	//	モンスターランク
		CommonFunc.SetActiveRecursively( RankObj, false );

	}

	/// <summary>
	/// パネル破棄
	/// </summary>
	void DestroyPanel( int panel_no )
	{
		// The slot keeps the destroyed object, which Unity compares equal to null, so Update,
		// SetButtonEnable and CreateThumnail skip it.
		Destroy( m_Panel[panel_no] );
	}

	/// <summary>
	/// サムネイル取得
	/// </summary>
	void UpdateThumnail()
	{
		// Each row visit takes five frames: one Init frame builds at most one portrait, then four
		// Wait frames pass. The index wraps to 0 after the last row, so rows that appear later are
		// picked up on a later pass; 10 rows take 50 frames per pass.
		if( null == m_ProfileListDisp ){ return; }

		switch ( m_ThumnailState )
		{
		case eThumnailState.Init:
			CreateThumnail();
			m_ThumnailIter++;
			if ( m_ThumnailIter >= m_ProfileListDisp.Length )
			{
				m_ThumnailIter = 0;
			}
			m_ThumnailState = eThumnailState.Wait;
			m_ThumnailWaitCount = 0;
			break;
		case eThumnailState.Wait:
			m_ThumnailWaitCount++;
			if ( m_ThumnailWaitCount >= 4 )
			{
				m_ThumnailState = eThumnailState.Init;
			}
			break;
		case eThumnailState.End:
			break;
		}
	}

	/// <summary>
	/// サムネイル生成（１回の処理量が多いため毎フレーム１人テクスチャ取得へ修正）
	/// </summary>
	void CreateThumnail()
	{
		if ( null == m_ProfileListDisp )
		{
			return;
		}

		// Rows without a live panel and rows that already have a portrait are skipped. A portrait
		// destroyed along with its parent panel compares equal to null, so a row that comes back
		// gets a new portrait.
		if ( m_ProfileListDisp.Length <= m_ThumnailIter )
		{
			return;
		}

		MonsterInfo my_monster = m_ProfileListDisp[m_ThumnailIter].monster_info;

		// Allocated on first use and sized to the display list; InitState_List sets it back to
		// null for each new list.
		if ( null == m_Portrait )
		{
			m_Portrait = new MonsterPortrait[m_ProfileListDisp.Length];
		}

		if ( null == m_Panel[m_ThumnailIter] )
		{
			return ;
		}

		if ( null != m_Portrait[m_ThumnailIter] )
		{
			return ;
		}

		//	モンスターアイコン設定
		m_Portrait[m_ThumnailIter] = Instantiate(MonsterPortraitPrefab) as MonsterPortrait;
		m_Portrait[m_ThumnailIter].transform.parent = m_Panel[m_ThumnailIter].transform;
		GameObject	OtherWaku		= CommonFunc.SearchChild( m_Panel[m_ThumnailIter], "Waku" );			//	「Waku」モンスターポートレートの「th」
		GameObject	KaoObj			= CommonFunc.SearchChild( m_Panel[m_ThumnailIter], "Base_Monster " );	//	「Base_Monster」ハイライトで出る「もんスターポートレート」
		GameObject	RankObj			= CommonFunc.SearchChild( m_Panel[m_ThumnailIter], "Base_Monster_Rank" );	//	モンスターランク
		// A profile with no monster still gets a portrait object, so the row is not revisited, but
		// its face and rank stay hidden.
		if ( my_monster != null )
		{
			//	アクティブ復帰
			CommonFunc.SetActive( KaoObj, true );
			CommonFunc.SetActiveRecursively( RankObj, true );
			m_Portrait[m_ThumnailIter].Init( OtherWaku, KaoObj, my_monster, MonsterPortrait.eType.Normal );
			// The rank text is "Lv." plus the monster's level, for example Lv.12.
			Tk2dUtil.SetText( RankObj, "Text_Monster_Rank", "Lv." + my_monster.level );
		}
	}

	/// <summary>
	/// モード変更ボタン
	/// </summary>
	bool UpdateModeButton()
	{
		//	ボタン状態更新
		if( null == m_TopMenu ){ return false; }


		//	ボタン状態更新
		int	res = m_TopMenu.UpdateModeButton( ( ( ( m_State == (int)State.List ) ||
		                                        ( ( m_State == (int)State.SearchMenu ) &&
		                                          ( ( m_SearchMenu == null ) || ( m_SearchMenu.IsInputName ()) ) ) ) ) );
		// Mode buttons work only in List, or in SearchMenu once the menu is gone or taking name
		// input. A non-negative result is the chosen mode as an int: the menu is reset, the view
		// is rebuilt through ModeChange, and returning true stops the rest of this frame's input.
		if ( res >= 0 )
		{
			Mode = (ListMode)res;
			m_TopMenu.ResetMode( Mode );
			ChangeState( (int)State.ModeChange );
			return true;
		}

		return false;
	}
}
