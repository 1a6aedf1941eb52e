/*
 * Runs the summon selection screen as a state machine built on StateBehaviour. Awake sets up the
 * lot manager, fader, magician and a sound bundle load. Start registers the per-state handlers and
 * enters Download. Update first creates the sound manager once its bundle is ready, then applies
 * any queued state. State updates are held back while a modal window coroutine or the manager is
 * busy. Selecting a summon opens a confirmation window whose Yes queues SendData through
 * m_NextState. SendData waits for MonsterLotManager.monsterLotData and then loads the main slot
 * scene, shows an error, or reloads. Box reset, error and web view states each end by returning to
 * selection or reloading the scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//-----------------------------------------------------------
// ガチャ画面
//-----------------------------------------------------------
public class MonsterSlotSelect : StateBehaviour
{
    public GameObject MonsterSlotUIPrefab;
	public GameObject HomeButtonPrefab;
    public Magician MagicianObj;
    public Camera GUICamera;
    public GameObject CommonMesWindowPrefab;
	public GameObject EventInfoWindowPrefab;
    public MobageCoinButton CoinButtonPrefab;
	public BMWebView WebViewPrefab;
	public MentorWindow MentorWindowPrefab;
	public TutorialArrow TutorialArrowPrefab;

    private enum eState : int
    {
        Wait = 0,       // 待機
        Download,       // 初期化
        SelectSummon,   // サモン選択
        SendData,       // 通信
        BoxSummonReset, // ボックスリセット
        Error,          // エラー表示
		OpenWebView,	// WebView起動＆終了待ち
    }

	public static string[] DataTable = {
		"mpsh/sh_01",
		"mpsh/sh_01_Flame1",
		"mpsh/sh_01_Flame2",
		"mpsh/sh_01_Flame3",
		"mpsh/sh_01_Flame4",
	};
    
	// GUIのカメラを提供
    private static Camera s_GUICamera = null;
    /// <summary>
    /// Backed by a static field that is set in Awake and cleared in OnDestroy, so it is null while
    /// no instance of this screen exists.
    /// </summary>
    public static Camera guiCamera
    {
        get { return s_GUICamera; }
    }


	/// <summary>
	/// Pending state, or -1 for none; Update applies it at the start of its next run.
	/// </summary>
	private int m_NextState = -1;
	private string m_StateStr;
	/// <summary>
	/// True while a modal window coroutine runs; Update skips UpdateState meanwhile, so screen
	/// input is frozen.
	/// </summary>
	private bool m_ExecCoroutine;
	/// <summary>
	/// When true, Update returns before any state handling (the sound setup still runs).
	/// </summary>
	private bool m_NetworkProcess;

	/// <summary>
	/// State entered when the common window's Yes is pressed; -1 means Yes only closes the window.
	/// </summary>
	private int m_CommonWindowYesState = -1;

    private int[] m_LoadID;

    private MonsterSlotUI		m_MonsterSlotUI;
	private CommonHomeButton	m_HomeButton;
    private EventBattleCommonWindow m_CommonWindow;
    private MonsterLotManager	m_Manager;
	private EventInfoWindow		m_EventInfoWindow;
    private MobageCoinButton	m_CoinBtn;
    private CameraFader			m_Fader;

	/// <summary>
	/// Asset bundle load handle for the summon sounds; -1 once the prefab has been consumed.
	/// </summary>
	private int					m_SoundManagerLoadID = -1;
	private SoundManager		SummonSoundManager;

	private BMWebView			m_WebView;
	private string				m_WebViewURL;

	private MentorWindow		m_MentorWindow;


	/// <summary>
	/// Non-null while the reset confirmation is pending; clearing it moves UpdateBoxSummonReset
	/// into its success-dialog branch.
	/// </summary>
	private LotBoxSummonData	m_ResetBoxData;		//!< ボックスガシャのリセットしたいガシャデータ


    //-----------------------------------------------------------
    private void Awake()
    {
        s_GUICamera = GUICamera;
		m_NextState = -1;
		m_ExecCoroutine = false;

		MonsterSlotDebug.isDebug = false;

		MagicianObj.Create();
		MagicianObj.PlayAnim(Magician.eAnimName.stay, true, false);
		MagicianObj.AnimSample();

		// Start and Update both return early if this is null, so the screen stays idle.
		m_Manager = gameObject.AddComponent<MonsterLotManager>();

		// サモン用のサウンド読み込み
		string FilePath = "Sound/Summon/SoundManagerSummon.asb";
		// The handle is polled each frame in Update until the prefab becomes available.
		m_SoundManagerLoadID = AssetBundleManager_Local.instance.AddLoadData(FilePath, true);

		m_Fader				= gameObject.AddComponent<CameraFader>();
		m_Fader.TargetCam	= GUICamera;
		// The screen starts fully faded out; UpdateDownload starts the fade in.
		m_Fader.SetOut();

		// チュートリアル矢印を消す
		TutorialArrow.Delete();
		// Any existing tutorial arrow is removed first, then a fresh one is placed at the origin.
		TutorialArrow tutorialArrow = (TutorialArrow)Instantiate(TutorialArrowPrefab);
		tutorialArrow.gameObject.transform.position = Vector3.zero;
	}

    //-----------------------------------------------------------
	private void OnDestroy()
    {
        s_GUICamera = null;
		TutorialArrow.Delete();
	}

    // Use this for initialization
    //-----------------------------------------------------------
    private void Start()
    {
		MonsterLotManager.isIntro = false;
		// One specific intro sequence number puts the whole screen into intro mode, which locks
		// buttons and forces the normal summon.
		if(IntroSequence.GetSequenceNo() == 12200)
		{
			MonsterLotManager.isIntro = true;
		}

		if (m_Manager == null)
		{// エンジンの初期化失敗
			return;
		}

		// 各ステート処理を登録
		SetStateFuncs(new StateFuncs[] {
			new StateFuncs((int)eState.Download,		this.InitDownload,				this.UpdateDownload,			null),
			new StateFuncs((int)eState.SelectSummon,	this.InitSelectSummon,			this.UpdateSelectSummon,		null),
			new StateFuncs((int)eState.SendData,		this.InitSendData,				this.UpdateSendData,			null),
			new StateFuncs((int)eState.BoxSummonReset,	this.InitBoxSummonReset,		this.UpdateBoxSummonReset,		this.ExitBoxSummonReset),
			new StateFuncs((int)eState.Error,			this.InitError,					this.UpdateError,				this.ExitError),
			new StateFuncs((int)eState.OpenWebView,		this.InitOpenWebView,			this.UpdateOpenWebView,			this.ExitOpenWebView)
		}, 0);
		// The first state entered is Download, so InitDownload runs during Start.
		ChangeState((int)eState.Download);
    }

    //-----------------------------------------------------------
    // Update is called once per frame
    private void Update()
    {
		// サモン用のサウンド初期化
		if (0 <= m_SoundManagerLoadID)
		{
			// Polled each frame until the bundle yields a prefab. The handle is then reset, so
			// instantiation happens once even if no SoundManager component is found.
			GameObject prefab = AssetBundleManager_Local.instance.GetPrefab(m_SoundManagerLoadID);
			if (prefab != null)
			{
				GameObject obj = (GameObject)Instantiate(prefab);
				if (obj != null)
				{
					SummonSoundManager = obj.GetComponent<SoundManager>();
					if (SummonSoundManager)
					{
						SummonSoundManager.Init();
						SummonSoundManager.LoadAll();
						SummonSoundManager.PlayBGM(0, (int)SoundDefine.eVolumeType.BGM);
					}
				}
				m_SoundManagerLoadID = -1;
			}
		}

		// The sound setup above sits before every gate, so the BGM can start even while a window
		// or request is blocking the states.
		if (m_NetworkProcess)
		{// ネットワーク中
			return;
		}

		if (m_Manager == null)
        {// エンジンの初期化失敗
			return;
        }

		// A queued change uses this whole frame, so the new state's update first runs on the next
		// frame.
		if (0 <= m_NextState)
		{// 次ステートをセット
			ChangeState(m_NextState);
			m_NextState = -1;
			return;
		}

		// m_Manager.isExec also blocks, so a running manager request pauses the current state's
		// update.
		if (m_ExecCoroutine || m_Manager.isExec)
		{// コルーチン動作中
			return;
		}

		UpdateState();
    }

	//-----------------------------------------------------------
    //! ※特に解釈等いじる必要無し
	private void DelayChangeState(int state)
	{
		// Deferring the change lets a coroutine or an input handler pick the next state without
		// switching in the middle of the current update.
		m_NextState = state;
	}

	void InitDownload()
	{
		TutorialArrow.guiCamera = GUICamera;
		TutorialArrow.cameraZOffset = 3.0f;

		// UpdateDownload runs only on frames where m_Manager.isExec is false.
		m_Manager.RequestDownload();
	}

	void UpdateDownload()
	{
		m_Fader.StartFadeIn();

		ChangeState((int)eState.SelectSummon);
	}

	void InitSelectSummon()
	{
		// インスタンス作成
		if (MonsterLotManager.isIntro)
		{
			// In intro mode the mentor window takes over input until its pages end;
			// UpdateSelectSummon then removes it and enables the summon button.
			m_MentorWindow = (MentorWindow)Instantiate(MentorWindowPrefab);
			m_MentorWindow.Create(GUICamera, IntroText.GetString(IntroText.Intro_Summon_01_A));
			m_MentorWindow.ChangeChara_Summon();
			m_MentorWindow.SetWindowPos_Center();
		}

		// The null checks keep the slot UI and home button single across repeated entries into
		// SelectSummon, for example after the web view or a declined box reset.
		if (m_MonsterSlotUI == null)
        {
			GameObject obj = (GameObject)Instantiate(MonsterSlotUIPrefab);
			obj.transform.parent = this.transform;
			m_MonsterSlotUI = obj.GetComponent<MonsterSlotUI>();
			m_MonsterSlotUI.Create(GUICamera);
        }

		if (m_HomeButton == null)
		{
			GameObject obj = (GameObject)Instantiate(HomeButtonPrefab);
			obj.transform.parent = this.transform;
			m_HomeButton = obj.GetComponent<CommonHomeButton>();
			m_HomeButton.Create(CommonHomeButton.eType.OnlyHomeButton, GUICamera);

			// イントロ中は触らせない
			if(MonsterLotManager.isIntro)
			{
				m_HomeButton.Disable();
			}
		}

		if(m_CoinBtn == null && !MonsterLotManager.isIntro)
		{
			m_CoinBtn = (MobageCoinButton)Instantiate(CoinButtonPrefab);
			if(null != m_CoinBtn)
			{
				// Position scales with screen size; for example a 640×640 screen gives 2.0 and
				// about 209.
				m_CoinBtn.Show(GUICamera,
								Screen.height * 0.003125f,
								Screen.width * 0.3265625f,
								-3.5f);
			}
		}

		// Mobage会員ボタン
		GameObject LegalBtn = CommonFunc.SearchChild(m_MonsterSlotUI.gameObject, "Btn_Tokusyouhou");
		if (LegalBtn != null)
		{
			// イントロ中はボタンを表示しない
			if(MonsterLotManager.isIntro)
			{
				CommonFunc.SetActiveRecursively(LegalBtn, false);
			}
			else
			{
				// Mobageの警告ポップアップを表示してしまうのでZを手前に持ってくる
				Vector3 pos = LegalBtn.transform.position;
				// The position is saved first and restored afterwards with z forced to -1.
				CreateLegalButton(LegalBtn);
				LegalBtn.transform.position = new Vector3(pos.x, pos.y, -1.0f);
			}
		}
	}


	void UpdateSelectSummon()
	{
		if (m_MentorWindow != null)
		{
			// ボタン押下待ち
			if(m_MentorWindow.IsPageEnd())
			{
				Destroy(m_MentorWindow.gameObject);
				m_MentorWindow = null;
				m_MonsterSlotUI.EnableSummonButton();
			}
			return;
		}

		// The home button is ignored while the slot UI reports it is busy.
		if(m_HomeButton != null && !m_MonsterSlotUI.isExec)
		{
			m_HomeButton.InputCheck();
			if(m_HomeButton.isPushHome)
			{
				BMApplication.FadeoutLoadLevel("HomeMain", GUICamera);
				if (null != m_CoinBtn)
				{
					m_CoinBtn.Dismiss();
				}
				return;
			}
		}

		// Once a fade-out to another scene has started, no more input is handled.
		if(BMApplication.GetLoadedLevelName() != "MonsterSlotSelect")
		{// 違うシーンにフェードアウトし始めたら、なにもやらない
			return;
		}

		MonsterSlotUI.eInputResult Res = m_MonsterSlotUI.InputCheck();
		
		// This range relies on the declaration order of eInputResult: every value between these
		// two bounds counts as a draw and is blocked when storage is full.
		if((int)MonsterSlotUI.eInputResult.SummonNormal <= (int)Res &&
		   (int)Res <= (int)MonsterSlotUI.eInputResult.SummonTicketBoxCombo10)
		{// ガチャ系を引く場合、ストレージオーバーで引くの禁止
			if(MonsterLotManager.isStorageOver)
			{
				// NextState -1, so the message only closes and the screen stays in selection.
				CallCommonWindow(string.Format(AllText.GetString(AllText.SummonStorageOver), MonsterLotManager.summonExecItemMax), new string[]{AllText.GetString(AllText.CommonClose)}, -1);
				return;
			}
		}

	    switch (Res)
	    {
		case MonsterSlotUI.eInputResult.SummonNormal:
			if(MonsterLotManager.isIntro)
			{
				// ノーマルガチャ
				MonsterLotManager.selectType = MonsterLotManager.lotTbl.GetNormalSummon().ID;	// ノーマルガシャを実行
				DelayChangeState((int)eState.SendData);
			}
			else
			{
				ConfirmSummon(MonsterLotManager.lotTbl.GetNormalSummon());						// ノーマルガシャを実行
			}
            break;
        case MonsterSlotUI.eInputResult.SummonNormalCombo10:
			// ノーマルガチャ 10gacha
			ConfirmSummon(MonsterLotManager.lotTbl.GetNormalComboSummon());
            break;
		case MonsterSlotUI.eInputResult.SummonSP:
			// すごい勇者
            ConfirmSummon(MonsterLotManager.lotTbl.GetSplSummon());
            break;
		case MonsterSlotUI.eInputResult.SummonSPCombo11:
			// すごい勇者 11gacha
			ConfirmSummon(MonsterLotManager.lotTbl.GetSplComboSummon());
            break;
		case MonsterSlotUI.eInputResult.SummonSPCombo32:
			// すごい勇者 32gacha
			ConfirmSummon(MonsterLotManager.lotTbl.GetSplComboSummon2());
			break;
		case MonsterSlotUI.eInputResult.SummonTicket_Blonds:
			// Ticket summons are taken by fixed position in GetTicketSummon's result, indices 0 to
			// 5.
			ConfirmSummon(MonsterLotManager.lotTbl.GetTicketSummon()[0]);
			break;
		case MonsterSlotUI.eInputResult.SummonTicket_Silver:
			ConfirmSummon(MonsterLotManager.lotTbl.GetTicketSummon()[1]);
			break;
		case MonsterSlotUI.eInputResult.SummonTicket_Gold:
			ConfirmSummon(MonsterLotManager.lotTbl.GetTicketSummon()[2]);
			break;
		case MonsterSlotUI.eInputResult.SummonTicket_Daily:
			ConfirmSummon(MonsterLotManager.lotTbl.GetTicketSummon()[3]);
			break;
		case MonsterSlotUI.eInputResult.SummonTicket_Special:
			ConfirmSummon(MonsterLotManager.lotTbl.GetTicketSummon()[4]);
			break;
		case MonsterSlotUI.eInputResult.SummonTicket_Book:
			ConfirmSummon(MonsterLotManager.lotTbl.GetTicketSummon()[5]);
			break;
		case MonsterSlotUI.eInputResult.SummonSPBox:
			// 目玉ボックスガチャ 1gacha
			{
				// Box entry 0 is the single draw and entry 1 the combo; the box entry's ID is
				// mapped back to its lot table row.
				LotBoxSummonData boxData = MonsterLotManager.lotBoxSummon.GetBoxSummonData(0);
				ConfirmSummon(MonsterLotManager.lotTbl.SearchData(boxData.ID));
			}
			break;
		case MonsterSlotUI.eInputResult.SummonSPBoxCombo11:
			// 目玉ボックスガチャ 11gacha
			{
				LotBoxSummonData boxData = MonsterLotManager.lotBoxSummon.GetBoxSummonData(1);
				ConfirmSummon(MonsterLotManager.lotTbl.SearchData(boxData.ID));
			}
			break;
		case MonsterSlotUI.eInputResult.SummonTicketBox:
			// チケットボックスガチャ 1gacha
			{
				LotBoxSummonData boxData = MonsterLotManager.lotBoxSummon_Ticket.GetBoxSummonData(0);
				ConfirmSummon(MonsterLotManager.lotTbl.SearchData(boxData.ID));
			}
			break;
		case MonsterSlotUI.eInputResult.SummonTicketBoxCombo10:
			// チケットボックスガチャ 10gacha
			{
				LotBoxSummonData boxData = MonsterLotManager.lotBoxSummon_Ticket.GetBoxSummonData(1);
				ConfirmSummon(MonsterLotManager.lotTbl.SearchData(boxData.ID));
			}
			break;
		case MonsterSlotUI.eInputResult.BoxReset:
			// ボックスガチャリセット
			m_ResetBoxData = MonsterLotManager.lotBoxSummon.GetBoxSummonData(0);
			ChangeState((int)eState.BoxSummonReset);
			break;
		case MonsterSlotUI.eInputResult.BoxReset_Ticket:
			// ボックスガチャリセット(チケット)
			m_ResetBoxData = MonsterLotManager.lotBoxSummon_Ticket.GetBoxSummonData(0);
			ChangeState((int)eState.BoxSummonReset);
			break;
		case MonsterSlotUI.eInputResult.EventInfo:
		case MonsterSlotUI.eInputResult.EventInfo2:
		case MonsterSlotUI.eInputResult.EventInfo3:
		case MonsterSlotUI.eInputResult.EventInfo4:
		case MonsterSlotUI.eInputResult.EventInfo5:
			{
				// The banner index is the offset from EventInfo; if the values are consecutive,
				// EventInfo3 gives 2.
				int num = (int)Res - (int)MonsterSlotUI.eInputResult.EventInfo;

				// A non-empty JumpURL opens the web view; otherwise the banner's info image is
				// shown in a window.
				if(MonsterLotManager.bunnerData[num].JumpURL != string.Empty)
				{// URLが指定されていたら別窓起動
					m_WebViewURL = MonsterLotManager.bunnerData[num].JumpURL;
					DelayChangeState((int)eState.OpenWebView);
				}
				else
				{
					StartCoroutine(ViewInfoWindow(num));
				}
			}
			break;
		case MonsterSlotUI.eInputResult.BuyBaddyCoin:
			BMApplication.FadeoutLoadLevel("DebugBankDebit", GUICamera);
			break;
		case MonsterSlotUI.eInputResult.DiscountBeginner:
			// -1 makes ViewInfoWindow show no image.
			StartCoroutine(ViewInfoWindow(-1));
			break;
		case MonsterSlotUI.eInputResult.SummonSPView:
			m_WebViewURL = MonsterLotManager.jumpURL;
			DelayChangeState((int)eState.OpenWebView);
			break;
            
	    default:
		    break;
	    }
	}

	void ConfirmSummon(LotTblData data)
	{
		// selectType is set before the player answers, so it stays changed even after No; Yes
		// queues SendData.
		MonsterLotManager.selectType = data.ID;
		CallCommonWindow(data.GetMes(), new string[]{AllText.GetString(AllText.CommonYes), AllText.GetString(AllText.CommonNo)}, (int)eState.SendData, data.isBigMes);
	}


	void InitSendData()
	{
		// The tutorial arrow is removed before the send request is made.
		TutorialArrow.Delete();
		// 選んだデータを本体に反映するリクエスト
		m_Manager.RequestSendData();
    }

	void UpdateSendData()
	{
		// Polled every frame until the manager stores a result.
		if (MonsterLotManager.monsterLotData == null)
		{
			return;
		}
		// This particular ID reloads the level and parks the machine in Wait.
		if (MonsterLotManager.monsterLotData.ID == -10000)
		{
            BMApplication.FadeoutReloadLevel(GUICamera);
            ChangeState((int)eState.Wait);
			return;
		}
		// Purchase error IDs go to Error, which reads its message for the same ID.
		if (MobagePurchase.IsPurchaseError(MonsterLotManager.monsterLotData.ID))
		{
			ChangeState((int)eState.Error);
			return;
		}

		// Any other negative ID shows a generic error, and Yes then leads to Error.
		if(MonsterLotManager.monsterLotData.ID < 0)
		{// 何かしら失敗
			CallCommonWindow(AllText.GetString(AllText.SummonError), new string[]{ AllText.GetString(AllText.CommonYes) }, (int)eState.Error);
			return;
		}

		// A non-negative ID is a successful draw, and the result scene is loaded.
		BMApplication.FadeoutLoadLevel("MonsterSlotMain", GUICamera);
	}

	private void InitBoxSummonReset()
	{
		CommonWindow window = WindowManage.SetText_YesNo(AllText.GetString(AllText.SummonBoxResetConfirmText), GUICamera, false);
		// The window sits at z -3, and its children are zeroed locally so every part is centred on
		// it.
		window.transform.position = new Vector3(0.0f, 0.0f, -3.0f);
		foreach(Transform child in window.transform)
		{
			child.transform.localPosition = Vector3.zero;
		}
		WindowManage.ReqOpen();
	}
	
	private void UpdateBoxSummonReset()
	{
		if (m_ResetBoxData != null)
		{
			if (WindowManage.CheckOpen())
			{
				// Button 0 is Yes and button 1 is No; the No path re-enters selection, which runs
				// ExitBoxSummonReset.
				if (WindowManage.CheckBtnOn() == 0 )
				{
					// Clearing m_ResetBoxData switches later frames to the success branch, which
					// waits until this window reports closed before opening the OK window.
					m_Manager.RequestBoxSummonReset(m_ResetBoxData);
					WindowManage.ReqClose();
					m_ResetBoxData = null;
				}
				else if (WindowManage.CheckBtnOn() == 1 )
				{
					ChangeState((int)eState.SelectSummon);
				}
			}
		}
		else
		{
			if (!WindowManage.CheckOpen())
			{
				CommonWindow window = WindowManage.SetText_OK(AllText.GetString(AllText.SummonBoxResetSuccessText), GUICamera, false);
				window.transform.position = new Vector3(0.0f, 0.0f, -3.0f);
				foreach(Transform child in window.transform)
				{
					child.transform.localPosition = Vector3.zero;
				}
				WindowManage.ReqOpen();
			}
			else
			{
				// Any button press on the success window reloads the scene.
				if (WindowManage.CheckBtnOn() >= 0 )
				{
					BMApplication.FadeoutReloadLevel(GUICamera);
				}
			}
		}
	}
	
	private void ExitBoxSummonReset()
	{
		// Runs on every exit from the reset state, so pending data is dropped and the window is
		// closed even on No.
		m_ResetBoxData = null;
		WindowManage.ReqClose();
	}

	private void InitError()
	{
		// The message is looked up from the ID that UpdateSendData just checked.
		string Mes = MobagePurchase.GetPurchaseErrorMsg(MonsterLotManager.monsterLotData.ID);
		// Yes moves to Wait, and leaving Error runs ExitError, which reloads the level.
		CallCommonWindow(Mes, new string[] { AllText.GetString(AllText.CommonYes) }, (int)eState.Wait, true);
	}

	void UpdateError()
	{
	}

	void ExitError()
	{
        BMApplication.FadeoutReloadLevel(GUICamera);
    }

	//========================================================================
	//! WebView開く
	void InitOpenWebView()
	{
		// The user ID is appended as a query parameter; a URL "X" with user 123 becomes
		// "X?UserID=123&".
		string Url = m_WebViewURL + "?";

		// ユーザID指定
		Url += "UserID=" + UserStatus.systemInfo.UserID + "&";

		m_WebView = (BMWebView)Instantiate(WebViewPrefab);
		m_WebView.Create(Url, null);
	}
	
	//! WebView待つ
	void UpdateOpenWebView()
	{
		// A missing view goes straight back to selection.
		if(m_WebView == null)
		{
			ChangeState((int)eState.SelectSummon);
			return;
		}

		if(m_WebView.isClose)
		{
			Destroy(m_WebView.gameObject);
			m_WebView = null;

			ChangeState((int)eState.SelectSummon);
		}
	}

	//! WebView閉じたときに来る
	void ExitOpenWebView()
	{
	}

	//========================================================================
	void CallCommonWindow(string Mes, string[] BtnMes, int NextState)
	{
        CallCommonWindow(Mes, BtnMes, NextState, false);

    }
    /// <summary>
    /// The window is modal: m_ExecCoroutine stops UpdateState until CommonWindowExec finishes and
    /// destroys the window.
    /// </summary>
    void CallCommonWindow(string Mes, string[] BtnMes, int NextState, bool isBig)
    {
		m_CommonWindowYesState = NextState;

		GameObject obj = (GameObject)Instantiate(CommonMesWindowPrefab);
		m_CommonWindow = obj.GetComponent<EventBattleCommonWindow>();
		m_CommonWindow.Create(Mes, BtnMes, GUICamera, isBig);
		// Set before parenting, so z -3 is kept as a world position after the parent change.
		m_CommonWindow.transform.localPosition = new Vector3(0.0f, 0.0f, -3.0f);
		m_CommonWindow.transform.parent = this.transform;

		m_ExecCoroutine = true;
		StartCoroutine(CommonWindowExec());
	}

	IEnumerator CommonWindowExec()
	{
		bool isEnd = false;
		while (!isEnd)
		{
			m_CommonWindow.InputCheck();
			if (m_CommonWindow.IsButtonDown(EventBattleCommonWindow.eButton.Yes))
			{
				isEnd = true;
				// Yes queues m_CommonWindowYesState when it is set; No only closes.
				if (0 <= m_CommonWindowYesState)
				{
					DelayChangeState(m_CommonWindowYesState);
				}
			}
			else if (m_CommonWindow.IsButtonDown(EventBattleCommonWindow.eButton.No))
			{
				isEnd = true;
			}
			else
			{
				// Waits one frame before checking input again.
				yield return 0;
			}
		}
		// Reset to -1 so a later window opened without a next state cannot reuse this one.
		m_CommonWindowYesState = -1;
		Destroy(m_CommonWindow.gameObject);
		m_CommonWindow	= null;
		m_ExecCoroutine = false;
	}

	//========================================================================
	// 情報ウィンドウ表示
	IEnumerator ViewInfoWindow(int InfoNo)
	{
		// The coin button is hidden while the info window is open and shown again when it closes.
		if(m_CoinBtn != null)
		{
			CommonFunc.SetActive(m_CoinBtn.gameObject, false);
		}

		m_ExecCoroutine = true;
		GameObject obj = (GameObject)Instantiate(EventInfoWindowPrefab);
		m_EventInfoWindow = obj.GetComponent<EventInfoWindow>();
		// A negative number opens the window with an empty image and version -1.
		if(InfoNo < 0)
		{
			m_EventInfoWindow.Create(guiCamera, AllText.GetString(AllText.SummonInfo), string.Empty, -1);
		}
		else
		{
			m_EventInfoWindow.Create(guiCamera, AllText.GetString(AllText.SummonInfo), MonsterLotManager.bunnerData[InfoNo].InfoImg, MonsterLotManager.bunnerData[InfoNo].InfoImgVer);
		}

		// 閉じボタンの押下待ち
		while (!m_EventInfoWindow.isClose)
		{
			yield return 0;
		}
		Destroy(m_EventInfoWindow.gameObject);
		m_ExecCoroutine = false;
		if(m_CoinBtn != null)
		{
			CommonFunc.SetActive(m_CoinBtn.gameObject, true);
		}
	}

	//! Mobageアイコンウィンドウ作成
	private void CreateLegalButton(GameObject obj)
	{
		if(null == obj)
		{
			return;
		}

		// The legal button component is added to this screen's object, and the button object is
		// passed to it; a null at either step returns without creating it.
		MobageLegalButton legalBtn = gameObject.AddComponent<MobageLegalButton>();
		if(null == legalBtn)
		{
			return;
		}
		legalBtn.Create(obj, GUICamera, true);
	}
}
