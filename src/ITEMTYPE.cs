/// <summary>
/// Avatar item types (AVATAR_ITEM_TYPE, MC_AvatarItem.AVATAR_ITEM_TYPE_*): the slow weapon is held
/// left, the quick one right.
/// </summary>
public enum ITEMTYPE
{
	AVATARITEMTYPE_HEAD = 1,
	AVATARITEMTYPE_CLOTH = 2,
	AVATARITEMTYPE_WEAPON_SLOW = 3,
	AVATARITEMTYPE_WEAPON_QUICK = 4,
}
