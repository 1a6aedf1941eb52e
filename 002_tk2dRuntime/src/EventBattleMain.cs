/*
 * Runs the event battle scene as a state machine. It checks for a battle the player already
 * joined, shows the open-offer list, hands off to the sortie screen, reports damage after a
 * battle, and offers to resume an interrupted quest. Start picks the first state from the previous
 * scene's name. Update loads the scene's sound manager, then applies any state change deferred
 * through DelayChangeState. State updates are held while the manager is busy or a common-window
 * coroutine is running. Static fields keep the last selected battle ID and the quest-check flag
 * across scene loads, and they expose the camera and manager to other scripts.
 */
using UnityEngine;
using System.Collections;

public class EventBattleMain : StateBehaviour
{
	private new enum eState
	{
		CheckMyEventBattle = 0,		// 自分がエントリーしているイベントバトルをチェック
		CheckOffer,					// 開催中リストのチェック
		EventBattle,				// イベントバトルリスト
		EventBattleEnd,				// イベントバトルの終了画面 : OfferListに戻る
		QuestCheck,					// クエスト中断ゲームの復帰確認
		Error,						// サーバー側でデータに異常があった為にトップに返す
	}

	public const string QuestSceanName = "TansakuMap01";

	private static UnityEngine.Camera				s_GUICamera;
	private static EventBattleManager				s_EventBattleManager;
	/// <summary>
	/// Static so the chosen battle survives a scene change. It is cleared after a quest and set
	/// whenever an offer is picked.
	/// </summary>
	private static int								s_LastEventBattleID = -1;
	public static int LastEventBattleID{ set{s_LastEventBattleID = value;} }
	
	public static UnityEngine.Camera	guiCamera{ get{return s_GUICamera;} }
	public static EventBattleManager	eventBattleManager{ get{return s_EventBattleManager;} }

	public EventBattleManager			Manager;
	private int							m_SelectEventBattleID = -1;
	/// <summary>
	/// A pending state for the next Update. -1 means none.
	/// </summary>
	private int							m_NextState = -1;

	public UnityEngine.Camera			GUICamera;
	public UnityEngine.GameObject		CommonWindowPrefab;
	public UnityEngine.GameObject		OfferListPrefab;
	public UnityEngine.GameObject		HomeButtonPrefab;
	public EventBattleSortie			Sortie;
	public UnityEngine.GameObject		LoadIcon;
	
	private EventBattleCommonWindow		m_CommonWindow;
	/// <summary>
	/// The state entered when the common window's Yes is pressed. -1 means the window only closes.
	/// </summary>
	private int							m_CommonWindowYesState = -1;
	private EventBattleOfferList		m_OfferList;
	private CommonHomeButton			m_HomeButton;
	/// <summary>
	/// True while CommonWindowExec runs. Update skips UpdateState until it clears.
	/// </summary>
	private bool						m_ExecCoroutine = false;
	private bool						m_ErrEnd = false;
	private SoundManager				m_Snd;
	/// <summary>
	/// The asset bundle load handle. Update sets it to -1 once the prefab has been instantiated.
	/// </summary>
	private int							m_SoundManagerLoadID = -1;
	// 告知用ウィンドウを出したかのチェック
	private int							m_CheckOfferStep = 0;

	/// <summary>
	/// Publishes this scene's camera and manager through the static getters. OnDestroy clears them
	/// again.
	/// </summary>
	void Awake()
	{
		s_GUICamera = GUICamera;
		s_EventBattleManager = Manager;
	}

	void OnDestroy()
	{
		s_GUICamera = null;
		s_EventBattleManager = null;
	}

