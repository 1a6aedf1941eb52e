/*
 * Loads a JSON list of resource entries once, through an AppWeb request on a GameObject that
 * survives scene loads, and indexes the entries by resource name for static lookups. Initialize
 * creates the single instance, and its constructor starts the request. InfoSuccess fills the table
 * and sets the flag that IsLoaded reports. GetPath and GetKeyTbl give empty results until the
 * instance exists and the entry is present.
 */
using UnityEngine;
using System.Collections;


///#########################################################
/**<	ABResource形式のデータ情報
*/
///#########################################################
public class ABResourceData
{
	public string rn;		/// リソース名
	public string p;		/// AB格納パス
	public int v;			///	バージョン
	
	/// Json変換用
	public override string ToString()
	{
		// Values are concatenated in as they are, e.g. rn "a", p "b", v 3 gives
		// {"rn":"a","p":"b","v":3}.
		return "{" + "\"rn\":\"" + rn + "\"" + ",\"p\":\"" + p + "\"" + ",\"v\":" + v + "}";
	}
}

public class ABResourceDataBase
{
	private static ABResourceDataBase s_Inst = null;
	
	
	private GameObject m_Object;
	private AppWeb m_AppWeb;
	/// <summary>
	/// Keyed by rn; an entry whose rn repeats replaces the earlier one.
	/// </summary>
	private Hashtable m_Hashtbl = new Hashtable();
	private bool m_Success;
	
	
	private ABResourceDataBase()
	{
		m_Object = new GameObject( "ABResourceDataBase" );
		if( null == m_Object )
		{
			return;
		}
			
		/// 永続オブジェクトに指定する
		GameObject.DontDestroyOnLoad( m_Object );
			
		/// リソースバージョン情報getへ
		m_AppWeb = m_Object.AddComponent<AppWeb>();
		if( m_AppWeb )
		{
			// Stays false until InfoSuccess runs; the error callback only logs, so after a failed
			// request IsLoaded keeps returning false.
			m_Success = false;
			m_AppWeb.CodePath = "Data/ABResource.txt";
			WWWForm wwwf = new WWWForm();
			m_AppWeb.SetWWWForm( wwwf );
			m_AppWeb.ExecRequest( InfoSuccess, InfoError, true );
		}
	}
	
    /// <summary>
    /// Only the first call creates the instance and starts the request; later calls do nothing,
    /// even if that request failed.
    /// </summary>
    public static void Initialize()
    {
        if (null != s_Inst)
        {
            return;
        }

        s_Inst = new ABResourceDataBase();
    }
	public static bool IsLoaded()
	{
		if( null == s_Inst )
		{
			return false;
		}
		
		return s_Inst.m_Success;
	}
	
	
	///##################################################
	/**	リソース名を指定して、URLを取得する
		@param[in] resname リソース名
		@return URLパスを返す
	*/
	///##################################################
	public static string GetPath( string resname )
	{
		if( null == s_Inst )
		{
			return string.Empty;
		}
		
		// The as-cast gives null for a name that is not in the table, which becomes an empty
		// string.
		ABResourceData info = s_Inst.m_Hashtbl[resname] as ABResourceData;
		if( null == info )
		{
			return string.Empty;
		}
		
		return info.p;
	}
	
	///##################################################
	/**	登録されている文字列キーをすべて
		取得する
		@return 文字列配列を返す。
	*/
	///##################################################
	public static string[] GetKeyTbl()
	{
		if( null == s_Inst || null == s_Inst.m_Hashtbl )
		{
			return new string[0];
		}
		
		// Keys come in hashtable enumeration order, not in the order of the downloaded list.
		string[] ret = new string[s_Inst.m_Hashtbl.Count];
		int index = 0;
		foreach( DictionaryEntry e in s_Inst.m_Hashtbl )
		{
			ret[index++] = e.Key as string;
		}
		return ret;
	}
	
	
	///=========================================
	/// コールバック
	///=========================================
	///	正常
	private void InfoSuccess( string text)
	{
		ABResourceData[] infos = LitJson.JsonMapper.ToObject<ABResourceData[]>(text);
		foreach( ABResourceData info in infos )
		{
			m_Hashtbl[info.rn] = info;
		}
		
		m_Success = true;
	}
	
	///	エラー
	private void InfoError( int err_no )
	{
		Util.Log( err_no.ToString() );
	}
}
