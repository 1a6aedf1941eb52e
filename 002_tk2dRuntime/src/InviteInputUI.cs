/*
 * Lets the player type an invite ID and send it. OnGUI draws an invisible IMGUI text field and
 * copies its text into a tk2d label. Update handles, in priority order, an open warning dialog, an
 * open result dialog, a send in progress, then the two buttons. A valid ID adds an InviteIDSend
 * component whose message is shown when it ends. IsEnd turns true on cancel or when the result
 * dialog closes, and success also reloads the level. Init must run before Start, which builds the
 * buttons with the GUI camera.
 */
using UnityEngine;

////////////////////////////////////////////////////////////////////////////////
/// <summary>
/// IDを入力UI
/// </summary>
////////////////////////////////////////////////////////////////////////////////
public class InviteInputUI : MonoBehaviour {
//! enum
	/// <summary>ボタン種別</summary>
	private enum eButton {
		/// <summary>
		/// Values double as indices into m_Button and the child names in Start, so Btn_01 is Send
		/// and Btn_02 is Cancel.
		/// </summary>
		Send = 0,	//< 送信
		Cancel,		//< キャンセル
		Num,
	}
//!メンバ変数
	/// <summary>窓</summary>
	public GameObject	BaseWindowPrefab;
	/// <summary>UI</summary>
	public GameObject	InputUiPrefab;
	/// <summary>窓</summary>
	private GameObject	m_BaseWindow;
	/// <summary>UI</summary>
	private GameObject	m_UI;

	/// <summary>GUIカメラ</summary>
	private Camera	m_GuiCamera;
	/// <summary>ボタン操作</summary>
	private CommonUIButton[]	m_Button;

	/// <summary>遊びを終了するかどうか</summary>
	private bool			m_EndFlag;
	/// <summary>窓を表示しているかどうか</summary>
	private bool			m_WindowFlag;
	/// <summary>成功しているか</summary>
	private bool			m_IsSuccess;
	/// <summary>警告中かどうか</summary>
	private bool			m_IsWarning;
	/// <summary>ID送信</summary>
	private InviteIDSend	m_InviteIDSend;

	/// <summary>IDを入力するためのUI表示窓の左上ｘ座標</summary>
	public float TextField_x = 0.25f;
	/// <summary>IDを入力するためのUI表示窓の左上ｙ座標</summary>
	public float TextField_y = 0.35f;
	/// <summary>IDを入力するためのUI表示窓の横幅</summary>
	public float TextField_w = 0.5f;
	/// <summary>IDを入力するためのUI表示窓の高さ</summary>
	public float TextField_h = 0.12f;
	/// <summary>IDを入力するためのUI表示のためのRect</summary>
	private Rect	m_SearchRect = new Rect();
	/// <summary>入力文字列</summary>
	private string	m_InputStr = string.Empty;

//!関数群
	public void Init( Camera in_GuiCamera ) {
		// Must be called before Start, since the buttons and the later dialogs use this camera.
		m_GuiCamera = in_GuiCamera;
	}
	//========================================
	/// <summary>開始したときに1回だけ実行</summary>
	//----------------------------------------
	private void Start() {
		//┌────────────────────────────────┐
		//│窓、UI生成														│
		//└────────────────────────────────┘
			m_BaseWindow = UnityEngine.Object.Instantiate( BaseWindowPrefab ) as GameObject;
			m_BaseWindow.transform.parent = transform;
			m_UI = UnityEngine.Object.Instantiate( InputUiPrefab ) as GameObject;
			m_UI.transform.parent = transform;


		//┌────────────────────────────────┐
		//│一連の画面よりも手前に出したい・・Zだけなら出来るかな？	│
		//└────────────────────────────────┘
			Vector3 pos = transform.localPosition;pos.z = -6.0f;//WindowをZ -5なので、それより手前
			transform.localPosition = pos;

		//┌────────────────────────────────┐
		//│画面UI要素の取得、メッセージを設定						│
		//└────────────────────────────────┘
			string[] objects = {
				"Btn_01",
				"Btn_02",
			};
			// Num bounds the loop, so the objects array must hold one name per button in enum
			// order.
			int num = (int)eButton.Num;
			m_Button = new CommonUIButton[num];
			for( int i1=0; i1<num; ++i1 ) {
				m_Button[i1] = new CommonUIButton();
				GameObject obj = CommonFunc.SearchChild( m_UI, objects[i1] );
				// Each button's hit area is the Btn_Push child of its button object.
				GameObject hit = CommonFunc.SearchChild( obj , "Btn_Push" );
				m_Button[i1].Create( m_GuiCamera, hit, null, obj );
				switch( (eButton)i1 ) {
				case eButton.Send:
					Tk2dUtil.SetText( obj, "Text_Btn", AllText.GetString( AllText.HomeInviteInputSend ) );
					break;
				case eButton.Cancel:
					Tk2dUtil.SetText( obj, "Text_Btn", AllText.GetString( AllText.CommonCancel ) );
					break;
				}
			}
			Tk2dUtil.SetText( m_UI, "Text_Midashi00", AllText.GetString( AllText.HomeInviteInputID ) );
			// The label starts empty and is rewritten from m_InputStr on every OnGUI pass.
			Tk2dUtil.SetText( m_UI, "Text_01", m_InputStr );

		//┌────────────────────────────────┐
		//│IDを入力するための定数を算出して格納する			│
		//└────────────────────────────────┘
			m_SearchRect = Util.MakeRectForGUI(TextField_x, TextField_y, TextField_w, TextField_h );
	}

