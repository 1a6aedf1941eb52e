using UnityEngine;

/// <summary>
/// The game's side of the platform sign-in (MobageAuth): sign-in state, the user and platform ids,
/// the platform's login window (held back while paused) and logout. A signed-in platform user plays
/// under the platform id; after a logout the player must sign in through the login window again.
/// </summary>
public class PlatformAccountManager
{
	public delegate void CallbackLoginComplete();
	public delegate void CallbackLoginCancel();
	public delegate void CallbackLogoutComplete();
	public delegate void CallbackLogoutCancel();

	static int s_PlatformID = 0;			// サインイン中のプラットフォームのユーザーID (0 : なし)
	static bool s_SignedOut = false;		// ログアウト済み (ログインウィンドウからのサインインが必要)
	static bool s_LoginRequired = false;
	static bool s_LoginError = false;
	static bool s_PauseLoginDlg = false;
	static bool s_ShowLoginDlgReq = false;	// ログインウィンドウの表示要求
	static bool s_DebugLogin = false;

	static CallbackLoginComplete s_LoginComplete;
	static CallbackLoginCancel s_LoginCancel;

	/// <summary>
	/// At each start of the login scene: forgets the last sign-in attempt's state.
	/// </summary>
	public static void PlatformInitialize()
	{
		s_LoginRequired = false;
		s_LoginError = false;
		s_ShowLoginDlgReq = false;
	}

	/// <summary>
	/// Starts the sign-in: without the player's action where a session is held, else by asking for
	/// the login window.
	/// </summary>
	public static void Initialize()
	{
		s_LoginError = false;
		// デバッグログインのユーザーIDで遊ぶ
		if( s_DebugLogin )
		{
			return;
		}
		if( s_SignedOut )
		{
			s_LoginRequired = true;
			s_ShowLoginDlgReq = true;
			return;
		}
		MobageAuth.login( OnSignIn, OnSignInError );
	}

	public static void PauseLoginDlg( bool pause )
	{
		s_PauseLoginDlg = pause;
		OpenLoginDlg();
	}

	public static void ClearShowLoginDlgReq()
	{
		s_ShowLoginDlgReq = false;
	}

	/// <summary>
	/// Opens the login window (once not paused). is_cancelable : a failed sign-in calls cancel.
	/// </summary>
	public static void RequestLoginWindow( bool is_cancelable, CallbackLoginComplete complete, CallbackLoginCancel cancel )
	{
		s_LoginComplete = complete;
		s_LoginCancel = is_cancelable ? cancel : null;
		s_ShowLoginDlgReq = true;
		OpenLoginDlg();
	}

	public static void LogoutUser( CallbackLogoutComplete complete, CallbackLogoutCancel cancel )
	{
		MobageAuth.logout( () => {
			s_PlatformID = 0;
			s_SignedOut = true;
			s_DebugLogin = false;
			if( complete != null ) complete();
		} );
	}

	public static void SetDebugLoginFlag()
	{
		s_DebugLogin = true;
	}

	/// <summary>
	/// The game's user id: the platform id when signed in, the id entered at the debug login, else -1.
	/// </summary>
	public static int GetUserID()
	{
		if( s_DebugLogin )
		{
			return UserStatus.systemInfo.UserID;
		}
		return ( 0 < s_PlatformID ) ? s_PlatformID : -1;
	}

	public static int GetPlatformID()
	{
		return s_PlatformID;
	}

	public static bool isPlatformLogin()
	{
		return 0 < s_PlatformID;
	}

	public static bool isLoginRequired()
	{
		return s_LoginRequired;
	}

	public static bool isLoginError()
	{
		return s_LoginError;
	}

	static void OpenLoginDlg()
	{
		if( s_PauseLoginDlg || ! s_ShowLoginDlgReq )
		{
			return;
		}
		s_ShowLoginDlgReq = false;
		MobageAuth.login( OnLoginWindow, OnLoginWindowError );
	}

	static void OnSignIn( MobageUser user )
	{
		s_PlatformID = int.Parse( user.id );
		s_SignedOut = false;
		s_LoginRequired = false;
	}

	static void OnSignInError( MobageError error )
	{
		Util.Log( "PlatformAccountManager : " + error );
		s_LoginError = true;
	}

	static void OnLoginWindow( MobageUser user )
	{
		OnSignIn( user );
		CallbackLoginComplete complete = s_LoginComplete;
		s_LoginComplete = null;
		s_LoginCancel = null;
		if( complete != null ) complete();
	}

	static void OnLoginWindowError( MobageError error )
	{
		Util.Log( "PlatformAccountManager : " + error );
		CallbackLoginCancel cancel = s_LoginCancel;
		s_LoginComplete = null;
		s_LoginCancel = null;
		if( cancel != null ) cancel();
	}
}
