/*
 * Drives the home screen's event top button, item-exchange button and rotating, collapsible banner
 * strip through a small state machine. Init takes the camera and UI root, wires the buttons and
 * restores the open/closed panel state from PlayerPrefs. Each UpdateInfo stores a HomeMenuInfo and
 * goes to WaitLoad, then InfoLoad, which sets up the top icon for battle offers or quest info and
 * compares the banner list against the JSON saved last time. Main then rebuilds the banner list
 * and polls input every frame. Banners are loaded one at a time through BannerManager:
 * m_NextBannerNo holds the pending index, and NextBannerCheck promotes it to m_BannerNo once it
 * has loaded, then prefetches the one after it.
 */
using UnityEngine;
using LitJson;

public class HomeEventBattleMenu : StateBehaviour {
	public enum eState {
		Wait,
		WaitLoad,
		InfoLoad,
		Main,
		Destroy,
	};

	private Camera m_Camera;

	private GameObject		m_Base;
	private CommonUIButton m_ButtonTop = null;

	/// <summary>
	/// Seconds a banner stays up before BannerCheck auto-advances, measured by m_Timer.
	/// </summary>
	static float		BANNER_DISPLAY_TIME = 6;
	/// <summary>
	/// Index of the banner on screen; -1 until the first banner loaded after CreateBanner, in which
	/// case nowBannerData falls back to m_SelectBannerData.
	/// </summary>
	private int			m_BannerNo = -1;
	/// <summary>
	/// The priority-sorted list from the latest info; CreateBanner sorts info.banner_data in place
	/// and keeps that same array here.
	/// </summary>
	private HomeBannerData[]	m_BannerData;
	private float		m_Timer = 0;
	private CommonUIButton		m_ButtonEventInfo = null;
	private CommonUIButton		m_ButtonItemExchange = null;
	/// <summary>
	/// One slot per banner index holding the object BannerManager created for it; slots are filled
	/// on first display and reused when that index comes round again.
	/// </summary>
	private GameObject[]		m_ButtonEventInfoObj;
	private	bool				m_EnableBanner = false;
	private CommonUIButton		m_BannerUp = null;
	private GameObject			m_BannerUpObj;
	private CommonUIButton		m_BannerDown = null;
	private GameObject			m_BannerDownObj;

	private	bool					m_QuestEventOn	= false;

	private GameObject				m_TopIcon;

	private GameObject				m_ItemExchangeIcon;

	private GameObject				m_OpenCloseObj;
	private CommonUIButton			m_OpenBtn = null;
	private CommonUIButton			m_CloseBtn = null;
	private Vector3					m_OpenPos;
	/// <summary>
	/// Closed position is the open position raised by 10 on local y, e.g. (0,2,0) becomes (0,12,0).
	/// </summary>
	private Vector3					m_ClosePos;
	/// <summary>
	/// Mirrors the HOME_BANNER_OPEN preference; true means the panel sits at m_OpenPos and the
	/// close button is the one shown.
	/// </summary>
	private bool					m_OpenCloseFlag = true;

	/// <summary>
	/// Set by UpdateInfo and read later by UpdateInfoLoad and InitMain, so those states use the
	/// latest info.
	/// </summary>
	private HomeMenuInfo			m_InfoBuf;

	private static string PREF_KEY_BANNER_OPEN	= "HOME_BANNER_OPEN";
	/// <summary>
	/// Holds the JSON of the last banner list seen, so a changed list can force the panel open.
	/// </summary>
	private static string PREF_KEY_BANNER_DATA	= "HOME_BANNER_DATA";

	/// <summary>
	/// BannerManager load handle per banner index; -1 means no load requested yet.
	/// </summary>
	private int[]			m_LoadID;

	/// <summary>
	/// Banner index waiting to load and be shown; -1 means none, and only then does BannerCheck
	/// handle arrows and the timer.
	/// </summary>
	private int					m_NextBannerNo = 0;

	private bool				m_EnableInput = true;

	/// <summary>
	/// The banner the user last tapped, kept across refreshes so CreateBanner can resume with the
	/// banner after it.
	/// </summary>
	private HomeBannerData		m_SelectBannerData = null;
	
