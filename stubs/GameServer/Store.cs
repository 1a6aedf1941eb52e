// Stand-in for the game's server: its data (fixed replies and master tables read from Data/) and the
// per-user state the requests set, kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>A player: what login.php created and everything later requests set.</summary>
	sealed partial class User
	{
		public int Id;
		public string Name = "guest";
		public int Gender;
		public string Key;
		public int IntroSeqState;		// 0 until the starter monster is chosen
		public int IntroSeq;
		public int Rank = 1, Gold, SummonPoint, ActPoint, ActPointMax, HomeCapacity, StorageSize, FriendMax;
		public readonly List<JsonObject> Monsters = new List<JsonObject>();
		public int[] Party = { -1, -1, -1, -1, -1 };	// main, sub a, sub b, friend a, friend b (own ids)
		public readonly List<Item> Items = new List<Item>();
		public readonly HashSet<int> Friends = new HashSet<int>();
		public readonly HashSet<int> Requests = new HashSet<int>();	// friend requests received
		public readonly List<JsonObject> Presents = new List<JsonObject>();
		public string Tutorial = new string('0', 128);
		public int BellPoint;
		public readonly List<JsonObject> Bells = new List<JsonObject>();
		public readonly List<JsonObject> Posts = new List<JsonObject>();	// bulletin board entries on this user's board
		public readonly HashSet<int> Blocks = new HashSet<int>();		// the platform's black list: users this user has blocked
		public readonly List<JsonObject> History = new List<JsonObject>();	// community history, oldest first
		public readonly List<int> InvitedBy = new List<int>();		// inviters not yet told to this user
		public JsonObject Craft;				// the craft in progress, or null
		public readonly HashSet<int> CraftDone = new HashSet<int>();
		public JsonObject EventParty;
		public readonly HashSet<(int, int)> AwardsTaken = new HashSet<(int, int)>();	// (event id, award id)
		public int InviteNum;					// players who named this user as their inviter
		public bool HasDoneInvited;				// this user has named its inviter
		public readonly HashSet<string> MailRead = new HashSet<string>(), NewsRead = new HashSet<string>();	// ids of the mail and news read
		public int QuestPlace = -1, QuestDifficulty;
		public readonly List<int> QuestItems = new List<int>();	// items found on the current quest
		public int QuestHP, QuestPos = -1, QuestGameOver, RankExp;		// the party's HP on the quest, its last point, whether it ended in a game over; exp in this rank
		public string QuestPassed = "";				// one char per map point, '1' once stepped on
		public bool QuestTarget, Reviewed;			// the quest's target reached; the store review sent
		public readonly Dictionary<int, int> QuestClears = new Dictionary<int, int>();		// quest id -> highest difficulty cleared
		public readonly Dictionary<(int, int), int> QuestPlays = new Dictionary<(int, int), int>();	// (quest id, difficulty) -> starts
		public long ActPointTime, BattlePointTime;		// when stamina and battle points last changed (each comes back one per interval)
		public readonly List<int> Yells = new List<int>();		// users yelled at since the last quest start
		public int Summons;					// summons drawn so far (picks the next result)
		public int BonusDay = Store.Today(), BonusDays, BonusRun;	// the last day with a login bonus (none on the account's first day), days with one, days in a row

		public JsonObject Monster(int ownId) { return Monsters.FirstOrDefault(m => (int)m["id"] == ownId); }
	}

	sealed class Item
	{
		public int Id, ItemId;
		public uint Flag;		// bit 0 lock, bit 1 in a craft, bit 16 equipped
		public int WornBy = -1, WornArea;	// the own monster wearing it and the equip area
	}

	sealed partial class Store
	{
		readonly string m_Dir;
		readonly Dictionary<string, string> m_Text = new Dictionary<string, string>();
		readonly Dictionary<int, User> m_Users = new Dictionary<int, User>();
		readonly Dictionary<string, int> m_Uuids = new Dictionary<string, int>();
		readonly JsonObject m_Settings;
		public int NextLoginId = 100000;
		int m_NextId = 1000;		// own ids, user item ids and present ids: unique over all users
		public int NewId() { return m_NextId++; }
		/// <summary>The server's day number (days since 1970, UTC, moved on by Server.DayShift).</summary>
		public static int Today() { return (int)(DateTime.UtcNow.AddDays(Server.DayShift) - DateTime.UnixEpoch).TotalDays; }

		public Store(string dir)
		{
			m_Dir = dir;
			m_Settings = (JsonObject)JsonNode.Parse(File.ReadAllText(Path.Combine(dir, "settings.json")));
			foreach (JsonNode n in m_Settings["users"].AsArray())
			{
				User u = new User { Id = (int)n["id"], Name = (string)n["name"], Gender = (int)n["gender"], Rank = (int)n["rank"], Gold = (int?)n["gold"] ?? 0, IntroSeqState = 1, IntroSeq = 20000 };
				NewUserLimits(u);
				foreach (JsonNode m in n["monsters"].AsArray()) AddMonster(u, (int)m[0], (int)m[1])["home_flag"] = 1;
				foreach (JsonNode b in n["blocks"]?.AsArray() ?? new JsonArray()) u.Blocks.Add((int)b);
				u.Party[0] = (int)u.Monsters[0]["id"];
				m_Users[u.Id] = u;
			}
		}

		// ---- data files
		/// <summary>The fixed reply for a script path ("Item/GetItemBaseTbl.php"), or null.</summary>
		public string Fixed(string path)
		{
			string key = path.Substring(0, path.Length - 4);
			if (!m_Text.TryGetValue(key, out string text))
			{
				string file = Path.Combine(m_Dir, "replies", key + ".json");
				m_Text[key] = text = File.Exists(file) ? File.ReadAllText(file) : null;
			}
			return text;
		}

		/// <summary>A fresh copy of a fixed reply to fill in.</summary>
		public JsonNode Table(string path) { return JsonNode.Parse(Fixed(path)); }
		public JsonNode Setting(string name) { return m_Settings[name].DeepClone(); }

		public JsonObject MonsterData(int type)
		{
			return Table("Monster/GetMonsterTbl.php").AsArray().Cast<JsonObject>().FirstOrDefault(m => (int)m["ID"] == type);
		}

		public JsonObject ItemBase(int itemId)
		{
			return Table("Item/GetItemBaseTbl.php").AsArray().Cast<JsonObject>().FirstOrDefault(m => (int)m["ItemID"] == itemId);
		}

		/// <summary>The sub-table row of an item (equip, material, other or food), or null.</summary>
		public JsonObject ItemDetail(int itemId)
		{
			JsonObject b = ItemBase(itemId);
			if (b == null) return null;
			int tid = (int)b["ItemTypeID"];
			switch ((int)b["ItemType"])
			{
			case 0: return Table("Item/GetItemEquipTbl.php").AsArray().Cast<JsonObject>().FirstOrDefault(e => (int)e["Base"]["EquipID"] == tid)?["Base"].AsObject();
			case 1: return Table("Item/GetItemMaterialTbl.php").AsArray().Cast<JsonObject>().FirstOrDefault(e => (int)e["MaterialID"] == tid);
			case 2: return Table("Item/GetItemOtherTbl.php").AsArray().Cast<JsonObject>().FirstOrDefault(e => (int)e["OtherItemID"] == tid);
			default: return Table("Item/GetItemFoodTbl.php").AsArray().Cast<JsonObject>().FirstOrDefault(e => (int)e["FoodID"] == tid);
			}
		}

		/// <summary>Files the game downloads: version lists from www/, blank placeholders for bundles, textures and pages.</summary>
		public byte[] Download(string path, out string type)
		{
			type = "application/octet-stream";
			string file = Path.Combine(m_Dir, "www", path);
			if (!path.Contains("..") && File.Exists(file)) { type = "text/plain; charset=utf-8"; return File.ReadAllBytes(file); }
			// A bundle placeholder is more than the few bytes the loader takes for a failed download; it holds no assets.
			if (path.StartsWith("appli/bm/unity47/")) return Encoding.UTF8.GetBytes("blank asset bundle " + path);
			if (path.StartsWith("appli/bm/Texture/")) return new byte[0];
			if (path.StartsWith("appli/bm/html/")) { type = "text/html; charset=utf-8"; return Encoding.UTF8.GetBytes("<html><body></body></html>"); }
			return null;
		}

		// ---- users
		public User FindUser(int id) { return m_Users.TryGetValue(id, out User u) ? u : null; }
		public IEnumerable<User> Users { get { return m_Users.Values; } }

		/// <summary>login.php: the user with this id (created on first login) with a fresh login key.</summary>
		public User Login(int id, string name, int gender)
		{
			if (!m_Users.TryGetValue(id, out User u))
			{
				JsonNode d = m_Settings["new_user"];
				u = new User { Id = id, Gold = (int)d["gold"], SummonPoint = (int)d["summon_point"], Rank = (int)d["rank"] };
				NewUserLimits(u);
				foreach (JsonNode i in d["items"].AsArray()) AddItem(u, (int)i);
				foreach (JsonNode f in d["friends"].AsArray()) MakeFriends(u, (int)f);
				foreach (JsonNode f in d["friend_requests"].AsArray()) u.Requests.Add((int)f);
				foreach (JsonNode p in d["presents"].AsArray()) AddPresent(u, (int)p["type"], (int)p["item_id"], (int)p["num"], (string)p["comment"]);
				m_Users[id] = u;
			}
			u.Name = string.IsNullOrEmpty(name) ? u.Name : name;
			if (gender >= 0) u.Gender = gender;		// the debug logins send -1
			u.Key = Guid.NewGuid().ToString("N");
			return u;
		}

		/// <summary>A new user's stamina and limits (settings new_user).</summary>
		void NewUserLimits(User u)
		{
			JsonNode d = m_Settings["new_user"];
			u.ActPoint = (int)d["act_point"]; u.ActPointMax = (int)d["act_point_max"];
			u.HomeCapacity = (int)d["home_capacity"]; u.StorageSize = (int)d["storage_size"]; u.FriendMax = (int)d["friend_max"];
		}

		public const int ActPointInterval = 300, BattlePointInterval = 1800;	// seconds a point takes to come back (the home info's recv intervals)

		/// <summary>Stamina and battle points come back one per interval since their last change; the seconds to the next point
		/// of each (0 when full).</summary>
		public (int act, int battle) Recover(User u)
		{
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			int Step(ref long time, int interval, bool full, Action<int> add)
			{
				if (full) { time = now; return 0; }		// the clock starts at the first change from full
				int n = (int)((now - time) / interval);
				add(n);
				time += (long)n * interval;
				return (int)(time + interval - now);
			}
			int act = Step(ref u.ActPointTime, ActPointInterval, u.ActPoint >= u.ActPointMax, n => u.ActPoint = Math.Min(u.ActPointMax, u.ActPoint + n));
			int battle = Step(ref u.BattlePointTime, BattlePointInterval, u.BattlePointUsed <= 0, n => u.BattlePointUsed = Math.Max(0, u.BattlePointUsed - n));
			return (u.ActPoint >= u.ActPointMax ? 0 : act, u.BattlePointUsed <= 0 ? 0 : battle);
		}

		public int LoginIdForUuid(string uuid, bool make)
		{
			if (!m_Uuids.TryGetValue(uuid, out int id))
			{
				if (!make) return -1;
				m_Uuids[uuid] = id = NextLoginId++;
			}
			return id;
		}

		public void ConnectUuid(string uuid, int id) { m_Uuids[uuid] = id; }

		public void MakeFriends(User u, int other)
		{
			User o = FindUser(other);
			if (o == null || o == u) return;
			u.Friends.Add(other); o.Friends.Add(u.Id);
			u.Requests.Remove(other); o.Requests.Remove(u.Id);
		}

		/// <summary>A community history entry (CommunityData.Type: 0 friend, 1 yell sent, 2 yell received, 3 bell sent, 4 bell received,
		/// 5 invited, 6 a monster went along as supporter).</summary>
		public void AddHistory(User u, int type, string name)
		{
			u.History.Add(new JsonObject { ["id"] = NewId(), ["name"] = name, ["type"] = type, ["d"] = DateTime.UtcNow.ToString("MM/dd HH:mm") });
		}

		public Item AddItem(User u, int itemId)
		{
			Item i = new Item { Id = NewId(), ItemId = itemId };
			u.Items.Add(i);
			return i;
		}

		public void AddPresent(User u, int type, int itemId, int num, string comment)
		{
			u.Presents.Add(new JsonObject { ["id"] = NewId(), ["user_id"] = u.Id, ["type"] = type, ["item_id"] = itemId, ["num"] = num,
				["comment"] = comment, ["limit_date"] = "2099-12-31 23:59" });
		}

		/// <summary>Gives a present's contents (PresentData.Type: 0 item, 1 gold, 2 monster, 3 summon points).</summary>
		public void Grant(User u, int type, int itemId, int num)
		{
			switch (type)
			{
			case 0: for (int i = 0; i < num; i++) AddItem(u, itemId); break;
			case 1: u.Gold += num; break;
			case 2: for (int i = 0; i < Math.Max(1, num); i++) AddMonster(u, itemId, 1); break;
			case 3: u.SummonPoint += num; break;
			}
		}

		/// <summary>A new own monster of the type, its stats read from the monster table at the level.</summary>
		public JsonObject AddMonster(User u, int type, int level)
		{
			JsonObject md = MonsterData(type) ?? MonsterData(0);
			int ownId = NewId();
			JsonObject m = new JsonObject
			{
				["id"] = ownId, ["type"] = (int)md["ID"], ["level"] = level, ["exp"] = 0, ["home_cost"] = (int)md["BaseCost"], ["home_flag"] = 0, ["is_lock"] = 0,
				["user_id"] = u.Id, ["op_name_head"] = -1, ["op_name_tail"] = -1, ["friend_supporter"] = 0, ["ev_battle_party"] = 0,
				["equip"] = new JsonObject { ["OwnID"] = ownId, ["Head"] = -1, ["Hand"] = -1, ["Leg"] = -1, ["Shoulder"] = -1, ["Body"] = -1, ["Opt1"] = -1, ["Opt2"] = -1 },
				["skill"] = new JsonObject { ["OwnID"] = ownId, ["Normal"] = (int)md["AtkSkill"], ["Subserve"] = (int)md["SubSkill"], ["Special"] = (int)md["SplSkill"] },
				["passive_adv"] = new JsonArray(md["AdvPassiveSkill"].AsArray().Select(s => (JsonNode)new JsonObject { ["SkillID"] = (int)s, ["Level"] = 1 }).ToArray()),
				["passive_btl"] = new JsonArray(md["BtlPassiveSkill"].AsArray().Select(s => (JsonNode)new JsonObject { ["SkillID"] = (int)s, ["Level"] = 1 }).ToArray()),
				["FusionCount"] = 0, ["FusionPoint"] = 0, ["MaxLV"] = (int)md["MaxLV"], ["AddMaxLV"] = 0, ["BaseMaxLV"] = (int)md["MaxLV"],
				["FusionMaxLV"] = (int)md["MaxLV"] + (int)Table("Monster/GetMonsterFusionParam.php")["MaxLevelUpCap"],	// the ceiling feeds may raise MaxLV to, one a feed
			};
			SetLevel(m, level);
			u.Monsters.Add(m);
			return m;
		}

		/// <summary>Sets the level and the stats that go with it (table values at level 1 up to the Max values at MaxLV).</summary>
		public void SetLevel(JsonObject m, int level)
		{
			JsonObject md = MonsterData((int)m["type"]);
			int max = (int)m["MaxLV"];
			level = Math.Max(1, Math.Min(level, max));
			double t = max > 1 ? (level - 1) / (double)(max - 1) : 1;
			int At(string a, string b) { return (int)Math.Round((double)md[a] + ((double)md[b] - (double)md[a]) * t); }
			JsonObject State() => new JsonObject { ["OwnID"] = (int)m["id"], ["HP"] = At("HP", "MaxHP"), ["Attack"] = At("AtkBase", "MaxAtkBase"), ["Guard"] = At("GrdBase", "MaxGrdBase"),
				["Critical"] = At("Critical", "MaxCritical"), ["Speed"] = At("Speed", "MaxSpeed"), ["Power"] = 0 };
			m["level"] = level;
			m["state_base"] = State(); m["state_now"] = State(); m["state_max"] = State();
		}

		/// <summary>What fills the storage: monsters and the items that take room (StorageUtil.IsStorageSizeItem: not Other or Food).</summary>
		public int ItemNum(User u) { return u.Items.Count(i => (int?)ItemBase(i.ItemId)?["ItemType"] < 2) + u.Monsters.Count; }
	}
}
