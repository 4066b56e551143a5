// Server stand-in, debug scenes: DebugCard asks for master data from a debug boot, before any login
// (user 0), so master data that reads no user's state is served to anyone.
namespace GameServer;

public static partial class Api
{
	/// <summary>The bundle list, and a master table (not one of the user's own tables).</summary>
	internal static bool ForAnyone(Call c) =>
		c.Api == "GetMasterAssetBundleAPI" || c.Api == "GetMasterTableAPI" && ClientTables.Contains(c.Str("TABLEID"));
}
