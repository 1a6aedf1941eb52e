/*
 * Keeps a shield effect placed between its owner and the GetAgoTransform point on every frame. It
 * ends on the same conditions as the breath: paralysis, zero HP or leaving the attack states
 * report a miss, and the particles dying out report a hit. After 10 seconds of accumulated time it
 * is destroyed without touching the owner's flags.
 */
using UnityEngine;

public class BattleEffectShield : MonoBehaviour {

	private int				m_Owner;
	private float			m_StepNowTime;
	
	private ParticleSystem	m_ParticleSystem;
	
	// Use this for initialization
	public void Setting ( int Owner )
	{
		m_Owner = Owner;
		
		SetPos();
	}
	
	void SetPos()
	{
		// 何が出るとか・・座標とか回転とか
		BattleChara Fgt = BattleCommon.Instance.GetFgt(m_Owner);
		Transform st = Fgt.GetMonster().GetAgoTransform();
		
		// 女神と敵の間に
		Vector3 pos = st.position - Fgt.transform.position;
		pos *= 1.5f;
		pos += Fgt.transform.position;
		pos.y = st.position.y;
		
		transform.position = pos;
		
		// Side 1 turns 180 degrees from the owner monster's yaw, and other sides use 180 minus the
		// move angle; pitch is 270 in both cases.
		if( Fgt.side == 1 ){
			transform.rotation = Quaternion.Euler( 270.0f, 180.0f + Fgt.GetMonster().transform.rotation.eulerAngles.y, 0.0f );
		}
		else{
			transform.rotation = Quaternion.Euler( 270.0f, 180.0f - Fgt.GetMove().Move, 0.0f );
		}
		
	}
	
	void Start () 
	{
		m_ParticleSystem = GetComponent<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		SetPos();
		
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
		
		if( 10.0f < m_StepNowTime ){
			Destroy( this.gameObject );
			return;
		}
		
		if( end ){
			Fgt.GetCond().calcBulletAttack = false;
			Fgt.GetCond().endBullet = true;
			Destroy( this.gameObject );
		}
		
		if( m_ParticleSystem != null && !m_ParticleSystem.IsAlive() ) {
			Fgt.GetCond().calcBulletAttack = true;
			Fgt.GetCond().endBullet = true;
			Destroy( this.gameObject );
		}
		// The timer advances after the checks, so the timeout fires on the first frame after the
		// total passes 10.
		m_StepNowTime += Time.deltaTime;
	}
}
