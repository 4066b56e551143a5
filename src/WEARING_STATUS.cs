/// <summary>
/// L_USER_AVATAR_ITEM.STATUS (MC_AvatarItem.AVATAR_ITEM_HAVE / AVATAR_ITEM_ON).
/// </summary>
public enum WEARING_STATUS
{
	NOT_WEARING = 1,
	WEARING = 2,
}
