/*
 * Builds the monster summon screen from the prefab and turns taps on it into eInputResult values
 * for the caller. Create must run first: it instantiates the UI, allocates the four button arrays,
 * starts a banner coroutine for each usable event slot, sets up the summon buttons, lines up the
 * visible ones and sets up paging. Update then ticks every created button each frame, and the
 * caller polls InputCheck. A tap on a summon button opens a choice window whose chosen index is
 * mapped through the matching Conv_ function, and later InputCheck calls return that window's
 * results. MonsterLotManager.isIntro switches the screen to a reduced mode with a single, centred,
 * disabled normal summon button and no scrolling.
 */
using System.Collections;
using UnityEngine;

public class MonsterSlotUI : MonoBehaviour {

	/// <summary>
	/// Slot indices into m_ButtonSummon, btn_summon_name, prefSelectWindow and the convFunc table
	/// in InputCheck, so all four must keep this order; Max is the array length.
	/// </summary>
	enum eButtonSummon{
		None		= -1,
		Summon		= 0,
		SummonSPBox	,
		SummonTicketBox	,
		SummonSP	,
		SummonTicket	,
		Max	,
	}

	/// <summary>
	/// Slot indices into m_ButtonEventInfo, matched by position to the banner entries and to the
	/// evInfo table in InputCheck.
	/// </summary>
	enum eButtonEventInfo{
		None		= -1,
		EventInfo	= 0,
		EventInfo2	,
		EventInfo3	,
		EventInfo4	,
		EventInfo5	,
		Max	,
	}

	enum eButtonEtc{
		None		= -1,
		BuyBaddyCoin	= 0,
		DiscountBeginner	,
		SummonSPView	,
		Max	,
	}

	enum eButtonArrow{
		None		= -1,
		PageBack	= 0,
		PageNext	,
		Max	,
	}

	/// <summary>
	/// Every value InputCheck can return. Counting from SummonNormal = 0, the summon results run up
	/// to SummonTicketBoxCombo10 = 14, which is why SummonMin is 0 and SummonMax is 14; BoxReset
	/// (15) and the entries after it fall outside that range.
	/// </summary>
	public enum eInputResult{
		None	= -1,
		SummonNormal	,
		SummonNormalCombo10	,
		SummonSP	,
		SummonSPCombo11	,
		SummonSPCombo32	,
		SummonTicket_Blonds	,
		SummonTicket_Silver	,
		SummonTicket_Gold	,
		SummonTicket_Daily	,
		SummonTicket_Special	,
		SummonTicket_Book	,
		SummonSPBox	,
		SummonSPBoxCombo11	,
		SummonTicketBox	,
		SummonTicketBoxCombo10	,
		BoxReset		,
		BoxReset_Ticket	,
		EventInfo		,
		EventInfo2		,
		EventInfo3		,
		EventInfo4		,
		EventInfo5		,
		BuyBaddyCoin		,
		DiscountBeginner,
		SummonSPView	,

		Max	,
		SummonMin	= 0,
		SummonMax	= 14,
	}

	public GameObject prefUI;
	/// <summary>
	/// Choice-window prefabs indexed by eButtonSummon, so entry i is the window opened for summon
	/// slot i.
	/// </summary>
	public GameObject[] prefSelectWindow;

	/// <summary>
	/// Child object names for the summon buttons, in eButtonSummon order; the names are looked up
	/// exactly as written, trailing spaces included.
	/// </summary>
	static readonly string[] btn_summon_name = {
		"Btn_Sammon ",
		"Btn_BOX ",
		"Btn_TicketBOX ",
		"Btn_SammonSP ",
		"Btn_Ken01 ",
	};

	CommonUIButton[] m_ButtonSummon;
	CommonUIButton[] m_ButtonEventInfo;
	CommonUIButton[] m_ButtonEtc;
	CommonUIButton[] m_ButtonArrow;

	Camera m_GUICamera;

	/// <summary>
	/// Horizontal distance between the first two summon buttons, used as the size of one scroll
	/// page.
	/// </summary>
	float m_ScrollBase;
	/// <summary>
	/// Starting scroll position, whose x is the first summon button's x minus the scroll object's
	/// x.
	/// </summary>
	Vector3 m_ScrollBasePos;
	GameObject m_ScrollObj;
	CommonFlick m_Flick;

