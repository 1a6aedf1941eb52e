/*
 * Lazily created singleton that downloads textures into numbered slots held in parallel
 * ArrayLists, all indexed by the slot number that AddLoadData returns. Update runs one
 * TextureLoadObj at a time and copies its texture and WWW into the slot when it ends, while
 * callers poll GetTexture with the slot number. A use counter decides when UseCheckAndDispose
 * frees a slot for reuse, and ChangeScene tears everything down. Static helpers hold a
 * path-to-version table built from JSON, build the HTTP request and keep a file cache that stores
 * each texture under its version.
 */
using UnityEngine;
using System.Collections;

public class TextureDownloader : MonoBehaviour {
	private const float TIME_OUT_SEC		= 45.0f;
	
	public enum ErrorType {
		None,		//エラー無し
		Timeout,	//タイムアウト。
		ServerErr,	//サーバーエラー
	};
	
	private static TextureDownloader s_Instance;
	/// <summary>
	/// True while some slot still lacks its texture or a loader is running.
	/// </summary>
	bool		m_Exec;
	
	ArrayList	m_UrlList;	//追加情報　リストに追加したURLを保持
	ArrayList	m_Ver;
	private ArrayList	m_TextureNameList;
	ArrayList	m_WWW;		//追加情報　WWW情報
	ArrayList	m_TextureList;//追加情報	texture情報
	ArrayList	m_UseCounter;//利用カウンター
	ArrayList	m_LoadStart;//ロード開始フラグ
	ArrayList	m_ServerType;
	
	TextureLoadObj m_LoadObj;
	
	/// <summary>
	/// Number of slots in the parallel lists; a freed slot keeps its place and only has a null URL.
	/// </summary>
	private int m_ArraySize;
	/// <summary>
	/// Reset to true whenever the singleton is created; SaveLocalCache reads it to decide whether
	/// older cached versions are removed.
	/// </summary>
	private static bool s_DeleteOldCache = true;

	private static System.Collections.Hashtable PathToVersion;
	private static string[] PathArray = null;
	public static void InitVersionData(string json)
	{
		PathToVersion = Util.JSONHash(json);
		
		
		// Keys are copied in the Hashtable's enumeration order, which is the order GetPath
		// indexes.
		PathArray		= new string[PathToVersion.Count];
		int i = 0;
		foreach(string key in PathToVersion.Keys)
		{
			PathArray[i++] = key;
		}
	}
	
	
	public static string GetPath(int idx)
	{
		// Also returns an empty string before InitVersionData has run.
		if( null == PathArray || PathArray.Length <= idx ) {
			return string.Empty;
		}
		
		return PathArray[idx];	
	}
	
	
	public static int KeyCount()
	{
		// PathToVersion starts null, so InitVersionData must run before this is called.
		return PathToVersion.Count;
	}
	
	
	public static int GetVersion(string in_Path)
	{
		
		
		// -1 means no version is known for the path.
		if(PathToVersion == null)
			return -1;
	
		if(PathToVersion.ContainsKey(in_Path) == false)
			return -1;
		
		return (int)PathToVersion[in_Path];
	}
	
	public	static TextureDownloader	instance {
		get {
			
			//コンポーネントをアタッチ
			if(s_Instance == null) {
				// Created on first access and not marked to survive scene loads; ChangeScene
				// destroys it explicitly.
				GameObject obj = new GameObject();
				
				if(obj == null)return	null;
				
				obj.name	= "TextureDownloader";
				s_Instance	= obj.AddComponent<TextureDownloader>();
				s_DeleteOldCache = true;
			}

			
			return s_Instance;
			}
	}

	public static void ChangeScene() {
		if( null != s_Instance ) {
			s_Instance.AllTextureDestroy();
			
			GameObject.Destroy( s_Instance.gameObject );
			s_Instance = null;
		}
	}
	
	/// <summary>
	/// Frees the slot only when its use count has dropped to zero or below; see Dispose.
	/// </summary>
	public static void UseCheckAndDispose(int No) {
		if( null == s_Instance ) {
			return;
		}
		
		s_Instance.Dispose(No, true);
	}

	public	bool	isExec	{ get { return m_Exec;} }
	
