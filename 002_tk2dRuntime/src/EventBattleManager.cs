/*
 * Runs the event-battle web requests for one game object one at a time, using a single state field
 * as a lock. Each public Request or Send method returns false unless the state is Ready. Otherwise
 * it records which request is running and starts a coroutine that waits a frame at a time for a
 * helper component to finish. Start must run first, because it attaches the helpers whose fetched
 * data the properties read. Some coroutines set Ready themselves; the rest end by starting the
 * battle-point refresh, which may also load the event base data and only then sets Ready.
 */
using UnityEngine;
using System.Collections;
using LitJson;

// クエスト用Webを管理するクラス
public class EventBattleManager : MonoBehaviour
{
	/// <summary>
	/// These pass-through properties read the AppWebEventBattle added in Start, so they return
	/// whatever the last finished request left in that helper.
	/// </summary>
	public int nowEventBattleID
	{
		// 現在実施しているEventBattleIDを取得
		get{ return m_AppWebEventBattle.nowEventBattleID; }
	}
	
	/// <summary>
	/// Stays null until a battle-point refresh finds an active event whose type is 1.
	/// </summary>
	public AppWebEventData.Data eventBaseData
	{
		// 現在進行中のイベントのEventBaseData
		get{ return m_EventBaseData; }
	}
	
	public EventBattleData eventBattleData
	{
		// EventBattleDataのキャッシュをとる
		get{ return m_AppWebEventBattle.eventBattleData; }
	}
	
	public EventBattleAddGuestData[] addGuestData
	{
		// ウルトラバトルIDリストを取得
		get{ return m_AppWebEventBattle.addGuestData; }
	}
	
	public bool isAddGuestData_Select
	{
		// ウルトラバトルIDリストが選択制か?
		get{ return m_AppWebEventBattle.isAddGusetData_Select; }
	}
	
	public EventBattleItemData eventBattleItemList
	{
		// 現在合成可能なアイテムリストを取得
		get{ return m_AppWebEventBattle.itemData; }
	}
	
	public EventBattleOfferViewData offerViewData
	{
		get{ return m_AppWebEventBattle.offerViewData; }
	}

	public EventBattleOfferData[] offerList
	{
		get{ return m_AppWebEventBattle.offerList; }
	}
	
	public EventBattleSettingData eventBattleSettingData
	{
		get{ return m_AppWebEventBattle.eventBattleSettingData; }
	}
	
	public EventBattleInfo infoData
	{
		get{ return m_AppWebEventBattle.infoData; }
	}
	
	/// <summary>
	/// True from the moment a request is accepted until its chain sets Ready again, including any
	/// battle-point refresh chained onto the end.
	/// </summary>
	public bool isExec
	{
		get{ return m_State != eState.Ready; }
	}
	
	/// <summary>
	/// Replaced as a whole by each GetParty or SetParty response; RequestChangeParty reads it, so
	/// one of those responses must have arrived first.
	/// </summary>
	[System.NonSerialized]
	private EventBattlePartyData m_PartyData = null;	// サーバから送信されてきたパーティ情報
	
	public EventBattlePartyData partyData
	{
		get{ return m_PartyData; }
	}
	
	// Web通信ステート
	public enum eState
	{
		/// <summary>
		/// Ready is the only state in which a new request is accepted.
		/// </summary>
		Ready = 0,						// 準備中
		RequestNowEventBattleID,		// イベント実施中のEventBattleIDリクエスト中
		RequestEventBattleData,			// EventBattleData取得中
		RequestStartEvent,				// イベント開始中
		RequestAddGuestIDList,			// ウルトラバトルIDリズト取得中
		RequestAddGuest,				// ウルトラバトルゲスト申請中
		RequestChangeOwnerPlan,			// 親プランの更新
		RequestChangeGuestPlan,			// 子プランの更新
		RequestGetOfferList,			// 引き換え可能なアイテムリストの取得中
		RequestUseHorn,					// ホーンを購入＆使用中

