/*
 * A MonoBehaviour that drives one scrollable card list screen shared by the card book, box, deck
 * editing, strengthen, limit break and sell modes. Start resolves scene objects, wires the
 * remove-deck button and sort callback, loads mark sprites and calls Init, which sets the title,
 * headers and footers from the Is* flags and grows a pool of CardSprite objects. The setup
 * coroutine filters ActiveUserCard by type, re-adds selected cards, sorts them, binds each entry
 * to the pooled sprite at the same index, hides leftover sprites and applies per-scene grey-out
 * rules. Selection lives in SelectedCardSpriteComponentList, and when IsCostCheck is on,
 * AllowCardCost is debited and credited as cards are selected and released. The flags and
 * eCardListType must be set before Start, and footer value labels are static, so every instance
 * shares them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MC_CardList : MonoBehaviour
{
    //-------------------------------------------------
	// 定数宣言
	//-------------------------------------------------
    private const string prefabCardDetail = "Graphics/Card/Prefab/CardDetail";     // カード詳細

    /// <summary>
    /// Name of the child that holds a Text label; besides the stock label it is used for the
    /// navigation title, the sort button, footer buttons and the label on each card sprite.
    /// </summary>
    private const string StockCardNumLabelObjectName = "Text";
    /// <summary>
    /// Text key formatted by SetStockCardNumLabelText with the padded count and the maximum as
    /// arguments.
    /// </summary>
    private const string StockCardNumText = "StockCardNumText";

    /// <summary>
    /// Sprite base names; every loader appends ".png" and reads them from the bundle named by
    /// UIAssetPath.
    /// </summary>
    private struct ResourceName
    {
        public const string NewMarkFile = "_UI_StatusIcon_New";
        public const string UsedInDeckMarkFile = "_UI_StatusIcon_Active";
        public const string SelectUsedInDeckMarkFile = "_UI_StatusIcon_Select";
        public const string FavoriteMarkFile = "Costume_Recycle_Icon_Lock";
        public const string CheckedMarkFile = "Card_Enhance_Select_CardFrame";
        public const string RemoveDeckButtonFile = "Card_CardSelect_Cancel";

        public const string ScrollBarBackground = "_UI_ScrollBar_Black";
        public const string ScrollBarForeground = "_UI_ScrollBar_White";
        public const string StockCardNumBackground = "_UI_Number_Background";
        public const string UIDialogSButtonYes = "_UI_Dialog_S_Button_Yes";
        public const string CardFooterBackground = "_UI_Dialog_S_Background";
        public const string UIDialogSButtonNo = "_UI_Dialog_S_Button_No";
        public const string CardEnhanceCardIconCoin = "Card_Enhance_Card_Icon_Coin";
        public const string CardEnhanceCardCostFrame = "Card_Enhance_Card_Cost_Frame";
        public const string CardEnhanceCardIconEXP = "Card_Enhance_Card_Icon_EXP";
        public const string CardBoxSecret = "Card_Card_Box_Secret";
        public const string UIHeaderGaugeBackground = "_UI_Header_Gauge_Background";
        public const string UIHeaderGaugeStamina = "_UI_Header_Gauge_Stamina";
        public const string UIHeaderGaugeStaminaForeground = "_UI_Header_Gauge_Stamina_Foreground";
    }

    private struct TextName
    {
        public const string Sort = "Sort";
        public const string SortButton = "SortButtonText";
    }

    /// <summary>
    /// Asset bundle name used for every UI sprite load in this class, including the secret-card
    /// image shown for unowned book entries.
    /// </summary>
    private const string UIAssetPath = "uiparts";
	/// <summary>
	/// Step by which CreateListCardComponent grows the pool, for example 50 existing sprites and
	/// 120 cards give a target of 100.
	/// </summary>
	private const int InitEnableCardCount = 50;							// 初期カード表示数
	/// <summary>
	/// Pool size Init requests; CreateActiveCardComponent caps it at the card count and creates
	/// sprites in groups of five.
	/// </summary>
	private const int InitCreateCardCount = 50;							// 初期カード生成数

    /// <summary>
    /// Detail window created lazily by the first short or long tap and then only activated on later
    /// taps.
    /// </summary>
    private GameObject CardDetailObj = null;                            // カード詳細


	/// <summary>
	/// Its Scrollbar value is read by CreateListCardComponent to decide when to grow the pool.
	/// </summary>
	private GameObject CardListScrollbarObj = null;						// カードリストスクロールバー
    private GameObject CardSellDialogObj = null;
    /// <summary>
    /// Parent of all pooled card sprites, found by name in Awake; instantiateMemberVariable and
    /// CreateActiveCardComponent count and parent sprites under it.
    /// </summary>
    private GameObject CardTableObj = null;                             // カードテーブル
    /// <summary>
    /// Loaded in instantiateMemberVariable; CreateActiveCardComponent needs it before it can
    /// instantiate.
    /// </summary>
    private GameObject CardPrefabObj = null;                            // カード生成用プレハブ
    /// <summary>
    /// Set by CreateListCardComponent and cleared at the end of setup, so only one pool extension
    /// is in flight at a time.
    /// </summary>
    private bool isCreate = false;
    
    /// <summary>
    /// Assigned in Awake from this same GameObject, so it points at this component.
    /// </summary>
    public MC_CardList CardListInstance = null;
    public MC_CardSort CardSortControllerInstance = null;
    public MC_CardSell CardSellDialogControllerInstance = null;

    /// <summary>
    /// Selects the grey-out rules at the end of setup; LIMITBREAK_SELECT also changes pool sizing
    /// and makes Init skip pool creation.
    /// </summary>
    public E_CARD_SCENE eSceneId = E_CARD_SCENE.NONE;  // カード画面のステート
    /// <summary>
    /// Chooses the navigation title in Init, the short-tap handler in _setShortAction and the mode
    /// passed to the detail window.
    /// </summary>
    public CardListType eCardListType = CardListType.CardBook;
    /// <summary>
    /// Child of CardTable; its click forwards to OnRemoveDeckButtonClickEvent and its visibility
    /// follows IsShowRemoveDeckButton.
    /// </summary>
    private GameObject removeDeckButton = null;                         // 編集時デッキから削除ボタン
    private GameObject cardUiTable = null;                              // カードテーブル（非表示用・ジェネレータ）
    /// <summary>
    /// Upper bound shown in the stock label; GetCardMaxStockCount returns -1 when no status row
    /// exists, which renders as "???".
    /// </summary>
    private int stockCardMaxNum = 0;
    private bool isBackButton = false;

    /// <summary>
    /// The footer button handlers call Invoke on these directly, so each must be assigned before
    /// its matching button can be pressed.
    /// </summary>
    public System.Action OnCardSelectOkButtonClickAction;
    public System.Action OnCardSelectClearButtonClickAction;
    public System.Action OnCardSellSelectClearButtonClickAction;
    public System.Action OnCardSellButtonClickAction;
    public System.Action OnDeckMultiSelectOkButtonClickAction;
    #region properties
    private GameObject cardDetailWindow = null;
    private GameObject dragScrollView = null;
    private GameObject noCardDialog = null;
    private GameObject uiTable = null;
    private Scrollbar uiScrollBar = null;
    /// <summary>
    /// Debounce flag for footer buttons: a press clears it and setIsAllowClick sets it back after
    /// 0.5 seconds.
    /// </summary>
    private bool isAllowClick = true;
    /// <summary>
    /// Makes settingObjects run only on the first Init, so footer sprites and static labels are set
    /// up once.
    /// </summary>
    private bool isInit = true;
    /// <summary>
    /// Scroll position saved by OnDestroy and Initialize and written back by
    /// RecoveryScrollBarValue.
    /// </summary>
    private float lastScrollValue = 0;

    /// <summary>
    /// Static, so it is shared by every instance; Init clears it while configuring, Init and setup
    /// set it at their end, and LateUpdate sets it back to true every frame.
    /// </summary>
    public static bool IsAllowTap { get; private set; }
    /// <summary>
    /// Filtered and sorted list built by setup; entry i is bound to CardSpriteComponentList[i].
    /// </summary>
    public List<UserCard> showCardList { get; set; }
    /// <summary>
    /// Source list for the screen; Init loads it with GetUserCardList only when the caller has not
    /// already provided one.
    /// </summary>
    public List<UserCard> ActiveUserCard { get; set; }
    /// <summary>
    /// Pool of card sprites, reused across setup passes; sprites past the last bound card are
    /// deactivated rather than destroyed.
    /// </summary>
    public List<CardSprite> CardSpriteComponentList { get; private set; }
    /// <summary>
    /// Order matters: a card's position in this list is passed to SetCheckedMark as its selection
    /// number.
    /// </summary>
    public List<CardSprite> SelectedCardSpriteComponentList { get; private set; }

    /// <summary>
    /// The value -1 makes isUsedDeck treat membership in any deck as used; any other value
    /// restricts the check to that deck.
    /// </summary>
    public int SelectedDeckId { get; set; }
    //-------------------------------------------------
    // マーク画像
    //-------------------------------------------------
    public Sprite NewMark { get; set; }
    /// <summary>
    /// Mark sprites are loaded by loadCardModelAsset only while still null, so a caller may assign
    /// its own before Start.
    /// </summary>
    public Sprite UsedInDeckMark { get; set; }
    public Sprite SelectUsedInDeckMark { get; set; }
    public Sprite FavoriteMark { get; set; }
    public Sprite CheckedMark { get; set; }

    //-------------------------------------------------
    // シーンフッター
    //-------------------------------------------------
    public GameObject StockCardNumLabelsObject = null;
    /// <summary>
    /// Resolved in Awake from the "Text" child of StockCardNumLabelsObject; when it is missing,
    /// SetStockCardNumLabelText does nothing.
    /// </summary>
    private Text stockCardNumLabel = null;

    public GameObject CardInfoFooter = null;
    public GameObject CardSelectFooter = null;
    /// <summary>
    /// The footer value labels are static and assigned in settingObjects, so the last instance to
    /// run it owns them; each setter skips a null label.
    /// </summary>
    private static Text cardSelectExpenseValueLabel = null;
    private static Text cardSelectGetExpValueLabel = null;
    public GameObject CardSellFooter = null;
    private static Text cardSellPriceValueLabel = null;
    private static Text cardSellSelectValueLabel = null;
    public GameObject DeckMultiSelectFooter = null;
    private static Text deckMultiSelectLabel = null;

    /// <summary>
    /// Card being replaced during deck editing: setup keeps it in the list, and
    /// setupCardSpriteComponent shows it with the select mark and blocks selecting it.
    /// </summary>
    public UserCard SelectedCardInDeck { get; set; }
    /// <summary>
    /// Card ids that setup converts into selections once, then sets back to null.
    /// </summary>
    public List<int> SelectedCardIdsInDeck { get; set; }
    /// <summary>
    /// Target card passed to CalcMixExp when the select footer computes gained experience.
    /// </summary>
    public UserCard SelectedCardInStrengthen { get; set; }
    /// <summary>
    /// Selection cap used by SelectCardTapEvent and CheckGrayOutCardToSelectLimit.
    /// </summary>
    public int SelectedCardMaxCount { get; set; }
    public UnityEngine.Events.UnityAction<GameObject> OnCardShortTapEvent { private get; set; }
    public UnityEngine.Events.UnityAction<GameObject> OnCardLongTapEvent { private get; set; }
    /// <summary>
    /// Invoked by onRemoveDeckButtonClickEvent only when non-null.
    /// </summary>
    public System.Action OnRemoveDeckButtonClickEvent { get; set; }


    /// <summary>
    /// Found lazily by checkUiScrollView through a scene-wide name search.
    /// </summary>
    public ScrollRect UiScrollView { get; private set; }

    // リスト表示切替用
    public bool IsShowSelectedDeckMark { get; set; }
    public bool IsShowUsedDeckMark { get; set; }
    /// <summary>
    /// Turns on AllowCardCost bookkeeping in the select and clear methods and the cost grey-out in
    /// setup.
    /// </summary>
    public bool IsCostCheck { get; set; }
    public bool IsShowRemoveDeckButton { get; set; }
    public bool IsGrayOutCardToSelectLimit { get; set; }                // 選択上限を達したら畳みカードをすべてグレーアウトする
    public bool DenySelectFavoriteCards { get; set; }                   // お気に入り登録済みカードの選択を禁止する
    public bool DenySelectUsedDeckCards { get; set; }                   // デッキ編集中の切替や、合成用素材選択時に使用されているカードの選択を禁止する

    // シーンフッターの表示切替用
    public bool IsShowStockCardNumHeader { get; set; }
    public bool IsShowCardBookHeader { get; set; }
    public bool IsShowCardInfoFooter { get; set; }
    public bool IsShowCardSelectFooter { get; set; }
    public bool IsShowCardSellFooter { get; set; }
    public bool IsShowDeckMultiSelectFooter { get; set; }

    /// <summary>
    /// Remaining cost budget; for example a budget of 10 minus a selected card of cost 4 leaves 6,
    /// and unselected cards costing more than 6 are then greyed by CheckCostGrayOut.
    /// </summary>
    public int AllowCardCost { get; set; }

    /// <summary>
    /// When true, Init clears the selection (unless IsTempMoveScene) and setupCardSpriteComponent
    /// resets IsSelected on each card it configures.
    /// </summary>
    public bool IsClearSelectCards { get; set; }
    public string ListType { get; set; }
    public bool InitializeTapArea { get; set; }
    /// <summary>
    /// Recomputed by CheckGrayOutCardToSelectLimit as "selected count equals SelectedCardMaxCount";
    /// it also remembers the previous state for that method's next call.
    /// </summary>
    public bool IsSelectCardLimit { get; set; }

    //画面遷移でアクティブ切り替えだけする場合に使用
    public bool IsTempMoveScene { get; set; }                           // カードの詳細画面表示などに利用

    // カードディテール有効フラグ
    public bool IsShowCardDetailFavoriteButton { get; set; }


    #endregion

    //-------------------------------------------------
    // 初期化系
    // OnDestroyが自動的に呼ばれるのでここで定義しない
    //-------------------------------------------------
    /// <summary>
    /// awake
    /// </summary>
    private void Awake()
    {
        // Resolved in Awake, before Start, so the stock label can be written by Init.
        if (StockCardNumLabelsObject != null)
        {
            var txtObject = StockCardNumLabelsObject.gameObject.transform.FindChild(StockCardNumLabelObjectName);
            if (txtObject != null)
            {
                stockCardNumLabel = txtObject.GetComponent<Text>();
            }
        }
        // The sort and sell components must live on this same GameObject; Start and setup call
        // them without null checks.
        CardListInstance = gameObject.GetComponent<MC_CardList>();
        CardSortControllerInstance = gameObject.GetComponent<MC_CardSort>();
        CardSellDialogControllerInstance = gameObject.GetComponent<MC_CardSell>();

        // GameObject.Find only returns active objects, so CardTable must be active here;
        // instantiateMemberVariable relies on this reference.
        CardTableObj = GameObject.Find("CardTable");
    }

	// Use this for initialization
    public void Start()
    {
        // Paired with the hide call at the end of Start, bracketing the whole setup.
        MC_IconConnect.getInstance.draw();
        AssetBundle bundle_ = AssetBundleMng.getInstance.getAssetBundle(UIAssetPath);
        // instantiateMemberVariable, called next, creates the sprite lists and must run before
        // anything reads CardSpriteComponentList.
        Sprite buttonResource_ = null;

		// 変数初期化
		instantiateMemberVariable();

        // 所持カードがありません
        var noCardDialog = this.gameObject.transform.FindChild("CardList").transform.FindChild("NoCardDialog").gameObject;
        if (noCardDialog != null)
        {
            setLabelText(noCardDialog, MC_CommonText.getInstance.Get("Message_NoCard"));
        }

        // カードリストスクロールバー
        CardListScrollbarObj = this.gameObject.transform.FindChild("CardList").transform.FindChild("Mask").transform.FindChild("CardListScroll View").transform.FindChild("CardListScrollbar").gameObject;

        //-------------------------------------------------
        // 編集時のボタン
        //-------------------------------------------------
        removeDeckButton = this.gameObject.transform.FindChild("CardList").transform.FindChild("Mask").transform.FindChild("CardListScroll View").transform.FindChild("CardTable").transform.FindChild("RemoveDeckButton").gameObject;

        if (removeDeckButton != null)
        {
            // イベントを設定
            removeDeckButton.GetComponent<Button>().onClick.RemoveAllListeners();
            UnityEngine.Events.UnityAction removeDeckListener = () => this.onRemoveDeckButtonClickEvent(removeDeckButton);
            removeDeckButton.GetComponent<Button>().onClick.AddListener(removeDeckListener);

            // 画像設定
            buttonResource_ = bundle_.LoadAsset<Sprite>(string.Format("{0}.png", MC_CardList.ResourceName.RemoveDeckButtonFile));
            removeDeckButton.GetComponent<Image>().sprite = buttonResource_;
            // Starts hidden; Init shows it only when IsShowRemoveDeckButton is set and cards
            // exist.
            removeDeckButton.SetActive(false);

        }
        cardUiTable = this.gameObject.transform.FindChild("CardList").transform.FindChild("Mask").transform.FindChild("CardListScroll View").transform.FindChild("CardTable").gameObject;

		// After the user confirms sort options, the callback reruns setup with the new filter and
		// sort settings.
		this.CardSortControllerInstance.Init();
        this.CardSortControllerInstance.OnOkButtonClickCallBackAction = () =>
        {
            this.StartCoroutine(this.setup());
        };

        // カード売却ダイアログを初期化
        if (this.IsShowCardSellFooter)
        {
            this.CardSellDialogControllerInstance.Init();
        }
        else
        {
            if (GameObject.Find("CardSellConfirmDialog") != null)
            {
                GameObject.Find("CardSellConfirmDialog").SetActive(false);
            }
        }

        // カードフッター関連群のボタン・ラベルデザイン関連設定
		loadCardModelAsset();

        // Runs after loadCardModelAsset so the mark sprites exist before any card is configured.
        Init();
        MC_IconConnect.getInstance.hide();
    }

    public void Init()
    {
        // Taps stay blocked while Init reconfigures the screen; they are released at its end.
        isAllowClick = true;
        IsAllowTap = false;
        // Sets the navigation title from the list type; both edit-deck types share one title, both
        // select types share Title_CardSelect, and unknown types leave the title as it was.
        switch (this.eCardListType)
        {
            case CardListType.CardStrengthen:
                this.gameObject.transform.FindChild("NavigationBar").transform.FindChild(StockCardNumLabelObjectName).GetComponent<UnityEngine.UI.Text>().text = MC_CommonText.getInstance.Get("Title_CardStrengthen");
                break;
            case CardListType.CardStrengthenSelect:
                this.gameObject.transform.FindChild("NavigationBar").transform.FindChild(StockCardNumLabelObjectName).GetComponent<UnityEngine.UI.Text>().text = MC_CommonText.getInstance.Get("Title_CardSelect");
                break;
            case CardListType.CardLimitBreak:
                this.gameObject.transform.FindChild("NavigationBar").transform.FindChild(StockCardNumLabelObjectName).GetComponent<UnityEngine.UI.Text>().text = MC_CommonText.getInstance.Get("Title_CardLimitBreak");
                break;
            case CardListType.CardLimitBreakSelect:
                this.gameObject.transform.FindChild("NavigationBar").transform.FindChild(StockCardNumLabelObjectName).GetComponent<UnityEngine.UI.Text>().text = MC_CommonText.getInstance.Get("Title_CardSelect");
                break;
            case CardListType.CardSell:
                this.gameObject.transform.FindChild("NavigationBar").transform.FindChild(StockCardNumLabelObjectName).GetComponent<UnityEngine.UI.Text>().text = MC_CommonText.getInstance.Get("Title_CardSell");
                break;
            case CardListType.CardBook:
                this.gameObject.transform.FindChild("NavigationBar").transform.FindChild(StockCardNumLabelObjectName).GetComponent<UnityEngine.UI.Text>().text = MC_CommonText.getInstance.Get("Title_CardBook");
                break;
            case CardListType.CardBox:
                this.gameObject.transform.FindChild("NavigationBar").transform.FindChild(StockCardNumLabelObjectName).GetComponent<UnityEngine.UI.Text>().text = MC_CommonText.getInstance.Get("Title_CardBox");
                break;
            case CardListType.EditDeck:
            case CardListType.EditDeckMulti:
                this.gameObject.transform.FindChild("NavigationBar").transform.FindChild(StockCardNumLabelObjectName).GetComponent<UnityEngine.UI.Text>().text = MC_CommonText.getInstance.Get("Title_EditDeck");
                break;
            default:
                break;
        }
        

        isBackButton = false;

        // Each checker finds and caches its scene object only if it is not already cached; the
        // boolean results are ignored here.
        checkUiScrollView();
        checkNoCardDialog();
        checkCardDetailWindow();
        checkDragScrollView();
        checkUiTable();
        checkUiScrollBar();

        AssetBundle bundle_ = AssetBundleMng.getInstance.getAssetBundle(UIAssetPath);

        // The stock label background is reloaded on every Init; StockCardNumLabelsObject must be
        // assigned or this throws.
        Sprite numBg_ = bundle_.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.StockCardNumBackground));
        StockCardNumLabelsObject.GetComponent<Image>().sprite = numBg_;

        // Footer sprites and static labels are set only on the first Init.
        if (isInit)
        {
            settingObjects();
            isInit = false;
        }

        // Looked up by path on every Init, replacing any inspector value.
        this.CardInfoFooter = this.gameObject.transform.FindChild("SceneFooter").transform.FindChild("CardInfoFooter").gameObject;

        // All footers start off; the flag checks below turn the requested ones back on.
        TurnOffCardInfoFooter();
        TurnOffCardSelectFooter();
        TurnOffCardSellFooter();

        //照会など毎回出ると鬱陶しいのでソートは隠しておく
        gameObject.GetComponent<MC_CardSort>().HideCardSortWindow();

        // Runs before the selection is possibly cleared below; ClearSelectedCards runs this check
        // again afterwards.
        CheckGrayOutCardToSelectLimit();

        // デッキ編集時の色替え・非表示設定
        if (this.IsShowSelectedDeckMark == false)
        {
            // Without the selected-deck mark, no card is treated as the one being replaced.
            SelectedCardInDeck = null;
        }

        // カード選択・強化設定
        if (this.IsShowCardSelectFooter == false)
        {
            // Outside the select footer there is no strengthen target.
            SelectedCardInStrengthen = null;
        }

        // Either header uses the stock label; the max is only fetched for the stock header, and
        // setup later rewrites the text from showCardList.
        if (this.IsShowStockCardNumHeader || this.IsShowCardBookHeader)
        {
            TurnOnStockCardNumLabel();
            SetScrollViewTopAnchor(this.StockCardNumLabelsObject);
            if (this.IsShowStockCardNumHeader == true)
            {
                stockCardMaxNum = this.GetCardMaxStockCount();
            }
            if (this.ActiveUserCard == null)
            {
                // Loaded only when the caller has not supplied a list.
                this.ActiveUserCard = GetUserCardList();
            }
            // With 42 cards and a maximum of 100 this shows 42 against 100; when no status row
            // exists the maximum is -1 and shows as "???".
            SetStockCardNumLabelText(this.ActiveUserCard.Count, this.stockCardMaxNum);
        }
        else
        {
            TurnOffStockCardNumLabel();
        }

        if (this.IsShowCardInfoFooter == true)
        {
            TurnOnCardInfoFooter();
            SetScrollViewBottomAnchor(this.CardInfoFooter);
        }
        else
        {
            TurnOffCardInfoFooter();
        }

        if (this.IsShowCardSelectFooter == true)
        {
            TurnOnCardSelectFooter();
            SetScrollViewBottomAnchor(this.CardSelectFooter);
        }
        else
        {
            TurnOffCardSelectFooter();
        }

        if (this.IsShowCardSellFooter == true)
        {
            TurnOnCardSellFooter();
            SetScrollViewBottomAnchor(this.CardSellFooter);
        }
        else
        {
            TurnOffCardSellFooter();
        }

        if (IsShowDeckMultiSelectFooter == true)
        {
            TurnOnDeckMultiSelectFooter();
        }
        else
        {
            TurnOffDeckMultiSelectFooter();
        }
        
        // Returning from the detail view (IsTempMoveScene) keeps the selection; otherwise
        // IsClearSelectCards wipes it.
        if ((IsClearSelectCards == true) && (this.IsTempMoveScene == false))
        {
            ClearSelectedCards();
        }

        if (this.eSceneId != E_CARD_SCENE.LIMITBREAK_SELECT)
        {
            // LIMITBREAK_SELECT does not grow the pool here.
            CreateActiveCardComponent(this.ActiveUserCard, InitCreateCardCount);
        }
        // カードが一枚もない場合「所持カードなし」を表示
        if (this.CardSpriteComponentList == null || this.CardSpriteComponentList.Count == 0)
        {
            // Decided by the number of pooled sprites, which after CreateActiveCardComponent
            // tracks the card count rounded up to a multiple of five.
            ShowNoCardDialog();
        }
        else
        {
            // Applies the stored sort, then writes its label into the OptionButton text.
            this.CardSortControllerInstance.SetSort();
            var cardSortButtonText = MC_CommonText.getInstance.Get("SortButtonText", 
                                                                   MC_CardSort.GetCardSortLabelText(this.CardSortControllerInstance.SelectedSortType));
            this.gameObject.transform.FindChild("NavigationBar").transform.FindChild("OptionButton").transform.FindChild(StockCardNumLabelObjectName).GetComponent<UnityEngine.UI.Text>().text = cardSortButtonText;
            HideNoCardDialog();
            if (this.IsShowRemoveDeckButton == true)
            {
                this.removeDeckButton.SetActive(true);
            }

            // Together with the line above, the button ends up active exactly when
            // IsShowRemoveDeckButton is true.
            this.removeDeckButton.SetActive(this.IsShowRemoveDeckButton);
        }

        // Consumed here, so only the Init right after a detail visit skips the selection clear.
        this.IsTempMoveScene = false;

        IsAllowTap = true;
    }

    private void Update()
    {
    }

    /// <summary>
    /// 破棄判定
    /// </summary>
    private void OnDestroy()
    {
        // メモリ解放
        disposeMemberVariable();

        //カードリストを表示していたスクロールバーの位置を記憶
        if(uiScrollBar != null)
        {
            // Remembered so a later screen can restore the scroll position through
            // RecoveryScrollBarValue.
            lastScrollValue = uiScrollBar.value;
        }

        // The pending deck ids are dropped so they are not applied to a later list.
        SelectedCardIdsInDeck = null;

        if (this.IsShowCardInfoFooter == true)
        {
            TurnOffCardInfoFooter();
        }

        if (this.IsShowCardSelectFooter == true)
        {
            TurnOffCardSelectFooter();
        }

        if (this.IsShowCardSellFooter == true)
        {
            TurnOffCardSellFooter();
        }

        if (this.IsShowDeckMultiSelectFooter == true)
        {
            TurnOffDeckMultiSelectFooter();
        }

        
    }

    /// <summary>
    /// Releases taps at the end of every frame, so IsAllowTap stays false for at most one frame
    /// after anything clears it.
    /// </summary>
    private void LateUpdate()
    {
        if (IsAllowTap == false)
        {
            IsAllowTap = true;
        }
    }

    /// <summary>
    /// Resets the list to a neutral state: every display flag false, the selection empty and the
    /// footer values zeroed.
    /// </summary>
    public void Initialize()
    {
        // リスト表示切替用
        IsShowSelectedDeckMark = false;
        IsShowUsedDeckMark = false;
        IsCostCheck = false;
        IsShowRemoveDeckButton = false;
        IsGrayOutCardToSelectLimit = false;
        DenySelectFavoriteCards = false;
        DenySelectUsedDeckCards = false;

        // シーンフッターの表示切替用
        IsShowStockCardNumHeader = false;
        IsShowCardBookHeader = false;
        IsShowCardInfoFooter = false;
        IsShowCardSelectFooter = false;
        IsShowCardSellFooter = false;
        IsShowDeckMultiSelectFooter = false;

        // IsCostCheck is already false here, so clearing does not credit card costs back to
        // AllowCardCost.
        ClearSelectedCards();

        // With mixGold 0 the expense becomes 0; the experience is computed from
        // SelectedCardInStrengthen and the now empty selection.
        SetCardSelectFooterLabel(0);
        // Reads SelectedCardSpriteComponentList, so it requires that list to be non-null.
        SetCardSellFooterLabel();

        //カードリストを表示していたスクロールバーの位置を記憶
        if (uiScrollBar != null)
        {
            // The scroll position is saved again so a return to the list can restore it.
            lastScrollValue = uiScrollBar.value;
        }

        SelectedCardIdsInDeck = null;

        if (this.IsShowCardInfoFooter == true)
        {
            TurnOffCardInfoFooter();
        }

        if (this.IsShowCardSelectFooter == true)
        {
            TurnOffCardSelectFooter();
        }

        if (this.IsShowCardSellFooter == true)
        {
            TurnOffCardSellFooter();
        }

        if (this.IsShowDeckMultiSelectFooter == true)
        {
            TurnOffDeckMultiSelectFooter();
        }
    }

	//-------------------------------------------------
	/// <summary>
	/// インスペクタから表示非表示設定が可能なゲームオブジェクト
	/// </summary>
	//-------------------------------------------------
	public void SetActive(bool isActive)
	{
		// The list is moved instead of deactivated, so its components keep running; x 2000 puts it
		// off screen and x 0 brings it back, each over 0.2 seconds.
		if (isActive)
		{
			iTween.MoveTo( gameObject, new Vector3(0, 0, 0), 0.2f);
		}
		else
		{
			iTween.MoveTo( gameObject, new Vector3(2000, 0, 0), 0.2f);
		}
	}
    
    /// <summary>
    /// 画面セットアップ
    /// </summary>
    /// <returns></returns>
    public IEnumerator setup()
    {
        #region 表示カードの・ソート、フィルター、並び替え、生成 処理
        // Paired with the hide call at the end of setup.
        Singleton<MC_IconConnect>.getInstance.draw();

        // Filter and sort settings are read once, so a change made while setup runs applies only
        // to the next pass.
        CharacterType[] cardTypeFilters_ = CardSortControllerInstance.selectedCardTypes;
        MC_CardSort.CardSortType sortType_ = CardSortControllerInstance.SelectedSortType;
        MC_CardSort.SortOrder sortOrderType_ = CardSortControllerInstance.SelectedSortOrder;

        // Ends up one past the last bound index; every pooled sprite at or after it is cleared and
        // hidden.
        int idxFocus_ = 0;
        Dictionary<int, UserCard> selectCards_ = null;
        Dictionary<int, CardSprite> reselectCards_ = null;

        // When a selection exists, the selected cards are remembered by Id, the selection is
        // cleared, the pool grows to CARD_MAX and setup runs again; the inner pass sees an empty
        // selection, so it does not recurse further.
        if ((this.SelectedCardSpriteComponentList != null) && (this.SelectedCardSpriteComponentList.Count > 0))  // カード選択シーンなどはこっち
        {
            selectCards_ = new Dictionary<int, UserCard>();
            reselectCards_ = new Dictionary<int, CardSprite>();
            for (int idx = 0; idx < this.SelectedCardSpriteComponentList.Count; ++idx)
            {
                // Both maps are keyed by card Id, so a card listed twice is remembered once; for
                // selected Ids 7 and 9, selectCards_ holds both cards and reselectCards_ maps 7
                // and 9 to null until their sprites are found.
                if (!selectCards_.ContainsKey(this.SelectedCardSpriteComponentList[idx].CardData.Id))
                {
                    selectCards_.Add(this.SelectedCardSpriteComponentList[idx].CardData.Id, this.SelectedCardSpriteComponentList[idx].CardData);
                }
                if (!reselectCards_.ContainsKey(this.SelectedCardSpriteComponentList[idx].CardData.Id))
                {
                    reselectCards_.Add(this.SelectedCardSpriteComponentList[idx].CardData.Id, null);
                }
            }
            this.ClearSelectedCards();
            // Reads the first status row, so at least one U_STATUS row must exist.
            List<U_STATUS> listStatus_ = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>();
            int cardMax = listStatus_[0].CARD_MAX;

            this.CreateActiveCardComponent(this.ActiveUserCard, cardMax);
            // Waits for the inner pass to finish binding before this pass continues.
            yield return this.StartCoroutine(this.setup());
        }

        //デッキ編集での合成
        if (this.SelectedCardIdsInDeck != null)
        {
            // Deck ids are merged into the same two maps so both selection sources are restored
            // identically.
            if(selectCards_ == null)
            {
                selectCards_ = new Dictionary<int, UserCard>();
            }

            if(reselectCards_ == null)
            {
                reselectCards_ = new Dictionary<int, CardSprite>();
            }

            UserCard card_;

            for (int idx = 0; idx < this.SelectedCardIdsInDeck.Count; idx++)
            {

                // Ids that are not in ActiveUserCard are skipped.
                card_ = this.ActiveUserCard.Find(cardData => cardData != null 
                                                && cardData.Id == this.SelectedCardIdsInDeck[idx]);
                        
                // The ContainsKey check on selectCards_ also guards reselectCards_, because both
                // maps always receive the same keys.
                if ((null != card_) && (!selectCards_.ContainsKey(card_.Id)))
                {
                    selectCards_.Add(card_.Id, card_);
                    reselectCards_.Add(card_.Id, null);
                }

                
            }
            
            this.SelectedCardIdsInDeck = null;

        }
        #endregion

        #region ソート、フィルター処理
        // With a null filter array the result is ActiveUserCard itself, so the Adds below then
        // append to it.
        this.showCardList = this.ApplyCardTypeFilter(this.ActiveUserCard, cardTypeFilters_);
        #endregion

        // そもそもカード一覧にない物でも選択中カードに含まれていたら新たに取得し追加する
        if (selectCards_ != null)
        {
            // Selected cards hidden by the type filter are appended so they stay on screen and
            // keep their selection.
            foreach (int cardId in selectCards_.Keys)
            {
                if (this.showCardList.Exists(obj => obj.Id == cardId) == false)
                {
                    this.showCardList.Add(selectCards_[cardId]);
                }
            }
        }

        // デッキ編集で選択中の場合は判定条件に入れない
        if (this.SelectedCardInDeck != null)
        {
            // The card being replaced in the deck stays listed even when the filter would hide it.
            if (this.showCardList.Find(cardData => cardData.Id == this.SelectedCardInDeck.Id) == null)
            {
                this.showCardList.Add(this.SelectedCardInDeck);
            }
        }

		// フッターのカード所持数（残りストック数）
        if (this.IsShowCardBookHeader == true)
        {
            // Card book header shows owned entries over total entries, for example 12 owned out of
            // 30.
            this.SetStockCardNumLabelText(this.showCardList.FindAll(cardData => cardData.OwnType == MC_Def.CardOwnType.Owned).Count,
                                          this.showCardList.Count);
        }
        else if (this.IsShowStockCardNumHeader == true)
        {
            // Stock header shows the listed count against the owned maximum.
            this.SetStockCardNumLabelText(this.showCardList.Count, this.stockCardMaxNum);
        }
        // Sorting happens after the appends, so re-added cards take their sorted positions.
        this.showCardList = this.gameObject.GetComponent<MC_CardSort>().SortCardList(this.showCardList, 
                                                                                     sortType_, 
                                                                                     sortOrderType_);

        // カードを表示する
        int loopCnt_ = 0;
        // Binds showCardList[i] to pooled sprite i; entries beyond the pool size are left unbound.
        for ( ; loopCnt_ < this.showCardList.Count; loopCnt_++)
        {
            if (reselectCards_ != null)
            {
                // A selected card's sprite is recorded and flagged now; setCardSelectMark later
                // puts it back into the selection list.
                if (reselectCards_.ContainsKey(this.showCardList[loopCnt_].Id) == true)
                {
                    if (this.CardSpriteComponentList.Count > loopCnt_)
                    {
                        reselectCards_[this.showCardList[loopCnt_].Id] = this.CardSpriteComponentList[loopCnt_];
                        this.CardSpriteComponentList[loopCnt_].IsSelected = true;
                    }
                }
            }

            // The guard matters because the list can hold more cards than pooled sprites.
            if (loopCnt_ < this.CardSpriteComponentList.Count)
            {
                // カードGameObject取得
                GameObject cardObj_ = this.CardSpriteComponentList[loopCnt_].gameObject;

                // カードを表示する
                cardObj_.SetActive(true);
                this.CardSpriteComponentList[loopCnt_].CardSize = MC_Def.CardSpriteSize.Small;

                // カードスプライト設定
                AssetBundle bundle_ = AssetBundleMng.getInstance.getAssetBundle((showCardList[loopCnt_].AssetPath + "_S").ToLower());
              
                Sprite sprite_ = null;
                // 所持していないカードは表示しない
                if(eCardListType == MC_CardList.CardListType.CardBook)
                {
                    // In the card book, owned cards get their art and long press, while unowned
                    // ones show the secret image, ignore interaction and refuse long press.
                    if (showCardList[loopCnt_].OwnType != MC_Def.CardOwnType.Unowned)
                    {
                        // AssetName must be numeric text, otherwise int.Parse throws a
                        // FormatException.
                        cardObj_.GetComponent<MC_Card>().setup(MC_Def.E_CARD_TYPE.CARD_S, int.Parse(showCardList[loopCnt_].AssetName));
                        // カードの長押しを許可
                        cardObj_.GetComponent<LongPress>().enabled = true;
                    }
                    else
                    {
                        bundle_ = AssetBundleMng.getInstance.getAssetBundle(UIAssetPath);
                        sprite_ = bundle_.LoadAsset<Sprite>(string.Format("{0}.png", MC_CardList.ResourceName.CardBoxSecret));
                        cardObj_.GetComponent<Image>().sprite = sprite_;

                        cardObj_.GetComponent<CardSprite>().interactable = false;
                        // カードの長押しを拒否
                        cardObj_.GetComponent<LongPress>().enabled = false;
                        Image card_ = cardObj_.GetComponent<Image>();
                        card_.color = new Color(cardObj_.GetComponent<Image>().color.r, cardObj_.GetComponent<Image>().color.g, cardObj_.GetComponent<Image>().color.b, 255f);
                    }
                }
                else
                {
                    cardObj_.GetComponent<MC_Card>().setup(MC_Def.E_CARD_TYPE.CARD_S, int.Parse(showCardList[loopCnt_].AssetName));
                }

                // Binding the data before setupCardSpriteComponent matters, because that method
                // reads CardData.
                this.CardSpriteComponentList[loopCnt_].SetCardData(showCardList[loopCnt_]);
                this.CardSpriteComponentList[loopCnt_].SetEnabled(true);

                // カード詳細画面に遷移する為のリスナー（Enable true & ScrollRect の OnDrag 対応）
                _setShortAction(cardObj_);
                // Both listener setters clear old listeners first, so rebinding a reused sprite
                // does not stack handlers.
                _setLongPressAction(cardObj_);

                // 各カードスプライトのアクション設定
                this.setupCardSpriteComponent(this.CardSpriteComponentList[loopCnt_]);
            }

            idxFocus_ = loopCnt_ + 1;
        }

        // Sprites past the last bound card lose their data and are deactivated, keeping the pool
        // for later passes.
        for (int idx = 0; idx < this.CardSpriteComponentList.Count; idx++)
        {
            // カードスプライトがカード数以下なら非表示とする
            if (idx >= idxFocus_)
            {
                this.CardSpriteComponentList[idx].SetCardData(null);
                this.CardSpriteComponentList[idx].SetEnabled(false);
                this.CardSpriteComponentList[idx].gameObject.SetActive(false);
            }
        }

        // Reselection adds each card again to the selection list and, with IsCostCheck, debits its
        // cost again after ClearSelectedCards credited it; selection numbers follow the order
        // reselectCards_ yields its values.
        if (reselectCards_ != null)
        {
            foreach (CardSprite card in reselectCards_.Values)
            {
                // A value is still null when its card landed beyond the pool size, so that card is
                // not reselected.
                if (card != null)
                {
                    this.setCardSelectMark(card);
                }
            }
        }

        // ループ用配列を空にする
        reselectCards_ = null;
        selectCards_ = null;

        #region グレーアウト、色替え処理
        // Uses the rebuilt selection to grey out or release cards against the selection cap.
        this.CheckGrayOutCardToSelectLimit();

        // コストグレーアウト処理
        if (this.IsCostCheck)
        {
            // setupCardSpriteComponent blocks over-budget cards without greying them; this pass
            // applies the grey-out.
            this.CheckCostGrayOut();
        }

        // ソートボタンのラベルを上書きする
        var cardSortButtonText = MC_CommonText.getInstance.Get("SortButtonText",
                                                                MC_CardSort.GetCardSortLabelText(this.CardSortControllerInstance.SelectedSortType));
        this.gameObject.transform.FindChild("NavigationBar").transform.FindChild("OptionButton").transform.FindChild(StockCardNumLabelObjectName).GetComponent<UnityEngine.UI.Text>().text = cardSortButtonText;

        // Card labels follow the current sort type; the remove button is passed, and therefore
        // activated, only when it should be shown.
        if (this.IsShowRemoveDeckButton == false)
        {
            this.SetCardSpriteComponents(this.CardSpriteComponentList.ToArray(), null, this.gameObject.GetComponent<MC_CardSort>().GetCardViewLabelType(this.gameObject.GetComponent<MC_CardSort>().SelectedSortType));
        }
        else
        {
            this.SetCardSpriteComponents(this.CardSpriteComponentList.ToArray(), this.removeDeckButton, this.gameObject.GetComponent<MC_CardSort>().GetCardViewLabelType(this.gameObject.GetComponent<MC_CardSort>().SelectedSortType));
        }
        // カードリストシーンの場合の処理
        if (this.eSceneId == E_CARD_SCENE.STRENGTHEN)
        {
            // In the strengthen scene every card whose category is not Normal is greyed and cannot
            // be selected.
            for (int index_ = 0; index_ < this.CardSpriteComponentList.Count; index_++)
            {
                if (this.CardSpriteComponentList[index_].CardData != null
                    && this.CardSpriteComponentList[index_].CardData.Category !=
                    MC_CardList.CardCategory.Normal)
                {
                    this.CardSpriteComponentList[index_].SetEnabled(false);
                    this.CardSpriteComponentList[index_].gameObject.GetComponent<MC_Card>().setGrayout(true);
                    this.CardSpriteComponentList[index_].AllowSelect = false;
                }
            }
        }
        else if (this.eSceneId == E_CARD_SCENE.LIMITBREAK)
        {
            // Counts, over bound sprites only, LimitBreak-category cards per rarity and copies per
            // CardId to tell whether any material exists for each card.
            var cardIdCount = new Dictionary<int, int>();
            // Sized by CardRarity.MAX (9), so every rarity value from 0 to 8 has a slot.
            var limitBreakRareCount = new int[(int)MC_CardList.CardRarity.MAX];
            for (int index_ = 0; index_ < this.CardSpriteComponentList.Count; index_ += 1)
            {
                if (this.CardSpriteComponentList[index_].CardData != null)
                {
                    if (this.CardSpriteComponentList[index_].CardData.Category == MC_CardList.CardCategory.LimitBreak)
                    {
                        limitBreakRareCount[(int)this.CardSpriteComponentList[index_].CardData.Rarity] += 1;
                    }
                    var cardId = this.CardSpriteComponentList[index_].CardData.CardId;
                    if (!cardIdCount.ContainsKey(cardId))
                    {
                        cardIdCount.Add(cardId, 1);
                    }
                    else
                    {
                        cardIdCount[cardId] += 1;
                    }
                }
            }
            for (int index_ = 0; index_ < this.CardSpriteComponentList.Count; index_ += 1)
            {
                if (this.CardSpriteComponentList[index_].CardData == null)
                {
                    continue;
                }

                var cardId = this.CardSpriteComponentList[index_].CardData.CardId;
                
                var rare = (int)this.CardSpriteComponentList[index_].CardData.Rarity;

                // A card is disabled if it is not Normal, cannot limit break, is already at its
                // maximum, or has no material: no LimitBreak card of its rarity and no second
                // copy. A lone Rare at break 1 of 3 with no LimitBreak Rare is greyed; a second
                // copy makes its count 2 and enables it.
                if ((0 < this.CardSpriteComponentList[index_].CardData.Category)
                    || (this.CardSpriteComponentList[index_].CardData.MaxLimitBreakCount == 0)
                    || (this.CardSpriteComponentList[index_].CardData.MaxLimitBreakCount <= this.CardSpriteComponentList[index_].CardData.LimitBreakCount)
                    || ((limitBreakRareCount[rare] == 0) && (cardIdCount[cardId] <= 1)))
                {
                    this.CardSpriteComponentList[index_].SetEnabled(false);
                    this.CardSpriteComponentList[index_].gameObject.GetComponent<MC_Card>().setGrayout(true);
                    this.CardSpriteComponentList[index_].AllowSelect = false;
                }
            }
        }
        #endregion

        // Releasing taps and isCreate here lets CreateListCardComponent grow the pool again.
        IsAllowTap = true;
        isCreate = false;

        MC_IconConnect.getInstance.hide();
        yield break;
    }

    /// <summary>
    /// フッター群のボタン・ラベルのデザイン設定
    /// </summary>
    private void settingObjects()
    {
        // Footer buttons and backgrounds get their sprites and texts, and the static value labels
        // are cached for the setters.
        AssetBundle bundle_ = AssetBundleMng.getInstance.getAssetBundle(UIAssetPath);

        // カード選択フッター
        if (this.CardSelectFooter != null)
        {
            // Each footer gets the same OK, Reset and background setup; a null text key only sets
            // the sprite.
            setFooterButton(bundle_, this.CardSelectFooter, "OkButton", ResourceName.UIDialogSButtonYes, "OK");
            setFooterButton(bundle_, this.CardSelectFooter, "ClearButton", ResourceName.UIDialogSButtonNo, "Reset");
            setFooterButton(bundle_, this.CardSelectFooter, "Background", ResourceName.CardFooterBackground, null);

            Transform expense_ = this.CardSelectFooter.transform.FindChild("Expense");
            if (expense_ != null)
            {
                // The returned labels are static, so the setters write to them from any instance.
                cardSelectExpenseValueLabel = setupFooterValueItem(expense_, "ComposeExpense");
            }

            Transform getExp_ = this.CardSelectFooter.transform.FindChild("GetExp");
            if (getExp_ != null)
            {
                cardSelectGetExpValueLabel = setupFooterValueItem(getExp_, "GetExp");
            }
        }

        // カード情報フッター
        if (this.CardInfoFooter != null)
        {
            GameObject label_ = this.CardInfoFooter.transform.FindChild(StockCardNumLabelObjectName).gameObject;
            if (label_ != null)
            {
                cardInfoFooterLabel = label_.GetComponent<Text>();
            }
            setFooterButton(bundle_, this.CardInfoFooter, "Background", ResourceName.CardFooterBackground, null);
        }

        // カード売却フッター
        this.CardSellFooter = GameObject.Find("CardSellFooter");
        // Found by scene name, replacing any inspector value; Find only sees the footer while it
        // is active.
        if (this.CardSellFooter != null)
        {
            setFooterButton(bundle_, this.CardSellFooter, "OkButton", ResourceName.UIDialogSButtonYes, "OK");
            setFooterButton(bundle_, this.CardSellFooter, "ClearButton", ResourceName.UIDialogSButtonNo, "Reset");
            setFooterButton(bundle_, this.CardSellFooter, "Background", ResourceName.CardFooterBackground, null);

            Transform select_ = this.CardSellFooter.transform.FindChild("CardSelect");
            if (select_ != null)
            {
                cardSellSelectValueLabel = setupFooterValueItem(select_, "SelectCnt");
            }

            Transform price_ = this.CardSellFooter.transform.FindChild("CardSellPrice");
            if (price_ != null)
            {
                cardSellPriceValueLabel = setupFooterValueItem(price_, "CardSellPrice");
            }
        }

        // デッキ複数選択フッター
        if (this.DeckMultiSelectFooter != null)
        {
            // The multi-select footer also shows a fixed message in its own label.
            setFooterButton(bundle_, this.DeckMultiSelectFooter, "OkButton", ResourceName.UIDialogSButtonYes, "OK");
            setFooterButton(bundle_, this.DeckMultiSelectFooter, "ClearButton", ResourceName.UIDialogSButtonNo, "Reset");
            setFooterButton(bundle_, this.DeckMultiSelectFooter, "Background", ResourceName.CardFooterBackground, null);

            GameObject label_ = this.DeckMultiSelectFooter.transform.FindChild(StockCardNumLabelObjectName).gameObject;
            if (label_ != null)
            {
                deckMultiSelectLabel = label_.GetComponentInChildren<Text>();
                if (deckMultiSelectLabel != null)
                {
                    deckMultiSelectLabel.text = MC_CommonText.getInstance.Get("Message_Deck_MultiSelectFooter");
                }
            }
        }

        bundle_ = null;
    }

    /// <summary>
    /// フッター内のボタン・背景の画像とラベルを設定する
    /// </summary>
    private void setFooterButton(AssetBundle bundle, GameObject footer, string childName, string spriteFile, string labelKey)
    {
        // Loads "<spriteFile>.png" onto the child's Image and, when a key is given, puts the
        // localised text into its Text child.
        GameObject obj_ = footer.transform.FindChild(childName).gameObject;
        if (obj_ != null)
        {
            obj_.GetComponent<Image>().sprite = bundle.LoadAsset<Sprite>(string.Format("{0}.png", spriteFile));
            if (labelKey != null)
            {
                setLabelText(obj_.transform.FindChild(StockCardNumLabelObjectName).gameObject, MC_CommonText.getInstance.Get(labelKey));
            }
        }
    }

    /// <summary>
    /// フッター内の項目の見出しを設定し、値ラベルを返す
    /// </summary>
    private Text setupFooterValueItem(Transform item, string titleKey)
    {
        // Returns the first Text under the item's "Value" child for later updates and writes the
        // localised title into its "Text" child.
        Text valueLabel_ = null;
        GameObject value_ = item.FindChild("Value").gameObject;
        if (value_ != null)
        {
            valueLabel_ = value_.GetComponentInChildren<Text>();
        }
        setLabelText(item.FindChild(StockCardNumLabelObjectName).gameObject, MC_CommonText.getInstance.Get(titleKey));
        return valueLabel_;
    }

    /// <summary>
    /// スクロール位置に応じてカードを追加生成する
    /// </summary>
    public void CreateListCardComponent()
    {
        // A pool extension is already running until setup clears isCreate.
        if (isCreate)
        {
            return;
        }

        // Target size is the current pool plus InitEnableCardCount, capped at the card count; for
        // 50 sprites and 73 cards the target is 73.
        int createNum_ = this.CardSpriteComponentList.Count + InitEnableCardCount;
        int scrollValue_ = 0;
        if (this.ActiveUserCard.Count < createNum_)
        {
            createNum_ = this.ActiveUserCard.Count;
        }
        // Nothing to do once every card already has a sprite.
        if (this.CardSpriteComponentList.Count >= createNum_)
        {
            return;
        }

        // The scrollbar value is scaled to 0–100 and rounded; the pool grows only while it is
        // below 50, for example 0.3 becomes 30 and triggers growth.
        scrollValue_ = Mathf.RoundToInt(CardListScrollbarObj.GetComponent<Scrollbar>().value * 100f);
        if (scrollValue_ < 50)
        {
            // isCreate stays set until setup ends, blocking further calls meanwhile.
            isCreate = true;
            CreateActiveCardComponent(this.ActiveUserCard, createNum_);
            this.StartCoroutine(this.setup());
            CheckGrayOutCardToSelectLimit();
        }
    }

    /// <summary>
    /// 表示用のカードスプライトを指定数まで生成する
    /// </summary>
    /// <param name="lActiveUserCard"></param>
    /// <param name="createNum"></param>
    public void CreateActiveCardComponent(List<UserCard> lActiveUserCard, int createNum)
    {
        // Paired with the hide call at the end of this method.
        MC_IconConnect.getInstance.draw();
        if (CardTableObj == null)
        {
            CardTableObj = GameObject.Find("CardTable");
        }

        // Counts CardSprite components only on active objects under CardTable; LIMITBREAK_SELECT
        // counts the card list instead.
        int cardCount_ = CardTableObj.GetComponentsInChildren<CardSprite>().Length;
        if (this.eSceneId == E_CARD_SCENE.LIMITBREAK_SELECT)
        {
            cardCount_ = lActiveUserCard.Count;
        }

        this.ActiveUserCard = lActiveUserCard;
        // Creation happens only when the counted sprites do not already exceed the requested
        // number; a null list creates nothing and leaves ActiveUserCard null.
        if ((this.ActiveUserCard != null) && (cardCount_ <= createNum))
        {
            int created_ = (this.CardSpriteComponentList == null) ? 0 : this.CardSpriteComponentList.Count;
            if (this.ActiveUserCard.Count <= createNum)
            {
                createNum = this.ActiveUserCard.Count;
            }

            if (created_ < createNum)
            {
                GameObject cardObj_ = null;
                // 5枚単位で生成する
                for (; created_ < createNum; created_ += 5)
                {
                    // Sprites are made in groups of five, so the pool can overshoot by up to four:
                    // going from 50 to 73 runs five groups and ends at 75.
                    for (int i = 0; i < 5; i++)
                    {
                        cardObj_ = Instantiate<GameObject>(CardPrefabObj);
                        // SetParent keeps world scale by default, which changes local scale under
                        // a scaled canvas, so scale is reset to one.
                        cardObj_.transform.SetParent(CardTableObj.transform);
                        cardObj_.transform.localScale = Vector3.one;
                        this.CardSpriteComponentList.Add(cardObj_.GetComponent<CardSprite>());
                    }
                }
            }
        }

        MC_IconConnect.getInstance.hide();
    }

    /// <summary>
    /// メンバ変数の初期処理を抜き出したもの
    /// </summary>
    private void instantiateMemberVariable()
    {
        // カード生成用プレハブ取得
        CardPrefabObj = (GameObject)Resources.Load("Graphics/Card/Prefab/CardSprite");

        // 選んでいるカードリスト
        this.SelectedCardSpriteComponentList = new List<CardSprite>();
        // Adopts sprites already placed under CardTable into the pool; this relies on CardTableObj
        // found in Awake.
        this.CardSpriteComponentList = new List<CardSprite>();
        CardSprite[] cards = CardTableObj.GetComponentsInChildren<CardSprite>();
        for (int i = 0; i < cards.Length; i++)
        {
            this.CardSpriteComponentList.Add(cards[i]);
        }
        IsTempMoveScene = false;
    }

    //-------------------------------------------------
	/// <summary>
	/// カードモデルのスプライトなど使いまわす素材をあらかじめロードすることによる高速化
	/// </summary>
	//-------------------------------------------------
	private void loadCardModelAsset()
    {
        // Each mark is loaded only while it is still null.
        AssetBundle bundle_ = AssetBundleMng.getInstance.getAssetBundle(MC_CardList.UIAssetPath);
        if (this.NewMark == null)
        {
            this.NewMark = bundle_.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.NewMarkFile));
        }

        if (this.FavoriteMark == null)
        {
            this.FavoriteMark = bundle_.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.FavoriteMarkFile));
        }

        if (this.UsedInDeckMark == null)
        {
            this.UsedInDeckMark = bundle_.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.UsedInDeckMarkFile));
        }

        if (this.SelectUsedInDeckMark == null)
        {
            this.SelectUsedInDeckMark = bundle_.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.SelectUsedInDeckMarkFile));
        }

        if (this.CheckedMark == null)
        {
            this.CheckedMark = bundle_.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.CheckedMarkFile));
        }

        bundle_ = null;
    }

    /// <summary>
	/// 編集時のデッキから削除ボタン
	/// </summary>
    /// <returns></returns>
    private void onRemoveDeckButtonClickEvent(GameObject dummy)
    {
        // The button parameter is ignored; the call only forwards to the optional public event.
        if (this.OnRemoveDeckButtonClickEvent != null)
        {
            this.OnRemoveDeckButtonClickEvent.Invoke();
        }
    }

    /// <summary>
	/// IsAllowTapを指定するフレーム後にOnできるように
	/// </summary>
    /// <returns></returns>
    private IEnumerator SetAllowTap(bool allow)
    {
        // Waits until the end of the current frame before changing the shared tap flag.
        yield return new WaitForEndOfFrame();
        IsAllowTap = allow;
    }

    //-------------------------------------------------
    /// <summary>
    /// ワールド座標からカードスプライトコンポーネントを取得する
    /// </summary>
    /// <param name="worldPos"></param>
    /// <returns></returns>
    //-------------------------------------------------
    private CardSprite getCardSpriteObjectFromPosition(Vector2 worldPos)
    {
        // Physics2D.OverlapPoint returns one collider at the point, or null; a hit without a
        // CardSprite also yields null.
        CardSprite cardSprite = null;
        Collider2D collider2D = Physics2D.OverlapPoint(worldPos);

        if (collider2D != null)
        {
            cardSprite = collider2D.gameObject.GetComponent<CardSprite>();
        }

        return cardSprite;
    }

    /// <summary>
    /// gameobjectの子ordinalにあるTextにテキストを設定
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="text"></param>
    private void setLabelText(GameObject obj, string text)
    {
        // GetComponentInChildren also checks obj itself, so the first Text on it or its children
        // receives the text.
        if (obj != null)
        {
            UnityEngine.UI.Text t = obj.GetComponentInChildren<UnityEngine.UI.Text>();
            if (t != null)
            {
                t.text = text;
            }
        }
    }

    /// <summary>
    /// カード1枚の各設定
    /// </summary>
    /// <param name="cardSpriteComponent"></param>
    public void setupCardSpriteComponent(CardSprite cardSpriteComponent)
    {
        // Unowned cards click silently; every other ownership state plays the OK sound type.
        if (cardSpriteComponent.CardData != null)
        {
            if (cardSpriteComponent.CardData.OwnType == MC_Def.CardOwnType.Unowned)
            {
                cardSpriteComponent.ButtonClickSoundType = MC_CardList.ClickSoundType.None;
            }
            else
            {
                cardSpriteComponent.ButtonClickSoundType = MC_CardList.ClickSoundType.OK;
            }
        }            

        // 選択上限以下または選択上限を無視するなら
        if (this.IsSelectCardLimit == false)
        {
            // 選ぶ時のプラス表示を外す
            cardSpriteComponent.gameObject.GetComponent<MC_Card>().setGrayout(false);

            // カードを選択可能にする
            cardSpriteComponent.AllowSelect = true;
        }

        // The steps run in order and later ones override earlier ones: favourite lock, replacement
        // mark, deck-use lock, then cost lock.
        if (cardSpriteComponent.CardData != null)
        {
            // 「お気に入り」表示
            if (cardSpriteComponent.CardData.Favorite == true)
            {
                cardSpriteComponent.gameObject.GetComponent<MC_Card>().SetFavoriteMark(cardSpriteComponent.gameObject, this.FavoriteMark, true);
                // 選択不可指示下ならグレーアウトさせる
                if (this.DenySelectFavoriteCards == true)
                {
                    cardSpriteComponent.gameObject.GetComponent<MC_Card>().setGrayout(true);
                    cardSpriteComponent.AllowSelect = false;
                }
            }
            else
            {
                cardSpriteComponent.gameObject.GetComponent<MC_Card>().SetFavoriteMark(cardSpriteComponent.gameObject, this.FavoriteMark, false);
            }

            // 編集中のデッキ情報表示する条件下
            if ((this.IsShowSelectedDeckMark == true) && (this.SelectedCardInDeck != null) && (this.SelectedCardInDeck.Id == cardSpriteComponent.CardData.Id))
            {
                // The card being replaced is marked, made unselectable and dropped from the
                // selection.
                cardSpriteComponent.gameObject.GetComponent<MC_Card>().SetSelectUsedInDeckMark(cardSpriteComponent.gameObject, this.SelectUsedInDeckMark, true, true);
                cardSpriteComponent.AllowSelect = false;
                this.unsetCardSelectMark(cardSpriteComponent);
            }
            else
            {
                cardSpriteComponent.gameObject.GetComponent<MC_Card>().SetSelectUsedInDeckMark(cardSpriteComponent.gameObject, this.SelectUsedInDeckMark, false, false);
            }
        }

        // デッキで使用中なら
        if (isUsedDeck(cardSpriteComponent))
        {
            // isUsedDeck reads CardData, so this relies on the sprite being bound, as it is when
            // setup calls it.
            cardSpriteComponent.gameObject.GetComponent<MC_Card>().SetUsedInDeckMark(cardSpriteComponent.gameObject, this.UsedInDeckMark, true);
            // 使用カードを選択不可にしているなら
            if (this.DenySelectUsedDeckCards == true)
            {
                cardSpriteComponent.gameObject.GetComponent<MC_Card>().setGrayout(true);
                cardSpriteComponent.AllowSelect = false;

                unsetCardSelectMark(cardSpriteComponent);
            }
        }
        else
        {
            cardSpriteComponent.gameObject.GetComponent<MC_Card>().SetUsedInDeckMark(cardSpriteComponent.gameObject, this.UsedInDeckMark, false);
        }

        // 合成時、コストグレーアウト処理
        if (cardSpriteComponent.CardData != null)
        {
            // Over-budget unselected cards lose selectability and their check mark here; the grey
            // tint comes from CheckCostGrayOut.
            if ((this.IsCostCheck) && (cardSpriteComponent.IsSelected == false) && (cardSpriteComponent.CardData.Cost > this.AllowCardCost))
            {
                cardSpriteComponent.gameObject.GetComponent<MC_Card>().setGrayout(false);
                cardSpriteComponent.AllowSelect = false;

                unsetCardSelectMark(cardSpriteComponent);
            }
        }

        // Card選択Clear
        if (this.IsClearSelectCards)
        {
            // Only the flag is reset; the card is not removed from SelectedCardSpriteComponentList
            // here.
            cardSpriteComponent.IsSelected = false;
        }
    }

    private IEnumerator updateCardListScrollView()
    {
        // Captured before the frame wait, so the flag's value at call time decides whether the
        // scroll position is restored.
        bool isRecovery = IsTempMoveScene;

        yield return new WaitForEndOfFrame();
        UpdateScrollView();
        if (isRecovery)
        {
            RecoveryScrollBarValue();
        }

        yield break;
    }

    /// <summary>
    /// Builds the key "Title_" plus the list type, for example "Title_CardBox".
    /// </summary>
    private string getCardListTitle(string listType)
    {
        return MC_CommonText.getInstance.Get("Title_" + listType);
    }

    /// <summary>
    /// With SelectedDeckId -1 any positive DeckIdBit counts as used; otherwise the card must also
    /// be in that deck, so a card in deck 1 only is not marked when deck 2 is selected.
    /// </summary>
    private bool isUsedDeck(CardSprite cardSpriteComponent)
    {
        return ((this.IsShowUsedDeckMark == true) && 
            ((this.SelectedDeckId == -1 && cardSpriteComponent.CardData.DeckIdBit > 0) ||
             (this.SelectedDeckId != -1 && cardSpriteComponent.CardData.DeckIdBit > 0 && cardSpriteComponent.CardData.IsExistDeck(this.SelectedDeckId))));
    }

    /// <summary>
	/// カード売却フッター用の値初期化
	/// </summary>
    private void footerValIni()
    {
        // Both sell footer values go back to zero after a clear.
        this.SetCardSellSelectValue(0);
        this.SetCardSellPriceValue(0);
    }

    /// <summary>
	/// 一定時間後にクリック許可を設定する
	/// </summary>
    /// <returns></returns>
    private IEnumerator setIsAllowClick(bool isAllow)
    {
        // Re-enables footer buttons half a second after a press.
        yield return new WaitForSeconds(0.5f);
        this.isAllowClick = isAllow;
    }

    #region チェッカー群
    /// <summary>
    /// Caches the ScrollRect found by name; later calls reuse it without searching.
    /// </summary>
    private bool checkUiScrollView()
    {
        if (this.UiScrollView == null)
        {
            GameObject obj = GameObject.Find("CardListScroll View");
            this.UiScrollView = obj.GetComponent<UnityEngine.UI.ScrollRect>();
        }

        return (this.UiScrollView != null);
    }

    /// <summary>
    /// 「所持カードなし」checker
    /// </summary>
    /// <returns></returns>
    private bool checkNoCardDialog()
    {
        // Found by scene name the first time; the result is cached.
        if (this.noCardDialog == null)
        {
            this.noCardDialog = GameObject.Find("NoCardDialog");
        }

        return (this.noCardDialog != null);
    }

    /// <summary>
    /// カード詳細画面checker
    /// </summary>
    /// <returns></returns>
    private bool checkCardDetailWindow()
    {
        if (this.cardDetailWindow == null)
        {
            // 画面タグが "Prefabオブジェクト名" になっているのでFindする
            this.cardDetailWindow = GameObject.Find("CardDetail");
        }

        return (this.cardDetailWindow != null);
    }
    
    /// <summary>
    /// 画面スクロールオブジェクトchecker
    /// </summary>
    /// <returns></returns>
    private bool checkDragScrollView()
    {
        if (this.dragScrollView == null)
        {
            // シーンにあるDragScrollViewオブジェクトを取得する
            this.dragScrollView = GameObject.Find("DragScrollView");
        }

        return (this.dragScrollView != null);
    }

    /// <summary>
    /// 画面生成カードいるものオブジェchecker
    /// </summary>
    /// <returns></returns>
    private bool checkUiTable()
    {
        // The table is looked up under the scroll view only after the scroll view itself is found.
        if ((this.uiTable == null) && (this.checkUiScrollView()))
        {
            this.uiTable = this.UiScrollView.gameObject.transform.FindChild("CardTable").gameObject;
        }

        return (this.uiTable != null);
    }

    /// <summary>
    /// カードリストスクロールバーchecker
    /// </summary>
    /// <returns></returns>
    private bool checkUiScrollBar()
    {
        if (this.uiScrollBar == null)
        {
            // シーンにあるScrollBarオブジェクトを取得する
            GameObject obj = GameObject.Find("ScrollBar");

            if (obj != null)
            {
                this.uiScrollBar = obj.GetComponent<Scrollbar>();
            }
        }

        return (this.uiScrollBar != null);
    }
    #endregion

    private string getUserCardLabelText(UserCard cardData, CardViewLabelType viewLabelType)
    {
        if (cardData != null)
        {
            // Unowned cards hide every stat as "???", except the book number, which stays visible.
            if (cardData.OwnType == MC_Def.CardOwnType.Unowned && viewLabelType != CardViewLabelType.BookId)
            {
                return "???";
            }

            switch (viewLabelType)
            {
                case CardViewLabelType.Attack:
                    {
                        return cardData.Attack.ToString();
                    }
                case CardViewLabelType.Cost:
                    {
                        return cardData.Cost.ToString();
                    }
                case CardViewLabelType.Defense:
                    {
                        return cardData.Defense.ToString();
                    }
                case CardViewLabelType.Favorite:
                    {
                        return string.Empty;
                    }
                case CardViewLabelType.GotDate:
                    {
                        return string.Empty;
                    }
                case CardViewLabelType.HP:
                    {
                        return cardData.Hp.ToString();
                    }
                case CardViewLabelType.Id:
                    {
                        return "No." + cardData.CardId.ToString();
                    }
                case CardViewLabelType.BookId:
                    {
                        return "No." + cardData.BookId.ToString();
                    }
                case CardViewLabelType.Level:
                    {
                        return "Lv." + cardData.Level.ToString();
                    }
                case CardViewLabelType.Name:
                    {
                        return cardData.Name;
                    }
                case CardViewLabelType.None:
                    {
                        return string.Empty;
                    }
                case CardViewLabelType.Rarity:
                    {
                        return MC_Card.ConvertCardRarity(cardData.Rarity);
                    }
                case CardViewLabelType.Strengthen:
                    {
                        return string.Empty;
                    }
                case CardViewLabelType.Type:
                    {
                        return MC_Card.ConvertCardType(cardData.Type);
                    }
                default:
                    {
                        return string.Empty;
                    }
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// カードに対するデッキ情報を取得する
    /// </summary>
    /// <param name="userCardList"></param>
    private void updateDeckInfo(ref List<UserCard> userCardList)
    {
        // Each deck row marks its card with the deck bit and position, so a card in two decks
        // receives two calls.
        if((userCardList != null) && (userCardList.Count > 0))
        {
            List<U_DECK> list_ = Singleton<MC_LocalData>.getInstance.loadData<U_DECK>();

            if ((list_ != null) && (list_.Count > 0))
            {
                for (int i = 0; i < list_.Count; i++)
                {
                    // Deck rows whose card Id is not in the list are skipped.
                    UserCard targetCard_ = userCardList.Find(obj => obj.Id == list_[i].ID_CARD_ID);

                    if (targetCard_ != null)
                    {
                        targetCard_.SetDeckIdBit(list_[i].DECK_ID);
                        targetCard_.SetDeckOrder(list_[i].DECK_ID, list_[i].DECK_ORDER);

                    }

                }
            }
        }

    }

    /// <summary>
    /// ユーザーが現在所持しているカード一覧を取得する
    /// </summary>
    /// <returns></returns>
    public List<UserCard> GetUserCardList()
    {
        // Builds one UserCard per local card row and then attaches deck membership; an empty or
        // null result from local data gives an empty list.
        List<UserCard> userCardList = new List<UserCard>();

        var userLocalCardList = Singleton<MC_LocalData>.getInstance.loadData<L_CARD>();

        

        if ((userLocalCardList != null) && (userLocalCardList.Count > 0))
        {
            for (int index = 0; index < userLocalCardList.Count; ++index)
            {
                userCardList.Add(new UserCard(userLocalCardList[index]));
            }
        }

        updateDeckInfo(ref userCardList);
        

        return userCardList;
    }

    /// <summary>
    /// ユーザーが現在所持しているカード一覧を取得する
    /// </summary>
    /// <returns></returns>
    public List<UserCard> GetUserLimitBreakCardList()
    {
        // Built the same way as GetUserCardList: one UserCard per local card row, then deck info.
        var userCardList = new List<UserCard>();

        // ローカルに記録されている カード（レベル、経験値、デッキ配分など） 情報を取得する
        List<L_CARD> list_ = Singleton<MC_LocalData>.getInstance.loadData<L_CARD>();

        if ((list_ != null) && (list_.Count > 0))
        {
            foreach (var card in list_)
            {
                userCardList.Add(new UserCard(card));
            }
        }

        // カードの所有者情報を更新する
        updateDeckInfo(ref userCardList);

        return userCardList;
    }

    /// <summary>
    /// Collects limit-break materials for card iD among cards whose DeckIdBit is -1: other Normal
    /// copies with the same CardId, or LimitBreak-category cards of the given rarity.
    /// </summary>
    public List<UserCard> GetUserLimitBreakTargetCardList(int iD, int cardId, CardRarity rare)
    {
        var userCardList = new List<UserCard>();

        var ownedCardList = GetUserCardList();
        if ((ownedCardList != null) && (ownedCardList.Count > 0))
        {
            for (int index = 0; index < ownedCardList.Count; ++index)
            {
                // Cards with any other DeckIdBit value are never offered as material.
                if (ownedCardList[index].DeckIdBit == -1)
                {
                    if ((ownedCardList[index].CardId == cardId)
                        && (ownedCardList[index].Category == MC_CardList.CardCategory.Normal)
                        && (ownedCardList[index].Id != iD))
                    {
                        userCardList.Add(ownedCardList[index]);
                    }
                    else if ((ownedCardList[index].Category == MC_CardList.CardCategory.LimitBreak)
                        && (ownedCardList[index].Rarity == rare))
                    {
                        // A LimitBreak card qualifies by rarity alone, whatever its CardId.
                        userCardList.Add(ownedCardList[index]);
                    }
                }
            }
        }

        return userCardList;
    }

    /// <summary>
    /// ユーザーが現在使用可能なカードのリストを取得する
    /// </summary>
    /// <returns></returns>
    public List<UserCard> GetUserMixCardList()
    {
        // Built the same way as GetUserCardList: one UserCard per local card row, then deck info.
        var userCardList = new List<UserCard>();

        // ローカルに記録されている カード（レベル、経験値 ） 情報を取得する
        var list_ = Singleton<MC_LocalData>.getInstance.loadData<L_CARD>();

        if ((list_ != null) && (list_.Count > 0))
        {
            foreach (var card in list_)
            {
                userCardList.Add(new UserCard(card));
            }
        }

        // カードの所有者情報を更新する
        updateDeckInfo(ref userCardList);

        return userCardList;
    }

    /// <summary>
    /// Book entries come from L_BOOK rows and get no deck info.
    /// </summary>
    public List<UserCard> GetCardBookList()
    {
        var userCardList = new List<UserCard>();

        // ローカルに記録されている カード（レベル、経験値、デッキ配分など） 情報を取得する
        var list_ = Singleton<MC_LocalData>.getInstance.loadData<L_BOOK>();

        if ((list_ != null) && (list_.Count > 0))
        {
            foreach (var card in list_)
            {
                userCardList.Add(new UserCard(card));
            }
        }

        return userCardList;
    }

    /// <summary>
    /// 選択中のカードをすべて解除する
    /// </summary>
    public void ClearSelectedCards()
    {
        // Each selected card loses its check mark and flag; with IsCostCheck its cost is credited
        // back, so a budget of 3 after picking costs 4 and 3 returns to 10.
        if (this.SelectedCardSpriteComponentList != null)
        {
            for (int index = 0; index < this.SelectedCardSpriteComponentList.Count; index++)
            {
                this.SelectedCardSpriteComponentList[index].gameObject.GetComponent<MC_Card>().SetCheckedMark(this.SelectedCardSpriteComponentList[index].gameObject, this.CheckedMark, index, false);
                this.SelectedCardSpriteComponentList[index].IsSelected = false;

                // 選択を外したカードのコストを戻す
                if (this.IsCostCheck == true)
                {
                    this.AllowCardCost += this.SelectedCardSpriteComponentList[index].CardData.Cost;
                }
            }
            this.SelectedCardSpriteComponentList.Clear();

            // Grey-out by cost is recomputed once, after the whole budget is restored.
            if (this.IsCostCheck)
            {
                this.CheckCostGrayOut();
            }
        }
        
        // Runs even when the list is null; that check returns at once in that case.
        this.CheckGrayOutCardToSelectLimit();
    }

    /// <summary>
    /// このクラスで作ったコンポーネント・生成したGameObjectの破棄
    /// </summary>
    public void disposeMemberVariable()
    {
        // Drops the selection first, then destroys every pooled sprite.
        this.SelectedCardSpriteComponentList = null;

        if (this.CardSpriteComponentList != null)
        {
            for (int i = 0; i < this.CardSpriteComponentList.Count; i++)
            {
                // Destroy is deferred to the end of the frame, so SetCardData can still be called
                // on the component afterwards.
                Destroy(this.CardSpriteComponentList[i].gameObject);
                this.CardSpriteComponentList[i].SetCardData(null);
            }

            this.CardSpriteComponentList.Clear();
            this.CardSpriteComponentList = null;
        }
    }

    /// <summary>
    /// Sortボタンイベント
    /// </summary>
    /// <returns></returns>
    public void OnSortButtonClick()
    {
        // Toggles the sort window based on whether the CardSortWindow child is currently active.
        if (this.gameObject.transform.FindChild("CardSortWindow").gameObject.activeSelf)
        {
            this.CardSortControllerInstance.HideCardSortWindow();
        }
        else
        {
            this.CardSortControllerInstance.ShowCardSortWindow();
        }
    }

    /// <summary>
    /// カード合成画面用：合成金額・合成経験値labelのvalue更新
    /// </summary>
    public void SetCardSelectFooterLabel(int mixGold)
    {
        // Expense is mixGold times the selected count, for example 100 × 3 = 300; experience comes
        // from CalcMixExp with the strengthen target.
        if(this.SelectedCardSpriteComponentList == null)
        {
            this.SetCardSelectExpenseValue(0);
            this.SetCardSelectGetExpValue(0);
        }
        else
        {
            int conGold_ = mixGold * this.SelectedCardSpriteComponentList.Count;
            this.SetCardSelectExpenseValue(conGold_);
            this.SetCardSelectGetExpValue(CalcMixExp(this.SelectedCardInStrengthen, this.SelectedCardSpriteComponentList));
        }
    }

    /// <summary>
    /// カード売却用フッター情報を更新する
    /// </summary>
    /// <returns>合計SELL/PRICE値</returns>
    public int SetCardSellFooterLabel()
    {
        // Shows the selected count and the summed SellPrice, for example 50 + 50 + 200 = 300, and
        // returns that sum.
        this.SetCardSellSelectValue(this.SelectedCardSpriteComponentList.Count);
        int sellPrice_ = 0;
        for (int count = 0; count < this.SelectedCardSpriteComponentList.Count; count++)
        {
            sellPrice_ += this.SelectedCardSpriteComponentList[count].CardData.SellPrice;
        }
        this.SetCardSellPriceValue(sellPrice_);

        return sellPrice_;
    }

    /// <summary>
    /// 選択マークをセットする
    /// </summary>
    /// <param name="cardSpriteComponent"></param>
    public void setCardSelectMark(CardSprite cardSpriteComponent)
    {
        // Appended last, so its check mark number is the new list size minus one, counting from
        // zero.
        this.SelectedCardSpriteComponentList.Add(cardSpriteComponent);
        cardSpriteComponent.gameObject.GetComponent<MC_Card>().SetCheckedMark(cardSpriteComponent.gameObject, this.CheckedMark, this.SelectedCardSpriteComponentList.Count - 1, true);

        // コストの最大値から減算していく
        if (this.IsCostCheck == true)
        {
            this.AllowCardCost -= cardSpriteComponent.CardData.Cost;
        }

        cardSpriteComponent.IsSelected = true;
    }

    /// <summary>
    /// カード【選択】時の挙動を定義する
    /// </summary>
    /// <param name="cardSpriteComponent"></param>
    public void SelectCardTapEvent(CardSprite cardSpriteComponent)
    {
        // Only bound, selectable, owned cards react to a tap.
        if (cardSpriteComponent != null
            && cardSpriteComponent.CardData != null
            && cardSpriteComponent.AllowSelect == true
            && cardSpriteComponent.CardData.OwnType != MC_Def.CardOwnType.Unowned)
        {
            // 選択中なら外し
            if (this.SelectedCardSpriteComponentList.Contains(cardSpriteComponent) == true)
            {
                this.unsetCardSelectMark(cardSpriteComponent);
            }
            else
            {
                // 選択中でなく、選択した数が上限以下なら
                if (this.SelectedCardSpriteComponentList.Count < this.SelectedCardMaxCount)
                {
                    // 選択中に
                    this.setCardSelectMark(cardSpriteComponent);
                }
            }

            // 選択上限に応じてグレーアウトを切り替える
            this.CheckGrayOutCardToSelectLimit();

            // 選択したカードがコストオーバーならグレーアウト
            this.CheckCostGrayOut();
        }
    }

    /// <summary>
    /// カード【情報表示】時の挙動を定義する
    /// </summary>
    /// <param name="cardSpriteComponent"></param>
    public static void ShowCardDataDialogTapEvent(CardSprite cardSpriteComponent)
    {
        if (cardSpriteComponent != null
            && cardSpriteComponent.CardData != null
            && cardSpriteComponent.CardData != null
            && cardSpriteComponent.CardData.OwnType != MC_Def.CardOwnType.Unowned)
        {
        }
    }

    /// <summary>
    /// カード【詳細表示】時の挙動を定義する（未定義）
    /// </summary>
    /// <param name="cardSpriteComponent"></param>
    public void ShowCardDetailTapEvent(CardSprite cardSpriteComponent, bool isShowExpBar)
    {
        // Sets IsTempMoveScene so the next Init keeps the selection when the list is shown again.
        if (cardSpriteComponent != null
            && cardSpriteComponent.CardData != null
            && cardSpriteComponent.CardData.OwnType != MC_Def.CardOwnType.Unowned)
        {
            this.IsTempMoveScene = true;
        }

    }

    /// <summary>
    /// 単体表示カードからカード一覧になった瞬間に選択中のカードの色・選択状態を戻す為に作成
    /// </summary>
    public virtual void OnCardDetailBackButtonClick()
    {
    }

    /// <summary>
    /// 選択上限に応じてカードのグレーアウトを切り替える
    /// </summary>
    public void CheckGrayOutCardToSelectLimit()
    {
        // Nothing to do before the selection list exists.
        if (this.SelectedCardSpriteComponentList == null)
        {
            return;
        }

        #region 一定数を超えて選ばれた場合カード選択あるカードを灰色にする
        // Uses IsSelectCardLimit from the previous call to detect a change: leaving the cap
        // releases cards, reaching it greys them. With a cap of 5, the fifth pick greys the rest
        // and dropping one releases them.
        if (this.IsGrayOutCardToSelectLimit == true)
        {
            if (this.IsSelectCardLimit == true)
            {
                // Releases only selectable, unselected sprites; the loop runs over ActiveUserCard
                // but stops at the pool size.
                if (this.SelectedCardSpriteComponentList.Count < this.SelectedCardMaxCount)
                {
                    // 選択可能なカードのグレーアウトを解除する
                    for (int index = 0; index < this.ActiveUserCard.Count; index++)
                    {
                        if ((index < this.CardSpriteComponentList.Count)
                            && (this.CardSpriteComponentList[index] != null)
                            && (this.CardSpriteComponentList[index].AllowSelect)
                            && (this.CardSpriteComponentList[index].IsSelected == false))
                        {
                            this.CardSpriteComponentList[index].gameObject.GetComponent<MC_Card>().setGrayout(false);
                        }
                    }
                }
            }
            else
            {
                // Greys only selectable, unselected sprites once the cap is reached.
                if (this.SelectedCardSpriteComponentList.Count == this.SelectedCardMaxCount)
                {
                    // 選択されていないカードをグレーアウトにする
                    for (int index = 0; index < this.ActiveUserCard.Count; index++)
                    {
                        if ((index < this.CardSpriteComponentList.Count)
                            && (this.CardSpriteComponentList[index] != null)
                            && (this.CardSpriteComponentList[index].AllowSelect)
                            && (this.CardSpriteComponentList[index].IsSelected == false))
                        {
                            this.CardSpriteComponentList[index].gameObject.GetComponent<MC_Card>().setGrayout(true);
                        }
                    }
                }
            }
        }
        #endregion

        // Updated even when IsGrayOutCardToSelectLimit is off, because CheckCostGrayOut and
        // setupCardSpriteComponent also read it.
        this.IsSelectCardLimit = (this.SelectedCardSpriteComponentList.Count == this.SelectedCardMaxCount);
    }

    public void OnCardSelectOkButtonClick()
    {
        // A press while disabled is ignored; the re-enable coroutine below starts either way.
        if (this.isAllowClick == true)
        {
            this.isAllowClick = false;
            // The button sound is played through the Home component found among the parents.
            Home homeBase_ = GetComponentInParent<Home>();
            homeBase_.GetComponent<Home>().playSe_Button(true);

            this.OnCardSelectOkButtonClickAction.Invoke();
        }

        if(this.gameObject != null)
        {
            StartCoroutine(setIsAllowClick(true));
        }
          
    }

    /// <summary>
    /// Clears the selection and zeroes both select footer values.
    /// </summary>
    public void OnCardSelectClearButtonClick()
    {
        if (this.isAllowClick == true)
        {
            this.isAllowClick = false;
            Home homeBase_ = GetComponentInParent<Home>();
            homeBase_.GetComponent<Home>().playSe_Button(true);
            ClearSelectedCards();
            SetCardSelectExpenseValue(0);
            SetCardSelectGetExpValue(0);
        }
        StartCoroutine(setIsAllowClick(true));
    }

    /// <summary>
    /// clear ボタン
    /// </summary>
    public void OnCardSellSelectClearButtonClick()
    {
        // Clears the selection and zeroes the sell footer values.
        if (this.isAllowClick == true)
        {
            this.isAllowClick = false;
            Home homeBase_ = GetComponentInParent<Home>();
            homeBase_.GetComponent<Home>().playSe_Button(true);
            ClearSelectedCards();
            footerValIni();
        }
        StartCoroutine(setIsAllowClick(true));
    }

    /// <summary>
    /// カード売却用：売却ボタン押下
    /// </summary>
    /// <returns></returns>
    public void OnCardSellButtonClick()
    {
        // Invokes the sell action once per debounced press.
        if (this.isAllowClick == true)
        {
            this.isAllowClick = false;
            Home homeBase_ = GetComponentInParent<Home>();
            homeBase_.GetComponent<Home>().playSe_Button(true);

            this.OnCardSellButtonClickAction.Invoke();
        }
        StartCoroutine(setIsAllowClick(true));
    }

    public void OnDeckMultiSelectOkButtonClick()
    {
        if (this.isAllowClick == true)
        {
            this.isAllowClick = false;
            Home homeBase_ = GetComponentInParent<Home>();
            homeBase_.GetComponent<Home>().playSe_Button(true);

            // Forwards to the DeckEdit component found by scene name; that object must be active.
            GameObject.Find("DeckEdit").GetComponent<DeckEdit>().onDeckMultiSelectFooterOkButtonClick();
        }
        StartCoroutine(setIsAllowClick(true));
    }

    /// <summary>
    /// カードスクロールビューの表示
    /// </summary>
    public void ShowCardScrollView()
    {
        // Shows or hides the whole scroll view only when it can be found.
        if (checkUiScrollView())
        {
            this.UiScrollView.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// カードスクロールビューの非表示
    /// </summary>
    public void HideCardScrollView()
    {
        if (checkUiScrollView())
        {
            this.UiScrollView.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// スクロールビュー上端の位置調整
    /// </summary>
    /// <returns></returns>
    public void SetScrollViewTopAnchor(GameObject obj)
    {
			GameObject MC_SortScrollView = GameObject.Find("ScrollView");
            if(MC_SortScrollView != null )
            {
            }
    }

    /// <summary>
    /// スクロールビュー下端の位置調整
    /// </summary>
    /// <returns></returns>
    public void SetScrollViewBottomAnchor(GameObject obj)
    {
			GameObject MC_SortScrollView = GameObject.Find("ScrollView");
            if(MC_SortScrollView != null )
            {
            }
    }

    /// <summary>
    /// カードスクロールビューの更新
    /// </summary>
    public void UpdateScrollView()
    {
    }

    /// <summary>
    /// カード所持無しダイアログを表示する
    /// </summary>
    public void ShowNoCardDialog()
    {
        // The dialog is found lazily, and visibility changes only once it has been found.
        if (checkNoCardDialog())
        {
            this.noCardDialog.SetActive(true);
        }
    }

    /// <summary>
    /// カード所持無しダイアログを非表示する
    /// </summary>
    public void HideNoCardDialog()
    {
        if (checkNoCardDialog())
        {
            this.noCardDialog.SetActive(false);
        }
    }

    /// <summary>
    /// カードリストスクロールバーを表示する
    /// </summary>
    public void ShowScrollBar()
    {
        // The scrollbar is found lazily, and visibility changes only once it has been found.
        if (checkUiScrollBar())
        {
            this.uiScrollBar.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// カードリストスクロールバーを非表示にする
    /// </summary>
    public void HideScrollBar()
    {
        if (checkUiScrollBar())
        {
            this.uiScrollBar.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// カードスプライトから選択マークを外す
    /// </summary>
    /// <param name="cardSpriteComponent"></param>
    /// <returns></returns>
    private void unsetCardSelectMark(CardSprite cardSpriteComponent)
    {
        // Clears the flag, then removes the card from the selection if it is there; a card that is
        // not selected only loses its flag.
        if (cardSpriteComponent != null)
        {
            cardSpriteComponent.IsSelected = false;
            int index = this.SelectedCardSpriteComponentList.FindIndex(obj => obj.Equals(cardSpriteComponent));
            
            if (index != -1)
            {
                if ((0 <= index)
                    && (index < this.SelectedCardSpriteComponentList.Count))
                {
                    // コストの最大値から加算していく
                    if (this.IsCostCheck == true)
                    {
                        // With IsCostCheck the card's cost goes back into AllowCardCost.
                        this.AllowCardCost += this.SelectedCardSpriteComponentList[index].CardData.Cost;
                    }

                    this.SelectedCardSpriteComponentList[index].gameObject.GetComponent<MC_Card>().SetCheckedMark(this.SelectedCardSpriteComponentList[index].gameObject, this.CheckedMark, index, false);
                    this.SelectedCardSpriteComponentList.RemoveAt(index);
                    // Later marks are renumbered so numbers stay contiguous: removing B from A, B,
                    // C renumbers C from 2 to 1.
                    for (int remined = index; remined < this.SelectedCardSpriteComponentList.Count; remined++)
                    {
                        this.SelectedCardSpriteComponentList[remined].gameObject.GetComponent<MC_Card>().resetCheckedMark(this.SelectedCardSpriteComponentList[remined].gameObject, this.CheckedMark, remined);
                    }
                }
            }
        }
    }

    /// <summary>
    /// カードスプライトを設定する
    /// </summary>
    /// <param name="cardObjects"></param>
    /// <param name="removeDeckButton"></param>
    /// <param name="viewLabelType"></param>
    public void SetCardSpriteComponents(CardSprite[] cardObjects, GameObject removeDeckButton, CardViewLabelType viewLabelType)
    {
        // A non-null button argument is activated; a null one leaves the button unchanged.
        if (removeDeckButton != null)
        {
            removeDeckButton.SetActive(true);
        }

        for (int i = 0; i < cardObjects.Length; i++)
        {
            // 未使用のカードスプライトもあるためnullチェック
            if (cardObjects[i] != null)
            {
                // Writes each sprite's "Text" child from its data; unbound sprites have null data
                // and get an empty label.
                GameObject c = cardObjects[i].gameObject.transform.FindChild(StockCardNumLabelObjectName).gameObject;

                if (c != null)
                {
                    // 表示しない場合
                    if (viewLabelType == CardViewLabelType.None)
                    {
                        c.SetActive(false);
                    }
                    else
                    {
                        c.SetActive(true);

                        UnityEngine.UI.Text text_ = c.gameObject.GetComponent<UnityEngine.UI.Text>();

                        if ((text_ != null))
                        {
                            text_.text = this.getUserCardLabelText(cardObjects[i].CardData, viewLabelType);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// カード合成にて合成可能なコストだけ選択可能か取得し表示させる
    /// </summary>
    public void CheckCostGrayOut()
    {
        // Runs only with cost checking on and the selection cap not reached; selected, unbound and
        // deck-used cards are left as they are.
        if ((this.IsCostCheck == true) && (this.IsSelectCardLimit == false) && (this.CardSpriteComponentList != null))
        {
            for (int index = 0; index < this.CardSpriteComponentList.Count; index++)
            {
                if ((this.CardSpriteComponentList[index] != null)
                    && (this.CardSpriteComponentList[index].IsSelected == false)
                    && (this.CardSpriteComponentList[index].CardData != null)
                    && (isUsedDeck(this.CardSpriteComponentList[index]) == false))
                {
                    // With a budget of 5, a card costing 6 is greyed and blocked while one costing
                    // 3 is released and made selectable.
                    if (this.CardSpriteComponentList[index].CardData.Cost > this.AllowCardCost)
                    {
                        // グレーアウトする
                        this.CardSpriteComponentList[index].gameObject.GetComponent<MC_Card>().setGrayout(true);

                        // カードを選択不可にする
                        this.CardSpriteComponentList[index].AllowSelect = false;
                    }
                    else
                    {
                        // グレーアウトを解除し選択可能にする
                        this.CardSpriteComponentList[index].gameObject.GetComponent<MC_Card>().setGrayout(false);
                        this.CardSpriteComponentList[index].AllowSelect = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// カードリスト表示時に一時的に保存しておいたスクロールバーの位置を復旧させる
    /// </summary>
    public void RecoveryScrollBarValue()
    {
        // Depends on uiScrollBar already being resolved by checkUiScrollBar during Init.
        uiScrollBar.value = lastScrollValue;
    }

    #region stuff

    /// <summary>
    /// ストックカード数表示オン
    /// </summary>
    public void TurnOnStockCardNumLabel()
    {
        this.StockCardNumLabelsObject.SetActive(true);
    }

    /// <summary>
    /// ストックカード数表示オフ
    /// </summary>
    public void TurnOffStockCardNumLabel()
    {
        this.StockCardNumLabelsObject.SetActive(false);
    }

    /// <summary>
    /// ストックカード数表示の設定
    /// </summary>
    public void SetStockCardNumLabelText(int val, int max)
    {
        // Does nothing when the label was not found in Awake.
        if (this.stockCardNumLabel != null)
        {
            string maxText;
            // A maximum of -1 means no status row and shows "???".
            if (max == -1)
            {
                maxText = "???";
            }
            else
            {
                maxText = max.ToString();
            }

            // The count is left-padded to the width of the maximum, so 7 against 150 becomes "
            // 7".
            this.stockCardNumLabel.text = MC_CommonText.getInstance.Get(StockCardNumText, val.ToString().PadLeft(maxText.Length, ' '), maxText);
        }
    }

    /// <summary>
    /// CardInfoフッターオン
    /// </summary>
    public void TurnOnCardInfoFooter()
    {
        if (this.CardInfoFooter != null)
        {
            this.CardInfoFooter.SetActive(true);
        }
    }

    /// <summary>
    /// CardInfoフッターオフ
    /// </summary>
    public void TurnOffCardInfoFooter()
    {
        if (this.CardInfoFooter != null)
        {
            this.CardInfoFooter.SetActive(false);
        }
    }
    /// <summary>
    /// CardSelectフッターオン
    /// </summary>
    public void TurnOnCardSelectFooter()
    {
        if (this.CardSelectFooter != null)
        {
            this.CardSelectFooter.SetActive(true);
        }
    }

    /// <summary>
    /// CardSelectフッターオフ
    /// </summary>
    public void TurnOffCardSelectFooter()
    {
        if (this.CardSelectFooter != null)
        {
            this.CardSelectFooter.SetActive(false);
        }
    }

    /// <summary>
    /// CardSellフッターオン
    /// </summary>
    public void TurnOnCardSellFooter()
    {
        if (this.CardSellFooter != null)
        {
            this.CardSellFooter.SetActive(true);
        }
    }

    /// <summary>
    /// CardSellフッターオフ
    /// </summary>
    public void TurnOffCardSellFooter()
    {
        if (this.CardSellFooter != null)
        {
            this.CardSellFooter.SetActive(false);
        }
    }

    /// <summary>
    /// DeckMultiSelectフッターオン
    /// </summary>
    public void TurnOnDeckMultiSelectFooter()
    {
        if (this.DeckMultiSelectFooter != null)
        {
            this.DeckMultiSelectFooter.SetActive(true);
        }
    }

    /// <summary>
    /// DeckMultiSelectフッターオフ
    /// </summary>
    public void TurnOffDeckMultiSelectFooter()
    {
        if (this.DeckMultiSelectFooter != null)
        {
            this.DeckMultiSelectFooter.SetActive(false);
        }
    }

    /// <summary>
    /// CardSelectフッターの合成費用設定
    /// </summary>
    public void SetCardSelectExpenseValue(int val)
    {
        // Each footer setter appends a localised unit text after the number and skips a missing
        // label.
        if (cardSelectExpenseValueLabel != null)
        {
            cardSelectExpenseValueLabel.text = val.ToString() + MC_CommonText.getInstance.Get("Unit_Gp");
        }
    }

    /// <summary>
    /// CardSelectフッターの獲得経験値設定
    /// </summary>
    public void SetCardSelectGetExpValue(int val)
    {
        if (cardSelectGetExpValueLabel != null)
        {
            cardSelectGetExpValueLabel.text = val.ToString() + MC_CommonText.getInstance.Get("Unit_Exp");
        }
    }

    /// <summary>
    /// CardSellフッターの選択枚数設定
    /// </summary>
    public void SetCardSellSelectValue(int val)
    {
        if (cardSellSelectValueLabel != null)
        {
            cardSellSelectValueLabel.text = val.ToString() + MC_CommonText.getInstance.Get("Unit_Per");
        }
    }

    /// <summary>
    /// CardSellフッターの売却価格設定
    /// </summary>
    public void SetCardSellPriceValue(int val)
    {
        if (cardSellPriceValueLabel != null)
        {
            cardSellPriceValueLabel.text = val.ToString() + MC_CommonText.getInstance.Get("Unit_Gp");
        }
    }

    /// <summary>
    /// CardInfoフッターのメッセージ設定
    /// </summary>
    public void SetCardInfoFooterMessage(string text)
    {
        if (cardInfoFooterLabel != null)
        {
            cardInfoFooterLabel.text = text;
        }
    }

    /// <summary>
    /// DeckMultiSelectフッターのメッセージ設定
    /// </summary>
    public void SetDeckMultiSelectFooterMessage(string text)
    {
        if (deckMultiSelectLabel != null)
        {
            deckMultiSelectLabel.text = text;
        }
    }

    /// <summary>
    /// Static like the other footer labels; assigned in settingObjects from the info footer.
    /// </summary>
    private static Text cardInfoFooterLabel = null;

    /// <summary>
    /// ユーザーが現在所持可能なカード最大数を返却する
    /// </summary>
    /// <returns></returns>
    public int GetCardMaxStockCount()
    {
        // Returns -1 when no status row exists; otherwise the first row's CARD_MAX.
        int max = -1;
        List<U_STATUS> list = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>();

        if (list != null && list.Count > 0)
        {
            max = list[0].CARD_MAX;
        }

        return max;

    }

    #endregion


    /// <summary>
    /// 合成に必要な経験値を取得する
    /// </summary>
    /// <param name="targetCardId"></param>
    /// <returns></returns>
    public int CalcMixExp(UserCard targetCardData, List<UserCard> materialCardDataList)
    {
        // Converts the list to an array and uses the array overload; a null argument gives 0.
        if (targetCardData == null || materialCardDataList == null)
        {
            return 0;
        }
        return this.CalcMixExp(targetCardData, materialCardDataList.ToArray());
    }

    /// <summary>
    /// 合成に必要な経験値を取得する
    /// </summary>
    /// <param name="targetCardData"></param>
    /// <param name="cardSpriteComponentList"></param>
    /// <returns></returns>
    public int CalcMixExp(UserCard targetCardData, List<CardSprite> cardSpriteComponentList)
    {
        // Collects each sprite's CardData in list order and uses the array overload.
        if (targetCardData == null || cardSpriteComponentList == null)
        {
            return 0;
        }
        var materialCardDataList = new UserCard[cardSpriteComponentList.Count];
        for (int index = 0; index < cardSpriteComponentList.Count; index += 1)
        {
            materialCardDataList[index] = cardSpriteComponentList[index].CardData;
        }
        return this.CalcMixExp(targetCardData, materialCardDataList);
    }

    /// <summary>
    /// 合成に必要な経験値を取得する
    /// </summary>
    /// <param name="targetCardId"></param>
    /// <returns></returns>
    public int CalcMixExp(UserCard targetCardData, UserCard[] materialCardDatas)
    {
        // Sums MixExp over the materials; a Mix-category material of the target's type is
        // multiplied by the bonus and floored.
        int getExp = 0;

        if (targetCardData != null && materialCardDatas != null)
        {
            float bonus;
            // The bonus falls back to 1.0 when the setting does not parse as a float.
            if(!float.TryParse(MC_CommonSetting.getInstance.Get("BONUS_MIX_CHARACTER"), out bonus))
            {
                bonus = 1.0f;
            }
            for (int index = 0; index < materialCardDatas.Length; index++)
            {
                if (materialCardDatas[index].Category == MC_CardList.CardCategory.Mix
                    && targetCardData.Type == materialCardDatas[index].Type)
                {
                    // With a bonus of 1.5 and MixExp 25 this adds floor(37.5) = 37.
                    getExp += Mathf.FloorToInt(materialCardDatas[index].MixExp * bonus);
                }
                else
                {
                    getExp += materialCardDatas[index].MixExp;
                }
            }
        }

        return getExp;
    }

    public List<UserCard> ApplyCardTypeFilter(List<UserCard> cardList, CharacterType[] characterFilters)
    {
        // With a null list or null filters the input list itself is returned, not a copy.
        if (cardList == null || characterFilters == null)
        {
            return cardList;
        }
        var copyList = cardList;
        
        // FindAll builds a new list; a card passes when any filter is All or equals its type, and
        // an empty filter array passes nothing.
        copyList = copyList.FindAll(obj =>
            {
                bool ret = false;
                for (int index = 0; index < characterFilters.Length; index++)
                {
                    if (characterFilters[index] == CharacterType.All
                        || obj.Type == characterFilters[index])
                    {
                        ret = true;
                        break;
                    }
                }
                return ret;
            });
        return copyList;    
    }

    void _onShortTap(GameObject go)
    {
        // Ignored while taps are blocked; otherwise plays the sound, opens the detail window and
        // slides the list off screen.
        if (IsAllowTap)
        {
            Home homeBase_ = this.GetComponentInParent<Home>();
            homeBase_.GetComponent<Home>().playSe_Button(true);
            // Created once under UI_Canvas and reused; scale is reset after parenting.
            if (CardDetailObj == null)
            {
                CardDetailObj = GameObject.Instantiate((GameObject)Resources.Load(prefabCardDetail));
                CardDetailObj.transform.SetParent(GameObject.Find("UI_Canvas").transform);
                CardDetailObj.transform.localScale = Vector3.one;
            }
            CardDetailObj.SetActive(true);
            SetActive(false);
            var cardDetail_ = CardDetailObj.GetComponent<CardDetail>();
            var cardSprite_ = go.GetComponent<CardSprite>();
            var userCard_ = cardSprite_.CardData;
            cardDetail_.eCardListType = eCardListType;
            cardDetail_.IsShowFavoriteButton = IsShowCardDetailFavoriteButton;

            // The card book passes false as the second argument to ShowCardDetail; every other
            // type passes true.
            if (eCardListType == CardListType.CardBook)
            {
                cardDetail_.ShowCardDetail(userCard_, false);
            }
            else
            {
                cardDetail_.ShowCardDetail(userCard_, true);
            }
        }
    }

    void _onLongTap(GameObject go)
    {
        if (IsAllowTap)
        {
            Home homeBase_ = this.GetComponentInParent<Home>();
            homeBase_.GetComponent<Home>().playSe_Button(true);
            // The sound plays before these checks, so a card without a named sprite still clicks
            // but opens nothing.
            if(go.GetComponent<Image>().sprite == null)
            {
                return;
            }
            if(string.IsNullOrEmpty(go.GetComponent<Image>().sprite.name))
            {
                return;
            }
            if (CardDetailObj == null)
            {
                CardDetailObj = GameObject.Instantiate((GameObject)Resources.Load(prefabCardDetail));
                CardDetailObj.transform.SetParent(GameObject.Find("UI_Canvas").transform);
                CardDetailObj.transform.localScale = Vector3.one;
            }
            CardDetailObj.SetActive(true);
            SetActive(false);
            var cardDetail_ = CardDetailObj.GetComponent<CardDetail>();
            var cardSprite_ = go.GetComponent<CardSprite>();
            var userCard_ = cardSprite_.CardData;
            // Both edit-deck types open the detail window as EditDeckSelect; other types pass
            // through unchanged.
            if (eCardListType == CardListType.EditDeck
                || eCardListType == CardListType.EditDeckMulti)
            {
                cardDetail_.eCardListType = CardListType.EditDeckSelect;
            }
            else
            {
                cardDetail_.eCardListType = eCardListType;
            }
            cardDetail_.IsShowFavoriteButton = IsShowCardDetailFavoriteButton;

            if (eCardListType == CardListType.CardBook)
            {
                cardDetail_.ShowCardDetail(userCard_, false);
            }
            else
            {
                cardDetail_.ShowCardDetail(userCard_, true);
            }
        }
    }

    void _setShortAction(GameObject go)
    {
        go.GetComponent<Button>().onClick.RemoveAllListeners();
        // Picks the short-tap target by list type; CardBook and the types without a case get no
        // click listener.
        switch (eCardListType)
        {
            case CardListType.CardBox:
                go.GetComponent<Button>().onClick.AddListener(() => { _onShortTap(go); });
                break;
            case CardListType.EditDeck:
                go.GetComponent<Button>().onClick.AddListener(() => { GameObject.Find("DeckEdit").GetComponent<DeckEdit>().onCardTap(go); });
                break;
            case CardListType.EditDeckMulti:
                go.GetComponent<Button>().onClick.AddListener(() => { GameObject.Find("DeckEdit").GetComponent<DeckEdit>().onCardTap(go); });
                break;
            case CardListType.CardLimitBreak:
                go.GetComponent<Button>().onClick.AddListener(() => { GameObject.Find("CardLimitBreak").GetComponent<CardLimitBreak>().onSelectCardTap(go); });
                break;
            case CardListType.CardLimitBreakSelect:
                go.GetComponent<Button>().onClick.AddListener(() => { GameObject.Find("CardLimitBreak").GetComponent<CardLimitBreak>().onCardTap(go); });
                break;
            case CardListType.CardStrengthen:
                go.GetComponent<Button>().onClick.AddListener(() => { GameObject.Find("CardMix").GetComponent<CardMix>().onSelectCardTap(go); });
                break;
            case CardListType.CardStrengthenSelect:
                go.GetComponent<Button>().onClick.AddListener(() => { GameObject.Find("CardMix").GetComponent<CardMix>().onCardTap(go); });
                break;
            case CardListType.CardSell:
                go.GetComponent<Button>().onClick.AddListener(() => { this.gameObject.GetComponent<MC_CardSell>().onCardTap(go); });
                break;
            // Without a case, the listeners were still cleared above, so the card does nothing on
            // click.
            default:
                break;
        }
    }

    /// <summary>
    /// Replaces any previous long-press listener so reused sprites open the detail window once per
    /// press.
    /// </summary>
    void _setLongPressAction(GameObject go)
    {
        go.GetComponent<LongPress>().onLongPress.RemoveAllListeners();
        go.GetComponent<LongPress>().onLongPress.AddListener(() => { _onLongTap(go); });
    }




    /// <summary>
    /// カードソート対象となる種類・分類用列挙型
    /// </summary>
    public enum CardListType
    {
        /// <summary>
        /// Values are used by Init for titles, by _setShortAction for tap routing and by the detail
        /// window.
        /// </summary>
        CardBook,
        CardBox,
        CardLimitBreak,
        CardLimitBreakConfirm,
        CardLimitBreakSelect,
        CardSelect,
        CardSell,
        CardStrengthen,
        CardStrengthenConfirm,
        CardStrengthenSelect,
        EditDeck,
        EditDeckMulti,
        EditDeckSelect,
        DeckSelect,
    }

    /// <summary>
    /// カードのカテゴリ
    /// </summary>
    public enum CardCategory
    {
        /// <summary>
        /// setup's limit-break check treats any value above 0 as not Normal.
        /// </summary>
        Normal = 0,
        LimitBreak = 1,
        Mix = 2,
        Gold = 3
    }

    /// <summary>
    /// カードレアリティ
    /// </summary>
    public enum CardRarity
    {
        NONE = 0,    // 未設定
        Normal = 1,    // ノーマル
        NormalPlus = 2,    // ノーマル＋
        Rare = 3,    // レア
        RarePlus = 4,    // レア＋
        SRare = 5,    // スーパーレア
        SRarePlus = 6,    // スーパーレア＋
        SSRare = 7,    // スーパースペシャルレア
        SSRarePlus = 8,    // スーパースペシャルレア＋
        /// <summary>
        /// Used as the length of the per-rarity count array in setup, one slot per value from 0 to
        /// 8.
        /// </summary>
        MAX = 9,    // 最大値
    }

    /// <summary>
    /// カード一覧上で表示するラベルの分類用列挙型
    /// </summary>
    public enum CardViewLabelType
    {
        /// <summary>
        /// Chosen from the sort type and passed to SetCardSpriteComponents to pick each card's
        /// label.
        /// </summary>
        None,
        Attack,
        Defense,
        HP,
        Strengthen,
        Cost,
        Rarity,
        Favorite,
        GotDate,
        Level,
        BookId,
        Id,
        Name,
        Type
    }

    /// <summary>
    /// ClickAudio分類用
    /// </summary>
    public enum ClickSoundType
    {
        /// <summary>
        /// Assigned to each card's ButtonClickSoundType by setupCardSpriteComponent from its
        /// ownership.
        /// </summary>
        None = 0,
        OK = 1,
        Cancel = 2,
    }

    /// <summary>
    /// カード画面遷移のステート管理
    /// </summary>
    public enum E_CARD_SCENE
    {
        /// <summary>
        /// Only STRENGTHEN, LIMITBREAK and LIMITBREAK_SELECT change behaviour in this class.
        /// </summary>
        NONE = 0,   // 初期化
        EDIT,           // デッキ編集
        STRENGTHEN,     // 合成選択
        STRENGTHEN_SELECT, // 合成素材選択
        LIMITBREAK,        // リミットブレイク
        LIMITBREAK_SELECT, // リミットブレイク素材選択
        SELL,           // 売却
        BOX,            // カードBOX
        MAX,
    }
}
