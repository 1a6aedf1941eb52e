/*
 * Runs a battle character's per-frame state machine. An integer condition picks a handler delegate
 * from a table, and a step number plus an elapsed-frame counter track progress inside that
 * condition. SetCondExecTask fills the table with shared handlers, then adds turn, move-end and
 * death handlers chosen by the monster's BaseType from MonsterTbl. CondExec runs once per frame:
 * it clears the one-cycle flag bits, calls the current handler again and again while it returns
 * true, and then advances the counter. Handlers and other code move the machine through ChangeCond
 * and ChangeCondStep, which reset the step and counter; a chained attack keeps the current
 * condition and restarts at step -1.
 */
using UnityEngine;

/// <summary>
/// Signature of every condition handler; a true result makes CondExec call a handler again within
/// the same frame.
/// </summary>
public delegate bool CondExecFunc(BattleChara Fgt);

//---------------------------------
//モンスターステート管理クラス

public class BattleCharaCond
{
    BattleChara m_Fgt;                  //戦略キャラクター
    int m_Cond;                         //ステータス
    int m_Step;                         //ステータス動作ステップ
    /// <summary>
    /// Measured in GameDefine.ElapsedFrame units; ChangeCondStep zeroes it, and Wait compares
    /// against it.
    /// </summary>
    float m_Count;                      //ステップカウンタ
    SSkillData m_NowAtkData;            //現在攻撃中のデータ
    /// <summary>
    /// Bit set indexed by eCondOTFlag values; CondExec zeroes it on entry, so bits raised by
    /// handlers stay readable only until the next CondExec.
    /// </summary>
    uint m_OneTimeFlag;             //一回のみフラグ
    /// <summary>
    /// Indexed directly by m_Cond, so a condition value must stay below the table length of 19.
    /// </summary>
    CondExecFunc [] m_CondFunc;         //コンディション毎の実行関数
    bool m_IsContinuum;                     //連撃中か
    int m_ContinuumCount;                   //連撃回数

    bool m_EndBullet;                       //弾終了したか
    bool m_CalcBulletAttack;                //弾攻撃のダメージ計算を行ったか
    bool m_EndAnim;                         //アニメーション行ったか
    /// <summary>
    /// Request for an attack flag on the next CondExec; it is consumed there only when the current
    /// condition is an attack, and it is cleared at the end of CondExec and by every step or
    /// condition change.
    /// </summary>
    bool m_OneTimeAtkReserve;               //一回の攻撃フラグ予約
    SkillEffectCalcData m_DmgSkillEffectData;   //状態異常用のダメージデータ

    public SkillEffectCalcData dmgSkillEffectData { get { return m_DmgSkillEffectData; } }

    public bool isContinuum { set { m_IsContinuum = value; } get { return m_IsContinuum; } }
    public int continuumCount { get { return m_ContinuumCount; } }
    public bool endBullet { get { return m_EndBullet; } set { m_EndBullet = value; } }
    public bool endAnim { set { m_EndAnim = value; } get { return m_EndAnim; } }
    public bool calcBulletAttack { set { m_CalcBulletAttack = value; } get { return m_CalcBulletAttack; } }
    public bool oneTimeAtkReserve { set { m_OneTimeAtkReserve = value; } get { return m_OneTimeAtkReserve; } }

    public BattleCharaCond(BattleChara Fgt)
    {
        // Must be stored before Init, because SetCondExecTask reads the monster type through it.
        m_Fgt = Fgt;

        Init();
    }

    public void Init()
    {
        m_Cond = 0;
        m_Step = 0;
        m_OneTimeFlag = 0U;                 //一回のみフラグクリア
        m_ContinuumCount = 0;
        m_OneTimeAtkReserve = false;
        SetCondExecTask();
    }

