/*
 * Resolves a login ID for a given user ID. Request posts the ID to a server script and parses a
 * JSON reply holding user_id and status. For most statuses the returned user_id is accepted at
 * once. For the status with no created ID, the locally stored UUID decides the path: a valid UUID
 * is linked through ObjConnectLoginIDUUID, a failed check asks the player in a dialog, and no UUID
 * keeps the server's ID. Update polls that dialog and drives logout, and the callback runs only
 * once an ID is settled.
 */
using UnityEngine;
using LitJson;

public class ObjGetLoginID : MonoBehaviour {
	//------------------------------------------------------
	//型
	//------------------------------------------------------
	public delegate void CallbackSuccessGetLoginID( int login_id );	//LoginID取得コールバック.

	//------------------------------------------------------
	//定数
	//------------------------------------------------------
	private const int STATUS_PLATFORM = 0;	//通常ユーザ.
	private const int STATUS_TEMP     = 1;	//TempUser(作られたIDあり).
	private const int STATUS_NONE     = 2;	//TempUser(作られたIDなし).

	//------------------------------------------------------
	//変数
	//------------------------------------------------------
	private AppWeb m_AppWeb = null;
	private CallbackSuccessGetLoginID m_Callback = null;

	private StoredUUID m_StoredUUID;
	/// <summary>
	/// IsRequestSuccess treats the initial -1 as not yet done.
	/// </summary>
	private int m_LoginID    = -1;	//CallBackが帰ってきた時のみ有効な値.
	private int m_RequestID  = -1;	//初期化Zoneで指定したDefaultID.
	private ObjConnectLoginIDUUID m_ConnectLoginID = null;

	private bool m_InvaldConfirmDialog = false;
	private bool m_LogoutRequest = false;
	private int m_TempDataID = 0;

	//------------------------------------------------------
	//フレームワーク
	//------------------------------------------------------
	//ロードシーンで、全て完了した場合のコールバック.
	public void Request( int user_id, CallbackSuccessGetLoginID callback ) {
		m_Callback = callback;
		m_RequestID = user_id;

		RequestCore( m_RequestID );
	}

	//アクセスして取得完了の場合はTrue.
	public bool IsRequestSuccess() {
		if ( 0 > m_LoginID )	return false;
		return true;
	}
	//取得したのLoginIDを取得する(IsRequestSuccessで判定後).
	public int GetLoginID() {
		return m_LoginID;
	}

	//------------------------------------------------------
	//Unity
	//------------------------------------------------------
	void Start() {
	}

	void Update() {
		// Polled each frame while the dialog is open; any result other than OK or CANCEL keeps
		// waiting. OK accepts the server's ID, and CANCEL queues a logout that the next block
		// handles in the same frame.
		if ( m_InvaldConfirmDialog ) {
			SystemDialog.RESULT result = SystemDialog.GetResult();
			switch ( result ) {
			case SystemDialog.RESULT.OK:
				DetermineLoginID( m_TempDataID );
				m_InvaldConfirmDialog = false;
				break;
			case SystemDialog.RESULT.CANCEL:
				m_LogoutRequest = true;
				m_InvaldConfirmDialog = false;
				break;
			}
		}

		if ( m_LogoutRequest ) {
			PlatformAccountManager.LogoutUser( onLogoutComplete, onLogoutCancel );
			m_LogoutRequest = false;
		}
	}

	//------------------------------------------------------
	//内部処理
	//------------------------------------------------------
	private class ResponseData {
		/// <summary>
		/// Both fields start at -1, so a reply missing one of them keeps -1.
		/// </summary>
		public int user_id = -1;
		public int status  = -1;
	}

	// PHPリクエスト成功.
	private void CallbackSuccess( string text ) {
		ResponseData response = JsonMapper.ToObject<ResponseData>( text );

		if ( response.status == STATUS_NONE ) {
			m_StoredUUID = new StoredUUID();
			m_StoredUUID.Load();

			if ( m_StoredUUID.IsInvalidUUID() ) {
				Util.Log( "Stored UUID is invalid." );
				string dialog_title = AllText.GetString( AllText.DialogueInfo );
				string dialog_msg   = AllText.GetString( AllText.NoLoginConfirmMsg ) + m_StoredUUID.uuid_top_token;

				SystemDialog.OpenCancelable( dialog_title, dialog_msg );
				m_InvaldConfirmDialog = true;
				// Kept so the OK branch in Update can accept this ID later.
				m_TempDataID = response.user_id;
			}
			else
			if ( m_StoredUUID.IsLoaded() ) {
				Util.Log( "Stored UUID is exist." );
				m_ConnectLoginID = gameObject.AddComponent<ObjConnectLoginIDUUID>();
				// The reply to this request becomes the login ID through CallbackConnectLoginID.
				m_ConnectLoginID.Request( m_RequestID, m_StoredUUID.uuid, CallbackConnectLoginID );
			}
			else {
				Util.Log( "Stored UUID is none." );
				DetermineLoginID( response.user_id );
			}
		}
		else {
			DetermineLoginID( response.user_id );
		}
	}

	private void DetermineLoginID( int id ) {
		m_LoginID = id;

		if ( null != m_Callback ) {
			m_Callback( m_LoginID );
		}
	}

	//PHP 通信エラー.
	private void CallbackError( int err_no ) {
		//再アクセス.
		RequestCore( m_RequestID );
	}

	private void RequestCore( int user_id ) {
		// Each call adds a new AppWeb component, so every retry from CallbackError adds another
		// one.
		m_AppWeb = gameObject.AddComponent<AppWeb>();

		m_AppWeb.CodePath     = "Game2/TemporaryUser/GetLoginID.php";
		WWWForm post = new WWWForm();
		post.AddField( "user_id", user_id );
		m_AppWeb.SetWWWForm( post );
		m_AppWeb.ExecRequest( CallbackSuccess, CallbackError );
	}

	//UUIDアクセス完了.
	private void CallbackConnectLoginID( int user_id ) {
		DetermineLoginID( user_id );
	}

	//------------------------------------------------------
	//ログアウト
	//------------------------------------------------------
	public void onLogoutComplete(){
		Application.Quit();
	}

	/// <summary>
	/// Cancelling the logout queues it again, so Update keeps asking until logout completes and the
	/// app quits.
	/// </summary>
	public void onLogoutCancel(){
		m_LogoutRequest = true;
	}
}
