/// <summary>
/// M_SETTING keys, used by name.
/// </summary>
public enum MC_COMMON_SETTING_KEY
{
	CHECK_STAGE_AVATAR_MATCH,
}
