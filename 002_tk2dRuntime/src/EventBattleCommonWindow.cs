/*
 * Shows a one- or two-button confirmation window built from prefabs and records which button was
 * pressed. Create instantiates a base prefab and a window prefab under this object, writes the
 * message and wires either a single Yes button or a Yes/No pair into m_Button. Update advances
 * each existing button every frame. InputCheck polls the buttons and records a press in
 * m_ButtonDown, which IsButtonDown then reads, so callers run Create once and then call InputCheck
 * before IsButtonDown.
 */
using System;
using UnityEngine;

public class EventBattleCommonWindow : MonoBehaviour{
	/// <summary>
	/// Yes and No index both m_Button and m_ButtonDown, and Max is the slot count, so each array
	/// has two entries.
	/// </summary>
	public enum eButton{		// 押されたボタンの判定用
		Yes = 0,
		No,
		Max,
	}
	
	public GameObject WindowBasePrefab;
	public GameObject CommonWindowPrefab;
	public GameObject BigWindowBasePrefab;
	public GameObject BigCommonWindowPrefab;

	private GameObject m_CommonWindow;	// Prefabから生成されたインスタンスを保持

	private CommonUIButton[] m_Button;
	private bool[]	m_ButtonDown;		// 押されたねフラグ（個別に持つ）
	private Camera m_GuiCamera;
	
	public void Create( string Mes, string[] ButtonMes ){
		Create(Mes, ButtonMes, EventBattleMain.guiCamera);
	}
	
	public void Create( string Mes, string[] ButtonMes, Camera GUICamera ){
		Create(Mes, ButtonMes, GUICamera, false);
	}
	
	/// <summary>
	/// Must run before the first Update or InputCheck, because both index the arrays allocated
	/// here. isBig switches the base prefab and the window prefab together.
	/// </summary>
	public void Create( string Mes, string[] ButtonMes, Camera GUICamera, bool isBig ){

		m_GuiCamera = GUICamera;
		
		GameObject Base = null;
		if( isBig ){
			Base = Instantiate(BigWindowBasePrefab) as GameObject;}
		else{
			Base = Instantiate(WindowBasePrefab) as GameObject;}
		Base.transform.parent = transform;
		
		if( isBig ){
			m_CommonWindow = Instantiate(BigCommonWindowPrefab) as GameObject;}
		else{
			m_CommonWindow = Instantiate(CommonWindowPrefab) as GameObject;}
			
		m_CommonWindow.transform.parent = transform;
		
		
		// ボタンの配列を生成
		m_Button = new CommonUIButton[(int)eButton.Max];
		m_ButtonDown = new bool[(int)eButton.Max];
		for( int i = 0; i < m_ButtonDown.Length; i++ ){
			m_ButtonDown[i] = false;
		}
		
		// 初期化用
		Tk2dUtil.SetText(m_CommonWindow, "Text_01 ", Mes );
		
		// With two or more labels, Btn_02 becomes Yes and Btn_03 becomes No, and any label past
		// the second is unused. With one label only Btn_01 is wired, and the No slot stays null,
		// which Update and InputCheck skip.
		if( 1 < ButtonMes.Length ){
			// 二つ返事用
			GameObject Btn01 = CommonFunc.SearchChild(m_CommonWindow, "Btn_01 ");
			CommonFunc.SetActiveRecursively(Btn01, false);
			
			Btn01 = CommonFunc.SearchChild(m_CommonWindow, "Btn_02 ");
			CreateNormalButton(Btn01, (int)eButton.Yes, ButtonMes[0]);
			m_Button[(int)eButton.Yes].PushSE = eCommonSE.YesGoEtc;
			
			Btn01 = CommonFunc.SearchChild(m_CommonWindow, "Btn_03 ");
			CreateNormalButton(Btn01, (int)eButton.No, ButtonMes[1]);
			m_Button[(int)eButton.No].PushSE = eCommonSE.NoBackEtc;
		}
		else{
			// 一択用
			GameObject Btn01 = CommonFunc.SearchChild(m_CommonWindow, "Btn_01 ");
			CreateNormalButton(Btn01, (int)eButton.Yes, ButtonMes[0]);
			
			Btn01 = CommonFunc.SearchChild(m_CommonWindow, "Btn_02 ");
			CommonFunc.SetActiveRecursively(Btn01, false);
			Btn01 = CommonFunc.SearchChild(m_CommonWindow, "Btn_03 ");
			CommonFunc.SetActiveRecursively(Btn01, false);
		}
		
	}
	
	/// <summary>
	/// Stores the new button in m_Button[ButtonNo] before returning, so the caller can set PushSE
	/// on that slot right after the call.
	/// </summary>
	private void CreateNormalButton(GameObject Base, int ButtonNo, string Text){
		
		GameObject Text_Btn01= CommonFunc.SearchChild(Base, "Text_Btn ");
		Tk2dUtil.SetText(Text_Btn01, Text);
		
		// ボタン周りのセットアップ
		GameObject Btn_Push = CommonFunc.SearchChild(Base, "Btn_Push ");
		m_Button[ButtonNo] = new CommonUIButton();
		m_Button[ButtonNo].Create(m_GuiCamera, Btn_Push, null, Base);
	}
	
	
	/// <summary>
	/// ボタンが押されたかどうかを返す
	/// </summary>
	public bool IsButtonDown(eButton Type){
		return m_ButtonDown[(int)Type];
	}
	
	
	
	void Update () {
		
		for (int i = 0; i < (int)eButton.Max; i++) {
			if (m_Button[i] == null) {
				continue;
			}
			m_Button[i].Exec(Time.deltaTime);
		}
	}
	
	/// <summary>
	/// ボタンが押されたかどうかの判定処理
	/// </summary>
	public void InputCheck(){
		// Yes is tested before No, and the loop returns on the first hit, so one call sets at most
		// one flag.
		for( int i = 0; i < (int)eButton.Max; i++ ){
			m_ButtonDown[i] = false;
			if( m_Button[i] == null ){
				continue;
			}
			if( m_Button[i].HitCheck(true) ){
				m_ButtonDown[i] = true;
				return;
			}
		}
	}
}
