/*
 * Runs the options screen as a state machine over select, sound, help, setting and end states,
 * each registered with init, exec and exit callbacks in Start, with Select as the first state.
 * Each init instantiates one sub-scene prefab. Each exec polls the shared common UI (m_UI) and
 * that sub-scene's result every frame to choose the next state. Each exit destroys the sub-scene
 * again. Update also creates the option sound manager from an asset bundle once it has loaded,
 * then starts or stops the BGM. The end state loads the login scene or the home scene, depending
 * on which scene came before.
 */
using UnityEngine;

public class OptionSequence : StateBehaviour
{
	/*
	 * インスペクタ設定項目.
	 */
	public OptionSequence_Select	OptionSequence_Select_Prefab;	// セレクトシーンプレハブ.
	public OptionSequence_Sound		OptionSequence_Sound_Prefab;	// サウンドシーンプレハブ.
	public OptionSequence_Help		OptionSequence_Help_Prefab;		// ヘルプシーンプレハブ.
	public OptionSequence_Setting	OptionSequence_Setting_Prefab;  // 設定シーンプレハブ.
	public OptionUI					OptionUI_Prefab;				// 共通UIプレハブ.

	private enum State
	{
		Select = 0,		///< 選択.
		Sound,			///< サウンド.
		Help,			///< ヘルプ.
		Setting = 3,	/// < 設定.
		End				///< 終了.
	}

	/// <summary>
	/// Read when the common UI and the select sub-scene are built; InitState_Select clears it, so a
	/// true value set elsewhere affects only the next opening of this screen.
	/// </summary>
	public static bool s_LogoutOnlyFlag = false;
	/// <summary>
	/// Set at the end of Start from the previous level name; InitState_End uses it to return to the
	/// login scene instead of the home scene.
	/// </summary>
	private static bool s_IsTitle;
	
	/*
	 * メンバ変数関連.
	 */
	private OptionSequence_Select	m_Seq_Select;	///< セレクトシーンクラス.
	private OptionSequence_Sound	m_Seq_Sound;	///< サウンドシーンクラス.
	private OptionSequence_Help		m_Seq_Help;		///< ヘルプシーンクラス.
	private OptionSequence_Setting	m_Seq_Setting;	//設定シーンクラス.
	private OptionUI				m_UI;			// 処理共通UIクラス.
	private Camera					GuiCamera;
	private SoundManager			m_Snd;
	/// <summary>
	/// Asset bundle load handle for the sound manager; UpdateBGM polls it while it is 0 or more and
	/// sets it back to -1 once the prefab has been instantiated.
	/// </summary>
	private int						m_SoundManagerLoadID = -1;
	/// <summary>
	/// Requested BGM state, compared with m_PlayBGM, the actual one; UpdateBGM reconciles the two,
	/// and RefreshVolume rewrites the request from the volume settings.
	/// </summary>
	private bool					m_ReqBGM = true;
	private bool					m_PlayBGM;
	private AppVersion				m_Version;
	
	public void Start()
	{
		// GuiCamera stays null when no object of that name exists, and that null is then passed to
		// every UI Init.
		GameObject guiCameraObj = GameObject.Find("GuiCamera");
		if( guiCameraObj )
		{
			GuiCamera = guiCameraObj.GetComponent< Camera>();
		}

		//共通UI生成.
		m_UI = Instantiate( OptionUI_Prefab ) as OptionUI;
		// The flag reaches the common UI here, before the state machine exists, so it is read
		// before InitState_Select resets it.
		m_UI.SetLogoutOnlyFlag( s_LogoutOnlyFlag );
		m_UI.Init( GuiCamera );
		m_UI.transform.parent = gameObject.transform;

		string loadPath = "Sound/Option/OptionSoundManager.asb";
		// The load is only queued here; the sound manager is created later in UpdateBGM once the
		// bundle's prefab is ready.
		m_SoundManagerLoadID = AssetBundleManager_Local.instance.AddLoadData( loadPath, true );

		// ステートメソッド生成.
		SetStateFuncs( new StateBehaviour.StateFuncs[] {
		new StateBehaviour.StateFuncs(
			(int)State.Select,
			InitState_Select,
			ExecState_Select,
			ExitState_Select ),
		new StateBehaviour.StateFuncs(
			(int)State.Sound,
			InitState_Sound,
			ExecState_Sound,
			ExitState_Sound ),
		new StateBehaviour.StateFuncs(
			(int)State.Help,
			InitState_Help,
			ExecState_Help,
			ExitState_Help),
		new StateBehaviour.StateFuncs(
			(int)State.Setting,
			InitState_Setting,
			ExecState_Setting,
			ExitState_Setting),
		new StateBehaviour.StateFuncs(
			(int)State.End,
			InitState_End,
			ExecState_End,
			ExitState_End ) }, (int)State.Select );

		//バージョン準備処理.
		m_Version = GameGlobalObj.GetVersion();
		s_IsTitle = BMApplication.GetPrevLevelName() == "MobageLogin";
	}

