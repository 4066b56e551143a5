using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.Purchasing;

public class ItemList :  PageBase {

	// -----------------------------------------
	// enum 

	public enum E_ITEM_TYPES {
		Normal	= 0,
		EventPoint,
	}

	// -----------------------------------------
	// const

	private const string ItemPrefabPath = "Graphics/Home/Prefab/ItemNode";
	private const string ItemDialogContent		= "Graphics/Home/Prefab/ItemNode";		//!< 消耗アイテム情報ダイアログ
	private const string NoItemDialogBackgroundSprite 	= "_UI_Dialog_S_Background";
	private const string UIAssetPath			= "uiparts";
	// -----------------------------------------

	private enum E_SUB_PHASE_DATADL {
		WAIT,
		SETUP,
		API_GET_ASSET_BUNDLE_EVENTPOINT,
		API_GET_EVENT_POINT_LIST,
		END
	}

	private E_SUB_PHASE_DATADL eSubPhaseDataDL;

	#region Unity function

	// -----------------------------------------

	// member


	private static E_ITEM_TYPES itemType = E_ITEM_TYPES.EventPoint; // 常にイベントポイントを表示する
	// スクロールビュー
	private GameObject itemScrollView;			// アイテムスクロールビュー
	private GameObject itemTable;				// アイテムテーブル
	private GameObject itemPrefab;				// アイテム一覧用Prefab
	private string platform;					// プラットフォーム
	private bool isBackButton;
	private bool isReload		= false;

	public ItemList() {

	}

