// Server stand-in, cards and decks: a deck slot set or swapped, a whole deck set, a deck built by
// itself, the main deck, strengthen (mix), limit break, sale, favourite and the card box expansion.
using System.Text.Json.Nodes;
using static GameServer.Build;

namespace GameServer;

public static partial class Api
{
	const int DeckSlots = 9;			// cards a deck holds (the client's MC_Deck.DeckCardMaxCount)
	const int DeckCostOver = 100;		// STATUS of a deck over CARD_COST_MAX (DeckEdit.CostOverErrorApiResponse)

	static JsonObject UserCardRow(UserState u, int id) => u.T("L_CARD").FirstOrDefault(c => I(c["ID"]) == id);

	static Dictionary<int, int> DeckCards(UserState u, int deck) =>
		u.T("U_DECK").Where(d => I(d["DECK_ID"]) == deck).ToDictionary(d => I(d["DECK_ORDER"]), d => I(d["ID_CARD_ID"]));

	/// <summary>Sets a deck's slots (order → user card id, -1 empties it) unless the deck's cost then
	/// goes over CARD_COST_MAX; returns the STATUS (0 or DeckCostOver).</summary>
	static int SetDeckSlots(Call c, int deck, Dictionary<int, int> slots)
	{
		UserState u = c.User;
		Dictionary<int, int> after = DeckCards(u, deck);
		foreach (KeyValuePair<int, int> s in slots) after[s.Key] = s.Value;
		if (after.Values.Sum(id => I(UserCardRow(u, id)?["COST"])) > I(Status(c.M, u)["CARD_COST_MAX"])) return DeckCostOver;
		u.T("U_DECK").RemoveAll(d => I(d["DECK_ID"]) == deck && slots.ContainsKey(I(d["DECK_ORDER"])));
		foreach (KeyValuePair<int, int> s in slots.Where(s => UserCardRow(u, s.Value) != null))
			u.T("U_DECK").Add(new JsonObject { ["USER_ID"] = u.UserId, ["DECK_ID"] = deck, ["DECK_ORDER"] = s.Key, ["ID_CARD_ID"] = s.Value });
		return 0;
	}

	/// <summary>The deck reply: the given slots as they now are (-1: empty, which the client clears)
	/// and every deck's totals.</summary>
	static JsonObject DeckReply(UserState u, int deck, IEnumerable<int> orders, int status)
	{
		Dictionary<int, int> now = DeckCards(u, deck);
		return new JsonObject
		{
			["U_DECK"] = Call.Rows(orders.Select(o => new JsonObject { ["USER_ID"] = u.UserId, ["DECK_ID"] = deck, ["DECK_ORDER"] = o, ["ID_CARD_ID"] = now.GetValueOrDefault(o, -1) })),
			["U_DECK_STATUS"] = Call.Rows(DeckStatus(u)), ["STATUS"] = status,
		};
	}

	// The card AFTER_U_CARD_ID goes to slot BEFORE_DECK_ORDER of deck BEFORE_DECK_ID; when it came
	// from another slot of that deck (AFTER_DECK_ORDER) the card it replaces (BEFORE_U_CARD_ID, or
	// none) takes that slot. AFTER_U_CARD_ID -1 takes the card out.
	static JsonObject SetUserDeckAPI(Call c)
	{
		int deck = c.Int("BEFORE_DECK_ID"), order = c.Int("BEFORE_DECK_ORDER"), from = c.Int("AFTER_DECK_ORDER");
		Dictionary<int, int> slots = new Dictionary<int, int> { [order] = c.Int("AFTER_U_CARD_ID") };
		if (c.Int("AFTER_DECK_ID") == deck && from > 0 && from != order) slots[from] = c.Int("BEFORE_U_CARD_ID");
		return DeckReply(c.User, deck, slots.Keys, SetDeckSlots(c, deck, slots));
	}

	// The deck becomes the listed cards in order (-1 keeps a slot empty).
	static JsonObject SetUserDeckMultiAPI(Call c)
	{
		int deck = c.Int("DECK_ID");
		List<int> ids = c.Ints("CARD_ID_LIST");
		Dictionary<int, int> slots = Enumerable.Range(1, DeckSlots).ToDictionary(o => o, o => o <= ids.Count ? ids[o - 1] : -1);
		int status = SetDeckSlots(c, deck, slots);
		return DeckReply(c.User, deck, DeckCards(c.User, deck).Keys.OrderBy(o => o), status);
	}

	// The strongest cards (ATT+DEF+HP) that fit under CARD_COST_MAX, the strongest leading.
	static JsonObject AutoUserDeckAPI(Call c)
	{
		UserState u = c.User;
		int deck = c.Int("DECK_ID"), room = I(Status(c.M, u)["CARD_COST_MAX"]);
		List<int> picked = new List<int>();
		foreach (JsonObject card in u.T("L_CARD").OrderByDescending(x => I(x["ATT"]) + I(x["DEF"]) + I(x["HP"])).ThenBy(x => I(x["ID"])))
			if (picked.Count < DeckSlots && I(card["COST"]) <= room) { picked.Add(I(card["ID"])); room -= I(card["COST"]); }
		Dictionary<int, int> slots = Enumerable.Range(1, DeckSlots).ToDictionary(o => o, o => o <= picked.Count ? picked[o - 1] : -1);
		return DeckReply(u, deck, slots.Keys, SetDeckSlots(c, deck, slots));
	}

