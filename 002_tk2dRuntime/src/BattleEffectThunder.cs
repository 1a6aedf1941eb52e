/*
 * Delays a lightning hit. When the wait ends it reports a hit through the owner's calcBulletAttack
 * and endBullet, then stays until ten times the wait has passed before destroying itself.
 * Paralysis, zero HP or taking damage abort it, and report a miss only if the hit was not reported
 * yet.
 */
using UnityEngine;

public class BattleEffectThunder : MonoBehaviour {

	private bool m_Setting;
	
	// 相手
	private int  m_Owner;
	
	// 全体時間
	private float m_StepNowTime;
	
	// 開始までの時間
	private float m_WaitTime;
	
	// ステップ
	private int  m_Step;
	  
	// ダメージ終了
	private bool m_DmgEnd;
	
	public BattleEffectThunder()
	{
		m_Setting = false;
	}
	
	
	public void Setting( float WaitFrame, int Owner )
	{
		m_StepNowTime = 0.0f;
		
		m_WaitTime = WaitFrame*GameDefine.FrameLen;
		
		m_Owner = Owner;
		
		m_Setting = true;
		m_Step = 0;
	}
	
	void OnDestroy()
	{
		
		BattleChara Fgt = BattleCommon.Instance.GetFgt(m_Owner);
		// Destruction before the wait ends still finishes the shot; after an abort, m_DmgEnd keeps
		// calcBulletAttack as Update set it.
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
			if( m_Step == 0 ){
				Fgt.GetCond().calcBulletAttack = false;
				Fgt.GetCond().endBullet = true;
			}
			Destroy( this.gameObject );
			return;
		}
		
		m_StepNowTime += Time.deltaTime;
		
		if( m_Step == 0 && m_WaitTime <= m_StepNowTime ){
			Fgt.GetCond().calcBulletAttack = true;
			Fgt.GetCond().endBullet = true;
			m_Step++;
		}
		
		// Example: a 6-frame wait lasts 60 frame lengths in total, while a zero wait reports and
		// destroys on its first frame.
		if( m_WaitTime*10.0f <= m_StepNowTime ){
			Destroy( this.gameObject );
		}
	}
}
