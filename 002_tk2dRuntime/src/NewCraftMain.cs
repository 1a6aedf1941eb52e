/*
 * Runs the crafting scene as a state machine. Start registers init, update and exit handlers for
 * each state, and Update applies any queued state change, then holds all handlers while the data
 * manager reports isExec or a coroutine has set m_ExecCoroutine. The Start state loads the map,
 * the sound manager, the user items and the in-progress craft data, then routes to the top menu,
 * item selection, the current craft view, the wait screen or a completion result. The normal flow
 * runs from item check through entry, material selection and the animated material send to a
 * result window. Most paths end in Reload, which clears windows and goes back to Start so that
 * data is fetched again. Dialogs, result windows and fades run as coroutines and reach their next
 * state through DelayChangeState or FadeOutAndChangeState.
 */
using System.Collections;
using UnityEngine;

//----------------------------------------------------------------------------

/*!
@brief		新クラフトシーンメイン
*/
public class NewCraftMain : StateBehaviour
{
	//! 使用データテーブル
	public static string[] DataTable = new string[] {
		"mpsh/sh03_cameraLight",
		"mpsh/sh_03",	// 背景
	};

	//! イベント用共通ウィンドウメッセージ
	private static string[] s_MesClose = new string[] { AllText.GetString(AllText.CommonClose) };
	//! 素材送信で送る素材数
	private static int s_SendMaterialsNum = 3;
    //! スキップ開始時間
	private static float s_SendSkipTime   = 3.0f;

	//! GUIカメラ
	public Camera GUICamera;
	//! トップメニュー
	public GameObject TopMenuPrefab;
	//! クラフトトップメニュー
	public GameObject CraftTopMenuPrefab;
	//! クラフト対象選択ウィンドウ
	public GameObject ItemSelectPrefab;
	//! クラフトアイテム追加ウィンドウ
	public GameObject AddItemWindowPrefab;
	//! イベント用共通ウィンドウ
	public GameObject CommonMesWindowPrefab;
	//! 結果表示ウィンドウ
	public GameObject ResultWindowPrefab;
	//! ドワーフプレハブ
	public GameObject DwarfPrefab;
	//! メインカメラ
	public GameObject MainCamera;
	//! 背景暗転関係
	public CameraFader Fader;
	//! ルビーアニメプレハブ
	public GameObject RTAnimPrefab;
	//! 送る素材アイコンプレハブ
	public GameObject[] MaterialIconPrefab;
	//! クラフトルビーバー
	public GameObject CraftRTBarPrefab;
	//! クラフト待機用UI
	public GameObject CraftWaitUIPrefab;
	//! クラフトゲージ用火
	public GameObject CraftRTFirePrefab;
	//! クラフトアイコン通過エフェクト
	public GameObject CraftIconEffectPrefab;
	/// <summary>
	/// Guide-character prefab for the intro crafts. One instance at a time is held in
	/// m_MentorWindow and removed by ExitCommon.
	/// </summary>
	public MentorWindow MentorWindowPrefab;
	/// <summary>
	/// Instantiated once in Awake, after any arrow left from before has been deleted.
	/// </summary>
	public TutorialArrow TutorialArrowPrefab;
	//! スキル確認ウィンドウ
	public GameObject SkillListWindowPrefab;

	//----------------------------------------------------------------------

	//! ステート
	private enum eState
	{
		/// <summary>
		/// Wait has no handlers registered in Start.
		/// </summary>
		Wait  =  0,		//!< 待機
		Start =  1,			//!< 開始

		TopMenu = 2,

		/// <summary>
		/// Select and Check states come in pairs that share handlers, and the handlers branch on
		/// m_State to pick the window mode and the follow-up state.
		/// </summary>
		SelectCraftItem		= 3,
		CheckItemData		= 4,
		
		CheckCraftItemData	= 5,
		
		SelectOtherItem		= 6,
		CheckOtherItemData	= 7,
		
		EntryCraftItem		= 8,
		
		SelectMaterial		= 9,
		SendMaterials		=10,
		
		Result				=11,
		
		CraftWait			=12,
		
		CraftCancel			=13,
		
		/// <summary>
		/// Reload has no init handler. Its update clears windows and returns to Start.
		/// </summary>
		Reload				=14,
		ForceComplete		=15,
	};
	
	//! 共通UIキャラ用カメラ
	private static Camera s_GUICamera;
	
	//! クラフト用データマネージャ
	private static CraftDataManager s_Manager;
	
	//! 遷移ステート
	private int m_NextState = -1;

	//! coroutine実行中？
	private bool m_ExecCoroutine;

	//! トップメニューボタン
	private TopMenuButton m_TopMenuButton;
	
	//! クラフトトップメニュー
	private CraftTopWindow m_CraftTop;
	
	//! クラフト可否
	private CraftTopWindow m_CheckItemData;
	
	//! クラフト対象選択ウィンドウ
	private CraftSelectItemWindow m_ItemSelect;
	
	//! クラフトアイテム追加ウィンドウ
	private CraftAddItemWindow m_SelectMaterial;
	
	//! 新型クラフト用共通ウィンドウ
	private EventBattleCommonWindow m_CommonWindow;
	
	//! クラフト結果表示ウィンドウ
	private CraftResultWindow m_ResultWindow;
	
	//! ドワーフ
	private AnimCharacter m_Dwarf;
	
	//! カメラアニメ
	private CommonUIAnim m_CameraAnim;
	
	//! ルビーアニメ
	private CommonUIAnim m_RTAnim;
	
	//! ルビー演出
	private int m_RTStep;
	
	//! クラフト素材演出用ルビーバー
	private CraftRTBar m_RTBar;
	
	//! クラフト待機ウィンドウ
	private CraftWaitUI m_CraftWaitUI;
	
	//! 炉の火
	private GameObject[] m_RTFire;
	
	//! SE
	private SoundManager m_Snd;
	/// <summary>
	/// Load handle for the sound manager bundle; it is -1 until StartDownload requests it.
	/// </summary>
	private int m_SoundManagerLoadID = -1;
	//! ドワーフSE
	private DwarfSEPlayer m_DwarfSEPlayer;
	
	/// <summary>
	/// Set after the first load, so later passes through Start after Reload or a cancel reuse the
	/// existing sound manager.
	/// </summary>
	private bool m_IsSoundLoaded;
	/// <summary>
	/// Set after the first load, so later passes through Start keep the already instantiated map
	/// and main camera.
	/// </summary>
	private bool m_IsMapLoaded;
	
	//! ステップ
	private int m_Step;
	
	//! 共通チュートリアルウィンドウ
	private MentorWindow m_MentorWindow;
	
	//! はい/キャンセルウィンドウからの遷移用ステート
	private int m_CommonWindowYesState = -1;
	
	//! スキル確認
	private CraftSkillListWindow m_SkillListWindow;
	
	// トップメニュー画面に戻るとき、ドワーフを再生しないためのフラグ
	private bool m_DwarfFlag;
	//! スキップタイマー
	private float m_SendSkipTimer;
    //! スキップフラグ
    private bool m_IsSendSkip;
	
	//!=========================================================================
	/*!
	@brief		カメラ取得
	@retval		カメラ
	*/
	//!=========================================================================
	public static Camera guiCamera
	{
		// Set in Awake and cleared in OnDestroy, so it is null outside this scene's lifetime.
		get { return s_GUICamera; }
	}
	
	//!=========================================================================
	/*!
	@brief		データマネージャ取得
	@retval		データマネージャ
	*/
	//!=========================================================================
	public static CraftDataManager manager
	{
		// The CraftDataManager added to this object in Awake, exposed to other craft components.
		// It is null after OnDestroy.
		get { return s_Manager; }
	}

