/*
 * Holds one fighter's passive battle skills in parallel arrays and answers battle queries from
 * them. AddSkill fills the arrays. Each query scans the live entries, looks each ID up in
 * PassiveBtlTbl and checks its three option slots, adding OptValue plus OptLvUP times (level - 1),
 * so level 1 uses the table value alone. Rates are kept in ten-thousandths and divided by 10000 to
 * get fractions. SetSide must run before IsDodge or an EventBattleDmgUP query, because both reach
 * the opponent's calculator through BattleCommon; the side also selects between the capped and
 * uncapped resist and shield rules.
 */
using UnityEngine;
using System.Collections;

public class BattlePassiveSkillCalc
{
    /// <summary>
    /// Fixed capacity. AddSkill logs when it is full, and a new ID added past 90 is dropped while
    /// an existing ID still stacks.
    /// </summary>
    const int c_SkillMax = 90;

    /// <summary>
    /// Side index passed to BattleCommon.Instance.GetFgt. Side 0 always gets the lower resist and
    /// shield limits.
    /// </summary>
    private int m_Side;

    private int[] m_SkillID;
    private int[] m_Level;
    /// <summary>
    /// The part of each level that was added with isBase. An entry added only with isBase false
    /// keeps 0 here.
    /// </summary>
    private int[] m_BaseLevel;
    private int m_Num;

	public BattlePassiveSkillCalc() { m_Num = 0; m_SkillID = new int[ c_SkillMax ]; m_Level = new int[c_SkillMax]; m_BaseLevel = new int[c_SkillMax]; }

    public void SetSide( int Side ) { m_Side = Side; }

    // 画面表示用のデータを取得
    public SkillDispData[] GetDispData()
    {
        if(m_Num <= 0)
        {
            return null;
        }

        SkillDispData[] Data = new SkillDispData[m_Num];

        for(int i=0;i<m_Num;i++)
        {
            Data[i] = new SkillDispData(true,m_SkillID[i], m_Level[i], m_BaseLevel[i]);
        }

        return Data;
    }

    /// <summary>
    /// Lists the entries whose table data has the EnableSubChara flag. It returns null when there
    /// are no entries at all, but an empty array when entries exist and none qualify.
    /// </summary>
    public SkillDispData[] GetEnableSubCharaSkill()
    {
        if(m_Num <= 0)
        {
            return null;
        }

        ArrayList Array = new ArrayList();
        for(int i=0;i<m_Num;i++)
        {
            PassiveBtlSkillData BaseData = PassiveBtlTbl.GetData(m_SkillID[i]);
            if(BaseData.CheckFlag(PassiveBtlSkillData.eFlag.EnableSubChara) == false)
            {
                // サブキャラが有効に出来ないものは除く
                continue;
            }

            SkillDispData Data = new SkillDispData(true,m_SkillID[i], m_Level[i], m_BaseLevel[i]);
            Array.Add(Data);
        }

        // ToArray with the element type produces a typed SkillDispData array.
        return (SkillDispData[])Array.ToArray( typeof(SkillDispData) );
    }

    // 積む
    public void AddSkill(int SkillID, int Level, bool isBase)
    {
        // A negative ID or a level of zero or less is ignored without logging.
        if( SkillID < 0 || Level <= 0 )
        {
            return;
        }

        // This only logs. The new-entry write below is skipped when full.
        if( c_SkillMax <= m_Num )
        {
            Util.Log("PassiveSkillCalc Memory Over!!");
        }

        // 同一IDが無いか探す
        for(int i=0;i<m_Num;i++)
        {
            // IDが有ったら強化
            if( m_SkillID[i] == SkillID )
            {
                m_Level[i] += Level;

                if (isBase)
                {
                    m_BaseLevel[i] += Level;
                }
                return;
            }
        }

        // 新規追加
        if( c_SkillMax <= m_Num )
        {
            return;
        }
        // A new ID goes into the next free slot. m_Num counts the live entries, and entries are
        // never removed.
        m_SkillID[m_Num] = SkillID;
        m_Level[m_Num] = Level;

        if(isBase == true)
        {
            m_BaseLevel[m_Num] = Level;
        }

        // カウントアップ
        ++m_Num;
    }

    
    // ステート変化するスキル効果かどうか
    private bool IsStateChangeSkill(ePassiveBtlSkillEffect Type)
    {
        // True for the twelve stat up and stat down effects, including AllUp and AllDown.
        // ChangeState returns 0 for any other type.
        switch (Type)
        {
            case ePassiveBtlSkillEffect.AtkUp   :
            case ePassiveBtlSkillEffect.GrdUp   :
            case ePassiveBtlSkillEffect.SpdUp   :
            case ePassiveBtlSkillEffect.CriUp   :
            case ePassiveBtlSkillEffect.HpUP    :
            case ePassiveBtlSkillEffect.AtkDown :
            case ePassiveBtlSkillEffect.GrdDown :
            case ePassiveBtlSkillEffect.SpdDown :
            case ePassiveBtlSkillEffect.CriDown :
            case ePassiveBtlSkillEffect.HpDown  :
            case ePassiveBtlSkillEffect.AllUp   :
            case ePassiveBtlSkillEffect.AllDown : return true;
        }

        return false;
    }