	MonsterSlotSelectChoiceInput m_ChoiceInput = null;

	/// <summary>
	/// True while a choice window is open, that is, from a summon tap until m_ChoiceInput is
	/// cleared.
	/// </summary>
	public bool isExec{
		get{
			return ( m_ChoiceInput != null );
		}
	}

	/// <summary>
	/// Coroutine for one event-info slot that checks the banner load once per frame until it
	/// finishes, then puts the banner into the slot's Info button.
	/// </summary>
	IEnumerator LoadEventBunner( int InfoNo, int LoadID )
	{
		while( BannerManager.instance.CheckLoad( LoadID ) == false )
		{
			yield return 0;
		}

		string[] btn_evinfo_name = {
			"Btn_Info ",
			"Btn_Info2 ",
			"Btn_Info3 ",
			"Btn_Info4 ",
			"Btn_Info5 ",
		};

		// インフォアイコンを表示するための簡易的な対応
		GameObject Info = CommonFunc.SearchChildAndActive( gameObject, btn_evinfo_name[InfoNo], true );
		// Hides the Info button's own children after showing the button, so only the banner added
		// below is visible.
		CommonFunc.SetActiveRecursivelyChild( Info, false );

		GameObject Parent = CommonFunc.SearchChild( Info, "Waku_Event" );
		GameObject Obj = BannerManager.instance.CreateObj( LoadID );
		Obj.transform.parent = Info.transform;
		// Moves the new banner by the position of the Waku_Event child.
		Obj.transform.Translate( Parent.transform.position );
		Obj.transform.localScale = new Vector3( 1f, 1f, 1f );
		// Only banners that have finished loading get a button, so a slot stays null, and is
		// skipped by Update and InputCheck, until then.
		m_ButtonEventInfo[ InfoNo ] = new CommonUIButton();
		m_ButtonEventInfo[ InfoNo ].Create( m_GUICamera, null, null, Obj );
	}

	public void Create( Camera GUICamra )
	{
		GameObject newobj = Instantiate( prefUI ) as GameObject;
		newobj.transform.parent = transform;

		m_GUICamera = GUICamra;

		int i;

		m_ButtonSummon = new CommonUIButton[ (int)eButtonSummon.Max ];
		m_ButtonEventInfo = new CommonUIButton[ (int)eButtonEventInfo.Max ];
		m_ButtonEtc = new CommonUIButton[ (int)eButtonEtc.Max ];
		m_ButtonArrow = new CommonUIButton[ (int)eButtonArrow.Max ];

		string[] btn_evinfo_name = {
			"Btn_Info ",
			"Btn_Info2 ",
			"Btn_Info3 ",
			"Btn_Info4 ",
			"Btn_Info5 ",
		};

		// Every Info button is hidden first; a slot is shown later only if it passes all the
		// checks below and its banner loads. For example, with three banner entries, slots 3 and 4
		// stay hidden.
		for( i = 0; i < (int)eButtonEventInfo.Max; i++ ) {
			// インフォアイコンを表示するための簡易的な対応
			CommonFunc.SearchChildAndActive( gameObject, btn_evinfo_name[ i ], false );

			if( MonsterLotManager.isIntro ){
				continue;
			}

			// MonsterLotManager.bunnerDataは可変長の可能性がある
			if( MonsterLotManager.bunnerData.Length <= i ){
				continue;
			}

			// バージョン管理されている。
			if( MonsterLotManager.bunnerData[ i ].BunnerVer < 0 )
			{
				continue;
			}

			// KeyがないからアイコンなしのInfoアイコン。
			if( MonsterLotManager.bunnerData[ i ].Bunner == "" )
			{	
				continue;
			}

			//格納されているリストの管理をBunnerとするよ
			int LoadID = BannerManager.instance.AddLoadData( MonsterLotManager.bunnerData[ i ].Bunner, MonsterLotManager.bunnerData[ i ].BunnerVer );
			StartCoroutine( LoadEventBunner( i, LoadID ) );
		}

		Tk2dUtil.SetText( gameObject, "Text_Midashi", AllText.GetString( AllText.SummonTitle ) );

		GameObject ObjStorage = CommonFunc.SearchChild( gameObject , "Icon_Monster" );
		// Shows the storage count as the storage label followed by itemNum/storageMax, for example
		// "12/50".
		Tk2dUtil.SetText( ObjStorage, "Text_01", AllText.GetString( AllText.CommonStorage ) + " " + MonsterLotManager.itemNum.ToString() + "/" + MonsterLotManager.storageMax.ToString() );

		// サモンボタン
		CreateSummonButton();
		// サモンボタンSPボックス
		CreateSummonButtonSPBox();
		// サモンボタンチケットボックス
		CreateSummonButtonTicketBox();
		// サモンボタンSP
		CreateSummonButtonSP();
		// サモンボタンチケット
		CreateSummonButtonTicket();
		//間隔調整
		AlignSummonButton();

		// SP獲得方法ボタン
		CreateSummonSPViewButton();

		// ページ切替ボタン
		CreatePageButton();
	}

