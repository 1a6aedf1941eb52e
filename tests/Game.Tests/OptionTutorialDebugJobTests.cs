using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;
using static GameTestKit;

// Jobs: options, tutorial and the debug scenes, each from the start's scene index and commands. Where a
// screen stops on an inspector reference: README, "Where each job's screen stops".
[Collection("Game")]
public class OptionTutorialDebugJobTests
{
	static bool Reaches(string scene) { return EngineLoop.RunUntil(() => Application.loadedLevelName == scene, 300); }

	// ---- Options

	// The Option scene's root comes from the loader; the volumes OptionSettings keeps are the sound manager's (one
	// turned off is silent); the option screen's logout ends in the login scene, signed out.
	[Fact]
	public void OptionsKeepTheSettingsAndLogoutReturnsToLogin()
	{
		Host.Start.Boot("Option");
		EngineLoop.RunFrames(2);
		Assert.NotNull(Object.FindObjectOfType(typeof(OptionSequence)));
		try
		{
			OptionSettings.SetRatio(OptionSettings.EItem.BgmVolume, 0.2f);
			OptionSettings.SetAvailable(OptionSettings.EItem.SeVolume, false);
			SoundManager sound = new GameObject("SoundManager").AddComponent<SoundManager>();
			Assert.Equal(0.2f * sound.BaseVolumeBGM, sound.bgmVolume);
			Assert.Equal(0f, sound.seVolume);

			OptionUI_Select select = new GameObject("OptionUI_Select").AddComponent<OptionUI_Select>();
			Call(select, "Logout");			// its Logout button's press (no touch reaches a button here)
			Assert.True(Reaches("MobageLogin"));
			Assert.NotNull(Object.FindObjectOfType(typeof(MobageLogin)));
			Assert.False(PlatformAccountManager.isPlatformLogin());
		}
		finally
		{
			OptionSettings.SetRatio(OptionSettings.EItem.BgmVolume, 0.5f);
			OptionSettings.SetAvailable(OptionSettings.EItem.SeVolume, true);
			PlatformAccountManager.RequestLoginWindow(false, null, null);
			EngineLoop.RunUntil(() => PlatformAccountManager.isPlatformLogin(), 10);
		}
	}

	// The help screen reads the help file of the language from resources: a first column starts a category, a
	// quoted text runs over lines. The loading tips (here through the help debug window) are title/text pairs.
	[Fact]
	public void HelpTextsAreReadFromResources()
	{
		Fresh();
		OptionSequence_Help help = new GameObject("OptionSequence_Help").AddComponent<OptionSequence_Help>();
		help.OptionUI_Help_Prefab = EngineLoop.NewPrefab("OptionUI_Help").AddComponent<OptionUI_Help>();
		EngineLoop.RunFrames(2);
		OptionUI_Help ui = help.gameObject.GetComponentInChildren<OptionUI_Help>();
		OptionHelpItem[] items = Get<OptionHelpItem[]>(ui, "m_Data");
		Assert.Equal(new[] { "Category 1", "Item 1", "Item 2", "Category 2", "Item 3" }, System.Array.ConvertAll(items, i => i.m_ItemName));
		Assert.Equal(new[] { true, false, false, true, false }, System.Array.ConvertAll(items, i => i.m_IsParent));
		Assert.Equal("Text 2, line 1.\nText 2, line 2.", items[2].m_FullText);
		Assert.Equal("Text 3.", items[4].m_FullText);

		LoadingHelp.Exit();
		new GameObject("DebugHelpWindow").AddComponent<DebugHelpWindow>();
		EngineLoop.RunFrames(1);
		string title, text;
		Assert.Equal(2, LoadingHelp.GetHelpNum());
		Assert.True(LoadingHelp.GetHelpMessage(1, out title, out text));
		Assert.Equal("Tip 2 Text 2.", title + " " + text);
	}

	// ---- Tutorial

