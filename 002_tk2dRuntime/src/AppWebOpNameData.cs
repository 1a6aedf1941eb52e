/*
 * Loads the OpHeadNameTbl and OpTailNameTbl tables one after the other. Each is read from the text
 * cache when present, otherwise fetched from the server and cached by CallbackSuccess under the
 * current CodePath. An error on the head table ends the coroutine before the tail table is
 * requested.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

//【 OP名関係 】
public class AppWebOpNameData : AppWeb
{
	//【 ステータス 】
	private string m_Text = null;

	//
	public bool isExecRequest{ get{ return IsExecRequest(); } }
	
	
	//■ OP名データ
	public void GetTbl()
	{	StartCoroutine(GetTblExec());	}
	IEnumerator GetTblExec()
	{
		CodePath = "Game2/Monster/GetOpHeadNameTbl.php";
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
			OpNameData[] Data = JsonMapper.ToObject<OpNameData[]>( m_Text );
			OpHeadNameTbl.SetData( Data );
		}
		
		// CodePath is reassigned only after the head table is stored, because CallbackSuccess
		// caches under whatever CodePath holds when the reply arrives.
		CodePath = "Game2/Monster/GetOpTailNameTbl.php";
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
			OpNameData[] Data = JsonMapper.ToObject<OpNameData[]>( m_Text );
			OpTailNameTbl.SetData( Data );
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
