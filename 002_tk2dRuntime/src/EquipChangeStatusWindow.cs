/*
 * Builds and refreshes a two-part monster status panel for the equipment-change screen. The upper
 * window shows the icon, name, skills, rarity, experience gauge and level. The lower window shows
 * HP, home cost, attack, guard, speed and critical. Create must run first, because it allocates
 * the button arrays that CreateTop and CreateInfo fill. Both read the selected monster from
 * EquipChangeMainOther when the loaded level is "HomeOther", and from EquipChangeMain otherwise.
 * Update ticks the built buttons each frame, and InputCheck handles at most one press per call;
 * the FlipState press toggles m_IsDispStateMax and rebuilds the lower window.
 */
using UnityEngine;
using System;

public class EquipChangeStatusWindow : MonoBehaviour
{
	public GameObject	StatusTopPrefab;		//	ステータス上画面のプレハブ
	public GameObject	StatusInfoPrefab;		//	ステータス下画面プレハブ

	GameObject			m_StatusTopWindow = null;		//	ステータス上画面
	GameObject			m_StatusInfoWindow = null;		//	ステータス下画面
	/// <summary>
	/// Indexed by eButton. Entries stay null until CreateTop or CreateInfo fills them, and both
	/// Update and InputCheck skip null entries.
	/// </summary>
	CommonUIButton[]	m_Button;
	/// <summary>
	/// One flag per eButton, set by InputCheck and read through IsButtonDown.
	/// </summary>
	bool[]				m_ButtonDown;
	/// <summary>
	/// True shows the max stat set in blue and false shows the other set in white; the FlipState
	/// button flips it.
	/// </summary>
	bool				m_IsDispStateMax;

	/// <summary>
	/// The gauge's prefab-authored local position and scale, captured once so each refresh scales
	/// from the original values rather than from the previous result.
	/// </summary>
	Vector3				m_GaugeBasePos;
	Vector3				m_GaugeBaseScale;


	public void Create()
	{
		// Reset before building, so every Create call starts on the max stat view.
		m_IsDispStateMax = true;

		//	ボタン****************************************************
		m_Button = new CommonUIButton[(int)eButton.Max];
		m_ButtonDown = new bool[(int)eButton.Max];
		//	**********************************************************

		CreateTop();
		CreateInfo();
	}


