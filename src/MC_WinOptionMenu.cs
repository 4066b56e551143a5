/*
 * Builds the option menu window and reports clicks on it. Awake reads the page Home is showing and
 * loads the background and header art. It then gives each menu button its highlighted sprite when
 * that button's page, or one of its sub-pages, is active, and its plain sprite otherwise. Finally
 * it shows a badge on the friend button counting stored friend records with state 7. setParam,
 * called by the parent when the dialog is created, sets button labels, click sounds and whether
 * escape may close the window. Each click handler does nothing while the window's draw-style
 * animation runs, then plays its sound and calls the inherited callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/*
 *  @Class Name : MC_WinOptionMenu
 *  @Comment    : 最初から入るメニューウインドウです
 * 
 * 					
 * 	@Functions
 * 		Awake			: ビュー画面作成要求してます
 */


public class MC_WinOptionMenu : MC_WinBase {
	/// <summary>
	/// One value per menu entry, numbered 0 to 12 in the same order as the buttons handled in
	/// Awake.
	/// </summary>
	public enum E_MENU_TYPE{
		FRIEND			= 0,
		BGM_SETTING		= 1,
		SETTING			= 2,
		PERFORMANCE_SETTING	= 3,
		PROFILE			= 4,
		TRANSFER		= 5,
		HELP			= 6,
		CAMPAIGN		= 7,
		PURCHASE_HISTORY= 8,
		POLICY			= 9,
		INQUIRY			= 10,
		CREDIT			= 11,
		TITLE			= 12,
	}

