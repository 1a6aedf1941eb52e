/*
 * Keeps the timed status effects of a battle fighter and the stats and skills of its support
 * sub-characters. BattleCharaTimer holds one countdown per eStateTimerType: SetTimer stores effect
 * data and works out the duration, and Exec is called each update to count it down, drive
 * paralysis and cancel combos. When the count drops to zero, Exec hands the timer to
 * BattleSkillCalc.TimerOfZeroExec and then either restarts it for another loop or clears it. A
 * timer counts as active exactly while it holds effect data. BattleSubChara builds base and
 * current stats, a passive skill set and the chosen attack skill, either from a MonsterInfo or,
 * when that is null, from BattleSetting entries.
 */
using UnityEngine;
using System;

/// <summary>
/// One status timer belonging to a BattleChara; its type is fixed by the constructor and is changed
/// only by LoadData.
/// </summary>
public class BattleCharaTimer
{
	private BattleChara				m_Parent = null;
	/// <summary>
	/// The type decides which special cases apply in SetTimer, CalcTimerFrame, Exec and
	/// TimerEndExec.
	/// </summary>
	private eStateTimerType			m_Type;
	/// <summary>
	/// SetTimer resets this to 0 when InitCount is true, and TimerEndExec increments it on each
	/// repeat of the effect.
	/// </summary>
	private int						m_LoopCount;
	/// <summary>
	/// Null means the timer is inactive (see IsEnable); clearing it is how an effect ends.
	/// </summary>
	private SkillEffectCalcData		m_SkillEffectData = null;
	/// <summary>
	/// Remaining duration, lowered by GameDefine.ElapsedFrame on each Exec.
	/// </summary>
	private float					m_Timer;

//----------------------------------
	private BattleCharaTimer()
	{
	}
	//------------------------------
	public BattleCharaTimer(BattleChara Parent, eStateTimerType Type)
	{
		this.m_Parent = Parent;
		this.m_Type = Type;
		// With null data the timer becomes inactive and m_Timer ends at 0.0001, so the first Exec
		// brings it to zero, and TimerEndExec returns at once because there is no data.
		this.SetTimer(null);
	}
	//------------------------------
	public SkillEffectCalcData skillEffectData
	{
		get{ return this.m_SkillEffectData; }
	}
	//------------------------------
	public int loopCount
	{
		get{ return this.m_LoopCount; }
		set{ this.m_LoopCount = value; }
	}
	//------------------------------
	public eStateTimerType	type
	{
		get{ return this.m_Type; }
	}
	
//----------------------------------
	public void SetTimer(SkillEffectCalcData SkillEffectData)
	{
		// This form resets the loop count and does not force, so an active Paralysis, Blindness or
		// Hold timer is left as it is.
		this.SetTimer(SkillEffectData, true, false);
	}
	//------------------------------
	public void SetTimer(SkillEffectCalcData SkillEffectData, bool InitCount, bool ForceInit)
	{
		// For these four types an already active timer is kept untouched unless ForceInit is set,
		// so a second application neither replaces nor extends the running one.
		switch(this.m_Type)
		{
			case eStateTimerType.Paralysis:
			case eStateTimerType.Blindness:
			case eStateTimerType.HoldSubSkill:
			case eStateTimerType.HoldSplSkill:
				if(this.IsEnable() == true && ForceInit == false)
				{
					return;
				}
			break;
		}
				
		if(SkillEffectData != null)
		{
			// Stores a new SkillEffectCalcData built from the argument rather than the argument
			// itself.
			this.m_SkillEffectData = new SkillEffectCalcData(SkillEffectData);
		}
		else
		{
			this.m_SkillEffectData = null;
		}
		if(InitCount == true)
		{
			this.m_LoopCount = 0;
		}
		if(this.m_SkillEffectData != null)
		{
			switch(this.m_Type)
			{
				case eStateTimerType.Paralysis:
				case eStateTimerType.Blindness:
				case eStateTimerType.HoldSubSkill:
				case eStateTimerType.HoldSplSkill:
				case eStateTimerType.DmgOfTime:
					// The damage animation plays only when the parent is in NORMAL condition and
					// its status reports a bad status.
					if(this.m_Parent.GetCond().Cond == eCond.NORMAL && this.m_Parent.GetStatus().isNowBadStatus == true)
					{
						this.m_Parent.PlayAnim(E_ANIM.DAMAGE, true);
					}
				break;
			}
		
			switch(this.m_SkillEffectData.Type)
			{
				case BattleDefine.SKILL_EFFECT_ID.OUEN://応援だけはタイマー固定
					this.m_Timer = 6f;
				break;
				case BattleDefine.SKILL_EFFECT_ID.STAT_UP:
				case BattleDefine.SKILL_EFFECT_ID.STAT_DOWN:
					// The option value is treated as hundredths of a second: for example, 250
					// gives 2.5 × GameDefine.FPS.
					this.m_Timer = (float)(this.m_SkillEffectData.Opt[(int)BattleDefine.SKILL_OPT_BIT.EFFECT_FRAME]/(float)100)*GameDefine.FPS;
				break;
				
				default:
					if(this.m_Type == eStateTimerType.ComboHit)
					{
						this.m_Timer = 6f;
					}
					else
					{
						this.m_Timer = this.CalcTimerFrame(this.m_SkillEffectData);
					}
				break;
			}
		}
		else
		{
			this.m_Timer = 0f;
		}
		// A zero or negative duration is raised to 0.0001 so the timer stays above zero; the next
		// Exec then drops it to zero while PreTimer was positive, and the end handling still runs.
		if(this.m_Timer <= 0f)
		{
			this.m_Timer = 0.0001f;
		}
	}
	//------------------------------
	public int CalcTimerFrame(SkillEffectCalcData Data)
	{
		// Looks up the fighters referred to by Data.Active and Data.Passive and asks each one's
		// passive skill calculator for a frame adjustment, the active side with true and the
		// passive side with false; types not in the switch add nothing.
		BattlePassiveSkillCalc	ActiveSkillCalc = BattleCommon.Instance.GetFgt(Data.Active).GetStatus().passiveSkillCalc;
		BattlePassiveSkillCalc	PassiveSkillCalc = BattleCommon.Instance.GetFgt(Data.Passive).GetStatus().passiveSkillCalc;
		int						CalcAdd = 0;
		int						CalcAdd2 = 0;
		
		switch(this.m_Type)
		{
			case eStateTimerType.Paralysis:
				CalcAdd = ActiveSkillCalc.CalcFrame(Data, eStatusEffectTimeChangeType.Paralyze, true);
				CalcAdd2 = PassiveSkillCalc.CalcFrame(Data, eStatusEffectTimeChangeType.Paralyze, false);
			break;
			case eStateTimerType.Blindness:
				CalcAdd = ActiveSkillCalc.CalcFrame(Data, eStatusEffectTimeChangeType.Blindness, true);
				CalcAdd2 = PassiveSkillCalc.CalcFrame(Data, eStatusEffectTimeChangeType.Blindness, false);
			break;
			case eStateTimerType.HoldSubSkill:
			case eStateTimerType.HoldSplSkill:
				CalcAdd = ActiveSkillCalc.CalcFrame(Data, eStatusEffectTimeChangeType.Hold, true);
				CalcAdd2 = PassiveSkillCalc.CalcFrame(Data, eStatusEffectTimeChangeType.Hold, false);
			break;
			case eStateTimerType.AtkUP:
			case eStateTimerType.GrdUP:
			case eStateTimerType.SpdUP:
			case eStateTimerType.CriUP:
				CalcAdd = ActiveSkillCalc.CalcFrame(Data, eStatusEffectTimeChangeType.StatusUP, true);
				CalcAdd2 = PassiveSkillCalc.CalcFrame(Data, eStatusEffectTimeChangeType.StatusUP, false);
			break;
			case eStateTimerType.AtkDown:
			case eStateTimerType.GrdDown:
			case eStateTimerType.SpdDown:
			case eStateTimerType.CriDown:
				CalcAdd = ActiveSkillCalc.CalcFrame(Data, eStatusEffectTimeChangeType.StatusDown, true);
				CalcAdd2 = PassiveSkillCalc.CalcFrame(Data, eStatusEffectTimeChangeType.StatusDown, false);
			break;
		}
		// The sum is clamped to at least 1 and written back into the stored effect's EffectFrame;
		// for example, 120 − 30 − 100 = −10 becomes 1.
		int	Frame = this.m_SkillEffectData.EffectFrame + CalcAdd + CalcAdd2;
		if(Frame <= 0)
		{
			Frame = 1;
		}
		this.m_SkillEffectData.EffectFrame = Frame;
		
		return Frame;
	}
	//------------------------------
	public bool ComboCheck()
	{
		// Returns false when the enemy has an active paralysis timer, is in a damage condition, or
		// has HP at or below 0.
		BattleChara	Enemy = this.m_Parent.GetEnemy();
		if(Enemy.GetStatus().GetStateTimer(eStateTimerType.Paralysis).IsEnable() == true ||
			Enemy.GetCond().CondIsDmg() == true ||
			0 >= Enemy.GetStatus().HP)
		{
			return false;
		}
		return true;
	}

//----------------------------------
	public void Exec()
	{
		// Keeping the value from before the tick makes the end handling run only on the update
		// when the timer crosses from above zero to zero, not on every later update.
		float	PreTimer = this.m_Timer;
		this.Tick();
		switch(this.m_Type)
		{
			case eStateTimerType.Paralysis:
				this.ParalysisExec();
			break;
			case eStateTimerType.ComboHit:
				if(this.ComboCheck() == false)
				{
					// Resets this ComboHit timer through the parent's status with null effect
					// data.
					this.m_Parent.GetStatus().SetStateTimer(eStateTimerType.ComboHit, null);
				}
			break;
		}
		if(this.m_Timer <= 0 && 0 < PreTimer)
		{
			this.TimerEndExec();
		}
	}
	//------------------------------
	private void Tick()
	{
		// Subtracts the frames elapsed this update; Exec compares the result against zero to
		// detect the end.
		m_Timer -= GameDefine.ElapsedFrame;
		m_Timer = CommonFunc.ReturnBig(0,m_Timer);
	}
	//------------------------------
	private void TimerEndExec()
	{
		if(this.m_SkillEffectData == null)
		{
			return;
		}

        // Runs the effect's zero-timer processing; it can leave m_SkillEffectData null, so the
        // check below is needed.
        BattleSkillCalc.TimerOfZeroExec( this );

		if(this.m_SkillEffectData == null)
		{//サブスキルやスペシャルを使った時の状態異常処理からその時使われたスキルのディレイが0以下の場合は無くなる
			return;
		}
		// For a repeat, ForceInit is true so the four guarded types can restart even though they
		// are still active, and InitCount is false so the count carries on; for example, a count
		// of 0 becomes 1 after the first restart.
		if(this.m_SkillEffectData.CheckLoop(this.m_LoopCount, (this.m_Type == eStateTimerType.ComboHit ? true : false)) == true)
		{
			this.SetTimer(this.m_SkillEffectData, false, true);
			this.m_LoopCount++;
		}
		else
		{
			// The effect is finished and the timer is inactive; the animation is changed only if
			// the parent is in NORMAL condition.
			this.m_SkillEffectData = null;

			if(this.m_Parent.GetCond().Cond != eCond.NORMAL)
			{
				return;
			}
			switch(this.m_Type)
			{
				case eStateTimerType.Paralysis:
				case eStateTimerType.Blindness:
				case eStateTimerType.HoldSubSkill:
				case eStateTimerType.HoldSplSkill:
				case eStateTimerType.DmgOfTime:
					if(this.m_Parent.GetStatus().isNowBadStatus == false)
					{
						// Returns to the normal animation only when no bad status remains, so
						// another running status effect keeps the damage pose.
						this.m_Parent.PlayAnim(E_ANIM.NORMAL, true);
					}
				break;
			}
		}
	}
	//------------------------------
	private void ParalysisExec()
	{
		// While time remains, the parent is forced into PARALISYS; once time runs out, it is set
		// back to NORMAL only if it is still in PARALISYS, so a condition set by something else in
		// the meantime is not overwritten.
		if(0 < this.m_Timer)
		{
			if(this.m_Parent.GetCond().Cond != eCond.PARALISYS)
			{
				this.m_Parent.GetCond().ChangeCond(eCond.PARALISYS);
			}
		}
		else
		{
			if(this.m_Parent.GetCond().Cond == eCond.PARALISYS)
			{
				this.m_Parent.GetCond().ChangeCond(eCond.NORMAL);
			}
		}
	}
	//------------------------------
	public bool IsEnable()
	{
		if(this.m_SkillEffectData == null)
		{
			return false;
		}
		return true;
	}
	
//----------------------------------
	public void SaveData(ref TimerSaveData Data)
	{
		Data.m_Type = this.m_Type;
		Data.m_SkillEffectData = this.m_SkillEffectData;
		// The timer is stored as an int through BattleSave.float2int, and LoadData converts it
		// back with int2float.
		Data.m_Timer = BattleSave.float2int(this.m_Timer);
		Data.m_LoopCount = this.m_LoopCount;
	}
	//------------------------------
	public void LoadData(TimerSaveData Data)
	{
		// Loading also overwrites the timer type, unlike every other path after construction.
		this.m_Type = Data.m_Type;
		this.m_SkillEffectData = Data.m_SkillEffectData;
		this.m_Timer = BattleSave.int2float(Data.m_Timer);
		this.m_LoopCount = Data.m_LoopCount;
	}
}
/// <summary>
/// Stats and skills for one sub-character slot; isEnable stays false until SetData or SetDebugData
/// assigns a monster type.
/// </summary>
public class BattleSubChara
{
	#region パラメータ

