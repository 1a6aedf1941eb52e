/*
 * Wraps the option menu's select UI. The logout flag and camera are set through SetLogoutOnlyFlag
 * and Init right after instantiation, Start then creates the UI with them, and Update converts the
 * UI's button result into this scene's EResult each frame for the option sequence to poll.
 */
using UnityEngine;

public class OptionSequence_Select : MonoBehaviour
{
	public enum EResult
	{
		Continue = 0,		// 継続
		Sound,				// サウンド設定モードに遷移
		Help,				// ヘルプモードに遷移
		FAQs,					// FAQモードに遷移
		Setting,				// 設定モードに遷移
	}

	/*
	 * インスペクタ設定項目.
	 */
	public OptionUI_Select	OptionUI_Select_Prefab;	// オプションシーン共通セレクトUI.
	
	/*
	 * メンバ変数関連
	 */
	private OptionUI_Select	m_UI;						// オプションシーン共通セレクトUI参照ポインタ
	private Camera			GuiCamera;					//共通UIを呼び出す時にカメラのポインタが必要だったので追加
	private EResult			m_Result;
	private bool			m_LogoutOnlyFlag;
	
	public void SetLogoutOnlyFlag( bool flag )
	{
		m_LogoutOnlyFlag = flag;
	}

	public void Init( Camera in_GuiCamera)
	{
		GuiCamera = in_GuiCamera;
	}

	/////////////////////////////////////////////////
	//セレクトシーンの初期化処理.
	public void Start()
	{
		//オプション共通UI生成.
		m_UI = Instantiate(this.OptionUI_Select_Prefab) as OptionUI_Select;
		m_UI.SetLogoutOnlyFlag( m_LogoutOnlyFlag );
		m_UI.Init( GuiCamera );
		m_UI.gameObject.transform.parent = this.gameObject.transform;
	}

	//セレクトシーンの入力判定
	private void Update()
	{
		// Reset every frame, so a result is reported only for the frame in which the UI returns
		// it; any other UI result stays Continue.
		m_Result = EResult.Continue;
		switch( m_UI.GetResult() )
		{
		case OptionUI_Select.EResult.Sound:
			m_Result = EResult.Sound;
			break;
		case OptionUI_Select.EResult.Help:
			m_Result = EResult.Help;
			break;
		case OptionUI_Select.EResult.FAQs:
			m_Result = EResult.FAQs;
			break;
		case OptionUI_Select.EResult.Setting:
			m_Result = EResult.Setting;
			break;
		}
	}
	
	public EResult GetResult()
	{
		return m_Result;
	}
}
