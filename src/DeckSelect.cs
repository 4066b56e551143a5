/***********************************
 * DeckSelect
 * 遂行デッキ選択
 ***********************************/
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;



/// <summary>
/// Quest deck-selection page, run as a phase machine inherited from PageBase. Update starts
/// settingObjects once in CONNECTING. That coroutine reads the chosen quest and its stamina cost,
/// then asks the server for deck status; on success InitLoad configures the MC_Deck component on
/// this object. The start button runs local checks, then prepareQuest sends a prepare request.
/// resultCheckPrepareQuest reads the server's quest status to pick a start request or a dialog, and
/// a successful start ends in moveToQuestScene. Dialog buttons come back through onWindowClick,
/// which dispatches on the window name.
/// </summary>
public class DeckSelect : PageBase {
    // カード詳細
    private const string prefabCardDetail = "Graphics/Card/Prefab/CardDetail";

    /// <summary>閉じるボタン</summary>
    private const string CloseButtonLabel = "Close";
    /// <summary>リーダーを設定するまでクエストを遂行できない</summary>
    private const string NotExistDeckLeaderCardMessage = "Message_Deck_NotExistLeaderCard";

    #region --- const

    /// <summary>
    /// uipartsのリソースパス
    /// </summary>
    private const string UiAssetPath = "uiparts";

    /// <summary>
    /// クエストへ行くボタン
    /// </summary>
    private const string GotoQuestButton = "Costume_ChangeOfClothes_Button";

    /// <summary>
    /// クエストへ行く時の台詞
    /// </summary>
    private const string GotoQuestSoundName = "miku_voice_006";

    /// <summary>
    /// スタミナがありません
    /// </summary>
    private const string MessageNonStamina = "Message_NonStamina";
    /// <summary>
    /// ユーザーのスタミナの取得に失敗しました
    /// </summary>
    private const string MessageUserStaminaError = "Message_User_StaminaError";

    /// <summary>
    /// クエストタイトル
    /// </summary>
    private const string MessageQuestMikuCoin = "Message_QuestMikuCoin";
    /// <summary>
    /// レイドクエストタイトル
    /// </summary>
    private const string MessageRaidTitle = "Message_RaidTitle";
    /// <summary>
    /// レイドボスを倒されている 
    /// </summary>
    private const string MessageRaidBeatDown = "Message_RaidBeatDown";
    /// <summary>
    /// レイドボスが討伐期間を過ぎている
    /// </summary>
    private const string MessageRaidTimeOver = "Message_RaidTimeOver";
    /// <summary>
    /// クエスト制限タイトル
    /// </summary>
    private const string MessageQuestLimitTitle = "MessageQuestLimitTitle";
    /// <summary>
    /// クエスト制限エラー
    /// </summary>
    private const string MessageQuestLimitError = "MessageQuestLimitError";
    
    #endregion

    /// <summary>
    /// Footer component looked up in Start; its onEndTap callback is pointed at OnEndTap.
    /// </summary>
    private Footer cFooter;
    /// <summary>
    /// Created lazily from prefabCardDetail on the first card tap, then reused and reactivated on
    /// later taps.
    /// </summary>
    private GameObject CardDetailObj;           // カード詳細
    private CardDetail mCardDetail;             // カード詳細クラス

    /// <summary>
    /// エリアID
    /// </summary>
    private int userArea;
    /// <summary>
    /// ステージID
    /// </summary>
    private int userStage;
    /// <summary>
    /// クエストID
    /// </summary>
    private int userQuest;
    /// <summary>
    /// イベントID
    /// </summary>
    private int eventID;
    /// <summary>
    /// イベントミッションID
    /// </summary>
    private int eventMissonID;
    /// <summary>
    /// デッキID
    /// </summary>
    private int deckId;
    /// <summary>
    /// Copied from UserSelectQuestInfo.SelectFriendId in settingObjects and passed to the deck
    /// status and prepare requests.
    /// </summary>
    private int friendId;
    /// <summary>
    /// プレイ種別
    /// </summary>
    private int isplay;
    /// <summary>
    /// スタミナ
    /// </summary>
    private int stamina;
    /// <summary>
    /// FIRST_USERのユーザーID
    /// </summary>
    private int firstUserId;
    /// <summary>
    /// UR_RAID_BOSSテーブルのID
    /// </summary>
    private int userRaidBossId;
   
    /// <summary>
    /// クエスト制限発動ダイアログ用データ
    /// </summary>
    public static List<QUEST_LIMIT_CHECK_DATA> questLimitCheckData;

    /// <summary>
    /// APIから取得したクエスト制限、ダイアログ表示用フラグ
    /// </summary>
    public static int questLimitFlag;

    private static UnityAction oq;
    private static Dictionary<string, int> os;

    public static int LastSelectedDeckId = -1;
    /// <summary>
    /// Set on the first back tap so later taps do nothing; only InitLoad clears it again.
    /// </summary>
    private bool isBackButton;      // 戻るボタン連続タップ防止

    /// <summary>
    /// False while the deck status request is pending; InitLoad sets it true after it has started
    /// the deck setup calls.
    /// </summary>
    public bool isInitEnd;          // パーツ表示終了

    /// <summary>
    /// Read in the HIDE phase of Update; when set, the character-change prefab opens after the
    /// parts animation ends.
    /// </summary>
    private bool isChangeChara;     // キャラ違いpopup
    /// <summary>
    /// Read in the HIDE phase of Update; when set and isChangeChara is not, the avatar-change
    /// prefab opens.
    /// </summary>
    private bool isChangeAvatar;    // アバター変更popup

    /// <summary>
    /// OnEndTap returns early while this is true; Start sets it false.
    /// </summary>
    private bool isDestroy;


    /// <summary>
    /// Cleared at the start of releaseMemory and set again two frames later.
    /// </summary>
    private bool isReleaseDone;     // リリースが完了したら解除

