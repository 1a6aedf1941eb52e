/*
 * Shows the player's news or mail inbox as a scrolling list, choosing between the old news feed
 * and the new mail system from HomeMenu.Info.use_new_mail_system. Create either builds the list
 * from cached data or first enters a Download state that fetches the list from the server and then
 * builds it. A state machine registered in Start moves between the list, a message window, a mail
 * window and a web view. Scrolling is driven by a CommonFlick on a shared root object, and only a
 * window of up to ten panel objects around the scroll offset exists at once. While a mail-body
 * request is pending, m_ExecWeb pauses the state machine.
 */
using System.IO;
using LitJson;
using UnityEngine;

public class InfoBoxNewsList : StateBehaviour {
  public InfoBoxNewsPanel PanelPrefab;

  public InfoBoxNewsWindow WindowPrefab;

  public BMWebView WebViewPrefab;


  /// <summary>
  /// Largest number of panel objects alive at once; panels outside this window are destroyed and
  /// recreated as the list scrolls.
  /// </summary>
  private const int c_ListMax = 10;
  /// <summary>
  /// Rows visible on screen, used only to work out how far the list may scroll.
  /// </summary>
  private const int c_ViewNum = 7;

  private InfoBoxNewsPanel[] m_Panel = null;
  private GameObject m_Root;
  private Camera m_Camera;
  private CommonFlick m_Flick = null;
  private int m_Index = 0;
  private InfoBoxNewsWindow m_Window = null;

  /// <summary>
  /// Holds the list download request, and later the mail-body request started from OnTouchPanel;
  /// both are removed when their state exits.
  /// </summary>
  private AppWeb m_AppWeb = null;

  /// <summary>
  /// First item index of the live panel window; compared with the flick offset each frame to detect
  /// a scroll step.
  /// </summary>
  private int m_Ofs = 0;
  private bool m_ExecWeb = false;
  private MailViewData m_MailViewData = null;
  private BMWebView m_WebView = null;
  /// <summary>
  /// Index into HomeMenu.Info.news_data of the news item the CommonMes window should show.
  /// </summary>
  private int m_SelectMes = -1;

  /// <summary>
  /// Vertical step between rows; panels are placed 0.2 apart, so negating it gives the flick the
  /// distance that equals one row.
  /// </summary>
  static float ADD_CHILD_OFFSET = -0.2f;

  /// <summary>
  /// True from the moment a message or mail window is built until the list object is gone, since
  /// m_Window is never cleared after ExitCommonMes.
  /// </summary>
  public bool isOpenNewsWindow {
    get {
      return (m_Window != null);
    }
  }

  public void Create(Camera GuiCamera) {
    m_Camera = GuiCamera;
    bool is_exec_download = false;
    // An empty cached array triggers a download for whichever system is active; the other array is
    // not checked.
    if (HomeMenu.Info.use_new_mail_system == 1) {
      if (HomeMenu.Info.mail_list_data.Length <= 0) {
        is_exec_download = true;
      }
    } else {
      if (HomeMenu.Info.news_data.Length <= 0) {
        is_exec_download = true;
      }
    }
    if (is_exec_download) {
      ChangeState((int)State.Download);
    } else {
      CreatePanel();
      ChangeState((int)State.ListView);
    }
  }

