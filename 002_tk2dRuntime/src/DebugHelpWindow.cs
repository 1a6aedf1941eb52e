/*
 * Debug viewer that steps through loading-help entries on any key press, wrapping to 0 after the
 * last, and writes each title and message into child text objects Text_00 and Text_01.
 */
using UnityEngine;

public class DebugHelpWindow : MonoBehaviour {
	private int	m_idx;

	// Use this for initialization
	void Start () {
		LoadingHelp.Init();
		string title;
		string msg;
		if( LoadingHelp.GetHelpMessage( m_idx, out title, out msg ) ){
			SetHelp( title, msg );
		}
	}

	// Update is called once per frame
	void Update () {
		if( Input.anyKeyDown ){
			++m_idx;
			// E.g. with 5 entries, index 4 plus one gives 5, which wraps to 0.
			if( LoadingHelp.GetHelpNum() <= m_idx ){
				m_idx = 0;
			}
			string title;
			string msg;
			if( LoadingHelp.GetHelpMessage( m_idx, out title, out msg ) ){
				SetHelp( title, msg );
			}
		}
	}
	
	void SetHelp( string title, string msg )
	{
		GameObject obj = CommonFunc.SearchChild( gameObject, "Text_00" );
		if( obj ){
			Tk2dUtil.SetText( obj, title );
		}
		obj = CommonFunc.SearchChild( gameObject, "Text_01" );
		if( obj ){
			Tk2dUtil.SetText( obj, msg );
		}
	}

	void OnGUI()
	{
		GUI.Label(new Rect(10, 10, 180, 80), m_idx.ToString() + "/" + LoadingHelp.GetHelpNum().ToString());
	}
}
