/*
 * Drives an enemy from timers and random rolls instead of a device. CoolTimeUpdate ticks the think
 * delay, the per-slot base and skill cooldowns, and the global cooldown. InputUpdate then shifts
 * the keys and, only while the fighter waits and is not paralysed, tries AtkCheck, falling back to
 * MoveCheck when no attack fires. AtkCheck picks a slot through IsAtkExec and sets its cooldowns
 * and m_RigorFrame; MoveCheck is blocked until that rigor drains, then steers toward the opponent
 * once m_MoveCount reaches MoveCheckFrame.
 */
using UnityEngine;

//----------------------------------------
// バトル用AI入力
//----------------------------------------
public class BattleInputAI : BattleInput
{
    /// <summary>
    /// Think delay: while it is above zero, AtkCheck gives up before trying any slot.
    /// </summary>
    private float m_AtkCoolTime;            // 思考AI用
    /// <summary>
    /// Frames accumulated toward MoveCheckFrame; reset only when the target is within 50 degrees.
    /// </summary>
    private float m_MoveCount;              // カウント入力用
    /// <summary>
    /// Set from the fired skill's EnemyRigorTime; movement waits until it drains.
    /// </summary>
    private float m_RigorFrame;             // 硬直時間用

    //----------------------------------------
    // ベースのクールタイム
    //----------------------------------------
    private float[] m_BaseCoolTime;     // 状態異常用

    //----------------------------------------
    // 基本攻撃確率
    //----------------------------------------
    private float[] m_BaseAtkRate;

    //----------------------------------------
    // アクセサ
    //----------------------------------------
    public int MoveCheckFrame {
        // Reads m_Fgt, so it is valid only after Create.
        get {
            return m_Fgt.GetStatus().EnemyMoveCheckFrame;
        }
    }

    /// <summary>
    /// Runs before Create, so only the arrays and the think delay are set here.
    /// </summary>
    public BattleInputAI()
    {
        SetDefaultCoolTime();
    }

    //----------------------------------------
    // デフォルトのクールタイム設定
    //----------------------------------------
    public void SetDefaultCoolTime()
    {
        m_AtkCoolTime = GameDefine.FPS; // 開始時1秒だけ考えない

        // Only the three skill slots get explicit values; sub and move slots stay at zero, so they
        // never hold back a cooldown.
        m_BaseCoolTime = new float[7];
        m_BaseCoolTime[(int)eBattleInputKey.Skill_0] = 0.0f;
        m_BaseCoolTime[(int)eBattleInputKey.Skill_1] = 0.0f;
        m_BaseCoolTime[(int)eBattleInputKey.Skill_2] = 0.0f;

        // Slots with no entry stay at 0.0, so only the three skill slots have a non-zero base
        // chance.
        m_BaseAtkRate = new float[7];
        m_BaseAtkRate[(int)eBattleInputKey.Skill_0] = 0.5f;
        m_BaseAtkRate[(int)eBattleInputKey.Skill_1] = 0.3f;
        m_BaseAtkRate[(int)eBattleInputKey.Skill_2] = 0.05f;
    }

    //----------------------------------------
    // マネージャより毎フレーム通知される
    //----------------------------------------
    public override void InputUpdate( bool CheckButton )
    {
        //----------------------------------------
        // いまは味方の挙動はセッションだけで判断するようにする
        // 　敵の思考AIは、味方チャージ動作時はとりあえず停止して欲しいので(参照系は存在するため。敵の方のチャージ時間に5FPS程度の差が出ている)
        //----------------------------------------
        if( !BattleCommon.Instance.isEndFriendAttack ){ return; }

        for( int i=0; i<m_Key.Length; ++i )
        {
            m_OldKey[i] = m_Key[i];
            m_Key[i] = false;
        }

        // Keys are cleared before this check, so an enemy in any condition other than Wait sends
        // no input for that update.
        if( m_Fgt.GetCond().Cond != (int)eBattleCharaCond.Wait ){ return; }

        //----------------------------------------
        // マヒで行動不能になっている
        //----------------------------------------
        if( m_Fgt.GetStatus().isParalysis ){ return; }

        // With CheckButton false no attack is tried, but movement still is; an attack that fires
        // skips movement for that update.
        if( CheckButton )
        {
            if( this.AtkCheck() ){ return; }
        }
        this.MoveCheck();
    }

