/*
 * Handles taps on the home screen's footer bar and keeps its highlighted button in step with the
 * current page. Start caches the parent Home, the UI canvas and a hidden PopUp template.
 * cbFooterButton first rejects taps while a page is still drawing, while bMenuButton is false, or
 * within half a second of the last accepted tap, then clears any open popup and detail overlays
 * before acting on the button name. Page buttons call Home.changePage and then onEndTap; the menu
 * and avatar buttons open windows whose clicks return to onWinMenuClick and onAvatarMenuCkick.
 * SetFocus, setButtonEnable and setActivePopUp are the public ways to update the bar.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

public class Footer : MonoBehaviour {

    /// <summary>
    /// タップ終了時のコールバック
    /// </summary>
    /// <param name="_menuname"></param>
    public delegate void OnEndTapCallback(string _menuname);

    /// <summary>
    /// Called with the tapped button's name after a page change; if left unset, taps still work
    /// without it.
    /// </summary>
    public OnEndTapCallback onEndTap;

    private Home cHome;

    /// <summary>
    /// goPopUp is the hidden template found in Start; goPopUpClone is the copy shown by
    /// CardCostumeIcon and destroyed on the next accepted tap.
    /// </summary>
    private GameObject goPopUp;
    private GameObject goPopUpClone;
    private GameObject goCanvas;
    /// <summary>
    /// Minimum gap in seconds between accepted footer taps, checked against fLastTimeFooterBtn.
    /// </summary>
    private float fWaitTimeFooterBtn = 0.5f;
    /// <summary>
    /// True while the card and costume popup is open; the CardIcon and CostumeIcon taps reset it.
    /// </summary>
    private bool bCardCostumeFlag;

    /// <summary>
    /// When false, every footer tap is ignored, including the menu button.
    /// </summary>
    public bool bMenuButton;
    private float fLastTimeFooterBtn;


	// Use this for initialization
	void Start () {
        // Home must be a parent and own a UI_Canvas with a PopUp child; the template is hidden so
        // that only clones are ever shown.
        cHome = GetComponentInParent<Home>();
        goCanvas = cHome.gameObject.transform.FindChild("UI_Canvas").gameObject;
        goPopUp = goCanvas.transform.FindChild("PopUp").gameObject;
        goPopUp.SetActive(false);

        bMenuButton = true;

    }
	
    //Callback footerボタン obj:ボタンのオブジェクト
    public void cbFooterButton(Object obj){

        //ページのアニメ中、MenuButton=false時は処理終了
        if(cHome.GetComponent<PageBase>() && !cHome.isPageDrawComplete() || !bMenuButton)
        {
            
            // && binds tighter than ||, so this exits when Home has a PageBase that has not
            // finished drawing, or whenever bMenuButton is false.
            return;
        }

        //フッタ制限時間チェック
        if (fLastTimeFooterBtn + fWaitTimeFooterBtn > Time.realtimeSinceStartup)
        {
            return;
        }
        // Only accepted taps move the timestamp: a tap at 10.0 s blocks one at 10.3 s, and the
        // next at 10.6 s passes because the blocked tap did not reset the clock.
        fLastTimeFooterBtn = Time.realtimeSinceStartup;

        // Every accepted tap closes the popup first, so when the CardCostumeIcon case is reached
        // the clone is always null.
        if (goPopUpClone != null)
        {
            Destroy(goPopUpClone);
            goPopUpClone = null;
        }

        // A card detail overlay is removed and, if a DeckEdit object exists, DeckEdit is shown
        // again.
        if (GameObject.Find("CardDetail") != null)
        {
            Destroy(GameObject.Find("CardDetail"));

            if (GameObject.Find("DeckEdit") != null)
            {
                GameObject.Find("DeckEdit").GetComponent<DeckEdit>().SetActive(true);
            }
        }

        if (GameObject.Find("AvatarDetail") != null)
        {
            Destroy(GameObject.Find("AvatarDetail"));
        }

        switch (obj.name)
        {
            case "HomeIcon":
                // Tapping the button of the page already shown returns before any sound, page
                // change or callback.
                if (cHome.getActivePage() == Home.E_PAGE.MY_PAGE)
                {
                    return;
                }
                cHome.playSe_Button(true);
                cHome.changePage(Home.E_PAGE.MY_PAGE);

                if (onEndTap != null)
                {
                    onEndTap(obj.name);
                }
                break;

            case "QuestIcon":
                if (cHome.getActivePage() == Home.E_PAGE.QUEST_AREA_SELECT)
                {
                    return;
                }
                cHome.playSe_Button(true);
                cHome.changePage(Home.E_PAGE.QUEST_AREA_SELECT);

                if (onEndTap != null)
                {
                    onEndTap(obj.name);
                }
                break;

            case "CardCostumeIcon":
                // Toggles the popup: the open branch makes a new clone under the canvas at local
                // (0, -320, 0) with unit scale, since any earlier clone was destroyed above; the
                // close branch only clears the flag because no clone is left to hide.
                if (!bCardCostumeFlag)
                {
                    cHome.playSe_Button(true);
                    bCardCostumeFlag = true;
                    if (goPopUpClone == null)
                    {
                        goPopUpClone = Instantiate(goPopUp);
                        goPopUpClone.transform.SetParent(goCanvas.transform);                     
                        goPopUpClone.transform.localPosition = new Vector3(0, -320, 0);
                        goPopUpClone.transform.localScale = Vector3.one;
                    }

                    goPopUpClone.SetActive(true);
                }
                else
                {
                    cHome.playSe_Button(false);
                    bCardCostumeFlag = false;
                    if (goPopUpClone != null)
                    {
                        goPopUpClone.SetActive(false);
                    }
                }

                break;
            // Unlike the Home, Quest, Gacha and Shop buttons, Card and Costume change page even
            // when that page is already active.
            case "CardIcon":
                cHome.playSe_Button(true);
                bCardCostumeFlag = false;
                cHome.changePage(Home.E_PAGE.CARD_MENU);

                if (onEndTap != null)
                {
                    onEndTap(obj.name);
                }
                break;

            case "CostumeIcon":
                cHome.playSe_Button(true);

                bCardCostumeFlag = false;
                cHome.changePage(Home.E_PAGE.AVATAR_MENU);

                if (onEndTap != null)
                {
                    onEndTap(obj.name);
                }

                break;

            case "GachaIcon":
                if (cHome.getActivePage() == Home.E_PAGE.GACHA_MENU)
                {
                    return;
                }
                cHome.playSe_Button(true);
                cHome.changePage(Home.E_PAGE.GACHA_MENU);

                if (onEndTap != null)
                {
                    onEndTap(obj.name);
                }
                break;

            case "ShopIcon":
                if (cHome.getActivePage() == Home.E_PAGE.MIKUCOIN_SHOP)
                {
                    return;
                }
                cHome.playSe_Button(true);
                cHome.changePage(Home.E_PAGE.MIKUCOIN_SHOP);

                if (onEndTap != null)
                {
                    onEndTap(obj.name);
                }
                break;

            case "MenuBtn":
                if (!bMenuButton)
                {
                    return;
                }

                cHome.playSe_Button(true);

                // Opens the option menu window with onWinMenuClick as its only callback; no page
                // changes here.
                Singleton<MC_WindowMng>.getInstance.addLoadPrefab(
                MC_WindowMng.E_ADD_MODE.CHANGE,
                "Win_OptionMenu",
                "Graphics/Common/Prefab/",
                    null,
                    null,
                    null,
                    new MC_WindowMng.OnButtonClick(onWinMenuClick),
                    null);
                break;

            case "AvatarBtn":
                // The avatar window receives everything as strings: AVATAR_COUNT, then
                // AVATAR_NAME_i, AVATAR_ENABLE_i and AVATAR_ACTIVE_i per avatar, so two avatars
                // give indexes 0 and 1.
                Dictionary<string, string> awinargs = new Dictionary<string, string>();
                awinargs.Add(MC_WindowMng.KEY_TITLE, "アバター表示");
                awinargs.Add(MC_WindowMng.KEY_SE_L_CLICK, "ClickSound_Cancel");
                awinargs.Add(MC_WindowMng.KEY_SE_R_CLICK, "ClickSound_OK");
                awinargs.Add(MC_WindowMng.KEY_SE_C_CLICK, "ClickSound_OK");
                awinargs.Add(MC_WindowMng.KEY_SE_CLOSE, "ClickSound_Cancel");
                awinargs.Add("AVATAR_COUNT", cHome.listLUserAvatar.Count.ToString());
                for (int i = 0; i < cHome.listLUserAvatar.Count; i++)
                {
                    awinargs.Add("AVATAR_NAME_" + i, cHome.listLUserAvatar[i].ASSET_NAME);
                    awinargs.Add("AVATAR_ENABLE_" + i, cHome.listLUserAvatar[i].ENABLE.ToString());
                    // "1" when the home avatar currently shows that asset, otherwise "0".
                    awinargs.Add("AVATAR_ACTIVE_" + i, cHome.cHomeAvatar.isEnable(cHome.listLUserAvatar[i].ASSET_NAME) ? "1" : "0");
                    // AVATAR_SELECT names the avatar with IS_ACTIVE 1; a second such avatar would
                    // make Dictionary.Add throw ArgumentException on the duplicate key.
                    if (cHome.listLUserAvatar[i].IS_ACTIVE == 1)
                    {
                        awinargs.Add("AVATAR_SELECT", cHome.listLUserAvatar[i].ASSET_NAME);
                    }
                }
                Singleton<MC_WindowMng>.getInstance.addLoadPrefab(
                    MC_WindowMng.E_ADD_MODE.CHANGE,
                    "Win_CharaMenu",
                    "Graphics/Common/Prefab/",
                    awinargs,
                    new MC_WindowMng.OnButtonClick(onAvatarMenuCkick),
                    new MC_WindowMng.OnButtonClick(onAvatarMenuCkick),
                    new MC_WindowMng.OnButtonClick(onAvatarMenuCkick),
                    null);
                break;
            default:
                break;
        }
    }

    //ボタンのフォーカス切り替え
    private void setButtonFocus(string buttonName)
    {
        // Walks direct children only; any child with an "off" child must also have an "on" child.
        // The named button gets "on" shown and all others get "off" shown, so an empty name turns
        // every button off.
        foreach (Transform child in gameObject.transform)
        {
            if (child.name == buttonName)
            {
                if (child.FindChild("off") != null)
                {
                    child.FindChild("off").gameObject.SetActive(false);
                    child.FindChild("on").gameObject.SetActive(true);
                }
            }
            else
            {
                if (child.FindChild("off") != null)
                {
                    child.FindChild("off").gameObject.SetActive(true);
                    child.FindChild("on").gameObject.SetActive(false);
                }
            }
        }

    }

    public void SetFocus(Home.E_PAGE page)
    {
        string buttonName = string.Empty;
        switch(page)
        {
            case Home.E_PAGE.MY_PAGE:
                buttonName = "HomeIcon";
                break;
            case Home.E_PAGE.QUEST_AREA_SELECT:
            case Home.E_PAGE.QUEST_STAGE_SELECT:
                buttonName = "QuestIcon";
                break;
            case Home.E_PAGE.FRIEND_LIST:
            case Home.E_PAGE.FRIEND_INFO:
            case Home.E_PAGE.DECK_SELECT:
                // Friend and deck pages highlight Quest only when Home reports quest BGM;
                // otherwise the name stays empty and no button is lit.
                if (cHome.isQuestBGM)
                {
                    buttonName = "QuestIcon";
                }
                break;
            // The card and avatar pages both light CardCostumeIcon.
            case Home.E_PAGE.CARD_MENU:
                buttonName = "CardCostumeIcon";
                break;
            case Home.E_PAGE.AVATAR_MENU:
                buttonName = "CardCostumeIcon";
                break;
            case Home.E_PAGE.GACHA_MENU:
                buttonName = "GachaIcon";
                break;
            case Home.E_PAGE.MIKUCOIN_SHOP:
                buttonName = "ShopIcon";
                break;
            default:
                buttonName = string.Empty;
                break;
        }

        setButtonFocus(buttonName);
    }

    //ボタン表示有効、無効化
    public void setButtonEnable(bool isEnable = false)
    {
        // Called with no argument, it disables every Button on a direct child.
        foreach (Transform child in gameObject.transform)
        {
            if (child.GetComponent<Button>() != null)
            {
                child.GetComponent<Button>().interactable = isEnable;
            }
        }
    }

    public void setActivePopUp(bool hideFlag)
    {
        // Destroys the popup clone if one exists.
        if (goPopUpClone != null)
        {
            Destroy(goPopUpClone);
            goPopUpClone = null;
        }
    }

    public void onWinMenuClick(GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType)
    {
        // NONE means no page change; the link buttons keep it, so they open a URL and leave the
        // menu window open.
        Home.E_PAGE pageSet = Home.E_PAGE.NONE;
        switch (go.name)
        {
            case "FriendBtn":
                pageSet = Home.E_PAGE.FRIEND_MENU;
                break;

            case "BGMSettingBtn":
                pageSet = Home.E_PAGE.BGM_SETTING;
                break;

            case "SettingBtn":
                pageSet = Home.E_PAGE.SETTING;
                break;

            case "PerformanceSettingBtn":
                pageSet = Home.E_PAGE.PERFORMANCE_SETTING;
                break;

            case "ProfileBtn":
                pageSet = Home.E_PAGE.PROFILE;
                break;

            case "TransferBtn":
                pageSet = Home.E_PAGE.TRANSFER_MENU;
                break;

            case "HelpBtn":
                // Help, policy and credit pages are built from the configured web base URL.
                Application.OpenURL(Singleton<MC_Config>.getInstance.sWebUrl + "/help/index.php");

                break;

            case "CampaignBtn":
                pageSet = Home.E_PAGE.CAMPAIGN;
                break;

            case "PurchaseHistoryBtn":
                pageSet = Home.E_PAGE.PURCHASE_HISTORY;
                break;

            case "PolicyBtn":
                Application.OpenURL(Singleton<MC_Config>.getInstance.sWebUrl + "/policy/index.php");
                break;

            case "InquiryBtn":
                Application.OpenURL(MC_Master.getInquiryUrl());
                break;

            case "CreditBtn":
                Application.OpenURL(Singleton<MC_Config>.getInstance.sWebUrl + "/credit/index.php");
                break;
            case "TitleBtn":
                // Returns at once; Home handles the title window from here.
                cHome.drawGotoTitleWindow();
                return;

            default:
                break;
        }

        // Choosing the page already active leaves the menu open and plays no sound.
        if (pageSet == Home.E_PAGE.NONE || cHome.getActivePage() == pageSet)
        {
            return;
        }

        cHome.playSe_Button(true);

        // The menu window is closed before the page change, and onEndTap then gets the menu
        // button's name.
        Singleton<MC_WindowMng>.getInstance.closeWindow(0);

        cHome.changePage(pageSet);

        if (onEndTap != null)
        {
            onEndTap(go.name);
        }
    }

    // アバターメニューボタン押下
    public void onAvatarMenuCkick(GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType)
    {
        // Only button type THREE acts; ONE and TWO are accepted and ignored.
        switch (eBtnType)
        {
            case MC_WindowMng.E_BTN_TYPE.ONE:
                break;

            case MC_WindowMng.E_BTN_TYPE.TWO:
                break;

            case MC_WindowMng.E_BTN_TYPE.THREE:
                string avatarName = string.Empty;
                switch (go.name)
                {
                    case "ToggleAvatar":
                        // The toggle's parent object is named after the avatar's asset name, which
                        // is matched against listLUserAvatar.
                        avatarName = go.transform.parent.name;
                        // Switching on adds every avatar whose asset name matches; switching off
                        // hides the avatar by name.
                        if (go.GetComponent<Toggle>().isOn)
                        {
                            foreach (L_USER_AVATAR avatar in cHome.listLUserAvatar)
                            {
                                if (avatarName == avatar.ASSET_NAME)
                                {
                                    cHome.cHomeAvatar.addChara(avatar);
                                }
                            }
                        }
                        else
                        {
                            cHome.cHomeAvatar.hide(avatarName);
                        }

                        break;
                    case "WeaponToggle":
                        // WeaponToggle does nothing.
                        break;
                }

                break;
            default:
                break;
        }
    }
}