	/// <summary>
	/// Set by the up arrow and cleared by the next NextBannerCheck that completes a switch.
	/// </summary>
	private	bool				m_NextBannerIsBack = false;
	
	//-----------------------------------------------.
	// アクセサ.
	//-----------------------------------------------.
	public HomeBannerData		nowBannerData { get { 
		if ( m_EnableBanner ) {
			if ( 0 <= m_BannerNo ) {
				return m_BannerData[ m_BannerNo ];
			}
			return m_SelectBannerData;
		}
		return null;
	} }
	public HomeBannerData		selectBannerData { get { return m_SelectBannerData; } }
	public bool					isEnableInput { get { return m_EnableInput; } }


	//-----------------------------------------------.
	// 外部から呼ぶ.
	//-----------------------------------------------.
	public void	SetEnableInput( bool flag ) {
		m_EnableInput = flag;
	}


	//-----------------------------------------------.
	/// お知らせのバナーのボタンを押されたか.
	//-----------------------------------------------.
	public bool		IsDownEventInfo() {
		if ( null == m_ButtonEventInfo ) return false;	// ボタンがなければfalse.
		if ( false == isEnableInput ) return false;		// 入力受付中で無ければfalse.
		if ( m_ButtonEventInfo.HitCheck( false ) ) {
			// 押されていたら選択されたバナーを取得.
			m_SelectBannerData = m_BannerData[ m_BannerNo ];

			return true;
		}
		return false;
	}

	//-----------------------------------------------.
	// 引数からメニューを作成（情報更新あり）.
	//-----------------------------------------------.
	public void UpdateInfo( HomeMenuInfo info ) {
		if ( m_State == (int)eState.Destroy ) return;	// 破棄なら何もしない.

		m_InfoBuf = info;
		// The menu is rebuilt through the states: WaitLoad clears the banner tap button, InfoLoad
		// follows on the next update, then Main re-runs CreateBanner.
		ChangeState( (int)eState.WaitLoad );


		if ( null != m_Base ) {
			// Hides the top button right away when there are neither battle offers nor quest info;
			// UpdateInfoLoad repeats the same test once the state machine gets there.
			bool temp = ( info.ev_battle_offer != null && 0 < info.ev_battle_offer.Length );

			if ( false == temp && null == info.ev_quest_info ) {
				// クエストイベントに更新したらこれも追加.
				CommonFunc.SetActiveRecursively( CommonFunc.SearchChild( m_Base, "Btn_DaitoubatsuTop" ), false );
			}
		}
	}

	//-----------------------------------------------.
	// 初期化.
	//-----------------------------------------------.
	public void Init( Camera camera, GameObject ui_obj ) {
		// Must run before the state machine reaches Main, because UpdateMain uses the buttons
		// created here.
		m_Camera = camera;
		m_Base = ui_obj;
		if ( null == m_Base ) return;

		// Top_Menu.
		m_TopIcon = CommonFunc.SearchChild( m_Base, "Btn_DaitoubatsuTop" );
		if ( null != m_TopIcon ) {
			m_ButtonTop = new CommonUIButton();
			m_ButtonTop.Create( m_Camera, CommonFunc.SearchChild( m_TopIcon, "Btn_Push" ), null, m_TopIcon );
		}

		// Top_Menu（交換所).
		m_ItemExchangeIcon = CommonFunc.SearchChild( m_Base, "Btn_ItemChange" );
		if ( null != m_ItemExchangeIcon ) {
			m_ButtonItemExchange = new CommonUIButton();
			m_ButtonItemExchange.Create( m_Camera, CommonFunc.SearchChild( m_ItemExchangeIcon, "Btn_Push" ), null, m_ItemExchangeIcon );
		}
		// 最初は非表示.
		CommonFunc.SetActive( m_ItemExchangeIcon, false );


		Tk2dUtil.SetText( m_TopIcon, "Text_News", "" );		// ランク.
		Tk2dUtil.SetText( m_TopIcon, "Text_News4", "" );		// ポイント.

		// バナー開閉.
		m_OpenCloseObj = CommonFunc.SearchChild( m_Base, "Move02" );
		Vector3		pos = m_OpenCloseObj.transform.localPosition;
		m_OpenPos = new Vector3( pos.x, pos.y, pos.z );
		m_ClosePos = new Vector3( pos.x, pos.y + 10, pos.z );

		GameObject	banner_base = CommonFunc.SearchChild( m_Base, "Base_Banner" );
		m_OpenBtn = new CommonUIButton();
		m_CloseBtn = new CommonUIButton();
		m_OpenBtn.CreateSimple( m_Camera, CommonFunc.SearchChild( banner_base, "Btn_Push" ) );
		m_CloseBtn.CreateSimple( m_Camera, CommonFunc.SearchChild( banner_base, "Btn_Banner" ) );

		// Defaults to 1, so the panel starts open when nothing has been saved yet.
		m_OpenCloseFlag = ( 0 != PlayerPrefs.GetInt( PREF_KEY_BANNER_OPEN, 1 ) );
		ChangeOpenClose( m_OpenCloseFlag );
	}


