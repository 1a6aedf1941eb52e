/*
 * Builds and refreshes one side's battle HUD: skill buttons with cooldown overlays, movement
 * lamps, life gauge, name and level text, state icons and type-matchup marks. Create must run
 * first. It looks up named child objects under this GameObject, attaches helper components, sets
 * m_Create and then runs Exec once. Each Exec redraws everything from the live fighter that
 * BattleCommon returns for m_Side, so this class keeps only display state, such as the last charge
 * ratio and the last overlay per button. Side 0 also gets the movement lamps, two sub-character
 * buttons and the matchup marks.
 */
using UnityEngine;

public class BattleUIMain : MonoBehaviour {

	//--------------------------------------------------------------
	//! @brief public
	//--------------------------------------------------------------
	public void	Create( int Side ) {
		// If a required button object is not found, Create returns early with m_Create still
		// false, which makes every later Exec do nothing. m_Side is set first because the builders
		// below read it.
		m_Side = Side;
		if( !CreateSkillButton() ) {
			return;
		}
		// Movement lamps are built only for side 0.
		if( Side == 0 ) {
			if( !CreateMoveButton() ) {
				return;
			}
		}
		m_Gauge = new BattleUILifeGauge();
		m_Gauge.Create( gameObject, m_Side );

		SetText();

		// Four state displays are bound to Icon_Status01..04. Index i is also cast to
		// BattleStateDisp.eType, so the array order fixes which status each slot shows.
		m_StateDisp = new BattleStateDisp[ 4 ];
		for( int i = 0; i < 4; ++i ) {
			GameObject	obj = CommonFunc.SearchChild( gameObject, "Icon_Status0" + ( i + 1 ).ToString() );
			m_StateDisp[ i ] = obj.AddComponent< BattleStateDisp >();
			m_StateDisp[ i ].Create( ( BattleStateDisp.eType )i, m_Side );
		}

		CreateIcon();
		CreateCompatibility();

		// The Zenryoku banner is optional. It is shown only when the battle is both full-power and
		// an event battle, and only then does it get the alpha-sync component that ties Base_TextL
		// to Text_0001.
		GameObject	obj_zenryoku = CommonFunc.SearchChild( gameObject, "Zenryoku" );
		if( obj_zenryoku != null ) {
			bool	isVisible = BattleSetting.isFullPowerBattle;
			if( !BattleSetting.isEventBattle ) {
				isVisible = false;
			}
			CommonFunc.SetActiveRecursively( obj_zenryoku, isVisible );
			if( isVisible ) {
				Tk2dSpriteSyncAlpha_Text	ctrl = obj_zenryoku.AddComponent< Tk2dSpriteSyncAlpha_Text >();
				GameObject	obj_base = CommonFunc.SearchChild( obj_zenryoku, "Base_TextL" );
				GameObject	obj_text = CommonFunc.SearchChild( obj_zenryoku, "Text_0001" );
				if( ctrl != null ) {
					ctrl.SetUp( obj_base, obj_text );
				}
			}
		}

		m_Create = true;

		// Runs one refresh at once so the HUD is correct before any outside Exec call.
		Exec();
	}
	private void	CreateCompatibility() {
		// The three matchup marks exist only on side 0.
		if( m_Side != 0 ) {
			return;
		}
		// Multipliers indexed as [attacker type group][defender type group]. A value above 1.0
		// shows Aisyou_Good, below 1.0 shows Aisyou_Bad, and exactly 1.0 hides the mark. Each row
		// is a cyclic shift, so each group beats one group and loses to another.
		float[][]	aisyou = new float[][] {
			new float[] { 1.0f, 1.50f, 0.75f },
			new float[] { 0.75f, 1.0f, 1.50f },
			new float[] { 1.50f, 0.75f, 1.0f },
		};

		string[]	name = new string[] { "Aisyou1", "Aisyou2", "Aisyou3" };

		// The defender is always battle data slot 1. Its BaseTypeGroup is used directly as a
		// column index, so it must be 0..2.
		int	type = MonsterTbl.Instance.GetData( BattleSetting.GetBattleData( 1 ).m_MonsterID ).BaseTypeGroup;
		for( int i = 0; i < 3; ++i ) {
			tk2dSprite	sprite = CommonFunc.SearchChild( gameObject, name[ i ] ).GetComponent< tk2dSprite >();

			// Maps mark index to battle data slot and skips the defender's slot 1: i=0 gives slot
			// 0, i=1 gives slot 2, i=2 gives slot 3.
			int	slot = i;
			if( i != 0 ) {
				slot++;
			}
			float	aisyou_value = 1.0f;
			BattleCharaData	data = BattleSetting.GetBattleData( slot );
			// Outside debug data, an empty party position (id < 0) hides the mark. Missing data or
			// a negative monster ID keeps 1.0, which also hides it. Example: attacker group 2
			// against defender group 0 reads 1.50, so Aisyou_Good is shown.
			if( !BattleSetting.isDegugData && BattleSetting.GetPlayerChara( i ).id < 0 ) {
				CommonFunc.SetActive( sprite.gameObject, false );
			} else {
				if( data == null ) {
				} else {
					if( data.m_MonsterID >= 0 ) {
						aisyou_value = aisyou[ MonsterTbl.Instance.GetData( data.m_MonsterID ).BaseTypeGroup ][ type ];
					}
				}
				if( 1.0f < aisyou_value ) {
					sprite.spriteId = CommonFunc.SearchSpriteID( sprite.Collection.spriteDefinitions, "Aisyou_Good" );
				} else if( aisyou_value < 1.0f ) {
					sprite.spriteId = CommonFunc.SearchSpriteID( sprite.Collection.spriteDefinitions, "Aisyou_Bad" );
				} else {
					CommonFunc.SetActive( sprite.gameObject, false );
				}
			}
		}
	}
	//--------------------------------------------------------------
	//! @brief public
	//--------------------------------------------------------------
	public void	Exec() {
		// Does nothing until Create has finished successfully.
		if( !m_Create ) {
			return;
		}
		BattleChara	fgt = BattleCommon.Instance.GetFgt( m_Side );
		BattleInput	input = fgt.GetBattleInput();
		// Skill keys are consecutive enum values starting at Skill01, so button i reads the cool
		// time of Skill01 + i.
		for( int i = 0; i < 5; ++i ) {
			float	cool_time = input.GetCoolTime( eBattleInputKey.Skill01 + i );
			SkillButtonExec( i, cool_time );
		}

		if( m_Side == 0 ) {
			MoveButtonExec();
		}

		m_Gauge.Exec();

		for( int i = 0; i < 4; ++i ) {
			m_StateDisp[ i ].Exec();
		}

		DispIcon();
	}
	//--------------------------------------------------------------
	//! @brief private
	//--------------------------------------------------------------
	private bool	m_Create = false;

