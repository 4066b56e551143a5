// Server stand-in, rewards: the user's status, the present box, missions, exchanges and event
// points. What is received or exchanged changes the user's rows; the reply carries the rows changed.
using System.Text.Json.Nodes;
using static GameServer.Build;

namespace GameServer;

public static partial class Api
{
	static JsonObject GetUserInfoAPI(Call c) => new JsonObject { ["U_STATUS"] = Status(c.M, c.User).DeepClone() };

	/// <summary>Rows changed by a request, by table, each kept once (L_BOOK by CARD_ID, others by ID).</summary>
	sealed class Changed : Dictionary<string, Dictionary<int, JsonObject>>
	{
		public void Add(string table, JsonObject row)
		{
			if (!TryGetValue(table, out Dictionary<int, JsonObject> rows)) this[table] = rows = new Dictionary<int, JsonObject>();
			rows[I(row[table == "L_BOOK" ? "CARD_ID" : "ID"])] = row;
		}

		public JsonObject Into(JsonObject reply)
		{
			foreach (KeyValuePair<string, Dictionary<int, JsonObject>> t in this) reply[t.Key] = Call.Rows(t.Value.Values);
			return reply;
		}
	}

	/// <summary>The user's event point rows (L_EVENT_POINT with TOTAL), made from the master rows on first use.</summary>
	static List<JsonObject> EventPoints(Call c)
	{
		List<JsonObject> mine = c.User.T("L_EVENT_POINT");
		foreach (JsonObject m in c.M.T("L_EVENT_POINT").Where(m => !mine.Any(r => I(r["EVENT_POINT_ID"]) == I(m["EVENT_POINT_ID"]))))
			mine.Add(Merge(m, new JsonObject { ["TOTAL"] = 0 }));
		return mine;
	}

	/// <summary>Gives (or, with a negative count, takes) an item: ITEM_TYPE_ID 1 coins, 101 gold, 102 yell,
	/// 201 card, 202 costume, 203 material, 301 event points. False when the card or costume box has no room.</summary>
	static bool GiveItem(Call c, int type, int id, int count, Changed got)
	{
		UserState u = c.User;
		JsonObject st = u.Status;
		switch (type)
		{
			case 1:
				if (count > 0) st["FREE_STONE"] = I(st["FREE_STONE"]) + count;
				else PayStones(st, -count);
				break;
			case 101: st["GOLD"] = I(st["GOLD"]) + count; break;
			case 102: st["YELL_POINT"] = I(st["YELL_POINT"]) + count; break;
			case 201:
				if (u.T("L_CARD").Count + count > I(st["CARD_MAX"])) return false;
				for (int i = 0; i < count; i++) got.Add("L_CARD", Card(c.State, u, id));
				got.Add("L_BOOK", Book(c.M, u).First(b => I(b["CARD_ID"]) == id));
				break;
			case 202:
				if (u.T("L_USER_AVATAR_ITEM").Count + count > I(st["COSTUME_MAX"])) return false;
				for (int i = 0; i < count; i++) got.Add("L_USER_AVATAR_ITEM", AvatarItem(c.State, u, id));
				foreach (JsonObject b in u.T("L_USER_AVATAR_BOOK").Where(b => I(b["AVATAR_ITEM_ID"]) == id)) got.Add("L_USER_AVATAR_BOOK", b);
				break;
			case 203: got.Add("L_USER_AVATAR_MATERIAL", Material(c.State, u, id, count)); break;
			case 301:
				foreach (JsonObject p in EventPoints(c).Where(p => I(p["EVENT_POINT_ID"]) == id)) p["TOTAL"] = I(p["TOTAL"]) + count;
				break;
		}
		return true;
	}

