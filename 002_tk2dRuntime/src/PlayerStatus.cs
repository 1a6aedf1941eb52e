/*
 * Wraps a flat int array of HP values, indexed by eInfo, behind read-only properties. Each
 * property returns 0 while info is null. A non-null array with fewer than five entries throws
 * IndexOutOfRangeException when a missing index is read.
 */
using UnityEngine;

internal class PlayerStatus
{
	public enum eInfo
	{
		hp = 0,					// 現在のHP
		hp_max, 				// HP最大値
		hp_recv_percent,		// 1回のHP回復にかかる時間のHP最大値に対する割合
		hp_recv_remain_sec,		// 次のHP回復までの残り時間(秒)
		hp_recv_interval_sec,	// 1回のHP回復にかかる時間(秒)
	}

	public int[] info;

	public int HP		{ get{ if( info == null ) { return 0; }	return info[(int)eInfo.hp]; } }
	public int HPMax				{ get{ if( info == null ) { return 0; }	return info[(int)eInfo.hp_max]; } }
	public int HPRecvPercent		{ get{ if( info == null ) { return 0; }	return info[(int)eInfo.hp_recv_percent]; } }
	public int HPRecvRemainSec		{ get{ if( info == null ) { return 0; }	return info[(int)eInfo.hp_recv_remain_sec]; } }
	public int HPRecvIntervalSec	{ get{ if( info == null ) { return 0; }	return info[(int)eInfo.hp_recv_interval_sec]; } }
}