	// The login's last table step reads the lessons from Tutorial/TutorialData.php; the guided intro steps on from
	// the starter choice at the home menu. The bonus of a lesson done (a party set does the first) is taken from
	// TutorialDetailWindow (its receive button sends Tutorial/ReceiveBonus.php: no touch reaches it here): the reply's
	// presents become the home's, and during the intro the window closes telling its caller to show them. The lesson
	// then reads as finished in the home's state string.
	[Fact]
	public void TutorialLessonsLoadAndABonusIsReceived()
	{
		Fresh();
		LogIn(15101, "Debug");

		IntroSequence.SetSequenceNo(IntroSequence.MonsterSel);
		IntroSequence.IncreaseSequenceNo(IntroSequence.ExecutePoint.HomeMenuInit);
		Assert.Equal(10000, IntroSequence.GetSequenceNo());
		IntroSequence.IncreaseSequenceNo(IntroSequence.ExecutePoint.HomeMenuInit);
		Assert.Equal(IntroSequence.Nursery_01_01, IntroSequence.GetSequenceNo());

		Post("Game2/Quest/SetPartyDataFromQuestSetting.php", "user_id", UserStatus.systemInfo.UserID);
		HomeMenu home = new GameObject("HomeMenu").AddComponent<HomeMenu>();
		Wait(() => StateOf(home) >= 2);		// the home info (HomeMenu.Info) read
		Object.Destroy(home.gameObject);
		int presents = HomeMenu.Info.present_num;
		TutorialDetailWindow window = new GameObject("TutorialDetailWindow").AddComponent<TutorialDetailWindow>();
		window.UIPrefab = Layout("Text_A00", "Text_A02", "Text_Btn02", "scroll_barB", "Base_Midashi1/Text_A01", "Base_Midashi2/Text_A01",
			"Btn_01", "Icon", "Icon_BG", "Icon_GetItem/Text_A02", "Icon_GetItem/Text_A03", "Icon_MonsterSozai01");
		TutorialData lesson = TutorialData.Tbl[0];
		string closed = null;
		window.Create(null, lesson.id, lesson, TutorialAchieve.State.BonusExist, null, (id, show) => closed = id + " " + show);
		Call(window, "StartReceive");		// its receive button's press
		Wait(() => closed != null);
		Assert.Equal(lesson.id + " True", closed);
		Assert.Equal(presents + 1, HomeMenu.Info.present_num);
		Assert.Contains(HomeMenu.Info.present, p => p.comment == lesson.TitleText && p.num == lesson.BonusNum);
		HomeMenuInfo info = JsonMapper.ToObject<HomeMenuInfo>(Post("Game2/Home/GetHomeMainInfo.php", "user_id", UserStatus.systemInfo.UserID, "home_main", 1));
		TutorialAchieve achieve = new GameObject("Achieve").AddComponent<TutorialAchieve>();
		achieve.SetStateText(info.tutorial);
		Assert.Equal(TutorialAchieve.State.Finish, achieve.StateTbl[0]);
		Assert.Equal(TutorialAchieve.State.None, achieve.StateTbl[1]);
	}

