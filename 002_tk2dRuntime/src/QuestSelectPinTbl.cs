/*
 * Keeps the quest-selection pin list as a static array and hands out single pins by index.
 * Out-of-range requests and a missing list return a pin marked by Invalid(), with PlaceID and
 * QuestID at -1, so callers test those fields instead of checking for null.
 */
using UnityEngine;

public struct QuestPinData
{
    public int  PlaceID;
    public int  QuestID;
    public double PosX;
    public double PosY;

    public void Invalid()
    {
        PlaceID = -1;
        QuestID = -1;
        PosX = 0.0d;
        PosY = 0.0d;
    }

}

public class QuestSelectPinTbl
{
#region 変数
    private static QuestPinData[] s_PinDataArray = null;
#endregion

#region メソッド
    //  ----
    //  for map_select.cs
    //  ----

    /**
     * ピンリストを受け取る
     * @param data ピンリスト
     */
    public static void SetData( QuestPinData[] data )
    {
        s_PinDataArray = data;
    }

    /**
     * ピンの情報を取得
     * @param pinIdx ピンのインデックス
     * @return ピン情報 失敗したら無効データ
     */
    public static QuestPinData GetData( int pinIdx )
    {
        if ( s_PinDataArray == null )
        {
            QuestPinData data = new QuestPinData();
            data.Invalid();
            return data;
        }

        if ( ( pinIdx < 0 ) || ( pinIdx >= s_PinDataArray.Length ) )
        {
            QuestPinData data = new QuestPinData();
            data.Invalid();
            return data;
        }

        // QuestPinData is a struct, so the caller gets a copy, and editing it does not change the
        // stored list.
        return s_PinDataArray[ pinIdx ];
    }

    /**
     * クエスト数を取得
     * @return クエスト数
     */
    public static int GetQuestNum()
    {
        if ( s_PinDataArray == null )
        {
            return 0;
        }

        return s_PinDataArray.Length;
    }
#endregion
}
