/*
 * Builds the options screen frame, a background with the title text and a combined home/back
 * button, and turns the button's presses into a per-frame result. Update clears the result to
 * Continue every frame and sets Back or Home only on the frame a press is seen, so the owner must
 * poll GetResult each frame. In logout-only mode the button is hidden and the result stays
 * Continue.
 */
using UnityEngine;


public class OptionUI : MonoBehaviour
{
    public GameObject OptionMasukUI01_Prefab;
    public GameObject GouseiMenuBtn_Prefab;
    public GameObject HomeMenuBtn_Prefab;

    private GameObject m_UI_BG;
    private GameObject m_UI_HomeBtn;
    private CommonHomeButton m_HomeButton;

    private Camera GuiCamera = null;

    public enum EResult
    {
        Continue,
        Back,
        Home,
    }
    private EResult m_Result = EResult.Continue;

    private bool m_LogoutOnlyFlag;

    /// <summary>
    /// Must be set before Start for the home button to be hidden; Update also reads it every frame.
    /// </summary>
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
        m_UI_BG = (GameObject)Instantiate(OptionMasukUI01_Prefab);
        m_UI_HomeBtn = (GameObject)Instantiate(HomeMenuBtn_Prefab);

        m_UI_BG.transform.parent = gameObject.transform;
        m_UI_HomeBtn.transform.parent = gameObject.transform;

        if (null != m_UI_HomeBtn)
        {
            m_HomeButton = m_UI_HomeBtn.GetComponent<CommonHomeButton>();
            if (null != m_HomeButton)
            {
                m_HomeButton.Create(CommonHomeButton.eType.HomeAndBackButton, GuiCamera);
            }
        }

        Tk2dUtil.SetText(m_UI_BG, "Text_Midashi", AllText.GetString(AllText.OptionTitle));

        if (m_LogoutOnlyFlag && null != m_UI_HomeBtn)
        {
            CommonFunc.SetActiveRecursively(m_UI_HomeBtn, false);
        }
    }

    private void Update()
    {
        m_Result = EResult.Continue;

        if (m_LogoutOnlyFlag)
        {
            return;
        }

        if (null != m_HomeButton)
        {
            //「Back」「Home」ボタンチェック
            m_HomeButton.InputCheck();
            // Back is checked first, so it wins if both flags are set in the same frame.
            if (m_HomeButton.isPushBack)
            {
                m_Result = EResult.Back;
            }
            else if (m_HomeButton.isPushHome)
            {
                m_Result = EResult.Home;
            }
        }
    }

    public EResult GetResult()
    {
        return (m_Result);
    }
};
