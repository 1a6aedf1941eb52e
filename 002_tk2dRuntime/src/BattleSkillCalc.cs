/*
 * Runs the effects of skills during a battle, working on the fighters in the shared s_Fgt array,
 * which is indexed by side. Init fills a 30-slot handler table keyed by eSkillEffect, and it must
 * run before SkillCalcMain, SkillEffectCalc or TimerOfZeroExec. Exit drops both references.
 * SkillCalcMain builds three effect entries from one skill and sends each through SkillEffectCalc.
 * SkillEffectCalc checks the index, skips null handlers and skips targets with no HP before it
 * invokes a handler. TimerOfZeroExec is called with a state timer and runs that timer's
 * damage-over-time, regeneration or combo-hit step. Heal restores HP and writes a battle log
 * entry.
 */
using UnityEngine;
using System;

public class BattleSkillCalc : BattleSkillCalcBase
{
	// 初期化
	public static void Init()
	{
		// Caches the fighter array from BattleCommon. Every handler in the four calc classes
		// indexes it by Data.Active and Data.Passive.
		s_Fgt = BattleCommon.Instance.GetFgtArray();

		// The size 30 must cover every eSkillEffect value used as an index. SkillEffectCalc rejects
		// types outside 0..29, so a new type at 30 or above would be ignored silently.
		s_SkillEffectCalcFunc = new SkillEffectCalcFunc[30];
		// Slots set to null here (None, ExpUP, GoldUP) do nothing when dispatched, and so does any
		// slot left unassigned, because SkillEffectCalc returns on a null entry.
		s_SkillEffectCalcFunc[(int)eSkillEffect.None] = null;
		s_SkillEffectCalcFunc[(int)eSkillEffect.Attack] = BattleSkillCalcAttack.Attack;
		s_SkillEffectCalcFunc[(int)eSkillEffect.Heal] = Heal;
		s_SkillEffectCalcFunc[(int)eSkillEffect.DirectDMG] = BattleSkillCalcAttack.DirectDmg;
		s_SkillEffectCalcFunc[(int)eSkillEffect.RecoverState] = BattleSkillCalcStatus.RecoverState;
		s_SkillEffectCalcFunc[(int)eSkillEffect.Paralyze] = BattleSkillCalcStatus.Paralysis;
		s_SkillEffectCalcFunc[(int)eSkillEffect.Blindness] = BattleSkillCalcStatus.Blindness;
		s_SkillEffectCalcFunc[(int)eSkillEffect.Hold] = BattleSkillCalcStatus.Hold;
		s_SkillEffectCalcFunc[(int)eSkillEffect.DmgOfTime] = BattleSkillCalcStatus.DmgOfTime;
		s_SkillEffectCalcFunc[(int)eSkillEffect.Regenerate] = BattleSkillCalcStatus.Regenerate;
		s_SkillEffectCalcFunc[(int)eSkillEffect.AtkUP] = BattleSkillCalcParameter.AtkUp;
		s_SkillEffectCalcFunc[(int)eSkillEffect.GrdUP] = BattleSkillCalcParameter.GrdUp;
		s_SkillEffectCalcFunc[(int)eSkillEffect.SpdUP] = BattleSkillCalcParameter.SpdUp;
		s_SkillEffectCalcFunc[(int)eSkillEffect.CriUP] = BattleSkillCalcParameter.CriUp;
		s_SkillEffectCalcFunc[(int)eSkillEffect.AllUP] = BattleSkillCalcParameter.AllUp;
		s_SkillEffectCalcFunc[(int)eSkillEffect.AtkDown] = BattleSkillCalcParameter.AtkDown;
		s_SkillEffectCalcFunc[(int)eSkillEffect.GrdDown] = BattleSkillCalcParameter.GrdDown;
		s_SkillEffectCalcFunc[(int)eSkillEffect.SpdDown] = BattleSkillCalcParameter.SpdDown;
		s_SkillEffectCalcFunc[(int)eSkillEffect.CriDown] = BattleSkillCalcParameter.CriDown;
		s_SkillEffectCalcFunc[(int)eSkillEffect.AllDown] = BattleSkillCalcParameter.AllDown;
		s_SkillEffectCalcFunc[(int)eSkillEffect.Shield] = BattleSkillCalcStatus.Shield;
		s_SkillEffectCalcFunc[(int)eSkillEffect.FixState] = BattleSkillCalcStatus.FixState;
		s_SkillEffectCalcFunc[(int)eSkillEffect.Counter] = BattleSkillCalcStatus.Counter;
		s_SkillEffectCalcFunc[(int)eSkillEffect.Dodge] = BattleSkillCalcStatus.Dodge;
		s_SkillEffectCalcFunc[(int)eSkillEffect.ComboHit] = BattleSkillCalcAttack.ComboHit;
		s_SkillEffectCalcFunc[(int)eSkillEffect.ContinuumAttack] = BattleSkillCalcAttack.ContinuumAttack;
		s_SkillEffectCalcFunc[(int)eSkillEffect.ExpUP] = null;
		s_SkillEffectCalcFunc[(int)eSkillEffect.GoldUP] = null;
		s_SkillEffectCalcFunc[(int)eSkillEffect.CreateHitEffect] = CreateHitEffect;
	}

