/*
 * Shows the main quest monster's name, level and max level, and three gauges for EXP, HP and buddy
 * GP, all read from UserStatus.gameInfo. Start builds one ActionPointGage component per gauge from
 * the sprite arrays indexed by eGage. HP holds absolute values with a text readout, while EXP and
 * GP hold a 0–1 fraction with a max of 1. UpdateStatusDisp sets the gauges at once, while
 * UpdateStatus_Anim, UpdateMonsterHPDisp and SetDamage move them toward targets over
 * GAGE_MOVE_SEC. CalcNowMax supplies each gauge's current and max values.
 */
using UnityEngine;

public class TansakuMonsterStatus : MonoBehaviour
{
//==========================================================================
	public const float GAGE_MOVE_SEC = (float)0.4f;

	// player表示用
	public GameObject SpriteName;		// 名前
	public GameObject SpriteLv;			// レベル
	public GameObject SpriteLvMax;		// 限界値LV
	public GameObject SpriteHP;
	/// <summary>
	/// These arrays are indexed by eGage, so each needs at least three entries in Exp, HP, GP
	/// order.
	/// </summary>
	public GameObject[] gageLight;      // 延長線
	public tk2dSprite[] gageBar;
	public tk2dSprite[] gageBarAdd;
	public tk2dSprite[] gageBarSub;
	public tk2dSprite	baddyPowerBase;
	public tk2dTextMesh	baddyPowerEffText;
	public tk2dTextMesh baddyHPText;
	public tk2dSprite	baddyGPMax;
	public int			GP_MAX = 100;

	// 表示。EXP,HP,GP
	ActionPointGage[] m_Gage = new ActionPointGage[(int)eGage.Max];

	/************************************************************/
	public void SetDamage( float damage )
	{
		// Damage is taken from the displayed value, not from party status, and is not clamped
		// here: Val 80 with damage 25 moves the gauge to 55.
		float hp = m_Gage[(int)eGage.HP].Val;
		float tomosuchi = hp - damage;
		m_Gage[(int)eGage.HP].SetTgtVal( tomosuchi, GAGE_MOVE_SEC );
	}
	public int GetDispHP()
	{
		return (int)m_Gage[(int)eGage.HP].Val;
	}
	public int GetDispHPMax()
	{
		return (int)m_Gage[(int)eGage.HP].ValMax;
	}
	
	public void UpdateMonsterHPDisp()
	{
		//現在のモンスターのHP値
		int idx = (int)eGage.HP;
		if( null == m_Gage[idx] ) return;

		// These defaults stay if no monster info is found, so the gauge then aims at 0 of 100.
		float now = 0;
		float max = 100;
		CalcNowMax( ref now, ref max, (int)idx );
		
		m_Gage[idx].ValMax = max;
		m_Gage[idx].SetTgtVal( now, GAGE_MOVE_SEC );
	}

	/************************************************************/
	// ステータスを、一気に更新する
	public void UpdateStatusDisp()
	{
		// LVだけは、変動したときだけ反映する
		UpdateLevel();

		for( int i=0; i<(int)eGage.Max; i++ )
		{
			if( null == m_Gage[i] ) continue;

			float now = 0;
			float max = 100;
			CalcNowMax( ref now, ref max, i );
			
			if( i == (int)eGage.HP ) {
				m_Gage[i].ValMax = max;
				m_Gage[i].Val = now;
			} else {
				// EXP and GP are stored as fractions against ValMax 1; for example 30 of 120 gives
				// 0.25.
				m_Gage[i].Val = (now / max);							// %
			}
		}
		// バディGPのMAXゲージの付け外し
		RefreshGpMax();
	}
	public void UpdateStatus_Anim()
	{
		// LVだけは、変動したときだけ反映する
		UpdateLevel();

		for( int i=0; i<(int)eGage.Max; i++ )
		{
			if( null == m_Gage[i] ) continue;

			float now = 0;
			float max = 100;
			CalcNowMax( ref now, ref max, i );
			
			if( i == (int)eGage.HP ) {
				m_Gage[i].ValMax = max;
				m_Gage[i].SetTgtVal( now, GAGE_MOVE_SEC );
			} else {
				m_Gage[i].SetTgtVal( (now / max), GAGE_MOVE_SEC );	// %
			}
		}
		// バディGPのMAXゲージの付け外し
		RefreshGpMax();
	}

	/************************************************************/
	void Start()
	{
		InitMenu();
	}

