using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameTestKit;

// Jobs J25-J30 (issue 13): the event battle (raid), its party, the rankings, the target awards, the spot
// ranking and the quest event top, each from the root the host's scene index builds. The screens stop on
// inspector references (see notes-event.md); their managers, AppWeb* calls and state machines run here.
[Collection("Game")]
public class EventRankingJobTests
{
	// The scene loaded as the code loads it; the host's scene index builds its roots.
	static T Scene<T>(string scene) where T : Component
	{
		BMApplication.LoadLevel(scene);
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == scene, 30));
		EngineLoop.RunFrames(2);
		return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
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

	// The home info HomeMenu reads.
	static HomeMenuInfo Home(int uid) { return LitJson.JsonMapper.ToObject<HomeMenuInfo>(Post("Game2/Home/GetHomeMainInfo.php", "user_id", uid, "home_main", 1)); }

	static EventBattleManager Lobby()
	{
		EventBattleManager m = Scene<EventBattleManager>("EventBattleSetting");
		Done(m.RequestGetOfferList(), () => m.isExec);
		return m;
	}

	// J25: the lobby's manager lists the raid a friend asks help for (the home's raid button shows for it), loads it
	// with the party and items, starts a sortie (the setting BattleMain reads) and reports the damage on return: it
	// comes off the boss's HP and is the home's event points.
	[Fact]
	public void EventBattleSortieReportsDamageOnReturn()
	{
		ServerFixture.NewGlobals();
		int uid = LogIn(17101, "Raider", 0);
		EventBattleManager m = Lobby();
		EventBattleOfferData offer = m.offerList.Single(o => o.OwnerName == "Aki");
		Assert.Equal(0, offer.State);
		Assert.Equal(1, m.infoData.EventID);
		Assert.Equal(offer.DataID, Home(uid).ev_battle_offer.Single().DataID);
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

		Done(m.SendEventBattleReport(new EventBattleReport { DataID = BattleSetting.eventBattleSettingData.DataID, UserID = uid, DecHP = 120 }), () => m.isExec);
		Done(m.RequestEventBattleData(offer.DataID), () => m.isExec);
		Assert.Equal(hp - 120, m.eventBattleData.Unique.BossHP);
		EventBattleEntryData me = m.eventBattleData.Entry.Single(e => e.GuestID == uid);
		Assert.Equal(120, me.TotalDMG);
		Assert.Equal(1, me.AttackCount);
		Assert.Equal(4, UserStatus.gameInfo.BattlePoint);
		Assert.Equal(120, Home(uid).ev_battle_ranking.Point);
	}

	// The raid's owner asks friends for help: the guest list comes back as the select list, the ticked row is
	// sent as its index and that friend is kept as the raid's guest; the owner's plan is kept too.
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

	// J26: the event party scene's state machine (from where its Start stops): the party is downloaded, Auto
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

	// J27: the ranking scene's manager asks for its info, then for the page holding the user's own rank.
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
		RankingManager r = Scene<RankingManager>("Ranking");
		Done(r.RequestRanking(-1), () => r.isExec);
		Assert.Equal(2, r.rankingMyRank);				// behind the fixed 2000, ahead of 1200 and 500
		Assert.Equal(0, r.dataHead);
		Assert.Equal(1500, r.myRankData.Score);
		Assert.Equal(2, r.myRankData.Rank);
		Assert.Equal(r.rankingDataLength, r.rankingData.Length);
	}

	// Rows outside the loaded page [head, head+100) need a download; the team ranking parses its rows.
	[Fact]
	public void RankingPageBoundsAndTeamRows()
	{
		ServerFixture.NewGlobals();
		LogIn(17107, "Raider");
		RankingManager.eventID = 1;
		RankingManager r = Scene<RankingManager>("Ranking");
		Done(r.RequestTeamRanking(), () => r.isExec);
		Assert.Equal(new[] { "Red", "Blue" }, r.teamRankingInfo.RankingData.Select(t => t.TeamName));
		Done(r.RequestRanking(0), () => r.isExec);
		Assert.False(r.CheckDownLoad(99));
		Assert.True(r.CheckDownLoad(100));
	}

	// J28: the award scene's manager lists the awards, claims a reached one and refreshes the list with it taken.
	[Fact]
	public void TargetAwardClaimMarksAwardTaken()
	{
		ServerFixture.NewGlobals();
		LogIn(17108, "Raider");
		RankingManager.eventID = 1;
		RankingManager r = Scene<RankingManager>("TargetAward");
		Done(r.RequestTargetAward(), () => r.isExec);
		Assert.Equal((int)TargetAwardData.eState.AwardGetOK, r.targetAward.Single(a => a.ID == 1).State);
		r.receiptAwardID = 1;
		Done(r.ReceiptTargetAward(), () => r.isExec);
		Assert.Equal(1, r.receiptTargetAwardData.State);
		Assert.Equal(1, r.receiptTargetAwardData.TargetAward.ID);
		Assert.Equal((int)TargetAwardData.eState.AwardGetDone, r.targetAward.Single(a => a.ID == 1).State);
	}

	// A taken award answers 2, one not reached 0; an award's name follows its type.
	[Theory]
	[InlineData(1, 2)]
	[InlineData(2, 0)]
	public void TargetAwardClaimStates(int award, int state)
	{
		ServerFixture.NewGlobals();
		LogIn(17110 + award, "Raider");
		RankingManager.eventID = 1;
		RankingManager r = Scene<RankingManager>("TargetAward");
		Done(r.RequestTargetAward(), () => r.isExec);
		r.receiptAwardID = 1;
		if (award == 1) Done(r.ReceiptTargetAward(), () => r.isExec);
		r.receiptAwardID = award;
		Done(r.ReceiptTargetAward(), () => r.isExec);
		Assert.Equal(state, r.receiptTargetAwardData.State);
		Assert.Equal(award == 1 ? "Petit Raid Pot×2" : "Summon Ticket×1", r.receiptTargetAwardData.TargetAward.AwardItemName);
		Assert.Equal("300 " + AllText.GetString(AllText.CommonMoneyName), r.targetAward.Single(a => a.ID == 3).AwardItemName);
	}

	// J29: the spot ranking's list request (sent by Start once its layout is up) parses the events; choosing
	// the fifth (page 1, plate 0) loads the Ranking scene for that event.
	[Fact]
	public void SpotRankingListsEventsAndOpensRanking()
	{
		ServerFixture.NewGlobals();
		LogIn(17113, "Raider");
		SpotRanking.IsTeam = false;
		SpotRanking spot = Scene<SpotRanking>("SpotRankingHome");
		Call(spot, "UpdateInfo");
		Assert.True(EngineLoop.RunUntil(() => !Get<bool>(spot, "m_NetworkProcess"), 300));
		SpotRanking.SpotRankingInfo[] events = Get<SpotRanking.SpotRankingInfo[]>(Get(spot, "m_Info"), "info");
		Assert.Equal(5, events.Length);

		Set(spot, "m_HitIdx", 4);
		ChangeState(spot, 2);		// Ranking
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "Ranking", 120));
		Assert.Equal(events[4].id, RankingManager.eventID);
		Assert.False(RankingMain.isTeamRanking);
	}

	// J30: the quest event top asks for the event's data and takes its id, paths and versions, then waits for input.
	[Fact]
	public void QuestEventTopLoadsEventData()
	{
		ServerFixture.NewGlobals();
		LogIn(17114, "Raider");
		TansakuEventRootManage top = Scene<TansakuEventRootManage>("QuestEventRoot");
		Assert.True(EngineLoop.RunUntil(() => Get<int>(top, "m_EventID") >= 0 && !Get<bool>(top, "m_NetworkProcess"), 300));
		Assert.Equal(2, Get<int>(top, "m_EventID"));
		Assert.Equal("RankingAward/index.html", Get<string>(top, "m_Path_RankingAward"));
		Assert.Equal(1, Get<int>(top, "m_Ver_Help"));
	}
}
