/*
 * Requests the player's gold, summon points and house capacity and copies them into
 * UserStatus.gameInfo; errors are only logged.
 */
using System;
using LitJson;

public class AppWebGameStatus : AppWeb
{
    /// <summary>
    /// Field names must match the JSON keys, e.g. SummonPoint and home_capacity; missing keys leave
    /// 0.
    /// </summary>
    public class GameStatus
    {
        // ゴールド
		public Int32 gold					= 0;
        // 召喚ポイント
        public Int32 SummonPoint       		= 0;
        // マイホルダ数
        public Int32 BuddyCoin				= 0;
        // ハウス容量
        public Int32 home_capacity			= 0;
	}

	/// <summary>
	/// Used only as the posted user_id; stays -1 until the first request.
	/// </summary>
	private Int32 m_UserID = -1;//default invalid user id

    public AppWebGameStatus()
    {
    }

	public void RequestGameStatus( Int32 user_id )
	{
		m_UserID = user_id;
		CodePath = "Game2/GetGameStatus.php";
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		form.AddField( "user_id", m_UserID);
		SetWWWForm( form );
		
		ExecRequest( GameStatusSuccess, GameStatusError );
	}
	
	private void GameStatusSuccess( string text )
	{
		GameStatus status =  LitJson.JsonMapper.ToObject<GameStatus>( text );
		
		UserStatus.BeginEdit();
		UserStatus.gameInfo.Gold = status.gold;
		UserStatus.gameInfo.SummonPoint = status.SummonPoint;
		UserStatus.gameInfo.HomeCapacity = status.home_capacity;
		UserStatus.EndEdit();
	}
	
	private void GameStatusError( int err_no )
	{
		Util.Log( err_no );
	}
}