	//-----------------------------------------------.
	// ステート開始.
	//-----------------------------------------------.
	void Start () {
		// Only InfoLoad, WaitLoad and Main get handlers; Wait and Destroy get none here.
		SetStateFuncs(
			new StateBehaviour.StateFuncs( (int)eState.InfoLoad, InitInfoLoad, UpdateInfoLoad ),
			new StateBehaviour.StateFuncs( (int)eState.WaitLoad, InitWaitLoad, UpdateWaitLoad ),
			new StateBehaviour.StateFuncs( (int)eState.Main, InitMain, UpdateMain )
		);
	}

	void Update () {
		// ステート実行.
		if ( 0 < HomeRoot.instance.fader.alpha ) return;

		if ( GameGlobalObj.isStartChangeScene ) {
			// Once Destroy is set, UpdateInfo returns early and no further rebuild is started.
			ChangeState( (int)eState.Destroy);	// 破棄する.
			return;
		}

		UpdateState();
	}

	private void InitWaitLoad() {
		// Clears the banner tap button, so IsDownEventInfo returns false until NextBannerCheck
		// builds a new one.
		m_ButtonEventInfo = null;
	}
	private void UpdateWaitLoad() {
		ChangeState( (int)eState.InfoLoad );
	}

	// 通信完了待ち.
	private void InitInfoLoad() {
	}
	private void UpdateInfoLoad() {
		HomeMenuInfo info = m_InfoBuf;

		// Reset on every refresh; only the quest-info branch sets it, and UpdateMain uses it to
		// pick the scene to load.
		m_QuestEventOn = false;

		// Battle offers take precedence: quest info is used only when there are no offers.
		bool temp = ( info.ev_battle_offer != null && 0 < info.ev_battle_offer.Length );

		if ( true == temp ) {
			SetEnableTopIcon( info );

		} else if ( null != info.ev_quest_info ) {
			m_QuestEventOn = true;
			SetEnableTopIcon_QuestEvent( info );

		} else {
			CommonFunc.SetActive( CommonFunc.SearchChild( m_Base, "Btn_DaitoubatsuTop" ), false );
		}

		CommonFunc.SetActiveRecursively( CommonFunc.SearchChild( m_Base, "Btn_ItemChange" ), ( 0 != info.is_enable_item_exchange ) );

		// バナー.

		// まずはstringにしてチェック.
		string		nowBannerJson = JsonMapper.ToJson( info.banner_data );
		string		beforeBannerJson = PlayerPrefs.GetString( PREF_KEY_BANNER_DATA, string.Empty );

		bool		is_change_banner = false;

		if ( string.Empty == beforeBannerJson ) {
			// 初回.
			is_change_banner = true;
		} else {
			if ( true == isChangeBannerSaveData( nowBannerJson, beforeBannerJson ) ) {
				is_change_banner = true;
			}
		}

		// A first or changed banner list is saved and reopens the panel even if the user had
		// closed it.
		if ( is_change_banner ) {
			PlayerPrefs.SetString( PREF_KEY_BANNER_DATA, nowBannerJson );
			if ( false == m_OpenCloseFlag ) {
				ChangeOpenClose( true );
			}
		}

		ChangeState( (int)eState.Main );
	}