	public int	AddLoadData(string URL, int Ver, eServerType Server = eServerType.DLServer)
	{
		return AddLoadData(URL, Ver, FileURLToTextureName(URL), Server);
	}
	
	/// <summary>
	/// Returns the slot index. A URL that is already registered returns its existing slot
	/// unchanged, even if Ver or TextureName differ. Otherwise the first free slot is reused, or a
	/// new one is appended. For example, with slots [A, null, B], adding C returns 1 and adding A
	/// returns 0.
	/// </summary>
	public int	AddLoadData(string URL, int Ver, string TextureName, eServerType Server = eServerType.DLServer)
	{
		
		//配列がまだ無い場合初期化を行う
		if(m_UrlList == null)
		{
			m_UrlList			= new ArrayList();
			m_Ver				= new ArrayList();
			m_TextureNameList	= new ArrayList();
			m_WWW				= new ArrayList();
			m_TextureList		= new ArrayList();
			m_UseCounter		= new ArrayList();
			m_LoadStart			= new ArrayList();
			m_ServerType        = new ArrayList();
		}
		
		//登録されているURLを検索する
		for(int idx = 0 ; idx < m_ArraySize ; idx++)
		{
			string tgt = (string)m_UrlList[idx];
			
			//URLが無い場合はスキップ
			if(tgt == null)
				continue;
			
			//文字列比較して同じだったら
			if(tgt.CompareTo(URL) == 0)
			{
				return idx;
			}
		}
 		
		//無い場合は空を探す
		int freeidx = -1;
		for(int idx = 0 ; idx < m_ArraySize ; idx++)
		{
			//空の場合はそこに格納をする
			if(m_UrlList[idx] == null)
			{
				freeidx = idx;
				break;
			}
		}
		
		//無い場合は新規追加
		if(freeidx < 0)
		{
			freeidx = m_ArraySize;
			m_UrlList.Add(URL);	//追加情報　リストに追加したURLを保持
			m_TextureNameList.Add(TextureName);
			m_Ver.Add(Ver);
			m_UseCounter.Add(0);
			m_WWW.Add(null);	//追加情報　WWW情報
			m_TextureList.Add(null);//追加情報	texture情報
			m_LoadStart.Add(false);
			m_ServerType.Add(Server);
			
			m_ArraySize++;
		}
		else
		{
			m_UrlList[freeidx] = URL;
			m_TextureNameList[freeidx] = TextureName;
			m_Ver[freeidx] = Ver;
			m_UseCounter[freeidx] = 0;
			m_WWW[freeidx] = null;
			m_TextureList[freeidx] = null;
			m_LoadStart[freeidx] = false;
			m_ServerType[freeidx] = Server;
		}
		
		// Lets Update collect the loader's result; the download itself is started by Update's
		// scan.
		if(!m_Exec)
		{
			m_Exec = true;
		}
		
		return freeidx;
	}

	/// <summary>
	/// Disposes every slot's WWW and the running loader, then drops all lists so the table starts
	/// empty; unlike Dispose, it ignores use counts.
	/// </summary>
	public void AllTextureDestroy() {
		if(null == m_WWW) {
			return;
		}
		
		for(int i = 0; i < m_ArraySize ; i++)
		{
			if( i < m_ArraySize ) {
				m_TextureList[i] = null;
				m_UseCounter[i] = 0;
				m_LoadStart[i] = false;
			}
					
			WWW tmpwww = (WWW)m_WWW[i];
			if(null != tmpwww) {
				tmpwww.Dispose();
			}
		}
		
		
		// The next AddLoadData rebuilds the lists, so m_ArraySize is reset with them.
		m_UrlList		= null;
		m_Ver			= null;
		m_TextureNameList= null;
		m_WWW			= null;
		m_TextureList	= null;
		m_UseCounter	= null;
		m_LoadStart		= null;
		m_ServerType    = null;
		m_ArraySize		= 0;

		
		m_Exec				= false;
		
		if( null != m_LoadObj ) {
			m_LoadObj.UnloadWWW();
			Destroy(m_LoadObj);
			m_LoadObj = null;
		}
	}
	
