/*
 * Drives scripted input for automated play. A single persistent instance reads the loaded level
 * name each frame and picks the button list registered for that scene. It then steers a simulated
 * pointer onto those buttons in turn, holding a press during part of each interval. Other input
 * code reads the pointer and key through the static getters, which return zero or false unless the
 * bot is running in a listed scene with no error raised. SetError mails the first error and then
 * stops the bot for the rest of the run.
 */
using UnityEngine;
using System;

public class BotTest : MonoBehaviour {
	private static BotTest INST = null;
	/// <summary>
	/// Seconds spent on each button of a list; PushButton divides elapsed time by this to choose
	/// the current button.
	/// </summary>
	private static float PUSH_INTERVAL = 5.0f;	//ボタンを押す下地間隔.

	//シーン毎に何を押すかのLIST
	private string[] btn_name_HomeMain = { "Btn_MainManu01", "Btn_01","Btn_01", "Btn_Souko", "Btn_04" };
	/// <summary>
	/// Names go to GameObject.Find in order, one per interval, so a repeated name is pressed again
	/// on the next interval; a name with a slash is looked up as a path under a parent object.
	/// </summary>
	private string[] btn_name_Storage = { "Btn_MonsterFilter03", "Souko_Sort01/Btn_01", "Souko_Sort01/Btn_03", "WindowAplus01(Clone)/Btn_02", "MenuBtn_Back"};
	private string[] btn_name_QuestSelect = { "Base_Level1", "Base_BG", "Btn_Go", "Btn_Go" };
	private string[] btn_name_TansakuMap01 = { "MenuBtn_Home" };

	//State 情報.
	//			string			:シーン名
	//			ExecFunc		:実行関数ポインタ.
	private static State[] STATE;

	/// <summary>
	/// Pairs a scene name with the method that Update calls while that scene is loaded.
	/// </summary>
	class State {
		public delegate void ExecFunc();

		protected string mName;
		protected ExecFunc mFunc;

		public State( string name, ExecFunc func ) {
			mName = name;
			mFunc = func;
		}

		public string name{ get{ return mName; } }
		public void Update() { mFunc(); }
	}

	//Working
	private float mSec;
	private string mPrevName;
	private Vector3 mMousePos;
	private bool mKey;
	private bool mKeyDown;
	private bool mKeyUp;
	private bool mBotFlag;
	private string mMsgBuff;
	private bool mErrorFlag;
	private AppWeb m_AppWeb;


	/*------------------------------------------------------
						初期化・更新関連.
	  ------------------------------------------------------*/
	//開始時
	void Start() {
		// Only the first instance survives, so the static getters always read a single INST.
		if( INST != null ) {
			//重複削除
			Destroy( this.gameObject );
			return;
		}

		INST = this;
		// Keeps the bot alive across scene loads, so Update can follow the level name as it
		// changes.
		DontDestroyOnLoad( this.gameObject );

		// Update searches this table by name, so a scene missing from it leaves the bot disabled
		// there.
		STATE = new State[] {
			new State( "HomeMain"		, Update_HomeMain		),
			new State( "HomeStorage"	, Update_HomeStorage	),
			new State( "QuestSelect"	, Update_QuestSelect	),
			new State( "TansakuMap01"	, Update_TansakuMap01	),
		};


		//重複しない独自変数の初期化.
		m_AppWeb = gameObject.AddComponent<AppWeb>();
		mMsgBuff = string.Empty;
		mSec = 0.0f;
		mPrevName = string.Empty;
		mMousePos = Vector3.zero;
		mKey = mKeyDown = mKeyUp = false;
		mErrorFlag = false;
		mBotFlag = true;
	}

	//更新
	void Update() {
		// Nothing clears mErrorFlag, so after SetError the bot stays stopped.
		if( mErrorFlag ) return;

		string level_name = BMApplication.GetLoadedLevenName();

		//時間管理(シーン切り替え時).
		if( mPrevName != level_name ) {
			// On a scene change the timer and key state restart, so the new list begins at its
			// first button with no press carried over.
			mSec = 0.0f;
			mKey = mKeyDown = mKeyUp = false;
		}

		mPrevName = level_name;

		//SceneNameからBOTの更新.
		mBotFlag = false;

		// mBotFlag was just cleared and is set again only on a match, which is what makes IsEnable
		// false in unlisted scenes.
		foreach( State aState in STATE ) {
			if( aState.name == level_name ) {
				aState.Update();
				mBotFlag = true;
				break;
			}
		}
	}
	

	/*------------------------------------------------------
									Inner.
	  ------------------------------------------------------*/	
	private void SetMouse( float x, float y) {
		mMousePos.Set( x, y, 0.0f );
	}

	/// <summary>
	/// Derives one-frame edges: mKeyDown is true only in the frame the key goes from up to down,
	/// mKeyUp only from down to up, and a repeated value clears both.
	/// </summary>
	private void SetKey( bool push ) {
		const bool KEY_DOWN = true;

		bool last_key = mKey;
		mKey = push;
		mKeyDown = ( last_key != mKey && mKey == KEY_DOWN );
		mKeyUp   = ( last_key != mKey && mKey != KEY_DOWN );
	}


