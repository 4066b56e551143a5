/*
 * Shows a single message and closes on a button press. Awake finds the Text named "Message" among
 * its children, inactive ones included, and setParam copies the "Message" entry into it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MC_WinInheritingError : MC_WinBase
{
	GameObject goMessage;

	void Awake()
	{
		// Look up "Message" only within this dialog's own hierarchy.
		foreach (Text text in GetComponentsInChildren<Text>(true)) {
			if (text.name == "Message") {
				goMessage = text.gameObject;
				break;
			}
		}
	}

	override public void setParam(Dictionary<string, string> dicParam)
	{
		// dicParam must be non-null and must hold "Message"; otherwise this lookup throws.
		goMessage.GetComponent<Text>().text = dicParam["Message"];
	}

	//============================================================
	//============================================================
	public void cbCloseButtonClick()
	{
		if (MC_WindowMng.getInstance.getCurrentWindowId() != nEntryId) {
			return;
		}
		
		MC_Sound.getInstance.loadPlaySE("ClickSound_OK", string.Empty);
		// The window is closed with 0 here, not with nPrevId.
		MC_WindowMng.getInstance.closeWindow(0);
	}	
}
