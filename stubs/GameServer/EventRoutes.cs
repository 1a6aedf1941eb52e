// Stand-in for the game's server: the event battles (raids) a user owns or is asked to help in, the battle
// points spent on them, the damage reported after each sortie and the event scores and rankings it makes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	sealed partial class User
	{
		public int BattlePointUsed;
		public readonly Dictionary<int, int> EventScores = new Dictionary<int, int>();	// event id -> damage reported
	}

	/// <summary>One raid: its boss, its owner first in the entries, then the guests.</summary>
	sealed class Raid
	{
		public int Id, EventId, OwnerId, BossId, BossLevel, BossHP, BossMaxHP, State, Plan, GuestMax, MotifId, Start, End, WinRemaining = -1;
		public readonly List<RaidEntry> Entries = new List<RaidEntry>();
		public RaidEntry Entry(int user) { return Entries.FirstOrDefault(e => e.UserId == user); }
	}

	sealed class RaidEntry
	{
		public int UserId, Plan, AttackCount, TotalDMG;
		public bool Sortie;		// a battle was started and not reported yet: the next start costs no points
	}

	sealed partial class Store
	{
		List<Raid> m_Raids;

		JsonNode Event { get { return m_Settings["event"]; } }
		public int BattlePointMax { get { return (int)Event["battle_point_max"]; } }

		static int Now() { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

		/// <summary>The first use opens the raids of the owners the settings name and gives the settings' scores.</summary>
		void SeedEvent()
		{
			if (m_Raids != null) return;
			m_Raids = new List<Raid>();
			foreach (JsonNode s in Event["scores"].AsArray()) FindUser((int)s[1]).EventScores[(int)s[0]] = (int)s[2];
			foreach (JsonNode o in Event["raid_owners"].AsArray()) NewRaid(FindUser((int)o));
		}

		/// <summary>Every raid; one past its end time without a win is lost.</summary>
		public List<Raid> Raids
		{
			get
			{
				SeedEvent();
				foreach (Raid x in m_Raids)
					if (x.State == 0 && Now() >= x.End) x.State = 2;
				return m_Raids;
			}
		}

		public Raid NewRaid(User owner)
		{
			SeedEvent();
			JsonNode t = Table("EventBattle/GetEventData.php");
			JsonNode b = t["Base"], u = t["Unique"];
			int now = Now();
			Raid x = new Raid { Id = NewId(), EventId = (int)b["EventID"], OwnerId = owner.Id, BossId = (int)b["BossID"], BossLevel = (int)u["BossLevel"],
				BossHP = (int)u["BossHP"], BossMaxHP = (int)u["BossHP"], GuestMax = (int)u["GuestMax"], MotifId = (int)u["MotifID"], Start = now, End = now + (int)b["TimeLimit"] };
			x.Entries.Add(new RaidEntry { UserId = owner.Id });
			m_Raids.Add(x);
			return x;
		}

		/// <summary>An event's entrants (those with a score), best first.</summary>
		public List<User> Entrants(int eventId)
		{
			SeedEvent();
			return Users.Where(u => u.EventScores.ContainsKey(eventId)).OrderByDescending(u => u.EventScores[eventId]).ThenBy(u => u.Id).ToList();
		}
	}

	static partial class Routes
	{
		static Raid RaidOf(Request r) { return r.Store.Raids.FirstOrDefault(x => x.Id == r.Int("DataID", -1)); }

		static Raid OwnRaid(Request r)
		{
			Raid x = RaidOf(r);
			return x != null && x.OwnerId == r.User.Id ? x : throw new ArgumentException("not the owner of raid " + r.Str("DataID"));
		}

		/// <summary>The raids shown to the user: those it owns or helps in, and those of its friends still asking for help.</summary>
		static IEnumerable<Raid> Offers(Request r)
		{
			return r.Store.Raids.Where(x => x.Entry(r.User.Id) != null || (x.State == 0 && r.User.Friends.Contains(x.OwnerId) && x.Entries.Count - 1 < x.GuestMax));
		}

		static int BattlePoint(User u, Store s) { return Math.Max(0, s.BattlePointMax - u.BattlePointUsed); }

		static object BattlePointReply(Request r)
		{
			return new { user_id = r.User.Id, point = BattlePoint(r.User, r.Store), max = r.Store.BattlePointMax, last_recover_time = 0 };
		}

		static object NowEventId(Request r)
		{
			Raid own = r.Store.Raids.LastOrDefault(x => x.OwnerId == r.User.Id && x.State == 0);
			return own == null ? -1 : own.Id;
		}

		/// <summary>EventBattleData: the template's rates with the raid's boss, state, times and entries.</summary>
		static object EventData(Request r)
		{
			Raid x = RaidOf(r);
			if (x == null) return "null";
			JsonObject t = r.Store.Table(r.Path).AsObject();
			int now = Now();
			RaidEntry me = x.Entry(r.User.Id);
			t["isRetryOK"] = me != null && me.Sortie ? 1 : 0;
			t["Base"]["ID"] = x.Id;
			t["Base"]["Rate"] = 100.0 * (x.BossMaxHP - x.BossHP) / x.BossMaxHP;
			t["Unique"] = JsonSerializer.SerializeToNode(new { ID = x.Id, UserID = x.OwnerId, EventBattleID = x.EventId, State = x.State, BossLevel = x.BossLevel, BossHP = x.BossHP,
				Plan = x.Plan, GuestNow = x.Entries.Count - 1, GuestMax = x.GuestMax, StartTime = x.Start, EndTime = x.End, RemainingTime = Math.Max(0, x.End - now),
				MotifID = x.MotifId, WinRemainingTime = x.WinRemaining });
			t["Entry"] = JsonSerializer.SerializeToNode(x.Entries.Select(e => new { DataID = x.Id, OwnerID = x.OwnerId, GuestID = e.UserId, Plan = e.Plan,
				AttackCount = e.AttackCount, TotalDMG = e.TotalDMG, GuestName = r.Store.FindUser(e.UserId).Name }));
			return t;
		}

		static object OfferList(Request r)
		{
			JsonObject t = r.Store.Table(r.Path).AsObject();
			t["OfferData"] = OfferRows(r);
			return t;
		}

		/// <summary>The offers as the lobby and the home's raid button list them (EventBattleOfferData).</summary>
		static JsonNode OfferRows(Request r)
		{
			return JsonSerializer.SerializeToNode(Offers(r).Select(x => new { DataID = x.Id, OwnerID = x.OwnerId, StartTime = x.Start,
				OwnerName = r.Store.FindUser(x.OwnerId).Name, State = x.State, isRetryOK = x.Entry(r.User.Id)?.Sortie == true ? 1 : 0, OwnerMobageID = x.OwnerId }));
		}

		/// <summary>A user's standing in the running event, as a home shows it (HomeMenuRankingInfo).</summary>
		static object EventRanking(Store s, User u)
		{
			int ev = (int)s.Table("EventBattle/GetEventInfo.php")["EventID"];
			return new { MyRank = RankOf(s, u, ev), EntryNum = s.Entrants(ev).Count, Point = u.EventScores.GetValueOrDefault(ev), UnitName = "pt" };
		}

		/// <summary>Players the raid's owner may ask for help: not in the raid yet; with select, only the owner's friends.</summary>
		static List<User> Candidates(Request r, Raid x, bool select)
		{
			User owner = r.Store.FindUser(x.OwnerId);
			return r.Store.Users.Where(o => x.Entry(o.Id) == null && Main(o) != null && (!select || owner.Friends.Contains(o.Id))).OrderBy(o => o.Id).ToList();
		}

		static object Guests(Request r, bool select)
		{
			Raid x = OwnRaid(r);
			List<User> list = Candidates(r, x, select);
			if (list.Count == 0) return "null";
			if (select)
				return list.Select(o => new { UserID = o.Id, MobageID = o.Id, MonsterID = (int)Main(o)["type"], MonsterLevel = (int)Main(o)["level"],
					BattlePoint = BattlePoint(o, r.Store), BattlePointMax = r.Store.BattlePointMax, UserName = o.Name, UserRank = o.Rank, Ranking = RankOf(r.Store, o, x.EventId) });
			return list.Select(o => new { UserID = o.Id, MobageID = o.Id, MonsterID = (int)Main(o)["type"], MonsterOPNameHead = (int)Main(o)["op_name_head"],
				MonsterOPNameTail = (int)Main(o)["op_name_tail"], MonsterEquipArray = new[] { -1, -1, -1, -1, -1, -1, -1 }, MonsterLevel = (int)Main(o)["level"], UserName = o.Name });
		}

		/// <summary>The asked players join as guests while places are free: without select the first of the list,
		/// with select the list's rows that Select[] names.</summary>
		static object AddGuests(Request r, bool select)
		{
			Raid x = OwnRaid(r);
			List<User> list = Candidates(r, x, select);
			IEnumerable<User> asked = select ? r.Ints("Select[]").Where(i => i >= 0 && i < list.Count).Select(i => list[i]) : list;
			foreach (User o in asked.Take(Math.Max(0, x.GuestMax - (x.Entries.Count - 1))))
				x.Entries.Add(new RaidEntry { UserId = o.Id });
			return 1;
		}

		static object GuestPlan(Request r)
		{
			RaidEntry e = RaidOf(r)?.Entry(r.User.Id) ?? throw new ArgumentException("not in raid " + r.Str("DataID"));
			e.Plan = r.Int("Plan");
			return 1;
		}

		/// <summary>A horn (HornType 0 horn, 1 god horn) is used up and the raid takes 10 more guests.</summary>
		static object UseHorn(Request r)
		{
			Raid x = OwnRaid(r);
			TakeItem(r.User, r.Int("HornType") == 1 ? 3001 : 3000);
			x.GuestMax += 10;
			return 1;
		}

		/// <summary>A pot (PotType 0 full, 1 petit) is used up and gives back all battle points or one.</summary>
		static object UseBattlePot(Request r)
		{
			bool petit = r.Int("PotType") == 1;
			TakeItem(r.User, petit ? 3101 : 3100);
			r.User.BattlePointUsed = petit ? Math.Max(0, r.User.BattlePointUsed - 1) : 0;
			return 1;
		}

		static void TakeItem(User u, int itemId)
		{
			Item it = u.Items.FirstOrDefault(i => i.ItemId == itemId && (i.Flag & 1) == 0) ?? throw new ArgumentException("no item " + itemId);
			u.Items.Remove(it);
		}

		/// <summary>EventBattleSettingData (ErrorCode 1 not allowed in, 2 too few battle points, 3 no such battle going on).
		/// A sortie costs a point, a full-power one all of them; one after an unreported sortie costs none.</summary>
		static object BattleStart(Request r, bool fullPower)
		{
			Raid x = RaidOf(r);
			JsonObject t = r.Store.Table("EventBattle/RequestBattleStart.php").AsObject();
			if (x == null || x.State != 0) { t["ErrorCode"] = 3; return t; }
			RaidEntry e = x.Entry(r.User.Id);
			if (e == null && !Offers(r).Contains(x)) { t["ErrorCode"] = 1; return t; }
			int cost = e != null && e.Sortie ? 0 : fullPower ? r.Store.BattlePointMax : 1;
			if (BattlePoint(r.User, r.Store) < cost) { t["ErrorCode"] = 2; return t; }
			if (e == null) x.Entries.Add(e = new RaidEntry { UserId = r.User.Id });
			r.User.BattlePointUsed += cost;
			e.Sortie = true;
			JsonNode rates = r.Store.Table("EventBattle/GetEventData.php");
			t["DataID"] = x.Id;
			t["BossID"] = x.BossId;
			t["BossHP"] = x.BossHP;
			t["BossMaxHP"] = x.BossMaxHP;
			t["BossLV"] = x.BossLevel;
			t["DmgUpRate"] = (int)rates[fullPower ? "fullPowerDmgUpRate" : "dmgUpRate"];
			t["MapMotife"] = x.MotifId;
			return t;
		}

		/// <summary>The sortie's damage: off the boss's HP (won at 0), onto the entry and the user's scores in the event and in
		/// the spot ranking of the raid's map (spot 100 + MotifID, SpotRanking/GetInfo).</summary>
		static object Report(Request r)
		{
			JsonNode rep = JsonNode.Parse(r.Str("Report", "{}"));
			Raid x = r.Store.Raids.FirstOrDefault(y => y.Id == (int)rep["DataID"]);
			RaidEntry e = x?.Entry(r.User.Id);
			if (e == null || !e.Sortie) throw new ArgumentException("no sortie to report");
			int dmg = Math.Max(0, (int)rep["DecHP"]);
			e.Sortie = false;
			e.AttackCount++;
			e.TotalDMG += dmg;
			foreach (int ev in new[] { x.EventId, 100 + x.MotifId })
				r.User.EventScores[ev] = r.User.EventScores.GetValueOrDefault(ev) + dmg;
			if (x.State == 0)
			{
				x.BossHP = Math.Max(0, x.BossHP - dmg);
				if (x.BossHP == 0) { x.State = 1; x.WinRemaining = Math.Max(0, x.End - Now()); }
			}
			return 1;
		}

		/// <summary>The event party's chosen main and subs, in the quest party's five places.</summary>
		static int[] EventMembers(User u)
		{
			JsonObject p = EventParty(u);
			JsonArray m = p["PartyList"][(int)p["SelectPartyID"]]["Member"].AsArray();
			return new[] { (int)m[0], (int)m[1], (int)m[2], -1, -1 };
		}

		static object EventInfo(Request r)
		{
			JsonObject t = r.Store.Table(r.Path).AsObject();
			int ev = (int)t["EventID"];
			List<RaidEntry> mine = r.Store.Raids.Where(x => x.EventId == ev).Select(x => x.Entry(r.User.Id)).Where(e => e != null).ToList();
			List<User> entrants = r.Store.Entrants(ev);
			int score = r.User.EventScores.GetValueOrDefault(ev);
			t["UserID"] = r.User.Id;
			t["TotalKill"] = r.Store.Raids.Count(x => x.EventId == ev && x.State == 1 && x.Entry(r.User.Id) != null);
			t["TotalDMG"] = score;
			t["TotalAtkCount"] = mine.Sum(e => e.AttackCount);
			t["MyRank"] = RankOf(r.Store, r.User, ev);
			t["EntryNum"] = entrants.Count;
			t["ViewPoint"] = score;
			return t;
		}

		/// <summary>The user's place among the event's entrants, or -1 when it has no score.</summary>
		static int RankOf(Store s, User u, int eventId) { return s.Entrants(eventId).IndexOf(u) is int i && i >= 0 ? i + 1 : -1; }

		static object RankingInfo(Request r)
		{
			int ev = r.Int("EventID", -1);
			return Fill(r, n => { n["MyRank"] = RankOf(r.Store, r.User, ev); n["EntryNum"] = r.Store.Entrants(ev).Count; });
		}

		/// <summary>DataLen rows of the event's entrants from DataHead on.</summary>
		static object Ranking(Request r)
		{
			int ev = r.Int("EventID", -1), head = Math.Max(0, r.Int("DataHead")), len = r.Int("DataLen", 100);
			return r.Store.Entrants(ev).Skip(head).Take(len).Select((u, i) =>
			{
				JsonObject m = Main(u);
				return new { Rank = head + i + 1, UserID = u.Id, Score = u.EventScores[ev], PlayerName = u.Name, PlayerRank = u.Rank, MonsterType = m == null ? 0 : (int)m["type"],
					MonsterOPHead = -1, MonsterOPTail = -1, MonsterEquip0 = -1, MonsterEquip1 = -1, MonsterEquip2 = -1, MonsterEquip3 = -1, MonsterEquip4 = -1,
					MonsterEquip5 = -1, MonsterEquip6 = -1, MobageID = u.Id, Team = -1 };
			}).ToList();
		}
	}
}
