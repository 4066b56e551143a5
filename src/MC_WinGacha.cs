/*
 * Provides button callbacks that act only while the window manager reports this window as current;
 * the title callback closes the window with nPrevId and then calls onLeftClick with a null object
 * and ONE.
 */
using UnityEngine;
using UnityEngine.UI;

public class MC_WinGacha : MC_WinBase
{
	//============================================================
	void OnDestroy()
	{
	}

	//============================================================
	//============================================================
	public void cbGachaClick()
	{
		if (MC_WindowMng.getInstance.getCurrentWindowId() != nEntryId) {
			return;
		}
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
