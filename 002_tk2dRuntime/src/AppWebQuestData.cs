using UnityEngine;
using System.Collections;
using LitJson;

/// <summary>
/// Loads the static quest tables and the trap table one after another, using the local text cache
/// before the network. isComplete turns true only after every table has been stored.
/// </summary>
public class AppWebQuestData : AppWeb
{
	private bool m_IsComplete;
	public bool isComplete
	{
		get{ return m_IsComplete; }
	}

	public void GetQuestData()
	{
		StartCoroutine( GetQuestDataExec() );
	}

	private string m_Text;
	private IEnumerator GetQuestDataExec()
	{
		yield return StartCoroutine( LoadText( "Game2/Quest/GetQuestDataTbl.php" ) );
		if( m_Text == null ) yield break;
		QuestData[]			Quest		= JsonMapper.ToObject<QuestData[]>( m_Text );

		yield return StartCoroutine( LoadText( "Game2/Quest/GetQuestAreaTbl.php" ) );
		if( m_Text == null ) yield break;
		QuestAreaData[]		Area		= JsonMapper.ToObject<QuestAreaData[]>( m_Text );

		yield return StartCoroutine( LoadText( "Game2/Quest/GetQuestEnemyLvTbl.php" ) );
		if( m_Text == null ) yield break;
		QuestEnemyLvTbl[]	EnemyLv		= JsonMapper.ToObject<QuestEnemyLvTbl[]>( m_Text );

		yield return StartCoroutine( LoadText( "Game2/Quest/GetQuestStaminaTbl.php" ) );
		if( m_Text == null ) yield break;
		QuestStaminaTbl[]	Stamina		= JsonMapper.ToObject<QuestStaminaTbl[]>( m_Text );

		yield return StartCoroutine( LoadText( "Game2/Quest/GetTrapTbl.php" ) );
		if( m_Text == null ) yield break;
		TrapData[]			Trap		= JsonMapper.ToObject<TrapData[]>( m_Text );

		m_Text = null;
		RequestGC();

		// Tables are stored together only at the end, so QuestDataTbl never holds a mix of new and
		// old data.
		QuestDataTbl.SetQuestData( Quest );
		QuestDataTbl.SetAreaData( Area );
		QuestDataTbl.SetEnemyLvTbl( EnemyLv );
		QuestDataTbl.SetStaminaTbl( Stamina );
		TrapDataTbl.SetData( Trap );

		m_IsComplete = true;
	}

	// m_Text is null afterwards when the download failed.
	private IEnumerator LoadText( string path )
	{
		CodePath = path;
		m_Text = ReadCacheText( CodePath );

		if( m_Text == null )
		{
			ExecRequest( new CallbackSuccessBase( CallbackSuccess ), new CallbackErrorBase( CallbackError ), false );
			while( IsExecRequest() == true )
			{
				yield return null;
			}
		}
		if( m_Text != null ) MobageLogin.AddProgressCount(1);
	}

	private void CallbackSuccess( string text )
	{
		m_Text = text;
		WriteCacheText( CodePath, text );
		Done();
	}

	private void CallbackError( int err_no )
	{
		AppWebLogin.DownloadError = true;
	}
}
