/*
 * Step handlers for a fighter's condition states. Each static method switches on the condition's
 * current Step, carries out that step and returns the result of its call; an unknown step returns
 * false.
 */
using UnityEngine;

public class CondStepBD
{
//------------------------------
	public CondStepBD()
	{
	}

//------------------------------
	public static bool CondTurn(BattleChara Fgt)
	{
		switch(Fgt.GetCond().Step)
		{
			case 0:
			{
				// The rotation speed scales with the move speed rate and the wait is divided by
				// it; for example, a rate of 2 gives 3.6 rotation and a wait of 25.
				Fgt.GetMove().SetMoveRotZ(1.8f * CondStepCommon.GetMoveSpeedRate(Fgt));
				return CondStepCommon.SetTrun(Fgt);
			}
			case 1:
			{
				return Fgt.GetCond().Wait(50f/CondStepCommon.GetMoveSpeedRate(Fgt));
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
	//------------------------------
	public static bool CondDead(BattleChara Fgt)
	{
		switch(Fgt.GetCond().Step)
		{
			case 0:
			{
				bool	ret = Fgt.PlayAnim(E_ANIM.DEATH, false);
				return ret;
			}
			case 1:
			{
				// The death step finishes early once the model's transform is at or below y = 0.
				if( Fgt.GetMonster().GetAgoTransform().position.y <= 0f)
				{
					return true;
				}
				return Fgt.IsAnimEnd();
			}
			case 2:
			{
				// Snaps the fighter to y = 0 before starting the dead loop animation.
				Vector3 pos = Fgt.transform.position;
				pos.y = 0.0f;
				Fgt.transform.position = pos;
				return Fgt.PlayAnim(E_ANIM.DEAD_LOOP, false, false);
			}
			case 3:
			{
				// For side 0, a LOSE change is held back while the enemy is already in WIN or
				// LOSE.
				if(Fgt.side == 0)
				{
					if(Fgt.GetEnemy().GetCond().Cond == eCond.WIN ||
						Fgt.GetEnemy().GetCond().Cond == eCond.LOSE)
					{
						return false;
					}
				}
				return Fgt.GetCond().ChangeCond(eCond.LOSE);
			}
		}
		return false;
	}
}
