/*
 * Runs the battle scene as a state machine that the caller advances by calling Exec each frame.
 * BattleInitialize and the SetAct methods only write m_StateReq. Exec applies a pending request by
 * switching state and running State_Init once, which sets up the camera, motions, sounds and
 * damage numbers, then runs the per-frame handler for that state. An attack goes to the attack
 * state, then the other side's damage state, then back to Wait, or to a Dead state when the action
 * was flagged fatal. Initialize must succeed before Exec does anything, and BattleInitialize must
 * run before SetAct is accepted.
 */
using UnityEngine;
using System;

/*
	バトルシーケンス
*/
public class TansakuScreen_SeqBattle {

	// 場の状態
	enum eState{
		Init,
		Start,
		Wait,
		Attack_Plyr,
		Attack_Enmy,
		Damage_Plyr,
		Damage_Enmy,
		Dead_Plyr,
		Dead_Enmy,
	};
	/// <summary>
	/// m_State is applied only at the start of the next Exec call, so a request made inside a
	/// handler takes effect one frame later.
	/// </summary>
	eState m_State = eState.Wait;
	eState m_StateReq = eState.Wait;

	/// <summary>
	/// Seconds: the wait before the attack camera shakes, the time after the shake before the
	/// attack ends, and the longest a damage state lasts.
	/// </summary>
	const float SHAKE_START_SEC = 1f;
	const float MOTION_END_SEC = 0.7f;
	const float DAMAGE_END_SEC = 1.4f;

	DamageDisp Prefab_DamageDisp = null;

	// シーンのモデル
	TansakuScreen_Chara m_Chara = null;			// プレイヤー本体
	TansakuScreen_EnemyChara m_Enmy = null;		// バトル相手のモンスター

	TansakuScreen_Camera m_Camera = null;

	int m_DmgVal = 0;
	/// <summary>
	/// Shared timer: it counts up in Start and counts down in the attack and damage states.
	/// </summary>
	float m_CntFlt = 0f;
	bool m_Initialize = false;
	bool m_BattleInit = false;
	bool m_Critical = false;
	bool m_DeadEnd = false;
	bool m_AttackShake = false;
	bool m_ForceNext = false;

	Vector3 m_BattlePos_Ply = new Vector3(6.7f, 11.5f, -27.4f);

	/// <summary>
	/// Returns false and changes no fields if any argument is null, and Exec stays inert until this
	/// succeeds.
	/// </summary>
	public bool Initialize(TansakuScreen_Chara chara, TansakuScreen_EnemyChara enmy, TansakuScreen_Camera cam, DamageDisp prefabDamageDisp){
		if(chara == null ){return false;}
		if(enmy == null ){return false;}
		if(cam == null ){return false;}
		if(prefabDamageDisp == null ){return false;}

		m_Chara = chara;
		m_Enmy = enmy;
		m_Camera = cam;
		Prefab_DamageDisp = prefabDamageDisp;

		m_Initialize = true;

		return true;
	}

	// 戦闘用初期化
	// playerPos = プレイヤーのバトル位置
	public void BattleInitialize(Vector3 playerPos){
		m_BattlePos_Ply = playerPos;
		m_Chara.SetBattleWait(m_BattlePos_Ply);
		m_Camera.SetBattleMode(m_BattlePos_Ply);

		m_State = eState.Init;
		// Setting the request equal to the state means Exec calls no State_Init for Init;
		// Exec_Init does the setup itself.
		m_StateReq = m_State;
		m_BattleInit = true;
		m_ForceNext = false;
	}
	/// <summary>
	/// Stores damage, critical and dead for the Damage_Enmy state that follows. Sounds play at
	/// request time, not when the state is applied. Returns false before BattleInitialize or after
	/// a fatal round.
	/// </summary>
	public bool SetAct_PlyrAtck(int damage, bool critical, bool dead){
		if(m_BattleInit == false){return false;}
		m_DmgVal = damage;
		m_DeadEnd = dead;
		m_Critical = critical;
		m_StateReq = eState.Attack_Plyr;
		m_ForceNext = false;
		if(m_Critical){
			TansakuSound.PlaySE_Battle(TansakuSound.Battle.Critical);
		}
		TansakuSound.PlayVo_BattlePlayer(TansakuSound.VoMonsBattle.Attack);
		return true;
	}

