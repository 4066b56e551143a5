/*
 * Handles the error window's two buttons. Each ignores clicks unless the window manager reports
 * this window as current, then closes it with nPrevId. Retry then asks MC_ApiMng to reconnect,
 * while title hands control to onLeftClick with a null object and ONE.
 */
using UnityEngine;
using UnityEngine.UI;

public class MC_WinError : MC_WinBase
{
	//============================================================
	void OnDestroy()
	{
	}

	//============================================================
	//============================================================
	public void cbRetryClick()
	{
		if (MC_WindowMng.getInstance.getCurrentWindowId() != nEntryId) {
			return;
		}

		MC_WindowMng.getInstance.closeWindow(nPrevId);
		MC_ApiMng.getInstance.reConnect();
	}

	//============================================================
	//============================================================
	public void cbTitleClick()
	{
		if (MC_WindowMng.getInstance.getCurrentWindowId() != nEntryId) {
			return;
		}

		MC_WindowMng.getInstance.closeWindow(nPrevId);
		if (null != onLeftClick) {
			onLeftClick(null, MC_WindowMng.E_BTN_TYPE.ONE);
		}
	}
}
