/*
 * Runs a quest event's top screen. Start builds the buttons and fills the text meshes with "-"
 * placeholders, then posts the user id to the server through AppWeb. While that request is in
 * flight, Update does nothing. UpdateSuccess fills in the real texts, queues the top banner image
 * and enters Wait. From Wait, a button press opens an info window or a web view (both return to
 * Wait when closed), or fades out to another scene.
 */
using UnityEngine;

using System;

/// <summary>
/// Its states are wired through SetStateFuncs in Awake, and ChangeState and UpdateState from
/// StateBehaviour run the Init/Exec/Exit callbacks below.
/// </summary>
public class TansakuEventRootManage : StateBehaviour
{
    /// <summary>
    /// Camera handed to the home button, every UI button, the info window and the scene fade.
    /// </summary>
    public Camera m_GuiCam;

    /// <summary>
    /// Root object under which all buttons, text meshes and the banner holder are found by child
    /// name.
    /// </summary>
    public GameObject layoutInst;

    public CommonHomeButton Prefab_HomeBtn;

    public EventInfoWindow Prefab_EventInfoWindow;

    public BMWebView Prefab_WebView;

    CommonUIButton[] m_Btn;
    /// <summary>
    /// Indexed by eBtn, so the order must match the enum: DigMaxUp uses "Btn_05", Help uses
    /// "Btn_04", and so on.
    /// </summary>
    readonly string[] SpriteName_Btn = new string[] { "Btn_05", "Btn_03", "Btn_02", "Btn_01", "Btn_04" };
    /// <summary>
    /// Num sizes the button array and is also the "nothing pressed" value returned by CheckBtnOn.
    /// </summary>
    enum eBtn
    {
        DigMaxUp = 0,
        RankingAward,
        Ranking,
        Reward,
        Help,

        Num,
    }

    /// <summary>
    /// Load has no callbacks, so the screen stays idle in it until UpdateSuccess switches to Wait.
    /// </summary>
    enum eState
    {
        Load = 0,
        Wait,
        DispWindow,
        LoadNextScean,
		OpenWebView,
    }

    /// <summary>
    /// Num sizes m_Text; an entry whose child object is not found stays null.
    /// </summary>
    enum eText
    {
        Title = 0,
        DigNum,
        MedalNum_G,
        MedalNum_S,
        MedalNum_B,
        Ranking,
        Time,
        Score,

        Num,
    }

    tk2dTextMesh[] m_Text;

    CommonHomeButton m_HomeBtn;

    /// <summary>
    /// Refreshed every Wait frame; Init_DispWindow reads it to choose between the ranking award and
    /// help documents.
    /// </summary>
    eBtn m_PushBtn = eBtn.Num;

    EventInfoWindow m_EventInfoWindow;

    /// <summary>
    /// Stays -1 until a response maps to non-null data; it is passed on to RankingManager.eventID.
    /// </summary>
    int m_EventID = -1;

    AppWeb m_AppWeb;

    string m_NextSceanName;

    /// <summary>
    /// Both paths come from the server response; the ranking award path may also be an http URL
    /// shown in a web view.
    /// </summary>
    string m_Path_RankingAward;
    string m_Path_Help;

    int m_Ver_RankingAward;
    int m_Ver_Help;

    /// <summary>
    /// Banner load handle from BannerManager; -1 means no banner is pending.
    /// </summary>
    int m_LoadID_Top = -1;

    /// <summary>
    /// True between GetEventData and either callback; Update skips all work while it is set.
    /// </summary>
    bool m_NetworkProcess;

    BMWebView m_WebView;
    /// <summary>
    /// Base URL chosen in Exec_Wait; Init_OpenWebView appends the query string to it.
    /// </summary>
    string m_WebViewURL;

