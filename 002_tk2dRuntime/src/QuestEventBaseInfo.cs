/*
 * Plain data record of a quest event's ID, the player's rank in it and its entrant count.
 */
using UnityEngine;

public class QuestEventBaseInfo
{
#region 変数
    public  int event_id; // クエストイベントのID
    public  int rank; // そのクエストイベントでの順位（ 0：クエストイベント開催以前 ）
    public  int entry_num; // そのクエストイベントへの参加者の数（注：「0：クエストイベント開催以前」のときは参加者数は-1で返す）
#endregion

}
