// Server stand-in, the quest flow around Prepare/Start: helpers, deck status, stamina and
// continue paid with stones, and the clear, which grants what the prepared quest held and the
// player reports taken (defeated enemies, coins, treasures) and opens the next quest; the event
// quest variants (prepare, start, clear with event points).
using System.Text.Json.Nodes;
using static GameServer.Build;

namespace GameServer;

public static partial class Api
{
	// Helpers offered for a quest: the user's linked users.
	static JsonObject GetUserFriendQuestAPI(Call c) => new JsonObject { ["L_FRIEND"] = Call.Rows(Friends(c.State, c.User)) };

	// Deck totals; for an event quest the deck slots (and the helper's leader) holding one of the
	// event's S_SPECIAL_CARD cards are marked.
	static JsonObject GetUserDeckStatusAPI(Call c)
	{
		UserState u = c.User;
		HashSet<int> special = c.Int("EVENT_FLAG") == 0 ? new HashSet<int>() : c.M.T("S_SPECIAL_CARD").Where(r => I(r["EVENT_ID"]) == c.Int("AREA_ID")).Select(r => I(r["CARD_ID"])).ToHashSet();
		IEnumerable<JsonObject> slots = u.T("U_DECK").Where(d => special.Contains(I(u.T("L_CARD").FirstOrDefault(x => I(x["ID"]) == I(d["ID_CARD_ID"]))?["CARD_ID"])))
			.Select(d => new JsonObject { ["DECK_ID"] = I(d["DECK_ID"]), ["DECK_ORDER"] = I(d["DECK_ORDER"]) });
		c.State.Users.TryGetValue(c.Int("FRIEND_ID"), out UserState fu);
		bool friendSpecial = fu != null && special.Contains(I(Friend(c.State, fu, new JsonObject())["LEADER_CARD_ID"]));
		return new JsonObject { ["L_DECK_STATUS"] = Call.Rows(DeckStatus(u)), ["L_DECK_SPECIAL_CARD"] = Call.Rows(slots), ["FRIEND_SPECIAL_CARD"] = friendSpecial ? 1 : 0 };
	}

	// Stones for a full stamina; ERR_CODE 103 when the stones are short.
	static JsonObject RecoveryUserStaminaAPI(Call c)
	{
		JsonObject st = Status(c.M, c.User);
		bool paid = PayStones(c.User.Status, c.Int("STONE_CNT"));
		if (paid) st["STM"] = Math.Max(I(st["STM"]), I(st["STM_MAX"]));
		return new JsonObject { ["U_STATUS"] = Status(c.M, c.User).DeepClone(), ["ERR_CODE"] = paid ? 0 : 103 };
	}

	// Stones for another try at a lost battle; counted on the quest.
	static JsonObject ContinueBattleAPI(Call c)
	{
		JsonObject q = c.User.Data.GetValueOrDefault("QUEST") as JsonObject;
		bool paid = q != null && PayStones(c.User.Status, c.Int("STONE_CNT"));
		if (paid) q["CONTINUE_COUNT"] = I(q["CONTINUE_COUNT"]) + 1;
		return new JsonObject { ["U_STATUS"] = Status(c.M, c.User).DeepClone(), ["ERR_CODE"] = paid ? 0 : 103 };
	}

	/// <summary>The prepared rows of a table whose rows the player reports taken (flag column = 1),
	/// matched on the key columns.</summary>
	static List<JsonObject> Taken(Call c, JsonObject q, string table, string flag, params string[] keys) =>
		((q[table] as JsonObject)?.Select(p => (JsonObject)p.Value) ?? Enumerable.Empty<JsonObject>())
			.Where(r => c.Objs(table).Any(s => I(s[flag]) == 1 && keys.All(k => Call.Text(s[k]) == Call.Text(r[k])))).ToList();

