/*
 * Runs the spot-ranking list screen: a paged list of events, four plates per page, each with a
 * Ranking button and an Award button. Awake registers the Wait, Award and Ranking states and adds
 * an AppWeb component. Start builds the layout and posts the info request. UpdateSuccess parses
 * the JSON, sets the page count, fills page 0 and enters Wait. Update does nothing until
 * initialization has finished and while any request is pending. In Wait, the home and back buttons
 * leave the scene, a page change refills the plates, and a plate button leads either to the
 * ranking scene or, through a code request, to a web view. The static ranking type is set through
 * IsTeam before the scene loads.
 */
using UnityEngine;
using LitJson;
using System.Collections;

public class SpotRanking : StateBehaviour {
	//########################################
	//########################################
	//########################################
	//	ENUM
	
	public enum eRankingType {
		Personal = 0 ,		//	0	：	個人
		Team ,				//	1	：	チーム
		
		//	Num
		Num ,
	} ;
	
	enum eState {
		Wait = 0 ,		//	ウェイト
		Award  ,		//	ローカルの外部URL
		Ranking ,
	} ;
	
	//	一度に表示するプレート数
	const int			PLATE_NUM = 4 ;
	
	//########################################
	//########################################
	//########################################
	//
	public GameObject		Prefab_HomeButton ;					//	ホームボタンのプレハブ
	public GameObject		Prefab_BMWebView ;					//	WebVIew本体のプレハブ
	
	public GameObject		Layout_EventSpotRanking ;			//	メイン画面のレイアウト
	public GameObject		Layout_FriendMaskUI02 ;				//	ページUI
	
	public Camera			m_GuiCam ;							//	コモンカメラ
	
	//	オブジェクト
	GameObject				m_MainUI ;	
	GameObject				m_PageUI ;
	
	GameObject[]			m_ObjPlate ;		//	プレートのオブジェクト
	GameObject[]			m_ObjObi ;
	
	SpotRankingInfoPlate[]	m_Plate ;			//	プレートのスクリプトの配列
	
	SpotRankingHomeInfo		m_Info ;			//	1ページ目の各プレートの情報
	
	CommonHomeButton		m_HomeBtn ;			//	共通の戻る、ホームボタン
	
	PageUICtrl				m_PageUICtrl ;		//	ページUIの管理
	
	/// <summary>
	/// Static, so it keeps its value across scene loads; it is read when the obi is chosen, when
	/// the request is built and when the plates are filled.
	/// </summary>
	static eRankingType		s_Type ;			//	ランキングの種別
	
	AppWeb					m_AppWeb ;
	
	BMWebView				m_WebView ;
	
	bool					m_Initialized ;		//	初期化フラグ

	bool					m_NetworkProcess ;

	//	次のシーンのレベル名
	static string			s_Return = "EventBattleSetting" ;

	/// <summary>
	/// Holds an absolute index into m_Info.info across all pages, not a slot on the current page;
	/// Init_Ranking and GetCodeSuccess read it after the state change.
	/// </summary>
	int						m_HitIdx = -1 ;		//	選択したプレートのインデックス


	//	ディスプレイに表示していく数
	int			m_DispPlateNum ;
	
	//########################################
	//########################################
	//########################################
	//Set
	//
	public static bool IsTeam{
		// Write-only: true selects Team, false selects Personal.
		set {
			if(value) {
				s_Type = eRankingType.Team ;
			}
			else {
				s_Type = eRankingType.Personal ;
			}
		}
	}
	
	//########################################
	//########################################
	//########################################
	//
	//************************************************************//
	//関数名	：Awake()
	//処理		：インスタンス生成時の処理
	//引数		：無し
	//入力		：なし
	//戻り値	：なし
	//補足		：無し
	//更新日	：2013/10/02
	//************************************************************//
	void Awake() {
		m_HomeBtn		= null ;
		m_MainUI		= null ;
		
		
		m_PageUI		= null ;
		m_ObjPlate		= null ;
		m_ObjObi        = null ;
		
		
		m_Plate			= null ;
		
		m_Info			= null ;
		
		m_PageUICtrl	= null ;
		
		m_AppWeb		= null ;
		
		m_Initialized	= false ;
		
		m_NetworkProcess = false ;
		
		//	ステートの生成
		StateFuncs[] sf = null ;
		
		sf = new StateFuncs[]{
			new StateFuncs(
			(int)eState.Wait ,
			this.Init_Wait ,
			this.Exec_Wait ,
			null
			) ,
			
			new StateFuncs(
			(int)eState.Award ,
			this.Init_Award ,
			this.Exec_Award ,
			null
			) ,
			
			new StateFuncs(
			(int)eState.Ranking ,
			this.Init_Ranking ,
			null ,
			null
			) ,
		} ;
		
		// Passes -1 as the initial state; the screen enters Wait only from the request callbacks.
		SetStateFuncs(sf , -1) ;
		
		//	AppWebの生成
		m_AppWeb = gameObject.AddComponent<AppWeb>() ;
	}
	
