/*
 * Keeps the static master tables for quests, areas, enemy levels, stamina, the current boss, the
 * enemy list and the map, and resolves quest IDs into area-level values through chained lookups.
 * Each Set method stores one table and creates the instance if needed. The instance has no fields
 * of its own; it only gives access to the lookup methods, which read the static arrays. A quest
 * lookup finds the quest's index and takes its AreaID, then finds the area's index. For stamina
 * and enemy levels it also takes a table ID from the area and searches that table. Failures are
 * logged through Util.Log and come back as -1 or null, which the next step then fails to match.
 */
using UnityEngine;
using System.Collections;

public class QuestDataTbl
{
    private static QuestData[]          s_QuestData = null;         // QuestData.tbl
    private static QuestAreaData[]      s_AreaData  = null;         // QuestArea.tbl
    private static QuestEnemyLvTbl[]    s_EnemyLvTbl = null;        // QuestEnemyTbl.tbl
    private static QuestStaminaTbl[]    s_StaminaTbl = null;        // QuestStaminaTbl.tbl
    private static QuestBossData        s_BossData = null;          // QuestBossData.tbl
    private static QuestEnemyTbl        s_EnemyData = null;         // QuestEnemyTbl
    private static QuestMapData         s_MapData = null;

    // インスタンスを返します
    private static QuestDataTbl         s_Instance = null;
    /// <summary>
    /// Created lazily on first access; the Set methods create it too, so either order works.
    /// </summary>
    public static QuestDataTbl Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new QuestDataTbl();
            }
            return s_Instance;
        }
    }

    /// <summary>
    /// Replaces the whole quest table, so later lookups see only the new array.
    /// </summary>
    public static void SetQuestData( QuestData[] data )
    {
        if ( s_Instance == null )
        {
            s_Instance = new QuestDataTbl();
        }
        s_QuestData = data;
    }

    public static void SetAreaData( QuestAreaData[] data )
    {
        if ( s_Instance == null )
        {
            s_Instance = new QuestDataTbl();
        }
        s_AreaData = data;
    }

    public static void SetEnemyLvTbl( QuestEnemyLvTbl[] data )
    {
        if ( s_Instance == null )
        {
            s_Instance = new QuestDataTbl();
        }
        s_EnemyLvTbl = data;
    }

    public static void SetStaminaTbl( QuestStaminaTbl[] data )
    {
        if ( s_Instance == null )
        {
            s_Instance = new QuestDataTbl();
        }
        s_StaminaTbl = data;
    }

    public static void SetBossData( QuestBossData data )
    {
        if ( s_Instance == null )
        {
            s_Instance = new QuestDataTbl();
        }
        s_BossData = data;
    }

    public static void SetEnemyTbl( QuestEnemyTbl data )
    {
        if ( s_Instance == null )
        {
            s_Instance = new QuestDataTbl();
        }
        s_EnemyData = data;
    }

    public static void SetMapData(QuestMapData data)
    {
        if (s_Instance == null)
        {
            s_Instance = new QuestDataTbl();
        }
        s_MapData = data;
    }


    /// <summary>
    /// エリアに含まれるクエストIDリストの取得
    /// </summary>
    /// <param name="areaId">エリアID</param>
    /// <returns>questIDの配列</returns>
    public static int[] GetQuestIDTbl_FromArea( int areaId )
    {
        // Collects every quest whose AreaID matches, in quest-table order. ToArray(typeof(int))
        // unboxes the list into an int array, which is empty rather than null when nothing
        // matches. The quest table is read without a null check, so it must already be set.
        System.Collections.ArrayList questIdtbl = new System.Collections.ArrayList();

        for ( int j = 0; j < s_QuestData.Length; j++ )
        {
            if ( s_QuestData[j].AreaID == areaId )
            {
                questIdtbl.Add( s_QuestData[j].ID );
            }
        }

        int[]       idtbl = (int[])( questIdtbl.ToArray( typeof(int) ) ) as int[];

        return idtbl;
    }

    // 指定クエストの名前を取得
    public string GetQuestName( int questId )
    {
        // Returns null for an unknown ID without logging, unlike the other quest lookups.
        int     idx = GetQuestDataIdx( questId );
        if ( idx < 0 )
        {
            return null;
        }
        return s_QuestData[idx].Name;
    }

    /**
     * クエストのクリア条件を取得
     * @param questId クエストID 
     * @return クリア条件ID -1は失敗
     */
    public int GetClearCondID( int questId )
    {
        int     idx = GetQuestDataIdx( questId );
        if ( idx < 0 )
        {
            // When the table is unset, GetQuestDataIdx has already logged, so that case logs
            // twice.
            Util.Log( "quest id is none :" + questId );
            return -1;
        }
        return s_QuestData[idx].ClearCondID;
    }

    /**
     * クエストのタイプを取得.
     * @param questId クエストID
     * @return クエストのタイプ -1は失敗
     */
    public int GetQuestType( int questId )
    {
        int     idx = GetQuestDataIdx( questId );
        if ( idx < 0 )
        {
            Util.Log( "questId is none. : " + questId);
            return -1;
        }
        return s_QuestData[idx].Type;
    }

    /**
     * エリアIDを取得
     * @param questId クエストID
     * @return エリアID -1は失敗
     */
    public int GetAreaID( int questId )
    {
        int     idx = GetQuestDataIdx( questId );
        if ( idx < 0 )
        {
            Util.Log( "questId is none. : " + questId);
            return -1;
        }
        return s_QuestData[idx].AreaID;
    }

    /**
     * エリア名を取得
     * @param questId クエストID
     * @return エリアの名前  nullは失敗
     */
    public string GetAreaName( int questId )
    {
        // An unknown quest gives area ID -1, which is passed on unchecked. The area search then
        // finds no match, unless an area is stored with ID -1, and the result is null.
        int     areaId = GetAreaID( questId );
        return GetAreaNameFromAreaID( areaId );
    }

    /**
     * モチーフIDを取得
     * @param questId クエストID
     * @return モチーフID -1は失敗
     */
    public int GetMotifID( int questId )
    {
        int     areaId = GetAreaID( questId );
        return GetMotifIDFromAreaID( areaId );
    }

    /**
     * エリアの敵レベルIDを取得
     * @param questId クエストID
     * @return 敵レベルID -1は失敗
     */
    private int GetEnemyLvTblID( int questId )
    {
        int     areaId = GetAreaID( questId );
        return GetEnemyLvTblIDFromAreaID( areaId );
    }

    /**
     * エリアのBGM IDを取得
     * @param questId クエストID
     * @return エリアのBGM -1は失敗
     */
    public int GetBGMID( int questId )
    {
        int     areaId = GetAreaID( questId );
        return GetBGMIDFromAreaID( areaId );
    }

    /**
     * 難易度に対しどのレベルの敵が出るのかのリストを取得
     * @param questId クエストID
     * @return 敵レベルリスト nullなら失敗
     */
    public int[] GetEnemyLvTbl( int questId )
    {
        // The value held in areaId here is the enemy level table ID taken from the area, not an
        // area ID, and it is used as the table key.
        int     areaId = GetEnemyLvTblID( questId );
        return GetEnemyLvTblFromTblID( areaId );
    }

    /**
     * スタミナ取得
     * @param questId クエストID
     * @param difficulty 難易度
     * @return スタミナ -1は失敗
     */
    public int GetStamina( int questId, int difficulty )
    {
        // Works in three steps: quest to area, area to stamina table ID, then table and difficulty
        // to a value. For a quest whose area uses the stamina table {5, 10, 15}, difficulty 1
        // returns 10.
        int     areaId = GetAreaID( questId );
        int     tblId = GetStaminaTblIDFromAreaID( areaId );
        return GetStaminaFromTblID( tblId, difficulty );
    }

    /**
     * 難易度毎のスタミナのテーブル
     * @param questId クエストID
     * @return 難易度毎のスタミナリスト
     */
    public int[] GetStaminaTbl( int questId )
    {
        int     areaId = GetAreaID( questId );
        int     tblId = GetStaminaTblIDFromAreaID( areaId );
        return GetStaminaTblFromTblID( tblId );
    }

    /// <summary>
    /// Boss, enemy list and map are single objects, not keyed by quest, so these getters return
    /// whatever was set last.
    /// </summary>
    public QuestBossData GetBossData()
    {
        return s_BossData;
    }

    public int[] GetEnemyTbl()
    {
        if ( s_EnemyData != null )
        {
            return s_EnemyData.EnemyIDTbl;
        }
        return null;
    }

    public QuestMapData GetMapData()
    {
        return s_MapData;
    }

    public int GetMapStartIdx()
    {
        // Missing map data gives index 0 rather than -1.
        if (s_MapData == null)
        {
            return 0;
        }

        return s_MapData.StartIdx;
    }

    public int GetMapTargetIdx()
    {
        if (s_MapData == null)
        {
            return 0;
        }

        return s_MapData.TargetIdx;
    }


    /**
     * クエストデータの取得
     * @param questId クエストID
     * @return クエストの配列添字 -1は失敗
     */
    private int GetQuestDataIdx( int questId )
    {
        // A linear search that returns the first index whose ID matches, so with duplicate IDs the
        // later rows are never reached. Returns -1 when the table is unset or nothing matches.
        if ( s_QuestData == null )
        {
            Util.Log( "quest data is none." );
            return -1;
        }

        int     idx = -1;
        for ( int i = 0; i < s_QuestData.Length; i++ )
        {
            if ( s_QuestData[ i ].ID == questId )
            {
                idx = i;
                break;
            }
        }
        return idx;
    }

    /**
     * エリアのデータ取得
     * @param areaId エリアID
     * @return 配列添字 -1は失敗
     */
    private int GetQuestAreaDataIdx( int areaId )
    {
        // The same first-match search over the area table; an unset table logs the area ID and
        // returns -1.
        if ( s_AreaData == null )
        {
            Util.Log( "areaId is none. : " + areaId );
            return -1;
        }

        int     idx = -1;
        for ( int i = 0; i < s_AreaData.Length; i++ )
        {
            if ( s_AreaData[ i ].ID == areaId )
            {
                idx = i;
                break;
            }
        }
        return idx;
    }

    /**
     * エリア名取得
     * @param areaId エリアID
     * @return エリア名 nullは失敗
     */
    private string GetAreaNameFromAreaID( int areaId )
    {
        int     idx = GetQuestAreaDataIdx( areaId );
        // Each FromAreaID helper repeats this pattern: find the area index, log and return the
        // failure value when the index is negative, and otherwise read one field of the area row.
        if ( idx < 0 )
        {
            Util.Log( "areaId is none. : " + areaId );
            return null;
        }
        return s_AreaData[idx].Name;
    }

    /**
     * モチーフIDを取得
     * @param areaId エリアID
     * @return モチーフID  -1は失敗
     */
    private int GetMotifIDFromAreaID( int areaId )
    {
        int     idx = GetQuestAreaDataIdx( areaId );
        if ( idx < 0 )
        {
            Util.Log( "areaId is none. : " + areaId );
            return -1;
        }
        return s_AreaData[idx].MotifID;
    }

    /**
     * 敵レベルIDを取得
     * @param areaId エリアID
     * @return 敵レベルID  -1は失敗
     */
    private int GetEnemyLvTblIDFromAreaID( int areaId )
    {
        int     idx = GetQuestAreaDataIdx( areaId );
        if ( idx < 0 )
        {
            Util.Log( "enemy lv tblId is none. : " + areaId );
            return -1;
        }
        return s_AreaData[idx].EnemyLvTblID;
    }

    /**
     * スタミナテーブルIDを取得
     * @param areaId エリアID
     * @return スタミナテーブルID  -1は失敗
     */
    private int GetStaminaTblIDFromAreaID( int areaId )
    {
        int     idx = GetQuestAreaDataIdx( areaId );
        if ( idx < 0 )
        {
            Util.Log( "enemy lv tblId is none. : " + areaId );
            return -1;
        }
        return s_AreaData[idx].StaminaTblID;
    }

    /**
     * BGM IDを取得
     * @param areaId エリアID
     * @return BGM ID  -1は失敗
     */
    private int GetBGMIDFromAreaID( int areaId )
    {
        int     idx = GetQuestAreaDataIdx( areaId );
        if ( idx < 0 )
        {
            Util.Log( "bgmId is none. : " + areaId );
            return -1;
        }
        return s_AreaData[idx].BGMID;
    }

    /**
     * 敵レベルテーブル取得
     * @param tblId テーブルID
     * @return 難易度毎の敵レベル
     */
    private int[] GetEnemyLvTblFromTblID( int tblId )
    {
        // An unset table and an unknown table ID both log and return null. A match returns the
        // row's array reference, so changes made by the caller affect the stored table.
        if ( s_EnemyLvTbl == null )
        {
            Util.Log( "enemy lv data is none. : " + tblId );
            return null;
        }

        int     idx = -1;
        for ( int i = 0; i < s_EnemyLvTbl.Length; i++ )
        {
            if ( s_EnemyLvTbl[i].TblID == tblId )
            {
                idx = i;
                break;
            }
        }
        if ( idx < 0 )
        {
            Util.Log( "tbl Id is none. : " + tblId );
            return null;
        }
        return s_EnemyLvTbl[idx].LvTbl;
    }

    /**
     * スタミナテーブルの取得
     * @param tblId テーブルID
     * @return 難易度毎必要スタミナの値
     */
    private int[] GetStaminaTblFromTblID( int tblId )
    {
        // Mirrors the enemy level search over the stamina tables, with the same null results.
        if ( s_StaminaTbl == null )
        {
            Util.Log( "stamina data is none. : " + tblId );
            return null;
        }
       
        int     idx = -1;
        for ( int i = 0; i < s_StaminaTbl.Length; i++ )
        {
            if ( s_StaminaTbl[i].TblID == tblId )
            {
                idx = i;
                break;
            }
        }
        if ( idx < 0 )
        {
            Util.Log( "tbl Id is none. : " + tblId );
            return null;
        }
        return s_StaminaTbl[idx].StaminaTbl;


    }

    /**
     * 指定難易度の必要スタミナ取得
     * @param tblId テーブルID
     * @param difficulty 難易度
     * @return 使うスタミナ -1は失敗
     */
    private int GetStaminaFromTblID( int tblId, int difficulty )
    {
        // A null table, or a difficulty outside 0 to Length-1, gives -1; with a three-entry table,
        // both difficulty 3 and difficulty -1 fail.
        int[]     stamina = GetStaminaTblFromTblID( tblId );
        if ( stamina == null )
        {
            return -1;
        }
        if ( ( difficulty < 0 ) || ( difficulty >= stamina.Length ) )
        {
            return -1;
        }
        return stamina[difficulty];
    }

}
