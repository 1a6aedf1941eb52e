/*
 * Drives a home menu panel. Create must run first: it finds the named child objects for nine
 * buttons, builds a HomeMainKey and the two arrows, and marks the menu open. Update does nothing
 * until both Create and SetUIActive(true) have run. After that it steps every button and the key
 * each frame and then runs a small mode machine. Wait reads taps, MenuMove slides the panel over
 * 0.2 seconds, and KeyMove waits for the key to settle before refreshing the arrows. All modes
 * share one timer, m_Count.
 */
using UnityEngine;

public class HomeMainMenu : MonoBehaviour
{
	enum eButtonType
	{
		Button_0 = 0,
		Button_1,
		Button_2,
		Button_3,
		News_0,
		News_1,
		Left,
		Right,
		Main,

		Max,
	}

	/// <summary>
	/// Indexed by eButtonType; all three tables need eButtonType.Max entries because Create reads
	/// index 0 to Max-1. Null marks a button that has no such object.
	/// </summary>
	static string[] s_ButtonFlashAName = {
		"Main_Light01 ",
		"Main_Light02 ",
		"Main_Light03 ",
		"Main_Light04 ",
		"News_Light01 ",
		"News_Light02 ",
		null,
		null,
		"Main_Light05 ",
	};

	static string[] s_ButtonFlashBName = {
		"Main_SelectBG01 ",
		"Main_SelectBG02 ",
		"Main_SelectBG03 ",
		"Main_SelectBG04 ",
		null,
		null,
		null,
		null,
		null,
	};

	/// <summary>
	/// Hit-area object for each button; the Left and Right entries are the same arrow objects that
	/// Create stores in m_ArrowLeft and m_ArrowRight.
	/// </summary>
	static string[] s_ButtonJdgName = {
		"Main_SelectBG01",
		"Main_SelectBG02",
		"Main_SelectBG03",
		"Main_SelectBG04",
		"News_PresentBtn",
		"News_MailBtn",
		"Main_arrowL02",
		"Main_arrowR02",
		"Main_Light05 ",
	};

	bool		m_UIActive = false;
	/// <summary>
	/// Set true by Create and flipped each time a slide finishes; it decides which way the next
	/// slide goes.
	/// </summary>
	bool		m_MenuOpen = false;
	/// <summary>
	/// Start and end points of the current slide, set when Main is tapped.
	/// </summary>
	Vector3		m_BasePos;
	Vector3		m_DestPos;
	GameObject	m_ArrowRight = null;
	GameObject	m_ArrowLeft = null;

	CommonUIButton[]	m_Button = new CommonUIButton[(int)eButtonType.Max];

	HomeMainKey	m_MainKey = null;

	bool		m_Create = false;

	enum eMode
	{
		Wait = 0,
		MenuMove,
		KeyDrag,
		KeyMove,
	}
	eMode	m_Mode		= eMode.Wait;
	eMode	m_OldMode	= eMode.Wait;
	/// <summary>
	/// Seconds spent in the current mode. Update resets it when the mode changed since the last
	/// frame and then adds that frame's deltaTime.
	/// </summary>
	float	m_Count		= 0.0f;
	/// <summary>
	/// Slide distance, set in Create. Example: a panel at world y 0.5 gives 1.58, so the first
	/// slide goes to y -1.08 and the next returns to 0.5.
	/// </summary>
	float	m_MoveY		= 0.0f;

	/// <summary>
	/// Starts in Wait with the menu open and the arrows matching what the key can do; m_Create is
	/// set last, so Update stays idle until every lookup is done.
	/// </summary>
	public void Create( Camera guiCamera )
	{
		Util.Log( guiCamera );

		for( int i = 0 ; i < (int)eButtonType.Max ; i++ )
		{
			GameObject FlashA = CommonFunc.SearchChild( gameObject, s_ButtonFlashAName[i] );
			GameObject FlashB = CommonFunc.SearchChild( gameObject, s_ButtonFlashBName[i] );
			GameObject Jdg    = CommonFunc.SearchChild( gameObject, s_ButtonJdgName[i] );

			m_Button[i] = new CommonUIButton();
			m_Button[i].Create( guiCamera, FlashA, FlashB, Jdg );
		}

		m_MainKey = new HomeMainKey();
		m_MainKey.Create( gameObject, guiCamera );

		m_ArrowRight = CommonFunc.SearchChild( gameObject, "Main_arrowR02" );
		m_ArrowLeft = CommonFunc.SearchChild( gameObject, "Main_arrowL02" );

		m_Mode = eMode.Wait;
		m_OldMode = eMode.Wait;
		m_Count = 0.0f;
		m_MenuOpen = true;
		ArrowCheck();

		m_MoveY = gameObject.transform.position.y + 1.08f;

		m_Create = true;
	}

