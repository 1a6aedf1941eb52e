/*
 * Wraps one instantiated food plate layout in the result window: a count text, a name text, a
 * check mark and a tap button. The check state lives in m_Check and is mirrored onto the mark
 * object. While the plate is hidden the whole layout is inactive and taps are not reported.
 */
using UnityEngine;

public class ResultWindow_FoodPlate {
    private GameObject m_Inst;
    private GameObject m_CheckMark;
    private CommonUIButton m_Btn;

    private int m_FoodId = -1;
    private bool m_Check;
    private bool m_Visible = true;

    public int FoodID { get { return m_FoodId; } }
    /// <summary>
    /// The setter switches the mark object at once, so the selection shows without any further
    /// call.
    /// </summary>
    public bool CheckOn { get { return m_Check;} set { m_Check = value; CommonFunc.SetActive(m_CheckMark, m_Check);} }


    /// <summary>
    /// Returns false at the first missing item entry, text or child, leaving the fields set so far
    /// in place; for num 3 the count text becomes "×3".
    /// </summary>
    public bool Initialize(GameObject layoutInst, Camera guiCam, int id, int num) {
        m_Inst = layoutInst;

        ItemData itemData = ItemTbl.GetData(id);
        if (itemData == null) { return false; }

        m_FoodId = id;
        string name = itemData.Base.Name;
        string cnt = "×" + num.ToString();

        //TextMesh type="Text_Food99"
        if (!TansakuUtil.ChangeTextMeshText(layoutInst, "Text_Food99", cnt)) { return false; }

        //TextMesh type="Result_FoodListText"
        if (!TansakuUtil.ChangeTextMeshText(layoutInst, "Result_FoodListText", name)) { return false; }
                
        m_CheckMark = CommonFunc.SearchChild(layoutInst, "Icon_Cheak");
        if (m_CheckMark == null) { return false; }

        m_Btn = TansakuUtil.SetUpCommonUIButton(layoutInst, guiCam, "BaseCheakBox2", null);
        if (m_Btn == null) { return false; }
        m_Btn.PushSE = eCommonSE.CheckOn;

        return true;
    }

    public bool HitCheck() {
        if (m_Btn == null) { return false; }
        // Hidden plates never report a hit, so plates scrolled out of view cannot be selected.
        if (!m_Visible) { return false; }
        return m_Btn.HitCheck(true);
    }

    public void SetVisible(bool flag) {
        // Skipping unchanged states matters because the window calls this for every plate on every
        // frame.
        if (m_Visible == flag) { return; }

        if (flag) {
            CommonFunc.SetActive(m_Inst, true);
            // Showing again restores the mark from the stored check state, since CheckOn may have
            // changed while the plate was hidden.
            CommonFunc.SetActive(m_CheckMark, m_Check);
        }
        else {
            CommonFunc.SetActive(m_Inst, false);
        }

        m_Visible = flag;
    }
}