	private GameObject[]	m_SkillButtonOK;		//スキルボタンのOK
	private GameObject[]	m_SkillButtonNG;		//スキルボタンのNG
	private GameObject[]	m_SkillButtonCharge;	//チャージ部分
	/// <summary>
	/// Takes the place of each button's original charge sprite and draws the cooldown overlay
	/// through SetCharge.
	/// </summary>
	private SkillButtonUI[]	m_SkillButtonUI;
	/// <summary>
	/// The flash is played when a button's remaining charge ratio rises.
	/// </summary>
	private AnimOneShotEnd[]	m_SkillButtonFlash;
	/// <summary>
	/// These colliders are the targets tested by SkillButtonHitCheck.
	/// </summary>
	private BoxCollider[]	m_SkillButtonCollider;
	enum eButtonState {
		OK,
		NG,
		Paralysis,		//麻痺
		Blindness,		//暗闇
		Hold,			//封印
		Unknown,		//不明
	}
	/// <summary>
	/// Holds the last overlay chosen by SkillButtonNGDisp. Comparing against it means the sprite
	/// lookup runs only when the state changes. Buttons 0..2 start at Unknown, so the first call
	/// always sets a sprite.
	/// </summary>
	private eButtonState[]	m_SkillButtonState;
	/// <summary>
	/// The charge ratio from the previous Exec, used to detect a rise.
	/// </summary>
	private float[]			m_OldCharge;
	private GameObject[]	m_MoveButtonON;		//移動ボタン点灯
	private GameObject[]	m_MoveButtonOFF;		//移動ボタン消灯

	private BattleUILifeGauge	m_Gauge;

	/// <summary>
	/// One display per BattleStateDisp.eType, each refreshed by Exec.
	/// </summary>
	private BattleStateDisp[]	m_StateDisp;

