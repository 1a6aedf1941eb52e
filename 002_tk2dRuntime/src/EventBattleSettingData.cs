using UnityEngine;

public class EventBattleSettingData
{
	public enum eError
	{
		Non,			// エラーなし
		Underqualified,	// 参加資格なし
		BattlePoint,	// バトルポイントが足りない
		NotActive,
	}

	public int ErrorCode;					// エラーコード

	public int DataID;						// イベントバトルID

	public int BossID;						// MONSTER DB BossModel
	public int BossHP;						// BOSS HP
	public int BossMaxHP;					// BOSS HP MAX
	public int BossLV;						// BOSS LEVEL

	public int[] BossPassiveSkill;			// 有効中のパッシブスキルID配列
	public SSkillData[] BossSkillData;		// スキルデータ
	public PassiveBtlSkillData[] BossPassiveSkillData;		// パッシブスキルデータ
	public int	BossAtkSkill;				// 攻撃(固定)
	public int	BossSubSkill;				// 補助(固定)
	public int	BossSplSkill;				// 奥義(固定)

	public int BossAttack;					// BOSS ATTACK
	public int BossDefense;					// BOSS DEFENSE
	public int BossCritical;				// BOSS CRITICAL
	public int BossSpd;						// BOSS SPD

	public int DmgUpRate = 100;				// バトルダメージUP率

	public int MapMotife;					// マップID

	public int State = 0;

	public int BGMID = -1;					// BGM ID


	/// <summary>
	/// DmgUpRate as a multiplier, e.g. 150 gives 1.5f.
	/// </summary>
	public float damgeUpRate{get{return (float)DmgUpRate / 100f;}}
}
