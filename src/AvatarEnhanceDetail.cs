/*
 * Runs the detail screen for ranking up one avatar item. It looks up the selected item, asks the
 * server for the rank-up requirement list and makes sure the "material" asset bundle is present.
 * It then builds one row per material or avatar-item requirement and enables the rank-up button
 * only if no row is short. Two flags, isMaterialListLoaded and isMaterialBundleLoaded, let
 * whichever async callback finishes last call InitLoad. The rank-up button chains three API calls
 * (rank up, refetch user items, refetch user materials) and ends in a result dialog; closing that
 * dialog calls Reload, which clears all per-item state and runs Init again. SetEnd puts the
 * costume scene back and destroys this object; the back button, footer taps and error paths all
 * use it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;
using System.Collections.Generic;

public class AvatarEnhanceDetail : MonoBehaviour {
	/// <summary>
	/// Set in Init from a parent component. Used to refresh the user status when the result dialog
	/// closes.
	/// </summary>
	private Home cHome;
	/// <summary>
	/// Init points this footer's onEndTap at OnEndTap, so footer menu taps close this screen.
	/// </summary>
	private Footer cFooter;

	/// <summary>
	/// Filled in Init from the first U_STATUS record.
	/// </summary>
	public int userId;
	/// <summary>
	/// Cost ceiling from U_STATUS.AVATAR_COST_MAX. A worn item's new cost is checked against it in
	/// _onRequireRankUpMaterialListAPI.
	/// </summary>
	public int avatarCost;
	/// <summary>
	/// User item ID of the item being ranked up. It must be set before Init. Same-kind items with
	/// this ID are left out of the material count.
	/// </summary>
	public int ItemId;
	/// <summary>
	/// Name of the costume scene GameObject. SetEnd and Reload find that scene by this name through
	/// GameObject.Find.
	/// </summary>
	public string Type;
	/// <summary>
	/// Current rank, copied in Init and sent with the rank-up request.
	/// </summary>
	private int rank = 0;
	private bool isSetOn = false;
	/// <summary>
	/// True when one more rank reaches the cap, e.g. RANK 4 with MAX_RANK 5.
	/// </summary>
	private bool isRankMax = false;
	/// <summary>
	/// False from Start and Reload until InitLoad has built the rows.
	/// </summary>
	public bool isInitEnd = false;
	/// <summary>
	/// Set in OnDestroy so that a footer callback arriving after destruction returns early.
	/// </summary>
	private bool isDestroy = false;
	// エリアプレファブ保存先
	List<GameObject> rankUpObj = new List<GameObject>();
	/// <summary>
	/// List screen that this detail screen was opened from. It is shown again on back and destroyed
	/// on footer taps.
	/// </summary>
	private GameObject avatarEnhanceObj;
	private GameObject RankUpExplainWindowObj;
	private GameObject MaterialWindowObj;
	private Scrollbar scrollbarObj;
	private GameObject costumeScene;

	/// <summary>
	/// Selected item record. Both async callbacks and InitLoad read it.
	/// </summary>
	L_USER_AVATAR_ITEM vAvatarItem;
	RankUpType rankUpType;
	/// <summary>
	/// Reset by Reload. The requirement callback adds to these totals with +=, so without the reset
	/// a second load would double the gold and cost.
	/// </summary>
	int rankUpItemId = 0;
	int rankUpGolds = 0;
	int rankUpCosts = 0;
	/// <summary>
	/// Set when ranking up a worn item would push some avatar past avatarCost. OnRankUpButton then
	/// refuses to send the request.
	/// </summary>
	bool isCostOver = false;
	/// <summary>
	/// Set when a required same-kind item is favorited or worn and there are not enough spare
	/// copies. InitLoad then shows a lock dialog.
	/// </summary>
	bool isFavorite = false;
	bool isWear = false;
	/// <summary>
	/// Keyed by required avatar-item ID.
	/// </summary>
	Dictionary<int, L_USER_AVATAR_ITEM> userItems = new Dictionary<int, L_USER_AVATAR_ITEM>();
	Dictionary<int, L_USER_AVATAR_MATERIAL> userMaterials = new Dictionary<int, L_USER_AVATAR_MATERIAL>();
	/// <summary>
	/// Per required avatar-item ID, the number of owned same-kind items that can be consumed. A
	/// favorited item, a worn item and the item itself are not counted.
	/// </summary>
	Dictionary<int, int> userItemCnt = new Dictionary<int, int>();
	/// <summary>
	/// Replaced by the requirement callback. InitLoad reads it to build the rows.
	/// </summary>
	List<M_AVATAR_ITEM_RANK_UP_MATERIAL_ITEM> rankUpDatas = new List<M_AVATAR_ITEM_RANK_UP_MATERIAL_ITEM>();
	int errCode = 0;
	/// <summary>
	/// Set by the requirement callback. Cleared in Init before the request goes out.
	/// </summary>
	private bool isMaterialListLoaded = false;
	/// <summary>
	/// True either because the bundle was already present at Init or because its download callback
	/// fired.
	/// </summary>
	private bool isMaterialBundleLoaded = false;
	
	GameObject commonDialogGameObj;

	/// <summary>
	/// Table position saved when the rank-up button is pressed.
	/// </summary>
	private Vector3 TableObjPosition = Vector3.zero;
	/// <summary>
	/// Guards against a double tap on back. SetEnd also reads it to rewrite the option button
	/// label.
	/// </summary>
	bool isBackButton;

	// Use this for initialization
	void Start () {
		isDestroy = false;
		// Each reference is looked up only if it is still null, so values assigned before Start
		// are kept.
		if ((avatarEnhanceObj == null)) {
			avatarEnhanceObj = GameObject.Find("AvatarEnhance");
		}
		if ((RankUpExplainWindowObj == null)) {
			RankUpExplainWindowObj = GameObject.Find("RankUpExplainWindow");
		}
		if ((MaterialWindowObj == null)) {
			MaterialWindowObj = GameObject.Find("MaterialWindow");
		}
		if ((scrollbarObj == null)) {
			// Follows a fixed hierarchy path. A missing object anywhere on it throws here.
			scrollbarObj = GameObject.Find("AvatarEnhanceDetail").transform.FindChild("ScrollView").transform.FindChild("Scrollbar Vertical").GetComponent<Scrollbar>();
		}
		isInitEnd = false;
	}

	// Update is called once per frame
	void Update () {
	}

	void OnDestroy () {
		// Checked by OnEndTap. The footer keeps its callback after this object is gone.
		this.isDestroy = true;
	}

	/// <summary>
	/// Entry point, called from outside and again by Reload. It starts both async loads, and
	/// InitLoad follows once both are done.
	/// </summary>
	public void Init() {
		cHome = GetComponentInParent<Home>();

		cFooter = GameObject.Find("Footer").GetComponent<Footer>();
		cFooter.onEndTap = OnEndTap;

		GameObject navigationBarObj = gameObject.transform.FindChild("NavigationBar").gameObject;

		// Each navigation bar sprite is replaced only when the bundle holds it. Otherwise the
		// prefab's image stays.
		AssetBundle assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle("uiparts");
		Sprite sprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Background"));
		if (sprite != null) {
			navigationBarObj.GetComponent<Image>().sprite = sprite;
		}
		
		GameObject BackButtonObj = navigationBarObj.transform.FindChild("BackButton").gameObject;
		sprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Button_Back"));
		if (sprite != null) {
			BackButtonObj.GetComponent<Image>().sprite = sprite;
		}

		GameObject OptionButtonObj = navigationBarObj.transform.FindChild("OptionButton").gameObject;
		sprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Button"));
		if (sprite != null) {
			OptionButtonObj.GetComponent<Image>().sprite = sprite;
		}

		// Takes the first stored status record. An empty result makes the [0] index throw.
		U_STATUS uStatus = MC_LocalData.getInstance.loadData<U_STATUS>(null, MC_LocalData.E_CONDITION.AND)[0];
		userId = uStatus.USER_ID;
		avatarCost = uStatus.AVATAR_COST_MAX;

		MC_AvatarItem avatarItem = GetComponent<MC_AvatarItem>();
		rankUpType = new RankUpType();

		// 選択アバターアイテム取得
		vAvatarItem = avatarItem.GetUserAvatarItem(ItemId);
		// An item already at its cap gets a dialog, then SetEnd(true) resets the list and destroys
		// this screen. The return skips both loads.
		if (vAvatarItem.RANK == vAvatarItem.MAX_RANK) {
			//MaxRank
			DisplayDialog(MC_CommonText.getInstance.Get("CostumeEnhanceDetail_MaxRankTitle"), MC_CommonText.getInstance.Get("CostumeEnhanceDetail_MaxRank"));
			SetEnd(true);
			return;
		}

		rank = vAvatarItem.RANK;
		if ((vAvatarItem.RANK + 1) == vAvatarItem.MAX_RANK) {
			isRankMax = true;
		} else {
			isRankMax = false;
		}
		// A STATUS of 2 is the same value later treated as "worn" for isWear and the cost check.
		if (vAvatarItem.STATUS == 2) {
			isSetOn = true;
		} else {
			isSetOn = false;
		}

		isMaterialListLoaded = false;
		// If the bundle is already present, this flag is true up front, so the list callback alone
		// triggers InitLoad.
		isMaterialBundleLoaded = Singleton<AssetBundleMng>.getInstance.isAssetBundle("material");
		// [改良]必要マテリアルリストを取得
		RequireRankUpMaterialList(ItemId, vAvatarItem.AVATAR_ITEM_ID, vAvatarItem.RANK);

		// material bundle 読込
		if (!isMaterialBundleLoaded) {
			// InitLoad runs once both the material list and the material bundle are ready.
			GetAssetBundleMaterial();
		}
	}

	/// <summary>
	/// Builds the requirement rows under "Table", sets the header texts and sprites, and slides the
	/// screen in. It runs only after both the list and the bundle are ready.
	/// </summary>
	private void InitLoad() {
		GameObject TableObj = GameObject.Find("Table");
		GameObject AttachObj = null;
		int cnt = 1;
		// Starts false for an empty list, so no requirements means the button stays disabled.
		bool isRankUp = rankUpDatas.Count > 0;

		foreach (M_AVATAR_ITEM_RANK_UP_MATERIAL_ITEM data in rankUpDatas) {
			// Requirements with a zero or negative quantity get no row and cannot block the rank
			// up.
			if (data.MATERIAL_NUM <= 0) {
				continue;
			}
			//「アバター天井」はマテリアル表示ではない為ループをスキップ
			//「アバターレアリティ上昇」はマテリアル表示ではない為ループをスキップ
			if (data.RANK_UP_TYPE == rankUpType.GOLD || data.RANK_UP_TYPE == rankUpType.COST || data.RANK_UP_TYPE == rankUpType.AVATAR_RECYCLE) {
				continue; 
			}

			AttachObj = null;
			// The template is activated before cloning so the clone starts active. The template
			// itself is hidden again after the loop.
			MaterialWindowObj.SetActive(true);
			AttachObj = Instantiate(MaterialWindowObj);
			// D3 pads the index, so rows are named MaterialWindow001, MaterialWindow002 and so on.
			AttachObj.name = "MaterialWindow" + cnt.ToString("D3");
			AttachObj.SetActive(true);
			// Kept so that Reload can destroy these rows before rebuilding.
			rankUpObj.Add(AttachObj);
			AttachObj.transform.parent = TableObj.transform;
			AttachObj.transform.localPosition = TableObj.transform.position;
			AttachObj.transform.localScale = Vector3.one;

			string ItemAssetPath = string.Empty;
			string ItemAssetName = string.Empty;
			string ItemName = string.Empty;
			int ItemCnt = 0;
			int ItemNeeds = 0;
			int Rank = 0;
			// Owned count comes from userMaterials and falls back to 0 when the material is not
			// owned. Rank stays 0, so SetItemRecord hides the rank badge.
			if (data.RANK_UP_TYPE == rankUpType.MATERIAL) {
				// マテリアル
				L_USER_AVATAR_MATERIAL userMat = null;
				userMaterials.TryGetValue(data.MATERIAL_ID, out userMat);

				ItemAssetPath = data.MATERIAL_ASSET_PATH;
				ItemAssetName = data.MATERIAL_ASSET_NAME;
				ItemName = data.MATERIAL_NAME;
				if (userMat != null) {
					ItemCnt = userMat.MATERIAL_CNT;
				} else {
					ItemCnt = 0;
				}
				ItemNeeds = data.MATERIAL_NUM;
				Rank = 0;

			} else if (data.RANK_UP_TYPE == rankUpType.AVATAR_ITEM) {
				// アバターアイテム
				L_USER_AVATAR_ITEM userItem = null;
				// For avatar-item requirements the owned count is userItemCnt's spare count, and
				// TryGetValue leaves it at 0 when the ID is absent.
				int id = 0;
				userItems.TryGetValue(data.MATERIAL_ID, out userItem);
				userItemCnt.TryGetValue(data.MATERIAL_ID, out id);
				// The icon name depends on whether the required rank is the cap, e.g. ID 1203 at
				// max rank gives "1203_Max_Icon", otherwise "1203_Icon".
				if (data.MATERIAL_RANK == data.MAX_RANK) {
					ItemAssetPath = data.ICON_ASSET_PATH;
					ItemAssetName = data.MATERIAL_ID.ToString() + "_Max_Icon";
				} else {
					ItemAssetPath = data.ICON_ASSET_PATH;
					ItemAssetName = data.MATERIAL_ID.ToString() + "_Icon";
				}
				ItemName = data.ITEM_NAME;
				ItemCnt = id;
				ItemNeeds = data.MATERIAL_NUM;
			}
			// Rank is 0 on every path through this loop, so the badge is hidden on every row built
			// here.
			SetItemRecord(AttachObj, ItemAssetPath.ToLower(), ItemAssetName, ItemName, ItemCnt, ItemNeeds, Rank);
			// One short row is enough to disable the button for the whole rank up.
			if (ItemCnt < ItemNeeds) {
				isRankUp = false;
			}
			cnt++;
		}

		//	ボタン非活性をここで実現
		SetRankUpItemData(vAvatarItem.ITEM_NAME, vAvatarItem.RANK, (vAvatarItem.RANK + 1), rankUpGolds, isRankUp);
		// The lock dialog appears only when the rank up is blocked. If both flags are set, the
		// "worn" message wins because it is assigned second. With neither flag set, the screen
		// stays open with the button disabled.
		if (!isRankUp) {
			string title = MC_CommonText.getInstance.Get("Attention");
			string text = string.Empty;
			if (isFavorite) {
				// お気に入り
				text = MC_CommonText.getInstance.Get("CostumeErrCodeRecycleIsLock");
			}
			if (isWear) {
				// 着用中
				text = MC_CommonText.getInstance.Get("CostumeErrCodeRecycleIsSetOn");
			}
			if (text != string.Empty) {
				DisplayDialog(title, text);
				SetEnd(true);
			}
		}

		setLoadIngText(false);

		// Set before the header sprites load. Outside code polling this flag sees true at this
		// point.
		isInitEnd = true;

		AssetBundle uiPartsAssetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle("uiparts");
		Sprite ExplainWindowSprite = null;
		ExplainWindowSprite = uiPartsAssetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Card_Deck_Formation_BackGround_info"));
		if (RankUpExplainWindowObj != null) {
			RankUpExplainWindowObj.GetComponent<Image>().sprite = ExplainWindowSprite;
		}

		ExplainWindowSprite = uiPartsAssetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Dialog_Button_Yes"));
		// GameObject.Find is used for each header element, so these names must exist in the active
		// scene.
		GameObject.Find("ButtonExecRankUp").GetComponent<Image>().sprite = ExplainWindowSprite;
		GameObject.Find("ButtonExecRankUp").transform.FindChild("Text").GetComponent<Text>().text = MC_CommonText.getInstance.Get("CostumeRankUp");

		ExplainWindowSprite = uiPartsAssetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_Strengthen_Dialog_CostumeName_Background"));
		GameObject.Find("TextArea01ClothesName").GetComponent<Image>().sprite = ExplainWindowSprite;

		ExplainWindowSprite = uiPartsAssetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_Strengthen_Dialog_CostumeRank_Background"));
		GameObject.Find("TextArea02ClotherRank").GetComponent<Image>().sprite = ExplainWindowSprite;
		GameObject.Find("TextArea02ClotherRank").transform.FindChild("01ClotherRankText").GetComponent<Text>().text = MC_CommonText.getInstance.Get("CostumeRank");

		ExplainWindowSprite = uiPartsAssetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_Strengthen_Text_Background"));
		GameObject.Find("CostumeStrengthenTextBackground").GetComponent<Image>().sprite = ExplainWindowSprite;
		GameObject.Find("CostumeStrengthenTextBackground").transform.FindChild("LabelTextColomn01").GetComponent<Text>().text = MC_CommonText.getInstance.Get("CostumeMaterial");
		GameObject.Find("CostumeStrengthenTextBackground").transform.FindChild("LabelTextColomn02").GetComponent<Text>().text = MC_CommonText.getInstance.Get("Needs");
		GameObject.Find("CostumeStrengthenTextBackground").transform.FindChild("LabelTextColomn03").GetComponent<Text>().text = MC_CommonText.getInstance.Get("Count");

		//　マテリアルサンブルオブジェクトの非表示設定
		if (MaterialWindowObj != null) {
			// Hides the row template again after it was activated for cloning.
			MaterialWindowObj.SetActive(false);
		}

		// Slides the screen to x = 0. Reload first moves it to x = 1000, so it slides in from the
		// side.
		StartToEnhanceDetail();
		if (scrollbarObj != null) {
			// 1.0 is the scrollbar's end value; with Unity's default bottom-to-top direction that
			// is the top.
			scrollbarObj.value = 1.0f;
		}
	}

	/// <summary>
	/// Footer menu tap. It closes this screen without resetting the list tables and then destroys
	/// the list screen too.
	/// </summary>
	private void OnEndTap(string menuname) {
		if (this.isDestroy) {
			return;
		}
		SetEnd(false);

		if (avatarEnhanceObj != null) {
			GameObject.Destroy(avatarEnhanceObj);
		}
	}

	/// <summary>
	/// ランクアップを実行するボタンをタップした時
	/// </summary>
	public void OnRankUpButton() {
		// The cost check is done locally, from the flag set when the requirements loaded. No
		// request is sent when the cost would go over.
		if (isCostOver) {
			//cost over
			string title = MC_CommonText.getInstance.Get("Costume_CostLabel") + MC_CommonText.getInstance.Get("Over");
			string text = MC_CommonText.getInstance.Get("CostumeErrCodeOverCost");
			DisplayDialog(title, text);
			SetEnd(true);
			return;
		}

		// The result arrives through the rank-up, item-refetch and material-refetch callbacks,
		// which end in OnResult.
		RankUpAvatarItemApi(ItemId, rank);
		rankUpItemId = ItemId;
		// Records where the table was scrolled when the rank up started.
		TableObjPosition = GameObject.Find("Table").transform.localPosition;
	}

	/// <summary>
	/// The dialog is named "RankUpError", so closing it in onWindowClick takes the user back to the
	/// list screen. The same handler is passed for all four button callbacks.
	/// </summary>
	private void DisplayDialog(string title, string text) {
		Dictionary<string, string> dicParam = new Dictionary<string, string>();
		dicParam.Add(MC_WindowMng.KEY_TITLE, title);
		dicParam.Add(MC_WindowMng.KEY_MESSAGE, text);
		dicParam.Add(MC_WindowMng.KEY_C_BTN, MC_CommonText.getInstance.Get("OK"));
		MC_WindowMng.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, "RankUpError", dicParam, MC_WindowMng.E_BTN_TYPE.ONE, 0f, onWindowClick, onWindowClick, onWindowClick, onWindowClick);
	}
	
	/// <summary>
	/// ランクアップしたときのAPI発行
	/// </summary>
	/// <param name="rank"></param>
	public void RankUpAvatarItemApi(int itemId, int rank) {
		// Registered under a fixed key, so a new request replaces the API object stored under that
		// name.
		RankUpAvatarItemAPI api = new RankUpAvatarItemAPI(itemId, rank, _onRankUpAvatarItemAPI);
		MC_ApiMng.getInstance.createApi("RankUpAvatarItemAPI", api);
		MC_ApiMng.getInstance.request("RankUpAvatarItemAPI");
	}
	
	/// <summary>
	/// Turns the game-wide avatar-item error code into a dialog. The title says error unless the
	/// code is 0.
	/// </summary>
	public void OnResult() {
		string message = string.Empty;
		string title = MC_CommonText.getInstance.Get("Costume_Enhance") + MC_CommonText.getInstance.Get("Error");
		bool isSucceeded = false;

		switch (MC_GameMaster.getInstance.nAvatarItemErrCode) {
			case 0:			// 正常終了
				isSucceeded = true;
				title = MC_CommonText.getInstance.Get("Costume_Enhance") + MC_CommonText.getInstance.Get("Success");
				message = MC_CommonText.getInstance.Get("Costume_EnhanceSeuccess");
				break;
			case 602:		// 素材不足
				message = MC_CommonText.getInstance.Get("CostumeErrCodeNonMaterial");
				break;
			case 603:		// 所持ゴールド不足
				message = MC_CommonText.getInstance.Get("Message_NonGP");
				break;
			case 604:		// アバター最大、コストオーバー
				message = MC_CommonText.getInstance.Get("CostumeErrCodeOverCost");
				break;
			case 605:		// 上限ランク
				message = MC_CommonText.getInstance.Get("CostumeErrCodeMaxRank");
				break;
			case 608:		// 着用中のため変更不可
				message = MC_CommonText.getInstance.Get("CostumeErrCodeIsWear");
				break;
			case 609:		// お気に入りのためロック中
				message = MC_CommonText.getInstance.Get("CostumeErrCodeIsFavorite");
				break;
			case 610:		// 他ユーザによりユーザデータが更新済み
				message = MC_CommonText.getInstance.Get("Message_PlzDoRetry");
				break;
			default:
				// Unknown codes show the generic rank-up failure text with the raw code appended.
				message = MC_CommonText.getInstance.Get("CostumeErrCodeRankUpNg") + "ErrorCode : " + MC_GameMaster.getInstance.nAvatarItemErrCode;
				break;

		}
		
		if (isSucceeded) {
			// The sound effect plays only on success.
			MC_Sound.getInstance.loadPlaySE("miku_voice_003");
		}

		Dictionary<string, string> dicParam = new Dictionary<string, string>();
		dicParam.Add(MC_WindowMng.KEY_TITLE, title);
		dicParam.Add(MC_WindowMng.KEY_MESSAGE, message);
		dicParam.Add(MC_WindowMng.KEY_C_BTN, MC_CommonText.getInstance.Get("OK"));
		// The dialog is named "RankUpResult" whether or not the rank up worked. Closing it always
		// refreshes the status and reloads.
		MC_WindowMng.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, "RankUpResult", dicParam, MC_WindowMng.E_BTN_TYPE.ONE, 0f, onWindowClick, onWindowClick, onWindowClick, onWindowClick);
	}
	
	/// <summary>
	/// Rebuilds the screen for the same ItemId after a rank up. It also tells the costume scene to
	/// rebuild its list without moving.
	/// </summary>
	public void Reload() {
		//parameter reset
		rankUpItemId = 0;
		rankUpGolds = 0;
		rankUpCosts = 0;
		userItems.Clear();
		userMaterials.Clear();
		userItemCnt.Clear();
		rankUpDatas.Clear();
		isCostOver = false;
		isFavorite = false;
		isWear = false;

		// Destroys the rows built by InitLoad before Init builds new ones.
		foreach (GameObject areaObj1 in rankUpObj) {
			GameObject.Destroy(areaObj1);
		}
		rankUpObj.Clear();
		isInitEnd = false;

		// Puts the screen off to the side so that StartToEnhanceDetail slides it back in.
		gameObject.transform.localPosition = new Vector3(1000f, 0f, 0f);
		Init();
		costumeScene = GameObject.Find(Type);
		costumeScene.GetComponent<AvatarBox>().isRankUpNext = true;
		costumeScene.GetComponent<AvatarItemList>().isReloadInit = true;
		costumeScene.GetComponent<AvatarItemList>().isDontMove = true; //リロード時の移動可否
		costumeScene.GetComponent<AvatarBox>().Init();
	}
	
	/// <summary>
	/// 戻るボタンタッチ時の処理
	/// </summary>
	public void OnBackButtonClick() {
		// Only the first tap does anything. isBackButton stays set, so SetEnd also rewrites the
		// option label.
		if (!isBackButton) {
			isBackButton = true;

			// GameObject.Destroy is deferred to the end of the frame, so the lines after SetEnd
			// still run.
			SetEnd(false);
			avatarEnhanceObj.SetActive(true);
			avatarEnhanceObj.GetComponent<AvatarItemList>().isActive = true;
			avatarEnhanceObj.GetComponent<AvatarBox>().SetEndTap();
			avatarEnhanceObj.transform.localPosition = new Vector3(0, 0, 0);
		}
	}

	/// <summary>
	/// ScrollTableを破棄する前に行う処理
	/// </summary>
	public void SetEnd(bool isReset) {
		// If no object named Type is found, only this screen is destroyed.
		costumeScene = GameObject.Find(Type);
		if (costumeScene != null) {
			//アバターボックス画面を移動しなかったメニューをタップした時の場合
			//戻るボタンがタップされなかった時の位置戻し場所(EnhanceDetail非表示時)
			costumeScene.transform.localPosition = new Vector3(0, 0, 0);

			//何かした場合、アバターボックスシーンをリセットする
			if (isReset) {
				// A reset rebuilds the list tables so that changed items show their new state.
				costumeScene.GetComponent<AvatarBox>().RestartCreateTables();
			}
			//戻るボタンがタップされた場合
			if (isBackButton) {
				//Label書換　現在装備中
				string label = costumeScene.GetComponent<AvatarBox>().getOptionButtomLabel();
				// Copies the costume scene's option label onto this screen's option button.
				GameObject navigationBarObj = gameObject.transform.FindChild("NavigationBar").gameObject;
				GameObject OptionButtonObj = navigationBarObj.transform.FindChild("OptionButton").gameObject;
				OptionButtonObj.transform.FindChild("Text").GetComponent<Text>().text = label;
			}
		}
		// Runs in every case, after the costume scene has been put back.
		GameObject.Destroy(gameObject);
	}

	public void StartToEnhanceDetail() {
		GameObject EnhanceObj = gameObject;

		iTween.Init(EnhanceObj);
		// Tweens x to 0 over 0.2 seconds with an ease-out curve.
		iTween.MoveTo(EnhanceObj, iTween.Hash("x", 0f, "easeType", iTween.EaseType.easeOutExpo, "time", 0.2));
	}
	
	/// <summary>
	/// Takes a loading flag. The body is empty.
	/// </summary>
	private void setLoadIngText(bool isSetting) {
	}

	/// <summary>
	/// [改良]必要マテリアルリスト取得API発行
	/// </summary>
	/// <param name="uItemId"></param>
	/// <param name="mAvatarItemId"></param>
	/// <param name="rank"></param>
	private void RequireRankUpMaterialList(int uItemId, int mAvatarItemId, int rank) {
		// The callback reads the results from local data and then may call InitLoad.
		RequireRankUpMaterialListAPI api = new RequireRankUpMaterialListAPI(uItemId, mAvatarItemId, rank, _onRequireRankUpMaterialListAPI);
		MC_ApiMng.getInstance.createApi("RequireRankUpMaterialListAPI", api);
		MC_ApiMng.getInstance.request("RequireRankUpMaterialListAPI");
	}

	/// <summary>
	/// 選択されたアイテムの情報表示
	/// </summary>
	/// <param name="Obj">設定場所</param>
	/// <param name="ItemAssetPath">画像パス</param>
	/// <param name="ItemAssetName">画像素材名</param>
	/// <param name="ItemName">素材名</param>
	/// <param name="ItemCnt">所持数</param>
	/// <param name="ItemNeeds">ランクアップに必要な数</param>
	/// <param name="rank">素材ランク</param>
	public void SetItemRecord(GameObject Obj, string ItemAssetPath, string ItemAssetName, string ItemName, int ItemCnt, int ItemNeeds, int rank) {
		//マテリアルウインドー基本画像
		AssetBundle assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle("uiparts");
		// The row background comes from "uiparts", whatever the item type.
		Sprite MaterialWindowSprite = null;
		MaterialWindowSprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_Strengthen_Panel_Background"));
		Obj.GetComponent<Image>().sprite = MaterialWindowSprite;
		Obj.GetComponent<Image>().color = new Color(255.0f, 255.0f, 255.0f, 255.0f);
		
		// 素材画像 素材ランク
		assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(ItemAssetPath);
		// If the item's bundle is not loaded, the MC_AvatarIcon component is handed the path and
		// name instead. Otherwise the sprite is set directly from the bundle.
		if (assetBundle == null) {
			Obj.transform.FindChild("MaterialImage").GetComponent<MC_AvatarIcon>().setup(ItemAssetPath.ToLower(), ItemAssetName);
		} else {
			MaterialWindowSprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", ItemAssetName));
			Obj.transform.FindChild("MaterialImage").GetComponent<Image>().sprite = MaterialWindowSprite;
		}
		Obj.transform.FindChild("MaterialImage").GetComponent<Image>().color = new Color(255.0f, 255.0f, 255.0f, 255.0f);

		Obj.transform.FindChild("01MaterialNameText").GetComponent<Text>().text = ItemName;
		Obj.transform.FindChild("02MaterialRequiredText").GetComponent<Text>().text = ItemNeeds.ToString();
		Obj.transform.FindChild("03MaterialYouOwnedText").GetComponent<Text>().text = ItemCnt.ToString();

		// A rank of 0 hides the badge. Any other rank shows the badge sprite with the number.
		if (rank != 0) {
			// マテリアル追加有効化/ランク表示
			Obj.transform.FindChild("MaterialRank").gameObject.SetActive(true);

			assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle("uiparts");
			MaterialWindowSprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_Recycle_Rank"));
			Obj.transform.FindChild("MaterialRank").GetComponent<Image>().sprite = MaterialWindowSprite;
			Obj.transform.FindChild("MaterialRank").transform.FindChild("Text").GetComponent<Text>().text = rank.ToString();
			Obj.transform.FindChild("MaterialRank").GetComponent<Image>().color = new Color(255.0f, 255.0f, 255.0f, 255.0f);

		} else {
			// マテリアル追加無効化
			Obj.transform.FindChild("MaterialRank").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// ランクアップに必要なゴールド数を更新
	/// </summary>
	public void SetRankUpItemData(string ItemName, int BefRank, int AftRank, int GP, bool isRankUp) {
		// Gold text example: with GP 500 it shows the Needs and Gold texts followed by " : 500".
		GameObject.Find("RequiredGPText").GetComponent<Text>().text = MC_CommonText.getInstance.Get("Needs") + MC_CommonText.getInstance.Get("Gold") + " : " + GP.ToString();
		GameObject.Find("ClothesNameText").GetComponent<Text>().text = ItemName;
		GameObject.Find("02CurrentRankText").GetComponent<Text>().text = BefRank.ToString();
		GameObject.Find("03NextRankText").GetComponent<Text>().text = AftRank.ToString();
		// This is the line that finally enables or disables the rank-up button.
		GameObject.Find("ButtonExecRankUp").GetComponent<Button>().interactable = isRankUp;
	}
	
	/// <summary>
	/// ランクアップボタンの有効無効化
	/// </summary>
	/// <param name="isView">true - 有効 / false - 無効</param>
	public void SetExecButton(bool isView) {
		GameObject.Find("ButtonExecRankUp").GetComponent<Button>().interactable = isView;
	}
	
	/// <summary>
	/// After the requirement request, reads the requirement rows from local data. It totals gold
	/// and cost, counts spare same-kind items, gathers owned materials and then hands off to
	/// InitLoad.
	/// </summary>
	private void _onRequireRankUpMaterialListAPI(bool bStatus) {
		rankUpDatas = MC_LocalData.getInstance.loadData<M_AVATAR_ITEM_RANK_UP_MATERIAL_ITEM>(null, MC_LocalData.E_CONDITION.AND);
		errCode = MC_GameMaster.getInstance.nAvatarItemErrCode;
		List<int> materialIds = new List<int>();				//ユーザマテリアル取得IDリスト
		List<int> itemIds = new List<int>();					//ユーザアバターアイテム取得IDリスト

		// An empty material list still builds the screen, with the rank-up button disabled.
		if (rankUpDatas != null && rankUpDatas.Count > 0) {
			foreach (M_AVATAR_ITEM_RANK_UP_MATERIAL_ITEM data in rankUpDatas) {
				// Gold rows are summed, so several gold requirements add up into one displayed
				// amount.
				if (data.RANK_UP_TYPE == rankUpType.GOLD) {
					rankUpGolds += data.MATERIAL_NUM;
				} else if (data.RANK_UP_TYPE == rankUpType.COST) {
					rankUpCosts += data.MATERIAL_NUM;
					// Cost rows matter only when the item is worn. Each avatar it is worn on is
					// checked separately.
					if (vAvatarItem.STATUS == 2) {
						List<L_USER_AVATAR> avatars = GetComponent<MC_AvatarItem>().GetUserAvatars(userId, ItemId, vAvatarItem.AVATAR_ITEM_TYPE);
						foreach (L_USER_AVATAR avatar in avatars) {
							// The row's value takes the place of the item's current cost, e.g. 40
							// total - 5 + 8 = 43. That is over a ceiling of 42, so isCostOver is
							// set.
							int cost = avatar.AVATAR_COSTS - vAvatarItem.ITEM_COST + data.MATERIAL_NUM;
							if (avatarCost < cost) {
								isCostOver = true;
							}
						}
					}
				} else if (data.RANK_UP_TYPE == rankUpType.AVATAR_ITEM) {
					if (data.MATERIAL_NUM > 0) {
						if (!itemIds.Contains(data.MATERIAL_ID)) {
							itemIds.Add(data.MATERIAL_ID);
						}

						// 同種アバターアイテムリストの取得
						int avatarCnt = 0;
						// All owned items of the required kind at the required rank are candidates
						// for consumption.
						List<L_USER_AVATAR_ITEM> items = GetComponent<MC_AvatarItem>().GetAvatarItemByAvatarItemIdRank(data.MATERIAL_ID, data.MATERIAL_RANK, false);
						if (items != null && items.Count > 0) {
							foreach (L_USER_AVATAR_ITEM item in items) {
								// The item being ranked up is never counted. Favorited or worn
								// copies are not counted but raise the matching lock flag.
								if (item.ID != ItemId) {
									if (item.FAVORITE != 1 && item.STATUS != 2) {
										avatarCnt++;
										L_USER_AVATAR_ITEM userItem1;
										userItems.TryGetValue(data.MATERIAL_ID, out userItem1);
										if (userItem1 != null) {
											userItems.Add(data.MATERIAL_ID, item);
										}

									}
									if (item.FAVORITE == 1) {
										isFavorite = true;
									}
									if (item.STATUS == 2) {
										isWear = true;
									}

								}
							}
							//素材数オーバーの場合はフラグ戻し
							if (avatarCnt > data.MATERIAL_NUM) {
								isFavorite = false;
								isWear = false;
							}

							// ユーザアバターアイテムのKEY[アバターアイテムの条件Id]
							if (userItemCnt.ContainsKey(data.MATERIAL_ID)) {
								userItemCnt.Remove(data.MATERIAL_ID);
							}
							userItemCnt.Add(data.MATERIAL_ID, avatarCnt);
						} else {
							// With no same-kind items at all, the owned count is recorded as 0, so
							// the row shows a shortfall.
							if (userItemCnt.ContainsKey(data.MATERIAL_ID)) {
								userItemCnt.Remove(data.MATERIAL_ID);
							}
							userItemCnt.Add(data.MATERIAL_ID, 0);
						}
					}
				} else if (data.RANK_UP_TYPE == rankUpType.MATERIAL) {
					// Material IDs are deduplicated so that owned materials are fetched once for
					// all rows.
					if (data.MATERIAL_NUM > 0) {
						if (!materialIds.Contains(data.MATERIAL_ID)) {
							materialIds.Add(data.MATERIAL_ID);
						}
					}
				}
			}

			if (materialIds.Count > 0) {
				// Only the first record for each material ID is kept.
				List<L_USER_AVATAR_MATERIAL> materials = GetComponent<MC_AvatarItem>().GetUserAvatarMaterials(materialIds.ToArray());
				if (materials != null && materials.Count > 0) {
					foreach (L_USER_AVATAR_MATERIAL mat in materials) {
						if (!userMaterials.ContainsKey(mat.MATERIAL_ID)) {
							userMaterials.Add(mat.MATERIAL_ID, mat);
						}
					}
				}
			}

		} else {
			//ランクアップボタン非有効化
			SetExecButton(false);
		}
		// Marks the list as ready. InitLoad runs now only if the bundle is already ready;
		// otherwise the bundle callback runs it.
		isMaterialListLoaded = true;
		if (isMaterialBundleLoaded) {
			InitLoad();
		}
	}

	public void onWindowClick(GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType) {
		// Routes by the dialog's GameObject name, so the names passed to addCommonPrefab decide
		// what happens on close.
		switch (go.name) {
			case "Message_NoSelectCard":
				MC_WindowMng.getInstance.closeWindow(0);
				break;
			case "RankUpResult":
				MC_WindowMng.getInstance.closeWindow(0);
				// Refreshes the header status first, so the gold spent shows before the screen
				// rebuilds.
				cHome.UpdateUserStatus();
				Reload();
				break;
			case "RankUpError":
				MC_WindowMng.getInstance.closeWindow(0);
				// Error path: brings the list screen back to its normal position and tells it the
				// tap has ended.
				if (avatarEnhanceObj != null) {
					//強化一覧に戻る
					avatarEnhanceObj.transform.localPosition = new Vector3(0f, 0f, 0f);
					avatarEnhanceObj.GetComponent<AvatarBox>().SetEndTap();
				}
				break;
		}
	}

	public void GetAssetBundleMaterial() {
		// The dictionary indexer throws if no "material" entry exists.
		M_ASSET_BUNDLE_LIST_2 assetBundleListdata = MC_GameData.getInstance.dicM_AssetBundleList2["material"];
		GetAssetBundleAPI api = new GetAssetBundleAPI(assetBundleListdata, _onGetAssetBundleMaterial);
		MC_ApiAssetMng.getInstance.createApi("GetAssetBundleAPI_Material", api);
		MC_ApiAssetMng.getInstance.request("GetAssetBundleAPI_Material");
	}

	private void _onGetAssetBundleMaterial(string sKey, AssetBundle assetBundle) {
		// Marks the bundle as ready. It mirrors the list callback so that InitLoad runs once,
		// after whichever callback comes last.
		isMaterialBundleLoaded = true;
		if (isMaterialListLoaded) {
			InitLoad();
		}
	}

	private void _onRankUpAvatarItemAPI(bool bConnect) {
		// On a failed connection the chain stops here and no result dialog appears.
		if (!bConnect) {
			return;
		}
		// Refetches the user's items and then materials before OnResult. The Reload triggered by
		// the result dialog then reads updated local data.
		GetUserAvatarItemAPI api = new GetUserAvatarItemAPI(_onGetUserAvatarItemAPI);
		MC_ApiMng.getInstance.createApi("GetUserAvatarItemAPI", api);
		MC_ApiMng.getInstance.request("GetUserAvatarItemAPI");
	}

	private void _onGetUserAvatarItemAPI(bool bConnect) {
		if (!bConnect) {
			return;
		}
		GetUserAvatarMaterialAPI api = new GetUserAvatarMaterialAPI(_onGetUserAvatarMaterialAPI);
		MC_ApiMng.getInstance.createApi("GetUserAvatarMaterialAPI", api);
		MC_ApiMng.getInstance.request("GetUserAvatarMaterialAPI");
	}

	private void _onGetUserAvatarMaterialAPI(bool bConnect) {
		if (!bConnect) {
			return;
		}
		// Shows the outcome using the error code stored by the rank-up request.
		OnResult();
	}
}
