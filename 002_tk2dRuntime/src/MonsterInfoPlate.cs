/*
 * Fills a monster information plate's text, EXP gauge and frame from a MonsterInfo, then reports
 * taps on the plate and its skill button. Both Initialize overloads run InitializeCore, which
 * stores the camera, monster ID and supporter/event-scene flags, writes the texts, applies Atk/Dfs
 * visibility and sets up the EXP gauge. Start then builds the two buttons from that stored camera,
 * so Initialize must come before Start or no buttons are created. Update polls the buttons into
 * tap flags read by CheckTap and CheckTapSkillBtn, and redraws HP when the owned monster's current
 * HP changes. The selection properties recolor or hide the frame and switch the attached card's
 * type, and they ignore writes while Valid is false.
 */
using UnityEngine;

/**
*	修行、クエスト設定後、パーティ設定 モンスター情報にセットしているものを流用
*/
public class MonsterInfoPlate : MonoBehaviour
{
	/// <summary>
	/// Values index the accessor's m_TextMeshTbl, and InitPlateText walks 0 up to Num, so this
	/// order must match that table; Skill_Other sits past Num and that loop never reaches it.
	/// </summary>
	private enum eTextType
	{
		Name,
		HP,
		EXP,
		Attack,
		Guard,
		Skill_01,
		Skill_02,
		Skill_SP,
		ViewAllSkill,
		Num,
		Skill_Other = 10,
	};

	/// <summary>
	/// Values index m_IrregularSpriteBaseNameTbl; each entry's child "Text_01" receives the value.
	/// </summary>
	private enum eTextTypeIrregular
	{
		Spd,
		Critical,
		Cost,
		Num,
	};

	/// <summary>
	/// Values index m_SpriteNameTbl_UserInfo: Base is the root toggled as a whole, while Name and
	/// Rank carry text meshes.
	/// </summary>
	private enum eUserInfoSprite
	{
		Base,
		Name,
		Rank,
		Num,
	};

	/* プレートの初期化前処理 */
	public bool Initialize( MonsterInfo info, string name, int rank, int coolTime, MonsterInfoCard card, Camera guiCam )
	{
		// Supporter overload: passing true makes HP show the maximum and gives the frame the
		// supporter color.
		if( false == InitializeCore( info, card, guiCam, true ) )
		{
			return	false;
		}

		// ユーザー情報更新
		if( name != null && 0 <= rank )
		{
			// A null name or negative rank leaves the user-info block's active state unchanged.
			UpdateUserInfo( name, rank );
		}

		// A positive cool time shows m_NotUseObj, makes both tap checks false and hides the ID;
		// m_NotUseObj is only assigned in Start, so on a call before Start this block is skipped
		// and Start applies it.
		m_CoolTime = coolTime;

		if( m_NotUseObj != null )
		{
			bool isActive = ( m_CoolTime > 0 );
			CommonFunc.SetActiveRecursively( m_NotUseObj, isActive );
		}

		return	true;
	}

	/* プレートの初期化前処理 */
	public bool Initialize( MonsterInfo info, MonsterInfoCard card, Camera guiCam )
	{
		// Clearing m_UserInfoFlag keeps the user-info block hidden when OnEnable runs later.
		if( false == InitializeCore( info, card, guiCam, false ) )
		{
			return	false;
		}

		m_UserInfoFlag	= false;
		if( m_UserInfo != null )
		{
			CommonFunc.SetActiveRecursively( m_UserInfo, m_UserInfoFlag );
		}

		return	true;
	}

	/* 位置情報を登録する */
	public void ApplyPosition()
	{
		// Reparents the card under the plate and places it at the fixed local offset m_CardPos.
		if( m_Card != null )
		{
			m_Card.transform.parent = gameObject.transform;
			m_Card.transform.localPosition = m_CardPos;
		}

		return;
	}

	/// <summary>
	/// A plate tap counts only when the base was hit and the skill button was not, so a press on
	/// the skill button does not also select the plate.
	/// </summary>
	public bool CheckTap()
	{
		if( m_CoolTime > 0 )
		{
			return false;
		}

		if( m_Card == null )
		{
			return	false;
		}

		// ボタンが押されたか
		return ( m_SkillBtnTap == false && m_BaseTap == true );
	}