	/// <summary>How much of an item that can be paid (coins, gold, yell, a material, event points) the user holds.</summary>
	static int Held(Call c, int type, int id) => type switch
	{
		1 => I(c.User.Status["FREE_STONE"]) + I(c.User.Status["PURCHASE_STONE"]),
		101 => I(c.User.Status["GOLD"]),
		102 => I(c.User.Status["YELL_POINT"]),
		203 => c.User.T("L_USER_AVATAR_MATERIAL").Where(r => I(r["MATERIAL_ID"]) == id).Sum(r => I(r["MATERIAL_CNT"])),
		301 => EventPoints(c).Where(p => I(p["EVENT_POINT_ID"]) == id).Sum(p => I(p["TOTAL"])),
		_ => 0,
	};

	// ---- present box: newest first, M_SETTING PRESENT_LIST_COUNT_MAX_PER_PAGE a page

	static List<JsonObject> OpenPresents(UserState u) => u.T("L_PRESENT").Where(p => I(p["ENABLE"]) == 1).OrderByDescending(p => I(p["ID"])).ToList();

	/// <summary>The present page asked, kept within the pages there are.</summary>
	static (int page, int size) PresentPage(Call c, int page)
	{
		int size = Math.Max(1, Call.Num(c.M.ClientSetting("PRESENT_LIST_COUNT_MAX_PER_PAGE"), 50));
		return (Math.Clamp(page, 1, Math.Max(1, (OpenPresents(c.User).Count + size - 1) / size)), size);
	}

	static JsonObject GetPresentListAPI(Call c)
	{
		(int page, int size) = PresentPage(c, c.Int("PAGE_NUM"));
		return new JsonObject { ["L_PRESENT"] = Call.Rows(OpenPresents(c.User).Skip((page - 1) * size).Take(size)), ["PAGE_NUM"] = page };
	}

	// The presents named (all open ones for an empty list) are received, oldest first; a card or
	// costume that finds the box full stays in the present box and IS_SUCCESS is false.
	static JsonObject ReceivePresentAPI(Call c)
	{
		UserState u = c.User;
		List<int> ids = c.Ints("PRESENT_ID_LIST");
		Changed got = new Changed();
		List<JsonObject> done = new List<JsonObject>();
		List<JsonObject> asked = OpenPresents(u).Where(p => ids.Count == 0 || ids.Contains(I(p["ID"]))).Reverse().ToList();
		foreach (JsonObject p in asked.Where(p => GiveItem(c, I(p["ITEM_TYPE_ID"]), I(p["ITEM_ID"]), I(p["ITEM_COUNT"]), got)))
		{
			p["ENABLE"] = 0;
			done.Add(p);
		}
		u.Status["PRESENT_COUNT"] = OpenPresents(u).Count;
		return got.Into(new JsonObject
		{
			["ID_LIST"] = Call.Rows(done.Select(p => new JsonObject { ["ID"] = I(p["ID"]) })), ["U_STATUS"] = Status(c.M, u).DeepClone(),
			["IS_SUCCESS"] = done.Count > 0 && done.Count == asked.Count, ["PAGE_NUM"] = PresentPage(c, c.Int("PAGE_NUM")).page,
		});
	}

	// ---- missions: type 3 counts the user's quest clears; a mission that is cleared by visiting
	// a page (TRY_MOVE_TYPE 3, 4) is cleared by ClearMissionAPI. Rewards go to the present box.

	static List<JsonObject> Missions(Call c)
	{
		List<JsonObject> rows = c.User.T("L_MISSION");
		int clears = c.User.T("U_QUEST_DETAIL").Sum(d => I(d["CLEAR_COUNT"]));
		foreach (JsonObject m in rows.Where(m => Call.Text(m["CLEARED_DATE"]) == ""))
		{
			if (I(m["MISSION_TYPE_ID"]) == 3) m["CHALLENGE_COUNT"] = Math.Min(clears, I(m["CONDITION_CLEAR_COUNT"]));
			if (I(m["CHALLENGE_COUNT"]) >= Math.Max(1, I(m["CONDITION_CLEAR_COUNT"]))) m["CLEARED_DATE"] = Call.Now;
		}
		c.User.Status["MISSION_REWARD_COUNT"] = rows.Count(m => Call.Text(m["CLEARED_DATE"]) != "" && I(m["IS_RECEIVED"]) == 0);
		return rows;
	}

