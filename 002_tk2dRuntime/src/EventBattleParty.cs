/*
 * Runs the event-battle party editing screen as a state machine that fetches the user's parties
 * from the server, lets the player edit slots, switch the selected party, auto-build or reset a
 * party, or jump to equipment change. Each edit goes through a save state that posts to the
 * server. The reply replaces the shared static party data, and the reply is then checked again on
 * the same path as the first download. State changes asked for during a frame are deferred to the
 * next Update. While a message window's coroutine runs, the state update is paused.
 */
using System.Collections;
using UnityEngine;
using LitJson;

public class EventBattleParty : StateBehaviour
{
	/// <summary>
	/// The numeric values matter, because several calls pass raw numbers such as 2, 4 or 6 instead
	/// of these names.
	/// </summary>
	enum eState
	{
		Wait = 0,
		DownloadData,
		Main,
		SelectMonster,
		UpdateParty,
		AutoCreateParty,
		ResetParty,
		EquipChange
	}

	public FilterMonsterSelect MonsterSelectPrefab;
	public Camera GUICamera;
	public EventBattlePartyUI PartyUIPrefab;
	public CommonHomeButton HomeButtonPrefab;
	public EventBattleCommonWindow CommonMesWindowPrefab;
	public MonsterThumnailManager MonsterThumnailManagerPrefab;

	//Camera使う時は作り直す事！
	static Camera s_GUICamera;
	/// <summary>
	/// Parsed from the same reply as s_Data but as a separate object, so local edits to s_Data do
	/// not change it.
	/// </summary>
	static EventBattlePartyData s_BaseData;//リセット
	static EventBattlePartyData s_Data;
	/// <summary>
	/// Takes the previous s_BaseData on each successful reply. Because these fields are static, the
	/// value survives a scene reload.
	/// </summary>
	static EventBattlePartyData s_OldData;

	//デバッグパーティセットアップ発火
	static bool s_ResetParty;

	FilterMonsterSelect m_MonsterSelect;
	/// <summary>
	/// Index of the party slot being edited in SelectMonster; set by CreateList.
	/// </summary>
	int m_NowList = -1;
	/// <summary>
	/// Slot that holds the tapped monster when it sits in another slot. InitUpdateParty swaps with
	/// it, then clears it to -1.
	/// </summary>
	int m_SwapNo = -1;
	/// <summary>
	/// Pending state applied at the start of the next Update; -1 means none.
	/// </summary>
	int m_NextState = -1;

	/// <summary>
	/// True while a server request is in flight; UpdateDownloadData does nothing until a success
	/// reply clears it.
	/// </summary>
	bool m_ExecApp;

	AppWeb m_AppWeb;
	AppWebUserOwnMonster m_AppWebOwnMonster;
	CommonHomeButton m_HomeButton;
	EventBattleCommonWindow m_CommonWindow;
	/// <summary>
	/// While true, Update skips UpdateState so only the message window takes input.
	/// </summary>
	bool m_ExecCoroutine;
	/// <summary>
	/// State entered when the window's Yes button is pressed; -1 means the window only closes.
	/// </summary>
	int m_CommonWindowYesState = -1;
	EventBattlePartyUI m_UI;

	SoundManager m_Snd;

	AppWebQuest m_AppWebQuest;

	/// <summary>
	/// Asset bundle load handle, polled in Update; -1 once the sound manager is created or when
	/// nothing is loading.
	/// </summary>
	int m_SoundManagerLoadID = -1;

	MonsterThumnailManager m_MonsterThumnailManager;

	static int s_LastEventBattleID = -1;
	public static EventBattlePartyData partyData
	{
		get { return s_Data; }
	}
	public static EventBattlePartyData partyOldData
	{
		get { return s_OldData; }
	}


	public static Camera guiCamera
	{
		get { return s_GUICamera;}
	}

	public static int lastEventBattleUniqueID
	{
		get
		{
			return s_LastEventBattleID;
		}
		set
		{
			s_LastEventBattleID = value;
		}
	}