	/*!
	 * @brief  初期化
	 */
	void Awake()
	{
		// Publishes the inspector camera and a fresh data manager through the static properties
		// before any Start method runs.
		s_GUICamera = GUICamera;
		s_Manager = gameObject.AddComponent<CraftDataManager>();
		m_ExecCoroutine = false;
		
		// Removes any arrow still present before creating this scene's own instance at the origin.
		TutorialArrow.Delete();
		TutorialArrow arrow = (TutorialArrow)Instantiate(TutorialArrowPrefab);
		arrow.gameObject.transform.position = new Vector3(0f, 0f, 0f);
	}
	
	/*!
	 * @brief	破棄
	 */
	void OnDestroy()
	{
		// Clears the statics so that nothing keeps reading the destroyed manager or camera.
		s_GUICamera = null;
		s_Manager   = null;
		
		TutorialArrow.Delete();
	}

	/*!
	 * @brief	初期化
	 */
	void Start()
	{
		// Without a manager no handlers are registered and the state machine never starts; Update
		// makes the same check.
		if (s_Manager == null) {
			return;
		}
		
		// The three check states share one init and update, as do the two select states. Only
		// CraftWait and ForceComplete have their own exit handler, and both call ExitCommon.
		SetStateFuncs( new StateFuncs[] {
			new StateFuncs((int)eState.Start, InitStart, UpdateStart, ExitCommon),
			new StateFuncs((int)eState.TopMenu, InitTopMenu, UpdateTopMenu, ExitCommon),
			new StateFuncs((int)eState.SelectCraftItem, InitSelectCraftItem, UpdateSelectCraftItem, ExitCommon),
			new StateFuncs((int)eState.CheckItemData, InitCheckItemData, UpdateCheckItemData, ExitCommon),
			new StateFuncs((int)eState.CheckCraftItemData, InitCheckItemData, UpdateCheckItemData, ExitCommon),
			new StateFuncs((int)eState.SelectOtherItem, InitSelectCraftItem, UpdateSelectCraftItem, ExitCommon),
			new StateFuncs((int)eState.CheckOtherItemData, InitCheckItemData, UpdateCheckItemData, ExitCommon),
			new StateFuncs((int)eState.EntryCraftItem, InitEntryCraftItem, UpdateEntryCraftItem, ExitCommon),
			new StateFuncs((int)eState.SelectMaterial, InitSelectMaterial, UpdateSelectMaterial, ExitCommon),
			new StateFuncs((int)eState.SendMaterials, InitSendMaterials, UpdataSendMaterials, ExitCommon),
			new StateFuncs((int)eState.CraftCancel, InitCraftCancel, UpdateCraftCancel, ExitCommon),
			new StateFuncs((int)eState.Result, InitResult, UpdateResult, ExitCommon),
			new StateFuncs((int)eState.CraftWait, InitCraftWait, UpdateCraftWait, ExitCraftWait),
			new StateFuncs((int)eState.Reload, null, UpdateReload, ExitCommon),
			new StateFuncs((int)eState.ForceComplete, InitForceComplete, UpdateForceComplete, ExitForceComplete)
		}, 0);

		// Intro sequence number 10900 selects the first intro craft and 11600 the second; any
		// other number keeps Normal. The craft type decides guide texts and several branches
		// below.
		s_Manager.craftType = CraftDataManagerProperties.eCraftType.Normal;
		if (IntroSequence.GetSequenceNo() == 10900) {
			s_Manager.craftType = CraftDataManagerProperties.eCraftType.Intro_1;
		}
		else if(IntroSequence.GetSequenceNo() == 11600){
			s_Manager.craftType = CraftDataManagerProperties.eCraftType.Intro_2;
		}
		
		ChangeState( (int)eState.Start );
	}

	/// <summary>
	/// Per-frame driver. A state queued by DelayChangeState is applied first and ends the frame, so
	/// the new state's init never runs inside the handler that asked for it. The queued change is
	/// applied even while m_ExecCoroutine is set.
	/// </summary>
	void Update()
	{
		if(s_Manager == null) {
			return;
		}
		
		if (m_NextState >= 0) {
			ChangeState(m_NextState);
			m_NextState = -1;
			return;
		}
		
		// データ読み込み待ち
		if (s_Manager.isExec || m_ExecCoroutine) {
			// While blocked, neither the top menu button nor the state handler is updated. An init
			// can therefore start a request and find its result ready on the handler's first
			// update.
			return;
		}
		
		if(m_TopMenuButton != null) {
			m_TopMenuButton.UpdateButton();
		}

		// Runs the current state's update handler registered in Start.
		UpdateState();
	}

	/*!
	 * @brief	次フレームでチェンジ
	 */
	void DelayChangeState(int state)
	{
		// Only the last call before the next Update counts. -1 means nothing is queued.
		m_NextState = state;
	}
	
	//! 開始
	void InitStart()
	{
		// Hands the GUI camera to the tutorial arrow before any state shows the arrow.
		TutorialArrow.guiCamera = GUICamera;
		
		CircleIndicator.SetEnable(true);
		// The indicator is turned off again at the end of StartDownload.
		StartCoroutine(StartDownload());
	}
	
	/// <summary>
	/// Holds m_ExecCoroutine for its whole run, so UpdateStart does not run until every download
	/// below has finished.
	/// </summary>
	IEnumerator StartDownload()
	{
		m_ExecCoroutine = true;
		
		// 暗転を速く終わらせる
		float OldFadeSec = Fader.FadeSec;
		// A near-instant fade-out hides the screen during loading. The saved duration is restored
		// before fading back in.
		Fader.FadeSec = 0.01f;
		Fader.StartFadeOut();
		
		// マップ未読み込みの場合は読み込み
		if (!m_IsMapLoaded) {
			for(int i = 0; i < DataTable.Length; ++i) {
				string data_name = DataTable[i];
				string rel_path  = AssetBundleManager_Local.ConvertMapPath(data_name);
				
				int id = AssetBundleManager_Local.instance.AddLoadData(rel_path, true);
				GameObject prefab = null;
				
				// Polls each frame until the bundle yields its prefab, then instantiates it once
				// and leaves the loop. There is no timeout.
				while (true) {
					yield return null;

					prefab = AssetBundleManager_Local.instance.GetPrefab(id);
					if (prefab == null) {
						continue;
					}
					
					GameObject obj = (GameObject)Instantiate(prefab);
					obj.transform.position = new Vector3(0.0f, 0.0f, 0.0f);
					
					if (DataTable[i] == "mpsh/sh03_cameraLight") {
						MainCamera = CommonFunc.SearchChild(obj, "Camera ");
						// Removes the GUI layer bit from the main camera's culling mask. The & 31
						// keeps the shift count within 0 to 31; for layer 8 the mask loses the
						// value 256.
						MainCamera.GetComponent<Camera>().cullingMask &= ~(1 << (LayerMask.NameToLayer("GUI") & 31));
					}
					
					// データを取得したいのでDestroyしない
					break;
				}
			}
			
			m_IsMapLoaded = true;
		}
		
		// サウンド未初期化の場合は取り直し
		if (!m_IsSoundLoaded) {
			// Requested only on the first pass; later passes keep m_Snd and m_DwarfSEPlayer.
			string rel_path = "Sound/Craft/SoundManagerCraft.asb";
			m_SoundManagerLoadID = AssetBundleManager_Local.instance.AddLoadData(rel_path, true);
			while(true) {
				yield return null;
				GameObject prefab = AssetBundleManager_Local.instance.GetPrefab(m_SoundManagerLoadID);
				if(prefab == null) {
					continue;
				}
				GameObject obj = (GameObject)Instantiate(prefab);
				if(obj != null) {
					m_Snd = obj.GetComponent<SoundManager>();
					// Initialises and loads the sound manager, starts BGM 0, and adds the dwarf SE
					// player that later states call alongside the dwarf animations.
					if(m_Snd) {
						m_Snd.Init();
						m_Snd.LoadAll();
						m_Snd.PlayBGM(0, 0);
						m_DwarfSEPlayer = gameObject.AddComponent<DwarfSEPlayer>();
						m_DwarfSEPlayer.Create(m_Snd);
					}
				}
				break;
			}
			
			m_IsSoundLoaded = true;
		}
		
		// アイテム情報
		s_Manager.StartUserItemDL(); while (s_Manager.isExec) { yield return 0; }
		// 製作中アイテム
		s_Manager.StartCraftEquipDL(); while (s_Manager.isExec) { yield return 0; }
		
		// Both downloads above run one after the other, each awaited. The inspector fade duration
		// is restored here, so the fade-in and all later fades use it.
		Fader.FadeSec = OldFadeSec;
		Fader.StartFadeIn();
		
		CircleIndicator.SetEnable(false);
		m_ExecCoroutine = false;
	}