	public bool SetAct_EnmyAtck(int damage, bool critical, bool dead){
		if(m_BattleInit == false){return false;}
		m_DmgVal = damage;
		m_DeadEnd = dead;
		m_Critical = critical;
		m_StateReq = eState.Attack_Enmy;
		m_ForceNext = false;
		if(m_Critical){
			TansakuSound.PlaySE_Battle(TansakuSound.Battle.Critical);
		}
		TansakuSound.PlayVo_BattleEnemy(TansakuSound.VoMonsBattle.Attack);
		return true;
	}

	// 待機状態か調べる
	public bool CheckState_Wait(){
		// Both must be Wait, so this is false on the frame between a SetAct call and the next
		// Exec.
		if(m_State != eState.Wait){return false;}
		if(m_StateReq != eState.Wait){return false;}
		return true;
	}
	public bool CheckState_Attack(){
		if(m_State == eState.Attack_Plyr){return true;}
		if(m_State == eState.Attack_Enmy){return true;}
		return false;
	}
	public bool CheckState_Damage(){
		if(m_State == eState.Damage_Plyr){return true;}
		if(m_State == eState.Damage_Enmy){return true;}
		return false;
	}
	public bool CheckState_Dead(){
		if(m_State == eState.Dead_Plyr){return true;}
		if(m_State == eState.Dead_Enmy){return true;}
		return false;
	}
	public bool CheckState_End(){
		// True only in a Dead state once the dying side's motion has finished.
		if((m_State == eState.Dead_Plyr) && m_Chara.CheckMtnEnd()){return true;}
		if((m_State == eState.Dead_Enmy) && m_Enmy.CheckMtnEnd()){return true;}
		return false;
	}

	// モーション完了によって処理を進める為のフラグ
	public void SetForceNext(){
		// Ignored in Wait and Dead. Otherwise the flag stays set until an attack or damage handler
		// consumes it, or a SetAct call or BattleInitialize clears it.
		if(m_State != eState.Wait){
			if(m_State != eState.Dead_Plyr){
				if(m_State != eState.Dead_Enmy){
					m_ForceNext = true;
				}
			}
		}
	}

	public void Exec(){
		if(m_Initialize == false){return;}

		// ステートリクエストチェック
		if(m_State != m_StateReq){
			// The switch runs before the handler, so State_Init and the first per-frame call
			// happen in the same Exec.
			m_State = m_StateReq;
			State_Init();
		}

		switch(m_State){
		case eState.Init:			Exec_Init();			break;
		case eState.Start:			Exec_Start();			break;
		case eState.Wait:											break;

		case eState.Attack_Plyr:	Exec_Attack_Plyr();		break;
		case eState.Attack_Enmy:	Exec_Attack_Enmy();		break;

		case eState.Damage_Plyr:	Exec_Damage_Plyr();		break;
		case eState.Damage_Enmy:	Exec_Damage_Enmy();		break;

		default:break;
		}
	}

