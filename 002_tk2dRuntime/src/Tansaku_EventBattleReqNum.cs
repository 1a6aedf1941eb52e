/*
 * Polls a server for the number of event battle requests and hands the result to TansakuGui.
 * Initialize adds an AppWeb and a Tansaku_Timer set to 60 with Check as its callback. SetEnable
 * and SetCheckSec adjust that timer and do nothing before Initialize. Check posts the user id, and
 * Success parses the reply as an integer for SetRequestNum.
 */
using UnityEngine;

public class Tansaku_EventBattleReqNum : MonoBehaviour
{
	AppWeb 			m_AppWeb	= null;
	Tansaku_Timer	m_Timer		= null;
	TansakuGui		m_Gui		= null;

//==========================================================================
	/**
	 */
	public void Initialize( TansakuGui gui )
	{
		if( gui == null ) return;

		m_AppWeb = gameObject.AddComponent<AppWeb>();

		m_Timer = gameObject.AddComponent<Tansaku_Timer>();
		m_Timer.Init( 60, new Tansaku_Timer.Event(Check) );

		m_Gui = gui;
	}

	// タイマー起動フラグ
	public void	SetEnable( bool flag )
	{
		if( m_Timer == null ) return;
		m_Timer.enable = flag;
	}

	// タイマー時間セット
	public void	SetCheckSec( int sec )
	{
		if( m_Timer == null ) return;
		m_Timer.Sec = sec;
	}


//==========================================================================
	private void Check()
	{
		m_AppWeb.CodePath = "Game2/Quest/GetEventBattleReqNum.php";

		WWWForm sendForm = new WWWForm();
		sendForm.AddField( "user_id", UserStatus.systemInfo.UserID );
		m_AppWeb.SetWWWForm( sendForm );

		m_AppWeb.ExecRequest( new AppWebBase.CallbackSuccessBase(Success), new AppWebBase.CallbackErrorBase(Error), true );
	}

	private void Success( string text )
	{
		// int.Parse throws on text that is not a plain integer, and SetRequestNum is then not
		// reached.
		int num = int.Parse( text );

		m_Gui.SetRequestNum( num );
	}

	/// <summary>
	/// Failed requests are ignored, and nothing is passed to the GUI.
	/// </summary>
	private void Error(int err_no)
	{
	}
}
