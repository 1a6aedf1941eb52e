/*
 * Holds the per-slot input and cooldown state shared by the player and AI input classes, indexed
 * by eBattleInputKey values. Create binds a fighter and seeds starting cooldowns. On each update a
 * subclass ticks timers in CoolTimeUpdate, then in InputUpdate copies m_Key into m_OldKey before
 * refilling it, which is what lets CheckTrigger tell a new press from a held one. CalcCoolTime and
 * CalcGlobalCoolTime turn a base frame count into a speed-scaled one, and GetSkillData resolves
 * the skill behind a button, which a random ChangeSkill effect may swap.
 */
using UnityEngine;

//----------------------------------------
// バトル用入力
//----------------------------------------
public abstract class BattleInput : MonoBehaviour
{
    //----------------------------------------
    // protected
    //----------------------------------------
    protected BattleChara m_Fgt;
    protected bool m_Create;
    protected bool[] m_Key;
    protected bool[] m_OldKey;
    protected float[] m_CoolTime;
    protected float[] m_CoolTimeMax;
    protected float m_GlobalCoolTime;
    protected float m_GlobalCoolTimeMax;
    protected SSkillData m_LastSkillData;
    protected int m_LastSkillSubNo;

    //----------------------------------------
    // public
    //----------------------------------------
    public abstract void CoolTimeUpdate();
    public abstract void InputUpdate( bool CheckButton );

    /// <summary>
    /// Fixed base frame count fed into CalcGlobalCoolTime; the speed formula in the note below is
    /// not evaluated here.
    /// </summary>
    public static float defaultGlobalCoolTime
    {
        get
        {
            // 旧仕様書参照
            //-C(スキル待機時間)÷（2+（1÷25×MIN（キャラクター/モンスターの「素早さ」、9999）-（MIN（キャラクター/モンスターの「素早さ」,9999））×（MIN（キャラクター/モンスターの「素早さ」,9999））×0.00054））)÷33
            // PTTOP時代の要望でちょっと修正（グローバルクールタイムのみ）
            return 90.0f;
        }
    }

    /// <summary>
    /// Seven slots per array, one per key index used as m_Key[(int)Key]; the global cooldowns are
    /// not set here and start at zero.
    /// </summary>
    public BattleInput()
    {
        m_Create = false;
        m_Key = new bool[7];
        m_OldKey = new bool[7];
        m_CoolTime = new float[7];
        m_CoolTimeMax = new float[7];
    }

    public void Create( BattleChara Fgt )
    {
        m_Fgt = Fgt;
        m_Create = true;

        //----------------------------------------
        // クールタイムを数値化しておく
        //----------------------------------------
        for( int tblno = 2; tblno <= 4; tblno++ )
        {
            // Slots 2 to 4 map to skill list entries 0 to 2; a negative entry means no skill, and
            // that slot's cooldown stays at zero.
            if( m_Fgt.GetStatus().SkillList[tblno-2] < 0 ){ continue; }
            SSkillData skillData = m_Fgt.GetStatus().GetSkillData( tblno-2 );

            m_CoolTime[tblno] = this.CalcCoolTime( skillData.StartSkillCoolTime );
            m_CoolTimeMax[tblno] = m_CoolTime[tblno];
        }

        //----------------------------------------
        // 味方の場合のみサブサーヴァントをセットする
        //----------------------------------------
        if( Fgt.side == 0 )
        {
            // Only side 0 gets sub slots; each enabled sub's cooldown is its skill's CoolTime
            // times 4 with no speed scaling, the same rule BattleInputChara applies when a sub is
            // used.
            for( int tblno = (int)eBattleInputKey.SubAttack_0; tblno <= (int)eBattleInputKey.SubAttack_1; tblno++ )
            {
                if( !Fgt.GetStatus().GetSubCharaData( tblno-(int)eBattleInputKey.SubAttack_0 ).isEnable ){ continue; }
                SSkillData skillData = SkillTbl.Instance.GetDataFromIndex( Fgt.GetStatus().GetSubCharaData( tblno-(int)eBattleInputKey.SubAttack_0 ).skillList );

                m_CoolTime[tblno] = skillData.CoolTime * 4;
                m_CoolTimeMax[tblno] = m_CoolTime[tblno];
            }
        }
    }

    //----------------------------------------
    // 入力情報
    //----------------------------------------
    public bool CheckTrigger( eBattleInputKey Key )
    {
        // Skill_Any expands to the five skill and sub slots; any other key is a rising edge, true
        // only on the update where the key is set now but was clear before the last shift in
        // InputUpdate.
        switch( Key )
        {
        case eBattleInputKey.Skill_Any:
            return ( this.CheckTrigger(eBattleInputKey.Skill_0) || this.CheckTrigger(eBattleInputKey.Skill_1) ||
                     this.CheckTrigger(eBattleInputKey.Skill_2) || this.CheckTrigger(eBattleInputKey.SubAttack_0) || this.CheckTrigger(eBattleInputKey.SubAttack_1) );

        default:
            return( m_Key[(int)Key] && !m_OldKey[(int)Key] );
        }
    }