	public void CreateTop()
	{
		// Only the first call instantiates the prefab and records the gauge base values; later
		// calls rewrite the contents of the existing window.
		if( m_StatusTopWindow == null )
		{
			m_StatusTopWindow = Instantiate(StatusTopPrefab) as GameObject;
			m_StatusTopWindow.transform.parent = gameObject.transform;	//	親

			GameObject	exp_logo_obj	= CommonFunc.SearchChild( m_StatusTopWindow, "exp_logo ");
			GameObject	gauge_obj		= CommonFunc.SearchChild( exp_logo_obj, "exp_bar03" );
			
			m_GaugeBasePos		= gauge_obj.transform.localPosition;
			m_GaugeBaseScale	= gauge_obj.transform.localScale;
		}
		
		
		//	ステータス画面上
		MonsterInfo			monster_info	= null;
		bool				is_intro		= false;

		Camera				camera			= null;
		
		// The HomeOther branch never sets is_intro, so buttons built there are never disabled.
		if( BMApplication.GetLoadedLevenName() == "HomeOther" )
		{
			monster_info	= EquipChangeMainOther.instance.selectMonsterInfo;
			camera			= EquipChangeMainOther.guiCamera;
		}
		else
		{
			monster_info	= EquipChangeMain.equipChangeManager.selectMonsterInfo;
			is_intro		= EquipChangeMain.equipChangeManager.isIntro;
			camera			= EquipChangeMain.guiCamera;
		}

		// Indexed by the BaseType from MonsterTbl, so BaseType must lie in 0 to 5.
		string[]		monster_icon_sprite = { "MonsterBtnB","MonsterBtnF",
												"MonsterBtnE","MonsterBtnC",
												"MonsterBtnD","MonsterBtnA"  };

		var BaseMonstericon	= CommonFunc.SearchChild( m_StatusTopWindow, "Icon_Monster" );
		var sprite			= BaseMonstericon.GetComponent<tk2dSprite>();
		sprite.spriteId		= CommonFunc.SearchSpriteID( sprite.Collection.spriteDefinitions, monster_icon_sprite[MonsterTbl.Instance.GetData( monster_info.type ).BaseType] );
		Tk2dUtil.SetText( BaseMonstericon, "Text_MonsterName", monster_info.GetMonsterName() );


		var skill1 = CommonFunc.SearchChild( m_StatusTopWindow, "Icon_Skill01" );
		Tk2dUtil.SetText( skill1, "Text_SkillName", SkillTbl.Instance.GetData( monster_info.skill.Normal ).Name );

		var skill2 = CommonFunc.SearchChild( m_StatusTopWindow, "Icon_Skill02" );
		Tk2dUtil.SetText( skill2, "Text_SkillName", SkillTbl.Instance.GetData( monster_info.skill.Subserve ).Name );

		var skill3 = CommonFunc.SearchChild( m_StatusTopWindow, "Icon_Skill03" );
		Tk2dUtil.SetText( skill3, "Text_SkillName", SkillTbl.Instance.GetData( monster_info.skill.Special ).Name );

		GameObject SkillInfo		= CommonFunc.SearchChild( m_StatusTopWindow, "Btn_Skill" );
		GameObject SkillInfoPush	= CommonFunc.SearchChild( SkillInfo, "Btn_Push" );

		// A new button replaces the previous one on every call.
		m_Button[(int)eButton.ViewSkillInfo]			= new CommonUIButton();
		m_Button[(int)eButton.ViewSkillInfo].Create( camera,
													  SkillInfoPush,
													  null,
													  SkillInfo
													 );
		// During the intro the button is still built, but disabled.
		if( is_intro )
		{
			m_Button[(int)eButton.ViewSkillInfo].Disable();
		}
		
		MonsterData data = MonsterTbl.Instance.GetData( monster_info.type );

		//	レアリティ
		tk2dSprite	rarity_sprite	= CommonFunc.SearchChild( m_StatusTopWindow, "Icon_Rarity").GetComponent<tk2dSprite>();
		rarity_sprite.spriteId		= CommonFunc.SearchSpriteID( rarity_sprite.Collection.spriteDefinitions, MonsterPortraitBG.GetSpriteNameRarityIcon( data.Rarity ) );

		// A rarity_plus of 0 hides both marks, 1 shows Puls01 only, and 2 or more shows both.
		CommonFunc.SearchChildAndActive( m_StatusTopWindow, "Puls01", ( 1 <= monster_info.rarity_plus ) );
		CommonFunc.SearchChildAndActive( m_StatusTopWindow, "Puls02", ( 2 <= monster_info.rarity_plus ) );

		//	経験値
		GameObject	exp_logo	= CommonFunc.SearchChild( m_StatusTopWindow, "exp_logo ");
		int exp					= monster_info.disp_exp;
		int exp_base			= monster_info.disp_exp_base;
		int exp_next			= monster_info.disp_exp_next;

		Tk2dUtil.SetText( exp_logo, "Text_exp", exp.ToString() + "/" + exp_next.ToString() );

		tk2dSprite	gauge	= CommonFunc.SearchChild( exp_logo, "exp_bar03" ).GetComponent<tk2dSprite>();

		// The fill fraction is progress within the current level. With exp_base 100, exp_next 200
		// and exp 150, the range is 100 and the fraction 0.5. A range of zero or less leaves the
		// gauge at 0 and skips the division.
		float	exp_gauge		= 0;
		float	exp_range		= (float)( exp_next - exp_base );
		if( 0 < exp_range )
		{
			//	拡大率
			exp_gauge		= CommonFunc.ReturnSmall( 1.0f,  (float)( exp - exp_base ) / exp_range );
		}

		//	拡大
		Vector3	scale		= m_GaugeBaseScale;
		// Only the width shrinks; height and depth keep the base scale.
		scale.x					= scale.x * exp_gauge;
		gauge.transform.localScale		= scale;
		
		//	中心から拡大される為座標の調整※ローカルに親が居るものは、ローカル座標で行わないといけない
		//	縮小部分の半分ほどを逆方向に移動させる
		Vector3	sprite_scale	=	BattleCommonFunc.GetSpriteSize( gauge );
		Vector3	pos				= m_GaugeBasePos;
		// The sprite scales about its centre, so it moves left by half the lost width to keep its
		// left edge in place. With a size of 100, a base scale of 1 and a fraction of 0.5, the
		// result is (100 - 50) / 2 = 25, moved left by 25.
		pos.x					+= ( ( sprite_scale.x * m_GaugeBaseScale.x ) - ( sprite_scale.x * scale.x ) ) / 2.0f * -1;
		gauge.transform.localPosition	= pos;
		
		//	Mid_text
		GameObject	mid_text		= CommonFunc.SearchChild( m_StatusTopWindow, "Midashi1 ");
		Tk2dUtil.SetText( mid_text, "Text_Lv01", "Lv." + monster_info.level );
		Tk2dUtil.SetText( mid_text, "Text_Lv02", AllText.GetString( AllText.EquipMaxLV ) + monster_info.MaxLV );


		GameObject AllSkill = CommonFunc.SearchChild( m_StatusTopWindow, "Base_White02" );
		Tk2dUtil.SetText( AllSkill, "Text_01", AllText.GetString( AllText.EquipViewAllSkill ) );
	}


