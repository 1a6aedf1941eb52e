/// <summary>
/// 攻撃力特化パターン：ヒドラ
/// </summary>
public class CondStepHR
{
    /// <summary>
    /// 左右へ回る
    /// </summary>
    /// <returns></returns>
    public static bool CondTurn(BattleChara Fgt)
    {
        // Rotation 2.25 and wait 40 both scale with the speed rate, so their product stays 90. At
        // rate 1.25 the wait is 32.
        switch (Fgt.GetCond().Step)
        {
            case 0:
                Fgt.GetMove().SetMoveRotZ(2.25f * CondStepCommon.GetMoveSpeedRate(Fgt));
                return CondStepCommon.SetTrun(Fgt);
            case 1:
                return Fgt.GetCond().Wait(40.0f / CondStepCommon.GetMoveSpeedRate(Fgt));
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
        // Same values as the other stop routine with a wait of 16: −5.625 × 16 = −90 and −0.15 ×
        // 16 = −2.4. The stop animation must end before the character returns to Wait.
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
