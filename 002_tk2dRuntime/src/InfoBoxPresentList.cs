/*
 * Shows one page of presents as a scrollable list of panels, and handles claiming one present,
 * claiming all of them, and switching pages through a small state machine. A user action is
 * accepted only in Wait. It destroys the whole panel root and moves to a request state, whose
 * success callback replaces the present list, count and page number held in m_MenuInfo. When the
 * request reports done, CreatePanel rebuilds the panels, flick scroller and page widget from
 * m_MenuInfo, and the state returns to Wait. After a monster is received the state passes through
 * MonsterInfo first, which refreshes the owned-monster list. Each frame the list view is updated
 * before the state machine runs.
 */
using UnityEngine;
using System.IO;
using LitJson;

public class InfoBoxPresentList : StateBehaviour
{
	public InfoBoxPresentPanel	PanelPrefab ;
	public InfoBoxPresentPage PagePrefab ;

	HomeMenuInfo		m_MenuInfo ;

	GameObject			m_Root ;

	GameObject			m_AllReceiveButtonObj ;
	/// <summary>
	/// Vertical step between consecutive panels. It is negative because each later panel sits
	/// lower. Negated, it is also the flick step and part of the visibility cutoff.
	/// </summary>
	static float		ADD_CHILD_OFFSET = -0.2f ;
	/// <summary>
	/// Starting (minimum) flick y, and the base of the visibility cutoff in UpdateListView.
	/// </summary>
	static float		FLICK_INIT_Y = -0.38f ;

	/// <summary>
	/// One panel per entry of m_MenuInfo.present on the current page. The array is rebuilt together
	/// with m_Root.
	/// </summary>
	InfoBoxPresentPanel[]	m_Panel ;
	Camera		m_Camera ;

	CommonFlick			m_Flick ;

	AppWeb		m_Web ;
	/// <summary>
	/// Index into m_MenuInfo.present of the present being claimed.
	/// </summary>
	int			m_Index = 0 ;

	bool		m_TutorialArrowOn = false ;

	/// <summary>
	/// Chooses MonsterInfo instead of Wait once the current request is done.
	/// </summary>
	bool		m_IsMonster = false ;
	AppWebUserOwnMonster	m_AppWebMonster ;

	InfoBoxPresentPage m_Page ;

	/// <summary>
	/// m_PageNo is the page being shown. m_PageReqNo is the requested page, which becomes m_PageNo
	/// only in UpdatePageListSuccess.
	/// </summary>
	int			m_PageNo = 0 ;
	int			m_PageReqNo = 0 ;

	/// <summary>
	/// Snapshot of the claimed entry, so that ReceiveSuccess credits its type and amount even
	/// though the response replaces m_MenuInfo.present.
	/// </summary>
	PresentData m_ReceivePresentData = null ;

	/// <summary>
	/// Shape of the single-claim JSON response as JsonMapper maps it: the page's remaining
	/// presents, the total count and the page number.
	/// </summary>
	class RecieveData
	{
		public PresentData[] present ;
		public int present_num ;
		public int page_no ;
	} ;

	/// <summary>
	/// Shape of the claim-all response: gold and item totals to credit, a monster flag (1 means a
	/// monster was included) and the refreshed list.
	/// </summary>
	class RecieveAllData
	{
		public int gold ;
		public int item_num ;
		public int monster ;
		public PresentData[] present ;
		public int present_num ;
		public int page_no ;
	}

	//	ステート.
	enum State
	{
		Wait = 0,
		Connect,
		ConnectAllReceive,
		MonsterInfo,
		UpdatePage,
	} ;

	/// <summary>
	/// Builds the first view at once from menuInfo, starting on its stored page number.
	/// </summary>
	public void Create( HomeMenuInfo menuInfo, GameObject allReceiveButtonObj, Camera GuiCamera )
	{
		m_Camera = GuiCamera ;
		m_MenuInfo = menuInfo ;
		m_PageNo = menuInfo.present_page_no ;

		SetAllReceiveButtonObj( allReceiveButtonObj ) ;

		CreatePanel() ;

		//-2018 イントロ.
		IntroSequence.IncreaseSequenceNo( IntroSequence.ExecutePoint.PresentBox ) ;
	}