	/// <summary>
	/// Unlike CheckTap, this needs no card, but it stays false while the intro sequence is
	/// unfinished.
	/// </summary>
	public bool CheckTapSkillBtn()
	{

		if (m_CoolTime > 0)
		{
			return false;
		}

		// IntroSequence()再生中はチェックしない
		if (IntroSequence.CheckFinish() == false)
		{
			return false;
		}

		// ボタンが押されたか
		return ( m_SkillBtnTap == true );
	}

	/// <summary>
	/// Returns -1 while cooling down, the same value as a plate never initialized.
	/// </summary>
	public int GetMonsterID()
	{
		if (m_CoolTime > 0)
		{
			return -1;
		}

		return m_MonsterID;
	}
	
	/**
	*	このプレートにチュートリアル矢印を表示
	*/
	public void AttachTutorialArrow()
	{
		// チュートリアルで判定に使用
		if (null == m_Card)
		{
			return;
		}

		// 当該の矢印を登録しなおす
		Debug.Log( m_Card.ToString() );
		// The arrow is attached to the card's GameObject, which is why a plate without a card
		// shows none.
		TutorialArrow.On( m_Card.gameObject, null );
	}

	/// <summary>
	/// A missing sprite base returns before InitButton, leaving both buttons null so tap checks
	/// stay false.
	/// </summary>
	void Start()
	{
		if( m_Accessor == null )
		{
			m_Accessor = gameObject.GetComponent<MonsterInfoPlateAccessor>();
		}

		m_SpriteBase = m_Accessor.m_SpriteBase;
		if( m_SpriteBase == null )
		{
			return;
		}

		m_NotUseObj = m_Accessor.m_NotUseObj;
		if( m_NotUseObj != null )
		{
			bool isActive = ( m_CoolTime > 0 );
			CommonFunc.SetActiveRecursively( m_NotUseObj, isActive );
		}

		InitButton();
	}

	void Update ()
	{
		//失ったHPを赤字で表示
		if( 0 <= m_DispHP && m_IsSupporter == false && m_EventBattleParty == false && m_DispHP != UserStatus.gameInfo.GetOwnMonsterInfoByID( m_MonsterID ).state_now.HP )
		{
			// HP is fetched by ID each frame; a stored -1 (supporter or event plates) turns this
			// off. Example: showing 120, monster now at 90 of max 150 gives red "90"; back at 150
			// gives white.
			m_DispHP = UserStatus.gameInfo.GetOwnMonsterInfoByID( m_MonsterID ).state_now.HP;
			Color HPColor = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
			if( m_DispHP < 
			UserStatus.gameInfo.GetOwnMonsterInfoByID( m_MonsterID ).state_max.HP )
			{
				HPColor = new Color( 1.0f, 0.0f, 0.0f, 1.0f );
			}
			
			Tk2dUtil.SetTextAndColor( m_Accessor.m_TextMeshTbl[ (int)eTextType.HP ].gameObject,m_DispHP.ToString(), HPColor );
		}

		//レイキャストのタップ判定が持たないので CommonUIButtonに置き換え
		if ( m_BtnSkill != null )
		{
			// Exec advances each button's state by the frame time before HitCheck reads it below.
			m_BtnSkill.Exec( Time.deltaTime );
		}

		if ( m_BtnBase != null )
		{
			m_BtnBase.Exec( Time.deltaTime );
		}

		// While invalid, tap flags are cleared every frame so neither tap check fires.
		if( m_Valid == false )
		{
			m_SkillBtnTap = false;
			m_BaseTap = false;
		}
		else
		{

			if( m_BtnSkill != null )
			{
				m_SkillBtnTap = m_BtnSkill.HitCheck ( true  );
			}
			if( m_BtnBase != null )
			{
				m_BaseTap    = m_BtnBase.HitCheck ( true  );
			}

		}

	}
		

