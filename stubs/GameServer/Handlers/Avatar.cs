// Server stand-in, avatars and costumes: dressing and character change, rank-up with materials and
// gold, recycling into materials (S_RECYCLE), the lock flag and the costume box limit.
using System.Text.Json.Nodes;
using static GameServer.Build;

namespace GameServer;

public static partial class Api
{
	// The avatar's slot for each AVATAR_ITEM_TYPE (1 head, 2 clothes, 3 left, 4 right).
	static readonly string[] AvatarSlots = { null, "HAIR_ID", "CLOTHE_ID", "LEFT_ID", "RIGHT_ID" };

	static JsonObject UserItem(UserState u, int id) => u.T("L_USER_AVATAR_ITEM").FirstOrDefault(i => I(i["ID"]) == id);

	/// <summary>The cost of what the avatar wears, and STATUS 2 (worn) or 1 on every item.</summary>
	static void Dress(UserState u)
	{
		HashSet<int> worn = new HashSet<int>();
		foreach (JsonObject av in u.T("L_USER_AVATAR"))
		{
			int[] ids = AvatarSlots.Skip(1).Select(s => I(av[s])).Where(id => id != 0).ToArray();
			av["AVATAR_COSTS"] = ids.Sum(id => I(UserItem(u, id)?["ITEM_COST"]));
			worn.UnionWith(ids);
		}
		foreach (JsonObject item in u.T("L_USER_AVATAR_ITEM")) item["STATUS"] = worn.Contains(I(item["ID"])) ? 2 : 1;
	}

	static JsonObject AvatarRows(UserState u, params string[] tables)
	{
		JsonObject reply = new JsonObject();
		foreach (string t in tables) reply[t] = t == "U_DECK_STATUS" ? Call.Rows(DeckStatus(u)) : Call.Rows(u.T(t));
		return reply;
	}

	static JsonObject GetUserAvatarAPI(Call c) => AvatarRows(c.User, "L_USER_AVATAR");

	static JsonObject GetUserAvatarItemAPI(Call c) => AvatarRows(c.User, "L_USER_AVATAR_ITEM");

	static JsonObject GetUserAvatarMaterialAPI(Call c) => AvatarRows(c.User, "L_USER_AVATAR_MATERIAL");

	// The sent slots of the user's avatars (0 or an owned item of the slot's type); refused whole,
	// with IS_OVER_COST 1, when an avatar would cost more than AVATAR_COST_MAX.
	static JsonObject ChangeCostumeAPI(Call c)
	{
		UserState u = c.User;
		List<(JsonObject av, int[] ids)> changes = new List<(JsonObject, int[])>();
		foreach (JsonObject sent in c.Objs("U_AVATAR"))
		{
			JsonObject av = u.T("L_USER_AVATAR").FirstOrDefault(a => I(a["ID"]) == I(sent["ID"]));
			if (av == null) continue;
			int[] ids = new int[AvatarSlots.Length];
			for (int t = 1; t < AvatarSlots.Length; t++)
			{
				JsonObject item = UserItem(u, I(sent[AvatarSlots[t]]));
				ids[t] = item != null && I(item["AVATAR_ITEM_TYPE"]) == t ? I(item["ID"]) : 0;
			}
			changes.Add((av, ids));
		}
		bool over = changes.Any(ch => ch.ids.Sum(id => I(UserItem(u, id)?["ITEM_COST"])) > I(u.Status["AVATAR_COST_MAX"]));
		if (!over)
			foreach ((JsonObject av, int[] ids) in changes)
				for (int t = 1; t < AvatarSlots.Length; t++) av[AvatarSlots[t]] = ids[t];
		Dress(u);
		JsonObject reply = AvatarRows(u, "L_USER_AVATAR", "L_USER_AVATAR_ITEM", "U_DECK_STATUS");
		reply["IS_OVER_COST"] = over ? 1 : 0;
		return reply;
	}

	// The sent IS_ACTIVE flags, kept only when exactly one of the user's avatars ends up active.
	static JsonObject ChangeCharacterAPI(Call c)
	{
		List<JsonObject> avatars = c.User.T("L_USER_AVATAR");
		Dictionary<int, int> active = avatars.ToDictionary(a => I(a["ID"]), a => I(a["IS_ACTIVE"]));
		foreach (JsonObject sent in c.Objs("U_AVATAR"))
			if (active.ContainsKey(I(sent["ID"]))) active[I(sent["ID"])] = I(sent["IS_ACTIVE"]) == 1 ? 1 : 0;
		if (active.Values.Count(v => v == 1) == 1)
			foreach (JsonObject a in avatars) a["IS_ACTIVE"] = active[I(a["ID"])];
		JsonObject reply = AvatarRows(c.User, "L_USER_AVATAR", "U_DECK_STATUS");
		reply["U_STATUS"] = Status(c.M, c.User).DeepClone();
		return reply;
	}