	// プレイランキングイベントの場合.
	private void SetEnableTopIcon( HomeMenuInfo info ) {
		EventBattleOfferData[]  offer_data = info.ev_battle_offer;

		GameObject	menu = CommonFunc.SearchChild( m_Base, "Btn_DaitoubatsuTop" );
		CommonFunc.SetActive( menu, true );
		int	num = 0;

		// A negative ev_battle_team means no team battle; otherwise the top button's sprite is
		// swapped.
		if ( 0 <= info.ev_battle_team ) {
			// チームバトル用に無条件でアイコンを差し替える.
			tk2dSprite sp = CommonFunc.SearchChild( m_Base, "Btn_DaitoubatsuTop" ).GetComponent<tk2dSprite>();
			sp.spriteId = CommonFunc.SearchSpriteID( sp.Collection.spriteDefinitions, "Btn_DaitoubatsuTeamTop" );
		}

		// Counts only open offers owned by other users, as decided by CheckActiveOtherOffer.
		for ( int i = 0; i < offer_data.Length; i++ ) {
			if ( true == CheckActiveOtherOffer( offer_data[ i ] ) ) {
				num++;	// 募集中の、自分の登録以外なら加算.
			}
		}

		// アイコン..募集中かどうか.
		bool	is_enable_offer = ( 0 < num );

		GameObject	base_number_obj = CommonFunc.SearchChild( m_TopIcon, "Base_Number" );
		CommonFunc.SetActive( base_number_obj, is_enable_offer );

		string		num_string = string.Empty;

		// メニューの数字.
		if ( 10 > num ) {
			num_string = " ";
		}
		
		num_string += num.ToString();	// str.

		Tk2dUtil.SetText( base_number_obj, "Text_01", num_string );


		// ランキング.
		if ( 0 > info.ev_battle_ranking.MyRank ) {
			Tk2dUtil.SetText( m_TopIcon, "Text_News4", info.ev_battle_ranking.Point.ToString() + info.ev_battle_ranking.UnitName );
			Tk2dUtil.SetText( m_TopIcon, "Text_News2", AllText.GetString( AllText.HomeEventNoEntry ) );
			Tk2dUtil.SetText( m_TopIcon, "Text_News ", "" );
		} else {
			Tk2dUtil.SetText( m_TopIcon, "Text_News4", info.ev_battle_ranking.Point.ToString() + info.ev_battle_ranking.UnitName );
			Tk2dUtil.SetText( m_TopIcon, "Text_News2", AllText.GetString( AllText.HomeEventEntry ) );
			Tk2dUtil.SetText(
				m_TopIcon,
				"Text_News ",
				string.Format(
					AllText.GetString( AllText.HomeEventRanking ),
					info.ev_battle_ranking.EntryNum,
					info.ev_battle_ranking.MyRank
				)
			);
		}


		return;
	}

	// クエストイベントの場合.
	private void SetEnableTopIcon_QuestEvent( HomeMenuInfo info ) {
		// ランキング.
		if ( 0 > info.ev_quest_info.rank ) {
			CommonFunc.SetActive( m_TopIcon, false );

		} else {
			CommonFunc.SetActive( m_TopIcon, true );

			// アイコン差し替え.
			TansakuUtil.ChangeSprite( m_Base, "Btn_DaitoubatsuTop", "Btn_HoruTop" );

			GameObject number_base_obj = CommonFunc.SearchChild( m_TopIcon, "Base_Number" );
			if ( number_base_obj != null ) {
				CommonFunc.SetActiveRecursively( number_base_obj, false );
			}
			CommonFunc.SetActive( CommonFunc.SearchChild( m_TopIcon, "Icon_Present" ), false );

			Tk2dUtil.SetText( m_TopIcon, "Text_News2", AllText.GetString( AllText.HomeEventEntry ) );
			Tk2dUtil.SetText( m_TopIcon, "Text_News ",
							 string.Format(
								AllText.GetString( AllText.HomeEventRanking ),
								info.ev_quest_info.entry_num,
								info.ev_quest_info.rank
							)
			);
		}

		return;
	}


