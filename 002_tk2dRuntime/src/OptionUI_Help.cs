/*
 * Shows a two-pane help screen: a scrollable left list of headings and selectable entries built
 * from OptionHelpItem data, and a right pane that shows the chosen entry's name and full text.
 * Each pane is an empty GameObject whose local y Update sets from its own flick controller, and a
 * scroll bar tracks the same position. Left-list entries are OptionUI_HelpChildItem objects that
 * call OnChildSelect when tapped; OnChildSelect replaces the right pane's text and resizes its
 * scroll range. Help data given before Start is held and laid out when Start finishes.
 */
using UnityEngine;

public class OptionUI_Help : MonoBehaviour
{
    // prefab
    public GameObject OptionHelpText01_Prefab;
    public GameObject OptionHelpText03_Prefab;

    public GameObject OptionHelpUI_Prefab;
    public OptionUI_HelpChildItem OptionUI_HelpChildItem_Prefab;

    // ui
    private GameObject m_UI = null;
    private GameObject m_UI_Label = null;
    private CommonUIButton[] m_Button = null;

    private tk2dTextMesh m_TextMesh_ItemName;
    private tk2dTextMesh m_TextMesh_FullText;

    private GameObject m_PainL;
    private GameObject m_PainR;
    private CommonUIScrollBar m_ScrollBarL;
    private CommonUIScrollBar m_ScrollBarR;
    private CommonFlick m_FlickL;
    private CommonFlick m_FlickR;

    private Camera GuiCamera = null;

    private OptionHelpItem[] m_Data = null;

    private static string DEFAULT_ITEM_NAME = string.Empty;
    /// <summary>
    /// The eight leading newlines push the default text down, so OnChildSelect counts nine lines
    /// for it. As a static initializer, the string is fetched once, when the type is first used.
    /// </summary>
    private static string DEFAULT_FULL_TEXT = "\n\n\n\n\n\n\n\n" + "  " + AllText.GetString(AllText.OptionHelpDefaultText);

    private static float SCROLL_BAR_MAX_Y = 0.0095f;
    private static float SCROLL_BAR_MIN_Y = -0.0095f;

    private static float ADD_CHILD_OFFSET = -0.1f;
    private static float ADD_PARENT_OFFSET = -0.1f;
    private static float PARENT_CHILD_OFFSET = -0.05f;

    public void Init(Camera in_GuiCamera)
    {
        GuiCamera = in_GuiCamera;
    }

    public void Start()
    {
        // 内側のうっすら表示替え用
        m_UI = (GameObject)Instantiate(OptionHelpUI_Prefab);
        m_UI.transform.parent = gameObject.transform;

        m_PainL = new GameObject();
        m_PainL.transform.parent = m_UI.transform;
        m_PainL.transform.localPosition = Vector3.zero;

        m_PainR = new GameObject();
        m_PainR.transform.parent = m_UI.transform;
        m_PainR.transform.localPosition = Vector3.zero;

        // 内側のうっすら表示替え用
        m_UI_Label = (GameObject)Instantiate(OptionHelpText03_Prefab);
        m_UI_Label.transform.parent = m_PainR.transform;

        #region 備考用
        GameObject wk_LabelObj;

        // 備考用
        wk_LabelObj = CommonFunc.SearchChildAndActive(m_UI_Label, "Text_01", true);
        m_TextMesh_ItemName = wk_LabelObj.GetComponent<tk2dTextMesh>();

        // 項目用
        wk_LabelObj = CommonFunc.SearchChildAndActive(m_UI_Label, "Text_02", true);
        m_TextMesh_FullText = wk_LabelObj.GetComponent<tk2dTextMesh>();
        #endregion

        #region スクロール制御用オブジェクト等生成
        GameObject wk_ScrillObj_L = CommonFunc.SearchChild(m_UI, "scroll_barB2");
        GameObject wk_ScrillObj_R = CommonFunc.SearchChild(m_UI, "scroll_barB");
        m_ScrollBarL = wk_ScrillObj_L.AddComponent<CommonUIScrollBar>();
        m_ScrollBarR = wk_ScrillObj_R.AddComponent<CommonUIScrollBar>();
        float wk_RectMinY = 0.1f;
        float wk_RectMaxY = 1.0f;
        // The boundary 0.45 splits the input area: the left flick gets 0 to 0.45 and the right
        // flick gets 0.45 to 1, both over 0.1 to 1 on the other axis.
        float wk_RectBoundary = 0.45f;

        m_FlickL = wk_ScrillObj_L.AddComponent<CommonFlick>();
        m_FlickL.SetRect(0.0f, wk_RectMinY, wk_RectBoundary, wk_RectMaxY);
        m_FlickL.posToOfsY = -ADD_CHILD_OFFSET;

        m_FlickR = wk_ScrillObj_R.AddComponent<CommonFlick>();
        m_FlickR.SetRect(wk_RectBoundary, wk_RectMinY, 1.0f, wk_RectMaxY);
        m_FlickR.posToOfsY = -ADD_CHILD_OFFSET;
        m_FlickR.listOfsYMax = 0;
        m_FlickR.max = Vector2.zero;

        m_ScrollBarR.Create(SCROLL_BAR_MAX_Y, SCROLL_BAR_MIN_Y, m_FlickR.max.y);
        #endregion

        // This runs only after the right flick and scroll bar exist, because OnChildSelect writes
        // to both. SetHelpData then lays out any data stored by an earlier call.
        OnChildSelect(DEFAULT_ITEM_NAME, DEFAULT_FULL_TEXT);
        SetHelpData(m_Data);
    }