	/// <summary>
	/// Reapplies frame, Atk/Dfs visibility, user info and the cool-time object on every enable, so
	/// a re-shown plate matches its current flags.
	/// </summary>
	void OnEnable()
	{
		if( m_Accessor == null )
		{
			m_Accessor = gameObject.GetComponent<MonsterInfoPlateAccessor>();
		}

		UpdateFrameSprite();
		UpdateSpriteDisp();

		// ユーザー情報更新
		if( m_UserInfo != null )
		{
			CommonFunc.SetActiveRecursively( m_UserInfo, m_UserInfoFlag );
		}

		if( m_NotUseObj != null )
		{
			bool isActive = ( m_CoolTime > 0 );
			CommonFunc.SetActiveRecursively( m_NotUseObj, isActive );
		}
	}
	// アクセサにて管理している枠のスプライトを、そのプレートの属性に合わせて必要なところは表示をOFFにする
	bool UpdateFrameSprite()
	{
		// Priority is Main (red), then Selected or StateSelected (cyan), otherwise hidden;
		// m_Friend plays no part here.
		GameObject frame = m_Accessor.m_FrameNormal;
		if( frame == null )
		{
			return false;
		}

		// 枠の表示優先順位正常化
		Vector3 pos = frame.transform.position;
		// The frame's z is set 0.6 less than the sprite base's to correct their draw order.
		pos.z = ( m_Accessor.m_SpriteBase.transform.position.z - 0.6f );	// こんぐらいあれば十分だろう
		frame.transform.position = pos;

		if( m_Main == true )														// 主属性のとき
		{
			WindowSelectFrameColorChange( 255, 0, 0 );
			CommonFunc.SetActiveRecursively( frame, true );
		}
		else if( m_Selected == true || m_StateSelected == true )				// パーティ入りか状態選択したとき
		{
			WindowSelectFrameColorChange( 0, 255, 255 );
			CommonFunc.SetActiveRecursively( frame, true );
		}
		else																	// いずれでもないならば非表示
		{
			CommonFunc.SetActiveRecursively( frame, false );
		}

		return	true;
	}

	// プレートに情報項目の文字列を表示させる
	bool InitPlateText( MonsterInfo info, bool isSupporter )
	{
		// 通常テキスト項目
		for( int eType = 0; eType < (int)eTextType.Num; eType++ )
		{
			// 文字列の色：白
			Color col = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
			// Only HP sets colFlag, so other texts are written without touching their color.
			bool  colFlag = false;

			string strVal = string.Empty;
			switch( eType )
			{
			case (int)eTextType.Name:	// 名前
				{
					strVal = info.GetMonsterName();
				}
				break;

			case (int)eTextType.HP:		// ＨＰ
				{
					if( isSupporter == true || m_EventBattleParty == true )
					{
						// 修行とかの選択肢 && EventBattlePartyは満タン
						strVal = info.state_max.HP.ToString();
						// -1 switches off Update's HP tracking for plates that show full HP.
						m_DispHP = -1;
					}
					else
					{
						// 現在のHP
						colFlag = true;
						strVal = info.state_now.HP.ToString();
						// Stores the shown HP so Update can detect later changes.
						m_DispHP = info.state_now.HP;

						if ( info.state_now.HP < info.state_max.HP )
						{
							col = new Color( 1.0f, 0.0f, 0.0f, 1.0f );	// 足りていなければ赤字
						}
					}
				}
				break;

			case (int)eTextType.EXP:	// ＥＸＰ 
				{
					// Shows current over next-level EXP, for example "340/500".
					strVal = info.disp_exp + "/" + info.disp_exp_next;
				}
				break;

			case (int)eTextType.Attack:	// ＡＴＫ文字列のあとに表示
				{
					strVal = info.state_now.Attack.ToString();
				}
				break;
				
			case (int)eTextType.Guard:	// ＤＦＳ文字列のあとに表示
				{
					strVal = info.state_now.Guard.ToString();
				}
				break;

			case (int)eTextType.Skill_01:	// 1番目のスキル文字列
				{
					// Each skill line is a localized prefix followed by the skill's name from
					// SkillTbl.
					SSkillData skillData = SkillTbl.Instance.GetData( info.skill.Normal );
					strVal = AllText.GetString( AllText.QuestMonsterSelectSkill01 );
					strVal = strVal + skillData.Name;
				}
				break;

			case (int)eTextType.Skill_02:	// 2番目のスキル文字列
				{
					SSkillData skillData = SkillTbl.Instance.GetData( info.skill.Subserve );
					strVal = AllText.GetString( AllText.QuestMonsterSelectSkill02 );
					strVal = strVal + skillData.Name;
				}
				break;

			case (int)eTextType.Skill_SP:	// 特殊スキル文字列
				{
					SSkillData skillData = SkillTbl.Instance.GetData( info.skill.Special );
					strVal = AllText.GetString( AllText.QuestMonsterSelectSkill03 );
					strVal = strVal + skillData.Name;
				}
				break;

			case (int)eTextType.ViewAllSkill:
				{
					strVal = AllText.GetString( AllText.EquipViewAllSkill );
				}
				break;
			}
		
			// 他の必要な情報と合わせて文字列を作る場合は、上の部分で追加すること

			if(colFlag)
			{
				Tk2dUtil.SetTextAndColor( m_Accessor.m_TextMeshTbl[ eType ].gameObject, strVal, col );
			}
			else
			{
				Tk2dUtil.SetText( m_Accessor.m_TextMeshTbl[ eType ].gameObject,  strVal );
			}

		}

		// 別パーツで複数の文字列の入れ替えが必要な項目
		for( int eType = 0; eType < (int)eTextTypeIrregular.Num; eType++ )
		{
			// The first missing entry or missing "Text_01" child returns false, leaving later
			// values unwritten and failing InitializeCore.
			GameObject spriteBaseName = m_Accessor.m_IrregularSpriteBaseNameTbl[ eType ];
			if( spriteBaseName == null )
			{
				return	false;
			}

			// テキストメッシュ
			tk2dTextMesh	textMesh	= TansakuUtil.SearchChildTextMesh( spriteBaseName, "Text_01" );
			if( textMesh == null )
			{
				return	false;
			}

			// それぞれ、文字列纏めたものを生成
			string strVal = string.Empty;
			switch( eType )
			{
			case (int)eTextTypeIrregular.Spd:		// 速さ
				{
					strVal = info.state_now.Speed.ToString();
				}
				break;

			case (int)eTextTypeIrregular.Critical:	// クリ
				{
					strVal = info.state_now.Critical.ToString();
				}
				break;

			case (int)eTextTypeIrregular.Cost:		// コスト
				{
					strVal = info.home_cost.ToString();
				}
				break;
			}

			if( TansakuUtil.ChangeTextMeshText( textMesh, strVal ) == false )
			{
				return	false;
			}
		}

		return true;
	}