	//! クラフトトップメニューへ
	void UpdateStart()
	{
		// 現在製作中の場合はすぐに製作待機画面へ
		if (s_Manager.craftTimeData.isEnable) {
			// An active craft timer skips the menus. The dwarf and camera animation are created
			// here when missing, because InitTopMenu has not run on this path.
			if (m_Dwarf == null) {
				m_Dwarf = ((GameObject)Instantiate(DwarfPrefab, DwarfPrefab.transform.position, Quaternion.Euler(270f, 0f, 0f))).GetComponent<AnimCharacter>();
				m_Dwarf.CreateModel(0);
			}
			m_Dwarf.PlayAnim(0, true);
			m_DwarfSEPlayer.Play(false, false);
			
			if (m_CameraAnim == null) {
				m_CameraAnim = MainCamera.AddComponent<CommonUIAnim>();
				m_CameraAnim.Init();
			}
			
			// Fades in only if the fader is not already fully transparent.
			if(Fader.alpha != 0f) {
				Fader.StartFadeIn();
			}
			
			m_CameraAnim.PlayAnim(0, true);
			
			// 完了済み？
			if (s_Manager.craftTimeData.isComplete) {
				// A finished craft shows the completion result at once. Closing that window leads
				// through Reload, which fetches fresh data.
				ItemData item = ItemTbl.GetData(s_Manager.craftTimeData.ItemID);
				
				string[] MesBuff = new string[] {
					string.Format(AllText.GetString(AllText.ShopCraftComplete), item.Base.Name),
				};
				
				// 結果表示
				CallResultWindow(MesBuff, true);
			} else {
				// An unfinished craft goes to the countdown screen.
				ChangeState((int)eState.CraftWait);
			}
		
		} else {
		
			// m_DwarfFlag is set when the top menu first opens and cleared by the result window's
			// Close2 button. After a reload, the scene returns to the top menu only if that button
			// was used; otherwise it goes straight to selection or to the current craft.
			if(!m_DwarfFlag) {
				ChangeState( (int)eState.TopMenu );
			} else {
				// 製造中のアイテムがない場合は素材選択ウィンドウへ
				if (s_Manager.IsNowCraft() < 0) {
					// A negative IsNowCraft result means no item is in progress.
					ChangeState( (int)eState.SelectCraftItem );
				
				// 製造中のアイテムがある
				} else {
					// 素材選択の場合は現在製作中アイテムを表示
					ChangeState( (int)eState.CheckCraftItemData );
				}
			}
		}
	}
	
	//! トップメニュー初期化
	void InitTopMenu()
	{
		// Marks that the top menu has been shown, which changes how UpdateStart routes after later
		// reloads.
		m_DwarfFlag = true;
		
		// トップメニュー
		if (m_TopMenuButton == null) {
			GameObject obj = (GameObject)Instantiate(TopMenuPrefab);
			obj.transform.parent = transform;
			m_TopMenuButton = obj.GetComponent<TopMenuButton>();
			m_TopMenuButton.Init(GUICamera, AllText.GetString(AllText.ShopCraftTitle));
			// During the intro the back button is disabled, so the player cannot leave the scene.
			if (manager.isIntro) {
				m_TopMenuButton.Disable();
			}
		}
		
		// クラフトトップメニュー
		if (m_CraftTop == null) {
			GameObject obj1 = (GameObject)Instantiate(CraftTopMenuPrefab);
			obj1.transform.parent = transform;
			m_CraftTop = obj1.GetComponent<CraftTopWindow>();
			
			// The craft top mode follows the in-progress id: a negative id gives NonCraft, any
			// other id gives Craft.
			int id = s_Manager.IsNowCraft();
			if (id < 0) {
				m_CraftTop.Create(CraftTopWindow.eMode.NonCraft, id);
			} else {
				m_CraftTop.Create(CraftTopWindow.eMode.Craft, id);
			}
			
			if (s_Manager.isIntro) {
				// Points the tutorial arrow at the craft top window during the intro.
				TutorialArrow.OldOn(obj1, null, 0);
			}
		}
		
		// ドワーフ
		if (m_Dwarf == null) {
			// The dwarf is created only once and kept across reloads, because Reload does not
			// destroy it.
			m_Dwarf = ((GameObject)Instantiate(DwarfPrefab, DwarfPrefab.transform.position, Quaternion.Euler(270f, 0f, 0f))).GetComponent<AnimCharacter>();
			m_Dwarf.CreateModel(0);
			m_Dwarf.PlayAnim(0, true);
			m_DwarfSEPlayer.Play(false, false);
		}
		
		// カメラ
		if (m_CameraAnim == null) {
			m_CameraAnim = MainCamera.AddComponent<CommonUIAnim>();
			m_CameraAnim.Init();
		}
		
		if(Fader.alpha != 0f) {
			Fader.StartFadeIn();
		}
		
		// Plays camera animation 0 on every entry to the top menu; the send animation switches it
		// to 1.
		m_CameraAnim.PlayAnim(0, true);
	}
	
	//! トップメニュー更新
	void UpdateTopMenu()
	{
		// Back leaves the scene. The two craft top buttons queue either item selection or the
		// current-craft view for the next frame.
		m_TopMenuButton.InputCheck();
		if(m_TopMenuButton.isBack) {
			// メインへ
			BMApplication.FadeoutLoadLevel("HomeMain", GUICamera);
			return;
		}
		
		m_CraftTop.InputCheck();
		if(m_CraftTop.IsButtonDown(CraftTopWindow.eButton.ViewList)) {
			DelayChangeState( (int)eState.SelectCraftItem );
			return;
		}
		if(m_CraftTop.IsButtonDown(CraftTopWindow.eButton.ViewCraftItem)) {
			DelayChangeState( (int)eState.CheckCraftItemData );
			return;
		}
	}
	
