//*********************************************************
// テストデータ管理コンポーネント // Test Data management component
//*********************************************************
using UnityEngine;

//*******************************************************
/// <summary>
/// テストデータを保持し、ホームに登録されたモンスターがいればクエスト選択へ進む。
/// </summary>
//*******************************************************
public class TestDataManage : MonoBehaviour {
	
	//データ
	static private TestData s_Data;

    public GUISkin Skin;

	AppWebUserOwnMonster m_AppWebOwnMonster;

	//*****************************************************
	// インスタンスを返す処理
	// 設定ファイルが必要になったので追加
    static public TestData Data{
		// Created on first access and filled with defaults, so every reader, HUDFPS included, sees
		// one shared instance.
		get{
			if( null == s_Data ){
				//生成
				s_Data = new TestData();
				//中身を初期化
				InitData();
			}
			return( s_Data );
		}
	}
	
	//*****************************************************
	// データ初期化
	static private void InitData(){
		// ZakoBattleHP is not set here and keeps its default of 0 until a home monster is found in
		// Update.
		s_Data.DebugGUIDisp = true;
		s_Data.BattleMovieRec = false;
		s_Data.ZakoTest = false;
        s_Data.IsDebugBattle = true;
	}

	// 割合でRect情報を生成
	// x	: 左上位置。
	// y	: 左上位置。
	// w	: 幅。
	// h	: 高さ。
	Rect GetRect( float x, float y, float w, float h ) {
		// Turns fractions of the screen into pixels: on 960×640, (0.5, 0.85, 0.4, 0.1) gives x
		// 480, y 544, width 384, height 64.
		return( new Rect( x * Screen.width, y * Screen.height, w * Screen.width, h * Screen.height ) );
	}

	/// <summary>
	/// 初期化。
	/// </summary>
	void Start() {

		m_AppWebOwnMonster = gameObject.AddComponent< AppWebUserOwnMonster >();
		m_AppWebOwnMonster.RequestMonsterList( true );
	}
	
	//更新と描画
	void Update () {
		//////////////////////////////////
		//仮のモンスター情報がないと動作しない。//
		//////////////////////////////////

		//モンスターリストの取得
		if( null != m_AppWebOwnMonster && !m_AppWebOwnMonster.isExecRequest ) {
			// Once the request has finished, the component is removed and the field cleared, which
			// also lets OnGUI start drawing.
			Destroy( m_AppWebOwnMonster );
			m_AppWebOwnMonster = null;
		}

		int OwnMonsterNum = UserStatus.gameInfo.GetOwnMonsterNum();
		if( 0 == OwnMonsterNum ) { return; }

		// The first owned monster with a non-zero home_flag sends the game to quest selection; if
		// there is none, the check repeats on the next frame.
		for(	int ii = 0 ; ii < OwnMonsterNum ; ii++ ) {
			if( UserStatus.gameInfo.GetOwnMonsterInfo(ii).home_flag == 0 ) { continue; }
			
			//バトルは１匹を対象にする。
            Data.ZakoBattleHP = 500;
            s_Data.IsDebugBattle = false;
			BMApplication.LoadLevel( "QuestSelect" );
			return;
		}
	}
	
	void OnGUI (){
		// Nothing is drawn while the monster list request is still in flight.
		if( null != m_AppWebOwnMonster ) { return; }

		GUI.skin = Skin;

		GUI.Label(GetRect( 0.05f, 0.05f, 0.9f, 0.05f ), "モンスターをホームに登録してください。" );

		if( GUI.Button(GetRect( 0.5f, 0.85f, 0.4f, 0.1f ), "Back" )) {
			BMApplication.LoadLevel( "HomeMain" );	//ホームへ戻る
		}
	}
// end Of Class
}
