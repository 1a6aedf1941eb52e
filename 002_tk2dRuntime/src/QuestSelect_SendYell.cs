/*
 * Shows a notice window built from two prefabs parented under this object. The sender's name is
 * formatted into a localized message, and the window's button is wrapped in a CommonUIButton.
 * Update sets isClose and plays a sound when that button is hit. Nothing happens until Create has
 * run, and isClose is never cleared here.
 */
using UnityEngine;

public class QuestSelect_SendYell : MonoBehaviour {
	public GameObject WindowAPrefab;
	public GameObject WindowAPlusYell;
	
	private CommonUIButton m_Button;
	
	private bool m_IsClose = false;
	
	public bool isClose { get { return m_IsClose; } }
	
	// Use this for initialization
	public void Create( Camera GuiCamera, string SendPlayer )
	{
		GameObject WindowA = GameObject.Instantiate( WindowAPrefab ) as GameObject;
		WindowA.transform.parent = this.transform;
		
		GameObject WindowAPY = GameObject.Instantiate( WindowAPlusYell ) as GameObject;
		WindowAPY.transform.parent = this.transform;
		
		// SendPlayer is substituted into the localized format string's placeholder.
		Tk2dUtil.SetText( WindowAPY, "Text_01", string.Format(AllText.GetString(AllText.QuestSelectSendYell), SendPlayer ) );
		Tk2dUtil.SetText( WindowAPY, "Text_Btn", AllText.GetString( AllText.CommonOK ) );
		
		GameObject btnObj		= CommonFunc.SearchChild( WindowAPY, "Btn_01" );
		GameObject btnPushObj	= CommonFunc.SearchChild( btnObj, "Btn_Push" );

		m_Button = new CommonUIButton();
		m_Button.Create( GuiCamera, btnPushObj, null, btnObj );
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( m_Button == null ) {
			return;
		}

		//ボタンクリック
		if( m_Button.HitCheck(true) == true ) {
			m_IsClose = true;
			GameGlobalObj.PlayCommonSE( eCommonSE.MainOK );
		}
		// The button is advanced after its hit check on each frame.
		m_Button.Exec( Time.deltaTime );
	}
}