	// The party screen's save (Quest/SetPartyDataFromQuestSetting.php) finishes a new user's first lesson: the
	// screen keeps the reply's word, and on leaving it HomeMenu reloads the home (so that the lesson and its bonus
	// show). A later save leaves the home as it is. The home menu is made as HomeRoot makes it from its prefab, with
	// the prefabs of the parts that FinishParty touches; its display loop, which opens the party screen the party
	// button asks for, stops first on HomeRoot's fader, so the screen is opened as that loop does.
	[Fact]
	public void FirstPartySaveFinishesTheFirstLessonAndReloadsTheHome()
	{
		Host.Start.Boot("HomeMain");
		int uid = LogIn(15601, "Party", 1), intro = IntroSequence.GetSequenceNo();
		Post("Game2/MonsterSlot/CallMonsterSlot.php", "user_id", uid, "SlotType", 200);		// a second monster
		Run(new GameObject("Own").AddComponent<AppWebUserOwnMonster>(), w => w.RequestMonsterList(true));
		int other = UserStatus.gameInfo.MonsterTbl.First(m => m.home_flag == 0).id;
		HomeMenu prefab = EngineLoop.NewPrefab("HomeMenu").AddComponent<HomeMenu>();
		prefab.UIPrefab = Layout("Move02", "Move ", "Text_Souko", "Base_Status/Status_01", "Base_Status/Status_02", "Base_Status/Status_03",
			"Base_Status/Status_05");		// the parts the status and event battle menus look up
		prefab.UserStatusMenuPrefab = EngineLoop.NewPrefab("Status").AddComponent<HomeUserStatusMenu>();
		prefab.EventBattleMenuPrefab = EngineLoop.NewPrefab("EventBattle").AddComponent<HomeEventBattleMenu>();
		prefab.PopupMenuPrefab = EngineLoop.NewPrefab("Popup").AddComponent<HomePopupMenu>();
		prefab.MainButtonMenuPrefab = EngineLoop.NewPrefab("MainButton").AddComponent<HomeMainButtonMenu>();
		prefab.HomePartyPrefab = EngineLoop.NewPrefab("Party").AddComponent<HomePartyUI>();
		prefab.HomePartyPrefab.MonsterThumnailManagerPrefab = EngineLoop.NewPrefab("Thumbnails").AddComponent<MonsterThumnailManager>();
		HomeMenu SaveAndLeaveParty(int sub)
		{
			HomeMenu menu = (HomeMenu)Object.Instantiate(prefab);
			Wait(() => StateOf(menu) >= 2);		// its home info read
			QuestMonsterOwnID.Clear();
			Call(menu, "OpenParty");
			Wait(() => QuestMonsterOwnID.Data.Main >= 0);		// the screen has read the party
			QuestMonsterOwnID.Data.Sub_A = sub;
			menu.homePartyMenu.SendMessage("UploadPartyData");		// as its list does on a pick
			Wait(() => UserStatus.gameInfo.GetOwnMonsterInfoByID(other).home_flag == (sub == other ? 1 : 0));		// the reply taken
			Call(menu.homePartyMenu, "StartExit");		// its home button (no touch reaches a button here)
			return menu;
		}

		HomeRoot root = HomeRoot.instance;
		SaveAndLeaveParty(other);
		Wait(() => HomeRoot.instance != root && HomeRoot.instance != null);		// HomeMain loaded anew
		root = HomeRoot.instance;
		HomeMenu home = SaveAndLeaveParty(-1);
		EngineLoop.Frame();
		Assert.True(home.homePartyMenu == null);		// FinishParty closed the screen, with no reload
		Assert.Null(Object.FindObjectOfType(typeof(BMFadeLevelLoader)));
		Assert.Same(root, HomeRoot.instance);
		IntroSequence.SetSequenceNo(intro);
	}

	// A save the server refuses (its result 0, here for a monster sold since the list was read) lets its request
	// go, so the party screen goes on to reload the monster list and take input again.
	[Fact]
	public void RefusedPartySaveLetsThePartyScreenGoOn()
	{
		Fresh();
		int uid = LogIn(17401, "Party", 1);
		Post("Game2/MonsterSlot/CallMonsterSlot.php", "user_id", uid, "SlotType", 300);		// a second monster (the free first summon)
		Run(new GameObject("Own").AddComponent<AppWebUserOwnMonster>(), w => w.RequestMonsterList(true));
		int sold = UserStatus.gameInfo.MonsterTbl.First(m => m.home_flag == 0).id;
		Post("Game2/Storage/SellMonster.php", "user_id", uid, "own_id", sold);
		HomePartyUI prefab = EngineLoop.NewPrefab("Party").AddComponent<HomePartyUI>();
		prefab.MonsterThumnailManagerPrefab = EngineLoop.NewPrefab("Thumbnails").AddComponent<MonsterThumnailManager>();
		HomePartyUI party = (HomePartyUI)Object.Instantiate(prefab);
		party.Init(null, HomePartyUI.eCallScene.Home);		// as the home's party button opens it
		QuestMonsterOwnID.Clear();
		Wait(() => QuestMonsterOwnID.Data.Main >= 0);		// the screen has read the party
		QuestMonsterOwnID.Data.Sub_A = sold;
		party.SendMessage("UploadPartyData");		// as its list does on a pick
		Wait(() => Get<AppWebUserOwnMonster>(party, "m_AppWebUserOwnMonster").IsDone());		// the list reloaded
	}

