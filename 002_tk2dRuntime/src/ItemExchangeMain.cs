/*
 * Runs the item exchange screen as a state machine. Start registers init, exec and exit handlers
 * for each State, and Update advances them every frame. Init sends the exchange info request while
 * a child object downloads the user's item list and game status, and TopMenu appears only after
 * all three finish. A pick in Select goes through a yes/no confirm, a server request and a result
 * window that returns to Select. The AppWeb callbacks only set m_Info, m_NG, m_NGText,
 * m_ExchangeResult and m_ErrCode, which the Exec handlers poll.
 */
using UnityEngine;

public class ItemExchangeMain : StateBehaviour
{
	public Camera camGUI;
	public CameraFader camFader;
	public GameObject prefHomeBtn;
	public GameObject prefTopMenu;
	public GameObject prefSelectWnd;

	/// <summary>
	/// Exchange info from the server; its data array feeds the select window and is indexed by
	/// m_SelectIdx.
	/// </summary>
	private ItemExchangeInfo m_Info;
	private CommonHomeButton m_HomeBtn;
	private GameObject m_TopMenu;
	private CommonUIButton m_TopBtn;
	private ItemExchangeSelect m_SelectWnd;
	private MonsterSlotSelectChoiceInput m_SelectInput;
	private UserItemList m_UserItemList;
	/// <summary>
	/// Index into m_Info.data picked in Select; Init_ConfirmExchange and RequestItemExchange both
	/// read it, so it must stay unchanged between them.
	/// </summary>
	private int m_SelectIdx;
	/// <summary>
	/// Error number shown by the finish window when an exchange fails; it is 10000 when the server
	/// answers "ERROR".
	/// </summary>
	private int m_ErrCode;
	/// <summary>
	/// Set on an "NG" reply from either request or on an info request error; the Exec handlers of
	/// Init and RequestExchange check it first and switch to the NG state.
	/// </summary>
	private bool m_NG;
	private AppWebGameStatus m_AppWebGameStatus;
	private ExchangeResult m_ExchangeResult;
	private string m_NGText = string.Empty;

	void Start()
	{
		// Init is the starting state; End has only an init handler, which leaves the scene.
		SetStateFuncs( new StateBehaviour.StateFuncs[]{
			new StateBehaviour.StateFuncs( (int)State.Init, Init_Init, Exec_Init, Exit_Init ),
			new StateBehaviour.StateFuncs( (int)State.TopMenu, Init_TopMenu, Exec_TopMenu, Exit_TopMenu ),
			new StateBehaviour.StateFuncs( (int)State.Select, Init_Select, Exec_Select, Exit_Select ),
			new StateBehaviour.StateFuncs( (int)State.ConfirmExchange, Init_ConfirmExchange, Exec_ConfirmExchange, Exit_ConfirmExchange ),
			new StateBehaviour.StateFuncs( (int)State.RequestExchange, Init_RequestExchange, Exec_RequestExchange, Exit_RequestExchange ),
			new StateBehaviour.StateFuncs( (int)State.FinishExchange, Init_FinishExchange, Exec_FinishExchange, Exit_FinishExchange ),
			new StateBehaviour.StateFuncs( (int)State.NG, Init_NG, Exec_NG, Exit_NG ),
			new StateBehaviour.StateFuncs( (int)State.End, Init_End, null, null ),
		}, (int)State.Init );
	}

	void Update()
	{
		UpdateState();
	}

	// 初期化
	void Init_Init()
	{
		// The indicator stays on until Exit_Init and covers all three requests started here.
		CircleIndicator.SetEnable( true );
		camFader.SetOut();
		RequestItemExchangeInfo();

		// The item list and game status components live on one child object for the whole screen;
		// ItemExchangeSuccess reuses both to refresh after an exchange.
		GameObject listObj = new GameObject( "UserItemList" );
		listObj.transform.parent = transform;
		m_UserItemList = listObj.AddComponent< UserItemList >();
		m_UserItemList.StartDownload();
		m_AppWebGameStatus = listObj.AddComponent< AppWebGameStatus >();
		m_AppWebGameStatus.RequestGameStatus( UserStatus.systemInfo.UserID );
	}
	void Exec_Init()
	{
		// NG is checked before the busy flags, so an info error leaves at once even while the item
		// list is still downloading.
		if( m_NG ){
			ChangeState( (int)State.NG );
			return;
		}
		if( m_UserItemList.isExec ){
			return;
		}
		if( m_AppWebGameStatus.IsExecRequest() ){
			return;
		}
		// m_Info stays null until the info reply is parsed; a failed request sets m_NG instead.
		if( m_Info == null ){
			return;
		}
		ChangeState( (int)State.TopMenu );
	}
	void Exit_Init()
	{
		camFader.StartFadeIn();
		CircleIndicator.SetEnable( false );

		// The home/back button is created once here and is polled only in Exec_TopMenu.
		GameObject homeObj = GameObject.Instantiate( prefHomeBtn ) as GameObject;
		homeObj.transform.parent = transform;
		m_HomeBtn = homeObj.GetComponent< CommonHomeButton >();
		m_HomeBtn.Create( CommonHomeButton.eType.HomeAndBackButton, camGUI );
	}

