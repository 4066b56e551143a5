/// <summary>
/// Column values of the avatar item tables.
/// </summary>
public static class M_DEFINE
{
	public enum AVATAR_ITEM_STATUS { EQUIP = 2 }		// STATUS: 1 owned, 2 worn
	public enum AVATAR_NEW_STATUS { NEW = 1 }			// IS_NEW
	public enum AVATAR_ITEM_FAVORITE { FAVORITE = 1 }	// FAVORITE
}