	public static bool resetParty
	{
		get
			{
				return s_ResetParty;
			}
		set
			{
				s_ResetParty = value;
			}
	}

	void Start()
	{
		// Publishes the scene camera through the static guiCamera property.
		s_GUICamera = GUICamera;

		// The UpdateParty, AutoCreateParty and ResetParty states differ only in the request sent
		// on entry. They share UpdateDownloadData and ExitDownloadData, so every save reply is
		// validated like the first download.
		SetStateFuncs(new StateFuncs[]{
			new StateFuncs((int)eState.Wait,null,null,null),
			new StateFuncs((int)eState.DownloadData,InitDownloadData,UpdateDownloadData,ExitDownloadData),
			new StateFuncs((int)eState.Main,InitMain,UpdateMain,null),
			new StateFuncs((int)eState.SelectMonster,InitSelectMonster,UpdateSelectMonster,ExitSelectMonster),
			new StateFuncs((int)eState.UpdateParty,InitUpdateParty,UpdateDownloadData,ExitDownloadData),
			new StateFuncs((int)eState.AutoCreateParty,InitAutoCreateParty,UpdateDownloadData,ExitDownloadData),
			new StateFuncs((int)eState.ResetParty,InitResetParty,UpdateDownloadData,ExitDownloadData),
			new StateFuncs((int)eState.EquipChange,InitEquipChange,UpdateEquipChange,null)
		}, 0);

		//Sound読み込み
		string bundleName = "Sound/EventBattle/SoundManagerEventBattle.asb";
		m_SoundManagerLoadID = AssetBundleManager_Local.instance.AddLoadData(bundleName, true);

		m_MonsterThumnailManager = Instantiate(MonsterThumnailManagerPrefab) as MonsterThumnailManager;
		m_MonsterThumnailManager.transform.parent = transform;

		ChangeState((int)eState.DownloadData);
	}



	void Update()
	{
		// The load handle is cleared once the prefab is returned, even if instantiating it fails,
		// so the sound manager is built at most once per load.
		if (-1 < m_SoundManagerLoadID)
		{
			var resource = AssetBundleManager_Local.instance.GetPrefab(m_SoundManagerLoadID);
			if (resource != null)
			{
				var newInstance = Instantiate(resource) as GameObject;
				if (newInstance != null)
				{
					m_Snd = newInstance.GetComponent<SoundManager>();
					if (m_Snd)
					{
						m_Snd.Init();
						m_Snd.LoadAll();
						m_Snd.PlayBGM(0, 0);
					}
				}

				//新しいままでもいいね
				m_SoundManagerLoadID = -1;
			}
		}

		// A deferred state change wins over the coroutine pause, which lets a window's Yes choice
		// take effect on the next frame.
		if (0 <= m_NextState)
		{
			ChangeState(m_NextState);
			m_NextState = -1;
		}
		else if (m_ExecCoroutine)
		{
			//何もしない
		}
		else
		{
			UpdateState();
		}
	}

	/// <summary>
	/// Defers the change so the current state's update finishes before the exit and init functions
	/// run.
	/// </summary>
	void DelayChangeState(int state)
	{
		m_NextState = state;
	}







	void InitDownloadData()
	{
		
		CircleIndicator.SetEnable(true);


		m_ExecApp = true;

		// The request component is added to this object; its replies arrive through
		// CallbackSuccess or CallbackError.
		AppWeb appWeb = gameObject.AddComponent<AppWeb>();
		appWeb.CodePath = "Game2/EventBattle/GetParty.php";

		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("UserID",UserStatus.systemInfo.UserID);

		appWeb.SetWWWForm(wwwForm);
		appWeb.ExecRequest(CallbackSuccess, CallbackError, true);
	}