	// トップメニュー
	void Init_TopMenu()
	{
		// The top menu is built only on first entry; later entries reactivate it, and Exit_TopMenu
		// hides it instead of destroying it.
		if( m_TopMenu == null ){
			m_TopMenu = GameObject.Instantiate( prefTopMenu ) as GameObject;
			m_TopMenu.transform.parent = transform;
			Tk2dUtil.SetText( m_TopMenu, "Text_Midashi", AllText.GetString( AllText.ItemExchange_Title ) );
			Tk2dUtil.SetText( m_TopMenu, "Text_Btn", AllText.GetString( AllText.ItemExchange_TopBtn ) );
			// Shows the msg string from the server info reply.
			Tk2dUtil.SetText( m_TopMenu, "Text_01", m_Info.msg );
			GameObject btnObj = CommonFunc.SearchChildNameStrict( m_TopMenu, "Btn_04" );
			GameObject pushObj = CommonFunc.SearchChild( btnObj, "Btn_Push" );
			m_TopBtn = new CommonUIButton();
			m_TopBtn.Create( camGUI, pushObj, null, btnObj );
			m_TopBtn.PushSE = eCommonSE.Selection;
		}
		CommonFunc.SetActive( m_TopMenu, true );
	}
	void Exec_TopMenu()
	{
		// The top button is polled first; a hit switches to Select, and the home/back checks still
		// run in the same frame.
		m_TopBtn.Exec( Time.deltaTime );
		if( m_TopBtn.HitCheck() ){
			ChangeState( (int)State.Select );
		}

		m_HomeBtn.InputCheck();
		if( m_HomeBtn.isPushBack ){
			// Back returns to the level reported by GetPrevLevelName; home always loads HomeMain.
			BMApplication.FadeoutLoadLevel( BMApplication.GetPrevLevelName(), camGUI );
		}
		else if( m_HomeBtn.isPushHome ){
			BMApplication.FadeoutLoadLevel( "HomeMain", camGUI );
		}
	}
	void Exit_TopMenu()
	{
		CommonFunc.SetActive( m_TopMenu, false );
	}

	// 交換選択
	void Init_Select()
	{
		// The window is rebuilt whenever it is null, which happens after Exit_FinishExchange
		// destroys it, so the owned counts come from the refreshed item list.
		if( m_SelectWnd == null ){
			GameObject wndObj = GameObject.Instantiate( prefSelectWnd ) as GameObject;
			m_SelectWnd = wndObj.GetComponent< ItemExchangeSelect >();
			m_SelectWnd.Create( m_Info, camGUI, m_UserItemList );
			m_SelectInput = m_SelectWnd.GetComponent< MonsterSlotSelectChoiceInput >();
		}
	}
	void Exec_Select()
	{
		if( m_SelectWnd == null ){
			BMApplication.FadeoutLoadLevel( "HomeMain", camGUI );
		}
		// A negative index means no choice yet; otherwise it is used directly as an index into
		// m_Info.data, the array the window's buttons were built from in order.
		int idx = m_SelectInput.InputCheck();
		if( idx < 0 ){
			return;
		}
		m_SelectIdx = idx;
		ChangeState( (int)State.ConfirmExchange );
	}
	void Exit_Select()
	{
	}

	// 交換確認
	void Init_ConfirmExchange()
	{
		ItemExchangeData ex = m_Info.data[ m_SelectIdx ];
		// The confirm text shows the reward with its count; for example an Item reward of 3
		// becomes the item name, the CommonKakeru text and "3".
		string name = GetItemName( ex.get_item_type, ex.get_item_id, ex.get_item_num );
		CommonWindow win = WindowManage.SetText_YesNo( string.Format( AllText.GetString( AllText.ItemExchange_ConfirmExchange ), name ), camGUI, false );
		win.transform.position = new Vector3( 0, 0, -3.0f );
		win.ReqOpen();
	}
	void Exec_ConfirmExchange()
	{
		if( WindowManage.CheckOpen() ){
			// Button 0 sends the exchange and button 1 returns to the choice list; any other value
			// keeps waiting.
			if( WindowManage.CheckBtnOn() == 0 ){
				ChangeState( (int)State.RequestExchange );
			}
			if( WindowManage.CheckBtnOn() == 1 ){
				ChangeState( (int)State.Select );
			}
		}
	}
	void Exit_ConfirmExchange()
	{
		// Closes the confirm dialog on both paths before the next state opens its own window.
		WindowManage.ReqClose();
	}

