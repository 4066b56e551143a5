/// <summary>
/// Constants shared by several screens.
/// </summary>
public static class CommonConstants
{
	// M_INFORMATION.MOVE_TYPE, numbered like BannerParameterComponent.HomeBannerMoveType
	public enum InfoBannerLinkType
	{
		Browser = 1,		// URL as it is
		BrowserClear = 2,	// URL with user id and UUID
		WebView = 3,		// community web view
	}

	// L_LOGIN_BONUS / L_ROOKIE_BONUS GET_STATUS (1: got on an earlier day)
	public enum E_LOGIN_BONUS_STATE
	{
		NOT_GET = 0,
		TODAY_GET = 2,
	}

	// Animator parameter "LoginAchieved": the flag is lowered to play the stamp
	public enum E_LOGIN_ACHIEVE_STATE
	{
		NOT_ACHIEVED = 0,
	}
}
