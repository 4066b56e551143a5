// Server stand-in, friends and coin purchases. A friendship is a pair of links (L_FRIEND_LINK, one
// in each user's state) whose STATE_ID is as the client's FriendStateID: 1 friends, 2 applied (the
// other side holds 7). A purchase is granted once per store receipt whose signature checks.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using static GameServer.Build;

namespace GameServer;

public static partial class Api
{
	static JsonObject LinkOf(UserState a, int otherId) => a.T("L_FRIEND_LINK").FirstOrDefault(l => I(l["FRIEND_ID"]) == otherId);

	/// <summary>Sets a's link to b (made if missing); state 0 removes it.</summary>
	static void SetLink(UserState a, UserState b, int state)
	{
		JsonObject l = LinkOf(a, b.UserId);
		if (state == 0 && l != null) a.T("L_FRIEND_LINK").Remove(l);
		if (state == 0) return;
		if (l == null) a.T("L_FRIEND_LINK").Add(l = new JsonObject { ["FRIEND_ID"] = b.UserId, ["FAVORITE"] = 0, ["IS_NEW"] = 1 });
		l["STATE_ID"] = state;
	}

	static void SetLinks(UserState a, UserState b, int mine, int theirs)
	{
		SetLink(a, b, mine);
		SetLink(b, a, theirs);
	}

	static UserState Other(Call c, int id) => c.State.Users.TryGetValue(id, out UserState f) && f != c.User ? f : null;

	static JsonObject FriendRow(Call c, UserState f) => Friend(c.State, f, LinkOf(c.User, f.UserId) ?? new JsonObject());

	static JsonObject GetUserFriendAPI(Call c) => new JsonObject { ["U_STATUS"] = Status(c.M, c.User).DeepClone(), ["L_FRIEND"] = Call.Rows(Friends(c.State, c.User)) };

	// The user with that id, as seen from the caller (STATE_ID 0: no link); no row when there is none.
	static JsonObject SearchUserFriendAPI(Call c)
	{
		UserState f = Other(c, c.Int("FRIEND_ID"));
		return new JsonObject { ["L_FRIEND"] = Call.Rows(f == null ? new JsonObject[0] : new[] { FriendRow(c, f) }) };
	}

	// STATE_ID 2 applies (to someone who applied first: friends), 3 cancels one's application,
	// 4 refuses an application received. STATUS 0 done, 2 applied already, 3 friends already,
	// 5 nothing to act on (no such user, or the application is gone).
	static JsonObject ApplyUserFriendAPI(Call c)
	{
		UserState f = Other(c, c.Int("FRIEND_ID"));
		int mine = f == null ? -1 : I(LinkOf(c.User, f.UserId)?["STATE_ID"]), status = 0;
		switch (c.Int("STATE_ID"))
		{
			case 2:
				if (mine == 1 || mine == 2) status = mine == 1 ? 3 : 2;
				else if (mine == 7) SetLinks(c.User, f, 1, 1);
				else if (f != null) SetLinks(c.User, f, 2, 7);
				else status = 5;
				break;
			case 3 when mine == 2:
			case 4 when mine == 7:
				SetLinks(c.User, f, 0, 0);
				break;
			default: status = 5; break;
		}
		return new JsonObject { ["L_FRIEND"] = f == null ? new JsonObject() : FriendRow(c, f), ["STATUS"] = status };
	}

	// Each application received from the listed users becomes a friendship; STATUS 5 if one is gone.
	static JsonObject PermitUserFriendAPI(Call c)
	{
		int status = 0;
		foreach (int id in c.Ints("FRIEND_ID_LIST"))
		{
			UserState f = Other(c, id);
			if (f != null && I(LinkOf(c.User, id)?["STATE_ID"]) == 7) SetLinks(c.User, f, 1, 1);
			else status = 5;
		}
		return new JsonObject { ["U_STATUS"] = Status(c.M, c.User).DeepClone(), ["L_FRIEND"] = new JsonObject(), ["STATUS"] = status };
	}