	// 交換リクエスト
	void Init_RequestExchange()
	{
		CircleIndicator.SetEnable( true );
		// RequestItemExchange resets m_NG, m_NGText and m_ExchangeResult before sending, so values
		// from an earlier exchange cannot end this state early.
		RequestItemExchange();
	}
	void Exec_RequestExchange()
	{
		if( m_NG ){
			ChangeState( (int)State.NG );
			return;
		}
		// After a success the callback restarts the item list download and the game status
		// request, so this state waits for both before showing the result.
		if( m_UserItemList.isExec ){
			return;
		}
		if( m_AppWebGameStatus.IsExecRequest() ){
			return;
		}
		// Wait means neither exchange callback has run yet.
		if( m_ExchangeResult == ExchangeResult.Wait ){
			return;
		}
		ChangeState( (int)State.FinishExchange );
	}
	void Exit_RequestExchange()
	{
		CircleIndicator.SetEnable( false );
	}

	// 交換終了
	void Init_FinishExchange()
	{
		CommonWindow win;
		// Success shows the finish message; Failed shows the common server error text formatted
		// with m_ErrCode.
		if( m_ExchangeResult == ExchangeResult.Success ){
			win = WindowManage.SetText_OK( AllText.GetString( AllText.ItemExchange_FinishExchange ), camGUI, false );
		}
		else{
			win = WindowManage.SetText_OK( string.Format( AllText.GetString( AllText.CommonServerErrorMsg ), m_ErrCode ), camGUI, false );
		}
		win.transform.position = new Vector3( 0, 0, -3.0f );
		win.ReqOpen();
	}
	void Exec_FinishExchange()
	{
		if( WindowManage.CheckOpen() && WindowManage.CheckBtnOn() == 0 ){
			ChangeState( (int)State.Select );
		}
	}
	void Exit_FinishExchange()
	{
		// Destroying the select window here makes Init_Select rebuild it with updated owned counts
		// on return.
		if( m_SelectWnd != null ){
			Destroy( m_SelectWnd.gameObject );
			m_SelectWnd = null;
		}
		WindowManage.ReqClose();
	}

	// NG
	void Init_NG()
	{
		// Clears the menu and the choice window so only the error dialog remains; OK then loads
		// HomeMain.
		if( m_TopMenu != null ){
			Destroy( m_TopMenu.gameObject );
		}
		if( m_SelectWnd != null ){
			Destroy( m_SelectWnd.gameObject );
		}
		CommonWindow win = WindowManage.SetText_OK( m_NGText, camGUI, false );
		win.transform.position = new Vector3( 0, 0, -3.0f );
		win.ReqOpen();
	}
	void Exec_NG()
	{
		if( WindowManage.CheckOpen() && WindowManage.CheckBtnOn() == 0 ){
			BMApplication.FadeoutLoadLevel( "HomeMain", camGUI );
		}
	}
	void Exit_NG()
	{
	}

	// 終了
	void Init_End()
	{
		BMApplication.FadeoutLoadLevel( "HomeMain", camGUI );
	}

	// 交換情報を請求
	void RequestItemExchangeInfo()
	{
		// Resets the flags before sending so Exec_Init waits for this reply rather than for stale
		// values.
		m_NG = false;
		m_Info = null;
		AppWeb web = gameObject.AddComponent< AppWeb >();
		// The info request sends an empty form.
		web.CodePath = "Game2/ItemExchange/GetItemExchangeInfo.php";
		WWWForm form = new WWWForm();
		web.SetWWWForm( form );
		web.ExecRequest( UpdateSuccess, UpdateError, true );
	}
	void UpdateSuccess( string text )
	{
		// A literal "NG" body marks an event error rather than a server error, with its own
		// message; Exec_Init then switches to NG.
		if( text == "NG" ){
			m_NG = true;
			m_NGText = AllText.GetString( AllText.ItemExchange_EventError );
			return;
		}
		Util.Log( text );
		// The reply body is JSON, mapped into ItemExchangeInfo fields by name.
		m_Info = LitJson.JsonMapper.ToObject< ItemExchangeInfo >( text );
		Destroy( gameObject.GetComponent< AppWeb >() );
	}
	void UpdateError( int error_no )
	{
		Util.Log( error_no );
		m_NG = true;
		m_NGText = string.Format( AllText.GetString( AllText.CommonServerErrorMsg ), error_no );
		Destroy( gameObject.GetComponent< AppWeb >() );
	}

