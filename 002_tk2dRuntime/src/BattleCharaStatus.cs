/*
 * Holds one battle character's base, current and display stats, its three skill slots, its passive
 * skills, its timed buff, debuff and ailment states, and its stop flags. Create must run first,
 * because it allocates every array and timer the other members use. After that, one of SetData (a
 * real player), SetEnemyData (enemies, debug battles and fallback) or SetQuestBossData (called
 * from SetEnemyData) fills m_Base, feeds passive skills into m_PassiveSkillCalc, copies m_Base
 * into m_Now and the display copies, resolves skill indexes and preloads their effects. Each Exec
 * call then rebuilds m_Now's attack, guard, critical and speed from m_Base plus the active state
 * timers, unless the ID_Util stop flag is set.
 */
using UnityEngine;

public class BattleCharaStatus : MonoBehaviour
{
	/// <summary>
	/// Owning character; it supplies the control type, monster type, side and the models that
	/// effects attach to.
	/// </summary>
	BattleChara			m_Fgt;
	/// <summary>
	/// 0 for the player side and 1 for the enemy side; used as the index into
	/// BattleSetting.GetBattleData and the per-side debug passive arrays.
	/// </summary>
	int					m_Side;
	/// <summary>
	/// Head name id, -1 when there is none; it is looked up in OpHeadNameTbl, and an id with no
	/// table entry adds nothing.
	/// </summary>
	int					m_HeadOPName		= -1;
	int					m_TailOPName		= -1;

	/// <summary>
	/// Three entries; every setup path sets all of them to 1.
	/// </summary>
	int[]				m_SkillLv;
	/// <summary>
	/// Three skill table indexes (normal, subserve, special). SkillEffectLoad skips negative
	/// entries, and GetSkillData sends indexes past the end of this array to the support
	/// characters.
	/// </summary>
	int[]				m_SkillList;
	/// <summary>
	/// One timer per eStateTimerType, indexed by the enum value cast to int.
	/// </summary>
	BattleCharaTimer[]	m_StateTimer;
	/// <summary>
	/// Effect object per timer slot; it is created while the timer is active and destroyed once the
	/// timer lapses.
	/// </summary>
	GameObject[]		m_TimerEffect;
	/// <summary>
	/// Live stats: ExecTimer rewrites attack, guard, critical and speed from m_Base on every call,
	/// while HP changes only through AddHP, the recover methods and Load.
	/// </summary>
	SStatusData			m_Now;
	/// <summary>
	/// Stat ceiling and the reference for buffs; AddHP clamps current HP to m_Base.HP.
	/// </summary>
	SStatusData			m_Base;
	/// <summary>
	/// Display copies; in event battles they are taken before the stateCorrection rates are
	/// applied, so they can differ from m_Base.
	/// </summary>
	SStatusData			m_DispNow;
	SStatusData			m_DispBase;
	/// <summary>
	/// One flag per eBattleCharaStopType; if any flag is set, CheckStop reports the character as
	/// stopped.
	/// </summary>
	bool[]				m_StopFgt;
	BattlePassiveSkillCalc	m_PassiveSkillCalc;

	/// <summary>
	/// Create resets this to 15, and SetQuestBossData replaces it with the boss's TurnRate.
	/// </summary>
	int					m_EnemyMoveCheckFrame = 15;			// 敵専用 何フレーム毎に動くかの判定をするか

	/// <summary>
	/// Four support slots. The player path of SetData and the player branch of SetEnemyData
	/// allocate all four; on the enemy side they stay null.
	/// </summary>
	BattleSubChara[]	m_SubChara;

	/**
	 *	作成.
	 *	Fgt	キャラクター
	 */
	public void		Create( BattleChara Fgt )
	{
		// Must run before any other member, because everything indexed later (skills, stop flags,
		// timers, effects, supports) is allocated here.
		m_Fgt			= Fgt;
		m_SkillLv		= new int[3];
		m_SkillList		= new int[3];
		m_StopFgt		= new bool[(int)eBattleCharaStopType.Num];
		m_StateTimer	= new BattleCharaTimer[(int)eStateTimerType.Num];
		m_TimerEffect	= new GameObject[(int)eStateTimerType.Num];
		m_PassiveSkillCalc	= new BattlePassiveSkillCalc();
		m_PassiveSkillCalc.SetSide( Fgt.side );
		// Four slots, matching player characters 1 to 4 that SetData reads from BattleSetting.
		m_SubChara		= new BattleSubChara[4];
		
		m_EnemyMoveCheckFrame = 15;

		for ( var i = 0; i < (int)eStateTimerType.Num; i++ )
		{
			// Each timer is bound to this character and to its own state type.
			m_StateTimer[i] = new BattleCharaTimer( m_Fgt, (eStateTimerType)i );
		}
	}

	/**
	 *	サポートキャラが取れるように.
	 */
	public BattleSubChara	GetSubCharaData( int Sub )
	{
		// Sub must be 0 to 3; on the enemy side the slot is null because only player paths fill
		// it.
		return m_SubChara[Sub];
	}

