/*
 * Keeps a table of asset bundle slots, each indexed by the number AddLoadData returns, and loads
 * them one at a time through a single AssetBundleLoadObj component. Parallel ArrayLists hold each
 * slot's URL, version, prefab name, error flag, finished request, loaded prefab, use count and
 * started flag, and all of them must be written together for one index. Update first collects the
 * running load's result, then starts the next slot that has a URL, no prefab and no started flag.
 * Callers read results with GetPrefab, count users, and free one slot with Dispose or every slot
 * with AllAssetDestroy or ChangeScene. Static helpers build cache paths and requests for cached or
 * server bundles, and delete cached files of other versions.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using System.IO;

public class AssetBundleManager : MonoBehaviour {
	/// <summary>
	/// Created on first use of instance and cleared by ChangeScene, so the next access after a
	/// scene change builds a fresh manager.
	/// </summary>
	private static	AssetBundleManager	s_Instance;
	/// <summary>
	/// Read by SaveLocalCache to decide whether cached files of other versions are deleted after a
	/// write; set back to true whenever a new instance is created.
	/// </summary>
	private static	bool s_DeleteOldCache = true;

	/// <summary>
	/// True while a load runs or a started slot still waits on the loader; Update clears it when a
	/// load finishes and sets it again when the next one starts.
	/// </summary>
	private	bool				m_Exec;
	/// <summary>
	/// Null until the first AddLoadData and again after AllAssetDestroy, like the other lists; a
	/// null entry marks a free slot that AddLoadData reuses.
	/// </summary>
	private	ArrayList			m_UrlList;
	private	ArrayList			m_Ver;
	private	ArrayList			m_PrefabNameList;
	private	ArrayList			m_AllowErrorList;
	/// <summary>
	/// Filled only when a load finishes, from the loader's request, so CheckError and the unloading
	/// code see null before then.
	/// </summary>
	private	ArrayList			m_WWW;
	private	ArrayList			m_PrefabList;
	/// <summary>
	/// Raised by GetPrefab with AddUseConter and lowered by DecUseCount and Dispose;
	/// UseCheckAndDispose frees the slot once it drops to zero or below.
	/// </summary>
	private	ArrayList			m_UseCounter;
	/// <summary>
	/// Set when StartLoad hands the slot to the loader; it stays set after a failed load, so Update
	/// does not retry that slot until it is disposed.
	/// </summary>
	private	ArrayList			m_LoadStart;
	private	int					m_ArraySize;
	/// <summary>
	/// The single active loader; StartLoad refuses to start another while this is non-null.
	/// </summary>
	private	AssetBundleLoadObj	m_LoadObj;

	//----------------------------------------------------------------------//
	//	初期化
	//----------------------------------------------------------------------//
	public static	AssetBundleManager instance {

		get {
			if (s_Instance == null) {
				GameObject obj = new GameObject();
                if (obj == null)
                {
                    return null;
                }
                obj.name = "AssetBundleManager";
			
				// Adding the component lets Unity call its Update every frame, which drives the
				// loads.
				s_Instance = obj.AddComponent<AssetBundleManager>();
				s_DeleteOldCache = true;
			}
			return s_Instance;
		}
	}
	
	/// <summary>
	/// Frees all bundles, destroys the manager's object and clears the singleton; LoadLevel and the
	/// fade loader call this before a scene change.
	/// </summary>
	public static void ChangeScene(){
		if( s_Instance != null ){
			s_Instance.AllAssetDestroy();
			Destroy( s_Instance.gameObject );
			s_Instance = null;
		}
	}
	
	/// <summary>
	/// Does nothing if no manager exists. Example: a slot with count 2 drops to 1 and stays loaded;
	/// the next call drops it to 0 and frees it.
	/// </summary>
	public static void	UseCheckAndDispose(int No){
		if( s_Instance == null ){
			return;
		}
		s_Instance.Dispose( No, true );
	}
	
	//----------------------------------------------------------------------//
	//	処理中か
	//----------------------------------------------------------------------//
	public bool isExec {
		get {
			return m_Exec;
		}
	}
	
	//----------------------------------------------------------------------//
	//	読み込みデータを追加
	//----------------------------------------------------------------------//
	public int AddLoadData( string URL, int Ver ){
		// The prefab name defaults to the file name without extension, so a/b/town.asb registers
		// as town.
		return AddLoadData( URL, Ver, FileURLToPrefabName( URL ) );
	}
	
	/// <summary>
	/// Returns the slot index for URL. A URL already registered returns its old slot and ignores
	/// the new Ver and PrefabName; otherwise the first freed slot is reused or the lists grow by
	/// one. The new slot starts with count 0, no request and not started, so the next Update begins
	/// loading it.
	/// </summary>
	public int AddLoadData( string URL, int Ver, string PrefabName) {
		//	データがまだ１本もない 
		if( m_UrlList == null ) {
			m_ArraySize = 0;
			m_UrlList = new ArrayList();
			m_Ver = new ArrayList();
			m_PrefabNameList = new ArrayList();
			m_WWW = new ArrayList();
			m_PrefabList = new ArrayList();
			m_UseCounter = new ArrayList();
			m_LoadStart = new ArrayList();
			m_AllowErrorList = new ArrayList();
		}
		//	同じ内容のデータが登録されているか調べる
		for( int i = 0; i < m_ArraySize; i++ ) {
			//	最適化 
			string url = (string)m_UrlList[i];
			if( url == null  ||  url.CompareTo( URL ) != 0 ) {
				continue;
			}
			return i;
		}
		//	空きを検索
		int LoadDataNo = -1;
		for( int i = 0; i < m_ArraySize; i++ ) {
			if( m_UrlList[i] == null ) {
				LoadDataNo = i;
				break;
			}
		}
		//	配列を拡張 
		if( LoadDataNo < 0 ) {	
			LoadDataNo = m_ArraySize;
			m_UrlList.Add( URL );
			m_AllowErrorList.Add( false );
			m_PrefabNameList.Add( PrefabName );
			m_Ver.Add( Ver );
			m_UseCounter.Add( 0 );
			m_WWW.Add( null );
			m_PrefabList.Add( null );
			m_LoadStart.Add( false );
			m_ArraySize ++;
		}
		//	空いているところに突っ込む
		else {
			
			m_UrlList[LoadDataNo] = URL;
			m_AllowErrorList[LoadDataNo] = false;
			m_PrefabNameList[LoadDataNo] = PrefabName;
			m_Ver[LoadDataNo] = Ver;
			m_UseCounter[LoadDataNo] = 0;
			m_WWW[LoadDataNo] = null;
			m_PrefabList[LoadDataNo] = null;
			m_LoadStart[LoadDataNo] = false;
		}
		// Set here so isExec reports work as soon as data is queued, before Update has started the
		// load.
		if( m_Exec == false ){
			m_Exec = true;
		}
		return LoadDataNo;
	}
	
	//	ローカルにあるデータを読み込み 
	public int AddLoadLocalData( string RelPath ){
		// Local paths get version 0 and no prefab name; String.CompareTo(null) is never 0 for a
		// string, so these slots cannot be found by GetPrefab(string) and must be read by index.
		return AddLoadData( RelPath, 0, null );
	}
	
	//----------------------------------------------------------------------//
	//	終了処理 
	//----------------------------------------------------------------------//
	public void AllAssetDestroy() {
		// m_WWW is null both before the first AddLoadData and after an earlier call, so a second
		// call returns at once.
		if( m_WWW == null ) {
			return;
		}
		for( int i = 0; i < m_ArraySize; i ++ ) {
			if( i < m_ArraySize ) {
				m_PrefabList[i] = null;
				m_UseCounter[i] = 0;
				m_LoadStart[i] = false;
			}
			WWW	www = (WWW)m_WWW[i];
			if( www != null ) {
				//	ダウンロードが終わっていたらAssetBundleを解放 
				if( 1.0f <= www.progress  &&  www.error == null ) {
					AssetBundle ab = www.assetBundle;
					if( ab != null ) {
						ab.Unload( true );
					}
				}
				www.Dispose(); 
			}
		}
		// Dropping the lists returns the manager to its unused state; the next AddLoadData
		// rebuilds them.
		m_UrlList = null;
		m_Ver = null;
		m_PrefabNameList = null;
		m_WWW = null;
		m_PrefabList = null;
		m_UseCounter = null;
		m_LoadStart = null;
		m_AllowErrorList = null;
		m_Exec = false;
		// A load still running is cancelled and its component removed.
		if( null != m_LoadObj ) {
			m_LoadObj.UnloadWWW();
			Destroy( m_LoadObj );
			m_LoadObj = null;
		}
	}
	
	//----------------------------------------------------------------------//
	//	アセット取得処理系 
	//----------------------------------------------------------------------//
	
	//	パスから取得 
	public GameObject GetPrefab( string PrefabName ) {
		return GetPrefab( PrefabName, false );
	}
	
	/// <summary>
	/// Linear search by prefab name over all slots; the first match wins, even if its prefab is
	/// still null because loading has not finished.
	/// </summary>
	public GameObject GetPrefab( string PrefabName, bool	AddUseConter){
		if( m_PrefabList == null ) {
			return null;
		}
		for( int w_count = 0; w_count < m_ArraySize; w_count++ ) {
			if( PrefabName.CompareTo((string)m_PrefabNameList[w_count]) == 0 ) {
				if( AddUseConter==true ){
					m_UseCounter[w_count] =  (int)m_UseCounter[w_count]+1;
Debug.Log( "AddUseCount No:" + w_count.ToString() + " Value:" + ((int)m_UseCounter[w_count]).ToString() );	 
				}
				return (GameObject)m_PrefabList[w_count];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Has effect only before the slot's load starts, since StartLoad copies the flag into the
	/// loader.
	/// </summary>
	public void	SetAllowError( int No, bool is_allow_error ){
		if( m_AllowErrorList == null ) {
			return;
		}
		if( No < m_ArraySize ) {
			m_AllowErrorList[No] = is_allow_error;
		}
	}
	
	/// <summary>
	/// Reports false until the load has finished, because m_WWW receives the request only then.
	/// </summary>
	public bool CheckError( int No ){
		if( m_WWW == null ) {
			return false;
		}
		if( No < m_ArraySize  && m_WWW[No] != null ){
			return null != ((WWW)(m_WWW[No])).error;
		}
		return false;
	}
	
	//	ファイルインデックスから取得 
	public GameObject GetPrefab( int No ) {
		return GetPrefab(No, false);
	}
	
	/// <summary>
	/// A slot that is still loading or was freed also returns null.
	/// </summary>
	public GameObject GetPrefab( int No, bool	AddUseConter) {
		if( m_PrefabList == null ) {
			return null;
		}
		if( No < m_ArraySize ){
			if( AddUseConter==true ){
				m_UseCounter[No] =  (int)m_UseCounter[No]+1;
			}
			return (GameObject)m_PrefabList[No];
		}
		return null;
	}

	/// <summary>
	/// Only lowers the count; the slot is not freed here, even at zero.
	/// </summary>
	public void	DecUseCount( int No ){
		if( m_PrefabList == null ) {
			return;
		}
		if( m_ArraySize <= No || No < 0 ){
			return;
		}

		m_UseCounter[No] =  (int)m_UseCounter[No] - 1;
	}
	
	
	//	未使用アセットを破棄する
	//	アセットの参照カウントを見てAssetBundleの破棄ができるか調べる 
	private	void	Dispose( int No, bool	isUseConterCheck) {
		if( m_PrefabList == null ) {
			return;
		}
		if( m_ArraySize <= No || No < 0 ){
			return;
		}

		m_UseCounter[No] =  (int)m_UseCounter[No]-1;
		if(isUseConterCheck==true){
			if( 0 < (int)m_UseCounter[No] ){
				return;
			}
		}
		m_PrefabList[No] = null;
		m_UseCounter[No] = 0;
		WWW	www = (WWW)m_WWW[No];
		if( www != null ) {
			//	ダウンロードが終わっていたらAssetBundleを解放 
			if( www.error == null && 1.0f <= www.progress ) {
				AssetBundle ab = www.assetBundle;
				if( ab != null ) {
					ab.Unload( true );
				}
			}
			www.Dispose(); 
		}
		m_UrlList[No] = null;
		m_WWW[No] = null;
		m_LoadStart[No] = false;
		m_AllowErrorList[No] = false;
	}
	
	/// <summary>
	/// Each frame it first collects a finished load, then walks the slots, so one load's end and
	/// the start of the next can fall in the same frame.
	/// </summary>
	private	void Update() {
		
		//	nullの場合はStop,Destoroy直後の可能性もあるのでUpdateを抜ける 
		if( m_UrlList == null ) {
			return;
		}
		
		//	ダウンロード終了処理 
		if( m_Exec == true && null != m_LoadObj && m_LoadObj.IsEnd() ){
			int	dataNo = m_LoadObj.GetDataIndex();
			// A slot freed by Dispose while it loaded takes no result, and the download is released.
			if( !(bool)m_LoadStart[dataNo] ){
				m_LoadObj.UnloadWWW();
			}
			//	エラーしているならDispose 
			else if( m_LoadObj.IsError() ){
				m_PrefabList[dataNo] = null;
			}
			//	エラーしなかった
			else {
				m_PrefabList[dataNo] = m_LoadObj.GetAsset();
			}
			m_Exec = false;
			// The request is kept even on error so CheckError and Dispose can read it later.
			m_WWW[dataNo] = m_LoadObj.GetWWW();
			Destroy( m_LoadObj );
			m_LoadObj = null;
		}
		
		//	ダウンロード処理 
		for( int i = 0; i < m_ArraySize; i++ ) {
			if( m_UrlList[i] == null ) {
				continue;	//	データが使われていない 
			}
			if( m_PrefabList[i] != null ){
				continue;	//	ダウンロードが終わっている
			}

			//	ダウンロード中か
			if( (bool)m_LoadStart[i] ){
				if( null != m_LoadObj ){
					m_Exec = true;	//	ロード処理でない場合はm_Execはfalseにしておく 
				}
			}
			//	ダウンロードしていない
			else {
				//	ダウンロード開始 
				if( StartLoad( i ) ) {
					m_Exec = true;	//	ロード処理でない場合はm_Execはfalseにしておく 
					m_LoadStart[i] = true;
				}
			}
		}
		
	}

	/// <summary>
	/// Adds a fresh loader component on this object and passes it the slot's URL, error flag,
	/// version and prefab name; returns false while a loader is busy.
	/// </summary>
	private bool StartLoad( int data_index ){
		if( null != m_LoadObj ){
			return false;
		}
		m_LoadObj = gameObject.AddComponent<AssetBundleLoadObj>();
		if( null == m_LoadObj ){
			return false;
		}
		m_LoadObj.StartLoad( data_index, (string)m_UrlList[data_index], (bool)m_AllowErrorList[data_index], (int)m_Ver[data_index], (string)m_PrefabNameList[data_index], false);
		return true;
	}
	
	//----------------------------------------------------------------------//
	//	ローカルキャッシュ系 
	//----------------------------------------------------------------------//
	
	//	ローカルキャッシュのパスを作成
	private	static	string	GetCacheFilePath( string URL, int Ver ){
		// Example: URL a/b/town.asb with Ver 3 gives <cache>/town_Ver3.asb, so each version of a
		// bundle has its own file.
		return BMApplication.temporaryCachePath + "/" + FileURLToPrefabName( URL ) + "_Ver" + Ver.ToString() + ".asb";
	}
	
	//	ローカルキャッシュからWWWを作成 
	public static WWW MakeLocalCacheWWW( string URL, int Ver ){
		if( BMApplication.temporaryCachePath == null ){
			return null;
		}
		string LocalURL = "file://" + GetCacheFilePath( URL, Ver );	
		return new WWW( LocalURL );
	}
	
    public static bool IsExistCache(string URL, int Ver)
    {
        string LocalURL = GetCacheFilePath(URL, Ver);
		return File.Exists( LocalURL );
	}
	
	//	ローカルキャッシュへ保存 
	public static	void	SaveLocalCache( string URL, int Ver, byte[] bytes ){
		if( BMApplication.temporaryCachePath == null ){
			return;
		}
		try {
			string LocalPath = GetCacheFilePath( URL, Ver );
			File.WriteAllBytes( LocalPath, bytes );
			if( s_DeleteOldCache ){
				DeleteLocalCache( FileURLToPrefabName(URL), Ver );
			}
		}
		catch( System.Exception ){
			Util.Log( "SaveLocalCache Exception" );
		}
	}
	
	//	ローカルキャッシュから古いのを削除
	public static	void	DeleteLocalCache( string fileNameHead, int leaveVer ){
		string pathto = BMApplication.temporaryCachePath;
		if( string.IsNullOrEmpty( pathto ) ){
			return;
		}
        
		string pattern = fileNameHead + "*";
        string[] files = Directory.GetFiles(pathto, pattern);
		string   verstr = "_Ver" + leaveVer.ToString() + ".asb";
		for( int i=0; i<files.Length; i++ ){
			if( files[i].IndexOf( verstr ) <= 0 ){
			    File.Delete( files[i] );
			}
		}
	}
	
	/// <summary>
	/// For server requests url is appended to a fixed server folder and the version goes into a
	/// form field; sending form data makes the request a POST, carrying a Basic Authorization
	/// header made from the Base64 of AppWeb.WEB_AuthCode. Otherwise url is requested as given.
	/// </summary>
	public static WWW MakeWWW( bool is_http, string url, int ver ){
		if( is_http ){
			string fetchPath = AppWeb.server_name + "appli/bm/unity47/";
			fetchPath += "Android/";
			fetchPath += url;
			WWWForm form = new WWWForm();
			form.AddField( "64756D6D79", ver );

			Dictionary<string,string> headers = form.headers.ToDictionary();
			headers["Authorization"] = "Basic " + Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(AppWeb.WEB_AuthCode));
			return new WWW( fetchPath, form.data, headers );
		}
		return new WWW( url );
	}
	
	
	
	string MakeLocalURL(string RelPath) {
		string url = string.Empty;
		url = "jar:file://"+Application.dataPath+"!/assets/Android/Map/" + RelPath;	//	Androidの時
		return url;
	}
	
	//----------------------------------------------------------------------//
	//	その他 
	//----------------------------------------------------------------------//
	public static	string	FileURLToPrefabName( string URL ){
		// Example: a/b/town.asb gives town; the result serves as prefab name and as cache file
		// prefix.
		return System.IO.Path.GetFileNameWithoutExtension( URL );
	}
}