	static JsonObject ChangeDeckAPI(Call c)
	{
		c.User.Status["MAIN_DECK_ID"] = c.Int("MAIN_DECK_ID");
		return new JsonObject { ["MAIN_DECK_ID"] = c.Int("MAIN_DECK_ID"), ["U_STATUS"] = Status(c.M, c.User).DeepClone() };
	}

	/// <summary>The card's level limit: LV_MAX raised towards LIMIT_BREAK_MAX_LV by each limit break.</summary>
	static int CardLevelMax(JsonObject mc, int breaks) =>
		I(mc["LV_MAX"]) + (I(mc["LIMIT_BREAK_MAX_LV"]) - I(mc["LV_MAX"])) * breaks / Math.Max(1, I(mc["LIMIT_BREAK_MAX_CNT"]));

	/// <summary>Sets the card's level from its EXP (kept at most at the level limit's exp) and its
	/// level-bound values.</summary>
	static void CardLevel(Master m, JsonObject card)
	{
		JsonObject mc = m.Row("M_CARD", "CARD_ID", I(card["CARD_ID"]));
		int max = CardLevelMax(mc, I(card["LIMIT_BREAK_COUNT"]));
		card["EXP"] = Math.Min(I(card["EXP"]), CardLevelExp(m, mc, max));
		int lv = 1;
		while (lv < max && CardLevelExp(m, mc, lv + 1) <= I(card["EXP"])) lv++;
		card["LV"] = lv;
		CardStats(m, card);
		card["LV_MAX"] = max;
		card["LV_END_EXP"] = CardLevelExp(m, mc, Math.Min(lv + 1, max));
	}

	/// <summary>The material cards of CARD_ID_LIST, or null when one is not the user's, is the base
	/// card or does not fit.</summary>
	static List<JsonObject> Materials(Call c, JsonObject baseCard, Func<JsonObject, bool> fits)
	{
		List<JsonObject> mats = c.Ints("CARD_ID_LIST").Distinct().Select(id => UserCardRow(c.User, id)).ToList();
		return baseCard == null || mats.Count == 0 || mats.Any(m => m == null || m == baseCard || !fits(m)) ? null : mats;
	}

	/// <summary>Takes the used materials out of the box and the decks.</summary>
	static void UseUp(UserState u, List<JsonObject> mats)
	{
		foreach (JsonObject m in mats)
		{
			u.T("L_CARD").Remove(m);
			u.T("U_DECK").RemoveAll(d => I(d["ID_CARD_ID"]) == I(m["ID"]));
		}
	}

	/// <summary>Pays the base card's MIX_GET_GOLD per material; false when the gold is short.</summary>
	static bool PayMix(JsonObject st, JsonObject baseCard, int count)
	{
		int gold = I(baseCard["MIX_GET_GOLD"]) * count;
		if (I(st["GOLD"]) < gold) return false;
		st["GOLD"] = I(st["GOLD"]) - gold;
		return true;
	}

	/// <summary>The values of the client's CardEnhanceResultType (the reply's SUCCESS).</summary>
	enum CardEnhanceResultType { Small, Medium, Large, Success }

	/// <summary>SUCCESS: a plain Success when no material earned a bonus, else a great success whose
	/// size (Small, Medium, Large) is the number of bonus materials (one, two, three or more).</summary>
	static JsonObject EnhanceReply(Call c, JsonObject baseCard, List<JsonObject> mats, int bonus) => new JsonObject
	{
		["L_CARD"] = baseCard.DeepClone(), ["ID_LIST"] = Call.Rows(mats.Select(m => new JsonObject { ["ID"] = I(m["ID"]) })),
		["U_DECK"] = Call.Rows(c.User.T("U_DECK")), ["U_DECK_STATUS"] = Call.Rows(DeckStatus(c.User)),
		["U_STATUS"] = Status(c.M, c.User).DeepClone(),
		["SUCCESS"] = (int)(bonus == 0 ? CardEnhanceResultType.Success : (CardEnhanceResultType)Math.Min(bonus - 1, (int)CardEnhanceResultType.Large)),
	};

	// The materials' MIX_GET_EXP go to the base card (a mix card of the base's type counts M_SETTING
	// BONUS_MIX_CHARACTER times, as the client's preview reckons); the materials are used up. The
	// mix cards that earn that bonus are the bonus materials of the result type.
	static JsonObject MixUserCardAPI(Call c)
	{
		JsonObject baseCard = UserCardRow(c.User, c.Int("MIX_CARD_ID"));
		List<JsonObject> mats = Materials(c, baseCard, m => true);
		if (mats == null) return Call.Error(300, "bad cards");
		if (!PayMix(c.User.Status, baseCard, mats.Count)) return Call.Error(300, "gold short");
		UseUp(c.User, mats);
		double bonus = Call.Dbl(c.M.ClientSetting("BONUS_MIX_CHARACTER"));
		Func<JsonObject, bool> character = m => I(m["CARD_CATEGORY"]) == 2 && I(m["TYPE"]) == I(baseCard["TYPE"]);
		int exp = mats.Sum(m => character(m) ? (int)Math.Floor(I(m["MIX_GET_EXP"]) * Math.Max(1, bonus)) : I(m["MIX_GET_EXP"]));
		baseCard["EXP"] = I(baseCard["EXP"]) + exp;
		CardLevel(c.M, baseCard);
		return EnhanceReply(c, baseCard, mats, mats.Count(character));
	}