    ///<summary>
    ///コンディション毎の処理関数セット
    ///</summary>
    void SetCondExecTask()
    {
        // Indices 7 and 8 get no handler here, and 3, 4 and 9 stay null when BaseType is outside 0
        // to 11; CondExec calls no handler for a null entry.
        m_CondFunc = new CondExecFunc[19];

        //共通処理
        m_CondFunc[0] = new CondExecFunc(CondStepCommon.CondWait);
        m_CondFunc[1] = new CondExecFunc(CondStepCommon.CondMoveStart);
        m_CondFunc[2] = new CondExecFunc(CondStepCommon.CondMove);
        m_CondFunc[5] = new CondExecFunc(CondStepCommon.CondDmg00);
        m_CondFunc[6] = new CondExecFunc(CondStepCommon.CondParalysis);
        m_CondFunc[10] = new CondExecFunc(CondStepCommon.CondDirectAtk);
        m_CondFunc[11] = new CondExecFunc(CondStepCommon.CondBulletAtk);
        m_CondFunc[12] = new CondExecFunc(CondStepCommon.CondBreathAtk);
        m_CondFunc[13] = new CondExecFunc(CondStepCommon.CondSplDirectAtk);
        m_CondFunc[14] = new CondExecFunc(CondStepCommon.CondThunderAtk);
        // Indices 14 through 17 all share the one thunder handler.
        m_CondFunc[15] = new CondExecFunc(CondStepCommon.CondThunderAtk);
        m_CondFunc[16] = new CondExecFunc(CondStepCommon.CondThunderAtk);
        m_CondFunc[17] = new CondExecFunc(CondStepCommon.CondThunderAtk);
        m_CondFunc[18] = new CondExecFunc(CondStepCommon.CondShieldAtk);
        // BaseTypes come in pairs (0/6, 1/7, 2/8, 3/9, 4/10, 5/11) that share handlers; only pairs
        // 0/6 and 3/9 supply their own death handler, while the others use
        // CondStepCommon.CondDead.
        switch(MonsterTbl.Instance.GetData(m_Fgt.GetMonsterType()).BaseType)
        {
            case 0:
            case 6:
                m_CondFunc[4] = new CondExecFunc(CondStepWV.CondTurn);      
                m_CondFunc[3] = new CondExecFunc(CondStepWV.CondMoveEnd);   
                m_CondFunc[9] = new CondExecFunc(CondStepWV.CondDead);      
                break;
            case 1:
            case 7:
                m_CondFunc[4] = new CondExecFunc(CondStepWO.CondTurn);      
                m_CondFunc[3] = new CondExecFunc(CondStepWO.CondMoveEnd);   
                m_CondFunc[9] = new CondExecFunc(CondStepCommon.CondDead);      
                break;
            case 2:
            case 8:
                m_CondFunc[4] = new CondExecFunc(CondStepHR.CondTurn);      
                m_CondFunc[3] = new CondExecFunc(CondStepHR.CondMoveEnd);   
                m_CondFunc[9] = new CondExecFunc(CondStepCommon.CondDead);      
                break;
            case 3:
            case 9:
                m_CondFunc[4] = new CondExecFunc(CondStepBD.CondTurn);      
                m_CondFunc[3] = new CondExecFunc(CondStepBD.CondMoveEnd);   
                m_CondFunc[9] = new CondExecFunc(CondStepBD.CondDead);      
                break;
            case 4:
            case 10:
                m_CondFunc[4] = new CondExecFunc(CondStepBF.CondTurn);      
                m_CondFunc[3] = new CondExecFunc(CondStepBF.CondMoveEnd);   
                m_CondFunc[9] = new CondExecFunc(CondStepCommon.CondDead);      
                break;
            case 5:
            case 11:
                m_CondFunc[4] = new CondExecFunc(CondStepDR.CondTurn);      
                m_CondFunc[3] = new CondExecFunc(CondStepDR.CondMoveEnd);   
                m_CondFunc[9] = new CondExecFunc(CondStepCommon.CondDead);      
                break;
            default:
                break;
        }
    }

    //-----------------------------------

    /// <summary>
    /// このサイクルのみのフラグ
    /// </summary>
    /// <param name="Flg"></param>
    public void SetOneTimeFlag(eCondOTFlag Flg) { m_OneTimeFlag |= (1U << (int)Flg);        }       //指定フラグをオン

