using UnityEngine;
using System.Collections;

///#######################################################
/**
    アセットバンドルをロードして、中に入っているPrefabを取得する

 ロードしたいとき:
	StartDownload( URL, prefab_name ); 
 
*/
///#######################################################
public class AssetBundleLoader : MonoBehaviour
{
	/// メンバー変数
	private string           	m_URL;                  // ロードするアセットバンドルのURL
	private string           	m_PrefabName;           // アセットバンドルから読み出すプレファブの名前
	private GameObject			m_Asset;                // ロードしたアセットのインスタンス
	private bool             	m_LoadComplete;         // ロードが終わったかどうか
    private bool                m_Error;                // 失敗したかどうか
    /// <summary>
    /// When set, the coroutine skips the prefab read and finishes with a null asset, but still
    /// records the size.
    /// </summary>
    private bool				m_DontLoadFromStrage;	// アセットバンドルからプレファブを読み込まないかどうか
	
    // Load Asset のデータサイズを取得
    private WWW m_WWW = null;
    private int m_Size = 0;
    
	#region Property
	///#######################################################
	///GetAssetでアセットを取得する前に、ファイルからデータを
	///読み込むかどうか
	///
	/// sets:
	///   v (bool) true:ファイルから読み込まない false:ファイルから読み込む
	///#######################################################
	public bool DontLoadFromStrage
	{
		set
		{
			m_DontLoadFromStrage = value;
		}
	}
	#endregion
	
	
	///#######################################################
	/// ロードを開始する
	///
	///args:
	///   url (string)  アセットバンドルのURL
	///   prefab_name (string)  アセットバンドルに登録されているプレファブの名前
	///#######################################################
	public void StartDownload(string url, string prefab_name)
	{
        // Ignored once an asset has been loaded, or when either argument is null or empty; in
        // those cases the flags are left as they were.
        if (null != m_Asset) 
        {
            return;
        }

		if (string.IsNullOrEmpty(url))
		{
			return;
		}
		else if (string.IsNullOrEmpty(prefab_name))
		{
			return;
		}
		
		// パラメータを設定する
		m_URL           = url;
		m_PrefabName    = prefab_name;
		
		// ロードフラグのクリア
		m_LoadComplete  = false;
        m_Error = false;
        m_Size = 0;
		
		// コルーチンの呼び出し。コルーチンとは簡単に言えば非同期で処理を行う専用の物だと思えば良い。
		StartCoroutine(DeployCoroutine());
	}
	
	
	///##################################################
	///
	/// Loadが完了したかどうかを返す
	///
	/// returns : (bool) 完了している場合true 完了してない場合はfalse
	///##################################################
	public bool IsLoadComplete()
	{
		return m_LoadComplete;
	}
	
	
	///##################################################
	///
	/// プレファブを返す
	///
	/// returns (GameObject) プレファブ データの取得ができなかった場合はnull Load作業が完了していない場合はnull
	///##################################################
	public GameObject GetAsset()
	{
		return m_Asset;
	}
	
    public int Size
    {
        get
        {
            return m_Size;
        }
    }
    
    ///##################################################
    ///
    /// アセットバンドルを削除 
    ///
    ///##################################################
	public void DestroyAsset()
	{
        // Unload(true) also destroys the objects already loaded from the bundle, and it runs only
        // while a bundle is held.
        if (null != m_WWW && m_WWW.assetBundle)
        {
            m_WWW.assetBundle.Unload(true);
            m_WWW = null;
        }
    }
	
    ///##################################################
    ///
    /// 失敗したかどうかを返す
    ///
    ///##################################################
    public bool isError
    {
        get
        {
            return m_Error;
        }
    }
	
    ///##################################################
    ///
    /// 解凍する処理を指定したディレクトリ以下からSendMessage関数で呼び出した場合、
    /// なんらかの原因で失敗すると今まで処理していた関数がキャンセルされてしまうので
    /// Coroutine#で処理を行う
    ///
    ///##################################################
	private IEnumerator DeployCoroutine()
	{
        WWW www = MakeWWW(m_URL); // アセットバンドルをダウンロード httpから始まらないURLならローカルから
		
        m_WWW = www;
        // Suspends the coroutine until the download has finished, whether or not it succeeded.
        yield return www;

        // On an error path m_LoadComplete stays false, so a caller that polls only IsLoadComplete
        // waits forever and must check isError as well.
        if (null == www)
        {
              Util.Log("file not found.");
              m_Error = true;
			  yield break;
        }

		if (m_DontLoadFromStrage)
		{
			m_Asset = null;
		}
		else
		{
			// アセットバンドルからプレファブ(GameObject)を取得する際は、この２行のように取得する
			AssetBundle ab = www.assetBundle;
			if (null == ab)
			{
				Util.Log("download asset bundle error .   " + m_URL);
				m_Error = true;
				yield break;
			}
			// Loads by name, restricted to GameObject; if no such object exists, the as-cast
			// leaves m_Asset null, yet the load is still reported as complete.
			AssetBundleRequest req = ab.LoadAsync(m_PrefabName, typeof(GameObject));
			yield return req;
			m_Asset = req.asset as GameObject;
		}
        // Read only on the success paths, so Size stays 0 after an error.
        m_Size = www.size;
		
			// 読み込みが完了したことを知らせるフラグ
		m_LoadComplete = true;
	}
	
    ///##################################################
    ///
    /// Local(オフライン)か Server(オンライン)から取得する
    /// URLがhttpから始まるならOnlineにする
    ///
    ///##################################################
	private WWW MakeWWW(string url)
	{
		// The check is case-sensitive and also matches "https".
		if (url.StartsWith("http")) // http から始まるURLならサーバからロード
        {
			WWWForm form = new WWWForm();
			// Gives the form body data, so the request goes out as a POST that carries the form's
			// headers.
			form.AddField("64756D6D79", 0);
			// ToDictionary turns the form's Hashtable headers into the string dictionary that this
			// WWW constructor takes.
			var headers = form.headers.ToDictionary(); //Hashtable→Dicitonary 
			// The auth code is ASCII-encoded, then Base64-encoded, and it replaces any
			// Authorization entry already in the headers.
			headers["Authorization"] = "Basic " + System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(AppWeb.WEB_AuthCode));
			return new WWW(url, form.data, headers);
		}
		else
		{
		    return new WWW(url); // filename
		}
	}
}
