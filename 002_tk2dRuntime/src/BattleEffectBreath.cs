/*
 * Runs a breath particle effect for as long as its owner keeps attacking, then reports how it
 * ended through the owner's cond flags. Paralysis, HP at or below zero, or leaving both attack and
 * BulletAtk states gives calcBulletAttack false, while the particles dying out gives true. Either
 * way endBullet is set.
 */
using UnityEngine;

public class BattleEffectBreath : MonoBehaviour {

	// 自分は何か
	private int m_Owner;
	private ParticleSystem m_ParricleSystem;
	
	public void Setting ( int Owner )
	{
		m_Owner = Owner;
	}
	
	// Use this for initialization
	void Start () 
	{
		// Without a ParticleSystem, only the stop conditions can end the effect.
		m_ParricleSystem = GetComponent<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		BattleChara Fgt = BattleCommon.Instance.GetFgt(m_Owner);
		bool end = false;
		// 放射中止判定
		if( Fgt.GetStatus().GetStateTimer(eStateTimerType.Paralysis).IsEnable() ){
			end = true;
		}
		
		// HPが不可の場合
		if( Fgt.GetStatus().HP <= 0 ){
			end = true;
		}
		
		if( !BattleCommon.Instance.GetFgt(m_Owner).GetCond().CondIsAtk() 
		&& BattleCommon.Instance.GetFgt(m_Owner).GetCond().Cond != (int)eBattleCharaCond.BulletAtk ){
			end = true;
		}

		if( end ){
			Fgt.GetCond().calcBulletAttack = false;
			Fgt.GetCond().endBullet = true;
			Destroy( this.gameObject );
		}
		
		if( m_ParricleSystem != null && !m_ParricleSystem.IsAlive() ) {
			Fgt.GetCond().calcBulletAttack = true;
			Fgt.GetCond().endBullet = true;
			Destroy( this.gameObject );
		}
	}
}