	//! クラフト対象選択ウィンドウ初期化
	void InitSelectCraftItem()
	{
		// 現在のクラフトトップは削除
		if(m_CraftTop != null) {
			// The top and check windows are destroyed, but an existing selection window is reused.
			Destroy(m_CraftTop.gameObject);
			m_CraftTop = null;
		}
		
		// クラフト可否ウィンドウがある場合は削除
		if (m_CheckItemData != null) {
			Destroy(m_CheckItemData.gameObject);
			m_CheckItemData = null;
		}
		
		// トップメニュー
		if (m_TopMenuButton == null) {
			GameObject obj = (GameObject)Instantiate(TopMenuPrefab);
			obj.transform.parent = transform;
			m_TopMenuButton = obj.GetComponent<TopMenuButton>();
			m_TopMenuButton.Init(GUICamera, AllText.GetString(AllText.ShopCraftTitle));
			if (manager.isIntro) {
				m_TopMenuButton.Disable();
			}
		}
		
		// ウィンドウ
		if (m_ItemSelect == null) {
			// The selection window is kept while the check states run, because they read
			// selectItemID from it.
			GameObject obj = (GameObject)Instantiate(ItemSelectPrefab);
			obj.transform.parent = transform;
			m_ItemSelect = obj.GetComponent<CraftSelectItemWindow>();
			m_ItemSelect.Create();
		}
		
		if (manager.isIntro) {
			// The first intro text is placed at the bottom of the screen; ExitCommon removes it
			// when the state ends.
			m_MentorWindow = (MentorWindow)Instantiate(MentorWindowPrefab);
			m_MentorWindow.Create(this.GUICamera, IntroText.GetString(IntroText.Intro_Craft_01_A));
			m_MentorWindow.ChangeChara_Dwarf();
			m_MentorWindow.SetActiveNextButton(false);
			m_MentorWindow.SetWindowPos_Bottom();
		}
		
		if (Fader.alpha != 0f) {
			Fader.StartFadeIn();
		}
	}
	
	//! アイテム選択ウィンドウ更新
	void UpdateSelectCraftItem()
	{
		m_TopMenuButton.InputCheck();
		if(m_TopMenuButton.isBack) {
			// Back from the first selection leaves the scene; from the other-item selection it
			// returns to the current craft view.
			switch(m_State) {
			case (int)eState.SelectCraftItem:
				BMApplication.FadeoutLoadLevel("HomeMain", GUICamera);
				break;
			case (int)eState.SelectOtherItem:
				DelayChangeState( (int)eState.CheckCraftItemData );
				break;
			}
			return;
		}
		
		// A non-negative InputCheck result means an item was chosen. The next state keeps the
		// first/other pairing.
		if(0 <= m_ItemSelect.InputCheck()) {
			switch(m_State) {
			case (int)eState.SelectCraftItem:
				DelayChangeState( (int)eState.CheckItemData );
				break;
			case (int)eState.SelectOtherItem:
				DelayChangeState( (int)eState.CheckOtherItemData );
				break;
			}
			return;
		}
	}
	
	//! クラフト可否ウィンドウ初期化
	void InitCheckItemData()
	{
		// 現在のクラフトトップは削除
		if(m_CraftTop != null) {
			// The check window is built from the same prefab as the craft top, so the top window
			// must go first.
			Destroy(m_CraftTop.gameObject);
			m_CraftTop = null;
		}
		
		// 素材選択ウィンドウがある場合は削除
		if (m_SelectMaterial != null) {
			// Present when returning from material selection.
			Destroy(m_SelectMaterial.gameObject);
			m_SelectMaterial = null;
		}
		
		// トップメニュー
		if (m_TopMenuButton == null) {
			GameObject obj = (GameObject)Instantiate(TopMenuPrefab);
			obj.transform.parent = transform;
			m_TopMenuButton = obj.GetComponent<TopMenuButton>();
			m_TopMenuButton.Init(GUICamera, AllText.GetString(AllText.ShopCraftTitle));
			if (manager.isIntro) {
				m_TopMenuButton.Disable();
			}
		}
		
		// クラフトトップメニュー
		if (m_CheckItemData == null) {
			GameObject obj = (GameObject)Instantiate(CraftTopMenuPrefab);
			obj.transform.parent = transform;
			m_CheckItemData = obj.GetComponent<CraftTopWindow>();
			// 製作可能をチェック
			switch (m_State) {
			case (int)eState.CheckItemData:
				m_CheckItemData.Create(CraftTopWindow.eMode.ViewDataNonCraft, m_ItemSelect.selectItemID);
				break;
			case (int)eState.CheckCraftItemData:
				m_CheckItemData.Create(CraftTopWindow.eMode.ViewDataCraft, s_Manager.IsNowCraft());
				break;
			case (int)eState.CheckOtherItemData:
				m_CheckItemData.Create(CraftTopWindow.eMode.ViewOtherData, m_ItemSelect.selectItemID);
				break;
			}
			
			obj.transform.position = new Vector3(0.0f,0.0f,-1.0f);
		}
		// In the first intro, CheckItemData gets text B centred and the other check states get
		// text E. The second intro always gets text A centred.
		if (manager.isIntro) {
			if (s_Manager.craftType == CraftDataManagerProperties.eCraftType.Intro_1) {
				if (m_State == (int)eState.CheckItemData) {
					m_MentorWindow = (MentorWindow)Instantiate(MentorWindowPrefab);
					m_MentorWindow.Create(this.GUICamera, IntroText.GetString(IntroText.Intro_Craft_01_B));
					m_MentorWindow.ChangeChara_Dwarf();
					m_MentorWindow.SetActiveNextButton(false);
					m_MentorWindow.SetWindowPos_Center();
				}
				else {
					m_MentorWindow = (MentorWindow)Instantiate(MentorWindowPrefab);
					m_MentorWindow.Create(this.GUICamera, IntroText.GetString(IntroText.Intro_Craft_01_E));
					m_MentorWindow.ChangeChara_Dwarf();
					m_MentorWindow.SetActiveNextButton(false);
				}
			}
			else if (s_Manager.craftType == CraftDataManagerProperties.eCraftType.Intro_2) {
				m_MentorWindow = (MentorWindow)Instantiate(MentorWindowPrefab);
				m_MentorWindow.Create(this.GUICamera, IntroText.GetString(IntroText.Intro_Craft_02_A));
				m_MentorWindow.ChangeChara_Dwarf();
				m_MentorWindow.SetWindowPos_Center();
				m_MentorWindow.SetActiveNextButton(false);
			}
		}
		if (Fader.alpha != 0f) {
			Fader.StartFadeIn();
		}
	}
	