	/**
	 *	ステータス読み込み.
	 *	EnemyLevel	エネミーレベル
	 */
	public void		SetData( int EnemyLevel, int MotifID )
	{
		// Non-player characters, and every character in a debug battle, take the SetEnemyData path
		// instead. EnemyLevel and MotifID gate each passive skill below through CheckLevelDmgUp
		// and CheckTerrainBonus.
		if ( m_Fgt.ControlType != eBattleCharaControlType.ePlayer || BattleSetting.isDegugData )
		{
			SetEnemyData();
			return;
		}

		m_Side			= 0;
		MonsterData	MonsterPram;
		MonsterInfo	BattleData	= null;

		MonsterPram	= MonsterTbl.Instance.GetData( m_Fgt.GetMonsterType() );
		// Player slot 0 is the main character; slots 1 to 4 are the supports read in the loop
		// below.
		BattleData	= BattleSetting.GetPlayerChara(0);

		// With no main data, the enemy path still fills the stats, so the character is never left
		// empty.
		if ( BattleData == null )
		{
			Util.LogError("Error BattleSettingOwnMonsterID is NULL");
			SetEnemyData();
			return;
		}

		for ( var i = 0; i < 4; i++ )
		{
			var Data	= BattleSetting.GetPlayerChara(1+i);
			// Every slot gets an object even when it is skipped below, so later loops can read
			// each slot's isEnable without a null check.
			m_SubChara[i] = new BattleSubChara();

			// A negative id marks an empty support slot, so SetData is not called for it.
			if ( Data.id < 0 )
			{
				continue;
			}
			// In event battles, support slots 2 and 3 are left unset.
			if ( i >= 2 )
			{
				if ( BattleSetting.isEventBattle )
				{
					continue;
				}
			}
			m_SubChara[i].SetData( i, Data );

			// A support's own passives count only when they pass the level and terrain checks and
			// also carry the EnableSubChara flag.
			if ( Data.passive_btl != null )
			{
				for ( var j = 0; j < Data.passive_btl.Length; j++ )
				{
					var	PassiveBtlTblData	= PassiveBtlTbl.GetData( Data.passive_btl[j].SkillID );
					var	_PassiveBtlTblData	= PassiveBtlTbl.GetData( Data.passive_btl[j].SkillID );
					if ( PassiveBtlTblData == null || _PassiveBtlTblData == null ) {	continue;	}
					if ( !_PassiveBtlTblData.CheckLevelDmgUp( EnemyLevel )	) {	continue;	}
					if ( !_PassiveBtlTblData.CheckTerrainBonus( MotifID )    ) {	continue;	}
					if ( PassiveBtlTblData.CheckFlag( PassiveBtlSkillData.eFlag.EnableSubChara ) )
					{
						m_PassiveSkillCalc.AddSkill( Data.passive_btl[j].SkillID, Data.passive_btl[j].Level, false );
					}
				}
			}

			// このサポートキャラの装備品
			var	ItemIDList	= Data.equip.GetArray();
			// The support's equipment skills go through the same filter as its passives, including
			// the EnableSubChara flag.
			if ( ItemIDList != null )
			{
				for ( var j = 0; j < ItemIDList.Length; j++ )
				{
					var	ItemDt	= ItemTbl.GetData( ItemIDList[j] );
					if ( ItemDt == null )
					{
						continue;
					}

					for ( var k = 0; k < ItemDt.Equip.BtlSkill.Length; k++ )
					{
						var	PassiveBtlTblData	= PassiveBtlTbl.GetData( ItemDt.Equip.BtlSkill[k].SkillID );
						var	_PassiveBtlTblData	= PassiveBtlTbl.GetData( ItemDt.Equip.BtlSkill[k].SkillID );
						if ( PassiveBtlTblData == null || _PassiveBtlTblData == null ) {	continue;	}
						if ( !_PassiveBtlTblData.CheckLevelDmgUp( EnemyLevel )  ) {	continue;	}
						if ( !_PassiveBtlTblData.CheckTerrainBonus( MotifID )    ) {	continue;	}
						if ( PassiveBtlTblData.CheckFlag( PassiveBtlSkillData.eFlag.EnableSubChara ) )
						{
							m_PassiveSkillCalc.AddSkill( ItemDt.Equip.BtlSkill[k].SkillID, ItemDt.Equip.BtlSkill[k].LV, false );
						}
					}
				}
			}

			// このサポートキャラの名前付き	ヘッド
			var OPHeadData	= OpHeadNameTbl.GetData( Data.op_name_head );
			// The support's head and tail name skills use the same filter but are added with true
			// as the last argument, as the character's own name skills are.
			if ( OPHeadData != null )
			{
				var	PassiveBtlTblData	= PassiveBtlTbl.GetData( OPHeadData.BtlSkillID );
				var	_PassiveBtlTblData	= PassiveBtlTbl.GetData( OPHeadData.BtlSkillID );
				if ( PassiveBtlTblData != null && _PassiveBtlTblData != null && _PassiveBtlTblData.CheckLevelDmgUp( EnemyLevel ) && _PassiveBtlTblData.CheckTerrainBonus( MotifID )    )
				{
					if ( PassiveBtlTblData.CheckFlag( PassiveBtlSkillData.eFlag.EnableSubChara ) )
					{
						m_PassiveSkillCalc.AddSkill( OPHeadData.BtlSkillID, OPHeadData.BtlSkillLV, true );
					}
				}
			}

			var OPTailData	= OpTailNameTbl.GetData( Data.op_name_tail );
			if ( OPTailData != null )
			{
				var	PassiveBtlTblData	= PassiveBtlTbl.GetData( OPTailData.BtlSkillID );
				var	_PassiveBtlTblData	= PassiveBtlTbl.GetData( OPTailData.BtlSkillID );
				if ( PassiveBtlTblData != null && _PassiveBtlTblData != null && _PassiveBtlTblData.CheckLevelDmgUp( EnemyLevel ) && _PassiveBtlTblData.CheckTerrainBonus( MotifID )    )
				{
					if ( PassiveBtlTblData.CheckFlag( PassiveBtlSkillData.eFlag.EnableSubChara ) )
					{
						m_PassiveSkillCalc.AddSkill( OPTailData.BtlSkillID, OPTailData.BtlSkillLV, true );
					}
				}
			}
		}

		// Level comes from the main character data; the stats below come from other sources.
		m_Base.LV		= BattleData.level;

		m_HeadOPName	= BattleSetting.GetBattleData(m_Side).m_HeadOPName;
		m_TailOPName	= BattleSetting.GetBattleData(m_Side).m_TailOPName;

		// 装備品によるパッシブスキル効果追加
		var	OwnData	= BattleSetting.GetBattleData(m_Side);
		// The character's own equipment skills need only the level and terrain checks; unlike
		// support sources, no EnableSubChara flag is required.
		if ( OwnData.m_EquipItemID != null )
		{
			for ( var i = 0; i < OwnData.m_EquipItemID.Length; i++ )
			{
				var	ItemDt	= ItemTbl.GetData( OwnData.m_EquipItemID[i] );
				if ( ItemDt == null )
				{
					continue;
				}

				for ( var j = 0; j < ItemDt.Equip.BtlSkill.Length; j++ )
				{
					var	PassiveBtlTblData	= PassiveBtlTbl.GetData( ItemDt.Equip.BtlSkill[j].SkillID );
					if ( PassiveBtlTblData == null 
					||   !PassiveBtlTblData.CheckLevelDmgUp( EnemyLevel ) 
					||   !PassiveBtlTblData.CheckTerrainBonus( MotifID ) 
					   ) 
					{	
						continue;	
					}
					
					m_PassiveSkillCalc.AddSkill( ItemDt.Equip.BtlSkill[j].SkillID, ItemDt.Equip.BtlSkill[j].LV, false );
					

				}
			}
		}

		// BattleSettingOwnスキル追加
		if ( BattleData.passive_btl != null )
		{
			// Own passives pass the same level and terrain filter before they are added.
			for ( var i = 0; i < BattleData.passive_btl.Length; i++ )
			{
				var	PassiveBtlTblData	= PassiveBtlTbl.GetData( BattleData.passive_btl[i].SkillID );
				if ( PassiveBtlTblData == null 
				||   !PassiveBtlTblData.CheckLevelDmgUp( EnemyLevel ) 
				||   !PassiveBtlTblData.CheckTerrainBonus( MotifID )
				   ) 
				{	
					continue;	
				}
				
				m_PassiveSkillCalc.AddSkill( BattleData.passive_btl[i].SkillID, BattleData.passive_btl[i].Level, true );
			}
		}

		// 自分の名前付きスキル追加
		var OPHeadData2	= OpHeadNameTbl.GetData( m_HeadOPName );
		// Name ids were read from battle data just above; an id with no table entry adds no skill.
		if ( OPHeadData2 != null )
		{
			var	PassiveBtlTblData	= PassiveBtlTbl.GetData( OPHeadData2.BtlSkillID );
			if ( PassiveBtlTblData != null && PassiveBtlTblData.CheckLevelDmgUp( EnemyLevel ) && PassiveBtlTblData.CheckTerrainBonus( MotifID )    )
			{
				m_PassiveSkillCalc.AddSkill( OPHeadData2.BtlSkillID, OPHeadData2.BtlSkillLV, true );
			}
		}
		var OPTailData2	= OpTailNameTbl.GetData( m_TailOPName );
		if ( OPTailData2 != null )
		{
			var	PassiveBtlTblData	= PassiveBtlTbl.GetData( OPTailData2.BtlSkillID );
			if ( PassiveBtlTblData != null && PassiveBtlTblData.CheckLevelDmgUp( EnemyLevel ) && PassiveBtlTblData.CheckTerrainBonus( MotifID )    )
			{
				m_PassiveSkillCalc.AddSkill( OPTailData2.BtlSkillID, OPTailData2.BtlSkillLV, true );
			}
		}

		// 自分のパッシブスキルによる補正	+事前パッシブスキルによる補正
		if ( BattleSetting.isEventBattle )
		{
			// Event battles start from the carried-over playerNowStatus. The Up amounts computed
			// by ChangeState against state_base are added, then the Down amounts are subtracted.
			m_Base.HP			= BattleSetting.playerNowStatus.HP;
			m_Base.Critical		= BattleSetting.playerNowStatus.Critical;
			m_Base.Speed		= BattleSetting.playerNowStatus.Speed;
			m_Base.AtkBase		= BattleSetting.playerNowStatus.Attack;
			m_Base.GuardBase	= BattleSetting.playerNowStatus.Guard;

			m_Base.HP			+= m_PassiveSkillCalc.ChangeState( ePassiveBtlSkillEffect.HpUP,	BattleData.state_base.HP,		true );
			m_Base.AtkBase		+= m_PassiveSkillCalc.ChangeState( ePassiveBtlSkillEffect.AtkUp,	BattleData.state_base.Attack,	true );
			m_Base.GuardBase	+= m_PassiveSkillCalc.ChangeState( ePassiveBtlSkillEffect.GrdUp,	BattleData.state_base.Guard,	true );
			m_Base.Speed		+= m_PassiveSkillCalc.ChangeState( ePassiveBtlSkillEffect.SpdUp,	BattleData.state_base.Speed,	true );
			m_Base.Critical		+= m_PassiveSkillCalc.ChangeState( ePassiveBtlSkillEffect.CriUp, BattleData.state_base.Critical, true );

			m_Base.HP			-= m_PassiveSkillCalc.ChangeState( ePassiveBtlSkillEffect.HpDown,	BattleData.state_base.HP, true );
			m_Base.AtkBase		-= m_PassiveSkillCalc.ChangeState( ePassiveBtlSkillEffect.AtkDown, BattleData.state_base.Attack, true );
			m_Base.GuardBase	-= m_PassiveSkillCalc.ChangeState( ePassiveBtlSkillEffect.GrdDown, BattleData.state_base.Guard, true );
			m_Base.Speed		-= m_PassiveSkillCalc.ChangeState( ePassiveBtlSkillEffect.SpdDown, BattleData.state_base.Speed, true );
			m_Base.Critical		-= m_PassiveSkillCalc.ChangeState( ePassiveBtlSkillEffect.CriDown, BattleData.state_base.Critical, true );

			// The display copies are taken here, before the correction rates. For example, AtkBase
			// 100 with AtkRate 1.25 gives m_Base 125, while the display shows 100.
			m_DispNow			= m_Base;
			m_DispBase			= m_Base;

			m_Base.Critical		= Mathf.Floor(m_Base.Critical	*	(float)BattleSetting.stateCorrection.CriRate);
			m_Base.Speed		= Mathf.Floor(m_Base.Speed		*	(float)BattleSetting.stateCorrection.SpdRate);
			m_Base.AtkBase		= Mathf.Floor(m_Base.AtkBase	*	(float)BattleSetting.stateCorrection.AtkRate);
			m_Base.GuardBase	= Mathf.Floor(m_Base.GuardBase	*	(float)BattleSetting.stateCorrection.GrdRate);
		}
		else
		{
			var Correction	= 1.0f;
			// The BaddyPower tier picks a multiplier for attack and guard only. For example, Rate
			// 60 falls under 75 and gives 1.2; 100 or more gives 1.5.
			var	Rate		= UserStatus.gameInfo.PartyStatus.now.BaddyPower;

			if      (Rate <  25f)	{	Correction = 1.0f;	}
			else if (Rate <  50f)	{	Correction = 1.1f;	}
			else if (Rate <  75f)	{	Correction = 1.2f;	}
			else if (Rate < 100f)	{	Correction = 1.3f;	}
			else					{	Correction = 1.5f;	}

			// Outside events, stats start from the party's max values rather than its current
			// ones.
			m_Base.HP			= UserStatus.gameInfo.PartyStatus.max.HP;
			m_Base.Critical		= UserStatus.gameInfo.PartyStatus.max.Critical;
			m_Base.Speed		= UserStatus.gameInfo.PartyStatus.max.Speed;
			m_Base.AtkBase		= UserStatus.gameInfo.PartyStatus.max.Attack	*	Correction;
			m_Base.GuardBase	= UserStatus.gameInfo.PartyStatus.max.Guard		*	Correction;

			m_Base.HP			+= m_PassiveSkillCalc.ChangeState( ePassiveBtlSkillEffect.HpUP,	BattleData.state_base.HP,		true );
			m_Base.AtkBase		+= m_PassiveSkillCalc.ChangeState( ePassiveBtlSkillEffect.AtkUp,	BattleData.state_base.Attack,	true );
			m_Base.GuardBase	+= m_PassiveSkillCalc.ChangeState( ePassiveBtlSkillEffect.GrdUp,	BattleData.state_base.Guard,	true );
			m_Base.Speed		+= m_PassiveSkillCalc.ChangeState( ePassiveBtlSkillEffect.SpdUp,	BattleData.state_base.Speed,	true );
			m_Base.Critical		+= m_PassiveSkillCalc.ChangeState( ePassiveBtlSkillEffect.CriUp, BattleData.state_base.Critical, true );

			m_Base.HP			-= m_PassiveSkillCalc.ChangeState( ePassiveBtlSkillEffect.HpDown,	BattleData.state_base.HP, true );
			m_Base.AtkBase		-= m_PassiveSkillCalc.ChangeState( ePassiveBtlSkillEffect.AtkDown, BattleData.state_base.Attack, true );
			m_Base.GuardBase	-= m_PassiveSkillCalc.ChangeState( ePassiveBtlSkillEffect.GrdDown, BattleData.state_base.Guard, true );
			m_Base.Speed		-= m_PassiveSkillCalc.ChangeState( ePassiveBtlSkillEffect.SpdDown, BattleData.state_base.Speed, true );
			m_Base.Critical		-= m_PassiveSkillCalc.ChangeState( ePassiveBtlSkillEffect.CriDown, BattleData.state_base.Critical, true );

			m_DispNow			= m_Base;
			m_DispBase			= m_Base;
		}

		// Four region damage adjustments come straight from the monster table entry.
		m_Base.RegioDmgADJ		= new float[4];
		m_Base.RegioDmgADJ[0]	= (float)MonsterPram.RegioADJ[0];
		m_Base.RegioDmgADJ[1]	= (float)MonsterPram.RegioADJ[1];
		m_Base.RegioDmgADJ[2]	= (float)MonsterPram.RegioADJ[2];
		m_Base.RegioDmgADJ[3]	= (float)MonsterPram.RegioADJ[3];

		m_Now			= m_Base;
		
		// Current HP comes from playerNowStatus rather than m_Base.HP, so the battle can start
		// below full HP.
		m_Now.HP		= BattleSetting.playerNowStatus.HP;

		m_SkillLv[0]	= 1;
		m_SkillLv[1]	= 1;
		m_SkillLv[2]	= 1;

		// The skill IDs become table indexes; negative results are later skipped by
		// SkillEffectLoad.
		m_SkillList[0]	= SkillTbl.Instance.GetIndex( BattleData.skill.Normal );
		m_SkillList[1]	= SkillTbl.Instance.GetIndex( BattleData.skill.Subserve );
		m_SkillList[2]	= SkillTbl.Instance.GetIndex( BattleData.skill.Special );

		// Must follow the m_SkillList assignments, because the preload reads them.
		SkillEffectLoad();

	}