    private bool IsStateUpSkill(ePassiveBtlSkillEffect Type)
    {
        switch (Type)
        {
            case ePassiveBtlSkillEffect.AtkUp:
            case ePassiveBtlSkillEffect.GrdUp:
            case ePassiveBtlSkillEffect.SpdUp:
            case ePassiveBtlSkillEffect.CriUp:
            case ePassiveBtlSkillEffect.HpUP:
            case ePassiveBtlSkillEffect.AllUp: return true;
        }
        return false;
    }

    private bool IsStateDownSkill(ePassiveBtlSkillEffect Type)
    {
        switch (Type)
        {
            case ePassiveBtlSkillEffect.AtkDown:
            case ePassiveBtlSkillEffect.GrdDown:
            case ePassiveBtlSkillEffect.SpdDown:
            case ePassiveBtlSkillEffect.CriDown:
            case ePassiveBtlSkillEffect.HpDown:
            case ePassiveBtlSkillEffect.AllDown: return true;
        }
        return false;
    }

    // 指定したタイプのステートを所持スキルを使用して変化させて返す
    public int ChangeState( ePassiveBtlSkillEffect Type, int Base, bool IsInBattle = false )
    {
        // ステータス変化じゃなければ0を返す
        if(IsStateChangeSkill(Type) == false)
        {
            return 0;
        }

        // 特定状態タイプの場合は、全体のタイプに置き換える
        ePassiveBtlSkillEffect AllType = Type;
        // A query for a single stat also collects AllUp or AllDown options, so an AllUp skill
        // raises AtkUp, GrdUp and the rest. A query for AllUp itself matches only AllUp.
        if (IsStateUpSkill(Type))
        {
            AllType = ePassiveBtlSkillEffect.AllUp;
        }
        else if (IsStateDownSkill(Type))
        {
            AllType = ePassiveBtlSkillEffect.AllDown;
        }

        // Flat values add up in Value and percentages in Per, and the result is the change only.
        // Base 1000 with Value 50 and Per 0.1 gives 50 + 100 = 150.
        float Per = 0.0f;
        int Value = 0;
        for(int i=0;i<m_Num;i++)
        {
            PassiveBtlSkillData Data = PassiveBtlTbl.GetData(m_SkillID[i]);
            // The two modes take disjoint skill sets. In battle only terrain bonus and level
            // difference skills count; otherwise only the remaining skills count.
            if( IsInBattle == true )
            {
                // バトル中
                // 地形ボーナススキル・レベル差ダメージUップスキル以外は対象スキルではない
                if( Data.IsTerrainBonusSkill() == false && Data.IsLevelDmgUpSkill() == false )
                {
                    continue;
                }
            }
            else
            {
                // 計算時(オペレーターの編成時)
                if( Data.IsTerrainBonusSkill() == true || Data.IsLevelDmgUpSkill() == true )
                {
                    // 地形ボーナススキルとレベル差ダメージUpスキルは除外する
                    continue;
                }
            }


            // 3つのスキル効果からこのスキルが発動するステート変化があるか探す
            for(int j=0;j<3;j++)
            {
                // A skill with two matching slots, for example AtkUp and AllUp, adds both of them.
                if( Data.Opt[j].Type == (int)Type || Data.Opt[j].Type == (int)AllType )
                {
                    // 足す値と%と足す値
                    Value += Data.Opt[j].OptValue[0] + Data.Opt[j].OptLvUP[0] * ( m_Level[i] - 1 );
					// Dividing by 10000 means an option of 1000 at level 1 adds 0.1.
					Per += ( Data.Opt[j].OptValue[1] + Data.Opt[j].OptLvUP[1] * ( m_Level[i] - 1 ) ) / ((float)10000 );
                }
            }
        }

        // 足す値を足した後に掛け算した値を返す
        return Value + (int)((float)Base * Per);
    }