	/// <summary>
	/// Enables the normal summon button, which intro mode disables, and points the tutorial arrow
	/// at it.
	/// </summary>
	public void EnableSummonButton()
	{
		if( m_ButtonSummon[0] != null )
		{
			m_ButtonSummon[0].Enable();
		}

		GameObject Btn_Sammon = CommonFunc.SearchChild( gameObject, btn_summon_name[0] );
		TutorialArrow.OldOn( Btn_Sammon );
	}

	void CreateSummonButton()
	{
		int btnNo = (int)eButtonSummon.Summon;

		GameObject Btn = CommonFunc.SearchChild( gameObject , btn_summon_name[btnNo] );
		GameObject BtnObj = CommonFunc.SearchChildAndActive( Btn , "Btn_Push" , false );

		// In intro mode the normal summon button is the only one left, so it is moved to x = 0 and
		// disabled until EnableSummonButton is called.
		if( MonsterLotManager.isIntro )
		{
			Vector3 Pos = Btn.transform.position;
			Pos.x = 0.0f;
			Btn.transform.position = Pos;
		}
		// サモンボタン初期化
		m_ButtonSummon[btnNo] = new CommonUIButton();
		m_ButtonSummon[btnNo].Create( m_GUICamera , BtnObj , null , Btn );
		if( MonsterLotManager.isIntro )
		{
			m_ButtonSummon[btnNo].Disable();
		}


		// The localised label is split on newlines with blank lines dropped; only the first two
		// lines are shown, in Text_BtnMsg00 and Text_BtnMsg01.
		string[] btn_mes = AllText.GetString(AllText.SummonNormalButtonText).Split( new string[]{"\n"} ,System.StringSplitOptions.RemoveEmptyEntries );
		if( btn_mes.Length > 0  )
		{
			Tk2dUtil.SetText( Btn , "Text_BtnMsg00 " , btn_mes[0] );
		}
		if( btn_mes.Length > 1  )
		{
			Tk2dUtil.SetText( Btn , "Text_BtnMsg01 " , btn_mes[1] );
		}

		// SP表示
		Tk2dUtil.SetText( gameObject , "Text_Summon" , UserStatus.gameInfo.SummonPoint.ToString() );

		SetSummonButtonMes( Btn, MonsterLotManager.NormalSummonLineMes );
	}