	//! ウィンドウ更新
	void UpdateCheckItemData()
	{
		// スキル確認画面が起動されているとき
		if (m_SkillListWindow != null) {
			// An open skill list takes all input. Its button closes it, and the check window
			// resumes input on the next frame.
			m_SkillListWindow.InputCheck();
			if (m_SkillListWindow.IsButtonDown()) {
				Destroy(m_SkillListWindow.gameObject);
				m_SkillListWindow = null;
			}
			return;
		}
		
		m_TopMenuButton.InputCheck();
		m_CheckItemData.InputCheck();
		
		// 戻る
		if (m_TopMenuButton.isBack || m_CheckItemData.IsButtonDown(CraftTopWindow.eButton.Close)) {
			// Back or Close leads to selection from the first check, to the other-item selection
			// from the other check, and out of the scene from the current-craft view.
			switch (m_State) {
			case (int)eState.CheckItemData:
				DelayChangeState( (int)eState.SelectCraftItem );
				break;
			case (int)eState.CheckCraftItemData:
				// メインに戻る
				BMApplication.FadeoutLoadLevel("HomeMain", GUICamera);
				break;
			case (int)eState.CheckOtherItemData:
				DelayChangeState( (int)eState.SelectOtherItem );
				break;
			}
			return;
		}
		
		if (m_CheckItemData.IsButtonDown(CraftTopWindow.eButton.Start)) {
			// The start prompt is formatted with the selected item's name, gold cost and first
			// special material name.
			ItemData item = ItemTbl.GetData(m_ItemSelect.selectItemID);
			
			string MesBuff = string.Format(AllText.GetString(AllText.ShopCraftStartProjectInfo), item.Base.Name, item.Equip.Base.Gold, item.Equip.GetSplMatName(0));
			
			string[] LblBuff = new string[] {
				AllText.GetString(AllText.ShopCraftStartProject),
				AllText.GetString(AllText.CommonCancel),
			};
		
			// The intro skips the confirmation. The normal path enters EntryCraftItem only when
			// Yes is pressed.
			if (manager.isIntro) {
				//- 導入用
				DelayChangeState( (int) eState.EntryCraftItem);
			}
			else {
				//- 通常用
				CallCommonWindow(MesBuff, LblBuff, (int)eState.EntryCraftItem);
			}
			return;
		}
		
		if (m_CheckItemData.IsButtonDown(CraftTopWindow.eButton.AddMaterial)) {
			DelayChangeState( (int)eState.SelectMaterial );
			return;
		}
		
		if (m_CheckItemData.IsButtonDown(CraftTopWindow.eButton.CraftCancel)) {
			string[] LblBuff = new string[] {
				AllText.GetString(AllText.ShopCraftCancel),
				AllText.GetString(AllText.CommonCancel),
			};
			
			// The cancel confirmation moves to CraftCancel on Yes.
			CallCommonWindow(AllText.GetString(AllText.ShopCraftCancelInfo), LblBuff, (int)eState.CraftCancel);
			return;
		}
		
		if (m_CheckItemData.IsButtonDown(CraftTopWindow.eButton.ViewOtherList)) {
			// In the first intro, asking for the other list while a craft id of 1 or more is in
			// progress leaves the scene instead.
			if (manager.craftType == CraftDataManagerProperties.eCraftType.Intro_1) {
				if (1 <= s_Manager.IsNowCraft()) {
					// メインに戻る
					BMApplication.FadeoutLoadLevel("HomeMain", GUICamera);
					return;
				}
			}
			DelayChangeState( (int)eState.SelectOtherItem );
			return;
		}
		if (m_CheckItemData.IsButtonDown(CraftTopWindow.eButton.ShowSkill)) {
			GameObject obj = (GameObject)Instantiate(SkillListWindowPrefab);
			m_SkillListWindow = obj.GetComponent<CraftSkillListWindow>();
			ItemData id = null;
			// 製作中アイテムから進入は製造アイテム、それ以外は選択アイテムのスキルを表示
			switch (m_State) {
			case (int)eState.CheckItemData:
			case (int)eState.CheckOtherItemData:
				id = ItemTbl.GetData(m_ItemSelect.selectItemID);
				break;
			case (int)eState.CheckCraftItemData:
				id = ItemTbl.GetData(s_Manager.IsNowCraft());
				break;
			}
			m_SkillListWindow.showSkillList(GUICamera, id);
		}
	}
	
	//! クラフトアイテム開始（遷移待ち）
	void InitEntryCraftItem()
	{
		// Resets the two-step sequence used after a successful entry. Update waits on isExec, so
		// UpdateEntryCraftItem first runs once the request has finished.
		m_Step = 0;
		
		ItemData item = ItemTbl.GetData(m_ItemSelect.selectItemID);
		s_Manager.StartEntryEquipItem(item.Equip.Base.EquipID);
	}
	
	//! クラフトアイテム開始更新
	void UpdateEntryCraftItem()
	{
		string MesBuff = null;
		
		// lastEntryEqip 0 is success. Step 0 refreshes the user item list and shows the indicator,
		// and step 1 opens material selection once the refresh is done. Codes 1 to 5 choose an
		// error text.
		switch (s_Manager.lastEntryEqip) {
		// 遷移
		case 0:
			if (m_Step == 0) {
				s_Manager.StartUserItemDL();
				
				CircleIndicator.SetEnable(true);
				m_Step++;
				
			} else if (m_Step == 1) {
				if (s_Manager.isExec) {
					return;
				}
				ChangeState( (int)eState.SelectMaterial );
				m_Step++;
			}
			return;
		
		// 失敗
		case 1:
			MesBuff = AllText.GetString(AllText.ShopCraftErrorMoney);
			break;
		case 2:
		case 3:
			MesBuff = AllText.GetString(AllText.ShopCraftErrorItem);
			break;
		case 4:
			MesBuff = AllText.GetString(AllText.ShopCraftErrorCond);
			break;
		case 5:
			MesBuff = AllText.GetString(AllText.ShopCraftErrorNoValid);
			break;
		}
		
		// The dialog sets m_ExecCoroutine, so this handler stops running until the dialog closes;
		// Yes then goes to Reload.
		CallCommonWindow(MesBuff, s_MesClose, (int)eState.Reload);
	}
	
	//! 素材アイテム選択ウィンドウ初期化
	void InitSelectMaterial()
	{
		// クラフトアイテムトップ可否は削除
		if (m_CraftTop != null) {
			Destroy(m_CraftTop.gameObject);
			m_CraftTop = null;
		}
		
		// クラフト可否ウィンドウがある場合は削除
		if (m_CheckItemData != null) {
			Destroy(m_CheckItemData.gameObject);
			m_CheckItemData = null;
		}
		
		// 対象選択ウィンドウがある場合は削除
		if (m_ItemSelect != null) {
			// The selection window is destroyed here, so later check screens show the current
			// craft read from the manager.
			Destroy(m_ItemSelect.gameObject);
			m_ItemSelect = null;
		}
		
		// ウィンドウ
		if (m_SelectMaterial == null) {
			GameObject obj = (GameObject)Instantiate(AddItemWindowPrefab);
			m_SelectMaterial = obj.GetComponent<CraftAddItemWindow>();
			m_SelectMaterial.Create();
		}
		// Each intro shows its material-selection guide text: C for the first intro, B for the
		// second.
		if (manager.craftType == CraftDataManagerProperties.eCraftType.Intro_1) {
			m_MentorWindow = (MentorWindow)Instantiate(MentorWindowPrefab);
			m_MentorWindow.Create(this.GUICamera, IntroText.GetString(IntroText.Intro_Craft_01_C));
			m_MentorWindow.ChangeChara_Dwarf();
			m_MentorWindow.SetActiveNextButton(false);
		}
		else if (manager.craftType == CraftDataManagerProperties.eCraftType.Intro_2) {
			m_MentorWindow = (MentorWindow)Instantiate(MentorWindowPrefab);
			m_MentorWindow.Create(this.GUICamera, IntroText.GetString(IntroText.Intro_Craft_02_B));
			m_MentorWindow.ChangeChara_Dwarf();
			m_MentorWindow.SetActiveNextButton(false);
		}
	}
	
