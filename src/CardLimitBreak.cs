/*
 * Drives the card limit-break page: the player picks a target card, picks material cards,
 * confirms, and the server applies the limit break. The target card is kept in the static
 * limitBreakCardData, set through SetCardData before Init runs, and it outlives any single page
 * instance. Init skins the page, caches its value labels and rebuilds the material slots from the
 * selection held by the shared MC_CardList, and setFooterLabel turns that selection into the gold
 * cost and experience shown. Confirming runs a chain: a check dialog, then LimitBreakUserCardAPI,
 * then a GetUserTableAPI reload of L_CARD, then the result panel. Tapping a material slot hands
 * control back to the card list in material-select mode.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CardLimitBreak : PageBase
{
	/// <summary>
	/// Upper bound on material picks; setEnableCardList subtracts the target's LimitBreakCount from
	/// it to get how many cards may still be chosen.
	/// </summary>
	private const int selectCardMax = 4;

	/// <summary>
	/// Name of the asset bundle that every UI sprite on this page is loaded from.
	/// </summary>
	private const string UiAssetPath = "uiparts";

	private const string prefabCardDetail = "Graphics/Card/Prefab/CardDetail";

	private const string prefabCardLimitBreakResult = "Graphics/Card/Prefab/CardLimitBreakResult";

	private Home cHome;

	private Footer cFooter;

	private MC_CardList mCardList;

	private GameObject CardListObj;

	private GameObject CardDetailObj;

	/// <summary>
	/// Created from the result prefab the first time a limit break succeeds, then reused for later
	/// results.
	/// </summary>
	private GameObject CardLimitBreakResultObj;

	/// <summary>
	/// Public, but Init overwrites it with the scene object named CardLimitBreakFooter.
	/// </summary>
	public GameObject CardLimitBreakFooter;

	private Text cardLimitBreakUntilLevelUpValueLabel;

	private Text cardLimitBreakExpenseValueLabel;

	private Text cardLimitBreakGetExpValueLabel;

	private Text cardLimitBreakLvOnExpBarValueLabel;

	private Text cardLimitBreakExpOnExpBarBaseValueLabel;

	private Slider cardLimitBreakExpSlider;

	public GameObject LimitBreakCard;

	public GameObject MaterialCards;

	/// <summary>
	/// CardSprite on the large target-card graphic; SetLimitBreakCard does nothing while this is
	/// null.
	/// </summary>
	private CardSprite limitBreakCardSpriteComponent;

	private Text levelValueLabel;

	private Text attackValueLabel;

	private Text defenseValueLabel;

	private Text hpValueLabel;

	private Text expValueLabel;

	private Text costValueLabel;

	private Text skillValueLabel;

	private GameObject limitBreakCardAnime;

	/// <summary>
	/// Set on the first back click and not reset in this class, so only that first click clears the
	/// selection.
	/// </summary>
	private bool isBackButton;

	/// <summary>
	/// Set by OnDestroy so a footer end-tap arriving after destruction is ignored.
	/// </summary>
	private bool isDestroy;

	private static Dictionary<string, int> nu;

	private int canSelectCardMax = 4;

	/// <summary>
	/// Static, so the chosen target card is shared by every instance and survives the page being
	/// destroyed and rebuilt; setFooterLabel and the confirm flow dereference it without a null
	/// check.
	/// </summary>
	private static UserCard limitBreakCardData = null;

	public CardLimitBreak()
	{
	}

	private void Start()
	{
		isDestroy = false;
		cHome = GetComponentInParent<Home>();
		cFooter = GameObject.Find("Footer").GetComponent<Footer>();
		cFooter.onEndTap = OnEndTap;
		CardListObj = GameObject.Find("CardList");
		MaterialCards = GameObject.Find("MaterialCards");
		mCardList = CardListObj.GetComponent<MC_CardList>();
		mCardList.SetCardInfoFooterMessage(Singleton<MC_CommonText>.getInstance.Get("Message_Card_FooterInfo", new string[] { "限界突破" }));
		GameObject.Find("NavigationBar").transform.FindChild("Text").GetComponent<Text>().text = "限界突破";
	}

	private void Update()
	{
		switch (ePhase)
		{
		case PageBase.E_PHASE.CONNECTING:
			_updateConnecting();
			break;
		case PageBase.E_PHASE.WAIT:
			_updateWait();
			break;
		case PageBase.E_PHASE.ACT_IN:
			updateActIn();
			break;
		case PageBase.E_PHASE.DRAW:
			ePhase = PageBase.E_PHASE.CONNECTING;
			break;
		case PageBase.E_PHASE.ACT_OUT:
			updateActOut();
			break;
		case PageBase.E_PHASE.HIDE:
			if (isPartsAnimComplete())
			{
				ePhase = PageBase.E_PHASE.NONE;
			}
			break;
		}
	}

	private void OnDestroy()
	{
		isDestroy = true;
	}

	public void Init()
	{
		AssetBundle uiBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UiAssetPath);
		GameObject target;
		Text text;
		Sprite sprite;

		GameObject cards = MaterialCards.transform.FindChild("Cards").gameObject;
		if (cards != null)
		{
			Transform cardTransform;
			// Walks CardSprite1, CardSprite2, … and stops at the first number with no child, so
			// the slot count comes from the scene; for example, four slots give numbers 1 to 4,
			// and the lookup for 5 ends the loop.
			for (int number = 1; (cardTransform = cards.transform.FindChild("CardSprite" + number.ToString())) != null; number++)
			{
				onShortTap(cardTransform.gameObject);
				onLongTap(cardTransform.gameObject);
			}
		}
		// The long press on the big target graphic opens the same card-detail panel that the
		// material slots use.
		onLongTap(GameObject.Find("CardGraphicSprite"));

		GameObject navigationBar = gameObject.transform.FindChild("NavigationBar").gameObject;
		sprite = loadUiSprite(uiBundle, "_UI_Title_Background");
		if (sprite != null)
		{
			navigationBar.GetComponent<Image>().sprite = sprite;
		}
		GameObject backButton = navigationBar.transform.FindChild("BackButton").gameObject;
		sprite = loadUiSprite(uiBundle, "_UI_Title_Button_Back");
		if (sprite != null)
		{
			backButton.GetComponent<Image>().sprite = sprite;
		}

		// Computes the cost and experience totals right away, which dereferences
		// limitBreakCardData and mCardList, so SetCardData and Start must already have run.
		setFooterLabel();
		mCardList.OnCardSelectOkButtonClickAction = onCardSelectFooterOkButtonClick;
		// Empties every slot first, then refills one slot for each card still selected in the
		// shared list, so slots beyond the selection count keep the empty look.
		ClearMaterialCards();
		if (mCardList.SelectedCardSpriteComponentList != null)
		{
			for (int index = 0; index < mCardList.SelectedCardSpriteComponentList.Count; index++)
			{
				SetMaterialCard(index, mCardList.SelectedCardSpriteComponentList[index].CardData);
			}
		}

		GameObject cardDataTexts = GameObject.Find("CardDataTexts");
		if (cardDataTexts != null)
		{
			// Each row gets a localized caption, a cached value label through ref and the shared
			// row background; the cost row uses the CostJP caption key rather than Cost.
			setupStatusRow(cardDataTexts, "Level", "LevelHead", uiBundle, ref levelValueLabel);
			setupStatusRow(cardDataTexts, "Attack", "Attack", uiBundle, ref attackValueLabel);
			setupStatusRow(cardDataTexts, "Defense", "Defense", uiBundle, ref defenseValueLabel);
			setupStatusRow(cardDataTexts, "HP", "HP", uiBundle, ref hpValueLabel);
			setupStatusRow(cardDataTexts, "Exp", "Exp", uiBundle, ref expValueLabel);
			setupStatusRow(cardDataTexts, "Cost", "CostJP", uiBundle, ref costValueLabel);
			setupStatusRow(cardDataTexts, "Skill", "SkillLevel", uiBundle, ref skillValueLabel);
		}

		target = GameObject.Find("CardData").transform.FindChild("CardGraphicSprite").gameObject;
		if (target != null)
		{
			limitBreakCardSpriteComponent = target.GetComponentInChildren<CardSprite>();
		}

		if (MaterialCards != null)
		{
			target = MaterialCards.transform.FindChild("Background").gameObject;
			if (target != null)
			{
				setImageSprite(target, uiBundle, ResourceName.CardEnhanceCardSelectCardBackground);
			}
		}

		CardLimitBreakFooter = GameObject.Find("CardLimitBreakFooter");
		if (CardLimitBreakFooter != null)
		{
			Transform footer = CardLimitBreakFooter.transform;

			target = footer.FindChild("Background").gameObject;
			if (target != null)
			{
				setImageSprite(target, uiBundle, ResourceName.FooterBackground);
			}

			target = footer.FindChild("LimitBreakCardButton").gameObject;
			if (target != null)
			{
				setImageSprite(target, uiBundle, ResourceName.UIDialogSButtonYes);
				target = target.transform.FindChild("Text").gameObject;
				if (target != null)
				{
					text = target.GetComponentInChildren<Text>();
					if (text != null)
					{
						text.text = Singleton<MC_CommonText>.getInstance.Get("CardLimitBreak", new string[0]);
					}
				}
			}

			Transform expense = footer.FindChild("Expense");
			if (expense != null)
			{
				target = expense.FindChild("Background").gameObject;
				if (target != null)
				{
					setImageSprite(target, uiBundle, ResourceName.CardEnhanceCardCostFrame);
				}
				target = expense.FindChild("Coin").gameObject;
				if (target != null)
				{
					setImageSprite(target, uiBundle, ResourceName.CardEnhanceCardIconCoin);
					target = expense.FindChild("Value").gameObject;
					if (target != null)
					{
						cardLimitBreakExpenseValueLabel = target.GetComponent<Text>();
					}
				}
			}

			GameObject getExp = footer.FindChild("GetExp").gameObject;
			if (getExp != null)
			{
				target = getExp.transform.FindChild("Background").gameObject;
				if (target != null)
				{
					setImageSprite(target, uiBundle, ResourceName.CardEnhanceCardCostFrame);
				}
				target = getExp.transform.FindChild("Exp").gameObject;
				if (target != null)
				{
					setImageSprite(target, uiBundle, ResourceName.CardEnhanceCardIconEXP);
				}
				target = getExp.transform.FindChild("Value").gameObject;
				if (target != null)
				{
					cardLimitBreakGetExpValueLabel = target.GetComponent<Text>();
				}
			}

			target = footer.FindChild("UntilLevelUp").gameObject;
			if (target != null)
			{
				target = target.transform.FindChild("Value").gameObject;
				if (target != null)
				{
					cardLimitBreakUntilLevelUpValueLabel = target.GetComponent<Text>();
				}
			}

			Transform lvOnExpBar = footer.FindChild("LvOnExpBar");
			if (lvOnExpBar != null)
			{
				target = lvOnExpBar.FindChild("Text").gameObject;
				if (target != null)
				{
					text = target.GetComponentInChildren<Text>();
					if (text != null)
					{
						text.text = Singleton<MC_CommonText>.getInstance.Get("LevelHead", new string[0]);
					}
				}
				target = lvOnExpBar.FindChild("Value").gameObject;
				if (target != null)
				{
					cardLimitBreakLvOnExpBarValueLabel = target.GetComponent<Text>();
				}
			}

			target = footer.FindChild("ExpOnExpBar").gameObject;
			if (target != null)
			{
				GameObject value = target.transform.FindChild("Value").gameObject;
				if (value != null)
				{
					cardLimitBreakExpOnExpBarBaseValueLabel = value.GetComponent<Text>();
				}
			}

			target = footer.FindChild("ExpBar").gameObject;
			if (target != null)
			{
				cardLimitBreakExpSlider = target.GetComponent<Slider>();
				Image foreground = target.transform.FindChild("Fill Area").FindChild("Foreground").GetComponent<Image>();
				if (foreground != null)
				{
					foreground.sprite = loadUiSprite(uiBundle, ResourceName.UIHeaderGaugeExpForeground);
				}
				Image mainBackground = target.transform.FindChild("MainBackground").GetComponent<Image>();
				if (mainBackground != null)
				{
					mainBackground.sprite = loadUiSprite(uiBundle, ResourceName.UIHeaderGaugeExp);
				}
			}

			// Resets the cost and experience values to "0"; these are the same labels that the
			// setFooterLabel call above has just filled.
			foreach (string valueParent in new string[] { "Expense", "GetExp" })
			{
				target = footer.FindChild(valueParent).gameObject;
				if (target == null)
				{
					continue;
				}
				target = target.transform.FindChild("Value").gameObject;
				if (target == null)
				{
					continue;
				}
				text = target.GetComponent<Text>();
				if (text != null)
				{
					text.text = "0";
				}
			}

			// Redraws the target card from the static data so that a rebuilt page shows the card
			// chosen before.
			if (limitBreakCardData != null)
			{
				SetLimitBreakCard(limitBreakCardData);
			}
		}
	}

	private Sprite loadUiSprite(AssetBundle uiBundle, string spriteName)
	{
		return uiBundle.LoadAsset<Sprite>(string.Format("{0}.png", spriteName));
	}

	private void setImageSprite(GameObject target, AssetBundle uiBundle, string spriteName)
	{
		Image image = target.GetComponent<Image>();
		if (image != null)
		{
			image.sprite = loadUiSprite(uiBundle, spriteName);
		}
	}

	private void setupStatusRow(GameObject parent, string rowName, string captionKey, AssetBundle uiBundle, ref Text valueLabel)
	{
		GameObject row = parent.transform.FindChild(rowName).gameObject;
		if (row == null)
		{
			return;
		}
		Text caption = row.transform.FindChild("Text").GetComponent<Text>();
		if (caption != null)
		{
			caption.text = Singleton<MC_CommonText>.getInstance.Get(captionKey, new string[0]);
		}
		valueLabel = row.transform.FindChild("Value").GetComponent<Text>();
		setImageSprite(row, uiBundle, ResourceName.CardEnhanceCardCostDetailBackground);
	}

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

	public void SetLimitBreakCard(UserCard cardData)
	{
		if (cardData == null || limitBreakCardSpriteComponent == null)
		{
			return;
		}
		limitBreakCardSpriteComponent.CardSize = MC_Def.CardSpriteSize.Medium;
		limitBreakCardSpriteComponent.SetCardData(cardData);
		limitBreakCardSpriteComponent.gameObject.GetComponent<MC_Card>().setup(MC_Def.E_CARD_TYPE.CARD_M, int.Parse(cardData.AssetName));
		setlimitBreakCardLevelValue(cardData.Level);
		setlimitBreakCardAttackValue(cardData.Attack);
		setlimitBreakCardDefenseValue(cardData.Defense);
		setlimitBreakCardHpValue(cardData.Hp);
		setlimitBreakCardExpValue(cardData.Exp);
		setlimitBreakCardCostValue(cardData.Cost);
		setlimitBreakCardSkillValue(cardData.SkillLevel);
		setFooterLabel();
	}

	public void SetMaterialCard(int index, UserCard cardData)
	{
		AssetBundle uiBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UiAssetPath);
		Sprite noSelectSprite = loadUiSprite(uiBundle, ResourceName.CardNoSelectBackgroundS);
		if (MaterialCards != null)
		{
			Transform slot = MaterialCards.transform.FindChild("Cards").GetChild(index);
			if (slot != null)
			{
				CardSprite cardSprite = slot.GetComponentInChildren<CardSprite>();
				if (cardSprite != null && cardData != null)
				{
					cardSprite.SetCardData(cardData);
					cardSprite.gameObject.GetComponent<MC_Card>().setup(MC_Def.E_CARD_TYPE.CARD_M, int.Parse(cardData.AssetName));
				}
				else if (cardSprite != null)
				{
					Image image = cardSprite.GetComponent<Image>();
					image.sprite = noSelectSprite;
					image.enabled = true;
					Transform loading = cardSprite.transform.FindChild("Loading");
					if (loading != null)
					{
						Destroy(loading.gameObject);
					}
				}
			}
		}
		setFooterLabel();
	}

	public void ClearMaterialCards()
	{
		if (MaterialCards == null)
		{
			return;
		}
		Transform cards = MaterialCards.transform.FindChild("Cards");
		for (int index = 0; index < cards.childCount; index++)
		{
			Transform slot = cards.GetChild(index);
			if (slot == null)
			{
				continue;
			}
			CardSprite cardSprite = slot.GetComponent<CardSprite>();
			if (cardSprite == null)
			{
				continue;
			}
			cardSprite.SetCardData(null);
			cardSprite.SetNoSelectCardbackground();
			cardSprite.GetComponent<Image>().enabled = true;
			Transform loading = cardSprite.transform.FindChild("Loading");
			if (loading != null)
			{
				Destroy(loading.gameObject);
			}
		}
	}

	private void _updateConnecting()
	{
		ePhase = PageBase.E_PHASE.WAIT;
	}

	private void _updateWait()
	{
	}

	private void OnEndTap(string menuname)
	{
		if (isDestroy)
		{
			return;
		}
		if (gameObject != null)
		{
			Destroy(gameObject);
		}
		GameObject cardList = GameObject.Find("CardList");
		if (cardList != null)
		{
			Destroy(cardList);
		}
	}

	public void onSelectCardTap(GameObject cardSpriteObj)
	{
		GetComponentInParent<Home>().playSe_Button(true);
		mCardList.eCardListType = MC_CardList.CardListType.CardLimitBreakConfirm;
		CardSprite cardSprite = cardSpriteObj.GetComponent<CardSprite>();
		UserCard cardData = cardSprite.CardData;
		if (mCardList == null || !cardSprite.AllowSelect)
		{
			return;
		}
		SetCardData(cardData);
		CardListObj.GetComponent<CardList>().SetActive(false);
		iTween.MoveTo(gameObject, new Vector3(0f, 0f, 0f), 0.2f);
		Init();
	}

	public void onCardTap(GameObject cardSpriteObj)
	{
		if (mCardList == null)
		{
			return;
		}
		GetComponentInParent<Home>().playSe_Button(true);
		mCardList.SelectCardTapEvent(cardSpriteObj.GetComponent<CardSprite>());
		mCardList.SetCardSelectFooterLabel(limitBreakCardData.MixGold);
	}

	public void onCardLongTap(GameObject cardSpriteObj)
	{
		if (mCardList == null)
		{
			return;
		}
		GetComponentInParent<Home>().playSe_Button(true);
		mCardList.ShowCardDetailTapEvent(cardSpriteObj.GetComponent<CardSprite>(), true);
	}

	public void onCardListBackButtonClick()
	{
		GetComponentInParent<Home>().changePage(Home.E_PAGE.CARD_LIMIT);
	}

	public void TurnOnCardLimitBreakFooter()
	{
		CardLimitBreakFooter.SetActive(true);
	}

	public void TurnOffCardLimitBreakFooter()
	{
		CardLimitBreakFooter.SetActive(false);
	}

	public void SetCardLimitBreakUntilLevelUpValue(UserCard cardData)
	{
		if (cardLimitBreakUntilLevelUpValueLabel != null)
		{
			cardLimitBreakUntilLevelUpValueLabel.text = (cardData.LevelEndExp - cardData.Exp).ToString() + Singleton<MC_CommonText>.getInstance.Get("Unit_Exp", new string[0]);
		}
		if (cardLimitBreakExpSlider != null)
		{
			cardLimitBreakExpSlider.value = CalcUiSliderValue(cardData.Exp, cardData.LevelBeginExp, cardData.LevelEndExp);
		}
		if (cardLimitBreakLvOnExpBarValueLabel != null)
		{
			cardLimitBreakLvOnExpBarValueLabel.text = cardData.Level.ToString();
		}
		if (cardLimitBreakExpOnExpBarBaseValueLabel != null)
		{
			cardLimitBreakExpOnExpBarBaseValueLabel.text = GetExpText(cardData);
		}
	}

	public float CalcUiSliderValue(float nowValue, float startValue, float endValue)
	{
		float progress = nowValue - startValue;
		if (progress > 0f)
		{
			progress /= endValue - startValue;
		}
		return progress;
	}

	public string GetExpText(UserCard cardData)
	{
		string expText = string.Empty;
		if (cardData != null)
		{
			if (cardData.Level == cardData.MaxLevel)
			{
				expText = Singleton<MC_CommonText>.getInstance.Get("ExpMax", new string[0]);
			}
			else
			{
				expText = cardData.Exp.ToString() + "/" + cardData.LevelEndExp.ToString();
			}
		}
		return expText;
	}

	public void SetCardLimitBreakExpenseValue(int val)
	{
		if (cardLimitBreakExpenseValueLabel != null)
		{
			cardLimitBreakExpenseValueLabel.text = val.ToString();
		}
	}

	public void SetCardLimitBreakGetExpValue(int val)
	{
		if (cardLimitBreakGetExpValueLabel != null)
		{
			cardLimitBreakGetExpValueLabel.text = val.ToString();
		}
	}

	private void loadResource()
	{
	}

	public static void SetCardData(UserCard cardData)
	{
		limitBreakCardData = cardData;
	}

	public static UserCard GetCardData()
	{
		return limitBreakCardData;
	}

	public void OnBackButtonClick()
	{
		if (!isBackButton)
		{
			isBackButton = true;
			mCardList.ClearSelectedCards();
		}
	}

	public void OnHeaderBackButtonClick()
	{
		CardList cardList = CardListObj.GetComponent<CardList>();
		if (CardListObj.GetComponent<MC_CardList>().eCardListType == MC_CardList.CardListType.CardLimitBreakConfirm)
		{
			cardList.SetActive(true);
			iTween.MoveTo(gameObject, new Vector3(1000f, 0f, 0f), 0.2f);
			mCardList.Initialize();
			mCardList.eSceneId = MC_CardList.E_CARD_SCENE.LIMITBREAK;
			mCardList.eCardListType = MC_CardList.CardListType.CardLimitBreak;
			mCardList.SelectedCardMaxCount = 1;
			mCardList.SelectedDeckId = -1;
			mCardList.IsShowStockCardNumHeader = true;
			mCardList.IsShowCardInfoFooter = true;
			mCardList.IsShowUsedDeckMark = true;
			mCardList.IsShowCardDetailFavoriteButton = true;
			mCardList.DenySelectFavoriteCards = false;
			mCardList.DenySelectUsedDeckCards = false;
			mCardList.IsClearSelectCards = false;
			mCardList.SelectedCardInStrengthen = null;
			cardList.ActiveUserCard = mCardList.GetUserCardList();
			CardListObj.GetComponent<MC_CardSort>().CardSortConditionName = "CardLimitBreak";
			mCardList.Init();
			mCardList.CreateActiveCardComponent(cardList.ActiveUserCard, 50);
			StartCoroutine(mCardList.setup());
		}
		else
		{
			mCardList.eCardListType = MC_CardList.CardListType.CardLimitBreak;
			cardList.SetActive(true);
			iTween.MoveTo(gameObject, new Vector3(1000f, 0f, 0f), 0.2f);
		}
	}

	private void onCardDetailBackButtonClick()
	{
		GetComponentInParent<Home>().changePage(Home.E_PAGE.CARD_LIMIT);
	}

	private void resultCardLimitBreak()
	{
		L_CARD updatedCardRecord = Singleton<MC_GameData>.getInstance.cL_Card;
		UserCard updatedCard = new UserCard(updatedCardRecord);
		mCardList.ClearSelectedCards();
		ClearMaterialCards();
		if (CardLimitBreakResultObj == null)
		{
			CardLimitBreakResultObj = Instantiate(Resources.Load<GameObject>(prefabCardLimitBreakResult));
			CardLimitBreakResultObj.transform.SetParent(GameObject.Find("UI_Canvas").transform);
			CardLimitBreakResultObj.transform.localScale = Vector3.one;
		}
		iTween.MoveTo(gameObject, new Vector3(1000f, 0f, 0f), 0.2f);
		// The success value held in MC_GameMaster is cast to CardEnhanceResultType to choose which
		// result the panel shows.
		CardLimitBreakResultObj.GetComponent<CardLimitBreakResult>().ShowCardStrengthenResult(limitBreakCardData, updatedCard, (CardEnhanceResultType)Singleton<MC_GameMaster>.getInstance.nUserCardSuccess, CardStrengthenResultMode.LimitBreak);
		limitBreakCardData = updatedCard;
	}

	private void cardLimitBreak(List<int> val)
	{
		LimitBreakUserCardAPI api = new LimitBreakUserCardAPI(limitBreakCardData.Id, val, _onLimitBreakUserCardAPI);
		Singleton<MC_ApiMng>.getInstance.createApi("LimitBreakUserCardAPI", api);
		Singleton<MC_ApiMng>.getInstance.request("LimitBreakUserCardAPI");
	}

	public void OnCardLimitBreakFooterOkButtonClick()
	{
		mCardList.eCardListType = MC_CardList.CardListType.CardLimitBreakConfirm;
		MC_CommonText commonText = Singleton<MC_CommonText>.getInstance;
		Dictionary<string, string> buttons = new Dictionary<string, string>();
		if (mCardList.SelectedCardSpriteComponentList.Count < 1)
		{
			buttons.Add(MC_WindowMng.KEY_R_BTN, commonText.Get("Close", new string[0]));
			_createErrorDialog("Message_NoSelectCard", 0, string.Empty, commonText.Get("Message_NoSelectCard", new string[0]), MC_WindowMng.E_BTN_TYPE.ONE, buttons);
			return;
		}
		// Cost is the target's MixGold times the number of materials; for example, 500 × 3 = 1500,
		// which is compared with the GOLD of the first locally stored status row.
		int expense = limitBreakCardData.MixGold * mCardList.SelectedCardSpriteComponentList.Count;
		List<U_STATUS> status = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>((Dictionary<string, object>)null, MC_LocalData.E_CONDITION.AND);
		if (expense > status[0].GOLD)
		{
			buttons.Add(MC_WindowMng.KEY_R_BTN, commonText.Get("Close", new string[0]));
			_createErrorDialog("Message_OverBudget", 0, string.Empty, commonText.Get("Message_OverBudget", new string[0]), MC_WindowMng.E_BTN_TYPE.ONE, buttons);
			return;
		}
		List<int> materialIds = new List<int>();
		bool hasRareMaterial = false;
		foreach (CardSprite cardSprite in mCardList.SelectedCardSpriteComponentList)
		{
			materialIds.Add(cardSprite.CardData.Id);
			// A material of rarity 3 or above switches to the rarity-warning confirm dialog; the
			// materialIds gathered here are not what gets sent, because onWindowClick gathers them
			// again.
			if ((int)cardSprite.CardData.Rarity >= 3)
			{
				hasRareMaterial = true;
			}
		}
		buttons.Add(MC_WindowMng.KEY_L_BTN, commonText.Get("No", new string[0]));
		buttons.Add(MC_WindowMng.KEY_R_BTN, commonText.Get("Yes", new string[0]));
		if (hasRareMaterial)
		{
			_createErrorDialog("Message_CommonConfirmRarity", 0, commonText.Get("Message_CommonConfirmRarity", new string[0]), commonText.Get("Message_ConfirmChechkRarity", new string[0]), MC_WindowMng.E_BTN_TYPE.TWO, buttons);
			return;
		}
		_createErrorDialog("Message_CommonConfirm", 0, commonText.Get("Message_CommonConfirm", new string[0]), commonText.Get("Message_ConfirmCardLimitBreak", new string[0]), MC_WindowMng.E_BTN_TYPE.TWO, buttons);
	}

	private void onCardSelectFooterOkButtonClick()
	{
		mCardList.eCardListType = MC_CardList.CardListType.CardLimitBreakConfirm;
		CardListObj.GetComponent<CardList>().SetActive(false);
		iTween.MoveTo(gameObject, new Vector3(0f, 0f, 0f), 0.2f);
		Init();
	}

	private void onCardSelectFooterClearButtonClick()
	{
		mCardList.ClearSelectedCards();
	}

	private void setEnableCardList()
	{
		iTween.MoveTo(gameObject, new Vector3(1000f, 0f, 0f), 0.2f);
		CardListObj.GetComponent<CardList>().SetActive(true);
		mCardList.IsShowStockCardNumHeader = true;
		mCardList.IsShowCardInfoFooter = false;
		mCardList.IsShowCardSelectFooter = true;
		mCardList.IsShowUsedDeckMark = true;
		mCardList.DenySelectFavoriteCards = true;
		mCardList.DenySelectUsedDeckCards = true;
		mCardList.IsClearSelectCards = false;
		mCardList.IsGrayOutCardToSelectLimit = true;
		mCardList.eSceneId = MC_CardList.E_CARD_SCENE.LIMITBREAK_SELECT;
		mCardList.eCardListType = MC_CardList.CardListType.CardLimitBreakSelect;
		mCardList.SelectedCardInStrengthen = limitBreakCardData;
		mCardList.SelectedCardMaxCount = selectCardMax - limitBreakCardData.LimitBreakCount;
		mCardList.ActiveUserCard = mCardList.GetUserLimitBreakTargetCardList(limitBreakCardData.Id, limitBreakCardData.CardId, limitBreakCardData.Rarity);
		mCardList.Init();
		// Clears the component list and destroys the old sprites under CardTable before creating
		// one component per candidate, so no stale cards stay in the table; the table is also
		// moved back to its top.
		mCardList.CardSpriteComponentList.Clear();
		GameObject cardTable = GameObject.Find("CardTable");
		foreach (CardSprite cardSprite in cardTable.GetComponentsInChildren<CardSprite>())
		{
			Destroy(cardSprite.gameObject);
		}
		cardTable.transform.localPosition = Vector3.zero;
		mCardList.CreateActiveCardComponent(mCardList.ActiveUserCard, mCardList.ActiveUserCard.Count);
		StartCoroutine(mCardList.setup());
	}

	private void setFooterLabel()
	{
		int expense = limitBreakCardData.MixGold * mCardList.SelectedCardSpriteComponentList.Count;
		SetCardLimitBreakExpenseValue(expense);
		mCardList.SetCardSelectExpenseValue(expense);
		SetCardLimitBreakUntilLevelUpValue(limitBreakCardData);
		int mixExp = mCardList.CalcMixExp(limitBreakCardData, mCardList.SelectedCardSpriteComponentList);
		SetCardLimitBreakGetExpValue(mixExp);
		mCardList.SetCardSelectGetExpValue(mixExp);
	}

	private void onLimitBreakCardLongTap(GameObject obj)
	{
		UserCard cardData = obj.GetComponent<CardSprite>().CardData;
		if (cardData == null)
		{
			return;
		}
		GetComponentInParent<Home>().playSe_Button(true);
		SetActive(false);
		if (CardDetailObj == null)
		{
			CardDetailObj = Instantiate(Resources.Load<GameObject>(prefabCardDetail));
			CardDetailObj.transform.SetParent(GameObject.Find("UI_Canvas").transform);
			CardDetailObj.transform.localScale = Vector3.one;
		}
		CardDetailObj.SetActive(true);
		CardDetail cardDetail = CardDetailObj.GetComponent<CardDetail>();
		cardDetail.eCardListType = mCardList.eCardListType;
		cardDetail.ShowCardDetail(cardData, true);
	}

	private void onShortTap(GameObject obj)
	{
		CardSprite cardSprite = obj.GetComponent<CardSprite>();
		cardSprite.onClick.RemoveAllListeners();
		cardSprite.onClick.AddListener(() => onMaterialCardTap(obj));
	}

	private void onLongTap(GameObject obj)
	{
		LongPress longPress = obj.GetComponent<LongPress>();
		longPress.onLongPress.RemoveAllListeners();
		longPress.onLongPress.AddListener(() => onLimitBreakCardLongTap(obj));
	}

	private void onMaterialCardTap(GameObject obj)
	{
		GetComponentInParent<Home>().playSe_Button(true);
		mCardList.eCardListType = MC_CardList.CardListType.CardLimitBreakSelect;
		setEnableCardList();
	}

	private void onMaterialCardLongTap(GameObject obj)
	{
		UserCard cardData = obj.GetComponent<CardSprite>().CardData;
		if (cardData != null)
		{
			CardDetail cardDetail = CardDetailObj.GetComponent<CardDetail>();
			cardDetail.eCardListType = mCardList.eCardListType;
			cardDetail.ShowCardDetail(cardData, true);
		}
	}

	private void setlimitBreakCardLevelValue(int val)
	{
		levelValueLabel.text = val.ToString();
	}

	private void setlimitBreakCardAttackValue(int val)
	{
		attackValueLabel.text = val.ToString();
	}

	private void setlimitBreakCardDefenseValue(int val)
	{
		defenseValueLabel.text = val.ToString();
	}

	private void setlimitBreakCardHpValue(int val)
	{
		hpValueLabel.text = val.ToString();
	}

	private void setlimitBreakCardExpValue(int val)
	{
		expValueLabel.text = val.ToString();
	}

	private void setlimitBreakCardCostValue(int val)
	{
		costValueLabel.text = val.ToString();
	}

	private void setlimitBreakCardSkillValue(int val)
	{
		skillValueLabel.text = val.ToString();
	}

	private void _createErrorDialog(string name, int eErrorDetail, string title, string message, MC_WindowMng.E_BTN_TYPE type, Dictionary<string, string> _buttondic)
	{
		Dictionary<string, string> windowParams = new Dictionary<string, string>();
		windowParams.Add(MC_WindowMng.KEY_TITLE, title);
		windowParams.Add(MC_WindowMng.KEY_MESSAGE, message);
		if (_buttondic != null)
		{
			foreach (string key in _buttondic.Keys)
			{
				windowParams.Add(key, _buttondic[key]);
			}
		}
		Singleton<MC_WindowMng>.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, name, windowParams, type, 0f, onWindowClick, onWindowClick, onWindowClick, onWindowClick);
	}

	public void onWindowClick(GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType)
	{
		List<int> materialIds = new List<int>();
		switch (go.name)
		{
		case "Win_Error":
		case "Message_NoSelectCard":
		case "Message_OverBudget":
			Singleton<MC_WindowMng>.getInstance.closeWindow(0);
			break;
		case "Message_CommonConfirm":
		case "Message_CommonConfirmRarity":
			Singleton<MC_WindowMng>.getInstance.closeWindow(0);
			if (eBtnType == MC_WindowMng.E_BTN_TYPE.ONE)
			{
				foreach (CardSprite cardSprite in mCardList.SelectedCardSpriteComponentList)
				{
					materialIds.Add(cardSprite.CardData.Id);
				}
				cardLimitBreak(materialIds);
			}
			break;
		}
	}

	private void _onLimitBreakUserCardAPI(bool bConnect)
	{
		if (!bConnect)
		{
			return;
		}
		GetUserTableAPI api = new GetUserTableAPI("L_CARD", _onGetUserTableAPI);
		Singleton<MC_ApiMng>.getInstance.createApi("GetUserTableAPI", api);
		Singleton<MC_ApiMng>.getInstance.request("GetUserTableAPI");
	}

	private void _onGetUserTableAPI(bool bConnect)
	{
		if (!bConnect)
		{
			return;
		}
		GetComponentInParent<Home>().UpdateUserStatus();
		resultCardLimitBreak();
	}

	/// <summary>
	/// Sprite names in the uiparts bundle, resolved by loadUiSprite with ".png" appended.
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
}
