/*
 * Runs the intro step in which the player picks one of three starter monsters, as a state machine
 * registered in Start and advanced by UpdateState each frame. It spawns the three candidates and
 * waits until all are built. It then fades in and shows a mentor message, and hands control to a
 * selection UI whose result either returns to the unselected state or confirms a choice. On
 * confirmation the chosen monster moves to slot 0's pose, and its index is posted until a request
 * completes without error. IsEnd turns true once the last mentor page is read.
 */
using UnityEngine;
using System;

////////////////////////////////////////////////////////////////////////////////
/// <summary>
/// ゲーム説明の、選ばれし者に選んでもらうモンスターのセクション
/// </summary>
////////////////////////////////////////////////////////////////////////////////
public class HomeIntroSelectMonster : StateBehaviour {
//! メンバ変数
	/// <summary>状態</summary>
	private enum State {
		/// <summary>
		/// States run in this order, except that Select goes back to Unselect on CANCEL; End has no
		/// successor.
		/// </summary>
		SetupMonster,		/// < モンスターを配置中
		Mentor_First,		/// < 最初の導師メッセージ
		Unselect,			/// < モンスター未選択中
		Select,				/// < モンスター選択中
		SetupHomeMenu,		/// < ホームメニュー設定
		End,				/// < 遊び終了
	}
	/// <summary>選択候補のモンスター種別</summary>
	private static int[]	MONSTER_TYPE = new int[]{ 0, 54, 35 };

	/// <summary>ホームモンスタープレハブ</summary>
	public HomeMonster		HomeMonsterPrefab;
	/// <summary>導師UIプレハブ</summary>
	public MentorWindow		MentorWindowPrefab;
	/// <summary>モンスター選択UIプレハブ</summary>
	public HomeSelectMonster	HomeSelectMonsterPrefab;

	/// <summary>作成したモンスター選択UI</summary>
	private HomeSelectMonster	m_UI;
	/// <summary>作成したモンスターマネージャー</summary>
	private HomeMonster[]	m_HomeMonsterArr = new HomeMonster[3];
	/// <summary>作成した導師UI</summary>
	private MentorWindow	m_Mentor;

	/// <summary>メインカメラ</summary>
	private Camera			MainCamera;
	/// <summary>GUIカメラ</summary>
	private Camera			GuiCamera;
	/// <summary>モンスターカメラ</summary>
	private Camera			MonsterCamera;
	/// <summary>フェード担当</summary>
	private CameraFader	m_Fader;

	/// <summary>選んだモンスターの添え字</summary>
	private int 			m_SelectedIndex;
	/// <summary>遊び終了フラグ</summary>
	private bool			m_EndFlag;
	/// <summary>ホームモンスター、データベースにセットするための通信</summary>
	private AppWeb			m_AppWebSelect = null;

//! メソッド
	//========================================
	/// <summary>フェード担当を渡すだけ</summary>
	//----------------------------------------
	public CameraFader fader {
		// Write-only; the stored fader is first used when SetupMonster finishes, so it must be set
		// before then.
		set { m_Fader = value; }
	}

	//========================================
	/// <summary>開始したときに１回だけ実行</summary>
	//----------------------------------------
	public void Start() {
		// Cameras are looked up by object name, and a missing object leaves that field null; the
		// GUI camera is passed to every mentor window and to the selection UI.
		m_EndFlag = false;
		//┌────────────────────────────────┐
		//│カメラを探しておく											│
		//└────────────────────────────────┘
			GameObject a_MainCamera = GameObject.Find( "Main Camera" );
			if( a_MainCamera )	MainCamera = a_MainCamera.GetComponent<Camera>();
			GameObject a_GuiCamera = GameObject.Find( "GuiCamera" );
			if( a_GuiCamera )	GuiCamera = a_GuiCamera.GetComponent<Camera>();
			GameObject a_MonsterCamera = GameObject.Find( "MonsterCamera" );
			if( a_MonsterCamera )	MonsterCamera = a_MonsterCamera.GetComponent<Camera>();

		//┌────────────────────────────────┐
		//│インジケーター作る　											│
		//└────────────────────────────────┘
			GameObject a_Indicator = new GameObject("indicator");
			// The indicator object is created before the states are registered, because the first
			// state's init turns the indicator on.
			a_Indicator.AddComponent<CircleIndicator>();

		//┌────────────────────────────────┐
		//│状態とコールバック登録										│
		//└────────────────────────────────┘
			SetStateFuncs(new StateFuncs[]{
				new StateFuncs((int)State.SetupMonster,  InitState_SetupMonster,  ExecState_SetupMonster,  ExitState_SetupMonster),
				new StateFuncs((int)State.Mentor_First, InitState_Mentor_First, ExecState_Mentor_First, ExitState_Mentor_First),
				new StateFuncs((int)State.Unselect, InitState_Unselect, ExecState_Unselect, ExitState_Unselect),
				new StateFuncs((int)State.Select, InitState_Select, ExecState_Select, ExitState_Select),
				new StateFuncs((int)State.SetupHomeMenu, InitState_SetupHomeMenu, ExecState_SetupHomeMenu, ExitState_SetupHomeMenu),
				new StateFuncs((int)State.End, InitState_End, ExecState_End, ExitState_End),
			}, (int)State.SetupMonster);
	}
	/// <summary>起動毎に実行するもの</summary>
	private void Update() {
		//┌────────────────────────────────┐
		//│アップデート処理											│
		//└────────────────────────────────┘
			UpdateState();
	}


