/*
 * Sends a happy bell from one user to another. Send queues a blacklist check and the idle state
 * starts it. An Ok result moves on to posting the two IDs to the server, and an error shows a
 * dialog and finishes. Update advances this state machine each frame. isEnd reads only the end
 * flag, and no circle indicator is shown. On success the JSON reply is parsed and pushed into
 * HomeOtherMenu before the flags are set.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// ハッピーベルを送る。
/// </summary>
public class HappyBellSend : StateBehaviour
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
		Error,
	}
	
	/// <summary>
	/// Set by either server callback or by a blacklist error. isEnd reports it directly, even
	/// before the state has returned to None.
	/// </summary>
	bool m_IsEnd = false;
	bool m_IsSuccess = false;

	State m_ReqState = State.None;
	
	int m_FromUserID = -1;
	int m_ToUserID = -1;

	BlackListResult m_BlackListResult = BlackListResult.None;	//ブラックリストチェックの結果。
	int m_BlackListError = 999;				//失敗時に設定される。

	AppWeb m_AppWeb;
	
	/// <summary>
	/// 終了しているかどうか。
	/// </summary>
	public bool isEnd { get {	return( m_IsEnd );	} }
    /// <summary>
    /// ハッピーベルを送信できたかどうか。
    /// </summary>
    public bool isSuccess { get { return (m_IsSuccess); } }

	/// <summary>
	/// 初期化。
	/// </summary>
	void Start()
	{
		//状態の設定。
		SetStateFuncs(
			new StateFuncs[] {
				new StateFuncs( (int)State.None
					, null, ExecState_None, null ), //これは要求がない時の処理。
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
		ChangeState((int)m_ReqState);	//状態を変更する。

		m_ReqState = State.None;
	}
	
    /// <summary>
    /// サーバーへ「ブラックリストチェック」状態の初期化。
    /// </summary>
    void InitState_BlackListCheck( ) {
        // The recipient ID is passed first and the sender second.
        MobageBlacklistCheck.Exec( m_ToUserID, m_FromUserID,
			(MobageBlacklistCheck.CallbackOk)BlackListSuccess,
			(MobageBlacklistCheck.CallbackError)BlackListError);
	}

    /// <summary>
    /// 「ブラックリストチェック」状態の実行。
    /// </summary>
    void ExecState_BlackListCheck() {
		if( m_BlackListResult == BlackListResult.None ) { return; }

        switch( m_BlackListResult ) {
			case BlackListResult.Error: {

				string Title;
				string Message;

					//エラーメッセージの表示。
				MobageBlacklistCheck.GetErrorMessage( m_BlackListError, out Title, out Message);
				SystemDialog.Open( Title, Message );
				
				// The error path never sets m_IsSuccess, so it stays false.
				m_IsEnd = true;
				
				ChangeState((int)State.None);	//状態を変更する。
				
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
	/// 送信状態の初期化。
	/// </summary>
	void InitState_Request() {

		//通信モジュールを生成。
		m_AppWeb = gameObject.AddComponent< AppWeb >();
		m_AppWeb.CodePath = "Game2/HappyBell/SendHappyBell.php";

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
		if( !m_IsEnd ) { return; }
		ChangeState((int)State.None);	//状態を変更する。
	}

	/// <summary>
	/// 「でーた到着」状態後処理。
	/// </summary>
	void ExitState_Request() {
	}

    /// <summary>
    /// Shape of the server's JSON reply. JsonMapper.ToObject fills these public fields by name, so
    /// they must match the reply's keys.
    /// </summary>
    class Info
    {
        public int other_gold;                  //ハッピーベル送信相手の所持ゴールド
        public int my_gold;                     //ハッピーベル送信主の所持ゴールド
        public OtherHomeMenuInfo.HappyBellInfo bell_info; //ハッピーベルをもらった情報。
    }

    /// <summary>
    /// 問い合わせ成功応答。
    /// </summary>
    /// <param name="text">テキスト結果。</param>
    private void SendSuccess( string text ) {

		Util.Log(text);
		Info info = JsonMapper.ToObject<Info>( text );
        
        // The sender's own gold and bell info are refreshed first; then the recipient's gold and
        // the bell point divided by 100 are handed to UpdateHappyBellInfo.
        HomeOtherMenu.instance.RefleshHappyBell(info.my_gold, info.bell_info);		//大元の所持ゴールドを受け取ったを更新、自分が送ったもの
		HomeOtherMenu.instance.UpdateHappyBellInfo(
			info.other_gold,
            info.bell_info.point / 100);

        // isSuccess becomes true only after both menu updates have run.
        m_IsSuccess = true;

		m_IsEnd = true;
	}

	/// <summary>
	/// 問い合わせ失敗応答。
	/// </summary>
	/// <param name="err_no">エラー番号。</param>
	private void SendError( int err_no ) {
		// A failed send just ends: the error number is neither logged nor stored, and m_IsSuccess
		// stays false.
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
