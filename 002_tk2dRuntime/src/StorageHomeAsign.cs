/*
 * State machine that assigns a monster to the home or removes it from there. ReqStart stores the
 * monster while idle. The None state then sends an unassigned monster to the capacity check and an
 * assigned one straight to removal. Assign and removal each start a coroutine that sends the
 * request, refetches the monster list and then sets m_NetworkDone. After that, the Result state
 * shows a message and waits for OK before End. Callers poll IsEnd and GetResult.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StorageHomeAsign : StateBehaviour
{
	public Camera	GUICamera = null;

	private bool			m_NetworkDone = false;
	private MonsterInfo		m_MonsterInfo = null;
	private MonsterData		m_Data = null;

	//コストとか
	private int			m_Capacity = 0;

	private int			m_Cost = 0;
	private	int					m_HomeInOut = 0;

	public enum Result
	{
		Cancel		= 0,
		Asign		,
		Disasign	,
	};
	/// <summary>
	/// Stays Cancel unless an assign or removal completes.
	/// </summary>
	private	Result				m_Result = Result.Cancel;


	private enum State
	{
		None = 0,
		CheckCapacity,
		Asign,
		Disasign,
		Result,
		End,
	};

	public void ReqStart( MonsterInfo info, MonsterData data )
	{
		// Requests are taken only while in state None (0).
		if ( m_State > 0 )
		{
			return;
		}
		m_MonsterInfo	= info;
		m_Data			= data;
	}
	public bool IsEnd()
	{
		return	( m_State == (int)State.End );
	}

	public	Result	GetResult()
	{
		return m_Result;
	}

	// Use this for initialization
	void Start ()
	{
		SetStateFuncs
		(
			new StateFuncs[]
			{
				new StateFuncs( (int)State.None,			null, new ExecFunc( ExecState_None ), null ),
				new StateFuncs( (int)State.CheckCapacity,	new InitFunc( InitState_CheckCapacity ), new ExecFunc( ExecState_CheckCapacity ), null ),
				new StateFuncs( (int)State.Asign,			new InitFunc( InitState_Asign ), new ExecFunc( ExecState_Asign ), new ExitFunc( ExitState_Asign ) ),
				new StateFuncs( (int)State.Disasign,		new InitFunc( InitState_Disasign ), new ExecFunc( ExecState_Disasign ), new ExitFunc( ExitState_Disasign ) ),
				new StateFuncs( (int)State.Result,		new InitFunc( InitState_Result ), new ExecFunc( ExecState_Result ), new ExitFunc( ExitState_Result ) ),
			},
			(int)State.None
		);
	}

	void Update()
	{
		UpdateState();
	}

	private void ExecState_None()
	{
		if ( null == m_MonsterInfo )
		{
			return;
		}
		//アサインOffのを許可して、Onのを抜く

		if ( 0 == m_MonsterInfo.home_flag )
		{
			ChangeState( (int)State.CheckCapacity );
		}
		else
		{
			ChangeState( (int)State.Disasign );
		}
	}

	private void InitState_CheckCapacity()
	{
		m_Capacity = UserStatus.gameInfo.HomeCapacity;
		m_Cost = CalcCost();

		// The cost counts every assigned monster plus this one: with capacity 10, assigned cost 8
		// and this monster's cost 3, the total of 11 exceeds 10 and the error window opens.
		if ( m_Capacity < m_Cost )
		{
			WindowManage.SetText_OK( AllText.GetString( AllText.StorageErrorCapacity ), GUICamera, false );
			WindowManage.ReqOpen();
		}
	}
	private void ExecState_CheckCapacity()
	{
		if ( m_Capacity < m_Cost )
		{
			//ボタンが押されたら抜く
			int btn_on = WindowManage.CheckBtnOn();
			// Button 0 closes the error window and ends with Cancel.
			if ( btn_on == 0 )
			{
				WindowManage.ReqClose();
				ChangeState( (int)State.End );
				m_Result = Result.Cancel;
			}
		}
		else
		{
			ChangeState( (int)State.Asign );
		}
	}

	private void InitState_Asign()
	{
		StartChangeHomeAsign( m_MonsterInfo.own_id, (int)StorageCategoryWindow.eInOut.In );
	}
	private void ExecState_Asign()
	{
		//ネットワークでサーバに設定して
		//	UserStatus.gameInfo.Capacity とか、コストとかの更新　UpdateMonsterへ
		if ( m_NetworkDone ) 
		{
			m_Result = Result.Asign;
			m_HomeInOut = (int)StorageCategoryWindow.eInOut.In;
			ChangeState( (int)State.Result );
		}
	}
	private void ExitState_Asign()
	{
	}
	private void InitState_Disasign()
	{
		StartChangeHomeAsign( m_MonsterInfo.own_id, (int)StorageCategoryWindow.eInOut.Out );
	}
	private void ExecState_Disasign()
	{
		//ネットワークでサーバに設定して
		//	UserStatus.gameInfo.Capacity とか、コストとかの更新
		if ( m_NetworkDone ) 
		{
			m_HomeInOut = (int)StorageCategoryWindow.eInOut.Out;
			m_Result = Result.Disasign;
			ChangeState( (int)State.Result );
		}
	}
	private void ExitState_Disasign()
	{
	}

	private void InitState_Result()
	{
		string[]	format = {
			AllText.GetString( AllText.StorageMonsterRemove ),
			AllText.GetString( AllText.StorageMonsterAssign ),
			};
		// Index 0 holds the removal text and index 1 the assign text, and m_HomeInOut is the
		// integer value of eInOut.Out or eInOut.In.
		string	str = string.Format( format[ m_HomeInOut ], m_Data.Name );
		WindowManage.SetText_OK( str, GUICamera, false );
		WindowManage.ReqOpen();
	}
	private void ExecState_Result()
	{
		int btn_on = WindowManage.CheckBtnOn();
		if ( btn_on == 0 )
		{
			ChangeState( (int)State.End );
		}
	}
	private void ExitState_Result()
	{
		WindowManage.ReqClose();
	}

	private void StartChangeHomeAsign( int own_id, int in_out )
	{
		// Cleared before the coroutine starts, so the Exec states wait for this request instead of
		// an earlier one.
		m_NetworkDone = false;
		StartCoroutine( ChangeHomeAsign( own_id, in_out ) );
	}
	private IEnumerator ChangeHomeAsign( int own_id, int in_out )
	{
		var own_monster		= this.gameObject.AddComponent< AppWebUserOwnMonster >();
		if ( null == own_monster )
		{
			yield break;
		}

		own_monster.RequestMosterAsignHome( UserStatus.systemInfo.UserID, own_id, in_out );
		while( !own_monster.IsDone() )
		{
			yield return null;
		}

		//モンスターリスト再取得
		own_monster.RequestMonsterList( true );
		// The list refetch is also awaited, so m_NetworkDone is set only after both requests
		// finish.
		while( !own_monster.IsDone() )
		{
			yield return null;
		}

		Destroy( own_monster );
		m_NetworkDone = true;

		yield break;
	}

	private int	CalcCost()
	{
		int num = UserStatus.gameInfo.GetOwnMonsterNum();

		int	cost = 0;
		for ( int i = 0; i < num; ++ i )
		{
			MonsterInfo info = UserStatus.gameInfo.GetOwnMonsterInfo( i );
			if ( null == info )
			{
				continue;
			}

			// Assigned monsters always count; the target monster is also counted while it is still
			// unassigned, and null entries are skipped.
			if ( 0 != info.home_flag )
			{
				cost += info.home_cost;
			}
			else
			if ( info.own_id == m_MonsterInfo.own_id )
			{	//対象のIDが、アサインOnになってない(今から足す)場合も足す
				cost += info.home_cost;
			}
		}
		return cost;
	}
}
