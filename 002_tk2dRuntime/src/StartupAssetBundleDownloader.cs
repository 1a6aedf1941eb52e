/*
 * Pre-downloads every asset bundle listed by AssetBundleVersionManager in the background so that
 * later loads find it in the cache. Initialize creates a single persistent instance. Start fills a
 * fixed number of LoadObject slots with the first paths, and each Update advances every slot and
 * gives a finished slot the next path index until all indexes have been issued. Paths that match
 * the ignore lists are counted but never downloaded. Static getters report progress, the number of
 * indexes issued and the files still in flight, and Finish destroys the object.
 */
using UnityEngine;

public class StartupAssetBundleDownloader : MonoBehaviour {

	private static bool s_Enable		= true;
	private static bool s_DownloadDone	= false;

	/// <summary>
	/// Index of the next path to issue; ignored paths advance it too, so it counts paths handled
	/// rather than downloads.
	/// </summary>
	private int m_Cnt;
	/// <summary>
	/// Divisor for GetProgressRate until Start replaces it with the real key count.
	/// </summary>
	private int m_Max = 100;//壊れない最大値
	private LoadObject[] m_LoadObjArray;
	static StartupAssetBundleDownloader s_Instance = null;
	/// <summary>
	/// Prefix patterns for paths that are never pre-downloaded; CheckIgnoreFilename tests them with
	/// StartsWith, so an entry ending in "/" covers a whole folder.
	/// </summary>
	private static string[] ignore_file_list = { 
		"Sound/Common/SoundManagerCommon.asb",		// SE
		"SRC.asb",					// シーン置き換え系
		"Effect/",					// 個別エフェクト
		"Armor/",
		"Monster/",
	};
	private static string[] ignore_file_list_beginner = { 
		"Map/mp03",
		"Map/mp04",
		"Map/mp05",
		"Map/mp06",
	};
	
	
	/// <summary>
	/// Checked before the ignore lists, so these bundles are downloaded even though they fall under
	/// "Monster/".
	/// </summary>
	private static string[] always_check_file_list = { 
        "Monster/WO/WO00.asb",
        "Monster/BF/BF07.asb",
		"Monster/HR/HR01.asb"
	};
	
	
	
	private bool m_IsBeginner;
	/// <summary>
	/// 有効かどうかかチェック
	/// </summary>
	public static bool IsEnable() {
		return s_Enable;
	}
	
	/// <summary>
	/// ダウンロード完了したかチェック
	/// </summary>
	public static bool IsDownloadDone() {
		return s_DownloadDone;
	}
	
	/// <summary>
	/// 進捗割合取得。
	/// </summary>
	public static int GetProgressRate() {
		if( null == s_Instance ) {
			return 0;
		}
		
		int cnt = s_Instance.m_Cnt;
		int max = s_Instance.m_Max;
		
		// Float math keeps the fraction until the final cast; for example cnt 37 and max 120 give
		// 3700 / 120 = 30.8, returned as 30.
		return (int)( ( 100.0f * cnt ) / max );
	}
	
	/// <summary>
	/// 進捗数取得。
	/// </summary>
	public static int GetDonwloadNum() {
		if( null == s_Instance ) {
			return 0;
		}
		
		return s_Instance.m_Cnt;
	}	
	
	public static string GetActiveFileList() {
		string buffer = string.Empty;
		
		// Empty until Start has allocated the slots.
		if( null == s_Instance || null == s_Instance.m_LoadObjArray ) {
			return buffer;
		}
		
		for( int i = 0; i < s_Instance.m_LoadObjArray.Length; ++i ) {
			// Only slots still in Wait or Execute are listed, one file name per line.
			if( false == s_Instance.m_LoadObjArray[i].IsEnd() ) {
				buffer += s_Instance.m_LoadObjArray[i].filename;
				buffer += "\n";
			}
		}
		
		return buffer;
	}

	/// <summary>
	/// 初期化。
	/// ここで処理開始。
	/// </summary>
	public static void Initialize(bool is_beginner)
	{
		// Unity's equality treats a destroyed component as null, so calling Initialize after
		// Finish builds a fresh object.
		if( null == s_Instance ) {
			GameObject obj = new GameObject("StartupAssetBundleDownloader");
			s_Instance = obj.AddComponent<StartupAssetBundleDownloader>();
			// Kept across scene loads so the download continues while scenes change.
			DontDestroyOnLoad(obj);
		}
		
		if( null != s_Instance ) {
			s_Instance.m_IsBeginner = is_beginner;
		}
		
		// The flag is static, so it must be reset here or it would stay true from an earlier run.
		s_DownloadDone = false;
	}

	/// <summary>
	/// 終了。
	/// 必ず呼ぶ
	/// </summary>
	public static void	Finish() {
		// Destroying the object triggers OnDestroy, which turns the download-error allowance back
		// off.
		Destroy(s_Instance.gameObject);
	}
	
	
	
	
	// Use this for initialization
	void Start () {
		
		m_Cnt = 0;
		
		m_Max = AssetBundleVersionManager.KeyCount();
		
		// Paired with the call in OnDestroy, so the setting lasts exactly as long as this
		// component.
		AssetBundleManager_Local.SetAllowDownloadError(true);
		
		// CONNECTION_NUM slots give that many parallel downloads; each slot starts in End, so a
		// slot left empty here is refilled by Update.
		m_LoadObjArray = new LoadObject[AppWebAssetBundleResourceInfo.CONNECTION_NUM];
		for( int i = 0; i < m_LoadObjArray.Length; ++i ) {
			m_LoadObjArray[i] = new LoadObject();
			
			string file = AssetBundleVersionManager.GetPath(m_Cnt++);
			
			// An ignored path leaves the slot empty in End, and Update gives it the next index on
			// the following frame.
			if( CheckIgnoreFilename(file, m_IsBeginner) ) {
				continue;
			}
			
			m_LoadObjArray[i].Create( file, AssetBundleVersionManager.GetVersion(file) );
			
			if( m_Cnt >= m_Max ) {
				break;
			}
		}

	}
	
