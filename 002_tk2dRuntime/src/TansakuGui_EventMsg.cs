/*
 * Shows an event message panel with a small state machine. The panel stays hidden in Out until
 * SetInReq is called. It then plays "Horu_01" through Move into In, waits about two seconds or for
 * a click, plays "Horu_02", and goes back through Move to Out. Initialize must find the panel and
 * its text mesh and puts the machine in Out, Awake registers the per-state callbacks, and Update
 * runs them each frame. Move serves both transitions and picks its next state from m_PrevState.
 */
using UnityEngine;

public class TansakuGui_EventMsg : StateBehaviour
{
	private enum eState
	{
		Init = 0,
		Out,
		In,
		Move,
	}

//==========================================================================
	private GameObject m_EventMsg = null;
	private Animation m_EventAnim = null;
	private tk2dTextMesh m_TextEventMsg = null;

	/// <summary>
	/// Seconds left before the message leaves on its own; Init_In sets it to 2.0 and Exec_In counts
	/// it down.
	/// </summary>
	private float m_CntFlt;
	// リクエストが送られてきた
	private bool m_InReq = false;

//----------------------------------------------------------------
//									初期化＆セットアップ
//----------------------------------------------------------------
	public bool Initialize( GameObject baseObj )
	{
		m_EventMsg = CommonFunc.SearchChild( baseObj, "HoruMsgObj" );
		if( m_EventMsg == null ) return false;
		m_EventAnim = m_EventMsg.GetComponent<Animation>();
		CommonFunc.SetActive( m_EventMsg, false );

		// メッセージを設定するTextMesh
		m_TextEventMsg = TansakuUtil.SearchChildTextMesh( baseObj, "Text_Horu" );
		if( m_TextEventMsg == null ) return false;

		// Entering Out runs Init_Out, so the panel is hidden and any earlier request is cleared
		// before the first frame.
		ChangeState( (int)eState.Out );

		return true;
	}

	public bool SetText( string text )
	{
		if( m_TextEventMsg == null ) return false;
		TansakuUtil.ChangeTextMeshText( m_TextEventMsg, text );
		return true;
	}


	public void SetInReq() { m_InReq = true; }

	/// <summary>
	/// True in In and in Move, so it also reports true while the message is still animating out.
	/// </summary>
	public bool CheckMsgIn(){ return (m_State == (int)eState.Out) ? false : true; }
//----------------------------------------------------------------
//									ステートコールバック
//----------------------------------------------------------------
	// Use this for initialization
	void Awake()
	{
		SetStateFuncs( new StateFuncs[] {
			new StateFuncs( (int)eState.Out,  Init_Out,   Exec_Out,  null ),
			new StateFuncs( (int)eState.In,   Init_In,    Exec_In,   null ),
			new StateFuncs( (int)eState.Move, null,       Exec_Move, null ),
		}, (int)eState.Init );
		
		m_InReq = false;
	}
	
	// Update is called once per frame
	void Update()
	{
		UpdateState();
	}
	void Init_Out()
	{
		// A SetInReq sent while the message is showing is cleared here once it returns to Out, so
		// it does not show the message a second time.
		m_InReq = false;
		CommonFunc.SetActive( m_EventMsg, false );
	}
	void Exec_Out()
	{
		// まだリクエストが送られてきてない時はリターン
		if( !m_InReq ) return;

		CommonFunc.SetActive( m_EventMsg, true );
		m_EventAnim.Stop();
		m_EventAnim.Play( "Horu_01" );
		ChangeState( (int)eState.Move );
	}
	void Init_In()
	{
		m_CntFlt = 2.0f;
	}
	void Exec_In()
	{
		// The message leaves after the countdown goes below zero or on a left click in the GAME
		// input layer, whichever comes first. At 60 frames per second the 2.0 second countdown
		// lasts about 120 frames.
		if( m_CntFlt < 0.0f || GameInput.GetMouseButtonDown( 0, GameInput.Layer.GAME ) )
		{
			m_EventAnim.Stop();
			m_EventAnim.Play( "Horu_02" );
			ChangeState( (int)eState.Move );
			return;
		}
		m_CntFlt -= Time.deltaTime;
	}

	void Exec_Move()
	{
		if( m_EventAnim.isPlaying ) return;

		// Move is entered either from Out after "Horu_01" or from In after "Horu_02", so the
		// previous state decides whether to hold the message or hide it.
		if( m_PrevState == (int)eState.Out )
		{
			ChangeState( (int)eState.In );
			return;
		}
		else
		{
			ChangeState( (int)eState.Out );
			return;
		}
	}
}
