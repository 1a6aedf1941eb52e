using System;
using UnityEngine;
using Xunit;
using static GameTestKit;
using Object = UnityEngine.Object;

// Jobs: login and start, the startup data update, the first launch, the home screen, the login
// bonus, resuming or discarding an adventure, server errors, offline and the back key. Their screens
// stop on prefabs only the editor sets (README, "Where each job's screen stops"); where a test passes such a stop it
// does what the missing piece would (the logo ending, the Start or a menu button) through the state machine's own calls.
[Collection("Game")]
public class LoginHomeJobTests
{
	// MobageLogin's states, HomeMenu's and HomeIntroRoot's, by number.
	const int LoginSignIn = 2, LoginCheck = 3, LoginAppLogin = 7, LoginDownload = 14;
	const int MenuDispLoop = 2, MenuWarnStartAdv = 3, MenuLoginBonus = 4, MenuQuestSelect = 13, MenuQuestResume = 15,
		MenuFusionWarn = 17, MenuDeleteResumeData = 18;
	const int IntroSlideShow = 1, IntroSelectMonster = 2, IntroEnd = 3;

	/// <summary>A start of the program on the login scene for this platform user (the host's loader makes MobageLogin),
	/// passing its two stops as the logo's end and the title's Start button would.</summary>
	static MobageLogin StartLogin(int platform_id)
	{
		Environment.SetEnvironmentVariable("MOBAGE_USER_ID", platform_id.ToString());
		foreach (string flag in new[] { "s_SkipTitle", "s_ForceUpdateAssetBundle" })	// a new process: not set by a ReturnLogin before
			Set(typeof(MobageLogin), flag, false);
		try
		{
			Host.Start.Boot("MobageLogin");
			MobageLogin login = (MobageLogin)Object.FindObjectOfType(typeof(MobageLogin));
			MobageLogin.SetProgressCount(0);
			EngineLoop.RunFrames(2);				// CompanyLogo: stops on CompanyLogoPrefab
			ChangeState(login, LoginSignIn);
			Assert.True(EngineLoop.RunUntil(() => PlatformAccountManager.GetUserID() == platform_id, 30));
			EngineLoop.RunFrames(2);				// TitleTop: stops on TitleTopPrefab
			ChangeState(login, LoginCheck);
			return login;
		}
		finally { Environment.SetEnvironmentVariable("MOBAGE_USER_ID", null); }
	}

	/// <summary>This device has the startup data at the server's version (a first download saved it).</summary>
	static void StartupDataSaved()
	{
		AppWebAssetBundleResourceInfo.DATA_VERSION = 1;
		AppWebAssetBundleResourceInfo.SaveDataVersion();
	}

