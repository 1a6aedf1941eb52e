/*
 * Turns an attack into a damage number. CalcDmg takes the attacker and defender from BattleCommon
 * and scales AtkBase by skill power, the element type table and, for the main monster, the facing
 * region. It then applies a critical roll, the defender's guard curve, random spreads, passive
 * additions and reductions, and caps. GetRotSub gives the angle between fighters 0 and 1, which
 * both this region bonus and BattleEffectFireBall's arc check read.
 */
using UnityEngine;

public class DmgCalc
{
	/// <summary>
	/// Critical and guard share one curve: rate1*(stat/100) minus (stat*rate2) squared, divided by
	/// 100, then scaled by rate3. Above 9999 the curve grows by rate4 per extra point.
	/// </summary>
	private static float s_CriticalRate1 = ( 102.0f / 100.0f );
	private static float s_CriticalRate2 = ( 7.0f / 10000.0f );
	private static float s_CriticalRate3 = ( 851.0f / 1000.0f );
	private static float s_CriticalRate4 = ( 95.0f / 10000000.0f );
	
	private static float s_GuardRate1 = ( 101.0f / 100.0f );
	private static float s_GuardRate2 = ( 68.0f / 100000.0f );
	private static float s_GuardRate3 = ( 970.0f / 1000.0f );
	private static float s_GuardRate4 = ( 92.0f / 10000000.0f );
	
	private static float s_MaxCritical = 99.0f;
	private static float s_MaxGuard = ( 99.0f / 100.0f );
	private static float s_MaxDecDmg = ( 95.0f / 100.0f );
	
	private static float CheckCap( float Num, float Max )
	{
		if( Max < Num ){
			return Max;
		}
		return Num;
	}
	
	public static bool CheckAtkHit( BattleCharaStatus Atk, BattleCharaStatus Dmg )
	{
		// ミスは計算なしに
		return true;
	}