	void State_Init(){
		switch( m_State ){
		case eState.Init:
			break;
		case eState.Start:
			{
				Transform trans_eneCloseCam = m_Enmy.Trans_CloseCamera;
				Vector3 pos_eneCloseCam = trans_eneCloseCam.position;
		
				Transform trans_plyrCloseCam = m_Chara.Trans_CloseCamera;
				// The camera sits beside the enemy point, 5 along the player's right and 2.5 along
				// its forward, at a fixed height of 12, and looks at the enemy point.
				Vector3 pos_camToCharaPos = pos_eneCloseCam + (trans_plyrCloseCam.right * 5f) + (trans_plyrCloseCam.forward * 2.5f);
				pos_camToCharaPos.y = 12f;

				m_Camera.SetBattleAtkMode(pos_camToCharaPos, pos_eneCloseCam);
				m_CntFlt = 0f;
			}
			break;
		case eState.Wait:
			// カメラ
			m_Camera.SetBattleMode( m_BattlePos_Ply );
		
			// プレイヤーのモーション
			m_Chara.SetBattleWait(m_BattlePos_Ply);
		
			// モンスターのモーション
			m_Enmy.SetBattleWait();
		
			break;
		case eState.Attack_Plyr:
			m_Chara.SetAttack();

			// カメラ.
			{
				Transform trans_plyrCloseCam = m_Chara.Trans_CloseCamera;
				Vector3 pos_eneCloseCam = trans_plyrCloseCam.position;

				Vector3 pos_camToCharaPos = pos_eneCloseCam + (trans_plyrCloseCam.right * -6f) + (trans_plyrCloseCam.forward * 3f);
				pos_camToCharaPos.y = 12f;

				// The first time the timer expires triggers the shake, because m_AttackShake
				// starts false.
				m_CntFlt = SHAKE_START_SEC;
				m_AttackShake = false;
				m_Camera.SetBattleAtkMode(pos_camToCharaPos, pos_eneCloseCam);
			}
			break;

		case eState.Attack_Enmy:
			m_Enmy.SetAttack();

			// カメラ.
			{
				Transform trans_eneCloseCam = m_Enmy.Trans_CloseCamera;
				Vector3 pos_eneCloseCam = trans_eneCloseCam.position;
				
				Transform trans_plyrCloseCam = m_Chara.Trans_CloseCamera;
				Vector3 pos_camToCharaPos = pos_eneCloseCam + (trans_plyrCloseCam.right * 6f) + (trans_plyrCloseCam.forward * 3f);
				pos_camToCharaPos.y = 12f;

				m_CntFlt = SHAKE_START_SEC;
				m_AttackShake = false;
				m_Camera.SetBattleAtkMode(pos_camToCharaPos, pos_eneCloseCam);
			}
			break;

		case eState.Damage_Plyr:
			// プレイヤーのモーション
			if(m_DmgVal > 0){
				m_Chara.SetDamage();
				TansakuSound.PlaySE_Battle(TansakuSound.Battle.Damage);
			}else{
				m_Chara.SetAvoid();
			}

			Create_DamageDisp(m_Chara.gameObject, m_DmgVal, m_Critical);
		
			// カメラ.
			{
				Transform trans_plyrCloseCam = m_Chara.Trans_CloseCamera;
				Vector3 pos_cmctgt = trans_plyrCloseCam.position;
				
				Vector3 pos_camToCharaPos = pos_cmctgt + (trans_plyrCloseCam.right * -8f) + (trans_plyrCloseCam.forward * 3f);
				// Compared with the attack shot, the camera is 8 rather than 6 to the side and
				// higher, at 15.5.
				pos_camToCharaPos.y = 15.5f;
				m_Camera.SetBattleDmgMode(pos_camToCharaPos, pos_cmctgt);

				m_Camera.SetShake();
			}
			break;

		case eState.Damage_Enmy:
			// モンスターのモーション
			if(m_DmgVal > 0){
				m_Enmy.SetDamage();
				TansakuSound.PlaySE_Battle(TansakuSound.Battle.Damage);
			}else{
				m_Enmy.SetAvoid();
			}

			Create_DamageDisp(m_Enmy.gameObject, m_DmgVal, m_Critical);
		
			// カメラ.
			{
				Transform trans_eneCloseCam = m_Enmy.Trans_CloseCamera;
				Vector3 pos_cmctgt = trans_eneCloseCam.position;
				
				Transform trans_plyrCloseCam = m_Chara.Trans_CloseCamera;
				Vector3 pos_camToCharaPos = pos_cmctgt + (trans_plyrCloseCam.right * 8f) + (trans_plyrCloseCam.forward * 3f);

				pos_camToCharaPos.y = 15.5f;
				m_Camera.SetBattleDmgMode(pos_camToCharaPos, pos_cmctgt);

				m_Camera.SetShake();
			}
			break;
		
		case eState.Dead_Plyr:
			// プレイヤーのモーション
			m_Chara.SetDead();
			TansakuSound.PlayVo_BattlePlayer(TansakuSound.VoMonsBattle.Dead);

			// カメラ
			m_Camera.SetBattleMode( m_BattlePos_Ply );

			break;

		case eState.Dead_Enmy:
			// モンスターのモーション
			m_Enmy.SetDead();
			TansakuSound.PlayVo_BattleEnemy(TansakuSound.VoMonsBattle.Dead);

			// カメラ
			m_Camera.SetBattleMode( m_BattlePos_Ply );

			break;
		}
	}



	void Exec_Init(){
		// Waits for the enemy's isCreate, so Init can span several frames before Start.
		if(m_Enmy.isCreate){
			// カメラ
			m_Camera.SetBattleMode( m_BattlePos_Ply );
		
			// プレイヤーのモーション
			m_Chara.SetBattleWait(m_BattlePos_Ply);
		
			// モンスターのモーション
			m_Enmy.SetBattleWait();
		
			// 次のシーケンスへ
			m_StateReq = eState.Start;
		}
	}

	void Exec_Start(){
		// Start lasts 1.5 s, counted from the 0 set in State_Init.
		float time = 1.5f;
		m_CntFlt += Time.deltaTime;
		if(time <= m_CntFlt){
			m_StateReq = eState.Wait;
		}
	}

