/*
 * Runs the home screen as a per-frame state machine: Start registers init, exec and exit functions
 * for each State, Update advances the current one, and the first state builds the sub-menus and
 * then loads the home info JSON into the static HomeMenuInfo. DispLoop is the hub state. Each
 * frame it checks pending popups, completion animations and queued requests in a fixed priority
 * and enters the first that applies. Most popup states turn sub-menu input off on entry and back
 * on at exit, clear what triggered them, and return to DispLoop, whose init pushes s_MenuInfo to
 * every sub-menu again. Main menu buttons arrive through CallbackButtonMenuOn, which acts only in
 * DispLoop and either loads another scene or walks through the confirmation states around quest
 * resume data. Static fields outlive the instance, so other code can queue a storage check or a
 * party opening for the next DispLoop.
 */
using UnityEngine;
using System;
using System.Collections;
using LitJson;

public class HomeMenu : StateBehaviour
{
	/// <summary>
	/// Each value, cast to int, is the id registered in Start and passed to ChangeState; the
	/// Ready/Anim pairs split waiting for HomeSound from playing the animation.
	/// </summary>
	enum State
	{
		WaitInformationPreScene,
		WaitInformation,
		DispLoop,
		
		WarnStartAdv,
		
		LoginBonus,		// ログインボーナス
		LoginStamp,		// ログインボーナススタンプ(連続ログイン)
		Anniversary,	// アニバーサリーログインボーナス
		LoginPrize,		// ログインプライズ
		
		HomeStartNews,	// ホーム起動時表示ページ
		
		MentorHint,		// メンターヒント
		
		EventInfo,
		
		JumpURL,
		
		OpenWebView,
				
		QuestSelect,	// 探索
		WarnResumeData,	// 冒険破棄警告
		QuestResume,	// 冒険の再開
		
		PartyWarn,		// パーティー編成の警告
		FusionWarn,		// 合成の警告
		
		DeleteResumeData,	// 冒険破棄
		
		TutorialMentorCompAnimReady, // チュートリアルクリア
		TutorialMentorCompAnim,
		InviteComplete,
		
		CraftCompAnimReady,	// 錬金完了
		CraftCompAnim,
	}
	
	/// <summary>
	/// Its ordinal indexes warn_text in InitState_WarnStartAdv, so the order NoMonster, StorageMax,
	/// None must match that array; None selects its empty string.
	/// </summary>
	enum WarnAdvType
	{
		NoMonster,
		StorageMax,
		
		None,
	}
	
	/// <summary>
	/// Quest scene loaded from QuestResume; a resumed quest that has reached its target and has
	/// clear condition id 0 loads BattleMain instead.
	/// </summary>
	public const string QuestSceanName = "TansakuMap01" ;
	
	// メンターの完了ムービーの設定
	private const float COMP_ANIM_SEC_1 = 1.5f;
	/// <summary>
	/// Seconds between one title animation ending and the next In; m_CompAnimSec counts toward it
	/// only while IsAnimEnd holds.
	/// </summary>
	private const float COMP_ANIM_SEC_2 = 0.25f;
	/// <summary>
	/// Prefix of the PlayerPrefs keys that mark a completion title as already queued; see
	/// GetMentorCompSaveKey.
	/// </summary>
	private const string MENTOR_COMP_ANIM_SAVE_KEY 	= "MentorCompAnim_ID_";

	
	/// <summary>
	/// Vertical distance that SetOutPos adds to this object's local position and ClearOutPos
	/// subtracts, while a full-screen sheet or animation is shown.
	/// </summary>
	const float	TEMP_MENU_OUT_LEN = 1000.0f;

	/// <summary>
	/// These statics survive destruction of this component, so the last home info and the requests
	/// queued by SetCheckStorageSizeOnOpen and RequestOpenParty carry over a scene reload until
	/// DispLoop consumes them.
	/// </summary>
	static HomeMenuInfo		s_MenuInfo;
	static HomeMenu			s_Instance;
	static bool				s_CheckStorageSize;
	static bool				s_OpenParty;

	public GameObject UIPrefab;
	
	public HomeUserStatusMenu UserStatusMenuPrefab;
	public HomeEventBattleMenu EventBattleMenuPrefab;
	public HomePopupMenu PopupMenuPrefab;
	public HomeMainButtonMenu MainButtonMenuPrefab;
	public HomeNews NewsPrefab;
	public HomePartyUI HomePartyPrefab;
	public FriendList FriendListPrefab;
	public InfoBox InfoBoxPrefab;
	public Tutorial TutorialPrefab;
	public GameObject MsgWindowPrefab;
	public InviteRoot InviteRootPrefab;
	public HomeLoginInfoUI HomeLoginInfoUiPrefab;
	public EventInfoWindow EventInfoWindowPrefab;
	public BMWebView WebViewPrefab;
	public LoginStampSheetUI LoginStampSheetPrefab;
	public AnniversaryLoginBonusUI AnniversaryBonusPrefab;
	public LoginPrizeUI LoginPrizePrefab;
	
	Camera 					m_Camera;
	
	public static HomeMenuInfo Info
	{
		get { return s_MenuInfo; }
	}
	
	/// <summary>
	/// Set in Start and reset to null in OnDestroy, so callers must handle null between scenes.
	/// </summary>
	public static HomeMenu Instance
	{
		get { return s_Instance; }
	}
	
	/// <summary>
	/// Queues a one-shot storage check. The next DispLoop pass that gets past the higher-priority
	/// checks warns if storage_size &lt; item_num, then clears the flag.
	/// </summary>
	public static void SetCheckStorageSizeOnOpen() { s_CheckStorageSize = true; }
	
	/// <summary>
	/// Queues opening the party UI. DispLoop consumes the flag and opens the UI directly or, when
	/// quest resume data is valid, asks first through PartyWarn.
	/// </summary>
	public static void RequestOpenParty() { s_OpenParty = true; }
	
	/// <summary>
	/// Per-user, per-tutorial key: for id 3 it is the prefix, then "3_", then the user id, so
	/// accounts sharing a device are tracked separately.
	/// </summary>
	private string GetMentorCompSaveKey( int id )
	{
		return MENTOR_COMP_ANIM_SAVE_KEY + id + "_" + UserStatus.systemInfo.UserID;
	}
	
	/// <summary>
	/// Static entry point for refreshing the popup menu from s_MenuInfo; it does nothing while no
	/// home menu instance exists.
	/// </summary>
	public static void UpdatePopupMenu()
	{
		if ( null == s_Instance )
		{
			return;
		}
		
		s_Instance.m_PopupMenu.UpdateInfo( s_MenuInfo );
	}
	
	AppWeb 					m_AppWeb;
	/// <summary>
	/// Set by InformationSuccess and polled by ExecState_WaitInformation. An error does not set it,
	/// because InformationError reloads the level.
	/// </summary>
	bool					m_InformationDone;
	bool					m_UpdateMenuDone;
	/// <summary>
	/// Set by DeleteResumeDataSuccess; ExecState_DeleteResumeData waits on it.
	/// </summary>
	bool					m_DeleteResumeDataDone;
	
	/// <summary>
	/// When true, InitState_DispLoop sends RequestTutorialEnd once and clears the flag.
	/// </summary>
	bool					m_TutorialEndLogin;
	
	/// <summary>
	/// Marks that the stamp sheet was shown on this instance, so DispLoop does not reopen it for
	/// the same new_day. A later reopening from the login bonus button gets the MainMenu button
	/// type.
	/// </summary>
	bool					m_LoginStampDone;
	
	AppWebQuest				m_AppWebQuest;
	
	HomeUserStatusMenu 		m_StatueMenu;
	HomeMainButtonMenu 		m_MainButtonMenu;
	HomePopupMenu 			m_PopupMenu;
	HomeEventBattleMenu 	m_EventBattleMenu;
	HomeOldEventAwardMenu 	m_OldAwardMenu;
	InfoBox					m_InfoBox;
	HomePartyUI				m_HomePartyMenu;
	HomeNews 				m_News;
	
	/// <summary>
	/// Chosen before WarnStartAdv is entered; ExitState_WarnStartAdv resets it to None.
	/// </summary>
	WarnAdvType				m_WarnAdvType;
	
	HomeLoginInfoUI			m_LoginUI;
	LoginStampSheetUI		m_LoginStampUI;
	AnniversaryLoginBonusUI	m_AnniversaryUI;
	LoginPrizeUI			m_LoginPrizeUI;
	
	EventInfoWindow			m_EventWnd;
	
	RecvTimerObject			m_RecvTimer;
	
	BMWebView				m_WebView;
	
	Tutorial				m_Tutorial;
	
	HomeInviteComplete		m_InviteComplete;
	
	/// <summary>
	/// True when the banner has a JumpMes confirmation; otherwise ExecState_JumpURL keeps the
	/// button result at 0 and jumps at once.
	/// </summary>
	bool					m_JumpMesDisp;
	
	/// <summary>
	/// Index into home_start_news_data of the page whose jump code request or web view is in
	/// progress. -1 means none, so the next page can be looked up.
	/// </summary>
	int m_HomeStartNewsIdx = -1;
	
	/// <summary>
	/// Holds per-tutorial states parsed from s_MenuInfo.tutorial; both completion-list builders
	/// index StateTbl in step with TutorialData.Tbl.
	/// </summary>
	TutorialAchieve			m_Achieve;
	
	static bool		s_MentorHintFlag = false;
	
	// メンターの完了アニメーション
	int 							m_CallDeleteResumeDataState = (int)State.DispLoop;
	/// <summary>
	/// Index into m_CompAnimTitle of the title being shown; reaching Count ends the sequence.
	/// </summary>
	int 							m_CompAnimIdx;				// どの番号を再生中か
	/// <summary>
	/// Phase 0 waits for the previous animation and the delay, then plays In. Phase 1 waits for In
	/// to end and for a tap, then plays Out and advances the index.
	/// </summary>
	int 							m_CompAnimState;			// ステート
	float							m_CompAnimSec;				// タイムカウンタ
	/// <summary>
	/// Set by the first CheckTutorialMentorCompAnim call, so the mentor titles are built at most
	/// once per instance even when DispLoop is re-entered.
	/// </summary>
	bool 							m_CompAnimPlayFlag;			// 登録された
	/// <summary>
	/// Titles queued for the shared animation object; the mentor and craft sequences both clear and
	/// refill it.
	/// </summary>
	ArrayList 						m_CompAnimTitle = new ArrayList();
	public TutorialMentorCompAnim 	MentorCompAnimPrefab;
	/// <summary>
	/// Single instance created in Start and reused by both sequences; CheckCraftCompAnim rewrites
	/// some of its text children.
	/// </summary>
	TutorialMentorCompAnim 			m_MentorCompAnim;
	
	// 錬金完了
	bool 							m_CrafCompAnimPlayFlag;
	
	/// <summary>
	/// Set by OnApplicationPause and cleared by InformationSuccess. While it is set, DispLoop
	/// refetches home info before any other check.
	/// </summary>
	bool 					m_RequestInformation = false;