    // Use this for initialization
    void Start() {

        // Registers the footer callback, draws the top-right icon, collects this page's drawable
        // parts, locks the home menu button and draws the navigation bar.
        isDestroy = false;
        // フッター取得
        cFooter = GameObject.Find("Footer").GetComponent<Footer>();
        cFooter.onEndTap = this.OnEndTap;

        //右上アイコン
        Singleton<MC_IconConnect>.getInstance.draw();

        // ゲームオブジェクト
        MC_Master.actAllGameObject(GameObject.Find(keyName), (GameObject go) => {
            // A missing component compares equal to false through Unity's object boolean
            // conversion, so objects without MC_DrawStyle are skipped entirely.
            if (go.GetComponent<MC_DrawStyle>() == false) return;

            // Each part is registered with the page and hidden here, so nothing is visible until
            // the page's own part handling shows it.
            this.addParts(go);
            go.SetActive(false);
        });
        Home home = base.GetComponentInParent<Home>();
        // The home menu button stays disabled for the whole time this page is active;
        // moveToQuestScene disables it again before leaving.
        home.setEnableMenuBtn(false);
        Singleton<MC_Navigation>.getInstance.drawNavigation("DeckSelect",string.Empty);
    }
    void OnDestroy() {
    }

    // Update is called once per frame
    void Update() {
        // Phase transitions: DRAW becomes CONNECTING, CONNECTING starts setup and becomes WAIT,
        // and HIDE waits for the part animations. InitLoad finally sets NONE, where nothing runs
        // each frame.
        switch (ePhase) {
            case E_PHASE.CONNECTING:
                // settingObjects sets ePhase to WAIT before its first yield, and StartCoroutine
                // runs up to that point at once, so the next frame does not start it a second
                // time.
                StartCoroutine(settingObjects());
                break;

            case E_PHASE.WAIT:
                _updateWait();
                break;

            case E_PHASE.ACT_IN:
                updateActIn();
                break;

            case E_PHASE.DRAW:
                // DRAW is only a hand-off; the next frame runs the CONNECTING branch.
                ePhase = E_PHASE.CONNECTING;
                break;

            case E_PHASE.ACT_OUT:
                updateActOut();
                break;

            case E_PHASE.HIDE:
                // Setting NONE first makes this branch fire once. If neither flag is set, only the
                // phase changes; if both are set, the character change wins because it is tested
                // first.
                if (isPartsAnimComplete()) {
                    ePhase = E_PHASE.NONE;
                    if (isChangeChara) {
                        // The prefab is parented to UI_Canvas with unit scale so it is laid out in
                        // canvas space.
                        GameObject _goPrefab = (GameObject)Instantiate(Resources.Load("Graphics/Avatar/Prefab/AvatarCharacterChange"));
                        _goPrefab.transform.SetParent(GameObject.Find("UI_Canvas").transform);
                        _goPrefab.transform.localScale = Vector3.one;
                        _goPrefab.name = "AvatarCharacterChange";
                        // Deactivating this page's object stops its Update while the avatar screen
                        // is open.
                        gameObject.SetActive(false);
                    } else if (isChangeAvatar) {
                        GameObject _goPrefab = (GameObject)Instantiate(Resources.Load("Graphics/Avatar/Prefab/AvatarChange"));
                        _goPrefab.transform.SetParent(GameObject.Find("UI_Canvas").transform);
                        _goPrefab.transform.localScale = Vector3.one;
                        _goPrefab.name = "AvatarChange";
                        gameObject.SetActive(false);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// 下部メニューをタップしたタイミングでコールされる
    /// </summary>
    /// <param name="menuname"></param>
    void OnEndTap(string menuname) {
        // Every footer tap after that resets TargetMode to List, which onWindowClick later checks
        // for the Win_ErrorQuestStart dialog.
        if (isDestroy == true) {
            return;
        }
        Singleton<MC_GameMaster>.getInstance.TargetMode = FriendMode.List;
    }

    void _updateWait() {
    }

    /// <summary>
    /// Slides the page rather than deactivating it: x = 0 brings it on screen and x = 2000 moves it
    /// off to the right, each over 0.2 seconds via iTween. Card taps use the hidden form before
    /// showing the card detail.
    /// </summary>
    public void SetActive(bool isActive) {
        if (isActive) {
            iTween.MoveTo(gameObject, new Vector3(0, 0, 0), 0.2f);
        } else {
            iTween.MoveTo(gameObject, new Vector3(2000, 0, 0), 0.2f);
        }
    }

    /// <summary>
    /// Dresses the navigation bar and the go-to-quest button from the uiparts asset bundle, caches
    /// the selected quest's ids and stamina cost, then calls setupDeck. The only yield is the final
    /// yield break, so everything runs in one frame.
    /// </summary>
    private IEnumerator settingObjects() {
        ePhase = E_PHASE.WAIT;

        // ナビゲーションバー
        GameObject _goNaviBar = gameObject.transform.FindChild("NavigationBar").gameObject;

        // Sprites are looked up by the name "<asset>.png"; when one is missing, the image keeps
        // whatever sprite the prefab already had.
        AssetBundle _assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UiAssetPath);

        Sprite _sprite = _assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Background"));
        if (_sprite != null) {
            _goNaviBar.GetComponent<Image>().sprite = _sprite;
        }

        // 「戻る」のボタン
        GameObject _goBackBtn = _goNaviBar.transform.FindChild("BackButton").gameObject;
        _sprite = _assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Button_Back"));
        if (_sprite != null) {
            _goBackBtn.GetComponent<Image>().sprite = _sprite;
        }

        // 「インフォメーション」のボタン
        GameObject _goOptionBtn = _goNaviBar.transform.FindChild("OptionButton").gameObject;
        _sprite = _assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Button"));
        if (_sprite != null) {
            _goOptionBtn.GetComponent<Image>().sprite = _sprite;
        }

        // クエスト情報
        userArea = UserSelectQuestInfo.SelectAreaId;
        userStage = UserSelectQuestInfo.SelectStageId;
        userQuest = UserSelectQuestInfo.SelectQuestId;
        friendId = UserSelectQuestInfo.SelectFriendId;
        // The same first user id as the start request sends.
        firstUserId = UserSelectQuestInfo.FirstUserId;
        userRaidBossId = UserSelectQuestInfo.UserRaidBossId;
        isplay = 0;
        // Stamina cost comes from local master data. For event quests the area, stage and quest
        // ids are used as EVENT_ID, EVENT_QUEST_ID and EVENT_QUEST_SUB_ID in M_EVENT_QUEST; for
        // any other quest type they are used as-is in M_QUEST.
        Dictionary<string, object> _sql = new Dictionary<string, object>();

        if (UserSelectQuestInfo.QuestType == QuestAreaSelect.E_QUEST_TYPES.EventQuest) {
            _sql.Add("EVENT_ID", userArea);
            _sql.Add("EVENT_QUEST_ID", userStage);
            _sql.Add("EVENT_QUEST_SUB_ID", userQuest);
            List<M_EVENT_QUEST> dataEvent = Singleton<MC_LocalData>.getInstance.loadData<M_EVENT_QUEST>(_sql);
            // If no row matches, stamina keeps its earlier value, which is 0 on the first load,
            // and only the first matching row is read.
            if (dataEvent != null && dataEvent.Count > 0) {
                stamina = dataEvent[0].STM_USE;
            }
        } else {
            _sql.Add("AREA_ID", userArea);
            _sql.Add("STAGE_ID", userStage);
            _sql.Add("QUEST_ID", userQuest);
            List<M_QUEST> dataQuest = Singleton<MC_LocalData>.getInstance.loadData<M_QUEST>(_sql);
            if (dataQuest != null && dataQuest.Count > 0) {
                stamina = dataQuest[0].STM_USE;
            }

        }
        _sql = null;

        // クエストへ行くボタン
        GameObject questButton = gameObject.transform.FindChild("GotoQuestButton").gameObject;
        if (questButton != null) {
            // 背景
            Image image = questButton.GetComponent<Image>();
            if (image != null) {
                AssetBundle asset = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UiAssetPath);
                // The button background is replaced unconditionally here, unlike the navigation
                // sprites, so a missing asset leaves the image with a null sprite.
                Sprite _sp = asset.LoadAsset<Sprite>(string.Format("{0}.png", GotoQuestButton));
                image.sprite = _sp;

                image.color = new Color(255, 255, 255, 255);
            }

            // ラベル
            GameObject obj = questButton.transform.FindChild("Text").gameObject;
            if (obj != null) {
                Text label = obj.GetComponent<Text>();
                if (label != null) {
                    // Label text is the localized string for the "GoToQuest" key.
                    label.text = Singleton<MC_CommonText>.getInstance.Get("GoToQuest");
                }
            }
        }

        isInitEnd = false;
        // Deck display waits for the server: InitLoad runs only from the success callback of this
        // request.
        setupDeck();

        yield break;
    }

    /// <summary>
    /// Configures the MC_Deck component once deck status has arrived. It loads the main deck with
    /// local deck status and special-card data, locks the main-deck change button, applies deck
    /// card limits and totals, and places the friend card. StartCoroutine returns at each
    /// coroutine's first yield, so the following calls do not wait for Init or SetFriendCard to
    /// complete.
    /// </summary>
    private IEnumerator InitLoad() {
        // デッキタブ
        StartCoroutine(this.gameObject.GetComponent<MC_Deck>().Init(
            this.gameObject.GetComponent<MC_Deck>().MainDeckId,
            Singleton<MC_LocalData>.getInstance.loadData<L_DECK_STATUS>(),
            Singleton<MC_LocalData>.getInstance.loadData<L_DECK_SPECIAL_CARD>()
        ));
        this.gameObject.GetComponent<MC_Deck>().TurnOffChangeMainDeckButton();
        this.gameObject.GetComponent<MC_Deck>().SetLimitDeckCards(this.gameObject.GetComponent<MC_Deck>().SelectDeckId, false);
        this.gameObject.GetComponent<MC_Deck>().SetDeckTotalParameter();
        // The second argument is true only when the game master's friend special-card status
        // equals the TAP flag.
        StartCoroutine(this.gameObject.GetComponent<MC_Deck>().SetFriendCard(
            UserSelectQuestInfo.SelectFriendCardData,
            (Singleton<MC_GameMaster>.getInstance.nUserDeckStatusFriendSpecialCard == (int)MC_DECKSTATUS_FLAG.TAP)
        ));

        // Re-arms the back button after a reload.
        isBackButton = false;

        isInitEnd = true;

        Singleton<MC_IconConnect>.getInstance.hide(false);
        // Switches the display to the main deck after setup; phase NONE below stops Update from
        // doing anything further.
        StartCoroutine(this.gameObject.GetComponent<MC_Deck>().ChangeDeck(this.gameObject.GetComponent<MC_Deck>().MainDeckId));
        this.ePhase = E_PHASE.NONE;
        yield break;
    }

    /// <summary>
    /// Any quest type other than EventQuest is sent as Story. The request is registered under a
    /// name and then requested by that same name, and _onGetUserDeckStatusAPI receives the result.
    /// </summary>
    private void setupDeck() {
        GetUserDeckStatusAPI api = new GetUserDeckStatusAPI(
            friendId,
            userArea,
            userStage,
            userQuest,
            UserSelectQuestInfo.QuestType == QuestAreaSelect.E_QUEST_TYPES.EventQuest ? (int)QuestAreaSelect.E_QUEST_TYPES.EventQuest : (int)QuestAreaSelect.E_QUEST_TYPES.Story,
            userRaidBossId,
            firstUserId,
            _onGetUserDeckStatusAPI
        );
        Singleton<MC_ApiMng>.getInstance.createApi("GetUserDeckStatusAPI", api);
        Singleton<MC_ApiMng>.getInstance.request("GetUserDeckStatusAPI");
    }

    /// <summary>
    /// クエスト開始用APIの給仕を行う
    /// </summary>
    private void prepareQuest() {
        // Snapshot of the quest about to be started, saved locally before the prepare request is
        // sent.
        L_TEMP_PREPARE _TempPrepare = new L_TEMP_PREPARE();
        _TempPrepare.AREA_ID = userArea;        // エリアID
        _TempPrepare.STAGE_ID = userStage;      // ステージID
        _TempPrepare.QUEST_ID = userQuest;      // クエストID
        _TempPrepare.DECK_ID = deckId;          // デッキID
        _TempPrepare.FRIEND_ID = friendId;      // フレンドID
        _TempPrepare.FIRST_USER_ID = firstUserId;   // アイドルのユーザーID
        _TempPrepare.USER_RAID_BOSS_ID = userRaidBossId; //FIRST_USERの公開レイドボス・UR_RAID_BOSSテーブルのID
        // IS_EVENT stores the raw QuestType value, whereas the requests below always send Story as
        // their type argument.
        _TempPrepare.IS_EVENT = (int)UserSelectQuestInfo.QuestType; // イベントフラグ
        _TempPrepare.USE_STAMINA = stamina;     // 使用スタミナ
        _TempPrepare.USER_CARD_CNT = Singleton<MC_GameData>.getInstance.listL_Card.Count;   // 使用カード数

        // Counts costume items with STATUS 1 or 2 that belong to the current user; the user id
        // comes from MC_Config as a string and int.Parse throws if it is not numeric.
        List<L_USER_AVATAR_ITEM> listUserAvatarItem = new List<L_USER_AVATAR_ITEM>();
        foreach (L_USER_AVATAR_ITEM avatarItem in Singleton<MC_GameData>.getInstance.listL_UserAvatarItem) { 
            if(avatarItem.STATUS == 1 || avatarItem.STATUS == 2){
                if(avatarItem.USER_ID == int.Parse(Singleton<MC_Config>.getInstance.sUserId)){
                    listUserAvatarItem.Add(avatarItem);
                }
            }
        }
        _TempPrepare.USER_COSTUME_CNT = listUserAvatarItem.Count; // 使用コスチューム数
        List<L_TEMP_PREPARE> _listL_TempPrepare = new List<L_TEMP_PREPARE>();
        _listL_TempPrepare.Add(_TempPrepare);
        // The one-element list is handed to copyParams, and the game data's listL_TempPrepare is
        // what gets saved afterwards.
        Singleton<MC_GameData>.getInstance.copyParams(_listL_TempPrepare);
        Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_PREPARE>(Singleton<MC_GameData>.getInstance.listL_TempPrepare);

        // ゲーム結果を表示する為の情報を非表示にしておく
        MC_BattleMaster.removeQuestLocalData();

        // Event quests also send the first user id and raid boss id. Both request types end in
        // resultCheckPrepareQuest through their own success callbacks.
        if (UserSelectQuestInfo.QuestType == QuestAreaSelect.E_QUEST_TYPES.EventQuest) {
            PrepareEventQuestAPI api = new PrepareEventQuestAPI(userArea, userStage, userQuest, deckId, friendId, firstUserId, userRaidBossId, (int)QuestAreaSelect.E_QUEST_TYPES.Story, _onPrepareEventQuestAPI);
            Singleton<MC_ApiMng>.getInstance.createApi("PrepareEventQuestAPI", api);
            Singleton<MC_ApiMng>.getInstance.request("PrepareEventQuestAPI");
        } else {
            PrepareQuestAPI api = new PrepareQuestAPI(userArea, userStage, userQuest, deckId, friendId, (int)QuestAreaSelect.E_QUEST_TYPES.Story, _onPrepareQuestAPI);
            Singleton<MC_ApiMng>.getInstance.createApi("PrepareQuestAPI", api);
            Singleton<MC_ApiMng>.getInstance.request("PrepareQuestAPI");
        }
    }

    /// <summary>
    /// prepareQuestAPIの結果を確認して次の処理へ進む
    /// </summary>
    private void resultCheckPrepareQuest() {
        // Reads only the first U_STATUS row; coinCount is purchased plus free stones, for example
        // 3 + 7 = 10, and decides between recovery and shop windows.
        List<U_STATUS> listUserStatus = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>();
        int coinCount = listUserStatus[0].PURCHASE_STONE + listUserStatus[0].FREE_STONE;

        // クエスト挑戦ステータスを取得
        int nQuestStatus;
        // The limit flag is read only for event quests; for other quests it stays 0 and the limit
        // switch below does nothing.
        int nQuestLimitFlag = 0;
        if (UserSelectQuestInfo.QuestType == QuestAreaSelect.E_QUEST_TYPES.EventQuest)
        {

            nQuestStatus = Singleton<MC_GameMaster>.getInstance.nEventQuestStatus;
            nQuestLimitFlag = Singleton<MC_GameMaster>.getInstance.nQuestLimitFlag;
        }
        else
        {
            nQuestStatus = Singleton<MC_GameMaster>.getInstance.nQuestStatus;
        }

        UnityAction _action = null;

        // Flag 1 needs no action. Flag 2 opens the quest limit dialog, whose window name is
        // MessageQuestLimitTitle, and the return below stops any further status handling.
        switch (nQuestLimitFlag)
        {
            case 1:
                break;
            case 2:
                // 強制的にタイトルページへ戻される

                _action = () => {
                    Singleton<MC_GameMain>.getInstance.changeScene(MC_GameMain.E_SCENE.TITLE);
                };
                _createErrorDialog(0, Singleton<MC_CommonText>.getInstance.Get(MessageQuestLimitTitle),
                    Singleton<MC_CommonText>.getInstance.Get(MessageQuestLimitError),
                    1, _action, null, MessageQuestLimitTitle);
                break;
        }
        
        if (nQuestLimitFlag == 2) return;

        // Status 0 goes straight to the start request. 1 means no stamina, 2 means the event has
        // ended, 3 means the raid boss was already defeated, 4 means the raid period is over, and
        // 5 means the quest limit was hit. Any other value shows nothing and changes no buttons.
        switch (nQuestStatus)
        {
            case 0:
                this.startApi();
                break;
            
            case 1:
                // With at least one coin the window offers recovery with coins; with zero it
                // offers the shop instead. Both window names are handled in onWindowClick.
                if ( coinCount > 0) {
                    Dictionary<string, string> _dic = new Dictionary<string, string>();
                    _dic.Add(MC_WindowMng.KEY_TITLE, Singleton<MC_CommonText>.getInstance.Get(MessageNonStamina));
                    // The message is formatted with the current coin count, for example "10".
                    _dic.Add(MC_WindowMng.KEY_MESSAGE, Singleton<MC_CommonText>.getInstance.Get(MessageQuestMikuCoin, coinCount.ToString()));
                    _dic.Add(MC_WindowMng.KEY_L_BTN, Singleton<MC_CommonText>.getInstance.Get("Cancel"));
                    _dic.Add(MC_WindowMng.KEY_R_BTN, Singleton<MC_CommonText>.getInstance.Get("Recovery"));

                    Singleton<MC_WindowMng>.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, "Win_Stm_Lack_Recovery", _dic,
                        MC_WindowMng.E_BTN_TYPE.TWO, 0.0f, onWindowClick, onWindowClick);
                } else {
                    Dictionary<string, string> _dic = new Dictionary<string, string>();
                    _dic.Add(MC_WindowMng.KEY_TITLE, Singleton<MC_CommonText>.getInstance.Get(MessageNonStamina));
                    _dic.Add(MC_WindowMng.KEY_MESSAGE, Singleton<MC_CommonText>.getInstance.Get(MessageQuestMikuCoin, coinCount.ToString()));
                    _dic.Add(MC_WindowMng.KEY_L_BTN, Singleton<MC_CommonText>.getInstance.Get("Cancel"));
                    _dic.Add(MC_WindowMng.KEY_R_BTN, Singleton<MC_CommonText>.getInstance.Get("ItemBuy"));

                    Singleton<MC_WindowMng>.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, "Win_Stm_Lack_Shop", _dic,
                        MC_WindowMng.E_BTN_TYPE.TWO, 0.0f, onWindowClick, onWindowClick);
                }
                // Controls are re-enabled while the window is open, since OnClickQuestStart
                // disabled them.
                ToggleButton(true);
                break;

            case 2:
                _createErrorDialog(0, Singleton<MC_CommonText>.getInstance.Get("EndEvent"),
                                                          Singleton<MC_CommonText>.getInstance.Get("OverTimeEvent"),
                                                          1, _action, null, "Win_EndEvent");

                ToggleButton(true);
                break;
            case 3:
                _createErrorDialog(0, Singleton<MC_CommonText>.getInstance.Get(MessageRaidTitle),
                    Singleton<MC_CommonText>.getInstance.Get(MessageRaidBeatDown), 1, _action,
                    null, "Win_Message_RaidTitle");

                ToggleButton(true);
                break;
            case 4:
                // No dialog type is given, so the empty default name is used and the click falls
                // into the default branch of onWindowClick.
                _createErrorDialog(0, Singleton<MC_CommonText>.getInstance.Get(MessageRaidTitle),
                    Singleton<MC_CommonText>.getInstance.Get(MessageRaidTimeOver), 1, _action,
                    null);

                ToggleButton(true);
                break;
            case 5:
                _createErrorDialog(0, Singleton<MC_CommonText>.getInstance.Get(MessageQuestLimitTitle),
                    Singleton<MC_CommonText>.getInstance.Get(MessageQuestLimitError),
                    1, _action, null, "Message_QuestLimitNg");

                ToggleButton(true);
                break;
        }
    }