	public static SDmgData CalcDmg( SkillEffectCalcData SkillEffectData )
	{
		// 攻撃タイプに対する補正値 X3(炎から見たタイプ :火 氷 風) X2(敵の炎に対しての補正)
		//	 火 氷 風
		//! 火 1 1.5 0.75
		//! 氷 0.75 1 1.5
		//! 風 1.5 0.75 1
		float[][] TypeTable = new float[][]{
			new float[]{1.0f, 1.5f, 0.75f},
			new float[]{0.75f, 1.0f, 1.5f},
			new float[]{1.5f, 0.75f, 1.0f}
		};
		
		BattleChara Atk = BattleCommon.Instance.GetFgt(SkillEffectData.Active);
		BattleChara Dmg = BattleCommon.Instance.GetFgt(SkillEffectData.Passive);
		
		SDmgData Data;
		BattleCharaStatus A = Atk.GetStatus();
		BattleCharaStatus D = Dmg.GetStatus();
		SStatusData AStatus = A.NowStatusData;
		SStatusData DStatus = D.NowStatusData;
		int AtkTypeGroup = (int)MonsterTbl.Instance.GetData(Atk.GetMonsterType()).BaseTypeGroup;
		int DmgTypeGroup = (int)MonsterTbl.Instance.GetData(Dmg.GetMonsterType()).BaseTypeGroup;
		BattlePassiveSkillCalc passiveSkillCalc = A.passiveSkillCalc;
		BattlePassiveSkillCalc dmgPassiveSkillCalc = D.passiveSkillCalc;
		
		SSkillData s;
		// A non-negative SubMonster switches the stats, skill, passives and type group to that sub
		// character; the facing region is applied only when it is negative.
		if( 0<=SkillEffectData.SubMonster ){
			AStatus = A.GetSubCharaData(SkillEffectData.SubMonster).NowStatusData;
			s = SkillTbl.Instance.GetDataFromIndex( A.GetSubCharaData(SkillEffectData.SubMonster).skillList );
			passiveSkillCalc = A.GetSubCharaData(SkillEffectData.SubMonster).passiveSkillCalc;
			AtkTypeGroup = (int)MonsterTbl.Instance.GetData(A.GetSubCharaData(SkillEffectData.SubMonster).monsterType).BaseTypeGroup;
		}
		else{
			s = Atk.GetNowAtkData();
		}

		Data.Critical = false;
	
		// AtkBaseはすでに補正入ってます
		float RealAtk = SkillEffectData.AttackDmg / 100.0f;
		float CalcAtkDmg = AStatus.AtkBase * ( RealAtk + 1.0f );
		// Rows are the attacker's type group and columns the defender's; for example, group 0
		// against group 1 gives 1.5.
		CalcAtkDmg *= TypeTable[AtkTypeGroup][DmgTypeGroup];
		
		if( SkillEffectData.SubMonster < 0 ){
			CalcAtkDmg *= GetRegioDmgADJ(A, D);
			
		}

		float Critical = 0.0f;
		// Example at Critical 5000: 51 - 3.5² = 38.75, and /100 gives 0.3875. Version 2 or later
		// multiplies by 0.851 for about 0.33, while older versions divide by it for about 0.455.
		if( 2 <= (int)BattleSetting.battleCalcVer ){
			if( AStatus.Critical < 10000.0f ){
				Critical = ( s_CriticalRate1*(AStatus.Critical/100.0f) - ( AStatus.Critical * s_CriticalRate2 ) *( AStatus.Critical * s_CriticalRate2 ) ) /100.0f * s_CriticalRate3;
			}
			else{
				Critical = ( s_CriticalRate1*99.99f - ( 9999.0f * s_CriticalRate2 ) *( 9999.0f * s_CriticalRate2 ) ) /100.0f * s_CriticalRate3;
				Critical += (AStatus.Critical - 9999.0f) * s_CriticalRate4; 
			}
			Critical = CheckCap( Critical, s_MaxCritical );
		}
		else{
			if( AStatus.Critical < 10000.0f ){
				Critical = ( s_CriticalRate1*(AStatus.Critical/100.0f) - ( AStatus.Critical * s_CriticalRate2 ) *( AStatus.Critical * s_CriticalRate2 ) ) / 100.0f / s_CriticalRate3;
			}
			else{
				Critical = ( s_CriticalRate1*99.99f - ( 9999.0f * s_CriticalRate2 ) *( 9999.0f * s_CriticalRate2 ) ) / 100.0f / s_CriticalRate3;
				Critical += (AStatus.Critical - 9999.0f) * s_CriticalRate4; 
			}
			Critical = CheckCap( Critical, s_MaxCritical );
			
		}
		
		float CriticalAdj = CheckCap( Dmg.GetStatus().passiveSkillCalc.GetSkillTypeAddDMGRate(
			(int)ePassiveBtlSkillEffect.CriticalGrd,-1,-1), 0.8f);
		// CriticalGrd is capped at 0.8, so a defender can cut crit chance by at most 80%.
		Critical *= (1.0f - CriticalAdj);
		
		// The chance is compared with BattleRand mod 1000000 scaled by 1/1000000. A critical
		// multiplies damage by 1.8 up to 2.1 before the passive critical bonus is added.
		float Check = (GameDefine.BattleRand%(1000000)) / 1000000.0f;
		// クリティカル発生
		if( Check < Critical ){
			float CriticalDmgAdj = 1.8f + ((GameDefine.BattleRand%(100000)) / 100000.0f)*(0.3f);
			CalcAtkDmg *= CriticalDmgAdj;
			CalcAtkDmg += passiveSkillCalc.GetCriticalAddDmg( CalcAtkDmg );
			Data.Critical = true;
		}
		
		// ガードは軽減
		float TempGuardBase = 0.0f;
		// Example at GuardBase 5000: 50.5 - 3.4² = 38.94, then /100 * 0.97 ≈ 0.378, so about 62%
		// of the damage passes; the 0.99 cap lets at least 1% through.
		if( DStatus.GuardBase < 10000.0f ){
			TempGuardBase = ( s_GuardRate1*(DStatus.GuardBase/100.0f) - ( DStatus.GuardBase * s_GuardRate2 ) *( DStatus.GuardBase * s_GuardRate2 ) ) / 100.0f * s_GuardRate3;
		}
		else{
			TempGuardBase = ( s_GuardRate1*99.99f - ( 9999.0f * s_GuardRate2 ) *( 9999.0f * s_GuardRate2 ) ) / 100.0f * s_GuardRate3;
			TempGuardBase += (DStatus.GuardBase - 9999.0f) * s_GuardRate4; 
		}
		TempGuardBase = CheckCap( TempGuardBase, s_MaxGuard );
		
		CalcAtkDmg *= 1.0f - TempGuardBase;
		CalcAtkDmg *= 0.96f + 0.08f * ((GameDefine.BattleRand%(100000)) / 100000.0f);
		// スキルの攻撃率幅を0から倍位に
		float AtkRateRand = (GameDefine.BattleRand%(100000)) / 100000.0f;
		// With AttackRate 0.5, the factor 1 - 0.5 + 0.5*2*r runs from 0.5 at r 0 to 1.5 at r 1.
		CalcAtkDmg = CalcAtkDmg - CalcAtkDmg * SkillEffectData.AttackRate + CalcAtkDmg * SkillEffectData.AttackRate * 2.0f * AtkRateRand;
		
		CalcAtkDmg += passiveSkillCalc.CalcSkillDmgUP( SkillEffectData, CalcAtkDmg );
		if( CalcAtkDmg < 1.0f ){
			CalcAtkDmg = 1.0f;
		}
		
		// 技を直接加算?
		if( passiveSkillCalc != null ){
			CalcAtkDmg += passiveSkillCalc.GetAddDmg( CalcAtkDmg, Atk, Dmg );
		}
		
		// 敵の減ダメージ
		CalcAtkDmg -= CheckCap( dmgPassiveSkillCalc.GetDecDmg( CalcAtkDmg, Dmg, Atk ), CalcAtkDmg * s_MaxDecDmg );
		
		// The defender's reduction above is capped at 95% of the damage so far, and the floor of 1
		// is applied again after it.
		if( CalcAtkDmg < 1.0f ){
			CalcAtkDmg = 1.0f;
		}
		
		// 戦闘スキルの場合ダメージ上限を設定 
		// ボスの場合は敵の最大HPの1/4
		if( SkillEffectData.SubMonster >= 2 ){
			// For ComboHit the cap is per hit: with BaseHP 100000 and Opt[2] 5, each hit is capped
			// at 25000/5 = 5000.
			float BossDmgCap = 1.0f;
			if( SkillEffectData.Type == (int)eSkillEffect.ComboHit ){
				BossDmgCap /= SkillEffectData.Opt[2];
			}
			if( Dmg.GetStatus().BaseHP*0.25f * BossDmgCap < CalcAtkDmg ){
				CalcAtkDmg = Dmg.GetStatus().BaseHP*0.25f * BossDmgCap;
			}
		}
		
		// Truncated toward zero, then clamped to 0..999999999 before narrowing to int.
		long finalDmg = (long) CalcAtkDmg;
		if( finalDmg >= 999999999 ){
			Data.Dmg = 999999999;
		}
		else if( finalDmg <= 0 ){
			Data.Dmg = 0;
		}
		else{
			Data.Dmg = (int) finalDmg;
		}
		
		Data.DmgTypeOpt = -1;
		Data.DmgCond = s.DmgCondNo;
		Data.DmgOfTime = false;
		return Data;
	}
	