	// Ends the friendships (or any link) with the listed users, on both sides.
	static JsonObject RefuseUserFriendAPI(Call c)
	{
		foreach (int id in c.Ints("FRIEND_ID_LIST"))
		{
			if (Other(c, id) is UserState f) SetLinks(c.User, f, 0, 0);
			else c.User.T("L_FRIEND_LINK").RemoveAll(l => I(l["FRIEND_ID"]) == id);
		}
		return new JsonObject { ["U_STATUS"] = Status(c.M, c.User).DeepClone(), ["L_FRIEND"] = new JsonObject() };
	}

	static JsonObject SetUserFriendFavoriteAPI(Call c)
	{
		UserState f = Other(c, c.Int("FRIEND_ID"));
		JsonObject l = f == null ? null : LinkOf(c.User, f.UserId);
		if (l != null && I(l["STATE_ID"]) == 1) l["FAVORITE"] = c.Int("FAVORITE") == 1 ? 1 : 0;
		return new JsonObject { ["L_FRIEND"] = Call.Rows(l == null ? new JsonObject[0] : new[] { FriendRow(c, f) }) };
	}

	// ---- coin purchases (L_PAYMENT rows in the user's state; PAY "1" bought, then as PayComplete sends it)

	// The store's order JSON (ANDROID_SIGNED_DATA) must carry the signature the store gives it (Base64
	// SHA-1 of the text), the product and the receipt id; a receipt of another user is refused.
	static JsonObject PayBuyingAPI(Call c)
	{
		string data = c.Str("ANDROID_SIGNED_DATA") ?? "", receipt = c.Str("RECEIPT_ID") ?? "", product = c.Str("PRODUCT_ID");
		JsonObject order = null;
		try { order = JsonNode.Parse(data) as JsonObject; } catch (System.Text.Json.JsonException) { }
		JsonObject item = c.M.T("L_PAYMENT_ITEM").FirstOrDefault(p => Call.Text(p["PRODUCT_ID"]) == product);
		bool valid = item != null && order != null && receipt != "" && c.Str("ANDROID_SIGNATURE") == Convert.ToBase64String(SHA1.HashData(Encoding.UTF8.GetBytes(data)))
			&& Call.Text(order["productId"]) == product && Call.Text(order["orderId"] ?? order["purchaseToken"]) == receipt
			&& !c.State.Users.Values.Any(u => u != c.User && u.T("L_PAYMENT").Any(p => Call.Text(p["RECEIPT_ID"]) == receipt));
		if (!valid) return Call.Error(300, "invalid receipt");
		JsonObject pay = c.User.T("L_PAYMENT").FirstOrDefault(p => Call.Text(p["RECEIPT_ID"]) == receipt);
		if (pay == null)
		{
			c.User.T("L_PAYMENT").Add(pay = new JsonObject
			{
				["PAYMENT_ID"] = c.State.NextId().ToString(), ["PRODUCT_ID"] = product, ["PAY"] = "1", ["RECEIPT_ID"] = receipt,
				["IOS_RECEIPT"] = "", ["ANDROID_SIGNED_DATA"] = data, ["ANDROID_SIGNATURE"] = c.Str("ANDROID_SIGNATURE"),
			});
			c.User.Status["PURCHASE_STONE"] = I(c.User.Status["PURCHASE_STONE"]) + I(item["NUM"]);
		}
		return new JsonObject { ["L_PAYMENT"] = pay.DeepClone() };
	}

	static JsonObject PayCompleteAPI(Call c)
	{
		JsonObject pay = c.User.T("L_PAYMENT").FirstOrDefault(p => Call.Text(p["PAYMENT_ID"]) == c.Str("PAYMENT_ID") && Call.Text(p["RECEIPT_ID"]) == c.Str("RECEIPT_ID"));
		if (pay == null) return Call.Error(300, "unknown payment");
		pay["PAY"] = c.Str("PAY");
		return new JsonObject();
	}
}