	//-----------------------------------------------.
	// メニュー更新処理.
	//-----------------------------------------------.
	private void InitMain() {
		CreateBanner( m_InfoBuf );
	}
	private void UpdateMain() {
		/*-----------------------------------------------.
		 * バナー.
		 *-----------------------------------------------*/
		m_ButtonTop.Exec( Time.deltaTime );
		if ( isEnableInput ) {
			if ( m_ButtonTop.HitCheck( false, true ) ) {
				if ( m_QuestEventOn ) {
					BMApplication.FadeoutLoadLevel( "QuestEventRoot", m_Camera );
				} else {
					BMApplication.FadeoutLoadLevel( "EventBattleSetting", m_Camera );
				}
			}
		}

		m_ButtonItemExchange.Exec( Time.deltaTime );
		if ( isEnableInput ) {
			if ( true == m_ButtonItemExchange.HitCheck( false, true ) ) {
				BMApplication.FadeoutLoadLevel( "ItemExchangeMain", m_Camera );
			}
		}
		
		// The banner tap button exists only after a banner has loaded without error.
		if ( null != m_ButtonEventInfo ) m_ButtonEventInfo.Exec( Time.deltaTime );
		BannerCheck();

		// バナー開閉.
		if ( m_OpenCloseFlag ) {
			m_CloseBtn.Exec( Time.deltaTime );
			if ( isEnableInput && m_CloseBtn.HitCheck( false ) ) {
				ChangeOpenClose( false );
			}
		} else {
			m_OpenBtn.Exec( Time.deltaTime );
			if ( isEnableInput && m_OpenBtn.HitCheck( false ) ) {
				ChangeOpenClose( true );
			}
		}
	}
	