	public static float GetRotSub()
	{
		BattleChara atker = BattleCommon.Instance.GetFgt(0);
		BattleChara defer = BattleCommon.Instance.GetFgt(1);
		if( atker == null || defer == null ){
			return 180.0f;
		}
		
		float Atkerz = defer.GetMonster().transform.localEulerAngles.z;
		float Angle = Atkerz + atker.GetMove().Move;
		
		// 180なら半分ダメージ
		Angle = BattleCommonFunc.AdjustRot(Angle);
		
		return Angle;
	}

	// プレイヤーの向きの当たり判定
	private static float GetRegioDmgADJ( BattleCharaStatus Atk, BattleCharaStatus Dmg )
	{
		// From battle calc version 1 on, event battles skip the region bonus.
		if( 1 <= (int)BattleSetting.battleCalcVer ){
			if( BattleSetting.isEventBattle ){
				return 1.0f;
			}
		}
		float Angle = GetRotSub();
		
		
		// 90-degree sectors map to RegioDmgADJ indices: [315,45) to 2, [45,135) to 3, [135,225) to
		// 0 and [225,315) to 1. Any other angle gives 1.
		if( ( 315.0f <= Angle ) || ( Angle < 45.0f ) ){
			return Dmg.RegioDmgADJ[2];
		}
		if( ( 45.0f <= Angle ) && ( Angle < 135.0f ) ){
			return Dmg.RegioDmgADJ[3];
		}
		if( ( 135.0f <= Angle ) && ( Angle < 225.0f ) ){
			return Dmg.RegioDmgADJ[0];
		}
		if( ( 225.0f <= Angle ) && ( Angle < 315.0f ) ){
			return Dmg.RegioDmgADJ[1];
		}
		return 1.0f;
	}
}
