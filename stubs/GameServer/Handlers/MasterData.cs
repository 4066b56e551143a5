// Server stand-in, data download: master table versions, paged master tables, the asset bundle
// list, and the user's own tables.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using static GameServer.Build;

namespace GameServer;

public static partial class Api
{
	// The master tables the client downloads (those GetMasterTableAPI stores), plus the bundle list.
	static readonly string[] ClientTables =
	{
		"L_GACHA_RATE", "M_AREA", "M_ATTRIBUTE", "M_AVATAR_ITEM", "M_AVATAR_ITEM_RANK_UP_MATERIAL_ITEM", "M_BATTLE_SOUND", "M_CARD",
		"M_CHARACTER", "M_EFFECT", "M_EVENT", "M_EVENT_QUEST", "M_HOME_BANNER", "M_INFORMATION", "M_MUSIC", "M_QUEST", "M_SETTING",
		"M_SOUND", "M_STAGE", "M_TARGET", "M_TARGET_CHARACTER", "M_TARGET_SET", "M_TEXT", "M_TUTORIAL_NAVI_LIST", "M_ASSET_BUNDLE_LIST_2",
	};

	// The user's tables that GetMasterTableAPI also serves.
	static List<JsonObject> UserTable(Call c, string table) => table switch
	{
		"L_BOOK" => Book(c.M, c.User),
		"L_CARD" or "L_USER_AVATAR" or "L_USER_AVATAR_BOOK" or "L_USER_AVATAR_ITEM" or "L_USER_AVATAR_MATERIAL" or "L_MISSION" => c.User.T(table),
		_ => null,
	};

	/// <summary>M_MASTER_MANAGEMENT: each client table in master.json, its row count and a version
	/// taken from its content (so an edited table is downloaded again), unless the master file's own
	/// M_MASTER_MANAGEMENT rows give the table's VERSION.</summary>
	static List<JsonObject> Management(Call c) => ClientTables.Where(c.M.Has).Select(t =>
	{
		List<JsonObject> rows = c.M.T(t);
		JsonNode version = c.M.T("M_MASTER_MANAGEMENT").FirstOrDefault(r => Call.Text(r["TABLE_ID"]) == t)?["VERSION"]?.DeepClone()
			?? BitConverter.ToInt32(SHA256.HashData(Encoding.UTF8.GetBytes(c.M.Root[t].ToJsonString())), 0) & 0xFFFFF;
		return new JsonObject { ["TABLE_ID"] = t, ["VERSION"] = version, ["CNT"] = rows.Count };
	}).ToList();

	static JsonObject GetMasterManagementAPI(Call c) => new JsonObject { ["M_MASTER_MANAGEMENT"] = Call.Rows(Management(c)), ["NOW_DATE"] = Call.Now };

	static JsonObject CheckMasterTableAPI(Call c) => new JsonObject { ["M_MASTER_MANAGEMENT"] = Call.Rows(Management(c)) };

	// One page (S_SETTING MASTER_PAGE_ROWS rows) of a table; DOWNLOAD_MAX_CNT is the last page index.
	static JsonObject GetMasterTableAPI(Call c)
	{
		string table = c.Str("TABLEID");
		JsonObject reply = new JsonObject { ["TABLEID"] = table };
		if (table == "ALL")
		{
			foreach (string t in ClientTables.Where(c.M.Has)) reply[t] = Call.Rows(Served(c, t, c.M.T(t)));
			reply["DOWNLOAD_CNT"] = 0;
			reply["DOWNLOAD_MAX_CNT"] = 0;
			return reply;
		}
		List<JsonObject> rows = UserTable(c, table) ?? c.M.T(table);
		int size = Math.Max(1, c.M.SettingInt("MASTER_PAGE_ROWS")), page = c.Int("DOWNLOAD_CNT");
		reply["DOWNLOAD_CNT"] = page;
		reply["DOWNLOAD_MAX_CNT"] = Math.Max(0, (rows.Count - 1) / size);
		reply[table] = Call.Rows(Served(c, table, rows.Skip(page * size).Take(size)));
		return reply;
	}

	// An information banner of MOVE_TYPE 1 opens its MOVE_VALUE as it is: its "{0}" (the master
	// data's web address, as in the M_SETTING URLs) becomes this server's web URL.
	static IEnumerable<JsonObject> Served(Call c, string table, IEnumerable<JsonObject> rows) => table != "M_INFORMATION" ? rows
		: rows.Select(r => I(r["MOVE_TYPE"]) == 1 ? Merge(r, new JsonObject { ["MOVE_VALUE"] = Call.Text(r["MOVE_VALUE"]).Replace("{0}", WebUrl(c) + "/") }) : r);

	// The bundle list for the platform (1 iOS, 2 Android, 0 both); HASH is that of the bytes served.
	static JsonObject GetMasterAssetBundleAPI(Call c)
	{
		int platform = c.Int("PLATFORM");
		IEnumerable<JsonObject> rows = c.M.T("M_ASSET_BUNDLE_LIST_2").Where(r => platform == 0
			|| Call.Text(r["ASSET_BUNDLE_PATH"]).Contains(platform == 1 ? "/Ios/" : "/Android/"));
		return new JsonObject
		{
			["M_ASSET_BUNDLE_LIST_2"] = Call.Rows(rows.Select(r => Merge(r, new JsonObject
			{
				["HASH"] = Convert.ToHexStringLower(MD5.HashData(Transport.Bundle(Call.Text(r["ASSET_BUNDLE_PATH"])))), ["CRC"] = "0",
			}))),
		};
	}

	// Every user table, or the one named by TABLE_ID (U_PRESENT is sent as L_PRESENT); U_STATUS always.
	static JsonObject GetUserTableAPI(Call c)
	{
		UserState u = c.User;
		string only = c.Str("TABLE_ID");
		JsonObject reply = new JsonObject { ["U_STATUS"] = Status(c.M, u).DeepClone() };
		void Add(string id, string key, Func<JsonNode> value) { if (string.IsNullOrEmpty(only) || only == id) reply[key] = value(); }
		foreach (string t in new[] { "L_USER_AVATAR", "L_USER_AVATAR_BOOK", "L_USER_AVATAR_ITEM", "L_USER_AVATAR_MATERIAL", "L_CARD", "L_MISSION", "U_DECK", "U_QUEST_DETAIL", "U_EVENT", "U_EVENT_DETAIL" })
			Add(t, t, () => Call.Rows(u.T(t)));
		Add("L_BOOK", "L_BOOK", () => Call.Rows(Book(c.M, u)));
		Add("L_REWARD", "L_REWARD", () => Call.Rows(c.M.T("L_REWARD")));
		Add("U_PRESENT", "L_PRESENT", () => Call.Rows(u.T("L_PRESENT").Where(p => I(p["ENABLE"]) == 1)));
		Add("U_DECK_STATUS", "U_DECK_STATUS", () => Call.Rows(DeckStatus(u)));
		Add("U_MATERIAL", "U_MATERIAL", () => Call.Rows(u.T("L_USER_AVATAR_MATERIAL").Select(m => new JsonObject { ["ID"] = I(m["ID"]), ["MATERIAL_ID"] = I(m["MATERIAL_ID"]) })));
		Add("U_QUEST", "U_QUEST", () => u.Quest.DeepClone());
		Add("L_FRIEND", "L_FRIEND", () => Call.Rows(Friends(c.State, u)));
		return reply;
	}
}