	// バナーのチェック.
	private void BannerCheck() {
		if ( false == m_EnableBanner ) return;	// バナーが有効でなければ帰る.
		if ( false == isEnableInput ) return;	// 入力受け付けていなければ返る.

		// バナーがなければ返る.
		if ( m_BannerData.Length <= 0 ) {
			return;
		}


		// A pending banner blocks the arrows and the timer until its load finishes or fails.
		if ( 0 <= m_NextBannerNo ) {
			// ロード.
			NextBannerCheck();
			return;
		}
	
		// バナーが表示されて「いなかったら」表示する.
		if ( ( m_BannerUpObj != null ) && ( m_BannerDownObj != null ) ) {
			if ( false == CommonFunc.IsActive( m_BannerUpObj ) ) {
				CommonFunc.SetActive( m_BannerUpObj, true );
				CommonFunc.SetActive( m_BannerDownObj, true );
			}		
		}

		
		// バナーのボタンチェック.
		m_BannerDown.Exec( Time.deltaTime );
		m_BannerUp.Exec( Time.deltaTime );
		// Up steps back with wraparound, e.g. with 3 banners from 0 to 2; Down and the timer step
		// forward, e.g. from 2 to 0.
		if ( true == m_BannerUp.HitCheck( false ) ) {
			m_NextBannerNo = m_BannerNo - 1;
			if ( 0 > m_NextBannerNo ) {
				m_NextBannerNo = m_BannerData.Length - 1;
			}
			m_NextBannerIsBack = true;
		} else if ( true == m_BannerDown.HitCheck( false ) ) {
			m_NextBannerNo = m_BannerNo + 1;
			if ( m_BannerData.Length <= m_NextBannerNo ) {
				m_NextBannerNo = 0;
			}
		}
		else {
			// バナーのロード.
			m_Timer += Time.deltaTime;
			if ( m_Timer < BANNER_DISPLAY_TIME ) {
				return;
			}
			m_NextBannerNo = m_BannerNo + 1;
			if ( m_BannerData.Length <= m_NextBannerNo ) {
				m_NextBannerNo = 0;
			}
		}
	}
	private void CreateBanner( HomeMenuInfo info ) {
		// オープニング判定.
		GameObject room_event_banner_root = CommonFunc.SearchChild( m_Base, "EventBanner" );
		// Until IntroSequence.CheckFinish is true the EventBanner root is hidden and no banner
		// state is set up.
		if ( null != room_event_banner_root ) {
			if ( IntroSequence.CheckFinish() ) {
				CommonFunc.SetActive( room_event_banner_root, true );
			} else {
				CommonFunc.SetActive( room_event_banner_root, false );
				return;	// 表示しない.
			}
		}

		GameObject		move02_obj = CommonFunc.SearchChild( m_Base, "Move02" );

		//-----------------------------------------------.
		// バナーを作る.
		//-----------------------------------------------.
		// バナーが空なら表示しない.
		bool		b_banner = false;	// バナーがあるかどうか.
		// A null or empty list disables banners and hides Move02.
		if ( null != info.banner_data ) {
			if ( 1 <= info.banner_data.Length ) {
				          b_banner = true;
			}
		}

		if ( false == b_banner ) {
			// バナーが無ければ無効にする.
			m_EnableBanner = false;
			CommonFunc.SetActiveRecursively( move02_obj, false );
			return;
		}

		// バナーを優先度でソート.
		for ( int i = 0; i < info.banner_data.Length - 1; i++ ) {
			for ( int j = i + 1; j < info.banner_data.Length; j++ ) {
				if ( info.banner_data[i].Priority > info.banner_data[j].Priority ) {
					HomeBannerData temp = info.banner_data[i];
					info.banner_data[i] = info.banner_data[j];
					info.banner_data[j] = temp;
				}
			}
		}

		m_BannerData = info.banner_data;
		// Allocated from the first banner list and grown, keeping existing objects, when a later
		// list is longer.
		if ( null == m_ButtonEventInfoObj || m_ButtonEventInfoObj.Length < m_BannerData.Length ) {
			System.Array.Resize( ref m_ButtonEventInfoObj, m_BannerData.Length );
		}

		// The arrow buttons are created only once, on the first non-empty list, with their
		// Btn_Push child deactivated.
		if ( null == m_BannerDown ) {	// バナーのボタンだけ作っておく.
			m_BannerDown = new CommonUIButton();

			m_BannerDownObj = CommonFunc.SearchChild( move02_obj, "Banner_arrowDown" );
			GameObject button_body = CommonFunc.SearchChildAndActive( m_BannerDownObj, "Btn_Push" , false );
			m_BannerDown.Create( m_Camera, button_body, null, m_BannerDownObj );

			m_BannerUp = new CommonUIButton();

			m_BannerUpObj = CommonFunc.SearchChild( move02_obj, "Banner_arrowUP" );
			button_body = CommonFunc.SearchChildAndActive( m_BannerUpObj, "Btn_Push" , false );
			m_BannerUp.Create( m_Camera, button_body, null, m_BannerUpObj );
		}
		
		m_EnableBanner = true;

		// 過去に選択された、バナーのデータがあるこれを取得.
		int		next_banner_number = -1;

		// If several banners match, the last match wins.
		if ( null != m_SelectBannerData ) {
			for ( int pi = 0; pi < m_BannerData.Length; pi++ ) {
				if ( true == HomeBannerData.isCompare( m_SelectBannerData, m_BannerData[ pi ] ) ) {
					next_banner_number = pi;
				}
			}
		}

		// Without a usable selection the first banner is queued; otherwise the one after it, e.g.
		// selected index 4 of 5 queues index 0.
		if ( null == m_SelectBannerData || 0 > next_banner_number ) {
			// 選択中のものが無い、あるいは削除している場合.
			m_BannerNo = -1;
			m_NextBannerNo = 0;
		} else {
			// 選択バナーの次を表示する.
			m_BannerNo = next_banner_number;
			m_NextBannerNo = m_BannerNo + 1;
			if ( m_BannerData.Length <= m_NextBannerNo ) {
				m_NextBannerNo = 0;
			}
		}


		// ロード.
		m_LoadID = new int[ m_BannerData.Length ];
		for ( int i = 0; i < m_BannerData.Length; i++ ) {
			m_LoadID[ i ] = -1;
		}
		m_LoadID[ m_NextBannerNo ] = BannerManager.instance.AddLoadData( m_BannerData[ m_NextBannerNo ].Banner,m_BannerData[ m_NextBannerNo ].BannerVer );
	}

