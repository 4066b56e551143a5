// Server stand-in: builds the user's rows (cards, avatars, items, status) from the master data,
// shaped like the client's table classes.
using System.Text.Json.Nodes;

namespace GameServer;

public static class Build
{
	public static int Epoch(DateTime local) => (int)(local.ToUniversalTime() - DateTime.UnixEpoch).TotalSeconds;

	public static int I(JsonNode n) => Call.Num(n);

	/// <summary>Takes stones (coins) from the status, free ones first; false when it holds too few.</summary>
	public static bool PayStones(JsonObject st, int count)
	{
		int free = I(st["FREE_STONE"]), paid = I(st["PURCHASE_STONE"]);
		if (count <= 0 || free + paid < count) return false;
		st["FREE_STONE"] = Math.Max(0, free - count);
		st["PURCHASE_STONE"] = paid - Math.Max(0, count - free);
		return true;
	}

	/// <summary>Copies the columns of a master row and sets the given ones over them.</summary>
	public static JsonObject Merge(JsonObject master, JsonObject over)
	{
		JsonObject r = master == null ? new JsonObject() : (JsonObject)master.DeepClone();
		foreach (KeyValuePair<string, JsonNode> p in over) r[p.Key] = p.Value?.DeepClone();
		return r;
	}

	/// <summary>Level, its exp bounds and the level's limits (S_USER_LV) from the status's EXP.</summary>
	public static void ApplyLevel(Master m, JsonObject st)
	{
		List<JsonObject> lv = m.T("S_USER_LV").OrderBy(r => I(r["LV"])).ToList();
		int exp = I(st["EXP"]);
		int i = Math.Max(0, lv.FindLastIndex(r => I(r["EXP"]) <= exp));
		st["LV"] = I(lv[i]["LV"]);
		st["BEGIN_EXP"] = I(lv[i]["EXP"]);
		st["END_EXP"] = I(lv[Math.Min(i + 1, lv.Count - 1)]["EXP"]);
		foreach (string k in new[] { "STM_MAX", "CARD_COST_MAX", "AVATAR_COST_MAX" }) st[k] = I(lv[i][k]);
	}

	/// <summary>The user's status with the stamina regained since STM_HEAL_DATE (one point per
	/// M_SETTING STM_HEAL_MINUTE minutes).</summary>
	public static JsonObject Status(Master m, UserState u)
	{
		JsonObject st = u.Status;
		int step = 60 * Math.Max(1, Call.Num(m.ClientSetting("STM_HEAL_MINUTE"), 1));
		int now = Epoch(DateTime.Now), healed = I(st["STM_HEAL_DATE"]);
		int stm = I(st["STM"]), max = I(st["STM_MAX"]);
		if (stm >= max) st["STM_HEAL_DATE"] = now;
		else
		{
			int gain = (now - healed) / step;
			st["STM"] = Math.Min(max, stm + gain);
			st["STM_HEAL_DATE"] = I(st["STM"]) >= max ? now : healed + gain * step;
		}
		return st;
	}

	/// <summary>Exp a card needs to reach a level: S_SETTING CARD_EXP_UNIT x (lv-1)lv/2 x its grow type.</summary>
	public static int CardLevelExp(Master m, JsonObject mc, int lv) => m.SettingInt("CARD_EXP_UNIT") * (lv - 1) * lv / 2 * Math.Max(1, I(mc["LV_GROW_TYPE"]));

	/// <summary>Gives the user a card (L_CARD row) and marks it owned in the book.</summary>
	public static JsonObject Card(GameState s, UserState u, int cardId, int lv = 1)
	{
		JsonObject mc = s.Master.Row("M_CARD", "CARD_ID", cardId);
		JsonObject card = new JsonObject { ["ID"] = s.NextId(), ["CARD_ID"] = cardId, ["LV"] = lv, ["SKILL_LV"] = 1, ["LIMIT_BREAK_COUNT"] = 0, ["EXP"] = CardLevelExp(s.Master, mc, lv), ["FAVORITE"] = 0, ["IS_NEW"] = 1 };
		CardStats(s.Master, card);
		u.T("L_CARD").Add(card);
		foreach (JsonObject b in Book(s.Master, u).Where(b => I(b["CARD_ID"]) == cardId)) b["OWN_TYPE"] = 1;
		return card;
	}

