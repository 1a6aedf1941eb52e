/*
 * Records a snapshot of six fighters' stats at each logged event during a live battle, kept in
 * static state. BattleStart begins collection, and AddLog appends a record and saves through
 * BattleSave each time. BatteEnd adds the closing record and copies the list into the data's
 * Behavior array, and GetDecHP compares the first and latest records. A null s_LogData marks
 * replay or no battle, and every entry point then does nothing.
 */
using System;
using System.Collections;
using UnityEngine;

//----------------------------------------
// ログステータス情報
//----------------------------------------
public class LogStatusData
{
    public int      LV;             // LV
    public int      HP;             // 現在のHP
    public int      Critical;       // クリティカルステータス
    public int      Speed;          // すばやさステータス
    public int      AtkBase;        // 攻撃力ステータス
    public int      GuardBase;      // 防御力ステータス

    public LogStatusData()
    {
    }

    /// <summary>
    /// Float stats are floored, so a speed of 123.9 is logged as 123 and -0.5 as -1; Load therefore
    /// writes back whole numbers only.
    /// </summary>
    public LogStatusData( SStatusData Base )
    {
        this.LV = Base.LV;
        this.HP = Base.HP;
        this.Critical = Mathf.FloorToInt( Base.Critical );
        this.Speed = Mathf.FloorToInt( Base.Speed );
        this.AtkBase = Mathf.FloorToInt( Base.AtkBase );
        this.GuardBase = Mathf.FloorToInt( Base.GuardBase );
    }

    //----------------------------------------
    // ステータスに情報を書き戻す
    //----------------------------------------
    public void Load( ref SStatusData Base )
    {
        // Passed by ref so the writes reach the caller's SStatusData.
        Base.LV = this.LV;
        Base.HP = this.HP;
        Base.Critical = this.Critical;
        Base.Speed = this.Speed;
        Base.AtkBase = this.AtkBase;
        Base.GuardBase = this.GuardBase;
    }
}

//----------------------------------------
// ログ挙動情報
//----------------------------------------
public class BattleLogBehavior
{
    public long             EpochTime;      // ログのタイム値
    public eBattleLogType   Type;           // ログの種類
    public eBattleLogOwner  Owner;          // ログを出したオーナー
    public int              ID;             // キャラID

    /// <summary>
    /// Six entries indexed by eBattleLogOwner: the player, four subs and the enemy.
    /// </summary>
    public LogStatusData[]  State;          // ステータス

    public BattleLogBehavior()
    {
    }
}

//----------------------------------------
// ログ情報
//----------------------------------------
public class BattleLogData
{
    public MonsterInfo[]    MonsterData;    // モンスター情報
    /// <summary>
    /// Null until BatteEnd runs.
    /// </summary>
    public BattleLogBehavior[] Behavior;    // 行動情報

    public BattleLogData()
    {
    }
}

public class BattleLog
{
    /// <summary>
    /// Shared by all callers; a new BattleStart replaces any data from an earlier battle.
    /// </summary>
    private static BattleLogData                s_LogData;
    /// <summary>
    /// Grows with every AddLog; BatteEnd copies it but does not clear it.
    /// </summary>
    private static ArrayList                    s_BehaviorList;

    //----------------------------------------
    // データ返却
    //----------------------------------------
    public static BattleLogData         data{ get{ return s_LogData; } }

    //----------------------------------------
    // ログ収集開始
    //----------------------------------------
    public static void BattleStart( MonsterInfo[] Data )
    {
        //----------------------------------------
        // ログ再生中は非対応とする
        //----------------------------------------
        if( Data == null ){ s_LogData = null; return; }

        s_LogData = new BattleLogData();

        //----------------------------------------
        // モンスター情報保存
        //----------------------------------------
        s_LogData.MonsterData = new MonsterInfo[Data.Length];
        // Each entry goes into a new MonsterInfo built from the caller's, in a new array of the
        // same length.
        for( int i=0; i<Data.Length; i++ )
        {
            s_LogData.MonsterData[i] = new MonsterInfo( Data[i] );
        }

        //----------------------------------------
        // 一時蓄積配列
        //----------------------------------------
        s_BehaviorList = new ArrayList();

        //----------------------------------------
        // 事前保存(バトル開始)
        //----------------------------------------
        AddLog( eBattleLogType.Start, eBattleLogOwner.System, -1 );
    }

    //----------------------------------------
    // ログ収集終了
    //----------------------------------------
    public static void BatteEnd()
    {
        //----------------------------------------
        // ログ再生中は非対応とする
        //----------------------------------------
        if( s_LogData == null ){ return; }

        //----------------------------------------
        // 最終保存(バトル終了)
        //----------------------------------------
        AddLog( eBattleLogType.End, eBattleLogOwner.System, -1 );

        //----------------------------------------
        // データ保存
        //----------------------------------------
        s_LogData.Behavior = (BattleLogBehavior[])s_BehaviorList.ToArray( typeof(BattleLogBehavior) );
    }

    //----------------------------------------
    // データ登録
    //----------------------------------------
    public static void AddLog( eBattleLogType Type, eBattleLogOwner Owner, int ID )
    {
        //----------------------------------------
        // ログ再生中は非対応とする
        //----------------------------------------
        if( s_LogData == null ){ return; }

        // Every record snapshots all six owners' current stats, whoever owns the event.
        BattleLogBehavior behavior = new BattleLogBehavior();

        behavior.EpochTime      = CommonFunc.UnixEpochTimeNow();
        behavior.Type           = Type;
        behavior.Owner          = Owner;
        behavior.ID             = ID;

        // ステータス情報
        behavior.State = new LogStatusData[6];
        // Fighter 0 is used as the player, and its enemy fills the enemy entry.
        BattleChara fgt = BattleCommon.Instance.GetFgt(0);
        behavior.State[(int)eBattleLogOwner.Player] = new LogStatusData( fgt.GetStatus().NowStatusData );
        behavior.State[(int)eBattleLogOwner.Sub0]   = new LogStatusData( fgt.GetStatus().GetSubCharaData(0).NowStatusData );
        behavior.State[(int)eBattleLogOwner.Sub1]   = new LogStatusData( fgt.GetStatus().GetSubCharaData(1).NowStatusData );
        behavior.State[(int)eBattleLogOwner.Sub2]   = new LogStatusData( fgt.GetStatus().GetSubCharaData(2).NowStatusData );
        behavior.State[(int)eBattleLogOwner.Sub3]   = new LogStatusData( fgt.GetStatus().GetSubCharaData(3).NowStatusData );
        behavior.State[(int)eBattleLogOwner.Enemy]  = new LogStatusData( fgt.GetEnemy().GetStatus().NowStatusData );

        // BattleSave.Save runs after each append, so saving happens once per logged event.
        s_BehaviorList.Add( behavior );

        //----------------------------------------
        // ここでログを連続保存する
        //----------------------------------------
        BattleSave.Save();
    }

    //----------------------------------------
    // HP減少量取得
    //----------------------------------------
    public static int GetDecHP( eBattleLogOwner Owner )
    {
        //----------------------------------------
        // ログ再生中は非対応とする
        //----------------------------------------
        if( s_LogData == null ){ return 0; }

        // The first record is the Start entry from BattleStart. For a starting HP of 1200 and a
        // latest HP of 900 this returns 300; healing above the start gives a negative value.
        return ((BattleLogBehavior)s_BehaviorList[0]).State[(int)Owner].HP
             - ((BattleLogBehavior)s_BehaviorList[s_BehaviorList.Count-1]).State[(int)Owner].HP;
    }
}
