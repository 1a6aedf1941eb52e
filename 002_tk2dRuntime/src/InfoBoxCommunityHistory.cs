/*
 * Shows the community history as a flick-scrolled list of text lines. Create stores the shared
 * HomeMenuInfo, and Start runs only if it was set. Start registers two states and enters ListView
 * if history is already cached, or Download if it is not. Download posts the user id to a web
 * endpoint, parses the JSON reply into com_history, and switches to ListView once the request
 * reports done. ListView builds the lines and moves the root to the flick position every frame.
 */
using LitJson;
using UnityEngine;

public class InfoBoxCommunityHistory : StateBehaviour
{
	/// <summary>
	/// Vertical step between lines; it is negative, so each line sits below the previous one.
	/// </summary>
	private static float ADD_CHILD_OFFSET = -0.05f;

	public GameObject TextPrefab;

	private HomeMenuInfo m_MenuInfo;

	private GameObject m_Root;
	private CommonFlick m_Flick;
	private AppWeb m_AppWeb;

	private enum State
	{
		Wait,
		Download,
		ListView
	}

	public void Create(HomeMenuInfo menuInfo, Camera GuiCamera)
	{
		m_MenuInfo = menuInfo;
	}

	private void CreatePanel()
	{	
		m_Root = new GameObject("panelroot");
		m_Root.transform.parent = transform;

		// An empty history produces a panel with no lines.
		CommunityData[] data = m_MenuInfo.com_history;
		int num = data.Length;
		string[] text = new string[num];
		for (int i = 0; i < num; ++i) {
			int target = (num - 1) - i;
			text[i] = data[target].d + "  ";
			string name = data[target].name;
			// An unknown type leaves the line as just d followed by two spaces.
			switch ((CommunityData.Type)data[target].type) {
			case CommunityData.Type.Friend:
				text[i] += string.Format(AllText.GetString(AllText.HomeCommunityHistory_Friend), name);
				break;
			case CommunityData.Type.SendYell:
				text[i] += string.Format(AllText.GetString(AllText.HomeCommunityHistory_SendYell), name);
				break;
			case CommunityData.Type.RecvYell:
				text[i] += string.Format(AllText.GetString(AllText.HomeCommunityHistory_RecvYell), name);
				break;
			case CommunityData.Type.SendHappy:
				text[i] += string.Format(AllText.GetString(AllText.HomeCommunityHistory_SendHappy), name);
				break;
			case CommunityData.Type.RecvHappy:
				text[i] += string.Format(AllText.GetString(AllText.HomeCommunityHistory_RecvHappy), name);
				break;
			case CommunityData.Type.Invited:
				text[i] += string.Format(AllText.GetString(AllText.HomeCommunityHistory_Invite), name);
				break;
			case CommunityData.Type.FriendSupport:
				text[i] += string.Format(AllText.GetString(AllText.HomeCommunityHistory_FriendSupport), name);
				break;
			}
		}

		for (int i = 0; i < num; ++i) {
			GameObject obj = Instantiate(TextPrefab) as GameObject;
			obj.transform.parent = m_Root.transform;

			Vector3 pos = obj.transform.position;
			pos.z += 0.5f;
			pos.y = ADD_CHILD_OFFSET * i;
			obj.transform.position = pos;

			tk2dTextMesh tm = obj.GetComponentInChildren<tk2dTextMesh>();
			if (tm != null)
			{
				tm.text = text[i];
				tm.Commit();
			}
		}

		m_Flick = m_Root.AddComponent<CommonFlick>();
		m_Flick.SetRect(0, 0.2f, 1, 1);
		m_Flick.posToOfsY = -ADD_CHILD_OFFSET;
		int len = text.Length;
		// 1 / 0.05 is the number of lines per unit height, so listOfsYMax counts the lines beyond
		// that.
		m_Flick.listOfsYMax = len - (int)(1.0f / -ADD_CHILD_OFFSET);
		m_Flick.min = new Vector2(0, -0.131f);
		// The scroll limit grows with the list through 0.05 * len - 1.681, compared by ReturnBig
		// with min's -0.131.
		m_Flick.max = new Vector2(0, CommonFunc.ReturnBig((-0.131f), (-ADD_CHILD_OFFSET * len) - 1.681f));
		m_Flick.pos = m_Flick.min;
	}
	
	void Start()
	{
		if (m_MenuInfo == null) {
			return;
		}
		SetStateFuncs(new StateFuncs[]{
			new StateFuncs((int)State.ListView, InitListView, UpdateListView, ExitListView),
			new StateFuncs((int)State.Download, InitDownload, UpdateDownload, ExitDownload),
		}, (int)State.Wait);
		// An empty cache triggers a download, and ListView follows it even if the reply was also
		// empty.
		if (m_MenuInfo.com_history.Length <= 0) {
			ChangeState((int)State.Download);
		}
		else {
			ChangeState((int)State.ListView);
		}
	}

	private void InitListView()
	{
		CreatePanel();
	}
	
	private void UpdateListView()
	{
		if (m_Flick) {
			m_Flick.InputCheck();
			Vector3 pos = m_Root.transform.localPosition;
			pos.y = m_Flick.pos.y;
			m_Root.transform.localPosition = pos;
		}
	}

	private void ExitListView()
	{

	}
	
	private void InitDownload()
	{
		// The request component lives on this object until ExitDownload removes it.
		m_AppWeb = gameObject.AddComponent<AppWeb>();
		m_AppWeb.CodePath = "Game2/Home/GetCommunityNewsList.php";
		WWWForm form = new WWWForm();
		form.AddField("user_id", UserStatus.systemInfo.UserID);
		m_AppWeb.SetWWWForm(form);
		m_AppWeb.RetryOnError = false;//false:リトライダイアログ表示
		m_AppWeb.ExecRequest(new AppWebBase.CallbackSuccessBase(DownloadSuccess), new AppWebBase.CallbackErrorBase(DownloadError), true);
		CircleIndicator.SetEnable(true);
	}
	
	private void UpdateDownload()
	{
		// A missing request also moves on to ListView.
		if (null == m_AppWeb || m_AppWeb.IsDone()) {
			ChangeState((int)State.ListView);
		}
	}
	
	private void ExitDownload()
	{
		// Leaving Download always hides the indicator and removes the request component.
		CircleIndicator.SetEnable(false);
		Destroy(m_AppWeb);
	}
	
	private void DownloadSuccess(string text)
	{
		// Replaces the shared history, so later opens with a non-empty result skip the download in
		// Start.
		m_MenuInfo.com_history = JsonMapper.ToObject<CommunityData[]>(text);
	}
	
	private void DownloadError(int err_no)
	{
		// エラー
		Util.Log(err_no);
	}
	
	void Update()
	{
		UpdateState();
	}
}
