// Server stand-in, quests: PrepareQuestAPI builds the quest's L_TEMP_* tables from the stage's
// master rows (S_QUEST map, S_ENEMY_GROUP, S_ENEMY, S_DROP, S_TREASURE, …), the deck and the
// friend; StartQuestAPI spends the stamina.
using System.Text.Json.Nodes;
using static GameServer.Build;

namespace GameServer;

public static partial class Api
{
	// Tile markers in the order the client's MC_Map matches them (the first contained wins).
	static readonly string[] TileMarks = { "-", "*", "OB", "HP", "SB", "RV", "IU", "ID", "DS", "DL", "JU", "JD", "WI", "WO", "P", "R", "S", "@", "C", "T", "N", "E", "F" };

	/// <summary>The map's marked tiles: (marker, number) of every cell, e.g. "E2" is ("E", 2).</summary>
	static List<(string mark, int id)> MapTiles(string map)
	{
		List<(string, int)> tiles = new List<(string, int)>();
		foreach (string cell in map.Split('\n').SelectMany(l => l.Split(',')))
		{
			string mark = TileMarks.FirstOrDefault(cell.Contains);
			string digits = new string(cell.Where(char.IsDigit).ToArray());
			if (mark != null) tiles.Add((mark, digits.Length > 0 ? int.Parse(digits) : 0));
		}
		return tiles;
	}

	static bool IsQuest(JsonObject r, int area, int stage, int quest) => I(r["AREA_ID"]) == area && I(r["STAGE_ID"]) == stage && I(r["QUEST_ID"]) == quest;

	/// <summary>L_TEMP_SKILL rows of a skill at a level: one per M_SKILL row (detail) of the skill, with its growth values.</summary>
	static IEnumerable<JsonObject> SkillRows(Master m, int skillId, int lv) => m.T("M_SKILL").Where(s => I(s["SKILL_ID"]) == skillId && skillId > 0).Select(s =>
	{
		JsonObject d = m.Row("M_SKILL_DETAIL", "SKILL_DETAIL_ID", I(s["SKILL_DETAIL_ID"])) ?? new JsonObject();
		List<JsonObject> grow = m.T("M_SKILL_GROWTH").Where(g => I(g["SKILL_GROWTH_ID"]) == I(d["SKILL_GROWTH_ID"])).OrderBy(g => I(g["SKILL_LV"])).ToList();
		JsonObject g = grow.LastOrDefault(g => I(g["SKILL_LV"]) <= lv) ?? grow.FirstOrDefault() ?? new JsonObject();
		return new JsonObject
		{
			["SKILL_ID"] = skillId, ["SKILL_DETAIL_ID"] = I(d["SKILL_DETAIL_ID"]), ["SKILL_GROWTH_ID"] = I(d["SKILL_GROWTH_ID"]).ToString(), ["SKILL_LV"] = lv,
			["SKILL_NAME"] = Call.Text(s["SKILL_NAME"]), ["SKILL_EXPLAIN"] = Call.Text(s["SKILL_EXPLAIN"]), ["EFFECT_ID"] = Call.Text(s["EFFECT_ID"]),
			["SKILL_TYPE"] = I(d["SKILL_TYPE"]), ["TARGET_SET_ID"] = I(d["TARGET_SET_ID"]), ["TARGET_AMOUNT_TYPE"] = I(d["TARGET_AMOUNT_TYPE"]),
			["TARGET_PARAMATER"] = I(d["TARGET_PARAMATER"]), ["IS_CONTINUOUS"] = I(d["IS_CONTINUOUS"]), ["BASE_PARAMATER"] = I(d["BASE_PARAMATER"]),
			["IS_IGNORE_DEFENCE"] = I(d["IS_IGNORE_DEFENCE"]), ["IS_FIXED_VALUE"] = I(d["IS_FIXED_VALUE"]), ["IS_PERCENTAGE"] = I(d["IS_PERCENTAGE"]),
			["SKILL_ORDER"] = I(d["SKILL_ORDER"]), ["VALUE_RANGE_MIN"] = Call.Dbl(g["VALUE_RANGE_MIN"]), ["VALUE_RANGE_MAX"] = Call.Dbl(g["VALUE_RANGE_MAX"]),
			["DURATION"] = I(g["DURATION"]).ToString(), ["FREQUENCY"] = I(g["FREQUENCY"]).ToString(), ["NORMALIZE_PROBABILITY"] = I(g["NORMALIZE_PROBABILITY"]).ToString(),
			["UPPER_VALUE"] = 1,	// no raise: the skill's value as it is (L_TEMP_SKILL's default)
		};
	});