	//************************************************************//
	//関数名	：Start()
	//処理		：初回の更新処理
	//引数		：無し
	//入力		：なし
	//戻り値	：なし
	//補足		：無し
	//更新日	：2013/10/02
	//************************************************************//
	void Start() {
		//	ボタンに関わる初期化。
		//	Startメソッドでないと有効化しない。
		InitLayout() ;
		
		//	情報の更新
		UpdateInfo() ;
	}
	
	//************************************************************//
	//関数名	：Update()
	//処理		：更新処理
	//引数		：無し
	//入力		：なし
	//戻り値	：なし
	//補足		：無し
	//更新日	：2013/10/02
	//************************************************************//
	void Update() {
		
		//	初期化がされてないとき、
		//	通信中の時は、更新処理をしない。
		if(m_Initialized == false || m_NetworkProcess) {
			// While a request is in flight, this also keeps Exec_Award from running, so the web
			// view has time to be created before the Award state checks it.
			return ;
		}
		
		//	通信データ解析後
		{
			//	プレートの更新
			for(int i = 0 ; i < m_DispPlateNum ; ++i) {
				if(m_Plate[i] == null) {
					continue ;
				}
				m_Plate[i].Exec(Time.deltaTime) ;
			}
			
			//	ページUIの更新
			if(m_PageUICtrl != null) {
				m_PageUICtrl.Exec(Time.deltaTime) ;
			}
			
			//	ステートの更新(SateBehaviourの処理)
			UpdateState() ;
		}
	}
	
	//************************************************************//
	//関数名	：OnDestroy()
	//処理		：破棄される直前に実行される
	//引数		：無し
	//入力		：なし
	//戻り値	：なし
	//補足		：無し
	//更新日	：2013/10/02
	//************************************************************//
	void OnDestroy() {
		StopCoroutine("LoadOfferImg") ;
	}
	
	//########################################
	//########################################
	//########################################
	//ステート
	void Init_Wait() {
	}
	
	void Exec_Wait() {
		
		//	ホームボタン
		if(m_HomeBtn != null) {
			//	HomeBtnの
			//	イベントメソッドの呼び出しと
			//	処理の遷移をする
			
			//	取得処理の呼び出し
			m_HomeBtn.InputCheck() ;
			
			//	HomeButtonが押されたら
			if(m_HomeBtn.isPushHome) {
				//	ホーム画面へ戻る
				BMApplication.ReturnHome() ;
				//	更新を止める
				ChangeState(-1) ;
				return ;
			}
			
			//	HomeBackButtonのバックが押されたら
			if(m_HomeBtn.isPushBack) {
				// フェード付きシーン遷移
				BMApplication.FadeoutLoadLevel(s_Return , m_GuiCam) ;
				//	更新を止める
				ChangeState(-1) ;
				return ;
			}
		}
		
		//	ページが変更されたら
		if(m_Info != null && m_PageUICtrl != null && m_PageUICtrl.CheckPageChange()) {
			// Returns before the plate buttons are checked, so a press in the frame of a page
			// change is never mapped through the old page's plate count.
			PlateInfoUpdate(m_Info.info , s_Type , m_PageUICtrl.GetPageNo()) ;
			return ;
		}
		
		//	値の初期化
		m_HitIdx = -1 ;
		
		//	ランキングボタンが押された時
		m_HitIdx = CheckHitBtn(SpotRankingInfoPlate.eBtn.Ranking) ;
		if(m_HitIdx >= 0) {
			// The Ranking state has no Exec function; its Init loads another scene.
			ChangeState((int)eState.Ranking) ;
			return ;
		}
		
		//	特典ボタンが押された時
		m_HitIdx = CheckHitBtn(SpotRankingInfoPlate.eBtn.Award) ;
		if(m_HitIdx >= 0) {
			ChangeState((int)eState.Award) ;
			return ;
		}
		
	}
	