	void CreateSummonButtonSP()
	{
		int btnNo = (int)eButtonSummon.SummonSP;

		GameObject Btn = CommonFunc.SearchChild( gameObject , btn_summon_name[btnNo] );
		GameObject BtnObj = CommonFunc.SearchChildAndActive( Btn , "Btn_Push" , false );

		// Intro mode hides this button and the sale button and returns before any CommonUIButton
		// is made, so this slot stays null.
		if( MonsterLotManager.isIntro )
		{
			CommonFunc.SetActiveRecursively( Btn, false );
			GameObject sale = CommonFunc.SearchChild(gameObject , "Btn_Sale "  );
			CommonFunc.SetActiveRecursively( sale, false );
			return;
		}
		// ボタン初期化
		m_ButtonSummon[btnNo] = new CommonUIButton();
		m_ButtonSummon[btnNo].Create( m_GUICamera , BtnObj , null , Btn );

		string[] btn_mes = AllText.GetString(AllText.SummonSPButtonText).Split( new string[]{"\n"} ,System.StringSplitOptions.RemoveEmptyEntries );
		if( btn_mes.Length > 0  )
		{
			Tk2dUtil.SetText( Btn , "Text_BtnMsg00 " , btn_mes[0] );
		}
		if( btn_mes.Length > 1  )
		{
			Tk2dUtil.SetText( Btn , "Text_BtnMsg01 " , btn_mes[1] );
		}
		// Hidden here, though SetSummonButtonMes below may show it again when the line message is
		// not empty.
		CommonFunc.SetActiveRecursively( CommonFunc.SearchChild( Btn , "Base_BtnMsg2" ), false );

		// %OFF表示
		GameObject SaleObj = CommonFunc.SearchChild( Btn , "Pct_Sale " );
		GameObject StartObj = CommonFunc.SearchChild( gameObject , "Btn_Sale "  );
		// When DiscountType is 1, the sale tag shows DiscountEnd and the Btn_Sale object becomes
		// the DiscountBeginner button; with any other value both are hidden and no such button
		// exists.
		if( MonsterLotManager.lotTbl.GetSplSummon().DiscountType == 1 )
		{
			CommonFunc.SetActiveRecursively( SaleObj , true );
			Tk2dUtil.SetText( SaleObj , "Text_sale" , MonsterLotManager.lotTbl.GetSplSummon().DiscountEnd );

			m_ButtonEtc[(int)eButtonEtc.DiscountBeginner] = new CommonUIButton();
			m_ButtonEtc[(int)eButtonEtc.DiscountBeginner].Create( m_GUICamera, null, null, StartObj );
		}else{
			CommonFunc.SetActiveRecursively( SaleObj , false );
			CommonFunc.SetActiveRecursively( StartObj,false );
		}

		SetSummonButtonMes( Btn, MonsterLotManager.SplSummonLineMes );
	}

	void CreateSummonButtonTicket()
	{
		int btnNo = (int)eButtonSummon.SummonTicket;

		GameObject Btn = CommonFunc.SearchChild( gameObject , btn_summon_name[btnNo] );
		GameObject BtnObj = CommonFunc.SearchChildAndActive( Btn , "Btn_Push " , false );

		if( MonsterLotManager.isIntro )
		{
			CommonFunc.SetActiveRecursively( Btn, false );
			return;
		}

		string[] btn_mes = AllText.GetString(AllText.SummonTicketButtonText).Split( new string[]{"\n"} ,System.StringSplitOptions.RemoveEmptyEntries );
		if( btn_mes.Length > 0  )
		{
			Tk2dUtil.SetText( Btn , "Text_BtnMsg00 " , btn_mes[0] );
		}
		if( btn_mes.Length > 1  )
		{
			Tk2dUtil.SetText( Btn , "Text_BtnMsg01 " , btn_mes[1] );
		}

		// ボタン初期化
		m_ButtonSummon[btnNo] = new CommonUIButton();
		m_ButtonSummon[btnNo].Create( m_GUICamera , BtnObj , null , Btn );

		SetSummonButtonMes( Btn, MonsterLotManager.TicketSummonLineMes );
	}

	void CreateSummonButtonSPBox()
	{
		int btnNo = (int)eButtonSummon.SummonSPBox;

		GameObject Btn = CommonFunc.SearchChild( gameObject , btn_summon_name[btnNo] );
		GameObject BtnObj = CommonFunc.SearchChildAndActive( Btn , "Btn_Push " , false );

		if( MonsterLotManager.isIntro )
		{
			CommonFunc.SetActiveRecursively( Btn, false );
			return;
		}
		// When the box summon is not enabled the button is hidden and gets no CommonUIButton, but
		// its labels are still filled in; AlignSummonButton skips it because it is inactive.
		if( MonsterLotManager.lotBoxSummon.IsEnable() )
		{
			// ボタン初期化
			m_ButtonSummon[btnNo] = new CommonUIButton();
			m_ButtonSummon[btnNo].Create( m_GUICamera , BtnObj , null , Btn );
		}
		else
		{
			// ボタン表示Off
			CommonFunc.SetActiveRecursively( Btn , false );
		}

		string[] btn_mes = AllText.GetString(AllText.SummonSPBoxButtonText).Split( new string[]{"\n"} ,System.StringSplitOptions.RemoveEmptyEntries );
		if( btn_mes.Length > 0  )
		{
			Tk2dUtil.SetText( Btn , "Text_BtnMsg00 " , btn_mes[0] );
		}
		if( btn_mes.Length > 1  )
		{
			Tk2dUtil.SetText( Btn , "Text_BtnMsg01 " , btn_mes[1] );
		}

		SetSummonButtonMes( Btn, MonsterLotManager.BoxSummonLineMes );
	}

