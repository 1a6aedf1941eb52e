/*
 * Shows a yes / check-later confirmation through WindowManage and reports the outcome via isEnd
 * and isLogin. Open sets the text, opens the window and clears the flags. Update polls the pressed
 * button, and "yes" hands control to a platform login whose complete and cancel callbacks both end
 * the window, with only completion marking it logged in.
 */
using UnityEngine;

public class LoginConfirmWnd : MonoBehaviour
{
	// プライベート変数.
	private bool m_IsEnd;		// 画面の終了
	private bool m_Close;		// とじるの選択
	private bool m_IsLogin;		// ログインの選択

	public bool isEnd
	{
		get{ return m_IsEnd; }
	}

	public bool isLogin
	{
		get{ return m_IsLogin; }
	}
	public bool Open(Camera cam, GameObject wnd)
	{
		// 文字列做成.
		string[] btn = new string[2]{
			AllText.GetString( AllText.CommonYes ),
			AllText.GetString( AllText.CommonCheckLater ),
		};
		
		// テキストとボタンをセット.
		if( !WindowManage.SetText_TextBtn( AllText.GetString( AllText.TitleTop_LoginConfirm ) ,btn,cam, false )) {
			return false;
		}
		WindowManage.ReqOpen();
		
		// パネルを画面中央に表示.
		wnd.transform.position = new Vector3( 0.0f, 0.0f, -0.5f );
		
		// 初期化.
		m_IsEnd = false;
		m_IsLogin = false;
		m_Close = false;
		return true;
	}

	void Start ()
	{
	}

	void Update ()
	{
		// ログイン処理中は何もしない
		if (m_Close) {
			return;
		}

		// ボタンが押されたか確認.
		int index = WindowManage.CheckBtnOn();
		if( index < 0 ) {
			return;
		}
		
		// ボタンによって処理決め.
		switch( index ) {
			
			// ログイン.
			case 0:
				Util.Log( "login" );
				PlatformAccountManager.RequestLoginWindow(true, new PlatformAccountManager.CallbackLoginComplete(onLoginComplete), new PlatformAccountManager.CallbackLoginCancel(onLoginCancel));
				PlatformAccountManager.PauseLoginDlg(false);	// ログインしろ
				// From here on Update returns at once, so a second press cannot start another
				// login while the platform dialog is up.
				m_Close = true;
				
				break;
				
			// 戻る.
			case 1:
				Util.Log( "back" );
				m_IsEnd = true;
				break;
		}
				
		// ボタン入力待ちを終了.
		WindowManage.ReqClose();
	}
	
	// yaba login成功 コールバック
	private void onLoginComplete()
	{
		m_IsLogin = true;
		m_IsEnd = true;
	}

	// yaba login キャンセル コールバック
	private void onLoginCancel()
	{
		m_IsEnd = true;
	}
}
