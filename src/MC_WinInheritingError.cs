using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Data-transfer error dialog showing a single message.
/// </summary>
public class MC_WinInheritingError : MC_WinBase
{
	GameObject goMessage;

	void Awake()
	{
		// GameObject.Find searches the whole scene by name, so another active "Message" object
		// could be picked instead.
		goMessage = GameObject.Find("Message");
	}

	override public void setParam(Dictionary<string, string> dicParam)
	{
		// The "Message" key is required; without it the lookup throws.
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
		// Closes with id 0, not nPrevId.
		MC_WindowMng.getInstance.closeWindow(0);
	}	
}
