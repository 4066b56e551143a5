/*
 * Lets the player enter a nine-digit transfer code and a password, checks them locally, and sends
 * them to ConfirmUserTransferAPI. If the server finds a match, it moves on to the transfer
 * confirmation page. Unity calls Start, which hides the MC_DrawStyle parts and enters ACT_IN.
 * Update then runs a phase machine: DRAW fills the page through InitializeScene, and HIDE picks
 * the next page from whichever navigation flag a button or the API callback set before switching
 * to ACT_OUT. In the Home scene navigation goes through Home.changePage; in any other scene the
 * page builds or hides neighbouring objects itself and destroys its own GameObject.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TransferInputId : PageBase {
    const string UIAssetPath = "uiparts";
	/// <summary>
	/// Each handler that leaves the page sets one of these three flags before switching to ACT_OUT,
	/// and the HIDE phase tests them in the order back, confirm, menu.
	/// </summary>
	bool isBackButton;
    bool isTransferMenu;
    bool isTransferConfirm;
    /// <summary>
    /// Cached by InitializeScene and read by OnClickSendButton and _onConfirmUserTransferAPI, so
    /// sending needs a DRAW phase to have run first.
    /// </summary>
    GameObject codeText;
    GameObject passwordText;
    GameObject transferInputBox;

    void Awake()
    {
    }

	// Use this for initialization
	void Start() {
		// Creates the parts list only if none exists yet, before addParts is called for the parts
		// below.
		if (listUiParts == null) {
			listUiParts = new List<GameObject>();
		}
		// Each visited object that carries MC_DrawStyle is registered with addParts and
		// deactivated, so no part shows before the ACT_IN phase runs.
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
		// ACT_IN and ACT_OUT hand each frame to the base class helpers; DRAW and HIDE are one-shot
		// steps that reset ePhase to NONE so they run once.
		switch (ePhase) {
		case E_PHASE.ACT_IN:
			updateActIn();
			break;
		case E_PHASE.DRAW:
			// ePhase is cleared before InitializeScene so the setup and listener registration
			// happen once per DRAW rather than every frame.
			ePhase = E_PHASE.NONE;
			InitializeScene();
			
			// The CanvasGroup is made fully opaque only after the texts, sprites and fields have
			// been filled in.
			GetComponent<CanvasGroup>().alpha = 1f;
			break;
		case E_PHASE.ACT_OUT:
			updateActOut();
			break;
		case E_PHASE.HIDE:
                // Navigation waits until isPartsAnimComplete reports the outgoing animation
                // finished, so the next page never replaces one still animating.
                if (isPartsAnimComplete())
                {
				ePhase = E_PHASE.NONE;
				if (isBackButton) {
					Home home = GetComponentInParent<Home>();
					home.changePage (Home.E_PAGE.TRANSFER_MENU);
				} else if (isTransferConfirm) {
                        // Section changes when SceneManager.GetActiveScene().name == "Home"
                        if (SceneManager.GetActiveScene().name == "Home")
                        {
					Home home = GetComponentInParent<Home>();
					home.changePage (Home.E_PAGE.TRANSFER_CONFIRM);
                        }
                        else
                        {
                            // Outside Home, the confirmation page is built from the Resources
                            // prefab under this page's parent, at the local origin with unit scale
                            // and its NavigationBar hidden. This page is then destroyed.
                            GameObject tmp = gameObject.transform.parent.gameObject;
                            GameObject newPage = (GameObject)Object.Instantiate(Resources.Load("Graphics/Home/Prefab/TransferConfirm"));
                            newPage.transform.SetParent(tmp.transform);
                            newPage.transform.localPosition = Vector2.zero;
                            newPage.transform.localScale = Vector3.one;
                            newPage.transform.FindChild("NavigationBar").gameObject.SetActive(false);
                            Destroy(gameObject);
                        }
                }
                else if (isTransferMenu)
                {
                        // Section changes when SceneManager.GetActiveScene().name == "Home"
                        if (SceneManager.GetActiveScene().name == "Home")
                        {
                            Home home = GetComponentInParent<Home>();
                            home.changePage(Home.E_PAGE.TRANSFER_MENU);
                        }
                        else
                        {
                            // Outside Home, cancelling hides the parent object and destroys this
                            // page instead of switching pages.
                            GameObject writerPage = gameObject.transform.parent.gameObject;
                            writerPage.SetActive(false);
                            Destroy(gameObject);
                        }
				}
			}
			break;
		}
	}

	public void InitializeScene() {
		// All three navigation flags are reset each time the page is drawn.
		isBackButton = false;
		isTransferMenu = false;
		isTransferConfirm = false;

        AssetBundle bundle = null;
        Sprite sprite = null;

        // Make NavigationBar ONLY for Home scene
        if (SceneManager.GetActiveScene().name == "Home")
        {
            // The bundle is fetched only in Home, and the later Home-only block reuses it for the
            // panel sprites.
            bundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);

            GameObject navBarObj = transform.FindChild("NavigationBar").gameObject;
            sprite = bundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Background"));
            // A sprite is applied only when the bundle returns one; otherwise the prefab's image
            // stays.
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

            // The back button calls OnBackButtonClick, which sets isBackButton and starts ACT_OUT.
            UnityEngine.Events.UnityAction callback = () => { OnBackButtonClick(); };
            navBarButtonObj.GetComponent<Button>().onClick.AddListener(callback);
        }
        // Disable NavigationBar for Account section scene
        else
        {
            GameObject navBarObj = transform.FindChild("NavigationBar").gameObject;
            if (navBarObj != null)
            {
                navBarObj.SetActive(false);
            }

            // With the bar hidden, the page is moved to its parent's origin.
            gameObject.GetComponent<RectTransform>().localPosition = Vector3.zero;
        }

        // These lookups run in every scene, so codeText and passwordText are always cached by the
        // end of a draw.
        transferInputBox = transform.FindChild("TransferInputBox").gameObject;
        codeText = transferInputBox.transform.FindChild("InputFieldId").gameObject;
        passwordText = transferInputBox.transform.FindChild("InputFieldPassword").gameObject;

        if (SceneManager.GetActiveScene().name == "Home")
        {
            sprite = null;
            // In Home, the panel, submit button and ID field get bundle sprites; here the result
            // is assigned even when it is null.
            sprite = bundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_StripePanel_LL_Background"));
            transferInputBox.GetComponent<Image>().sprite = sprite;

            sprite = null;
            sprite = bundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Dialog_Button_Yes"));
            transferInputBox.transform.FindChild("SubmitBtn").gameObject.GetComponent<Image>().sprite = sprite;

            sprite = null;
            sprite = bundle.LoadAsset<Sprite>(string.Format("{0}.png", "Player_Detail_CommentEdit_Background"));
            transferInputBox.transform.FindChild("InputFieldId").GetComponent<Image>().sprite = sprite;
        }

        // Both fields are cleared on every draw, so returning to the page never shows the previous
        // code or password.
        codeText.GetComponent<InputField>().text = string.Empty;
        passwordText.GetComponent<InputField>().text = string.Empty;
	}

	public void OnBackButtonClick() {
		isBackButton = true;
		Singleton<MC_Sound>.getInstance.loadPlaySE ("ClickSound_OK");
		ePhase = E_PHASE.ACT_OUT;
	}

    /// <summary>
    /// On Click Send button
    /// </summary>
    public void OnClickSendButton()
    {
        // Validation happens in two steps before any request: first a blank check on both fields,
        // then a format check on the code alone.
        Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK");
        string code = codeText.GetComponent<InputField>().text;
        string pass = passwordText.GetComponent<InputField>().text;
        int codeNumber;

        // Only ASCII spaces and full-width spaces are stripped, and only for this test. A code of
        // three spaces becomes empty and shows Win_ErrorIncorrect, while the raw text is what gets
        // sent.
        if (string.IsNullOrEmpty(code.Replace(" ", string.Empty).Replace("　", string.Empty)) || 
            string.IsNullOrEmpty(pass.Replace(" ", string.Empty).Replace("　", string.Empty)))
        {
            Dictionary<string, string> paramTable = new Dictionary<string, string>();
            paramTable.Add(MC_WindowMng.KEY_TITLE, Singleton<MC_CommonText>.getInstance.Get(string.Empty));
            paramTable.Add(MC_WindowMng.KEY_MESSAGE, Singleton<MC_CommonText>.getInstance.Get("Message_TransferConfirm"));
            paramTable.Add(MC_WindowMng.KEY_C_BTN, Singleton<MC_CommonText>.getInstance.Get("Close"));
            Singleton<MC_WindowMng>.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, "Win_ErrorIncorrect", paramTable, MC_WindowMng.E_BTN_TYPE.ONE, 0f, null, null, onWindowClick);
        }
        else if (code.Length != 9 || !int.TryParse(code, out codeNumber) || codeNumber < 0)
        {
            // Reached when the code is not exactly nine characters, does not parse as an int, or
            // is negative. For example, 12345678 fails on length, -12345678 is nine characters but
            // negative, and 12345678a fails to parse; all show the same error window.
            Dictionary<string, string> paramTable = new Dictionary<string, string>();
            paramTable.Add(MC_WindowMng.KEY_TITLE, Singleton<MC_CommonText>.getInstance.Get(string.Empty));
            paramTable.Add(MC_WindowMng.KEY_MESSAGE, Singleton<MC_CommonText>.getInstance.Get("Message_TransferConfirm"));
            paramTable.Add(MC_WindowMng.KEY_C_BTN, Singleton<MC_CommonText>.getInstance.Get("Close"));
            Singleton<MC_WindowMng>.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, "Win_ErrorIncorrect", paramTable, MC_WindowMng.E_BTN_TYPE.ONE, 0f, null, null, onWindowClick);
        }
        else
        {
            // The typed ID is mapped by MC_User.ConvertUserIDFromDispUserID before sending, while
            // the password goes as typed. The API is registered and then requested under the same
            // name string, so both must match.
            string convertedCode = MC_User.ConvertUserIDFromDispUserID(code).ToString();
            ConfirmUserTransferAPI comm = new ConfirmUserTransferAPI(convertedCode, pass, _onConfirmUserTransferAPI);
            Singleton<MC_ApiMng>.getInstance.createApi("ConfirmUserTransferAPI", comm);
            // 通信
            Singleton<MC_ApiMng>.getInstance.request("ConfirmUserTransferAPI");
        }
    }

    public void OnClickCancelButton()
    {
        // Sets isTransferMenu, so HIDE returns to the menu in Home or tears the page down
        // elsewhere.
        isTransferMenu = true;
        Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_Cancel");
        ePhase = E_PHASE.ACT_OUT;
    }

    /// <summary>
    /// Shared callback for the windows this page opens: both listed names play the OK sound and
    /// close window 0, and any other name is ignored.
    /// </summary>
    public void onWindowClick(GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType)
    {
        switch (go.name)
        {
            case "Win_TransferConfirm":
            case "Win_ErrorIncorrect":
                {
                    Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK");
                    Singleton<MC_WindowMng>.getInstance.closeWindow(0);
                }
                break;
        }
    }

    void _onConfirmUserTransferAPI(bool bConnect)
    {
        // On a failed connection nothing changes here, and the page stays in its current phase.
        if (!bConnect)
        {
            return;
        }

        // The server result is read back from local data stored as U_TRANSFER using its first
        // entry; a USER_ID of 0 counts as no match and shows the error window.
        var tmpData = Singleton<MC_LocalData>.getInstance.loadData<U_TRANSFER>();
        U_TRANSFER tmp = tmpData[0];

        if (tmp != null)
        {
            if (tmp.USER_ID != 0)
            {
                // The code is converted again from the text field, which still holds what was sent
                // because nothing clears it until the next draw. The converted code and raw
                // password are stored in MC_GameMaster before the page leaves.
                Singleton<MC_GameMaster>.getInstance.sTransferCode = MC_User.ConvertUserIDFromDispUserID(codeText.GetComponent<InputField>().text).ToString();
                Singleton<MC_GameMaster>.getInstance.sTransferPassword = passwordText.GetComponent<InputField>().text.ToString();
                isTransferConfirm = true;
                ePhase = E_PHASE.ACT_OUT;
            }
            else
            {
                Dictionary<string, string> paramTable = new Dictionary<string, string>();
                paramTable.Add(MC_WindowMng.KEY_TITLE, Singleton<MC_CommonText>.getInstance.Get(string.Empty));
                paramTable.Add(MC_WindowMng.KEY_MESSAGE, Singleton<MC_CommonText>.getInstance.Get("Message_TransferConfirm"));
                paramTable.Add(MC_WindowMng.KEY_C_BTN, Singleton<MC_CommonText>.getInstance.Get("Close"));
                Singleton<MC_WindowMng>.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, "Win_ErrorIncorrect", paramTable, MC_WindowMng.E_BTN_TYPE.ONE, 0f, null, null, onWindowClick);
            }
        }
        else
        {
            // A null first entry is handled like a USER_ID of 0.
            Dictionary<string, string> paramTable = new Dictionary<string, string>();
            paramTable.Add(MC_WindowMng.KEY_TITLE, Singleton<MC_CommonText>.getInstance.Get(string.Empty));
            paramTable.Add(MC_WindowMng.KEY_MESSAGE, Singleton<MC_CommonText>.getInstance.Get("Message_TransferConfirm"));
            paramTable.Add(MC_WindowMng.KEY_C_BTN, Singleton<MC_CommonText>.getInstance.Get("Close"));
            Singleton<MC_WindowMng>.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, "Win_ErrorIncorrect", paramTable, MC_WindowMng.E_BTN_TYPE.ONE, 0f, null, null, onWindowClick);
        }
    }
}