	public void CallbackSuccess(string text)
	{
		Util.Log(text);
		s_OldData = s_BaseData;//ひとステップ前のデータを保存しておく
		// The same JSON is parsed twice to get two independent objects: a baseline and the working
		// copy the UI edits.
		s_BaseData = JsonMapper.ToObject<EventBattlePartyData>(text);//リセット対象
		s_Data = JsonMapper.ToObject<EventBattlePartyData>(text);

		//データ作るために、ロード
		Destroy(m_AppWeb);
		m_AppWeb = null;

		// Lets UpdateDownloadData move on to fetching owned monsters.
		m_ExecApp = false;
	}
	public void CallbackError(int error_no)
	{
		Util.Log(error_no);

		//データ作るために、ロードしたのを消す
		Destroy(m_AppWeb);
		m_AppWeb = null;

		// No reply data: stay waiting so the state does not continue, and leave the screen.
		m_ExecApp = true;
		CircleIndicator.SetEnable(false);
		BMApplication.FadeoutLoadLevel("HomeMain",GUICamera);
	}

	/// <summary>
	/// After a reply, requests the owned-monster list once, then branches on the server's
	/// ErrorCode. Example: with Cost 30 and a selected party costing 35, the message shows 5 over,
	/// Main is entered, and OK on the window leads to ResetParty.
	/// </summary>
	void UpdateDownloadData()
	{
		if (!m_ExecApp)
		{
			//ユーザーの所有モンスターの情報をダウンロード
			if (m_AppWebOwnMonster == null)
			{
				m_AppWebOwnMonster = gameObject.AddComponent<AppWebUserOwnMonster>();
				m_AppWebOwnMonster.RequestMonsterList(true);
			}
			else if (m_AppWebOwnMonster.IsDone())
			{
				//モンスター所有情報取得完了

				if (s_Data.ErrorCode == 0)
				{
					int consumeCost = s_Data.GetPartyCost(s_Data.SelectPartyID);//消費コスト
					// A zero cost or the reset flag sends the code straight to ResetParty (6) with
					// no message.
					if (resetParty || consumeCost == 0)
					{
						resetParty = false;
						ChangeState(6);
					}
					else 
					{
						if (s_Data.Cost < consumeCost){
							// The window pauses UpdateState, and OK later moves to ResetParty; the
							// ChangeState(2) below still opens Main first.
							CallCommonWindow(
								string.Format(AllText.GetString(AllText.EventBattlePartyCostOverError), consumeCost - s_Data.Cost), 
								new string[]{AllText.GetString(AllText.CommonOK)}, 
								(int)eState.ResetParty
							);
						}
						ChangeState(2);
					}
				}
				else if (s_Data.ErrorCode == 1)
				{
					//コストオーバー
					CircleIndicator.SetEnable(false);
					// No state change here; the window's OK button leads to Main.
					CallCommonWindow(AllText.GetString(AllText.EventBattlePartyErrorCostOver), new string[]{AllText.GetString(AllText.CommonOK)}, (int)eState.Main);
				}
				else if (s_Data.ErrorCode == 2)
				{
					//けがしてたりして、設定した数よりモンスターが少ない
					CircleIndicator.SetEnable(false);
					CallCommonWindow(AllText.GetString(AllText.EventBattlePartyErrorVacantMonster), new string[]{AllText.GetString(AllText.CommonOK)}, (int)eState.Main);
				}
			}
		}
	}

	void ExitDownloadData()
	{
		
		// Destroying the owned-monster component forces the next entry to request the list again.
		CircleIndicator.SetEnable(false);

		if (m_AppWebOwnMonster != null)
		{
			Destroy(m_AppWebOwnMonster);
			m_AppWebOwnMonster = null;
		}
	}

	void InitMain()
	{
		// The UI and home button are built on the first entry only. Later entries, such as after a
		// save, only refresh the view.
		if (m_UI == null)
		{
			m_UI = Instantiate(PartyUIPrefab) as EventBattlePartyUI;
			m_UI.gameObject.transform.parent = transform;
			m_UI.Create();

			m_HomeButton = Instantiate(HomeButtonPrefab) as CommonHomeButton;
			m_HomeButton.Create(CommonHomeButton.eType.HomeAndBackButton,GUICamera);

			Vector3 localPos = m_HomeButton.transform.position;
			localPos.z = -3.0f;
			m_HomeButton.transform.position = localPos;
		}
		else
		{
			m_UI.ViewUpdate();
		}
	}

