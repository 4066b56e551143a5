/*
 * Runs the card list page as a phase machine driven by Update. Start hooks the footer's end-tap,
 * reskins the navigation bar from the "uiparts" asset bundle and enters ACT_IN. Once the phase
 * reaches DRAW, it moves to CONNECTING, which checks the locally stored L_CARD table. If that
 * table is empty, it requests the table from the server and waits; if not, it builds the cards
 * straight away. Both paths end in NONE and hand off to the MC_CardList component on the same
 * object. The back button routes by that component's list type.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class CardList : PageBase
{
	/// <summary>
	/// Nothing in this class assigns it; it is passed unchanged to MC_CardList when the cards are
	/// built.
	/// </summary>
	public List<UserCard> ActiveUserCard { get; set; }


	private Home cHome;
	private  Footer cFooter;

	/// <summary>
	/// Set in OnDestroy so OnEndTap can tell that this page is already gone. The footer keeps its
	/// delegate after this object is destroyed.
	/// </summary>
	private bool isDestroy;
	
	
	// Initial card generate count.
	// カード一覧・カードの初期生成数
	private int InitCreateCardCount = 50;
	// Use this for initialization
	void Start () {
		isDestroy = false;
		cHome = GetComponentInParent<Home>();
		
		cFooter = GameObject.Find("Footer").GetComponent<Footer>();
		
		// Plain assignment, so this replaces any handler another page set on the footer.
		cFooter.onEndTap = OnEndTap;
		
		GameObject wNavi = this.gameObject.transform.FindChild("NavigationBar").gameObject;
		// All three sprites come from this bundle. When a lookup returns null, that button keeps
		// the sprite it already has.
		AssetBundle wBd = Singleton<AssetBundleMng>.getInstance.getAssetBundle("uiparts");
						
		Sprite wSprite = wBd.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Background"));
		if (wSprite != null)
		{
			wNavi.GetComponent<Image>().sprite = wSprite;
		}
		
		GameObject wButton = wNavi.transform.FindChild("BackButton").gameObject;
		wSprite = wBd.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Button_Back"));
		if (wSprite != null)
		{
			wButton.GetComponent<Image>().sprite = wSprite;
		}
		
		wButton = wNavi.transform.FindChild("OptionButton").gameObject;
		wSprite = wBd.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Button"));
		if (wSprite != null)
		{
			wButton.GetComponent<Image>().sprite = wSprite;
		}
		
		
		// Starting in ACT_IN lets the intro run before any loading starts.
		ePhase = E_PHASE.ACT_IN;
	}
	
	// Update is called once per frame
	void Update () {
		
		switch( ePhase )
		{
			// 通信中.
			// Connecting.
		case E_PHASE.CONNECTING:
			_updateConnecting();
			break;
			
			// 通信終了待ち.
			// Waiting for communication to end.
		case E_PHASE.WAIT:
			_updateWait();
			break;
			
			// 開始演出
			// Start production
		case E_PHASE.ACT_IN:
			this.updateActIn();
			break;
			
			// 描画中.
			// Drawing.
		case E_PHASE.DRAW:
			// DRAW is only a pass-through, so loading begins on the next frame.
			ePhase = E_PHASE.CONNECTING;
			break;
			
			
			// かくす.
			// Hide.
		case E_PHASE.ACT_OUT:
			this.updateActOut();
			break;
			
		case E_PHASE.HIDE:
			// HIDE holds until the part animations finish, then goes idle.
			if (isPartsAnimComplete() == true) {
				ePhase = E_PHASE.NONE;
			}
			break;
		}
		
		
	}

	void OnDestroy()
	{
		isDestroy = true;
	}

	public void SetActive(bool isActive)
	{
		if (isActive) {
			iTween.MoveTo(this.gameObject, new Vector3 (0, 0, 0), 0.2f);
		} else {
			// Slides the page off-screen to x = 2000 over 0.2 s instead of deactivating it, so its
			// state survives while another screen is shown.
			iTween.MoveTo(this.gameObject, new Vector3 (2000, 0, 0), 0.2f);
		}
	}

	
	//============================================================

	
	
	/// <summary>
	/// 通信中.
	/// Connecting.
	/// </summary>
	private void _updateConnecting() {
		// Moving to WAIT first means the next frames do not run this method again and send
		// duplicate requests.
		ePhase = E_PHASE.WAIT;

		List<L_CARD> _ListCardMTbl = Singleton<MC_LocalData>.getInstance.loadData<L_CARD>(null);


		if(_ListCardMTbl.Count == 0){
			
			this.GetMasterTable();
		} else {
			
			// NONE makes the Update switch do nothing further.
			ePhase = E_PHASE.NONE;
			
			this.gameObject.GetComponent<MC_CardList>().CreateActiveCardComponent(ActiveUserCard, InitCreateCardCount);
			StartCoroutine(this.gameObject.GetComponent<MC_CardList>().setup());
		}
	}
	
	
	
	/// <summary>
	/// 通信終了待ち.
	/// Waiting for communication to end.
	/// </summary>
	private void _updateWait() {
		
	}
	
	/// <summary>
	/// MenuのOnEndTapイベント
	/// MenuのOnEndTap event
	/// </summary>
	private void OnEndTap(String menuname)
	{
		if (isDestroy)
		{
			return;
		}
		if(this.gameObject != null)
			GameObject.Destroy( this.gameObject );
		// Also tears down the deck editor if one is open, so neither page outlives the menu
		// change.
		if(GameObject.Find("DeckEdit") != null)
			GameObject.Destroy(GameObject.Find ("DeckEdit"));
	}
	
	public void onClickBackButton()
	{
		Home cHome = GetComponentInParent<Home>();
		cHome.GetComponent<Home>().playSe_Button(true);
		// In the Select types, the list type is switched to its Confirm type, this list slides
		// away and CardMix or CardLimitBreak is shown. For example, CardStrengthenSelect becomes
		// CardStrengthenConfirm. Pressing back again from a Confirm type resets the base type and
		// returns to the card menu.
		if(this.gameObject.GetComponent<MC_CardList>().eCardListType == MC_CardList.CardListType.EditDeck)
		{
			GameObject.Find("DeckEdit").GetComponent<DeckEdit>().SetActive(true);
			GameObject.Find("DeckEdit").GetComponent<DeckEdit>().SetEndTap();
			GameObject.Destroy(this.gameObject);
		}
		else if (this.gameObject.GetComponent<MC_CardList>().eCardListType == MC_CardList.CardListType.EditDeckMulti)
		{
			GameObject.Find("DeckEdit").GetComponent<DeckEdit>().SetActive(true);
			GameObject.Find("DeckEdit").GetComponent<DeckEdit>().SetEndTap();
			GameObject.Destroy(this.gameObject);
		}else if(this.gameObject.GetComponent<MC_CardList>().eCardListType == MC_CardList.CardListType.CardStrengthen) {
			cHome.changePage(Home.E_PAGE.CARD_MENU);
			ePhase = E_PHASE.ACT_OUT;
			Destroy( this.gameObject );
			Destroy(GameObject.Find ("CardMix"));	
		}
		else if (this.gameObject.GetComponent<MC_CardList>().eCardListType == MC_CardList.CardListType.CardStrengthenSelect)
		{
			this.gameObject.GetComponent<MC_CardList>().eCardListType = MC_CardList.CardListType.CardStrengthenConfirm;
			this.SetActive(false);
			GameObject.Find("CardMix").GetComponent<CardMix>().SetActive(true);
		}
		else if (this.gameObject.GetComponent<MC_CardList>().eCardListType == MC_CardList.CardListType.CardStrengthenConfirm)
		{
			this.gameObject.GetComponent<MC_CardList>().eCardListType = MC_CardList.CardListType.CardStrengthen;
			cHome.changePage(Home.E_PAGE.CARD_MENU);
			ePhase = E_PHASE.ACT_OUT;
			Destroy( this.gameObject );
			Destroy(GameObject.Find ("CardMix"));	
		}
		else if (this.gameObject.GetComponent<MC_CardList>().eCardListType == MC_CardList.CardListType.CardLimitBreak)
		{
			cHome.changePage(Home.E_PAGE.CARD_MENU);
			ePhase = E_PHASE.ACT_OUT;
			Destroy( this.gameObject );
			Destroy(GameObject.Find ("CardLimitBreak"));	
		}
		else if (this.gameObject.GetComponent<MC_CardList>().eCardListType == MC_CardList.CardListType.CardLimitBreakSelect)
		{
			this.gameObject.GetComponent<MC_CardList>().eCardListType = MC_CardList.CardListType.CardLimitBreakConfirm;
			this.SetActive(false);
			GameObject.Find("CardLimitBreak").GetComponent<CardLimitBreak>().SetActive(true);
		}
		else if (this.gameObject.GetComponent<MC_CardList>().eCardListType == MC_CardList.CardListType.CardLimitBreakConfirm)
		{
			this.gameObject.GetComponent<MC_CardList>().eCardListType = MC_CardList.CardListType.CardLimitBreak;
			cHome.changePage(Home.E_PAGE.CARD_MENU);
			ePhase = E_PHASE.ACT_OUT;
			Destroy( this.gameObject );
			Destroy(GameObject.Find ("CardLimitBreak"));	
		}
		else{
			cHome.changePage(Home.E_PAGE.CARD_MENU);
			ePhase = E_PHASE.ACT_OUT;
			Destroy( this.gameObject );
		}
	}

	public void GetMasterTable() {
		
		// The callback registered here is what leaves the WAIT phase.
		GetMasterTableAPI _api = new GetMasterTableAPI("L_CARD", this._onGetMasterTableAPI);

		Singleton<MC_ApiMng>.getInstance.createApi("GetMasterTableAPI", _api);// APIの生成.
		
		Singleton<MC_ApiMng>.getInstance.request("GetMasterTableAPI");// 送信.
		
	}
	
	void _onGetMasterTableAPI(bool bConnect)
	{
		if (bConnect == false)
		{
			// On a failed connection the phase stays WAIT, and nothing in this class retries the
			// request.
			return;
		}
		
		ePhase = E_PHASE.NONE;

		// Same build step as the local-data path in _updateConnecting, run once the server has
		// supplied the table.
		this.gameObject.GetComponent<MC_CardList>().CreateActiveCardComponent(ActiveUserCard, InitCreateCardCount);
		StartCoroutine(this.gameObject.GetComponent<MC_CardList>().setup());
	}
}