	public void SetAllReceiveButtonObj( GameObject obj )
	{
		m_AllReceiveButtonObj = obj ;
	}

	public void OnRecieveBtn( int index )
	{
		if( m_State != (int)State.Wait )
			return ;
		// Taps outside 0 to present_num-1 are ignored.
		if( 0 > index || m_MenuInfo.present_num <= index )
			return ;

		// Set before ChangeState because InitState_Connect reads it to pick the present id it
		// sends.
		m_Index = index ;
		ChangeState( (int)State.Connect ) ;

		//-2018 イントロ.
		if( 1 >= m_MenuInfo.present_num )
			IntroSequence.IncreaseSequenceNo( IntroSequence.ExecutePoint.PresentBoxRecieve ) ;

		// Destroying the root removes the panels, the flick and the page widget, so no further
		// taps arrive until CreatePanel rebuilds them after the request.
		Destroy( m_Root ) ;
	}

	public void OnRecieveAllBtn()
	{
		if( m_State != (int)State.Wait )
			return ;

		ChangeState( (int)State.ConnectAllReceive ) ;

		//-2018 イントロ.
		if( 1 >= m_MenuInfo.present_num )
			IntroSequence.IncreaseSequenceNo( IntroSequence.ExecutePoint.PresentBoxRecieve ) ;

		Destroy( m_Root ) ;
	}

	public void EnableTutorialArrow()
	{
		m_TutorialArrowOn = true ;

		// The flag is stored first so that panels built later by CreatePanel also get the arrow.
		// With no panels, only the flag is set.
		if( m_Panel == null || 0 >= m_Panel.Length )	return ;
		m_Panel[0].SetButtonTutorialArrow() ;
	}

	void CreatePanel()
	{
		// Everything built here lives under this root, so a single Destroy(m_Root) clears the
		// whole view.
		m_Root = new GameObject( "panelroot" ) ;
		m_Root.transform.parent = transform ;

		m_Panel = new InfoBoxPresentPanel[m_MenuInfo.present.Length] ;
		for( int i = 0 ; i < m_MenuInfo.present.Length ; i++ )
		{
			InfoBoxPresentPanel panel ;
			panel = ( Instantiate( PanelPrefab ) )as InfoBoxPresentPanel ;

			panel.Create( m_MenuInfo.present[i], i, m_Camera ) ;
			panel.gameObject.transform.parent = m_Root.transform ;

			if( m_TutorialArrowOn && i == 0 )
				panel.SetButtonTutorialArrow() ;

			m_Panel[i] = panel ;
		}

		// present_num counts presents across all pages, not only this page's array, so the
		// claim-all button appears whenever more than one present exists.
		if( 1 < m_MenuInfo.present_num )
		{
			CommonFunc.SetActiveRecursively( m_AllReceiveButtonObj, true ) ;
			InfoBoxPresentAllReceiveButton	allReciveButton ;
			allReciveButton = m_Root.AddComponent<InfoBoxPresentAllReceiveButton>() ;
			allReciveButton.CreateBtn( m_AllReceiveButtonObj, m_Camera ) ;

			//	まとめて受け取るボタンの位置をプレゼントの枠ギリギリに変更
			Vector3	pos ;
			pos = m_AllReceiveButtonObj.transform.position ;
			pos.y = -0.70000005f ;
			pos.z = 2.0f ;
			m_AllReceiveButtonObj.transform.position = pos ;
		}
		else
		{
			CommonFunc.SetActiveRecursively( m_AllReceiveButtonObj, false ) ;
		}

		m_Flick = m_Root.AddComponent<CommonFlick>() ;
		m_Flick.SetRect( 0f, 0.2f, 1f, 1f ) ;

		m_Flick.posToOfsY = -ADD_CHILD_OFFSET ;
		int	num = m_MenuInfo.present.Length ;		// 子供の数.
		float	initY = FLICK_INIT_Y ;
		m_Flick.posToOfsY = -ADD_CHILD_OFFSET ;
		// Example: 6 panels give a list offset limit of 6.
		m_Flick.listOfsYMax = num ;

		m_Flick.min = new Vector2( 0f, initY ) ;
		// Example: with 6 panels the second value is 0.2*6 - 1.9 = -0.7, which is compared with
		// min.y (-0.38).
		m_Flick.max = new Vector2( 0f, CommonFunc.ReturnBig( m_Flick.min.y, -ADD_CHILD_OFFSET * num - 1.9f ) ) ;
		m_Flick.pos = m_Flick.min ;

		m_Page = ( Instantiate( PagePrefab ) )as InfoBoxPresentPage ;
		if( m_Page )
		{
			m_Page.transform.parent = m_Root.transform ;

			// Pages are rounded up. Example: 13 presents at 6 per page give 13/6 = 2, plus one for
			// the remainder, so 3 pages.
			int	page_max = m_MenuInfo.present_num / InfoBoxPresentPage.BY_PAGE_NUM ;
			if( ( m_MenuInfo.present_num % InfoBoxPresentPage.BY_PAGE_NUM ) != 0 )	page_max++ ;
			m_Page.Create( page_max, m_PageNo, m_Camera ) ;
			// Both buttons lead to ChangePage. The page widget has already wrapped the target page
			// before calling back.
			m_Page.SetCallback( new InfoBoxPresentPage.callbackButtonOn( OnButtonPrev ), new InfoBoxPresentPage.callbackButtonOn( OnButtonNext ) ) ;
		}
	}

