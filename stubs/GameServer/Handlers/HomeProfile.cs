// Server stand-in, profile and account transfer: comment, user name (S_SETTING NG_WORDS,
// USER_NAME_MAX, COMMENT_MAX), transfer ID publish / confirm / start (TRANSFER_VALID_DAYS).
using System.Text.Json.Nodes;
using static GameServer.Build;

namespace GameServer;

public static partial class Api
{
	static bool HasNgWord(Call c, string text) =>
		c.M.Setting("NG_WORDS").Split(',', StringSplitOptions.RemoveEmptyEntries).Any(w => text.Contains(w, StringComparison.OrdinalIgnoreCase));

	// STATUS: 0 saved, 1 too long, 2 a banned word.
	static JsonObject EditProfileAPI(Call c)
	{
		string comment = c.Str("COMMENT") ?? string.Empty;
		int status = HasNgWord(c, comment) ? 2 : comment.Length > c.M.SettingInt("COMMENT_MAX") ? 1 : 0;
		if (status == 0) c.User.Status["COMMENT"] = comment;
		return new JsonObject { ["U_STATUS"] = Status(c.M, c.User).DeepClone(), ["STATUS"] = status };
	}

	// ERR_CODE: 0 saved, 1 empty, 2 a banned word, 3 too long.
	static JsonObject SetUserNameAPI(Call c)
	{
		string name = c.Str("USER_NAME") ?? string.Empty;
		int err = name.Trim().Length == 0 ? 1 : HasNgWord(c, name) ? 2 : name.Length > c.M.SettingInt("USER_NAME_MAX") ? 3 : 0;
		if (err == 0) c.User.Status["USER_NAME"] = name;
		// The name asked for after the tutorial quest's result ends the tutorial.
		if (err == 0) c.User.Status["IS_TUTORIAL_DONE"] = 1;
		return new JsonObject { ["U_STATUS"] = Status(c.M, c.User).DeepClone(), ["ERR_CODE"] = err };
	}

	// The transfer ID is the account's user ID; the code is good until AVAILABLE_DATE.
	static JsonObject TransferRow(UserState u, string oldUuid = "") => new JsonObject
	{
		["USER_ID"] = u?.UserId ?? 0, ["CUSTOMER_ID"] = u?.UserId ?? 0, ["PASSWORD"] = Call.Text(u?.Data.GetValueOrDefault("TRANSFER")?["PASSWORD"]),
		["AVAILABLE_DATE"] = Call.Text(u?.Data.GetValueOrDefault("TRANSFER")?["AVAILABLE_DATE"]), ["OLD_UUID"] = oldUuid,
	};

	static JsonObject TransferReply(UserState u, JsonObject row) => new JsonObject
	{
		["U_TRANSFER"] = row, ["LV"] = I(u?.Status["LV"]), ["USER_NAME"] = Call.Text(u?.Status["USER_NAME"]),
	};

	// The account another player may take over: its published code, matching password, not expired.
	static UserState TransferTarget(Call c)
	{
		UserState t = c.State.Users.GetValueOrDefault(c.Int("CUSTOMER_ID"));
		JsonNode code = t?.Data.GetValueOrDefault("TRANSFER");
		return code != null && t != c.User && Call.Text(code["PASSWORD"]) == c.Str("PASSWORD")
			&& DateTime.Parse(Call.Text(code["AVAILABLE_DATE"])) >= DateTime.Now ? t : null;
	}

	static JsonObject PublishUserTransferAPI(Call c)
	{
		c.User.Data["TRANSFER"] = new JsonObject
		{
			["PASSWORD"] = c.Str("PASSWORD"), ["AVAILABLE_DATE"] = DateTime.Now.AddDays(c.M.SettingInt("TRANSFER_VALID_DAYS")).ToString("yyyy-MM-dd HH:mm:ss"),
		};
		return TransferReply(c.User, TransferRow(c.User));
	}

	// USER_ID 0 in U_TRANSFER: no account matches the ID and password.
	static JsonObject ConfirmUserTransferAPI(Call c)
	{
		UserState t = TransferTarget(c);
		return TransferReply(t, TransferRow(t));
	}

	// The account moves to the caller's device: it gets a new UUID (the old device is logged out),
	// the code is used up, and OLD_UUID tells the device to drop the data of its former account.
	static JsonObject StartUserTransferAPI(Call c)
	{
		UserState t = TransferTarget(c);
		if (t == null) return Call.Error(400, "no transfer for " + c.Str("CUSTOMER_ID"));
		JsonObject row = TransferRow(t, c.User.Uuid);
		t.Uuid = Guid.NewGuid().ToString();
		t.Status["UUID"] = t.Uuid;
		t.Data.Remove("TRANSFER");
		JsonObject reply = TransferReply(t, row);
		reply["U_STATUS"] = Status(c.M, t).DeepClone();
		return reply;
	}
}
