using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameTestKit;

// The debug and test roots that no scene name reaches, each opened by its class name through the start's loader,
// its buttons pressed through the start's commands, its result read back from the game's own state. Where each
// stops: the README's "Where each job's screen stops".
[Collection("Game")]
public class DebugToolJobTests
{
	// The platform signed in anew as the user (a sign-out first ends a debug login, under which no sign-in is made).
	static void SignInAnew(int platform_id)
	{
		PlatformAccountManager.LogoutUser(null, null);
		EngineLoop.Frame();
		SignIn(platform_id);
	}

	static T Root<T>(string scene) where T : Component
	{
		Application.LoadLevel(scene);
		EngineLoop.RunFrames(2);
		return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
	}

	// ---- IMGUI tools

	// The login id of a user id (GetLoginID.php), one made for a new device id (MakeLoginID.php, which stores the
	// id), and that device id connected to a login id (ConnectLoginIDUUID.php, after which it is no longer stored).
	[Fact]
	public void TemporaryLoginGetsMakesAndConnectsLoginIds()
	{
		Host.Start.Boot("TemporaryLoginTest");
		TemporaryLoginTest tool = (TemporaryLoginTest)UnityEngine.Object.FindObjectOfType(typeof(TemporaryLoginTest));
		Host.Start.Command("press Clear stored UUID");
		Host.Start.Command("type 9001");
		Host.Start.Command("press GetLoginID.php");
		Wait(() => Get<string>(tool, "m_Msg") == "LOGIN ID  : 9001");

		Host.Start.Command("press ObjGetLoginIDFromUUID");
		Wait(() => Get<string>(tool, "m_Msg").StartsWith("LOGIN ID"));
		Assert.True(int.Parse(Get<string>(tool, "m_Msg").Substring(12)) >= 100000);
		StoredUUID stored = new StoredUUID();
		stored.Load();
		Assert.True(stored.IsLoaded());

		Set(tool, "m_ReqID", "9001");		// the second text field: the start's `type` fills the first one drawn
		Host.Start.Command("press Connect LoginID");
		Wait(() => { StoredUUID s = new StoredUUID(); s.Load(); return !s.IsLoaded(); });
	}

	// The stamp sheet editor reads the sheets' bonuses from Test/LoginStampSheet/show_sheet.php; the next sheet is
	// handed out only once its day buttons reach the last day of the current one, and Finish ends the editing.
	[Fact]
	public void LoginBonusEditReadsTheSheets()
	{
		Fresh();
		LogIn(21101, "Debug");
		LoginBonusEdit edit = Root<LoginBonusEdit>("LoginBonusEdit");
		Wait(() => edit.GetStampData().bonus_list != null);
		Host.Start.Command("press >>");
		Assert.Equal(2, edit.GetStampData().sht_day);
		Assert.Null(edit.GetNextSheetData());
		Host.Start.Command("press max");
		Assert.NotEmpty(edit.GetNextSheetData().bonus_list);
		Host.Start.Command("press Finish");
		Assert.True(edit.IsEditEnd());
	}

	// Both push tools send to the typed user through the platform once it is signed in.
	[Theory]
	[InlineData("DebugPushNortification", "SEND")]
	[InlineData("SendPushTest", "Send")]
	public void PushToolsSendToTheTypedUser(string scene, string label)
	{
		Fresh();
		SignInAnew(21201);
		Application.LoadLevel(scene);
		string log = LogOf(() =>
		{
			Host.Start.Command("type 9001");
			Host.Start.Command("press " + label);
			EngineLoop.RunFrames(3);
		});
		Assert.Contains("Mobage: push to 9001: ", log);
		Assert.Contains("SendPush OK", log);
	}

	// The message box tool posts to board 62399 as user 121 (the platform's text data), reads the board back and
	// checks a word against the platform's profanity filter.
	[Fact]
	public void MessageBoxPostsReadsAndChecks()
	{
		Fresh();
		LogIn(121, "Writer", loadTables: false);
		LogIn(62399, "Owner", loadTables: false);
		SignInAnew(62399);
		DebugMessageBox box = Root<DebugMessageBox>("DebugMessageBox");
		Host.Start.Command("press send msg");
		Wait(() => Get<string>(box, "debugPrint") == "True");
		string log = LogOf(() =>
		{
			Host.Start.Command("press get text ");
			Wait(() => Get<string>(box, "debugPrint") == "62399");
		});
		Assert.Contains("121 test msg", log);
		Host.Start.Command("press profanity");
		Wait(() => Get<string>(box, "debugPrint") == "profanity:::True");
	}