		RequestUseBattlePot,			// バトルポット使用
		
		RequestChangeParty,				// イベントパーティの編成
		RequestBattleStart,				// バトルを開始する
		SendEventBattleReport,			// バトル結果報告

		SendQuestMonster,				// 今回出会ったボス・サブボスをイベントサーバーに伝え、戦力上げ

		ClearQuestResumeData,

	};
	
	/// <summary>
	/// Every public request checks that this is Ready and sets its own value before starting its
	/// coroutine, so a second call made while one is running gets false.
	/// </summary>
	private eState				m_State;				// Web通信ステート
	private AppWebBattlePoint	m_AppWebBattlePoint;	// バトルポイント送受信用
	private AppWebEventBattle	m_AppWebEventBattle;	// イベントバトル
	private AppWebQuestResumeData m_AppWebResumeData;	// イベントバトル中の再開用データ(以降、AWQRDと呼称) e.g. 装備アイテム情報
	private AppWebEventData		m_AppWebEvent;			// イベント情報
	private AppWebEventData.Data m_EventBaseData;		// 現在進行中で利用できるEventBaseData
	
	// Use this for initialization
	public void Start () 
	{
		// The helpers are added here rather than looked up, so each manager owns its own set; a
		// request made before Start has run would reach null helpers.
		m_State = eState.Ready;
		m_AppWebBattlePoint = gameObject.AddComponent<AppWebBattlePoint>();
		m_AppWebEventBattle = gameObject.AddComponent<AppWebEventBattle>();
		m_AppWebResumeData = gameObject.AddComponent<AppWebQuestResumeData>();
		m_AppWebEvent = gameObject.AddComponent<AppWebEventData>();
	}
	
	// バトルポイント
	void RequestUpdateBattlePoint()
	{
		// Neither checks nor changes m_State; the coroutines here call it as their last step, so
		// the caller's state stays set until the refresh finishes.
		StartCoroutine( ExecRequestUpdateBattlePoint() );
	}
	
	// バトルポイント
	IEnumerator ExecRequestUpdateBattlePoint()
	{
		// バトルポイント
		m_AppWebBattlePoint.RequestUpdateBattlePoint();
		// Each yield waits one frame, and the loop ends once the helper reports that its request
		// is finished.
		while( m_AppWebBattlePoint.isExecRequest )
		{
			yield return 0;
		}
		
		// イベント情報のアップデート
		if( m_EventBaseData == null )
		{
			m_AppWebEvent.RequestEventData();
			while( m_AppWebEvent.IsDone() == false )
			{
				yield return 0;
			}
			
			// 開催中のイベントからバトルに使用できるイベントを限定する
			for( int i = 0; i < m_AppWebEvent.ActiveEventNum(); ++i )
			{
				AppWebEventData.Data Data = m_AppWebEvent.GetEventData(i);
				if( Data.type == 1 )
				{
					// 現在進行中のクエストに使用できるEventBaseDataを保持しておく
					m_EventBaseData = Data;
				}
			}
		}
		
		// Setting Ready here releases the lock for the requests that chain into this refresh:
		// NowEventBattleID, EventBattleData, AddGuestIDList and GetOfferList.
		m_State = eState.Ready;
	}
	
	// 現在のイベントバトルIDをリクエスト
	public bool RequestNowEventBattleID()
	{
		// This is the pattern every public request follows: reject while busy, claim the state,
		// then start the worker coroutine.
		if( m_State != eState.Ready ) return false;
		
		m_State = eState.RequestNowEventBattleID;
		StartCoroutine( ExecRequestNowEventBattleID() );
		
		return true;
	}
	
