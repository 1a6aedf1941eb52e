/*
 * Runs one exploration event card: SetStart records the event, Init shows an item or trap card
 * through the GUI, Exec waits for its animation and a tap, and End waits for the card to leave.
 * CheckEnd reports completion once the state is End and m_CntFlt has been zeroed.
 */
using UnityEngine;

public class Tansaku_SeqEvent : MonoBehaviour
{
	public enum eType
	{
		ItemGet = 0,
		Trap,
		Spring,
	}

	private TansakuGui m_Gui;

	private eState m_State = eState.Init;
	private eType m_EventType;

	private bool m_Start;

	private bool m_NetworkProcess	= false;

	private int[] m_EventOpt;
	private int[] m_EventOpt_Dig;

	private float m_CntFlt;

	//================================
	// public
	//================================
	public bool Initialize( TansakuGui gui )
	{
		if( gui == null ){
			return false;
		}
		m_Gui = gui;
		return true;
	}

	public bool SetStart( eType eventType, int[] opt )
	{
		if( m_Gui == null ){
			return false;
		}
		// A new event is accepted only before any event has run or after the previous one has
		// ended.
		if( m_State != eState.End && m_State != eState.Init ){
			return false;
		}
		m_State = eState.Init;
		m_Start = true;

		m_EventType = eventType;
		m_EventOpt = opt;
		m_EventOpt_Dig = null;

		return true;
	}

	public bool CheckEnd()
	{
		return ( m_State == eState.End && m_CntFlt <= 0f );
	}

	//================================
	// private
	//================================
	void Awake()
	{
	}

	void Update()
	{
		if( m_NetworkProcess ){
			return;
		}
		switch( m_State ){
		case eState.Init: {
			ExecInit();
		} break;

		case eState.Exec: {
			ExecExec();
		} break;

		case eState.End: {
			ExecEnd();
		} break;
		}
	}
	
	void ExecInit()
	{
		if( !m_Start ){
			return;
		}

		switch( m_EventType ){
		case eType.ItemGet: {
			m_Gui.SetActiveCard_Item( m_EventOpt, m_EventOpt_Dig );
		} break;

		case eType.Trap:
		// Trap and Spring share the trap card.
		case eType.Spring: {
			m_Gui.SetActiveCard_Trap( m_EventOpt, m_EventOpt_Dig );
		} break;
		}

		m_State = eState.Exec;
	}
	
	void ExecExec()
	{
		if( !m_Gui.IsEventAnimEnd() ){
			return;
		}
		if( GameInput.GetMouseButtonDown(0,GameInput.Layer.GAME) ){
			// Clearing m_Start stops a later Init from showing the card again without a new
			// SetStart.
			m_Start = false;
			m_Gui.SetCardDisappear();

			switch( m_EventType ){
			case eType.Trap:
			case eType.Spring: {
				m_Gui.UpdateMonsterHP();
			} break;
			}

			// 0.15 is not counted down; it only keeps CheckEnd false until ExecEnd sees the
			// disappear animation end and zeroes it.
			m_CntFlt = 0.15f;
			m_State = eState.End;
		}
	}
	void ExecEnd()
	{
		if( !m_Gui.IsEventAnimEnd() ){
			return;
		}
		m_CntFlt = 0f;
	}

	enum eState
	{
		Init = 0,
		Exec,
		End,
	}
}
