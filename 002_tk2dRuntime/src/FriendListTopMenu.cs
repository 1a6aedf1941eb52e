/*
 * Builds and drives the friend list's top bar: a title, the player's name, a friend count and
 * three mode buttons. Create clones a prefab under this object and wires up the buttons. The owner
 * then calls UpdateModeButton each frame to get the tapped index, ResetMode to highlight a button,
 * and Reset when friend or request data changes. Button index i is compared with the
 * FriendList.ListMode value cast to int, so the button order has to match that enum.
 */
using UnityEngine;

public class FriendListTopMenu : MonoBehaviour
{
	public FriendListTopMenu()
	{
	}
	
	void Start()
	{
	}
	
	void Update()
	{
	}
	
	
	/// <summary>
	/// Indices 0 to 2 line up with s_ModeBtnText and m_ModeBtn; the loops hard-code 3.
	/// </summary>
	private static string[] s_ModeBtnName = {
		"Btn_01",
		"Btn_02",
		"Btn_03",
	};
	
	/// <summary>
	/// The texts are fetched once, during static initialisation, not on each Create.
	/// </summary>
	private static string[] s_ModeBtnText = {
		AllText.GetString( AllText.FriendButtonFriend ),
		AllText.GetString( AllText.FriendButtonInvite ),
		AllText.GetString( AllText.FriendButtonSearch ),
	};
	
	public void Create( GameObject prefab, string my_name, Camera GuiCamera )
	{
		m_TopUIObj = Instantiate( prefab ) as GameObject;
		// If the clone fails, the menu stays empty and the m_ModeBtn entries stay null;
		// UpdateModeButton skips null entries.
		if( null == m_TopUIObj) { return; }
		m_TopUIObj.transform.parent = transform;
		
		GameObject obj = CommonFunc.SearchChild( m_TopUIObj, "Mask" );
		
		Tk2dUtil.SetText( obj, "Text_Midashi", AllText.GetString( AllText.FriendTitle ) );
		Tk2dUtil.SetText( obj, "Text_PC_Name", my_name );

		// 表示数
		ResetTopObj();

		CommonFunc.SetActiveRecursively( CommonFunc.SearchChild( m_TopUIObj, "Btn_YourHome" ), false );

		for( int i=0; i < 3; ++i ) {
			GameObject btn = CommonFunc.SearchChild( m_TopUIObj, s_ModeBtnName[i] );
			if( null == btn ) { continue; }
		
			// The highlight and badge children start hidden; ResetTopMenuRequestNum later shows
			// the badge on Btn_02.
			GameObject blink = CommonFunc.SearchChild( btn, "Btn_Push02" );
			if( blink ) {
				CommonFunc.SetActiveRecursively( blink, false );
			}
			blink = CommonFunc.SearchChild( btn, "Base_No" );
			if( blink ) {
				CommonFunc.SetActiveRecursively( blink, false );
			}
			blink = CommonFunc.SearchChild( btn, "Text_No" );
			if( blink ) {
				CommonFunc.SetActiveRecursively( blink, false );
			}

			Tk2dUtil.SetText( btn, "Text_Btn", s_ModeBtnText[i] );
			
			m_ModeBtn[i] = new CommonUIButton();
			if( m_ModeBtn[i] == null ) { continue; }
			
			GameObject btn_center = CommonFunc.SearchChild( btn, "Btn_Push02" );
			// Each button uses its Btn_Push02 child as the hit object with the button itself as
			// root, and plays the tab sound when pushed.
			m_ModeBtn[i].Create( GuiCamera, btn_center, null, btn );
			m_ModeBtn[i].PushSE = eCommonSE.Tab;
		}
		
		// Starts with the Normal mode button highlighted.
		ResetMode( FriendList.ListMode.Normal );
	}

	public void Reset( int[] RequestList )
	{
		ResetTopObj();
		ResetTopMenuRequestNum( RequestList );
	}

	public void HideForOtherHome()
	{
		// Disables the buttons from index 1 up, so only the first mode button stays usable.
		for (int i = m_ModeBtn.Length, j = 1; j < i; ++j) {
			m_ModeBtn[j].Disable();
		}
	}

	public int UpdateModeButton( bool enable )
	{
		float dt = Time.deltaTime;
		for( int i=0; i < 3; ++i ) {
			if( m_ModeBtn[i] == null ) { continue; }
			
			m_ModeBtn[i].Exec( dt );
			// Buttons are still executed when enable is false, so their state keeps advancing, but
			// no tap is reported. The first hit in index order wins, and -1 means no hit.
			if( enable && m_ModeBtn[i].HitCheck(false) ) {
				return i;
			}
		}
		return -1;
	}
	
	public void ResetTopObj()
	{
		GameObject obj = CommonFunc.SearchChild( m_TopUIObj, "Mask" );
		int friend_num = UserStatus.socialInfo.GetFriendNum();
		int friend_max = HomeMenu.Info.friend_max;
		// If the parent has a HomeOtherMenu, the maximum comes from that home's info instead of
		// HomeMenu.Info; the count is always the player's own friend number.
		HomeOtherMenu home_other_menu = transform.parent.GetComponent<HomeOtherMenu>();
		if( home_other_menu ) {
			friend_max = home_other_menu.GetOtherHomeMenuInfo().friend_max;
		}
		Tk2dUtil.SetText( obj, "Text_01", string.Format( AllText.GetString( AllText.FriendNum ), friend_num, friend_max ) );
	}
	
	
	public void ResetTopMenuRequestNum( int[] RequestList )
	{
		GameObject btn = CommonFunc.SearchChild( m_TopUIObj, "Btn_02" );
		// An empty list hides the badge; otherwise the badge shows the list length, so 3 requests
		// show "3".
		if( 0 >= RequestList.Length ) {
			CommonFunc.SetActiveRecursively( CommonFunc.SearchChild( btn, "Base_No" ), false );
			CommonFunc.SetActiveRecursively( CommonFunc.SearchChild( btn, "Text_No" ), false );
		}
		else {
			CommonFunc.SetActiveRecursively( CommonFunc.SearchChild( btn, "Base_No" ), true );	
			CommonFunc.SetActiveRecursively( CommonFunc.SearchChild( btn, "Text_No" ), true );
			Tk2dUtil.SetText( btn, "Text_No", ""+RequestList.Length );
		}
	}
	
	public void ResetMode( FriendList.ListMode mode )
	{
		ResetButtons( mode );
	}
	
	private void ResetButtons( FriendList.ListMode mode )
	{
		// ボタンの明暗を切り替える
		for( int i=0; i < 3; ++i ) {
			GameObject obj = CommonFunc.SearchChild( m_TopUIObj, s_ModeBtnName[i] );
			
			// spriteの参照を取得
			tk2dSprite sprite = CommonFunc.SearchChild( obj, "Btn_Push01" ).GetComponent<tk2dSprite>();

			string name;
			// ボタン種類に合わせてスプライトを切り替え
			if( i == (int)mode ) {
				name = "Btn_Info02";
			}
			else {
				name = "Btn_Info01";
			}
			sprite.spriteId = sprite.GetSpriteIdByName( name );
		}
	}
	
	GameObject m_TopUIObj;

	// 家固定用ボタン
	CommonUIButton[] m_ModeBtn = new CommonUIButton[3];
}