	//! ウィンドウ更新
	void UpdateSelectMaterial()
	{
		// The material window raises flags to remove or replace the guide window. Each flag is
		// cleared after handling so it acts only once.
		if (m_SelectMaterial.deleteMentorWindow) {
			DeleteMentorWindow();
			m_SelectMaterial.deleteMentorWindow = false;
		}
		
		if (m_SelectMaterial.changeMentorWindow) {
			DeleteMentorWindow();
			m_MentorWindow = (MentorWindow)Instantiate(MentorWindowPrefab);
			if (manager.craftType == CraftDataManagerProperties.eCraftType.Intro_1) {
				m_MentorWindow.Create(this.GUICamera, IntroText.GetString(IntroText.Intro_Craft_01_D));
			}
			else if(manager.craftType == CraftDataManagerProperties.eCraftType.Intro_2) {
				m_MentorWindow.Create(this.GUICamera, IntroText.GetString(IntroText.Intro_Craft_02_C));
			}
			m_MentorWindow.ChangeChara_Dwarf();
			m_MentorWindow.SetActiveNextButton(false);
			m_SelectMaterial.changeMentorWindow = false;
		}
		
		// Ends the indicator that was started when the entry succeeded.
		CircleIndicator.SetEnable(false);
		
		// 一番上の確認ウィンドウが表示中の場合は親ウィンドウは処理を行わない
		if (!m_SelectMaterial.IsShowWindow()) {
			m_TopMenuButton.InputCheck();
		}
		m_SelectMaterial.InputCheck();
		
		// Back switches immediately with ChangeState rather than on the next frame.
		if (m_TopMenuButton.isBack || m_SelectMaterial.isBack) {
			ChangeState( (int)eState.CheckCraftItemData );
			return;
		}
		
		if (m_SelectMaterial.isSend) {
			// The send starts only after the screen has faded out.
			FadeOutAndChangeState( (int)eState.SendMaterials );
			return;
		}
	}
	
	//! 素材アイテム送信初期化
	void InitSendMaterials()
	{
		// Sends the chosen user item ids. Update waits while the request runs, so the first send
		// update already sees its result.
		s_Manager.StartEquipAddMaterialArray(m_SelectMaterial.addUserItemID);
		
		if (m_ItemSelect != null) {
			Destroy(m_ItemSelect.gameObject);
			m_ItemSelect = null;
		}
	
		if (m_SelectMaterial != null) {
			Destroy(m_SelectMaterial.gameObject);
			m_SelectMaterial = null;
		}
		
		if (m_TopMenuButton != null) {
			Destroy(m_TopMenuButton.gameObject);
			m_TopMenuButton = null;
		}

		CircleIndicator.SetEnable(true);
		
		// -1 marks the send animation as not set up yet. Afterwards it counts the results already
		// shown.
		m_RTStep = -1;
		m_SendSkipTimer = 0.0f;
		m_IsSendSkip    = false;
	}
	
	//! 素材アイテム送信更新
	void UpdataSendMaterials()
	{
        // スキップタイマー計算
		if(m_SendSkipTimer < s_SendSkipTime) {
			// For the first s_SendSkipTime seconds only the timer advances.
			m_SendSkipTimer += Time.deltaTime;
		}else if(m_IsSendSkip == false) {
            // ユーザー操作を有効化
			if(GameInput.GetMouseButtonDown(0, GameInput.Layer.GAME)) {
				// Once that time has passed, a click on the game input layer turns skipping on for
				// the rest of the send.
				m_IsSendSkip = true;
			}
		}
		
		CircleIndicator.SetEnable(false);
		
		// A null result means the send did not complete, so the whole current level is loaded
		// again.
		if (s_Manager.addMaterialResult == null) {
			// 中途離脱したので今のレベルをリロードする
			BMApplication.LoadLevel(BMApplication.GetLoadedLevenName());
			return;
		}
		int resultLength = s_Manager.addMaterialResult.Length;
		
		// アイテム送信結果
		int ResultNum = resultLength / s_SendMaterialsNum;
		// Rounds up: 7 results at 3 per batch give 7 / 3 = 2, plus one for the remainder, so 3
		// batches and 3 fire slots.
		if (resultLength % s_SendMaterialsNum != 0) {
			ResultNum++;
		}
		
		// 演出開始
		if (m_RTStep < 0) {
			// Runs only on the first call. It switches the dwarf, SE and camera to their working
			// animations, fades in from the send fade-out, and builds the bar from the craft's
			// current Mat1 against the item's required Mat1.
			m_Dwarf.PlayAnim(1, true);
			m_DwarfSEPlayer.Play(true, true);
			m_CameraAnim.PlayAnim(1, false);
			Fader.StartFadeIn();
			CraftEquip eq   = manager.GetNowCraftData();
			ItemData   item = ItemTbl.GetData(eq.ItemID);
			
			m_RTBar = ((GameObject)Instantiate(CraftRTBarPrefab)).GetComponent<CraftRTBar>();
			m_RTBar.Create(eq.Mat1, item.Equip.Base.Mat1);
			
			m_RTStep = 0;
			m_RTFire = new GameObject[ResultNum];
			for(int i = 0; i < ResultNum; ++i) {
				m_RTFire[i] = null;
			}
		}
		
		// Batch number of the next result to show: steps 0, 3 and 6 give 0, 1 and 2.
		int BarIndex = m_RTStep / s_SendMaterialsNum;
		
		// 次の演出開始
		if (m_RTAnim == null && m_RTStep < resultLength) {
			// 前のアイテムは削除
			if (2 <= BarIndex && m_RTFire[BarIndex - 2] != null) {
				Destroy(m_RTFire[BarIndex - 2]);
				m_RTFire[BarIndex - 2] = null;
			}
			
			// 炉の火
			m_RTFire[BarIndex] = (GameObject)Instantiate(CraftRTFirePrefab);
			
			// アニメ演出開始
			m_RTAnim = ((GameObject)Instantiate(RTAnimPrefab)).AddComponent<CommonUIAnim>();
			m_RTAnim.PlayAnim(0, false);

            // スキップ押していたら一気に処理する
            int SendNum = s_SendMaterialsNum;
            // With skipping on, this one animation takes every remaining result instead of three.
            if(m_IsSendSkip) {
                 SendNum = s_Manager.addMaterialResult.Length - m_RTStep;
            }

			// Each result adds its AddNum to the bar over 1.5 seconds. It gets an icon only when a
			// child named item01, item02 and so on exists for its slot; the step advances either
			// way.
			for(int i = 0; i < SendNum; ++i) {
				if(m_RTStep >= resultLength) {
					continue;
				}
				
				// ルビーバー加算処理
				m_RTBar.Add(s_Manager.addMaterialResult[m_RTStep].AddNum, 1.5f);
				
				// アイテム送信アニメーション
				GameObject item = CommonFunc.SearchChild(m_RTAnim.gameObject, "item0" + (i + 1).ToString());
				if (item != null) {
					
					GameObject icon = null;
					// Entries whose isItem is 0 use icon prefab 3; the others pick a prefab by the
					// material type of the user item.
					if (s_Manager.addMaterialResult[m_RTStep].isItem == 0) {
						icon = (GameObject)Instantiate(MaterialIconPrefab[3]);
					} else {
						ItemData result_item = s_Manager.userItemList.GetItemDataFromUserItemID(s_Manager.addMaterialResult[m_RTStep].ID);
						icon = (GameObject)Instantiate(MaterialIconPrefab[result_item.Material.type]);
					}
					
					if(icon == null) {
						++m_RTStep;
						continue;
					}
					
					icon.transform.parent        = item.transform;
					icon.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
					icon.transform.localPosition = new Vector3(0f, 0f, 0f);
					
					// 素材演出のエフェクト表示
					GameObject Effect = (GameObject)Instantiate(CraftIconEffectPrefab);
					Effect.transform.parent = icon.transform;
					CommonFunc.LocalPosAndRotIsZero(Effect);
				}
				
				++m_RTStep;
			}
		}
		
		// 演出中
		if (m_RTAnim != null) {
			// アニメ終了
			if (!m_RTAnim.IsAnimPlaying()) {
				Destroy(m_RTAnim.gameObject);
				m_RTAnim = null;
			}
		// 演出なし
		} else {
			// Once every result is shown and no animation is left, the fires and the bar are
			// destroyed. The second intro then reloads; the others show the result.
			if (m_RTStep >= resultLength) {
				if (m_RTFire != null) {
					for(int i = 0; i < ResultNum; ++i) {
						if(m_RTFire[i] != null) {
							Destroy(m_RTFire[i]);
							m_RTFire[i] = null;
						}
					}
					m_RTFire = null;
				}
				if(m_RTBar != null) {
					Destroy(m_RTBar.gameObject);
					m_RTBar = null;
				}
				
				if (s_Manager.craftType == CraftDataManagerProperties.eCraftType.Intro_2) {
					FadeOutAndChangeState((int)eState.Reload);
				} else {
					FadeOutAndChangeState((int)eState.Result);
				}
			}
		}
	}

