/*
 * Sets status ailments and defensive states on Data.Passive by storing the effect data in that
 * fighter's state timers. The ailments Paralysis, Blindness, Hold and DmgOfTime need IsFixState to
 * be false, a successful CheckExecSplEffect roll and no matching resist passive. DmgOfTime tests
 * resistance before the roll, and the others roll first. Regenerate, Counter, Dodge and Shield
 * need only IsFixState, while FixState has no check. The attack calc reads these timers for dodge,
 * counter, shield, paralysis and blindness, and TimerOfZeroExec uses the stored data for DOT and
 * regeneration ticks.
 */
using UnityEngine;

public class BattleSkillCalcStatus : BattleSkillCalcBase
{
	/* -------
		麻痺
	   ------- */
	public static void Paralysis(SkillEffectCalcData Data)
	{
		if (IsFixState(Data))
		{
			return;
		}

		// HIT発動確認
		if (!Data.CheckExecSplEffect())
		{
			return;
		}

		BattleCharaStatus passiveStatus = s_Fgt[Data.Passive].GetStatus();
		if (passiveStatus.passiveSkillCalc.IsResist(ePassiveBtlSkillEffect.ResistParalyze))
		{// レベル上限
			return;
		}

		passiveStatus.SetStateTimer(eStateTimerType.Paralysis, Data);
		// Paralysis also resets the target's condition to 0, which drops the action in progress
		// and returns the target to its normal skill.
		s_Fgt[Data.Passive].GetCond().ChangeCond(0);	// 通常スキルにする
	}

	/* -------
		暗闇
	   ------- */
	public static void Blindness(SkillEffectCalcData Data)
	{
		if (IsFixState(Data))
		{
			return;
		}

		// HIT発動確認
		if (!Data.CheckExecSplEffect())
		{
			return;
		}

		BattleCharaStatus passiveStatus = s_Fgt[Data.Passive].GetStatus();
		if (passiveStatus.passiveSkillCalc.IsResist(ePassiveBtlSkillEffect.ResistBlindness))
		{// レベル上限
			return;
		}
		passiveStatus.SetStateTimer(eStateTimerType.Blindness, Data);
	}

	/* -------
		束縛
	   ------- */
	public static void Hold(SkillEffectCalcData Data)
	{
		if (IsFixState(Data))
		{
			return;
		}

		// HIT発動確認
		if (!Data.CheckExecSplEffect())
		{
			return;
		}

		BattleCharaStatus passiveStatus = s_Fgt[Data.Passive].GetStatus();
		if (passiveStatus.passiveSkillCalc.IsResist(ePassiveBtlSkillEffect.ResistHold))
		{// レベル上限
			return;
		}
		// HoldType selects which skill group is locked: All sets both timers, and any other value
		// sets none.
		switch (Data.HoldType)
		{
			case eSkillHoldType.Sub:
				passiveStatus.SetStateTimer(eStateTimerType.HoldSubSkill, Data);
				break;
			case eSkillHoldType.Spl:
				passiveStatus.SetStateTimer(eStateTimerType.HoldSplSkill, Data);
				break;
			case eSkillHoldType.All:
				passiveStatus.SetStateTimer(eStateTimerType.HoldSubSkill, Data);
				passiveStatus.SetStateTimer(eStateTimerType.HoldSplSkill, Data);
				break;
		}
	}


	/* ----------------
		継続ダメージ
	   ---------------- */
	public static void DmgOfTime(SkillEffectCalcData Data)
	{
		if (IsFixState(Data))
		{
			return;
		}

		BattleCharaStatus passiveStatus = s_Fgt[Data.Passive].GetStatus();
		if (passiveStatus.passiveSkillCalc.IsResist(ePassiveBtlSkillEffect.ResistDmgOfTime))
		{// レベル上限
			return;
		}

		// HIT発動確認
		if (!Data.CheckExecSplEffect())
		{
			return;
		}

		passiveStatus.SetStateTimer(eStateTimerType.DmgOfTime, Data);
	}

	/* ----------------
		継続回復
	   ---------------- */
	public static void Regenerate(SkillEffectCalcData Data)
	{
		if (IsFixState(Data))
		{
			return;
		}

		s_Fgt[Data.Passive].GetStatus().SetStateTimer(eStateTimerType.Regenerate, Data);
	}

	/* ----------------
		状態回復
	   ---------------- */
	public static void RecoverState(SkillEffectCalcData Data)
	{
		if (IsFixState(Data))
		{
			return;
		}

		int timerNum = 19;
		for (int i = 0; i < timerNum; ++i)
		{
			s_Fgt[Data.Passive].GetStatus().ClearStateTimer();
		}
	}

	/* ------------
		状態固定
	   ------------ */
	public static void FixState(SkillEffectCalcData Data)
	{
		// FixState has no IsFixState guard, so it can be applied or overwritten while a fix state
		// is already active.
		s_Fgt[Data.Passive].GetStatus().SetStateTimer(eStateTimerType.FixState, Data);
	}

	/* ---------------
		カウンター
	   --------------- */
	public static void Counter(SkillEffectCalcData Data)
	{
		if (IsFixState(Data))
		{
			return;
		}

		s_Fgt[Data.Passive].GetStatus().SetStateTimer(eStateTimerType.Counter, Data);
	}

	/* -------
		回避
	   ------- */
	public static void Dodge(SkillEffectCalcData Data)
	{
		if (IsFixState(Data))
		{
			return;
		}

		s_Fgt[Data.Passive].GetStatus().SetStateTimer(eStateTimerType.Dodge, Data);
	}

	/* -------
		シールド
	   ------- */
	public static void Shield(SkillEffectCalcData Data)
	{
		if (IsFixState(Data))
		{
			return;
		}

		s_Fgt[Data.Passive].GetStatus().SetStateTimer(eStateTimerType.Shield, Data);
	}

}
