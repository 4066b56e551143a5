/*
 * Builds the exchange page by running a per-frame phase machine. Start registers the navigation
 * bar, scroll view and empty-state dialog as parts, then sets the phase to CONNECTING with
 * sub-phase SETUP. CONNECTING fetches the material asset bundle if it is not yet loaded, moving
 * SETUP to WAIT to END as the download callback fires, and END hands over to ACT_IN. When the
 * phase reaches DRAW with the sub-phase at END, InitializeScene skins the navigation bar, wires
 * its buttons and requests the normal or event exchange list according to the shared event type.
 * The list callback loads local exchange and item rows and fills reusable item rows. Back, option
 * and reload each set a flag and enter ACT_OUT, and HIDE later reads those flags to choose the
 * next page.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Prefabの取引所ページを生成するクラス
/// </summary>
public class Exchange : PageBase
{
    /// <summary>
    /// クエストの種別
    /// </summary>
    public enum E_QUEST_TYPES
    {
        NormalQuest = 0,
        EventQuest  = 1,
    }

    /// <summary>
    /// 取引所アイテム表示プレハブのパス
    /// </summary>
    private const string ExchangeItemPrefabPath = "Graphics/Home/Prefab/ExchangeNode";
    /// <summary>
    /// 取引所詳細ダイアログのパス
    /// </summary>
    private const string ExchangeDialogContent = "Graphics/Home/Prefab/ExchangeNode";
    /// <summary>
    /// 取引所のアイテムがないときに表示するダイアログの背景パスとなる
    /// スプライト名
    /// </summary>
    private const string NoItemDialogBackgroundSprite = "_UI_Dialog_S_Background";

	/// <summary>
	/// Name of the asset bundle that must be present before the page draws; it is also the
	/// request-key suffix and the last path segment of the download built in _updateConnecting.
	/// </summary>
	private const string MaterialAssetPath	= "material";

    /// <summary>
    /// フォルダ
    /// </summary>
    private const string UIAssetPath		= "uiparts";

	/// <summary>
	/// DL情報用
	/// </summary>
	private enum E_SUB_PHASE_DATADL
	{
		/// <summary>
		/// WAIT means a download is in flight; _updateConnecting does nothing until the callback
		/// sets END.
		/// </summary>
		WAIT	= 0,
		/// <summary>
		/// SETUP is set in Start so that the first CONNECTING frame checks for the bundle.
		/// </summary>
		SETUP	= 1,
		/// <summary>
		/// END means the bundle is ready or its request has finished; it lets CONNECTING move to
		/// ACT_IN and lets DRAW build the scene.
		/// </summary>
		END		= 2,
	}

    /// <summary>
    /// ページの内部フェーズ
    /// </summary>
    private E_SUB_PHASE_DATADL eSubPhaseDataDL;

    /// <summary>
    /// 取引所一覧のスクロールビュー
    /// </summary>
    private GameObject exchangeItemScrollView = null;
    /// <summary>
    /// 取引所一覧のテーブル
    /// </summary>
    private GameObject exchangeItemTable = null;

    /// <summary>
    /// 取引所プレハブ
    /// </summary>
    private GameObject exchangeItemPrefab = null;
    /// <summary>
    /// 取引所ダイアログのプレハブ
    /// </summary>
    private GameObject exchangeDialogContentPrefab = null;

    /// <summary>
    /// 取引所のアイテムがない場合のダイアログ
    /// </summary>
    private GameObject noItemDialoObj = null;

    /// <summary>
    /// 戻るボタンが押されたかどうか
    /// </summary>
    private bool isBackButton = false;
    /// <summary>
    /// OPTIONが押されたかどうか
    /// </summary>
    private bool isOptionButton = false;
    /// <summary>
    /// リロードが押されたかどうか
    /// </summary>
    private bool isReload = false;

    /// <summary>
    /// Platform segment of the bundle download path, giving "renewal/Android/material" for the
    /// material bundle.
    /// </summary>
    private string sPlatform = "Android";

    /// <summary>
    /// イベントタイプ保持
    /// 全局面で記憶してもらう
    /// 初期は普通
    /// </summary>
    private static ExchangeEventType eventType = ExchangeEventType.Normal;

    /// <summary>
    /// 初期化処理
    /// </summary>
    void Awake()
    {
        // Each lookup assumes the named child exists; if a child is missing, FindChild returns
        // null and the .gameObject access throws.
        exchangeItemScrollView = this.gameObject.transform.FindChild("ScrollView").gameObject;
        exchangeItemTable = exchangeItemScrollView.gameObject.transform.FindChild("ScrollContent").gameObject;

        // クエストのプレハブを取得しておく
        exchangeItemPrefab = Resources.Load(ExchangeItemPrefabPath) as GameObject;
        // Passed to every populated row in createExchangeItems as its detail dialog content.
        exchangeDialogContentPrefab = Resources.Load(ExchangeDialogContent) as GameObject;

        // The empty-state dialog is skinned and given its localized message here, but its
        // visibility is left to createExchangeItems.
        noItemDialoObj = this.gameObject.transform.FindChild("NoItemDialog").gameObject;
        // ダイアログの背景を生成する
        AssetBundle uiParts = null;
        Sprite sprite = null;
        // The uiparts bundle is used without a null check, so it has to be loaded before Awake
        // runs; only the sprite result is checked.
        uiParts = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);
        //グローバル
        sprite = uiParts.LoadAsset<Sprite>(string.Format("{0}.png", NoItemDialogBackgroundSprite));
        // If the sprite is not in the bundle, the image already set on the object stays in place.
        if (sprite != null)
        {
            this.noItemDialoObj.GetComponent<Image>().sprite = sprite;
        }
        this.noItemDialoObj.transform.FindChild("Text").gameObject.GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("Message_NoExchangeItem");
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    void Start()
    {
        // listUiParts comes from PageBase; an existing list is kept rather than replaced.
        if( null == this.listUiParts )
        {
            this.listUiParts = new List<GameObject>();
        }

        // 何かGameObject入れる
        addParts( this.gameObject.transform.FindChild("NavigationBar").gameObject );
        addParts( this.gameObject.transform.FindChild("ScrollView").gameObject );
        addParts( this.gameObject.transform.FindChild("NoItemDialog").gameObject );

		// スタートで初期化行う
		ePhase = E_PHASE.CONNECTING;
		// Starting in CONNECTING with SETUP makes the next Update begin the material bundle check,
		// and DRAW later waits for this sub-phase to reach END.
		eSubPhaseDataDL = E_SUB_PHASE_DATADL.SETUP;
    }

    /// <summary>
    /// 解放処理
    /// </summary>
    void OnDestroy()
    {
    }
    /// <summary>
    /// 更新処理
    /// </summary>
    void Update()
    {
        // Runs every frame. CONNECTING, DRAW and HIDE are handled in this method, while ACT_IN and
        // ACT_OUT go to the PageBase helpers.
        switch (ePhase)
        {
            case E_PHASE.CONNECTING:
                _updateConnecting();
                break;
            case E_PHASE.ACT_IN:
                updateActIn();
                break;
            case E_PHASE.DRAW:
				// 何個かの処理終了してから呼ぶ
				if( E_SUB_PHASE_DATADL.END != this.eSubPhaseDataDL )
				{
					// The phase stays at DRAW, so this check repeats every frame until the bundle
					// step has finished.
					break;
				}

                Singleton<MC_IconConnect>.getInstance.hide();

				// Moving to NONE before InitializeScene means the scene setup and the list request
				// happen only once per entry into DRAW.
				this.ePhase = E_PHASE.NONE;

                this.InitializeScene();

                //ここでフェードイン終了。
                gameObject.GetComponent<CanvasGroup>().alpha = 1;
                
                break;
            case E_PHASE.ACT_OUT:
                updateActOut();
                break;
            case E_PHASE.HIDE:
                // HIDE waits until the navigation bar's MC_DrawStyle has finished animating before
                // it changes page.
                if (!this.gameObject.transform.FindChild("NavigationBar").gameObject.GetComponent<MC_DrawStyle>().isDrawAnim())
                {
                    ePhase = E_PHASE.NONE;
                    // The flags are checked in order: back, then option, then reload. Back goes to
                    // MY_PAGE, option and reload reopen EXCHANGE, and if no flag is set the page
                    // simply stays at NONE.
                    if (this.isBackButton == true)
                    {
                        var homeObj = GetComponentInParent<Home>();
                        homeObj.changePage(Home.E_PAGE.MY_PAGE);
                    }
                    else if (this.isOptionButton == true)
                    {
                        this.isOptionButton = false;
                        var homeObj = GetComponentInParent<Home>();
                        homeObj.changePage(Home.E_PAGE.EXCHANGE);
                    }
                    else if (this.isReload == true)
                    {
                        this.isOptionButton = false;
                        var homeObj = GetComponentInParent<Home>();
                        homeObj.changePage(Home.E_PAGE.EXCHANGE);
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 取得ステート処理
    /// </summary>
    private void _updateConnecting()
	{
		// Advances the material bundle download one step per frame.
		switch (this.eSubPhaseDataDL)
		{
		case E_SUB_PHASE_DATADL.WAIT :
			break;
		case E_SUB_PHASE_DATADL.SETUP :
			// Switching to WAIT first makes later frames idle while the request runs, so the
			// download starts only once.
			this.eSubPhaseDataDL = E_SUB_PHASE_DATADL.WAIT;

            Singleton<MC_IconConnect>.getInstance.draw();

			// アセットバンドル取得
			if( false == Singleton<AssetBundleMng>.getInstance.isAssetBundle( MaterialAssetPath ) )
			{
                // アセットバンドル情報を取得する
                Dictionary<string, object> conditions = new Dictionary<string, object>();
                conditions.Add("ASSET_BUNDLE_NAME", MaterialAssetPath);
                List<M_ASSET_BUNDLE_LIST_2> aClass = Singleton<MC_LocalData>.getInstance.loadData<M_ASSET_BUNDLE_LIST_2>(conditions, MC_LocalData.E_CONDITION.AND);
                // Takes the first matching row, and an empty result would throw here, so the
                // bundle has to be listed in local data.
                M_ASSET_BUNDLE_LIST_2 assetBundleInfo = aClass[0];

                // Sends the hash, CRC and version from the local row with the request;
                // _onGetAssetBundleMaterial receives the result and advances the sub-phase.
                GetAssetBundleAPI _api = new GetAssetBundleAPI("renewal/" + sPlatform + "/" + MaterialAssetPath, MaterialAssetPath, assetBundleInfo.HASH, assetBundleInfo.CRC, assetBundleInfo.VERSION, _onGetAssetBundleMaterial);
                // The API is registered and then requested under the same key,
                // "GetAssetBundleAPI_material", so the two strings must match.
                Singleton<MC_ApiAssetMng>.getInstance.createApi("GetAssetBundleAPI_" + MaterialAssetPath, _api);

                Singleton<MC_ApiAssetMng>.getInstance.request("GetAssetBundleAPI_" + MaterialAssetPath);
			}
			else
			{
				// The bundle is already loaded, so no request is sent and END is handled on the
				// next frame.
				this.eSubPhaseDataDL = E_SUB_PHASE_DATADL.END;
			}

			break;
		case E_SUB_PHASE_DATADL.END :

            // Hides the connecting icon that SETUP showed.
            Singleton<MC_IconConnect>.getInstance.hide();

            // The sub-phase is left at END, which is what lets the later DRAW case proceed.
            this.ePhase = E_PHASE.ACT_IN;
			break;

		}
	}


    /// <summary>
    /// 対象の取引所のアイテムを生成する
    /// </summary>
    private void createExchangeItems(List<L_EXCHANGE> exchangeList, List<L_EXCHANGE_ITEM> exchangeItemList)
    {
        // Any null or empty input hides the whole table and shows the empty-state dialog instead
        // of building rows.
        if (exchangeList == null || exchangeList.Count == 0 || exchangeItemList == null || exchangeItemList.Count == 0)
        {
            this.exchangeItemTable.gameObject.SetActive(false);
            this.showNoItemDialog();
            return;
        }

        this.exchangeItemTable.gameObject.SetActive(true);
        this.hideNoItemDialog();
        // Rows are only ever added here, never destroyed, so the table can hold more rows than
        // entries; the loop below hides the extra ones.
        this.createExchangeItemObject(exchangeList.Count);

        GameObject item = null;
        ExchangeItemComponent itemComponent = null;
        List<L_EXCHANGE_ITEM> dataList = null;

        // Each row found through its LayoutElement is paired by index with exchangeList.
        LayoutElement[] children = this.exchangeItemTable.transform.GetComponentsInChildren<LayoutElement>();
        for (int i = 0; i < children.Length; i++)
        {
            // 該当するデータがない場合
            item = children[i].gameObject;
            // Rows beyond the list length, or rows whose entry is null, are hidden. For example, 5
            // rows and 3 exchanges leave rows 3 and 4 inactive.
            if (i >= exchangeList.Count || exchangeList[i] == null)
            {
                item.SetActive(false);
                continue;
            }
            // 該当する報酬を抜き出す
            dataList = exchangeItemList.FindAll((L_EXCHANGE_ITEM data) => data.EXCHANGE_ID == exchangeList[i].EXCHANGE_ID);
            // 報酬が1つ以上ある場合データを入れ込む
            if (dataList != null && dataList.Count > 0)
            {
                item.SetActive(true);
                itemComponent = item.GetComponent<ExchangeItemComponent>();
                // 詳細ダイアログのプレハブをセットする
                if (itemComponent != null)
                {
                    // The dialog prefab is assigned before Init receives the exchange and its
                    // matching items as an array.
                    itemComponent.DialogContentPrefab = this.exchangeDialogContentPrefab;
                    itemComponent.Init( exchangeList[i] , dataList.ToArray() );
                }
            }
            else
            // ない場合は非表示
            {
                item.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 取引所のアイテムプレハブを生成する
    /// </summary>
    /// <param name="num">生成する数</param>
    private void createExchangeItemObject(int num)
    {
        // Only the shortfall is created. With 2 existing rows and num 5, rows ExchangeItem2 to
        // ExchangeItem4 are added; when num is at or below the current count, nothing happens.
        if (this.exchangeItemTable.transform.childCount < num)
        {
            var container =  this.exchangeItemTable.gameObject;
            GameObject item = null;
            for (int i = this.exchangeItemTable.transform.childCount; i < num; i++)
            {
                // 生成して入れ込んでいく
                item = GameObject.Instantiate(exchangeItemPrefab) as GameObject;
                item.name = "ExchangeItem" + i;
                // SetParent keeps the world position by default, which can alter local scale, so
                // the scale is reset to 1 afterwards.
                item.transform.SetParent(container.transform);
                item.transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }
    }

    

    /// <summary>
    /// 取引所アイテムが0になった場合、ダイアログを出す
    /// </summary>
    private void showNoItemDialog()
    {
        // Does nothing if the dialog reference is unset.
        if (this.noItemDialoObj == null)
        {
            return;
        }
        this.noItemDialoObj.SetActive(true);
    }

    /// <summary>
    /// 取引所アイテムがあった場合、ダイアログを非表示にする
    /// </summary>
    private void hideNoItemDialog()
    {
        if (this.noItemDialoObj == null)
        {
            return;
        }
        this.noItemDialoObj.SetActive(false);
    }

    #region Public Method
    /// <summary>
    /// 初期化
    /// </summary>
    public void InitializeScene()
    {
        // ナビゲーターの戻るボタン設定
        AssetBundle uiParts;
        Sprite sprite;
        // Called from Update's DRAW case after the phase is set to NONE; it skins the bar, adds
        // click listeners and starts the list request.
        GameObject navigationBar = this.gameObject.transform.FindChild("NavigationBar").gameObject;

		uiParts = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);
		//ナビゲーションバー(背景)
		sprite = uiParts.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Background"));
        if (sprite != null)
        {
            navigationBar.GetComponent<Image>().sprite = sprite;
        }
        GameObject navigationBar_Back = navigationBar.transform.FindChild("BackButton").gameObject;

		uiParts 	= Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);

		//Home画面に戻るボタン
		sprite = uiParts.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Button_Back"));
        if (sprite != null)
        {
            navigationBar_Back.GetComponent<Image>().sprite = sprite;
        }

        // A click on the back button routes to OnBackButtonClick, whose flag turns repeat clicks
        // into no-ops.
        UnityAction buttonAction = delegate
        {
            this.OnBackButtonClick();
        };
        navigationBar_Back.GetComponent<Button>().onClick.AddListener(buttonAction);

        GameObject navigationBar_Option = navigationBar.transform.FindChild("OptionButton").gameObject;

        // GlobalとEventで設定に応じて文言を変更する
        eventType = Singleton<MC_GameMaster>.getInstance.eExchangeEventType;
        // The option label names the mode it switches to: in Event mode it shows the normal-list
        // text, and in Normal mode the event-list text.
        switch (eventType)
        {
            case ExchangeEventType.Event:
                navigationBar_Option.transform.FindChild("Text").gameObject.GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("Exchange_ListTypeBtn_Normal");
                break;

            case ExchangeEventType.Normal:
                navigationBar_Option.transform.FindChild("Text").gameObject.GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("Exchange_ListTypeBtn_Event");
                break;
        }

        uiParts = Singleton<AssetBundleMng>.getInstance.getAssetBundle( UIAssetPath );
        //変更ボタン
        sprite = uiParts.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Button"));
        if (sprite != null)
        {
            navigationBar_Option.GetComponent<Image>().sprite = sprite;
        }
        UnityAction optionButtonAction = delegate
        {
            this.OnOptionButtonClick();
        };
        navigationBar_Option.GetComponent<Button>().onClick.AddListener(optionButtonAction);

        // The event type read above selects which list API is requested; each API has its own
        // callback, but both fill the same rows.
        switch (eventType)
        {
            case ExchangeEventType.Normal:
                GetExchangeListAPI _api1 = new GetExchangeListAPI(this._onGetExchangeListAPI);
                Singleton<MC_ApiMng>.getInstance.createApi("GetExchangeListAPI", _api1);
                Singleton<MC_ApiMng>.getInstance.request("GetExchangeListAPI");
                break;
            case ExchangeEventType.Event:
                GetEventExchangeListAPI _api2 = new GetEventExchangeListAPI(this._onGetEventExchangeListAPI);
                Singleton<MC_ApiMng>.getInstance.createApi("GetEventExchangeListAPI", _api2);
                Singleton<MC_ApiMng>.getInstance.request("GetEventExchangeListAPI");
                break;
        }

    }

    /// <summary>
    /// 戻るボタンコール
    /// </summary>
    public void OnBackButtonClick()
    {
        // The flag stays set after the click, so HIDE later knows to go to MY_PAGE.
        if (this.isBackButton == false)
        {
            this.isBackButton = true;

            Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty);
            ePhase = E_PHASE.ACT_OUT;
        }
    }

    /// <summary>
    /// オプションボタンコール
    /// </summary>
    public void OnOptionButtonClick()
    {
        if (this.isOptionButton == false)
        {
            this.isOptionButton = true;
            Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty);

            // Toggles the mode, turning Normal into Event and Event into Normal. The new value is
            // stored on MC_GameMaster, where InitializeScene reads it when the page reopens.
            int eventTypeInt = (eventType == ExchangeEventType.Normal) ? (int)ExchangeEventType.Event : (int)ExchangeEventType.Normal;
            eventType = (ExchangeEventType)eventTypeInt;
            Singleton<MC_GameMaster>.getInstance.eExchangeEventType = eventType;
            ePhase = E_PHASE.ACT_OUT;
        }
    }

    /// <summary>
    /// イベント続報などで画面のリロードがある場合に使用する
    /// </summary>
    public void reload()
    {
        // Uses the same one-shot flag as the buttons; HIDE reopens EXCHANGE when this flag is set
        // and neither back nor option is.
        if (this.isReload == false)
        {
            this.isReload = true;
            ePhase = E_PHASE.ACT_OUT;
        }
    }

    /// <summary>
    /// リストの表示完了を知る
    /// </summary>
    /// <param name="bConnect"></param>
    private void _onGetEventExchangeListAPI(bool bConnect)
    {
        // On a failed connection the rows and dialog are left exactly as they were.
        if (false == bConnect)
        {
            return;
        }

        // 情報を取得する
        Dictionary<string, object> exchangeConditions = null;
        Dictionary<string, object> exchangeItemConditions = null;
        // Both condition dictionaries are null, so the result is whatever MC_LocalData returns
        // without conditions.
        List<L_EXCHANGE> exchangeClass = Singleton<MC_LocalData>.getInstance.loadData<L_EXCHANGE>(exchangeConditions, MC_LocalData.E_CONDITION.AND);
        List<L_EXCHANGE_ITEM> exchangeItemClass = Singleton<MC_LocalData>.getInstance.loadData<L_EXCHANGE_ITEM>(exchangeItemConditions, MC_LocalData.E_CONDITION.AND);

        this.createExchangeItems(exchangeClass, exchangeItemClass);

    }

    /// <summary>
    /// Callback for the normal list; it performs the same local-data load and row build as the
    /// event-list callback.
    /// </summary>
    private void _onGetExchangeListAPI(bool bConnect)
    {
        if (false == bConnect)
        {
            return;
        }

        // 情報を取得する
        Dictionary<string, object> exchangeConditions = null;
        Dictionary<string, object> exchangeItemConditions = null;
        List<L_EXCHANGE> exchangeClass = Singleton<MC_LocalData>.getInstance.loadData<L_EXCHANGE>(exchangeConditions, MC_LocalData.E_CONDITION.AND);
        List<L_EXCHANGE_ITEM> exchangeItemClass = Singleton<MC_LocalData>.getInstance.loadData<L_EXCHANGE_ITEM>(exchangeItemConditions, MC_LocalData.E_CONDITION.AND);

        this.createExchangeItems(exchangeClass, exchangeItemClass);

    }

	/// <summary>
	/// Both branches set END, and the next CONNECTING frame turns END into ACT_IN.
	/// </summary>
	private void _onGetAssetBundleMaterial( string sKey , AssetBundle assetBundle )
	{
		// On failure the page still moves on without the material bundle.
		if (null == assetBundle)
		{
			this.eSubPhaseDataDL = E_SUB_PHASE_DATADL.END;
			return;
		}


		this.eSubPhaseDataDL = E_SUB_PHASE_DATADL.END;
	}

    #endregion
}
