///////////////////////////
// 一覧出力 
///////////////////////////
using UnityEngine;

public class FriendListPanel : MonoBehaviour
{
	void Start()
	{
	}
	
	void Update()
	{
		// Update relies on Create having run: m_Button is only assigned in CreateUserButton, and
		// Exec is called on it here without a check.
		m_Button.Exec( Time.deltaTime );
		UpdateReqOKButton();
	}
	
	public bool InputCheck()
	{
		// When the cloned panel sits above world y 0.575, it takes no input and InputCheck returns
		// false.
		if( 0.575f < m_UIObj.transform.position.y ) { return false; }
		
		// All three must hold, in this order: buttons enabled, a hit on the row button, and a
		// marker object made for the profile's user id. The helper returns false for the player's
		// own id, so tapping your own row loads nothing.
		if( m_ButtonEnable && m_Button.HitCheck( true ) && FriendListUtil.CraeteOtherUserIdObj(m_Profile.user_id) ) {
			// If HomeOther is already loaded, the scene is reloaded instead. The marker survives
			// either load because the helper marks it DontDestroyOnLoad.
			if (BMApplication.GetLoadedLevelName () != "HomeOther") {
				BMApplication.FadeoutLoadLevel ("HomeOther", m_Camera);
			} else {
				BMApplication.FadeoutReloadLevel (m_Camera);
			}
			// Returns true only when a fade and level load were started.
			return true;
		}

		return false;
	}
	
	void UpdateReqOKButton()
	{
		// Stays null until Create has run, so this skips the OK button before then.
		if( m_ReqOKButton == null ) { return; }
		m_ReqOKButton.Exec( Time.deltaTime );
		
		if( m_ButtonEnable && m_ReqOKButton.HitCheck( true ) ) {
			// Sends the message to the grandparent object, passing this panel so the handler can
			// read GetUserID or GetAvatarName. With Unity's default SendMessage options, a missing
			// SelectReqFriend receiver is reported as an error.
			transform.parent.parent.gameObject.SendMessage( "SelectReqFriend", this );
		}
	}
	
	/* パネルの生成 */
	public void Create( int idx, 
	                    UserProfile profile, 
	                    Camera camera, 
	                    bool req_btn )
	{
		// These are stored first because the Create helpers called below read m_Camera, m_Profile
		// and m_ReqBtn.
		m_Camera = camera;
		m_Profile = profile;
		m_ReqBtn = req_btn;
		
		// If the clone fails, none of the setup below runs and both buttons stay unassigned.
		m_UIObj = Instantiate( PanelPrefab ) as GameObject;
		if( m_UIObj ) {
			m_UIObj.transform.position = transform.position; // テンプレートの場所を反映
			m_UIObj.transform.parent = transform;            // 親を指定
			
			Tk2dUtil.SetText( m_UIObj, "Text_FriendOk", AllText.GetString(AllText.FriendInviteSelect) );
			Tk2dUtil.SetText( m_UIObj, "Text_Rank", string.Format( AllText.GetString(AllText.CommonRank), profile.rank ) );
			
			MonsterInfo info = profile.monster_info;
			if( info != null ) {
				Tk2dUtil.SetText( m_UIObj, "Text_MonsterName", info.GetMonsterName() );
			}
			else {
				Tk2dUtil.SetText( m_UIObj, "Text_MonsterName", string.Empty );
			}
			
			// setText setActive
			string[] hide_name = {
				"Text_01",
				"Text_02",
				"Icon_Friend",
				"Icon_HappyBell",
			};
			// Children that are not found are skipped; found ones are hidden together with all
			// their descendants.
			for( int j=0; j < hide_name.Length; ++j ) {
				GameObject obj = CommonFunc.SearchChild( m_UIObj, hide_name[j] );
				if( obj != null ) {
					CommonFunc.SetActiveRecursively( obj, false );
				}
			}
			
			Tk2dUtil.SetText( m_UIObj, "Text_PCName", profile.name );
			CreateUserButton();
			CreateReqOKButton();
			CreateUserThumnail();
		}
	}

