/*
 * Shows a web page in a WebViewObject between two bars, with a close button drawn in IMGUI. Create
 * lays out the button and bar rects from the screen size, optionally sizes the page margins from
 * the corners of a frame prefab, loads the URL and injects script so page clicks and Unity.call
 * messages reach CallBack. OnGUI draws the bars and the button, and a press near the button's
 * horizontal center sets isClose. CallBack turns page messages into the isClose, isCallInvite and
 * isCallMobageInduction flags, plus a message suffix, which callers read through the properties.
 * Setting isClose stops drawing and message handling but leaves the web view alive until Exit or
 * OnDestroy destroys it.
 */
using UnityEngine;
using Mobage;

public class BMWebView : MonoBehaviour
{
	private WebViewObject m_WebViewObject;
	private Rect m_ButtonRect;
	private Rect m_ButtonBackRect;
	private Rect m_MobageButtonVoidRect;
    public GUISkin WebCloseButton;   
    public Texture  WebCloseButtonBack;
	
	public GameObject WebViewFramePref;
	private GameObject m_WebViewFrame;
	
	/// <summary>
	/// Used by both close paths; does nothing when Create made no frame.
	/// </summary>
	private void DestroyWebViewFrame()
	{
		if( m_WebViewFrame == null ) return;
		Destroy( m_WebViewFrame );
	}
	
	
	private bool m_isCallInvite = false;
	/// <summary>
	/// Set by the button or by CallBack and never cleared in this class; once true, OnGUI and
	/// CallBack return at once.
	/// </summary>
	private bool m_isClose = false;
	public bool isCallInvite{ get{ return m_isCallInvite; } }
	
	private bool m_isCallMobageInduction = false;
	public bool isCallMobageInduction{ get{ return m_isCallMobageInduction; } }
	
	private string m_CallMobageInductionMes = string.Empty;
	public string CallMobageInductionMes{ get{ return m_CallMobageInductionMes; } }
	
	
	public bool isClose{ get{ return m_isClose; } }
	//-----------------------------------------------------
	public void Exit()
	{
        // Nulling the field lets Exit run more than once and makes OnGUI and CallBack stop.
        if (m_WebViewObject != null)
        {
            m_WebViewObject.SetVisibility( false );
            Destroy( m_WebViewObject.gameObject );
            m_WebViewObject = null;
        }
	}
	
	void OnDestroy()
	{
		Exit();
	}
	//-----------------------------------------------------
	public void Create( string URL, Camera gui_cam = null )
	{
		// On a 640x1136 screen, ButtonHeight is 113.6 and MobageKidoVoidWidth is (int)(640 *
		// 0.11875) = 76.
		float ButtonHeight  = Screen.height * 0.1f;
		int MobageKidoVoidWidth = ( int )( Mathf.Min( Screen.width, Screen.height ) * 0.11875f );
		
		float ButtonWidth = 512.0f;
		float ButtonTextHeight = 64.0f;
		float ScaleRate = ButtonHeight/ButtonTextHeight;
		float tmp = CommonFunc.ReturnSmall( ( ( float )UnityEngine.Screen.width )/ButtonWidth,
			ScaleRate
			);
		
		// The bottom bar is the full width across the lowest tenth of the screen.
		m_ButtonBackRect    = new Rect( 0, Screen.height - ButtonHeight, Screen.width, ButtonHeight);
		// Centers the scaled button horizontally; y puts its center on the bar's center, since H -
		// (ButtonHeight + h) / 2 = (H - ButtonHeight / 2) - h / 2.
		m_ButtonRect.x      = ( ( ( float )UnityEngine.Screen.width )-ButtonWidth*tmp  )/2.0f;
		m_ButtonRect.y      = ( ( ( float )UnityEngine.Screen.height )-( ButtonHeight+ButtonTextHeight*tmp )/2.0f );
		m_ButtonRect.width  = ButtonWidth*tmp;
		m_ButtonRect.height = ButtonTextHeight * tmp;
		
		// The top bar starts MobageKidoVoidWidth from the left, leaving a square of that size
		// uncovered in the top-left corner.
		m_MobageButtonVoidRect = new Rect( MobageKidoVoidWidth, 0, Screen.width - MobageKidoVoidWidth, MobageKidoVoidWidth );
		
		// Without a frame, the top and bottom margins match the two bars, so the page fills the
		// space between them.
		int margin_up   = MobageKidoVoidWidth, margin_down = (int)( Screen.height * 0.1f ), margin_left = 0, margin_right= 0;
		//枠オブジェクトがあるならサイズ調整する
		if( WebViewFramePref && gui_cam )
		{
			GameObject obj = Instantiate( WebViewFramePref ) as GameObject;
			
			GameObject _object = CommonFunc.SearchChild( obj , "BG2" );
			// The frame's "BG2" sprite is tinted black at alpha 127 of 255, roughly half
			// transparent.
			Tk2dUtil.SetSpriteColor( _object , new Color32( 0, 0, 0, 127 ) );
			
			GameObject LeftUpKado	= CommonFunc.SearchChild( obj , "WindowKado01" );
			GameObject LrightDownKado 	= CommonFunc.SearchChild( obj , "WindowKado04" );
			
			// Screen points have y counted from the bottom, so the top margin is Screen.height
			// minus the top-left y, while the bottom margin is the bottom-right y as it is.
			Vector3 left_up = gui_cam.WorldToScreenPoint( LeftUpKado.transform.position );
			Vector3 right_down = gui_cam.WorldToScreenPoint( LrightDownKado.transform.position );
			
			margin_left  = (int)left_up.x;
			margin_up    = Screen.height - (int)left_up.y;
			margin_right = Screen.width - (int)right_down.x;
			margin_down  = (int)right_down.y;
			
			
			// Re-centers the button inside the bottom margin: with margin_down 100 and button
			// height 64, y = H - 100 + 18.
			m_ButtonRect.y = Screen.height - margin_down + ( margin_down - m_ButtonRect.height ) * 0.5f;
			
			m_WebViewFrame = obj;
		}
		
		m_WebViewObject = (new GameObject("WebViewObject")).AddComponent<WebViewObject>();
		// Registers CallBack to receive the messages the page sends.
		m_WebViewObject.Init( CallBack );
		
		m_WebViewObject.SetMargins( 
			margin_left, 
			margin_up, 
			margin_right,
			margin_down
			);
		
		m_WebViewObject.LoadURL( URL );
		
		
        m_WebViewObject.SetVisibility(true);

    	// On these platforms the page gets window.Unity.call, which passes a message by briefly
    	// adding an iframe whose source is 'unity:' followed by the message.
    	switch (Application.platform) 
		{
    		case RuntimePlatform.OSXEditor:
    		case RuntimePlatform.OSXPlayer:
    		case RuntimePlatform.IPhonePlayer:
		    	// NOTE: depending on the synchronization between JS evaluation and Unity's 
		    	// IMGUI loop, you may encounter a noticeable lag from IMGUI when invoking 
		    	// Unity.call(). It may not be desirable for certain situations.
		    	m_WebViewObject.EvaluateJS(
					"window.addEventListener('load', function() {" +
					"\twindow.Unity = {" +
					"\t\tcall:function(msg) {" +
					"\t\t\tvar iframe = document.createElement('IFRAME');" +
					"\t\t\tiframe.setAttribute('src', 'unity:' + msg);" +
					"\t\t\tdocument.documentElement.appendChild(iframe);" +
					"\t\t\tiframe.parentNode.removeChild(iframe);" +
					"\t\t\tiframe = null;" +
					"\t\t}" +
					"\t}" +
					"}, false);");
			
		    	break;
		    	
	    	default:
	    		break;
		}
    	
		// On every platform a click anywhere on the loaded page sends 'clicked'; CallBack matches
		// none of its cases for it, so it changes no state.
		m_WebViewObject.EvaluateJS(
			"window.addEventListener('load', function() {" +
			"\twindow.addEventListener('click', function() {" +
			"\t\tUnity.call('clicked');" +
			"\t}, false);" +
			"}, false);");
	}
			
