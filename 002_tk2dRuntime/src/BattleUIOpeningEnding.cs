/*
 * Plays the pre-battle countdown and the victory banner as chains of one-shot animations on an
 * instantiated prefab. Each component moves to its next step whenever its CommonUIAnim stops
 * playing, and callers poll isEnd to learn when the chain has finished.
 */
using UnityEngine;

public class BattleUIStart : MonoBehaviour {

	public GameObject	BattleStartPrefab;
	private enum eStep {
		Count3,
		Count2,
		Count1,
		Start,
		End,
	}
	private eStep	m_Step;
	private CommonUIAnim	m_Anim;
	private void	Start() {
		// Starts at Count3 and shows its sprite at once; Update takes over when that animation
		// ends.
		m_Step = eStep.Count3;
		GameObject	obj = ( GameObject )Instantiate( BattleStartPrefab );
		obj.transform.parent = transform;
		m_Anim = obj.AddComponent< CommonUIAnim >();
		ChangeSprite();
	}
	//--------------------------------------------------------------
	//! @brief 作成完了チェック
	//--------------------------------------------------------------
	public bool	isEnd {
		get {
			return eStep.End <= m_Step;
		}
	}
	//--------------------------------------------------------------
	//! @brief Update
	//--------------------------------------------------------------
	private void	Update() {
		if( m_Anim.IsAnimPlaying() ) {
			return;
		}
		// After Battle_Start finishes, the step becomes End and no sprite is set. The isEnd check
		// in ChangeSprite keeps the four-entry name table from being read out of range.
		if( m_Step < eStep.End ) {
			m_Step++;
			ChangeSprite();
		}
	}
	//--------------------------------------------------------------
	//! @brief 画像変更
	//--------------------------------------------------------------
	private void	ChangeSprite() {
		if( isEnd ) {
			return;
		}
		// Indexed by the step value, so its order must match eStep.
		string[]	name = new string[] {
			"Battle_3",
			"Battle_2",
			"Battle_1",
			"Battle_Start",
		};
		tk2dSprite	sprite = CommonFunc.SearchChild( m_Anim.gameObject, "321_Start" ).GetComponent< tk2dSprite >();
		sprite.spriteId = CommonFunc.SearchSpriteID( sprite.Collection.spriteDefinitions, name[ ( int )m_Step ] );
		m_Anim.PlayAnim( 0, false );
	}
}

public class BattleUIWin : MonoBehaviour {

	public GameObject	BattleWinPrefab;
	private enum eStep {
		In,
		Loop,
		Out,
		End,
	}
	private eStep	m_Step;
	private CommonUIAnim	m_Anim;
	private void	Start() {
		// Step In plays animation 0. Each later step plays the animation whose index equals the
		// step, so Loop is 1 and Out is 2.
		m_Step = eStep.In;
		BattleCommon.Instance.PlaySE( eBattleSE.WinAnim );
		GameObject	obj = ( GameObject )Instantiate( BattleWinPrefab );
		obj.transform.parent = transform;
		m_Anim = obj.AddComponent< CommonUIAnim >();
		m_Anim.PlayAnim( 0, false );
	}
	//--------------------------------------------------------------
	//! @brief 作成完了チェック
	//--------------------------------------------------------------
	public bool	isEnd {
		get {
			return eStep.End <= m_Step;
		}
	}
	//--------------------------------------------------------------
	//! @brief Update
	//--------------------------------------------------------------
	private void	Update() {
		if( m_Anim.IsAnimPlaying() ) {
			return;
		}
		// Leaving Out reaches End, where nothing more is played.
		if( isEnd == false ) {
			m_Step++;
			if( isEnd == false ) {
				m_Anim.PlayAnim( ( int )m_Step, false );
			}
		}
	}
}
