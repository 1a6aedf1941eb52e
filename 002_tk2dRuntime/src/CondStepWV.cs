/*
 * Turn, stop and death steps for one character pattern. The turn keeps the 90 product of the other
 * patterns (3.0 × 30) but adds a second speed-scaled wait of 27 after the rotation is zeroed. The
 * stop spreads −2.5 and −0.0666667 over a wait of 36. Death can cut the death animation short,
 * sets the character's y to 0, and plays a sinking animation before the usual player and enemy
 * handoff to DeadEnd.
 */
using UnityEngine;

/// <summary>
/// 弾攻撃パターン：レイス　非攻撃時、上下移動する
/// </summary>
public class CondStepWV
{
    /// <summary>
    /// 左右へ回る
    /// </summary>
    /// <returns></returns>
    public static bool CondTurn(BattleChara Fgt)
    {
        // At rate 1.5 the two waits are 20 and 18.
        switch (Fgt.GetCond().Step)
        {
            case 0:
                Fgt.GetMove().SetMoveRotZ(3.0f * CondStepCommon.GetMoveSpeedRate(Fgt));
                return CondStepCommon.SetTrun(Fgt);
            case 1:
                return Fgt.GetCond().Wait(30.0f / CondStepCommon.GetMoveSpeedRate(Fgt));
            case 2:
                Fgt.GetMove().SetMoveRotZ(0.0f);
                return true;
            case 3:
                return Fgt.GetCond().Wait(27.0f / CondStepCommon.GetMoveSpeedRate(Fgt));
            case 4:
                return Fgt.GetCond().ChangeCond(eStepCond.Wait);
        }
        return false;
    }

    /// <summary>
    /// 移動終了時状態
    /// </summary>
    /// <returns></returns>
    public static bool CondMoveEnd(BattleChara Fgt)
    {
        // −2.5 × 36 = −90 and −0.0666667 × 36 ≈ −2.4.
        switch (Fgt.GetCond().Step)
        {
            case 0:
                bool Ret = Fgt.PlayAnim(eFgtAnim.FGT_ANIM_RUN_STOP, false);
                Fgt.EffectMgr.CreateRunEffect();
                Fgt.GetMove().SetMoveRotZ(-2.5f);
                Fgt.GetMove().SetMoveAdd(-0.06666667f, 0.0f, 2.4f);
                return Ret;
            case 1:
                return Fgt.GetCond().Wait(36.0f);
            case 2:
                Fgt.GetMove().SetMoveRotZ(0.0f);
                return Fgt.GetCond().ChangeCond(eStepCond.Wait);
        }
        return false;
    }

    /// <summary>
    /// やられたときの状態(※退場演出を再生する)
    /// </summary>
    /// <param name="Fgt"></param>
    /// <returns></returns>
    public static bool CondDead(BattleChara Fgt)
    {
        switch (Fgt.GetCond().Step)
        {
            case 0:
                return Fgt.PlayAnim(eFgtAnim.FGT_ANIM_DEAD, false);
            case 1:
                // Step 1 finishes as soon as the GetAMKata transform is at or below y 0, or when
                // the animation ends, whichever comes first.
                if (Fgt.GetMonster().GetAMKata().position.y <= 0.0f)
                {
                    return true;
                }
                return Fgt.IsAnimEnd();
            case 2:
                // Only the Y of the root position changes; X and Z are kept.
                Vector3 NowPos = Fgt.transform.position;
                NowPos.y = 0.0f;
                Fgt.transform.position = NowPos;
                return Fgt.PlayAnim(eFgtAnim.FGT_ANIM_SINKING, false, false);
            // Same handoff as the shared death routine: the player side holds while the enemy is
            // Dead or DeadEnd.
            case 3:
                //プレイヤーは他の死亡終了まで待つ
                if (Fgt.side == eBattleSide.eBattleSide_Player)
                {
                    //敵が死亡中
                    if (Fgt.GetEnemy().GetCond().Cond == eStepCond.Dead ||
                        Fgt.GetEnemy().GetCond().Cond == eStepCond.DeadEnd)
                    {
                        return false;
                    }
                }

                return Fgt.GetCond().ChangeCond(eStepCond.DeadEnd);
        }
        return false;
    }
}
