/*
 * Holds the player's quest progress as static arrays that are assigned from outside through the
 * properties, and answers lookups over them by linear search. Clear levels, area open levels,
 * per-difficulty play counts and difficulty caps each live in their own array. Each lookup returns
 * a sentinel (-1, 0 or null) when its array is unset or holds no match. GetOpenAreaNum and
 * GetPlayedAreaNum build on the single-area queries, scanning areas from ID 1 upward and stopping
 * at the first area that fails.
 */
using UnityEngine;

public class ClearData
{
    public		int		quest_id;
    public		int		open_lv;
}

public class AreaOpenInfo
{
    public      int     AreaId;     // エリアID
    public      int     Normal;     // 通常難易度の開放レベル
    public      int     SP;         //SP難易度の開放レベル
}

public class PlayNum
{
    public  int     quest_id;       //  クエストID
    public  int     difficulty;     //  難易度
    public  int     play_num;       //  プレイ回数
}

public class DifficultyCap
{
    public  int[]   data;
}

public class QuestClearData
{
    //  エリアの最終クリア時の開放レベルがこれ以上だったら次のエリアが開放される
    private const int AREA_OPEN_CLEAR_DIFFICULTY = 3;

    private static ClearData[]      s_Data = null;

    private static AreaOpenInfo[]   s_AreaOpenInfo = null;

    private static PlayNum[]        s_PlayNum = null;
	
	private static DifficultyCap[]  s_DifficultyCap = null;

    /// <summary>
    /// LvCap and DifficultyCap read and write the same field, so assigning through either one
    /// replaces what the other returns.
    /// </summary>
    public static DifficultyCap[] LvCap
    {
        set { s_DifficultyCap = value; }
        get { return s_DifficultyCap; }
    }
    public static ClearData[] Data
    {
        set { s_Data = value; }
        get { return s_Data; }
    }

    public static AreaOpenInfo[] AreaOpen
    {
        set { s_AreaOpenInfo = value; }
        get { return s_AreaOpenInfo; }
    }

    public static PlayNum[] PlayNum
    {
        set { s_PlayNum = value; }
        get { return s_PlayNum; }
    }
	
	public static DifficultyCap[] DifficultyCap
    {
        set { s_DifficultyCap = value; }
        get { return s_DifficultyCap; }
    }

    /// <summary>
    /// クエストのクリアレベルを取得
    /// </summary>
    /// <param name="questId">クエストID</param>
    /// <returns>指定したクエストのクリアレベル(難易度) -1は失敗</returns>
    public static int GetClearLv( int questId )
    {
        if ( s_Data == null )
        {
            return -1;
        }

        for ( int i = 0; i < s_Data.Length; i++ )
        {
            if ( s_Data[i].quest_id == questId )
            {
                // The stored open_lv is one above the clear level, so open_lv 3 yields 2. An entry
                // with open_lv 0 also yields -1, the same as having no entry.
                return s_Data[i].open_lv - 1;
            }
        }

        return -1;
    }

    /// <summary>
    /// Returns the first entry whose AreaId matches, or null when the table is unset or has no
    /// match; GetOpenLv_Nrml and GetOpenLv_SP turn that null into -1.
    /// </summary>
    public static AreaOpenInfo GetOpenInfo( int areaId )
    {
        if ( s_AreaOpenInfo == null )
        {
            return null;
        }

        for ( int i = 0; i < s_AreaOpenInfo.Length; i++ )
        {
            if ( s_AreaOpenInfo[i].AreaId == areaId )
            {
                return s_AreaOpenInfo[i];
            }
        }

        return null;
    }

    //  取得失敗は-1
    public static int GetOpenLv_Nrml( int areaId )
    {
        AreaOpenInfo  tmpOpenInfo = GetOpenInfo( areaId );
        if ( tmpOpenInfo == null )
        {
            return -1;
        }
        return tmpOpenInfo.Normal;
    }

    //  取得失敗は-1
    public static int GetOpenLv_SP( int areaId )
    {
        AreaOpenInfo  tmpOpenInfo = GetOpenInfo( areaId );
        if ( tmpOpenInfo == null )
        {
            return -1;
        }
        return tmpOpenInfo.SP;
    }

    /// <summary>
    /// Matches on both quest and difficulty, so each difficulty of a quest has its own count; an
    /// unset table or no match counts as 0 plays.
    /// </summary>
    public static int GetPlayNum( int questId, int difficulty )
    {
        if ( s_PlayNum == null )
        {
            return 0;
        }

        for ( int i = 0; i < s_PlayNum.Length; i++ )
        {
            if ( ( s_PlayNum[i].quest_id == questId ) && ( s_PlayNum[i].difficulty == difficulty ) )
            {
                return s_PlayNum[i].play_num;
            }
        }

        return 0;
    }

    /// <summary>
    /// エリアをプレイ中かどうかチェック
    /// </summary>
    /// <param name="areaId">エリアID</param>
    /// <returns>1つでもプレイしていたらtrue</returns>
    public static bool ChackAreaIsPlayed( int areaId )
    {
        // An area counts as played when any quest in it has a positive play count on any
        // difficulty. The play-count array is read here without a null check, so PlayNum must be
        // assigned first, and QuestDataTbl must already hold quest data for the ID list.
        int[] questIdtbl = QuestDataTbl.GetQuestIDTbl_FromArea( areaId );

        if ( questIdtbl == null )
        {
            return false;
        }

        for ( int i = 0; i < s_PlayNum.Length; i++ )
        {
            for ( int j = 0; j < questIdtbl.Length; j++ )
            {
                if ( s_PlayNum[i].quest_id != questIdtbl[j] )
                {
                    continue;
                }

                if ( s_PlayNum[i].play_num > 0 )
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// 解放されているエリア数を取得
    /// </summary>
    /// <returns>解放されているエリア数</returns>
    public static int GetOpenAreaNum()
    {
        int count = 0;

        // Counts only the unbroken run from area 1. With normal open levels 5, 3, 2 for areas 1 to
        // 3, the count stops at 2. An area with no open info gives -1, which also ends the run. At
        // most 20 areas are checked.
        for ( int i = 1; i <= 20; i++ )
        {
            int openLv = GetOpenLv_Nrml( i );
            if ( openLv < AREA_OPEN_CLEAR_DIFFICULTY )
            {
                break;
            }
            
            count++;
        }

        return count;
    }

    /// <summary>
    /// プレイしたことのあるエリア数
    /// </summary>
    /// <returns>プレイしているエリア数</returns>
    public static int GetPlayedAreaNum()
    {
        int count = 0;

        // Uses the same run rule as GetOpenAreaNum: if areas 1, 2 and 4 were played, the result is
        // 2, because area 3 breaks the scan.
        for ( int i = 1; i <= 20; i++ )
        {
            if ( ChackAreaIsPlayed( i ) == false )
            {
                break;
            }

            count++;
        }

        return count;
    }
	
	public static int GetDifficultyCap(int questId)
	{
		if(s_DifficultyCap == null)
		{
			return 0;
		}
		for (int i = 0; i < s_DifficultyCap.Length; i++)
		{
			// Each cap row is a pair: data[0] is the quest ID and data[1] is the value returned. A
			// quest with no row gets 0.
			if(s_DifficultyCap[i].data[0] == questId)
			{
				return s_DifficultyCap[i].data[1];
			}
		}
		return 0;
	}
}