	void UpdateMain()
	{
		m_HomeButton.InputCheck();
		if (m_HomeButton.isPushHome)
		{
			BMApplication.FadeoutLoadLevel("HomeMain",GUICamera);
		}
		else if (m_HomeButton.isPushBack)
		{
			// Back returns to the home party menu when the player came from HomeMain, and to the
			// event battle settings otherwise.
			if (BMApplication.GetPrevLevelName() == "HomeMain")
			{
				HomeMenu.RequestOpenParty();
				BMApplication.FadeoutLoadLevel("HomeMain",GUICamera);
			}
			else
			{
				BMApplication.FadeoutLoadLevel("EventBattleSetting",GUICamera);
			}
		}
		else
		{
			if (m_UI.isAutoCreate())
			{
				ChangeState(5);
				return;
			}

			if (m_UI.isEquipChange())
			{
				// No return follows, so the party-switch checks below still run in this same
				// frame.
				ChangeState(7);
			}

			if (m_UI.isTansakuParty())
			{
				HomeMenu.RequestOpenParty();
				BMApplication.FadeoutLoadLevel("HomeMain",GUICamera);
			}
			else if (m_UI.isPrevPartySelect())
			{
				// Adding the list length keeps the left side non-negative before the modulo, so it
				// wraps around. With 3 parties, Prev from 0 gives (0+3-1)%3 = 2, and Next from 2
				// gives (2+3+1)%3 = 0. State 4 (UpdateParty) saves the new selection.
				s_Data.SelectPartyID = (s_Data.SelectPartyID + s_Data.PartyList.Length - 1) % s_Data.PartyList.Length;
				DelayChangeState(4);
			}
			else if (m_UI.isNextPartySelect())
			{
				s_Data.SelectPartyID = (s_Data.SelectPartyID + s_Data.PartyList.Length + 1) % s_Data.PartyList.Length;
				DelayChangeState(4);
			}
			else
			{
				int no = m_UI.InputCheck();

				if (no >= 0)
				{
					CreateList(no);
					// State 3 is SelectMonster; the selector built by CreateList is destroyed in
					// ExitSelectMonster.
					DelayChangeState(3);//DelayChange
				}
			}
		}
	}

	void InitSelectMonster()
	{
	}