	// オプションで変更可能な部分の表示
	bool UpdateSpriteDisp()
	{
		// Indexes 3 and 4 are eTextType.Attack and Guard; any null entry stops with false, leaving
		// later items unchanged.
		tk2dTextMesh	textMesh	= null;

		// サブ属性は攻撃力
		textMesh	= m_Accessor.m_TextMeshTbl[ 3 ];
		if( textMesh == null )
		{
			return	false;
		}
		CommonFunc.SetActiveRecursively( textMesh.gameObject, m_Disp_Atk );
		for( int lp = 0; lp < m_Accessor.m_SpriteName_Attack.Length; lp++ )
		{
			GameObject	spriteName	= m_Accessor.m_SpriteName_Attack[ lp ];
			if( spriteName == null )
			{
				return	false;
			}
			CommonFunc.SetActiveRecursively( spriteName, m_Disp_Atk );
		}

		// サブ属性は防御力
		textMesh	= m_Accessor.m_TextMeshTbl[ 4 ];
		if( textMesh == null )
		{
			return	false;
		}
		CommonFunc.SetActiveRecursively( textMesh.gameObject, m_Disp_Dfs );
		for( int lp = 0; lp < m_Accessor.m_SpriteNameTextMesh_Defense.Length; lp++ )
		{
			GameObject	spriteName	= m_Accessor.m_SpriteNameTextMesh_Defense[ lp ];
			if( spriteName == null )
			{
				return	false;
			}
			CommonFunc.SetActiveRecursively( spriteName, m_Disp_Dfs );
		}

		return	true;
	}

