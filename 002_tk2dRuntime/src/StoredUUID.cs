/*
 * Keeps a UUID in PlayerPrefs, with its string hash code stored under a second key. Load reports
 * one of three outcomes: loaded, invalid (empty or hash mismatch), or neither when either key is
 * missing. Save writes both keys.
 */
using UnityEngine;

public class StoredUUID {
	private static string g_uuid_key = "behav_cnt_xxx";
	private static string g_uuid_hashcode = "hc_action_cnt_xxx";

	private string	m_UUID			= null;
	private bool	m_IsLoaded		= false;
	private bool	m_ErrorID		= false;

	public string uuid{ get{ return m_UUID; } }
	public string uuid_top_token {
		get {
			if ( null == m_UUID ) {
				return string.Empty;
			}
			// The text before the first hyphen; for a GUID string that is its first eight hex
			// digits.
			return m_UUID.Split( '-' )[0];
		}
	}

	public bool IsLoaded(){ return m_IsLoaded; }
	public bool IsInvalidUUID(){ return m_ErrorID; }

	//LOADの際に、uuid が保存されているかどうかチェックしてください.
	public void Load() {
		// Cleared so that a repeated Load reflects only the values stored now.
		m_ErrorID = false;
		//uuidをローカルに保存してあるかどうか
		if ( !PlayerPrefs.HasKey( g_uuid_key ) ) {
			//保存してない
			return;
		}

		if ( !PlayerPrefs.HasKey( g_uuid_hashcode ) ) {
			return;
		}

		string _uuid = PlayerPrefs.GetString( g_uuid_key );
		int _hashcode = PlayerPrefs.GetInt( g_uuid_hashcode );

		if ( CheckValidUUID( _uuid, _hashcode ) ) {
			m_UUID   = _uuid;
			m_IsLoaded = true;
		}
		else {
			m_ErrorID = true;
		}
	}

	//uuidの作成
	public void Make() {
		m_UUID = UUID.Make();
	}

	public void Save() {
		PlayerPrefs.SetString( g_uuid_key, m_UUID );
		// The hash is stored beside the string so Load can detect a changed value.
		PlayerPrefs.SetInt( g_uuid_hashcode, m_UUID.GetHashCode() );
		PlayerPrefs.Save ();
	}

	//まだテストで.
	public void Delete() {
		PlayerPrefs.DeleteKey( g_uuid_key );
	}

	//ロード完了したかどうかのチェック変数
	private void Awake() {
		m_UUID = null;
		m_IsLoaded = false;
	}

	//有効な UUID 文字列かどうかチェック.
	private bool CheckValidUUID( string id, int hc ) {
		if ( string.IsNullOrEmpty( id ) ) {
			return false;
		}
		if ( hc != id.GetHashCode() ) {
			return false;
		}
		return true;
	}
}