	/// <summary>A deck card as the quest's L_TEMP_DECK row.</summary>
	static JsonObject DeckRow(Master m, JsonObject card, int order, bool leader, bool friend)
	{
		JsonObject mc = m.Row("M_CARD", "CARD_ID", I(card["CARD_ID"])) ?? new JsonObject();
		return new JsonObject
		{
			["DECK_ORDER"] = order, ["CARD_ID"] = I(card["CARD_ID"]), ["CARD_NAME"] = Call.Text(card["CARD_NAME"]), ["TYPE"] = I(card["TYPE"]), ["RARE"] = I(card["RARE"]),
			["HP"] = I(card["HP"]), ["ATT"] = I(card["ATT"]), ["DEF"] = I(card["DEF"]), ["CRITICAL_RATE"] = Call.Dbl(m.Obj("S_SETTING")["CRITICAL_RATE"]),
			["COOL_TIME"] = I(mc["COOL_TIME"]), ["TEMP_COOL_TIME"] = I(mc["COOL_TIME"]), ["EX_COOL_TIME"] = 0, ["SKILL_ID"] = I(card["SKILL_ID"]), ["SKILL_LV"] = I(card["SKILL_LV"]),
			["SKILL_TRIGGER"] = I(mc["SKILL_TRIGGER"]), ["SKILL_POINT"] = 0, ["SKILL_SE"] = Call.Text(mc["SKILL_SE"]), ["IS_LEADER"] = leader ? 1 : 0, ["IS_FRIEND"] = friend ? 1 : 0,
		};
	}

	static JsonObject PrepareQuestAPI(Call c) => Prepare(c, "M_QUEST", "S_QUEST", "AREA_ID", "STAGE_ID", "QUEST_ID");