	void Init_Award() {
		//	WebView起動の為のコードの生成
		GetCode() ;
	}
	
	/// <summary>
	/// Runs only once GetCode's request has finished. If GetCodeSuccess failed to parse or build
	/// the view, m_WebView is still null and the screen drops back to Wait; otherwise it waits for
	/// the view to close and then destroys it.
	/// </summary>
	void Exec_Award() {
		if(m_WebView == null) {
			ChangeState((int)eState.Wait) ;
			return ;
		}
		
		if(m_WebView.isClose) {
			GameObject.Destroy(m_WebView.gameObject) ;
			m_WebView = null ;
			ChangeState((int)eState.Wait) ;
		}
	}
	
	void Init_Ranking() {
		//	選択したプレートのイベントID
		int eventID = m_Info.info[m_HitIdx].id ;

		RankingMain.isTeamRanking = s_Type == eRankingType.Team;
		RankingManager.eventID = eventID ;
		
		Debug.Log(m_HitIdx);
		Debug.Log(eventID);
		
		//	ランキング画面へ遷移
		BMApplication.FadeoutLoadLevel("Ranking" , m_GuiCam) ;
	}
	
	//########################################
	//########################################
	//########################################
	//Method
	//
	private bool InitLayout() {
		
		//	情報の初期化がすでに終わっていたら
		if(m_Initialized) {
			// The m_Initialized guard also keeps the page UI below from being instantiated twice.
			return true ;
		}
		
		//	ホームボタン。１度でも生成していたらスルー
		if(m_HomeBtn == null) {
			GameObject inHomeBtn = GameObject.Instantiate(Prefab_HomeButton) as GameObject ;
			if(inHomeBtn == null) {
				Util.Log("HomeButton cant instantiate.") ;
				return false ;
			}
			inHomeBtn.transform.parent = this.transform ;
			
			m_HomeBtn = inHomeBtn.GetComponent("CommonHomeButton") as CommonHomeButton ;
			if(m_HomeBtn == null) {
				GameObject.Destroy(inHomeBtn) ;
			}
			
			m_HomeBtn.Create(CommonHomeButton.eType.HomeAndBackButton , m_GuiCam) ;
		}


		//	メイン画面のオブジェクトの生成
		if(m_MainUI == null) {
			m_MainUI = GameObject.Instantiate(Layout_EventSpotRanking) as GameObject ;
			if(m_MainUI == null) {
				Util.Log("EventSpotRanking cant instantiate.") ;
				return false ;
			}
			
			m_MainUI.transform.parent = this.transform ;
			
			//	テキストの初期設定
			Tk2dUtil.SetText(m_MainUI , "Text_Midashi" , "スポットランキングリスト") ;
			Tk2dUtil.SetText(m_MainUI , "Text_Title01" , string.Empty) ;
			
			//	プレートのオブジェクトの生成
			m_ObjPlate = new GameObject[PLATE_NUM] ;
			
			//	プレートのスクリプトを管理する配列を生成
			m_Plate = new SpotRankingInfoPlate[PLATE_NUM] ;
			
			//	プレートの管理しているオブジェクトを取得する大本のオブジェクト
			GameObject plateRoot = CommonFunc.SearchChild(m_MainUI , "List") ;
			if(plateRoot == null) {
				Util.Log("palte roo is nothing.") ;
				return false ;
			}
			
			//	プレートのオブジェクトをキャッシュ
			for(int i = 0 ; i < PLATE_NUM ; ++i) {
				//	ネームストリクトで子の検索
				m_ObjPlate[i] = CommonFunc.SearchChildNameStrict(plateRoot , i.ToString()) ;
				
				//	プレートスクリプトの生成
				m_Plate[i] = new SpotRankingInfoPlate() ;
				
				//	プレートの初期化()
				m_Plate[i].Initialize(m_ObjPlate[i] , m_GuiCam) ;
				
				//	プレートのオブジェクトの非表示化
				CommonFunc.SetActiveRecursively(m_ObjPlate[i] , false) ;
			}
			
			//	おび2種の取得
			string[] IconPath = new string[]{
				"Obi_Cojin" ,
				"Obi_Team" ,
			} ;
			
			m_ObjObi = new GameObject[2] ;
			for(int i = 0 ; i < 2 ; ++i) {
				m_ObjObi[i] = CommonFunc.SearchChildNameStrict(m_MainUI , IconPath[i]) ;
				// Casts the slot index to the enum, so slot 0 (Obi_Cojin) shows for Personal and
				// slot 1 (Obi_Team) shows for Team.
				bool flag = (s_Type == (eRankingType)i);
				CommonFunc.SetActiveRecursively(m_ObjObi[i] , flag) ;
				
			}
			
			//	暫定的に非表示化
			CommonFunc.SearchChildAndActive(m_MainUI , "BossImage001" , false) ;
		}   // if(m_MainUI == null)
		
		
		
		
		//	ページUIのオブジェクトの生成
		m_PageUI = GameObject.Instantiate(Layout_FriendMaskUI02) as GameObject ;
		if(m_PageUI == null) {
			Util.Log("FriendMaskUI02 cant instantiate.") ;
			return false ;
		}
		
		m_PageUI.transform.parent = this.transform ;
		
		//	PageUIの管理クラスの生成
		m_PageUICtrl = new PageUICtrl() ;
		if(m_PageUICtrl == null) {
			Util.Log("PageUICtrl cant create.") ;
			GameObject.Destroy(m_PageUI) ;
			m_PageUICtrl = null ;
			return false ;
		}
		// Initialize sets page 0 of a single page; UpdateSuccess later replaces the page count
		// through SetPageNum.
		m_PageUICtrl.Initialize(m_PageUI , m_GuiCam) ;
                
        m_Initialized = true ;
		
		return true ;
	}
	