    // 異常内部的中の回避の計算
    public bool IsResist( ePassiveBtlSkillEffect Type )
    {
        // Only the four resist effects are rolled; any other type returns false.
        switch (Type)
        {
            case ePassiveBtlSkillEffect.ResistParalyze:
            case ePassiveBtlSkillEffect.ResistBlindness:
            case ePassiveBtlSkillEffect.ResistHold:
            case ePassiveBtlSkillEffect.ResistDmgOfTime:
            break;

            default: return false;
        }

        // Rate sums OptValue[0] in ten-thousandths, so a Rate of 2500 passes the final roll when
        // BattleRand % 10000 is below 2500.
        int Rate = 0;
        for(int i=0;i<m_Num;i++)
        {
            for(int j=0;j<3;j++)
            {
                PassiveBtlSkillData Data = PassiveBtlTbl.GetData(m_SkillID[i]);
                if(Data.Opt[j].Type == (int)Type)
                {
                    Rate += Data.Opt[j].OptValue[0] + Data.Opt[j].OptLvUP[0] * ( m_Level[i] - 1 );
                }
            }
        }

        // Side 0, or a calc version before Ver1_3, caps the rate at 8000, which is 80%.
        if( 0 == m_Side || (int)BattleSetting.battleCalcVer < (int)eBattleCalc.Ver1_3 )
        {
            // いしせん（旧計算式）は、Max80%
            switch (Type)
            {
                case ePassiveBtlSkillEffect.ResistParalyze  :
                case ePassiveBtlSkillEffect.ResistBlindness :
                case ePassiveBtlSkillEffect.ResistHold      :
                case ePassiveBtlSkillEffect.ResistDmgOfTime : { if( 8000 < Rate ) { Rate = 8000; } } break;
            }
        }
        else
        {
            // いしせん追加分(10月28日)　防御側は100%いける
            if ( 10000 <= Rate ) { return true; }
        }

        // 内部的中を回避出来るかの計算(100%だと常にfalseを返してしまう)
        return (GameDefine.BattleRand % 10000) < Rate;
    }

    // 反撃が出るかどうか
    public bool IsCounter(bool IsMissile)
    {
        return false;
    }

    // 命中率上昇スキルの取得
    public float GetHitRateUpRate(bool IsMissile)
    {
        int Rate = 0;
        for(int i=0;i<m_Num;i++)
        {
			for( int j = 0; j < 3; j++ )
			{
				PassiveBtlSkillData Data = PassiveBtlTbl.GetData( m_SkillID[ i ] );
				if( Data.Opt[ j ].Type != (int)ePassiveBtlSkillEffect.HitRateUp ) { continue; }

				// An OptValue[1] of 0 limits the option to non-missile attacks and 1 limits it to
				// missile attacks; any other value applies to both.
				if( Data.Opt[ j ].OptValue[ 1 ] == 0 && IsMissile ) { continue; }
				if( Data.Opt[ j ].OptValue[ 1 ] == 1 && !IsMissile ) { continue; }

				Rate += Data.Opt[ j ].OptValue[ 0 ] + Data.Opt[ j ].OptLvUP[ 0 ] * ( m_Level[ i ] - 1 );
			}
        }

        // The sum is capped at 25000, so the returned fraction is at most 2.5. For example, 3000
        // gives 0.3.
        if(25000 < Rate)
        {
            Rate = 25000;
        }

        return Rate / (float)10000;
    }

    // 回避スキルの計算
    public bool IsDodge(bool IsMissile)
    {
        int Rate = 0;
        for(int i=0;i<m_Num;i++)
        {
			for( int j = 0; j < 3; j++ )
			{
				PassiveBtlSkillData Data = PassiveBtlTbl.GetData( m_SkillID[ i ] );
				if( Data.Opt[ j ].Type != (int)ePassiveBtlSkillEffect.Dodge ) { continue; }

				// Uses the same missile filter on OptValue[1] as GetHitRateUpRate.
				if( Data.Opt[ j ].OptValue[ 1 ] == 0 && IsMissile ) { continue; }
				if( Data.Opt[ j ].OptValue[ 1 ] == 1 && !IsMissile ) { continue; }

				Rate += Data.Opt[ j ].OptValue[ 0 ] + Data.Opt[ j ].OptLvUP[ 0 ] * ( m_Level[ i ] - 1 );
			}
        }

        // Without a dodge option, the opponent is never looked up.
        if(Rate == 0)
        {
            // スキル効果がついてない
            return false;
        }

        if(6700 < Rate)
        {
            // 最大回避率67%
            Rate = 6700;
        }

        // Traced through the code below: Rate 6700 becomes 0.67. An opponent hit bonus of 0.3 then
        // gives CheckVal 1.3 × 0.33 ≈ 0.43, so Rate becomes about 5710, a chance of roughly 57%.
        float Dodge = Rate / (float)10000;
        float EnemyHitRate = BattleCommon.Instance.GetFgt(m_Side).GetEnemy().GetStatus().passiveSkillCalc.GetHitRateUpRate(IsMissile);

        // 命中率上昇スキルによって回避率が変化する
        // 命中率：30% + 30%のスキル持ち→30%*(1.0f+0.3f)
        // 回避率が67%の場合ならこうなる→30%(1.0f+0.3f)*(1.0f-0.67f)の結果は39%
        float CheckVal = (1.0f + EnemyHitRate) * (1.0f - Dodge);

        // 足した結果100%以上の場合は回避出来ないので、そのままfalseを返す
        if(1 <= CheckVal)
        {
            return false;
        }

        // 通常の回避計算だと、命中率が上がった分が無効になってしまう
        // なので、上がった数値を逆数にして、元の確率に足した値を求める

        // この場合は1-0.39=0.61が確率になるので61%の確率になる
        Rate = (int)((1.0f - CheckVal) * (float)10000);

        // 内部的中を回避出来るかの計算(100%だと常にfalseを返してしまう)
        return (GameDefine.BattleRand % 10000) < Rate;
    }