	// The lock flag (FAVORITE) of the sent items.
	static JsonObject ChangeUserAvatarItemAPI(Call c)
	{
		foreach (JsonObject sent in c.Objs("U_AVATAR_ITEM"))
			if (UserItem(c.User, I(sent["ID"])) is JsonObject item) item["FAVORITE"] = I(sent["FAVORITE"]) == 1 ? 1 : 0;
		return AvatarRows(c.User, "L_USER_AVATAR_ITEM", "L_USER_AVATAR_BOOK");
	}

	/// <summary>The rank-up rows of an item at a rank, and the error that stops it: 605 at the top
	/// rank, 610 when the item is gone or its rank is not the one sent.</summary>
	static (List<JsonObject> rows, int err) RankUpRows(Call c, JsonObject item, int rank)
	{
		int err = item == null || I(item["RANK"]) != rank ? 610 : rank >= I(item["MAX_RANK"]) ? 605 : 0;
		return (c.M.T("M_AVATAR_ITEM_RANK_UP_MATERIAL_ITEM").Where(r => I(r["AVATAR_ITEM_ID"]) == I(item?["AVATAR_ITEM_ID"]) && I(r["RANK"]) == rank).ToList(), err);
	}

	static JsonObject RequireRankUpMaterialListAPI(Call c)
	{
		(List<JsonObject> rows, int err) = RankUpRows(c, UserItem(c.User, c.Int("U_ITEM_ID")), c.Int("RANK"));
		return new JsonObject { ["M_AVATAR_ITEM_RANK_UP_MATERIAL_ITEM"] = Call.Rows(rows), ["ERRCODE"] = err };
	}

	// Rows by RANK_UP_TYPE: 0 gold, 1 materials, 2 the new ITEM_COST, 3 spare copies of an item
	// (not worn, not locked). Errors: 602 materials short, 603 gold short, 604 the wearer over cost.
	static JsonObject RankUpAvatarItemAPI(Call c)
	{
		UserState u = c.User;
		JsonObject item = UserItem(u, c.Int("U_AVATAR_ITEM_ID"));
		(List<JsonObject> rows, int err) = RankUpRows(c, item, c.Int("RANK"));
		int gold = rows.Where(r => I(r["RANK_UP_TYPE"]) == 0).Sum(r => I(r["MATERIAL_NUM"]));
		List<JsonObject> cost = rows.Where(r => I(r["RANK_UP_TYPE"]) == 2).ToList();
		JsonObject Material(JsonObject r) => u.T("L_USER_AVATAR_MATERIAL").FirstOrDefault(m => I(m["MATERIAL_ID"]) == I(r["MATERIAL_ID"]));
		List<JsonObject> Spares(JsonObject r) => u.T("L_USER_AVATAR_ITEM").Where(i => i != item && I(i["AVATAR_ITEM_ID"]) == I(r["MATERIAL_ID"])
			&& I(i["RANK"]) >= I(r["MATERIAL_RANK"]) && I(i["STATUS"]) != 2 && I(i["FAVORITE"]) != 1).Take(I(r["MATERIAL_NUM"])).ToList();
		JsonObject wearer = u.T("L_USER_AVATAR").FirstOrDefault(a => item != null && AvatarSlots.Skip(1).Any(s => I(a[s]) == I(item["ID"])));
		if (err == 0 && rows.Any(r => I(r["RANK_UP_TYPE"]) == 1 && I(Material(r)?["MATERIAL_CNT"]) < I(r["MATERIAL_NUM"])
			|| I(r["RANK_UP_TYPE"]) == 3 && Spares(r).Count < I(r["MATERIAL_NUM"]))) err = 602;
		if (err == 0 && I(u.Status["GOLD"]) < gold) err = 603;
		if (err == 0 && wearer != null && cost.Count > 0
			&& I(wearer["AVATAR_COSTS"]) - I(item["ITEM_COST"]) + I(cost[0]["MATERIAL_NUM"]) > I(u.Status["AVATAR_COST_MAX"])) err = 604;
		if (err == 0)
		{
			foreach (JsonObject r in rows.Where(r => I(r["RANK_UP_TYPE"]) == 1)) Material(r)["MATERIAL_CNT"] = I(Material(r)["MATERIAL_CNT"]) - I(r["MATERIAL_NUM"]);
			foreach (JsonObject r in rows.Where(r => I(r["RANK_UP_TYPE"]) == 3)) foreach (JsonObject spare in Spares(r)) u.T("L_USER_AVATAR_ITEM").Remove(spare);
			u.Status["GOLD"] = I(u.Status["GOLD"]) - gold;
			item["RANK"] = I(item["RANK"]) + 1;
			if (cost.Count > 0) item["ITEM_COST"] = I(cost[0]["MATERIAL_NUM"]);
			if (I(item["RANK"]) >= I(item["MAX_RANK"]))
				foreach (JsonObject b in u.T("L_USER_AVATAR_BOOK").Where(b => I(b["AVATAR_ITEM_ID"]) == I(item["AVATAR_ITEM_ID"]))) b["IS_MAX_RANK"] = 1;
			Dress(u);
		}
		JsonObject reply = AvatarRows(u, "L_USER_AVATAR", "L_USER_AVATAR_BOOK", "L_USER_AVATAR_ITEM", "L_USER_AVATAR_MATERIAL", "U_DECK_STATUS");
		reply["U_STATUS"] = Status(c.M, u).DeepClone();
		reply["ERR_CODE"] = err;
		return reply;
	}

