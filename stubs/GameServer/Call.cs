// Server stand-in: one API request as the handlers see it, and the helpers that shape replies
// the way the client's MC_GameData reads them.
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer;

/// <summary>Handlers: one static method per API class name, in partial class files under
/// Handlers/ (JsonObject Name(Call c)).</summary>
public static partial class Api
{
	public static Func<Call, JsonObject> Find(string name)
	{
		MethodInfo m = typeof(Api).GetMethod(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, new[] { typeof(Call) });
		return m == null || m.ReturnType != typeof(JsonObject) ? null : m.CreateDelegate<Func<Call, JsonObject>>();
	}
}

public class Call
{
	// APIs that may come before the caller has an account.
	static readonly HashSet<string> Open = new HashSet<string> { "GetDomainServerAPI", "CreateUserAPI" };

	public ServerHost Host { get; }
	public string Api { get; }
	public JsonObject Req { get; }
	public string Origin { get; }
	public UserState User { get; }
	public GameState State => Host.State;
	public Master M => Host.State.Master;
	public bool NeedsUser => !Open.Contains(Api) && !(Api == "StartAppAPI" && Int("USER_ID") == 0) && !GameServer.Api.ForAnyone(this);

	public Call(ServerHost host, string api, JsonObject req, string origin)
	{
		Host = host; Api = api; Req = req; Origin = origin;
		User = host.State.Find(Int("USER_ID"), Str("UUID"));
	}

	public int Int(string key, int def = 0) => Num(Req[key], def);
	public string Str(string key) => Req[key] is JsonValue v && v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : Req[key]?.ToJsonString();

	/// <summary>An int list: numbers, numeric strings, or rows (their first numeric field, or the named one).</summary>
	public List<int> Ints(string key, string field = null)
	{
		List<int> list = new List<int>();
		if (Req[key] is JsonArray a)
			foreach (JsonNode n in a)
				if (n is JsonObject o) { JsonNode f = field != null ? o[field] : o.Select(p => p.Value).FirstOrDefault(x => x is JsonValue); if (f != null) list.Add(Num(f)); }
				else if (n != null) list.Add(Num(n));
		return list;
	}

	/// <summary>A list of table rows (MiniJSON stand-in serialises rows by their properties); other items are skipped.</summary>
	public List<JsonObject> Objs(string key) => Req[key] is JsonArray a ? a.OfType<JsonObject>().ToList() : new List<JsonObject>();

	public static int Num(JsonNode n, int def = 0)
	{
		if (n is not JsonValue v) return def;
		if (v.GetValueKind() == JsonValueKind.Number) return (int)Dbl(v);
		return int.TryParse(v.ToString(), out int i) ? i : def;
	}

	public static double Dbl(JsonNode n) => n is JsonValue v && double.TryParse(v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : v.ToJsonString(), NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0;

	public static string Text(JsonNode n) => n is JsonValue v && v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : n?.ToJsonString() ?? string.Empty;

	public static JsonObject Result(int code, string message, string word = "") =>
		new JsonObject { ["CODE"] = code, ["MESSAGE"] = message, ["MAINTENANCE_WORD"] = word };

	public static JsonObject Error(int code, string message) => new JsonObject { ["RESULT"] = Result(code, message) };

	/// <summary>A row list as setParams reads it: an object of row objects, {} when empty.</summary>
	public static JsonObject Rows(IEnumerable<JsonObject> rows)
	{
		JsonObject o = new JsonObject();
		int i = 0;
		foreach (JsonObject r in rows) o[(i++).ToString()] = r.DeepClone();
		return o;
	}

	public static string Now => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
}