	// A typed user id is added as a friend (Friend/AddFriend.php); the search lists other players
	// (Profile/GetOtherProfileArray.php) and its first request button adds the first one who is not a friend yet.
	[Fact]
	public void FriendToolsAddFriends()
	{
		Fresh();
		LogIn(21301, "Debug", loadTables: false);
		Root<DebugAddFriend>("DebugAddFriend");
		Host.Start.Command("type 9003");
		Host.Start.Command("press Add");
		Wait(() => UserStatus.socialInfo.CheckAlreadyFriend(9003));

		Root<DebugFriendSearch>("DebugFriendSearch");
		Host.Start.Command("press しんせい");
		Wait(() => UserStatus.socialInfo.CheckAlreadyFriend(9002));
		Wait(() => Application.loadedLevelName == "DebugFriendList");
	}

	// With a monster at home (the own-monster list read again), the test data screen goes on to the quest select.
	[Fact]
	public void TestDataGoesToQuestsWithAHomeMonster()
	{
		Fresh();
		LogIn(21401, "Debug", 0);
		UserStatus.gameInfo.SetMosterInfo(null);
		Application.LoadLevel("TestDataManage");
		Wait(() => Application.loadedLevelName == "QuestSelect");
		Assert.False(TestDataManage.Data.IsDebugBattle);
		Assert.Equal(500, TestDataManage.Data.ZakoBattleHP);
	}

	// The event party screen reads the selected party (EventBattle/GetParty.php) and lists each slot with the own
	// monster in it, its name and cost, under them the party's total cost: the main monster leads it alone.
	[Fact]
	public void EventPartyToolReadsTheParty()
	{
		Fresh();
		LogIn(21501, "Debug", 0);
		DebugEventBattleParty tool = Root<DebugEventBattleParty>("DebugEventBattleParty");
		Wait(() => Get(tool, "m_Party") != null && Get(tool, "m_AppWebMonster") == null);
		MonsterInfo main = UserStatus.gameInfo.GetOwnMonsterInfo(0);
		EngineLoop.Frame();
		Assert.Contains("label MainOwnID:" + main.id + " Name:" + main.GetMonsterName() + " Cost:" + main.home_cost, EngineLoop.Drawn);
		Assert.Contains(EngineLoop.Drawn, l => l.StartsWith("label Cost:" + main.home_cost + "/"));
	}

	// The screens whose one button goes home.
	[Theory]
	[InlineData("DebugMobageProfile")]
	[InlineData("HomeNewsRoot")]
	public void HomeButtonsGoHome(string scene)
	{
		Fresh();
		Application.LoadLevel(scene);
		Host.Start.Command("press HOME");
		Wait(() => Application.loadedLevelName == "HomeMain", 300);
	}

	// The help viewer shows the next of the loading help texts on any key.
	[Fact]
	public void HelpWindowShowsTheNextTipOnAKey()
	{
		Host.Start.Boot("DebugHelpWindow");
		EngineLoop.RunFrames(2);
		Host.Start.Command("key Escape");
		Assert.Contains("label 1/2", EngineLoop.Drawn);
	}

	// ---- roots that run by themselves

	// The quest result sample asks Quest/AchieveQuest.php for the result and clears the resume data; its message
	// window (an inspector prefab) shows the quest cleared with its area, then the bonus; past that it goes home.
	[Fact]
	public void QuestResultSampleReadsTheResult()
	{
		Fresh();
		LogIn(21601, "Debug", 0);
		Application.LoadLevel("DebugQuestResult");
		EngineLoop.Frame();
		DebugQuestResult result = (DebugQuestResult)UnityEngine.Object.FindObjectOfType(typeof(DebugQuestResult));
		result.Window = EngineLoop.NewPrefab("Window").AddComponent<DebugMessageWindow>();
		Wait(() => EngineLoop.Drawn.Contains("label クエスト目的を達成した！  エリア 2  "));
		Host.Start.Command("press OK");
		Wait(() => EngineLoop.Drawn.Contains("label 経験値　　　　　＋10  サモンポイント　＋5  ジュエリ　　　　＋100"));
		Host.Start.Command("press OK");
		Wait(() => Application.loadedLevelName == "HomeMain", 300);
	}

	// The bot presses buttons in the scenes it knows; its first error is mailed (Test/MailTest.php) and stops it.
	[Fact]
	public void BotMailsItsFirstErrorAndStops()
	{
		Host.Start.Boot("BotTest");
		BotTest bot = (BotTest)UnityEngine.Object.FindObjectOfType(typeof(BotTest));
		Application.LoadLevel("HomeStorage");
		EngineLoop.RunFrames(2);
		Assert.True(BotTest.IsEnable());
		BotTest.SetError("button not found");
		AppWeb mail = Get<AppWeb>(bot, "m_AppWeb");
		Wait(() => mail.IsDone());
		Assert.False(mail.IsError());
		Assert.False(BotTest.IsEnable());
	}
}