	/// <summary>Fills a user card's master columns and the values that follow from its level.</summary>
	public static void CardStats(Master m, JsonObject card)
	{
		JsonObject mc = m.Row("M_CARD", "CARD_ID", I(card["CARD_ID"]));
		JsonObject sk = m.Row("M_SKILL", "SKILL_ID", I(mc["SKILL_ID"]));
		int lv = I(card["LV"]), max = Math.Max(2, I(mc["LV_MAX"]));
		int Grow(string col) => I(mc[col + "_INIT"]) + (I(mc[col + "_INIT_MAX"]) - I(mc[col + "_INIT"])) * (lv - 1) / (max - 1);
		foreach (string k in new[] { "CARD_NAME", "BOOK_ID", "TYPE", "CARD_CATEGORY", "LV_MAX", "SKILL_ID", "LIMIT_BREAK_MAX_CNT", "HP_INIT", "ATT_INIT", "DEF_INIT", "COST", "RARE", "SELL_PRICE", "ILLUSTRATOR", "ASSET_NAME", "ASSET_PATH" })
			card[k] = mc[k]?.DeepClone();
		card["HP"] = Grow("HP");
		card["ATT"] = Grow("ATT");
		card["DEF"] = Grow("DEF");
		card["LV_BEGIN_EXP"] = CardLevelExp(m, mc, lv);
		card["LV_END_EXP"] = CardLevelExp(m, mc, Math.Min(lv + 1, I(mc["LV_MAX"])));
		card["MIX_GET_EXP"] = m.SettingInt("MIX_EXP_UNIT") * lv * Math.Max(1, I(mc["RARE"]));
		card["MIX_GET_GOLD"] = m.SettingInt("MIX_GOLD_UNIT") * lv;
		card["SKILL_NAME"] = Call.Text(sk?["SKILL_NAME"]);
		card["SKILL_EXPLAIN"] = Call.Text(sk?["SKILL_EXPLAIN"]);
	}

	/// <summary>The card book (L_BOOK): one row per master card, made on first use.</summary>
	public static List<JsonObject> Book(Master m, UserState u)
	{
		List<JsonObject> book = u.T("L_BOOK");
		foreach (JsonObject mc in m.T("M_CARD").Where(mc => !book.Any(b => I(b["CARD_ID"]) == I(mc["CARD_ID"]))))
		{
			JsonObject sk = m.Row("M_SKILL", "SKILL_ID", I(mc["SKILL_ID"]));
			book.Add(new JsonObject
			{
				["CARD_ID"] = I(mc["CARD_ID"]), ["CARD_NAME"] = Call.Text(mc["CARD_NAME"]), ["BOOK_ID"] = I(mc["BOOK_ID"]), ["TYPE"] = I(mc["TYPE"]),
				["OWN_TYPE"] = 0, ["HP_INIT"] = I(mc["HP_INIT"]), ["ATT_INIT"] = I(mc["ATT_INIT"]), ["DEF_INIT"] = I(mc["DEF_INIT"]),
				["COST"] = I(mc["COST"]), ["RARE"] = I(mc["RARE"]), ["IS_NEW"] = 1, ["SKILL_NAME"] = Call.Text(sk?["SKILL_NAME"]),
				["SKILL_EXPLAIN"] = Call.Text(sk?["SKILL_EXPLAIN"]), ["ILLUSTRATOR"] = Call.Text(mc["ILLUSTRATOR"]),
				["ASSET_NAME"] = Call.Text(mc["ASSET_NAME"]), ["ASSET_PATH"] = Call.Text(mc["ASSET_PATH"]),
			});
		}
		return book;
	}