    // Use this for initialization
    void Awake()
    {
        // Registers one callback set per state and starts in Load.
        SetStateFuncs(new StateFuncs[] {
            new StateFuncs((int)eState.Load, null, null, null),
            new StateFuncs((int)eState.Wait, Init_Wait, Exec_Wait, Exit_Wait),
            new StateFuncs((int)eState.DispWindow, Init_DispWindow, Exec_DispWindow, Exit_DispWindow),
            new StateFuncs((int)eState.LoadNextScean, Init_LoadNextScean, null, null),
            new StateFuncs((int)eState.OpenWebView, Init_OpenWebView, Exec_OpenWebView, null)
        }, (int)eState.Load);

        // The home button is parented under this object so it moves and is destroyed together with
        // it.
        m_HomeBtn = Instantiate(Prefab_HomeBtn) as CommonHomeButton;
        if (m_HomeBtn != null) {
            m_HomeBtn.Create(CommonHomeButton.eType.HomeAndBackButton, m_GuiCam);
        }
        m_HomeBtn.transform.parent = this.transform;

        m_EventID = -1;
        m_LoadID_Top = -1;
        m_NetworkProcess = false;

    }

    // Use this for initialization
    void Start()
    {

        // Added here, before GetEventData at the end of Start uses it; UpdateError destroys it.
        m_AppWeb = gameObject.AddComponent<AppWeb>();

        // The banner holder stays hidden; UpdateTopImg later attaches the downloaded image under
        // it.
        CommonFunc.SetActive(CommonFunc.SearchChild(layoutInst, "BossImage001"), false);

        m_Btn = new CommonUIButton[(int)eBtn.Num];
        if (m_Btn != null) {
            for (int i = 0; i < (int)eBtn.Num; i++) {
                // The button is created even when the label lookups below fail and `continue`
                // skips the text setup.
                m_Btn[i] = TansakuUtil.SetUpCommonUIButton(layoutInst, m_GuiCam, SpriteName_Btn[i], "Btn_Push");

                GameObject btnObj = CommonFunc.SearchChild(layoutInst, SpriteName_Btn[i]);
                if (btnObj == null) {
                    continue;
                }
                tk2dTextMesh btnText = TansakuUtil.SearchChildTextMesh(btnObj, "Text_Btn");
                if (btnText == null) {
                    continue;
                }
                // This cast relies on SpriteName_Btn following the enum order.
                eBtn btn = (eBtn)i;
                switch (btn) {
                    case eBtn.DigMaxUp:
                        TansakuUtil.ChangeTextMeshText(btnText, AllText.GetString(AllText.QuestEventDigMaxUp));
                        tk2dTextMesh btnText2 = TansakuUtil.SearchChildTextMesh(btnObj, "Text_Btn2");
                        if (btnText != null) {
                            TansakuUtil.ChangeTextMeshText(btnText2, AllText.GetString(AllText.QuestEventDigMaxUp_2));
                        }
                        break;
                    case eBtn.RankingAward:
                        TansakuUtil.ChangeTextMeshText(btnText, AllText.GetString(AllText.QuestEventDigBtn_RankingAward));
                        break;
                    case eBtn.Ranking:
                        TansakuUtil.ChangeTextMeshText(btnText, AllText.GetString(AllText.EventBattleLabelRank));
                        break;
                    case eBtn.Reward:
                        TansakuUtil.ChangeTextMeshText(btnText, AllText.GetString(AllText.EventBattleRewardListTitle));
                        break;
                    case eBtn.Help:
                        TansakuUtil.ChangeTextMeshText(btnText, AllText.GetString(AllText.QuestEventHelpTitle));
                        break;
                }
            }
        }

        // Until the server answers, each field shows a dash, for example "-/-" for the dig count.
        m_Text = new tk2dTextMesh[(int) eText.Num];
        if(m_Text != null) {
            m_Text[(int)eText.Title] = TansakuUtil.SearchChildTextMesh(layoutInst, "Text_Title01");
            m_Text[(int)eText.Time]  = TansakuUtil.SearchChildTextMesh(layoutInst, "Text_Time");
            m_Text[(int)eText.DigNum] = TansakuUtil.SearchChildTextMesh(layoutInst, "Text_03");
            GameObject obj = CommonFunc.SearchChild(layoutInst, "Text_01");
            if (obj != null) {
                m_Text[(int)eText.MedalNum_G] = TansakuUtil.SearchChildTextMesh(obj, "Text_00");
            }
            obj = CommonFunc.SearchChild(layoutInst, "Text_02");
            if (obj != null) {
                m_Text[(int)eText.MedalNum_S] = TansakuUtil.SearchChildTextMesh(obj, "Text_00");
            }
            obj = CommonFunc.SearchChild(layoutInst, "Text_06");
            if(obj != null) {
                m_Text[(int)eText.MedalNum_B] = TansakuUtil.SearchChildTextMesh(obj, "Text_00");
            }
            obj = CommonFunc.SearchChild(layoutInst, "Text_05");
            if(obj != null) {
                m_Text[(int)eText.Ranking] = TansakuUtil.SearchChildTextMesh(obj, "Text_00");
            }
            obj = CommonFunc.SearchChild(layoutInst, "Text_07");
            if(obj != null) {
                m_Text[(int)eText.Score] = TansakuUtil.SearchChildTextMesh(obj, "Text_00");
            }
            TansakuUtil.ChangeTextMeshText(m_Text[(int)eText.Title], string.Empty);
            TansakuUtil.ChangeTextMeshText(m_Text[(int)eText.DigNum], "-/-");

            TansakuUtil.ChangeTextMeshText(m_Text[(int)eText.MedalNum_G], string.Format(AllText.GetString(AllText.QuestDigRestCount), "-"));
            TansakuUtil.ChangeTextMeshText(m_Text[(int)eText.MedalNum_S], string.Format(AllText.GetString(AllText.QuestDigRestCount), "-"));
            TansakuUtil.ChangeTextMeshText(m_Text[(int)eText.MedalNum_B], string.Format(AllText.GetString(AllText.QuestDigRestCount), "-"));
            TansakuUtil.ChangeTextMeshText(m_Text[(int)eText.Ranking], string.Format(AllText.GetString(AllText.HomeEventRanking), "-", "-"));
        }

        // Sets m_NetworkProcess, so Update stays frozen until a callback clears it.
        GetEventData();

    }

