/*
 * Holds one user's totals and rankings for an event, with team details. The text fields start
 * empty and Team starts at -1.
 */
using UnityEngine;

public class EventBattleInfo
{
	public int UserID;
	public int EventID;				// イベントID
	public int TotalKill;
	public int TotalDMG;
	public int TotalAtkCount;
	public int MyRank;
	public int NowStep;
	public int EntryNum;
	public int ViewPoint;
	public int TeamRank;
	public int TeamNum;
	public int TeamMemNum;
	public int TeamMemRank;
	public int ExistSpot;
	public int ExistTeamSpot;
	public string ViewPointName = string.Empty;
	public string ViewPointUnit = string.Empty;
	public int Team = -1;
	public string TeamName = string.Empty;
}
