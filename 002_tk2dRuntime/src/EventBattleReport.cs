/*
 * The damage report that is sent to the server after a battle.
 */
using UnityEngine;

public class EventBattleReport 
{
	public int DataID;				// EventBattleSortieID
	public int UserID;				// LoginUserID
	public int DecHP;				// 与えたダメージ量
}