    // Update is called once per frame
    void Update()
    {
        // While the request is pending, neither the banner poll nor the state machine runs.
        if (m_NetworkProcess) {
            return;
        }

        UpdateTopImg();

        UpdateState();
    }

    #region State_Wait
    void Init_Wait()
    {

    }

    void Exec_Wait()
    {
        // Back and Home both lead to HomeMain; the return skips the button handling for this
        // frame.
        if(m_HomeBtn != null) {
            m_HomeBtn.InputCheck();
            if(m_HomeBtn.isPushBack || m_HomeBtn.isPushHome) {
                m_NextSceanName = "HomeMain";
                ChangeState((int)eState.LoadNextScean);
                return;
            }
        }

        // Each button's Exec gets the frame delta before CheckBtnOn tests for hits.
        for (int i = 0; i < (int)eBtn.Num; i++) {
            if (m_Btn[i] != null) {
                m_Btn[i].Exec(Time.deltaTime);
            }
        }

        // If no button was hit, the result is Num, which matches no case and leaves the state
        // unchanged.
        m_PushBtn = CheckBtnOn();
        switch(m_PushBtn) {
            case eBtn.RankingAward:
                if (m_Path_RankingAward != null && m_Path_RankingAward.StartsWith("http://") &&
                    m_Ver_RankingAward == -2) {
                    m_WebViewURL = m_Path_RankingAward;
                    ChangeState((int)eState.OpenWebView);
                }
                else {
                    ChangeState((int)eState.DispWindow);
                }
                break;
            case eBtn.Help:
                ChangeState((int)eState.DispWindow);
                break;
            case eBtn.DigMaxUp:
                // These static fields are set before the scene load so the next scene can read
                // them.
                ItemShop.openCategory = ItemShop.Category.Special;
                m_NextSceanName = "ItemShop";
                ChangeState((int)eState.LoadNextScean);                
                break;
            case eBtn.Ranking:
                // Wait is only entered from UpdateSuccess, but if the JSON mapped to null the id
                // is still -1 here.
                RankingManager.eventID = m_EventID;
                RankingMain.isTeamRanking = false;
                m_NextSceanName = "Ranking";
                ChangeState((int)eState.LoadNextScean);                
                break;
            case eBtn.Reward:
                RankingManager.eventID = m_EventID;
                m_NextSceanName = "TargetAward";

                ChangeState((int)eState.LoadNextScean);                
                break;
        }   
    }

