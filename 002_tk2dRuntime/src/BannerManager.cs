/*
 * Lazily created singleton that gives texture downloads and asset bundle loads one shared integer
 * handle space. AddLoadData sends .png and .jpg URLs, and .asb URLs rewritten to .png, to
 * TextureDownloader and adds c_TextureOffset to the returned ID; any other URL goes to
 * AssetBundleManager with errors allowed, and its raw ID is returned. Every other method routes by
 * comparing the handle with that offset, subtracting it before calling TextureDownloader. The
 * static dispose and decrement calls do nothing until the singleton exists.
 */
using UnityEngine;

/// <summary>
/// バナー表示用の機能を集めたマネージャ
/// </summary>
public class BannerManager : MonoBehaviour
{
	/// <summary>
	/// Texture ID 3 becomes handle 1000003; smaller handles are treated as AssetBundleManager IDs,
	/// so routing holds only while those IDs stay below this value.
	/// </summary>
	private const int c_TextureOffset = 1000000;
	
	// インスタンス
	private static BannerManager s_Instance;
	/// <summary>
	/// インスタンスを取得する
	/// </summary>
	public static BannerManager instance
	{
		get
		{
			if( s_Instance == null ){
				GameObject obj = new GameObject();
				if( obj == null ) return null;
				obj.name = "BannerManager";
				s_Instance = obj.AddComponent<BannerManager>();
			}
			return s_Instance;
		}
	}
	
	/// <summary>
	/// ダウンロードするデータを登録する
	/// </summary>
	public int AddLoadData( string URL, int Ver )
	{
		if( URL.EndsWith( ".png" ) || URL.EndsWith( ".jpg" ) ){
			// Textureを登録する
			int ret = TextureDownloader.instance.AddLoadData( URL, Ver, eServerType.DLServer );
			return c_TextureOffset + ret;
		}
		else if( URL.EndsWith( ".asb" ) ){
			// AssetBundleを登録する(画像拡張子に置き換えてもう一度送る)
			URL = URL.Replace( ".asb", ".png" );
			int ret = TextureDownloader.instance.AddLoadData( URL, Ver, eServerType.DLServer );
			return c_TextureOffset + ret;
		}
		else{
			// AssetBundleリストを登録する
			int ret = AssetBundleManager.instance.AddLoadData( URL, Ver );
			// Lets this entry fail without the load as a whole failing; CheckError then reports
			// the failure for its handle.
			AssetBundleManager.instance.SetAllowError( ret, true );	// エラーを許容する
			return ret;
		}	
	}
	
	/// <summary>
	/// 指定の登録されたデータがロード済みか確認する
	/// </summary>
	public bool CheckLoad( int No )
	{
		// TextureならTextureDownloaderで確認
		if( c_TextureOffset <= No ){
			return ( TextureDownloader.instance.GetTexture(No-c_TextureOffset) != null );
		}
		// AssetBundleならAssetBundleManagerで確認
		else{
			return ( AssetBundleManager.instance.GetPrefab(No) != null );
		}
	}
	
	/// <summary>
	/// 指定の登録されたデータがエラーになっていないか確認する
	/// </summary>
	public bool CheckError( int No )
	{
		// TextureならTextureDownloaderで確認
		if( c_TextureOffset <= No ){
			return TextureDownloader.instance.CheckError(No-c_TextureOffset);
		}
		// AssetBundleならAssetBundleManagerで確認
		else{
			return AssetBundleManager.instance.CheckError(No);
		}
	}
	
	/// <summary>
	/// バナー化したオブジェクトを取得する
	/// </summary>
	public GameObject CreateObj( int No )
	{
		if( ! CheckLoad(No) ){ return null; }
		
		// Textures are wrapped in a new object on the "GUI" layer with a RenderBanner that draws
		// them; prefabs are just instantiated.
		if( c_TextureOffset <= No ){
			Texture tex = TextureDownloader.instance.GetTexture( No-c_TextureOffset, true );
			if( tex == null ) return null;
			GameObject obj = new GameObject();
			if( obj == null ) return null;
			obj.name = "TextureObject";
			obj.layer = LayerMask.NameToLayer( "GUI" );
			RenderBanner comp = obj.AddComponent<RenderBanner>();
			comp.Initialize( tex );
			return obj;
		}
		else{
			// チェックは不要
			GameObject prefab = AssetBundleManager.instance.GetPrefab(No, true);
			GameObject obj = Instantiate(prefab) as GameObject;
			return obj;
		}
	}
	
	/// <summary>
	/// 使用数を記録し、使われていないデータを削除する
	/// </summary>
	public static void UseCheckAndDispose( int No )
	{
		// Returns quietly when the singleton was never created, so no loader is touched.
		if( s_Instance == null ) return;
		
		if( c_TextureOffset <= No ){
			TextureDownloader.UseCheckAndDispose( No-c_TextureOffset );
		}
		else{
			AssetBundleManager.UseCheckAndDispose( No );
		}
	}
	
	/// <summary>
	/// 使用数をデクリメントする
	/// </summary>
	public static void DecUseCount( int No )
	{
		if( s_Instance == null ) return;
		
		if( c_TextureOffset <= No ){
			TextureDownloader.instance.DecUseCount( No-c_TextureOffset );
		}
		else{
			AssetBundleManager.instance.DecUseCount( No );
		}
	}
}
