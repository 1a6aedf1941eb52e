/*
 * Provides an on-screen editor for test login stamp sheet data, plus a completion flag for its
 * owner. Start fills a current sheet and a next sheet with fixed values, downloads the item and
 * monster tables only when they are empty, and sends a request whose JSON reply fills both sheets'
 * bonus_list in CallbackBonusSuccess. OnGUI lets the user move sht_day between 0 and sht_day_max
 * and holds back the Finish button while downloads are pending. Finish sets m_EditEnd and, when
 * isOld is set, also builds a fixed LoginPresentData. The owner polls IsEditEnd and then reads the
 * getters.
 */
using LitJson;
using UnityEngine;

public class LoginBonusEdit : MonoBehaviour
{
    /// <summary>
    /// LitJson fills these fields from the reply keys with the same names, stamp_data and next; if
    /// a key is missing, its field stays null.
    /// </summary>
    private class ListData
    {
        public LoginItemData[] stamp_data;
        public LoginItemData[] next;
    }

    private LoginPresentData m_PresentData = null;
    private LoginStampSheetData m_StampData = null;
    private LoginStampSheetData m_StampNextSheetData = null;

    private AppWebItemData m_ItemWeb = null;
    private AppWebMonsterData m_MonsterWeb = null;
    private AppWeb m_BonusWeb = null;

    private bool m_IsOldLoginVersion = false;
    private bool m_EditEnd = false;

    public bool isOld
    {
        get { return m_IsOldLoginVersion; }
        set { m_IsOldLoginVersion = value; }
    }

    public bool IsEditEnd()
    {
        return m_EditEnd;
    }

    public LoginPresentData GetData()
    {
        return m_PresentData;
    }

    public LoginStampSheetData GetStampData()
    {
        return m_StampData;
    }

    /// <summary>
    /// The next sheet is returned only when the current sheet is on its last day: with sht_day_max
    /// 30, sht_day 30 returns it and 29 returns null.
    /// </summary>
    public LoginStampSheetData GetNextSheetData()
    {
        if (m_StampData.sht_day_max != m_StampData.sht_day)
        {
            return null;
        }

        return m_StampNextSheetData;
    }

    private void OnGUI()
    {
        OnGuiEditArea();
    }

    private void OnGuiEditArea()
    {
        float height = Screen.height * 0.05f;
        int min = 0;
        // The day is edited in a local and written back after the row, so each click moves it one
        // step and keeps it within 0 to sht_day_max: from 1, << gives 0, and at 30, >> stays at
        // 30.
        int max = m_StampData.sht_day_max; ;
        int current = m_StampData.sht_day;

        GUILayout.BeginHorizontal(GUILayout.Height(height));
        GUILayout.Label("sht_day", GUILayout.Height(height));
        if (GUILayout.Button("<<", GUILayout.Height(height)))
        {
            current = Mathf.Max(min, current - 1);
        }
        GUILayout.Label(current.ToString(), GUILayout.Height(height));
        if (GUILayout.Button(">>", GUILayout.Height(height)))
        {
            current = Mathf.Min(max, current + 1);
        }
        if (GUILayout.Button("max", GUILayout.Height(height)))
        {
            current = max;
        }
        GUILayout.EndHorizontal();

        m_StampData.sht_day = current;

        GUILayout.Label("sht_day_max : " + m_StampData.sht_day_max.ToString(), GUILayout.Height(height));
        GUILayout.Label("sht_rare    : " + m_StampData.sht_rare.ToString(), GUILayout.Height(height));
        GUILayout.Label("row_day_num : " + m_StampData.row_day_num.ToString(), GUILayout.Height(height));

        GUILayout.FlexibleSpace();

        // Finish is held back until the item table download reports isComplete.
        if (null != m_ItemWeb && !m_ItemWeb.isComplete)
        {
            GUILayout.Label("Wait. item data download.", GUILayout.Height(height * 1.0f));
            return;
        }

        // The monster wait shows only while that download is still running and both sheets already
        // hold a bonus_list; if either list is still null, Finish is offered without waiting.
        if (null != m_MonsterWeb && !m_MonsterWeb.IsDone()  && null != m_StampData && null != m_StampData.bonus_list && null != m_StampNextSheetData && null != m_StampNextSheetData.bonus_list)
        {
            GUILayout.Label("Wait. monster data download.", GUILayout.Height(height * 1.0f));
            return;
        }

        if (GUILayout.Button("Finish", GUILayout.Height(height * 1.0f)))
        {
            m_EditEnd = true;

            // Without isOld, m_PresentData stays null and GetData returns null.
            if (m_IsOldLoginVersion)
            {
                m_PresentData = CreateOldPresentData();
            }
        }
    }

    private void Start()
    {
        // データが無ければweb APIから取得
        if (ItemTbl.count == 0)
        {
            m_ItemWeb = gameObject.AddComponent<AppWebItemData>();
            m_ItemWeb.GetItemTbl();
        }

        if (MonsterTbl.Count == 0)
        {
            m_MonsterWeb = gameObject.AddComponent<AppWebMonsterData>();
            m_MonsterWeb.GetMonsterTbl();
        }

        // m_BonusWeb starts out null, so each component sends this request once, with a form that
        // holds a single field.
        if (null == m_BonusWeb)
        {
            m_BonusWeb = gameObject.AddComponent<AppWeb>();
            m_BonusWeb.CodePath = "Test/LoginStampSheet/show_sheet.php";

            WWWForm form = new WWWForm();
            form.AddField("Dummy", 0);

            m_BonusWeb.SetWWWForm(form);
            m_BonusWeb.ExecRequest(CallbackBonusSuccess, null, true);
        }

        // These sheets are assigned after ExecRequest is called, which is why CallbackBonusSuccess
        // checks each one for null before setting its bonus_list.
        m_StampData = new LoginStampSheetData();
        m_StampData.day_sum = 1;
        m_StampData.sht_no = 0;
        m_StampData.sht_day = 1;
        m_StampData.sht_rare = 0;
        m_StampData.sht_day_max = 30;
        m_StampData.row_day_num = 5;

        m_StampNextSheetData = new LoginStampSheetData();
        m_StampNextSheetData.day_sum = 1;
        m_StampNextSheetData.sht_no = 1;
        m_StampNextSheetData.sht_day = 1;
        m_StampNextSheetData.sht_rare = 1;
        m_StampNextSheetData.sht_day_max = 30;
        m_StampNextSheetData.row_day_num = 5;
    }

    private void CallbackBonusSuccess(string text)
    {
        Debug.Log(text);

        ListData data = JsonMapper.ToObject<ListData>(text);
        if (null != m_StampData)
        {
            m_StampData.bonus_list = data.stamp_data;
        }

        if (null != m_StampNextSheetData)
        {
            m_StampNextSheetData.bonus_list = data.next;
        }
    }

    private LoginPresentData CreateOldPresentData()
    {
        LoginPresentData data = new LoginPresentData();
        data.day_cont = 1;
        data.day_sum = 1;

        LoginItemData item = new LoginItemData();
        item.item_id = 3300;
        item.num = 1;
        item.type = 0;
        data.present_normal = new LoginItemData[1] { item };

        data.present_cont = new LoginItemData[0];
        data.present_sum = new LoginItemData[0];

        data.day_cont_trg = 7;
        data.item_id_cont = 3300;
        data.bonus_type_cont = 0;
        data.day_sum_trg = 0;
        return data;
    }
}