	/**
	 *	スキルの読み込み.
	 */
	void	SkillEffectLoad()
	{
		// Preloads up to four effect prefabs per filled skill slot, so the effects exist before
		// the skill is used.
		for ( var i = 0; i < m_SkillList.Length; i++ )
		{
			if ( m_SkillList[i] < 0 )
			{
				continue;
			}
			var	SklData	= SkillTbl.Instance.GetDataFromIndex( m_SkillList[i] );

			BattleCommon.Instance.GetBattleEffectManage().LoadEffectPrefab( SklData.EffectID );
			BattleCommon.Instance.GetBattleEffectManage().LoadEffectPrefab( SklData.SubEffectID );
			BattleCommon.Instance.GetBattleEffectManage().LoadEffectPrefab( SklData.HitEffectID );
			BattleCommon.Instance.GetBattleEffectManage().LoadEffectPrefab( SklData.SubHitEffectID );

			// Each skill has three effect slots. Only ChangeSkill slots name another skill, whose ID
			// sits at Opt[1]; that skill's four effects are preloaded too.
			for ( var j = 0; j < 3; j++ )
			{
				var	i_Type		= -1;
				var	i_SkillID	= -1;
				switch ( j )
				{
				case 0:
					i_Type		= SklData.SkillEffectType1;
					i_SkillID	= SklData.SkillEffectOpt1[1];
					break;
				case 1:
					i_Type		= SklData.SkillEffectType2;
					i_SkillID	= SklData.SkillEffectOpt2[1];
					break;
				case 2:
					i_Type		= SklData.SkillEffectType3;
					i_SkillID	= SklData.SkillEffectOpt3[1];
					break;
				}

				if ( i_Type != (int)eSkillEffect.ChangeSkill )
				{
					continue;
				}

				// This lookup uses the skill ID taken from Opt[1], not a table index like
				// m_SkillList.
				var	_SkillData	= SkillTbl.Instance.GetData( i_SkillID );
				BattleCommon.Instance.GetBattleEffectManage().LoadEffectPrefab( _SkillData.EffectID );
				BattleCommon.Instance.GetBattleEffectManage().LoadEffectPrefab( _SkillData.SubEffectID );
				BattleCommon.Instance.GetBattleEffectManage().LoadEffectPrefab( _SkillData.HitEffectID );
				BattleCommon.Instance.GetBattleEffectManage().LoadEffectPrefab( _SkillData.SubHitEffectID );
			}
		}
	}