    // 自動反撃ダメージ計算（固定+攻撃力*係数+敵ＨＰ*係数)
    public int GetAutoCounterDmg(bool IsMissile, int EnemyBaseHP, BattleChara Fgt)
    {
        // The auto counter adds three parts. OptValue[0] is flat, OptValue[1] is a fraction of
        // EnemyBaseHP and OptValue[3] is a fraction of Fgt's AtkBase, while OptValue[2] is the
        // missile filter. For example, 100 flat, 0.05 of 2000 HP and 0.1 of 500 attack give 100 +
        // 100 + 50 = 250.
        int Value = 0;
        float AutoPer = 0.0f;
        float GrdPer = 0.0f;
        for (int i = 0; i < m_Num; i++)
        {
            for( int j = 0; j < 3; j++ )
            {
                PassiveBtlSkillData Data = PassiveBtlTbl.GetData( m_SkillID[ i ] );
                if( Data.Opt[ j ].Type != (int)ePassiveBtlSkillEffect.AutoCounter ) { continue; }

                if( Data.Opt[ j ].OptValue[ 2 ] == 0 && IsMissile ) { continue; }
                if( Data.Opt[ j ].OptValue[ 2 ] == 1 && !IsMissile ) { continue; }

                Value += Data.Opt[ j ].OptValue[ 0 ] + Data.Opt[ j ].OptLvUP[ 0 ] * ( m_Level[ i ] - 1 );
                AutoPer += ( Data.Opt[ j ].OptValue[ 1 ] + Data.Opt[ j ].OptLvUP[ 1 ] * ( m_Level[ i ] - 1 ) ) / ((float)10000);
                GrdPer += ( Data.Opt[ j ].OptValue[ 3 ] + Data.Opt[ j ].OptLvUP[ 3 ] * ( m_Level[ i ] - 1 ) ) / ((float)10000);
            }
        }

        // Valueは固定パラメータ
        // 敵のHP*AutoPerの計算
        // 自分の攻撃力にGrdPerをかけた計算
        if (AutoPer == 0.0f && Value == 0 && GrdPer == 0.0f)
        {
            // 計算ダメージ上がってない
            return 0;
        }

        return Value + (int)( EnemyBaseHP * AutoPer ) + (int)(GrdPer * Fgt.GetStatus().AtkBase );
    }


    // 攻撃貫通処理（地形でダメージ半減が発動しない）
    public bool IsAtkPenetration( eSkillCategory Category )
    {
        // True when any penetration option names this category in OptValue[0], or holds 3, which
        // matches every category.
        for ( int i = 0; i < m_Num; ++i )
        {
            for ( int j = 0 ; j < 3 ; ++j )
            {
                PassiveBtlSkillData Data = PassiveBtlTbl.GetData( m_SkillID[ i ] );
                if ( Data.Opt[ j ].Type != (int)ePassiveBtlSkillEffect.AtkPenetration ) {  continue; }

                if ( Data.Opt[ j ].OptValue[0] == (int)Category ) { return true;}
                if ( Data.Opt[ j ].OptValue[0] == 3 ) { return true;}
            }
        }

        return false;
    }


    // クリティカル時の追加ダメージ
    public float GetCriticalAddDmg(float BaseDMG)
    {
        // Returns only the extra damage; BaseDMG 800 with a summed 0.25 gives 200.
        float Per = 0.0f;
        for(int i=0;i<m_Num;i++)
        {
            for(int j=0;j<3;j++)
            {
                PassiveBtlSkillData Data = PassiveBtlTbl.GetData(m_SkillID[i]);
                if( Data.Opt[j].Type != (int)ePassiveBtlSkillEffect.CriticalDmgScaleUp ) { continue; }
                Per += ( Data.Opt[j].OptValue[0] + Data.Opt[j].OptLvUP[0] * ( m_Level[i] - 1 ) ) / ((float)10000);
            }
        }

        return BaseDMG * Per;
    }

