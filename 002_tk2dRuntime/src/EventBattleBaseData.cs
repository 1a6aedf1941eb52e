/*
 * Holds one event battle sortie's settings: the step, the boss and its name-part IDs, the time
 * limit and the defeat rate.
 */
using UnityEngine;

public class EventBattleBaseData
{
	public int ID;					// 出撃ID、イベントスタートした時に発行
	public int EventID;				// イベントID
	public int Step;				
	public int StepType;			// 出撃種類0通常1スペシャル(道中)10BOSS
	public double Rate;				// 討伐率
	public int BossID;				// ボスID
	public string Follow;
	public int TimeLimit;			// 制限時間

	/// <summary>
	/// Stays -1 until a value is assigned.
	/// </summary>
	public int BossOpHead = -1;		// ボスのMonsterOPNameDB.listの頭のID
	public int BossOpTail = -1;		// ボスのMonsterOPNameDB.listの尻尾のID
}
