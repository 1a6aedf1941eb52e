using UnityEngine;
using System;
using LitJson;

public struct SSkillData{

	public int		SkillID;		//スキルID
	public string Name;				//スキル名
	public string Info;				//解説
	public int		Category;		//カテゴリー１最大スキルカテゴリー
	public int		CoolTime;		//スキルクールタイム
	public int StartSkillCoolTime;	//ゲーム開始時のスキルCT
	public int EnemyRigorTime;		//相手硬直時間
	public int Flag;				//特殊フラグ

	public int SkillEffectType1;	//スキルエフェクトタイプ１
	public int SkillEffectTarget1;	//スキルエフェクト効果対象
	public int SkillEffectFrame1;	//しょり開始フレーム
	public int[] SkillEffectOpt1;	//処理の為のパラメータ
									//Type 0  無し
									//Type 1  ダメージ調整			Opt[0]/100=ダメージ倍率	
									//Type 2  クールタイム調整		Opt[0]=各クーロル戦が適用された数で、Opt[1]/Opt[0]=割合
									//Type 3  プレイヤー位置移動	Opt[0]=移動時間	Opt[1]=移動開始フレーム
									//Type 4  敵位置移動	Opt[0]=移動時間	Opt[1]=移動方法
									//Type 5  予備	
									//Type 6  攻撃フラグ操作	Opt[0]=0 キャンセル不可		Opt[0]=1 キャンセル可能
									//Type 7  ダメージ方向操作
									//Type 8  スーパーアーマー状態
									//Type 9  攻撃位置移動	Opt[0]=開始位置	Opt[1]=メインキャラ位置からの距離  Opt[2]=移動時間  Opt[3]=移動方法
									//Type10  挑発

	public int SkillEffectType2;	//スキルエフェクトタイプ２
	public int SkillEffectTarget2;	//スキルエフェクト効果対象
	public int SkillEffectFrame2;	//しょり開始フレーム
	public int[] SkillEffectOpt2;	//処理の為のパラメータ
	public int SkillEffectType3;	//スキルエフェクトタイプ３
	public int SkillEffectTarget3;	//スキルエフェクト効果対象
	public int SkillEffectFrame3;	//しょり開始フレーム
	public int[] SkillEffectOpt3;	//処理の為のパラメータ
	public eHitCheckType EnemyHitCheckType;//攻撃判定方法
	public float EnemyHitCheckAngleBase;	//攻撃判定角度
	public float EnemyHitCheckAngle;//攻撃判定角度
	public int EnemyHitCheckFrame;	//攻撃判定開始からの持続時間
	public int CameraNo;			//スキル使用時のカメラNO
	public int AtkCondNo;			//スキル攻撃時の予備効果
	public int DmgCondNo;			//スキルダメージの予備効果
	public int MotionNo;			//スキルのモーションNo
	public double MotionSpeed;		//モーション速度
	public int EffectID;			//スキル時のエフェクトID
	public int SubEffectID;			//効果補助エフェクトID
	public int HitEffectID;			//攻撃ヒットエフェクトID
	public int SubHitEffectID;		//攻撃ヒット時の付加エフェクト

	public int IconNo;				//使用スキルアイコン

	public bool CheckFlag(eSkillFlag flg)
	{
		// Tests bit n of Flag, where n is the eSkillFlag value; for example, value 3 tests mask
		// 0x08.
		return ((Flag & (0x01 << (int)flg)) != 0);
	}
}

/// <summary>
/// Singleton with static data, so all callers share s_Data. It stays null until SetSkillData runs,
/// and every lookup before that throws.
/// </summary>
public class SkillTbl {
	private static SkillTbl s_instance;
	private static SSkillData[]	 s_Data = null;
	private static SSkillData s_Default;
	
	private SkillTbl()
	{
		s_Default.Name = AllText.GetString(AllText.BattleItemEmpty);
	}

	public static SkillTbl Instance {
		get {
			if (s_instance == null)
				s_instance = new SkillTbl();
		
			return s_instance;
		}
	}
	
	/// <summary>
	/// No bounds check. GetIndex returns -1 for an unknown ID, so its result must be checked before
	/// it is passed here.
	/// </summary>
	public SSkillData GetDataFromIndex(int index)
	{
		return s_Data[index];
	}
	
	public int GetIndex(int ID)
	{
		for(int i = 0; i < s_Data.Length; i++){
			if(s_Data[i].SkillID == ID)	return i;
		}
		return -1;
	}
	/// <summary>
	/// An unknown ID returns s_Default, whose Name is the empty-item text, so callers can display
	/// it without a check.
	/// </summary>
	public SSkillData GetData(int ID)
	{
		for(int i = 0; i < s_Data.Length; i++){
			if(s_Data[i].SkillID == ID)	return s_Data[i];
		}
		return s_Default;
	}

	//スキルデータ変更(固定テーブルに登録するので必ずバトルデバッグ限定)
	public void SetSkillData(SSkillData[] SkillData)
	{
		// Keeps the caller's array itself, so the offsets below also change the caller's elements.
		// Calling this twice on the same array adds the offsets twice.
		s_Data = SkillData;
		for(int i = 0; i < SkillData.Length; i++)
		{
			// AtkCondNo gets +10 and DmgCondNo gets +5; for example, raw values 3 and 8 become 13
			// and 13.
			s_Data[i].AtkCondNo	+= 10;
			s_Data[i].DmgCondNo	+=  5;
		}
	}

	//変更データ更新(固定テーブルに登録するので必ずバトルデバッグ限定)
	public void UpdateSkillData(SSkillData[] UpdateData)
	{
		if(UpdateData == null)		return;
		if(UpdateData.Length <= 0)	return;

		for(int i = 0; i < UpdateData.Length; i++ )
		{
			for(int j = 0; j < s_Data.Length; j++)
			{
				if(s_Data[j].SkillID == UpdateData[i].SkillID)
				{
					// The replacement gets the same +10/+5 offset, so it matches entries loaded by
					// SetSkillData. If UpdateData repeats an ID, the later entry wins.
					s_Data[j] = UpdateData[i];
					
					s_Data[j].AtkCondNo	+= 10;
					s_Data[j].DmgCondNo	+=  5;
				}
			}
		}
	}
}