	// 枠の表示・非表示処理
	public bool isStateSelected
	{
		// Card type becomes RaidAssist whatever value is set; Disp_CardType here ignores m_Friend.
		set
		{
			// プレートが無効なときに設定されたらハネる
			if( m_Valid == false )
			{
				return;
			}

			m_StateSelected = value;
			
			UpdateFrameSprite();
			if( m_Card == null )
			{
				return;
			}

			// 情報カードの表示切替
			m_Card.Disp_CardType = (m_Main || m_Selected || m_StateSelected);
			m_Card.PlateType = MonsterInfoCard.eType.RaidAssist;
		}
		get
		{
			return	m_StateSelected;
		}
	}

	/// <summary>
	/// Without a card, writes are dropped and the getter returns None.
	/// </summary>
	public MonsterStateInfoCard.eIconType assistIconType
	{
		set
		{
			// プレートが無効なときに設定されたらハネる
			if( m_Valid == false )
			{
				return;
			}

			if( m_Card == null )
			{
				return;
			}
			m_Card.assistIconType = value;
		}

		get
		{
			if( m_Card == null )
			{
				return MonsterStateInfoCard.eIconType.None;
			}
			return m_Card.assistIconType;
		}
	}

	// アクセサにて管理している枠のスプライトを、そのプレートの属性に合わせて必要なところは表示をOFFにする
	public bool isSelected
	{
		set
		{
			// プレートが無効なときに設定されたらハネる
			if( m_Valid == false )
			{
				return;
			}

			m_Selected    = value;
			
			UpdateFrameSprite();
			if( m_Card == null )
			{
				return;
			}

			// 情報カードの表示切替
			m_Card.Disp_CardType = (m_Main || m_Selected || m_StateSelected || m_Friend);

			// Supporter plates show Friend only when unselected and friended, otherwise Guest;
			// non-supporter plates always become Sub.
			if( m_IsSupporter )
			{
				if(!m_Selected && m_Friend)
				{
					m_Card.PlateType = MonsterInfoCard.eType.Friend;
				}
				else
				{
					m_Card.PlateType = MonsterInfoCard.eType.Guest;
				}
			}
			else
			{
				m_Card.PlateType = MonsterInfoCard.eType.Sub;
			}
		}
		get
		{
			return	m_Selected;
		}
	}

	// オプションでそのプレートを主属性に変更可能なようにしているときに利用可能
	public bool isMain
	{
		set
		{
			// プレートが無効なときに設定されたらハネる
			if( m_Valid == false )
			{
				return;
			}

			// The card becomes Main when set and Nrml when cleared.
			m_Main = value;
			
			UpdateFrameSprite();	// 枠 
			
			// 情報カードの表示切替
			if( m_Card == null )
			{
				return;
			}
			m_Card.Disp_CardType = (m_Main || m_Selected || m_StateSelected);
			if( m_Main )
			{
				m_Card.PlateType = MonsterInfoCard.eType.Main;
			}
			else
			{
				m_Card.PlateType = MonsterInfoCard.eType.Nrml;
			}
				
		}
		get
		{
			return	m_Main;
		}
	}

	public bool isFriend
	{
		set
		{
			// プレートが無効なときに設定されたらハネる
			if (m_Valid == false)
			{
				return;
			}

			// The card type is set to Friend for both true and false, and the frame redraw does
			// not depend on m_Friend.
			m_Friend = value;

			UpdateFrameSprite ();   // 枠 

			// 情報カードの表示切替
			if (m_Card == null)
			{
				return;
			}
			m_Card.Disp_CardType = (m_Friend || m_Selected || m_StateSelected);
			m_Card.PlateType = MonsterInfoCard.eType.Friend;

		}
		get
		{
			return m_Friend;
		}
	}

	// 攻撃力表示・非表示
	public bool DispAttack
	{
		get
		{
			return m_Disp_Atk;
		}
		set
		{
			// Only stored; it takes effect at the next UpdateSpriteDisp, run by Initialize or
			// OnEnable.
			m_Disp_Atk = value;
		}
	}
	
	// 防御力表示・非表示
	public bool DispDefense
	{
		get
		{
			return m_Disp_Dfs;
		}
		set
		{
			m_Disp_Dfs = value;
		}
	}

	//	無効フラグ
	public	bool	Valid
	{
		get
		{
			return	m_Valid;
		}
		set
		{
			// Does not clear the selection flags; tap flags are cleared at the next Update.
			m_Valid	= value;
		}
	}