	void CreateSummonButtonTicketBox()
	{
		int btnNo = (int)eButtonSummon.SummonTicketBox;

		GameObject Btn = CommonFunc.SearchChild( gameObject , btn_summon_name[btnNo] );
		GameObject BtnObj = CommonFunc.SearchChildAndActive( Btn , "Btn_Push " , false );

		if( MonsterLotManager.isIntro )
		{
			CommonFunc.SetActiveRecursively( Btn, false );
			return;
		}
		// Same rule as the SP box: a disabled ticket box leaves its slot null and its button
		// hidden.
		if( MonsterLotManager.lotBoxSummon_Ticket.IsEnable() )
		{
			// ボタン初期化
			m_ButtonSummon[btnNo] = new CommonUIButton();
			m_ButtonSummon[btnNo].Create( m_GUICamera , BtnObj , null , Btn );
		}
		else
		{
			// ボタン表示Off
			CommonFunc.SetActiveRecursively( Btn , false );
		}

		string[] btn_mes = AllText.GetString(AllText.SummonTicketBoxButtonText).Split( new string[]{"\n"} ,System.StringSplitOptions.RemoveEmptyEntries );
		if( btn_mes.Length > 0  )
		{
			Tk2dUtil.SetText( Btn , "Text_BtnMsg00 " , btn_mes[0] );
		}
		if( btn_mes.Length > 1  )
		{
			Tk2dUtil.SetText( Btn , "Text_BtnMsg01 " , btn_mes[1] );
		}

		SetSummonButtonMes( Btn, MonsterLotManager.TicketBoxSummonLineMes );
	}

	/// <summary>
	/// Fills up to three extra lines under a summon button from a '/'-separated message, or hides
	/// that area when the message is empty.
	/// </summary>
	void SetSummonButtonMes( GameObject Btn, string Mes ){
		if( Mes == string.Empty )
		{
			// 表示必要なければちょん切る
			CommonFunc.SetActiveRecursively( CommonFunc.SearchChild( Btn , "Base_BtnMsg2 " ), false );
			return;
		}

		// 上書きするものが前回セットした内容を含むようなことがないように空白を入れる
		Tk2dUtil.SetText( Btn, "Text_BtnMsg02", "" );
		Tk2dUtil.SetText( Btn, "Text_BtnMsg03", "" );
		Tk2dUtil.SetText( Btn, "Text_BtnMsg04", "" );
	
		GameObject MsgBase = CommonFunc.SearchChild( Btn, "Base_BtnMsg2 " );
		CommonFunc.SetActiveRecursively( MsgBase, true );
		// For example, "A/B" puts A in Text_BtnMsg02 and B in Text_BtnMsg03 and leaves
		// Text_BtnMsg04 empty; any segments after the third are ignored.
		string[] Lineup = Mes.Split( new char[]{ '/' } );
		Tk2dUtil.SetText( MsgBase, "Text_BtnMsg02", Lineup[0] );

		if( 2 <= Lineup.Length )
		{
			Tk2dUtil.SetText( MsgBase, "Text_BtnMsg03", Lineup[1] );
			if( 3 <= Lineup.Length )
			{
				Tk2dUtil.SetText( MsgBase, "Text_BtnMsg04", Lineup[2] );
			}
		}

	}
	void CreateSummonSPViewButton()
	{
		GameObject Btn = CommonFunc.SearchChild( gameObject , "Btn_Syutoku " );
		if( MonsterLotManager.isIntro )
		{
			CommonFunc.SetActiveRecursively( Btn, false );
			return;
		}

		// URLがない場合はボタンを出さない
		if( MonsterLotManager.jumpURL == null ){
			CommonFunc.SetActiveRecursively( Btn, false );
			return;
		}

		GameObject BtnObj = CommonFunc.SearchChildAndActive( Btn , "Btn_Push " , false );

		m_ButtonEtc[(int)eButtonEtc.SummonSPView] = new CommonUIButton();
		m_ButtonEtc[(int)eButtonEtc.SummonSPView].Create( m_GUICamera , BtnObj , null , Btn );
	}