	/**
	 *	クエストボスの読み込み
	 */
	public bool	SetQuestBossData()
	{
		// Returning false leaves every field untouched, and SetEnemyData goes on with its normal
		// path.
		if ( BattleSetting.isEventBattle )
		{
			return	false;
		}

		if ( BattleSetting.isDegugData && !BattleSetting.debugEnemyIsQuestBoss )
		{
			return	false;
		}

		var	MonsterPram		= MonsterTbl.Instance.GetData( m_Fgt.GetMonsterType() );
		QuestBossData	Boss	= null;
		// A debug boss uses prepared data as is. Otherwise the boss entry also updates the skill
		// and passive tables before its skill ids are resolved below.
		if ( BattleSetting.isDegugData && BattleSetting.debugEnemyIsQuestBoss )
		{
			Boss	= BattleSetting.debugQuestBossData;
		}
		else
		{
			Boss	= QuestDataTbl.Instance.GetBossData();

			SkillTbl.Instance.UpdateSkillData( Boss.SkillData );
			PassiveBtlTbl.UpdateData( Boss.PassiveSkillData );
		}

		// Boss stats replace the table stats outright; no level clamp or name bonus applies.
		m_Base.LV				= Boss.Lv;
		m_Base.HP				= Boss.HP;
		m_Base.AtkBase			= Boss.Attack;
		m_Base.GuardBase		= Boss.Defense;
		m_Base.Critical			= Boss.Critical;
		m_Base.Speed			= Boss.Spd;

		m_Base.RegioDmgADJ		= new float[4];
		m_Base.RegioDmgADJ[0]	= (float)MonsterPram.RegioADJ[0];
		m_Base.RegioDmgADJ[1]	= (float)MonsterPram.RegioADJ[1];
		m_Base.RegioDmgADJ[2]	= (float)MonsterPram.RegioADJ[2];
		m_Base.RegioDmgADJ[3]	= (float)MonsterPram.RegioADJ[3];

		// Bosses never carry head or tail names.
		m_HeadOPName			= -1;
		m_TailOPName			= -1;

		// パッシブスキル
		if ( BattleSetting.isDegugData && BattleSetting.debugEnemyIsQuestBoss )
		{
			// Negative ids mark empty entries; every boss passive is added at level 1.
			for ( var i = 0; i < MonsterPram.BtlPassiveSkill.Length; i++ )
			{
				if ( MonsterPram.BtlPassiveSkill[i] < 0 ) {	continue;	}
				m_PassiveSkillCalc.AddSkill( MonsterPram.BtlPassiveSkill[i], 1, true );
			}
		}
		else
		{
			for ( var i = 0; i < Boss.PassiveSkill.Length; i++ )
			{
				if ( Boss.PassiveSkill[i] < 0 ) {	continue;	}
				m_PassiveSkillCalc.AddSkill( Boss.PassiveSkill[i], 1, true );
			}
		}

		// Current HP starts full, and all three copies match m_Base.
		m_Now			= m_Base;
		m_DispNow		= m_Base;
		m_DispBase		= m_Base;

		m_SkillLv[0]	= 1;
		m_SkillLv[1]	= 1;
		m_SkillLv[2]	= 1;

		m_SkillList[0]	= SkillTbl.Instance.GetIndex( Boss.Skill[0] );
		m_SkillList[1]	= SkillTbl.Instance.GetIndex( Boss.Skill[1] );
		m_SkillList[2]	= SkillTbl.Instance.GetIndex( Boss.Skill[2] );

		SkillEffectLoad();

		// Overrides the default of 15 from Create.
		m_EnemyMoveCheckFrame = Boss.TurnRate;

		return	true;
	}