	void CreateUserThumnail()
	{
		GameObject thumnail_root = CommonFunc.SearchChild( m_UIObj, "Dammy_PC" );
		if( null == thumnail_root ) { return; }

		// Temporary users get no thumbnail and keep the full collider width, since the early
		// return also skips ChangePanelCollisionSize.
		if( m_Profile.isTemporaryUser ) {
			CommonFunc.SetActiveRecursively( thumnail_root, false );
			return;
		}
		FriendList.RequestCreateMobageThumnail( thumnail_root, m_Profile.platform_id );

		ChangePanelCollisionSize();
	}

	void ChangePanelCollisionSize()
	{
		GameObject btn_list = CommonFunc.SearchChild( m_UIObj, "Btn_List" );
		if( null == btn_list ) { return; }
		
		BoxCollider col = btn_list.GetComponent<BoxCollider>();
		if( null == col ) {
			Util.Log("not found col .");
			return;
		}
		
		// Example: a collider 10 wide becomes 8 wide and its center moves +1 on x. It spanned
		// c-5..c+5 and now spans c-3..c+5, so 2 units come off the left edge while the right edge
		// stays put.
		float subx = col.size.x * 0.2f;
		col.size   = new Vector3( col.size.x - subx, col.size.y, col.size.z );
		col.center += new Vector3( subx * 0.5f, 0.0f, 0.0f );
	}

	void CreateReqOKButton()
	{
		m_ReqOKButton = new CommonUIButton();
		if( m_ReqOKButton == null ) { return; }
		
		GameObject btn_root = CommonFunc.SearchChild( m_UIObj, "Btn_FriendOk" );
		// Without req_btn the OK button object is hidden and CreateSimple is never called.
		if( !m_ReqBtn ) {
			CommonFunc.SetActiveRecursively( btn_root, false );
			return;
		}
		
		if( !m_ReqOKButton.CreateSimple( m_Camera, btn_root ) ) {
			Util.Log( "Button Failed." );
		}
	}
	
	void CreateUserButton()
	{
		m_Button = new CommonUIButton();
		if( m_Button == null ) { return; }
		
		GameObject btn_root = CommonFunc.SearchChild( m_UIObj, "Btn_List" );
		// The row's hit object is Btn_Push under Btn_List, the same Btn_List whose collider
		// ChangePanelCollisionSize narrows.
		GameObject btn = CommonFunc.SearchChild( btn_root, "Btn_Push" );
		
		if( !m_Button.Create( m_Camera, btn, null, btn_root ) ) {
			Util.Log( "Button Failed." );
		}
	}
	/// <summary>
	/// False blocks both InputCheck and the OK button's SendMessage; the buttons' Exec still runs
	/// every frame.
	/// </summary>
	public void SetButtonEnable(bool flag)
	{
		m_ButtonEnable = flag;
	}

	public int GetUserID()
	{
		return m_Profile.user_id;
	}

	public string GetAvatarName()
	{
		return m_Profile.name;
	}

	//////////////////////////////////////////////////////////
	int m_UserID;
	/// <summary>
	/// Set from Create's req_btn; it decides whether the OK button is shown and created.
	/// </summary>
	bool m_ReqBtn;
	
	UserProfile m_Profile;
	
	///////////////////////////////////////////////
	// 表示用
	/////////////
	public GameObject PanelPrefab;  // これをCloneすることによって一覧項目を作成する
	public MobageThumnail MobageThumnailPrefab;
	private GameObject m_UIObj;
	
	/////////////////////////////
	// ボタン
	private CommonUIButton m_Button; // 友達の家に移動

	private CommonUIButton m_ReqOKButton; // OKボタン
	
	Camera m_Camera = null;

	/////////////////////////////
	// ボタンアクション
	private bool m_ButtonEnable = true;
	
	///////////////////
	// Thumnail
	MobageThumnail m_Thumnail;
}
