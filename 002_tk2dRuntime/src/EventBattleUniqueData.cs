using UnityEngine;

public class EventBattleUniqueData
{
	public enum eState
	{
		Battle,		//現在バトル中
		Win,		//プレイヤー側の勝利
		Lose,		//敵側の勝利
	}

	/// <summary>
	/// Same value as EventBattleBaseData.ID for the same sortie.
	/// </summary>
	public int ID;					// BaseData.ID
	public int UserID;				// PLAYER ID
	public int EventBattleID;		// 所属するイベントバトル
	/// <summary>
	/// Holds an eState value stored as int; compare against (int)eState.
	/// </summary>
	public int State;				// eState
	public int BossLevel;			// ボスのレベル
	public int BossHP;				// HP
	public int Plan;				// 部隊
	public int GuestNow;
	public int GuestMax;
	public int StartTime;			// 開始時間
	public int EndTime;				// 終了時間
	public int RemainingTime;		// 残り時間
	public int MotifID;				// マップID
	/// <summary>
	/// -1 until a win records the remaining time.
	/// </summary>
	public int WinRemainingTime = -1;	// バトル勝利時の残り時間

	public CountDownTimer Timer;
}
