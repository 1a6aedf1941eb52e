/*
 * Base component that runs one HTTP POST at a time, driven by a state machine in Update. A
 * subclass sets CodePath and a WWWForm, then calls ExecRequest. Update waits for network access,
 * builds the WWW through CreateWWW and the subclass's MAKE_URL, and checks the reply for
 * transport, server and maintenance errors. It then calls the success or error callback on a later
 * frame; unless auto_done is false, Done clears the form and CodePath, so each request must set
 * them again. A text cache in the temporary folder is also offered, named from an MD5 of the cache
 * version and URL.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

using LitJson;
using Mobage;

/* AppWebBase */
public abstract class AppWebBase : MonoBehaviour
{
	/// <summary>
	/// Compared with Time.deltaTime summed while in Wait, so it counts frame time, not wall-clock
	/// time.
	/// </summary>
	private const float TIME_OUT_SEC = 60.0f;				/* 通信タイムアウト時間 */
	
	public delegate void CallbackSuccessBase( string text );
	public delegate void CallbackErrorBase( int error_no );

	public enum NetworkState
	{
		None,				/* 待機中 */
		Connection,			/* 通信開始認可待ち */
		Wait,				/* 通信結果待ち */
		Success,			/* 成功 */
		Error,				/* 失敗 */
		Maintenance,		/* メンテナンス */
		PurchaseReady,		/* 購入Ｗｉｎｄｏｗ表示準備中 */
		ConfirmRetry,
	};
	
	// Error
	public enum ErrorType
	{
		None,
		Disconnect,
		Timeout,
		ServerErr,
		Maintenance,
		WWWClassErr,
		Platform,			// 購入関係
		
		Max,
	};

	/// <summary>
	/// Set by Done and cleared by ActivateExecRequest; with auto_done false it stays false after
	/// the callback until Done or CancelRequest runs.
	/// </summary>
	protected bool m_IsDone;			/* 終了フラグ */
	/// <summary>
	/// Holds an ErrorType value; 0 (None) means no error, which is what IsError tests.
	/// </summary>
	protected int m_ErrorNo;
	private WWWForm m_Form;				/* ポストパラメータ */
	private string m_CodePath;			/* スクリプトパス */

	private NetworkState m_NetworkState;
	/// <summary>
	/// False until the first ExecRequest, so before any request Update does nothing except a
	/// pending GC.
	/// </summary>
	private bool m_UserCallback;
	private bool m_AutoDone;
	private bool m_RequestGC;

	private CallbackSuccessBase m_CallbackSuccess;
	private CallbackErrorBase m_CallbackError;

	private string m_Response;

	private WWW m_Download;
	/// <summary>
	/// Seconds left before the next network check in the Connection state; set to 5 after a failed
	/// check.
	/// </summary>
	private float m_ConnectCheckInteral;
	private float m_TimeOutCnt;

	private bool m_RetryOnTimeout;
	private bool m_RetryOnError;
	private bool m_DispWWWError;
	
	class MaintenanceObj
	{
		public String	start_t			= null;
		public String	end_t			= null;
	};
	
	// 認証タイプ (Login.AuthType.***と一緒にする)
	private enum AuthType
	{
		None		= 0,
		Basic		= 1,
		OAuth		= 2,
	};
	/// <summary>
	/// Private and never reassigned in this class, so CreateWWW takes the Basic branch.
	/// </summary>
	private static AuthType g_AuthType = AuthType.Basic;
	
	/// <summary>
	/// The default -1 turns the cache off, because CreateCachePath fails while this is negative.
	/// </summary>
	public static int g_CacheVersion = -1;
	public static int CacheVersion
	{
		set
		{
			g_CacheVersion = value;
		}
	}

	public bool RetryOnTimeout
	{
		set { m_RetryOnTimeout = value; }
	}

	public bool RetryOnError
	{
		set { m_RetryOnError = value; }
	}

	public bool IsDone()
	{
		return m_IsDone;
	}

	public bool IsError()
	{
		return 0 != m_ErrorNo;
	}

	public string CodePath{
		get{ return(this.m_CodePath); }
		set{ this.m_CodePath = value; }
	}
	
	public WWWForm FormInfo{
		set{ this.m_Form = value; }
	}

	public bool DispWWWError{
		set{ this.m_DispWWWError = value; }
	}
	