	/// <summary>
	/// Stores the camera that windows, web views and scene fades here receive, and passes it to an
	/// intro controller on the same object if one exists.
	/// </summary>
	public void Create( Camera camera )
	{
		m_Camera = camera;

		HomeMenuIntroCtrl intro_ctrl = gameObject.GetComponent<HomeMenuIntroCtrl>();
		if ( intro_ctrl )
		{
			intro_ctrl.guiCamera = camera;
		}
	}

	public Tutorial tutorial
	{
		get { return  m_Tutorial; }
	}
	
	public InfoBox infoBox
	{
		get { return m_InfoBox; }
	}
	
	public HomePartyUI homePartyMenu
	{
		get { return m_HomePartyMenu; }
	}

	public bool updateMenuDone
	{
		get { return m_UpdateMenuDone; }
	}
	
	/// <summary>
	/// Closes the party UI and restores sub-menu input. When the flag is true the whole level
	/// reloads instead of the event battle menu and monster assets being refreshed.
	/// </summary>
	public void FinishParty( bool home_asign_tutorial_finish )
	{
		if ( null == m_HomePartyMenu )
		{
			return;
		}
		
		SetMenuInputEnable( true );
		
		Destroy( m_HomePartyMenu.gameObject );
		
		if ( home_asign_tutorial_finish )
		{
			BMApplication.FadeoutReloadLevel( m_Camera );
			return;
		}
		
		if ( m_EventBattleMenu )
		{
			m_EventBattleMenu.UpdateInfo( s_MenuInfo );
		}
		
		// 汎用モンスターアセットを更新
		HomeRoot.instance.ReloadMonsterAsset();
	}

	/// <summary>
	/// Looks the friend list up among the children because OpenFriendList keeps no reference; with
	/// no list there is nothing to do.
	/// </summary>
	public void FinishFriendList()
	{
		FriendList friendList = gameObject.GetComponentInChildren<FriendList>();
		if ( null == friendList )
		{
			return;
		}
		
		SetMenuInputEnable( true );
		
		Destroy( friendList.gameObject );
	}

	/// <summary>
	/// After the box closes, the popup and status menus are refreshed from s_MenuInfo, the object
	/// OpenInfoBox gave the box as menuInfo.
	/// </summary>
	public void FinishInfoBox()
	{
		if ( null == m_InfoBox )
		{
			return;
		}
		
		SetMenuInputEnable( true );
		
		Destroy( m_InfoBox.gameObject );
		m_InfoBox = null;
		
		if ( m_PopupMenu )
		{
			m_PopupMenu.UpdateInfo( s_MenuInfo );
		}
		
		if ( m_StatueMenu )
		{
			m_StatueMenu.UpdateInfo( s_MenuInfo );
		}
	}

	public void FinishTutorial()
	{
		Tutorial tutorial = gameObject.GetComponentInChildren<Tutorial>();
		if ( null == tutorial )
		{
			return;
		}
		
		SetMenuInputEnable( true );
		
		Destroy( tutorial.gameObject );
	}
	
	public void FinishInviteWnd()
	{
		InviteRoot inviteRoot = gameObject.GetComponentInChildren<InviteRoot>();
		if ( null == inviteRoot )
		{
			return;
		}
		
		SetMenuInputEnable( true );
		
		Destroy( inviteRoot.gameObject );
	}
	
	/// <summary>
	/// Calls ClearButtonX on the main buttons, reloads the level with a fade, then sends the
	/// BMeeLine.CPA call.
	/// </summary>
	public void FinishIntroSequence()
	{
		m_MainButtonMenu.ClearButtonX();
		
		BMApplication.FadeoutReloadLevel( m_Camera );
	
		BMeeLine.CPA("4","0");
	}
	
	public void CreateMonsterThumnail( int idx, MonsterInfo info, GameObject prefab = null )
	{
		if ( null == m_StatueMenu )
		{
			return;
		}
		
		m_StatueMenu.CreateMonsterPortrait( idx, info, prefab );
	}
	
	/// <summary>
	/// Thumbnails go to the status menu, which exists only after CreateMenu has run in the first
	/// state.
	/// </summary>
	public bool IsReadyCreateThumnail()
	{
		return ( null != m_StatueMenu );
	}
	
	/// <summary>
	/// SetOutPos and ClearOutPos must be paired. Each call moves the menu the full 1000 units, so
	/// two SetOutPos calls and one ClearOutPos leave it 1000 units off.
	/// </summary>
	public void SetOutPos()
	{
		gameObject.transform.localPosition += new Vector3( 0, TEMP_MENU_OUT_LEN, 0 );
	}
	
	public void ClearOutPos()
	{
		gameObject.transform.localPosition -= new Vector3( 0, TEMP_MENU_OUT_LEN, 0 );
	}
	
	/// <summary>
	/// Registers the state table and starts in WaitInformationPreScene. The completion animation
	/// object is created once here and shared by every sequence.
	/// </summary>
	void Start()
	{
		s_Instance = this;
		
		SetStateFuncs( new StateBehaviour.StateFuncs[]{
			new StateBehaviour.StateFuncs( (int)State.WaitInformation, InitState_WaitInformation, ExecState_WaitInformation, ExitState_WaitInformation ),
			new StateBehaviour.StateFuncs( (int)State.WaitInformationPreScene, InitState_WaitInformationPreScene, ExecState_WaitInformationPreScene, ExitState_WaitInformationPreScene ),
			
			new StateBehaviour.StateFuncs( (int)State.DispLoop, InitState_DispLoop, ExecState_DispLoop, null ),
			
			new StateBehaviour.StateFuncs( (int)State.WarnStartAdv, InitState_WarnStartAdv, ExecState_WarnStartAdv, ExitState_WarnStartAdv ),
			
			new StateBehaviour.StateFuncs( (int)State.LoginBonus, InitState_LoginBonus, ExecState_LoginBonus, ExitState_LoginBonus ),
			new StateBehaviour.StateFuncs( (int)State.LoginStamp, InitState_LoginStamp, ExecState_LoginStamp, ExitState_LoginStamp ),
			new StateBehaviour.StateFuncs( (int)State.Anniversary, InitState_Anniversary, ExecState_Anniversary, ExitState_Anniversary ),
			new StateBehaviour.StateFuncs( (int)State.LoginPrize, InitState_LoginPrize, ExecState_LoginPrize, ExitState_LoginPrize ),
			
			new StateBehaviour.StateFuncs( (int)State.HomeStartNews, InitState_HomeStartNews, ExecState_HomeStartNews, ExitState_HomeStartNews ),
			
			new StateBehaviour.StateFuncs( (int)State.MentorHint, InitState_MentorHint, ExecState_MentorHint, ExitState_MentorHint ),
			
			new StateBehaviour.StateFuncs( (int)State.EventInfo, InitState_EventInfo, ExecState_EventInfo, ExitState_EventInfo ),
			
			new StateBehaviour.StateFuncs( (int)State.JumpURL, InitState_JumpURL, ExecState_JumpURL, ExitState_JumpURL ),
			
			new StateBehaviour.StateFuncs( (int)State.OpenWebView, InitState_OpenWebView, ExecState_OpenWebView, ExitState_OpenWebView ),
			
			new StateBehaviour.StateFuncs( (int)State.QuestSelect, InitState_QuestSelect, ExecState_QuestSelect, ExitState_QuestSelect ),
			new StateBehaviour.StateFuncs( (int)State.WarnResumeData, InitState_WarnResumeData, ExecState_WarnResumeData, ExitState_WarnResumeData ),
			new StateBehaviour.StateFuncs( (int)State.QuestResume, InitState_QuestResume, ExecState_QuestResume, ExitState_QuestResume ),
			
			new StateBehaviour.StateFuncs( (int)State.PartyWarn, InitState_PartyWarn, ExecState_PartyWarn, ExitState_PartyWarn ),
			new StateBehaviour.StateFuncs( (int)State.FusionWarn, InitState_FusionWarn, ExecState_FusionWarn, ExitState_FusionWarn ),
			
			new StateBehaviour.StateFuncs( (int)State.DeleteResumeData, InitState_DeleteResumeData, ExecState_DeleteResumeData, ExitState_DeleteResumeData ),
			
			// チュートリアルのモーション
			new StateBehaviour.StateFuncs( (int)State.TutorialMentorCompAnimReady, InitState_TutorialMentorCompAnimReady, ExecState_TutorialMentorCompAnimReady, ExitState_TutorialMentorCompAnimReady ),
			new StateBehaviour.StateFuncs( (int)State.TutorialMentorCompAnim, InitState_TutorialMentorCompAnim, ExecState_TutorialMentorCompAnim, ExitState_TutorialMentorCompAnim ),
			
			// 招待
			new StateBehaviour.StateFuncs( (int)State.InviteComplete, InitState_InviteComplete, ExecState_InviteComplete, ExitState_InviteComplete ),
			
			// 錬金
			new StateBehaviour.StateFuncs( (int)State.CraftCompAnimReady, InitState_CraftCompAnimReady, ExecState_CraftCompAnimReady, ExitState_CraftCompAnimReady ),
			new StateBehaviour.StateFuncs( (int)State.CraftCompAnim, InitState_CraftCompAnim, ExecState_CraftCompAnim, ExitState_CraftCompAnim ),
		} , (int)State.WaitInformationPreScene );
		
		m_MentorCompAnim = Instantiate( MentorCompAnimPrefab ) as TutorialMentorCompAnim;
		
		BMeeLine.DAU();
	}

	/// <summary>
	/// Clears the static handle so that UpdatePopupMenu and users of Instance see no menu once this
	/// object is gone.
	/// </summary>
	void OnDestroy()
	{
		s_Instance = null;
	}
	
	// Unity のライフサイクルで使用されているdelegate、disable かつ coroutine が無い時しか呼ばれない。
	// アプリケーションを手動で閉じた場合、サスペンド中に閉じてもOnApplicationPauseは呼ばれない。 
	void OnApplicationPause()
	{
		// サスペンドからの復帰時
		m_RequestInformation = true;
	}
	
	/// <summary>
	/// Runs the current state's exec function once per frame; network callbacks and button
	/// callbacks also switch states through ChangeState.
	/// </summary>
	void Update()
	{
		UpdateState();
	}
	
	#region STATE INFORMATION
	/// <summary>
	/// Fallback fetch of home info with retry enabled, used when no preloaded request is usable or
	/// after a pause. home_main is 0 in the HomeIntro scene and 1 elsewhere.
	/// </summary>
	void InitState_WaitInformation()
	{
		m_InformationDone = false;
		
		m_AppWeb = gameObject.AddComponent<AppWeb>();
		m_AppWeb.CodePath = "Game2/Home/GetHomeMainInfo.php";
		
		WWWForm form = new WWWForm();
		form.AddField("user_id", UserStatus.systemInfo.UserID);
		form.AddField("home_main", BMApplication.GetLoadedLevelName().Equals("HomeIntro") ? 0 : 1 ); 
		m_AppWeb.SetWWWForm( form );
		m_AppWeb.RetryOnError = true;
		
		m_AppWeb.ExecRequest( InformationSuccess, InformationError, true );
	}
	
