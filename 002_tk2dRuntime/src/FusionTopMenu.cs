/*
 * Builds the header bar with a title plus back and home buttons, and turns their presses or the
 * escape key into one button event per call. Init must run first: it instantiates both prefabs
 * under this object and wires the buttons. Update then advances the buttons each frame, and the
 * owner calls UpdateButton, after which IsBack and IsHome report that call's result. A home event
 * starts a fade-out load of the home scene straight away.
 */
using UnityEngine;

public class FusionTopMenu : MonoBehaviour
{
	public enum ButtonEvent
	{
		None,
		BackButtonDown,
		HomeButtonDown,
	}

	public GameObject TopMenuBasePrefab;
	public GameObject TopMenuButtonPrefab;
	
	Camera m_Camera;
	GameObject m_TopMenuBase;
	GameObject m_TopMenuButton;
	CommonUIButton m_BackButton;
	CommonUIButton m_HomeButton;
	ButtonEvent m_LastButtonEvent;
	
	/// <summary>
	/// Same as Init with a null title.
	/// </summary>
	public void Init( Camera GUICamera )
	{
		Init( GUICamera, null );
	}

	public void Init( Camera GUICamera, string Title )
	{
		m_Camera = GUICamera;
		
		m_TopMenuBase = Instantiate( TopMenuBasePrefab ) as GameObject;
		m_TopMenuBase.transform.parent = this.transform;
		m_TopMenuButton = Instantiate( TopMenuButtonPrefab ) as GameObject;
		m_TopMenuButton.transform.parent = this.transform;

		Tk2dUtil.SetText( m_TopMenuBase, "Text_Midashi", Title );

		GameObject backObj = CommonFunc.SearchChild( m_TopMenuButton, "MenuBtn_Back" );
		GameObject backLightObj = CommonFunc.SearchChild( backObj, "MenuBtn_BackiLight" );
		GameObject homeObj = CommonFunc.SearchChild( m_TopMenuButton, "MenuBtn_Home" );
		GameObject homeLightObj = CommonFunc.SearchChild( homeObj, "MenuBtn_HomeLigth" );

		m_BackButton = new CommonUIButton();
		m_BackButton.Create( m_Camera, backLightObj, null, backObj );
		m_BackButton.PushSE = eCommonSE.UpperRightBack;

		m_HomeButton = new CommonUIButton();
		m_HomeButton.Create( m_Camera, homeLightObj, null, homeObj );
		m_HomeButton.PushSE = eCommonSE.UpperRightHome;
		
		m_LastButtonEvent = ButtonEvent.None;
	}
	
	public void SetTitle( string Title )
	{
		Tk2dUtil.SetText( this.gameObject, "Text_Midashi", Title );
	}
	
	public void Enable()
	{
		m_BackButton.Enable();
		m_HomeButton.Enable();
	}
	
	public void Disable()
	{
		m_BackButton.Disable();
		m_HomeButton.Disable();
	}
	
	public void UpdateButton()
	{
		m_LastButtonEvent = InputCheck();
		if( IsHome() )
		{
			BMApplication.FadeoutLoadLevel( "HomeMain", m_Camera );
		}
	}
	
	/// <summary>
	/// Pointer hits win over escape, and back is checked before home. Escape maps to back if back
	/// is enabled, else to home if home is enabled, else None.
	/// </summary>
	ButtonEvent InputCheck()
	{
		if( m_BackButton.HitCheck(true) ) return ButtonEvent.BackButtonDown;
		if( m_HomeButton.HitCheck(true) ) return ButtonEvent.HomeButtonDown;
		
		if( EscapeButton.CheckPush() )
		{
			if( m_BackButton.IsEnable() ) return ButtonEvent.BackButtonDown;
			if( m_HomeButton.IsEnable() ) return ButtonEvent.HomeButtonDown;
		}
		
		return ButtonEvent.None;
	}
	
	ButtonEvent GetLastInputCheck()
	{
		return m_LastButtonEvent;
	}
	
	public bool IsBack()
	{
		return m_LastButtonEvent == ButtonEvent.BackButtonDown;
	}
	
	public bool IsHome()
	{
		return m_LastButtonEvent == ButtonEvent.HomeButtonDown;
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// The null checks let Update run before Init has created the buttons.
		if( m_BackButton != null ) m_BackButton.Exec( Time.deltaTime );
		if( m_HomeButton != null ) m_HomeButton.Exec( Time.deltaTime );
	}
}
