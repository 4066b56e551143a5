/*
 * Quest selection page driven by a phase value: Start collects each object under keyName that
 * carries MC_DrawStyle as a part and hides it, Update advances the current phase, and onClick acts
 * only in the DRAW phase.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestSelect : PageBase
{
	private static Dictionary<string, int> switchIndexMap;

	private void Start()
	{
		MC_Master.actAllGameObject(GameObject.Find(keyName), delegate(GameObject go)
		{
			if (!(bool)go.GetComponent<MC_DrawStyle>())
			{
				return;
			}
			addParts(go);
			go.SetActive(false);
		}, true);
	}

	private void OnDestroy()
	{
	}

	private void Update()
	{
		switch (ePhase)
		{
		case E_PHASE.ACT_IN:
			updateActIn();
			break;
		case E_PHASE.DRAW:
			break;
		case E_PHASE.ACT_OUT:
			updateActOut();
			break;
		case E_PHASE.HIDE:
			// HIDE moves to NONE only once isPartsAnimComplete returns true, so this check repeats
			// every frame until then.
			if (isPartsAnimComplete())
			{
				ePhase = E_PHASE.NONE;
			}
			break;
		}
	}

	public void onClick(GameObject go)
	{
		// Clicks during ACT_IN, ACT_OUT or HIDE are ignored, so a press cannot change page
		// mid-transition.
		if (ePhase == E_PHASE.DRAW)
		{
			switch (go.name)
			{
			case "PresentBtn(DS)":
				goHome.GetComponent<Home>().changePage(Home.E_PAGE.MY_PAGE);
				break;
			}
		}
	}
}
