/*
 * Lets the player edit their user name. After Start hides each MC_DrawStyle part and the DRAW
 * phase runs InitializeScene, the edit box shows the name from the first stored U_STATUS record,
 * and labels and messages are loaded from MC_CommonText. CheckUserName copies the input into
 * UserName, validates its length and enables or disables submit. OnSubmitBtn sends UserName
 * through SetUserNameAPI, and on a connected reply resultEditUserName turns MC_GameMaster's error
 * code into a one-button dialog. That dialog's click either returns to editing or, on success,
 * sets isSuccessEdit and starts ACT_OUT, after which the HIDE phase switches Home to PROFILE.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Purchasing;

public class UserNameChange : PageBase {

	///<summary>
    ///ユーザー名最大文字数
    ///Maximum number of characters user name
	///</summary>
	const int	LENGTH_PLAYER_NAME_MAX	= 9;

    /// <summary>
    /// Name that will be submitted. It is seeded from local data in InitializeScene, overwritten
    /// with the input text by CheckUserName, and reloaded from local data after a successful save.
    /// </summary>
    string UserName;

    ///<summary>
    ///ユーザー名編集
    ///User name edit
    ///</summary>
    string UserNameChange_UserName = "ユーザー名";

	
	///<summary>
    ///ユーザー名編集
    ///User name edit
	///</summary>
	string UserNameChange_Error = "登録エラー";
	
	///<summary>
    ///ユーザー名編集
    ///User name edit
	///</summary>
	string UserNameChange_LengthOver = "登録可能な文字数を超えています。";
	
	///<summary>
    ///ユーザー名編集
    ///User name edit
	///</summary>
    string UserNameChange_SuccessMessage = "ユーザー名を登録しました。";

	///<summary>
    ///ユーザー名編集
    ///User name edit
	///</summary>
    string UserNameChange_NGWord = "その名前は使用できません。";

    /// <summary>
    /// These flags tell the HIDE case why the page closed; both lead to the PROFILE page.
    /// </summary>
    private bool isBackButton = false;
    private bool isSuccessEdit = false;

    /// <summary>
    /// Attention text set in InitializeScene; the same label is then set again from MC_CommonText.
    /// </summary>
    private const string UserNameEdit_Attention = "9文字まで入力可能です。";
    
    private const string UIAssetPath = "uiparts";
    private const string UIAssetPath02 = "uiparts02";

    private static Dictionary<string, int> ss;

    #region Main Methods

    private void Awake() {
    }

    void Start() {
        // Creates the parts list only when none exists, then hides and registers each MC_DrawStyle
        // object as in other pages.
        if (listUiParts == null) {
            listUiParts = new List<GameObject>();
        }
        MC_Master.actAllGameObject(gameObject, delegate(GameObject go) {
            if (!go.GetComponent<MC_DrawStyle>())
                return;
            addParts(go);
            go.SetActive(false);
        }, true);
        ePhase = E_PHASE.ACT_IN;
    }

    void OnDestroy() {
        // Calls ToggleStand(false) on the parent Home whenever this page is destroyed.
        Home home = GetComponentInParent<Home>();
        home.ToggleStand(false);
        
        // PlayerStatusで使用したゲームオブジェクトを破棄する。
        // Destroy the game object used in the PlayerStatus
        GameObject go = GameObject.Find("ProfileCharacter");
        // GameObject.Find matches by name and returns only active objects, so an inactive
        // ProfileCharacter is not destroyed here.
        if (go != null) {
            Destroy(go);
        }

    }

    void Update() {

		switch (this.ePhase) {
		case E_PHASE.ACT_IN:
            this.updateActIn();
            break;
		case E_PHASE.DRAW:
			// Reset to NONE first so InitializeScene runs only once.
			this.ePhase = E_PHASE.NONE;
			this.InitializeScene ();
			this.gameObject.GetComponent<CanvasGroup> ().alpha = 1.0f;
            break;
        case E_PHASE.ACT_OUT:
            this.updateActOut();
			break;
		case E_PHASE.HIDE:
			if (this.isPartsAnimComplete ()) {
				this.ePhase = E_PHASE.NONE;

				// Both flags lead to PROFILE. With neither set, the page stays in NONE.
				Home home = GetComponentInParent<Home>();
				if (isBackButton) {
					home.changePage(Home.E_PAGE.PROFILE);
				} else if (isSuccessEdit){
                    home.changePage(Home.E_PAGE.PROFILE);
				}
			}
			break;
			
		}
    }

	///<summary>
	///共通テキストをシーンに反映
    ///Reflect common text in scene
	///</summary>
	public void InitializeScene() {
        // Clears the back flag before the back button listener is added again below.
        isBackButton = false;


        AssetBundle bundle = null;
        Sprite sprite = null;

        // Get AssetBoundle
        bundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);

        //NavigationBar
        GameObject navigationBar = gameObject.transform.FindChild("NavigationBar").gameObject;
        
        sprite = bundle.LoadAsset<Sprite>("_UI_Title_Background" + ".png");
        if (sprite != null) {
            navigationBar.GetComponent<Image>().sprite = sprite;
        }

        //BackButton
        GameObject backButton = navigationBar.transform.FindChild("BackButton").gameObject;

        sprite = bundle.LoadAsset<Sprite>("_UI_Title_Button_Back" + ".png");
        if (sprite != null) {
            backButton.GetComponent<Image>().sprite = sprite;
        }

        UnityAction action = () => { this.OnBackButtonClick();};
        backButton.GetComponent<Button>().onClick.AddListener(action);

        // 共通テキストを取得
        // Get common text
        UserNameChange_Error = Singleton<MC_CommonText>.getInstance.Get("UserNameChange_Error");
		
        UserNameChange_LengthOver = Singleton<MC_CommonText>.getInstance.Get("UserNameChange_LengthOver");
		
        UserNameChange_NGWord = Singleton<MC_CommonText>.getInstance.Get("UserNameChange_NGWord");

        UserNameChange_SuccessMessage = Singleton<MC_CommonText>.getInstance.Get("UserNameChange_SuccessMessage");

        UserNameChange_UserName = Singleton<MC_CommonText>.getInstance.Get("UserNameChange_UserName");


        // Index 0 requires at least one stored U_STATUS record. Because its name seeds both
        // UserName and the input field, submitting without editing sends the stored name.
        U_STATUS u_status = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>(null, MC_LocalData.E_CONDITION.AND)[0];
        UserName = u_status.USER_NAME;

        GameObject editBox = gameObject.transform.FindChild("EditBox").gameObject;

        sprite = bundle.LoadAsset<Sprite>("Player_Detail_Background" + ".png");
        if (sprite != null) {
            editBox.GetComponent<Image>().sprite = sprite;
        }

        editBox.transform.FindChild("InputField").gameObject.GetComponent<InputField>().text = UserName;

        editBox.transform.FindChild("Attention").gameObject.transform.FindChild("Text").gameObject.GetComponent<Text>().text = UserNameEdit_Attention;

        // The caution starts empty; CheckUserName fills it only when a name is too long.
        editBox.transform.FindChild("Caution").gameObject.transform.FindChild("Text").gameObject.GetComponent<Text>().text = string.Empty;

        editBox.transform.FindChild("Title").gameObject.transform.FindChild("Text").gameObject.GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("Title_UserNameChange");

        editBox.transform.FindChild("Attention").gameObject.transform.FindChild("Text").gameObject.GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("UserNameEdit_Attention");

        editBox.transform.FindChild("SubmitBtn").gameObject.transform.FindChild("Text").GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("UserNameChange_Regist");
        
        sprite = bundle.LoadAsset<Sprite>("_UI_Dialog_Button_Yes" + ".png");
        if (sprite != null) {
            editBox.transform.FindChild("SubmitBtn").gameObject.GetComponent<Image>().sprite = sprite;
        }

    }

    /// <summary>
    /// Reads the input into UserName and compares Length, counted in UTF-16 chars, against
    /// LENGTH_PLAYER_NAME_MAX of 9. A 10-char name shows the length-over caution and disables
    /// submit. An empty name disables submit but leaves any earlier caution showing. A name of 1 to
    /// 9 chars clears the caution and enables submit.
    /// </summary>
    public void CheckUserName() {
        GameObject editBox = gameObject.transform.FindChild("EditBox").gameObject;
        UserName = editBox.transform.FindChild("InputField").gameObject.GetComponent<InputField>().text;
        if (UserName.Length == 0 || UserName.Length > LENGTH_PLAYER_NAME_MAX) {
            if (UserName.Length > LENGTH_PLAYER_NAME_MAX) {
                editBox.transform.FindChild("Caution").gameObject.transform.FindChild("Text").gameObject.GetComponent<Text>().text = UserNameChange_LengthOver;
            }
            editBox.transform.FindChild("SubmitBtn").gameObject.GetComponent<Button>().interactable = false;
        } else {
            editBox.transform.FindChild("Caution").gameObject.transform.FindChild("Text").gameObject.GetComponent<Text>().text = string.Empty;
            editBox.transform.FindChild("SubmitBtn").gameObject.GetComponent<Button>().interactable = true;
        }
    }

    /// <summary>
    /// backButton Pushed
    /// </summary>
    public void OnBackButtonClick() {
        // Records the back button as the reason for leaving, then starts the exit through ACT_OUT.
        isBackButton = true;
		Singleton<MC_Sound>.getInstance.loadPlaySE ("ClickSound_OK", string.Empty);
		ePhase = E_PHASE.ACT_OUT;
	}

    #endregion


    #region Window Click

    public void onWindowClick(GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType)
    {
        // Switches on the clicked dialog's name; any name other than these two is ignored.
        switch(go.name)
        {
            case "Win_ReEdit":
				Singleton<MC_Sound>.getInstance.loadPlaySE ("ClickSound_OK", string.Empty);
                // Closes the dialog without leaving the page, so the player can edit again.
                Singleton<MC_WindowMng>.getInstance.closeWindow(0);
                break;

            case "Win_SuccessEdit":
                // The flag is set before ACT_OUT so that the HIDE case goes to PROFILE once the
                // exit animation completes.
                isSuccessEdit = true;
				Singleton<MC_Sound>.getInstance.loadPlaySE ("ClickSound_OK", string.Empty);
                Singleton<MC_WindowMng>.getInstance.closeWindow(0);
				ePhase = E_PHASE.ACT_OUT;
				break;
        }
    }

    #endregion


    #region 登録に関する処理

    ///<summary>
    ///ユーザー名を登録する
    ///Register user name
    ///</summary>
    void _onSetUserNameAPI(bool bConnect) {
        // If the request did not connect, no result dialog is shown and the page stays as it is.
        if (!bConnect) {
            return;
        }
        resultEditUserName();
    }

	public void OnSubmitBtn() {
		// Checks only that the name is non-empty; the 9-character limit is checked in
		// CheckUserName, not here.
		if(UserName!=null && UserName.Length>0) {
            // 送信の場合
            // For transmission
			Singleton<MC_Sound>.getInstance.loadPlaySE ("ClickSound_OK", string.Empty);
           
                // The API is created under the key "SetUserNameAPI" and then requested by that
                // same key. Its reply reaches _onSetUserNameAPI with a connected flag.
                SetUserNameAPI setUserNameAPI = new SetUserNameAPI(UserName, this._onSetUserNameAPI);
                Singleton<MC_ApiMng>.getInstance.createApi("SetUserNameAPI", setUserNameAPI);
                Singleton<MC_ApiMng>.getInstance.request("SetUserNameAPI");
        }else{
            //ユーザー名が空白の場合
            //When the user name is blank
        }
    }

    private void resultEditUserName() {

        string messageText = string.Empty;
        // The defaults assume failure: the title joins the name and error texts, and the dialog is
        // Win_ReEdit. Only code 0 changes both.
        string messageTitle = UserNameChange_UserName + UserNameChange_Error;
		bool IsSuccessfulRegistered = false;
        string nextWindow = "Win_ReEdit";
        //リクエストから帰ってきたエラーコードを取得する
        //Get an error code that has been returned from the request
        switch(Singleton<MC_GameMaster>.getInstance.nUserNameErrCode)
        {
            //成功
            //Success
            case 0:
            // On success, the first U_STATUS record is reloaded, and the dialog shows the name
            // stored there rather than the typed text.
            IsSuccessfulRegistered = true;
                U_STATUS pu_status = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>(null, MC_LocalData.E_CONDITION.AND)[0];
                UserName = pu_status.USER_NAME;
                messageTitle = UserNameChange_UserName;
                messageText = UserNameChange_SuccessMessage + "\n" + UserNameChange_UserName + " : " + UserName;
                nextWindow = "Win_SuccessEdit";
                break;
			// Code 2 also empties the input field, so the rejected name has to be retyped.
			case 2:
				messageText = UserNameChange_NGWord;
				
                GameObject editBox = gameObject.transform.FindChild("EditBox").gameObject;
                editBox.transform.FindChild("InputField").gameObject.GetComponent<InputField>().text = string.Empty;
				break;
			case 3:
				// Code 3 reuses the same length-over text that CheckUserName shows locally.
				messageText = UserNameChange_LengthOver;
				break;
			default:
				// Any other code is appended to the message; for example, code 5 gives the error
				// text, a newline, then " ErrorCode : 5".
				messageText =	UserNameChange_Error + "\n ErrorCode : " + Singleton<MC_GameMaster>.getInstance.nUserNameErrCode;
				break;
        }

        Dictionary<string, string> dicNew = new Dictionary<string, string>();
        dicNew.Add(MC_WindowMng.KEY_TITLE, messageTitle);
        dicNew.Add(MC_WindowMng.KEY_MESSAGE, messageText);
        dicNew.Add(MC_WindowMng.KEY_C_BTN, Singleton<MC_CommonText>.getInstance.Get("OK"));
        // Opens the dialog in CHANGE mode with a single OK button. nextWindow is passed together
        // with onWindowClick, whose cases match the two names chosen above.
        Singleton<MC_WindowMng>.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, nextWindow, dicNew, MC_WindowMng.E_BTN_TYPE.ONE, 0.0f, null, null, onWindowClick, null);

    }

    #endregion
}
