/*
 * Downloads one asset bundle per StartLoad, and a caller polls it each frame until IsEnd turns
 * true. MakeWWW picks the source: the local cache, the download server or the normal server.
 * Update checks the request for errors, an undersized response and timeouts. On failure it
 * refetches, swaps a cache read for a network read, or records the error when errors are allowed.
 * On success it saves network data to the cache and loads the named asset or the main asset. A
 * static flag shared by all instances pauses every loader while the warning dialog is open.
 */
using UnityEngine;



/// 非同期ダウンロードオブジェクトクラス
public class AssetBundleLoadObj : MonoBehaviour
{
	private enum State
	{
		Wait = 0,
		Download,
		Done,
	}
	
	
	
	private const float TIME_OUT_SEC = 45.0f;	/// ダウンロードタイムアウト秒数
	private const int ERR_WARN_COUNT = 5;		/// エラーが続いた数が 5 以上あったら、注意モーダルを開く
	
	
	private AssetBundleManager_Local.ErrorType	m_Error	= AssetBundleManager_Local.ErrorType.None;
	private string								m_URL;			/// ダウンロードURL
	private WWW									m_WWW;			/// WWWオブジェクト
	private string								m_PrefabName;
	private int									m_Ver;			///	ローカルにキャッシュするときに必要なバージョン
	private int									m_DataIndex = -1;
	private bool								m_Done		= false;/// ダウンロード終了
	private bool								m_FromCache	= false;/// キャッシュからのロード
	private bool								m_AllowError= false;/// エラーを許可するか
	private bool								m_DLServer	= false;///	サーバからロードせずにダウンロードサーバからロードするか
	private float								m_Counter	= 0.0f;	/// チェッカー
	private int									m_ErrorCnt	= 0;	/// エラー数
	private Object								m_Assets;	/// アセット
	
	/// <summary>
	/// Shared by every loader; while it is set, each Update returns early until SystemDialog
	/// reports a result other than NONE.
	/// </summary>
	private static bool							s_DialogOpenFlag = false;
	
	public bool IsError()
	{
		return (AssetBundleManager_Local.ErrorType.None != m_Error);
	}
	
	public AssetBundleManager_Local.ErrorType GetError()
	{
		return m_Error;
	}

	public bool IsEnd()
	{
		return m_Done;
	}

	public int GetDataIndex()
	{
		return m_DataIndex;
	}
	
	public WWW GetWWW()
	{
		return m_WWW;
	}

	/// <summary>
	/// Hands the request to BMApplication's buffer instead of disposing it here; GetWWW returns
	/// null afterwards.
	/// </summary>
	public void UnloadWWW()
	{
		WWW www = m_WWW;
		if( null != www )
		{
            BMApplication.AddWWWDestroyBuffer( www );
		}
		m_WWW = null;
	}

	public Object GetAsset()
	{
		return m_Assets;
	}

	/// <summary>
	/// m_Done and m_ErrorCnt are not reset here, so once IsEnd is true, Update does no further work
	/// for this instance.
	/// </summary>
	public void StartLoad( int index, string url, bool allow_error, int ver, string prefab_name, bool dl_serverl )
	{
		m_AllowError = allow_error;
		m_Error = AssetBundleManager_Local.ErrorType.None;
		
		m_DataIndex = index;
		m_Counter = 0.0f;
		m_URL = url;
		m_Ver = ver;
		m_PrefabName = prefab_name;
		m_DLServer = dl_serverl;
		
		m_WWW = MakeWWW( url );
	}
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		if( s_DialogOpenFlag )
		{
			if( SystemDialog.RESULT.NONE != SystemDialog.GetResult() )
			{
				s_DialogOpenFlag = false;
			}
			else
			{
				return;
			}
		}

		if( m_Done )
		{
			return;
		}

		// Seconds since the current request was made; each retry resets it to zero.
		m_Counter += Time.deltaTime;
		
		if( null == m_WWW )
		{
			return;
		}
		
		
		AssetBundleManager_Local.ErrorType err = AssetBundleManager_Local.ErrorType.None;
		
