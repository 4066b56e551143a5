/*
 * Drives the deck formation screen: it reads decks, cards and per-deck totals from MC_LocalData
 * into dictionaries keyed by deck id, binds them to scene objects found by name, and decides
 * whether the selected deck may start a quest. Init loads the data, lays cards into the numbered
 * deck views through SetDeckCards, then starts settingObjects, which skins the UI from asset
 * bundles, waits one frame and scrolls to the chosen deck with ChangeDeck. OnEndSnap, registered
 * with the HorizontalScrollSnap in Awake, records the snapped deck in SelectDeckId and refreshes
 * the totals and the main-deck button, and in FriendMode.StageSelect it also reruns the quest
 * limit check. The Register methods write changes back to local storage and reload the cached
 * dictionaries, which the getters also fill lazily. SetLimitDeckCards evaluates quest conditions
 * per card and per deck, tints failing cards gray and toggles the go button and its mask.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class MC_Deck : MonoBehaviour {

    /// <summary>
    /// Object names looked up with GameObject.Find and Transform.FindChild; the scene must contain
    /// them exactly, including numbered children built from them such as Deck1..Deck9 under Content
    /// and Card1..Card9 plus FriendCard under each deck view. UiPartsAssetPath and
    /// UiPartsAssetPath2 are asset bundle names passed to AssetBundleMng.
    /// </summary>
    private const string DeckParentObjectName = "DeckView";
    private const string DeckScrollViewObjectName = "DeckScrollView";
    private const string DeckObjectName = "Deck";
    private const string DeckCardObjectName = "Card";
    private const string DeckStatusObjectName = "DeckStatus";
    private const string ChangeLeftObjectName = "ChangeLeft";
    private const string ChangeRightObjectName = "ChangeRight";
    private const string FriendCardObjectName = "FriendCard";
    private const string CardFrameObjectName = "Frame";
    private const string UiPartsAssetPath = "uiparts";
    private const string UiPartsAssetPath2 = "uiparts02"; //デッキ内特別枠追加

    private struct ResourceName
    {
        /// <summary>
        /// Sprite names loaded from the uiparts bundle by appending ".png", e.g. DeckBackground
        /// becomes "Card_Deck_Formation_BackGround_Card.png". SwitchMainDeckGrayButton and
        /// MultiSelectButton name the same sprite.
        /// </summary>
        public const string UiParts = "Parts_640x1136px";
        public const string UiCardSelectParts = "Parts_CardSelectMock";
        public const string PageDotDisable = "_UI_PageDot_Disable";
        public const string PageDotEnable = "_UI_PageDot_Enable";
        public const string UIArrowLsizeL = "_UI_Arrow_Lsize_L";
        public const string UIArrowLsizeR = "_UI_Arrow_Lsize_R";
        public const string SwitchMainDeckGrayButton = "_UI_Dialog_S_Button_No";
        public const string SwitchMainDeckButton = "_UI_Dialog_S_Button_Yes";
        public const string UIDialogButtonOK = "_UI_Dialog_Button_OK"; // デバッグボタン

        public const string DeckStatusBackground = "Card_Deck_Formation_BackGround_info";
        public const string DeckBackground = "Card_Deck_Formation_BackGround_Card";
        public const string DeckInfoBackground = "Card_Deck_Formation_DeckNumber";
        public const string DeckStatusHeadBackground = "Card_Deck_Parameter";
        public const string LeaderCardFrame = "Card_SelectDeck_Leader";
        public const string FriendCardFrame = "Card_SelectDeck_Friend";
        public const string MultiSelectButton = "_UI_Dialog_S_Button_No";
        public const string SpecialMark = "Icon_Special"; //デッキ内特別枠追加

        public const string Costume_Change_Text_Background = "Costume_Change_Text_Background";
    }

    private struct TextName
    {
        public const string DeckName = "DeckName";
        public const string DeckNo = "DeckNo";
    }

    public int initViewDeckId { get; private set; }
    // 表示中のデッキNoビュー
    public int SelectDeckId { get; private set; }
    // メインデッキ(固定でクエストに参加する)
    public int MainDeckId { get; private set; }
    // デッキの最大コスト値
    public int DeckMaxCost { get; private set; }

    /// <summary>
    /// Deck ids run from DeckIdStartNum to DeckIdStartNum + DeckMaxCount - 1 (1..9 by default) and
    /// map to scroll screen id - DeckIdStartNum. Card orders start at DeckCardIdStartNum and are
    /// stored at array index order - DeckCardIdStartNum, so order 1 is index 0, the leader. Several
    /// loops use DeckMaxCount or DeckCardMaxCount directly as the inclusive upper bound, which
    /// matches these ranges only while both start numbers are 1.
    /// </summary>
    public int DeckIdStartNum = 1;
    public int DeckCardIdStartNum = 1;
    /// <summary>
    /// DeckMaxCount sizes DeckObjects and deckDotSprites. DeckCardMaxCount sizes each deck's
    /// UserCard array, so a stored DECK_ORDER above it indexes past the array and throws.
    /// </summary>
    public int DeckMaxCount = 9;
    public int DeckCardMaxCount = 9;

    // デッキ内カードデータの格納
    private Dictionary<int, UserCard[]> userDeckCardDataDic;
    // デッキのステータス情報を格納
    private Dictionary<int, DeckStatus> userDeckStatusDic;
    // デッキのステータス情報(他プレイヤー用)を格納
    private Dictionary<int, DeckStatus> customDeckStatusDic;
    //他プレイヤーデッキ内容待機場所
    private List< L_DECK_STATUS > lDeckStatusList;
    //他プレイヤーデッキ内特別枠拘置場所
    private List<L_DECK_SPECIAL_CARD> lDeckSpecialCardList;

    // デッキのスクロールするビュー
    private GameObject deckScrollViewObject;
    // デッキのスクロールするビュー内に作ったデッキ達(1～9)
    public GameObject[] DeckObjects;
    // デッキ編成左切り替えボタン
    private GameObject deckChangeLeftButton;
    // デッキ編成右切り替えボタン
    private GameObject deckChangeRightButton;
    // デッキ名Text
    private Text deckNameLabel;
    // デッキ番号Text
    private Text deckNoLabel;
    // 総合攻撃力
    private Text valueAttTotalLabel;
    // 総合防御力
    private Text valueDefTotalLabel;
    // 総合HP
    private Text valueHPTotalLabel;
    // 総合コスト
    private Text valueCostTotalLabel;
    // メイン編成切り替えボタン
    private GameObject changeMainDeckButton;
    /// <summary>
    /// OK button of the DebugDialog, labelled with the GoToQuest text in settingObjects.
    /// </summary>
    private GameObject buttonOK;
    // デッキ下部のドット(ページコントロールタブ見たいの)
    private Image[] deckDotSprites;

    // スクロールコンポーネント
    public HorizontalScrollSnap HorizontalScrollSnap;

    // デッキ下部ドットのアクティブ状態
    private Sprite selectDeckDotEnableSprite;
    // デッキ下部ドットの非アクティブ状態
    private Sprite selectDeckDotDisableSprite;

    // メイン編成切り替えボタンのアクティブ状態
    private Sprite switchMainDeckEnableSprite;
    // メイン編成切り替えボタンの非アクティブ状態
    private Sprite switchMainDeckDisableSprite;

    // 初回構築判定
    private bool isInit;

    // 冒険に行くボタン
    private GameObject gotoQuestButton;
    // 冒険に行くボタンのボタンスクリプト
    private Button gotoQuestButtonUIButton;
    // 条件不足のダイアログ
    private Text limitLabel;

    //デッキ内特別枠追加
    private GameObject specialMarkPrefab;

    private DeckSelect deckSelect;

    // デバッグ用UI
    private GameObject debugObj;
    private GameObject debugButtonObj;
    private GameObject debugScrollView;
    /// <summary>
    /// Panel named "Mask" that covers the go-to-quest area and holds limitLabel. EnableGoButtonMask
    /// shows it when SetLimitDeckCards fails, and DisableGoButtonMask hides it. It is assigned in
    /// settingObjects.
    /// </summary>
    GameObject debugMask;

    // ローカルデッキデータからどのIndexにデッキを挿入するか定義する
    private int[] deckQueue = { 0, 0, 1, 2, 3, 4, 6, 7, 8, 9, 5 };

    /// <summary>
    /// Looks the scroll view up once and assigns onEndSnap, replacing any previous callback, so
    /// every finished snap reaches OnEndSnap. GameObject.Find returns only active objects. When
    /// none is found, HorizontalScrollSnap keeps its inspector value and no callback is set.
    /// </summary>
    void Awake()
    {
        if (GameObject.Find(DeckScrollViewObjectName) != null)
        {
            HorizontalScrollSnap = GameObject.Find(DeckScrollViewObjectName).GetComponent<HorizontalScrollSnap>();
            HorizontalScrollSnap.onEndSnap = OnEndSnap;
        }
    }

    void Start()
    {
    }

    /// <summary>
    /// Cards of the temporary deck read by getDeckCards, placed in a 10-slot array through
    /// deckQueue; null when no L_TEMP_DECK rows exist.
    /// </summary>
    public UserCard[] UserCards { get; private set; }

    /// <summary>
    /// 初期化関数
    /// </summary>
    /// <param name="initViewDeckId">1～9</param>
    /// <returns></returns>
    public IEnumerator Init(int initViewDeckId)
    {
        // Calls the three-argument overload with no other-player lists. StartCoroutine runs that
        // coroutine up to its first yield, and it has none before its end. All loading, and the
        // part of settingObjects before its wait, therefore finish before this one returns.
        StartCoroutine(Init(initViewDeckId, null, null));
        yield break;
    }

    /// <summary>
    /// 初期化関数
    /// </summary>
    /// <param name="initViewDeckId">1～9</param>
    /// <param name="lDeckStatusList">他プレイヤーデッキ内容</param>
    /// <param name="lDeckSpecialCardList">他プレイヤーデッキ内内部カード</param>
    public IEnumerator Init(int initViewDeckId , List<L_DECK_STATUS> lDeckStatusList , List<L_DECK_SPECIAL_CARD> lDeckSpecialCardList)
    {
        // ユーザーデッキの情報を読み込み
        loadUserDeckData();
        // ユーザーデッキ別ユーザーカード情報を読み込み
        loadUserDeckCardData();
        // ユーザーデッキごとのステータス情報を読み込む
        loadUserDeckStatus();


        // The three loaders run first because SetDeckCards and the limit checks read
        // userDeckCardDataDic and userDeckStatusDic, and the range check below falls back to
        // MainDeckId, which loadUserDeckData sets. getDeckCards also refreshes the lDeckStatusList
        // and lDeckSpecialCardList fields, which the same-named parameters here hide.
        UserCards = getDeckCards();
        // 未指定なら1番デッキ
        if (initViewDeckId == 0)
        {
            // 0 means no deck was requested, and deck 1 is shown.
            initViewDeckId = 1;
        }

        //他プレイヤーの場合
        if( Singleton<MC_GameMaster>.getInstance.TargetMode == FriendMode.StageSelect )
        {
            // In StageSelect the lists always come from local storage, replacing whatever the
            // caller passed. They hold the other player's deck totals and special slots.
            lDeckStatusList = Singleton<MC_LocalData>.getInstance.loadData<L_DECK_STATUS>();
            lDeckSpecialCardList = Singleton<MC_LocalData>.getInstance.loadData<L_DECK_SPECIAL_CARD>();
        }

        if ( lDeckStatusList != null) //他人の場合
        {
            // A fresh dictionary on each call. Once it is non-null, SetDeckTotalParameter reads
            // only these totals and never the user's own.
            customDeckStatusDic = new Dictionary<int, DeckStatus>();
            for (var i = 0; i < lDeckStatusList.Count; i++)
            {
                DeckStatus status = new DeckStatus
                {
                    TotalAttack = lDeckStatusList[i].ATT_TOTAL,
                    TotalDefense = lDeckStatusList[i].DEF_TOTAL,
                    TotalHp = lDeckStatusList[i].HP_TOTAL,
                    BonusAttack = lDeckStatusList[i].ATT_BONUS,
                    BonusDefense = lDeckStatusList[i].DEF_BONUS,
                    BonusHp = lDeckStatusList[i].HP_BONUS,
                    TotalCost = lDeckStatusList[i].COST_TOTAL
                };
                // Dictionary.Add throws ArgumentException when two rows share a DECK_ID, so the
                // list must hold one row per deck.
                customDeckStatusDic.Add(lDeckStatusList[i].DECK_ID, status);
            }
        }

        // Runs before settingObjects. It reaches the deck views through GameObject.Find from
        // DeckContents rather than through deckScrollViewObject, which is still unset on the first
        // call. Special-slot marks are added only when lDeckSpecialCardList is non-null.
        SetDeckCards(lDeckSpecialCardList);

        // デッキ表示番号が範囲内か
        if (initViewDeckId < DeckIdStartNum ||
            initViewDeckId > DeckIdStartNum + DeckMaxCount - 1)
        {
            // Out-of-range ids fall back to the main deck: with DeckIdStartNum 1 and DeckMaxCount
            // 9, a request for 10 shows MainDeckId. MainDeckId is 0 when no U_STATUS row exists,
            // and ChangeDeck then ignores the resulting index -1.
            SelectDeckId = MainDeckId;
        }
        else
        {
            SelectDeckId = initViewDeckId;
        }
        
        // リソースファイルを挿入
        StartCoroutine(settingObjects());

        // settingObjects has already run up to its one-frame wait. It resumes next frame and calls
        // ChangeDeck(SelectDeckId).
        yield break;
    }

    void Update()
    {

    }

    /// <summary>
    /// Called by HorizontalScrollSnap when a snap ends. Besides Init, this is where SelectDeckId is
    /// set, so it keeps the selection in step with the visible screen and then refreshes the
    /// labels, the main-deck button and the limit check for it.
    /// </summary>
    void OnEndSnap(int screen)
    {
        // The snapped screen index is 0-based; ChangeDeck converts the other way with deckId
        // - DeckIdStartNum.
        SelectDeckId = screen + DeckIdStartNum;
        // 合計値の更新
        UpdateDeckTotalParameter();
        // デッキ編成Rightの見た目をｱｸﾃｨﾌﾞに
        SetDeckTotalParameter();

        // The main-deck button is disabled while the selected deck already is the main deck.
        updateMainDeckButtonEnable();

        if (Singleton<MC_GameMaster>.getInstance.TargetMode == FriendMode.StageSelect)
        {
            // Limits are checked only in StageSelect. The check tints failing cards and toggles
            // the go button for the newly selected deck.
            SetLimitDeckCards(SelectDeckId, false);
        }
        // 描画デッキ番号登録処理
        Singleton<MC_GameMaster>.getInstance.LastSelectedDeckId = SelectDeckId;
    }

    /// <summary>
    /// ユーザーデッキ情報を登録する
    /// </summary>
    /// <param name="userDeckList"></param>
    public void RegisterUserDeckList(List<U_DECK> userDeckList)
    {
        //最新データを取得
        var saveUDeckList = Singleton<MC_LocalData>.getInstance.loadData<U_DECK>();

        // Merges a batch of slot changes into the stored U_DECK rows keyed by (DECK_ID,
        // DECK_ORDER). Each entry first removes the row at its slot. An entry with ID_CARD_ID -1
        // stops there and clears the slot, and any other entry is added in its place. Example:
        // {deck 2, order 3, card 501} replaces whatever stood at deck 2 slot 3, while {deck 2,
        // order 3, card -1} leaves that slot empty.
        int cardId = 0;
        int deckId = 0;
        int deckOrder = 0;

        for (var i = 0; i < userDeckList.Count; i++)
        {
            cardId = userDeckList[i].ID_CARD_ID;
            deckId = userDeckList[i].DECK_ID;
            deckOrder = userDeckList[i].DECK_ORDER;

            // 登録データが -1でなければ
            if (cardId != -1)
            {
                // RemoveAll runs the lambda at once, so it reads the current values of deckId and
                // deckOrder even though they are shared across iterations.
                saveUDeckList.RemoveAll(x => x.DECK_ID == deckId && x.DECK_ORDER == deckOrder);
                saveUDeckList.Add(userDeckList[i]);
            }
            else
            {
                // クリア用コードだったら
                saveUDeckList.RemoveAll(x => x.DECK_ID == deckId && x.DECK_ORDER == deckOrder);
            }
        }

        // Local登録
        Singleton<MC_LocalData>.getInstance.saveData(saveUDeckList);

        // ステータス情報更新
        loadUserDeckData();
        // Reloads MainDeckId, DeckMaxCost and the card dictionary. userDeckStatusDic keeps its old
        // totals until a status register method reloads it.
        loadUserDeckCardData();
    }

    /// <summary>
    /// ユーザーデッキ情報を登録する
    /// </summary>
    /// <param name="deckId"></param>
    /// <param name="userDeckList"></param>
    public void RegisterUserDeckList(int deckId, List<U_DECK> userDeckList)
    {
        //最新データを取得
        var saveUDeckList = Singleton<MC_LocalData>.getInstance.loadData<U_DECK>();
        // Replaces deck deckId as a whole: all stored rows of that deck are dropped and the given
        // rows are appended as they are, whatever DECK_ID they carry. An empty list therefore
        // empties the deck.
        saveUDeckList.RemoveAll(x => x.DECK_ID == deckId);

        for (var i = 0; i < userDeckList.Count; i++)
        {
            saveUDeckList.Add(userDeckList[i]);
        }

        // Local登録
        Singleton<MC_LocalData>.getInstance.saveData(saveUDeckList);

        // ステータス情報更新
        loadUserDeckData();
        loadUserDeckCardData();
    }

    /// <summary>
    /// ユーザーデッキを登録する
    /// </summary>
    /// <param name="userDeck"></param>
    public void RegisterUserDeck(U_DECK userDeck)
    {
        // 最新データを取得
        var saveUDeckList = Singleton<MC_LocalData>.getInstance.loadData<U_DECK>();

        // 登録する
        for (var i = 0; i < saveUDeckList.Count; i++)
        {
            // An existing row with the same deck and order is overwritten; if none matches, the
            // row is added below.
            if (saveUDeckList[i].DECK_ID == userDeck.DECK_ID &&
                saveUDeckList[i].DECK_ORDER == userDeck.DECK_ORDER)
            {
                saveUDeckList[i] = userDeck;
            }
        }
        // A match above was overwritten with this same object, so Contains finds it and nothing is
        // added twice. With no match the row is appended. If several stored rows share the slot,
        // each is overwritten with it.
        if (!saveUDeckList.Contains(userDeck))
        {
            // Afterwards only the card array of userDeck.DECK_ID is reloaded, and the cached
            // arrays of other decks stay as they were.
            saveUDeckList.Add(userDeck);
        }

        // Local登録
        Singleton<MC_LocalData>.getInstance.saveData(saveUDeckList);

        // ユーザーデッキ別ユーザーカード情報を読み込み
        loadUserDeckCardData(userDeck.DECK_ID);
    }

    /// <summary>
    /// ユーザーデッキのステータス情報を登録する
    /// </summary>
    /// <param name="userDeckStatusList"></param>
    public void RegisterUserDeckStatusList(List<U_DECK_STATUS> userDeckStatusList)
    {
        //最新データを取得
        var saveUDeckList = Singleton<MC_LocalData>.getInstance.loadData<U_DECK_STATUS>();

        // The same merge as RegisterUserDeckList, but keyed by DECK_ID alone: each entry replaces
        // the stored row of its deck, and an entry with DECK_ID -1 is never saved. The status
        // dictionary is then rebuilt from storage.
        int deckId = 0;

        for (var i = 0; i < userDeckStatusList.Count; i++)
        {
            deckId = userDeckStatusList[i].DECK_ID;

            // 登録データが -1でなければ
            if (deckId != -1)
            {
                saveUDeckList.RemoveAll(x => x.DECK_ID == deckId);
                saveUDeckList.Add(userDeckStatusList[i]);
            }
            else
            {
                // クリア用コードだったら
                saveUDeckList.RemoveAll(x => x.DECK_ID == deckId);
            }
        }

        // Local登録
        Singleton<MC_LocalData>.getInstance.saveData(saveUDeckList);

        // ステータス情報更新
        loadUserDeckStatus();
    }

    /// <summary>
    /// ユーザーデッキのステータス情報を登録する
    /// </summary>
    /// <param name="userDeckStatus"></param>
    public void RegisterUserDeckStatus(U_DECK_STATUS userDeckStatus)
    {
        // Local登録
        Singleton<MC_LocalData>.getInstance.saveData(userDeckStatus);

        // ステータス情報更新
        loadUserDeckStatus(userDeckStatus.DECK_ID);
    }

    /// <summary>
    /// ユーザーのメインデッキを更新する
    /// </summary>
    /// <param name="mainDeckId"></param>
    public void UpdateUserMainDeck(int mainDeckId)
    {
        // 更新
        MainDeckId = mainDeckId;

        // ユーザーステータスを取得
        var uStatusList = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>();
        // 更新データかぶせる
        if (uStatusList != null && uStatusList.Count > 0)
        {
            // Only the first U_STATUS row is treated as the player's. With no row, only the
            // in-memory MainDeckId changes and MC_User.SetU_Status is not called.
            uStatusList[0].MAIN_DECK_ID = mainDeckId;
            MC_User.SetU_Status(uStatusList[0]);
        }
    }

    /// <summary>
    /// デッキのリーダーが設定されているかどうか
    /// </summary>
    public bool CheckExistDeckLeaderCard(int deckId)
    {
        // Slot 0 of a deck's card array is the leader (DECK_ORDER 1). Returns false when the card
        // dictionary is not loaded yet or the deck has no stored rows. Unlike
        // GetUserDeckCardDatas, it does no lazy load.
        if (userDeckCardDataDic != null)
        {
            if (userDeckCardDataDic.ContainsKey(deckId))
            {
                return userDeckCardDataDic[deckId][0] != null;
            }
        }
        return false;
    }

    /// <summary>
    /// ユーザーデッキ情報を読み込む
    /// </summary>
    private void loadUserDeckData()
    {
        // ユーザー情報
        var uStatus = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>();
        // With no user status, MainDeckId and DeckMaxCost fall back to 0. SetDeckTotalParameter
        // then shows costs as "n/0", and Init maps an out-of-range request to deck 0.
        if (uStatus == null || uStatus.Count == 0)
        {
            MainDeckId = 0;
            DeckMaxCost = 0;
        }
        else
        {
            // ユーザーデッキを更新
            MainDeckId = uStatus[0].MAIN_DECK_ID;
            DeckMaxCost = uStatus[0].CARD_COST_MAX;
        }
    }

    /// <summary>
    /// ユーザーデッキごとのステータス情報を読み込む
    /// </summary>
    private void loadUserDeckStatus()
    {
        if (userDeckStatusDic == null)
        {
            userDeckStatusDic = new Dictionary<int, DeckStatus>();
        }
        else
        {
            userDeckStatusDic.Clear();
        }

        // ローカルに保存してしるユーザデッキを取得マスタから取る必要なし
        var uDeckStatusList = Singleton<MC_LocalData>.getInstance.loadData<U_DECK_STATUS>();

        // 全て0で初期化
        for (var deckId = DeckIdStartNum; deckId <= DeckMaxCount; deckId++)
        {
            // Every deck id in range gets an all-zero entry first, so GetUserDeckStatus returns a
            // status rather than null for a deck with no stored row. Bonus fields are not set
            // here.
            userDeckStatusDic.Add(deckId, new DeckStatus
            {
                TotalAttack = 0,
                TotalCost = 0,
                TotalDefense = 0,
                TotalHp = 0
            });
        }

        if (uDeckStatusList != null)
        {
            // ローカルに保存してあるデータと全て0のステータスを入れたものを上書きつーかかぶせる
            int deckId = 0;
            for (var i = 0; i < uDeckStatusList.Count; i++)
            {
                deckId = uDeckStatusList[i].DECK_ID;

                // Rows for deck ids outside the seeded range are ignored. If a deck has several
                // rows, the last one read wins.
                if (userDeckStatusDic.ContainsKey(deckId))
                {
                    // 全て0のステータスを入れたものにかぶせる
                    userDeckStatusDic[deckId].TotalAttack = uDeckStatusList[i].ATT_TOTAL;
                    userDeckStatusDic[deckId].TotalDefense = uDeckStatusList[i].DEF_TOTAL;
                    userDeckStatusDic[deckId].TotalHp = uDeckStatusList[i].HP_TOTAL;
                    userDeckStatusDic[deckId].TotalCost = uDeckStatusList[i].COST_TOTAL;
                    userDeckStatusDic[deckId].BonusAttack = uDeckStatusList[i].ATT_BONUS;
                    userDeckStatusDic[deckId].BonusDefense = uDeckStatusList[i].DEF_BONUS;
                    userDeckStatusDic[deckId].BonusHp = uDeckStatusList[i].HP_BONUS;
                }
            }
        }
    }

    /// <summary>
    /// ユーザーデッキごとの情報を読み込む
    /// </summary>
    /// <param name="deckId"></param>
    private void loadUserDeckStatus(int deckId)
    {
        // Reloads one deck's totals. It expects userDeckStatusDic to exist already, as built by
        // the parameterless overload, and ignores ids outside DeckIdStartNum..DeckMaxCount.
        if (DeckIdStartNum <= deckId && deckId <= DeckMaxCount)
        {
            // デッキステータス情報に新しい項目追加
            if (!userDeckStatusDic.ContainsKey(deckId))
            {
                userDeckStatusDic.Add(deckId, new DeckStatus());
            }

            var filter = new Dictionary<string, object>();
            filter.Add("DECK_ID", deckId);
            // Only the first returned row is copied.
            var uDeckStatusList = Singleton<MC_LocalData>.getInstance.loadData<U_DECK_STATUS>(filter);
            if (uDeckStatusList != null && uDeckStatusList.Count > 0)
            {
                userDeckStatusDic[deckId].TotalAttack = uDeckStatusList[0].ATT_TOTAL;
                userDeckStatusDic[deckId].TotalDefense = uDeckStatusList[0].DEF_TOTAL;
                userDeckStatusDic[deckId].TotalHp = uDeckStatusList[0].HP_TOTAL;
                userDeckStatusDic[deckId].TotalCost = uDeckStatusList[0].COST_TOTAL;
                userDeckStatusDic[deckId].BonusAttack = uDeckStatusList[0].ATT_BONUS;
                userDeckStatusDic[deckId].BonusDefense = uDeckStatusList[0].DEF_BONUS;
                userDeckStatusDic[deckId].BonusHp = uDeckStatusList[0].HP_BONUS;
            }
            else
            {
                // With no stored row the entry becomes null rather than zero. GetUserDeckStatus
                // then returns null for this deck and SetDeckTotalParameter leaves the labels
                // unchanged. The full reload keeps zeros in the same situation.
                userDeckStatusDic[deckId] = null;
            }
        }
    }

    /// <summary>
    /// ユーザーデッキ別ユーザーカード情報を読み込む
    /// </summary>
    private void loadUserDeckCardData()
    {
        // Rebuilds every deck's card array from the stored U_DECK rows. Decks without rows get no
        // entry, so GetUserDeckCardDatas returns null for them.
        if (userDeckCardDataDic == null)
        {
            userDeckCardDataDic = new Dictionary<int, UserCard[]>();
        }
        else
        {
            userDeckCardDataDic.Clear();
        }

        var userDeckList = Singleton<MC_LocalData>.getInstance.loadData<U_DECK>();
        // With no stored rows, or with no owned cards below, the dictionary stays empty.
        if (userDeckList == null || userDeckList.Count == 0)
        {
            return;
        }

        var userCardList = GetUserCardList();
        if (userCardList == null || userCardList.Count == 0)
        {
            return;
        }

        var deckOrder = 0;
        for (var i = 0; i < userDeckList.Count; i++)
        {
            // ユーザーデッキ別ユーザーカード情報を新しい項目追加
            if (!userDeckCardDataDic.ContainsKey(userDeckList[i].DECK_ID))
            {
                // An array is created on a deck's first row and sized DeckCardMaxCount; slots
                // without a row stay null.
                userDeckCardDataDic.Add(userDeckList[i].DECK_ID,
                    new UserCard[DeckCardMaxCount]);
            }

            // DECK_ORDER is 1-based: order 1 goes to index 0, the leader, and order 9 goes to
            // index 8. Orders outside 1..DeckCardMaxCount throw IndexOutOfRangeException.
            deckOrder = userDeckList[i].DECK_ORDER - DeckCardIdStartNum;
            // When two rows name the same slot, the first one read is kept.
            if (userDeckCardDataDic[userDeckList[i].DECK_ID][deckOrder] != null)
            {
                continue;
            }

            // Find matches on UserCard.Id, the owned-card id. It stores null when no owned card
            // has that id, and SetDeckCards then draws the slot as empty.
            userDeckCardDataDic[userDeckList[i].DECK_ID][deckOrder]
                = userCardList.Find(card => card.Id == userDeckList[i].ID_CARD_ID);
        }
    }

    /// <summary>
    /// ユーザーデッキごとのデッキに設定されているカード情報を読み込む
    /// </summary>
    /// <param name="deckId"></param>
    private void loadUserDeckCardData(int deckId)
    {
        // Reloads one deck's card array in place: an existing array is nulled slot by slot and
        // refilled, so code holding that array sees the new contents. Ids outside
        // DeckIdStartNum..DeckMaxCount are ignored, and userDeckCardDataDic must already exist.
        if (DeckIdStartNum <= deckId && deckId <= DeckMaxCount)
        {
            // 値を初期化
            if (userDeckCardDataDic.ContainsKey(deckId))
            {
                for (var i = 0; i < userDeckCardDataDic[deckId].Length; i++)
                {
                    userDeckCardDataDic[deckId][i] = null;
                }
            }
            else
            {
                userDeckCardDataDic.Add(deckId, new UserCard[DeckCardMaxCount]);
            }

            var userCardList = GetUserCardList();
            if (userCardList == null || userCardList.Count == 0)
            {
                // With no owned cards the deck is left with an all-null array.
                return;
            }

            // カード情報取得
            var filter = new Dictionary<string, object>();
            filter.Add("DECK_ID", deckId);
            var userDeckList = Singleton<MC_LocalData>.getInstance.loadData<U_DECK>(filter);
            if (userDeckList != null)
            {
                var deckOrder = 0;
                {
                    for (var i = 0; i < userDeckList.Count; i++)
                    {
                        // Unlike the full reload, a later row for the same slot overwrites an
                        // earlier one.
                        deckOrder = userDeckList[i].DECK_ORDER - DeckCardIdStartNum;
                        userDeckCardDataDic[deckId][deckOrder]
                            = userCardList.Find(card => card.Id == userDeckList[i].ID_CARD_ID);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 現在セットされているデッキ情報(リーダー、2枚～5枚目)を取得
    /// </summary>
    /// <returns></returns>
    private UserCard[] getDeckCards()
    {
        //最新データを取得
        var lTempDeckList = Singleton<MC_LocalData>.getInstance.loadData<L_TEMP_DECK>();
        // nullの場合DBがない可能性
        if (lTempDeckList == null || lTempDeckList.Count == 0)
        {
            // No temporary deck rows: UserCards becomes null and the other-player lists are not
            // refreshed.
            return null;
        }

        lDeckStatusList = Singleton<MC_LocalData>.getInstance.loadData<L_DECK_STATUS>();
        lDeckSpecialCardList = Singleton<MC_LocalData>.getInstance.loadData<L_DECK_SPECIAL_CARD>();
        // Ten slots are filled through deckQueue, which maps a stored DECK_ORDER to a slot. Orders
        // 0 and 1 both go to slot 0, orders 2..5 go to slots 1..4, orders 6..9 stay at 6..9, and
        // order 10 goes to slot 5. DECK_ORDER must lie in 0..10, since deckQueue has 11 entries.
        // When two rows hit one slot, the later one wins.
        UserCard[] cards = new UserCard[10];
        // リーダーデータより設定する : LOCALDATAのデッキオーダー順がカードの順番ではないため、ローカルデータからの格納順を定義しておく
        for (var i = 0; i < lTempDeckList.Count; i++)
        {
            //ボタン名の位置にカードデータを設定する
            cards[deckQueue[lTempDeckList[i].DECK_ORDER]] = new UserCard(lTempDeckList[i]);
        }
        return cards;
    }

    /// <summary>
    /// ユーザーデッキのステータスを取得する
    /// </summary>
    /// <param name="deckId"></param>
    /// <returns></returns>
    public DeckStatus GetUserDeckStatus(int deckId)
    {
        // Builds the status dictionary on first use. Returns null for an id with no entry, e.g.
        // one outside 1..9, or for a deck whose single-deck reload found no row.
        if (userDeckStatusDic == null)
        {
            loadUserDeckStatus();
        }

        DeckStatus value = null;
        userDeckStatusDic.TryGetValue(deckId, out value);

        return value;
    }

    /// <summary>
    /// ユーザーデッキの編成に使用しているカード情報を取得する
    /// </summary>
    /// <param name="deckId"></param>
    /// <returns></returns>
    public UserCard[] GetUserDeckCardDatas(int deckId)
    {
        // Builds the card dictionary on first use. Returns null for a deck with no stored rows,
        // which SetDeckCards treats as an empty deck.
        if (userDeckCardDataDic == null)
        {
            loadUserDeckCardData();
        }

        UserCard[] value = null;
        userDeckCardDataDic.TryGetValue(deckId, out value);

        return value;
    }

    /// <summary>
    /// ユーザー所持カード情報を取得
    /// </summary>
    /// <returns></returns>
    public List<UserCard> GetUserCardList()
    {
        // Every call builds new UserCard objects from the L_CARD rows, so the deck marks set by
        // updateDeckInfo reflect current storage and never carry over between calls. The list is
        // empty, never null, when no cards are stored.
        var userCardList = new List<UserCard>();
        var cards = Singleton<MC_LocalData>.getInstance.loadData<L_CARD>();
        if (cards != null && cards.Count > 0)
        {
            for (var i = 0; i < cards.Count; i++)
            {
                userCardList.Add(new UserCard(cards[i]));
            }
        }

        // カードデータにデッキ情報をセットする
        updateDeckInfo(ref userCardList);
        return userCardList;
    }

    /// <summary>
    /// カードデータにデッキ情報をセットする
    /// </summary>
    private void updateDeckInfo(ref List<UserCard> userCardList)
    {
        if (userCardList != null && userCardList.Count > 0)
        {
            List<U_DECK> uDeckList 
                = Singleton<MC_LocalData>.getInstance.loadData<U_DECK>();

            if (uDeckList != null && uDeckList.Count > 0)
            {
                for (var i = 0; i < uDeckList.Count; i++)
                {
                    // 検索して
                    UserCard card = userCardList.Find(obj => 
                    obj.Id == uDeckList[i].ID_CARD_ID);
                    // Rows whose card is not owned are skipped. A card used in several decks
                    // receives one SetDeckIdBit and SetDeckOrder call per row.
                    if (card != null)
                    {
                        // あったら
                        card.SetDeckIdBit(uDeckList[i].DECK_ID);
                        card.SetDeckOrder(uDeckList[i].DECK_ID, uDeckList[i].DECK_ORDER);
                    }
                }
            }
        }
    }

    /// <summary>
    /// デッキ変更可能かどうか
    /// </summary>
    private void updateChangeDeckButonEnable()
    {
        // The left arrow shows above the first deck and the right arrow up to the second-to-last.
        // With start 1 and 9 decks, deck 1 hides left, deck 9 hides right (9 <= 8 fails), and
        // decks 2..8 show both. SetEnableChangeDeckButton toggles active state, so the arrows
        // disappear rather than turn gray.
        SetEnableChangeDeckButton((SelectDeckId > DeckIdStartNum),
            (SelectDeckId <= (DeckMaxCount - DeckIdStartNum)));
    }

    /// <summary>
    /// デッキ合計値を更新
    /// </summary>
    public void UpdateDeckTotalParameter()
    {
        // Only reads the selected deck's status; the call builds userDeckStatusDic if it does not
        // exist yet. SetDeckTotalParameter writes the labels.
        DeckStatus status = GetUserDeckStatus(SelectDeckId);
    }

    /// <summary>
    /// メインデッキを更新
    /// </summary>
    public void UpdateMainDeck(int deckId)
    {
        // Only changes the main deck id. The main-deck button is refreshed by
        // updateMainDeckButtonEnable on the next snap.
        UpdateUserMainDeck(deckId);
    }

    /// <summary>
    /// 現在選択中のデッキを変更ボタンが使用可能かどうか
    /// </summary>
    private void updateMainDeckButtonEnable()
    {
        if (MainDeckId == SelectDeckId)
        {
            DisaleChangeMainDeckButton();
        }
        else
        {
            EnabaleChangeMainDeckButton();
        }
    }

    /// <summary>
    /// デッキ編成左切り替えボタンタップ
    /// </summary>
    public void OnChangeLeftButtonClick()
    {
        // Home must sit on this object or an ancestor; otherwise GetComponentInParent returns null
        // and the sound call throws. No deck switching happens here, and the limit check runs for
        // SelectDeckId as it stands when the click arrives.
        Home main = GetComponentInParent<Home>();
        main.GetComponent<Home>().playSe_Button(true);

        if (Singleton<MC_GameMaster>.getInstance.TargetMode == FriendMode.StageSelect)
        {
            SetLimitDeckCards(SelectDeckId, false);
        }
    }

    /// <summary>
    /// デッキ編成右切り替えボタンタップ
    /// </summary>
    public void OnChangeRightButtonClick()
    {
        // Same as the left button: a sound, then in StageSelect a limit check on the current
        // SelectDeckId.
        Home main = GetComponentInParent<Home>();
        main.GetComponent<Home>().playSe_Button(true);

        if (Singleton<MC_GameMaster>.getInstance.TargetMode == FriendMode.StageSelect)
        {
            SetLimitDeckCards(SelectDeckId, false);
        }
    }

    /// <summary>
    /// Binds the scene to this component. It finds each named object under DeckContents, assigns
    /// sprites from the uiparts bundle, fills the localized labels through MC_CommonText, and
    /// caches the Text, Image and button references that later methods write to. Everything runs in
    /// one frame up to the single yield; on the following frame ChangeDeck scrolls to SelectDeckId.
    /// ResetGrayOutCard, setGrayOutCard, SetLimitDeckCards and SetFriendCard use the
    /// deckScrollViewObject set here.
    /// </summary>
    IEnumerator settingObjects()
    {
        GameObject obj = null;
        GameObject labelsObj = null;
        Text text = null;

        AssetBundle _asset = Singleton<AssetBundleMng>.getInstance
                                                      .getAssetBundle(UiPartsAssetPath);
        Sprite _sp = null;

        // GameObject.Find sees only active objects, so DeckContents must be active when this runs.
        GameObject deckView = GameObject.Find("DeckContents")
                                        .transform.FindChild(DeckParentObjectName).gameObject;
        if (deckView != null)
        {
            Image deckBackgroundSprite = deckView.GetComponent<Image>();
            if (deckBackgroundSprite != null)
            {
                // 背景設定
                _sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png",
                    ResourceName.DeckBackground));
                deckBackgroundSprite.GetComponent<Image>().sprite = _sp;
                deckBackgroundSprite.GetComponent<Image>().color
                    = new Color(255, 255, 255, 255);
            }

            // デッキ編成のスクロールビューを見つけて取得
            deckScrollViewObject = deckView.transform.FindChild(DeckScrollViewObjectName).gameObject;
            if (deckScrollViewObject != null)
            {
                // デッキ編成のスクロールビュー内にあるデッキビューを見つけて取得
                DeckObjects = new GameObject[DeckMaxCount];
                // Fills DeckObjects in deck order with Content/Deck1..Deck9, so an array index
                // equals the deck id minus DeckIdStartNum. ChangeDeck and GetDeckObjectIndex rely
                // on this.
                for (var deckOrder = DeckCardIdStartNum;
                    deckOrder < DeckIdStartNum + DeckMaxCount; deckOrder++)
                {
                    DeckObjects[deckOrder - DeckIdStartNum] = deckScrollViewObject.transform.FindChild("Content")
                                                                                  .transform.FindChild(DeckObjectName + deckOrder.ToString())
                                                                                  .gameObject;
                }
            }

            // 編成切り替えボタンを見つけて取得
            deckChangeLeftButton = deckView.transform.FindChild("ChangeDeck")
                                           .transform.FindChild(ChangeLeftObjectName).gameObject;
            if (deckChangeLeftButton != null)
            {
                // ボタン画像設定
                _sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png",
                    ResourceName.UIArrowLsizeL));
                deckChangeLeftButton.GetComponent<Image>().sprite = _sp;
                deckChangeLeftButton.GetComponent<Image>().color
                    = new Color(255, 255, 255, 255);
            }

            // 編成切り替えボタンを見つけて取得
            deckChangeRightButton = deckView.transform.FindChild("ChangeDeck")
                                            .transform.FindChild(ChangeRightObjectName).gameObject;
            if (deckChangeRightButton != null)
            {
                // ボタン画像設定
                _sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png",
                    ResourceName.UIArrowLsizeR));
                deckChangeRightButton.GetComponent<Image>().sprite = _sp;
                deckChangeRightButton.GetComponent<Image>().color
                    = new Color(255, 255, 255, 255);
            }
        }

        GameObject deckStatusObj = GameObject.Find("DeckContents")
                                             .transform.FindChild(DeckStatusObjectName).gameObject;
        if (deckStatusObj != null)
        {
            // 背景画像設定
            _sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png",
                ResourceName.DeckStatusBackground));
            deckStatusObj.GetComponent<Image>().sprite = _sp;
            deckStatusObj.GetComponent<Image>().color
                = new Color(255, 255, 255, 255);

            // 編成切り替えボタンのアクティブ画像を見つけて取得
            _sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png",
                ResourceName.SwitchMainDeckButton));
            // Both main-deck button sprites are cached for setChangeMainDeckButton, which swaps
            // them as the selected deck becomes, or stops being, the main deck.
            switchMainDeckEnableSprite = _sp;

            // 編成切り替えボタンの非アクティブ画像を見つけて取得
            _sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png",
                ResourceName.SwitchMainDeckGrayButton));
            switchMainDeckDisableSprite = _sp;

            // メイン編成切り替えボタンを見つけて取得
            Transform changeMainDeckButton_trs = deckStatusObj.transform.FindChild("ChangeMainDeckButton");
            if (changeMainDeckButton_trs != null)
            {
                changeMainDeckButton = changeMainDeckButton_trs.gameObject;

                // リソース状態によって変更可能画像・不可画像に切り替える
                _sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png",
                    ResourceName.SwitchMainDeckButton));
                // The button starts with the enabled sprite, and updateMainDeckButtonEnable sets
                // the correct one on the first snap.
                changeMainDeckButton.GetComponent<Image>().sprite = _sp;
                changeMainDeckButton.GetComponent<Image>().color
                    = new Color(255, 255, 255, 255);

                // ボタンテキスト
                obj = changeMainDeckButton.transform.FindChild("Text").gameObject;
                if (obj != null)
                {
                    text = obj.GetComponent<Text>();
                    if (text != null)
                    {
                        text.text = Singleton<MC_CommonText>.getInstance.Get(
                            "SetMainDeck", new string[] { });
                    }
                }
            }
        }

        // The DeckInfoTop, DeckAtt, DeckDef, DeckHP and DeckCost children of DeckStatus hold the
        // labels that SetDeckTotalParameter writes. Each value label is the first Text found on
        // its Value object or that object's children.
        GameObject deckInfoObject = deckStatusObj.transform.FindChild("DeckInfoTop").gameObject;
        if (deckInfoObject != null)
        {
            // 背景設定
            _sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png",
                ResourceName.DeckInfoBackground));
            deckInfoObject.GetComponent<Image>().sprite = _sp;
            deckInfoObject.GetComponent<Image>().color
                = new Color(255, 255, 255, 255);

            // デッキ名ラベル
            obj = deckInfoObject.transform.FindChild(TextName.DeckName).gameObject;
            if (obj != null)
            {
                deckNameLabel = obj.GetComponent<Text>();
            }

            // デッキNoラベル
            obj = deckInfoObject.transform.FindChild(TextName.DeckNo).gameObject;
            if (obj != null)
            {
                deckNoLabel = obj.GetComponent<Text>();
            }
        }

        // 合計攻撃力データ
        labelsObj = deckStatusObj.transform.FindChild("DeckAtt").gameObject;
        if (labelsObj != null)
        {
            // 背景設定
            _sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png",
                ResourceName.DeckStatusHeadBackground));
            labelsObj.GetComponent<Image>().sprite = _sp;
            labelsObj.GetComponent<Image>().color
                = new Color(255, 255, 255, 255);

            obj = labelsObj.transform.FindChild("LabelAttTotal").gameObject;
            if (obj != null)
            {
                text = obj.GetComponent<Text>();
                if (text != null)
                {
                    text.text = Singleton<MC_CommonText>.getInstance.Get(
                        "AttackTotal", new string[] { });
                }
            }

            obj = labelsObj.transform.FindChild("ValueAttTotal").gameObject;
            if (obj != null)
            {
                valueAttTotalLabel = obj.GetComponentInChildren<Text>();
            }
        }

        // 合計防御力データ
        labelsObj = deckStatusObj.transform.FindChild("DeckDef").gameObject;
        if (labelsObj != null)
        {
            // 背景設定
            _sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png",
                ResourceName.DeckStatusHeadBackground));
            labelsObj.GetComponent<Image>().sprite = _sp;
            labelsObj.GetComponent<Image>().color
                = new Color(255, 255, 255, 255);

            obj = labelsObj.transform.FindChild("LabelDefTotal").gameObject;
            if (obj != null)
            {
                text = obj.GetComponent<Text>();
                if (text != null)
                {
                    text.text = Singleton<MC_CommonText>.getInstance.Get(
                        "DefenseTotal", new string[] { });
                }
            }

            obj = labelsObj.transform.FindChild("ValueDefTotal").gameObject;
            if (obj != null)
            {
                valueDefTotalLabel = obj.GetComponentInChildren<Text>();
            }
        }

        // 合計Hpデータ
        labelsObj = deckStatusObj.transform.FindChild("DeckHP").gameObject;
        if (labelsObj != null)
        {
            // 背景設定
            _sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png",
                ResourceName.DeckStatusHeadBackground));
            labelsObj.GetComponent<Image>().sprite = _sp;
            labelsObj.GetComponent<Image>().color
                = new Color(255, 255, 255, 255);

            obj = labelsObj.transform.FindChild("LabelHPTotal").gameObject;
            if (obj != null)
            {
                text = obj.GetComponent<Text>();
                if (text != null)
                {
                    text.text = Singleton<MC_CommonText>.getInstance.Get(
                        "HpTotal", new string[] { });
                }
            }

            obj = labelsObj.transform.FindChild("ValueHPTotal").gameObject;
            if (obj != null)
            {
                valueHPTotalLabel = obj.GetComponentInChildren<Text>();
            }
        }

        // 合計コストデータ
        labelsObj = deckStatusObj.transform.FindChild("DeckCost").gameObject;
        if (labelsObj != null)
        {
            // 背景設定
            _sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png",
                ResourceName.DeckStatusHeadBackground));
            labelsObj.GetComponent<Image>().sprite = _sp;
            labelsObj.GetComponent<Image>().color
                = new Color(255, 255, 255, 255);

            obj = labelsObj.transform.FindChild("LabelCostTotal").gameObject;
            if (obj != null)
            {
                text = obj.GetComponent<Text>();
                if (text != null)
                {
                    text.text = Singleton<MC_CommonText>.getInstance.Get(
                        "CostTotal", new string[] { });
                }
            }

            obj = labelsObj.transform.FindChild("ValueCostTotal").gameObject;
            if (obj != null)
            {
                valueCostTotalLabel = obj.GetComponentInChildren<Text>();
            }
        }

        // ドット画像
        deckDotSprites = new Image[DeckMaxCount];
        {
            // Dot i+1 belongs to deck i+1. Each dot's Background starts with the disabled sprite,
            // and its Checkmark child holds the enabled one. deckDotSprites keeps the Background
            // images for SetPageDot.
            for( var i = 0; i < DeckMaxCount; i++ )
            {
                // ドット表示オブジェクトを見つけて取得
                obj = deckStatusObj.transform.FindChild("DeckDots")
                                   .transform.FindChild("DeckDots" + (i + 1)).gameObject;
                if (obj != null)
                {
                    // デフォルトは非アクティブ
                    _sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png",
                        ResourceName.PageDotDisable));
                    obj.transform.FindChild("Background").GetComponent<Image>().sprite = _sp;
                    deckDotSprites[i] = obj.transform.FindChild("Background").GetComponent<Image>();
                    // Both cached dot sprites are assigned in this same synchronous pass before
                    // the frame ends, so setPageDotEnableSprite can wait on either one.
                    selectDeckDotDisableSprite = _sp;

                    // 有効時の画像
                    _sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png",
                        ResourceName.PageDotEnable));
                    obj.transform.FindChild("Background").transform.FindChild("Checkmark").GetComponent<Image>().sprite = _sp;
                    selectDeckDotEnableSprite = _sp;
                }
            }
        }

        // デバッグ用
        if (GameObject.Find("DebugDialog") != null)
        {
            // OKボタン
            obj = GameObject.Find("DebugDialog").transform.FindChild("OK").gameObject;
            // The debug dialog's OK button reuses the GoToQuest label.
            if (obj != null)
            {
                buttonOK = obj;
                Text uILabel = obj.GetComponentInChildren<Text>();
                if (uILabel != null)
                {
                    uILabel.text = Singleton<MC_CommonText>.getInstance.Get(
                        "GoToQuest", new string[] { });
                }
                _sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png",
                    ResourceName.UIDialogButtonOK));
                buttonOK.GetComponent<Image>().sprite = _sp;
            }
        }

        if (GameObject.Find("MultiSelectButton") != null)
        {
            // 複数選択ボタン
            obj = GameObject.Find("MultiSelectButton");
            if (obj != null)
            {
                // テキスト入れる
                Text uILabel = obj.GetComponentInChildren<Text>();
                if (uILabel != null)
                {
                    uILabel.text = Singleton<MC_CommonText>.getInstance.Get(
                        "DeckMultiSelectButton", new string[] { });
                }
                _sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png",
                    ResourceName.MultiSelectButton));
                obj.GetComponent<Image>().sprite = _sp;
                obj.GetComponent<Image>().color
                    = new Color(255, 255, 255, 255);
            }
        }

        if (GameObject.Find("GotoQuestButton") != null)
        {
            // 冒険に行くボタン
            gotoQuestButton = GameObject.Find("GotoQuestButton");
            if (gotoQuestButton != null)
            {
                // Only the Button is cached; EnableGoButton and DisableGoButton do nothing while
                // it is null.
                gotoQuestButtonUIButton = gotoQuestButton.GetComponent<Button>();
            }
        }

        if (GameObject.Find("DeckSelect") != null && GameObject.Find("Mask") != null)
        {
            // 冒険に行くマスク
            debugMask = GameObject.Find("Mask");
            // The mask is skinned and labelled only when both DeckSelect and Mask exist.
            if (debugMask != null)
            {
                _sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.Costume_Change_Text_Background));
                debugMask.GetComponent<Image>().sprite = _sp;
                debugMask.GetComponent<Image>().color = new Color(255, 255, 255, 255);

                // 条件不足のダイアログ
                limitLabel = debugMask.GetComponentInChildren<Text>();
                if (limitLabel != null)
                {
                    // Default message, which SetLimitDeckCards replaces with the quest's limit
                    // text when a check fails.
                    limitLabel.text = "このままの編成だとクエストに出発できないよ";
                }
            }
        }

        // Clears any gray tint on all decks. It needs deckScrollViewObject, found above, so it
        // cannot move earlier.
        ResetGrayOutCard();

        if( GameObject.Find("DebugButton") != null )
        {
            debugButtonObj = GameObject.Find("DebugButton");
            debugObj = GameObject.Find("DebugDialog");
            // Mask is fetched again here, so debugMask is set even when no DeckSelect object
            // exists.
            debugMask = GameObject.Find("Mask");

            // デバッグビルドではデバッグボタンを出す
            if( Debug.isDebugBuild )
            {
                if ( debugButtonObj != null )
                {
                   debugButtonObj.SetActive(true);
                }
            }
            else
            {
               if ( debugButtonObj != null )
               {
                  debugButtonObj.SetActive(false);
               }
            }

            // The dialog and the mask start hidden. The mask reappears through EnableGoButtonMask
            // when a limit check fails.
            debugObj.SetActive(false);
            debugButtonObj.SetActive(false);
            debugMask.SetActive(false);
        }

        // デッキ内特別枠追加
        if (specialMarkPrefab == null)
        {
            // Loaded from Resources at most once per component; setSpecialMark polls until this
            // field is set.
            specialMarkPrefab = (GameObject)Resources.Load("Graphics/Deck/Prefab/Icon_Special");
        }
        
        // 画像設定
        if( specialMarkPrefab != null )
        {
            _asset = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UiPartsAssetPath2);
            _sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png", "Icon_Special_Texture"));
            specialMarkPrefab.GetComponent<Image>().sprite = _sp;
            // The sprite comes from the uiparts02 bundle. The prefab itself is kept inactive, and
            // setSpecialMark activates each instance it creates.
            specialMarkPrefab.SetActive(false);
        }


        // ChangeDeck runs on the frame after all objects have been bound.
        yield return null;
        // 該当デッキ編成へ変更
        StartCoroutine(ChangeDeck(SelectDeckId));

        yield break;
    }

    // 冒険に出発ボタンを有効化
    public void EnableGoButton()
    {
        // Toggles only interactable; the mask is handled separately by EnableGoButtonMask and
        // DisableGoButtonMask.
        if (gotoQuestButtonUIButton != null)
        {
            gotoQuestButtonUIButton.interactable = true;
        }
    }
    // 冒険に出発ボタンを無効化
    public void DisableGoButton()
    {
        if (gotoQuestButtonUIButton != null)
        {
            gotoQuestButtonUIButton.interactable = false;
        }
    }
    // マスク有効化
    public void EnableGoButtonMask()
    {
        // マスクするためのUIパネル
        if (debugMask != null)
        {
            debugMask.SetActive(true);
        }
    }
    // マスク無効化
    public void DisableGoButtonMask()
    {
        if (debugMask != null)
        {
            debugMask.SetActive(false);
        }
    }

    void DragDeckView(GameObject obj)
    {
    }

    /// <summary>
    /// デバッグ用デッキ編成ビュー表示ボタン
    /// </summary>
    public void DebugDeckView()
    {
        // Clears every deck's tint, then checks the selected deck against conditions read from
        // PlayerPrefs instead of the quest data.
        ResetGrayOutCard();

        SetLimitDeckCards(SelectDeckId, true);
    }
    /// <summary>
    /// デバッグ用デッキ編成ビュー表示ボタン
    /// </summary>
    public void OpenDebugDeckView()
    {
        if (debugObj != null)
        {
            debugObj.SetActive(true);
        }
    }

    /// <summary>
    /// デバッグ用デッキ編成ビュー非表示ボタン
    /// </summary>
    public void CloseDebugDeckView()
    {
        if (debugObj != null)
        {
            debugObj.SetActive(false);
        }
    }

    /// <summary>
    /// デバッグ用デッキ編成ビュー表示有効無効
    /// </summary>
    void OnToggleChange()
    {
    }

    /// <summary>
    /// デバッグ用INPUTの値を削除処理
    /// </summary>
    public void RemoveInputValue()
    {
        // After deletion, SetLimitDeckCards in debug mode falls back to id "0" with value "0",
        // which matches no condition kind.
        PlayerPrefs.DeleteKey("eventLimitId");
        PlayerPrefs.DeleteKey("eventLimitValue");
    }

    /// <summary>
    /// 切り替えたデッキビューのIndexを記録してビューに表示されていないカードの表示状態をリセットする
    /// </summary>
    public void SetDeckCards()
    {
        // Lays out the cards without special-slot marks.
        SetDeckCards(null);
    }

    /// <summary>
    /// 切り替えたデッキビューのIndexを記録してビューに表示されていないカードの表示状態をリセットする
    /// </summary>
    public void SetDeckCards(List<L_DECK_SPECIAL_CARD> lDeckSpecialCardList)
    {
        // Refreshes every deck view, not just the visible one, from userDeckCardDataDic. A deck
        // with no stored rows (cards is null) is drawn with every slot empty. Card objects named
        // Card1..Card9 read cards[0..8] in that order.
        for (var deckIndex = DeckIdStartNum; deckIndex <= DeckMaxCount; deckIndex++)
        {
            // デッキ内データ読み込み
            var cards = GetUserDeckCardDatas(deckIndex);
            // デッキ番号なし
            var deckIndexIsEmpty = (cards == null);

            // "Content"配下のデッキビューオブジェクト
            Transform deckObject = GameObject.Find("DeckContents").transform.FindChild(DeckParentObjectName)
                                             .transform.FindChild(DeckScrollViewObjectName)
                                             .transform.FindChild("Content")
                                             .transform.FindChild(DeckObjectName + deckIndex.ToString());

            if (deckObject != null)
            {
                var cardIndex = 0;
                for (var cardOrder = DeckCardIdStartNum;
                    cardOrder <= DeckCardMaxCount; cardOrder++)
                {
                    GameObject cardObject = deckObject.transform.FindChild(DeckCardObjectName + cardOrder.ToString()).gameObject;
                    if (cardObject != null)
                    {
                        // カードにカスタムコンポーネントをセットする
                        CardSprite cardSprite = cardObject.GetComponent<CardSprite>();
                        // CardSprite is added on first use, so later calls find the same
                        // component.
                        if (cardSprite == null)
                        {
                            cardSprite = cardObject.AddComponent<CardSprite>();
                        }

                        // In StageSelect an empty slot is only disabled. In editing mode it stays
                        // tappable so that DeckEdit can fill it.
                        if (deckIndexIsEmpty || cards[cardIndex] == null)
                        {
                            // デッキにこれ以上カードがないが次のデッキ情報にセットする
                            cardSprite.SetCardData(null);
                            // セット時にクリアされちゃうから逆算で外す
                            cardSprite.SetNoSelectCardbackground();
                            
                            // ボタン処理消す
                            if ( Singleton<MC_GameMaster>.getInstance.TargetMode == FriendMode.StageSelect )
                            {
                                cardObject.GetComponent<Button>().interactable = false;
                            }
                            else
                            {
                                // RemoveAllListeners before AddListener keeps repeated
                                // SetDeckCards calls from stacking handlers on one button.
                                cardObject.GetComponent<Button>().onClick.RemoveAllListeners();
                                cardObject.GetComponent<Button>().onClick.AddListener(() =>
                                {
                                    // cardObject is declared inside the loop, so each closure
                                    // refers to its own slot.
                                    gameObject.GetComponent<DeckEdit>()._onShortTap( cardObject );    
                                });
                            }
                        }
                        else
                        {
                            // カードデータをセットする
                            cardSprite.SetCardData(cards[cardIndex]);
                            // The leader slot (cardIndex 0) gets the medium card layout, except in
                            // StageSelect, where every slot is small. AssetName must be a numeric
                            // string; otherwise int.Parse throws FormatException.
                            if (cardIndex == 0 && Singleton<MC_GameMaster>.getInstance.TargetMode != FriendMode.StageSelect)
                            {
                                //リーダー表示
                                cardSprite.GetComponent<MC_Card>().setup(MC_Def.E_CARD_TYPE.CARD_M, int.Parse(cards[cardIndex].AssetName));
                            }
                            else
                            {
                                //リーダー以外表示
                                cardSprite.GetComponent<MC_Card>().setup(MC_Def.E_CARD_TYPE.CARD_S, int.Parse(cards[cardIndex].AssetName));
                            }

                            // Both listener lists are cleared before rebinding, so switching
                            // between modes leaves no earlier handlers behind.
                            cardObject.GetComponent<Button>().onClick.RemoveAllListeners();
                            cardObject.GetComponent<LongPress>().onLongPress.RemoveAllListeners();

                            // ボタン処理
                            if ( Singleton<MC_GameMaster>.getInstance.TargetMode == FriendMode.StageSelect )
                            {
                                // StageSelect: taps are disabled, and only a long press reaches
                                // DeckSelect.onLongTapCardSprite.
                                cardObject.GetComponent<Button>().interactable = false;
                                cardObject.GetComponent<LongPress>().onLongPress.AddListener(() =>
                                {
                                    gameObject.GetComponent<DeckSelect>().onLongTapCardSprite( cardObject );
                                });
                            }
                            else
                            {
                                // Editing mode: interactable is set back to true after any
                                // StageSelect pass turned it off, and taps and long presses go to
                                // DeckEdit.
                                cardObject.GetComponent<Button>().interactable = true;
                                cardObject.GetComponent<Button>().onClick.AddListener(() =>
                                {
                                    gameObject.GetComponent<DeckEdit>()._onShortTap( cardObject );    
                                });
                                cardObject.GetComponent<LongPress>().onLongPress.AddListener(() =>
                                {
                                    gameObject.GetComponent<DeckEdit>()._onLongTap( cardObject );
                                });
                            }

                            //デッキ内特別枠追加処理
                            if (lDeckSpecialCardList != null && lDeckSpecialCardList.Exists(specialCard => specialCard.DECK_ID == deckIndex && specialCard.DECK_ORDER == cardOrder))
                            {
                                // Matches by deck id and 1-based slot, e.g. a row {DECK_ID 2,
                                // DECK_ORDER 4} marks Card4 of Deck2. Each call starts a new
                                // coroutine that adds one mark instance.
                                StartCoroutine(setSpecialMark(cardObject));
                            }
                        }
                    }
                    // Advances even when no card object is found, keeping cardIndex equal to
                    // cardOrder - DeckCardIdStartNum.
                    cardIndex++;
                }
            }
        }
    }

    /// <summary>
    /// 引数の番号の条件が合っているかが判定(debugでfalse)
    /// </summary>
    /// <param name="deckIndex">対象デッキ</param>
    /// <param name="debug">デバッグ用か</param>
    public void SetLimitDeckCards(int deckIndex , bool debug)
    {
        // Checks deck deckIndex against the quest's conditions in two passes. A per-card pass
        // handles Character, RarityMore, RarityLess and LimitBreak and tints only the failing
        // cards. Then, if nothing failed, a per-deck pass handles the other kinds and tints the
        // whole deck. Each condition has an id (an isLimitQuest value) and a value string of
        // comma-separated alternatives, each optionally "number:level". The go button and mask are
        // set from the combined result.
        List<QUEST_LIMIT_CHECK_DATA> questLimitCheckData = Singleton<MC_GameMaster>.getInstance.nQuestLimitCheckData;

        //失敗で表示する文字
        string limitText = string.Empty;
        string[] sLimitId = null;
        string[] sLimitValue = null;

        if (!debug)
        {
            // With no quest data outside debug mode, sLimitId stays null, and the method returns
            // below without touching the button, the mask or the tints.
            if (questLimitCheckData != null)
            {
                sLimitId = new string[questLimitCheckData.Count];
                sLimitValue = new string[questLimitCheckData.Count];

                for (int i = 0; i < questLimitCheckData.Count; i++ )
                {
                    sLimitId[i] = questLimitCheckData[i].EVENT_QUEST_LIMIT_ID;
                    sLimitValue[i] = questLimitCheckData[i].EVENT_QUEST_LIMIT_VALUE;

                    // limitText is the first non-empty EVENT_QUEST_LIMIT_TEXT among the
                    // conditions; it becomes the mask message on failure.
                    if (limitText == string.Empty && questLimitCheckData[i].EVENT_QUEST_LIMIT_TEXT != null && questLimitCheckData[i].EVENT_QUEST_LIMIT_TEXT != string.Empty)
                    {
                        limitText = questLimitCheckData[i].EVENT_QUEST_LIMIT_TEXT;
                    }
                }
            }
        }
        else
        {
            // Debug conditions come from PlayerPrefs as ';'-separated lists in matching order. For
            // example, eventLimitId "3;5" with eventLimitValue "4;3" means rarity at least 4 and
            // at least 3 cards. The value list must have at least as many entries as the id list,
            // or indexing sLimitValue throws.
            sLimitId = PlayerPrefs.GetString("eventLimitId", "0").Split(';');
            sLimitValue = PlayerPrefs.GetString("eventLimitValue", "0").Split(';');
        }

        // limitbreakbool is the overall pass flag: any failing check sets it false, and nothing
        // sets it back to true.
        bool limitbreakbool = true;
        bool charaIsCorrect = false;

        if (sLimitId == null)
        {
            return;
        }

        Transform obj;

        // どうゆう条件が満たされているば進めないか
        obj = deckScrollViewObject.transform.FindChild("Content")
                                           .transform.FindChild(DeckObjectName + deckIndex.ToString());
        // deckScrollViewObject must be set, so this runs only after settingObjects.
        if (obj != null)
        {
            for (var j = DeckCardIdStartNum; j <= DeckCardMaxCount; j++)
            {
                GameObject cardObj = obj.transform.FindChild(DeckCardObjectName + j.ToString()).gameObject;
                if (cardObj != null)
                {
                    // カードにカスタムコンポーネントをセットする
                    CardSprite cardSprite = cardObj.GetComponent<CardSprite>();
                    if (cardSprite == null)
                    {
                        cardSprite = cardObj.AddComponent<CardSprite>();
                    }

                    // Every condition is applied to every card slot. A slot without card data
                    // passes all per-card checks.
                    for (int i = 0; i < sLimitId.Length; i++)
                    {
                        // 条件がある場合
                        int limitId = 0;
                        // A blank id leaves limitValue as an array of nulls of the right length,
                        // so the value loop skips every entry and the condition is ignored.
                        String[] limitValue =  new String[sLimitValue[i].Split(',').Length];

                        if (sLimitId[i] != string.Empty)
                        {
                            // 数値に直してする
                            limitId = int.Parse(sLimitId[i]);
                            limitValue = sLimitValue[i].Split(',');
                        }

                        for (int l = 0; l < limitValue.Length; l++)
                        {
                            if (limitValue[l] != null && limitValue[l] != string.Empty)
                            {
                                // Only the part before ':' is used in this pass, e.g. "3:20" gives
                                // 3. A non-numeric value throws FormatException.
                                int limitValueInt = int.Parse(limitValue[l].Split(':')[0]);

                                // Kinds not handled here, such as deck totals, cards or avatar
                                // items, fall to default and are checked in the second pass.
                                switch ((isLimitQuest)limitId)
	                            {
		                            case isLimitQuest.Character:

                                        if (cardSprite.CardData != null)
                                        {
                                            // Several character types: the card passes when its
                                            // Type number, as a string, equals one of the listed
                                            // strings exactly. Example: values "1,3" accept types
                                            // 1 and 3 and gray a type-2 card.
                                            if (limitValue.Length > 1)
                                            {
                                                int num = (int)cardSprite.CardData.Type;

                                                // 複数ある場合
                                                if (Array.IndexOf(limitValue, num.ToString()) != -1)
                                                {
                                                    // A match ends the scan of this condition's values
                                                    // through the break below.
                                                    charaIsCorrect = true;
                                                }
                                                else
                                                {
                                                    // The tint halves RGB and keeps alpha;
                                                    // ResetGrayOutCard restores it.
                                                    cardObj.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, cardObj.GetComponent<Image>().color.a);
                                                    limitbreakbool = false;
                                                }
                                            }
                                            else if ((int)cardSprite.CardData.Type != limitValueInt)
                                            {
                                                // Single character value: the card's Type number
                                                // must equal it.
                                                cardObj.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, cardObj.GetComponent<Image>().color.a);
                                                limitbreakbool = false;
                                            }
                                        }

                                        break;
                                    case isLimitQuest.RarityMore:

                                        if (cardSprite.CardData != null)
                                        {
                                            // Example: value 4 grays a rarity-3 card and passes
                                            // rarity 4 or above.
                                            if ((int)cardSprite.CardData.Rarity < limitValueInt)
                                            {
                                                cardObj.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, cardObj.GetComponent<Image>().color.a);
                                                limitbreakbool = false;
                                            }
                                        }

                                        break;
                                    case isLimitQuest.RarityLess:

                                        if (cardSprite.CardData != null)
                                        {
                                            // Upper bound: value 3 grays cards of rarity 4 and
                                            // above.
                                            if ((int)cardSprite.CardData.Rarity > limitValueInt)
                                            {
                                                cardObj.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, cardObj.GetComponent<Image>().color.a);
                                                limitbreakbool = false;
                                            }
                                        }

                                        break;
                                    case isLimitQuest.LimitBreak:

                                        if (cardSprite.CardData != null)
                                        {
                                            // LimitBreakCount must reach the value: value 2 grays
                                            // cards broken 0 or 1 times.
                                            if (cardSprite.CardData.LimitBreakCount < limitValueInt)
                                            {
                                                cardObj.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, cardObj.GetComponent<Image>().color.a);
                                                limitbreakbool = false;
                                            }
                                        }

                                        break;

                                    default:
                                    
                                        break;
                                }
                            }

                            // キャラ条件が複数ある際区切って終わる為
                            if (charaIsCorrect)
                            {
                                break;
                            }
                        }

                    }
                }
            }
        }

        // The second pass runs only when every card passed. When the first pass fails, deck-level
        // conditions are not evaluated and only the failing cards are tinted.
        if (limitbreakbool)
        {
            var cardDatas = GetUserDeckCardDatas(deckIndex);
            // No stored rows for this deck: the method returns with the button and mask as they
            // were.
            if (cardDatas == null)
            {
                return;
            }

            UserCard[] uCards = GetUserDeckCardDatas(deckIndex);

            int deckCardCount = 0;

            // deckCardCount counts filled slots for DeckNumMore and DeckNumLess; a leader plus two
            // cards gives 3.
            for (int i = 0; i < uCards.Length; i++)
            {
                if (uCards[i] != null)
                {
                    deckCardCount++;
                }
            }

            var userStatusList = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>();
            // The first U_STATUS row supplies player level and gold. It must exist, as indexing an
            // empty list throws.
            U_STATUS userStatus = userStatusList[0];

            for (int j = 0; j < sLimitId.Length; j++)
            {
                
                // 条件がある場合
                int limitId = 0;
                // 数値に直してする
                String[] limitValue = new String[sLimitValue[j].Split(',').Length];

                if (sLimitId[j] != string.Empty)
                {
                    
                    limitId = int.Parse(sLimitId[j]);
                    limitValue = sLimitValue[j].Split(',');
                }                

                int limitValueInt = 0;
                int limitValueLevel = 0;

                // limitValueInt is parsed only for single-value conditions, from the part before
                // ':' if there is one. With several alternatives it stays 0, and the Card and
                // Avatar branches use limitValue instead.
                if (limitValue.Length <= 1)
                {
                    if (sLimitValue[j] != string.Empty && sLimitValue[j] != null)
                    {
                        string[] limitSplitValue = sLimitValue[j].Split(':');
                        if (limitSplitValue.Length > 1)
                        {
                            limitValueInt = int.Parse(limitSplitValue[0]);
                        }
                        else
                        {
                            limitValueInt = int.Parse(sLimitValue[j]);
                        }
                        
                    }    
                }

                // Per-card kinds fall to default here, since the first pass already handled them.
                switch ((isLimitQuest)limitId)
                {
                    case isLimitQuest.Card:

                        int[] limitCardValue = new int[limitValue.Length];
                        int[] limitLevelValue = new int[limitValue.Length];
                        int[] uCardId = new int[uCards.Length];
                        int[] uLevel = new int[uCards.Length];

                        // uCardId and uLevel mirror the deck slots; empty slots leave 0 in both.
                        for (int k = 0; k < uCards.Length; k++)
                        {
                            if (uCards[k] != null)
                            {
                                uCardId[k] = uCards[k].CardId;
                                uLevel[k] = uCards[k].Level;

                            }
                        }

                        //必要カードID
                        for (int l = 0; l < limitValue.Length; l++)
                        {
                            // Each alternative is "cardId" or "cardId:level". Without a level the
                            // required level stays 0, so having the card in the deck is enough.
                            String[] limitSplitValue = limitValue[l].Split(':');
                            if (limitSplitValue.Length > 1)
                            {
                                limitCardValue[l] = int.Parse(limitSplitValue[0]);
                                limitLevelValue[l] = int.Parse(limitSplitValue[1]);
                            }
                            else
                            {
                                limitCardValue[l] = int.Parse(limitValue[l]);
                            }
                        }

                        // Several alternatives: one listed card in the deck at or above its
                        // required level is enough. Example: "101:20,102:20" passes with card 102
                        // at level 25 even if 101 is missing. Array.IndexOf looks only at the
                        // first slot holding a given card id.
                        if( 1 < limitValue.Length )
                        {
                            bool isSame = false;

                            if( 1 < limitLevelValue.Length )
                            {
                                for (int m = 0; m < limitValue.Length; m++)
                                {
                                    if (Array.IndexOf(uCardId, limitCardValue[m]) != -1)
                                    {
                                        int k = Array.IndexOf(uCardId, limitCardValue[m]);
                                        if (uLevel[k] >= limitLevelValue[m])
                                        {
                                            isSame = true;
                                            break;
                                        }                                       
                                        
                                    }
                                }

                                //条件満たしていないなら
                                if (!isSame)
                                {
                                    // A failed deck-level check tints every card of the deck, the
                                    // friend card included, through setGrayOutCard.
                                    limitbreakbool = false;
                                    setGrayOutCard(deckIndex);
                                }
                            }
                            else
                            {
                                for (int k = 0; k < limitValue.Length; k++)
                                {
                                    if (Array.IndexOf(uCardId ,limitCardValue[k]) != -1)
                                    {
                                        isSame = true;
                                        break;
                                    }
                                }

                                //条件満たしていないなら
                                if (!isSame)
                                {
                                    limitbreakbool = false;
                                    setGrayOutCard(deckIndex);
                                }
                            }
                        }
                        else
                        {
                            string[] limitSplitValue = limitValue[0].Split(':');
                            if (limitSplitValue.Length > 1)
                            {
                                limitCardValue[0] = int.Parse(limitSplitValue[0]);
                                limitLevelValue[0] = int.Parse(limitSplitValue[1]);

                                // Single alternative "101:20": card 101 must be in the deck at
                                // level 20 or more. When the card is missing, numCard is -1, and
                                // the && below stops before uLevel[-1] is read.
                                int numCard = Array.IndexOf(uCardId, limitCardValue[0]);

                                //レベルチェック
                                if (Array.IndexOf(uCardId, limitCardValue[0]) != -1 && uLevel[numCard] >= limitLevelValue[0])
                                {
                                }
                                else
                                {
                                    limitbreakbool = false;
                                    setGrayOutCard(deckIndex);
                                }
                            }
                            else
                            {
                                // Single plain id: presence in the deck alone is required.
                                limitCardValue[0] = int.Parse(limitValue[0]);
                                if (Array.IndexOf(uCardId, limitCardValue[0]) == -1)
                                {
                                    limitbreakbool = false;
                                    setGrayOutCard(deckIndex);
                                }
                            }

                        }

                        break;
                    case isLimitQuest.DeckNumMore:

                        // Example: DeckNumMore 3 fails a deck of two cards, and DeckNumLess 3
                        // fails a deck of four.
                        if (deckCardCount < limitValueInt)
                        {
                            limitbreakbool = false;
                            setGrayOutCard(deckIndex);
                        }

                        break;
                    case isLimitQuest.DeckNumLess:

                        if (deckCardCount > limitValueInt)
                        {
                            limitbreakbool = false;
                            setGrayOutCard(deckIndex);
                        }

                        break;
                    case isLimitQuest.DeckCostMore:

                        // The cost, HP, attack and defense checks use the user's own stored totals
                        // from GetUserDeckStatus, never customDeckStatusDic.
                        if (GetUserDeckStatus(deckIndex).TotalCost < limitValueInt)
                        {
                            limitbreakbool = false;
                            setGrayOutCard(deckIndex);
                        }

                        break;
                    case isLimitQuest.DeckCostLess:

                        if (GetUserDeckStatus(deckIndex).TotalCost > limitValueInt)
                        {
                            limitbreakbool = false;
                            setGrayOutCard(deckIndex);
                        }

                        break;
                    case isLimitQuest.LevelMore:

                        // Level bounds compare the player level from the first U_STATUS row.
                        if (userStatusList[0].LV < limitValueInt)
                        {
                            limitbreakbool = false;
                            setGrayOutCard(deckIndex);
                        }

                        break;
                    case isLimitQuest.LevelLess:

                        if (userStatusList[0].LV > limitValueInt)
                        {
                            limitbreakbool = false;
                            setGrayOutCard(deckIndex);
                        }

                        break;
                    case isLimitQuest.HpMore:

                        if (GetUserDeckStatus(deckIndex).TotalHp < limitValueInt)
                        {
                            limitbreakbool = false;
                            setGrayOutCard(deckIndex);
                        }

                        break;
                    case isLimitQuest.HpLess:

                        if (GetUserDeckStatus(deckIndex).TotalHp > limitValueInt)
                        {
                            limitbreakbool = false;
                            setGrayOutCard(deckIndex);
                        }

                        break;
                    case isLimitQuest.AttackMore:

                        if (GetUserDeckStatus(deckIndex).TotalAttack < limitValueInt)
                        {
                            limitbreakbool = false;
                            setGrayOutCard(deckIndex);
                        }

                        break;
                    case isLimitQuest.AttackLess:

                        if (GetUserDeckStatus(deckIndex).TotalAttack > limitValueInt)
                        {
                            limitbreakbool = false;
                            setGrayOutCard(deckIndex);
                        }

                        break;
                    case isLimitQuest.DeffenceMore:

                        if (GetUserDeckStatus(deckIndex).TotalDefense < limitValueInt)
                        {
                            limitbreakbool = false;
                            setGrayOutCard(deckIndex);
                        }

                        break;
                    case isLimitQuest.DeffenceLess:

                        if (GetUserDeckStatus(deckIndex).TotalDefense > limitValueInt)
                        {
                            limitbreakbool = false;
                            setGrayOutCard(deckIndex);
                        }

                        break;
                    case isLimitQuest.Avatar:

                        // Looks up the active avatar of the user id from MC_Config (parsed as
                        // int), then its hair, clothe, left and right items. The condition passes
                        // when any of those four item ids equals a listed id.
                        L_USER_AVATAR userAvatar = Singleton<MC_GameMaster>.getInstance.GetUserActiveAvatar(int.Parse(Singleton<MC_Config>.getInstance.sUserId));

                        L_USER_AVATAR_ITEM hair = Singleton<MC_GameMaster>.getInstance.GetUserAvatarItem(userAvatar.HAIR_ID);
                        L_USER_AVATAR_ITEM clothe = Singleton<MC_GameMaster>.getInstance.GetUserAvatarItem(userAvatar.CLOTHE_ID);
                        L_USER_AVATAR_ITEM left = Singleton<MC_GameMaster>.getInstance.GetUserAvatarItem(userAvatar.LEFT_ID);
                        L_USER_AVATAR_ITEM right = Singleton<MC_GameMaster>.getInstance.GetUserAvatarItem(userAvatar.RIGHT_ID);

                        // With several avatar item ids, one equipped is enough.
                        if (limitValue.Length > 1)
                        {
                            bool isSame = false;
                            for (int k = 0; k < limitValue.Length; k++)
                            {
                                // 複数ある場合
                                if (hair.AVATAR_ITEM_ID == int.Parse(limitValue[k]) ||
                                    clothe.AVATAR_ITEM_ID == int.Parse(limitValue[k]) ||
                                    left.AVATAR_ITEM_ID == int.Parse(limitValue[k]) ||
                                    right.AVATAR_ITEM_ID == int.Parse(limitValue[k])
                                    )
                                {
                                    isSame = true;
                                    break;
                                }   
                            }

                            //条件満たしていないなら
                            if (!isSame)
                            {
                                limitbreakbool = false;
                                setGrayOutCard(deckIndex);
                            }
                        }
                        else
                        {
                            // A single value compares the four item ids with limitValueInt.
                            if (hair.AVATAR_ITEM_ID == limitValueInt ||
                                clothe.AVATAR_ITEM_ID == limitValueInt ||
                                left.AVATAR_ITEM_ID == limitValueInt ||
                                right.AVATAR_ITEM_ID == limitValueInt
                                )
                            {
                            }
                            else
                            {
                                limitbreakbool = false;
                                setGrayOutCard(deckIndex);
                            }

                        }
                        break;
                        
                    case isLimitQuest.Friend:

                        // Friends are read for local user id 1. A null list fails the check
                        // whatever the value; otherwise the friend count must reach the value.
                        int localUserId = 1;
                        List<L_FRIEND> friendList = MC_Friend.GetInstance().GetLocalUserFriend(localUserId);
                        if (friendList == null || friendList.Count < limitValueInt)
                        {
                            limitbreakbool = false;
                            setGrayOutCard(deckIndex);
                        }

                        break;
                    case isLimitQuest.GPMore:

                        // GPMore and GP apply the same test: GOLD must be at least the value.
                        if (userStatus.GOLD < limitValueInt)
                        {
                            limitbreakbool = false;
                            setGrayOutCard(deckIndex);
                        }

                        break;
                    case isLimitQuest.GP:

                        if (userStatus.GOLD < limitValueInt)
                        {
                            limitbreakbool = false;
                            setGrayOutCard(deckIndex);
                        }

                        break;
                        
                    default:
                        break;
                }
            }
        }

        // Pass: the go button is enabled, the mask is hidden, and the tint is cleared on every
        // deck, not only deckIndex.
        if (limitbreakbool)
        {
            // クエストのスタートボタンを有効に
            EnableGoButton();

            // マスクを解除
            DisableGoButtonMask();

            //カードのマスクを全て戻す
            ResetGrayOutCard();
        }
        else
        {
            // クエストのスタートボタンを無効に
            DisableGoButton();

            // マスク表示
            EnableGoButtonMask();

            // Fail: the mask shows limitText. It is empty in debug mode, because only quest data
            // supplies text.
            if (limitLabel != null)
            {
                limitLabel.text = limitText;
            }
        }
    }

    /// <summary>
    /// Restores full RGB, keeping alpha, on every card slot and friend card of every deck view.
    /// Needs deckScrollViewObject from settingObjects.
    /// </summary>
    public void ResetGrayOutCard()
    {
        Transform obj;

        for (var deckIndex = DeckIdStartNum; deckIndex <= DeckMaxCount; deckIndex++)
        {

            obj = deckScrollViewObject.transform.FindChild("Content")
                                      .transform.FindChild(DeckObjectName + deckIndex.ToString());

            if (obj != null)
            {
                for (var cardIndex = DeckCardIdStartNum;
                    cardIndex <= DeckCardMaxCount; cardIndex++)
                {
                    var cardObj = obj.transform.FindChild(DeckCardObjectName + cardIndex.ToString());
                    if (cardObj != null)
                    {
                        cardObj.GetComponent<Image>().color = new Color(1f, 1f, 1f, cardObj.GetComponent<Image>().color.a);
                    }
                }

                if (obj.transform.FindChild(FriendCardObjectName) != null)
                {
                    GameObject friendCardObject = obj.transform.FindChild(FriendCardObjectName).gameObject;
                    if (friendCardObject != null)
                    {
                        friendCardObject.GetComponent<Image>().color = new Color(1f, 1f, 1f, friendCardObject.GetComponent<Image>().color.a);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Tints every slot of one deck, the friend card included, to half RGB. Alpha is kept, so
    /// transparency is unchanged.
    /// </summary>
    public void setGrayOutCard(int deckIndex)
    {
        Transform obj;
        obj = deckScrollViewObject.transform.FindChild("Content")
                                  .transform.FindChild(DeckObjectName + deckIndex.ToString());

        if (obj != null)
        {
            for (var cardIndex = DeckCardIdStartNum;
                cardIndex <= DeckCardMaxCount;
                cardIndex++)
            {
                var cardObj = obj.transform.FindChild(DeckCardObjectName + cardIndex.ToString());
                if (cardObj != null)
                {
                    cardObj.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, cardObj.GetComponent<Image>().color.a);
                }
            }

            var friendCardObject = obj.transform.FindChild(FriendCardObjectName);
            if (friendCardObject != null)
            {
                friendCardObject.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, friendCardObject.GetComponent<Image>().color.a);
            }
        }
    }

    /// <summary>
    /// フレンド編成時用のカードをセットする
    /// </summary>
    /// <param name="cardData">カードデータ</param>
    /// <param name="isSpecial">特別枠使用状態</param>
    public IEnumerator SetFriendCard(UserCard cardData, bool isSpecial)
    {
        // Puts the same friend card into the FriendCard slot of every deck view. A null card only
        // sets the no-select background. The slot is never tappable, and a long press goes to
        // DeckSelect.onLongTapCardSprite. Needs deckScrollViewObject from settingObjects.
        for (var deckIndex = DeckIdStartNum;
            deckIndex <= DeckMaxCount; deckIndex++)
        {
            Transform deckObject = deckScrollViewObject.transform.FindChild("Content")
                                                       .transform.FindChild(DeckObjectName + deckIndex.ToString());
            if (deckObject != null)
            {
                // フレンドカードの取得
                GameObject friendCardObject = deckObject.transform.FindChild(FriendCardObjectName).gameObject;
                if( friendCardObject != null )
                {
                    // カードにカスタムコンポーネントをセットする
                    CardSprite cardSprite = friendCardObject.GetComponent<CardSprite>();
                    if (cardSprite == null)
                    {
                        cardSprite = friendCardObject.AddComponent<CardSprite>();
                    }

                    // カードがなければ未選択の背景にする
                    if (cardData == null)
                    {
                        cardSprite.SetNoSelectCardbackground();
                    }
                    else
                    {
                        cardSprite.SetCardData(cardData);
                        cardSprite.GetComponent<MC_Card>().setup(MC_Def.E_CARD_TYPE.CARD_S, int.Parse(cardData.AssetName));
                    }

                    friendCardObject.GetComponent<Button>().interactable = false;
                    friendCardObject.GetComponent<LongPress>().onLongPress.AddListener(() =>
                    {
                        gameObject.GetComponent<DeckSelect>().onLongTapCardSprite( friendCardObject );
                    });

                    //デッキ内特別枠追加処理
                    if (isSpecial)
                    {
                        // With isSpecial set, every deck's friend card gets a special-slot mark.
                        StartCoroutine(setSpecialMark(friendCardObject));
                    }
                }
            }
        }
        yield break;
    }

    /// <summary>
    /// 指定するデッキ編成画面へ切り替え
    /// </summary>
    /// <param name="deckId">1～9</param>
    /// <returns></returns>
    public IEnumerator ChangeDeck(int deckId)
    {
        // If DeckObjects is still null, waits one frame before reading it.
        if (DeckObjects == null)
        {
            yield return null;
        }

        // Converts a deck id to a 0-based screen, e.g. deck 4 becomes screen 3. Ids outside the
        // built decks are ignored, and no scroll happens.
        int index = deckId - DeckIdStartNum;
        if (0 <= index && index < DeckObjects.Length)
        {
            HorizontalScrollSnap.GoToScreen(index);
        }

        yield break;
    }

    /// <summary>
    /// 現在選択中のデッキを変更ボタンを表示(ON)
    /// </summary>
    public void TurnOnChangeMainDeckButton()
    {
        // Shows or hides the button object; setChangeMainDeckButton sets interactability
        // separately.
        if (changeMainDeckButton != null)
        {
            changeMainDeckButton.SetActive(true);
        }
    }

    /// <summary>
    /// 現在選択中のデッキを変更ボタンを非表示(OFF)
    /// </summary>
    public void TurnOffChangeMainDeckButton()
    {
        if (changeMainDeckButton != null)
        {
            changeMainDeckButton.SetActive(false);
        }
    }

    /// <summary>
    /// 現在選択中のデッキを変更ボタンを表示と押下可能に
    /// </summary>
    public void EnabaleChangeMainDeckButton()
    {
        setChangeMainDeckButton(switchMainDeckEnableSprite,
            true);
    }

    /// <summary>
    /// 現在選択中のデッキを変更ボタンを押下不可に
    /// </summary>
    public void DisaleChangeMainDeckButton()
    {
        setChangeMainDeckButton(switchMainDeckDisableSprite,
            false);
    }

    /// <summary>
    /// Swaps the sprite and the interactable state together. The Button component must be present,
    /// while the Image is optional.
    /// </summary>
    private void setChangeMainDeckButton(Sprite sprite, bool isEnabled)
    {
        if (changeMainDeckButton != null)
        {
            Image img = changeMainDeckButton.GetComponent<Image>();
            if (img != null)
            {
                // リソース状態によって変更可能画像・不可画像に切り替える
                changeMainDeckButton.GetComponent<Image>().sprite = sprite;
            }

            var button = changeMainDeckButton.GetComponent<Button>();
            button.interactable = isEnabled;

        }
    }

    /// <summary>
    /// デッキ編成切り替えボタン押下可否
    /// </summary>
    /// <param name="isEnableLeft"></param>
    /// <param name="isEnableRight"></param>
    public void SetEnableChangeDeckButton(bool isEnableLeft, bool isEnableRight)
    {
        // 左
        if (deckChangeLeftButton != null)
        {
            // 押下可能かどうか
            deckChangeLeftButton.SetActive(isEnableLeft);
        }

        // 右
        if (deckChangeRightButton != null)
        {
            // 押下可能かどうか
            deckChangeRightButton.SetActive(isEnableRight);
        }
    }

    /// <summary>
    /// ビューごとのドットビューを設定する
    /// </summary>
    /// <param name="beforeDeckId"></param>
    /// <param name="afterDeckId"></param>
    public void SetPageDot(int beforeDeckId, int afterDeckId)
    {
        // Deck ids are converted with -1, so dot index i shows deck i+1, and ids outside
        // 1..deckDotSprites.Length are ignored. Example: SetPageDot(2, 3) dims index 1 and lights
        // index 2. Before settingObjects has run, deckDotSprites is null and nothing changes.
        if (deckDotSprites != null)
        {
            if (0 <= beforeDeckId - 1 && beforeDeckId - 1 < deckDotSprites.Length)
            {
                deckDotSprites[beforeDeckId - 1].sprite
                    = selectDeckDotDisableSprite;
            }
            if (0 <= afterDeckId - 1 && afterDeckId - 1 < deckDotSprites.Length)
            {
                // If the enabled sprite is not loaded yet, a coroutine assigns it once loading has
                // happened.
                if (selectDeckDotEnableSprite == null)
                {
                    // 画像ロード完了までコルーチン発行
                    StartCoroutine(setPageDotEnableSprite(deckDotSprites[afterDeckId - 1]));
                }
                else
                {
                    deckDotSprites[afterDeckId - 1].sprite = selectDeckDotEnableSprite;
                }
            }
        }

    }

    /// <summary>
    /// Waits until specialMarkPrefab is loaded, then attaches a fresh instance to the card at
    /// offset (-17.5, -17.5) from its anchor.
    /// </summary>
    IEnumerator setSpecialMark(GameObject obj)
    {
        while (specialMarkPrefab == null)
        {
            yield return null;
        }

        //デッキ内特別枠追加
        GameObject specialMarkObj = (GameObject)Instantiate(specialMarkPrefab);
        if (specialMarkObj != null)
        {
            // SetParent keeps the world transform, so the scale is reset to 1 right after, in the
            // parent's space.
            specialMarkObj.transform.SetParent(obj.transform);
            specialMarkObj.transform.localScale = Vector3.one;
            specialMarkObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(-17.5f, -17.5f);
            specialMarkObj.name = "Icon_Special";
            // The prefab is stored inactive, so each instance is activated explicitly.
            specialMarkObj.SetActive(true);
        }
    }

    /// <summary>
    /// ドットビューのアクティブ表示スプライトをコルーチンで呼び出す
    /// </summary>
    /// <param name="image"></param>
    /// <returns></returns>
    IEnumerator setPageDotEnableSprite(Image image)
    {
        // Waits on the disabled sprite. Both dot sprites are assigned in the same pass of
        // settingObjects, so the enabled one is set by then.
        while (selectDeckDotDisableSprite == null)
        {
            yield return null;
        }
        image.sprite = selectDeckDotEnableSprite;
    }

    /// <summary>
    /// デッキ編成合計値をセットする
    /// </summary>
    public void SetDeckTotalParameter()
    {
        // The number label uses the DeckNo text with SelectDeckId as its argument. The name label
        // gets the same DeckName text for every deck.
        deckNoLabel.text = Singleton<MC_CommonText>.getInstance.Get(
                                "DeckNo", new string[] { SelectDeckId.ToString() });

        deckNameLabel.text = Singleton<MC_CommonText>.getInstance.Get(
                                "DeckName", new string[] { });

        DeckStatus status = null;
        // When customDeckStatusDic exists (another player's decks), only it is used. A missing id
        // leaves status null and the labels unchanged.
        if (customDeckStatusDic != null)
        {
            if (customDeckStatusDic.ContainsKey(SelectDeckId))
            {
                status = customDeckStatusDic[SelectDeckId];
            }
        }
        else
        {
            status = GetUserDeckStatus(SelectDeckId);
        }

        if (status != null)
        {
            int att = status.TotalAttack;
            int def = status.TotalDefense;
            int hp = status.TotalHp;
            int cost = status.TotalCost;

            // The format is total(bonus), with '+' for zero or positive bonuses: total 1200 with
            // bonus 50 gives "1200(+50)", and bonus -30 gives "1200(-30)".
            valueAttTotalLabel.text = att.ToString() + "(" + (status.BonusAttack >= 0 ? "+" : string.Empty) + status.BonusAttack + ")";
            valueDefTotalLabel.text = def.ToString() + "(" + (status.BonusDefense >= 0 ? "+" : string.Empty) + status.BonusDefense + ")";
            valueHPTotalLabel.text = hp.ToString() + "(" + (status.BonusHp >= 0 ? "+" : string.Empty) + status.BonusHp + ")";
            // Cost shows as used/max, e.g. "35/50" for a deck costing 35 with DeckMaxCost 50.
            valueCostTotalLabel.text = cost.ToString() + "/" + DeckMaxCost.ToString();
        }
    }

    /// <summary>
    /// カードが格納されているデッキのインデックスを返す
    /// </summary>
    /// <param name="target">判定対象のオブジェクト</param>
    public int GetDeckObjectIndex(GameObject target)
    {
        // Returns the 0-based position of a deck view in DeckObjects (deck id minus
        // DeckIdStartNum). Returns -1 when target is null, DeckObjects is unset, or target is not
        // one of the deck views.
        if (target != null && DeckObjects != null)
        {
            return Array.FindIndex<GameObject>(
                DeckObjects,
                (obj) => obj.Equals(target)
            );
        }

        return -1;
    }

    //デッキ編成条件分岐
    private enum isLimitQuest{
        /// <summary>
        /// The values are the condition ids found in EVENT_QUEST_LIMIT_ID or the debug eventLimitId
        /// string. Any id without a member, including 0 for a blank id, hits the default case and
        /// imposes nothing.
        /// </summary>
        Character = 1,          //キャラ指定
        Card = 2,               //カード指定
        RarityMore = 3,         //レアリティ以上
        RarityLess = 4,         //レアリティ以下
        DeckNumMore = 5,        //以上
        DeckNumLess = 6,        //以下
        DeckCostMore = 7,       //以上 
        DeckCostLess = 8,       //以下
        LimitBreak = 9,         //以上
        LevelMore = 10,         //以上
        LevelLess = 11,         //以下
        HpMore = 12,            //以上 
        HpLess = 13,            //以下
        AttackMore = 14,        //以上  
        AttackLess = 15,        //以下
        DeffenceMore = 16,      //以上
        DeffenceLess = 17,      //以下
        Avatar = 18,            //アバター
        Friend = 19,            //フレンド
        GPMore = 20,            //GP以上
        GP = 21,                //GP
    }


}
