/*
 * Drives a deck-editing page that shows the selected deck, lets the user fill or swap one slot,
 * pick several cards at once, auto-fill a deck or change the main deck, and opens a card detail
 * view on long press. Update steps a phase machine, and entering CONNECTING starts settingObjects,
 * which skins the navigation bar, wires the tap delegates and starts InitLoad to build the deck
 * view through the MC_Deck component. Each user action builds a request object, registers it with
 * MC_ApiMng under a fixed name and sends it. The set and auto-fill callbacks re-register deck data
 * on MC_Deck and rerun settingObjects, and the set callbacks also destroy the card list. The
 * selected deck ID is shared through LastSelectedDeckId and MC_GameMaster, and every callback on a
 * successful connection points the footer's onEndTap back at OnEndTap, so a footer tap destroys
 * this page.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using System;

public class DeckEdit : PageBase
{
    /// <summary>
    /// Resource paths for the card list and card detail prefabs; each is instantiated on first use
    /// under UI_Canvas and kept for reuse while its field is non-null.
    /// </summary>
    private const string prefabCardList = "Graphics/Card/Prefab/CardList";
    private const string prefabCardDetail = "Graphics/Card/Prefab/CardDetail";

    /// <summary>
    /// Text key looked up through MC_CommonText when the selected deck has no leader card and so
    /// cannot become the main deck.
    /// </summary>
    private const string NotExistDeckLeaderCardMessage = "Message_Deck_NotExistLeaderCard";
    private const string CloseButtonLabel = "Close";

    /// <summary>
    /// Values of MC_Config.STATUS checked after set-deck requests: 0 is success, 100 is a cost
    /// overrun, and any other value shows a generic set-deck error.
    /// </summary>
    private const int SetDeckSuccessApiResponse = 0;
    private const int CostOverErrorApiResponse = 100;

    /// <summary>ホーム画面参照</summary>
    private Home cHome;

    /// <summary>フッター画面参照</summary>
    private Footer cFooter;
    /// <summary>マルチ選択中かのフラグ</summary>
    private bool isMultiSelect = false;

    /// <summary>デッキ編集GameObject参照</summary>
    private GameObject DeckEditObj;

    /// <summary>カードリストGameObject参照</summary>
    private GameObject CardListObj;

    /// <summary>カード詳細GameObject参照</summary>
    private GameObject CardDetailObj;

    /// <summary>デッキ変更するときに使用するAPI</summary>
    private ChangeDeckAPI changeDeckApi;

    /// <summary>デッキ情報へのmasterdataへの参照</summary>
    private MC_Deck mDeck;

    /// <summary>カードリスト情報への参照</summary>
    private MC_CardList mCardList;

    /// <summary>カード詳細情報への参照</summary>
    private CardDetail mCardDetail;

    /// <summary>戻るボタンフラグ</summary>
    private bool isBackButton = false;

    /// <summary>破棄のタイミングであるかのフラグ</summary>
    private bool isDestroy = false;

    /// <summary>前回選択したデッキのID</summary>
    public int LastSelectedDeckId = -1;
    /// <summary>
    /// Main deck ID read by the leader-slot check in onCardTap; _onShortTap copies it from MC_Deck,
    /// while multi-select sets it to the selected deck and uses it to name the DeckN child it
    /// reads.
    /// </summary>
    private int mainDeckId = -1;

    /// <summary>編集対象として選択したデッキのID</summary>
    private int editDeckId = -1;

    /// <summary>編集対象として選択したカードのID</summary>
    private int editDeckCardId = -1;

    /// <summary>編集対象として選択したポジション</summary>
    private int editDeckOrder = -1;

    static Dictionary<string, int> om = null;

    /// <summary>
    /// Filled in by settingObjects: both short-tap delegates go to _onShortTap, the long tap goes
    /// to _onLongTap, and both plain and multi taps go to onCardTap.
    /// </summary>
    public UnityAction<GameObject> OnCardShortTapEvent { get; set; }
    public UnityAction<GameObject> OnCardLongTapEvent { get; set; }
    public UnityAction<GameObject> OnNonCardShortTapEvent { get; set; }
    public UnityAction<GameObject> OnCardTapEvent { get; set; }
    public UnityAction<GameObject> OnCardMultiTapEvent { get; set; }

    void Start()
    {
        // Cleared here so OnEndTap acts; OnDestroy sets it again.
        isDestroy = false;

        DeckEditObj = this.gameObject;

        // Shown while loading; InitLoad calls hide(false) on the same singleton once the deck
        // build has been started.
        Singleton<MC_IconConnect>.getInstance.draw();

        //フッターを設定
        this.cHome = GetComponentInParent<Home>();
        // Looked up by name, so a GameObject called Footer with a Footer component must exist in
        // the scene; its onEndTap is pointed at OnEndTap so a footer tap destroys this page.
        this.cFooter = GameObject.Find("Footer").GetComponent<Footer>();
        this.cFooter.onEndTap = this.OnEndTap;

        this.mDeck = this.gameObject.GetComponent<MC_Deck>();

        //UIパーツにMC_DrawStyleを設定しているかチェック（ボタンのポップアップの時に使用する）
        MC_Master.actAllGameObject(GameObject.Find(this.keyName), (go) =>
        {
            // Unity's Object-to-bool conversion makes this true when the component is missing, so
            // only objects carrying MC_DrawStyle are registered as parts and hidden.
            if (go.GetComponent<MC_DrawStyle>() == false)
            {
                return;
            }

            this.addParts(go);
            go.SetActive(false);
        }, true);

        // ACT_IN makes Update run updateActIn from the next frame on.
        this.ePhase = E_PHASE.ACT_IN;
    }

    /// <summary>
    /// Re-hooks the footer callback and clears the back-button guard without repeating the rest of
    /// Start's setup.
    /// </summary>
    public void SetEndTap()
    {
        isBackButton = false;
        //フッターを設定
        this.cFooter = GameObject.Find("Footer").GetComponent<Footer>();
        this.cFooter.onEndTap = this.OnEndTap;

    }

    void OnDestroy()
    {
        // Unhooks the footer so it no longer calls into a destroyed page, and the flag turns any
        // late OnEndTap call into a no-op.
        this.cFooter.onEndTap = null;
        isDestroy = true;
    }

    private void Update()
    {
        switch (this.ePhase)
        {
            // settingObjects sets the phase to WAIT on its first step, so this case starts the
            // coroutine only once per entry into CONNECTING.
            case E_PHASE.CONNECTING:
                {
                    base.StartCoroutine(this.settingObjects());
                }
                break;
            case E_PHASE.WAIT:
                {
                    this._updateWait();
                }
                break;
            case E_PHASE.ACT_IN:
                {
                    this.updateActIn();
                }
                break;
            // DRAW moves to CONNECTING on the next frame, which rebuilds the layout.
            case E_PHASE.DRAW:
                {
                    this.ePhase = E_PHASE.CONNECTING;
                }
                break;
            case E_PHASE.ACT_OUT:
                {
                    this.updateActOut();
                }
                break;
            // HIDE waits for the part animations to finish before going idle.
            case E_PHASE.HIDE:
                if (this.isPartsAnimComplete() == true)
                {
                    this.ePhase = E_PHASE.NONE;
                }
                break;
        }
    }
    private void _updateWait()
    {
    }

    /// <summary>
    /// The menu name is ignored; any footer tap destroys this page unless OnDestroy has already
    /// run.
    /// </summary>
    private void OnEndTap(string menuname)
    {
        if (isDestroy)
        {
            return;
        }
        if (this.gameObject != null)
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// レイアウトを調整する
    /// </summary>
    /// <returns></returns>
    public IEnumerator settingObjects()
    {
        // Leaving CONNECTING at once keeps Update from starting this coroutine again on later
        // frames.
        this.ePhase = E_PHASE.WAIT;

        isBackButton = false;

        GameObject _goNaviBar = this.gameObject.transform.FindChild("NavigationBar").gameObject;

        // Sprites come from the "uiparts" asset bundle by file name with a .png suffix; a sprite
        // that is not found leaves the image's current sprite in place.
        var _assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle("uiparts");

        //背景
        Sprite _sprite = _assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Background"));
        if (_sprite != null)
        {
            _goNaviBar.GetComponent<Image>().sprite = _sprite;
        }

        //戻る
        GameObject _goBackBtn = _goNaviBar.transform.FindChild("BackButton").gameObject;
        _sprite = _assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Button_Back"));
        if (_sprite != null)
        {
            _goBackBtn.GetComponent<Image>().sprite = _sprite;
        }

        //オプション
        GameObject _goOptionBtn = _goNaviBar.transform.FindChild("OptionButton").gameObject;
        _sprite = _assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Button"));
        if (_sprite != null)
        {
            _goOptionBtn.GetComponent<Image>().sprite = _sprite;
        }

        //短押しされたら表示切替
        OnCardShortTapEvent = _onShortTap;
        // 長押しされたら拡大表示
        OnCardLongTapEvent = _onLongTap;
        //カード以外を押されたら編集モード移行
        OnNonCardShortTapEvent = _onShortTap;
        //カードを押されたら入れ替えモード移行
        OnCardTapEvent = onCardTap;
        //カードを押されたら選択・解除
        OnCardMultiTapEvent = onCardTap;

        // InitLoad sets the phase to NONE, so after a rebuild Update does nothing until something
        // changes the phase again.
        base.StartCoroutine(this.InitLoad());

        yield break;
    }

    private IEnumerator InitLoad()
    {
        // -1 in MC_GameMaster means no deck has been picked yet, and the main deck is shown
        // instead.
        LastSelectedDeckId = Singleton<MC_GameMaster>.getInstance.LastSelectedDeckId;
        //デッキの情報構築
        if (LastSelectedDeckId != -1)
        {
            // The deck build runs as its own coroutine and is not awaited, so the lines below run
            // before it finishes.
            base.StartCoroutine(this.mDeck.Init(LastSelectedDeckId));
        }
        else
        {
            base.StartCoroutine(this.mDeck.Init(this.mDeck.MainDeckId));
        }
        this.mDeck.TurnOnChangeMainDeckButton();

        Singleton<MC_IconConnect>.getInstance.hide(false);

        this.ePhase = E_PHASE.NONE;
        yield break;
    }

    /// <summary>
    /// Slides the page rather than toggling its GameObject: x 0 brings it on screen and x 2000
    /// moves it off, each over 0.2 seconds with iTween.
    /// </summary>
    public void SetActive(bool isActive)
    {
        if (isActive)
        {
            iTween.MoveTo(gameObject, new Vector3(0f, 0f, 0f), 0.2f);
        }
        else
        {
            iTween.MoveTo(gameObject, new Vector3(2000f, 0f, 0f), 0.2f);
        }
    }

    /// <summary>
    /// 戻るボタンを押したとき
    /// </summary>
    public void OnBackButtonClick()
    {
        // The guard flag is set and cleared within this call, around the page change; Unity
        // destroys the object at the end of the frame.
        if (isBackButton == false)
        {
            Home Home_cs = GetComponentInParent<Home>();
            Home_cs.GetComponent<Home>().playSe_Button(true);

            isBackButton = true;
            Home_cs.changePage(Home.E_PAGE.CARD_MENU);

            isBackButton = false;

            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// 選択デッキがメインデッキかデータの更新を確認
    /// </summary>
    public void OnChangeMainDeckClick()
    {
        // Tapping when the selected deck is already the main deck does nothing.
        if (mDeck.SelectDeckId == mDeck.MainDeckId)
        {
            return;
        }

        // A deck without a leader card cannot become the main deck, so an error dialog is shown
        // and no request is sent.
        if (!mDeck.CheckExistDeckLeaderCard(mDeck.SelectDeckId))
        {
            showDeckSelectErrorDialog(string.Empty, Singleton<MC_CommonText>.getInstance.Get(NotExistDeckLeaderCardMessage), Singleton<MC_CommonText>.getInstance.Get(CloseButtonLabel));
            return;
        }


        //サウンドの再生
        Home Home_cs = GetComponentInParent<Home>();
        Home_cs.GetComponent<Home>().playSe_Button(true);

        // The button is disabled before the request is sent; on a successful connection
        // _onChangeDeckAPI updates the main deck.
        mDeck.DisaleChangeMainDeckButton();

        //デッキの変更を申請
        ChangeDeckAPI api = new ChangeDeckAPI(mDeck.SelectDeckId, this._onChangeDeckAPI);
        // Requests are registered under a fixed name and then sent by that name; every API on this
        // page follows the same pattern.
        Singleton<MC_ApiMng>.getInstance.createApi("ChangeDeckAPI", api);
        Singleton<MC_ApiMng>.getInstance.request("ChangeDeckAPI");
    }

    /// <summary>
    /// マルチ選択ボタンをタップした時
    /// </summary>
    public void OnMultiSelectButtonClick()
    {
        //サウンドの再生
        Home Home_cs = GetComponentInParent<Home>();
        Home_cs.GetComponent<Home>().playSe_Button(true);

        //情報欄を表示（上下黒い部分、デッキ名表記等)
        Singleton<MC_Navigation>.getInstance.drawInfomation("EditDeckMulti", string.Empty, "1");

        //自身を非表示
        this.SetActive(false);

        //カードリストを作成。マルチ選択のための情報等を初期化
        if (CardListObj == null)
        {
            GameObject prefab = (GameObject)Resources.Load(prefabCardList);
            CardListObj = Instantiate(prefab);
            CardListObj.transform.SetParent(GameObject.Find("UI_Canvas").transform);

            CardListObj.transform.localScale = Vector3.one;
        }
        CardListObj.SetActive(true);
        CardListObj.GetComponent<MC_CardSort>().CardSortConditionName = "CardList";

        mCardList = CardListObj.GetComponent<MC_CardList>();
        mCardList.eSceneId = MC_CardList.E_CARD_SCENE.EDIT;
        mCardList.eCardListType = MC_CardList.CardListType.EditDeckMulti;
        mCardList.IsSelectCardLimit = false;
        mCardList.IsCostCheck = true;
        mCardList.GetComponent<CardList>().ActiveUserCard = mCardList.GetUserCardList();

        // The selected deck becomes the deck being edited and is stored both here and in
        // MC_GameMaster, so InitLoad reopens it after the request completes.
        LastSelectedDeckId = Singleton<MC_GameMaster>.getInstance.LastSelectedDeckId = this.editDeckId = mDeck.SelectDeckId;

        // This reads back the value just written, so mainDeckId holds the selected deck here, and
        // it names the DeckN object read below.
        mainDeckId = Singleton<MC_GameMaster>.getInstance.LastSelectedDeckId;

        // Multi-select checks against the whole deck's limits, unlike _onShortTap, which allows
        // only the cost left over after the other cards.
        mCardList.AllowCardCost = mDeck.DeckMaxCost;
        mCardList.SelectedCardMaxCount = mDeck.DeckCardMaxCount;

        this.isMultiSelect = true;
        mCardList.IsShowSelectedDeckMark = false;
        mCardList.IsShowUsedDeckMark = false;
        mCardList.IsShowDeckMultiSelectFooter = true;
        mCardList.IsGrayOutCardToSelectLimit = true;  //選択上限いっぱいの表記
        mCardList.IsShowStockCardNumHeader = true; //所持制限の表記（しないと所持枚数0扱い）
        mCardList.ListType = "EditDeckMulti";

        //選択初期化
        mCardList.ClearSelectedCards();

        mCardList.SelectedCardInDeck = null;
        // 複数デッキ選択の取り外しボタン
        mCardList.IsShowRemoveDeckButton = false;

        //デッキから持ってくる
        GameObject DeckContent = GameObject.Find("DeckContents").transform.FindChild("DeckView").transform.FindChild("DeckScrollView").transform.FindChild("Content").transform.FindChild("Deck" + mainDeckId).gameObject;

        if (DeckContent != null)
        {
            List<int> list = new List<int>();
            //先導から確認
            int i = 1;
            Transform childTrans;
            CardSprite cs;
            // Reads Card1, Card2 and so on until a child is missing; i++ increments after the name
            // is built, so a deck with Card1 to Card3 tries Card1 to Card4 and stops at Card4.
            // Empty slots are skipped.
            while ((childTrans = DeckContent.transform.FindChild("Card" + i++)) != null)
            {
                cs = childTrans.gameObject.GetComponent<CardSprite>();
                if (cs != null && cs.CardData != null)
                {
                    list.Add(cs.CardData.Id);
                }
            }

            // When no card was found, SelectedCardIdsInDeck is left as it was before.
            if (list.Count > 0)
            {
                // カードリストに渡すためにクローン
                mCardList.SelectedCardIdsInDeck = new List<int>();
                for (i = 0; i < list.Count; i++)
                {
                    mCardList.SelectedCardIdsInDeck.Add(list[i]);
                }
            }
        }

        //カードリストを表示して、デッキ外のカードを不透明
        this.SwitchShowCardList(true);
        // Init is called after all options are set, so the list is built with this configuration.
        mCardList.Init();
    }

    /// <summary>
    /// マルチ選択上のOKが押されたとき
    /// </summary>
    public void onDeckMultiSelectFooterOkButtonClick()
    {
        //サウンドの再生
        Home Home_cs = GetComponentInParent<Home>();
        Home_cs.GetComponent<Home>().playSe_Button(true);

        //選択されたカードのID
        List<int> DeckNumber = new List<int>();

        // An empty selection is refused with a dialog asking the user to select a card.
        if (mCardList.SelectedCardSpriteComponentList == null || mCardList.SelectedCardSpriteComponentList.Count == 0)
        {
            showDeckSelectErrorDialog(string.Empty, Singleton<MC_CommonText>.getInstance.Get("Message_Deck_SelectCardAbsolutely"), Singleton<MC_CommonText>.getInstance.Get(CloseButtonLabel));
            return;
        }

        //選ばれたカードの枚数分確認
        for (int i = 0; i < mCardList.SelectedCardSpriteComponentList.Count; i++)
        {
            if (mCardList.SelectedCardSpriteComponentList[i] != null)
            {
                if (mCardList.SelectedCardSpriteComponentList[i].CardData == null)
                {
                    DeckNumber.Add(-1);
                }
                else
                {
                    DeckNumber.Add(mCardList.SelectedCardSpriteComponentList[i].CardData.Id);
                }
            }
        }

        // The request targets editDeckId, which was set when multi-select opened.
        SetUserDeckMultiAPI api = new SetUserDeckMultiAPI(this.editDeckId, DeckNumber, this._onSetUserDeckMultiAPI);
        Singleton<MC_ApiMng>.getInstance.createApi("SetUserDeckMultiAPI", api);
        Singleton<MC_ApiMng>.getInstance.request("SetUserDeckMultiAPI");
    }

    /// <summary>
    /// デッキ編集のエラーダイアログを表示する
    /// </summary>
    private void showDeckSelectErrorDialog(string titleText, string message, string yesButtonLabelText)
    {
        // The dialog gets a title, a message and a right-button label, and all four of its
        // callbacks go to onWindowClick.
        Dictionary<string, string> keyValues = new Dictionary<string, string>();
        keyValues.Add(MC_WindowMng.KEY_TITLE, titleText);
        keyValues.Add(MC_WindowMng.KEY_MESSAGE, message);
        keyValues.Add(MC_WindowMng.KEY_R_BTN, yesButtonLabelText);

        Singleton<MC_WindowMng>.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, "Win_Deck_Error", keyValues, MC_WindowMng.E_BTN_TYPE.TWO, 0f, this.onWindowClick, this.onWindowClick, this.onWindowClick, this.onWindowClick);
    }

    /// <summary>
    /// Closes window 0 only for an object named Win_Deck_Error; other names are ignored.
    /// </summary>
    public void onWindowClick(GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType)
    {
        switch (go.name)
        {
            case "Win_Deck_Error":
                {
                    Singleton<MC_WindowMng>.getInstance.closeWindow(0);
                }
                break;
        }
    }

    /// <summary>
    /// デッキ内のカードリストを表示するかを切り替える
    /// </summary>
    /// <param name="isShowCardList">表示するか</param>
    public void SwitchShowCardList(bool isShowCardList)
    {
        // Only true has an effect; false leaves the card list as it is.
        if (isShowCardList)
        {
            this.showCardListScene();
        }
    }

    /// <summary>
    /// カードリストを表示してデッキの編集ができる
    /// </summary>
    private void showCardListScene()
    {
        // Points the list at the deck being edited and gives it the user's cards.
        List<UserCard> listUserCard = mCardList.GetUserCardList();

        mCardList.SelectedDeckId = editDeckId;
        mCardList.ActiveUserCard = listUserCard;
    }

    /// <summary>
    /// カードをデッキから外す
    /// </summary>
    /// <param name="deckId">デッキのID</param>
    /// <param name="deckOrder">外すデッキの場所</param>
    /// <param name="cardId">外すカードのID</param>
    private void removeCardFromDeck(int deckId, int deckOrder, int cardId)
    {
        // デッキからカードを外す

        SetUserDeckAPI api = new SetUserDeckAPI(deckId, deckOrder, cardId, -1, -1, -1, this._onSetUserDeckAPI);
        // Same request as a placement in onCardTap, with -1 in the last three arguments where no
        // card is moved in; the result goes to _onSetUserDeckAPI.
        Singleton<MC_ApiMng>.getInstance.createApi("SetUserDeckAPI", api);
        Singleton<MC_ApiMng>.getInstance.request("SetUserDeckAPI");
    }

    /// <summary>
    /// 自動編成ボタンを押した際
    /// </summary>
    public void OnAutoFormationButtonClick()
    {
        //サウンドの再生
        Home Home_cs = GetComponentInParent<Home>();
        Home_cs.GetComponent<Home>().playSe_Button(true);

        // The selected deck is recorded before the request, so the rebuild after
        // _onAutoUserDeckAPI reopens it.
        LastSelectedDeckId =Singleton<MC_GameMaster>.getInstance.LastSelectedDeckId = mDeck.SelectDeckId;
        AutoUserDeckAPI api = new AutoUserDeckAPI(mDeck.SelectDeckId, this._onAutoUserDeckAPI);
        Singleton<MC_ApiMng>.getInstance.createApi("AutoUserDeckAPI", api);

        Singleton<MC_ApiMng>.getInstance.request("AutoUserDeckAPI");
    }

    /// <summary>
    /// カードリスト用（現在未使用
    /// </summary>
    private void onCardListBackButtonClick()
    {
        //サウンドの再生
        Home Home_cs = GetComponentInParent<Home>();
        Home_cs.GetComponent<Home>().playSe_Button(true);

        this.SwitchShowCardList(false);
    }

    public void onClick(GameObject go)
    {
        if (this.ePhase != E_PHASE.DRAW)
        {
            return;
        }
    }

    //カードが押されたときの処理
    public void onCardTap(GameObject go)
    {
        //サウンドの再生
        Home Home_cs = GetComponentInParent<Home>();
        Home_cs.GetComponent<Home>().playSe_Button(true);

        CardSprite cs = go.GetComponent<CardSprite>();
        UserCard userCard = cs.CardData;


        // Cards the list marks as not selectable ignore the tap, after the sound has already
        // played.
        if (!cs.AllowSelect)
        {
            return;
        }

        //マルチ選択中であれば選択・解除する
        if(isMultiSelect)
        {
            
            // In multi-select the tap toggles the card in MC_CardList instead of sending a
            // request.
            mCardList.SelectCardTapEvent(cs);
        }
        else
        {
            //押されたカードが今のカードである
            if (editDeckCardId != -1 && cs.CardData.CardId == editDeckCardId)
            {
                return;
            }

            int deckId = -1;
            int deckOrder = -1;
            // すでにデッキに所持しているカードがあったら以前のデッキからカードを外す
            if (cs.CardData.DeckIdBit != -1 && cs.CardData.IsExistDeck(mDeck.SelectDeckId))
            {
                deckId = mDeck.SelectDeckId;

                deckOrder = cs.CardData.GetDeckOrder(deckId);
            }

            // メインデッキのリーダーカードは外送不可
            if (editDeckId == mainDeckId && deckOrder == 1 && editDeckCardId == -1)
            {
                showDeckSelectErrorDialog(string.Empty, Singleton<MC_CommonText>.getInstance.Get("Message_Deck_NotRemoveLeaderCard"), Singleton<MC_CommonText>.getInstance.Get(CloseButtonLabel));
                return;
            }

            // デッキにカードを配置する
            SetUserDeckAPI api = new SetUserDeckAPI(mDeck.SelectDeckId, editDeckOrder, editDeckCardId, deckId, deckOrder, cs.CardData.Id, this._onSetUserDeckAPI);
            Singleton<MC_ApiMng>.getInstance.createApi("SetUserDeckAPI", api);
            Singleton<MC_ApiMng>.getInstance.request("SetUserDeckAPI");
        }
    }

    /// <summary>
    /// カードが短押しした時、カードリスト（編集）に移動するための処理
    /// </summary>
    /// <param name="go"></param>
    public void _onShortTap(GameObject go)
    {
        // 戻るボタン相当
        isBackButton = true;

        //サウンドの再生
        Home Home_cs = GetComponentInParent<Home>();
        Home_cs.GetComponent<Home>().playSe_Button(true);

        //自身を非表示
        this.SetActive(false);

        CardSprite cs = go.GetComponent<CardSprite>();
        UserCard userCard = cs.CardData;

        // 編集するデッキとカードの情報を取得
        LastSelectedDeckId = Singleton<MC_GameMaster>.getInstance.LastSelectedDeckId = this.editDeckId = mDeck.SelectDeckId;
        this.editDeckOrder = int.Parse(go.name.Replace("Card", string.Empty));
        // Stays -1, marking an empty slot, unless a card is found in the slot below.
        this.editDeckCardId = -1;

        mainDeckId = mDeck.MainDeckId;

        int cardCost = 0;

        // カードが置いてあるかの確認
        if (userCard != null)
        {
            this.editDeckCardId = userCard.Id;
            cardCost = userCard.Cost;
        }

        //カードリストを作成
        if (CardListObj == null)
        {
            GameObject prefab = (GameObject)Resources.Load(prefabCardList);
            CardListObj = Instantiate(prefab);
            CardListObj.transform.SetParent(GameObject.Find("UI_Canvas").transform);

            CardListObj.transform.localScale = Vector3.one;
        }
        CardListObj.SetActive(true);
        CardListObj.GetComponent<MC_CardSort>().CardSortConditionName = "CardList";

        mCardList = CardListObj.GetComponent<MC_CardList>();
        mCardList.eCardListType = MC_CardList.CardListType.EditDeck;

        mCardList.IsSelectCardLimit = false;
        mCardList.IsCostCheck = true;
        // Single-card mode: one card can be picked to fill or replace this slot.
        mCardList.SelectedCardMaxCount = 1;
        mCardList.GetComponent<CardList>().ActiveUserCard = mCardList.GetUserCardList();

        // The cost left for this slot is the deck maximum minus the cost of the other cards. With
        // a maximum of 100, a deck total of 80 and a slot card of 15, the limit is 100 - (80 - 15)
        // = 35; an empty slot takes 0 off the total.
        int allowCardCost = mDeck.DeckMaxCost - (mDeck.GetUserDeckStatus(mDeck.SelectDeckId).TotalCost - cardCost);
        mCardList.AllowCardCost = allowCardCost;

        mCardList.ClearSelectedCards();

        if (this.editDeckCardId != -1)
        {
            // The remove button is offered for any filled slot except the leader slot 1 of the
            // main deck.
            if (editDeckOrder != 1 || editDeckId != mDeck.MainDeckId)
            {
                // The lambda reads the edit fields when the button is pressed, not when it is
                // assigned.
                mCardList.OnRemoveDeckButtonClickEvent = () =>
                {
                    removeCardFromDeck(editDeckId, editDeckOrder, editDeckCardId);
                };

                mCardList.IsShowRemoveDeckButton = true;
            }

            mCardList.SelectedCardInDeck = userCard;
        }
        else
        {
            mCardList.SelectedCardInDeck = null;
            mCardList.IsShowRemoveDeckButton = false;
        }

        this.isMultiSelect = false;
        mCardList.IsShowUsedDeckMark = true;
        mCardList.IsShowSelectedDeckMark = true;

        //カードリストを表示して、デッキ外のカードを不透明
        this.SwitchShowCardList(true);
        mCardList.Init();
    }

    /// <summary>
    /// 長押し時にカード詳細に移動するための処理
    /// </summary>
    /// <param name="go"></param>
    public void _onLongTap(GameObject go)
    {
        CardSprite cs = go.GetComponent<CardSprite>();
        UserCard userCard = cs.CardData;

        // A long press on an empty slot does nothing.
        if (userCard == null)
        {
            return;
        }

        //サウンドの再生
        Home Home_cs = GetComponentInParent<Home>();
        Home_cs.GetComponent<Home>().playSe_Button(true);

        SetActive(false);

        //カード詳細を表示
        if (CardDetailObj == null)
        {
            GameObject prefab = (GameObject)Resources.Load(prefabCardDetail);
            CardDetailObj = Instantiate(prefab);
            CardDetailObj.transform.SetParent(GameObject.Find("UI_Canvas").transform);

            CardDetailObj.transform.localScale = Vector3.one;
        }
        CardDetailObj.SetActive(true);

        mCardDetail = CardDetailObj.GetComponent<CardDetail>();

        //情報が入っているのであれば
        if (cs != null && cs.CardData != null)
        {
            // 選択したデッキを保持
            LastSelectedDeckId = Singleton<MC_GameMaster>.getInstance.LastSelectedDeckId = mDeck.SelectDeckId;

            mCardDetail.eCardListType = MC_CardList.CardListType.EditDeck;

            mCardDetail.ShowCardDetail(cs.CardData, true);
        }
    }

    /// <summary>
    /// デッキ変更APIをたたいた後の処理
    /// </summary>
    /// <param name="bConnect">通信に成功したか</param>
    private void _onChangeDeckAPI(bool bConnect)
    {
        // On a failed connection none of the steps below run.
        if (!bConnect)
        {
            return;
        }

        cFooter.onEndTap = this.OnEndTap;

        //メインデッキの情報を更新する

        mDeck.UpdateMainDeck(Singleton<MC_Config>.getInstance.MAIN_DECK_ID);

        LastSelectedDeckId = Singleton<MC_GameMaster>.getInstance.LastSelectedDeckId = DeckSelect.LastSelectedDeckId = Singleton<MC_Config>.getInstance.MAIN_DECK_ID;
    }

    /// <summary>
    /// セットユーザーデッキ(マルチ操作)APIをたたいた際の処理
    /// </summary>
    /// <param name="bConnect"></param>
    private void _onSetUserDeckMultiAPI(bool bConnect)
    {
        if (!bConnect)
        {
            return;
        }
        List<U_DECK> uDeckList = Singleton<MC_LocalData>.getInstance.loadData<U_DECK>(null, MC_LocalData.E_CONDITION.AND);

        // The status only decides which dialog, if any, appears; the steps after the switch run
        // for every status.
        switch (Singleton<MC_Config>.getInstance.STATUS)
        {
            case SetDeckSuccessApiResponse:
                {
                    this.SwitchShowCardList(false);
                }
                break;
            case CostOverErrorApiResponse:
                {
                    showDeckSelectErrorDialog(string.Empty, Singleton<MC_CommonText>.getInstance.Get("Message_Deck_DeckCostOver"), Singleton<MC_CommonText>.getInstance.Get(CloseButtonLabel));
                }
                break;
            default:
                {
                    showDeckSelectErrorDialog(string.Empty, Singleton<MC_CommonText>.getInstance.Get("Message_Deck_SetDeckError"), Singleton<MC_CommonText>.getInstance.Get(CloseButtonLabel));
                }
                break;
        }
        // This overload takes editDeckId, unlike the calls in the single-slot and auto-fill
        // callbacks.
        this.gameObject.GetComponent<MC_Deck>().RegisterUserDeckList(editDeckId, Singleton<MC_GameData>.getInstance.listU_Deck);
        this.gameObject.GetComponent<MC_Deck>().RegisterUserDeckStatusList((Singleton<MC_GameData>.getInstance.listU_DeckStatus));

        // The card list is destroyed, not just hidden, so the next edit instantiates a fresh one.
        if (CardListObj != null)
        {
            GameObject.Destroy(CardListObj);
        }

        this.SetActive(true);
        cFooter.onEndTap = this.OnEndTap;

        base.StartCoroutine(settingObjects());
    }

    /// <summary>
    /// セットユーザーデッキAPIをたたいた際の処理
    /// </summary>
    /// <param name="bConnect"></param>
    private void _onSetUserDeckAPI(bool bConnect)
    {
        if (!bConnect)
        {
            return;
        }
        // Every status brings the page back on screen; only success also calls SwitchShowCardList,
        // and no error dialog is shown here.
        switch (Singleton<MC_Config>.getInstance.STATUS)
        {
            case SetDeckSuccessApiResponse:
                {
                    this.SetActive(true);
                    this.SwitchShowCardList(false);
                }
                break;
            case CostOverErrorApiResponse:
                {
                    this.SetActive(true);
                }
                break;
            default:
                {
                    this.SetActive(true);
                }
                break;
        }

        this.gameObject.GetComponent<MC_Deck>().RegisterUserDeckList(Singleton<MC_GameData>.getInstance.listU_Deck);
        this.gameObject.GetComponent<MC_Deck>().RegisterUserDeckStatusList((Singleton<MC_GameData>.getInstance.listU_DeckStatus));

        if (CardListObj != null)
        {
            GameObject.Destroy(CardListObj);
        }

        cFooter.onEndTap = this.OnEndTap;

        // Rebuilds the deck view from the newly registered data.
        base.StartCoroutine(settingObjects());
    }

    /// <summary>
    /// 自動でデッキをセットするAPIをたたいた際
    /// </summary>
    /// <param name="bConnect"></param>
    private void _onAutoUserDeckAPI(bool bConnect)
    {
        if (!bConnect)
        {
            return;
        }


        // Auto-fill shows no status dialog and leaves the card list alone; it only reloads deck
        // data, re-hooks the footer and rebuilds the view.
        this.gameObject.GetComponent<MC_Deck>().RegisterUserDeckList(Singleton<MC_GameData>.getInstance.listU_Deck);
        this.gameObject.GetComponent<MC_Deck>().RegisterUserDeckStatusList((Singleton<MC_GameData>.getInstance.listU_DeckStatus));
        cFooter.onEndTap = this.OnEndTap;

        base.StartCoroutine(settingObjects());
    }
}
