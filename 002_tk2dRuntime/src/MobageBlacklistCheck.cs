/*
 * Sends one server blacklist check for a user and target id pair, and allows only one check at a
 * time. Exec rejects a second call with ALREADY_EXEC_ERR while a check runs, replaces any earlier
 * host object, and has the new component post both ids through AppWeb. The reply is parsed as an
 * integer: 404 goes to the ok callback and any other code goes to the error callback.
 * GetErrorMessage turns these codes into dialog text.
 */
using UnityEngine;


//SendMessageページ専用 他人状態かのチェックを行う
public class MobageBlacklistCheck : MonoBehaviour
{
    public delegate void CallbackOk();
    public delegate void CallbackError(int err_no);

	//--------------------------------------------------
	// Existence
	//--------------------------------------------------
	private const int ALREADY_EXEC_ERR = 10000; // すでに実行中
	private const int UNKNOWN_ERR = 7700; // 謎のエラー
	private const int EXIST_BLACKLIST_ERR = 999;  // フレンドリストにいるけどブロック（自分が解除しないと絶対フレンド追加できない）
	private static bool s_Exec = false;
	private static GameObject s_Instance;

	public static void Exec(int user_id, int target_id, CallbackOk callbackOk, CallbackError callbackError)
	{
		if( s_Exec ) {
			callbackError(ALREADY_EXEC_ERR);
			return;
		}
		s_Exec = true;

		if( null != s_Instance ) {
			Destroy(s_Instance);
		}
		s_Instance = new GameObject("MobageBlacklistCheck");
		if( null == s_Instance ) {
			return;
		}
		MobageBlacklistCheck comp = s_Instance.AddComponent<MobageBlacklistCheck>();
		if( null != comp ) {
			comp.InitReq(user_id, target_id, callbackOk, callbackError);
		}
	}

	private CallbackOk m_OnOk;
	private CallbackError m_OnErr;

	private void InitReq(int user_id, int target_id, CallbackOk callback_ok, CallbackError callback_err)
	{
		m_OnOk = callback_ok;
		m_OnErr = callback_err;

		m_AppWeb = gameObject.AddComponent<AppWeb>();
		// If the web component cannot be added, the error callback gets UNKNOWN_ERR and no request
		// is sent.
		if( null == m_AppWeb ) {
			callback_err(UNKNOWN_ERR);
			return;
		}

		WWWForm form = new WWWForm();
		form.AddField("user_id", user_id);
		form.AddField("target_id", target_id);

		m_AppWeb.CodePath = "Game2/Mobage/blacklist_check.php";
		m_AppWeb.SetWWWForm(form);
		m_AppWeb.ExecRequest(BlackListSuccess, BlackListError, true);
	}

	private AppWeb m_AppWeb;

    //--------------------------------------------------
    // Callback 

	protected void OnDestroy()
	{
		// Clears the running flag when the host object is destroyed, for cases where no reply
		// arrived to clear it.
		if( s_Exec ) {
			s_Exec = false;
		}
	}

	private void BlackListSuccess(string text)
	{
		int resultCode = int.Parse(text);

		if( resultCode == 404 ) {
			m_OnOk();
		} else{
			m_OnErr(resultCode);
		}
		s_Exec = false;
	}

	/// <summary>
	/// Every transport error is reported as UNKNOWN_ERR, and err_no is not passed on.
	/// </summary>
	private void BlackListError(int err_no)
	{
		m_OnErr(UNKNOWN_ERR);
		s_Exec = false;
	}

	/// <summary>
	/// The title is always the generic error title. The message is the generic text, a newline and
	/// the code, so code 500 gives that text, a newline and 500. EXIST_BLACKLIST_ERR and 50000
	/// replace the message with their own texts.
	/// </summary>
	public static void GetErrorMessage(int err_no, out string title, out string msg)
	{
		title = AllText.GetString(AllText.MobageErrorTitle); /* タイトル */
		msg = AllText.GetString(AllText.MobageErrorMessage) + "\n"; /* エラーメッセージ */
		
		switch( err_no )
		{
		case EXIST_BLACKLIST_ERR:
			msg = AllText.GetString(AllText.MobageErrorMessageBlackList);
			break;
		case 50000:
			msg = AllText.GetString(AllText.MobageErrorNoLoginUser);
			break;
		
		default:
			msg = msg + err_no;
			break;
		}
	}
}