  /// <summary>
  /// Builds the scroll root, creates the first panels (indices 0 to 9 at most) and sets the flick
  /// limits. The panel array is sized to the full item count so later scrolling can fill any slot
  /// by item index.
  /// </summary>
  private void CreatePanel() {
    m_Root = new GameObject("panelroot");
    m_Root.transform.parent = gameObject.transform;

    int data_num = 0;

    NewsData[] news_data = HomeMenu.Info.news_data;
    MailListData[] mail_list_data = HomeMenu.Info.mail_list_data;

    // On a null array the method returns after making only the root, so m_Flick stays null and
    // UpdateListView returns at its first check.
    if (HomeMenu.Info.use_new_mail_system == 1) {
      if (mail_list_data == null) {
        return;
      }
      data_num = mail_list_data.Length;
    } else {
      if (news_data == null) {
        return;
      }
      data_num = news_data.Length;
    }

    m_Ofs = 0;
    m_Panel = new InfoBoxNewsPanel[data_num];
    for (int i = 0; i < data_num && i < c_ListMax; i++) {
      m_Panel[i] = GameObject.Instantiate(PanelPrefab) as InfoBoxNewsPanel;
      if (HomeMenu.Info.use_new_mail_system == 0) {
        m_Panel[i].Create(news_data[i], i, m_Camera);
      } else {
        m_Panel[i].Create2(mail_list_data[i], i, m_Camera);
      }
      m_Panel[i].gameObject.transform.parent = m_Root.transform;
    }
    m_Flick = m_Root.AddComponent<CommonFlick>();
    m_Flick.SetRect(0.0f, 0.2f, 1.0f, 1.0f);
    m_Flick.posToOfsY = -ADD_CHILD_OFFSET;
    m_Flick.calcOfsPosMin = true;
    // Example: 20 items gives 20 - 7 - 1 = 12 as the largest flick offset; 7 or fewer items give
    // 0, so the list does not scroll by rows.
    if (0 < data_num - c_ViewNum) {
      m_Flick.listOfsYMax = data_num - c_ViewNum - 1;
    } else {
      m_Flick.listOfsYMax = 0;
    }
    m_Flick.min = new Vector2(0, -0.729f);
    // The upper scroll bound comes from 0.2 per item minus 2.3 and is passed to ReturnBig together
    // with the lower bound; with 20 items that second operand is 0.2 * 20 - 2.3 = 1.7.
    m_Flick.max = new Vector2(0, CommonFunc.ReturnBig(m_Flick.min.y, ( -ADD_CHILD_OFFSET * data_num - 2.3f)));
    m_Flick.pos = m_Flick.min;
  }


  /// <summary>
  /// MailView reuses the CommonMes update and exit handlers because both only wait for the window
  /// to close and then destroy it. The machine starts in Wait until Create picks a state.
  /// </summary>
  protected void Start() {
    SetStateFuncs(new StateFuncs[] {
      new StateFuncs((int)State.ListView, InitListView, UpdateListView, ExitListView),
      new StateFuncs((int)State.CommonMes, InitCommonMes, UpdateCommonMes, ExitCommonMes),
      new StateFuncs((int)State.Download, InitDownload, UpdateDownload, ExitDownload),
      new StateFuncs((int)State.MailView, InitMailView, UpdateCommonMes, ExitCommonMes),
      new StateFuncs((int)State.OpenWebView , InitOpenWebView , ExecOpenWebView, null)
    }, (int)State.Wait);
  }

  protected void Update() {
    // While the mail-body request is in flight no state handler runs, so touches and state changes
    // are held until its callback clears the flag.
    if (m_ExecWeb) {
      return;
    }
    UpdateState();
  }

  private void InitListView() {
    m_Root.transform.localScale = Vector3.one;
  }

  /// <summary>
  /// Each frame this moves the root to the flick position, and when the row offset changes it
  /// recycles panels so that only items m_Ofs to m_Ofs+9 exist. Example: 20 items and offset 3
  /// destroys panels 0-2 and 13-19 and creates any missing among 3-12.
  /// </summary>
  private void UpdateListView() {
    if (m_Flick == null) {
      return;
    }
    m_Flick.InputCheck();

    int data_num = 0;
    NewsData[] news_data = HomeMenu.Info.news_data;
    MailListData[] mail_list_data = HomeMenu.Info.mail_list_data;
    if (HomeMenu.Info.use_new_mail_system == 1) {
      if (mail_list_data == null) {
        return;
      }
      data_num = mail_list_data.Length;
    } else {
      if (news_data == null) {
        return;
      }
      data_num = news_data.Length;
    }

    Vector3 root_pos = m_Root.transform.localPosition;
    root_pos.y = m_Flick.pos.y;
    m_Root.transform.localPosition = root_pos;

    // The panel rebuild runs only on frames where the row offset actually changed.
    if (m_Ofs == m_Flick.listOfsY) {
      return;
    }
    m_Ofs = m_Flick.listOfsY;

    for (int j = 0; j < m_Ofs && j < data_num; j++) {
      if (m_Panel[j] != null) {
        Destroy(m_Panel[j].gameObject);
        m_Panel[j] = null;
      }
    }

    for (int j = m_Ofs + c_ListMax; j < data_num; j++) {
      if (m_Panel[j] != null) {
        Destroy(m_Panel[j].gameObject);
        m_Panel[j] = null;
      }
    }

    for (int i = m_Ofs; ((i < (m_Ofs + c_ListMax)) && i < data_num); i++) {
      if (m_Panel[i] == null) {
        m_Panel[i] = GameObject.Instantiate(PanelPrefab) as InfoBoxNewsPanel;
        if (HomeMenu.Info.use_new_mail_system == 0) {
          m_Panel[i].Create(news_data[i], i, m_Camera);
        } else {
          m_Panel[i].Create2(mail_list_data[i], i, m_Camera);
        }
        // A new panel is placed in world space as if the root were unscrolled, so the root's
        // current world y is added before parenting; otherwise it would appear out of line with
        // the scrolled rows.
        Vector3 pos = m_Panel[i].gameObject.transform.position;
        pos.y += m_Root.transform.position.y;
        m_Panel[i].gameObject.transform.position = pos;
        m_Panel[i].gameObject.transform.parent = m_Root.transform;
      }
    }
  }