	void UpdateSelectMonster()
	{
		if (m_MonsterSelect.CheckOpenSkillList()) {
						return;
				}

		//モンスター変更してないよ
		m_SwapNo = -1;

		m_HomeButton.InputCheck();
		if (m_HomeButton.isPushHome || m_MonsterSelect.IsHome())
		{
			BMApplication.FadeoutLoadLevel("HomeMain",GUICamera);
		}
		else if (m_HomeButton.isPushBack)
		{
			DelayChangeState(2);

			return;
		}
		else
		{
			if (m_MonsterSelect.IsPushUnselectButton())
			{
				// An empty slot is stored as -1, then saved through UpdateParty.
				s_Data.Party[m_NowList] = -1;//設定消す
				DelayChangeState(4);//モンスター情報を反映
				return;
			}

			int selectTapSkillBtn = m_MonsterSelect.CheckTapSkillBtn ();
			if (selectTapSkillBtn >= 0) {
				// The party UI and home button are hidden while the equip window is open;
				// OnMonsterSelectEquipWindowEnd shows them again.
				CommonFunc.SetActive(m_UI.gameObject, false);
				CommonFunc.SetActive(m_HomeButton.gameObject, false);
				
				m_MonsterSelect.OpenEquipChange (selectTapSkillBtn, GUICamera, OnMonsterSelectEquipWindowEnd);
				return;
			}


			int select = m_MonsterSelect.CheckTap(GUICamera);
			if (select < 0)
			{
				//モンスター選択してない
				return;
			}

			//自分のパーティに入ってる？
			bool isListMonster = false;
			//別のパーティに入ってる？
			bool isOtherList = false;

			for (int no=0;no<s_Data.Party.Length;++no)
			{
				// True when the edited slot already holds the tapped monster. Otherwise any other
				// slot holding it is recorded as the swap partner; if several match, the last one
				// wins.
				if (s_Data.Party[m_NowList] == select)
				{
					isListMonster = true;
				}
				else if (s_Data.Party[no] == select)
				{
					m_SwapNo = no;
					isOtherList = true;
				}
			}

			if (isListMonster)
			{
				//自分が設定済みモンスターだったら
				DelayChangeState(2);
				return;
			}
			else if (isOtherList)
			{
				//他のパーティが設定済みモンスターだったら
				//という事は自分のパーティ枠にスロットがないはず
				//Home枠は入れ替えちゃだめだー
				if (m_SwapNo == 0 && s_Data.Party[m_NowList] < 0)
				{
					//表示のみ
					CallCommonWindow(AllText.GetString(AllText.HomePartyCannotExchange),new string[]{AllText.GetString(AllText.CommonOK)}, -1);
					return;
				}

				//モンスター入れ替えますか？
				CallCommonWindow(AllText.GetString(AllText.HomePartyCheckExchange),new string[]{AllText.GetString(AllText.CommonYes),AllText.GetString(AllText.CommonNo)}, (int)eState.UpdateParty);
			}
			else
			{
				// Total cost with the tapped monster put in the edited slot; empty slots have no
				// info and are skipped. Example: Cost 20, other slots 8 and 7, new monster 6 gives
				// 21, so the window shows 1 over and nothing changes.
				int post_cost = 0;
				for (int i = 0; i < s_Data.Party.Length; i++) {
					MonsterInfo info = UserStatus.gameInfo.GetOwnMonsterInfoByID(s_Data.Party[i]);

					if(i == m_NowList){
						info = UserStatus.gameInfo.GetOwnMonsterInfoByID(select);
					}

					if (info == null) {
						continue;
					}

					post_cost += info.home_cost;
				}

				if (s_Data.Cost < post_cost) {
					int overCost = post_cost - s_Data.Cost;
					CallCommonWindow(string.Format(AllText.GetString(AllText.HomePartyCapacityOver),overCost), new string[]{AllText.GetString(AllText.CommonOK)}, -1);
					return;
				}

				//選択したモンスター登録
				s_Data.Party[m_NowList] = select;

				DelayChangeState(4);
			}
		}
	}

	void OnMonsterSelectEquipWindowEnd(bool isHome)
	{
		if (null != m_UI) {
			CommonFunc.SetActive(m_UI.gameObject, true);
				}
				
		if (null != m_HomeButton) {
			CommonFunc.SetActive(m_HomeButton.gameObject, true);
		}
	}

	void ExitSelectMonster()
	{
		if (m_MonsterSelect != null)
		{
			Destroy(m_MonsterSelect.gameObject);
			m_MonsterSelect = null;
		}
	}


	void InitEquipChange () {
		CircleIndicator.SetEnable(true);
		m_AppWebQuest = gameObject.AddComponent<AppWebQuest>();
		m_AppWebQuest.RequestMonsterOwnIDTbl (UserStatus.systemInfo.UserID);
	}

	void UpdateEquipChange () {
		if (m_AppWebQuest != null && m_AppWebQuest.IsDone ()) {
			CircleIndicator.SetEnable(false);

			// The party UI and home button are destroyed before control passes to EquipChangeMain.
			Destroy(m_UI.gameObject);
			m_UI = null;

			Destroy(m_HomeButton.gameObject);
			m_HomeButton = null;

			//EquipChangeのシーンをコールして、装備変更に向ける
			Destroy(m_AppWebQuest);
			m_AppWebQuest = null;

			EquipChangeMain.instance.SetDelegate_End(OnEquipChangeWindowEnd);
			EquipChangeMain.instance.StartEquipChange(true);
			EquipChangeMain.instance.SetMonsterInfo(null, null);
			EquipChangeMain.instance.SetUseTouchAnimation(false);
		}
	}

