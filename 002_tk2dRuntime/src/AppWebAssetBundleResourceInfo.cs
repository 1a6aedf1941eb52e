/*
 * Fetches asset bundle settings from the server and keeps local flags in PlayerPrefs. A successful
 * request stores the Android version and connection count in the static DATA_VERSION and
 * CONNECTION_NUM. It also sets AssetBundleManager_Local.MultiLoad and keeps the beginner flag on
 * the instance. CompLocalVersion compares the version saved earlier by SaveDataVersion with
 * DATA_VERSION. Callers should therefore let the request finish before comparing, and call
 * SaveDataVersion once their data is current.
 */
using System;
using UnityEngine;
using LitJson;

public class AppWebAssetBundleResourceInfo : AppWeb
{
	// バージョンデータ
	private class Data
	{
		/// <summary>
		/// Fields mirror the JSON keys; keys missing from the response keep these defaults, e.g.
		/// connection counts of 3.
		/// </summary>
		public int iOS_version					= 0;
		public int win_version					= 0;
		public int android_version				= 0;
		public int iOS_connection_num			= 3;
		public int win_connection_num			= 3;
		public int android_connection_num		= 3;
		public int base_load_multi_num			= 3;
		public Boolean is_beginner				= false;
	}

	/// <summary>
	/// Static, so the value from the last successful request is shared by all instances and by
	/// SaveDataVersion.
	/// </summary>
	public static int DATA_VERSION			= 0;
	public static int CONNECTION_NUM		= 3;
	private Boolean m_IsBeginner			= false;
	
	private static string local_key			= "AppWebAssetBundleResourceInfo_Key";
	private static string beginner_end_key	= "AB_Resource_Beginner_End";

	/// <summary>
	/// 現在のローカルデータのバージョンが最新か確認
	/// </summary>
	public bool CompLocalVersion()
	{
		// A device that never saved gets -1 from GetLocalDataVersion and so reports a mismatch
		// unless DATA_VERSION is itself -1.
		if( GetLocalDataVersion() == DATA_VERSION )
			return true;

		return false;
	}

	/// <summary>
	/// バージョンをローカルに保存する
	/// </summary>
	public static void SaveDataVersion()
	{
		PlayerPrefs.SetInt( local_key, DATA_VERSION );
		PlayerPrefs.Save();
	}

	/// <summary>
	/// ローカルのバージョンを取得
	/// </summary>
	public static int GetLocalDataVersion()
	{
		if( ! PlayerPrefs.HasKey( local_key ) )
			return -1;

		return PlayerPrefs.GetInt( local_key );
	}

	/// <summary>
	/// 初めてのアプリ起動完了時に設定
	/// </summary>
	public static void SetBeginnerEndFlag()
	{
		PlayerPrefs.SetInt( beginner_end_key, 1 );
		PlayerPrefs.Save();
	}

	public static bool CheckBeginnerEndFlag()
	{
		// Only the key's presence counts; the stored value 1 is never read.
		return PlayerPrefs.HasKey( beginner_end_key );
	}

	/// <summary>
	/// リクエスト開始
	/// <summary>
	public void RequestGetInfo( int user_id )
	{
		CodePath = "Game2/AssetBundleResourceInfo/GetAssetBundleResourceInfo.php";

		WWWForm form = new WWWForm();
		form.AddField("user_id",user_id);
		SetWWWForm( form );
		
		ExecRequest( GetInfoSuccess, GetInfoError );
	}

	/// <summary>
	/// リクエスト成功
	/// <summary>
	private void GetInfoSuccess( string text )
	{
		//テキストが空だったら、スルーする。（空白防止）
		if( text == null ) return;
 
		Data data	= JsonMapper.ToObject<Data>( text );
		
		// Only the Android fields are used; the iOS and Windows fields are parsed but not read.
		DATA_VERSION	= data.android_version;
		CONNECTION_NUM	= data.android_connection_num;
		AssetBundleManager_Local.MultiLoad = data.base_load_multi_num;
		m_IsBeginner = data.is_beginner;
	}
	
	/// <summary>
	/// リクエスト失敗
	/// <summary>
	private void GetInfoError( int error_no )
	{
		Util.Log( error_no );
	}
	
	public bool IsBeginner()
	{
		return m_IsBeginner;
	}
}
