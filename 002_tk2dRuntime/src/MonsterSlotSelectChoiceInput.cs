/*
 * Turns presses in a summon-choice window into a selection index and runs the rest-check web view.
 * A caller wires it up with SetGUI and optionally SetFunc and SetRestPHPPath, then polls
 * InputCheck every frame. While a web view exists, input only watches for it to close. Pressing
 * rest first requests a jump code from the server, and GetCodeSuccess builds the page address from
 * that code.
 */
using UnityEngine;
/*==============================================================================
	召喚タイプの入力処理
==============================================================================*/
public class MonsterSlotSelectChoiceInput : MonoBehaviour
{
	/// <summary>
	/// Maps the window's button index to the value InputCheck returns; without one, the raw index
	/// passes through.
	/// </summary>
	public delegate int ConvertInputIdxFunc( int idx ) ;
	MonsterSlotSelectChoiceWindow m_Wnd = null ;
	ConvertInputIdxFunc m_ConvFunc = null ;
	BMWebView m_WebView = null ;
	AppWeb m_AppWeb = null ;
	string m_PHPPath = string.Empty;

	public GameObject prefWebView = null ;

	public void SetGUI( MonsterSlotSelectChoiceWindow wnd )
	{
		m_Wnd = wnd ;
	}
	public void SetFunc( ConvertInputIdxFunc func )
	{
		m_ConvFunc = func ;
	}
	public void SetRestPHPPath( string path )
	{
		m_PHPPath = path;
	}
	//ボタンなどの入力
	//戻り値は、(操作した) ボタン番号. 動作しなければ -1
	public int InputCheck()
	{
		if( m_Wnd == null ){ return -1 ; }
		// While the web view exists, only it is serviced. After DeleteWebView destroys it, Unity's
		// overloaded null check makes m_WebView compare equal to null, so window input resumes on
		// a later frame.
		if( m_WebView != null )
		{
			if( m_WebView.isClose == true )
			{
				DeleteWebView() ;
			}
			return -1;
		}
		
		int hit_idx = m_Wnd.InputCheck() ;
		// Close destroys this object and returns -1, so the caller sees no choice.
		if( m_Wnd.IsClose == true )
		{
			GameObject.Destroy( this.gameObject );
			return -1 ;
		}
		if( m_Wnd.IsRest == true )
		{
			OpenWebView() ;
			return -1 ;
		}
		
		if( hit_idx < 0 ){ return -1 ; }
		
		if( m_ConvFunc != null )
		{
			hit_idx = m_ConvFunc( hit_idx ) ;
		}
		return hit_idx ;
	}
	void OpenWebView()
	{
		if( m_PHPPath == string.Empty )
		{
			Util.Log( "OpenWebView Error" );
			return;
		}
		// The indicator stays on until GetCodeSuccess or GetCodeError turns it off. The web view
		// object is created at once but loads a page only after the code arrives.
		CircleIndicator.SetEnable( true );
		m_AppWeb = gameObject.AddComponent<AppWeb>() ;
		m_AppWeb.CodePath = "Game2/Home/GetURLJumpCode.php" ;
		WWWForm form = new WWWForm() ;
		form.AddField( "UserID", UserStatus.systemInfo.UserID );
		m_AppWeb.SetWWWForm( form ) ;
		m_AppWeb.ExecRequest(GetCodeSuccess, GetCodeError, true) ;
		
		GameObject web_obj = Instantiate(prefWebView) as GameObject ;
		m_WebView = web_obj.GetComponent<BMWebView>();
	}
	void GetCodeSuccess(string text)
	{
		CircleIndicator.SetEnable(false);
		Util.Log(text);
		/*------------------------------
			ルーチン通信コールバック
		------------------------------*/
		URLJumpCodeData data = LitJson.JsonMapper.ToObject<URLJumpCodeData>(text);
		if(data == null)
		{
			DeleteWebView();
			Util.Log("code is null.");
			return;
		}
		// The view may already be gone if the user closed it before the response came back.
		if(m_WebView == null)
		{
			DeleteWebView();
			Util.Log("web view is null.");
			return;
		}
		string url = AppWeb.PUB_server+m_PHPPath;
		url += "?";
		url += "UserID=" + UserStatus.systemInfo.UserID + "&";
		url += "Code=" + data.Code;
		m_WebView.Create(url, null);
	}

	void GetCodeError(int err_no)
	{
		Util.Log(err_no);
		DeleteWebView();
		CircleIndicator.SetEnable(false);
	}
	
	void DeleteWebView()
	{
		GameObject.Destroy(m_AppWeb);
		if(m_WebView != null)
		{
			GameObject.Destroy(m_WebView.gameObject);
		}
	}
}