	private SStatusData						m_Now;
	/// <summary>
	/// m_Now starts equal to m_Base; Load can later replace both of them independently.
	/// </summary>
	private SStatusData						m_Base;
	
	
	/// <summary>
	/// Rebuilt on each SetData or SetDebugData from equipment, monster passives and both op names.
	/// </summary>
	private BattlePassiveSkillCalc			m_PassiveSkillCalc;
	
	private int								m_SkillLv;
	/// <summary>
	/// An index into SkillTbl rather than a skill ID; GetSkillData resolves it.
	/// </summary>
	private int								m_SkillList;
	
	private int[]							m_Equip = null;

	private string							m_OwnerName = null;
	
	/// <summary>
	/// -1 means no monster is assigned; isEnable tests for a value of 0 or more.
	/// </summary>
	private int								m_MonsterType = -1;

	private int								m_HeadOPName = -1;
	private int								m_TailOPName = -1;
	private string							m_FusionOPName = string.Empty;

	#endregion
//------------------------------
	public BattleSubChara()
	{
	}
	
//------------------------------
	public int skillLv
	{
		get { return this.m_SkillLv; }
	}
	//------------------------------
	public int skillList
	{
		get { return this.m_SkillList; }
	}
	//------------------------------
	public float AtkBase
	{
		get { return this.m_Now.AtkBase; }
	}
	//------------------------------
	public float Critical
	{
		get { return this.m_Now.Critical; }
	}
	//------------------------------
	public int LV
	{
		get { return this.m_Now.LV; }
	}
	//------------------------------
	public int monsterType
	{
		get { return this.m_MonsterType; }
	}
	//------------------------------
	public int headOPName
	{
		get { return this.m_HeadOPName; }
	}
	//------------------------------
	public int tailOPName
	{
		get { return this.m_TailOPName; }
	}
	//------------------------------
	public string fusionOPName
	{
		get { return this.m_FusionOPName; }
	}
	//------------------------------
	public int[] equip
	{
		get{ return this.m_Equip; }
	}
	//------------------------------
	public string ownerName
	{
		get{ return this.m_OwnerName; }	//Sync Monster
	}
	//------------------------------
	public bool isEnable
	{
		get{ return (0 <= this.m_MonsterType); }
	}

//------------------------------
	public void SetData(int SubNo, MonsterInfo Info)
	{
		if(Info == null)
		{
			this.SetDebugData(SubNo);
			return;
		}
		
		// BattleSetting entries for sub slots are offset by 2, so slot SubNo reads entry SubNo +
		// 2.
		this.m_OwnerName = BattleSetting.GetBattleData(SubNo + 2).m_OwnerName;

		MonsterData	Data = MonsterTbl.Instance.GetData(Info.type);

		this.m_MonsterType = Info.type;
		this.m_Base.LV = Info.level;
		// Base HP comes from the maximum state, while the other base stats come from the current
		// state.
		this.m_Base.HP = Info.state_max.HP;
		this.m_Base.Critical = Info.state_now.Critical;
		this.m_Base.Speed = Info.state_now.Speed;
		this.m_Base.AtkBase = Info.state_now.Attack;
		this.m_Base.GuardBase = Info.state_now.Guard;
		this.m_Base.RegioDmgADJ = new float[4];
		this.m_Base.RegioDmgADJ[0] = (float)Data.RegioADJ[0];
		this.m_Base.RegioDmgADJ[1] = (float)Data.RegioADJ[1];
		this.m_Base.RegioDmgADJ[2] = (float)Data.RegioADJ[2];
		this.m_Base.RegioDmgADJ[3] = (float)Data.RegioADJ[3];
		
		// The current stats copy the base and then take the current HP; for example, a max of 500
		// and current 320 give base HP 500 and now HP 320.
		this.m_Now = this.m_Base;
		this.m_Now.HP = Info.state_now.HP;
		
		this.m_Equip = Info.equip.GetArray();
		
		//Sync Monster
		this.m_HeadOPName = Info.op_name_head;
		this.m_TailOPName = Info.op_name_tail;
		this.m_FusionOPName = Info.GetOpNameFusion();
		
		// Equipment skills are added with false, while monster passives and op-name skills are
		// added with true; item IDs not found in ItemTbl are skipped.
		this.m_PassiveSkillCalc = new BattlePassiveSkillCalc();
		int[]	ItemIDs = Info.equip.GetArray();
		if(ItemIDs != null)
		{
			for(int i=0; i<ItemIDs.Length; i++)
			{
				ItemData	Item = ItemTbl.GetData(ItemIDs[i]);
				if(Item == null)
				{
					continue;
				}
				for(int j=0; j<Item.Equip.BtlSkill.Length; j++)
				{
					this.m_PassiveSkillCalc.AddSkill(Item.Equip.BtlSkill[j].SkillID, Item.Equip.BtlSkill[j].LV, false);
				}
			}
		}
		if(Info.passive_btl != null)
		{
			for(int i=0; i<Info.passive_btl.Length; i++)
			{
				this.m_PassiveSkillCalc.AddSkill(Info.passive_btl[i].SkillID, Info.passive_btl[i].Level, true);
			}
		}
		OpNameData	HeadOpName = OpHeadNameTbl.GetData(this.m_HeadOPName);
		if(HeadOpName != null)
		{
			this.m_PassiveSkillCalc.AddSkill(HeadOpName.BtlSkillID, HeadOpName.BtlSkillLV, true);
		}
		OpNameData	TailOpName = OpHeadNameTbl.GetData(this.m_TailOPName);
		if(TailOpName != null)
		{
			this.m_PassiveSkillCalc.AddSkill(TailOpName.BtlSkillID, TailOpName.BtlSkillLV, true);
		}
		
		this.m_SkillLv = 1;
		// Starts from the normal attack. Slots below 2 use the SupportAttackChange effects and the
		// others use FriendAttackChange. Because the Special check comes second, it wins when both
		// effects are present, and a negative skill ID leaves the previous choice in place.
		this.m_SkillList = SkillTbl.Instance.GetIndex(Info.skill.Normal);
		if(SubNo < 2)
		{
			if(this.m_PassiveSkillCalc.CheckPassiveSkillEffect(ePassiveBtlSkillEffect.SupportAttackChange_SubAtk) == true &&
				0 <= Info.skill.Subserve)
			{
				this.m_SkillList = SkillTbl.Instance.GetIndex(Info.skill.Subserve);
			}
			if(this.m_PassiveSkillCalc.CheckPassiveSkillEffect(ePassiveBtlSkillEffect.SupportAttackChange_SplAtk) == true &&
				0 <= Info.skill.Special)
			{
				this.m_SkillList = SkillTbl.Instance.GetIndex(Info.skill.Special);
			}
		}
		else
		{
			if(this.m_PassiveSkillCalc.CheckPassiveSkillEffect(ePassiveBtlSkillEffect.FriendAttackChange_SubAtk) == true &&
				0 <= Info.skill.Subserve)
			{
				this.m_SkillList = SkillTbl.Instance.GetIndex(Info.skill.Subserve);
			}
			if(this.m_PassiveSkillCalc.CheckPassiveSkillEffect(ePassiveBtlSkillEffect.FriendAttackChange_SplAtk) == true &&
				0 <= Info.skill.Special)
			{
				this.m_SkillList = SkillTbl.Instance.GetIndex(Info.skill.Special);
			}
		}
		SSkillData	Data2 = SkillTbl.Instance.GetDataFromIndex(this.m_SkillList);
		// Preloads the hit and sub-hit effect prefabs for the chosen skill.
		BattleCommon.Instance.GetBattleEffectManage().LoadEffectPrefab(Data2.HitEffectID);
 		BattleCommon.Instance.GetBattleEffectManage().LoadEffectPrefab(Data2.SubHitEffectID);
	}
	//------------------------------
	public void SetDebugData(int SubNo)
	{
		// Returns when the configured monster ID is negative, which leaves the slot disabled.
		if(BattleSetting.GetBattleData(2 + SubNo).m_MonsterID < 0)
		{
			return;
		}
		
		this.m_OwnerName = "DebugUser" + SubNo.ToString();

		MonsterData	Data = MonsterTbl.Instance.GetData(BattleSetting.GetBattleData(2 + SubNo).m_MonsterID);
		
		this.m_MonsterType = BattleSetting.GetBattleData(2 + SubNo).m_MonsterID;
		this.m_Base.LV = BattleSetting.GetBattleData(2 + SubNo).m_Level;
		this.m_Equip = BattleSetting.GetBattleData(2 + SubNo).m_EquipItemID;
		// The configured level is capped at the monster's MaxLV before base stats are read for
		// that level.
		if(Data.MaxLV < this.m_Base.LV)
		{
			this.m_Base.LV = Data.MaxLV;
		}
		
		MonsterBaseState	BaseState = MonsterTbl.Instance.GetBaseStateData(BattleSetting.GetBattleData(2 + SubNo).m_MonsterID, this.m_Base.LV);
		this.m_Base.HP = BaseState.HP;
		this.m_Base.Critical = BaseState.Critical;
		this.m_Base.Speed = BaseState.Speed;
		this.m_Base.AtkBase = BaseState.AtkBase;
		this.m_Base.GuardBase = BaseState.GrdBase;
		this.m_Base.RegioDmgADJ = new float[4];
		this.m_Base.RegioDmgADJ[0] = (float)Data.RegioADJ[0];
		this.m_Base.RegioDmgADJ[1] = (float)Data.RegioADJ[1];
		this.m_Base.RegioDmgADJ[2] = (float)Data.RegioADJ[2];
		this.m_Base.RegioDmgADJ[3] = (float)Data.RegioADJ[3];
		
		//Sync Monster
		this.m_HeadOPName = BattleSetting.GetBattleData(2 + SubNo).m_HeadOPName;
		this.m_TailOPName = BattleSetting.GetBattleData(2 + SubNo).m_TailOPName;

		this.m_PassiveSkillCalc = new BattlePassiveSkillCalc();
		OpNameData	HeadOpName = OpHeadNameTbl.GetData(this.m_HeadOPName);
		if(HeadOpName != null)
		{
			this.m_PassiveSkillCalc.AddSkill(HeadOpName.BtlSkillID, HeadOpName.BtlSkillLV, true);
			// Each op name adds a flat bonus plus a percentage of the current value; for example,
			// HP 1000 with 50 flat and 10% becomes 1000 + 50 + 100 = 1150. The head bonus is
			// applied first, so the tail percentage works on the boosted value.
			this.m_Base.HP += HeadOpName.BaseDirectHP + (int)(this.m_Base.HP*(float)HeadOpName.BaseHP/100f);
			this.m_Base.Critical += HeadOpName.BaseDirectCri + (this.m_Base.Critical*(float)HeadOpName.BaseCri/100f);
			this.m_Base.Speed += HeadOpName.BaseDirectSpd + (this.m_Base.Speed*(float)HeadOpName.BaseSpd/100f);
			this.m_Base.AtkBase += HeadOpName.BaseDirectAtk + (this.m_Base.AtkBase*(float)HeadOpName.BaseAtk/100f);
			this.m_Base.GuardBase += HeadOpName.BaseDirectGrd + (this.m_Base.GuardBase*(float)HeadOpName.BaseGrd/100f);
		}
		OpNameData	TailOpName = OpHeadNameTbl.GetData(this.m_TailOPName);
		if(TailOpName != null)
		{
			this.m_PassiveSkillCalc.AddSkill(TailOpName.BtlSkillID, TailOpName.BtlSkillLV, true);
			this.m_Base.HP += TailOpName.BaseDirectHP + (int)(this.m_Base.HP*(float)TailOpName.BaseHP/100f);
			this.m_Base.Critical += TailOpName.BaseDirectCri + (this.m_Base.Critical*(float)TailOpName.BaseCri/100f);
			this.m_Base.Speed += TailOpName.BaseDirectSpd + (this.m_Base.Speed*(float)TailOpName.BaseSpd/100f);
			this.m_Base.AtkBase += TailOpName.BaseDirectAtk + (this.m_Base.AtkBase*(float)TailOpName.BaseAtk/100f);
			this.m_Base.GuardBase += TailOpName.BaseDirectGrd + (this.m_Base.GuardBase*(float)TailOpName.BaseGrd/100f);
		}
		BattleCharaData	CharaData = BattleSetting.GetBattleData(2 + SubNo);
		if(CharaData.m_EquipItemID != null)
		{
			for(int i=0; i<CharaData.m_EquipItemID.Length; i++)
			{
				ItemData	Item = ItemTbl.GetData(CharaData.m_EquipItemID[i]);
				if(Item == null)
				{
					continue;
				}
				// Unlike SetData, this path adds flat equipment stats to the base as well as the
				// equipment skills.
				this.m_Base.HP += Item.Equip.Base.HP;
				this.m_Base.Critical += Item.Equip.Base.Critical;
				this.m_Base.Speed += Item.Equip.Base.Speed;
				this.m_Base.AtkBase += Item.Equip.Base.Attack;
				this.m_Base.GuardBase += Item.Equip.Base.Guard;
				for(int j=0; j<Item.Equip.BtlSkill.Length; j++)
				{
					this.m_PassiveSkillCalc.AddSkill(Item.Equip.BtlSkill[j].SkillID, Item.Equip.BtlSkill[j].LV, false);
				}
			}
		}
		for(int i=0; i<Data.BtlPassiveSkill.Length; i++)
		{
			this.m_PassiveSkillCalc.AddSkill(Data.BtlPassiveSkill[i], 1, true);
		}
		// Adds one extra passive skill from the BattleSetting arrays at index 2 + SubNo.
		this.m_PassiveSkillCalc.AddSkill(BattleSetting.debugBtlPassiveSkillID[2+SubNo], BattleSetting.debugBtlPassiveSkillLV[2+SubNo], true);
		
		
		// There is no separate current HP here, so the sub-character starts at its full base HP.
		this.m_Now = this.m_Base;

		this.m_SkillLv = 1;
		this.m_SkillList = SkillTbl.Instance.GetIndex(Data.AtkSkill);
		if(SubNo < 2)
		{
			if(this.m_PassiveSkillCalc.CheckPassiveSkillEffect(ePassiveBtlSkillEffect.SupportAttackChange_SubAtk) == true &&
				0 <= Data.SubSkill)
			{
				this.m_SkillList = SkillTbl.Instance.GetIndex(Data.SubSkill);
			}
			if(this.m_PassiveSkillCalc.CheckPassiveSkillEffect(ePassiveBtlSkillEffect.SupportAttackChange_SplAtk) == true &&
				0 <= Data.SplSkill)
			{
				this.m_SkillList = SkillTbl.Instance.GetIndex(Data.SplSkill);
			}
		}
		else
		{
			if(this.m_PassiveSkillCalc.CheckPassiveSkillEffect(ePassiveBtlSkillEffect.FriendAttackChange_SubAtk) == true &&
				0 <= Data.SubSkill)
			{
				this.m_SkillList = SkillTbl.Instance.GetIndex(Data.SubSkill);
			}
			if(this.m_PassiveSkillCalc.CheckPassiveSkillEffect(ePassiveBtlSkillEffect.FriendAttackChange_SplAtk) == true &&
				0 <= Data.SplSkill)
			{
				this.m_SkillList = SkillTbl.Instance.GetIndex(Data.SplSkill);
			}
		}
	}

//------------------------------
	public BattlePassiveSkillCalc passiveSkillCalc
	{
		get{ return this.m_PassiveSkillCalc; }
	}
	//------------------------------
	public SSkillData GetSkillData()
	{
		return SkillTbl.Instance.GetDataFromIndex(this.m_SkillList);
	}
	
//------------------------------
	public SStatusData NowStatusData
	{
		get{ return this.m_Now; }
	}
	//------------------------------
	public SStatusData BaseStatusData
	{
		get{ return this.m_Base; }
	}

//------------------------------
	public void Load(LogStatusData Now, LogStatusData Base)
	{
		// Restores both current and base stats from the logged data.
		Now.Load(ref this.m_Now);
		Base.Load(ref this.m_Base);
	}
	//------------------------------
	public int GetMonsterBaseType()
	{
		return MonsterTbl.Instance.GetData(this.m_MonsterType).BaseType;
	}
}