	public void CreateInfo()
	{
		// Holds either the existing lower window or the one created just below; the prefab is
		// instantiated only once.
		GameObject	Window = m_StatusInfoWindow;
		if( m_StatusInfoWindow == null )
		{
			Window						= Instantiate(StatusInfoPrefab) as GameObject;
			Window.transform.parent		= gameObject.transform;	//	親
			m_StatusInfoWindow			= Window;
		}

		//	ステータス画面下
		//	残りの値*********************************************************************
		MonsterInfo			monster_info	= null;
		bool				is_intro		= false;

		Camera				camera			= null;
		UserOwnMonsterState monster_state	= null;

		if( BMApplication.GetLoadedLevenName() == "HomeOther" )
		{
			monster_info	= EquipChangeMainOther.instance.selectMonsterInfo;
			camera			= EquipChangeMainOther.guiCamera;
			
			if( m_IsDispStateMax )
			{
				monster_state	= monster_info.state_max;
			}
			else
			{
				monster_state	= monster_info.state_base;
			}
		}
		else
		{
			monster_info	= EquipChangeMain.equipChangeManager.selectMonsterInfo;
			is_intro		= EquipChangeMain.equipChangeManager.isIntro;
			camera			= EquipChangeMain.guiCamera;
			// The main path asks the manager for a state using the inverted flag. The HomeOther
			// path instead picks state_max or state_base directly.
			monster_state	= EquipChangeMain.equipChangeManager.GetSelectMonsterState( !m_IsDispStateMax );
		}

		//	ここまで残りの値**************************************************************


		string	attack		= monster_state.Attack.ToString();
		string	guard		= monster_state.Guard.ToString();
		string	speed		= monster_state.Speed.ToString();
		string	critical	= monster_state.Critical.ToString();
		string	hp			= monster_state.HP.ToString();

		// Blue for the max view, replaced by white otherwise; home cost below is set without a
		// colour.
		Color col			= new Color( 0.0f, 168.0f / 255.0f, 255.0f / 255.0f, 1.0f );
		
		if( !m_IsDispStateMax )
		{
			col				= new Color( 1.0f, 1.0f, 1.0f, 1.0f );
		}


		GameObject hp_ob = CommonFunc.SearchChild( Window, "Icon_Status01" );
		Tk2dUtil.SetTextAndColor( hp_ob, "Text_01", hp, col );

		GameObject home_cost = CommonFunc.SearchChild( Window, "Icon_Status02" );
		Tk2dUtil.SetText( home_cost, "Text_01", monster_info.home_cost.ToString() );

		GameObject attack_ob = CommonFunc.SearchChild( Window, "Icon_Status03" );
		Tk2dUtil.SetTextAndColor( attack_ob, "Text_01", attack, col );

		GameObject guard_ob = CommonFunc.SearchChild( Window, "Icon_Status04" );
		Tk2dUtil.SetTextAndColor( guard_ob, "Text_01", guard, col );
		
		GameObject speed_ob = CommonFunc.SearchChild( Window, "Icon_Status05" );
		Tk2dUtil.SetTextAndColor( speed_ob, "Text_01", speed, col );

		GameObject critical_ob = CommonFunc.SearchChild( Window, "Icon_Status06" );
		Tk2dUtil.SetTextAndColor( critical_ob, "Text_01", critical, col );

		GameObject	Btn	= CommonFunc.SearchChild( Window, "Btn_Shousai ");
		GameObject	Push = CommonFunc.SearchChild( Window, "Btn_ShousaiPush ");

		// Recreated on every call. The Btn and Push objects swap places with m_IsDispStateMax, so
		// the button's resting shape matches the view shown.
		m_Button[(int)eButton.FlipState]			= new CommonUIButton();
		
		//	表示の詳細に合わせてボタンの形を変更で
		if( m_IsDispStateMax )
		{
			m_Button[(int)eButton.FlipState].CreateFlipFlop( camera,
															  Btn,
															  Push,
															  Btn
															 );
		}
		else
		{
			m_Button[(int)eButton.FlipState].CreateFlipFlop( camera,
															  Push,
															  Btn,
															  Push
															 );
		}
		if( is_intro )
		{
			m_Button[(int)eButton.FlipState].Disable();
		}
	}