	void Start()
	{
		string path = "Sound/EventBattle/SoundManagerEventBattle.asb";
		m_SoundManagerLoadID = AssetBundleManager_Local.instance.AddLoadData(path, true);

		CircleIndicator.SetEnable(false);

		int stackNum = 1;

		string prev = BMApplication.GetPrevLevelName();
		if(prev == QuestSceanName){
			//クエスト終了後
			s_LastEventBattleID = -1;
			// Sets the flag that InitQuestCheck reads. Scenes other than the quest scene and
			// HomeMain leave the previous value in place.
			s_QuestCheck = true;
		}
		else if(prev == "HomeMain"){
			s_QuestCheck = false;
		}

		// 告知画面を出さなくていい組
		if(prev == "Ranking" || prev == "DebugAutoLogin" || prev == "TargetAward"){
		}
		else if(prev == "EventBattleParty"){
			if(0 <= EventBattleParty.lastEventBattleUniqueID){
				// The value lines up with the eState order: 2 is EventBattle, 3 is EventBattleEnd,
				// 1 is CheckOffer and 0 is CheckMyEventBattle.
				stackNum = 2;
				// Goes back to the battle the party screen was opened for.
				m_SelectEventBattleID = EventBattleParty.lastEventBattleUniqueID;
			}
		}
		else if(prev == "BattleMain"){
			stackNum = 3;
		}
		else if(prev != "HomeMain"
		 && prev != "SpotRankingHome"){
			// Any other previous scene, such as the ones listed as skipping the notice, keeps
			// stackNum at 1.
			stackNum = 0;
		}

		m_ExecCoroutine = false;
		SetStateFuncs(new StateBehaviour.StateFuncs[]{
			new StateBehaviour.StateFuncs((int)eState.CheckMyEventBattle,	InitCheckMyEventBattle,		UpdateCheckMyEventBattle,	null),
			new StateBehaviour.StateFuncs((int)eState.CheckOffer,			InitCheckOffer,				UpdateCheckOffer,			ExitCheckOffer),
			new StateBehaviour.StateFuncs((int)eState.EventBattle,			InitEventBattle,			UpdateEventBattle,			null),
			new StateBehaviour.StateFuncs((int)eState.EventBattleEnd,		InitEventBattleEnd,			UpdateEventBattleEnd,		null),
			new StateBehaviour.StateFuncs((int)eState.QuestCheck,			InitQuestCheck,				null,						null),
			new StateBehaviour.StateFuncs((int)eState.Error,				InitError,					UpdateError,				null),
		},
		stackNum );
	}

	/// <summary>
	/// Defers the change to the next Update, so the current state's update finishes before the
	/// switch.
	/// </summary>
	void DelayChangeState(int state)
	{
		m_NextState = state;
	}

	void Update()
	{
		// Polls each frame until the sound bundle's prefab is available. It then instantiates it
		// once, initializes it, loads all sounds and starts the first BGM.
		if(0 <= m_SoundManagerLoadID){
			GameObject obj = AssetBundleManager_Local.instance.GetPrefab(m_SoundManagerLoadID);
			if(null != obj){
				GameObject obj2 = (GameObject)GameObject.Instantiate(obj);
				if(null != obj2){
					m_Snd = obj2.GetComponent<SoundManager>();
					if(m_Snd){
						m_Snd.Init();
						m_Snd.LoadAll();
						m_Snd.PlayBGM(0, 0);
					}
				}
				m_SoundManagerLoadID = -1;
			}
		}


		// A pending change is applied before the busy check, and that frame skips UpdateState.
		if(0 <= m_NextState){
			ChangeState(m_NextState);
			m_NextState = -1;
			return;
		}

		// Waits while the manager reports it is busy, or while a common window is open.
		if(Manager.isExec || m_ExecCoroutine)						return;

		UpdateState();
	}




///-------------------------------------------------
/// CheckMyEventBattle
///-------------------------------------------------
	//自分がエントリーしているイベントバトルをチェック
	void InitCheckMyEventBattle()
	{
		Manager.RequestNowEventBattleID();
	}

