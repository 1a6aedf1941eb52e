/*
 * Plain data records for the quest tables: per-quest rows, per-area rows, boss stats, and the
 * ID-keyed level and stamina tables that QuestDataTbl stores and searches. Areas point into the
 * level and stamina tables through EnemyLvTblID and StaminaTblID, which QuestDataTbl matches
 * against TblID.
 */
using UnityEngine;

public class QuestData
{
#region 定義
    /// <summary>
    /// QuestData.Type is stored as a plain int, so comparing it with these values needs a cast to
    /// int.
    /// </summary>
    public enum eType
    {
        Normal = 0,       // ノーマル
        SP,               // SP
    }
#endregion

#region 変数
    public          string          Name;               // 称号
    public          int             ID;                 // クエストID
    public          int             Type;               // type
    public          int             AreaID;             // AreaID
    public          int             ClearCondID;        // クリア条件(0:ボス討伐 1:ゴール) see 'QuestClearCond.tbl'
    public          int             EnemyTblID;         // 敵出現リストID see 'QuestEnemyTbl.tbl'
    public          int             QuestMapID;         // マップID
#endregion
}

public class QuestAreaData
{
#region 変数
    public      string      Name;                       // エリア名
    public      int             ID;                     // エリアID
    public      int             MotifID;                // 背景テクスチャID
    public      int             EnemyLvTblID;           // 敵のLv出現リストのID see 'QuestEnemyLvTbl.tbl'
    public      int             StaminaTblID;           // どのくらい選ぶとどのくらいのスタミナが必要かのリスト see 'QuestStamina.tbl'
    public      int             BGMID;                  // BGMのID see 'TansakuBGM.tbl'
#endregion
}

public class QuestBossData
{
#region 変数
    public      int             MonsterID;  // モンスターID
    public      string      Name;       // モンスター名
    public      int             Lv;         // レベル
    public      int             HP;         // HP
    public      int             Attack;     // 攻撃
    public      int             Defense;    // 防御
    public      int             Critical;   // クリティカル
    public      int             Spd;        // スピード
    public      int             TurnRate;   // 次行動を行うターンの割合（1.0ターン毎なら100, 0.5なら50）
    public      int[]           Skill;	    // 所持スキル

	public		SSkillData[]		SkillData	= null;
	public		int[]				PassiveSkill	= null;		// テーブルから取得するように
	public		PassiveBtlSkillData[]	PassiveSkillData	= null;		// テーブルから取得するように
#endregion
}

/**
 * 敵出現のLvのやつ
 */
public class QuestEnemyLvTbl
{
#region 変数
    /// <summary>
    /// Matched against QuestAreaData.EnemyLvTblID; QuestDataTbl takes the first row with this ID.
    /// </summary>
    public int			TblID;     // テーブルのID
    public int[]		LvTbl;     // Lvテーブル
#endregion
}

/**
 * 必要スタミナのやつ
 */
public class QuestStaminaTbl
{
#region 変数
    public int			TblID;      // テーブルのID
    /// <summary>
    /// QuestDataTbl.GetStaminaFromTblID indexes this array directly by difficulty. With {5, 10,
    /// 15}, difficulty 2 costs 15 and difficulty 3 is rejected as -1.
    /// </summary>
    public int[]		StaminaTbl; // スタミナテーブル
#endregion
}

/**
 * 敵出現リスト
 */
public class QuestEnemyTbl
{
#region 変数
    public int[]		EnemyIDTbl; // 敵IDテーブル
#endregion
}

public class QuestMapChipData
{
#region 変数
    public string     chip_info;
    public int         chip_num_x;
#endregion
}


public class QuestMapData
{

    public QuestMapChipData ChipData;
    public string              PointData;
    /// <summary>
    /// QuestDataTbl.GetMapStartIdx and GetMapTargetIdx return these values, or 0 for both when no
    /// map data is set.
    /// </summary>
    public int                 StartIdx;
    public int                 TargetIdx;


}
