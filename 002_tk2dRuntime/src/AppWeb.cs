/*
 * Picks the server endpoints for web requests from a fixed table selected by GameGlobalObj.Server,
 * and builds request URLs from them. Each static property reads one field of the table entry whose
 * index is the current enum value. Changing GameGlobalObj.Server at run time therefore redirects
 * every later request. MAKE_URL joins the game server, the script folder and a request path.
 * AppWebBase calls it when it creates a WWW or a cache file name, and subclasses may override it
 * to point at another folder.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Security.Cryptography;

/* AppWeb */
public class AppWeb : AppWebBase
{
	/// <summary>
	/// Members from LOCAL to RELEASE are cast to int and used as indexes into s_Settings, so their
	/// order must match the table rows; NONE (-1) has no table entry.
	/// </summary>
	public enum Server {
		LOCAL,
		DEVELOP,
		SP5_DEV,
		SP5_DEV_REL,
		WEB00,
		RELEASE,
		NONE = -1,
	};

	/// <summary>
	/// One row of endpoint data: game server and download server base URLs ending in a slash, the
	/// script folder appended to the game server, the user:password strings that CreateWWW turns
	/// into a Basic authentication header, and the admin page base.
	/// </summary>
	class ServerSetting {
		public string server_name			= string.Empty;		// ゲームサーバ
		public string SCRIPT_DIR_NAME		= string.Empty;		// php格納フォルダ名
		public string WEB_AuthCode			= string.Empty;		// BASIC認証用
		public string DL_server				= string.Empty;		// UnityWebDL用ゲームサーバー名
		public string DL_AuthCode			= string.Empty;		// UnityWebDL用Basic認証
		public string PUB_server			= string.Empty;		// 管理ページサーバ

		public ServerSetting(
			string _server_name,
			string _SCRIPT_DIR_NAME,
			string _WEB_AuthCode,
			string _DL_server,
			string _DL_AuthCode,
			string _PUB_server
		)
		{
			server_name = _server_name;
			SCRIPT_DIR_NAME = _SCRIPT_DIR_NAME;
			WEB_AuthCode = _WEB_AuthCode;
			DL_server = _DL_server;
			DL_AuthCode = _DL_AuthCode;
			PUB_server = _PUB_server;
		}
	};

	/// <summary>
	/// Rows are in enum order, LOCAL first and RELEASE last; adding a server means adding an enum
	/// member and a row at the same position.
	/// </summary>
	static ServerSetting[] s_Settings =
	{
		new ServerSetting(
		"http://localhost/",				// server_name
		"appli/bm/php/",					// SCRIPT_DIR_NAME
		"WEB_USER:WEB_PASSWORD",			// WEB_AuthCode
		"http://localhost/",				// DL_server
		"WEB_USER:WEB_PASSWORD",			// DL_AuthCode
		"http://localhost/appli/bm/html/" // PUB_server
		),
		new ServerSetting(
		"http://203.0.113.10/",				// server_name
		"appli/bm/php/",					// SCRIPT_DIR_NAME
		"WEB_USER:WEB_PASSWORD",			// WEB_AuthCode
		"http://203.0.113.10/",				// DL_server
		"WEB_USER:WEB_PASSWORD",			// DL_AuthCode
		"http://203.0.113.10/appli/bm/html/" // PUB_server
		),
		new ServerSetting(
		"http://192.168.1.251/",			// server_name
		"appli/bm/php/",					// SCRIPT_DIR_NAME
		"WEB_USER:WEB_PASSWORD",			// WEB_AuthCode
		"http://192.168.1.251/",			// DL_server
		"WEB_USER:WEB_PASSWORD",			// DL_AuthCode
		"http://192.168.1.251/appli/bm/html/" // PUB_server
		),
		new ServerSetting(
		"http://192.168.1.251/",			// server_name
		"appli/bm/php_rel/",				// SCRIPT_DIR_NAME
		"WEB_USER:WEB_PASSWORD",			// WEB_AuthCode
		"http://192.168.1.251/",			// DL_server
		"WEB_USER:WEB_PASSWORD",			// DL_AuthCode
		"http://192.168.1.251/appli/bm/html/" // PUB_server
		),
		new ServerSetting(
		"http://203.0.113.20/",				// server_name
		"appli/bm/php_rel/",				// SCRIPT_DIR_NAME
		"WEB_USER:WEB_PASSWORD",			// WEB_AuthCode
		"http://dl.game.example/",			// DL_server
		"DL_USER:DL_PASSWORD",				// DL_AuthCode
		"http://pub.game.example/appli/bm/html/" // PUB_server
		),
		new ServerSetting(
		"http://web.game.example/",			// server_name
		"appli/bm/php_rel/",				// SCRIPT_DIR_NAME
		"WEB_USER:WEB_PASSWORD",			// WEB_AuthCode
		"http://dl.game.example/",			// DL_server
		"DL_USER:DL_PASSWORD",				// DL_AuthCode
		"http://pub.game.example/appli/bm/html/" // PUB_server
		),
	};

	/// <summary>
	/// Each getter indexes the table again on every read, so values follow the current
	/// GameGlobalObj.Server rather than the value at startup.
	/// </summary>
	public static string server_name { get { return s_Settings[(int)GameGlobalObj.Server].server_name; } }	// ゲームサーバー名
	public static string SCRIPT_DIR_NAME { get { return s_Settings[(int)GameGlobalObj.Server].SCRIPT_DIR_NAME; } }	// スクリプトフォルダ名
	public static string WEB_AuthCode { get { return s_Settings[(int)GameGlobalObj.Server].WEB_AuthCode; } }		// BASIC認証用
	public static string DL_server { get { return s_Settings[(int)GameGlobalObj.Server].DL_server; } }			// UnityWebDL用ゲームサーバー名
	public static string DL_AuthCode { get { return s_Settings[(int)GameGlobalObj.Server].DL_AuthCode; } }		// UnityWebDL用Basic認証
	public static string PUB_server { get { return s_Settings[(int)GameGlobalObj.Server].PUB_server; } }		// 管理ページサーバ

	/// <summary>
	/// Concatenates without adding separators, so server_name and SCRIPT_DIR_NAME must end in '/'
	/// and path must not start with one; e.g. folder "appli/bm/php/" and path "Game2/GetEvent.php"
	/// give "appli/bm/php/Game2/GetEvent.php" after the host.
	/// </summary>
	protected override string MAKE_URL(string path)
	{
		return server_name + SCRIPT_DIR_NAME + path;
	}
}
