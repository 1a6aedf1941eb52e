/*
 * Keeps one persistent object that holds inspector-set build, server, region and version settings
 * and serves them through static accessors. Other code queues a scene change with LoadLevel;
 * Update hands the pending name to LoadLevelCore, which spawns the loading object and turns off
 * scene cameras, and clears the request once that succeeds. Start begins loading the shared sound
 * bundle, and a failed load is retried after the scene changes. Update also waits for queued WWW
 * objects to finish before unloading and disposing them, sends the game to ServerErrorScene once
 * per reported server error, and forces a garbage collection about every minute.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ゲームのグローバルオブジェクト
/// </summary>
public class GameGlobalObj : MonoBehaviour
{
  /// <summary>
  /// アプリケーションビルドモードの定義
  /// </summary>
  public enum BUILD_MODE
	{
		/// <summary>
		/// ERROR is what build_mode returns when it is read before any instance has registered in
		/// Awake.
		/// </summary>
		SANDBOX			= 0,
		PRODUCTION,
		ERROR   = -1,
	}
  /// <summary>
  /// アプリケーションリージョンの定義
  /// </summary>
  public enum REGION
  {
    JP = 0,
    KR,
    CN,
    WEST,     // 欧米
    /// <summary>
    /// NONE is what Resgion returns when it is read before an instance exists.
    /// </summary>
    NONE = -1,
  }
  
	//----------------------------
	// インスペクタから設定

	// アプリケーションバージョン
	public AppVersion Version;
	// バージョン表記用：メジャー
	public int VersionMajor = 0;
	// バージョン表記用：マイナー
	public int VersionMinor = 0;
	// バージョン表記用：ビルド
	public int VersionBuild = 0;
  // アプリケーションビルドモード
  public BUILD_MODE m_BuildMode;
  // サーバー切り替え
  public AppWeb.Server m_Server;
  // サーバーバージョン
  public int m_ServerVersion;
  // リージョン
  public REGION m_Region;
  // ロードオブジェクトPrefab
  public BMLoadingObj LoadingObjPrefab;
	// インジケータPrefab
	public CircleIndicator CircleIndicatorPrefab;
  /// <summary>
  /// 常駐リソース
  /// </summary>
  public GameObject[] CommonResources;

	//----------------------------
	// その他
	static GameGlobalObj g_inst = null;
	// ロードするレベル名
	static string g_LevelName = null;
	/// <summary>
	/// Seconds between forced collections; m_CntGC adds Time.deltaTime each frame and resets after
	/// passing this value.
	/// </summary>
	const  float  GC_INTERVAL = 60.0f;
	float  m_CntGC = 0f;
	// グローバルサウンド
	static SoundManager	g_GlobalSound = null;

  // サーバーエラー発生
  private bool m_ServerError = false;
  // 最後に読み込んだシーン名
  private string m_LastLoadSceneName = null;
  // 破棄が必要なWWWクラス
  private static ArrayList g_www_destroy_buffer = null;

  /// <summary>
  /// アプリケーションのバージョン取得
  /// </summary>
  public static AppVersion GetVersion()
  {
    if (null == g_inst)
    {
      // Before Awake has registered an instance, the version is reported as -1.-1.-1 rather than
      // failing.
      return new AppVersion( -1, -1, -1 );
    }
		// The version is built from the three int fields, so these must be set in the inspector to
		// read anything other than 0.0.0.
		return new AppVersion( g_inst.VersionMajor, g_inst.VersionMinor, g_inst.VersionBuild );
  }

  /// <summary>
  /// アプリケーションが何でビルドされているのか
  /// </summary>
  public static BUILD_MODE build_mode
  {
    get
    {
      // Reaching this before Awake logs and requests Quit, but the getter still returns ERROR, so
      // callers receive that value in the meantime.
      if (null == g_inst)
      {
        Debug.Log( "GameGlobalObj isnt instantiated yet." );
        Application.Quit();
        return BUILD_MODE.ERROR;
      }
      return g_inst.m_BuildMode;
    }
  }
  /// <summary>
  /// 登録されているサーバーバージョンを取得
  /// </summary>
  public static int SERVER_VERSION
  {
    get
    {
      if (null == g_inst)
      {
        Debug.Log( "GameGlobalObj isnt instantiated yet." );
        Application.Quit();
        // -1 is the sentinel here, on the same log-and-quit path as build_mode.
        return -1;
      }
      return g_inst.m_ServerVersion;
    }
  }
  /// <summary>
  /// サーバー情報を取得
  /// </summary>
  public static AppWeb.Server Server
  {
    get
    {
      if (null == g_inst)
      {
        Debug.Log( "GameGlobalObj isnt instantiated yet." );
        Application.Quit();
        // NONE is the sentinel here, on the same log-and-quit path as build_mode.
        return AppWeb.Server.NONE;
      }
      return g_inst.m_Server;
    }
  }
  /// <summary>
  /// アプリケーションのリージョンを取得
  /// </summary>
  public static REGION Resgion
  {
    get 
    {
      if( null == g_inst )
      {
        Debug.Log( "GameGlobalObj isnt instantiated yet." );
        Application.Quit();
        return REGION.NONE;
      }
      return g_inst.m_Region;
    }
  }

  /// <summary>
  /// 指定したレベルに移動します
  /// </summary>
  public static void LoadLevel(string lv)
	{
    // Only the first request is kept: while one is pending, later calls are dropped, so a
    // different target needs CancelLoadRequest first.
    if (null != g_LevelName)
    {
			return;
    }
    g_LevelName = lv;
	}
  /// <summary>
  /// 指定したレベルの移動をキャンセルします
  /// </summary>
  public static void CancelLoadRequest()
  {
    // Clearing the name also makes isStartChangeScene false unless its own flag is set.
    g_LevelName = null;
  }
  /// <summary>
  /// シーン遷移開始
  /// </summary>
  static bool g_start_change_scene = false;
  /// <summary>
  /// Reads true while a request is pending as well as when the flag was set directly; the setter
  /// changes only the flag, which Update clears after a request is handed off.
  /// </summary>
  public static bool isStartChangeScene
  {
    get
    {
      if (g_start_change_scene || null != g_LevelName)
      {
        return true;
      }
      return false;
    }
    set
    {
      g_start_change_scene = value;
    }
  }

  static bool g_coin_enable = false;
  /// <summary>
  /// Plain static switch; nothing in this class reads it.
  /// </summary>
  public static bool isCoinShopEnable
  {
    get
    {
      return g_coin_enable;
    }
    set
    {
      g_coin_enable = value;
    }
  }

  /// <summary>
  /// サウンド取得
  /// </summary>
  public static void PlayCommonSE( eCommonSE SE )
  {
    // Values below Close or at or past Max are ignored, as is a call made before the sound bundle
    // has loaded.
    if( null == g_GlobalSound || SE < eCommonSE.Close || eCommonSE.Max <= SE )
    {
      return;
    }

    // The enum value is passed on as the sound index.
    g_GlobalSound.PlaySE( 0, (int)SE );
  }

  /// <summary>
  /// レビューページ表示
  /// </summary>
  public static void OpenReviewPage()
  {
    string url = string.Empty;

    // The URL is only filled in on Google Play builds, so every other market returns below without
    // opening anything.
    if( GameGlobalObj.IsGooglePlay() )
    {
      url = GetAppLinkURL();
    }

    if( string.IsNullOrEmpty( url ) )
    {
      return;
    }

    Application.OpenURL( url );
  }

  /// <summary>
  /// マーケットの公開先URLを取得
  /// </summary>
  public static string GetAppLinkURL()
  {
    string url = string.Empty;

    // Picks the store page by market code: Google Play builds get the Android market page, and
    // every other code gets the platform's game download page.
    if( GameGlobalObj.IsGooglePlay() )
    {
      url  = "https://market.android.com/details?id=APP_ID_PLACEHOLDER";
    }
    else
    {
      url  = "http://sp.mbga.jp/_game_launch?game_id=GAME_ID_PLACEHOLDER&download_only=1";
    }
    return url;
  }
  
  /// <summary>
  /// GooglePlay用にビルドされているか
  /// </summary>
  public static bool IsGooglePlay()
  {
    // The platform returns the market code as an integer, cast here to the enum for comparison.
    MobageMarketCode.MarketCode code = (MobageMarketCode.MarketCode)MobagePlatform.getMarketCode();
    
    return ( code == MobageMarketCode.MarketCode.GOOGLE_PLAY );
  }

  /// <summary>
  /// 破棄が必要なWWWクラスを追加する
  /// </summary>
  /// <param name='www'>
  /// 追加するオブジェクト
  /// </param>
  public static void AddWWWDestoryBuffer( WWW www )
  {
    // Created lazily; Update disposes every entry together and drops the list, so the next add
    // starts a new one.
    if( null == g_www_destroy_buffer )
    {
      g_www_destroy_buffer = new ArrayList();
    }
    g_www_destroy_buffer.Add( www );
  }

	public void SetDialogMes(string code)//戻り値を記憶する。
  {
    // Stores the given result code in AndroidDialog.
    AndroidDialog.SetResult(code);
  }

	void Awake()
	{
		// Singletonパターン
		if(null != g_inst)
		{
			// A later copy destroys its own GameObject, leaving the first instance as the one
			// every static accessor reads.
			GameObject.Destroy(gameObject);
			return;
		}
		g_inst = this;
	}

	// Use this for initialization
	void Start()
	{
		// このオブジェクトはレベル移動では破棄しない.
		DontDestroyOnLoad(gameObject);
		// サウンド読み込みの開始
		StartCoroutine( LoadSound() );

		// ダイアログの初期化
		SystemDialog.Initialize();
		LanguageSetting.RefreshLanguage();
    // ヘルプデータの初期化
    LoadingHelp.Init();
		// インジケータの初期化
		GameObject.Instantiate( CircleIndicatorPrefab );

    // 入力関連
    Input.multiTouchEnabled = false; // マルチタッチを無効
	}

  /// <summary>
  /// Loads the sound.
  /// </summary>
  /// <returns>
  /// The sound.
  /// </returns>
  IEnumerator LoadSound()
	{
		// 失敗してもいいので無限ループにはしない
    m_LastLoadSceneName = null;
		// m_LastLoadSceneName is null while this load is in flight and stays null on success; each
		// failure path stores the current scene name, which Update uses to retry after the scene
		// changes.
		string rel_path = "Sound/Common/SoundManagerCommon.asb";
		WWW www = AssetBundleManager_Local.MakeLocalWWW( rel_path, -1 );
		// Suspends the coroutine until the download finishes or fails.
		yield return www;
		if( null != www.error )
		{
			Util.Log( "load sound error: " + www.error + " : URL:" + www.url );
      m_LastLoadSceneName = BMApplication.GetLoadedLevelName();
			yield break;
		}
		
		// Each failed step below records the scene name and ends the coroutine, leaving
		// g_GlobalSound null so PlayCommonSE stays silent.
		AssetBundle ab = www.assetBundle;
    if (null == ab)
    {
      m_LastLoadSceneName = BMApplication.GetLoadedLevelName();
      yield break;
    }
		GameObject prefab = ab.mainAsset as GameObject;
    if (null == prefab)
    {
      m_LastLoadSceneName = BMApplication.GetLoadedLevelName();
      yield break;
    }
		GameObject obj = GameObject.Instantiate(prefab) as GameObject;
    if (null == obj)
    {
      m_LastLoadSceneName = BMApplication.GetLoadedLevelName();
      yield break;
    }
		g_GlobalSound = obj.GetComponent<SoundManager>();
		if(g_GlobalSound)
		{
			// Parenting under this object keeps the sound manager alive across scene loads along
			// with it.
			g_GlobalSound.gameObject.transform.parent = transform;
			g_GlobalSound.Init();
			g_GlobalSound.LoadAll();
		}
		else
		{
      m_LastLoadSceneName = BMApplication.GetLoadedLevelName();
		}
	}

	// Update is called once per frame
	void Update()
	{
    // サーバーエラー発生
    if( ServerErrorScene.CheckError() )
    {
      // 一度だけ
      if( false == m_ServerError )
      {
        // On the first frame of an error, both bundle managers get ChangeScene before the error
        // scene loads; m_ServerError latches so the load is not repeated while CheckError stays
        // true.
        AssetBundleManager.ChangeScene();
        AssetBundleManager_Local.ChangeScene();

        // サーバーエラーが発生したシーンに移行
        Application.LoadLevel("ServerErrorScene");
        m_ServerError = true;
      }
      // Every later step, including pending level loads and the periodic collection, is skipped
      // while the error persists.
      return;
    }
    // Resets the latch once the error clears, so a new error triggers the error scene again.
    m_ServerError = false;

    // 循環参照の解消
    if( null != g_www_destroy_buffer )
    {
      // All queued WWW objects are released together: if any is still downloading, the rest of
      // this frame's work is skipped and the check repeats next frame.
      bool wait = false;
      for (int i = 0; i < g_www_destroy_buffer.Count; i++)
      {
        WWW www = (WWW)g_www_destroy_buffer[i];
        if (false == www.isDone)
        {
          wait = true;
        }
      }

      if( wait )
      {
        return;
      }

      for (int i = 0; i < g_www_destroy_buffer.Count; i++)
      {
        WWW www = (WWW)g_www_destroy_buffer[i];
        AssetBundle ab = www.assetBundle;
        if (null != ab)
        {
          // Unload(true) also destroys objects loaded from the bundle; Dispose then frees the
          // request itself.
          ab.Unload(true);
        }
        www.Dispose();
      }
      g_www_destroy_buffer = null;
      Util.Log("WWW Destroy Wait Done");
    }

	  // サウンドが無かった時の再読み込み
    if (null == g_GlobalSound && null != m_LastLoadSceneName && m_LastLoadSceneName != BMApplication.GetLoadedLevelName())
    {
      // Retries only when the sound manager is missing, a failure was recorded and the scene has
      // changed since; LoadSound resets the name to null, so each failure gives one retry per
      // later scene change.
      StartCoroutine(LoadSound());
    }

		// ロード要求
		if(null != g_LevelName)
		{
      // A request refused while an old loading object is still closing stays pending and is
      // tried again on a later frame.
      if( g_inst.LoadLevelCore(g_LevelName) )
      {
        // ロード要求を空にする
        CancelLoadRequest();
        // The direct flag is cleared too, so isStartChangeScene turns false once the loading
        // object has taken over.
        g_start_change_scene = false;
      }
		}
			
		// 定期的にメモリを開放する
		m_CntGC += Time.deltaTime;
		// Example: at 30 frames per second the counter passes 60 after about 1800 frames,
		// triggering one collection and a reset.
		if(GC_INTERVAL < m_CntGC)
		{
			System.GC.Collect();
			m_CntGC = 0f;
		}
	}
	
	/// <summary>
	/// レベル移動要求の処理
	/// </summary>
  /// <param name="lv">移動先のレベル名</param>
  /// <returns>処理したかどうか</returns>
	bool LoadLevelCore(string lv)
	{
    System.GC.Collect(); // ガベージコレクションして空き容量を少しでも確保

    BMLoadingObj loadingObj = gameObject.GetComponentInChildren<BMLoadingObj>();
    // A loading object still under this one blocks the new load until CheckEndAndDestroy reports
    // it finished; returning false keeps the request pending for the next frame.
    if(null != loadingObj && null != loadingObj &&false == loadingObj.CheckEndAndDestroy())
    {
      // 開放待ち
      return false;
    }
		// ロードオブジェクトを登場させて、ロードの開始
		BMLoadingObj obj = GameObject.Instantiate(LoadingObjPrefab) as BMLoadingObj;
		if(null == obj) return false;
		// Parented here so it survives scene loads with this object and is found by the check
		// above on the next request.
		obj.transform.parent = transform;

		// ローディング開始
		obj.LoadStart(lv);
    // Entering HomeMain from any scene other than DebugAutoLogin tells BMLoadingObj not to allow
    // destruction yet.
    if( lv.Equals("HomeMain") && false == BMApplication.GetLoadedLevenName().Equals("DebugAutoLogin") )  // ログイン時用特殊処理
    {
      BMLoadingObj.SetEnableDestroy(false);
    }

    // ローディング中はカメラを消す
    int loadingLayer = LayerMask.NameToLayer("LOADING");
    // The fading camera is also left enabled; every other active camera is turned off.
    Camera fadeCamera = CameraFader.GetFadingCamera();

    foreach (Camera camera in Camera.allCameras)
    {
      // A camera whose mask is exactly the loading layer bit is the loading camera.
      if( (1 << loadingLayer) == camera.cullingMask ) // Loading用のカメラは除外
      {
        continue;
      }
      if( camera == fadeCamera ) // フェード用のカメラは除外
      {
        continue;
      }
      camera.enabled = false; // 他は無効に
    }
    //インジケータを消しておく
    CircleIndicator.SetEnable(false);
    // True tells Update the request was handed off, so it clears the pending name.
    return true;
	}
  private void onListener( MobageRemoteNotificationPayload payload )
  {
    // Logs only the message text of the received notification payload.
    string log = "message:" + payload.message;
    Util.Log( log );
  }
}