	void OnButtonPrev( int page )
	{
		ChangePage( page ) ;
	}

	void OnButtonNext( int page )
	{
		ChangePage( page ) ;
	}

	void ChangePage( int page )
	{
		// Ignored while any request is running.
		if( m_State != (int)State.Wait )	return ;

		m_PageReqNo = page ;

		ChangeState( (int)State.UpdatePage ) ;

		// Hidden during the page request. CreatePanel shows it again if more than one present
		// exists.
		CommonFunc.SetActiveRecursively( m_AllReceiveButtonObj, false ) ;
		Destroy( m_Root ) ;
	}

	void Start()
	{
		// Registers init, exec and exit handlers for each state. Wait has none, and it is also the
		// starting state.
		SetStateFuncs( new StateFuncs[]
		{
			new StateFuncs( (int)State.Wait, null, null, null ),
			new StateFuncs( (int)State.Connect, 
			               new InitFunc( InitState_Connect ), 
			               new ExecFunc( ExecState_Connect ), 
			               new ExitFunc( ExitState_Connect ) ),
			new StateFuncs( (int)State.ConnectAllReceive, 
			               new InitFunc( InitState_ConnectAllReceive ), 
			               new ExecFunc( ExecState_ConnectAllReceive ), 
			               new ExitFunc( ExitState_ConnectAllReceive ) ),
			new StateFuncs( (int)State.MonsterInfo, 
			               new InitFunc( InitState_MonsterInfo ), 
			               new ExecFunc( ExecState_MonsterInfo ), 
			               new ExitFunc( ExitState_MonsterInfo ) ),
			new StateFuncs( (int)State.UpdatePage, 
			               new InitFunc( InitState_UpdatePage ), 
			               new ExecFunc( ExecState_UpdatePage ), 
			               new ExitFunc( ExitState_UpdatePage ) ),
		}, (int)State.Wait ) ;
	}

