/*
 * Runs an in-app coin shop page: it fetches payment master data from the server, gates the product
 * list behind a one-time age check, builds one purchase plate per locally stored payment item, and
 * carries each store purchase through server verification. Start requests GetMasterPaymentAPI; its
 * callback sets eState to SETUP, and Update then either loads the list or shows the age dialog,
 * whose button results arrive in onWindowClick. A purchase runs as a chain of callbacks:
 * purchaseSucceeded saves an L_PAYMENT record, then PayBuyingAPI, PayCompleteAPI, GetUserInfoAPI
 * and a second GetMasterPaymentAPI follow, ending in a success dialog that rebuilds the list.
 * requestRestore replays the same server steps for a saved record and then confirms the pending
 * store product. eState gates purchase taps, and bBackButton blocks leaving the page while a
 * purchase is under way.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Purchasing;

using MiniJSON;

public class MikucoinShop : PageBase
{
	/// <summary>
	/// Path under a Resources folder, loaded by CreateRewardDialogLarge for the purchase reward
	/// dialog.
	/// </summary>
	private const	string	Path_RewardDialogLargePrefab = "Graphics/Gacha/Prefab/RewardDialog_L";

	private IAPMng	iapMng;
	private Home	cHome;
	private Footer	cFooter;
	/// <summary>
	/// Drives the shop half of Update; purchase taps are accepted only in WAIT, so BUY and the
	/// age-check states hold off a second purchase until something sets WAIT again.
	/// </summary>
	private E_STATE eState = E_STATE.NONE;
	/// <summary>
	/// While true, OnBackButtonClick does nothing; OnPaymentClick sets it so the page cannot be
	/// left mid-purchase, and the failure and completion callbacks clear it.
	/// </summary>
	private bool	bBackButton;
	/// <summary>
	/// Set at the end of _createList; _updateDialogAgeCheck waits for it before leaving the
	/// age-check state.
	/// </summary>
	private bool	bCreateList;
	public bool		isInitEnd;
	/// <summary>
	/// Must be false, with bCreateList true, before _updateDialogAgeCheck shows the list and moves
	/// to WAIT.
	/// </summary>
	public bool		bAgeDialogDraw;

	/// <summary>
	/// Payment record of the purchase in progress; SetLocalData assigns it, and SendPayBuyingAPI
	/// and PayCompleteAPI build their requests from its IDs.
	/// </summary>
	public L_PAYMENT	LPayment;
	/// <summary>
	/// Store product handed in by requestRestore; once the restore chain has refreshed user data it
	/// is passed to ConfirmPendingPurchase.
	/// </summary>
	public Product		PProduct;

	/// <summary>
	/// Plates built by _createList; Reload destroys them before building new ones.
	/// </summary>
	private List<GameObject>	listItemWindowInstns = new List<GameObject>();
	private GameObject			goProductList;
	/// <summary>
	/// Product IDs in plate order: entry n belongs to the plate named "itemWindowInstns" + n, which
	/// is how OnPaymentClick maps a tap to a product.
	/// </summary>
	private List<string>		listProductId;
	/// <summary>
	/// Index of the tapped plate into listProductId; -1 until a plate is tapped.
	/// </summary>
	private	int					nProductIdx;

	private List<PurchaseEventArgs>	listPurchase;

	private bool	bPruchaseProcess;

	private GameObject	WidgetObj = null;
	private GameObject	LawsAndRegulationsObj;

	private UnityAction	actQuestBack;

	/// <summary>
	/// Response code that purchaseFailed treats as a user cancel rather than an error.
	/// </summary>
	private int		ANDROID_BUY_CANCEL = -1005;
	/// <summary>
	/// PlayerPrefs key; a stored 1 means the age check was accepted, so _updateSetup skips the
	/// dialog on later visits.
	/// </summary>
	private string	DIALOG_AGE_CHECK = "DIALOG_AGE_CHECK";

	void Start()
	{
		// When nSceneNum is 100 the page does no setup at all, not even the master-data request.
		if (MC_Master.nSceneNum == 100)
		{
			return;
		}

		// Found while still active and kept in a field, because GameObject.Find cannot locate it
		// once it is hidden.
		LawsAndRegulationsObj = GameObject.Find("LawsAndRegulations");
		LawsAndRegulationsObj.SetActive( false );

		this.ePhase = E_PHASE.ACT_IN;
		this.eState = E_STATE.NONE;
		this.nProductIdx = -1;

		// In scene 800 there is no Home or Footer, so cHome stays null; the bar and scroll view
		// are moved to the origin and the view sized 640 by 800. Later code that uses cHome checks
		// for this scene or for null.
		if (MC_Master.nSceneNum != 800)
		{
			this.cHome = GameObject.Find("Home").GetComponent<Home>();
			this.cFooter = GameObject.Find("Footer").GetComponent<Footer>();
			this.cFooter.onEndTap = OnEndTap;
		}
		else
		{
			this.transform.FindChild("NavigationBar").GetComponent<MC_DrawStyle>().setBasePos(Vector2.zero);
			this.transform.FindChild("Scroll View").GetComponent<MC_DrawStyle>().setBasePos(Vector3.zero);
			this.transform.FindChild("Scroll View").GetComponent<RectTransform>().sizeDelta = new Vector2(640f, 800f);
		}

		// Each object below the one named by keyName that carries MC_DrawStyle is passed to
		// addParts and hidden before the ACT_IN phase starts.
		MC_Master.actAllGameObject(GameObject.Find(keyName), (go) =>
		{
			if (null == go.GetComponent<MC_DrawStyle>())
			{
				return;
			}

			addParts(go);
			go.SetActive(false);
		}, true);

		// The back label and title are localised here only when a Battle object exists.
		GameObject	battle = GameObject.Find("Battle");
		if (battle != null)
		{
			GameObject	navigationbar = GameObject.Find("NavigationBar");
			if (navigationbar != null)
			{
				// Back
				Transform	backObj = navigationbar.transform.FindChild("BackButton");
				if (backObj != null)
				{
					Text backText = backObj.GetComponent<Text>();
					if (backText != null)
					{
						backText.text = Singleton<MC_CommonText>.getInstance.Get("Back");
					}
				}

				// Title
				Transform	textObj = navigationbar.transform.FindChild("Text");
				textObj.GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("Title_StoneShop");
			}
		}

		// The reply lands in _onGetMasterPaymentAPI, which sets SETUP; until then eState stays
		// NONE and Update runs only the phase switch.
		GetMasterPaymentAPI	GetMasterPaymentAPI = new GetMasterPaymentAPI(_onGetMasterPaymentAPI);
		Singleton<MC_ApiMng>.getInstance.createApi("GetMasterPaymentAPI", GetMasterPaymentAPI);
		Singleton<MC_ApiMng>.getInstance.request("GetMasterPaymentAPI");
	}

	void OnDestroy()
	{
	}

	void Update()
	{
		// State and phase are separate: state covers setup and purchasing, phase covers the page's
		// in and out animation, so both switches run every frame.
		switch (this.eState)
		{
		case E_STATE.SETUP:
			this._updateSetup();
			break;

		case E_STATE.DIALOG_AGECHECK:
			this._updateDialogAgeCheck();
			break;
		}

		switch (ePhase)
		{
		case E_PHASE.ACT_IN:
			updateActIn();
			break;

		case E_PHASE.DRAW:
			break;

		case E_PHASE.ACT_OUT:
			updateActOut();
			break;

		// Once hiding ends, scene 800 hands control back through actQuestBack, which must have
		// been set with setQuestBackAction; other scenes just go to NONE.
		case E_PHASE.HIDE:
			if (isPartsAnimComplete())
			{
				if (MC_Master.nSceneNum != 800)
				{
					ePhase = E_PHASE.NONE;
				}
				else
				{
					this.actQuestBack();
				}
			}
			break;
		}
	}

	// 終了アニメーション完了(ActOut終了検知)によるコールバック
	void OnEndTap(string menuname)
	{
		ePhase = E_PHASE.ACT_OUT; // 終了演出開始
	}

	void OnApplicationPause(bool bPaused)
	{
		if (bPaused == true)
		{
			this._checkNetWork();
		}
	}

    private void loadSpritesForObjs()
    {
		// Activated before the GameObject.Find calls below, which return only active objects.
		LawsAndRegulationsObj.SetActive( true );
		
		GameObject		tokusyouhouLinkButtonObj = GameObject.Find("TokusyouhouLinkButton").gameObject;
		GameObject		kessaihouLinkButtonObj = GameObject.Find("KessaihouLinkButton").gameObject;
		
		// assetbundleロード
		Sprite		buttonSprite;
		// Outside scene 800 sprites come from the "uiparts" asset bundle; in scene 800 they come
		// from the MC_SP_Quest sprite set. _createList repeats the same split.
		if (MC_Master.nSceneNum != 800)
		{
			AssetBundle     assetBdl_Part = Singleton<AssetBundleMng>.getInstance.getAssetBundle("uiparts");
			buttonSprite = assetBdl_Part.LoadAsset<Sprite>(string.Format("{0}.png", "Gacha_Result_Button_OK"));
			tokusyouhouLinkButtonObj.GetComponent<Image>().sprite = buttonSprite;
			kessaihouLinkButtonObj.GetComponent<Image>().sprite = buttonSprite;
		}
		else
		{
			buttonSprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Quest", string.Format("{0}.png", "Gacha_Result_Button_OK"));
			tokusyouhouLinkButtonObj.GetComponent<Image>().sprite = buttonSprite;
			kessaihouLinkButtonObj.GetComponent<Image>().sprite = buttonSprite;
		}


		// テキストをそれぞれ設定

		Text tokusyouhouLinkText = tokusyouhouLinkButtonObj.transform.FindChild("Text").GetComponent<Text>();
		tokusyouhouLinkText.text = Singleton<MC_CommonText>.getInstance.Get("StoneShop_TokusyouhouLink");

		Text kessaihouLinkText = kessaihouLinkButtonObj.transform.FindChild("Text").GetComponent<Text>();
		kessaihouLinkText.text = Singleton<MC_CommonText>.getInstance.Get("StoneShop_KessaihouLink");

	}

	/// <summary>
	/// 画面に必要なデータ(プレート)の取得
	/// </summary>
	private IEnumerator _loadItemList()
	{
		// Shown again here because _updateSetup hides it while the age dialog is open.
		goProductList.SetActive(true);

		// 取得対象の検索
		List<string>	_listPayment = new List<string>();
		List<L_PAYMENT_ITEM>	mPaymentItemList = Singleton<MC_LocalData>.getInstance.loadData<L_PAYMENT_ITEM>();
		// The ID list is built from the same items passed to _createList, so every item passes its
		// Contains filter and gets a plate.
		foreach (var indx in mPaymentItemList)
		{
			_listPayment.Add((indx as L_PAYMENT_ITEM).PRODUCT_ID);
		}

		// 描画プレート群の生成
		_createList(mPaymentItemList, _listPayment);

		// With no yield before this, StartCoroutine runs the whole body at once, so the plates
		// exist as soon as StartCoroutine returns.
		yield break;
	}

	private bool _checkNetWork()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			return (false);
		}
		return (true);
	}

	/// <summary>
	/// 購入処理完了時にベースクラスから受け取るイベント
	/// </summary>
	/// <param name="args"></param>
	/// <param name="PRODUCT_ID"></param>
	/// <param name="RECEIPT_ID"></param>
	public void purchaseSucceeded(PurchaseEventArgs args, string PRODUCT_ID, string RECEIPT_ID)
	{
		try
		{
			string strSignedData = string.Empty;

			// The receipt is unwrapped in three JSON levels: the receipt, its Payload string, and
			// the json string inside Payload; the receipt ID is orderId, or purchaseToken when
			// orderId is absent. A missing key or wrong type throws into the catch, which shows
			// the error dialog and sends nothing to the server.
			Dictionary<string, object>	receiptDic = (Dictionary<string, object>)Json.Deserialize(args.purchasedProduct.receipt);
			Dictionary<string, object>	payload = (Dictionary<string, object>)Json.Deserialize((string)receiptDic["Payload"]);
			string	strRecType = string.Empty;
			Dictionary<string, object> dicJson = (Dictionary<string, object>)Json.Deserialize((string)payload["json"]);
			if (dicJson.ContainsKey("orderId") == true)
			{
				strRecType = (string)dicJson["orderId"];
			}
			else
			{
				strRecType = (string)dicJson["purchaseToken"];
			}

			// レシートデータを利用定型回数分、保持しておくためのリストを初期化
			if (this.listPurchase == null)
			{
				this.listPurchase = new List<PurchaseEventArgs>();
			}
			this.listPurchase.Add(args);

			// 取得データ先行保存formatを作る
			L_PAYMENT	lpayment = new L_PAYMENT();
			lpayment.PRODUCT_ID = PRODUCT_ID;
			lpayment.RECEIPT_ID = strRecType;
			// The json string and signature from Payload are stored as they are and sent to the
			// server by SendPayBuyingAPI.
			lpayment.ANDROID_SIGNED_DATA = (string)payload["json"];
			lpayment.ANDROID_SIGNATURE = (string)payload["signature"];

			// Order matters: SetLocalData both saves the record and sets LPayment, which
			// SendPayBuyingAPI reads next.
			this.SetLocalData(lpayment);

			// 購入判定をサーバされる。
			this.SendPayBuyingAPI();
		}
		catch (System.Exception)
		{
			// jsonデータなし
			this.Dialog(DialogType.Error);
		}
	}

	/// <summary>
	/// 購入失敗時にベースクラスから受け取るイベント
	/// </summary>
	/// <param name="nResponce"></param>
	public void purchaseFailed(int nResponce)
	{
		// The cancel code returns the shop to WAIT so another plate can be tapped; any other code
		// shows the payment error dialog, whose close sends the game to the title scene.
		if (this.ANDROID_BUY_CANCEL == nResponce)
		{
			this.Dialog(DialogType.Cancel);
			this.eState = E_STATE.WAIT;
		}
		else
		{
			this.Dialog(DialogType.Error, E_ERROR.PURCHASE);
		}
		// Back navigation is allowed again after either outcome.
		this.bBackButton = false;
	}

	/// <summary>
	/// 未回収の商品の回収
	/// </summary>
	/// <param name="product"></param>
	/// <param name="lPayment"></param>
	public void requestRestore(Product product, L_PAYMENT lPayment)
	{
		// Kept so _onGetUserInfoRestoreAPI can confirm the pending store purchase after the server
		// has handled it.
		this.PProduct = product;

		// 確定処理(購入判定をサーバされる)をサーバへ送信する。
		PayBuyingAPI	PayBuyingAPI	= new PayBuyingAPI(lPayment.PRODUCT_ID, lPayment.PAYMENT_ID, lPayment.RECEIPT_ID, lPayment.IOS_RECEIPT, lPayment.ANDROID_SIGNED_DATA, lPayment.ANDROID_SIGNATURE, _onPayBuyingRestoreAPI);
		// Same request as SendPayBuyingAPI, but built from the given record instead of LPayment
		// and answered by the restore callbacks.
		Singleton<MC_ApiMng>.getInstance.createApi("PayBuyingRestoreAPI", PayBuyingAPI);
		Singleton<MC_ApiMng>.getInstance.request("PayBuyingRestoreAPI");
	}

	public void Reload()
	{
		// Old plates are destroyed before _loadItemList builds new ones from local data.
		for (int i = 0; i < this.listItemWindowInstns.Count; i++)
		{
			Destroy(this.listItemWindowInstns[i]);
		}

		// 購入することのできるアイテムを一覧化する。
		LawsAndRegulationsObj.SetActive( true );
		// The regulations block is moved out of ProductList while the list is rebuilt; _createList
		// moves it back after adding the new plates.
		LawsAndRegulationsObj.transform.SetParent(this.transform.FindChild("Scroll View").transform);
		StartCoroutine(this._loadItemList());
	}

	/// <summary>
	/// 描画リストの生姓
	/// </summary>
	/// <param name="listProductId"></param>
	/// <param name="storeList"></param>
	private void _createList(List<L_PAYMENT_ITEM> listProductId, List<string> storeList)
	{
		int idx;

		AssetBundle lpAssetBundle = null;
		Sprite buttonSprite = null;

		// listProductId is cleared on each build so its indexes line up with the new plate names.
		if (this.listProductId == null)
		{
			this.listProductId = new List<string>();
		}

		this.listProductId.Clear();

		// idx counts only the plates actually created; it becomes each plate's name suffix and
		// equals the plate's index in listProductId, because the ID is added in the same pass. The
		// name must carry no other digits, since OnPaymentClick strips all non-digits to recover
		// the index.
		idx = 0;
		foreach (L_PAYMENT_ITEM lPaymentItem in listProductId.ToArray())
		{
			if (storeList.Contains(lPaymentItem.PRODUCT_ID) == true)
			{
				// プレート生成処理
				GameObject	plate;
				// Items with a description use the taller prefab that holds an
				// itemPriceDescription text.
				if (lPaymentItem.DESCRIPTION != string.Empty)
				{
					plate = (GameObject)Resources.Load("Graphics/Shop/Prefab/itemDesWindow");
				}
				else
				{
					// 通常
					plate = (GameObject)Resources.Load("Graphics/Shop/Prefab/itemWindow");
				}
				
				GameObject	itemWindowInstns = (GameObject)Instantiate(plate);
				itemWindowInstns.transform.SetParent(GameObject.Find("ProductList").transform);
				itemWindowInstns.transform.localScale = UnityEngine.Vector3.one;
				
				// 商品の名前
				Text	iTemName = itemWindowInstns.transform.FindChild("itemNameText").GetComponent<Text>();
				iTemName.text = lPaymentItem.PRODUCT_NAME;
				
				// 商品の値段
				Text	iTemPrice = itemWindowInstns.transform.FindChild("itemPriceValue").GetComponent<Text>();
				iTemPrice.text = lPaymentItem.PRICE.ToString();
				
				// 「円」
				Text	ItemPriceText = itemWindowInstns.transform.FindChild("itemPriceText").GetComponent<Text>();
				ItemPriceText.text = Singleton<MC_CommonText>.getInstance.Get("PriceMark");

				// 説明があるなら埋める
				if (lPaymentItem.DESCRIPTION != string.Empty)
				{
					Text	itemPriceDescriptionText = itemWindowInstns.transform.FindChild("itemPriceDescription").GetComponent<Text>();
					itemPriceDescriptionText.text = lPaymentItem.DESCRIPTION;
					
					float	itemPriceDesHeight = itemWindowInstns.transform.FindChild("itemPriceDescription").GetComponent<Text>().preferredHeight;
					float	orignalPlateHight  = itemWindowInstns.GetComponent<LayoutElement>().preferredHeight;
					
					// The plate's height changes by the description's preferred height minus 115:
					// a 200 high plate with a 160 high description becomes 245, and with an 80
					// high one becomes 165.
					itemWindowInstns.GetComponent<LayoutElement>().preferredHeight = orignalPlateHight + (itemPriceDesHeight - 115);
				}																							

				// 「購入する」
				Text	purchaseButtonText = itemWindowInstns.transform.FindChild("PurchaseButton").FindChild("PurchaseButtonText").GetComponent<Text>();
				purchaseButtonText.text = Singleton<MC_CommonText>.getInstance.Get("ItemBuy");

				// Listへ登録
				this.listProductId.Add(lPaymentItem.PRODUCT_ID);

				// 表示リストへ登録
				listItemWindowInstns.Add(itemWindowInstns);

				GameObject	goMikuCoinPict = itemWindowInstns.transform.FindChild("mikuCoinPict").gameObject;
				
				if (MC_Master.nSceneNum != 800)
				{
					// アセット取得
					lpAssetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle("uiparts");
					buttonSprite = lpAssetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_WhitePanel_Short"));
					itemWindowInstns.GetComponent<Image>().sprite = buttonSprite;
					
					lpAssetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle("uiparts02");
					buttonSprite = lpAssetBundle.LoadAsset<Sprite>(string.Format("{0}.png", lPaymentItem.ASSET_NAME));
					goMikuCoinPict.GetComponent<Image>().sprite = buttonSprite;

					lpAssetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle("uiparts");
					buttonSprite = lpAssetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Button"));
					itemWindowInstns.transform.FindChild("PurchaseButton").GetComponent<Image>().sprite = buttonSprite;
				}
				else
				{
					buttonSprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Quest", string.Format("{0}.png", "_UI_WhitePanel_Short"));
					itemWindowInstns.GetComponent<Image>().sprite = buttonSprite;
					
					buttonSprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Quest", string.Format("{0}.png", lPaymentItem.ASSET_NAME));
					goMikuCoinPict.GetComponent<Image>().sprite = buttonSprite;
					goMikuCoinPict.GetComponent<Image>().SetNativeSize();

					buttonSprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Quest", string.Format("{0}.png", "_UI_Title_Button"));
					itemWindowInstns.transform.FindChild("PurchaseButton").GetComponent<Image>().sprite = buttonSprite;
				}

				// イベント設定
				UnityAction action = () => OnPaymentClick(itemWindowInstns);
				// itemWindowInstns is declared inside the loop, so each button's lambda captures
				// its own plate.
				itemWindowInstns.transform.FindChild("PurchaseButton").GetComponent<Button>().onClick.AddListener(action);

				// プレート割り振り名称作成
				itemWindowInstns.name = "itemWindowInstns" + idx;
				idx += 1;
			}
		}
		
		// Link buttons get their sprites and texts after the plates, and the regulations block
		// goes back under ProductList at unit scale.
		loadSpritesForObjs();
		LawsAndRegulationsObj.transform.SetParent(GameObject.Find("ProductList").transform);
		LawsAndRegulationsObj.transform.localScale = UnityEngine.Vector3.one;

		// Lets _updateDialogAgeCheck leave the age-check state.
		this.bCreateList = true;
	}

	/// <summary>
	/// 状態:起動API完了待ち.
	/// </summary>
	private void _updateSetup()
	{
		// With the key already stored the shop goes straight to WAIT and builds the list;
		// otherwise the age dialog opens, the list is hidden, and onWindowClick builds it if the
		// dialog is accepted.
		if (PlayerPrefs.GetInt(DIALOG_AGE_CHECK, 0) == 1)
		{
			this.eState = E_STATE.WAIT;
			
			this.goProductList = GameObject.Find("ProductList");
			// APIを呼んだときと同じ処理
			this.getMasterPaymentApiCallBack();
		}
		else
		{
			// 年齢確認ダイヤログ表示
			this.AgeVerifiDialog(DialogType.ageVerification);
			this.bBackButton = false;
			this.eState = E_STATE.DIALOG_AGECHECK;

			this.goProductList = GameObject.Find("ProductList");
			this.goProductList.SetActive(false);
		}
	}

	/// <summary>
	/// 状態:年齢確認ダイヤログ表示中
	/// </summary>
	private void _updateDialogAgeCheck()
	{
		// isInitEnd is set only here, on the age-dialog path.
		if (this.bCreateList && !this.bAgeDialogDraw)
		{
			this.isInitEnd = true;
			this.eState = E_STATE.WAIT;
			this.goProductList.SetActive(true);
		}
	}

	private void sendBackSceneToMyPage()
	{
		// cHome is null in scene 800, hence the check.
		if (null != this.cHome)
		{
			this.cHome.changePage(Home.E_PAGE.MY_PAGE);
		}
		ePhase = E_PHASE.ACT_OUT;
	}

	public void OnBackButtonClick()
	{
		// A second tap while leaving, or any tap during a purchase, is ignored.
		if (!this.bBackButton)
		{
			this.bBackButton = true;
			
			if (MC_Master.nSceneNum != 800)
			{
				this.cHome.changePage(Home.E_PAGE.MY_PAGE);
			}
			ePhase = E_PHASE.ACT_OUT;
		}
	}

	private void OnPaymentClick(GameObject goPlate)
	{
		// Taps outside WAIT are ignored. Example: plate "itemWindowInstns3" becomes "3" after
		// removing non-digits, so nProductIdx is 3 and listProductId[3] is bought; int.Parse
		// throws if the name has no digits.
		if (this.eState != E_STATE.WAIT)
		{
			return;
		}

		// productNameの最後の数値のみ抜き出して利用する。
		this.nProductIdx = int.Parse(Regex.Replace(goPlate.name, "[^0-9]", string.Empty));

		this.bBackButton = true;

		// 決済処理の開始
		IAPMng.m_Singleton.BuyProductID(this.listProductId[this.nProductIdx]);

		// Stays in BUY until a cancel, or the last step of the success chain, sets WAIT again.
		this.eState = E_STATE.BUY;
	}

	public void OnLinkToTousyouhou()
	{
		// The configured URL is a format string; {0} receives the web root with a trailing slash.
		Application.OpenURL(string.Format(Singleton<MC_CommonSetting>.getInstance.Get ("TokushoURL"), Singleton<MC_Config>.getInstance.sWebUrl + "/"));
	}

	public void OnLinkToKessaihou()
	{
		Application.OpenURL(string.Format(Singleton<MC_CommonSetting>.getInstance.Get ("ShikinURL"), Singleton<MC_Config>.getInstance.sWebUrl + "/"));
	}

	/// <summary>
	/// Puts the shop back in WAIT after a cancel dialog closes.
	/// </summary>
	public void OnClose_CancelDialog()
	{
		this.eState = E_STATE.WAIT;
	}

	public enum DialogType
	{
		Error = 0,
		NoSupport,
		Cancel,
		Success,
		NoPayment,
		ageVerification,
		forUnder20,
	}

	public enum E_ERROR
	{
		NONE = 0,
		INIT,
		LIST,
		RESTORE,
		PURCHASE,
		BUYING,
		CONSUME,
		COMPLETE,
		MAX,
	}

	private enum E_STATE
	{
		NONE = 0,
		SETUP,
		DIALOG_AGECHECK,
		WAIT,
		BUY,
		RESTORE,
		MAX,
	}

	/// <summary>
	/// Each case shows a one-button dialog whose window name equals its message key; onWindowClick
	/// switches on that name to decide what closing does. Types without a case fall into the Error
	/// branch.
	/// </summary>
	public void Dialog(DialogType type, E_ERROR eDetail = E_ERROR.NONE)
	{
		Dictionary<string, string> dicButtonTextSet = new Dictionary<string, string>();
		string			strMessage	= string.Empty;

		switch (type)
		{
		case DialogType.Error:
		default:
			strMessage = Singleton<MC_CommonText>.getInstance.Get("Message_Payment_Error");
			dicButtonTextSet.Add(MC_WindowMng.KEY_C_BTN, Singleton<MC_CommonText>.getInstance.Get("Close"));
			this._createErrorDialog("Message_Payment_Error", 0, string.Empty, strMessage, MC_WindowMng.E_BTN_TYPE.ONE, dicButtonTextSet);
			break;

		case DialogType.NoSupport:
			strMessage = Singleton<MC_CommonText>.getInstance.Get("Message_Payment_NoSupport");
			dicButtonTextSet.Add(MC_WindowMng.KEY_C_BTN, Singleton<MC_CommonText>.getInstance.Get("Close"));
			this._createErrorDialog("Message_Payment_NoSupport", 0, string.Empty, strMessage, MC_WindowMng.E_BTN_TYPE.ONE, dicButtonTextSet);
			break;

		case DialogType.Cancel:
			strMessage = Singleton<MC_CommonText>.getInstance.Get("Message_Payment_Cancel");
			dicButtonTextSet.Add(MC_WindowMng.KEY_C_BTN, Singleton<MC_CommonText>.getInstance.Get("Close"));
			this._createErrorDialog("Message_Payment_Cancel", 0, string.Empty, strMessage, MC_WindowMng.E_BTN_TYPE.ONE, dicButtonTextSet);
			break;

		case DialogType.Success:
			strMessage = Singleton<MC_CommonText>.getInstance.Get("Message_Payment_Success");
			dicButtonTextSet.Add(MC_WindowMng.KEY_C_BTN, Singleton<MC_CommonText>.getInstance.Get("Close"));
			this._createErrorDialog("Message_Payment_Success", 0, string.Empty, strMessage, MC_WindowMng.E_BTN_TYPE.ONE, dicButtonTextSet);
			break;

		case DialogType.NoPayment:
			strMessage = Singleton<MC_CommonText>.getInstance.Get("Message_Payment_NoPayment");
			dicButtonTextSet.Add(MC_WindowMng.KEY_C_BTN, Singleton<MC_CommonText>.getInstance.Get("Close"));
			this._createErrorDialog("Message_Payment_NoPayment", 0, string.Empty, strMessage, MC_WindowMng.E_BTN_TYPE.ONE, dicButtonTextSet);
			break;
        }

	}
	
	/// <summary>
	/// ageVerification and forUnder20 get two-button No/Yes dialogs; other types get a one-button
	/// dialog named "Error", which onWindowClick answers by returning to the title scene.
	/// </summary>
	public void AgeVerifiDialog(DialogType type)
	{
		string	strTitle	= string.Empty;
		string	strMessage	= string.Empty;

		string	noButtonText		= Singleton<MC_CommonText>.getInstance.Get("No"    );
		string	yesButtonText		= Singleton<MC_CommonText>.getInstance.Get("Yes"   );
		Dictionary<string, string> dicButtonTextSet = new Dictionary<string, string>();
		
		switch (type)
		{
		case DialogType.Error:
		default:
			dicButtonTextSet.Add(MC_WindowMng.KEY_C_BTN, Singleton<MC_CommonText>.getInstance.Get("Close"));
			this._createErrorDialog("Error", 0, string.Empty, Singleton<MC_CommonText>.getInstance.Get("Message_NoSelectCard"), MC_WindowMng.E_BTN_TYPE.ONE, dicButtonTextSet);
			break;

		case DialogType.ageVerification:
			strTitle = Singleton<MC_CommonText>.getInstance.Get("StoneShop_ageVerifi_Title");
			strMessage = Singleton<MC_CommonText>.getInstance.Get("StoneShop_ageVerifi_Desc");
			dicButtonTextSet.Add(MC_WindowMng.KEY_L_BTN, Singleton<MC_CommonText>.getInstance.Get("No"));
			dicButtonTextSet.Add(MC_WindowMng.KEY_R_BTN, Singleton<MC_CommonText>.getInstance.Get("Yes"));
			this._createErrorDialog("ageVerification", 0, strTitle, strMessage, MC_WindowMng.E_BTN_TYPE.TWO, dicButtonTextSet);
			break;

		case DialogType.forUnder20:
			strTitle = Singleton<MC_CommonText>.getInstance.Get("StoneShop_forUnder20_Title");
			strMessage = Singleton<MC_CommonText>.getInstance.Get("StoneShop_forUnder20_Desc");
			dicButtonTextSet.Add(MC_WindowMng.KEY_L_BTN, Singleton<MC_CommonText>.getInstance.Get("No"));
			dicButtonTextSet.Add(MC_WindowMng.KEY_R_BTN, Singleton<MC_CommonText>.getInstance.Get("Yes"));
			this._createErrorDialog("forUnder20", 0, strTitle, strMessage, MC_WindowMng.E_BTN_TYPE.TWO, dicButtonTextSet);
			break;
		}
	}

    /// <summary>
    /// 回復時のメッセージ
    /// </summary>
    public void NowRecoveryDialog()
	{
		Singleton<MC_CommonText>.getInstance.Get("Message_Payment_Recover");
	}

	/// <summary>
	/// 決済完了時に表示される、購入報酬獲得ダイヤログのイニシャライズ(拡張用：縦スクロール、複数表示)
	/// </summary>
	/// <param name="lBonusRewardList"></param>
	public RewardDialog CreateRewardDialogLarge(List<L_BONUS_REWARD> lBonusRewardList)
	{
		// Instantiated under UI_Canvas at unit scale and activated before InitScrollViewDialog
		// fills it with the rewards.
		GameObject obj = (GameObject)Instantiate(Resources.Load(Path_RewardDialogLargePrefab));
		obj.name = "RewardDialog_L";
		obj.transform.SetParent(GameObject.Find("UI_Canvas").transform);
		obj.transform.localScale = UnityEngine.Vector3.one;
		obj.SetActive (true);
		
		RewardDialog rDialog = obj.GetComponent<RewardDialog> ();
		rDialog.InitScrollViewDialog (lBonusRewardList);

		return rDialog;
	}

	/// <summary>
	/// PartyTrackingイベント送信処理
	/// </summary>
	/// <param name="PRODUCTID"></param>
	public void SendPartyTrackPaymentEvent(string PRODUCTID)
	{
		Dictionary<string, object>	_dicData		= new Dictionary<string, object> ();
		_dicData.Add("PRODUCT_ID", PRODUCTID);
		List<L_PAYMENT_ITEM>	list = Singleton<MC_LocalData>.getInstance.loadData<L_PAYMENT_ITEM>(_dicData);

		if (list != null && list.Count > 0)
		{
		}
	}

	/// <summary>
	/// 購入処理開始
	/// </summary>
	public void PaymentStart()
	{
		// Same request as in Start; its callback sets SETUP, so Update runs the age check or list
		// load again.
		GetMasterPaymentAPI	GetMasterPaymentAPI	= new GetMasterPaymentAPI(_onGetMasterPaymentAPI);
		Singleton<MC_ApiMng>.getInstance.createApi("GetMasterPaymentAPI", GetMasterPaymentAPI);
		Singleton<MC_ApiMng>.getInstance.request("GetMasterPaymentAPI");
	}

	/// <summary>
	/// 購入
	/// </summary>
	public void SendPayBuyingAPI()
	{
		// リンゴ課金処理用のレシピトークンはローカルに保存されているので、再度取ることはしない。

		// 確定処理(購入判定をサーバされる)をサーバへ送信する。
		PayBuyingAPI	PayBuyingAPI	= new PayBuyingAPI(this.LPayment.PRODUCT_ID, this.LPayment.PAYMENT_ID, this.LPayment.RECEIPT_ID, this.LPayment.IOS_RECEIPT, this.LPayment.ANDROID_SIGNED_DATA, this.LPayment.ANDROID_SIGNATURE, _onPayBuyingAPI);
		// The answer arrives in _onPayBuyingAPI.
		Singleton<MC_ApiMng>.getInstance.createApi("PayBuyingAPI", PayBuyingAPI);
		Singleton<MC_ApiMng>.getInstance.request("PayBuyingAPI");
	}

	/// <summary>
	/// 購入の是非確定
	/// </summary>
	public void PayCompleteAPI()
	{
		// ストア判定を通過したということを判断する
		PayCompleteAPI	PayCompleteAPI	= new PayCompleteAPI(this.LPayment.PRODUCT_ID, this.LPayment.PAYMENT_ID, this.LPayment.RECEIPT_ID, "3" , _onPayCompleteAPI);
		// The answer arrives in _onPayCompleteAPI; LPayment has by then been replaced with the
		// server's record by _onPayBuyingAPI.
		Singleton<MC_ApiMng>.getInstance.createApi("PayCompleteAPI", PayCompleteAPI);
		Singleton<MC_ApiMng>.getInstance.request("PayCompleteAPI");
	}

	private void _onGetMasterPaymentAPI(bool bConnect)
	{
		if (bConnect == false)
		{
			return;
		}

		// IAP is initialised on the first successful master-data fetch.
		if (IAPMng.m_Singleton.GetInitialized() == false)
		{
			IAPMng.m_Singleton.InitializeIAP();
		}

		// The next Update runs _updateSetup.
		this.eState = E_STATE.SETUP;
	}

	private void _onGetMasterPaymentAPIResult(bool bConnect)
	{
		if (bConnect == false)
		{
			return;
		}
		
		// Last step of the purchase chain: purchasing reopens and the success dialog appears;
		// closing it updates the home status and rebuilds the list.
		this.eState = E_STATE.WAIT;

		// success
		this.Dialog(DialogType.Success);
	}

	private void getMasterPaymentApiCallBack()
	{
		//初期データを保存した後でlaw-list
		StartCoroutine(this._loadItemList());
	}

	private void _onPayBuyingAPI(bool bConnect)
	{
		if (bConnect == false)
		{
			return;
		}

		// On 200 the server's payment record from MC_GameData replaces the saved one and
		// completion is requested. On 409 the saved record is removed. Any other code keeps it.
		// Both error cases show the payment error dialog, which leads to the title scene.
		if ((int)Singleton<MC_GameData>.getInstance.cResult.CODE == 200)
		{
			//パラメータ保存
			this.SetLocalData(Singleton<MC_GameData>.getInstance.cL_Payment);
			this.PayCompleteAPI();
		}
		else if ((int)Singleton<MC_GameData>.getInstance.cResult.CODE == 409)
		{
			// IAPで成功して、サーバで失敗している内容は
			// そもそもが不正決済であること。
			this.DelLoalData();
			this.Dialog(DialogType.Error, E_ERROR.BUYING);
			this.bBackButton = false;
		}
		else
		{
			// iosのみ	iOSの課金の場合、レシートのステータスコード：21xxx以上は認識できないエラーを発生しているのでAPI処理自体が発生しない。
			this.Dialog(DialogType.Error, E_ERROR.BUYING);
			this.bBackButton = false;
		}
	}

	private void _onPayCompleteAPI(bool bConnect)
	{
		if (bConnect == false)
		{
			return;
		}

		// The saved record is removed only on 200, but the user-info refresh below follows
		// whatever the code.
		if ((int)Singleton<MC_GameData>.getInstance.cResult.CODE == 200)
		{
			this.DelLoalData();
		}
		else
		{
			// iosのみ	iOSの課金の場合、レシートのステータスコード：21xxx以上は認識できないエラーを発生しているのでAPI処理自体が発生しない。

			// 決済が失敗したら消す。
			// もしここまで来てもう一度処理した場合は決済処理が以前の決済番号として記憶されているのでサーバが決済エラーを返す。
			// クライアントはエラーを受け取ったら情報を消すしかありえない。
		}

		this.bBackButton = false;

		GetUserInfoAPI	GetUserInfoAPI	= new GetUserInfoAPI(_onGetUserInfoAPI);
		Singleton<MC_ApiMng>.getInstance.createApi("GetUserInfoAPI", GetUserInfoAPI);
		Singleton<MC_ApiMng>.getInstance.request("GetUserInfoAPI");
	}

	/// <summary>
	/// ユーザ情報を確定させるためにサーバから再度取得
	/// </summary>
	/// <param name="bConnect"></param>
	private void _onGetUserInfoAPI(bool bConnect)
	{
		if (bConnect == false)
		{
			return;
		}
		// Master data is fetched again with the result callback, which ends the chain.
		GetMasterPaymentAPI	GetMasterPaymentAPI	= new GetMasterPaymentAPI(_onGetMasterPaymentAPIResult);
		Singleton<MC_ApiMng>.getInstance.createApi("GetMasterPaymentAPI_Result", GetMasterPaymentAPI);
		Singleton<MC_ApiMng>.getInstance.request("GetMasterPaymentAPI_Result");
	}

	/// <summary>
	/// 課金EPIのあポンズ
	/// </summary>
	/// <param name="bConnect"></param>
	private void _onPayBuyingRestoreAPI(bool bConnect)
	{
		if (bConnect == false)
		{
			// When the connection fails, a 500 code removes the saved record; other failures keep
			// it.
			if ((int)Singleton<MC_GameData>.getInstance.cResult.CODE == 500)
			{
				// サーバーが復旧処理を知らない。
				this.DelLoalData();
			}
			return;
		}

		if ((int)Singleton<MC_GameData>.getInstance.cResult.CODE == 200)
		{
			// Read before DelLoalData below, since the record is removed whether or not the
			// completion request goes out; indexing [0] throws if nothing is saved.
			L_PAYMENT lpayment = Singleton<MC_LocalData>.getInstance.loadData<L_PAYMENT>()[0];

			PayCompleteAPI	PayCompleteAPI	= new PayCompleteAPI(lpayment.PRODUCT_ID, lpayment.PAYMENT_ID, lpayment.RECEIPT_ID, "3" , _onPayCompleteRestoreAPI);
			Singleton<MC_ApiMng>.getInstance.createApi("PayCompleteRestoreAPI", PayCompleteAPI);
			Singleton<MC_ApiMng>.getInstance.request("PayCompleteRestoreAPI");
		}
		// Runs for every connected reply, including codes other than 200, so the record is gone
		// after one restore attempt.
		this.DelLoalData();
	}

	private void _onPayCompleteRestoreAPI(bool bConnect)
	{
		if (bConnect == false)
		{
			return;
		}

		if ((int)Singleton<MC_GameData>.getInstance.cResult.CODE == 200)
		{
			this.DelLoalData();
		}

		// User data is refreshed whatever the completion code.
		GetUserInfoAPI	GetUserInfoAPI	= new GetUserInfoAPI(_onGetUserInfoRestoreAPI);
		Singleton<MC_ApiMng>.getInstance.createApi("GetUserInfoRestoreAPI", GetUserInfoAPI);
		Singleton<MC_ApiMng>.getInstance.request("GetUserInfoRestoreAPI");
	}

	private void _onGetUserInfoRestoreAPI(bool bConnect)
	{
		if (bConnect == false)
		{
			return;
		}

		// 取得できたのでホーム所持ミク数を更新
		if (this.cHome != null)
		{
			this.cHome.UpdateUserStatus();
		}

		// ストア側未処理分のフラグを落とし込み
		if (this.PProduct != null)
		{
			// Tells the store that the restored product has been handled, so it is no longer kept
			// as a pending purchase.
			IAPMng.m_Singleton.ConfirmPendingPurchase(this.PProduct);
		}
	}

	public void SetLocalData(L_PAYMENT lPayment)
	{
				
		// LPayment and the saved copy are set together; the restore callbacks read the saved copy.
		this.LPayment = lPayment;

		Singleton<MC_LocalData>.getInstance.saveData<L_PAYMENT>(lPayment);
	}

	/// <summary>
	/// Called once a payment is completed, rejected with 409, or restored.
	/// </summary>
	public void DelLoalData()
	{
		Singleton<MC_LocalData>.getInstance.removeData<L_PAYMENT>();
	}

	public L_PAYMENT GetLoalData()
	{
		// Throws when nothing is saved; GetLocalPayment returns null in that case instead.
		L_PAYMENT lPayment = Singleton<MC_LocalData>.getInstance.loadData<L_PAYMENT>()[0];

		return lPayment;
	}

	public L_PAYMENT GetLocalPayment()
	{
		List<L_PAYMENT> _lData = Singleton<MC_LocalData>.getInstance.loadData<L_PAYMENT>();
		if (0 == _lData.Count)
		{
			return null;
		}

		return _lData[0];
	}

	private void _createErrorDialog(string name, int eErrorDetail, string title, string message, MC_WindowMng.E_BTN_TYPE type, Dictionary<string, string> _buttondic)
	{
		// Title and message go in first, then each button text; Dictionary.Add throws on a
		// duplicate key, so button keys must differ from KEY_TITLE and KEY_MESSAGE.
		Dictionary<string, string>	pcDataList = new Dictionary<string, string>();
    	pcDataList.Add(MC_WindowMng.KEY_TITLE, title);
		pcDataList.Add(MC_WindowMng.KEY_MESSAGE, message);

		if (_buttondic != null)
		{
			foreach(var indx in _buttondic.Keys)
			{
				pcDataList.Add(indx, _buttondic[indx]);
			}
		}

		// All four button callbacks go to onWindowClick, which tells dialogs apart by the name
		// passed here.
		Singleton<MC_WindowMng>.getInstance.addCommonPrefab(
			MC_WindowMng.E_ADD_MODE.CHANGE,
			name,
			pcDataList,
			type,
			0,
			onWindowClick, onWindowClick, onWindowClick, onWindowClick);
	}

	public void onWindowClick(GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType)
	{
		// go.name matches the name given to _createErrorDialog; names without a case just close
		// the window.
		switch (go.name)
		{
		case "Message_Payment_NoSupport":
			/// 端末自体がサポート対象外。 決済権限のメッセージ。
			/// そもそも決済権限がおりないので、買い物を抜ける、（ショップ画面そのものを抜ける。）
			Singleton<MC_WindowMng>.getInstance.closeWindow(0);
			Singleton<MC_GameMain>.getInstance.changeScene(MC_GameMain.E_SCENE.TITLE);
			break;

		case "Message_Payment_Cancel":
			/// 決済キャンセルの場合
			/// ユーザー任意のタイミングなので、商品一覧が更新・進めることはできるようにしておく。
			Singleton<MC_WindowMng>.getInstance.closeWindow(0);
			this.eState = E_STATE.WAIT;
			break;

		case "Message_Payment_Error":
			/// サーバ内部でのエラーが発生している。
			/// このうちでは判断が出来ないので、一度閉じる
			Singleton<MC_WindowMng>.getInstance.closeWindow(0);
			Singleton<MC_GameMain>.getInstance.changeScene(MC_GameMain.E_SCENE.TITLE);
			break;
			
		case "Message_Payment_Success":
			/// 購入成功時の処理
			/// ここに来た場合は購入が成功して、データを更新ができ、回収も行った場合に通る。
			/// ただし、エラーの場合もここに来る場合があるので気をつけること。
			if (MC_Master.nSceneNum != 800)
			{
				Singleton<MC_WindowMng>.getInstance.closeWindow(0);

				// 購入に伴ってホーム所持ミク数を更新
				this.cHome.UpdateUserStatus();
				// 購入に伴って購入一覧を更新
				this.Reload();

				// 購入報酬ダイアログを表示
				if (Singleton<MC_GameMaster>.getInstance.sBonus != null)
				{
					// When sBonus is set, its rewards are shown in the large reward dialog after
					// the list rebuild.
					CreateRewardDialogLarge(Singleton<MC_GameMaster>.getInstance.sBonus);
				}
				else
				{
					// 報酬無しだが次へ..
				}
			}
			else
			{
				//激ロイ中の購入で専用のエラー文出しても使い勝手が悪いのでエラー
				actQuestBack();
			}

			break;

		case "Message_Payment_NoPayment":
			/// もう購入画面が呼ばれているのに、このメッセージが出た場合、
			/// 総当たり攻撃のような形で決済をダメにしたいということが判断できる。
			/// とはいえ、ユーザー側にただ迷惑をかけるわけにもいかないので、履歴は残しつつ、おとなしくさせる。
			Singleton<MC_WindowMng>.getInstance.closeWindow(0);
			break;

        case "Error":
			/// サーバ内部でのエラーが発生している。
			/// このうちでは判断が出来ないので、一度閉じる
			Singleton<MC_WindowMng>.getInstance.closeWindow(0);
			Singleton<MC_GameMain>.getInstance.changeScene(MC_GameMain.E_SCENE.TITLE);
            break;

		case "ageVerification":
			Singleton<MC_WindowMng>.getInstance.closeWindow(0);

			// ONE accepts: the list is built and the key saved so the dialog is skipped next time;
			// any other result opens the under-20 dialog.
			if (eBtnType == MC_WindowMng.E_BTN_TYPE.ONE)
			{
				// APIを呼んだときと同じ処理
				this.getMasterPaymentApiCallBack();

				PlayerPrefs.SetInt(DIALOG_AGE_CHECK, 1);
				PlayerPrefs.Save();
			}
			else
			{
				// 20才未満確認ダイヤログ表示へ
				this.AgeVerifiDialog(DialogType.forUnder20);
			}
			break;

		case "forUnder20":
			Singleton<MC_WindowMng>.getInstance.closeWindow(0);

			// ONE again accepts and saves the key; any other result leaves the shop for My Page.
			if (eBtnType == MC_WindowMng.E_BTN_TYPE.ONE)
			{
				// APIを呼んだときと同じ処理
				this.getMasterPaymentApiCallBack();
				
				PlayerPrefs.SetInt(DIALOG_AGE_CHECK, 1);
				PlayerPrefs.Save();
			}
			// NO選択でホーム画面に戻る
			else
			{
				this.sendBackSceneToMyPage();
			}
			break;
		default :
			Singleton<MC_WindowMng>.getInstance.closeWindow(0);
			break;
		}
	}

	/// <summary>
	/// Must be set before the page finishes hiding in scene 800 or a success dialog closes there.
	/// </summary>
	public void setQuestBackAction(UnityAction act) { this.actQuestBack = act; }
}