	void ExecState_WaitInformation()
	{
		if ( m_InformationDone == false )
		{
			return;
		}
		
		ChangeState( (int)State.DispLoop );
	}

	/// <summary>
	/// Removes the AppWeb component added in Init, so repeated fetches after pauses do not pile up
	/// components.
	/// </summary>
	void ExitState_WaitInformation()
	{
		Destroy( m_AppWeb );
	}
	
	/// <summary>
	/// The initial state builds the sub-menus before any data arrives, so they exist for
	/// SetMenuInputEnable and for the status menu use in InitTutorialState.
	/// </summary>
	void InitState_WaitInformationPreScene()
	{
		CreateMenu();
	}
	
	void ExecState_WaitInformationPreScene()
	{
		// Uses the request HomeLoadingProcess started. With none, or with one that failed, it
		// falls back to WaitInformation, which sends its own request; while the request is pending
		// it just waits.
		AppWeb appWeb = HomeLoadingProcess.GetHomeMenuInfo();
		if( null == appWeb )
		{
			ChangeState( (int)State.WaitInformation ) ;
			return;
		}
		
		if ( appWeb.IsDone() == false )
		{
			return;
		}
		
		if ( appWeb.IsError() == true )
		{
			ChangeState( (int)State.WaitInformation );
			return;
		}
		
		// ホーム初期データ取得リクエストは、HomeLoadingProcessで認証の直後に投げるようにした
		// このあたりで取得する処理を書いておく
		string text = HomeLoadingProcess.GetHomeMenuInfoResponse();
		
		// ロードされたので、入力を有効にする
		InformationSuccess( text );
		
		ChangeState( (int)State.DispLoop );
	}
	
	void ExitState_WaitInformationPreScene()
	{
	}
	
	/// <summary>
	/// Runs every time control returns to DispLoop. Every popup or warning that ends therefore
	/// re-runs the parameter version check and refreshes all sub-menus from s_MenuInfo.
	/// </summary>
	void InitState_DispLoop()
	{
		ParamDataVersion.ExecCheck( s_MenuInfo.param_ver, s_MenuInfo.is_beginner, s_MenuInfo.ab_info_ver );
		
		UpdateMenuInfo();
		
		// チュートリアル完了時に送信
		if ( m_TutorialEndLogin )
		{
			MobageBucketTestLogin.RequestTutorialEnd();
			m_TutorialEndLogin = false;
		}
	}

	/// <summary>
	/// Checked top to bottom each frame, and the first match leaves through ChangeState: refetch,
	/// login bonus, stamp, anniversary, prize, start news, mentor hint, invite completion, mentor
	/// and craft animations, storage warning, banner tap, party. Each popup state clears the data
	/// or sets the flag that chose it, so the next pass falls through to the next check.
	/// </summary>
	void ExecState_DispLoop()
	{
		// 復帰時の通信エラー対処
		if( m_RequestInformation )
		{
			ChangeState( (int)State.WaitInformation );
			return;
		}
		
		if ( ( null != s_MenuInfo.login_present ) && ( 0 < s_MenuInfo.login_present.present_normal.Length ) )
		{
			ChangeState( (int)State.LoginBonus );
			return;
		}
		
		// The stamp sheet relies on m_LoginStampDone instead of clearing stamp, because the login
		// bonus button reopens the sheet from that same data.
		if ( ( null != s_MenuInfo.stamp ) && ( 0 < s_MenuInfo.stamp.new_day ) && ( !m_LoginStampDone ) )
		{
			ChangeState( (int)State.LoginStamp );
			return;
		}
		
		if ( ( null != s_MenuInfo.anniversary_bonus ) && ( 0 < s_MenuInfo.anniversary_bonus.data.Length ) )
		{
			ChangeState( (int)State.Anniversary );
			return;
		}
		
		if ( null != s_MenuInfo.prize )
		{
			ChangeState( (int)State.LoginPrize );
			return;
		}
		
		// Start-of-home news pages open in a web view only on device builds; in the web player or
		// the editor they are skipped and home_start_news_data stays set.
		if ( ( ! Application.isWebPlayer ) &&
			 ( ! Application.isEditor )    &&
			 ( null != s_MenuInfo.home_start_news_data ) )
		{
			ChangeState( (int)State.HomeStartNews );
			return;
		}

		// メンターの完了ヒントがあるなら
		if( s_MentorHintFlag )
		{
			ChangeState( (int)State.MentorHint );
			return;
		}
		
		if( null != m_InviteComplete && m_InviteComplete.CheckExistTask() )
		{
			ChangeState( (int)State.InviteComplete );
			return;
		}
		
		if( CheckTutorialMentorCompAnim() )
		{
			ChangeState( (int)State.TutorialMentorCompAnimReady );
			return;
		}
		
		if( CheckCraftCompAnim() )
		{
			ChangeState( (int)State.CraftCompAnimReady );
			return;
		}

		// One-shot check: the flag is cleared and the frame ends whether or not a warning appears.
		// Example: storage_size 100 with item_num 101 shows StorageMax; 100 with 100 shows
		// nothing.
		if ( s_CheckStorageSize )
		{
			if ( s_MenuInfo.storage_size < s_MenuInfo.item_num )
			{
				m_WarnAdvType = WarnAdvType.StorageMax;
				ChangeState( (int)State.WarnStartAdv );
			}

			s_CheckStorageSize = false;
			return;
		}

		// A banner tap counts only while the fader is fully clear. Type 2 opens the invite window
		// unless the login helper starts a request, a non-empty JumpURL goes to JumpURL, an
		// InfoImg opens EventInfo, and the frame ends in every case.
		if ( 0 == HomeRoot.instance.fader.alpha && m_EventBattleMenu && m_EventBattleMenu.IsDownEventInfo() )
		{
			HomeBannerData bannerData = m_EventBattleMenu.nowBannerData;
			
			if ( bannerData.Type == 2 )
			{
				// ログインがリクエストを行ったら遷移しない
				if ( MobageBucketTestLoginAny.RequestAny() )
				{
					return;
				}
				OpenInviteWindow();
			}
			else if ( bannerData.JumpURL != string.Empty )
			{
				// Input stays off through JumpURL and, once confirmed, through the jump code
				// request and OpenWebView; ExitState_JumpURL does not restore it.
				SetMenuInputEnable( false );
				ChangeState( (int)State.JumpURL );
			}
			else if ( bannerData.InfoImg != string.Empty )
			{
				ChangeState( (int)State.EventInfo );
			}
			return;
		}

		// マルチパーティの再表示
		if ( s_OpenParty == true )
		{
			// Cleared before acting, so each request opens the party once. With valid resume data
			// the player must first agree to discard it through PartyWarn.
			s_OpenParty = false;
			if ( QuestResumeData.CheckValid() == false )
			{
				OpenParty();
			}
			else
			{
				ChangeState( (int)State.PartyWarn );
			}
		}
	}

	/// <summary>
	/// Parses the home info JSON with LitJson into the static s_MenuInfo, then spreads it into
	/// global state: coin shop switch, home capacity, invite resends, invite completion messages,
	/// tutorial state, craft and recovery timers, and quest resume data. Both the preloaded
	/// response and this class's own request end here.
	/// </summary>
	void InformationSuccess( string text )
	{
		s_MenuInfo = JsonMapper.ToObject<HomeMenuInfo>(text);
		// ショップ休止判定
		GameGlobalObj.isCoinShopEnable = ( s_MenuInfo.isEnableCoinShop == 1 ) ;
		
		// HomeCapacity is written inside the BeginEdit/EndEdit bracket that UserStatus provides.
		UserStatus.BeginEdit();
		UserStatus.gameInfo.HomeCapacity = s_MenuInfo.home_capacity_max;
		UserStatus.EndEdit();
		
		// 未送信の招待IDリストが残ってたら再送する
		if ( InvitePlatform.CheckHasIDsLocalStorage() )
		{
			// A separate InvitePlatform component resends invite ids left in local storage.
			InvitePlatform invitePf = gameObject.AddComponent<InvitePlatform>();
			if ( invitePf )
			{
				invitePf.ForceSendFromLocalStorage();
			}
		}
		
		// 招待完了メッセージの作成
		m_InviteComplete = gameObject.GetComponent<HomeInviteComplete>();
		if ( null != m_InviteComplete )
		{
			m_InviteComplete.Create( s_MenuInfo.invite_list, s_MenuInfo.invite_msg, m_Camera );
		}

		if ( s_MenuInfo != null )
		{
			InitTutorialState();
			
			if ( s_MenuInfo.craft_timer != null )
			{
				s_MenuInfo.craft_timer.CreateTimer();
			}
			
			// 回復タイマー設定データ生成
			if ( s_MenuInfo.recv_timer_info != null )
			{
				// The timer object is created once as a child and reused on later fetches; only
				// Init runs again with the new timer info.
				if ( m_RecvTimer == null )
				{
					GameObject timerObject = new GameObject("RecvTimer");
					timerObject.transform.parent = transform;
					
					if ( timerObject != null )
					{
						m_RecvTimer = timerObject.AddComponent<RecvTimerObject>();
					}
				}
				
				if ( m_RecvTimer != null )
				{
					m_RecvTimer.Init( s_MenuInfo.recv_timer_info );
				}
			}
			
			QuestResumeData.SetData( s_MenuInfo.quest_resume_data );
			QuestMonsterOwnID.Data.SetData( s_MenuInfo.quset_monster_own_id );
		}
		
		// Setting both flags lets WaitInformation move on and stops DispLoop from refetching after
		// a pause.
		m_InformationDone = true;
		m_RequestInformation = false;

	}

	/// <summary>
	/// Stores the server's intro sequence number and advances it for the HomeMenuInit point; the
	/// advanced number decides whether the info box opens in Present mode. The status menu is
	/// hidden while the intro is unfinished, and a TutorialAchieve component is added on each call
	/// and loaded with the server's tutorial states.
	/// </summary>
	void InitTutorialState()
	{
		switch ( s_MenuInfo.intro_seq )
		{
		// The sequence number picks which BMeeLine.CPA call is sent; other values send none.
		case 1000:
			BMeeLine.CPA("1","0");
			break;
		case 10700:
			BMeeLine.CPA("2","0");
			break;
		case 11400:
			BMeeLine.CPA("3","0");
			break;
		}
		
		IntroSequence.SetSequenceNo( s_MenuInfo.intro_seq );
		IntroSequence.IncreaseSequenceNo( IntroSequence.ExecutePoint.HomeMenuInit );
		
		switch ( IntroSequence.GetSequenceNo() )
		{
		case 10202:
		case 10203:
		case 10702:
		case 10703:
		case 11002:
		case 11003:
		case 11402:
		case 11403:
		case 11702:
		case 11703:
		case 12002:
		case 12003:
		case 12302:
		case 12303:
			// おしらせの表示
			OpenInfoBox( InfoBox.ListMode.Present );
			break;
		}
		
		if( !IntroSequence.CheckFinish() && m_StatueMenu )
		{
			m_StatueMenu.SetEnableVisible( false );
		}
		
		// 状態設定クラス
		m_Achieve = gameObject.AddComponent<TutorialAchieve>();
		if( null == m_Achieve )
		{
			return;
		}
		
		m_Achieve.SetStateText( s_MenuInfo.tutorial );
	}
	
