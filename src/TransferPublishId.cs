/*
 * Lets the player choose a password and request a transfer ID for it from the server, then moves
 * to the publish confirmation page. Start hides the MC_DrawStyle parts and enters ACT_IN. The DRAW
 * phase runs InitializeScene to fill texts and sprites and clear the password box.
 * OnClickPublishButton checks the password locally and sends PublishUserTransferAPI. Its callback
 * sets the confirm flag and starts ACT_OUT, after which HIDE hands the next page to
 * Home.changePage.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class TransferPublishId : PageBase {
    const string UIAssetPath = "uiparts";
	bool isBackButton;
    /// <summary>
    /// Set only by the publish callback; HIDE checks it after isBackButton.
    /// </summary>
    bool isTransferPublishIdConfirm;

    void Awake()
    {
    }

    /// <summary>
    /// The password input object, found by InitializeScene; it is null until a DRAW has run, and
    /// OnClickPublishButton reads it.
    /// </summary>
    public GameObject TransferPassword
    {
        get; set;
    }

	// Use this for initialization
	void Start() {
		// Creates the parts list only if none exists yet, before addParts is called.
		if (listUiParts == null) {
			listUiParts = new List<GameObject>();
		}
		// Each visited object carrying MC_DrawStyle is registered as a part and hidden until
		// ACT_IN runs.
		MC_Master.actAllGameObject(gameObject,
		                           (GameObject go) => {
			if (!go.GetComponent<MC_DrawStyle>()) {
				return;
			}
			addParts(go);
			go.SetActive(false);
		}, true);
		
		ePhase = E_PHASE.ACT_IN;
	}

    void OnDestroy()
    {
    }
	
	// Update is called once per frame
	void Update () {
		switch (ePhase) {
		case E_PHASE.ACT_IN:
			updateActIn();
			break;
		case E_PHASE.DRAW:
			// ePhase is cleared first so the setup and listener registration run once per DRAW.
			ePhase = E_PHASE.NONE;
			InitializeScene();
			
			GetComponent<CanvasGroup>().alpha = 1f;
			break;
		case E_PHASE.ACT_OUT:
			updateActOut();
			break;
		case E_PHASE.HIDE:
			// Navigation waits for the outgoing animation, then resets ePhase so the page change
			// fires once.
			if (isPartsAnimComplete()) {
				ePhase = E_PHASE.NONE;
				if (isBackButton) {
					Home home = GetComponentInParent<Home>();
					home.changePage (Home.E_PAGE.TRANSFER_MENU);
				} else if (isTransferPublishIdConfirm) {
					Home home = GetComponentInParent<Home>();
					home.changePage (Home.E_PAGE.TRANSFER_PUBLISH_ID_CONFIRM);
				}
			}
			break;
		}
	}

	public void InitializeScene() {
		isBackButton = false;

        AssetBundle bundle = null;
        Sprite sprite = null;

        bundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);

        // The navigation bar sprites are applied only when the bundle returns them.
        GameObject navBarObj = transform.FindChild("NavigationBar").gameObject;
        sprite = bundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Background"));
        if (sprite != null)
        {
            navBarObj.GetComponent<Image>().sprite = sprite;
        }

        GameObject navBarButtonObj = navBarObj.transform.FindChild("BackButton").gameObject;
        sprite = bundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Button_Back"));
        if (sprite != null)
        {
            navBarButtonObj.GetComponent<Image>().sprite = sprite;
        }

        // The back button calls OnBackButtonClick, which leads back to the transfer menu.
        UnityEngine.Events.UnityAction callback = () => { OnBackButtonClick(); };
        navBarButtonObj.GetComponent<Button>().onClick.AddListener(callback);

        GameObject transferPublishBox = transform.FindChild("TransferPublishBox").gameObject;
        TransferPassword = transferPublishBox.transform.FindChild("InputField").gameObject;
        // Both the field value and its Text child are emptied, so the previous password is not
        // shown on return.
        TransferPassword.GetComponent<InputField>().text = string.Empty;
        TransferPassword.transform.FindChild("Text").gameObject.GetComponent<Text>().text = string.Empty;

        GameObject btnSubmit = transferPublishBox.transform.FindChild("SubmitBtn").gameObject;
        btnSubmit.transform.FindChild("Text").gameObject.GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("Publish");

        GameObject titleMessage = transferPublishBox.transform.FindChild("Title").gameObject;
        titleMessage.transform.FindChild("Text").gameObject.GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("Message_TransferPublish1");

        GameObject attentionMessage = transferPublishBox.transform.FindChild("Attention").gameObject;
        attentionMessage.transform.FindChild("Text").gameObject.GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("Message_TransferPublish2");

        GameObject alertMessage = transferPublishBox.transform.FindChild("Caution").gameObject;
        alertMessage.transform.FindChild("Text").gameObject.GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("Message_TransferAlert");

        // Set sprite for object
        sprite = null;
        // The panel, submit button and input field sprites are assigned even when LoadAsset
        // returns null.
        sprite = bundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_StripePanel_LL_Background"));
        transferPublishBox.GetComponent<Image>().sprite = sprite;

        sprite = null;
        sprite = bundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Dialog_Button_Yes"));
        btnSubmit.GetComponent<Image>().sprite = sprite;

        sprite = null;
        sprite = bundle.LoadAsset<Sprite>(string.Format("{0}.png", "Player_Detail_CommentEdit_Background"));
        transferPublishBox.transform.FindChild("InputField").GetComponent<Image>().sprite = sprite;
	}

	public void OnBackButtonClick() {
		isBackButton = true;
		Singleton<MC_Sound>.getInstance.loadPlaySE ("ClickSound_OK");
		ePhase = E_PHASE.ACT_OUT;
	}

    public void OnClickPublishButton()
    {
        Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK");
        // The password is read raw, without trimming, so spaces count against the rule below.
        string tmpPass = TransferPassword.GetComponent<InputField>().text;

        // Accepts 6 to 12 ASCII letters or digits only. For example, abc12 fails on length, abc123
        // passes, and abc-123 fails the pattern.
        if(tmpPass.Length >= 6 && tmpPass.Length <= 12 && Regex.Match(tmpPass, @"^[a-zA-Z0-9]+$").Success)
        {
            // The password is stored in MC_GameMaster before the request is sent, so it is already
            // set when the callback runs.
            Singleton<MC_GameMaster>.getInstance.sTransferPassword = tmpPass;
            PublishUserTransferAPI comm = new PublishUserTransferAPI(tmpPass, _onPublishUserTransferAPI);
            Singleton<MC_ApiMng>.getInstance.createApi("PublishUserTransferAPI", comm);
            // 通信
            Singleton<MC_ApiMng>.getInstance.request("PublishUserTransferAPI");
        }
        else
        {
            // Any rejected password shows Win_TransferPublish2 with the same attention text the
            // page displays.
            Dictionary<string, string> paramTable = new Dictionary<string, string>();
            paramTable.Add(MC_WindowMng.KEY_TITLE, Singleton<MC_CommonText>.getInstance.Get(string.Empty));
            paramTable.Add(MC_WindowMng.KEY_MESSAGE, Singleton<MC_CommonText>.getInstance.Get("Message_TransferPublish2"));
            paramTable.Add(MC_WindowMng.KEY_C_BTN, Singleton<MC_CommonText>.getInstance.Get("Close"));
            Singleton<MC_WindowMng>.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, "Win_TransferPublish2", paramTable, MC_WindowMng.E_BTN_TYPE.ONE, 0f, null, null, onWindowClick);
            return;
        }
    }

    /// <summary>
    /// Only Win_TransferPublish2 is handled, playing the OK sound and closing window 0; other names
    /// are ignored.
    /// </summary>
    public void onWindowClick(GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType)
    {
        switch (go.name)
        {
            case "Win_TransferPublish2":
                {
                    Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK");
                    Singleton<MC_WindowMng>.getInstance.closeWindow(0);
                }
                break;
        }
    }

    void _onPublishUserTransferAPI(bool bConnect)
    {
        // On a failed connection the page stays as it is and no flag is set.
        if (!bConnect)
        {
            return;
        }

        // Publish success
        isTransferPublishIdConfirm = true;
        // Starting ACT_OUT leads to HIDE, which opens the publish confirmation page because the
        // confirm flag is now set.
        ePhase = E_PHASE.ACT_OUT;
    }
}