	private void Update()
	{
		UpdateState();
		UpdateBGM();
	}

	private void UpdateBGM()
	{
		// Polls every frame until the queued prefab is available; the handle is cleared as soon as
		// a prefab is returned, so polling stops even if no SoundManager component is found.
		if( 0 <= m_SoundManagerLoadID )
		{
			GameObject go = AssetBundleManager_Local.instance.GetPrefab( m_SoundManagerLoadID );
			if( go != null )
			{
				GameObject obj = Instantiate( go ) as GameObject;

				if( obj != null )
				{
					m_Snd = obj.GetComponent< SoundManager >();
					if( m_Snd )
					{
						m_Snd.Init();
						m_Snd.LoadAll();
					}
				}

				m_SoundManagerLoadID = -1;
			}
		}

		// Starting or stopping the BGM is held back for the first second after the level loads,
		// even if the sound manager already exists.
		if( Time.timeSinceLevelLoad < 1.0f )
		{
			return;
		}

		if( m_Snd == null )
		{
			return;
		}

		// Acts only when the request and the actual state differ, so PlayBGM and Stop are each
		// called once per change rather than every frame.
		if( !m_PlayBGM )
		{
			if( m_ReqBGM )
			{
				m_Snd.PlayBGM( 0, 0 );
				m_PlayBGM = true;
			}
		}
		else
		{
			if( !m_ReqBGM )
			{
				m_Snd.Stop( 0, 0 );
				m_PlayBGM = false;
			}
		}
	}

	private void RefreshVolume()
	{
		if( m_Snd != null )
		{
			// Sets the local BGM volume to 0 and requests BGM only when both master and BGM volume
			// are enabled; does nothing before the sound manager exists.
			m_Snd.SetLocalVolumeBGM( 0 );
			m_ReqBGM = OptionSettings.IsAvailable( OptionSettings.EItem.MasterVolume ) &&
								OptionSettings.IsAvailable( OptionSettings.EItem.BgmVolume );
		}
	}

	/*
	 * セレクトシーンの初期化処理.
	 */
	private void InitState_Select()
	{
		//セレクトシーンクラス生成.
		m_Seq_Select = Instantiate( OptionSequence_Select_Prefab ) as OptionSequence_Select;
		m_Seq_Select.SetLogoutOnlyFlag( s_LogoutOnlyFlag );
		s_LogoutOnlyFlag = false;// クラス生成時に設定済みなので次回以後用にリセットしておく

		m_Seq_Select.Init( GuiCamera );
	}

	/*
	 * セレクトパネルの操作ハンドリング.
	 * 戻るボタン/ホームボタンはオプションシーン終了.
	 * サウンド/設定ボタンは、各シーンに遷移する.
	 */
	private void ExecState_Select()
	{
		// A FAQs result returns before the common UI is checked, so Home and Back are ignored in
		// that frame.
		switch( m_Seq_Select.GetResult() )
		{
		case OptionSequence_Select.EResult.FAQs:
			//何もしない
			return;
		}

		switch( m_UI.GetResult() )
		{
		case OptionUI.EResult.Home:
		case OptionUI.EResult.Back:
			ChangeState( (int)State.End );
			break;
		default:
			// A Help or Continue result leaves the select state running.
			switch( m_Seq_Select.GetResult() )
			{
			case OptionSequence_Select.EResult.Sound:
				ChangeState( (int)State.Sound );
				break;
			case OptionSequence_Select.EResult.Help:
				break;
			case OptionSequence_Select.EResult.Setting:
				ChangeState( (int)State.Setting );
				break;
			}
			break;
		}
	}

	/*
	 * セレクトシーンの終了処理.
	 * ここでは、セレクトシーンの破棄のみを行う.
	 */
	private void ExitState_Select()
	{
		Destroy( m_Seq_Select.gameObject );
	}