	/**
	 *	ステータス読み込み.
	 */
	public void		SetEnemyData()
	{
		// Also serves player characters in debug battles, and as SetData's fallback when the main
		// data is missing.
		var	MonsterPram	= MonsterTbl.Instance.GetData( m_Fgt.GetMonsterType() );

		m_Side		= 0;
		// エネミー側
		if ( m_Fgt.ControlType != eBattleCharaControlType.ePlayer )
		{
			m_Side		= 1;

			// A quest boss fully initializes the status and ends this method.
			if ( SetQuestBossData() )
			{
				return;
			}

			// Event battles outside debug first update the skill and passive tables with the event
			// boss's entries.
			if ( BattleSetting.isEventBattle )
			{
				if ( !BattleSetting.isDegugData )
				{
					SkillTbl.Instance.UpdateSkillData( BattleSetting.eventBattleSettingData.BossSkillData );
					PassiveBtlTbl.UpdateData( BattleSetting.eventBattleSettingData.BossPassiveSkillData );
				}
			}
		}
		// プレイヤー側
		else
		{
			for ( var i = 0; i < 4; i++ )
			{
				// Player side here: the supports get debug data, so the support loops at the end
				// always find non-null slots.
				m_SubChara[i] = new BattleSubChara();
				m_SubChara[i].SetDebugData( i );
			}
		}

		// The level from battle data is clamped to the monster's MaxLV. For example, a level of 80
		// with MaxLV 60 gives 60, which then selects the base stats.
		m_Base.LV			= BattleSetting.GetBattleData(m_Side).m_Level;

		if ( MonsterPram.MaxLV < m_Base.LV )
		{
			m_Base.LV		= MonsterPram.MaxLV;
		}
		var	MonsterBasePram	= MonsterTbl.Instance.GetBaseStateData( m_Fgt.GetMonsterType(), m_Base.LV );

		m_Base.HP			= MonsterBasePram.HP;

		m_Base.RegioDmgADJ		= new float[4];
		m_Base.RegioDmgADJ[0]	= (float)MonsterPram.RegioADJ[0];
		m_Base.RegioDmgADJ[1]	= (float)MonsterPram.RegioADJ[1];
		m_Base.RegioDmgADJ[2]	= (float)MonsterPram.RegioADJ[2];
		m_Base.RegioDmgADJ[3]	= (float)MonsterPram.RegioADJ[3];

		// Only HP always comes from the level table. Outside debug, the other four stats come from
		// the event battle's boss settings.
		if ( BattleSetting.isDegugData )
		{
			m_Base.Critical		= MonsterBasePram.Critical;
			m_Base.Speed		= MonsterBasePram.Speed;
			m_Base.AtkBase		= MonsterBasePram.AtkBase;
			m_Base.GuardBase	= MonsterBasePram.GrdBase;
		}
		else
		{
			m_Base.Critical		= BattleSetting.eventBattleSettingData.BossCritical;
			m_Base.Speed		= BattleSetting.eventBattleSettingData.BossSpd;
			m_Base.AtkBase		= BattleSetting.eventBattleSettingData.BossAttack;
			m_Base.GuardBase	= BattleSetting.eventBattleSettingData.BossDefense;
		}

		m_HeadOPName	= BattleSetting.GetBattleData(m_Side).m_HeadOPName;
		m_TailOPName	= BattleSetting.GetBattleData(m_Side).m_TailOPName;

		// 血文字
		var OPHeadData	= OpHeadNameTbl.GetData( m_HeadOPName );
		if ( OPHeadData != null )
		{
			m_PassiveSkillCalc.AddSkill( OPHeadData.BtlSkillID, OPHeadData.BtlSkillLV, true );

			// Each stat gains a flat bonus plus a percent of its current value. For example, HP
			// 1000 with BaseDirectHP 50 and BaseHP 10 gives 1000 + 50 + 100 = 1150.
			m_Base.HP			+= OPHeadData.BaseDirectHP  +   (int)(m_Base.HP             *      (float)OPHeadData.BaseHP  /100f);
			m_Base.Critical		+= OPHeadData.BaseDirectCri +   m_Base.Critical       *      (float)OPHeadData.BaseCri /100f;
			m_Base.Speed		+= OPHeadData.BaseDirectSpd +   m_Base.Speed          *      (float)OPHeadData.BaseSpd /100f;
			m_Base.AtkBase		+= OPHeadData.BaseDirectAtk +   m_Base.AtkBase        *      (float)OPHeadData.BaseAtk /100f;
			m_Base.GuardBase	+= OPHeadData.BaseDirectGrd +   m_Base.GuardBase      *      (float)OPHeadData.BaseGrd /100f;

		}
		// 血名前
		var OPTailData	= OpTailNameTbl.GetData( m_TailOPName );
		if ( OPTailData != null )
		{
			m_PassiveSkillCalc.AddSkill( OPTailData.BtlSkillID, OPTailData.BtlSkillLV, true );

			// The tail applies after the head, so its percent is taken from values the head has
			// already raised; 10% of 1150 adds 115.
			m_Base.HP			+= OPTailData.BaseDirectHP  +   (int)(m_Base.HP             *      (float)OPTailData.BaseHP  /100f);
			m_Base.Critical		+= OPTailData.BaseDirectCri +   m_Base.Critical       *      (float)OPTailData.BaseCri /100f;
			m_Base.Speed		+= OPTailData.BaseDirectSpd +   m_Base.Speed          *      (float)OPTailData.BaseSpd /100f;
			m_Base.AtkBase		+= OPTailData.BaseDirectAtk +   m_Base.AtkBase        *      (float)OPTailData.BaseAtk /100f;
			m_Base.GuardBase	+= OPTailData.BaseDirectGrd +   m_Base.GuardBase      *      (float)OPTailData.BaseGrd /100f;

		}

		var	Data	= BattleSetting.GetBattleData(m_Side);
		if ( Data.m_EquipItemID != null )
		{
			// 装備品によるパッシブスキル
			for ( var i = 0; i < Data.m_EquipItemID.Length; i++ )
			{
				var	ItemDt	= ItemTbl.GetData( Data.m_EquipItemID[i] );
				if ( ItemDt == null )
				{
					continue;
				}

				// Equipment adds its flat base stats, and all of its battle skills are added
				// without the level or terrain checks used in SetData.
				m_Base.HP			+= ItemDt.Equip.Base.HP;
				m_Base.Critical		+= ItemDt.Equip.Base.Critical;
				m_Base.Speed		+= ItemDt.Equip.Base.Speed;
				m_Base.AtkBase		+= ItemDt.Equip.Base.Attack;
				m_Base.GuardBase	+= ItemDt.Equip.Base.Guard;

				for ( var j = 0; j < ItemDt.Equip.BtlSkill.Length; j++ )
				{
					m_PassiveSkillCalc.AddSkill( ItemDt.Equip.BtlSkill[j].SkillID, ItemDt.Equip.BtlSkill[j].LV, false );
				}
			}
		}

		// パッシブスキル
		if ( BattleSetting.isDegugData )
		{
			// Debug passives come from the monster table plus one per-side debug skill and level.
			for ( var i = 0; i < MonsterPram.BtlPassiveSkill.Length; i++ )
			{
				if ( MonsterPram.BtlPassiveSkill[i] < 0 ) {	continue;	}
				m_PassiveSkillCalc.AddSkill( MonsterPram.BtlPassiveSkill[i], 1, true );
			}
			m_PassiveSkillCalc.AddSkill( BattleSetting.debugBtlPassiveSkillID[m_Side], BattleSetting.debugBtlPassiveSkillLV[m_Side], true );

			m_SkillLv[0]	= 1;
			m_SkillLv[1]	= 1;
			m_SkillLv[2]	= 1;

			m_SkillList[0]	= SkillTbl.Instance.GetIndex( MonsterPram.AtkSkill );
			m_SkillList[1]	= SkillTbl.Instance.GetIndex( MonsterPram.SubSkill );
			m_SkillList[2]	= SkillTbl.Instance.GetIndex( MonsterPram.SplSkill );
		}
		// イベント戦闘
		else
		{
			// The event boss passive list may be null; negative ids are skipped and the rest are
			// added at level 1.
			var	PassiveSkill	= BattleSetting.eventBattleSettingData.BossPassiveSkill;
			if ( PassiveSkill != null )
			{
				for ( var i = 0; i < PassiveSkill.Length; i++ )
				{
					if ( PassiveSkill[i] < 0 ) {	continue;	}
					m_PassiveSkillCalc.AddSkill( PassiveSkill[i], 1, true );
				}
			}

			m_SkillLv[0]	= 1;
			m_SkillLv[1]	= 1;
			m_SkillLv[2]	= 1;

			m_SkillList[0]	= SkillTbl.Instance.GetIndex( BattleSetting.eventBattleSettingData.BossAtkSkill );
			m_SkillList[1]	= SkillTbl.Instance.GetIndex( BattleSetting.eventBattleSettingData.BossSubSkill );
			m_SkillList[2]	= SkillTbl.Instance.GetIndex( BattleSetting.eventBattleSettingData.BossSplSkill );
		}

		if ( m_Fgt.ControlType == eBattleCharaControlType.ePlayer )
		{
			// サポートキャラのパッシブスキル効果追加
			for ( var i = 0; i < 4; i++ )
			{
				// Skills that a support collected with EnableSubChara are added to this
				// character's own calc.
				if ( !m_SubChara[i].isEnable )
				{
					continue;
				}

				var	SkillList	= m_SubChara[i].passiveSkillCalc.GetEnableSubCharaSkill();
				if ( SkillList == null )
				{
					continue;
				}
				for ( var j = 0; j < SkillList.Length; j++ )
				{
					m_PassiveSkillCalc.AddSkill( SkillList[j].m_SkillID, SkillList[j].m_LV, false );
				}
			}

			// サポートキャラの能力を自分のステータスに反映
			for ( var i = 0; i < 4; i++ )
			{
				if ( !m_SubChara[i].isEnable )
				{
					continue;
				}
				// Supports 0 and 1 add their full stats; supports 2 and 3 add half, truncated. For
				// example, attack 51 adds (int)25.5 = 25.
				if ( i <= 1 )
				{
					m_Base.HP			+= m_SubChara[i].NowStatusData.HP;
					m_Base.Critical		+= (int)m_SubChara[i].NowStatusData.Critical;
					m_Base.Speed		+= (int)m_SubChara[i].NowStatusData.Speed;
					m_Base.AtkBase		+= (int)m_SubChara[i].NowStatusData.AtkBase;
					m_Base.GuardBase	+= (int)m_SubChara[i].NowStatusData.GuardBase;
				}
				else
				{
					m_Base.HP			+= m_SubChara[i].NowStatusData.HP / 2;
					m_Base.Critical		+= (int)(m_SubChara[i].NowStatusData.Critical  / 2f);
					m_Base.Speed		+= (int)(m_SubChara[i].NowStatusData.Speed     / 2f);
					m_Base.AtkBase		+= (int)(m_SubChara[i].NowStatusData.AtkBase   / 2f);
					m_Base.GuardBase	+= (int)(m_SubChara[i].NowStatusData.GuardBase / 2f);
				}
			}
		}

		m_Now			= m_Base;
		m_DispNow		= m_Base;
		m_DispBase		= m_Base;

		if ( BattleSetting.isEventBattle )
		{
			if ( !BattleSetting.isDegugData )
			{
				// Event HP is set after the copies, so current HP and the max in m_Base can
				// differ, and the display copies keep the earlier HP.
				m_Now.HP		= BattleSetting.eventBattleSettingData.BossHP;
				m_Base.HP		= BattleSetting.eventBattleSettingData.BossMaxHP;
			}
		}
		SkillEffectLoad();
	}

