using UnityEngine;

public class EventBattleEntryData
{
	public int DataID;				// EventBattleSortieID
	public int OwnerID;				// PLAYER ID
	public int GuestID;				// ゲストID
	public int Plan;				// 部隊
	/// <summary>
	/// Filled from server data; this file only stores it.
	/// </summary>
	public int AttackCount;
	public int TotalDMG;
	public string GuestName;
}