	public void SetWWWForm( WWWForm form )
	{
		m_Form = form;
	}
	
	/// <summary>
	/// Does nothing if no form is set yet, so SetWWWForm or FormInfo must come first.
	/// </summary>
	public void AddField(string name, string val)
	{
		if( m_Form == null )
		{
			return;
		}

		m_Form.AddField(name, val);
	}

	public bool IsExecRequest()
	{
		return NetworkState.None != m_NetworkState;
	}

	public void SetStatePurchaseReady()
	{
		// Only moves from None, so a running request is not disturbed; ActivateExecRequest accepts
		// PurchaseReady as a start state.
		if( m_NetworkState == NetworkState.None )
		{
			m_NetworkState = NetworkState.PurchaseReady;
		}
	}

	/// <summary>
	/// Platform is 6, so IsError reports true afterwards until the next ExecRequest resets the
	/// number.
	/// </summary>
	public void SetPlatformError()
	{
		m_ErrorNo = (int)ErrorType.Platform;
	}
	
	protected void ActivateExecRequest()
	{
		m_IsDone = false;
		// Calling ExecRequest while another request is running sets Error instead of sending, so
		// the new error callback is called on the next Update.
		if( m_NetworkState != NetworkState.None &&
			m_NetworkState != NetworkState.PurchaseReady )
		{
			// 要求前処理が終わってから要求すること
			m_NetworkState = NetworkState.Error;
		}
		else
		{
			// Zero makes the first Update in Connection check the network at once.
			m_ConnectCheckInteral = 0.0f;
			m_NetworkState = NetworkState.Connection;
		}
	}

	// 処理結果の通知はこの関数の戻り値ではなく、callbackSuccess、callbackErrorで行う
	public bool ExecRequest(
		CallbackSuccessBase callback_success = null,
		CallbackErrorBase callback_error = null,
		bool auto_done = true )
	{
		m_UserCallback = true;
		m_CallbackSuccess = callback_success;
		m_CallbackError = callback_error;
		m_AutoDone = auto_done;
		// The error number and timeout counter are reset here, so a retry through ConfirmRetry
		// starts clean.
		m_ErrorNo = (int)ErrorType.None;

		m_TimeOutCnt = 0.0f;
		
		ActivateExecRequest();

    	return true;
	}

	/// <summary>
	/// Disposes an unfinished download and drops both callbacks so neither fires, then runs Done,
	/// leaving the component ready for a new request.
	/// </summary>
	public void CancelRequest() {
		if( null != m_Download ) {
			if (!m_Download.isDone) {
				m_Download.Dispose();
			}
			m_Download = null;
		}
		m_CallbackSuccess = null;
		m_CallbackError = null;
		Done();
	}

	private ErrorType CheckError( WWW www )
	{
		// Checks run in order: transport error, null text, HTML or error-prefixed text, then the
		// game_server_error protocol. Only text that passes all of them yields None.
		if( www.error != null )
		{
			Util.Log( www.error );
			// Androidの場合は処理が止まるのでダイアログを出す
			if( m_DispWWWError )
			{
				SystemDialog.Open("error", www.error);
			}
			return ErrorType.WWWClassErr;
		}
		else if( www.text == null )
		{
			return ErrorType.ServerErr;
		}
		else if( www.text.Contains("<html>") || 
			www.text.StartsWith("<br") ||
			www.text.StartsWith("err") )
		{
			Util.Log( www.text + " on " + CodePath );
			return ErrorType.ServerErr;
		}
		else if( www.text.StartsWith("game_server_error") )
		{
			// The limit of 3 keeps any '/' inside the trailing JSON; e.g.
			// "game_server_error/maintenance/{...}" splits into the prefix, "maintenance" and the
			// JSON.
			string[] data = www.text.Split( new char[] { '/' }, 3 );

			if( 2 <= data.Length )
			{
				string err_type = data[1];
				if( err_type.Equals("version") )
				{
					// The version and login_data cases only record the reason on ServerErrorScene
					// and still fall through to ServerErr.
					ServerErrorScene.SetErrorVersion();
				}
				else if( err_type.Equals( "maintenance" ) )
				{
					Util.Log( www.text );
					// Without a third part, the scene gets null start and end times.
					MaintenanceObj obj = ( 3 <= data.Length ) ? JsonMapper.ToObject<MaintenanceObj>( data[2] ) : new MaintenanceObj();
					ServerErrorScene.SetErrorMaintenance( obj.start_t, obj.end_t );
					return ErrorType.Maintenance;
				}
				else if( err_type.Equals( "login_data" ) )
				{
					ServerErrorScene.SetErrorLoginData();
				}
			}

			return ErrorType.ServerErr;
		}

		return ErrorType.None;
	}

