/*
 * Runs the card-selling flow for a card list screen. Init finds the list and the confirmation
 * dialog, fills the dialog's sprites and texts, and hooks the list's sell footer button to
 * onCardSellFooterButtonClick. That handler totals the selected cards' prices into sellPrice. If
 * any card is SR or higher it first asks for confirmation, then opens the dialog with up to 20
 * thumbnails. SellCard sends SellCardAPI; its callback requests the L_CARD user table, then
 * resultSellCard picks a message from the game master's card status. Closing that message rebuilds
 * the list in sell mode. Init must run first, because every other method reads the objects it
 * assigns.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// カードの売却
/// </summary>
public class MC_CardSell : MonoBehaviour
{
    /// <summary>
    /// Sprite base names inside the UI bundle; every load appends ".png" to them.
    /// </summary>
    private struct ResourceName
    {
        public const string UIDialogLBackground = "_UI_Dialog_L_Background";
        public const string ButtonYes = "_UI_Dialog_Button_Yes";
        public const string ButtonNo = "_UI_Dialog_Button_No";
        public const string UICardShadowS = "_UI_CardShadow_S";
    }

    private const string UIAssetPath = "uiparts";

    private const string MessageCommonConfirm = "Message_CommonConfirm";
    private const string MessageConfirmSellCard = "Message_ConfirmSellCard";
    private const string Cancel = "Cancel";
    private const string OK = "OK";

    /// <summary>
    /// Serves both as the number of thumbnail slots filled in showCardDialog and as the selection
    /// cap set whenever the list is rebuilt.
    /// </summary>
    private const int CARD_SELL_LIMIT_NUM = 20;

    private GameObject CardListObj;

    private GameObject CardSellDialogObj;
    private GameObject ConfirmDialogObj;

    private MC_CardList mCardList;
    /// <summary>
    /// Total from the last footer click, kept so the rarity confirmation path and the success
    /// message can reuse it after the click handler returns.
    /// </summary>
    private int sellPrice;

    /// <summary>
    /// Values compared against MC_GameMaster.nCardStatus in resultSellCard; any other value is
    /// shown as a sell error with its number.
    /// </summary>
    private const int CardSellSuccessApiResponse = 0;
    private const int GPOverErrorApiResponse = 100;

    // Use this for initialization
    public void Init()
    {
        // Needs a scene object named CardList carrying MC_CardList; if Find returns null the next
        // line throws NullReferenceException.
        CardListObj = GameObject.Find("CardList");
        mCardList = CardListObj.GetComponent<MC_CardList>();

        AssetBundle ab = null;
        Sprite sp = null;
        {
            // The one UI bundle handle used for all four sprites loaded below.
            ab = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);
        }
        sellPrice = 0;
        // Plain assignment, so this replaces any handler the list already held rather than adding
        // to it.
        mCardList.OnCardSellButtonClickAction = onCardSellFooterButtonClick;

        CardSellDialogObj = GameObject.Find("CardSellConfirmDialog");
        ConfirmDialogObj = CardSellDialogObj.transform.FindChild("ConfirmDialog").gameObject;

        GameObject dialogResImage = null;

        if (ConfirmDialogObj != null)
        {
            var confirm = ConfirmDialogObj.GetComponent<Image>();
            if (confirm != null)
            {
                sp = ab.LoadAsset<Sprite>(string.Format("{0}.png",ResourceName.UIDialogLBackground));
                confirm.sprite = sp;
            }
        }

        dialogResImage = ConfirmDialogObj.transform.FindChild("DialogTitle").gameObject;
        if (dialogResImage != null)
        {
            Text text = dialogResImage.GetComponent<Text>();
            if (text != null)
            {
                text.text = Singleton<MC_CommonText>.getInstance.Get(MessageCommonConfirm);
            }
        }

        dialogResImage = ConfirmDialogObj.transform.FindChild("DialogMessage").gameObject;
        if (dialogResImage != null)
        {
            Text text = dialogResImage.GetComponent<Text>();
            if (text != null)
            {
                // Placeholder text only; showCardDialog overwrites it with the same message
                // formatted with the gold total each time the dialog opens.
                text.text = Singleton<MC_CommonText>.getInstance.Get(MessageConfirmSellCard);
            }
        }

        dialogResImage = ConfirmDialogObj.transform.FindChild("Button01Cancel").gameObject;
        if (dialogResImage != null)
        {
            Image image = dialogResImage.GetComponent<Image>();

            if (image != null)
            {
                sp = ab.LoadAsset<Sprite>(string.Format("{0}.png",ResourceName.ButtonNo));
                image.sprite = sp;
            }

            Text text = dialogResImage.transform.FindChild("Text").GetComponent<Text>();
            if (text != null)
            {
                text.text = Singleton<MC_CommonText>.getInstance.Get(Cancel);
            }
        }

        dialogResImage = ConfirmDialogObj.transform.FindChild("Button02OK").gameObject;
        if (dialogResImage != null)
        {
            Image image = dialogResImage.GetComponent<Image>();

            if (image != null)
            {
                sp = ab.LoadAsset<Sprite>(string.Format("{0}.png",ResourceName.ButtonYes));
                image.sprite = sp;
            }

            Text text = dialogResImage.transform.FindChild("Text").GetComponent<Text>();
            if (text != null)
            {
                text.text = Singleton<MC_CommonText>.getInstance.Get(OK);
            }
        }

        // Dialog stays hidden until showCardDialog activates it.
        CardSellDialogObj.SetActive(!true);
    }

    // Use this for initialization
    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void OnDestroy()
    {
    }

    private void LateUpdate()
    {
    }

    private void onCardSellFooterButtonClick()
    {
        Dictionary<string, string> buttondic = new Dictionary<string, string>();

        //選択がなかった場合、警告する
        if (mCardList.SelectedCardSpriteComponentList.Count < 1)
        {
            // With nothing selected, a one-button window named Message_NoSelectCard is shown with
            // an empty title, and onWindowClick just closes it.
            buttondic.Add(MC_WindowMng.KEY_C_BTN, Singleton<MC_CommonText>.getInstance.Get("Close"));
            _createErrorDialog("Message_NoSelectCard", 0, string.Empty, Singleton<MC_CommonText>.getInstance.Get("Message_NoSelectCard"), MC_WindowMng.E_BTN_TYPE.ONE, buttondic);
        }
        else
        {
            int getGold = 0;

            // Example: three selected cards priced 100, 200 and 300 give getGold = 600, stored in
            // sellPrice below.
            foreach (CardSprite cardSprite in mCardList.SelectedCardSpriteComponentList)
            {
                //売値の計算
                getGold += cardSprite.CardData.SellPrice;
            }

            sellPrice = getGold;
            List<int> cardIdList = new List<int>();
            // Becomes true if even one selected card's rarity is SR or higher.
            bool bRare = false;
            foreach (CardSprite cardSp in mCardList.SelectedCardSpriteComponentList)
            {
                cardIdList.Add(cardSp.CardData.Id);
                if (cardSp.CardData.Rarity >= CARD.RARITY.SR)
                {
                    bRare = true;
                }
            }

			// リアリティカードがあれば売却注意勧告
			if(bRare){
				// Two-button warning window named MessageCommonConfirm; onWindowClick closes it
				// and opens the sell dialog only when called with E_BTN_TYPE.ONE.
				buttondic.Add(MC_WindowMng.KEY_L_BTN, Singleton<MC_CommonText>.getInstance.Get("No"));
				buttondic.Add(MC_WindowMng.KEY_R_BTN, Singleton<MC_CommonText>.getInstance.Get("Yes"));
				_createErrorDialog(
					MessageCommonConfirm, 0, Singleton<MC_CommonText>.getInstance.Get(MessageCommonConfirm),
					Singleton<MC_CommonText>.getInstance.Get("Message_ConfirmChechkRarity"),
					MC_WindowMng.E_BTN_TYPE.TWO, buttondic);
			}
			else{
            	// No rare card, so the confirmation dialog opens directly with the total as text.
            	showCardDialog(sellPrice.ToString());    // インベントリのカード縮小表示
			}
        }
    }

    /// <summary>
    /// Called only after the user table has been refreshed; hides the dialog and clears the
    /// selection before reporting, so the list no longer holds the sold cards.
    /// </summary>
    private void resultSellCard()
    {
        HideCardDialog();
        mCardList.ClearSelectedCards();

		string errTitle = string.Empty;
		string errMessage = string.Empty;

		// Each title set here is also the window name that onWindowClick matches to rebuild the
		// list after the message is closed.
		switch (Singleton<MC_GameMaster>.getInstance.nCardStatus) {
		case CardSellSuccessApiResponse:
			errTitle = "Message_SellCard";
			errMessage = Singleton<MC_CommonText>.getInstance.Get("Message_SellCard", sellPrice.ToString());
			break;
		case GPOverErrorApiResponse:
			// 所持金上限到達
			errTitle = "Message_LimitOver_GiveToPresentBox";
			errMessage = Singleton<MC_CommonText>.getInstance.Get("Message_LimitOver_GiveToPresentBox",Singleton<MC_CommonText>.getInstance.Get("Gold"));
			break;
		default:
			errTitle = "Message_Card_SellCardError";
			// Example: a status of 5 is formatted into the error message as "5".
			errMessage = Singleton<MC_CommonText>.getInstance.Get("Message_Card_SellCardError",Singleton<MC_GameMaster>.getInstance.nCardStatus.ToString());
			break;
		}

		Dictionary<string, string> buttondic = new Dictionary<string, string>();
		buttondic.Add(MC_WindowMng.KEY_C_BTN, Singleton<MC_CommonText>.getInstance.Get("Close"));
		_createErrorDialog (errTitle, 0, string.Empty, errMessage, MC_WindowMng.E_BTN_TYPE.ONE, buttondic);
    }

    /// <summary>
    /// Sends the selected card ids in selection order; the request is registered under the name
    /// "SellCardAPI" and then requested by that name, with _onSellCardAPI as the callback.
    /// </summary>
    public void SellCard()
    {
        List<int> selectedCards = new List<int>();

        foreach (CardSprite cardSp in mCardList.SelectedCardSpriteComponentList)
        {
            selectedCards.Add(cardSp.CardData.Id);
        }

        SellCardAPI SellCardAPI = new SellCardAPI(selectedCards, _onSellCardAPI);
        Singleton<MC_ApiMng>.getInstance.createApi("SellCardAPI", SellCardAPI);
        Singleton<MC_ApiMng>.getInstance.request("SellCardAPI");
    }
    // カード売却の確認確認ダイアログを閉じる
    public void HideCardDialog()
    {
        // Only deactivates the dialog; thumbnails and message text stay as they were until the
        // next showCardDialog.
        CardSellDialogObj.SetActive(!true);
    }

    // 「カード売却の確認」のダイアログを開く(ゴールドと売却するカードを渡す)
    private void showCardDialog(string gold)
    {
        CardSellDialogObj.SetActive(true);
        // Activates this component's own object as well, since the dialog can be reached while it
        // is inactive.
        gameObject.SetActive(true);     // カードの売却確認ボックスがDisactiveになっている場合があるため、再度アクティブにする

        GameObject dialogResImage = ConfirmDialogObj.transform.FindChild("DialogMessage").gameObject;
        if (dialogResImage != null)
        {
            Text text = dialogResImage.GetComponent<Text>();
            if (text != null)
            {
                text.text = Singleton<MC_CommonText>.getInstance.Get(MessageConfirmSellCard, gold);
            }
        }

        // サムネイルの設置場所を取得
        GameObject ThumbnailList = ConfirmDialogObj.transform.FindChild("Scroll View").transform.FindChild("GridforThumbnails").gameObject;
        // The UI bundle is fetched again here rather than kept from Init.
        AssetBundle UIAB = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);

        // 空のサムネイルを表示するためのスプライト
        Sprite EmptySprite = UIAB.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.UICardShadowS));

        // Slot names are built with two-digit padding: i = 0 gives "Thumbnail01" and i = 19 gives
        // "Thumbnail20". Slots past the number of selected cards get the empty shadow sprite, so
        // leftovers from an earlier, larger selection are overwritten.
        for (int i = 0; i < CARD_SELL_LIMIT_NUM; i++)
        {
            int thumbnailIdx = i + 1;
            string thumbnailName = "Thumbnail" + thumbnailIdx.ToString("D2");
            dialogResImage = ThumbnailList.transform.FindChild(thumbnailName).gameObject;
            if (dialogResImage != null)
            {
                var thumbnailImage = dialogResImage.GetComponent<Image>();
                if (thumbnailImage != null)
                {
                    var cardList = mCardList.SelectedCardSpriteComponentList;
                    if (cardList.Count > i && cardList[i] != null)
                    {
                        UserCard card = cardList[i].CardData;
                        var cardSprite = dialogResImage.GetComponent<CardSprite>();

                        // サムネイル画像の取得
                        var ab = Singleton<AssetBundleMng>.getInstance.getAssetBundle((card.AssetPath + "_S").ToLower());
                        if (ab != null)
                        {
                            // AssetName is parsed as an integer, so leading zeros drop out ("007"
                            // loads "7.png"), and a non-numeric name throws FormatException.
                            Sprite path = ab.LoadAsset<Sprite>(string.Format("{0}.png",int.Parse(card.AssetName)));

                            cardSprite.GetComponent<Image>().sprite = path;
                            cardSprite.GetComponent<Image>().enabled = true;
                            // The Loading placeholder is destroyed once a real sprite is in place.
                            if (cardSprite.transform.FindChild("Loading") != null)
                                UnityEngine.MonoBehaviour.Destroy(cardSprite.transform.FindChild("Loading").gameObject);
                        }
                        else
                        {

                            // When the bundle is not loaded, the thumbnail is handed to
                            // MC_Card.setup as a small card with the numeric asset name.
                            cardSprite.GetComponent<MC_Card>().setup(MC_Def.E_CARD_TYPE.CARD_S, int.Parse(card.AssetName));
                        }
                    }
                    else
                    {
                        // 空のサムネイル画像表示
                        var cardSprite = dialogResImage.GetComponent<CardSprite>();

                        // Empty slots still get the Image enabled, so the shadow sprite is
                        // visible.
                        cardSprite.GetComponent<Image>().sprite = EmptySprite;
                        cardSprite.GetComponent<Image>().enabled = true;
                        // サムネイル上のLoading文字削除
                        if (cardSprite.transform.FindChild("Loading") != null)
                            UnityEngine.MonoBehaviour.Destroy (cardSprite.transform.FindChild("Loading").gameObject);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Plays the button sound through the parent Home, toggles the tapped card in the MC_CardList
    /// on this same object, then refreshes the footer label to match the new selection.
    /// </summary>
    public void onCardTap(GameObject cardSpriteComponent)
    {
        var home = GetComponentInParent<Home>();
        home.GetComponent<Home>().playSe_Button(true);

        gameObject.GetComponent<MC_CardList>().SelectCardTapEvent(cardSpriteComponent.GetComponent<CardSprite>());
        gameObject.GetComponent<MC_CardList>().SetCardSellFooterLabel();
    }

    /// <summary>
    /// エラー発生させる
    /// </summary>
    private void _createErrorDialog(string name, int eErrorDetail, string title, string message, MC_WindowMng.E_BTN_TYPE type, Dictionary<string, string> _buttondic)
    {
        // Builds the window's parameter map: title and message first, then each button label.
        // Dictionary.Add throws ArgumentException if a button key repeats a key already present.
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add(MC_WindowMng.KEY_TITLE, title);
        dic.Add(MC_WindowMng.KEY_MESSAGE, message);

        // ボタン分追加
        if (_buttondic != null)
        {
            foreach (string strKey in _buttondic.Keys)
            {
                dic.Add(strKey, _buttondic[strKey]);
            }
        }

        // The window name passed here comes back as go.name in onWindowClick; all four click
        // callbacks route to that one method.
        Singleton<MC_WindowMng>.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, name, dic, type, 0f, onWindowClick, onWindowClick, onWindowClick, onWindowClick);
    }

    public void onWindowClick(GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType)
    {
        // Dispatches on the window name that _createErrorDialog was given.
        switch (go.name)
        {
            #region 未選択
            case "Message_NoSelectCard":
                Singleton<MC_WindowMng>.getInstance.closeWindow(0);
                break;
            #endregion

            #region 再確認エラー
            case MessageCommonConfirm:
                {
                    Singleton<MC_WindowMng>.getInstance.closeWindow(0);
                    if (eBtnType == MC_WindowMng.E_BTN_TYPE.ONE)
                    {
                        showCardDialog(sellPrice.ToString());    // インベントリのカード縮小表示
					}
                }
                break;
            #endregion

            #region 売却確認
            case "Message_SellCard":
                {
                    Singleton<MC_WindowMng>.getInstance.closeWindow(0);
                    // Rebuilds the list in sell mode: reset, set the sell-screen flags and cap,
                    // choose the CardSell sort, load the user's cards, Init, create the card
                    // components, then start the setup coroutine. The next two cases repeat these
                    // steps exactly.
                    mCardList.Initialize();

                    mCardList.eSceneId = MC_CardList.E_CARD_SCENE.SELL;
                    mCardList.eCardListType = MC_CardList.CardListType.CardSell;
                    // -1 means no deck is selected in sell mode.
                    mCardList.SelectedDeckId = -1;
                    mCardList.IsClearSelectCards = false;
                    mCardList.IsShowStockCardNumHeader = true;
                    mCardList.IsShowCardSellFooter = true;
                    mCardList.IsGrayOutCardToSelectLimit = true;
                    mCardList.DenySelectFavoriteCards = true;
                    mCardList.IsShowUsedDeckMark = true;
                    mCardList.DenySelectUsedDeckCards = true;
                    mCardList.ListType = "CardSell";
                    // Keeps the selection cap equal to the number of thumbnail slots in the
                    // confirmation dialog.
                    mCardList.SelectedCardMaxCount = CARD_SELL_LIMIT_NUM;

                    CardListObj.GetComponent<MC_CardSort>().CardSortConditionName = "CardSell";
                    CardListObj.GetComponent<CardList>().ActiveUserCard = mCardList.GetUserCardList();

                    mCardList.Init();

                    // The 50 is passed through to MC_CardList as it stands.
                    mCardList.CreateActiveCardComponent(CardListObj.GetComponent<CardList>().ActiveUserCard, 50);
                    StartCoroutine(mCardList.setup());
                }
                break;
            #endregion
			#region 所持金上限到達
			// Reached after the gold-limit message; rebuilds the list the same way as a successful
			// sale.
			case "Message_LimitOver_GiveToPresentBox":
			{
				Singleton<MC_WindowMng>.getInstance.closeWindow(0);
				mCardList.Initialize();

				mCardList.eSceneId = MC_CardList.E_CARD_SCENE.SELL;
				mCardList.eCardListType = MC_CardList.CardListType.CardSell;
				mCardList.SelectedDeckId = -1;
				mCardList.IsClearSelectCards = false;
				mCardList.IsShowStockCardNumHeader = true;
				mCardList.IsShowCardSellFooter = true;
				mCardList.IsGrayOutCardToSelectLimit = true;
				mCardList.DenySelectFavoriteCards = true;
				mCardList.IsShowUsedDeckMark = true;
				mCardList.DenySelectUsedDeckCards = true;
				mCardList.ListType = "CardSell";
				mCardList.SelectedCardMaxCount = CARD_SELL_LIMIT_NUM;

				CardListObj.GetComponent<MC_CardSort>().CardSortConditionName = "CardSell";
				CardListObj.GetComponent<CardList>().ActiveUserCard = mCardList.GetUserCardList();

				mCardList.Init();

				mCardList.CreateActiveCardComponent(CardListObj.GetComponent<CardList>().ActiveUserCard, 50);
				StartCoroutine(mCardList.setup());
				break;
			}
			#endregion
			#region 売却失敗メッセージ
			// Reached after a sell-error message; the list is rebuilt the same way so the screen
			// reflects the server's card table.
			case "Message_Card_SellCardError":
			{
				Singleton<MC_WindowMng>.getInstance.closeWindow(0);
				mCardList.Initialize();

				mCardList.eSceneId = MC_CardList.E_CARD_SCENE.SELL;
				mCardList.eCardListType = MC_CardList.CardListType.CardSell;
				mCardList.SelectedDeckId = -1;
				mCardList.IsClearSelectCards = false;
				mCardList.IsShowStockCardNumHeader = true;
				mCardList.IsShowCardSellFooter = true;
				mCardList.IsGrayOutCardToSelectLimit = true;
				mCardList.DenySelectFavoriteCards = true;
				mCardList.IsShowUsedDeckMark = true;
				mCardList.DenySelectUsedDeckCards = true;
				mCardList.ListType = "CardSell";
				mCardList.SelectedCardMaxCount = CARD_SELL_LIMIT_NUM;

				CardListObj.GetComponent<MC_CardSort>().CardSortConditionName = "CardSell";
				CardListObj.GetComponent<CardList>().ActiveUserCard = mCardList.GetUserCardList();

				mCardList.Init();

				mCardList.CreateActiveCardComponent(CardListObj.GetComponent<CardList>().ActiveUserCard, 50);
				StartCoroutine(mCardList.setup());
				break;
			}
			#endregion

            default:
            break;
        }
    }

    /// <summary>
    /// On a failed connection it only logs and returns, leaving the dialog and the selection as
    /// they were. On success it logs the result code and requests the L_CARD user table, so the
    /// card data is fresh before the result is shown.
    /// </summary>
    public void _onSellCardAPI(bool bConnect)
    {

        if (!bConnect)
        {
            Debug.Log("_onSellCardAPI Error");
            return;
        }

        Debug.Log("_onSellCardAPI Success" + Singleton<MC_GameData>.getInstance.cResult.CODE);

        // GetUserTableAPIコール
        GetUserTableAPI GetUserTableAPI = new GetUserTableAPI("L_CARD", _onGetUserTableAPI);
        Singleton<MC_ApiMng>.getInstance.createApi("GetUserTableAPI", GetUserTableAPI);
        Singleton<MC_ApiMng>.getInstance.request("GetUserTableAPI");

    }

    private void _onGetUserTableAPI(bool bConnect)
    {
        // Same early return on failure: no status update and no result message.
        if (!bConnect)
        {
            Debug.Log("_onGetUserTableAPI Error");
            return;
        }

        Debug.Log("_onGetUserTableAPI Success " + Singleton<MC_GameData>.getInstance.cResult.CODE);

        // Requires a scene object named Home with a Home component.
        Home _home = GameObject.Find("Home").GetComponent<Home>();
        _home.UpdateUserStatus();

        // Runs last, after the home status update, so the message and list rebuild follow the
        // refreshed data.
        resultSellCard();
    }
}