    /// <summary>
    /// クエストスタートボタン
    /// </summary>
    public void OnClickQuestStart() {
        // Checks run in a fixed order: leader card, stamina maximum, then the optional avatar
        // match. Each failure opens a dialog and returns before prepareQuest. Controls are
        // disabled first so the quest cannot be started twice while dialogs or requests are
        // pending.
        List<U_STATUS> listUserStatus = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>();

        UnityAction _action = () => {
            this.gameObject.GetComponent<MC_Deck>().EnableGoButton();
        };

        this.gameObject.GetComponent<MC_Deck>().DisableGoButton();

        Footer _footer = GameObject.Find("Footer").GetComponent<Footer>();
        _footer.setButtonEnable(false);
        GameObject _goNaviBar = gameObject.transform.FindChild("NavigationBar").gameObject;
        GameObject _goBackBtn = _goNaviBar.transform.FindChild("BackButton").gameObject;
        // 「インフォメーション」のボタン
        GameObject _goOptionBtn = _goNaviBar.transform.FindChild("OptionButton").gameObject;

        _goBackBtn.GetComponent<Button>().interactable = false;
        _goOptionBtn.GetComponent<Button>().interactable = false;


        // The deck that is prepared is whichever deck MC_Deck currently has selected, not the main
        // deck.
        this.deckId = this.gameObject.GetComponent<MC_Deck>().SelectDeckId;

        // デッキリーダーの確認
        if (this.gameObject.GetComponent<MC_Deck>().CheckExistDeckLeaderCard(this.deckId) == false) {
            this._createErrorDialog(0, string.Empty, Singleton<MC_CommonText>.getInstance.Get(NotExistDeckLeaderCardMessage), 1, _action, null, "Win_ErrorQuestStart");
            return;
        }

        // クエスト開始時にここでスタミナのチェックを行います
        if (listUserStatus != null && this.stamina > listUserStatus[0].STM_MAX) {
            _createErrorDialog(0, Singleton<MC_CommonText>.getInstance.Get(MessageNonStamina),
                                                  Singleton<MC_CommonText>.getInstance.Get(MessageUserStaminaError),
                                                  1, _action, null, "Win_ErrorStamina");
            return;
        }

        // The avatar match check runs only when the common setting value is exactly "1". It passes
        // if the user's character id appears in the area's character types.
        if (Singleton<MC_CommonSetting>.getInstance.Get(MC_COMMON_SETTING_KEY.CHECK_STAGE_AVATAR_MATCH.ToString()) == "1")
        {
            var charaTypes = UserSelectQuestInfo.AreaCharacterTypes;
            int userCharaId = MC_User.GetCharaId();
            bool existUserCharaType = false;

            for (int i = 0; i < charaTypes.Length; i++)
            {
                if (userCharaId == (int)charaTypes[i])
                {
                    existUserCharaType = true;
                    break;
                }
            }

            if (!existUserCharaType)
            {
                // Only the footer is re-enabled here; the back and option buttons stay disabled
                // until the confirmation is answered.
                _footer.setButtonEnable(true);

                Dictionary<string, string> _dic = new Dictionary<string, string>();
                _dic.Add(MC_WindowMng.KEY_TITLE, Singleton<MC_CommonText>.getInstance.Get("Message_CommonConfirm"));
                _dic.Add(MC_WindowMng.KEY_MESSAGE, Singleton<MC_CommonText>.getInstance.Get("Message_ConfirmStageAvatarMatch"));
                _dic.Add(MC_WindowMng.KEY_L_BTN, Singleton<MC_CommonText>.getInstance.Get("Message_Change"));
                _dic.Add(MC_WindowMng.KEY_R_BTN, Singleton<MC_CommonText>.getInstance.Get("Yes"));
                // Left button is "Change", right is "Yes"; both go to onWindowClick under
                // "Win_Difference_Chara".
                Singleton<MC_WindowMng>.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, "Win_Difference_Chara", _dic,
                    MC_WindowMng.E_BTN_TYPE.TWO, 0.0f, onWindowClick, onWindowClick);

                return;
            }
        }

