/*
 * Debug modal window with a title, a message and an OK button, with ScreenRect given as fractions
 * of the screen. OK sets the result to Close, after which OnGUI stops drawing and IsClose returns
 * true; with DestroyOnClose the GameObject is destroyed too.
 */
using UnityEngine;

public class DebugMessageWindow : MonoBehaviour {
	public enum Result {
		None,
		Close,
		OK,
		CANCEL,
	}
	

	public GUISkin		Skin;
	public Rect			ScreenRect = new Rect( 0.1f, 0.1f, 0.8f, 0.8f );
	public string		TitleText = "タイトル";
	public string		Message = "メッセージ";
	public bool			DestroyOnClose;

	private int			m_WindowID;

	private Result		m_Result;

	/// <summary>
	/// Shared counter that gives each instance its own GUI.Window id in Awake, starting at 10000.
	/// </summary>
	private static int	g_WindowCount=10000;

	public bool		IsClose(){
		return ( Result.Close == m_Result );
	}

	void Awake()
	{
		m_WindowID	= g_WindowCount++;
		
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnGUI() {
		if( Result.None != m_Result ){
			// 結果が用意されてるなら、表示しない
			return;
		}
		
		Rect rect = new Rect( Screen.width * ScreenRect.xMin, 
						      Screen.height * ScreenRect.yMin, 
						      Screen.width * ScreenRect.width, 
						      Screen.height * ScreenRect.height );
		
		GUI.skin = Skin;
		GUI.Window (m_WindowID, rect, DoMyWindow, TitleText);
	}

	void DoMyWindow(int windowID) {
		float height = Screen.height * 0.07f;
		// Content is inset by 5% of the window height at the top and 2% of its width on each side.
		float vspacer = Screen.height * ScreenRect.height * 0.05f;
		float contentHeight = Screen.height * ScreenRect.height - vspacer * 1.5f;
		float hspacer = Screen.width * ScreenRect.width * 0.02f;
		float contentWidth = Screen.width * ScreenRect.width - hspacer * 2.0f;
				
		GUILayout.BeginArea(new Rect(hspacer, vspacer, contentWidth, contentHeight ));
		GUILayout.Label( Message );
		GUILayout.FlexibleSpace();
		
		if (GUILayout.Button("OK", GUILayout.Height(height))) {
			m_Result = Result.Close;
			if( DestroyOnClose ){
				Destroy( gameObject );
			}
		}
		GUILayout.EndArea();
	}
	
}
