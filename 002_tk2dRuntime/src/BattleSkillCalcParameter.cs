/*
 * Applies stat buffs and debuffs. Each handler records the effect data as the target's state timer
 * for that stat, unless IsFixState blocks it. AllUp and AllDown check IsFixState once, then apply
 * the four single-stat handlers in turn with the same data. No handler here rolls for success or
 * checks resistance, so a buff or debuff that passes IsFixState always sets its timer.
 */
using UnityEngine;

public class BattleSkillCalcParameter : BattleSkillCalcBase
{
	/* -----------
		攻撃アップ
	   ----------- */
	public static void AtkUp(SkillEffectCalcData Data)
	{
		if (IsFixState(Data))
		{
			return;
		}

		s_Fgt[Data.Passive].GetStatus().SetStateTimer(eStateTimerType.AtkUP, Data);
	}

	public static void AtkDown(SkillEffectCalcData Data)
	{
		if (IsFixState(Data))
		{
			return;
		}

		s_Fgt[Data.Passive].GetStatus().SetStateTimer(eStateTimerType.AtkDown, Data);
	}

	public static void GrdUp(SkillEffectCalcData Data)
	{
		if (IsFixState(Data))
		{
			return;
		}

		s_Fgt[Data.Passive].GetStatus().SetStateTimer(eStateTimerType.GrdUP, Data);
	}

	public static void GrdDown(SkillEffectCalcData Data)
	{
		if (IsFixState(Data))
		{
			return;
		}

		s_Fgt[Data.Passive].GetStatus().SetStateTimer(eStateTimerType.GrdDown, Data);
	}

	public static void SpdUp(SkillEffectCalcData Data)
	{
		if (IsFixState(Data))
		{
			return;
		}

		s_Fgt[Data.Passive].GetStatus().SetStateTimer(eStateTimerType.SpdUP, Data);
	}

	public static void SpdDown(SkillEffectCalcData Data)
	{
		if (IsFixState(Data))
		{
			return;
		}

		s_Fgt[Data.Passive].GetStatus().SetStateTimer(eStateTimerType.SpdDown, Data);
	}

	public static void CriUp(SkillEffectCalcData Data)
	{
		if (IsFixState(Data))
		{
			return;
		}

		s_Fgt[Data.Passive].GetStatus().SetStateTimer(eStateTimerType.CriUP, Data);
	}

	public static void CriDown(SkillEffectCalcData Data)
	{
		if (IsFixState(Data))
		{
			return;
		}

		s_Fgt[Data.Passive].GetStatus().SetStateTimer(eStateTimerType.CriDown, Data);
	}

	public static void AllUp(SkillEffectCalcData Data)
	{
		if (IsFixState(Data))
		{
			return;
		}

		// Each of these calls repeats the IsFixState check on the same data, and all four timers
		// receive the same effect data.
		AtkUp(Data);
		GrdUp(Data);
		SpdUp(Data);
		CriUp(Data);
	}

	public static void AllDown(SkillEffectCalcData Data)
	{
		if (IsFixState(Data))
		{
			return;
		}

		AtkDown(Data);
		GrdDown(Data);
		SpdDown(Data);
		CriDown(Data);
	}
}