	// The step table: each execute point moves only the steps it lists; any other step stays.
	[Theory]
	[InlineData(IntroSequence.Nursery_01_01, IntroSequence.ExecutePoint.TutorialDetail, IntroSequence.PartySet_00)]
	[InlineData(IntroSequence.Adventure_02_02, IntroSequence.ExecutePoint.Tansaku, IntroSequence.Boss_02)]
	[InlineData(IntroSequence.Nursery_01_01, IntroSequence.ExecutePoint.Party, IntroSequence.Nursery_01_01)]
	public void IntroStepsFollowTheTable(int from, IntroSequence.ExecutePoint point, int to)
	{
		int heard = -1;
		IntroSequence.StateChangeListener listener = no => heard = no;
		IntroSequence.AddChangeListener(listener);
		IntroSequence.SetSequenceNo(from);
		IntroSequence.IncreaseSequenceNo(point);
		IntroSequence.DecChangeListener(listener);
		Assert.Equal(to, IntroSequence.GetSequenceNo());
		Assert.Equal(from == to ? -1 : to, heard);
		IntroSequence.SetSequenceNo(IntroSequence.AllEnd);
	}

	// One digit a lesson (0 none, 1 bonus waiting, 2 finished) over the server's lessons (beginner levels 0, 0, 1):
	// an open beginner lesson wins the menu icon over a waiting bonus; the lowest open beginner level is offered.
	[Theory]
	[InlineData("000", Tutorial.PopupIcon.Beginner, 0, false)]
	[InlineData("120", Tutorial.PopupIcon.Beginner, 1, true)]
	[InlineData("221", Tutorial.PopupIcon.Present, -1, true)]
	[InlineData("222", Tutorial.PopupIcon.None, -1, true)]
	public void LessonStatesPickTheMenuIcon(string states, Tutorial.PopupIcon icon, int openLevel, bool level0Cleared)
	{
		Fresh();
		if (TutorialData.Tbl == null) LogIn(15102, "Debug");
		TutorialAchieve achieve = new GameObject("Achieve").AddComponent<TutorialAchieve>();
		achieve.SetStateText(states);
		Assert.Equal(icon, Tutorial.GetPopupIconState(achieve));
		Assert.Equal(openLevel, Tutorial.GetOpenBeginnerTutorialMax(achieve));
		Assert.Equal(level0Cleared, Tutorial.CheckClearedBeginnerTutorialLevel(achieve, 0));
	}

	// ---- debug scenes

	// Each debug screen's buttons load their scene through the start's commands.
	[Theory]
	[InlineData("Title", "MobageLogin", "MobageLogin")]
	[InlineData("Title", "Debug Menu", "DebugMenu")]
	[InlineData("DebugMenu", "Monster Viewer", "MonsterViewer")]
	[InlineData("DebugMenu", "Monster Cutin Viewer", "MonsterCutinViewer")]
	[InlineData("DebugMenu", "Effect Viewer", "EffectViewer")]
	[InlineData("DebugMenu", "BattleTest", "DebugBattleSetting")]
	[InlineData("DebugMenu", "SystemDialog", "DebugSystemWindow")]
	[InlineData("DebugMenu", "Title", "Title")]
	[InlineData("Top", "Load Asset", "WWWTest")]
	[InlineData("WWWTest", "BACK", "Top")]
	public void DebugButtonsLoadTheirScene(string from, string label, string scene)
	{
		Fresh();
		BMApplication.LoadLevel(from);
		Assert.True(Reaches(from));
		Host.Start.Command("press " + label);
		Assert.True(Reaches(scene));
	}

	// A viewer opened with no user goes to DebugAutoLogin, which logs in again as the last login id (login.php and
	// GetGameStatus.php) and goes back to the viewer.
	[Fact]
	public void ViewerWithoutUserLogsInAgainAndReturns()
	{
		Fresh();
		LogIn(15201, "Debug");
		PlayerPrefs.SetInt("LastLoginID", 15201);
		UserStatus.BeginEdit();
		UserStatus.systemInfo.UserID = -1;
		UserStatus.EndEdit();
		Application.LoadLevel("EffectViewer");
		Assert.True(Reaches("DebugAutoLogin"));
		Assert.True(Reaches("EffectViewer"));
		Assert.Equal(15201, UserStatus.systemInfo.UserID);
		Assert.NotNull(Object.FindObjectOfType(typeof(EffectViewer)));
	}

