/*
 * Plays a win or lose banner. Make instantiates the matching prefab under this object and takes
 * its Animation. Update then steps In → InWait → Loop → OutWait → Out: it plays an intro clip and
 * waits for it to end, plays a second clip for 0.5 seconds, then starts the exit clip and waits
 * for it. IsEnd reports the Out state, and destroying this component also destroys the banner.
 */
using UnityEngine;

public class TansakuGui_WinLose : MonoBehaviour
{
	public enum eType
	{
		Win = 0,
		Lose,
	}
	private enum eState
	{
		In = 0,
		InWait,
		Loop,
		OutWait,
		Out,
	}

	/********************************************************/
	// prefabs
	public GameObject Prefab_BattleZakoWin;
	public GameObject Prefab_BattleGameOver;

	private GameObject m_Layout = null;		// 子の呼び出し結果インスタンス
	private Animation m_Anim;

	private eState m_State;
	private eType m_Type;

	private float m_CntFlt;

	/**
	 */
	public bool Make( eType type )
	{
		m_Type = type;
		switch( m_Type )
		{
		case eType.Win:			m_Layout = (GameObject)Instantiate( Prefab_BattleZakoWin );			break;
		case eType.Lose:		m_Layout = (GameObject)Instantiate( Prefab_BattleGameOver );		break;
		}

		// A type with no case leaves m_Layout null, and Make returns false.
		if( m_Layout == null ) return false;
		m_Layout.transform.parent = gameObject.transform;
		m_Anim = m_Layout.GetComponent<Animation>();

		m_State = eState.In;

		return true;
	}
	public bool IsEnd()
	{
		if( m_State == eState.Out	) return true;
		return false;
	}

	//----------------------------------------------------------
	void Awake()
	{
		m_State = eState.In;
	}

	void Update()
	{
		switch( m_State )
		{
		case eState.In:
			SetAnim_In();
			// In lasts a single frame: it only starts the intro clip.
			m_State = eState.InWait;
			break;

		case eState.InWait:
			if( IsAnimEnd() )
			{
				// The hold time is counted from the start of the second clip, not from its end.
				m_CntFlt = 0.5f;
				SetAnim_Loop();
				m_State = eState.Loop;
			}
			break;

		case eState.Loop:
			m_CntFlt  -= Time.deltaTime;
			if( m_CntFlt < 0.0f )
			{
				SetAnim_Out();
				m_State = eState.OutWait;
			}
			break;

		case eState.OutWait:
			if( IsAnimEnd() )
			{
				m_State = eState.Out;
			}
			break;
		}
	}

	void OnDestroy()
	{
		Destroy( m_Layout );
	}

	//----------------------------------------------------------
	void SetAnim_In(){
		if( !m_Anim ) return;
		switch( m_Type ){
		case eType.Win:		m_Anim.Play( "ButtleZakoWin1" );		break;
		case eType.Lose:	m_Anim.Play( "BattleGameOver01" );		break;
		}
	}
	void SetAnim_Loop(){
		if( !m_Anim ) return;
		switch( m_Type ){
		case eType.Win:		m_Anim.Play( "ButtleZakoWin2" );		break;
		case eType.Lose:	m_Anim.Play( "BattleGameOver02" );		break;
		}
	}
	void SetAnim_Out(){
		if( !m_Anim ) return;
		switch( m_Type ){
		// Win starts no exit clip, so OutWait waits only for the clip still playing to stop.
		case eType.Win:		break;
		case eType.Lose:	m_Anim.Play( "BattleGameOver03" );		break;
		}
	}

	// アニメーションを回して、画面から消えるまで回しますのん
	bool IsAnimEnd()
	{
		// With no Animation every wait counts as finished, so the states pass straight through to
		// Out.
		if( !m_Anim ) return true;
		return !m_Anim.isPlaying;
	}
}
