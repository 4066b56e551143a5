using UnityEngine;

/// <summary>
/// Plain phase holder. init sets WAIT, and update switches on the phase, but every case only breaks
/// and nothing here changes it.
/// </summary>
public class Loading {

	private enum E_PHASE{
		WAIT,
		LOADING,
		FADE_IN,
		FADE_OUT,
	}

	private E_PHASE				ePhase;

	public Loading() {
	}

	// 初期化処理
	public void init(){
		ePhase = E_PHASE.WAIT;
	}

	// 更新
	public void update(){
		switch (ePhase) {
		case E_PHASE.WAIT:
			break;

		case E_PHASE.LOADING:
			break;

		case E_PHASE.FADE_IN:
			break;

		case E_PHASE.FADE_OUT:
			break;

		default:
			break;
		}

	}
}
