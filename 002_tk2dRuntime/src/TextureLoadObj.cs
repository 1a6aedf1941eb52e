/*
 * Loads one texture for TextureDownloader, preferring the local cache file and falling back to the
 * server. StartLoad builds the first WWW, and Update then polls it each frame. An error, a missing
 * texture, 8 bytes or fewer, or more than TIME_OUT_SEC count as failure, and the loader then
 * switches to the network, retries or ends with an error. On success, a network result is saved to
 * the cache and the texture is kept for the owner, which reads it once IsEnd is true.
 */
using UnityEngine;

public class TextureLoadObj : MonoBehaviour {
	private enum State {
		Wait,
		Download,
		Done,
	};
	
	private const float TIME_OUT_SEC		= 45.0f;

	private	TextureDownloader.ErrorType m_Error;
	private	string						m_URL;
	private WWW							m_WWW;
	private int							m_Ver;
	private bool						m_Done;
	private bool						m_FromCache;
	private bool						m_AllowError;
	private float						m_Counter;
	private Texture						m_Texture;
	private eServerType 				m_Server;
	
	private int							m_DataIndex = -1;
	
	
	/// <summary>
	/// エラーかどうかチェック
	/// </summary>
	public bool IsError() {
		return ( TextureDownloader.ErrorType.None != m_Error );
	}
	
	/// <summary>
	/// エラー情報を取得
	/// </summary>
	public	TextureDownloader.ErrorType GetError() {
		return m_Error;
	}
	
	/// <summary>
	/// 終了したかチェック
	/// </summary>
	/// <returns></returns>
	public bool IsEnd() {
		return m_Done;
	}

	public int GetDataIndex() {
		return m_DataIndex;
	}
	
	public WWW GetWWW() {
		return m_WWW;
	}
	
	/// <summary>
	/// The WWW is passed to BMApplication.AddWWWDestroyBuffer instead of being disposed here.
	/// </summary>
	public void UnloadWWW() {
		
		WWW tmp_www = m_WWW;
		if( null != tmp_www ) {
			BMApplication.AddWWWDestroyBuffer(tmp_www);
		}
		
		m_WWW = null;
	}
	
	public Texture	GetTexture() {
		return m_Texture;
	}
	
	/// <summary>
	/// ロードを開始する
	/// </summary>
	public	void	StartLoad(int index, string url, bool allow_error, int ver, string prefab_name, eServerType Server) {

		m_AllowError = allow_error;

		
		m_Error		= TextureDownloader.ErrorType.None;
		m_DataIndex	= index;
		
		m_Counter	= 0;
		
		m_URL		= url;
		m_Ver		= ver;
        // m_Ver and m_Server must be set before MakeWWW, which uses them for the cache lookup and
        // the request.
        m_Server    = Server;
		
		m_WWW		= MakeWWW(url);
		
	}
	
	void Start () {
		
	}
	
	void Update () {
		
		if( m_Done ) {
			return ;
		}

		// Time.deltaTime is scaled by Time.timeScale, so the timeout does not advance while
		// TimeScale has stopped time.
		m_Counter += Time.deltaTime;
		
		if( null == m_WWW ) {
			return;
		}
		
		
		
		TextureDownloader.ErrorType error_flag = TextureDownloader.ErrorType.None;
		
		if( m_WWW.error != null ) {
			error_flag = TextureDownloader.ErrorType.ServerErr;
		}
		else if( m_WWW.isDone ) {
			if( null == m_WWW.textureNonReadable ) {
				error_flag = TextureDownloader.ErrorType.ServerErr;
			}
			else {
				if( 8 >= m_WWW.bytes.Length ) {
					error_flag = TextureDownloader.ErrorType.ServerErr;
				}
			}
		}
		else if( TIME_OUT_SEC < m_Counter ) {
			error_flag = TextureDownloader.ErrorType.Timeout;
		}
		
		
		
		if( TextureDownloader.ErrorType.None != error_flag ) {
			// A bad cache file is not fatal: the same texture is requested from the server with a
			// fresh timer.
			if( m_FromCache ) {
				m_Counter	= 0;
				m_WWW		= TextureDownloader.MakeWWW( true, m_URL, m_Ver, m_Server );
				m_FromCache	= false;
			}
			else {
				// Only a caller that allowed errors gets an end state; otherwise the request is
				// repeated until it succeeds.
				if( m_AllowError ) {
					m_Error	= error_flag;
					m_Done	= true;
				}
				else {
					m_Counter	= 0;
					m_WWW		= TextureDownloader.MakeWWW( true, m_URL, m_Ver, m_Server );
				}
			}
		}
		else if( m_WWW.isDone ) {
			
			// Only network results are written, so a cache hit is not saved again.
			if( false == m_FromCache ) {
				TextureDownloader.SaveLocalCache(m_URL, m_Ver, m_WWW.bytes, m_Server);
			}
			
			if( null != m_WWW.textureNonReadable ) {
				m_Texture	= m_WWW.textureNonReadable;
			}
			
			m_Done = true;
		}
	}
	
	
	private WWW MakeWWW(string URL) {
		
		// Set before the lookup and cleared only when no cache file exists.
		m_FromCache = true;
		
		if( TextureDownloader.IsExistCache( URL, m_Ver, m_Server ) ) {
			return TextureDownloader.MakeLocalCacheWWW(URL, m_Ver, m_Server);
		}
		
		m_FromCache = false;
		return TextureDownloader.MakeWWW( true, URL, m_Ver, m_Server );
	}
	
	
}