	static JsonObject GetMissionListAPI(Call c)
	{
		List<JsonObject> rows = Missions(c);
		return new JsonObject
		{
			["NOW_DATE"] = Call.Now, ["L_MISSION"] = Call.Rows(rows),
			["L_REWARD"] = Call.Rows(c.M.T("L_REWARD").Where(r => rows.Any(m => I(m["REWARD_ID"]) == I(r["REWARD_ID"])))),
		};
	}

	static JsonObject ClearMissionAPI(Call c)
	{
		JsonObject m = Missions(c).FirstOrDefault(r => I(r["MISSION_ID"]) == c.Int("MISSION_ID"));
		if (m != null && Call.Text(m["CLEARED_DATE"]) == "" && I(m["MISSION_TYPE_ID"]) == c.Int("MISSION_TYPE") && I(m["TRY_MOVE_TYPE"]) is 3 or 4)
		{
			m["CHALLENGE_COUNT"] = I(m["CONDITION_CLEAR_COUNT"]);
			m["CLEARED_DATE"] = Call.Now;
			Missions(c);
		}
		return new JsonObject { ["U_STATUS"] = Status(c.M, c.User).DeepClone(), ["MISSION_ID"] = c.Int("MISSION_ID"), ["IS_CLEAR"] = Call.Text(m?["CLEARED_DATE"]) != "" ? 1 : 0 };
	}

	// STATUS 0 received, 1 not cleared or already received, 10 the receiving time is over.
	static JsonObject ReceiveMissionRewardAPI(Call c)
	{
		JsonObject m = Missions(c).FirstOrDefault(r => I(r["MISSION_ID"]) == c.Int("MISSION_ID"));
		string end = Call.Text(m?["RECEIVE_END_DATE"]);
		int status = m == null || I(m["IS_RECEIVED"]) == 1 || Call.Text(m["CLEARED_DATE"]) == "" ? 1 : end != "" && DateTime.Parse(end) < DateTime.Now ? 10 : 0;
		if (status == 0)
		{
			foreach (JsonObject r in c.M.T("L_REWARD").Where(r => I(r["REWARD_ID"]) == I(m["REWARD_ID"])))
				Present(c.State, c.User, I(r["ITEM_TYPE_ID"]), I(r["ITEM_ID"]), I(r["ITEM_COUNT"]), Call.Text(m["MISSION_TITLE"]));
			m["IS_RECEIVED"] = 1;
			m["LIST_STATUS"] = 200;
			m["UPD_DATE"] = Call.Now;
			Missions(c);
		}
		return new JsonObject { ["U_STATUS"] = Status(c.M, c.User).DeepClone(), ["IS_SUCCESS"] = status == 0, ["STATUS"] = status, ["MISSION_ID"] = c.Int("MISSION_ID") };
	}

	// ---- exchanges: L_EXCHANGE rows open now (EVENT_TYPE 0 normal, else event) with the count the
	// user has left (EXCHANGE_COUNT 0: no limit); L_EXCHANGE_ITEM EXCHANGE_ITEM_TYPE 1 is paid, 2 given.

	static List<JsonObject> Exchanges(Call c, bool evt)
	{
		JsonObject used = c.User.Data.GetValueOrDefault("EXCHANGED") as JsonObject ?? new JsonObject();
		string At(JsonObject e, string k) => (Call.Text(e[k + "_DATE"]) + " " + Call.Text(e[k + "_TIME"])).Trim();
		List<JsonObject> list = new List<JsonObject>();
		foreach (JsonObject e in c.M.T("L_EXCHANGE").Where(e => (I(e["EVENT_TYPE"]) != 0) == evt
			&& (At(e, "START") == "" || DateTime.Parse(At(e, "START")) <= DateTime.Now) && (At(e, "END") == "" || DateTime.Now <= DateTime.Parse(At(e, "END")))))
		{
			int limit = I(e["EXCHANGE_COUNT"]), left = limit - I(used[I(e["EXCHANGE_ID"]).ToString()]);
			if (limit == 0 || left > 0) list.Add(Merge(e, new JsonObject { ["EXCHANGE_COUNT"] = limit == 0 ? 0 : left }));
		}
		return list;
	}

