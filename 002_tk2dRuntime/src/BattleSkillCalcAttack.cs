/*
 * Resolves attacks, direct damage and the defender's reactions to them. Attack runs, in order, the
 * dodge check, the hit roll, the DmgCalc damage, the DmgRate scaling, a clamp to 0..999999999, the
 * shield, SetDmg and the log. After a hit on another fighter, it also runs the timed counter and
 * the passive auto counter, and it may switch the defender to a counter action. DodgeCheck,
 * CounterCheck and CheckShield each spend one use of their state timer through loopCount, and they
 * clear the timer once an option limit is reached. DirectDmg skips the hit roll and the shield; it
 * serves direct-damage skills, DOT ticks and counters.
 */
using UnityEngine;

public class BattleSkillCalcAttack : BattleSkillCalcBase
{
	/* ----------------
		攻撃
	   ---------------- */
	public static void Attack(SkillEffectCalcData Data)
	{
		// The table entry point uses a rate of 1 and turns on the dodge and counter reactions.
		Attack(Data, 1, true);
	}

	// 回避計算
	public static bool DodgeCheck(int CheckSide, SkillEffectCalcData AttackData)
	{
		// Dodge has two sources. A passive dodge works only when the fighter is not paralysed, and
		// it returns at once without spending the Dodge timer. Otherwise the Dodge state timer
		// decides.
		bool isDodge = false;

		// 回避
		if (!s_Fgt[CheckSide].GetStatus().GetStateTimer(eStateTimerType.Paralysis).IsEnable())
		{
			if (s_Fgt[CheckSide].GetStatus().passiveSkillCalc.IsDodge(AttackData.CheckFlag(eSkillFlag.Missile)))
			{
				return true;
			}
		}

		BattleCharaTimer timer = s_Fgt[CheckSide].GetStatus().GetStateTimer(eStateTimerType.Dodge);
		if (!timer.IsEnable())
		{
			return false;
		}
		// Opt[2] filters the attack kind: 1 reacts only to Missile-flagged attacks, 0 only to
		// attacks without that flag, and any other value to both.
		if (timer.skillEffectData.Opt[2] == 1)
		{
			// 物理スキルのみ
			if (!AttackData.CheckFlag(eSkillFlag.Missile))
			{
				return false;
			}
		}
		else if (timer.skillEffectData.Opt[2] == 0)
		{
			// 魔法スキルのみ
			if (AttackData.CheckFlag(eSkillFlag.Missile))
			{
				return false;
			}
		}

		// HIT発動確認
		if (timer.skillEffectData.CheckExecSplEffect())
		{
			isDodge = true;
		}

		// A use is spent on every filtered check, even when the roll fails. With Opt[1] at 3, the
		// timer is cleared after its third check.
		++timer.loopCount;
		if (timer.skillEffectData.Opt[1] <= timer.loopCount)
		{
			s_Fgt[CheckSide].GetStatus().SetStateTimer(eStateTimerType.Dodge, null);
		}

		// 麻痺状態では回避しない
		if (s_Fgt[CheckSide].GetStatus().GetStateTimer(eStateTimerType.Paralysis).IsEnable())
		{
			isDodge = false;
		}

		// エフェクト（手抜き）
		if (isDodge)
		{
			BattleCommon.Instance.GetUIMain(CheckSide).PlayIconEffectAnim(eBattleStateIconType.Counter);
		}

		return isDodge;
	}

	// カウンター
	public static bool CounterCheck(int CheckSide, SkillEffectCalcData AttackData)
	{
		BattleCharaTimer timer = s_Fgt[CheckSide].GetStatus().GetStateTimer(eStateTimerType.Counter);
		if (!timer.IsEnable())
		{
			return false;
		}
		// The Counter timer reads its kind filter from Opt[3] and its use limit from Opt[2]. Dodge
		// and Shield use Opt[2] and Opt[1] for these.
		if (timer.skillEffectData.Opt[3] == 1)
		{
			// 物理スキルのみ
			if (!AttackData.CheckFlag(eSkillFlag.Missile))
			{
				return false;
			}
		}
		else if (timer.skillEffectData.Opt[3] == 0)
		{
			// 魔法スキルのみ
			if (AttackData.CheckFlag(eSkillFlag.Missile))
			{
				return false;
			}
		}

		// カウンター
		SkillEffectCalcData BackData = timer.skillEffectData;
		// The sides are swapped so that the counter hits the attacker; (CheckSide + 1) % 2 maps 0
		// to 1 and 1 to 0.
		BackData.Active = CheckSide;
		BackData.Passive = (CheckSide + 1) % 2;

		// Counter damage comes from GetCounterDmg on the attacker's BaseHP. It skips the hit roll,
		// dodge and shield.
		DirectDmg(BackData, false, true);

		++timer.loopCount;
		if (timer.skillEffectData.Opt[2] <= timer.loopCount)
		{
			s_Fgt[CheckSide].GetStatus().SetStateTimer(eStateTimerType.Counter, null);
		}

		BattleCommon.Instance.GetUIMain(CheckSide).PlayIconEffectAnim(eBattleStateIconType.Counter);

		return true;
	}