	/************************************************************/
	void InitMenu()
	{
		// ステータス初期値
		UpdateName();
		UpdateLevel();
		for( int i=0; i<(int)eGage.Max; i++ )
		{
			// ゲージを設置する
			m_Gage[i] = gameObject.AddComponent<ActionPointGage>();
			if( null == m_Gage[i] ) continue;
			float now = 0;
			float max = 100;
			CalcNowMax( ref now, ref max, i );

			ActionPointGage.eType type = ActionPointGage.eType.Horizontal;
			// The GP gauge fills vertically; EXP and HP fill horizontally.
			if( i == (int)eGage.GP ) type = ActionPointGage.eType.Vertical;			// GPだけ縦がきだわ
			m_Gage[i].SetUp( gageBar[i], gageBarAdd[i], gageBarSub[i], gageLight[i], type );
			if( i == (int)eGage.HP ){
				m_Gage[i].SetUpText( baddyHPText, null );
				m_Gage[i].ValMax = max;
				m_Gage[i].ValMax = max;
				m_Gage[i].Val = now;
			}else{
				m_Gage[i].ValMax = 1.0f;
				m_Gage[i].Val = (now / max);
			}
		}
		// バディGPのMAXゲージの付け外し
		RefreshGpMax();
	}

	/************************************************************/
	/**
	 */
	void UpdateName()
	{
		// モンスターのステータスとってくる
		MonsterInfo mons = UserStatus.gameInfo.GetOwnMonsterInfoByID( QuestMonsterOwnID.Data.Main );
		if( mons == null ) return;
		
		if( null == SpriteName ) return;
		tk2dTextMesh tm = SpriteName.GetComponent<tk2dTextMesh>();
		if( tm ) {
			string text = mons.GetMonsterName();
			TansakuUtil.ChangeTextMeshText( tm, text );
		}
	}
	void UpdateLevel()
	{
		// モンスターのステータスとってくる
		MonsterInfo mons = UserStatus.gameInfo.GetOwnMonsterInfoByID( QuestMonsterOwnID.Data.Main );
		if( mons == null ) return;
		
		if( null == SpriteLv ) return;
		tk2dTextMesh tm = SpriteLv.GetComponent<tk2dTextMesh>();
		if( tm ) {
			string text = "Lv. " + mons.level.ToString();
			TansakuUtil.ChangeTextMeshText( tm, text );
		}

		// MData only decides whether the max-level text is written; none of its fields are read.
		MonsterData MData = MonsterTbl.Instance.GetData( mons.type );

		tm = SpriteLvMax.GetComponent<tk2dTextMesh>();
		if( tm != null && MData != null )
		{
			// The localized max-level label is followed directly by the number, with no separator
			// added here.
			string text = AllText.GetString( AllText.EquipMaxLV ) + mons.MaxLV;
			TansakuUtil.ChangeTextMeshText( tm, text );
		}
	}

	/**
	 */
	void RefreshGpMax()
	{
		if( baddyGPMax == null )		return;

		MonsterInfo mons = UserStatus.gameInfo.GetOwnMonsterInfoByID( QuestMonsterOwnID.Data.Main );
		if( mons == null ) {
			return;
		}

		// Whenever monster info exists the GP max sprite is hidden; nothing here turns it on.
		CommonFunc.SetActive( baddyGPMax.gameObject, false );
	}

	/************************************************************/
	/**
	 */
	void CalcNowMax( ref float now, ref float max, int gage_idx )
	{
		// モンスターのステータスとってくる
		MonsterInfo mons = UserStatus.gameInfo.GetOwnMonsterInfoByID( QuestMonsterOwnID.Data.Main );
		if( mons == null ) return;
		switch( gage_idx )
		{
		case (int)eGage.Exp: {
			int level = mons.level;
			if( level < mons.MaxLV ) {
				// LVMAXじゃ無い場合
				now = mons.exp - TansakuUtil.CalcNextLevelExp( mons.type, level-1 );
				max = TansakuUtil.CalcNextLevelExp( mons.type, level ) - TansakuUtil.CalcNextLevelExp( mons.type, level-1 );
			} else {
				// LVMAXだった場合
				now = max = TansakuUtil.CalcNextLevelExp( mons.type, level ) - TansakuUtil.CalcNextLevelExp( mons.type, level-1 );
			}
		}break;
		case (int)eGage.HP:
			now = UserStatus.gameInfo.PartyStatus.now.HP;
			max = UserStatus.gameInfo.PartyStatus.max.HP;
			break;
		case (int)eGage.GP:
			now = UserStatus.gameInfo.PartyStatus.buddy_exp;
			max = UserStatus.gameInfo.PartyStatus.next_level_exp;
			break;
		}

		// Callers divide by max, so a zero or negative value, such as next_level_exp 0, is
		// replaced with 100.
		if( 0.0f >= max ) {// 割り算対策だよー
			max = 100.0f;
		}
	}

	/************************************************************/
	private enum eGage
	{
		Exp = 0,
		HP,
		GP,
		Max,
	};
}
