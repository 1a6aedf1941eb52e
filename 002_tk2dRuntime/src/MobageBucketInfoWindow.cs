/*
 * Shows an info web page in a window loaded from Resources and reports when the user is done with
 * it. OpenWindow creates the window and points its web view at a page on the public server. Start
 * limits input to the login-info layer and hides the coin button. Update waits for the web view to
 * close, then removes the window, restores input and the coin button, and sets m_End. If the page
 * asked for an item incentive and the bucket allows one, Update opens a dialog, and isEnd stays
 * false until that dialog is answered.
 */
using UnityEngine;


public class MobageBucketInfoWindow : MonoBehaviour
{
	//--------------------------------------------------
	// Accessor
	//--------------------------------------------------
	public bool isEnd
	{
		get
		{ 
			return m_End && !m_ItemInfoDisp;
		}
	}

	//--------------------------------------------------
	// Member
	//--------------------------------------------------
	private bool m_End = false;
	private bool m_Cancel = false;
	private bool m_ItemInfoDisp = false;

	private GameObject m_WindowObj;
	private CommonUIButton m_Btn;
	private Camera m_Camera;
	
	public bool isCancel
	{
		get
		{
			return m_Cancel;
		}
	}

	//--------------------------------------------------
	// 
	//--------------------------------------------------
	public void OpenWindow() 
	{
		GameObject prefab = Resources.Load("LoginWindow/LoginInfoWebView") as GameObject;
		
		if (null == prefab)
		{	
			Debug.Log("WIN PREFAB GA NAIYO.");
			return;
		}
		
		m_WindowObj = Instantiate(prefab) as GameObject;
		if (null == m_WindowObj)
		{
			return;
		}

		GameObject camera = CommonFunc.SearchChild(m_WindowObj, "GuiCamera");
		if( null != camera )
		{
			m_Camera = camera.GetComponent<Camera>();
		}

		GameObject bmWebView = CommonFunc.SearchChild(m_WindowObj, "BMWebView");
		if( null != bmWebView )
		{
			string url = AppWeb.PUB_server + "MobageInduction/index.html";
			m_WebView = bmWebView.GetComponent<BMWebView>();
			m_WebView.Create(url, null);
		}
	}

	//--------------------------------------------------
	// callback 
	//--------------------------------------------------
	private BMWebView m_WebView;

	protected void Start()
	{
		m_End = false;
		
		// Reset to false first so the call below is not skipped as a no-op.
		m_LimitInput = false;
		SetLimitInput(true);
		
		MobageCoinButton.enableDisp = false;
	}
	
	private bool m_LimitInput;
	/// <summary>
	/// Repeated calls with the same flag do nothing. true disables every input layer except
	/// LOGIN_INFO, and false clears all disabled layers.
	/// </summary>
	protected void SetLimitInput(bool flag)
	{
		if(m_LimitInput == flag)
			return;
		
		if(flag)
		{
			GameInput.SetDisableLayerWithoutOne(GameInput.Layer.LOGIN_INFO);
		}
		else
		{
			GameInput.ClearDisableLayer();
		}
		
		m_LimitInput = flag;
	}
	
	void OnDestroy()
	{
		SetLimitInput(false);

		MobageCoinButton.enableDisp = true;
	}
	void Update() 
	{
		// Any answer to the incentive dialog ends the wait that isEnd depends on.
		if(m_ItemInfoDisp && SystemDialog.GetResult() != SystemDialog.RESULT.NONE)
		{
			m_ItemInfoDisp = false;
		}
		
		// ===================================

		bool incentive = false;
		bool isEnd = false;
		string msg = string.Empty;
		
		if(m_WebView != null && m_WebView.isClose)
		{
			isEnd = true;
			if(m_WebView.isCallMobageInduction)
			{	// 誘導アイテムのメールに振り替え
				incentive = true;
				// The page passes an item table index as text. That item's name is put into the
				// incentive message.
				int index = int.Parse(m_WebView.CallMobageInductionMes);
				string name = ItemTbl.GetData(index).Base.Name;
				msg = string.Format(AllText.GetString(AllText.ABTestItemIncentiveMsg), name);
			}
			m_WebView.Exit(); // 他の処理の前に入れなきゃダメ

			Destroy(m_WebView.gameObject);
			m_WebView = null;
		}

		if(m_Btn != null)
		{
			m_Btn.Exec(Time.deltaTime);
			if(m_Btn.HitCheck(false))
			{
				msg = AllText.GetString(AllText.ABTestItemIncentiveMsg);
				incentive = true;
			}
		}

		if(isEnd)
		{
			SetLimitInput(false);
			Destroy(m_WindowObj);
			m_WindowObj = null;
			m_End = true;
			
			MobageCoinButton.enableDisp = true;
		}

		// The dialog opens only for buckets that grant an item incentive. Otherwise the request is
		// dropped.
		if(incentive && MobageBucketTest.ExistItemIncentive() )
		{
			string title = AllText.GetString(AllText.ABTestItemIncentiveTitle);
			SystemDialog.Open(title, msg);
			m_ItemInfoDisp = true;
		}
	}
	
	private void CreateButton()
	{
		if(null == m_WindowObj)
			return;

		m_Btn = new CommonUIButton();
		m_Btn.inputLayer =  GameInput.Layer.LOGIN_INFO;

		GameObject target = CommonFunc.SearchChild(m_WindowObj, "Btn_01");
		GameObject push = CommonFunc.SearchChild(target, "Btn_Push");
		m_Btn.Create(m_Camera, push, null, target);
	}
}