    // アタックスキルツリーの取得
    // SkillType3　タイプ、EnemyMonster0ドラゴン,1,2,3,4,5
    public float GetSkillTypeAddDMGRate(int SkillType, int EnemyMonster, int EnemyGroup)
    {
        // A negative EnemyMonster or EnemyGroup turns that filter off, so with both at -1 every
        // option of SkillType counts. SkillType is compared directly with the option's type
        // number.
        float Per = 0.0f;
        for(int i=0;i<m_Num;i++)
        {
            for(int j=0;j<3;j++)
            {
                PassiveBtlSkillData Data = PassiveBtlTbl.GetData(m_SkillID[i]);

                // スキルタイプが違う
                if(Data.Opt[j].Type != SkillType) continue;

                // 引数が０以上なら敵のモンスタータイプチェック
                if(0 <= EnemyMonster)
                {
                    if(Data.Opt[j].OptValue[1] != EnemyMonster){
                        continue;
                    }
                }

                // 引数が０以上なら敵のグループチェック
                if(0 <= EnemyGroup)
                {
                    if(Data.Opt[j].OptValue[1] != EnemyGroup){
                        continue;
                    }
                }

                // 足した割合求める
                // レベル補正は万分率で来るので、0.0f〜x.0f式に補正する
                Per += ((Data.Opt[j].OptValue[0] + Data.Opt[j].OptLvUP[0] * ( m_Level[i] - 1 )) / ((float)10000));
            }
        }

        return Per;
    }

    // 悪態追加ダメージ
    public float GetBadStateAddDMG(float baseDMG, BattleChara fgtOwn, BattleChara fgtEnemy, bool isAttack = true)
    {
        float Per = 0.0f;

		// When isAttack is false, both types are swapped for their damage-down counterparts, which
		// is how GetDecDmg calls this.
		ePassiveBtlSkillEffect skillEffType0 = ePassiveBtlSkillEffect.BadStateDmgUpOwn;
		ePassiveBtlSkillEffect skillEffType1 = ePassiveBtlSkillEffect.BadStateDmgUpEnemy;

		if (isAttack == false)
		{
			// 逆のスキルを引く
			skillEffType0 = ePassiveBtlSkillEffect.BadStateDmgDownOwn;
			skillEffType1 = ePassiveBtlSkillEffect.BadStateDmgDownEnemy;
		}

		for (int i = 0; i < m_Num; i++)
        {
            for(int j=0;j<3;j++)
            {
                PassiveBtlSkillData Data = PassiveBtlTbl.GetData( m_SkillID[ i ] );

				// スキルタイプ自分 or スキルタイプ相手であることが前提
				if (Data.Opt[j].Type != (int)skillEffType0 &&
					Data.Opt[j].Type != (int)skillEffType1)
				{
					continue;
				}

				// An Own option checks fgtOwn's status, and an Enemy option checks fgtEnemy's
				// status.
				BattleCharaStatus fgt = (Data.Opt[j].Type == (int)skillEffType0 ? fgtOwn.GetStatus() : fgtEnemy.GetStatus());

				// 追加ダメージ条件
				switch ( Data.Opt[j].OptValue[ 1 ])
                {
					case 0: // DOT
						// A continue inside this switch skips to the next slot, so the bonus is
						// added only when the state is present. A condition value outside 0 to 3
						// adds the bonus unconditionally.
						if (fgt.isDmgOfTime == false) continue; break;
					case 1: // 盲目
						if (fgt.isBlindness == false) continue; break;
					case 2: // 操作不能
						if (fgt.isHoldSkill == false) continue; break;
					case 3: // 麻痺
						if (fgt.isParalysis == false) continue; break;
                }

                Per += ((Data.Opt[j].OptValue[0] + Data.Opt[j].OptLvUP[0] * ( m_Level[ i ] - 1 )) / ((float)10000));
            }
        }

        // The product is truncated to a whole number and returned as a float.
        return (int)(baseDMG * Per);
    }

    // アタックスキルツリーの取得
    // 最大パーセントも指定することが出来る（最大値以上にならない）
    // SkillType3　タイプ、EnemyMonster0ドラゴン,1,2,3,4,5
    public float GetSkillTypeAddDMG(float BaseDMG, int SkillType, int EnemyMonster, float RateMax, int EnemyGroup)
    {
        // Example: Per 0.5 against an opponent DownRate of 0.3 becomes 0.35, so BaseDMG 1000 gives
        // 350.
        float Per = GetSkillTypeAddDMGRate(SkillType, EnemyMonster, EnemyGroup);

        // 防御力低下
        if(SkillType == (int)ePassiveBtlSkillEffect.EventBattleDmgUP)
        {
            // The enemy's AntiEventBattleDmgUP reduces this bonus proportionally. A value of 1.0
            // or more cancels it entirely.
            float DownRate = BattleCommon.Instance.GetFgt(m_Side).GetEnemy().GetStatus().passiveSkillCalc.GetSkillTypeAddDMGRate((int)ePassiveBtlSkillEffect.AntiEventBattleDmgUP, -1, -1);
            
            if(1.0f <= DownRate)
            {
                // ダウン処理はそのままダメージが0になる(ダウンでMax100%と指定してるので)
                return 0.0f;
            }

            // ダウン値は0.5.0fなら71.0f%（0.5f-0.71じゃない)→(0.5f-0.355f)
            Per *= (1.0f - DownRate);
        }

        // A RateMax of zero or less, such as the -1f that several callers pass, leaves Per
        // unlimited.
        if(0.0f < RateMax)
        {
            // 最大パーセントもあるなら最大パーセントで補正する
            Per = CommonFunc.ReturnSmall(RateMax, Per);
        }

        return BaseDMG * Per;
    }