	/// <summary>
	/// Any failure of the home info request reloads the level with a fade instead of leaving the
	/// machine in WaitInformation.
	/// </summary>
	void InformationError( int err_no )
	{
		BMApplication.FadeoutReloadLevel( m_Camera );

		Util.Log( err_no );
	}
	
	/// <summary>
	/// The server answers with player status. Its HP recovery fields refresh the shared recovery
	/// timer info, then local resume data is marked invalid and the wait in
	/// ExecState_DeleteResumeData ends.
	/// </summary>
	void DeleteResumeDataSuccess( string text )
	{
		PlayerStatus playerStatus = JsonMapper.ToObject<PlayerStatus>(text);
		
		HomeMenu.Info.recv_timer_info.Percent		= playerStatus.HPRecvPercent;
		HomeMenu.Info.recv_timer_info.RemainSec		= playerStatus.HPRecvRemainSec;
		HomeMenu.Info.recv_timer_info.IntervalSec	= playerStatus.HPRecvIntervalSec;
		
		QuestResumeData.SetInValid();
		
		m_DeleteResumeDataDone = true;
	}
	
	/// <summary>
	/// Failure abandons the deletion: the spinner and menu input are restored and control returns
	/// to DispLoop without opening the party or fusion screen.
	/// </summary>
	void DeleteResumeDataError( int err_no )
	{
		Util.Log( err_no );
		
		CircleIndicator.SetEnable( false );
		SetMenuInputEnable( true );
		ChangeState( (int)State.DispLoop );
	}
	#endregion

	#region STATE DISPLAY
	/// <summary>
	/// One OK button; the message is chosen from warn_text by m_WarnAdvType's ordinal, in
	/// WarnAdvType order.
	/// </summary>
	void InitState_WarnStartAdv()
	{
		string[] text_list = { "OK" };
		string[] warn_text = { AllText.GetString( AllText.HomeCapacityOverNoMonster ),
							   AllText.GetString( AllText.HomeCapacityOverStorageMax ),
							   string.Empty };
		
		WindowManage.SetText_TextBtn( warn_text[(int)m_WarnAdvType], text_list, m_Camera );
		WindowManage.ReqOpen();
		
		SetMenuInputEnable( false );
	}
	
	void ExecState_WarnStartAdv()
	{
		// CheckBtnOn is negative while no button has been pressed; any index closes the window
		// here.
		int result = WindowManage.CheckBtnOn();
		if ( result < 0 )
		{
			return;
		}
		WindowManage.ReqClose();
		
		ChangeState( (int)State.DispLoop );
	}
	
	void ExitState_WarnStartAdv()
	{
		m_WarnAdvType = WarnAdvType.None;
		
		SetMenuInputEnable( true );
	}
	#endregion
	
	#region STATE LOGIN BONUS
	/// <summary>
	/// Shows the login bonus sheet with input off; the exit clears login_present so that DispLoop
	/// does not show it again.
	/// </summary>
	void InitState_LoginBonus()
	{
		SetMenuInputEnable( false );
		
		m_LoginUI = Instantiate( HomeLoginInfoUiPrefab ) as HomeLoginInfoUI;
		m_LoginUI.transform.parent = transform;
		m_LoginUI.Init( m_Camera, s_MenuInfo.login_present );
	}
	
	void ExecState_LoginBonus()
	{
		if ( m_LoginUI.IsEnd() )
		{
			ChangeState( (int)State.DispLoop );
		}
	}
	
	void ExitState_LoginBonus()
	{
		s_MenuInfo.login_present = null;
		Destroy( m_LoginUI.gameObject );
		
		SetMenuInputEnable( true );
	}
	#endregion
	
	#region STATE LOGIN STAMP
	/// <summary>
	/// Reached from DispLoop for a new stamp day or from the login bonus button. The button type is
	/// Login on the first showing for a new day, and MainMenu once the sheet was shown or when no
	/// new day is pending. The main camera stays off while the sheet is up.
	/// </summary>
	void InitState_LoginStamp()
	{
		SetOutPos();
		
		SetMenuInputEnable( false );
		
		m_LoginStampUI = Instantiate( LoginStampSheetPrefab ) as LoginStampSheetUI;
		m_LoginStampUI.transform.parent = transform;
		
		LoginStampSheetUI.ButtonType butneType = LoginStampSheetUI.ButtonType.Login;
		if ( m_LoginStampDone == true || s_MenuInfo.stamp.new_day == 0 )
		{
			butneType = LoginStampSheetUI.ButtonType.MainMenu;
		}

		m_LoginStampUI.Init( m_Camera, s_MenuInfo.stamp.stamp_data, s_MenuInfo.stamp.next, butneType );
		
		m_LoginStampDone = true;
		
		HomeRoot.instance.MainCamera.enabled = false;
	}
	
	/// <summary>
	/// StartLogin is called every frame once the fade is clear. When the sheet ends, a pending
	/// anniversary bonus is shown directly instead of through DispLoop.
	/// </summary>
	void ExecState_LoginStamp()
	{
		// きりのいい所まで処理を行ったら終了させたいので BMAplicationからHomeRootに移動した FadeAlpha
		if ( HomeRoot.instance.fader.alpha > 0.0f )
			return;
		
		m_LoginStampUI.StartLogin();
		
		if ( m_LoginStampUI.IsEnd() )
		{
			if ( ( null != s_MenuInfo.anniversary_bonus ) && ( 0 < s_MenuInfo.anniversary_bonus.data.Length ) )
			{
				ChangeState( (int)State.Anniversary );
			}
			else
			{
				ChangeState( (int)State.DispLoop );
			}
		}
	}
	
	void ExitState_LoginStamp()
	{
		HomeRoot.instance.MainCamera.enabled = true;
		
		Destroy( m_LoginStampUI.gameObject );
		
		SetMenuInputEnable( true );
		
		ClearOutPos();
	}
	#endregion
	
	#region STATE ANNIVERSARY
	/// <summary>
	/// Shown with the menu moved out; the exit clears anniversary_bonus, which removes the DispLoop
	/// trigger.
	/// </summary>
	void InitState_Anniversary()
	{
		SetOutPos();
		
		SetMenuInputEnable( false );
		
		m_AnniversaryUI = Instantiate( AnniversaryBonusPrefab ) as AnniversaryLoginBonusUI;
		m_AnniversaryUI.transform.parent = transform;
		m_AnniversaryUI.Init( m_Camera, s_MenuInfo.anniversary_bonus );
	}
	
	void ExecState_Anniversary()
	{
		if ( m_AnniversaryUI.IsEnd() )
		{
			ChangeState( (int)State.DispLoop );
		}
	}
	
	void ExitState_Anniversary()
	{
		s_MenuInfo.anniversary_bonus = null;
		
		Destroy( m_AnniversaryUI.gameObject );
		
		SetMenuInputEnable( true );
		
		ClearOutPos();
	}
	#endregion
	
	#region STATE LOGIN PRIZE
	/// <summary>
	/// Follows the same pattern for the prize sheet; clearing prize on exit keeps DispLoop from
	/// reopening it.
	/// </summary>
	void InitState_LoginPrize()
	{
		SetOutPos();
		
		SetMenuInputEnable( false );
		
		m_LoginPrizeUI = Instantiate( LoginPrizePrefab ) as LoginPrizeUI;
		m_LoginPrizeUI.transform.parent = transform;
		m_LoginPrizeUI.Init( s_MenuInfo.prize );
	}
	
	void ExecState_LoginPrize()
	{
		if ( m_LoginPrizeUI.IsEnd() )
		{
			ChangeState( (int)State.DispLoop );
		}
	}
	
	void ExitState_LoginPrize()
	{
		s_MenuInfo.prize = null;
		
		Destroy( m_LoginPrizeUI.gameObject );
		
		SetMenuInputEnable( true );
		
		ClearOutPos();
	}
	#endregion

	#region STATE HOME START NEWS
	/// <summary>
	/// Index -1 tells ExecState_HomeStartNews to look for the next page at once.
	/// </summary>
	void InitState_HomeStartNews()
	{
		SetMenuInputEnable( false );
		
		m_HomeStartNewsIdx = -1;
	}
	
	/// <summary>
	/// Shows pages one at a time. While a web view is open it waits for the view to close.
	/// Otherwise it takes the first entry with a non-empty JumpURL, records its index, requests a
	/// jump code and waits; SuccessGetURLJumpCode_HomeNews blanks that JumpURL so the next scan
	/// moves on. Example: URLs at entries 0 and 2 show page 0, then page 2, then return to
	/// DispLoop.
	/// </summary>
	void ExecState_HomeStartNews()
	{
		if ( null != m_WebView )
		{
			if ( m_WebView.isClose )
			{
				m_WebView.Exit();
				Destroy( m_WebView.gameObject );
				
				m_WebView         = null;
				m_HomeStartNewsIdx = -1;
			}
			else
			{
				return;
			}
		}
			
		if ( m_HomeStartNewsIdx >= 0 )
		{
			return;
		}
		
		for ( int i = 0, count = s_MenuInfo.home_start_news_data.Length ; i < count ; i++ )
		{
			if ( string.Empty == s_MenuInfo.home_start_news_data[i].JumpURL )
			{
				continue;
			}
			
			m_HomeStartNewsIdx = i;
			
			// JumpCodeの発行
			GetURLJumpCode(SuccessGetURLJumpCode_HomeNews );

			// 1件ずつ表示するのでここで抜ける
			return;
		}
		
		if ( m_HomeStartNewsIdx < 0 )
		{
			ChangeState( (int)State.DispLoop );
		}
	}
	
	/// <summary>
	/// Clearing the list removes the DispLoop trigger, including when this state is left through
	/// ErrGetURLJumpCode.
	/// </summary>
	void ExitState_HomeStartNews()
	{
		s_MenuInfo.home_start_news_data = null;
		
		SetMenuInputEnable( true );
	}
	#endregion
	
	#region STATE MENTOR HINT
	void InitState_MentorHint()
	{
	}
	
	void ExecState_MentorHint()
	{
	}
	
	void ExitState_MentorHint()
	{
	}
	#endregion
	
	#region STATE EVENT INFORMATION
	/// <summary>
	/// Opens the event info window only for a banner with an image; otherwise no window is created
	/// and Exec, finding none, returns to DispLoop.
	/// </summary>
	void InitState_EventInfo()
	{
		SetMenuInputEnable( false );
		
		HomeBannerData bannerData = m_EventBattleMenu.nowBannerData;
				
		if ( null != bannerData && string.Empty != bannerData.InfoImg )
		{
			m_EventWnd = Instantiate( EventInfoWindowPrefab ) as EventInfoWindow;
			
			m_EventWnd.Create( m_Camera, bannerData.InfoImgTitle, bannerData.InfoImg, bannerData.InfoImgVer );
		}
	}
	