	/**
	 *	スキル情報の取得
	 *	TblNo	スキルテーブルの読み込み番号
	 *	return	スキル情報
	 */
	public	SSkillData		GetSkillData( int TblNo )
	{
		// Indexes 0 to 2 read the character's own skills; higher indexes map to support slot TblNo
		// minus 3, so 4 reads m_SubChara[1].
		if ( m_SkillList.Length <= TblNo )
		{
			return	m_SubChara[TblNo - m_SkillList.Length].GetSkillData();
		}

		return	SkillTbl.Instance.GetDataFromIndex( m_SkillList[TblNo] );
	}

	/**
	 *	ステータスの加算.
	 *	Add		加算値
	 */
	public	void		AddHP( int Add )
	{
		// Healing is capped at m_Base.HP. HP at or below zero becomes 0 only when enemyCanDead is
		// set, otherwise 1, whichever side this character is on. For example, 30 - 50 gives 1.
		m_Now.HP	+= Add;
		if ( m_Base.HP < m_Now.HP )
		{
			m_Now.HP	= m_Base.HP;
		}
		if ( m_Now.HP <= 0 )
		{
			if ( !BattleSetting.enemyCanDead )
			{
				m_Now.HP	= 1;
			}
			else
			{
				m_Now.HP	= 0;
			}
		}
	}

