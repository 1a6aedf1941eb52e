/*
 * Builds and runs the menu shown on another user's home screen. Create only stores the camera,
 * menu info and user ID, and Start reads them, so Create must run before Start. Start then
 * instantiates the UI prefab, fills in the texts and sets up the buttons, the small Keijiban, the
 * thumbnail and the open/close panel. Each frame, Update first waits for an equipment change, an
 * open dialog, or a pending FriendRequestSend, FriendRemove or HappyBellSend component, and
 * returns early while any of these is active; otherwise it polls the buttons. Input is gated by
 * m_InputEnableFlag, and actions that take focus pair KeyDisable on m_Keijiban with a later
 * KeyEnable.
 */
using UnityEngine;

/// <summary>
/// 他人のホーム用操作
/// </summary>
public class HomeOtherMenu : MonoBehaviour
{
	// インスタンスアクセス
	static private HomeOtherMenu s_Instance = null;
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null whenever no menu object is alive.
	/// </summary>
	static public HomeOtherMenu instance
	{
		get { return s_Instance; }
	}

	// エディタでアサインするもの
	public GameObject UIPrefab;					// モニュ君のプレハブ
	public CommonHomeButton HomeButtonPrefab;	// ホーム戻るボタンのプレハブ
	public MonsterPortrait MonsterPortraitPrefab;
	public FriendList FriendListPrefab;
	public MobageThumnail MobageThumnailPrefab;	// サムネイル用プレハブ
	/// <summary>
	/// The small Keijiban, created in SetEnableSimpleKeijiban and kept in m_Keijiban.
	/// </summary>
	public KeijibanHone KeijibanPrefab;	///< ホーム掲示板のプレハブ
	/// <summary>
	/// Instantiated only when the Keijiban button is pressed; the result is held in m_KeijibanFull.
	/// </summary>
	public Kejiban KeijibanFullPrefab;	///< ホーム掲示板のプレハブ

	// 表示オブジェクト
	GameObject			m_UIObj;
	/// <summary>
	/// Passed to every button, the dialogs, the thumbnail and the level loads, so it must be set
	/// through Create before Start.
	/// </summary>
	Camera				m_Camera;
	CommonHomeButton	m_HomeBtn;
	MobageThumnail		m_Thumnail;
	MonsterPortrait		m_Portrait;
	CommonUIButton		m_ButtonFriend;
	OtherHomeMenuInfo	m_MenuInfo;		// 表示する情報
	/// <summary>
	/// Target user of friend requests, removals and bell sends.
	/// </summary>
	int					m_UserID;		// 表示するユーザID

	// 送り済みのしあわせの鈴送り件数
	int					m_MyGold =0;
	/// <summary>
	/// Derived as bell_info.point / 100 with integer division, so a point value of 350 shows 3.
	/// </summary>
	int					m_HappyBellCount =0;
	CommonUIButton		m_ButtonBell;
	CommonUIButton		m_ButtonBellInfo;
	tk2dAnimatedSprite	m_BellAnim;

	// しあわせの鈴最近送った人
	CommonUIButton[]	m_ButtonHistory;

	CommonUIButton		m_ButtonKeijiban;
	GameObject			m_KeijibanNumObj;
	CommonUIButton		m_ButtonFriendList;

	GameObject	m_Team;
	// 掲示板
	KeijibanHone		m_Keijiban;
	/// <summary>
	/// Non-null while a full Keijiban exists; it blocks the back button and stops a second one from
	/// opening.
	/// </summary>
	Kejiban m_KeijibanFull = null;
	// フレンドリスト
	FriendList			m_FriendList;

	// 制御フラグ
	bool	m_WindowFlag;						// ダイアログ表示中
	/// <summary>
	/// Marks the open dialog as the yes/no removal prompt, so CheckWindow knows an answer of 0 must
	/// send FriendRemove.
	/// </summary>
	bool	m_FriendRemoveFlag;					// フレンド解除用アンケート中
	/// <summary>
	/// Each of these three components is non-null only while its request is pending, and Update is
	/// blocked until it is destroyed.
	/// </summary>
	FriendRequestSend	m_FriendRequestSend;
	FriendRemove		m_FriendRemove;
	HappyBellSend		m_HappyBellSend;

	// 開閉UI
	GameObject		m_OpenCloseObj;
	CommonUIButton	m_OpenBtn;
	CommonUIButton	m_CloseBtn;
	Vector3			m_OpenPos;
	/// <summary>
	/// Set 10 units higher in local y than m_OpenPos by CreateOpenCloseButton.
	/// </summary>
	Vector3			m_ClosePos;
	bool			m_OpenCloseFlag;

	CommonUIButton	m_ButtonSoubi;
	/// <summary>
	/// True from a Soubi button press until EquipChangeMainOther reports isWait, and during that
	/// time Update handles nothing else.
	/// </summary>
	bool	m_ChangeEquip =false;

	// 入力受付
	bool	m_InputEnableFlag = true;