	public bool CheckError(int No)
	{
		if(m_WWW == null)
			return false;
		// The WWW is only stored once the loader has finished, so a slot that is still loading
		// reports no error.
		if(No < m_ArraySize && m_WWW[No] != null)
			return !(null == ((WWW)m_WWW[No]).error);
		else
			return false;
	}
	
	public Texture GetTexture(int No)
	{
		return GetTexture(No, false);
	}

	/// <summary>
	/// Returns null while the slot is still loading. Passing true adds one use, which a later
	/// UseCheckAndDispose must balance.
	/// </summary>
	public Texture GetTexture(int No, bool AddUseConter)
	{
		if(m_TextureList == null)
			return null;
		if(No < m_ArraySize)
		{
			if(AddUseConter)
				m_UseCounter[No] = (int)m_UseCounter[No]+1;
			return (Texture)m_TextureList[No];
		}
		else
			return null;
	}
	
	/// <summary>
	/// Only lowers the count and never frees the slot.
	/// </summary>
	public void DecUseCount(int No)
	{
		if(m_TextureList == null || (m_ArraySize <= No  || No < 0))
			return;
		m_UseCounter[No] = (int)m_UseCounter[No]-1;
	}
	
	/// <summary>
	/// With isUseConterCheck, the count is lowered first and the slot is kept while it stays
	/// positive: after two GetTexture(No, true) calls, the first dispose leaves 1 and the second
	/// frees the slot. Without the check, the slot is freed at once.
	/// </summary>
	private void Dispose(int No, bool isUseConterCheck)
	{
		if(m_TextureList == null || (m_ArraySize <= No  || No < 0))
			return;
		
		m_UseCounter[No] = (int)m_UseCounter[No]-1;
		if(isUseConterCheck && 0 < (int)m_UseCounter[No])
			return;
		
		// Freeing the slot that is currently downloading cancels its loader, so the result is not
		// written into a slot that may be reused.
		if( null != m_LoadObj && m_LoadObj.GetDataIndex() == No ) {
			m_LoadObj.UnloadWWW();
			Destroy(m_LoadObj);
			m_LoadObj = null;
			m_Exec = false;
		}
		
		m_TextureList[No] = null;
		m_UseCounter[No] = 0;
		
		WWW tmpwww = (WWW)m_WWW[No];
		if(tmpwww != null)
		{
			tmpwww.Dispose();
		}
		
		// A null URL marks the slot as free for AddLoadData.
		m_UrlList[No] = null;
		m_WWW[No] = null;
		m_LoadStart[No] = false;
	}
	
	void Update () {
		if(m_UrlList == null)
			return;
		
		// The finished loader is collected first, so its slot already has a texture during the
		// scan below and the loader field is empty for the next StartLoad.
		if( m_Exec && null != m_LoadObj && m_LoadObj.IsEnd() ) {
			int data_index = m_LoadObj.GetDataIndex();
			
			
			// StartLoad passes allow_error as false, so a loader started by this class retries
			// instead of ending with an error.
			if( m_LoadObj.IsError() ) {
				m_TextureList[data_index] = null;
			}
			else {
				m_TextureList[data_index] = m_LoadObj.GetTexture();
			}
			
			m_Exec = false;
			m_WWW[data_index] = m_LoadObj.GetWWW();
			
			Destroy(m_LoadObj);
			m_LoadObj = null;
		}

	
		//ダウンロードスタート
		for(int idx = 0 ; idx < m_ArraySize ; idx++)
		{
			//URLが無い場合はスキップ
			if(m_UrlList[idx] == null)
				continue;
			
			//テクスチャが有る場合はスキップ
			if(m_TextureList[idx] != null)
				continue;

			// Already handed to a loader and still waiting for its texture.
			if((bool)m_LoadStart[idx]) {
				m_Exec = true;
			}
			else if( StartLoad(idx) ) {
				m_Exec = true;
				m_LoadStart[idx] = true;
			}
		}
	}


	private bool StartLoad(int data_index) {
		
		if( null != m_LoadObj ) {
			return false;
		}
		
		
		m_LoadObj = gameObject.AddComponent<TextureLoadObj>();
		if( null == m_LoadObj ) {
			return false;
		}
		
		m_LoadObj.StartLoad( data_index, (string)m_UrlList[data_index], false, (int)m_Ver[data_index], (string)m_TextureNameList[data_index], (eServerType)(int)m_ServerType[data_index] );
		return true;
	}

	
	public static string FileURLToTextureName( string URL ) {
		return System.IO.Path.GetFileNameWithoutExtension(URL);
	}
	
	
	
