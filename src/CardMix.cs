/*
 * Runs the card enhancement page: a base card, kept in the static mixCardData so it outlives page
 * instances, absorbs material cards that the shared MC_CardList holds in
 * SelectedCardSpriteComponentList. Start finds the scene objects. Init binds taps, skins the page
 * from the uiparts bundle, caches labels and copies the selection into the slots; it needs
 * mixCardData already set, because the footer totals read its MixGold. A slot tap puts the card
 * list into material-select mode, and its OK button returns here through Init. The mix button
 * checks the selection and gold, chains confirm dialogs, then sends MixUserCardAPI, refetches
 * L_CARD and shows the result.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The phase state and the act-in and act-out updaters that Update drives are inherited from
/// PageBase; this class adds the enhancement screen's wiring, dialogs and API chain on top of them.
/// </summary>
public class CardMix : PageBase
{
    /// <summary>
    /// 選択できるカードの最大枚数
    /// </summary>
    private const int selectCardMax = 10;
	/// <summary>
	/// UIアセットパス.
	/// </summary>
	private const string UiAssetPath = "uiparts";
    /// <summary>
    /// カード詳細プレハブ
    /// </summary>
    private const string prefabCardDetail = "Graphics/Card/Prefab/CardDetail";
    /// <summary>
    /// 合成結果プレファブ
    /// </summary>
    private const string prefabCardMixResult = "Graphics/Card/Prefab/CardMixResult";

    /// <summary>
    /// Sprite names inside the uiparts asset bundle. Every use appends ".png" before LoadAsset, so
    /// each entry is the asset name without its extension. Go by the string values rather than the
    /// field names when swapping art, since some of them differ.
    /// </summary>
    public struct ResourceName
    {
        public const string CardEnhanceCardIconCoin = "Card_Enhance_Card_Icon_Coin";
        public const string UIDialogSButtonYes = "_UI_Dialog_S_Button_Yes";
        public const string CardEnhanceCardCostFrame = "Card_Enhance_Card_Cost_Frame";
        public const string CardEnhanceCardIconEXP = "Card_Enhance_Card_Icon_EXP";
        public const string FooterBackground = "_UI_Dialog_S_Background";
        public const string UIHeaderGaugeExp = "Card_Enhance_Gauge_EXP";
        public const string UIHeaderGaugeExpBackground = "Card_Enhance_Gauge_EXP_Background";
        public const string UIHeaderGaugeExpForeground = "Card_Enhance_Gauge_EXP_Foreground";
        public const string CardEnhanceCardCostDetailBackground = "Card_Enhance_Card_CostDetail_Background";
        public const string CardEnhanceCardSelectCardBackground = "Card_Enhance_Card_SelectCard_Background";
        public const string CardNoSelectBackgroundS = "Card_NoSelect_Background_S";
    }

    /// <summary>
    /// Cached in Start. onMixCardLongTap and onMaterialCardTap use it for the button sound without
    /// looking Home up again, so they need Start to have run first.
    /// </summary>
    private Home cHome = null;
    /// <summary>
    /// Start sets this Footer's onEndTap, and OnDestroy must clear it so the footer never calls
    /// back into a destroyed page.
    /// </summary>
    private Footer cFooter = null;
	/// <summary>
	/// The MC_CardList on the CardList object owns the material selection, the card-list footer
	/// values and the exp calculation that this page reads and writes. Init and setFooterLabel use
	/// it without a null check, so it must exist before they run.
	/// </summary>
	private MC_CardList mCardList = null;
    /// <summary>
    /// カードリスト
    /// </summary>
    private GameObject CardListObj = null;
    /// <summary>
    /// カード詳細
    /// </summary>
    private GameObject CardDetailObj = null;
    /// <summary>
    /// 合成結果オブジェクト
    /// </summary>
    private GameObject CardMixResultObj = null;
    /// <summary>
    /// カードミックスフッター
    /// </summary>
    public GameObject CardMixFooter = null;
    /// <summary>
    /// カードミックスフッター
    /// </summary>
    Text cardMixUntilLevelUpValueLabel = null;
    /// <summary>
    /// カードミックスフッター
    /// </summary>
	Text cardMixExpenseValueLabel = null;
    /// <summary>
    /// カードミックスフッター
    /// </summary>
	Text cardMixGetExpValueLabel = null;
    /// <summary>
    /// カードミックスフッター
    /// </summary>
	Text cardMixLvOnExpBarValueLabel = null;
    /// <summary>
    /// カードミックスフッター
    /// </summary>
	Text cardMixExpOnExpBarBaseValueLabel = null;
    /// <summary>
    /// カードミックスフッター
    /// </summary>
    Slider cardMixExpSlider = null;
    /// <summary>
    /// ベースカード
    /// </summary>
    public GameObject MixCard = null;
    /// <summary>
    /// 選択カード
    /// </summary>
    public GameObject MaterialCards = null;

    /// <summary>
    /// ベースカード情報
    /// </summary>
    private static UserCard mixCardData = null;
	/// <summary>
	/// The CardSprite under CardData/CardGraphicSprite, found in Init. SetMixCard does nothing
	/// while this is still null, so the base card appears only after Init has cached it.
	/// </summary>
	CardSprite mixCardSpriteComponent;
    /// <summary>
    /// Level
    /// </summary>
    Text levelValueLabel = null;
    /// <summary>
    /// Attack
    /// </summary>
	Text attackValueLabel = null;
    /// <summary>
    /// Defence
    /// </summary>
	Text defenseValueLabel = null;
    /// <summary>
    /// HP
    /// </summary>
	Text hpValueLabel = null;
    /// <summary>
    /// Exp
    /// </summary>
	Text expValueLabel = null;
    /// <summary>
    /// Cost
    /// </summary>
	Text costValueLabel = null;
    /// <summary>
    /// Skill
    /// </summary>
	Text skillValueLabel = null;
    /// <summary>
    /// カード選択最大数
    /// </summary>
    private int canSelectCardMax = selectCardMax;

    /// <summary>
    /// カード合成アニメ表示用
    /// </summary>
    GameObject mixCardAnime = null;
    /// <summary>
    /// 「戻る」ボタンタップフラグ
    /// </summary>
    bool isBackButton = false;
    /// <summary>
    /// IsDestroy か
    /// </summary>
    bool isDestroy = false;

    /// <summary>
    /// スタートは2回目に呼ばれない
    /// </summary>
    void Start()
    {
        // Runs once per instance. Each lookup here finds an object by name and then chains
        // GetComponent or FindChild onto it, so Footer, CardList, MaterialCards and NavigationBar
        // must already be in the scene, or a NullReferenceException stops the rest of Start.
        isDestroy = false;
        cHome = GetComponentInParent<Home>();
        cFooter = GameObject.Find("Footer").GetComponent<Footer>();
        // OnEndTap reacts to the footer's end-of-tap callback by destroying both this page and the
        // card list; OnDestroy removes the hook again.
        cFooter.onEndTap = OnEndTap;
        CardListObj = GameObject.Find("CardList");
        MaterialCards = GameObject.Find("MaterialCards");
        mCardList = CardListObj.GetComponent<MC_CardList>();
        // The card list's info footer and the navigation bar title get the same fixed mode label,
        // so both show which mode the player is in.
        mCardList.SetCardInfoFooterMessage(Singleton<MC_CommonText>.getInstance.Get("Message_Card_FooterInfo", new string[]{ "強化合成" }));
        GameObject.Find("NavigationBar").transform.FindChild("Text").GetComponent<Text>().text = "強化合成";
    }

    #region Update
    //---------------------------------------------------------------------------------
    // Update
    //---------------------------------------------------------------------------------
    void Update()
    {
        // Phase machine. DRAW falls to CONNECTING, which moves to WAIT on the next frame, and WAIT
        // does nothing, so a page that has been drawn once idles in WAIT. HIDE waits for the parts
        // animation before dropping to NONE, and any phase not listed is ignored.
        switch (this.ePhase)
        {
            case E_PHASE.CONNECTING:   _updateConnecting();   break;
            case E_PHASE.WAIT:         _updateWait();         break;
            case E_PHASE.ACT_IN:       updateActIn();            break;
            case E_PHASE.DRAW:         this.ePhase = E_PHASE.CONNECTING; break;
            case E_PHASE.ACT_OUT:      updateActOut();           break;
            case E_PHASE.HIDE:	
                if( isPartsAnimComplete() )
                {
                    this.ePhase = E_PHASE.NONE;
                }
                break;
        }
    }
    /// <summary>
    /// OnDestroy
    /// </summary>
    void OnDestroy()
    {
        // これやらないと死にます
        cFooter.onEndTap = null;
        // Set right after the footer callback is cleared. OnEndTap checks this flag, so a callback
        // that still arrives after destruction returns before calling Destroy or Find.
        isDestroy = true;
    }

    public void Init()
    {
        // イベントハンドラを再度追加しておく
        GameObject obj;

        Transform tCard;
		AssetBundle ab = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UiAssetPath);
        Sprite sprite;

        GameObject Cards = MaterialCards.transform.FindChild("Cards").gameObject;
        if (Cards != null)
        {
            // Material slots are looked up as CardSprite1, CardSprite2 and so on, starting at 1
            // and stopping at the first missing name, so a gap in the numbering leaves later slots
            // without handlers. onShortTap and onLongTap remove existing listeners first, so
            // repeated Init calls leave one handler per slot instead of stacking them.
            int i = 1;
            while ((tCard = Cards.transform.FindChild("CardSprite" + i.ToString())) != null)
            {
                obj = tCard.gameObject;
                onShortTap(obj);
                onLongTap(obj);
                i++;
            }
        }

        // The base card graphic only gets a long-press handler. Material slots also send long
        // presses to onMixCardLongTap, which shows whatever card data the pressed sprite holds.
        obj = GameObject.Find("CardGraphicSprite");
        onLongTap(obj);

        GameObject NavigationBar = gameObject.transform.FindChild("NavigationBar").gameObject;
        // Skins the navigation bar and its back button. If a sprite fails to load, the existing
        // sprite is kept rather than cleared.
        AssetBundle assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UiAssetPath);
        sprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Background"));
        if (sprite != null)
        {
            NavigationBar.GetComponent<Image>().sprite = sprite;
        }

        GameObject back = NavigationBar.transform.FindChild("BackButton").gameObject;

        sprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Button_Back"));
        if (sprite != null)
        {
            back.GetComponent<Image>().sprite = sprite;
        }

        // On the first Init the mix-footer labels are not cached yet, so the SetCardMix* setters
        // skip them and only the card list's footer values change. SetMixCard near the end of Init
        // computes the totals again once the labels exist. mixCardData must be non-null here
        // because its MixGold is read directly.
        setFooterLabel();

        // カード合成後画面に戻った際に再度書き換える
        mCardList.OnCardSelectOkButtonClickAction = onCardSelectFooterOkButtonClick;

        // Slots are cleared first and then refilled by index from the list's selection, so slot i
        // shows the i-th selected card and a deselected card does not linger in a later slot. The
        // selection count must not exceed the number of Cards children, because SetMaterialCard
        // uses GetChild(index).
        ClearMaterialCards();
        if (mCardList.SelectedCardSpriteComponentList != null)
        {
            for (int i = 0; i < mCardList.SelectedCardSpriteComponentList.Count; i++)
            {
                SetMaterialCard(i, mCardList.SelectedCardSpriteComponentList[i].CardData);
            }
        }

        // Each stat row (Level, Attack, Defense, HP, Exp, Cost, Skill) goes through the same three
        // steps. Its Text child is set from an MC_CommonText key, its Value child is cached for
        // the setmixCard* setters, and its Image gets the cost-detail background. Those setters
        // write without null checks, so every row must exist before SetMixCard runs.
        GameObject CardDataObj = GameObject.Find("CardDataTexts");
        if (CardDataObj != null)
        {
            obj = CardDataObj.transform.FindChild("Level").gameObject;
            if (obj != null)
            {
                Text text = obj.transform.FindChild("Text").GetComponent<Text>();
                if (text != null)
                {
                    text.text = Singleton<MC_CommonText>.getInstance.Get("LevelHead", new string[0]);
                }   
                levelValueLabel = obj.transform.FindChild("Value").GetComponent<Text>();

                Image image = obj.GetComponent<Image>();
                if (image != null)
                {
                    sprite = ab.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.CardEnhanceCardCostDetailBackground));
                    image.sprite = sprite;
                }
            }

            obj = CardDataObj.transform.FindChild("Attack").gameObject;
            if (obj != null)
            {
                Text text = obj.transform.FindChild("Text").GetComponent<Text>();
                if (text != null)
                {
                    text.text = Singleton<MC_CommonText>.getInstance.Get("Attack", new string[0]);
                }   
                attackValueLabel = obj.transform.FindChild("Value").GetComponent<Text>();

                Image image = obj.GetComponent<Image>();
                if (image != null)
                {
                    sprite = ab.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.CardEnhanceCardCostDetailBackground));
                    image.sprite = sprite;
                }
            }

            obj = CardDataObj.transform.FindChild("Defense").gameObject;
            if (obj != null)
            {
                Text text = obj.transform.FindChild("Text").GetComponent<Text>();
                if (text != null)
                {
                    text.text = Singleton<MC_CommonText>.getInstance.Get("Defense", new string[0]);
                }   
                defenseValueLabel = obj.transform.FindChild("Value").GetComponent<Text>();

                Image image = obj.GetComponent<Image>();
                if (image != null)
                {
                    sprite = ab.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.CardEnhanceCardCostDetailBackground));
                    image.sprite = sprite;
                }
            }

            obj = CardDataObj.transform.FindChild("HP").gameObject;
            if (obj != null)
            {
                Text text = obj.transform.FindChild("Text").GetComponent<Text>();
                if (text != null)
                {
                    text.text = Singleton<MC_CommonText>.getInstance.Get("HP", new string[0]);
                }   
                hpValueLabel = obj.transform.FindChild("Value").GetComponent<Text>();

                Image image = obj.GetComponent<Image>();
                if (image != null)
                {
                    sprite = ab.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.CardEnhanceCardCostDetailBackground));
                    image.sprite = sprite;
                }
            }

            obj = CardDataObj.transform.FindChild("Exp").gameObject;
            if (obj != null)
            {
                Text text = obj.transform.FindChild("Text").GetComponent<Text>();
                if (text != null)
                {
                    text.text = Singleton<MC_CommonText>.getInstance.Get("Exp", new string[0]);
                }   
                expValueLabel = obj.transform.FindChild("Value").GetComponent<Text>();

                Image image = obj.GetComponent<Image>();
                if (image != null)
                {
                    sprite = ab.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.CardEnhanceCardCostDetailBackground));
                    image.sprite = sprite;
                }
            }

            obj = CardDataObj.transform.FindChild("Cost").gameObject;
            if (obj != null)
            {
                Text text = obj.transform.FindChild("Text").GetComponent<Text>();
                if (text != null)
                {
                    // The header keys do not all match the row names: this row reads CostJP, and
                    // the Skill row below reads SkillLevel.
                    text.text = Singleton<MC_CommonText>.getInstance.Get("CostJP", new string[0]);
                }   
                costValueLabel = obj.transform.FindChild("Value").GetComponent<Text>();

                Image image = obj.GetComponent<Image>();
                if (image != null)
                {
                    sprite = ab.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.CardEnhanceCardCostDetailBackground));
                    image.sprite = sprite;
                }
            }

            obj = CardDataObj.transform.FindChild("Skill").gameObject;
            if (obj != null)
            {
                Text text = obj.transform.FindChild("Text").GetComponent<Text>();
                if (text != null)
                {
                    text.text = Singleton<MC_CommonText>.getInstance.Get("SkillLevel", new string[0]);
                }   
                skillValueLabel = obj.transform.FindChild("Value").GetComponent<Text>();

                Image image = obj.GetComponent<Image>();
                if (image != null)
                {
                    sprite = ab.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.CardEnhanceCardCostDetailBackground));
                    image.sprite = sprite;
                }
            }
        }

        // Searched under CardData so that the sprite found belongs to the base card display.
        // SetMixCard depends on it.
        obj = GameObject.Find("CardData").transform.FindChild("CardGraphicSprite").gameObject;
        if (obj != null)
        {
            mixCardSpriteComponent = obj.GetComponentInChildren<CardSprite>();
        }

        if (MaterialCards != null)
        {
            obj = MaterialCards.transform.FindChild("Background").gameObject;
            if (obj != null)
            {
                Image image = obj.GetComponent<Image>();
                if (image != null)
                {
                    sprite = ab.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.CardEnhanceCardSelectCardBackground));
                    image.sprite = sprite;
                }
            }
        }

        // CardMixFooter is looked up again on every Init, replacing the public field. The labels
        // cached below are the ones setFooterLabel and the SetCardMix* methods write to, and each
        // setter skips a label that stays null.
        CardMixFooter = GameObject.Find("CardMixFooter");
        if (CardMixFooter != null)
        {
            obj = CardMixFooter.transform.FindChild("Background").gameObject;
            if (obj != null)
            {
                Image image = obj.GetComponent<Image>();
                if (image != null)
                {
                    sprite = ab.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.FooterBackground));
                    image.sprite = sprite;
                }
            }

            obj = CardMixFooter.transform.FindChild("MixCardButton").gameObject;
            if (obj != null)
            {
                // カードを合成する
                Image image = obj.GetComponent<Image>();
                if (image != null)
                {
                    sprite = ab.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.UIDialogSButtonYes));
                    image.sprite = sprite;
                }
                obj = obj.transform.FindChild("Text").gameObject;
                if (obj != null)
                {
                    Text text = obj.GetComponent<Text>();
                    if (text != null)
                    {
                        text.text = Singleton<MC_CommonText>.getInstance.Get("CardStrengthen", new string[0]);
                    }   
                }
            }

            // Expense shows the gold cost. Its Value label is cached only when the Coin child
            // exists, because that lookup sits inside the Coin branch.
            Transform tExpense = CardMixFooter.transform.FindChild("Expense");
            if (tExpense != null)
            {
                obj = tExpense.transform.FindChild("Background").gameObject;
                if (obj != null)
                {
                    Image image = obj.GetComponent<Image>();
                    if (image != null)
                    {
                        sprite = ab.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.CardEnhanceCardCostFrame));
                        image.sprite = sprite;
                    }
                }
                obj = tExpense.transform.FindChild("Coin").gameObject;
                if (obj != null)
                {
                    Image image = obj.GetComponent<Image>();
                    if (image != null)
                    {
                        sprite = ab.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.CardEnhanceCardIconCoin));
                        image.sprite = sprite;
                    }
                    obj = tExpense.transform.FindChild("Value").gameObject;
                    if (obj != null)
                    {
                        // テキスト切り替え
                        cardMixExpenseValueLabel = obj.GetComponent<Text>();
                    }
                }
            }

            GameObject GetExp = CardMixFooter.transform.FindChild("GetExp").gameObject;
            if (GetExp != null)
            {
                obj = GetExp.transform.FindChild("Background").gameObject;
                if (obj != null)
                {
                    Image image = obj.GetComponent<Image>();
                    if (image != null)
                    {
                        sprite = ab.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.CardEnhanceCardCostFrame));
                        image.sprite = sprite;
                    }
                }
                obj = GetExp.transform.FindChild("Exp").gameObject;
                if (obj != null)
                {
                    Image image = obj.GetComponent<Image>();
                    if (image != null)
                    {
                        sprite = ab.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.CardEnhanceCardIconEXP));
                        image.sprite = sprite;
                    }
                }
                obj = GetExp.transform.FindChild("Value").gameObject;
                if (obj != null)
                {
                    // テキスト切り替え
                    cardMixGetExpValueLabel = obj.GetComponent<Text>();
                }
            }

            obj = CardMixFooter.transform.FindChild("UntilLevelUp").gameObject;
            if (obj != null)
            {
                obj = obj.transform.FindChild("Value").gameObject;
                if (obj != null)
                {
                    // テキスト切り替え
                    cardMixUntilLevelUpValueLabel = obj.GetComponent<Text>();
                }
            }

            Transform tLvOnExpBar = CardMixFooter.transform.FindChild("LvOnExpBar");
            if (tLvOnExpBar != null)
            {
                obj = tLvOnExpBar.transform.FindChild("Text").gameObject;
                if (obj != null)
                {
                    Text text = obj.GetComponent<Text>();
                    if (text != null)
                    {
                        text.text = Singleton<MC_CommonText>.getInstance.Get("LevelHead", new string[0]);
                    }   
                }
                obj = tLvOnExpBar.transform.FindChild("Value").gameObject;
                if (obj != null)
                {
                    // テキスト切り替え
                    cardMixLvOnExpBarValueLabel = obj.GetComponent<Text>();
                }
            }

            // This value label later receives GetExpText output: either current exp over the
            // level-end exp, or the max-level text.
            obj = CardMixFooter.gameObject.transform.FindChild("ExpOnExpBar").gameObject;
            if (obj != null)
            {
                // テキスト切り替え
                GameObject tmpObj = obj.transform.FindChild("Value").gameObject;
                if (tmpObj != null)
                {
                    cardMixExpOnExpBarBaseValueLabel = tmpObj.GetComponent<Text>();
                }
                tmpObj = null;
            }
            
            // The slider's value comes from CalcUiSliderValue. Only its fill foreground and main
            // background are reskinned here.
            obj = CardMixFooter.gameObject.transform.FindChild("ExpBar").gameObject;
			if( obj != null)
			{
				cardMixExpSlider = obj.GetComponent<Slider>();

				Image image = obj.transform.FindChild ("Fill Area").transform.FindChild ("Foreground").GetComponent<Image>();
				if( image != null)
				{
					sprite = ab.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.UIHeaderGaugeExpForeground));
					image.sprite = sprite;
				}
				image = obj.transform.FindChild("MainBackground").GetComponent<Image>();
				if( image != null)
				{
					sprite = ab.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.UIHeaderGaugeExp));
					image.sprite = sprite;
				}
			}

        }

        // The gold and exp figures are reset to 0 before SetMixCard. When mixCardData and the base
        // sprite are both present, SetMixCard overwrites them right away through setFooterLabel,
        // so the zeros stay only when it returns early.
        GameObject MixFooter = GameObject.Find("CardMixFooter");
        if (MixFooter != null)
        {
            // カード合成に使用するゴールド
            obj = MixFooter.transform.FindChild("Expense").gameObject;
            if (obj != null)
            {
                obj = obj.transform.FindChild("Value").gameObject;
                if (obj != null)
                {
                    Text text = obj.GetComponent<Text>();
                    if (text != null)
                    {
                        text.text = "0";
                    }   
                }
            }

            // カード合成で獲得するExp
            obj = MixFooter.transform.FindChild("GetExp").gameObject;
            if (obj != null)
            {
                obj = obj.transform.FindChild("Value").gameObject;
                if (obj != null)
                {
                    Text text = obj.GetComponent<Text>();
                    if (text != null)
                    {
                        text.text = "0";
                    }   
                }
            }

            if (mixCardData != null)
            {
                SetMixCard(mixCardData);
            }

            obj = MixFooter.transform.FindChild("MixCardButton").gameObject;
            if (obj != null)
            {
            }
        }
    }

    /// <summary>
    /// カードリスト表示状態をセットする
    /// </summary>
    /// <param name="isActive">If set to <c>true</c> is active.</param>
    public void SetActive(bool isActive)
    {
        // Slides the page instead of deactivating it: x 0 brings it on screen and x 2000 pushes it
        // off over 0.2 s. The page keeps running Update and its handlers while hidden. Other
        // methods in this class use x 1000 for the same purpose.
        if (isActive)
        {
            iTween.MoveTo(this.gameObject, new Vector3(0, 0, 0), 0.2f);
        }
        else
        {
            iTween.MoveTo(this.gameObject, new Vector3(2000.000f, 0, 0), 0.2f);
        }
    }
    /// <summary>
    /// ベースカードデータをセットする
    /// </summary>
    public void SetMixCard(UserCard cardData)
    {
        // Skips everything when either the data or the base sprite is missing, so a call made
        // before Init has cached mixCardSpriteComponent has no effect.
        if (cardData != null && mixCardSpriteComponent != null)
        {
            mixCardSpriteComponent.CardSize = MC_Def.CardSpriteSize.Medium;
            mixCardSpriteComponent.SetCardData(cardData);
            // AssetName must parse as an integer, because int.Parse throws FormatException
            // otherwise. SetMaterialCard follows the same rule for material cards.
            mixCardSpriteComponent.gameObject.GetComponent<MC_Card>().setup(MC_Def.E_CARD_TYPE.CARD_M, int.Parse(cardData.AssetName));

            setmixCardLevelValue(cardData.Level);
            setmixCardAttackValue(cardData.Attack);
            setmixCardDefenseValue(cardData.Defense);
            setmixCardHpValue(cardData.Hp);
            setmixCardExpValue(cardData.Exp);
            setmixCardCostValue(cardData.Cost);
            setmixCardSkillValue(cardData.SkillLevel);

            // Brings the gold cost, the exp still needed for the next level and the exp to be
            // gained in line with this card.
            setFooterLabel();
        }
    }
    /// <summary>
    /// 素材カードデータをセットする
    /// </summary>
    public void SetMaterialCard(int index, UserCard cardData)
    {
        AssetBundle ab = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UiAssetPath);
        Sprite sprite = ab.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.CardNoSelectBackgroundS));

        if (MaterialCards != null)
        {
            // index is a child position under Cards, not the CardSprite number used in Init, and
            // GetChild throws for an index at or beyond childCount. If a CardSprite exists
            // anywhere under the slot, the card is shown; otherwise the slot shows the empty
            // background and its Loading child is removed.
            Transform t = MaterialCards.transform.FindChild("Cards").transform.GetChild(index);
            if (t != null)
            {
                CardSprite s = t.GetComponentInChildren<CardSprite>();
                if (s != null)
                {
                    s.SetCardData(cardData);
                    s.gameObject.GetComponent<MC_Card>().setup(MC_Def.E_CARD_TYPE.CARD_M, int.Parse(cardData.AssetName));
                }
                else
                {
                    t.GetComponent<Image>().sprite = sprite;
                    t.GetComponent<Image>().enabled = true;
                    if (t.transform.FindChild("Loading") != null)
                    {
                        GameObject.Destroy(t.transform.FindChild("Loading").gameObject);
                    }
                }
            }
        }

        // Every call refreshes the footer totals, so filling n slots in Init recomputes them n
        // times.
        setFooterLabel();
    }
    /// <summary>
    /// 素材カードデータを空にする
    /// </summary>
    public void ClearMaterialCards()
    {
        if (MaterialCards == null)
        {
            return;
        }

        // Unlike SetMaterialCard, this looks for CardSprite on the slot itself and not on its
        // children, so a slot whose sprite sits lower in the hierarchy is left as it was. A
        // cleared slot has null data, the no-select background and a visible Image.
        for (int i = 0; i < MaterialCards.transform.FindChild("Cards").transform.childCount; i++)
        {
            Transform t = MaterialCards.transform.FindChild("Cards").transform.GetChild(i);
            if (t != null)
            {
                CardSprite s = t.GetComponent<CardSprite>();
                if (s != null)
                {
                    s.SetCardData(null);
                    s.SetNoSelectCardbackground();
                    s.GetComponent<Image>().enabled = true;
                    if (s.transform.FindChild("Loading") != null)
                    {
                        GameObject.Destroy(s.transform.FindChild("Loading").gameObject);
                    }
                }
            }
        }
    }
    #endregion
    #region - private method -
    /// <summary>
	/// 接続中
	/// </summary>
	private void _updateConnecting()
	{
        // Leaves CONNECTING after one frame; no request is made in this phase.
        ePhase = E_PHASE.WAIT;
	}
	
	//---------------------------------------------------------------------------------
	/// <summary>
	/// 待機
	/// </summary>
	private void _updateWait()
	{
	}
    
    /// <summary>
    /// 画面消去完了コールバック
    /// </summary>
    /// <param name="menuname"></param>
    void OnEndTap(string menuname)
    {
        // Returns at once after OnDestroy has set isDestroy. Otherwise it destroys this page and
        // the CardList object, which it finds by name.
        if (isDestroy)
        {
            return;
        }
        if (gameObject != null)
        {
            Destroy(gameObject);
        }
        if (GameObject.Find("CardList") != null)
        {
            Destroy(GameObject.Find("CardList"));
        }
    }

    /// <summary>
    /// 素材カードをタップしたときの動作
    /// </summary>
    public void onSelectCardTap(GameObject go)
    {
		// Plays the button sound and switches the list type before AllowSelect is checked, so a
		// rejected tap still leaves the list in confirm mode. An accepted card becomes the static
		// base card; then the list hides, the page slides in, and Init rebuilds the slots and
		// labels from that card.
		Home cHome = GetComponentInParent<Home>();
		cHome.GetComponent<Home>().playSe_Button(true);
        mCardList.eCardListType = MC_CardList.CardListType.CardStrengthenConfirm;
        CardSprite cardSprite = go.GetComponent<CardSprite>();
        UserCard cardData = cardSprite.CardData;
        if (mCardList == null || !cardSprite.AllowSelect)
        {
            return;
        }

        SetCardData(cardData);
        CardListObj.GetComponent<CardList>().SetActive(false);
        iTween.MoveTo(gameObject, new Vector3(0, 0, 0), 0.2f);
        Init();
    }

    /// <summary>
    /// ベースカードをタップしたときの処理
    /// </summary>
    public void onCardTap(GameObject go)
    {
        // Forwards the tap to the card list's selection logic, then passes the base card's
        // per-material MixGold to its footer. mixCardData must be set, because MixGold is read
        // without a check.
        CardSprite cardSprite = go.GetComponent<CardSprite>();

        if (mCardList == null)
        {
            return;
        }

		Home cHome = GetComponentInParent<Home>();
		cHome.GetComponent<Home>().playSe_Button(true);

        mCardList.SelectCardTapEvent(cardSprite);
        mCardList.SetCardSelectFooterLabel(mixCardData.MixGold);
    }

    /// <summary>
    /// カードを長押ししたときの挙動
    /// </summary>
    public void onCardLongTap(GameObject cardSpriteObj)
    {
        if (mCardList == null)
        {
            return;
        }


		Home cHome = GetComponentInParent<Home>();
		cHome.GetComponent<Home>().playSe_Button(true);

        // The detail is shown through the card list's own handler rather than through this page's
        // CardDetail instance.
        mCardList.ShowCardDetailTapEvent(cardSpriteObj.GetComponent<CardSprite>(), true);
    }

    /// <summary>
    /// カードリストページの左上イベント
    /// </summary>
    public void onCardListBackButtonClick()
    {
        Home home = GetComponentInParent<Home>();
        // Leaves for the CARD_LIMIT page through Home.changePage.
        home.changePage(Home.E_PAGE.CARD_LIMIT);
    }

    /// <summary>
    /// カードミックスフッターを表示状態にする
    /// </summary>
    public void TurnOnCardMixFooter()
    {
        // Needs CardMixFooter, which Init assigns by name, so this throws if it is called while
        // that field is still null.
        CardMixFooter.SetActive(true);
    }

    /// <summary>
    /// カードミックスフッターを非表示状態にする
    /// </summary>
    public void TurnOffCardMixFooter()
    {
        CardMixFooter.SetActive(false);
    }

    /// <summary>
    /// カードミックスフッターUntilLevelUp欄の値を変更する
    /// </summary>
    public void SetCardMixUntilLevelUpValue(UserCard cardData)
    {
        if (cardMixUntilLevelUpValueLabel != null)
        {
            // Remaining exp is LevelEndExp minus Exp. For example, with Exp 150 and LevelEndExp
            // 300 the label reads 150 followed by the Unit_Exp text.
            cardMixUntilLevelUpValueLabel.text = (cardData.LevelEndExp - cardData.Exp).ToString() + Singleton<MC_CommonText>.getInstance.Get("Unit_Exp", new string[0]);
        }
        if( cardMixExpSlider != null)
        {
			// The slider value is how far the card has got through its current level's exp range;
			// CalcUiSliderValue does the arithmetic.
			cardMixExpSlider.value = CalcUiSliderValue( cardData.Exp, cardData.LevelBeginExp, cardData.LevelEndExp);
        }
        if (cardMixLvOnExpBarValueLabel != null)
        {
            cardMixLvOnExpBarValueLabel.text = cardData.Level.ToString();
        }
        if (cardMixExpOnExpBarBaseValueLabel != null)
        {
			cardMixExpOnExpBarBaseValueLabel.text = GetExpText(cardData);
        }
    }
    /// <summary>
    /// <ユーザが所有するカードのレベルビフォーアフター用> UIスライダーの値を計算する
    /// </summary>
    /// <returns>The slider value.</returns>
    /// <param name="nowValue">Now value.</param>
    /// <param name="startValue">Start value.</param>
    /// <param name="endValue">End value.</param>
	public float CalcUiSliderValue( float nowValue, float startValue, float endValue)
	{
		// Subtracts the level's starting exp, then divides by the level's span only when the
		// difference is positive. For example, now 150, start 100 and end 300 give 50 / 200 =
		// 0.25. When now equals start it returns 0 without dividing; when now is below start it
		// returns the negative difference unchanged.
		float result = nowValue - startValue;
		if( result > 0.0f)
		{
			result /= endValue - startValue;
		}
		return result;
	}
    /// <summary>
    /// <ユーザが所有するカードのレベルビフォーアフター用>  
    /// </summary>
    /// <returns>The exp text.</returns>
    /// <param name="cardData">Card data.</param>
	public string GetExpText(UserCard cardData)
	{
		string result = string.Empty;
		if( cardData != null)
		{
			// At MaxLevel the ExpMax text replaces the numbers; otherwise the text reads
			// Exp/LevelEndExp, such as 150/300. A null card gives an empty string.
			if( cardData.Level == cardData.MaxLevel)
			{
				result = Singleton<MC_CommonText>.getInstance.Get("ExpMax", new string[0]);
			}
			else
			{
				result = cardData.Exp.ToString() + "/" + cardData.LevelEndExp.ToString();
			}
		}
		return result;
	}
    /// <summary>
    /// カードミックスフッターExpense欄の値を変更する
    /// </summary>
    public void SetCardMixExpenseValue(int val)
    {
		// Does nothing while the label is uncached, which is the state before Init has found
		// CardMixFooter.
		if (cardMixExpenseValueLabel != null)
		{
			cardMixExpenseValueLabel.text = val.ToString();
		}
    }

    /// <summary>
    /// カードミックスフッターGetExp欄の値を変更する
    /// </summary>
    public void SetCardMixGetExpValue(int val)
    {
		if (cardMixGetExpValueLabel != null)
        {
			cardMixGetExpValueLabel.text = val.ToString();
        }
    }
    /// <summary>
    /// 画像リソース読み込み
    /// </summary>
    private void loadResource()
    {
    }
    
    /// <summary>
    /// カード情報セット
    /// </summary>
    public static void SetCardData(UserCard cardData)
    {
        // Static, so a base card set here survives this page being destroyed and recreated, and a
        // later Init shows it. resultCardMix overwrites it with the merged card.
        mixCardData = cardData;
    }

	/// <summary>
	/// カード情報取得
	/// </summary>
	public static UserCard GetCardData()
	{
		return mixCardData;
	}
    
    /// <summary>
    /// 「戻る」ボタンタップ
    /// </summary>
    public void OnBackButtonClick()
    {
        // isBackButton is set once and never reset in this class, so only the first call on a page
        // instance clears the card list's selection.
        if (!isBackButton)
        {
            isBackButton = true;

            mCardList.ClearSelectedCards();
        }
    }

    /// <summary>
    /// ヘッダー左端の「戻る」ボタンタップ
    /// </summary>
    public void OnHeaderBackButtonClick()
    {
        // CardStrengthenConfirm marks that a base card is on show. Backing out then rebuilds the
        // list for picking a base card: one selection allowed, SelectedCardInStrengthen cleared,
        // the user's cards reloaded, and the setup coroutine restarted. With any other type the
        // list only switches to the base-card type and slides back, and this page moves off to x
        // 1000.
        if( CardListObj.GetComponent<MC_CardList>().eCardListType == MC_CardList.CardListType.CardStrengthenConfirm)
        {
            CardListObj.GetComponent<CardList>().SetActive(true);
            iTween.MoveTo(this.gameObject, new Vector3(1000, 0, 0), 0.2f);
            
            mCardList.Initialize();
            mCardList.eSceneId = MC_CardList.E_CARD_SCENE.STRENGTHEN;
            mCardList.eCardListType = MC_CardList.CardListType.CardStrengthen;
            mCardList.SelectedCardMaxCount = 1;
            mCardList.IsShowStockCardNumHeader = true;
            mCardList.IsShowCardInfoFooter = true;
            mCardList.IsShowSelectedDeckMark = false;
            mCardList.IsShowUsedDeckMark = true;
            mCardList.IsShowCardDetailFavoriteButton = true;
            mCardList.DenySelectFavoriteCards = false;
            mCardList.DenySelectUsedDeckCards = false;
            mCardList.SetCardSelectFooterLabel(0);
            mCardList.SetCardInfoFooterMessage(Singleton<MC_CommonText>.getInstance.Get("Message_Card_FooterInfo", new string[]{ "強化" }));
            mCardList.SelectedCardInStrengthen = null;
            // ActiveUserCard is refilled from GetUserCardList, so the list again includes every
            // user card, the previous base card among them.
            CardListObj.GetComponent<CardList>().ActiveUserCard = mCardList.GetUserCardList();
            CardListObj.GetComponent<MC_CardSort>().CardSortConditionName = "CardStrengthen";

            mCardList.Init();
            mCardList.CreateActiveCardComponent(CardListObj.GetComponent<CardList>().ActiveUserCard, 50);
            StartCoroutine(mCardList.setup());
        }
        else
        {
            mCardList.eCardListType = MC_CardList.CardListType.CardStrengthen;
            CardListObj.GetComponent<CardList>().SetActive(true);
            iTween.MoveTo(this.gameObject, new Vector3(1000, 0, 0), 0.2f);
        }


    }

    /// <summary>
    /// カード詳細ページの戻るボタンタップ処理
    /// </summary>
    private void onCardDetailBackButtonClick()
    {
        // Shows the card list again and leaves for the CARD_LIST page.
        CardListObj.GetComponent<CardList>().SetActive(true);
        Home home = GetComponentInParent<Home>();
        home.changePage(Home.E_PAGE.CARD_LIST);
    }

    /// <summary>
    /// 合成結果表示
    /// </summary>
    private void resultCardMix() 
    {
        // Reads the card record held by MC_GameData. This flow reaches that point only after the
        // L_CARD table request has finished in _onGetUserTableAPI, and the record is wrapped as
        // the merged card.
        L_CARD card = Singleton<MC_GameData>.getInstance.cL_Card;

        // ユーザーのカードIDを取得し作成する
        UserCard resultCard = new UserCard(card);

        // カード選択領域をリセット 
        mCardList.ClearSelectedCards();

        // 選択領域はリセットしていたとしてもそのアートワークを消しさる
         ClearMaterialCards();

        // 合成結果オブジェクト 
        if (CardMixResultObj == null)
        {
            // The result prefab is created once under UI_Canvas and then reused. localScale is
            // reset because SetParent keeps the world scale by default, which can leave the local
            // scale other than one.
            CardMixResultObj = Instantiate(Resources.Load(prefabCardMixResult)) as GameObject;
            CardMixResultObj.transform.SetParent(GameObject.Find("UI_Canvas").transform);
            CardMixResultObj.transform.localScale = Vector3.one;
        }
        // The page slides off before the result plays. mixCardData is still the pre-merge card
        // when it is passed as the before state, so the reassignment must stay after
        // ShowCardMixResult. nUserCardSuccess is cast to CardEnhanceResultType to give the result
        // kind.
        iTween.MoveTo(this.gameObject, new Vector3(1000, 0, 0), 0.2f);

        // 合成演出をやる
        CardMixResultObj.GetComponent<CardMixResult>().ShowCardMixResult(mixCardData, resultCard, (CardEnhanceResultType)Singleton<MC_GameMaster>.getInstance.nUserCardSuccess, CardStrengthenResultMode.Mix);

        // 合成後のカードでカードデータ情報を変更する
        mixCardData = resultCard;
    }

    /// <summary>
    /// カード合成
    /// </summary>
    private void cardMix(List<int> val) 
    {
        // The request is registered under the name MixUserCardAPI and then sent by that same name.
        // It carries the base card's Id and the material ids, and its response arrives in
        // _onMixUserCardAPI.
        MixUserCardAPI api = new MixUserCardAPI(mixCardData.Id, val, _onMixUserCardAPI);
        Singleton<MC_ApiMng>.getInstance.createApi("MixUserCardAPI", api);
        Singleton<MC_ApiMng>.getInstance.request("MixUserCardAPI");
    }

    /// <summary>
    /// カードミックスフッター<<カードを強化する>>ボタン
    /// </summary>
    public void OnCardMixFooterOkButtonClick()
    {
        // Sets confirm mode first, then runs the checks in order. An empty selection or a gold
        // shortfall each open a one-button dialog and stop the method there.
        mCardList.eCardListType = MC_CardList.CardListType.CardStrengthenConfirm;
        Dictionary<string, string> dListButton = new Dictionary<string, string>();

        if (mCardList.SelectedCardSpriteComponentList.Count < 1)
        {
            dListButton.Add(MC_WindowMng.KEY_R_BTN, Singleton<MC_CommonText>.getInstance.Get("Close", new string[0]));
            _createErrorDialog("Message_NoSelectCard", 0, string.Empty, Singleton<MC_CommonText>.getInstance.Get("Message_NoSelectCard", new string[0]), MC_WindowMng.E_BTN_TYPE.ONE, dListButton);
            return;
        }
        // The cost is MixGold for each material. For example, MixGold 100 with 3 materials costs
        // 300, which is rejected when the first U_STATUS row holds less than 300 gold; exactly 300
        // passes.
        int useCardValue = mixCardData.MixGold * mCardList.SelectedCardSpriteComponentList.Count;
        List<U_STATUS> uStatus = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>();
        if (useCardValue > uStatus[0].GOLD)
        {

            dListButton.Add(MC_WindowMng.KEY_R_BTN, Singleton<MC_CommonText>.getInstance.Get("Close", new string[0]));
            _createErrorDialog("Message_OverBudget", 0, string.Empty, Singleton<MC_CommonText>.getInstance.Get("Message_OverBudget", new string[0]), MC_WindowMng.E_BTN_TYPE.ONE, dListButton);
            return;
        }

        bool isMaxLv = false;
        if (mixCardData.Level == mixCardData.MaxLevel)
        {
            isMaxLv = true;
        }
        List<int> mixCardDataIds = new List<int>();
        bool isSelectCardRSRarity = false;
        bool isSelectCardLimit = false;
        // Flags are collected across all materials: any rarity at or above GR in E_CARD_RARITY's
        // ordering, and any card in the LimitBreak category.
        foreach (CardSprite c in mCardList.SelectedCardSpriteComponentList)
        {
            mixCardDataIds.Add(c.CardData.Id);
            if (c.CardData.Rarity >= E_CARD_RARITY.GR)
            {
                isSelectCardRSRarity = true;
            }
            if (c.CardData.Category == MC_CardList.CardCategory.LimitBreak)
            {
                isSelectCardLimit = true;
            }
        }

        // Only one dialog opens, chosen by priority: a max-level base card first, then a
        // limit-break material, then high rarity, else the plain confirm. When the max-level
        // dialog answers with E_BTN_TYPE.ONE, onWindowClick checks the other two again; the other
        // dialogs send the merge directly. The first argument is the string that onWindowClick's
        // cases match.
        if (isMaxLv)
        {
            // MAXレベルデッキチェック
            dListButton.Add(MC_WindowMng.KEY_L_BTN,/* btn1*/ Singleton<MC_CommonText>.getInstance.Get("No", new string[0]));
            dListButton.Add(MC_WindowMng.KEY_R_BTN,/* btn2*/ Singleton<MC_CommonText>.getInstance.Get("Yes", new string[0]));
            _createErrorDialog("Message_ConfirmChechkLvMax", 0, Singleton<MC_CommonText>.getInstance.Get("Message_CommonConfirm", new string[0]), Singleton<MC_CommonText>.getInstance.Get("Message_ConfirmChechkLvMax", new string[0]), MC_WindowMng.E_BTN_TYPE.TWO, dListButton);
        }
        else if (isSelectCardLimit)
        {
            // LIMITカードを選択しているかチェック
            dListButton.Add(MC_WindowMng.KEY_L_BTN,/* btn1*/ Singleton<MC_CommonText>.getInstance.Get("No", new string[0]));
            dListButton.Add(MC_WindowMng.KEY_R_BTN,/* btn2*/ Singleton<MC_CommonText>.getInstance.Get("Yes", new string[0]));
            _createErrorDialog("Message_ConfirmChechkLimit", 0, Singleton<MC_CommonText>.getInstance.Get("Message_CommonConfirm", new string[0]), Singleton<MC_CommonText>.getInstance.Get("Message_ConfirmChechkLimit", new string[0]), MC_WindowMng.E_BTN_TYPE.TWO, dListButton);
        }
        else if (isSelectCardRSRarity)
        {
            // GRやLRのカードを選択しているかチェック
            dListButton.Add(MC_WindowMng.KEY_L_BTN,/* btn1*/ Singleton<MC_CommonText>.getInstance.Get("No", new string[0]));
            dListButton.Add(MC_WindowMng.KEY_R_BTN,/* btn2*/ Singleton<MC_CommonText>.getInstance.Get("Yes", new string[0]));
            _createErrorDialog("Message_CommonConfirmRarity", 0, Singleton<MC_CommonText>.getInstance.Get("Message_CommonConfirm", new string[0]), Singleton<MC_CommonText>.getInstance.Get("Message_ConfirmChechkRarity", new string[0]), MC_WindowMng.E_BTN_TYPE.TWO, dListButton);
        }
        else
        {
            dListButton.Add(MC_WindowMng.KEY_L_BTN,/* btn1*/ Singleton<MC_CommonText>.getInstance.Get("No", new string[0]));
            dListButton.Add(MC_WindowMng.KEY_R_BTN,/* btn2*/ Singleton<MC_CommonText>.getInstance.Get("Yes", new string[0]));
            _createErrorDialog("Message_CommonConfirm", 0, Singleton<MC_CommonText>.getInstance.Get("Message_CommonConfirm", new string[0]), Singleton<MC_CommonText>.getInstance.Get("Message_ConfirmCardStrengthen", new string[0]), MC_WindowMng.E_BTN_TYPE.TWO, dListButton);
        }
    }

    /// <summary>
    /// <カードミックスフッター> カードを強化するボタン押下時
    /// </summary>
	private void onCardSelectFooterOkButtonClick()
    {
        // Called by the card list's OK button once materials are chosen. It hides the list, slides
        // this page in and runs Init again, so the slots and totals show the new selection.
        mCardList.eCardListType = MC_CardList.CardListType.CardStrengthenConfirm;
        CardListObj.GetComponent<CardList>().SetActive (false);
        iTween.MoveTo (this.gameObject, new Vector3 (0, 0, 0), 0.2f );
        Init();
	}
    /// <summary>
    /// <カードミックスフッター> クリアボタン押下時
    /// </summary>
	private void onCardSelectFooterClearButtonClick()
    {   
        // Clears only the card list's selection; the material slots here keep their sprites until
        // Init or ClearMaterialCards runs.
        mCardList.ClearSelectedCards();
    }
	/// <summary>
	/// カードリスト Enable化
	/// </summary>
	private void setEnableCardList()
	{
        // Sets up the shared card list for picking materials. The existing selection is kept,
        // favourite and deck cards cannot be picked, cards grey out once the limit is reached, and
        // SelectedCardMaxCount is selectCardMax.
        iTween.MoveTo (this.gameObject, new Vector3 (1000, 0, 0), 0.2f );
        CardListObj.GetComponent<CardList> ().SetActive (true); 
		mCardList.IsShowStockCardNumHeader = true;
		mCardList.IsShowCardInfoFooter = false;
		mCardList.IsShowCardSelectFooter = true;
		mCardList.IsShowUsedDeckMark = true;
		mCardList.DenySelectFavoriteCards = true;
		mCardList.DenySelectUsedDeckCards = true;
		mCardList.IsClearSelectCards = false;
		mCardList.IsGrayOutCardToSelectLimit = true;
        mCardList.eSceneId = MC_CardList.E_CARD_SCENE.STRENGTHEN_SELECT;
        mCardList.eCardListType = MC_CardList.CardListType.CardStrengthenSelect;

        mCardList.SelectedCardInStrengthen = mixCardData;
		// ----これセットしてないとカードリストで選択できない！ -ここから
		mCardList.SelectedCardMaxCount = selectCardMax;
		// The base card is removed from the candidates by Id, so it cannot be chosen as its own
		// material.
		List<UserCard> l = mCardList.GetUserCardList();
		l = l.FindAll (cardData => !(cardData.Id == mixCardData.Id));
		mCardList.ActiveUserCard = l;
        // ----これセットしてないとカードリストで選択できない！ -ここまで
		mCardList.Init();
		StartCoroutine(mCardList.setup());
	}
    /// <summary>
    /// 下部表示テキスト書き換え
    /// </summary>
	void setFooterLabel()
    {
        // For example, MixGold 120 with 4 materials selected gives 480, which is written to both
        // this footer and the card list's footer. Gained exp comes from the card list's CalcMixExp
        // over the same selection, so the two footers stay in step.
        int val = mixCardData.MixGold * mCardList.SelectedCardSpriteComponentList.Count;
        SetCardMixExpenseValue(val);
        mCardList.SetCardSelectExpenseValue(val);

        SetCardMixUntilLevelUpValue(mixCardData);

        int number = mCardList.CalcMixExp(mixCardData, mCardList.SelectedCardSpriteComponentList);
        SetCardMixGetExpValue(number);
        mCardList.SetCardSelectGetExpValue(number);
	}
    /// <summary>
    /// ベースカードを長押ししたときの処理
    /// </summary>
    /// <param name="obj"></param>
	void onMixCardLongTap(GameObject obj)
	{
        // Only a sprite holding card data opens the detail view. The page slides off, and a
        // CardDetail prefab is created once under UI_Canvas and then reactivated on later calls.
        // The list's current type is copied to it before the card is shown.
        if (obj.GetComponent<CardSprite>().CardData != null)
        {
            cHome.GetComponent<Home>().playSe_Button(true);
            SetActive(false);
            if (CardDetailObj == null)
            {
                CardDetailObj = Instantiate(Resources.Load(prefabCardDetail)) as GameObject;
                CardDetailObj.transform.SetParent(GameObject.Find("UI_Canvas").transform);
                CardDetailObj.transform.localScale = Vector3.one;
            }

            CardDetailObj.SetActive(true);
            CardDetail cCardDetail = CardDetailObj.GetComponent<CardDetail>();
            cCardDetail.eCardListType = mCardList.eCardListType;
            cCardDetail.ShowCardDetail(obj.GetComponent<CardSprite>().CardData, true);
        }
	}
    /// <summary>
    /// 短押しイベント登録
    /// </summary>
    /// <param name="obj"></param>
    void onShortTap(GameObject obj)
    {
        CardSprite c = obj.GetComponent<CardSprite>();
        // Calling RemoveAllListeners before AddListener keeps exactly one tap handler per slot
        // across Init calls. The lambda captures obj, so each slot passes itself. obj must carry a
        // CardSprite.
        c.onClick.RemoveAllListeners();
        c.onClick.AddListener(() => { onMaterialCardTap(obj); });
    }
    /// <summary>
    /// 長押しイベント登録
    /// </summary>
    void onLongTap(GameObject obj)
    {
        // Requires a LongPress component on obj. Like onShortTap, it replaces any earlier
        // listeners.
        obj.GetComponent<LongPress>().onLongPress.RemoveAllListeners();
        obj.GetComponent<LongPress>().onLongPress.AddListener(() => { onMixCardLongTap(obj); });
    }
    /// <summary>
    /// 素材カードをタップしたとき（短押し）にイベントの登録と、カードリストへのページ遷移
    /// </summary>
    void onMaterialCardTap(GameObject obj)
    {
        // Which slot was tapped is not used; every slot opens the same material picker.
        cHome.GetComponent<Home>().playSe_Button(true);
        mCardList.eCardListType = MC_CardList.CardListType.CardStrengthenSelect;
        // カードリストを「強化させるカードを選択」モードにする
        setEnableCardList();
    }

    /// <summary>
    /// 素材カードを長押ししたときの処理
    /// </summary>
    void onMaterialCardLongTap(GameObject obj)
	{
        // Uses CardDetailObj without creating it, so the detail object must already exist from an
        // earlier onMixCardLongTap.
        if (obj.GetComponent<CardSprite>().CardData != null)
        {
            CardDetailObj.GetComponent<CardDetail>().eCardListType = mCardList.eCardListType;
            CardDetailObj.GetComponent<CardDetail>().ShowCardDetail(obj.GetComponent<CardSprite>().CardData, true);
        }
    }
    /// <summary>
    /// ベースカードにレベルを設定する
    /// </summary>
    void setmixCardLevelValue(int val)
    {
        // These setters write without null checks, so they depend on the labels cached by Init.
        levelValueLabel.text = val.ToString();
    }
    /// <summary>
    /// ベースカードに攻撃力を設定する
    /// </summary>
    void setmixCardAttackValue(int val)
    {
        attackValueLabel.text = val.ToString();
    }
    /// <summary>
    /// ベースカードに防御力を設定する
    /// </summary>
    void setmixCardDefenseValue(int val)
    {
        defenseValueLabel.text = val.ToString();
    }

    /// <summary>
    /// ベースカードにHPを設定する
    /// </summary>
    void setmixCardHpValue(int val)
    {
        hpValueLabel.text = val.ToString();
    }

    /// <summary>
    /// ベースカードにEXPを設定する
    /// </summary>
    void setmixCardExpValue(int val)
    {
        expValueLabel.text = val.ToString();
    }

    /// <summary>
    /// ベースカードにCOSTを設定する
    /// </summary>
    void setmixCardCostValue(int val)
    {
        costValueLabel.text = val.ToString();
    }
    /// <summary>
    /// ベースカードにスキルレベルを設定する
    /// </summary>
    void setmixCardSkillValue(int val)
    {
        skillValueLabel.text = val.ToString();
    }

    /// <summary>
    /// エラーウィンドウの作成
    /// </summary>
    private void _createErrorDialog(string name, int eErrorDetail, string title, string message, MC_WindowMng.E_BTN_TYPE type, Dictionary<string, string> _buttondic)
    {
        // Title, message and each button label go into one replacement dictionary. Dictionary.Add
        // throws on a repeated key, so the button keys must differ from KEY_TITLE and KEY_MESSAGE.
        // The case labels in onWindowClick are the same strings passed here as name, and every
        // callback slot is set to onWindowClick.
        Dictionary<string, string> dReplaceWords = new Dictionary<string, string>();
        dReplaceWords.Add(MC_WindowMng.KEY_TITLE, title);
        dReplaceWords.Add(MC_WindowMng.KEY_MESSAGE, message);

        if (_buttondic != null)
        {
            foreach (string key in _buttondic.Keys)
            {
                dReplaceWords.Add(key, _buttondic[key]);
            }
        }
        Singleton<MC_WindowMng>.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, name, dReplaceWords, type,
            0, onWindowClick, onWindowClick, onWindowClick, onWindowClick);
    }
    /// <summary>
    ///  ウィンドウのボタン押下時.
    /// </summary>
    public void onWindowClick(GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType)
    {
        // Every branch closes the window first. The confirm dialogs and the max-level dialog act
        // only when eBtnType is E_BTN_TYPE.ONE; any other button just closes the window. Material
        // ids are collected from the selection as it stands when the button is pressed.
        List<int> val = new List<int>();
        switch (go.name)
        {
            case "Win_Error":
                Singleton<MC_WindowMng>.getInstance.closeWindow();
                break;
            case "Message_NoSelectCard":
                Singleton<MC_WindowMng>.getInstance.closeWindow();
                break;
            case "Message_OverBudget":
                Singleton<MC_WindowMng>.getInstance.closeWindow();
                break;
            case "Message_CommonConfirm":
                Singleton<MC_WindowMng>.getInstance.closeWindow();
                if (eBtnType == MC_WindowMng.E_BTN_TYPE.ONE)
                {
                    foreach (CardSprite c in mCardList.SelectedCardSpriteComponentList)
                    {
                        val.Add(c.CardData.Id);
                    }
                    cardMix(val);
                }
                break;
            case "Message_CommonConfirmRarity":
                Singleton<MC_WindowMng>.getInstance.closeWindow();
                if (eBtnType == MC_WindowMng.E_BTN_TYPE.ONE)
                {
                    foreach (CardSprite c in mCardList.SelectedCardSpriteComponentList)
                    {
                        val.Add(c.CardData.Id);
                    }
                    cardMix(val);
                }
                break;
            // Once the limit-break dialog has been accepted, the merge is sent without the rarity
            // dialog, even when high-rarity materials are also selected.
            case "Message_ConfirmChechkLimit":
                Singleton<MC_WindowMng>.getInstance.closeWindow();
                if (eBtnType == MC_WindowMng.E_BTN_TYPE.ONE)
                {
                    foreach (CardSprite c in mCardList.SelectedCardSpriteComponentList)
                    {
                        val.Add(c.CardData.Id);
                    }
                    cardMix(val);
                }
                break;
            case "Message_ConfirmChechkLvMax":
                Singleton<MC_WindowMng>.getInstance.closeWindow();
                if (eBtnType == MC_WindowMng.E_BTN_TYPE.ONE)
                {
                    Dictionary<string, string> dListButton = new Dictionary<string, string>();
                    List<int> mixCardDataIds = new List<int>();
                    bool isSelectCardRSRarity = false;
                    bool isSelectCardLimit = false;
                    // The same flags as in OnCardMixFooterOkButtonClick are worked out again from
                    // the current selection, checked in the order limit-break first, then rarity.
                    foreach (CardSprite c in mCardList.SelectedCardSpriteComponentList)
                    {
                        mixCardDataIds.Add(c.CardData.Id);
                        if (c.CardData.Rarity >= E_CARD_RARITY.GR)
                        {
                            isSelectCardRSRarity = true;
                        }
                        if (c.CardData.Category == MC_CardList.CardCategory.LimitBreak)
                        {
                            isSelectCardLimit = true;
                        }
                    }
                    // If the selection has neither a limit-break nor a rarity flag, the merge
                    // request is sent as soon as the max-level warning is accepted.
                    if (isSelectCardLimit)
                    {
                        dListButton.Add(MC_WindowMng.KEY_L_BTN,/* btn1*/ Singleton<MC_CommonText>.getInstance.Get("No", new string[0]));
                        dListButton.Add(MC_WindowMng.KEY_R_BTN,/* btn2*/ Singleton<MC_CommonText>.getInstance.Get("Yes", new string[0]));
                        _createErrorDialog("Message_ConfirmChechkLimit", 0, Singleton<MC_CommonText>.getInstance.Get("Message_CommonConfirm", new string[0]), Singleton<MC_CommonText>.getInstance.Get("Message_ConfirmChechkLimit", new string[0]), MC_WindowMng.E_BTN_TYPE.TWO, dListButton);
                    }
                    else if (isSelectCardRSRarity)
                    {
                        // GRやLRのカードを選択しているかチェック
                        dListButton.Add(MC_WindowMng.KEY_L_BTN,/* btn1*/ Singleton<MC_CommonText>.getInstance.Get("No", new string[0]));
                        dListButton.Add(MC_WindowMng.KEY_R_BTN,/* btn2*/ Singleton<MC_CommonText>.getInstance.Get("Yes", new string[0]));
                        _createErrorDialog("Message_CommonConfirmRarity", 0, Singleton<MC_CommonText>.getInstance.Get("Message_CommonConfirm", new string[0]), Singleton<MC_CommonText>.getInstance.Get("Message_ConfirmChechkRarity", new string[0]), MC_WindowMng.E_BTN_TYPE.TWO, dListButton);
                    }
                    else
                    {
                        cardMix(mixCardDataIds);
                    }
                }
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// カード合成API完了時、ユーザカード情報取得APIを叩く.
    /// </summary>
    private void _onMixUserCardAPI(bool bConnect)
    {
        // A failed connection ends the chain here: the table is not refreshed, no result is shown,
        // and the material selection stays as it was.
        if (!bConnect)
        {
            return;
        }

        // Fetches the L_CARD user table again so that resultCardMix can read the merged card from
        // MC_GameData.
        GetUserTableAPI request1 = new GetUserTableAPI("L_CARD", _onGetUserTableAPI);
        Singleton<MC_ApiMng>.getInstance.createApi("GetUserTableAPI", request1);
        Singleton<MC_ApiMng>.getInstance.request("GetUserTableAPI");
    }
    /// <summary>
    /// ユーザカード情報取得API完了時.
    /// </summary>
    private void _onGetUserTableAPI(bool bConnect)
    {
        if (!bConnect)
        {
            return;
        }
        // User status is refreshed before the result is shown, so the gold spent on the merge is
        // updated first.
        Home cHome = GetComponentInParent<Home>();
        // プレイヤーステータス情報を新しくする(おもにゴールド)
        cHome.UpdateUserStatus();
        resultCardMix();
    }

    #endregion
}
