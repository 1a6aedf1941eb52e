/*
 * Debug login screen: it pre-fills a user ID, sends a login request on a button press, and then
 * chains profile and game-status requests. Once a user ID is set, it offers buttons that load
 * other scenes. OnGUI handles input, RequestLogin starts the login, and UpdateLogin, called on
 * every Update, reacts as each request component finishes and destroys that component.
 */
using UnityEngine;

/// <summary>
/// デバッグ用NW疎通確認
/// </summary>
public class DebugNetworkLogin : MonoBehaviour
{
	private AppWebLogin m_AppWeb;
	private AppWebUserProfile m_AppWebUserProfile;
	private AppWebGameStatus m_AppWebStatus;
	/// <summary>
	/// Set by OnGUI whenever a user ID is present; Update then loads the next scene and clears the
	/// flag.
	/// </summary>
	private bool m_LoginDone;
	private int m_UserID = -1;
	private string m_TextID = string.Empty;
    
    /// <summary>
    /// 初期化
    /// </summary>
    void Awake()
    {
    }

    /// <summary>
    /// 開始
    /// </summary>
    void Start()
    {
    	m_UserID = UserStatus.systemInfo.UserID;
    	// A positive current user ID wins; otherwise the ID saved after the last login is used if
    	// it is 0 or more, or else the field stays empty.
    	if ( 0 < m_UserID )
    	{
    		m_TextID = m_UserID.ToString();
    	}
    	else
    	{
    		int login_id = PlayerPrefs.GetInt( "LastLoginID", -1 );
    		if ( 0 <= login_id )
    		{
    			m_TextID = login_id.ToString();
    		}
    	}
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
    	UpdateLogin();
    	
    	if ( m_LoginDone )
    	{
    		BMApplication.LoadLevel( "MobageLogin" );
    		m_LoginDone = false;
    	}
    }

	/// <summary>
	/// GameObjectが破棄時に呼ばれる
	/// </summary>
	void OnDestroy()
	{
	}

    /// <summary>
    /// GUIの描画を行う
    /// </summary>
    void OnGUI()
    {
    	if ( m_AppWeb )
    	{
    		GUILayout.Label( "STATUS:" + m_AppWeb.StrStatus );
    	}
    	
    	// While any request component exists, only the status line is drawn and the form is
    	// hidden.
    	if ( null != m_AppWeb || null != m_AppWebUserProfile || null != m_AppWebStatus )
    	{
    		return;
    	}

    	GUILayout.BeginArea( new Rect( Screen.width * 0.1f, Screen.height * 0.1f, Screen.width * 0.8f, Screen.height * 0.8f ) );
    	
    	float h = Screen.height * 0.1f;
    	
    	// Input is limited to 11 characters.
    	m_TextID = GUILayout.TextField( m_TextID, 11, GUILayout.Height(h) );
    	
    	if ( GUILayout.Button( "LOGIN", GUILayout.Height(h) ) )
    	{
    		// デバッグでLoginした旨をPlatformAccountManagerにセットする
    		PlatformAccountManager.SetDebugLoginFlag();
    		RequestLogin();
    	}

		GUILayout.FlexibleSpace();

    	// A positive user ID means the login has completed.
    	if( 0 < UserStatus.systemInfo.UserID )
    	{
    		m_LoginDone = true;
    		
			if( GUILayout.Button( "Start", GUILayout.Height(h), GUILayout.Width( Screen.width * 0.3f ) ) )
			{
				// IntroSeqState 0 goes to the intro scene, a pending new-day login bonus goes to
				// the bonus scene, and otherwise the game goes home.
				if ( m_AppWeb.IntroSeqState == 0 )	//	はじめて起動
				{
				    BMApplication.LoadLevel( "HomeIntro" );
				}
				else
				if ( 0 < UserStatus.systemInfo.NewDayLoginBonus )
				{
					BMApplication.LoadLevel( "LoginInformation" );
				}
				else
				{
					BMApplication.LoadLevel( "HomeMain" );
				}
			}
			
			GUILayout.FlexibleSpace();

			if( GUILayout.Button( "DebugOwnMonster", GUILayout.Height(h), GUILayout.Width( Screen.width * 0.3f ) ) )
			{
				BMApplication.LoadLevel( "DebugOwnMonster" );
			}

			if( GUILayout.Button( "Profile", GUILayout.Height(h), GUILayout.Width( Screen.width * 0.3f ) ) )
			{
				BMApplication.LoadLevel( "DebugUserProfile" );
			}

			if( GUILayout.Button( "FriendList", GUILayout.Height(h), GUILayout.Width( Screen.width * 0.3f ) ) )
			{
				BMApplication.LoadLevel( "DebugFriendList" );
			}
    	}

		GUILayout.FlexibleSpace();
		if( GUILayout.Button( "title", GUILayout.Height(h), GUILayout.Width( Screen.width * 0.3f ) ) )
		{
			BMApplication.LoadLevel( "title" );
		}
	
    	GUILayout.EndArea();

    }
    
    void RequestLogin()
    {
		// Only one login request runs at a time.
		if ( null != m_AppWeb )
		{
			return;
		}
    	
		// int.Parse throws if the field is empty or not a number, and then no request is made.
		m_UserID = int.Parse( m_TextID );
		m_AppWeb = gameObject.AddComponent< AppWebLogin >();
		if ( m_AppWeb )
		{
			m_AppWeb.Request( m_UserID,	string.Empty, -1	);
		}
    }

    void UpdateLogin()
    {
		// IsDone is polled every frame; once the login finishes, its component is removed, the
		// resulting user ID is saved, and the profile and status requests start side by side.
		if ( null != m_AppWeb && m_AppWeb.IsDone() )
		{
	    	Destroy( m_AppWeb );
	    	PlayerPrefs.SetInt( "LastLoginID", UserStatus.systemInfo.UserID );
	
			m_AppWebUserProfile = gameObject.AddComponent< AppWebUserProfile >();
			if ( m_AppWebUserProfile )
			{
				m_AppWebUserProfile.RequestGetProfile ( UserStatus.systemInfo.UserID );
			}
			m_AppWebStatus = gameObject.AddComponent< AppWebGameStatus >();
			if ( m_AppWebStatus )
			{
				m_AppWebStatus.RequestGameStatus( UserStatus.systemInfo.UserID );
			}
		}
		
		// Each follow-up component is removed as soon as its own request reports done.
		if ( null != m_AppWebUserProfile && m_AppWebUserProfile.IsDone() )
		{
			Destroy( m_AppWebUserProfile );
		}
		
		if ( null != m_AppWebStatus && m_AppWebStatus.IsDone() )
		{
			Destroy( m_AppWebStatus );
		}
		
    }
}