	protected void Update()
	{
		// A GC request runs on the next frame even when no request is active.
		if( m_RequestGC )
		{
			GC.Collect();
			m_RequestGC = false;
		}

		if( ! m_UserCallback )
		{
			return;
		}

		switch( m_NetworkState )
		{
		case NetworkState.Connection:
			if( 0.0f < m_ConnectCheckInteral )
			{
				m_ConnectCheckInteral -= Time.deltaTime;
			}
			else
			{
				// When the network is unavailable, the disconnect dialog is shown and the check
				// repeats every 5 seconds; the request is not abandoned here.
				if( NetUtil.IsNetAvailable() )
				{
					m_NetworkState = NetworkState.Wait;
					// A request with no form still posts, because CreateWWW adds the login fields
					// to it.
					if( m_Form == null )
					{
						m_Form = new WWWForm();
					}
					m_Download = this.CreateWWW( m_CodePath, m_Form );
				}
				else
				{
					DisconnectDialog.ShowReq(DisconnectDialog.MsgType.Disconnection);
					m_ConnectCheckInteral = 5.0f;
				}
			}
			break;
			
		case NetworkState.Wait:
			m_TimeOutCnt += Time.deltaTime;

			if( m_Download.isDone )
			{
				ErrorType error_type = CheckError( m_Download );
				// The Maintenance state has no case below, so no callback runs from it and the
				// state is not reset to None here.
				if( error_type == ErrorType.Maintenance ) {
					m_NetworkState = NetworkState.Maintenance;
				} else if( error_type == ErrorType.None ) {
					m_NetworkState = NetworkState.Success;
					m_Response = m_Download.text;
				} else {
					// メッセージダイアログで「リトライ」ボタンを押したら同じエラーでもリトライ送信をする場合は下記関数を通す
					if( m_RetryOnError ) {
						DisconnectDialog.ShowReq(DisconnectDialog.MsgType.ErrorRetry);
						// m_ErrorNo is not set on this path; the same request is sent again once
						// the dialog closes.
						m_NetworkState = NetworkState.ConfirmRetry;
					} else {
						m_ErrorNo = (int)error_type;
						m_NetworkState = NetworkState.Error;
					}
				}
			}
			else
			{
				if( TIME_OUT_SEC < m_TimeOutCnt )
				{
					// The unfinished download is disposed and cleared before the state leaves
					// Wait, so it cannot complete later.
					m_Download.Dispose();
					m_Download = null;
					// メッセージダイアログで「リトライ」ボタンを押したら同じエラーでもリトライ送信をする場合は下記関数を通す
					if( m_RetryOnError || m_RetryOnTimeout ) {
						DisconnectDialog.ShowReq(DisconnectDialog.MsgType.TimeoutRetry);
						m_NetworkState = NetworkState.ConfirmRetry;
					}
					else {
						DisconnectDialog.ShowReq(DisconnectDialog.MsgType.Timeout);
						m_ErrorNo = (int)ErrorType.Timeout;
						m_NetworkState = NetworkState.Error;					
					}
				}
			}
			break;
			
		case NetworkState.ConfirmRetry:
			if( DisconnectDialog.IsClose() )
			{
				// Set to None first because ActivateExecRequest will not start from ConfirmRetry;
				// the form and CodePath of the failed attempt are reused.
				m_NetworkState = NetworkState.None;

				// 非通信中だったらリクエスト
				ExecRequest( m_CallbackSuccess, m_CallbackError, m_AutoDone );
			}
			break;

		case NetworkState.Error:
			if( m_CallbackError != null )
			{
				// 通知しなければならないけれど、通信失敗では中断しない方が良いという
				// パターンにも対応する為に、この状態でも通知を行う
				m_CallbackError( m_ErrorNo);
			}
			// Done runs after the callback, so CodePath and the form are still set while the
			// callback runs.
			if( m_AutoDone )
			{
				Done();
			}

			m_NetworkState = NetworkState.None;
			break;

		case NetworkState.Success:
			if( m_CallbackSuccess != null )
			{
				m_CallbackSuccess( m_Response );
			}
			if( m_AutoDone )
			{
				Done();
			}
			m_NetworkState = NetworkState.None;
			break;
		}
	}