	//パッシブカウンター計算
	public static bool PassiveAutoCounterCheck(int CheckSide, SkillEffectCalcData AttackData)
	{
		BattlePassiveSkillCalc passiveCalc = s_Fgt[CheckSide].GetStatus().passiveSkillCalc;
		// The passive's damage is based on the attacker's BaseHP. A zero result means this fighter
		// has no auto counter for this kind of attack.
		int backDmg = passiveCalc.GetAutoCounterDmg(AttackData.CheckFlag(eSkillFlag.Missile), s_Fgt[CheckSide].GetEnemy().GetStatus().BaseHP, s_Fgt[CheckSide]);
		if (backDmg == 0)
		{
			return false;
		}

		SDmgData tmpDmg = new SDmgData();
		tmpDmg.Dmg = backDmg;
		tmpDmg.DmgCond = -1;
		tmpDmg.DmgTypeOpt = -1;
		tmpDmg.Critical = false;
		tmpDmg.DmgOfTime = false;

		// The damage lands on the original attacker. The -1 values mean no damage condition and no
		// type option.
		s_Fgt[AttackData.Active].SetDmg(tmpDmg, AttackData);
		eBattleLogOwner owner = eBattleLogOwner.Player;
		// The owner is the counter-attacking side, which is the original Passive; 1 is logged as
		// Enemy.
		if (AttackData.Passive == 1)
		{
			owner = eBattleLogOwner.Enemy;
		}
		BattleLog.AddLog(eBattleLogType.PassiveCounter, owner, -1);

		return true;
	}

	// シールド計算
	public static long CheckShield(SkillEffectCalcData AttackData, long Dmg, ref int DmgTypeOpt)
	{
		int passive = AttackData.Passive;
		// The shield belongs to the defender, but penetration is judged from the attacker's
		// passive skills.
		BattleCharaTimer shieldTimer = s_Fgt[passive].GetStatus().GetStateTimer(eStateTimerType.Shield);
		BattlePassiveSkillCalc passiveCalc = s_Fgt[AttackData.Active].GetStatus().passiveSkillCalc;

		if (!shieldTimer.IsEnable())
		{
			return Dmg;
		}

		// 物理・魔法タイプ設定
		if (shieldTimer.skillEffectData.Opt[2] == 1)
		{
			// 物理スキルのみ
			if (!AttackData.CheckFlag(eSkillFlag.Missile))
			{
				return Dmg;
			}
		}
		else if (shieldTimer.skillEffectData.Opt[2] == 0)
		{
			// 魔法スキルのみ
			if (AttackData.CheckFlag(eSkillFlag.Missile))
			{
				return Dmg;
			}
		}

		// Penetration comes either from the skill's own flag or from an attacker passive that
		// applies to this skill category.
		bool isPenetration = (AttackData.CheckFlag(eSkillFlag.Penetration)) || passiveCalc.IsAtkPenetration(AttackData.Category);	// 貫通付加

		if (!isPenetration)
		{
			// 緩和
			Dmg -= (long)(Dmg * (shieldTimer.skillEffectData.Opt[0] / 10000.0f));
			if (Dmg < 0)
			{
				Dmg = 0;
			}

			// エフェクト（手抜き）
			BattleCommon.Instance.GetUIMain(AttackData.Passive).PlayIconEffectAnim(eBattleStateIconType.Counter);
		}
		else
		{
			// 貫通
			DmgTypeOpt = 0;
			long penetrationDmg = BattleCommon.Instance.GetFgt(AttackData.Active).GetStatus().passiveSkillCalc.GetPenetrationDmg(Dmg);
			if (penetrationDmg > Dmg)
			{
				DmgTypeOpt = 1;
			}
			Dmg = penetrationDmg;
		}

		// The shield spends a use on both reduced and penetrated hits, and it is cleared after
		// Opt[1] uses.
		++shieldTimer.loopCount;
		if (shieldTimer.skillEffectData.Opt[1] <= shieldTimer.loopCount)
		{
			s_Fgt[passive].GetStatus().SetStateTimer(eStateTimerType.Shield, null);
		}

		return Dmg;
	}


