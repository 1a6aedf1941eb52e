/*
 * Creates the settings UI under this object in Start, using the camera given to Init, and reports
 * through IsOpenDlg whether that UI has a dialog open.
 */
using UnityEngine;

public class OptionSequence_Setting : MonoBehaviour
{

	/*
	 * インスペクタ設定項目.
	 */
	public OptionUI_Setting OptionUI_Setting_Prefab;	// オプションシーン共通セレクトUI.
	
	/*
	 * メンバ変数関連.
	 */
	private OptionUI_Setting m_UI;				// オプションシーン共通セレクトUI参照ポインタ.
	private Camera			GuiCamera;		//共通UIを呼び出す時にカメラのポインタが必要だったので追加.
	
	/*
	 * 初期化.
	 */
	public void Init( Camera gui_camera)
	{
		GuiCamera = gui_camera;
	}

	/*
	 * ダイアログを開いているか.
	 */
	public bool IsOpenDlg()
	{
		// Before Start has created the UI, no dialog counts as open.
		if(m_UI == null)
		{
			return false;
		}
		return m_UI.IsOpenDlg();
	}
	
	/*
	 * 開始.
	 */
	private void Start()
	{
		//オプション共通UI生成.
		m_UI = Instantiate(this.OptionUI_Setting_Prefab) as OptionUI_Setting;
		m_UI.Init( GuiCamera );
		m_UI.gameObject.transform.parent = this.gameObject.transform;
	}
	
	/*
	 * 更新.
	 */
	private void Update()
	{
	}
}
