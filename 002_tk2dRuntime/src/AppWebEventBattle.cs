/*
 * Client for the event-battle server scripts. Every public request method builds a WWWForm, sets
 * CodePath to one EventBattle or Item script and calls ExecRequest with its own success callback
 * and the shared error handler that returns home. Success callbacks either log the reply or parse
 * it into a private field exposed by a read-only property. Those fields are nulled or set to -1
 * before each request, and a reply that DataIsNull treats as empty leaves them that way. Guest
 * handling keeps state: GetAddGuestList records which list format arrived, and RequestAddGuest
 * reads that flag and the selections on the stored list, so it must follow a successful list
 * fetch.
 */
using UnityEngine;

public class AppWebEventBattle : AppWeb
{
	/// <summary>
	/// -1 means no event ID has been received yet.
	/// </summary>
	private int m_NowEventBattleID = -1;
	public int nowEventBattleID
	{
		get{ return m_NowEventBattleID; }
	}
	private EventBattleData m_EventBattleData;
	public EventBattleData eventBattleData
	{
		get{ return m_EventBattleData; }
	}
	
	private EventBattleAddGuestData[] m_AddGuestData;
	public EventBattleAddGuestData[] addGuestData
	{
		get{ return m_AddGuestData; }
	}
	private bool m_IsAddGuestData_Select = false;
	public bool isAddGusetData_Select
	{
		get{ return m_IsAddGuestData_Select; }
	}
	
	private EventBattleOfferViewData m_OfferList;
	public EventBattleOfferViewData offerViewData
	{
		get{ return m_OfferList; }
	}
	public EventBattleOfferData[] offerList
	{
		get
		{
			// Returns null rather than reading OfferData before GetOfferList has produced a
			// result, or after an empty reply.
			if( m_OfferList == null )
			{
				return null;
			}
			return m_OfferList.OfferData;
		}
	}
	
	private EventBattleSettingData m_EventBattleSettingData;
	public EventBattleSettingData eventBattleSettingData
	{
		get{ return m_EventBattleSettingData; }
	}
	
	private EventBattleInfo m_InfoData;
	public EventBattleInfo infoData
	{
		get{ return m_InfoData; }
	}
	
	private EventBattleItemData m_EventBattleItemData;
	public EventBattleItemData itemData
	{
		get{ return m_EventBattleItemData; }
	}
	public bool isExecRequest
	{
		get{ return IsExecRequest(); }
	}
	
	public void GetNowEventBattleID()
	{
		// Stays -1 until the reply arrives and is parsed as a plain integer; a non-numeric reply
		// makes int.Parse throw.
		m_NowEventBattleID = -1;
		
		WWWForm form = new WWWForm();
		form.AddField( "UserID", UserStatus.systemInfo.UserID );
		
		CodePath = @"Game2/EventBattle/GetNowEventID.php";
		FormInfo = form;
		ExecRequest( new CallbackSuccessBase( GetNowEventBattleIDSuccess ), new CallbackErrorBase( CommonCallbackErrorToReturnHome ), true );
	}
	
	public void GetNowEventBattleIDSuccess( string text )
	{
		m_NowEventBattleID = int.Parse( text );
	}
	
	public void GetEventBattleData( int EventDataID )
	{
		m_EventBattleData = null;
		
		WWWForm form = new WWWForm();
		// This request identifies the event only by DataID; no UserID field is sent.
		form.AddField( "DataID", EventDataID );
		
		CodePath = @"Game2/EventBattle/GetEventData.php";
		FormInfo = form;
		ExecRequest( new CallbackSuccessBase( GetEventBattleDataSuccess ), new CallbackErrorBase( CommonCallbackErrorToReturnHome ), true );
	}
	public void GetEventBattleDataSuccess( string text )
	{
		Util.Log( text );
		
		if( DataIsNull( text ) == false ){
			m_EventBattleData = LitJson.JsonMapper.ToObject<EventBattleData>( text );
			
			// Only events with a Unique part get a countdown, started from the RemainingTime the
			// server sent.
			if( m_EventBattleData.Unique != null ){
				m_EventBattleData.Unique.Timer = new CountDownTimer();
				m_EventBattleData.Unique.Timer.SetTimer( m_EventBattleData.Unique.RemainingTime );
			}
		}
	}
	
