/*
 * Builds a confirmation window under this object from two prefabs and fills in the yell message
 * with the sender's name, a caution line and an OK label. Create also wires the OK button. Update
 * polls that button, and a hit sets isClose and plays the OK sound, leaving removal of the window
 * to whoever reads isClose.
 */
using UnityEngine;

public class TansakuGui_GetYale : MonoBehaviour
{
	//==========================================================================
	// prefabs
	public GameObject WindowCPrefab;
	public GameObject WindowCPlusYell;

	private CommonUIButton m_Button = null;

	private bool m_IsClose;

	public bool isClose { get { return m_IsClose; } }

//==========================================================================
	public void Create( Camera GuiCamera, string SendPlayer )
	{
		GameObject WindowC = (GameObject)Instantiate( WindowCPrefab );
		WindowC.transform.parent = transform;

		GameObject WindowInst = (GameObject)Instantiate( WindowCPlusYell );
		WindowInst.transform.parent = transform;
		// The localized format string is given SendPlayer as its only argument.
		Tk2dUtil.SetText( WindowInst, "Text_01", string.Format( AllText.GetString( AllText.QuestGetYell ), SendPlayer ) );
		Tk2dUtil.SetText( WindowInst, "Text_02", AllText.GetString( AllText.QuestGetYell_Caution ) );
		Tk2dUtil.SetText( WindowInst, "Text_Btn", AllText.GetString( AllText.CommonOK ) );
		
		GameObject btn01 = CommonFunc.SearchChild( WindowInst, "Btn_01" );
		GameObject push01 = CommonFunc.SearchChild( btn01, "Btn_Push" );
		m_Button = new CommonUIButton();
		m_Button.Create( GuiCamera, push01, null, btn01 );
	}

	void Update()
	{
		// Until Create has run there is no button, so Update does nothing.
		if( m_Button == null ) return;

		if( m_Button.HitCheck() )
		{
			// isClose is only ever set to true in this class and stays true on later frames.
			m_IsClose = true;
			GameGlobalObj.PlayCommonSE( eCommonSE.MainOK );
		}
		
		m_Button.Exec( Time.deltaTime );
	}
}