	// 現在のイベントバトルIDのリクエスト
	IEnumerator ExecRequestNowEventBattleID()
	{
		// Once the ID has arrived, battle points and event data are refreshed, and the state
		// returns to Ready only when that refresh ends.
		m_AppWebEventBattle.GetNowEventBattleID();
		while( m_AppWebEventBattle.isExecRequest )
		{
			yield return 0;
		}

		// バトルPをアップデート
		RequestUpdateBattlePoint();
	}
	
	// イベントバトルデータの取得をリクエスト
	public bool RequestEventBattleData( int EventBattleID )
	{
		if( m_State != eState.Ready ) return false;
		
		m_State = eState.RequestEventBattleData;
		StartCoroutine( ExecRequestEventBattleData( EventBattleID ) );
		
		return true;
	}

	// イベントバトルデータの取得
	IEnumerator ExecRequestEventBattleData( int EventBattleID )
	{
		// The battle data, item list, party, resume data and battle points load strictly in
		// sequence, and each step waits for the previous one to finish.
		m_AppWebEventBattle.GetEventBattleData( EventBattleID );
		while( m_AppWebEventBattle.isExecRequest )
		{
			yield return 0;
		}

		// バトルで使えるアイテムを再取得
		m_AppWebEventBattle.GetEventBattleItemData();
		while( m_AppWebEventBattle.isExecRequest )
		{
			yield return 0;
		}

		// イベントパーティの情報を取得
		AppWeb appWeb = gameObject.AddComponent<AppWeb>();
		appWeb.CodePath = "Game2/EventBattle/GetParty.php";
		WWWForm form = new WWWForm();
		form.AddField("UserID", UserStatus.systemInfo.UserID);
		appWeb.SetWWWForm( form );

		appWeb.ExecRequest(
			new AppWeb.CallbackSuccessBase( CallbackGetParty ),
			new AppWeb.CallbackErrorBase( AppWeb.CommonCallbackErrorToReturnHome ),
			true );
		
		while( appWeb.IsDone() == false )
		{
			yield return null;
		}
		Destroy( appWeb );
		
		// 再開用データをロードしておく
		m_AppWebResumeData.UpdateLocalData(UserStatus.systemInfo.UserID);
		while( m_AppWebResumeData.IsDone() == false )
		{
			yield return null;
		}
		
		// 戦闘前にBPを取得しておかないと、コイン系Pot使用時に差分で消費BPが出る
		RequestUpdateBattlePoint();
	}
	
	// パーティ情報の取得結果
	public void CallbackGetParty(string text)
	{
		// Replaces the cached party with a new object parsed from the JSON response.
		m_PartyData = JsonMapper.ToObject<EventBattlePartyData>(text);
	}

	// クエスト再開用データをクリアする
	public bool ClearQuestResumeData()
	{
		if( m_State != eState.Ready ) return false;

		m_State = eState.ClearQuestResumeData;
		StartCoroutine( ExecClearQuestResumeData() );

		return true;
	}

	// クエスト再開用データをクリアする
	IEnumerator ExecClearQuestResumeData()
	{
		// 再開用データのクリア
		m_AppWebResumeData.ClearData (UserStatus.systemInfo.UserID);
		while (m_AppWebResumeData.IsDone () == false)
		{
			yield return null;
		}

		// 再開用データのアップデート
		m_AppWebResumeData.UpdateLocalData (UserStatus.systemInfo.UserID);
		while (m_AppWebResumeData.IsDone () == false)
		{
			yield return null;
		}

		m_State = eState.Ready;
	}

	// ウルトラバトルIDリストをリクエスト
	public bool RequestAddGuestIDList( int EventBattleID, bool FromFriend )
	{
		if( m_State != eState.Ready ) return false;
		
		m_State = eState.RequestAddGuestIDList;
		StartCoroutine( ExecRequestAddGuestIDList( EventBattleID, FromFriend ) );
		
		return true;
	}
	
