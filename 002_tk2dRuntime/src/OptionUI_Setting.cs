/*
 * Settings panel with one button that toggles the equipment-display option (DispEquip) through a
 * shared two-button dialog. Pressing the button opens the dialog with the current state and
 * switches to DispEquip mode. Update then waits for the dialog to open and for a choice, closes
 * it, stores ON or OFF in OptionSettings and returns to None. IsOpenDlg lets the owner tell that
 * the dialog is active.
 */
using UnityEngine;

public class OptionUI_Setting : MonoBehaviour
{
    enum eSettingMode {
        None,
        DispEquip,
    };

    public GameObject OptionSetting_Prefab;
	
	private eSettingMode m_SettingMode;

    // ui
    private GameObject m_UI = null;
    private Camera GuiCamera = null;

    // API:
    public void Init(Camera in_gui_Camera)
    {
        GuiCamera = in_gui_Camera;
    }

	/////////////////////////
	// ウインドウが開いている時　True
	public bool IsOpenDlg(){
		return m_SettingMode != eSettingMode.None;
	}
	
	/////////////////////////
	// 初期化
	private void Start(){
        m_UI = (GameObject)Instantiate(OptionSetting_Prefab);
        m_UI.transform.parent = gameObject.transform;

        // ボタン
        EasyButton wk_EasyButton = this.gameObject.AddComponent<EasyButton>();
        wk_EasyButton.Init(this.gameObject, GuiCamera);

        GameObject wk_BtnObj00 = wk_EasyButton.GetObject("Btn_00");
        if (null != wk_BtnObj00)
        {
            Tk2dUtil.SetText(wk_BtnObj00, "Text_Btn", AllText.GetString(AllText.OptionSettingDispEquip));
        }

        wk_EasyButton.EntryDelegate("Btn_00", new EasyButton.Callback_Pushed(this.PushDispEquip));

		m_SettingMode = eSettingMode.None;
	}
	
	/////////////////////////
	// 毎フレーム処理
    private void Update()
    {
		switch(m_SettingMode){
	    	case eSettingMode.None: break;
			case eSettingMode.DispEquip: UpdateDispEquip(); break;
		}
    }
	
	//////////////////////////
	// ON/OFF切り替えプッシュ
	private void PushDispEquip(string btn_name){
        // はい(ON)、いいえ（OFF）ボタン
        string[] wk_TextArray = new string[] { "ON", "OFF" };

        string wk_TextMsg = AllText.GetString(AllText.OptionSettingDispEquipMsg);
        if( OptionSettings.IsAvailable(OptionSettings.EItem.DispEquip) ){
            wk_TextMsg += " ON";
        }else{
            wk_TextMsg += " OFF";
        }
        
		WindowManage.SetText_TextBtn(wk_TextMsg, wk_TextArray, GuiCamera, false);
		WindowManage.ReqOpen();
		m_SettingMode = eSettingMode.DispEquip;
	}
	
	//////////////////////////
	// ON/OFF切り替え
	private void UpdateDispEquip(){
		// Returns early each frame until the dialog reports open and gives a button index of 0 or
		// more; a negative index means nothing has been pressed yet.
		if(!WindowManage.CheckOpen()) return;
		
    	int wk_Btn = WindowManage.CheckBtnOn();
		if(wk_Btn < 0) return;
		WindowManage.ReqClose();
		
		// Any index other than 0 is taken as OFF.
		if(wk_Btn == 0){
			OptionSettings.SetAvailable(OptionSettings.EItem.DispEquip, true);
		}else{
			OptionSettings.SetAvailable(OptionSettings.EItem.DispEquip, false);
		}
		
		m_SettingMode = eSettingMode.None;
	}
};
