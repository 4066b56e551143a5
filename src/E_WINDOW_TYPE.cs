/// <summary>
/// Window ids for MC_WindowMng.closeWindow: NOMAL returns to no earlier window.
/// </summary>
public static class E_WINDOW_TYPE
{
	public const int NOMAL = 0;
}
