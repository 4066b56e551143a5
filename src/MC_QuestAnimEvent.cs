/*
 * Forwards animation-event callbacks to the Quest component, found in Awake on the object named
 * "Quest", which every handler calls into.
 */
using UnityEngine;

public class MC_QuestAnimEvent : MonoBehaviour {
	private Quest cQuest;
	// Use this for initialization
	void Awake () {
		cQuest = GameObject.Find("Quest").GetComponent<Quest> ();
	}

	public void DeckEffectComplete(){
		cQuest.drawstartBattle ();
	}

	public void pauseCutin(){
		cQuest.cTelop.pouse (cQuest.cTelop.getTelopID ());
		cQuest.cTelop.drawTouth ();
	}
	
	public void timeOver(){
		cQuest.cBattle.skipCardSet (true);
	}
}