	void UpdateCheckMyEventBattle()
	{
		// A battle ID remembered from earlier is used first. Otherwise the ID from the server
		// request is used, and a negative value means no entry, so the offer list is shown.
		if(s_LastEventBattleID < 0){
			s_LastEventBattleID = Manager.nowEventBattleID;
			if(s_LastEventBattleID < 0) {
				DelayChangeState((int)eState.CheckOffer);
				return;
			}
		}
		m_SelectEventBattleID = s_LastEventBattleID;
		DelayChangeState((int)eState.EventBattle);
	}




///-------------------------------------------------
/// EventBattle
///-------------------------------------------------
	//イベントバトル開始
	void InitEventBattle()
	{
		// The home button belongs to the offer list screen and is not kept in the sortie screen.
		if(m_HomeButton != null){
			GameObject.Destroy(m_HomeButton.gameObject);
			m_HomeButton = null;
		}

		Sortie.StartEventBattleTop(m_SelectEventBattleID);
	}
	void UpdateEventBattle()
	{
		if(Sortie.isEventBattleDataError){
			// Switches at once instead of deferring, so no more sortie updates run against bad
			// data.
			ChangeState((int)eState.Error);
			return;
		}

		if(Sortie.isWaitSortie){
			DelayChangeState((int)eState.QuestCheck);
		}
	}




///-------------------------------------------------
/// CheckOffer開催中リストの制御
///-------------------------------------------------
	void InitCheckOffer()
	{
		Manager.RequestGetOfferList();
		CircleIndicator.SetEnable(true);
	}

	void UpdateCheckOffer()
	{
		// By the time this runs, the offer list request has finished, because Update holds state
		// updates while the manager is busy.
		CircleIndicator.SetEnable(false);

		bool errorCheck = false;

		EventBattleOfferData[] offerList = eventBattleManager.offerList;

		// A null or empty offer list is treated as a server data error.
		if(offerList == null)		errorCheck = true;
		else if(offerList.Length <= 0)	errorCheck = true;

		if(errorCheck){
			ChangeState((int)eState.Error);
			return;
		}

		//イベントリストの生成
		if(m_OfferList == null){
			//リトライ可能なイベントがあるとウィンドウ
			if(m_CheckOfferStep == 0){
				bool isCan = false;
				for(int i = 0;i < offerList.Length;i++){
					if(offerList[i].isRetryOK == 1){
						isCan = true;
					}
				}
				m_CheckOfferStep = 1;
				if(isCan){
					// Opening the window sets m_ExecCoroutine, so the list built below waits until
					// the window closes before it takes input.
					CallCommonWindow(AllText.GetString(AllText.EventBattleOfferCanRetryMes), new string[]{
										"OK"}, -1);
				}
			}

			GameObject obj = (GameObject)GameObject.Instantiate(OfferListPrefab);
			m_OfferList = obj.GetComponent<EventBattleOfferList>();
			m_OfferList.Create();
			if(m_HomeButton == null){
				obj = (GameObject)GameObject.Instantiate(HomeButtonPrefab);
				m_HomeButton = obj.GetComponent<CommonHomeButton>();
				m_HomeButton.Create(CommonHomeButton.eType.HomeAndBackButton, GUICamera);
			}
			// The list is created this frame and reads input from the next one.
			return;
		}

		// Input is read before the button checks, and selectIndex is used only after none of them
		// has switched scenes.
		int selectIndex = m_OfferList.InputCheck();

		//Infoが押されたらアワードList
		if(m_OfferList.isViewInfoWindow)								return;

		if(m_OfferList.IsDownInfoButton()){
			RankingManager.eventID = Manager.infoData.EventID;
			BMApplication.FadeoutLoadLevel("TargetAward", GUICamera);
			return;
		}
		if(m_OfferList.IsDownRankButton()){
			RankingMain.isTeamRanking = false;
			RankingManager.eventID = Manager.infoData.EventID;
			BMApplication.FadeoutLoadLevel("Ranking", GUICamera);
			return;
		}
		if(m_OfferList.IsDownTeamRankButton()){
			RankingMain.isTeamRanking = true;
			RankingManager.eventID = Manager.infoData.EventID;
			BMApplication.FadeoutLoadLevel("Ranking", GUICamera);
			return;
		}
		if(m_OfferList.IsDownPartyButton()){
			EventBattleParty.lastEventBattleUniqueID = -1;
			BMApplication.FadeoutLoadLevel("EventBattleParty", guiCamera);
			return;
		}

		if(m_OfferList.IsDownSpotRankingButton()){
			SpotRanking.IsTeam = false;
			BMApplication.FadeoutLoadLevel("SpotRankingHome", guiCamera);
			return;
		}
		if(m_OfferList.IsDownTeamSpotRankingButton()){
			SpotRanking.IsTeam = true;
			BMApplication.FadeoutLoadLevel("SpotRankingHome", guiCamera);
			return;
		}

		if(0 <= selectIndex){
			m_SelectEventBattleID = Manager.offerList[selectIndex].DataID;
			// Also stored statically, so this battle is reopened on return from other scenes.
			s_LastEventBattleID = m_SelectEventBattleID;
			DelayChangeState((int)eState.EventBattle);
		}

		// Still runs on the frame a battle is selected, because that state change is deferred.
		m_HomeButton.InputCheck();
		if(m_HomeButton.isPushBack || m_HomeButton.isPushHome){
			BMApplication.FadeoutLoadLevel("HomeMain", GUICamera);
		}
	}