	// An event quest's rows (M_EVENT_QUEST, S_EVENT_QUEST, its enemy groups, …) are keyed by its event ids.
	static JsonObject Prepare(Call c, string mTable, string sTable, params string[] keys)
	{
		UserState u = c.User;
		int area = c.Int(keys[0]), stage = c.Int(keys[1]), quest = c.Int(keys[2]), deckId = c.Int("DECK_ID");
		bool Here(JsonObject r) => I(r[keys[0]]) == area && I(r[keys[1]]) == stage && I(r[keys[2]]) == quest;
		bool ev = keys[0] == "EVENT_ID";
		JsonObject mq = c.M.T(mTable).FirstOrDefault(Here);
		JsonObject sq = c.M.T(sTable).FirstOrDefault(Here);
		if (mq == null || sq == null) return Call.Error(400, "unknown quest " + area + "/" + stage + "/" + quest);
		JsonObject st = Status(c.M, u);
		int noStm = Call.Num(c.M.ClientSetting("NO_STM_USER_LV_LIMIT"));
		int stm = I(st["LV"]) <= noStm ? 0 : I(mq["STM_USE"]);
		if (I(st["STM"]) < stm) return new JsonObject { ["STATUS"] = 1, ["U_STATUS"] = st.DeepClone() };
		Random rnd = new Random();
		string map = Call.Text(sq["MAP_DATA"]);
		List<(string mark, int id)> tiles = MapTiles(map);
		IEnumerable<int> Ids(string mark) => tiles.Where(t => t.mark == mark).Select(t => t.id).Distinct();

		// Deck: the cards in DECK_ID by order (order 1 leads), and the friend's leader card.
		List<JsonObject> deck = new List<JsonObject>(), skills = new List<JsonObject>();
		foreach (JsonObject d in u.T("U_DECK").Where(d => I(d["DECK_ID"]) == deckId).OrderBy(d => I(d["DECK_ORDER"])))
		{
			JsonObject card = u.T("L_CARD").FirstOrDefault(x => I(x["ID"]) == I(d["ID_CARD_ID"]));
			if (card == null) continue;
			deck.Add(DeckRow(c.M, card, I(d["DECK_ORDER"]), deck.Count == 0, false));
			skills.AddRange(SkillRows(c.M, I(card["SKILL_ID"]), I(card["SKILL_LV"])));
		}
		c.State.Users.TryGetValue(c.Int("FRIEND_ID"), out UserState fu);
		JsonObject friend = fu == null ? null : Friend(c.State, fu, u.T("L_FRIEND_LINK").FirstOrDefault(l => I(l["FRIEND_ID"]) == fu.UserId) ?? new JsonObject());
		JsonObject friendCard = fu == null ? null : fu.T("L_CARD").FirstOrDefault(x => I(x["CARD_ID"]) == I(friend["LEADER_CARD_ID"]) && I(x["LV"]) == I(friend["CARD_LV"]));
		if (friendCard != null)
		{
			deck.Add(DeckRow(c.M, friendCard, deck.Count + 1, false, true));
			skills.AddRange(SkillRows(c.M, I(friendCard["SKILL_ID"]), I(friendCard["SKILL_LV"])));
		}
		List<JsonObject> friends = new List<JsonObject>();
		if (friend != null)
		{
			JsonObject fav = fu.T("L_USER_AVATAR").FirstOrDefault(a => I(a["IS_ACTIVE"]) == 1) ?? new JsonObject();
			JsonObject row = new JsonObject
			{
				["ID"] = Ids("F").FirstOrDefault(), ["FRIEND_ID"] = fu.UserId, ["FRIEND_NAME"] = friend["FRIEND_NAME"].DeepClone(), ["LV"] = I(friend["LV"]),
				["HP"] = I(friend["HP"]), ["ATT"] = I(friend["ATT"]), ["DEF"] = I(friend["DEF"]), ["LEADER_CARD_ID"] = I(friend["LEADER_CARD_ID"]), ["CARD_LV"] = I(friend["CARD_LV"]),
				["CHARACTER_ID"] = I(fav["CHARACTER_ID"]).ToString(), ["SKILL_ID"] = I(friendCard?["SKILL_ID"]), ["SKILL_LV"] = I(friendCard?["SKILL_LV"]),
				["AVATAR_ID"] = I(fav["AVATAR_ID"]), ["HAIR_ID"] = I(fav["HAIR_ID"]), ["CLOTHE_ID"] = I(fav["CLOTHE_ID"]), ["LEFT_ID"] = I(fav["LEFT_ID"]), ["RIGHT_ID"] = I(fav["RIGHT_ID"]),
				["IS_FRIEND"] = I(friend["STATE_ID"]) == 1 ? 1 : 0, ["IS_EXEC"] = 0, ["IS_MEET"] = 0,
			};
			foreach (string k in new[] { "AVATAR_ASSET_NAME", "AVATAR_ASSET_PATH", "HAIR_ASSET_NAME", "HAIR_ASSET_PATH", "CLOTHE_ASSET_NAME", "CLOTHE_ASSET_PATH", "LEFT_ASSET_NAME", "LEFT_ASSET_PATH", "RIGHT_ASSET_NAME", "RIGHT_ASSET_PATH", "HAIR_SP_TYPE", "CLOTHE_SP_TYPE", "LEFT_SP_TYPE", "RIGHT_SP_TYPE" })
				row[k] = friend[k].DeepClone();
			friends.Add(row);
		}

		// The active avatar's worn items: active skills (M_SKILL SCENE 0) are used from the battle
		// menu a limited number of times, the others act on their own.
		List<JsonObject> avatarSkills = new List<JsonObject>(), battleSkills = new List<JsonObject>();
		JsonObject av = u.T("L_USER_AVATAR").FirstOrDefault(a => I(a["IS_ACTIVE"]) == 1) ?? new JsonObject();
		foreach (JsonObject item in u.T("L_USER_AVATAR_ITEM").Where(i => new[] { "HAIR_ID", "CLOTHE_ID", "LEFT_ID", "RIGHT_ID" }.Any(k => I(av[k]) == I(i["ID"]))))
			foreach (int skillId in new[] { I(item["PRIMARY_SKILL_ID"]), I(item["SECONDARY_SKILL_ID"]) }.Where(s => s > 0))
			{
				JsonObject ms = c.M.Row("M_SKILL", "SKILL_ID", skillId);
				List<JsonObject> rows = SkillRows(c.M, skillId, I(item["RANK"])).ToList();
				skills.AddRange(rows);
				if (I(ms["SCENE"]) == 0)
					battleSkills.Add(new JsonObject { ["ID"] = battleSkills.Count + 1, ["SKILL_ID"] = skillId.ToString(), ["SKILL_LV"] = I(item["RANK"]).ToString(), ["COUNT"] = 0, ["COUNT_TOTAL"] = I(ms["USE_COUNT"]) });
				else
					foreach (JsonObject r in rows)
						avatarSkills.Add(new JsonObject
						{
							["ID"] = avatarSkills.Count + 1, ["SKILL_ID"] = skillId.ToString(), ["SKILL_LV"] = I(item["RANK"]).ToString(), ["SKILL_TYPE"] = I(r["SKILL_TYPE"]),
							["TARGET_SET_ID"] = I(r["TARGET_SET_ID"]), ["BASE_PARAMATER"] = I(r["BASE_PARAMATER"]), ["TARGET_PARAMATER"] = I(r["TARGET_PARAMATER"]),
							["VALUE"] = r["VALUE_RANGE_MAX"].DeepClone(), ["SCENE"] = I(ms["SCENE"]),
						});
			}

		// Enemies: the map's E<n> tiles are the quest's enemy groups; their members fight in order.
		List<JsonObject> enemies = new List<JsonObject>(), details = new List<JsonObject>(), drops = new List<JsonObject>();
		foreach (JsonObject g in c.M.T("S_ENEMY_GROUP").Where(g => Here(g) && Ids("E").Contains(I(g["ENEMY_GROUP_ID"]))))
		{
			List<JsonObject> members = ((JsonArray)g["ENEMIES"]).Select(e => c.M.Row("S_ENEMY", "ENEMY_ID", I(e))).Where(e => e != null).ToList();
			JsonObject view = c.M.Row("S_ENEMY", "ENEMY_ID", I(g["VIEW_ENEMY_ID"])) ?? members.FirstOrDefault() ?? new JsonObject();
			enemies.Add(new JsonObject
			{
				["ENEMY_GROUP_ID"] = I(g["ENEMY_GROUP_ID"]), ["VIEW_ENEMY_ID"] = I(view["ENEMY_ID"]), ["BATTLE_TYPE"] = I(g["BATTLE_TYPE"]), ["IS_BATTLE"] = 0, ["IS_DEFEAT"] = 0,
				["MOVE_PATTERN"] = I(g["MOVE_PATTERN"]), ["MOVE_PATTERN_INDEX"] = 0, ["POINT_X"] = 0, ["POINT_Y"] = 0,
				["ASSET_NAME"] = Call.Text(view["ASSET_NAME"]), ["ASSET_PATH"] = Call.Text(view["ASSET_PATH"]), ["GIMMICK_TYPE"] = I(g["GIMMICK_TYPE"]),
			});
			for (int i = 0; i < members.Count; i++)
			{
				JsonObject e = members[i];
				details.Add(Merge(e, new JsonObject { ["ENEMY_GROUP_ID"] = I(g["ENEMY_GROUP_ID"]), ["APPEAR_POSITION"] = i + 1, ["HP_MAX"] = I(e["HP"]), ["TEMP_COOL_TIME"] = I(e["COOL_TIME"]), ["SKILL_POINT"] = 0, ["IS_DEFEAT"] = 0 }));
				skills.AddRange(SkillRows(c.M, I(e["SKILL_ID"]), I(e["SKILL_LV"])));
			}
		}
		foreach (int dropId in details.Select(d => I(d["DROP_ID"])).Where(d => d > 0).Distinct())
			foreach (JsonObject d in c.M.T("S_DROP").Where(d => I(d["DROP_ID"]) == dropId))
			{
				(string _, string icon, string iconPath) = ItemInfo(c.M, I(d["ITEM_TYPE"]), I(d["ITEM_ID"]));
				drops.Add(new JsonObject { ["ID"] = dropId, ["ITEM_TYPE"] = I(d["ITEM_TYPE"]), ["ITEM_ID"] = I(d["ITEM_ID"]), ["ITEM_NUM"] = I(d["ITEM_NUM"]), ["ICON_ASSET_NAME"] = icon, ["ICON_ASSET_PATH"] = iconPath });
			}

		// Coins (C<n>): gold with M_QUEST GOLD_COIN_RATE percent, else silver, worth a draw between the quest's bounds.
		List<JsonObject> coins = Ids("C").Select(id =>
		{
			bool gold = rnd.Next(100) < I(mq["GOLD_COIN_RATE"]);
			string k = gold ? "GOLD" : "SILVER";
			return new JsonObject { ["ID"] = id.ToString(), ["TYPE"] = gold ? 1 : 2, ["GP"] = rnd.Next(I(mq[k + "_COIN_MIN"]), I(mq[k + "_COIN_MAX"]) + 1), ["IS_GET"] = 0 };
		}).ToList();
		List<JsonObject> treasures = c.M.T("S_TREASURE").Where(t => Here(t) && Ids("T").Contains(I(t["ID"]))).Select(t => new JsonObject
		{
			["ID"] = I(t["ID"]).ToString(), ["TYPE"] = I(t["ITEM_TYPE"]).ToString(), ["ITEM_ID"] = I(t["ITEM_ID"]).ToString(), ["COUNT"] = I(t["ITEM_NUM"]).ToString(), ["IS_GET"] = 0,
		}).ToList();
		List<JsonObject> notes = Ids("N").Select(id => new JsonObject { ["ID"] = id, ["IS_GET"] = 0 }).ToList();
		List<JsonObject> recoveries = c.M.T("S_RECOVERY").Where(r => Ids("RV").Contains(I(r["RECOVERY_ID"]))).ToList();
		List<JsonObject> signs = c.M.T("S_SIGNBOARD").Where(s => Here(s) && Ids("SB").Contains(I(s["ID"]))).ToList();
		List<JsonObject> points = c.M.T("S_EVENT_POINT").Where(p => Here(p) && Ids("P").Contains(I(p["ID"]))).Select(p => Merge(p, new JsonObject { ["EVENT_POINT_ID"] = I(p["ID"]).ToString(), ["IS_GET"] = 0 })).ToList();

		int hp = deck.Sum(d => I(d["HP"]));
		JsonObject stage0 = new JsonObject
		{
			["AREA_ID"] = area, ["STAGE_ID"] = stage, ["QUEST_ID"] = quest, ["NAME"] = Call.Text(mq["NAME"]), ["EVENT_FLAG"] = ev ? 1 : 0, ["TARGET_SET_ID"] = I(sq["TARGET_SET_ID"]),
			["SMALL_DAMAGE_RATE"] = Call.Dbl(sq["SMALL_DAMAGE_RATE"]), ["BIG_DAMAGE_RATE"] = Call.Dbl(sq["BIG_DAMAGE_RATE"]), ["NOTE_LV"] = I(sq["NOTE_LV"]),
			["RESOURCES_PATH"] = Call.Text(sq["RESOURCES_PATH"]), ["RESOURCES_BGM_FILE_NAME"] = Call.Text(sq["RESOURCES_BGM_FILE_NAME"]), ["MAP_DATA"] = map,
			["DENY_CONTINUE"] = I(sq["DENY_CONTINUE"]), ["FIRST_USER_ID"] = 0, ["USER_RAID_BOSS_ID"] = 0,
		};
		u.Data["QUEST"] = new JsonObject { ["AREA_ID"] = area, ["STAGE_ID"] = stage, ["QUEST_ID"] = quest, ["DECK_ID"] = deckId, ["FRIEND_ID"] = fu?.UserId ?? 0, ["STM_USE"] = stm, ["EVENT"] = ev ? 1 : 0, ["L_TEMP_EVENT_POINT"] = Call.Rows(points), ["L_TEMP_COIN"] = Call.Rows(coins), ["L_TEMP_TREASURE"] = Call.Rows(treasures), ["L_TEMP_ENEMY_DETAIL"] = Call.Rows(details) };
		return new JsonObject
		{
			["STATUS"] = 0, ["U_STATUS"] = st.DeepClone(),
			["L_TEMP_STATUS"] = new JsonObject { ["ID"] = 1, ["HP"] = hp, ["HP_TOTAL"] = hp, ["IS_PLAYING"] = c.Int("IS_PLAYING"), ["IS_CLEAR"] = 0, ["POINT_X"] = 0, ["POINT_Y"] = 0, ["CONTINUE_COUNT"] = 0, ["QUEST_START_FLAG"] = 0 },
			["L_TEMP_STAGE"] = stage0, ["L_TEMP_FRIEND"] = Call.Rows(friends), ["L_TEMP_DECK"] = Call.Rows(deck),
			["L_TEMP_AVATAR_SKILL"] = Call.Rows(avatarSkills), ["L_TEMP_BATTLE_SKILL"] = Call.Rows(battleSkills),
			["L_TEMP_SKILL_UPPER"] = Call.Rows(c.M.T("S_SKILL_UPPER")),
			["L_TEMP_SKILL"] = Call.Rows(skills.GroupBy(s => (I(s["SKILL_ID"]), I(s["SKILL_DETAIL_ID"]))).Select(g => g.First())),
			["L_TEMP_ENEMY"] = Call.Rows(enemies), ["L_TEMP_ENEMY_DETAIL"] = Call.Rows(details), ["L_TEMP_ENEMY_DROP"] = Call.Rows(drops),
			["L_TEMP_COIN"] = Call.Rows(coins), ["L_TEMP_TREASURE"] = Call.Rows(treasures), ["L_TEMP_NOTE"] = Call.Rows(notes), ["L_TEMP_EVENT_POINT"] = Call.Rows(points),
			["L_TEMP_BONUS_CHARACTER"] = Call.Rows(c.M.T("S_BONUS_CHARACTER").Where(r => I(r[keys[0]]) == area)),
			["L_TEMP_BONUS_SYMBOL"] = Call.Rows(c.M.T("S_BONUS_SYMBOL").Where(r => I(r[keys[0]]) == area)),
			["L_TEMP_BONUS_VOLUME"] = Call.Rows(c.M.T("S_BONUS_VOLUME").Where(r => I(r[keys[0]]) == area)),
			["L_TEMP_SIGNBOARD"] = Call.Rows(signs.Select(s => Merge(s, new JsonObject()))), ["L_TEMP_RECOVERY"] = Call.Rows(recoveries),
			["M_EVENT"] = Call.Rows(c.M.T("M_EVENT")), ["M_EVENT_QUEST"] = Call.Rows(c.M.T("M_EVENT_QUEST")),
		};
	}

	// Spends the prepared quest's stamina and counts the challenge.
	static JsonObject StartQuestAPI(Call c)
	{
		UserState u = c.User;
		JsonObject q = u.Data.GetValueOrDefault("QUEST") as JsonObject;
		int area = c.Int("AREA_ID"), stage = c.Int("STAGE_ID"), quest = c.Int("QUEST_ID");
		if (q == null || I(q["EVENT"]) == 1 || !IsQuest(q, area, stage, quest)) return Call.Error(400, "quest not prepared");
		JsonObject st = Status(c.M, u);
		st["STM"] = Math.Max(0, I(st["STM"]) - I(q["STM_USE"]));
		JsonObject detail = u.T("U_QUEST_DETAIL").FirstOrDefault(d => IsQuest(d, area, stage, quest));
		if (detail != null) detail["CHALLENGE_COUNT"] = I(detail["CHALLENGE_COUNT"]) + 1;
		q["STARTED"] = 1;
		return new JsonObject { ["U_STATUS"] = st.DeepClone(), ["IS_PLAYING"] = c.Int("IS_PLAYING"), ["IS_RAID"] = 0 };
	}
}