	//========================================
	/// <summary>モンスターを配置中、の初期化</summary>
	//----------------------------------------
	private void InitState_SetupMonster() {
		// One candidate per slot of m_HomeMonsterArr, whose length of 3 drives every loop here and
		// must match MONSTER_TYPE, read by the same index; each record is level 1 with 0 exp, id 0
		// and every equip field set to -1.
		for( int i1=0; i1<m_HomeMonsterArr.Length; ++i1 ) {
			MonsterInfo monster = new MonsterInfo();
			monster.id    = 0;
			// Worked example: slot 0 reads 0 and creates type 1, slot 1 reads 54 and creates type
			// 55; the same array is also handed to the selection UI.
			monster.type  = MONSTER_TYPE[i1] + 1;
			monster.level = 1;
			monster.exp   = 0;
			monster.equip = new UserOwnMonsterEquip();
			monster.equip.OwnID = -1;
			monster.equip.Head  = -1;
			monster.equip.Hand  = -1;
			monster.equip.Leg   = -1;
			monster.equip.Shoulder = -1;
			monster.equip.Body  = -1;
			monster.equip.Opt1  = -1;
			monster.equip.Opt2  = -1;

			//・初期モンスターは作る位置が決まっているので、決められた位置に生成
			Vector3 pos;
			Quaternion rot;
			// The slot index picks a fixed spawn pose, and slot 0's pose is also where the chosen
			// monster is moved later.
			HomeUtil.GetAssignPosRot( i1, out pos, out rot );
			HomeMonster mon = HomeUtil.CreateHomeMonsterOne(
					i1, monster, pos, rot,
					HomeMonsterPrefab, null );

			m_HomeMonsterArr[i1] = mon;
		}
		// The indicator stays on until ExecState_SetupMonster sees that every monster has been
		// created.
		CircleIndicator.SetEnable( true );	//インジケータ表示
	}
	//----------------------------------------
	/// <summary>モンスターを配置中、で動くもの</summary>
	//----------------------------------------
	private void ExecState_SetupMonster() {
		// Polls each monster's isCreate every frame; the first slot still loading stops the check,
		// and nothing happens until all three report done.
		bool flag = true;
		for( int i1=0; i1<m_HomeMonsterArr.Length; ++i1 ) {
			if( !m_HomeMonsterArr[i1].isCreate ) {
				flag = false;
				break;
			}
		}
		if( flag ) {	//全部作成終わってたら次の状態へ
			CircleIndicator.SetEnable( false );
			// Fade-in starts only after all three are created, and m_Fader must be non-null at
			// this point.
			m_Fader.StartFadeIn();
			ChangeState( (int)State.Mentor_First );
		}
		else {
		}
	}
	//----------------------------------------
	/// <summary>モンスターを配置中、の後始末</summary>
	//----------------------------------------
	private void ExitState_SetupMonster() {
	}


	//========================================
	/// <summary>最初の導師の初期化</summary>
	//----------------------------------------
	private void InitState_Mentor_First() {
		// The window is parented to this object and placed low on screen; the Exec step waits for
		// its last page.
		m_Mentor = UnityEngine.Object.Instantiate( MentorWindowPrefab ) as MentorWindow;
		if( m_Mentor ) {
			string[] vs = IntroText.GetString( IntroText.IntroMentor1 );
			m_Mentor.transform.parent = transform;
			m_Mentor.Create( GuiCamera, vs );
			m_Mentor.SetWindowPos_Lower();
		}
	}
	//----------------------------------------
	/// <summary>最初の導師の動き</summary>
	//----------------------------------------
	private void ExecState_Mentor_First() {
		// Moves on once the whole first message has been paged through; the exit step destroys the
		// window, so m_Mentor must be reassigned by the next state.
		if( m_Mentor.IsPageEnd() ) {
			ChangeState( (int)State.Unselect );
		}
	}
	//----------------------------------------
	/// <summary>最初の導師の後始末</summary>
	//----------------------------------------
	private void ExitState_Mentor_First() {
		// Each state that shows a mentor creates its own window and destroys it on exit.
		GameObject.Destroy( m_Mentor.gameObject );
	}