	protected void RequestGC()
	{
		m_RequestGC = true;
	}

	protected bool IsConnectEnable()
	{
		// A UserID below 0 means no valid user.
		return 0 <= UserStatus.systemInfo.UserID;
	}

	/* URL作成 */
	protected abstract string MAKE_URL( string path );
	
	protected WWW CreateWWW( string path, WWWForm form ) {
		// The query string carries the user and platform ids, e.g. user 42 gives
		// "?ACLUID=42&ACLPID=" followed by the platform id.
		string	url = MAKE_URL(path);
		url += "?ACLUID=" + UserStatus.systemInfo.UserID + "&ACLPID="+PlatformAccountManager.GetPlatformID();
		
		// Copied from the form before the login fields are added; the Basic branch then adds
		// Authorization to this copy.
		Dictionary<string, string> headers = HashtableExtensions.ToDictionary(form.headers);

		// ゲームサーバー認証
		form.AddField("SERVER_VER", GameGlobalObj.SERVER_VERSION);			// アプリケーションバージョン
		form.AddField("LOGIN_ID", UserStatus.systemInfo.UserID);			// ユーザID
		form.AddField("LOGIN_KEY", UserStatus.systemInfo.LoginKey);			// 端末固有のキー
		form.AddField("deviceos", "android");

		// 認証
		switch( g_AuthType )
		{
		// The credentials string from AppWeb is ASCII-encoded and then Base64-encoded, as Basic
		// authentication requires.
		case AuthType.Basic:
			// BASIC認証
			headers["Authorization"] = "Basic "+System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(AppWeb.WEB_AuthCode));
			break;
			// This branch replaces the header dictionary with the one built from the URL and form.
			case AuthType.OAuth:
			// OAuth認証
			headers = COAuthMelletia.CreateOAuthPOST( url, form );
			break;
		}

