/*
 * Displays one card's details. Start skins the header and sets the ACT_IN phase. When Update
 * reaches DRAW, it requests the card's _M asset bundle, and the request's callback runs setup.
 * setup caches the labels, skins the panels, fills them from the static showCardData and loads the
 * art from the _M bundle by the same key. ShowCardDetail must set showCardData first, because the
 * request, setup and the favorite handlers all read it. Tapping the art toggles an iTween zoom,
 * the option button flips the favorite through an API and a local save, and OnCloseDetail destroys
 * the page and reactivates the screen chosen by IsShowFriendInfo or eCardListType.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// カード詳細画面処理
/// </summary> 
public class CardDetail : PageBase
{
    //リソース取得情報
    private struct ResourceName
    {
        //カード詳細背景
        public const string CardDetailBackground = "Player_Detail_Background"; 
        //カード詳細ステータス背景
        public const string CardDetailStatusBackground = "Card_Detail_Background_Cost";  
        //カード詳細スキル背景
        public const string CardDetailSkillBackground = "Card_Detail_Background_Text"; 
        //カード詳細イラストレーター背景
        public const string CardDetailIllustratorBackground = "Card_Detail_Background_Illustrator"; 
        //カード詳細スキルバー
        public const string CardDetailTextSkill = "Card_Detail_Text_Skill";
        //カード名背景
        public const string CardNameHeader = "_UI_Title_Background";
        //カードレベルボックス
        public const string CardLevelBox = "_UI_LevelBox";
        //経験値バーメイン背景
        public const string ExpBarMainBackground = "Card_Detail_Gauge_EXP";
        //経験値バー背景
        public const string ExpBarBackground = "Card_Detail_Gauge_EXP_Background";
        //経験値バー前景
        public const string ExpBarForeground = "Card_Detail_Gauge_EXP_Foreground";
        //カードローディング
        public const string CardLoading = "CardLoading";
    }

    //最大突破回数
    private const string MaxLimitBreak = "4";

    // アセットパス
    private const string UiAssetPath = "uiparts"; 
    //カード詳細背景
    private const string cardDetailBackground = "Card_Detail_Background";
    //カード詳細ステータス背景
    private const string CardDetailStatusBackground = "Card_Detail_Background_Cost";
    //カード詳細スキルバー
    private const string cardDetailTextSkill = "Card_Detail_Text_Skill";
    //カードローディングオブジェクト
    private const string cardLoadingObj = "Graphics/Card/Prefab/CardLoading";

    //カードリスト画面から表示されているかを確認してカードリストに戻る為の情報として
    //カードリスト画面から表示されていた時のタイプ
    public MC_CardList.CardListType eCardListType;

    //フレンド情報
    public GameObject friendInfo;

    //詳細カード
    private GameObject detailPanel; 
    //ナビゲーションバー
    private GameObject _goNaviBar;
    //戻るボタン
    private GameObject _goBackBtn;
    //オプションボタン
    private GameObject _goOptionBtn;
    //カード売値表示ラベル
    private Text priceLabel;
    //コスト表示ラベル
    private Text costLabel;
    //攻撃表示ラベル
    private Text attLabel;
    //イラストレータ表示ラベル
    private Text creatorLabel;
    //防御表示ラベル
    private Text defLabel;
    //体力表示ラベル
    private Text hpLabel;
    //カードレベル表示ラベル
    private Text cardLvLabel;
    //スキル詳細表示ラベル
    private Text skillDetailLabel;
    //スキル名表示ラベル
    private Text skillNameLabel;
    //スキルレベル表示ラベル
    private Text skilllvLabel;
    //経験値表示ラベル
    private Text expValueLabel;
    //経験値バー
    private Slider expBarSlider;
    //カード名表示ラベル
    private Text nameLabel;
    //カード画像
    private Image cardGraphic;
    //レベルボックス現在レベル
    private Text boxLevelValueLabel;
    //レベルボックス最大レベル
    private Text boxLevelMaxValueLabel;
    //レベルボックス現在ポイント
    private Text boxLimitBreakValueLabel;
    //レベルボックス最大ポイント
    private Text boxLimitBreakMaxValueLabel;
    //詳細表示の経験値ゲージ
    private GameObject expValueObject;
    //カードレベルボックス
    private GameObject cardLevelBoxObj;
    //カードローディング
    private GameObject cardLoadingObject;
    //カードスプライト
    public CardSprite CardSprite;
    //表示するカードデータ
    public static UserCard showCardData = null;
    //お気に入りボタンを表示するかどうか
    public bool IsShowFavoriteButton { set; get; }
    //経験値バーを表示するかどうか
    public bool IsShowExpBar { set; get; }
    //フレンド情報から表示されているかどうか
    public bool IsShowFriendInfo { set; get; }
    //カードお気に入り登録、解除API
    public SetUserCardFavoriteAPI setFavoriteApi;
    public static System.Action OnBackButtonAction = null;
    //カードスプライトオブジェクト
    private GameObject cardSpriteObj;
    //拡大フラグ
    private bool isCardSpriteExpand;
    //カードスプライトのもともとポジション
    private Vector3 cardSpritePosition;
    //カードスプライトロード済み
    private bool isCardSpriteLoaded;
    //カードスプライトのアニメーションフラグ
    private bool isCardSpriteAnimation;
	//戻るボタンを押したかどうか
	private bool isBackButton;

    /// <summary>
    /// 初期化
    /// </summary>
    void Start()
    {
        // Setting ACT_IN makes Update call updateActIn from the first frame. The icon connect
        // indicator drawn here stays up until setup ends with hide(false), so it covers the whole
        // asset bundle download.
        ePhase = E_PHASE.ACT_IN;
        Singleton<MC_IconConnect>.getInstance.draw();
        // The navigation bar, back and option buttons are cached because setup and
        // setFavoriteLabelText use _goOptionBtn later. FindChild searches by name under the given
        // transform, so BackButton and OptionButton must sit under NavigationBar.
        _goNaviBar = gameObject.transform.FindChild("NavigationBar").gameObject;
        _goBackBtn = _goNaviBar.transform.FindChild("BackButton").gameObject;
        _goOptionBtn = _goNaviBar.transform.FindChild("OptionButton").gameObject;

        //UIパーツバンドルを取得
        AssetBundle uiAssetBuncle = Singleton <AssetBundleMng>.getInstance.getAssetBundle(UiAssetPath);

        //ナビゲーションバーに背景
        Sprite uiSprite = uiAssetBuncle.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.CardNameHeader));
        // Each header sprite is assigned only when the bundle returns it, so a missing asset
        // leaves the prefab's own sprite in place instead of blanking the Image.
        if (uiSprite != null)
        {
            _goNaviBar.GetComponent<Image>().sprite = uiSprite;
        }
        uiSprite = uiAssetBuncle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Button_Back"));
        if (uiSprite != null)
        {
            _goBackBtn.GetComponent<Image>().sprite = uiSprite;
        }
        uiSprite = uiAssetBuncle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Button"));
        if (uiSprite != null)
        {
            _goOptionBtn.GetComponent<Image>().sprite = uiSprite;
        }
        // The page background is looked up by child name at assignment time and is not cached,
        // since nothing else touches it.
        uiSprite = uiAssetBuncle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Background"));
        if (uiSprite != null)
        {
            gameObject.transform.FindChild("Background").GetComponent<Image>().sprite = uiSprite;
        }
    }

    /// <summary>
    /// カード詳細画面表示処理
    /// </summary>
    public void setup()
    {
        // obj is the cursor for every child lookup below, and each block reassigns it before use.
        // Its last value, CardAnimateImage, is what the CardSprite lookup near the end reads, so
        // blocks that reassign obj must stay before that lookup.
        GameObject obj;

        // UIパーツバンドルを取得
        AssetBundle uiAssetBuncle = Singleton <AssetBundleMng>.getInstance.getAssetBundle(UiAssetPath);
        Sprite spr = null;

        //詳細表示部
        detailPanel = GameObject.Find("CardDetail");
        // detailPanel is found by a scene-wide name search, while the other sections are searched
        // under this object. The detail frames below therefore come from whichever object named
        // CardDetail the search returns.
        GameObject detailText = detailPanel.transform.FindChild("DetailTexts").gameObject;
        if (detailText != null)
        {
            Image texture = detailText.GetComponent<Image>();
            if (texture != null)
            {
                spr = uiAssetBuncle.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.CardDetailBackground));
                texture.sprite = spr;
            }

            //攻撃表示ラベル
            obj = detailText.transform.FindChild("CardDetailFrame_Att").gameObject;
            if (obj != null)
            {
                // spr keeps this status background for the Def, Hp and Cost frames below, which
                // assign it without loading their own. Loading a different sprite between these
                // blocks would change their background.
                spr = uiAssetBuncle.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.CardDetailStatusBackground));
                obj.GetComponent<Image>().sprite = spr;

                // The attack value label is the frame's child, while setLabelText later writes the
                // caption into a sibling named Text under the same frame.
                GameObject child = obj.transform.FindChild("CardDetail_Att").gameObject;
                if (child != null)
                {
                    attLabel = child.GetComponent<Text>();
                }
            }

            //防御表示ラベル
            obj = detailText.transform.FindChild("CardDetailFrame_Def").gameObject;
            if (obj != null)
            {
                obj.GetComponent<Image>().sprite = spr;
                obj = obj.transform.FindChild("CardDetail_Def").gameObject;
                if (obj != null)
                {
                    defLabel = obj.GetComponent<Text>();
                }
            }

            //体力
            obj = detailText.transform.FindChild("CardDetailFrame_Hp").gameObject;
            if (obj != null)
            {
                obj.GetComponent<Image>().sprite = spr;
                obj = obj.transform.FindChild("CardDetail_Hp").gameObject;
                if (obj != null)
                {
                    hpLabel = obj.GetComponent<Text>();
                }
            }

            //コスト表示ラベル
            obj = detailText.transform.FindChild("CardDetailFrame_Cost").gameObject;
            if (obj != null)
            {
                obj.GetComponent<Image>().sprite = spr;
                obj = obj.transform.FindChild("CardDetail_Cost").gameObject;
                if (obj != null)
                {
                    costLabel = obj.GetComponent<Text>();
                }
            }

            //イラストレータ表示ラベル
            obj = detailText.transform.FindChild("CardDetailFrame_Creator").gameObject;
            if (obj != null)
            {
                // The creator frame replaces spr with the illustrator background. This is why the
                // frames that share the status background are handled before it.
                spr = uiAssetBuncle.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.CardDetailIllustratorBackground));
                obj.GetComponent<Image>().sprite = spr;

                obj = obj.transform.FindChild("CardDetail_Creator").gameObject;
                if (obj != null)
                {
                    creatorLabel = obj.GetComponent<Text>();
                }
            }

            //カード売値表示ラベル
            obj = detailText.transform.FindChild("CardDetailFrame_Price").gameObject;
            // The price and level frames get no background sprite here; only their value labels
            // are cached for SetPrice and SetCardLv.
            if (obj != null)
            {
                obj = obj.transform.FindChild("CardDetail_Price").gameObject;
                if (obj != null)
                {
                    priceLabel = obj.GetComponent<Text>();
                }
            }

            //カードレベル表示ラベル
            obj = detailText.transform.FindChild("CardDetailFrame_Lv").gameObject;
            if (obj != null)
            {
                obj = obj.transform.FindChild("CardDetail_Lv").gameObject;
                if (obj != null)
                {
                    cardLvLabel = obj.GetComponent<Text>();
                }
            }
        }

        //スキル詳細表示部
        GameObject skillText = this.gameObject.transform.FindChild("SkillTexts").gameObject;
        if (skillText != null)
        {
            //デザイン部
            spr = uiAssetBuncle.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.CardDetailSkillBackground));
            // The skill area gets its panel background and the title bar sprite. Then the name,
            // detail and level labels are cached, and SetSkill later shows or hides them.
            skillText.GetComponent<Image>().sprite = spr;

            //スキルタイトル
            obj = skillText.transform.FindChild("CardDetailFrame_Skill").gameObject;
            if (obj != null)
            {
                spr = uiAssetBuncle.LoadAsset<Sprite>(string.Format("{0}.png", cardDetailTextSkill));
                obj.GetComponent<Image>().sprite = spr;
            }

            spr = uiAssetBuncle.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.CardDetailSkillBackground));
            skillText.GetComponent<Image>().sprite = spr;

            //スキル詳細表示ラベル
            obj = skillText.transform.FindChild("CardDetail_SkillDetail").gameObject;
            if (obj != null)
            {
                skillDetailLabel = obj.GetComponent<Text>();
            }

            //スキル名表示ラベル
            obj = skillText.transform.FindChild("CardDetail_SkillName").gameObject;
            if (obj != null)
            {
                skillNameLabel = obj.GetComponent<Text>();
            }

            //スキル表示ラベル
            obj = skillText.transform.FindChild("CardDetail_SkillLv").gameObject;
            if (obj != null)
            {
                skilllvLabel = obj.GetComponent<Text>();
            }
        }

        //カードの現在、最大レベル、現在、最大ポイント表示部
        cardLevelBoxObj = this.gameObject.transform.FindChild("CardLevelBox").gameObject;
        // The level box holds two current/max pairs. Only the value labels are cached; the
        // separators and the localized Level caption are written once here because they do not
        // depend on the card.
        if (cardLevelBoxObj != null)
        {
            spr = uiAssetBuncle.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.CardLevelBox));
            cardLevelBoxObj.GetComponent<Image>().sprite = spr;

            Transform parent = cardLevelBoxObj.transform.FindChild("LimitBreakValueLabels");
            if (parent != null)
            {
                //現在の突破回数ラベル
                obj = parent.transform.FindChild("LimitBreakValue").gameObject;
                if (obj != null)
                {
                    boxLimitBreakValueLabel = obj.GetComponent<Text>();
                }

                //区切り文字
                obj = parent.transform.FindChild("Separate").gameObject;
                if (obj != null)
                {
                    Text txt = obj.GetComponent<Text>();
                    if (txt != null)
                    {
                        txt.text = "/";
                    }
                }

                //最大突破回数ラベル
                obj = parent.transform.FindChild("MaxLimitBreakValue").gameObject;
                if (obj != null)
                {
                    boxLimitBreakMaxValueLabel = obj.GetComponent<Text>();
                }
            }

            // The level pair mirrors the limit-break pair above: a caption, the current value, a /
            // separator and the maximum value.
            Transform Lvparent = cardLevelBoxObj.transform.FindChild("LevelValueLabels");;
            if (Lvparent != null)
            {
                //ラベル
                obj = Lvparent.transform.FindChild("Text").gameObject;
                if (obj != null)
                {
                    Text txt = obj.GetComponent<Text>();
                    if (txt != null)
                    {
                        txt.text = Singleton<MC_CommonText>.getInstance.Get("Level");
                    }
                }

                //現在のレベルラベル
                obj = Lvparent.transform.FindChild("LevelValue").gameObject;
                if (obj != null)
                {
                    boxLevelValueLabel = obj.GetComponent<Text>();
                }

                //区切り文字
                obj = Lvparent.transform.FindChild("Separate").gameObject;
                if (obj != null)
                {
                    obj.GetComponent<Text>().text = "/";
                }

                //最大レベルラベル
                obj = Lvparent.transform.FindChild("MaxLevelValue").gameObject;
                if (obj != null)
                {
                    boxLevelMaxValueLabel = obj.GetComponent<Text>();
                }
            }
        }

        //経験値
        GameObject expText = this.gameObject.transform.FindChild("ExpTexts").gameObject;
        // The exp section is wired up even when IsShowExpBar is false. Whether it is visible is
        // decided later in setup, after the card data has been written.
        if (expText != null)
        {
            //経験値バー、文字
            GameObject expBar = expText.transform.FindChild("ExpBar").gameObject;
            if (expBar != null)
            {
                // expBarSlider is assigned only when ExpBar exists, and SetExpBarValue skips the
                // update while it is null.
                expBarSlider = expBar.GetComponent<Slider>();

                obj = expText.transform.FindChild("Text").gameObject;
                if (obj != null)
                {
                    Text txt = obj.GetComponent<Text>();
                    if (txt != null)
                    {
                        txt.text = Singleton<MC_CommonText>.getInstance.Get("ExpLabel");
                    }
                }
                obj = expText.transform.FindChild("Background").gameObject;
                if (obj != null)
                {
                    spr = uiAssetBuncle.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.ExpBarBackground));
                    obj.GetComponent<Image>().sprite = spr;
                }
                // The foreground Image is reached through the slider's Fill Area child, so the
                // sprite set here is the one the fill displays.
                obj = expBar.transform.FindChild("Fill Area").transform.FindChild("Foreground").gameObject;
                if (obj != null)
                {
                    spr = uiAssetBuncle.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.ExpBarForeground));
                    obj.GetComponent<Image>().sprite = spr;
                }
                obj = expText.transform.FindChild("MainBackground").gameObject;
                if (obj != null)
                {
                    spr = uiAssetBuncle.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.ExpBarMainBackground));
                    obj.GetComponent<Image>().sprite = spr;
                }
            }

            //表示用ラベル
            expValueObject = expText.transform.FindChild("ExpOnExpBar").gameObject;
            if (expValueObject != null)
            {
                obj = expValueObject.transform.FindChild("ExpValue").gameObject;
                if (obj != null)
                {
                    expValueLabel = obj.GetComponent<Text>();
                }
            }
        }

        //カード名表示ラベル
        obj = this.gameObject.transform.FindChild("NavigationBar").gameObject;
        // The card name goes into the navigation bar's Text child, the same header that Start
        // skinned.
        if (obj != null)
        {
            obj = obj.transform.FindChild("Text").gameObject;
            if (obj != null)
            {
                nameLabel = obj.GetComponent<Text>();
            }
        }

        //カード本体画像
        GameObject cardBase = this.gameObject.transform.FindChild("CardGraphicImage").gameObject;
        // cardGraphic and, below, CardSprite both come from CardAnimateImage. So the zoom
        // animations move the same object that carries the tap listener and the loading indicator.
        obj = cardBase.transform.FindChild("CardAnimateImage").gameObject;
        if (obj != null)
        {
            cardGraphic = obj.GetComponent<Image>();
        }

        //カードローディングオブジェクト
        setCardLoadingObject();

        //テキスト設定
        setLabelText();

        //カードスプライト設定
        this.CardSprite = obj.GetComponent<CardSprite>();
        // When the art object has a CardSprite, its Button gets the parameterless
        // OnCardSpriteShortTap as tap handler. It then shows the unknown-card thumbnail with the
        // loading indicator until the real art is set further down.
        if(this.CardSprite != null)
        {
            cardSpriteObj = this.CardSprite.gameObject;
            cardSpriteObj.GetComponent<Button>().onClick.AddListener(() =>
            {
                OnCardSpriteShortTap();
            });
            this.CardSprite.SetUnknownCardThumbnail();

            SetCardLoadingActive(true);
        }

        if (cardGraphic != null)
        {
            // The main image is cleared before the card data is written, so no earlier art stays
            // visible while loading.
            cardGraphic.sprite = null;
        }

        //カード情報表示
        SetName(showCardData.Name);
        // The level label is built as current/max; for example, Level 12 and MaxLevel 40 give
        // "12/40".
        SetCardLv(showCardData.Level.ToString() + "/" + showCardData.MaxLevel.ToString());
        SetPrice(showCardData.SellPrice.ToString());
        SetCost(showCardData.Cost.ToString());
        SetAtt(showCardData.Attack.ToString());
        SetCreator(showCardData.Illustrator);
        SetDef(showCardData.Defense.ToString());
        SetHp(showCardData.Hp.ToString());
        SetSkill(showCardData);

        //カードレベル情報表示
        SetBoxCardLevelValue(showCardData.Level, showCardData.MaxLevel);
        SetBoxCardLimitBreakValue(showCardData.LimitBreakCount, showCardData.LimitBreak);

        //スプライト処理
        isCardSpriteLoaded = false;
        // The loaded flag is false while the art is fetched, so taps are ignored, and the
        // animation flag is reset so a new zoom can start. The fetch is synchronous, so the loaded
        // flag and the indicator switch back within this call.
        isCardSpriteAnimation = false;
        // getCardSprite returns null for an empty path or name, or when the bundle is not loaded.
        // In those cases the main image stays empty.
        SetCardGraphic(getCardSprite(showCardData.AssetPath, showCardData.AssetName));
        isCardSpriteLoaded = true;
        SetCardLoadingActive(false);

        // The option button acts as the favorite toggle. Its caption follows the card's current
        // Favorite value, and the button is hidden entirely when IsShowFavoriteButton is false.
        if (IsShowFavoriteButton)
        {
            setFavoriteLabelText(showCardData.Favorite);
            _goOptionBtn.SetActive(true);
        }
        else
        {
            _goOptionBtn.SetActive(false);
        }

        // With the exp bar shown, the exp text, the slider and the level box are all filled.
        // Otherwise the exp label is blanked before its section is hidden, and the level box is
        // hidden too.
        if (IsShowExpBar)
        {
            //経験値バー、テキストを表示する

            this.gameObject.transform.FindChild("ExpTexts").gameObject.SetActive(true);
            SetExpText(GetExpText(showCardData));
            SetExpBarValue(showCardData.Exp, showCardData.LevelBeginExp, showCardData.LevelEndExp);
            ShowLvBox(true);
        }
        else
        {
            //経験値バー、テキストを表示しない
            SetExpText(string.Empty);
            this.gameObject.transform.FindChild("ExpTexts").gameObject.SetActive(false);
            ShowLvBox(false);
        }

        //New!を消す
        if (showCardData.IsNew == true)
        {
            // IsNew is cleared after the card has been displayed, so opening the detail is what
            // marks the card as seen.
            showCardData.SetIsNew(false);
        }

        // Hiding the indicator drawn in Start ends the page's loading state once every label and
        // the art are in place.
        Singleton<MC_IconConnect>.getInstance.hide(false);
    }

    /// <summary>
    /// 表示する経験値のテキストを取得
    /// </summary>
    /// <param name="cardData">現在のカードの経験値を参照する</param>
    /// <returns>表示するテキスト</returns>
    public string GetExpText(UserCard cardData)
    {
        // A null card gives an empty string. At max level the text is the localized ExpMax;
        // otherwise it is current over the level's end exp, for example Exp 150 and LevelEndExp
        // 200 give "150/200".
        string str = string.Empty;
        if(cardData != null)
        {
            if(cardData.Level == cardData.MaxLevel)
            {
                str = Singleton<MC_CommonText>.getInstance.Get("ExpMax");
            }
            else
            {
                str = cardData.Exp.ToString() + "/" + cardData.LevelEndExp.ToString();
            }
        }
        return str;
    }

    /// <summary>
    /// 更新
    /// </summary>
	void Update () {
        // DRAW moves straight to CONNECTING, which issues the bundle request and moves on to WAIT.
        // WAIT does nothing until _loadImage sets NONE. HIDE waits for the parts animation before
        // settling on NONE, and ACT_IN and ACT_OUT hand off to the base page.
        switch (this.ePhase) 
        {
            case E_PHASE.CONNECTING:
                _updateConnecting();
                break;

            case E_PHASE.WAIT:
                _updateWait();
                break;

            case E_PHASE.ACT_IN:
                this.updateActIn();
                break;

            case E_PHASE.DRAW:
                this.ePhase = E_PHASE.CONNECTING;
                break;

            case E_PHASE.ACT_OUT:
                this.updateActOut();
                break;

            case E_PHASE.HIDE:
                //アニメーション完了を待って
                if (this.isPartsAnimComplete())
                {
                    ePhase = E_PHASE.NONE;
                }
                break;
        }
    }

    /// <summary>
    /// カード全体図表示
    /// </summary>
    public void OnCardSpriteShortTap(GameObject go)
    {
        // This overload accepts a GameObject and ignores it. Like the parameterless one, it zooms
        // only after the art has loaded.
        if(this.isCardSpriteLoaded)
        {
            this.switchScalingCardSprite();
        }
    }

    /// <summary>
    /// 通信接続中
    /// </summary>
    private void _updateConnecting()
    {
        // WAIT is set before the request is made, so the next frame does not issue the request
        // again.
        ePhase = E_PHASE.WAIT;

        // The bundle key is the asset path plus _M in lower case; for example, "Card001" gives
        // "card001_m". getCardSprite builds the same key, and a key missing from
        // dicM_AssetBundleList2 throws KeyNotFoundException.
        string assetName = (showCardData.AssetPath + "_M").ToLower();
        string assetBundlePath = Singleton<MC_GameData>.getInstance.dicM_AssetBundleList2[assetName.ToLower()].ASSET_BUNDLE_PATH;
        string hash = Singleton<MC_GameData>.getInstance.dicM_AssetBundleList2[assetName.ToLower()].HASH;
        string crc = Singleton<MC_GameData>.getInstance.dicM_AssetBundleList2[assetName.ToLower()].CRC;
        int version = Singleton<MC_GameData>.getInstance.dicM_AssetBundleList2[assetName.ToLower()].VERSION;

        // _loadImage is the completion callback. The API is registered under a name built from the
        // key, for example "GetAssetBundleAPI_card001_m", and is then requested by that same name.
        GetAssetBundleAPI api = new GetAssetBundleAPI(assetBundlePath, assetName, hash, crc, version, _loadImage);

        Singleton<MC_ApiAssetMng>.getInstance.createApi("GetAssetBundleAPI_" + assetName.ToLower(), api);
        Singleton<MC_ApiAssetMng>.getInstance.request("GetAssetBundleAPI_" + assetName.ToLower());
    }

    /// <summary>
    /// 返答待ち
    /// </summary>
    private void _updateWait()
    {
    }

    /// <summary>
    /// レベルボックス現在値カードレベルの表示を設定
    /// </summary>
    /// <param name="level"></param>
    /// <param name="maxLevel"></param>
    public void SetBoxCardLevelValue(int level, int maxLevel)
    {
        // The value labels are cached by setup, so this setter and the ones below must run after
        // it has found them.
        boxLevelValueLabel.text = level.ToString();
        boxLevelMaxValueLabel.text = maxLevel.ToString();
    }

    /// <summary>
    /// レベルボックス現在値カードポイントの表示を設定
    /// </summary>
    /// <param name="limitBreak"></param>
    /// <param name="maxLimitBreak"></param>
    public void SetBoxCardLimitBreakValue(int limitBreak, int maxLimitBreak)
    {
        // The current count comes from limitBreak, while the maximum label always gets the
        // constant MaxLimitBreak text.
        boxLimitBreakValueLabel.text = limitBreak.ToString();
        boxLimitBreakMaxValueLabel.text = MaxLimitBreak;
    }

    /// <summary>
    /// カードレベルの表示を設定
    /// </summary>
    /// <param name="text"></param>
    public void SetCardLv(string text)
    {
        cardLvLabel.text = text;
    }

    /// <summary>
    /// 経験値の表示を設定
    /// </summary>
    /// <param name="text"></param>
    public void SetExpText(string text)
    {
        expValueLabel.text = text;
    }

    /// <summary>
    /// 売値の表示を設定
    /// </summary>
    /// <param name="text"></param>
    public void SetPrice(string text)
    {
        priceLabel.text = text;
    }

    /// <summary>
    /// コストの表示を設定
    /// </summary>
    /// <param name="text"></param>
    public void SetCost(string text)
    {
        costLabel.text = text;
    }

    /// <summary>
    /// 攻撃オーラの表示を設定
    /// </summary>
    /// <param name="text"></param>
    public void SetAtt(string text)
    {
        attLabel.text = text;
    }

    /// <summary>
    /// イラストレータのの表示を設定
    /// </summary>
    /// <param name="text"></param>
    public void SetCreator(string text)
    {
        creatorLabel.text = text;
    }

    /// <summary>
    /// 防御オーラの表示を設定
    /// </summary>
    /// <param name="text"></param>
    public void SetDef(string text)
    {
        defLabel.text = text;
    }

    /// <summary>
    /// HPの表示を設定
    /// </summary>
    /// <param name="text"></param>
    public void SetHp(string text)
    {
        hpLabel.text = text;
    }

    /// <summary>
    /// カード名の表示を設定
    /// </summary>
    /// <param name="text"></param>
    public void SetName(string text)
    {
        // Only the name setter checks for a missing label; the other setters dereference theirs
        // directly.
        if(nameLabel != null)
        {
            nameLabel.text = text;
        }        
    }

    /// <summary>
    /// スキルの表示を設定
    /// </summary>
    /// <param name="cardData"></param>
    public void SetSkill(UserCard cardData)
    {
        // A card without a skill name hides the name, detail and level labels. A SkillLevel of -1
        // hides only the level, and any other value shows as, for example, "LV.3".
        if(string.IsNullOrEmpty(cardData.SkillName) == true)
        {
            skillNameLabel.gameObject.SetActive(false);
            skillDetailLabel.gameObject.SetActive(false);
            skilllvLabel.gameObject.SetActive(false);
            return;
        }

        skillNameLabel.gameObject.SetActive(true);
        skillDetailLabel.gameObject.SetActive(true);

        skillNameLabel.text = cardData.SkillName;
        skillDetailLabel.text = cardData.SkillExplain;

        if (cardData.SkillLevel == -1)
        {
            skilllvLabel.gameObject.SetActive(false);
        }
        else
        {
            skilllvLabel.gameObject.SetActive(true);
            skilllvLabel.text = "LV." + cardData.SkillLevel.ToString();
        }      
    }
    
    /// <summary>
    /// カード画像切り替え
    /// </summary>
    /// <param name="sprite"></param>
    public void SetCardGraphic(Sprite sprite)
    {
        // Passing null leaves the main image empty, which is what happens when getCardSprite finds
        // no art.
        cardGraphic.sprite = sprite;        
    }

    /// <summary>
    /// 経験値バー表示
    /// </summary>
    /// <param name="exp">現在の経験値</param>
    /// <param name="beginExp">現在のレベルの最小値</param>
    /// <param name="endExp">現在のレベルの最大値</param>
    public void SetExpBarValue(float exp, float beginExp, float endExp)
    {
        if (expBarSlider != null)
        {
            // The bar shows progress through the current level as a percentage. For example, exp
            // 150 in a 100–200 level gives (150-100)/(200-100)=0.5, so the value is 50. Equal
            // begin and end values make this a float division by zero, which yields infinity or
            // NaN instead of throwing.
            float per = (exp - beginExp) / (endExp - beginExp);
            //経験値バーの割合を設定
            expBarSlider.value = per * 100;
        }
    }

    /// <summary>
    /// カードのレベルを表示するボックスの表示・非表示を切り替え(True:Show)
    /// </summary>
    /// <param name="iSShow"></param>
    public void ShowLvBox(bool iSShow)
    {
        // This shows or hides the whole level box, including both the level and limit-break pairs.
        cardLevelBoxObj.SetActive(iSShow);
    }

    #region ローディング関係

    /// <summary>
    /// ローディングの表示制御
    /// </summary>
    public void SetCardLoadingActive(bool isActive)
    {
        // This does nothing when setCardLoadingObject created no indicator because cardGraphic was
        // missing.
        if (cardLoadingObject != null)
        {
            cardLoadingObject.SetActive(isActive);
        }
    }

    /// <summary>
    /// カードローディングオブジェクトを用意
    /// </summary>
    private void setCardLoadingObject()
    {
        // This must run after cardGraphic is found, because the indicator is parented under it.
        // The prefab comes from Resources and its sprite from the uiparts bundle, and it starts
        // inactive until setup turns it on.
        if (cardGraphic != null)
        {
            AssetBundle uiAssetBuncle = Singleton <AssetBundleMng>.getInstance.getAssetBundle(UiAssetPath);
            Sprite spr = uiAssetBuncle.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.CardLoading));

            cardLoadingObject = Object.Instantiate((GameObject)Resources.Load(cardLoadingObj));
            cardLoadingObject.GetComponent<SpriteRenderer>().sprite = spr;
            cardLoadingObject.name = "CardLoading";
            // Setting transform.parent keeps the world position, which is why the local position
            // and scale are reset right after.
            cardLoadingObject.transform.parent = cardGraphic.transform;
            cardLoadingObject.transform.localPosition = Vector3.zero;
            cardLoadingObject.transform.localScale = Vector3.one;
            cardLoadingObject.SetActive(false);
        }
    }

    #endregion

    #region アニメーション処理

    /// <summary>
    /// カード画像の拡大アニメーション
    /// </summary>
    /// <param name="targetObj">アニメーション対象オブジェクト</param>
    /// <param name="callback">アニメーション完了時にコールされるコールバック</param>
    public IEnumerator AnimateCardSpriteExpand(GameObject targetObj, System.Action callback)
    {
        // The move, scale and spin start together and run in parallel. The fixed 0.5 second wait
        // matches their duration, so the callback fires when they have finished.
        iTween.MoveTo(targetObj, iTween.Hash("islocal", true, "x", 0F, "y", -200F, "time", .5f, "easetype", iTween.EaseType.easeInOutCubic));
        iTween.ScaleTo(targetObj, iTween.Hash("islocal", true, "x", 2.32F, "y", 2.32F, "time", .5f, "easetype", iTween.EaseType.easeInExpo));
        iTween.RotateBy(targetObj, iTween.Hash("y", 1f, "time", .5f, "easetype", iTween.EaseType.easeOutQuart));
        yield return new WaitForSeconds(0.5f);
        if(callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// カード画像の縮小アニメーション
    /// </summary>
    /// <param name="targetObj">アニメーション対象オブジェクト</param>
    /// <param name="callback">アニメーション終了時にコールラれるコールバック</param>
    public IEnumerator AnimateCardSpriteContraction(GameObject targetObj, System.Action callback)
    {
        // This returns the image to its local origin at unit scale with y rotation 0. The rotation
        // finishes after 0.4 seconds, but the callback still waits the full 0.5.
        iTween.MoveTo(targetObj, iTween.Hash("islocal", true, "x", 0F, "y", 0F, "time", .5f, "easetype", iTween.EaseType.easeInOutCubic));
        iTween.ScaleTo(targetObj, iTween.Hash("islocal", true, "x", 1F, "y", 1F, "time", .5f, "easetype", iTween.EaseType.easeOutExpo));
        iTween.RotateTo(targetObj, iTween.Hash("y", 0f, "time", .4f, "easetype", iTween.EaseType.easeOutQuart));
        yield return new WaitForSeconds(0.5f);
        if(callback != null)
        {
            callback();            
        }
    }

    #endregion

    /// <summary>
    /// 詳細表示するカードの情報を保持
    /// </summary>
    /// <param name="cardData"></param>
    /// <param name="isShowExpBar"></param>
    public void ShowCardDetail(UserCard cardData, bool isShowExpBar = true)
    {
        // The card goes into a static field shared by every CardDetail instance. It must be set
        // before the phase reaches CONNECTING, which reads it to build the bundle key.
        showCardData = cardData;
        this.IsShowExpBar = isShowExpBar;
    }

    #region 説明文

    /// <summary>
    /// 説明文の表示
    /// </summary>
    private void setLabelText()
    {
        GameObject obj;

        // This writes each frame's localized caption into that frame's Text child. The frames are
        // looked up under this object, not under detailPanel.
        GameObject detailText = this.gameObject.transform.FindChild("DetailTexts").gameObject;
        if (detailText != null)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string> () {
                {"CardDetailFrame_Price", Singleton<MC_CommonText>.getInstance.Get("Price")},
                {"CardDetailFrame_Cost", Singleton<MC_CommonText>.getInstance.Get("CostJP")},
                {"CardDetailFrame_Att", Singleton<MC_CommonText>.getInstance.Get("Attack")},
                {"CardDetailFrame_Creator", Singleton<MC_CommonText>.getInstance.Get("Illustrator")},
                {"CardDetailFrame_Def",  Singleton<MC_CommonText>.getInstance.Get("Def")},
                {"CardDetailFrame_Hp", Singleton<MC_CommonText>.getInstance.Get("HP")},
            };

            // Each dictionary key is a frame name and its value is that frame's caption, so adding
            // a captioned frame only needs a new entry.
            foreach( string key in dictionary.Keys)
            {
                obj = detailText.transform.FindChild(key).gameObject;
                if (obj != null)
                {
                    obj = obj.transform.FindChild("Text").gameObject;
                    if (obj != null)
                    {
                        Text txt = obj.GetComponent<Text>();
                        if (txt != null)
                        {
                            txt.text = dictionary[key];
                        }
                    }
                }
            }
        }
   }

    /// <summary>
    /// オプションボタンのお気に入り解除表示を設定します
    /// </summary>
    /// <param name="isFavorite">お気に入り登録フラグ</param>
    private void setFavoriteLabelText(bool isFavorite)
    {
        // The caption names the action the button will perform: FavoriteUnset when the card is
        // already a favorite, FavoriteSet otherwise.
        if (_goOptionBtn == null)
        {
            return;
        }

        if (isFavorite == true)
        {
            _goOptionBtn.transform.FindChild("Text").GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("FavoriteUnset");
        }
        else
        {
            _goOptionBtn.transform.FindChild("Text").GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("FavoriteSet");
        }
    }

    #endregion

    /// <summary>
    /// お気に入りボタンを押す
    /// </summary>
    public void OnFavoriteButtonClick()
    {
        //お気に入り登録は1、解除は0
        int favorite = (showCardData.Favorite == true) ? 0 : 1;                     
                        
        // The request sends the inverse of the current state and is registered and requested under
        // one name. The outcome arrives in _onSetUserCardFavoriteAPI.
        SetUserCardFavoriteAPI api = new SetUserCardFavoriteAPI(showCardData.Id, favorite, _onSetUserCardFavoriteAPI);
        Singleton<MC_ApiMng>.getInstance.createApi("etUserCardFavoriteAPI", api);
        Singleton<MC_ApiMng>.getInstance.request("etUserCardFavoriteAPI");
    }

    /// <summary>
    /// 更新通信コールバック
    /// </summary>
    public void _onSetUserCardFavoriteAPI(bool bConnect)
    {
        // A failed request leaves the card, the button caption and the local data unchanged.
        if(bConnect == false)
        {
            return;
        }

        bool isFavorite = false;
        // The new state is read from MC_GameMaster.nFavorite, where 1 means favorite, not from the
        // value that was sent.
        if (Singleton<MC_GameMaster>.getInstance.nFavorite == 1)
        {
            isFavorite = true;
        }

        showCardData.Favorite = isFavorite;
        setFavoriteLabelText(isFavorite);

        //ローカルのお気に入り情報も更新する
        List<L_CARD> listData = Singleton<MC_LocalData>.getInstance.loadData<L_CARD>(null);
        // Only the first local card with a matching ID is updated, and then the whole list is
        // saved. If no ID matches, the list is saved unchanged.
        for (int i = 0; i < listData.Count; i++)
        {
            if (listData[i].ID == showCardData.Id)
            {
                listData[i].FAVORITE = Singleton<MC_GameMaster>.getInstance.nFavorite;
                break;
            }
        }
        Singleton<MC_LocalData>.getInstance.saveData<L_CARD>(listData);
    }

    /// <summary>
    /// 指定したカードデータからスプライト情報を取得する
    /// </summary>
    /// <param name="assetPath">カードのアセットバンドルへのパス</param>
    /// <param name="assetName">カードのアセット名</param>
    /// <returns>取得したスプライト</returns>
    private Sprite getCardSprite(string assetPath, string assetName)
    {
        // This loads the card art from the same lower-cased _M bundle key that _updateConnecting
        // requested. An empty path or name, or a bundle that is not loaded, yields null.
        Sprite cardSprite = null;
        //指定したアセットのパス又は名前が空だった場合はnullを返す
        if (!(string.IsNullOrEmpty(assetPath)) && !(string.IsNullOrEmpty(assetName)))
        {
            AssetBundle assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle((assetPath + "_M").ToLower());
            //アセットバンドルが取得できていればスプライトを取得する
            if (assetBundle != null)
            {
                cardSprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", assetName));
            } //if(assetBundle != null)
        } //if (!(string.IsNullOrEmpty(assetPath)) && !(string.IsNullOrEmpty(assetName)))
        return cardSprite;
    }

    /// <summary>
    /// カードスプライトのロードが完了した後、
    /// カードローディングオブジェクトを非表示にする
    /// </summary>
    private IEnumerator hideCardLoadingAfterCardSpriteLoaded()
    {
        // This coroutine polls every frame until the CardSprite's Image has a sprite. It then
        // moves that sprite onto cardGraphic, clears it from the source and hides the indicator.
        // With no CardSprite or no Image, it sets the loaded flag at once; while the sprite stays
        // null, it keeps yielding.
        if (this.CardSprite != null)
        {
            Image image = this.CardSprite.gameObject.GetComponent<Image>();
            if (image != null)
            {
                while (image.sprite == null)
                {
                    yield return null;
                }
                
                if (cardGraphic != null)
                {
                    cardGraphic.sprite = image.sprite;
                    image.sprite = null;
                }
                SetCardLoadingActive(false);
            }
        }

        isCardSpriteLoaded = true;
    }

    /// <summary>
    /// カードスプライトのスケール切り替え
    /// </summary>
    private void switchScalingCardSprite()
    {
        // Taps during a running zoom are ignored, so a second animation cannot start on top of the
        // first.
        if (this.cardSpriteObj != null && this.isCardSpriteAnimation == false)
        {
            //カードスプライトが拡大されているか
            if (isCardSpriteExpand == false)
            {
                expandCardSprite();
            }
            else
            {
                reductionCardSprite();
            }
        }
    }

    /// <summary>
    /// カードスプライト拡大
    /// </summary>
    private void expandCardSprite()
    {
        // The animation flag blocks further taps until the callback clears it after 0.5 seconds.
        // isCardSpriteExpand is set at once to the target state, so the next tap chooses the
        // shrink animation.
        isCardSpriteAnimation = true;
        StartCoroutine(AnimateCardSpriteExpand(this.cardGraphic.gameObject, () => { this.isCardSpriteAnimation = false; }));
        this.isCardSpriteExpand = true;
    }

    /// <summary>
    /// カードスプライト縮小
    /// </summary>
    private void reductionCardSprite()
    {
        // This mirrors the expand path: taps are blocked until the callback fires, and the
        // expanded flag drops at once so the next tap enlarges again.
        isCardSpriteAnimation = true;
        StartCoroutine(this.AnimateCardSpriteContraction(this.cardGraphic.gameObject, () => { this.isCardSpriteAnimation = false; }));
        this.isCardSpriteExpand = false;
    }

    #region ボタンが押された時のコールバック

    /// <summary>
    /// カード全体図表示
    /// </summary>
    public void OnCardSpriteShortTap()
    {
        // setup wires this method to the art's Button. It does nothing until isCardSpriteLoaded is
        // set.
        if (this.isCardSpriteLoaded == true)
        {
            this.switchScalingCardSprite();
        }
    }

    /// <summary>
    /// 閉じるボタンを押した
    /// </summary>
    public void OnCloseDetail()
    {
        // Destroy takes effect at the end of the frame, so the rest of this method still runs and
        // the return screen is reactivated in the same frame.
        Destroy(gameObject);

        //フレンド情報から表示されているか
        if (IsShowFriendInfo)
        {
            // Friend info takes priority over eCardListType, and friendInfo must be assigned
            // whenever IsShowFriendInfo is true.
            friendInfo.GetComponent<FriendInfo>().onCardDetailBackButtonClick();
        }
        else
        {
            // Each list type reactivates the screen that opened the detail, found by its object
            // name in the scene.
            switch(eCardListType)
            {
                //デッキ編集から表示されていた
                case MC_CardList.CardListType.EditDeck:
                case MC_CardList.CardListType.EditDeckMulti:
                GameObject.Find("DeckEdit").GetComponent<DeckEdit>().SetActive(true);
                break;

                //デッキ編集のカード変更から表示されていた
                case MC_CardList.CardListType.EditDeckSelect:
                    GameObject.Find("CardList").GetComponent<CardList>().SetActive(true);
                    break;
                
                //デッキ選択から表示されていた
                case MC_CardList.CardListType.DeckSelect:
                    GameObject.Find("DeckSelect").GetComponent<DeckSelect>().SetActive(true);
                    break;

               //カードリストから表示されていた
                case MC_CardList.CardListType.CardLimitBreak:
                case MC_CardList.CardListType.CardStrengthen:
                    GameObject.Find("CardList").GetComponent<MC_CardList>().SetActive(true);		
                    break;  
      
                //カード強化確認から表示されていた  
                case MC_CardList.CardListType.CardStrengthenConfirm:
                    GameObject.Find("CardMix").GetComponent<CardMix>().SetActive(true);
                    break;
          
                //カード覚醒確認から表示されていた  
                case MC_CardList.CardListType.CardLimitBreakConfirm:
                    GameObject.Find("CardLimitBreak").GetComponent<CardLimitBreak>().SetActive(true);
                    break;

                //カードリストの突破のカード選択から表示されていた
                case MC_CardList.CardListType.CardLimitBreakSelect:
                case MC_CardList.CardListType.CardStrengthenSelect:
                    GameObject.Find("CardList").GetComponent<MC_CardList>().SetActive(true);
                    break;

                case MC_CardList.CardListType.CardSell:
                    GameObject.Find("CardList").GetComponent<MC_CardList>().SetActive(true);
                    break;

                //カードリストから表示されていた（デフォルト）
                default:
                    // In the default case the list may be absent, and then nothing is reactivated.
                    // Otherwise the list's setup coroutine is started on the list itself, so it
                    // keeps running after this object is destroyed.
                    if(GameObject.Find("CardList") == null)
                    {
                        break;
                    }
                    GameObject.Find("CardList").GetComponent<MC_CardList>().SetActive(true);
                    MC_CardList cardList = GameObject.Find("CardList").GetComponent<MC_CardList>();
                    cardList.StartCoroutine(cardList.setup());
                break;
            }
        }      
    }

    #endregion

    #region カードイメージ取得元のバンドル用
    private void _loadImage(string sKey, AssetBundle assetBundle)
    {
        // A null bundle returns early and leaves the page in WAIT, with nothing displayed.
        if (null == assetBundle)
        {
            return;
        }
        
        // Setting NONE stops Update from running any phase work before setup builds the page from
        // the loaded bundle.
        ePhase = E_PHASE.NONE;
        setup();
    }
    #endregion
}