    //----------------------------------------
    // 入力情報
    //----------------------------------------
    public bool CheckPress( eBattleInputKey Key )
    {
        switch( Key )
        {
        case eBattleInputKey.Skill_Any:
            return ( this.CheckPress(eBattleInputKey.Skill_0) || this.CheckPress(eBattleInputKey.Skill_1) || this.CheckPress(eBattleInputKey.Skill_2) || this.CheckPress(eBattleInputKey.SubAttack_0) || this.CheckPress(eBattleInputKey.SubAttack_1) );

        default:
            return m_Key[(int)Key];
        }
    }

    //----------------------------------------
    // クールタイム情報
    //----------------------------------------
    public float GetCoolTime( eBattleInputKey Key )
    {
        return m_CoolTime[(int)Key];
    }

    public float GetCoolTimeMax( eBattleInputKey Key )
    {
        return m_CoolTimeMax[(int)Key];
    }

    /// <summary>
    /// These return the live arrays, so writes by a caller change this input's timers directly.
    /// </summary>
    public float[] coolTime{ get{ return m_CoolTime; } }
    public float[] coolTimeMax{ get{ return m_CoolTimeMax; } }
    public float globalCoolTime{ get{ return m_GlobalCoolTime; } }
    public float globalCoolTimeMax{ get{ return m_GlobalCoolTimeMax; } }

    // 最後に使用したスキル　ログ記録用
    public SSkillData lastUseSkillData{ get{ return m_LastSkillData; } }
    public int lastSkillSubNo{ get{ return m_LastSkillSubNo; } set{ m_LastSkillSubNo = value; } }

    //----------------------------------------
    // プロテクト関数群
    //----------------------------------------
    protected float CalcCoolTime( float BaseCoolTime )
    {
        // Divides BaseCoolTime by a speed factor. For speed 1000 under calc version 2 or later:
        // 2*10 - (1000*0.00095)^2 = 19.0975, /100 * 0.89 gives val 1.170, so a base of 300 frames
        // becomes about 256.
        float B = 2.0f;
        float C = 0.00095f;
        float D = 0.89f;
        float D2 = 0.00001f;

        float val = 1.0f;
        float speed = m_Fgt.GetStatus().Speed;

        if( 2 <= (int)BattleSetting.battleCalcVer )
        {
            if( speed < 10000.0f )
            {
                val = 1.0f + ( (B*(speed/100.0f)) - ( speed*C * speed*C ) )/100.0f * D;
            }
            else
            {
                // From 10000 speed the curve is held at its 9999 value, about 1.977 here, and only
                // the small D2 slope adds on top for each point over 9999.
                val = 1.0f + ( (B*(99.99f)) - ( (9999.0f*C) * (9999.0f*C) ) )/100.0f * D;
                val += ( speed - 9999.0f ) * D2;
            }
        }
        else
        {
            // Older calc versions divide by D instead, giving a larger factor: speed 1000 gives
            // val 1.2146, and 300 frames becomes about 247.
            if( speed < 10000.0f )
            {
                val = 1.0f + ( (B*(speed/100.0f)) - ( speed*C * speed*C ) )/100.0f / D;
            }
            else
            {
                val = 1.0f + ( (B*(99.99f)) - ( (9999.0f*C) * (9999.0f*C) ) )/100.0f / D;
                val += ( speed - 9999.0f ) * D2;
            }
        }

        // Only side 1 gets a low-HP bonus: HP as a share of BaseHP multiplies the factor, so a
        // nearly beaten enemy recasts sooner.
        float hpDiff = 1f;
        if (m_Fgt.side == 1)
        {
            float hpRet = (float)m_Fgt.GetStatus().HP / m_Fgt.GetStatus().BaseHP;
            float[] hpLine  = new float[] { 0.025f, 0.015f, 0.010f, 0.005f };
            float[] hpValue = new float[] { 1.2f, 1.4f, 1.6f, 1.8f };

            // Thresholds run from high to low and each match overwrites, so the smallest threshold
            // passed wins: a ratio of 0.012 matches 0.025 and 0.015 but not 0.010, giving 1.4.
            for( int i=0; i<hpLine.Length; i++ )
            {
                if( hpRet <= hpLine[i] )
                {
                    hpDiff = hpValue[i];
                }
            }
        }

        val *= hpDiff;

        // ReturnBig against 30 keeps the result from going below 30 frames however large val
        // grows.
        return CommonFunc.ReturnBig( 30.0f, BaseCoolTime / val );
    }