	/**
	 *	回復
	 */
	public	void		FullRecover()
	{
		// Both recover methods clear every state timer first, so buffs, debuffs and ailments end
		// as well.
		ClearStateTimer();
		m_Now.HP	= m_Base.HP;
	}
	/**
	 *	回復
	 */
	public	void		HalfRecover()
	{
		ClearStateTimer();
		// Half of the max, floored; a max of 101 gives 50.
		m_Now.HP	= Mathf.FloorToInt( m_Base.HP / 2f );
	}

	/**
	 *	状態タイマーの設定
	 *	Type		タイマーの種類
	 *	SkillData	スキルデータ
	 */
	public void		SetStateTimer( eStateTimerType Type, SkillEffectCalcData SkillData )
	{
		// Type indexes the timer array directly, so it must be below eStateTimerType.Num.
		m_StateTimer[(int)Type].SetTimer( SkillData );
	}
	/**
	 *	状態タイマーの取得
	 */
	public BattleCharaTimer	GetStateTimer( eStateTimerType Type )
	{
		return	m_StateTimer[(int)Type];
	}

	/**
	 *	状態タイマーの実行
	 */
	public void		Exec()
	{
		// Only the ID_Util flag pauses the timers; other stop flags still let them run.
		if ( !m_StopFgt[(int)eBattleCharaStopType.ID_Util] )
		{
			ExecTimer();
		}
	}

	/**
	 *	状態タイマーのクリア
	 */
	public void		ClearStateTimer()
	{
		for ( var i = 0; i < (int)eStateTimerType.Num; i++ )
		{
			// Every timer is reset with null data, which is the same call that FullRecover and
			// HalfRecover rely on.
			m_StateTimer[i].SetTimer( null, true, true );
		}
	}

	/**
	 *	状態タイマーの実行.
	 */
	void			ExecTimer()
	{
		// The stats restart from base on every call, so timer changes never build up across
		// frames; HP and level are not touched.
		m_Now.AtkBase			= m_Base.AtkBase;
		m_Now.GuardBase			= m_Base.GuardBase;
		m_Now.Critical			= m_Base.Critical;
		m_Now.Speed				= m_Base.Speed;

		m_DispNow				= m_DispBase;
		
		for ( var i = 0; i < (int)eStateTimerType.Num; i++ )
		{
			// Each timer advances before it is checked, so one that ends on this call adds nothing
			// and loses its effect object right away.
			m_StateTimer[i].Exec();

			if ( !m_StateTimer[i].IsEnable() )
			{
				if ( m_TimerEffect[i] != null )
				{
					Destroy( m_TimerEffect[i] );
					m_TimerEffect[i]	= null;
				}
				continue;
			}

			switch( (eStateTimerType)i )
			{
				case	eStateTimerType.AtkUP:
					// Each change is computed from the base value rather than the running one, so
					// an Up and a Down on the same stat just net against each other. The display
					// copy uses the display base.
					m_Now.AtkBase		+= m_StateTimer[i].skillEffectData.GetChangeState( m_Base.AtkBase );
					m_DispNow.AtkBase	+= m_StateTimer[i].skillEffectData.GetChangeState( m_DispBase.AtkBase );
					break;
				case	eStateTimerType.GuardUP:
					m_Now.GuardBase		+= m_StateTimer[i].skillEffectData.GetChangeState( m_Base.GuardBase );
					m_DispNow.GuardBase	+= m_StateTimer[i].skillEffectData.GetChangeState( m_DispBase.GuardBase );
					break;
				case	eStateTimerType.SpdUP:
					m_Now.Speed			+= m_StateTimer[i].skillEffectData.GetChangeState( m_Base.Speed );
					m_DispNow.Speed		+= m_StateTimer[i].skillEffectData.GetChangeState( m_DispBase.Speed );
					break;
				case	eStateTimerType.CriUP:
					m_Now.Critical		+= m_StateTimer[i].skillEffectData.GetChangeState( m_Base.Critical );
					m_DispNow.Critical	+= m_StateTimer[i].skillEffectData.GetChangeState( m_DispBase.Critical );
					break;
			
				case	eStateTimerType.AtkDown:
					m_Now.AtkBase		-= m_StateTimer[i].skillEffectData.GetChangeState( m_Base.AtkBase );
					m_DispNow.AtkBase	-= m_StateTimer[i].skillEffectData.GetChangeState( m_DispBase.AtkBase );
					break;
				case	eStateTimerType.GuardDown:
					m_Now.GuardBase		-= m_StateTimer[i].skillEffectData.GetChangeState( m_Base.GuardBase );
					m_DispNow.GuardBase	-= m_StateTimer[i].skillEffectData.GetChangeState( m_DispBase.GuardBase );
					break;
				case	eStateTimerType.SpdDown:
					m_Now.Speed			-= m_StateTimer[i].skillEffectData.GetChangeState( m_Base.Speed );
					m_DispNow.Speed		-= m_StateTimer[i].skillEffectData.GetChangeState( m_DispBase.Speed );
					break;
				case	eStateTimerType.CriDown:
					m_Now.Critical		-= m_StateTimer[i].skillEffectData.GetChangeState( m_Base.Critical );
					m_DispNow.Critical	-= m_StateTimer[i].skillEffectData.GetChangeState( m_DispBase.Critical );
					break;
			}

			// Only Blindness and Paralysis have a visual. It is made once per activation, attached
			// to a part of the monster model and zeroed locally.
			if ( m_TimerEffect[i] == null )
			{
				switch( (eStateTimerType)i )
				{
					case	eStateTimerType.Blindness:
						m_TimerEffect[i]	= BattleCommon.Instance.GetBattleEffectManage().CreateEffect( Vector3.zero, Vector3.zero, eBattleEffect.Kurayami );
						m_TimerEffect[i].transform.parent	= m_Fgt.GetMonster().GetAgoTransform();
						// ローカル座標0回転0
						CommonFunc.LocalPosAndRotIsZero( m_TimerEffect[i] );
						break;
					case	eStateTimerType.Paralysis:
						m_TimerEffect[i]	= BattleCommon.Instance.GetBattleEffectManage().CreateEffect( Vector3.zero, Vector3.zero, eBattleEffect.Sibire );
						m_TimerEffect[i].transform.parent	= m_Fgt.GetMonster().GetHead()[0];
						// ローカル座標0回転0
						CommonFunc.LocalPosAndRotIsZero( m_TimerEffect[i] );
						break;
				}
			}
		}
	}

	/**
	 *	停止中かどうかの取得
	 */
	public	bool		CheckStop()
	{
		// A running cut-in stops every character, whatever its own flags say.
		if ( BattleCommon.Instance.GetCutIn().isExec )
		{
			return	true;
		}

		for ( var i = 0; i < (int)eBattleCharaStopType.Num; i++ )
		{
			if ( m_StopFgt[i] )
			{
				return	true;
			}
		}

		return	false;
	}

	/**
	 *	停止フラグの取得
	 *	Type	ストップの種類
	 */
	public bool		StopFlag( eBattleCharaStopType Type )
	{
		return	m_StopFgt[(int)Type];
	}

