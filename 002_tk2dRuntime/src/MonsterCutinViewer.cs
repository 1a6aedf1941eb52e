/*
 * Shows one monster at a time, as a BuddyChara model and a thumbnail, selected by its position
 * m_Index in MonsterTbl. Start instantiates the thumbnail manager and an empty root object for
 * thumbnails, and the first OnGUI call creates the model and thumbnail for index 0. The user then
 * types an ID or steps with << and >>. Both paths go through ChangeMonster, which wraps the index,
 * destroys the old model and rebuilds the model and thumbnail.
 */
using System.Collections;
using UnityEngine;

public class MonsterCutinViewer : MonoBehaviour
{
    public GUISkin Skin;

    public BuddyChara BuddyCharaPrefab;
    public MonsterThumnailManager MonsterThumnailManagerPrefab;

    private MonsterThumnailManager m_MonsterThumnailManager;
    private BuddyChara m_BuddyChara;
    private GameObject m_ThumnailRoot;
    private int m_Index;

    private string m_MonsterIDText = "1";
    private bool m_First = true;

    void Start()
    {
        if (DebugAutoLogin.CheckDebugAutoLogin())
        {
            // Disabling the component stops OnGUI, so nothing is created when the auto-login check
            // returns true.
            enabled = false;
            return;
        }

        m_MonsterThumnailManager = Instantiate(MonsterThumnailManagerPrefab) as MonsterThumnailManager;
        m_ThumnailRoot = new GameObject("ThumnailRoot");
    }

    void OnGUI()
    {
        // Creation waits for the first OnGUI call, so Start has already made the manager and the
        // thumbnail root.
        if (m_First)
        {
            CreateBuddyChara();
            CreateThumnail();
            m_First = false;
        }

        GUI.skin = Skin;

        ViewMonsterGUI();
    }

    private void ViewMonsterGUI()
    {
        // The controls stay hidden until the model reports isCreate, and this also happens after
        // every ChangeMonster.
        if (!m_BuddyChara.isCreate)
        {
            return;
        }

        GUILayout.BeginArea(new Rect(Screen.width * 0.05f, Screen.height * 0.05f, Screen.width * 0.9f, Screen.height * 0.9f));

        GUILayoutOption height = GUILayout.Height(Screen.height * 0.05f);
        GUILayoutOption width = GUILayout.Width(Screen.width * 0.175f);
        GUILayoutOption field_width = GUILayout.Width(Screen.width * 0.300f);

        GUILayout.BeginHorizontal(height);
        GUILayout.Label("Monster ID : ", height);
        m_MonsterIDText = GUILayout.TextField(m_MonsterIDText, height, field_width);
        if (GUILayout.Button("update", height, width))
        {
            int id;
            if (int.TryParse(m_MonsterIDText, out id))
            {
                // モンスター変更
                int idx = MonsterTbl.Instance.GetIndex(id);
                if (idx != m_Index)
                {
                    ChangeMonster(idx);

                    MonsterData data = MonsterTbl.Instance.GetDataFormIndex(m_Index);
                    m_MonsterIDText = data.ID.ToString();
                }
            }
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal(height);
        GUILayout.Label("name  : " + MonsterTbl.Instance.GetMonsterNameFromIndex(m_Index, -1, -1), height);

        GUILayout.EndHorizontal();

        float button_height = Screen.height * 0.4f;
        float button_width = Screen.width * 0.1f;

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("<<", GUILayout.Height(button_height), GUILayout.Width(button_width)))
        {
            ChangeMonster(m_Index - 1);
        }
        GUILayout.FlexibleSpace();
        if (GUILayout.Button(">>", GUILayout.Height(button_height), GUILayout.Width(button_width)))
        {
            ChangeMonster(m_Index + 1);
        }
        GUILayout.EndHorizontal();

        GUILayout.FlexibleSpace();
        GUILayout.EndArea();
    }

    private Rect GetRect(float x, float y, float w, float h)
    {
        return new Rect(x * Screen.width, y * Screen.height, w * Screen.width, h * Screen.height);
    }

    private void ChangeMonster(int idx)
    {
        // Unity's bool conversion of an object is false when it is null or already destroyed.
        if (m_BuddyChara)
        {
            Destroy(m_BuddyChara.gameObject);
        }

        int tableCount = 0;
        tableCount = MonsterTbl.Count;
        // The index wraps both ways: with 10 entries, -1 becomes 9 and 10 becomes 0.
        if (0 > idx)
        {
            idx = tableCount - 1;
        }
        else if (tableCount <= idx)
        {
            idx = 0;
        }

        m_Index = idx;

        MonsterData data = MonsterTbl.Instance.GetDataFormIndex(m_Index);
        m_MonsterIDText = data.ID.ToString();

        CreateBuddyChara();
        CreateThumnail();
    }

    private void CreateBuddyChara()
    {
        m_BuddyChara = Instantiate(BuddyCharaPrefab, Vector3.zero, Quaternion.Euler(270.0f, 180.0f, 0.0f)) as BuddyChara;

        if (null == m_BuddyChara)
        {
            return;
        }

        m_BuddyChara.viewer_mode = true;
        m_BuddyChara.Create(GetMonsterDataFromCurrentIndex().ID, 0, true, null);
        StartCoroutine(CreateBuddyCharaMain());
    }

    private IEnumerator CreateBuddyCharaMain()
    {
        // Waits one frame at a time until the model is built, then starts the Atk_0 animation.
        while (!m_BuddyChara.isCreate)
        {
            yield return 0;
        }

        m_BuddyChara.PlayAnim((int)eBuddyCharaAnim.Atk_0, true, false);

        // Monsters of base type MBT_11 or MBT_15 are raised by one unit on the Y axis.
        switch (GetMonsterDataFromCurrentIndex().BaseType)
        {
            case (int)MONSTER_BASE_TYPE.MBT_11:
            case (int)MONSTER_BASE_TYPE.MBT_15:
                m_BuddyChara.transform.position += new Vector3(0.0f, 1.0f, 0.0f);
                break;
        }
    }

    private void CreateThumnail()
    {
        // The count is read once, and Destroy takes effect at the end of the frame, so GetChild(i)
        // still finds every old child during this loop.
        int childCount = m_ThumnailRoot.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            Destroy(m_ThumnailRoot.transform.GetChild(i).gameObject);
        }

        // The new thumbnail is requested under the same root, whose old children were scheduled
        // for destruction above.
        m_MonsterThumnailManager.Request(m_ThumnailRoot,
                                         GetMonsterDataFromCurrentIndex().ID,
                                         null,
                                         true,
                                         true);
    }

    private MonsterData GetMonsterDataFromCurrentIndex()
    {
        return MonsterTbl.Instance.GetDataFormIndex(m_Index);
    }
}