	//========================================
	/// <summary>起動毎に実行するもの</summary>
	//----------------------------------------
	private void Update() {
		// While a warning is up nothing else runs; closing it with the button clears the input,
		// and if the window has already closed only the flag is dropped.
		if( m_IsWarning ) {
			if( WindowManage.CheckOpen() ) {
				if( 0 == WindowManage.CheckBtnOn() ) {
					WindowManage.ReqClose();
					m_InputStr = string.Empty;
					m_IsWarning = false;
				}
			}else {
				m_IsWarning = false;
			}
			return;
		}

		//┌────────────────────────────────┐
		//│結果窓表示中														│
		//└────────────────────────────────┘
		if( m_WindowFlag ) {
			// Once the dialog's button check returns 0 the dialog closes and IsEnd turns true;
			// m_WindowFlag stays set, so later frames stay in this branch.
			if( 0 == WindowManage.CheckBtnOn() ) {
				WindowManage.ReqClose();
				m_EndFlag = true;
				if( m_IsSuccess ) {
					//成功したら画面を読み直す
					BMApplication.FadeoutReloadLevel( m_GuiCamera );
				}
			}
			return;
		}

		//┌────────────────────────────────┐
		//│送信中か														│
		//└────────────────────────────────┘
		if( m_InviteIDSend ) {
			// Waits until the send finishes; isSuccess is kept for the reload decision, and a null
			// result shows an empty message.
			if( m_InviteIDSend.isEnd ) {
				m_IsSuccess = m_InviteIDSend.isSuccess;
				string text = string.Empty;
				if( null != m_InviteIDSend.result ) {
					text = m_InviteIDSend.result.msg;
				}
				WindowManage.SetText_OK( text, m_GuiCamera, false );
				WindowManage.ReqOpen();
				m_WindowFlag = true;
				// Removing the component makes the check above false on later frames, but
				// m_WindowFlag is already set, so the result branch takes over first.
				UnityEngine.Object.Destroy( m_InviteIDSend );
				
			}
			return;
		}

		//┌────────────────────────────────┐
		//│通常時の処理													│
		//└────────────────────────────────┘
		//◇ボタンの更新
		int num = (int)eButton.Num;
		for( int i1=0; i1<num; ++i1 ) {
			m_Button[i1].Exec( Time.deltaTime );
			// Every button is updated each frame, and only a hit runs its action.
			if( !m_Button[i1].HitCheck(true) )	continue;
			switch( (eButton)i1 ) {
			case eButton.Send:
				// A rejected ID opens a warning instead of sending, and the text field is hidden
				// while m_IsWarning is set.
				if( !SendInviteID() ) {
					m_IsWarning = true;
					WindowManage.SetText_OK( AllText.GetString( AllText.HomeInviteInputWarning ), m_GuiCamera, false );
					WindowManage.ReqOpen();
				}
				break;
			case eButton.Cancel:
				m_EndFlag = true;
				break;
			}
		}
	}

