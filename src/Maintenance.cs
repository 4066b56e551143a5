/*
 * Shows a maintenance screen and lets the player recheck whether maintenance has ended. Start
 * fills in the message and the optional end time from MC_GameMaster and PlayerPrefs. The update
 * button sends a check through MC_ApiMng. Its callback either rebuilds the message while the
 * server still reports maintenance, or opens an end window whose OK clears the stored dates and
 * returns to the title scene.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Maintenance : MonoBehaviour {

	private enum E_PHASE{
		START,
		WAIT,
		UPDATE,
		FADE_IN,
		FADE_OUT,
	}

	private E_PHASE	ePhase;
	private static Dictionary<string, int> th;

	// 有効化時
	private void OnEnable(){
		ePhase = E_PHASE.START;
	}

	// 起動処理
	private void Start () {
		SetDateMessage();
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
		case E_PHASE.UPDATE:
			Singleton<MC_Loading>.getInstance.startFadeOut();

			this.ePhase = E_PHASE.FADE_OUT;
			break;
		case E_PHASE.FADE_IN:
			updateFadeIn();
			break;
		case E_PHASE.FADE_OUT:
			updateFadeOut();
			break;
		}

	}

	//フェードインの更新
	private void updateFadeIn(){
		if (Singleton<MC_Loading>.getInstance.isFade ()) {
			return;
		}

		ePhase = E_PHASE.WAIT;

	}

	//フェードアウトの更新
	private void updateFadeOut(){
		if (Singleton<MC_Loading>.getInstance.isFade ()) {
			return;
		}
		gameObject.SetActive (false);
		Singleton<MC_Loading>.getInstance.startFadeIn();

	}

	public void onTapUpdateButton(){
		Singleton<MC_Sound>.getInstance.loadPlaySE ( "ClickSound_OK" );

		// The current time string makes the API name differ between taps made in different
		// seconds. The same composed name is used both to create and to request the call.
		string sApiKey = System.DateTime.Now.ToString();
		StartAppAPI cStartAppApi = new StartAppAPI(_onCheckMaintenanceAPI);
		Singleton<MC_ApiMng>.getInstance.createApi("CheckMaintenanceAPI " + sApiKey, cStartAppApi );
		Singleton<MC_ApiMng>.getInstance.request( "CheckMaintenanceAPI " + sApiKey );
	}


	private void SetDateMessage(){
		// メンテナンスメッセージの設定
		
		MC_GameMaster gameMaster = Singleton<MC_GameMaster>.getInstance;
		// An empty sMaintenanceWord falls back to the built-in notice text.
		if ( gameMaster.sMaintenanceWord != string.Empty ){
			gameObject.transform.FindChild("MaintenanceMessage").gameObject.GetComponent<Text>().text = gameMaster.sMaintenanceWord;
		} else {
			gameObject.transform.FindChild ("MaintenanceMessage").gameObject.GetComponent<Text> ().text =
				"ただいまメンテナンスのため、\n一部サービスを休止させて頂きます。\nお客様にはご不便をおかけ致しますが、\n何卒ご理解頂きますようお願い申し上げます。";
		}
		
		//開始時刻と終了時刻が表示されているかどうか
		string timeStart = PlayerPrefs.GetString("StartDate", string.Empty);
		string timeEnd = PlayerPrefs.GetString("EndDate", string.Empty);
		// The end time is shown only when both keys are non-empty, even though only EndDate is
		// displayed. The keys are then deleted, so a later call hides both date lines unless
		// something has stored them again.
		if(timeStart != string.Empty && timeEnd != string.Empty){
			gameObject.transform.FindChild("DateMessage").gameObject.GetComponent<Text>().text = "終了予定時刻\n" + timeEnd;
			//表示したらデータを削除する
			PlayerPrefs.DeleteKey("StartDate");
			PlayerPrefs.DeleteKey("EndDate");
			PlayerPrefs.Save ();

			gameObject.transform.FindChild("DateMessage").gameObject.SetActive(true);
			gameObject.transform.FindChild("AttentionMessage").gameObject.SetActive(true);
		}else{
			gameObject.transform.FindChild("DateMessage").gameObject.SetActive(false);
			gameObject.transform.FindChild("AttentionMessage").gameObject.SetActive(false);
		}
	}

	private void _onCheckMaintenanceAPI( bool bConnect ){
		// A failed connection does nothing, which leaves the phase in WAIT so the button can be
		// tapped again.
		if (!bConnect) {
			return;
		}

		MC_ApiMng.E_SERVER_ERROR eServerCode = (MC_ApiMng.E_SERVER_ERROR)Singleton<MC_GameData>.getInstance.cResult.CODE;

		//メンテナンスか通信が失敗した場合は終了
		if (MC_ApiMng.E_SERVER_ERROR.MAINTENANCE == eServerCode
			|| MC_ApiMng.E_SERVER_ERROR.EMERGENCY_MAINTENANCE == eServerCode) {
			// The message is rebuilt. Fresh dates appear only if new StartDate and EndDate values
			// were saved since the last call.
			SetDateMessage();
			return;
		}
		

		Dictionary<string, string> arrReplacement = new Dictionary<string, string> ();

		// Any other code, success included, is treated as maintenance ended. It opens a one-button
		// window whose click is routed to onWindowClick.
		arrReplacement.Add(MC_WindowMng.KEY_TITLE, string.Empty);
		arrReplacement.Add(MC_WindowMng.KEY_MESSAGE, Singleton<MC_CommonText>.getInstance.Get("Maintenance_End_DialogMessage"));
		arrReplacement.Add(MC_WindowMng.KEY_C_BTN, Singleton<MC_CommonText>.getInstance.Get("OK"));

		Singleton<MC_WindowMng>.getInstance.addCommonPrefab(
			MC_WindowMng.E_ADD_MODE.CHANGE, 
			"Win_MaintenanceEnd",
			arrReplacement,
			MC_WindowMng.E_BTN_TYPE.ONE,
			0.0f,
			null,
			null,
			this.onWindowClick
			);
	}

	public void onWindowClick( GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType ){
		switch (go.name) {
		case "Win_MaintenanceEnd":
			Singleton<MC_Sound>.getInstance.loadPlaySE ( "ClickSound_OK" );
			//表示したらデータを削除する
			PlayerPrefs.DeleteKey("StartDate");
			PlayerPrefs.DeleteKey("EndDate");
			PlayerPrefs.Save ();
			Singleton<MC_WindowMng>.getInstance.closeWindow(0);
			Singleton<MC_GameMain>.getInstance.changeScene(MC_GameMain.E_SCENE.TITLE);
			break;
		}
	}


	public void onTwitterBtnClick(){
		//マスターデータのTwitterのURLが登録されていれば開く
		Dictionary<string, object> arrCondition = new Dictionary<string, object>();
		arrCondition.Add("SETTING_KEY","TWITTER_URL");
		List<M_SETTING> lsM_SETTING = Singleton<MC_LocalData>.getInstance.loadData<M_SETTING>(arrCondition, MC_LocalData.E_CONDITION.AND );
		// The first matching M_SETTING row is used only when its value contains the text http.
		// Otherwise the fixed fallback page opens.
		if(lsM_SETTING != null && lsM_SETTING.Count > 0 && lsM_SETTING[0].SETTING_VALUE.Contains("http")){
			Application.OpenURL("" + lsM_SETTING[0].SETTING_VALUE);
		}else{
			Application.OpenURL("https://twitter.com/example_official");
		}
	}
}
