/*
 * Checks an entered user ID and password. OnEnable clears both input fields, the end-edit
 * callbacks copy their text, and the OK and cancel buttons only set a phase that the next Update
 * acts on. A match or a cancel fades out through MC_Loading and then deactivates this object; a
 * mismatch opens an error window and returns to WAIT.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


public class Inheriting : MonoBehaviour {

	#region define

	private enum E_PHASE{
		START,
		WAIT,
		CANCEL,
		END_EDIT,
		FADE_IN,
		FADE_OUT,
	}
	#endregion


	#region field

	private E_PHASE	ePhase;
	private GameObject goUserIdField;
	private GameObject goPasswordField;
	private string sInputedUserId;
	private string sInputedPassword;
	private readonly string DEBUG_PASS = "pass";

	#endregion

	#region main
	// 有効化時
	private void OnEnable(){
		// Resetting to START on every enable replays the fade-in. GameObject.Find only finds
		// active objects by name, so a renamed or inactive field leaves these null and the lines
		// below throw.
		ePhase = E_PHASE.START;

		goUserIdField = GameObject.Find ("UserIdField");
		goPasswordField = GameObject.Find ("PasswordField");

		sInputedUserId = string.Empty;
		sInputedPassword = string.Empty;

		goUserIdField.GetComponent<InputField> ().text = string.Empty;
		goPasswordField.GetComponent<InputField> ().text = string.Empty;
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
		case E_PHASE.END_EDIT:
			// The ID is checked first and && short-circuits, so a wrong ID skips the password
			// check. Both values come from the last end-edit events, not from the live field text.
			if (isCorrectUserId () && isCorrectPassword ()) {
				Singleton<MC_Loading>.getInstance.startFadeOut ();
				this.ePhase = E_PHASE.FADE_OUT;
			} else {
				openErrorDialog ();
				this.ePhase = E_PHASE.WAIT;
			}
			break;
		// Cancel skips validation and fades out exactly as a successful entry does.
		case E_PHASE.CANCEL:
			
				Singleton<MC_Loading>.getInstance.startFadeOut ();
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

	#endregion

	#region  sequence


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
	#endregion


	//IDが間違っていないか判定する
	private bool isCorrectUserId(){
		// string.Equals here is ordinal and case-sensitive, so for example "abc" against "ABC"
		// fails.
		if (!sInputedUserId.Equals (Singleton<MC_Config>.getInstance.sUserId)) {
			Debug.Log ("UserIdが間違っています。");
			return false;
		}
		return true;
	}


	//パスワードが間違っていないか判定する
	private bool isCorrectPassword(){
		// The stored password must match DEBUG_PASS exactly, using the same ordinal comparison as
		// the ID check.
		if (!sInputedPassword.Equals (DEBUG_PASS)) {
			return false;
		}
		return true;
	}

	//ダイアログを立ち上げる
	private void openErrorDialog(){
		Dictionary<string, string> arrReplacement = new Dictionary<string, string> ();

		string sMessage = "引継ぎコード または パスワードが\n" +
		                  "間違っているか、有効期限が切れて\n" +
		                  "います。";
		arrReplacement.Add ( MC_WindowMng.KEY_MESSAGE, sMessage );
		Singleton<MC_WindowMng>.getInstance.addLoadPrefab(
			MC_WindowMng.E_ADD_MODE.CHANGE,
			"Win_InheritingError",
			"Graphics/Common/Prefab/",
			arrReplacement );
	}

	/*
	 * ユーザーIDの入力欄の入力が終了した際に呼び出される
	 * 入力された文字列を記憶する
	 */
	public void onEndInputUserId(){
		sInputedUserId = goUserIdField.GetComponent<InputField> ().text;
		Debug.Log (sInputedUserId + "が入力されました。");
	}

	/*
	 * パスワードの入力欄の入力が終了した際に呼び出される
	 * 入力された文字列を記憶する
	 */
	public void onEndInputPassword(){
		sInputedPassword = goPasswordField.GetComponent<InputField> ().text;
		Debug.Log ("パスワードが入力されました。");
	}

	//キャンセルボタンをタップ
	public void onTapCancelButton(){
		Singleton<MC_Sound>.getInstance.loadPlaySE ( "ClickSound_Cancel" );
		this.ePhase = E_PHASE.CANCEL;
	}

	//OKボタンをタップ
	public void onTapOkButton(){
		Singleton<MC_Sound>.getInstance.loadPlaySE ( "ClickSound_OK" );
		this.ePhase = E_PHASE.END_EDIT;
	}
}