    void Exit_Wait()
    {

    }
#endregion

    #region State_DispWindow

    /// <summary>
    /// Only RankingAward and Help lead here; the window gets a localized title plus the server path
    /// and version for that document.
    /// </summary>
    void Init_DispWindow ()
    {
        // Aleart作成
        m_EventInfoWindow = Instantiate(Prefab_EventInfoWindow) as EventInfoWindow;
        if(m_EventInfoWindow == null) {
            return;
        }
        switch(m_PushBtn) {
            case eBtn.RankingAward:
                m_EventInfoWindow.Create(m_GuiCam, AllText.GetString(AllText.QuestEventRankingAwardTitle), m_Path_RankingAward, m_Ver_RankingAward);
                ChangeState((int)eState.DispWindow);
                break;
            case eBtn.Help:
                m_EventInfoWindow.Create(m_GuiCam, AllText.GetString(AllText.QuestEventHelpTitle), m_Path_Help, m_Ver_Help);
                ChangeState((int)eState.DispWindow);
                break;
        }
    }

    /// <summary>
    /// Stays here until the window reports isClose. If instantiation gave null, it returns to Wait
    /// at once.
    /// </summary>
    void Exec_DispWindow ()
    {
        // アラートの解放チェック
        if(m_EventInfoWindow != null && !m_EventInfoWindow.isClose) {
            return;
        }
        ChangeState((int)eState.Wait);
    }

    /// <summary>
    /// Destroying the window on exit means the next press creates a fresh instance.
    /// </summary>
    void Exit_DispWindow ()
    {
        Destroy(m_EventInfoWindow.gameObject);
        m_EventInfoWindow = null;
    }
#endregion 

    /// <summary>
    /// There is no Exec callback, so the screen stays in this state while the fade and level load
    /// proceed.
    /// </summary>
    void Init_LoadNextScean ()
    {
        BMApplication.FadeoutLoadLevel(m_NextSceanName, m_GuiCam);
    }

    void Init_OpenWebView ()
    {
        string url = m_WebViewURL + "?"; 
        url += "UserID=" + UserStatus.systemInfo.UserID + "&";
        
        m_WebView = Instantiate(Prefab_WebView) as BMWebView;
        m_WebView.Create(url, null);
    }

    /// <summary>
    /// A missing web view or one reporting isClose returns to Wait; a closed view is destroyed
    /// first so it is not left in the scene.
    /// </summary>
    void Exec_OpenWebView ()
    {
        if (m_WebView == null) {
            ChangeState((int)eState.Wait);
            return;
        }
        
        if (m_WebView.isClose) {
            GameObject.Destroy(m_WebView.gameObject);
            m_WebView = null;
            
            ChangeState((int)eState.Wait);
        }
    }

    /// <summary>
    /// Polled every unfrozen frame. Once CheckLoad reports the banner ready, it is instantiated
    /// under BossImage001 with zero local position and rotation, and the handle is reset so it is
    /// attached only once.
    /// </summary>
    void UpdateTopImg()
    {
        if (m_LoadID_Top < 0) {
            return;
        }
        if (!BannerManager.instance.CheckLoad(m_LoadID_Top)) {
            return;
        }
        GameObject imgObj = CommonFunc.SearchChild(layoutInst, "BossImage001");
        GameObject dispObj = BannerManager.instance.CreateObj(m_LoadID_Top);

        dispObj.transform.parent = imgObj.transform;
        CommonFunc.LocalPosAndRotIsZero(dispObj);

        m_LoadID_Top = -1;
    }

    /// <summary>
    /// Posts user_id to the quest event endpoint, shows the busy indicator and sets the flag that
    /// freezes Update until UpdateSuccess or UpdateError runs.
    /// </summary>
    void GetEventData ()
    {

        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("user_id", UserStatus.systemInfo.UserID);

        m_AppWeb.SetWWWForm(wwwForm);
        m_AppWeb.CodePath = "Game2/Quest/GetQuestEventData.php";
        m_AppWeb.ExecRequest(UpdateSuccess, UpdateError, true);
        CircleIndicator.SetEnable(true);
        m_NetworkProcess = true;

    }