	// 解放
	public static void Exit()
	{
		// After Exit, both statics are null, so Init must run again before any handler here is
		// called.
		s_Fgt = null;
		s_SkillEffectCalcFunc = null;
	}

	//-----------------------------------------
	// 行動スキル（魔導具・特殊含む）計算メイン
	//-----------------------------------------
	public static void SkillCalcMain(int Active, int SubNo)
	{
		// A fighter with zero or negative HP performs nothing, so a skill still queued after death
		// is dropped.
		if (0 >= s_Fgt[Active].GetStatus().HP)
		{
			return;
		}
		
		// Every skill row carries exactly three effect slots, numbered 1 to 3, and each slot
		// becomes one entry.
		SkillEffectCalcData[] EffectDataArr = new SkillEffectCalcData[3];
		SSkillData skillData = s_Fgt[Active].GetNowAtkData();
		// A negative SubNo means the fighter's own current action skill. SubNo 0 or higher
		// replaces it with the skill in that sub chara's skillList.
		if (0 > SubNo)
		{//行動スキル
			// The angle check applies only when Active is 1 and the skill uses RotRange. If the
			// rotation difference is outside the allowed arc, all three effects are skipped.
			if (skillData.EnemyHitCheckType == eHitCheckType.RotRange && Active == 1)
			{
				float rotSub = DmgCalc.GetRotSub(); 
				if (!CheckEnemyHitAngleIn(rotSub, skillData.EnemyHitCheckAngleBase, skillData.EnemyHitCheckAngle))
				{
					return;
				}
			}
		}
		else
		{//サポートスキル（魔導具）
			skillData = SkillTbl.Instance.GetDataFromIndex(s_Fgt[Active].GetStatus().GetSubCharaData(SubNo).skillList);
		}

		// All three entries share the skill ID, category, flags and SubNo. Only the effect type,
		// target, frame and options differ between them.
		EffectDataArr[0] = new SkillEffectCalcData(skillData.SkillID, skillData.Category, Active, skillData.SkillEffectType1, skillData.SkillEffectTarget1, skillData.SkillEffectFrame1, skillData.SkillEffectOpt1, skillData.Flag, SubNo);
		EffectDataArr[1] = new SkillEffectCalcData(skillData.SkillID, skillData.Category, Active, skillData.SkillEffectType2, skillData.SkillEffectTarget2, skillData.SkillEffectFrame2, skillData.SkillEffectOpt2, skillData.Flag, SubNo);
		EffectDataArr[2] = new SkillEffectCalcData(skillData.SkillID, skillData.Category, Active, skillData.SkillEffectType3, skillData.SkillEffectTarget3, skillData.SkillEffectFrame3, skillData.SkillEffectOpt3, skillData.Flag, SubNo);

		// Effects run in slot order and a miss ends the loop. For example, a debuff in slot 2 is
		// applied only if the attack in slot 1 hit. When ChangeTarget returns true, the same entry
		// is calculated once more, and a miss on that pass also ends the loop.
		for (int i = 0; i < EffectDataArr.Length; ++i)
		{
			SkillEffectCalc(EffectDataArr[i]);
			if (EffectDataArr[i].isMiss)
			{
				return;
			}

			if (EffectDataArr[i].ChangeTarget())
			{
				SkillEffectCalc(EffectDataArr[i]);
				if (EffectDataArr[i].isMiss)
				{
					return;
				}
			}
		}
	}

	// 指定角度に敵がいるかチェック
	public static bool CheckEnemyHitAngleIn(float rotSub, float checkAngBase, float checkAng)
	{
		// The check accepts two windows, centred on 180 minus the base and 180 plus the base.
		// Example: base 30 and angle 40 give a half-width of 20, so rotSub is accepted in 130..170
		// or 190..230.
		float angle = checkAng * 0.5f;	// +-で考えるのでぶんかつ

		float checkAngPlus = 180 - checkAngBase;
		float checkAngMinus = 180 + checkAngBase;

		if ((checkAngPlus - angle <= rotSub) && (rotSub <= checkAngPlus + angle))
		{
			return true;
		}
		if ((checkAngMinus - angle <= rotSub) && (rotSub <= checkAngMinus + angle))
		{
			return true;
		}

		return false;
	}

