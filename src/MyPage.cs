/*
 * Builds and runs the home page's row of shortcut buttons, which shows count badges and sends each
 * tap to another page, a web view or the community handler. Start collects the page's MC_DrawStyle
 * parts, skins the buttons from the "MC_SP_Home" sprite sheet and fills the badges through
 * UpdateCountIcon. Update moves through the PageBase phases, and onClick acts only in the DRAW
 * phase, routing most buttons through the parent Home object. UpdateCountIcon is public, so it can
 * be called again to refresh the badges from the stored user status.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MyPage : PageBase {
	/// <summary>
	/// Home component found on a parent in Start, so onClick can check whether the home page has
	/// finished drawing.
	/// </summary>
	private Home cHome;

	// Use this for initialization
	void Start () {
		// GetComponentInParent also checks this object, so it must run before any onClick, which
		// reads cHome.
		cHome = GetComponentInParent<Home>();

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

		// The bundle is kept in a local so the number badge sprite can be loaded from it further
		// down.
		AssetBundle ab = null;
		Sprite sp_Number = null;

		{
			string assetBundleName = "uiparts";
			ab = AssetBundleMng.getInstance.getAssetBundle(assetBundleName);
			// Registers the sub-sprites of "MC_SP_Home" under that key in GX_Sprite, and every
			// getSprite call below looks them up by this key and a file name.
			GX_Sprite.getInstance.add("MC_SP_Home",AssetBundleMng.getInstance.getAssetBundle(assetBundleName).LoadAssetWithSubAssets<Sprite>("MC_SP_Home"),GX_Sprite.E_LOAD_TYPE.GAME);
		}

		// All button lookups go through the "Button" child, and each button is then found by its
		// exact object name, which onClick also matches on.
		GameObject goButton = gameObject.transform.FindChild("Button").gameObject;
		goButton.transform.FindChild(("NewsBtn(DS)")).gameObject.GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Home","btn_news.png");
		goButton.transform.FindChild(("PresentBtn(DS)")).gameObject.GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Home","btn_present.png");
		goButton.transform.FindChild(("ExchangeBtn(DS)")).gameObject.GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Home","btn_change.png");
		goButton.transform.FindChild(("BoardBtn(DS)")).gameObject.GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Home","btn_board.png");
		goButton.transform.FindChild(("MissionBtn(DS)")).gameObject.GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Home","btn_mission.png");
		goButton.transform.FindChild(("ItemBtn(DS)")).gameObject.GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Home","btn_item.png");

		// One badge sprite is shared by five buttons, and the board button gets no CountIcon
		// sprite here.
		sp_Number = ab.LoadAsset<Sprite>(string.Format("{0}.png","_UI_Icon_Number"));

		goButton.transform.FindChild(("NewsBtn(DS)")).gameObject.transform.FindChild("CountIcon").GetComponent<Image>().sprite = sp_Number;
		goButton.transform.FindChild(("PresentBtn(DS)")).gameObject.transform.FindChild("CountIcon").GetComponent<Image>().sprite = sp_Number;
		goButton.transform.FindChild(("ExchangeBtn(DS)")).gameObject.transform.FindChild("CountIcon").GetComponent<Image>().sprite = sp_Number;
		goButton.transform.FindChild(("MissionBtn(DS)")).gameObject.transform.FindChild("CountIcon").GetComponent<Image>().sprite = sp_Number;
		goButton.transform.FindChild(("ItemBtn(DS)")).gameObject.transform.FindChild("CountIcon").GetComponent<Image>().sprite = sp_Number;

		// Runs last so the badges already show the current counts when the page first appears.
		UpdateCountIcon();
	}

	void OnDestroy() {
	}

	// Update is called once per frame
	void Update () {
		switch(ePhase){
		case(E_PHASE.ACT_IN):
			updateActIn();
			// Starts a new SetAvatarStatus(DRAW) coroutine on every frame the phase stays ACT_IN,
			// not just once.
			StartCoroutine(goHome.GetComponent<Home>().SetAvatarStatus(Home.E_SUB_PHASE_AVATAR.DRAW));
			break;
		case(E_PHASE.DRAW):
			break;
		case(E_PHASE.ACT_OUT):
			updateActOut();
			break;
		case(E_PHASE.HIDE):
			// Leaves HIDE only when the part animations report complete, and then rests in NONE.
			if(isPartsAnimComplete()){
				ePhase = E_PHASE.NONE;
			}
			break;
		}
	}

	//ボタンを押した時用関数
	public void onClick(GameObject go){
		//自分が描画中でないと反応しない
		if(ePhase != E_PHASE.DRAW){ return; }
		//アバターが描画中だと反応しない
		if(cHome.GetComponent<PageBase>()){
			// Applies only when the Home object also carries a PageBase, and the tap is dropped
			// until the home page reports its drawing complete.
			if(!cHome.isPageDrawComplete()){ return; }
		}

		//タップSE追加
		MC_Sound.getInstance.loadPlaySE("ClickSound_OK",string.Empty);

		//押されたボタンのタグを見て分岐
		switch(go.name){
		case "NewsBtn(DS)":
		{
			// Webview起動
			Dictionary<string, string> dataWk = new Dictionary<string, string> ();
			// The "AnnounceURL" setting is used as a format string whose {0} receives the
			// configured web URL with a trailing slash.
			string url = string.Format (MC_CommonSetting.getInstance.Get ("AnnounceURL"), (MC_Config.getInstance.sWebUrl + "/"));
			dataWk.Add("WebViewURL", url);
			// The URL goes to the Win_WebView prefab under the "WebViewURL" key, and the avatar is
			// hidden while that window is open.
			MC_WindowMng.getInstance.addLoadPrefab(MC_WindowMng.E_ADD_MODE.CHANGE,"Win_WebView","Graphics/Common/Prefab/",dataWk);
			StartCoroutine(goHome.GetComponent<Home>().SetAvatarStatus(Home.E_SUB_PHASE_AVATAR.HIDDEN));
		}
			break;
		case"PresentBtn(DS)":
			goHome.GetComponent<Home>().changePage(Home.E_PAGE.PRESENT_BOX);
			break;
		case"ExchangeBtn(DS)":
			goHome.GetComponent<Home>().changePage(Home.E_PAGE.EXCHANGE);
			break;
		case "BoardBtn(DS)":
			// The board button leaves the page phase alone and passes control to a new
			// CommunityBridge.
			CommunityBridge cb = new CommunityBridge();
			cb.officialCommunityHandler();
			break;
		case"MissionBtn(DS)":
			goHome.GetComponent<Home>().changePage(Home.E_PAGE.MISSION_LIST);
			break;
		case"ItemBtn(DS)":
			goHome.GetComponent<Home>().changePage(Home.E_PAGE.ITEM_LIST);
			break;
		}
	}

	/*----------------------------
	* その他関数
	*----------------------------*/
	//各遷移ボタン上に表示するアイコンパーツ制御
	public void UpdateCountIcon() {
		
		//ボタン情報
		GameObject goButton = gameObject.transform.FindChild("Button").gameObject;

		//ステータス情報取得
		U_STATUS uStatus = MC_LocalData.getInstance.loadData<U_STATUS>(null, MC_LocalData.E_CONDITION.AND)[0];

		//プレゼントボックス
		GameObject goPresentIcon = goButton.transform.FindChild("PresentBtn(DS)").gameObject.transform.FindChild("CountIcon").gameObject;
		// Counts of 1 to 99 are shown as they are in size 24, anything over 99 shows "99+" in size
		// 20, and zero or less hides the badge, so 7 shows "7" and 150 shows "99+".
		if (uStatus.PRESENT_COUNT > 0) {
			if (uStatus.PRESENT_COUNT > 99) {
				goPresentIcon.transform.FindChild("Text").GetComponent<Text> ().text = "99+";
				goPresentIcon.transform.FindChild("Text").GetComponent<Text> ().fontSize = 20;
			} else {
				goPresentIcon.transform.FindChild("Text").GetComponent<Text> ().text = uStatus.PRESENT_COUNT.ToString();
				goPresentIcon.transform.FindChild("Text").GetComponent<Text> ().fontSize = 24;
			}
			goPresentIcon.SetActive (true);
		} else {
			goPresentIcon.SetActive (false);
		}

		//ミッション
		GameObject goMissionIcon = goButton.transform.FindChild("MissionBtn(DS)").gameObject.transform.FindChild("CountIcon").gameObject;
		if (uStatus.MISSION_REWARD_COUNT > 0) {
			if (uStatus.MISSION_REWARD_COUNT > 99) {
				goMissionIcon.transform.FindChild("Text").GetComponent<Text> ().text = "99+";
				goMissionIcon.transform.FindChild("Text").GetComponent<Text> ().fontSize = 20;
			} else {
				goMissionIcon.transform.FindChild("Text").GetComponent<Text> ().text = uStatus.MISSION_REWARD_COUNT.ToString();
				goMissionIcon.transform.FindChild("Text").GetComponent<Text> ().fontSize = 24;
			}
			goMissionIcon.SetActive (true);
		} else {
			goMissionIcon.SetActive (false);
		}

		//お知らせ
		GameObject goNewsIcon = goButton.transform.FindChild("NewsBtn(DS)").gameObject.transform.FindChild("CountIcon").gameObject;

		// Expects NEWS_DISPLAY_DATE in the form "Y-M-D h:m:s": splitting on '-' leaves "D h:m:s"
		// in the third part, which is split on the space and then on ':'.
		string[] wkDate = uStatus.NEWS_DISPLAY_DATE.Split('-');
		string[] wkDate2 = wkDate[2].ToString().Split(' ');
		string[] wkDate3 = wkDate2[1].Split(':');
		DateTime dtGetDate = new DateTime (int.Parse(wkDate[0]), int.Parse(wkDate[1]), int.Parse(wkDate2[0]), int.Parse(wkDate3[0]), int.Parse(wkDate3[1]), int.Parse(wkDate3[2]));
		DateTime dtNowDate = DateTime.Now;
		string ddDays = MC_CommonSetting.getInstance.Get ("ANNOUNCE_NEW_DISPLAY_DAYS");
		int ddDays2 = int.Parse(ddDays);
		// The setting value is added as hours, so a setting of 48 keeps the news mark up for 48
		// hours after the stored time.
		DateTime dtEndDate = dtGetDate.AddHours (ddDays2);

		// Both ends are inclusive, and a stored time in the future keeps the mark hidden until
		// that time arrives.
		if (dtNowDate >= dtGetDate && dtNowDate <= dtEndDate) {
			goNewsIcon.transform.FindChild("Text").GetComponent<Text> ().text = "！";
			goNewsIcon.SetActive (true);
		} else {
			goNewsIcon.transform.FindChild("Text").GetComponent<Text> ().text = string.Empty;
			goNewsIcon.SetActive (false);
		}

		//交換所

		GameObject goChangeIcon = goButton.transform.FindChild("ExchangeBtn(DS)").gameObject.transform.FindChild("CountIcon").gameObject;
		// The exchange badge is hidden whatever the status holds.
		goChangeIcon.SetActive (false);

	}
}
