using UnityEngine;

public class GachaSoundEffectComponent : MonoBehaviour {
    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    // Play Halo SE.
	public void startToPlayHaloSound () {
        // Plays once per call; a fade counterpart does nothing.
        MC_Sound.getInstance.loadPlaySE("SE-G01_4416");
	}
	public void fadeOutHaloSound () {
	}

    public void playCometLandingSound() {
        MC_Sound.getInstance.loadPlaySE("0627SE-B61m_4416");
    }
}