		return new WWW( url, form.data, headers);
	}

	/* 終了 */
	protected void Done()
	{
		// Clears the form and CodePath, so a subclass must set both again before its next
		// ExecRequest.
		m_IsDone = true;
		m_NetworkState = NetworkState.None;
		m_Form = null;
		m_CodePath = null;
	}
	
	protected bool DataIsNull(string Data, int Size)
	{
		// A Size above 1 counts as data present without looking at the text; otherwise the text
		// decides.
		if( 1 < Size )
			return false;
		
		if( this.DataIsNull(Data) )
			return true;
		
		return false;
	}
	
	protected bool DataIsNull(string Data)
	{
		// Data must not be null; after trimming whitespace, "0", "null" or an empty string count
		// as no data.
		String	tempData = Data.Trim(new char[] { ' ', '\n', '\r', '\t' });
		
		if( tempData.CompareTo("0") == 0 )
			return true;
	
		if( tempData.CompareTo("null") == 0 )
			return true;
		
		if( tempData.CompareTo(String.Empty) == 0 )
			return true;

		return false;
	}

	// キャッシュ格納先フォルダ作成
	protected bool CreateCachePath(out string cache_path, out string fname_body, out string fname_name, out string fname_full_path, string uri_full_path)
	{
		// Fails when the temporary path is empty or the cache version is negative, which is the
		// default until CacheVersion is set.
		int cache_version = g_CacheVersion;
		string app_temporary_path = BMApplication.temporaryCachePath;
		if (string.IsNullOrEmpty(app_temporary_path) || cache_version < 0)
		{
			cache_path = null;
			fname_body = null;
			fname_name = null;
			fname_full_path = null;
			return false;
		}

		// new Uri throws for a relative or malformed string.
		Uri uri = new Uri( uri_full_path );
		
		if ((Uri)null == uri)
		{
			cache_path = null;
			fname_body = null;
			fname_name = null;
			fname_full_path = null;
			return false;
		}
		
		cache_path = app_temporary_path;
		fname_body = Path.GetFileNameWithoutExtension( uri.AbsolutePath );
		
		MD5CryptoServiceProvider MD5 = new MD5CryptoServiceProvider();
		// The hash input is the version text followed by the full URL in UTF-16. E.g. version 3
		// and a URL ending in "GetEvent.php" give "GetEvent_" plus 32 hex digits plus ".txt", and
		// a new version gives a different name.
		MD5.ComputeHash(Encoding.Unicode.GetBytes( cache_version.ToString( ) + uri_full_path));
		StringBuilder strBuilder =	new StringBuilder();
		
		if((StringBuilder)null == strBuilder)
		{
			cache_path = null;
			fname_body = null;
			fname_name = null;
			fname_full_path = null;
			return false;
		}
		
		foreach (byte hs in MD5.Hash)
		{
			strBuilder.Append(hs.ToString("x2"));
		}
		fname_name = fname_body + "_"  + strBuilder.ToString() + ".txt";
		fname_full_path = cache_path + "/" + fname_name;
		return true;
	}
	
	protected bool CreateCachePath(out string fname_full_path, string uri_full_path)
	{
		string cache_path;
		string fname_body;
		string fname_name;
		
		bool ret;
		ret = CreateCachePath(out cache_path, out fname_body, out fname_name, out fname_full_path, uri_full_path);
		return ret;
	}
	
	// キャッシュ読み込み
	public string ReadCacheText(string path)
	{
		string url = MAKE_URL(path);

		// キャッシュを探す
		string	cache_path;
		string	fname_body;
		string	fname_name;
		string	fname_full_path;
		string	read_text	= null;
		
		if( ! CreateCachePath(out cache_path, out fname_body, out fname_name, out fname_full_path, url) )
		{
			return null;
		}
	
		// Matches every file whose name starts with the body, which includes files left from older
		// versions of the same entry.
		string[] find_files = Directory.GetFiles( cache_path, fname_body + "*" );
		if( find_files != null )
		{
			try
			{
				bool find = false;
				// If ParamDataVersion reports a cache load error, every matching file is deleted;
				// otherwise every match except the current name is deleted.
				for( int i = 0; i < find_files.Length; ++i )
				{
					// キャッシュフォルダにあるファイルのバージョンが合わなかったら削除
					if( ParamDataVersion.CheckCacheLoadError() )
					{
						// ゲーム起動中にバージョンチェックに失敗しているのでデータがない
						File.Delete( find_files[i] );
					}
					else {
						if( Path.GetFileName(find_files[i]) == fname_name )
						{
							// 一致するキャッシュファイルがあった
							find = true;
						}
						else
						{
							// 古いキャッシュファイルは削除しておく
							File.Delete( find_files[i] );
						}
					}
				}
				// キャッシュがあったので読む
				if( find )
				{
					// Text that fails Util.CheckValidJson is returned as null, but the file stays
					// on disk.
					read_text = File.ReadAllText( fname_full_path, Encoding.UTF8 );
					if( ! Util.CheckValidJson( read_text ) )
					{
						read_text = null;
					}
					Util.Log( "ReadCacheText " + fname_full_path );
				}
			}
			catch(Exception )
			{
				// Any I/O error while deleting or reading returns null, so callers treat it as a
				// cache miss.
				Util.Log( "ReadCacheText Exceptioin" );
				return null;
			}
		}
		
		return read_text;
	}
	
	// キャッシュ書き出し
	public void WriteCacheText(string path, string text_body)
	{
		// Uses the same MAKE_URL and naming rule as ReadCacheText, so a later read finds this
		// file; nothing is written while the cache version is negative.
		string url = MAKE_URL(path);
		
		// キャッシュフォルダ作成
		string	fname_full_path;
		if( CreateCachePath( out fname_full_path, url ) )
		{
			try
			{
				File.WriteAllText( fname_full_path, text_body );
				Util.Log( "WriteCacheText " + fname_full_path );
			}
			catch( Exception )
			{
				// Write failures are logged and otherwise ignored.
				Util.Log( "WriteCacheText Exception" );
			}
		}
	}

	/// <summary>
	/// Shared error callback: logs the code, hides the busy indicator and loads HomeMain unless
	/// that scene is already loaded.
	/// </summary>
	public static void CommonCallbackErrorToReturnHome(int error_no) {
		Util.Log(error_no);
		CircleIndicator.SetEnable(false);

		const string home_scene = "HomeMain";
		// ダブりガードしているので下記で。
		if(BMApplication.GetLoadedLevenName() != home_scene) {
			BMApplication.LoadLevel(home_scene);
		}
	}
}