    // 追加ダメージを加える
    public float GetAddDmg(float BaseDMG, BattleChara Fgt, BattleChara FgtDmg)
    {
        // Each GetSkillTypeAddDMG call below multiplies BaseDMG by its own summed rate, so the
        // parts add independently.
        float ValueSum = 0;

        // イベントバトルの時、いしせんだけ追加ダメージ
        if(BattleSetting.isEventBattle)
        {
            // The event battle damage bonus applies only to the left side.
            if(Fgt.side == (int)eBattleSide.Left)
            {
                ValueSum += GetSkillTypeAddDMG(BaseDMG,(int)ePassiveBtlSkillEffect.EventBattleDmgUP,-1,-1f,-1);
            }
        }

        // Indexed by the enemy's base monster type. The six values repeat, so types 0 to 5 and 6
        // to 11 pick the same effect, and any index outside 0 to 11 throws
        // IndexOutOfRangeException.
        int[] Types = new int[] { 17, 18, 19, 20, 21, 22, 17, 18, 19, 20, 21, 22 };
       
        // モンスタータイプのダメージ増加
        ValueSum += GetSkillTypeAddDMG(BaseDMG, Types[Fgt.GetEnemy().GetMonsterBaseType()], -1, -1f, -1);

        // 特定モンスターダメージ増加
        ValueSum += GetSkillTypeAddDMG(BaseDMG,(int)ePassiveBtlSkillEffect.AtkDmgUpIndividual, Fgt.GetEnemy().GetMonsterType(),-1f,-1);

        // グループダメージ増加
        ValueSum += GetSkillTypeAddDMG(BaseDMG, (int)ePassiveBtlSkillEffect.AtkDmgUpGroup, -1, -1f, Fgt.GetEnemy().GetMonsterGroup());

        // 包囲職次第の攻撃力UP（ダメージ変数を増やす）
        ValueSum += GetSkillTypeAddDMG(BaseDMG,(int)ePassiveBtlSkillEffect.AtkDmgScaleUp,-1,-1f,-1);

        // 悪態つくと攻撃力アップ
        ValueSum += GetBadStateAddDMG(BaseDMG, Fgt, FgtDmg);

        // Holds the extras only; BaseDMG itself is not included.
        return ValueSum;
    }

    // 追加ダメージを加える(特定モンスター減少スキル)
    public float GetDecDmg(float BaseDMG, BattleChara Fgt, BattleChara FgtAtk)
    {
        float ValueSum = 0;

        // モンスタータイプのダメージ減少
        int[] Types = new int[] { 24,25,26,27,28,29,24,25,26,27,28,29};
        // The monster-type reduction is passed RateMax 1 and the scale-down below is passed 0.67.
        // The individual and group reductions pass -1 and are not limited.
        ValueSum += GetSkillTypeAddDMG(BaseDMG, Types[ Fgt.GetEnemy().GetMonsterBaseType()], -1, 1f, -1);

        // 特定モンスターダメージ減少
        ValueSum += GetSkillTypeAddDMG(BaseDMG,(int)ePassiveBtlSkillEffect.GrdDmgDownIndividual, Fgt.GetEnemy().GetMonsterType(),-1f,-1);

        // 特定モンスターグループダメージ減少
        ValueSum += GetSkillTypeAddDMG(BaseDMG, (int)ePassiveBtlSkillEffect.GrdDmgDowmGroup, -1, -1f, Fgt.GetEnemy().GetMonsterGroup());

        // 散兵（ダメージ減らす）
        ValueSum += GetSkillTypeAddDMG(BaseDMG,(int)ePassiveBtlSkillEffect.GrdDmgScaleDown,-1,0.67f,-1);

        // 悪態つくとダメージ減少
        ValueSum += GetBadStateAddDMG(BaseDMG, Fgt, FgtAtk, false);
        return ValueSum;
    }

