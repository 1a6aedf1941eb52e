/*
 * A loading screen that starts an async scene load and shows a camera, a background, a spinning
 * icon and an optional help message until the scene is loaded. LoadStart records the target level
 * name and starts the load. Start builds the pieces as children of this object on the "LOADING"
 * layer and reads that name, so LoadStart needs to be called before Start runs, for example right
 * after instantiation. Update calls CheckEndAndDestroy every frame, and it removes the object once
 * BMApplication reports the recorded level as loaded, unless the static s_EnableDestroy flag is
 * off.
 */
using UnityEngine;

/// <summary>
/// ロード中に表示するオブジェクト
/// </summary>
public class BMLoadingObj : MonoBehaviour
{
	/// <summary>オブジェクト破壊のフラグを初期化</summary>
	public static bool s_EnableDestroy = true;
	/// <summary>オブジェクト破壊のフラグを設定</summary>
	public static void SetEnableDestroy( bool flag ){ s_EnableDestroy = flag; }
	/// <summary>オブジェクト破壊のフラグを取得</summary>
	public static bool isEnableDestroy{ get{ return s_EnableDestroy; } }
	
	/// <summary>背景プレハブ</summary>
	public GameObject BgPrefab = null;
	/// <summary>アイコンプレハブ</summary>
	public GameObject IconPrefab = null;
	/// <summary>説明ウィンドウプレハブ</summary>
	public GameObject HelpWindowPrefab = null;
	/// <summary>説明テキストプレハブ</summary>
	public GameObject HelpTextPrefab = null;
	/// <summary>カメラ</summary>
	public Camera CameraPrefab = null;
		
	/// <summary>読み込みシーン</summary>
	private string	m_LevelName = null;
	/// <summary>アイコン</summary>
	private GameObject	m_Icon = null;

	/// <summary>
	/// 開始指示
	/// </summary>
	public void LoadStart( string lv )
	{
		//読み込みレベル名を記録
		m_LevelName = lv;

		//読み込み開始
		Application.LoadLevelAsync(lv);
	}

	/// <summary>
	/// ロード完了のチェックと解放
	/// </summary>
	/// <returns>
	/// The end and destroy。
	/// </returns>
	public bool CheckEndAndDestroy()
	{
		//オブジェクト破壊のフラグを確認
		if( !s_EnableDestroy )
			return false;
		
		//読み込みレベルがロードされたレベルと同じであるか
		if( BMApplication.GetLoadedLevenName().Equals( m_LevelName ) )
		{
			//自分自身を消す
			Destroy(gameObject);
		
			//メモリ開放とガベージコレクト
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
		
			// True only on the frame the names match; after Destroy the object is gone, so Update
			// stops polling.
			return true;
		}
		
		// False both while destruction is disabled and while another level is still reported as
		// loaded.
		return false;
	}
	
