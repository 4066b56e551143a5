/*
 * Holds one home-screen banner's settings and routes a click on it by its numeric moveType.
 * Depending on the type, the click opens an external browser URL, opens the in-app web view
 * window, switches the Home page, jumps to the event quest area, or hands off to the community
 * handler. The button sound plays and the user ID and UUID are read before the branch, so they
 * happen for every type, including unknown ones.
 */
using UnityEngine;
using System.Collections.Generic;

public class BannerParameterComponent : MonoBehaviour {

	//=============================
	// 定数・構造体
	//=============================		
	// バナー可動先.
	public enum HomeBannerMoveType
	{
		/// <summary>
		/// These numbers are the values moveType holds; the switch casts each member to int to
		/// compare, so renumbering changes where banners lead.
		/// </summary>
		browser = 1,
		browserWithParam = 2,
		webView = 3,
		webViewWithParam = 4,
		inAppScene = 5,
		inAppEventQuest = 6,
		lobi = 7
	};

	//=============================
	// メンバ変数
	//=============================
	private Home cHome;                  //   ホーム画面.
	private CommunityBridge communityBridge;    //外部アプリケーション

    //=============================
    // プロパティ
    //=============================
    public int bannerId { get; set; }
    public string assetName { get; set; }
    public string assetPath { get; set; }
	public int orderNum { get; set; }
	public int displaySeconds { get; set; }
	/// <summary>
	/// Stored as int rather than the enum; a value matching no member falls to the default case and
	/// only the button sound plays.
	/// </summary>
	public int moveType { get; set; }
    /// <summary>
    /// Meaning depends on moveType: a plain URL, a composite format string, or an in-app page name.
    /// </summary>
    public string moveValue { get; set; }
    public string startDate { get; set; }
    public string endDate { get; set; }

    //=============================
    // メソッド
    //=============================
    // ボタン.
    public void OnEventBannerClick(){
		BannerParameterComponent bannerInfo =  this.gameObject.GetComponent<BannerParameterComponent>();
		// Exits before any sound or navigation if the component is not found on this GameObject.
		if(bannerInfo == null)
			return;
		communityBridge = new CommunityBridge();

		// Requires a scene object named "Home" carrying the Home component.
		cHome = GameObject.Find ("Home").gameObject.GetComponent<Home>();
		cHome.GetComponent<Home> ().playSe_Button(true);
		// Both IDs are read before the switch, so every move type needs a numeric sUserId in the
		// config.
		string userId = MC_User.ConvertDispUserID (int.Parse(MC_Config.getInstance.sUserId));
		string uuid = MC_Config.getInstance.sUuId;
		Dictionary<string, string> lDictionary = new Dictionary<string, string>();

		switch( bannerInfo.moveType ){
		case (int)HomeBannerMoveType.browser:
			Application.OpenURL( bannerInfo.moveValue );
			break;
		case (int)HomeBannerMoveType.browserWithParam:
			// moveValue is a format string here: {0} receives the display user ID and {1} the
			// UUID.
			string param = string.Format (bannerInfo.moveValue, userId, uuid);
			Application.OpenURL( param );
			break;
		case (int)HomeBannerMoveType.webView:
			lDictionary = new Dictionary<string, string> ();
			// This case does not use moveValue; the URL comes from the AnnounceURL common setting
			// with the base web URL plus "/" as {0}.
			string announceValue = string.Format (MC_CommonSetting.getInstance.Get ("AnnounceURL"), MC_Config.getInstance.sWebUrl + "/");
			lDictionary.Add("WebViewURL", announceValue);
			MC_WindowMng.getInstance.addLoadPrefab( MC_WindowMng.E_ADD_MODE.CHANGE, 
			                                        "Win_WebView", 
			                                        "Graphics/Common/Prefab/", 
			                                        lDictionary );			
			break;
		case (int)HomeBannerMoveType.webViewWithParam:
			lDictionary = new Dictionary<string, string> ();
			// Placeholders differ from browserWithParam: {0} is the base web URL with "/", {1} the
			// display user ID, {2} the UUID.
			string url = string.Format (bannerInfo.moveValue, MC_Config.getInstance.sWebUrl + "/", userId, uuid);
			lDictionary.Add("WebViewURL", url);
			MC_WindowMng.getInstance.addLoadPrefab( MC_WindowMng.E_ADD_MODE.CHANGE, 
			                                        "Win_WebView", 
			                                        "Graphics/Common/Prefab/", 
			                                        lDictionary );
			break;
		case (int)HomeBannerMoveType.inAppScene:
			// Names match case-sensitively and several aliases lead to one page; any unlisted name
			// falls to the normal quest area select.
			switch(bannerInfo.moveValue){
			case "CardMenu":
			case "CardMix":
			case "CardStrengthen":
				cHome.changePage(Home.E_PAGE.CARD_MENU);
				break;
			case "Gacha":
				cHome.changePage(Home.E_PAGE.GACHA);
				break;
			case "GachaTypeSelection":
			case "GachaMenu":
				cHome.changePage(Home.E_PAGE.GACHA_MENU);
				break;
			case "MikucoinShop":
			case "StoneShop":
				cHome.changePage(Home.E_PAGE.MIKUCOIN_SHOP );
				break;
			case "Exchange":
				cHome.changePage(Home.E_PAGE.EXCHANGE );
				break;
			case "MissionList":
			case "Mission":
				cHome.changePage(Home.E_PAGE.MISSION_LIST);
				break;
			case "PresentBox":
			case "Present":
				cHome.changePage(Home.E_PAGE.PRESENT_BOX );
				break;
			case "EventAreaSelect":
			case "EventQuestAreaSelect":
			case "EventQuest":
				// The static quest type is set before changePage, so it is in place when the page
				// switch runs.
				UserSelectQuestInfo.QuestType = QuestAreaSelect.E_QUEST_TYPES.EventQuest;
				cHome.changePage(Home.E_PAGE.QUEST_AREA_SELECT );
				break;
			case "QuestAreaSelect":
			case "Quest":
			default:
				UserSelectQuestInfo.QuestType = QuestAreaSelect.E_QUEST_TYPES.NormalQuest;
				cHome.changePage(Home.E_PAGE.QUEST_AREA_SELECT );
				break;
			}
			break;
		case (int)HomeBannerMoveType.inAppEventQuest:
			UserSelectQuestInfo.QuestType = QuestAreaSelect.E_QUEST_TYPES.EventQuest;
			cHome.changePage(Home.E_PAGE.QUEST_AREA_SELECT );
			break;
        case (int)HomeBannerMoveType.lobi:
            // The bridge is created fresh on each click, so no state carries over between clicks.
            communityBridge.officialCommunityHandler();
            break;
		default:
			break;
		}
	}
}