	/// <summary>
	/// Destroys the list when leaving, so entering CheckOffer again builds a new one.
	/// </summary>
	void ExitCheckOffer()
	{
		if(m_OfferList != null){
			GameObject.Destroy(m_OfferList.gameObject);
			m_OfferList = null;
		}
	}




///-------------------------------------------------
/// EventBattleEnd
///-------------------------------------------------
	void InitEventBattleEnd()
	{
		EventBattleReport report = new EventBattleReport();
		EventBattleSettingData setData = BattleSetting.eventBattleSettingData;
		// This ID is the one InitEventBattle opens after UpdateEventBattleEnd switches back.
		m_SelectEventBattleID = setData.DataID;

		report.DataID = m_SelectEventBattleID;
		report.DecHP = BattleLog.GetDecHP(eBattleLogOwner.Enemy);
		report.UserID = UserStatus.systemInfo.UserID;

		// Negative damage from the battle log is clamped to 0 before sending. For example, -5 is
		// sent as 0.
		if(report.DecHP < 0){
			report.DecHP = 0;
		}

		Manager.SendEventBattleReport(report);
		return;
	}

	void UpdateEventBattleEnd()
	{
		//必ずイベントバトルに戻る
		ChangeState((int)eState.EventBattle);
	}



///-------------------------------------------------
/// Quest
///-------------------------------------------------
	public static bool s_QuestCheck = false;

	void InitQuestCheck()
	{
		// Without a return from the quest scene there is nothing to resume, so the offer list is
		// shown.
		if(s_QuestCheck == false){
			ChangeState((int)eState.CheckOffer);
			return;
		}

		// This coroutine does not set m_ExecCoroutine. It finishes by changing state itself or by
		// loading the quest scene.
		StartCoroutine(UpdateResumeQuestData());
	}