    /// <summary>
    /// Maps the JSON into QuestEventData and fills every text. For example, dig_num 3 and dig_max
    /// 10 show "3/10", and score 1500 shows "1500Pt".
    /// </summary>
    void UpdateSuccess(string text)
    {

        QuestEventData data = LitJson.JsonMapper.ToObject<QuestEventData>(text);
        if (data != null) {

            m_EventID = data.info.event_id;
            
            m_Path_RankingAward = data.path_ranking_award;
            m_Path_Help         = data.path_help;

            m_Ver_RankingAward  = data.ver_ranking_award;
            m_Ver_Help          = data.ver_help;  

            TansakuUtil.ChangeTextMeshText(m_Text[(int)eText.Title], data.title);

            string txt = data.dig_num.ToString() + "/" + data.dig_max.ToString();
            TansakuUtil.ChangeTextMeshText(m_Text[(int)eText.DigNum], txt);
            TansakuUtil.ChangeTextMeshText(m_Text[(int)eText.MedalNum_G], string.Format(AllText.GetString(AllText.QuestEventMedalNum), data.medal_num_g));
            TansakuUtil.ChangeTextMeshText(m_Text[(int)eText.MedalNum_S], string.Format(AllText.GetString(AllText.QuestEventMedalNum), data.medal_num_s));
            TansakuUtil.ChangeTextMeshText(m_Text[(int)eText.MedalNum_B], string.Format(AllText.GetString(AllText.QuestEventMedalNum), data.medal_num_b));
            TansakuUtil.ChangeTextMeshText(m_Text[(int)eText.Ranking], string.Format(AllText.GetString(AllText.HomeEventRanking), data.info.entry_num, data.info.rank));
            TansakuUtil.ChangeTextMeshText(m_Text[(int)eText.Score], data.score.ToString() + "Pt");
            
            // 文字列を分解
            string parseFormat = "yyyy-MM-dd HH:mm:ss";
            DateTime start = DateTime.ParseExact(data.start, parseFormat, null);
            DateTime end = DateTime.ParseExact(data.end, parseFormat, null);

            // 出力
            string txt2 = start.ToString("MM/dd HH:mm:ss") + "～" + end.ToString("MM/dd HH:mm:ss");
            TansakuUtil.ChangeTextMeshText(m_Text[(int)eText.Time], txt2);
            // Queues the banner download; UpdateTopImg picks it up once loaded.
            m_LoadID_Top = BannerManager.instance.AddLoadData(data.path_top_img, data.ver_top);

        }

        // Runs even when data is null, so the screen still unblocks and enters Wait with the
        // placeholder texts.
        CircleIndicator.SetEnable(false);
        m_NetworkProcess = false;
        ChangeState((int)eState.Wait);
    }

    /// <summary>
    /// Hides the indicator and clears the flag, but calls no ChangeState, so the state remains
    /// Load.
    /// </summary>
    void UpdateError(int err_no)
    {
        UnityEngine.Object.Destroy(m_AppWeb);
        CircleIndicator.SetEnable(false);
        m_NetworkProcess = false;
    }

    /// <summary>
    /// Scans the buttons in enum order and returns the first whose HitCheck(true) succeeds; it
    /// returns Num if the array is null or nothing was hit.
    /// </summary>
    eBtn CheckBtnOn()
    {
        if (m_Btn == null) {
            return eBtn.Num;
        }
        for (int i = 0; i < (int)eBtn.Num; i++) {
            if (m_Btn[i] == null) {
                continue;
            }
            if (m_Btn[i].HitCheck(true)) {
                return (eBtn)i;
            }
        }
        return eBtn.Num;

    }   

    // Jsonデータ用のクラス
    class QuestEventData
    {
        /// <summary>
        /// LitJson fills these fields by matching JSON keys to field names, so renaming a field
        /// leaves it unset; info supplies event_id, entry_num and rank.
        /// </summary>
        public QuestEventBaseInfo info;
        public string title;
        public string path_top_img;
        public string path_ranking_award;
        public string path_help;
        public string start;
        public string end;
        public int ver_top;
        public int ver_ranking_award;
        public int ver_help;
        public int dig_num;
        public int dig_max;
        public int medal_num_b;
        public int medal_num_s;
        public int medal_num_g;
        public int score;
    }

}