  /// <summary>
  /// Scaling the root to zero hides the list while a window is open without destroying the panels;
  /// InitListView restores the scale. It also removes the mail-body request component left from
  /// OnTouchPanel.
  /// </summary>
  private void ExitListView() {
    m_Root.transform.localScale = Vector3.zero;
    if (m_AppWeb != null) {
      Destroy(m_AppWeb);
      m_AppWeb = null;
    }
  }

  private void InitCommonMes() {
    m_Window = GameObject.Instantiate(WindowPrefab) as InfoBoxNewsWindow;
    // Always reads the old news array, so this state is only entered from the news branch of
    // OnTouchPanel.
    m_Window.Create(HomeMenu.Info.news_data[m_SelectMes], m_Camera);
  }

  private void UpdateCommonMes() {
    if (m_Window.isClose) {
      ChangeState((int)State.ListView);
    }
  }

  private void ExitCommonMes() {
    Destroy(m_Window.gameObject);
  }

  private void InitMailView() {
    m_Window = GameObject.Instantiate(WindowPrefab) as InfoBoxNewsWindow;
    m_Window.Create2(m_MailViewData, m_Camera);
  }

  /// <summary>
  /// Posts the user ID to the list endpoint for the active system; the success callback stores the
  /// parsed array in HomeMenu.Info, and an error only logs.
  /// </summary>
  private void InitDownload() {
    m_AppWeb = gameObject.AddComponent<AppWeb>();
    WWWForm submitData = new WWWForm();
    if (HomeMenu.Info.use_new_mail_system == 0) {
      m_AppWeb.CodePath = "Game2/Home/GetNewsList.php";
      submitData.AddField("user_id", UserStatus.systemInfo.UserID);
      m_AppWeb.SetWWWForm(submitData);
      m_AppWeb.RetryOnError = false;
      m_AppWeb.ExecRequest(DownloadSuccess, DownloadError);
    } else {
      m_AppWeb.CodePath = "Game2/Home/GetMailList.php";
      submitData.AddField("UserID", UserStatus.systemInfo.UserID);
      m_AppWeb.SetWWWForm( submitData);
      m_AppWeb.RetryOnError = false;
      m_AppWeb.ExecRequest(DownloadMailListSuccess, DownloadMailListError);
    }
    CircleIndicator.SetEnable(true);
  }

  private void InitOpenWebView() {
  }
  /// <summary>
  /// Returns to the list as soon as the web view is missing or reports closed, destroying the view
  /// object in the closed case.
  /// </summary>
  private void ExecOpenWebView() {
    if (m_WebView == null) {
      ChangeState((int)State.ListView);
      return;
    }
    if (m_WebView.isClose) {
      Destroy(m_WebView.gameObject);
      m_WebView = null;
      ChangeState((int)State.ListView);
    }
  }

  private void UpdateDownload() {
    // Waits for the request to finish; CreatePanel then builds from whatever the callback stored,
    // so after an error the list is built from the old cached array.
    if ((null == m_AppWeb) || (m_AppWeb.IsDone())) {
      CreatePanel();
      ChangeState((int)State.ListView);
    }
  }