	void OnEquipChangeWindowEnd (bool isHome) {
			// Reloads the whole scene, so the party is downloaded again and the UI rebuilt; static
			// data carries over.
			BMApplication.FadeoutReloadLevel(GUICamera);
	}

	//送信中
	void InitUpdateParty () {
		// Example of the swap: the edited slot holds 12 and slot 1 holds 30. After tapping monster
		// 30, the edited slot holds 30 and slot 1 holds 12.
		if (0 <= m_SwapNo) {
			int savemonster = s_Data.Party[m_NowList];

			s_Data.Party[m_NowList] = s_Data.Party[m_SwapNo];
			s_Data.Party[m_SwapNo] = savemonster;
			
			m_SwapNo = -1;
		}

		CircleIndicator.SetEnable(true);

		m_ExecApp = true;

		AppWeb appWeb = gameObject.AddComponent<AppWeb>();
		appWeb.CodePath = "Game2/EventBattle/SetParty.php";
		
		// The whole party list is sent with the selected index; the reply replaces s_Data through
		// CallbackSuccess.
		string jsonData = JsonMapper.ToJson (s_Data.PartyList);
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("UserID",UserStatus.systemInfo.UserID);
		wwwForm.AddField("Party",jsonData);
		wwwForm.AddField("SelectPartyID",s_Data.SelectPartyID);
		appWeb.SetWWWForm(wwwForm);
		appWeb.ExecRequest(CallbackSuccess, CallbackError, true);
	}

	//送信中
	void InitAutoCreateParty () {

		CircleIndicator.SetEnable(true);

		m_ExecApp = true;

		AppWeb appWeb = gameObject.AddComponent<AppWeb>();
		// Only the user and selected index are sent, and the server builds the party; its reply is
		// handled like any other save.
		appWeb.CodePath = "Game2/EventBattle/AutoCreateParty.php";

		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("UserID",UserStatus.systemInfo.UserID);
		wwwForm.AddField("SelectPartyID",s_Data.SelectPartyID);

		appWeb.SetWWWForm(wwwForm);
		appWeb.ExecRequest(CallbackSuccess, CallbackError, true);
	}

	//強制リセット
	void InitResetParty()
	{
		CircleIndicator.SetEnable(true);

		// Every party over the cost limit, or with zero cost, is cleared to -1. Its first three
		// members are then set from QuestMonsterOwnID.Data, so Member needs at least three
		// entries.
		for (int no=0;no<s_Data.PartyList.Length;++no)
		{
			int consumeCost = s_Data.GetPartyCost(no);//消費コスト
			
			

			if (s_Data.Cost < consumeCost || consumeCost == 0)
			{
				EventBattlePartyData.MemberData member = s_Data.PartyList[no];


				for (int no2=0;no2<member.Member.Length;++no2)
				{
					member.Member[no2] = -1;
				}

				member.Member[0] = QuestMonsterOwnID.Data.Main;
				member.Member[1] = QuestMonsterOwnID.Data.Sub_A;
				member.Member[2] = QuestMonsterOwnID.Data.Sub_B;
			}
		}

		m_ExecApp = true;

		AppWeb appWeb = gameObject.AddComponent<AppWeb>();
		appWeb.CodePath = "Game2/EventBattle/SetParty.php";

		string jsonData = JsonMapper.ToJson (s_Data.PartyList);
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("UserID",UserStatus.systemInfo.UserID);
		wwwForm.AddField("Party",jsonData);
		wwwForm.AddField("SelectPartyID",s_Data.SelectPartyID);
		appWeb.SetWWWForm(wwwForm);
		appWeb.ExecRequest(CallbackSuccess, CallbackError, true);
	}