    public void SetHelpData(OptionHelpItem[] in_Data)
    {
        // Before Start there is no m_UI to build under, so the data is only kept; Start passes it
        // back in.
        if(!m_UI)
        {
            m_Data = in_Data;
            return;
        }

        if (in_Data == null)
        {
            return;
        }

        // Starts at +0.1 so the first heading's step places it at 0. Example for heading, entry,
        // entry: the heading sits at 0, then y becomes −0.05 (2 lines). The first entry makes y
        // −0.15 and is placed at −0.05 (3 lines). The second makes y −0.25 and is placed at −0.15
        // (4 lines).
        float wk_ParentPosY = -ADD_PARENT_OFFSET;
        int wk_Line = 0;

        // ループして生成配置
        foreach (OptionHelpItem wk_Item in in_Data)
        {
            if (wk_Item.m_IsParent)
            {
                wk_ParentPosY += ADD_PARENT_OFFSET;
                wk_Line += 2;

                // 親
                GameObject wk_HelpObj = (GameObject)Instantiate(OptionHelpText01_Prefab);
                wk_HelpObj.transform.parent = m_PainL.transform;

                Vector3 wk_LocalPos;

                // 位置調整
                wk_LocalPos = wk_HelpObj.transform.localPosition;
                wk_LocalPos.y += wk_ParentPosY;
                wk_HelpObj.transform.localPosition = wk_LocalPos;

                // 名称格納
                tk2dTextMesh wk_TextMesh = CommonFunc.SearchChildAndActive(wk_HelpObj, "Text_01", true).GetComponent<tk2dTextMesh>();
                wk_TextMesh.text = wk_Item.m_ItemName;
                wk_TextMesh.Commit();

                // オフセット調整
                wk_ParentPosY += PARENT_CHILD_OFFSET;
            }
            else
            {
                wk_ParentPosY += ADD_CHILD_OFFSET;
                wk_Line++;

                // 子
                OptionUI_HelpChildItem wk_ChildItem = (OptionUI_HelpChildItem)Instantiate(OptionUI_HelpChildItem_Prefab);

                GameObject wk_ChildObj = wk_ChildItem.gameObject;
                wk_ChildObj.transform.parent = m_PainL.transform;

                Vector3 wk_LocalPos;

                // 位置調整
                wk_LocalPos = Vector3.zero;
                // Entries are placed one step above the running y, which is the value it had
                // before this entry's step.
                wk_LocalPos.y += (wk_ParentPosY - ADD_CHILD_OFFSET);
                wk_ChildObj.transform.localPosition = wk_LocalPos;              

                wk_ChildItem.Init(GuiCamera, wk_Item.m_ItemName, wk_Item.m_FullText);
                wk_ChildItem.SetDelegate_OnSelect(new OptionUI_HelpChildItem.Func_OnSelect(OnChildSelect));
            }
        }

        // スクロール設定再設定
        m_FlickL.listOfsYMax = wk_Line - (int)(1.0f / -ADD_CHILD_OFFSET);
        // The scroll range is how far the list extends below 1.7, floored at 0. In the three-item
        // example, −(−0.25)−1.7 is negative, so that list does not scroll.
        m_FlickL.max = new Vector2(0.0f, CommonFunc.ReturnBig(0.0f, -wk_ParentPosY - 1.7f));
        m_ScrollBarL.Create(SCROLL_BAR_MAX_Y, SCROLL_BAR_MIN_Y, m_FlickL.max.y);
    }

    void OnChildSelect(string in_ItemName, string in_FullText)
    {
        // 解説項目を強制改行
        m_TextMesh_ItemName.text = in_ItemName;
        m_TextMesh_ItemName.Commit();

        // 解説文を強制改行
        m_TextMesh_FullText.text = in_FullText;
        // maxChars is raised to the string length so long texts are not cut short by the mesh.
        m_TextMesh_FullText.maxChars = in_FullText.Length;
        m_TextMesh_FullText.Commit();

        // The line count is the number of newlines plus one, so text with no newline counts as one
        // line.
        int wk_LineCount = 1;
        for (int i = 0, max = in_FullText.Length; i < max; i++)
        {
            if (in_FullText[i] == '\n')
            {
                wk_LineCount++;
            }
        }

        // 高さを計算して、(1.7倍 = ウィンドウ高さまで行かない限りはスクロール対象外)
        float wk_Height = (m_TextMesh_FullText.font.lineHeight * wk_LineCount) * m_TextMesh_FullText.scale.y;
        m_FlickR.max = new Vector2(0.0f, CommonFunc.ReturnBig(0.0f, wk_Height - 1.7f));
        m_FlickR.pos = m_FlickR.min;
        m_ScrollBarR.Create(SCROLL_BAR_MAX_Y, SCROLL_BAR_MIN_Y, m_FlickR.max.y);
    }

    private void Update()
    {
        // Unity's null check skips both blocks until Start has created the flicks.
        if (m_FlickL)
        {
            m_FlickL.InputCheck();
            m_ScrollBarL.CalcBarPos(m_FlickL.pos.y);
            Vector3 wk_LocalPos = m_PainL.transform.localPosition;
            wk_LocalPos.y = m_FlickL.pos.y;
            m_PainL.transform.localPosition = wk_LocalPos;
        }

        if (m_FlickR)
        {
            m_FlickR.InputCheck();
            m_ScrollBarR.CalcBarPos(m_FlickR.pos.y);
            Vector3 wk_LocalPos = m_PainR.transform.localPosition;
            wk_LocalPos.y = m_FlickR.pos.y;
            m_PainR.transform.localPosition = wk_LocalPos;
        }
    }
};