    /// <summary>
    /// このサイクルのみのフラグのChk
    /// </summary>
    /// <param name="Flg"></param>
    public bool ChkOneTimeFlag(eCondOTFlag Flg) { return (((int)m_OneTimeFlag & (1 << (int)Flg)) != 0); }        //指定フラグがオンかどうか

    /// <summary>
    /// このサイクルのみのフラグのClr
    /// </summary>
    /// <param name="Flg"></param>
    public void ClrOneTimeFlag(eCondOTFlag Flg) { m_OneTimeFlag &= (1U << (int)Flg) ^ 0xFFFFFFFFU;       }//指定フラグをオフに

    //-----------------------------------

    /// <summary>
    /// //コンディション更新
    /// </summary>
    public void CondExec()
    {
        // Flags raised during the previous frame are dropped here, and bits set from this point on
        // remain until the next call.
        m_OneTimeFlag = 0U;                             //一回のみフラグクリア

        if(m_CondFunc[m_Cond] != null)
        {
            int CurCond = m_Cond;                       //現在のコンディションを取得
            // The reserve turns into the Atk flag only inside the DirectAtk to ShieldAtk block;
            // otherwise it is simply cleared at the end of the call.
            if(m_OneTimeAtkReserve && CondIsAtk())
            {                                           //一回のみ攻撃フラグON
                SetOneTimeFlag(eCondOTFlag.Atk);
            }

            //フレームでステートが終わらず次のステートを実行できるなら実行する
            while(m_CondFunc[m_Cond](m_Fgt) == true)
            {
                // If a handler returns true without changing condition, it advances one step and
                // runs again at once. For example, step 2 returning true becomes step 3 with the
                // counter at 0 and is called again this frame. After a ChangeCond, the new handler
                // runs from the step ChangeCond set, with no extra increment.
                if(CurCond == m_Cond){
                    AddCondStep();                  //ステートが切り替わっていない場合ステップ更新する
                }

                // A condition with no handler ends the loop, which keeps the next iteration from
                // invoking a null delegate.
                if(m_CondFunc[m_Cond] == null){     //終了ステートならループを抜ける
                    break;
                }

                CurCond = m_Cond;
            }
        }

        // The counter grows after the handlers run, so a step entered this frame reads 0 until the
        // next frame.
        m_Count += GameDefine.ElapsedFrame;         //経過カウント加算
        m_OneTimeAtkReserve = false;                //一回のみ攻撃フラグクリア
    }

        /// <summary>
    /// コンディションをステップだけ変えて時間をクリアする
    /// </summary>
    /// <param name="Step"></param>
    public void ChangeCondStep(int Step)
    {
        // Each step starts its timing from zero and drops any pending attack reservation.
        m_Step = Step;
        m_Count = 0.0f;
        m_OneTimeAtkReserve = false;
    }

    public void AddCondStep() { ChangeCondStep(m_Step + 1); }     //現在のステップに１足す

    public bool ChangeCond(int Cond)
    {
        return ChangeCond(Cond, null);
    }

    public bool ChangeCond(int Cond, SkillEffectCalcData DmgData)
    {
        // Stored before the paralysis check, so it replaces earlier damage data even when the
        // change is refused.
        m_DmgSkillEffectData = DmgData;
        m_OneTimeAtkReserve = false;
        // While the character stays paralysed, every condition change is refused and the caller
        // gets false.
        if (m_Cond == (int)eBattleCharaCond.Paralysis && m_Fgt.GetStatus().isParalysis)
            return false;

        // In a chain with both sides alive, the Cond argument is ignored: the condition stays and
        // the step becomes -1, so CondExec's AddCondStep brings it back to step 0. For example,
        // ContinuumCount 1 becomes 2.
        if (m_IsContinuum && 0 < m_Fgt.GetEnemy().GetStatus().HP && 0 < m_Fgt.GetStatus().HP)
        {   //連撃フラグリセット＆カウント更新
            m_ContinuumCount++;
            ChangeCondStep(-1);
        }
        else
        {   //ステータスリセット
            m_Cond = Cond;
            m_ContinuumCount = 0;
            ChangeCondStep(0);
        }
        // Chaining lasts for one change only, so it must be requested again for each follow-up
        // attack.
        m_IsContinuum = false;

        //攻撃、泣き、吠え以外は頭をステータスにあった方向を向かせる
        switch (Cond)
        {
            
            case (int)eBattleCharaCond.MoveStart:
            case (int)eBattleCharaCond.Move:
            case (int)eBattleCharaCond.MoveEnd:
            case (int)eBattleCharaCond.Turn:
                break;
            default:
                // The check keys on the Cond argument, so it runs even when a chain kept the old
                // condition.
                m_Fgt.GetMove().MoveDir = eMoveDir.eMoveDir_Non;
                break;
        }

        return true;
    }