	/*--------
	name   : Awake()
	summary: 初期
	arg    :
	return : -
	--------*/
	void Awake () {
		// The scene must contain an object named "Home" with a Home component, or this lookup
		// fails before any sprite is set.
		Home home = GameObject.Find("Home").GetComponent<Home>();
		Home.E_PAGE eHomeWork = home.getActivePage();

		// 背景
		GameObject goCanvas = this.gameObject.transform.FindChild("MenuDialog").gameObject;
		// All menu art comes from the "MC_SP_Home" sprite set; only the file name changes between
		// plain and "_on" versions.
		goCanvas.GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Home", "background.png");

		// メニュー名
		GameObject goMenuTitle = goCanvas.transform.FindChild("Header").gameObject;
		goMenuTitle.GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Home", "menu_title.png");

        // 各種リストのボタンを、選択状態の画像に
        if (eHomeWork == Home.E_PAGE.FRIEND_MENU
            || eHomeWork == Home.E_PAGE.FRIEND_LIST
            || eHomeWork == Home.E_PAGE.FRIEND_INFO
            || eHomeWork == Home.E_PAGE.FRIEND_SEARCH)
        {
            // The friend button counts as selected on any of four friend pages: menu, list, info
            // or search.
            goCanvas.transform.FindChild("FriendBtn").gameObject.GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Home", "btn_friend_on.png");
        }
        else
        {
			goCanvas.transform.FindChild("FriendBtn").gameObject.GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Home", "btn_friend.png");
		}

        // The BGM, setting and performance buttons each light up on exactly one page.
        if (eHomeWork == Home.E_PAGE.BGM_SETTING)
        {
			goCanvas.transform.FindChild("BGMSettingBtn").gameObject.GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Home", "btn_bgm_on.png");
		}
        else
        {
			goCanvas.transform.FindChild("BGMSettingBtn").gameObject.GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Home", "btn_bgm.png");
		}

        if (eHomeWork == Home.E_PAGE.SETTING)
        {
			goCanvas.transform.FindChild("SettingBtn").gameObject.GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Home", "btn_configuration_on.png");
		}
        else
        {
			goCanvas.transform.FindChild("SettingBtn").gameObject.GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Home", "btn_configuration.png");
		}

        if (eHomeWork == Home.E_PAGE.PERFORMANCE_SETTING)
        {
			goCanvas.transform.FindChild("PerformanceSettingBtn").gameObject.GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Home", "btn_performance_on.png");
		}
        else
        {
			goCanvas.transform.FindChild("PerformanceSettingBtn").gameObject.GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Home", "btn_performance.png");
		}

        // Profile stays lit while either edit page, name or message, is open.
        if (eHomeWork == Home.E_PAGE.PROFILE
            || eHomeWork == Home.E_PAGE.PROFILE_EDIT_NAME
            || eHomeWork == Home.E_PAGE.PROFILE_EDIT_MESSAGE)
        {
			goCanvas.transform.FindChild("ProfileBtn").gameObject.GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Home", "btn_profile_on.png");
		}
        else
        {
			goCanvas.transform.FindChild("ProfileBtn").gameObject.GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Home", "btn_profile.png");
		}

        // Transfer covers five pages, from the transfer menu through publishing an ID, its
        // confirmation, ID input and the final confirm.
        if (eHomeWork == Home.E_PAGE.TRANSFER_MENU
            || eHomeWork == Home.E_PAGE.TRANSFER_PUBLISH_ID
            || eHomeWork == Home.E_PAGE.TRANSFER_PUBLISH_ID_CONFIRM
            || eHomeWork == Home.E_PAGE.TRANSFER_INPUT_ID
            || eHomeWork == Home.E_PAGE.TRANSFER_CONFIRM)
        {
			goCanvas.transform.FindChild("TransferBtn").gameObject.GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Home", "btn_inheriting_on.png");
		}
        else
        {
			goCanvas.transform.FindChild("TransferBtn").gameObject.GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Home", "btn_inheriting.png");
		}

        if (eHomeWork == Home.E_PAGE.HELP)
        {
			goCanvas.transform.FindChild("HelpBtn").gameObject.GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Home", "btn_help_on.png");
		}
        else
        {
			goCanvas.transform.FindChild("HelpBtn").gameObject.GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Home", "btn_help.png");
		}

        if (eHomeWork == Home.E_PAGE.CAMPAIGN)
        {
			goCanvas.transform.FindChild("CampaignBtn").gameObject.GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Home", "btn_campaign_on.png");
		}
        else
        {
			goCanvas.transform.FindChild("CampaignBtn").gameObject.GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Home", "btn_campaign.png");
		}

        if (eHomeWork == Home.E_PAGE.PURCHASE_HISTORY)
        {
			goCanvas.transform.FindChild("PurchaseHistoryBtn").gameObject.GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Home", "btn_history_on.png");
		}
        else
        {
			goCanvas.transform.FindChild("PurchaseHistoryBtn").gameObject.GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Home", "btn_history.png");
		}

        if (eHomeWork == Home.E_PAGE.POLICY)
        {
			goCanvas.transform.FindChild("PolicyBtn").gameObject.GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Home", "btn_service_on.png");
		}
        else
        {
			goCanvas.transform.FindChild("PolicyBtn").gameObject.GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Home", "btn_service.png");
		}

        if (eHomeWork == Home.E_PAGE.INQUIRY)
        {
			goCanvas.transform.FindChild("InquiryBtn").gameObject.GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Home", "btn_inquiry_on.png");
		}
        else
        {
			goCanvas.transform.FindChild("InquiryBtn").gameObject.GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Home", "btn_inquiry.png");
		}

        if (eHomeWork == Home.E_PAGE.CREDIT)
        {
			goCanvas.transform.FindChild("CreditBtn").gameObject.GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Home", "btn_credit_on.png");
		}
        else
        {
			goCanvas.transform.FindChild("CreditBtn").gameObject.GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Home", "btn_credit.png");
		}

		// The title button has no selected state, so it always gets its plain sprite.
		goCanvas.transform.FindChild("TitleBtn").gameObject.GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Home", "btn_title.png");

		// 未読友達申請
		List<L_FRIEND> listFriend = new List<L_FRIEND>();

		// The query is a single condition, STATE_ID equal to 7, combined with AND; the rows found
		// are the unread friend requests counted on the badge.
		Dictionary<string, object> dicKey = new Dictionary<string, object>();
		dicKey.Add("STATE_ID", 7);
		listFriend = Singleton<MC_LocalData>.getInstance.loadData<L_FRIEND>(dicKey, MC_LocalData.E_CONDITION.AND);

		// カウントのアイコン
		GameObject iconCount = goCanvas.transform.FindChild("FriendBtn").gameObject.transform.FindChild("CountIcon").gameObject;
		// A null result and an empty list both hide the badge.
		if(listFriend != null && listFriend.Count > 0)
		{
			int maxCount = 99;
			// Counts above 99 show as "99+" in a smaller font so the text fits. For example, 100
			// records show "99+" at size 20, while exactly 99 shows "99" at size 24.
			if(maxCount < listFriend.Count)
			{
                iconCount.transform.FindChild("Text").GetComponent<Text>().text = "99+";
                iconCount.transform.FindChild("Text").GetComponent<Text>().fontSize = 20;
            }
			else
			{
                iconCount.transform.FindChild("Text").GetComponent<Text>().text = ""+listFriend.Count;
                iconCount.transform.FindChild("Text").GetComponent<Text>().fontSize = 24;
            }
			iconCount.SetActive(true);

			AssetBundle asb = null;
			Sprite sprite = null;
			string sAB_Name = "uiparts";

    		// ロード
			asb = Singleton<AssetBundleMng>.getInstance.getAssetBundle(sAB_Name);

			// The badge background is loaded from the "uiparts" asset bundle each time this runs;
			// the bundle must already be held by AssetBundleMng.
			sprite = asb.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Icon_Number"));

			iconCount.GetComponent<Image>().sprite = sprite;
		}
		else
		{
			// The badge is hidden whenever there is nothing to count, so an earlier count never
			// stays visible.
			iconCount.SetActive(false);
		}

	}


