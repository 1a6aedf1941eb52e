/*
 * Sends quest requests to the server through the AppWeb base: each request method fills a WWWForm,
 * sets CodePath and FormInfo, and calls ExecRequest with a success and an error callback.
 * Restarting a suspended quest and joining a new one share QuestStartSuccess. That callback writes
 * the party status into UserStatus between BeginEdit and EndEdit, and writes the enemy, map and
 * boss data into QuestDataTbl. The monster own-id table is stored in QuestMonsterOwnID.Data, and
 * its error only raises AppWebLogin.DownloadError.
 */
using UnityEngine;
using LitJson;

//【 クエスト 】
public class AppWebQuest : AppWeb
{
	// 参加ユーザーのフレンド状態 (QuestSelect_UserList.ListData.friend_state)
	public enum FriendState
	{
		None,		// 未フレンド
		Request,	// リクエスト済み
		IsFriend,	// フレンド
	}

	// エール状態 (QuestSelect_UserList.ListData.yale_done)
	public enum YellState
	{
		None,
		PostDone,	// エール送信済み
	}


	//■ パーティのモンスター所持ID
	public void RequestMonsterOwnIDTbl( int user_id )
	{
		WWWForm form = new WWWForm();
		form.AddField( "user_id", user_id );

		// CodePath and FormInfo are instance state on the base, so every request here sets both
		// just before ExecRequest.
		CodePath = "Game2/Quest/GetQuestMonsterOwnIDTbl.php";
		FormInfo = form;
		// Also loaded during login, where an error must make the login retry rather than go home.
		ExecRequest( new CallbackSuccessBase( RequestMonsterOwnIDTblSuccess ), new CallbackErrorBase( RequestMonsterOwnIDTblError ), true );
	}
	public void RequestMonsterOwnIDTblSuccess( string text )
	{
		UserQuestMonsterOwnIDTbl data = JsonMapper.ToObject<UserQuestMonsterOwnIDTbl>( text );
		QuestMonsterOwnID.Data.SetData( data );
	}
	void RequestMonsterOwnIDTblError( int error_no )
	{
		// Nothing is stored on error, so QuestMonsterOwnID.Data keeps whatever it held before.
		AppWebLogin.DownloadError = true;
	}


	//■ 中断クエストの再開
	public void RequestRestartQuest( int user_id )
	{
		WWWForm form = new WWWForm();
		form.AddField( "user_id", user_id );

		CodePath = "Game2/Quest/RestartQuest.php";
		FormInfo = form;
		// Reuses QuestStartSuccess, so a restarted quest fills the same tables as a fresh start.
		ExecRequest( new CallbackSuccessBase( QuestStartSuccess ), new CallbackErrorBase( CommonCallbackErrorToReturnHome ), true );
	}


	//■ クエスト開始 (QuestMapManageと同じ送信内容)
	public void RequestJoinQuest( int user_id, int place_no, int difficulty, QuestMonsterOwnID data )
	{
		WWWForm form = new WWWForm();
		form.AddField( "user_id", user_id );
		// The place number is sent under the field name quest_id.
		form.AddField( "quest_id", place_no );
		form.AddField( "quest_difficulty", difficulty );
		form.AddField( "main_own_id", data.Main );
		form.AddField( "sub_own_id_a", data.Sub_A );
		form.AddField( "sub_own_id_b", data.Sub_B );
		form.AddField( "friend_own_id_a", data.Friend_A );
		form.AddField( "friend_own_id_b", data.Friend_B );
		// This method always sends use_item as 0.
		form.AddField( "use_item", 0 );

		CodePath = "Game2/Quest/StartQuest2.php";
		FormInfo = form;
		ExecRequest( new CallbackSuccessBase( QuestStartSuccess ), new CallbackErrorBase( CommonCallbackErrorToReturnHome ), true );
	}

	public void QuestStartSuccess( string text )
	{
		QuestStartData data = JsonMapper.ToObject<QuestStartData>( text );

		///パーティー状態反映
		UserStatus.BeginEdit();
		// PartyStatus is replaced as a whole inside the BeginEdit/EndEdit pair.
		UserStatus.gameInfo.PartyStatus = data.PartyStatus;
		UserStatus.EndEdit();

		// 敵データ・マップデータ・ボスデータ
		QuestDataTbl.SetEnemyTbl( data.EnemyTbl );
		QuestDataTbl.SetMapData( data.MapData );
		QuestDataTbl.SetBossData( data.BossData );
		// BossData may be null; SetBossData still receives it, but the battle enemy is set only
		// when there is a boss.
		if( data.BossData != null )
		{
			BattleSetting.SetEnemyMonsterData( data.BossData.MonsterID, -1, -1, data.BossData.Lv, null );
		}
	}
}