	// The battle test screen logs in as the last login id, reads the quest bosses from
	// Debug/DebugGetQuestBossData.php, and on "Start Battle" keeps its settings (the chosen boss among them) for
	// the battle scene, which it loads.
	[Fact]
	public void BattleTestKeepsTheBossAndStartsTheBattle()
	{
		Fresh();
		LogIn(15301, "Debug");
		PlayerPrefs.SetInt("LastLoginID", 15301);
		PlayerPrefs.DeleteKey("BattleDebugSetting");
		BMApplication.LoadLevel("Title");
		Assert.True(Reaches("Title"));
		Host.Start.Command("press Debug Menu");
		Host.Start.Command("press BattleTest");
		Assert.True(Reaches("DebugBattleSetting"));
		Host.Start.Command("press EnemyIsQuestBoss");
		Host.Start.Command("press >>");
		Host.Start.Command("press >>");
		Host.Start.Command("press Start Battle");
		Assert.True(Reaches("BattleMain"));
		BattleDebugData saved = JsonMapper.ToObject<BattleDebugData>(PlayerPrefs.GetString("BattleDebugSetting"));
		Assert.True(saved.EnemyIsQuestBoss);
		Assert.Equal("Drake Lord", saved.DebugQuestBossData.Name);
		BattleCharaData[] party = JsonMapper.ToObject<BattleCharaData[]>(PlayerPrefs.GetString("BattleDebugPlayer"));
		Assert.Equal(saved.DebugQuestBossData.MonsterID, party[1].m_MonsterID);
		PlayerPrefs.DeleteKey("BattleDebugSetting");
		PlayerPrefs.DeleteKey("BattleDebugPlayer");
		BattleSetting.CrearBattleCharaData();
	}

	// The system dialog screen opens the device dialog; the button pressed there is its result.
	[Fact]
	public void SystemDialogScreenShowsTheDialogResult()
	{
		Host.Start.Boot("DebugSystemWindow");
		Host.Start.Command("press Cancelable Dialog");
		Host.Start.Command("press CANCEL");
		Assert.Equal(SystemDialog.RESULT.CANCEL, SystemDialog.GetResult());
		Host.Start.Command("press Open Dialog");
		Assert.Equal(SystemDialog.RESULT.NONE, SystemDialog.GetResult());
		Host.Start.Command("press OK");
		Assert.Equal(SystemDialog.RESULT.OK, SystemDialog.GetResult());
	}

	// The slot viewer downloads the summon data, then its summon button opens MonsterSlotMain in debug mode with
	// the picked monster.
	[Fact]
	public void SlotViewerOpensTheSummonWithThePickedMonster()
	{
		Fresh();
		LogIn(15401, "Debug");
		Application.LoadLevel("SlotViewer");
		Assert.True(Reaches("SlotViewer"));
		try
		{
			Host.Start.Command("press ノーマルサモン");
			Assert.True(Reaches("MonsterSlotMain"));
			Assert.True(MonsterSlotDebug.isDebug);
			Assert.Equal(0, MonsterLotManager.selectType);
			Assert.Equal(MonsterTbl.Instance.GetDataFormIndex(0).ID, MonsterSlotDebug.monsterID);
		}
		finally { MonsterSlotDebug.isDebug = false; }
	}

	// The own-monster screen asks for the user's monsters (AppWebUserOwnMonster) and logs each one's type: the
	// starter of intro slot 1 (type 55) is the user's only monster.
	[Fact]
	public void OwnMonsterScreenListsTheMonsters()
	{
		Fresh();
		LogIn(15501, "Debug", 1);
		UserStatus.gameInfo.SetMosterInfo(null);
		string log = LogOf(() =>
		{
			Application.LoadLevel("DebugOwnMonster");
			EngineLoop.RunFrames(30);
		});
		Assert.Equal(new[] { "type : 55" }, log.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("type : ")).Distinct());
	}
}