	/// <summary>
	/// 作る
	/// </summary>
	void Start()
	{
		// モニュ君を作る
		m_UIObj = Instantiate(UIPrefab) as GameObject;
		if( m_UIObj ) {
			m_UIObj.transform.parent = this.transform;
		}

		// この人のホーム
		Tk2dUtil.SetText( CommonFunc.SearchChild(m_UIObj, "Base_PC_Name01"),
						"Text_PC_Name", string.Format(AllText.GetString(AllText.HomeOwner),m_MenuInfo.name) );

		// ホームボタンを作る
		m_HomeBtn = Instantiate(HomeButtonPrefab) as CommonHomeButton;
		if(m_HomeBtn) {
			m_HomeBtn.transform.parent = this.transform;

			// 「MyPage」 or自分から直接来たら戻るボタンはオフ
			if (BMApplication.GetPrevLevelName() == "HomeMain" ||
				BMApplication.GetPrevLevelName() == "HomeOther") {
				m_HomeBtn.Create(CommonHomeButton.eType.OnlyHomeButton,m_Camera);
			} else {
				m_HomeBtn.Create(CommonHomeButton.eType.HomeAndBackButton,m_Camera);
			}
		}

		// 掲示板
		SetEnableSimpleKeijiban(true);

		// サムネイルを作る
		CreateUserThumnail();

		// しあわせのベルを作る
		CreateHappyBell();

		// ステータスメニュー
		CreateStatusMenu();

		// フレンド関係ボタン
		CreateFriendButton( m_MenuInfo.isfriend, m_MenuInfo.isFriendReq );

		CreateSoubiButton();

		// Runs last and leaves the panel closed.
		CreateOpenCloseButton();
	}

	/// <summary>
	/// インスタンス設定
	/// </summary>
	void Awake ()
	{ 
		// Awake runs before Start, so other objects can reach the instance from their own Start.
		s_Instance = this;
	}