	/* ----------------
		攻撃
	   ---------------- */
	public static void Attack(SkillEffectCalcData Data, float DmgRate, bool isDogeCheckExe)
	{
		// If an earlier calculation has already marked this data as a miss, the attack does
		// nothing more.
		if (Data.isMiss)
		{// 前の計算で外れ判定が来ていたら以降の処理カット
			return;
		}
		// Self-targeted attacks skip dodge and all counters.
		bool isCounterCheck = (Data.Active != Data.Passive);
		bool isDoged = false;

		Data.isMiss = false;	// 一応
		if (isCounterCheck && isDogeCheckExe)
		{// 回避判定(カウンター判定により再攻撃の場合は判定ナシに)
			if (DodgeCheck(Data.Passive, Data))
			{
				Data.isMiss = true;
				isDoged = true;
			}
		}

		//★命中判定
		if (!isDoged && DmgCalc.CheckAtkHit(s_Fgt[Data.Active].GetStatus(), s_Fgt[Data.Passive].GetStatus()))
		{
			//★ダメージ計算
			SDmgData dmgData = DmgCalc.CalcDmg(Data);

			//カメラシェイク
			if (dmgData.Critical)
			{
				// A critical hit shakes the camera with twice the strength of a normal hit, 3
				// against 1.5.
				BattleCommon.Instance.GetBattleCamera().SetShake(eShakeType.Dmg_00, 3f, -0.13333334f, 0f, 90f, 0f);
			}
			else
			{
				BattleCommon.Instance.GetBattleCamera().SetShake(eShakeType.Dmg_00, 1.5f, -0.13333334f, 0f, 90f, 0f);
			}

			// 数値補正
			long	DmgLong = dmgData.Dmg;
			// Example: 1200 damage at rate 1.05 becomes 1260. The clamp happens both before and
			// after CheckShield, because penetration can raise the value.
			DmgLong = (long)( DmgLong * DmgRate );	// ここまではコンボ＆連携の補正
			
			if		( DmgLong >= 999999999  )	DmgLong = 999999999;
			else if	( DmgLong <= 0  )	DmgLong = 0;
			DmgLong	= CheckShield( Data, DmgLong, ref dmgData.DmgTypeOpt );	// 壁補正(ref 貫通エフェクト)
			
			if		( DmgLong >= 999999999  )	dmgData.Dmg = 999999999;
			else if	( DmgLong <= 0  )	dmgData.Dmg = 0;
			else	dmgData.Dmg = (int)DmgLong;

			// ダメージ確定
			s_Fgt[Data.Passive].SetDmg(dmgData, Data);
			//［ログ用］
			eBattleLogOwner owner = eBattleLogOwner.Player;
			if (Data.Active == 1)
			{
				owner = eBattleLogOwner.Enemy;
			}
			else
			{
				if (0 <= Data.SubMonster)
				{
					owner = eBattleLogOwner.Sub01 + Data.SubMonster;
				}
			}
			BattleLog.AddLog(eBattleLogType.Attack, owner, Data.SkillID);
		}
		else
		{//外れ
			Data.isMiss = true;
			s_Fgt[Data.Passive].EffectMgr.CreateDmgDispSpl(eDmgDispStateType.Miss, false);
		}

		// Reactions run only on attacks against another fighter with checks enabled. Timed combo
		// hits and counter hits therefore do not start further counters.
		if (isCounterCheck && isDogeCheckExe)
		{
			BattleCharaStatus defFgtStatus = s_Fgt[Data.Passive].GetStatus();	// ダメージを受けた側のステータスを取得

			// ダメージを受けている(回避無し)ならカウンターチェック
			if (!Data.isMiss && 0 < defFgtStatus.HP)
			{//死亡してる場合は自動カウンターを持っててもチェックしない
				// The timed counter and the passive auto counter are independent, so both can fire
				// on the same hit.
				CounterCheck(Data.Passive, Data);
				PassiveAutoCounterCheck(Data.Passive, Data);

				// Only category 0 skills can provoke the passive counter that replaces the
				// defender's action, and a blinded or paralysed defender never uses it.
				if (0 != (int)Data.Category)
				{// 物理スキルじゃなかったらカット
					return;
				}

				// 通常攻撃へのカウンター
				if (defFgtStatus.GetStateTimer(eStateTimerType.Blindness).IsEnable())
				{// 暗闇判断
					return;
				}
				if (defFgtStatus.GetStateTimer(eStateTimerType.Paralysis).IsEnable())
				{// 麻痺状態ではしない
					return;
				}

				bool isMissleSkill = Data.CheckFlag(eSkillFlag.Missile);
				if (defFgtStatus.passiveSkillCalc.IsCounter(isMissleSkill))
				{
					// ダメージを受けた側のスキル読み替え処理
					SSkillData replaceSkillData = defFgtStatus.GetSkillData(0);//変わるには通常スキルしか居ないので

					BattleCharaCond cond = s_Fgt[Data.Passive].GetCond();
					cond.nowAtkData = replaceSkillData;
					cond.ChangeCond(replaceSkillData.AtkCondNo);
				}
			}
		}
	}

