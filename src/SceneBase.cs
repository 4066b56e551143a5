/*
 * Base scene component. Subclasses call its setup, which binds the UI canvas to the front camera
 * when that camera exists and registers onClickEscape with MC_GameMain for subclasses to override.
 */
using UnityEngine;

public class SceneBase : MonoBehaviour {

	//Common
	private GameObject				goCanvasBG;
	public GameObject				goCanvasUI;

	// Use this for initialization
	private void Awake () {
	
	}

	// Use this for initialization
	private void Start ()
	{
	}

	// Deistroy
	private void OnDestroy ()
	{
	}

	// Update is called once per frame
	private void Update () {
	
	}

	protected void setup(){
		goCanvasUI = GameObject.Find("UI_Canvas");
		GameObject cameraObject = GameObject.Find("Front_Camera");
		// Without Front_Camera the canvas keeps its existing render mode and sorting layer. Only
		// its local position is reset.
		if (null != cameraObject) {
			goCanvasUI.GetComponent<Canvas> ().renderMode = RenderMode.ScreenSpaceCamera;
			goCanvasUI.GetComponent<Canvas> ().worldCamera = cameraObject.GetComponent<Camera> ();
			goCanvasUI.GetComponent<Canvas> ().planeDistance = 10f;
			goCanvasUI.GetComponent<Canvas> ().sortingLayerName = "BG";
		}
		goCanvasUI.transform.localPosition = Vector3.zero;

		Singleton<MC_GameMain>.getInstance.setOnClickEscape( new UnityEngine.Events.UnityAction( onClickEscape ) );
	}

	protected void release(){
	}

	public virtual void onClickEscape(){
	}
}