	//************************************************************//
	//関数名	：PlateInfoUpdate()
	//処理		：引数のページの各プレートの情報の更新
	//引数		：plateInfo	…	各プレートに更新内容が格納されている配列
	//				pageNo	…	更新するページの番号
	//入力		：プレート情報、ページ番号
	//戻り値	：なし
	//補足		：無し
	//更新日	：2013/10/02
	//************************************************************//
	void PlateInfoUpdate(SpotRankingInfo[] info , eRankingType rankingType , int pageNo) {
		
		//	配列の要素数
		int arrayNum = info.Length ;
		
		//	配列の前から見ていき、ページ番号の掛け算を加算していく
		int BaseInfoIdx = PLATE_NUM * pageNo ;
		
		
		if(m_ObjPlate == null || m_Plate == null) {
			return ;
		}
		
		//	ディスプレイに表示する数
		m_DispPlateNum = 0 ;
		
		
		for(int i = 0 ; i < PLATE_NUM ; ++i) {
			int idx = BaseInfoIdx + i ;             //ベース情報の配列の要素のインデックス
			if(idx < arrayNum) {
				
				//	プレートの管理オブジェクトがない時
				if(m_ObjPlate[i] == null || m_Plate[i] == null) {
					continue ;
				}
				
				//	プレートを表示する
				CommonFunc.SetActiveRecursively(m_ObjPlate[i] , true) ;
				
				//	見出し部分をチーム用に戻す
				bool IsTeam = rankingType == eRankingType.Team;
				// Passes the team flag so that the plate switches its button icons between the
				// personal and team variants.
				m_Plate[i].SetInfo(info[idx] , IsTeam) ;

				//	ディスプレイに表示してる数を加算
				++m_DispPlateNum ;
			}
			else {
				//	プレートを非表示にする
				CommonFunc.SetActiveRecursively(m_ObjPlate[i] , false) ;
			}
		}
	}
	