	//========================================
	/// <summary>招待IDを送る</summary>
	///
	/// <returns>送信成功時に true を返す</returns>
	//----------------------------------------
	private bool SendInviteID() {
		//・解析チェック
		uint inputID = 0;
		// Worked example: "36" parses, is divisible by 3 and gives user ID 12, the reverse of
		// InviteFromID.GetOwnID; "37" or text with letters returns false without sending.
		if( !uint.TryParse( m_InputStr, out inputID ) )	return( false );
		//・0 以上、あと３で割れるか
		if( 0 > inputID || 0 != inputID%3 )	return( false );
		//・３で割る
		int userID = UserStatus.systemInfo.UserID;
		int toUserid = (int)(inputID/3);
		// An ID that maps to the player's own user ID is rejected.
		if( userID == toUserid ) {
			//・自分のIDを入力するな！
			return( false );
		}
		// Send is called right after AddComponent, before the new component's Start reads the IDs.
		m_InviteIDSend = gameObject.AddComponent<InviteIDSend>();
		m_InviteIDSend.Send( userID, toUserid );
		return( true );
	}

	//========================================
	/// <summary>GUI表示関数</summary>
	//----------------------------------------
	private void OnGUI() {
		//カーソル非表示
		GUI.skin.settings.cursorColor = Color.clear;
		//入力欄そのものは見えないようにするため、TextFieldのスタイルを一時的に透明にする
		GUIStyle style = GUI.skin.GetStyle("TextField");

		// The TextField style belongs to the shared GUI skin, so every state's background and text
		// color is saved here and restored after drawing.
		Texture2D normalBG	= style.normal.background;
		Color normalText	= style.normal.textColor;
		Texture2D hoverBG	= style.hover.background;
		Color hoverText		= style.hover.textColor;
		Texture2D activeBG	= style.active.background;
		Color activeText	= style.active.textColor;
		Texture2D onNormalBG= style.onNormal.background;
		Color onNormalText	= style.onNormal.textColor;
		Texture2D onHoverBG	= style.onHover.background;
		Color onHoverText	= style.onHover.textColor;
		Texture2D onActiveBG= style.onActive.background;
		Color onActiveText	= style.onActive.textColor;
		Texture2D focusedBG	= style.focused.background;
		Color focusedText	= style.focused.textColor;
		Texture2D onFocusedBG= style.onFocused.background;
		Color onFocusedText	= style.onFocused.textColor;

		style.normal.background		= null;
		style.normal.textColor		= Color.clear;
		style.hover.background		= null;
		style.hover.textColor		= Color.clear;
		style.active.background		= null;
		style.active.textColor		= Color.clear;
		style.onNormal.background	= null;
		style.onNormal.textColor	= Color.clear;
		style.onHover.background	= null;
		style.onHover.textColor		= Color.clear;
		style.onActive.background	= null;
		style.onActive.textColor	= Color.clear;
		style.focused.background	= null;
		style.focused.textColor		= Color.clear;
		style.onFocused.background	= null;
		style.onFocused.textColor	= Color.clear;
		// The fixed size is set to the rect's size for this draw and reset to 0 below.
		style.fixedWidth = m_SearchRect.width;
		style.fixedHeight = m_SearchRect.height;


		// The field is not drawn while a warning is shown, so typing stops until the warning
		// closes.
		if( !m_IsWarning ) {
			GUILayout.BeginArea( m_SearchRect );
			// Input is capped at 16 characters, and the typed text replaces m_InputStr on each
			// pass.
			m_InputStr = GUILayout.TextField( m_InputStr, 16 );
			GUILayout.EndArea();
		}


		style.normal.background		= normalBG;
		style.normal.textColor		= normalText;
		style.hover.background		= hoverBG;
		style.hover.textColor		= hoverText;
		style.active.background		= activeBG;
		style.active.textColor		= activeText;
		style.onNormal.background	= onNormalBG;
		style.onNormal.textColor	= onNormalText;
		style.onHover.background	= onHoverBG;
		style.onHover.textColor		= onHoverText;
		style.onActive.background	= onActiveBG;
		style.onActive.textColor	= onActiveText;
		style.focused.background	= focusedBG;
		style.focused.textColor		= focusedText;
		style.onFocused.background	= onFocusedBG;
		style.onFocused.textColor	= onFocusedText;
		style.fixedWidth = 0;
		style.fixedHeight = 0;

		// Copies the invisible field's text into the visible tk2d label on each OnGUI call.
		Tk2dUtil.SetText( m_UI, "Text_01", m_InputStr );
	}

	//========================================
	/// <summary>遊び終了かどうか</summary>
	///
	/// <returns>遊びを終わる場合、trueを返す</returns>
	//----------------------------------------
	public bool IsEnd() {
		return( m_EndFlag );
	}

	//========================================
	/// <summary>入力文字列を返す</summary>
	///
	/// <returns>入力文字列を返す</returns>
	//----------------------------------------
	public string GetInputString() {
		// Returns the raw typed text, which may not parse as an ID.
		return( m_InputStr );
	}
}
