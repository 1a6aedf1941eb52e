// Stand-in for the game's server: the route table. Each script path the game posts to gets the plainest
// reply of the shape its caller parses; fixed replies are files under Data/replies/ (served as they are),
// the handlers below fill in or keep what the user's requests set.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Routes
	{
		static readonly Dictionary<string, Func<Request, object>> s_Table = new Dictionary<string, Func<Request, object>>
		{
			// login and start (no login key yet)
			["login.php"] = Login,
			["TemporaryUser/GetLoginID.php"] = r => new { user_id = r.Store.FindUser(r.Int("user_id", -1)) != null ? r.Int("user_id") : -1, status = 0 },
			["TemporaryUser/MakeLoginID.php"] = r => r.Store.LoginIdForUuid(r.Str("uuid"), true),
			["TemporaryUser/GetLoginIDFromUUID.php"] = r => r.Store.LoginIdForUuid(r.Str("uuid"), false),
			["TemporaryUser/ConnectLoginIDUUID.php"] = r => { r.Store.ConnectUuid(r.Str("uuid"), r.Int("req_login_id")); return r.Int("req_login_id"); },
			["Mobage/request_temporary_credential.php"] = r => new { oauth_token = "tmp" + r.Store.NewId(), oauth_token_secret = "secret" },
			["Mobage/request_token.php"] = r => new { oauth2_token = "token-" + r.Str("verifier") },
			["Test/MailTest.php"] = r => "ok",
			// status and home
			["GetGameStatus.php"] = r => new { gold = r.User.Gold, SummonPoint = r.User.SummonPoint, BuddyCoin = 0, home_capacity = r.User.HomeCapacity },
			["UpdateActPoint.php"] = r => new { ActPoint = r.User.ActPoint, ActPointMax = r.User.ActPointMax },
			["EventBattle/GetBattlePoint.php"] = BattlePointReply,
			["Home/SetIntroSelectMonster.php"] = SelectStarter,
			["Home/GetHomeMainInfo.php"] = HomeInfo,
			["Home/GetURLJumpCode.php"] = r => new { UserID = r.User.Id.ToString(), Code = "code" + r.User.Id },
			["Home/SetNewsReadFlag.php"] = r => { r.User.NewsRead.Add(r.Str("user_mes_id")); return 1; },
			["Home/GetNewsList.php"] = r => Mails(r, true),
			["Home/GetMailList.php"] = r => Mails(r, false),
			["Home/GetMailViewData.php"] = r => { r.User.MailRead.Add(r.Str("MailUserDataID")); return Fixed(r); },
			["Home/GetOtherHomeInfo.php"] = OtherHomeInfo,
			["Home/GetOtherMonsterList.php"] = r => Other(r, "user_id").Monsters.Where(m => (int)m["home_flag"] == 1),
			["Storage/GetItemNum.php"] = r => r.Store.ItemNum(r.User),
			// own monsters (AppWebUserOwnMonster)
			["UserOwnMonster/GetUserOwnMonsterList.php"] = r => new { own_monster = r.User.Monsters },
			["UserOwnMonster/ChangeMonsterLock.php"] = r => Set(Mon(r, "ID"), "is_lock", r.Int("Lock")),
			["UserOwnMonster/ChangeHomeAsign.php"] = r => Set(Mon(r, "ID"), "home_flag", r.Int("InOut") == 1 ? 1 : 0),
			["UserOwnMonster/SetFriendSupporter.php"] = SetSupporter,
			["UserOwnMonster/ChangeEquips.php"] = ChangeEquips,
			["UserOwnMonster/RemoveEquip.php"] = r => RemoveEquips(r, r.Int("Area")),
			["UserOwnMonster/RemoveAllEquip.php"] = r => RemoveEquips(r, -1),
			["UserOwnMonster/FusionExpUp.php"] = r => Fusion(r, false),
			["UserOwnMonster/FusionMaxLevelUp.php"] = r => Fusion(r, true),
			// items and storage
			["Item/GetUserItemList2.php"] = r => new { a = r.User.Items.Select(i => i.Id), b = r.User.Items.Select(i => i.ItemId), c = r.User.Items.Select(i => i.Flag) },
			["Item/ChangeUserItemLock.php"] = ItemLock,
			["Item/GetUserItemList_Act.php"] = r => ItemCounts(r, 2, 3),
			["Item/GetUserItemList_HP.php"] = r => ItemCounts(r, 2, 2),
			["Item/GetUserItemList_Continue.php"] = r => ItemCounts(r, 2, 6),
			["Item/GetUserItemList_Summon.php"] = r => ItemCounts(r, 2, 5),
			["Item/GetUserItemList_Food.php"] = r => ItemCounts(r, 3, -1),
			["Item/GetUserItemList_EventBattle.php"] = r => ItemCounts(r, 2, 0).Concat(ItemCounts(r, 2, 1)),
			["Storage/SellItem.php"] = SellItems,
			["Storage/SellMonster.php"] = SellMonsters,
			["Storage/UseItem.php"] = r => UseItem(r, false),
			["Storage/UseSkillbook.php"] = r => UseItem(r, true),
			["Shop/BuyShopContents.php"] = BuyShopContents,
			["ItemExchange/RequestItemExchange.php"] = ItemExchange,
			// friends, profiles, other players
			["Friend/GetFriendList.php"] = r => FriendPairs(r.Store.FindUser(r.Int("user_id", -1)) ?? r.User),
			["Friend/AddFriend.php"] = AddFriend,
			["Friend/RemoveFriend.php"] = r => { int o = r.Int("friend_user_id"); r.User.Friends.Remove(o); r.Store.FindUser(o)?.Friends.Remove(r.User.Id); return 1; },
			["FriendRequest/SendFriendRequest.php"] = r => { User o = Other(r, "to"); if (!o.Friends.Contains(r.User.Id)) o.Requests.Add(r.User.Id); return 1; },
			["FriendRequest/DeleteFriendRequest.php"] = r => { r.User.Requests.Remove(r.Int("friend_user_id")); return 1; },
			["Profile/GetProfile.php"] = r => Profile(r.Store, Other(r, "user_id")),
			["Profile/GetProfileArray.php"] = r => r.Ints("id_array[]").Select(r.Store.FindUser).Where(u => u != null).Select(u => Profile(r.Store, u)),
			["Profile/GetOtherProfileArray.php"] = r => r.Store.Users.Where(u => u != r.User).Take(r.Int("num", 10)).Select(u => Profile(r.Store, u)),
			["Profile/GetByName.php"] = r => r.Store.Users.Where(u => u != r.User && u.Name.Contains(r.Str("name"), StringComparison.OrdinalIgnoreCase)).Select(u => Profile(r.Store, u)),
			["Profile/ChangeProfileName.php"] = r => { r.User.Name = r.Str("name"); r.User.Gender = r.Int("gender"); return Profile(r.Store, r.User); },
			["HappyBell/SendHappyBell.php"] = HappyBell,
			["Mobage/blacklist_check.php"] = r => r.Store.FindUser(r.Int("user_id", -1))?.Blocks.Contains(r.Int("target_id", -1)) == true ? 999 : 404,	// 999: user_id has blocked target_id, 404: not on the black list
			["Mobage/textdata_get_ownerid.php"] = BoardEntries,
			["Mobage/textdata_create_entry.php"] = BoardPost,	// for the platform's text-data stand-in
			["Yale/SendYale.php"] = SendYell,
			["Invite/InviteFromID.php"] = r => r.Store.FindUser(r.Int("user_id", -1)) is User o && o != r.User && Invited(r.User, o) ? new { error = 0, msg = "" }
				: new { error = 1, msg = "No such user, or an inviter was named already." },
			["Invite/EntryInvite.php"] = EntryInvite,
			["Invite/InviteSelect.php"] = r => { User o = Other(r, "from_user_id"); Invited(r.User, o); return new { invite_msg = "Thank you for joining through " + o.Name + "'s invitation." }; },
			["ReviewBonus/SendReviewBonus.php"] = SendReview,
			// info box
			["Present/GetPresentListPage.php"] = r => PresentPage(r.User, r.Int("page")),
			["Home/GetCommunityNewsList.php"] = r => r.User.History,
			["Present/ReceivePresentPage.php"] = ReceivePresent,
			["Present/ReceivePresentAll.php"] = ReceiveAllPresents,
			["Tutorial/ReceiveBonus.php"] = TutorialBonus,
			// quests, exploration, battle
			["Quest/GetQuestDataTbl.php"] = r => Part(r, "QuestData"),
			["Quest/GetQuestAreaTbl.php"] = r => Part(r, "AreaData"),
			["Quest/GetQuestEnemyLvTbl.php"] = r => Part(r, "EnemyLvTbl"),
			["Quest/GetQuestStaminaTbl.php"] = r => Part(r, "StaminaTbl"),
			["Quest/GetTrapTbl.php"] = r => Part(r, "TrapData"),
			["Quest/GetQuestMonsterOwnIDTbl.php"] = r => OwnIds(r.User),
			["Quest/QuestSelectInitData.php"] = QuestSelectInit,
			["Quest/SetPartyDataFromQuestSetting.php"] = SetParty,
			["Quest/SetQuestFriendMonster.php"] = SetFriendMonsters,
			["Quest/GetSupporterMonsInfo.php"] = r => Supporters(r, false),
			["Quest/GetQuestFriendOwnMainMonsterInfo.php"] = r => Supporters(r, true),
			["ListQuestUser.php"] = QuestUsers,
			["Quest/StartQuest2.php"] = StartQuest,
			["Quest/RestartQuest.php"] = StartQuest,
			["Quest/GetQuestResumeData.php"] = r => r.User.QuestPlace < 0 ? "null" : Resume(r.User),
			["Quest/ClearQuestResumeData.php"] = r => { if (r.Int("game_over") == 1) r.User.QuestGameOver = 1; else r.User.QuestPlace = -1; return PlayerStatus(r); },
			["Quest/UseQuestItemHP.php"] = r => { UseFirst(r, 2, 2); Heal(r.User, PartyState(r.User).HP); return QuestState(r.User); },
			["Quest/GetEventBattleReqNum.php"] = r => Offers(r).Count(x => x.OwnerId != r.User.Id && x.State == 0),	// raids asking the user for help
			["Quest/GetUserQuestGetItem.php"] = r => r.User.QuestItems.GroupBy(i => i).Select(g => new { item_id = g.Key, num = g.Count() }),
			["Quest/SetQuestComplete.php"] = r => QuestComplete(r, false),
			["Quest/AchieveQuest.php"] = r => QuestComplete(r, true),
			["Quest/PraiseMonster.php"] = Praise,
			["Tansaku/Start.php"] = r => Step(r, null),
			["Tansaku/GetNext.php"] = r => Step(r, Point(r)),
			["Tansaku/TansakuGetNextPointType.php"] = r => new { event_id = Point(r) == null ? 100 : (int)Point(r)["event"], val_0 = 0, val_1 = 1, val_2 = 0 },
			["Tansaku/Continue.php"] = r => { r.User.QuestGameOver = 0; Heal(r.User, PartyState(r.User).HP); return new { resume_data = Resume(r.User), status_now = QuestState(r.User), check = 0 }; },
			["Battle/GetMonsterData.php"] = BattleMonsters,
			["Battle/GetEventBattleMonster.php"] = r => BattleMonsters(r, EventMembers(r.User)),
			["Battle/CheckContinue.php"] = r => new { IsContinue = ItemCounts(r, 2, 6).Any() && UseFirst(r, 2, 6) != null ? 1 : 0 },	// one continue stone is used
			["Battle/GetBattleKey.php"] = r => new { SaveKey = r.User.Id, LoadKey = r.User.Id },
			["Battle/DeleteBattleKey.php"] = r => 1,
			["SaveBattleLog.php"] = r => "ok",
			// craft
			["Craft/GetCraftInfo.php"] = CraftInfo,
			["Craft/GetCraftTime.php"] = r => CraftTime(r.User),
			["Craft/StartCraftEquip.php"] = StartCraft,
			["Craft/CraftAddMaterialArray.php"] = CraftAddMaterials,
			["Craft/CancelCraftEquip.php"] = r => { r.User.Craft = null; return 1; },
			["Craft/ForceComplete.php"] = r => { if (r.User.Craft == null || !Paid(r)) return 0; r.User.Craft["End"] = Now(); return 1; },
			// summons
			["MonsterSlot/GetSummonInfo.php"] = SummonInfo,
			["MonsterSlot/GetStorageData.php"] = r => Storage(r),
			["MonsterSlot/CallMonsterSlot.php"] = Summon,
			["MonsterSlot/CallBoxSummon.php"] = BoxSummon,
			["MonsterSlot/CallBoxSummonReset.php"] = BoxSummonReset,
			["MonsterSlot/CheckSummonLog.php"] = r => 1,
			["MonsterSlot/CheckSetSummonLog.php"] = r => 1,
			// event battle, rankings
			["EventBattle/GetNowEventID.php"] = NowEventId,
			["EventBattle/GetEventData.php"] = EventData,
			["EventBattle/GetOfferList.php"] = OfferList,
			["EventBattle/GetEventInfo.php"] = EventInfo,
			["EventBattle/GetUserList.php"] = r => Guests(r, false),
			["EventBattle/GetUserListFromFriend_Select.php"] = r => Guests(r, true),
			["EventBattle/AddGuest.php"] = r => AddGuests(r, false),
			["EventBattle/AddGuest_Select.php"] = r => AddGuests(r, true),
			["EventBattle/ChangeOwnerPlan.php"] = r => { OwnRaid(r).Plan = r.Int("Plan"); return 1; },
			["EventBattle/ChangeGuestPlan.php"] = GuestPlan,
			["EventBattle/UseHorn.php"] = UseHorn,
			["EventBattle/UseBattlePot.php"] = UseBattlePot,
			["EventBattle/ReportEventBattle.php"] = Report,
			["EventBattle/RequestBattleStart.php"] = r => BattleStart(r, false),
			["EventBattle/RequestBattleStartFullPower.php"] = r => BattleStart(r, true),
			["EventBattle/GetParty.php"] = r => EventParty(r.User),
			["EventBattle/SetParty.php"] = SetEventParty,
			["EventBattle/AutoCreateParty.php"] = AutoEventParty,
			["Ranking/GetRanking.php"] = Ranking,
			["Ranking/GetRankingInfo.php"] = RankingInfo,
			["Ranking/GetTargetAward.php"] = r => TargetAwards(r),
			["Ranking/ReceiptTargetAward.php"] = ReceiptAward,
		};

		/// <summary>Scripts called before login, or by the platform (its purchase steps, its text data), with no login key.</summary>
		public static bool WithoutLogin(string path)
		{
			return path == "login.php" || path == "GetParamVersion.php" || path.StartsWith("TemporaryUser/") || path.StartsWith("AssetBundleResourceInfo/")
				|| path.StartsWith("Mobage/request_") || path == "Mobage/textdata_create_entry.php" || path.StartsWith("Test/");
		}

		/// <summary>The reply text, or null for a path the server does not hold.</summary>
		public static string Answer(Request r)
		{
			if (!s_Table.TryGetValue(r.Path, out Func<Request, object> handler)) return r.Store.Fixed(r.Path);
			User u = r.User;
			if (u != null) r.Store.Recover(u);
			object o = handler(r);
			if (u != null && r.Store.Setting("lesson_done_by")[r.Path] is JsonNode lesson && u.Tutorial[(int)lesson] == '0')
				u.Tutorial = Mark(u.Tutorial, (int)lesson, '1');		// the lesson this request finishes waits for its bonus
			if (u != null && r.Store.Setting("intro_seq_steps")[u.IntroSeq.ToString()] is JsonArray step && (string)step[0] == r.Path)
				u.IntroSeq = (int)step[1];		// the guided intro's step this request finishes (IntroSequence numbers)
			return o as string ?? JsonSerializer.Serialize(o);
		}

		// ---- helpers
		static string Fixed(Request r) { return r.Store.Fixed(r.Path); }
		static JsonNode Part(Request r, string name) { return r.Store.Table("Quest/GetQuestData.php")[name]; }
		static JsonNode Fill(Request r, Action<JsonNode> fill) { JsonNode n = r.Store.Table(r.Path); fill(n); return n; }
		static int Now() { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
		static bool Paid(Request r) { string t = r.Str("transactionId", null); return t != null && Server.IsPaidTransaction(t); }

		static User Other(Request r, string field)
		{
			return r.Store.FindUser(r.Int(field, -1)) ?? throw new ArgumentException("no user " + r.Str(field));
		}

		static JsonObject Mon(Request r, string field)
		{
			return r.User.Monster(r.Int(field, -1)) ?? throw new ArgumentException("no own monster " + r.Str(field));
		}

		static int Set(JsonObject m, string key, int value) { m[key] = value; return 1; }
		static string Mark(string s, int i, char c) { return s.Remove(i, 1).Insert(i, c.ToString()); }

		static JsonObject Main(User u) { return u.Monster(u.Party[0]) ?? u.Monsters.FirstOrDefault(); }

		static object Profile(Store s, User u)
		{
			JsonObject m = Main(u);
			JsonObject md = m == null ? null : s.MonsterData((int)m["type"]);
			return new { user_id = u.Id, platform_id = u.Id, is_temp = 0, name = u.Name, gender = u.Gender, rank = u.Rank,
				monster_name = (string)md?["Name"] ?? "", monster_rank = (int?)md?["Rarity"] ?? 0, monster_info = m };
		}

		static object OwnIds(User u)
		{
			return new { main = u.Party[0], suba = u.Party[1], subb = u.Party[2], frienda = u.Party[3], friendb = u.Party[4] };
		}

		record Status(int HP, int Attack, int Guard, int Critical, int Speed, int BaddyPower);

		/// <summary>The party's totals (QuestUserStatus), from the max stats of its own monsters.</summary>
		static Status PartyState(User u)
		{
			var ms = u.Party.Take(3).Select(u.Monster).Where(m => m != null).Select(m => m["state_max"]).ToList();
			int Sum(string k) { return ms.Sum(s => (int)s[k]); }
			return new Status(Sum("HP"), Sum("Attack"), Sum("Guard"), Sum("Critical"), Sum("Speed"), 0);
		}

		/// <summary>The party on a quest: its max stats with the HP it has left (full with no quest running).</summary>
		static Status QuestState(User u) { Status s = PartyState(u); return u.QuestPlace < 0 ? s : s with { HP = u.QuestHP }; }

		static void Heal(User u, int hp) { u.QuestHP = Math.Clamp(u.QuestHP + hp, 0, PartyState(u).HP); }

		static object Resume(User u)
		{
			return new { place_id = u.QuestPlace, quest_id = u.QuestPlace, quest_difficulty = u.QuestDifficulty, game_over = u.QuestGameOver, last_pos_idx = u.QuestPos,
				get_gold = 0, pass_flag = u.QuestPassed, start_target = u.QuestTarget };
		}

		static object PlayerStatus(Request r)
		{
			int hp = PartyState(r.User).HP;
			return new { info = new[] { hp, hp, 10, 300, 300 } };
		}

		static object Storage(Request r)
		{
			return new { storage_size = r.User.StorageSize, item_num = r.Store.ItemNum(r.User), summon_exec_limit = 999 };
		}

		// ---- login and home
		static object Login(Request r)
		{
			if (r.Int("user_id", -1) < 0) return "err no user id";
			User u = r.Store.Login(r.Int("user_id"), r.Str("nickname"), r.Int("gender"));
			return new { login_key = u.Key, intro_seq_state = u.IntroSeqState, own_monster = u.Monsters };
		}

		static object SelectStarter(Request r)
		{
			User u = r.User;
			if (u.IntroSeqState == 0)
			{
				JsonArray starters = r.Store.Setting("starters").AsArray();
				JsonObject m = r.Store.AddMonster(u, (int)starters[Math.Clamp(r.Int("select_idx"), 0, starters.Count - 1)] + 1, 1);	// the client's monster table row: id row + 1
				m["home_flag"] = 1;
				u.Party[0] = (int)m["id"];
				u.IntroSeqState = 1;
				u.IntroSeq = (int)r.Store.Setting("intro_seq_after_select");
			}
			return 1;
		}

		static object HomeInfo(Request r)
		{
			User u = r.User;
			JsonObject h = r.Store.Table(r.Path).AsObject();
			LoginBonus(r, h);
			int hp = PartyState(u).HP;
			JsonNode ev = r.Store.Table("GetEvent.php").AsArray().FirstOrDefault();
			(int act, int battle) remain = r.Store.Recover(u);
			var fields = new Dictionary<string, object>
			{
				["name"] = u.Name, ["rank"] = u.Rank, ["exp"] = u.RankExp, ["for_next_rank_exp"] = 100 - u.RankExp, ["rank_need_exp"] = 100,
				["act_point_remain_sec"] = remain.act, ["act_point_recv_interval"] = Store.ActPointInterval, ["btl_pt"] = BattlePoint(u, r.Store),
				["btl_pt_max"] = r.Store.BattlePointMax, ["btl_pt_remain_sec"] = remain.battle, ["btl_pt_recv_interval"] = Store.BattlePointInterval,
				["act_point"] = u.ActPoint, ["act_point_max"] = u.ActPointMax, ["total_hp"] = hp, ["total_hp_max"] = hp, ["gold"] = u.Gold,
				["home_capacity"] = u.Monsters.Where(m => (int)m["home_flag"] == 1).Sum(m => (int)m["home_cost"]), ["home_capacity_max"] = u.HomeCapacity,
				["friend_num"] = u.Friends.Count, ["friend_max"] = u.FriendMax, ["happy_bell"] = u.BellPoint,
				["item_num"] = r.Store.ItemNum(u), ["storage_size"] = u.StorageSize, ["friend_request"] = u.Requests.ToArray(),
				["ev_battle_event_data"] = ev, ["tutorial"] = u.Tutorial, ["intro_seq"] = u.IntroSeq,
				["present_num"] = u.Presents.Count, ["present_page_no"] = 0, ["present"] = PresentPage(u, 0),
				["invite_list"] = u.InvitedBy.ToArray(), ["invite_msg"] = u.InvitedBy.Count == 0 ? "" : string.Join(", ", u.InvitedBy.Select(i => r.Store.FindUser(i)?.Name)) + " invited you.",
				["quest_resume_data"] = Resume(u), ["quset_monster_own_id"] = OwnIds(u),
			};
			if (u.Craft != null) fields["craft_timer"] = CraftTime(u);
			foreach (var f in fields) h[f.Key] = JsonSerializer.SerializeToNode(f.Value);
			HomeNotices(r, h);
			u.InvitedBy.Clear();		// told once
			return h;
		}

		/// <summary>The first home of a new day (not the account's first day) gives the day's gifts and stamp into the
		/// present box and tells of them (login_present, stamp.new_day 1); the sheet shows again with new_day 0 that day.</summary>
		static void LoginBonus(Request r, JsonObject h)
		{
			User u = r.User;
			int today = Store.Today();
			bool newDay = u.BonusDay < today;
			if (newDay)
			{
				u.BonusRun = u.BonusDay == today - 1 ? u.BonusRun + 1 : 1;
				u.BonusDays++;
				u.BonusDay = today;
			}
			if (u.BonusDays == 0) return;
			JsonNode bonus = r.Store.Setting("login_bonus");
			JsonObject sheet = bonus["stamp_sheet"].DeepClone().AsObject();
			int day = (u.BonusDays - 1) % (int)sheet["sht_day_max"] + 1;
			sheet["sht_day"] = day;
			sheet["day_sum"] = u.BonusDays;
			if (newDay)
			{
				JsonArray gifts = bonus["normal"].AsArray();
				foreach (JsonNode g in gifts.Append(sheet["bonus_list"][day - 1]))
					r.Store.AddPresent(u, (int)g["type"], (int)g["item_id"], (int)g["num"], "Login bonus");
				h["login_present"] = new JsonObject { ["day_cont"] = u.BonusRun, ["day_sum"] = u.BonusDays, ["present_normal"] = gifts.DeepClone(),
					["present_cont"] = new JsonArray(), ["present_sum"] = new JsonArray(), ["limit_date"] = "2099-12-31 23:59",
					["day_cont_trg"] = 7, ["item_id_cont"] = 3330, ["bonus_type_cont"] = 0, ["day_sum_trg"] = 0 };
			}
			h["stamp"] = new JsonObject { ["new_day"] = newDay ? 1 : 0, ["stamp_data"] = sheet, ["next"] = null };
		}

		static object OtherHomeInfo(Request r)
		{
			User o = Other(r, "user_id"), me = r.User;
			return new { name = o.Name, platform_id = o.Id, rank = o.Rank, friend_num = o.Friends.Count, friend_max = o.FriendMax, gold = o.Gold, my_gold = me.Gold,
				isfriend = me.Friends.Contains(o.Id), isFriendReq = o.Requests.Contains(me.Id), ev_battle_team = -1,
				ev_battle_ranking = EventRanking(r.Store, o),
				bell_info = Bells(o, me) };
		}

		/// <summary>What the home tells of the user's invites, mail, board and raids (the raid button shows with an offer).</summary>
		static void HomeNotices(Request r, JsonObject h)
		{
			User u = r.User;
			h["invite_num"] = u.InviteNum;
			h["has_done_invited"] = u.HasDoneInvited ? 1 : 0;
			h["news_data"] = Mails(r, true);
			h["mail_list_data"] = Mails(r, false);
			h["unread_news_num"] = h["mail_list_data"].AsArray().Count(m => (int)m["Flag"] == 0);
			h["bbs_unread_num"] = u.Posts.Count(p => (int)p["writer"] != u.Id && !p.ContainsKey("read"));
			h["ev_battle_offer"] = OfferRows(r);
			h["ev_battle_ranking"] = JsonSerializer.SerializeToNode(EventRanking(r.Store, u));
		}

		/// <summary>The mail list (or the old system's news) with the user's read flags.</summary>
		static JsonArray Mails(Request r, bool news)
		{
			JsonArray list = r.Store.Table(news ? "Home/GetNewsList.php" : "Home/GetMailList.php").AsArray();
			foreach (JsonNode m in list)
				m[news ? "flag" : "Flag"] = (news ? r.User.NewsRead : r.User.MailRead).Contains(m[news ? "user_mes_id" : "ID"].ToString()) ? 1 : 0;
			return list;
		}

		static object Bells(User o, User me)
		{
			return new { point = o.BellPoint, from_you = o.Bells.Any(b => (int)b["user_id"] == me.Id) ? 1 : 0, recent_list = o.Bells };
		}

		static object HappyBell(Request r)
		{
			User o = Other(r, "to"), me = r.User;
			if (me.Gold < 100) return "err not enough gold for the bell";
			me.Gold -= 100; o.Gold += 100;		// a ring costs the sender 100 and gives the owner 100
			o.BellPoint += 100;
			int count = o.Bells.Count(b => (int)b["user_id"] == me.Id) + 1;
			o.Bells.Insert(0, new JsonObject { ["user_id"] = me.Id, ["user_name"] = me.Name, ["time_text"] = "now", ["total_cnt"] = count });
			r.Store.AddHistory(me, 3, o.Name); r.Store.AddHistory(o, 4, me.Name);
			return new { other_gold = o.Gold, my_gold = me.Gold, bell_info = Bells(o, me) };
		}

		// ---- own monsters
		static object SetSupporter(Request r)
		{
			foreach (JsonObject m in r.User.Monsters) m["friend_supporter"] = (int)m["id"] == r.Int("own_id") ? 1 : 0;
			return 1;
		}

		static readonly string[] s_Areas = { "Head", "Hand", "Leg", "Shoulder", "Body", "Opt1", "Opt2" };

		static object ChangeEquips(Request r)
		{
			JsonObject m = Mon(r, "ID");
			int n = Math.Min(r.Int("EquipNum"), s_Areas.Length);
			int[] changed = new int[n];
			for (int a = 0; a < n; a++)
			{
				Item it = r.User.Items.FirstOrDefault(i => i.Id == r.Int("Equip" + (a + 1), -1));
				int itemId = it?.ItemId ?? -1;
				if (it == null || (int)m["equip"][s_Areas[a]] == itemId) continue;	// -1: the slot is left as it is
				Unequip(r.User, m, a);
				if (it != null) { it.Flag |= 1u << 16; it.WornBy = (int)m["id"]; it.WornArea = a; m["equip"][s_Areas[a]] = itemId; }
				changed[a] = 1;
			}
			return new { EquipChangeState = changed, ItemNum = r.Store.ItemNum(r.User), StorageSize = r.User.StorageSize };
		}

		static object RemoveEquips(Request r, int area)
		{
			JsonObject m = Mon(r, "ID");
			for (int a = 0; a < s_Areas.Length; a++) if (area < 0 || a == area) Unequip(r.User, m, a);
			return new { RemoveEquip = 1, ItemNum = r.Store.ItemNum(r.User), StorageSize = r.User.StorageSize };
		}

		static void Unequip(User u, JsonObject m, int a)
		{
			Item it = u.Items.FirstOrDefault(i => i.WornBy == (int)m["id"] && i.WornArea == a);
			if (it != null) { it.Flag &= ~(1u << 16); it.WornBy = -1; }
			m["equip"][s_Areas[a]] = -1;
		}

		/// <summary>A monster leaves the user (sold, fed or crafted away): what it wears is freed. False when there is none.</summary>
		static bool RemoveMonster(User u, JsonObject m)
		{
			if (m == null) return false;
			for (int a = 0; a < s_Areas.Length; a++) Unequip(u, m, a);
			return u.Monsters.Remove(m);
		}

		static readonly string[] s_Rarities = { "C", "UC", "R", "SR", "L" };	// MonsterData.Rarity 0..4 as the tables name it

		/// <summary>The feed monsters go, each paid for in gold as FusionMain reckons it; the base gains a level (or a max
		/// level) per feed. Level and LevelUp are the level before and after, MaxLevel the added max level before.</summary>
		static object Fusion(Request r, bool maxLevel)
		{
			JsonObject b = Mon(r, "BaseID");
			JsonNode p = r.Store.Table("Monster/GetMonsterFusionParam.php");
			int feeds = 0, oldLv = (int)b["level"], oldAdd = (int)b["AddMaxLV"];
			for (int i = 1; i <= r.Int("FeedNum"); i++)
			{
				JsonObject f = r.User.Monster(r.Int("FeedID" + i, -1));
				if (!RemoveMonster(r.User, f)) continue;
				feeds++;
				double gold = (double)p[(maxLevel ? "MaxLevelUpGoldRarity" : "ExpUpGoldRarity") + s_Rarities[(int)r.Store.MonsterData((int)f["type"])["Rarity"]]];
				r.User.Gold -= (int)Math.Ceiling(maxLevel ? (gold + gold * oldAdd / (double)p["MaxLevelUpGoldAdd"]) * (double)p["MaxLevelUpGoldRate"] : gold * (double)p["ExpUpGoldRate"]);
			}
			if (maxLevel) { b["MaxLV"] = (int)b["MaxLV"] + feeds; b["AddMaxLV"] = oldAdd + feeds; }
			b["FusionCount"] = (int)b["FusionCount"] + 1;
			r.Store.SetLevel(b, maxLevel ? oldLv : oldLv + feeds);
			JsonNode s = b["state_max"];
			return new { Success = feeds > 0, Check = true, Code = 0, Level = oldLv, LevelUp = (int)b["level"], MaxLevel = oldAdd,
				MaxLevelUp = feeds, HP = (int)s["HP"], Attack = (int)s["Attack"], Guard = (int)s["Guard"], Critical = (int)s["Critical"], Speed = (int)s["Speed"] };
		}

		// ---- items
		static object ItemLock(Request r)
		{
			Item it = r.User.Items.FirstOrDefault(i => i.Id == r.Int("ID")) ?? throw new ArgumentException("no item");
			if (r.Int("Lock") == 1) it.Flag |= 1; else it.Flag &= ~1u;
			return r.Int("Lock");
		}

		/// <summary>[item id, count, ...] of the user's items of one type (2 other, 3 food) and Other sub-type (-1: any).</summary>
		static IEnumerable<int> ItemCounts(Request r, int itemType, int otherType)
		{
			return r.User.Items.GroupBy(i => i.ItemId).Where(g =>
			{
				JsonObject b = r.Store.ItemBase(g.Key);
				return b != null && (int)b["ItemType"] == itemType && (otherType < 0 || (int)r.Store.ItemDetail(g.Key)["Type"] == otherType);
			}).SelectMany(g => new[] { g.Key, g.Count() }).ToList();
		}

		static Item UseFirst(Request r, int itemType, int otherType)
		{
			List<int> counts = ItemCounts(r, itemType, otherType).ToList();
			if (counts.Count == 0) throw new ArgumentException("no such item");
			Item it = r.User.Items.First(i => i.ItemId == counts[0]);
			r.User.Items.Remove(it);
			return it;
		}

		static object SellItems(Request r)
		{
			foreach (int id in r.Ints("ids[]"))
			{
				Item it = r.User.Items.FirstOrDefault(i => i.Id == id && (i.Flag & 1) == 0);
				if (it == null) continue;
				r.User.Items.Remove(it);
				r.User.Gold += (int)r.Store.ItemBase(it.ItemId)["SalePrice"];
			}
			return 1;
		}

		static object SellMonsters(Request r)
		{
			int[] ids = r.Ints("own_ids[]").Concat(r.Ints("own_id")).ToArray();
			foreach (int id in ids)
			{
				JsonObject m = r.User.Monster(id);
				if (m == null || (int)m["is_lock"] == 1 || r.User.Party.Contains(id)) continue;
				RemoveMonster(r.User, m);
				r.User.Gold += (int)r.Store.MonsterData((int)m["type"])["SalePrice"];
			}
			return 1;
		}

		/// <summary>Uses one item (a skill book on a monster); the reply is the message the storage shows.</summary>
		static object UseItem(Request r, bool skillBook)
		{
			Item it = r.User.Items.FirstOrDefault(i => i.Id == r.Int("id")) ?? throw new ArgumentException("no item");
			JsonObject o = r.Store.ItemDetail(it.ItemId);
			string name = (string)r.Store.ItemBase(it.ItemId)["Name"];
			r.User.Items.Remove(it);
			if (skillBook && Mon(r, "own_id")[r.Int("forget_skill_is_btl") == 1 ? "passive_btl" : "passive_adv"] is JsonArray skills)	// the forget book
				skills.Remove(skills.FirstOrDefault(k => (int)k["SkillID"] == r.Int("forget_skill_id", -1)));
			if (skillBook) return name + " was used.";
			if (o != null && (int)o["Type"] == 3) r.User.ActPoint = r.User.ActPointMax;
			if (o != null && (int)o["Type"] == 7) r.User.StorageSize += 10;
			if (o != null && (int)o["Type"] == 8) r.User.FriendMax += 5;
			if (o != null && (int)o["Type"] == 9) r.User.HomeCapacity += 5;
			return name + " was used.";
		}

		/// <summary>A paid purchase: granted only when the platform bank says the transaction is paid (-100: purchase error).</summary>
		static object BuyShopContents(Request r)
		{
			if (!Paid(r)) return -100;
			JsonNode c = r.Store.Table("Shop/GetShopContentsVer2.php")["Contents"].AsArray().FirstOrDefault(x => (int)x["id"] == r.Int("contents_id"));
			if (c == null) return -101;
			for (int n = 0; n < Math.Max(1, r.Int("num")); n++)
				foreach (JsonNode id in c["item_tbl"].AsArray()) r.Store.AddItem(r.User, (int)id);
			return 0;
		}

		static object ItemExchange(Request r)
		{
			JsonNode ex = r.Store.Table("ItemExchange/GetItemExchangeInfo.php")["data"].AsArray().FirstOrDefault(x => (int)x["id"] == r.Int("id") && (int)x["event_id"] == r.Int("event_id"));
			if (ex == null) return "NG";		// not an exchange of the running event
			int[] pay = ex["pay"].AsArray().Select(p => (int)p).ToArray();
			User u = r.User;
			for (int i = 0; i + 2 < pay.Length; i += 3)		// (type, id, num): 0 item, 1 gold, 3 summon points; id < 0: unused
			{
				if (pay[i + 1] < 0) continue;
				bool ok = pay[i] == 0 ? u.Items.Count(x => x.ItemId == pay[i + 1] && (x.Flag & 1) == 0) >= pay[i + 2]
					: pay[i] == 1 ? u.Gold >= pay[i + 2] : pay[i] != 3 || u.SummonPoint >= pay[i + 2];
				if (!ok) return "ERROR";
			}
			for (int i = 0; i + 2 < pay.Length; i += 3)
			{
				if (pay[i + 1] < 0) continue;
				if (pay[i] == 0)
					foreach (Item x in u.Items.Where(x => x.ItemId == pay[i + 1] && (x.Flag & 1) == 0).Take(pay[i + 2]).ToList()) u.Items.Remove(x);
				if (pay[i] == 1) u.Gold -= pay[i + 2];
				if (pay[i] == 3) u.SummonPoint -= pay[i + 2];
			}
			r.Store.Grant(u, (int)ex["get_item_type"], (int)ex["get_item_id"], (int)ex["get_item_num"]);
			return "OK";
		}

		// ---- friends and the bulletin board
		static object FriendPairs(User u) { return u.Friends.Select(f => new { user_id_a = u.Id, user_id_b = f }); }

		static object AddFriend(Request r)
		{
			int other = r.Int("friend_user_id");
			User o = r.Store.FindUser(other);
			if (o == null || r.User.Friends.Count >= r.User.FriendMax || o.Friends.Count >= o.FriendMax) return new object[0];
			r.Store.MakeFriends(r.User, other);
			r.Store.AddHistory(r.User, 0, r.Store.FindUser(other).Name); r.Store.AddHistory(r.Store.FindUser(other), 0, r.User.Name);
			return FriendPairs(r.User);
		}

		static object BoardEntries(Request r)
		{
			User owner = Other(r, "owner_id");
			if (r.Int("startIndex") < 1) return "error";		// the platform's entry index starts at 1
			if (owner == r.User) foreach (JsonObject p in owner.Posts) p["read"] = 1;
			return owner.Posts.Skip(r.Int("startIndex") - 1).Take(r.Int("count", 15)).Select(p => new
			{
				text = (string)p["text"], writerId = (int)p["writer"], writerName = (string)p["name"], ud = (string)p["date"],
				isfriend = r.User.Friends.Contains((int)p["writer"]) ? 1 : 0,
			});
		}

		static object BoardPost(Request r)
		{
			User owner = Other(r, "owner_id");
			User writer = Other(r, "writer_id");
			owner.Posts.Insert(0, new JsonObject { ["text"] = r.Str("data"), ["writer"] = writer.Id, ["name"] = writer.Name, ["date"] = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm") });
			return "ok";
		}

		// ---- presents and tutorial bonuses
		/// <summary>One page of the present box (InfoBoxPresentPage.BY_PAGE_NUM a page).</summary>
		static List<JsonObject> PresentPage(User u, int page) { return u.Presents.Skip(Math.Max(0, page) * 6).Take(6).ToList(); }

		static object ReceivePresent(Request r)
		{
			JsonObject p = r.User.Presents.FirstOrDefault(x => (int)x["id"] == r.Int("id"));
			if (p != null)
			{
				r.User.Presents.Remove(p);
				r.Store.Grant(r.User, (int)p["type"], (int)p["item_id"], (int)p["num"]);
			}
			int page = Math.Min(r.Int("page"), Math.Max(0, (r.User.Presents.Count - 1) / 6));	// the last page left when that page is emptied
			return new { present = PresentPage(r.User, page), present_num = r.User.Presents.Count, page_no = page };
		}

		static object ReceiveAllPresents(Request r)
		{
			List<JsonObject> all = r.User.Presents.ToList();
			int before = r.Store.ItemNum(r.User);
			r.User.Presents.Clear();
			foreach (JsonObject p in all) r.Store.Grant(r.User, (int)p["type"], (int)p["item_id"], (int)p["num"]);
			return new { gold = all.Where(p => (int)p["type"] == 1).Sum(p => (int)p["num"]), item_num = r.Store.ItemNum(r.User) - before,
				monster = all.Any(p => (int)p["type"] == 2) ? 1 : 0, present = new object[0], present_num = 0, page_no = 0 };
		}

		/// <summary>The platform inviter's picks: each one that plays is told who invited them. Only a platform user can invite.</summary>
		static object EntryInvite(Request r)
		{
			if (r.Int("ACLPID") <= 0) return "err not signed in to the platform";
			foreach (int id in r.Ints("ids[]"))
			{
				User o = r.Store.FindUser(id);
				if (o == null || o == r.User || o.InvitedBy.Contains(r.User.Id)) continue;
				o.InvitedBy.Add(r.User.Id);
				r.Store.AddHistory(o, 5, r.User.Name);
			}
			return 1;
		}

		/// <summary>The user names its inviter, once: the inviter's count of invited players rises.</summary>
		static bool Invited(User u, User inviter)
		{
			if (u.HasDoneInvited) return false;
			u.HasDoneInvited = true;
			inviter.InviteNum++;
			return true;
		}

		/// <summary>A yell (five between quest starts), kept in both players' community history.</summary>
		static object SendYell(Request r)
		{
			User o = Other(r, "to_user_id");
			if (r.User.Yells.Count >= 5) return "err no yells left";
			r.User.Yells.Add(o.Id);
			r.Store.AddHistory(r.User, 1, o.Name); r.Store.AddHistory(o, 2, r.User.Name);
			return 1;
		}

		static object TutorialBonus(Request r)
		{
			int id = r.Int("tutorial_id", -1);
			JsonNode t = r.Store.Table("Tutorial/TutorialData.php").AsArray().FirstOrDefault(x => (int)x["id"] == id);
			User u = r.User;
			if (t != null && id < u.Tutorial.Length && u.Tutorial[id] == '1')
			{
				int[] presentType = { -1, 2, 1, 3, 0 };		// TutorialData.Bonus -> PresentData.Type
				int bt = (int)t["bonus_type"];
				if (bt > 0 && bt < presentType.Length) r.Store.AddPresent(u, presentType[bt], (int)t["bonus_id"], (int)t["bonus_num"], (string)t["title_text"]);
				u.Tutorial = Mark(u.Tutorial, id, '2');
			}
			return new { present = PresentPage(u, 0), present_num = u.Presents.Count };
		}

		/// <summary>The store review is asked for (open_review) until it is sent; sending it gives its present once.</summary>
		static object SendReview(Request r)
		{
			JsonNode p = r.Store.Setting("review_bonus");
			if (!r.User.Reviewed) r.Store.AddPresent(r.User, (int)p["type"], (int)p["item_id"], (int)p["num"], (string)p["comment"]);
			r.User.Reviewed = true;
			return 1;
		}

		// ---- quests
		static object QuestSelectInit(Request r)
		{
			User u = r.User;
			JsonArray quests = r.Store.Table("Quest/GetQuestData.php")["QuestData"].AsArray();
			return new
			{
				act_point = new { ActPoint = u.ActPoint, ActPointMax = u.ActPointMax },
				game_status = new { gold = u.Gold, SummonPoint = u.SummonPoint, BuddyCoin = 0, home_capacity = u.HomeCapacity },
				own_monster_list = u.Monsters,
				quest_clear_info = quests.Select(q => new { quest_id = (int)q["ID"], open_lv = u.QuestClears.GetValueOrDefault((int)q["ID"], -1) + 1 }),	// the level cleared + 1
				quest_open_info = r.Store.Table("Quest/GetQuestData.php")["AreaData"].AsArray().Select(a => new { AreaId = (int)a["ID"], SP = 0,		// the levels open: one past the area's best clear
					Normal = quests.Where(q => (int)q["AreaID"] == (int)a["ID"]).Max(q => u.QuestClears.GetValueOrDefault((int)q["ID"], -1)) + 1 }),
				quest_play_num_info = u.QuestPlays.Select(p => new { quest_id = p.Key.Item1, difficulty = p.Key.Item2, play_num = p.Value }),
				map_pin_data = quests.Select((q, i) => new { PlaceID = (int)q["ID"], QuestID = (int)q["ID"], PosX = 0.2 + 0.2 * i, PosY = 0.5 }),
				lv_cap = quests.Select(q => new { data = new[] { (int)q["ID"], 3 } }),		// [quest id, difficulty cap]
				status_now = PartyState(u), status_max = PartyState(u),
				recv_timer_info = r.Store.Setting("recv_timer"),
				act_point_remain_sec = r.Store.Recover(u).act, act_point_recv_interval = Store.ActPointInterval, open_review = u.Reviewed ? 0 : 1,
			};
		}

		static object SetParty(Request r)
		{
			User u = r.User;
			int[] ids = { r.Int("main_own_id", -1), r.Int("sub_own_id_a", -1), r.Int("sub_own_id_b", -1) };
			if (ids.Any(id => id >= 0 && u.Monster(id) == null) || ids.Where(id => id >= 0).Distinct().Count() != ids.Count(id => id >= 0))
				return new { result = 0, tutorial = -1, status_now = PartyState(u), status_max = PartyState(u), recv_timer_info = r.Store.Setting("recv_timer") };
			Array.Copy(ids, u.Party, 3);
			if (r.Int("supporter", -1) >= 0) foreach (JsonObject m in u.Monsters) m["friend_supporter"] = (int)m["id"] == r.Int("supporter") ? 1 : 0;
			foreach (JsonObject m in u.Monsters) m["home_flag"] = ids.Contains((int)m["id"]) ? 1 : 0;	// as UserStatus.UpdateLocalOwnMonsterFlag
			JsonObject left = u.Monster(r.Int("equip_remove", -1));		// the own id whose equipment goes (-1: none)
			if (left != null) for (int a = 0; a < s_Areas.Length; a++) Unequip(u, left, a);
			int lesson = (int)r.Store.Setting("lesson_done_by")[r.Path];		// 1: this request finishes the party lesson (Answer marks it)
			return new { result = 1, tutorial = u.Tutorial[lesson] == '0' ? 1 : -1, status_now = PartyState(u), status_max = PartyState(u), recv_timer_info = r.Store.Setting("recv_timer") };
		}

		static object SetFriendMonsters(Request r)
		{
			r.User.Party[3] = r.Int("friend_own_id_a", -1);
			r.User.Party[4] = r.Int("friend_own_id_b", -1);
			return new { idx = -1, result = true, status_now = PartyState(r.User), status_max = PartyState(r.User), recv_timer_info = r.Store.Setting("recv_timer") };
		}

		/// <summary>Other players' main monsters offered as supporters (friends first, or only friends).</summary>
		static object Supporters(Request r, bool friendsOnly)
		{
			var list = r.Store.Users.Where(o => o != r.User && Main(o) != null && (!friendsOnly || r.User.Friends.Contains(o.Id)))
				.OrderByDescending(o => r.User.Friends.Contains(o.Id))
				.Select(o => new { info = Main(o), name = o.Name, rank = o.Rank, cool_time = 0, is_friend = r.User.Friends.Contains(o.Id) ? 1 : 0 }).ToList();
			return list.Count == 0 ? "null" : (object)list;
		}

		static object QuestUsers(Request r)
		{
			User u = r.User;
			return new
			{
				act_point = u.ActPoint, yale_rest = 5 - u.Yells.Count,
				list_data = r.Store.Users.Where(o => o != u && Main(o) != null).Take(r.Int("max", 10)).Select(o => new
				{
					user_id = o.Id, name = o.Name, level = o.Rank, friend_state = u.Friends.Contains(o.Id) ? 2 : o.Requests.Contains(u.Id) ? 1 : 0,
					yale_done = u.Yells.Contains(o.Id) ? 1 : 0, monster_name = (string)r.Store.MonsterData((int)Main(o)["type"])["Name"], monster_rank = 0, monster_info = Main(o),
				}),
			};
		}

		static object StartQuest(Request r)
		{
			User u = r.User;
			if (r.Path == "Quest/StartQuest2.php")
			{
				bool refill = r.Int("use_item") == 1;		// a stamina item fills it up first
				int stamina = Math.Max(0, Stamina(r.Store, r.Int("quest_id"), r.Int("quest_difficulty")) - u.Yells.Count);	// each yell sent lowers the cost
				if ((refill ? u.ActPointMax : u.ActPoint) < stamina) return "err not enough stamina";
				if (refill) { UseFirst(r, 2, 3); u.ActPoint = u.ActPointMax; }
				u.ActPoint -= stamina;
				u.QuestPlace = r.Int("quest_id");
				u.QuestItems.Clear();
				u.QuestDifficulty = r.Int("quest_difficulty");
				u.Yells.Clear();
				int[] ids = { r.Int("main_own_id", u.Party[0]), r.Int("sub_own_id_a", u.Party[1]), r.Int("sub_own_id_b", u.Party[2]), r.Int("friend_own_id_a", -1), r.Int("friend_own_id_b", -1) };
				if (u.Monster(ids[0]) != null) u.Party = ids;
				u.QuestHP = PartyState(u).HP;
				u.QuestPos = -1; u.QuestGameOver = 0; u.QuestTarget = false;
				u.QuestPassed = new string('0', r.Store.Table(r.Path)["Points"].AsArray().Count);
				u.QuestPlays[(u.QuestPlace, u.QuestDifficulty)] = u.QuestPlays.GetValueOrDefault((u.QuestPlace, u.QuestDifficulty)) + 1;
			}
			JsonObject t = r.Store.Table("Quest/StartQuest2.php").AsObject();
			t.Remove("Points");
			t["PartyStatus"] = JsonSerializer.SerializeToNode(new { max = PartyState(u), now = QuestState(u), buddy_exp = 0, next_level_exp = 100 });
			return t;
		}

		/// <summary>The stamina a quest costs at a difficulty: its area's stamina table (0 for an unknown quest).</summary>
		static int Stamina(Store s, int questId, int difficulty)
		{
			JsonNode t = s.Table("Quest/GetQuestData.php");
			JsonNode q = t["QuestData"].AsArray().FirstOrDefault(x => (int)x["ID"] == questId);
			JsonNode a = q == null ? null : t["AreaData"].AsArray().FirstOrDefault(x => (int)x["ID"] == (int)q["AreaID"]);
			JsonNode st = a == null ? null : t["StaminaTbl"].AsArray().FirstOrDefault(x => (int)x["TblID"] == (int)a["StaminaTblID"]);
			return st == null ? 0 : (int)st["StaminaTbl"][Math.Clamp(difficulty, 0, st["StaminaTbl"].AsArray().Count - 1)];
		}

		/// <summary>The quest map's point at PointIdx: its event (TansakuUtil.ConvertEventIDToType) and the event's options.</summary>
		static JsonNode Point(Request r)
		{
			JsonArray points = r.Store.Table("Quest/StartQuest2.php")["Points"].AsArray();
			int i = r.Int("PointIdx", -1);
			return i >= 0 && i < points.Count ? points[i] : null;
		}

		/// <summary>An exploration step (TansakuManage.EventData): the point's event; an item point's item is the user's; the enemy's
		/// blows in a fight (opt: count, win, enemy, then side, damage, critical per blow; side 1 the enemy) and a trap's or a spring's
		/// value (opt[1]) change the party's HP; the point is kept as the last one reached.</summary>
		static object Step(Request r, JsonNode point)
		{
			User u = r.User;
			int eventId = point == null ? 100 : (int)point["event"];
			int[] opt = point == null ? new int[0] : point["opt"].AsArray().Select(o => (int)o).ToArray();
			if (eventId == 103) for (int i = 0; i < opt[1]; i++) { r.Store.AddItem(r.User, opt[0]); r.User.QuestItems.Add(opt[0]); }
			if (eventId == 101) for (int i = 3; i + 2 < opt.Length; i += 3) if (opt[i] == 1) Heal(u, -opt[i + 1]);
			if (eventId == 102 || eventId == 105) Heal(u, opt[1]);
			if (point != null) { u.QuestPos = r.Int("PointIdx"); u.QuestPassed = Mark(u.QuestPassed, u.QuestPos, '1'); u.QuestTarget |= eventId == 106; }
			if (eventId == 1101 && NowEventId(r) is -1) r.Store.NewRaid(r.User);		// a raid boss met on the way: the user's own raid
			return new
			{
				Opt = opt, MapType = 0, EventID = eventId, BuddyExp = 0, NextLevelExp = 100,
				StatusNow = QuestState(r.User), StatusMax = PartyState(r.User),
				LevelUpInfo = new { AddVal_Main = new { HP = 0, Attack = 0, Guard = 0, Speed = 0, Critical = 0 }, LvUpNum_Main = 0, LvUpNum_Sub_0 = 0, LvUpNum_Sub_1 = 0, Gold = 0 },
				RecvTimerInfo = r.Store.Setting("recv_timer"), Yale = new { ItemId = -1, ItemNum = 0, Name = "" }, Check = -1,
			};
		}

		/// <summary>The quest's end: fixed rewards and rank exp, the clear level kept, the resume data cleared; the supporters come back
		/// as friend (its award, gold, is given) or guest. The HP sent (-1: a clear on the map, no battle result) is the party's.</summary>
		static object QuestComplete(Request r, bool achieve)
		{
			User u = r.User;
			if (u.QuestPlace < 0 && !achieve) return "err no quest running";	// the debug result sample (AchieveQuest) clears the resume data at the same time
			string place = "";
			JsonNode q = r.Store.Table("Quest/GetQuestData.php")["QuestData"].AsArray().FirstOrDefault(x => (int)x["ID"] == u.QuestPlace);
			if (q != null) place = (string)q["Name"];
			int hp = r.Int("quest_monster_hp", -1);
			if (hp >= 0) u.QuestHP = hp;
			Status now = QuestState(u);
			if (u.QuestPlace >= 0) u.QuestClears[u.QuestPlace] = Math.Max(u.QuestClears.GetValueOrDefault(u.QuestPlace, -1), u.QuestDifficulty);
			u.QuestPlace = -1;
			u.Gold += 100;
			u.SummonPoint += 5;
			int oldRank = u.Rank, oldExp = u.RankExp;
			u.RankExp += 10;
			if (u.RankExp >= 100) { u.Rank++; u.RankExp -= 100; }
			var battle = new { AddVal_Main = new { HP = 0, Attack = 0, Guard = 0, Speed = 0, Critical = 0 }, LvUpNum_Main = hp < 0 ? -1 : 0, LvUpNum_Sub_0 = 0, LvUpNum_Sub_1 = 0, Gold = 100 };
			if (achieve)
				return new { error = 0, chapter_id = 1, chapter_id_old = 1, bonus_exp = 10, bonus_summon_pt = 5, bonus_gold = 100, rank = u.Rank, exp = u.RankExp, for_next_rank_exp = 100 - u.RankExp,
					rank_need_exp = 100, old_rank = oldRank, old_exp = oldExp, old_for_next_rank_exp = 100 - oldExp, old_rank_need_exp = 100, act_point_gain = 0, act_point_max = u.ActPointMax,
					home_capacity_gain = 0, home_capacity_max = u.HomeCapacity, storage_gain = 0, storage_max = u.StorageSize, friend_gain = 0, friend_max = u.FriendMax,
					place_name = place, invite_friend_list = new int[0], invite_msg = "", battle_result = battle, status_now = now, status_max = PartyState(u) };
			List<User> helpers = u.Party.Skip(3).Where(id => id >= 0).Select(id => r.Store.Users.FirstOrDefault(o => o.Monster(id) != null)).Where(o => o != null && o != u).ToList();
			foreach (User o in helpers) r.Store.AddHistory(o, 6, u.Name);
			List<User> friends = helpers.Where(o => u.Friends.Contains(o.Id)).ToList(), guests = helpers.Except(friends).ToList();
			int[] award = { 1, 0, 50 };		// FriendRewardInfo: type (PresentData.Type gold), id, num
			if (friends.Count > 0) r.Store.Grant(u, award[0], award[1], award[2]);
			return new
			{
				error = 0, battle_result = battle, status_now = now, status_max = PartyState(u),
				result = new { bonus_gold = 100, bonus_exp = 10, bonus_summon_pt = 5, rank = u.Rank, for_next_rank_exp = 100 - u.RankExp, rank_need_exp = 100, old_rank = oldRank,
					old_for_next_rank_exp = 100 - oldExp, old_rank_need_exp = 100, act_point_gain = 0, act_point_max = u.ActPointMax, home_capacity_gain = 0,
					home_capacity_max = u.HomeCapacity, storage_gain = 0, storage_max = u.StorageSize, friend_gain = 0, friend_max = u.FriendMax },
				supporter = new
				{
					friend = friends.Count == 0 ? null : new { name = friends.Select(f => f.Name), info = award },
					guest = guests.Count == 0 ? null : new { name = guests.Select(g => g.Name),
						info = guests.SelectMany(g => new[] { g.Id, g.Rank, (int)Main(g)["level"], (int)Main(g)["type"], -1, -1, 0 }) },
				},
			};
		}

		static object Praise(Request r)
		{
			User u = r.User;
			Item food = u.Items.FirstOrDefault(i => i.ItemId == r.Int("item_id"));
			if (food != null) u.Items.Remove(food);
			JsonObject m = Main(u);
			int expOld = (int)m["exp"];
			if (food != null) m["exp"] = expOld + (int)r.Store.ItemDetail(food.ItemId)["Power"];	// a fed food's power becomes experience
			return new { status = PartyState(u), level_max = (int)m["level"] >= (int)m["MaxLV"], next_level_exp = 100, exp_old = expOld, exp_new = (int)m["exp"],
				cost_old = (int)m["home_cost"], cost_new = (int)m["home_cost"], recv_per = 10, favorite_rank = 0, exp_list = new[] { 0, 0, 0 } };
		}

		/// <summary>The party by position (main, sub a, sub b, friend a, friend b); an empty position has own id -1.</summary>
		static object BattleMonsters(Request r) { return BattleMonsters(r, r.User.Party); }

		static object BattleMonsters(Request r, int[] party)
		{
			User u = r.User;
			List<JsonObject> ms = new List<JsonObject>();
			List<string> owners = new List<string>();
			foreach (int id in party)
			{
				User owner = r.Store.Users.FirstOrDefault(o => o.Monster(id) != null);
				ms.Add(owner?.Monster(id) ?? new JsonObject { ["id"] = -1, ["type"] = -1, ["level"] = -1,
					["equip"] = new JsonObject { ["OwnID"] = -1, ["Head"] = -1, ["Hand"] = -1, ["Leg"] = -1, ["Shoulder"] = -1, ["Body"] = -1, ["Opt1"] = -1, ["Opt2"] = -1 } });
				owners.Add(owner?.Name ?? "");
			}
			JsonObject t = r.Store.Table("Battle/GetMonsterData.php").AsObject();
			t["NowState"] = JsonSerializer.SerializeToNode(QuestState(u));
			t["Monster"] = JsonSerializer.SerializeToNode(ms);
			t["Owner"] = JsonSerializer.SerializeToNode(owners);
			t["SkillData"] = r.Store.Table("Skill/GetSkillTbl.php");
			t["PassiveSkillData"] = r.Store.Table("Skill/GetPassiveBtlSkillTbl.php");
			return t;
		}

		// ---- craft
		static object CraftTime(User u)
		{
			JsonObject c = u.Craft;
			if (c == null || (int)c["End"] == 0) return new { UserID = u.Id, ItemID = -1, Enable = 0, StartTime = 0, EndTime = 0, Complete = 0, RemainingTime = 0, ForceCompleteCost = 0, ForceCompleteItemCode = "" };
			int left = Math.Max(0, (int)c["End"] - Now());
			return new { UserID = u.Id, ItemID = (int)c["ItemID"], Enable = 1, StartTime = (int)c["Start"], EndTime = (int)c["End"], Complete = left == 0 ? 1 : 0,
				RemainingTime = left, ForceCompleteCost = 100, ForceCompleteItemCode = "craft_force_complete" };
		}

		/// <summary>A finished craft is handed over (the item added) when the info is next read. Its timer (End) runs only
		/// once the materials have made its base.</summary>
		static object CraftInfo(Request r)
		{
			User u = r.User;
			JsonObject t = r.Store.Table(r.Path).AsObject();
			t["TimeData"] = JsonSerializer.SerializeToNode(CraftTime(u));
			if (u.Craft != null && 0 < (int)u.Craft["End"] && (int)u.Craft["End"] <= Now())
			{
				r.Store.AddItem(u, (int)u.Craft["ItemID"]);
				u.CraftDone.Add((int)u.Craft["ItemID"]);
				u.Craft = null;
			}
			t["Equip"] = u.Craft == null ? new JsonArray() : new JsonArray(new JsonObject
			{
				["UserID"] = u.Id, ["EquipArea"] = (int)u.Craft["EquipArea"], ["ItemID"] = (int)u.Craft["ItemID"], ["Mat1"] = (int)u.Craft["Mat1"], ["Mat2"] = (int)u.Craft["Mat2"], ["Mat3"] = (int)u.Craft["Mat3"],
				["SplItemNum1"] = 0, ["SplItemNum2"] = 0, ["SplItemNum3"] = 0, ["SplItemNum4"] = 0, ["SplItemNum5"] = 0,
				["SplMonsterNum1"] = 0, ["SplMonsterNum2"] = 0, ["SplMonsterNum3"] = 0, ["SplMonsterNum4"] = 0, ["SplMonsterNum5"] = 0,
			});
			t["DoneList"] = JsonSerializer.SerializeToNode(u.CraftDone);
			t["Jewelry"] = u.Gold;
			return t;
		}

		/// <summary>Replies AppWebCraft.eCraftStart: 0 started, 1 not enough gold, 5 a craft is already running.</summary>
		static object StartCraft(Request r)
		{
			User u = r.User;
			// EquipID is the equip table's id (NewCraftMain sends ItemEquip.Base.EquipID); the craft holds the item id
			int id = (int?)r.Store.Table("Item/GetItemBaseTbl.php").AsArray().FirstOrDefault(x => (int)x["ItemType"] == 0 && (int)x["ItemTypeID"] == r.Int("EquipID"))?["ItemID"] ?? -1;
			JsonObject b = r.Store.ItemBase(id);
			JsonObject e = b != null && (int)b["ItemType"] == 0 ? r.Store.ItemDetail(id) : null;
			if (e == null) return "err no such equipment";
			if (u.Craft != null) return 5;
			if (u.Gold < (int)e["Gold"]) return 1;
			u.Gold -= (int)e["Gold"];
			u.Craft = new JsonObject { ["ItemID"] = id, ["EquipArea"] = (int)e["EquipArea"], ["Start"] = 0, ["End"] = 0, ["Mat1"] = 0, ["Mat2"] = 0, ["Mat3"] = 0 };
			return 0;
		}

		/// <summary>Each material's points (CraftAddItemWindow.CalcMaterialPoint) go to Mat1, at MatAddGold each; once Mat1
		/// reaches the equipment's Mat1 the base is done (Result 1) and the craft's timer starts.</summary>
		static object CraftAddMaterials(Request r)
		{
			User u = r.User;
			if (u.Craft == null) return "null";
			JsonObject e = r.Store.ItemDetail((int)u.Craft["ItemID"]);
			JsonNode calc = r.Store.Table("Craft/GetCraftInfo.php")["MaterialCalcData"];
			List<object> results = new List<object>();
			foreach (JsonNode add in JsonNode.Parse(r.Str("UserItemIDList", "[]")).AsArray())
			{
				int id = (int)add["ID"], isItem = (int)add["isItem"], points;
				if (isItem == 1)
				{
					Item it = u.Items.FirstOrDefault(i => i.Id == id && (i.Flag & 1) == 0);
					JsonObject mat = it == null ? null : r.Store.ItemDetail(it.ItemId);
					if (mat == null || !mat.ContainsKey("MaterialID")) { results.Add(new { Result = 2, ID = id, isItem, AddNum = 0 }); continue; }
					u.Items.Remove(it);
					for (int k = 2; k <= 3; k++) u.Craft["Mat" + k] = (int)u.Craft["Mat" + k] + (int)mat["Mat" + k];
					points = (int)((int)mat["Mat1"] * (double)e["MaterialRateLeaf"] * (double)calc["RateLeaf"] + (int)mat["Mat2"] * (double)e["MaterialRateLeather"] * (double)calc["RateLeather"]
						+ (int)mat["Mat3"] * (double)e["MaterialRateStone"] * (double)calc["RateStone"]);
				}
				else
				{
					JsonObject m = u.Monster(id);
					if (!RemoveMonster(u, m)) { results.Add(new { Result = 2, ID = id, isItem, AddNum = 0 }); continue; }
					JsonObject md = r.Store.MonsterData((int)m["type"]);
					int rarity = (int)md["Rarity"], level = (int)m["level"];
					double mon = (int)calc["MonsterMat_" + s_Rarities[rarity]] + (int)md["RarityRank"] * Math.Pow(5, rarity + 1);
					if (level >= 2) mon += Math.Round(Math.Pow(level - 1, (double)calc["MonsterCalcVal1"] + (double)calc["MonsterCalcVal3"] * Math.Floor(level / 10.0)) + (level - 1) * (double)calc["MonsterCalcVal2"]);
					points = (int)(mon * (double)e["MaterialRateMonster"] * (double)calc["RateMonster"]);
				}
				u.Gold -= (int)e["MatAddGold"];
				u.Craft["Mat1"] = (int)u.Craft["Mat1"] + points;
				bool done = (int)u.Craft["Mat1"] >= (int)e["Mat1"];
				if (done && (int)u.Craft["End"] == 0) { u.Craft["Start"] = Now(); u.Craft["End"] = Now() + (int)e["RequiredTime"]; }
				results.Add(new { Result = done ? 1 : 0, ID = id, isItem, AddNum = points });
			}
			return results;
		}

		// ---- summons
		static JsonArray Lots(Request r) { return r.Store.Table("MonsterSlot/GetSummonInfo.php")["EnableSummonData"].AsArray(); }

		static object SummonInfo(Request r)
		{
			return Fill(r, n => { n["SummonPoint"] = r.User.SummonPoint; n["StorageData"] = JsonSerializer.SerializeToNode(Storage(r)); FillBoxes(r, n); });
		}

		/// <summary>A summon's (or box summon's) cost paid: summon points or tickets are spent here; a coin summon needs the
		/// bank's paid transaction. Null when paid, else the error reply.</summary>
		static string PaySummonCost(Request r, JsonNode lot)
		{
			User u = r.User;
			int cost = (int)lot["Cost"], costNum = (int)lot["CostNum"];
			switch ((int)lot["CostType"])
			{
			case 0:
				if (u.SummonPoint < cost) return "err not enough summon points";
				u.SummonPoint -= cost;
				break;
			case 1:
				if (!Paid(r)) return "err unpaid";
				break;
			default:
				List<Item> tickets = u.Items.Where(i => i.ItemId == cost).Take(costNum).ToList();
				if (tickets.Count < costNum) return "err not enough tickets";
				foreach (Item t in tickets) u.Items.Remove(t);
				break;
			}
			return null;
		}

		static object Summon(Request r)
		{
			User u = r.User;
			JsonNode lot = Lots(r).FirstOrDefault(l => (int)l["ID"] == r.Int("SlotType", -1));
			if (lot == null) return "err no such summon";
			string unpaid = PaySummonCost(r, lot);
			if (unpaid != null) return unpaid;
			JsonArray results = r.Store.Setting("summon_results").AsArray();
			List<object> got = new List<object>();
			for (int i = 0; i < (int)lot["SummonNum"]; i++)
			{
				JsonObject m = r.Store.AddMonster(u, (int)results[u.Summons++ % results.Count], 1);
				got.Add(new { isMonster = true, ID = (int)m["type"], MonsterData = m, ItemType = 2, Num = 1 });
			}
			return got;
		}

		// ---- event battle and rankings (raids: EventRoutes.cs)
		static JsonObject EventParty(User u)
		{
			if (u.EventParty == null)
			{
				JsonArray parties = new JsonArray();
				for (int p = 0; p < 3; p++)
					parties.Add(new JsonObject { ["Member"] = new JsonArray(Enumerable.Range(0, 10).Select(i => (JsonNode)(p == 0 && i < 3 ? u.Party[i] : -1)).ToArray()) });
				u.EventParty = new JsonObject { ["ErrorCode"] = 0, ["PosName"] = new JsonArray("Main", "Sub", "Sub", "", "", "", "", "", "", ""),
					["StateIcon"] = new JsonArray(-1, -1, -1, -1, -1, -1, -1), ["PartyList"] = parties, ["SelectPartyID"] = 0 };
			}
			JsonArray members = u.EventParty["PartyList"][(int)u.EventParty["SelectPartyID"]]["Member"].AsArray();
			List<JsonObject> ms = members.Take(3).Select(id => u.Monster((int)id)).Where(m => m != null).ToList();
			u.EventParty["State"] = new JsonObject { ["HP"] = ms.Sum(m => (int)m["state_max"]["HP"]), ["Attack"] = ms.Sum(m => (int)m["state_max"]["Attack"]),
				["Guard"] = ms.Sum(m => (int)m["state_max"]["Guard"]), ["Critical"] = ms.Sum(m => (int)m["state_max"]["Critical"]),
				["Speed"] = ms.Sum(m => (int)m["state_max"]["Speed"]), ["BaddyPower"] = 0 };
			u.EventParty["Cost"] = u.HomeCapacity;		// the cost the parties may use
			return u.EventParty;
		}

		static object SetEventParty(Request r)
		{
			JsonObject p = EventParty(r.User);
			p["PartyList"] = JsonNode.Parse(r.Str("Party"));
			p["SelectPartyID"] = r.Int("SelectPartyID");
			return EventParty(r.User);
		}

		static object AutoEventParty(Request r)
		{
			User u = r.User;
			JsonObject p = EventParty(u);
			int sel = Math.Clamp(r.Int("SelectPartyID"), 0, p["PartyList"].AsArray().Count - 1);
			int cost = 0;
			List<int> best = new List<int>();		// the highest levels that fit in the cost
			foreach (JsonObject m in u.Monsters.OrderByDescending(m => (int)m["level"]))
				if (best.Count < 3 && cost + (int)m["home_cost"] <= u.HomeCapacity) { best.Add((int)m["id"]); cost += (int)m["home_cost"]; }
			JsonArray members = p["PartyList"][sel]["Member"].AsArray();
			for (int i = 0; i < 3; i++) members[i] = i < best.Count ? best[i] : -1;
			p["SelectPartyID"] = sel;
			return EventParty(u);
		}

		/// <summary>Award states (RankingManager.TargetAwardData.eState): 0 not reached, 1 can be taken, 2 taken.
		/// TargetType 0 is reached by the user's event score, 1 by its rank.</summary>
		static JsonNode TargetAwards(Request r)
		{
			JsonNode t = r.Store.Table("Ranking/GetTargetAward.php");
			int ev = r.Int("EventID", -1), score = r.User.EventScores.GetValueOrDefault(ev), rank = RankOf(r.Store, r.User, ev);
			t["RankingScore"] = score;
			foreach (JsonNode a in t["AwardData"].AsArray())
				a["State"] = r.User.AwardsTaken.Contains((ev, (int)a["ID"])) ? 2 : ((int)a["TargetType"] == 1 ? 0 < rank && rank <= (int)a["TargetNum"] : score >= (int)a["TargetNum"]) ? 1 : 0;
			return t;
		}

		static object ReceiptAward(Request r)
		{
			JsonNode a = TargetAwards(r)["AwardData"].AsArray().FirstOrDefault(x => (int)x["ID"] == r.Int("AwardID"));
			int state = a == null ? 0 : (int)a["State"];
			if (state == 1)
			{
				r.User.AwardsTaken.Add((r.Int("EventID", -1), (int)a["ID"]));
				r.Store.Grant(r.User, (int)a["AwardType"], (int)a["AwardID"], (int)a["AwardNum"]);
			}
			return new { State = state, ExMes = "" };
		}
	}
}