	//! 結果表示初期化
	void InitResult()
	{
		if(Fader.alpha != 0f) {
			Fader.StartFadeIn();
		}
		
		// Returns the dwarf and its SE to idle after the working animation used during the send.
		m_Dwarf.PlayAnim(0, true);
		m_DwarfSEPlayer.Play(false, false);
	}
	
	//! 結果表示更新
	void UpdateResult()
	{
		CraftEquip eq   = manager.GetNowCraftData();
		ItemData   item = ItemTbl.GetData(eq.ItemID);
		
		m_Dwarf.PlayAnim(0, true);
		m_DwarfSEPlayer.Play(false, false);
		
		AddMaterialResult[] result = s_Manager.addMaterialResult;
		// The outcome is read from the last result entry only.
		AppWebCraft.eAddMaterial eType = (AppWebCraft.eAddMaterial)result[result.Length - 1].Result;
		
		string[] MesBuff = new string[] {
			string.Empty,
		};
		
		switch (eType) {
		// 継続
		case AppWebCraft.eAddMaterial.OK:
			// The continue text depends on progress, computed as current Mat1 plus every AddNum
			// over the required Mat1. For example, 50 + 35 of 100 gives 0.85 and the plain text,
			// while 50 + 40 gives 0.9 and the near-finish text.
			int AddCount = eq.Mat1;
			for (int i = 0; i < s_Manager.addMaterialResult.Length; i++) {
				AddCount += s_Manager.addMaterialResult[i].AddNum;
			}
			if (((float)AddCount / (float)item.Equip.Base.Mat1) < 0.9f) {
				MesBuff = new string[] { AllText.GetString(AllText.ShopCraftMessageContinue), };
			} else {
				MesBuff = new string[] { AllText.GetString(AllText.ShopCraftMessageContinueNear), };
			}
			break;
		// 完成
		case AppWebCraft.eAddMaterial.Complete:
			// On completion, the text gives the item name and its required time formatted from
			// seconds.
			MesBuff = new string[] {
				string.Format(AllText.GetString(AllText.ShopCraftMessageComplete0), item.Base.Name),
				string.Format(AllText.GetString(AllText.ShopCraftMessageComplete1), CommonFunc.SecondCountToString(item.Equip.Base.RequiredTime)),
			};
			break;
		// 失敗
		default:
			// Any other outcome shows the error text with an OK button; Yes leads to Reload.
			CallCommonWindow(AllText.GetString(AllText.ShopCraftMessageError), new string[] { "OK" }, (int)eState.Reload);
			return;
		}
		
		// The result window blocks the handlers until it is closed. ResultWindowExec then chooses
		// the next scene or state.
		CallResultWindow(MesBuff, false);
	}
	
	//! クラフト製造待機ウィンドウ初期化
	void InitCraftWait()
	{
		// トップメニュー
		if (m_TopMenuButton == null) {
			// On the direct path from Start no top menu button exists yet, so one is created here.
			GameObject obj = (GameObject)Instantiate(TopMenuPrefab);
			obj.transform.parent = transform;
			m_TopMenuButton = obj.GetComponent<TopMenuButton>();
			m_TopMenuButton.Init(GUICamera, AllText.GetString(AllText.ShopCraftTitle));
			if (manager.isIntro) {
				m_TopMenuButton.Disable();
			}
		}
		
		// ウィンドウ
		if (m_CraftWaitUI == null) {
			GameObject obj = (GameObject)Instantiate(CraftWaitUIPrefab);
			m_CraftWaitUI = obj.GetComponent<CraftWaitUI>();
			m_CraftWaitUI.Create();
		}
		
		// The working animation plays only when the shared random value modulo 10000 is above 300.
		// Otherwise the idle animation started by UpdateStart continues; m_Dwarf already exists
		// from there.
		if (300 < GameDefine.CommonRand % 10000) {
			m_Dwarf.PlayAnim(1, true);
			m_DwarfSEPlayer.Play(true, true);
		}
	}
	
	//! クラフト製造待機ウィンドウ更新
	void UpdateCraftWait()
	{
		// タイマー
		if (0 >= s_Manager.craftTimeData.CountTimer.GetRemainingTime()) {
			// When no time remains, the scene reloads so that Start finds the finished craft and
			// shows its result.
			FadeOutAndChangeState((int)eState.Reload);
			return;
		}

		m_TopMenuButton.InputCheck();
		// 戻る
		if(m_TopMenuButton.isBack) {
			BMApplication.FadeoutLoadLevel("HomeMain", GUICamera);
			return;
		}
		
		m_CraftWaitUI.InputCheck();
		if (m_CraftWaitUI.IsButtonDown(CraftWaitUI.eButton.Shop)) {
			// The shop button leaves this scene for another level.
			BMApplication.FadeoutLoadLevel("DebugBankDebit", GUICamera);
			return;
		}
		if (m_CraftWaitUI.IsButtonDown(CraftWaitUI.eButton.ForceComp)) {
			// ゲストならこの時点で弾く
			if (MobageBucketTestLoginAny.RequestAny()) {
				return;
			}
			
			// The dialog text is the cost, the coin unit and an info line. Yes leads to
			// ForceComplete.
			int ForceCost = s_Manager.craftTimeData.ForceCompleteCost;
			string MesBuff = string.Format(AllText.GetString(AllText.ShopCraftForceComplete), ForceCost);
			MesBuff += MobagePurchase.GetCoinUnit();
			MesBuff += "\n" + AllText.GetString(AllText.ShopCraftForceCompleteInfo);
			
			string[] LblBuff = new string[] {
				AllText.GetString(AllText.CommonYes),
				AllText.GetString(AllText.CommonNo),
			};
			
			CallCommonWindow(MesBuff, LblBuff, (int)eState.ForceComplete);
			return;
		}
	}
	
	//! クラフト製造待機ウィンドウ終了
	void ExitCraftWait()
	{
		// The wait window is created only in InitCraftWait and removed here before the common
		// cleanup.
		Destroy(m_CraftWaitUI.gameObject);
		m_CraftWaitUI = null;
		ExitCommon();
	}
	
	//! ページ再読み込み更新
	void UpdateReload()
	{
		// Clears the menu windows, then returns to Start. If the fader is already not transparent
		// it switches at once; otherwise it fades out first.
		if(m_CraftTop != null) {
			Destroy (m_CraftTop.gameObject);
			m_CraftTop = null;
		}
		
		if (m_CheckItemData != null) {
			Destroy(m_CheckItemData.gameObject);
			m_CheckItemData = null;
		}
		
		if (m_ItemSelect != null) {
			Destroy(m_ItemSelect.gameObject);
			m_ItemSelect = null;
		}
		
		if (Fader.alpha != 0f) {
			ChangeState((int)eState.Start);
		} else {
			FadeOutAndChangeState((int)eState.Start);
		}
	}
	
