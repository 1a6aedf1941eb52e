/*
 * Moves a projectile spawned by BattleEffectManager.CreateBallet. Setting fixes the timing and the
 * target. Update waits while the ball stays parented to its spawn point, then detaches it, and
 * Move flies it toward m_Dest. Each ending in Update and Move writes the owner's cond:
 * calcBulletAttack says whether the shot counts as a hit, and endBullet says it is over.
 * Paralysis, zero HP or taking damage abort it as a miss.
 */
using UnityEngine;

public class BattleEffectFireBall : MonoBehaviour {
	// 移動開始、目的地
	private Vector3 m_Start;
	private Vector3 m_Dest;
	
	// 消滅時間
	private float m_MoveDestTime;
	
	// 全体時間
	private float m_StepNowTime;
	
	// 開始までの時間
	private float m_WaitTime;
	
	// 0=親が何時まで子
	// 1= Speedで進む
	private bool m_Setting;
	private int  m_Step;
	
	// 相手
	private int  m_Owner;
	private Vector3 m_Speed;
	
	/// <summary>
	/// Set once CheckRot has moved the target outside the skill's hit arc, and only cleared by
	/// Setting, so a redirected shot that reaches its end time counts as a miss.
	/// </summary>
	private bool m_CheckRotNG;
	private bool m_DmgEnd;
	
	public BattleEffectFireBall()
	{
		m_Setting = false;
	}
	
