using UnityEngine;

/// <summary>
/// Holds the server error that AppWebBase found (version, maintenance, login data); while one is
/// held, GameGlobalObj loads the scene "ServerErrorScene", whose root is this component: it shows
/// the error and, once the dialog is closed, clears it and goes back to login.
/// </summary>
public class ServerErrorScene : MonoBehaviour
{
	enum eError
	{
		None,
		Version,		// アプリのバージョンが古い
		Maintenance,	// メンテナンス中
		LoginData,		// ログイン情報の不整合
	}

	static eError s_Error = eError.None;
	static string s_MaintenanceStart = string.Empty;
	static string s_MaintenanceEnd = string.Empty;

	bool m_Open;

	public static void SetErrorVersion()
	{
		s_Error = eError.Version;
	}

	public static void SetErrorMaintenance( string start_t, string end_t )
	{
		s_Error = eError.Maintenance;
		s_MaintenanceStart = start_t;
		s_MaintenanceEnd = end_t;
	}

	public static void SetErrorLoginData()
	{
		s_Error = eError.LoginData;
	}

	public static void ClearError()
	{
		s_Error = eError.None;
	}

	public static bool CheckError()
	{
		return s_Error != eError.None;
	}

	void Start()
	{
		string msg;
		switch( s_Error )
		{
		case eError.Version:
			msg = AllText.GetString( AllText.NetworkVersion );
			break;
		case eError.Maintenance:
			msg = string.Format( AllText.GetString( AllText.NetworkMaintenance ), s_MaintenanceStart, s_MaintenanceEnd );
			break;
		case eError.LoginData:
			msg = AllText.GetString( AllText.NetworkLoginData );
			break;
		default:
			// No error is held (the scene was loaded directly): straight back to login.
			BMApplication.ReturnLogin();
			return;
		}
		SystemDialog.Open( AllText.GetString( AllText.CommonError ), msg );
		m_Open = true;
	}

	void Update()
	{
		if( ! m_Open )
		{
			return;
		}
		if( SystemDialog.GetResult() == SystemDialog.RESULT.NONE )
		{
			return;
		}
		m_Open = false;

		// GameGlobalObj carries out scene requests only while no error is held; a request left from
		// before the error is dropped so that the login one is taken.
		ClearError();
		GameGlobalObj.CancelLoadRequest();
		// A loading object left from the scene the error broke into (HomeMain keeps it until HomeRoot shows
		// the home) would refuse the login scene's load: release and remove it first.
		BMLoadingObj.SetEnableDestroy( true );
		BMLoadingObj loading = FindObjectOfType( typeof( BMLoadingObj ) ) as BMLoadingObj;
		if( loading ) DestroyImmediate( loading.gameObject );
		BMApplication.ReturnLogin();
	}
}
