/// <summary>
/// 弾攻撃パターン：オーク
/// </summary>
public class CondStepWO
{
    /// <summary>
    /// 左右へ回る
    /// </summary>
    /// <returns></returns>
    public static bool CondTurn(BattleChara Fgt)
    {
        // 2.25 × 40 = 90, as in the other turn routines. Step 2 zeroes the Z rotation before
        // returning to Wait.
        switch (Fgt.GetCond().Step)
        {
            case 0:
                Fgt.GetMove().SetMoveRotZ(2.25f * CondStepCommon.GetMoveSpeedRate(Fgt));
                return CondStepCommon.SetTrun(Fgt);
            case 1:
                return Fgt.GetCond().Wait(40.0f / CondStepCommon.GetMoveSpeedRate(Fgt));
            case 2:
                Fgt.GetMove().SetMoveRotZ(0.0f);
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
        // Over the wait of 20, −4.5 × 20 = −90 and −0.12 × 20 = −2.4. Wait follows directly,
        // without waiting for the stop animation to end.
        switch (Fgt.GetCond().Step)
        {
            case 0:
                bool Ret = Fgt.PlayAnim(eFgtAnim.FGT_ANIM_RUN_STOP, false);
                Fgt.EffectMgr.CreateRunEffect();
                Fgt.GetMove().SetMoveRotZ(-4.5f);
                Fgt.GetMove().SetMoveAdd(-0.12f, 0.0f, 2.4f);
                return Ret;
            case 1:
                return Fgt.GetCond().Wait(20.0f);
            case 2:
                Fgt.GetMove().SetMoveRotZ(0.0f);
                return Fgt.GetCond().ChangeCond(eStepCond.Wait);
        }
        return false;
    }
}
