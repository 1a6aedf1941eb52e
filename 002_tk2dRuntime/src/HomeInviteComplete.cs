/*
 * Runs a small state machine that shows an invite-complete message once Open is requested. With
 * one entry in the list it goes straight to an OK window. With several, it first loads profiles
 * for the listed IDs and lets the user pick one in a host list. It then posts that choice to the
 * server and shows the message the server returns. Create must supply the list, message and camera
 * before Open; Start registers the states and Update drives them each frame. Web callbacks hand
 * results back through m_SelectInfo and m_WebErrorNo, and callers poll IsEnd to learn when the
 * flow has finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

// ホームの招待コンプリートイベント
public class HomeInviteComplete : StateBehaviour
{
	public HostList 	HostListPrefab;			// ホスト選択画面
	
	private enum State				// ステート
	{
		Wait = 0,
		InviteSelect,
		InviteSelectWait,
		InviteComplete,
		End,
	};
	
	/// <summary>
	/// The entries are passed to the profile request, and the list length picks the path in
	/// ExecState_Wait: 0 ends, 1 shows the message directly, 2 or more asks for a choice.
	/// </summary>
	int[]		m_List			= null;		// 招待完了リスト
	string		m_Msg			= null;		// 招待完了表示文字列
	UnityEngine.Camera m_Camera			= null;		// 現在のカメラ

	bool		m_OpenReq		= false;	// 開くリクエスト

	HostList		m_HostList		= null;		// ホスト選択画面
	int				m_InviteFromUserID	= -1;		// 誰から招待されたか

	AppWeb					m_AppWeb		= null;		// 文字情報取りに行く
	InviteSelectInfo		m_SelectInfo	= null;		// 招待選択してくれた人
	/// <summary>
	/// -1 means no error; any value of 0 or more makes ExecState_InviteSelectWait end the flow.
	/// </summary>
	int						m_WebErrorNo	= -1;		// WEBエラー
	
	
	// 作成
	public void Create(int[] list, string msg, UnityEngine.Camera camera)
	{
		m_List = list;
		m_Msg  = msg;
		m_Camera = camera;
	}
	
	// 処理中かどうか
	public bool CheckExistTask()
	{
		// True only while still in Wait with a non-empty list, so it reports false once the flow
		// has started or ended even though m_List is still set.
		if (m_List == null) {
			return false;
		}
		else if (m_State != (int)State.Wait) {
			return false;
		}
		else if (0 < m_List.Length) {
			return true;
		}
		return false;
	}
	
	// 開く確認
	public void	Open()
	{
		// Only a flag is set here; ExecState_Wait picks it up during a later Update and chooses
		// the next state.
		m_OpenReq = true;
	}
	
	// 終わったかどうか
	public bool IsEnd()
	{
		return (State.End == (State)m_State);
	}

	void Start()
	{
		// ステートの登録
		StateBehaviour.StateFuncs[]	stateList = new StateBehaviour.StateFuncs[]{
			new StateBehaviour.StateFuncs((int)State.Wait,					InitState_Wait,					ExecState_Wait,					ExitState_Wait				),
			new StateBehaviour.StateFuncs((int)State.InviteSelect,			InitState_InviteSelect,			ExecState_InviteSelect,			ExitState_InviteSelect		),
			new StateBehaviour.StateFuncs((int)State.InviteSelectWait,		InitState_InviteSelectWait,		ExecState_InviteSelectWait,		ExitState_InviteSelectWait	),
			new StateBehaviour.StateFuncs((int)State.InviteComplete,		InitState_InviteComplete,		ExecState_InviteComplete,		ExitState_InviteComplete	),
		};
		// End has no functions registered; IsEnd only compares the state number against it.
		SetStateFuncs (stateList, (int)State.Wait );
	}
	
	void Update()
	{
		UpdateState ();
	}

	// 待機
	public void InitState_Wait()
	{
	}

	public void ExecState_Wait()
	{
		if (m_OpenReq == false) {
			return;
		}

		// Example: a list of one ID skips selection and shows the m_Msg given to Create, while
		// three IDs go to InviteSelect.
		if (m_List == null ||
			m_List.Length == 0) {
			ChangeState( (int)State.End );
			return;
		}
		else if (m_List.Length <= 1) {
			// さっと終わる
			ChangeState( (int)State.InviteComplete );
		}
		else {
			// 複数
			ChangeState( (int)State.InviteSelect );
		}
	}

	public void ExitState_Wait()
	{
	}

	// 招待者選択
	public void InitState_InviteSelect()
	{
		StartCoroutine(SetupHostList());
	}
	
	// ホストのプロフィール設定
	IEnumerator SetupHostList()
	{
		// The host list is built only after the profiles arrive, so until this coroutine finishes
		// ExecState_InviteSelect sees a null m_HostList and keeps waiting.
		AppWebUserProfile	app_web = gameObject.AddComponent<AppWebUserProfile>();
		if (app_web == null) {
			yield break;
		}
		app_web.RequestGetProfileArray(m_List);
		while (!app_web.IsDone()) {
			yield return 0;
		}

		// 表示の作成
		m_HostList = (Instantiate(HostListPrefab)) as HostList;		// ホスト選択画面
		m_HostList.transform.parent = transform;
		m_HostList.Init(m_Camera, app_web.GetProfileArray());
	}

	public void ExecState_InviteSelect()
	{
		if (m_HostList != null) {
			// A negative result means nothing has been chosen yet; the chosen ID is kept for the
			// form sent in InviteSelectWait.
			if (0 <= m_HostList.GetResultUserID()) {
				// 招待した人が選ばれた
				m_InviteFromUserID = m_HostList.GetResultUserID();
				ChangeState( (int)State.InviteSelectWait );
			}
		}
	}

	public void ExitState_InviteSelect()
	{
		// ホストリスト破棄
		if (m_HostList) {
			// Destroying on exit removes the selection screen before the web request for the
			// choice starts.
			Destroy(m_HostList.gameObject);
		}
	}


	// 招待者選択WEBアクセス
	public void InitState_InviteSelectWait()
	{
		// 文字列情報取得
		m_AppWeb = gameObject.AddComponent<AppWeb>();
		// 0 is used as the error number here so the Exec step treats a missing component like a
		// failed request and ends.
		if (null == m_AppWeb) {
			m_WebErrorNo = 0;		// メモリーにいないのでエラー
			return;
		}
		m_WebErrorNo = -1;			// エラーなし

		// The request sends the current user's ID together with the chosen inviter's ID.
		m_AppWeb.CodePath			= "Game2/Invite/InviteSelect.php";
		WWWForm form = new WWWForm();
		form.AddField("user_id", UserStatus.systemInfo.UserID);
		form.AddField("from_user_id", m_InviteFromUserID);
		m_AppWeb.SetWWWForm(form);

		// The result arrives later through InviteSelectSuccess or InviteSelectError, and each of
		// them turns off the indicator started below.
		m_AppWeb.ExecRequest(InviteSelectSuccess, InviteSelectError, true);

		CircleIndicator.SetEnable (true);			// くるくる開始
	}
	
	// 招待者選択WEBアクセスコンプリート
	// Exec
	public void ExecState_InviteSelectWait()
	{
		// エラーあり
		if (0 <= m_WebErrorNo) {
			// 終わっちゃう
			ChangeState( (int)State.End );
			return;
		}
		// Until the success callback parses a reply, m_SelectInfo stays null and this state keeps
		// waiting; the server's invite_msg then replaces the message given to Create.
		if (m_SelectInfo != null) {
			m_Msg = m_SelectInfo.invite_msg;	// 表示文字入れ替え
			ChangeState( (int)State.InviteComplete );
		}
	}

	// Exit
	public void ExitState_InviteSelectWait()
	{
	}

	// 招待完了ウインドウ処理
	public void InitState_InviteComplete()
	{
		WindowManage.SetText_OK( m_Msg, m_Camera, false );
		WindowManage.ReqOpen();
	}

	public void ExecState_InviteComplete()
	{
		// A value of 0 or more means a window button was pressed; the window is closed on leaving
		// this state in ExitState_InviteComplete.
		if (0 <= WindowManage.CheckBtnOn()) {			// OKが押された
			ChangeState( (int)State.End );
		}
	}

	public void ExitState_InviteComplete()
	{
		WindowManage.ReqClose();
	}


	// WEB通信の結果
	void InviteSelectSuccess(string text)
	{
		// Filling m_SelectInfo is what lets ExecState_InviteSelectWait move on to the complete
		// window.
		m_SelectInfo = JsonMapper.ToObject<InviteSelectInfo>(text);
		CircleIndicator.SetEnable (false);			// くるくる終了
	}
	
	// WEB通信エラー
	void InviteSelectError(int err_no)
	{
		m_WebErrorNo = err_no;
		
		CircleIndicator.SetEnable (false);			// くるくる終了
	}
}
