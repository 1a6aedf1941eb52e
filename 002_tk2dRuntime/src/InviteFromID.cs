/*
 * Gives the player's invite ID, which is the user ID multiplied by 3; InviteInputUI.SendInviteID
 * divides an entered ID by 3 to get a user ID back.
 */
using UnityEngine;

////////////////////////////////////////////////////////////////////////////////
/// <summary>
/// ユーザーIDによる招待
/// </summary>
////////////////////////////////////////////////////////////////////////////////
public class InviteFromID : MonoBehaviour {
//!静的メソッド
	/// <summary>自分のIDを返す</summary>
	///
	/// <returns>自分のIDを返す</returns>
	public static uint GetOwnID() {
		// Example: user ID 12 gives 36.
		return( (uint)(UserStatus.systemInfo.UserID * 3) );
	}

	//========================================
	/// <summary>開始したときに１回だけ実行</summary>
	//----------------------------------------
	private void Start() {
	}

	//========================================
	/// <summary>起動毎に実行するもの</summary>
	//----------------------------------------
	private void Update() {
	}
}