	//************************************************************//
	//関数名	：CheckHitBtn()
	//処理		：ボタンの押下チェック
	//引数		：btnType	…	押されるかもしれないボタン
	//入力		：無し
	//戻り値	：int
	//					-1以下：押されなかった時
	//					0以上	：押された時
	//補足		：無し
	//更新日	：2013/10/02
	//************************************************************//
	int CheckHitBtn(SpotRankingInfoPlate.eBtn btnType) {
		
		if(m_ObjPlate == null || m_Plate == null) {
			return -1 ;
		}
		
		// Only the first m_DispPlateNum slots are scanned. These are the slots filled for the
		// current page, because PlateInfoUpdate activates plates from slot 0 upward.
		for(int i = 0 ; i < m_DispPlateNum ; ++i) {
			
			//	プレートがまだ生成されていない時
			if(m_Plate[i] == null || m_ObjPlate[i] == null) {
				continue ;
			}
			
			//	オブジェクトが非アクティブの時
			if(!CommonFunc.IsActive(m_ObjPlate[i])) {
				continue ;
			}

			//	プレートのPlateのボタンの押下確認
			if(m_Plate[i].CheckHitButton(btnType)) {
				//	信頼性のある表示されているプレートが押されただけ前に
				//	現ページ数が変更されていないのでは
				//	m_PageUICtrl.GetPageNo()
				//	の使用を禁止したいところ。

				//	ランキング表示用に
				//	ベース情報の配列に収まっているデータなので、
				//	ページを超えるインデックスであることを指しているので、
				//	ベース情報の番号を算出しなおす
				
				int pageNo = m_PageUICtrl.GetPageNo() ;
				// Turns the slot back into an info index. For example, page 2, slot 1 gives 4 * 2
				// + 1 = 9.
				int plateIdx = PLATE_NUM * pageNo + i ;
				
				
				return plateIdx ;
			}
		}
		
		return -1 ;
	}
	
	//************************************************************//
	//関数名	：UpdateInfo()
	//処理		：情報の更新
	//引数		：なし
	//入力		：なし
	//戻り値	：なし
	//補足		：無し
	//更新日	：2013/10/02
	//************************************************************//
	void UpdateInfo() {
		
		//	POSTデータの作成
		WWWForm form = new WWWForm() ;
		
		//	送付する値
		form.AddField("type", (int)s_Type) ;		//	ランキングの種別
		
		//	データの注入
		m_AppWeb.SetWWWForm(form) ;
		
		//	コードパスの注入
		m_AppWeb.CodePath = "Game2/SpotRanking/GetInfo.php" ;
		
		//	通信開始
 		m_AppWeb.ExecRequest(
			new AppWebBase.CallbackSuccessBase(this.UpdateSuccess) ,
			new AppWebBase.CallbackErrorBase(this.UpdateError) ,
			true
			) ;

		CircleIndicator.SetEnable(true) ;

		// Blocks Update until UpdateSuccess or UpdateError clears the flag.
		m_NetworkProcess = true ;
	}
	
	void GetCode() {
		CircleIndicator.SetEnable(true) ;
		
		//	POSTデータの作成
		WWWForm form = new WWWForm() ;
		
		//	ユーザーID
		form.AddField("UserID" , UserStatus.systemInfo.UserID) ;
		
		//	データの注入
		m_AppWeb.SetWWWForm(form) ;
		
		//	コードパスの注入
		m_AppWeb.CodePath = "Game2/Home/GetURLJumpCode.php" ;
		m_AppWeb.ExecRequest(
			new AppWebBase.CallbackSuccessBase(this.GetCodeSuccess) ,
			new AppWebBase.CallbackErrorBase(this.GetCodeError) ,
			true
		) ;

		CircleIndicator.SetEnable(true) ;

		// The Award state is already active here, and Update stays blocked until GetCodeSuccess or
		// GetCodeError runs.
		m_NetworkProcess = true ;
	}
	