    //----------------------------------------
    // マネージャより毎フレーム通知される
    //----------------------------------------
    public override void CoolTimeUpdate()
    {
        //----------------------------------------
        // いまは味方の挙動はセッションだけで判断するようにする
        //----------------------------------------
        if( !BattleCommon.Instance.isEndFriendAttack ){ return; }

        //----------------------------------------
        // マヒで行動不能になっている
        //----------------------------------------
        if( m_Fgt.GetStatus().isParalysis ){ return; }

        //----------------------------------------
        // クールタイム計算無効設定時
        //----------------------------------------
        if( !BattleSetting.calcCooltime )
        {
            // Disabling cooldowns clears the think delay and the base and skill cooldowns on every
            // update, but leaves the global cooldown to count down normally.
            m_AtkCoolTime = 0.0f;
            for( int i=0; i<m_BaseCoolTime.Length; ++i )
            {
                m_BaseCoolTime[i] = 0.0f;
                m_CoolTime[i] = 0.0f;
            }
        }

        float dbgsk = 1;
        // The think delay counts down once per update, as the global cooldown does.
        m_AtkCoolTime -= GameDefine.ElapsedFrame * dbgsk;
        m_AtkCoolTime = CommonFunc.ReturnBig( m_AtkCoolTime, 0.0f );
        // A slot's skill cooldown is frozen while its base cooldown is above zero and starts
        // counting on the same update the base reaches zero.
        for( int i=0; i<m_BaseCoolTime.Length; i++ )
        {
            m_BaseCoolTime[i] -= GameDefine.ElapsedFrame;
            m_BaseCoolTime[i] = CommonFunc.ReturnBig( m_BaseCoolTime[i], 0.0f );
            if( 0.0f < m_BaseCoolTime[i] ){ continue; }

            m_CoolTime[i] -= GameDefine.ElapsedFrame;

            m_CoolTime[i] = CommonFunc.ReturnBig( m_CoolTime[i], 0.0f );
        }

        m_GlobalCoolTime -= GameDefine.ElapsedFrame;
        m_GlobalCoolTime = CommonFunc.ReturnBig( m_GlobalCoolTime, 0.0f );
    }

    //----------------------------------------
    // 攻撃判定
    //----------------------------------------
    private bool AtkCheck()
    {
        //-------
        // まずはクールタイム解除を待つ
        //-------
        if( 0.0f < m_AtkCoolTime ){ return false; }
        //-------
        // グローバルクールタイムを待つ
        //-------
        if(  0.0f < m_GlobalCoolTime ){ return false; }
        //-------
        // チュートリアルバトルの特殊処理。自分のHPが50%以下になったら敵は動かない
        //-------
        if( BattleSetting.isTutorialBattle )
        {
            // This is the opponent's HP from m_Fgt's side; at 50% or less the enemy stops
            // attacking but can still move.
            float enemyHPPer = (float)(m_Fgt.GetEnemy().GetStatus().HP) / (float)(m_Fgt.GetEnemy().GetStatus().BaseHP);
            if( enemyHPPer <= 0.5f ){ return false; }
        }
        //-------
        // スキル3からチェックしスキルが発動できれば終了
        //-------
        int[] ChkNo = { 4, 3, 2 };
        // Set before the loop, so a pass where no slot fires still waits another second before the
        // next try.
        m_AtkCoolTime = GameDefine.FPS; // 硬直1秒間は攻撃しない
        // Slots are tried from 4 down to 2, each with its own roll, and the first to pass fires;
        // lower slots get a chance only when higher ones fail.
        for( int i=0; i<ChkNo.Length; ++i )
        {
            if( this.IsAtkExec( ChkNo[i] ) )
            {
                //----------------------------------------
                // スキル決定
                //----------------------------------------
                int index = ChkNo[i] - 2;
                
                // May return a ChangeSkill replacement, and the cooldown, rigor, name and log
                // below use that skill rather than the slot's own.
                SSkillData skillData = this.GetSkillData(index);
                
                //----------------------------------------
                // 選んだら各パラメータ設定
                //----------------------------------------
                m_CoolTime[ChkNo[i]] = this.CalcCoolTime( skillData.CoolTime );
                m_CoolTimeMax[ChkNo[i]] = m_CoolTime[ChkNo[i]];
                m_RigorFrame = skillData.EnemyRigorTime;

                m_Key[ChkNo[i]] = true;
                BattleCommon.Instance.skillNameDisp.Create( m_Fgt.side, skillData.Category, skillData.Name, 1 );

                m_LastSkillData = skillData;
                m_LastSkillSubNo = -1;

                // Skills flagged IgnoreGlobalCooltime leave the global cooldown as it was, so
                // another slot may fire as soon as the think delay ends.
                if( !skillData.CheckFlag(eSkillFlag.IgnoreGlobalCooltime) )
                {
                    m_GlobalCoolTime = this.CalcGlobalCoolTime();
                    m_GlobalCoolTimeMax = m_GlobalCoolTime;
                }
                return true;
            }
        }

        return false;
    }