	public void GetAddGuestList( int EventDataID, bool FromFriend )
	{
		m_AddGuestData = null;
		
		WWWForm form = new WWWForm();
		form.AddField( "DataID", EventDataID );
		FormInfo = form;
		
		// The friend route returns the Select variant and the other route the Normal variant; each
		// has its own callback, and both end in the same EventBattleAddGuestData array.
		if( FromFriend == true )
		{
			CodePath = @"Game2/EventBattle/GetUserListFromFriend_Select.php";
			ExecRequest( new CallbackSuccessBase( GetAddGuestListSuccess_Select ), new CallbackErrorBase( CommonCallbackErrorToReturnHome ), true );
		}else{
			CodePath = @"Game2/EventBattle/GetUserList.php";
			ExecRequest( new CallbackSuccessBase( GetAddGuestListSuccess ), new CallbackErrorBase( CommonCallbackErrorToReturnHome ), true );
		}
	}
	public void GetAddGuestListSuccess_Select( string text )
	{
		if( DataIsNull( text ) == false ){
			// Marks the stored list as the selectable kind, which makes RequestAddGuest send the
			// selected indices to AddGuest_Select.php.
			m_IsAddGuestData_Select = true;
			EventBattleAddGuestData_Select[] resultData;
			resultData = LitJson.JsonMapper.ToObject<EventBattleAddGuestData_Select[]>( text );
			int resultDataLength = resultData.Length;
			m_AddGuestData = new EventBattleAddGuestData[ resultDataLength ];
			for( int i = 0; i < resultDataLength; i++ )
			{
				m_AddGuestData[i] = new EventBattleAddGuestData();
				// Each server record is converted into the shared guest type through Set, so
				// callers see one array type whichever route was used.
				m_AddGuestData[i].Set( resultData[i] );
			}
		}
	}
	public void GetAddGuestListSuccess( string text )
	{
		if( DataIsNull( text ) == false )
		{
			// Resetting the flag makes a later RequestAddGuest use the plain AddGuest.php script
			// without sending selections.
			m_IsAddGuestData_Select = false;
			EventBattleAddGuestData_Normal[] resultData;
			resultData = LitJson.JsonMapper.ToObject<EventBattleAddGuestData_Normal[]>( text );
			int resultDataLength = resultData.Length;
			m_AddGuestData = new EventBattleAddGuestData[ resultDataLength ];
			for( int i = 0; i < resultDataLength; i++ )
			{
				m_AddGuestData[i] = new EventBattleAddGuestData();
				m_AddGuestData[i].Set( resultData[i] );
			}
		}
	}
	
	public void RequestAddGuest( int EventDataID )
	{
		WWWForm form = new WWWForm();
		form.AddField( "DataID", EventDataID );
		
		if( m_IsAddGuestData_Select == false )
		{
			CodePath = @"Game2/EventBattle/AddGuest.php";
		}else{
			// A null list sends no selections. Each selected entry adds a repeated Select[] field
			// holding its index: with four guests where entries 1 and 3 are selected, the form
			// carries Select[]=1 and Select[]=3, which a PHP script receives as an array.
			int dataLength = ( m_AddGuestData == null ) ? 0 : m_AddGuestData.Length;
			for( int i = 0; i < dataLength; i++ )
			{
				if( m_AddGuestData[i].IsSelect == false )
				{
					continue;
				}
				form.AddField( "Select[]", i );
			}
			CodePath = @"Game2/EventBattle/AddGuest_Select.php";
		}
		
		FormInfo = form;
		ExecRequest( new CallbackSuccessBase( RequestAddGuestSuccess ), new CallbackErrorBase( CommonCallbackErrorToReturnHome ), true );
		
		// The indices are already in the form, so dropping the list here does not change what is
		// sent; a new GetAddGuestList is needed before another selection.
		m_AddGuestData = null;
	}
	public void RequestAddGuestSuccess( string text )
	{
		Util.Log( text );
	}
	
	public void RequestChangeOwnerPlan( int EventDataID, int Plan )
	{
		WWWForm form = new WWWForm();
		form.AddField( "DataID", EventDataID );
		form.AddField( "Plan", Plan );
		
		CodePath = @"Game2/EventBattle/ChangeOwnerPlan.php";
		FormInfo = form;
		ExecRequest( new CallbackSuccessBase( RequestChangeOwnerPlanSuccess ), new CallbackErrorBase( CommonCallbackErrorToReturnHome ), true );
	}
	
	public void RequestChangeOwnerPlanSuccess( string text )
	{
		Util.Log( text );
	}
	
	public void RequestChangeGuestPlan( int EventDataID, int Plan )
	{
		WWWForm form = new WWWForm();
		form.AddField( "DataID", EventDataID );
		form.AddField( "Plan", Plan );
		form.AddField( "UserID", UserStatus.systemInfo.UserID );
		
		CodePath = @"Game2/EventBattle/ChangeGuestPlan.php";
		FormInfo = form;
		ExecRequest( new CallbackSuccessBase( RequestChangeGuestPlanSuccess ), new CallbackErrorBase( CommonCallbackErrorToReturnHome ), true );
	}
	
	public void RequestChangeGuestPlanSuccess( string text )
	{
		Util.Log( text );
	}
	
	public void RequestUseHorn( int EventDataID, int HornType )
	{
		WWWForm form = new WWWForm();
		form.AddField( "DataID", EventDataID );
		form.AddField( "HornType", HornType );
		form.AddField( "UserID", UserStatus.systemInfo.UserID );
		
		CodePath = @"Game2/EventBattle/UseHorn.php";
		FormInfo = form;
		ExecRequest( new CallbackSuccessBase( RequestUseHornSuccess ), new CallbackErrorBase( CommonCallbackErrorToReturnHome ), true );
	}
	
