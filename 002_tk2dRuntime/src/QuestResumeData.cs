/*
 * Holds the saved state of an interrupted quest and answers questions about it through static
 * accessors over one shared ResumeData. ResumeData is the record; it is valid while quest_id is
 * non-negative, and it holds a per-point visit string and the gold picked up.
 * QuestResumeData.SetData stores the record, and every static method falls back to -1, 0 or false
 * when none is stored.
 */
using UnityEngine;

public class ResumeData
{
    /// <summary>
    /// A place_id of 0 or less makes PlaceID fall back to quest_id, so a record without a place
    /// reports the quest ID as its place.
    /// </summary>
    public		int		place_id;               //!< プレイス
    public		int		quest_id;               //!< クエストID 
    public		int		quest_difficulty;       //!< 難易度 
    public		int		game_over;              //!< ゲームオーバーかどうか trueなら1

    public      int     last_pos_idx;           //!< 最後の位置
    public      int     get_gold;               //!< ゲームオーバーじゃなかったら拾ったGOLD

    /// <summary>
    /// CheckPass reads one character per map point, so this must be non-null whenever quest_id is
    /// not -1.
    /// </summary>
    public      string  pass_flag;              //!< 移動したことあるかないか ある:1, ない0
    public      bool    start_target;           //!< ボスか財宝のマスに入ったことがあるか あるならtrue

    //  プロパティ
    public int PlaceID{ get { return ( place_id <= 0 ) ? quest_id : place_id; } }
    public int QuestID{ get { return quest_id; } }
    public int QuestDifficulty{ get { return quest_difficulty; } }
    public int LastPosIdx{ get { return last_pos_idx; } }
    public int Gold { get { return get_gold; } set { get_gold = value; } }

    /// <summary>
    /// Only the place, quest, position and gold are reset; difficulty, the game-over flag, the pass
    /// flags and the target flag keep their values. Because quest_id becomes -1, CheckValid turns
    /// false, and the checks that test it first report false.
    /// </summary>
    public void SetInvalid()
    {
        place_id = -1;
        quest_id = -1;
        last_pos_idx = -1;
        get_gold = 0;
    }

    /**
    * 中断ﾃﾞｰﾀが有効か確認
    * @return true:有効 false:無効
    */
    public bool CheckValid()
    {
        return ( quest_id >= 0 );
    }

    /**
    * 中断中にもうｹﾞｰﾑｵｰﾊﾞｰしていたかを確認する
    * @return true:ｹﾞｰﾑｵｰﾊﾞｰしていた false:ｹﾞｰﾑｵｰﾊﾞｰしていなかった
    */
    public bool CheckGameOver()
    {
        return ( game_over != 0);
    }

    /**
    * 指定位置を通過済かを確認する
    * @param pointIdx 通過確認位置
    * @return true:通過済 false:通過していない
    */
    public bool CheckPass( int pointIdx )
    {
        if ( quest_id == -1 ) {return false;}    // 無効なクエストなら通ってない
        // Negative or past-the-end indexes count as passed: with pass_flag "1101", index 2 is
        // false, index 3 is true and index 9 is true.
        if (pointIdx < 0 || pointIdx >= pass_flag.Length) { return true; }  // 範囲外ならたどり着いているはず

        return ( pass_flag[ pointIdx ] == '1' );
    }

    /**
    * 中断中に目的地(ボスか宝箱)を開けていたかを確認する
    * @param true:開けていた false:開けていなかった
    */
    public bool CheckReachTarget()
    {
        if ( CheckValid() == false )
        {
            return false;
        }

        return start_target;
    }
}

/**
 * クエスト中断データ
 */
public class QuestResumeData
{
#region 変数
    private static ResumeData s_ResumeData = null;
#endregion

#region メソッド
    //  ----
    //  for tansaku_main
    //  ----

    /**
     * クエスト中断データを設定
     * @param data クエスト中断データ
     */
    public static void SetData( ResumeData data )
    {
        // Stores the reference as given; null is allowed and makes every accessor return its
        // fallback.
        s_ResumeData = data;
    }

    /**
     * プレイスIDを取得
     * @return プレイスID 無効なら-1
     */
    public static int GetPlaceID()
    {
        if ( s_ResumeData == null )
        {
            return -1;
        }
        return s_ResumeData.PlaceID;
    }

    /**
     * クエストIDを取得
     * @return クエストID 無効なら-1
     */
    public static int GetQuestID()
    {
        if ( s_ResumeData == null )
        {
            return -1;
        }
        return s_ResumeData.QuestID;
    }

    /**
     * クエスト難易度を取得
     * @return クエスト難易度 無効なら-1
     */
    public static int GetQuestDifficulty()
    {
        if ( s_ResumeData == null )
        {
            return -1;
        }
        return s_ResumeData.QuestDifficulty;
    }

    /**
     * 最終プレイ位置を取得
     * @return 最終プレイ位置 無効なら-1
     */
    public static int GetLastPosIdx()
    {
        if ( s_ResumeData == null )
        {
            return -1;
        }
        return s_ResumeData.LastPosIdx;
    }

    /**
     * GOLD 所持数を取得
     * @return GOLD 所持数
     */
    public static int GetGold()
    {
        if ( s_ResumeData == null )
        {
            return 0;
        }
        return s_ResumeData.Gold;
    }

    /// <summary>
    /// With no record stored, the new gold is dropped and GetGold keeps returning 0.
    /// </summary>
    public static void SetGold( int newGold )
    {
        if ( s_ResumeData == null )
        {
            return;
        }

        s_ResumeData.Gold = newGold;
    }

    /**
     * 中断データを無効にする
     */
    public static void SetInValid()
    {
        if ( s_ResumeData == null )
        {
            return;
        }

        s_ResumeData.SetInvalid();
    }

    /**
     * 中断データが有効かどうかを確認
     * @return true : 有効 false : 無効
     */
    public static bool CheckValid()
    {
        if ( s_ResumeData == null )
        {
            return false;
        }
        return s_ResumeData.CheckValid();
    }

    /**
     * ゲームオーバーしたかどうかを確認
     * @return true : ゲームオーバー false : ゲームオーバーしていない
     */
    public static bool CheckGameOver()
    {
        if ( s_ResumeData == null )
        {
            return false;
        }
        // A record that has been made invalid reports no game over, even if game_over is still
        // set.
        if ( CheckValid() == false )
        {
            return false;
        }
        return s_ResumeData.CheckGameOver();
    }

    /**
     * 指定の位置を通過したかどうかを確認
     * @return true : 通過済 false : 未通過
     */
    public static bool CheckPass( int pointIdx )
    {
        if ( s_ResumeData == null )
        {
            return false;
        }
        // Validity is not checked here; ResumeData.CheckPass itself returns false only when
        // quest_id is exactly -1.
        return s_ResumeData.CheckPass( pointIdx );
    }

    //  前の関数名は間違えてるので変更
    public static bool CheckStartTarget() { return CheckReachTarget(); }

    /**
     * 宝箱もしくはボスを開けたかどうかのチェック
     * @return true : 開けていた false:開けていない
     */
    public static bool CheckReachTarget()
    {
        if ( s_ResumeData == null )
        {
            return false;
        }
        // ResumeData.CheckReachTarget does its own validity check, so an invalid record gives
        // false here too.
        return s_ResumeData.CheckReachTarget();
    }
#endregion
}
