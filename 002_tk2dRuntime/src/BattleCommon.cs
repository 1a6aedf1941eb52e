// ----------------------------------------
// 戦闘シーンで使用する共通処理+データ
// ----------------------------------------

using UnityEngine;

//------------------------------------------------------------------------
//! 戦闘で共通で使用する処理、データがここに入る
//------------------------------------------------------------------------
public class BattleCommon  
{
	//--------------------------------------------------------------------------------
	// singleton パターン
	private static BattleCommon m_Instance = null;
	/// <summary>
	/// Created lazily on first access; Exit clears it, so the next access builds a fresh object
	/// with every reference and flag back at its default.
	/// </summary>
	public static BattleCommon Instance
	{
		get
		{
			if( m_Instance == null )
			{
				m_Instance = new BattleCommon();
			}
			return m_Instance;
		}
	}

	private BattleCommon() {
	}
	
	//--------------------------------------------------------------------------------
	//! 各歓迎とかを取る
	
	private BattleChara[] m_Fgt;

	/// <summary>
	/// Fighter array; the battle camera treats index 0 as the player and index 1 as the enemy.
	/// </summary>
	public void SetFgt( BattleChara[] Fgt ) {
		m_Fgt = Fgt;
	}
	
	public BattleChara GetFgt( int No ) {
		if( null == m_Fgt ) {
			return null;
		}
		// Returns null before SetFgt; after that the index is used directly, so it must lie within
		// the array.
		return m_Fgt[No];
	}

	public BattleChara[] GetFgtArray() {
	    return m_Fgt;
	}

	//--------------------------------------------------------------------------------
	//! ビジュアルエフェクトを取る
	
	private BattleEffectManager m_EffectManager = null;
	public void SetBattleEffectManager(BattleEffectManager EffMgr) {
		m_EffectManager = EffMgr;
	}
	public BattleEffectManager GetBattleEffectManage() {
		return m_EffectManager;
	}

	//--------------------------------------------------------------------------------
	// カメラを取る

	// カメラクラス
	private BattleCamera m_BattleCamera;
	public void SetBattleCamera( BattleCamera Cam ) {
		m_BattleCamera = Cam;
	}
	public BattleCamera GetBattleCamera() {
		return m_BattleCamera;
	}

	// Unity  のカメラコンポーネント
	private Camera m_Camera;
	public void SetCamera( Camera Cam ) {
		m_Camera = Cam;
	}
	public Camera GetCamera() {
		return m_Camera;
	}

	private Camera	m_GuiCamera;
	public void SetGuiCamera(Camera Cam) {
		m_GuiCamera = Cam;
	}
	public Camera GetGuiCamera() {
		return m_GuiCamera;
	}
	
	//--------------------------------------------------------------------------------
	//! UIメイン
	// 両陣営がメインのUIを持つ
	
	private BattleUIMain[] m_UIMain;
	
	// UIメインの設定
	public void SetUIMain( BattleUIMain[] UIMain ) 
	{
		// GetUIMain indexes this array by side with no null check, so SetUIMain has to come first.
		m_UIMain = UIMain;
	}
	
	// UIメインを取得
	public BattleUIMain GetUIMain( int Side )
	{
		// 引数の陣営のUIMainを取る
		return m_UIMain[Side];
	}

	//--------------------------------------------------------------------------------
	// カットイン
	private BattleCutIn m_CutIn;
	public void SetCutIn(BattleCutIn CutIn) {
		m_CutIn = CutIn;
	}
	public BattleCutIn GetCutIn() {
		return m_CutIn;
	}

	//--------------------------------------------------------------------------------
	// 味方の攻撃が終わったか
	private bool m_IsEndFriendAttack = false;
	/// <summary>
	/// Plain flag with no logic; it keeps its value until Exit resets the singleton.
	/// </summary>
	public bool isEndFriendAttack {
		set {
			m_IsEndFriendAttack = value;
		}
		get {
			return m_IsEndFriendAttack;
		}
	}
	//--------------------------------------------------------------------------------
	// スキル演出表示
	private BattleSkillNameDisp m_SkillNameDisp = null;

	public BattleSkillNameDisp skillNameDisp {
		set {
			m_SkillNameDisp = value;
		}
		get {
			return m_SkillNameDisp;
		}
	}

	//--------------------------------------------------------------------------------
	// サウンドマネージャ
	private SoundManager m_SoundManager = null;
	public SoundManager soundManager {
		set {
			m_SoundManager = value;
		}
		get {
			return m_SoundManager;
		}
	}
	public void PlaySE( eBattleSE SE ) {
		// Negative sound values and a missing sound manager both make this a no-op; effects go
		// through PlaySE with 0 as its first argument and the enum value as the index.
		if( (int)SE < 0 ) return;
		if( null == m_SoundManager ) return;

		m_SoundManager.PlaySE( 0, (int)SE );
	}
	public void PlayVoice( int MonsterBaseType, ePlayVoiceType Voice ) {
		// Voices use PlaySE with 2 as the first argument and six index slots per base type; a base
		// type of 6 or more is reduced by 6 once, so base 7 with voice value 2 gives index 6 × 1 +
		// 2 = 8.
		if( null == m_SoundManager ) return;

		//---->なんかEVENTとかで取れない時もあるので
		if (MonsterBaseType >= 6) MonsterBaseType -= 6;
		//<----ここまで
		m_SoundManager.PlaySE( 2, ( 6 * MonsterBaseType ) + (int)Voice );
	}
	//--------------------------------------------------------------------------------
	//! シーンを破棄する際には、これを呼ぶ
	public static void Exit()
	{
		// Only drops the reference; the fighters, cameras and managers it held are not touched.
		m_Instance = null;
	}
}
