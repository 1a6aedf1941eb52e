/*
 * Builds and runs the title screen. Awake instantiates the TitleBGLayout prefab, finds the bars,
 * download text and gauge pieces by child name, sets the button captions, and hides the download
 * text and gauge. Outside code then calls Init with a GUI camera: it either jumps straight to the
 * started state or wraps the four buttons and may open a login confirmation window. Update waits
 * on that window first, then polls each button and acts on hits. Pressing start destroys the top
 * widgets, shows the gauge and sets m_StartOn, which stops polling and is what IsPushStart
 * reports.
 */
using UnityEngine;
using Mobage;
using System.Collections.Generic;

public class TitleTop : MonoBehaviour 
{
	public GameObject TitleBGLayout;
	public GameObject TitleBGLayout_Yahoo;
	public GameObject WindowManagePrefab;

	/// <summary>
	/// Root of the instantiated title layout; every SearchChild lookup in this class starts here.
	/// </summary>
	private GameObject m_TitleBG = null;
	private GameObject m_Bar = null;
	private GameObject m_BarSub = null;
	private GameObject m_DownloadText = null;
	private GameObject m_DownloadTextBG = null;
	private GameObject m_WndManage = null;

	/// <summary>
	/// Empty parent created in Awake so that the bar background and both Parts objects can be shown
	/// or hidden with one recursive call.
	/// </summary>
	private GameObject m_GageBG = null;

	enum eBtn
	{
		Agreement,
		LiteService,
		Start,
		Option,
		Max,
	}

	/// <summary>
	/// Slot i pairs with eBtn value i and with BtnName[i]; eBtn.Max is never stored, so four slots
	/// cover every button.
	/// </summary>
	private CommonUIButton[] m_Btn = new CommonUIButton[4];
	private string[] BtnName = new string[]
	{
		"Btn01",
		"Btn02",
		"Btn03",
		"Btn_Set",
	};

	/// <summary>
	/// Children removed when start is pressed: the three buttons, the option button, the start
	/// description text and BG02.
	/// </summary>
	private string[] LayoutNameOnDestroy = new string[]
	{
		"Btn01",
		"Btn02",
		"Btn03",
		"Text_01",
		"BG02",
		"Btn_Set",
	};

	private bool m_EnableConfirmWnd = false;
	private Camera m_GUICamera = null;
	private LoginConfirmWnd m_LoginConfirmWnd = null;
	private bool m_StartOn = false;

	/// <summary>
	/// Turns true after the start button, a successful login confirmation or a skipped title, and
	/// never turns false again.
	/// </summary>
	public bool IsPushStart()
	{
		return m_StartOn;
	}
	public GameObject indicatorBar
	{
		get{ return m_Bar; }
	}
	public GameObject subIndicatorBar
	{
		get{ return m_BarSub; }
	}
	public GameObject downloadText
	{
		get{ return m_DownloadText; }
	}

	//--------------------------------------
	public void Init(Camera GUICamera, bool skip_title, bool enable_device_change, bool confirm_login)
	{
		//--------------------
		// スキップ
		if( skip_title == true )
		{
			// Camera and buttons are left unset on this path, so m_Btn stays all null and Update
			// only sees the started state.
			OnHitButtonStart();
			return;
		}

		//--------------------
		// Button作成
		m_EnableConfirmWnd = confirm_login;
		m_GUICamera = GUICamera;
		for( int i=0; i<4; i++ )
		{
			// BtnObj is passed as the button's root, while its Btn_Push child is what the button
			// wraps.
			GameObject BtnObj = CommonFunc.SearchChild(m_TitleBG, BtnName[i]);
			GameObject LocalButton = CommonFunc.SearchChild(BtnObj, "Btn_Push");

			m_Btn[i] = new CommonUIButton();
			m_Btn[i].Create( GUICamera, LocalButton, null, BtnObj );
		}

		//--------------------
		// ログイン周り作成

		if( m_EnableConfirmWnd == true )
		{
			// An existing window manager is reused if Init runs again before it is destroyed.
			if( m_WndManage == null )
			{
				m_WndManage = GameObject.Instantiate(WindowManagePrefab) as GameObject;
			}

			// While this component exists, UpdateLoginConfirm keeps Update from polling the title
			// buttons.
			m_LoginConfirmWnd = gameObject.AddComponent<LoginConfirmWnd>();
			m_LoginConfirmWnd.Open( m_GUICamera, m_WndManage );
		}
	}

	public void ActiveDownloadText( bool flag )
	{
		if( m_DownloadText != null )
		{
			CommonFunc.SetActive( m_DownloadText, flag );
		}
		if( m_DownloadTextBG != null )
		{
			CommonFunc.SetActive( m_DownloadTextBG, flag );
		}
	}

	public void ActiveGage( bool flag )
	{
		if( m_GageBG )
		{
			CommonFunc.SetActiveRecursively( m_GageBG, flag );
		}
	}

