// Server stand-in, gacha: the list, a draw (cards picked by S_GACHA_CARD weight, paid in yell points
// or coins) and the special gachas' bonus sheets (S_SPECIAL_GACHA: one slot stamped a draw).
using System.Text.Json.Nodes;
using static GameServer.Build;

namespace GameServer;

public static partial class Api
{
	static JsonObject GetGachaListAPI(Call c) => new JsonObject { ["L_GACHA_LIST"] = Call.Rows(c.M.T("L_GACHA_LIST")) };

	/// <summary>A special gacha's sheet for single (1) or multi (2) draws: its slots in order.</summary>
	static List<JsonObject> SheetSlots(Master m, int special, int times) =>
		m.T("S_SPECIAL_GACHA").Where(r => I(r["SPECIAL_GACHA_ID"]) == special && I(r["GACHA_TIMES_TYPE"]) == times).OrderBy(r => I(r["SLOT"])).ToList();

	/// <summary>The user's progress on a sheet: (sheet number from 1, slots stamped on it).</summary>
	static JsonObject SheetProgress(UserState u, int special, int times)
	{
		string key = "SHEET_" + special + "_" + times;
		if (u.Data.GetValueOrDefault(key) is not JsonObject p) u.Data[key] = p = new JsonObject { ["COUNT"] = 1, ["STAMPS"] = 0 };
		return p;
	}

	/// <summary>L_SPECIAL_GACHA rows: GET_STATUS 1 stamped, 2 stamped by this draw, 0 not yet.</summary>
	static List<JsonObject> SheetRows(List<JsonObject> slots, int stamps, int justStamped) => slots.Select((s, i) => new JsonObject
	{
		["ID"] = I(s["SLOT"]), ["GET_STATUS"] = i + 1 == justStamped ? 2 : i < stamps ? 1 : 0,
		["REWARD_ICON_PATH"] = Call.Text(s["REWARD_ICON_PATH"]), ["REWARD_ICON_NAME"] = Call.Text(s["REWARD_ICON_NAME"]),
	}).ToList();

	static JsonObject GetSpecialGachaListAPI(Call c)
	{
		int special = c.Int("SPECIAL_GACHA_ID"), times = c.Int("GACHA_COUNT");
		JsonObject p = SheetProgress(c.User, special, times);
		return new JsonObject
		{
			["L_SPECIAL_GACHA"] = Call.Rows(SheetRows(SheetSlots(c.M, special, times), I(p["STAMPS"]), 0)),
			["SPECIAL_GACHA_ID"] = special.ToString(), ["GACHA_TIMES_TYPE"] = times.ToString(), ["COUNT"] = I(p["COUNT"]),
			["SPECIAL_GACHA_RESULT_MESSAGE"] = string.Empty, ["ROULETTE_SHEET_MAX"] = "1", ["ROULETTE_FLAG"] = "0",
		};
	}

	// GIVEN_LIMIT draws: a normal gacha (GACHA_TYPE 0) costs SINGLE_PAY_VALUE yell points a draw, a
	// rare one SINGLE_PAY_VALUE coins for one draw or N_TIMES_PAY_VALUE for more. ERR_CODE (no cards
	// then): 501 no such gacha, 502 out of its dates, 503 too few points or coins, 504 box over CARD_MAX.
	// L_CARD holds the drawn cards, ID_LIST those new to the book.
	static JsonObject ExecGachaAPI(Call c)
	{
		UserState u = c.User;
		JsonObject st = Status(c.M, u), g = c.M.Row("L_GACHA_LIST", "GACHA_ID", c.Int("GACHA_ID"));
		int times = Math.Max(1, c.Int("GIVEN_LIMIT"));
		bool normal = I(g?["GACHA_TYPE"]) == 0;
		int price = normal ? I(g?["SINGLE_PAY_VALUE"]) * times : times == 1 ? I(g?["SINGLE_PAY_VALUE"]) : I(g?["N_TIMES_PAY_VALUE"]);
		int held = normal ? I(st["YELL_POINT"]) : I(st["FREE_STONE"]) + I(st["PURCHASE_STONE"]);
		List<JsonObject> pool = c.M.T("S_GACHA_CARD").Where(r => I(r["GACHA_ID"]) == c.Int("GACHA_ID")).ToList();
		int err = g == null || pool.Count == 0 ? 501
			: !(DateTime.Parse(Call.Text(g["START_DATE"])) <= DateTime.Now && DateTime.Now <= DateTime.Parse(Call.Text(g["END_DATE"]))) ? 502
			: held < price ? 503 : u.T("L_CARD").Count > I(st["CARD_MAX"]) ? 504 : 0;
		JsonObject reply = new JsonObject { ["ERR_CODE"] = err, ["SPECIAL_GACHA_RESULT_MESSAGE"] = string.Empty, ["L_BONUS_REWARD"] = new JsonObject() };
		List<JsonObject> drawn = new List<JsonObject>(), fresh = new List<JsonObject>(), sheet = new List<JsonObject>();
		if (err == 0)
		{
			if (normal) st["YELL_POINT"] = held - price;
			else PayStones(st, price);
			Random rnd = new Random();
			for (int i = 0; i < times; i++)
			{
				int roll = rnd.Next(pool.Sum(r => I(r["WEIGHT"])));
				JsonObject pick = pool.First(r => (roll -= I(r["WEIGHT"])) < 0);
				bool owned = Book(c.M, u).Any(b => I(b["CARD_ID"]) == I(pick["CARD_ID"]) && I(b["OWN_TYPE"]) == 1);
				JsonObject card = Card(c.State, u, I(pick["CARD_ID"]));
				drawn.Add(card);
				if (!owned) fresh.Add(card);
			}
			sheet = StampSheet(c, g, times == 1 ? 1 : 2, reply);
		}
		reply["U_STATUS"] = st.DeepClone();
		reply["L_CARD"] = Call.Rows(drawn);
		reply["ID_LIST"] = Call.Rows(fresh.Select(x => new JsonObject { ["ID"] = I(x["ID"]) }));
		reply["L_SPECIAL_GACHA"] = Call.Rows(sheet);
		return reply;
	}

	/// <summary>A special gacha's draw stamps the next slot of its sheet and sends the slot's reward to
	/// the present box; a full sheet starts the next one. Returns the sheet's rows.</summary>
	static List<JsonObject> StampSheet(Call c, JsonObject gacha, int times, JsonObject reply)
	{
		int special = Call.Num(gacha["SPECIAL_GACHA_ID"]);
		List<JsonObject> slots = SheetSlots(c.M, special, times);
		if (special == 0 || slots.Count == 0) return new List<JsonObject>();
		JsonObject p = SheetProgress(c.User, special, times);
		if (I(p["STAMPS"]) >= slots.Count) { p["COUNT"] = I(p["COUNT"]) + 1; p["STAMPS"] = 0; }
		int stamps = I(p["STAMPS"]) + 1;
		p["STAMPS"] = stamps;
		JsonObject slot = slots[stamps - 1];
		JsonObject present = Present(c.State, c.User, I(slot["ITEM_TYPE_ID"]), I(slot["ITEM_ID"]), I(slot["ITEM_COUNT"]), Call.Text(gacha["GACHA_NAME"]));
		reply["SPECIAL_GACHA_RESULT_MESSAGE"] = Call.Text(present["ITEM_NAME"]) + " x" + I(slot["ITEM_COUNT"]);
		return SheetRows(slots, stamps, stamps);
	}
}