	/// <summary>
	/// インスタンスからクリア
	/// </summary>
	void OnDestroy ()
	{ 
		s_Instance = null;
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// 初期化
	/// </summary>
	public void Create( Camera camera , OtherHomeMenuInfo menu_info, MonsterInfo[] monster_info, int user_id )
	{
		// Only stores values and builds nothing; Start depends on these fields being set.
		m_Camera	= camera;
		m_MenuInfo	= menu_info;
		m_UserID = user_id;
	}

	/// <summary>
	/// サムネイルを作る
	/// </summary>
	void CreateUserThumnail()
	{
		GameObject baseObj = CommonFunc.SearchChild(m_UIObj, "Dammy_MobaAva" );
		if(null == baseObj) { return; }

		// 非モバゲーユーザならそもそものInactive
		if (TemporaryUser.OFS <= m_MenuInfo.platform_id) {
			CommonFunc.SetActiveRecursively(baseObj, false);
			return;
		}

		m_Thumnail = Instantiate(MobageThumnailPrefab) as MobageThumnail;
		if(null == m_Thumnail) { return; }

		m_Thumnail.GuiCamera = m_Camera;

		// The download is anchored to the Dammy_MobaAva object found above.
		m_Thumnail.StartDownload( m_MenuInfo.platform_id, baseObj );
	}

	/// <summary>
	/// ステータスメニュー
	/// </summary>
	void CreateStatusMenu()
	{
		GameObject uiObj = m_UIObj;
		m_Team = CommonFunc.SearchChildNameStrict(m_UIObj, "Team");

		// 名前
		Tk2dUtil.SetText( CommonFunc.SearchChild(uiObj, "Base_PC_Name"),
						  "Text_PC_Name", m_MenuInfo.name );
		// ランク
		Tk2dUtil.SetText( CommonFunc.SearchChild(uiObj, "Base_PC_Rank"),
						"Text_PC_Rank", string.Format(AllText.GetString(AllText.CommonRank), m_MenuInfo.rank) );

		//-----------------------------------------
		// フレンド数
		Tk2dUtil.SetText( CommonFunc.SearchChild(uiObj, "Btn_Friend"),
				"Text_NoFriend", m_MenuInfo.friend_num.ToString() + "/" + m_MenuInfo.friend_max.ToString() );

		// しあわせの鈴
		m_HappyBellCount = m_MenuInfo.bell_info.point / 100;
		Tk2dUtil.SetText( CommonFunc.SearchChild(uiObj, "Status_09"),
						  "Text_Btn", m_HappyBellCount.ToString() );

		//-----------------------------------------
		// 掲示板
		m_ButtonKeijiban = new CommonUIButton();

		// Buttons follow one pattern: Btn_Push receives the hit and the base object is passed as
		// the displayed object.
		GameObject baseObj = CommonFunc.SearchChild(uiObj, "Btn_Keijiban");		// ベースオブジェクト
		GameObject callbackObj = CommonFunc.SearchChild(baseObj, "Btn_Push");	// コールバック用
		m_ButtonKeijiban.Create( m_Camera, callbackObj, null, baseObj );

		m_KeijibanNumObj = CommonFunc.SearchChild(baseObj, "Base_Number");
		// The count badge and the new icon start hidden.
		CommonFunc.SetActiveRecursively(m_KeijibanNumObj, false);

		CommonFunc.SearchChildAndActive(baseObj, "Icon_New", false);

		Tk2dUtil.SetText(baseObj, "Text_Btn", 
						AllText.GetString(AllText.CommonKeijiban));

		//-----------------------------------------
		// フレンド
		m_ButtonFriendList = new CommonUIButton();
		
		baseObj = CommonFunc.SearchChild(uiObj, "Btn_Friend");								// ベースオブジェクト
		callbackObj = CommonFunc.SearchChild(baseObj, "Btn_Push");	// コールバック用
		m_ButtonFriendList.Create( m_Camera, callbackObj, null, baseObj );

		Tk2dUtil.SetText(baseObj, "Text_Btn", 
						AllText.GetString(AllText.HomeButtonFriend));

		CommonFunc.SearchChildAndActive(baseObj, "Icon_New", false);

		// イベントバトル用の表示
		CreateEventBattleIcon(m_MenuInfo.ev_battle_ranking);

		// 大陸シリーズによるチーム用の表示
		CreateEventBattleTeamIcon(m_MenuInfo.ev_battle_team);
	}

	/// <summary>
	/// ランキングアイコンの設置
	/// </summary>
	void CreateEventBattleIcon(HomeMenuRankingInfo ranking_info)
	{
		GameObject baseObj = CommonFunc.SearchChild(m_UIObj, "Btn_DaitoubatsuTop");
		if(null == ranking_info)
		{
			// 開催されていない場合
			CommonFunc.SetActiveRecursively(baseObj, false);
			return;
		}
		else
		{
			// 開催中の場合
			CommonFunc.SetActiveRecursively(baseObj, true);
			// A negative MyRank shows the points with the no-entry text and clears the third line;
			// otherwise EntryNum and MyRank are passed as format arguments 0 and 1.
			if(ranking_info.MyRank < 0)
			{
				//　エントリーしていない場合
				Tk2dUtil.SetText(baseObj,"Text_News4", ranking_info.Point.ToString()+ranking_info.UnitName);
				Tk2dUtil.SetText(baseObj,"Text_News2", AllText.GetString(AllText.HomeEventNoEntry));
				Tk2dUtil.SetText(baseObj,"Text_News ", string.Empty);

			}
			else
			{
				// エントリーしている場合
				Tk2dUtil.SetText(baseObj,"Text_News4", ranking_info.Point.ToString()+ranking_info.UnitName);
				Tk2dUtil.SetText(baseObj,"Text_News2", AllText.GetString(AllText.HomeEventEntry));
				Tk2dUtil.SetText(baseObj,"Text_News ", string.Format(AllText.GetString(AllText.HomeEventRanking),ranking_info.EntryNum,ranking_info.MyRank));
			}
		}
	}

	/// <summary>
	/// チームへの所属状況を表すアイコンの設置
	/// </summary>
	void CreateEventBattleTeamIcon(int IconNo)
	{
		// A negative IconNo hides m_Team and skips the sprite lookup.
		if(IconNo < 0)
		{
			CommonFunc.SetActiveRecursively(m_Team, false);
			return;
		}
		else
		{
			CommonFunc.SetActiveRecursively(m_Team, true);

			tk2dSprite icon = CommonFunc.SearchChild(m_Team, "Icon_Team ").GetComponent<tk2dSprite>();
			string icon_name = string.Empty;
			// Values 0 to 9 each map to a colour sprite name; any other value leaves icon_name
			// empty before the lookup.
			switch(IconNo)
			{
				case 0: icon_name = "Icon_Black"; break;
				case 1: icon_name = "Icon_Pink"; break;
				case 2: icon_name = "Icon_Purple"; break;
				case 3: icon_name = "Icon_Blue"; break;
				case 4: icon_name = "Icon_LightBlue"; break;
				case 5: icon_name = "Icon_Green"; break;
				case 6: icon_name = "Icon_YellowGreen"; break;
				case 7: icon_name = "Icon_Yellow"; break;
				case 8: icon_name = "Icon_Orange"; break;
				case 9: icon_name = "Icon_Red"; break;
			}
			icon.spriteId = CommonFunc.SearchSpriteID(icon.Collection.spriteDefinitions, icon_name);
		}
	}

	/// <summary>
	/// 星＋ まで
	/// </summary>
	void SetRarityPlus(GameObject baseObj,int rp)
	{
		GameObject plus1 = CommonFunc.SearchChild(baseObj, "Puls01" );
		GameObject plus2 = CommonFunc.SearchChild(baseObj, "Puls02" );

		// rp 0 hides both plus marks and rp 1 shows only the first; every other value, negatives
		// included, shows both.
		if( rp == 0 ) {
			CommonFunc.SetActiveRecursively( plus1, false );
			CommonFunc.SetActiveRecursively( plus2, false );
		}
		else
		if( rp == 1 ) {
			CommonFunc.SetActiveRecursively( plus1, true );
			CommonFunc.SetActiveRecursively( plus2, false );
		}
		else {
			CommonFunc.SetActiveRecursively( plus1, true );
			CommonFunc.SetActiveRecursively( plus2, true );
		}
	}

	/// <summary>
	/// 幸せの鈴
	/// </summary>
	void CreateHappyBell()
	{
		//-----------------------------------------
		// HappyBellの履歴
		GameObject	main_obj = CommonFunc.SearchChild(m_UIObj, "Btn_Bell ");
		Tk2dUtil.SetText(main_obj,"Text_01",AllText.GetString(AllText.OtherHomeHappyBellPer));
		// The literal 100 is the same amount OnPushBell requires of m_MyGold.
		Tk2dUtil.SetText(main_obj,"Text_02","100");
		Tk2dUtil.SetText(main_obj,"Text_03",AllText.GetString(AllText.OtherHomeOwnMoney));
		m_ButtonBell = new CommonUIButton();
		if(m_ButtonBell == null) { return; }
		GameObject		cb_gameobj = CommonFunc.SearchChild(main_obj, "Btn_Push");
		m_ButtonBell.Create( m_Camera, cb_gameobj, null, main_obj );
		// No push sound is played here because OnPushBell plays the HappyBell sound itself.
		m_ButtonBell.PushSE = eCommonSE.Max; // Max -> 決定音なし

		//-----------------------------------------
		// ベルの説明
		GameObject base_obj = CommonFunc.SearchChild(m_UIObj,"Btn_HowAboutBell");
		m_ButtonBellInfo = new CommonUIButton();
		if(m_ButtonBellInfo == null) { return; }
		GameObject cb_gameobj2 = CommonFunc.SearchChild(base_obj,"Btn_Push");
		m_ButtonBellInfo.Create( m_Camera, cb_gameobj2, null, base_obj );
		Tk2dUtil.SetText(base_obj
						, "Text_Btn"
						, AllText.GetString(AllText.OtherHomeHappyBellBtnText));


		//-----------------------------------------
		// ベルのアニメ
		m_BellAnim = main_obj.GetComponent< tk2dAnimatedSprite >();
		// Autoplay is turned off and the animation stopped so it only plays from OnPushBell.
		if(m_BellAnim) {
			m_BellAnim.playAutomatically = false;
			m_BellAnim.Stop();
		}

		//-----------------------------------------
		// ボタン表示機能
		RefleshHappyBell(m_MenuInfo.my_gold ,m_MenuInfo.bell_info);
	}

	/// <summary>
	/// しあわせの鈴
	/// </summary>
	public void RefleshHappyBell(int my_gold, OtherHomeMenuInfo.HappyBellInfo bell_info)
	{
		// Storing bell_info back into m_MenuInfo keeps OnPushHistory indexing the same recent_list
		// that built the history buttons.
		m_MenuInfo.bell_info = bell_info;
		m_MyGold = my_gold;

		//-----------------------------------------
		// 自分の元締め等の表示
		Tk2dUtil.SetText(m_UIObj, "Text_04", m_MyGold.ToString());

		//-----------------------------------------
		// ベルを送ったタイミング
		string[] baseObjtList = { "Log_Parts01", 
								  "Log_Parts02",
								  "Log_Parts03",
								  "Log_Parts04",
								  "Log_Parts05",};

		// The array is created once and reused on later refreshes.
		if( m_ButtonHistory == null ) { m_ButtonHistory = new CommonUIButton[baseObjtList.Length]; }

		// 遷移ボタン
		for( int i=0;i<baseObjtList.Length;i++ )
		{
			// Each slot is cleared first so buttons from an earlier refresh are not polled after
			// their row is hidden.
			m_ButtonHistory[ i ] = null;

			GameObject		baseObj = CommonFunc.SearchChild( m_UIObj, baseObjtList[ i ] );
			if( baseObj == null ) { continue; }

			// Only the first five entries are shown; with three entries, rows 01 to 03 are filled
			// and rows 04 and 05 are hidden.
			if (i < bell_info.recent_list.Length) {
				CommonFunc.SetActiveRecursively( baseObj, true );

				int index = i;
				// 日時
				Tk2dUtil.SetText( baseObj, "Text_01", bell_info.recent_list[index].time_text );

				// ベルを送った回数
				int totalCnt = bell_info.recent_list[index].total_cnt;
				// A count of zero or less hides Text_02 instead of showing a number.
				if (0 < totalCnt) {
					Tk2dUtil.SetText(baseObj,"Text_02", string.Format(AllText.GetString(AllText.CommonCount), totalCnt));
				} else {
					CommonFunc.SetActiveRecursively(CommonFunc.SearchChild(baseObj, "Text_02"), false);
				}

				// 名前
				Tk2dUtil.SetText( baseObj, "Text_03", bell_info.recent_list[index].user_name );

				// サムネイルボタン
				m_ButtonHistory[ i ] = new CommonUIButton();
				m_ButtonHistory[ i ].CreateSimple(	m_Camera, 
													CommonFunc.SearchChild(baseObj, "PartsB01") );
			} else {
				// 表示しない。
				CommonFunc.SetActiveRecursively( baseObj, false );
			}
		}

		GameObject textHead = CommonFunc.SearchChild(m_UIObj, "Text_BellRireki");
		if( textHead )
		{
			Tk2dUtil.SetText( textHead, AllText.GetString(AllText.HappyBellHead) );
		}
	}

	/// <summary>
	/// 更新
	/// </summary>
	void Update()
	{
		// While the equipment change runs, only isWait is watched; once it is true, the menu moves
		// back and the Keijiban keys are re-enabled.
		if( m_ChangeEquip )
		{
			if( EquipChangeMainOther.instance.isWait )
			{
				if (null != m_Keijiban) {
					m_Keijiban.KeyEnable();
				}

				EquipSceneMenuOff(false);
				m_ChangeEquip = false;
			}
			return;
		}

		// ダイアログ管理
		if( CheckWindow() ) { return; }

		// フレンド申請
		if( UpdateFriendRequest() ) { return; }

		// フレンド解除
		if( UpdateFriendRemove() ) { return; }

		// おくる
		if( UpdateHappyBell() ) { return; }

		//-----------------------
		UpdateHomeButton();
		UpdateFriendButton();
		UpdateBellButton();

		UpdateKeijibanButton();
		UpdateFriendListButton();
		UpdateSoubiButton();

		UpdateOpenCloseButton();
	}

	/// <summary>
	/// ダイアログ表示中の入力処理
	/// </summary>
	bool CheckWindow()
	{
		if( !m_WindowFlag ) { return false; }

		// Returns the index of the pressed dialog button, or a negative value while none has been
		// pressed.
		int num = WindowManage.CheckBtnOn();

		if(0 <= num)
		{
			WindowManage.ReqClose();
			m_WindowFlag = false;
			m_InputEnableFlag = true;

			if(m_FriendRemoveFlag)
			{
				m_FriendRemoveFlag = false;

				// Only the removal prompt acts on the answer, and only index 0 sends the removal;
				// any other dialog just closes.
				if(0 == num)
				{
					m_FriendRemove = gameObject.AddComponent<FriendRemove>();
					m_FriendRemove.Send(UserStatus.systemInfo.UserID, m_UserID);
				}
			}

			if (null != m_Keijiban) {
				m_Keijiban.KeyEnable();
			}

			return true;
		}

		// Returning true while the dialog waits for an answer blocks the rest of Update.
		return true;
	}

	/// <summary>
	/// ホーム戻るボタン
	/// </summary>
	void UpdateHomeButton()
	{
		// Skips only when input is disabled and m_Keijiban exists but is not open; with input
		// disabled and no m_Keijiban, the buttons are still checked.
		if(!m_InputEnableFlag && (null != m_Keijiban) && !m_Keijiban.IsOpen())
		{
			return;
		}

		if( BMApplication.isNowLoadingLevel() ) { return; }

		// Updates isPushHome and isPushBack for the checks below.
		m_HomeBtn.InputCheck();

		// ホーム
		if( m_HomeBtn.isPushHome ) {
			if (null != m_Keijiban) {
				m_Keijiban.KeyDisable();
			}

			BMApplication.FadeoutLoadLevel("HomeMain" , m_Camera);
		}
		// 戻る
		if( m_HomeBtn.isPushBack && m_KeijibanFull == null) {
			if (null != m_Keijiban) {
				m_Keijiban.KeyDisable();
			}

			BMApplication.FadeoutLoadLevel( BMApplication.GetPrevLevelName() , m_Camera );
		}
	}

	/// <summary>
	/// 幸せの鈴ボタン操作
	/// </summary>
	void UpdateBellButton()
	{

		// Exec runs every frame even with input disabled; only the hit actions are gated.
		m_ButtonBell.Exec(Time.deltaTime);
		if (m_InputEnableFlag && m_ButtonBell.HitCheck(true)) {
			OnPushBell();
		}


		m_ButtonBellInfo.Exec(Time.deltaTime);
		if (m_InputEnableFlag && m_ButtonBellInfo.HitCheck(true))
		{
			OnPushBellInfo();
		}

		for (int i = 0; i < m_ButtonHistory.Length; i++)
		{
			if (m_ButtonHistory[i] == null) { continue; }

			m_ButtonHistory[i].Exec(Time.deltaTime);
			if (m_InputEnableFlag && m_ButtonHistory[i].HitCheck(true))
			{
				OnPushHistory(i);
			}
		}
	}

	/// <summary>
	/// しあわせの鈴を送った!
	/// </summary>
	void OnPushBell()
	{
		// A true result from RequestAny stops the send.
		if (MobageBucketTestLoginAny.RequestAny()) { return; }

		// At least 100 is required; with 99, nothing happens.
		if(100 > m_MyGold) { return; }

		//準備のみ
		m_HappyBellCount++;
		Tk2dUtil.SetText(m_UIObj,"Text_04", m_MyGold.ToString());
		GameObject		baseObj = m_UIObj;
		Tk2dUtil.SetText(	CommonFunc.SearchChild(baseObj, "Status_08"),
							"Text_Btn", m_HappyBellCount.ToString() );

		// UpdateHappyBell polls this component, turns the indicator off when it ends, and destroys
		// it.
		m_HappyBellSend = gameObject.AddComponent<HappyBellSend>();
		m_HappyBellSend.Send(UserStatus.systemInfo.UserID, m_UserID);

		if(m_BellAnim) { m_BellAnim.Play(0f); }
		HomeSound.PlaySE(HomeSound.SE.HappyBell);

		// 通信マーク
		CircleIndicator.SetEnable(true);
	}

	/// <summary>
	/// しあわせの鈴の説明
	/// </summary>
	void OnPushBellInfo()
	{
		// 入力ストップ
		m_InputEnableFlag = false;

		if (null != m_Keijiban) {
			m_Keijiban.KeyDisable();
		}

		// Setting m_WindowFlag hands control to CheckWindow, which closes the window on any button
		// and restores input.
		WindowManage.SetText_OK(AllText.GetString(AllText.OtherHomeHappyBellInfo), m_Camera, false);
		WindowManage.ReqOpen();
		m_WindowFlag = true;
	}

	/// <summary>
	/// 最近送った人のサムネイルが押された
	/// </summary>
	void OnPushHistory(int index)
	{
		// A history entry for the logged-in user goes to HomeMain.
		if (UserStatus.systemInfo.UserID == m_MenuInfo.bell_info.recent_list[index].user_id)
		{
			BMApplication.FadeoutLoadLevel("HomeMain", m_Camera);
		}

		// When CraeteOtherUserIdObj returns true, the current level is reloaded to show that
		// user's home.
		if (FriendListUtil.CraeteOtherUserIdObj(
			m_MenuInfo.bell_info.recent_list[index].user_id)) {
			BMApplication.FadeoutReloadLevel(m_Camera);
		}
	}

	//-------------------------------------------------------------------------
	// フレンド登録
	/// <summary>
	/// ボタン操作
	/// </summary>
	void UpdateFriendButton()
	{
		// Null after HideFriendButton, so a pending or finished request stops polling.
		if( m_ButtonFriend == null )
		{
			return;
		}

		m_ButtonFriend.Exec(Time.deltaTime);
		if( m_InputEnableFlag && m_ButtonFriend.HitCheck( false ) )
		{
			if (MobageBucketTestLoginAny.RequestAny()) {
				return;
			}

			// When already friends, a yes/no dialog opens, and the flags and key disable are set
			// only if ReqOpen succeeds.
			if(m_MenuInfo.isfriend) {	// 友達解除
				WindowManage.SetText_YesNo(AllText.GetString(AllText.OtherHomeFriendRemove), m_Camera, false);
				if (WindowManage.ReqOpen())
				{
					m_WindowFlag = true;
					m_FriendRemoveFlag = true;

					if (null != m_Keijiban) {
						m_Keijiban.KeyDisable();
					}
				}
			}
			else {	// フレンド申請
				// Set before the reply so the button state counts the request as sent.
				m_MenuInfo.isFriendReq = true;
				m_FriendRequestSend = gameObject.AddComponent<FriendRequestSend>();
				m_FriendRequestSend.Send(UserStatus.systemInfo.UserID, m_UserID);
			}
		}
	}
	/// <summary>
	/// ボタンの作成、ボタンの表示変更
	/// </summary>
	void CreateFriendButton( bool isfriend , bool isFriendReq)
	{
		// ボタン情報の作成
		// 見ている相手が登録済みか、申請済みのときはボタンを出さない
		m_ButtonFriend = new CommonUIButton();
		if(m_ButtonFriend == null) { return; }

		GameObject		baseObj = CommonFunc.SearchChild( m_UIObj, "Btn_FriendShinsei" );
		GameObject cb_gameobj = CommonFunc.SearchChild(baseObj,"Btn_Push");
		// With a pending request and no friendship, Btn_Push is deactivated and Create is not
		// called on m_ButtonFriend.
		if (isFriendReq && !isfriend) {
			// ボタンを押させない
			CommonFunc.SetActiveRecursively(cb_gameobj, false);
		} else {
			m_ButtonFriend.Create(m_Camera, cb_gameobj, null, baseObj);
		}
		
		CommonFunc.SearchChildAndActive(baseObj,"Icon_New", false);
		
		RefreshFriendButtonText(isfriend,isFriendReq);
	}

	/// <summary>
	/// 友達申請の隠しボタン
	/// </summary>
	void HideFriendButton()
	{
		// Called after a request or removal finishes; on a pending request it drops m_ButtonFriend
		// so UpdateFriendButton returns early.
		if (m_MenuInfo.isFriendReq && !m_MenuInfo.isfriend) {
			m_ButtonFriend = null;
			GameObject baseObj = CommonFunc.SearchChild(m_UIObj, "Btn_FriendShinsei");
			GameObject cb_gameobj = CommonFunc.SearchChild(baseObj,"Btn_Push");
			if (null != cb_gameobj) {
				CommonFunc.SetActiveRecursively(cb_gameobj, false);
			}
		}

		RefreshFriendButtonText(m_MenuInfo.isfriend, m_MenuInfo.isFriendReq);
	}

	/// <summary>
	/// フレンド申請、フレンド申請中、フレンド解除
	/// </summary>
	void RefreshFriendButtonText(bool isfriend,bool isFriendReq)
	{
		GameObject		baseObj = CommonFunc.SearchChild( m_UIObj, "Btn_FriendShinsei" );
		tk2dSprite sprite = baseObj.GetComponent<tk2dSprite>();

		// Three states: friend shows the cancel text in white, requested shows the review text at
		// half alpha, and otherwise the sprite is tinted yellow (1, 0.8588, 0).
		if( isfriend ) {	// 友達解除
			SetFriendButtonText(baseObj, AllText.GetString(AllText.HomeFriendCancel));
			sprite.color = Color.white;
		} else 
		if( isFriendReq ) {	// 申請済み
			Color objColor = new Color(1f,1f,1f,0.5f);
			SetFriendButtonText(baseObj, AllText.GetString(AllText.HomeFriendReview));
			Tk2dUtil.SetTextColor(CommonFunc.SearchChild(baseObj, "Text_Btn2"), objColor);
			Tk2dUtil.SetSpriteColor(baseObj, objColor);
			sprite.color = Color.white;
		}
		else {						// フレンド申請
			SetFriendButtonText(baseObj, AllText.GetString(AllText.HomeFriendRequest));
			sprite.color = new Color(1f,0.85882354f,0f);
		}
	}

	/// <summary>
	/// フレンドボタンのテキスト設定
	/// 申請ボタンの「１行目はあくまで半分と扱う。」
	/// 下を基準位置と考える
	/// </summary>
	void SetFriendButtonText(GameObject btn, string text)
	{
		string[] splitString = { "\n" };
		string[] textList = text.Split(splitString, System.StringSplitOptions.None);
		GameObject text_Btn = CommonFunc.SearchChildNameStrict(btn, "Text_Btn");
		GameObject text_Btn2 = CommonFunc.SearchChildNameStrict(btn, "Text_Btn2");
		// The lower line is the base: one line goes to Text_Btn2 with Text_Btn empty, and "A\nB"
		// puts A in Text_Btn and B in Text_Btn2.
		if(textList.Length == 1)
		{
			Tk2dUtil.SetText(text_Btn,  string.Empty);
			Tk2dUtil.SetText(text_Btn2, textList[0]);
		}
		else if(2 <= text.Length)
		{
			Tk2dUtil.SetText(text_Btn, textList[0]);
			Tk2dUtil.SetText(text_Btn2, textList[1]);
		}

	}

	void UpdateKeijibanButton()
	{
		m_ButtonKeijiban.Exec(Time.deltaTime);
		if (m_InputEnableFlag && m_ButtonKeijiban.HitCheck(true) && null == m_KeijibanFull) {
			m_KeijibanFull = Instantiate(KeijibanFullPrefab) as Kejiban;
			// The tag is 2 by default and 1 when the user is already a friend.
			int pushRewardTag = 2;
			if (UserStatus.socialInfo.CheckAlreadyFriend(m_UserID)) {
				pushRewardTag = 1;
			}
			bool isCorrectReward = true;
			m_KeijibanFull.Make(pushRewardTag, m_MenuInfo.platform_id, m_MenuInfo.name, m_Camera, isCorrectReward);
		}
	}

	void UpdateFriendListButton()
	{
		m_ButtonFriendList.Exec(Time.deltaTime);
		if(m_InputEnableFlag && m_ButtonFriendList.HitCheck(true))
		{
			// The list is parented to this object and set to Normal mode for m_UserID as another
			// user's home.
			FriendList friendList = Instantiate(FriendListPrefab) as FriendList;
			friendList.GuiCamera = m_Camera;
			friendList.gameObject.transform.parent = transform;
			friendList.MyName = m_MenuInfo.name;
			friendList.Mode = FriendList.ListMode.Normal;
			friendList.UserID = m_UserID;
			friendList.IsOtherHome = true;

			if (null != m_Keijiban) {
				m_Keijiban.KeyDisable();
			}

			// Input is disabled before m_FriendList is set, because SetMenuInputEnable ignores
			// calls while m_FriendList is non-null.
			SetMenuInputEnable(false);

			m_FriendList = friendList;
		}
	}

	public void FinishFriendList()
	{
		FriendList friendList = m_FriendList;
		// The field is cleared before SetMenuInputEnable(true) so that call is not ignored.
		m_FriendList = null;

		if(null == friendList) {
			return;
		}
		Destroy(friendList.gameObject);

		if (null != m_Keijiban) {
			m_Keijiban.KeyEnable();
		}
		SetMenuInputEnable(true);
	}

	/// <summary>
	/// 親からの制御入力
	/// </summary>
	public void SetMenuInputEnable(bool flag)
	{
		// Changes are ignored while a friend list is open, so its caller cannot re-enable the
		// buttons underneath it.
		if(m_FriendList != null) {
			//ここには来ないはずだが、ボタンが残ることがあるので念のため
			return;
		}
		m_InputEnableFlag = flag;
	}

	/// <summary>
	/// 簡易掲示板のオン、オフ
	/// </summary>
	public void SetEnableSimpleKeijiban(bool flag)
	{
		// 簡易掲示板
		if(flag) {
			// Platformにログインしてなければ作らない
			if (!PlatformAccountManager.isPlatformLogin()) {
				// Without a platform login, m_Keijiban stays null, which is why every KeyEnable
				// and KeyDisable call checks for null.
				return;
			}

			m_Keijiban = Instantiate(KeijibanPrefab) as KeijibanHone;
			if(m_Keijiban) {
				// 親Objは他ユーザID、ポインタ位置は親Obj
				m_Keijiban.Make(m_MenuInfo.platform_id, m_Camera, gameObject);
				m_Keijiban.transform.parent = transform;
				GameObject linkPos = CommonFunc.SearchChild(m_UIObj, "Link_Keijiban_Kakiko");
				if (linkPos) {
					// Placed at the Link_Keijiban_Kakiko anchor when that object exists.
					m_Keijiban.transform.position = linkPos.transform.position;
				}
			}
		} else {
			if (null != m_Keijiban) {
				Destroy(m_Keijiban.gameObject);
			}
		}
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// フレンド要請API
	/// </summary>
	bool UpdateFriendRequest()
	{
		// False means nothing is pending and Update goes on; true, while active or in its last
		// frame, blocks the rest of Update.
		if( null == m_FriendRequestSend )
		{
			return false;
		}

		if( m_FriendRequestSend.isEnd )
		{
			bool success = m_FriendRequestSend.isSuccess;
			// Destroy takes effect at the end of the frame, after which the field compares equal
			// to null under Unity's object equality, so the polling stops.
			Destroy( m_FriendRequestSend );

			// HideFriendButton reads isFriendReq, which was already set when the request was sent.
			HideFriendButton();
			m_MenuInfo.isFriendReq = true;

			// 成功を知らせるメッセージ
			string	userName = m_MenuInfo.name;
			// Only success shows a message and disables input; CheckWindow restores input when the
			// window closes.
			if(success) {
				WindowManage.SetText_OK(	string.Format( AllText.GetString(AllText.OtherHomeFriendRequest) ,userName), m_Camera, false );
				WindowManage.ReqOpen();
				m_WindowFlag = true;

				if (null != m_Keijiban) {
					m_Keijiban.KeyDisable();
				}
				SetMenuInputEnable(false);
			}
			return true;
		}
		return true;
	}

	/// <summary>
	/// フレンド解除API
	/// </summary>
	bool UpdateFriendRemove()
	{
		if( null == m_FriendRemove )
		{
			return false;
		}

		if( m_FriendRemove.isEnd )
		{
			// isfriend is cleared before HideFriendButton so the button text shows the non-friend
			// state.
			m_MenuInfo.isfriend = false;
			Destroy( m_FriendRemove );

			HideFriendButton();
			return true;
		}
		return true;
	}

	/// <summary>
	/// 送る
	/// </summary>
	bool UpdateHappyBell()
	{
		if( null == m_HappyBellSend )
		{
			return false;
		}

		if( m_HappyBellSend.isEnd )
		{
			// 通信マーク
			CircleIndicator.SetEnable( false );

			Destroy( m_HappyBellSend );
			return true;
		}
		return true;
	}

	/// <summary>
	/// 情報の受け渡し
	/// </summary>
	public OtherHomeMenuInfo GetOtherHomeMenuInfo()
	{
		// Returns the same object the menu holds, so the caller's edits affect what this menu
		// shows.
		return m_MenuInfo;
	}

	/// <summary>
	/// 情報の更新
	/// </summary>
	public void UpdateHappyBellInfo(int gold,int count )
	{
		m_MenuInfo.gold = gold;
		m_HappyBellCount = count;

		GameObject		baseObj = m_UIObj;
		// Status_04 shows gold and Status_09 shows the bell count.
		Tk2dUtil.SetText(	CommonFunc.SearchChild(baseObj, "Status_04"), 
							"Text_Btn", m_MenuInfo.gold.ToString() );
		Tk2dUtil.SetText(	CommonFunc.SearchChild(baseObj, "Status_09"), 
							"Text_Btn", m_HappyBellCount.ToString() );
	}

	/// <summary>
	/// 開閉ボタンの生成
	/// </summary>
	void CreateOpenCloseButton()
	{
		m_OpenCloseObj = CommonFunc.SearchChildNameStrict(m_UIObj, "HappyBell");
		// The current local position is taken as the open position.
		Vector3 pos = m_OpenCloseObj.transform.localPosition;
		// 開いたとき
		m_OpenPos = new Vector3(pos.x, pos.y, pos.z);
		// 閉じたとき。
		m_ClosePos = new Vector3(pos.x, pos.y+10.0f, pos.z);
		GameObject baseObj = CommonFunc.SearchChild(m_UIObj, "Base_HappyBell ");

		m_OpenBtn = new CommonUIButton();
		m_CloseBtn = new CommonUIButton();

		m_OpenBtn.CreateSimple(m_Camera ,CommonFunc.SearchChild(baseObj, "Btn_Push"));
		m_CloseBtn.CreateSimple(m_Camera ,CommonFunc.SearchChild(baseObj, "Btn_HappyBell "));

		// 初期状態は閉じている。
		m_OpenCloseFlag = false;
		// Closed is the starting state: the close button is hidden, the open button is shown, and
		// the panel moves to m_ClosePos.
		ChangeOpenClose(m_OpenCloseFlag);
	}

	/// <summary>
	/// 開閉ボタンの更新
	/// </summary>
	void UpdateOpenCloseButton()
	{
		// Only the button visible in the current state is polled.
		if (m_OpenCloseFlag) {
			// 開いている状態
			m_CloseBtn.Exec(Time.deltaTime);
			if (m_InputEnableFlag && m_CloseBtn.HitCheck(false)) {
				ChangeOpenClose(false);
			}
		} else {
			// 閉じている状態
			m_OpenBtn.Exec(Time.deltaTime);
			if (m_InputEnableFlag && m_OpenBtn.HitCheck(false)) {
				ChangeOpenClose(true);
			}
		}
	}

	/// <summary>
	/// 開閉状態の変更
	/// </summary>
	void ChangeOpenClose(bool is_open)
	{
		CommonFunc.SetActiveRecursively(m_OpenBtn.GetMainObject(),  !is_open);
		CommonFunc.SetActiveRecursively(m_CloseBtn.GetMainObject(), is_open);
		// Shows exactly one of the two buttons and moves the panel to the matching position.
		m_OpenCloseObj.transform.localPosition = is_open ? m_OpenPos : m_ClosePos;
		m_OpenCloseFlag = is_open;
	}

	void CreateSoubiButton()
	{
		GameObject baseObj = CommonFunc.SearchChildNameStrict(m_UIObj, "Btn_Soubi");
		m_ButtonSoubi = new CommonUIButton();
		m_ButtonSoubi.Create(m_Camera, CommonFunc.SearchChildNameStrict(baseObj, "Btn_Push"), null, baseObj);
		GameObject NewIconObj = CommonFunc.SearchChildNameStrict(baseObj, "Icon_New");
		CommonFunc.SetActiveRecursively(NewIconObj, false);
		Tk2dUtil.SetText(baseObj, "Text_Btn", AllText.GetString(AllText.HomeButtonEquip));
	}

	void UpdateSoubiButton()
	{
		if( m_ButtonSoubi == null )
		{
			return;
		}

		m_ButtonSoubi.Exec(Time.deltaTime);
		if( m_InputEnableFlag && m_ButtonSoubi.HitCheck( true ) )
		{
			// Moves this menu up 20 units and turns off the KeijibanListCam camera while equipment
			// is being changed.
			EquipSceneMenuOff(true);

			EquipChangeMainOther.instance.StartEquipChange();
			if( EquipChangeMain.instance != null )
			{
				// Clears the monster info on EquipChangeMain when that instance exists.
				EquipChangeMain.instance.SetMonsterInfo(null,null);
			}
			EquipChangeMainOther.instance.SetUseTouchAnimation(false);
			m_ChangeEquip = true;

			if (null != m_Keijiban) {
				m_Keijiban.KeyDisable();
			}
		}
	}

	/// <summary>
	/// 装備変更シーンのオン、オフ
	/// </summary>
	void EquipSceneMenuOff(bool on_to_off)
	{
		Vector3 pos = gameObject.transform.position;
		// The same 20 units is added on entry and subtracted on exit, so a matching pair returns
		// the menu to where it started.
		if(on_to_off)
		{
			pos.y += 20f;
		}
		else
		{
			pos.y -= 20f;
		}

		gameObject.transform.position = pos;

		bool enable = !on_to_off;
		// 装備シーンがオンのときは、キーボードリストに影響を与えない。
		EnableBbsListCamera(enable);
	}

	/// <summary>
	/// キーボード掲示板用のカメラをオフにするか
	/// </summary>
	/// <param name="enable"></param>
	void EnableBbsListCamera(bool enable)
	{
		// Looks only under this object; if the camera or its component is missing, nothing
		// changes.
		GameObject cam_obj = CommonFunc.SearchChildNameStrict(gameObject, "KeijibanListCam");
		if(null == cam_obj) { return; }
		Camera cam = cam_obj.GetComponent<Camera>();
		if(null == cam) { return; }
		cam.enabled = enable;
	}
}