	// Each material (another copy of the card, or a limit-break card of its rarity) adds one limit
	// break, up to LIMIT_BREAK_MAX_CNT, and with it a higher level limit. The copies of the card are
	// the bonus materials of the result type.
	static JsonObject LimitBreakUserCardAPI(Call c)
	{
		JsonObject baseCard = UserCardRow(c.User, c.Int("MIX_CARD_ID"));
		List<JsonObject> mats = Materials(c, baseCard, m => I(m["CARD_ID"]) == I(baseCard["CARD_ID"]) || I(m["CARD_CATEGORY"]) == 1 && I(m["RARE"]) == I(baseCard["RARE"]));
		if (mats == null) return Call.Error(300, "bad cards");
		if (I(baseCard["LIMIT_BREAK_COUNT"]) + mats.Count > I(baseCard["LIMIT_BREAK_MAX_CNT"])) return Call.Error(300, "limit break at its maximum");
		if (!PayMix(c.User.Status, baseCard, mats.Count)) return Call.Error(300, "gold short");
		UseUp(c.User, mats);
		baseCard["LIMIT_BREAK_COUNT"] = I(baseCard["LIMIT_BREAK_COUNT"]) + mats.Count;
		CardLevel(c.M, baseCard);
		return EnhanceReply(c, baseCard, mats, mats.Count(m => I(m["CARD_ID"]) == I(baseCard["CARD_ID"])));
	}

	// The cards' SELL_PRICE is added to the gold; over S_SETTING GOLD_MAX the rest goes to the
	// present box (STATUS 100). Favourites and deck cards are not sold (STATUS 1).
	static JsonObject SellCardAPI(Call c)
	{
		UserState u = c.User;
		JsonObject st = u.Status;
		List<JsonObject> cards = c.Ints("CARD_ID_LIST").Distinct().Select(id => UserCardRow(u, id)).ToList();
		int status = cards.Count == 0 || cards.Any(x => x == null || I(x["FAVORITE"]) == 1 || u.T("U_DECK").Any(d => I(d["ID_CARD_ID"]) == I(x["ID"]))) ? 1 : 0;
		if (status == 0)
		{
			foreach (JsonObject x in cards) u.T("L_CARD").Remove(x);
			int gold = I(st["GOLD"]) + cards.Sum(x => I(x["SELL_PRICE"])), max = c.M.SettingInt("GOLD_MAX");
			if (gold > max)
			{
				Present(c.State, u, 101, 0, gold - max, c.M.Setting("GOLD_OVER_MESSAGE"));
				status = 100;
			}
			st["GOLD"] = Math.Min(gold, max);
		}
		return new JsonObject
		{
			["ID_LIST"] = Call.Rows(status == 1 ? new List<JsonObject>() : cards.Select(x => new JsonObject { ["ID"] = I(x["ID"]) })),
			["U_STATUS"] = Status(c.M, u).DeepClone(), ["STATUS"] = status,
		};
	}

	static JsonObject SetUserCardFavoriteAPI(Call c)
	{
		JsonObject card = UserCardRow(c.User, c.Int("ID"));
		if (card == null) return Call.Error(300, "unknown card");
		card["FAVORITE"] = c.Int("FAVORITE") == 1 ? 1 : 0;
		return new JsonObject { ["FAVORITE"] = I(card["FAVORITE"]) };
	}

	static JsonObject ExpandCardBoxAPI(Call c) => ExpandBox(c, "CARD_MAX", "CARD_BOX_EXPAND", "CARD_MAX_LIMIT");

	// STONE_CNT stones (free ones first) raise the status's box limit by the S_SETTING step up to
	// the S_SETTING limit. Errors: 104 at the limit, 110 when POSSESSION_LIMIT is not the current
	// limit (a stale screen), 111 too few stones.
	static JsonObject ExpandBox(Call c, string column, string step, string limit)
	{
		JsonObject st = c.User.Status;
		int stones = Math.Max(1, c.Int("STONE_CNT")), max = I(st[column]);
		int err = c.Int("POSSESSION_LIMIT") != max ? 110 : max >= c.M.SettingInt(limit) ? 104
			: I(st["FREE_STONE"]) + I(st["PURCHASE_STONE"]) < stones ? 111 : 0;
		if (err == 0)
		{
			PayStones(st, stones);
			st[column] = Math.Min(max + c.M.SettingInt(step), c.M.SettingInt(limit));
		}
		return new JsonObject { ["U_STATUS"] = Status(c.M, c.User).DeepClone(), ["ERR_CODE"] = err };
	}
}
