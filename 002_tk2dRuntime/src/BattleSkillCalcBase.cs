/*
 * Static fighter table and effect functions shared by skill calculations; IsFixState is true when
 * the passive fighter has FixState active, unless the effect ignores global cooldown.
 */
using UnityEngine;

//バフデバフ等
public class BattleSkillCalcBase
{
    protected static SkillEffectCalcFunc[]  s_SkillEffectCalcFunc;
    protected static BattleChara[]          s_Fgt;

    public static bool IsFixState( SkillEffectCalcData Data )
    {
        bool b = s_Fgt[Data.Passive].GetStatus().GetStateTimer(eStateTimerType.FixState).IsEnable();

        //グローバルクールタイムはプレイヤーにしか影響を与えない　つまり計算不要
        if( Data.CheckFlag( eSkillFlag.IgnoreGlobalCooltime ) ){ b = false; }

        return b;
    }
}