    /// <summary>
    /// 持続ダメージ専用追加ダメージ
    /// 指定した値の固定+現在のDOTでのダメージの数値に対し割合
    /// </summary>
    /// <param name="BaseDMG">ダメージ元</param>
    /// <returns>追加ダメージ</returns>
    public long GetDmgOfTimeDmgAdd(long BaseDMG)
    {
        // OptValue[0] is a fraction of BaseDMG and OptValue[1] is a flat amount. For example,
        // BaseDMG 1000 with 0.2 and 30 returns 230 extra.
        int ValueSum = 0;
        float PerSum = 0.0f;

        for (int i = 0; i < m_Num; ++i)
        {
            for( int j = 0; j < 3; ++j )
            {
                PassiveBtlSkillData Data = PassiveBtlTbl.GetData( m_SkillID[ i ] );
                if( Data.Opt[ j ].Type != (int)ePassiveBtlSkillEffect.DmgOfTimeDmgAdd ) { continue; }

                PerSum += (Data.Opt[j].OptValue[0] + Data.Opt[j].OptLvUP[0] * (m_Level[i] - 1)) / ((float)10000);
                ValueSum += Data.Opt[j].OptValue[1] + Data.Opt[j].OptLvUP[1] * (m_Level[i] - 1);
			}
        }

        // The fraction part is truncated before the flat part is added.
        long CalcDmg = (long)((float)BaseDMG * PerSum) + ValueSum;

        return CalcDmg;
    }

    // シールドがあるときの持続ダメージ減少量
    public long GetShieldDmgOfTimeDec( long BaseDMG )
    {
        // シールド状態固定の計算
        float Per = 0.0f;
        for( int i = 0; i < m_Num; ++i )
        {
            for( int j = 0; j < 3; ++j )
            {
                PassiveBtlSkillData Data = PassiveBtlTbl.GetData( m_SkillID[ i ] );
                if( Data.Opt[ j ].Type != (int)ePassiveBtlSkillEffect.ShieldDmgOfTime ) { continue; }

                Per += ( Data.Opt[ j ].OptValue[ 0 ] + Data.Opt[ j ].OptLvUP[ 0 ] * ( m_Level[ i ] - 1 ) ) / ((float)10000);
            }
        }

        // Side 0, or a calc version before Ver1_3, limits Per with 0.8; otherwise the limit is
        // 1.0. The result is the amount removed, so Per 0.5 on BaseDMG 500 gives 250.
        if( m_Side == 0 || (int)BattleSetting.battleCalcVer < (int)eBattleCalc.Ver1_3 )
        {
            // 80%をMaxに補正する(旧計算式)
            Per = CommonFunc.ReturnSmall( Per, (float)0.8f );
        }
        else
        {
            // 10月28日の計算式追加修正で100%までダメージ無効化出来る
            Per = CommonFunc.ReturnSmall( Per, (float)1.0f );
        }

        long CalcDmg = (long)(BaseDMG * Per);
        return CalcDmg;
    }

