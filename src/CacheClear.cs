/*
 * Each time the object is enabled, OnEnable resets the phase to START. The first Update then asks
 * the shared MC_Loading to fade in, and updateFadeIn polls isFade each frame until it returns
 * false, after which the phase rests in WAIT.
 */
using UnityEngine;

public class CacheClear : MonoBehaviour {

	private enum E_PHASE{
		START,
		WAIT,
		FADE_IN,
		FADE_OUT,
	}

	private E_PHASE ePhase;

	// 有効化時
	private void OnEnable(){
		ePhase = E_PHASE.START;
	}

	// 更新
	private void Update(){
		switch (ePhase) {
		case E_PHASE.START:
			Singleton<MC_Loading>.getInstance.startFadeIn();
			this.ePhase = E_PHASE.FADE_IN;
			break;
		case E_PHASE.WAIT:
			break;
		case E_PHASE.FADE_IN:
			updateFadeIn();
			break;
		case E_PHASE.FADE_OUT:
			updateFadeOut();
			break;
		}
	
	}

	private void updateFadeIn(){
		if (Singleton<MC_Loading>.getInstance.isFade ()) {
			return;
		}

		ePhase = E_PHASE.WAIT;

	}

	private void updateFadeOut(){
		if (Singleton<MC_Loading>.getInstance.isFade ()) {
			return;
		}
		gameObject.SetActive (false);
		Singleton<MC_Loading>.getInstance.startFadeIn();
	}

}
