/*
 * Sends an invite between two user IDs as a short state machine: a blacklist check first and, if
 * it passes, a server request. Send must be called right after the component is added, because
 * Start, which Unity runs before the first Update, begins the check with the stored IDs. Callbacks
 * only set fields, and the Exec steps act on them on later frames. Callers poll isEnd, then read
 * isSuccess and result.
 */
using UnityEngine;

using LitJson;

////////////////////////////////////////////////////////////////////////////////
/// <summary>
/// 招待IDを送る
/// </summary>
////////////////////////////////////////////////////////////////////////////////
public class InviteIDSend : StateBehaviour {
//! inner class
	/// <summary>送信結果</summary>
	public class Result {
		/// <summary>
		/// Parsed by LitJson from the response; error 0 counts as success, and msg is the text the
		/// input UI shows.
		/// </summary>
		public int		error;			///< エラーNo
		public string	msg;			///< メッセージ
	};
	/// <summary>
	/// MobageBlacklistCheck.Exec で返ってくる値
	/// </summary>
	enum BlackListResult {
		/// <summary>
		/// None means no blacklist callback has arrived yet; the Exec step waits while it holds.
		/// </summary>
		None = 0,
		Ok,
		Error,
		
	};
	/// <summary>状態</summary>
	private enum State {
		/// <summary>
		/// None has no functions and is where every outcome ends up.
		/// </summary>
		None,
		BlackListCheck,
		Request,
	};
//! メンバ変数
	/// <summary>処理が終了しているかどうかのフラグ</summary>
	private bool			m_IsEnd;
	/// <summary>処理が成功している（終了している）かどうかのフラグ</summary>
	private bool			m_IsSuccess;
	/// <summary>送信結果</summary>
	private Result			m_Result;
	/// <summary>ユーザーID</summary>
	private int				m_FromUserID = -1;
	/// <summary>対象ユーザーID</summary>
	private int				m_ToUserID = -1;
	/// <summary>ブラックリストチェックから返ってくる値</summary>
	private BlackListResult	m_BlackListResult;
	/// <summary>ブラックリストチェックのエラー値</summary>
	private int				m_BlackListError = 999;
	/// <summary>自分で作った方の通信</summary>
	AppWeb					m_AppWeb;

//! 公開メソッド
	/// <summary>トータルで処理が終了したかの取得</summary>
	///
	/// <returns>処理が終了していたら true を返す</returns>
	public bool isEnd {
		// Becomes true on a blacklist rejection, a request failure or any parsed response.
		get { return( m_IsEnd ); }				///< 処理が終了したか（成功失敗問わない）
	}
	/// <summary>処理が成功したか否かの取得</summary>
	///
	/// <returns>処理が成功していたら true を返す</returns>
	public bool isSuccess {
		// True only when a response arrived with error 0.
		get { return( m_IsSuccess ); }				///< 処理が成功したか（終了してるかは問わない）
	}
	/// <summary>送る</summary>
	///
	/// <param name="user_id">ユーザーID</param>
	/// <param name="to_user_id">対象ユーザーID</param>
	public void Send( int user_id, int to_user_id ) {
		// Only stores the IDs; the check starts in Start.
		m_FromUserID = user_id;
		m_ToUserID = to_user_id;
	}

	/// <summary>通信で受け取ったデータの取得</summary>
	///
	/// <returns>受信出来ていたら受信データのインスタンスを返す</returns>
	public Result result {
		// Null unless a response was parsed, so it stays null after a blacklist rejection or a
		// request failure.
		get { return( m_Result ); }
	}

	//========================================
	/// <summary>開始したときに1回だけ実行</summary>
	//----------------------------------------
	private void Start() {
		// The indicator is turned on before any work and turned off on every ending path.
		CircleIndicator.SetEnable( true );	//インジケータ表示
		SetStateFuncs( new StateFuncs[]{
			new StateFuncs( (int)State.None, null, null, null ),
			new StateFuncs( (int)State.BlackListCheck, InitState_BlackListCheck, ExecState_BlackListCheck, ExitState_BlackListCheck ),
			new StateFuncs( (int)State.Request, InitState_Request, ExecState_Request, ExitState_Request ),
		}, (int)State.BlackListCheck );
	}
	private void OnDestroy() {
		// Removes the request component added in InitState_Request, if one was made, when this
		// component is destroyed.
		if( null != m_AppWeb ) {
			Destroy( m_AppWeb );
		}
	}
	//========================================
	/// <summary>起動毎に実行</summary>
	//----------------------------------------
	private void Update() {
		UpdateState();
	}

