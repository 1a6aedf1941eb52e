/*
 * Turns the player's held pointer into input. A hit on one of five UI skill buttons fires that
 * slot if its cooldowns and blocking states allow, and a press in the middle band of the screen
 * sets a move key for the half it falls in. CoolTimeUpdate ticks every slot and the global
 * cooldown on each update, with no base cooldown layer.
 */
using UnityEngine;

//----------------------------------------
// バトル用キャラ入力
//----------------------------------------
public class BattleInputChara : BattleInput
{
    public BattleInputChara()
    {
    }

    //----------------------------------------
    // プレイヤーフレームワーク更新
    //----------------------------------------
    public override void CoolTimeUpdate()
    {
        //----------------------------------------
        // いまはセッションだけで攻撃できるよう採用にしちゃう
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
            // Disabling cooldowns zeroes the global and slot cooldowns on every update, before the
            // normal countdown.
            m_GlobalCoolTime = 0.0f;
            for( int i=0; i<m_CoolTime.Length; ++i )
            {
                m_CoolTime[i] = 0.0f;
            }
        }

        m_GlobalCoolTime -= GameDefine.ElapsedFrame;
        m_GlobalCoolTime = CommonFunc.ReturnBig( m_GlobalCoolTime, 0.0f );

        for( int i=0; i<m_CoolTime.Length; ++i )
        {
            m_CoolTime[i] -= GameDefine.ElapsedFrame;
            if( m_CoolTime[i] < 0.0f ){ m_CoolTime[i] = 0.0f; }
        }
    }

    //----------------------------------------
    // プレイヤーフレームワーク更新
    //----------------------------------------
    public override void InputUpdate( bool CheckButton )
    {
        //----------------------------------------
        // いまはセッションだけで攻撃できるよう採用にしちゃう
        //----------------------------------------
        if( !BattleCommon.Instance.isEndFriendAttack ){ return; }

        // 前回押したフラグ保存
        for( int i=0; i<m_Key.Length; ++i )
        {
            // Keys are shifted before the paralysis and Fire1 checks, so a paralysed fighter or a
            // released pointer reports every key as clear.
            m_OldKey[i] = m_Key[i];
            m_Key[i] = false;
        }

        //----------------------------------------
        // マヒで行動不能になっている
        //----------------------------------------
        if( m_Fgt.GetStatus().isParalysis ){ return; }

        // Fire1 is read as held, so m_Key stays set on every update the press lasts, and
        // CheckTrigger fires only on the first.
        if( !GameInput.GetButton( "Fire1", GameInput.Layer.GAME ) ){ return; }

        if( CheckButton )
        {
            // Index i is button 0 to 4 on the first UI; its slot is 2 + i, with 3 and 4 being sub
            // 0 and 1. The first hit button decides the outcome, and any blocking check returns
            // without setting a move key either.
            for( int i=0; i<5; ++i )
            {
                // ボタン判定が押されていない
                if( !BattleCommon.Instance.GetUIMain(0).SkillButtonHitCheck(i) ){ continue; }

                //-------
                // まずは各クールタイム解除を待つ
                //-------
                if( 0.0f < m_GlobalCoolTime ){ return; }
		        if( 0.0f < m_CoolTime[0+2+i] ){ return; }

                //-------
                // チェック　暗闇状態(スキルが出せないスロットが存在する)
                //-------
                if( i == 0 && m_Fgt.GetStatus().GetStateTimer(eStateTimerType.Blindness).IsEnable() ){ return; }

                //-------
                // チェック　sub使用不可(スキルが出せないスロットが存在する)
                //-------
                if( i == 1 && m_Fgt.GetStatus().GetStateTimer(eStateTimerType.HoldSubSkill).IsEnable() ){ return; }

                //-------
                // チェック　spl使用不可(スキルが出せないスロットが存在する)
                //-------
                if( i == 2 && m_Fgt.GetStatus().GetStateTimer(eStateTimerType.HoldSplSkill).IsEnable() ){ return; }

                //-------
                //　ボタン押し判定
                //-------
                if( !BattleCommon.Instance.GetUIMain(0).SkillButtonHitCheck(i) ){ return; }

                //-------
                // サブを押されている（特殊な処理になる）
                //-------
                if( 3 <= i )
                {
                    //-------
                    // サーヴァント存在チェック
                    //-------
                    if( !m_Fgt.GetStatus().GetSubCharaData( i - 3 ).isEnable ){ return; }

                    BattleCommon.Instance.PlaySE( eBattleSE.BtnPush );

                    //-------
                    // スキル発動判定
                    //-------
                    SSkillData skillData = this.GetSkillData( i );

                    // Subs skip the SkillList check, CalcCoolTime and the name display; their
                    // cooldown is CoolTime times 4, and they always start the global cooldown
                    // whatever their flags.
                    m_CoolTime[2+i] = skillData.CoolTime * 4;
                    m_CoolTimeMax[2+i] = m_CoolTime[2+i];
                    m_Key[2+i] = true;

                    // サブのスキルを使うことができれば、共通クールタイムに反映
                    m_GlobalCoolTime = this.CalcGlobalCoolTime();
				    m_GlobalCoolTimeMax = m_GlobalCoolTime;

                    // lastSkillSubNo of 0 or 1 marks which sub fired; main skills below set -1.
                    m_LastSkillData = skillData;
                    m_LastSkillSubNo = i - 3;

                    return;
                }

                // スキルを持ってない
                if( m_Fgt.GetStatus().SkillList[i] < 0 ){ return; }

                // スキル発動音
                switch( i )
                {
                case 0: BattleCommon.Instance.PlaySE( eBattleSE.BtnPush ); break;
                case 1: BattleCommon.Instance.PlaySE( eBattleSE.BtnPushSubserve ); break;
                case 2: BattleCommon.Instance.PlaySE( eBattleSE.BtnPushSpl ); break;
                }

                //-------
                // スキル発動判定
                //-------
                SSkillData skillDataTmp = this.GetSkillData( i );

                // The cooldown uses the skill GetSkillData returned, which can be a ChangeSkill
                // replacement.
                m_CoolTime[2+i] = this.CalcCoolTime( skillDataTmp.CoolTime );
                m_CoolTimeMax[2+i] = m_CoolTime[2+i];

                m_Key[2+i] = true;

                m_LastSkillData = skillDataTmp;
                m_LastSkillSubNo = -1;

                BattleCommon.Instance.skillNameDisp.Create( m_Fgt.side, skillDataTmp.Category, skillDataTmp.Name, 1 );

                if( !skillDataTmp.CheckFlag(eSkillFlag.IgnoreGlobalCooltime) )
                {
                    m_GlobalCoolTime = this.CalcGlobalCoolTime();
                    m_GlobalCoolTimeMax = m_GlobalCoolTime;
                }
                return;
            }
        }

        // Reached when no button is hit or CheckButton is false. The position is in screen
        // fractions: (0.2, 0.5) sets Move_Left, (0.8, 0.5) sets Move_Right, and a y of 0.3 or
        // below, or 0.76 or above, sets neither.
        Vector3 pos = GameInput.GetGameScreenMousePos();

        // スキル発動ボタン上部範囲とかでない
        if( 0.3f >= pos.y || 0.76f <= pos.y ){ return; }

        // 押し判定(画面左右を半分にして、左半分でMove_Left、右半分でMove_Rightのフラグ立て)
        m_Key[(int)eBattleInputKey.Move_Left] = (pos.x < 0.5f);
        m_Key[(int)eBattleInputKey.Move_Right] = (0.5f <= pos.x);
    }
}