	/// <summary>
	/// Lays out the active summon buttons left to right at a fixed step, starting at x = 0, so
	/// hidden buttons leave no gaps.
	/// </summary>
	void AlignSummonButton(){
		// 間隔どんくらい離せばいいの
		float interval = 0.0f;
		
		GameObject spGameObj = CommonFunc.SearchChild( gameObject, btn_summon_name[ 0 ] );
		GameObject spTicketKenGameObj = CommonFunc.SearchChild( gameObject, btn_summon_name[ 1 ] );
		// The step is the current x distance between the first two summon buttons, taken before
		// anything is moved.
		interval = Mathf.Abs( spGameObj.transform.position.x - spTicketKenGameObj.transform.position.x );
		
		// 表示されているボタンの個数を持ってくる
		int dispBtnNum = 0;
		for( int i = 0; i < (int)eButtonSummon.Max; i++ ) {
			GameObject btnObj = CommonFunc.SearchChild( gameObject , btn_summon_name[ i ] );
			if( CommonFunc.IsActive( btnObj ) == false ){
				continue;
			}
			dispBtnNum++;
		}
		
		// ひとつしかなかったら間隔調整しないよ
		if( dispBtnNum <= 1 ) {
			return;
		}
		dispBtnNum--;
		
		// ズレている分、ずらしておこうね
		int dispBtnCount = 0;
		for( int i = 0; i < (int)eButtonSummon.Max; i++ ) {
			GameObject btnObj = CommonFunc.SearchChild( gameObject , btn_summon_name[ i ] );
			if( CommonFunc.IsActive( btnObj ) == false ){
				continue;
			}
			
			Vector3 localPos = btnObj.transform.position;
			// Each visible button gets x = interval * its rank among the visible ones; with
			// interval 2 and three visible buttons, they end up at x = 0, 2 and 4.
			localPos = new Vector3( interval * dispBtnCount, localPos.y, localPos.z );
			btnObj.transform.position = localPos;
			dispBtnCount++;
		}
	}

	/// <summary>
	/// Sets up the left and right arrows and the flick scroller that slides the row of summon
	/// buttons; in intro mode the arrows are only hidden.
	/// </summary>
	void CreatePageButton()
	{
		int[] btn_no = {
			(int)eButtonArrow.PageBack,
			(int)eButtonArrow.PageNext,
		};
		string[] btn_arrow_name = {
			"Btn_L ",
			"Btn_R ",
		};

		// 集客期間中は表示しない
		if( MonsterLotManager.isIntro )
		{
			for( int i=0; i<btn_no.Length; ++i )
			{
				GameObject Btn = CommonFunc.SearchChild( gameObject , btn_arrow_name[i] );
				CommonFunc.SetActiveRecursively( Btn , false );
			}
			return;
		}

		for( int i=0; i<btn_no.Length; ++i ){
			GameObject Btn = CommonFunc.SearchChild( gameObject , btn_arrow_name[i] );
			GameObject BtnObj = CommonFunc.SearchChildAndActive( Btn , "Btn_Push " , false );

			m_ButtonArrow[btn_no[i]] = new CommonUIButton();
			m_ButtonArrow[btn_no[i]].Create( m_GUICamera , BtnObj , null , Btn );;
		}

		GameObject Btn1 = CommonFunc.SearchChild( gameObject , btn_summon_name[0] );
		GameObject Btn2 = CommonFunc.SearchChild( gameObject , btn_summon_name[1] );

		//ボタンの間隔保存
		m_ScrollBase = Mathf.Abs( Btn1.transform.position.x - Btn2.transform.position.x );

		//初期位置保存
		m_ScrollObj = CommonFunc.SearchChild( gameObject , "Btn_ABC "  );
		Vector3 BtnPos = CommonFunc.SearchChild( gameObject , btn_summon_name[0] ).transform.position;
		Vector3 ScrollObj = m_ScrollObj.transform.position;
		m_ScrollBasePos = new Vector3( BtnPos.x - ScrollObj.x , ScrollObj.y , ScrollObj.z );

		//フリック制御
		m_Flick = gameObject.AddComponent<CommonFlick>();
		// Limits flick input to the area set by these rectangle values.
		m_Flick.SetRect( 0.0f, 0.6f, 1f, 1f );

		BtnPos = CommonFunc.SearchChild( gameObject, btn_summon_name[0] ).transform.position;
		Vector3 LastBtn = CommonFunc.SearchChild( gameObject, btn_summon_name[4] ).transform.position;

		// The scroll range runs from one page to the right of the first summon button to one page
		// to the left of the last one.
		m_Flick.min = new Vector2( BtnPos.x + m_ScrollBase, 0.0f );
		m_Flick.max = new Vector2( LastBtn.x - m_ScrollBase, 0.0f );
		m_Flick.pos = m_ScrollBasePos;
		m_Flick.dPos = Vector2.zero;

		// Starts one page in from the base position.
		SetBtnPos( 1 );
	}