	/// <summary>Gives the user an avatar item (L_USER_AVATAR_ITEM) and records it in the avatar book.</summary>
	public static JsonObject AvatarItem(GameState s, UserState u, int avatarItemId, int rank = 1)
	{
		JsonObject mi = s.Master.Row("M_AVATAR_ITEM", "AVATAR_ITEM_ID", avatarItemId);
		JsonObject item = Merge(mi, new JsonObject { ["ID"] = s.NextId(), ["USER_ID"] = u.UserId, ["RANK"] = rank, ["STATUS"] = 1, ["FAVORITE"] = 0, ["IS_NEW"] = 1, ["ENABLE"] = 1, ["INS_DATE"] = Call.Now, ["UPD_DATE"] = Call.Now });
		foreach (string k in new[] { "PRIMARY", "SECONDARY" })
		{
			JsonObject sk = s.Master.Row("M_SKILL", "SKILL_ID", I(mi?[k + "_SKILL_ID"]));
			item[k + "_SKILL_NAME"] = Call.Text(sk?["SKILL_NAME"]);
			item[k + "_SKILL_EXPLAIN"] = Call.Text(sk?["SKILL_EXPLAIN"]);
		}
		u.T("L_USER_AVATAR_ITEM").Add(item);
		List<JsonObject> book = u.T("L_USER_AVATAR_BOOK");
		if (!book.Any(b => I(b["AVATAR_ITEM_ID"]) == avatarItemId))
		{
			JsonObject b = Merge(mi, new JsonObject { ["ID"] = book.Count + 1, ["IS_NEW"] = 1, ["IS_MAX_RANK"] = rank >= I(mi?["MAX_RANK"]) ? 1 : 0, ["MIN_ITEM_COST"] = I(mi?["ITEM_COST"]), ["MAX_ITEM_COST"] = I(mi?["MAX_ITEM_COST"]) });
			foreach (string end in new[] { "MIN", "MAX" })
				foreach (string k in new[] { "PRIMARY", "SECONDARY" })
				{
					b[end + "_" + k + "_SKILL_NAME"] = item[k + "_SKILL_NAME"].DeepClone();
					b[end + "_" + k + "_SKILL_EXPLAIN"] = item[k + "_SKILL_EXPLAIN"].DeepClone();
				}
			book.Add(b);
		}
		return item;
	}

	/// <summary>An avatar (L_USER_AVATAR) wearing the items it is given: {AVATAR_ID, IS_ACTIVE, ITEMS:[AVATAR_ITEM_ID…]}.</summary>
	public static JsonObject Avatar(GameState s, UserState u, JsonObject init)
	{
		JsonObject ma = s.Master.Row("M_AVATAR", "AVATAR_ID", I(init["AVATAR_ID"]));
		JsonObject av = new JsonObject
		{
			["ID"] = s.NextId(), ["USER_ID"] = u.UserId, ["AVATAR_ID"] = I(init["AVATAR_ID"]), ["HAIR_ID"] = 0, ["CLOTHE_ID"] = 0, ["LEFT_ID"] = 0, ["RIGHT_ID"] = 0,
			["IS_ACTIVE"] = I(init["IS_ACTIVE"]), ["AVATAR_COSTS"] = 0, ["ENABLE"] = 1, ["INS_DATE"] = Call.Now, ["UPD_DATE"] = Call.Now,
			["CHARACTER_ID"] = I(ma?["CHARACTER_ID"]), ["GENDER"] = I(ma?["GENDER"]), ["ASSET_NAME"] = Call.Text(ma?["ASSET_NAME"]),
			["ASSET_PATH"] = Call.Text(ma?["ASSET_PATH"]), ["SERIES_ID"] = I(ma?["SERIES_ID"]), ["IS_NEW"] = 1,
		};
		string[] slot = { null, "HAIR_ID", "CLOTHE_ID", "LEFT_ID", "RIGHT_ID" };
		foreach (JsonNode id in (JsonArray)init["ITEMS"])
		{
			JsonObject item = AvatarItem(s, u, I(id));
			int type = I(item["AVATAR_ITEM_TYPE"]);
			if (type < 1 || type > 4) continue;
			av[slot[type]] = I(item["ID"]);
			item["STATUS"] = 2;
			av["AVATAR_COSTS"] = I(av["AVATAR_COSTS"]) + I(item["ITEM_COST"]);
		}
		u.T("L_USER_AVATAR").Add(av);
		return av;
	}

