/*
 * Card menu page built on PageBase. Start sets the friend target mode to List, hooks the footer
 * tap callback, gives the navigation bar sprites from the uiparts bundle, and registers and hides
 * every MC_DrawStyle part under keyName. It then starts a coroutine that fills the button labels
 * one frame later. Update drives the inherited phase. The card list buttons reuse an active object
 * named CardList when one exists, otherwise instantiate its prefab. They then configure its
 * MC_CardList, CardList and MC_CardSort components for the chosen mode, move to ACT_OUT and turn
 * the footer popup on. _loadImage counts finished downloads against requestCount.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class CardMenu : PageBase
{
	/// <summary>
	/// Taken from the parent chain in Start. Every handler uses it for the button sound, and back
	/// and the box expansion also use it to change pages.
	/// </summary>
	Home								cHome;		//!< ホームシーンクラス

    Footer cFooter;

	/// <summary>
	/// Raised by one in _loadImage for each non-null bundle. Neither counter is reset anywhere in
	/// this class, and both are public.
	/// </summary>
	public int							downloadCount;			//!< カード画像のダウンロード数
	/// <summary>
	/// Expected total for downloadCount. With requestCount 3 the connect icon hides on the third
	/// counted load; with 0 it hides on the first.
	/// </summary>
	public int							requestCount;			//!< カード画像のリクエスト数	

	// Use this for initialization
	void Start ()
	{
        // Set before anything else in Start. It is singleton state on MC_GameMaster, so the value
        // outlives this page.
        MC_GameMaster.getInstance.TargetMode = FriendMode.List;

        cHome = GetComponentInParent<Home>();

        cFooter = GameObject.Find("Footer").GetComponent<Footer>();
        // Replaces the footer's single onEndTap delegate, so footer taps now end this page instead
        // of whichever page set it before.
        cFooter.onEndTap = OnEndTap;

	    GameObject objNavigationBar = transform.FindChild("NavigationBar").gameObject;
        // The null checks below leave an object's existing image untouched when its sprite is
        // missing from the bundle.
        AssetBundle assetBundle = AssetBundleMng.getInstance.getAssetBundle("uiparts");
        // ナビゲーションバーの画像の変更
        Sprite spriteNavigationBar = assetBundle.LoadAsset<Sprite>(
                                        string.Format("{0}.png",
                                                      "_UI_Title_Background"));
        if (null != spriteNavigationBar)
        {
            objNavigationBar.GetComponent<Image>().sprite = spriteNavigationBar;
        }

        // バックボタンの画像の変更
        GameObject objBackButton = objNavigationBar.transform.FindChild("BackButton").gameObject;
        spriteNavigationBar = assetBundle.LoadAsset<Sprite>(
                                        string.Format("{0}.png",
                                                      "_UI_Title_Button_Back"));
        if (null != spriteNavigationBar)
        {
            objBackButton.GetComponent<Image>().sprite = spriteNavigationBar;
        }

        // オプションボタンの画像の変更
        GameObject objOptionButton = objNavigationBar.transform.FindChild("OptionButton").gameObject;
        spriteNavigationBar = assetBundle.LoadAsset<Sprite>(
                                        string.Format("{0}.png",
                                                      "_UI_Title_Button"));
        if (null != spriteNavigationBar)
        {
            objOptionButton.GetComponent<Image>().sprite = spriteNavigationBar;
        }

        Text objTextTitle = objNavigationBar.transform.FindChild("Text").gameObject.GetComponent<Text>();
	    objTextTitle.text = MC_CommonText.getInstance.Get("Title_CardMenu");
	    
	    // パーツ非表示
		MC_Master.actAllGameObject(
			GameObject.Find(keyName),
			(obj) => {
				// Only objects carrying MC_DrawStyle are passed to addParts and deactivated; every
				// other object keeps its current state.
				if (!obj.GetComponent<MC_DrawStyle>()) { return; }
				addParts(obj);
				obj.SetActive(false);
			},
			true
		);

        StartCoroutine(SetMenu());

	}
	void OnDestroy(){
	}
	
	//-----------------------------------------------.
	// 更新											.
	//-----------------------------------------------.
	void Update()
	{
		// Only ACT_IN, ACT_OUT and HIDE do work. HIDE becomes NONE once the part animations
		// finish, and DRAW or any unlisted value does nothing.
		switch(ePhase){
            case E_PHASE.ACT_IN:
				updateActIn();
				break;
			case E_PHASE.DRAW:
				break;
            case E_PHASE.ACT_OUT:
                updateActOut();
                break;
            case E_PHASE.HIDE:
                if (isPartsAnimComplete())
                {
                    ePhase = E_PHASE.NONE;
                }
                break;
		}
	}

    /// <summary>
    /// Runs for any footer tap, whichever menu name is passed.
    /// </summary>
    private void OnEndTap(string menuname)
    {
        //遷移時の演出終了
        ePhase = E_PHASE.ACT_OUT;
    }


	//-----------------------------------------------.
	// バックボタンクリック.
	//-----------------------------------------------.
	public void OnBackButtonClick(){

        // No phase check here, so back runs even while the page is already leaving.
        cHome.GetComponent<Home>().playSe_Button(true);

		cHome.changePage( Home.E_PAGE.MY_PAGE );

		ePhase = E_PHASE.ACT_OUT;
	}

	//==========================================================.
	// メニューのラベル設定										.
	//==========================================================.
    IEnumerator SetMenu()
    {
        // Resumes on the next frame. The labels are then found with GameObject.Find, which sees
        // only active objects, so a label still inactive at that point keeps its scene text.
        yield return 0;

        // カード図鑑
        setLabelText("Book_Button", MC_CommonText.getInstance.Get("CardBook"));

        // カード一覧
        setLabelText("Box_Button", MC_CommonText.getInstance.Get("CardBox"));


        // カード強化
        setLabelText("Mix_Button", MC_CommonText.getInstance.Get("CardStrengthen"));

        // カード限界突破
        setLabelText("Limit_Button", MC_CommonText.getInstance.Get("CardEvolution"));

        // カード売却
        setLabelText("Sell_Button", MC_CommonText.getInstance.Get("CardSell"));

        // デッキ編集
        setLabelText("Deck_Button", MC_CommonText.getInstance.Get("DeckEdit"));

        // カードボックス拡張
        setLabelText("Expand_Button", MC_CommonText.getInstance.Get("Title_CardBoxExpand"));

    }

    /// <summary>
    /// Searches the whole scene by name. If the object or its Text component is absent, nothing is
    /// set and no error is raised.
    /// </summary>
    void setLabelText(string name, string text)
    {
        GameObject obj = GameObject.Find(name);
        if (obj != null)
        {
            Text objText = obj.GetComponent<Text>();
            if (objText != null)
            {
                objText.text = text;
            }
        }
    }

    // デッキ編集ボタンクリック
    public void OnEditDeckButtonClick()
    {
        // The card buttons below have no double-tap guard, unlike the costume menu, so repeated
        // taps run the setup again.
        if (ePhase != E_PHASE.DRAW)
        {
            return;
        }
        // Reached only in DRAW. This handler sets ACT_OUT below, so a repeat tap during the exit
        // stops at the check above.
        cHome.GetComponent<Home>().playSe_Button(true);

        // DeckEdit is instantiated on every accepted tap. The card list screens below look for an
        // existing object first.
        var obj = (GameObject)Instantiate(Resources.Load("Graphics/Deck/Prefab/DeckEdit"));
        obj.transform.SetParent(GameObject.Find("UI_Canvas").transform);
        // SetParent keeps world scale by default, so the local scale is reset to one to match the
        // canvas.
        obj.transform.localScale = Vector3.one;

        ePhase = E_PHASE.ACT_OUT;

        MC_Navigation.getInstance.drawNavigation("EditDeck");

        cFooter.setActivePopUp(true);

    }

    // カード強化ボタンクリック
    public void OnMixCardButtonClick()
    {

        cHome.GetComponent<Home>().playSe_Button(true);

        // Matches only an active object named exactly CardList; otherwise a new instance is
        // created from the prefab.
        GameObject objList = GameObject.Find("CardList");
        if (objList == null)
        {
            objList = (GameObject)Instantiate(Resources.Load("Graphics/Card/Prefab/CardList"));
        }

        objList.transform.SetParent(GameObject.Find("UI_Canvas").transform);
        objList.transform.localScale = Vector3.one;

        // Strengthen, limit break, sell, box and book all share this list object, and each handler
        // rewrites only the settings it lists. A property it skips keeps whatever the previous
        // mode left. For example, box sets IsShowCardDetailFavoriteButton to true and strengthen
        // never touches it, so opening strengthen after box leaves it true.
        objList.GetComponent<MC_CardList>().eSceneId = MC_CardList.E_CARD_SCENE.STRENGTHEN;
        objList.GetComponent<MC_CardList>().eCardListType = MC_CardList.CardListType.CardStrengthen;
        // Strengthen allows one selected card, lets favorite and deck cards be selected, and does
        // not gray out cards at the selection limit.
        objList.GetComponent<MC_CardList>().SelectedCardMaxCount = 1;
        objList.GetComponent<MC_CardList>().SelectedDeckId = -1;
        objList.GetComponent<MC_CardList>().IsShowStockCardNumHeader = true;
        objList.GetComponent<MC_CardList>().IsShowCardInfoFooter = true;
        objList.GetComponent<MC_CardList>().IsShowSelectedDeckMark = false;
        objList.GetComponent<MC_CardList>().IsShowUsedDeckMark = true;
        objList.GetComponent<MC_CardList>().DenySelectFavoriteCards = false;
        objList.GetComponent<MC_CardList>().DenySelectUsedDeckCards = false;
        objList.GetComponent<MC_CardList>().IsShowCardSellFooter = false;
        objList.GetComponent<MC_CardList>().IsGrayOutCardToSelectLimit = false;
        objList.GetComponent<MC_CardList>().IsShowCardBookHeader = false;
        objList.GetComponent<MC_CardList>().ClearSelectedCards();
        objList.GetComponent<MC_CardList>().SetCardSelectFooterLabel(0);
        // The info message key takes a string array that fills its placeholder.
        objList.GetComponent<MC_CardList>().SetCardInfoFooterMessage(MC_CommonText.getInstance.Get("Message_Card_FooterInfo", new string[] { "強化" }));
        // ActiveUserCard is filled after all the mode flags are set, from the list's own user card
        // data.
        objList.GetComponent<CardList>().ActiveUserCard = objList.GetComponent<MC_CardList>().GetUserCardList();
        objList.GetComponent<MC_CardSort>().CardSortConditionName = "CardStrengthen";

        // CardMix is reused or created the same way as the list, then placed at local x 1000
        // instead of at the canvas origin.
        GameObject obj = GameObject.Find("CardMix");
        if (obj == null)
        {
            obj = (GameObject)Instantiate(Resources.Load("Graphics/Card/Prefab/CardMix"));
        }

        obj.transform.SetParent(GameObject.Find("UI_Canvas").transform);
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = new Vector3(1000, 0, 0);

        ePhase = E_PHASE.ACT_OUT;

        MC_Navigation.getInstance.drawNavigation("CardStrengthen");

        cFooter.setActivePopUp(true);
    }

    // カード限界突破クリック
    public void OnLimitBreakCardButtonClick()
    {

        cHome.GetComponent<Home>().playSe_Button(true);

        GameObject objList = GameObject.Find("CardList");
        if (objList == null)
        {
            objList = (GameObject)Instantiate(Resources.Load("Graphics/Card/Prefab/CardList"));
        }

        objList.transform.SetParent(GameObject.Find("UI_Canvas").transform);
        objList.transform.localScale = Vector3.one;

        // Same setup as strengthen but with the limit break values. IsShowSelectedDeckMark is not
        // assigned here, so a reused list keeps its earlier value.
        objList.GetComponent<MC_CardList>().eSceneId = MC_CardList.E_CARD_SCENE.LIMITBREAK;
        objList.GetComponent<MC_CardList>().eCardListType = MC_CardList.CardListType.CardLimitBreak;
        objList.GetComponent<MC_CardList>().SelectedCardMaxCount = 1;
        objList.GetComponent<MC_CardList>().SelectedDeckId = -1;
        objList.GetComponent<MC_CardList>().IsShowStockCardNumHeader = true;
        objList.GetComponent<MC_CardList>().IsShowCardInfoFooter = true;
        objList.GetComponent<MC_CardList>().IsShowUsedDeckMark = true;
        objList.GetComponent<MC_CardList>().DenySelectFavoriteCards = false;
        objList.GetComponent<MC_CardList>().DenySelectUsedDeckCards = false;
        objList.GetComponent<MC_CardList>().IsShowCardSellFooter = false;
        objList.GetComponent<MC_CardList>().IsGrayOutCardToSelectLimit = false;
        objList.GetComponent<MC_CardList>().IsShowCardBookHeader = false;
        objList.GetComponent<MC_CardList>().ClearSelectedCards();
        // Init does not clear the selection again.
        objList.GetComponent<MC_CardList>().IsClearSelectCards = false;
        objList.GetComponent<CardList>().ActiveUserCard = objList.GetComponent<MC_CardList>().GetUserCardList();
        objList.GetComponent<MC_CardSort>().CardSortConditionName = "CardLimitBreak";

        // The limit break panel is found or created and offset to local x 1000, exactly like
        // CardMix.
        GameObject obj = GameObject.Find("CardLimitBreak");
        if (obj == null)
        {
            obj = (GameObject)Instantiate(Resources.Load("Graphics/Card/Prefab/CardLimitBreak"));
        }

        obj.transform.SetParent(GameObject.Find("UI_Canvas").transform);
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = new Vector3(1000, 0, 0);


        ePhase = E_PHASE.ACT_OUT;

        MC_Navigation.getInstance.drawNavigation("CardLimitBreak");

        cFooter.setActivePopUp(true);
    }


	// カード売却クリック
	public void OnSellCardButtonClick() {

		cHome.GetComponent<Home>().playSe_Button(true);

		GameObject objList = GameObject.Find("CardList");
		if (objList == null) {
			objList = (GameObject)Instantiate(Resources.Load("Graphics/Card/Prefab/CardList"));
		}

		objList.transform.SetParent(GameObject.Find("UI_Canvas").transform);
		objList.transform.localScale = Vector3.one;
		
		objList.GetComponent<MC_CardList>().eSceneId = MC_CardList.E_CARD_SCENE.SELL;
		objList.GetComponent<MC_CardList>().eCardListType = MC_CardList.CardListType.CardSell;
		objList.GetComponent<MC_CardList>().SelectedDeckId = -1;
		// Here IsClearSelectCards is set to false before ClearSelectedCards, the reverse of the
		// order in the limit break handler.
		objList.GetComponent<MC_CardList>().IsClearSelectCards = false;
		objList.GetComponent<MC_CardList>().ClearSelectedCards();
		objList.GetComponent<MC_CardList>().IsShowCardInfoFooter = false;
		objList.GetComponent<MC_CardList>().IsShowStockCardNumHeader = true;
		objList.GetComponent<MC_CardList>().IsShowCardSellFooter = true;
        objList.GetComponent<MC_CardList>().IsGrayOutCardToSelectLimit = true;
		objList.GetComponent<MC_CardList>().DenySelectFavoriteCards = true;
		objList.GetComponent<MC_CardList>().IsShowUsedDeckMark = true;
		objList.GetComponent<MC_CardList>().DenySelectUsedDeckCards = true;
        objList.GetComponent<MC_CardList>().ListType = "CardSell";
        // Sell is the only mode here that allows up to 20 selected cards and bars favorite and
        // deck cards; strengthen and limit break allow 1.
        objList.GetComponent<MC_CardList>().SelectedCardMaxCount = 20;
		objList.GetComponent<CardList>().ActiveUserCard = objList.GetComponent<MC_CardList>().GetUserCardList();
		objList.GetComponent<MC_CardSort>().CardSortConditionName = "CardSell";
		// Sell, box and book make no drawNavigation call, unlike deck edit, strengthen and limit
		// break.
		ePhase = E_PHASE.ACT_OUT;

		cFooter.setActivePopUp(true);
	}
	
	// カードボックスクリック
	public void OnCardBoxButtonClick() {
		cHome.GetComponent<Home>().playSe_Button(true);
		
		GameObject objList = GameObject.Find("CardList");
		if (objList == null) {
			objList = (GameObject)Instantiate(Resources.Load("Graphics/Card/Prefab/CardList"));
		}
		
		objList.transform.SetParent (GameObject.Find("UI_Canvas").transform);
		objList.transform.localScale = Vector3.one;
		
		objList.GetComponent<MC_CardList>().eSceneId = MC_CardList.E_CARD_SCENE.BOX;
		objList.GetComponent<MC_CardList>().eCardListType = MC_CardList.CardListType.CardBox;
		objList.GetComponent<MC_CardList>().SelectedDeckId = -1;
        objList.GetComponent<MC_CardList>().IsShowUsedDeckMark = true;
        objList.GetComponent<MC_CardList>().IsShowStockCardNumHeader = true;
        // The card detail favorite button is turned on here and off in book mode; strengthen,
        // limit break and sell leave it as it was.
        objList.GetComponent<MC_CardList>().IsShowCardDetailFavoriteButton = true;
        objList.GetComponent<MC_CardList>().IsShowCardBookHeader = false;
        objList.GetComponent<MC_CardList>().IsShowCardSellFooter = false;
        objList.GetComponent<MC_CardList>().ListType = "CardBox";
		objList.GetComponent<MC_CardSort>().CardSortConditionName = "CardBox";
		// The book's first sort and sort buttons go back to the list's own.
		objList.GetComponent<MC_CardSort>().FirstSortType = MC_CardSort.CardSortType.None;
		objList.GetComponent<MC_CardSort>().FirstSortOrder = 0;
		objList.GetComponent<MC_CardSort>().CardSortButtons = MC_CardSort.DefaultCardSortButtons;
		objList.GetComponent<CardList>().ActiveUserCard = objList.GetComponent<MC_CardList>().GetUserCardList();

		ePhase = E_PHASE.ACT_OUT;
		
		cFooter.setActivePopUp(true);
	}
	
	// カード図鑑クリック
	public void OnCardBookButtonClick() {
		cHome.GetComponent<Home>().playSe_Button(true);
		
		GameObject objList = GameObject.Find("CardList");
		if (objList == null) {
			objList = (GameObject)Instantiate(Resources.Load("Graphics/Card/Prefab/CardList"));
		}
		
		objList.transform.SetParent(GameObject.Find("UI_Canvas").transform);
		objList.transform.localScale = Vector3.one;
		
		objList.GetComponent<MC_CardList>().eSceneId = MC_CardList.E_CARD_SCENE.NONE;
		objList.GetComponent<MC_CardList>().eCardListType = MC_CardList.CardListType.CardBook;
		objList.GetComponent<MC_CardList>().SelectedDeckId = -1;
		objList.GetComponent<MC_CardList>().DenySelectFavoriteCards = false;
		objList.GetComponent<MC_CardList>().DenySelectUsedDeckCards = false;
		objList.GetComponent<MC_CardList>().IsShowCardSellFooter = false;
		objList.GetComponent<MC_CardList>().IsShowCardBookHeader = true;
		objList.GetComponent<MC_CardList>().IsShowCardDetailFavoriteButton = false;
        objList.GetComponent<MC_CardList>().ListType = "CardBook";
		// Book mode has scene id NONE and fills ActiveUserCard from GetCardBookList instead of the
		// user's card list.
		objList.GetComponent<CardList>().ActiveUserCard = objList.GetComponent<MC_CardList>().GetCardBookList();
		objList.GetComponent<MC_CardSort>().CardSortConditionName = "CardBook";
		objList.GetComponent<MC_CardSort>().FirstSortType = MC_CardSort.CardSortType.BookId;
		objList.GetComponent<MC_CardSort>().FirstSortOrder = MC_CardSort.SortOrder.Asc;
        // Replaces the sort buttons for the book only; the box sets its own again.
        objList.GetComponent<MC_CardSort>().CardSortButtons =  new MC_CardSort.CardSortType[] { MC_CardSort.CardSortType.BookId, MC_CardSort.CardSortType.Attack, MC_CardSort.CardSortType.Defense, MC_CardSort.CardSortType.HP, MC_CardSort.CardSortType.Cost, MC_CardSort.CardSortType.Rarity };
		ePhase = E_PHASE.ACT_OUT;
		
		cFooter.setActivePopUp(true);
	}

    public void OnCardBoxExpandButtonClick()
    {
        // Switches Home to the box expansion page instead of opening a prefab, with no phase
        // check.
        cHome.GetComponent<Home>().playSe_Button(true);

        cHome.changePage(Home.E_PAGE.CARD_BOX_EXPAND);

        ePhase = E_PHASE.ACT_OUT;

        cFooter.setActivePopUp(true);
    }

	//==========================================================.
	//クリックイベント処理.
	//==========================================================.
	public void onClick( GameObject go ){
		if(ePhase != E_PHASE.DRAW){
			return;
		}
	}
	
	//-----------------------------------------------------------.
	private void _loadImage(string sKey, AssetBundle assetBundle )
	{
		
		// オブジェクトが不正.
		if(null == assetBundle){
			// A null bundle returns before counting, so that load never advances downloadCount
			// toward requestCount.
			return;
		}

		downloadCount++;

		// Uses >= rather than ==, so every load past the total also calls hide. With requestCount
		// 2, the second and any third counted load both hide the icon.
		if(downloadCount >= requestCount)
		{
			MC_IconConnect.getInstance.hide(false);
		}
	}
}
