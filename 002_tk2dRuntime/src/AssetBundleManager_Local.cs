/*
 * Loads asset bundles from the app package or a download server into numbered slots, running up to
 * MultiLoad AssetBundleLoadObj components at once. Slots live in parallel ArrayLists indexed by
 * the number AddLoadData returns; each holds a URL, the finished request, an error code, the
 * loaded object, a use count, a started flag and the unload mode used on teardown. Update collects
 * finished loaders into their slots and, unless every loader position is busy, starts pending
 * slots in free positions, taking versions from AssetBundleVersionManager. Results are read with
 * GetPrefab, GetAudioClip or GetAnimationClip, and slots are freed with Dispose,
 * UseCheckAndDispose or all at once through ChangeScene.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class AssetBundleManager_Local : MonoBehaviour
{
	private const float TIME_OUT_SEC = 45.0f;

	/// <summary>
	/// Created lazily by instance and cleared by ChangeScene, so a scene change starts with an
	/// empty manager.
	/// </summary>
	private static	AssetBundleManager_Local	s_Instance;
	//----------------------------------------------------------------------//
	//	初期化
	//----------------------------------------------------------------------//
	public static	AssetBundleManager_Local instance {
		get {
			if( s_Instance == null )
			{
				GameObject obj = new GameObject();
				if( obj == null )
				{
					return null;
				}
				obj.name = "AssetBundleManager_Local";
			
				s_Instance = obj.AddComponent<AssetBundleManager_Local>();
			}
			return s_Instance;
		}
	}
	
	/// <summary>
	/// One flag per loader position; true while the m_LoadObj entry at the same index is running.
	/// </summary>
	private bool[] m_Exec;
	
    /// <summary>
    /// Timeout and ServerErr occupy separate bits.
    /// </summary>
    public enum ErrorType
    {
        None = 0,
        Timeout = (1 << 0),
        ServerErr = (1 << 1)
    }
    
    //	移動時によばれる 
    public static void  ChangeScene()
    {
		// Unloads everything, removes the manager's object and drops the singleton; called on
		// scene transitions.
		if( s_Instance != null )
        {
			s_Instance.AllAssetDestroy();
			Destroy( s_Instance.gameObject );
			s_Instance = null;
		}
	}
    
    /// <summary>
    /// Read only by the constructor, so a change affects only managers created afterwards.
    /// </summary>
    public static  int MultiLoad = 5;
    
    /// <summary>
    /// Sizes both loader arrays to MultiLoad; with the default of 5, five bundles can load at the
    /// same time.
    /// </summary>
    public AssetBundleManager_Local()
    {
    	m_Exec = new bool[MultiLoad];
		m_LoadObj = new AssetBundleLoadObj[MultiLoad];
		for (int i = 0; i < MultiLoad; i++) {
			m_Exec[i] = false;
			m_LoadObj[i] = null;
		}
	}
    


	/// <summary>
	/// Ignored when no manager exists yet; the value goes to every loader started afterwards.
	/// </summary>
	public	static void	SetAllowDownloadError( bool flag){
		if( null == s_Instance ){
			return;
		}
		s_Instance.m_AllowDownloadError = flag;
	}
    
    /// <summary>
    /// Lowers the use count and frees the slot only when it reaches zero or below; does nothing
    /// without a manager.
    /// </summary>
    public static void UseCheckAndDispose( int No )
    {
		if( s_Instance == null )
        {
			return;
		}
		s_Instance.Dispose( No, true );
	}
	
	//----------------------------------------------------------------------//
	//	処理中か
	//----------------------------------------------------------------------//
	public bool isExec
    {
		// True while any loader position is busy, whichever slot it serves.
		get {
			for(int i = 0; i < m_Exec.Length; i++) {
				if (m_Exec[i]) return true;
			}
			return false;
		}
	}
	
	//----------------------------------------------------------------------//
	//	読み込みデータを追加
	//----------------------------------------------------------------------//
	private	ArrayList	m_UrlList;
	private	ArrayList	m_WWW;
	private	ArrayList	m_Error;
	private	ArrayList	m_PrefabList;
	private	ArrayList	m_UseCounter;
	private	ArrayList	m_LoadStart;
	/// <summary>
	/// Per-slot argument for AssetBundle.Unload in AllAssetDestroy; true also destroys objects
	/// loaded from the bundle.
	/// </summary>
	private	ArrayList	m_ForceUnload;
	private bool		m_AllowDownloadError;
	private	AssetBundleLoadObj[]	m_LoadObj;
	/// <summary>
	/// Returns the existing slot for a URL already registered, ignoring the new force_unload;
	/// otherwise reuses the first freed slot or appends one. A reused slot gets only URL, count and
	/// unload mode, since Dispose already reset the rest. No busy flag is set here; Update starts
	/// the load.
	/// </summary>
	public int AddLoadData( string URL, bool force_unload=true)
    {
		//	データがまだ１本もない 
		if( m_UrlList == null )
        {
			m_UrlList = new ArrayList();
			m_WWW = new ArrayList();
			m_Error = new ArrayList();
			m_LoadStart = new ArrayList();
			m_PrefabList = new ArrayList();
			m_UseCounter = new ArrayList();
			m_ForceUnload = new ArrayList();
		}

		//	同じ内容のデータが登録されているか調べる
		for( int i = 0; i < m_UrlList.Count; i++ )
        {
			//	最適化 
			string url = (string)m_UrlList[i];

			if( url == null  ||  url.CompareTo( URL ) != 0 ) {
				continue;
			}
			return i;
		}
		
		//	空きを検索
		int LoadDataNo = -1;
		for( int i = 0; i < m_UrlList.Count; i++ ) {
			if( m_UrlList[i] == null ) {
				LoadDataNo = i;
				break;
			}
		}
		//	配列を拡張 
		if( LoadDataNo < 0 ) {	
			LoadDataNo = m_UrlList.Count;
			m_UrlList.Add( URL );
			m_WWW.Add( null );
			m_Error.Add( 0 );
			m_LoadStart.Add( false );
			m_PrefabList.Add( null );
			m_UseCounter.Add( 0 );
			m_ForceUnload.Add( force_unload );
		}
		//	空いているところに突っ込む
		else {
			
			m_UrlList[LoadDataNo] = URL;
			m_UseCounter[LoadDataNo] = 0;
			m_ForceUnload[LoadDataNo] = force_unload;
		}
		
		return LoadDataNo;
	}
	
	//----------------------------------------------------------------------//
	//	終了処理 
	//----------------------------------------------------------------------//
	public void AllAssetDestroy() {
		if( m_WWW == null ) {
			return;
		}
		// Each finished request is asked for its bundle, which is unloaded with the slot's
		// force_unload choice; every request is then disposed.
		for( int i = 0; i < m_WWW.Count; i ++ ) {
			if( i < m_PrefabList.Count ) {
				m_PrefabList[i] = null;
				m_UseCounter[i] = 0;
				m_LoadStart[i] = false;
				m_Error[i] = 0;
			}
			WWW	www = (WWW)m_WWW[i];
			if( www != null ) {
				//	ダウンロードが終わっていたらAssetBundleを解放 
				if( 1.0f <= www.progress ) {
					AssetBundle ab = www.assetBundle;
					if( ab != null ) {
						ab.Unload( (bool)m_ForceUnload[i] );
					}
				}
				www.Dispose(); 
			}
		}
		m_UrlList = null;
		m_WWW = null;
		m_Error = null;
		m_LoadStart = null;
		m_PrefabList = null;
		m_UseCounter = null;
		m_ForceUnload = null;
		// Running loaders are cancelled and removed and every position marked free, so nothing
		// from this scene is written into the next manager state.
		for (int i = 0;  i < m_Exec.Length;  i++) {
			m_Exec[i] = false;
			if( m_LoadObj[i] != null ) {
				m_LoadObj[i].UnloadWWW();
				Destroy( m_LoadObj[i] );
				m_LoadObj[i] = null;
			}
		}
	}
	
	//----------------------------------------------------------------------//
	//	アセット取得処理系 
	//----------------------------------------------------------------------//

	//	エラーが発生しているか 
	public bool isError(int No)
    {
		
		if( m_WWW == null ) {
			return false;
		}
		if( No < 0 || m_WWW.Count <= No ) {
			return false;
		}
		if( m_Error[No] != null ) {
            return 0 != (int) m_Error[No];
		}
		return false;	//	WWWのパイプラインが返事を返してこなかった
	}

	//	プレハブが存在するか 
	public bool IsExistPrefab( int No ) {
		if( m_PrefabList == null ) {
			return false;
		}
		if( No < m_PrefabList.Count ) {
			return (null != m_PrefabList[No]);
		}
		return false;
	}

	//	ファイルインデックスから取得 
	public GameObject GetPrefab( int No ) {
		return GetPrefab(No, false);
	}
	
	/// <summary>
	/// AddUseConter raises the count that UseCheckAndDispose later lowers.
	/// </summary>
	public GameObject GetPrefab( int No, bool	AddUseConter ) {
		if( m_PrefabList == null ) {
			return null;
		}
		if( No < m_PrefabList.Count ){
			if( AddUseConter==true ){
				m_UseCounter[No] =  (int)m_UseCounter[No]+1;
			}
			return (GameObject)m_PrefabList[No];
		}
		return null;
	}

	/// <summary>
	/// The cast expects the slot's loaded object to be an AudioClip; no use count is kept here.
	/// </summary>
	public AudioClip GetAudioClip(int No) {
		if (m_PrefabList == null) {
			return null;
		}
		if (No < m_PrefabList.Count) {
			return (AudioClip)m_PrefabList[No];
		}
		return null;
	}

	public AnimationClip GetAnimationClip(int No) {
		return GetAnimationClip(No, false);
	}

	public AnimationClip GetAnimationClip(int No, bool AddUseConter) {
		if (m_PrefabList == null) {
			return null;
		}
		if( No < m_PrefabList.Count ){
			if( AddUseConter==true ){
				m_UseCounter[No] =  (int)m_UseCounter[No]+1;
			}
			return (AnimationClip)m_PrefabList[No];
		}
		return null;
	}

	/// <summary>
	/// Unload(false) releases the bundle's data while objects already loaded from it stay usable.
	/// It acts only after Update has stored the finished request for slot No.
	/// </summary>
	public void UnloadCompressedData(int No)
	{
		WWW	www = (WWW)m_WWW[No];
		if( www == null )
        {
			return;
		}
		//	ダウンロードが終わっていたらAssetBundleを解放 
		if( 1.0f <= www.progress )
        {
			AssetBundle ab = www.assetBundle;
			if( ab != null ) {
				ab.Unload( false );
			}
		}
	}

	//	未使用アセットを破棄する
	//	アセットの参照カウントを見てAssetBundleの破棄ができるか調べる 
	
	
	//	外部から使うのはこちら 
	public	void	Dispose( int No ) {
		Dispose( No, false );
	}
	/// <summary>
	/// The count is always lowered first; with isUseConterCheck the slot survives while it stays
	/// above zero. Freeing cancels any loader still working on this slot, unloads a bundle that
	/// finished without error together with its objects, disposes the request and clears the URL so
	/// AddLoadData can reuse the slot.
	/// </summary>
	private	void	Dispose( int No, bool	isUseConterCheck)
    {
		if( m_PrefabList == null ) {
			return;
		}
		if( m_PrefabList.Count <= No || No < 0 ){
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
		for (int i = 0;  i < m_Exec.Length;  i++) {
			if( m_LoadObj[i] != null && m_LoadObj[i].GetDataIndex() == No ) {
				m_Exec[i] = false;
				m_LoadObj[i].UnloadWWW();
				Destroy( m_LoadObj[i] );
				m_LoadObj[i] = null;
			}
		}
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
		m_Error[No] = 0;
		m_LoadStart[No] = false;
	}
	
	
	/// <summary>
	/// Works in two passes each frame: each busy loader that has ended writes its object or error
	/// code into its slot and frees its position, then pending slots are handed to free positions.
	/// </summary>
	private	void Update() {
		
		//	nullの場合はStop,Destoroy直後の可能性もあるのでUpdateを抜ける 
		if( m_UrlList == null ) {
			return;
		}
		
		if( m_Exec == null ){
			return;
		}

		//	ダウンロード終了処理 
		bool flag = true;
		for( int i = 0; i < m_Exec.Length; i++ ){
			if(m_Exec[i] == false) {
				flag = false;
				continue;
			}
			
			// A position marked busy without a loader is simply released.
			if( null == m_LoadObj[i] ) {
				m_Exec[i] = false;
				continue;
			}

			if( m_LoadObj[i].IsEnd() == false) {
				continue;
			}
			int dataNo = m_LoadObj[i].GetDataIndex();
			//	エラーしている
			if( m_LoadObj[i].IsError() ){
				// On error the object stays null and m_LoadStart stays set, so the slot is not
				// loaded again until it is disposed.
				m_Error[dataNo] = m_LoadObj[i].GetError();
			}
			//	エラーしなかった
			else {
				m_PrefabList[dataNo] = m_LoadObj[i].GetAsset();
			}
			m_Exec[i] = false;
			// The request is kept in either case so UnloadCompressedData and Dispose can unload
			// and dispose it later.
			m_WWW[dataNo] = m_LoadObj[i].GetWWW();
			Destroy( m_LoadObj[i] );
			m_LoadObj[i] = null;
		}
		
		if(flag == true) return;
		
		//	ダウンロード処理 
		for( int i = 0; i < m_UrlList.Count; i++ ) {
			if( m_UrlList[i] == null ) {
				continue;	//	データが使われていない 
			}

			if( m_PrefabList[i] != null ) {
				continue;	//	ダウンロードが終わっている 
			}

			//	ダウンロード中か
			if( (bool)m_LoadStart[i] ){
				//	ダウンロード中
				continue;
			}
			//	ダウンロードしていない
			else {
				//	ダウンロード開始 
				if( StartLoad( i ) ) {
					m_LoadStart[i] = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Uses the first free position; the version comes from AssetBundleVersionManager by URL, which
	/// gives -1 for an unknown path or before Init.
	/// </summary>
	private	bool StartLoad( int data_index ){
		for( int i = 0; i < m_Exec.Length; i++ ){
			if( m_Exec[i] == true ){
				continue;
			}
			m_LoadObj[i] = gameObject.AddComponent<AssetBundleLoadObj>();
			if( null == m_LoadObj[i] ){
				continue;
			}
			m_LoadObj[i].StartLoad( data_index, (string)m_UrlList[data_index], m_AllowDownloadError, AssetBundleVersionManager.GetVersion((string)m_UrlList[data_index]), null, true );
			m_Exec[i] = true;
			return true;
		}
		return false;
	}

	
	//----------------------------------------------------------------------//
	//	now loading系
	//----------------------------------------------------------------------//
	
	//	詳細ファイルパス 
	public static string MakeLocalURL( string RelPath ) {
		string	url = string.Empty;
		
		if( StartupAssetBundleDownloader.IsEnable() ){
			url = AppWeb.DL_server + "appli/bm/unity47/";
			url += "Android/";
			url += RelPath;
		}else{
			url = "jar:file://"+Application.dataPath+"!/assets/Android/" + RelPath;	//	Androidの時
		}
		return url;
	}

	//	短いファイル 
	public static WWW MakeLocalWWW( string RelPath, int ver = -1 )
    {
		
		string	url = MakeLocalURL( RelPath );
        
		// Without an auth code the URL is fetched as a plain request; with one, a form field with
		// value 0 makes it a POST carrying a Basic Authorization header from the Base64 of
		// AppWeb.DL_AuthCode.
		if( string.IsNullOrEmpty( AppWeb.DL_AuthCode)){
			return new WWW( url );
		}
	
		WWWForm form = new WWWForm();

		form.AddField( "64756D6D79", 0 );
		Dictionary<string,string> headers = form.headers.ToDictionary();
		headers["Authorization"] = "Basic " + Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(AppWeb.DL_AuthCode));
		return new WWW( url, form.data, headers );
	}
	
	//	アンドロイド用に両方読み込めるように.asbと_android.asbの二度参照をかける
	//	RelPathは相対パス 
	public static string ConvertMapPath( string OriRelPath ){
		string		suffix = ".asb";	
		suffix = "_android.asb";
		string OriRelUrl = "Map/" + OriRelPath + suffix;
		return OriRelUrl;
	}
}