	//! 完了の強制通知初期化
	void InitForceComplete()
	{
		// UpdateForceComplete first runs after the request, because Update waits on isExec.
		CircleIndicator.SetEnable(true);
		
		s_Manager.RequestForceComplete();
	}
	
	//! 完了の強制通知更新
	void UpdateForceComplete()
	{
		// 結果待ち
		switch (s_Manager.forceComplete) {
		// 失敗
		case 1 << 1:
			// A value of 2 (1 << 1) shows the no-craft message; Yes reloads.
			CallCommonWindow(AllText.GetString(AllText.ShopCraftNoCraftToComplete), new string[] { AllText.GetString(AllText.CommonYes) }, (int)eState.Reload);
			CircleIndicator.SetEnable(false);
			break;
		
		// 成功
		default:
			
			// 決済失敗
			if (MobagePurchase.IsPurchaseError(s_Manager.forceComplete)) {
				// A value the purchase helper reports as an error shows that helper's message in a
				// large dialog.
				string MesBuff = MobagePurchase.GetPurchaseErrorMsg(s_Manager.forceComplete);
				CallCommonWindow(MesBuff, new string[] { AllText.GetString(AllText.CommonYes) }, (int)eState.Reload, true);
				CircleIndicator.SetEnable(false);
				break;
			}
			
			// A value of 1 also triggers the CPA call before reloading.
			if(s_Manager.forceComplete == 1)
			{
				BMeeLine.CPA("9","100");
			}

			// Any other value reloads straight away.
			ChangeState((int)eState.Reload);
			break;
		}
	}
	
	//! 完了の強制通知終了
	void ExitForceComplete()
	{
		// Stops the indicator on leaving, whichever branch of UpdateForceComplete led here.
		CircleIndicator.SetEnable(false);
		ExitCommon();
	}
	
	private void CallCommonWindow(string Mes, string[] BtnMes, int NextState, bool IsBig = false)
	{
		// Only the Yes button moves to this state; -1 would make Yes just close the dialog.
		m_CommonWindowYesState = NextState;
		GameObject obj = (GameObject)Instantiate(CommonMesWindowPrefab);
		m_CommonWindow = obj.GetComponent<EventBattleCommonWindow>();
		m_CommonWindow.Create(Mes, BtnMes, GUICamera, IsBig);
		
		// localPosition is set before parenting, so z -3 acts as a world position, which Unity
		// keeps when the parent is assigned.
		m_CommonWindow.transform.localPosition = new Vector3(0f, 0f, -3f);
		m_CommonWindow.transform.parent        = transform;

		// Blocks the state handlers until CommonWindowExec finishes.
		m_ExecCoroutine = true;
		StartCoroutine(CommonWindowExec());
	}
	
	private IEnumerator CommonWindowExec()
	{
		bool isEnd = false;
		
		// Polls the dialog each frame. Yes queues the stored state and No only closes. Either way
		// the window is destroyed and the flag cleared in that same frame, so the queued state
		// applies on the next Update.
		while (!isEnd) {
			m_CommonWindow.InputCheck();
			if (m_CommonWindow.IsButtonDown(EventBattleCommonWindow.eButton.Yes)) {
				isEnd = true;
				if (m_CommonWindowYesState >= 0) {
					DelayChangeState(m_CommonWindowYesState);
				}
				continue;
			}
			if (m_CommonWindow.IsButtonDown(EventBattleCommonWindow.eButton.No)) {
				isEnd = true;
				continue;
			}
			yield return 0;
		}
		m_CommonWindowYesState = -1;
		Destroy(m_CommonWindow.gameObject);
		m_CommonWindow = null;
		
		m_ExecCoroutine = false;
	}
	
	private void CallResultWindow(string[] Mes, bool IsComplete)
	{
		// Positioned and parented the same way as the common dialog; m_ExecCoroutine blocks the
		// handlers until ResultWindowExec finishes.
		GameObject obj = (GameObject)Instantiate(ResultWindowPrefab);
		m_ResultWindow = obj.GetComponent<CraftResultWindow>();
		m_ResultWindow.Create(Mes, IsComplete);
		
		m_ResultWindow.transform.localPosition = new Vector3(0f, 0f, -3f);
		m_ResultWindow.transform.parent        = transform;

		m_ExecCoroutine = true;
		StartCoroutine(ResultWindowExec());
	}
	
	private IEnumerator ResultWindowExec()
	{
		while (!m_ResultWindow.isClose) {
			m_ResultWindow.InputCheck();
			yield return 0;
		}
		
		// The button states are read before the window is destroyed.
		bool HomeStorage = m_ResultWindow.IsButtonDown(CraftResultWindow.eButton.HomeStorage);
		bool Close2 = m_ResultWindow.IsButtonDown(CraftResultWindow.eButton.Close2);
		
		Destroy(m_ResultWindow.gameObject);
		m_ResultWindow = null;
		m_ExecCoroutine = false;
		
		// The second intro always returns home, whichever button was used.
		if (s_Manager.craftType == CraftDataManagerProperties.eCraftType.Intro_2) {
			BMApplication.FadeoutLoadLevel("HomeMain", GUICamera);
			yield break;
		}
		
		if(HomeStorage) {
			BMApplication.FadeoutLoadLevel("HomeStorage", GUICamera);
			yield break;
		}
		
		// Close2 makes the coming reload go back to the top menu instead of straight to selection.
		if(Close2) {
			m_DwarfFlag = false;
		}

		// Any other close fades out and reloads, which leads back to Start.
		FadeOutAndChangeState((int)eState.Reload);
	}
	
	//! アイテム製作中止
	void InitCraftCancel()
	{
		// Update waits on isExec, so UpdateCraftCancel runs after the cancel request has finished.
		s_Manager.RequestCraftCancel();
	}
	
	//! アイテム製作中止更新
	void UpdateCraftCancel()
	{
		// Goes back to Start, which downloads the craft data again and routes on the new state.
		if (m_CraftTop != null) {
			Destroy(m_CraftTop.gameObject);
			m_CraftTop = null;
		}
		
		ChangeState((int)eState.Start);
	}
	
	/*!
	 * @brief	フェードアウト終了後にステートを変える
	 */
	void FadeOutAndChangeState(int State)
	{
		// The flag stops every state handler while the fade runs.
		m_ExecCoroutine = true;
		StartCoroutine(FadeOutAndChangeStateExec(State));
	}
	
	private IEnumerator FadeOutAndChangeStateExec(int State)
	{
		Fader.StartFadeOut();
		
		// Waits for the fade to end with no timeout, then switches state directly in the same
		// frame.
		while (!Fader.CheckFadeEnd()) {
			yield return 0;
		}
		
		ChangeState(State);
		
		m_ExecCoroutine = false;
	}
	
	/*!
	 * @brief インストラクターウィンドウ削除
	 */
	void DeleteMentorWindow()
	{
		// Safe to call when no guide window exists.
		if (m_MentorWindow != null) {
			Destroy(m_MentorWindow.gameObject);
			m_MentorWindow = null;
		}
	}
	
	/*!
	 * @brief	共通終了時の処理
	 */
	void ExitCommon()
	{
		// Every registered exit ends here, so guide windows and the arrow never carry over into
		// the next state; states that need them create them again in their init.
		TutorialArrow.Off();		
		DeleteMentorWindow();
	}
}
