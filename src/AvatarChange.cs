/*
 * Runs a costume-change page for the user's active avatar. The page has four tabs (head, clothes
 * and two hand-item lists), and each tab shows five items per page. Start restores the saved sort
 * settings and calls Init. Init reads the user status and the active avatar, builds the per-slot
 * lists through SetSort and SetCostumeItems, and fills the five ChangeItem slots in the
 * SetTabPageList coroutine. Tapping a slot calls ChangeCostume, which updates that slot's selector
 * and the running cost, previews the item through the Avatar controller, and rechecks the commit
 * button against the originally worn ids. SetExec commits the change, and the completion window's
 * handler resets the per-slot state and runs Init again with isReload set; the OnTapping and
 * isTapStatus flags block new input while coroutines and tweens are still running.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class AvatarChange : PageBase
{
	/// <summary>
	/// Filled in SetCostumeItems with only this user's avatars whose IS_ACTIVE is 1. Element 0 is
	/// read everywhere as the current avatar for its cost, character and equipped item ids, so at
	/// least one row must exist.
	/// </summary>
	private List<L_USER_AVATAR> avatarList = new List<L_USER_AVATAR>();
	/// <summary>
	/// All of this user's avatars, active or not. checkItemWearOn scans it to see whether an item
	/// is already worn by some avatar.
	/// </summary>
	private List<L_USER_AVATAR> allAvatarList = new List<L_USER_AVATAR>();

	/// <summary>
	/// Number of slot objects per page, named ChangeItem01 to ChangeItem05. Every paging
	/// calculation in the class divides or multiplies by this value.
	/// </summary>
	private const int PAGE_VIEW_COUNT = 5;

	private Home cHome;
	private Footer cFooter;

	private int userId;
	/// <summary>
	/// Id and type of the item that currently has focus. SetChange, SetChangeExec and the
	/// wear-status check in ChangeCostume read them.
	/// </summary>
	private int itemId;
	private int itemType;
	private int itemTab;
	/// <summary>
	/// Points at one of the four slot lists below, namely the one shown in the current tab. Swiping
	/// pages through this list.
	/// </summary>
	private List<L_USER_AVATAR_ITEM> nowCostume = new List<L_USER_AVATAR_ITEM>();
	/// <summary>
	/// Per-slot item lists filled by SetCostumeItems from AVATAR_ITEM_TYPE: 1 head, 2 clothes, 3
	/// left, 4 right.
	/// </summary>
	private List<L_USER_AVATAR_ITEM> costumeHeads = new List<L_USER_AVATAR_ITEM>();
	private List<L_USER_AVATAR_ITEM> costumeClothes = new List<L_USER_AVATAR_ITEM>();
	private List<L_USER_AVATAR_ITEM> costumeLefts = new List<L_USER_AVATAR_ITEM>();
	private List<L_USER_AVATAR_ITEM> costumeRights = new List<L_USER_AVATAR_ITEM>();

	/// <summary>
	/// Tab index from 1 to 4. Tab 3 shows costumeRights and tab 4 shows costumeLefts. Init resets
	/// any value outside 1..4 to 2.
	/// </summary>
	private int TabPage = 2;
	/// <summary>
	/// Pages are counted from 1. WindowMaxPage comes from pageCount, so it is never below 1.
	/// </summary>
	private int WindowPage = 1;
	private int WindowMaxPage = 10;
	private int AvatarPage = 1;
	private int AvatarMaxPage = 1;

	public GameObject ListItemPrefab;
	public GameObject SortBoxPrefab;
	private GameObject CostumeBoxSortMenu;
	public AvatarBoxSort costumeBoxSort;
	public AvatarBoxSort costumeBoxSortSaveData;

	/// <summary>
	/// Cost of the item last picked in each slot. -1 means no pick has been made since the last
	/// reset, which tells CalcCost to subtract the equipped item's cost rather than a previous
	/// pick's.
	/// </summary>
	private int hAddCost = -1;
	private int cAddCost = -1;
	private int lAddCost = -1;
	private int rAddCost = -1;

	/// <summary>
	/// Page on which each slot's selector was last set. SetSelector shows the selection marker only
	/// when the current page matches.
	/// </summary>
	private int hWinPage = 1;
	private int cWinPage = 1;
	private int lWinPage = 1;
	private int rWinPage = 1;

	private GameObject worldObj;
	public bool isInitEnd;

	private bool isChange;
	/// <summary>
	/// Set while a tab switch, a commit or the sort menu is in progress. The option and back
	/// buttons refuse input while it is set.
	/// </summary>
	private bool isTapStatus;
	private bool isCostSort;

	private AvatarComponent avatarComponent;
	private GameObject clothierAvatar;
	private Avatar avatarController;
	private MC_User uModel = new MC_User();
	private MC_AvatarItem AvatarItemModel;

	private GameObject TabWindowObj;
	/// <summary>
	/// Set while a slot change or list rebuild runs. Tab, swipe, slot and back taps return early
	/// while it is set.
	/// </summary>
	private bool OnTapping;
	private bool isFirstSortEnd;
	private int OldWindowMaxPage;
	private int viewCharacter;

	/// <summary>
	/// Counts slot taps since the last commit or reset. SetExec requires it to be above zero.
	/// </summary>
	private int isSelect;
	private int maxCost;
	private int nowCost;
	private string OptionButtomLabel = string.Empty;

	private int avatarCharacterId;

	/// <summary>
	/// Item id currently selected (previewed) in each slot. For the two hand slots, 0 means the
	/// item was taken off.
	/// </summary>
	private int hSelector;
	private int cSelector;
	private int lSelector;
	private int rSelector;

	/// <summary>
	/// Item id worn in each slot when the page loaded. SetCostumeItems fills it only while it is 0.
	/// IsSetExecButton compares it with the selectors to decide whether anything changed.
	/// </summary>
	private int hWearOn;
	private int cWearOn;
	private int lWearOn;
	private int rWearOn;

	public bool isReload;
	private bool isResetAvatar;
	private bool isBackButton;

	private bool isDestroy = false;
	private bool isSwipeEvent = true;

	public bool SoundToClick = true;
	public ClickSoundType ButtonClickSoundType = ClickSoundType.OK;
	private AudioClip clickSoundAudioClip;

	private Dictionary<string, Sprite> dictTabImage;

	private Dictionary<string, GameObject> pagerObj;
	private GameObject tabSelect;
	private Text ItemDataLabel;

	/// <summary>
	/// Map item ids on the visible page to their data and slot object. SetTabPageList rebuilds
	/// both, so SetItemLabel and SetLockView only find items on the current page.
	/// </summary>
	private Dictionary<int, L_USER_AVATAR_ITEM> nowSetItems = new Dictionary<int, L_USER_AVATAR_ITEM>();
	private Dictionary<int, GameObject> nowSetItemObjs = new Dictionary<int, GameObject>();

	private int PagerMaxPage;

	void Start()
	{
		// The Footer's onEndTap is pointed at this page's OnEndTap before Init runs.
		ePhase = E_PHASE.ACT_IN;

		isDestroy = false;

		worldObj = GameObject.Find("3DWorld");

		cHome = GetComponentInParent<Home>();
		cFooter = GameObject.Find("Footer").GetComponent<Footer>();
		cFooter.onEndTap = OnEndTap;

		cHome.setEnableMenuBtn(true);

		//タイトル設定
		var navigationBar = gameObject.transform.FindChild("NavigationBar").gameObject;
		var uiParts = Singleton<AssetBundleMng>.getInstance.getAssetBundle("uiparts");

		//NavigationBarBG
		var sp = uiParts.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Background"));
		if (sp != null) navigationBar.GetComponent<Image>().sprite = sp;

		//戻るボタン
		var backButton = navigationBar.transform.FindChild("BackButton").gameObject;
		sp = uiParts.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Button_Back"));
		if (sp != null) backButton.GetComponent<Image>().sprite = sp;

		//オプションボタン
		var optionButton = navigationBar.transform.FindChild("OptionButton").gameObject;
		sp = uiParts.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Button"));
		if (sp != null) optionButton.GetComponent<Image>().sprite = sp;

		AvatarItemModel = GetComponent<MC_AvatarItem>();
		avatarController = GetComponent<Avatar>();

		isInitEnd = false;
		// The sort settings come from the avatarChangeSort PlayerPrefs key. If the key is missing
		// or deserializes to null, default settings are used. costumeBoxSort is always a fresh
		// working copy; SetSort fills it from costumeBoxSortSaveData.
		string sortData = PlayerPrefs.GetString("avatarChangeSort", string.Empty);
		if (sortData != string.Empty)
		{
			Singleton<MC_Config>.getInstance.avatarBoxSort = Singleton<MC_PlayerPrefs>.getInstance.Deserialize<AvatarBoxSort>(PlayerPrefs.GetString("avatarChangeSort", string.Empty));
			if (Singleton<MC_Config>.getInstance.avatarBoxSort != null)
			{
				costumeBoxSort = new AvatarBoxSort();
				costumeBoxSortSaveData = Singleton<MC_Config>.getInstance.avatarBoxSort;
			}
			else
			{
				costumeBoxSort = new AvatarBoxSort();
				costumeBoxSortSaveData = new AvatarBoxSort();
			}
		}
		else
		{
			costumeBoxSort = new AvatarBoxSort();
			costumeBoxSortSaveData = new AvatarBoxSort();
		}
		isFirstSortEnd = false;

		Init();
	}

	/// <summary>
	/// Phase machine: DRAW moves to CONNECTING, CONNECTING moves to WAIT on the next frame, and
	/// WAIT does nothing. HIDE becomes NONE once the part animations complete.
	/// </summary>
	private void Update()
	{
		switch (ePhase)
		{
			case E_PHASE.CONNECTING:
				_updateConnecting();
				break;
			case E_PHASE.WAIT:
				_updateWait();
				break;
			case E_PHASE.ACT_IN:
				updateActIn();
				break;
			case E_PHASE.DRAW:
				ePhase = E_PHASE.CONNECTING;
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
			default:
				break;
		}
	}

	void OnDestroy()
	{
		isDestroy = true;
	}




	/// <summary>
	/// Rebuilds the whole page. Resetting the add costs to -1 makes the next CalcCost in each slot
	/// start again from the avatar's equipped items. It runs at start, after a sort change and
	/// after a successful commit.
	/// </summary>
	private void Init()
	{
		isInitEnd = false;
		hAddCost = -1;
		cAddCost = -1;
		lAddCost = -1;
		rAddCost = -1;

		if (TabPage < 1 || TabPage > 4) TabPage = 2;

		// InitLoad calls this callback synchronously, so everything below runs inside the Init
		// call.
		InitLoad(isReload, new Action(() =>
		{
			if (!isReload)
			{
				isSwipeEvent = true;
			}

			isBackButton = false;
			string sortLabel = string.Empty;

			SetLavelOnSort(sortLabel);

			// Takes the first U_STATUS row, so the user status must already be stored locally.
			U_STATUS userData = (Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>(null, MC_LocalData.E_CONDITION.AND))[0];
			userId = userData.USER_ID;
			maxCost = userData.AVATAR_COST_MAX;

			TabWindowObj = gameObject.transform.FindChild("tabView").gameObject;
			GameObject ItemListArea = TabWindowObj.transform.FindChild("ItemListArea").gameObject;
			if (isReload)
			{
				// On reload the list is parked far off-screen at x = 10000. It slides back to x =
				// 0 only after SetTabPageList has refilled every slot.
				ItemListArea.transform.localPosition = new Vector3(10000f, 0f, 0f);
			}

			SetCostumeItems();

			SetCoitWindowText(nowCost, maxCost);

			List<L_USER_AVATAR_ITEM> costumeList = new List<L_USER_AVATAR_ITEM>();

			bool isItem = false;
			int selectId = 0;
			switch (TabPage)
			{
				case 1:
					costumeList = costumeHeads;
					selectId = hSelector;
					break;
				case 2:
					costumeList = costumeClothes;
					selectId = cSelector;
					break;
				case 3:
					costumeList = costumeRights;
					selectId = rSelector;
					isItem = true;
					break;
				case 4:
					costumeList = costumeLefts;
					selectId = lSelector;
					isItem = true;
					break;
			}

			if (!isReload)
			{
				WindowPage = 1;
			}

			itemType = TabPage;
			itemId = selectId;
			nowCostume = costumeList;
			// pageCount rounds up. For example, 12 items at 5 per page gives 3 pages.
			WindowMaxPage = pageCount(costumeList.Count, PAGE_VIEW_COUNT);

			SetTabPageView(TabPage);

			SetChange();

			// Overrides the page with the one holding the selected item. The selected item at
			// index 7 gives ceil(8/5) = 2; an item not in the list gives 1.
			WindowPage = GetPageNum(nowCostume, selectId);

			StartCoroutine(SetTabPageList(avatarCharacterId, nowCostume, WindowPage, selectId, isItem, isCostSort, new Action(() =>
			{
				SetItemLabel(selectId);

				if (isReload)
				{
					iTween.Init(ItemListArea);
					iTween.MoveTo(ItemListArea, iTween.Hash("x", 0f, "easeType", iTween.EaseType.easeOutExpo, "time", 0.2));
					isReload = false;
				}
				isInitEnd = true;

				IsSetExecButton();

			})));

			// Runs as soon as the coroutine has started, not when it finishes, because
			// SetTabPageList yields after each filled slot.
			chengePageInfo();

			OldWindowMaxPage = WindowMaxPage;

			isTapStatus = false;

		}));
	}

	/// <summary>
	/// When reloading, all sprite loading is skipped and only the callback runs. The tabSelect
	/// object and the dictTabImage sprites from the first load are reused.
	/// </summary>
	public void InitLoad(bool isReload, Action callback)
	{
		AssetBundle uiParts = null;
		Sprite sp = null;
		if (!isReload)
		{
			uiParts = Singleton<AssetBundleMng>.getInstance.getAssetBundle("uiparts");

			tabSelect = GameObject.Find("tabSelect");
			// Keys tab01 to tab04 hold the selected-tab sprites that SetTabPageView shows, and
			// pager01/pager02 hold the page dots.
			dictTabImage = new Dictionary<string, Sprite>();
			pagerObj = new Dictionary<string, GameObject>();

			sp = uiParts.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_ChangeOfClothes_Tab01"));
			dictTabImage.Add("tab01", sp);
			sp = uiParts.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_ChangeOfClothes_Tab02"));
			dictTabImage.Add("tab02", sp);
			sp = uiParts.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_ChangeOfClothes_Tab03"));
			dictTabImage.Add("tab03", sp);
			sp = uiParts.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_ChangeOfClothes_Tab04"));
			dictTabImage.Add("tab04", sp);

			sp = uiParts.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_PageDot_Enable"));
			dictTabImage.Add("pager01", sp);
			sp = uiParts.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_PageDot_Disable"));
			dictTabImage.Add("pager02", sp);

			sp = uiParts.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_ChangeOfClothes_Tab05"));
			GameObject.Find("tab01").gameObject.GetComponent<Image>().sprite = sp;
			sp = uiParts.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_ChangeOfClothes_Tab06"));
			GameObject.Find("tab02").gameObject.GetComponent<Image>().sprite = sp;
			sp = uiParts.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_ChangeOfClothes_Tab07"));
			GameObject.Find("tab03").gameObject.GetComponent<Image>().sprite = sp;
			sp = uiParts.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_ChangeOfClothes_Tab08"));
			GameObject.Find("tab04").gameObject.GetComponent<Image>().sprite = sp;

			sp = uiParts.LoadAsset<Sprite>(string.Format("{0}.png", "Button_Circle"));
			gameObject.transform.FindChild("Button").gameObject.GetComponent<Image>().sprite = sp;
			gameObject.transform.FindChild("Button").transform.FindChild("Text").GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("Costume_Commit");


			sp = uiParts.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_ChangeOfClothes_Arrow01"));
			if (gameObject.transform.FindChild("ButtonLeft") != null)
			{
				gameObject.transform.FindChild("ButtonLeft").gameObject.GetComponent<Image>().sprite = sp;
			}
			sp = uiParts.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_ChangeOfClothes_Arrow02"));
			if (gameObject.transform.FindChild("ButtonRight") != null)
			{
				gameObject.transform.FindChild("ButtonRight").gameObject.GetComponent<Image>().sprite = sp;
			}


			sp = uiParts.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_ChangeOfClothes_Cost"));
			gameObject.transform.FindChild("Cost").gameObject.GetComponent<Image>().sprite = sp;
			sp = uiParts.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_Change_Text_Background"));
			gameObject.transform.FindChild("ItemData").gameObject.GetComponent<Image>().sprite = sp;
			sp = uiParts.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_ChangeOfClothes_Tab09"));
			gameObject.transform.FindChild("tabView").gameObject.GetComponent<Image>().sprite = sp;

			cHome.ToggleStand(true);

			sp = uiParts.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_ChangeOfClothes_Stand"));
			GameObject.Find("Stand").GetComponent<Image>().sprite = sp;

			sp = uiParts.LoadAsset<Sprite>(string.Format("{0}.png", "change_clothes"));
			gameObject.transform.FindChild("ChangeButton").gameObject.GetComponent<Image>().sprite = sp;

			sp = uiParts.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_Arrow"));
			gameObject.transform.FindChild("tabView").transform.FindChild("CostumeListPageInfo").transform.FindChild("NextButton").GetComponent<Image>().sprite = sp;
			gameObject.transform.FindChild("tabView").transform.FindChild("CostumeListPageInfo").transform.FindChild("PrevButton").GetComponent<Image>().sprite = sp;
		}

		callback();
	}

	/// <summary>
	/// Handler for the Footer's end-tap. The Footer can still call it after this page is destroyed,
	/// so the isDestroy flag set in OnDestroy makes those calls return early.
	/// </summary>
	private void OnEndTap(string menuname)
	{
		if (isDestroy)
		{
			return;
		}
		Singleton<MC_GameMaster>.getInstance.TargetMode = FriendMode.List;
		Destroy(gameObject);
		Destroy(GameObject.Find("UserAvatar"));
		cHome.ToggleStand(false);
	}

	/// <summary>
	/// Converts the single character id into target set ids and reports whether targetSetId is one
	/// of them.
	/// </summary>
	private bool isCheckCharacter(int characterId, int targetSetId)
	{
		List<int> targetSetIds = new List<int>();
		targetSetIds.Add(characterId);
		int[] targetCharaId = AvatarItemModel.GetCharactarIdToTargetSetIds(targetSetIds);
		foreach (int Id in targetCharaId)
			if (Id == targetSetId) return true;
		return false;
	}

	/// <summary>
	/// Loads the user's avatars and the sorted item list, then splits the items into the four slot
	/// lists by AVATAR_ITEM_TYPE.
	/// </summary>
	private void SetCostumeItems()
	{
		Dictionary<string, object> wheres = new Dictionary<string, object>();
		wheres.Add("USER_ID", userId);
		allAvatarList = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR>(wheres, MC_LocalData.E_CONDITION.AND);
		wheres.Add("IS_ACTIVE", 1);
		avatarList = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR>(wheres, MC_LocalData.E_CONDITION.AND);
		// The running cost and the character both come from the first active avatar.
		nowCost = avatarList[0].AVATAR_COSTS;
		avatarCharacterId = avatarList[0].CHARACTER_ID;

		costumeHeads = new List<L_USER_AVATAR_ITEM>();
		costumeClothes = new List<L_USER_AVATAR_ITEM>();
		costumeLefts = new List<L_USER_AVATAR_ITEM>();
		costumeRights = new List<L_USER_AVATAR_ITEM>();

		List<L_USER_AVATAR_ITEM> costumeAllList = SetSort();

		foreach (L_USER_AVATAR_ITEM avatarData in costumeAllList)
		{
			switch (avatarData.AVATAR_ITEM_TYPE)
			{
				case 1:
					costumeHeads.Add(avatarData);

					// Selectors are reset to the equipped ids only on a fresh load. On reload the
					// user's in-progress picks are kept.
					if (!isReload) hSelector = avatarList[0].HAIR_ID;

					// The worn id is captured only while it is 0, which is on the first load and
					// again after the completion window clears it.
					if (hWearOn == 0)
					{
						hWearOn = hSelector;
					}
					break;
				case 2:
					costumeClothes.Add(avatarData);

					if (!isReload) cSelector = avatarList[0].CLOTHE_ID;

					if (cWearOn == 0)
					{
						cWearOn = cSelector;
					}

					break;
				case 3:
					costumeLefts.Add(avatarData);

					if (!isReload) lSelector = avatarList[0].LEFT_ID;

					if (lWearOn == 0)
					{
						lWearOn = lSelector;
					}
					break;
				case 4:
					costumeRights.Add(avatarData);

					if (!isReload) rSelector = avatarList[0].RIGHT_ID;

					if (rWearOn == 0)
					{
						rWearOn = rSelector;
					}
					break;
			}
		}
	}

	/// <summary>
	/// Ceiling division with a minimum of 1. For example, 10 items give 2 pages, 11 give 3, and 0
	/// give 1, so the pager always shows at least 1/1.
	/// </summary>
	private int pageCount(int dataCount, int viewCount)
	{
		int page = dataCount / viewCount;
		if (dataCount % viewCount > 0)
		{
			page++;
		}
		if (page == 0) page = 1;
		return page;
	}

	/// <summary>
	/// Loads every item the user owns for the characters enabled in the sort filter, without
	/// duplicates. It then orders the items by the chosen column and direction, and updates the
	/// option button's label.
	/// </summary>
	public List<L_USER_AVATAR_ITEM> SetSort()
	{
		List<L_USER_AVATAR_ITEM> avatarResult = new List<L_USER_AVATAR_ITEM>();
		List<int> targetIds = new List<int>();
		if (costumeBoxSort == null)
		{
			costumeBoxSort = new AvatarBoxSort();
		}
		if (costumeBoxSortSaveData == null)
		{
			costumeBoxSortSaveData = new AvatarBoxSort();
		}

		// On the first call the saved filter may be seeded with the current character; see
		// SetCostumeBoxSort.
		if (!isFirstSortEnd)
		{
			SetCostumeBoxSort();
			isFirstSortEnd = true;
		}

		//並び替えデータを格納
		CopyCostumeBoxSort(costumeBoxSort, costumeBoxSortSaveData);

		// Positions 0 to 6 of SortCharacter map to the CHARACTER constants in this fixed order. A
		// position enables its character when its value is 1.
		List<int> charaids = new List<int>();
		if (costumeBoxSort.SortCharacter[0] == 1)
		{
			charaids.Add((int)CHARACTER.JOE);
		}
		if (costumeBoxSort.SortCharacter[1] == 1)
		{
			charaids.Add((int)CHARACTER.JACK);
		}
		if (costumeBoxSort.SortCharacter[2] == 1)
		{
			charaids.Add((int)CHARACTER.WILLY);
		}
		if (costumeBoxSort.SortCharacter[3] == 1)
		{
			charaids.Add((int)CHARACTER.BERT);
		}
		if (costumeBoxSort.SortCharacter[4] == 1)
		{
			charaids.Add((int)CHARACTER.SAM);
		}
		if (costumeBoxSort.SortCharacter[5] == 1)
		{
			charaids.Add((int)CHARACTER.MAX);
		}
		if (costumeBoxSort.SortCharacter[6] == 1)
		{
			charaids.Add((int)CHARACTER.AMEDIO);
		}

		int[] targetSetIds = AvatarItemModel.GetCharactarIdToTargetSetIds(charaids);
		// With no enabled character, a single target set id of 0 is queried instead of none.
		if (targetSetIds.Length == 0) targetSetIds = new int[1];

		for (int i = 0; i < targetSetIds.Length; i++)
		{
			Dictionary<string, object> wheres = new Dictionary<string, object>();
			wheres.Add("TARGET_SET_ID", targetSetIds[i]);
			List<L_USER_AVATAR_ITEM> usrAvatarData = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_ITEM>(wheres, MC_LocalData.E_CONDITION.AND);
			foreach (L_USER_AVATAR_ITEM userAvatar in usrAvatarData)
			{
				// An item can belong to several target sets, so ids already collected are skipped.
				if (!targetIds.Contains(userAvatar.ID))
				{
					targetIds.Add(userAvatar.ID);
					avatarResult.Add(userAvatar);
				}
			}
		}

		// SortSetting 0 sorts ascending; any other value sorts descending.
		Order order;
		if (costumeBoxSort.SortSetting == 0)
		{
			order = Order.Asc;
		}
		else
		{
			order = Order.Desc;
		}
		string labelHead = Singleton<MC_CommonText>.getInstance.Get("Sort") + "\n";
		string labelFoot = string.Empty;
		isCostSort = false;
		// Column 0 sorts by ID, which is labelled as acquired date. Column 1 sorts by cost and
		// also makes the slots show the cost instead of the rank. Column 2 sorts by rank and
		// column 3 by favorite. List.Sort is not stable, so items with equal keys can come out in
		// any order.
		switch (costumeBoxSort.SortColumn)
		{
			case 0:
				labelFoot = Singleton<MC_CommonText>.getInstance.Get("GotDateSort");
				if (order == Order.Asc)
				{
					avatarResult.Sort
					(
						(mca1, mca2) => mca1.ID - mca2.ID
					);
				}
				else
				{
					avatarResult.Sort
					(
						(mca1, mca2) => mca2.ID - mca1.ID
					);
				}
				break;
			case 1:
				labelFoot = Singleton<MC_CommonText>.getInstance.Get("Costume_Cost");
				isCostSort = true;
				if (order == Order.Asc)
				{
					avatarResult.Sort
					(
						(mca1, mca2) => mca1.ITEM_COST - mca2.ITEM_COST
					);
				}
				else
				{
					avatarResult.Sort
					(
						(mca1, mca2) => mca2.ITEM_COST - mca1.ITEM_COST
					);
				}
				break;
			case 2:
				labelFoot = Singleton<MC_CommonText>.getInstance.Get("Costume_Rank");
				if (order == Order.Asc)
				{
					avatarResult.Sort
					(
						(mca1, mca2) => mca1.RANK - mca2.RANK
					);
				}
				else
				{
					avatarResult.Sort
					(
						(mca1, mca2) => mca2.RANK - mca1.RANK
					);
				}
				break;
			case 3:
				labelFoot = Singleton<MC_CommonText>.getInstance.Get("Favorite");
				if (order == Order.Asc)
				{
					avatarResult.Sort
					(
						(mca1, mca2) => mca1.FAVORITE - mca2.FAVORITE
					);
				}
				else
				{
					avatarResult.Sort
					(
						(mca1, mca2) => mca2.FAVORITE - mca1.FAVORITE
					);
				}
				break;

		}
		OptionButtomLabel = labelHead + labelFoot;

		ViewOptionButton();
		return avatarResult;
	}

	/// <summary>
	/// Set as avatarController.OnResult by SetExec, so it runs after a commit. It shows the success
	/// window, whose button reaches onWindowClick under the name AvatarChangeComplete.
	/// </summary>
	private void Reload()
	{
		Dictionary<string, string> wWindow = new Dictionary<string, string>();
		wWindow.Add(MC_WindowMng.KEY_C_BTN, Singleton<MC_CommonText>.getInstance.Get("Close"));
		wWindow.Add(MC_WindowMng.KEY_TITLE, Singleton<MC_CommonText>.getInstance.Get("Costume_Change"));
		wWindow.Add(MC_WindowMng.KEY_MESSAGE, Singleton<MC_CommonText>.getInstance.Get("Costume_Change") + Singleton<MC_CommonText>.getInstance.Get("Message_Success"));
		Singleton<MC_WindowMng>.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, "AvatarChangeComplete", wWindow,
			MC_WindowMng.E_BTN_TYPE.ONE, 0f, onWindowClick, onWindowClick, onWindowClick, onWindowClick);

	}

	/// <summary>
	/// Waits a frame at a time until Init has finished. It then marks the current tab's selection
	/// only if the current page is the one where that slot's pick was made, and re-runs SetTabPage.
	/// </summary>
	private IEnumerator SetSelector()
	{
		int selectId = 0;
		while (!isInitEnd)
		{
			yield return 0;
		}
		switch (TabPage)
		{
			case 1:
				if (WindowPage == hWinPage) selectId = hSelector;
				break;
			case 2:
				if (WindowPage == cWinPage) selectId = cSelector;
				break;
			case 3:
				if (WindowPage == rWinPage) selectId = rSelector;
				break;
			case 4:
				if (WindowPage == lWinPage) selectId = lSelector;
				break;

		}
		SetTabPageSelector(selectId);
		SetTabPage(TabPage);
	}

	/// <summary>
	/// Not Unity's Object.Destroy: calls such as Destroy(gameObject) still resolve to Unity's
	/// version because they pass an argument. It clears all per-slot state and hides the stand and
	/// avatar.
	/// </summary>
	public void Destroy()
	{
		SetEndDetails(true);
		hWinPage = 0;
		cWinPage = 0;
		lWinPage = 0;
		rWinPage = 0;

		hSelector = 0;
		cSelector = 0;
		lSelector = 0;
		rSelector = 0;

		isSelect = 0;

		hWearOn = 0;
		cWearOn = 0;
		lWearOn = 0;
		rWearOn = 0;

		costumeHeads = new List<L_USER_AVATAR_ITEM>();
		costumeClothes = new List<L_USER_AVATAR_ITEM>();
		costumeLefts = new List<L_USER_AVATAR_ITEM>();
		costumeRights = new List<L_USER_AVATAR_ITEM>();
		// 動的セットしているキャラのパーツ情報を元の状態に戻す

		if (isChange || isResetAvatar)
		{
			StartCoroutine(avatarController.UserAvatarReload(false, new Action(() =>
			{
				avatarController.StandView(false);
				avatarController.avatarView(false);
			})));
		}
		else
		{
			avatarController.StandView(false);
			avatarController.avatarView(false);
		}

		isChange = false;
		isResetAvatar = false;
		avatarController.resetChangeAvatarIds();
		isSwipeEvent = false;
	}

	/// <summary>
	/// Returns true when a GameObject named AvatarDetail exists in the scene.
	/// </summary>
	public bool SetEndDetails(bool isFinalize)
	{
		bool isDetails = false;
		GameObject AvatarObj = GameObject.Find("AvatarDetail");
		if (AvatarObj != null)
		{
			isDetails = true;
		}

		return isDetails;
	}

	/// <summary>
	/// Returns the 1-based page holding the item with the given Id. For example, index 11 gives
	/// ceil(12/5) = 3. It returns 1 when the Id is not found.
	/// </summary>
	public int GetPageNum(List<L_USER_AVATAR_ITEM> items, int Id)
	{
		double page = 1;

		for (int i = 0; i < items.Count; i++)
		{
			if (items[i].ID == Id)
			{
				double result = (i + 1) / (double)PAGE_VIEW_COUNT;
				page = System.Math.Ceiling(result);
				break;
			}
		}
		return (int)page;
	}
	public void TabChange01()
	{
		SetTabPage(1);
	}
	public void TabChange02()
	{
		SetTabPage(2);
	}
	public void TabChange03()
	{
		SetTabPage(3);
	}
	public void TabChange04()
	{
		SetTabPage(4);
	}

	/// <summary>
	/// Switches tabs. The list is parked at x = 800 and the slot list is refilled; the list then
	/// tweens back to x = 0 in 0.2 s, and input returns after 0.3 s. Both tap flags must be clear
	/// on entry.
	/// </summary>
	private void SetTabPage(int page)
	{
		if (OnTapping) return;
		if (isTapStatus) return;

		Home cHome = GetComponentInParent<Home>();
		cHome.GetComponent<Home>().playSe_Button(true);

		StopCoroutine("onLongTapDuration");
		isTapStatus = true;
		IsSetExecButton(false);

		GameObject Obj = gameObject.transform.FindChild("tabView").transform.FindChild("ItemListArea").gameObject;

		SetItemActive(false);
		Obj.transform.localPosition = new Vector3(800f, 0f, 0f);

		OnTapping = true;
		TabPage = page;

		SetTabPageView(page);
		List<L_USER_AVATAR_ITEM> costumeList = null;
		int selectId = 0;
		bool isItem = false;
		switch (page)
		{
			case 1:
				costumeList = costumeHeads;
				selectId = hSelector;
				// itemType follows AVATAR_ITEM_TYPE rather than the tab number, so tab 3 maps to
				// type 4 (right) and tab 4 maps to type 3 (left).
				itemType = 1;
				break;
			case 2:
				costumeList = costumeClothes;
				selectId = cSelector;
				itemType = 2;
				break;
			case 3:
				costumeList = costumeRights;
				selectId = rSelector;
				itemType = 4;
				isItem = true;
				break;
			case 4:
				costumeList = costumeLefts;
				selectId = lSelector;
				itemType = 3;
				isItem = true;
				break;
		}
		itemId = selectId;
		nowCostume = costumeList;
		WindowMaxPage = pageCount(costumeList.Count, PAGE_VIEW_COUNT);

		SetChange();

		// The tab opens on the page that holds that slot's current selection.
		int windowPage = GetPageNum(costumeList, selectId);
		WindowPage = windowPage;
		StartCoroutine(SetTabPageList(avatarCharacterId, costumeList, windowPage, selectId, isItem, isCostSort, new Action(() =>
		{
			chengePageInfo();

			OldWindowMaxPage = WindowMaxPage;

			OnTapping = false;

			iTween.MoveTo(Obj, iTween.Hash("x", 0f, "easeType", iTween.EaseType.easeOutExpo, "time", 0.2));
			StartCoroutine(SetItemActive(true, 0.3f));

			isTapStatus = false;
			IsSetExecButton(); 
			SetItemLabel(selectId);
		})));
	}

	public void SwipeViewActionRight()
	{
		StartCoroutine(SwipeViewAction("Right"));
	}

	public void SwipeViewActionLeft()
	{
		StartCoroutine(SwipeViewAction("Left"));
	}

	/// <summary>
	/// "Left" moves to the next page and "Right" to the previous one. At either end the tap flag is
	/// cleared and the method stops. Otherwise the list nudges 7 units, waits 0.3 s, jumps to the
	/// opposite side (±800) and slides in from there once the page is rebuilt.
	/// </summary>
	public IEnumerator SwipeViewAction(string vector)
	{
		if (OnTapping) yield break;

		GameObject Obj = GameObject.Find("ItemListArea");
		Vector3 pos = Obj.transform.localPosition;

		switch (vector)
		{
			case "Left":
				if (WindowPage == WindowMaxPage)
				{
					isTapStatus = false;
					IsSetExecButton();
					yield break;
				}
				WindowPage++;
				if (WindowPage > WindowMaxPage) WindowPage = WindowMaxPage;
				iTween.MoveTo(Obj, iTween.Hash("x", -7f, "easeType", iTween.EaseType.easeOutExpo, "time", 0.2));
				yield return new WaitForSeconds(0.3f);
				Obj.transform.localPosition = new Vector3(800f, 0f, 0f);
				break;
			case "Right":
				if (WindowPage == 1)
				{
					isTapStatus = false;
					IsSetExecButton();
					yield break;
				}
				WindowPage--;
				if (WindowPage < 1) WindowPage = 1;
				iTween.MoveTo(Obj, iTween.Hash("x", 7f, "easeType", iTween.EaseType.easeOutExpo, "time", 0.2));
				yield return new WaitForSeconds(0.3f);
				Obj.transform.localPosition = new Vector3(-800f, 0f, 0f);
				break;
		}
		OnTapping = true;
		PlaySoundData();
		BoxItemTapOff();
		SetItemActive(false);

		// Despite its name, area receives the slot's selected item id. It is passed to
		// SetTabPageList as the id to mark.
		int area = 6;
		bool isItem = false;
		switch (TabPage)
		{
			case 1:
				area = hSelector;
				hWinPage = WindowPage;
				break;
			case 2:
				area = cSelector;
				cWinPage = WindowPage;
				break;
			case 3:
				area = rSelector;
				rWinPage = WindowPage;
				isItem = true;
				break;
			case 4:
				area = lSelector;
				lWinPage = WindowPage;
				isItem = true;
				break;
		}

		yield return 0;

		StartCoroutine(SetTabPageList(avatarCharacterId, nowCostume, WindowPage, area, isItem, isCostSort, new Action(() =>
		{
			chengePageInfo();

			OnTapping = false;

			iTween.MoveTo(Obj, iTween.Hash("x", 0f, "easeType", iTween.EaseType.easeOutExpo, "time", 0.2));
			StartCoroutine(SetItemActive(true, 0.3f));

			isTapStatus = false;
			IsSetExecButton(); 
			SetItemLabel(area);
		})));
	}

	private void BoxItemTapOff()
	{
		for (int i = 1; i <= PAGE_VIEW_COUNT; i++)
		{
			string listObjName = "ChangeItem" + i.ToString("D2");
			GameObject listItemObj = GameObject.Find("ItemList").transform.FindChild(listObjName).gameObject;
		}
	}

	/// <summary>
	/// Cycles the viewCharacter index through avatarList with wrap-around. For example, with 3
	/// avatars, index 2 becomes 0.
	/// </summary>
	public void SetAvatarSwitchingLeft()
	{
		viewCharacter++;
		if (viewCharacter == avatarList.Count) viewCharacter = 0;
	}

	/// <summary>
	/// Cycles the index the other way. With 3 avatars, index 0 becomes 2.
	/// </summary>
	public void SetAvatarSwitchingRight()
	{
		viewCharacter--;
		if (viewCharacter < 0) viewCharacter = avatarList.Count - 1;
	}

	/// <summary>
	/// Toggles the conversion flag IS_CHANGE of the focused item in the locally stored
	/// L_USER_AVATAR_CHANGE table. An item with no row gets a new row with IS_CHANGE 1, built from
	/// the user's own item record. The whole table is saved back, and the avatar display is set up
	/// again with the item.
	/// </summary>
	public void SetChangeExec()
	{
		Dictionary<string, object> ItemParams = new Dictionary<string, object>();
		ItemParams.Add("ID", itemId);
		List<L_USER_AVATAR_CHANGE> itemCurrent = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_CHANGE>(ItemParams, MC_LocalData.E_CONDITION.AND);
		List<L_USER_AVATAR_CHANGE> itemUpdate = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_CHANGE>(null, MC_LocalData.E_CONDITION.AND);
		List<L_USER_AVATAR_ITEM> itemResult = new List<L_USER_AVATAR_ITEM>();

		Dictionary<string, object> userItemParam = new Dictionary<string, object>();

		if (itemUpdate != null)
		{
			if (itemUpdate.Count > 0)
			{
				foreach (L_USER_AVATAR_CHANGE userItem in itemUpdate)
				{
					if (userItem.ID == itemId)
					{
						// A flag of 1 shows the change_clothes_off sprite and 0 shows
						// change_clothes, the same mapping that SetChange uses.
						if (userItem.IS_CHANGE == 0)
						{
							userItem.IS_CHANGE = 1;
							SetImageChangeExecButton(false);
						}
						else
						{
							userItem.IS_CHANGE = 0;
							SetImageChangeExecButton(true);
						}
						break;
					}
				}
				//空ならオブジェクトを追加
				if (itemCurrent.Count == 0) 
				{
					L_USER_AVATAR_CHANGE addUserItem = new L_USER_AVATAR_CHANGE();
					userItemParam = new Dictionary<string, object>();
					userItemParam.Add("USER_ID", userId);
					userItemParam.Add("ID", itemId);
					itemResult = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_ITEM>(userItemParam, MC_LocalData.E_CONDITION.AND);
					if (itemResult != null && itemResult.Count > 0) 
					{
						addUserItem.ID = itemId;
						addUserItem.AVATAR_ID = itemResult[0].AVATAR_ITEM_ID;
						addUserItem.IS_CHANGE = 1;
						itemUpdate.Add(addUserItem);
						SetImageChangeExecButton(false);
					}
				}
			}
			else 
			{
				itemUpdate = new List<L_USER_AVATAR_CHANGE>();
				L_USER_AVATAR_CHANGE addUserItem = new L_USER_AVATAR_CHANGE();
				userItemParam = new Dictionary<string, object>();
				userItemParam.Add("USER_ID", userId);
				userItemParam.Add("ID", itemId);
				itemResult = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_ITEM>(userItemParam, MC_LocalData.E_CONDITION.AND);
				if (itemResult != null && itemResult.Count > 0) 
				{
					addUserItem.ID = itemId;
					addUserItem.AVATAR_ID = itemResult[0].AVATAR_ITEM_ID;
					addUserItem.IS_CHANGE = 1;
					itemUpdate.Add(addUserItem);
					SetImageChangeExecButton(false);
				}
			}
		}
		else
		{
			itemUpdate = new List<L_USER_AVATAR_CHANGE>();
			L_USER_AVATAR_CHANGE addUserItem = new L_USER_AVATAR_CHANGE();
			userItemParam = new Dictionary<string, object>();
			userItemParam.Add("USER_ID", userId);
			userItemParam.Add("ID", itemId);
			itemResult = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_ITEM>(userItemParam, MC_LocalData.E_CONDITION.AND);
			if (itemResult != null && itemResult.Count > 0) 
			{
				addUserItem.ID = itemId;
				addUserItem.AVATAR_ID = itemResult[0].AVATAR_ITEM_ID;
				addUserItem.IS_CHANGE = 1;
				itemUpdate.Add(addUserItem);
				SetImageChangeExecButton(false);
			}
		}

		Singleton<MC_LocalData>.getInstance.saveData<L_USER_AVATAR_CHANGE>(itemUpdate);

		userItemParam = new Dictionary<string, object>();
		userItemParam.Add("USER_ID", userId);
		userItemParam.Add("ID", itemId);
		itemResult = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_ITEM>(userItemParam, MC_LocalData.E_CONDITION.AND);
		if (itemResult.Count > 0)
		{
			GameObject.Find("UserAvatar").GetComponent<MC_Avatar>().setup(itemType, itemResult[0]);
		}
		ItemParams = null;
		itemCurrent = null;
		itemUpdate = null;
		itemResult = null;
		userItemParam = null;
	}


	/// <summary>
	/// Commits the previewed costume. It acts only after at least one slot tap and when isChange is
	/// set.
	/// </summary>
	public void SetExec()
	{
		Home cHome = GetComponentInParent<Home>();
		cHome.GetComponent<Home>().playSe_Button(true);

		if (isSelect > 0 && isChange == true)
		{
			// Over the cost limit nothing is committed. isResetAvatar makes Destroy reload the
			// saved avatar later.
			if (nowCost > maxCost)
			{
				isResetAvatar = true;
				Dictionary<string, string> wWindow = new Dictionary<string, string>();
				wWindow.Add(MC_WindowMng.KEY_C_BTN, Singleton<MC_CommonText>.getInstance.Get("Close"));
				wWindow.Add(MC_WindowMng.KEY_TITLE, Singleton<MC_CommonText>.getInstance.Get("Costume_CostLabel") + Singleton<MC_CommonText>.getInstance.Get("Over"));
				wWindow.Add(MC_WindowMng.KEY_MESSAGE, Singleton<MC_CommonText>.getInstance.Get("CostumeErrCodeOverCost"));
				Singleton<MC_WindowMng>.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, "AvatarOverCost", wWindow,
					MC_WindowMng.E_BTN_TYPE.ONE, 0f, onWindowClick, onWindowClick, onWindowClick, onWindowClick);
			}
			else
			{
				isTapStatus = true;
				// Reload runs through OnResult once CommitAvatarItem reports its result.
				avatarController.OnResult = new Action(Reload);

				avatarController.CommitAvatarItem();
				isChange = false;
				isSelect = 0;

				// The items that were changed lose their "new" mark.
				int[] changeIds = avatarController.getChanginItemIds();
				AvatarItemModel.UpdateIsNewOff(changeIds);
			}
			isChange = false;
		}
	}

	/// <summary>
	/// Loads the sort-menu prefab from Resources, then renames and activates the loaded object
	/// itself. No instance is created here, unlike in OnOptionButtonClick.
	/// </summary>
	public void SetViewSort()
	{
		GameObject modalChildPosObj = GameObject.Find("DialogManager");
		if (modalChildPosObj == null)
		{
			modalChildPosObj = GameObject.Find("DialogGadgets");
		}
		CostumeBoxSortMenu = Resources.Load("Graphics/Avatar/Prefab/AvatarBoxSortMenu") as GameObject;

		CostumeBoxSortMenu.name = "AvatarBoxSortMenu";
		CostumeBoxSortMenu.SetActive(true);
	}

	/// <summary>
	/// Slot buttons 1 to 5 pass indexes 0 to 4. OnTapping stays set until the checkChangeAvatar
	/// callback in ChangeCostume clears it.
	/// </summary>
	public void SetChange01()
	{
		if (OnTapping) return;
		OnTapping = true;
		ChangeCostume(TabPage, 0);
	}

	public void SetChange02()
	{
		if (OnTapping) return;
		OnTapping = true;
		ChangeCostume(TabPage, 1);
	}

	public void SetChange03()
	{
		if (OnTapping) return;
		OnTapping = true;
		ChangeCostume(TabPage, 2);
	}

	public void SetChange04()
	{
		if (OnTapping) return;
		OnTapping = true;
		ChangeCostume(TabPage, 3);
	}

	public void SetChange05()
	{
		if (OnTapping) return;
		OnTapping = true;
		ChangeCostume(TabPage, 4);
	}



	/// <summary>
	/// Handles a tap on slot index area (0 to 4) in the given tab. It updates the slot's selector,
	/// page and running cost, previews the change on the avatar, and refreshes the conversion
	/// button and the selection marker.
	/// </summary>
	private void ChangeCostume(int tabPage, int area)
	{
		Home cHome = GetComponentInParent<Home>();
		cHome.GetComponent<Home>().playSe_Button(true);

		Dictionary<string, object> _dic = new Dictionary<string, object>();
		L_USER_AVATAR_ITEM _tmp = new L_USER_AVATAR_ITEM();

		isSelect++;

		// Index into the full slot list. For example, slot 2 on page 3 gives 2 + 5 × 2 = 12.
		int AddPage = area + (PAGE_VIEW_COUNT * (WindowPage - 1));
		//	数値を取得してくる
		int obj = area + 1;
		string objName = "ChangeItem" + obj.ToString("D2");

		int SelectId = 0;
		int ItemType = 0;
		bool isOff = false;
		switch (tabPage)
		{
			case 1:
				SelectId = GameObject.Find("ItemList").transform.FindChild(objName).GetComponent<ChangeItem>().ItemId;
				
				// Tapping the item that is already selected marks the tap as an off-tap. For head
				// and clothes the selector and cost are left unchanged.
				if(SelectId == hSelector)
				{
					isOff = true;
				}
				else
				{
					hSelector = SelectId;
				}
				
				if(hWearOn == SelectId)
				{
					isChange = false;
				}
				hWinPage = WindowPage;
				if (!isOff)
				{
					hAddCost = CalcCost(costumeHeads, AddPage, hAddCost, isOff);
				}

				ItemType = ((int)ITEMTYPE.AVATARITEMTYPE_HEAD);
				break;
			case 2:
				SelectId = GameObject.Find("ItemList").transform.FindChild(objName).GetComponent<ChangeItem>().ItemId;

				if (SelectId == cSelector)
				{
					isOff = true;
				}
				else
				{
					cSelector = SelectId;
				}

				if (cWearOn == SelectId)
				{
					isChange = false;
				}
				cWinPage = WindowPage;
				if (!isOff) 
				{
					cAddCost = CalcCost(costumeClothes, AddPage, cAddCost, isOff);
				}

				ItemType = ((int)ITEMTYPE.AVATARITEMTYPE_CLOTH);
				break;
			case 3:
				SelectId = GameObject.Find("ItemList").transform.FindChild(objName).GetComponent<ChangeItem>().ItemId;
				// For the hand slots, tapping the selected item again removes it. The selector
				// becomes 0 and CalcCost subtracts the item's cost without adding one.
				if (SelectId == rSelector)
				{
					isOff = true;
					rSelector = 0;
				}
				else
				{
					rSelector = SelectId;
				}
				
				if (rWearOn == SelectId && !isOff)
				{
					isChange = false;
				}
				rWinPage = WindowPage;
				rAddCost = CalcCost(costumeRights, AddPage, rAddCost, isOff);
				
				ItemType = ((int)ITEMTYPE.AVATARITEMTYPE_WEAPON_QUICK);
				break;
			case 4:
				SelectId = GameObject.Find("ItemList").transform.FindChild(objName).GetComponent<ChangeItem>().ItemId;
				
				if (SelectId == lSelector)
				{
					isOff = true;
					lSelector = 0;
				}
				else
				{
					lSelector = SelectId;
				}
				
				if (lWearOn == SelectId && !isOff)
				{
					isChange = false;
				}
				lWinPage = WindowPage;
				lAddCost = CalcCost(costumeLefts, AddPage, lAddCost, isOff);
				// SelectId is replaced by lSelector here, so after a removal it is 0 and the label
				// and the focused item are cleared.
				SelectId = lSelector;
				ItemType = ((int)ITEMTYPE.AVATARITEMTYPE_WEAPON_SLOW);
				break;
		}

		// 選択情報を反映
		SetItemLabel(SelectId);

		// キャラクターのアバターを更新
		if (isOff)
		{
			if (ItemType == ((int)ITEMTYPE.AVATARITEMTYPE_WEAPON_SLOW)
				 || ItemType == ((int)ITEMTYPE.AVATARITEMTYPE_WEAPON_QUICK))
			{
				IsSetExecButton(false);
				avatarController.SetOffAvatarItem(ItemType);
			}
			else
			{
				isOff = false;
			}
		}
		else
		{
			IsSetExecButton(false);
			avatarController.ChangeAvatarItem(SelectId, ItemType);
		}

		// アバターデータを更新

		itemId = SelectId;
		itemType = ItemType;

		//アイテムを着用しているかのステータスをチェック/表示
		Dictionary<string, object> wheres = new Dictionary<string, object>();
		wheres.Add("ID", itemId);
		List<L_USER_AVATAR_ITEM> items = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_ITEM>(wheres, MC_LocalData.E_CONDITION.AND);
		List<L_USER_AVATAR_CHANGE> changeStatus = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_CHANGE>(wheres, MC_LocalData.E_CONDITION.AND);
		if (items != null)
		{
			//ステータスMAXなら変換ボタンを表示
			if (items.Count > 0)
			{
				if (items[0].RANK == items[0].MAX_RANK)
				{
					SetChangeExecButton(true);
				}
				else
				{
					SetChangeExecButton(false);
				}
			}
			//変換ステータスによりチェックマークを表示
			if (changeStatus != null && changeStatus.Count > 0)
			{
				if (changeStatus[0].IS_CHANGE == 1)
				{
					SetImageChangeExecButton(false);
				}
				else
				{
					SetImageChangeExecButton(true);
				}
			}
		}
		else
		{
			SetChangeExecButton(false);
		}

		SetTabPageSelector(SelectId, isOff);

		// Input is re-enabled only after the avatar preview has been checked. IsSetExecButton runs
		// before isChange is set to true, so the button state comes from that check.
		StartCoroutine(avatarController.checkChangeAvatar(new Action(() =>
		{
			OnTapping = false;
			IsSetExecButton();
			isTapStatus = false;
			if (isOff)
			{
				if (ItemType == ((int)ITEMTYPE.AVATARITEMTYPE_WEAPON_SLOW))
				{
					GameObject.Find("UserAvatar").GetComponent<MC_Avatar>().setup(ItemType, null);
				}
				else if (ItemType == ((int)ITEMTYPE.AVATARITEMTYPE_WEAPON_QUICK))
				{
					GameObject.Find("UserAvatar").GetComponent<MC_Avatar>().setup(ItemType, null);
				}
				isChange = true;
				SetChangeExecButton(false);
			}
			else
			{
				_dic.Add("ID", SelectId);
				_tmp = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_ITEM>(_dic, MC_LocalData.E_CONDITION.AND)[0];
				GameObject.Find("UserAvatar").GetComponent<MC_Avatar>().setup(ItemType, _tmp);
				isChange = true;
			}
		})));
	}

	/// <summary>
	/// Enables the commit button only if some slot's selector differs from its worn id and none of
	/// the new ids is already worn by one of the user's avatars.
	/// </summary>
	public void IsSetExecButton()
	{
		isChange = false;
		int[] setOnIds = new int[4];
		// Head and clothes count as changed only when a worn id was recorded. For the hand slots,
		// taking an item off (selector 0) also counts as a change.
		if (hWearOn != 0 && hWearOn != hSelector)
		{
			isChange = true;
			setOnIds[0] = hSelector;
		}
		if (cWearOn != 0 && cWearOn != cSelector)
		{
			isChange = true;
			setOnIds[1] = cSelector;
		}
		if (lWearOn != lSelector)
		{
			isChange = true;
			setOnIds[2] = lSelector;
		}
		if (rWearOn != rSelector)
		{
			isChange = true;
			setOnIds[3] = rSelector;
		}
		// For example, if the new head selector is 12 and any avatar has HAIR_ID 12, the commit
		// button stays disabled.
		bool hasItem = checkItemWearOn(setOnIds);
		if (hasItem)
		{
			SetExecButton(false);
		}
		else
		{
			SetExecButton(isChange);
		}
	}

	public void IsSetExecButton(bool isSet)
	{
		SetExecButton(isSet);
	}

	/// <summary>
	/// Unchanged slots hold 0 in setOnIds. The hand checks skip avatars whose id is 0, but the head
	/// and clothes checks have no such guard.
	/// </summary>
	private bool checkItemWearOn(int[] setOnIds)
	{
		bool isOn = false;
		foreach (L_USER_AVATAR avatarData in allAvatarList)
		{
			if (avatarData.HAIR_ID == setOnIds[0])
			{
				isOn = true;
				break;
			}
			if (avatarData.CLOTHE_ID == setOnIds[1])
			{
				isOn = true;
				break;
			}
			if (avatarData.LEFT_ID != 0 && avatarData.LEFT_ID == setOnIds[2])
			{
				isOn = true;
				break;
			}
			if (avatarData.RIGHT_ID != 0 && avatarData.RIGHT_ID == setOnIds[3])
			{
				isOn = true;
				break;
			}
		}
		return isOn;
	}

	public bool checkStatus()
	{
		return OnTapping;
	}

	/// <summary>
	/// Updates nowCost for a pick in one slot and returns the cost to store as that slot's last
	/// added cost. For example, with nowCost 30, equipped hair costing 8 and a new pick costing 12:
	/// 30 − 8 + 12 = 34, and 12 is returned. A later pick costing 5 then gives 34 − 12 + 5 = 27.
	/// </summary>
	private int CalcCost(List<L_USER_AVATAR_ITEM> datas, int area, int beforeAddCost, bool isOff)
	{
		List<int> charaids = new List<int>();
		charaids.Add(avatarCharacterId);

		if (beforeAddCost < 0)
		{
			// First pick in this slot: it subtracts the cost of every item in the list that the
			// active avatar has equipped in any of its four ids.
			foreach (L_USER_AVATAR_ITEM item in datas)
			{
				if (avatarList[0].HAIR_ID == item.ID
					|| avatarList[0].CLOTHE_ID == item.ID
					|| avatarList[0].LEFT_ID == item.ID
					|| avatarList[0].RIGHT_ID == item.ID)
				{
					nowCost -= item.ITEM_COST;
				}
			}
		}
		else
		{
			nowCost -= beforeAddCost;
		}
		if (!isOff)
		{
			// area is a full-list index; only slots backed by data are interactable, which keeps
			// it within range.
			nowCost += datas[area].ITEM_COST;
			beforeAddCost = datas[area].ITEM_COST;
		}
		else
		{
			beforeAddCost = 0;
		}
		// The result is clamped at 0 before the cost text is refreshed.
		if (nowCost < 0) nowCost = 0;
		SetCoitWindowText(nowCost, maxCost);

		return beforeAddCost;
	}

	/// <summary>
	/// When the saved sort is marked isFirst, it enables only the current character. Position i
	/// corresponds to CHARACTER_ID i + 1, so CHARACTER_ID 3 sets position 2 to 1 and the rest to 0.
	/// </summary>
	private void SetCostumeBoxSort()
	{
		if (costumeBoxSortSaveData.isFirst)
		{
			for (int i = 0; i < costumeBoxSortSaveData.SortCharacter.Length; i++)
			{
				if (avatarList[0].CHARACTER_ID == i + 1)
				{
					costumeBoxSortSaveData.SortCharacter[i] = 1;
				}
				else
				{
					costumeBoxSortSaveData.SortCharacter[i] = 0;
				}
			}
		}
		isFirstSortEnd = true;
	}

	/// <summary>
	/// Copies from oldData into newData, arrays element by element. newData's arrays must be at
	/// least as long as oldData's.
	/// </summary>
	private void CopyCostumeBoxSort(AvatarBoxSort newData, AvatarBoxSort oldData)
	{
		for (int i = 0; i < oldData.SortCharacter.Length; i++)
		{
			newData.SortCharacter[i] = oldData.SortCharacter[i];
		}
		newData.SortSetting = oldData.SortSetting;
		for (int i = 0; i < oldData.SortItme.Length; i++)
		{
			newData.SortItme[i] = oldData.SortItme[i];
		}
		newData.SortColumn = oldData.SortColumn;
	}

	/// <summary>
	/// Plays the OK click sound through MC_Sound when SoundToClick is set.
	/// </summary>
	private void PlaySoundData()
	{
		if (SoundToClick)
		{ Singleton<MC_Sound>.getInstance.loadPlaySE(ClickSoundAssetPath.OK); }
	}

	public void SetIsTap(bool tapFlg)
	{
		isTapStatus = tapFlg;
	}

	public bool GetIsTap()
	{
		Debug.Log("isTapStatus: " + isTapStatus);
		return isTapStatus;
	}

	/// <summary>
	/// Sets FAVORITE on the current tab's item in memory and updates its lock icon. The icon
	/// changes only if the item is on the visible page.
	/// </summary>
	public void SetLockData(int itemId, bool isLock)
	{
		List<L_USER_AVATAR_ITEM> costumList = new List<L_USER_AVATAR_ITEM>();
		switch (TabPage)
		{
			case 1:
				costumList = costumeHeads;
				break;
			case 2:
				costumList = costumeClothes;
				break;
			case 3:
				costumList = costumeRights;
				break;
			case 4:
				costumList = costumeLefts;
				break;
		}
		for (int i = 0; i < costumList.Count; i++)
		{
			if (costumList[i].ID == itemId)
			{
				if (isLock)
				{
					costumList[i].FAVORITE = 1;
				}
				else
				{
					costumList[i].FAVORITE = 0;
				}

				SetLockView(itemId, isLock);
			}
		}
	}

	/// <summary>
	/// Clears IS_NEW in memory for the matching item in the current tab.
	/// </summary>
	public void SetOffNew(int itemId)
	{
		List<L_USER_AVATAR_ITEM> costumList = new List<L_USER_AVATAR_ITEM>();
		switch (TabPage)
		{
			case 1:
				costumList = costumeHeads;
				break;
			case 2:
				costumList = costumeClothes;
				break;
			case 3:
				costumList = costumeRights;
				break;
			case 4:
				costumList = costumeLefts;
				break;
		}
		for (int i = 0; i < costumList.Count; i++)
		{
			if (costumList[i].ID == itemId)
			{
				costumList[i].IS_NEW = 0;
			}
		}
	}

	/// <summary>
	/// Opens the sort menu as a child of this page, 45 units lower, and hides the 3D world. The
	/// menu receives this page's name, and SetSortMenuClose later undoes the flags set here.
	/// </summary>
	public void OnOptionButtonClick()
	{
		if (isTapStatus) return;

		Home cHome = GetComponentInParent<Home>();
		cHome.GetComponent<Home>().playSe_Button(true);

		worldObj.SetActive(false);
		StopCoroutine("onLongTapDuration");
		isBackButton = true;
		isTapStatus = true;

		GameObject ParentPage = this.gameObject;
		SortBoxPrefab = Resources.Load("Graphics/Avatar/Prefab/AvatarBoxSortMenu") as GameObject;
		CostumeBoxSortMenu = Instantiate(SortBoxPrefab) as GameObject;
		CostumeBoxSortMenu.GetComponent<AvatarBoxSortMenu>().pageParent = gameObject.name;

		CostumeBoxSortMenu.name = "AvatarBoxSortMenu";
		CostumeBoxSortMenu.SetActive(true);
		CostumeBoxSortMenu.transform.SetParent(ParentPage.transform);
		CostumeBoxSortMenu.transform.localPosition -= new Vector3(0, 45, 0);
		CostumeBoxSortMenu.transform.localScale = Vector3.one;
	}

	public void ViewOptionButton()
	{
		GameObject navigationBar = gameObject.transform.FindChild("NavigationBar").gameObject;
		GameObject optionButton = navigationBar.transform.FindChild("OptionButton").gameObject;
		((Text)optionButton.transform.FindChild("Text").GetComponent<Text>()).text = OptionButtomLabel;
	}

	public string getOptionButtomLabel()
	{
		return OptionButtomLabel;
	}

	/// <summary>
	/// Applying a sort copies the working settings into the saved ones and rebuilds the page on
	/// page 1. Either way the working copy is then reset from the saved settings, so cancelled
	/// edits are thrown away.
	/// </summary>
	public void SetSortMenuClose(bool isSort)
	{
		if(isSort)
		{
			CopyCostumeBoxSort(costumeBoxSortSaveData, costumeBoxSort);
			isReload = true;
			WindowPage = 1;
			Init();
		}
		else
		{
			isTapStatus = false;
		}
		isBackButton = false;
		CopyCostumeBoxSort(costumeBoxSort, costumeBoxSortSaveData);

		Destroy(CostumeBoxSortMenu);
		worldObj.SetActive(true);
	}

	/// <summary>
	/// isBackButton guards against repeated taps. While a detail view exists, the avatar is shown
	/// again and the page stays open. Otherwise the page leaves to deck select in StageSelect mode
	/// or to the avatar menu in any other mode.
	/// </summary>
	public void OnBackButtonClick()
	{
		if (OnTapping) return;

		if (!isBackButton)
		{
			isBackButton = true;
			if (isTapStatus)
			{
				isBackButton = false;
				return;
			}
			Home cHome = GetComponentInParent<Home>();
			cHome.GetComponent<Home>().playSe_Button(true);
			bool endDetails = SetEndDetails(false);
			if (endDetails)
			{
				isBackButton = false;
				GetComponent<Avatar>().avatarView(true);
			}
			else
			{
				if (Singleton<MC_GameMaster>.getInstance.TargetMode == FriendMode.StageSelect)
				{
					cHome.changePage(Home.E_PAGE.DECK_SELECT);
					Destroy(gameObject);
					Destroy(GameObject.Find("UserAvatar"));
				}
				else
				{
					cHome.changePage(Home.E_PAGE.AVATAR_MENU);
					Destroy(gameObject);
					Destroy(GameObject.Find("UserAvatar"));

				}
				cHome.ToggleStand(false);
				isBackButton = false;

			}
		}
	}

	public void isSwipEventOFF()
	{
		if (isSwipeEvent)
		{
			isSwipeEvent = false;
		}
	}

	#region Sound操作

	/// <summary>
	/// Waits one frame, then loads the click clip for the chosen type. For ClickSoundType.NONE, or
	/// when a clip is already loaded, nothing is loaded.
	/// </summary>
	protected virtual IEnumerator InitSoundSet()
	{
		yield return null;
		//クリック音のセット.
		if (ButtonClickSoundType != ClickSoundType.NONE && clickSoundAudioClip == null)
		{
			string path = null;
			switch (ButtonClickSoundType)
			{
				case ClickSoundType.OK: path = ClickSoundAssetPath.OK; break;
				case ClickSoundType.Cancel: path = ClickSoundAssetPath.Cancel; break;
			}
			clickSoundAudioClip = Resources.Load(path) as AudioClip;
		}
	}
	#endregion

	/// <summary>
	/// Shows the selected tab's sprite (dictTabImage key tab01 to tab04) on tabSelect. It disables
	/// the selected tab's button, which is looked up as "tab" plus the number without padding, and
	/// enables the other three.
	/// </summary>
	public void SetTabPageView(int tabPage)
	{
		if (tabSelect == null)
		{
			tabSelect = gameObject.transform.FindChild("tabSelect").gameObject;
		}

		for (int i = 1; i <= 4; i++)
		{
			string objName = "tab" + i;
			if (i == tabPage)
			{
				tabSelect.GetComponent<Image>().sprite = dictTabImage["tab" + i.ToString("D2")];

				GameObject.Find("tab").transform.FindChild(objName).GetComponent<Button>().interactable = false;
			}
			else
			{
				GameObject.Find("tab").transform.FindChild(objName).GetComponent<Button>().interactable = true;
			}
		}
	}

	/// <summary>
	/// Fills the five slots from datas for listPage. For example, page 2 covers indexes 5 to 9 in
	/// ChangeItem01 to ChangeItem05. It yields once per filled slot and calls callback after all
	/// five.
	/// </summary>
	public IEnumerator SetTabPageList(int characterId, List<L_USER_AVATAR_ITEM> datas, int listPage, int selectId, bool isItem, bool isCostSort, Action callback)
	{

		AssetBundle _asset = null;
		Sprite _sp = null;
		int counter = PAGE_VIEW_COUNT * (listPage - 1);
		int listNum = 1;
		int dataMax = counter + PAGE_VIEW_COUNT;

		nowSetItems.Clear();
		nowSetItemObjs.Clear();

		for (int i = counter; i < dataMax; i++)
		{
			_sp = null;
			string ObjName = "ChangeItem" + listNum.ToString("D2");
			GameObject Obj = GameObject.Find("ItemList").transform.FindChild(ObjName).gameObject;

			// Every overlay is hidden first so nothing from the previous page shows through.
			Obj.transform.FindChild("Wear").gameObject.SetActive(false);
			Obj.transform.FindChild("Character").gameObject.SetActive(false);
			Obj.transform.FindChild("New").gameObject.SetActive(false);
			Obj.transform.FindChild("curtain").gameObject.SetActive(false);
			Obj.transform.FindChild("select").gameObject.SetActive(false);
			Obj.transform.FindChild("Lock").gameObject.SetActive(false);
			Obj.transform.FindChild("CostRankLabel").gameObject.SetActive(false);

			if (i < datas.Count)
			{
				if (!nowSetItems.ContainsKey(datas[i].ID))
				{
					nowSetItems.Add(datas[i].ID, datas[i]);
				}
				if (!nowSetItemObjs.ContainsKey(datas[i].ID))
				{
					nowSetItemObjs.Add(datas[i].ID, Obj);
				}

				Obj.GetComponent<ChangeItem>().ItemId = datas[i].ID;
				Obj.GetComponent<ChangeItem>().ParentSceneName = gameObject.name;

				string assetPath = datas[i].ICON_ASSET_PATH;
				string assetName = string.Empty;
				// Max-rank items use the id + "_Max_Icon" sprite; others use id + "_Icon".
				if (datas[i].RANK == datas[i].MAX_RANK)
				{
					assetName = datas[i].AVATAR_ITEM_ID.ToString() + "_Max_Icon";
				}
				else
				{
					assetName = datas[i].AVATAR_ITEM_ID.ToString() + "_Icon";
				}

				// The icon comes from the item's asset bundle when it is loaded. Otherwise
				// MC_AvatarIcon sets up the icon by itself.
				if (Singleton<AssetBundleMng>.getInstance.isAssetBundle(assetPath.ToLower()))
				{
					_asset = Singleton<AssetBundleMng>.getInstance.getAssetBundle(assetPath.ToLower());
					_sp = _asset.LoadAsset<Sprite>(string.Format("{0}.png", assetName));
					Obj.GetComponent<Image>().sprite = _sp;
					Obj.GetComponent<Image>().color = new Color(255, 255, 255, 255);
				}
				else
				{
					Obj.GetComponent<MC_AvatarIcon>().setup(datas[i].AVATAR_ITEM_ID.ToString(), assetName, SceneNames.AvatarChange);
				}

				Obj.transform.FindChild("CostRankLabel").gameObject.SetActive(true);
				if (isCostSort)
					Obj.transform.FindChild("CostRankLabel").GetComponent<Text>().text = datas[i].ITEM_COST.ToString();
				else
					Obj.transform.FindChild("CostRankLabel").GetComponent<Text>().text = "★" + datas[i].RANK.ToString();


				if (datas[i].STATUS == (int)WEARING_STATUS.WEARING)
				{
					Obj.transform.FindChild("Wear").gameObject.SetActive(true);
					Obj.transform.FindChild("Character").gameObject.SetActive(true);
					// 装備中なら装備アバター画像を表示
					Obj.GetComponent<MC_AvatarIcon>().SetCharacterIcon(datas[i].AVATAR_ITEM_TYPE, datas[i].ID);
				}
				else if (datas[i].STATUS == (int)WEARING_STATUS.NOT_WEARING)
				{
					Obj.transform.FindChild("Wear").gameObject.SetActive(false);
					Obj.transform.FindChild("Character").gameObject.SetActive(false);
				}

				//New表示
				Obj.transform.FindChild("New").gameObject.SetActive(false);
				if (datas[i].STATUS == ((int)WEARING_STATUS.NOT_WEARING) && datas[i].IS_NEW == ((int)NEW_FRAG.NEW_ON))
				{
					Obj.transform.FindChild("New").gameObject.SetActive(true);
				}

				//Mark
				if (datas[i].FAVORITE == ((int)FAVORITE_FRAG.FAVORITE_ON))
				{
					Obj.transform.FindChild("Lock").gameObject.SetActive(true);
				}
				else
				{
					Obj.transform.FindChild("Lock").gameObject.SetActive(false);
				}

				yield return new WaitForEndOfFrame();

				//その他の色を変更


				List<int> targetSetIds = new List<int>();
				targetSetIds.Add(datas[i].TARGET_SET_ID);
				// Items whose target set does not include this avatar's character are greyed and
				// not interactable.
				int[] charaIds = AvatarItemModel.GetTargetSetIdToCharacterIds(targetSetIds.ToArray());

				bool isTarget = false;
				foreach (int Id in charaIds)
				{
					if (Id == characterId)
					{
						isTarget = true;
						break;
					}
				}

				Obj.GetComponent<Image>().enabled = true;
				if (isTarget)
				{
					Obj.GetComponent<Image>().color = new Color(255, 255, 255, 255);

					Obj.GetComponent<Button>().interactable = true;
				}
				else
				{
					Obj.GetComponent<Image>().color = Color.gray;
					Obj.GetComponent<Button>().interactable = false;
				}
				if (datas[i].ID == selectId && selectId != 0)
				{
					Obj.transform.FindChild("select").gameObject.SetActive(true);
				}
				else
				{
					Obj.transform.FindChild("select").gameObject.SetActive(false);
				}
			}
			else
			{
				// Slots past the end of the list get no sprite and a half-transparent curtain, and
				// cannot be tapped.
				Obj.GetComponent<Image>().sprite = null;
				Obj.GetComponent<Image>().enabled = false;
				Obj.transform.FindChild("Wear").gameObject.SetActive(false);
				Obj.transform.FindChild("Character").gameObject.SetActive(false);
				Obj.transform.FindChild("select").gameObject.SetActive(false);

				Obj.transform.FindChild("curtain").gameObject.SetActive(true);
				Obj.transform.FindChild("curtain").GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.5f);
				Obj.GetComponent<Button>().interactable = false;

			}
			listNum++;
		}
		callback();
	}

	public void SetTabPageSelector(int SelectId)
	{
		SetTabPageSelector(SelectId, false);
	}


	/// <summary>
	/// Shows the marker on the slot whose ItemId equals SelectId. An id of 0, or isOff, hides every
	/// marker.
	/// </summary>
	public void SetTabPageSelector(int SelectId, bool isOff)
	{
		for (int i = 1; i <= PAGE_VIEW_COUNT; i++)
		{
			string ObjName = "ChangeItem" + i.ToString("D2");
			int areaObjId = GameObject.Find("ItemList").transform.FindChild(ObjName).GetComponent<ChangeItem>().ItemId;

			if (isOff)
			{
				GameObject.Find("ItemList").transform.FindChild(ObjName).transform.FindChild("select").gameObject.SetActive(false);
			}
			else if (SelectId != 0 && areaObjId == SelectId)
			{
				GameObject.Find("ItemList").transform.FindChild(ObjName).transform.FindChild("select").gameObject.SetActive(true);
			}
			else
			{
				GameObject.Find("ItemList").transform.FindChild(ObjName).transform.FindChild("select").gameObject.SetActive(false);
			}

		}
	}

	/// <summary>
	/// For example, min 34 and max 40 give the cost label followed by " 34/40".
	/// </summary>
	public void SetCoitWindowText(int min, int max)
	{
		string Label = Singleton<MC_CommonText>.getInstance.Get("Costume_Cost") + " " + min + "/" + max;

		gameObject.transform.FindChild("Cost").transform.FindChild("Text").GetComponent<Text>().text = Label;
	}

	/// <summary>
	/// For example, page 2 of 3 shows "2/3", and the arrows are then updated.
	/// </summary>
	private void chengePageInfo()
	{
		string currentPage = WindowPage.ToString() + "/" + WindowMaxPage.ToString();
		((Text)GameObject.Find("CostumeListPageInfo").transform.FindChild("Text").GetComponent<Text>()).text = currentPage;
		SetButtonAction(true);
	}
	/// <summary>
	/// ページ確認
	/// </summary>
	/// <param name="isView"></param>
	private void SetButtonAction(bool isView)
	{
		// On a single page both arrows hide. Page 1 shows only Next, the last page shows only
		// Prev, and any page between shows both.
		if (isView)
		{
			if (WindowPage == 1 && WindowPage == WindowMaxPage)
			{
				gameObject.transform.FindChild("tabView").transform.FindChild("CostumeListPageInfo").transform.FindChild("PrevButton").gameObject.SetActive(false);
				gameObject.transform.FindChild("tabView").transform.FindChild("CostumeListPageInfo").transform.FindChild("NextButton").gameObject.SetActive(false);
			}
			else if (WindowPage == 1)
			{
				gameObject.transform.FindChild("tabView").transform.FindChild("CostumeListPageInfo").transform.FindChild("PrevButton").gameObject.SetActive(false);
				gameObject.transform.FindChild("tabView").transform.FindChild("CostumeListPageInfo").transform.FindChild("NextButton").gameObject.SetActive(true);
			}
			else if (WindowPage == WindowMaxPage)
			{
				gameObject.transform.FindChild("tabView").transform.FindChild("CostumeListPageInfo").transform.FindChild("PrevButton").gameObject.SetActive(true);
				gameObject.transform.FindChild("tabView").transform.FindChild("CostumeListPageInfo").transform.FindChild("NextButton").gameObject.SetActive(false);
			}
			else
			{
				gameObject.transform.FindChild("tabView").transform.FindChild("CostumeListPageInfo").transform.FindChild("PrevButton").gameObject.SetActive(true);
				gameObject.transform.FindChild("tabView").transform.FindChild("CostumeListPageInfo").transform.FindChild("NextButton").gameObject.SetActive(true);
			}
		}
		else
		{
			gameObject.transform.FindChild("tabView").transform.FindChild("CostumeListPageInfo").transform.FindChild("PrevButton").gameObject.SetActive(false);
			gameObject.transform.FindChild("tabView").transform.FindChild("CostumeListPageInfo").transform.FindChild("NextButton").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Enables or disables the commit button.
	/// </summary>
	public void SetExecButton(bool isView)
	{
		gameObject.transform.FindChild("Button").GetComponent<Button>().interactable = isView;
	}

	/// <summary>
	/// Shows or hides the conversion button.
	/// </summary>
	public void SetChangeExecButton(bool isView)
	{
		gameObject.transform.FindChild("ChangeButton").gameObject.SetActive(isView);
	}

	/// <summary>
	/// true shows the change_clothes sprite and false shows change_clothes_off.
	/// </summary>
	public void SetImageChangeExecButton(bool isView)
	{
		AssetBundle assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle("uiparts");
		Sprite sp = null;
		if (isView)
		{
			sp = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "change_clothes"));
		}
		else
		{
			sp = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "change_clothes_off"));
		}
		gameObject.transform.FindChild("ChangeButton").gameObject.GetComponent<Image>().sprite = sp;
	}

	/// <summary>
	/// Refreshes the conversion button for itemId. A max-rank item shows it, and a stored IS_CHANGE
	/// of 1 selects the off sprite. An empty item list leaves the button as it was.
	/// </summary>
	public void SetChange()
	{
		//ステータスをチェック/表示
		Dictionary<string, object> wheres = new Dictionary<string, object>();
		wheres.Add("ID", itemId);
		List<L_USER_AVATAR_ITEM> items = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_ITEM>(wheres, MC_LocalData.E_CONDITION.AND);
		List<L_USER_AVATAR_CHANGE> changeStatus = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_CHANGE>(wheres, MC_LocalData.E_CONDITION.AND);


		if (items != null)
		{
			//ステータスMAXなら変換ボタンを表示
			if (items.Count > 0)
			{
				if (items[0].RANK == items[0].MAX_RANK)
				{
					SetChangeExecButton(true);
				}
				else
				{
					SetChangeExecButton(false);
				}
			}
			//変換ステータスによりチェックマークを表示
			if (changeStatus != null && changeStatus.Count > 0) 
			{
				if (changeStatus[0].IS_CHANGE == 1)
				{
					SetImageChangeExecButton(false);
				}
				else
				{
					SetImageChangeExecButton(true);
				}
			}

		}
		else
		{
			SetChangeExecButton(false);
		}

	}

	//表示するオブジェクトの名前を変えて返す
	//	自分のオブジェクト名に数値を加算する
	private string GetNumName(string name, int num)
	{
		// For example, ("ChangeItem", 3) gives "ChangeItem03" and ("ChangeItem", 12) gives
		// "ChangeItem12".
		if (num >= 10)
		{
			name += num;
		}
		else
		{

			name = name + "0" + num;
		}

		return name;
	}

	public void SetLavelOnSort(string label)
	{
		gameObject.transform.FindChild("ListBox").transform.FindChild("Text").GetComponent<Text>().text = label;
	}

	/// <summary>
	/// Waits sec seconds before toggling. Callers pass 0.3 s so the toggle comes after the 0.2 s
	/// slide-in tween.
	/// </summary>
	public IEnumerator SetItemActive(bool isView, float sec)
	{
		yield return new WaitForSeconds(sec);
		SetItemActive(isView);
	}
	/// <summary>
	/// tabViewScreen is a raycast target exactly while the list is inactive.
	/// </summary>
	public void SetItemActive(bool isView)
	{
		gameObject.transform.FindChild("tabViewScreen").GetComponent<Image>().raycastTarget = !isView;
	}

	public void SetLockView(int itemId, bool isView)
	{
		GameObject viewObj;
		nowSetItemObjs.TryGetValue(itemId, out viewObj);
		if (viewObj != null)
		{
			viewObj.transform.FindChild("Lock").gameObject.SetActive(isView);
		}
	}

	/// <summary>
	/// Only items on the visible page can be described. Head and clothes show the skill
	/// explanation; the other types show the skill name. Id 0, or an id not on the page, clears the
	/// label.
	/// </summary>
	public void SetItemLabel(int itemId)
	{
		if (ItemDataLabel == null)
		{
			ItemDataLabel = GameObject.Find("ItemDataText").GetComponent<Text>();
		}

		string labelDetail;
		if (itemId == 0)
		{
			labelDetail = String.Empty;
		}
		else
		{
			L_USER_AVATAR_ITEM data;
			nowSetItems.TryGetValue(itemId, out data);
			if (data == null)
			{
				labelDetail = String.Empty;
			}
			else if (data.AVATAR_ITEM_TYPE == 1 || data.AVATAR_ITEM_TYPE == 2)
			{
				labelDetail = data.ITEM_NAME + "\n  " + data.PRIMARY_SKILL_EXPLAIN;
			}
			else
			{
				labelDetail = data.ITEM_NAME + "\n  " + data.PRIMARY_SKILL_NAME;
			}
		}
		ItemDataLabel.text = labelDetail;

	}

	private void _updateConnecting()
	{
		ePhase = E_PHASE.WAIT;
	}

	private void _updateWait()
	{
	}


	public void onClickSortButton()
	{
	}

	/// <summary>
	/// Returns to the card menu and destroys this page.
	/// </summary>
	public void onClickBackButton()
	{
		Home cHome = GetComponentInParent<Home>();
		cHome.changePage(Home.E_PAGE.CARD_MENU);
		ePhase = E_PHASE.ACT_OUT;
		Destroy(this.gameObject);
	}

	/// <summary>
	/// Dispatches window buttons by window name, and every case closes the window. Only the success
	/// window resets the costs, worn ids, picks, page and lists, then runs Init again with isReload
	/// set.
	/// </summary>
	public void onWindowClick(GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType)
	{
		switch (go.name)
		{
			case "Message_NoSelectCard":
				Singleton<MC_WindowMng>.getInstance.closeWindow(0);
				break;
			case "AvatarChangeComplete":
				Singleton<MC_WindowMng>.getInstance.closeWindow(0);
				hAddCost = -1;
				cAddCost = -1;
				lAddCost = -1;
				rAddCost = -1;
				hWearOn = 0;
				cWearOn = 0;
				lWearOn = 0;
				rWearOn = 0;
				isSelect = 0;
				WindowPage = 1;

				costumeHeads.Clear();
				costumeClothes.Clear();
				costumeLefts.Clear();
				costumeRights.Clear();
				
				isReload = true;
				Init();
				break;
			case "AvatarOverCost":
				Singleton<MC_WindowMng>.getInstance.closeWindow(0);
				break;
			default:
				Singleton<MC_WindowMng>.getInstance.closeWindow(0);
				break;
		}
	}



	/// <summary>
	/// Resources paths of the click sounds used by PlaySoundData and InitSoundSet.
	/// </summary>
	struct ClickSoundAssetPath
	{
		public const string OK = "Sound/ClickSound_OK";
		public const string Cancel = "Sound/ClickSound_Cancel";
	}
}