	//========================================
	/// <summary>モンスター未選択の初期化</summary>
	//----------------------------------------
	private void InitState_Unselect() {
		//・配置出来た瞬間に明るくするために、Layer操作しておく
		for( int i1=0; i1<m_HomeMonsterArr.Length; ++i1 ) {
			// Moves each spawned monster and all its children to the Default layer on entering
			// Unselect; ExitState_Unselect puts them back on GUI.
			if( !m_HomeMonsterArr[i1] )	continue;
			CommonFunc.SetLayerRecursively(
				m_HomeMonsterArr[i1].gameObject,
				LayerMask.NameToLayer( "Default" ) );
		}

		//・導師UI作成
		m_Mentor = UnityEngine.Object.Instantiate( MentorWindowPrefab ) as MentorWindow;
		if( m_Mentor ) {
			m_Mentor.transform.parent = transform;
			string[] vs = IntroText.GetString( IntroText.IntroMentorSelMonster );
			m_Mentor.transform.parent = transform;
			m_Mentor.Create( GuiCamera, vs );
			// The next button is hidden, and this state does not wait for IsPageEnd; the window is
			// destroyed in ExitState_Unselect.
			m_Mentor.SetActiveNextButton( false );
			m_Mentor.SetWindowPos_Lower();
		}

		//・初期選択値
		m_SelectedIndex = 0;
	}
	//----------------------------------------
	/// <summary>モンスター未選択の動き</summary>
	//----------------------------------------
	private void ExecState_Unselect() {
		// Requests Select on the first update, so a CANCEL passes through here, resets the index
		// to 0 and reopens the selection UI on slot 0.
		ChangeState( (int)State.Select );
	}
	//----------------------------------------
	/// <summary>モンスター未選択の後始末</summary>
	//----------------------------------------
	private void ExitState_Unselect() {
		//・Layerを GUI に戻す
		for( int i1=0; i1<m_HomeMonsterArr.Length; ++i1 ) {
			if( !m_HomeMonsterArr[i1] )	continue;
			CommonFunc.SetLayerRecursively(
				m_HomeMonsterArr[i1].gameObject,
				LayerMask.NameToLayer( "GUI" ) );
		}

		//・導師UI削除
		GameObject.Destroy( m_Mentor.gameObject );
	}


	//========================================
	/// <summary>モンスター選択の初期化</summary>
	//----------------------------------------
	private void InitState_Select() {
		//┌────────────────────────────────┐
		//│選択UIのインスタンス作る										│
		//└────────────────────────────────┘
			m_UI = UnityEngine.Object.Instantiate( HomeSelectMonsterPrefab ) as HomeSelectMonster;
			// The UI starts on m_SelectedIndex, which is 0 after Unselect, and receives
			// MONSTER_TYPE for its candidates.
			m_UI.Init( MainCamera, GuiCamera, MonsterCamera, m_SelectedIndex, MONSTER_TYPE );
			m_UI.gameObject.transform.parent = gameObject.transform;

		//・導師UI作成						
		m_Mentor = CreateSelectMentorWindow();
	}
	//----------------------------------------
	/// <summary>モンスター選択の動き</summary>
	//----------------------------------------
	private void ExecState_Select() {
		// DECIDE stores the final index before leaving, CANCEL returns to Unselect, and any other
		// result keeps this state.
		HomeSelectMonster.EResult result = m_UI.GetResult();
		switch( result ) {
		case HomeSelectMonster.EResult.DECIDE:
			// The final index decides which monster SetupHomeMenu moves and is posted as
			// select_idx.
			m_SelectedIndex = m_UI.GetSelectedIndex();
			ChangeState( (int)State.SetupHomeMenu );
			break;
		case HomeSelectMonster.EResult.CANCEL:
			ChangeState( (int)State.Unselect );
			break;
		}

		//・選択が変更されたときに、導師UI作り直し
		if( m_SelectedIndex != m_UI.GetSelectedIndex() ) {
			m_SelectedIndex = m_UI.GetSelectedIndex();
			GameObject.Destroy( m_Mentor.gameObject );
			m_Mentor = CreateSelectMentorWindow();
		}
	}