	/**
	 *	停止フラグのセット
	 *	Type	ストップの種類
	 *	Flag	フラグ
	 */
	public	void		SetStopFgt( eBattleCharaStopType Type, bool Flag )
	{
		// After the flag changes, the combined stop state is recomputed, so clearing one flag does
		// not unstop the character while another flag is still set.
		m_StopFgt[(int)Type]	= Flag;

		var	bIsStop	= CheckStop();

		var	Pl		= m_Fgt.GetPlayer();
		var	Mon		= m_Fgt.GetMonster();

		Mon.StopUpdate( bIsStop );

		if ( bIsStop )
		{
			// A pending one-time attack flag is cleared on stop and kept as a reserve on the
			// condition object.
			if ( m_Fgt.GetCond().ChkOneTimeFlag( eCondOTFlag.Atk ) )
			{
				m_Fgt.GetCond().ClrOneTimeFlag( eCondOTFlag.Atk );
				m_Fgt.GetCond().oneTimeAtkReserve	= true;
			}

			Mon.SetAnimationSpeed( 0f );
			// The player model may be absent; the monster is always paused or resumed.
			if ( Pl != null )
			{
				Pl.StopUpdate( bIsStop );
				Pl.SetAnimationSpeed( 0f );
			}
		}
		else
		{
			Mon.SetAnimationSpeed( 1f );
			if ( Pl != null )
			{
				Pl.StopUpdate( bIsStop );
				Pl.SetAnimationSpeed( 1f );
			}
		}
		
	}

	/**
	 *	ログデータの読み込み.
	 */
	public	void		Load( LogStatusData Now, LogStatusData Base )
	{
		// Only m_Now and m_Base are restored; the display copies keep their earlier values until
		// the next ExecTimer.
		Now.Load( ref m_Now );
		Base.Load( ref m_Base );
	}
	
	/**
	 *	基本ステータス.
	 */
	public SStatusData		BaseStatusData { get{ return m_Base; } }
	/**
	 *	現在ステータス.
	 */
	public SStatusData		NowStatusData { get{ return m_Now; } }

	/**
	 *	表示用基本ステータス.
	 */
	public SStatusData		DispBaseStateStatusData { get{ return m_DispBase; } }
	/**
	 *	表示用現在ステータス.
	 */
	public SStatusData		DispNowStateStatusData { get{ return m_DispNow; } }

	/**
	 *	陣営
	 */
	public int		Side { get{ return m_Side; } }
	
	/**
	 *	レベル.
	 */
	public int		LV { get{ return m_Now.LV; } }
	/**
	 *	ＨＰ.
	 */
	public int		HP { get{ return m_Now.HP; } }
	/**
	 *	ＨＰ
	 */
	public int		BaseHP { get{ return m_Base.HP; } }
	/**
	 *	クリティカル.
	 */
	public	float	Critical { get{ return m_Now.Critical; } }
	/**
	 *	速度.
	 */
	public	float	Speed { get{ return m_Now.Speed; } }
	/**
	 *	攻撃力.
	 */
	public	float	AtkBase { get{ return m_Now.AtkBase; } }
	/**
	 *	守備力.
	 */
	public	float	GuardBase { get{ return m_Now.GuardBase; } }
	/**
	 *	領域ダメージ補正.
	 */
	public	float[]	RegioDmgADJ { get{ return m_Now.RegioDmgADJ; } }
	/**
	 *	現在のスキルレベル.
	 */
	public	int[]	SkillLv{ get{ return m_SkillLv; } }
	/**
	 *	スキルリスト.
	 */
	public	int[]	SkillList{ get{ return m_SkillList; } }

	/**
	 *	バフ系デバフ系のいずれかが適応中か?.
	 *	return	true = いずれか適応中.
	 */
	public	bool	isStateUP
	{
		get
		{
			// True when any of the four stat-raising timers is active.
			return	( m_StateTimer[(int)eStateTimerType.AtkUP].IsEnable()
			||        m_StateTimer[(int)eStateTimerType.GuardUP].IsEnable()
			||        m_StateTimer[(int)eStateTimerType.SpdUP].IsEnable()
			||        m_StateTimer[(int)eStateTimerType.CriUP].IsEnable() );
		}
	}
	public	bool	isStateDown
	{
		get
		{
			// The debuff counterpart: true when any of the four stat-lowering timers is active.
			return	( m_StateTimer[(int)eStateTimerType.AtkDown].IsEnable()
			||        m_StateTimer[(int)eStateTimerType.GuardDown].IsEnable()
			||        m_StateTimer[(int)eStateTimerType.SpdDown].IsEnable()
			||        m_StateTimer[(int)eStateTimerType.CriDown].IsEnable() );
		}
	}

	/**
	 *	パッシブスキル計算オブジェクトへの参照.
	 */
	public	BattlePassiveSkillCalc		passiveSkillCalc{	get{ return m_PassiveSkillCalc; } }

	/**
	 *	アビ血文字名の取得
	 */
	public int	headOPName{ get{ return m_HeadOPName; } }
	/**
	 *	アビ血名前の取得
	 */
	public int	tailOPName{ get{ return m_TailOPName; } }

	/**
	 *	異常状態か.
	 */
	public	bool	isNowBadStatus
	{
		get
		{
			// Covers the five ailment timers; stat buffs and debuffs are not counted.
			return	(
						GetStateTimer( eStateTimerType.Paralysis ).IsEnable()
					 || GetStateTimer( eStateTimerType.Blindness ).IsEnable()
					 || GetStateTimer( eStateTimerType.HoldSplSkill ).IsEnable()
					 || GetStateTimer( eStateTimerType.DmgOfTime ).IsEnable()
					 || GetStateTimer( eStateTimerType.HoldSubSkill ).IsEnable()
					);
		}
	}


	/**
	 *	麻痺かどうか.
	 */
	public bool		isParalysis
	{
		get
		{
			return	(
						GetStateTimer( eStateTimerType.Paralysis ).IsEnable()
					);
		}
	}


	/**
	 *	暗闇かどうか.
	 */
	public bool		isBlindness
	{
		get
		{
			return	(
						GetStateTimer( eStateTimerType.Blindness ).IsEnable()
					);
		}
	}


	/**
	 *	足止め状態化か.
	 */
	public bool		isHoldSkill
	{
		get
		{
			// True when either hold timer (special or sub skill) is active.
			return	(
						GetStateTimer( eStateTimerType.HoldSplSkill ).IsEnable()
					 || GetStateTimer( eStateTimerType.HoldSubSkill ).IsEnable()
					);
		}
	}
	/**
	 *	継続ダメージ状態か.
	 */
	public bool		isDmgOfTime
	{
		get
		{
			return	(
						GetStateTimer( eStateTimerType.DmgOfTime ).IsEnable()
					);
		}
	}

	/**
	 *	行動抽選頻度
	 */
	public int EnemyMoveCheckFrame
	{
		// 15 unless a quest boss set its TurnRate.
		get{ return m_EnemyMoveCheckFrame; }
	}

}