	/// <summary>
	/// Still finishes the shot when the ball is destroyed during the wait step; after an abort,
	/// m_DmgEnd leaves calcBulletAttack as Update set it.
	/// </summary>
	void OnDestroy()
	{
		
		BattleChara Fgt = BattleCommon.Instance.GetFgt(m_Owner);
		if( m_Step == 0 ){
			if( !m_DmgEnd ){
				Fgt.GetCond().calcBulletAttack = true;
			}
			Fgt.GetCond().endBullet = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if( !m_Setting ){
			return;
		}
		
		BattleChara Fgt = BattleCommon.Instance.GetFgt(m_Owner);
		bool end = false;
		// 放射中止判定
		if( Fgt.GetStatus().GetStateTimer(eStateTimerType.Paralysis).IsEnable() ){
			end = true;
			m_DmgEnd = true;
		}
		
		// HPが不可の場合
		if( Fgt.GetStatus().HP <= 0 ){
			end = true;
			m_DmgEnd = true;
		}
		
		// ダメージくらっり
		if( BattleCommon.Instance.GetFgt(m_Owner).GetCond().CondIsDmg() ){
			end = true;
			m_DmgEnd = true;
		}
		
		if( end ){
			Fgt.GetCond().calcBulletAttack = false;
			Fgt.GetCond().endBullet = true;
			Destroy( this.gameObject );
			return;
		}
		
		m_StepNowTime += Time.deltaTime;
		
		switch(m_Step){
		case 0:
			// Detaching stops the ball following the spawn point, and resetting the timer makes
			// Move measure flight time from this position.
			if( m_WaitTime <= m_StepNowTime ){
				transform.parent = null;
				m_Step++;
				m_StepNowTime = 0.0f;
				m_Start = transform.position;
			}
			break;
		case 1:
			Move();
			break;
		
		}
	}

	void Move()
	{
		CheckRot();
		BattleChara Fgt = BattleCommon.Instance.GetFgt(m_Owner);
		
		// プレイヤー
		if( Fgt.side == 1 ){
			float dist = CommonFunc.GetDist3D( transform.position, Fgt.GetEnemy().GetMonster().GetAgoTransform().position );
			if( dist < 2.0f ){
				Fgt.GetCond().calcBulletAttack = true;
				Fgt.GetCond().endBullet = true;
				Destroy( this.gameObject );
				return;
			}
			
			// 終端 
			if( m_MoveDestTime <= m_StepNowTime ){
				Fgt.GetCond().calcBulletAttack = !m_CheckRotNG;
				Fgt.GetCond().endBullet = true;
				Destroy( this.gameObject );
				return;
			}
			
		}
		// エネミー
		else{
			// 終端 
			if( m_MoveDestTime <= m_StepNowTime ){
				Fgt.GetCond().calcBulletAttack = true;
				Fgt.GetCond().endBullet = true;
				Destroy( this.gameObject );
				
				return;
			}
		}
		// The end-time checks above ensure m_StepNowTime < m_MoveDestTime here, so the ratio lies
		// in [0,1) and the divisor is above zero.
		float now = m_StepNowTime / m_MoveDestTime;
		// Eases in: t 0.5 gives sin(45°)*0.5 ≈ 0.35 and t 1 gives 1, so the ball starts slow and
		// speeds up.
		now = Mathf.Sin(now*90.0f*Mathf.Deg2Rad) * now;
		
		Vector3 d = m_Dest;
		Vector3 res = m_Start * (1.0f - now) + d*now;
		
		transform.position = res;
	}
	
	
	
	
	public void Setting( Transform Dest, float WaitFrame, float MoveFrame, int Owner )
	{
		m_StepNowTime = 0.0f;
		m_MoveDestTime = MoveFrame*GameDefine.FrameLen;
		m_WaitTime = WaitFrame*GameDefine.FrameLen;
		m_Dest = Dest.position;
		
		m_Owner = Owner;
		m_CheckRotNG = false;
		
		BattleChara Fgt = BattleCommon.Instance.GetFgt(m_Owner);
		Vector3 v = new Vector3(0,0,1.0f);
		float Rot = Fgt.charaFrontRot;
		
		m_Speed.x = v.x*Mathf.Cos( Mathf.Deg2Rad*Rot ) - v.z*Mathf.Sin( Mathf.Deg2Rad*Rot );
		m_Speed.z = v.x*Mathf.Sin( Mathf.Deg2Rad*Rot ) + v.z*Mathf.Cos( Mathf.Deg2Rad*Rot );
		
		m_Setting = true;
		m_Step = 0;
		
		// 移動判定
		CheckRot();
	}
	
	/// <summary>
	/// Runs every Move frame, only for side 1 with a RotRange skill. When the GetRotSub angle is
	/// outside the skill's arc, m_Dest moves to one arc edge, chosen by whether that angle is below
	/// 180, on the enemy's move radius at the owner's BaseY. Example: Rot 0, arc 90, angle 200
	/// gives AngleDest -135, so x = Radius*sin(135°) and z = Radius*cos(135°).
	/// </summary>
	public void CheckRot()
	{
		BattleChara Fgt = BattleCommon.Instance.GetFgt(m_Owner);
		float Rot = Fgt.charaFrontRot;
		// プレイヤーならチェック
		
		if( Fgt.side != 1 ){
			return;
		}
		
		SSkillData Skill = Fgt.GetNowAtkData();
		// 当たり判定が角度でないならなにもしない
		if( Skill.EnemyHitCheckType != eHitCheckType.RotRange ){
			return;
		}
		// プレイヤー目線での敵の向き
		float Angle = DmgCalc.GetRotSub();
		// 判定成功
		if( BattleSkillCalc.CheckEnemyHitAngleIn( Angle, Skill.EnemyHitCheckAngleBase, Skill.EnemyHitCheckAngle ) ){
			return;
		}
		
		// 右についているかチェック 
		bool rChk = true;
		if( Angle < 180.0f ){
			rChk = false;
		}
		
		float AngleDest = Rot - 180.0f + Skill.EnemyHitCheckAngle*0.5f;
		if( !rChk ){
			AngleDest = Rot - 180.0f - Skill.EnemyHitCheckAngle*0.5f;
		}
		BattleCharaMove EnemyMove = Fgt.GetEnemy().GetMove();
		m_Dest =  new Vector3( EnemyMove.Radius * Mathf.Sin(Mathf.Deg2Rad*(-AngleDest)), 
					MonsterTbl.Instance.GetBaseData( Fgt.GetMonsterType() ).BaseY,
					 EnemyMove.Radius * Mathf.Cos(Mathf.Deg2Rad*(-AngleDest))
		);
		
		m_CheckRotNG = true;
	}
}