	static JsonObject ExchangeList(Call c, bool evt)
	{
		List<JsonObject> list = Exchanges(c, evt);
		return new JsonObject
		{
			["L_EXCHANGE"] = Call.Rows(list),
			["L_EXCHANGE_ITEM"] = Call.Rows(c.M.T("L_EXCHANGE_ITEM").Where(i => list.Any(e => I(e["EXCHANGE_ID"]) == I(i["EXCHANGE_ID"])))),
		};
	}

	static JsonObject GetExchangeListAPI(Call c) => ExchangeList(c, false);

	static JsonObject GetEventExchangeListAPI(Call c) => ExchangeList(c, true);

	// ERR_CODE 1: not open (ended or used up), 2: not enough to pay. What finds the box full goes to
	// the present box (IS_GIVE_PRESENT 1).
	static JsonObject ExecExchangeAPI(Call c)
	{
		int id = c.Int("EXCHANGE_ID");
		List<JsonObject> items = c.M.T("L_EXCHANGE_ITEM").Where(i => I(i["EXCHANGE_ID"]) == id).ToList();
		JsonObject shortOf = items.FirstOrDefault(i => I(i["EXCHANGE_ITEM_TYPE"]) == 1 && Held(c, I(i["ITEM_TYPE_ID"]), I(i["ITEM_ID"])) < I(i["ITEM_COUNT"]));
		int err = !Exchanges(c, false).Concat(Exchanges(c, true)).Any(e => I(e["EXCHANGE_ID"]) == id) ? 1 : shortOf != null ? 2 : 0;
		JsonObject reply = new JsonObject { ["ERR_CODE"] = err, ["ERR_MSG"] = err == 1 ? "This exchange is no longer open." : err == 2 ? "Not enough " + Call.Text(shortOf["ITEM_NAME"]) + "." : "", ["IS_GIVE_PRESENT"] = 0 };
		Changed got = new Changed();
		if (err == 0)
		{
			foreach (JsonObject i in items.Where(i => I(i["EXCHANGE_ITEM_TYPE"]) == 1)) GiveItem(c, I(i["ITEM_TYPE_ID"]), I(i["ITEM_ID"]), -I(i["ITEM_COUNT"]), got);
			foreach (JsonObject i in items.Where(i => I(i["EXCHANGE_ITEM_TYPE"]) == 2 && !GiveItem(c, I(i["ITEM_TYPE_ID"]), I(i["ITEM_ID"]), I(i["ITEM_COUNT"]), got)))
			{
				Present(c.State, c.User, I(i["ITEM_TYPE_ID"]), I(i["ITEM_ID"]), I(i["ITEM_COUNT"]), Call.Text(i["ITEM_NAME"]));
				reply["IS_GIVE_PRESENT"] = 1;
			}
			JsonObject used = c.User.Data.GetValueOrDefault("EXCHANGED") as JsonObject ?? new JsonObject();
			used[id.ToString()] = I(used[id.ToString()]) + 1;
			c.User.Data["EXCHANGED"] = used;
		}
		reply["U_STATUS"] = Status(c.M, c.User).DeepClone();
		return got.Into(reply);
	}

	// The user's event points whose period (EVENT_PT_START_DATE..EVENT_PT_END_DATE) holds now.
	static JsonObject GetEventPointListAPI(Call c) => new JsonObject
	{
		["L_EVENT_POINT"] = Call.Rows(EventPoints(c).Where(p => DateTime.Parse(Call.Text(p["EVENT_PT_START_DATE"])) <= DateTime.Now && DateTime.Now <= DateTime.Parse(Call.Text(p["EVENT_PT_END_DATE"])))
			.OrderBy(p => I(p["ORDER_NUM"]))),
		["NOW_DATE"] = Call.Now,
	};
}
