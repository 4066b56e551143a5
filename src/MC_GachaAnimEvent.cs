/*
 * Drives the gacha animation steps. It raises the public flags AnimationIsDone and
 * ShowResultSceneTrigger, sends the card count to the Animator on the object named Scene and turns
 * on rarity markers under the comet slots. ManupilateAnimation sets the count first and then the
 * markers. The skip button fades out the halo sound and raises both flags at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class MC_GachaAnimEvent : MonoBehaviour {

	private const bool ON = true;
	private const bool OFF = false;
	
	public bool AnimationIsDone;
	public bool ShowResultSceneTrigger;
	public GameObject FadeObj;

	public GachaSoundEffectComponent _gachaSoundEffectComponentInstance;


	void Start () {
		switchCollider (OFF);
	}

	void Update ()
	{
	}
	
	void AnimationEnded(){
		AnimationIsDone = true;
	}

	void readyToPrepareResultScene(){
		ShowResultSceneTrigger = true;		
	}

	void setCardCount(int cardCount){
		GameObject obj;
		obj = GameObject.Find("Scene");
		if(obj != null){
			obj.GetComponent<Animator>().SetInteger ("cardNum", cardCount);
		}
	}


	/// <summary>
	/// Card i drives comet child i, and a null card still uses up its slot. RARE 1–2 shows N, 3–4
	/// R, 5–6 SR and 7–8 SSR, while any other value reuses the previous card's marker name.
	/// </summary>
	void switchTheRarelityOfComet(List<L_CARD> _lcardList){
		int count = 0;
		string rarelity = string.Empty;
		GameObject obj, subObj;
		obj = gameObject.transform.FindChild ("Gacha_Animation_01x10").transform.FindChild ("Comet_Gold").gameObject;
		foreach (L_CARD _lcard in _lcardList) {
			if (_lcard == null) {
				count++;
				continue;
			}
			switch (_lcard.RARE) {
			case 1:
				rarelity = "N";
				break;
			case 2:
				rarelity = "N";
				break;
			case 3:
				rarelity = "R";
				break;
			case 4:
				rarelity = "R";
				break;
			case 5:
				rarelity = "SR";
				break;
			case 6:
				rarelity = "SR";
				break;
			case 7:
				rarelity = "SSR";
				break;
			case 8:
				rarelity = "SSR";
				break;
			default:
				break;
			}
			subObj = obj.transform.GetChild (count).gameObject;
			subObj.transform.FindChild (rarelity).gameObject.SetActive (true);
			count++;
		}
	}

	public void AnimationSkipButtonOnClick() {

        Debug.Log("Called AnimationSkipButtonOnClick.");

        _gachaSoundEffectComponentInstance.fadeOutHaloSound();

        if (!this.ShowResultSceneTrigger)
        {
            this.readyToPrepareResultScene();
        }

        AnimationEnded();
    }

	public void switchCollider(bool isTurnOn){
	}

	public void turnOnCollider(){
		switchCollider (ON);
	}

	public void makeActiveBackgroundCluster(){
		GameObject obj = null;
		// FindObjectsOfTypeAll also returns inactive objects, which GameObject.Find cannot see,
		// and the scene check excludes prefab assets that belong to no scene.
		foreach (GameObject go in Resources.FindObjectsOfTypeAll<GameObject> ()) {
			if (go.name == "BackgroundCluster" && go.scene.IsValid ()) {
				obj = go;
				break;
			}
		}
		obj.SetActive (true);
	}

	public void ManupilateAnimation(List<L_CARD> _lcardList){
		this.setCardCount (_lcardList.Count);
		this.switchTheRarelityOfComet (_lcardList);
	}
}
