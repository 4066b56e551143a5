using UnityEngine;

public class ResetData : SceneBase {

	//Common
	private MC_GameMain		gameMain;
	private GameObject goLog;

	// Use this for initialization
	private void Awake () {
		
	}

	// Use this for initialization
	private void Start ()
	{
		this.gameMain = Singleton<MC_GameMain>.getInstance;
		this.gameMain.init();

		// GameObject.Find only returns active objects, so this lookup must run while "Log" is
		// still active; after SetActive(false) a second Start would find nothing.
		this.goLog = GameObject.Find( "Log" );
		this.goLog.SetActive( false );
	}

	// Deistroy
	private void OnDestroy ()
	{
	}

	// Update is called once per frame
	private void Update () {
	
	}

	/// <summary>
	/// Clears every saved preference through MC_PlayerPrefs, not only settings for this screen.
	/// </summary>
	public void onClickPlayerPrefasReset(){
		Debug.Log ("Reset PlayerPrefas!!");
		Singleton<MC_PlayerPrefs>.getInstance.deleteAll ();
	}
}
