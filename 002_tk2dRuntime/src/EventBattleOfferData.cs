using UnityEngine;

public class EventBattleOfferData
{
	public int DataID;			// イベントバトルID
	public int OwnerID;			// 主催者ID
	public int StartTime;		// 開始時間
	public string OwnerName;	// 主催者の名前
	public int State;			// ステイタス
	public int isRetryOK;
	public int OwnerMobageID;
}