		if( null != m_WWW.error )
		{
			err = AssetBundleManager_Local.ErrorType.ServerErr;
		}
		else if( m_WWW.isDone )
		{
			// ダウンロードが終わってるのに assetBundle が null の場合はエラー
			if( null == m_WWW.assetBundle )
			{
				err = AssetBundleManager_Local.ErrorType.ServerErr;
			}
			else if( 8 >= m_WWW.bytes.Length )
			{
				// タイムアウトでもサイズ小さいエラーになる
				err = AssetBundleManager_Local.ErrorType.ServerErr;
			}
		}
		else
		{
			// e.g. a request still running after 45.0 s of accumulated deltaTime is marked
			// Timeout.
			if( TIME_OUT_SEC < m_Counter )
			{
				err = AssetBundleManager_Local.ErrorType.Timeout;
			}
		}

		
		// エラー発生チェック
		if( AssetBundleManager_Local.ErrorType.None != err )
		{
			// キャッシュフレームの場合で上の判定に引っかかったら
			// キャッシュファイルが壊れてる可能性があるのでダウンロードサーバから持ってくるようにする。
			// StartupAssetBundleDownloader側でキャッシュ削除->ダウンロードの仕様上
			// 通らないかもしれない
			if( m_FromCache )
			{
				m_Counter = 0.0f;
				AssetBundleManager.DeleteLocalCache( System.IO.Path.GetFileNameWithoutExtension( m_URL ), -999 );
				
				if( m_DLServer )
				{
					m_WWW = AssetBundleManager_Local.MakeLocalWWW( m_URL );
				}
				else
				{
					m_WWW = AssetBundleManager.MakeWWW( true, m_URL, m_Ver );
				}
				m_FromCache = false;
			}
			// エラーフレーム
			else if( m_AllowError )
			{
				m_Error = err;
				m_Done = true;
			}
			// リトライフレーム
			else
			{
				// エラー数指定で一定回数エラーを返した場合、注意モーダルを開く処理を追加
				if( ERR_WARN_COUNT <= ( m_ErrorCnt += 1 ) )
				{
					m_ErrorCnt = 0;
					
					SystemDialog.Open( AllText.GetString( AllText.DialogueInfo ), AllText.GetString( AllText.NetworkEnvConfirm ) + m_URL );
					s_DialogOpenFlag = true;
				}
				
				m_Counter = 0.0f;
				
				
				if( m_DLServer )
				{
					m_WWW = AssetBundleManager_Local.MakeLocalWWW( m_URL );
				}
				else
				{
					m_WWW = AssetBundleManager.MakeWWW( true, m_URL, m_Ver );
				}
			}
		}
		// ダウンロード終了
		else if( m_WWW.isDone )
		{
			// キャッシュからのローカルではない場合
			if( !m_FromCache )
			{
				AssetBundleManager.SaveLocalCache( m_URL, m_Ver, m_WWW.bytes );
			}

			// アセットバンドルの読み込み
			// 中身のファイルの読み込みはコルーチンの関数で処理
			if( null != m_WWW.assetBundle )
			{
				// A null prefab name falls back to the bundle's main asset.
				if( null != m_PrefabName )
				{
					m_Assets = m_WWW.assetBundle.Load( m_PrefabName );
				}
				else
				{
					m_Assets = m_WWW.assetBundle.mainAsset;
				}
			}
			
			m_Done = true;
		}
	}


	private WWW MakeWWW( string URL )
	{
		// フラグが立ってる場合ローカルファイルから(ダウンロードサーバからコピーしていないものから探す。)
		// ないものをダウンロードサーバから。。。
		if( StartupAssetBundleDownloader.IsEnable() )
		{
			// キャッシュからのロード
			m_FromCache = true;
			
			if( AssetBundleManager.IsExistCache( URL, m_Ver ) )
			{
				return AssetBundleManager.MakeLocalCacheWWW( URL, m_Ver );
			}
			
			// サーバからのロード
			m_FromCache = false;
			
			// ダウンロードサーバからのロード
			if( m_DLServer )
			{
				return AssetBundleManager_Local.MakeLocalWWW( URL );
			}
			// 通常のサーバから
			return AssetBundleManager.MakeWWW( true, URL, m_Ver );

		}
		else
		{
			m_FromCache = false;
			if( m_DLServer )
			{
				return new WWW( AssetBundleManager_Local.MakeLocalURL( URL ) );
			}
		}
		
		// 上記でのリターンパスが出来なかったものはこっち！
		return AssetBundleManager.MakeWWW( true, URL, m_Ver );
	}
}