	void ExecState_EventInfo()
	{
		if ( null == m_EventWnd )
		{
			ChangeState( (int)State.DispLoop );
			return;
		}
		
		if ( m_EventWnd.isClose )
		{
			ChangeState( (int)State.DispLoop );
		}
	}
	
	void ExitState_EventInfo()
	{
		if ( null != m_EventWnd )
		{
			Destroy( m_EventWnd.gameObject );
		}
		
		SetMenuInputEnable( true );
	}
	#endregion
		
	#region STATE JUMP URL
	/// <summary>
	/// With a JumpMes, a Yes/No window asks first; without one, no window opens and the jump goes
	/// ahead.
	/// </summary>
	void InitState_JumpURL()
	{
		SetMenuInputEnable( false );
		
		HomeBannerData bannerData = m_EventBattleMenu.nowBannerData;
				
		m_JumpMesDisp = false;
		
		if ( string.Empty != bannerData.JumpMes )
		{
			m_JumpMesDisp = true;
			
			WindowManage.SetText_YesNo( bannerData.JumpMes, m_Camera );
			
			WindowManage.ReqOpen();
		}
	}
	
	/// <summary>
	/// Result 0, which is also the value used when there is no message, requests a jump code and
	/// returns to DispLoop; the success callback later enters OpenWebView with input still off.
	/// Result 1 restores input. A negative result keeps waiting.
	/// </summary>
	void ExecState_JumpURL()
	{
		int btnRes = 0;
		
		if ( m_JumpMesDisp == true )
		{
			btnRes = WindowManage.CheckBtnOn();
		}
		
		if ( btnRes == 0 )
		{
			if ( m_JumpMesDisp == true )
			{
				WindowManage.ReqClose();
			}
			
			GetURLJumpCode( null );
			ChangeState( (int)State.DispLoop );
		}
		
		if ( btnRes == 1 )
		{
			if ( m_JumpMesDisp == true )
			{
				WindowManage.ReqClose();
			}
			
			SetMenuInputEnable( true );
			ChangeState( (int)State.DispLoop );
		}
	}
	
	void ExitState_JumpURL()
	{
	}
	
	/// <summary>
	/// Shows the spinner and requests a one-time jump code. func picks the success callback and
	/// defaults to SuccessGetURLJumpCode; m_AppWeb is reassigned to a new component.
	/// </summary>
	void GetURLJumpCode( AppWebBase.CallbackSuccessBase func = null )
	{
		CircleIndicator.SetEnable( true );
		
		WWWForm form = new WWWForm();
		form.AddField( "UserID" , UserStatus.systemInfo.UserID ) ;
		
		m_AppWeb = gameObject.AddComponent<AppWeb>();
		m_AppWeb.CodePath = "Game2/Home/GetURLJumpCode.php" ;
		m_AppWeb.FormInfo = form ;
		if ( func == null )
		{
			m_AppWeb.ExecRequest( SuccessGetURLJumpCode, ErrGetURLJumpCode, true );
		}
		else
		{
			m_AppWeb.ExecRequest( func, ErrGetURLJumpCode, true );
		}
	}
	
	/// <summary>
	/// Appends the user id and code as query parameters to the current banner's JumpURL. Example:
	/// JumpURL "P", UserID 5 and Code "ab" give "P?UserID=5&amp;Code=ab". The web view then runs
	/// under OpenWebView.
	/// </summary>
	public void SuccessGetURLJumpCode( string text )
	{
		CircleIndicator.SetEnable( false );
		
		HomeBannerData bannerData = m_EventBattleMenu.nowBannerData;
		
		URLJumpCodeData urlJumpCodeData = JsonMapper.ToObject<URLJumpCodeData>( text );
		
		string url = bannerData.JumpURL + "?" ;
		url = url + "UserID=" + urlJumpCodeData.UserID + "&" ;
		url = url + "Code="   + urlJumpCodeData.Code ;
		
		m_WebView = Instantiate( WebViewPrefab ) as BMWebView;
		m_WebView.Create( url, null );
		
		ChangeState((int)State.OpenWebView );
	}
	
	// ホームが開始される時に表示するニュースのために作ったコールバック
	public void SuccessGetURLJumpCode_HomeNews( string text )
	{
		// Builds the URL the same way from the news entry at m_HomeStartNewsIdx and gives the view
		// the home GUI camera. The machine stays in HomeStartNews, whose exec waits for the view
		// to close.
		CircleIndicator.SetEnable( false );
		
		URLJumpCodeData urlJumpCodeData = JsonMapper.ToObject<URLJumpCodeData>( text );
		
		string url = s_MenuInfo.home_start_news_data[ m_HomeStartNewsIdx ].JumpURL + "?" ;
		url = url + "UserID=" + urlJumpCodeData.UserID + "&" ;
		url = url + "Code="   + urlJumpCodeData.Code ;
		
		m_WebView = Instantiate( WebViewPrefab ) as BMWebView;
		m_WebView.Create( url, HomeRoot.instance.GuiCamera );
		// 表示済みのページは空にしておく
		s_MenuInfo.home_start_news_data[ m_HomeStartNewsIdx ].JumpURL = string.Empty;
	}

	/// <summary>
	/// In HomeStartNews a failed request abandons the remaining pages. Otherwise only input is
	/// restored, since the state already went back to DispLoop.
	/// </summary>
	public void ErrGetURLJumpCode( int err_no )
	{
		CircleIndicator.SetEnable( false );
		
		if ( m_State == (int)State.HomeStartNews )
		{
			ChangeState( (int)State.DispLoop );
		}
		else
		{
			SetMenuInputEnable( true );
		}
	}
	#endregion

	#region STATE OPEN WEBVIEW
	/// <summary>
	/// Both cameras stay off while the web view is up and are turned back on when it closes.
	/// </summary>
	void InitState_OpenWebView()
	{
		HomeRoot.instance.GuiCamera.enabled = false;
		HomeRoot.instance.MainCamera.enabled = false;
		SetMenuInputEnable( false );
	}
	
	void ExecState_OpenWebView()
	{
		if ( m_WebView == null ) 
		{
			ChangeState( (int)State.DispLoop );
			return;
		}
		
		if ( m_WebView.isClose )
		{
			HomeRoot.instance.GuiCamera.enabled = true;
			HomeRoot.instance.MainCamera.enabled = true;
			ChangeState( (int)State.DispLoop );
		}
	}

	/// <summary>
	/// Input stays off when isCallInvite is set; Exit is called and the view destroyed on leaving
	/// this state.
	/// </summary>
	void ExitState_OpenWebView()
	{
		if ( !m_WebView.isCallInvite )
		{
			SetMenuInputEnable( true );
		}
		m_WebView.Exit();
		Destroy( m_WebView.gameObject );
		m_WebView = null;
	}
	#endregion
	
	#region STATE QUEST SELECT
	/// <summary>
	/// Without resume data the quest select scene loads at once and exec stays idle. Otherwise a
	/// three-button window offers continue (0), choose again (1) or close (2).
	/// </summary>
	void InitState_QuestSelect()
	{
		SetMenuInputEnable( false );
		
		if ( QuestResumeData.CheckValid() == false )
		{
			BMApplication.FadeoutLoadLevel( "QuestSelect", m_Camera );
			return;
		}
		
		string [] text_list = { AllText.GetString(AllText.HomeQuestContinue), 
								AllText.GetString(AllText.HomeQuestReselect),
								AllText.GetString(AllText.CommonClose) };
		
		string warn_text = AllText.GetString(AllText.HomeQuestResumeCheck);	

		WindowManage.SetText_TextBtn( warn_text, text_list, m_Camera );
		
		WindowManage.ReqOpen();
	}
	
	void ExecState_QuestSelect()
	{
		if ( QuestResumeData.CheckValid() == false )
		{
			return;
		}
		
		int result = WindowManage.CheckBtnOn();
		if ( result < 0 )
		{
			return;
		}
		WindowManage.ReqClose();

		switch( result )
		{
		case 2:
			ChangeState( (int)State.DispLoop );
			break;
		case 1:
			ChangeState( (int)State.WarnResumeData );
			break;
		case 0:
			ChangeState( (int)State.QuestResume );
			break;
		}
	}
	
	void ExitState_QuestSelect()
	{
		SetMenuInputEnable( true );
	}
	#endregion


	#region STATE WARN RESUME DATA
	/// <summary>
	/// Asks whether to discard the quest resume data; button 0 is Yes and button 1 is No.
	/// </summary>
	void InitState_WarnResumeData()
	{
		SetMenuInputEnable( false );
		
		string [] text_list = { AllText.GetString( AllText.CommonYes ), AllText.GetString( AllText.CommonNo ) };

		string warn_text = AllText.GetString( AllText.HomeQuestDestroyCheck );
		
		WindowManage.SetText_TextBtn( warn_text, text_list, m_Camera );
		WindowManage.ReqOpen();
	}
	
	/// <summary>
	/// On Yes the path depends on the previous state. From QuestSelect the quest select scene
	/// loads; from PartyWarn or FusionWarn that state is recorded and the server deletion starts.
	/// </summary>
	void ExecState_WarnResumeData()
	{
		int result = WindowManage.CheckBtnOn();
		if ( result < 0 )
		{
			return;
		}
		WindowManage.ReqClose();
		
		switch( result )
		{
		case 1:
			ChangeState( (int)State.DispLoop );
			break;
		default:
			if ( m_PrevState == (int)State.QuestSelect )
			{
				BMApplication.FadeoutLoadLevel( "QuestSelect", m_Camera );
			}
			else
			{
				m_CallDeleteResumeDataState = m_PrevState;
				ChangeState( (int)State.DeleteResumeData );
			}
			break;
		}
	}
	
	void ExitState_WarnResumeData()
	{
		SetMenuInputEnable( true );
	}
	#endregion

	#region STATE QUEST RESUME
	/// <summary>
	/// The tutorial quest is used only while the intro is unfinished and no resume data exists:
	/// place and quest both take the tutorial quest id, with difficulty 0. Otherwise the numbers
	/// come from the resume data. The join request goes out whenever the intro is unfinished, and
	/// the restart request otherwise.
	/// </summary>
	void InitState_QuestResume()
	{
		SetMenuInputEnable( false );
		
		// 再開かチュートリアルならば
		if( CheckTutorialQuestOn() && QuestResumeData.CheckValid() == false )
		{
			// チュートリアルのクエスト開始
			QuestMapManage.PlaceNo			 = (int)IntroSequence.GetTutorialQuestID();
			QuestMapManage.QuestNo			 = (int)IntroSequence.GetTutorialQuestID();
			QuestMapManage.QuestDifficulty	 = 0;
		}
		else
		{
			// 冒険再開
			QuestMapManage.PlaceNo			 = QuestResumeData.GetPlaceID();
			QuestMapManage.QuestNo			 = QuestResumeData.GetQuestID();
			QuestMapManage.QuestDifficulty	 = QuestResumeData.GetQuestDifficulty();
		}

		QuestUtil.SetQuestNo( QuestMapManage.QuestNo );
		
		m_AppWebQuest = gameObject.AddComponent<AppWebQuest>();
		if( CheckTutorialQuestOn() )
		{
			m_AppWebQuest.RequestJoinQuest( UserStatus.systemInfo.UserID, QuestMapManage.PlaceNo, QuestMapManage.QuestDifficulty, QuestMonsterOwnID.Data );
		}
		else
		{
			m_AppWebQuest.RequestRestartQuest( UserStatus.systemInfo.UserID );
		}
	}

