/*
 * One selectable entry in the help list: it shows a name, acts as a button, and on tap passes its
 * name and full text to a delegate. Init and SetDelegate_OnSelect are called straight after
 * Instantiate, which is in time because Start runs later. A static reference to the highlighted
 * text mesh is shared by every instance and keeps only one entry highlighted.
 */
using UnityEngine;

public class OptionUI_HelpChildItem : MonoBehaviour
{
    // prefab
    public GameObject OptionHelpText02_Prefab;

    // ui
    private GameObject m_UI = null;

    private string m_ItemName;
    private string m_FullText;
    private tk2dTextMesh m_TextMesh;

    private CommonUIButton m_Button = null;

    private Camera GuiCamera = null;

    private static Color UnselectedColor = Color.white;
    private static Color SelectedColor = new Color(100.0f / 255.0f, 185.0f / 255.0f, 240.0f / 255.0f);
    /// <summary>
    /// Shared across all entries. A destroyed mesh tests false under Unity's null check, so it is
    /// skipped rather than recoloured.
    /// </summary>
    private static tk2dTextMesh g_SelectedTextMesh = null;

    public delegate void Func_OnSelect(string in_ItemName, string in_FullText);
    private Func_OnSelect m_Func_OnSelect;

    public void Init(Camera in_GuiCamera, string in_ItemName, string in_FullText)
    {
        GuiCamera = in_GuiCamera;
        m_ItemName = in_ItemName;
        m_FullText = in_FullText;
    }
    public void SetDelegate_OnSelect(Func_OnSelect in_Func)
    {
        m_Func_OnSelect = in_Func;
    }

    public void Start()
    {
        m_UI = (GameObject)Instantiate(OptionHelpText02_Prefab);

        // 親オブジェクトとの位置調整（必要ならば）
        Vector3 wk_LocalPos = m_UI.transform.position - gameObject.transform.parent.position;

        m_UI.transform.parent = gameObject.transform;

        // 位置調整
        m_UI.transform.localPosition = wk_LocalPos;

        GameObject wk_LabelObj = CommonFunc.SearchChildAndActive(m_UI, "Text_01", true);
        
        m_TextMesh = wk_LabelObj.GetComponent<tk2dTextMesh>();

        m_TextMesh.text = m_ItemName;
        m_TextMesh.Commit();


		m_Button = new CommonUIButton();
        m_Button.CreateSimple(GuiCamera, wk_LabelObj);
    }

    // Update is called once per frame
    void Update()
    {
        m_Button.Exec(Time.deltaTime);

        if (m_Button.HitCheck(true))
        {
            if (g_SelectedTextMesh)
            {
                g_SelectedTextMesh.color = UnselectedColor;
                g_SelectedTextMesh.Commit();
            }

            g_SelectedTextMesh = m_TextMesh;

            g_SelectedTextMesh.color = SelectedColor;
            g_SelectedTextMesh.Commit();

            if (m_Func_OnSelect != null)
            {
                m_Func_OnSelect(m_ItemName, m_FullText);
            }
        }
    }
};