	private void NextBannerCheck() {
		if ( 0 > m_NextBannerNo ) return;
		
		// Requests a load if this index was never requested, e.g. after an arrow jump past the
		// prefetched banner.
		if ( 0 > m_LoadID[ m_NextBannerNo ] ) {
			m_LoadID[ m_NextBannerNo ] = BannerManager.instance.AddLoadData( m_BannerData[ m_NextBannerNo ].Banner,m_BannerData[ m_NextBannerNo ].BannerVer );
		}

		GameObject		move02_obj = CommonFunc.SearchChild( m_Base, "Move02" );

		bool	b_load_error = false;

		// Not loaded and no error means still loading, so it returns and retries next frame; an
		// error skips building the object but still advances the index.
		bool	b_load = BannerManager.instance.CheckLoad( m_LoadID[ m_NextBannerNo ] );
		if ( false == b_load ) {
			// ロードできてない.
			if ( BannerManager.instance.CheckError( m_LoadID[ m_NextBannerNo ] ) ) {
				// ロードエラー.
				b_load_error = true;
			} else {
				// ロード中なら帰る.
				return;
			}
		}

		// ロードできていたら有効にする.
		if ( false == b_load_error ) {
			CommonFunc.SetActiveRecursively( move02_obj, true );	// ロードできてない場合は表示しなくてよい.

			CommonFunc.SearchChildAndActive( m_BannerDownObj, "Btn_Push", false );
			CommonFunc.SearchChildAndActive( m_BannerUpObj, "Btn_Push", false );

			// 「おしらせ」用のオブジェクトがあるか.
			CommonFunc.SearchChildAndActive( move02_obj, "Waku_Event ", true );

			// When stepping back onto an index whose object already exists,
			// BannerManager.DecUseCount is called with the index being left.
			if ( null != m_ButtonEventInfoObj[ m_NextBannerNo ] && m_NextBannerIsBack ) {
				BannerManager.DecUseCount( m_BannerNo );
			}
			m_NextBannerIsBack = false;


			// ボタンも有効にする.
			GameObject  move = CommonFunc.SearchChild( m_Base, "Move02" );
			GameObject	waku_event_obj = CommonFunc.SearchChild( move,	"Waku_Event" );

			// On first display the object is made from the load handle, parented under Waku_Event,
			// zeroed in local position and rotation, moved 0.015 lower in world z and given unit
			// scale.
			if ( null == m_ButtonEventInfoObj[ m_NextBannerNo ] ) {
				m_ButtonEventInfoObj[ m_NextBannerNo ] = BannerManager.instance.CreateObj( m_LoadID[ m_NextBannerNo ] );
				m_ButtonEventInfoObj[ m_NextBannerNo ].transform.parent = waku_event_obj.transform;

				CommonFunc.LocalPosAndRotIsZero( m_ButtonEventInfoObj[ m_NextBannerNo ] );

				// z位置を下げる.
				Vector3 pos = m_ButtonEventInfoObj[ m_NextBannerNo ].transform.position;
				pos.z -= 0.015f;
				m_ButtonEventInfoObj[ m_NextBannerNo ].transform.position = pos;

				m_ButtonEventInfoObj[ m_NextBannerNo ].transform.localScale = new Vector3( 1, 1, 1 );
			}

			// Only the new banner's object stays active, and only while Move02 is active.
			for ( int i = 0; i < m_ButtonEventInfoObj.Length; i++ ) {
				if ( null == m_ButtonEventInfoObj[ i ] ) continue;

				bool		enableObj = true;
				if ( i != m_NextBannerNo ) {
					enableObj = false;
				}
				CommonFunc.SetActive( m_ButtonEventInfoObj[ i ], enableObj && CommonFunc.IsActive( move ) );
			}

			m_ButtonEventInfo = null;
			m_ButtonEventInfo = new CommonUIButton();
			m_ButtonEventInfo.Create( m_Camera, null, null, m_ButtonEventInfoObj[ m_NextBannerNo ] );

			// ボタンサイズの調整.
			BoxCollider		bcol = m_ButtonEventInfoObj[ m_NextBannerNo ].GetComponent<BoxCollider>();
			Vector3			size = bcol.size;
			// Caps the collider width at 0.9, so 1.2 becomes 0.9 and narrower colliders are
			// unchanged.
			if ( 0.9f < size.x ) {
				size.x = 0.9f;
				bcol.size = size;
			}
		} else {
			// ロードエラーの場合.
			m_ButtonEventInfo = null;
		}


		// 表示する物を切り替える.
		if ( 0 <= m_NextBannerNo ) {
			m_BannerNo = m_NextBannerNo;
			m_NextBannerNo = -1;
			m_Timer = 0;

			// 次の次のやつを開始してもいーんじゃね？
			int		temp_next = m_BannerNo + 1;

			if ( m_BannerData.Length <= temp_next ) {
				temp_next = 0;
			}
			if ( m_LoadID[ temp_next ] < 0 ) {
				m_LoadID[ temp_next ] = BannerManager.instance.AddLoadData( m_BannerData[ temp_next ].Banner,m_BannerData[ temp_next ].BannerVer );
			}
		}
	}

