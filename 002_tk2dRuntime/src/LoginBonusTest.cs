/*
 * Drives a login bonus UI test. Start adds a LoginBonusEdit, and Update waits for it to report
 * IsEditEnd. It then builds either the older HomeLoginInfoUI or the stamp sheet UI, depending on
 * old_version, passes in the editor's data and removes the editor. When m_Anniversary reports
 * IsEnd, its object is destroyed and a new editor is added to start over.
 */
using UnityEngine;

public class LoginBonusTest : MonoBehaviour
{
    public HomeLoginInfoUI HomeLoginInfoUiPrefab;
    public LoginStampSheetUI LoginStampSheetPrefab;
    public AnniversaryLoginBonusUI AnniversaryLoginBonusPrefab;
    public bool old_version = false;
    public Camera guiCamera;


    private LoginBonusUIBase m_UI = null;
    private AnniversaryLoginBonusUI m_Anniversary = null;
    private LoginBonusEdit m_Editor = null;

    // Use this for initialization
    void Start()
    {
        m_Editor = gameObject.AddComponent<LoginBonusEdit>();
    }

    // Update is called once per frame
    void Update()
    {
        // データエディッタ終了後、UIを生成
        if (null != m_Editor && m_Editor.IsEditEnd())
        {
            // The editor is destroyed right after this, and Unity's null check treats a destroyed
            // component as null, so this block does not run again from the next frame on.
            if (old_version)
            {
                CreateOldUI(m_Editor.GetData());
            }
            else
            {
                CreateStampUI(m_Editor.GetStampData(),
                              m_Editor.GetNextSheetData());
            }

            Destroy(m_Editor);
        }

        // 記念ログイン終了後、UI再び
        if (null != m_Anniversary && m_Anniversary.IsEnd())
        {
            Destroy(m_Anniversary.gameObject);
            m_Editor = gameObject.AddComponent<LoginBonusEdit>();
        }
    }

    private void CreateStampUI(LoginStampSheetData data, LoginStampSheetData next_data)
    {
        if (null == LoginStampSheetPrefab)
        {
            return;
        }

        // The as cast gives null when the instance is not a LoginBonusUIBase, and in that case no
        // UI is built.
        m_UI = Instantiate(LoginStampSheetPrefab) as LoginBonusUIBase;
        if (null == m_UI) { return; }

        m_UI.transform.parent = transform;

        LoginStampSheetUI ui = m_UI.GetComponent<LoginStampSheetUI>();
        if (null != ui)
        {
            // 通常のログインとしてUIを初期化
            ui.Init(guiCamera, data, next_data, LoginStampSheetUI.ButtonType.Login);
            ui.StartLogin();
        }
    }

    private void CreateOldUI(LoginPresentData data)
    {
        if (null == HomeLoginInfoUiPrefab)
        {
            return;
        }

        m_UI = Instantiate(HomeLoginInfoUiPrefab) as LoginBonusUIBase;
        if (null == m_UI) { return; }

        m_UI.transform.parent = transform;

        HomeLoginInfoUI ui = m_UI.GetComponent<HomeLoginInfoUI>();
        if (null != ui)
        {
            // 通常のログインとしてUIを初期化
            ui.Init(guiCamera, data);
        }
    }

    private LoginBonusEdit CreateEditor()
    {
        LoginBonusEdit editor = gameObject.AddComponent<LoginBonusEdit>();
        if (null == editor)
        {
            return null;
        }

        // Copies old_version into the new editor's isOld, which decides whether Finish builds the
        // old-style present data.
        editor.isOld = old_version;

        return editor;
    }
}