	// ユーザー情報（名前・ランク）の表示を更新する
	bool UpdateUserInfo( string userName, int rank )
	{
		// m_UserInfo is assigned in InitializeCore, so this shows nothing before initialization.
		if(m_UserInfo == null)
		{
			return false;
		}

		m_UserInfoFlag	= true;
		CommonFunc.SetActiveRecursively( m_UserInfo, true );

		// Counts 0 to 2 over eUserInfoSprite; Base (0) falls to default because it is only toggled
		// as a whole.
		for( int cnt = 0; cnt < 3; cnt++ )
		{
			switch( cnt )
			{
			case	(int)eUserInfoSprite.Name:
				{
					tk2dTextMesh textMesh = m_Accessor.m_SpriteNameTbl_UserInfo[ cnt ].GetComponent<tk2dTextMesh>();
					TansakuUtil.ChangeTextMeshText( textMesh, userName );
				}
				break;
			case	(int)eUserInfoSprite.Rank:
				{
					tk2dTextMesh textMesh = m_Accessor.m_SpriteNameTbl_UserInfo[ cnt ].GetComponent<tk2dTextMesh>();
					
					// Rank is inserted into the localized CommonRank format string.
					string strVal = string.Format (AllText.GetString ( AllText.CommonRank ), rank.ToString ());

					TansakuUtil.ChangeTextMeshText( textMesh, strVal );
				}
				break;
			default:
				{
					break;
				}
			}
		}

		return	true;
	}

	// 枠ウィンドウの色を変更する
	void WindowSelectFrameColorChange( int r, int g, int b )
	{
		// 枠ウィンドウ
		GameObject frame		= m_Accessor.m_FrameNormal;
		if( frame == null )
		{
			return;
		}

		// Components are on a 0-255 scale; only direct children of the frame are recolored, not
		// deeper ones.
		Tk2dUtil.SetSpriteColor( frame, Util.ConvColor255ToColor( r, g, b ) );

		// それのも一緒に塗る
		for( int lp = 0; lp < frame.transform.childCount; lp++ )
		{
			Transform trans = frame.transform.GetChild( lp );
			Tk2dUtil.SetSpriteColor( trans.gameObject, Util.ConvColor255ToColor( r, g, b ) );
		}
	}

	bool InitializeCore ( MonsterInfo info, MonsterInfoCard card, Camera guiCam, bool isSupporter )
	{
		if( m_Accessor == null )
		{
			m_Accessor = gameObject.GetComponent<MonsterInfoPlateAccessor>();
		}
	
		// The camera is stored even when info is null, so Start can still build buttons.
		m_GuiCam	= guiCam;

		if( info == null )
		{
			return	false;
		}

		m_MonsterID = info.id;
		m_IsSupporter = isSupporter;	// bool値
		m_EventBattleParty = false;
		// Event battle party plates show maximum HP, like supporters, based on the loaded scene
		// name.
		if( BMApplication.GetLoadedLevenName() == "EventBattleParty" )
		{
			m_EventBattleParty = true;
		}

		if( false == InitPlateText( info, isSupporter ) )
		{
			return	false;
		}

		// 修行で警告色
		if( isSupporter == true )
		{
			// This supporter color lasts until UpdateFrameSprite recolors or hides the frame for a
			// selection state.
			WindowSelectFrameColorChange( 160, 60, 245 );
		}

		if( false == UpdateSpriteDisp() )
		{
			return	false;
		}

		// まだない場合は、exp_barを１から積む
		ActionPointGage expGage	= gameObject.GetComponent( "ActionPointGage" ) as ActionPointGage;
		// Reuses an existing gauge; only the first call adds one bound to "exp_bar03".
		if( ! expGage )
		{
			expGage = gameObject.AddComponent< ActionPointGage >();
			expGage.SetUpH( gameObject, "exp_bar03", null, null, null, null, null );
		}
	
		if(expGage == null)
		{
			return	false;
		}

		// Gauge spans disp_exp_base to disp_exp_next with value disp_exp; e.g. base 300, next 500,
		// exp 340.
		int	expNowLv = info.disp_exp_base;
		int	expNextLv = info.disp_exp_next;

		expGage.m_ExpFlag		= true;	
		expGage.m_ExpValMin	= expNowLv;
		expGage.m_ExpValStart= info.disp_exp;
		expGage.ValMax		= expNextLv;
		expGage.Val			= info.disp_exp;

		// 初期化
		// ユーザー情報
		m_UserInfo	= m_Accessor.m_SpriteNameTbl_UserInfo[ (int)eUserInfoSprite.Base ];
		
		// Without a card the frame is refreshed and its result returned; an earlier card stays
		// attached since m_Card is not cleared.
		if( card == null )
		{
			return UpdateFrameSprite();
		}

		m_Card	= card;

		return true;
	}