	/// <summary>
	/// 終了処理
	/// </summary>
	void OnDestroy() {
		AssetBundleManager_Local.SetAllowDownloadError(false);
	}
	

	/// <summary>
	/// Returns true when the path should be skipped. Order matters: always_check_file_list is
	/// checked first, then ignore_file_list, then the beginner list only when is_beginner.
	/// "Monster/WO/WO00.asb" gives false, "Monster/WO/WO01.asb" gives true, and a path under
	/// "Map/mp03" gives true only for a beginner.
	/// </summary>
	private bool CheckIgnoreFilename(string filename, bool is_beginner) {

		foreach( string s in always_check_file_list ) {
			if( filename.StartsWith(s) ) {
				return false;
			}
		}
		foreach( string s in ignore_file_list ) {
			if( filename.StartsWith(s) ) {
				return true;
			}
		}
		if( is_beginner ) {
			foreach( string s in ignore_file_list_beginner ) {
				if( filename.StartsWith(s) ) {
					return true;
				}
			}
		}

		return false;
	}
	
	// Update is called once per frame
	void Update () {
		if( s_DownloadDone ) {
			return;
		}
		
		// Despite its name, is_end becomes true while work remains: a slot is still running or a
		// new index was issued this frame.
		bool is_end = false;
		
		for( int i = 0; i < m_LoadObjArray.Length; ++i ) {
			m_LoadObjArray[i].Update();
			
			if( m_LoadObjArray[i].IsEnd() ) {
				if( m_Cnt < m_Max ) {
					is_end = true;
					
					// An ignored path still uses up the index but leaves the slot in End, so the
					// slot takes another index on the next frame.
					string file = AssetBundleVersionManager.GetPath(m_Cnt++);
					
					if( !CheckIgnoreFilename(file, m_IsBeginner) ) {
						m_LoadObjArray[i].Create( file, AssetBundleVersionManager.GetVersion(file) );
					}
					
					
				}
			}
			else {
				is_end = true;
			}
		}
		
		// Completion is recorded only after a frame in which every slot was already finished and
		// no index was left to issue.
		if( false == is_end && m_Cnt >= m_Max ) {
			s_DownloadDone = true;
		}

	}

	
	/// <summary>
	/// One download slot. Create puts it in Wait. Update moves it from Wait to Execute when the
	/// bundle is missing from the cache, and from Execute to End once the load finishes or reports
	/// an error.
	/// </summary>
	private class LoadObject {
		private enum DownloadState {
			Wait,
			Execute,
			End,
		};
		
		string m_Filename;
		/// <summary>
		/// Starts in End so that an unused slot reads as finished.
		/// </summary>
		DownloadState m_DownloadState = DownloadState.End;
		
		int m_LoadID		= -1;
		int m_Version		= -1;
		/// <summary>
		/// 生成
		/// </summary>
		public void Create(string filename, int version) {
			
			m_DownloadState = DownloadState.Wait;
			m_Filename = filename;
			m_Version = version;
		}
		
		
		
		public string filename {
			get {
				return m_Filename;
			}
		}
		
		/// <summary>
		/// 終了したかチェック
		/// </summary>
		/// <returns></returns>
		public bool IsEnd() {
			return m_DownloadState == DownloadState.End;
		}
		
		public void Update() {
			switch( m_DownloadState ) {
			case DownloadState.Wait:
				UpdateWait();
				break;
				
			case DownloadState.Execute:
				UpdateExecute();
				break;
			}
		}
		
		
		private void UpdateWait() {
			// An empty path ends the slot without a request.
			if( string.IsNullOrEmpty(m_Filename) ) {
				m_DownloadState = DownloadState.End;
				return;
			}
			
			// Already cached at this version, so nothing needs loading.
			if( AssetBundleManager.IsExistCache(m_Filename, m_Version) ) {
				m_DownloadState = DownloadState.End;
				return;
			}
			
			// ダウンロード開始して、予めCacheに格納しておく。
			m_LoadID = AssetBundleManager_Local.instance.AddLoadData(m_Filename, true);
			
			m_DownloadState = DownloadState.Execute;
		}
		
		
		private void UpdateExecute() {
			
			// Still loading, so the slot polls again next frame; a reported error also counts as
			// finished.
			if( false == AssetBundleManager_Local.instance.IsExistPrefab(m_LoadID) ) {
				
				if( AssetBundleManager_Local.instance.isError(m_LoadID) ) {
					m_DownloadState = DownloadState.End;
				}
				
				return;
			}
			
			// The data only had to reach the cache, so the loaded entry is released straight away.
			AssetBundleManager_Local.UseCheckAndDispose(m_LoadID);
			m_DownloadState = DownloadState.End;
		}
		
	};
	
}
