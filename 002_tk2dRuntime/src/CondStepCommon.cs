/*
 * Shared step routines for the battle character's condition machine, each driven by the
 * condition's Step counter. Every Cond method handles one Step value per call. Its consecutive
 * cases play an animation, wait through Wait or IsAnimEnd, fire the skill's effect or Atk, and
 * then hand over with ChangeCond; a case returns false while its wait or check is still pending.
 * CondWait and CondParalysis end in CondWaitInputCheck, which turns input into attacks, sub
 * cut-ins or movement. The attack routines share nowAtkData, which is set there, and they raise
 * the enemy's EnemyAtk stop flag during camera-locked wind-ups.
 */
using UnityEngine;

/// <summary>
/// CondStep共通
/// </summary>
public static class CondStepCommon
{
    /// <summary>
    /// Returns true when a running move should stop: movement is no longer allowed, or the key for
    /// the current MoveDir has been released. InputExec(false) runs before the keys are read.
    /// </summary>
    public static bool IsMoveEnd(BattleChara Fgt)
    {
        BattleInput Input = Fgt.GetBattleInput();
        BattleCharaCond Cond = Fgt.GetCond();
        BattleCharaMove Move = Fgt.GetMove();

        if (!Cond.IsMoveOK())
        {
            return true;
        }
        Fgt.InputExec(false);
        // Pressing the opposite key does not end the move by itself; only releasing the key of the
        // current direction does.
        if (!Input.CheckPress(eBattleInputKey.Right) &&
            Move.MoveDir == eMoveDir.eMoveDir_Right)
        {
            return true;
        }
        if (!Input.CheckPress(eBattleInputKey.Left) &&
            Move.MoveDir == eMoveDir.eMoveDir_Left)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 入力待ち状態
    /// </summary>
    /// <returns></returns>
    public static bool CondWaitInputCheck(BattleChara Fgt)
    {
        // When movement is blocked, this returns false without touching input, so the character
        // stays in its current condition.
        BattleInput Input = Fgt.GetBattleInput();
        BattleCharaCond Cond = Fgt.GetCond();
        BattleCharaMove Move = Fgt.GetMove();

        if (!Cond.IsMoveOK())
        {
            return false;
        }

        Fgt.InputExec(true);

        Fgt.MonsterHeadRot();

        //攻撃
        if (Input.CheckPress(eBattleInputKey.Skill_Any))
        {
            // Sub attacks 0 and 1 leave this character's condition unchanged. They raise the
            // enemy's EnemyAtk stop flag, start the cut-in for lastSkillSubNo, and return false.
            // Every other skill continues below.
            if( Input.CheckTrigger(eBattleInputKey.SubAttack_0) || Input.CheckTrigger(eBattleInputKey.SubAttack_1) )
            {
                Fgt.GetEnemy().GetStatus().SetStopFgt(eBattleCharaStopType.EnemyAtk, true);
                
                BattleCommon.Instance.GetCutIn().StartCutIn( Input.lastSkillSubNo );
                return false;
            }
            // nowAtkData is stored before ChangeCond because the attack routines below and
            // CheckCameraLock read the skill from it.
            SSkillData skillData = Input.lastUseSkillData;
            Cond.nowAtkData = skillData;

            switch (eMonsterMotion.MOTION_ATTACK_1 + skillData.MotionNo)
            {
                case eMonsterMotion.MOTION_ATTACK_1:
                    BattleCommon.Instance.PlayVoice(Fgt.GetMonsterBaseType(), ePlayVoiceType.Attack0);
                    break;
                case eMonsterMotion.MOTION_ATTACK_2:
                    BattleCommon.Instance.PlayVoice(Fgt.GetMonsterBaseType(), ePlayVoiceType.Attack1);
                    break;
                case eMonsterMotion.MOTION_ATTACK_3:
                    BattleCommon.Instance.PlayVoice(Fgt.GetMonsterBaseType(), ePlayVoiceType.Attack2);
                    break;
            }
            // The skill's own AtkCondNo names the condition that runs the attack.
            return Cond.ChangeCond(skillData.AtkCondNo);
            
        }
        else
        {
            // Walk-type characters move in Walk instead of Run0. In an event battle no movement
            // starts at all.
            int RunCond = eStepCond.Run0;

            if (Fgt.ControlType == eControlType.TYPE_WALK)
            {
                RunCond = eStepCond.Walk;
            }

            if (BattleSetting.isEventBattle)
            {
                return false;
            }

            //移動開始
            if (Input.CheckPress(eBattleInputKey.Right))
            {
                // Right is tested first, so holding both keys moves right.
                Move.MoveDir = eMoveDir.eMoveDir_Right;
                return Cond.ChangeCond(RunCond);
            }
            if (Input.CheckPress(eBattleInputKey.Left))
            {
                Move.MoveDir = eMoveDir.eMoveDir_Left;
                return Cond.ChangeCond(RunCond);
            }
        }
        return false;
    }

    /// <summary>
    /// 待機状態
    /// </summary>
    /// <returns></returns>
    public static bool CondWait(BattleChara Fgt)
    {
        // Step 0 picks the looping paralysis animation while a bad status is active and the wait
        // loop otherwise. Step 1 clears rotation, and every later step polls input.
        switch (Fgt.GetCond().Step)
        {
            case 0:
                if (Fgt.GetStatus().isNowBadStatus)
                {
                    return Fgt.PlayAnim(eFgtAnim.FGT_ANIM_PARALYSIS, true);
                }
                else
                {
                    return Fgt.PlayAnim(eFgtAnim.FGT_ANIM_WAIT, true);
                }
            case 1:
                return Fgt.ClearRotIsPC();
            default:
                return CondStepCommon.CondWaitInputCheck(Fgt);
        }
    }

    /// <summary>
    /// 移動のモーション再生速度の算出
    /// </summary>
    /// <returns></returns>
    public static float GetMoveSpeedRate(BattleChara Fgt)
    {
        // Worked example at Speed 5000: 1.1 × 50 = 55; (5000 × 0.00062)² = 9.61; (55 − 9.61) / 100
        // / 0.92 ≈ 0.4934. The rate is therefore about 1.493. Speed 0 gives exactly 1.0.
        float AddServeCoefficient	= 1.1f;		// 速度からの補正計算式の係数
	    float AddMainCoefficient	= 0.00062f;	// 速度からの補正計算式の係数
	    float BaseCoefficient       = 0.92f;	// 補正計算の母数（固定）
 	    float UpCoefficient			= 0.000008f;	// 速度が10000を超えた時の、さらに足すの係数
        float MoveRate = 1.0f;
        float Speed = Fgt.GetStatus().Speed;
	    if((Speed < 10000.0f))
	    {
		    // The quadratic term peaks only near Speed 14300, so the rate keeps rising across
		    // 0..9999 and meets the other branch at 9999.
		    MoveRate = 1.0f + ((AddServeCoefficient * (Speed / 100.0f)  - (Speed * AddMainCoefficient) * (Speed * AddMainCoefficient))  / 100.0f / BaseCoefficient );
	    }
	    else
	    {
		    // From 10000 upward the curve is held at its Speed 9999 value, about 1.7778, and then
		    // grows by 0.000008 per point. The 2.0 ceiling below is reached near Speed 37775.
		    MoveRate = 1.0f + ((AddServeCoefficient * 99.99f - (9999.0f * AddMainCoefficient) * (9999.0f * AddMainCoefficient))/ 100.0f / BaseCoefficient );
		    MoveRate += (Speed - 9999.0f) * UpCoefficient;
	    }

        return CommonFunc.ReturnSmall(2.0f, MoveRate);     // 上限を超えないように
    }

    /// <summary>
    /// 移動開始状態
    /// </summary>
    /// <returns></returns>
    public static bool CondMoveStart(BattleChara Fgt)
    {
        switch (Fgt.GetCond().Step)
        {
            case 0:
                // MoveSpeed is 2.4 times the rate, for example 2.4 × 1.493 ≈ 3.58 at Speed 5000,
                // and the walk animation plays at that same rate. The /36 matches the 36 passed to
                // Wait in step 1, and 2.5 × 36 = 90 for the Z rotation set here.
                float MoveSpeed = 2.4f * GetMoveSpeedRate(Fgt);
                bool Ret = Fgt.PlayAnim(eFgtAnim.FGT_ANIM_WALK, true, true, GetMoveSpeedRate(Fgt));
                Fgt.EffectMgr.CreateRunEffect();
                Fgt.GetMove().SetMoveRotZ(2.5f);
                Fgt.GetMove().SetMove(0.0f, MoveSpeed / 36.0f, 0.0f, MoveSpeed);
                return Ret;
            case 1:
                return Fgt.GetCond().Wait(36.0f);
            case 2:
                // The Z rotation set in step 0 is zeroed before handing over to StepMove.
                Fgt.GetMove().SetMoveRotZ(0.0f);
                return Fgt.GetCond().ChangeCond(eStepCond.StepMove);
        }
        return false;
    }

    /// <summary>
    /// 移動状態
    /// </summary>
    /// <returns></returns>
    public static bool CondMove(BattleChara Fgt)
    {
        // The run effect is requested on every call while moving, not only once.
        Fgt.EffectMgr.CreateRunEffect();
        if (CondStepCommon.IsMoveEnd(Fgt))
        {
            return Fgt.GetCond().ChangeCond(eStepCond.StopMove);
        }
        return false;
    }

    /// <summary>
    /// ダメージ状態(噛み付かれる、ヒートブレスを食らう)
    /// </summary>
    /// <returns></returns>
    public static bool CondDmg00(BattleChara Fgt)
    {
        // Step 0 also spawns the damaging skill's hit effect, and CreateHitEffect returns early
        // when dmgSkillEffectData is null. Step 3 routes to Dead when HP is 0 or below and back to
        // Wait otherwise.
        switch (Fgt.GetCond().Step)
        {
            case 0:
                bool Ret = Fgt.ClearRotIsPC();
                CreateHitEffect(Fgt.GetCond().dmgSkillEffectData);
                return Ret;
            case 1:
                return Fgt.PlayAnim(eFgtAnim.FGT_ANIM_HITDMG, false, false);
            case 2:
                return Fgt.IsAnimEnd();
            case 3:
                //死んでたら終了
                if (Fgt.GetStatus().HP <= 0)
                {
                    return Fgt.GetCond().ChangeCond(eStepCond.Dead);
                }
                else
                {
                    return Fgt.GetCond().ChangeCond(eStepCond.Wait);
                }
        }
        return false;
    }

    /// <summary>
    /// 死亡状態
    /// </summary>
    /// <returns></returns>
    public static bool CondDead(BattleChara Fgt)
    {
        // After the death animation ends, an enemy-side character goes to DeadEnd at once. A
        // player keeps returning false while the enemy's condition is Dead or DeadEnd.
        switch (Fgt.GetCond().Step)
        {
            case 0:
                return Fgt.PlayAnim(eFgtAnim.FGT_ANIM_DEAD, false);
            case 1:
                return Fgt.IsAnimEnd();
            case 2:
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

    /// <summary>
    /// ヒットエフェクト生成
    /// </summary>
    /// <param name="Data"></param>
    public static void CreateHitEffect(SkillEffectCalcData Data)
    {
        if (Data == null)
        {
            return;
        }
        // Active is the attacker and Passive is the character hit. Effects spawn at the passive
        // monster's hit node, and nothing spawns if that node is missing.
        BattleChara Atv = BattleCommon.Instance.GetFgt(Data.Active);
        BattleChara Fgt = BattleCommon.Instance.GetFgt(Data.Passive);
        SSkillData Skill = SkillTbl.Instance.GetData(Data.SkillID);
        BattleEffectManager EffectMgr = BattleCommon.Instance.GetBattleEffectManage();
        Transform Node = Fgt.GetMonster().GetHitEffectTransform();
        if (Node == null)
        {
            return;
        }
        
        //回転
        Vector3 Rot = Vector3.zero;
        // A player attacker turns the effect by its own Move value plus 180 degrees, while an
        // enemy attacker uses the hit player's Move value. For example, a player attacker with
        // Move 30 gives a Y rotation of −210.
        if (Atv.side == eBattleSide.eBattleSide_Player)
        {
            Rot.y = -Atv.GetMove().Move - 180.0f;
        }
        else
        {
            Rot.y = -Fgt.GetMove().Move;
        }
        // Both the main and the sub hit effect IDs spawn with the same position and rotation.
        EffectMgr.CreateEffect(Node.position, Rot, (eBattleEffect)Skill.HitEffectID);
        EffectMgr.CreateEffect(Node.position, Rot, (eBattleEffect)Skill.SubHitEffectID);
    }

    // 向きが変わったときの切り返し状態に変更。
    public static bool SetTrun(BattleChara Fgt)
    {
        // Leftward movement plays TRUN_B and any other direction plays TRUN_F, both at the speed
        // rate.
        if (Fgt.GetMove().MoveDir == eMoveDir.eMoveDir_Left)
        {
            return Fgt.PlayAnim(eFgtAnim.FGT_ANIM_TRUN_B, false, false, GetMoveSpeedRate(Fgt));
        }
        else
        {
            return Fgt.PlayAnim(eFgtAnim.FGT_ANIM_TRUN_F, false, false, GetMoveSpeedRate(Fgt));
        }
    }

    /// <summary>
    /// エフェクト設定が有効になってるかチェック
    /// </summary>
    public static bool CheckEffectLabel(SSkillData Data)
    {
        // Fails only when both EffectID and SubEffectID are negative; a skill with either one set
        // passes. On failure, callers switch to DirectAtkTimerStop_0.
        if (Data.EffectID < 0 && Data.SubEffectID < 0)
        {
            Util.LogError("SkillID:" + Data.SkillID + " " + Data.Name + " " + "EffectSetting Error!!");
            return false;
        }
        return true;
    }

    // 直接攻撃
    public static bool CondDirectAtk(BattleChara Fgt)
    {
        BattleCharaCond Cond = Fgt.GetCond();
        SSkillData Data = Cond.nowAtkData;

        // Wind-up waits are indexed by MotionNo, so MotionNo must be 0, 1 or 2. For example,
        // MotionNo 1 plays ATTACK_2 and waits 40 before Atk.
        int[] Waits = new int[] { 25, 40, 30 };

        switch (Fgt.GetCond().Step)
        {
            case 0:
                return Fgt.PlayAnim(eMonsterMotion.MOTION_ATTACK_1 + Data.MotionNo, false);
            case 1:
                return Fgt.GetCond().Wait(Waits[Data.MotionNo]);
            case 2:
                return Fgt.GetCond().Atk();
            case 3:
                // A short wait of 1 after the hit, before waiting for the animation to end.
                if (Fgt.GetCond().Wait(1.0f))
                {
                    return true;
                }
                return false;
            case 4:
                return Fgt.IsAnimEnd();
            case 5:
                return Fgt.GetCond().ChangeCond(eStepCond.Wait);
        }
        return false;
    }

    // 弾攻撃
    public static bool CondBulletAtk(BattleChara Fgt)
    {
        BattleCharaCond Cond = Fgt.GetCond();
        SSkillData Data = Cond.nowAtkData;

        int[] Waits = new int[] { 25, 40, 30};

        // The effect check runs on every call, before the Step switch, so a skill with no effect
        // IDs is sent to DirectAtkTimerStop_0 from whatever step it has reached.
        if (CondStepCommon.CheckEffectLabel(Data) == false)
        {
            return Fgt.GetCond().ChangeCond(eStepCond.DirectAtkTimerStop_0);
        }

        switch (Fgt.GetCond().Step)
        {
            case 0:
                // The enemy is frozen only when CheckCameraLock holds. Step 3 repeats that test to
                // release it after the post-shot wait of 7.
                if (CheckCameraLock(Fgt))
                {
                    Fgt.GetEnemy().GetStatus().SetStopFgt(eBattleCharaStopType.EnemyAtk, true);
                }
                // These flags are reset because later steps poll them. calcBulletAttack and
                // endBullet are not set anywhere in this file, and endAnim is set in step 4.
                Cond.calcBulletAttack = false;
                Cond.endBullet = false;
                Cond.endAnim = false;
                return Fgt.PlayAnim(eMonsterMotion.MOTION_ATTACK_1 + Data.MotionNo, false);
            case 1:
                return Fgt.GetCond().Wait(Waits[Data.MotionNo]);
            case 2:
                //弾発射
                BattleCommon.Instance.GetBattleEffectManage().CreateBallet(Fgt, 0.0f, 20.0f, (eBattleEffect)Data.EffectID);
                return true;
            case 3:
                if (Fgt.GetCond().Wait(7.0f))
                {
                    if (CheckCameraLock(Fgt))
                    {
                        Fgt.GetEnemy().GetStatus().SetStopFgt(eBattleCharaStopType.EnemyAtk, false);
                    }
                    return true;
                }
                return false;
            case 4:
                // This step repeats until endBullet is true. It records when the attack animation
                // has ended and calls Atk on each call while calcBulletAttack is true.
                if (Fgt.IsAnimEnd())
                {
                    Cond.endAnim = true;
                }
                if (Cond.calcBulletAttack == true)
                {
                    Fgt.GetCond().Atk();
                }
                return Cond.endBullet ;
            case 5:
                if (Fgt.GetCond().Wait(1.0f))
                {
                    return true;
                }
                return false;
            case 6:
                // If the animation had not ended by the time the bullet finished, this step waits
                // for it.
                if (Cond.endAnim == false)
                {
                    return Fgt.IsAnimEnd();
                }
                return true;
            case 7:
                return Fgt.GetCond().ChangeCond(eStepCond.Wait);
        }
        return false;
    }

    // サンダー
    public static bool CondThunderAtk(BattleChara Fgt)
    {
        BattleCharaCond Cond = Fgt.GetCond();
        SSkillData Data = Cond.nowAtkData;
        
        if (CondStepCommon.CheckEffectLabel(Data) == false)
        {
            return Fgt.GetCond().ChangeCond(eStepCond.DirectAtkTimerStop_0);
        }

        int[] Waits = new int[] { 25, 40, 30 };
        switch (Fgt.GetCond().Step)
        {
            case 0:
                if (CheckCameraLock(Fgt))
                {
                    Fgt.GetEnemy().GetStatus().SetStopFgt(eBattleCharaStopType.EnemyAtk, true);
                }
                Cond.calcBulletAttack = false;
                Cond.endBullet = false;
                Cond.endAnim = false;
                return Fgt.PlayAnim(eMonsterMotion.MOTION_ATTACK_1 + Data.MotionNo, false);
            case 1:
                return Fgt.GetCond().Wait(Waits[Data.MotionNo]);
            case 2:
                //弾発射
                switch (Fgt.GetCond().Cond)
                {
                    // The current condition selects the strike. The Enemy variants target the
                    // enemy's position and the Self variants this character's own. TimerStop
                    // variants pass true as the last argument and NoTimerStop variants pass false.
                    // Any other condition spawns nothing, but the step still returns true.
                    case eStepCond.ThunderAtkTimerStopEnemy:
                        BattleCommon.Instance.GetBattleEffectManage().CreateThunder(Fgt, 30.0f, (eBattleEffect)Data.EffectID, Fgt.GetEnemy().gameObject.transform.position, true);
                        BattleCommon.Instance.GetBattleEffectManage().CreateThunder(Fgt, 30.0f, (eBattleEffect)Data.SubEffectID, Fgt.GetEnemy().gameObject.transform.position, true);
                        break;
                    case eStepCond.ThunderAtkNoTimerStopEnemy:
                        BattleCommon.Instance.GetBattleEffectManage().CreateThunder(Fgt, 30.0f, (eBattleEffect)Data.EffectID, Fgt.GetEnemy().gameObject.transform.position, false);
                        BattleCommon.Instance.GetBattleEffectManage().CreateThunder(Fgt, 30.0f, (eBattleEffect)Data.SubEffectID, Fgt.GetEnemy().gameObject.transform.position, false);
                        break;
                    case eStepCond.ThunderAtkTimerStopSelf:
                        BattleCommon.Instance.GetBattleEffectManage().CreateThunder(Fgt, 30.0f, (eBattleEffect)Data.EffectID, Fgt.gameObject.transform.position, true);
                        BattleCommon.Instance.GetBattleEffectManage().CreateThunder(Fgt, 30.0f, (eBattleEffect)Data.SubEffectID, Fgt.gameObject.transform.position, true);
                        break;

                    case eStepCond.ThunderAtkNoTimerStopSelf:
                        BattleCommon.Instance.GetBattleEffectManage().CreateThunder(Fgt, 30.0f, (eBattleEffect)Data.EffectID, Fgt.gameObject.transform.position, false);
                        BattleCommon.Instance.GetBattleEffectManage().CreateThunder(Fgt, 30.0f, (eBattleEffect)Data.SubEffectID, Fgt.gameObject.transform.position, false);
                        break;
                }
                return true;
            case 3:
                if (Fgt.GetCond().Wait(7.0f))
                {
                    if (CheckCameraLock(Fgt))
                    {
                        Fgt.GetEnemy().GetStatus().SetStopFgt(eBattleCharaStopType.EnemyAtk, false);
                    }
                    return true;
                }
                return false;
            case 4:
                // When the animation ends, the looping wait animation starts. calcBulletAttack is
                // cleared as it is consumed, so each time it is raised yields exactly one Atk.
                if (Fgt.IsAnimEnd())
                {
                    Cond.endAnim = true;

                    Fgt.PlayAnim(eFgtAnim.FGT_ANIM_WAIT, true);
                }

                if (Cond.calcBulletAttack == true)
                {
                    Cond.calcBulletAttack = false;
                    Fgt.GetCond().Atk();
                }

                return Cond.endBullet ;
            case 5:
                if (Fgt.GetCond().Wait(1.0f))
                {
                    return true;
                }
                return false;
            case 6:
                if (Cond.endAnim == false)
                {
                    return Fgt.IsAnimEnd();
                }
                return true;
            case 7:
                return Fgt.GetCond().ChangeCond(eStepCond.Wait);
        }
        return false;
    }

    // ブレス
    public static bool CondBreathAtk(BattleChara Fgt)
    {
        BattleCharaCond Cond = Fgt.GetCond();
        SSkillData Data = Cond.nowAtkData;

        int[] Waits = new int[] { 25, 40, 30};

        if (CondStepCommon.CheckEffectLabel(Data) == false)
        {
            return Fgt.GetCond().ChangeCond(eStepCond.DirectAtkTimerStop_0);
        }

        switch (Fgt.GetCond().Step)
        {
            case 0:
                if (CheckCameraLock(Fgt))
                {
                    Fgt.GetEnemy().GetStatus().SetStopFgt(eBattleCharaStopType.EnemyAtk, true);
                }
                Cond.calcBulletAttack = false;
                Cond.endBullet = false;
                Cond.endAnim = false;
                return Fgt.PlayAnim(eMonsterMotion.MOTION_ATTACK_1 + Data.MotionNo, false);
            case 1:
                return Fgt.GetCond().Wait(Waits[Data.MotionNo]);
            case 2:
                //弾発射
                BattleCommon.Instance.GetBattleEffectManage().CreateBreath(Fgt, 20.0f, (eBattleEffect)Data.EffectID);
                return true;
            case 3:
                if (Fgt.GetCond().Wait(7.0f))
                {
                    if (CheckCameraLock(Fgt))
                    {
                        Fgt.GetEnemy().GetStatus().SetStopFgt(eBattleCharaStopType.EnemyAtk, false);
                    }
                    return true;
                }
                return false;
            case 4:
                // Breath damage is applied once, when the attack animation ends; this routine does
                // not poll calcBulletAttack or endBullet.
                if (Fgt.IsAnimEnd())
                {
                    Cond.endAnim = true;
                    Fgt.GetCond().Atk();
                    return true;
                } 
                return false;
            case 5:
                if (Fgt.GetCond().Wait(1.0f))
                {
                    return true;
                }
                return false;
            case 6:
                return Fgt.GetCond().ChangeCond(eStepCond.Wait);
        }
        return false;
    }

    // 設置攻撃（直接攻撃時の攻撃のタイミング調整専用）
    public static bool CondSplDirectAtk(BattleChara Fgt)
    {
        BattleCharaCond Cond = Fgt.GetCond();
        SSkillData Data = Cond.nowAtkData;
        int[] Waits = new int[]{25, 40, 30 };

        switch (Fgt.GetCond().Step)
        {
            case 0:
                // Unlike the other attack routines, the freeze here depends on CameraNo alone and
                // ignores continuumCount. It is lifted as soon as the wind-up wait ends, before
                // Atk.
                if (0 < Data.CameraNo)
                {
                    Fgt.GetEnemy().GetStatus().SetStopFgt(eBattleCharaStopType.EnemyAtk, true);
                }
                return Fgt.PlayAnim(eMonsterMotion.MOTION_ATTACK_1 + Data.MotionNo, false);
            case 1:
                if (Fgt.GetCond().Wait(Waits[Data.MotionNo]))
                {
                    if (0 < Data.CameraNo)
                    {
                        Fgt.GetEnemy().GetStatus().SetStopFgt(eBattleCharaStopType.EnemyAtk, false);
                    }
                    return true;
                }
                return false;
            case 2:
                return Fgt.GetCond().Atk();
            case 3:
                if (Fgt.GetCond().Wait(1.0f))
                {
                    return true;
                }
                return false;
            case 4:
                return Fgt.IsAnimEnd();
            case 5:
                return Fgt.GetCond().ChangeCond(eStepCond.Wait);
        }
        return false;
    }

    // 盾攻撃
    public static bool CondShieldAtk(BattleChara Fgt)
    {
        BattleCharaCond Cond = Fgt.GetCond();
        SSkillData Data = Cond.nowAtkData;

        int[] Waits = new int[] { 25, 40, 30 };

        if (CondStepCommon.CheckEffectLabel(Data) == false)
        {
            return Fgt.GetCond().ChangeCond(eStepCond.DirectAtkTimerStop_0);
        }

        switch (Fgt.GetCond().Step)
        {
            case 0:
                if (CheckCameraLock( Fgt ))
                {
                    Fgt.GetEnemy().GetStatus().SetStopFgt(eBattleCharaStopType.EnemyAtk, true);
                }
                Cond.calcBulletAttack = false;
                Cond.endBullet = false;
                Cond.endAnim = false;
                return Fgt.PlayAnim(eMonsterMotion.MOTION_ATTACK_1 + Data.MotionNo, false);
            case 1:
                return Fgt.GetCond().Wait(Waits[Data.MotionNo]);
            case 2:
                //盾発生
                BattleCommon.Instance.GetBattleEffectManage().CreateShield(Fgt, 20.0f, (eBattleEffect)Data.EffectID);
                return true;
            case 3:
                if (Fgt.GetCond().Wait(7.0f))
                {
                    if (CheckCameraLock(Fgt))
                    {
                        Fgt.GetEnemy().GetStatus().SetStopFgt(eBattleCharaStopType.EnemyAtk, false);
                    }
                    return true;
                }
                return false;
            // As with breath, Atk runs once, when the animation ends.
            case 4:
                if (Fgt.IsAnimEnd())
                {
                    Cond.endAnim = true;
                    Fgt.GetCond().Atk();
                    return true;
                }
                return false;
            case 5:
                if (Fgt.GetCond().Wait(1.0f))
                {
                    return true;
                }
                return false;
            case 6:
                return Fgt.GetCond().ChangeCond(eStepCond.Wait);
        }
        return false;
    }

    // 睨まれたときの攻撃
    public static bool CondAtkTimerStop(BattleChara Fgt)
    {
        switch (Fgt.GetCond().Step)
        {
            case 0:
                Fgt.GetEnemy().GetStatus().SetStopFgt(eBattleCharaStopType.EnemyAtk, true);
                // The motion comes from the condition's distance from DirectAtkTimerStop_0, halved
                // with integer division. Offsets 0–1 play ATTACK_1, 2–3 ATTACK_2 and 4–5 ATTACK_3.
                // The enemy stays frozen through the whole animation and is released just before
                // Atk.
                return Fgt.PlayAnim(eMonsterMotion.MOTION_ATTACK_1 + (Fgt.GetCond().Cond - eStepCond.DirectAtkTimerStop_0) / 2, false);
            case 1:
                return Fgt.IsAnimEnd();
            case 2:
                Fgt.GetEnemy().GetStatus().SetStopFgt(eBattleCharaStopType.EnemyAtk, false);
                return Fgt.GetCond().Atk();
            case 3:
                if (Fgt.GetCond().Wait(1.0f))
                {
                    return true;
                }
                return false;
            case 4:
                return Fgt.GetCond().ChangeCond(eStepCond.Wait);
        }
        return false;
    }

    // 麻痺
    public static bool CondParalysis(BattleChara Fgt)
    {
        // Steps 0 and 1 match CondWait. Every step from 2 on falls through to input polling.
        switch (Fgt.GetCond().Step)
        {
            case 0:
                if (Fgt.GetStatus().isNowBadStatus)
                {
                    return Fgt.PlayAnim(eFgtAnim.FGT_ANIM_PARALYSIS, true);
                }
                else
                {
                    return Fgt.PlayAnim(eFgtAnim.FGT_ANIM_WAIT, true);
                }
            case 1:
                return Fgt.ClearRotIsPC();
        }

        return CondWaitInputCheck(Fgt);
    }

    public static bool CheckCameraLock(BattleChara Fgt)
    {
        BattleCharaCond Cond = Fgt.GetCond();
        SSkillData Data = Cond.nowAtkData;

        // True only for a skill with a positive CameraNo while continuumCount is 0. With a
        // non-zero continuumCount, the attack routines leave the enemy unfrozen.
        return (0 < Data.CameraNo && 0 == Cond.continuumCount);
    }
}