	/// <summary>
	/// Each non-null button advances its own state by the frame time.
	/// </summary>
	void Update()
	{
		//	ボタン
		for( int i=0; i<(int)eButton.Max; i++ )
		{
			if( m_Button[i] == null )	continue;
			m_Button[i].Exec( Time.deltaTime );
		}
	}


	public void	InputCheck()
	{	
		//	ボタン***************************************************************************************************************
		//	初期化
		// Every flag is cleared first, so IsButtonDown reports only a press from this call.
		Array.Clear( m_ButtonDown, 0, m_ButtonDown.Length );
		// The first button that reports a hit is handled, and the method returns, so one call
		// registers at most one press.
		for( int i=0; i<(int)eButton.Max; i++ )
		{
			if( m_Button[i] == null )	continue;

			//	InputChecker.cs用の入力取得
			if( !m_Button[i].HitCheck( true ) )	continue;

			switch( i )
			{
			// The toggle rebuilds the lower window at once, which also replaces this FlipState
			// button.
			case (int)eButton.FlipState:
				m_IsDispStateMax = !m_IsDispStateMax;
				CreateInfo();
				break;
			}
			// Set for any hit button; ViewSkillInfo has no case above, so callers act on it
			// through IsButtonDown.
			m_ButtonDown[i]	= true;
			return;
		}
	}

	//	ボタンが押されているかどうか
	public	bool	IsButtonDown( eButton Type )
	{
		// Type must be FlipState or ViewSkillInfo, since the array holds only Max entries and
		// exists only after Create.
		return ( m_ButtonDown[(int)Type] );
	}

	public enum eButton
	{
		/// <summary>
		/// These values double as array indices, and Max is the count.
		/// </summary>
		FlipState		= 0,
		ViewSkillInfo	= 1,
		Max				= 2,
	}
}