	void Update()
	{
		if( m_Create == false || m_UIActive == false ) return;

		if( m_OldMode != m_Mode )
		{
			m_Count = 0;
		}
		m_OldMode = m_Mode;

		m_Count += Time.deltaTime;

		// Buttons and the key are advanced every active frame, whatever the mode.
		for( int i = 0 ; i < (int)eButtonType.Max ; i++ )
		{
			m_Button[i].Exec( Time.deltaTime );
		}
		m_MainKey.Exec( Time.deltaTime );

		switch( m_Mode )
		{
			case eMode.Wait:
				WaitExec();
				break;

			case eMode.MenuMove:
				MenuMoveExec();
				break;

			case eMode.KeyMove:
				KeyMoveExec();
				break;
		}
	}

	void WaitExec()
	{
		// A release while the key is still busy goes straight to KeyMove, so no button is tested
		// until the key is waiting again.
		if( GameInput.GetButtonUp( "Fire1", GameInput.Layer.GAME ) && m_MainKey.IsWait() == false )
		{
			m_Mode = eMode.KeyMove;
			return;
		}

		if( GameInput.GetButtonUp( "Fire1", GameInput.Layer.GAME ) == false ) return;

		// -1 when nothing was hit, which matches no case and does nothing.
		int hitButton = CheckAllButton();

		switch( (eButtonType)hitButton )
		{
			case eButtonType.Button_0:
			case eButtonType.Button_1:
			case eButtonType.Button_2:
			case eButtonType.Button_3:
				// The button index 0 to 3 is passed straight through as the key number.
				m_MainKey.PushKey( hitButton );
				break;

			case eButtonType.News_0:
				break;

			case eButtonType.News_1:
				break;

			case eButtonType.Left:
				m_MainKey.SetMove( true );
				m_Mode = eMode.KeyMove;
				break;

			case eButtonType.Right:
				m_MainKey.SetMove( false );
				m_Mode = eMode.KeyMove;
				break;

			case eButtonType.Main:
				// Starts from the current position, so the slide goes down by m_MoveY when open
				// and up by m_MoveY when closed.
				m_DestPos = m_BasePos = gameObject.transform.position;

				if( m_MenuOpen )
				{
					m_DestPos.y -= m_MoveY;
				}
				else
				{
					m_DestPos.y += m_MoveY;
				}
				m_Mode = eMode.MenuMove;
				break;
		}
	}

	void MenuMoveExec()
	{
		// The slide takes 0.2 seconds; at m_Count 0.05 the lerp is 0.25, a quarter of the way.
		// Once the lerp reaches 1, the panel snaps to the end point, the open state flips and the
		// mode returns to Wait.
		float lerp = m_Count / 0.2f;

		if( lerp < 0 )
		{
			m_Count = 0;
			lerp = 0.0f;
		}
		else if( 1 <= lerp )
		{
			gameObject.transform.position = m_DestPos;
			m_MenuOpen = !m_MenuOpen;
			m_Mode = eMode.Wait;
			return;
		}
		gameObject.transform.position = Vector3.Lerp( m_BasePos, m_DestPos, lerp );
	}

	void KeyMoveExec()
	{
		// The arrows are refreshed only once the key reports it is waiting, so they reflect its
		// new position.
		if( m_MainKey.IsWait() )
		{
			ArrowCheck();

			m_Mode = eMode.Wait;
		}
	}

	/// <summary>
	/// Returns the first hit in enum order, or -1. Left and Right pass false as HitCheck's first
	/// argument, and every other button passes true.
	/// </summary>
	int CheckAllButton()
	{
		for( int i = 0 ; i < (int)eButtonType.Max ; i++ )
		{
			bool isCheck = true;

			switch( (eButtonType)i )
			{
			case eButtonType.Left:
			case eButtonType.Right:
				isCheck = false;
				break;
			}

			if( m_Button[i].HitCheck( isCheck, true ) )
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Each arrow is shown only when the key can move that way.
	/// </summary>
	void ArrowCheck()
	{
		CommonFunc.SetActive( m_ArrowRight, m_MainKey.CanMoveRight() );
		CommonFunc.SetActive( m_ArrowLeft, m_MainKey.CanMoveLeft() );
	}

	/// <summary>
	/// Update starts out idle because this flag defaults to false; a call with true is needed after
	/// Create.
	/// </summary>
	public void SetUIActive( bool IsActive )
	{
		m_UIActive = IsActive;
	}
}