	//------------------------
	// タイマー時限実行
	//------------------------
	public static void TimerOfZeroExec(BattleCharaTimer Timer)
	{
		// The timer carries the effect data that was stored when its state was set, so options and
		// the skill ID come from the original skill.
		SkillEffectCalcData skillData = Timer.skillEffectData;
		float DmgRate = 1;

		switch (skillData.Type)
		{
			// Damage-over-time ticks go through DirectDmg as DOT damage. That skips the hit roll
			// and the shield, and applies the DOT passives instead.
			case (int)eSkillEffect.DmgOfTime:
				BattleSkillCalcAttack.DirectDmg(skillData, true,false);
				break;

			case (int)eSkillEffect.Regenerate:
				Heal(skillData, true);
				break;
			case (int)eSkillEffect.ComboHit:
				// Example: with Opt[3] 500, loopCount 0 gives a rate of 1.05 and loopCount 2 gives
				// 1.15. The false argument turns off the dodge and counter checks for timed hits.
				DmgRate = 1.0f + (Timer.loopCount + 1) * (float)skillData.Opt[3] / 10000; // よく分からないけど、一応計算は残しておく
				BattleSkillCalcAttack.Attack(skillData, DmgRate, false);
				break;
			default:
				// Other effect types reach here when a ComboHit timer holds their data. For
				// example, a ContinuumAttack from a sub monster is stored through ComboHit with
				// its own Type.
				if (Timer.type == eStateTimerType.ComboHit)
				{
					DmgRate = 1.0f + (Timer.loopCount + 1) * (float)skillData.Opt[3] / 10000; // よく分からないけど、一応計算は残しておく
					BattleSkillCalcAttack.Attack(skillData, DmgRate, false);
				}
				break;
		}
	}


	//-----------------
	// エフェクト計算
	//-----------------
	public static void SkillEffectCalc(SkillEffectCalcData Data)
	{
		// This range check guards the 30-entry table, so a type outside 0..29 is ignored.
		if (Data.Type < 0 || 30 <= Data.Type)
		{
			return;
		}

		if (s_SkillEffectCalcFunc[Data.Type] == null)
		{
			return;
		}

		// The target is Data.Passive, so an effect aimed at a fighter already at zero HP is
		// skipped.
		if (0 < s_Fgt[Data.Passive].GetStatus().HP)
		{
			s_SkillEffectCalcFunc[Data.Type].Invoke(Data);
		}
	}


	/* -----------------
		回復
	   ----------------- */
	public static void Heal(SkillEffectCalcData Data)
	{
		Heal(Data, false);
	}
	public static void Heal(SkillEffectCalcData Data, bool isRegenerate)
	{
		// GetChangeHP derives the amount from the target's BaseHP, so percentage-style values
		// scale with that fighter.
		int addHP = Data.GetChangeHP(s_Fgt[Data.Passive].GetStatus().BaseHP);

		s_Fgt[Data.Passive].GetStatus().AddHP(addHP);
		s_Fgt[Data.Passive].EffectMgr.CreateHealHPDisp(addHP, isRegenerate);	// HP回復

		// ログ
		eBattleLogOwner owner = eBattleLogOwner.Player;
		// Active 1 is logged as the enemy. Other actions are logged as the player, or as Sub01
		// offset by SubMonster for a support skill; for example, SubMonster 2 logs as Sub01 + 2.
		if (Data.Active == 1)
		{
			owner = eBattleLogOwner.Enemy;
		}
		else
		{
			if (0 <= Data.SubMonster)
			{
				owner = eBattleLogOwner.Sub01 + Data.SubMonster;
			}
		}
		eBattleLogType type = eBattleLogType.Heal;
		// Regeneration ticks from TimerOfZeroExec get their own log type, so they can be told
		// apart from direct heals.
		if (isRegenerate)
		{
			type = eBattleLogType.Regenerate;
		}
		BattleLog.AddLog(type, owner, Data.SkillID);
	}

	/* -----------------
		エフェクト作成
	   ----------------- */
	public static void CreateHitEffect(SkillEffectCalcData Data)
	{
		// 条件ステップ用は共通関数で処理
		CondStepCommon.CreateHitEffect(Data);
	}
}