	private BattleStateIcon[]	m_Icon;
	//--------------------------------------------------------------
	//! @brief スキルボタン
	//--------------------------------------------------------------
	private int	m_Side;
	/// <summary>
	/// Filled on first use by SkillButtonNGDisp with the Dam01..03 overlays.
	/// </summary>
	private tk2dSprite[]	m_NGDispSprite;
	/// <summary>
	/// Progress of the movement tutorial: 0 before the arrow appears, 1 while it is shown, 2 after
	/// it is removed.
	/// </summary>
	private int	m_TutorialArrowStep;
	private bool	CreateSkillButton() {
		// The arrays hold five buttons on both sides, but entries 3 and 4 are filled only for side
		// 0. On side 1 they stay null, and SkillButtonExec returns early for those buttons.
		m_SkillButtonOK = new GameObject[ 5 ];
		m_SkillButtonNG = new GameObject[ 5 ];
		m_SkillButtonCharge = new GameObject[ 5 ];
		m_SkillButtonUI = new SkillButtonUI[ 5 ];
		m_SkillButtonCollider = new BoxCollider[ 5 ];
		m_SkillButtonFlash = new AnimOneShotEnd[ 5 ];
		m_OldCharge = new float[ 5 ];
		m_SkillButtonState = new eButtonState[ 5 ];

		//スキル
		for( int i = 0; i <= 2; ++i ) {
			m_SkillButtonState[ i ] = eButtonState.Unknown;

			// "D2" pads to two digits, so button 0 looks up btn01, btnng01 and comblack01.
			string	name = "btn" + ( i + 1 ).ToString( "D2" );
			m_SkillButtonOK[ i ] = CommonFunc.SearchChild( gameObject, name );
			name = "btnng" + ( i + 1 ).ToString( "D2" );
			m_SkillButtonNG[ i ] = CommonFunc.SearchChild( gameObject, name );
			name = "comblack" + ( i + 1 ).ToString( "D2" );
			m_SkillButtonCharge[ i ] = CommonFunc.SearchChild( gameObject, name );
			if( m_SkillButtonOK[ i ] == null || m_SkillButtonNG[ i ] == null || m_SkillButtonCharge[ i ] == null ) {
				return false;
			}
			// The charge object's tk2dSprite is swapped for a SkillButtonUI. Its Collection and
			// spriteId are copied over before the original sprite is destroyed.
			m_SkillButtonUI[ i ] = m_SkillButtonCharge[ i ].AddComponent< SkillButtonUI >();
			tk2dSprite	sprite = m_SkillButtonCharge[ i ].GetComponent< tk2dSprite >();
			m_SkillButtonUI[ i ].Collection = sprite.Collection;
			m_SkillButtonUI[ i ].spriteId = sprite.spriteId;
			m_SkillButtonUI[ i ].Build();
			GameObject.Destroy( sprite );

			name = "combase" + ( i+1 ).ToString( "D2" );
			GameObject	all = CommonFunc.SearchChild( gameObject, name );

			GameObject	light = CommonFunc.SearchChild( all, "Light " );
			m_SkillButtonFlash[ i ] = light.AddComponent< AnimOneShotEnd >();

			// Halving the default size, setting z to 0.2 and doubling it again leaves x and y
			// unchanged and gives a depth of 0.4.
			m_SkillButtonCollider[ i ] = all.AddComponent< BoxCollider >();
			Vector3	size = m_SkillButtonCollider[ i ].size;
			size = size / 2.0f;
			size.z = 0.2f;
			m_SkillButtonCollider[ i ].size = size * 2.0f;
		}

		//サブ＆助っ人
		if( m_Side != 0 ) {
			return true;
		}

		// Buttons 3 and 4 come from Btn_Sub01 and Btn_Sub02 and read sub-character data 0 and 1.
		// They get only a charge overlay, flash and collider; their OK and NG entries stay null.
		BattleChara	fgt = BattleCommon.Instance.GetFgt( m_Side );
		for( int i = 3; i <= 4; ++i ) {
			string	name = "Btn_Sub" + ( i - 2 ).ToString( "D2" );
			GameObject	all = CommonFunc.SearchChild( gameObject, name );
			m_SkillButtonCharge[ i ] = CommonFunc.SearchChild( all, "comblack04" );

			BattleSubChara	data = fgt.GetStatus().GetSubCharaData( i - 3 );
			GameObject	mon_bg = CommonFunc.SearchChild( all, "Base_MonsterBG " );
			// An enabled sub-character shows a background chosen by its monster's rarity; a
			// disabled one hides it.
			if( data.isEnable ) {
				int	rare = MonsterTbl.Instance.GetData( data.monsterType ).Rarity;
				tk2dSprite	sprite = mon_bg.GetComponent< tk2dSprite >();
				sprite.spriteId = CommonFunc.SearchSpriteID( sprite.Collection.spriteDefinitions, MonsterPortraitBG.GetSpriteNameRaritySmall( rare ) );
			} else {
				CommonFunc.SetActive( mon_bg, false );
			}

			m_SkillButtonUI[ i ] = m_SkillButtonCharge[ i ].AddComponent< SkillButtonUI >();
			tk2dSprite	sprite_charge = m_SkillButtonCharge[ i ].GetComponent< tk2dSprite >();
			m_SkillButtonUI[ i ].Collection = sprite_charge.Collection;
			m_SkillButtonUI[ i ].spriteId = sprite_charge.spriteId;
			m_SkillButtonUI[ i ].Build();
			GameObject.Destroy( sprite_charge );

			GameObject	all_spl = CommonFunc.SearchChild( all, "Base_Sub4" );

			GameObject	light = CommonFunc.SearchChild( all_spl, "Light " );
			m_SkillButtonFlash[ i ] = light.AddComponent< AnimOneShotEnd >();

			m_SkillButtonCollider[ i ] = all_spl.AddComponent< BoxCollider >();
			Vector3	size = m_SkillButtonCollider[ i ].size;
			size = size / 2.0f;
			size.z = 0.2f;
			m_SkillButtonCollider[ i ].size = size * 2.0f;
		}

		return true;
	}
	//--------------------------------------------------------------
	//! @brief 竜騎ティカ等のデバフ時の表示
	//--------------------------------------------------------------
	private void	SkillButtonNGDisp( int ButtonNo, float CoolTime ) {
		// Chooses the overlay sprite for main buttons 0..2; buttons 3 and 4 have none. Checks run
		// in a fixed priority: paralysis on any button, seal on button 1 or 2, blindness on button
		// 0, and otherwise the ready-but-blocked test.
		BattleChara	fgt = BattleCommon.Instance.GetFgt( m_Side );
		if( 3 <= ButtonNo ) {
			return;
		}

		if( m_NGDispSprite == null ) {
			m_NGDispSprite = new tk2dSprite[ 3 ];
			string[]	name = new string[] { "Dam01", "Dam02", "Dam03" };
			for( int i = 0; i < 3; ++i ) {
				m_NGDispSprite[ i ] = CommonFunc.SearchChild( gameObject, name[ i ] ).GetComponent< tk2dSprite >();
			}
		}
		tk2dSprite	sprite = m_NGDispSprite[ ButtonNo ];
		// A button with no skill assigned hides its overlay and skips the state checks.
		if( fgt.GetStatus().SkillList[ ButtonNo ] < 0 ) {
			if( CommonFunc.IsActive( sprite.gameObject ) ) {
				CommonFunc.SetActive( sprite.gameObject, false );
			}
			return;
		}

		if( fgt.GetStatus().GetStateTimer( eStateTimerType.Paralysis ).IsEnable() ) {
			// The sprite and its visibility change only when the stored state differs, so a
			// lasting status costs no lookup each frame.
			if( m_SkillButtonState[ ButtonNo ] != eButtonState.Paralysis ) {
				m_SkillButtonState[ ButtonNo ] = eButtonState.Paralysis;
				CommonFunc.SetActive( sprite.gameObject, true );
				sprite.spriteId = CommonFunc.SearchSpriteID( sprite.Collection.spriteDefinitions, "D_Mahi" );
			}
		} else if( ButtonNo == 1 && fgt.GetStatus().GetStateTimer( eStateTimerType.HoldSubSkill ).IsEnable() ) {
			if( m_SkillButtonState[ ButtonNo ] != eButtonState.Hold ) {
				m_SkillButtonState[ ButtonNo ] = eButtonState.Hold;
				CommonFunc.SetActive( sprite.gameObject, true );
				sprite.spriteId = CommonFunc.SearchSpriteID( sprite.Collection.spriteDefinitions, "D_Fuin" );
			}
		} else if( ButtonNo == 2 && fgt.GetStatus().GetStateTimer( eStateTimerType.HoldSplSkill ).IsEnable() ) {
			if( m_SkillButtonState[ ButtonNo ] != eButtonState.Hold ) {
				m_SkillButtonState[ ButtonNo ] = eButtonState.Hold;
				CommonFunc.SetActive( sprite.gameObject, true );
				sprite.spriteId = CommonFunc.SearchSpriteID( sprite.Collection.spriteDefinitions, "D_Fuin" );
			}
		} else if( ButtonNo == 0 && fgt.GetStatus().GetStateTimer( eStateTimerType.Blindness ).IsEnable() ) {
			if( m_SkillButtonState[ ButtonNo ] != eButtonState.Blindness ) {
				m_SkillButtonState[ ButtonNo ] = eButtonState.Blindness;
				CommonFunc.SetActive( sprite.gameObject, true );
				sprite.spriteId = CommonFunc.SearchSpriteID( sprite.Collection.spriteDefinitions, "D_Kurayami" );
			}
		} else {
			//封印・暗闇・麻痺以外の場合はスキルチャージ、グローバルチャージを考えた処理を行う
			if( fgt.GetCond().Cond != 0 && fgt.side == 0 ) {
				if( CoolTime <= 0.0f && fgt.GetBattleInput().globalCoolTime <= 0.0f ) {
					if( m_SkillButtonState[ ButtonNo ] != eButtonState.NG ) {
						m_SkillButtonState[ ButtonNo ] = eButtonState.NG;
						CommonFunc.SetActive( sprite.gameObject, true );
						sprite.spriteId = CommonFunc.SearchSpriteID( sprite.Collection.spriteDefinitions, "D_DoNotPush" );
					}
				} else {
					m_SkillButtonState[ ButtonNo ] = eButtonState.OK;
				}
			} else {
				m_SkillButtonState[ ButtonNo ] = eButtonState.OK;
			}
			// OK always hides the overlay, which also covers the change back from an earlier
			// status.
			if( m_SkillButtonState[ ButtonNo ] == eButtonState.OK ) {
				if( CommonFunc.IsActive( sprite.gameObject ) ) {
					CommonFunc.SetActive( sprite.gameObject, false );
				}
			}
		}
	}
	private void	SkillButtonExec( int ButtonNo, float CoolTime ) {
		// Redraws one button from its cool time. It first assumes the blocked look (OK hidden, NG
		// and charge shown) and then narrows it down. The value passed to SetCharge is the
		// remaining fraction, so 1.0 covers the whole button.
		BattleChara	fgt = BattleCommon.Instance.GetFgt( m_Side );
		float	charge = 0.0f;

		if( m_SkillButtonOK[ ButtonNo ] != null ) {
			CommonFunc.SetActive( m_SkillButtonOK[ ButtonNo ], false );
		}
		if( m_SkillButtonNG[ ButtonNo ] != null ) {
			CommonFunc.SetActive( m_SkillButtonNG[ ButtonNo ], true );
		}
		if( m_SkillButtonCharge[ ButtonNo ] != null ) {
			CommonFunc.SetActive( m_SkillButtonCharge[ ButtonNo ], true );
		}

		// Side 1 has no objects for buttons 3 and 4, so it must stop here. A disabled
		// sub-character shows a full overlay.
		if( 3 <= ButtonNo ) {
			if( m_Side == 1 ) {
				return;
			}
			if( fgt.GetStatus().GetSubCharaData( ButtonNo - 3 ).isEnable == false ) {
				charge = 1.0f;
				m_OldCharge[ ButtonNo ] = charge;
				m_SkillButtonUI[ ButtonNo ].SetCharge( charge );
				return;
			}
		}

		SkillButtonNGDisp( ButtonNo, CoolTime );

		// Repeats the blocking rules of SkillButtonNGDisp. A blocked button keeps NG visible with
		// a full overlay, whatever its cool time.
		bool	isNG = false;
		if( ButtonNo == 1 && fgt.GetStatus().GetStateTimer( eStateTimerType.HoldSubSkill ).IsEnable() ) {
			isNG = true;
		}
		if( ButtonNo == 2 && fgt.GetStatus().GetStateTimer( eStateTimerType.HoldSplSkill ).IsEnable() ) {
			isNG = true;
		}
		if( fgt.GetStatus().GetStateTimer( eStateTimerType.Paralysis ).IsEnable() ) {
			isNG = true;
		}
		if( fgt.GetStatus().GetStateTimer( eStateTimerType.Blindness ).IsEnable() ) {
			switch( ButtonNo ) {
			case 0:	isNG = true;	break;
			}
		}
		if( 0 <= ButtonNo && ButtonNo <= 2 ) {
			if( fgt.GetStatus().SkillList[ ButtonNo ] < 0 ) {
				isNG = true;
			}
		}
		if( isNG ) {
			if( m_SkillButtonOK[ ButtonNo ] != null ) {
				CommonFunc.SetActive( m_SkillButtonOK[ ButtonNo ], !isNG );
			}
			if( m_SkillButtonNG[ ButtonNo ] != null ) {
				CommonFunc.SetActive( m_SkillButtonNG[ ButtonNo ], isNG );
			}
			if( m_SkillButtonCharge[ ButtonNo ] != null ) {
				CommonFunc.SetActive( m_SkillButtonCharge[ ButtonNo ], true );
			}
			m_SkillButtonUI[ ButtonNo ].SetCharge( 1.0f );
			return;
		}

		//グローバルゲージのせいでチャージタイムが戻された場合
		bool	isGlobalCoolTimeBack = false;
		if( 0.0f < fgt.GetBattleInput().globalCoolTime ) {
			if( CoolTime < fgt.GetBattleInput().globalCoolTime ) {
				isGlobalCoolTimeBack = true;
			}
		}
		// Example: a cool time of 3 with a maximum of 10 gives 0.3, so 30 percent of the overlay
		// remains.
		charge = CoolTime / fgt.GetBattleInput().GetCoolTimeMax( eBattleInputKey.Skill01 + ButtonNo );
		// A cool time of exactly 0 means ready: OK is shown and the overlay hidden. In the first
		// tutorial battle, the arrow is shown for button 0 on side 0 if it is not already on.
		if( CoolTime == 0.0f ) {
			if( ButtonNo == 0 ) {
				if( BattleSetting.battleType == eBattleType.TutorialBattle_01 && m_Side == 0 && !TutorialArrow.isEnable ) {
					TutorialArrow.OldOn( gameObject );
				}
			}
			if( m_SkillButtonOK[ ButtonNo ] != null ) {
				CommonFunc.SetActive( m_SkillButtonOK[ ButtonNo ], !isNG );
			}
			if( m_SkillButtonNG[ ButtonNo ] != null ) {
				CommonFunc.SetActive( m_SkillButtonNG[ ButtonNo ], isNG );
			}
			if( m_SkillButtonCharge[ ButtonNo ] != null ) {
				CommonFunc.SetActive( m_SkillButtonCharge[ ButtonNo ], false );
			}

			m_OldCharge[ ButtonNo ] = 0.0f;
		} else {
			if( ButtonNo == 0 ) {
				if( BattleSetting.battleType == eBattleType.TutorialBattle_01 && m_Side == 0 && TutorialArrow.isEnable ) {
					TutorialArrow.Off();
				}
			}
			// A rising ratio, such as 0 to 1.0 right after the skill is used, plays the flash
			// once.
			if( m_OldCharge[ ButtonNo ] < charge ) {
				m_SkillButtonFlash[ ButtonNo ].PlayAnim();
			}
			m_OldCharge[ ButtonNo ] = charge;
		}

		// Example: a global cool time of 1.5 out of 3.0 gives 0.5. This also brings back the
		// overlay on a ready button, because the branch above hid it.
		if( isGlobalCoolTimeBack ) {
			if( m_SkillButtonCharge[ ButtonNo ] != null ) {
				CommonFunc.SetActive( m_SkillButtonCharge[ ButtonNo ], true );
			}
			charge = fgt.GetBattleInput().globalCoolTime / fgt.GetBattleInput().globalCoolTimeMax;
			m_SkillButtonUI[ ButtonNo ].SetCharge( charge );
		} else {
			// A ready button with no longer global cool time keeps its overlay hidden.
			if( CoolTime == 0.0f ) {
				return;
			}
			m_SkillButtonUI[ ButtonNo ].SetCharge( charge );
		}
	}
	//--------------------------------------------------------------
	//! @brief 指定のスキルボタンがヒットしたか
	//--------------------------------------------------------------
	public bool	SkillButtonHitCheck( int ButtonNo ) {
		// Casts a ray from the GUI camera through the current pointer position and tests it
		// against this button's collider only.
		Camera	guiCamera = BattleCommon.Instance.GetGuiCamera();
		Vector3	mpos = new Vector3( GameInput.mousePosition.x, GameInput.mousePosition.y, GameInput.mousePosition.z );
		Ray	ray = guiCamera.ScreenPointToRay( mpos );
		RaycastHit	raycast_hit = new RaycastHit();
		bool	isHit = m_SkillButtonCollider[ ButtonNo ].Raycast( ray, out raycast_hit, 100000000.0f );
		return isHit;
	}
	//--------------------------------------------------------------
	//! @brief 移動ボタン
	//--------------------------------------------------------------
	private bool	CreateMoveButton() {
		// All nine ON/OFF pairs must be found, or Create stops. The index order follows the name
		// tables.
		m_MoveButtonON = new GameObject[ 9 ];
		m_MoveButtonOFF = new GameObject[ 9 ];
		for( int i = 0; i < 9; ++i ) {
			m_MoveButtonON[ i ] = CommonFunc.SearchChild( gameObject, s_MoveButtonOnName[ i ] );
			m_MoveButtonOFF[ i ] = CommonFunc.SearchChild( gameObject, s_MoveButtonOffName[ i ] ) ;
			if( m_MoveButtonON[ i ] == null || m_MoveButtonOFF[ i ] == null ) {
				return false;
			}
		}
		return true;
	}
	//--------------------------------------------------------------
	//! @brief 移動ボタン
	//--------------------------------------------------------------
	private void	SetMoveButtonState( int ButtonNo, bool IsActive ) {
		CommonFunc.SetActive( m_MoveButtonON[ ButtonNo ], IsActive );
		CommonFunc.SetActive( m_MoveButtonOFF[ ButtonNo ], !IsActive );
	}
	private void	MoveButtonExec() {
		// Event battles hide both variants of every lamp.
		if( BattleSetting.isEventBattle ) {
			for( int i = 0; i < 9; ++i ) {
				CommonFunc.SetActive( m_MoveButtonON[ i ], false );
				CommonFunc.SetActive( m_MoveButtonOFF[ i ], false );
			}
		} else {
			for( int i = 0; i < 9; ++i ) {
				SetMoveButtonState( i, false );
			}

			BattleChara	fgt = BattleCommon.Instance.GetFgt( m_Side );
			// The sign is flipped, so a positive frame lights lamps 0..4 and a negative one lights
			// lamps 4..8. Lamp 4 can light in both cases.
			float	frame = fgt.GetMove().GetMoveD() * -1.0f;
			if( 0.0f < frame ) {
				// A lamp lights when frame is above its threshold: 2.0, 1.5, 1.0, 0.5 and 0.0 for
				// lamps 0..4. Example: frame 1.2 lights lamps 2, 3 and 4.
				float	limit = 2.0f;
				for( int i = 0; i <= 4; ++i ) {
					if( limit < frame ) {
						// In the second tutorial, the arrow is removed the first time lamp 0
						// lights, but only once step 1 has been reached below.
						if( BattleSetting.battleType == eBattleType.TutorialBattle_02 && i == 0 && m_TutorialArrowStep == 1 ) {
							m_TutorialArrowStep++;
							TutorialArrow.Off();
						}
						SetMoveButtonState( i, true );
					}
					limit -= 0.5f;
				}
			}
			if( frame < 0.0f ) {
				// Thresholds are 0, -0.5, -1.0, -1.5 and -2.0 for lamps 4..8. Example: frame -1.2
				// lights lamps 4, 5 and 6.
				float	limit = 0.0f;
				for( int i = 4; i < 9; ++i ) {
					if( frame < limit ) {
						// In the second tutorial, lamp 8 lighting first shows the arrow and moves
						// to step 1.
						if( BattleSetting.battleType == eBattleType.TutorialBattle_02 && i == 8 && m_TutorialArrowStep == 0 ) {
							m_TutorialArrowStep++;
							TutorialArrow.OldOn( gameObject, "Tutorial_Arrow02" );
						}
						SetMoveButtonState( i, true );
					}
					limit -= 0.5f;
				}
			}
		}
	}
	//--------------------------------------------------------------
	//! @brief 移動ボタン
	//--------------------------------------------------------------
	private static string[]	s_MoveButtonOffName = new string[] {
		"move_l_nor01", "move_l_nor02", "move_l_nor03", "move_l_nor04", "move_c_nor01",
		"move_r_nor04", "move_r_nor03", "move_r_nor02",	"move_r_nor01",
	};
	/// <summary>
	/// Paired by index with s_MoveButtonOffName. The order (left 01..04, center, right 04..01)
	/// fixes which lamp each MoveButtonExec index lights.
	/// </summary>
	private static string[]	s_MoveButtonOnName = new string[] {
		"move_l_ligth01", "move_l_ligth02", "move_l_ligth03", "move_l_ligth04", "move_c_ligth02",
		"move_r_ligth04", "move_r_ligth03", "move_r_ligth02", "move_r_ligth01",
	};
	//--------------------------------------------------------------
	//! @brief 名前とレベル
	//--------------------------------------------------------------
	private static string[]	s_LevelTextName = new string[] { "Text_PCLevel " , "Text_EnemyLevel " };
	/// <summary>
	/// Both tables are indexed by side, 0 then 1.
	/// </summary>
	private static string[]	s_MonsterNameTextName = new string[] { "Text_PCName " , "Text_EnemyName " };
	//--------------------------------------------------------------
	//! @brief 名前とレベル
	//--------------------------------------------------------------
	private void	SetText() {
		// The name is the monster name with its head and tail options plus the fusion suffix. On
		// side 1, a normal battle replaces it with the quest boss name, and debug data can
		// substitute a debug boss.
		int	side = m_Side;
		BattleChara	fgt = BattleCommon.Instance.GetFgt( side );

		string	str = MonsterTbl.Instance.GetMonsterName( fgt.GetMonsterType(), fgt.GetStatus().headOPName, fgt.GetStatus().tailOPName ) + BattleSetting.GetBattleData( m_Side ).m_FusionOPName;
		if( m_Side == 1 ) {
			if( !BattleSetting.isDegugData && !BattleSetting.isEventBattle ) {
				str = QuestDataTbl.Instance.GetBossData().Name;
			} else if( BattleSetting.isDegugData && BattleSetting.debugEnemyIsQuestBoss ) {
				str = BattleSetting.debugQuestBossData.Name;
			}
		}

		GameObject	obj = CommonFunc.SearchChild( gameObject, s_MonsterNameTextName[ side ] );
		Tk2dUtil.SetText( obj, str );
		// Event battles write the side 1 level to two labels found by exact name. Otherwise, a
		// missing level label means no level is written.
		if( BattleSetting.isEventBattle && m_Side == 1 ) {
			str = fgt.GetStatus().LV.ToString();
			Tk2dUtil.SetText( CommonFunc.SearchChildNameStrict( gameObject, "Text_EnemyLevel" ), str );
			Tk2dUtil.SetText( CommonFunc.SearchChildNameStrict( gameObject, "Text_EnemyLevel2" ), str );
		} else {
			obj = CommonFunc.SearchChild( gameObject, s_LevelTextName[ side ] );
			if( obj == null ) {
				return;
			}
			str = fgt.GetStatus().LV.ToString();
			Tk2dUtil.SetText( obj, str );
		}
	}
	//--------------------------------------------------------------
	//! @brief ステートアイコン
	//--------------------------------------------------------------
	private void	CreateIcon() {
		// Slots are bound in reverse name order: slot 0 to Icon_Now04 through slot 3 to
		// Icon_Now01. PlayIconEffectAnim reaches these slots by casting eBattleStateIconType.
		m_Icon = new BattleStateIcon[ 4 ];
		m_Icon[ 0 ] = new BattleStateIcon( CommonFunc.SearchChild( gameObject, "Icon_Now04" ) );
		m_Icon[ 1 ] = new BattleStateIcon( CommonFunc.SearchChild( gameObject, "Icon_Now03" ) );
		m_Icon[ 2 ] = new BattleStateIcon( CommonFunc.SearchChild( gameObject, "Icon_Now02" ) );
		m_Icon[ 3 ] = new BattleStateIcon( CommonFunc.SearchChild( gameObject, "Icon_Now01" ) );
	}
	//--------------------------------------------------------------
	//! @brief ステートアイコン
	//--------------------------------------------------------------
	private void	DispIcon() {
		// All slots are cleared on each call and then filled. Within a slot the later check wins,
		// so power-down beats power-up, regeneration beats damage over time, and in slot 2 dodge
		// beats counter, fixed state and shield. Slot 3 is cleared but never set here.
		for( int i = 0; i < 4; ++i ) {
			m_Icon[ i ].IconClear();
		}
		BattleChara	fgt = BattleCommon.Instance.GetFgt( m_Side );

		//(力)
		if( fgt.GetStatus().isStateUP ) {
			m_Icon[ 0 ].SetIcon( "Icon_Now02" );
		}
		//(力ダウン)
		if( fgt.GetStatus().isStateDown ) {
			m_Icon[ 0 ].SetIcon( "Icon_Now01" );
		}
		//(継続ダメージ)
		if( fgt.GetStatus().GetStateTimer( eStateTimerType.DmgOfTime ).IsEnable() ) {
			m_Icon[ 1 ].SetIcon( "Icon_Now03" );
		}
		//(継続回復)
		if( fgt.GetStatus().GetStateTimer( eStateTimerType.Regenerate ).IsEnable() ) {
			m_Icon[ 1 ].SetIcon( "Icon_Now04" );
		}
		//(倍率ブロック)
		if( fgt.GetStatus().GetStateTimer( eStateTimerType.Shield ).IsEnable() ) {
			// Opt[2] (Opt[3] for counter) picks the variant: 0 gives the _Kin sprite, 1 the _En
			// sprite, and any other value the plain one.
			int	color = fgt.GetStatus().GetStateTimer( eStateTimerType.Shield ).skillEffectData.Opt[ 2 ];
			if( color == 0 ) {
				m_Icon[ 2 ].SetIcon( "Icon_Now05_Kin" );
			} else if( color == 1 ) {
				m_Icon[ 2 ].SetIcon( "Icon_Now05_En" );
			} else {
				m_Icon[ 2 ].SetIcon( "Icon_Now05" );
			}
		}
		//(討伐)
		if( fgt.GetStatus().GetStateTimer( eStateTimerType.FixState ).IsEnable() ) {
			m_Icon[ 2 ].SetIcon( "Icon_Now06" );
		}
		//(カウンター)
		if( fgt.GetStatus().GetStateTimer( eStateTimerType.Counter ).IsEnable() ) {
			int	color = fgt.GetStatus().GetStateTimer( eStateTimerType.Counter ).skillEffectData.Opt[ 3 ];
			if( color == 0 ) {
				m_Icon[ 2 ].SetIcon( "Icon_Now07_Kin" );
			} else if( color == 1 ) {
				m_Icon[ 2 ].SetIcon( "Icon_Now07_En" );
			} else {
				m_Icon[ 2 ].SetIcon( "Icon_Now07" );
			}
		}
		//(必中)
		if( fgt.GetStatus().GetStateTimer( eStateTimerType.Dodge ).IsEnable() ) {
			int	color = fgt.GetStatus().GetStateTimer( eStateTimerType.Dodge ).skillEffectData.Opt[ 2 ];
			if( color == 0 ) {
				m_Icon[ 2 ].SetIcon( "Icon_Now08_Kin" );
			} else if( color == 1 ) {
				m_Icon[ 2 ].SetIcon( "Icon_Now08_En" );
			} else {
				m_Icon[ 2 ].SetIcon( "Icon_Now08" );
			}
		}

		for( int i = 0; i < 4; ++i ) {
			m_Icon[ i ].Exec();
		}
	}
	//--------------------------------------------------------------
	//! @brief エフェクトを再生
	//--------------------------------------------------------------
	public void	PlayIconEffectAnim( eBattleStateIconType type = eBattleStateIconType.Counter ) {
		// The enum value is used directly as the m_Icon index, so it must stay within 0..3.
		m_Icon[ ( int )type ].SetIconEffectAnim();
	}
}
