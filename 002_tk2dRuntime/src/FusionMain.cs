/*
 * Runs the monster fusion screen as a state machine with two flows: experience up and max level
 * break. Each flow moves through base selection, feed selection, a server-backed animation and a
 * result window. Start registers Init/Update/Exit functions per eState with StateBehaviour, and
 * Update drives UpdateState each frame unless a coroutine has set ExecCoroutine. Server calls go
 * through a FusionDataManager whose isExec flag is polled by coroutines, and their completion
 * flags release the animation step machine kept in m_RTStep. Previews from CalcFusionExpUp and
 * CalcFusionMaxLevelUp are stored in shared m_Fusion* fields that the confirmation dialog and the
 * animation read later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FusionMain : StateBehaviour
{
	/// <summary>
	/// PlayerPrefs keys, a pair per flow: one holds the selection mode (PrefsSelectNone,
	/// PrefsSelected or PrefsReselect) and the other the chosen base monster id. Both are read by
	/// the Init of that flow's base-selection state and written when a base is tapped or Reset is
	/// pressed.
	/// </summary>
	private const string PrefsFusionExpUpBaseSelect      = "FusionExpUpBaseSelect";
	private const string PrefsFusionFusionExpUpBaseID    = "FusionFusionExpUpBaseID";
	private const string PrefsFusionMaxLevelUpBaseSelect = "FusionMaxLevelUpBaseSelect";
	private const string PrefsFusionMaxLevelUpBaseID     = "FusionMaxLevelUpBaseID";

	/// <summary>
	/// Selection modes stored under the *BaseSelect keys. PlayerPrefs.GetInt yields 0 for a missing
	/// key, so a first visit counts as PrefsSelectNone. PrefsSelected makes base selection jump
	/// straight to feed selection. PrefsReselect shows the list once with Back leading to feed
	/// selection, and is turned back into PrefsSelected when read.
	/// </summary>
	private const int    PrefsSelectNone = 0;
	private const int    PrefsSelected   = 1;
	private const int    PrefsReselect   = 2;

	private const float  RT_MONSTER_LOAD_WAIT = 1.5f;       // モンスターモデルの読み込み完了後の表示開始待ち時間
	private const float  RT_ANIME_MONSTER_SCALE = 0.5f;     // エボリューション時のモンスターの表示サイズ

	private const int    RT_ANIME_ICON_NUM  = 10;           // エボリューション時のアニメ素材用意数
	private const float  RT_BAR_ADD_TIME = 3f;              // エボリューション時にゲージ計算する時間の長さ
	private const float  RT_BAR_ADD_TIME_MIN = 0.3f;        // 最短のゲージ計算する時間の長さ
	private const float  RT_BAR_LAST_ADD_TIME_MIN = 1f;     // 最後のゲージ計算する時間の長さ
	private const float  RT_BAR_WAIT_TIME = 1f;             // レベルアップ発見から次の流れに動くまでの待ち時間
	private const float  RT_ANIME_WAIT_TIME = 3f;           //最後のレベルアップ表示モーションの待ち時間
	private const float  RT_ICON_ANIME_WAIT_TIME = 0.5f;    // モンスターアイコンのアニメ後の待ち時間
	private const float  RT_SOUND_WAIT_TIME = 2f;           // モンスターの成長アニメ後のSE再生時間

	/// <summary>
	/// Steps of the animation machine in UpdateShowExpUpRT, which the max level break animation
	/// also runs. The steps mostly advance in declaration order, but RTStepAnimeInit,
	/// RTStepAnimeIconWait and RTStepAnimeSoundWait loop once per batch of up to ten feed icons.
	/// RTStepError jumps straight to the result state.
	/// </summary>
	private enum eRTStep : int
	{
		RTStepWait = 0,
		RTStepLoadMonster,       // モンスターモデルの読み込み開始
		RTStepLoadEquip,         // 装備モデルの読み込み開始
		RTStepLoadMonsterWait,   // モンスターモデルの読み込み完了待ち
		RTStepWaitWebExec,       // レッドストーン管理による結果まち
		RTStepAnimeInit,         // 成長アニメーション初期化
		RTStepAnimeIconWait,     // 成長アニメーションの顔アイコン読み込みと演出を待つ
		RTStepAnimeSoundWait,    // 成長アニメーションの顔アイコン読み込みと演出を待つ
		RTStepAnimeLastWait,     // 成長アニメーションの最後の待ち時間
		RTStepBarAnimeInit,      // レベルアップゲージの演出初期化
		RTStepBarAnimeWait,      // レベルアップゲージの演出完了まち
		RTStepBarAnimeWaitLast,  // レベルアップゲージの演出完了後の待ち
		RTStepError,             // エラーが発生した場合に結果待たず見せれるように
	}

	/// <summary>
	/// State ids handed to SetStateFuncs in Start. Wait is the initial id and has no functions of
	/// its own. Start performs the download and then hands over to TopMenu.
	/// </summary>
	private enum eState : int
	{
		Wait = 0,
		Start,

		TopMenu,                 // トップメニュー

		SelectExpUpBase,         // 経験値UPモンスター選択
		SelectExpUpFeed,         // 経験値UP素材モンスター選択
		ShowExpUpRT,             // 経験値UP演出
		ShowExpUpResult,         // 経験値UP結果表示

		SelectMaxLevelUpBase,    // LvMAX突破ベースモンスター選択
		SelectMaxLevelUpFeed,    // LvMAX突破素材モンスター選択
		ShowMaxLevelUpRT,        // LvMAX突破演出
		ShowMaxLevelUpResult,    // LvMAX突破結果表示
	}

	public UnityEngine.Camera MainCamera;
	public UnityEngine.Camera GUICamera;
	public CameraFader       Fader;

	public MonsterThumnailManager    MonsterThumnailManagerPrefab;

	public BuddyChara    BuddyCharaPrefab;  // 進化用のモンスタープレファブ

	// UIのプレファブ
	public UnityEngine.GameObject    TopMenuButtonPrefab;
	public UnityEngine.GameObject    TopMenuWindowPrefab;
	public UnityEngine.GameObject    TopMenuWindowPlusPrefab;

	public UnityEngine.GameObject    MonsterSelectWindowPrefab;

	public UnityEngine.GameObject    MonsterSelectPrefab;
	public UnityEngine.GameObject    FeedSelectPrefab;

	public UnityEngine.GameObject    MonsterSlotPrefab;
	public MonsterPortrait           MonsterPortraitPrefab;

	public UnityEngine.GameObject    RTBarPrefab;
	public UnityEngine.GameObject    RTIconPrefab;
	public UnityEngine.GameObject    RTAnimePrefab;
	public UnityEngine.GameObject    RTIconAnimePrefab;

	public UnityEngine.GameObject    ResultWindowPrefab;
	public UnityEngine.GameObject    CraftAddCheckWindowPrefab;

	public UnityEngine.GameObject    DialogPrefab;
	public UnityEngine.GameObject    DialogPlusPrefab;

	// トップメニュー
	private FusionTopMenu        TopMenu;
	private UnityEngine.GameObject    TopMenuWindow;
	private UnityEngine.GameObject    TopMenuWindowPlus;
	private CommonUIButton       TopMenuFusionExpUpButton;
	private CommonUIButton       TopMenuFusionMaxLevelUpButton;
	private CommonUIButton       TopMenuFusionHomeButton;

	// 経験値UPベースモンスター選択
	private MonsterSelect        SelectExpUpBaseMonster;
	private FusionMonsterGousei  SelectExpUpBaseMonsterWindow;

	// 経験値UP素材モンスター選択
	private SelectFeedMonster    SelectExpUpFeedMonster;
	private FusionMonsterGousei  SelectExpUpFeedMonsterWindow;
	private MonsterInfoCard      BaseMonsterInfoCard;
	private UnityEngine.GameObject    ShowExpUpResultWindow;
	private CommonUIButton       ShowExpUpResultYesButton;
	private CommonUIButton       ShowExpUpResultNoButton;

	// 経験値UP
	private MonsterInfo ExpUpBaseMonsterInfo = null;
	/// <summary>
	/// Set when saved prefs pick the base automatically. It keeps UpdateSelectExpUpBase idle while
	/// the state moves on to feed selection.
	/// </summary>
	private bool        ExpUpBaseMonsterSkip = false;       // モンスター選択済みでスキップするか
	/// <summary>
	/// Set when the list was reached through the Reset button. Back then returns to feed selection
	/// with the earlier base instead of going to the top menu.
	/// </summary>
	private bool        ExpUpBaseMonsterReselect = false;   // モンスター選択済みかつスキップ解除しているか


	// LVMAX突破ベースモンスター選択
	private MonsterSelect        SelectMaxLevelUpBaseMonster;
	private FusionMonsterGousei  SelectMaxLevelUpBaseMonsterWindow;

	// LVMAX突破素材モンスター選択
	private SelectFeedMonster    SelectMaxLevelUpFeedMonster;
	private FusionMonsterGousei  SelectMaxLevelUpFeedMonsterWindow;
	private MonsterInfo          MaxLevelUpBaseMonsterInfo = null;
	private MonsterInfo          MaxLevelUpFeedMonsterInfo = null;
	/// <summary>
	/// Max level break candidates as filtered in InitSelectMaxLevelUpBase. Category changes filter
	/// this array again into m_MaxLevelUpBaseMonsterList, so this one always keeps the full
	/// candidate set.
	/// </summary>
	private MonsterInfo[]        m_MaxLevelUpMonsterList       = null;                       // 選択可能なモンスターリスト
	private MonsterInfo[]        m_MaxLevelUpBaseMonsterList   = null;                       // 選択可能なベースモンスターリスト
	private MonsterInfo[]        m_MaxLevelUpFeedMonsterList   = null;                       // 選択可能な素材モンスターリスト
	private bool                 MaxLevelUpBaseMonsterSkip = false;                          // モンスター選択済みでスキップするか
	private bool                 MaxLevelUpBaseMonsterReselect = false;                      // モンスター選択済みかつスキップ解除しているか


	// 経験値UP・Lv.MAX突破共通
	private bool                 ShowConfirmRareMonsterFlag = false;    // 確認ウィンドウ表示中
	private bool                 ShowConfirmMaxLevelUpFlag = false;     // 確認ウィンドウ表示中
	private UnityEngine.GameObject    ShowMaxLevelUpResultWindow;
	private CommonUIButton       ShowMaxLevelUpResultYesButton;
	private CommonUIButton       ShowMaxLevelUpResultNoButton;
	private UnityEngine.GameObject    ConfirmMaxLevelUpWindow;
	private UnityEngine.GameObject    ConfirmMaxLevelUpWindowPlus;
	private CommonUIButton       ConfirmMaxLevelUpWindowYesButton;
	private CommonUIButton       ConfirmMaxLevelUpWindowNoButton;
	private CraftAddCheckWindow  m_CraftAddCheckWindow;

	private FusionDataManager    Manager;

	private MonsterThumnailManager   MonsterThumnailManager;

	/// <summary>
	/// True while StartDownload or FadeOutAndChangeStateExec is running. Update then skips both the
	/// top menu buttons and UpdateState, so no state reacts to input during a fade or download.
	/// </summary>
	private bool        ExecCoroutine;
	/// <summary>
	/// Each flag stays true for the whole server coroutine of its flow. RTStepWaitWebExec waits
	/// until both are false before it reads a result.
	/// </summary>
	private bool        ExecFusionExpUp;
	private bool        ExecFusionMaxLevelUp;
	/// <summary>
	/// Records whether the screen is faded out, so StartFadeOut and StartFadeIn each act only once
	/// per transition. SetOut sets it directly.
	/// </summary>
	private bool        FadeOutFlag;

	/// <summary>
	/// Number of frames to ignore taps after a long press (BackScreen) on a base list. It is set to
	/// 1, so the first frame after the press ends is skipped.
	/// </summary>
	private int         SelectWait;

	// 経験値UP RT
	private UnityEngine.Animation    m_ExpUpAnime;
	private UnityEngine.Animation    m_ExpUpIconAnime;
	/// <summary>
	/// Index of the next feed to place into an icon slot. It grows by ten per batch even for slots
	/// left empty, so it can end above m_RTFeedList.Length.
	/// </summary>
	private int         m_RTFeedCount;
	private MonsterInfo[]       m_RTFeedList;
	private UnityEngine.GameObject[] m_RTThumnailList;
	private BuddyChara  m_RTMonster;
	private MonsterInfo m_RTMonsterInfo;
	private int         m_FusionGold;
	/// <summary>
	/// Level gain previewed by CalcFusionExpUp. It sets the number of full bar fills in the
	/// animation and, through m_RTBarTime, their speed.
	/// </summary>
	private int         m_FusionLevelUp;
	private bool        m_FusionLevelMax;
	private bool        m_FusionExpMax;
	private bool        m_FusionLBMax;
	/// <summary>
	/// Gauge percentages written by the calc methods. Gage1 is the base's current bar fill and
	/// Gage2 the fill after fusion within its final level. The animation fills from Gage1 to 100
	/// once per gained level, then up to Gage2.
	/// </summary>
	private float       m_FusionGage1;
	private float       m_FusionGage2;
	private float       m_RTTimer;
	/// <summary>
	/// Length of the bar fill in progress, compared against m_RTTimer by the bar wait steps.
	/// </summary>
	private float       m_RTTimerSet;
	private eRTStep     m_RTStep;
	private CraftRTBar  m_RTBar;
	private int         m_RTBarCount;

	/// <summary>
	/// Seconds a full 0-to-100 fill takes. InitShowExpUpRT derives it from the level gain.
	/// </summary>
	private float       m_RTBarTime = RT_BAR_ADD_TIME_MIN;

	private SoundManager m_SoundManagerSummon;
	private SoundManager m_SoundManagerStorage;
	private bool        m_IsSoundLoaded;
	/// <summary>
	/// Bank and sound id of the last summon sound started. The result states keep them so they can
	/// stop exactly that sound when leaving; both are -1 before the first play.
	/// </summary>
	private int         m_SoundManagerSummonLastPlayBankNo = -1;
	private int         m_SoundManagerSummonLastPlaySoundID = -1;




	// Use this for initialization
	private void Awake()
	{
		// Flags start cleared, so Update runs states until a coroutine claims the frame.
		ExecCoroutine = false;
		ExecFusionExpUp = false;
		ExecFusionMaxLevelUp = false;
		FadeOutFlag = false;

		GUICamera.GetComponent<AudioListener>().enabled = true;

		// Every server request of this screen goes through this component, and its isExec flag is
		// what the coroutines poll.
		Manager = gameObject.AddComponent<FusionDataManager>();

		// Parented to this object, so the thumbnail manager lives and dies with the screen.
		this.MonsterThumnailManager = Instantiate(MonsterThumnailManagerPrefab) as MonsterThumnailManager;
		this.MonsterThumnailManager.transform.parent = this.transform;

		// Removes any tutorial arrow left from earlier screens; OnDestroy does the same when
		// leaving.
		TutorialArrow.Delete();
	}

	void OnDestroy()
	{
		TutorialArrow.Delete();
	}

	// Use this for initialization
	private void Start()
	{
		// 状態関数セット
		SetStateFuncs(new StateFuncs[]
			{
				new StateFuncs( (int)eState.Start,               InitStart,               UpdateStart,             ExitCommon ),
				new StateFuncs( (int)eState.TopMenu,             InitTopMenu,             UpdateTopMenu,           ExitTopMenu ),

				new StateFuncs( (int)eState.SelectExpUpBase,     InitSelectExpUpBase,     UpdateSelectExpUpBase,   ExitSelectExpUpBase ),
				new StateFuncs( (int)eState.SelectExpUpFeed,     InitSelectExpUpFeed,     UpdateSelectExpUpFeed,   ExitSelectExpUpFeed ),
				new StateFuncs( (int)eState.ShowExpUpRT,         InitShowExpUpRT,         UpdateShowExpUpRT,       ExitShowExpUpRT ),
				new StateFuncs( (int)eState.ShowExpUpResult,     InitShowExpUpResult,     UpdateShowExpUpResult,   ExitShowExpUpResult ),

				new StateFuncs( (int)eState.SelectMaxLevelUpBase,InitSelectMaxLevelUpBase,UpdateSelectMaxLevelUpBase,ExitSelectMaxLevelUpBase ),
				new StateFuncs( (int)eState.SelectMaxLevelUpFeed,InitSelectMaxLevelUpFeed,UpdateSelectMaxLevelUpFeed,ExitSelectMaxLevelUpFeed ),
				new StateFuncs( (int)eState.ShowMaxLevelUpRT,    InitShowMaxLevelUpRT,    UpdateShowMaxLevelUpRT,  ExitShowMaxLevelUpRT ),
				new StateFuncs( (int)eState.ShowMaxLevelUpResult,InitShowMaxLevelUpResult,UpdateShowMaxLevelUpResult,ExitShowMaxLevelUpResult ),
			},
			(int)eState.Wait
		);

		// Entering Start runs InitStart, which begins the download before any UpdateStart call.
		ChangeState( (int)eState.Start );
	}

	// Update is called once per frame
	private void Update()
	{
		// While a download or fade coroutine runs, neither the top menu nor the current state gets
		// an update.
		if( ExecCoroutine ){
			return;
		}

		// The top menu bar persists across all states once created, so its buttons are polled here
		// instead of in each state.
		if( TopMenu != null ){
			TopMenu.UpdateButton();
		}

		UpdateState();
	}

	private void DeleteMentorWindow()
	{
	}


	// 状態遷移終了に呼び出す
	private void ExitCommon()
	{
		// チュートリアル矢印がuiのボタンを回転し続ける処理。念を押して、状態遷移するとき、矢印をオフする
		TutorialArrow.Off();

		DeleteMentorWindow();
	}



	private void StartFadeOut()
	{
		// Only the first call starts a fade; later calls are ignored until StartFadeIn clears the
		// flag.
		if( ! FadeOutFlag ){
			Fader.StartFadeOut();
			FadeOutFlag = true;
		}
	}

	private void StartFadeIn()
	{
		if( FadeOutFlag ){
			Fader.StartFadeIn();
			FadeOutFlag = false;
		}
	}

	// 即座フェードアウト（暗転状態にする）
	private void SetOut()
	{
		// Goes black at once without animation and marks the screen as faded, so the next
		// StartFadeIn animates back in.
		Fader.SetOut();
		FadeOutFlag = true;
	}




	// 各シーン状態


	private void InitStart()
	{
		// The spinner stays up until StartDownload finishes.
		CircleIndicator.SetEnable( true );

		StartCoroutine( StartDownload() );
	}

	private IEnumerator StartDownload()
	{
		// Set before the first yield, so UpdateStart and every later state update wait until the
		// download is done.
		ExecCoroutine = true;

		SetOut();

		// サウンド情報の読み込み
		if( ! m_IsSoundLoaded ){
			string    rel_path = "Sound/Summon/SoundManagerSummon.asb";
			int       LoadID = AssetBundleManager_Local.instance.AddLoadData( rel_path, true );

			// Polls each frame until the asset bundle yields its prefab. The instance's
			// SoundManager is then initialised and loaded, and the loop ends even if the component
			// is missing.
			while ( true )
			{
				yield return null;

				GameObject  prefab = AssetBundleManager_Local.instance.GetPrefab( LoadID );
				if( prefab == null ){
					continue;
				}

				GameObject  manager_prefab;

				manager_prefab = Instantiate( prefab ) as GameObject;

				if( manager_prefab != null ){
					m_SoundManagerSummon = manager_prefab.GetComponent<SoundManager>();
					if ( m_SoundManagerSummon ) {
						m_SoundManagerSummon.Init();
						m_SoundManagerSummon.LoadAll();
					}
				}
				break;
			}

			// Same polling for the storage bank. Its BGM becomes the screen's background music; it
			// is stopped before each fusion animation and restarted when a result window is left.
			rel_path = "Sound/Storage/SoundManagerStorage.asb";
			LoadID = AssetBundleManager_Local.instance.AddLoadData( rel_path, true );

			while ( true )
			{
				yield return null;

				GameObject  prefab = AssetBundleManager_Local.instance.GetPrefab( LoadID );
				if( prefab == null ){
					continue;
				}

				GameObject  manager_prefab;

				manager_prefab = Instantiate( prefab ) as GameObject;

				if( manager_prefab != null ){
					m_SoundManagerStorage = manager_prefab.GetComponent<SoundManager>();
					if ( m_SoundManagerStorage ) {
						m_SoundManagerStorage.Init();
						m_SoundManagerStorage.LoadAll();
					}
				}
				break;
			}

			m_SoundManagerStorage.PlayBGM( (int)SoundManagerStorage.SE_ID.BGM_STORAGE_MAIN, 0 );
			m_IsSoundLoaded = true;
		}


		// Manager runs one request at a time and reports it through isExec, so each request starts
		// only after the previous one ends. User items load first, then the fusion parameters that
		// the previews and requests use.
		Manager.StartUserItemDL();
		while( Manager.isExec ){
			yield return 0;
		}

		Manager.StartRequestMonsterFusionParam();
		while( Manager.isExec ){
			yield return 0;
		}

		// Fade in and hide the spinner only after both loads. Clearing ExecCoroutine lets
		// UpdateStart move to TopMenu on the next frame.
		StartFadeIn();
		CircleIndicator.SetEnable( false );

		ExecCoroutine = false;

		yield return 0;
	}

	/// <summary>
	/// Sends the exp-up request with the base id, the feed ids and the id and version of the loaded
	/// fusion parameters. It then reloads user items and parameters so later previews work on fresh
	/// data. Manager.FusionExpUpResult holds the outcome, and ExecFusionExpUp is cleared only after
	/// all three calls.
	/// </summary>
	private IEnumerator StartFusionExpUp(int BaseID, int[] FeedIDs)
	{
		ExecFusionExpUp = true;

		Manager.StartRequestFusionExpUp( BaseID, FeedIDs, Manager.MonsterFusionParam.ID, Manager.MonsterFusionParam.Version );
		while( Manager.isExec ){
			yield return 0;
		}

		Manager.StartUserItemDL();
		while( Manager.isExec ){
			yield return 0;
		}

		Manager.StartRequestMonsterFusionParam();
		while( Manager.isExec ){
			yield return 0;
		}

		ExecFusionExpUp = false;

		yield return 0;
	}

	/// <summary>
	/// Same sequence for the max level break with a single feed id; the outcome lands in
	/// Manager.FusionMaxLevelUpResult.
	/// </summary>
	private IEnumerator StartFusionMaxLevelUp(int BaseID, int FeedID)
	{
		ExecFusionMaxLevelUp = true;

		Manager.StartRequestFusionMaxLevelUp( BaseID, FeedID, Manager.MonsterFusionParam.ID, Manager.MonsterFusionParam.Version );
		while( Manager.isExec ){
			yield return 0;
		}

		Manager.StartUserItemDL();
		while( Manager.isExec ){
			yield return 0;
		}

		Manager.StartRequestMonsterFusionParam();
		while( Manager.isExec ){
			yield return 0;
		}

		ExecFusionMaxLevelUp = false;

		yield return 0;
	}



	/// <summary>
	/// ExecCoroutine is set before the coroutine starts, so UpdateState stops at once and the
	/// current state cannot start a second transition during the fade.
	/// </summary>
	private void FadeOutAndChangeState(int State)
	{
		ExecCoroutine = true;
		StartCoroutine( FadeOutAndChangeStateExec( State ) );
	}

	/// <summary>
	/// Waits for the fader, so the old state's Exit and the new state's Init both run on a black
	/// screen; each Init then calls StartFadeIn itself.
	/// </summary>
	private IEnumerator FadeOutAndChangeStateExec(int State)
	{
		StartFadeOut();

		while( !Fader.CheckFadeEnd() ){
			yield return 0;
		}

		ChangeState( State );

		ExecCoroutine = false;
	}




	/// <summary>
	/// Runs only once StartDownload has cleared ExecCoroutine.
	/// </summary>
	private void UpdateStart()
	{
		ChangeState( (int)eState.TopMenu );
	}



	private void InitTopMenu()
	{
		// 画面クリア
		SetOut();

		// The top menu bar is created once and reused by every state; later entries only change
		// its title.
		if( TopMenu == null ){
			GameObject    TopMenuObject = Instantiate( TopMenuButtonPrefab ) as GameObject;
			TopMenuObject.transform.parent = this.transform;

			TopMenu = TopMenuObject.GetComponent<FusionTopMenu>();
			TopMenu.Init( GUICamera, AllText.GetString(AllText.FusionTitle) );
		}

		TopMenu.SetTitle( AllText.GetString(AllText.FusionTopMenu1) );

		// The window and its overlay are rebuilt on every entry and destroyed in ExitTopMenu.
		TopMenuWindow = Instantiate( TopMenuWindowPrefab ) as GameObject;
		TopMenuWindow.transform.parent = this.transform;
		TopMenuWindowPlus = Instantiate( TopMenuWindowPlusPrefab ) as GameObject;
		TopMenuWindowPlus.transform.parent = this.transform;

		// BG2 is hidden. Btn_01, Btn_02 and Btn_04 become exp up, max level break and home, and
		// Btn_03 is hidden below.
		CommonFunc.SetActive( CommonFunc.SearchChild( TopMenuWindow, "BG2" ), false );

		Tk2dUtil.SetText( TopMenuWindowPlus, "Text_00", AllText.GetString(AllText.FusionTopMenuMessage) );

		GameObject buttonObject = CommonFunc.SearchChild( TopMenuWindowPlus, "Btn_01" );
		GameObject pushObject   = CommonFunc.SearchChild( buttonObject, "Btn_Push" );

		TopMenuFusionExpUpButton = new CommonUIButton();
		TopMenuFusionExpUpButton.Create( GUICamera, pushObject, null, buttonObject );
		Tk2dUtil.SetText( buttonObject, "Text_Btn", AllText.GetString(AllText.FusionTopMenu1) );

		buttonObject = CommonFunc.SearchChild( TopMenuWindowPlus, "Btn_02" );
		pushObject   = CommonFunc.SearchChild( buttonObject, "Btn_Push" );

		TopMenuFusionMaxLevelUpButton = new CommonUIButton();
		TopMenuFusionMaxLevelUpButton.Create( GUICamera, pushObject, null, buttonObject );
		Tk2dUtil.SetText( buttonObject, "Text_Btn", AllText.GetString(AllText.FusionTopMenu2) );

		buttonObject = CommonFunc.SearchChild( TopMenuWindowPlus, "Btn_04" );
		pushObject   = CommonFunc.SearchChild( buttonObject, "Btn_Push" );

		TopMenuFusionHomeButton = new CommonUIButton();
		TopMenuFusionHomeButton.Create( GUICamera, pushObject, null, buttonObject );
		Tk2dUtil.SetText( buttonObject, "Text_Btn", AllText.GetString(AllText.FusionTopMenu4) );

		buttonObject = CommonFunc.SearchChild( TopMenuWindowPlus, "Btn_03" );
		CommonFunc.SetActive( buttonObject, false );

		// SetOut above set FadeOutFlag, so this fade-in always runs.
		StartFadeIn();
	}

	private void UpdateTopMenu()
	{
		// Buttons must run Exec each frame before HitCheck. The first hit returns, so one frame
		// starts at most one transition.
		TopMenuFusionExpUpButton.Exec( Time.deltaTime );
		TopMenuFusionMaxLevelUpButton.Exec( Time.deltaTime );
		TopMenuFusionHomeButton.Exec( Time.deltaTime );

		if( TopMenuFusionExpUpButton.HitCheck(true) ) {
			FadeOutAndChangeState( (int)eState.SelectExpUpBase );
			return;
		}

		if( TopMenuFusionMaxLevelUpButton.HitCheck(true) ) {
			FadeOutAndChangeState( (int)eState.SelectMaxLevelUpBase );
			return;
		}

		if( TopMenuFusionHomeButton.HitCheck(true) ) {
			// Home and the top menu Back both leave this scene for HomeMain through the
			// application's fading scene load.
			BMApplication.FadeoutLoadLevel( "HomeMain", GUICamera );
			return;
		}

		if( TopMenu.IsBack() ){
			BMApplication.FadeoutLoadLevel( "HomeMain", GUICamera );
			return;
		}

	}

	private void ExitTopMenu()
	{
		ExitCommon();

		Destroy( TopMenuWindow );
		Destroy( TopMenuWindowPlus );
	}


	private void InitSelectExpUpBase()
	{
		TopMenu.SetTitle( AllText.GetString(AllText.FusionTopMenu1) );

		// 各種初期化
		ExpUpBaseMonsterInfo = null;
		// Selection state is reset on every entry, including re-entry through Reset or the result
		// screen's Yes button.
		ExpUpBaseMonsterSkip = false;
		ExpUpBaseMonsterReselect = false;
		SelectWait = 0;

		// プレファブから生成
		MonsterInfo[]     AllMonsterInfo = GetExpUpMonsterList();

		int               Prefs;
		int               PrefsMonsterID;

		// The saved id is looked up only in GetExpUpMonsterList. A monster that has since reached
		// max level, is no longer owned or has gained a max-level-up skill is therefore not found,
		// and the normal list is shown.
		Prefs = PlayerPrefs.GetInt( PrefsFusionExpUpBaseSelect );
		PrefsMonsterID = PlayerPrefs.GetInt( PrefsFusionFusionExpUpBaseID );
		if( Prefs != PrefsSelectNone ){
			// プレファレンス情報からモンスター指定
			for( int i = 0 ; i < AllMonsterInfo.Length ; i++ ){
				if( AllMonsterInfo[i].id == PrefsMonsterID ){
					ExpUpBaseMonsterInfo = AllMonsterInfo[i];

					// With PrefsSelected the list is skipped: the flag keeps UpdateSelectExpUpBase
					// idle, and no list or window is created before the state changes.
					if( Prefs == PrefsSelected ){
						ExpUpBaseMonsterSkip = true;
						ChangeState( (int)eState.SelectExpUpFeed );
						return;
					}else
					if( Prefs == PrefsReselect ){
						// The mode is written back to PrefsSelected at once, so only this one
						// visit shows the list in reselect mode.
						ExpUpBaseMonsterReselect = true;
						PlayerPrefs.SetInt( PrefsFusionExpUpBaseSelect, PrefsSelected );
					}
					break;
				}
			}
		}

		// Shown sorted by level; category changes below re-sort the same way.
		AllMonsterInfo = FusionSorter.SortByMonsterLevel( AllMonsterInfo );
		// モンスター選択開始
		SelectExpUpBaseMonster = CreateMonsterSelect( AllMonsterInfo );

		// ウィンドウ生成
		GameObject    work = Instantiate( MonsterSelectWindowPrefab ) as GameObject;
		// The shared selection window runs in base mode here and shows the exp-up instruction
		// text.
		SelectExpUpBaseMonsterWindow = work.GetComponent<FusionMonsterGousei>();
		SelectExpUpBaseMonsterWindow.Initialize( GUICamera, FusionMonsterGousei.eMode.ModeSelectBase );
		SelectExpUpBaseMonsterWindow.SetMessage( AllText.GetString(AllText.FusionMadoushiMF1) );

		StartFadeIn();
	}

	/// <summary>
	/// Used by both base-selection states. It builds a MonsterSelect over the array with fixed
	/// layout arguments, sorts it and hides its scroll_barB child. The caller owns the result and
	/// destroys its gameObject before replacing it.
	/// </summary>
	private MonsterSelect CreateMonsterSelect(MonsterInfo[] info_array)
	{
		GameObject      work = Instantiate( MonsterSelectPrefab ) as GameObject;
		MonsterSelect   MonsterSelectObject = work.GetComponent<MonsterSelect>();
		MonsterSelectObject.Initialize( info_array, GUICamera, -4.5f, 0.5f, 4, 4,  1);
		MonsterSelectObject.SortOwnMonsterInfo();

		CommonFunc.SetActive( CommonFunc.SearchChild( MonsterSelectObject.gameObject, "scroll_barB" ), false );

		return MonsterSelectObject;
	}

	private void UpdateSelectExpUpBase()
	{
		if( ExpUpBaseMonsterSkip ){
			return;
		}

		// Back during a reselect visit returns to feed selection with the old base, without a
		// fade. Otherwise it fades back to the top menu.
		if( TopMenu.IsBack() )
		{
			if( ExpUpBaseMonsterReselect ){
				ChangeState( (int)eState.SelectExpUpFeed );
			}else{
				FadeOutAndChangeState( (int)eState.TopMenu );
			}
			return;
		}

		// The category is read before InputCheck so a change made by this press can be detected.
		// On a change the list is rebuilt from the full exp-up list, filtered by the new category
		// and sorted by level.
		FusionMonsterGousei.eCategory PrevCategory = SelectExpUpBaseMonsterWindow.GetCurrentCategory();
		FusionMonsterGousei.eButton Button = SelectExpUpBaseMonsterWindow.InputCheck();
		if( SelectExpUpBaseMonsterWindow.CheckCategoryButton(Button) )
		{
			// カテゴリー変更
			if( PrevCategory != SelectExpUpBaseMonsterWindow.GetCurrentCategory() )
			{
				Destroy( SelectExpUpBaseMonster.gameObject );

				MonsterInfo[] categoryMonsterList = GetExpUpMonsterList();
				categoryMonsterList = FusionSorter.CheckCategory( categoryMonsterList, SelectExpUpBaseMonsterWindow.GetCurrentCategory() );
				categoryMonsterList = FusionSorter.SortByMonsterLevel( categoryMonsterList );
				SelectExpUpBaseMonster = CreateMonsterSelect( categoryMonsterList );
			}
		}
		else if( Button == FusionMonsterGousei.eButton.BackScreen )
		{
			// A long press pauses the list and arms SelectWait, so lifting the finger is not taken
			// as a tap.
			SelectWait = 1;
			SelectExpUpBaseMonster.isPause = true;
		}
		else
		{
			// Example: SelectWait is 1 on the frame the press ends; that frame only lowers it to
			// 0, and taps are read again from the next frame on.
			if( 0 < SelectWait )
			{
				SelectWait--;
			}
			else
			{
				SelectExpUpBaseMonster.isPause = false;

				// CheckTap returns a negative value when nothing was tapped.
				int SelectedID = SelectExpUpBaseMonster.CheckTap();
				if( 0 <= SelectedID )
				{
					// 所持モンスターを全検索
					int count = UserStatus.gameInfo.GetOwnMonsterNum();
					// The tapped id is searched among all owned monsters. The match is saved with
					// PrefsSelected so later visits skip this list.
					for( int i = 0 ; i < count ; i++ )
					{
						MonsterInfo Info = UserStatus.gameInfo.GetOwnMonsterInfo(i);
						if( Info.id == SelectedID ){
							ExpUpBaseMonsterInfo = Info;
							PlayerPrefs.SetInt( PrefsFusionExpUpBaseSelect, PrefsSelected );
							PlayerPrefs.SetInt( PrefsFusionFusionExpUpBaseID, Info.id );
							break;
						}
					}

					ChangeState( (int)eState.SelectExpUpFeed );
				}
			}
		}
	}

	// 元ネタ用モンスターリスト取得
	private MonsterInfo[] GetExpUpMonsterList(MonsterInfo BaseInfo = null)
	{
		// Builds candidates from the owned monsters in owned order. Without BaseInfo it serves as
		// the base list and drops monsters already at MaxLV. With BaseInfo it serves as the feed
		// list and drops only the base itself. Both drop any monster holding an active
		// max-level-up passive skill. The array is empty when nothing qualifies.
		int count = UserStatus.gameInfo.GetOwnMonsterNum();

		System.Collections.ArrayList list = new System.Collections.ArrayList();
		for( int i = 0 ; i < count ; i++ )
		{
			MonsterInfo Info = UserStatus.gameInfo.GetOwnMonsterInfo(i);
			if( BaseInfo != null && BaseInfo.id == Info.id ){	// 進化ベース用モンスター選択の場合は除外する
				continue;
			}

			if( BaseInfo == null && Info.level == Info.MaxLV ){	// 進化スキル用モンスターの場合はMAXレベルのモンスターは除外
				continue;
			}

			// 経験値UP素材に使用できないモンスターは除外
			bool ExpUpNGFlag = false;
			foreach (var value in Info.passive_adv)
			{
				PassiveAdvSkillData SkillData = PassiveAdvTbl.GetData( value.SkillID );
				// Unknown skill ids and entries with level 0 or below do not count.
				if( SkillData == null || value.Level <= 0 ){ continue; }

				if( SkillData.IsFusionMaxLvUpSkill() ){
					ExpUpNGFlag = true;
					break;
				}
			}
			if( ExpUpNGFlag ){ continue; }

			list.Add( Info );

		}

		return (MonsterInfo[])list.ToArray( typeof(MonsterInfo) );
	}

	private bool IsContainRareMonster(MonsterInfo[] infoList)
	{
		// Returns true at the first monster of rarity R or above, skipping unknown types; an empty
		// array gives false. The feed state uses it to decide whether the rare-monster
		// confirmation is shown first.
		foreach( var monster in infoList )
		{
			MonsterData mdata = MonsterTbl.Instance.GetData( monster.type );
			if( mdata == null ){ continue; }
			if( mdata.Rarity >= (int)CraftManager.eRarityType.R ){ return true; }
		}
		return false;
	}

	private void ExitSelectExpUpBase()
	{
		ExitCommon();

		// Guarded because the skip path in InitSelectExpUpBase leaves without creating a list or
		// window.
		if( SelectExpUpBaseMonster != null ){
			Destroy( SelectExpUpBaseMonster.gameObject );
		}

		if( SelectExpUpBaseMonsterWindow != null ){
			Destroy( SelectExpUpBaseMonsterWindow.gameObject );
		}
	}


	private void InitSelectExpUpFeed()
	{
		GameObject work;

		// The feed selector and its window are separate objects; the window provides the scroll
		// bar that the selector is created with.
		work = Instantiate( FeedSelectPrefab ) as GameObject;
		SelectExpUpFeedMonster = work.GetComponent<SelectFeedMonster>();

		work = Instantiate( MonsterSelectWindowPrefab ) as GameObject;
		SelectExpUpFeedMonsterWindow = work.GetComponent<FusionMonsterGousei>();
		SelectExpUpFeedMonsterWindow.Initialize( GUICamera, FusionMonsterGousei.eMode.ModeSelectFeed );
		SelectExpUpFeedMonsterWindow.SetButtonLabelMFSelect();

		// The feed candidates come from GetExpUpMonsterList with the base passed in, so the base
		// is never offered as its own feed.
		SelectExpUpFeedMonster.Create( ExpUpBaseMonsterInfo, GetExpUpMonsterList(ExpUpBaseMonsterInfo), Manager, GUICamera, SelectExpUpFeedMonsterWindow.GetScrollBar() );

		// The base card sits at a fixed offset and 0.75 scale; both calc methods later rewrite its
		// level text.
		work = Instantiate( MonsterSlotPrefab ) as GameObject;
		work.transform.Translate( -0.49f, 0.675f, -1.3f );
		work.transform.localScale = new Vector3( 0.75f, 0.75f, 0.75f );
		BaseMonsterInfoCard = work.AddComponent<MonsterInfoCard>();
		BaseMonsterInfoCard.PortraitPrefab = MonsterPortraitPrefab;
		BaseMonsterInfoCard.Initialize( ExpUpBaseMonsterInfo, MonsterInfoCard.eType.Nrml );

		// One preview up front, so the gold, labels and Ok button are right before the first
		// input.
		CalcFusionExpUp();

		StartFadeIn();
	}

	private void UpdateSelectExpUpFeed()
	{
		// No input while a Manager request is running.
		if( Manager.isExec ){
			return;
		}

		// The checks below form a priority order: the cost confirmation, then the rare-monster
		// window, then the error dialog, then normal input. Only one of them handles a given
		// frame.
		if( ShowConfirmMaxLevelUpFlag )
		{
			// 確認表示
			ConfirmMaxLevelUpWindowYesButton.Exec( Time.deltaTime );
			ConfirmMaxLevelUpWindowNoButton.Exec( Time.deltaTime );

			// Yes stops the storage BGM, plays the start sound and fades to the animation. The
			// dialog itself is destroyed in ExitSelectExpUpFeed.
			if( ConfirmMaxLevelUpWindowYesButton.HitCheck(true) ){
				m_SoundManagerStorage.Stop( (int)SoundManagerStorage.SE_ID.BGM_STORAGE_MAIN, 0 );
				GameGlobalObj.PlayCommonSE( eCommonSE.DevStart );
				FadeOutAndChangeState( (int)eState.ShowExpUpRT );
				return;
			}

			if( ConfirmMaxLevelUpWindowNoButton.HitCheck(true) ){
				CloseConfirmMaxLevelUpDialog();
				ShowConfirmMaxLevelUpFlag = false;
			}
		}
		else if( ShowConfirmRareMonsterFlag )
		{
			// 確認表示(モンスター)
			if( m_CraftAddCheckWindow.HitCheckBtnYes() )
			{
				// Confirming the rare monsters opens the cost confirmation with the previewed
				// gold. Either answer closes the rare window just below.
				ShowConfirmMaxLevelUpDialog( AllText.GetString(AllText.FusionDialog1), m_FusionGold );
				ShowConfirmMaxLevelUpFlag = true;
				ShowConfirmRareMonsterFlag = false;
			}
			else if( m_CraftAddCheckWindow.HitCheckBtnNo() )
			{
				ShowConfirmRareMonsterFlag = false;
			}

			if( ShowConfirmRareMonsterFlag == false ){
				CloseConfirmRareMonsterWindow();
			}
		}
		else if( DialogShowFlag )
		{
			// Only the first button is polled; the dialogs opened by this class set only that one.
			DialogButton1.Exec( Time.deltaTime );

			if( DialogButton1.HitCheck(true) ){
				CloseDialog();
			}
		}
		else
		{
			// Back and Cancel behave alike. In Select mode they leave for the top menu; in
			// AddCheck mode they return to Select mode with the current category, select labels
			// and category buttons enabled.
			if( TopMenu.IsBack() ){
				if( SelectExpUpFeedMonster.GetMode() == SelectFeedMonster.eMode.Select ){
					FadeOutAndChangeState( (int)eState.TopMenu );
				}else{
					SelectExpUpFeedMonster.ChangeMode( SelectFeedMonster.eMode.Select, SelectExpUpFeedMonsterWindow.GetCurrentCategory() );
					SelectExpUpFeedMonsterWindow.SetButtonLabelMFSelect();
					SelectExpUpFeedMonsterWindow.SetCategoryButtonEnable( true );
				}
				return;
			}

			FusionMonsterGousei.eCategory PrevCategory = SelectExpUpFeedMonsterWindow.GetCurrentCategory();
			FusionMonsterGousei.eButton Button = SelectExpUpFeedMonsterWindow.InputCheck();
			if( SelectExpUpFeedMonsterWindow.CheckCategoryButton(Button) )
			{
				// カテゴリー変更
				if( PrevCategory != SelectExpUpFeedMonsterWindow.GetCurrentCategory() )
				{
					SelectExpUpFeedMonster.ChangeCategory( SelectExpUpFeedMonsterWindow.GetCurrentCategory() );
				}
			}
			else if( Button == FusionMonsterGousei.eButton.Ok )
			{	// 決定ボタン
				// Ok in Select mode enters AddCheck: the category is forced to AllMonster,
				// category buttons are disabled and confirm labels are set. Ok in AddCheck opens
				// the rare window when any checked feed is rarity R or above, otherwise the cost
				// confirmation.
				if( SelectExpUpFeedMonster.GetMode() == SelectFeedMonster.eMode.Select )
				{
					SelectExpUpFeedMonsterWindow.SetCategory( FusionMonsterGousei.eCategory.AllMonster );
					SelectExpUpFeedMonsterWindow.SetButtonLabelMFConfirm();
					SelectExpUpFeedMonsterWindow.SetCategoryButtonEnable( false );
					SelectExpUpFeedMonster.ChangeCategory( FusionMonsterGousei.eCategory.AllMonster );
					SelectExpUpFeedMonster.ChangeMode( SelectFeedMonster.eMode.AddCheck, SelectExpUpFeedMonsterWindow.GetCurrentCategory() );
				}
				else
				{
					if( IsContainRareMonster(SelectExpUpFeedMonster.GetCheckMonsterList()) )
					{
						ShowConfirmRareMonsterWindow();
						ShowConfirmRareMonsterFlag = true;
					}
					else
					{
						ShowConfirmMaxLevelUpDialog( AllText.GetString(AllText.FusionDialog1), m_FusionGold );
						ShowConfirmMaxLevelUpFlag = true;
					}
				}
			}
			else if( Button == FusionMonsterGousei.eButton.Cancel )
			{	// キャンセルボタン
				if( SelectExpUpFeedMonster.GetMode() == SelectFeedMonster.eMode.Select ){
					FadeOutAndChangeState( (int)eState.TopMenu );
				}else{
					SelectExpUpFeedMonster.ChangeMode( SelectFeedMonster.eMode.Select, SelectExpUpFeedMonsterWindow.GetCurrentCategory() );
					SelectExpUpFeedMonsterWindow.SetButtonLabelMFSelect();
					SelectExpUpFeedMonsterWindow.SetCategoryButtonEnable( true );
				}
			}
			else if( Button == FusionMonsterGousei.eButton.Reset )
			{	// 選び直す
				// Reset stores PrefsReselect, so the base list is shown once more with Back
				// leading here again; it changes state without a fade.
				PlayerPrefs.SetInt( PrefsFusionExpUpBaseSelect, PrefsReselect );
				ChangeState( (int)eState.SelectExpUpBase );
			}
			else if( Button == FusionMonsterGousei.eButton.BackScreen )
			{	// モンスター長押し
			}
			else
			{
				if( SelectExpUpFeedMonster.InputCheck() )
				{
					// The checked count may not exceed MaxFusionNum. If it does, the last check is
					// undone and the error text is formatted with MaxFusionNum + 1 and
					// MaxFusionNum (for 10: 11 and 10), then the preview is refreshed.
					if( Manager.MonsterFusionParam.MaxFusionNum < SelectExpUpFeedMonster.GetCheckMonsterNum() )
					{	// 素材選択上限エラー
						SelectExpUpFeedMonster.ResetLastCheckMonster();

						string Message = string.Format( AllText.GetString(AllText.FusionDialogErr1), Manager.MonsterFusionParam.MaxFusionNum + 1, Manager.MonsterFusionParam.MaxFusionNum );
						ShowDialog( Message, AllText.GetString(AllText.DialogueInfo), null, null );
						CalcFusionExpUp();
					}
					else
					{
						// 変更前
						bool FusionLevelMax = m_FusionLevelMax;
						bool FusionExpMax = m_FusionExpMax;

						CalcFusionExpUp();

						// This check applies only when the after-count exceeds the before-count.
						// If the base was at max level with exp at the cap both before and after,
						// the new feed has no effect, so it is undone with FusionDialogErr2.
						if( SelectExpUpFeedMonster.GetLastCheckCount() < SelectExpUpFeedMonster.GetLastCheckCountAfter() )
						{
							if( FusionLevelMax && FusionExpMax && m_FusionLevelMax && m_FusionExpMax )
							{	// 効果が発生していないのに素材を追加しようとした場合
								SelectExpUpFeedMonster.ResetLastCheckMonster();
								ShowDialog( AllText.GetString(AllText.FusionDialogErr2), AllText.GetString(AllText.DialogueInfo), null, null );
								CalcFusionExpUp();
							}
						}
					}
				}
			}
		}

	}


	private void CalcFusionExpUp()
	{
		// 素材消費なしエラーをここで検出しない

		MonsterInfo     BaseInfo = ExpUpBaseMonsterInfo;
		// Recomputes the exp-up preview from the base and the checked feeds. It updates labels,
		// gold, level text and the Ok button, and stores results in m_Fusion* fields for the
		// confirmation dialog and the animation.
		MonsterInfo[]   FeedInfo = SelectExpUpFeedMonster.GetCheckMonsterList();

		// Labels and category buttons follow the selector's mode, so every recalculation also
		// restores them.
		if( SelectExpUpFeedMonster.GetMode() == SelectFeedMonster.eMode.Select ){
			SelectExpUpFeedMonsterWindow.SetButtonLabelMFSelect();
			SelectExpUpFeedMonsterWindow.SetCategoryButtonEnable( true );
		}else{
			SelectExpUpFeedMonsterWindow.SetButtonLabelMFConfirm();
			SelectExpUpFeedMonsterWindow.SetCategoryButtonEnable( false );
		}

		// Each feed yields exp and gold by rarity 0 to 4 from the fusion parameters; any other
		// rarity leaves both at 0.
		int Gold = 0;
		int Exp  = 0;
		MonsterData BaseMData = MonsterTbl.Instance.GetData( BaseInfo.type );
		for( int i = 0 ; i < FeedInfo.Length ; i++ )
		{
			MonsterData FeedMData = MonsterTbl.Instance.GetData( FeedInfo[i].type );

			double RarityExpUp  = 0.0;
			double RarityGoldUp = 0.0;
			switch( FeedMData.Rarity )
			{
				case 0: RarityGoldUp = Manager.MonsterFusionParam.ExpUpGoldRarityC ; RarityExpUp = Manager.MonsterFusionParam.ExpUpRarityC ; break;
				case 1: RarityGoldUp = Manager.MonsterFusionParam.ExpUpGoldRarityUC; RarityExpUp = Manager.MonsterFusionParam.ExpUpRarityUC; break;
				case 2: RarityGoldUp = Manager.MonsterFusionParam.ExpUpGoldRarityR ; RarityExpUp = Manager.MonsterFusionParam.ExpUpRarityR ; break;
				case 3: RarityGoldUp = Manager.MonsterFusionParam.ExpUpGoldRaritySR; RarityExpUp = Manager.MonsterFusionParam.ExpUpRaritySR; break;
				case 4: RarityGoldUp = Manager.MonsterFusionParam.ExpUpGoldRarityL ; RarityExpUp = Manager.MonsterFusionParam.ExpUpRarityL ; break;
			}

			double TypeBonus          = 1.0;
			double LevelBonus         = 1.0;
			// Sum of the fusion exp given by the feed's active passive skills for its rarity.
			int    OverKillExp        = 0;   // 元から渡すと倍になるとか手数料がとか有りえるのでローカル変数化して固定しとく
			foreach (var value in FeedInfo[i].passive_adv)
			{
				PassiveAdvSkillData SkillData = PassiveAdvTbl.GetData( value.SkillID );
				if( SkillData == null || value.Level <= 0 ){ continue; }

				OverKillExp += SkillData.GetFusionExp( FeedMData.Rarity );
			}

			// Without such skills, a matching BaseType applies the type bonus, and the level bonus
			// grows linearly with the feed's level. With them, the skill sum replaces the rarity
			// exp and both bonuses stay 1.
			if( OverKillExp == 0 )
			{
				// タイプボーナスが有るか無いかで処理を変える
				if( BaseMData.BaseType == FeedMData.BaseType ){
					TypeBonus = Manager.MonsterFusionParam.ExpUpTypeBonus;
				}

				// レベルボーナス
				LevelBonus = Manager.MonsterFusionParam.ExpUpLevelBonusBase + (Manager.MonsterFusionParam.ExpUpLevelBonusAdd * FeedInfo[i].level);
			}
			else
			{
				RarityExpUp = OverKillExp;
			}

			// Each feed is rounded up on its own. Example: rarity exp 100, level bonus 1.0 + 0.1 ×
			// 5 = 1.5, type bonus 1.2, rate 1.0 gives 180 exp; gold 50 at rate 1.0 adds 50.
			Exp  += (int)Mathf.Ceil( (float)(RarityExpUp * LevelBonus * TypeBonus * Manager.MonsterFusionParam.ExpUpRate) );
			Gold += (int)Mathf.Ceil( (float)(RarityGoldUp * Manager.MonsterFusionParam.ExpUpGoldRate) );
		}

		bool isLevelMax = false;

		int LevelUp = 0;
		// Example: level 10, MaxLV 12, disp_exp 900, disp_exp_next 1000 and 500 new exp give
		// NewExp 1400. The loop passes 1000 (LevelUp 1), then the level-11 threshold if it is at
		// most 1400 (LevelUp 2). Level 12 then reaches MaxLV, marks isLevelMax and takes the
		// level-11 threshold as NewExpNext.
		int NewExp  = BaseInfo.disp_exp + Exp;
		int NewExpNext   = BaseInfo.disp_exp_next;

		while( true )
		{
			// Checked before the exp comparison, so the gain never exceeds MaxLV minus the current
			// level.
			if( BaseInfo.MaxLV <= (BaseInfo.level + LevelUp) )
			{

				isLevelMax = true;

				NewExpNext = TansakuUtil.CalcNextLevelExp( BaseMData.ID, (BaseInfo.level + LevelUp) - 1 );
				break;
			}

			if( NewExp < NewExpNext )
			{
				break;
			}

			LevelUp++;

			NewExpNext = TansakuUtil.CalcNextLevelExp( BaseMData.ID, BaseInfo.level + LevelUp );
		}

		bool IsBonus = false;
		// A rate other than 1.0 in either direction is flagged, so the window can mark the exp as
		// changed by a bonus.
		if( Manager.MonsterFusionParam.ExpUpRate < 1.0 || 1.0 < Manager.MonsterFusionParam.ExpUpRate ){ IsBonus = true; }

		SelectExpUpFeedMonsterWindow.SetMonster( BaseInfo, LevelUp, Exp, true, IsBonus );
		// Level text colours: yellow at max level, cyan when gaining levels, white otherwise.
		Tk2dUtil.SetText( BaseMonsterInfoCard.gameObject, "Text_PC_Level01", "" + (BaseInfo.level + LevelUp) );
		if( isLevelMax ){
			Tk2dUtil.SetTextColor( CommonFunc.SearchChild( BaseMonsterInfoCard.gameObject, "Text_PC_Level01" ), new Color(1.0f, 1.0f, 0.0f) );
		}else
		if( 0 < LevelUp ){
			Tk2dUtil.SetTextColor( CommonFunc.SearchChild( BaseMonsterInfoCard.gameObject, "Text_PC_Level01" ), new Color(0.0f, 1.0f, 1.0f) );
		}else{
			Tk2dUtil.SetTextColor( CommonFunc.SearchChild( BaseMonsterInfoCard.gameObject, "Text_PC_Level01" ), new Color(1.0f, 1.0f, 1.0f) );
		}

		bool IsGoldBonus = false;
		if( Manager.MonsterFusionParam.ExpUpGoldRate < 1.0 || 1.0 < Manager.MonsterFusionParam.ExpUpGoldRate ){ IsGoldBonus = true; }

		SelectExpUpFeedMonsterWindow.SetGold( UserStatus.gameInfo.Gold, Gold, IsGoldBonus );


		// 条件を満たしていない場合は決定ボタンを押せなくしてエラー表示が出て分かりやすい処理
		if( FeedInfo.Length <= 0 )
		{
			// Ok is disabled with no feeds or with less gold than the cost, so the dialog can
			// never open in those cases.
			SelectExpUpFeedMonsterWindow.SetOkButtonEnable( false );
		}
		else
		if( UserStatus.gameInfo.Gold < Gold )
		{
			SelectExpUpFeedMonsterWindow.SetOkButtonEnable( false );
		}
		else
		{
			SelectExpUpFeedMonsterWindow.SetOkButtonEnable( true );
		}

		m_FusionGold     = Gold;
		m_FusionLevelUp  = LevelUp;
		m_FusionLevelMax = isLevelMax;
		m_FusionLBMax    = false;
		// True when the new exp reaches NewExpNext. Below MaxLV the loop never ends that way, so
		// in practice this flags exp at or past the cap at max level.
		m_FusionExpMax   = (NewExpNext <= NewExp);
		// Current bar fill in percent. Example: disp_exp_base 800, disp_exp 900, disp_exp_next
		// 1000 gives 50.
		m_FusionGage1    = 100f * (BaseInfo.disp_exp - BaseInfo.disp_exp_base) / (BaseInfo.disp_exp_next - BaseInfo.disp_exp_base);
		if( LevelUp <= 0 )
		{
			m_FusionGage2 = 100f * (NewExp - BaseInfo.disp_exp_base) / (NewExpNext - BaseInfo.disp_exp_base);
		}
		else
		{
			// After a gain, the final bar runs from the previous level's threshold to NewExpNext.
			// Example: if level 10 gains one level with NewExp 1150, the level-10 threshold is
			// 1000 and NewExpNext is 1300, so Gage2 = 100 × 150 / 300 = 50.
			int LvMaxExp = TansakuUtil.CalcNextLevelExp( BaseMData.ID, (BaseInfo.level + LevelUp) - 1 );
			m_FusionGage2 = 100f * (NewExp - LvMaxExp) / (NewExpNext - LvMaxExp);
		}
	}


	private void CalcFusionMaxLevelUp()
	{
		// Preview for the max level break. It only uses the checked feeds, the base's AddMaxLV and
		// the fusion parameters, and writes the same m_Fusion* fields as the exp-up preview.
		MonsterInfo BaseInfo = MaxLevelUpBaseMonsterInfo;
		MonsterInfo[]  FeedInfo = SelectMaxLevelUpFeedMonster.GetCheckMonsterList();

		if( SelectMaxLevelUpFeedMonster.GetMode() == SelectFeedMonster.eMode.Select ){
			SelectMaxLevelUpFeedMonsterWindow.SetButtonLabelLBSelect();
			SelectMaxLevelUpFeedMonsterWindow.SetCategoryButtonEnable( true );
		}else{
			SelectMaxLevelUpFeedMonsterWindow.SetButtonLabelLBConfirm();
			SelectMaxLevelUpFeedMonsterWindow.SetCategoryButtonEnable( false );
		}

		int Gold = 0;
		int Level  = 0;
		for( int i = 0 ; i < FeedInfo.Length ; i++ )
		{
			MonsterData FeedMData = MonsterTbl.Instance.GetData( FeedInfo[i].type );

			double RarityLevelUp = 0.0;
			double RarityGoldUp = 0.0;
			switch( FeedMData.Rarity )
			{
				case 0: RarityLevelUp = Manager.MonsterFusionParam.MaxLevelUpRarityC ; RarityGoldUp = Manager.MonsterFusionParam.MaxLevelUpGoldRarityC ; break;
				case 1: RarityLevelUp = Manager.MonsterFusionParam.MaxLevelUpRarityUC; RarityGoldUp = Manager.MonsterFusionParam.MaxLevelUpGoldRarityUC; break;
				case 2: RarityLevelUp = Manager.MonsterFusionParam.MaxLevelUpRarityR ; RarityGoldUp = Manager.MonsterFusionParam.MaxLevelUpGoldRarityR ; break;
				case 3: RarityLevelUp = Manager.MonsterFusionParam.MaxLevelUpRaritySR; RarityGoldUp = Manager.MonsterFusionParam.MaxLevelUpGoldRaritySR; break;
				case 4: RarityLevelUp = Manager.MonsterFusionParam.MaxLevelUpRarityL ; RarityGoldUp = Manager.MonsterFusionParam.MaxLevelUpGoldRarityL ; break;
			}

			// Example: a feed worth 1000 gold on a base with AddMaxLV 5 and MaxLevelUpGoldAdd 10
			// costs 1000 + 1000 × 5 / 10 = 1500 at rate 1.0; the cost grows with breaks already
			// done.
			Level += (int)Mathf.Ceil( (float)(RarityLevelUp * Manager.MonsterFusionParam.MaxLevelUpRate) );
			Gold  += (int)Mathf.Ceil( (float)((RarityGoldUp + (RarityGoldUp * BaseInfo.AddMaxLV / Manager.MonsterFusionParam.MaxLevelUpGoldAdd)) * Manager.MonsterFusionParam.MaxLevelUpGoldRate) );
		}

		bool isLevelMax = false;

		// isLevelMax only picks the level text colour here.
		if( BaseInfo.MaxLV <= BaseInfo.level )
		{
			isLevelMax      = true;
		}


		// No level or exp change is shown for a break, so both are 0 and the bonus flags are off.
		SelectMaxLevelUpFeedMonsterWindow.SetMonster( BaseInfo, 0, 0, false, false );
		Tk2dUtil.SetText( BaseMonsterInfoCard.gameObject, "Text_PC_Level01", "" + BaseInfo.level );
		if( isLevelMax ){
			Tk2dUtil.SetTextColor( CommonFunc.SearchChild( BaseMonsterInfoCard.gameObject, "Text_PC_Level01" ), new Color(1.0f, 1.0f, 0.0f) );
		}else{
			Tk2dUtil.SetTextColor( CommonFunc.SearchChild( BaseMonsterInfoCard.gameObject, "Text_PC_Level01" ), new Color(1.0f, 1.0f, 1.0f) );
		}

		bool IsGoldBonus = false;
		if( Manager.MonsterFusionParam.MaxLevelUpGoldRate < 1.0 || 1.0 < Manager.MonsterFusionParam.MaxLevelUpGoldRate ){ IsGoldBonus = true; }

		SelectMaxLevelUpFeedMonsterWindow.SetGold( UserStatus.gameInfo.Gold, Gold, IsGoldBonus );


		// 条件を満たしていない場合は決定ボタンを押せなくしてエラー表示が出て分かりやすい処理
		if( FeedInfo.Length <= 0 )
		{
			SelectMaxLevelUpFeedMonsterWindow.SetOkButtonEnable( false );
		}
		else
		if( UserStatus.gameInfo.Gold < Gold )
		{
			SelectMaxLevelUpFeedMonsterWindow.SetOkButtonEnable( false );
		}
		else
		{
			SelectMaxLevelUpFeedMonsterWindow.SetOkButtonEnable( true );
		}

		m_FusionGold     = Gold;
		m_FusionLevelUp  = 0;
		m_FusionLevelMax = isLevelMax;
		// Example: FusionMaxLV 80, MaxLV 75 and 5 levels from feeds give 80 <= 80, so the break is
		// capped. The feed state uses this to refuse a feed that adds nothing.
		m_FusionLBMax    = (BaseInfo.FusionMaxLV <= (BaseInfo.MaxLV + Level));
		m_FusionExpMax   = false;
		// Fixed gauges; the break animation does not draw bars.
		m_FusionGage1    = 0f;
		m_FusionGage2    = 100f;
	}

	private void ExitSelectExpUpFeed()
	{
		ExitCommon();

		// The confirmation dialog is closed and its flag cleared here, since fading to the
		// animation leaves it open.
		Destroy( SelectExpUpFeedMonster.gameObject );
		Destroy( SelectExpUpFeedMonsterWindow.gameObject );
		Destroy( BaseMonsterInfoCard.gameObject );

		CloseConfirmMaxLevelUpDialog();
		ShowConfirmMaxLevelUpFlag = false;
	}


	// 経験値UP演出

	private void InitShowExpUpRT()
	{
		// TopMenu無効化
		TopMenu.Disable();

		// The feed ids go to the server; the same list feeds the icon animation.
		MonsterInfo[]   FeedInfo = SelectExpUpFeedMonster.GetCheckMonsterList();
		int[]           FeedIDs = new int[FeedInfo.Length];
		for( int i = 0 ; i < FeedInfo.Length ; i++ ){
			FeedIDs[i] = FeedInfo[i].id;
		}

		// RT演出用変数初期化
		m_RTBar       = null;
		m_RTStep      = eRTStep.RTStepLoadMonster;
		m_RTFeedCount = 0;
		m_RTFeedList  = FeedInfo;
		m_RTBarCount  = 0;

		// Example: 2 levels gained gives 3 / 3 = 1 s per full bar; 14 levels give 3 / 15 = 0.2 s,
		// raised to the 0.3 s minimum. With no level gain a full bar takes 3 s.
		if( 0 < m_FusionLevelUp )
		{
			// エフェクトの再生速度も合わせて変更
			m_RTBarTime = RT_BAR_ADD_TIME / (m_FusionLevelUp + 1); // ・・・この1　演出の解りやすい処理入ってる
			if( m_RTBarTime < RT_BAR_ADD_TIME_MIN ){
				m_RTBarTime = RT_BAR_ADD_TIME_MIN;
			}
		}
		else
		{
			m_RTBarTime = RT_BAR_ADD_TIME;
		}

		// モンスター生成
		m_RTMonster     = InitMonster( MainCamera, ExpUpBaseMonsterInfo );
		m_RTMonsterInfo = ExpUpBaseMonsterInfo;

		// インジケータ
		CircleIndicator.SetEnable( true );

		// The server request runs alongside model loading, and RTStepWaitWebExec joins the two.
		StartCoroutine( StartFusionExpUp( ExpUpBaseMonsterInfo.id, FeedIDs ) );
	}


	private BuddyChara InitMonster( UnityEngine.Camera camera, MonsterInfo monster )
	{
		// The spawn position and the camera's position and rotation come from six-entry tables
		// indexed by MonsterData.BaseType. The given camera is moved, and BuddyCharaPrefab is
		// spawned as a child with a fixed rotation before Create is called with the monster's
		// type. Callers poll isCreate on the result.
		MonsterData mdata = MonsterTbl.Instance.GetData( monster.type );

		UnityEngine.Vector3[] MonsterPosition = {
			new UnityEngine.Vector3( RT_MONSTER_LOAD_WAIT, 4.5f, -4f        ),    // 人間型
			new UnityEngine.Vector3( RT_MONSTER_LOAD_WAIT, 0, -22.894783f),    // 動物型
			new UnityEngine.Vector3( RT_MONSTER_LOAD_WAIT, 0, -22.894783f),    // 魚型
			new UnityEngine.Vector3( RT_MONSTER_LOAD_WAIT, 4.5f, -4f        ),    // 虫型
			new UnityEngine.Vector3( RT_MONSTER_LOAD_WAIT, 0, -22.894783f),    // 植物
			new UnityEngine.Vector3( RT_MONSTER_LOAD_WAIT, 0, -22.894783f)   // 特殊
		};
		UnityEngine.Vector3[] MonsterCamPosition = {
			new UnityEngine.Vector3( 1.5f, 3.8f, -8.5f ),    // 人間型
			new UnityEngine.Vector3( 1.5f, 1.0f, -25.5f ),    // 動物型
			new UnityEngine.Vector3( 1.5f, 1.0f, -26f ),    // 魚型
			new UnityEngine.Vector3( 1.5f, 3.8f, -8.5f ),    // 虫型
			new UnityEngine.Vector3( 1.5f, 1.3f, -26.5f ),    // 植物
			new UnityEngine.Vector3( 1.5f, 2.0f, -27f )   // 特殊
		};
		UnityEngine.Vector3[] MonsterCamRotate = {
			new UnityEngine.Vector3( 345f, 0f, 0f ),    // 人間型
			new UnityEngine.Vector3( 2f,   0f, 0f ),    // 動物型
			new UnityEngine.Vector3( 2f,   0f, 0f ),    // 魚型
			new UnityEngine.Vector3( 345f, 0f, 0f ),    // 虫型
			new UnityEngine.Vector3( 0f,   0f, 0f ),    // 植物
			new UnityEngine.Vector3( 2f,   0f, 0f )   // 特殊
		};

		UnityEngine.Vector3 pos = MonsterPosition[mdata.BaseType];

		// 立ち状態で固定。そのため回転幅を代入
		UnityEngine.Vector3 rotate = new UnityEngine.Vector3( 270f, 150, 0f );

		camera.transform.position = MonsterCamPosition[mdata.BaseType];
		camera.transform.rotation = UnityEngine.Quaternion.Euler(MonsterCamRotate[mdata.BaseType]);

		BuddyChara   buddy;

		buddy = Instantiate( BuddyCharaPrefab, pos, UnityEngine.Quaternion.Euler(rotate) ) as BuddyChara;
		buddy.transform.parent = transform;

		buddy.Create( monster.type, -1, true, null, new int[1]{0} );

		return buddy;
	}


	private void UpdateShowExpUpRT()
	{
		// RT演出
		if( m_RTStep == eRTStep.RTStepLoadMonster )
		{
			// Once the model exists, the monster's five equipment slots are requested; the next
			// step waits for them.
			if( m_RTMonster.isCreate ){

				// 読み込んだキャラのポーズと装備を決める。このままは見た目がおかしかった
				// 経験値UP演出
				m_RTMonster.GetMonster().CreateEquip( m_RTMonsterInfo.equip.Head );		// 装備品
				m_RTMonster.GetMonster().CreateEquip( m_RTMonsterInfo.equip.Hand );		// 装備品
				m_RTMonster.GetMonster().CreateEquip( m_RTMonsterInfo.equip.Leg );		// 装備品
				m_RTMonster.GetMonster().CreateEquip( m_RTMonsterInfo.equip.Shoulder );	// 装備品
				m_RTMonster.GetMonster().CreateEquip( m_RTMonsterInfo.equip.Body );		// 装備品

				m_RTStep = eRTStep.RTStepLoadEquip;
			}
		}
		else if( m_RTStep == eRTStep.RTStepLoadEquip )
		{
			// When equipment loading ends, the idle animation plays, the model is scaled by
			// RT_ANIME_MONSTER_SCALE and the screen fades in, followed by a fixed wait.
			if( ! m_RTMonster.GetMonster().isEquipLoadExec ){
				m_RTMonster.PlayAnim( (int)eBuddyCharaAnim.Wait, true );
				m_RTMonster.transform.localScale = m_RTMonster.transform.localScale * RT_ANIME_MONSTER_SCALE;
				StartFadeIn();
				m_RTStep = eRTStep.RTStepLoadMonsterWait;
				m_RTTimer = 0f;
			}
		}
		else if( m_RTStep == eRTStep.RTStepLoadMonsterWait )
		{
			m_RTTimer += Time.deltaTime;
			if( RT_MONSTER_LOAD_WAIT < m_RTTimer ){
				m_RTStep = eRTStep.RTStepWaitWebExec;
			}
		}
		else if( m_RTStep == eRTStep.RTStepWaitWebExec )
		{
			// Both flags are checked because the max level break animation runs this same step.
			if( !ExecFusionExpUp && !ExecFusionMaxLevelUp ){	// フラグでモンスター進化結果を待ってる
				m_RTStep = eRTStep.RTStepAnimeInit;
				CircleIndicator.SetEnable( false );

				// m_State decides which result to read, since UpdateShowMaxLevelUpRT delegates
				// here.
				if( m_State == (int)eState.ShowExpUpRT ){
					if( ! Manager.FusionExpUpResult.Success ){
						m_RTStep = eRTStep.RTStepError;
					}
				}else{
					if( ! Manager.FusionMaxLevelUpResult.Success ){
						m_RTStep = eRTStep.RTStepError;
					}
				}

				// On success, the icon animation is spawned stopped. Each of its children icon00
				// to icon09 gets an RTIconPrefab, hidden until filled.
				if( m_RTStep != eRTStep.RTStepError )
				{
					GameObject    RTEvolutuinIconObject;

					RTEvolutuinIconObject = Instantiate( RTIconAnimePrefab ) as GameObject;
					m_ExpUpIconAnime = RTEvolutuinIconObject.GetComponent<Animation>();
					m_ExpUpIconAnime.Stop();

					m_RTThumnailList = new UnityEngine.GameObject[RT_ANIME_ICON_NUM];
					for( int i = 0 ; i < RT_ANIME_ICON_NUM ; i++ )
					{
						string        child_name = string.Format("icon{0:D2}", i );
						GameObject    parent = CommonFunc.SearchChild( m_ExpUpIconAnime.gameObject, child_name );

						m_RTThumnailList[i] = Instantiate( RTIconPrefab ) as GameObject;
						m_RTThumnailList[i].transform.parent = parent.transform;
						m_RTThumnailList[i].transform.localPosition = Vector3.zero;

						CommonFunc.SetActive( m_RTThumnailList[i], false );
					}
				}
			}
		}
		else if( m_RTStep == eRTStep.RTStepAnimeInit )
		{
			// A new batch starts only after the previous batch's icon animation has finished.
			if( ! m_ExpUpIconAnime.isPlaying )
			{
				// Example: 23 feeds take three batches; m_RTFeedCount goes 0, 10, 20, 30, and the
				// third batch fills slots 0 to 2 and leaves the rest empty.
				if( m_RTFeedCount < m_RTFeedList.Length ){
					// 10枚セット
					for( int i = 0 ; i < RT_ANIME_ICON_NUM ; i++ ){
						GameObject    BGObject     = CommonFunc.SearchChild( m_RTThumnailList[i], "BG" );
						GameObject    ChildObject  = CommonFunc.SearchChild( m_RTThumnailList[i], "MonsterThumnail" );
						// The previous batch's thumbnail is removed before the slot is reused.
						if( ChildObject != null ){ Destroy( ChildObject ); }

						if( m_RTFeedCount < m_RTFeedList.Length ){
							MonsterThumnailManager.RequestInvisible( BGObject, m_RTFeedList[m_RTFeedCount].type, null );
						}

						CommonFunc.SetActive( m_RTThumnailList[i], false );
						m_RTFeedCount++;
					}
					m_RTStep = eRTStep.RTStepAnimeIconWait;
				}
				else
				{
					// Created on first use, then played with the end clip once all batches are
					// shown.
					if( m_ExpUpAnime == null ){
						GameObject    RTExpUpAnimeObject = Instantiate( RTAnimePrefab ) as GameObject;
						m_ExpUpAnime = RTExpUpAnimeObject.GetComponent<Animation>();
					}
					m_ExpUpAnime.Play( "Gousei_MajuEffEnd" );

					m_RTStep = eRTStep.RTStepAnimeLastWait;
					m_RTTimer = 0f;
				}
			}
		}
		else if( m_RTStep == eRTStep.RTStepAnimeIconWait )
		{
			// Waits until every thumbnail requested for this batch is ready. The shoot sound
			// depends on the flow, and its bank and id are kept for later stopping.
			if( MonsterThumnailManager.isAllComplete ){
				m_SoundManagerSummonLastPlayBankNo = (int)SoundManagerSummon.SE_ID.SE_SUMMON_SHOOT;
				if( m_State == (int)eState.ShowExpUpRT ){
					m_SoundManagerSummonLastPlaySoundID = (int)SoundManagerSummon.SE_ID.SE_EGG_SHOOT;
				}else{
					m_SoundManagerSummonLastPlaySoundID = (int)SoundManagerSummon.SE_ID.SE_MAXLV_SHOOT;
				}
				m_SoundManagerSummon.PlayBGM( m_SoundManagerSummonLastPlayBankNo, m_SoundManagerSummonLastPlaySoundID, false, false, 0, 1.0f );
				m_RTStep = eRTStep.RTStepAnimeSoundWait;
				m_RTTimer = 0f;
			}
		}
		else if( m_RTStep == eRTStep.RTStepAnimeSoundWait )
		{
			// After the sound wait, only slots that received a thumbnail are shown. Both
			// animations then play and the machine returns to RTStepAnimeInit for the next batch.
			m_RTTimer += Time.deltaTime;
			if( RT_SOUND_WAIT_TIME <= m_RTTimer ){
				for( int i = 0 ; i < RT_ANIME_ICON_NUM ; i++ ){
					// モンスターアイコン生成完了した物から画面に表示
					GameObject    ChildObject  = CommonFunc.SearchChild( m_RTThumnailList[i], "MonsterThumnail" );
					if( ChildObject != null ){
						CommonFunc.SetActive( m_RTThumnailList[i], true );
					}
				}

				if( m_ExpUpAnime == null ){
					GameObject    RTExpUpAnimeObject = Instantiate( RTAnimePrefab ) as GameObject;
					m_ExpUpAnime = RTExpUpAnimeObject.GetComponent<Animation>();
				}
				m_ExpUpAnime.Play();

				m_ExpUpIconAnime.Play();

				m_RTStep = eRTStep.RTStepAnimeInit;
			}
		}
		else if( m_RTStep == eRTStep.RTStepAnimeLastWait )
		{
			// The extra wait starts only once the icon animation has stopped.
			if( ! m_ExpUpIconAnime.isPlaying ){
				m_RTTimer += Time.deltaTime;
				if( RT_ICON_ANIME_WAIT_TIME < m_RTTimer ){
					m_RTStep = eRTStep.RTStepBarAnimeInit;
				}
			}
		}
		else if( m_RTStep == eRTStep.RTStepBarAnimeInit )
		{
			// Each bar is a fresh instance; the previous one is removed first.
			if( m_RTBar != null )
			{
				Destroy( m_RTBar.gameObject );
				m_RTBar = null;
			}

			// One bar per gained level. Example: Gage1 40 with 1 s bars gives a 0.6 s fill from 40
			// to 100; later bars start from 0 and take the full m_RTBarTime.
			if( m_RTBarCount < m_FusionLevelUp )
			{
				float TimerSetTime = m_RTBarTime * (100 - m_FusionGage1) / 100;
				if( TimerSetTime < RT_BAR_ADD_TIME_MIN ){
					TimerSetTime = RT_BAR_ADD_TIME_MIN;	// この値以下になると表示がうまく出来ない
				}

				GameObject    RTBarObject;
				RTBarObject = Instantiate( RTBarPrefab ) as GameObject;
				m_RTBar = RTBarObject.GetComponent<CraftRTBar>();

				m_RTBar.Create( m_FusionGage1, 100f );
				m_RTBar.Add( 100f - m_FusionGage1, TimerSetTime );

				m_RTTimer      = 0f;
				m_RTTimerSet = TimerSetTime;

				m_RTStep = eRTStep.RTStepBarAnimeWait;

				// Later full bars start from an empty gauge.
				m_FusionGage1 = 0f;
			}
			else
			{
				// The last bar runs from Gage1 (0 after any level gain) to Gage2 and takes at
				// least 1 s.
				float TimerSetTime = m_RTBarTime;
				if( TimerSetTime < RT_BAR_LAST_ADD_TIME_MIN ){
					TimerSetTime = RT_BAR_LAST_ADD_TIME_MIN;
				}

				GameObject    RTBarObject;
				RTBarObject = Instantiate( RTBarPrefab ) as GameObject;
				m_RTBar = RTBarObject.GetComponent<CraftRTBar>();

				m_RTBar.Create( m_FusionGage1, 100f );
				m_RTBar.Add( m_FusionGage2 - m_FusionGage1, TimerSetTime );

				m_RTTimer      = 0f;
				m_RTTimerSet = TimerSetTime;

				m_RTStep = eRTStep.RTStepBarAnimeWaitLast;
			}
		}
		else if( m_RTStep == eRTStep.RTStepBarAnimeWait )
		{
			m_RTTimer += Time.deltaTime;
			if( m_RTTimerSet <= m_RTTimer ){
				// Counts finished full bars against m_FusionLevelUp.
				m_RTBarCount++;
				m_RTStep = eRTStep.RTStepBarAnimeInit;
			}
		}
		else if( m_RTStep == eRTStep.RTStepBarAnimeWaitLast )
		{
			m_RTTimer += Time.deltaTime;
			// The result state begins RT_BAR_WAIT_TIME after the last bar ends.
			if( m_RTTimerSet + RT_BAR_WAIT_TIME <= m_RTTimer ){
				FadeOutAndChangeState( (int)eState.ShowExpUpResult );
			}
		}
		else if( m_RTStep == eRTStep.RTStepError )
		{
			// On a failed request the animation is skipped, and the result window shows the
			// failure text.
			FadeOutAndChangeState( (int)eState.ShowExpUpResult );
		}

	}

	private void ExitShowExpUpRT()
	{
		// Thumbnails are children of the icon animation object and go with it. Destroyed Unity
		// objects compare equal to null, so m_ExpUpAnime is created again on the next run.
		if( m_RTMonster != null ){
			Destroy( m_RTMonster.gameObject );
		}

		if( m_ExpUpAnime != null ){
			Destroy( m_ExpUpAnime.gameObject );
		}

		if( m_ExpUpIconAnime != null ){
			Destroy( m_ExpUpIconAnime.gameObject );
		}

		if( m_RTBar != null ){
			Destroy( m_RTBar.gameObject );
		}
	}


	private void InitShowExpUpResult()
	{
		FusionExpUpResult  Result;
		// Read after the server coroutine has finished, as the animation only reaches this state
		// after RTStepWaitWebExec.
		Result = Manager.FusionExpUpResult;


		// TopMenu有効化
		TopMenu.Enable();

		// リザルトウィンドウ
		ShowExpUpResultWindow = Instantiate( ResultWindowPrefab ) as GameObject;
		ShowExpUpResultWindow.transform.parent = this.transform;

		string MonsterName = ExpUpBaseMonsterInfo.GetMonsterName();
		string Text1 = string.Format( AllText.GetString(AllText.FusionMFResult1), MonsterName );
		// On failure the failure text is shown and LevelUp is set to Level, so the before and
		// after levels match.
		if( Result.Success == false ){
			Text1 = AllText.GetString(AllText.FusionMFResult2);
			Result.LevelUp = Result.Level;
		}

		Tk2dUtil.SetText( ShowExpUpResultWindow, "Text_01", Text1 );

		string Text2 = MonsterName;
		Tk2dUtil.SetText( ShowExpUpResultWindow, "Text_03", Text2 );

		// Text_04 and Text_06 show the level before and after.
		string Text3 = "LV." + Result.Level;
		Tk2dUtil.SetText( ShowExpUpResultWindow, "Text_04", Text3 );

		string Text4 = "LV." + Result.LevelUp;
		Tk2dUtil.SetText( ShowExpUpResultWindow, "Text_06", Text4 );

		GameObject buttonObject = CommonFunc.SearchChild( ShowExpUpResultWindow, "Btn_01" );
		GameObject pushObject   = CommonFunc.SearchChild( buttonObject, "Btn_Push" );

		ShowExpUpResultYesButton = new CommonUIButton();
		ShowExpUpResultYesButton.Create( GUICamera, pushObject, null, buttonObject );
		Tk2dUtil.SetText( buttonObject, "Text_Btn", AllText.GetString(AllText.CommonYes) );

		buttonObject = CommonFunc.SearchChild( ShowExpUpResultWindow, "Btn_02" );
		pushObject   = CommonFunc.SearchChild( buttonObject, "Btn_Push" );

		ShowExpUpResultNoButton = new CommonUIButton();
		ShowExpUpResultNoButton.Create( GUICamera, pushObject, null, buttonObject );
		Tk2dUtil.SetText( buttonObject, "Text_Btn", AllText.GetString(AllText.CommonNo) );

		Tk2dUtil.SetText( ShowExpUpResultWindow, "Text_02", AllText.GetString(AllText.FusionMFResult3) );

		Tk2dUtil.SetText( CommonFunc.SearchChild( ShowExpUpResultWindow, "WindowMidashi" ), "Text_Midashi", AllText.GetString(AllText.FusionMFResult4) );


		// SE再生
		MonsterData mdata = MonsterTbl.Instance.GetData( ExpUpBaseMonsterInfo.type );
		// The result sound follows the base's rarity: C and UC normal, R rare, SR and L ultra
		// rare.
		switch( mdata.Rarity )
		{
			case (int)CraftManager.eRarityType.UC :
			case (int)CraftManager.eRarityType.C :
				m_SoundManagerSummonLastPlaySoundID = (int)SoundManagerSummon.SE_ID.SE_GET_NORMAL;
				break;
	
			case (int)CraftManager.eRarityType.R :
				m_SoundManagerSummonLastPlaySoundID = (int)SoundManagerSummon.SE_ID.SE_GET_RARE;
				break;
	
			case (int)CraftManager.eRarityType.SR :
			case (int)CraftManager.eRarityType.L :
				m_SoundManagerSummonLastPlaySoundID = (int)SoundManagerSummon.SE_ID.SE_GET_ULTRARARE;
				break;
		}
		// Bank and id are kept so UpdateShowExpUpResult can stop this sound.
		m_SoundManagerSummonLastPlayBankNo = (int)SoundManagerSummon.SE_ID.SE_SUMMON_SHOOT;
		m_SoundManagerSummon.PlayBGM( m_SoundManagerSummonLastPlayBankNo, m_SoundManagerSummonLastPlaySoundID, false, false, 0, 1.0f );


		StartFadeIn();
	}

	private void UpdateShowExpUpResult()
	{
		// The finally block runs on each return below. Whenever a transition was requested, it
		// stops the result sound and restarts the storage BGM.
		bool	reqChangeState = false;

		try {
			ShowExpUpResultYesButton.Exec( Time.deltaTime );
			if( ShowExpUpResultYesButton.HitCheck(true) ){
				reqChangeState = true;
				// Yes restarts the exp-up flow without a fade. The prefs still hold PrefsSelected
				// for this base, so while it remains a candidate, InitSelectExpUpBase jumps
				// straight to feed selection with it.
				ChangeState( (int)eState.SelectExpUpBase );
				return;
			}

			ShowExpUpResultNoButton.Exec( Time.deltaTime );
			if( ShowExpUpResultNoButton.HitCheck(true) ){
				reqChangeState = true;
				FadeOutAndChangeState( (int)eState.TopMenu );
				return;
			}

			if( TopMenu.IsBack() ){
				reqChangeState = true;
				FadeOutAndChangeState( (int)eState.TopMenu );
				return;
			}

		} finally {
			if( reqChangeState )
			{
				m_SoundManagerSummon.Stop( m_SoundManagerSummonLastPlayBankNo, m_SoundManagerSummonLastPlaySoundID );
				m_SoundManagerStorage.PlayBGM( (int)SoundManagerStorage.SE_ID.BGM_STORAGE_MAIN, 0 );
			}
		}
	}

	private void ExitShowExpUpResult()
	{
		ExitCommon();
		Destroy( ShowExpUpResultWindow );
	}

	private bool IsFeedOkMonster( MonsterInfo Info )
	{                                              
		if( Info.is_lock       != 0 ){ return false; }
		if( Info.home_flag     != 0 ){ return false; }
		if( Info.friend_supporter != 0 ){ return false; }
		if( Info.ev_battle_party  != 0 ){ return false; }

		return true;
	}


	// LVMAX突破

	private void InitSelectMaxLevelUpBase()
	{
		// The break flow mirrors the exp-up base selection, with its own candidate rules and prefs
		// keys.
		TopMenu.SetTitle( AllText.GetString(AllText.FusionTopMenu2) );

		// 各種初期化
		MaxLevelUpBaseMonsterInfo = null;
		MaxLevelUpBaseMonsterSkip = false;
		MaxLevelUpBaseMonsterReselect = false;
		SelectWait = 0;

		int count = UserStatus.gameInfo.GetOwnMonsterNum();

		MonsterInfo[]  AllInfo = new MonsterInfo[count];
		MonsterData[]  AllMData = new MonsterData[count];
		bool AnyOneMaxLevelUp = false;
		bool[] IsMaxLevelUpMonster = new bool[count];
		// First pass: looks up each owned monster's data and records whether it holds an active
		// max-level-up skill.
		for( int i = 0 ; i < count ; i++ )
		{
			AllInfo[i]  = UserStatus.gameInfo.GetOwnMonsterInfo(i);
			AllMData[i] = MonsterTbl.Instance.GetData( AllInfo[i].type );
			IsMaxLevelUpMonster[i] = false;
			foreach (var value in AllInfo[i].passive_adv)
			{
				PassiveAdvSkillData SkillData = PassiveAdvTbl.GetData( value.SkillID );
				if( SkillData == null || value.Level <= 0 ){ continue; }
	
				if( SkillData.IsFusionMaxLvUpSkill() ){
					AnyOneMaxLevelUp = true;
					IsMaxLevelUpMonster[i] = true;
					break;
				}
			}
		}

		System.Collections.ArrayList list = new System.Collections.ArrayList();
		for( int i = 0 ; i < count ; i++ )
		{
			// Monsters are skipped when their breaks already reached MaxLevelUpCap, when MaxLV has
			// reached FusionMaxLV, or when they hold the skill themselves.
			if( Manager.MonsterFusionParam.MaxLevelUpCap <= AllInfo[i].AddMaxLV )
			{	// LV突破素材上限値に達している場合はベースモンスター候補から除外
				continue;
			}

			if( AllInfo[i].FusionMaxLV <= AllInfo[i].MaxLV )
			{	// 合成による限界LVを上回っている場合は除外
				continue;
			}

			if( IsMaxLevelUpMonster[i] )
			{	// マックス突破スキルを持っていたら除外 リストに追加しない
				continue;
			}

			// If any owned monster has the skill, every remaining monster qualifies. Otherwise a
			// monster qualifies only when another owned monster shares its BaseType and ModelNo.
			if( AnyOneMaxLevelUp )
			{
				list.Add( AllInfo[i] );              
			}
			else
			{	// 進化素材候補がいる場合は表示、居ない場合は除外
				for( int j = 0 ; j < count ; j++ )
				{
					if( i == j ){ continue; }

					if( AllMData[i].BaseType == AllMData[j].BaseType &&
						AllMData[i].ModelNo == AllMData[j].ModelNo )
					{
						list.Add( AllInfo[i] );
						break;
					}
				}
			}
		}

		// The unfiltered candidates are kept separately, so category changes can filter from them.
		m_MaxLevelUpMonsterList     = (MonsterInfo[])list.ToArray( typeof(MonsterInfo) );
		m_MaxLevelUpBaseMonsterList = m_MaxLevelUpMonsterList;


		int               Prefs;
		int               PrefsMonsterID;

		Prefs = PlayerPrefs.GetInt( PrefsFusionMaxLevelUpBaseSelect );
		// The saved id is looked up only among the break candidates, so a monster that no longer
		// qualifies falls back to the normal list.
		PrefsMonsterID = PlayerPrefs.GetInt( PrefsFusionMaxLevelUpBaseID );
		if( Prefs != PrefsSelectNone ){
			// プレファレンス情報からモンスター指定
			for( int i = 0 ; i < m_MaxLevelUpBaseMonsterList.Length ; i++ ){
				if( m_MaxLevelUpBaseMonsterList[i].id == PrefsMonsterID ){
					MaxLevelUpBaseMonsterInfo = m_MaxLevelUpBaseMonsterList[i];

					if( Prefs == PrefsSelected ){
						MaxLevelUpBaseMonsterSkip = true;
						ChangeState( (int)eState.SelectMaxLevelUpFeed );
						return;
					}else
					if( Prefs == PrefsReselect ){
						MaxLevelUpBaseMonsterReselect = true;
						PlayerPrefs.SetInt( PrefsFusionMaxLevelUpBaseSelect, PrefsSelected );
					}
					break;
				}
			}
		}


		m_MaxLevelUpBaseMonsterList = FusionSorter.SortByMonsterLevel( m_MaxLevelUpBaseMonsterList );
		// モンスター選択開始
		SelectMaxLevelUpBaseMonster = CreateMonsterSelect( m_MaxLevelUpBaseMonsterList );

		// ウィンドウ生成
		GameObject    work = Instantiate( MonsterSelectWindowPrefab ) as GameObject;
		SelectMaxLevelUpBaseMonsterWindow = work.GetComponent<FusionMonsterGousei>();
		SelectMaxLevelUpBaseMonsterWindow.Initialize( GUICamera, FusionMonsterGousei.eMode.ModeSelectBase );

		// With no candidates, an error message replaces the instruction text.
		if( m_MaxLevelUpBaseMonsterList.Length < 1 ){
			SelectMaxLevelUpBaseMonsterWindow.SetMessage( AllText.GetString(AllText.FusionMadoushiErr1) );
		}else{
			SelectMaxLevelUpBaseMonsterWindow.SetMessage( AllText.GetString(AllText.FusionMadoushiLB1) );
		}

		CommonFunc.SetActive( CommonFunc.SearchChild( SelectMaxLevelUpBaseMonster.gameObject, "scroll_barB" ), false );

		StartFadeIn();
	}

	private void UpdateSelectMaxLevelUpBase()
	{
		if( MaxLevelUpBaseMonsterSkip ){
			return;
		}

		if( TopMenu.IsBack() )
		{
			// Back during a reselect visit returns to feed selection with the old base.
			if( MaxLevelUpBaseMonsterReselect ){
				ChangeState( (int)eState.SelectMaxLevelUpFeed );
			}else{
				FadeOutAndChangeState( (int)eState.TopMenu );
			}
			return;
		}

		FusionMonsterGousei.eCategory PrevCategory = SelectMaxLevelUpBaseMonsterWindow.GetCurrentCategory();
		FusionMonsterGousei.eButton Button = SelectMaxLevelUpBaseMonsterWindow.InputCheck();
		if( SelectMaxLevelUpBaseMonsterWindow.CheckCategoryButton(Button) )
		{
			// カテゴリー変更
			if( PrevCategory != SelectMaxLevelUpBaseMonsterWindow.GetCurrentCategory() )
			{
				Destroy( SelectMaxLevelUpBaseMonster.gameObject );

				// Filtered from the full candidate array, so switching categories never loses
				// monsters.
				m_MaxLevelUpBaseMonsterList = FusionSorter.CheckCategory( m_MaxLevelUpMonsterList, SelectMaxLevelUpBaseMonsterWindow.GetCurrentCategory() );
				m_MaxLevelUpBaseMonsterList = FusionSorter.SortByMonsterLevel( m_MaxLevelUpBaseMonsterList );
				SelectMaxLevelUpBaseMonster = CreateMonsterSelect( m_MaxLevelUpBaseMonsterList );
			}
		}
		else if( Button == FusionMonsterGousei.eButton.BackScreen )
		{
			SelectWait = 1;
			SelectMaxLevelUpBaseMonster.isPause = true;
		}
		else
		{
			if( 0 < SelectWait )
			{
				SelectWait--;
			}
			else
			{
				SelectMaxLevelUpBaseMonster.isPause = false;

				int SelectedID = SelectMaxLevelUpBaseMonster.CheckTap();
				if( 0 <= SelectedID )
				{
					// The tap is looked up in the list currently shown.
					for( int i = 0 ; i < m_MaxLevelUpBaseMonsterList.Length ; i++ )
					{
						if( m_MaxLevelUpBaseMonsterList[i].id == SelectedID ){
							MaxLevelUpBaseMonsterInfo = m_MaxLevelUpBaseMonsterList[i];
							PlayerPrefs.SetInt( PrefsFusionMaxLevelUpBaseSelect, PrefsSelected );
							PlayerPrefs.SetInt( PrefsFusionMaxLevelUpBaseID, MaxLevelUpBaseMonsterInfo.id );
							break;
						}
					}

					ChangeState( (int)eState.SelectMaxLevelUpFeed );
				}
			}
		}
	}

	private void ExitSelectMaxLevelUpBase()
	{
		ExitCommon();

		if( SelectMaxLevelUpBaseMonster != null ){
			Destroy( SelectMaxLevelUpBaseMonster.gameObject );
		}

		if( SelectMaxLevelUpBaseMonsterWindow != null ){
			Destroy( SelectMaxLevelUpBaseMonsterWindow.gameObject );
		}
	}


	private void InitSelectMaxLevelUpFeed()
	{
		System.Collections.ArrayList list = new System.Collections.ArrayList();

		// Feeds are other owned monsters with the same BaseType and ModelNo as the base, or any
		// monster holding an active max-level-up skill.
		MonsterData BaseMData = MonsterTbl.Instance.GetData( MaxLevelUpBaseMonsterInfo.type );

		int count = UserStatus.gameInfo.GetOwnMonsterNum();
		for( int i = 0 ; i < count ; i++ )
		{
			MonsterInfo Info = UserStatus.gameInfo.GetOwnMonsterInfo(i);

			if( MaxLevelUpBaseMonsterInfo.id == Info.id ){
				continue;
			}

			MonsterData TargetMData = MonsterTbl.Instance.GetData( Info.type );
			if( BaseMData.BaseType == TargetMData.BaseType &&
				BaseMData.ModelNo == TargetMData.ModelNo )
			{
				list.Add( Info );
			}
			else
			{	// 進化スキルを持っている特殊進化モンスターの場合も候補に入れる
				foreach (var value in Info.passive_adv)
				{
					PassiveAdvSkillData SkillData = PassiveAdvTbl.GetData( value.SkillID );
					if( SkillData == null || value.Level <= 0 ){ continue; }

					if( SkillData.IsFusionMaxLvUpSkill() ){
						list.Add( Info );
						break;
					}
				}
			}
		}

		m_MaxLevelUpFeedMonsterList = (MonsterInfo[])list.ToArray( typeof(MonsterInfo) );

		switch( BaseMData.Rarity )
		{
			case 0: m_FusionGold = Manager.MonsterFusionParam.MaxLevelUpGoldRarityC ; m_FusionLevelUp = Manager.MonsterFusionParam.MaxLevelUpRarityC ; break;
			case 1: m_FusionGold = Manager.MonsterFusionParam.MaxLevelUpGoldRarityUC; m_FusionLevelUp = Manager.MonsterFusionParam.MaxLevelUpRarityUC; break;
			case 2: m_FusionGold = Manager.MonsterFusionParam.MaxLevelUpGoldRarityR ; m_FusionLevelUp = Manager.MonsterFusionParam.MaxLevelUpRarityR ; break;
			case 3: m_FusionGold = Manager.MonsterFusionParam.MaxLevelUpGoldRaritySR; m_FusionLevelUp = Manager.MonsterFusionParam.MaxLevelUpRaritySR; break;
			case 4: m_FusionGold = Manager.MonsterFusionParam.MaxLevelUpGoldRarityL ; m_FusionLevelUp = Manager.MonsterFusionParam.MaxLevelUpRarityL ; break;
		}

		GameObject work;

		work = Instantiate( FeedSelectPrefab ) as GameObject;
		SelectMaxLevelUpFeedMonster = work.GetComponent<SelectFeedMonster>();

		work = Instantiate( MonsterSelectWindowPrefab ) as GameObject;
		SelectMaxLevelUpFeedMonsterWindow = work.GetComponent<FusionMonsterGousei>();
		SelectMaxLevelUpFeedMonsterWindow.Initialize( GUICamera, FusionMonsterGousei.eMode.ModeSelectFeed );
		SelectMaxLevelUpFeedMonsterWindow.SetButtonLabelLBSelect();

		// The selector gets the prepared feed list directly, unlike the exp-up flow.
		SelectMaxLevelUpFeedMonster.Create( MaxLevelUpBaseMonsterInfo, m_MaxLevelUpFeedMonsterList, Manager, GUICamera, SelectMaxLevelUpFeedMonsterWindow.GetScrollBar() );

		work = Instantiate( MonsterSlotPrefab ) as GameObject;
		work.transform.Translate( -0.49f, 0.675f, -1.3f );
		work.transform.localScale = new Vector3( 0.75f, 0.75f, 0.75f );
		BaseMonsterInfoCard = work.AddComponent<MonsterInfoCard>();
		BaseMonsterInfoCard.PortraitPrefab = MonsterPortraitPrefab;
		BaseMonsterInfoCard.Initialize( MaxLevelUpBaseMonsterInfo, MonsterInfoCard.eType.Nrml );

		// One preview up front, so cost and Ok state are right before the first input.
		CalcFusionMaxLevelUp();

		StartFadeIn();
	}

	private void UpdateSelectMaxLevelUpFeed()
	{
		// Same priority order as the exp-up feed state, without the rare-monster check.
		if( Manager.isExec ){
			return;
		}

		if( ShowConfirmMaxLevelUpFlag )
		{
			// 確認表示
			ConfirmMaxLevelUpWindowYesButton.Exec( Time.deltaTime );
			ConfirmMaxLevelUpWindowNoButton.Exec( Time.deltaTime );

			if( ConfirmMaxLevelUpWindowYesButton.HitCheck(true) ){
				m_SoundManagerStorage.Stop( (int)SoundManagerStorage.SE_ID.BGM_STORAGE_MAIN, 0 );
				GameGlobalObj.PlayCommonSE( eCommonSE.DevStart );
				FadeOutAndChangeState( (int)eState.ShowMaxLevelUpRT );
				return;
			}

			if( ConfirmMaxLevelUpWindowNoButton.HitCheck(true) ){
				CloseConfirmMaxLevelUpDialog();
				ShowConfirmMaxLevelUpFlag = false;
			}
		}
		else if( DialogShowFlag )
		{
			DialogButton1.Exec( Time.deltaTime );

			if( DialogButton1.HitCheck(true) ){
				CloseDialog();
			}
		}
		else
		{
			if( TopMenu.IsBack() ){
				if( SelectMaxLevelUpFeedMonster.GetMode() == SelectFeedMonster.eMode.Select ){
					FadeOutAndChangeState( (int)eState.TopMenu );
				}else{
					SelectMaxLevelUpFeedMonster.ChangeMode( SelectFeedMonster.eMode.Select, SelectMaxLevelUpFeedMonsterWindow.GetCurrentCategory() );
					SelectMaxLevelUpFeedMonsterWindow.SetButtonLabelLBSelect();
					SelectMaxLevelUpFeedMonsterWindow.SetCategoryButtonEnable( true );
				}
				return;
			}

			FusionMonsterGousei.eCategory PrevCategory = SelectMaxLevelUpFeedMonsterWindow.GetCurrentCategory();
			FusionMonsterGousei.eButton Button = SelectMaxLevelUpFeedMonsterWindow.InputCheck();
			if( SelectMaxLevelUpFeedMonsterWindow.CheckCategoryButton(Button) )
			{
				// カテゴリー変更
				if( PrevCategory != SelectMaxLevelUpFeedMonsterWindow.GetCurrentCategory() )
				{
					SelectMaxLevelUpFeedMonster.ChangeCategory( SelectMaxLevelUpFeedMonsterWindow.GetCurrentCategory() );
				}
			}
			else if( Button == FusionMonsterGousei.eButton.Ok )
			{	// 決定ボタン
				if( SelectMaxLevelUpFeedMonster.GetMode() == SelectFeedMonster.eMode.Select )
				{
					SelectMaxLevelUpFeedMonsterWindow.SetCategory( FusionMonsterGousei.eCategory.AllMonster );
					SelectMaxLevelUpFeedMonsterWindow.SetButtonLabelLBConfirm();
					SelectMaxLevelUpFeedMonsterWindow.SetCategoryButtonEnable( false );
					SelectMaxLevelUpFeedMonster.ChangeCategory( FusionMonsterGousei.eCategory.AllMonster );
					SelectMaxLevelUpFeedMonster.ChangeMode( SelectFeedMonster.eMode.AddCheck, SelectMaxLevelUpFeedMonsterWindow.GetCurrentCategory() );
				}
				else
				{
					// Opens the shared confirmation with the break text and the previewed gold.
					ShowConfirmMaxLevelUpDialog( AllText.GetString(AllText.FusionDialog2), m_FusionGold );
					ShowConfirmMaxLevelUpFlag = true;
				}
			}
			else if( Button == FusionMonsterGousei.eButton.Cancel )
			{	// キャンセルボタン
				if( SelectMaxLevelUpFeedMonster.GetMode() == SelectFeedMonster.eMode.Select ){
					FadeOutAndChangeState( (int)eState.TopMenu );
				}else{
					SelectMaxLevelUpFeedMonsterWindow.SetButtonLabelLBSelect();
					SelectMaxLevelUpFeedMonsterWindow.SetCategoryButtonEnable( true );
					SelectMaxLevelUpFeedMonster.ChangeMode( SelectFeedMonster.eMode.Select, SelectMaxLevelUpFeedMonsterWindow.GetCurrentCategory() );
				}
			}
			else if( Button == FusionMonsterGousei.eButton.Reset )
			{	// 選び直す
				PlayerPrefs.SetInt( PrefsFusionMaxLevelUpBaseSelect, PrefsReselect );
				ChangeState( (int)eState.SelectMaxLevelUpBase );
			}
			else if( Button == FusionMonsterGousei.eButton.BackScreen )
			{	// モンスター長押し
			}
			else
			{
				if( SelectMaxLevelUpFeedMonster.InputCheck() )
				{
					// Only one feed is allowed. A second check is undone, with the error text
					// formatted with 2 and 1.
					int  SelectLimit = SelectMaxLevelUpFeedMonster.GetCheckMonsterNum();
					if( 1 < SelectLimit )
					{	// 素材選択上限エラー
						SelectMaxLevelUpFeedMonster.ResetLastCheckMonster();

						string Message = string.Format( AllText.GetString(AllText.FusionDialogErr1), 2, 1 );
						ShowDialog( Message, AllText.GetString(AllText.DialogueInfo), null, null );
					}
					else if( SelectLimit == 1 )
					{
						// Exactly one checked feed is stored for the request made in
						// InitShowMaxLevelUpRT.
						MonsterInfo[] MaxLevelUpFeedMonsterInfo = SelectMaxLevelUpFeedMonster.GetCheckMonsterList();
						this.MaxLevelUpFeedMonsterInfo = MaxLevelUpFeedMonsterInfo[0];
					}

					// 変更前
					bool FusionLBMax = m_FusionLBMax;

					CalcFusionMaxLevelUp();

					// Only an addition is checked: when the break was capped before and after, the
					// feed is undone with FusionDialogErr2.
					if( SelectMaxLevelUpFeedMonster.GetLastCheckCount() < SelectMaxLevelUpFeedMonster.GetLastCheckCountAfter() )
					{
						if( FusionLBMax && m_FusionLBMax )
						{	// 効果が発生していないのに素材を追加しようとした場合
							SelectMaxLevelUpFeedMonster.ResetLastCheckMonster();
							ShowDialog( AllText.GetString(AllText.FusionDialogErr2), AllText.GetString(AllText.DialogueInfo), null, null );
							CalcFusionMaxLevelUp();
						}
					}
				}
			}
		}
	}



	private void ShowConfirmRareMonsterWindow()
	{
		// The checked feeds are wrapped as container data, so the craft helper can pick the rare
		// ones shown in the check window.
		ItemContainerDataList  cntDataList = new ItemContainerDataList();
		cntDataList.CreateList( null, SelectExpUpFeedMonster.GetCheckMonsterList() );
		ItemContainerData[]  rareMonsterDatas = CraftAddItemWindow.GetRareMonsterList( cntDataList.listData );

		GameObject    work = Instantiate( CraftAddCheckWindowPrefab ) as GameObject;
		m_CraftAddCheckWindow = work.GetComponent<CraftAddCheckWindow>();
		m_CraftAddCheckWindow.ShowWindow( rareMonsterDatas, CraftAddCheckWindow.TitleTextType.FusionMonsterCheck, GUICamera );
	}


	private void CloseConfirmRareMonsterWindow()
	{
		Destroy( m_CraftAddCheckWindow.gameObject );
	}

	private void ShowConfirmMaxLevelUpDialog(string Message, int Gold)
	{
		// Used by both flows. Message is a format string whose {0} receives the gold; Btn_02 is
		// yes, Btn_03 is no and Btn_01 is hidden.
		ConfirmMaxLevelUpWindow = Instantiate( DialogPrefab ) as GameObject;
		ConfirmMaxLevelUpWindow.transform.parent = this.transform;
		ConfirmMaxLevelUpWindowPlus = Instantiate( DialogPlusPrefab ) as GameObject;
		ConfirmMaxLevelUpWindowPlus.transform.parent = this.transform;

		string Text1 = string.Format( Message, Gold );
		Tk2dUtil.SetText( ConfirmMaxLevelUpWindowPlus, "Text_01", Text1 );

		GameObject buttonObject = CommonFunc.SearchChild( ConfirmMaxLevelUpWindowPlus, "Btn_02" );
		GameObject pushObject   = CommonFunc.SearchChild( buttonObject, "Btn_Push" );

		ConfirmMaxLevelUpWindowYesButton = new CommonUIButton();
		ConfirmMaxLevelUpWindowYesButton.Create( GUICamera, pushObject, null, buttonObject );
		Tk2dUtil.SetText( buttonObject, "Text_Btn", AllText.GetString(AllText.CommonYes) );

		buttonObject = CommonFunc.SearchChild( ConfirmMaxLevelUpWindowPlus, "Btn_03" );
		pushObject   = CommonFunc.SearchChild( buttonObject, "Btn_Push" );

		ConfirmMaxLevelUpWindowNoButton = new CommonUIButton();
		ConfirmMaxLevelUpWindowNoButton.Create( GUICamera, pushObject, null, buttonObject );
		Tk2dUtil.SetText( buttonObject, "Text_Btn", AllText.GetString(AllText.CommonNo) );

		buttonObject = CommonFunc.SearchChild( ConfirmMaxLevelUpWindowPlus, "Btn_01" );
		CommonFunc.SetActive( buttonObject, false );
	}

	private void CloseConfirmMaxLevelUpDialog()
	{
		// Called by both feed Exit methods even when no dialog was opened.
		Destroy( ConfirmMaxLevelUpWindow );
		Destroy( ConfirmMaxLevelUpWindowPlus );
	}


	private void ExitSelectMaxLevelUpFeed()
	{
		ExitCommon();

		Destroy( SelectMaxLevelUpFeedMonster.gameObject );
		Destroy( SelectMaxLevelUpFeedMonsterWindow.gameObject );
		Destroy( BaseMonsterInfoCard.gameObject );

		CloseConfirmMaxLevelUpDialog();
		ShowConfirmMaxLevelUpFlag = false;
	}


	// Lv.MAX突破演出

	private void InitShowMaxLevelUpRT()
	{
		// TopMenu無効化
		TopMenu.Disable();

		MonsterInfo[]   FeedInfo = new MonsterInfo[1];
		// The break uses one feed, chosen in UpdateSelectMaxLevelUpFeed.
		FeedInfo[0] = this.MaxLevelUpFeedMonsterInfo;

		// RT演出用変数初期化
		m_RTBar       = null;
		m_RTStep      = eRTStep.RTStepLoadMonster;
		m_RTFeedCount = 0;
		m_RTFeedList  = FeedInfo;

		// モンスター生成
		m_RTMonster     = InitMonster( MainCamera, MaxLevelUpBaseMonsterInfo );
		m_RTMonsterInfo = MaxLevelUpBaseMonsterInfo;

		// インジケータ
		CircleIndicator.SetEnable( true );

		StartCoroutine( StartFusionMaxLevelUp( MaxLevelUpBaseMonsterInfo.id, MaxLevelUpFeedMonsterInfo.id ) );
	}

	private void UpdateShowMaxLevelUpRT()
	{
		// RT演出
		if( m_RTStep == eRTStep.RTStepBarAnimeInit )
		{
			// Takes over from RTStepBarAnimeInit: instead of gauge bars, it waits
			// RT_ANIME_WAIT_TIME and then fades to the result. Steps not handled here fall through
			// to UpdateShowExpUpRT.
			m_RTStep = eRTStep.RTStepBarAnimeWait;
			m_RTTimer      = 0f;
			m_RTTimerSet = RT_ANIME_WAIT_TIME;
			return;
		}
		else if( m_RTStep == eRTStep.RTStepBarAnimeWait )
		{
			m_RTTimer += Time.deltaTime;
			if( m_RTTimerSet < m_RTTimer ){
				FadeOutAndChangeState( (int)eState.ShowMaxLevelUpResult );
			}
			return;
		}
		else if( m_RTStep == eRTStep.RTStepError )
		{
			FadeOutAndChangeState( (int)eState.ShowMaxLevelUpResult );
			return;
		}

		// All load, wait and icon steps run in the shared exp-up code.
		UpdateShowExpUpRT();
	}

	private void ExitShowMaxLevelUpRT()
	{
		if( m_RTMonster != null ){
			Destroy( m_RTMonster.gameObject );
		}

		if( m_ExpUpAnime != null ){
			Destroy( m_ExpUpAnime.gameObject );
		}

		if( m_ExpUpIconAnime != null ){
			Destroy( m_ExpUpIconAnime.gameObject );
		}
	}

	private void InitShowMaxLevelUpResult()
	{
		FusionMaxLevelUpResult  Result;
		Result = Manager.FusionMaxLevelUpResult;


		// TopMenu有効化
		TopMenu.Enable();

		// リザルトウィンドウ
		ShowMaxLevelUpResultWindow = Instantiate( ResultWindowPrefab ) as GameObject;
		ShowMaxLevelUpResultWindow.transform.parent = this.transform;

		string MonsterName = MaxLevelUpBaseMonsterInfo.GetMonsterName();
		MonsterData BaseMonsterData = MonsterTbl.Instance.GetData( MaxLevelUpBaseMonsterInfo.type );
		string Text1 = string.Format( AllText.GetString(AllText.FusionLBResult1), MonsterName );
		// Example: data MaxLV 50 with Result.MaxLevel 5 and MaxLevelUp 3 shows 55 before and 58
		// after.
		int  MaxLv = BaseMonsterData.MaxLV + Result.MaxLevel;
		int  NewMaxLv = MaxLv + Result.MaxLevelUp;
		// On failure both values come from the base's current AddMaxLV and match.
		if( Result.Success == false ){
			Text1 = AllText.GetString(AllText.FusionLBResult2);
			MaxLv = BaseMonsterData.MaxLV + MaxLevelUpBaseMonsterInfo.AddMaxLV;
			NewMaxLv = MaxLv;
		}

		Tk2dUtil.SetText( ShowMaxLevelUpResultWindow, "Text_01", Text1 );
		Tk2dUtil.SetText( ShowMaxLevelUpResultWindow, "Text_03", MonsterName );
		Tk2dUtil.SetText( ShowMaxLevelUpResultWindow, "Text_04", AllText.GetString(AllText.EquipMaxLV) + MaxLv );
		Tk2dUtil.SetText( ShowMaxLevelUpResultWindow, "Text_06", AllText.GetString(AllText.EquipMaxLV) + NewMaxLv );

		Tk2dUtil.SetText( ShowMaxLevelUpResultWindow, "Text_02", AllText.GetString(AllText.FusionLBResult3) );

		Tk2dUtil.SetText( CommonFunc.SearchChild( ShowMaxLevelUpResultWindow, "WindowMidashi" ), "Text_Midashi", AllText.GetString(AllText.FusionLBResult4) );

		GameObject buttonObject = CommonFunc.SearchChild( ShowMaxLevelUpResultWindow, "Btn_01" );
		GameObject pushObject   = CommonFunc.SearchChild( buttonObject, "Btn_Push" );

		ShowMaxLevelUpResultYesButton = new CommonUIButton();
		ShowMaxLevelUpResultYesButton.Create( GUICamera, pushObject, null, buttonObject );
		Tk2dUtil.SetText( buttonObject, "Text_Btn", AllText.GetString(AllText.CommonYes) );

		buttonObject = CommonFunc.SearchChild( ShowMaxLevelUpResultWindow, "Btn_02" );
		pushObject   = CommonFunc.SearchChild( buttonObject, "Btn_Push" );

		ShowMaxLevelUpResultNoButton = new CommonUIButton();
		ShowMaxLevelUpResultNoButton.Create( GUICamera, pushObject, null, buttonObject );
		Tk2dUtil.SetText( buttonObject, "Text_Btn", AllText.GetString(AllText.CommonNo) );


		// SE再生
		switch( BaseMonsterData.Rarity )
		{
			case (int)CraftManager.eRarityType.UC:
			case (int)CraftManager.eRarityType.C:
				m_SoundManagerSummonLastPlaySoundID = (int)SoundManagerSummon.SE_ID.SE_GET_NORMAL;
				break;

			case (int)CraftManager.eRarityType.R:
				m_SoundManagerSummonLastPlaySoundID = (int)SoundManagerSummon.SE_ID.SE_GET_RARE;
				break;

			case (int)CraftManager.eRarityType.SR:
			case (int)CraftManager.eRarityType.L:
				m_SoundManagerSummonLastPlaySoundID = (int)SoundManagerSummon.SE_ID.SE_GET_ULTRARARE;
				break;
		}
		// Same sound choice by rarity as the exp-up result; bank and id are kept for stopping.
		m_SoundManagerSummonLastPlayBankNo = (int)SoundManagerSummon.SE_ID.SE_SUMMON_SHOOT;
		m_SoundManagerSummon.PlayBGM( m_SoundManagerSummonLastPlayBankNo, m_SoundManagerSummonLastPlaySoundID, false, false, 0, 1.0f );

		StartFadeIn();
	}

	private void UpdateShowMaxLevelUpResult()
	{
		// As in the exp-up result, the finally block stops the result sound and restarts the
		// storage BGM on any transition.
		bool	reqChangeState = false;

		try {
			ShowMaxLevelUpResultYesButton.Exec( Time.deltaTime );
			if( ShowMaxLevelUpResultYesButton.HitCheck(true) ){
				reqChangeState = true;
				// Yes returns to break base selection, which may skip straight to feed selection
				// through the saved prefs.
				ChangeState( (int)eState.SelectMaxLevelUpBase );
				return;
			}

			ShowMaxLevelUpResultNoButton.Exec( Time.deltaTime );
			if( ShowMaxLevelUpResultNoButton.HitCheck(true) ){
				reqChangeState = true;
				FadeOutAndChangeState( (int)eState.TopMenu );
				return;
			}

			if( TopMenu.IsBack() ){
				reqChangeState = true;
				FadeOutAndChangeState( (int)eState.TopMenu );
				return;
			}

		} finally {
			if( reqChangeState )
			{
				m_SoundManagerSummon.Stop( m_SoundManagerSummonLastPlayBankNo, m_SoundManagerSummonLastPlaySoundID );
				m_SoundManagerStorage.PlayBGM( (int)SoundManagerStorage.SE_ID.BGM_STORAGE_MAIN, 0 );
			}
		}
	}

	private void ExitShowMaxLevelUpResult()
	{
		ExitCommon();
		Destroy( ShowMaxLevelUpResultWindow );
	}

	/// <summary>
	/// While DialogShowFlag is set, the feed states only poll DialogButton1 until CloseDialog
	/// clears it.
	/// </summary>
	private bool       DialogShowFlag = false;
	private GameObject DialogWindow;
	private GameObject DialogPlus;
	private CommonUIButton   DialogButton1;
	private CommonUIButton   DialogButton2;
	private CommonUIButton   DialogButton3;

	// エラー表示
	private void ShowDialog(string Message, string button1, string button2, string button3)
	{
		// Builds the dialog from the shared prefabs. Each null label hides its button instead of
		// creating one.
		DialogShowFlag = true;

		DialogWindow = Instantiate( DialogPrefab ) as GameObject;
		DialogWindow.transform.parent = this.transform;
		DialogPlus = Instantiate( DialogPlusPrefab ) as GameObject;
		DialogPlus.transform.parent = this.transform;

		Tk2dUtil.SetText( DialogPlus, "Text_01", Message );

		GameObject buttonObject = CommonFunc.SearchChild( DialogPlus, "Btn_01" );
		GameObject pushObject   = CommonFunc.SearchChild( buttonObject, "Btn_Push" );
		if( button1 != null ){
			DialogButton1 = new CommonUIButton();
			DialogButton1.Create( GUICamera, pushObject, null, buttonObject );
			Tk2dUtil.SetText( buttonObject, "Text_Btn", button1 );
		}else{
			CommonFunc.SetActive( buttonObject, false );
		}

		buttonObject = CommonFunc.SearchChild( DialogPlus, "Btn_02" );
		pushObject   = CommonFunc.SearchChild( buttonObject, "Btn_Push" );
		if( button2 != null ){
			DialogButton2 = new CommonUIButton();
			DialogButton2.Create( GUICamera, pushObject, null, buttonObject );
			Tk2dUtil.SetText( buttonObject, "Text_Btn", button2 );
		}else{
			CommonFunc.SetActive( buttonObject, false );
		}

		buttonObject = CommonFunc.SearchChild( DialogPlus, "Btn_03" );
		pushObject   = CommonFunc.SearchChild( buttonObject, "Btn_Push" );
		if( button3 != null ){
			DialogButton3 = new CommonUIButton();
			DialogButton3.Create( GUICamera, pushObject, null, buttonObject );
			Tk2dUtil.SetText( buttonObject, "Text_Btn", button3 );
		}else{
			CommonFunc.SetActive( buttonObject, false );
		}
	}


	private void CloseDialog()
	{
		// Clears the buttons and the flag, so the feed states return to normal input on the next
		// frame.
		Destroy( DialogWindow );
		Destroy( DialogPlus );
		DialogButton1 = null;
		DialogButton2 = null;
		DialogButton3 = null;
		DialogShowFlag = false;
	}

}