	/// <summary>
	/// Once the request finishes, the scene is chosen. A resumed quest that reached its target with
	/// clear condition id 0 goes to BattleMain, and every other case goes to the quest map. The
	/// state returns to DispLoop after the load is requested.
	/// </summary>
	void ExecState_QuestResume()
	{
		if ( m_AppWebQuest.IsDone() == false )
		{
			return;
		}
		Destroy( m_AppWebQuest );
		
		if( CheckTutorialQuestOn() && QuestResumeData.CheckValid() == false )
		{
			BMApplication.FadeoutLoadLevel( QuestSceanName, m_Camera );
		}
		else
		{
			if( QuestResumeData.CheckReachTarget() && QuestDataTbl.Instance.GetClearCondID( QuestResumeData.GetQuestID() ) == 0 )
			{
				BMApplication.FadeoutLoadLevel( "BattleMain", m_Camera );
			}
			else
			{
				BMApplication.FadeoutLoadLevel( QuestSceanName, m_Camera );
			}
		}
		
		ChangeState( (int)State.DispLoop );
	}
	
	void ExitState_QuestResume()
	{
		SetMenuInputEnable( true );
	}
	#endregion

	#region STATE PARTY WARN
	/// <summary>
	/// Shown when the party is requested while resume data is valid. Yes (0) leads to the second
	/// confirmation in WarnResumeData; No (1) returns to DispLoop.
	/// </summary>
	void InitState_PartyWarn()
	{
		SetMenuInputEnable( false );

		string warn_text = AllText.GetString( AllText.HomeQuestDestroyCheckForOtherAction );
		WindowManage.SetText_YesNo( warn_text, m_Camera ) ;
		WindowManage.ReqOpen();
	}
	
	void ExecState_PartyWarn()
	{
		int result = WindowManage.CheckBtnOn();
		if ( result < 0 )
		{
			return;
		}

		switch( result )
		{
		case 0:
			WindowManage.ReqClose();
			ChangeState( (int)State.WarnResumeData );
			break;

		case 1:
			WindowManage.ReqClose();
			ChangeState( (int)State.DispLoop );
			break;
		}
	}
	
	void ExitState_PartyWarn()
	{
		SetMenuInputEnable( true );
	}
	#endregion
		
	#region STATE FUSION WARN
	/// <summary>
	/// Same two-step confirmation before fusion. Yes (0) goes to WarnResumeData, which records
	/// FusionWarn as the caller.
	/// </summary>
	void InitState_FusionWarn()
	{
		SetMenuInputEnable( false );

		string warn_text = AllText.GetString( AllText.HomeQuestDestroyCheckForMonsterFusion );
		WindowManage.SetText_YesNo( warn_text, m_Camera ) ;
		WindowManage.ReqOpen();
	}
	
	void ExecState_FusionWarn()
	{
		int result = WindowManage.CheckBtnOn();
		if ( result < 0 )
		{
			return;
		}

		switch( result )
		{
		case 0:
			WindowManage.ReqClose();
			ChangeState( (int)State.WarnResumeData );
			break;

		case 1:
			WindowManage.ReqClose();
			ChangeState( (int)State.DispLoop );
			break;
		}
	}
	
	void ExitState_FusionWarn()
	{
		SetMenuInputEnable( true );
	}
	#endregion
	
	#region STATE DELETE RESUME DATA
	/// <summary>
	/// Sends the server request that clears quest resume data, with the spinner on and input off
	/// until a callback arrives.
	/// </summary>
	void InitState_DeleteResumeData()
	{
		m_DeleteResumeDataDone = false;
		
		m_AppWeb = gameObject.AddComponent<AppWeb>();
		m_AppWeb.CodePath = "Game2/Quest/ClearQuestResumeData.php";
		Util.Log ("InitState_DeleteResumeData");
		WWWForm form = new WWWForm();
		form.AddField("user_id", UserStatus.systemInfo.UserID);
		
		m_AppWeb.SetWWWForm( form );
		
		m_AppWeb.ExecRequest( DeleteResumeDataSuccess, DeleteResumeDataError, true );
		
		CircleIndicator.SetEnable( true );
		SetMenuInputEnable( false );
	}
	
	void ExecState_DeleteResumeData()
	{
		// On a request error the done flag is never set, and the error callback returns to
		// DispLoop instead. The AppWeb request was started with a retry argument.
		if ( m_DeleteResumeDataDone == false )
		{
			return;
		}
		
		CircleIndicator.SetEnable( false );
		// m_CallDeleteResumeDataState, recorded in ExecState_WarnResumeData, decides what follows:
		// FusionWarn goes to the fusion scene, and any other state opens the party UI.
		if ( m_CallDeleteResumeDataState != (int)State.FusionWarn )
		{
			OpenParty();
			ChangeState( (int)State.DispLoop );
		}
		else
		{
			BMApplication.FadeoutLoadLevel( "FusionMain", m_Camera );
			ChangeState( (int)State.DispLoop );
		}
	}
	
	void ExitState_DeleteResumeData()
	{
		Destroy( m_AppWeb );
	}
	#endregion
	
	#region STATE TUTORIAL MENTOR COMP ANIM
	/// <summary>
	/// Moves the menu out and waits for HomeSound to be ready, so the completion sound is not
	/// played too early; the menu moves back in ExitState_TutorialMentorCompAnim.
	/// </summary>
	void InitState_TutorialMentorCompAnimReady()
	{
		SetOutPos();
	}
	
	void ExecState_TutorialMentorCompAnimReady()
	{
		if(HomeSound.isReady())
		{
			ChangeState( (int)State.TutorialMentorCompAnim );
		}
	}
	
	void ExitState_TutorialMentorCompAnimReady()
	{
	}

	void InitState_TutorialMentorCompAnim()
	{
		Util.Log("MENTOR COMP ANIM INIT!!!");
		
		m_CompAnimIdx   = 0;
		m_CompAnimState = 0;
		m_CompAnimSec	= 0.0f;
		
		HomeSound.PlaySE( HomeSound.SE.TutorialComplete );
	}
	
	/// <summary>
	/// Alternates two phases for each title. Example with two titles: In(title 0) after 0.25 s, a
	/// tap plays Out, 0.25 s after that ends In(title 1), a tap plays Out, and once that ends the
	/// index 2 equals Count and control returns to DispLoop. A tap counts only after In has
	/// finished.
	/// </summary>
	void ExecState_TutorialMentorCompAnim()
	{
		switch( m_CompAnimState )
		{
		case 0:	// IN
		{
			if( m_MentorCompAnim.IsAnimEnd() )
			{
				// 終端に達していたならば、画面を抜ける
				if( m_CompAnimIdx >= m_CompAnimTitle.Count )
				{
					ChangeState( (int)State.DispLoop );
					break;
				}
				
				// インウエイト
				m_CompAnimSec += Time.deltaTime;
			}
						
			// インウエイトが流れて、アニメーションが終了しているなら
			if( m_CompAnimSec > COMP_ANIM_SEC_2 )
			{
				m_CompAnimSec 	= 0.0f;
				m_CompAnimState = 1;
				
				// アニメ開始
				m_MentorCompAnim.In( (string)m_CompAnimTitle[m_CompAnimIdx] );
			}
		}
		break;
		
		case 1:	// IDLE → OUT	
		{
			if( m_MentorCompAnim.IsAnimEnd() && GameInput.GetMouseButtonUp( 0, GameInput.Layer.GAME ) )
			{
				m_CompAnimSec 	= 0.0f;
				m_CompAnimState = 0;
				
				// Out
				m_MentorCompAnim.Out();
				
				// 次へ
				m_CompAnimIdx++;
			}
		}
		break;
		
		}
	}
	
	void ExitState_TutorialMentorCompAnim()
	{
		Util.Log("MENTOR COMP ANIM EXIT!!!");
		
		ClearOutPos();
	}
	#endregion
	
	#region STATE INVITE COMPLETE
	/// <summary>
	/// Opens the invite completion display built in InformationSuccess; if the component is
	/// missing, exec returns straight to DispLoop.
	/// </summary>
	void InitState_InviteComplete()
	{
		if( null != m_InviteComplete )
		{
			m_InviteComplete.Open();
		}
	}
	
	void ExecState_InviteComplete()
	{
		if( null == m_InviteComplete ||
		    m_InviteComplete.IsEnd() )
		{
			ChangeState((int)State.DispLoop);
		}
	}
	
	void ExitState_InviteComplete()
	{
	}
	#endregion

	#region COMPLETE ANIM
	/// <summary>
	/// Builds the mentor title list once per instance. The beginner list wins whenever any
	/// unfinished beginner tutorial exists, even if it yields no titles. A title is queued at most
	/// once per user, because its PlayerPrefs key is set to 1 when it is queued, before it is
	/// shown.
	/// </summary>
	bool CheckTutorialMentorCompAnim()
	{
		// 戻るボタンなどで一回表示されてるかもしれないので、表示は一回
		if( m_CompAnimPlayFlag )
		{
			return false;
		}
		m_CompAnimPlayFlag = true;
		
		// ビギナーリストのチェック
		if( CreateBeginnerList() )
		{
			return m_CompAnimTitle.Count > 0;
		}
		
		// 通常リストの作成
		m_CompAnimTitle.Clear();
		// Normal list: each tutorial whose achieve state is BonusExist and whose key is still 0
		// adds its title; the key uses the table index i.
		for( int i = 0; i < TutorialData.Tbl.Length; i++ )
		{
			TutorialData data = TutorialData.Tbl[i];
			
			// ボーナスがあるなら
			if( m_Achieve.StateTbl[i] == TutorialAchieve.State.BonusExist )
			{
				string key = GetMentorCompSaveKey(i);
				// 再生すべきか
				if( PlayerPrefs.GetInt(key ,0) == 0 )
				{
					m_CompAnimTitle.Add( data.TitleText );
					PlayerPrefs.SetInt(key,1);
				}
			}
		}
		return m_CompAnimTitle.Count > 0;
	}
	