	void InitState_Connect()
	{

		m_Web = gameObject.AddComponent< AppWeb >() ;
		m_Web.CodePath = "Game2/Present/ReceivePresentPage.php" ;

		WWWForm form = new WWWForm() ;
		form.AddField( "user_id", UserStatus.systemInfo.UserID ) ;
		form.AddField( "id", m_MenuInfo.present[m_Index].id ) ;
		form.AddField( "page", m_PageNo ) ;

		m_Web.SetWWWForm( form ) ;

		// A failed single claim is retried by AppWeb. The claim-all request sets no retry.
		m_Web.RetryOnError = true ;
		m_Web.ExecRequest( ReceiveSuccess, ReceiveError, true ) ;

		CircleIndicator.SetEnable( true ) ;

		m_IsMonster = false ;

		m_ReceivePresentData = m_MenuInfo.present[m_Index] ;
		// For a single claim the flag comes from the local entry. For claim-all, ReceiveAllSuccess
		// sets it from the response.
		m_IsMonster = ( PresentWindow.eType.MONSTER == m_ReceivePresentData.type ) ;
	}

	void ExecState_Connect()
	{
		if( m_Web.IsDone() )
		{
			// Rebuilds from whatever m_MenuInfo now holds, as updated by the success callback.
			CreatePanel() ;

			if( m_IsMonster )
				ChangeState( (int)State.MonsterInfo ) ;
			else
				ChangeState( (int)State.Wait ) ;
		}
	}

	void ExitState_Connect()
	{
		// The AppWeb component is removed on exit, so each request state adds a fresh one.
		Destroy( m_Web ) ;
	}

	void InitState_ConnectAllReceive()
	{
		CommonFunc.SetActiveRecursively( m_AllReceiveButtonObj, false ) ;

		m_Web = gameObject.AddComponent< AppWeb >() ;
		m_Web.CodePath = "Game2/Present/ReceivePresentAll.php" ;

		WWWForm form = new WWWForm() ;
		form.AddField( "user_id", UserStatus.systemInfo.UserID ) ;

		m_Web.SetWWWForm( form ) ;

		m_Web.RetryOnError = false ;
		m_Web.ExecRequest( ReceiveAllSuccess, ReceiveAllError, true ) ;

		CircleIndicator.SetEnable( true ) ;

		m_IsMonster = false ;
	}

	void ExecState_ConnectAllReceive()
	{
		if( m_Web.IsDone() )
		{
			CreatePanel() ;

			if( m_IsMonster )
				ChangeState( (int)State.MonsterInfo ) ;
			else
				ChangeState( (int)State.Wait ) ;
		}
	}

	void ExitState_ConnectAllReceive()
	{
		Destroy( m_Web ) ;
	}

	void InitState_MonsterInfo()
	{
		m_AppWebMonster = gameObject.AddComponent<AppWebUserOwnMonster>() ;
		// Refreshes the owned-monster list after a monster was received.
		m_AppWebMonster.RequestMonsterList( true ) ;

		CircleIndicator.SetEnable( true ) ;
	}

	void ExecState_MonsterInfo()
	{
		if( m_AppWebMonster.IsDone() )
		{
			ChangeState( (int)State.Wait ) ;
		}
	}

	void ExitState_MonsterInfo()
	{
		// The indicator that InitState_MonsterInfo turned on is turned off here rather than in a
		// callback.
		CircleIndicator.SetEnable( false ) ;
		Destroy( m_AppWebMonster ) ;
	}

	void InitState_UpdatePage()
	{
		m_Web = gameObject.AddComponent< AppWeb >() ;
		m_Web.CodePath = "Game2/Present/GetPresentListPage.php" ;

		WWWForm form = new WWWForm() ;
		form.AddField( "user_id", UserStatus.systemInfo.UserID ) ;
		form.AddField( "page", m_PageReqNo ) ;

		m_Web.SetWWWForm( form ) ;
		m_Web.ExecRequest( UpdatePageListSuccess, UpdatePageListError, true ) ;

		CircleIndicator.SetEnable( true ) ;
	}

	void ExecState_UpdatePage()
	{
		if( m_Web.IsDone() )
		{
			CreatePanel() ;
			ChangeState( (int)State.Wait ) ;
		}
	}

