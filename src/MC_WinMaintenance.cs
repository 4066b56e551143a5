/*
 * Shows a maintenance notice. Awake finds the title and message objects by name, and setParam
 * writes the "Title" and "Message" entries, which must both be present. The close button, when
 * this window is current, plays a click sound and closes the window with 0.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MC_WinMaintenance : MC_WinBase
{
	GameObject goTitle;
	GameObject goMessage;

	//============================================================
	void Awake()
	{
		// Both are found by name under this window.
		goTitle	 = findChild("DialogTitle");
		goMessage = findChild("Message");
	}

	//============================================================
	private GameObject findChild(string strName)
	{
		// Searches this object and every descendant, inactive ones included, and returns the first
		// match by name or null if none matches.
		foreach (Transform t in GetComponentsInChildren<Transform>(true)) {
			if (t.name == strName) {
				return t.gameObject;
			}
		}
		return null;
	}

	//============================================================
	override public void setParam(Dictionary<string, string> dicParam)
	{
		goTitle.GetComponent<Text>().text	 = dicParam["Title"];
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
		MC_WindowMng.getInstance.closeWindow(0);
	}	
}