	// ウルトラバトルIDリストをリクエスト
	IEnumerator ExecRequestAddGuestIDList( int EventBattleID, bool FromFriend )
	{
		m_AppWebEventBattle.GetAddGuestList( EventBattleID, FromFriend );
		while( m_AppWebEventBattle.isExecRequest )
		{
			yield return 0;
		}
		// バトルポイント
		RequestUpdateBattlePoint();
	}
	
	// ウルトラバトルに参加申請する
	public bool RequestAddGuest( int EventBattleID )
	{
		if( m_State != eState.Ready ) return false;
		
		m_State = eState.RequestAddGuest;
		StartCoroutine( ExecRequestAddGuest( EventBattleID ) );
		
		return true;
	}
	
	// ウルトラバトルに参加申請する
	IEnumerator ExecRequestAddGuest( int EventBattleID )
	{
		// This coroutine goes straight to Ready with no battle-point refresh, and so do the plan,
		// horn, pot, battle start and report coroutines below.
		m_AppWebEventBattle.RequestAddGuest( EventBattleID );
		while( m_AppWebEventBattle.isExecRequest )
		{
			yield return 0;
		}
		
		m_State = eState.Ready;
	}
	
	// ウルトラバトルの親プランの更新をリクエスト
	public bool RequestChangeOwnerPlan( int EventBattleID, int Plan )
	{
		if( m_State != eState.Ready ) return false;
		
		m_State = eState.RequestChangeOwnerPlan;
		StartCoroutine( ExecRequestChangeOwnerPlan( EventBattleID, Plan ) );
		
		return true;
	}
	
	// ウルトラバトルの親プランの更新をリクエスト
	IEnumerator ExecRequestChangeOwnerPlan( int EventBattleID, int Plan )
	{
		m_AppWebEventBattle.RequestChangeOwnerPlan( EventBattleID, Plan );
		while( m_AppWebEventBattle.isExecRequest )
		{
			yield return 0;
		}
		
		m_State = eState.Ready;
	}
	
	// ウルトラバトルの子プランの更新をリクエスト
	public bool RequestChangeGuestPlan( int EventBattleID, int Plan )
	{
		if( m_State != eState.Ready ) return false;
		
		m_State = eState.RequestChangeGuestPlan;
		StartCoroutine( ExecRequestChangeGuestPlan( EventBattleID, Plan ) );
		
		return true;
	}
	
	// ウルトラバトルの子プランの更新をリクエスト
	IEnumerator ExecRequestChangeGuestPlan( int EventBattleID, int Plan )
	{
		m_AppWebEventBattle.RequestChangeGuestPlan( EventBattleID, Plan );
		while( m_AppWebEventBattle.isExecRequest )
		{
			yield return 0;
		}
		
		m_State = eState.Ready;
	}
	
	// ホーンを使用
	public bool RequestUseHorn( int EventBattleID, int HornType )
	{
		if( m_State != eState.Ready ) return false;
		
		m_State = eState.RequestUseHorn;
		StartCoroutine( ExecRequestUseHorn( EventBattleID, HornType ) );
		
		return true;
	}
	
	// ホーンを使用
	IEnumerator ExecRequestUseHorn( int EventBattleID, int HornType )
	{
		m_AppWebEventBattle.RequestUseHorn( EventBattleID, HornType );
		while( m_AppWebEventBattle.isExecRequest )
		{
			yield return 0;
		}
		
		m_State = eState.Ready;
	}

	// バトルポットを使用する
	public bool RequestUseBattlePot( int battlePotType )
	{
		if( m_State != eState.Ready ) return false;

		m_State = eState.RequestUseBattlePot;
		StartCoroutine( ExecRequestUseBattlePot( battlePotType ) );

		return true;
	}

	// バトルポットを使用する
	IEnumerator ExecRequestUseBattlePot( int battlePotType )
	{
		m_AppWebEventBattle.RequestUseBattlePot( battlePotType );
		while( m_AppWebEventBattle.isExecRequest )
		{
			yield return 0;
		}

		m_State = eState.Ready;
	}
	