	public static string FileURLToTextureExtension( string URL ) {
		return System.IO.Path.GetExtension(URL);
	}
	
	
	
	public static WWW MakeWWW( bool is_http, string url, int ver, eServerType Server ) {
		
		
		if( is_http ) {
			string new_url;
			
			new_url = AppWeb.DL_server+"appli/bm/Texture/"+ url;
			if( Server == eServerType.WebServer )
			{
				new_url = AppWeb.server_name+"appli/bm/Texture/"+ url;
			}
			
			
			if( string.IsNullOrEmpty(AppWeb.DL_AuthCode) ) {
				return new WWW(new_url);
			}
			else {
				WWWForm form = new WWWForm();
				form.AddField("64756D6D79", ver);
				
				var headers = form.headers.ToDictionary();
				headers["Authorization"] = "Basic " + System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(AppWeb.DL_AuthCode));
				
				return new WWW(new_url, form.data, headers);
			}
		}
		
		return new WWW(url);
	}
	
	
	
	public static WWW MakeLocalCacheWWW(string URL, int Ver, eServerType Server) {
		if( null == BMApplication.temporaryCachePath ) {
			return null;
		}
		
		// The cache file is read through WWW, the same way as a network load.
		string url	= "file://" + GetCacheFilePath(URL, Ver, Server);
		return new WWW( url );
	}
	
	
	
	public static void SaveLocalCache(string URL, int Ver, byte[] bytes, eServerType Server) {
		
		if( null == BMApplication.temporaryCachePath ) {
			return;
		}
		
		
		try {
			
			string file_path	= GetCacheFilePath(URL, Ver, Server);
			// The file is written first, so a failure here skips the old-version cleanup; any
			// exception is logged and swallowed.
			System.IO.File.WriteAllBytes( file_path, bytes );
			
			
			if( s_DeleteOldCache )
			{
				// 前バージョンのファイルを破棄する。
				DeleteLocalCache( URL, Ver );
			}
			
			
		}
		catch (System.Exception) {
			Util.Log("SaveLocalCache Exception");
			
		}
		
	}
	
	
	
	/// <summary>
	/// Only the file name of URL is kept, with the version inserted before the extension:
	/// "tex/a01.png" at version 3 gives "&lt;cache&gt;/a01_Ver3.png".
	/// </summary>
	private static string GetCacheFilePath( string URL, int Ver, eServerType Server ) {
		return BMApplication.temporaryCachePath + "/" + FileURLToTextureName( URL ) + "_Ver" + Ver.ToString() + FileURLToTextureExtension( URL );
	}
	
	
	
	public static bool IsExistCache( string URL, int Ver, eServerType Server ) {
		
		string file_path	= GetCacheFilePath( URL, Ver, Server );
		
		return System.IO.File.Exists( file_path );
	}
	
	
	
	public static void DeleteLocalCache( string URL, int leaveVer ) {
		string cachePath	= BMApplication.temporaryCachePath;
		
		if( string.IsNullOrEmpty( cachePath ) ) {
			Util.Log( "cache path is null." );
			return;
		}
		
		// Matches every cached file whose name starts with the texture name.
		string file_name	= FileURLToTextureName( URL ) + "*";
		
		string[] delFiles = System.IO.Directory.GetFiles( cachePath, file_name );
		
		string target	= "_Ver" + leaveVer.ToString() + FileURLToTextureExtension( URL );
		
		//自分のバージョンが有る場合は先に消さない。
		for( int i = 0; i < delFiles.Length; ++i ) {
			Util.Log( delFiles[i] );
			
			// Files containing the kept version's suffix stay: for a01.png with leaveVer 3,
			// a01_Ver2.png is deleted and a01_Ver3.png is kept.
			if( delFiles[i].IndexOf( target ) > 0 ) {
				continue;
			}
			else {
				System.IO.File.Delete( delFiles[i] );
			}
		}
	}
	
	
	
	
	
}