	/// <summary>
	/// Finds the lowest BeginnerLv among unfinished beginner tutorials that have a category, and
	/// queues titles only for those at that level that have a bonus and no saved key. Example: A at
	/// level 2 with a bonus, B at level 1 in progress and C at level 1 with a bonus give targets B
	/// and C and bonuses A and C, so only C is queued. Returns whether any such tutorial was found.
	/// </summary>
	bool CreateBeginnerList()
	{
		m_CompAnimTitle.Clear();
		// Starts above any expected level, so the first qualifying tutorial sets it.
		int beginnerLv = 99999;
		
		ArrayList beginnerTarget	= new ArrayList();
		ArrayList beginnerResult	= new ArrayList();

		bool beginnerLvExist = false;
		for( int i = 0; i < TutorialData.Tbl.Length; i++ )
		{
			// データを取得
			TutorialData data = TutorialData.Tbl[i];
			
			// 初心者専用でないなら
			if( data.BeginnerLv < 0 )
			{
				continue;
			}
			
			// メンター専用なら
			if( data.category_idx < 0 )
			{
				continue;
			}
			
			// 完了済みなら
			if( m_Achieve.StateTbl[i] == TutorialAchieve.State.Finish )
			{
				continue;
			}
			
			// ボーナスが取得可能か？
			if( m_Achieve.StateTbl[i] == TutorialAchieve.State.BonusExist )
			{
				beginnerResult.Add( data.id );
			}
			
			//	今回初心者リストに登録されました
			beginnerLvExist = true;
			
			// 同値ならば、リストに追加
			if( beginnerLv == data.BeginnerLv )
			{
				beginnerTarget.Add( data.id );
			}
			// 低い値が見つかったならば、そのレベルをレベルとして更新して、リストを作り直し
			else if( beginnerLv > data.BeginnerLv )
			{
				beginnerTarget.Clear();
				beginnerLv = data.BeginnerLv;
				beginnerTarget.Add( data.id ); 
			}
		}
		
		// Each target id that also appears in beginnerResult adds its title if its key is still 0,
		// and the key is then set.
		for( int i = 0; i < beginnerTarget.Count; i++ )
		{
			int id = (int)beginnerTarget[i];
			
			for( int j = 0; j < beginnerResult.Count; j++ )
			{
				// ボーナス獲得できたなら
				if( id == (int)beginnerResult[j] )
				{
					// 再生すべきか
					string key = GetMentorCompSaveKey(id);
					if( PlayerPrefs.GetInt(key ,0) == 0 )
					{
						Util.Log("GET BONUS!!! BGN!!! = " + TutorialData.Tbl[id].TitleText + " : KEY = " + key );
						m_CompAnimTitle.Add( TutorialData.Tbl[id].TitleText );
						PlayerPrefs.SetInt(key,1);
					}
				}
			}
		}
		return beginnerLvExist;
	}
	#endregion
	
	#region STATE CRAFT COMP ANIM
	/// <summary>
	/// Same ready step as the mentor sequence, used for the craft completion.
	/// </summary>
	void InitState_CraftCompAnimReady()
	{
		SetOutPos();
	}
	
	void ExecState_CraftCompAnimReady()
	{
		if( HomeSound.isReady() )
		{
			ChangeState( (int)State.CraftCompAnim );
		}
	}
	
	void ExitState_CraftCompAnimReady()
	{
	}
	
	void InitState_CraftCompAnim()
	{
		Util.Log("CRAFT COMP ANIM INIT!!!");
		
		m_CompAnimIdx   = 0;
		m_CompAnimState = 0;
		m_CompAnimSec	= 0.0f;
		
		HomeSound.PlaySE( HomeSound.SE.TutorialComplete );
	}
	
	/// <summary>
	/// Runs the mentor animation's two-phase sequence with a single title, the crafted item's name.
	/// When it ends, the craft scene loads instead of control returning to DispLoop.
	/// </summary>
	void ExecState_CraftCompAnim()
	{
		switch( m_CompAnimState )
		{
		case 0:	// IN
		{
			if( m_MentorCompAnim.IsAnimEnd() )
			{
				// 終端に達していたならば、錬金画面にいく
				if( m_CompAnimIdx >= m_CompAnimTitle.Count )
				{
					BMApplication.FadeoutLoadLevel( "CraftMain", m_Camera );
					break;
				}
				
				// インウエイト
				m_CompAnimSec += Time.deltaTime;
			}
			
			// インウエイトが流れて、アニメーションが終了しているなら
			if( m_CompAnimSec > COMP_ANIM_SEC_2 )
			{
				m_CompAnimSec 	= 0.0f;
				m_CompAnimState = 1;
				
				// アニメ開始
				m_MentorCompAnim.In( (string)m_CompAnimTitle[m_CompAnimIdx] );
			}
		}
		break;
		
		case 1:	// IDLE → OUT	
		{
			if( m_MentorCompAnim.IsAnimEnd() && GameInput.GetMouseButtonUp( 0, GameInput.Layer.GAME ) )
			{
				m_CompAnimSec 	= 0.0f;
				m_CompAnimState = 0;
				
				// Out
				m_MentorCompAnim.Out();
				
				// 次へ
				m_CompAnimIdx++;
			}
		}
		break;
		}
	}
	
	void ExitState_CraftCompAnim()
	{
		Util.Log("CRAFT COMP ANIM EXIT!!!");
		
		ClearOutPos();
	}
	
	/// <summary>
	/// Plays once per instance. It needs a craft timer whose countdown reports 0 remaining, and
	/// every sub-menu must accept input, so it does not start over an open window. It queues the
	/// item name as the only title and relabels text children of the shared animation object with
	/// the craft completion strings.
	/// </summary>
	bool CheckCraftCompAnim()
	{
		// 戻るボタンなどで一回表示されてるかもしれないので、表示は一回
		if( m_CrafCompAnimPlayFlag )
		{
			return false;
		}

		// タイマー失敗
		if( HomeMenu.Info.craft_timer == null )
		{
			return false;
		}
		
		// タイマー失敗
		if( HomeMenu.Info.craft_timer.CountTimer == null )
		{
			return false;
		}
		
		// 再生条件がそろっていない
		if( HomeMenu.Info.craft_timer.CountTimer.GetRemainingTime() != 0 )
		{
			return false;
		}
		
		// メニューがすべてOFF(表示は生成されませんが、正常系処理では通過しないように)
		if( !isAllMenuInputEnable() )
		{
			return false;
		}
		
		m_CrafCompAnimPlayFlag = true;
		
		m_CompAnimTitle.Clear();
		ItemData item = ItemTbl.GetData( HomeMenu.Info.craft_timer.ItemID );
		m_CompAnimTitle.Add( item.Base.Name );
		
		// テキスト調整
		Tk2dUtil.SetText(CommonFunc.SearchChildNameStrict(m_MentorCompAnim.gameObject,"Text_02" ),AllText.GetString(AllText.HomeCraftComplete));
		Tk2dUtil.SetText(CommonFunc.SearchChildNameStrict(m_MentorCompAnim.gameObject,"Text_02S"),AllText.GetString(AllText.HomeCraftComplete));
		Tk2dUtil.SetText(CommonFunc.SearchChildNameStrict(m_MentorCompAnim.gameObject,"Text_03" ),AllText.GetString(AllText.HomeCraftCompleteMidashi));
		
		return true;
	}
	#endregion
	
	/// <summary>
	/// Instantiates each sub-menu whose prefab is set, parents it here and initialises it with the
	/// camera and the shared UI root. Info from an earlier visit is pushed at once because
	/// s_MenuInfo is static; on a first visit the menus wait for DispLoop.
	/// </summary>
	void CreateMenu()
	{
		GameObject	uiRoot = Instantiate( UIPrefab ) as GameObject;
		if ( uiRoot )
		{
			uiRoot.transform.parent = transform;
		}
		
		if ( UserStatusMenuPrefab )
		{
			m_StatueMenu = Instantiate( UserStatusMenuPrefab ) as HomeUserStatusMenu;
			if ( m_StatueMenu )
			{
				m_StatueMenu.transform.parent = transform;
				m_StatueMenu.Init( m_Camera, uiRoot );
				
				if ( s_MenuInfo != null )
				{
					m_StatueMenu.UpdateInfo( s_MenuInfo );
				}
			}
		}
		
		if ( EventBattleMenuPrefab )
		{
			m_EventBattleMenu = Instantiate( EventBattleMenuPrefab ) as HomeEventBattleMenu;
			if ( m_EventBattleMenu )
			{
				m_EventBattleMenu.transform.parent = transform;
				m_EventBattleMenu.Init( m_Camera, uiRoot );
				
				if ( s_MenuInfo != null )
				{
					m_EventBattleMenu.UpdateInfo( s_MenuInfo );
				}
			}
		}
		
		if ( uiRoot )
		{
			// The old event award menu is a component on this object and needs the UI root, so it
			// is skipped when the root was not created.
			m_OldAwardMenu = gameObject.AddComponent<HomeOldEventAwardMenu>();
			if( m_OldAwardMenu )
			{
				m_OldAwardMenu.Init( m_Camera, uiRoot );
				
				if( s_MenuInfo != null )
				{
					m_OldAwardMenu.UpdateInfo( s_MenuInfo );
				}
			}	
		}
		
		if ( PopupMenuPrefab )
		{
			m_PopupMenu = Instantiate( PopupMenuPrefab ) as HomePopupMenu;
			if ( m_PopupMenu )
			{
				m_PopupMenu.transform.parent = transform;
				m_PopupMenu.Init( m_Camera, uiRoot );
			}
		}
		
		if ( MainButtonMenuPrefab )
		{
			m_MainButtonMenu = Instantiate( MainButtonMenuPrefab ) as HomeMainButtonMenu;
			if ( m_MainButtonMenu )
			{
				m_MainButtonMenu.transform.parent = transform;
				m_MainButtonMenu.Init( m_Camera, uiRoot, CallbackButtonMenuOn );
			}
		}
		
		if ( NewsPrefab )
		{
			m_News = Instantiate( NewsPrefab ) as HomeNews;
			if ( m_News )
			{
				m_News.transform.parent = transform;
				m_News.Init( uiRoot );
			}
		}
	}
	
	/// <summary>
	/// updateMenuDone turns true after the first refresh and stays true.
	/// </summary>
	void UpdateMenuInfo()
	{
		if ( m_StatueMenu )
		{
			m_StatueMenu.UpdateInfo( s_MenuInfo );
		}
		
		if ( m_EventBattleMenu )
		{
			m_EventBattleMenu.UpdateInfo( s_MenuInfo );
		}
		
		if ( m_PopupMenu )
		{
			m_PopupMenu.UpdateInfo( s_MenuInfo );
		}
		
		if ( m_News )
		{
			m_News.UpdateInfo( s_MenuInfo );
		}
		
		if ( m_MainButtonMenu )
		{
			m_MainButtonMenu.UpdateInfo( s_MenuInfo );
		}
		
		if ( m_OldAwardMenu )
		{
			m_OldAwardMenu.UpdateInfo( s_MenuInfo );
		}
		
		m_UpdateMenuDone = true;
	}