	//--------------
	// 直接ダメージ
	//--------------
	public static void DirectDmg(SkillEffectCalcData Data)
	{
		DirectDmg(Data, false, false);	// 通常
	}
	public static void DirectDmg(SkillEffectCalcData Data,bool isDmgOfTime,bool isCounter)
	{
		SDmgData dmgData;

		// The base amount comes from the defender's BaseHP, through GetCounterDmg for counters or
		// GetChangeHP otherwise.
		long value = 0;
		if (isCounter)
		{
			value = Data.GetCounterDmg(s_Fgt[Data.Passive].GetStatus().BaseHP);
		}
		else
		{
			value = Data.GetChangeHP(s_Fgt[Data.Passive].GetStatus().BaseHP);
		}

		// The skill damage-up passive applies only to non-DOT hits. DOT hits get their own add and
		// reduce passives further down.
		if (!isDmgOfTime)
		{
			value += (int)s_Fgt[Data.Active].GetStatus().passiveSkillCalc.CalcSkillDmgUP(Data, value);
		}

		// The minimum is 1 before the DOT adjustments. The defender's DOT reduction can still take
		// the value to 0, which the clamp below allows.
		if (value < 1)
		{
			value = 1;
		}

		//数値セット.
		dmgData.DmgCond = -1;
		dmgData.DmgTypeOpt = -1;
		dmgData.Critical = false;
		// 数値補正
		if( isDmgOfTime ){
			value += s_Fgt[Data.Active].GetStatus().passiveSkillCalc.GetDmgOfTimeDmgAdd(value);	// ＤＯＴ攻撃時補正攻撃スキル
			value -= s_Fgt[Data.Passive].GetStatus().passiveSkillCalc.GetShieldDmgOfTimeDec(value);	// ＤＯＴ攻撃時補正防御スキル
		}

		// The clamp keeps the value within 0..999999999 so that it fits the int Dmg field.
		if		(value >= 999999999 )	dmgData.Dmg = 999999999;
		else if	(value <= 0 )	dmgData.Dmg = 0;
		else	dmgData.Dmg = (int)value;
		dmgData.DmgOfTime = isDmgOfTime;


		//ダメージ確定.
		s_Fgt[Data.Passive].SetDmg(dmgData, Data);
		//[ログ用]
		eBattleLogOwner owner = eBattleLogOwner.Player;
		if (Data.Active == 1)
		{
			owner = eBattleLogOwner.Enemy;
		}
		else
		{
			if (0 <= Data.SubMonster)
			{
				owner = eBattleLogOwner.Sub01 + Data.SubMonster;
			}
		}
		// DOT ticks are logged as DotDmg, and direct damage and counters as Attack.
		eBattleLogType logType = eBattleLogType.Attack;
		if (isDmgOfTime)
		{
			logType = eBattleLogType.DotDmg;
		}
		BattleLog.AddLog(logType, owner, Data.SkillID);
	}

	//----------
	// コンボ攻撃
	//----------
	public static void ComboHit(SkillEffectCalcData Data)
	{
		Attack(Data);
		if (!Data.isMiss)
		{
			// The ComboHit timer is set on the defender with this data; TimerOfZeroExec later uses
			// it for the follow-up hits.
			s_Fgt[Data.Passive].GetStatus().SetStateTimer(eStateTimerType.ComboHit, Data);
		}
	}

	//----------
	// 連撃
	//----------
	public static void ContinuumAttack(SkillEffectCalcData Data)
	{
		// Support skills do not chain hits through the fighter's condition; they fall back to the
		// ComboHit timer.
		if (0 <= Data.SubMonster)
		{// サポートスキルの場合それぞれ計算するのでここで処理終了
			ComboHit(Data);
			return;
		}

		int continuumCount = s_Fgt[Data.Active].GetCond().continuumCount;
		// Example: continuumCount 2 with Opt[3] 1000 gives a rate of 1 + 2 × 0.1 = 1.2.
		float dmgRate = 1.0f + continuumCount * (float)Data.Opt[3] / 10000.0f;

		Attack(Data, dmgRate, true);

		// Opt[2] is the total number of hits. With Opt[2] 3, counts 0 and 1 set isContinuum, and
		// count 2 does not.
		if (Data.SubMonster < 0 && continuumCount + 1 < Data.Opt[2])
		{
			s_Fgt[Data.Active].GetCond().isContinuum = true;
		}
	}
}
