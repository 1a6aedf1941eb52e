/// <summary>
/// 攻撃力特化パターン：ダランジアン
/// </summary>
public class CondStepDR
{
    /// <summary>
    /// 左右へ回る
    /// </summary>
    /// <returns></returns>
    public static bool CondTurn(BattleChara Fgt)
    {
        // Both turn values scale with the speed rate, which cancels in their product: 1.957 × 46 ≈
        // 90 at any rate. A faster character still finishes sooner; at rate 1.5 the wait is about
        // 30.7.
        switch (Fgt.GetCond().Step)
        {
            case 0:
                Fgt.GetMove().SetMoveRotZ(1.957f * CondStepCommon.GetMoveSpeedRate(Fgt));
                return CondStepCommon.SetTrun(Fgt);
            case 1:
                return Fgt.GetCond().Wait(46.0f / CondStepCommon.GetMoveSpeedRate(Fgt));
            case 2:
                return Fgt.GetCond().ChangeCond(eStepCond.Wait);
            default:
                return false;
        }
    }


    /// <summary>
    /// 移動終了時状態
    /// </summary>
    /// <returns></returns>
    public static bool CondMoveEnd(BattleChara Fgt)
    {
        // Over the wait of 16, −5.625 × 16 = −90 for the Z rotation and −0.15 × 16 = −2.4, which
        // matches the 2.4 passed to SetMoveAdd. Steps 3 and 4 then wait for the stop animation to
        // end before returning to Wait.
        switch (Fgt.GetCond().Step)
        {
            case 0:
                bool Ret = Fgt.PlayAnim(eFgtAnim.FGT_ANIM_RUN_STOP, false);
                Fgt.EffectMgr.CreateRunEffect();
                Fgt.GetMove().SetMoveRotZ(-5.625f);
                Fgt.GetMove().SetMoveAdd(-0.15f, 0.0f, 2.4f);
                return Ret;
            case 1:
                return Fgt.GetCond().Wait(16.0f);
            case 2:
                Fgt.GetMove().SetMoveRotZ(0.0f);
                return true;
            case 3:
                return Fgt.IsAnimEnd();
            case 4:
                return Fgt.GetCond().ChangeCond(eStepCond.Wait);
        }
        return false;
    }
}