	// 交換を請求
	void RequestItemExchange()
	{
		m_NG = false;
		m_NGText = string.Empty;
		// Wait keeps Exec_RequestExchange polling until one of the two callbacks sets Success or
		// Failed.
		m_ExchangeResult = ExchangeResult.Wait;
		ItemExchangeData ex = m_Info.data[ m_SelectIdx ];
		AppWeb web = gameObject.AddComponent< AppWeb >();
		web.CodePath = "Game2/ItemExchange/RequestItemExchange.php";
		WWWForm form = new WWWForm();
		form.AddField( "user_id", UserStatus.systemInfo.UserID );
		// Sends the chosen row's id and event_id along with the user id.
		form.AddField( "id", ex.id );
		form.AddField( "event_id", ex.event_id );
		web.SetWWWForm( form );
		web.ExecRequest( ItemExchangeSuccess, ItemExchangeError, true );
	}
	void ItemExchangeSuccess( string text )
	{
		// "NG" reaches the NG state through m_NG; "ERROR" goes through the failure path with code
		// 10000 and shows in the finish window instead.
		if( text == "NG" ){
			m_NG = true;
			m_NGText = AllText.GetString( AllText.ItemExchange_EventError );
			return;
		}
		if( text == "ERROR" ){
			ItemExchangeError( 10000 );
			return;
		}
		// Refreshes owned items and game status so the rebuilt choice window shows the counts
		// after payment.
		m_UserItemList.StartDownload();
		m_AppWebGameStatus.RequestGameStatus( UserStatus.systemInfo.UserID );
		m_ExchangeResult = ExchangeResult.Success;
		Destroy( gameObject.GetComponent< AppWeb >() );
	}
	void ItemExchangeError( int error_no )
	{
		m_ErrCode = error_no;
		m_ExchangeResult = ExchangeResult.Failed;
		Destroy( gameObject.GetComponent< AppWeb >() );
	}

	/// <summary>
	/// Builds a display name from type, id and count, returning "error" for any type outside the
	/// four handled; a count of zero or less is left out. For example Money with num 500 gives
	/// "500" followed by the money name, and Item or Monster with num 3 gives the name, the
	/// CommonKakeru text and 3.
	/// </summary>
	public static string GetItemName( int type, int id, int num = 0 )
	{
		string name = "error";
		switch( (MonsterLotData.eItemType)type ){
		case MonsterLotData.eItemType.Item:
			name = ItemTbl.GetData( id ).Base.Name;
			if( num > 0 ){
				name = name + AllText.GetString( AllText.CommonKakeru ) + num;
			}
			break;
		case MonsterLotData.eItemType.Money:
			name = AllText.GetString( AllText.CommonMoneyName );
			if( num > 0 ){
				name = num.ToString() + name;
			}
			break;
		case MonsterLotData.eItemType.Monster:
			name = MonsterTbl.Instance.GetData( id ).Name;
			if( num > 0 ){
				name = name + AllText.GetString( AllText.CommonKakeru ) + num;
			}
			break;
		case MonsterLotData.eItemType.SummonPoint:
			name = AllText.GetString( AllText.CommonSummonPoint );
			if( num > 0 ){
				name = num.ToString() + name;
			}
			break;
		}
		return name;
	}

	public class ItemExchangeData
	{
		public int event_id;
		public int id;
		public int get_item_type;
		public int get_item_id;
		public int get_item_num;
		/// <summary>
		/// Flat pay list read in groups of three values, type, id and num, as laid out by ePayInfo.
		/// </summary>
		public int[] pay;
		public int pay_item_type1;
		public int pay_item_id1;
		public int pay_item_num1;
		public int pay_item_type2;
		public int pay_item_id2;
		public int pay_item_num2;
		public int pay_item_type3;
		public int pay_item_id3;
		public int pay_item_num3;
		public int pay_item_type4;
		public int pay_item_id4;
		public int pay_item_num4;
		public int pay_item_type5;
		public int pay_item_id5;
		public int pay_item_num5;

		/// <summary>
		/// Offsets within one group of the pay array; InfoNum is the group size, so pay entry j
		/// starts at j * 3.
		/// </summary>
		public enum ePayInfo
		{
			Type = 0,
			Id = 1,
			Num = 2,
			InfoNum = 3,
		}
	}

	public class ItemExchangeInfo
	{
		public ItemExchangeData[] data;
		public string msg;
		public string start_date;
		public string end_date;
	}

	private enum ExchangeResult
	{
		/// <summary>
		/// Wait is set before each exchange request and is replaced by one of the callbacks.
		/// </summary>
		Wait = -1,
		Success = 0,
		Failed = 1,
	}

	private enum State
	{
		Init = 0,
		TopMenu = 1,
		Select = 2,
		ConfirmExchange = 3,
		RequestExchange = 4,
		FinishExchange = 5,
		NG = 6,
		End = 7,
	}
}
