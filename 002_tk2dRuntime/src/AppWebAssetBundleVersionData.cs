/*
 * Downloads plain-text version lists from a fixed folder on the game server and hands them to
 * AssetBundleVersionManager or TextureDownloader. MAKE_URL is overridden so the path goes under
 * DIR_NAME instead of the script folder. DispWWWError makes a WWW error open a dialog.
 */
using UnityEngine;

public class AppWebAssetBundleVersionData : AppWeb
{
	public static string DIR_NAME = "appli/bm/unity47/AssetBundleVersion/";
	
	void Start()
	{

	}

	protected override string MAKE_URL(string path)
	{
		return	server_name + DIR_NAME + path;
	}
	
	public void RequestVersionData()
	{
		CodePath = "AssetBundleVersion_Android.txt";
		
		// Done does not reset this flag, so it stays on for later requests made through this
		// instance.
		DispWWWError	= true;
		
		ExecRequest( VersionDataSuccess, VersionDataError );
	}
	
	private void VersionDataSuccess( string text )
	{
		AssetBundleVersionManager.Init( text );
	}
	
	private void VersionDataError( int error_no )
	{
		Util.Log( error_no );
	}

	// ANDROIDがテクスチャー用バージョンファイル名と中身違いのため
	// バージョンデータのみ再取得処をいれる.
	public void RequestTexVersionData()
	{
		CodePath = "AssetBundleVersion_Texture.txt";
		
		DispWWWError	= true;
		
		ExecRequest( TexVersionDataSuccess, TexVersionDataError );
	}
	
	private void TexVersionDataSuccess( string text )
	{
		TextureDownloader.InitVersionData( text );
	}
	
	private void TexVersionDataError( int error_no )
	{
		Util.Log( error_no );
	}
}
