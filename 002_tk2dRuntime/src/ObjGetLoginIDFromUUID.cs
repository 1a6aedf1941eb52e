/*
 * Finds or creates a login ID tied to a UUID stored on the device, run as a state machine. Start
 * registers init, exec and exit functions per state, and Update advances it. UUIDCheck loads the
 * stored UUID and branches: a valid one is looked up on the server, a failed check asks the player
 * to confirm, and no UUID leads to making a new one and asking the server for a new ID. Replies
 * are parsed as integers into m_LoginID, where a negative value means no ID. Request must set the
 * callback before a request finishes, because it is called without a null check.
 */
using UnityEngine;

public class ObjGetLoginIDFromUUID : StateBehaviour {
	//------------------------------------------------------
	//型
	//------------------------------------------------------
	public delegate void CallbackSuccessGetLoginID( int login_id );	//LoginID取得コールバック.

	private enum State {
		UUIDCheck		,
		ReqMakeLoginID	,	//新規LoginID取得.
		ReqGetLoginID	,	//アクセスした時の状態による処理の分け用.
		NoLoginIDConfirm,
		End				,
	}

	//------------------------------------------------------
	//変数
	//------------------------------------------------------
	private AppWeb m_AppWeb = null;
	private CallbackSuccessGetLoginID m_Callback = null;	//コールバック.
	private StoredUUID m_StoredUUID = null;
	/// <summary>
	/// -1 means no ID yet; the request callbacks overwrite it.
	/// </summary>
	private int m_LoginID = -1;		//登録LoginIDをアクセスして取得する.

	//------------------------------------------------------
	//フレームワーク
	//------------------------------------------------------
	private void Awake() {
		m_LoginID = -1;
		// Created here so that InitState_UUIDCheck, the first state run after Start, can load into
		// it.
		m_StoredUUID = new StoredUUID();
	}

	//ロードシーンで、全て完了した場合のコールバック.
	public void Request( CallbackSuccessGetLoginID callback ) {
		m_Callback = callback;
	}

	void Start() {
		SetStateFuncs( new StateFuncs[] {
			new StateFuncs( (int)State.UUIDCheck	 , InitState_UUIDCheck		, ExecState_UUIDCheck		, null ),
			new StateFuncs( (int)State.ReqMakeLoginID, InitState_ReqMakeLoginID, ExecState_ReqMakeLoginID, ExitState_ReqMakeLoginID ),
			new StateFuncs( (int)State.ReqGetLoginID , InitState_ReqGetLoginID , ExecState_ReqGetLoginID , ExitState_ReqGetLoginID  ),
			new StateFuncs( (int)State.NoLoginIDConfirm, InitState_NoLoginIDConfirm , ExecState_NoLoginIDConfirm , ExitState_NoLoginIDConfirm  ),
		} ,(int)State.UUIDCheck );
	}

	void Update() {
		UpdateState();
	}

	//------------------------------------------------------
	//ステート
	//------------------------------------------------------
	// UUIDCheckステート開始.
	private void InitState_UUIDCheck() {
		m_StoredUUID.Load();
	}

	// UUIDCheckステート更新.
	private void ExecState_UUIDCheck() {
		if ( m_StoredUUID.IsInvalidUUID() ) {
			ChangeState( (int)State.NoLoginIDConfirm );
			return;
		}
		else
		if ( m_StoredUUID.IsLoaded() ) {
			ChangeState( (int)State.ReqGetLoginID );
		}
		else {
			ChangeState( (int)State.ReqMakeLoginID );
		}
	}

	// MakeLoginIDステート開始.
	private void InitState_ReqMakeLoginID() {
		RequestMakeLoginID();
	}

	// MakeLoginIDステート更新.
	private void ExecState_ReqMakeLoginID() {
		if ( m_AppWeb.IsDone() ) {
			// Still negative when done means no usable ID arrived, so the request starts over, and
			// RequestMakeLoginID makes a fresh UUID each time.
			if ( 0 > m_LoginID ) {
				GameObject.Destroy( m_AppWeb );
				//受信失敗時
				RequestMakeLoginID();
			}
			else {
				// The UUID is saved only after the server has returned an ID for it, so a failed
				// attempt leaves nothing stored.
				m_StoredUUID.Save();
				m_Callback( m_LoginID );
				ChangeState( (int)State.End );
			}
		}
	}

