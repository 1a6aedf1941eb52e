/*
 * Main options menu: instantiates a window with seven buttons and reacts to taps. Sound, Setting,
 * Help and FAQs set a result that the owner reads through GetResult. Help and FAQs also open a web
 * view; while it is open, Update only waits for it to close, then destroys it and resets the
 * result to Continue. Logout, Customer and Ranking act at once: a platform logout, a support
 * document, or a switch to the ranking scene. At Start, disabled entries, the Ranking button
 * without event data, and logout-only mode hide or disable buttons.
 */
using UnityEngine;

public class OptionUI_Select : MonoBehaviour
{
    public GameObject WindowAplus02_Prefab;

    // web view
    public BMWebView WebViewPrefab;

    // ui
    private GameObject m_UI = null;

    // web view
    private BMWebView m_WebView = null;

    // ui parts
    private CommonUIButton[] m_Button = null;

    private class ButtonInfo{
        public string JdjName;
        public string FlashName;
        public string TextMeshName;
        public string TextName;
        public bool enable;
        public ButtonInfo(string _JdjName, string _FlashName, string _TextMeshName, string _TextName, bool _enable){
            JdjName = _JdjName;
            FlashName = _FlashName;
            TextMeshName = _TextMeshName;
            TextName = _TextName;
            enable = _enable;
        }
    };

    /// <summary>
    /// Rows must follow EButton order, not the numbering of the object names: Customer uses Btn_06
    /// and Ranking uses Btn_05. Each row gives the button object, its pressable child, the text
    /// child and the label.
    /// </summary>
    private ButtonInfo[] s_ButtonInfo = new ButtonInfo[]{
        new ButtonInfo("Btn_00", "Btn_Push", "Text_Btn", AllText.GetString(AllText.OptionButtonSetting), true),
        new ButtonInfo("Btn_01", "Btn_Push", "Text_Btn", AllText.GetString(AllText.OptionButtonSound),  true),
        new ButtonInfo("Btn_02", "Btn_Push", "Text_Btn", AllText.GetString(AllText.OptionButtonHelp),   true),
        new ButtonInfo("Btn_03", "Btn_Push", "Text_Btn", AllText.GetString(AllText.OptionButtonLogout), true),
        new ButtonInfo("Btn_04", "Btn_Push", "Text_Btn", AllText.GetString(AllText.OptionButtonFAQs),  true),
        new ButtonInfo("Btn_06", "Btn_Push", "Text_Btn", AllText.GetString(AllText.OptionButtonCustomer), true),
        new ButtonInfo("Btn_05", "Btn_Push", "Text_Btn", AllText.GetString(AllText.OptionButtonRanking), true),
    };

    enum EButton
    {
        Setting,
        Sound,
        Help,
        Logout,
        FAQs,
        Customer,
        Ranking,
        Num,
    };

    private Camera GuiCamera = null;
	
    public enum EResult
    {
        //! 進行中
        Continue = 0,

        Sound,
        Help,
        FAQs,
        Setting,
    }
    private EResult m_Result = EResult.Continue;

	private bool m_NoResponseFlag;

    private bool m_LogoutOnlyFlag;

    public void SetLogoutOnlyFlag(bool flag)
    {
        m_LogoutOnlyFlag = flag;
    }

    public void Init(Camera in_GuiCamera)
    {
        GuiCamera = in_GuiCamera;
    }

