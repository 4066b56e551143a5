/// <summary>
/// Window ids for MC_WindowMng.closeWindow. The web view dialog opens on its own (E_ADD_MODE.CHANGE),
/// so closing it returns to no earlier window.
/// </summary>
public static class WINDOW_TAG
{
	public const int DIALOG_WEBVIEW_2 = 0;
}
