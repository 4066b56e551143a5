/*
 * Runs the options menu dialog, whose buttons either open a web page at once or play the menu's
 * exit animation and then move to another page. Start collects the MC_DrawStyle parts, finds the
 * Home object, skins the dialog from the "MC_SP_Home" sprite sheet and enters ACT_IN. onClick
 * records the tapped button's name and, for page buttons, switches to ACT_OUT. When Update later
 * finds the phase in HIDE with all part animations complete, it uses that recorded name to change
 * the Home page or return to the title scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OptionMenu : PageBase {

	/// <summary>
	/// Name of the last accepted button, read by Update once the exit animation has finished, so
	/// the page change waits until the menu is gone.
	/// </summary>
	private string clickBtnName;

	void Awake() {

	}

	/*-----------------
	 * 共通メソッド
	 *-----------------*/
	// Use this for initialization
	void Start () {
		/*---------------*/
		/* パーツ操作関係 */
		/*---------------*/
		//自パーツ以下の、MC_DrawStyleの付いたGameObjectを全部取得
		MC_Master.actAllGameObject (
			GameObject.Find (keyName),
			(go)=>{
				//MC_DrawStyle付いてないならスルー
				if(!go.GetComponent<MC_DrawStyle>()){ return; }
				//パーツリストに追加
				addParts (go);
				//所属パーツを非表示
				go.SetActive(false);
			},
			//親パーツは影響無い
			true
		);
		// Home is looked up by object name, and every page change in Update goes through this
		// reference.
		goHome = GameObject.Find ("Home").gameObject;

		// Makes sure the inherited part list exists before anything else in this class runs.
		if(listUiParts==null){
			listUiParts = new List<GameObject>();
		}

		{
			string assetBundleName = "uiparts";
			GX_Sprite.getInstance.add("MC_SP_Home",AssetBundleMng.getInstance.getAssetBundle(assetBundleName).LoadAssetWithSubAssets<Sprite>("MC_SP_Home"),GX_Sprite.E_LOAD_TYPE.GAME);
		}

		GameObject goMenu = gameObject.transform.FindChild("MenuDialog").gameObject;

		// Fourteen images are skinned here, the dialog background and header plus twelve buttons,
		// and CloseBtn keeps whatever image it already has.
		goMenu.GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Home","background.png");
		goMenu.transform.FindChild(("Header")).gameObject.GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Home","menu_title.png");
		goMenu.transform.FindChild(("FriendBtn")).gameObject.GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Home","btn_friend.png");
		goMenu.transform.FindChild(("BGMSettingBtn")).gameObject.GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Home","btn_bgm.png");
		goMenu.transform.FindChild(("SettingBtn")).gameObject.GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Home","btn_configuration.png");
		goMenu.transform.FindChild(("PerformanceSettingBtn")).gameObject.GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Home","btn_performance.png");
		goMenu.transform.FindChild(("ProfileBtn")).gameObject.GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Home","btn_profile.png");
		goMenu.transform.FindChild(("TransferBtn")).gameObject.GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Home","btn_inheriting.png");
		goMenu.transform.FindChild(("HelpBtn")).gameObject.GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Home","btn_help.png");
		goMenu.transform.FindChild(("CampaignBtn")).gameObject.GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Home","btn_campaign.png");
		goMenu.transform.FindChild(("PurchaseHistoryBtn")).gameObject.GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Home","btn_history.png");
		goMenu.transform.FindChild(("PolicyBtn")).gameObject.GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Home","btn_service.png");
		goMenu.transform.FindChild(("InquiryBtn")).gameObject.GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Home","btn_inquiry.png");
		goMenu.transform.FindChild(("CreditBtn")).gameObject.GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Home","btn_credit.png");
		goMenu.transform.FindChild(("TitleBtn")).gameObject.GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Home","btn_title.png");

		// Start ends by setting ACT_IN, so Update begins running the entry animation on the next
		// frame.
		ePhase = E_PHASE.ACT_IN;
	}

	void OnDestroy() {
	}

	// Update is called once per frame
	void Update () {
		switch(ePhase){
		case(E_PHASE.ACT_IN):
			updateActIn();
			break;
		case(E_PHASE.DRAW):
			break;
		case(E_PHASE.ACT_OUT):
			updateActOut();
			break;
		case(E_PHASE.HIDE):
			if(isPartsAnimComplete()){
				// The phase is set to NONE before the switch, so the page change for the recorded
				// button runs only once.
				ePhase = E_PHASE.NONE;
				//該当の画面に移動
				switch(clickBtnName){
				case("FriendBtn"):
					goHome.GetComponent<Home>().changePage(Home.E_PAGE.FRIEND_MENU);
					break;
				case("BGMSettingBtn"):
					goHome.GetComponent<Home>().changePage(Home.E_PAGE.BGM_SETTING);
					break;
				case("SettingBtn"):
					goHome.GetComponent<Home>().changePage(Home.E_PAGE.SETTING);
					break;
				case("PerformanceSettingBtn"):
					goHome.GetComponent<Home>().changePage(Home.E_PAGE.PERFORMANCE_SETTING);
					break;
				case("ProfileBtn"):
					goHome.GetComponent<Home>().changePage(Home.E_PAGE.PROFILE);
					break;
				case("TransferBtn"):
					goHome.GetComponent<Home>().changePage(Home.E_PAGE.TRANSFER_MENU);
					break;
				// These buttons open their web pages right away in onClick and never set ACT_OUT,
				// so these cases lead to no page change.
				case("HelpBtn"):
					break;
				case("CampaignBtn"):
					goHome.GetComponent<Home>().changePage(Home.E_PAGE.CAMPAIGN);
					break;
				case("PurchaseHistoryBtn"):
					goHome.GetComponent<Home>().changePage(Home.E_PAGE.PURCHASE_HISTORY);
					break;
				case("PolicyBtn"):
					break;
				case("InquiryBtn"):
					break;
				case("CreditBtn"):
					break;
				case ("TitleBtn"):
					// The title button leaves the Home scene instead of changing its page.
					MC_GameMain.getInstance.changeScene(MC_GameMain.E_SCENE.TITLE);
					break;
				case ("CloseBtn"):
					// Closing the menu goes back to the home page.
					goHome.GetComponent<Home>().changePage(Home.E_PAGE.MY_PAGE);
					break;
				}
			}
			break;
			}
	}

	//ボタンを押した時用関数
	public void onClick(GameObject go){
		// Taps during the exit animation are ignored so the chosen page is kept.
		if(ePhase == E_PHASE.ACT_OUT || ePhase == E_PHASE.HIDE){ return; }
		//タップSE追加
		MC_Sound.getInstance.loadPlaySE("ClickSound_OK",string.Empty);

		//押されたボタンのタグを見て分岐
		clickBtnName = go.name;
		// Every accepted tap overwrites clickBtnName, even for web-page buttons; taps during the
		// exit animation are ignored above, so the page that opens cannot change.
		switch(go.name){
		// Every page button only starts the exit animation here, and the actual move happens in
		// Update.
		case("FriendBtn"):
			ePhase = E_PHASE.ACT_OUT;
			break;
		case("BGMSettingBtn"):
			ePhase = E_PHASE.ACT_OUT;
			break;
		case("SettingBtn"):
			ePhase = E_PHASE.ACT_OUT;
			break;
		case("PerformanceSettingBtn"):
			ePhase = E_PHASE.ACT_OUT;
			break;
		case("ProfileBtn"):
			ePhase = E_PHASE.ACT_OUT;
			break;
		case("TransferBtn"):
			ePhase = E_PHASE.ACT_OUT;
			break;
		case("HelpBtn"):
			//ヘルプ画面直開き
			Application.OpenURL( MC_Config.getInstance.sWebUrl + "/help/index.php" );
			break;
		case("CampaignBtn"):
			ePhase = E_PHASE.ACT_OUT;
			break;
		case("PurchaseHistoryBtn"):
			ePhase = E_PHASE.ACT_OUT;
			break;
		case("PolicyBtn"):
			//プレイ規約直開き
			Application.OpenURL( MC_Config.getInstance.sWebUrl + "/policy/index.php" );
			break;
		case("InquiryBtn"):
			//お問い合わせ直開き(※PJによって回収情報が異なるので、関数から取得)
			Application.OpenURL(MC_Master.getInquiryUrl());
			break;
		case("CreditBtn"):
			//クレジットを表示するページのURL直開き
			Application.OpenURL( MC_Config.getInstance.sWebUrl + "/credit/index.php" );
			break;
		case ("TitleBtn"):
			ePhase = E_PHASE.ACT_OUT;
			break;
		case ("CloseBtn"):
			ePhase = E_PHASE.ACT_OUT;
			break;
		}
	}
}