    public void Start()
    {
        m_UI = (GameObject)Instantiate(WindowAplus02_Prefab);
        m_UI.transform.parent = gameObject.transform;

        // Slots for disabled rows stay null, and Update skips null slots.
        m_Button = new CommonUIButton[(int)EButton.Num];
        for (int i = 0; i < (int)EButton.Num; ++i)
        {
            GameObject wk_ButtonObj = CommonFunc.SearchChildAndActive(m_UI, s_ButtonInfo[i].JdjName, true);
            GameObject wk_JdjObj = CommonFunc.SearchChild(wk_ButtonObj, s_ButtonInfo[i].FlashName);
            if(s_ButtonInfo[i].enable == false){
                CommonFunc.SetActiveRecursively(wk_JdjObj, false);
                CommonFunc.SetActiveRecursively(wk_ButtonObj, false);
                continue;
            }else{
                m_Button[i] = new CommonUIButton();
                m_Button[i].Create(GuiCamera, wk_JdjObj, null, wk_ButtonObj);
            }
        }

        bool wk_EnableRanking = false;
        // Ranking is offered only when the home menu info has previous award data with an EventID
        // of 0 or more; the same ID is handed over when the button is tapped.
        if(HomeMenu.Info != null && HomeMenu.Info.ev_old_award_data != null && HomeMenu.Info.ev_old_award_data.EventID >= 0){
            wk_EnableRanking = true;
        }

        if( !wk_EnableRanking ){
            m_Button[(int)EButton.Ranking].Disable();
        }

        for (int i = 0; i < (int)EButton.Num; ++i)
        {
            // Labels are written only for enabled rows that have a text child name. Rows whose
            // text object or mesh is absent keep the prefab text.
            if (s_ButtonInfo[i].TextMeshName == string.Empty || s_ButtonInfo[i].enable == false)
            {
                continue;
            }

            GameObject wk_ButtonObj = CommonFunc.SearchChildAndActive(m_UI, s_ButtonInfo[i].JdjName, true);
            GameObject wk_TextMeshObj = CommonFunc.SearchChild(wk_ButtonObj, s_ButtonInfo[i].TextMeshName);
            if (!wk_TextMeshObj)
            {
                continue;
            }

            tk2dTextMesh wk_TextMesh = wk_TextMeshObj.GetComponent<tk2dTextMesh>();

            if (!wk_TextMesh)
            {
                continue;
            }

            wk_TextMesh.text = s_ButtonInfo[i].TextName;
            wk_TextMesh.Commit();
        }

        GameObject wk_ObjTest = CommonFunc.SearchChildAndActive(m_UI, "Text_00", false);

        // Logout-only mode hides every button object except Logout.
        if (m_LogoutOnlyFlag)
        {
            for (int i = 0; i < (int)EButton.Num; ++i)
            {
                if (i != (int)EButton.Logout)
                {
                    GameObject wk_ButtonObj = CommonFunc.SearchChildAndActive(m_UI, s_ButtonInfo[i].JdjName, true);
                    CommonFunc.SetActiveRecursively(wk_ButtonObj, false);
                }
            }
        }
    }

    private void Update()
    {
		if(m_NoResponseFlag){
			return;
		}

        // 予約チェック
        if (m_WebView != null)
        {
            if (m_WebView.isClose)
            {
                Destroy(m_WebView.gameObject);
                m_WebView = null;
                m_Result = OptionUI_Select.EResult.Continue;
            }

            return;
        }

		for (int i = 0; i < (int)EButton.Num; ++i)
		{
			if (m_Button[i] == null)
			{
				continue;
			}

			m_Button[i].Exec(Time.deltaTime);
			// There is no break after a hit, so if several buttons report a hit in one frame, the
			// last one in EButton order decides the result.
			if (m_Button[i].HitCheck(false))
			{
				switch ((EButton)i)
				{
				case EButton.Sound:
					m_Result = OptionUI_Select.EResult.Sound;
					break;

				case EButton.Help:
					m_Result = OptionUI_Select.EResult.Help;
					// WebView
					string url = AppWeb.PUB_server + "Help/index.html";
					m_WebView = (BMWebView)Instantiate(WebViewPrefab);
					m_WebView.Create(url, null);
					break;

				case EButton.Setting:
					m_Result = OptionUI_Select.EResult.Setting;
					break;

				case EButton.Logout:
					Logout();
					break;

				case EButton.Customer:
					OpenCustomerWindow();
					break;

				case EButton.FAQs:
					m_Result = OptionUI_Select.EResult.FAQs;
					// WebView
                    string url2 = AppWeb.PUB_server + "faq.php";
					m_WebView = (BMWebView)Instantiate(WebViewPrefab);
					m_WebView.Create(url2, null);
					break;
                case EButton.Ranking:
                    // Hands the event ID checked at Start to the ranking scene as a static value
                    // and selects individual rather than team ranking before the scene loads.
                    RankingManager.eventID = HomeMenu.Info.ev_old_award_data.EventID;
                    RankingMain.isTeamRanking = false;
                    BMApplication.LoadLevel("Ranking");
                    break;
				}
			}
		}
    }

    // 終了チェック
    public EResult GetResult()
    {
        return (m_Result);
    }

    void Logout()
    {
        // The outcome arrives through the callbacks: completion moves to the login scene, and
        // cancel leaves the menu as it is.
        PlatformAccountManager.LogoutUser(new PlatformAccountManager.CallbackLogoutComplete(this.onLogoutComplete), new PlatformAccountManager.CallbackLogoutCancel(this.onLogoutCancel));
    }

    public void onLogoutComplete()
    {
        MobageJPService.hideCommunityButton();
        ServerErrorScene.ClearError();
        
        BMApplication.LoadLevel("MobageLogin");
    }

    public void onLogoutCancel()
    {
    }

    private void OpenCustomerWindow()
    {
        // A fixed document index is passed to the platform service. The dismiss callback does
        // nothing, so the menu simply stays up.
        int in_Index = 2;       // 問い合わせ画面インデックス２固定
        MobageJPService.openDocument(in_Index, new DialogCompleteCallBackLib.onDismiss(onDismissCustomerWindow));
    }

    private void onDismissCustomerWindow()
    {
    }
};