    /// <summary>
    /// Same shape as CalcCoolTime with softer constants, always the divide form, and no HP bonus.
    /// For speed 1000: 10 - 0.54^2 = 9.7084, /100 /0.68 gives val 1.1428, so 90 frames becomes
    /// about 78.8.
    /// </summary>
    protected float CalcGlobalCoolTime()
    {
        float B = 1.0f;
        float C = 0.00054f;
        float D = 0.68f;
        float D2 = 0.000007f;

        float val = 1.0f;
        float speed = m_Fgt.GetStatus().Speed;

        if( speed < 10000.0f )
        {
            val = 1.0f + ( (B*(speed/100.0f)) - ( speed*C * speed*C ) )/100.0f / D;
        }
        else
        {
            val = 1.0f + ( (B*(99.99f)) - ( (9999.0f*C) * (9999.0f*C) ) )/100.0f / D;
            val += ( speed - 9999.0f ) * D2;
        }

        return CommonFunc.ReturnBig( 30.0f, BattleInput.defaultGlobalCoolTime / val );
    }

    //----------------------------------------
    // ログ再生用データ読み込み
    //----------------------------------------
    public void Load( InputSaveData Data )
    {
        // Replay restores only timers; the saved arrays must hold at least as many entries as
        // m_CoolTime. Key state and the last skill are not restored.
        for( int i=0; i<m_CoolTime.Length; i++ )
        {
            m_CoolTime[i] = BattleSave.int2float(Data.m_CoolTime[i]);
            m_CoolTimeMax[i] = BattleSave.int2float(Data.m_CoolTimeMax[i]);
        }

        m_GlobalCoolTime = BattleSave.int2float(Data.m_GlobalCoolTime);
        m_GlobalCoolTimeMax = BattleSave.int2float(Data.m_GlobalCoolTimeMax);
    }

    //----------------------------------------
    // ボタンに対応しているSkillData取得
    //----------------------------------------
    public SSkillData GetSkillData( int Button )
    {
        // Buttons 0 to 2 read the fighter's own skills without checking for an empty slot, so
        // callers check SkillList first; 3 and 4 give sub 0 and 1; any other value returns the
        // table entry for -1.
        switch( Button )
        {
        case 0:
        case 1:
        case 2:
            {
                SSkillData skillData = m_Fgt.GetStatus().GetSkillData( Button );

                // The three effect slots are tried in order; the first ChangeSkill whose roll
                // passes replaces the skill and ends the loop, so the replacement's own effects
                // are never checked.
                for( int i=0; i<3; ++i )
                {
                    int eff_type = -1;
                    int eff_opt_a = 0;
                    int eff_opt_b = -1;

                    switch( i )
                    {
                    case 0:
                        {
                            eff_type = skillData.SkillEffectType1;
                            eff_opt_a = skillData.SkillEffectOpt1[(int)eSkillEffectOpt.A];
                            eff_opt_b = skillData.SkillEffectOpt1[(int)eSkillEffectOpt.B];
                        }
                        break;

                    case 1:
                        {
                            eff_type = skillData.SkillEffectType2;
                            eff_opt_a = skillData.SkillEffectOpt2[(int)eSkillEffectOpt.A];
                            eff_opt_b = skillData.SkillEffectOpt2[(int)eSkillEffectOpt.B];
                        }
                        break;

                    case 2:
                        {
                            eff_type = skillData.SkillEffectType3;
                            eff_opt_a = skillData.SkillEffectOpt3[(int)eSkillEffectOpt.A];
                            eff_opt_b = skillData.SkillEffectOpt3[(int)eSkillEffectOpt.B];
                        }
                        break;
                    }

                    // スキル変化効果
                    if( (eSkillEffect)eff_type != eSkillEffect.ChangeSkill ){ continue; }
                    // Option A is a chance out of 10000: with 2500, a roll of 0 to 2499 swaps the
                    // skill and 2500 or more keeps it. Option B is the replacement's ID for
                    // SkillTbl.GetData.
                    if( eff_opt_a <= (int)(GameDefine.BattleRand%10000) ){ continue; }
                
                    skillData = SkillTbl.Instance.GetData(eff_opt_b);
                    break;
                }
                return skillData;
            }

        case 3:
        case 4:
            {
                return SkillTbl.Instance.GetDataFromIndex( m_Fgt.GetStatus().GetSubCharaData( Button-3 ).skillList );
            }
        }

        return SkillTbl.Instance.GetData( -1 );
    }
}