	/*------------------------------------------------------
									Static.
	  ------------------------------------------------------*/	
	//BotTestを動作させて良いかどうか.
	//	note	:単体調整時だけ動作に入れるように制御する.
	public static bool IsEnable() {
		return ( INST != null && INST.mBotFlag && !INST.mErrorFlag );
	}

	/// <summary>
	/// Each getter returns neutral input (origin, not pressed) while IsEnable is false, so callers
	/// can read them without checking first.
	/// </summary>
	public static Vector3 GetMouse() {
		if( IsEnable() ) return INST.mMousePos;
		return Vector3.zero;
	}

	public static bool GetKey() {
		if( IsEnable() ) return INST.mKey;
		return false;
	}

	public static bool GetKeyDown() {
		if( IsEnable() ) return INST.mKeyDown;
		return false;
	}

	public static bool GetKeyUp() {
		if( IsEnable() ) return INST.mKeyUp;
		return false;
	}

	/*------------------------------------------------------
						個別シーン実装関数.
	  ------------------------------------------------------*/	
	private void Update_HomeMain() { PushButton( btn_name_HomeMain, ref mSec ); }
	private void Update_HomeStorage() { PushButton( btn_name_Storage, ref mSec ); }
	private void Update_QuestSelect() { PushButton( btn_name_QuestSelect, ref mSec ); }
	private void Update_TansakuMap01() { PushButton( btn_name_TansakuMap01, ref mSec ); }
	private void Update_BattleMain() { }


	/// <summary>
	/// t is mSec passed by ref, so the wrap-around reset below persists between frames; with five
	/// names, t = 25.0 gives index 5, so t and the index go back to 0.
	/// </summary>
	private void PushButton( string[] btn_list, ref float t ) {
		if( btn_list == null ) {
			Debug.Log( "BUTTON_LIST IS NULL!" );
			return;
		}

		t += Time.deltaTime;
		float push_interval = PUSH_INTERVAL;
		int push_no = (int)( t / push_interval );
		if( push_no >= btn_list.Length ) {
			t = 0.0f;
			push_no = 0;
		}

		//カメラ.
		Camera cam = null;
		// A missing camera, camera component or button logs and returns before SetMouse and
		// SetKey, leaving the previous pointer and key state as they were.
		GameObject go_cam = GameObject.Find( "GuiCamera" );
		if( go_cam == null ) {
			Debug.Log( "CAMERA OBJ IS NULL!" );
			return;
		}
		cam = go_cam.GetComponent<Camera>();
		if( cam == null ) {
			Debug.Log( "CAMERA IS NULL!!" );
			return;
		}

		//ボタン座標取得.
		GameObject btn = null;
		btn = GameObject.Find( btn_list[ push_no ] );
		if( btn == null ) {
			Debug.Log( "OBJ IS NULL: " + btn_list[ push_no ] );
			return;
		}

		Vector3 screen_pos = btn.transform.position;
		// Converts the button's world position into screen pixels through the GUI camera, the same
		// space as mouse coordinates.
		screen_pos = cam.WorldToScreenPoint( screen_pos );
		SetMouse( screen_pos.x, screen_pos.y );

		// t_span is the time into the current interval, and the key is held from 30% to 85% of it;
		// t = 7.0 gives index 1 and t_span 2.0, inside 1.5 to 4.25, so the key is held.
		float t_span = t - push_no * PUSH_INTERVAL;
		bool key_in = ( ( t_span >= push_interval * 0.3f ) && ( t_span <= push_interval * 0.85f ) );
		SetKey( key_in );
	}


	/*------------------------------------------------------
						エラー処理.
	  ------------------------------------------------------*/
	public static void SetError ( string msg ) {
		// The error flag set at the end makes IsEnable false, so only the first error in a run is
		// mailed.
		if( !IsEnable() ) return;

		string now_time = DateTime.Now.ToString( "yyyy/MM/dd HH:mm:ss" );
		msg = now_time + "    ERROR : " + msg + "\n";

		INST.mMsgBuff += msg;
		Debug.Log( "BOT_ERROR! : " + msg );
		INST.RequestSendMail();

		INST.mMsgBuff = string.Empty;
		INST.mErrorFlag = true;
	}



	/*------------------------------------------------------
						通信.
	  ------------------------------------------------------*/
	private void RequestSendMail() {
		// Posts the buffered messages with a fixed title through the AppWeb added in Start; the
		// success callback only logs the reply.
		m_AppWeb.CodePath = "Test/MailTest.php";

		WWWForm post = new WWWForm();
		post.AddField( "title", "[buddy]BOT ERROR MESSAGE" );
		post.AddField( "msg", mMsgBuff );
		m_AppWeb.SetWWWForm( post );

		m_AppWeb.ExecRequest( CallbackSuccess );
	}
	private void CallbackSuccess( string text ) {
		Debug.Log( "MAIL: "+ text );
	}
}