	/// <summary>Gives one reward and returns its L_TEMP_RESULT_ITEM row; new rows go to the lists.</summary>
	static JsonObject Grant(Call c, int type, int id, int count, JsonObject got)
	{
		UserState u = c.User;
		(string _, string icon, string iconPath) = ItemInfo(c.M, type, id);
		string asset = icon, path = iconPath;
		if (type == 201) for (int i = 0; i < count; i++) ((JsonArray)got["L_CARD"]).Add(Card(c.State, u, id).DeepClone());
		else if (type == 202)
			for (int i = 0; i < count; i++)
			{
				bool known = u.T("L_USER_AVATAR_BOOK").Any(b => I(b["AVATAR_ITEM_ID"]) == id);
				((JsonArray)got["L_USER_AVATAR_ITEM"]).Add(AvatarItem(c.State, u, id).DeepClone());
				if (!known) ((JsonArray)got["L_USER_AVATAR_BOOK"]).Add(u.T("L_USER_AVATAR_BOOK").Last().DeepClone());
			}
		else if (type == 203) ((JsonArray)got["L_USER_AVATAR_MATERIAL"]).Add(Material(c.State, u, id, count).DeepClone());
		else if (type == 101) u.Status["GOLD"] = I(u.Status["GOLD"]) + count;
		else if (type == 1) u.Status["FREE_STONE"] = I(u.Status["FREE_STONE"]) + count;
		if (type == 201) { JsonObject mc = c.M.Row("M_CARD", "CARD_ID", id); asset = Call.Text(mc?["ASSET_NAME"]); path = Call.Text(mc?["ASSET_PATH"]); }
		return new JsonObject { ["ITEM_TYPE"] = type, ["ICON_ASSET_NAME"] = icon, ["ICON_ASSET_PATH"] = iconPath, ["ITEM_ASSET_NAME"] = asset, ["ITEM_ASSET_PATH"] = path };
	}

	/// <summary>Opens the quest after (area, stage, quest) in M_QUEST order; a new area moves U_QUEST on.</summary>
	static void OpenNext(Call c, int area, int stage, int quest)
	{
		List<JsonObject> order = c.M.T("M_QUEST").OrderBy(r => I(r["AREA_ID"])).ThenBy(r => I(r["STAGE_ID"])).ThenBy(r => I(r["QUEST_ID"])).ToList();
		JsonObject next = order.SkipWhile(r => !IsQuest(r, area, stage, quest)).Skip(1).FirstOrDefault();
		if (next == null) return;
		QuestDetail(c.User, I(next["AREA_ID"]), I(next["STAGE_ID"]), I(next["QUEST_ID"]));
		c.User.Quest["AREA_ID"] = Math.Max(I(c.User.Quest["AREA_ID"]), I(next["AREA_ID"]));
	}