	/*--------
	name   : setParam()
	summary: ダイアログ画面生成時に親から呼ばれる
	arg    :
		dicParam	初期化に必要な情報
	return : -
	--------*/
	override public void setParam(Dictionary<string, string> dicParam)
	{
		// A null dictionary leaves labels, sounds and escape handling as they were.
		if(null != dicParam)
		{
			// Each label is written only if its key is given and the matching button text exists
			// under this window; a missing button is skipped, not treated as an error.
			if (dicParam.ContainsKey(MC_WindowMng.KEY_L_BTN) && transform.FindChild("Button/LeftButton/Text"))
			{
				transform.FindChild("Button/LeftButton/Text").GetComponent<Text>().text = dicParam[MC_WindowMng.KEY_L_BTN];
			}

			if (dicParam.ContainsKey(MC_WindowMng.KEY_R_BTN) && transform.FindChild("Button/RightButton/Text"))
			{
				transform.FindChild("Button/RightButton/Text").GetComponent<Text>().text = dicParam[MC_WindowMng.KEY_R_BTN];
			}

			if (dicParam.ContainsKey(MC_WindowMng.KEY_C_BTN) && transform.FindChild("Button/CenterButton/Text"))
			{
				transform.FindChild("Button/CenterButton/Text").GetComponent<Text>().text = dicParam[MC_WindowMng.KEY_C_BTN];
			}
	
			// 各種SE
			if(dicParam.ContainsKey(MC_WindowMng.KEY_SE_L_CLICK)) {
				// Sound names are stored only here and are played later by the click handlers; a
				// key that is not given leaves the current value.
				sSeLeftClick = dicParam[MC_WindowMng.KEY_SE_L_CLICK];
			}
			if(dicParam.ContainsKey(MC_WindowMng.KEY_SE_R_CLICK)) {
				sSeRightClick = dicParam[MC_WindowMng.KEY_SE_R_CLICK];
			}
			if(dicParam.ContainsKey(MC_WindowMng.KEY_SE_C_CLICK)) {
				sSeCenterClick = dicParam[MC_WindowMng.KEY_SE_C_CLICK];
			}
			if(dicParam.ContainsKey(MC_WindowMng.KEY_SE_CLOSE)) {
				sSeCloseClick = dicParam[MC_WindowMng.KEY_SE_CLOSE];
			}
			
			//  Escape
			if(dicParam.ContainsKey(MC_WindowMng.KEY_ENABLE_ESCAPE)) {
				// Only the exact string "1" enables escape; any other value, including "true",
				// disables it.
				if("1" == dicParam[MC_WindowMng.KEY_ENABLE_ESCAPE]) {
					bEnableEscape = true;
				} else {
					bEnableEscape = false;
				}
			}
		}
	}
	

	/*--------
	name   : onClickEscape()
	summary: Escape
	arg    :
	return : -
	--------*/	
	override public void onClickEscape()
	{
		// Escapeが有効じゃなければ処理しない
		if(bEnableEscape == false) return;
		
		// 開いている場合は処理しない
		if(GetComponent<MC_DrawStyle>().getState()!= MC_DrawStyle.E_ACT_STATE.PLAY  && GetComponent<MC_DrawStyle>().getActType() != MC_DrawStyle.E_ACT_TYPE.NONE)
			return;

		// This point is reached only when escape is enabled and the draw style is either in PLAY
		// state or has no act type, meaning no open or close animation is running.
		Singleton<MC_WindowMng>.getInstance.closeWindow(nPrevId);
	}


	/*--------
	name   : onMenuButtonClick()
	summary: メニューボタンクリック
	arg    :
	return : -
	--------*/
	public void onMenuButtonClick(GameObject go)
	{
		// 開いている場合は処理しない
		if(GetComponent<MC_DrawStyle>().getState()!= MC_DrawStyle.E_ACT_STATE.PLAY  && GetComponent<MC_DrawStyle>().getActType() != MC_DrawStyle.E_ACT_TYPE.NONE)
			return;

		// An empty or unset sound name skips the sound but not the callback.
		if(false == string.IsNullOrEmpty(sSeCenterClick)) Singleton<MC_Sound>.getInstance.loadPlaySE(sSeCenterClick, string.Empty);

		// Every menu button reports through the centre-button callback with type THREE, so the
		// receiver tells buttons apart by the GameObject passed in.
		if(onCenterClick != null) {
			onCenterClick(go, MC_WindowMng.E_BTN_TYPE.THREE);
		}
	}


	/*--------
	name   : onCloseButtonClick()
	summary: 閉じるボタンクリック
	arg    :
	return : -
	--------*/
	public void onCloseButtonClick()
	{
		// 開いている場合は処理しない
		if(GetComponent<MC_DrawStyle>().getState()!= MC_DrawStyle.E_ACT_STATE.PLAY  && GetComponent<MC_DrawStyle>().getActType() != MC_DrawStyle.E_ACT_TYPE.NONE)
			return;

		// The close button reports type ZERO, with the window itself as the source object.
		if(false == string.IsNullOrEmpty(sSeCloseClick)) Singleton<MC_Sound>.getInstance.loadPlaySE(sSeCloseClick, string.Empty);
		if(onCloseClick != null) {
			onCloseClick(base.gameObject, MC_WindowMng.E_BTN_TYPE.ZERO);
		} else {
			// With no close callback, the window closes itself through the window manager, passing
			// nPrevId.
			Singleton<MC_WindowMng>.getInstance.closeWindow(nPrevId);
		}
	}
}
