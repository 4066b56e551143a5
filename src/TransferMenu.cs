/*
 * Shows the transfer menu with three exits: back to My Page, on to publishing a transfer ID, or on
 * to entering one, plus a help button that opens a web page. Start hides the MC_DrawStyle parts
 * and enters ACT_IN. In Update, the DRAW phase fills texts and sprites through InitializeScene,
 * and each navigation handler sets a flag and switches to ACT_OUT. Once HIDE sees that the parts
 * animation has finished, the first flag set picks the page passed to Home.changePage.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class TransferMenu : PageBase {
    const string UIAssetPath = "uiparts";
	/// <summary>
	/// Set by the navigation handlers and read in HIDE in the order back, publish, transfer.
	/// </summary>
	bool isBackButton;
    bool isPublishId;
    bool isTransfer;

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        // Creates the parts list only if none exists yet, before addParts is called.
        if (listUiParts == null)
        {
            listUiParts = new List<GameObject>();
        }
        // Each visited object carrying MC_DrawStyle is registered as a part and hidden until
        // ACT_IN runs.
        MC_Master.actAllGameObject(gameObject,
                                   (GameObject go) =>
                                   {
                                       if (!go.GetComponent<MC_DrawStyle>())
                                       {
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
    void Update()
    {
        switch (ePhase)
        {
            case E_PHASE.ACT_IN:
                updateActIn();
                break;
            case E_PHASE.DRAW:
                // ePhase is cleared first so the setup and listener registration run once per
                // DRAW.
                ePhase = E_PHASE.NONE;
                InitializeScene();

                // The page becomes fully opaque only after its contents are filled in.
                GetComponent<CanvasGroup>().alpha = 1f;
                break;
            case E_PHASE.ACT_OUT:
                updateActOut();
                break;
            case E_PHASE.HIDE:
                // Switching waits for the outgoing animation to finish; ePhase is reset so the
                // page change fires once.
                if (isPartsAnimComplete())
                {
                    ePhase = E_PHASE.NONE;
                    if (isBackButton)
                    {
                        Home home = GetComponentInParent<Home>();
                        home.changePage(Home.E_PAGE.MY_PAGE);
                    }
                    else if (isPublishId)
                    {
                        Home home = GetComponentInParent<Home>();
                        home.changePage(Home.E_PAGE.TRANSFER_PUBLISH_ID);
                    }
                    else if (isTransfer)
                    {
                        Home home = GetComponentInParent<Home>();
                        home.changePage(Home.E_PAGE.TRANSFER_INPUT_ID);
                    }
                }
                break;
        }
    }

    public void InitializeScene()
    {
        // All navigation flags are reset each time the page is shown.
        isBackButton = false;
        isPublishId = false;
        isTransfer = false;

        // Button and message texts come from MC_CommonText by key, each found as a Text child of
        // its parent object.
        GameObject transferBox = transform.FindChild("TransferBox").gameObject;
        GameObject publishIdText = transferBox.transform.FindChild("TransferMessage").transform.FindChild("Text").gameObject;
        publishIdText.GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("Message_Transfer");

        GameObject detailButton = transferBox.transform.FindChild("HelpBtn").transform.FindChild("Text").gameObject;
        detailButton.GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("Message_TransferDetailButton");

        GameObject IDButton = transferBox.transform.FindChild("IDBtn").transform.FindChild("Text").gameObject;
        IDButton.GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("TransferID");

        GameObject transferButton = transferBox.transform.FindChild("TransferBtn").transform.FindChild("Text").gameObject;
        transferButton.GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("Transfer");

        AssetBundle bundle = null;
        Sprite sprite = null;

        // Unlike the input page, this page loads the bundle in every scene, because all its
        // sprites come from it.
        bundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);

        GameObject navBarObj = transform.FindChild("NavigationBar").gameObject;
        sprite = bundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Background"));
        // The navigation bar sprites are applied only when found, leaving the prefab image
        // otherwise.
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

        // The back button calls OnBackButtonClick, which leads to My Page once HIDE is reached.
        UnityEngine.Events.UnityAction callback = () => { OnBackButtonClick(); };
        navBarButtonObj.GetComponent<Button>().onClick.AddListener(callback);

        // The panel and button sprites below are assigned even when LoadAsset returns null.
        sprite = bundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_StripePanel_LL_Background"));
        transferBox.GetComponent<Image>().sprite = sprite;

        sprite = null;
        sprite = bundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Button_2"));
        transferBox.transform.FindChild("HelpBtn").gameObject.GetComponent<Image>().sprite = sprite;

        sprite = null;
        sprite = bundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Dialog_Button_No"));
        transferBox.transform.FindChild("IDBtn").gameObject.GetComponent<Image>().sprite = sprite;

        sprite = null;
        sprite = bundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Dialog_Button_Yes"));
        transferBox.transform.FindChild("TransferBtn").gameObject.GetComponent<Image>().sprite = sprite;
    }

    public void OnBackButtonClick()
    {
        isBackButton = true;
        Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK");
        ePhase = E_PHASE.ACT_OUT;
    }

    /// <summary>
    /// Leads to the publish-ID page after the exit animation.
    /// </summary>
    public void OnIDButton()
    {
        isPublishId = true;
        Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK");
        ePhase = E_PHASE.ACT_OUT;
    }

    /// <summary>
    /// Leads to the ID-input page after the exit animation.
    /// </summary>
    public void OnTransferButton()
    {
        isTransfer = true;
        Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK");
        ePhase = E_PHASE.ACT_OUT;
    }

    public void OnDetailButton()
    {
        // No flag is set and ePhase is untouched, so the menu stays open while the link opens.
        Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK");
        // The HelpURL setting is a format string whose {0} receives the configured web URL with a
        // trailing slash; the result is opened with Application.OpenURL.
        string openURL = string.Format(Singleton<MC_CommonSetting>.getInstance.Get("HelpURL"), Singleton<MC_Config>.getInstance.sWebUrl + "/");
        Application.OpenURL(openURL);
    }
}
