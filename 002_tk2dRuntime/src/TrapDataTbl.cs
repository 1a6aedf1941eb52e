/*
 * Stores trap names and explanations in a static array indexed directly by eTrapType value.
 * SetData ignores null, so it never clears a loaded table.
 */
using UnityEngine;

/**
 * トラップデータのインスタンス
 */
public class TrapData
{
    public      int     TrapID;     //   トラップID
    public      string          Name;        //   トラップ名
    public      string          Explain;     //   トラップ説明文

    public TrapData()
    {
        TrapID = -1;
        Name = null;
        Explain = null;
    }
}

/**
 * トラップテーブル
 */
public class TrapDataTbl
{
    private static TrapData[]   s_Data = null;

    public static int count
    {
        get
        {
            if ( s_Data == null )
            {
                return 0;
            }
            return s_Data.Length;
        }
    }

    public static void SetData( TrapData[] data )
    {
        if ( data == null )
        {
            return;
        }
        s_Data = data;
    }

    public static string GetName( eTrapType id )
    {
        if ( s_Data == null )
        {
            return null;
        }
        // The enum value is the array index, so rows must be in eTrapType order; a value beyond
        // the array throws IndexOutOfRangeException.
        return s_Data[(int)id].Name;
    }

    public static string GetExplain( eTrapType id )
    {
        if ( s_Data == null )
        {
            return null;
        }
        return s_Data[(int)id].Explain;
    }
}
