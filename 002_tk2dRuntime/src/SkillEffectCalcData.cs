/*
 * Holds one skill effect's parameters for battle calculation and derives values from them. The
 * constructor converts the raw table values, and the helpers read positions of the Opt array as
 * amounts, rates out of 10000 or loop counts, depending on the effect Type. Sides are 0 and 1,
 * with Passive derived from Target.
 */
using UnityEngine;

public class SkillEffectCalcData
{
	private SkillEffectCalcData(){}

	public SkillEffectCalcData(int SkillIDData, int CategoryData,
		int ActiveSide, int TypeData, int TargetData, int EffectFrameData, int[] OptData, int FlagData, int SubMonsterNo)
	{
		SkillID = SkillIDData;
		Category = (eSkillCategory)CategoryData;
		Active = ActiveSide;
		Type = TypeData;
		Target = TargetData;
		// EffectFrameData is in hundredths of a second, so 150 becomes 1.5 × GameDefine.FPS
		// frames, truncated.
		EffectFrame = (int)((EffectFrameData / 100f) * GameDefine.FPS);
		Opt = OptData;
		Flag = FlagData;
		isMiss = false;
		SubMonster = SubMonsterNo;

		// Targets 0 and 2 aim at the acting side and 1 at the other side ((0+1)%2 = 1, (1+1)%2 =
		// 0); any other Target leaves Passive at 0.
		switch(Target)
		{
		case 0:
            case 2: Passive = Active; break;
		case 1: Passive = (Active+1)%2; break;
		}
	}

	public SkillEffectCalcData( SkillEffectCalcData Data )
	{
		Category = Data.Category;
		SkillID = Data.SkillID;
		Active = Data.Active;
		Passive = Data.Passive;
		Type = Data.Type;
		Target = Data.Target;
		EffectFrame = Data.EffectFrame;
		Flag = Data.Flag;
		isMiss = Data.isMiss;
		SubMonster = Data.SubMonster;

		// Opt is copied element by element, so the copy's values can change without affecting the
		// source.
		Opt = new int[Data.Opt.Length];
		for(int i = 0; i < Opt.Length; i ++)
		{
			Opt[i] = Data.Opt[i];
		}
	}

	public bool ChangeTarget()
	{
		// Only Target 2 can retarget, and each call flips Passive between 0 and 1.
		if(Target != 2)
			return false;

		Passive = (Passive+1)%2;
		return true;
	}

	public eSkillCategory 	Category;			//受動アクティブ
	public int 				SkillID;			//スキルのID
	public int 				Active;				//アクティブして準備しているキャラクター側
	public int 				Passive;			//パッシブして準備しているキャラクター側
	public int 				Type;				//効果タイプ
	public int 				Target;				//対象
	public int 				EffectFrame;		//エフェクトが発生するまでのフレーム
	public int 				Flag;				//フラグ
	public int[] 			Opt = null; 		//効果値
	public bool  			isMiss; 			//回避発生時
	public int 				SubMonster; 		//召喚用

	/// <summary>
	/// Opt[0] is in hundredths and Opt[1] in ten-thousandths, so 150 gives 1.5 and 2500 gives 0.25.
	/// </summary>
	public float AttackDmg{ get{ return (float)(Opt[0]) / 100f; } }			//ダメージ
	public float AttackRate{ get{ return (float)(Opt[1]) / 10000f; } }			//確率

    	public bool CheckExecSplEffect()
    	{
    		switch(Type)
    		{
    		case (int)eSkillEffect.DmgOfTime:
    			// Rates are out of 10000, so Opt[4] = 2500 fires for roll values 0..2499, a 25%
    			// chance; DmgOfTime keeps its chance in Opt[4], other types in Opt[0].
    			return (GameDefine.BattleRand % 10000) < (Opt[4]);
    		case (int)eSkillEffect.Dodge:
    			return (GameDefine.BattleRand % 10000) < (Opt[0]);
    		default:
    			return (GameDefine.BattleRand % 10000) < (Opt[0]);
			}
    	}
	public int HPDirect{ get{ return Opt[0]; } }								//HP直接値
	public float HPRate{ get{ return (float)(Opt[1]) / 10000f; } }				//HP割合値


	//Rateだった場合は(float)BaseHP * HPRate + HPDirect;にすれば良い
	public int GetChangeHP(int BaseHP)
	{
		// A direct amount plus a rate of BaseHP: HPDirect 50 with Opt[1] 2500 and BaseHP 1000
		// gives 50 + 250 = 300.
		return HPDirect + (int)((float)BaseHP * HPRate);
	}

	//反撃ダメージを得る
	public int GetCounterDmg(int BaseHP)
	{
		float Atk = BattleCommon.Instance.GetFgt(Active).GetStatus().AtkBase;
		// Adds Opt[4]/10000 of the acting fighter's AtkBase, truncated to int.
		return GetChangeHP(BaseHP) + (int)((Opt[4]/10000f)*Atk);
	}

	//回復維持形態
	public eSkillHoldType HoldType{ get{ return (eSkillHoldType)Opt[1]; } }

	//DotデバフとRegenerate回復のループ処理
	public bool CheckDotAndRegenerateLoop( int Count )
	{
		return Count < Opt[3];
	}

	//連撃攻撃ループ処理
	public bool ComboAttackLoopCheck(int Count)
	{
		// With Opt[2] = 4, this is true only for Count 0 and 1.
		return (Count + 2) < Opt[2];
	}

	//特殊処理ループ
	public bool CheckLoop(int Count, bool isForceComboCheck)
	{
		// isForceComboCheck applies the combo count whatever the Type; types other than the three
		// listed never loop.
		if(isForceComboCheck)
			return ComboAttackLoopCheck(Count);

		switch(Type)
		{
		case (int)eSkillEffect.DmgOfTime:
		case (int)eSkillEffect.Regenerate:
			return CheckDotAndRegenerateLoop(Count);

		case (int)eSkillEffect.ComboHit:
			return ComboAttackLoopCheck(Count);
		}

		return false;
	}

	public float GetChangeState(float Base)
	{
		return (float)Opt[0] + Base * Opt[1] / 10000f;
	}
	//フラグチェック
	public bool CheckFlag(eSkillFlag flg)
	{
		// Flag is a bit set indexed by eSkillFlag, so a flag whose value is 3 tests mask 8.
		return ((Flag & (1 << (int)flg)) != 0)? true : false;
	}
}
