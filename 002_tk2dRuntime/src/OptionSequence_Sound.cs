/*
 * Edits the on/off flag and volume ratio of each sound item (master, BGM, SE) through a spawned
 * OptionUI_Sound panel, and keeps them stored in OptionSettings. Start fills two parallel arrays
 * indexed by EItem, loads the stored values over the defaults and pushes them to the panel. The
 * panel then calls back on each check toggle or slider change. Every edit, and the panel's Default
 * result, rewrites the arrays, refreshes the panel, saves all items and asks the parent object to
 * RefreshVolume. Init must run before Start so the panel gets the GUI camera, and the owner polls
 * GetResult for Done.
 */
using UnityEngine;

public class OptionSequence_Sound : MonoBehaviour 
{
	public OptionUI_Sound OptionUI_Sound_Prefab;

    // ui
    private OptionUI_Sound m_UI = null;
    private Camera GuiCamera = null;

    //----

    private bool[] m_ActiveFlag = null;
    private float[] m_Ratio = null;

    public enum EResult {
        //! 進行中
        Continue=0,

        Done,
    };
    private EResult m_Result = EResult.Continue;

    // API:
    public void Init(Camera in_GuiCamera)
    {
        GuiCamera = in_GuiCamera;
    }

	// Use this for initialization
	public void Start () 
	{
		// 領域確保
        m_ActiveFlag = new bool[(int)OptionSettings.EItem.NumSound];
        m_Ratio = new float[(int)OptionSettings.EItem.NumSound];

        // Defaults are set first, but Load below overwrites every slot, so the panel opens with
        // the stored values, or with OptionSettings' own defaults (on, 0.5) when nothing is
        // stored.
        ParamReset();

		// UIの生成(+jdj構築)
        m_UI = Instantiate(OptionUI_Sound_Prefab) as OptionUI_Sound;
        m_UI.Init(GuiCamera);
        m_UI.gameObject.transform.parent = this.gameObject.transform;
        m_UI.SetDelegate_PressCheckButton(new OptionUI_Sound.Func_PressCheckButton(this.OnPressCheckButton));
        m_UI.SetDelegate_ChangeRatio(new OptionUI_Sound.Func_ChangeRatio(this.OnChangeRatio));
        Load();
        RefreshUI();
	}

    public void ParamReset()
    {
        // パラメータリセット
        for (int i = 0; i < (int)OptionSettings.EItem.NumSound; i++)
        {
            m_ActiveFlag[i] = true;
            m_Ratio[i] = 0.5f;
        }
    }

	// Update is called once per frame
	void Update () 
	{
        switch (m_UI.GetResult())
        {
            case OptionUI_Sound.EResult.Default:
                ParamReset();

                // ui再更新＆保存
                RefreshUI();
                Save();

                // SendMessage calls RefreshVolume on the parent's components so playing volume
                // follows the new settings; this object therefore needs a parent.
                transform.parent.SendMessage("RefreshVolume");
                break;

            case OptionUI_Sound.EResult.Done:
                // Done is latched: nothing in this class sets it back to Continue.
                m_Result = EResult.Done;
                break;
        }
	}

    private void OnPressCheckButton(OptionSettings.EItem in_Setting)
    {
        m_ActiveFlag[(int)in_Setting] = !m_ActiveFlag[(int)in_Setting];
        // ui再更新＆保存
        RefreshUI();
        Save();

        transform.parent.SendMessage("RefreshVolume");
    }
    private void OnChangeRatio(OptionSettings.EItem in_Setting, float in_Ratio)
    {
        m_Ratio[(int)in_Setting] = in_Ratio;
        // ui再更新＆保存
        RefreshUI();
        Save();

        transform.parent.SendMessage("RefreshVolume");
    }

    void RefreshUI()
    {
        // 表示更新
        for (OptionSettings.EItem setting = OptionSettings.EItem.MasterVolume; setting < OptionSettings.EItem.NumSound; setting++)
        {
            m_UI.SetActiveFlag(setting, m_ActiveFlag[(int)setting]);
            m_UI.SetRatio(setting, m_Ratio[(int)setting]);
        }
    }
    void Load()
    {
        // ロード
        for (OptionSettings.EItem setting = OptionSettings.EItem.MasterVolume; setting < OptionSettings.EItem.NumSound; setting++)
        {
            m_ActiveFlag[(int)setting] = OptionSettings.IsAvailable(setting);
            m_Ratio[(int)setting] = OptionSettings.GetRatio(setting);
        }
    }
    void Save()
    {
        // セーブ
        for (OptionSettings.EItem setting = OptionSettings.EItem.MasterVolume; setting < OptionSettings.EItem.NumSound; setting++)
        {
            OptionSettings.SetAvailable(setting, m_ActiveFlag[(int)setting]);
            OptionSettings.SetRatio(setting, m_Ratio[(int)setting]);
        }
    }

    // 終了チェック
    public EResult GetResult()
    {
        return (m_Result);
    }
}
