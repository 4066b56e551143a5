using UnityEngine;

/*
 *  @Class Name : Win_Recovery
 *  @Comment    : リカバリーモードを表示するウインダウです
 * 
 * 					
 * 	@Functions
 * 					Awake			: 初期処理
 * 
 * 
 * 				
 * 	@Functions
 * 					cbYesButtonClick: Yesボタンクリック
 * 					cbNoButtonClick	: Noボタンクリック
 */



public class MC_WinRecovery : MC_WinBase {
	
	// goObjectの取得
	private GameObject goTitle;
	private GameObject goMessage;


	/*--------
	name   : Awake()
	summary: 初期処理
	arg    :
	return : -
	--------*/
	void Awake (){
		// goObjectの取得
		// Both are found by name under this window.
		foreach (Transform t in GetComponentsInChildren<Transform>(true)) {
			if (t.name == "DialogTitle") goTitle = t.gameObject;
			if (t.name == "Message") goMessage = t.gameObject;
		}
	}

	
	/*--------
	name   : setParam()
	summary: ダイアログが作成時に親から予め呼ばれる
	arg    : 
		dicParam	初期化に必要な情報
	return : -
	--------*/
	override public void setParam(System.Collections.Generic.Dictionary<string, string> dicParam)
	{
		// Both KEY_TITLE and KEY_MESSAGE must be in dicParam; a missing key or a null dictionary
		// throws.
		goTitle.GetComponent<UnityEngine.UI.Text>().text = dicParam [MC_WindowMng.KEY_TITLE];	
		goMessage.GetComponent<UnityEngine.UI.Text>().text = dicParam [MC_WindowMng.KEY_MESSAGE];	
		
	}

	/*--------
	name   : cbYesButtonClick()
	summary: YESボタンクリック
	arg    :
	return : -
	--------*/
	public void cbYesButtonClick()
	{
		Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty);
		// Yes and No close the same way and differ only in the sound played.
		Singleton<MC_WindowMng>.getInstance.closeWindow(0);
	}

	/*--------
	name   : cbNoButtonClick()
	summary: NOボタンクリック
	arg    :
	return : -
	--------*/
	public void cbNoButtonClick()
	{
		Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_Cancel", string.Empty);
		Singleton<MC_WindowMng>.getInstance.closeWindow(0);
	}
}