  private void ExitDownload() {
    CircleIndicator.SetEnable(false);
    if (m_AppWeb != null) {
      Destroy(m_AppWeb);
      m_AppWeb = null;
    }
  }

  private void DownloadSuccess(string text) {
    HomeMenu.Info.news_data = JsonMapper.ToObject<NewsData[]>(text);
  }

  private void DownloadError(int err_no) {
    Util.Log(err_no);
  }

  private void DownloadMailListSuccess(string text) {
    HomeMenu.Info.mail_list_data = JsonMapper.ToObject<MailListData[]>(text);
  }

  private void DownloadMailListError(int err_no) {
    Util.Log(err_no);
  }

  /// <summary>
  /// Called by a panel when tapped. Taps are ignored while the list is still flicking or another
  /// state is active.
  /// </summary>
  public void OnTouchPanel(int index) {
    if (m_Flick.IsFlicking()) {
      return;
    }
    if (m_State != (int)State.ListView) {
      return;
    }
    m_Panel[index].Refresh();
  
    // News path: marks the item read locally, sends the read flag in a separate request whose
    // callbacks only log, and opens the window at once. Mail path: marks read locally and waits
    // for the mail body before choosing a window.
    if (HomeMenu.Info.use_new_mail_system == 0) {
      HomeMenu.Info.news_data[index].flg_read = true;
      AppWeb mei = gameObject.AddComponent<AppWeb>();
      mei.CodePath = "Game2/Home/SetNewsReadFlag.php";
      WWWForm submitData = new WWWForm();
      submitData.AddField("user_id", UserStatus.systemInfo.UserID);
      submitData.AddField("user_mes_id", HomeMenu.Info.news_data[index].user_mes_id);
      mei.SetWWWForm(submitData);
      mei.ExecRequest(InfoSuccess, InfoError);
      m_SelectMes = index;
      ChangeState((int)State.CommonMes);
    } else {
      HomeMenu.Info.mail_list_data[index].isRead = true;
      m_AppWeb = gameObject.AddComponent<AppWeb>();
      m_AppWeb.CodePath = "Game2/Home/GetMailViewData.php";
      WWWForm submitData = new WWWForm();
      submitData.AddField("UserID", UserStatus.systemInfo.UserID);
      submitData.AddField("MailUserDataID", HomeMenu.Info.mail_list_data[index].ID);
      m_AppWeb.SetWWWForm(submitData);
      m_ExecWeb = true;
      CircleIndicator.SetEnable(true);
      m_AppWeb.ExecRequest(GetMailViewSuccess, GetMailViewError);
    }
  }

  private void InfoSuccess(string text) {
  }

  private void InfoError(int err_no) {
    Util.Log("ServerError:" + err_no.ToString());
  }
  private void GetMailViewSuccess(string text) {
    Util.Log(text);
    CircleIndicator.SetEnable(false);
    m_ExecWeb = false;
    m_MailViewData = JsonMapper.ToObject<MailViewData>(text);
    if (m_MailViewData.ImgVer == -2 && m_MailViewData.ImgPath.StartsWith("http://")) {
      string openURL = m_MailViewData.ImgPath + "?";
      openURL = openURL + "UserID=" + UserStatus.systemInfo.UserID.ToString() + "&";
      m_WebView = GameObject.Instantiate(WebViewPrefab) as BMWebView;
      m_WebView.Create(openURL);
      ChangeState((int)State.OpenWebView);
    } else {
      ChangeState((int)State.MailView);
    }
  }
  /// <summary>
  /// On failure the state stays ListView, so the list simply becomes active again.
  /// </summary>
  private void GetMailViewError(int err_no) {
    Util.Log("ServerError:" + err_no.ToString());
    CircleIndicator.SetEnable(false);
    m_ExecWeb = false;
  }

  /// <summary>
  /// Values are cast to int for StateBehaviour; Wait is the state set by Start before Create runs.
  /// </summary>
  enum State {
    Wait = 0,
    Download = 1,
    ListView,
    CommonMes,
    MailView,
    OpenWebView,
  }
}