	// Each recycled item gives, per S_RECYCLE row of its AVATAR_ITEM_ID (or of 0 when it has none),
	// MATERIAL_NUM x its rank of the material and GOLD x its rank. Worn items stop it (608), locked
	// ones too (609). On success the item and material tables hold only what was gained, CNT_LIST
	// the gained count per material row and INT_LIST the totals (stone, gold, yell, cards, costumes,
	// materials); the client reloads the whole tables afterwards.
	static JsonObject RecycleAvatarItemAPI(Call c)
	{
		UserState u = c.User;
		List<JsonObject> items = c.Ints("ID").Distinct().Select(id => UserItem(u, id)).ToList();
		int err = items.Count == 0 || items.Contains(null) ? 610 : items.Any(i => I(i["STATUS"]) == 2) ? 608 : items.Any(i => I(i["FAVORITE"]) == 1) ? 609 : 0;
		JsonObject reply;
		if (err != 0)
		{
			reply = AvatarRows(u, "L_USER_AVATAR_ITEM", "L_USER_AVATAR_MATERIAL", "L_USER_AVATAR_BOOK");
			reply["INT_LIST"] = new JsonObject();
			reply["CNT_LIST"] = new JsonObject();
		}
		else
		{
			List<JsonObject> rules = c.M.T("S_RECYCLE");
			Dictionary<JsonObject, int> gained = new Dictionary<JsonObject, int>();
			int gold = 0;
			foreach (JsonObject item in items)
			{
				List<JsonObject> own = rules.Where(r => I(r["AVATAR_ITEM_ID"]) == I(item["AVATAR_ITEM_ID"])).ToList();
				foreach (JsonObject r in own.Count > 0 ? own : rules.Where(r => I(r["AVATAR_ITEM_ID"]) == 0))
				{
					int n = I(r["MATERIAL_NUM"]) * I(item["RANK"]);
					gold += I(r["GOLD"]) * I(item["RANK"]);
					if (n <= 0) continue;
					JsonObject row = Build.Material(c.State, u, I(r["MATERIAL_ID"]), n);
					gained[row] = gained.GetValueOrDefault(row) + n;
				}
				u.T("L_USER_AVATAR_ITEM").Remove(item);
			}
			u.Status["GOLD"] = I(u.Status["GOLD"]) + gold;
			int[] totals = { 0, gold, 0, 0, 0, gained.Values.Sum() };
			reply = new JsonObject
			{
				["INT_LIST"] = Call.Rows(totals.Select(k => new JsonObject { ["KEY"] = k })), ["L_USER_AVATAR_ITEM"] = new JsonObject(),
				["L_USER_AVATAR_MATERIAL"] = Call.Rows(gained.Keys), ["CNT_LIST"] = Call.Rows(gained.Select(g => new JsonObject { ["ID"] = I(g.Key["ID"]), ["CNT"] = g.Value })),
				["L_USER_AVATAR_BOOK"] = Call.Rows(u.T("L_USER_AVATAR_BOOK")),
			};
		}
		reply["U_STATUS"] = Status(c.M, u).DeepClone();
		reply["ERR_CODE"] = err;
		return reply;
	}

	static JsonObject ExpandCostumeBoxAPI(Call c) => ExpandBox(c, "COSTUME_MAX", "COSTUME_BOX_EXPAND", "COSTUME_MAX_LIMIT");
}