	void UpdateSuccess(string text) {
		
		CircleIndicator.SetEnable(false) ;
		m_NetworkProcess = false ;
		
		Util.Log(text) ;
		
		//	送信テキストをオブジェクトへ変換
		m_Info = JsonMapper.ToObject<SpotRankingHomeInfo>(text) ;
		
		//	解析失敗で終了
		if(m_Info == null) {
			return ;
		}
		
		//	トップ画像、オファー用画像のダウンロード開始
		{
			//	一度に表示する数から
			//	ページ数を算出する。
			int eventNum = m_Info.info.Length ;
			
			//	ページ数の算出
			int pageNum = eventNum / PLATE_NUM ;
			// Rounds up to whole pages. For example, 9 events give 9 / 4 = 2 with remainder 1, so
			// 3 pages; SetPageNum(3) then lets the page UI go from page 0 to page 2.
			if(eventNum % PLATE_NUM > 0) {
				++pageNum ;
			}


			//	開催中のイベントの名称を表示
			Tk2dUtil.SetText(m_MainUI , "Text_Title01" , m_Info.title) ;
			
			//	Load予約を追加して、LoadIDを保存しておく
			int LoadID = BannerManager.instance.AddLoadData(m_Info.imageName,m_Info.imageVer) ;
			//	LoadIDを渡し、画像の取得を開始する
			StartCoroutine("LoadOfferImg" , LoadID) ;
			
			//	ページの最大数を渡す。
			if(m_PageUICtrl != null) {
				m_PageUICtrl.SetPageNum(pageNum) ;
			}
		}
		
		//	プレートの情報を更新
		PlateInfoUpdate(
			m_Info.info ,
			s_Type ,
			0
		) ;
		
		//	待ち
		ChangeState((int)eState.Wait) ;
		
	}
	
	/// <summary>
	/// Clears the busy flag and goes to Wait; the screen stays without data, but home and back still work.
	/// </summary>
	void UpdateError(int err_no) {
		CircleIndicator.SetEnable(false) ;
		m_NetworkProcess = false ;
		ChangeState((int)eState.Wait) ;
		
		Util.Log(err_no) ;
	}
	
	void GetCodeSuccess(string text) {
		CircleIndicator.SetEnable(false) ;
		m_NetworkProcess = false ;
		
		Util.Log(text) ;
		
		URLJumpCodeData data = JsonMapper.ToObject<URLJumpCodeData>(text) ;
		if(data == null) {
			Util.Log("code is null.") ;
			return ;
		}
		
		//	WebViewを生成する
		GameObject baseWebView = GameObject.Instantiate(Prefab_BMWebView) as GameObject ;
		if(baseWebView == null) {
			Debug.Log("WebView obj isn't create.") ;
			return  ;
		}
		
		m_WebView = baseWebView.GetComponent("BMWebView") as BMWebView ;
		if(m_WebView == null) {
			Debug.Log("WebView isn't create.") ;
			return ;
		}
		
		//	ローカルの外部URL。
		string localUrl = AppWeb.PUB_server + "SpotRanking/SpotRankingAward.php" ;
		
		//	GETデータを付与する("?"の付与)
		localUrl += "?" ;
		//	URLのコードの付与
		localUrl = localUrl + "UserID=" + UserStatus.systemInfo.UserID + "&" ;
		// Reads the event through m_HitIdx, which was set when the Award button was pressed and
		// has not changed since.
		localUrl = localUrl + "EventID=" + m_Info.info[m_HitIdx].id.ToString() + "&" ;
		localUrl = localUrl + "Code=" + data.Code ;
		
		m_WebView.Create(localUrl ,null);
	
	}
	
	void GetCodeError(int err_no) {
		CircleIndicator.SetEnable(false) ;
		m_NetworkProcess = false ;
		ChangeState((int)eState.Wait) ;
		
		Util.Log(err_no) ;
	}
	
	IEnumerator LoadOfferImg(int LoadID) {
		
		while(BannerManager.instance.CheckLoad(LoadID) == false){
			// Yields one frame per check until BannerManager reports the load as done.
			yield return 0 ;
		}
		
		GameObject Parent = CommonFunc.SearchChild(m_MainUI , "BossImage001") ;
		GameObject Obj    = BannerManager.instance.CreateObj(LoadID) ;	//	tk2dSprite
		
		Obj.transform.parent = Parent.transform ;
		// Zeros the sprite's local position and rotation so that it sits exactly on the
		// BossImage001 anchor.
		CommonFunc.LocalPosAndRotIsZero(Obj) ;
	}
	
	/// <summary>
	/// Filled by LitJson from the JSON field names. remain_sec_start and remain_sec_end are
	/// seconds, and a negative value means that moment has already passed.
	/// </summary>
	public class SpotRankingInfo
	{
		public string title;
		public string start;
		public string end;
		public int    id;
		public int    remain_sec_start;
		public int    remain_sec_end;
	}
	
	class SpotRankingHomeInfo
	{
		public string			title;
		public string			imageName;
		public int              imageVer;
		public SpotRankingInfo[] info;
	}
}
