/*
 * Downloads a list of message strings once and serves them by index from static fields. Initialize
 * replaces any existing host object with a new one. Its Start clears the old list and posts the
 * request with retry on error. On success the list is filled and the loaded flag set, and Update
 * removes the AppWeb once the request is done.
 */
using UnityEngine;
using LitJson;

public class TemporaryUserMsg : MonoBehaviour {
	public enum MsgID {
		BeforeLoginConfirmTutorial,
		BeforeLoginConfirm,
		BeforeLoginConfirmIncentive,
	}

	private static bool   s_IsLoaded = false;
	private static string[] s_Msg = null;

	private static GameObject s_Instance = null;

	public static void Initialize() {
		if ( null != s_Instance ) {
			GameObject.Destroy( s_Instance );
			s_Instance = null;
		}

		s_Instance = new GameObject( "TemporaryUserMsg" );
		s_Instance.AddComponent<TemporaryUserMsg>();
	}

	//通信が完了しているかどうか.
	public static bool IsLoaded() {
		return s_IsLoaded;
	}

	//メッセージを取得する.
	public static string GetMsg( int text_no ) {
		if ( null == s_Msg ) {
			return string.Empty;
		}

		// An index past the end returns an empty string, the same as before loading.
		if ( s_Msg.Length <= text_no ) {
			return string.Empty;
		}

		return s_Msg[text_no];
	}

	private AppWeb m_AppWeb = null;

	void Start() {
		s_IsLoaded = false;
		s_Msg      = null;

		m_AppWeb = gameObject.AddComponent<AppWeb>();

		m_AppWeb.CodePath = "Game2/TemporaryUser/GetTemporaryMsg.php";
		m_AppWeb.RetryOnError = true;

		WWWForm post = new WWWForm();
		post.AddField( "region", 0 );
		m_AppWeb.SetWWWForm( post );

		m_AppWeb.ExecRequest( CallbackSuccess, CallbackError );
	}

	void Update() {
		if ( m_AppWeb.IsDone() ) {
			//使い終わったからDestroy.
			GameObject.Destroy( m_AppWeb );
		}
	}

	//通信に成功.
	private void CallbackSuccess( string text ) {
		s_Msg = JsonMapper.ToObject<string[]>( text );
		s_IsLoaded = true;
	}

	//通信に失敗.
	private void CallbackError( int err ) {
		Util.Log( err );
	}
}