	/// <summary>
	/// Builds the explanation window for m_SelectedIndex, placed high on screen with the next
	/// button hidden; the caller keeps it in m_Mentor and destroys it.
	/// </summary>
	private MentorWindow CreateSelectMentorWindow() {
		MentorWindow ret;

		ret = UnityEngine.Object.Instantiate( MentorWindowPrefab ) as MentorWindow;

		// Array order maps slot to text: slot 0 uses MonsterExplain_1, slot 1 uses
		// MonsterExplain_3 and slot 2 uses MonsterExplain_2.
		string[] Texts = {
			IntroText.GetString( IntroText.IntroMentor_MonsterExplain_1 ),
			IntroText.GetString( IntroText.IntroMentor_MonsterExplain_3 ),
			IntroText.GetString( IntroText.IntroMentor_MonsterExplain_2 ),
		};	
		if( ret ) {
			// m_SelectedIndex must be 0 to 2 here, or the lookup throws IndexOutOfRangeException.
			string sentence = Texts[m_SelectedIndex];
			ret.transform.parent = transform;
			ret.Create( GuiCamera, sentence );
			ret.SetActiveNextButton( false );
			ret.SetWindowPos_Upper();
		}
		return ret;
	}
	//----------------------------------------
	/// <summary>モンスター選択の後始末</summary>
	//----------------------------------------
	private void ExitState_Select() {
		// The selection UI and the current explanation window belong to this state and are removed
		// on both DECIDE and CANCEL.
		GameObject.Destroy( m_UI.gameObject );
		GameObject.Destroy( m_Mentor.gameObject );
	}


	//========================================
	/// <summary>ホーム設定を行っている最中、初期化</summary>
	//----------------------------------------
	private void InitState_SetupHomeMenu() {
		m_Mentor = UnityEngine.Object.Instantiate( MentorWindowPrefab ) as MentorWindow;
		if( m_Mentor ) {
			// This last message stays up while the server request runs, and its last page ends the
			// intro.
			string[] vs = IntroText.GetString( IntroText.IntroMentor3 );
			m_Mentor.transform.parent = transform;
			m_Mentor.Create( GuiCamera, vs );
			m_Mentor.SetWindowPos_Lower();
		}

		//・選んだモンスターを所定位置へ
		Vector3 pos = new Vector3();
		Quaternion rot = new Quaternion();
		// The chosen monster goes to slot 0's pose with unit scale, whichever slot it came from;
		// the other two stay where they were spawned.
		HomeUtil.GetAssignPosRot( 0, out pos, out rot );
		m_HomeMonsterArr[m_SelectedIndex].gameObject.transform.localPosition = pos;
		m_HomeMonsterArr[m_SelectedIndex].gameObject.transform.localRotation = rot;
		m_HomeMonsterArr[m_SelectedIndex].gameObject.transform.localScale = Vector3.one;

		//・DBにセット
		m_AppWebSelect = SendSelectMonster();
	}
	//----------------------------------------
	/// <summary>ホーム設定を行っている最中、サーバーに選んだモンスターをセットする</summary>
	//----------------------------------------
	private AppWeb SendSelectMonster() {
		// Each call adds a new AppWeb component and posts the user ID and chosen slot index with
		// no callbacks, so the outcome is read only by polling IsDone and IsError.
		AppWeb aw = gameObject.AddComponent<AppWeb>();
		aw.CodePath = "Game2/Home/SetIntroSelectMonster.php";
		WWWForm form = new WWWForm();
		form.AddField( "user_id", UserStatus.systemInfo.UserID );
		form.AddField( "select_idx", m_SelectedIndex );
		aw.SetWWWForm( form );
		aw.ExecRequest( null, null, true );
		return aw;
	}
	//----------------------------------------
	/// <summary>ホーム設定を行っている最中、の動き</summary>
	//----------------------------------------
	private void ExecState_SetupHomeMenu() {
		// Order matters: nothing proceeds until the request is done, and an error sends the same
		// data again instead of ending, so End is reached only after a request succeeds and the
		// mentor's last page is read.
		if( !m_AppWebSelect.IsDone() )	return;
		if( m_AppWebSelect.IsError() ) {
			m_AppWebSelect = SendSelectMonster();
			return;
		}
		if( m_Mentor.IsPageEnd() ) {
			ChangeState( (int)State.End );
		}
	}
	//----------------------------------------
	/// <summary>ホーム設定を行っている最中、の後始末</summary>
	//----------------------------------------
	private void ExitState_SetupHomeMenu() {
		GameObject.Destroy( m_Mentor.gameObject );
	}


	//========================================
	/// <summary>遊び終了の初期化</summary>
	//----------------------------------------
	private void InitState_End() {
		// Set once on entering End; IsEnd reports it to the caller.
		m_EndFlag = true;
	}
	//----------------------------------------
	/// <summary>遊び終了の動き</summary>
	//----------------------------------------
	private void ExecState_End() {
		// 特に無い
	}
	//----------------------------------------
	/// <summary>遊び終了の後始末</summary>
	//----------------------------------------
	private void ExitState_End() {
	}


	//========================================
	/// <summary>遊び終了かどうかを返す</summary>
	//----------------------------------------
	public bool IsEnd() {
		return( m_EndFlag );
	}
}