	/// <summary>
	/// Create must have run first, because it allocates all four arrays iterated here.
	/// </summary>
	void Update () {
		foreach( CommonUIButton button in m_ButtonSummon ){
			if( button == null ){
				continue;
			}

			button.Exec( Time.deltaTime );
		}

		foreach( CommonUIButton button in m_ButtonEventInfo ){
			if( button == null ){
				continue;
			}

			button.Exec( Time.deltaTime );
		}

		foreach( CommonUIButton button in m_ButtonEtc ){
			if( button == null ){
				continue;
			}

			button.Exec( Time.deltaTime );
		}

		foreach( CommonUIButton button in m_ButtonArrow ){
			if( button == null ){
				continue;
			}

			button.Exec( Time.deltaTime );
		}
	}

	/// <summary>
	/// Sets the flick position to the base position moved by pos pages; for example, pos 1 with a
	/// page size of 3 adds 3 to x.
	/// </summary>
	void SetBtnPos( int pos )
	{
		Vector3 Target = m_ScrollBasePos;
		Target.x += pos * m_ScrollBase;

		m_Flick.pos = Target;
	}

	/// <summary>
	/// Called by the owner each frame. An open choice window takes priority; otherwise the order of
	/// checks is scrolling and arrows, summon buttons, event info and then the other buttons, and
	/// the first hit is returned.
	/// </summary>
	public eInputResult InputCheck()
	{
		// Input選択画面表示中
		if( m_ChoiceInput != null )
		{
			// The window's index has already been converted by the Conv_ function passed to
			// SetFunc, so the int maps straight back to eInputResult.
			return (eInputResult)m_ChoiceInput.InputCheck();
		}

		// 集客時はスクロールできない
		if( MonsterLotManager.isIntro == false )
		{
			//フリックチェック
			m_Flick.InputCheck();

			//フリックに応じて座標を移動
			GameObject ScrollObj = m_ScrollObj;
			// The scroll object moves opposite to the flick position, so a larger flick x slides
			// the buttons left.
			ScrollObj.transform.position = new Vector3( -m_Flick.pos.x , m_ScrollBasePos.y , m_ScrollBasePos.z );

			//矢印タッチチェック
			int dir = 1;
			for( int i=(int)eButtonArrow.None+1; i<(int)eButtonArrow.Max; ++i )
			{
				dir = -dir;
				if( m_ButtonArrow[i].HitCheck( false ) == false ){
					continue;
				}

				// Arrow taps are ignored while the flick is still moving.
				if( m_Flick.isMove() ){
					continue;
				}

				Vector3 PageNow = m_Flick.pos;
				// Snaps to the nearest page and steps one page; for example, with a page size of 3
				// and flick x of 6.4, PageNext gives round(2.13) + 1 = 3 pages, so the target x is
				// 9.
				float page = Mathf.RoundToInt( PageNow.x / m_ScrollBase ) + dir;
				page *= m_ScrollBase;
				// This sets PageNow.x to page while keeping y and z.
				PageNow.x += page - PageNow.x;
				m_Flick.SetTarget( PageNow );

				return eInputResult.None;
			}
		}


		if( m_ChoiceInput == null ){
			MonsterSlotSelectChoiceInput.ConvertInputIdxFunc[] convFunc = {
					Conv_SummonNormal,
					Conv_SummonSPBox,
					Conv_SummonTicketBox,
					Conv_SummonSP,
					Conv_SummonTicket,
				};

			for( int i=(int)eButtonSummon.None+1; i<(int)eButtonSummon.Max; ++i ){
				if( m_ButtonSummon[i] == null ){
					continue;
				}

				if( m_ButtonSummon[i].HitCheck( true ) == false ){
					continue;
				}

				// In intro mode the normal summon button returns its result directly, without a
				// choice window.
				if( MonsterLotManager.isIntro && i == (int)eButtonSummon.Summon ){
					return eInputResult.SummonNormal;
				}

				if( i == (int)eButtonSummon.SummonSP || i == (int)eButtonSummon.SummonSPBox )
				{
					// For the SP and SP box buttons, a true result from RequestAny consumes the
					// tap and no window opens.
					if( MobageBucketTestLoginAny.RequestAny() )
					{
						return eInputResult.None;
					}
				}

				// Opens the window for slot i and gives it that slot's converter; while
				// m_ChoiceInput is set, later calls return at the top of this method.
				GameObject obj = Instantiate( prefSelectWindow[i] ) as GameObject;
				m_ChoiceInput = obj.GetComponent<MonsterSlotSelectChoiceInput>();
				m_ChoiceInput.SetFunc( convFunc[i] );
				return eInputResult.None;
			}
		}

		eInputResult[] evInfo = {
			eInputResult.EventInfo,
			eInputResult.EventInfo2,
			eInputResult.EventInfo3,
			eInputResult.EventInfo4,
			eInputResult.EventInfo5,
		};

		// Event-info slots that are still null are skipped, including those whose banner has not
		// loaded yet.
		for( int i=0; i<m_ButtonEventInfo.Length; ++i ){
			CommonUIButton Btn = m_ButtonEventInfo[i];
			if( Btn == null ){
				continue;
			}

			if( Btn.HitCheck( false ) == false ){
				continue;
			}

			return evInfo[i];
		}

		eInputResult[] evEtc = {
			eInputResult.BuyBaddyCoin,
			eInputResult.DiscountBeginner,
			eInputResult.SummonSPView
		};

		// evEtc follows eButtonEtc order, so slot i returns evEtc[i].
		for( int i=0; i<m_ButtonEtc.Length; ++i ){
			CommonUIButton Btn = m_ButtonEtc[i];
			if( Btn == null ){
				continue;
			}

			if( Btn.HitCheck( false ) == false ){
				continue;
			}

			return evEtc[i];
		}
		return eInputResult.None;
	}