	/// <summary>
	/// Main button presses are ignored unless the machine is idle in DispLoop, so a press during a
	/// popup or request does nothing.
	/// </summary>
	void CallbackButtonMenuOn( int btn_type )
	{
		// ボタンが押されても動作中のチェック
		if ( m_State != (int)State.DispLoop )
		{
			return;
		}
		
		switch ( (HomeMainButtonMenu.BtnType)btn_type )
		{
		case HomeMainButtonMenu.BtnType.Tutorial:
			OpenTutorial();
			break;
		case HomeMainButtonMenu.BtnType.Tansaku:
			// Adventure: no home monsters gives NoMonster; otherwise storage_size < item_num gives
			// StorageMax. Without a warning, an unfinished intro goes straight to the tutorial
			// quest through QuestResume, and any other case goes to QuestSelect.
			m_WarnAdvType = WarnAdvType.None;
			if ( 0 >= HomeUtil.GetHomeMonsterNum() )
			{
				m_WarnAdvType = WarnAdvType.NoMonster;
			}
			else if ( s_MenuInfo.storage_size < s_MenuInfo.item_num )
			{
				m_WarnAdvType = WarnAdvType.StorageMax;
			}
			
			if ( m_WarnAdvType == WarnAdvType.None )
			{
				if( CheckTutorialQuestOn() )
				{
					ChangeState( (int)State.QuestResume );
				}
				else
				{
					ChangeState( (int)State.QuestSelect );
				}
			}
			else
			{
				ChangeState( (int)State.WarnStartAdv );
			}
			break;
		case HomeMainButtonMenu.BtnType.Craft:
			BMApplication.FadeoutLoadLevel( "CraftMain", m_Camera );
			break;
		case HomeMainButtonMenu.BtnType.Summon:
			BMApplication.FadeoutLoadLevel( "MonsterSlotSelect", m_Camera );
			break;
		case HomeMainButtonMenu.BtnType.Fusion:
			// With valid resume data, fusion needs two confirmations, FusionWarn and then
			// WarnResumeData, and the data is deleted before the scene loads.
			if ( QuestResumeData.CheckValid() == false )
			{
				BMApplication.FadeoutLoadLevel( "FusionMain", m_Camera );
			}
			else
			{
				ChangeState( (int)State.FusionWarn );
			}
			break;
		case HomeMainButtonMenu.BtnType.Party:
			// Party only sets the request flag; DispLoop opens the UI on a later frame.
			RequestOpenParty();
			break;
		case HomeMainButtonMenu.BtnType.News:
			OpenInfoBox( InfoBox.ListMode.News );
			break;
		case HomeMainButtonMenu.BtnType.Shop:
			// The shop opens on the special category while ev_battle_event_data is present, and on
			// the regular category otherwise.
			if ( Info.ev_battle_event_data != null )
			{
				ItemShop.openCategory = ItemShop.Category.Special;
			}
			else
			{
				ItemShop.openCategory = ItemShop.Category.Regular;
			}
			BMApplication.FadeoutLoadLevel( "ItemShop", m_Camera );
			break;
		case HomeMainButtonMenu.BtnType.Friend:
			OpenFriendList( FriendList.ListMode.Normal );
			break;
		case HomeMainButtonMenu.BtnType.Invitation:
			// ログインがリクエストを行ったら遷移しない
			if ( MobageBucketTestLoginAny.RequestAny() )
			{
				return;
			}
			OpenInviteWindow();
			break;
		case HomeMainButtonMenu.BtnType.Option:
			BMApplication.FadeoutLoadLevel( "Option", m_Camera );
			break;
		case HomeMainButtonMenu.BtnType.Storage:
			BMApplication.FadeoutLoadLevel( "HomeStorage", m_Camera );
			break;
		case HomeMainButtonMenu.BtnType.Bbs:
			m_StatueMenu.OnBbsButton();
			break;
		case HomeMainButtonMenu.BtnType.Equip:
			EquipChangeMain.instance.StartEquipChange( true );
			EquipChangeMain.instance.SetMonsterInfo( null, null );
			break;
		case HomeMainButtonMenu.BtnType.Club:
			// ボタンが２回押された場合にダイアログが２個生成されてしまう為、その防止
			if ( null == gameObject.GetComponentInChildren<HomeOfficialCircleDialog>() )
			{
				gameObject.AddComponent<HomeOfficialCircleDialog>();
			}
			break;
		// ホーム左上ログインボーナスボタン押下時のアクション
		case HomeMainButtonMenu.BtnType.LobinBonus:
				// Reopens the stamp sheet on demand; if the sheet was already shown,
				// m_LoginStampDone gives it the MainMenu button.
				if ( (int)State.DispLoop == m_State && null != s_MenuInfo.stamp )
					ChangeState( (int)State.LoginStamp );
				break;
		}
	}
	
	/// <summary>
	/// The list is not kept in a field; FinishFriendList finds it again among the children.
	/// </summary>
	void OpenFriendList( FriendList.ListMode mode )
	{
		FriendList friendList = Instantiate( FriendListPrefab ) as FriendList;
		friendList.GuiCamera = m_Camera;
		
		friendList.gameObject.transform.parent = transform;
		friendList.MyName  = s_MenuInfo.name;
		friendList.Mode = mode;
		friendList.RequestList = s_MenuInfo.friend_request;
		
		// メニューのクリック受付停止
		SetMenuInputEnable( false );
	}
	
	/// <summary>
	/// Opened from DispLoop and after resume data is deleted; FinishParty destroys it and restores
	/// input.
	/// </summary>
	void OpenParty()
	{
		m_HomePartyMenu = Instantiate( HomePartyPrefab ) as HomePartyUI;
		if ( null == m_HomePartyMenu )
		{
			return;
		}
		
		m_HomePartyMenu.Init( m_Camera, HomePartyUI.eCallScene.Home );
		m_HomePartyMenu.gameObject.transform.parent = transform;
		
		// メニューのクリック受付停止
		SetMenuInputEnable( false );
	}

	/// <summary>
	/// Returns the opened box, or null with input untouched if instantiation failed; FinishInfoBox
	/// clears m_InfoBox again.
	/// </summary>
	public InfoBox OpenInfoBox( InfoBox.ListMode mode )
	{
		InfoBox infoBox = Instantiate( InfoBoxPrefab ) as InfoBox;
		if ( null == infoBox )
		{
			return null;
		}
		
		infoBox.GuiCamera = m_Camera;
		infoBox.gameObject.transform.parent = transform;

		infoBox.listMode = mode;
		infoBox.menuInfo = s_MenuInfo;

		SetMenuInputEnable( false );
		
		m_InfoBox = infoBox;
		return infoBox;
	}

	public void OpenTutorial()
	{
		m_Tutorial = Instantiate( TutorialPrefab ) as Tutorial;
		if ( null == m_Tutorial )
		{
			return;
		}
		
		m_Tutorial.GuiCamera = m_Camera;
		m_Tutorial.gameObject.transform.parent = transform;
		
		SetMenuInputEnable( false );
	}

	public void OpenInviteWindow()
	{
		InviteRoot invite = Instantiate( InviteRootPrefab ) as InviteRoot;
		if ( null == invite )
		{
			return;
		}
		
		invite.Init( m_Camera );
		invite.gameObject.transform.parent = transform;
		
		SetMenuInputEnable( false );
	}
	
	/// <summary>
	/// True only when all five sub-menus accept input; every one of them must exist, because none
	/// is null-checked.
	/// </summary>
	public bool isAllMenuInputEnable()
	{
		return m_MainButtonMenu.IsEnableInput() && 
			   m_PopupMenu.IsEnableInput() && 
			   m_EventBattleMenu.isEnableInput && 
			   m_StatueMenu.IsEnableInput() && 
			   m_OldAwardMenu.IsEnableInput();
	}
	
	/// <summary>
	/// Switches input on all five sub-menus together, after first clearing any single-button
	/// override; all five must already have been created by CreateMenu.
	/// </summary>
	public void SetMenuInputEnable( bool flag )
	{
		// 演出中はきちん止める
		m_MainButtonMenu.ClearEnableOneButton( false );
		
		m_MainButtonMenu.SetEnableInput( flag );
		m_PopupMenu.SetEnableInput( flag );
		m_EventBattleMenu.SetEnableInput( flag );
		m_StatueMenu.SetEnableInput( flag );
		m_OldAwardMenu.SetEnableInput( flag );
	}

	/// <summary>
	/// The SetMenuInputEnableOnly methods leave only the main button menu enabled and call
	/// EnableOneButton for one button type; Summon passes true where the others pass false.
	/// </summary>
	public void SetMenuInputEnableOnlyTutorial()
	{
		SetOtherMenuInputEnable();

		if ( m_MainButtonMenu )
		{
			m_MainButtonMenu.EnableOneButton( HomeMainButtonMenu.BtnType.Tutorial, false );
		}
	}
	
	
	public void SetMenuInputEnableOnlyParty()
	{
		SetOtherMenuInputEnable();

		if ( m_MainButtonMenu )
		{
			m_MainButtonMenu.EnableOneButton( HomeMainButtonMenu.BtnType.Party, false );
		}
	}

	public void SetMenuInputEnableOnlyAdv()
	{
		SetOtherMenuInputEnable();

		if ( m_MainButtonMenu )
		{
			m_MainButtonMenu.EnableOneButton( HomeMainButtonMenu.BtnType.Tansaku, false );
		}
	}
	
	public void SetMenuInputEnableOnlyCraft()
	{
		SetOtherMenuInputEnable();

		if ( m_MainButtonMenu )
		{
			m_MainButtonMenu.EnableOneButton( HomeMainButtonMenu.BtnType.Craft, false );
		}
	}
	
	public void SetMenuInputEnableOnlyEquip()
	{
		SetOtherMenuInputEnable();

		if ( m_MainButtonMenu )
		{
			m_MainButtonMenu.EnableOneButton( HomeMainButtonMenu.BtnType.Equip, false );
		}
	}
	
	public void SetMenuInputEnableOnlySummon()
	{
		SetOtherMenuInputEnable();

		if ( m_MainButtonMenu )
		{
			m_MainButtonMenu.EnableOneButton( HomeMainButtonMenu.BtnType.Summon, true );
		}
	}
	
	public void SetEnableMenuOneButtonArrow()
	{
		if ( m_MainButtonMenu )
		{
			m_MainButtonMenu.EnableOneButtonArrow();
		}
	}
	
	public void SetEnableMenuOneButtonNew()
	{
		if ( m_MainButtonMenu )
		{
			m_MainButtonMenu.EnableOneButtonNew();
		}
	}
	
	void SetOtherMenuInputEnable()
	{
		if ( m_MainButtonMenu )
		{
			m_MainButtonMenu.SetEnableInput( true );
		}
		if ( m_PopupMenu )
		{
			m_PopupMenu.SetEnableInput( false );
		}
		if ( m_EventBattleMenu )
		{
			m_EventBattleMenu.SetEnableInput( false );
		}
		if ( m_StatueMenu )
		{
			m_StatueMenu.SetEnableInput( false );
		}
		if ( m_OldAwardMenu )
		{
			m_OldAwardMenu.SetEnableInput( false );
		}
	}
	
	#region PRIVATE METHOD

	/// <summary>
	/// True while IntroSequence reports the intro unfinished; it selects the tutorial quest path
	/// both for the adventure button and in QuestResume.
	/// </summary>
	private bool CheckTutorialQuestOn()
	{
		// シーケンスが完了しているか？
		if( IntroSequence.CheckFinish() )
		{
			return false;
		}
		return true;
	}
	
	#endregion
}