	/// <summary>
	/// バナー開閉設定.
	/// </summary>
	/// <param name="is_open"></param>
	private void ChangeOpenClose( bool is_open ) {
		// Exactly one of the two buttons is visible: the open button while closed, the close
		// button while open.
		CommonFunc.SetActiveRecursively( m_OpenBtn.GetMainObject(), !is_open );
		CommonFunc.SetActiveRecursively( m_CloseBtn.GetMainObject(), is_open );

		if ( is_open ) {
			m_OpenCloseObj.transform.localPosition = m_OpenPos;
			// Saved so that Init restores the same state next time.
			PlayerPrefs.SetInt( PREF_KEY_BANNER_OPEN, 1 );
		} else {
			m_OpenCloseObj.transform.localPosition = m_ClosePos;
			PlayerPrefs.SetInt( PREF_KEY_BANNER_OPEN, 0 );
		}

		m_OpenCloseFlag = is_open;
	}


	/// <summary>
	/// 有効可能な他者登録か.
	/// </summary>
	/// <param name="offer"></param>
	/// <returns></returns>	
	private bool	CheckActiveOtherOffer( EventBattleOfferData offer ) {
		// 自分の登録なら無効.
		if ( UserStatus.systemInfo.UserID == offer.OwnerID ) return false;

		// 募集しているか.
		if ( 0 != offer.State ) return false;

		return true;
	}

	/// <summary>
	/// バナーセーブデータに違いが無いか確認.
	/// </summary>
	/// <param name="A"></param>
	/// <param name="B"></param>
	/// <returns></returns>	
	private bool	isChangeBannerSaveData( string A, string B ) {
		// Identical strings mean no change, without parsing.
		if ( A == B ) return false;	// 真値比較.


		HomeBannerData[]	bnA = JsonMapper.ToObject<HomeBannerData[]>( A );
		HomeBannerData[]	bnB = JsonMapper.ToObject<HomeBannerData[]>( B );

		// 配列数が違ったら異なる値.
		if ( bnA.Length != bnB.Length ) {
			return true;
		}

		// 違いを探す.
		for ( int i = 0; i < bnA.Length; i++ ) {

			bool	enableFind = false;	// 見つかったかどうか.

			for ( int j = 0; j < bnA.Length; j++ ) {
				if ( true == HomeBannerData.isCompare( bnA[ i ], bnB[ j ] ) ) {
					enableFind = true;
				}
			}

			if ( false == enableFind ) {
				return true;	// 変わってる.
			}
		}


		return false;
	}
}