	/*
	 * サウンドシーンの初期化処理.
	 */
	private void InitState_Sound()
	{
		//サウンドシーンクラス生成.
		m_Seq_Sound = Instantiate( OptionSequence_Sound_Prefab ) as OptionSequence_Sound;
		m_Seq_Sound.Init( GuiCamera );
		// Only the sound sub-scene is parented under this object; the select, help and setting
		// sub-scenes stay at the scene root until their exit destroys them.
		m_Seq_Sound.transform.parent = transform;
	}

	private void ExecState_Sound()
	{
		// Home leaves the options screen and Back returns to Select; otherwise the sound
		// sub-scene's Done result also returns to Select.
		switch( m_UI.GetResult() )
		{
		case OptionUI.EResult.Home:
			ChangeState( (int)State.End );
			return;
		case OptionUI.EResult.Back:
			ChangeState( (int)State.Select );
			return;
		}

		OptionSequence_Sound.EResult res = m_Seq_Sound.GetResult();
		switch( res )
		{
		case OptionSequence_Sound.EResult.Done:
			ChangeState( (int)State.Select );
			break;
		}
	}

	private void ExitState_Sound()
	{
		Destroy( m_Seq_Sound.gameObject );
	}

	/*
	 * ヘルプシーンの初期化処理.
	 */
	private void InitState_Help()
	{
		//ヘルプシーンクラス生成.
		m_Seq_Help = Instantiate( OptionSequence_Help_Prefab ) as OptionSequence_Help;
		m_Seq_Help.Init( GuiCamera );
	}

	private void ExecState_Help()
	{
		switch( m_UI.GetResult() )
		{
		case OptionUI.EResult.Home:
			ChangeState( (int)State.End );
			return;
		case OptionUI.EResult.Back:
			ChangeState( (int)State.Select );
			break;
		}
	}

	private void ExitState_Help()
	{
		Destroy( m_Seq_Help.gameObject );
	}

	/*
	 * 設定シーンの初期化処理.
	 */
	private void InitState_Setting()
	{
		//設定シーンクラス生成.
		m_Seq_Setting = Instantiate( OptionSequence_Setting_Prefab ) as OptionSequence_Setting;
		m_Seq_Setting.Init( GuiCamera );
	}

	private void ExecState_Setting()
	{
		// While the setting sub-scene has a dialog open, Home and Back on the common UI are not
		// acted on.
		if( m_Seq_Setting.IsOpenDlg() )
		{
			return;
		}
		switch( m_UI.GetResult() )
		{
		case OptionUI.EResult.Home:
			ChangeState( (int)State.End );
			return;
		case OptionUI.EResult.Back:
			ChangeState( (int)State.Select );
			break;
		}
	}

	private void ExitState_Setting()
	{
		Destroy( m_Seq_Setting.gameObject );
	}

	/*
	 * オプションシーンの終了処理、遷移処理等.
	 */
	private void InitState_End()
	{
		// Entering End loads the next scene at once; its exec and exit do nothing.
		if( s_IsTitle )
		{
			BMApplication.LoadLevel( "MobageLogin" );
		}
		else
		{
			BMApplication.LoadLevel( "HomeMain" );
		}
	}

	private void ExecState_End()
	{
	}

	private void ExitState_End()
	{
	}

	void OnGUI()
	{
		float sw = Screen.width;
		float sh = Screen.height;
		// Label height is 4.3% of the screen height, for example 46.44 pixels on a 1080-pixel-tall
		// screen; both label areas start at 84% of the height.
		float h = sh * 0.043f;

		// ユーザーID.
		if( TemporaryUser.OFS <= UserStatus.systemInfo.UserID )
		{
			GUILayout.BeginArea( new Rect( sw * 0.2f, sh * 0.84f, sw * 0.6f, sh ) );
			GUILayout.Label( UserStatus.systemInfo.UserID.ToString(), GUILayout.Height( h ) );
			GUILayout.EndArea();
		}

		//リビジョン情報.
		if( (int)State.Select == m_State )
		{
			GUILayout.BeginArea( new Rect( sw * 0.7f, sh * 0.84f, sw * 0.6f, sh ) );
			GUILayout.Label( m_Version.ToString(), GUILayout.Height( h ) );
			GUILayout.EndArea();
		}
	}
}
