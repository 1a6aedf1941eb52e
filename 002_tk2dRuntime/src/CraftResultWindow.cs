/*
 * Shows a paged craft result message in a dwarf window and reports when the player has closed it.
 * Create builds the base, a single paging button, the dwarf window and a second group with
 * home-storage and close buttons, then CreatePage fills the current page. Each page sets the
 * single button's label: next page, return home in the second intro, or close. On the last page of
 * a completed craft the single button is swapped for the two-button group. The owner calls
 * InputCheck, then reads isClose and IsButtonDown.
 */
using UnityEngine;

public class CraftResultWindow : MonoBehaviour {

	/// <summary>
	/// Indexes m_Button and m_ButtonDown; Max is their length.
	/// </summary>
	public enum eButton{
		Close = 0,
		Close2,
		HomeStorage,

		Max
	};

	public GameObject		WindowBasePrefab	= null;
	public GameObject		ButtonPrefab		= null;
	public GameObject		ButtonCraftCompletePrefab	= null;

	public GameObject		DwarfPrefab			= null;

	private CommonUIButton[] m_Button		= null;
	/// <summary>
	/// Per-button hit flags written by InputCheck; at most one is set per call.
	/// </summary>
	private bool[]			m_ButtonDown	= null;
	private bool			m_Close			= false;
	private string[]		m_Mes;

	private bool			m_IsComplete	= false;

	private GameObject		m_Base;
	private GameObject		m_ButtonObj			= null;
	private GameObject		m_ButtonCraftComplete	= null;
	private GameObject		m_DwarfWindow		= null;

	/// <summary>
	/// Index into m_Mes of the page shown; advanced by the Close button.
	/// </summary>
	private int				m_Page;



	public bool isClose{
		get { return m_Close; }
	}

	public void Create( string[] Mes, bool IsComplete ){
		m_Close 	= false;
		m_Page		= 0;
		m_Mes		= Mes;
		m_IsComplete = IsComplete;


		// Both arrays must exist before CreatePage, which enables and disables buttons by index.
		m_Button	= new CommonUIButton[ (int)eButton.Max ];
		m_ButtonDown= new bool[ (int)eButton.Max ];
				
		m_Base = Instantiate( WindowBasePrefab ) as GameObject;
		m_Base.transform.parent = transform;
		
		
		//ボタン
		m_ButtonObj = Instantiate( ButtonPrefab ) as GameObject;
		m_ButtonObj.transform.parent = transform;

		//チュートリアル
		if( NewCraftMain.manager.craftType == CraftDataManagerProperties.eCraftType.Intro_1 ){
			TutorialArrow.OldOn( m_ButtonObj, null, 0 );
		}
		
		//ボタン生成
		GameObject btn;
		GameObject btn_push;

		btn = CommonFunc.SearchChildNameStrict( m_ButtonObj, "Btn_04" );
		btn_push = CommonFunc.SearchChild( m_ButtonObj, "Btn_Push" );
		m_Button[ (int)eButton.Close ] = new CommonUIButton();
		m_Button[ (int)eButton.Close ].Create( NewCraftMain.guiCamera, btn_push, null, btn );
		
		
		//ドワーフさん
		m_DwarfWindow = Instantiate( DwarfPrefab ) as GameObject;
		m_DwarfWindow.transform.parent = transform;

		//ボタン2
		m_ButtonCraftComplete = Instantiate( ButtonCraftCompletePrefab ) as GameObject;
		m_ButtonCraftComplete.transform.parent = transform;

		//ボタン生成
		btn = CommonFunc.SearchChildNameStrict( CommonFunc.SearchChild( m_ButtonCraftComplete, "Btn_01" ), "Btn_01" );
		btn_push = CommonFunc.SearchChild( CommonFunc.SearchChild( m_ButtonCraftComplete, "Btn_01" ), "Btn_Push" );
		m_Button[ (int)eButton.HomeStorage ] = new CommonUIButton();
		m_Button[ (int)eButton.HomeStorage ].Create( NewCraftMain.guiCamera, btn_push, null, btn );

		Tk2dUtil.SetText( CommonFunc.SearchChild( m_ButtonCraftComplete, "Btn_01" ), "Text_Btn ", 
			AllText.GetString( AllText.ShopCraftCheckHomeStorage ) );


		//ボタン生成
		btn = CommonFunc.SearchChildNameStrict( CommonFunc.SearchChild( m_ButtonCraftComplete, "Btn_02" ), "Btn_02" );
		btn_push = CommonFunc.SearchChild( CommonFunc.SearchChild( m_ButtonCraftComplete, "Btn_02" ), "Btn_Push" );
		m_Button[ (int)eButton.Close2 ] = new CommonUIButton();
		m_Button[ (int)eButton.Close2 ].Create( NewCraftMain.guiCamera, btn_push, null, btn );

		Tk2dUtil.SetText( CommonFunc.SearchChild( m_ButtonCraftComplete, "Btn_02" ), "Text_Btn ", 
			AllText.GetString( AllText.CommonClose ) );

		CreatePage();
	}
	