	/// <summary>The clear of the prepared quest: EXP and YELL of the enemies defeated, GP of the
	/// coins taken, the defeated enemies' drops and the treasures taken, with the helper's yell.</summary>
	static JsonObject Clear(Call c, JsonObject q)
	{
		UserState u = c.User;
		List<JsonObject> enemies = Taken(c, q, "L_TEMP_ENEMY_DETAIL", "IS_DEFEAT", "ENEMY_GROUP_ID", "APPEAR_POSITION");
		int exp = enemies.Sum(e => I(e["EXP"])), yell = enemies.Sum(e => I(e["YELL"]));
		int gp = Taken(c, q, "L_TEMP_COIN", "IS_GET", "ID").Sum(r => I(r["GP"]));
		JsonObject got = new JsonObject { ["L_CARD"] = new JsonArray(), ["L_USER_AVATAR_ITEM"] = new JsonArray(), ["L_USER_AVATAR_BOOK"] = new JsonArray(), ["L_USER_AVATAR_MATERIAL"] = new JsonArray() };
		List<JsonObject> items = new List<JsonObject>();
		foreach (JsonObject e in enemies)
			foreach (JsonObject d in c.M.T("S_DROP").Where(d => I(d["DROP_ID"]) == I(e["DROP_ID"]) && I(e["DROP_ID"]) > 0))
				items.Add(Grant(c, I(d["ITEM_TYPE"]), I(d["ITEM_ID"]), I(d["ITEM_NUM"]), got));
		List<JsonObject> treasures = Taken(c, q, "L_TEMP_TREASURE", "IS_GET", "ID");
		foreach (JsonObject t in treasures) items.Add(Grant(c, I(t["TYPE"]), I(t["ITEM_ID"]), I(t["COUNT"]), got));
		JsonObject helper = u.T("L_FRIEND_LINK").FirstOrDefault(l => I(l["FRIEND_ID"]) == I(q["FRIEND_ID"]));
		int helperYell = I(q["FRIEND_ID"]) == 0 ? 0 : c.M.SettingInt(I(helper?["STATE_ID"]) == 1 ? "HELPER_YELL_FRIEND" : "HELPER_YELL_OTHER");

		JsonObject st = Status(c.M, u);
		st["EXP"] = I(st["EXP"]) + exp;
		st["GOLD"] = I(st["GOLD"]) + gp;
		st["YELL_POINT"] = I(st["YELL_POINT"]) + yell + helperYell;
		int lv = I(st["LV"]);
		ApplyLevel(c.M, st);
		if (I(st["LV"]) > lv) st["STM"] = Math.Max(I(st["STM"]), I(st["STM_MAX"]));
		q["CLEARED"] = 1;
		JsonObject reply = new JsonObject
		{
			["L_CARD"] = Call.Rows(((JsonArray)got["L_CARD"]).OfType<JsonObject>()), ["L_USER_AVATAR"] = new JsonObject(),
			["L_USER_AVATAR_ITEM"] = Call.Rows(((JsonArray)got["L_USER_AVATAR_ITEM"]).OfType<JsonObject>()),
			["L_USER_AVATAR_BOOK"] = Call.Rows(((JsonArray)got["L_USER_AVATAR_BOOK"]).OfType<JsonObject>()),
			["L_USER_AVATAR_MATERIAL"] = Call.Rows(((JsonArray)got["L_USER_AVATAR_MATERIAL"]).OfType<JsonObject>()),
			["L_TEMP_RESULT_ITEM"] = Call.Rows(items), ["L_DIALOG"] = new JsonObject(), ["U_STATUS"] = st.DeepClone(),
			["YELL_POINT"] = helperYell, ["ITEM_STATUS"] = items.Count > 0 ? 1 : 0,
		};
		q["GRANTED"] = new JsonObject { ["EXP"] = exp, ["GP"] = gp, ["YELL"] = yell, ["ITEMS"] = Call.Rows(items) };
		return reply;
	}

	static JsonObject ClearUserQuestAPI(Call c)
	{
		UserState u = c.User;
		JsonObject q = u.Data.GetValueOrDefault("QUEST") as JsonObject;
		int area = c.Int("AREA_ID"), stage = c.Int("STAGE_ID"), quest = c.Int("QUEST_ID");
		if (q == null || I(q["EVENT"]) == 1 || I(q["STARTED"]) != 1 || I(q["CLEARED"]) == 1 || !IsQuest(q, area, stage, quest)) return Call.Error(400, "quest not started");
		JsonObject reply = Clear(c, q);
		SetUserTutorialAPI(c);
		JsonObject d = QuestDetail(u, area, stage, quest);
		d["CLEAR_COUNT"] = I(d["CLEAR_COUNT"]) + 1;
		d["NOTE_COUNT"] = Math.Max(I(d["NOTE_COUNT"]), c.Int("NOTE_COUNT"));
		d["TREASURE_COUNT"] = Math.Max(I(d["TREASURE_COUNT"]), c.Int("TREASURE_COUNT"));
		OpenNext(c, area, stage, quest);
		reply["U_QUEST"] = u.Quest.DeepClone();
		reply["U_QUEST_DETAIL"] = Call.Rows(u.T("U_QUEST_DETAIL"));
		return reply;
	}

	// Event quests: prepared like a story quest from the event's rows; STATUS 2 once the event has ended.
	static JsonObject PrepareEventQuestAPI(Call c)
	{
		JsonObject ev = c.M.Row("M_EVENT", "EVENT_ID", c.Int("EVENT_ID"));
		if (ev == null || DateTime.Parse(Call.Text(ev["END_DATE"])) < DateTime.Now) return new JsonObject { ["STATUS"] = 2, ["U_STATUS"] = Status(c.M, c.User).DeepClone() };
		return Prepare(c, "M_EVENT_QUEST", "S_EVENT_QUEST", "EVENT_ID", "EVENT_QUEST_ID", "EVENT_QUEST_SUB_ID");
	}