	/// <summary>
	/// Maps the index chosen in the normal summon window to a result: 0 gives a single summon and 1
	/// gives the 10-summon combo; any other index is out of range for the table.
	/// </summary>
	int Conv_SummonNormal( int idx )
	{
		eInputResult[] SummonNormal = {
			eInputResult.SummonNormal,
			eInputResult.SummonNormalCombo10
		};

		return (int)SummonNormal[idx];
	}
	/// <summary>
	/// SP window indices 0, 1 and 2 map to the single, 11-summon and 32-summon SP results.
	/// </summary>
	int Conv_SummonSP( int idx )
	{
		eInputResult[] SummonSP = {
			eInputResult.SummonSP,
			eInputResult.SummonSPCombo11,
			eInputResult.SummonSPCombo32
		};

		return (int)SummonSP[idx];
	}
	/// <summary>
	/// Ticket window indices 0 to 5 map to the six ticket kinds in the order shown.
	/// </summary>
	int Conv_SummonTicket( int idx )
	{
		eInputResult[] SummonTicket = {
			eInputResult.SummonTicket_Blonds,
			eInputResult.SummonTicket_Silver,
			eInputResult.SummonTicket_Gold,
	
			eInputResult.SummonTicket_Daily,
			eInputResult.SummonTicket_Special,
			eInputResult.SummonTicket_Book
		};

		return (int)SummonTicket[idx];
	}

	/// <summary>
	/// SP box window indices 0 and 1 map to the summons and index 2 maps to BoxReset.
	/// </summary>
	int Conv_SummonSPBox( int idx )
	{
		eInputResult[] SummonSPBox = {
			eInputResult.SummonSPBox,
			eInputResult.SummonSPBoxCombo11,
			eInputResult.BoxReset,
		};

		return (int)SummonSPBox[idx];
	}
	/// <summary>
	/// Ticket box window indices 0 and 1 map to the summons and index 2 maps to BoxReset_Ticket.
	/// </summary>
	int Conv_SummonTicketBox( int idx )
	{
		eInputResult[] SummonTicketBox = {
			eInputResult.SummonTicketBox,
			eInputResult.SummonTicketBoxCombo10,
			eInputResult.BoxReset_Ticket,
		};

		return (int)SummonTicketBox[idx];
	}
}