	//----------------

	private void CreatePage(){

		bool isComplete = false;

		// m_Page is always a valid index here, since InputCheck closes the window instead of
		// paging past the last message.
		Tk2dUtil.SetText( m_DwarfWindow, "Text_01", m_Mes[ m_Page ] );

		// With three messages, pages 0 and 1 say next page and page 2 gets the last-page label.
		if( ( m_Page + 1 ) < m_Mes.Length ){
			Tk2dUtil.SetText( m_ButtonObj, "Text_Btn ", AllText.GetString( AllText.CommonPageNext ) );
		} else if ( NewCraftMain.manager.craftType == CraftDataManagerProperties.eCraftType.Intro_2 ){
			Tk2dUtil.SetText( m_ButtonObj, "Text_Btn ", AllText.GetString( AllText.ReturnToHome ) );
			TutorialArrow.OldOn( m_ButtonObj, null, 0 );
		} else {
			Tk2dUtil.SetText( m_ButtonObj, "Text_Btn ", AllText.GetString( AllText.CommonClose ) );
			
			//装備画面からの遷移の場合、完成かが表示
			if( m_IsComplete == true ){
				isComplete = true;
			}
		}
		
		// Shows one button set and enables only its buttons, so the hidden set's buttons are
		// disabled.
		if( isComplete == true ){
			CommonFunc.SetActiveRecursively ( m_ButtonObj, false );
			CommonFunc.SetActiveRecursively ( m_ButtonCraftComplete, true );

			m_Button[ (int)eButton.Close ].Disable();
			m_Button[ (int)eButton.HomeStorage ].Enable();
			m_Button[ (int)eButton.Close2 ].Enable();
		} else {
			CommonFunc.SetActiveRecursively ( m_ButtonObj, true );
			CommonFunc.SetActiveRecursively ( m_ButtonCraftComplete, false );
			
			m_Button[ (int)eButton.Close ].Enable();
			m_Button[ (int)eButton.HomeStorage ].Disable();
			m_Button[ (int)eButton.Close2 ].Disable();
		}
	}

	void Update () {
		// Skips null slots, as InputCheck also does.
		for( int i = 0; i < (int)eButton.Max; i++ ){
			if( m_Button[i] == null ){
				continue;
			}	
			m_Button[i].Exec( Time.deltaTime );
		}
	}


	//入力処理

	public void InputCheck(){
		// Checks buttons in enum order and stops at the first hit, so flags after it keep their
		// values from the previous call.
		for( int i = 0; i < (int)eButton.Max; i++ ){
			m_ButtonDown[i] = false;
			
			if( m_Button[i] == null ){
				continue;
			}

			if( m_Button[i].HitCheck( true ) == false ){
				continue;
			}

			switch( i ){
			case (int)eButton.Close:

				// On a middle page Close turns the page; on the last one it closes the window.
				m_Page++;
					
				if( m_Mes.Length <= m_Page ){
					m_Close = true;
				} else {
					CreatePage();
				}				
				break;
			case (int)eButton.Close2:
				m_Close = true;				
				break;
			// Both group buttons close; the caller tells them apart with IsButtonDown.
			case (int)eButton.HomeStorage:
				m_Close = true;				
				break;
			}
				
			m_ButtonDown[i] = true;
			
			break;
		}
	}


	//--------
	public bool IsButtonDown( eButton Type ){
		return m_ButtonDown[ (int)Type ];
	}


}