	void Exec_Attack_Plyr(){
		bool next = false;
		if(m_Chara.CheckMtnEnd()){next = true;}
		if(m_ForceNext){next = true;}

		// Example timeline: the timer starts at 1.0, and the first check at or below 0 shakes the
		// camera and sets 0.7. The next expiry ends the attack, about 1.7 s in, unless the motion
		// ends or a forced advance comes first.
		if(m_CntFlt <= 0f){
			// 1秒経過時.
			if(m_AttackShake == false){
				m_CntFlt = MOTION_END_SEC;
				m_Camera.SetShake();
				m_AttackShake = true;
			}else{
				next = true;
			}
		}
		m_CntFlt -= Time.deltaTime;

		if(next){
			m_ForceNext = false;
			// The following damage state gets a 1.4 s timeout.
			m_CntFlt = DAMAGE_END_SEC;

			// プレイヤーを待機状態に戻す
			m_Chara.SetBattleWait(m_BattlePos_Ply);
			m_StateReq = eState.Damage_Enmy;
		}
	}

	void Exec_Attack_Enmy(){
		bool next = false;
		if(m_Enmy.CheckMtnEnd()){next = true;}
		if(m_ForceNext){next = true;}

		if(m_CntFlt <= 0f){
			// 1秒経過時.
			if(m_AttackShake == false){
				m_CntFlt = MOTION_END_SEC;
				m_Camera.SetShake();
				m_AttackShake = true;
			}else{
				next = true;
			}
		}
		m_CntFlt -= Time.deltaTime;

		if(next){
			m_ForceNext = false;
			m_CntFlt = DAMAGE_END_SEC;

			// モンスターを待機状態に戻す
			m_Enmy.SetBattleWait();
			m_StateReq = eState.Damage_Plyr;
		}
	}
	void Exec_Damage_Plyr(){
		bool next = false;
		// Leaves on the timeout, on the end of the motion, or on a forced advance. The timer is
		// decremented after the check.
		if(m_CntFlt <= 0f){next = true;}
		if(m_Chara.CheckMtnEnd()){next = true;}
		if(m_ForceNext){next = true;}

		if(next){
			m_ForceNext = false;

			// プレイヤーを待機状態に戻す
			m_Chara.SetBattleWait(m_BattlePos_Ply);
			m_StateReq = eState.Wait;
			// A fatal round clears m_BattleInit, so SetAct calls return false until
			// BattleInitialize runs again.
			if(m_DeadEnd){
				m_BattleInit = false;
				m_StateReq = eState.Dead_Plyr;
			}
		}
		m_CntFlt -= Time.deltaTime;
	}

	void Exec_Damage_Enmy(){
		bool next = false;
		if(m_CntFlt <= 0f){next = true;}
		if(m_Enmy.CheckMtnEnd()){next = true;}
		if(m_ForceNext){next = true;}

		if(next){
			m_ForceNext = false;

			// モンスターを待機状態に戻す
			m_Enmy.SetBattleWait();
			m_StateReq = eState.Wait;
			if(m_DeadEnd){
				m_BattleInit = false;
				m_StateReq = eState.Dead_Enmy;
			}
		}
		m_CntFlt -= Time.deltaTime;
	}

	void Create_DamageDisp(GameObject tgtObject, int damage, bool critical) {
		if (Prefab_DamageDisp == null || tgtObject == null) return;

		// dispStyle is 0, becomes 1 when critical, and becomes 2 for damage of exactly 0 even when
		// critical. Negative damage keeps 0 or 1.
		int dispStyle = 0;
		if (critical) dispStyle = 1;

		//ダメージ表示.
		DamageDisp disp = UnityEngine.Object.Instantiate(Prefab_DamageDisp) as DamageDisp;
		// A failed cast from the instantiated object skips the display silently.
		if (disp == null) return;


		if (damage == 0) {
			dispStyle = 2;
			damage = 0;

			// Uses the Camera component on the battle camera's GameObject.
			disp.Create(m_Camera.gameObject.GetComponent<Camera>(), tgtObject, 9, damage,
				dispStyle, -1, false, eNumDispPos.Center, -1, false);
		}else{
			disp.Create(m_Camera.gameObject.GetComponent<Camera>(), tgtObject, 9, damage,
				dispStyle, -1, false, eNumDispPos.Center, -1, false);
		}
	}
}



/// <summary>
/// Plain data holder with no behaviour here; both flags start false and the counts start at 0.
/// </summary>
public class DigDispInfo{
	public bool Enable = false;
	public bool DigRecvDone = false;

	public int DigCountRest;	// 残り掘れる回数
	public int DigCountMax;		// 1日に最大で掘れる回数
	public int DigRecvCount;		// 回復できるデジ回数
}