	//------------------------------------------------------------------------
	private void OnEnable()
	{
		// While the loader is enabled, sound effects are suppressed and the screen is kept awake;
		// OnDisable undoes both, so the two methods must stay paired.
		SoundManager.SetNoSeFlag( true );
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	private void OnDisable()
	{
		// Restores both settings in reverse order of OnEnable.
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		SoundManager.SetNoSeFlag( false );
	}
		
	/// <summary>
	/// 生成時に呼ばれる
	/// </summary>
	void Start()
	{
		//レイヤーの作成
		Camera cam = Instantiate( CameraPrefab ) as Camera;
		if( null != cam )
		{
			// Each spawned piece is parented to this transform, so Destroy(gameObject) in
			// CheckEndAndDestroy removes them all together.
			cam.transform.parent = transform;
		}
		
		// Every spawned piece gets this layer, with its children, through SetLayerRecursively.
		int cam_lay = LayerMask.NameToLayer("LOADING");
		
		//背景画像のコピー
		GameObject bg = Instantiate( BgPrefab ) as GameObject;
		if( null != bg )
		{
			CommonFunc.SetLayerRecursively( bg , cam_lay );
			bg.transform.parent = transform;
		}
		
		//アイコンとエラーメッセージのコピー
		GameObject _icon = Instantiate( IconPrefab ) as GameObject;
		if( null != _icon )
		{
			CommonFunc.SetLayerRecursively( _icon , cam_lay );
			// m_Icon is the child named "Icon" that Update rotates; if this lookup leaves nothing,
			// Update skips the rotation.
			m_Icon = CommonFunc.SearchChildNameStrict( _icon , "Icon" );
			_icon.transform.parent = transform;
		
			// Fills the text object keyed "ROADING" inside the icon prefab with the localized
			// loading string.
			Tk2dUtil.SetText( _icon , "ROADING" , AllText.GetString( AllText.LoadingIcon ) );
		}
		
		//バトルの時は探索管理マスターを消す
		if ( "BattleMain" == m_LevelName )
		{
			// When loading "BattleMain", an existing "TansakuManage" object is destroyed and
			// memory is freed before the new scene arrives.
			GameObject obj = GameObject.Find( "TansakuManage" );
			if ( obj )
			{
				Destroy( obj );
				Resources.UnloadUnusedAssets();
				System.GC.Collect();
			}
		}
		
		// If the target level is already the loaded one, the loading camera is switched off; the
		// first Update will then destroy the object.
		if ( BMApplication.GetLoadedLevenName().Equals( m_LevelName ) )
		{
			cam.enabled = false;
		}
		
		// Coin button display is hidden for the life of the loader and restored in OnDestroy.
		MobageCoinButton.enableDisp = false;
		
		//ヘルプを作成
		CreateHelp( cam_lay );
	}
	
	//------------------------------------------------------------------------
	/// <summary>
	/// オブジェクトが消される時に呼ばれる
	/// </summary>
	void OnDestroy()
	{		
		MobageCoinButton.enableDisp = true;
	}
	
	void CreateHelp( int layer )
	{
		// The "MonsterSlotMain" scene gets no help window.
		if ( m_LevelName == "MonsterSlotMain"	)
		{
			return;
		}
		
		string str1 = null, str2 = null;
		//ランダムに表示情報を選択する
		if ( ! LoadingHelp.GetRandomHelpMessage( out str1, out str2 ) )
		{
			// No window is created when GetRandomHelpMessage finds no message to show.
			return;
		}
		
		GameObject _windowobj = Instantiate( HelpWindowPrefab ) as GameObject;
		if( null != _windowobj )
		{
			CommonFunc.SetLayerRecursively( _windowobj , layer );
			_windowobj.transform.parent = transform;
		}
		
		GameObject _helpobj = Instantiate( HelpTextPrefab ) as GameObject;
		if( null != _helpobj )
		{
			CommonFunc.SetLayerRecursively( _helpobj , layer );
			_helpobj.transform.parent = transform;
		
			// The two selected strings go to the children "Text_00" and "Text_01".
			Tk2dUtil.SetText( CommonFunc.SearchChild( _helpobj , "Text_00" ) , str1 );
			Tk2dUtil.SetText( CommonFunc.SearchChild( _helpobj , "Text_01" ) , str2 );
		}
		
		return;
	}
	
	/// <summary>
	/// 毎フレーム呼ばれる
	/// </summary>
	void Update()
	{
		//ロード完了で自分自身を消す
		CheckEndAndDestroy();
		
		//アイコンを回転させる
		if( m_Icon )
		{
			// Spins one turn per second: at 30 fps smoothDeltaTime is about 0.033, giving 12
			// degrees; a 0.2 s hitch gives 72, which the cap cuts to 45.
			float rot = Time.smoothDeltaTime * 360.0f;
			rot = Mathf.Min( rot , 45.0f );
			m_Icon.transform.Rotate( new Vector3( 0 , 0 , rot ) );
		}
	}
}