    /// <summary>
    /// 指定したスキル効果を持っているかのチェック
    /// </summary>
    /// <param name="Type">チェックしたいタイプ</param>
    /// <returns>true:持っている false:持ってない</returns>
    public bool CheckPassiveSkillEffect( ePassiveBtlSkillEffect Type )
    {
        // Returns true at the first option of Type, whatever its level or values.
        for( int i = 0; i < m_Num; ++i )
        {
            for( int j = 0; j < 3; ++j )
            {
                PassiveBtlSkillData Data = PassiveBtlTbl.GetData( m_SkillID[ i ] );
                if( Data.Opt[ j ].Type == (int)Type )
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// スキルのダメージ増減スキルの計算
    /// </summary>
    /// <param name="Data">スキル効果データ</param>
    /// <param name="Dmg">ダメージ数値</param>
    /// <returns>変化量</returns>
    public float CalcSkillDmgUP( SkillEffectCalcData Data, float Dmg )
    {
        // Category is cast to int and used as an array index in the overload below.
        int SkillCate = (int)Data.Category;
        // Targeting the enemy means Active and Passive differ. CalcFrame reads the same comparison
        // the other way round, as IsAttack.
        bool isTargetEnemy = !( Data.Active == Data.Passive );
        return CalcSkillDmgUP( SkillCate, Dmg, isTargetEnemy );
    }
    public float CalcSkillDmgUP( int SkillCategory, float Dmg, bool TargetIsEnemy )
    {
        // SkillCategory 0, 1 and 2 select the attack, sub and special effect types; any other
        // value throws IndexOutOfRangeException.
        int[] Types = { (int)ePassiveBtlSkillEffect.AtkSkillDmgUP, (int)ePassiveBtlSkillEffect.SubSkillDmgUP, (int)ePassiveBtlSkillEffect.SplSkillDmgUP };
        int SkillType = Types[ SkillCategory ];
        float NumSum = 0.0f;
        float PerSum = 0.0f;

        for( int i = 0; i < m_Num; ++i )
        {
            for(int j=0;j<3;++j)
            {
                PassiveBtlSkillData Data = PassiveBtlTbl.GetData( m_SkillID[ i ] );
                if( Data.Opt[ j ].Type == SkillType )
                {
                    // An OptValue[0] of 0 applies only when the target is not the enemy, and 1
                    // only when it is; other values apply to both.
                    if( Data.Opt[ j ].OptValue[ 0 ] == 0 && TargetIsEnemy ) { continue; }
                    if( Data.Opt[ j ].OptValue[ 0 ] == 1 && !TargetIsEnemy ) { continue; }

                    NumSum += Data.Opt[ j ].OptValue[ 1 ] + Data.Opt[ j ].OptLvUP[ 1 ] * ( m_Level[ i ] - 1 );
                    PerSum += (Data.Opt[j].OptValue[2] + Data.Opt[j].OptLvUP[2] * (m_Level[i] - 1)) / ((float)10000);
				}
            }
        }

        // Returns the change only; Dmg 1000 with PerSum 0.1 and NumSum 20 gives 120.
        return Dmg * PerSum + NumSum;
    }

    // バフ・デバフ時間増減計算
    public int CalcFrame(SkillEffectCalcData SkillData, eStatusEffectTimeChangeType ChangeType, bool isActive)
    {
        int Type = (int)ePassiveBtlSkillEffect.ActiveStatusEffectTimeChange;
        // isActive selects between the active and passive time-change effect types.
        if (isActive == false) { Type = (int)ePassiveBtlSkillEffect.PassiveStatusEffectTimeChange; }

        bool IsAttack = false;
        if (SkillData.Active == SkillData.Passive) { IsAttack = true; }

        float Per = 0.0f;
        for (int i = 0; i < m_Num; ++i)
        {
            for (int j = 0; j < 3; ++j)
            {
                PassiveBtlSkillData Data = PassiveBtlTbl.GetData(m_SkillID[i]);
                if (Data.Opt[j].Type != Type) { continue; }
                // An OptValue[1] of 0 limits the option to attack use, and 1 limits it to the
                // other case.
                if (Data.Opt[j].OptValue[1] == 0 && !IsAttack) { continue; }
                if (Data.Opt[j].OptValue[1] == 1 && IsAttack) { continue; }


                // An option applies when OptValue[0] equals ChangeType, is 0, or is 1 with
                // ChangeType StatusUP or StatusDown. The flag ends up true only for the options
                // that are skipped.
                bool isMatch = true;
                if( (int)ChangeType == Data.Opt[j].OptValue[0]) { isMatch = false; }
                else if (Data.Opt[j].OptValue[0] == 0) { isMatch = false; }
                else if(Data.Opt[j].OptValue[0] == 1)
                {
                    if (ChangeType == eStatusEffectTimeChangeType.StatusUP || ChangeType == eStatusEffectTimeChangeType.StatusDown) { isMatch = false; }
                }

                if (isMatch == true) { continue; }

                // Per comes from OptValue[2] in ten-thousandths, so 2000 adds 0.2.
                Per += (Data.Opt[j].OptValue[2] + Data.Opt[j].OptLvUP[2] * (m_Level[i] - 1)) / ((float)10000);
            }
        }

        // Returns the frame change only; EffectFrame 300 with Per 0.2 gives 60, truncated toward
        // zero.
        int ChangeFrame = SkillData.EffectFrame;
        ChangeFrame = (int)(ChangeFrame * Per);

        return ChangeFrame;
    }

    // 貫通ダメージを加える
    public long GetPenetrationDmg(long BaseDMG)
    {
        int ValueSum = 0;
        float PerSum = 0.0f;

        for (int i = 0; i < m_Num; ++i)
        {
            for (int j = 0; j < 3; ++j)
            {
                PassiveBtlSkillData Data = PassiveBtlTbl.GetData(m_SkillID[i]);
                if (Data.Opt[j].Type != (int)ePassiveBtlSkillEffect.PenetrationIsDmgAdd) { continue; }

                PerSum += (Data.Opt[j].OptValue[0] + Data.Opt[j].OptLvUP[0] * (m_Level[i] - 1)) / ((float)10000);
                ValueSum += Data.Opt[j].OptValue[1] + Data.Opt[j].OptLvUP[1] * (m_Level[i] - 1);
            }
        }

        // Unlike the other damage helpers, this one includes BaseDMG; 1000 with 0.1 and 20 returns
        // 1120.
        long CalcDmg = BaseDMG + (long)(BaseDMG * PerSum) + ValueSum;

        return CalcDmg;
    }

}
