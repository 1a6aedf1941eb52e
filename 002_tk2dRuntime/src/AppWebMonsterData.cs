/*
 * Loads the monster table and the growth-curve table, each from the local text cache when present
 * and otherwise from the server, and hands the parsed arrays to MonsterTbl and
 * MonsterUpgrowthCurveTbl. Both coroutines share CodePath and m_Text with the callbacks, and
 * CallbackSuccess writes the cache under whatever CodePath holds when the reply arrives, so the
 * two loads must not overlap on one instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

//【 モンスター基本テーブル 】
public class AppWebMonsterData : AppWeb 
{
	//【 ステータス 】
	private string m_Text = null;

	//
	public bool isExecRequest{ get{ return IsExecRequest(); } }
	
	
	//■ モンスターのデータ
	public void GetMonsterTbl()
	{	StartCoroutine(GetMonsterTblExec());	}
	IEnumerator GetMonsterTblExec()
	{
		CodePath = "Game2/Monster/GetMonsterTbl.php";
		m_Text = ReadCacheText( CodePath );
		if( m_Text == null )
		{
			ExecRequest( new CallbackSuccessBase( CallbackSuccess ), new CallbackErrorBase( CallbackError ), false  );
			while( IsExecRequest() ) yield return null;
			// On error the table is left unset; CallbackError has already raised
			// AppWebLogin.DownloadError and called Done, which ends the wait above.
			if( IsError() ) yield break;
		}
		if( m_Text != null )
		{
			//結果の取り出し
			MonsterData[] Data = JsonMapper.ToObject<MonsterData[]>( m_Text );
			MonsterTbl.Instance.SetMonsterData( Data );
			// The JSON string is dropped once parsed and a collection requested, since only the
			// parsed table is kept.
			m_Text = null;
			RequestGC();
		}
	}
	
	
	//■ モンスターの成長カーブテーブル
	public void GetMonsterUpgrowthCurveTbl()
	{	StartCoroutine(GetMonsterUpgrowthCurveTblExec());	}
	IEnumerator GetMonsterUpgrowthCurveTblExec()
	{
		CodePath = "Game2/Monster/GetMonsterUpgrowthCurveTbl.php";
		m_Text = ReadCacheText( CodePath );
		if( m_Text == null )
		{
			ExecRequest( new CallbackSuccessBase( CallbackSuccess ), new CallbackErrorBase( CallbackError ), false  );
			while( IsExecRequest() ) yield return null;
			if( IsError() ) yield break;
		}
		if( m_Text != null )
		{
			//結果の取り出し
			MonsterUpgrowthCurve[] Data = JsonMapper.ToObject<MonsterUpgrowthCurve[]>( m_Text );
			MonsterUpgrowthCurveTbl.SetUpgrowthCurve( Data );
			m_Text = null;
			RequestGC();
		}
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
		Done();
	}
}
