using UnityEngine;

/// <summary>
/// フレンドを削除する。
/// </summary>
public class FriendRemove : StateBehaviour {

	/// <summary>
	/// 状態
	/// </summary>
	private enum State
	{
		None,
		Request,
	}

	bool m_IsEnd = false;
	bool m_IsSuccess = false;

	int m_UserID = -1;
	int m_FriendUserID = -1;

	AppWeb m_AppWeb;

	/// <summary>
	/// 終了しているかどうか。
	/// </summary>
	public bool isEnd { get {	return( m_State == (int)State.None );	} }
    /// <summary>
    /// 友人削除に成功したかどうか。
    /// </summary>
	public bool isSuccess { get {	return( m_IsSuccess );	} }

	/// <summary>
	/// 初期化。
	/// </summary>
	void Start()
	{
		//状態の設定。
		SetStateFuncs(
			new StateFuncs[] {
				new StateFuncs( (int)State.None
					, null, null, null ),
				new StateFuncs( (int)State.Request
					, InitState_Request,  ExecState_Request,  ExitState_Request ),
			}, (int)State.Request );
	}

	/// <summary>
	/// 処理を開始する。
	/// </summary>
	public void Send( int user_id, int friend_user_id ) {
		m_UserID = user_id;
		m_FriendUserID = friend_user_id;
	}

	/// <summary>
	/// 破棄する。
	/// </summary>
	void OnDestroy() {

		//通信モジュールの破棄（念のため）。
		if( null != m_AppWeb ) {
			Destroy( m_AppWeb );
		}
	}

	// 更新。
	void Update() {
	    UpdateState();
	}


	/// <summary>
	/// 状態を初期化。
	/// </summary>
	void InitState_Request() {
		// With IDs unset the request ends at once as a failure and no network call is made.
		if( ( m_UserID < 0 )
		||	( m_FriendUserID < 0 ) ) {
			m_IsEnd = true;
			return;
		}

		//通信モジュールを生成。
		m_AppWeb = gameObject.AddComponent< AppWeb >();
		m_AppWeb.CodePath = "Game2/Friend/RemoveFriend.php";

		WWWForm form = new WWWForm();
		form.AddField("user_id", m_UserID );
		form.AddField("friend_user_id", m_FriendUserID );
		m_AppWeb.SetWWWForm( form );

		//要求を行う。
		m_AppWeb.ExecRequest( (AppWebBase.CallbackSuccessBase)SendSuccess, (AppWebBase.CallbackErrorBase)SendError, true );

        // The spinner is turned off in ExitState_Request, which runs on both success and error.
        CircleIndicator.SetEnable(true);        //通信開始する前にぐるぐる表示して処理中であることを表示。
	}

	/// <summary>
	/// 状態を実行。
	/// </summary>
	void ExecState_Request() {
		if( !m_IsEnd ) { return; }
		ChangeState((int)State.None);	//状態を変更する。
	}

	/// <summary>
	/// 状態後処理。
	/// </summary>
	void ExitState_Request() {
        CircleIndicator.SetEnable(false);       //通信成功でも通信失敗でも通信への応答で処理終了を認識。
	}


	/// <summary>
	/// 問い合わせ成功応答。
	/// </summary>
	/// <param name="text">テキスト結果。</param>
	private void SendSuccess( string text ) {
		m_IsSuccess = true;
		
		m_IsEnd = true;
	}

	/// <summary>
	/// 問い合わせ失敗応答。
	/// </summary>
	/// <param name="err_no">エラー番号。</param>
	private void SendError( int err_no ) {
		Util.Log( err_no );

		m_IsEnd = true;
	}
}
