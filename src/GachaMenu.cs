/*
 * Runs the gacha page as a phase machine driven by Update. Its CONNECTING step requests the
 * uiparts, uiparts02 and gacha_banner bundles. Once gacha_banner is present, the gacha list is
 * fetched and InitLoad builds one banner for each event whose dates bracket the device clock. Taps
 * reach _onClick, which reads the gacha ID from the banner's object name, checks yell points or
 * stones, and opens a Win_Gacha dialog whose buttons are renamed to actions that route back into
 * _onClick. A confirm tap sends ExecGachaAPI, fetches missing card bundles and spawns the Gacha
 * result prefab, while special gacha sheets are drawn from separate GetSpecialGachaListAPI
 * responses.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;
using System.Linq;


//------------------------------------------------------------------
/// <summary>
/// ガシャページ
/// </summary>
public class GachaMenu : PageBase
{
    //------------------------------------------------------------------
    //!< 定数
    //------------------------------------------------------------------

    /// <summary>
    /// ガシャ種別(通常ガシャ)
    /// </summary>
    private const int gachaTypeNormal = 0;

    /// <summary>
    /// Cap on the normal-gacha pulls one dialog offers, and the count the ten-pull rare dialog
    /// records in howmanyYouCanGacha. For example, 250 yell points at a price of 20 allow 12 pulls,
    /// which ShowGachaDetailWindow cuts to 10.
    /// </summary>
    private const int yellGachaLimitTime = 10;

    //画像待避アセットバンドル
    private const string ButtonAssetPath = "uiparts";
    /// <summary>
    /// Second UI bundle, downloaded by GetAssetBundle when missing, as is uiparts
    /// (ButtonAssetPath). The button, tab, line and sheet sprites on this page are loaded from
    /// uiparts.
    /// </summary>
    private const string SpecialGachaAssetPath = "uiparts02";
    /// <summary>
    /// Resources paths of the page's prefabs. ShowGachaBannerAndButtons picks a banner prefab from
    /// each event's gacha type, special gacha ID and limit type. InitLoad adds the detail button,
    /// and setGachaBannerSlide adds the content and slide banners.
    /// </summary>
    private const string PrefabsNormalGachaBanner = "Graphics/Gacha/Prefab/NormalGachaBanner";
    private const string PrefabsRareGachaBanner = "Graphics/Gacha/Prefab/RareGachaBanner";
    private const string PrefabsSpecialGachaBanner = "Graphics/Gacha/Prefab/SpecialGachaBanner";
    private const string PrefabsRareGachaBannerSheet = "Graphics/Gacha/Prefab/RareGachaBannerSheet";
    private const string PrefabsSpecialGachaBannerSheet = "Graphics/Gacha/Prefab/SpecialGachaBannerSheet";
    private const string PrefabsGachaBanner = "Graphics/Gacha/Prefab/GachaBanner";
    private const string PrefabsBannerContent = "Graphics/Gacha/Prefab/BannerContent";
    private const string PrefabsGachaDetail = "Graphics/Gacha/Prefab/GachaDetailButton";
    private const string Background = "defo_bg";
    private const string UIBackground = "_UI_Background";
    private const string SingleGachaDialogBackground = "SpecialGacha_Single_Background";
    private const string Single9GachaDialogBackground = "StarFesGacha_Single_Background";
    private const string MultiGachaDialogBackground = "SpecialGacha_Multi_Background";
    private const string MessageBackground = "LoginBonus_Bubble";
    private const string Jaxy = "LoginBonus_Jaxy";
    private const string GetMark = "SpecialGacha_Get";
    private const string Stamp = "GachaSheet_Get";
    private const string Complete = "SpecialGachaComplete";
    private const string CompleteFinished = "StarFesGacha_Complete";
    private const string OkButton = "Gacha_Button_Rare";
    private const string GachaSheetEmpty = "GachaSheet_Empty";
    private const string GetSound = "SpecialGacha_Get";
    private const string StampSound = "SpecialGacha_Stamp";
    private const string CompleteSound = "SpecialGacha_Complete";
    private const string CoinBanner = "Coin_Banner_GachaPage";

    //------------------------------------------------------------------
    //!< メンバ変数
    //------------------------------------------------------------------

    /// <summary>
    /// ホーム
    /// </summary>
    Home cHome;

    //フッター
    Footer cFooter;

    /// <summary>
    /// Inserted into the bundle download paths built in GetAssetBundle, as in "renewal/" + platform
    /// + "/uiparts". Start sets it before the first download can be requested.
    /// </summary>
    string platform;  //プラットフォーム

    /// <summary>
    /// 表示履歴日時
    /// </summary>
    private string viewTime;

    /// <summary>
    /// ガシャイベントID
    /// </summary>
    private int gachaEventID;

    /// <summary>
    /// イベント件数
    /// </summary>
    private int currentGachaEventCount;
    private int lastGachaEventCount;
    List<L_GACHA_LIST> gachaEventList = new List<L_GACHA_LIST>();
    List<L_GACHA_LIST> lastGachaEventList = new List<L_GACHA_LIST>();
    /// <summary>
    /// Event record fetched by getGachaEvent on the latest banner tap in _onClick, then passed to
    /// ShowGachaDetailWindow for the dialog text.
    /// </summary>
    L_GACHA_LIST listGachaEvent = new L_GACHA_LIST();

    /// <summary>
    /// Set by ExecGachaAPI from the pull count: a count of 1 gives Single and any other count gives
    /// Multi.
    /// </summary>
    public GachaTimesType gachaTimesType;

    /// <summary>
    /// アセットバンドルダウンロードカウント
    /// </summary>
    public int requestCount,downloadCount;

    /// <summary>
    /// Gacha ID of the banner last tapped. _onClick sets it from the banner's object name and reads
    /// it again when a dialog confirm button is tapped, so the banner tap must come first.
    /// </summary>
    public int GachaId;

    /// <summary>
    /// Pulls offered by the open normal-gacha dialog, set by ShowGachaDetailWindow (at most
    /// yellGachaLimitTime) and sent by the NormalGachaTimesARow button.
    /// </summary>
    public int GachaTimes;

    public string sName;

    int instantiatedButtonCnt;

    bool gachaEventsHasChanged;

    public bool GachaDetailWindowButtonPressed;

    /// <summary>
    /// Set by OnGateToStoneShopButtonClick and cleared by releaseGachaBannerButtonPressedFlg once
    /// its wait has passed.
    /// </summary>
    public bool GachaBannerButtonPressed;

    /// <summary>
    /// False from Start until InitLoad has built every banner and the detail button.
    /// </summary>
    public bool isInitEnd;

    /// <summary>
    /// The sheet requests sent from BannerSpriteLoad do not set this flag, but their responses
    /// still reset it in _onGetSpecialGachaListAPI.
    /// </summary>
    public bool isButtonClick;

    /// <summary>
    /// Set by OnDestroy so that _onGetGachaListAPI skips InitLoad when the gacha list arrives after
    /// this page object has been destroyed.
    /// </summary>
    public bool isDestroy;

    /// <summary>
    /// Device local time captured by the most recent judgeGachaAvailable call.
    /// </summary>
    DateTime mobileSetTime;

    /// <summary>
    /// GachaMenuパーツ副ガシャ詳細
    /// </summary>
    public GameObject GachaDetailWindow;

    public GameObject GachaTypeSelectionObj;

    //------------------------------------------------------------------
    string singleSpecialGachaMessage;
    string multiSpecialGachaMessage;

    List<M_ASSET_BUNDLE_LIST_2> listM_AssetBundleList2 = new List<M_ASSET_BUNDLE_LIST_2>();
    /// <summary>
    /// Latest single-pull sheet entries; it, multiSpecialGachaList and the two message strings are
    /// cached by _onGetSpecialGachaListAPI per tab type. Start resets all four to null.
    /// </summary>
    List<L_SPECIAL_GACHA> singleSpecialGachaList = null;
    List<L_SPECIAL_GACHA> multiSpecialGachaList = null;
    /// <summary>
    /// Events shown on the page, keyed by GACHA_ID and filled in InitLoad. The sheet tabs in
    /// _onClick read SPECIAL_GACHA_ID and LIMIT_TYPE from it, so a tab's banner must have been
    /// added here first.
    /// </summary>
    Dictionary<int, L_GACHA_LIST> dicGachaList = new Dictionary<int, L_GACHA_LIST>();
    /// <summary>
    /// Sheet object of a banner, keyed by its special gacha ID. Only the first banner registered
    /// for an ID is kept, and _onGetSpecialGachaListAPI draws into the sheet found here.
    /// </summary>
    Dictionary<int, GameObject> dicSpecialGachaList = new Dictionary<int, GameObject>();
    Dictionary<string, M_CARD> dicM_Card = new Dictionary<string, M_CARD>();
    Dictionary<string, M_ASSET_BUNDLE_LIST_2> dicM_AssetBundleList2 = new Dictionary<string, M_ASSET_BUNDLE_LIST_2>();

    /// <summary>
    /// Mirrors the integer LIMIT_TYPE of a gacha event: it decides which pull buttons a rare banner
    /// keeps and whether it gets a sheet prefab. None, with a special ID, gets the special banner
    /// without a sheet.
    /// </summary>
    public enum LimitType
    {
        None = 0,
        Single = 1,
        Multi = 2,
        Both = 3,
    }

    /// <summary>
    /// Pull mode of a sheet tab or limit. The values are sent as integers to GetSpecialGachaListAPI
    /// and are cast directly from LIMIT_TYPE in _onClick, so 1 to 3 must line up with LimitType.
    /// </summary>
    public enum GachaTimesType
    {
        Single = 1,
        Multi = 2,
        Both = 3,
    }

    /// <summary>
    /// Working values of ShowGachaDetailWindow: the yell points read for the normal dialog and, in
    /// howmanyYouCanGacha, the pulls the dialog offers. The count stays 0 for dialogs that set
    /// none.
    /// </summary>
    int yellPointYouHave;

    int howmanyYouCanGacha;
    //------------------------------------------------------------------

    public enum DialogType
    {
        /// <summary>
        /// The dialog variant decides which button table (1Button, 2Button or 3Button)
        /// ShowGachaDetailWindow shows and which action names setTextToLabelAndEventToButtons gives
        /// its buttons.
        /// </summary>
        NormalGachaEnough,
        RareGachaEnough,
        TenTimeRareGachaEnough,
        NormalGachaPointShort,
        RareGachaCoinShort,
        TenTimeRareGachaCoinShort,
        ShowProbability,
        YourCardsLimitIsOver,
    }

    //------------------------------------------------------------------

    /// <summary>
    /// ウィンドウに表示する影
    /// </summary>
    GameObject cardSplashBackGround;

    /// <summary>
    /// 2 or 3 buttonsなテーブルが入る
    /// </summary>
    GameObject commonButtonTable;

    /// <summary>
    /// ストーンショップボタンが入る
    /// </summary>
    GameObject StoneShopTransferButtonObj;

    /// <summary>
    /// Content object of the banner scroll view, where banners and the detail button are parented.
    /// Several methods look it up again by path before using it.
    /// </summary>
    GameObject gameObjTable;

    GameObject SheetObj;

    /// <summary>
    /// Buttons of the open Win_Gacha dialog as found by setTextToLabelAndEventToButtons; each
    /// dialog variant assigns only the ones it uses.
    /// </summary>
    GameObject objButtonLeft,objButtonCenter,objButtonRight;

    /// <summary>
    /// Vertical scrollbar of the banner list. ExecGachaAPI saves its value into
    /// MC_GameMaster.ScrollValue, and setGachaBannerScrollValue applies that value after the page
    /// is rebuilt.
    /// </summary>
    GameObject objScrollbar;

    // Sheet Complete
    GameObject completeObj;

    // Current Gacha Event
    GameObject currentGachaEventObj;

    //------------------------------------------------------------------
    //!< メンバ関数
    //------------------------------------------------------------------

    // Use this for initialization
    void Start()
    {
        // Download counters compared by _loadCardImage to tell when every card bundle requested in
        // _onExecGachaAPI has arrived.
        requestCount = 0;
        downloadCount = 0;

        // The page sits under a Home object, which performs the page changes for the back, shop
        // and card-box actions.
        cHome = GetComponentInParent<Home>();

        // The scene must hold an active object named Footer with a Footer component; a footer tap
        // is routed to OnEndTap.
        cFooter = GameObject.Find("Footer").GetComponent<Footer>();
        cFooter.onEndTap     = OnEndTap;

        // FindChild searches only direct children, so the path must be exactly this object, then
        // Scroll View, then Scrollbar Vertical.
        objScrollbar = GetComponent<Transform>().gameObject.transform.FindChild("Scroll View").transform.FindChild("Scrollbar Vertical").gameObject;

        // Fixed to "Android", so GetAssetBundle always builds Android bundle paths.
        platform = "Android";

        // Of the objects MC_Master.actAllGameObject hands to this callback from the object named
        // keyName, only those with an MC_DrawStyle are registered through addParts and
        // deactivated. Other objects are left as they are.
        MC_Master.actAllGameObject(GameObject.Find(keyName), (selectobj) => {

            if (selectobj.GetComponent<MC_DrawStyle>() == null) {
                return;
            }

            addParts(selectobj);
            selectobj.SetActive(false);
            }, true);

        // The sheet caches start empty; _onGetSpecialGachaListAPI fills them per tab.
        singleSpecialGachaList = null;
        singleSpecialGachaMessage = null;
        multiSpecialGachaList = null;
        multiSpecialGachaMessage = null;

        isInitEnd = false;

        GachaDetailWindowButtonPressed = false;
        GachaBannerButtonPressed = false;
        gachaEventsHasChanged = false;

        // Update runs updateActIn while in ACT_IN. From DRAW it moves on to CONNECTING, which
        // requests the bundles and then sits in WAIT until _onGetGachaListAPI sets NONE.
        ePhase = E_PHASE.ACT_IN;
    }

    void OnDestroy() {
        isDestroy = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Advances the page's phase machine by one step per frame; a phase with no case here, such
        // as NONE, does nothing.
        switch (ePhase)
        {
            case E_PHASE.CONNECTING:

                _updateConnecting();

                break;

            case E_PHASE.WAIT:

                _updateWait();

                break;

            case E_PHASE.ACT_IN:

                updateActIn();

                break;

            // DRAW lasts a single frame; the next frame starts the downloads through CONNECTING.
            case E_PHASE.DRAW:

                ePhase = E_PHASE.CONNECTING;

                break;

            case E_PHASE.ACT_OUT:

                updateActOut();

                break;

            // HIDE lasts until the part animations report complete, after which the page rests in
            // NONE.
            case E_PHASE.HIDE:

                if (isPartsAnimComplete() == true)
                {
                    ePhase = E_PHASE.NONE;
                }

                break;
        }
    }

    /// <summary>
    /// Footer taps also reset the saved scroll value to 1.0, so the next setGachaBannerScrollValue
    /// applies 1.0 instead of a value saved before a pull.
    /// </summary>
    void OnEndTap(string menuname) {

        ePhase = E_PHASE.ACT_OUT;

        Singleton<MC_GameMaster>.getInstance.ScrollValue = 1.0f;
    }

    /// <summary>
    /// BACKボタンタップ
    /// </summary>
    public void OnBackButtonClick()
    {
        // Requests MY_PAGE from Home, then leaves through ACT_OUT like the footer path, but
        // without resetting ScrollValue.
        cHome.changePage(Home.E_PAGE.MY_PAGE);

        ePhase = E_PHASE.ACT_OUT;
    }

    /// <summary>
    /// Builds the banner list once the gacha list has arrived. It runs from _onGetGachaListAPI and
    /// loads sprites from both the gacha_banner and uiparts bundles, so both must already be held
    /// by AssetBundleMng.
    /// </summary>
    void InitLoad()
    {
        // Keeps only events whose start and end bracket the current device time, ordered by
        // ascending VIEW_ORDER. For example, orders 3, 1, 2 are added to Content as 1, 2, 3.
        List<L_GACHA_LIST> v = getAvailableGachaEvents();
        v.Sort((a, b) => a.VIEW_ORDER - b.VIEW_ORDER);

        foreach (L_GACHA_LIST eachListL_Gacha in v)
        {
            // Add throws ArgumentException if two available events share a GACHA_ID, which stops
            // the rest of the list from being built.
            dicGachaList.Add(eachListL_Gacha.GACHA_ID, eachListL_Gacha);

            // Each banner is created, named and filled before the next one, so BannerSpriteLoad
            // can find the banner under Content by its GACHA_ID name.
            ShowGachaBannerAndButtons(eachListL_Gacha);

        }

        AssetBundle assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(ButtonAssetPath);
        Sprite _sp = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "sub_btn"));

        GameObject scrollView = GetComponent<Transform>().gameObject.transform.FindChild("Scroll View").gameObject;
        gameObjTable = scrollView.transform.FindChild("Content").gameObject;

        // The detail button is created after every banner, so it becomes the last child of
        // Content.
        GameObject prefabGachaDetailButton = Instantiate(Resources.Load(PrefabsGachaDetail, typeof(GameObject))) as GameObject;
        prefabGachaDetailButton.name = "GachaDetailButton";
        prefabGachaDetailButton.transform.SetParent(gameObjTable.transform);
        prefabGachaDetailButton.transform.localScale = new Vector3(1f, 1f, 1f);
        prefabGachaDetailButton.GetComponent<Image>().sprite = _sp;
        // The listener looks the button up by name at tap time; _onClick then opens the card-list
        // URL from common settings.
        prefabGachaDetailButton.GetComponent<Button>().onClick.AddListener(() => _onClick(GameObject.Find("GachaDetailButton")));

        // Set before the navigation text is drawn and the scroll position is restored.
        isInitEnd = true;

        //初期descriptionを通常ガシャにしておく
        Singleton<MC_Navigation>.getInstance.drawInfomation("GachaTypeSelection", string.Empty, "1");

        // Applies the saved scroll value after the end of this frame.
        StartCoroutine(setGachaBannerScrollValue());
    }

    /// <summary>
    /// Runs for one frame only: the phase moves to WAIT before the requests go out, so the
    /// downloads start once even though their callbacks arrive later.
    /// </summary>
    void _updateConnecting()
    {
        // _updateWaitへ
        ePhase = E_PHASE.WAIT;

        // 共通アセットの取得
        GetAssetBundle();
    }

    /// <summary>
    /// WAIT does nothing itself; it ends only when _onGetGachaListAPI sets ePhase to NONE.
    /// </summary>
    void _updateWait()
    {
    }

    private IEnumerator setGachaBannerScrollValue()
    {
        // Waits for the end of the frame in which the banners were instantiated before setting the
        // scrollbar; a missing scrollbar skips the restore.
        yield return new WaitForEndOfFrame();

        if (objScrollbar != null)
            objScrollbar.GetComponent<Scrollbar>().value = Singleton<MC_GameMaster>.getInstance.ScrollValue;
    }

    /// <summary>
    /// Clears GachaBannerButtonPressed once waitTime seconds have passed.
    /// </summary>
    IEnumerator releaseGachaBannerButtonPressedFlg(GameObject targetObj,float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        GachaBannerButtonPressed = false;
    }

    /// <summary>
    /// Target of the wannaBuySomeStones dialog button: requests the coin shop page from Home and
    /// leaves this page through ACT_OUT.
    /// </summary>
    void goToStoneShop()
    {
        cHome.changePage(Home.E_PAGE.MIKUCOIN_SHOP);
        ePhase = E_PHASE.ACT_OUT;
    }

    /// <summary>
    /// ガシャの読み込んだスプライトを正しい位置に配置し直す
    /// </summary>
    void AdjustGachabannerPosition(GameObject gachaBanner)
    {
        // Refreshes gameObjTable, then snaps the banner to local position (0, 0, 0) inside its
        // current parent.
        gameObjTable = GetComponent<Transform>().gameObject.transform.FindChild("Scroll View").transform.FindChild("Content").gameObject;
        gachaBanner.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Fills a banner that ShowGachaBannerAndButtons has just created and named. Normal events get
    /// a remaining-pulls badge and a single button. Other events get title art and pull buttons
    /// with prices, and a special gacha sheet when their limit type is Single, Multi or Both.
    /// </summary>
    void BannerSpriteLoad(L_GACHA_LIST mGachaEvent)
    {
        string gachaEventName = mGachaEvent.GACHA_ID.ToString();

        AssetBundle assetBundle = null;
        Sprite _sp = null;

        // Searches only the direct children of Content, by the banner's GACHA_ID name.
        currentGachaEventObj = GetComponent<Transform>().gameObject.transform.FindChild("Scroll View").transform.FindChild("Content").transform.FindChild(gachaEventName).gameObject;

        // Only banner prefabs that contain a Background child get the gacha_bg sprite.
        if(currentGachaEventObj.transform.FindChild("Background") != null)
        {
            assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(ButtonAssetPath);
            _sp = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "gacha_bg"));
            currentGachaEventObj.transform.FindChild("Background").GetComponent<Image>().sprite = _sp;
        }

        if (mGachaEvent.GACHA_TYPE == gachaTypeNormal)
        {
            assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle("gacha_banner");
            _sp = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", mGachaEvent.ASSET_NAME));
            currentGachaEventObj.transform.FindChild("NormalGachaButton").GetComponent<Image>().sprite = _sp;

            assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(ButtonAssetPath);
            _sp = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Icon_Number"));
            currentGachaEventObj.transform.FindChild("NormalGachaNum").GetComponent<Image>().sprite = _sp;

            //GachaBanner Number Display
            U_STATUS userStatus = getYourUserStatus();
            // Integer division gives whole pulls: 250 yell points at 20 each show 12, while 2500
            // at 20 gives 125 and shows "99+". A SINGLE_PAY_VALUE of 0 throws
            // DivideByZeroException here.
            int remaininggacha = userStatus.YELL_POINT / mGachaEvent.SINGLE_PAY_VALUE;

            if (remaininggacha > 99)
                currentGachaEventObj.transform.FindChild("NormalGachaNum").gameObject.transform.FindChild("Text").GetComponent<Text>().text = "99+";
            else
                currentGachaEventObj.transform.FindChild("NormalGachaNum").gameObject.transform.FindChild("Text").GetComponent<Text>().text = remaininggacha.ToString();

            // The listener finds the banner again by name at tap time and passes its
            // NormalGachaButton to _onClick.
            currentGachaEventObj.transform.FindChild("NormalGachaButton").GetComponent<Button>().onClick.AddListener(() => _onClick(GameObject.Find(gachaEventName).transform.FindChild("NormalGachaButton").gameObject));
        }
        else
        {
            //GachaBannerSlide setup
            string[] eventTexts = mGachaEvent.ASSET_NAME.Split(',');
            // A comma-separated ASSET_NAME such as "a,b,c" turns the banner into a swipeable slide
            // of three images and hides the static banner image. A single name is shown directly.
            if (eventTexts.Length > 1)
            {
                currentGachaEventObj.transform.FindChild("RareGachaBanner").gameObject.GetComponent<Image>().enabled = false;
                StartCoroutine(setGachaBannerSlide(mGachaEvent, currentGachaEventObj, eventTexts.Length));
            }
            else
            {
                assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle("gacha_banner");
                _sp = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", mGachaEvent.ASSET_NAME));
                currentGachaEventObj.transform.FindChild("RareGachaBanner").gameObject.GetComponent<Image>().sprite = _sp;
            }

            //SpriteLoad
            assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(ButtonAssetPath);
            _sp = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Gacha_Headline_Background"));
            currentGachaEventObj.transform.FindChild("RareGachaBanner").transform.FindChild("RareGachaEventTitle").gameObject.GetComponent<Image>().sprite = _sp;

            // The headline sprite is assigned, but the title object is then hidden, so the TITLE
            // text set in ShowGachaBannerAndButtons does not show.
            currentGachaEventObj.transform.FindChild("RareGachaBanner").transform.FindChild("RareGachaEventTitle").gameObject.SetActive(false);

            _sp = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Line_Top"));
            currentGachaEventObj.transform.FindChild("Top").gameObject.GetComponent<Image>().sprite = _sp;

            _sp = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Line_Under"));
            currentGachaEventObj.transform.FindChild("Under").gameObject.GetComponent<Image>().sprite = _sp;

            _sp = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "btn_base"));
            currentGachaEventObj.transform.FindChild("01TimeRareGachaButton").GetComponent<Image>().sprite = _sp;
            currentGachaEventObj.transform.FindChild("10TimeRareGachaButton").GetComponent<Image>().sprite = _sp;

            // Button prices are shown straight from SINGLE_PAY_VALUE and N_TIMES_PAY_VALUE.
            currentGachaEventObj.transform.FindChild("01TimeRareGachaButton").transform.FindChild("Num").GetComponent<Text>().text = mGachaEvent.SINGLE_PAY_VALUE.ToString();
            currentGachaEventObj.transform.FindChild("10TimeRareGachaButton").transform.FindChild("Num").GetComponent<Text>().text = mGachaEvent.N_TIMES_PAY_VALUE.ToString();

            _sp = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "btn_title"));
            currentGachaEventObj.transform.FindChild("01TimeRareGachaButton").transform.FindChild("GachaText").GetComponent<Image>().sprite = _sp;

            //2015/12/30 仕様変更
            switch(mGachaEvent.SP_TYPE) {
            // SP_TYPE values 1 to 4 each choose their own label sprite for the ten-pull button;
            // any other value uses btn_title_10.
            case 1:
                _sp = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "btn_title_sr_10"));
            break;
            case 2:
            _sp = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "btn_title_sr_plus_10"));
            break;
            case 3:
            _sp = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "btn_title_ssr_10"));
            break;
            case 4:
            _sp = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "btn_title_ssr_plus_10"));
            break;
            default:
            _sp = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "btn_title_10"));
            break;

            }
            currentGachaEventObj.transform.FindChild("10TimeRareGachaButton").transform.FindChild("GachaText").GetComponent<Image>().sprite = _sp;

            // Both pull buttons find their banner by name at tap time; _onClick then reads the
            // gacha ID from that banner's name.
            currentGachaEventObj.transform.FindChild("01TimeRareGachaButton").GetComponent<Button>().onClick.AddListener(() => _onClick(GameObject.Find(gachaEventName).transform.FindChild("01TimeRareGachaButton").gameObject));
            currentGachaEventObj.transform.FindChild("10TimeRareGachaButton").GetComponent<Button>().onClick.AddListener(() => _onClick(GameObject.Find(gachaEventName).transform.FindChild("10TimeRareGachaButton").gameObject));

            // SPECIAL_GACHA_ID is a string compared with "0", so "00" counts as special here, yet
            // int.Parse turns it into 0 and showSpecialGachaSheet then does nothing. Both
            // sheet-opening buttons are hidden first, and the Both case shows the single one
            // again.
            if (mGachaEvent.SPECIAL_GACHA_ID != "0")
            {
                if (currentGachaEventObj.transform.FindChild("10TimeSpecialGachaSheetButton") != null)
                {
                    currentGachaEventObj.transform.FindChild("10TimeSpecialGachaSheetButton").gameObject.SetActive(false);
                }
                if (currentGachaEventObj.transform.FindChild("01TimeSpecialGachaSheetButton") != null)
                {
                    currentGachaEventObj.transform.FindChild("01TimeSpecialGachaSheetButton").gameObject.SetActive(false);
                }
            }

            // Limit types hide the pull button that is not offered and move the remaining one to
            // local x 0, keeping its height. A LIMIT_TYPE of 0 or any other value keeps both
            // buttons and requests no sheet.
            if (mGachaEvent.LIMIT_TYPE == (int)LimitType.Single)
            {
                currentGachaEventObj.transform.FindChild("10TimeRareGachaButton").gameObject.SetActive(false);
                currentGachaEventObj.transform.FindChild("01TimeRareGachaButton").localPosition = new Vector2(0, currentGachaEventObj.transform.FindChild("01TimeRareGachaButton").localPosition.y);
                if (currentGachaEventObj.transform.FindChild("10TimeSpecialGachaSheetButton") != null)
                {
                    currentGachaEventObj.transform.FindChild("10TimeSpecialGachaSheetButton").gameObject.SetActive(false);
                }
                // int.Parse throws on a non-numeric SPECIAL_GACHA_ID; a parsed 0 makes
                // showSpecialGachaSheet return without doing anything.
                showSpecialGachaSheet(mGachaEvent.GACHA_ID, int.Parse(mGachaEvent.SPECIAL_GACHA_ID), GachaTimesType.Single, GachaTimesType.Single);
            }
            else if (mGachaEvent.LIMIT_TYPE == (int)LimitType.Multi)
            {
                currentGachaEventObj.transform.FindChild("01TimeRareGachaButton").gameObject.SetActive(false);
                currentGachaEventObj.transform.FindChild("10TimeRareGachaButton").localPosition = new Vector2(0, currentGachaEventObj.transform.FindChild("10TimeRareGachaButton").localPosition.y);
                if (currentGachaEventObj.transform.FindChild("01TimeSpecialGachaSheetButton") != null)
                {
                    currentGachaEventObj.transform.FindChild("01TimeSpecialGachaSheetButton").gameObject.SetActive(false);
                }
                showSpecialGachaSheet(mGachaEvent.GACHA_ID, int.Parse(mGachaEvent.SPECIAL_GACHA_ID), GachaTimesType.Multi, GachaTimesType.Multi);
            }
            else if (mGachaEvent.LIMIT_TYPE == (int)LimitType.Both)
            {
                if (currentGachaEventObj.transform.FindChild("01TimeSpecialGachaSheetButton") != null)
                {
                    currentGachaEventObj.transform.FindChild("01TimeSpecialGachaSheetButton").gameObject.SetActive(true);
                }
                // Both keeps the two tabs but selects and requests the ten-pull (Multi) list
                // first.
                showSpecialGachaSheet(mGachaEvent.GACHA_ID, int.Parse(mGachaEvent.SPECIAL_GACHA_ID), GachaTimesType.Both, GachaTimesType.Multi);
            }
        }
    }

    /// <summary>
    /// Prepares the sheet under banner gachaId and requests its contents. gachaType is the event's
    /// limit and decides which tabs exist, while gachaButtonType is the tab whose list is asked
    /// for. The cells themselves are drawn later in _onGetSpecialGachaListAPI.
    /// </summary>
    void showSpecialGachaSheet(int gachaId, int specialGachaId, GachaTimesType gachaType, GachaTimesType gachaButtonType)
    {
        // A special gacha ID of 0 means no sheet, so nothing is prepared or requested.
        if (specialGachaId != 0)
        {
            List<L_SPECIAL_GACHA> lList = null;
            string sheetTitle = string.Empty;
            string sheetMessage = string.Empty;
            // The sheet title follows the requested tab; Both is handled the same as Multi.
            switch (gachaButtonType)
            {
                case GachaTimesType.Single:
                    lList = singleSpecialGachaList;
                    sheetTitle = "単発おまけシート";
                    sheetMessage = singleSpecialGachaMessage;
                    break;
                case GachaTimesType.Multi:
                    lList = multiSpecialGachaList;
                    sheetTitle = "10連おまけシート";
                    sheetMessage = multiSpecialGachaMessage;
                    break;
                case GachaTimesType.Both:
                    lList = multiSpecialGachaList;
                    sheetTitle = "10連おまけシート";
                    sheetMessage = multiSpecialGachaMessage;
                    break;
            }

            // GameObject.Find returns only active objects, so the banner must be active and
            // already named by its GACHA_ID.
            GameObject specialGachaSheet = GameObject.Find(gachaId.ToString()).transform.FindChild("SpecialGachaSheet").gameObject;
            // The first sheet stored for a special gacha ID is kept. A later banner with the same
            // special ID is not registered, and responses for that ID draw into the first sheet.
            if (!dicSpecialGachaList.ContainsKey(specialGachaId)) {
                dicSpecialGachaList.Add(specialGachaId, specialGachaSheet);
            }
            // Each tab passes itself to _onClick, which reads the banner's gacha ID from the tab's
            // grandparent name.
            specialGachaSheet.transform.FindChild("01TimeChangeButton").GetComponent<Button>().onClick.AddListener(() => _onClick(specialGachaSheet.transform.FindChild("01TimeChangeButton").gameObject));
            specialGachaSheet.transform.FindChild("10TimeChangeButton").GetComponent<Button>().onClick.AddListener(() => _onClick(specialGachaSheet.transform.FindChild("10TimeChangeButton").gameObject));

            // Tab sprites are replaced only when found in uiparts. The selected tab is made
            // non-interactable, so tapping it cannot request its own list again.
            AssetBundle assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(ButtonAssetPath);
            Sprite switchButtonSprite = null;
            switch (gachaType)
            {
                case GachaTimesType.Single:
                    specialGachaSheet.transform.FindChild("10TimeChangeButton").gameObject.SetActive(false);
                    switchButtonSprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "tab_btn_1_on"));
                    if (switchButtonSprite != null)
                    {
                        specialGachaSheet.transform.FindChild("01TimeChangeButton").GetComponent<Image>().sprite = switchButtonSprite;
                    }
                    specialGachaSheet.transform.FindChild("01TimeChangeButton").GetComponent<Button>().interactable = false;
                    break;
                case GachaTimesType.Multi:
                    specialGachaSheet.transform.FindChild("01TimeChangeButton").gameObject.SetActive(false);
                    switchButtonSprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "tab_btn_10_on"));
                    if (switchButtonSprite != null)
                    {
                        specialGachaSheet.transform.FindChild("10TimeChangeButton").GetComponent<Image>().sprite = switchButtonSprite;
                    }
                    specialGachaSheet.transform.FindChild("10TimeChangeButton").GetComponent<Button>().interactable = false;
                    break;
                case GachaTimesType.Both:
                    switchButtonSprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "tab_btn_10_on"));
                    if (switchButtonSprite != null)
                    {
                        specialGachaSheet.transform.FindChild("10TimeChangeButton").GetComponent<Image>().sprite = switchButtonSprite;
                    }
                    switchButtonSprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "tab_btn_1_off"));
                    if (switchButtonSprite != null)
                    {
                        specialGachaSheet.transform.FindChild("01TimeChangeButton").GetComponent<Image>().sprite = switchButtonSprite;
                    }
                    specialGachaSheet.transform.FindChild("10TimeChangeButton").GetComponent<Button>().interactable = false;
                    break;
            }
            specialGachaSheet.transform.FindChild("SheetText").GetComponent<Text>().text = sheetTitle;

            // The request name includes the special gacha ID, so sheets with different IDs get
            // separate entries in MC_ApiMng. The callback finds its sheet through
            // MC_Config.SPECIAL_GACHA_ID, not through anything passed here.
            GetSpecialGachaListAPI f = new GetSpecialGachaListAPI(specialGachaId, (int)gachaButtonType, _onGetSpecialGachaListAPI);
            Singleton<MC_ApiMng>.getInstance.createApi("GetSpecialGachaListAPI_" + specialGachaId, f);
            Singleton<MC_ApiMng>.getInstance.request("GetSpecialGachaListAPI_" + specialGachaId);
		}
    }

    /// <summary>
    /// Builds a horizontally snapping banner carousel under RareGachaBanner, with count images
    /// taken in order from the comma-separated ASSET_NAME.
    /// </summary>
    IEnumerator setGachaBannerSlide(L_GACHA_LIST lGachaList, GameObject obj, int count)
    {
        AssetBundle assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle("gacha_banner");
        Sprite _sp = null;
        string[] assets = lGachaList.ASSET_NAME.Split(',');

        // A BannerContent object under RareGachaBanner holds one child per image, named
        // GachaBanner0, GachaBanner1 and so on.
        GameObject contentObj = Instantiate(Resources.Load(PrefabsBannerContent, typeof(GameObject))) as GameObject;
        contentObj.transform.SetParent(obj.transform.FindChild("RareGachaBanner"));
        contentObj.transform.localScale = Vector3.one;
        contentObj.transform.localPosition = Vector3.zero;
        contentObj.name = ("BannerContent");
        // count must not exceed the number of comma-separated names, or assets[i] throws
        // IndexOutOfRangeException. BannerSpriteLoad passes exactly that number.
        for(int i = 0;i < count; ++i)
        {
            _sp = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", assets[i]));
            GameObject banner = Instantiate(Resources.Load(PrefabsGachaBanner, typeof(GameObject))) as GameObject;
            banner.transform.SetParent(contentObj.transform);
            banner.name = "GachaBanner" + i;
            banner.transform.localScale = Vector3.one;

            banner.gameObject.GetComponent<Image>().sprite = _sp;
        }

        // The scroll components are added only after the end of the frame in which the images were
        // created.
        yield return new WaitForEndOfFrame();

        // The ScrollRect has vertical scrolling and inertia turned off, so the content moves only
        // sideways and does not coast after release. HorizontalScrollSnap then handles paging from
        // screen 0 with fast swipes, and SlideGachaBanner is attached last.
        obj.transform.FindChild("RareGachaBanner").gameObject.AddComponent<ScrollRect>();
        obj.transform.FindChild("RareGachaBanner").gameObject.GetComponent<ScrollRect>().content = contentObj.GetComponent<RectTransform>();
        obj.transform.FindChild("RareGachaBanner").gameObject.GetComponent<ScrollRect>().vertical = false;
        obj.transform.FindChild("RareGachaBanner").gameObject.GetComponent<ScrollRect>().inertia = false;
        obj.transform.FindChild("RareGachaBanner").gameObject.AddComponent<UnityEngine.UI.Extensions.HorizontalScrollSnap>();
        obj.transform.FindChild("RareGachaBanner").gameObject.GetComponent<UnityEngine.UI.Extensions.HorizontalScrollSnap>().transitionSpeed = 20.0f;
        obj.transform.FindChild("RareGachaBanner").gameObject.GetComponent<UnityEngine.UI.Extensions.HorizontalScrollSnap>().UseFastSwipe = true;
        obj.transform.FindChild("RareGachaBanner").gameObject.GetComponent<UnityEngine.UI.Extensions.HorizontalScrollSnap>().FastSwipeThreshold = 1;
        obj.transform.FindChild("RareGachaBanner").gameObject.GetComponent<UnityEngine.UI.Extensions.HorizontalScrollSnap>().StartingScreen = 0;
        obj.transform.FindChild("RareGachaBanner").gameObject.AddComponent<SlideGachaBanner>();

        yield break;
    }

    //2 or 3 buttonsな場合

    void setTextToLabelAndEventToButtons(GameObject parentObj, DialogType dialogType, string buttonLeftLabel, string buttonCenterLabel, string buttonRightLabel)
    {

        // Renames the dialog buttons to the action names _onClick switches on, sets their labels,
        // and adds a listener to each assigned button.
        GameObject buttonTable;
        switch (dialogType)
        {
            case DialogType.NormalGachaEnough:

                buttonTable = parentObj.transform.FindChild("3Button").gameObject;
                // ShowGachaDetailWindow has already deactivated the table it does not use.
                // activeInHierarchy therefore shows whether the three-button layout (several
                // pulls) or the two-button layout (exactly one pull) is up.
                if (buttonTable.activeInHierarchy)
                {
                    objButtonLeft = buttonTable.transform.FindChild("LeftBtn").gameObject;
                    objButtonCenter = buttonTable.transform.FindChild("CenterBtn").gameObject;
                    objButtonRight = buttonTable.transform.FindChild("RightBtn").gameObject;

                    objButtonCenter.transform.FindChild("Text").gameObject.GetComponent<Text>().text = buttonCenterLabel;
                    objButtonCenter.name = "NormalGachaSingle";
                }
                else
                {
                    buttonTable = parentObj.transform.FindChild("2Button").gameObject;
                    objButtonLeft = buttonTable.transform.FindChild("LeftBtn").gameObject;
                    objButtonRight = buttonTable.transform.FindChild("RightBtn").gameObject;
                }
                objButtonLeft.transform.FindChild("Text").GetComponent<Text>().text = buttonLeftLabel;

                objButtonRight.transform.FindChild("Text").GetComponent<Text>().text = buttonRightLabel;

                // In the two-button form the right button is still NormalGachaTimesARow, which
                // sends GachaTimes; with one pull available that count is 1.
                objButtonLeft.name = "Cancel";
                objButtonRight.name = "NormalGachaTimesARow";

                break;
            case DialogType.RareGachaEnough:

                buttonTable = parentObj.transform.FindChild("2Button").gameObject;
                objButtonLeft = buttonTable.transform.FindChild("LeftBtn").gameObject;
                objButtonLeft.transform.FindChild("Text").GetComponent<Text>().text = buttonLeftLabel;

                objButtonRight = buttonTable.transform.FindChild("RightBtn").gameObject;
                objButtonRight.transform.FindChild("Text").GetComponent<Text>().text = buttonRightLabel;

                objButtonLeft.name = "Cancel";
                objButtonRight.name = "RareGachaSingle";

                break;

            case DialogType.TenTimeRareGachaEnough:

                buttonTable = parentObj.transform.FindChild("2Button").gameObject;
                objButtonLeft = buttonTable.transform.FindChild("LeftBtn").gameObject;
                objButtonLeft.transform.FindChild("Text").GetComponent<Text>().text = buttonLeftLabel;

                objButtonRight = buttonTable.transform.FindChild("RightBtn").gameObject;
                objButtonRight.transform.FindChild("Text").GetComponent<Text>().text = buttonRightLabel;

                objButtonLeft.name = "Cancel";
                // _onClick sends 11 pulls for this name.
                objButtonRight.name = "RareGachaElevenTimes";
                break;
            case DialogType.NormalGachaPointShort:

                // One-button variants route only the centre button, to Cancel.
                buttonTable = parentObj.transform.FindChild("1Button").gameObject;
                objButtonCenter = buttonTable.transform.FindChild("CenterBtn").gameObject;

                objButtonCenter.name = "Cancel";
                break;
            // Both coin-short variants send the right button to the coin shop through
            // wannaBuySomeStones.
            case DialogType.RareGachaCoinShort:
            case DialogType.TenTimeRareGachaCoinShort:

                buttonTable = parentObj.transform.FindChild("2Button").gameObject;
                objButtonLeft = buttonTable.transform.FindChild("LeftBtn").gameObject;
                objButtonLeft.transform.FindChild("Text").GetComponent<Text>().text = buttonLeftLabel;

                objButtonRight = buttonTable.transform.FindChild("RightBtn").gameObject;
                objButtonRight.transform.FindChild("Text").GetComponent<Text>().text = buttonRightLabel;

                objButtonLeft.name = "Cancel";
                objButtonRight.name = "wannaBuySomeStones";
                break;
            case DialogType.ShowProbability:

                buttonTable = parentObj.transform.FindChild("1Button").gameObject;
                objButtonCenter = buttonTable.transform.FindChild("CenterBtn").gameObject;

                objButtonCenter.name = "Cancel";
                break;
            case DialogType.YourCardsLimitIsOver:

                buttonTable = parentObj.transform.FindChild("3Button").gameObject;
                objButtonLeft = buttonTable.transform.FindChild("LeftBtn").gameObject;
                objButtonLeft.transform.FindChild("Text").GetComponent<Text>().text = buttonLeftLabel;

                objButtonCenter = buttonTable.transform.FindChild("CenterBtn").gameObject;
                objButtonCenter.transform.FindChild("Text").GetComponent<Text>().text = buttonCenterLabel;

                objButtonRight = buttonTable.transform.FindChild("RightBtn").gameObject;
                objButtonRight.transform.FindChild("Text").GetComponent<Text>().text = buttonRightLabel;

                // The card-limit dialog offers three ways out, each handled by name in _onClick.
                objButtonLeft.name = "ExpandCardBox";
                objButtonCenter.name = "CardSell";
                objButtonRight.name = "CardStrengthen";
                break;
        }

        // Each listener passes its own button object, so _onClick dispatches on the name assigned
        // above.
        if (objButtonCenter != null)
        {
            objButtonCenter.GetComponent<Button>().onClick.AddListener(() => _onClick(objButtonCenter));
        }

        if (objButtonRight != null)
        {
            objButtonRight.GetComponent<Button>().onClick.AddListener(() => _onClick(objButtonRight));
        }

        if (objButtonLeft != null)
        {
            objButtonLeft.GetComponent<Button>().onClick.AddListener(() => _onClick(objButtonLeft));
        }
    }

    //------------------------------------------------------------------

    private void setGachaIdtoEachButton(GameObject buttonTable, int _mGachaEventGACHAID)
    {
        // Adds a listener forwarding to _onClick to every child of buttonTable except children
        // named Cancel.
        for (int i = 0; i < buttonTable.transform.childCount; i++)
        {

            Transform childButton = buttonTable.transform.GetChild(i);
            if (childButton.name != "Cancel")
            {
                childButton.GetComponent<Button>().onClick.AddListener(() => _onClick(childButton.gameObject));
            }

        }
    }

    /// <summary>
    /// Saves the scroll position, then sends one ExecGachaAPI request; the result is handled in
    /// _onExecGachaAPI.
    /// </summary>
    private void ExecGachaAPI(int gachaId,int gachaTimes)
    {
        //タップされた段階でスクロール位置をスタティッククラスに保持させておく
        if(objScrollbar != null)
            Singleton<MC_GameMaster>.getInstance.ScrollValue = objScrollbar.GetComponent<Scrollbar>().value;

        // Only a count of exactly 1 gives Single; 11 from the rare ten-pull, or 5 from a normal
        // run, gives Multi.
        gachaTimesType = gachaTimes == (int)GachaTimesType.Single ? GachaTimesType.Single : GachaTimesType.Multi;
        U_STATUS uStatus = Singleton<MC_GameData>.getInstance.cU_Status;
        // Free and purchased stones are sent as one total: 25 free plus 30 purchased sends 55.
        int currentUserStones = uStatus.FREE_STONE + uStatus.PURCHASE_STONE;
        ExecGachaAPI f = new ExecGachaAPI(gachaId, gachaTimes, uStatus.YELL_POINT, currentUserStones, _onExecGachaAPI);
        Singleton<MC_ApiMng>.getInstance.createApi("ExecGachaAPI", f);
        Singleton<MC_ApiMng>.getInstance.request("ExecGachaAPI");
    }

    //------------------------------------------------------------------
    // ボタンイベント
    //------------------------------------------------------------------

    public void _onClick(GameObject go)
    {
        // Taps are ignored unless ePhase holds the E_PHASE member whose value is 0.
        if (ePhase != 0)
        {
            return;
        }

		// The card-list URL comes from common settings and is formatted with the web root plus "/"
		// as its first argument.
		string nGaChaUrl = Singleton<MC_CommonSetting>.getInstance.Get("GachaCardListURL");

		U_STATUS uStatus = getYourUserStatus();

        DialogType type;

        GameObject parentObj = null;

        GameObject bannerScrollContent = GetComponent<Transform>().gameObject.transform.FindChild("Scroll View").transform.FindChild("Content").gameObject;

        AssetBundle assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(ButtonAssetPath);

        Sprite _sp = null;

        // Dispatches on the object's name. Banner buttons and tabs keep their prefab names, while
        // dialog buttons carry the action names given by setTextToLabelAndEventToButtons.
        switch (go.name)
        {
            case "GachaDetailButton":
                if (!string.IsNullOrEmpty(nGaChaUrl))
                {
                    nGaChaUrl = string.Format(nGaChaUrl, Singleton<MC_Config>.getInstance.sWebUrl + "/");
                    Application.OpenURL(nGaChaUrl);
                }
                break;
            case "01TimeRareGachaButton":

                // Strips every non-digit from the banner's name, so "1203" stays 1203. A name with
                // no digits leaves an empty string, and int.Parse then throws.
                GachaId = int.Parse(Regex.Replace(go.transform.parent.name, "[^0-9]", ""));
                listGachaEvent = getGachaEvent(GachaId);

                // Passing the button's own name makes isItEnoughForGacha check the single price
                // for rare events.
                if (isItEnoughForGacha(listGachaEvent, go.name))
                {
                    type = DialogType.RareGachaEnough;
                }
                else
                {
                    type = DialogType.RareGachaCoinShort;
                }

                ShowGachaDetailWindow(type, listGachaEvent, uStatus);

                break;
            case "10TimeRareGachaButton":

                // Same lookup as the single button, but the ten-pull price is checked.
                GachaId = int.Parse(Regex.Replace(go.transform.parent.name, "[^0-9]", ""));

                string whichButtonActive = "10TimeRareGachaButton";

                listGachaEvent = getGachaEvent(GachaId);

                if (isItEnoughForGacha(listGachaEvent, whichButtonActive))
                {
                    type = DialogType.TenTimeRareGachaEnough;
                }
                else
                {
                    type = DialogType.TenTimeRareGachaCoinShort;
                }

                ShowGachaDetailWindow(type, listGachaEvent, uStatus);

                break;
            case "01TimeChangeButton":

                // isButtonClick stops a second tab switch until the sheet API has answered.
                // _onGetSpecialGachaListAPI clears it when the response arrives.
                if(isButtonClick) {
                    return;
                }
                isButtonClick = true;

                // A tab's parent is the sheet, and the sheet's parent is the banner named by its
                // GACHA_ID. That ID keys dicGachaList, whose LIMIT_TYPE is cast to GachaTimesType
                // so the sheet keeps its tab layout while the single list is requested.
                showSpecialGachaSheet(int.Parse(go.transform.parent.transform.parent.name)                                  ,
                                      int.Parse(dicGachaList[int.Parse(go.transform.parent.transform.parent.name)].SPECIAL_GACHA_ID)         ,
                                      (GachaTimesType)(dicGachaList[int.Parse(go.transform.parent.transform.parent.name)].LIMIT_TYPE),
                                      GachaTimesType.Single);

                assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(ButtonAssetPath);
                _sp = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "tab_btn_1_on"));
                if (_sp != null)
                {
                    go.GetComponent<Image>().sprite = _sp;
                }

                // The tapped tab is disabled and the other tab enabled, so the user can switch
                // back once the response has released isButtonClick.
                go.GetComponent<Button>().interactable = false;
                go.transform.parent.transform.FindChild("10TimeChangeButton").GetComponent<Button>().interactable = true;
                break;
            case "10TimeChangeButton":

                if (isButtonClick)
                {
                    return;
                }
                isButtonClick = true;

                showSpecialGachaSheet(int.Parse(go.transform.parent.transform.parent.name)                                                      , 
                                      int.Parse(dicGachaList[int.Parse(go.transform.parent.transform.parent.name)].SPECIAL_GACHA_ID)             , 
                                      (GachaTimesType)(dicGachaList[int.Parse(go.transform.parent.transform.parent.name)].LIMIT_TYPE)   , 
                                      GachaTimesType.Multi);

                // Mirrors the single tab, with Multi as the requested list.
                assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(ButtonAssetPath);
                _sp = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "tab_btn_10_off"));
                if (_sp != null)
                {
                    go.GetComponent<Image>().sprite = _sp;
                }

                go.GetComponent<Button>().interactable = false;
                go.transform.parent.transform.FindChild("01TimeChangeButton").GetComponent<Button>().interactable = true;
                break;
            case "NormalGachaButton":

                // Normal gacha: enough yell points with a card count within CARD_MAX opens the
                // pull dialog. Too many cards opens the card-limit dialog instead, and too few
                // points opens the shortage dialog.
                GachaId = int.Parse(Regex.Replace(go.transform.parent.name, "[^0-9]", ""));

                listGachaEvent = getGachaEvent(GachaId);

                if (isItEnoughForGacha(listGachaEvent, go.name))
                {

                    if (isCardCountcheck())
                    {
                        type = DialogType.NormalGachaEnough;
                    }
                    else
                    {
                        type = DialogType.YourCardsLimitIsOver;
                    }
                }
                else
                {
                    type = DialogType.NormalGachaPointShort;
                }

                ShowGachaDetailWindow(type, listGachaEvent, uStatus);

                break;
            // Dialog confirm buttons send GachaId, set by the banner tap that opened the dialog,
            // then close the window.
            case "NormalGachaSingle":
                ExecGachaAPI(GachaId, 1);
                Singleton<MC_WindowMng>.getInstance.closeWindow(E_WINDOW_TYPE.NOMAL);
                break;

            // Sends GachaTimes as ShowGachaDetailWindow left it, capped at yellGachaLimitTime.
            case "NormalGachaTimesARow":
                ExecGachaAPI(GachaId, GachaTimes);
                Singleton<MC_WindowMng>.getInstance.closeWindow(E_WINDOW_TYPE.NOMAL);
                break;

            case "RareGachaSingle":
                ExecGachaAPI(GachaId, 1);
                Singleton<MC_WindowMng>.getInstance.closeWindow(E_WINDOW_TYPE.NOMAL);
                break;

            case "RareGachaElevenTimes":
                ExecGachaAPI(GachaId, 11);
                Singleton<MC_WindowMng>.getInstance.closeWindow(E_WINDOW_TYPE.NOMAL);
                break;

            case "wannaBuySomeStones":
                goToStoneShop();
                break;
            // Each card-limit action switches views, then leaves this page through ACT_OUT and
            // closes the dialog.
            case "ExpandCardBox":
                cHome.changePage(Home.E_PAGE.CARD_BOX_EXPAND);
                ePhase = E_PHASE.ACT_OUT;
                Singleton<MC_WindowMng>.getInstance.closeWindow(E_WINDOW_TYPE.NOMAL);
                break;
            case "CardSell":
                // An existing CardList object is reused, or one is created and parented to
                // UI_Canvas. It is set up for selling with at most 20 selected cards; favourite
                // and deck cards cannot be selected.
                var obj = GameObject.Find("CardList");
                if (obj == null) {
                    obj = (GameObject)Instantiate(Resources.Load("Graphics/Card/Prefab/CardList"));
                }
                obj.transform.SetParent(GameObject.Find("UI_Canvas").transform);
                obj.transform.localScale = Vector3.one;
                obj.GetComponent<MC_CardList>().eSceneId = MC_CardList.E_CARD_SCENE.SELL;
                obj.GetComponent<MC_CardList>().eCardListType = MC_CardList.CardListType.CardSell;
                obj.GetComponent<MC_CardList>().IsClearSelectCards = false;
                obj.GetComponent<MC_CardList>().IsShowStockCardNumHeader = true;
                obj.GetComponent<MC_CardList>().IsShowCardSellFooter = true;
                obj.GetComponent<MC_CardList>().IsGrayOutCardToSelectLimit = true;
                obj.GetComponent<MC_CardList>().DenySelectFavoriteCards = true;
                obj.GetComponent<MC_CardList>().IsShowUsedDeckMark = true;
                obj.GetComponent<MC_CardList>().DenySelectUsedDeckCards = true;
                obj.GetComponent<MC_CardList>().ListType = "CardSell";
                obj.GetComponent<MC_CardList>().SelectedCardMaxCount = 20;
                obj.GetComponent<CardList>().ActiveUserCard = obj.GetComponent<MC_CardList>().GetUserCardList();
                obj.GetComponent<MC_CardSort>().CardSortConditionName = "CardSell";
                ePhase = E_PHASE.ACT_OUT;
                Singleton<MC_WindowMng>.getInstance.closeWindow(E_WINDOW_TYPE.NOMAL);
                break;
            case "CardStrengthen":
                // Strengthen mode allows one selected card and clears earlier selections. A
                // CardMix object is reused or created as well and parented to UI_Canvas.
                var obj2 = GameObject.Find("CardList");
                if (obj2 == null) {
                    obj2 = (GameObject)Instantiate(Resources.Load("Graphics/Card/Prefab/CardList"));
                }
                obj2.transform.SetParent(GameObject.Find("UI_Canvas").transform);
                obj2.transform.localScale = Vector3.one;
                obj2.GetComponent<MC_CardList>().eSceneId = MC_CardList.E_CARD_SCENE.STRENGTHEN;
                obj2.GetComponent<MC_CardList>().eCardListType = MC_CardList.CardListType.CardStrengthen;
                obj2.GetComponent<MC_CardList>().SelectedCardMaxCount = 1;
                obj2.GetComponent<MC_CardList>().IsShowStockCardNumHeader = true;
                obj2.GetComponent<MC_CardList>().IsShowCardInfoFooter = true;
                obj2.GetComponent<MC_CardList>().IsShowSelectedDeckMark = false;
                obj2.GetComponent<MC_CardList>().IsShowUsedDeckMark = true;
                obj2.GetComponent<MC_CardList>().DenySelectFavoriteCards = false;
                obj2.GetComponent<MC_CardList>().DenySelectUsedDeckCards = false;
                obj2.GetComponent<MC_CardList>().ClearSelectedCards();
                obj2.GetComponent<MC_CardList>().SetCardSelectFooterLabel(0);
                obj2.GetComponent<MC_CardList>().SetCardInfoFooterMessage(Singleton<MC_CommonText>.getInstance.Get("Message_Card_FooterInfo", "強化"));
                obj2.GetComponent<CardList>().ActiveUserCard = obj2.GetComponent<MC_CardList>().GetUserCardList();
                obj2.GetComponent<MC_CardSort>().CardSortConditionName = "CardStrengthen";
                var obj3 = GameObject.Find("CardMix");
                if (obj3 == null) {
                    obj3 = (GameObject)Instantiate(Resources.Load("Graphics/Card/Prefab/CardMix"));
                }
                obj3.transform.SetParent(GameObject.Find("UI_Canvas").transform);
                obj3.transform.localScale = Vector3.one;
                // CardMix is placed at local x 1000 under UI_Canvas.
                obj3.transform.localPosition = new Vector3(1000.0f, 0.0f, 0.0f);
                ePhase = E_PHASE.ACT_OUT;
                Singleton<MC_WindowMng>.getInstance.closeWindow(E_WINDOW_TYPE.NOMAL);
                break;
            case "Cancel":
                Singleton<MC_WindowMng>.getInstance.closeWindow(E_WINDOW_TYPE.NOMAL);
                break;
            // StoneShopTransferButton and any unlisted name do nothing.
            case "StoneShopTransferButton":
                break;
            default:
                break;
        }
    }

    //draw用の配列作成メソッド(ガシャ)

    /// <summary>
	/// 表示可能なガシャ情報を取得します
	/// </summary>
	/// <returns>The available gacha events.</returns>
    public List<L_GACHA_LIST> getAvailableGachaEvents()
    {
        // Date filter over every L_GACHA_LIST row held in local data.
        var eventList = new List<L_GACHA_LIST>();

        List<L_GACHA_LIST> list = getGachaList();

        foreach (L_GACHA_LIST record in list)
        {
            DateTime startDate;

            // A missing or unparsable START_DATE becomes DateTime.MinValue, so the event has no
            // start bound. An unparsable END_DATE likewise becomes DateTime.MaxValue and the event
            // never expires.
            if (DateTime.TryParse(record.START_DATE, out startDate) == false)
                startDate = DateTime.MinValue;

            DateTime endDate;
            if (DateTime.TryParse(record.END_DATE, out endDate) == false)
                endDate = DateTime.MaxValue;

            if (judgeGachaAvailable(startDate, endDate))
                eventList.Add(record);
        }

        return eventList;
    }

    /// <summary>
	/// 現在の日時が引数で指定した期間内かどうかチェックする
	/// </summary>
	/// <returns><c>true</c> if judge na available the specified startDate endDate; otherwise, <c>false</c>.</returns>
    /// <param name="startDate">Start date.</param>
    /// <param name="endDate">End date.</param>
    private bool judgeGachaAvailable(DateTime startDate, DateTime endDate)
    {
        bool retFlg = false;

        mobileSetTime = DateTime.Now;

        // Inclusive at both ends, so an event whose end equals the current moment still shows. The
        // check uses the device's local clock.
        if (startDate <= mobileSetTime && mobileSetTime <= endDate)
            retFlg = true;

        return retFlg;
    }

    /// <summary>
    /// L_GACHA_LISTテーブルのデータを全件取得します
    /// </summary>
    /// <returns>The gacha list.</returns>
    public List<L_GACHA_LIST> getGachaList()
    {
        var retList = new List<L_GACHA_LIST>();

        // Returns the loaded list itself when it has rows, otherwise a new empty list.
        List<L_GACHA_LIST> list = Singleton<MC_LocalData>.getInstance.loadData<L_GACHA_LIST>();
        if (list.Count > 0)
            retList = list;

        return retList;
    }

    /// <summary>
    /// L_GACHA_LISTテーブルの特定のデータを取得します
    /// </summary>
    /// <returns>The gacha list.</returns>
    public L_GACHA_LIST getGachaList(int gachaType)
    {
        var retGachaEvent = new L_GACHA_LIST();

        var param = new Dictionary<string, object>();
        // Filters by GACHA_TYPE and returns the first match, or a new blank L_GACHA_LIST when
        // nothing matches.
        param.Add("GACHA_TYPE", gachaType);

        List<L_GACHA_LIST> list = Singleton<MC_LocalData>.getInstance.loadData<L_GACHA_LIST>(param);
        if (list.Count > 0)
            retGachaEvent = list[0];

        return retGachaEvent;
    }

    /// <summary>
    /// L_GACHA_LISTテーブルの特定のデータを取得します
    /// </summary>
    /// <returns>The gacha list.</returns>
    public L_GACHA_LIST getGachaEvent(int gachaID)
    {
        // Same pattern by GACHA_ID: a missing ID yields a blank record with default field values
        // rather than null.
        var retGachaEvent = new L_GACHA_LIST();

        var param = new Dictionary<string, object>();
        param.Add("GACHA_ID", gachaID);

        List<L_GACHA_LIST> list = Singleton<MC_LocalData>.getInstance.loadData<L_GACHA_LIST>(param);
        if (list.Count > 0)
            retGachaEvent = list[0];

        return retGachaEvent;
    }

    /// <summary>
    /// Card master lookup by CARD_ID, returning a blank M_CARD when no row matches.
    /// </summary>
    public M_CARD getMCard(int cardId) {
        var retCard = new M_CARD();

        var param = new Dictionary<string, object>();
        param.Add("CARD_ID", cardId);

        List<M_CARD> list = Singleton<MC_LocalData>.getInstance.loadData<M_CARD>(param);
        if(list.Count > 0) {
            retCard = list[0];
        }
        return retCard;
    }

    /// <summary>
    /// The same lookup over the player's L_CARD rows.
    /// </summary>
    public L_CARD getLCard(int cardId) {
        var retCard = new L_CARD();

        var param = new Dictionary<string, object>();
        param.Add("CARD_ID", cardId);

        List<L_CARD> list = Singleton<MC_LocalData>.getInstance.loadData<L_CARD>(param);
        if(list.Count > 0) {
            retCard = list[0];
        }
        return retCard;
    }

    /// <summary>
    /// ユーザーのステータスがガシャプルに足りるか調べる
    /// </summary>
    /// <returns>The enough for gacha.</returns>
    /// <param name="mGachaEvent">M gacha event.</param>
    /// <param name="whichButtonPressed">Which button pressed.</param>
    public bool isItEnoughForGacha(L_GACHA_LIST mGachaEvent, string whichButtonPressed)
    {
        bool retFlg = false;

        int cashPoint = 0;

        U_STATUS userStatus = getYourUserStatus();

        // Normal events are paid with yell points and always checked against the single price.
        if (mGachaEvent.GACHA_TYPE == gachaTypeNormal)
        {
            cashPoint = userStatus.YELL_POINT;

            if (mGachaEvent.SINGLE_PAY_VALUE <= cashPoint)
            {
                retFlg = true;
            }
        }
        else
        {
            // Other events are paid with stones, counting free and purchased stones together.
            cashPoint = userStatus.FREE_STONE + userStatus.PURCHASE_STONE;

            // The single price applies to the single button, the RareGachaBanner name, or any
            // event limited to single pulls. For example, a Single-limited event with 8 stones and
            // a price of 5 passes even when given the ten-pull name.
            if (whichButtonPressed == "01TimeRareGachaButton" 
                || whichButtonPressed == "RareGachaBanner"
                || mGachaEvent.LIMIT_TYPE == (int)LimitType.Single)
            {
                if (mGachaEvent.SINGLE_PAY_VALUE <= cashPoint)
                {
                    retFlg = true;
                }
            }
            else if (whichButtonPressed == "10TimeRareGachaButton"
                     || mGachaEvent.LIMIT_TYPE == (int)LimitType.Multi)
            {
                // The ten-pull price check: 55 stones against a price of 50 passes, 45 does not. A
                // name and limit matching neither branch returns false.
                if (mGachaEvent.N_TIMES_PAY_VALUE <= cashPoint)
                {
                    retFlg = true;
                }
            }
        }

        return retFlg;
    }

    public U_STATUS getYourUserStatus()
    {
        List<U_STATUS> statusList = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>();

        // Takes the first U_STATUS row; an empty table throws ArgumentOutOfRangeException.
        return statusList[0];
    }

    //ガシャのカードのlimitを超えているか調べる

    /// <summary>
    /// カードの残数を調べる
    /// </summary>
    /// <returns><c>true</c> if s card countcheck; otherwise, <c>false</c>.</returns>
    public bool isCardCountcheck()
    {

        U_STATUS userStatus = getYourUserStatus();

        // Get Card Count
        List<L_CARD> list = Singleton<MC_LocalData>.getInstance.loadData<L_CARD>();

        // Reaching CARD_MAX is still allowed; only more cards than CARD_MAX fails. For example,
        // 100 cards with CARD_MAX 100 pass and 101 do not, and a null list also fails.
        if (list == null)
        {
            return false;
        }

        if (list.Count > userStatus.CARD_MAX)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// ストーンショップへ飛ばすボタン
    /// </summary>
    public void OnGateToStoneShopButtonClick()
    {
        // Looks for GachaTypeSelection among the direct children of the scene root; if it is
        // absent, reading gameObject throws NullReferenceException.
        GachaTypeSelectionObj = GetComponent<Transform>().gameObject.transform.root.gameObject.transform.FindChild("GachaTypeSelection").gameObject;

        // Sets the pressed flag once; releaseGachaBannerButtonPressedFlg clears it later.
        if (!GachaBannerButtonPressed)
        {
            GachaBannerButtonPressed = true;
        }
    }

    /// <summary>
    /// ガシャの名前とイラストの表面出漕ぐ
    /// </summary>
    /// <param name="gachaEvents">Gacha events.</param>
    public void ShowGachaBannerAndButtons(L_GACHA_LIST gachaEvents)
    {
        // Creates one banner for an event under Content, titles it and names it by GACHA_ID before
        // BannerSpriteLoad fills it.
        GameObject scrollView = GetComponent<Transform>().gameObject.transform.FindChild("Scroll View").gameObject;
        gameObjTable = scrollView.transform.FindChild("Content").gameObject;

        //特別ガシャ
        if(gachaEvents.SPECIAL_GACHA_ID != "0")
        {
            GameObject prefabGachaBanner = null;
            // Events with a special gacha ID get the sheet prefab for limit types 1 to 3, and the
            // plain special banner otherwise.
            if (gachaEvents.SPECIAL_GACHA_ID != "0")
            {
                if (gachaEvents.LIMIT_TYPE == (int)LimitType.Single
                    || gachaEvents.LIMIT_TYPE == (int)LimitType.Multi
                    || gachaEvents.LIMIT_TYPE == (int)LimitType.Both)
                {
                    prefabGachaBanner = Instantiate(Resources.Load(PrefabsSpecialGachaBannerSheet, typeof(GameObject))) as GameObject;
                }
                else
                {
                    prefabGachaBanner = Instantiate(Resources.Load(PrefabsSpecialGachaBanner, typeof(GameObject))) as GameObject;
                }
            }
            else {
                prefabGachaBanner = Instantiate(Resources.Load(PrefabsSpecialGachaBanner, typeof(GameObject))) as GameObject;
            }

            prefabGachaBanner.transform.SetParent(gameObjTable.transform);
            prefabGachaBanner.transform.localScale = new Vector3(1f, 1f, 1f);

            // The title label is set here, but BannerSpriteLoad later hides its parent object.
            prefabGachaBanner.transform.FindChild("RareGachaBanner").transform.FindChild("RareGachaEventTitle").transform.FindChild("RareGachaEventTitleLabel").GetComponent<Text>().text = gachaEvents.TITLE.ToString();
            // Naming must come before BannerSpriteLoad, which finds the banner under Content by
            // this name.
            prefabGachaBanner.name = gachaEvents.GACHA_ID.ToString();

            BannerSpriteLoad(gachaEvents);
        }
        //普通ガシャ
        else if (gachaEvents.GACHA_TYPE == gachaTypeNormal)
        {
            // Normal banners (GACHA_TYPE 0 with no special ID) get no title text.
            GameObject prefabGachaBanner = Instantiate(Resources.Load(PrefabsNormalGachaBanner, typeof(GameObject))) as GameObject;
            prefabGachaBanner.transform.SetParent(gameObjTable.transform);
            prefabGachaBanner.transform.localScale = new Vector3(1f, 1f, 1f);

            prefabGachaBanner.name = gachaEvents.GACHA_ID.ToString();

            //バナーのスプライトを表示する(ボタンは別途)
            BannerSpriteLoad(gachaEvents);
        }
        else//レアガシャ
        {
            GameObject prefabGachaBanner = null;
            if (gachaEvents.SPECIAL_GACHA_ID != "0")
            {
                if (gachaEvents.LIMIT_TYPE == (int)LimitType.Single
                   || gachaEvents.LIMIT_TYPE == (int)LimitType.Multi
                   || gachaEvents.LIMIT_TYPE == (int)LimitType.Both)
                {
                    prefabGachaBanner = Instantiate(Resources.Load(PrefabsSpecialGachaBannerSheet, typeof(GameObject))) as GameObject;
                }
                else
                {
                    prefabGachaBanner = Instantiate(Resources.Load(PrefabsSpecialGachaBanner, typeof(GameObject))) as GameObject;
                }
            }
            else
            {
                // Rare events without a special ID use the plain rare banner.
                prefabGachaBanner = Instantiate(Resources.Load(PrefabsRareGachaBanner, typeof(GameObject))) as GameObject;
            }

            prefabGachaBanner.transform.SetParent(gameObjTable.transform);
            prefabGachaBanner.transform.localScale = new Vector3(1f, 1f, 1f);

            prefabGachaBanner.transform.FindChild("RareGachaBanner").transform.FindChild("RareGachaEventTitle").transform.FindChild("RareGachaEventTitleLabel").GetComponent<Text>().text = gachaEvents.TITLE.ToString();
            prefabGachaBanner.name = gachaEvents.GACHA_ID.ToString();

            //ここもボタンは別で
            BannerSpriteLoad(gachaEvents);
        }

    }

    //------------------------------------------------------------------
    /// <summary>
    /// ガシャ詳細 DialogType毎に文言を編集する
    /// </summary>
    /// <param name="type">ガシャ詳細ダイアログの種類</param>
    /// <param name="mGachaEvent">M gacha event.</param>
    /// <param name="userStatus">User status.</param>
    public void ShowGachaDetailWindow(DialogType type, L_GACHA_LIST mGachaEvent , U_STATUS userStatus)
    {


        // Opens the Win_Gacha window and fills its title, body text and buttons for one dialog
        // variant.
        string windowDescriptionString = string.Empty;
        string buttonLeftMessage = string.Empty;
        string buttonRightMessage = string.Empty;
        string buttonCenterMessage = string.Empty;

        // Reset so that dialogs which offer no pull count leave 0.
        howmanyYouCanGacha = 0;

        int currentUserStones = userStatus.PURCHASE_STONE + userStatus.FREE_STONE;

        Dictionary<string, string> buttondic = new Dictionary<string, string>();
        // Loads Win_Gacha from Graphics/Common/Prefab/ through the window manager and then finds
        // it by name, so it must be active in the scene when this call returns.
        int _serialId = Singleton<MC_WindowMng>.getInstance.addLoadPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, "Win_Gacha", "Graphics/Common/Prefab/", new Dictionary<string, string>(), null, null, null, null);
        
        GameObject windowParts = GameObject.Find("Win_Gacha").gameObject;

        // Each case first deactivates the button tables it does not use;
        // setTextToLabelAndEventToButtons relies on that for the normal dialog.
        switch (type)
        {
            // Unlisted dialog types fall into the normal dialog together with NormalGachaEnough.
            case DialogType.NormalGachaEnough:
            default:

                yellPointYouHave = userStatus.YELL_POINT;
                // For example, 250 points at 20 each gives 12, cut to 10, so GachaTimes becomes 10
                // and the right button offers ten pulls. 30 points at 20 gives 1 and the
                // two-button layout.
                howmanyYouCanGacha = yellPointYouHave / mGachaEvent.SINGLE_PAY_VALUE;

                if (howmanyYouCanGacha > yellGachaLimitTime)
                    howmanyYouCanGacha = yellGachaLimitTime;

                GachaTimes = howmanyYouCanGacha;

                if (howmanyYouCanGacha == 1)
                {
                    windowParts.transform.FindChild("1Button").gameObject.SetActive(false);
                    windowParts.transform.FindChild("3Button").gameObject.SetActive(false);

                    commonButtonTable = windowParts.transform.FindChild("2Button").gameObject;

                    windowDescriptionString = mGachaEvent.SINGLE_DESCRIPTION + "\n"
                                                       + Singleton<MC_CommonText>.getInstance.Get("Gacha_Ntime", "1") + "：" + Singleton<MC_CommonText>.getInstance.Get("YellPoint", mGachaEvent.SINGLE_PAY_VALUE.ToString())
                                                       + "\n" + Singleton<MC_CommonText>.getInstance.Get("possession") + "：" + Singleton<MC_CommonText>.getInstance.Get("YellPoint", userStatus.YELL_POINT.ToString());

                    buttonLeftMessage = Singleton<MC_CommonText>.getInstance.Get("Gacha_Cancel");
                    buttonCenterMessage = null;
                    buttonRightMessage = Singleton<MC_CommonText>.getInstance.Get("Gacha_RollGacha");
                }
                else
                {
                    windowParts.transform.FindChild("1Button").gameObject.SetActive(false);
                    windowParts.transform.FindChild("2Button").gameObject.SetActive(false);
                    commonButtonTable = windowParts.transform.FindChild("3Button").gameObject;

                    windowDescriptionString = mGachaEvent.SINGLE_DESCRIPTION + "\n"
                                              + Singleton<MC_CommonText>.getInstance.Get("Gacha_Ntime", "1") + "：" + Singleton<MC_CommonText>.getInstance.Get("YellPoint", mGachaEvent.SINGLE_PAY_VALUE.ToString())
                                              + "\n" + Singleton<MC_CommonText>.getInstance.Get("possession") + "：" + Singleton<MC_CommonText>.getInstance.Get("YellPoint", userStatus.YELL_POINT.ToString());

                    buttonLeftMessage = Singleton<MC_CommonText>.getInstance.Get("Gacha_Cancel");
                    buttonCenterMessage = Singleton<MC_CommonText>.getInstance.Get("Gacha_RollGacha");
                    buttonRightMessage = Singleton<MC_CommonText>.getInstance.Get("Gacha_RollGacha_continiouslyNtim", howmanyYouCanGacha.ToString());
                }
                break;
            case DialogType.RareGachaEnough:
                
                windowParts.transform.FindChild("1Button").gameObject.SetActive(false);
                windowParts.transform.FindChild("3Button").gameObject.SetActive(false);
                commonButtonTable = windowParts.transform.FindChild("2Button").gameObject;

                // A single rare pull records a count of 1.
                howmanyYouCanGacha = 1;

                windowDescriptionString = mGachaEvent.SINGLE_DESCRIPTION +"\n"
                                          + Singleton<MC_CommonText>.getInstance.Get("Gacha_Ntime","1") + "：" + Singleton<MC_CommonText>.getInstance.Get("Stone") + mGachaEvent.SINGLE_PAY_VALUE + Singleton<MC_CommonText>.getInstance.Get("Unit_Per")
                                          + "\n" + Singleton<MC_CommonText>.getInstance.Get("possession") + "：" + Singleton<MC_CommonText>.getInstance.Get("Stone") + currentUserStones + Singleton<MC_CommonText>.getInstance.Get("Unit_Per");

                buttonLeftMessage = Singleton<MC_CommonText>.getInstance.Get("Gacha_Cancel");
                buttonCenterMessage = null;
                buttonRightMessage = Singleton<MC_CommonText>.getInstance.Get("Gacha_RollGacha");
                break;
            case DialogType.TenTimeRareGachaEnough:

                windowParts.transform.FindChild("1Button").gameObject.SetActive(false);
                windowParts.transform.FindChild("3Button").gameObject.SetActive(false);
                commonButtonTable = windowParts.transform.FindChild("2Button").gameObject;

                // Ten-pull dialogs record 10 as the offered count, while the confirm button sends
                // 11.
                howmanyYouCanGacha = yellGachaLimitTime;

                windowDescriptionString = mGachaEvent.N_TIMES_DESCRIPTION + "\n"
                                          + Singleton<MC_CommonText>.getInstance.Get("Gacha_Ntime","1") + "：" + Singleton<MC_CommonText>.getInstance.Get("Stone") + mGachaEvent.N_TIMES_PAY_VALUE + Singleton<MC_CommonText>.getInstance.Get("Unit_Per")
                                          + "\n" + Singleton<MC_CommonText>.getInstance.Get("possession") + "：" + Singleton<MC_CommonText>.getInstance.Get("Stone") + currentUserStones + Singleton<MC_CommonText>.getInstance.Get("Unit_Per");

                buttonLeftMessage = Singleton<MC_CommonText>.getInstance.Get("Gacha_Cancel");
                buttonCenterMessage = null;
                buttonRightMessage = Singleton<MC_CommonText>.getInstance.Get("Gacha_RollTenTimesAndOneMore");
                break;
            // Shortage of yell points shows only a one-button dialog with the price and current
            // points.
            case DialogType.NormalGachaPointShort:
                
                windowParts.transform.FindChild("2Button").gameObject.SetActive(false);
                windowParts.transform.FindChild("3Button").gameObject.SetActive(false);
                commonButtonTable = windowParts.transform.FindChild("1Button").gameObject;

                windowDescriptionString = Singleton<MC_CommonText>.getInstance.Get("Gacha_YouDontHaveEnoughYellPoint")
                                                   + "\n" + Singleton<MC_CommonText>.getInstance.Get("Gacha_Ntime", "1") + "：" + Singleton<MC_CommonText>.getInstance.Get("YellPoint", mGachaEvent.SINGLE_PAY_VALUE.ToString())
                                                   + "\n" + Singleton<MC_CommonText>.getInstance.Get("possession") + "：" + Singleton<MC_CommonText>.getInstance.Get("YellPoint", userStatus.YELL_POINT.ToString());

                buttonLeftMessage = null;
                buttonCenterMessage = "OK";
                buttonRightMessage = null;

                break;
            // Coin shortage shows Cancel and a button leading to the coin shop, with the single
            // price and current stones.
            case DialogType.RareGachaCoinShort:

                windowParts.transform.FindChild("1Button").gameObject.SetActive(false);
                windowParts.transform.FindChild("3Button").gameObject.SetActive(false);
                commonButtonTable = windowParts.transform.FindChild("2Button").gameObject;

                windowDescriptionString = Singleton<MC_CommonText>.getInstance.Get("Gacha_YouDontHaveEnoughMikCoin")
                                                   + "\n" + Singleton<MC_CommonText>.getInstance.Get("Gacha_Ntime", "1") + "：" + Singleton<MC_CommonText>.getInstance.Get("Stone") + mGachaEvent.SINGLE_PAY_VALUE + Singleton<MC_CommonText>.getInstance.Get("Unit_Per")
                                                   + "\n" + Singleton<MC_CommonText>.getInstance.Get("possession") + "：" + Singleton<MC_CommonText>.getInstance.Get("Stone") + currentUserStones + Singleton<MC_CommonText>.getInstance.Get("Unit_Per");

                buttonLeftMessage = Singleton<MC_CommonText>.getInstance.Get("Gacha_Cancel");
                buttonCenterMessage = null;
                buttonRightMessage = Singleton<MC_CommonText>.getInstance.Get("Gacha_BuySomeStones");
                break;
            // Same as the single shortage, but quoting the ten-pull price.
            case DialogType.TenTimeRareGachaCoinShort:

                windowParts.transform.FindChild("1Button").gameObject.SetActive(false);
                windowParts.transform.FindChild("3Button").gameObject.SetActive(false);

                commonButtonTable = windowParts.transform.FindChild("2Button").gameObject;

                windowDescriptionString = Singleton<MC_CommonText>.getInstance.Get("Gacha_YouDontHaveEnoughMikCoin")
                                                   + "\n" + Singleton<MC_CommonText>.getInstance.Get("Gacha_Ntime", "1") + "：" + Singleton<MC_CommonText>.getInstance.Get("Stone") + mGachaEvent.N_TIMES_PAY_VALUE + Singleton<MC_CommonText>.getInstance.Get("Unit_Per")
                                                   + "\n" + Singleton<MC_CommonText>.getInstance.Get("possession") + "：" + Singleton<MC_CommonText>.getInstance.Get("Stone") + currentUserStones + Singleton<MC_CommonText>.getInstance.Get("Unit_Per");
                buttonLeftMessage = Singleton<MC_CommonText>.getInstance.Get("Gacha_Cancel");
                buttonCenterMessage = null;
                buttonRightMessage = Singleton<MC_CommonText>.getInstance.Get("Gacha_BuySomeStones");
                break;
            case DialogType.ShowProbability:

                windowParts.transform.FindChild("2Button").gameObject.SetActive(false);
                windowParts.transform.FindChild("3Button").gameObject.SetActive(false);

                commonButtonTable = windowParts.transform.FindChild("1Button").gameObject;

                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("GACHA_ID", mGachaEvent.GACHA_ID);
                List<L_GACHA_RATE> listRate = Singleton<MC_LocalData>.getInstance.loadData<L_GACHA_RATE>(param);

                // This label is found under the page object itself, not inside Win_Gacha, and is
                // moved to local y 175.
                GetComponent<Transform>().gameObject.transform.FindChild("WindowDescriptionLabel").GetComponent<Text>().text = string.Empty;
                GetComponent<Transform>().gameObject.transform.FindChild("WindowDescriptionLabel").transform.localPosition = new Vector3(0f, 175f, 0f);

                windowDescriptionString = Singleton<MC_CommonText>.getInstance.Get("Gacha_Probability") + "\n";
                buttonLeftMessage = null;
                buttonCenterMessage = "OK";
                buttonRightMessage = null;

                break;
            // Card-limit dialog: the three buttons lead to box expansion, selling and
            // strengthening.
            case DialogType.YourCardsLimitIsOver:

                windowParts.transform.FindChild("1Button").gameObject.SetActive(false);
                windowParts.transform.FindChild("2Button").gameObject.SetActive(false);
                commonButtonTable = windowParts.transform.FindChild("3Button").gameObject;

                windowDescriptionString = Singleton<MC_CommonText>.getInstance.Get("Card") + Singleton<MC_CommonText>.getInstance.Get("MessageOver")
                                                   + "\n" + Singleton<MC_CommonText>.getInstance.Get("YouMayExpandBoxOrDecreaseCard");

                buttonLeftMessage = Singleton<MC_CommonText>.getInstance.Get("BoxExpand");
                buttonCenterMessage = Singleton<MC_CommonText>.getInstance.Get("CardSell");
                buttonRightMessage = Singleton<MC_CommonText>.getInstance.Get("CardStrengthen");

                break;
        }

        // Buttons are wired only after the button tables have been toggled above.
        setTextToLabelAndEventToButtons(windowParts, type, buttonLeftMessage, buttonCenterMessage, buttonRightMessage);

        // The title shows GACHA_NAME, and the body shows the text built for the variant.
        windowParts.transform.FindChild("Title").transform.FindChild("Text").gameObject.GetComponent<Text>().text = mGachaEvent.GACHA_NAME;
        
        windowParts.transform.FindChild("Body").transform.FindChild("Text").gameObject.GetComponent<Text>().text = windowDescriptionString;
    }

    public void InvisibleDialog()
    {
    }

    /// <summary>
    /// Maps a server error code to a common-text key and opens a one-button error window named
    /// after that key; onWindowClick closes it.
    /// </summary>
    public void Dialog(int apiErrCode)
    {
        Dictionary<string,string> _buttonDic = new Dictionary<string, string>();
        string codename = string.Empty;
        string codemesage = string.Empty;

        // Codes 501 to 504, 506 and 507 have their own messages; 500, 505 and unknown codes share
        // Gacha_SystemErr.
        switch (apiErrCode)
        {
            default:

                codename = "Gacha_SystemErr";
                codemesage = Singleton<MC_CommonText>.getInstance.Get("Gacha_SystemErr");

                break;
            case 500:

                codename = "Gacha_SystemErr";
                codemesage = Singleton<MC_CommonText>.getInstance.Get("Gacha_SystemErr");

                break;
            case 501:

                codename = "Gacha_eventDoesntExsist";
                codemesage = Singleton<MC_CommonText>.getInstance.Get("Gacha_eventDoesntExsist");

                break;
            case 502:

                codename = "Gacha_TimeOver";
                codemesage = Singleton<MC_CommonText>.getInstance.Get("Gacha_TimeOver");

                break;
            case 503:

                codename = "Gacha_PointIsShort";
                codemesage = Singleton<MC_CommonText>.getInstance.Get("Gacha_PointIsShort");

                break;
            case 504:

                codename = "Gacha_CardLimitOver";
                codemesage = Singleton<MC_CommonText>.getInstance.Get("Gacha_CardLimitOver");

                break;
            case 505:

                codename = "Gacha_SystemErr";
                codemesage = Singleton<MC_CommonText>.getInstance.Get("Gacha_SystemErr");

                break;
            case 506:

                codename = "Message_PlzDoRetry";
                codemesage = Singleton<MC_CommonText>.getInstance.Get("Message_PlzDoRetry");

                break;
            case 507:

                codename = "Message_SystemLimitOver";
                codemesage = Singleton<MC_CommonText>.getInstance.Get("Message_SystemLimitOver");

                break;
        }

        // The only button is the centre one, labelled with the common OK text.
        _buttonDic.Add(MC_WindowMng.KEY_C_BTN, Singleton<MC_CommonText>.getInstance.Get("OK"));

        _createErrorDialog(codename, 0, string.Empty, codemesage, MC_WindowMng.E_BTN_TYPE.ONE, _buttonDic);
    }



    //----------------------------------------------------------------------
    // 通信
    //----------------------------------------------------------------------

    /// <summary>
    /// このページに必要なアセットバンドルの取得
    /// </summary>
    public void GetAssetBundle() {

        // Bundle metadata comes from MC_GameData; the indexers below throw KeyNotFoundException if
        // a bundle name is missing from it.
        dicM_AssetBundleList2 = Singleton<MC_GameData>.getInstance.dicM_AssetBundleList2;

        // Each bundle is downloaded only when AssetBundleMng does not already hold it, with
        // _loadImage as the callback.
        if (!Singleton<AssetBundleMng>.getInstance.isAssetBundle(ButtonAssetPath)) {
            GetAssetBundleAPI f = new GetAssetBundleAPI(
"renewal/" + platform + "/uiparts",
ButtonAssetPath,
dicM_AssetBundleList2[ButtonAssetPath].HASH,
dicM_AssetBundleList2[ButtonAssetPath].CRC,
dicM_AssetBundleList2[ButtonAssetPath].VERSION,
new MC_ApiBase.OnAssetSuccess(_loadImage)
                );

            Singleton<MC_ApiAssetMng>.getInstance.createApi("GetAssetBundleAPI_uiparts", f);
            Singleton<MC_ApiAssetMng>.getInstance.request("GetAssetBundleAPI_uiparts");
        }

        if (!Singleton<AssetBundleMng>.getInstance.isAssetBundle(SpecialGachaAssetPath)) {
            GetAssetBundleAPI f = new GetAssetBundleAPI(
                "renewal/" + platform + "/uiparts02",
                SpecialGachaAssetPath,
                dicM_AssetBundleList2[SpecialGachaAssetPath].HASH,
                dicM_AssetBundleList2[SpecialGachaAssetPath].CRC,
                dicM_AssetBundleList2[SpecialGachaAssetPath].VERSION,
                new MC_ApiBase.OnAssetSuccess(_loadImage)
                );

            Singleton<MC_ApiAssetMng>.getInstance.createApi("GetAssetBundleAPI_uiparts02", f);
            Singleton<MC_ApiAssetMng>.getInstance.request("GetAssetBundleAPI_uiparts02");
        }

        // Only gacha_banner gates the gacha list. If that bundle is already loaded the list is
        // requested now; otherwise _loadImage requests it once the bundle arrives.
        if (!Singleton<AssetBundleMng>.getInstance.isAssetBundle("gacha_banner")) {
            GetAssetBundleAPI f = new GetAssetBundleAPI(
"renewal/" + platform + "/gacha_banner",
"gacha_banner",
dicM_AssetBundleList2["gacha_banner"].HASH,
dicM_AssetBundleList2["gacha_banner"].CRC,
dicM_AssetBundleList2["gacha_banner"].VERSION,
new MC_ApiBase.OnAssetSuccess(_loadImage)
                );

            Singleton<MC_ApiAssetMng>.getInstance.createApi("GetAssetBundleAPI_gacha_banner", f);
            Singleton<MC_ApiAssetMng>.getInstance.request("GetAssetBundleAPI_gacha_banner");
        } else {
            GetGachaListAPI f = new GetGachaListAPI(_onGetGachaListAPI);
            Singleton<MC_ApiMng>.getInstance.createApi("GetGachaListAPI", f);
            Singleton<MC_ApiMng>.getInstance.request("GetGachaListAPI");
        }
    }

    /// <summary>
    /// Handles the pull result: downloads each missing card bundle, then spawns the Gacha prefab.
    /// It shows an error dialog instead when MC_GameData.listL_Card is empty.
    /// </summary>
    private void _onExecGachaAPI(bool bConnect)
    {

        // A failed connection returns without touching the counters or showing anything from here.
        if (bConnect == false)
            return;

        // The counters restart for every pull.
        requestCount = 0;
        downloadCount = 0;

		// Each card needs one bundle, named by its ASSET_PATH plus "_M" and lowercased, so
		// "Card0123" becomes "card0123_m".
		string[] urlNames = {"_M"};
        List<L_CARD> list = Singleton<MC_GameData>.getInstance.listL_Card;
        Dictionary<string, M_ASSET_BUNDLE_LIST_2> assetBundleList = Singleton<MC_GameData>.getInstance.dicM_AssetBundleList2;

        Dictionary<string, int> dicAssetPath = new Dictionary<string, int>();
        Dictionary<string, int> dicReqAssetCnt = new Dictionary<string, int>();

        if (Singleton<MC_GameData>.getInstance.listL_Card.Count > 0)
        {
            // Shown while card bundles download; _loadCardImage hides it when the last one
            // arrives.
            Singleton<MC_IconConnect>.getInstance.draw();

            //ダウンロード数のカウント
            for (int i = 0; i < list.Count; i++)
            {
                for (int j = 0; j < urlNames.Length; j++)
                {
                    string prefabname = list[i].ASSET_PATH + urlNames[j];
                    // The first pass counts distinct missing bundles, so five cards sharing two
                    // bundles add 2 to requestCount. The full total is therefore set before any
                    // request goes out.
                    if ((!Singleton<AssetBundleMng>.getInstance.isAssetBundle(prefabname.ToLower())) && (!dicReqAssetCnt.ContainsKey(prefabname.ToLower())))
                    {
                        requestCount++;
                        dicReqAssetCnt.Add(prefabname.ToLower(),1);
                    }
                }
            }

            for (int i = 0; i < list.Count; i++)
            {
                for (int j = 0; j < urlNames.Length; j++)
                {
                    string prefabname = list[i].ASSET_PATH + urlNames[j];
                    // The bundle list is indexed for every card, even when its bundle is already
                    // loaded, so each lowercased name must exist in it.
                    string path = assetBundleList[prefabname.ToLower()].ASSET_BUNDLE_PATH;
                    string versionhash = assetBundleList[prefabname.ToLower()].HASH;
                    string crchash = assetBundleList[prefabname.ToLower()].CRC;
                    int version = assetBundleList[prefabname.ToLower()].VERSION;

					// The second pass requests each missing bundle once, tracked by dicAssetPath,
					// with _loadCardImage as the callback.
					if (!Singleton<AssetBundleMng>.getInstance.isAssetBundle(prefabname.ToLower()) && (!dicAssetPath.ContainsKey(prefabname.ToLower())))
                    {
                        GetAssetBundleAPI f = new GetAssetBundleAPI(
                        path,
						prefabname.ToLower(),
                        versionhash,
                        crchash,
                        version,
                        new MC_ApiBase.OnAssetSuccess(_loadCardImage)
                            );

						Singleton<MC_ApiAssetMng>.getInstance.createApi("GetAssetBundleAPI_" + prefabname.ToLower(), f);
						Singleton<MC_ApiAssetMng>.getInstance.request("GetAssetBundleAPI_" + prefabname.ToLower());
                        dicAssetPath.Add(prefabname.ToLower(), 1);
                    }

                }
            }

                // When nothing needs downloading, the Gacha prefab is created at once at a uniform
                // scale of 0.0088.
                if (requestCount == 0)
                {
                    var prefab = Instantiate(Resources.Load("Graphics/Home/Prefab/Gacha", typeof(GameObject))) as GameObject;  
                    prefab.transform.localScale = new Vector3(0.0088f, 0.0088f, 0.0088f);
                }
        }
        else
        {
            // An empty card list shows the error dialog for MC_Config.ERR_CODE.
            Dialog(Singleton<MC_Config>.getInstance.ERR_CODE);
        }
    }


    void _onGetUserTableAPI(bool bConnect)
    {
        if (bConnect == false)
        {
            return;
        }
    }

    /// <summary>
    /// Callback of GetGachaListAPI; builds the page once the gacha list has arrived.
    /// </summary>
    void _onGetGachaListAPI(bool bConnect)
    {

        if (bConnect == false)
            return;

        if (isDestroy == false)
            InitLoad();

        // NONE is set even when the page was destroyed. A failed request returns earlier and
        // leaves ePhase at WAIT.
        ePhase = E_PHASE.NONE;

    }

    /// <summary>
    /// Draws the sheet for the latest GetSpecialGachaListAPI response: the sheet number, the tab
    /// sprites, and one cell per entry, stamped according to its GET_STATUS.
    /// </summary>
    private void _onGetSpecialGachaListAPI(bool bConnect)
    {

        // On failure only the tab lock is released; the sheet keeps its previous cells.
        if (bConnect == false)
        {
            isButtonClick = false;
            return;
        }

        AssetBundle assetBundle = null;
        Sprite _sp = null;

        bool newFlag = false;
        int cnt = 0;
        // newFlag also stamps cells whose status is 0. For example, ROULETTE_SHEET_MAX "3",
        // SPECIAL_COUNT 4 and ROULETTE_FLAG "2" set it. int.Parse throws if either config string
        // is not numeric.
        if(int.Parse(Singleton<MC_Config>.getInstance.ROULETTE_SHEET_MAX) >= 2 && Singleton<MC_Config>.getInstance.SPECIAL_COUNT > int.Parse(Singleton<MC_Config>.getInstance.ROULETTE_SHEET_MAX) && int.Parse(Singleton<MC_Config>.getInstance.ROULETTE_FLAG) >= 2)
        {
            newFlag = true;
        }

        // The sheet is found by the special gacha ID held in MC_Config; an ID that
        // showSpecialGachaSheet never registered throws KeyNotFoundException.
        GameObject specialGachaSheet = dicSpecialGachaList[int.Parse(Singleton<MC_Config>.getInstance.SPECIAL_GACHA_ID)];
        GameObject content = specialGachaSheet.transform.FindChild("Content").gameObject;

        assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(ButtonAssetPath);

        _sp = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "sheet_bg"));
        if (_sp != null)
        {
            specialGachaSheet.GetComponent<Image>().sprite = _sp;
            specialGachaSheet.GetComponent<Image>().type = Image.Type.Sliced;
        }

        _sp = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "GachaSheet"));
        if (_sp != null)
        {
            specialGachaSheet.transform.FindChild("BackGround").gameObject.GetComponent<Image>().sprite = _sp;
        }

        // "D" gives plain digits, so 12 becomes "12" and uses the sprites sheetNo_1 and sheetNo_2
        // for Num0 and Num1.
        string cntstr = Singleton<MC_Config>.getInstance.SPECIAL_COUNT.ToString("D");
        if (cntstr.Length == 2)
        {
            _sp = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "sheetNo_" + cntstr.Substring(0, 1)));
            if (_sp != null)
            {
                specialGachaSheet.transform.FindChild("SheetText").transform.FindChild("Num0").gameObject.GetComponent<Image>().sprite = _sp;
            }
            _sp = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "sheetNo_" + cntstr.Substring(1, 1)));
            if (_sp != null)
            {
                specialGachaSheet.transform.FindChild("SheetText").transform.FindChild("Num1").gameObject.GetComponent<Image>().sprite = _sp;
            }
        }
        else
        {
            // Any other length, such as the single digit in 5, uses one sprite. With ROULETTE_FLAG
            // "2" and a count above 2 it shows one less, so 5 shows sheetNo_4; Num1 is hidden only
            // when a sprite was found.
            if(Singleton<MC_Config>.getInstance.ROULETTE_FLAG == "2" && Singleton<MC_Config>.getInstance.SPECIAL_COUNT > 2)
            {
                _sp = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "sheetNo_" + (Singleton<MC_Config>.getInstance.SPECIAL_COUNT - 1)));
            }
            else
            {
                _sp = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "sheetNo_" + Singleton<MC_Config>.getInstance.SPECIAL_COUNT));
            }
            
            if (_sp != null)
            {
                specialGachaSheet.transform.FindChild("SheetText").transform.FindChild("Num0").gameObject.GetComponent<Image>().sprite = _sp;
                specialGachaSheet.transform.FindChild("SheetText").transform.FindChild("Num1").gameObject.SetActive(false);
            }
        }

        // Removes the previous response's cells. Destroy takes effect at the end of the frame, so
        // the old cells still exist while the new ones are added.
        LayoutElement[] elements = content.GetComponentsInChildren<LayoutElement>();
        if (elements != null) {
            for (int i = 0; i < elements.Length; i++) {
				Destroy(elements[i].gameObject);
            }
        }

        // A null or empty entry list leaves the sheet with no cells.
        if (Singleton<MC_GameData>.getInstance.listL_SpecialGacha != null && 
            Singleton<MC_GameData>.getInstance.listL_SpecialGacha.Count > 0)
        {
            // Only Single and Multi are drawn; a GACHA_TIMES_TYPE of 3 leaves the sheet cleared.
            GachaTimesType gachaTimeTypeRead = (GachaTimesType)(int.Parse(Singleton<MC_Config>.getInstance.GACHA_TIMES_TYPE));
            switch (gachaTimeTypeRead)
            {
                case GachaTimesType.Single:

                    _sp = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "tab_btn_1_on"));
                    if (_sp != null)
                    {
                        specialGachaSheet.transform.FindChild("01TimeChangeButton").GetComponent<Image>().sprite = _sp;
                    }
                    _sp = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "tab_btn_10_off"));
                    if (_sp != null)
                    {
                        specialGachaSheet.transform.FindChild("10TimeChangeButton").GetComponent<Image>().sprite = _sp;
                    }

                    // The response is cached as the single-tab list and message.
                    singleSpecialGachaList = Singleton<MC_GameData>.getInstance.listL_SpecialGacha;
                    singleSpecialGachaMessage = Singleton<MC_Config>.getInstance.SPECIAL_GACHA_RESULT_MESSAGE;

                    // Exactly three entries are padded with three empty cells before and three
                    // after, nine cells in all. Any other count draws the entries alone.
                    if(singleSpecialGachaList.Count == 3)
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            GameObject prefab = Instantiate(Resources.Load("Graphics/Gacha/Prefab/specialGachaItem", typeof(GameObject))) as GameObject;
                            prefab.transform.SetParent(content.transform);
                            prefab.transform.localScale = new Vector3(1f, 1f, 1f);

                            _sp = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", GachaSheetEmpty));
                            if (_sp != null)
                            {
                                prefab.transform.FindChild("Icon").gameObject.GetComponent<Image>().sprite = _sp;
                            }
                            prefab.transform.FindChild("Stamp").gameObject.SetActive(false);
                            prefab.transform.FindChild("Get").gameObject.SetActive(false);

                        }

                        for (int i = 0; i < singleSpecialGachaList.Count; i++)
                        {

                            GameObject prefab = Instantiate(Resources.Load("Graphics/Gacha/Prefab/specialGachaItem", typeof(GameObject))) as GameObject;
                            prefab.transform.SetParent(content.transform);
                            prefab.transform.localScale = new Vector3(1f, 1f, 1f);

                            // An entry without an icon path or name keeps the prefab's default
                            // cell, with Stamp and Get left as the prefab has them.
                            if (!string.IsNullOrEmpty(singleSpecialGachaList[i].REWARD_ICON_PATH) &&
                                !string.IsNullOrEmpty(singleSpecialGachaList[i].REWARD_ICON_NAME) &&
                                prefab != null)
                            {

                                _sp = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", singleSpecialGachaList[i].REWARD_ICON_NAME));
                                if (_sp != null)
                                {
                                    prefab.transform.FindChild("Icon").gameObject.GetComponent<Image>().sprite = _sp;
                                }

                                // GET_STATUS 0 shows a stamp only when newFlag is set, 1 shows the
                                // stamp sprite, and 2 hides the stamp. The Get mark is hidden in
                                // all three cases, and any other status leaves the cell as loaded.
                                switch (singleSpecialGachaList[i].GET_STATUS)
                                {
                                    case 0:
                                        if(newFlag) {
                                            _sp = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", Stamp));
                                            prefab.transform.FindChild("Stamp").gameObject.GetComponent<Image>().sprite = _sp;
											prefab.transform.FindChild("Get").gameObject.SetActive(false);
                                        } else {
                                            prefab.transform.FindChild("Stamp").gameObject.SetActive(false);
                                            prefab.transform.FindChild("Get").gameObject.SetActive(false);
                                        }
                                        break;
                                    case 1:
                                        cnt++;
                                        _sp = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", Stamp));
                                        prefab.transform.FindChild("Stamp").gameObject.GetComponent<Image>().sprite = _sp;
                                        prefab.transform.FindChild("Get").gameObject.SetActive(false);
                                        break;
                                    case 2:
                                        cnt++;
                                        prefab.transform.FindChild("Stamp").gameObject.SetActive(false);
                                        prefab.transform.FindChild("Get").gameObject.SetActive(false);
                                        break;
                                    default:
                                        break;
                                }
                            } 
                        }

                        // Trailing padding, matching the three empty cells added before the
                        // entries.
                        for (int i = 0; i < 3; i++)
                        {
                            GameObject prefab = Instantiate(Resources.Load("Graphics/Gacha/Prefab/specialGachaItem", typeof(GameObject))) as GameObject;
                            prefab.transform.SetParent(content.transform);
                            prefab.transform.localScale = new Vector3(1f, 1f, 1f);

                            _sp = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", GachaSheetEmpty));
                            if (_sp != null)
                            {
                                prefab.transform.FindChild("Icon").gameObject.GetComponent<Image>().sprite = _sp;
                            }
                            prefab.transform.FindChild("Stamp").gameObject.SetActive(false);
                            prefab.transform.FindChild("Get").gameObject.SetActive(false);

                        }
                    }
                    else
                    {
                        
                        // Same cell drawing as above, without padding.
                        for (int i = 0; i < singleSpecialGachaList.Count; i++)
                        {

                            GameObject prefab = Instantiate(Resources.Load("Graphics/Gacha/Prefab/specialGachaItem", typeof(GameObject))) as GameObject;
                            prefab.transform.SetParent(content.transform);
                            prefab.transform.localScale = new Vector3(1f, 1f, 1f);

                            if (!string.IsNullOrEmpty(singleSpecialGachaList[i].REWARD_ICON_PATH) &&
                                !string.IsNullOrEmpty(singleSpecialGachaList[i].REWARD_ICON_NAME) &&
                                prefab != null)
                            {

                                _sp = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", singleSpecialGachaList[i].REWARD_ICON_NAME));
                                if (_sp != null)
                                {
                                    prefab.transform.FindChild("Icon").gameObject.GetComponent<Image>().sprite = _sp;
                                }

                                switch (singleSpecialGachaList[i].GET_STATUS)
                                {
                                    case 0:
                                        if(newFlag) {
                                            _sp = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", Stamp));
                                            prefab.transform.FindChild("Stamp").gameObject.GetComponent<Image>().sprite = _sp;
											prefab.transform.FindChild("Get").gameObject.SetActive(false);
                                        } else {
                                            prefab.transform.FindChild("Stamp").gameObject.SetActive(false);
                                            prefab.transform.FindChild("Get").gameObject.SetActive(false);
                                        }
                                        break;
                                    case 1:
                                        cnt++;
                                        _sp = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", Stamp));
                                        prefab.transform.FindChild("Stamp").gameObject.GetComponent<Image>().sprite = _sp;
                                        prefab.transform.FindChild("Get").gameObject.SetActive(false);
                                        break;
                                    case 2:
                                        cnt++;
                                        prefab.transform.FindChild("Stamp").gameObject.SetActive(false);
                                        prefab.transform.FindChild("Get").gameObject.SetActive(false);
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                    }

                    break;
                // Multi updates only the ten-pull tab sprite and leaves the single tab as it was.
                case GachaTimesType.Multi:

                    _sp = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "tab_btn_10_on"));
                    if (_sp != null)
                    {
                        specialGachaSheet.transform.FindChild("10TimeChangeButton").GetComponent<Image>().sprite = _sp;
                    }

                    // Cached as the ten-pull list and message.
                    multiSpecialGachaList = Singleton<MC_GameData>.getInstance.listL_SpecialGacha;
                    multiSpecialGachaMessage = Singleton<MC_Config>.getInstance.SPECIAL_GACHA_RESULT_MESSAGE;

                    for (int i = 0; i < multiSpecialGachaList.Count; i++)
                    {

                        GameObject prefab = Instantiate(Resources.Load("Graphics/Gacha/Prefab/specialGachaItem", typeof(GameObject))) as GameObject;
                        prefab.transform.SetParent(content.transform);
                        prefab.transform.localScale = new Vector3(1f, 1f, 1f);

                        if (!string.IsNullOrEmpty(multiSpecialGachaList[i].REWARD_ICON_PATH) &&
                            !string.IsNullOrEmpty(multiSpecialGachaList[i].REWARD_ICON_NAME) &&
                            prefab != null)
                        {

                            _sp = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", multiSpecialGachaList[i].REWARD_ICON_NAME));
                            if (_sp != null)
                            {
                                prefab.transform.FindChild("Icon").gameObject.GetComponent<Image>().sprite = _sp;
                            }

                            // Same stamp rules as the single tab.
                            switch (multiSpecialGachaList[i].GET_STATUS)
                            {
                                case 0:
                                    if(newFlag) {
                                        _sp = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", Stamp));
                                        prefab.transform.FindChild("Stamp").gameObject.GetComponent<Image>().sprite = _sp;
                                    } else {
                                        prefab.transform.FindChild("Stamp").gameObject.SetActive(false);
                                    }
                                    prefab.transform.FindChild("Get").gameObject.SetActive(false);
                                    break;
                                case 1:
                                    cnt++;
                                    _sp = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", Stamp));
                                    prefab.transform.FindChild("Stamp").gameObject.GetComponent<Image>().sprite = _sp;
                                    prefab.transform.FindChild("Get").gameObject.SetActive(false);
                                    break;
                                case 2:
                                    cnt++;
                                    prefab.transform.FindChild("Stamp").gameObject.SetActive(false);
                                    prefab.transform.FindChild("Get").gameObject.SetActive(false);
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    break;
            }
        }
        // Released on success whichever branch ran, so the next tab switch is accepted.
        isButtonClick = false;
    }

    /// <summary>
    /// Callback for the page bundles requested in GetAssetBundle. Only gacha_banner triggers the
    /// gacha list request, and a null bundle is ignored, so the list is then never requested.
    /// </summary>
    private void _loadImage(string sKey, AssetBundle assetBundle) {

        if (null == assetBundle)
        {
            return;
        }

        if (sKey == "gacha_banner")
        {
            GetGachaListAPI f = new GetGachaListAPI(_onGetGachaListAPI);
            Singleton<MC_ApiMng>.getInstance.createApi("GetGachaListAPI", f);
            Singleton<MC_ApiMng>.getInstance.request("GetGachaListAPI");
        }
    }

    /// <summary>
    /// Counts each arrived card bundle. When downloadCount reaches requestCount (for example on the
    /// second callback after two requests), it hides the indicator and spawns the Gacha prefab if
    /// ERR_CODE is 0.
    /// </summary>
    void _loadCardImage(string sKey, AssetBundle assetBundle)
    {
        
        // A null bundle is not counted, so that download never contributes to reaching the total.
        if (null == assetBundle)
        {
            return;
        }

        downloadCount++;

        if (downloadCount >= requestCount)
        {
            // requestCount is zeroed but downloadCount is kept; _onExecGachaAPI resets both before
            // the next pull.
            requestCount = 0;

            // Matches the indicator shown by MC_IconConnect.draw in _onExecGachaAPI.
            Singleton<MC_IconConnect>.getInstance.hide(false);

            if (Singleton<MC_GameData>.getInstance.listL_Card.Count > 0)
            {
                if (Singleton<MC_Config>.getInstance.ERR_CODE == 0)
                {
                    var prefab = Instantiate(Resources.Load("Graphics/Home/Prefab/Gacha", typeof(GameObject))) as GameObject;
                    prefab.transform.localScale = new Vector3(0.0088f, 0.0088f, 0.0088f);
                }
            }
            else
            {
                // If the card list is empty by this point, the error for MC_Config.ERR_CODE is
                // shown instead of the result.
                Dialog(Singleton<MC_Config>.getInstance.ERR_CODE);
            }
        }
    }

    /// <summary>
    /// Builds the key-value map for a common window: title and message first, then each button
    /// label. Dictionary.Add throws if a button key repeats KEY_TITLE or KEY_MESSAGE.
    /// </summary>
    private void _createErrorDialog(string name, int eErrorDetail, string title, string message, MC_WindowMng.E_BTN_TYPE type, Dictionary<string, string> _buttondic)
    {
		Dictionary<string, string> dialogMessageKey = new Dictionary<string, string>();

		dialogMessageKey.Add(MC_WindowMng.KEY_TITLE, title);
		dialogMessageKey.Add(MC_WindowMng.KEY_MESSAGE, message);

		if (_buttondic != null)
		{
			foreach (string key in _buttondic.Keys)
			{
				dialogMessageKey.Add(key, _buttondic[key]);
			}
		}

		// Adds the window in CHANGE mode under the given name, with a zero float argument; each of
		// the four callbacks forwards to onWindowClick.
		Singleton<MC_WindowMng>.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, name, dialogMessageKey, type, 0.0f,
			(selectObj, btn_type) =>
			{
				onWindowClick(selectObj, btn_type);
			},
			(selectObj, btn_type) =>
			{
				onWindowClick(selectObj, btn_type);
			},
			(selectObj, btn_type) =>
			{
				onWindowClick(selectObj, btn_type);
			},
			(selectObj, btn_type) =>
			{
				onWindowClick(selectObj, btn_type);
			});
    }

    /// <summary>
    /// Every listed error name, and any other name, closes the normal window, so each error dialog
    /// ends the same way whichever button was pressed.
    /// </summary>
    public void onWindowClick(GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType)
    {
        switch (go.name)
        {
            case "Message_CommonConfirm":
                Singleton<MC_WindowMng>.getInstance.closeWindow(E_WINDOW_TYPE.NOMAL);
                break;
            case "Gacha_SystemErr":
                Singleton<MC_WindowMng>.getInstance.closeWindow(E_WINDOW_TYPE.NOMAL);
                break;
            case "Gacha_eventDoesntExsist":
                Singleton<MC_WindowMng>.getInstance.closeWindow(E_WINDOW_TYPE.NOMAL);
                break;
            case "Gacha_TimeOver":
                Singleton<MC_WindowMng>.getInstance.closeWindow(E_WINDOW_TYPE.NOMAL);
                break;
            case "Gacha_PointIsShort":
                Singleton<MC_WindowMng>.getInstance.closeWindow(E_WINDOW_TYPE.NOMAL);
                break;
            case "Gacha_CardLimitOver":
                Singleton<MC_WindowMng>.getInstance.closeWindow(E_WINDOW_TYPE.NOMAL);
                break;
            case "Message_PlzDoRetry":
                Singleton<MC_WindowMng>.getInstance.closeWindow(E_WINDOW_TYPE.NOMAL);
                break;
            case "Message_SystemLimitOver":
                Singleton<MC_WindowMng>.getInstance.closeWindow(E_WINDOW_TYPE.NOMAL);
                break;
            default:
                Singleton<MC_WindowMng>.getInstance.closeWindow(E_WINDOW_TYPE.NOMAL);
                break;
        }
    }
}