    //----------------------------------------
    // 各技の発動条件チェック
    //----------------------------------------
    private bool IsAtkExec( int Key )
    {
        //----------------------------------------
        // 呪い等で行動不能になっている
        //----------------------------------------
        if( m_Fgt.GetStatus().isParalysis ){ return false; }

        // スキルを持ってない
        if( m_Fgt.GetStatus().SkillList[Key-2] < 0 ){ return false; }

        switch( (eBattleInputKey)Key )
        {
        case eBattleInputKey.Skill_0:
            // 暗闇状態(スキルが出せないスロットが存在する)
            if( m_Fgt.GetStatus().GetStateTimer(eStateTimerType.Blindness).IsEnable() ){ return false; }
            break;

        case eBattleInputKey.Skill_1:
            // sub使用不可(スキルが出せないスロットが存在する)
            if( m_Fgt.GetStatus().GetStateTimer(eStateTimerType.HoldSubSkill).IsEnable() ){ return false; }
            break;

        case eBattleInputKey.Skill_2:
            // 封印状態(スキルが出せないスロットが存在する)
            if( m_Fgt.GetStatus().GetStateTimer(eStateTimerType.HoldSplSkill).IsEnable() ){ return false; }
            break;
        }

        //----------------------------------------
        // デバッグ用(アタックキャンセルできない設定だったら終わり)
        //----------------------------------------
        if( !BattleSetting.enemyCanAttack[Key-2] )
        {
            return false;
        }

        //----------------------------------------
        // クールタイム待ち
        //----------------------------------------
        if( 0.0f < m_CoolTime[Key] ){ return false; }
	    if( 0.0f < m_BaseCoolTime[Key] ){ return false; }

        //----------------------------------------
        // スキルチェック
        //　ここで回転チェック
        //----------------------------------------
        SSkillData skillData = SkillTbl.Instance.GetDataFromIndex( m_Fgt.GetStatus().SkillList[Key-2] );
        // The angle and Immediate checks read the slot's own skill from SkillList, not a
        // ChangeSkill replacement.
        if( skillData.EnemyHitCheckType == eHitCheckType.RotRange )
        {
            float val = DmgCalc.GetRotSub();

            // Outside the skill's angle window around its base angle, the slot is skipped for this
            // pass.
            if( !BattleSkillCalc.CheckEnemyHitAngleIn( val, (float)skillData.EnemyHitCheckAngleBase, (float)skillData.EnemyHitCheckAngle ) )
            {
                return false;
            }
        }

        // 即発動の場合は確率に関わらず攻撃を撃つ
        if( skillData.CheckFlag(eSkillFlag.Immediate) ){ return true; }

        //----------------------------------------
        // 基本攻撃確率で攻撃する
        //----------------------------------------
        float rate = m_BaseAtkRate[Key] + Mathf.Abs( m_CoolTime[Key] / GameDefine.FPS ) * 0.033f;
        // The roll is 0 to 9999 scaled into [0, 1); with m_CoolTime at zero, Skill_1's rate is
        // 0.3, so it fires on rolls 0 to 2999.
        float pos = (float)(GameDefine.BattleRand%10000) / 10000f;

        if( pos < rate ){ return true; }
        return false;
    }

    private void MoveCheck()
    {
        //----------------------------------------
        // 回避機能がOFFになっているので入力は通さない
        //----------------------------------------
        if( !BattleSetting.enemyCanMove ) { return; }

        //----------------------------------------
        // 硬直中なので移動しない
        //----------------------------------------
        if( 0.0f < m_RigorFrame ){
            // Rigor drains only while the fighter is not in an attack condition, and no move is
            // sent until it reaches zero.
            if( !m_Fgt.GetCond().CondIsAtk() )
            m_RigorFrame -= GameDefine.ElapsedFrame;
            return;
        }

        //----------------------------------------
        // カウントが足りないので入力はまだ厳しい
        //----------------------------------------
        m_MoveCount += GameDefine.ElapsedFrame;
        // Once the count is reached it is not reset on a move, so moves keep being sent on each
        // update until the target is back within 50 degrees.
        if( m_MoveCount < this.MoveCheckFrame ) { return; }

        Monster monster = m_Fgt.GetMonster();
        BattleChara target = m_Fgt.GetEnemy();

        //----------------------------------------
        // 恐ろしい事に LookAt は上下角度まで回してしまう！
        //----------------------------------------
        Vector3 tmp = monster.transform.rotation.eulerAngles;

        //----------------------------------------
        // 現在
        //----------------------------------------
        float cur = BattleCommonFunc.AdjustRot( monster.transform.eulerAngles.y );

        //----------------------------------------
        // ターゲット向かせて
        //----------------------------------------
        monster.transform.LookAt( target.transform );
        // LookAt is used only to read the yaw toward the target; the saved Euler angles are put
        // back, so the monster's facing does not change here.
        float vs = BattleCommonFunc.AdjustRot( monster.transform.eulerAngles.y );

        monster.transform.rotation = Quaternion.Euler( tmp );

        //----------------------------------------
        // ターゲット向かせたら現在より何度開いているか
        // もし、50度以上開いていたら
        // +50なら左側にいるから右へ移動
        // -50なら右側にいるから左へ移動する
        //----------------------------------------
        float angDiff = BattleCommonFunc.GetAngleDiff( cur, vs );
        // For example, a difference of 70 sets Move_Right, -70 sets Move_Left, and 30 sets neither
        // and restarts the count.
        if( 50.0f < angDiff )
        {
            m_Key[(int)eBattleInputKey.Move_Right] = true;
        }
        else if( angDiff < -50.0f )
        {
            m_Key[(int)eBattleInputKey.Move_Left] = true;
        }
        else
        {
            // ターゲット向かせながら移動しない
            m_MoveCount = 0.0f;
        }
    }
}
