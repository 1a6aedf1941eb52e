/*
 * Builds an invite window from a prefab under this object, wires its five buttons and fifteen text
 * meshes by name, fills the texts, and forwards button presses to a callback. Init should come
 * before Start, because Start passes the camera to each button, and Update reports presses only
 * once a callback is set. Once the player has been invited, the ID input button is only dimmed,
 * not created. The reward (Check) button can be hidden with SetRewardButtonEnable. Update skips
 * both cases.
 */
using UnityEngine;

public class InviteRootUI : MonoBehaviour
{
    /// <summary>
    /// Order matches eButton: Invite is Btn_02, Check is Btn_03, Close is Btn_01, CopyID is Btn_04,
    /// and InputID is Btn_05.
    /// </summary>
    private static string[] ButtonJdjName = new string[]
    {
        "Btn_02","Btn_03","Btn_01","Btn_04","Btn_05",
    };
    private static string ButtonFlashName = "Btn_Push";
	/// <summary>
	/// Paths in eText order, one per entry before Num; they are looked up scene-wide with
	/// GameObject.Find.
	/// </summary>
	private static string[] TextMeshName = new string[]
	{
		"Base_Title01/Text_Title01",
		"Base_Title02/Text_Title01",
		"ShoutaiWindow/Text_01",
		"ShoutaiWindow/Text_02",		
		"ShoutaiWindow/Text_03",
		"ShoutaiWindow/Text_04",
		"ShoutaiWindow/Window_Base3/Text_04",
		"ShoutaiWindow/Window_Base3/Text_03",
		"ShoutaiWindow/Btn_02/Text_Btn",
		"ShoutaiWindow/Btn_03/Text_Btn",
		"ShoutaiWindow/Btn_03/Base_No/Text_01",	
		"ShoutaiWindow/Btn_01/Text_Btn",
		"BaseID01/Text_01",
		"ShoutaiWindow/Btn_04/Text_Btn",
		"ShoutaiWindow/Btn_05/Text_Btn",
	};