	/// <summary>Adds avatar materials (L_USER_AVATAR_MATERIAL), one row per material id.</summary>
	public static JsonObject Material(GameState s, UserState u, int materialId, int count)
	{
		JsonObject row = u.T("L_USER_AVATAR_MATERIAL").FirstOrDefault(r => I(r["MATERIAL_ID"]) == materialId);
		if (row == null)
		{
			row = Merge(s.Master.Row("M_MATERIAL", "MATERIAL_ID", materialId), new JsonObject { ["ID"] = s.NextId(), ["USER_ID"] = u.UserId, ["MATERIAL_CNT"] = 0, ["IS_NEW"] = 1, ["ENABLE"] = 1 });
			u.T("L_USER_AVATAR_MATERIAL").Add(row);
		}
		row["MATERIAL_CNT"] = I(row["MATERIAL_CNT"]) + count;
		return row;
	}

	/// <summary>Opens a quest for the user (U_QUEST_DETAIL row) if it is not open yet.</summary>
	public static JsonObject QuestDetail(UserState u, int area, int stage, int quest)
	{
		JsonObject d = u.T("U_QUEST_DETAIL").FirstOrDefault(r => I(r["AREA_ID"]) == area && I(r["STAGE_ID"]) == stage && I(r["QUEST_ID"]) == quest);
		if (d == null)
			u.T("U_QUEST_DETAIL").Add(d = new JsonObject { ["AREA_ID"] = area, ["STAGE_ID"] = stage, ["QUEST_ID"] = quest, ["CHALLENGE_COUNT"] = 0, ["CLEAR_COUNT"] = 0, ["NOTE_COUNT"] = 0, ["TREASURE_COUNT"] = 0 });
		return d;
	}

	/// <summary>Deck totals (U_DECK_STATUS) computed from the cards in each of the user's decks.</summary>
	public static List<JsonObject> DeckStatus(UserState u)
	{
		List<JsonObject> rows = new List<JsonObject>();
		foreach (IGrouping<int, JsonObject> deck in u.T("U_DECK").GroupBy(d => I(d["DECK_ID"])).OrderBy(g => g.Key))
		{
			List<JsonObject> cards = deck.Select(d => u.T("L_CARD").FirstOrDefault(c => I(c["ID"]) == I(d["ID_CARD_ID"]))).Where(c => c != null).ToList();
			rows.Add(new JsonObject
			{
				["USER_ID"] = u.UserId, ["DECK_ID"] = deck.Key, ["IS_ACTIVE"] = deck.Key == I(u.Status["MAIN_DECK_ID"]) ? 1 : 0,
				["HP_TOTAL"] = cards.Sum(c => I(c["HP"])), ["ATT_TOTAL"] = cards.Sum(c => I(c["ATT"])), ["DEF_TOTAL"] = cards.Sum(c => I(c["DEF"])),
				["COST_TOTAL"] = cards.Sum(c => I(c["COST"])), ["HP_BONUS"] = 0, ["ATT_BONUS"] = 0, ["DEF_BONUS"] = 0,
			});
		}
		return rows;
	}

	/// <summary>Name and icon of a reward (ITEM_TYPE_ID 1 stone, 101 gold, 102 yell, 201 card,
	/// 202 costume, 203 material, 301 event points).</summary>
	public static (string name, string assetName, string assetPath) ItemInfo(Master m, int type, int id)
	{
		JsonObject r = type switch
		{
			201 => m.Row("M_CARD", "CARD_ID", id),
			202 => m.Row("M_AVATAR_ITEM", "AVATAR_ITEM_ID", id),
			203 => m.Row("M_MATERIAL", "MATERIAL_ID", id),
			301 => m.Row("L_EVENT_POINT", "EVENT_POINT_ID", id),
			_ => m.Row("S_ITEM_TYPE", "ITEM_TYPE_ID", type),
		};
		string name = Call.Text(r?[type switch { 201 => "CARD_NAME", 203 => "MATERIAL_NAME", 301 => "EVENT_POINT_NAME", _ => "ITEM_NAME" }]);
		return (name, Call.Text(r?["ASSET_NAME"]), Call.Text(r?[type == 202 ? "ICON_ASSET_PATH" : "ASSET_PATH"]));
	}