	/// <summary>A new player's first two starts: the login scene leads to HomeIntro, where the starter of the given
	/// intro slot is chosen (HomeIntroSelectMonster's own request), then the next start leads to HomeMain.</summary>
	static void NewPlayer(int platform_id, int select_idx)
	{
		StartupDataSaved();
		StartLogin(platform_id);
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "HomeIntro", 2000));
		HomeIntroSelectMonster pick = new GameObject("HomeIntroSelectMonster").AddComponent<HomeIntroSelectMonster>();
		Set(pick, "m_SelectedIndex", select_idx);
		AppWeb send = (AppWeb)Call(pick, "SendSelectMonster");		// its SetupHomeMenu state stops on MentorWindowPrefab first
		Assert.True(EngineLoop.RunUntil(() => send.IsDone(), 300));
		Assert.False(send.IsError());
		StartLogin(platform_id);
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "HomeMain", 2000));
	}

	/// <summary>HomeMenu as HomeRoot makes it from HomeMenuPrefab (HomeRoot stops on HomeMonsterPrefab), run to its
	/// display loop; again: back home, the home info is fetched anew as a reload of HomeMain does.</summary>
	static HomeMenu OpenHome(bool again = false)
	{
		if (again) HomeLoadingProcess.StartProcess();
		if (HomeMenu.Instance != null) Object.DestroyImmediate(HomeMenu.Instance.gameObject);
		HomeMenu menu = new GameObject("HomeMenu").AddComponent<HomeMenu>();
		menu.Create(null);
		Assert.True(EngineLoop.RunUntil(() => HomeMenu.Instance == menu && StateOf(menu) != 0, 300));	// WaitInformationPreScene
		EngineLoop.RunFrames(2);
		return menu;
	}

	// The login scene from sign-in on: GetParamVersion, the nickname, the startup data check, login.php and the
	// master tables, GetGameStatus; a new user goes on to HomeIntro, whose root the loader makes.
	[Fact]
	public void LoginSceneTakesANewUserToHomeIntro()
	{
		StartupDataSaved();
		MobageLogin login = StartLogin(16901);
		Assert.True(EngineLoop.RunUntil(() => StateOf(login) == LoginAppLogin, 300));
		Assert.Equal(12f, MobageLogin.GetProgressRate());		// 3 of 25 steps: sign-in, version, nickname
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "HomeIntro", 2000));
		Assert.NotNull(Object.FindObjectOfType(typeof(HomeIntroRoot)));
		Assert.Equal(16901, UserStatus.systemInfo.UserID);
		Assert.Equal("player", UserStatus.systemInfo.UserName);
		Assert.Equal(3, ParamDataVersion.GetLocalVer());
		Assert.Equal(1000, UserStatus.gameInfo.Gold);
		Assert.Equal("Bite", SkillTbl.Instance.GetData(1).Name);
		Assert.Equal(100f, MobageLogin.GetProgressRate());		// and the 21 table steps and the status
	}

	// The first start on a device fetches both version lists and the resource info, finds its data older than
	// the server's and downloads the listed bundles but the skipped ones (saving the version then stops on
	// HelpTextPrefab; a device with the version saved goes straight to login).
	[Fact]
	public void FirstStartDownloadsTheStartupData()
	{
		PlayerPrefs.DeleteKey("AppWebAssetBundleResourceInfo_Key");
		MobageLogin login = StartLogin(16902);
		Assert.True(EngineLoop.RunUntil(() => StateOf(login) == LoginDownload, 300));
		Assert.True(EngineLoop.RunUntil(() => StartupAssetBundleDownloader.IsDownloadDone(), 600));
		Assert.Equal(100, StartupAssetBundleDownloader.GetProgressRate());
		Assert.Equal(1, AppWebAssetBundleResourceInfo.DATA_VERSION);
		Assert.True(AssetBundleManager.IsExistCache("Monster/WO/WO00.asb", 1));	// Monster/ is skipped but for the always-checked ones
		Assert.True(AssetBundleManager.IsExistCache("Map/mp01.asb", 1));
		Assert.False(AssetBundleManager.IsExistCache("SRC.asb", 1));
	}

	// First launch. The starter pick (HomeIntroSelectMonster's request, select_idx 1) makes that slot's monster
	// (monster table row 54, shown by the intro as type 55) the user's home monster and party leader, and the next
	// start leads to HomeMain, whose root the loader makes. The picker (HomeSelectMonster, inited with the intro's list
	// at a slot) shows, for each slot, the name and icon of the monster that slot's pick grants.
	[Fact]
	public void StarterPickLeadsTheNextStartToHomeMain()
	{
		try
		{
			NewPlayer(16903, 1);
			Assert.NotNull(Object.FindObjectOfType(typeof(HomeRoot)));
			AppWebUserOwnMonster own = HomeLoadingProcess.GetOwnMonster();
			Assert.True(EngineLoop.RunUntil(() => own.IsDone(), 300));
			MonsterInfo[] home = HomeUtil.GetHomeMonsterInfo();
			Assert.Single(home);
			Assert.Equal(55, home[0].type);
			Assert.Equal(home[0].own_id, QuestMonsterOwnID.Data.Main);

			int[] slots = Get<int[]>(typeof(HomeIntroSelectMonster), "MONSTER_TYPE");
			Camera camera = new GameObject("Camera").AddComponent<Camera>();
			tk2dSpriteCollectionData icons = new GameObject("Icons").AddComponent<tk2dSpriteCollectionData>();
			icons.spriteDefinitions = Array.ConvertAll(new[] { "MonsterBtnB", "MonsterBtnF", "MonsterBtnE", "MonsterBtnC", "MonsterBtnD", "MonsterBtnA" },
				name => new tk2dSpriteDefinition { name = name });
			for (int slot = 0; slot < slots.Length; slot++)
			{
				LogIn(16930 + slot, "player", slot, loadTables: false);
				Run(new GameObject("Own").AddComponent<AppWebUserOwnMonster>(), w => w.RequestMonsterList(true));
				MonsterData granted = MonsterTbl.Instance.GetData(Assert.Single(UserStatus.gameInfo.MonsterTbl).type);
				HomeSelectMonster picker = new GameObject("HomeSelectMonster").AddComponent<HomeSelectMonster>();
				picker.MonsterSelectPrefab = Layout("Btn_01/Btn_Push", "Btn_02/Btn_Push", "Main_arrowL01/Btn_Push", "Main_arrowR01/Btn_Push",
					"Text_01", "Icon_Monster");
				picker.MonsterSelectPrefab.transform.Find("Icon_Monster").GetComponent<tk2dSprite>().Collection = icons;
				picker.Init(camera, camera, camera, slot, slots);
				GameObject ui = picker.transform.GetChild(0).gameObject;
				Assert.Equal(granted.Name, Text(ui, "Text_01"));
				Assert.Equal(granted.BaseType, CommonFunc.SearchChild(ui, "Icon_Monster").GetComponent<tk2dSprite>().spriteId);
				Object.DestroyImmediate(picker.gameObject);
			}
		}
		finally { BMLoadingObj.SetEnableDestroy(true); }
	}

	// First launch, the intro's sound (HomeIntroRoot, as the loader makes it for HomeIntro): the title sound bundle's
	// manager plays the main BGM in the slide show and, as the slide show ends, its second track, which goes on under
	// the monster selection with the manager still running its bank; the end unloads the bank and fades to HomeMain.
	// The bundle's prefab (blank here) holds the manager and its bank as the real one does; the slide show's and the
	// selection's ends are the state machine's own changes.
	[Fact]
	public void IntroBgmGoesOnThroughTheMonsterSelection()
	{
		try
		{
			Fresh();
			LogIn(19201, "player", 0);
			Set(typeof(BMApplication), "s_next_lv", "");
			int load_id = AssetBundleManager_Local.instance.AddLoadData("Sound/Title/SoundManagerTitle.asb", true);
			Wait(() => AssetBundleManager_Local.instance.GetPrefab(load_id) != null, 300);
			SoundBank bank = EngineLoop.NewPrefab("BGM").AddComponent<SoundBank>();
			bank.SoundClips = new[] { new AudioClip(), new AudioClip() };
			AssetBundleManager_Local.instance.GetPrefab(load_id).AddComponent<SoundManager>().SoundBankPrefab = new[] { bank.gameObject };
			HomeIntroRoot root = new GameObject("HomeIntroRoot").AddComponent<HomeIntroRoot>();
			root.HomeIntroPrefab = EngineLoop.NewPrefab("HomeIntro").AddComponent<HomeIntro>();
			root.HomeIntroSelectMonsterPrefab = EngineLoop.NewPrefab("HomeIntroSelectMonster").AddComponent<HomeIntroSelectMonster>();
			Wait(() => StateOf(root) == IntroSlideShow, 300);
			SoundManager sound = (SoundManager)Object.FindObjectOfType(typeof(SoundManager));
			SoundBank playing = sound.gameObject.GetComponentInChildren<SoundBank>();
			Assert.Same(playing.SoundClips[0], playing.GetComponent<AudioSource>().clip);

			ChangeState(root, IntroSelectMonster);
			EngineLoop.RunFrames(2);
			Assert.Same(playing.SoundClips[1], playing.GetComponent<AudioSource>().clip);
			Assert.True(sound);						// still running the bank (its volume, its fades)

			ChangeState(root, IntroEnd);
			EngineLoop.RunFrames(1);
			Assert.False(playing);
			Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "HomeMain", 300));
		}
		finally { BMLoadingObj.SetEnableDestroy(true); }
	}

	// The home screen. Loading HomeMain pre-sent the own-monster list and GetHomeMainInfo (HomeLoadingProcess);
	// HomeMenu takes that reply instead of asking again, sets the home capacity, the tutorial step, the stamina timer
	// and the party, and waits in its display loop.
	[Fact]
	public void HomeMenuTakesThePreSentHomeInfo()
	{
		try
		{
			NewPlayer(16904, 0);
			HomeMenu menu = OpenHome();
			Assert.Equal(MenuDispLoop, StateOf(menu));
			Assert.Null(menu.GetComponent<AppWeb>());			// no second GetHomeMainInfo
			Assert.True(menu.updateMenuDone);
			Assert.Equal("player", HomeMenu.Info.name);
			Assert.Equal(HomeMenu.Info.home_capacity_max, UserStatus.gameInfo.HomeCapacity);
			Assert.Equal(IntroSequence.Nursery_01, IntroSequence.GetSequenceNo());	// a new player's guided intro starts
			Assert.False(QuestResumeData.CheckValid());
			Assert.Equal(HomeUtil.GetHomeMonsterInfo()[0].own_id, QuestMonsterOwnID.Data.Main);
			RecvTimerObject timer = menu.gameObject.GetComponentInChildren<RecvTimerObject>();
			EngineLoop.RunFrames(1);
			Assert.Equal("05:00", timer.GetDispTime());			// RemainSec 300
		}
		finally { BMLoadingObj.SetEnableDestroy(true); }
	}

	// The Tansaku button (HomeMainButtonMenu's callback): no monster at home or a full storage warns first; an
	// unfinished tutorial goes to its quest; otherwise the quest select (which asks about a held adventure).
	[Theory]
	[InlineData("storage full", MenuWarnStartAdv, "StorageMax")]
	[InlineData("no home monster", MenuWarnStartAdv, "NoMonster")]
	[InlineData("tutorial", MenuQuestResume, "None")]
	[InlineData("", MenuQuestSelect, "None")]
	public void TansakuButtonWarnsOrLeadsToTheQuest(string input, int state, string warning)
	{
		try
		{
			NewPlayer(16910 + input.Length, 0);
			if (input == "no home monster")
			{
				AppWebUserOwnMonster own = new GameObject("Own").AddComponent<AppWebUserOwnMonster>();
				own.RequestMosterAsignHome(UserStatus.systemInfo.UserID, QuestMonsterOwnID.Data.Main, (int)StorageCategoryWindow.eInOut.Out);
				Assert.True(EngineLoop.RunUntil(() => own.IsDone(), 300));
			}
			HomeMenu menu = OpenHome(true);
			if (input == "storage full") HomeMenu.Info.item_num = HomeMenu.Info.storage_size + 1;
			IntroSequence.SetSequenceNo(input == "tutorial" ? IntroSequence.Adventure_01 : IntroSequence.AllEnd);
			Call(menu, "CallbackButtonMenuOn", (int)HomeMainButtonMenu.BtnType.Tansaku);
			EngineLoop.RunFrames(1);
			Assert.Equal(state, StateOf(menu));
			Assert.Equal(warning, Get(menu, "m_WarnAdvType").ToString());
		}
		finally
		{
			BMLoadingObj.SetEnableDestroy(true);
			IntroSequence.SetSequenceNo(IntroSequence.AllEnd);
		}
	}

	// CountDownTimer (the craft and recovery clocks): the hours are not wrapped; a passed time shows zero.
	[Theory]
	[InlineData(3725, "01:02:05", "62:05")]
	[InlineData(-10, "00:00:00", "00:00")]
	public void CountDownTimerShowsTheTimeLeft(long seconds, string hhmmss, string mmss)
	{
		CountDownTimer timer = new CountDownTimer();
		timer.SetTimer(seconds);
		if (seconds > 0 && timer.GetRemainingTime() != seconds) timer.SetTimer(seconds);	// a second turned over
		Assert.Equal(hhmmss, timer.GetRemainingTime_HHMMSS());
		Assert.Equal(mmss, timer.GetRemainingTime_MMSS());
	}

	// The first home of a new day brings the login bonus (the server's calendar moved on a day): HomeMenu's
	// display loop opens the daily bonus first (its overlay stops on HomeLoginInfoUiPrefab), the gift and the day's
	// stamp are in the present box; the same day again brings the stamp sheet as seen and no bonus.
	[Fact]
	public void NewDayHomeOpensTheLoginBonusFirst()
	{
		try
		{
			NewPlayer(16905, 0);
			OpenHome();
			Assert.Null(HomeMenu.Info.login_present);			// none on the account's first day
			GameServer.Server.DayShift = 1;
			HomeMenu menu = OpenHome(true);
			Assert.Equal(MenuLoginBonus, StateOf(menu));
			LoginPresentData bonus = HomeMenu.Info.login_present;
			Assert.Equal(1, bonus.day_sum);
			Assert.Equal("100J", LoginBonusUtil.GetItemName(bonus.present_normal[0]));
			Assert.Equal(1, HomeMenu.Info.stamp.new_day);
			Assert.Equal(1, HomeMenu.Info.stamp.stamp_data.sht_day);
			Assert.Equal(2, Array.FindAll(HomeMenu.Info.present, p => p.comment == "Login bonus").Length);

			menu = OpenHome(true);
			Assert.Equal(MenuDispLoop, StateOf(menu));
			Assert.Null(HomeMenu.Info.login_present);
			Assert.Equal(0, HomeMenu.Info.stamp.new_day);

			GameServer.Server.DayShift = 2;					// the next day in a row
			menu = OpenHome(true);
			Assert.Equal(MenuLoginBonus, StateOf(menu));
			Assert.Equal(2, HomeMenu.Info.login_present.day_cont);
			Assert.Equal(2, HomeMenu.Info.stamp.stamp_data.sht_day);
		}
		finally
		{
			GameServer.Server.DayShift = 0;
			BMLoadingObj.SetEnableDestroy(true);
		}
	}

	// An adventure left in the middle. The home info's quest_resume_data reaches QuestResumeData with the point
	// the map stopped at and the points passed (where the resumed map starts and what it draws as passed); Fusion then
	// warns first (FusionWarn, whose dialog stops on the window no code makes); "Continue" restarts the quest into the
	// exploration map while its target is not reached, and into the boss battle once it is (clear condition 0);
	// discarding posts ClearQuestResumeData.php and goes on to FusionMain, and the next home info holds no adventure.
	[Fact]
	public void HeldAdventureIsResumedOrDiscarded()
	{
		// The exploration map (the scene loaded, as the quest's start or its resume load it) steps onto these points
		// through its own GetNext request; its Awake stops before it adds its AppWeb, so that is added here.
		void StepOnTheMap(params int[] points)
		{
			Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "TansakuMap01", 300));
			EngineLoop.RunFrames(2);
			TansakuManage map = (TansakuManage)Object.FindObjectOfType(typeof(TansakuManage));
			Set(map, "m_AppWeb", map.gameObject.AddComponent<AppWeb>());
			foreach (int point in points)
			{
				Call(map, "UpdateNextPointType", point);
				Assert.True(EngineLoop.RunUntil(() => !(bool)Get(map, "m_NetworkProcess_NextPoint"), 300));
			}
		}
		// "Continue" on the home: QuestResume's request (its Init stops first), then its exit; the scene it loads.
		string ContinueAdventure(HomeMenu home)
		{
			AppWebQuest restart = home.gameObject.AddComponent<AppWebQuest>();
			restart.RequestRestartQuest(UserStatus.systemInfo.UserID);
			Set(home, "m_AppWebQuest", restart);
			Assert.True(EngineLoop.RunUntil(() => restart.IsDone(), 300));
			Call(home, "ExecState_QuestResume");
			return BMApplication.GetLoadedLevelName();
		}

		try
		{
			NewPlayer(16906, 0);
			int uid = UserStatus.systemInfo.UserID;
			AppWebQuest quest = new GameObject("Quest").AddComponent<AppWebQuest>();
			quest.RequestJoinQuest(uid, 1, 0, QuestMonsterOwnID.Data);
			Assert.True(EngineLoop.RunUntil(() => quest.IsDone(), 300));
			Application.LoadLevel("TansakuMap01");
			StepOnTheMap(1, 2);

			HomeMenu menu = OpenHome(true);
			Assert.True(QuestResumeData.CheckValid());
			Assert.Equal(1, QuestResumeData.GetPlaceID());
			Assert.Equal(2, QuestResumeData.GetLastPosIdx());
			Assert.True(QuestResumeData.CheckPass(1) && QuestResumeData.CheckPass(2));
			Assert.False(QuestResumeData.CheckPass(3));
			Call(menu, "CallbackButtonMenuOn", (int)HomeMainButtonMenu.BtnType.Fusion);
			EngineLoop.RunFrames(1);
			Assert.Equal(MenuFusionWarn, StateOf(menu));

			Assert.Equal("TansakuMap01", ContinueAdventure(OpenHome(true)));
			StepOnTheMap(5);
			menu = OpenHome(true);
			Assert.True(QuestResumeData.CheckReachTarget());
			Assert.Equal("BattleMain", ContinueAdventure(menu));

			Set(menu, "m_CallDeleteResumeDataState", MenuFusionWarn);		// as WarnResumeData's "yes" after FusionWarn
			ChangeState(menu, MenuDeleteResumeData);
			Assert.True(EngineLoop.RunUntil(() => BMApplication.GetLoadedLevelName() == "FusionMain", 300));
			Assert.False(QuestResumeData.CheckValid());
			OpenHome(true);
			Assert.False(QuestResumeData.CheckValid());
		}
		finally { BMLoadingObj.SetEnableDestroy(true); }
	}

	// The account logged in on another device, so the server refuses this device's login key: AppWebBase hands
	// the error to ServerErrorScene, GameGlobalObj loads that scene (the loader makes its root), and its dialog's OK
	// clears the error and leads back to the login scene, even when the error comes as HomeMain loads, whose loading
	// object is kept until the home is shown.
	[Fact]
	public void RefusedLoginKeyLeadsThroughServerErrorSceneToLogin()
	{
		ServerErrorScene.ClearError();
		ServerFixture.NewGlobals();
		try
		{
			AppWebLogin login = new GameObject("Login").AddComponent<AppWebLogin>();
			login.Request(16907, "Tester", 0);
			Assert.True(EngineLoop.RunUntil(() => login.IsDone(), 2000));
			BMApplication.LoadLevel("HomeMain");
			Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "HomeMain", 300));
			Assert.NotNull(Object.FindObjectOfType(typeof(BMLoadingObj)));
			using (var http = new System.Net.Http.HttpClient())
				http.PostAsync("http://localhost/appli/bm/php/Game2/login.php",
					new System.Net.Http.StringContent("user_id=16907&nickname=Tester&gender=0", System.Text.Encoding.UTF8, "application/x-www-form-urlencoded")).Wait();
			AppWebGameStatus status = new GameObject("Status").AddComponent<AppWebGameStatus>();
			status.RequestGameStatus(16907);
			Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "ServerErrorScene", 300));
			Assert.NotNull(Object.FindObjectOfType(typeof(ServerErrorScene)));
			Assert.True(status.IsError());
			EngineLoop.RunFrames(2);
			EngineLoop.Press("OK");
			Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "MobageLogin", 300));
			Assert.False(ServerErrorScene.CheckError());
			Assert.NotNull(Object.FindObjectOfType(typeof(MobageLogin)));
		}
		finally { ServerErrorScene.ClearError(); BMLoadingObj.SetEnableDestroy(true); }
	}

	// A scene asked for while HomeMain loads (its loading object is kept until HomeRoot shows the home) is loaded once
	// the home lets the loading object go, not dropped.
	[Fact]
	public void SceneAskedWhileHomeLoadsFollowsOnceHomeIsShown()
	{
		Fresh();
		try
		{
			LogIn(17300, "Tester", 0);
			BMApplication.LoadLevel("HomeMain");
			Wait(() => Application.loadedLevelName == "HomeMain", 300);
			BMApplication.LoadLevel("HomeStorage");
			EngineLoop.RunFrames(2);
			Assert.Equal("HomeMain", Application.loadedLevelName);
			BMLoadingObj.SetEnableDestroy(true);		// as HomeRoot does once the home is shown
			Wait(() => Application.loadedLevelName == "HomeStorage", 300);
		}
		finally { BMLoadingObj.SetEnableDestroy(true); }
	}

	// With no network AppWebBase sends nothing: DisconnectDialog tells the player, and the request is tried again
	// every 5 s (game time) until the network is back.
	[Fact]
	public void OfflineRequestIsTriedAgainEveryFiveSeconds()
	{
		ServerFixture.NewGlobals();
		Set(typeof(DisconnectDialog), "prev_disp_time", -1L);	// a new process
		Set(typeof(DisconnectDialog), "flag_open", false);
		EngineLoop.Reachability = NetworkReachability.NotReachable;
		AppWeb web = new GameObject("Version").AddComponent<AppWeb>();
		web.CodePath = "Game2/GetParamVersion.php";
		web.SetWWWForm(new WWWForm());
		string reply = null;
		web.ExecRequest(text => reply = text, null, true);
		EngineLoop.RunFrames(2);
		Assert.False(DisconnectDialog.IsClose());
		EngineLoop.Press("OK");
		EngineLoop.RunFrames(2);
		Assert.True(DisconnectDialog.IsClose());
		EngineLoop.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		EngineLoop.RunFrames(120);
		Assert.Null(reply);							// 4 s: the next try is not due yet
		Assert.True(EngineLoop.RunUntil(() => reply != null, 60));
	}

	// The back key (EscapeButton, on the global object): ignored during the tutorial; a screen's callback takes it;
	// a screen may claim it (CheckPush) within 0.8 s; otherwise a cancelable quit dialog opens.
	[Fact]
	public void BackKeyGoesToTheScreenOrAsksToQuit()
	{
		ServerFixture.NewGlobals();
		try
		{
			IntroSequence.SetSequenceNo(IntroSequence.Adventure_01);
			EngineLoop.PressKey(KeyCode.Escape);
			EngineLoop.RunFrames(30);
			Assert.False(EscapeButton.CheckPush());
			IntroSequence.SetSequenceNo(IntroSequence.AllEnd);

			int heard = 0;
			EscapeButton.OnPush screen = () => heard++;
			EscapeButton.SetOnPush(screen);
			EngineLoop.PressKey(KeyCode.Escape);
			EngineLoop.RunFrames(30);
			EscapeButton.DelOnPush(screen);
			Assert.Equal(1, heard);
			Assert.False(EscapeButton.CheckPush());

			EngineLoop.PressKey(KeyCode.Escape);
			EngineLoop.RunFrames(5);
			Assert.True(EscapeButton.CheckPush());

			EngineLoop.PressKey(KeyCode.Escape);
			EngineLoop.RunFrames(30);
			EngineLoop.Press("CANCEL");					// taken only by an open cancelable dialog
			Assert.True(EngineLoop.RunUntil(() => !EngineLoop.IsPressed("CANCEL"), 5));
		}
		finally { IntroSequence.SetSequenceNo(IntroSequence.AllEnd); }
	}
}
