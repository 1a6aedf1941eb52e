/*
 * Base component for integer-keyed state machines. A subclass registers StateFuncs with
 * SetStateFuncs, calls UpdateState from its own update to run the current state's exec, and
 * requests moves with ChangeState. The move itself happens in LateUpdate, which runs the old
 * state's exit and then the new state's init, so a change takes effect at the end of the frame.
 */
using UnityEngine;
using System.Collections;

public class StateBehaviour : MonoBehaviour {
	protected delegate void InitFunc();
	protected delegate void ExecFunc();
	protected delegate void ExitFunc();
	protected class StateFuncs
	{
		public StateFuncs( int _state_no, InitFunc _init, ExecFunc _exec, ExitFunc _exit = null )
		{
			state_no = _state_no;
			init = _init;
			exec = _exec;
			exit = _exit;
		}
		public int state_no;
		public InitFunc init;
		public ExecFunc exec;
		public ExitFunc exit;
	}
	
	protected void SetStateFuncs( StateFuncs[] d, int def_state )
	{
		SetStateFuncs( d );
		InitStateMachine( def_state );
	}

	protected void SetStateFuncs( params StateFuncs[] d )
	{
		m_Hashtable = new System.Collections.Hashtable();
		
		m_Hashtable.Clear();
		for( int i = 0 ; i < d.Length ; ++i )
		{
			// Hashtable.Add throws if two entries share a state_no.
			m_Hashtable.Add( d[i].state_no, d[i] );
		}
	}

	protected void InitStateMachine( int def_state )
	{
		// A negative or unregistered default leaves the machine at -1 and runs no init.
		if( IsValidStateNo( def_state ) == true )
		{
			m_State = m_ChangeState = def_state;
			StateFuncs funcs = (StateFuncs)m_Hashtable[m_State];
			if( funcs.init != null )
			{
				funcs.init();
			}
		}
		
	}
	
	protected void UpdateState()
	{
		StateFuncs funcs = GetStateFuncs( m_State );
		if( funcs != null && funcs.exec != null )
		{
			funcs.exec();
		}
	}
	
	protected void UpdateChangeState()
	{
		// Only the latest request counts: ChangeState(2) then ChangeState(3) in the same frame
		// moves straight to 3.
		if( m_State == m_ChangeState ) return;
		
		
		m_PrevState = m_State;
		
		StateFuncs funcs = GetStateFuncs( m_State );
		if( funcs != null && funcs.exit != null )
		{
			funcs.exit();
		}
		
		
		// An unregistered target is still stored; only its exec, exit and init calls are skipped.
		m_State = m_ChangeState;
		funcs = GetStateFuncs( m_State );
		if( funcs != null && funcs.init != null )
		{
			funcs.init();
		}
	}
	
	void LateUpdate() {
		UpdateChangeState();
	}
	
	protected void ChangeState( int state )
	{
		// A request for the current state is ignored rather than cancelling an earlier one: in
		// state 1, ChangeState(2) then ChangeState(1) still moves to 2.
		if( state != m_State )
		{
			m_ChangeState = state;
		}
	}
	
	private StateFuncs GetStateFuncs( int state )
	{
		if( IsValidStateNo( state ) == false ) return null;
		
		return (StateFuncs)m_Hashtable[state];
	}
	
	private bool IsValidStateNo( int state )
	{
		if( 0 > state ) return false;
		
		if( m_Hashtable == null ) return false;
		
		return m_Hashtable.ContainsKey( state );
	}
	
	private System.Collections.Hashtable	m_Hashtable		= null;
	protected int							m_State			= -1;
	protected int							m_PrevState		= -1;
	protected int							m_ChangeState	= -1;
}
