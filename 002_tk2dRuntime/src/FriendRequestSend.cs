/*
 * Sends a friend request in two steps, driven by a state machine that Update advances each frame.
 * Send only stores the two user IDs and queues the BlackListCheck step; the idle state picks it up
 * on its next run, shows the circle indicator and switches over. The blacklist check calls
 * MobageBlacklistCheck.Exec with the recipient first and waits for its callback. On an error it
 * opens a dialog and finishes unsuccessfully; on Ok it moves on to posting the IDs to the server.
 * The server callbacks set the success and end flags, after which the indicator is hidden and the
 * machine returns to idle.
 */
using UnityEngine;

/// <summary>
/// フレンド申請を送る。
/// </summary>
public class FriendRequestSend : StateBehaviour
{
	/// <summary>
	/// 状態
	/// </summary>
	private enum State
	{
		None,
		BlackListCheck,
		Request,
	}

	/// <summary>
	/// ブラックリストチェックの結果。
	/// </summary>
	private enum BlackListResult
	{
		None = 0,
		Ok,
		Exist,	//ブラックリストに該当あり。
		Error,
	}

	bool m_IsEnd = false;
	bool m_IsSuccess = false;

	/// <summary>
	/// Holds the queued next state. It stays None until Send is called and is cleared once the idle
	/// state has acted on it.
	/// </summary>
	State m_ReqState = State.None;

	int m_FromUserID = -1;
	int m_ToUserID = -1;

	BlackListResult m_BlackListResult = BlackListResult.None;	//ブラックリストチェックの結果。
	/// <summary>
	/// Holds the error number from BlackListError; the initial 999 remains only if no error
	/// arrives.
	/// </summary>
	int m_BlackListError = 999;				//失敗時に設定される。

	AppWeb m_AppWeb;

	/// <summary>
	/// 終了しているかどうか。
	/// </summary>
	public bool isEnd { get {	return( m_State == (int)State.None && m_IsEnd );	} }
    /// <summary>
    /// フレンド申請に成功していたかどうか。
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
					, null, ExecState_None, null ),	//これは要求がない時の処理。
				new StateFuncs( (int)State.BlackListCheck
					, InitState_BlackListCheck, ExecState_BlackListCheck, ExitState_BlackListCheck ),	//ブラックリストチェック。
				new StateFuncs( (int)State.Request
					, InitState_Request, ExecState_Request, ExitState_Request ),
			}, (int)State.None );
	}

	/// <summary>
	/// 処理を開始する。
	/// </summary>
	public void Send( int from_user_id, int to_user_id ) {
		m_FromUserID = from_user_id;
		m_ToUserID = to_user_id;

		// Send can be called before Start, because the queued value is read only from
		// ExecState_None.
		m_ReqState = State.BlackListCheck;	//要求に移行。
	}

	/// <summary>
	/// 破棄する。
	/// </summary>
	void OnDestroy() {

		if( null != m_AppWeb ) {
			Destroy( m_AppWeb );
		}
	}
	
	/// <summary>
	/// 更新する。
	/// </summary>
	void Update() {
	    UpdateState();
	}
		
	/// <summary>
	/// 「要求なし」状態の処理。
	/// </summary>
	void ExecState_None() {
		if( m_ReqState == State.None ) { return; }

		CircleIndicator.SetEnable(true);
		ChangeState((int)m_ReqState);	//状態を変更する。

		m_ReqState = State.None;
	}
	
    /// <summary>
    /// 新規要求送信「ブラックリストチェック」状態の初期化。
    /// </summary>
    void InitState_BlackListCheck( ) {
        MobageBlacklistCheck.Exec( m_ToUserID, m_FromUserID,
			(MobageBlacklistCheck.CallbackOk)BlackListSuccess,
            (MobageBlacklistCheck.CallbackError)BlackListError);
	}

    /// <summary>
    /// 「ブラックリストチェック」状態の実行。
    /// </summary>
    void ExecState_BlackListCheck() {
		// Polls each frame until one of the blacklist callbacks has stored a result.
		if( m_BlackListResult == BlackListResult.None ) { return; }

        switch (m_BlackListResult) {
            case BlackListResult.Error: {

                string Title;
                string Message;

                //エラーメッセージの表示。
                MobageBlacklistCheck.GetErrorMessage(m_BlackListError, out Title, out Message);
                SystemDialog.Open(Title, Message);

                // m_IsEnd is set before returning to None, so isEnd, which needs both conditions,
                // turns true. The indicator is hidden here because the Request state never runs on
                // this path.
                m_IsEnd = true;
                m_IsSuccess = false;

                ChangeState((int)State.None);	//状態を変更する。
                CircleIndicator.SetEnable(false);

                break;
            }
            case BlackListResult.Ok: {

                ChangeState((int)State.Request);	//状態を変更する。

                break;
            }
        }
	}
	
	/// <summary>
	/// 「ブラックリストチェック」状態後処理。
	/// </summary>
	void ExitState_BlackListCheck() {
    }
	
	/// <summary>
	/// 収得状態の初期化。
	/// </summary>
	void InitState_Request() {

		//通信モジュールを生成。
		m_AppWeb = gameObject.AddComponent< AppWeb >();
		m_AppWeb.CodePath = "Game2/FriendRequest/SendFriendRequest.php";

		WWWForm form = new WWWForm();
		form.AddField("from", m_FromUserID );
		form.AddField("to", m_ToUserID );
		m_AppWeb.SetWWWForm( form );
		
		//要求を行う。
		m_AppWeb.ExecRequest( (AppWebBase.CallbackSuccessBase)SendSuccess, (AppWebBase.CallbackErrorBase)SendError, true );
    }

	/// <summary>
	/// 「でーた到着」状態を実行。
	/// </summary>
	void ExecState_Request() {
		// Success and failure both end here: the server callbacks only set flags, and the
		// indicator is hidden on the way back to idle.
		if( !m_IsEnd ) { return; }
        CircleIndicator.SetEnable(false);
		ChangeState((int)State.None);	//状態を変更する。
	}

	/// <summary>
	/// 「でーた到着」状態後処理。
	/// </summary>
	void ExitState_Request() {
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

    /// <summary>
	/// ブラックリスト問い合わせ成功応答。
	/// </summary>
    private void BlackListSuccess() {
        this.m_BlackListResult = BlackListResult.Ok;
    }

	/// <summary>
	/// ブラックリスト問い合わせ失敗応答。
	/// </summary>
	/// <param name="err_no">エラー番号。</param>
	private void BlackListError( int err_no ) {
		m_BlackListError = err_no;
        this.m_BlackListResult = BlackListResult.Error;
	}
}