    public GameObject ShoutaiWindowPrefab;
    public GameObject NoIDWindowPrefab;
    private GameObject m_UI = null;
    private CommonUIButton[] m_Button = null;
    private tk2dTextMesh[] m_TextMesh = null;
    private Color AvailableColor = new Color(1.0f,1.0f,1.0f,1.0f);
    private Color UnavailableColor = new Color(1.0f,1.0f,1.0f,0.627451f);
	private Color HideColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);

    Camera m_GuiCamera = null;
	public delegate void Func_OnSelect(eButton in_Button);
    Func_OnSelect m_Func_OnSelect = null;	

    public enum eButton
    {
        Invite,        
        Check,
        Close,
        CopyID,
        InputID,
        /// <summary>
        /// Num is the count used for loop bounds and must stay last; the same holds for eText.Num.
        /// </summary>
        Num,
    }

    private enum eText
    {
        Title1,
        Title2,
        Info1,
        Info2,
        Info3,
        Info4,
        InviteNum_Text,
        InviteNum_Num,
        Invite,        
        Check,
        InfoNum,
        Close,
        ID,
        CopyID,
        InputID,
        Num,
    }

    public void Init(Camera in_GuiCamera, Func_OnSelect in_Func)
    {      
        m_GuiCamera = in_GuiCamera;

        m_Func_OnSelect = in_Func;
    }

	private bool m_RewardButtonEnableFlag = true;
	private bool m_ButtonEnableFlag = true;
    // Use this for initialization
    void Start()
    {
        //シートの生成
        m_UI = GameObject.Instantiate(ShoutaiWindowPrefab) as GameObject;
        m_UI.transform.parent = this.transform;
        // Renaming drops Unity's "(Clone)" suffix so the "ShoutaiWindow/..." paths in TextMeshName
        // can be found.
        m_UI.name = "ShoutaiWindow";

        //zが0だとちょっとZファイティングるよ！
        Vector3 apos = this.transform.localPosition;
        apos.z = 2.0f;
        this.transform.localPosition = apos;

        //シート配下のボタン達を探す
        int ButtonNum = 5;
        m_Button = new CommonUIButton[ButtonNum];
        for (int i = 0; i < ButtonNum; ++i)
        {
            //ボタンのJDG部分を生成、フラッシュを導入
            GameObject AObj = CommonFunc.SearchChildAndActive(m_UI, ButtonJdjName[i], true);
            GameObject AFlash = CommonFunc.SearchChild(AObj, ButtonFlashName);

			// Once has_done_invited is 1, the ID input button is dimmed and never created, so its
			// array entry stays null and Update skips it.
			if (i == (int)eButton.InputID && HomeMenu.Info.has_done_invited == 1)
			{
				GameObject textObj = CommonFunc.SearchChild(AObj, "Text_Btn");
				CommonFunc.SetActiveRecursively(AFlash, false);
				Tk2dUtil.SetSpriteColor(AObj, UnavailableColor);
				Tk2dUtil.SetTextColor(textObj, UnavailableColor);
			}
			else
			{
				m_Button[i] = new CommonUIButton();
				m_Button[i].Create(m_GuiCamera, AFlash, null, AObj);
			}
        }

        //テキストの流し込み        
        int TextNumber = (int)eText.Num;
        m_TextMesh = new tk2dTextMesh[TextNumber];
        for (int i = 0; i < TextNumber; ++i)
        {
            GameObject TextObj = GameObject.Find(TextMeshName[i]);
			// Objects that are not found leave a null entry, which Refresh skips.
			if(TextObj)
			{
	            m_TextMesh[i] = TextObj.GetComponent<tk2dTextMesh>();
			}
        }

        //念の為
        Refresh();
    }

    private void Refresh()
    {
        int TextNumber = (int)eText.Num;
        for (int i = 0; i < TextNumber; ++i)
        {
            if (m_TextMesh[i] == null) { continue; }

            switch ((eText)i)
            {
                case eText.Title1: m_TextMesh[i].text = AllText.GetString(AllText.HomeInviteTitle1); break;
                case eText.Title2: m_TextMesh[i].text = AllText.GetString(AllText.HomeInviteTitle2); break;
                case eText.Info1: m_TextMesh[i].text = AllText.GetString(AllText.HomeInviteInfo1); break;
                case eText.Info2: m_TextMesh[i].text = AllText.GetString(AllText.HomeInviteInfo2); break;
                case eText.Info3: m_TextMesh[i].text = AllText.GetString(AllText.HomeInviteInfo3); break;
                case eText.Info4: m_TextMesh[i].text = AllText.GetString(AllText.HomeInviteInfo4); break;
                case eText.InviteNum_Text: m_TextMesh[i].text = AllText.GetString(AllText.HomeInviteInvitee); break;
                case eText.InviteNum_Num: m_TextMesh[i].text = string.Format(AllText.GetString(AllText.HomeInviteInviteeNum), HomeMenu.Info.invite_num); break;
                case eText.Invite: m_TextMesh[i].text = AllText.GetString(AllText.HomeInviteInvite); break;
                case eText.Check: m_TextMesh[i].text = AllText.GetString(AllText.HomeInviteCheck); break;
                // InfoNum is always set to 0.
                case eText.InfoNum: m_TextMesh[i].text = (0).ToString(); break;
                case eText.Close: m_TextMesh[i].text = AllText.GetString(AllText.CommonClose); break;
                case eText.ID: m_TextMesh[i].text = InviteFromID.GetOwnID().ToString(); break;
                case eText.CopyID: m_TextMesh[i].text = AllText.GetString(AllText.HomeInviteCopyID); break;
                case eText.InputID: m_TextMesh[i].text = AllText.GetString(AllText.HomeInviteInputID); break;
                default: break;
            }

            m_TextMesh[i].Commit();
        }        
        // 報酬受け取りボタンの制御
        SetRewardButtonEnable(m_RewardButtonEnableFlag);
    }

    // Update is called once per frame
    void Update()
    {        
		// Nothing is polled while selection is disabled or before Init has given a callback.
		if (!m_ButtonEnableFlag) { return; }
        if (m_Func_OnSelect == null) { return; }

        int ButtonNumber = (int)eButton.Num;
        for (int i = 0; i < ButtonNumber; ++i)
        {
            if (m_Button[i] == null) { continue; }

			// A disabled reward button is neither updated nor reported.
			if(i == (int)eButton.Check && !m_RewardButtonEnableFlag)
			{
				continue;
			}
            //ボタンのあれこれ
            m_Button[i].Exec(Time.deltaTime);

            //押されていたら通知する。
            if (m_Button[i].HitCheck(false))
            {
                m_Func_OnSelect((eButton)i);
            }
        }
    }

    /// <summary>
    /// 報酬受け取りボタンの有効無効設定
    /// </summary>
    /// <param name="in_Flag">true:有効 false:無効</param>
	public void SetRewardButtonEnable(bool in_Flag)
	{
		m_RewardButtonEnableFlag = in_Flag;
		
        if (m_Button == null) { return; }

        // Assumes the Check button exists; only InputID can be left uncreated in Start.
        tk2dSprite button = m_Button[(int)eButton.Check].GetJDGObj(0).GetComponent<tk2dSprite>();
        if (in_Flag)
        {
            button.color = AvailableColor;
        }
        else
        {
            // Disabled means fully transparent rather than dimmed.
            button.color = HideColor;
        }

        // The Base_No child is hidden whichever way the flag is set.
        GameObject unavailableFlash = CommonFunc.SearchChild(button.gameObject, "Base_No");
        if (unavailableFlash)
        {
            CommonFunc.SetActiveRecursively(unavailableFlash, false);
        }

        // 報酬受け取りボタンのテキスト表示
        if (m_TextMesh[(int)eText.Check] != null)
        {
            CommonFunc.SetActive(m_TextMesh[(int)eText.Check].gameObject, in_Flag);
        }
    }

    /// <summary>
    /// ボタン選択の有効無効設定を切り替える
    /// ※報酬制御は切れないので注意
    /// </summary>
    /// <param name="in_Flag">ボタン選択の有効無効設定</param>
    public void SetSelectEnable(bool in_Flag)
	{
		m_ButtonEnableFlag = in_Flag;
	}

}
