using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameTestKit;

// Jobs: the event battle (raid), its party, the rankings, the target awards, the spot ranking and the
// quest event top, each from the root the host's scene index builds. The screens stop on inspector references
// (README, "Where each job's screen stops"); their managers, AppWeb* calls and state machines run here.
[Collection("Game")]
public class EventRankingJobTests
{
	// The scene loaded as the code loads it; the host's scene index builds its roots (not started yet).
	static T Load<T>(string scene) where T : Component
	{
		BMApplication.LoadLevel(scene);
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == scene, 30));
		return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
	}

	static T Scene<T>(string scene) where T : Component
	{
		T root = Load<T>(scene);
		EngineLoop.RunFrames(2);
		return root;
	}

	// The scene's root given the manager the scene holds beside it (an inspector reference, set before the Awake
	// that keeps it for the scene's other scripts).
	static T Wired<T>(string scene) where T : StateBehaviour
	{
		T root = Load<T>(scene);
		System.Reflection.FieldInfo manager = typeof(T).GetField("Manager");
		manager.SetValue(root, root.GetComponent(manager.FieldType.Name));
		Call(root, "Awake");
		return root;
	}

	// A prefab (the asset an inspector reference names): named objects, each with a text mesh, over its children.
	static GameObject Prefab(string name, params GameObject[] children)
	{
		GameObject prefab = EngineLoop.NewPrefab(name);
		prefab.AddComponent<tk2dTextMesh>();
		foreach (GameObject child in children) child.transform.parent = prefab.transform;
		return prefab;
	}

	static void Done(bool started, Func<bool> busy)
	{
		Assert.True(started);
		Wait(() => !busy());
	}

	// A state machine sent to a state (as its own code would), run until it is back in the state `back`.
	static void Step(StateBehaviour s, int state, int back)
	{
		ChangeState(s, state);
		Wait(() => StateOf(s) == state, 30);
		Wait(() => StateOf(s) == back);
	}

	static EventBattleManager Lobby()
	{
		EventBattleManager m = Scene<EventBattleManager>("EventBattleSetting");
		Done(m.RequestGetOfferList(), () => m.isExec);
		return m;
	}

	// Arriving from the home, the lobby (EventBattleMain) starts at CheckOffer: its manager lists the raid a
	// friend asks help for. The raid loads with the party and items and a sortie starts (the setting BattleMain
	// reads); back from BattleMain the lobby starts at EventBattleEnd and reports the sortie (no battle log: no damage).
	[Fact]
	public void EventBattleSortieReportsDamageOnReturn()
	{
		Host.Start.Boot("HomeMain");
		int uid = LogIn(17101, "Raider", 0);
		EventBattleMain lobby = Wired<EventBattleMain>("EventBattleSetting");
		EventBattleManager m = lobby.Manager;
		Wait(() => StateOf(lobby) == 1 && !m.isExec && m.offerList != null);		// CheckOffer: the offer list
		EventBattleOfferData offer = m.offerList.Single(o => o.OwnerName == "Aki");
		Assert.Equal(0, offer.State);
		Assert.Equal(1, m.infoData.EventID);
		Assert.Equal(5, UserStatus.gameInfo.BattlePoint);

		Done(m.RequestEventBattleData(offer.DataID), () => m.isExec);
		Assert.Equal(1, m.eventBaseData.type);
		Assert.Equal(9001, m.eventBattleData.Unique.UserID);
		int hp = m.eventBattleData.Unique.BossHP;
		Assert.True(m.partyData.Party[0] >= 0);

		Done(m.RequestBattleStart(m.eventBattleData.Unique.ID, false), () => m.isExec);
		EventBattleSettingData set = m.eventBattleSettingData;
		Assert.Equal(0, set.ErrorCode);
		Assert.Equal(hp, set.BossHP);
		BattleSetting.SetEventBattleSettingData(set);
		Assert.True(BattleSetting.isEventBattle);
		Assert.False(BattleSetting.isFullPowerBattle);

		BattleLog.BattleStart(null);		// no battle is fought here: no log, no damage
		Load<BattleMain>("BattleMain");
		lobby = Wired<EventBattleMain>("EventBattleSetting");
		m = lobby.Manager;
		Wait(() => StateOf(lobby) == 2);		// EventBattleEnd sends the report, then EventBattle (which stops on Sortie)
		Done(m.RequestEventBattleData(offer.DataID), () => m.isExec);
		EventBattleEntryData me = m.eventBattleData.Entry.Single(e => e.GuestID == uid);
		Assert.Equal(1, me.AttackCount);
		Assert.Equal(0, me.TotalDMG);
		Assert.Equal(4, UserStatus.gameInfo.BattlePoint);
	}

	// The raid's owner asks friends for help: the guest list comes back as the select list, the ticked row is
	// sent as its index and that friend is kept as the raid's guest; the request clears the list, so a second one,
	// still in select mode, asks no one and ends. The owner's plan is kept too.
	[Fact]
	public void OwnerAsksTickedFriendAndKeepsPlan()
	{
		ServerFixture.NewGlobals();
		int friend = LogIn(17102, "Helper", 1);
		LogIn(9001, "Aki");
		EventBattleManager m = Scene<EventBattleManager>("EventBattleSetting");
		Done(m.RequestNowEventBattleID(), () => m.isExec);
		int raid = m.nowEventBattleID;
		Done(m.RequestEventBattleData(raid), () => m.isExec);
		int guests = m.eventBattleData.Unique.GuestNow;

		Done(m.RequestAddGuestIDList(raid, true), () => m.isExec);
		Assert.True(m.isAddGuestData_Select);
		Assert.All(m.addGuestData, g => Assert.False(g.IsSelect));
		m.addGuestData.Single(g => g.UserID == friend).IsSelect = true;
		Done(m.RequestAddGuest(raid), () => m.isExec);
		Assert.Null(m.addGuestData);
		Done(m.RequestAddGuest(raid), () => m.isExec);
		Done(m.RequestChangeOwnerPlan(raid, 3), () => m.isExec);

		Done(m.RequestEventBattleData(raid), () => m.isExec);
		Assert.Equal(guests + 1, m.eventBattleData.Unique.GuestNow);
		Assert.Equal("Helper", m.eventBattleData.Entry.Single(e => e.GuestID == friend).GuestName);
		Assert.Equal(3, m.eventBattleData.Unique.Plan);
	}

	// A full-power sortie goes to its own script and sets the battle's damage rate above 1 (and takes every
	// battle point); a petit pot (an entry award) gives one point back and is counted off the raid items.
	[Fact]
	public void FullPowerSortieAndPetitPot()
	{
		ServerFixture.NewGlobals();
		int uid = LogIn(17103, "Raider", 0);
		EventBattleManager m = Lobby();
		int raid = m.offerList.Single(o => o.OwnerName == "Aki").DataID;
		Done(m.RequestBattleStart(raid, true), () => m.isExec);
		BattleSetting.SetEventBattleSettingData(m.eventBattleSettingData);
		Assert.True(BattleSetting.isFullPowerBattle);
		Assert.Equal(2f, BattleSetting.enemyDmgUpRate);

		RankingManager.eventID = 1;
		RankingManager award = new GameObject("Award").AddComponent<RankingManager>();
		Done(award.RequestTargetAward(), () => award.isExec);
		award.receiptAwardID = 1;
		Done(award.ReceiptTargetAward(), () => award.isExec);

		Done(m.RequestEventBattleData(raid), () => m.isExec);
		Assert.Equal(1, m.eventBattleData.isRetryOK);		// the sortie was not reported
		Assert.Equal(0, UserStatus.gameInfo.BattlePoint);
		Assert.Equal(2, m.eventBattleItemList.CountItemID(3101));
		Done(m.RequestUseBattlePot(1), () => m.isExec);
		Done(m.RequestEventBattleData(raid), () => m.isExec);
		Assert.Equal(1, UserStatus.gameInfo.BattlePoint);
		Assert.Equal(1, m.eventBattleItemList.CountItemID(3101));
	}

	// The lobby's offers are shown newest first; the raid items are (item id, count) pairs.
	[Fact]
	public void OffersSortNewestFirstAndItemsCountByPairs()
	{
		EventBattleOfferViewData view = new EventBattleOfferViewData { OfferData = new[] {
			new EventBattleOfferData { DataID = 1, StartTime = 100 }, new EventBattleOfferData { DataID = 2, StartTime = 300 },
			new EventBattleOfferData { DataID = 3, StartTime = 200 } } };
		view.Sort();
		Assert.Equal(new[] { 2, 3, 1 }, view.OfferData.Select(o => o.DataID));

		EventBattleItemData items = new EventBattleItemData();
		items.Set(new[] { 3000, 1, 3101, 4 });
		Assert.Equal(4, items.CountItemID(3101));
		Assert.Equal(0, items.CountItemID(1));
	}

	// The event party scene's state machine (from where its Start stops): the party is downloaded, Auto
	// fills the chosen party's slots, a changed slot is saved by SetParty and comes back in the next download.
	[Fact]
	public void EventPartyAutoCreateThenSetPartySaves()
	{
		ServerFixture.NewGlobals();
		int uid = LogIn(17104, "Raider", 0);
		Post("Game2/MonsterSlot/CallMonsterSlot.php", "UserID", uid, "SlotType", 300);
		Post("Game2/MonsterSlot/CallMonsterSlot.php", "UserID", uid, "SlotType", 300);
		EventBattleParty party = Scene<EventBattleParty>("EventBattleParty");
		Step(party, 1, 2);				// DownloadData (GetParty, own monsters), then Main
		int main = EventBattleParty.partyData.Party[0];
		Assert.Equal(new[] { main, -1, -1 }, EventBattleParty.partyData.Party.Take(3));

		EventBattleParty.partyData.SelectPartyID = 1;
		Step(party, 5, 2);				// AutoCreateParty
		int[] auto = EventBattleParty.partyData.Party;
		Assert.Equal(1, EventBattleParty.partyData.SelectPartyID);
		Assert.Equal(main, auto[0]);
		Assert.True(auto[1] >= 0);
		Assert.Equal(-1, auto[2]);			// the third would pass the cost (HomeCapacity 10)

		int sub = auto[1];
		auto[1] = -1;
		auto[2] = sub;
		Step(party, 4, 2);				// UpdateParty: SetParty
		Step(party, 1, 2);
		Assert.Equal(1, EventBattleParty.partyData.SelectPartyID);
		Assert.Equal(new[] { main, -1, sub }, EventBattleParty.partyData.Party.Take(3));
	}

	// An empty chosen party (cost 0) is reset: every empty party gets the quest party's main and subs, saved.
	[Fact]
	public void EmptyEventPartyIsResetToQuestParty()
	{
		ServerFixture.NewGlobals();
		int uid = LogIn(17105, "Raider", 0);
		AppWebQuest quest = new GameObject("Quest").AddComponent<AppWebQuest>();
		quest.RequestMonsterOwnIDTbl(uid);
		Assert.True(EngineLoop.RunUntil(() => quest.IsDone(), 300));
		Post("Game2/EventBattle/SetParty.php", "UserID", uid, "Party", "[{\"Member\":[-1,-1,-1,-1,-1,-1,-1,-1,-1,-1]},{\"Member\":[-1,-1,-1,-1,-1,-1,-1,-1,-1,-1]}]", "SelectPartyID", 1);

		EventBattleParty party = Scene<EventBattleParty>("EventBattleParty");
		Step(party, 1, 2);				// DownloadData, ResetParty (SetParty), Main
		Assert.Equal(2, EventBattleParty.partyData.PartyList.Length);
		Assert.All(EventBattleParty.partyData.PartyList, p => Assert.Equal(QuestMonsterOwnID.Data.Main, p.Member[0]));
	}

	// The ranking scene (RankingMain with the manager its scene holds) asks for its info, then for the page
	// holding the user's own rank.
	[Fact]
	public void RankingManagerRequestsThePageOfOwnRank()
	{
		ServerFixture.NewGlobals();
		int uid = LogIn(17106, "Raider", 0);
		EventBattleManager m = Lobby();
		int raid = m.offerList.Single(o => o.OwnerName == "Aki").DataID;
		Done(m.RequestBattleStart(raid, false), () => m.isExec);
		Done(m.SendEventBattleReport(new EventBattleReport { DataID = raid, UserID = uid, DecHP = 1500 }), () => m.isExec);

		RankingManager.eventID = 1;
		RankingMain.isTeamRanking = false;
		RankingMain ranking = Wired<RankingMain>("Ranking");
		RankingManager r = ranking.Manager;
		Wait(() => StateOf(ranking) == 2);				// DownloadData, then RankingMain (which stops on RankingWindowPrefab)
		Assert.Equal(2, r.rankingMyRank);				// behind the fixed 2000, ahead of 1200 and 500
		Assert.Equal(0, r.dataHead);
		Assert.Equal(1500, r.myRankData.Score);
		Assert.Equal(2, r.myRankData.Rank);
	}

	// The ranking scene on the team ranking, run until its state machine reaches TeamRankingMain (after
	// TeamDownloadData).
	static RankingMain TeamRanking(int uid)
	{
		ServerFixture.NewGlobals();
		LogIn(uid, "Raider");
		RankingManager.eventID = 1;
		RankingMain.isTeamRanking = true;
		RankingMain ranking = Wired<RankingMain>("Ranking");
		Wait(() => StateOf(ranking) == 4);
		RankingMain.isTeamRanking = false;
		return ranking;
	}

	// The team ranking downloads the team rows, not the personal ranking; rows outside the loaded page
	// [head, head+100) need a download.
	[Fact]
	public void RankingPageBoundsAndTeamRows()
	{
		RankingManager r = TeamRanking(17107).Manager;
		Assert.NotEmpty(r.teamRankingInfo.RankingData);
		Assert.Null(r.rankingInfo);
		Done(r.RequestRanking(0), () => r.isExec);
		Assert.False(r.CheckDownLoad(99));
		Assert.True(r.CheckDownLoad(100));
	}

	// A team ranking of more teams than the window's ten rows (its window prefab, as RankingMain's
	// InitTeamRankingMain makes it) shows the first ten; the rest come in as the list scrolls.
	[Fact]
	public void TeamRankingOfTwentyTeamsShowsTheFirstTenRows()
	{
		RankingMain ranking = TeamRanking(17701);
		ranking.Manager.teamRankingInfo.RankingData = Enumerable.Range(1, 20)
			.Select(i => new TeamRankingData { TeamName = "Team" + i, Score = 3000 - i, Rank = i, Team = i % 10 }).ToArray();

		TeamRankingWindow prefab = EngineLoop.NewPrefab("TeamRankingWindow").AddComponent<TeamRankingWindow>();
		prefab.WindowBasePrefab = Layout("scroll_barB /scroll_A");
		prefab.BottomMaskPrefab = Layout("Btn_01 ", "Btn_02 ", "Base_Page");
		prefab.ListPrefab = Layout("Text_PCName ", "OnOff", "Icon_Team ", "Btn_List", "Base_Color", "Icon_MyTeam", "Icon_Medal");
		tk2dSpriteCollectionData icons = new GameObject("Icons").AddComponent<tk2dSpriteCollectionData>();
		icons.spriteDefinitions = new tk2dSpriteDefinition[0];
		prefab.ListPrefab.transform.Find("Icon_Team ").GetComponent<tk2dSprite>().Collection = icons;
		prefab.ListPrefab.transform.Find("Icon_Medal").GetComponent<tk2dSprite>().Collection = icons;
		TeamRankingWindow window = (TeamRankingWindow)UnityEngine.Object.Instantiate(prefab);
		window.Create();
		GameObject[] rows = Get<GameObject[]>(window, "m_List");
		Assert.Equal(10, rows.Length);
		Assert.Equal("Team1", Text(rows[0], "Text_PCName "));
		Assert.Equal("Team10", Text(rows[9], "Text_PCName "));
	}

	// The award scene (TargetAwardMain with the manager its scene holds, and the message window prefab) downloads the
	// awards; its list stops on AwardWindowPrefab.
	static TargetAwardMain AwardScene()
	{
		RankingManager.eventID = 1;
		TargetAwardMain award = Wired<TargetAwardMain>("TargetAward");
		EventBattleCommonWindow window = Prefab("CommonMesWindow").AddComponent<EventBattleCommonWindow>();
		window.WindowBasePrefab = Prefab("WindowBase");
		window.CommonWindowPrefab = Prefab("CommonWindow", Prefab("Text_01"), Prefab("Btn_01", Prefab("Text_Btn")));
		award.CommonMesWindowPrefab = window.gameObject;
		Wait(() => StateOf(award) == 2 && !award.Manager.isExec);		// DownloadData, then TargetAwardMain
		return award;
	}

	// A claim as the list's row makes it (its award id on the manager, then ReceiptAward): the message shown.
	static string Claim(TargetAwardMain award, int id)
	{
		award.Manager.receiptAwardID = id;
		ChangeState(award, 3);
		Wait(() => award.gameObject.GetComponentInChildren<EventBattleCommonWindow>() != null);
		return Text(award.gameObject.GetComponentInChildren<EventBattleCommonWindow>().gameObject, "Text_01");
	}

	// The award scene lists the awards, claims a reached one (the message names the award) and refreshes the
	// list with it taken.
	[Fact]
	public void TargetAwardClaimMarksAwardTaken()
	{
		ServerFixture.NewGlobals();
		LogIn(17108, "Raider");
		TargetAwardMain award = AwardScene();
		RankingManager r = award.Manager;
		Assert.Equal((int)TargetAwardData.eState.AwardGetOK, r.targetAward.Single(a => a.ID == 1).State);
		Assert.Equal("Raid Awards0pt達成報酬の\nPetit Raid Pot×2\nがプレゼントボックスに贈られました。", Claim(award, 1));
		Assert.Equal((int)TargetAwardData.eState.AwardGetDone, r.targetAward.Single(a => a.ID == 1).State);
		Assert.Equal("300 " + AllText.GetString(AllText.CommonMoneyName), r.targetAward.Single(a => a.ID == 3).AwardItemName);
	}

	// A taken award (2) and one not reached (0) each show their own message.
	[Theory]
	[InlineData(1, 2)]
	[InlineData(2, 0)]
	public void TargetAwardClaimStates(int id, int state)
	{
		ServerFixture.NewGlobals();
		LogIn(17110 + id, "Raider");
		TargetAwardMain award = AwardScene();
		RankingManager r = award.Manager;
		if (state == 2)
		{
			r.receiptAwardID = 1;			// taken before
			Done(r.ReceiptTargetAward(), () => r.isExec);
		}
		Assert.Equal(AllText.GetString(state == 2 ? AllText.RankingAwardGetDone : AllText.RankingAwardGetNG), Claim(award, id));
	}

	// The spot ranking, given its layouts (inspector references), asks for the events once its layout is up:
	// five events make two pages, four plates on the first and one on the second ("1/2"). The fifth event's Ranking
	// button (page 1, plate 0) loads the Ranking scene for that event.
	[Fact]
	public void SpotRankingListsEventsAndOpensRanking()
	{
		ServerFixture.NewGlobals();
		LogIn(17113, "Raider");
		SpotRanking.IsTeam = false;
		SpotRanking spot = Load<SpotRanking>("SpotRankingHome");
		CommonHomeButton home = Prefab("HomeButton").AddComponent<CommonHomeButton>();
		home.HomeButtonPrefab = Prefab("MenuButtons");
		spot.Prefab_HomeButton = home.gameObject;
		Func<int, GameObject> plate = i => Prefab(i.ToString(), Prefab("Btn_00"), Prefab("Text_Now"), Prefab("Text_Kikan"), Prefab("Text_Kikan2"));
		spot.Layout_EventSpotRanking = Prefab("EventSpotRanking", Prefab("List", plate(0), plate(1), plate(2), plate(3)));
		spot.Layout_FriendMaskUI02 = Prefab("FriendMaskUI02", Prefab("Text_Page"), Prefab("Btn_01"), Prefab("Btn_02"));
		spot.m_GuiCam = new GameObject("GUICamera").AddComponent<Camera>();
		Wait(() => Get(spot, "m_Info") != null, 300);
		SpotRanking.SpotRankingInfo[] events = Get<SpotRanking.SpotRankingInfo[]>(Get(spot, "m_Info"), "info");
		GameObject[] plates = Get<GameObject[]>(spot, "m_ObjPlate");
		Assert.Equal(new[] { true, true, true, true }, plates.Select(p => p.activeSelf));
		Assert.Equal("1/2", Text(Get<GameObject>(spot, "m_PageUI"), "Text_Page"));
		Call(spot, "PlateInfoUpdate", events, SpotRanking.eRankingType.Personal, 1);	// the page UI's next page
		Assert.Equal(new[] { true, false, false, false }, plates.Select(p => p.activeSelf));

		Set(spot, "m_HitIdx", 4);		// as CheckHitBtn finds that plate's button (no touch reaches a button here)
		Call(spot, "Init_Ranking");
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "Ranking", 120));
		Assert.Equal(events[4].id, RankingManager.eventID);
		Assert.False(RankingMain.isTeamRanking);
	}

	// The quest event top, given its layout (an inspector reference), asks for the event's data and shows the
	// dig count and the event's period (from the server's dates), then waits for input.
	[Fact]
	public void QuestEventTopLoadsEventData()
	{
		ServerFixture.NewGlobals();
		LogIn(17114, "Raider");
		TansakuEventRootManage top = Load<TansakuEventRootManage>("QuestEventRoot");
		GameObject layout = (GameObject)UnityEngine.Object.Instantiate(Prefab("Layout", Prefab("Text_Time"), Prefab("Text_03")));
		top.layoutInst = layout;
		Wait(() => StateOf(top) == 1, 300);		// Wait
		Assert.Equal("3/10", Text(layout, "Text_03"));
		Assert.Equal("01/01 00:00:00～12/31 23:59:59", Text(layout, "Text_Time"));
	}
}
