/*
 * Loads six master tables in a coroutine, one after another. For each table it first tries the
 * text cached under the script path and asks the server only on a miss; it then parses the JSON,
 * frees the text and advances the login progress count by one. CallbackSuccess hands the reply
 * back through the shared m_Text field and stores it in the cache, so the coroutine and the
 * callback must agree on m_Text and CodePath. The tables are installed and isComplete turns true
 * only after all six stages; a request error stops the coroutine early and leaves isComplete
 * false.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AppWebItemData : AppWeb
{
	private bool m_IsComplete;
	public bool isComplete
	{
		get{ return m_IsComplete; }
	}
	
	public void GetItemTbl()
	{
		StartCoroutine( GetItemTblExec() );
	}
	
	private string m_Text;
	private IEnumerator GetItemTblExec()
	{
		ItemBase[]			Base		= null;
		ItemEquip[]			Equip		= null;
		ItemMaterial[]		Material	= null;
		ItemOther[]			Other		= null;
		ItemFood[]			Food		= null;
		EquipPartsData[]	PartsData	= null;
		
		
		
		CodePath = @"Game2/Item/GetItemBaseTbl.php";
		m_Text = ReadCacheText( CodePath );
		
		if( m_Text == null )
		{
			ExecRequest(  new CallbackSuccessBase( CallbackSuccess ), new CallbackErrorBase( CallbackError ) ,false );
			// Waits frame by frame while the request is still running; on success CallbackSuccess
			// has filled m_Text by the time the loop exits.
			while( IsExecRequest() == true )
			{
				yield return null;
			}
			if( IsError() == true )
			{
				yield break;
			}
		}
		
		// Only the parse is conditional; clearing m_Text, RequestGC, the progress step and the
		// one-frame yield run every time, so progress advances once per table either way.
		if( m_Text != null ) Base = LitJson.JsonMapper.ToObject<ItemBase[]>       ( m_Text ); m_Text = null; RequestGC(); MobageLogin.AddProgressCount(1); yield return null;
		
		
		
		
		CodePath = @"Game2/Item/GetItemEquipTbl.php";
		m_Text = ReadCacheText( CodePath );
		
		if( m_Text == null )
		{
			ExecRequest(  new CallbackSuccessBase( CallbackSuccess ), new CallbackErrorBase( CallbackError ) ,false );
			while( IsExecRequest() == true )
			{
				yield return null;
			}
			if( IsError() == true )
			{
				yield break;
			}
		}
		
		if( m_Text != null ) Equip = LitJson.JsonMapper.ToObject<ItemEquip[]>     ( m_Text ); m_Text = null; RequestGC(); MobageLogin.AddProgressCount(1); yield return null;
		
		
		
		
		CodePath = @"Game2/Item/GetItemMaterialTbl.php";
		m_Text = ReadCacheText( CodePath );
		
		if( m_Text == null )
		{
			ExecRequest(  new CallbackSuccessBase( CallbackSuccess ), new CallbackErrorBase( CallbackError ) ,false );
			while( IsExecRequest() == true )
			{
				yield return null;
			}
			if( IsError() == true )
			{
				yield break;
			}
		}
		
		if( m_Text != null ) Material = LitJson.JsonMapper.ToObject<ItemMaterial[]>  ( m_Text ); m_Text = null; RequestGC(); MobageLogin.AddProgressCount(1); yield return null;
		
		
		
		
		CodePath = @"Game2/Item/GetItemOtherTbl.php";
		m_Text = ReadCacheText( CodePath );
		
		if( m_Text == null )
		{
			ExecRequest(  new CallbackSuccessBase( CallbackSuccess ), new CallbackErrorBase( CallbackError ) ,false );
			while( IsExecRequest() == true )
			{
				yield return null;
			}
			if( IsError() == true )
			{
				yield break;
			}
		}
		
		if( m_Text != null ) Other = LitJson.JsonMapper.ToObject<ItemOther[]>       ( m_Text ); m_Text = null; RequestGC(); MobageLogin.AddProgressCount(1); yield return null;
		
		
		
		
		CodePath = @"Game2/Item/GetItemFoodTbl.php";
		m_Text = ReadCacheText( CodePath );
		
		if( m_Text == null )
		{
			ExecRequest(  new CallbackSuccessBase( CallbackSuccess ), new CallbackErrorBase( CallbackError ) ,false );
			while( IsExecRequest() == true )
			{
				yield return null;
			}
			if( IsError() == true )
			{
				yield break;
			}
		}
		
		if( m_Text != null ) Food = LitJson.JsonMapper.ToObject<ItemFood[]>       ( m_Text ); m_Text = null; RequestGC(); MobageLogin.AddProgressCount(1); yield return null;
		
		
		
		
		CodePath = @"Game2/Item/GetEquipPartsTbl.php";
		m_Text = ReadCacheText( CodePath );
		
		if( m_Text == null )
		{
			ExecRequest(  new CallbackSuccessBase( CallbackSuccess ), new CallbackErrorBase( CallbackError ) ,false );
			while( IsExecRequest() == true )
			{
				yield return null;
			}
			if( IsError() == true )
			{
				yield break;
			}
		}
		
		if( m_Text != null ) PartsData = LitJson.JsonMapper.ToObject<EquipPartsData[]>       ( m_Text ); m_Text = null; RequestGC(); MobageLogin.AddProgressCount(1); yield return null;
		
		
		
		
		// A table whose text was null is passed on as null.
		ItemTbl.SetBaseData( Base );
		ItemTbl.SetEquipData( Equip );
		ItemTbl.SetMaterialData( Material );
		ItemTbl.SetOtherData( Other );
		ItemTbl.SetFoodData( Food );
		
		EquipPartsTbl.SetData( PartsData );
		
		m_IsComplete = true;
	}

	private void CallbackSuccess( string text )
	{
		m_Text = text;
		// CodePath still names the current table here, because the coroutine does not move on
		// until the request ends, so the reply is cached under the right key.
		WriteCacheText( CodePath, text );
		Done();
	}
	
	private void CallbackError( int err_no )
	{
		// Only raises the shared download error flag; it does not fill m_Text.
		AppWebLogin.DownloadError = true;
	}
}
