/*
 * Debug screen that fetches ten other users' profiles, lists them, and lets the player send a
 * friend request to anyone not already a friend. The profile request runs first; when it is done
 * its result is kept and the component destroyed, which lets OnGUI draw. After a request is sent
 * the GUI hides until it completes, then the friend-list scene reloads.
 */
using UnityEngine;

public class DebugFriendSearch : MonoBehaviour {

	public GUISkin GuiSkin = null;

	private AppWebUserProfile	m_AppWeb;
	private AppWebFriendList	m_AppWebFriendList;
	private UserProfile[]		m_ProfileArray;

	// Use this for initialization
	void Start () {
		m_AppWeb = gameObject.AddComponent< AppWebUserProfile >();
		if( m_AppWeb ){
			// 勝手に10人
			m_AppWeb.RequestGetOtherProfileArray( UserStatus.systemInfo.UserID, 10 );
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Destroy takes effect after the frame, after which Unity's overloaded null check reports
		// m_AppWeb as null and releases the guard in OnGUI.
		if( null != m_AppWeb && m_AppWeb.IsDone() ){
			m_ProfileArray	= m_AppWeb.GetProfileArray();

			Destroy( m_AppWeb );
		}
		if( null != m_AppWebFriendList && m_AppWebFriendList.IsDone() ){
			// リストからやり直し
			BMApplication.LoadLevel( "DebugFriendList" );
		}
	}

	void OnGUI()
	{
		// 処理中は抜ける
		if( null != m_AppWeb ){
			return;
		}
		if( null != m_AppWebFriendList ){
			return;
		}

		GUI.skin = GuiSkin;
		float	height = Screen.height * 0.05f;
		GUILayout.BeginArea(new Rect(Screen.width * 0.1f, Screen.height * 0.1f, Screen.width * 0.8f, Screen.height * 0.8f));
		GUILayout.Label( "フレンドこうほ" );

		UserListGUI();

		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal(GUILayout.Height(height));
		if (GUILayout.Button("back", GUILayout.Width(Screen.width * 0.2f))) {
			// フレンドリストに戻る
			BMApplication.LoadLevel( "DebugFriendList" );
		}
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}
	
	void UserListGUI()
	{
		if( null == m_ProfileArray ){
			return;
		}

		float	height = Screen.height * 0.05f;
		// ボタン表示とか
		foreach( UserProfile profile in m_ProfileArray ){
			GUILayout.BeginHorizontal(GUILayout.Height(height));
			GUILayout.Label( profile.name, GUILayout.Width(Screen.width * 0.25f) );
			GUILayout.FlexibleSpace();
			// Each GUI pass scans the local friend IDs linearly, so the request button appears
			// only for non-friends.
			if( CheckAlreadyFriend( profile.user_id ) ){
				// 自分が持っていたら申請できない表示
				GUILayout.Label( "フレンドです" );
			} else if (GUILayout.Button("しんせい", GUILayout.Width(Screen.width * 0.2f))) {
				// 申請してしまう
				m_AppWebFriendList = gameObject.AddComponent<AppWebFriendList>();
				// Once stored, this component hides the GUI on the next pass, and Update reloads
				// the friend list when it reports done.
				if(m_AppWebFriendList){
					m_AppWebFriendList.RequestAddFriend( profile.user_id );
				}
			}
			GUILayout.EndHorizontal();

		}
	}
	
	bool	CheckAlreadyFriend( int user_id )
	{
		for( int ii = 0; ii < UserStatus.socialInfo.GetFriendNum(); ii++ ){
			if( user_id == UserStatus.socialInfo.GetFriendID(ii) ){
				return true;
			}
		}

		return false;
	}

}