	/// <summary>
	/// Called only from Start; needs the camera from InitializeCore and the sprite base from the
	/// accessor.
	/// </summary>
	bool InitButton()
	{
		if( m_GuiCam == null || m_SpriteBase == null )
		{
			return	false;
		}

		//レイキャストのタップ判定が持たないので、CommonUIButtonに置き換え。
		m_BtnSkill = TansakuUtil.SetUpCommonUIButton( gameObject, m_GuiCam, "Btn_Arrow","Btn_Push" );
		if ( m_BtnSkill == null )
		{
			Util.Log ("Can't setup commonUiButton");
			return false;
		}


		m_BtnBase = new CommonUIButton();
		if ( m_BtnBase == null )
		{
			Util.Log ("Can't setup commonUiButton");
			return false;
		}
		
		m_BtnBase.Create ( m_GuiCam, null, null, m_SpriteBase.gameObject );

		return	true;
	}

	#region --Member_Variable--
	private MonsterInfoPlateAccessor m_Accessor;				// ネームスペース内のクラスのStatic化がうまくいかないのでアクセサを使用
	/// <summary>
	/// Local offset the card is placed at by ApplyPosition.
	/// </summary>
	private Vector3 m_CardPos	= new Vector3( -0.41f, 0.0f, 1.1f );	// 情報カードの配置する位置

	private GameObject m_UserInfo = null;						// ユーザー情報

	/// <summary>
	/// Shown only while m_CoolTime is positive.
	/// </summary>
	private GameObject m_NotUseObj;

	private MonsterInfoCard m_Card	= null;
	private tk2dSprite m_SpriteBase	= null;						// 枠は明るさのよみとりで

	private CommonUIButton	m_BtnSkill	= null;					// スキルボタン
	private CommonUIButton	m_BtnBase	= null;					// プレート本体のボタン


	private Camera	m_GuiCam	= null;
	private Vector3 m_Size		= Vector3.zero;		// サイズ

	private bool m_Selected			= false;			// 選択状態（パーティ入り等の表示枠）
	private bool m_StateSelected	= false;			// 状態選択状態（動き選択中等の表示枠）
	private bool m_Main				= false;			// 主召喚の枠表示
	private bool m_Friend			= false;			// フレンド召喚の枠表示

	private bool m_Disp_Atk			= true;				// 攻撃力表示・非表示
	private bool m_Disp_Dfs			= true;				// 防御力表示・非表示

	private bool m_Valid			= true;				// 表示無効フラグ

	/// <summary>
	/// Both tap flags are recomputed every frame by Update.
	/// </summary>
	private bool	m_SkillBtnTap		= false;		// 右に表示のあれが押された
	private bool	m_BaseTap			= false;		// プレートのタップされた判定

	/// <summary>
	/// Stays -1 until InitializeCore runs with a non-null info.
	/// </summary>
	private int		m_MonsterID			= -1;			// プレートが保持しているモンスターのID

	private bool	m_UserInfoFlag		= false;		// ユーザー情報表示管理フラグ

	/// <summary>
	/// -1 means Update does not track HP.
	/// </summary>
	private int		m_DispHP			= -1;			// 強制削除対策にプレートが表示していたHP

	private int		m_CoolTime			= 0;			// クールタイム

	/// <summary>
	/// Set by InitializeCore from the overload used; decides max versus current HP and the card
	/// type in isSelected.
	/// </summary>
	private bool	m_IsSupporter		= false;		// 修行

	private bool	m_EventBattleParty	= false;		// EventBattlePartyからの参照
	#endregion

}