	/// <summary>The user's U_EVENT_DETAIL row of an event quest, made on first use.</summary>
	static JsonObject EventDetail(UserState u, int ev, int quest, int sub)
	{
		JsonObject d = u.T("U_EVENT_DETAIL").FirstOrDefault(r => I(r["EVENT_ID"]) == ev && I(r["EVENT_QUEST_ID"]) == quest && I(r["EVENT_QUEST_SUB_ID"]) == sub);
		if (d == null)
			u.T("U_EVENT_DETAIL").Add(d = new JsonObject
			{
				["EVENT_ID"] = ev, ["EVENT_QUEST_ID"] = quest, ["EVENT_QUEST_SUB_ID"] = sub, ["IS_RAID"] = 0, ["FIRST_USER_ID"] = 0, ["FIRST_USER_NAME"] = "", ["USER_RAID_BOSS_ID"] = 0,
				["CHALLENGE_COUNT"] = 0, ["CLEAR_COUNT"] = 0, ["NOTE_COUNT"] = 0, ["TREASURE_COUNT"] = 0, ["ENEMY_NAME"] = "", ["ENEMY_HP"] = "", ["ENEMY_LEVEL"] = "",
			});
		return d;
	}

	static bool IsEventQuest(Call c, JsonObject q) => q != null && I(q["EVENT"]) == 1 && IsQuest(q, c.Int("EVENT_ID"), c.Int("EVENT_QUEST_ID"), c.Int("EVENT_QUEST_SUB_ID"));

	static JsonObject StartEventQuestAPI(Call c)
	{
		JsonObject q = c.User.Data.GetValueOrDefault("QUEST") as JsonObject;
		if (!IsEventQuest(c, q)) return Call.Error(400, "quest not prepared");
		JsonObject st = Status(c.M, c.User);
		st["STM"] = Math.Max(0, I(st["STM"]) - I(q["STM_USE"]));
		JsonObject d = EventDetail(c.User, c.Int("EVENT_ID"), c.Int("EVENT_QUEST_ID"), c.Int("EVENT_QUEST_SUB_ID"));
		d["CHALLENGE_COUNT"] = I(d["CHALLENGE_COUNT"]) + 1;
		q["STARTED"] = 1;
		return new JsonObject { ["U_STATUS"] = st.DeepClone(), ["IS_PLAYING"] = c.Int("IS_PLAYING") };
	}

	// As a story clear, plus the event points taken (added to the user's L_EVENT_POINT of their type).
	static JsonObject ClearUserEventQuestAPI(Call c)
	{
		UserState u = c.User;
		JsonObject q = u.Data.GetValueOrDefault("QUEST") as JsonObject;
		if (!IsEventQuest(c, q) || I(q["STARTED"]) != 1 || I(q["CLEARED"]) == 1) return Call.Error(400, "quest not started");
		JsonObject reply = Clear(c, q);
		SetUserTutorialAPI(c);
		List<JsonObject> points = Taken(c, q, "L_TEMP_EVENT_POINT", "IS_GET", "EVENT_POINT_ID");
		foreach (JsonObject p in points)
			foreach (JsonObject mine in EventPoints(c).Where(r => I(r["EVENT_POINT_ID"]) == I(p["EVENT_POINT_TYPE"]))) mine["TOTAL"] = I(mine["TOTAL"]) + I(p["EVENT_POINT_VALUE"]);
		q["GRANTED"]["EP"] = points.Sum(p => I(p["EVENT_POINT_VALUE"]));
		JsonObject d = EventDetail(u, c.Int("EVENT_ID"), c.Int("EVENT_QUEST_ID"), c.Int("EVENT_QUEST_SUB_ID"));
		d["CLEAR_COUNT"] = I(d["CLEAR_COUNT"]) + 1;
		d["NOTE_COUNT"] = Math.Max(I(d["NOTE_COUNT"]), c.Int("NOTE_COUNT"));
		d["TREASURE_COUNT"] = Math.Max(I(d["TREASURE_COUNT"]), c.Int("TREASURE_COUNT"));
		JsonObject ue = u.T("U_EVENT").FirstOrDefault(r => I(r["EVENT_ID"]) == c.Int("EVENT_ID"));
		if (ue == null) u.T("U_EVENT").Add(ue = new JsonObject { ["EVENT_ID"] = c.Int("EVENT_ID") });
		reply["U_EVENT"] = ue.DeepClone();
		reply["U_EVENT_DETAIL"] = Call.Rows(u.T("U_EVENT_DETAIL"));
		return reply;
	}
}