	// 引き換え可能なリストを取得
	public bool RequestGetOfferList()
	{
		if( m_State != eState.Ready ) return false;
		
		m_State = eState.RequestGetOfferList;
		StartCoroutine( ExecRequestGetOfferList() );
		
		return true;
	}
	
	// 引き換え可能なリストを取得
	IEnumerator ExecRequestGetOfferList()
	{
		// 武器とか、引き換え報酬。フレさんとかに必要
		m_AppWebEventBattle.GetOfferList();
		while( m_AppWebEventBattle.isExecRequest )
		{
			yield return 0;
		}

		m_AppWebEventBattle.GetEventInfo();
		while( m_AppWebEventBattle.isExecRequest )
		{
			yield return 0;
		}
		
		// バトルP更新
		RequestUpdateBattlePoint();
	}

	// イベントパーティの編成リクエスト
	public bool RequestChangeParty( int EventBattleID, int PartyID )
	{
		if( m_State != eState.Ready ) return false;

		m_State = eState.RequestChangeParty;
		StartCoroutine( ExecRequestChangeParty( EventBattleID, PartyID ) );

		return true;
	}

	// イベントパーティの編成リクエスト
	IEnumerator ExecRequestChangeParty( int EventBattleID, int PartyID )
	{
		AppWeb appWeb = gameObject.AddComponent<AppWeb>();
		appWeb.CodePath = "Game2/EventBattle/SetParty.php";
		WWWForm form = new WWWForm();
		form.AddField("UserID", UserStatus.systemInfo.UserID);
		// Sends the whole cached PartyList as JSON along with the chosen ID. partyData must
		// already be loaded, and the server receives whatever member arrays the cache holds at
		// this moment.
		form.AddField("Party", JsonMapper.ToJson(partyData.PartyList));
		form.AddField("SelectPartyID", PartyID);
		appWeb.SetWWWForm( form );
		
		appWeb.ExecRequest(
			new AppWeb.CallbackSuccessBase( CallbackSetParty ),
			new AppWeb.CallbackErrorBase( AppWeb.CommonCallbackErrorToReturnHome ),
			true );

		while( appWeb.IsDone() == false )
		{
			yield return null;
		}
		Destroy( appWeb );
		
		m_State = eState.Ready;
	}

	// パーティ情報更新結果
	public void CallbackSetParty(string text)
	{
		// The response replaces the cache, so SelectPartyID and the member lists afterwards
		// reflect the server's answer.
		m_PartyData = JsonMapper.ToObject<EventBattlePartyData>(text);
	}

	// バトルスタートをリクエスト
	public bool RequestBattleStart( int EventBattleID, bool fullPower )
	{
		if( m_State != eState.Ready ) return false;
		
		m_State = eState.RequestBattleStart;
		StartCoroutine( ExecRequestBattleStart( EventBattleID, fullPower ) );
		
		return true;
	}

	// バトルスタートをリクエスト
	IEnumerator ExecRequestBattleStart( int EventBattleID, bool fullPower )
	{
		m_AppWebEventBattle.RequestBattleStart( EventBattleID, fullPower );
		while( m_AppWebEventBattle.isExecRequest )
		{
			yield return 0;
		}
		
		m_State = eState.Ready;
	}
	
	// イベントバトルの結果報告
	public bool SendEventBattleReport( EventBattleReport Data )
	{
		if( m_State != eState.Ready ) return false;
		
		m_State = eState.SendEventBattleReport;
		StartCoroutine( ExecSendEventBattleReport(Data) );
		
		return true;
	}

	// イベントバトルの結果報告
	IEnumerator ExecSendEventBattleReport( EventBattleReport Data )
	{
		m_AppWebEventBattle.SendEventBattleReport( Data );
		while( m_AppWebEventBattle.isExecRequest )
		{
			yield return 0;
		}

		m_State = eState.Ready;
	}
}