	void CreateList(int No)
	{
		m_NowList = No;
		m_MonsterSelect = Instantiate(MonsterSelectPrefab) as FilterMonsterSelect;
				
		Vector3 localPos = m_MonsterSelect.transform.position;
		localPos.z = -3.0f;
		m_MonsterSelect.transform.position = localPos;

		//リーダーパーティは外せない
		if (No != 0 && 0 <= s_Data.Party[No])
		{
			m_MonsterSelect.UseUnselectButton(true);
		}
		else
		{
			m_MonsterSelect.UseUnselectButton(false);
		}


		//コスト表示
		int post_cost = 0;
		for (int i = 0; i < s_Data.Party.Length; i++) {
			int id = s_Data.Party[i];
			MonsterInfo info = UserStatus.gameInfo.GetOwnMonsterInfoByID(id);

			//今操作して、リストから消えるやつはコスト考慮しない
			if(i == No){
				continue;
			}

			if (info == null) {
				continue;
			}

			post_cost += info.home_cost;
		}

		string msg = string.Format(AllText.GetString(AllText.HomePartyCost),post_cost,s_Data.Cost);
		m_MonsterSelect.SetCostMessage(msg);

		m_MonsterSelect.Initialize(UserStatus.gameInfo.MonsterTbl,GUICamera, m_MonsterThumnailManager, 1.731207f,0,8,8,4);
		

		//リーダー
		m_MonsterSelect.SetLeader(s_Data.Party[0]);

		//サブ
		m_MonsterSelect.SetSelect(s_Data.Party[1]);
		m_MonsterSelect.SetSelect(s_Data.Party[2]);

		//その他
		for (int i=3;i<10;++i)
		{
			m_MonsterSelect.SetState
				(
					s_Data.Party[i],
					true,
					(MonsterStateInfoCard.eIconType)s_Data.StateIcon[i-3]
				);
		}

		m_MonsterSelect.SortOwnMonsterInfo ();
	}

	void CallCommonWindow(string Mes,string[] BtnMes,int NextState)
	{
		// Only the Yes button uses this state; -1 makes Yes simply close the window.
		m_CommonWindowYesState = NextState;
		
		m_CommonWindow = Instantiate(CommonMesWindowPrefab) as EventBattleCommonWindow;
		m_CommonWindow.Create(Mes,BtnMes,GUICamera);
		m_CommonWindow.transform.localPosition = new Vector3(0.0f,0.0f,-3.0f);
		m_CommonWindow.transform.parent = transform;
		
		if(m_MonsterSelect != null)
		{
			m_MonsterSelect.isPause = true;
			m_MonsterSelect.SetValidFlag(false);
		}
		
		// Set before the coroutine starts, so the next Update skips UpdateState until the window
		// closes.
		m_ExecCoroutine = true;
		StartCoroutine(CommonWindowExec());
	}
	
	/// <summary>
	/// Polls the window once per frame until Yes or No is pressed. It then resumes the selector,
	/// destroys the window and clears the pause flag. Any Yes state is applied by the next Update.
	/// </summary>
	IEnumerator CommonWindowExec()
	{
		bool isEnd = false;
		while(!isEnd)
		{
			m_CommonWindow.InputCheck();
			if(m_CommonWindow.IsButtonDown(EventBattleCommonWindow.eButton.Yes))
			{
				isEnd = true;
				if(0 <= m_CommonWindowYesState)
				{
					DelayChangeState(m_CommonWindowYesState);
				}
			}
			else if(m_CommonWindow.IsButtonDown(EventBattleCommonWindow.eButton.No))
			{
				isEnd = true;
			}
			else
			{
				yield return 0;
			}
		}
		
		if(m_MonsterSelect != null)
		{
			m_MonsterSelect.isPause = false;
			m_MonsterSelect.SetValidFlag(true);
		}
		
		m_CommonWindowYesState = -1;
		Destroy(m_CommonWindow.gameObject);
		m_CommonWindow = null;
		
		
		
		m_ExecCoroutine = false;
	}

}