	//--------------------------------------
	// Function for Tansaku App
	//--------------------------------------
	private void Awake()
	{
		m_StartOn = false;

		//--------------------
		// リソース作成

		m_TitleBG = GameObject.Instantiate(TitleBGLayout) as GameObject;

		m_Bar = CommonFunc.SearchChild(m_TitleBG, "Bar_S");
		m_BarSub = CommonFunc.SearchChild(m_TitleBG, "Bar_Bule");
		m_DownloadText = CommonFunc.SearchChild(m_TitleBG, "Text_00");
		m_DownloadTextBG = CommonFunc.SearchChild(m_TitleBG, "Bar_base");

		Tk2dUtil.SetText(m_DownloadText, AllText.GetString(AllText.TitleDownloadInfo));
		CommonFunc.SetActive(m_DownloadText, false);
		CommonFunc.SetActive(m_DownloadTextBG, false);

		// Made a child of this object, so the gauge lives outside m_TitleBG.
		m_GageBG = new GameObject("GageBG");
		m_GageBG.transform.parent = gameObject.transform;

		GameObject BarBG = CommonFunc.SearchChild(m_TitleBG, "Bar_BG");
		GameObject Parts1 = CommonFunc.SearchChild(m_TitleBG, "Parts1");
		GameObject Parts2 = CommonFunc.SearchChild(m_TitleBG, "Parts2");

		if (BarBG)
		{
			BarBG.transform.parent = m_GageBG.transform;
		}
		if (Parts1)
		{
			Parts1.transform.parent = m_GageBG.transform;
		}
		if (Parts2)
		{
			Parts2.transform.parent = m_GageBG.transform;
		}

		// The gauge stays hidden until OnHitButtonStart calls ActiveGage(true).
		CommonFunc.SetActiveRecursively( m_GageBG, false );

		//--------------------
		// 各Buttonのテキストを設定

		// 約款
		SetButtonText("Btn01", AllText.GetString(AllText.TitleTop_Btn_Agreement));
		// ライトサービス
		SetButtonText("Btn02", AllText.GetString(AllText.TitleTop_Btn_LiteService));
		// 冒険にいく
		SetButtonText("Btn03", AllText.GetString(AllText.TitleTop_Btn_Start));

		// スタートボタンの説明文のテキストを設定
		GameObject Text_01	= CommonFunc.SearchChild( m_TitleBG, "Text_01" );
		Tk2dUtil.SetText(Text_01, AllText.GetString(AllText.TitleTop_Agree_text));

		// Moves the download text under the same parent as Text_01, so it sits beside the
		// description text.
		m_DownloadText.transform.parent = Text_01.transform.parent;  
	}

	private void SetButtonText(string btn_name, string text)
	{
		GameObject Obj =  CommonFunc.SearchChild( m_TitleBG, btn_name );
		GameObject Text =  CommonFunc.SearchChild( Obj, "Text_Btn" );
		Tk2dUtil.SetText(Text, text) ;
	}

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		// ログインチェック
		if(UpdateLoginConfirm() == true )
		{
			return;
		}

		// スタートボタンを押したなら再チェックしない
		if( m_StartOn == true )
		{
			return;
		}

		// 各Button更新
		float time = Time.deltaTime;
		for( int i=0; i<4; i++ )
		{
			// Entries stay null when Init took the skip path or has not run yet.
			if( m_Btn[i] == null )	continue;

			m_Btn[i].Exec( time );

			if( m_Btn[i].HitCheck(false, true) == true )
			{
				OnHitButton(i);
			}
		}
	}

	// ログインチェック
	bool UpdateLoginConfirm()
	{
		// Once Destroy has taken effect at the end of the frame, Unity's null comparison treats
		// the component as null, so button polling resumes on later frames.
		if( null == m_LoginConfirmWnd )
		{
			return false;
		}
		// Returning true while the window is open blocks button handling for that frame.
		if( m_LoginConfirmWnd.isEnd == false )
		{
			return true;
		}

		if( m_LoginConfirmWnd.isLogin == true )
		{
			// スタートボタンを押したのと同等の処理
			OnHitButtonStart();
		}
		
		// The component and the window manager are removed on the frame the window ends, whether
		// or not login succeeded.
		Destroy( m_LoginConfirmWnd );
		Destroy( m_WndManage );
		
		return true;
	}

	//--------------------------------------
	// Button処理を追加
	//--------------------------------------
	// Button押したときの処理
	void OnHitButton( int btn_no )
	{
		// The index comes from the Update loop, so 0 to 3 map onto the first four eBtn values.
		switch( (eBtn)btn_no )
		{
		case eBtn.Agreement:
			MobageJPService.openDocument(MobageDocument.Terms, onDialogComplete);
			break;
		case eBtn.LiteService:
			MobageJPService.openDocument(MobageDocument.LightChargeRuleUrl, onDialogComplete);
			break;
		case eBtn.Start:
			OnHitButtonStart();
			break;
		case eBtn.Option:
			// Leaves the title scene for the Option scene, using the GUI camera for the fade.
			BMApplication.FadeoutLoadLevel("Option",m_GUICamera);
			break;
		}
	}

	// 冒険へ行くボタンを押したときの処理
	private void OnHitButtonStart()
	{
		// Buttons are removed before m_StartOn is set, and Update then skips further polling.
		DestroyTopButton();
		ActiveGage( true );

		m_StartOn = true;
	}

	// Callback
	void onDialogComplete()
	{
	}

	// トップ画面のボタン類を消す
	void DestroyTopButton()
	{
		// Every target is looked up first and destroyed afterwards; a name with no match adds null
		// to the list.
		List<GameObject> list = new List<GameObject>();
		for( int i=0; i<LayoutNameOnDestroy.Length; i++ )
		{
			string name = LayoutNameOnDestroy[i];
			GameObject obj = CommonFunc.SearchChild(m_TitleBG, name);
			list.Add(obj);
		}

		// 全ての削除
		foreach( GameObject obj in list )
		{
			Destroy( obj );
		}
	}
}
