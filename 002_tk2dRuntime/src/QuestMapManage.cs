/*
 * Drives the quest map scene as a state machine. Awake builds the UI children, Start registers
 * Init/Exec/Exit handlers for each eState and sends the first data request, and Update runs the
 * current state only while no request or popup is pending. The player moves from the area reveal
 * or quest list through difficulty choice to the accept screen, where party slots (Main, Sub_A,
 * Sub_B) and two guest slots are edited in their own states before joining. Choices are kept in
 * the shared QuestMonsterOwnID.Data and in static quest, place and difficulty fields that outlive
 * a scene load. Each server call adds an AppWeb component and sets m_NetworkProcess; its success
 * or error callback destroys that component, clears the flag and usually picks the next state.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// State behaviour for the quest selection map. Its handlers are registered in Start and dispatched
/// by the inherited UpdateState, and m_PrevState and m_ChangeState are read from the base class.
/// </summary>
public class QuestMapManage : StateBehaviour {
	/// <summary>
	/// PlayerPrefs key for the highest open area number already shown to the player. Awake reads
	/// it, and Init_AreaOpen writes the current open count back, so the reveal plays only when a
	/// new area has opened since then.
	/// </summary>
	public const string	OPEN_EVENT_WATCH_AREA_NUM	= "OpenEventWatchAreaNum";

	public const string	HomeSceanName				= "HomeMain";
	public const string	ShopSceanName				= "ItemShop";
	public const string	QuestSceanName				= "TansakuMap01";

	/// <summary>
	/// ボタン類
	/// </summary>
	private enum eBtn {
		Home,			//!< Home

		Back,			//!< 戻るボタン

		Num				//!< ボタン数
	};

	/// <summary>
	/// カード種別
	/// </summary>
	private enum eCardType {
		Main,
		Sub_A,
		Sub_B,
		/// <summary>
		/// Its integer value is compared with m_Setting.LastTapIdx in Exec_SelectSupporter to
		/// decide whether a tap fills Friend_A or Friend_B first.
		/// </summary>
		Friend_A,
		Friend_B
	};

	/// <summary>
	/// 状態
	/// </summary>
	private enum eState {
		AreaOpen,
		SelectQuest,
		SelectArea,
		SelectDifficulty,
		AcceptQuest,
		SelectBuddy,
		GetSupporterMonsInfo,
		SelectSupporter,
		UseItem,
		JoinQuest,
		FriendDataFaild,
		WebError,
		BackToHome,
		/// <summary>
		/// Initial state given to SetStateFuncs. It has no handlers, so the scene idles here until
		/// UpdateInitData_Success picks a real state.
		/// </summary>
		None
	};

	public UnityEngine.Camera	GuiCamera;									//!< GUIカメラ

	public UnityEngine.GameObject		PrefabUI_QuestSousai01;				//!< ゲージ類
	public UnityEngine.GameObject		PrefabUI_QuestSousai04;				//!< 参加者情報欄
	public UnityEngine.GameObject		PrefabUI_QuestSousai05;				//!< 受注画面
	public UnityEngine.GameObject		PrefabUI_QuestSutaminaGage;			//!<スタミナゲージ
	public UnityEngine.GameObject		PrefabUI_QuestMapUI;				//!< マップ画面下部UI
	public WorldMap						Prefab_WorldMapManage;				//!< ワールドマップ
	public UnityEngine.GameObject		PrefabUI_QuestLevelSelect;			//!< ゲージ類
	public UnityEngine.GameObject		PrefabUI_MonsterSlot;				//!< メンスロプレハブ
	public UnityEngine.GameObject		PrefabUI_QuestSousai07;				//!< 受注画面
	public UnityEngine.GameObject		Prefab_ItemUse;						//!< アイテム使用ダイアログ
	public CommonHomeButton				Prefab_HomeBtn;						//!< ホームボタンプレファブ
	public QuestSelectSound				Prefab_QuestSelectSound;			//!< 選択クエストUIに応じたSE再生オブジェクト
	public UnityEngine.GameObject		Prefab_OwnMonsterSelect;
	public UnityEngine.GameObject		Prefab_FriendMonsterSelect;
	public MonsterPortrait				MonsterPortraitPrefab;				//!< 所持しているモンスターのPrefab
	public MonsterThumnailManager		MonsterThumnailManagerPrefab;		//!< 所持しているモンスターの顔画像マネージャ
	public QuestSelect_SendYell			YellWindowPrefab;					//!< クエスト参加者情報でのイエルウィンドウ
	public tk2dSpriteCollectionData		QuestMapUIData;						//!< クエストマップで使用している共通UIデータ

	private UnityEngine.Camera 					m_GuiCam;
	private CommonHomeButton					m_HomeBtn	= null;
	private QuestSelect_DifficultySelect		m_DifficurtySelect;
	private QuestSelect_QuestInfo				m_QuestInfo	= null;
	private QuestSelect_UserList				m_UserList	= null;
	private QuestSelect_Setting					m_Setting	= null;
	private QuestSelect_SeqSelect				m_ExecSelect			= null;
	private QuestSelect_StaminaGage				m_StaminaGage			= null;
	private QuestSelect_SelectUI				m_SelectUI				= null;		//クエスト情報のUI			
	private QuestUserStatus						m_QuestUserStatus 		= new QuestUserStatus();
	private Quest_ItemUse						m_ItemUse				= null;
	private WorldMap							m_WorldMap				= null;
	private MonsterThumnailManager				m_MonsterThumnailManager= null;
	private FilterMonsterSelect					m_OwnMonsterSelect		= null;
	private SupporterMonsInfo[]					m_FriendMonsInfo		= null;
	private MonsterSelect						m_FriendMonsterSelect	= null;
	
	private UserItemList_Limit					m_ItemList				= null;
	private RecvTimerObject						m_RecvTimer				= null;
	/// <summary>
	/// Highest opened area index; the flag loops treat areas 0 through this value, inclusive, as
	/// open.
	/// </summary>
	private int									m_OpenAreaNum			= 0;
	/// <summary>
	/// Count of played areas; indices below it are flagged as played.
	/// </summary>
	private int									m_PlayAreaNum			= 0;
	private int									m_OpenEventWatchNum		= 0;		//!< 今回より開始となるイベントエリアの番号（但し、初回は0）

	// 通信関係
	private bool								m_NetworkProcess		= false;
	private AppWeb								m_AppWeb				= null;
	private AppWebUserOwnMonster				m_AppWebUserOwnMonster	= null;
	/// <summary>
	/// Error code recorded by UpdateError and read by Init_WebError; reset to -1 when most requests
	/// start.
	/// </summary>
	private int									m_ErrorNo 				= -1;

	/// <summary>
	/// A release selects a quest only when it hits the same quest index that was recorded here at
	/// press time.
	/// </summary>
	private int									m_QuestNoButtonDownStart = -1;	//タッチを開始したときのクエスト番号

	/// <summary>
	/// Static, so the chosen place, quest and difficulty survive scene loads and can be read
	/// through the public properties. g_PlaceNo is the value JoinQuest sends as quest_id.
	/// </summary>
	static private int							g_PlaceNo				= -1;
	static private int							g_QuestNo				= -1;
	/// <summary>
	/// Length of every area flag array built in this class.
	/// </summary>
	static private int							g_AreaNum				= 20;
	static private int							g_QuestDifficulty		= 0;			//!< クエスト難易度

	public static int PlaceNo {
		get { return g_PlaceNo; }
		set { g_PlaceNo = value; }
	}
	public static int QuestNo {
		get { return g_QuestNo; }
		set { g_QuestNo = value; }
	}

	/// <summary>
	/// クエスト難易度を取得
	/// </summary>
	public static int QuestDifficulty {
		get { return g_QuestDifficulty; }
		set { g_QuestDifficulty = value; }
	}

	/// <summary>
	/// With six levels the top index is 5. Stored difficulties of 5 and above return true, and 0
	/// through 4 return false.
	/// </summary>
	public static bool isDifficultyMax() {
		const int	QUEST_DIFFICULTY_NUM			= 6;
		int	quest_difficulty_max				= QUEST_DIFFICULTY_NUM;
		--quest_difficulty_max;

		return ( g_QuestDifficulty >= quest_difficulty_max );
	}

	/// <summary>
	/// Set by the popup coroutines. While it is true, Update skips UpdateState and light loading,
	/// so the state machine pauses until the dialog is dismissed.
	/// </summary>
	bool m_NoInputFlag			= false;
	/// <summary>
	/// Party slot ids captured by Init_SelectBuddy. Exit_SelectBuddy compares the current slots
	/// against them to decide whether to upload the party.
	/// </summary>
	int m_OldMain				= -1;
	int m_OldSub_A				= -1;
	int m_OldSub_B				= -1;
	/// <summary>
	/// Holds 0 while the first guest is being picked and 1 while the second is being picked (see
	/// Exec_SelectSupporter).
	/// </summary>
	int m_FriendSelectStep		= 0;

	/// <summary>
	/// Set from the init data's open_review value. When it is true, Exit_AreaOpen adds the review
	/// page.
	/// </summary>
	bool m_OpenReview			= false;
	/// <summary>
	/// Result of CheckGuestCapDone, taken when guest selection is left. Exec_AcceptQuest shows the
	/// guest warning once and then clears this flag.
	/// </summary>
	bool m_GuestCapDone			= false;
	/// <summary>
	/// Asset load handle for the map light. The value -1 means nothing is pending; Update
	/// instantiates the prefab once it is available and then resets the handle.
	/// </summary>
	int m_LightPrefabID			= -1;
	/// <summary>
	/// Holds 1 when stamina was restored with an item before joining, otherwise 0. It is sent as
	/// the use_item field.
	/// </summary>
	int m_UseItem				= 0;

	/// <summary>
	/// UI初期化
	/// </summary>
	void Awake() {
		// This owned-monster request component lives for the whole scene. Upload_PartyData uses it
		// to refresh the monster list after a party change.
		m_AppWebUserOwnMonster	= gameObject.AddComponent<AppWebUserOwnMonster>();
		m_GuiCam				= GuiCamera;

		//
		// ホームボタン
		//
		m_HomeBtn = Instantiate(Prefab_HomeBtn) as CommonHomeButton;
		if( m_HomeBtn != null ) {
			m_HomeBtn.Create(CommonHomeButton.eType.HomeAndBackButton, m_GuiCam);
		}
		m_HomeBtn.transform.parent = this.transform;

		UnityEngine.GameObject p;
		// Each panel prefab is instantiated under this object at its prefab's world position and
		// gets the controller component that the states later drive.
		p = Instantiate(PrefabUI_QuestSousai01) as UnityEngine.GameObject;
		if (p != null) {
			p.transform.parent	 		= this.transform;
			p.transform.position 		= PrefabUI_QuestSousai01.transform.position;
			m_QuestInfo		 			= p.AddComponent<QuestSelect_QuestInfo>();
		}

		p = Instantiate(PrefabUI_QuestSousai05) as UnityEngine.GameObject;
		if (p != null) {
			p.transform.parent	 		= this.transform;
			p.transform.position 		= PrefabUI_QuestSousai05.transform.position;
			m_UserList		 			= p.AddComponent<QuestSelect_UserList>();
		}
		
		p = Instantiate(PrefabUI_QuestSousai07) as UnityEngine.GameObject;
		if (p != null) {
			p.transform.parent	 		= this.transform;
			p.transform.position 		= PrefabUI_QuestSousai07.transform.position;
			m_Setting		 			= p.AddComponent<QuestSelect_Setting>();
			// The setting panel receives the slot prefab, portrait prefab, camera and shared
			// sprite collection before the accept screen fills its cards.
			m_Setting.Initialize(PrefabUI_MonsterSlot, MonsterPortraitPrefab, m_GuiCam, QuestMapUIData);
		}

		m_MonsterThumnailManager = Instantiate(MonsterThumnailManagerPrefab) as MonsterThumnailManager;
		m_MonsterThumnailManager.transform.parent = this.transform;

		p = Instantiate(Prefab_OwnMonsterSelect) as UnityEngine.GameObject;
		if( p != null ) {
			m_OwnMonsterSelect = p.GetComponent("FilterMonsterSelect") as FilterMonsterSelect;
			p.transform.parent = this.transform;
		}

		p = Instantiate(Prefab_FriendMonsterSelect) as UnityEngine.GameObject;
		if( p != null ) {
			m_FriendMonsterSelect = p.GetComponent("MonsterSelect") as MonsterSelect;
			p.transform.parent = this.transform;
		}

		m_DifficurtySelect = gameObject.AddComponent<QuestSelect_DifficultySelect>();
		if( m_DifficurtySelect != null ) {
			m_DifficurtySelect.Initialize(PrefabUI_QuestLevelSelect, m_GuiCam);  
		}

		p = Instantiate(PrefabUI_QuestSutaminaGage) as UnityEngine.GameObject;
		if (p != null) {
			m_StaminaGage	 			= p.AddComponent<QuestSelect_StaminaGage>();
			p.transform.parent	 		= this.transform;
			// The stamina gauge starts at a fixed offset. UpdateInitData_Success moves it to the
			// prefab's local position after setting its values.
			p.transform.localPosition	= new UnityEngine.Vector3(100,100,100);
		}

		p = Instantiate(Prefab_ItemUse) as UnityEngine.GameObject;
		if (p != null) {
			m_ItemUse = p.GetComponent("Quest_ItemUse") as Quest_ItemUse;
			// The item dialog receives the stamina gauge and GUI camera here, before Init_UseItem
			// opens it.
			m_ItemUse.Initialize_Stamina(m_StaminaGage, GuiCamera);

			p.transform.parent 			= this.transform;
			p.transform.localPosition 	= Prefab_ItemUse.transform.position;
		}

		//
		// マップ画面下部のUI
		//
		p = Instantiate(PrefabUI_QuestMapUI) as UnityEngine.GameObject;
		if( p != null ) {
			// The bottom map UI is placed at the stamina gauge prefab's local position, not at its
			// own prefab's position.
			UnityEngine.Vector3	local_position	= PrefabUI_QuestSutaminaGage.transform.localPosition;
			p.transform.parent					= this.transform;
			p.transform.localPosition			= local_position;
			m_SelectUI							= p.AddComponent<QuestSelect_SelectUI>();
			if( m_SelectUI != null ) {
				m_SelectUI.Initialize(m_GuiCam);
			}
		}

		// 選択クエストに応じたSE再生オブジェクトを生成
		if( Prefab_QuestSelectSound != null ) {
			QuestSelectSound	quest_select_sound = (QuestSelectSound)Instantiate( Prefab_QuestSelectSound );
			if( quest_select_sound != null ) {
				quest_select_sound.transform.parent	 		= this.transform;
			}
		}

		// Before server data arrives, the open area count is seeded from the stored watched value,
		// so OpenCroud marks the same areas as open as last time.
		m_OpenEventWatchNum			= UnityEngine.PlayerPrefs.GetInt( OPEN_EVENT_WATCH_AREA_NUM );
		m_OpenAreaNum				= m_OpenEventWatchNum;

		// クラウド上にクリアデータがあるか
		OpenCroud();
	}

	/// <summary>
	/// Registers the state table starting in None and hides all panels. It then queues the light
	/// prefab load and the food item list download, and sends the init request whose callback
	/// chooses the first real state.
	/// </summary>
	void Start() {
		SetStateFuncs( new StateFuncs[] {
			new StateFuncs( (int)eState.AreaOpen, 				Init_AreaOpen,				Exec_AreaOpen,				Exit_AreaOpen			),
			new StateFuncs( (int)eState.SelectQuest, 			Init_SelectQuest,			Exec_SelectQuest,			Exit_SelectQuest		),
			new StateFuncs( (int)eState.SelectArea, 			Init_SelectArea,			Exec_SelectArea,			Exit_SelectArea			),
			new StateFuncs( (int)eState.SelectDifficulty,		Init_SelectDifficulty,		Exec_SelectDifficulty,		Exit_SelectDifficulty	),
			new StateFuncs( (int)eState.AcceptQuest,			Init_AcceptQuest,			Exec_AcceptQuest,			Exit_AcceptQuest		),
			new StateFuncs( (int)eState.SelectBuddy,			Init_SelectBuddy,			Exec_SelectBuddy,			Exit_SelectBuddy		),
			new StateFuncs( (int)eState.GetSupporterMonsInfo,	Init_GetSupporterMonsInfo,	null,						null					),
			new StateFuncs( (int)eState.SelectSupporter,		Init_SelectSupporter,		Exec_SelectSupporter,		Exit_SelectSupporter	),
			new StateFuncs( (int)eState.UseItem,				Init_UseItem,				Exec_UseItem,				Exit_UseItem			),
			new StateFuncs( (int)eState.JoinQuest,				Init_JoinQuest, 			null,						null					),
			new StateFuncs( (int)eState.FriendDataFaild,		Init_FriendDataFaild,		Exec_FriendDataFaild,		Exit_FriendDataFaild	),
			new StateFuncs( (int)eState.WebError,				Init_WebError,				Exec_WebError,				null					),
			new StateFuncs( (int)eState.BackToHome,				null,						Exec_BackToHome,			null					),
			new StateFuncs( (int)eState.None,					null,						null,						null					)
			}, (int)eState.None );

		CommonFunc.SetActive(m_SelectUI.gameObject, false);
		CommonFunc.SetActive(m_QuestInfo.gameObject, false);
		CommonFunc.SetActive(m_UserList.gameObject, false);
		CommonFunc.SetActive(m_Setting.gameObject, false);
		CommonFunc.SetActive(m_OwnMonsterSelect.gameObject, false);
		CommonFunc.SetActive(m_FriendMonsterSelect.gameObject, false);

		// The path is converted before AddLoadData. Update polls the returned id until the prefab
		// exists.
		string	path	= "mp00/hm00_01_Dlight";
		path			= AssetBundleManager_Local.ConvertMapPath( path );
		m_LightPrefabID	= AssetBundleManager_Local.instance.AddLoadData( path, true );

		QuestMonsterOwnID.Data.SetClear_Friend();
		m_ExecSelect	= new QuestSelect_SeqSelect();

		Update_InitData();

		m_ItemList = gameObject.AddComponent<UserItemList_Limit>();
		if( m_ItemList != null ) {
			m_ItemList.StartDownload( "Item/GetUserItemList_Food.php" );
		}

		m_UseItem = 0;
	}

	/// <summary>
	/// Runs the current state only when no request is in flight and no popup coroutine holds input.
	/// The light prefab is spawned from here once its asset is ready.
	/// </summary>
	void Update() {
		if( m_NetworkProcess || m_NoInputFlag ) {
			return;
		}

		if( 0 <= m_LightPrefabID ) {
			UnityEngine.GameObject prefab = AssetBundleManager_Local.instance.GetPrefab( m_LightPrefabID );

			if( prefab != null ) {
				Instantiate( prefab );
				m_LightPrefabID	= -1;
			}
		}

		UpdateState();
	}

	/// <summary>
	/// Shows the world map reveal with the home button hidden and disabled.
	/// </summary>
	void Init_AreaOpen() {
		CommonFunc.SetActive(m_HomeBtn.gameObject, false);
		SetBtnDisable();

		m_WorldMap = Instantiate(Prefab_WorldMapManage) as WorldMap;
		if( m_WorldMap != null ) {
			int[]	open_area		= new int[g_AreaNum];
			int[]	unplay_area		= new int[g_AreaNum];
			int[]	newmark_area	= new int[g_AreaNum];

			int		new_area		= 0;
			// Builds three flag arrays, one entry per area index. Example: m_OpenAreaNum 3,
			// m_PlayAreaNum 2 and m_OpenEventWatchNum 0 mark indices 0-3 open and 0-1 played. New
			// marks then land on 2 and 3 (open, unplayed, not area 0, and at or past the watched
			// number), so new_area ends as 4, the last marked index plus one.
			for( int loop_cnt = 0; loop_cnt < g_AreaNum; ++loop_cnt ) {
				open_area[loop_cnt] = 0;
				if( loop_cnt <= m_OpenAreaNum ) {
					open_area[loop_cnt] = 1;
				}

				unplay_area[loop_cnt] = 1;
				if( loop_cnt < m_PlayAreaNum ) {
					unplay_area[loop_cnt] = 0;
				}

				newmark_area[loop_cnt] = 0;
				if( open_area[loop_cnt] == 1 && unplay_area[loop_cnt] == 1 && loop_cnt != 0 && loop_cnt >= m_OpenEventWatchNum ) {
					newmark_area[loop_cnt]	= 1;
					new_area				= loop_cnt + 1;
				}
			}

			m_WorldMap.Make( m_GuiCam, open_area, unplay_area, newmark_area, -1, true );
			// Storing the current open count means the next scene entry sees the watched and open
			// counts as equal and skips this reveal.
			UnityEngine.PlayerPrefs.SetInt( OPEN_EVENT_WATCH_AREA_NUM, m_OpenAreaNum );
			// new_area stays 0 when no area is marked. Map focus and the bottom UI both take this
			// one-based number.
			QuestMap.SetForcusArea(new_area);
			m_SelectUI.SetArea(new_area, true);
		}
	}

	/// <summary>
	/// Waits for the map's reveal to finish, then moves to quest selection.
	/// </summary>
	void Exec_AreaOpen() {
		if( m_WorldMap.CheckEnd() == true ) {
			ChangeState((int)eState.SelectQuest);
		}
	}

	/// <summary>
	/// Restores the home button and destroys the reveal map. When the init data asked for a review
	/// prompt, a StoreReviewPage is added, and Exec_SelectQuest keeps buttons disabled while it
	/// exists; otherwise a request that depends on the current test pattern may be sent.
	/// </summary>
	void Exit_AreaOpen() {
		CommonFunc.SetActive(m_HomeBtn.gameObject, true);
		SetBtnEnable();
		if( m_WorldMap != null ) {
			Destroy(m_WorldMap.gameObject);
			m_WorldMap = null;
		}
		if( m_OpenReview ) {
			var review_dialog	= gameObject.AddComponent<StoreReviewPage>();
			review_dialog.SetGuiCam( m_GuiCam );
		} else if( MobageBucketTest.GetPattern() == MobageBucketTest.PATTERN.D ) {
			MobageBucketTestLoginAny.RequestAny();
		}
	}

	void Init_SelectQuest() {
		CommonFunc.SetActive(m_SelectUI.gameObject, true);
		m_ExecSelect.Initialize(m_GuiCam);
	}
	void Exec_SelectQuest() {
		// While a review page component is attached, buttons stay disabled and no quest input is
		// read.
		if( gameObject.GetComponent<StoreReviewPage>() != null ) {
			SetBtnDisable();
			return;
		}

		SetBtnEnable();

		m_ExecSelect.Exec();						// クエスト選択処理
		// The bottom UI's area number follows whichever area the map currently shows.
		int	area_no	= QuestMap.GetAreaNo();
		m_SelectUI.SetArea( area_no, false );		// クエスト選択UIに表示するエリア番号の更新

		if( m_SelectUI.CheckTapBtn() == true ) {	// クエスト選択UIのエリアボタンがタップされたらワールドマップ選択へ
			ChangeState((int)eState.SelectArea);
			return;
		}

		//戻るボタンのチェック
		if( m_HomeBtn != null ) {
			m_HomeBtn.InputCheck();
			if( m_HomeBtn.isPushBack || m_HomeBtn.isPushHome ) {
				ChangeState( (int)eState.BackToHome );
				return;
			}
		}

		// クエスト選択開始
		if( GameInput.GetMouseButtonDown(0) ) {
			// Records the quest under the finger at press time; the release below must hit the
			// same quest.
			m_QuestNoButtonDownStart = m_ExecSelect.CheckTapQuestNo();
		}
		if( GameInput.GetMouseButtonUp(0) && 0 <= m_QuestNoButtonDownStart ) {
			g_QuestNo					= m_ExecSelect.CheckTapQuestNo();
			// A release on no quest, or on a quest other than the pressed one, returns without
			// changing state. g_QuestNo keeps the value just read.
			if( g_QuestNo < 0 || g_QuestNo != m_QuestNoButtonDownStart ) {
				return;
			}

			// With server version 33 or later, the place number comes from the tapped pin; older
			// servers use the quest number for both.
			if( GameGlobalObj.SERVER_VERSION >= 33 ) {
				g_PlaceNo					= m_ExecSelect.CheckTapPlaceNo();
			} else {
				g_PlaceNo					= g_QuestNo;
			}
			GameGlobalObj.PlayCommonSE	( eCommonSE.Selection );
			ChangeState					( (int)eState.SelectDifficulty );
		}
	}
	void Exit_SelectQuest() {
		CommonFunc.SetActive(m_SelectUI.gameObject, false);
	}

	/// <summary>
	/// Builds the same open and played flags as Init_AreaOpen, but with no new marks and a final
	/// Make argument of false.
	/// </summary>
	void Init_SelectArea() {
		m_WorldMap = Instantiate(Prefab_WorldMapManage) as WorldMap;

		if( m_WorldMap != null ) {
			int[]	open_area	= new int[g_AreaNum];
			int[]	unplay_area	= new int[g_AreaNum];
			int[]	newmark_area= new int[g_AreaNum];
			for( int loop_cnt = 0; loop_cnt < g_AreaNum; ++loop_cnt ) {
				open_area[loop_cnt] = 0;
				if( loop_cnt <= m_OpenAreaNum ) {
					open_area[loop_cnt] = 1;
				}

				unplay_area[loop_cnt] = 1;
				if( loop_cnt < m_PlayAreaNum ) {
					unplay_area[loop_cnt] = 0;
				}

				newmark_area[loop_cnt] = 0;
			}
			m_WorldMap.Make( m_GuiCam, open_area, unplay_area, newmark_area, -1, false );
		}
	}

	void Exec_SelectArea() {
		// Back returns to quest selection, and home leaves the scene.
		if( ExecHomeBtn ( eState.SelectQuest ) == true ) {
			return;
		}

		if( m_WorldMap == null ) {
			return;
		}
		
		if( m_WorldMap.CheckEnd() == true ) {
			ChangeState((int)eState.SelectQuest);
		}

		
		// A negative result means no area was tapped. Map indices are zero-based, while focus and
		// the bottom UI are one-based, so tapping map index 2 focuses area 3.
		int area_no = m_WorldMap.GetSelectMap();
		if( area_no < 0 ) {
			return;
		}
		if( m_WorldMap.CheckTouchEnable() == false ) {
			return;
		}
		QuestMap.SetForcusArea	( area_no + 1 );					// エリア移動を行う
		m_SelectUI.SetArea		( area_no + 1, true );				// クエスト選択に切り替える前に移動するエリア番号に更新しておく
	}

	/// <summary>
	/// Every exit from area selection destroys the map created in Init_SelectArea.
	/// </summary>
	void Exit_SelectArea() {
		if( m_WorldMap != null ) {
			Destroy(m_WorldMap.gameObject);
			m_WorldMap = null;
		}
	}

	/// <summary>
	/// Opens the difficulty dialog for the stored place and quest, and hides the home button while
	/// the dialog is up.
	/// </summary>
	void Init_SelectDifficulty() {
		m_DifficurtySelect.Open( g_PlaceNo, g_QuestNo );

		SetBtnDisable();
		if( m_HomeBtn != null ) {
			CommonFunc.SetActive(m_HomeBtn.gameObject, false);
		}
	}

	void Exec_SelectDifficulty() {
		// 戻るボタンチェック
		if( m_DifficurtySelect.CheckBtnBack() == true ) {
			ChangeState((int)eState.SelectQuest);
			return;
		}

        // ダイアログボタンが押された、または選択されなかったら何もしない
        g_QuestDifficulty = m_DifficurtySelect.CheckTapDifficulty();
        // The tapped difficulty is written straight into the static field; a negative value means
        // nothing has been chosen yet.
        if ( g_QuestDifficulty < 0 ) {
			return;
		}

        // ダイアログのボタンが押されたら受注画面に移行
 		ChangeState((int)eState.AcceptQuest);
	}

	void Exit_SelectDifficulty() {
		if( m_HomeBtn != null ) {
			CommonFunc.SetActive(m_HomeBtn.gameObject, true);
		}

		SetBtnEnable();

		m_DifficurtySelect.Close();
	}

	/// <summary>
	/// Shows the party setting panel and refreshes the summed stats before the participant list is
	/// built for g_QuestNo.
	/// </summary>
	void Init_AcceptQuest() {
		CommonFunc.SetActive(m_Setting.gameObject, true);

		// ステータス情報更新
		UpdateStatusInfo();

		// 参加受付情報UI
		CommonFunc.SetActive(m_UserList.gameObject, true);
		m_UserList.Initialize(PrefabUI_QuestSousai04, m_GuiCam, g_QuestNo, MonsterPortraitPrefab, YellWindowPrefab);	// 初期化に時間が掛かるので、Fadeout後からFadein完了までの間に行う
		m_UserList.Valid	= true;
	}
	
	/// <summary>
	/// Checks run in this order each frame. The participant list must be idle with no sub-window
	/// open, and any open message window must be answered and closed. Then come the one-time guest
	/// warning, the Go button, back/home, and finally card taps.
	/// </summary>
	void Exec_AcceptQuest() {
		if( m_UserList.isUpdating() == true ) {
			return;
		}
		if( m_UserList.CheckOpenSubWindow() == true ) {
			return;
		}

		// ウィンドウが出ていれば結果確認
		if( WindowManage.CheckOpen() == true ) {
			int ret_val = WindowManage.CheckBtnOn();
			if( ret_val < 0 ) {
				return;
			}
			
			SetBtnEnable();
			WindowManage.ReqClose();
			m_UserList.Valid	= true;
		}

		// サポートモンスターを選び直していたらゲストモンスター注意文表示
		if( m_PrevState == (int)QuestMapManage.eState.SelectSupporter && m_GuestCapDone == true ) {
			WindowManage.SetText_OK( AllText.GetString( AllText.QuestSelectGuestSupporterWarn ), m_GuiCam );
			WindowManage.ReqOpen();
			
			SetBtnDisable();
			m_UserList.Valid	= false;
			m_GuestCapDone		= false;
		}

		// 出撃が押されたらクエスト開始
		if( m_Setting.CheckTap_Go() == true ) {
			// -1 marks an empty Main slot. Trying to depart without a leader opens a notice and
			// stays in this state.
			if( QuestMonsterOwnID.Data.Main == -1 ) {
				WindowManage.SetText_OK( AllText.GetString( AllText.QuestSelectNoMainMonster ), m_GuiCam );
				WindowManage.ReqOpen();

				SetBtnDisable();
				m_UserList.Valid		= false;
				return;
			}

			QuestSelectSound.PlaySE( QuestSelectSound.SE.QuestStart );
			
			// Too little stamina sends the player to the item dialog instead of joining.
			if( CheckStamina(g_QuestNo, g_QuestDifficulty) == false ) {
				//	スタミナが足りない
				ChangeState((int)eState.UseItem);
				return;
			}
			ChangeState((int)eState.JoinQuest);
			return;
		}

		// ホームボタンが押されたらワールドマップ選択へ
		if( ExecHomeBtn ( eState.SelectDifficulty ) == true ) {
			return;
		}		

    	// メンバ選択
		if( GameInput.GetMouseButtonUp(0) ) {
			// Party cards open own-monster selection. Guest cards first fetch supporter candidates
			// from the server.
			int tapBtn = m_Setting.CheckTap_Monster();
			switch( tapBtn ) {
				case	(int)QuestSelect_Setting.eCardType.Main:
				case	(int)QuestSelect_Setting.eCardType.Sub_A:
				case	(int)QuestSelect_Setting.eCardType.Sub_B: {
					GameGlobalObj.PlayCommonSE	( eCommonSE.Selection );
					ChangeState((int)QuestMapManage.eState.SelectBuddy);
					break;
				}
					
				case	(int)QuestSelect_Setting.eCardType.Guest_A:
				case	(int)QuestSelect_Setting.eCardType.Guest_B: {
					GameGlobalObj.PlayCommonSE	( eCommonSE.Selection );
					ChangeState((int)QuestMapManage.eState.GetSupporterMonsInfo);
					break;
				}
			}
		}
	}

	void Exit_AcceptQuest() {
		m_UserList.Close();	// 受注情報UIを後で開けられるように、ここで閉じる
		CommonFunc.SetActive(m_UserList.gameObject, false);
		CommonFunc.SetActive(m_Setting.gameObject, false);
	}

	/// <summary>
	/// Prepares own-monster selection for the slot that m_Setting.LastTapIdx refers to. The index
	/// checks here treat 0, 1 and 2 as the main slot and the two sub slots.
	/// </summary>
	private void Init_SelectBuddy() {
		if( null != m_StaminaGage ) {
			CommonFunc.SetActive( m_StaminaGage.gameObject, false );
		}

		m_OwnMonsterSelect.SetDispCost( true );
		CommonFunc.SetActive( m_OwnMonsterSelect.gameObject, true );

		// Takes a snapshot of the slot ids so Exit_SelectBuddy can tell whether anything changed.
		m_OldMain = QuestMonsterOwnID.Data.Main;
		m_OldSub_A = QuestMonsterOwnID.Data.Sub_A;
		m_OldSub_B = QuestMonsterOwnID.Data.Sub_B;
		
		bool active = false;
		// The unselect button is offered only for a filled sub slot, never for the main slot.
		switch( m_Setting.LastTapIdx ) {
		case 1: active = (0 <= QuestMonsterOwnID.Data.Sub_A); break;
		case 2: active = (0 <= QuestMonsterOwnID.Data.Sub_B); break;
		}
		m_OwnMonsterSelect.UseUnselectButton( active );

		// The cost message sums the home cost of the slots not being edited. Example: editing
		// Sub_B with Main costing 10 and Sub_A costing 8 shows 18 against the home capacity.
		int RealHomeCapa       = UserStatus.gameInfo.HomeCapacity;
		int RealHomeCost       = 0;
		if( m_Setting.LastTapIdx != 0 && 0 < QuestMonsterOwnID.Data.Main ) {
			RealHomeCost       += UserStatus.gameInfo.GetOwnMonsterInfoByID (QuestMonsterOwnID.Data.Main).home_cost;
		}
		if( m_Setting.LastTapIdx != 1 && 0 < QuestMonsterOwnID.Data.Sub_A ) {
			RealHomeCost       += UserStatus.gameInfo.GetOwnMonsterInfoByID (QuestMonsterOwnID.Data.Sub_A).home_cost;
		}
		if( m_Setting.LastTapIdx != 2 && 0 < QuestMonsterOwnID.Data.Sub_B ) {
			RealHomeCost       += UserStatus.gameInfo.GetOwnMonsterInfoByID (QuestMonsterOwnID.Data.Sub_B).home_cost;
		}

		string	msg					= string.Format( AllText.GetString( AllText.HomePartyCost ), RealHomeCost, RealHomeCapa );
		m_OwnMonsterSelect.SetCostMessage( msg );

		// Copies every owned monster into an array for the picker, then marks the leader and sub
		// picks before sorting.
		int own_num = UserStatus.gameInfo.GetOwnMonsterNum();
		System.Collections.ArrayList own = new System.Collections.ArrayList();
		for( int i=0; i<own_num; i++ ) {
			MonsterInfo info = UserStatus.gameInfo.GetOwnMonsterInfo(i);
			own.Add( info );
		}
		MonsterInfo[] owninfo = (MonsterInfo[])own.ToArray( typeof(MonsterInfo) );

		m_OwnMonsterSelect.Initialize( owninfo, m_GuiCam, m_MonsterThumnailManager, 1.731207f, 0.0f, 8, 8, 4 );
		m_OwnMonsterSelect.SetLeader( QuestMonsterOwnID.Data.Main );
		m_OwnMonsterSelect.SetSelect( QuestMonsterOwnID.Data.Sub_A );
		m_OwnMonsterSelect.SetSelect( QuestMonsterOwnID.Data.Sub_B );
		m_OwnMonsterSelect.SortOwnMonsterInfo();
	}

	/// <summary>
	/// Each frame: an open skill list blocks input, and back returns to the accept screen. Then
	/// unselect, skill buttons and monster taps are handled in turn, with swaps and capacity
	/// problems handed to popup coroutines.
	/// </summary>
	void Exec_SelectBuddy() {
		//	スキルチェックが開いている
		if(	m_OwnMonsterSelect.CheckOpenSkillList() == true ) {
 			SetBtnDisable();
			return;
		}
		SetBtnEnable();

		// ホームボタンが押されたら戻るボタンと同じく一つ前の状態へ
		if( ExecHomeBtn ( eState.AcceptQuest ) == true ) {
			return;
		}

		//　選択解除ボタンが押された
		if( m_OwnMonsterSelect.IsPushUnselectButton() == true ) {
			// Unselect empties only the sub slot being edited, then returns to the accept screen.
			switch( m_Setting.LastTapIdx ) {
			case 1:		QuestMonsterOwnID.Data.Sub_A = -1;		break;
			case 2:		QuestMonsterOwnID.Data.Sub_B = -1;		break;
			}
			ChangeState( (int)QuestMapManage.eState.AcceptQuest );
			return;
		}


		int	tap;

		// A skill button opens equipment change with the home button and map hidden;
		// OnEquipWindowEnd shows them again.
		tap	= m_OwnMonsterSelect.CheckTapSkillBtn();
		if( 0 <= tap ) {
			CommonFunc.SetActive( m_HomeBtn.gameObject, false );
			CommonFunc.SetActive( QuestMap.Instance.gameObject, false );
			m_OwnMonsterSelect.OpenEquipChange( tap, m_GuiCam, OnEquipWindowEnd );
			return;
		}

		tap	= m_OwnMonsterSelect.CheckTap();
		if( tap < 0 ) {
			return;
		}

		// Finds which party slot already holds the tapped monster; -1 means the monster is not in
		// the party.
		int exchange_type = -1;
		if( QuestMonsterOwnID.Data.Main == tap ) {
			exchange_type = (int)QuestSelect_Setting.eCardType.Main;
		}
		if( QuestMonsterOwnID.Data.Sub_A == tap ) {
			exchange_type = (int)QuestSelect_Setting.eCardType.Sub_A;			
		}
		if( QuestMonsterOwnID.Data.Sub_B == tap ) {
			exchange_type = (int)QuestSelect_Setting.eCardType.Sub_B;			
		}

		if( 0 <= exchange_type ) {
			// 交換的行為
			if( m_Setting.LastTapIdx == exchange_type ) {
				ChangeState( (int)QuestMapManage.eState.AcceptQuest );
				return;
			}
			
			// When editing the main slot, any swap is allowed. When editing a sub slot, swapping
			// with Main requires that sub slot to be filled, so Main never ends up empty; a swap
			// between sub slots is always allowed.
			bool possibe = false;
			switch( m_Setting.LastTapIdx ) {
			case (int)QuestSelect_Setting.eCardType.Main:
				possibe = true;
				break;
			case (int)QuestSelect_Setting.eCardType.Sub_A:
				switch( exchange_type ) {
				case (int)QuestSelect_Setting.eCardType.Main:	possibe = (0 <= QuestMonsterOwnID.Data.Sub_A);	break;
				case (int)QuestSelect_Setting.eCardType.Sub_A:	possibe = true;									break;
				case (int)QuestSelect_Setting.eCardType.Sub_B:	possibe = true;									break;
				}
				break;
			case (int)QuestSelect_Setting.eCardType.Sub_B:
				switch( exchange_type ) {
				case (int)QuestSelect_Setting.eCardType.Main:	possibe = (0 <= QuestMonsterOwnID.Data.Sub_B);	break;
				case (int)QuestSelect_Setting.eCardType.Sub_A:	possibe = true;									break;
				case (int)QuestSelect_Setting.eCardType.Sub_B:	possibe = true;									break;
				}
				break;
			}

			if( possibe == true ) {
				StartCoroutine( CheckAndExchangeMonster( m_Setting.LastTapIdx, exchange_type, tap ) );
			} else {
				StartCoroutine( PopupCannotExchange() );
			}
		} else {
			// ホームコストチェック
			int RealHomeCost       = 0;
			// For a monster not in the party, the total is the new monster's cost for the edited
			// slot plus the current occupants of the other slots. Example: capacity 30, Main 10,
			// Sub_A 8 and a new Sub_B costing 15 give 33, so the popup reports 3 over.
			if ( m_Setting.LastTapIdx == (int)QuestSelect_Setting.eCardType.Main ) {
				MonsterInfo	newMain = UserStatus.gameInfo.GetOwnMonsterInfoByID( tap );
				RealHomeCost       += newMain.home_cost;
			} else {
				if ( 0 <= QuestMonsterOwnID.Data.Main ) {
					MonsterInfo	oldMain  = UserStatus.gameInfo.GetOwnMonsterInfoByID( QuestMonsterOwnID.Data.Main );
					RealHomeCost       += oldMain.home_cost;
				}
			}
			if ( m_Setting.LastTapIdx == (int)QuestSelect_Setting.eCardType.Sub_A ) {
				MonsterInfo	newSub   = UserStatus.gameInfo.GetOwnMonsterInfoByID( tap );
				RealHomeCost       += newSub.home_cost;
			} else {
				if ( 0 <= QuestMonsterOwnID.Data.Sub_A ) {
					MonsterInfo	oldSub_A = UserStatus.gameInfo.GetOwnMonsterInfoByID ( QuestMonsterOwnID.Data.Sub_A );
					RealHomeCost       += oldSub_A.home_cost;
				}
			}
			if ( m_Setting.LastTapIdx == (int)QuestSelect_Setting.eCardType.Sub_B ) {
				MonsterInfo	newSubB  = UserStatus.gameInfo.GetOwnMonsterInfoByID( tap );
				RealHomeCost       += newSubB.home_cost;
			} else {
				if ( 0 <= QuestMonsterOwnID.Data.Sub_B ) {
					MonsterInfo	oldSubB  = UserStatus.gameInfo.GetOwnMonsterInfoByID ( QuestMonsterOwnID.Data.Sub_B );
					RealHomeCost       += oldSubB.home_cost;
				}
			}
			
			if( UserStatus.gameInfo.HomeCapacity < RealHomeCost) {
				int overCost = RealHomeCost - UserStatus.gameInfo.HomeCapacity;

				StartCoroutine( PopupCapacityOver( overCost  ) );
			} else {
				// Within capacity, the picker mark moves to the new monster, the old occupant is
				// unmarked, the slot id is replaced, and the state returns to the accept screen.
				switch( m_Setting.LastTapIdx ) {
				case (int)QuestSelect_Setting.eCardType.Main:
					m_OwnMonsterSelect.SetLeader( tap );
					m_OwnMonsterSelect.SetSelectOff( QuestMonsterOwnID.Data.Main );
					QuestMonsterOwnID.Data.Main = tap;
					break;
				case (int)QuestSelect_Setting.eCardType.Sub_A:
					m_OwnMonsterSelect.SetSelect( tap );
					m_OwnMonsterSelect.SetSelectOff( QuestMonsterOwnID.Data.Sub_A );
					QuestMonsterOwnID.Data.Sub_A = tap;
					break;
				case (int)QuestSelect_Setting.eCardType.Sub_B:
					m_OwnMonsterSelect.SetSelect( tap );
					m_OwnMonsterSelect.SetSelectOff( QuestMonsterOwnID.Data.Sub_B );
					QuestMonsterOwnID.Data.Sub_B = tap;
					break;
				}

				ChangeState((int)QuestMapManage.eState.AcceptQuest);
			}
		}
	}

	/// <summary>
	/// Callback from the equipment window. It shows again what the skill button path hid, and
	/// leaves the scene when the window ended with home.
	/// </summary>
	void OnEquipWindowEnd( bool isHome ) {
		CommonFunc.SetActive( m_HomeBtn.gameObject, true );
		CommonFunc.SetActive( QuestMap.Instance.gameObject, true );

		if( isHome ) {
			ChangeState((int)eState.BackToHome);
		}
	}

	/// <summary>
	/// Uploads the party only when some slot differs from the snapshot taken in Init_SelectBuddy.
	/// The upload runs as a coroutine that holds m_NetworkProcess until it finishes.
	/// </summary>
	void Exit_SelectBuddy() {
		CommonFunc.SetActive( m_OwnMonsterSelect.gameObject, false );

		if( null != m_StaminaGage ) {
			CommonFunc.SetActive( m_StaminaGage.gameObject, true );
		}

		bool update = false;
		if( m_OldMain != QuestMonsterOwnID.Data.Main ) {
			update = true;
		}
		if( m_OldSub_A != QuestMonsterOwnID.Data.Sub_A ) {
			update = true;
		}
		if( m_OldSub_B != QuestMonsterOwnID.Data.Sub_B ) {
			update = true;
		}

		if( update == false ) {
			return;
		}

		StartCoroutine( Upload_PartyData() );
	}


	/// <summary>
	/// Requests guest candidates for g_QuestNo. An existing AppWeb is reused. This state has no
	/// Exec; GetSupporterMonsInfo_Success moves on to SelectSupporter.
	/// </summary>
	void Init_GetSupporterMonsInfo() {
		if( m_AppWeb == null ) {
			m_AppWeb = gameObject.AddComponent<AppWeb>();
		}

		m_AppWeb.CodePath = "Game2/Quest/GetSupporterMonsInfo.php";
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		form.AddField("user_id", UserStatus.systemInfo.UserID);
		form.AddField("quest_id", g_QuestNo);
		m_AppWeb.SetWWWForm(form);
		m_AppWeb.ExecRequest(GetSupporterMonsInfo_Success, UpdateError, true);

		m_ErrorNo = -1;
		m_NetworkProcess = true;

		CircleIndicator.SetEnable(true);
	}


	/// <summary>
	/// A null candidate list opens a notice, and answering it sends the player back to the accept
	/// screen in Exec_SelectSupporter. The unselect button appears only when Friend_A is set.
	/// </summary>
	void Init_SelectSupporter() {
		if( null != m_StaminaGage ) {
			CommonFunc.SetActive( m_StaminaGage.gameObject, false );
		}

		m_FriendMonsterSelect.SetDispCost( false );
		m_FriendMonsterSelect.UseUnselectButton( (0 <= QuestMonsterOwnID.Data.Friend_A) );
		m_FriendSelectStep = 0;
		CommonFunc.SetActive( m_FriendMonsterSelect.gameObject, true );

		if( m_FriendMonsInfo == null ) {
			WindowManage.SetText_OK( AllText.GetString( AllText.QuestSelectNoFriend ), m_GuiCam );
			WindowManage.ReqOpen();
		}

		m_FriendMonsterSelect.Initialize( m_FriendMonsInfo, m_GuiCam );
	}


	/// <summary>
	/// Each frame: an answered notice returns to the accept screen, an open skill list blocks
	/// input, then back/home, unselect and candidate taps are handled in turn.
	/// </summary>
	void Exec_SelectSupporter() {
		// ウィンドウが出ていれば結果確認
		if( WindowManage.CheckOpen() == true ) {
			int ret_val = WindowManage.CheckBtnOn();
			if( 0 <= ret_val ) {
				ChangeState((int)QuestMapManage.eState.AcceptQuest);
				WindowManage.ReqClose();
				return;
			}
		}
		
		// True when the edited card is the first guest slot; this decides which of Friend_A and
		// Friend_B the first tap fills.
		bool main		= (m_Setting.LastTapIdx == (int)eCardType.Friend_A);
		
		//	スキルチェックが開いている
		if(	m_FriendMonsterSelect.CheckOpenSkillList() == true ) {
 			SetBtnDisable();
			return;
		}
		SetBtnEnable();
				
		// ホームボタンが押されたらキャラ選択へ
		if( ExecHomeBtn( eState.AcceptQuest ) == true ) {
			return;
		}


		// Unselect clears both guest slots at once.
		if( m_FriendMonsterSelect.IsPushUnselectButton() == true ) {
			QuestMonsterOwnID.Data.Friend_A = -1;
			QuestMonsterOwnID.Data.Friend_B = -1;
			ChangeState( (int)QuestMapManage.eState.AcceptQuest );
			return;
		}

		int tap = m_FriendMonsterSelect.CheckTap( m_GuiCam );
		if ( tap < 0 ) {
			return;
		}
		
		bool exec = false;
		// Step 0 fills the edited slot and clears the other slot if it held the same monster; with
		// one candidate or none that finishes, otherwise step 1 waits for a second pick. In step
		// 1, tapping the same monster again deselects it and goes back to step 0, while any other
		// tap fills the other slot and finishes. Example with main true: tapping 12 then 15 gives
		// Friend_A 12 and Friend_B 15.
		switch( m_FriendSelectStep ) {
		case 0:
			m_FriendMonsterSelect.SetSelect( tap );

			if( main ) {
				QuestMonsterOwnID.Data.Friend_A = tap;
				if( QuestMonsterOwnID.Data.Friend_A == QuestMonsterOwnID.Data.Friend_B ) {
					QuestMonsterOwnID.Data.Friend_B = -1;
				}
			} else {
				QuestMonsterOwnID.Data.Friend_B = tap;
				if( QuestMonsterOwnID.Data.Friend_A == QuestMonsterOwnID.Data.Friend_B ) {
					QuestMonsterOwnID.Data.Friend_A = -1;
				}
			}

			if( m_FriendMonsInfo.Length <= 1 ) {
				exec = true;
			} else {
				++m_FriendSelectStep;
			}
			break;
		case 1:
			if( main ) {
				if( QuestMonsterOwnID.Data.Friend_A == tap ) {
					QuestMonsterOwnID.Data.Friend_A = -1;
					--m_FriendSelectStep;
					m_FriendMonsterSelect.SetSelectOff( tap );
				} else {
					QuestMonsterOwnID.Data.Friend_B = tap;
					exec = true;
				}
			} else {
				if( QuestMonsterOwnID.Data.Friend_B == tap ) {
					QuestMonsterOwnID.Data.Friend_B = -1;
					--m_FriendSelectStep;
					m_FriendMonsterSelect.SetSelectOff( tap );
				} else {
					QuestMonsterOwnID.Data.Friend_A = tap;
					exec = true;
				}
			}
			break;
		}
		
		if( exec == true ) {
			ChangeState((int)QuestMapManage.eState.AcceptQuest);
		}
	}


	/// <summary>
	/// Computes the guest warning flag before leaving, and sends the guest choice to the server
	/// unless the next state is BackToHome.
	/// </summary>
	void Exit_SelectSupporter() {
		if( null != m_StaminaGage ) {
			CommonFunc.SetActive( m_StaminaGage.gameObject, true );
		}

		CommonFunc.SetActive( m_FriendMonsterSelect.gameObject, false );

		m_GuestCapDone = CheckGuestCapDone();

		if( m_ChangeState != (int)eState.BackToHome ) {
			Upload_Supporter();
		}
	}

	/// <summary>
	/// Opens the item dialog with buttons disabled and resets the item flag, so only a Use result
	/// during this visit sets it.
	/// </summary>
	void Init_UseItem(){
		SetBtnDisable();
		m_ItemUse.SetOpen();
		m_UseItem = 0;
	}

	void Exec_UseItem(){
		// Use marks the item for JoinQuest's use_item field and joins. Cancel returns to the
		// accept screen, and ToShop opens the shop on its regular category.
		Quest_ItemUse.eResult result = m_ItemUse.GetResult();
		switch( result ){
		case Quest_ItemUse.eResult.Use:		//アイテムを使用してクエスト開始
			ChangeState((int)eState.JoinQuest);
			m_UseItem = 1;
			break;
		case Quest_ItemUse.eResult.Cancell:	//キャンセル
			ChangeState((int)eState.AcceptQuest);
			break;
		case Quest_ItemUse.eResult.ToShop:	//くるみショップへ
			ItemShop.openCategory = ItemShop.Category.Regular;
			LoadNextScean( ShopSceanName );
			break;
		}
	}

	void Exit_UseItem(){
		m_ItemUse.SetClose();
		SetBtnEnable();
	}

	/// <summary>
	/// Sends the join request. This state has no Exec, so progress comes only from
	/// JoinQuest_Success or UpdateError.
	/// </summary>
	void Init_JoinQuest() {
		JoinQuest();
	}

	/// <summary>
	/// Entered when the server rejects the guest choice; shows an error notice with the home button
	/// disabled.
	/// </summary>
	void Init_FriendDataFaild() {
		SetBtnDisable();
		WindowManage.SetText_OK( AllText.GetString( AllText.QuestSelectFriendError ), m_GuiCam );
		WindowManage.ReqOpen();
	}

	/// <summary>
	/// After OK, fetches the candidate list again and returns to quest selection. The fetch
	/// callback only stores the list and does not change state.
	/// </summary>
	void Exec_FriendDataFaild() {
		if( WindowManage.CheckOpen() == false ) {
			return;
		}

		int ret_val = WindowManage.CheckBtnOn();
		if( ret_val < 0 ) {
			return;
		}

		// ウィンドウを使っていた
		WindowManage.ReqClose();

		// フレンドサポータを取り直しに行く
		m_AppWeb = gameObject.AddComponent<AppWeb>();
		if( m_AppWeb ) {
			m_AppWeb.CodePath = "Game2/Quest/GetQuestFriendOwnMainMonsterInfo.php";
			UnityEngine.WWWForm form = new UnityEngine.WWWForm();
			form.AddField( "user_id", UserStatus.systemInfo.UserID );
			m_AppWeb.SetWWWForm( form );
			m_AppWeb.ExecRequest( UpdateFriendMonsList_Success, UpdateError, true );

			m_ErrorNo = -1;
			CircleIndicator.SetEnable( true );
			m_NetworkProcess = true;
		}

		ChangeState((int)eState.SelectQuest);
	}

	void Exit_FriendDataFaild() {
		CircleIndicator.SetEnable( false );

		SetBtnEnable();
	}

	/// <summary>
	/// The error text is chosen from the code stored by UpdateError.
	/// </summary>
	void Init_WebError() {
		string strErr = TansakuUtil.GetErrorText_BackToHome((AppWebBase.ErrorType)m_ErrorNo);
		string strTitle = AllText.GetString( AllText.CommonError );
		
		SystemDialog.Open(strTitle, strErr);
	}

	/// <summary>
	/// Any answer to the system dialog leads home.
	/// </summary>
	void Exec_WebError() {
		SystemDialog.RESULT result = SystemDialog.GetResult();

		if (SystemDialog.RESULT.NONE != result) {
			// OK
			ChangeState( (int)eState.BackToHome );
		}
	}

	/// <summary>
	/// Requests the fade to the home scene from this state's Exec step.
	/// </summary>
	void Exec_BackToHome() {
		LoadNextScean( HomeSceanName );
	}

	//! スタミナ値チェック
	bool CheckStamina( int questId, int difficulty ) {
		int gameStamina = UserStatus.gameInfo.ActPoint;
		int questStamina = QuestDataTbl.Instance.GetStamina( questId, difficulty );

		int repairStamina = -m_UserList.GetYellCount();

		if( gameStamina < questStamina + repairStamina ) {
			return false;
		}

		return true;
	}

	//! ゲージ、ステータスを更新
	void UpdateStatusInfo() {
		// 全員の合計
		QuestUserStatus			status_total_max	= new QuestUserStatus();

		// Rebuilds two sums from scratch. m_QuestUserStatus uses current HP with max values for
		// the other stats, while status_total_max uses max values throughout; both HP totals go to
		// the panel.
		m_QuestUserStatus.Clear();
		status_total_max.Clear();

		int[]	main_ids	= new int[] {
								QuestMonsterOwnID.Data.Main,
								QuestMonsterOwnID.Data.Sub_A,
								QuestMonsterOwnID.Data.Sub_B,
							};
		for( int loop_monster = 0; loop_monster < main_ids.Length; ++loop_monster ) {
			int main_id				= main_ids[loop_monster];

			// Empty slots (-1) and ids not found among the owned monsters are skipped.
			if( main_id < 0 ) {
				continue;
			}

			MonsterInfo	own_mons_info	= UserStatus.gameInfo.GetOwnMonsterInfoByID( main_id );

			if( own_mons_info == null ) {
				continue;
			}
				
			m_QuestUserStatus.Add		(	own_mons_info.state_now.HP,
												own_mons_info.state_max.Attack,
												own_mons_info.state_max.Guard,
												own_mons_info.state_max.Speed,
												own_mons_info.state_max.Critical );

			status_total_max.Add		(	own_mons_info.state_max.HP,
												own_mons_info.state_max.Attack,
												own_mons_info.state_max.Guard,
												own_mons_info.state_max.Speed,
												own_mons_info.state_max.Critical );

		}

		//	サポートモンスターに合わせる
		int			limit_hp		= status_total_max.HP;
		// The party's max totals cap any guest who is not a friend. Example: a party totalling 500
		// max HP limits a non-friend guest with 650 HP to 500, while a friend guest keeps 650.
		int			limit_attack	= status_total_max.Attack;
		int			limit_guard		= status_total_max.Guard;
		int			limit_speed		= status_total_max.Speed;
		int			limit_critical	= status_total_max.Critical;

		int[]	friend_ids	= new int[] {
								QuestMonsterOwnID.Data.Friend_A,
								QuestMonsterOwnID.Data.Friend_B,
							};
		QuestSelect_Setting.eCardType[] friend_card_type = new QuestSelect_Setting.eCardType[] {
															QuestSelect_Setting.eCardType.Guest_A,
															QuestSelect_Setting.eCardType.Guest_B,
														};
		for( int loop_monster = 0; loop_monster < friend_ids.Length; ++loop_monster ) {
			int	friend_id		= friend_ids[loop_monster];
			if( friend_id < 0 ) {
				//選んでいない
				continue;
			}

			int	info_idx		= SearchInfo_FromOwnID( friend_id );

			if( info_idx < 0 ) {
				continue;
			}

			//	フレンドじゃない場合はメインモンスターのステータスに合わせなければならない
			MonsterInfo	mons_info	= m_FriendMonsInfo[info_idx].info;
			// The clamped values are the ones added to both totals and passed to the guest's card.
			if( m_FriendMonsInfo[info_idx].is_friend == 0 ) {
				if( mons_info.state_max.HP > limit_hp ) {
					mons_info.state_max.HP = limit_hp;
				}
				if( mons_info.state_max.Attack > limit_attack ) {
					mons_info.state_max.Attack = limit_attack;
				}
				if( mons_info.state_max.Guard > limit_guard ) {
					mons_info.state_max.Guard = limit_guard;
				}
				if( mons_info.state_max.Speed > limit_speed ) {
					mons_info.state_max.Speed = limit_speed;
				}
				if( mons_info.state_max.Critical > limit_critical ) {
					mons_info.state_max.Critical = limit_critical;
				}
			}

			m_QuestUserStatus.AddFriend	(	mons_info.state_max.HP,
												mons_info.state_max.Attack,
												mons_info.state_max.Guard,
												mons_info.state_max.Speed,
												mons_info.state_max.Critical	);

			status_total_max.AddFriend	(	mons_info.state_max.HP,
												mons_info.state_max.Attack,
												mons_info.state_max.Guard,
												mons_info.state_max.Speed,
												mons_info.state_max.Critical	);

			m_Setting.UpdateMonsCard	(	friend_card_type[loop_monster],
											mons_info							);
		}

		if( m_Setting != null ) {
			m_Setting.SetStatusParam	(	m_QuestUserStatus.HP,
											status_total_max.HP,
											m_QuestUserStatus.Attack,
											m_QuestUserStatus.Guard,
											m_QuestUserStatus.Speed,
											m_QuestUserStatus.Critical );
		}
	}
	/// <summary>
	/// Searches the candidate list linearly by monster id and returns the first matching index, or
	/// -1 when the list is null or nothing matches.
	/// </summary>
	int SearchInfo_FromOwnID( int ownId ) {
		if( m_FriendMonsInfo == null ) {
			return -1;
		}

		int	ret_idx	= -1;
		for( int loop_mons = 0; loop_mons < m_FriendMonsInfo.Length; ++loop_mons ) {
			if( m_FriendMonsInfo[loop_mons].info.id == ownId ) {
				ret_idx	= loop_mons;
				break;
			}
		}

		return	ret_idx;
	}

	/// <summary>
	/// シーン読み込み開始
	/// </summary>
	/// <param name="scaenName">Scaen name.</param>
	private void LoadNextScean( string scaenName ) {
		QuestMap.SetSavePos	();
		BMApplication.FadeoutLoadLevel(scaenName, m_GuiCam);
	}

	///<summary>
	/// 共通ボタンが押されたかどうか
	///戻り値はその場でReturteをする必要があるかどうか
	///</summary>
	private bool ExecHomeBtn( eState backState ) {
		if( m_HomeBtn == null ) {
			return false;
		}

		bool ret_val = false;
		m_HomeBtn.InputCheck();
		if( m_HomeBtn.isPushBack == true ) {
			// 戻るボタンが押された
			ChangeState( (int)backState );
			ret_val = true;
		} else if( m_HomeBtn.isPushHome == true ) {
			// ホームボタンが押された
			ChangeState( (int)eState.BackToHome );
			ret_val = true;
		}

		return ret_val;
	}

	private void SetBtnEnable() {
		if( m_HomeBtn == null ) {
			return;
		}

		m_HomeBtn.Enable();
	}
	
	private void SetBtnDisable() {
		if( m_HomeBtn == null ) {
			return;
		}

		m_HomeBtn.Disable();
	}

	/// <summary>
	/// 空いているエリア数をArrayに設定
	/// </summary>
	private void OpenCroud() {
		int	cap_num     	= g_AreaNum;
		int[]	open_area	= new int[g_AreaNum];
		for( int loop_cnt = 0; loop_cnt < cap_num; ++loop_cnt ) {
			if( loop_cnt <= m_OpenAreaNum ) {
	        	open_area[loop_cnt] = 1;
			}
		}
		QuestMap.SetOpenArea(open_area);
	}

	/// <summary>
	/// タイマー初期化
	/// </summary>
	private void InitTimer( RecvTimer timerInfo ) {
		if( m_RecvTimer == null ) {
			UnityEngine.GameObject	recvtimer	= new UnityEngine.GameObject("RecvTimer");
			recvtimer.transform.parent			= this.transform;
			if( recvtimer != null ) {
				m_RecvTimer						= recvtimer.AddComponent<RecvTimerObject>();
			}
		}
		
		if( m_RecvTimer != null ) {
			m_RecvTimer.Init( timerInfo );
		}
	}

	/// <summary>
	/// 通信(初回情報取得)
	/// </summary>
	private void Update_InitData() {
		m_AppWeb = gameObject.AddComponent<AppWeb>();
		if (m_AppWeb == null) {
			return;
		}

		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		form.AddField("user_id", UserStatus.systemInfo.UserID);
		m_AppWeb.SetWWWForm(form);
		m_AppWeb.CodePath	= "Game2/Quest/QuestSelectInitData.php";
		m_AppWeb.ExecRequest(UpdateInitData_Success, UpdateError, true);
		m_ErrorNo 			= -1;
		CircleIndicator.SetEnable( true );
		m_NetworkProcess 	= true;
	}

	/// <summary>
	/// Coroutine that sends the three party ids with no supporter and waits until a callback nulls
	/// m_AppWeb. It then refreshes the owned monster list and waits for that too, before clearing
	/// the network flag.
	/// </summary>
	private IEnumerator Upload_PartyData() {
		m_AppWeb = gameObject.AddComponent<AppWeb>();
		if( m_AppWeb == null ) {
			yield break;
		}

		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		form.AddField("user_id", UserStatus.systemInfo.UserID);
		form.AddField("main_own_id", QuestMonsterOwnID.Data.Main);
		form.AddField("sub_own_id_a", QuestMonsterOwnID.Data.Sub_A);
		form.AddField("sub_own_id_b", QuestMonsterOwnID.Data.Sub_B);
		form.AddField("supporter", -1);
		m_AppWeb.SetWWWForm(form);
		m_AppWeb.CodePath	= "Game2/Quest/SetPartyDataFromQuestSetting.php";
		m_AppWeb.ExecRequest(UpdatePartyData, UpdateError, true);
		m_ErrorNo 			= -1;
		CircleIndicator.SetEnable( true );
		m_NetworkProcess 	= true;
		
		// コールバックでgameObjectとともにm_AppWebを削除されることを利用し、
		// m_AppWebがnullじゃないか監視している
		while( m_AppWeb != null ) {
			yield return 0;
		}
		
		// 所持モンスター更新
		// この後は更新なしで遷移してしまうので
		// ここで勝手に待ち続けます
		m_AppWebUserOwnMonster.RequestMonsterList( true );
		while( m_AppWebUserOwnMonster.IsDone() == false ) {
			yield return 0;
		}
		// For the party upload, this coroutine clears the network flag; UpdatePartyData leaves the
		// flag set.
		CircleIndicator.SetEnable( false );
		m_NetworkProcess	= false;
	}

	/// <summary>
	/// Sends both guest slot ids. UpdateFriendMons_Success applies the response or switches to
	/// FriendDataFaild.
	/// </summary>
	private void Upload_Supporter() {
		m_AppWeb = gameObject.AddComponent<AppWeb>();
		if( m_AppWeb == null ) {
			return;
		}

		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		form.AddField("user_id", UserStatus.systemInfo.UserID);
		form.AddField("friend_own_id_a", QuestMonsterOwnID.Data.Friend_A);
		form.AddField("friend_own_id_b", QuestMonsterOwnID.Data.Friend_B);
		m_AppWeb.SetWWWForm(form);
		m_AppWeb.CodePath	= "Game2/Quest/SetQuestFriendMonster.php";
		m_AppWeb.ExecRequest(UpdateFriendMons_Success, UpdateError, true);

		m_ErrorNo 			= -1;
		CircleIndicator.SetEnable( true );
		m_NetworkProcess 	= true;
	}

	/// <summary>
	/// Sends the place number as quest_id, the difficulty, all five slot ids and the item flag.
	/// </summary>
	private void JoinQuest() {
		m_AppWeb = gameObject.AddComponent<AppWeb>();
		if (m_AppWeb == null) {
			return;
		}

		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		form.AddField("user_id", UserStatus.systemInfo.UserID);
		form.AddField("quest_id", g_PlaceNo);
		form.AddField("quest_difficulty", g_QuestDifficulty);
		form.AddField("main_own_id", QuestMonsterOwnID.Data.Main);
		form.AddField("sub_own_id_a", QuestMonsterOwnID.Data.Sub_A);
		form.AddField("sub_own_id_b", QuestMonsterOwnID.Data.Sub_B);
		form.AddField("friend_own_id_a", QuestMonsterOwnID.Data.Friend_A);
		form.AddField("friend_own_id_b", QuestMonsterOwnID.Data.Friend_B);
		form.AddField("use_item", m_UseItem);
		m_AppWeb.SetWWWForm(form);
		m_AppWeb.CodePath	= "Game2/Quest/StartQuest2.php";
		m_AppWeb.ExecRequest(JoinQuest_Success, UpdateError, true);
		CircleIndicator.SetEnable( true );
		m_NetworkProcess 	= true;
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	private void UpdateInitData_Success(string text) {
		QuestSelectInitData data = LitJson.JsonMapper.ToObject<QuestSelectInitData>(text);

		if (data != null) {
			///スタミナデータの反映
			UserStatus.BeginEdit();
			UserStatus.gameInfo.ActPoint		= data.act_point.ActPoint;
			UserStatus.gameInfo.ActPointMax		= data.act_point.ActPointMax;
			//	ゴールドデータの反映
			UserStatus.gameInfo.Gold       		= data.game_status.gold;
			UserStatus.gameInfo.SummonPoint       	= data.game_status.SummonPoint;
			UserStatus.gameInfo.HomeCapacity        = data.game_status.home_capacity;
			UserStatus.gameInfo.SetMosterInfo(data.own_monster_list);
			UserStatus.gameInfo.MonsterChangeFlag	= false;
			UserStatus.EndEdit();

			// クエスト進捗情報設定
			QuestClearData.Data					= data.quest_clear_info;
			// 攻略可能マップ情報設定
			QuestClearData.AreaOpen				= data.quest_open_info;
			// クエストカウント情報設定
			QuestClearData.PlayNum				= data.quest_play_num_info;
			//	一つのエリアで獲得できる経験値の上限設定
			QuestClearData.LvCap				= data.lv_cap;
			// クエスト施設配置情報設定
			QuestSelectPinTbl.SetData			( data.map_pin_data );
			// マップユーザーステータス情報設定
			UserStatus.BeginEdit();
			if( data.status_now != null ) {
				UserStatus.gameInfo.SetStatusNow( data.status_now );
			}
			if( data.status_max != null ) {
				UserStatus.gameInfo.SetStatusMax( data.status_max );
			}
			UserStatus.EndEdit();

			// 受注画面の説明文構成用データ設定
			if( data.recv_timer_info != null ) {
				InitTimer( data.recv_timer_info );
			}

			if( null != m_StaminaGage ) {
				m_StaminaGage.SetRemainTime( data.act_point_remain_sec, data.act_point_recv_interval );
			}
			
			// Any positive open_review value turns on the review prompt.
			m_OpenReview	= ( 0 < data.open_review );
		} else {
			Util.Log("data is null");
		}

		// エリア情報取得
		QuestMap.Initialize();
		// ステータス情報更新
		UpdateStatusInfo();

		// レジューム情報を初期化
		QuestResumeData.SetInValid();

		//
		// 反映
		//
		if( m_StaminaGage != null ) {
			m_StaminaGage.ValUpdate(0);		// スタミナ情報更新を先にしないとマイナスになるときにおかしくなるのでここで呼んでおく
			(m_StaminaGage.gameObject).transform.localPosition = PrefabUI_QuestSutaminaGage.transform.localPosition;
		}

		// The progress counts are read only after QuestClearData has been filled above.
		m_OpenAreaNum      = QuestClearData.GetOpenAreaNum();
		m_PlayAreaNum      = QuestClearData.GetPlayedAreaNum();
		
		// クラウド上にクリアデータがあるか
		OpenCroud();

		// ワールドマップ表示へ
		if( m_OpenEventWatchNum == m_OpenAreaNum ) {
			// If no area has opened since the last reveal, AreaOpen is skipped. Arriving from the
			// HomeOther scene goes straight to the accept screen for the stored quest; otherwise
			// the player lands on quest selection.
			if( BMApplication.GetPrevLevelName() != "HomeOther" ) {
				ChangeState( (int)eState.SelectQuest );
			} else {
				ChangeState( (int)eState.AcceptQuest );
			}

		} else {
			ChangeState( (int)eState.AreaOpen );
		}

		// The init request component is destroyed only after the next state has been chosen.
		Destroy(m_AppWeb);
    	m_AppWeb = null;
		CircleIndicator.SetEnable( false );
		m_NetworkProcess = false;
	}

	/// <summary>
	/// JSON shape of the guest-setting response. A false result sends the scene to FriendDataFaild;
	/// otherwise the statuses and timer are applied.
	/// </summary>
	private class SetQuestFriendMonsterResult {
		public int				idx				= -1;
		public QuestUserStatus	status_now;
		public QuestUserStatus	status_max;
		public RecvTimer		recv_timer_info;

		// 新仕様
		public bool 			result; 		// { true : Friend選択成功, false : Friend選択失敗 }
	}

	/// <summary>
	/// Callback for the party upload. It applies the statuses through UpdatePartyDataCore, restarts
	/// the timer when one is given, and nulls m_AppWeb so the wait in Upload_PartyData ends.
	/// </summary>
	private void UpdatePartyData( string text ) {
		SetPartyDataResult		data	= UpdatePartyDataCore( text );

		if( data != null && data.recv_timer_info != null ) {
			InitTimer( data.recv_timer_info );
		}
		
		Destroy(m_AppWeb);
		m_AppWeb = null;
	}
	
	// クエスト合否判定でも使うのでコールバック、MonoBehaviourから分離
	public static SetPartyDataResult UpdatePartyDataCore( string text ) {
		// Parses a party response and applies only the status parts that are present. The parsed
		// object is returned so callers can read further fields such as the timer.
		SetPartyDataResult		data	= LitJson.JsonMapper.ToObject<SetPartyDataResult>(text);

		if( data != null ) {
			UserStatus.BeginEdit();
			if( data.status_now != null ) {
				UserStatus.gameInfo.SetStatusNow( data.status_now );
			}
			if( data.status_max != null ) {
				UserStatus.gameInfo.SetStatusMax( data.status_max );
			}
			UserStatus.EndEdit();
		}
		
		return	data;
	}

	/// <summary>
	/// Reports whether a selected non-friend guest exceeds the party average in any max stat, using
	/// integer division. Example: Main HP 100 and Sub_A HP 151 average 125, so a non-friend guest
	/// with 130 HP returns true. With no valid party monster it returns false.
	/// </summary>
	private bool CheckGuestCapDone() {
		int[]	main_ids	= new int[] {
								QuestMonsterOwnID.Data.Main,
								QuestMonsterOwnID.Data.Sub_A,
								QuestMonsterOwnID.Data.Sub_B,
							};
		// 全員の平均
		QuestUserStatus			status_ave			= new QuestUserStatus();
		int						main_num			= 0;

		status_ave.Clear();
		for( int loop_monster = 0; loop_monster < main_ids.Length; ++loop_monster ) {
			int main_id				= main_ids[loop_monster];

			if( main_id < 0 ) {
				continue;
			}

			MonsterInfo	own_mons_info	= UserStatus.gameInfo.GetOwnMonsterInfoByID( main_id );

			if( own_mons_info == null ) {
				continue;
			}
				
			status_ave.Add		(	own_mons_info.state_max.HP,
									own_mons_info.state_max.Attack,
									own_mons_info.state_max.Guard,
									own_mons_info.state_max.Speed,
									own_mons_info.state_max.Critical );

			++main_num;
		}

		if( main_num == 0 ) {
			return	false;
		}
			
		int			ave_hp		= status_ave.HP			/ main_num;
		int			ave_attack	= status_ave.Attack		/ main_num;
		int			ave_guard	= status_ave.Guard		/ main_num;
		int			ave_speed	= status_ave.Speed		/ main_num;
		int			ave_critical= status_ave.Critical	/ main_num;

		int[]	friend_ids	= new int[] {
								QuestMonsterOwnID.Data.Friend_A,
								QuestMonsterOwnID.Data.Friend_B,
							};
		for( int loop_monster = 0; loop_monster < friend_ids.Length; ++loop_monster ) {
			int	friend_id		= friend_ids[loop_monster];
			if( friend_id < 0 ) {
				//選んでいない
				continue;
			}

			int	info_idx		= SearchInfo_FromOwnID( friend_id );

			if( info_idx < 0 ) {
				continue;
			}

			//	フレンドじゃない場合はモンスターのステータスの平均に合わせなければならない
			MonsterInfo	mons_info	= m_FriendMonsInfo[info_idx].info;
			if( m_FriendMonsInfo[info_idx].is_friend == 0 ) {
				if( ave_hp < mons_info.state_max.HP ) {
					return true;
				}

				if( ave_attack < mons_info.state_max.Attack ) {
					return true;
				}

				if( ave_guard < mons_info.state_max.Guard ) {
					return true;
				}

				if( ave_speed < mons_info.state_max.Speed ) {
					return true;
				}

				if( ave_critical < mons_info.state_max.Critical ) {
					return true;
				}
			}

		}

		return	false;

	}


	private void UpdateFriendMons_Success(string text) {
		SetQuestFriendMonsterResult	data = LitJson.JsonMapper.ToObject<SetQuestFriendMonsterResult>( text );

		if( data.result == false ) {
			// 新仕様
			ChangeState( (int)eState.FriendDataFaild );
		} else {
			UserStatus.BeginEdit();
			if (data.status_now != null) {
				UserStatus.gameInfo.SetStatusNow(data.status_now);
			}
			if (data.status_max != null) {
				UserStatus.gameInfo.SetStatusMax(data.status_max);
			}
			UserStatus.EndEdit();

			if (data.recv_timer_info != null) {
				InitTimer( data.recv_timer_info );
			}

			UpdateStatusInfo();
		}

		Destroy(m_AppWeb);
		m_AppWeb = null;
		CircleIndicator.SetEnable( false );
		m_NetworkProcess = false;
	}

	/// <summary>
	/// A response of the literal text null clears the candidate list; anything else is parsed as an
	/// array. No state change follows.
	/// </summary>
	private void UpdateFriendMonsList_Success(string text) {
		if( text == "null" ) {
			m_FriendMonsInfo = null;
		} else {
			m_FriendMonsInfo = LitJson.JsonMapper.ToObject<SupporterMonsInfo[]>(text);
		}

		Destroy( m_AppWeb );
		m_AppWeb = null;
		CircleIndicator.SetEnable( false );
		m_NetworkProcess = false;
	}


	/// <summary>
	/// Parses the response the same way as the list refresh, then moves to SelectSupporter, which
	/// handles a null list with a notice.
	/// </summary>
	private void GetSupporterMonsInfo_Success(string text) {
		if( text == "null" ) {
			m_FriendMonsInfo = null;
		} else {
			Util.Log( text );
			m_FriendMonsInfo = LitJson.JsonMapper.ToObject<SupporterMonsInfo[]>(text);
		}

		Destroy(m_AppWeb);
		m_AppWeb = null;
		CircleIndicator.SetEnable( false );
		m_NetworkProcess = false;

		ChangeState((int)QuestMapManage.eState.SelectSupporter);
	}

	/// <summary>
	/// クエスト開始(セッション確認)
	/// </summary>
	private void JoinQuest_Success(string text) {
		/// クエスト開始情報を格納
		QuestUtil.SetQuestNo (g_QuestNo);
		// The parsed data fills the party status and the enemy, map and boss tables. The boss
		// monster is set for battle only when boss data exists, and then the quest scene loads.
		QuestStartData data	= LitJson.JsonMapper.ToObject<QuestStartData>(text);

		///パーティー状態反映
		UserStatus.BeginEdit();
		UserStatus.gameInfo.PartyStatus = data.PartyStatus;
		UserStatus.EndEdit();

		// 敵データの作成
		QuestDataTbl.SetEnemyTbl(data.EnemyTbl);
		// クエストデータ初期化
		QuestDataTbl.SetMapData(data.MapData);
		// 公開テーブル用
		QuestDataTbl.SetBossData(data.BossData);
		// ボスキャラをセット
		QuestBossData pBossData = QuestDataTbl.Instance.GetBossData();
		if(pBossData !=null)
		{
			BattleSetting.SetEnemyMonsterData(pBossData.MonsterID,-1,-1,pBossData.Lv,null);
		}

		Destroy(m_AppWeb);
		m_AppWeb = null;
		CircleIndicator.SetEnable( false );
		m_NetworkProcess = false;

		/// クエストシーンへ
		LoadNextScean( QuestSceanName );
	}

	/// <summary>
	/// 通信エラー処理
	/// </summary>
	private void UpdateError(int err_no) {
		Destroy(m_AppWeb);
		m_AppWeb = null;
		CircleIndicator.SetEnable( false );
		m_ErrorNo			= err_no;
		m_NetworkProcess	= false;

		ChangeState( (int)eState.WebError );
	}

	/// <summary>
	/// Disables both pickers and pauses the state machine through m_NoInputFlag, then shows the
	/// over-cost amount and polls each frame until button 0 closes the window.
	/// </summary>
	private IEnumerator PopupCapacityOver( int overCost ) {
		m_OwnMonsterSelect.SetValidFlag( false );
		m_FriendMonsterSelect.SetValidFlag( false );
		m_NoInputFlag = true;

		string	msg					= string.Format( AllText.GetString( AllText.HomePartyCapacityOver ), overCost );
		WindowManage.SetText_OK( msg, m_GuiCam );
		WindowManage.ReqOpen();
		yield return null;
		
		for( ; ; ) {
			int state	 = WindowManage.CheckBtnOn();

			if( state == 0 ) {
				WindowManage.ReqClose();
				break;
			}

			yield return null;
		}

		m_NoInputFlag = false;
		m_OwnMonsterSelect.SetValidFlag( true );
		m_FriendMonsterSelect.SetValidFlag( true );
	}


	/// <summary>
	/// Follows the same pause-and-wait pattern as PopupCapacityOver, showing the cannot-exchange
	/// message instead.
	/// </summary>
	private IEnumerator PopupCannotExchange() {
		m_OwnMonsterSelect.SetValidFlag( false );
		m_FriendMonsterSelect.SetValidFlag( false );
		m_NoInputFlag = true;

		string	msg					= AllText.GetString( AllText.HomePartyCannotExchange );
		WindowManage.SetText_OK( msg, m_GuiCam );
		WindowManage.ReqOpen();
		yield return null;
		
		for( ; ; ) {
			int state	 = WindowManage.CheckBtnOn();

			if( state == 0 ) {
				WindowManage.ReqClose();
				break;
			}

			yield return null;
		}

		m_NoInputFlag = false;
		m_OwnMonsterSelect.SetValidFlag( true );
		m_FriendMonsterSelect.SetValidFlag( true );
	}

	
	/// <summary>
	/// lhs is the slot being edited, and rhs is the slot that already holds the tapped monster
	/// rhs_id. The edited slot's current id is captured before the yes/no dialog opens.
	/// </summary>
	private IEnumerator CheckAndExchangeMonster( int lhs, int rhs, int rhs_id ) {
		m_OwnMonsterSelect.SetValidFlag( false );
		m_FriendMonsterSelect.SetValidFlag( false );
		m_NoInputFlag = true;

		int lhs_id = 0;
		switch( lhs ) {
		case (int)QuestSelect_Setting.eCardType.Main:	lhs_id = QuestMonsterOwnID.Data.Main;	break;
		case (int)QuestSelect_Setting.eCardType.Sub_A:	lhs_id = QuestMonsterOwnID.Data.Sub_A;	break;
		case (int)QuestSelect_Setting.eCardType.Sub_B:	lhs_id = QuestMonsterOwnID.Data.Sub_B;	break;
		}

		string	msg					= AllText.GetString( AllText.HomePartyCheckExchange );
		WindowManage.SetText_YesNo( msg, m_GuiCam );
		WindowManage.ReqOpen();
		yield return null;
		
	
		bool deep_break_flag	= false;
		for( ; ; ) {
			int state	 = WindowManage.CheckBtnOn();

			// Button 0 confirms and leaves the loop to perform the swap. Button 1 cancels,
			// re-enables the pickers and ends with no change. Any other value keeps waiting.
			switch( state ) {
			case 0:
			case 1:
				m_NoInputFlag = false;
				WindowManage.ReqClose();
				if( state == 0 ) {
					deep_break_flag = true;
				} else {
					m_OwnMonsterSelect.SetValidFlag( true );
					m_FriendMonsterSelect.SetValidFlag( true );
					yield break;	// 何もしない
				}
				break;
			}
			
			if( deep_break_flag == true ) {
				break;
			}

			yield return null;
		}

        
		// 交換
		
        // ステート移行(肝)
		switch( lhs ) {
		// The edited slot gets rhs_id and the other slot gets the old id. Example: with Main 5 and
		// Sub_A 7, editing Sub_A and tapping 5 gives Sub_A 5 and Main 7.
		case (int)QuestSelect_Setting.eCardType.Main:
			QuestMonsterOwnID.Data.Main = rhs_id;
			m_OwnMonsterSelect.SetLeader( rhs_id );
			break;
		case (int)QuestSelect_Setting.eCardType.Sub_A:
			QuestMonsterOwnID.Data.Sub_A = rhs_id;
			m_OwnMonsterSelect.SetSelect( rhs_id );
			break;
		case (int)QuestSelect_Setting.eCardType.Sub_B:
			QuestMonsterOwnID.Data.Sub_B = rhs_id;
			m_OwnMonsterSelect.SetSelect( rhs_id );
			break;
		}

		switch( rhs ) {
		case (int)QuestSelect_Setting.eCardType.Main:
			QuestMonsterOwnID.Data.Main = lhs_id;
			m_OwnMonsterSelect.SetLeader( lhs_id );
			break;
		case (int)QuestSelect_Setting.eCardType.Sub_A:
			QuestMonsterOwnID.Data.Sub_A = lhs_id;
			m_OwnMonsterSelect.SetSelect( lhs_id );
			break;
		case (int)QuestSelect_Setting.eCardType.Sub_B:
			QuestMonsterOwnID.Data.Sub_B = lhs_id;
			m_OwnMonsterSelect.SetSelect( lhs_id );
			break;
		}

		// Returns to the accept screen first, then re-enables the pickers.
		ChangeState((int)QuestMapManage.eState.AcceptQuest);
		m_OwnMonsterSelect.SetValidFlag( true );
		m_FriendMonsterSelect.SetValidFlag( true );
	}


}