	// Unity
	private void Awake()
	{
		itemScrollView = transform.FindChild("ScrollView").gameObject;
		itemTable      = itemScrollView.gameObject.transform.FindChild("ScrollContent").gameObject;
		itemPrefab	   = (GameObject)Resources.Load(ItemPrefabPath);

		AssetBundle assetBundle = null;
		assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);
	}

	/**
	 * Start
	 */
	private void Start()
	{
		// プラットフォーム
#if UNITY_EDITOR
		platform = "Android";
#elif UNITY_ANDROID
		platform = "Android";
#elif UNITY_IOS
		platform = "Ios";
#else
		platform = "Android";
#endif

		if (listUiParts == null)
		{
			listUiParts = new List<GameObject>();
		}
		addParts(transform.FindChild("NavigationBar").gameObject);
		addParts(transform.FindChild("ScrollView").gameObject);

		ePhase = E_PHASE.CONNECTING;
		eSubPhaseDataDL = E_SUB_PHASE_DATADL.SETUP;
	}

	/**
	 * OnDestroy
	 */
	private void OnDestroy()
	{

	}

	/**
	 * 更新
	 */
	private void Update() 
	{
		switch(ePhase) {
		// 立ち上げ
		case E_PHASE.CONNECTING:
			_updateConnecting();
			break;
		case E_PHASE.ACT_IN:
			updateActIn();
			break;
		case E_PHASE.DRAW:
			ePhase = E_PHASE.NONE;
			// シーン初期化
			InitializeScene();
			base.gameObject.GetComponent<CanvasGroup>().alpha = 1;
			break;
		case E_PHASE.ACT_OUT:
			updateActOut();
			break;
		case E_PHASE.HIDE:
			// フェードアウトが終わったらフェーズ移行.
			if (false == transform.FindChild("NavigationBar").gameObject.GetComponent<MC_DrawStyle>().isDrawAnim())
			{
				ePhase = E_PHASE.NONE;
				if( isBackButton ) {
					Home home = GetComponentInParent<Home>();
					home.changePage( Home.E_PAGE.MY_PAGE );
				}
			}
			break;
		}
	}
	#endregion

	/**
	 * 立ち上げ時の処理
	 */
	private void _updateConnecting() {
		switch(eSubPhaseDataDL) {
		case E_SUB_PHASE_DATADL.SETUP:
			eSubPhaseDataDL = E_SUB_PHASE_DATADL.WAIT;

			if( !Singleton<AssetBundleMng>.getInstance.isAssetBundle("eventpoint") ) {
				// アセットバンドル情報を取得してダウンロード
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				dictionary.Add("ASSET_BUNDLE_NAME",		"eventpoint");
				List<M_ASSET_BUNDLE_LIST_2> listAssetBundle2 = Singleton<MC_LocalData>.getInstance.loadData<M_ASSET_BUNDLE_LIST_2>(dictionary,MC_LocalData.E_CONDITION.AND);
				M_ASSET_BUNDLE_LIST_2 assetBundle2	= listAssetBundle2[0];
				GetAssetBundleAPI api = new GetAssetBundleAPI("renewal/"+platform+"/eventpoint","eventpoint",assetBundle2.HASH,assetBundle2.CRC,assetBundle2.VERSION
					,new MC_ApiBase.OnAssetSuccess(_onGetAssetBundleEventpoint));
				Singleton<MC_ApiAssetMng>.getInstance.createApi("GetAssetBundleAPI_eventpoint", api);
				Singleton<MC_ApiAssetMng>.getInstance.request("GetAssetBundleAPI_eventpoint");
			} else {
				eSubPhaseDataDL = E_SUB_PHASE_DATADL.END;
			}
			break;

		case E_SUB_PHASE_DATADL.END:
			ePhase = E_PHASE.ACT_IN;
			break;
		}
	}

	private void createItems( List<L_EVENT_POINT> eventPointList )
	{
		if (null == eventPointList || eventPointList.Count == 0) {

			itemTable.gameObject.SetActive(false);
		} else {
			itemTable.gameObject.SetActive(true);
			// データを元にボタン生成
			UnityEngine.Events.UnityAction Onclick;

			GameObject Content = itemTable.gameObject;
			GameObject Instance = null;
			AssetBundle assetBundle = null;
			Sprite sprImage = null;

			Sprite sprBackGround = null;
			Sprite sprOpenButton = null;

			// 共通部分の背景と詳細ボタンの背景はuipartsから取得しておく
			assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);
			sprBackGround = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png",
				"_UI_WhitePanel_Short"));
			sprOpenButton = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png",
				"_UI_Title_Button_2"));
			
			// 必要なアセットバンドルをロード
			assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle("eventpoint");
			
			for (int i = 0; i < eventPointList.Count; i++)
			{
				//テンプレートを生成
				Instance = Instantiate(itemPrefab);
				Instance.name = "Item" + i;
				Instance.transform.SetParent(Content.transform);
				Instance.transform.localScale = new Vector3(1, 1, 1);

				if (null != sprBackGround) {
					Instance.GetComponent<Image>().sprite = sprBackGround;
				}
				if (null != sprOpenButton) {
					Instance.transform.FindChild("DetailBtn").gameObject.GetComponent<Image>().sprite = sprOpenButton;
				}

				// アイテム名
				Instance.transform.FindChild("Title").FindChild("Text").gameObject.GetComponent<Text>().text
					= eventPointList[i].EVENT_POINT_NAME;
				
				// アイテム画像
				sprImage = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png",
					eventPointList[i].ASSET_NAME.ToLower()));
				Instance.transform.FindChild("ItemImg").gameObject.GetComponent<Image>().sprite = sprImage;
				
				// アイテム数量
				Text text = Instance.transform.FindChild("Quantity").FindChild("Text").gameObject.GetComponent<Text>();
				int total = (eventPointList[i].TOTAL);
				text.text = total.ToString() + "個";

				// 遷移ボタンの判定
				bool bIsMoveButtonVisible 
					= string.IsNullOrEmpty(eventPointList[i].MOVE_LABEL) ? false : true;
				if ( (!string.IsNullOrEmpty(eventPointList[i].BUTTON_START_DATE)
				      && !string.IsNullOrEmpty(eventPointList[i].BUTTON_END_DATE)
				      && DateTime.Parse(eventPointList[i].BUTTON_START_DATE) < DateTime.Parse(Singleton<MC_GameMaster>.getInstance.sEventPointNowDate)
				      && DateTime.Parse(Singleton<MC_GameMaster>.getInstance.sEventPointNowDate) < DateTime.Parse(eventPointList[i].BUTTON_END_DATE) )
					// 上記の条件が満たされない場合は、ラベルのみチェック
				    || bIsMoveButtonVisible) {

					//遷移ボタンのテキスト
					Instance.transform.FindChild("DetailBtn").FindChild("Text").gameObject.GetComponent<Text>().text
						= eventPointList [i].MOVE_LABEL;
					
					//遷移ボタンを押した時の動作を追加
					int _itemId = eventPointList [i].EVENT_POINT_ID;
					Onclick = () => {
						OnClickTryButton(_itemId);
					};
					Instance.transform.FindChild ("DetailBtn").GetComponent<Button> ().onClick.AddListener (Onclick);
				} else {
					Instance.transform.FindChild ("DetailBtn").gameObject.SetActive (false);
				}
			}

			sprImage = null;
			sprBackGround = null;
			sprOpenButton = null;
		}
	}
		
	/**
	 * シーン初期化
	 */
	public void InitializeScene()
	{
		GameObject navigationBar = transform.FindChild("NavigationBar").gameObject;
		
		AssetBundle assetBundle = null;
		Sprite sprImage = null;

		// 背景
		assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);
		sprImage = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png",
			"_UI_Title_Background"));
		if (null != sprImage) {
			navigationBar.GetComponent<Image>().sprite = sprImage;
		}
		
		// タイトル
		navigationBar.transform.FindChild("Text").gameObject.GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("Title_EventPoint");

		// ボタン
		GameObject backButton = navigationBar.transform.FindChild("BackButton").gameObject;

		assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);
		sprImage = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png",
			"_UI_Title_Button_Back"));
		if (null != sprImage) {
			backButton.GetComponent<Image>().sprite = sprImage;
		}

		UnityEngine.Events.UnityAction Onclick;
		Onclick = () =>
		{
			OnBackButtonClick();
		};
		backButton.GetComponent<Button>().onClick.AddListener(Onclick);
		
		switch(itemType) {
			case E_ITEM_TYPES.EventPoint:
			{
				GetEventPointListAPI api = new GetEventPointListAPI(new MC_ApiBase.OnSuccess(_onGetEventPointListAPI));
				Singleton<MC_ApiMng>.getInstance.createApi("GetEventPointListAPI", api);
				Singleton<MC_ApiMng>.getInstance.request("GetEventPointListAPI");
				break;
			}

		}
	}
		
	/**
	 * Backボタン押下
	 */
	public void OnBackButtonClick()
	{
		if (false == isBackButton)
		{
			isBackButton = true;
			Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty);
			ePhase = E_PHASE.ACT_OUT;
		}
	}

	/**
	 * 移動ボタン押下
	 */
	private enum ItemListTryMoveType {
		None		= 0,
		Browser		= 1,
		WebView		= 2,
		BrowserClear= 3,
		WebViewClear= 4,
		AppScene	= 5,
		EventQuest  = 6
	};
	private void OnClickTryButton(int itemId)
	{
		Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty);
		Home home = GetComponentInParent<Home>();

		Dictionary<string, object> dictionary = new Dictionary<string, object>();

		dictionary.Add("EVENT_POINT_ID", itemId);
		
		List<L_EVENT_POINT> listEventPoint = Singleton<MC_LocalData>.getInstance.loadData<L_EVENT_POINT>(dictionary, MC_LocalData.E_CONDITION.AND);
		L_EVENT_POINT eventPoint = listEventPoint[0];
		switch(eventPoint.MOVE_TYPE) {
		case (int)ItemListTryMoveType.Browser:
		case (int)ItemListTryMoveType.BrowserClear:
		case (int)ItemListTryMoveType.WebViewClear:
		{
			Application.OpenURL(eventPoint.MOVE_VALUE);
			break;
		}
		case (int)ItemListTryMoveType.WebView:
		{
			string url = eventPoint.MOVE_VALUE;
			if(!string.IsNullOrEmpty(url)) {
				url = Singleton<MC_Config>.getInstance.sWebUrl + "/" + url;
			}
			Application.OpenURL(url);
			break;
		}
		case (int)ItemListTryMoveType.AppScene:
		{
			switch(eventPoint.MOVE_VALUE) {
			case "CardMenu":
			case "CardMix":
			case "CardStrengthen":
				home.changePage( Home.E_PAGE.CARD_MENU );
				break;
			case "Gacha":
				home.changePage( Home.E_PAGE.GACHA );
				break;
			case "GachaTypeSelection":
			case "GachaMenu":
				home.changePage( Home.E_PAGE.GACHA_MENU );
				break;
			case "MikucoinShop":
			case "StoneShop":
				home.changePage( Home.E_PAGE.MIKUCOIN_SHOP );
				break;
			case "Exchange":
				home.changePage( Home.E_PAGE.EXCHANGE );
				break;
			case "MissionList":
			case "Mission":
				home.changePage( Home.E_PAGE.MISSION_LIST );
				break;
			case "PresentBox":
			case "Present":
				home.changePage( Home.E_PAGE.PRESENT_BOX );
				break;
			case "EventAreaSelect":
			case "EventQuestAreaSelect":
			case "EventQuest":
				UserSelectQuestInfo.QuestType = QuestAreaSelect.E_QUEST_TYPES.EventQuest;
				home.changePage(Home.E_PAGE.QUEST_AREA_SELECT);
				break;
			case "QuestAreaSelect":
			case "Quest":
			default:
				UserSelectQuestInfo.QuestType = QuestAreaSelect.E_QUEST_TYPES.NormalQuest;
				home.changePage(Home.E_PAGE.QUEST_AREA_SELECT);
				break;
			}
			break;
		}
			// EventPoint用で追加
		case (int)ItemListTryMoveType.EventQuest:
			UserSelectQuestInfo.QuestType = QuestAreaSelect.E_QUEST_TYPES.EventQuest;
			home.changePage(Home.E_PAGE.QUEST_AREA_SELECT);
			break;
		}
	}
	
	/**
	 * 再読み込
	 */
	public void reload()
	{
		if(isReload == false) {
			isReload = true;
			ePhase = E_PHASE.ACT_OUT;
		}
	}

		
	/**
	 * @param[in]	bConnect
	 */
	private void _onGetEventPointListAPI(bool bConnect)
	{	
		if( bConnect == false ) { return;}
		if( !itemTable ) { return; }
		createItems(Singleton<MC_LocalData>.getInstance.loadData<L_EVENT_POINT>(null, MC_LocalData.E_CONDITION.AND));
	}
	
	/**
	 * @param[in]	bConnect
	 */
	private void _onGetMasterAssetBundleAPI(bool bConnect)
	{
		if( bConnect == false ) { return;}
		eSubPhaseDataDL = E_SUB_PHASE_DATADL.API_GET_ASSET_BUNDLE_EVENTPOINT;
	}

	/**
	 * @param[in]	sKey
	 * @param[in]	assetBundle
	 */
	private void _onGetAssetBundleEventpoint(string sKey, AssetBundle assetBundle)
	{
		if( null == assetBundle ) { return; }
		eSubPhaseDataDL = E_SUB_PHASE_DATADL.END;
	}
	
}
