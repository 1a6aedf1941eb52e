/*
 * Builds a one-button notice over this object, with a base window and an overlay that holds the
 * controls. The overlay's first button becomes the OK button and the other two are hidden; the
 * message and the button label come from AllText. ShowWindow must run before Update or
 * HitCheckBtnOk, because both use the button it creates.
 */
using UnityEngine;

public class CraftInformationWindow : MonoBehaviour {

	public GameObject			WindowPrehab;
	public GameObject			WindowPlusPrehab;

	private GameObject			m_Window;
	private GameObject			m_WindowPlus;
	private CommonUIButton		m_BtnOk;


	//==================================================================
	//
	// 確認ウィンドウ表示
	//
	//==================================================================

	public void ShowWindow(){
			
		//========================================
		//
		// ウィンドウ
		//
		m_Window = Instantiate( WindowPrehab ) as GameObject;
		m_Window.transform.parent = transform;
		// Offset by this object's position after parenting; the overlay below gets the same offset
		// so the two stay aligned.
		m_Window.transform.Translate( transform.position ); 


		//========================================
		//
		// 操作用のやつ
		//
		m_WindowPlus = Instantiate( WindowPlusPrehab ) as GameObject;
		m_WindowPlus.transform.parent = transform;
		m_WindowPlus.transform.Translate( transform.position ); 
								
		//ボタン生成		
		GameObject obj = CommonFunc.SearchChild( m_WindowPlus, "Btn_01 " );
		m_BtnOk = new CommonUIButton();
		m_BtnOk.Create( NewCraftMain.guiCamera, CommonFunc.SearchChild( obj, "Btn_Push" ), null, obj );
				
		//使わないボタンは非表示にする
		CommonFunc.SetActiveRecursively( CommonFunc.SearchChild( m_WindowPlus, "Btn_02 " ), false );
		CommonFunc.SetActiveRecursively( CommonFunc.SearchChild( m_WindowPlus, "Btn_03 " ), false );

				
		//文字
		Tk2dUtil.SetText( m_WindowPlus, "Text_01", AllText.GetString( AllText.CraftMaterialSelectInformation ) );
		Tk2dUtil.SetText( obj, "Text_Btn", AllText.GetString( AllText.CommonOK ) );
	}
	
	
	public bool HitCheckBtnOk(){
		// Reads the OK button created in ShowWindow, which must already have run.
		return m_BtnOk.HitCheck( false );
	}
	
	
	public void Update () {
		m_BtnOk.Exec( Time.deltaTime );
		m_BtnOk.HitCheck( false );
	}

}