	/// <summary>Puts a reward into the user's present box (L_PRESENT).</summary>
	public static JsonObject Present(GameState s, UserState u, int type, int id, int count, string message)
	{
		(string name, string assetName, string assetPath) = ItemInfo(s.Master, type, id);
		JsonObject p = new JsonObject
		{
			["ID"] = s.NextId(), ["USER_ID"] = u.UserId, ["ITEM_TYPE_ID"] = type, ["ITEM_ID"] = id, ["ITEM_COUNT"] = count, ["ITEM_NAME"] = name,
			["ASSET_NAME"] = assetName, ["ASSET_PATH"] = assetPath, ["POST_DATE"] = Call.Now, ["PRESENT_MESSAGE"] = message ?? string.Empty, ["ENABLE"] = 1,
		};
		u.T("L_PRESENT").Add(p);
		u.Status["PRESENT_COUNT"] = u.T("L_PRESENT").Count(r => I(r["ENABLE"]) == 1);
		return p;
	}

	/// <summary>The user's friend list (L_FRIEND), made from the linked users' current data.</summary>
	public static List<JsonObject> Friends(GameState s, UserState u) =>
		u.T("L_FRIEND_LINK").Select(l => s.Users.TryGetValue(I(l["FRIEND_ID"]), out UserState f) ? Friend(s, f, l) : null).Where(r => r != null).ToList();

	/// <summary>One L_FRIEND row: the other user's status, leader card (main deck, order 1) and active avatar.</summary>
	public static JsonObject Friend(GameState s, UserState f, JsonObject link)
	{
		JsonObject st = f.Status;
		JsonObject lead = f.T("U_DECK").Where(d => I(d["DECK_ID"]) == I(st["MAIN_DECK_ID"])).OrderBy(d => I(d["DECK_ORDER"]))
			.Select(d => f.T("L_CARD").FirstOrDefault(c => I(c["ID"]) == I(d["ID_CARD_ID"]))).FirstOrDefault(c => c != null) ?? new JsonObject();
		JsonObject av = f.T("L_USER_AVATAR").FirstOrDefault(a => I(a["IS_ACTIVE"]) == 1) ?? new JsonObject();
		JsonObject row = new JsonObject
		{
			["USER_ID"] = f.UserId, ["TYPE"] = I(link["TYPE"]), ["STATE_ID"] = I(link["STATE_ID"]), ["FRIEND_NAME"] = Call.Text(st["USER_NAME"]),
			["COMMENT"] = Call.Text(st["COMMENT"]), ["LV"] = I(st["LV"]), ["LEADER_CARD_ID"] = I(lead["CARD_ID"]), ["CARD_LV"] = I(lead["LV"]),
			["CARD_EXP"] = I(lead["EXP"]), ["LIMIT_BREAK_COUNT"] = I(lead["LIMIT_BREAK_COUNT"]), ["HP"] = I(lead["HP"]), ["ATT"] = I(lead["ATT"]),
			["DEF"] = I(lead["DEF"]), ["SKILL_LV"] = I(lead["SKILL_LV"]), ["SKILL_NAME"] = Call.Text(lead["SKILL_NAME"]), ["SKILL_EXPLAIN"] = Call.Text(lead["SKILL_EXPLAIN"]),
			["LAST_CHEER_DATE"] = Call.Text(link["LAST_CHEER_DATE"]), ["LAST_ACCESS_DATE"] = Call.Text(f.Data.GetValueOrDefault("LAST_START") ?? Call.Now),
			["AVATAR_ASSET_NAME"] = Call.Text(av["ASSET_NAME"]), ["AVATAR_ASSET_PATH"] = Call.Text(av["ASSET_PATH"]),
			["FAVORITE"] = I(link["FAVORITE"]), ["IS_NEW"] = I(link["IS_NEW"]), ["ENABLE"] = 1,
		};
		foreach ((string part, string col) in new[] { ("HAIR", "HAIR_ID"), ("CLOTHE", "CLOTHE_ID"), ("LEFT", "LEFT_ID"), ("RIGHT", "RIGHT_ID") })
		{
			JsonObject item = f.T("L_USER_AVATAR_ITEM").FirstOrDefault(i => I(i["ID"]) == I(av[col])) ?? new JsonObject();
			row[part + "_ASSET_NAME"] = Call.Text(item["ASSET_NAME"]);
			row[part + "_ASSET_PATH"] = Call.Text(item["ASSET_PATH"]);
			row[part + "_SP_TYPE"] = I(item["SP_TYPE"]);
		}
		return row;
	}
}