	// MakeLoginIDステート終了.
	private void ExitState_ReqMakeLoginID() {
		GameObject.Destroy( m_AppWeb );
	}

	// GetLoginIDステート開始.
	private void InitState_ReqGetLoginID() {
		RequestGetLoginID();
	}

	// GetLoginIDステート更新.
	private void ExecState_ReqGetLoginID() {
		if ( m_AppWeb.IsDone() ) {
			// A network error retries with the same UUID; a finished reply with a negative ID
			// means this UUID is not registered, so the player is asked.
			if ( m_AppWeb.IsError() ) {
				//通信エラー
				GameObject.Destroy( m_AppWeb );
				RequestGetLoginID();
			}
			else
			if ( 0 > m_LoginID ) {
				//通信完了したが、このUUIDはDB上に登録されていなかった.
				ChangeState( (int)State.NoLoginIDConfirm );
			}
			else {
				m_Callback( m_LoginID );
				ChangeState( (int)State.End );
			}
		}
	}

	// GetLoginIDステート終了.
	private void ExitState_ReqGetLoginID() {
		GameObject.Destroy( m_AppWeb );
	}

	// NoLoginIDConfirmステート開始.
	private void InitState_NoLoginIDConfirm() {
		// Shows the first group of the stored UUID so the player can recognise it.
		SystemDialog.OpenCancelable( AllText.GetString( AllText.DialogueInfo ),
									 AllText.GetString( AllText.NoLoginConfirmMsg ) + " " + m_StoredUUID.uuid_top_token );
	}

	// NoLoginIDConfirmステート更新.
	private void ExecState_NoLoginIDConfirm() {
		SystemDialog.RESULT r = SystemDialog.GetResult();
		switch( r ) {
		case SystemDialog.RESULT.OK:
			// OK discards the stored UUID in favour of a new one, which is saved only once the
			// server accepts it; CANCEL quits.
			ChangeState( (int)State.ReqMakeLoginID );
			break;
		case SystemDialog.RESULT.CANCEL:
			Application.Quit();
			break;
		}
	}

	// NoLoginIDConfirmステート終了.
	private void ExitState_NoLoginIDConfirm() {
	}

	//------------------------------------------------------
	//内部処理
	//------------------------------------------------------
	// LoginIDを新規で作ってもらう.
	private void RequestMakeLoginID() {
		m_StoredUUID.Make();
		m_AppWeb = gameObject.AddComponent<AppWeb>();

		m_AppWeb.CodePath     = "Game2/TemporaryUser/MakeLoginID.php";
		WWWForm post = new WWWForm();
		post.AddField( "uuid", m_StoredUUID.uuid );
		post.AddField( "bucket", MobageBucketTest.GetBucketID() );
		m_AppWeb.SetWWWForm( post );
		m_AppWeb.ExecRequest( CallbackMakeSuccess );
	}

	// PHPリクエスト成功.
	private void CallbackMakeSuccess( string text ) {
		// int.Parse throws on a non-numeric body, which leaves m_LoginID unchanged.
		m_LoginID = int.Parse( text );
	}

	// 既存のLoginIDを取得
	private void RequestGetLoginID() {
		m_AppWeb = gameObject.AddComponent<AppWeb>();

		m_AppWeb.CodePath     = "Game2/TemporaryUser/GetLoginIDFromUUID.php";
		WWWForm post = new WWWForm();
		post.AddField( "uuid", m_StoredUUID.uuid );
		m_AppWeb.SetWWWForm( post );
		m_AppWeb.ExecRequest( CallbackGetSuccess );
	}

	// PHPリクエスト成功.
	private void CallbackGetSuccess( string text ) {
		m_LoginID = int.Parse( text );
	}
}