	IEnumerator UpdateResumeQuestData()
	{
		WindowManage.SetText(AllText.GetString(AllText.EventBattleResumeCheck));
		WindowManage.ReqOpen();

		AppWebQuestResumeData app_web_resume_data
			= gameObject.AddComponent<AppWebQuestResumeData>();

		if(null == app_web_resume_data)
		{
			// QuestResumeに失敗
			yield break;
		}

		app_web_resume_data.UpdateLocalData(UserStatus.systemInfo.UserID);

		// Polls once per frame until the resume data request reports that it is done.
		while(false == app_web_resume_data.IsDone())
		{
			yield return null;
		}

		Destroy(app_web_resume_data);
		WindowManage.ReqClose();


		int ret = QuestResumeData.GetQuestID();

		// A quest ID of -1 means there is no interrupted quest.
		if(-1 == ret)
		{
			// 中断データなし
			ChangeState((int)eState.CheckOffer);
		}
		else
		{
			// The place, quest and difficulty are stored before the restart request, so the quest
			// scene can read them when it loads.
			QuestMapManage.PlaceNo =	QuestResumeData.GetPlaceID();
			QuestMapManage.QuestNo =	QuestResumeData.GetQuestID();
			QuestMapManage.QuestDifficulty = QuestResumeData.GetQuestDifficulty();
			QuestUtil.SetQuestNo(QuestMapManage.QuestNo);

			// クエスト続きからスタート
			StartCoroutine(JoinQuest(false));
		}
	}

	IEnumerator JoinQuest( bool newGame)
	{
		AppWebQuest app_web_quest
			= gameObject.AddComponent<AppWebQuest>();
		
		if(null == app_web_quest)
		{
			// QuestStartに失敗
			yield break;
		}
		
		// Waits for the restart request to finish before leaving the scene. The newGame argument
		// is not read here.
		app_web_quest.RequestRestartQuest(UserStatus.systemInfo.UserID);
		
		while(false == app_web_quest.IsDone())
		{
			yield return null;
		}
		
		Destroy(app_web_quest);

		// クエストスタート
		BMApplication.FadeoutLoadLevel(QuestSceanName, GUICamera);
	}


///-------------------------------------------------
/// Error
///-------------------------------------------------
	void InitError()
	{
		m_ErrEnd = false;

		CircleIndicator.SetEnable(false);
		// The window is given -1, so Yes only closes it.
		CallCommonWindow(AllText.GetString(AllText.EventBattleDataError), new string[]{
					"OK"}, -1);
	}

	void UpdateError()
	{
		// Runs only after the error window closes, because Update holds states while it is open.
		// m_ErrEnd makes sure HomeMain is loaded only once.
		if(m_ErrEnd == false){
			BMApplication.FadeoutLoadLevel("HomeMain", GUICamera);
			m_ErrEnd = true;
		}
	}

	//-------------------------------------------------------
	private void CallCommonWindow(string Mes, string[] BtnMes, int NextState)
	{
		m_CommonWindowYesState = NextState;

		GameObject obj = (GameObject)GameObject.Instantiate(CommonWindowPrefab);
		m_CommonWindow = obj.GetComponent<EventBattleCommonWindow>();
		m_CommonWindow.Create(Mes, BtnMes, GUICamera);
		// The position is set before the window is parented to this object.
		m_CommonWindow.transform.localPosition = new Vector3(0, 0, -3);
		m_CommonWindow.transform.parent = transform;
		m_ExecCoroutine = true;
		StartCoroutine(CommonWindowExec());
	}

	IEnumerator CommonWindowExec()
	{
		bool isEnd = false;
		// Checks input once per frame. Yes or No ends the loop, and any other frame yields.
		while(isEnd == false){
			m_CommonWindow.InputCheck();
			if(m_CommonWindow.IsButtonDown(EventBattleCommonWindow.eButton.Yes)){
				isEnd = true;
				if(0 <= m_CommonWindowYesState){
					// Deferred, so the state changes on a later Update, after this coroutine has
					// cleaned up.
					DelayChangeState(m_CommonWindowYesState);
				}
			}
			else if(m_CommonWindow.IsButtonDown(EventBattleCommonWindow.eButton.No)){
				isEnd = true;
			}
			else {
				yield return 0;
			}
		}
		// Cleanup runs on both Yes and No, and clearing m_ExecCoroutine lets state updates resume.
		m_CommonWindowYesState = -1;
		GameObject.Destroy(m_CommonWindow.gameObject);
		m_CommonWindow = null;
		m_ExecCoroutine = false;
	}


}
