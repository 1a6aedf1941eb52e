/*
 * Runs the game's startup sequence as a state machine. It shows the company logo and title, checks
 * the platform login, fetches the param version, reads the user's nickname, optionally checks and
 * downloads asset bundles, then logs in to the game server and fetches the game status before
 * loading the home scene. Start registers Init/Exec/Exit handlers for each state, and Update ticks
 * the machine and then animates the progress bars. Progress is a static step count out of
 * PROGRESS_CNT_MAX, raised by several Exit handlers; while bundles download, the download
 * percentage replaces it. ParamDataVersion is the component the ParamVersion state adds: it
 * requests the version from the server, makes at most three attempts, and offers
 * PlayerPrefs-backed helpers that decide whether an update dialog is needed.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

using Mobage;

/// <summary>
/// Mobageタイトル画面用のスクリプト
/// 
/// </summary>
public class MobageLogin : StateBehaviour
{
	//認証状態
	enum State
	{
		CompanyLogo = 0 , 
		TitleTop        , 
		MobageLogin     , 
		MobageLoginCheck, 
		TemporaryUserMsg, // 一時ユーザーアラート用の処理ステート
		NickName       , 
		ParamVersion   , 
		AppLogin       , 
		AppLoginRetry  , 
		UpdateStatus   , 
		DownloadReady  ,
		AssetBundleVersionData,
		TextureVersionData,
		AssetBundleResourceInfo,
		DownloadAssetBundle,
		Error,
		Done,
	}
	
	/// <summary>
	/// Static, so it survives scene reloads. ParamDataVersion.ExecCheck sets it;
	/// ExecState_AssetBundleResourceInfo reads it to force a download even when the local version
	/// matches, then clears it.
	/// </summary>
	static bool s_ForceUpdateAssetBundle = false;
	public static void SetForceUpdateAssetBundle()
	{
		s_ForceUpdateAssetBundle = true;
	}
	
	/// <summary>
	/// Denominator for GetProgressRate; a step count at or above it is reported as 100%.
	/// </summary>
	const int PROGRESS_CNT_MAX = 25;
	
	/// <summary>
	/// While set, the company logo is skipped and TitleTop.Init is told to skip. InitState_TitleTop
	/// clears it, so it applies to one pass only.
	/// </summary>
	static bool s_SkipTitle = false;
	public static void SetSkipTitle()
	{
		s_SkipTitle = true;
	}

	//各種アクセサリゲーム
	public GUISkin Skin;
	public Camera GUICamera;
	public GameObject IndicatorBar;
	public GameObject IndicatorBarSub;
	public GameObject MobageCallbackPrefab;
	public GameObject CompanyLogoPrefab;
	public GameObject HelpWindowPrefab;
	public GameObject HelpTextPrefab;
	public TitleTop   TitleTopPrefab;

	// 内部利用パラメータ
	private AppWebLogin       m_Login;
	private AppWebGameStatus  m_GameStatus;
	private ParamDataVersion  m_ParamVersion;
	private AppWebAssetBundleResourceInfo m_AppWebAssetBundleResourceInfo;
	private AppWebAssetBundleVersionData m_AppWebAssetBundleVersionData;
	private string            m_NickName;
	private string            m_Gender;
	/// <summary>
	/// SmoothDamp velocities for the main and sub bars; they must persist between frames for the
	/// damping to work.
	/// </summary>
	private float             m_IndicatorVel;
	private float             m_IndicatorVelSub;
	/// <summary>
	/// Step count captured when AppLogin starts. A retry restores it to undo any increments made
	/// during the failed attempt.
	/// </summary>
	private int               m_ProgressAppLoginBackup;
	private GameObject        m_HelpWindow;
	private GameObject        m_HelpText;
	/// <summary>
	/// Starts at zero, so the first help message appears on the first download frame.
	/// </summary>
	private float             m_HelpTimer;
	private float             m_DownloadTime;
	private bool              m_IsBeginner;
	private bool              m_OpenDialog;
	
	private CompanyLogo       m_Logo;
	private TitleTop          m_TitleTop;
	
	// 全体の進捗状態
	private static int g_ProgressCnt;
	
	public float HELP_INTERVAL = 15.0f;
	
	// アセットバンドルDLのインジゲータ進捗
	private static float s_AssetBundleProgress = 0.0f;
	/// <summary>
	/// Pivot object created in InitState_TitleTop. IndicatorBarSub is reparented under it, so
	/// scaling the pivot scales the sub bar.
	/// </summary>
	private GameObject        IndicatorBarSubScl;
	/// <summary>
	/// While true, GetProgressRate returns the bundle download percentage instead of the step-based
	/// rate.
	/// </summary>
	private static bool s_DispAssetBundleProgress = false;
	
	/// <summary>
	/// ユーザ認証確認処理
	/// </summary>
	void Start ()
	{
		PlatformAccountManager.PlatformInitialize();
		
		// クエストモンスター一時保存をクリア
		QuestMonsterOwnID.Clear();
		
		// イントロシーケンスの初期化
		IntroSequence.Initialize();

		// The machine starts in CompanyLogo. Error and Done have no handlers, so the sequence
		// stops in either state.
		SetStateFuncs(
			new StateFuncs[] {
				//企業ロゴ
				new StateFuncs( (int)State.CompanyLogo, InitState_CompanyLogo, ExecState_CompanyLogo, ExitState_CompanyLogo),
				//タイトル表示
				new StateFuncs( (int)State.TitleTop, InitState_TitleTop, ExecState_TitleTop, ExitState_TitleTop),
				//Mobage認証パラメータ取得
				new StateFuncs( (int)State.ParamVersion, InitState_ParamVersion, ExecState_ParamVersion, ExitState_ParamVersion), 
				//[一時ユーザー対応] タイトルメッセージ取得
				new StateFuncs( (int)State.TemporaryUserMsg, InitState_TemporaryUserMsg, ExecState_TemporaryUserMsg, ExitState_TemporaryUserMsg), 
				//ログイン元認証
				new StateFuncs( (int)State.MobageLogin, InitState_MobageLogin, ExecState_MobageLogin, ExitState_MobageLogin),
				//ログイン元ユーザー認証確認
				new StateFuncs( (int)State.MobageLoginCheck, InitState_MobageLoginCheck, ExecState_MobageLoginCheck, ExitState_MobageLoginCheck),
				//ユーザーニックネーム
				new StateFuncs( (int)State.NickName, InitState_NickName, ExecState_NickName, ExitState_NickName),
				//API　ログイン処理
				new StateFuncs( (int)State.AppLogin, InitState_AppLogin, ExecState_AppLogin, ExitState_AppLogin),
				//API　ログイン処理再試行
				new StateFuncs( (int)State.AppLoginRetry, InitState_AppLoginRetry, ExecState_AppLoginRetry, null),
				//ステータス更新
				new StateFuncs( (int)State.UpdateStatus, InitState_UpdateStatus, ExecState_UpdateStatus, ExitState_UpdateStatus),
				//ダウンロード準備
				new StateFuncs( (int)State.DownloadReady, null, ExecState_DownloadReady, null),
				//AssetBundleバージョンデータ
				new StateFuncs( (int)State.AssetBundleVersionData, InitState_AssetBundleVersionData, ExecState_AssetBundleVersionData, ExitState_AssetBundleVersionData),
				//テクスチャ用AssetBundleバージョンデータ
				new StateFuncs( (int)State.TextureVersionData, InitState_TextureVersionData, ExecState_TextureVersionData, ExitState_TextureVersionData),
				//観測情報リソース情報
				new StateFuncs( (int)State.AssetBundleResourceInfo, InitState_AssetBundleResourceInfo, ExecState_AssetBundleResourceInfo, ExitState_AssetBundleResourceInfo),
				//観測情報ダウンロード実行
				new StateFuncs( (int)State.DownloadAssetBundle, InitState_DownloadAssetBundle, ExecState_DownloadAssetBundle, ExitState_DownloadAssetBundle),
				//エラー状態
				new StateFuncs( (int)State.Error, null, null, null),
				//全て完了状態
				new StateFuncs( (int)State.Done, null, null, null),
			}, (int)State.CompanyLogo);
		
		// Static counter, reset because it keeps its value from any earlier run of this scene.
		g_ProgressCnt = 0;
		Blind.EnableVerticalAdj = true;

		if (Blind.instance != null) {
			// Stays hidden until ExecState_UpdateStatus shows it again just before loading the
			// home scene.
			CommonFunc.SetActive(Blind.instance.gameObject, false);	//巻取りを非表示状態にしておく
		}
	}
	
	/// <summary>
	/// 更新処理
	/// </summary>
	void Update ()
	{
		UpdateState();
		UpdateIndicatorBar();
	}
	
	/// <summary>
	/// プログレスバー更新
	/// </summary>
	void UpdateIndicatorBar()
	{
		if (IndicatorBar != null) {
			// GetProgressRate returns 0 to 100; the bar's x scale runs from 0 to 1.
			float target = GetProgressRate() / 100.0f;
			
			float now = IndicatorBar.transform.localScale.x;
			
			// The bar snaps down at once when progress drops (a retry restoring the count, or a
			// switch to or from download progress) and only grows smoothly.
			if (now > target) {
				now = target;
			
			} else {
				now = Mathf.SmoothDamp(now, target, ref m_IndicatorVel, 0.2f);
			
			}
			
			IndicatorBar.transform.localScale = new Vector3(now, 1.0f, 1.0f);
		}
		
		if (IndicatorBarSubScl != null) {
			// Shows progress within the current tenth. For example, 37.6 truncates to 37, and 370
			// % 100 gives 70. The cast happens before the multiply, so fractions are dropped.
			int sub = ((int)s_AssetBundleProgress) * 10 % 100;
			// Maps sub values 0..90 to scale 0..1. For example, 70 becomes 0.778 and 90 becomes
			// about 1.0.
			float target = sub * 1.1111112f/100.0f;
			
			float now = IndicatorBarSubScl.transform.localScale.x;
			
			if (now > target) {
				now = target;
			
			} else {
				now = Mathf.SmoothDamp(now, target, ref m_IndicatorVelSub, 0.2f);
			}
			
			IndicatorBarSubScl.transform.localScale = new Vector3(now, 1.0f, 1.0f);
		}
	}

	// ==============================================================
	void InitState_MobageLogin()
	{
		m_OpenDialog = false;
		
		PlatformAccountManager.Initialize();
		// Holds the platform login dialog back during the title; ExitState_TitleTop releases it.
		PlatformAccountManager.PauseLoginDlg(true);
	}
	
	void ExecState_MobageLogin()
	{
		// Goes on to the title when a user ID is already known, or when login is required (the
		// title screen handles that case).
		if( PlatformAccountManager.GetUserID() >= 0 || PlatformAccountManager.isLoginRequired())
		{
			ChangeState( (int)State.TitleTop );
		}
		else if( PlatformAccountManager.isLoginError())
		{
			// Opens the error dialog once. After the player dismisses it, login is reinitialised
			// and polled again.
			if (m_OpenDialog) {
				if (SystemDialog.GetResult() != SystemDialog.RESULT.NONE) {
					PlatformAccountManager.Initialize();
					PlatformAccountManager.PauseLoginDlg(true);
					
					m_OpenDialog = false;
				}
				
			} else {
				SystemDialog.Open(AllText.GetString(AllText.DialogueInfo), AllText.GetString(AllText.MobageErrorMessage));
				
				m_OpenDialog = true;
			}
		}
	}
	
	void ExitState_MobageLogin()
	{
		m_OpenDialog = false;
	
		// The logo is destroyed here rather than in ExitState_CompanyLogo. It is null when the
		// title was skipped.
		if(m_Logo)
		{
			Destroy(m_Logo.gameObject);
		}
		
		AddProgressCount(1);
	}

	// ==============================================================
	void InitState_MobageLoginCheck()
	{

	}

	void ExecState_MobageLoginCheck()
	{
		// Polls every frame with no timeout until the platform reports a non-negative user ID.
		if(PlatformAccountManager.GetUserID() < 0)
		{
			return;
		}
		ChangeState( (int)State.ParamVersion );
	}
	
	void ExitState_MobageLoginCheck()
	{
		
	}

	// ==============================================================
	void InitState_NickName()
	{
		// On a platform account, the profile request is asynchronous and its callbacks fill
		// m_NickName. Otherwise guest defaults are set at once, with grade -1.
		if( PlatformAccountManager.GetPlatformID() > 0) {
			List<string> profiles = new List<string>();
			profiles.Add("nickname");
			profiles.Add("gender");
			// ゲーム内レベル取得要求
			profiles.Add("grade");
			
            MobagePeople.getCurrentUser(profiles, new PeopleUserCallBackLib.OnSuccess(onGetCurrentUserComplete), new PeopleUserCallBackLib.OnError(onGetCurrentUserError));
			Util.Log("NickName Begin");
		} else {
			m_NickName = "guest";
			m_Gender = "male";
			
			UserStatus.BeginEdit();
			UserStatus.systemInfo.UserName = m_NickName;
			UserStatus.systemInfo.Gender = UserProfile.Gender.Male;
			// ゲーム内レベル設定
			UserStatus.systemInfo.Grade = -1;
			UserStatus.EndEdit();
		}
	}
	
	void ExecState_NickName()
	{
		// A non-null nickname is the completion signal. On a request error, onGetCurrentUserError
		// moves to Error instead.
		if(m_NickName != null)
		{
			ChangeState( (int)State.DownloadReady );
		}
	}
	
	void ExitState_NickName()
	{
		AddProgressCount(1);
	}

	// ==============================================================
	//企業ロゴ編集
	void InitState_CompanyLogo()
	{
		// Leaves m_Logo null. ExecState_CompanyLogo checks s_SkipTitle first, so IsEnd is never
		// called on it.
		if (s_SkipTitle) {
			return;
		}
		
		GameObject obj = GameObject.Instantiate(CompanyLogoPrefab) as GameObject;
		m_Logo = obj.GetComponent<CompanyLogo>();
	}
	
	void ExecState_CompanyLogo()
	{	
		if(s_SkipTitle || m_Logo.IsEnd())
		{
			ChangeState( (int)State.MobageLogin );
		}
	}
	
	void ExitState_CompanyLogo()
	{
		
	}

	// ==============================================================
	//タイトル画面
	void InitState_TitleTop()
	{
		bool is_button_device_change = false;
		bool is_reset_moboauth = false;
		
		// The bucket test only matters when platform login is still required. With the test off
		// the auth reset flag is passed; under any pattern but A the button-device change is
		// enabled.
		if (PlatformAccountManager.isLoginRequired()) {
			if (MobageBucketTest.CheckEnableTest() == false) {
				// 一時ユーザー対象外
				is_reset_moboauth = true;
				
			} else {
				// トライ状態
				if (MobageBucketTest.GetPattern() == MobageBucketTest.PATTERN.A) {
					// 一時ユーザー非表示パターン（通常のタイトルシーケンス）
				}
				else {
					// 一時ユーザー対応パターン（ボタン表示デバイス割当）
					Util.Log("title button device change on");
					is_button_device_change = true;
				}
			}
		}

		m_TitleTop = GameObject.Instantiate(TitleTopPrefab) as TitleTop;
		m_TitleTop.Init(GUICamera, s_SkipTitle, is_button_device_change, is_reset_moboauth);
		// Cleared so that later title loads in the same process are not skipped.
		s_SkipTitle = false;	//同一プロセス内 スキップを防ぐ
	
		// The title instance provides the progress bars that UpdateIndicatorBar animates from here
		// on.
		IndicatorBar = m_TitleTop.indicatorBar;
		IndicatorBarSub = m_TitleTop.subIndicatorBar;
		
		if (IndicatorBar) {
			IndicatorBar.transform.localScale = new Vector3(0.0f, 1.0f, 1.0f);
		}
		
		if (IndicatorBarSub) {
			// The pivot is placed at the main bar's position, so the sub bar grows from the same
			// origin when the pivot is scaled.
			IndicatorBarSubScl = new GameObject();
			IndicatorBarSubScl.name = "Bar_Blue_S";
			IndicatorBarSubScl.transform.position = IndicatorBar.transform.position;
			IndicatorBarSubScl.transform.parent = IndicatorBarSub.transform.parent;
			
			IndicatorBarSub.transform.parent = IndicatorBarSubScl.transform;
			
			IndicatorBarSubScl.transform.localScale = new Vector3(0.0f, 1.0f, 1.0f);
		}
	}
	
	void ExecState_TitleTop()
	{
		if(m_TitleTop.IsPushStart())
		{
			ChangeState( (int)State.MobageLoginCheck );
			// Keeps the screen awake through loading; ExecState_UpdateStatus restores the system
			// setting.
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}
	}
	
	void ExitState_TitleTop()
	{
		if (MobageBucketTest.GetPattern() != MobageBucketTest.PATTERN.A) {
			// Only non-A patterns drop the pending platform login dialog request.
			PlatformAccountManager.ClearShowLoginDlgReq();	//ソーシャルプラットフォームログインのダイアログ表示をスキップ
		}

		PlatformAccountManager.PauseLoginDlg(false);
	}
	
	// ==============================================================
	void InitState_ParamVersion()
	{
		// The component starts its own request in its Start, and isEnd reports when it has
		// settled.
		m_ParamVersion = gameObject.AddComponent<ParamDataVersion>();
	}
	
	void ExecState_ParamVersion()
	{
		// After a success or after all attempts fail, Version is -1 on failure, and that value is
		// cached and saved.
		if( m_ParamVersion.isEnd){
			// 取得したバージョンをAppWebBaseに保持
			AppWebBase.CacheVersion = m_ParamVersion.Version;
			
			ParamDataVersion.Save(m_ParamVersion.Version);
	
			// A platform login goes straight to the nickname; otherwise the temporary-user title
			// messages are loaded first.
			if (PlatformAccountManager.isPlatformLogin()) {
				ChangeState( (int)State.NickName );
				
			} else {
				ChangeState( (int)State.TemporaryUserMsg );
			}
		}
	}
	
	void ExitState_ParamVersion()
	{
		AddProgressCount(1);
	}
	
	// ==============================================================
	void InitState_TemporaryUserMsg()
	{
		TemporaryUserMsg.Initialize();
	}
	
	void ExecState_TemporaryUserMsg()
	{
		if (TemporaryUserMsg.IsLoaded()) {
			ChangeState( (int)State.NickName );
		}
	}
	
	void ExitState_TemporaryUserMsg()
	{
		
	}
	
	// ==============================================================
	void InitState_AppLogin()
	{
		int gender = 0;
		// Maps "female" to 1 and anything else to 0. m_Gender comes from the profile callback or
		// the guest default.
		if( m_Gender.Equals("female") )
		{
			gender = 1;
		}
		
		m_Login = gameObject.AddComponent<AppWebLogin>();
		if(m_Login) 
		{
			m_Login.Request( PlatformAccountManager.GetUserID(), m_NickName, gender);
		}
		m_ProgressAppLoginBackup = g_ProgressCnt;
	}
	
	void ExecState_AppLogin()
	{
		// The static DownloadError flag is checked before IsDone, so a failure always wins over
		// completion.
		if( AppWebLogin.DownloadError )
		{
			ChangeState( (int)State.AppLoginRetry );
		}
		else
		{
			if( m_Login.IsDone() )
			{
				ChangeState( (int)State.UpdateStatus );
			}
		}
	}
	
	void ExitState_AppLogin()
	{
		
	}

	// ==============================================================
	void InitState_AppLoginRetry()
	{
		SetProgressCount( m_ProgressAppLoginBackup );
		// The failed component is destroyed, and ExecState_AppLoginRetry returns straight to
		// AppLogin, which adds a new one. There is no retry limit.
		Destroy(m_Login);
	}
	
	void ExecState_AppLoginRetry()
	{
		ChangeState( (int)State.AppLogin );
	}

	// ==============================================================
	void InitState_UpdateStatus()
	{
		// CPI計測開始
		BMeeLine.CPI();
		
		m_GameStatus = gameObject.AddComponent<AppWebGameStatus>();
		if(m_GameStatus)
		{
			m_GameStatus.RequestGameStatus(UserStatus.systemInfo.UserID);
		}
	}
	
	void ExecState_UpdateStatus()
	{
		if( m_GameStatus.IsDone() )
		{
			Blind.EnableVerticalAdj = true;
			AddProgressCount( 1 );
			
			//キャラメイク
			if(m_Login.IntroSeqState == 0 ){
				BMApplication.LoadLevel("HomeIntro");	
			}else{
				BMApplication.LoadLevel("HomeMain");
			}
			
			if (Blind.instance != null) {
				CommonFunc.SetActive(Blind.instance.gameObject, true);	//巻取りを表示する
			}
			
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
			ChangeState( (int)State.Done );
		}
	}
	
	void ExitState_UpdateStatus()
	{
	
	}

	// ==============================================================
	void ExecState_DownloadReady()
	{
		// Also the error target of the three fetch states. While downloads are enabled, an error
		// restarts from the version data request; otherwise it proceeds to AppLogin.
		if (StartupAssetBundleDownloader.IsEnable()) {
			ChangeState((int)State.AssetBundleVersionData);
		}
		else {
			ChangeState((int)State.AppLogin);
		}
	}
	
	// ==============================================================
	void InitState_AssetBundleVersionData()
	{
		m_AppWebAssetBundleVersionData = gameObject.AddComponent<AppWebAssetBundleVersionData>();
		if (m_AppWebAssetBundleVersionData) {
			m_AppWebAssetBundleVersionData.RequestVersionData();
		}
	}
	
	void ExecState_AssetBundleVersionData()
	{
		// If the component could not be added, the bundle checks are skipped and login proceeds.
		if (null == m_AppWebAssetBundleVersionData) {
			ChangeState((int)State.AppLogin);
			return;
		}
		
		if (true == m_AppWebAssetBundleVersionData.IsError( )) {
			ChangeState( (int)State.DownloadReady );
			return;
		}
		
		if (m_AppWebAssetBundleVersionData.IsDone()) {
			ChangeState((int)State.TextureVersionData);
		}
	}
	
	void ExitState_AssetBundleVersionData()
	{
		// InitState_TextureVersionData adds a fresh component into the same field after this.
		Destroy(m_AppWebAssetBundleVersionData);
	}

	// ==============================================================
	void InitState_TextureVersionData()
	{
		m_AppWebAssetBundleVersionData = gameObject.AddComponent<AppWebAssetBundleVersionData>();
		if (m_AppWebAssetBundleVersionData) {
			m_AppWebAssetBundleVersionData.RequestTexVersionData();
		}
	}
	
	void ExecState_TextureVersionData()
	{
		if (null == m_AppWebAssetBundleVersionData) {
			ChangeState((int)State.AppLogin);
			return;
		}
		
		if (true == m_AppWebAssetBundleVersionData.IsError( )) {
			ChangeState( (int)State.DownloadReady );
			return;
		}
		
		if (m_AppWebAssetBundleVersionData.IsDone()) {
			ChangeState((int)State.AssetBundleResourceInfo);
		}
	}
	
	void ExitState_TextureVersionData()
	{
		Destroy(m_AppWebAssetBundleVersionData);
	}

	// ==============================================================
	void InitState_AssetBundleResourceInfo()
	{
		m_AppWebAssetBundleResourceInfo = gameObject.AddComponent<AppWebAssetBundleResourceInfo>();
		if (m_AppWebAssetBundleResourceInfo) {
			m_AppWebAssetBundleResourceInfo.RequestGetInfo(PlatformAccountManager.GetUserID());
		}
	}
	
	void ExecState_AssetBundleResourceInfo()
	{
		if (null == m_AppWebAssetBundleResourceInfo) {
			ChangeState((int)State.AppLogin);
			return;
		}
		
		// リソース情報取得がエラーになった場合
		if (true == m_AppWebAssetBundleResourceInfo.IsError( )) {
			ChangeState( (int)State.DownloadReady );
			return;
		}
		
		if (m_AppWebAssetBundleResourceInfo.IsDone()) {
			// Read before ExitState_AssetBundleResourceInfo destroys the component; used for the
			// downloader and the beginner-end flag.
			m_IsBeginner = m_AppWebAssetBundleResourceInfo.IsBeginner();
			// Skips the download when the local version matches and no forced update is pending. A
			// chosen download consumes the force flag.
			if (!s_ForceUpdateAssetBundle && true == m_AppWebAssetBundleResourceInfo.CompLocalVersion()) {
				ChangeState((int)State.AppLogin);
			}
			else {
				s_ForceUpdateAssetBundle = false;
				ChangeState((int)State.DownloadAssetBundle);
			}
		}
	}
	
	void ExitState_AssetBundleResourceInfo()
	{
		Destroy(m_AppWebAssetBundleResourceInfo);
	}

	// ==============================================================
	void InitState_DownloadAssetBundle()
	{
		//ダウンロード開始
		StartupAssetBundleDownloader.Initialize(m_IsBeginner);
		
		//頭文字ダウンロード表示
		m_TitleTop.ActiveDownloadText(true);
		
		// The help window and text are put on the GUI layer and parented here so the GUI camera
		// renders them.
		int nGUILayer = LayerMask.NameToLayer("GUI");
		if (HelpWindowPrefab != null) {
			m_HelpWindow = GameObject.Instantiate(HelpWindowPrefab) as GameObject;
			CommonFunc.SetLayerRecursively(m_HelpWindow, nGUILayer);
			m_HelpWindow.transform.parent = transform;	// カメラ空間で親="Camera_GUI"
			// チラつくのでZを設定
			Vector3 PositionHwd = m_HelpWindow.transform.localPosition;
			PositionHwd.z = -0.5f;
			m_HelpWindow.transform.localPosition = PositionHwd;
			
			// BG2の特殊描画を非表示
			CommonFunc.SearchChildAndActive(m_HelpWindow, "BG2", false);
		}
		if (HelpTextPrefab != null) {
			m_HelpText = GameObject.Instantiate(HelpTextPrefab) as GameObject;
			CommonFunc.SetLayerRecursively(m_HelpText, nGUILayer);
			m_HelpText.transform.parent = transform;	// カメラ空間で親="Camera_GUI"
		}

		// アセットバンドルDLのインジゲータ進捗を使う
		s_DispAssetBundleProgress = true;
		s_AssetBundleProgress = 0.0f;		// 初期化
		
		m_DownloadTime = 0.0f;
	}
	
	void ExecState_DownloadAssetBundle()
	{
	
		string szMessage1 = "", szMessage2 = "";
		m_DownloadTime += Time.deltaTime;
		
		// Feeds both the main bar (through s_DispAssetBundleProgress) and the sub bar.
		s_AssetBundleProgress = StartupAssetBundleDownloader.GetProgressRate();
		
		m_HelpTimer -= Time.deltaTime;
		// A new message appears only when the timer has run out and a message is available. If
		// none is available, the timer stays expired and the check repeats every frame.
		if (m_HelpTimer <= 0.0f && LoadingHelp.GetRandomHelpMessage(out szMessage1, out szMessage2)) {
			// SPKTK0012-43 ヘルプのテキスト表示4字x2行をリフレッシュ
			// SPKTK0012-44 4字x2行レイアウトに変更
			Tk2dUtil.SetText(CommonFunc.SearchChild(m_HelpText, "Text_00"), szMessage1);
			Tk2dUtil.SetText(CommonFunc.SearchChild(m_HelpText, "Text_01"), szMessage2);

			m_HelpTimer = HELP_INTERVAL;
		}
		
		if (StartupAssetBundleDownloader.IsDownloadDone()) {
			// The beginner-end flag is set only when the resource info did not mark the player as
			// a beginner.
			if (false == m_IsBeginner) {
				AppWebAssetBundleResourceInfo.SetBeginnerEndFlag();
			}
			
			AppWebAssetBundleResourceInfo.SaveDataVersion();
			ChangeState((int)State.AppLogin);
		}
	}
	
	void ExitState_DownloadAssetBundle()
	{
		//頭文字ダウンロード表示
		m_TitleTop.ActiveDownloadText(false);
		
		Destroy(m_HelpWindow);
		Destroy(m_HelpText);
		
		// Returns the bars to step-based progress.
		s_AssetBundleProgress = 0.0f;
		s_DispAssetBundleProgress = false;
		
		StartupAssetBundleDownloader.Finish( );
	}
	
	// プレイヤーのニックネームを取得
	public void onGetCurrentUserComplete(MobageUser user)
	{
		Debug.Log("### onGetCurrentUserComplete ###" + user.nickname);
		// Setting m_NickName is what ExecState_NickName polls for.
		m_NickName = user.nickname;
		m_Gender = user.gender;
		
		UserStatus.BeginEdit();
		// ゲーム内レベル設定
		UserStatus.systemInfo.Grade = user.grade;
		UserStatus.EndEdit();
		
	}
	
	public void onGetCurrentUserError(MobageError error)
	{
		Debug.Log("### onGetCurrentUserError ###" + error);
		ChangeState( (int)State.Error );
	}
	
	// ==============================================================
	public static void AddProgressCount(int cnt)
	{
		g_ProgressCnt += cnt;
	}

	// ==============================================================
	public static void SetProgressCount(int cnt)
	{
		g_ProgressCnt = cnt;
	}
	
	// ==============================================================
	public static float GetProgressRate()
	{
		if (s_DispAssetBundleProgress) {
			return s_AssetBundleProgress;
		}

		if (g_ProgressCnt <= 0) {
			return 0.0f;
		}
		if (g_ProgressCnt >= PROGRESS_CNT_MAX) {
			return 100.0f;
		}
		
		// Clamped to 0..100. For example, 5 steps give 100 * 5 / 25 = 20.
		return 100.0f * g_ProgressCnt / (float)PROGRESS_CNT_MAX;
	}
}


/// <summary>
/// Mobageサーバーの情報バージョンを調査するスクリプト
/// </summary>
public class ParamDataVersion : StateBehaviour
{
	//ローカルバージョンのキー値
	private const string param_key_local = "UDPARAMV";
	/// <summary>
	/// PlayerPrefs flag that is 1 while a cache load is in progress; StartCacheLoad and
	/// EndCacheLoad must be paired.
	/// </summary>
	private const string param_key_loading = "CLOADING";

	enum State
	{
		None = 0,
		Request,
	}

	/// <summary>
	/// Stays -1 unless a request succeeds.
	/// </summary>
	private int  m_Version = -1;
	private bool m_IsEnd = false;
	private bool m_IsSuccess = false;
	private int m_RetryNum = 0;
	
	private static bool is_prev_error = false;
	
	private AppWeb m_AppWeb;
	
	/// <summary>
	/// Set only by a successful request in this process, not from PlayerPrefs.
	/// </summary>
	private static int s_AssetbundleInfoVer = -1;

	public static void Save(int ver)
	{
		PlayerPrefs.SetInt(param_key_local, ver);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Returns -1 when no version was ever saved.
	/// </summary>
	public static int GetLocalVer()
	{
		if(PlayerPrefs.HasKey(param_key_local)) {
			return PlayerPrefs.GetInt(param_key_local);
		} else {
			return -1;
		}
	}
	
	public static void StartCacheLoad()
	{
		if (PlayerPrefs.HasKey(param_key_loading)) {
			// If the flag is still 1 from an earlier run, EndCacheLoad was never reached, and this
			// is reported as a previous error.
			is_prev_error = PlayerPrefs.GetInt(param_key_loading) >= 1;
		}
		
		PlayerPrefs.SetInt(param_key_loading, 1);
		PlayerPrefs.Save();
	}
	
	public static void EndCacheLoad()
	{
		PlayerPrefs.SetInt(param_key_loading, 0);
		PlayerPrefs.Save();
	}
	
	public static bool CheckCacheLoadError()
	{
		return is_prev_error;
	}
	
	public static int GetLocalAssetBundleInfoVer()
	{
		return s_AssetbundleInfoVer;
	}

	//paramバージョンの利用アセットバンドルバージョン
	public static bool ExecCheck(int ver, int is_beginner, int ab_info_ver)
	{
		// 初回DL未終了のゲームの場合
		if (false == AppWebAssetBundleResourceInfo.CheckBeginnerEndFlag()
			&& is_beginner == 0
			&& StartupAssetBundleDownloader.IsEnable()) {
			// 強制DL
			MobageLogin.SetForceUpdateAssetBundle();
		}
		// Paramバージョンが更新されているかどうか
		else if (0 <= ab_info_ver && ab_info_ver != GetLocalAssetBundleInfoVer()) {
			// 強制DL
			MobageLogin.SetForceUpdateAssetBundle();
			
		} else if (ver == GetLocalVer()) {
			// 内容が変わっていない時はなにもしない
			return false;
		}
		 
	    //更新ダイアログ表示用
	    GameObject dialog_object = new GameObject("ParamUpdateDialog");
	    if (dialog_object == null) {
			return false;
		}
		ParamUpdateDialog dialog = dialog_object.AddComponent<ParamUpdateDialog>();
			
		return true;
	}
	
	void Start ()
	{
		// Starting in Request fires the first request as soon as the component starts.
		SetStateFuncs(
			new StateFuncs[] {
				new StateFuncs((int)State.None, null, ExecState_None, null),
				new StateFuncs((int)State.Request,  InitState_Request, ExecState_Request, ExitState_Request)
			}, (int)State.Request);
	}

	void OnDestroy()
	{
		// Drops a request still in flight when this component is destroyed early.
		if (m_AppWeb != null) {
			Destroy(m_AppWeb);
		}
	}
	
	void Update ()
	{
		UpdateState();
	}
	
	void ExecState_None()
	{
		// Re-enters Request only when ExecState_Request cleared m_IsEnd to retry.
		if (!m_IsEnd ) {
			ChangeState((int)State.Request);
		}
	}

	void InitState_Request()
	{
		m_AppWeb = gameObject.AddComponent<AppWeb>();
		m_AppWeb.CodePath = "Game2/GetParamVersion.php";
		WWWForm form = new WWWForm();
		m_AppWeb.SetWWWForm(form);

		// The success and error callbacks both set m_IsEnd, which ExecState_Request polls.
		m_AppWeb.ExecRequest(ReqSuccess, ReqError, true);
	}

	void ExecState_Request()
	{
		if (m_IsEnd) {
			// Clears m_IsEnd on failure while fewer than two retries have been used, so None fires
			// another request, for at most three attempts. The request component is destroyed
			// either way.
			if (m_IsSuccess == false && m_RetryNum < 2) {
				//通信に失敗した場合は2回までリトライ
				m_RetryNum++;
				m_IsEnd = false;
			}

			Destroy(m_AppWeb);
			ChangeState((int)State.None);
		}
	}

	void ExitState_Request()
	{
	}

	void ReqSuccess(string text)
	{
		ParamData data = JsonMapper.ToObject<ParamData>(text);
		m_Version = (int)data.param_ver;
		s_AssetbundleInfoVer = (int)data.ab_info_ver;
		m_IsSuccess = true;
		m_IsEnd = true;
	}
	
	void ReqError(int err_no)
	{
		m_IsEnd = true;
	}

	public int Version {
		get { return m_Version; }
	}
	
	public bool isEnd {
		// Also requires the None state, so callers never see the end before the retry decision and
		// cleanup have run.
		get { return (int)State.None == m_State && m_IsEnd; }
	}
	
	public bool isSuccess {
		get { return m_IsSuccess; }
	}
	
	/// <summary>
	/// Target of the JSON mapping; the field names must match the keys in the server response.
	/// </summary>
	public class ParamData
	{
		public int  param_ver = -1;
		public int  ab_info_ver = -1;
	}
	
}