	//========================================
	/// <summary>ブラックリストチェックの初期化</summary>
	//----------------------------------------
	private void InitState_BlackListCheck() {
		// The target ID is passed first and the sender's ID second.
		MobageBlacklistCheck.Exec( m_ToUserID, m_FromUserID,
			new MobageBlacklistCheck.CallbackOk( BlackListSuccess ),
			new MobageBlacklistCheck.CallbackError( BlackListError ) );
	}
	//========================================
	/// <summary>ブラックリストチェックの更新</summary>
	//----------------------------------------
	private void ExecState_BlackListCheck() {
		// Waits each frame until one of the blacklist callbacks has set the result.
		if( BlackListResult.None == m_BlackListResult )	return;

		switch( m_BlackListResult ) {
		case BlackListResult.Error:
			string title,text;
			// The stored error code picks the dialog title and text.
			MobageBlacklistCheck.GetErrorMessage( m_BlackListError, out title, out text );
			SystemDialog.Open( title, text );

			//・正確な処理が終了して、処理に失敗しただけなので
			m_IsEnd = true;
			// Ends in None with m_IsEnd set and m_IsSuccess still false.
			ChangeState( (int)State.None );
			CircleIndicator.SetEnable( false );	//インジケータ消す
			break;
		case BlackListResult.Ok:
			ChangeState( (int)State.Request );
			break;
		}
	}
	//========================================
	/// <summary>ブラックリストチェックの終了時</summary>
	//----------------------------------------
	private void ExitState_BlackListCheck() {
	}


	//========================================
	/// <summary>通信要求時の初期化</summary>
	//----------------------------------------
	private void InitState_Request() {
		m_AppWeb = gameObject.AddComponent<AppWeb>();
		m_AppWeb.CodePath = "Game2/Invite/InviteFromID.php";
		WWWForm form = new WWWForm();
		// The sender's ID is posted as invited_user_id and the target's ID as user_id.
		form.AddField( "invited_user_id", m_FromUserID );
		form.AddField( "user_id", m_ToUserID );
		m_AppWeb.SetWWWForm( form );
		m_AppWeb.ExecRequest( new AppWebBase.CallbackSuccessBase( SendSuccess ), new AppWebBase.CallbackErrorBase( SendError ), true );
	}
	//========================================
	/// <summary>通信要求時の更新</summary>
	//----------------------------------------
	private void ExecState_Request() {
		// Leaves once SendSuccess or SendError has set m_IsEnd; the exit step turns the indicator
		// off.
		if( m_IsEnd ) {
			ChangeState( (int)State.None );
		}
	}
	//========================================
	/// <summary>通信要求時の終了時</summary>
	//----------------------------------------
	private void ExitState_Request() {
		CircleIndicator.SetEnable( false );	//インジケータ消す
	}

	//========================================
	/// <summary>通信成功</summary>
	///	成功してて、受け取れたからといって、成功してるとは限らないので
	/// <param name="text">受信文字列</param>
	//----------------------------------------
	private void SendSuccess( string text ) {
		//・data読み込み
		m_Result = JsonMapper.ToObject<Result>( text );
		//・送れてるか無いか
		m_IsSuccess = (m_Result.error == 0);

		//・取得終了は通信が成功しても、キャンセルやエラーで終わったとしても終わっている
		m_IsEnd = true;

		// A received reply with a nonzero error still ends the process, with isSuccess false and
		// result holding the server message.
		CircleIndicator.SetEnable( false );	//インジケータ消す
	}
	//========================================
	/// <summary>通信失敗</summary>
	///
	/// <param name="err_no">エラー番号</param>
	//----------------------------------------
	private void SendError( int err_no ) {
		// The error number is only logged; result stays null and isSuccess false.
		Util.Log( err_no );
		//・送れてないし
		m_IsEnd = true;

		CircleIndicator.SetEnable( false );	//インジケータ消す
	}

	/// <summary>ブラックリストチェック成功</summary>
	private void BlackListSuccess() {
		m_BlackListResult = BlackListResult.Ok;
	}
	/// <summary>ブラックリストチェック失敗</summary>
	///
	/// <param name="error_code">エラーコード</param>
	private void BlackListError( int error_code ) {
		m_BlackListError = error_code;
		// The code is kept for GetErrorMessage, and the result flag lets ExecState_BlackListCheck
		// act on its next update.
		m_BlackListResult = BlackListResult.Error;
	}
}
