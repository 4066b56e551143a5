/*
 * Advances the horizontal snap banner to the next screen once more than three seconds pass.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

public class SlideGachaBanner : MonoBehaviour {
	
	private float timer;
	private HorizontalScrollSnap snap;
	private GameObject scrollContent;

	void Start () {
		scrollContent = GameObject.Find ("BannerContent");
		snap = GetComponent<HorizontalScrollSnap> ();
		snap.onEndSnap = new HorizontalScrollSnap.OnEndSnapCallback (OnEndSnap);
		timer = 0f;
	}
	
	void Update () {
		timer += Time.deltaTime;

		if (timer > 3f) {
			timer = 0f;
			Slide ();
		}
	}

	private void Slide () {
		snap.NextScreen ();
	}

	private void OnEndSnap(int screen) {
		// Any finished snap, including a manual swipe, restarts the three-second countdown.
		timer = 0;
	}
}