	private void OnGUI()
	{
		// Nothing is drawn before Create or after closing, even though the web view may still be
		// on screen until Exit.
		if( ( m_WebViewObject == null ) || isClose )
		{
			return;
		}
		
		// The skin gives the label-less button its look.
		GUI.skin = WebCloseButton;       
		
		//Mobage風キドの影部用のバーを描画
		if( m_WebViewFrame == null )
		{
			//上バーの作成
			GUI.DrawTexture( m_MobageButtonVoidRect, WebCloseButtonBack );
			
			//下バーの作成
			GUI.DrawTexture( m_ButtonBackRect, WebCloseButtonBack ); 
		}
		
		if( GUI.Button( m_ButtonRect , string.Empty ) )
		{
			bool isTouchClose = false;
			//ボタンタッチ距離で閉じる距離内にあるかを確認
			{

				//ボタン中心からX軸の距離が画面幅に対してこの割合未満なら閉じ範囲として扱う
				float end_area_rate = 110.0f/512.0f;
				
				// A press closes only if its x is within 110/512 (about 0.215) of the screen width
				// from the button center, e.g. about 137 px on a 640-wide screen.
				float center_rate  = Mathf.Abs( GameInput.mousePosition.x - m_ButtonRect.center.x )/Screen.width;
				isTouchClose =	( center_rate < end_area_rate );
			}
			
			
			//ボタンタッチ距離内の処理
			if( isTouchClose )
			{
				m_isClose = true;
				DestroyWebViewFrame();
			}
		}
	}
	//-----------------------------------------------------
	// call from unity://webviewobject
    private void CallBack(string Mes)
    {	
		// Messages that arrive before Create or after closing are ignored.
		if( ( m_WebViewObject == null ) || isClose )
		{
			return;
		}
		
		//招待ウィンドウ呼び出しの場合
		if( Mes == "Home_CallInviteWindow" )
		{
			m_isClose = true;
			m_isCallInvite = true;
			// The invite window opens right away and isCallInvite stays true for callers to see.
			HomeMenu.Instance.OpenInviteWindow();
		}
		
		
		if( Mes.StartsWith( "MobageInduction:" ) )
		{
			m_isClose = true;
			//呼び出されたMobageオープン予告画面のアドレスを取得する
			m_isCallMobageInduction = true;
			// Keeps only the text after the prefix: "MobageInduction:abc" stores "abc".
			m_CallMobageInductionMes = Mes.Substring( "MobageInduction:".Length );
		}
		
		// Closes and clears the induction flag, so callers see a plain close.
		if( Mes == "MobageInductionClose" )
		{
			m_isClose = true;
			m_isCallMobageInduction = false;
		}
		
		//予期せぬ外部からの終了フラグが下がった場合はフレームも消す
		if( m_isClose ){ DestroyWebViewFrame(); }
    }
}