	public void RequestUseHornSuccess( string text )
	{
		Util.Log( text );
	}
	
	public void RequestUseBattlePot( int battlePotType )
	{
		WWWForm form = new WWWForm();
		form.AddField( "UserID", UserStatus.systemInfo.UserID );
		form.AddField( "PotType", battlePotType );
		
		CodePath = @"Game2/EventBattle/UseBattlePot.php";
		FormInfo = form;
		ExecRequest( new CallbackSuccessBase( RequestUseBattlePotSuccess ), new CallbackErrorBase( CommonCallbackErrorToReturnHome ), true );
	}
	
	public void RequestUseBattlePotSuccess( string text )
	{
		Util.Log( text );
	}
	
	
	public void GetOfferList()
	{
		m_OfferList = null;
		
		WWWForm form = new WWWForm();
		form.AddField( "UserID", UserStatus.systemInfo.UserID );
		
		CodePath = @"Game2/EventBattle/GetOfferList.php";
		FormInfo = form;
		ExecRequest( new CallbackSuccessBase( GetOfferListSuccess ), new CallbackErrorBase( CommonCallbackErrorToReturnHome ), true );
	}
	public void GetOfferListSuccess( string text )
	{
		if( DataIsNull( text ) == false ){
			m_OfferList = LitJson.JsonMapper.ToObject<EventBattleOfferViewData>( text );
			
			// The parsed offers are sorted once on arrival, so readers of offerList get them in
			// Sort's order.
			m_OfferList.Sort();
		}
	}
	
	public void RequestBattleStart( int EventDataID, bool fullPower)
	{
		// Cleared first, so eventBattleSettingData reads null until a non-empty reply is parsed.
		m_EventBattleSettingData = null;
		WWWForm form = new WWWForm();
		form.AddField( "DataID", EventDataID );
		form.AddField( "UserID", UserStatus.systemInfo.UserID );
		
		CodePath = @"Game2/EventBattle/RequestBattleStart.php";
		// fullPower only switches the script; the form fields are the same in both cases.
		if (fullPower) CodePath = @"Game2/EventBattle/RequestBattleStartFullPower.php";
		
		FormInfo = form;
		ExecRequest( new CallbackSuccessBase( RequestBattleStartSuccess ), new CallbackErrorBase( CommonCallbackErrorToReturnHome ), true );
	}
	public void RequestBattleStartSuccess( string text )
	{
		Util.Log( text );
		
		if( DataIsNull( text ) == false ){
			m_EventBattleSettingData = LitJson.JsonMapper.ToObject<EventBattleSettingData>( text );
		}
	}
	
	public void SendEventBattleReport( EventBattleReport Data )
	{
		WWWForm form = new WWWForm();
		// The whole report object goes as one JSON string in the Report field.
		string json = LitJson.JsonMapper.ToJson( Data );
		form.AddField( "Report", json );
		
		CodePath = @"Game2/EventBattle/ReportEventBattle.php";
		FormInfo = form;
		ExecRequest( new CallbackSuccessBase( SendEventBattleReportSuccess ), new CallbackErrorBase( CommonCallbackErrorToReturnHome ), true );
	}
	public void SendEventBattleReportSuccess( string text )
	{
		Util.Log( text );
	}
	public void GetEventInfo()
	{
		m_InfoData = null;
		
		WWWForm form = new WWWForm();
		form.AddField( "UserID", UserStatus.systemInfo.UserID );
		
		CodePath = @"Game2/EventBattle/GetEventInfo.php";
		FormInfo = form;
		ExecRequest( new CallbackSuccessBase( GetEventInfoSuccess ), new CallbackErrorBase( CommonCallbackErrorToReturnHome ), true );
	}
	public void GetEventInfoSuccess( string text )
	{
		Util.Log( text );
		if( DataIsNull( text ) == false ){
			m_InfoData = LitJson.JsonMapper.ToObject<EventBattleInfo>( text );
		}
	}
	
	
	public void GetEventBattleItemData()
	{
		CodePath = @"Game2/Item/GetUserItemList_EventBattle.php";
		
		WWWForm form = new WWWForm();
		form.AddField( "UserID", UserStatus.systemInfo.UserID );
		FormInfo = form;
		ExecRequest( new CallbackSuccessBase( GetEventBattleItemDataSuccess ), new CallbackErrorBase( CommonCallbackErrorToReturnHome ), true );
	}
	public void GetEventBattleItemDataSuccess( string text )
	{
		Util.Log( text );
		
		if( DataIsNull( text ) == true )
		{
			return;
		}
		
		// The reply is an integer array handed to the Set method of the stored item data object;
		// the field itself is not replaced.
		m_EventBattleItemData.Set( LitJson.JsonMapper.ToObject<int[]>( text ) );
	}
}