    /// <summary>
    /// 経過時間に応じて行動可能にする
    /// </summary>
    /// <param name="Wait"></param>
    /// <returns></returns>
    public bool Wait(float Wait)
    {
        // Example: Wait(30) is false until at least 30 elapsed-frame units have built up since the
        // last step change.
        if(m_Count < Wait)
            return false;

        return true;
    }

    public bool Atk()
    {
        // Returning true lets a handler pass this result on to keep CondExec's loop going.
        SetOneTimeFlag(eCondOTFlag.Atk);     //一回のみ攻撃フラグセット

        return true;                         //連撃対応
    }


    public bool CondIsAtk()
    {
        // This relies on the attack conditions being numbered in one block from DirectAtk to
        // ShieldAtk.
        if(m_Cond < (int)eBattleCharaCond.DirectAtk || m_Cond > (int)eBattleCharaCond.ShieldAtk)
        {
            // The range is inclusive, so both DirectAtk and ShieldAtk count as attacks.
            return false;
        }
        return true;
    }

    public bool CondIsDmg()
    {
        switch(m_Cond)
        {
            case (int)eBattleCharaCond.Dmg00:
            case (int)eBattleCharaCond.Paralysis:
                return true;
            default:
                return false;
        }
    }

    public bool IsLose()
    {
        return (m_Cond == (int)eBattleCharaCond.Lose);
    }

       public bool CondIsHeadRot()
    {
        switch(m_Cond)
        {
            case (int)eBattleCharaCond.Wait:
            case (int)eBattleCharaCond.MoveStart:            
            case (int)eBattleCharaCond.Move:
            case (int)eBattleCharaCond.MoveEnd:
            case (int)eBattleCharaCond.Turn:
                return true;
            default:
                return false;
        }
    }

    public int Cond { get { return m_Cond; } }
    public SSkillData nowAtkData { get { return m_NowAtkData; } set { m_NowAtkData = value; } }
    public int Step { get { return m_Step; } }

    public bool CondIsCoolTimeCalc()
    {
        // Gives true for every condition.
        return true;
    }

    /// <summary>
    /// Returns false when the enemy is in Lose or Dead, or when either side has HP at or below 0.
    /// As a side effect, a character with no HP is switched to Dead after its rotation flag and
    /// state timers are cleared. Its own HP is checked before the enemy's, so a double knockout
    /// still sends this character to Dead.
    /// </summary>
    public bool IsMoveOK()
    {
        BattleChara Enemy = m_Fgt.GetEnemy();
        switch(Enemy.GetCond().Cond)
        {
            case (int)eBattleCharaCond.Lose:
            case (int)eBattleCharaCond.Dead:
                return false;

            default:
                if(m_Fgt.GetStatus().HP <= 0)
                {
                    m_Fgt.ClearRotIsPC();
                    m_Fgt.GetStatus().ClearStateTimer();
                    m_Fgt.GetCond().ChangeCond((int)eBattleCharaCond.Dead);//死亡
                    return false;
                }
                
                if(Enemy.GetStatus().HP <= 0)
                {
                    return false;
                }
                break;
        }
        return true;
    }
}
