/*
 * Keeps QuestResumeData in step with the server's suspend data. UpdateLocalData stores the parsed
 * ResumeData, or null for an empty reply. The two clear calls post to one endpoint and differ only
 * by game_over=1.
 */
using UnityEngine;
using LitJson;

//【 クエスト中断データ 】
public class AppWebQuestResumeData : AppWeb
{
	//■ サーバーの中断データをQuestResumeDataに反映
	public void UpdateLocalData( int user_id )
	{
		WWWForm form = new WWWForm();
		form.AddField( "user_id", user_id );

		CodePath = "Game2/Quest/GetQuestResumeData.php";
		FormInfo = form;
		ExecRequest( new CallbackSuccessBase( UpdateLocalDataSuccess ), new CallbackErrorBase( CommonCallbackErrorToReturnHome ), true );
	}
	public void UpdateLocalDataSuccess( string text )
	{
		// No resume data reads as "0", "null" or an empty reply; QuestResumeData then reports none.
		if( DataIsNull( text ) )
		{
			QuestResumeData.SetData( null );
			return;
		}
		QuestResumeData.SetData( JsonMapper.ToObject<ResumeData>( text ) );
	}


	//■ 中断データのクリア
	public void ClearData( int user_id )
	{
		WWWForm form = new WWWForm();
		form.AddField( "user_id", user_id );
		RequestClear( form );
	}

	//■ ゲームオーバーによる中断データのクリア
	public void ClearData_GameOver( int user_id )
	{
		WWWForm form = new WWWForm();
		form.AddField( "user_id", user_id );
		form.AddField( "game_over", 1 );
		RequestClear( form );
	}

	void RequestClear( WWWForm form )
	{
		CodePath = "Game2/Quest/ClearQuestResumeData.php";
		FormInfo = form;
		ExecRequest( new CallbackSuccessBase( ClearDataSuccess ), new CallbackErrorBase( CommonCallbackErrorToReturnHome ), true );
	}
	public void ClearDataSuccess( string text )
	{
		// Invalidated only once the server confirms the clear; an error never reaches this method.
		QuestResumeData.SetInValid();
	}
}