        prepareQuest();
    }
    /// <summary>
    /// First user and raid boss ids are read from UserSelectQuestInfo directly rather than from the
    /// fields copied in settingObjects. Success of either request leads to moveToQuestScene.
    /// </summary>
    private void startApi() {

        if (UserSelectQuestInfo.QuestType == QuestAreaSelect.E_QUEST_TYPES.EventQuest) {
            StartEventQuestAPI api = new StartEventQuestAPI(userArea, userStage, userQuest, UserSelectQuestInfo.FirstUserId, UserSelectQuestInfo.UserRaidBossId, (int)QuestAreaSelect.E_QUEST_TYPES.Story, _onStartEventQuestAPI);
            Singleton<MC_ApiMng>.getInstance.createApi("StartEventQuestAPI", api);
            Singleton<MC_ApiMng>.getInstance.request("StartEventQuestAPI");
        } else {
            StartQuestAPI api = new StartQuestAPI(userArea, userStage, userQuest, (int)QuestAreaSelect.E_QUEST_TYPES.Story, _onStartQuestAPI);
            Singleton<MC_ApiMng>.getInstance.createApi("StartQuestAPI", api);
            Singleton<MC_ApiMng>.getInstance.request("StartQuestAPI");
        }

    }

    /// <summary>
    /// Yields two frames between clearing and setting isReleaseDone.
    /// </summary>
    private IEnumerator releaseMemory() {
        isReleaseDone = false;
        yield return null;
        yield return null;
        isReleaseDone = true;
    }

    /// <summary>
    /// Marks the first L_TEMP_STATUS row as started and saves it, skipping this when there is no
    /// row. It then records the current UTC time under "lrecvTime", stops the BGM and plays the
    /// voice effect. After 1.5 seconds it hands control to Home.cbTouchStart.
    /// </summary>
    private IEnumerator moveToQuestScene() {
        Home _cHome = base.GetComponentInParent<Home>();

        List<L_TEMP_STATUS> _listL_TempStatus = Singleton<MC_LocalData>.getInstance.loadData<L_TEMP_STATUS>();
        if (_listL_TempStatus != null && _listL_TempStatus.Count != 0) {
            _listL_TempStatus[0].QUEST_START_FLAG = 1;
            Singleton<MC_GameData>.getInstance.cL_TempStatus = _listL_TempStatus[0];
            Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_STATUS>(Singleton<MC_GameData>.getInstance.cL_TempStatus);
        }

        _cHome.setEnableMenuBtn(false);

        // PlayerPrefs.Save writes the stored time to disk right away instead of at application
        // exit.
        PlayerPrefs.SetString("lrecvTime", System.DateTime.UtcNow.ToString());
        PlayerPrefs.Save();

        Singleton<AudioMng>.getInstance.stopBGM(0);
        Singleton<MC_Sound>.getInstance.loadPlaySE(GotoQuestSoundName);

        yield return new WaitForSeconds(1.5f);

        _cHome.cbTouchStart();
    }

    /// <summary>
    /// Keeps the go button, footer, back and option buttons in one enabled state, so no single
    /// control is left out of sync.
    /// </summary>
    private void ToggleButton(bool btnFlag) {
        if(btnFlag) {
            this.gameObject.GetComponent<MC_Deck>().EnableGoButton();
        }
        else {
            this.gameObject.GetComponent<MC_Deck>().DisableGoButton();
        }

        Footer _footer = GameObject.Find("Footer").GetComponent<Footer>();
        _footer.setButtonEnable(btnFlag);
        GameObject _goNaviBar = gameObject.transform.FindChild("NavigationBar").gameObject;
        GameObject _goBackBtn = _goNaviBar.transform.FindChild("BackButton").gameObject;
        GameObject _goOptionBtn = _goNaviBar.transform.FindChild("OptionButton").gameObject;
        _goBackBtn.GetComponent<Button>().interactable = btnFlag;
        _goOptionBtn.GetComponent<Button>().interactable = btnFlag;
    }

    #region

    /// <summary>
    /// The phase change to ACT_OUT leads on to HIDE, where Update opens the avatar-change prefab.
    /// </summary>
    public void OnClickCostumeChange() {
        isChangeAvatar = true;
        ePhase = E_PHASE.ACT_OUT;
    }

    /// <summary>
    /// 戻るボタンを押した処理
    /// </summary>
    public void OnClickBackButton() {
        // Only the first tap is acted on until InitLoad clears the flag again.
        if (!isBackButton) {
            isBackButton = true;
            Home home = base.GetComponentInParent<Home>();
            home.changePage(Home.E_PAGE.FRIEND_LIST);
        }
    }

    /// <summary>
    /// デッキ表示を左に１つずらすボタンを押した処理
    /// </summary>
    public void OnClickChangeDeck() {
    }

    /// <summary>
    /// カードを短押し
    /// </summary>
    /// <param name="obj"></param>
    public void onShortTapCardSprite(GameObject obj) {
        // Acts only on a CardSprite that has card data. The page slides off screen and the shared
        // detail object is shown under UI_Canvas; eCardListType is left at whatever value it had.
        if (obj.GetComponent<CardSprite>() != null && obj.GetComponent<CardSprite>().CardData != null) {
            SetActive(false);
            if (CardDetailObj == null) {
                CardDetailObj = (GameObject)Instantiate(Resources.Load(prefabCardDetail));
                CardDetailObj.transform.parent = GameObject.Find("UI_Canvas").transform;
                CardDetailObj.transform.localScale = Vector3.one;
            }
            CardDetailObj.SetActive(true);
            mCardDetail = CardDetailObj.GetComponent<CardDetail>();

            CardSprite cardSprite = obj.GetComponent<CardSprite>();
            if (cardSprite != null && cardSprite.CardData != null) {
                mCardDetail.ShowCardDetail(cardSprite.CardData);
            }
        }
    }

    /// <summary>
    /// カードを長押し
    /// </summary>
    /// <param name="obj"></param>
    public void onLongTapCardSprite(GameObject obj) {
        // Unlike a short tap, this plays the button sound and sets the detail's list type to
        // DeckSelect before showing the card.
        if (obj.GetComponent<CardSprite>() != null && obj.GetComponent<CardSprite>().CardData != null) {
            Home home = base.GetComponentInParent<Home>();
            home.GetComponent<Home>().playSe_Button();

            SetActive(false);
            if (CardDetailObj == null) {
                CardDetailObj = (GameObject)Instantiate(Resources.Load(prefabCardDetail));
                CardDetailObj.transform.parent = GameObject.Find("UI_Canvas").transform;
                CardDetailObj.transform.localScale = Vector3.one;
            }
            CardDetailObj.SetActive(true);
            mCardDetail = CardDetailObj.GetComponent<CardDetail>();

            CardSprite cardSprite = obj.GetComponent<CardSprite>();
            if (cardSprite != null && cardSprite.CardData != null) {
                mCardDetail.eCardListType = MC_CardList.CardListType.DeckSelect;
                mCardDetail.ShowCardDetail(cardSprite.CardData);
            }
        }
    }


    private void onClickCardDetailBackButton() {
    }


    #endregion

    public void onClick(GameObject go) {
        // Returns when the phase is not DRAW and has no other effect.
        if (ePhase != E_PHASE.DRAW) {
            return;
        }
    }

    /// <summary>
    /// Dispatches on the window's name, which matches the dialog type strings used when windows are
    /// opened. Button ONE takes the action, such as recovery, shop or continuing. The other button
    /// or a single close usually closes the window and re-enables controls.
    /// </summary>
    public void onWindowClick(GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType) {
        switch (go.name) {
            case "Win_Stm_Lack_Recovery":
                if (eBtnType == MC_WindowMng.E_BTN_TYPE.ONE) {
                    this.RecoveryUserStaminaAPI();
                } else {
                    Singleton<MC_WindowMng>.getInstance.closeWindow();
                    // Cancelling clears the quest data that prepareQuest had set up.
                    MC_BattleMaster.removeQuestLocalData();
                    ToggleButton(true);
                }
                break;

            case "Win_Stm_Lack_Shop":
                if (eBtnType == MC_WindowMng.E_BTN_TYPE.ONE) {
                    Singleton<MC_WindowMng>.getInstance.closeWindow();
                    Home _cHome = base.GetComponentInParent<Home>();
                    _cHome.changePage(Home.E_PAGE.MIKUCOIN_SHOP);
                } else {
                    Singleton<MC_WindowMng>.getInstance.closeWindow();
                    MC_BattleMaster.removeQuestLocalData();
                    ToggleButton(true);
                }
                break;

            case "Win_Difference_Chara":
                if (eBtnType == MC_WindowMng.E_BTN_TYPE.ONE) {
                    Singleton<MC_WindowMng>.getInstance.closeWindow();
                    // Confirming the character mismatch skips the remaining checks, which already
                    // passed, and goes straight to the prepare request.
                    prepareQuest();
                } else {
                    // Choosing "Change" leaves through ACT_OUT, and the HIDE phase then opens the
                    // character-change prefab.
                    isChangeChara = true;
                    Singleton<MC_WindowMng>.getInstance.closeWindow();
                    ePhase = E_PHASE.ACT_OUT;
                }
                break;

            case "Win_Error":
                Singleton<MC_WindowMng>.getInstance.closeWindow();
                ToggleButton(true);
                break;

            case "Win_ErrorQuestStart":
                Singleton<MC_WindowMng>.getInstance.closeWindow();
                // Controls come back only in StageSelect mode; otherwise they stay disabled after
                // the leader-card error.
                if (Singleton<MC_GameMaster>.getInstance.TargetMode == FriendMode.StageSelect) {
                    ToggleButton(true);
                }
                break;

            // The case uses the constant's text, the same string passed as the dialog type for
            // limit flag 2.
            case MessageQuestLimitTitle:
                if (eBtnType == MC_WindowMng.E_BTN_TYPE.ONE)
                {
                    Singleton<MC_WindowMng>.getInstance.closeWindow();
                    Home _cHome = base.GetComponentInParent<Home>();
                    _cHome.changePage(Home.E_PAGE.QUEST_AREA_SELECT);
                }
                else
                {
                    Singleton<MC_WindowMng>.getInstance.closeWindow();
                    ToggleButton(true);
                }
                break;

            case "Win_EndEvent":
                if (eBtnType == MC_WindowMng.E_BTN_TYPE.ONE) {
                    Singleton<MC_WindowMng>.getInstance.closeWindow();
                    Home _cHome = base.GetComponentInParent<Home>();
                    _cHome.changePage(Home.E_PAGE.QUEST_AREA_SELECT);
                } else {
                    Singleton<MC_WindowMng>.getInstance.closeWindow();
                    ToggleButton(true);
                }
                break;

            case "Message_QuestLimitNg":
                if (eBtnType == MC_WindowMng.E_BTN_TYPE.ONE) {
                    Singleton<MC_WindowMng>.getInstance.closeWindow();
                    Home _cHome = base.GetComponentInParent<Home>();
                    _cHome.changePage(Home.E_PAGE.QUEST_AREA_SELECT);
                } else {
                    Singleton<MC_WindowMng>.getInstance.closeWindow();
                    ToggleButton(true);
                }
                break;

            case "Win_ErrorStamina":
                Singleton<MC_WindowMng>.getInstance.closeWindow();
                ToggleButton(true);
                break;

            default:
                Singleton<MC_WindowMng>.getInstance.closeWindow();
                ToggleButton(true);
                break;
        }
    }

    /// <summary>
    /// エラーダイアログ？的な箇所で必要な部分
    /// </summary>
    /// <param name="eErrorDetail"></param>
    /// <param name="title"></param>
    /// <param name="message"></param>
    /// <param name="button"></param>
    /// <param name="action"></param>
    private void _createErrorDialog(int eErrorDetail, string title, string message, int button, UnityAction action, UnityAction action2, string sDialogType = "") {
        // Builds a one-button window holding title, message and the localized "Close" label; the
        // click arrives in onWindowClick as its third callback.
        Dictionary<string, string> _dic = new Dictionary<string, string>();
        _dic.Add(MC_WindowMng.KEY_TITLE, title);
        _dic.Add(MC_WindowMng.KEY_MESSAGE, message);
        _dic.Add(MC_WindowMng.KEY_C_BTN, Singleton<MC_CommonText>.getInstance.Get(CloseButtonLabel));
        Singleton<MC_WindowMng>.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, sDialogType, _dic,
            MC_WindowMng.E_BTN_TYPE.ONE, 0.0f, null, null, onWindowClick);
    }

    /// <summary>
    /// The recovery request is sent with the argument 1, and its result goes to
    /// _onRecoveryUserStaminaAPI.
    /// </summary>
    private void RecoveryUserStaminaAPI() {
        RecoveryUserStaminaAPI api = new RecoveryUserStaminaAPI(1, _onRecoveryUserStaminaAPI);
        Singleton<MC_ApiMng>.getInstance.createApi("RecoveryUserStaminaAPI", api);
        Singleton<MC_ApiMng>.getInstance.request("RecoveryUserStaminaAPI");
    }

    /// <summary>
    /// コイン消費してスタミナを回復させたらスタミナゲージ、ミクコインのテキストも更新しておく
    /// クエスト遂行を進めていい
    /// </summary>
    /// <param name="bConnect"></param>
    private void _onRecoveryUserStaminaAPI(bool bConnect) {
        // On failure the recovery window stays open.
        if (bConnect == false) { return; }

        Singleton<MC_WindowMng>.getInstance.closeWindow();

        //スタミナゲージ系の更新
        int _fStaminaRatio = MC_User.GetUserStamina();
        int _fStaminaMax = MC_User.GetUserStaminaMax();
        Home home = base.GetComponentInParent<Home>();
        home.SetStaminaBarUpdates(_fStaminaRatio, _fStaminaMax);


        //クエスト遂行を進める
        this.OnClickQuestStart();
    }

    /// <summary>
    /// ユーザールームに紐づいたフレンドのデッキ情報を取得
    /// </summary>
    /// <param name="bConnect"></param>
    private void _onGetUserDeckStatusAPI(bool bConnect) {
        // Deck setup starts only after a successful response; on failure the page stays in WAIT
        // with the deck unset.
        if (bConnect == false) { return; }
        StartCoroutine(this.InitLoad());
    }

    /// <summary>
    /// Failures stop here, so no status dialog is shown.
    /// </summary>
    private void _onPrepareEventQuestAPI(bool bConnect) {
        if (!bConnect) { return; }
        this.resultCheckPrepareQuest();
    }

    private void _onPrepareQuestAPI(bool bConnect) {
        if (!bConnect) { return; }
        this.resultCheckPrepareQuest();
    }

    /// <summary>
    /// Public callback that reapplies deck card limits to the currently selected deck after a deck
    /// request succeeds.
    /// </summary>
    public void _onResultDeckAPI(bool bConnect) {
        if (!bConnect) { return; }

        this.gameObject.GetComponent<MC_Deck>().SetLimitDeckCards(this.gameObject.GetComponent<MC_Deck>().SelectDeckId, false);
    }

    /// <summary>
    /// クエスト遂行APIが通信したらクエスト遂行する準備を行う
    /// </summary>
    /// <param name="bConnect"></param>
    private void _onStartEventQuestAPI(bool bConnect) {
        // A failed start request leaves the page as it is.
        if (!bConnect) { return; }
        StartCoroutine(this.moveToQuestScene());
    }

    private void _onStartQuestAPI(bool bConnect) {
        if (!bConnect) { return; }
        StartCoroutine(this.moveToQuestScene());
    }
}
