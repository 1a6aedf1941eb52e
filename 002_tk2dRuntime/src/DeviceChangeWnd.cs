/*
 * Runs a two-button message window through WindowManage for the device-change prompt. Open fills
 * and opens the window and resets the flags. Update then polls each frame for a button press,
 * starting a platform login on button 0 or ending on button 1. The login callbacks later set the
 * flags that the owner reads through isEnd and isLogin.
 */
using UnityEngine;

public class DeviceChangeWnd : MonoBehaviour
{
	// プライベート変数.
	private bool m_IsEnd;		// 画面の終了
	/// <summary>
	/// Set once login starts, so Update stops polling buttons until the next Open; from then on the
	/// result comes only through the callbacks.
	/// </summary>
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
		string[] btn = AllText.GetString( AllText.TitleTop_DeviceChange_Btn );			
		
		// テキストとボタンをセット.
		if( !WindowManage.SetText_TextBtn( AllText.GetString( AllText.TitleTop_DeviceChangeText ) ,btn,cam, false )) {
			// Returning here leaves the flags from any earlier use untouched.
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
