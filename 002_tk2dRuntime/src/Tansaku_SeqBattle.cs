/*
 * Plays one exploration battle from a precomputed int array, one step per frame from Update.
 * SetStart hands in the data, and the Battle sub-state machine then asks the screen to load the
 * enemy, shows its name and type advantage, and replays each attack record in turn through
 * ExecBattle_AttackPlayer or ExecBattle_AttackEnemy. A player win goes through Result, where a
 * coroutine fades out and opens the result window before End; a player loss goes straight to End
 * with m_Lose set. m_CntFlt is reused as the countdown for several of these phases.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Tansaku_SeqBattle : MonoBehaviour
{
	private TansakuScreenManage m_Screen;
	private TansakuMapManage m_Map;
	private TansakuGui m_Gui;
	private TansakuGui_WinLose m_PrefabWinLose;
	private TansakuGui_WinLose m_WinLose;
	
	private eState m_State = eState.Init;
	private eBattleState m_BattleState;
	private LevelUpInfo m_LevelUpInfo = null;

	private int m_Step = 0;

	private bool m_Critical = false;
	private bool m_Lose = false;
	private bool m_DeadTurn = false;

	private float m_WaitSec = 2.5f;

	private float m_CntFlt = 0f;
	private float m_CntFltStart = 1.0f;

	/// <summary>
	/// Layout: [0] record count, [2] enemy monster id, then from index 3 one record of three ints
	/// per attack: side (0 player, otherwise enemy), damage, and a critical flag when above 0.
	/// Record 0 starts at 3 and record 1 at 6.
	/// </summary>
	private int[] m_BattleData = null;
	private int m_DataStartIdx = 0;
	private int m_ProcessNum = 0;
	private int m_ProcessIdx = 0;
	private int m_AttackStep = 0;

	private int m_EnemyMonsID = -1;

	private eMonsterBaseType m_MonsType;
	private eMonsterBaseType m_EnemyMonsType;

	enum eState
	{
		Init = 0,
		Battle,
		Result,
		End,
	}

	enum eBattleState
	{
		Init = 0,
		InitWait0,
		InitWait1,
		StartWait,
		AttackInit,
		AttackPlayer,
		AttackEnemy,
	}

	enum eAttackSide
	{
		Player = 0,
		Enemy,
	}

	enum eDataArray
	{
		ProcessNum		= 0,
		PlayerWin		= 1,
		MonsterId		= 2,
		ProcessDataStartIdx,	// 3
	}

	enum eProcessType
	{
		AttackSide = 0,
		Damage,
		Critical,
		Num,
	}

	//================================
	// public
	//================================
	public bool Initialize( TansakuScreenManage screen, TansakuMapManage map, TansakuGui gui, TansakuGui_WinLose prefabWinLose, eMonsterBaseType baseType )
	{
		m_Screen = screen;
		m_Map = map;
		m_Gui = gui;
		m_PrefabWinLose = prefabWinLose;
		m_MonsType = baseType;
		return true;
	}

	public bool SetStart( int[] battleData, LevelUpInfo levelUpInfo )
	{
		// A new battle is accepted only while idle or finished, and ExecInit waits until the data
		// is non-null.
		if( m_State != eState.End && m_State != eState.Init ){
			return false;
		}
		if( battleData == null ){
			return false;
		}
		m_BattleData = battleData;
		m_LevelUpInfo = levelUpInfo;
		m_State = eState.Init;
		m_Step = 0;
		return true;
	}

	public bool CheckEnd()
	{
		return m_State == eState.End;
	}

	public bool CheckLose()
	{
		return m_Lose;
	}

	public bool CheckCritical()
	{
		return m_Critical;
	}

	public bool CheckBattleAttackInit()
	{
		if( m_State != eState.Battle ){
			return false;
		}
		// AttackInit lasts until the next Update handles it, so this is true for about one frame
		// before each attack.
		return m_BattleState == eBattleState.AttackInit;
	}

	//================================
	// private
	//================================
	void Update()
	{
		switch( m_State ){
		case eState.Init: {
			ExecInit();
		} break;

		case eState.Battle: {
			ExecBattle();
		} break;
		case eState.Result: {
			ExecResult();
		} break;

		case eState.End: {
			if( m_CntFlt > 0f ){
				m_CntFlt -= Time.deltaTime;
			}
		} break;
		}
	}
	
	void ExecInit()
	{
		if( m_BattleData == null ){
			return;
		}

		m_Critical = false;

		SetState( eState.Battle );
		m_BattleState = eBattleState.Init;
		m_AttackStep = 0;

		m_CntFlt = m_WaitSec;

		m_Step = 0;
	}

	void ExecBattle()
	{
		switch( m_BattleState ){
		case eBattleState.Init: {
			m_EnemyMonsID = m_BattleData[(int)eDataArray.MonsterId];
			if( m_EnemyMonsID < 0 ){
				SetState( eState.End );
			}
			// A refused request leaves the state at Init, so it is retried on the next frame.
			if( !m_Screen.ChangeReq_Battle( m_EnemyMonsID ) ){
				Util.Log( "ChangeReq is failed" );
				Util.Log( m_EnemyMonsID );
				break;
			}
			m_BattleState = eBattleState.InitWait0;
		} break;

		case eBattleState.InitWait0: {
			if( m_Screen.IsEnemyLoadingWait() ){
				break;
			}
			m_Map.SetFadeOut( 0.8f, 0.2f );
			m_ProcessNum = m_BattleData[(int)eDataArray.ProcessNum];
			m_ProcessIdx = 0;
			m_DataStartIdx = (int)eDataArray.ProcessDataStartIdx;
			m_BattleState = eBattleState.InitWait1;
			// Starts the 2.5 second intro countdown used by StartWait.
			m_CntFltStart = 2.5f;
		} break;

		case eBattleState.InitWait1: {
			if( !m_Screen.CheckState_Exec() ){
				break;
			}
			m_EnemyMonsType = (eMonsterBaseType)MonsterTbl.Instance.GetData( m_EnemyMonsID ).BaseType;
			TansakuSound.InitializeBattle( m_EnemyMonsType );
			string name = MonsterTbl.Instance.GetMonsterName( m_EnemyMonsID, -1, -1 );
			m_Gui.SetEnemyName( name );
			m_BattleState = eBattleState.StartWait;
		} break;

		case eBattleState.StartWait: {
			m_CntFltStart -= Time.deltaTime;
			// Continues when the countdown runs out, or on a tap once at least 1 second has passed
			// (2.5 counted down to below 1.5).
			if( m_CntFltStart < 0f || (m_CntFltStart < 1.5f && GameInput.GetMouseButtonUp(0,GameInput.Layer.GAME)) ){
				m_Gui.ClearEnemyName();

				int dispAdvType = TansakuUtil.CalcAdvantage( m_MonsType, m_EnemyMonsType );
				// The sign of CalcAdvantage picks the banner; zero shows none.
				if( dispAdvType > 0 ){
					m_Gui.SetDisp_Advantage( true );
				}
				else if( dispAdvType < 0 ){
					m_Gui.SetDisp_Advantage( false );
				}
				m_BattleState = eBattleState.AttackInit;
			}
		} break;

		case eBattleState.AttackInit: {
			m_AttackStep = 0;
			// Record n's side sits at 3 + n*3; m_ProcessIdx is then advanced, so during the attack
			// it counts the records read so far.
			int processIdx = (int)eDataArray.ProcessDataStartIdx + m_ProcessIdx * (int)eProcessType.Num;
			if( m_BattleData[processIdx] == (int)eAttackSide.Player ){
				m_BattleState = eBattleState.AttackPlayer;
			}
			else {
				m_BattleState = eBattleState.AttackEnemy;
			}
			m_ProcessIdx ++;
		} break;

		case eBattleState.AttackPlayer: {
			bool result = ExecBattle_AttackPlayer();
			if( result ){
				m_BattleState = eBattleState.AttackInit;
			}
		} break;

		case eBattleState.AttackEnemy: {
			bool result = ExecBattle_AttackEnemy();
			if( result ){
				m_BattleState = eBattleState.AttackInit;
			}
		} break;
		}
	}

	bool ExecBattle_AttackPlayer()
	{
		bool ret = false;
		switch( m_AttackStep )
		{
		case 0: {
			m_Gui.SetAppear_BattleBtn();
			m_AttackStep ++;
		} break;
		case 1: {
			if( m_Gui.Check_BattleBtnOn() ){
				m_AttackStep ++;
			}
		} break;
		case 2: {
			// m_DataStartIdx still points at this record; it moves on by 3 only after a turn that
			// is not the last.
			int damage = m_BattleData[m_DataStartIdx+(int)eProcessType.Damage];
			bool isCritical = m_BattleData[m_DataStartIdx+(int)eProcessType.Critical] > 0 ? true : false;

			// The last record is the fatal one: with a count of 2, the second AttackInit leaves
			// m_ProcessIdx at 2, which equals m_ProcessNum.
			m_DeadTurn = (m_ProcessIdx==m_ProcessNum) ? true : false;
			if( isCritical ){
				m_Critical = true;
			}

			// Retried each frame until the screen accepts the action.
			bool setResult = m_Screen.SetBattleAct_PlyrAtck( damage, isCritical, m_DeadTurn );
			if( setResult ){
				m_AttackStep ++;
			}
		} break;
		
		case 3: {
			if( m_DeadTurn ){
				m_AttackStep ++;
				m_CntFlt = 1f;
			}
			else {
				// A tap skips the current screen animation; once the screen is back in wait mode,
				// the next record is started.
				if( GameInput.GetMouseButtonUp(0,GameInput.Layer.GAME) ){
					m_Screen.SetBattleAct_ForceNext();
				}
				if( m_Screen.CheckBattleMode_Wait() ){
					m_DataStartIdx += (int)eProcessType.Num;
					ret = true;
				}
			}
		} break;

		case 4: {
			if( !m_Screen.CheckBattleMode_Dead() ){
				if( GameInput.GetMouseButtonUp(0,GameInput.Layer.GAME) ){
					m_Screen.SetBattleAct_ForceNext();
				}
				break;
			}
			// After the death animation begins, wait 1 second before showing the win banner.
			m_CntFlt -= Time.deltaTime;
			if( m_CntFlt >= 0f ){
				break;
			}
			m_WinLose = Instantiate( m_PrefabWinLose ) as TansakuGui_WinLose;
			if( m_WinLose != null ){
				m_WinLose.Make( TansakuGui_WinLose.eType.Win );
			}
			m_CntFlt = 1f;
			m_AttackStep ++;
		} break;

		case 5: {
			bool goNext = false;
			if( m_WinLose != null && m_WinLose.IsEnd() ){
				goNext = true;
			}

			m_CntFlt -= Time.deltaTime;
			if( m_Screen.CheckEnd_Dead() ){
				goNext = true;
			}
			// The banner ending, the screen's death end or the 1 second timeout each move on to
			// Result.
			if( m_CntFlt <= 0f ){
				goNext = true;
			}

			if( goNext ){
				m_Lose = false;
				SetState( eState.Result );
			}
		} break;
		}
		return ret;
	}

	bool ExecBattle_AttackEnemy()
	{
		bool ret = false;
		switch( m_AttackStep )
		{
		case 0: {
			int damage = m_BattleData[m_DataStartIdx+(int)eProcessType.Damage];
			bool isCritical = m_BattleData[m_DataStartIdx+(int)eProcessType.Critical] > 0 ? true : false;

			m_DeadTurn = (m_ProcessIdx==m_ProcessNum) ? true : false;
			m_CntFlt = m_WaitSec;

			bool setResult = m_Screen.SetBattleAct_EnmyAtck( damage, isCritical, m_DeadTurn );
			if( setResult ){
				m_AttackStep ++;
			}
		} break;

		case 1: {
			// Damage is shown in the GUI only once the screen reaches its damage or death mode.
			if( m_Screen.CheckBattleMode_Damage() || m_Screen.CheckBattleMode_Dead() ){
				int damage = m_BattleData[m_DataStartIdx+(int)eProcessType.Damage];
				m_Gui.SetDamage( damage );
				m_AttackStep ++;
			}
			else {
				if( GameInput.GetMouseButtonUp(0,GameInput.Layer.GAME) ){
					m_Screen.SetBattleAct_ForceNext();
				}
			}
		} break;
		
		case 2: {
			if( m_DeadTurn ){
				m_AttackStep ++;
				m_CntFlt = 1f;
			}
			else {
				if( GameInput.GetMouseButtonUp(0,GameInput.Layer.GAME) ){
					m_Screen.SetBattleAct_ForceNext();
				}
				if( m_Screen.CheckBattleMode_Wait() ){
					m_DataStartIdx += (int)eProcessType.Num;
					ret = true;
				}
				break;
			}
		} break;

		case 3: {
			if( !m_Screen.CheckBattleMode_Dead() ){
				if( GameInput.GetMouseButtonUp(0,GameInput.Layer.GAME) ){
					m_Screen.SetBattleAct_ForceNext();
				}
				break;
			}
			m_CntFlt -= Time.deltaTime;
			if( m_CntFlt >= 0f ){
				break;
			}
			m_WinLose = Instantiate( m_PrefabWinLose ) as TansakuGui_WinLose;
			if( m_WinLose != null ){
				m_WinLose.Make( TansakuGui_WinLose.eType.Lose );
			}
			m_CntFlt = 1f;
			m_AttackStep ++;
		} break;

		case 4: {
			bool goNext = false;
			if( m_WinLose != null && m_WinLose.IsEnd() ){
				goNext = true;
			}

			m_CntFlt -= Time.deltaTime;
			if( m_Screen.CheckEnd_Dead() ){
				goNext = true;
			}
			if( m_CntFlt <= 0f ){
				goNext = true;
			}

			if( goNext ){
				m_Gui.ClearEnemyName();
				Destroy( m_WinLose );
				m_WinLose = null;
				m_Lose = true;
				// A loss skips Result and its coroutine; the caller reads m_Lose through
				// CheckLose.
				SetState( eState.End );
			}
		} break;
		}
		return ret;
	}
	
	void ExecResult()
	{
		// m_Step keeps the coroutine to a single start; ExecInit and SetStart reset it.
		if( m_Step == 0 ){
			m_BattleData = null;
			m_Gui.ClearDisp_Advantage();
			StartCoroutine( UpdateResult() );
			m_Step ++;
		}
	}

	void SetState( eState nextState )
	{
		m_State = nextState;

		// Leaving the battle clears the advantage banner, except when no GUI was given.
		if( m_State == eState.Result || m_State == eState.End ){
			if( m_Gui == null ){
				return;
			}
			m_Gui.ClearDisp_Advantage();
		}
	}

	IEnumerator UpdateResult()
	{
		TansakuSound.FinalizeBattle();

		if( m_Lose ){
			while( !m_Screen.CheckEnd_Dead() ){
				yield return null;
			}
		}
		else {
			// Win path: let the win banner show, fade the screen out, then remove the enemy model.
			yield return new UnityEngine.WaitForSeconds(1.8000001f);
			m_Screen.ChangeReq_FadeOut();
			yield return new UnityEngine.WaitForSeconds(0.4f);
			m_Screen.DeleteEnemyModel();
		}

		bool wait_flag = true;
		if( m_WinLose != null ){
			Destroy( m_WinLose );
			m_WinLose = null;
		}

		if( m_Lose ){
			SetState( eState.End );
		}
		else {
			m_Screen.SetModelDrawFlag( false );
			ResultManage.ReqOpen( m_Gui.GetDispHP(), m_LevelUpInfo, m_Critical );

			// wait_flag forces at least one yield before CheckClose is tested, so the window
			// opened by ReqOpen gets a frame before its close state is read.
			while( wait_flag || !ResultManage.CheckClose() ){
				wait_flag = false;
				yield return null;
			}
			wait_flag = true;

			m_Screen.SetModelDrawFlag( true );
			m_Map.SetFadeIn( 0.2f );
		
			m_Gui.UpdateStatus();
			m_Gui.UpdateGoldTP();

			m_BattleData = null;
			m_LevelUpInfo = null;

			SetState( eState.End );
		}
	}
}
