/*
 * Shows a confirmation page for a transfer ID. Start registers each child that has an MC_DrawStyle
 * as a UI part and hides it, and Update then steps through the PageBase phases. In the DRAW phase,
 * InitializeScene loads sprites from the "uiparts" asset bundle. It fills the box with the
 * password, the nine-digit code and the expiry from the first stored U_TRANSFER record, and sets
 * the labels from MC_CommonText. A button handler records which button was pressed, plays a sound
 * and starts ACT_OUT. Once HIDE sees the part animations complete, Home switches to the
 * TRANSFER_PUBLISH_ID page.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Purchasing;


public class TransferPublishIdConfirm : PageBase {
    //戻るボタン
    //Back button

    private bool isBackButton = false;

    //次へボタン
    //Next button
    private bool isTransferPublishIdConfirm = false;
    
	private void Awake () {
		
	}

    /// <summary>
    /// Key of the asset bundle that every sprite on this page is loaded from.
    /// </summary>
    private const string UIAssetPath = "uiparts";

    void Start () {
        // Creates the parts list only when none exists yet, so addParts below has a list to work
        // with.
        if (listUiParts == null) {
			listUiParts = new List<GameObject> ();
		}
		// Each visited object that carries an MC_DrawStyle is registered through addParts and then
		// deactivated. Objects without one are skipped.
		MC_Master.actAllGameObject (gameObject, delegate(GameObject go) {
			if (!go.GetComponent<MC_DrawStyle> ()) return;
			addParts (go);
			go.SetActive (false);
		}, true);
		// Starting in ACT_IN makes Update run updateActIn from the next frame on.
		ePhase = E_PHASE.ACT_IN;
	}

    void OnDestroy() {
        
    }

    void Update () {
		switch (this.ePhase) {
		case E_PHASE.ACT_IN:
            this.updateActIn();
            break;
		case E_PHASE.DRAW:
			// The phase is reset to NONE before InitializeScene, so the page is built once rather
			// than on every frame.
			this.ePhase = E_PHASE.NONE;
			this.InitializeScene ();
			// The CanvasGroup is made fully opaque only after all text and sprites have been
			// filled in.
			this.gameObject.GetComponent<CanvasGroup> ().alpha = 1.0f;
            break;
        case E_PHASE.ACT_OUT:
            this.updateActOut();
            break;
        case E_PHASE.HIDE:
			// Until isPartsAnimComplete reports true, this case runs again on every frame.
			if (this.isPartsAnimComplete ()) {
				this.ePhase = E_PHASE.NONE;

				// Both buttons lead to the TRANSFER_PUBLISH_ID page. If neither flag is set, the
				// page just stays in NONE.
				if(isBackButton) {
					Home home =  GetComponentInParent<Home>();
                    home.changePage(Home.E_PAGE.TRANSFER_PUBLISH_ID);
				} else if (isTransferPublishIdConfirm) {
                    Home home = GetComponentInParent<Home>();
                    home.changePage(Home.E_PAGE.TRANSFER_PUBLISH_ID);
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
        // Clears the back flag before the back button is wired up again below.
        isBackButton = false;


        AssetBundle bundle = null;
        Sprite sprite = null;

        // Get AssetBoundle
        bundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);

        //NavigationBar
        GameObject navigationBar = gameObject.transform.FindChild("NavigationBar").gameObject;
        
        sprite = bundle.LoadAsset<Sprite>("_UI_Title_Background" + ".png");
        // A null sprite leaves the Image's current sprite in place.
        if (sprite != null) {
            navigationBar.GetComponent<Image>().sprite = sprite;
        }

        //BackButton
        GameObject backButton = navigationBar.transform.FindChild("BackButton").gameObject;

        sprite = bundle.LoadAsset<Sprite>("_UI_Title_Button_Back" + ".png");
        if (sprite != null) {
            backButton.GetComponent<Image>().sprite = sprite;
        }

        // Routes clicks on the back button to OnBackButtonClick.
        UnityAction action = () => { this.OnBackButtonClick();};
        backButton.GetComponent<Button>().onClick.AddListener(action);

        //ユーザーＩＤの取得
        //Getting user codes
        List<U_TRANSFER> u_list = Singleton<MC_LocalData>.getInstance.loadData<U_TRANSFER>(null, MC_LocalData.E_CONDITION.AND);
        // Index 0 requires at least one stored U_TRANSFER record. The converted ID must parse as
        // an int and is then zero-padded to nine digits, so "12345" becomes "000012345".
        string fixedUserID = string.Format("{0:000000000}", int.Parse(MC_User.ConvertDispUserID(u_list[0].CUSTOMER_ID)));

        GameObject transferPublishIdConfirmBox = gameObject.transform.FindChild("TransferPublishIdConfirmBox").gameObject;
        // Password, code and expiry all come from the same record, and AVAILABLE_DATE is shown
        // exactly as stored.
        transferPublishIdConfirmBox.transform.FindChild("Password").gameObject.transform.FindChild("Background").gameObject.transform.FindChild("Text").gameObject.GetComponent<Text>().text = u_list[0].PASSWORD;
        transferPublishIdConfirmBox.transform.FindChild("Code").gameObject.transform.FindChild("Background").gameObject.transform.FindChild("Text").gameObject.GetComponent<Text>().text = fixedUserID;
        transferPublishIdConfirmBox.transform.FindChild("CodeLimit").gameObject.transform.FindChild("Background").gameObject.transform.FindChild("Text").gameObject.GetComponent<Text>().text = u_list[0].AVAILABLE_DATE;

        //ご利用ID発行メッセージ
        //Hi ID message
        transferPublishIdConfirmBox.transform.FindChild("Message").gameObject.transform.FindChild("Text").gameObject.GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("Message_TransferPublish3");


        //パスワード
        //Password
        transferPublishIdConfirmBox.transform.FindChild("Password").gameObject.transform.FindChild("Text").gameObject.GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("Password");

        //ご利用ID
        //Hi ID
        transferPublishIdConfirmBox.transform.FindChild("Code").gameObject.transform.FindChild("Text").gameObject.GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("TransferCode");

        //注意
        //attention
        transferPublishIdConfirmBox.transform.FindChild("Attention").gameObject.transform.FindChild("Text").gameObject.GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("Message_TransferAlert_TransferID");


        //ご利用期限
        //expires
        transferPublishIdConfirmBox.transform.FindChild("CodeLimit").gameObject.transform.FindChild("Text").gameObject.GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("TransferCodeLimit");
        
        //Submit Button Name設定
        //Submit Button Name setting
        transferPublishIdConfirmBox.transform.FindChild("SubmitBtn").gameObject.transform.FindChild("Text").gameObject.GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("OK");

        // From here on, sprites are assigned without a null check, so a missing asset leaves the
        // Image with no sprite.
        sprite = null;
        sprite = bundle.LoadAsset<Sprite>("_UI_StripePanel_LL_Background" + ".png");
        transferPublishIdConfirmBox.GetComponent<Image>().sprite = sprite;

        sprite = null;
        sprite = bundle.LoadAsset<Sprite>("_UI_Dialog_Button_Yes" + ".png");
        transferPublishIdConfirmBox.transform.FindChild("SubmitBtn").gameObject.GetComponent<Image>().sprite = sprite;

        sprite = null;
        // One background sprite is shared by the password, code and expiry fields.
        sprite = bundle.LoadAsset<Sprite>("Player_Detail_CommentEdit_Background" + ".png");
        transferPublishIdConfirmBox.transform.FindChild("Password").gameObject.transform.FindChild("Background").gameObject.GetComponent<Image>().sprite = sprite;
        transferPublishIdConfirmBox.transform.FindChild("Code").gameObject.transform.FindChild("Background").gameObject.GetComponent<Image>().sprite = sprite;
        transferPublishIdConfirmBox.transform.FindChild("CodeLimit").gameObject.transform.FindChild("Background").gameObject.GetComponent<Image>().sprite = sprite;


    }

    ///<summary>
    ///backButton Pushed
    ///</summary>
    public void OnBackButtonClick() {
        // Records which button closed the page, so the HIDE case in Update knows where to go.
        isBackButton = true;
		Singleton<MC_Sound>.getInstance.loadPlaySE ("ClickSound_OK", string.Empty);
		ePhase = E_PHASE.ACT_OUT;
	}

    public void OnConfirmButtonClick() {
        // Takes the same exit path as the back button, but marks the confirm button as the cause.
        isTransferPublishIdConfirm = true;
		Singleton<MC_Sound>.getInstance.loadPlaySE ("ClickSound_OK", string.Empty);
		ePhase = E_PHASE.ACT_OUT;
	}

}
