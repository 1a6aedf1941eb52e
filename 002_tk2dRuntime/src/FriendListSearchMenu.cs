/*
 * Runs a friend-search flow. A top screen offers recommended users or search by name, a name-entry
 * screen follows, and the flow ends after waiting on a web request for a profile list.
 * m_SearchState drives everything. RefreshUI destroys the previous windows and builds the ones for
 * the current state. Update polls the buttons and the AppWebUserProfile component it adds to this
 * object. During name entry, OnGUI draws an invisible IMGUI text field behind the tk2d label.
 * Callers poll IsEnd and then read GetProfileList, which holds only users who are not already
 * friends.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System.Security.Cryptography;

public class FriendListSearchMenu : MonoBehaviour
{
	/// <summary>
	/// Maximum number of characters the name field accepts; it is passed to GUILayout.TextField.
	/// </summary>
	const int NAME_MAX = 16;
	const string KEYBOARD_NAME = "keyboard";

	// SelectWindow
	// SelectContent
	public GameObject SelectWindowPrefab;
	public GameObject SelectContentPrefab;
	public GameObject SearchWindowPrefab;
	public Camera     GuiCamera;

	public bool IsEnd() 
	{
		// A failed request also ends in End, so this alone does not tell success from failure.
		return ( SearchState.End == m_SearchState );
	}
	
	public UserProfile[] GetProfileList()
	{
		return m_ProfileList;
	}
	
	void Start()
	{
		// The field starts as Max, which no switch handles, so nothing is built or polled until
		// this assignment.
		m_SearchState = SearchState.Top;
		RefreshUI();
	}
	
	void RefreshUI()
	{
		// Every rebuild first destroys all three windows. WaitLoad and End build nothing, so
		// entering them leaves no window shown.
		RemoveOldUI();
		
		switch( m_SearchState ) {
		case SearchState.Top:       RefreshUI_Top(); break;
		case SearchState.InputName: RefreshUI_InputName(); break;
		}
	}
	
	void RemoveOldUI()
	{
		if( m_SelectWindow != null ) {
			Destroy( m_SelectWindow );
		}
		if( m_SelectContent != null ) {
			Destroy( m_SelectContent );
		}
		if( m_SearchWindow != null ) {
			Destroy( m_SearchWindow );
		}
	}
	
	void RefreshUI_Top()
	{
		m_SelectWindow  = Instantiate( SelectWindowPrefab )  as GameObject;
		m_SelectContent = Instantiate( SelectContentPrefab ) as GameObject;
		m_SelectWindow.transform.parent  = transform;
		m_SelectContent.transform.parent = transform;

		Vector3 position;
		// SearchMenuのUSerListより奥へ
		position = m_SelectWindow.transform.localPosition;
		// Both clones are moved one unit lower in local z than their prefab position.
		position.z -= 1;
		m_SelectWindow.transform.localPosition = position ;
		position = m_SelectContent.transform.localPosition;
		position.z -= 1;
		m_SelectContent.transform.localPosition = position ;

		GameObject obj1 = CommonFunc.SearchChild( m_SelectContent, "Btn_01" );
		GameObject obj2 = CommonFunc.SearchChild( m_SelectContent, "Btn_02" );
		
		m_Button_Select_Recomended = new CommonUIButton();
		m_Button_Select_Search     = new CommonUIButton();
		
		m_Button_Select_Recomended.Create( GuiCamera, CommonFunc.SearchChild( obj1, "Btn_Push" ), null, obj1 );
		m_Button_Select_Search.Create( GuiCamera, CommonFunc.SearchChild( obj2, "Btn_Push" ), null, obj2 );
		
		Tk2dUtil.SetText( obj1, "Text_Btn", AllText.GetString( AllText.HomeFriendSearchRecomend ) );
		Tk2dUtil.SetText( obj2, "Text_Btn", AllText.GetString( AllText.HomeFriendSearchSearch ) );
	}
	
	void RefreshUI_InputName()
	{
		m_SearchWindow = Instantiate( SearchWindowPrefab ) as GameObject;
		m_SearchWindow.transform.parent = transform;
		
		m_Button_Search = new CommonUIButton();
		// The button's hit object is Btn_Push and its root is Btn_01, both looked up in the search
		// window clone.
		m_Button_Search.Create( GuiCamera, CommonFunc.SearchChild( m_SearchWindow, "Btn_Push" ), null, CommonFunc.SearchChild( m_SearchWindow, "Btn_01" ) );
		
		// Shows any name kept from an earlier visit; OnGUI then rewrites this label on every GUI
		// call.
		Tk2dUtil.SetText( m_SearchWindow, "Text_01", m_SearchName );
		Tk2dUtil.SetText( m_SearchWindow, "Text_Btn", AllText.GetString( AllText.HomeFriendSearchButton ) );
		
		// Built once each time InputName is entered, and reused by OnGUI for the text field area.
		m_SearchRect = Util.MakeRectForGUI( 0.1f, 0.2f, 0.5f, 0.13f );
	}
	
	void Update()
	{
		// The first switch handles the input states and may switch to WaitLoad; the second switch
		// then handles WaitLoad in the same frame, so the request is polled immediately.
		float dt = Time.deltaTime;
		switch( m_SearchState ) {
			
		case SearchState.Top:
			m_Button_Select_Recomended.Exec( dt );
			if( m_Button_Select_Recomended.HitCheck( true ) ) {
				// Each request adds a new AppWebUserProfile component to this object and asks for
				// a profile array with the player's own UserID and 10.
				m_AppWeb = gameObject.AddComponent<AppWebUserProfile>();
				if( m_AppWeb ) {
					m_AppWeb.RequestGetOtherProfileArray( UserStatus.systemInfo.UserID, 10 );
				}
				// Shows the busy indicator; both exits from WaitLoad turn it off again.
				CircleIndicator.SetEnable( true );
				m_SearchState = SearchState.WaitLoad;
				RefreshUI();
			}
		
			m_Button_Select_Search.Exec( dt );
			if( m_Button_Select_Search.HitCheck( true ) ) {
				m_SearchState = SearchState.InputName;
				RefreshUI();
			}
			break;
			
		case SearchState.InputName:
			m_Button_Search.Exec( dt );
			// With an empty name the tap is ignored and the state stays InputName.
			if( m_Button_Search.HitCheck( true ) && !string.IsNullOrEmpty( m_SearchName ) ) {
				m_AppWeb = gameObject.AddComponent<AppWebUserProfile>();
				if( m_AppWeb ) {
					m_AppWeb.RequestGetByName( m_SearchName );
				}
				CircleIndicator.SetEnable( true );
				m_SearchState = SearchState.WaitLoad;
				RefreshUI();
			}
			break;
		}

		switch( m_SearchState ) {
		case SearchState.WaitLoad:
		{
			// Returning instead of breaking keeps the state at WaitLoad, so polling repeats on the
			// next frame.
			if( null == m_AppWeb ) { return; }
			
			// On error the component is destroyed and the state ends without assigning
			// m_ProfileList.
			if( m_AppWeb.IsError() ) {
				Destroy( m_AppWeb );
				m_AppWeb = null;

				CircleIndicator.SetEnable( false );
				m_SearchState = SearchState.End;
				break;
			}
			
			UserProfile[] list = m_AppWeb.GetProfileArray();
			// A null array keeps the menu in WaitLoad.
			if( list == null ) { return; }
		
			// Friend以外に絞り込み
			int cnt = 0;
			foreach( UserProfile info in list ) {
				if( !UserStatus.socialInfo.CheckAlreadyFriend( info.user_id ) ) {
					++cnt;
				}
			}

			if( 0 < cnt ) {
				m_ProfileList = new UserProfile[cnt];
				int idx = 0;
				foreach( UserProfile info in list ) {
					if( !UserStatus.socialInfo.CheckAlreadyFriend( info.user_id ) ) {
						m_ProfileList[idx++] = info;
					}
				}
			}
			else {
				// When every returned user is already a friend, the result is null rather than an
				// empty array.
				m_ProfileList = null;
			}
			
			CircleIndicator.SetEnable( false );
			m_SearchState = SearchState.End;
		}
			break;
		}
	}
	
	void OnGUI()
	{
		if( m_SearchState != SearchState.InputName ) { return; }

		// Makes the IMGUI field invisible: the cursor is clear, and every state of the shared
		// TextField style gets no background and clear text. Only the tk2d label shows what is
		// typed. The style values are saved first and restored after drawing.
		GUI.skin.settings.cursorColor = Color.clear;
		GUIStyle style = GUI.skin.GetStyle( "TextField" );
		
		Texture2D normalBackground  = style.normal.background;
		Color     normalTextColor   = style.normal.textColor;
		Texture2D hoverBackground   = style.hover.background;
		Color     hoverTextColor    = style.hover.textColor;
		Texture2D activeBackground  = style.active.background;
		Color     activeTextColor   = style.active.textColor;
		Texture2D onNormalBackground= style.onNormal.background;
		Color     onNormalTextColor = style.onNormal.textColor;
		Texture2D onHoverBackground = style.onHover.background;
		Color     onHoverTextColor  = style.onHover.textColor;
		Texture2D onActiveBackground= style.onActive.background;
		Color     onActiveTextColor = style.onActive.textColor;
		Texture2D foxusedBackground = style.focused.background;
		Color     focuseTextColor   = style.focused.textColor;
		Texture2D onFocusedBackground= style.onFocused.background;
		Color     onFocusedTextColor = style.onFocused.textColor;

		Color co_scene = Color.clear;
		
		style.normal.background = null;
		style.normal.textColor  = co_scene;
		style.hover.background  = null;
		style.hover.textColor  = co_scene;
		style.active.background = null;
		style.active.textColor = co_scene;
		style.onNormal.background = null;
		style.onNormal.textColor = co_scene;
		style.onHover.background = null;
		style.onHover.textColor = co_scene;
		style.onActive.background = null;
		style.onActive.textColor = co_scene;
		style.focused.background = null;
		style.focused.textColor = co_scene;
		style.onFocused.background = null;
		style.onFocused.textColor = co_scene;
		
		float w_max = m_SearchRect.width;
		float h_max = m_SearchRect.height;

		// The fixed size makes the field fill m_SearchRect; both values are reset to 0 afterwards.
		style.fixedWidth  = w_max;
		style.fixedHeight = h_max;
		GUILayout.BeginArea( m_SearchRect );
		// Input is capped at NAME_MAX, 16 characters.
		m_SearchName = GUILayout.TextField( m_SearchName, NAME_MAX );
		GUILayout.EndArea();

		style.normal.background = normalBackground;
		style.normal.textColor  = normalTextColor;
		style.hover.background  = hoverBackground;
		style.hover.textColor  = hoverTextColor;
		style.active.background = activeBackground;
		style.active.textColor = activeTextColor;
		style.onNormal.background =onNormalBackground;
		style.onNormal.textColor =onNormalTextColor;
		style.onHover.background = onHoverBackground;
		style.onHover.textColor = onHoverTextColor;
		style.onActive.background = onActiveBackground;
		style.onActive.textColor = onActiveTextColor;
		style.focused.background = foxusedBackground;
		style.focused.textColor = focuseTextColor;
		style.onFocused.background = onFocusedBackground;
		style.onFocused.textColor = onFocusedTextColor;

		style.fixedWidth  = 0;
		style.fixedHeight = 0;

		// Copies the typed text into the tk2d label on every GUI call.
		Tk2dUtil.SetText( m_SearchWindow, "Text_01", m_SearchName );
	}
	
	public void OnDestroy()
	{
	}

	public bool IsInputName()
	{
		return ( m_SearchState == SearchState.InputName );
	}
	
	/// <summary>
	/// Only Top and InputName build UI. Max is just the value before Start runs.
	/// </summary>
	enum SearchState
	{
		Top,		// 検索方法
		InputName,	// 名前
		WaitLoad,
		End,
		Max,
	}

	SearchState m_SearchState = SearchState.Max;
	
	/// <summary>
	/// A new component is added on each request; the error path destroys it.
	/// </summary>
	AppWebUserProfile m_AppWeb; // 問い合わせ用
	UserProfile[] m_ProfileList; // 一覧
	
	GameObject m_SelectWindow;
	GameObject m_SelectContent;
	GameObject m_SearchWindow;
	
	CommonUIButton m_Button_Select_Recomended;
	CommonUIButton m_Button_Select_Search;
	CommonUIButton m_Button_Search;
	
	string m_SearchName = string.Empty;
	Rect   m_SearchRect = new Rect();
}
