/*
 * Step handlers for a fighter's condition states, keyed on the condition's Step. CondMoveEnd
 * matches the other step class, while CondTurn uses its own turn values.
 */
using UnityEngine;

public class CondStepBF
{
//------------------------------
	public CondStepBF()
	{
	}

//------------------------------
	public static bool CondTurn(BattleChara Fgt)
	{
		switch(Fgt.GetCond().Step)
		{
			case 0:
			{
				// Rotates at 2.813 × the speed rate and then waits 32 divided by that rate; at a
				// rate of 1 this gives 2.813 and 32.
				Fgt.GetMove().SetMoveRotZ(2.813f * CondStepCommon.GetMoveSpeedRate(Fgt));
				return CondStepCommon.SetTrun(Fgt);
			}
			case 1:
			{
				return Fgt.GetCond().Wait(32f/CondStepCommon.GetMoveSpeedRate(Fgt));
			}
			case 2:
			{
				return Fgt.GetCond().ChangeCond(eCond.NORMAL);
			}
		}
		return false;
	}
	//------------------------------
	public static bool CondMoveEnd(BattleChara Fgt)
	{
		switch(Fgt.GetCond().Step)
		{
			case 0:
			{
				bool	ret = Fgt.PlayAnim(E_ANIM.SEQ3, false);
				Fgt.EffectMgr.CreateRunEffect();
				Fgt.GetMove().SetMoveRotZ(-45/8f);
				Fgt.GetMove().SetMoveAdd(-0.15f, 0f, 2.4f);
				return ret;
			}
			case 1:
			{
				return Fgt.GetCond().Wait(16f);
			}
			case 2:
			{
				Fgt.GetMove().SetMoveRotZ(0f);
				return true;
			}
			case 3:
			{
				return Fgt.IsAnimEnd();
			}
			case 4:
			{
				return Fgt.GetCond().ChangeCond(eCond.NORMAL);
			}
		}
		return false;
	}

}