	void ExitState_UpdatePage()
	{
		Destroy( m_Web ) ;
	}

	void UpdatePageListSuccess( string text )
	{
		CircleIndicator.SetEnable( false ) ;

		// The page number is committed only on success. On error m_PageNo keeps the old page, and
		// the page widget built by CreatePanel shows that page again.
		m_PageNo = m_PageReqNo ;
		m_MenuInfo.present_page_no = m_PageNo ;

		// This response is a bare array. present_num is left as it was.
		m_MenuInfo.present = JsonMapper.ToObject<PresentData[]>( text ) ;
	}

	void UpdatePageListError( int err_no )
	{
		CircleIndicator.SetEnable( false ) ;
	}

	void ReceiveSuccess( string text )
	{
		// Credits come from the snapshot. Gold adds to gold. An item adds to item_num only when
		// IsStorageSizeItem accepts it. A monster adds its num to item_num.
		switch( m_ReceivePresentData.type )
		{
		case PresentWindow.eType.GOLD:
			m_MenuInfo.gold += m_ReceivePresentData.num ;
			break ;
		case PresentWindow.eType.ITEM:
			{
				ItemData item_data = ItemTbl.GetData( m_ReceivePresentData.item_id ) ;
				if( StorageUtil.IsStorageSizeItem( item_data ) )
					m_MenuInfo.item_num += m_ReceivePresentData.num ;
			}
			break;
		case PresentWindow.eType.MONSTER:
			m_MenuInfo.item_num += m_ReceivePresentData.num ;
			break;
		}

		CircleIndicator.SetEnable( false ) ;

		RecieveData data = JsonMapper.ToObject<RecieveData>( text ) ;

		m_MenuInfo.present = data.present ;
		m_MenuInfo.present_num = data.present_num ;
		m_MenuInfo.present_page_no = data.page_no ;

		// The shown page follows the server's page_no, which can differ from the page the claim
		// was sent from.
		m_PageNo = data.page_no ;
	}

	void ReceiveError( int err_no )
	{
		CircleIndicator.SetEnable( false ) ;

		// Any claim failure ends in a fade-out and a level reload.
		BMApplication.FadeoutReloadLevel( m_Camera ) ;
	}

	void ReceiveAllSuccess( string text )
	{
		CircleIndicator.SetEnable( false ) ;

		RecieveAllData data = JsonMapper.ToObject<RecieveAllData>( text ) ;

		m_MenuInfo.present = data.present ;
		m_MenuInfo.present_num = data.present_num ;
		m_MenuInfo.present_page_no = data.page_no ;

		m_IsMonster = ( data.monster == 1 ) ;
		m_MenuInfo.gold += data.gold ;
		m_MenuInfo.item_num += data.item_num ;

		m_PageNo = data.page_no ;
	}

	void ReceiveAllError( int err_no )
	{
		CircleIndicator.SetEnable( false ) ;

		BMApplication.FadeoutReloadLevel( m_Camera ) ;
	}

	void Update()
	{
		// Panel button states are set from the current flick position before the state machine
		// runs.
		UpdateListView() ;
		UpdateState() ;
	}

	void UpdateListView()
	{
		for( int i = 0 ; i < m_Panel.Length ; i++ )
		{
			float	y = m_Flick.pos.y + ADD_CHILD_OFFSET*i ;	// 元の位置+オフセット.
			// The cutoff is -0.38 - (-0.2)/2 = -0.28. Example: at flick y -0.1, panel 0 sits at
			// -0.1, above the cutoff, so its button is disabled. Panel 1 sits at -0.3, so its
			// button is enabled.
			if( FLICK_INIT_Y - ADD_CHILD_OFFSET/2f < y )
			{
				// 描画OFF
				m_Panel[i].SetEnable( false ) ;
			}
			else
			{
				// 描画ON
				m_Panel[i].SetEnable( true ) ;
			}
		}
	}
}
