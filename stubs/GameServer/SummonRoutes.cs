// Stand-in for the game's server: box summons. Each user has one box of each kind that GetSummonInfo names
// (EnableBoxSummonData, EnableBoxSummonData_Ticket), holding the prizes of the settings' "box_summon"; a draw
// takes the next prizes out of the box until it is empty, and a reset (a few per user) fills it again.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	sealed partial class User
	{
		public readonly Dictionary<string, int> BoxDrawn = new Dictionary<string, int>();	// box kind -> prizes taken
		public readonly Dictionary<string, int> BoxResets = new Dictionary<string, int>();	// box kind -> resets used
	}

	static partial class Routes
	{
		static readonly string[] s_BoxKinds = { "", "_Ticket" };

		static JsonNode BoxSetting(Request r) { return r.Store.Setting("box_summon"); }
		static int BoxRemain(Request r, string kind) { return BoxSetting(r)["prizes"].AsArray().Count - r.User.BoxDrawn.GetValueOrDefault(kind); }
		static int BoxResetsLeft(Request r, string kind) { return (int)BoxSetting(r)["resets"] - r.User.BoxResets.GetValueOrDefault(kind); }

		/// <summary>The user's boxes in a GetSummonInfo reply: what is left in each and the resets left.</summary>
		static void FillBoxes(Request r, JsonNode info)
		{
			foreach (string kind in s_BoxKinds)
			{
				info["BoxSummonRemainNum" + kind] = BoxRemain(r, kind);
				info["BoxSummonResetNum" + kind] = BoxResetsLeft(r, kind);
			}
		}

		/// <summary>The box summon the request names (BoxSummonID) and the kind of box it draws from.</summary>
		static JsonNode Box(Request r, out string kind)
		{
			JsonNode info = r.Store.Table("MonsterSlot/GetSummonInfo.php");
			foreach (string k in s_BoxKinds)
			{
				JsonNode box = info["EnableBoxSummonData" + k].AsArray().FirstOrDefault(b => (int)b["ID"] == r.Int("BoxSummonID", -1));
				if (box != null) { kind = k; return box; }
			}
			throw new ArgumentException("no box summon " + r.Str("BoxSummonID"));
		}

		/// <summary>Replies BoxSummonData[]: the prizes taken, a monster (ItemType 2) with its new own monster, an item (0) by id.</summary>
		static object BoxSummon(Request r)
		{
			User u = r.User;
			JsonNode box = Box(r, out string kind);
			int num = (int)box["SummonNum"];
			if (BoxRemain(r, kind) < num) return "err the box holds too few";
			string unpaid = PaySummonCost(r, box);
			if (unpaid != null) return unpaid;
			JsonArray prizes = BoxSetting(r)["prizes"].AsArray();
			List<object> got = new List<object>();
			for (int i = 0; i < num; i++)
			{
				JsonNode prize = prizes[u.BoxDrawn.GetValueOrDefault(kind)];
				u.BoxDrawn[kind] = u.BoxDrawn.GetValueOrDefault(kind) + 1;
				int type = (int)prize[0], id = (int)prize[1];
				JsonObject m = type == 2 ? r.Store.AddMonster(u, id, 1) : null;
				if (type == 0) r.Store.AddItem(u, id);
				got.Add(new { MonsterData = m, isMonster = m != null, LotID = (int)box["ID"], ItemType = type, ItemID = id, Num = 1 });
			}
			return got;
		}

		static object BoxSummonReset(Request r)
		{
			Box(r, out string kind);
			if (BoxResetsLeft(r, kind) <= 0) return "err no reset left";
			r.User.BoxDrawn[kind] = 0;
			r.User.BoxResets[kind] = r.User.BoxResets.GetValueOrDefault(kind) + 1;
			return 1;
		}
	}
}
