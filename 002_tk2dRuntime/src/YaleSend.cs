using UnityEngine;
using LitJson;

/// <summary>
/// エールを送信する
/// </summary>
public class YaleSend : MonoBehaviour
{
	private bool m_IsEnd = false;		// 終わったかどうか
	private bool m_IsSuccess = false;	// 成功したかどうか

	private int m_FromUserID = -1;
	private int m_ToUserID = -1;

	private AppWeb m_AppWeb = null;

	/// <summary>
	/// 終わったかどうか
	/// </summary>
	public bool isEnd {
		get {return m_IsEnd;}
	}
	/// <summary>
	/// 成功したかどうか
	/// </summary>
	public bool isSuccess {
		get {return m_IsSuccess;}
	}

	/// <summary>
	/// エール送信
	/// </summary>
	public void Send(int from_user_id , int to_user_id)
	{
		m_FromUserID = from_user_id;
		m_ToUserID = to_user_id;

		// 通信設定
		m_AppWeb = gameObject.AddComponent<AppWeb>();
		m_AppWeb.CodePath = "Game2/Yale/SendYale.php";
		
		Util.Log("from:" + from_user_id + " to:" + to_user_id);
		
		// 通信情報のWWWForm生成
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("user_id", m_FromUserID);
		wwwForm.AddField("to_user_id", m_ToUserID);
		m_AppWeb.SetWWWForm(wwwForm);
		// ExecRequest returns before the reply; the callbacks set the flags later.
		m_AppWeb.ExecRequest(this.SendSuccess, this.SendError, true);
	}

	// Use this for initialization
	void Start () {

	}

	/// <summary>
	/// Removes the AppWeb component this sender added when the sender is destroyed.
	/// </summary>
	void OnDestroy()
	{
		if(null != m_AppWeb) {
			Destroy(m_AppWeb);
		}
	}
	
	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// 送信成功時のコールバック
	/// </summary>
	private void SendSuccess(string text)
	{
		// Set before m_IsEnd so a caller seeing isEnd true also sees the result.
		m_IsSuccess = true;
		Util.Log(text);
		
		m_IsEnd = true;
	}

	/// <summary>
	/// 送信失敗時のコールバック
	/// </summary>
	private void SendError(int err_no)
	{
		Util.Log(err_no);

		// m_IsSuccess stays false, so the caller treats the cheer as failed.
		m_IsEnd = true;
	}
}
