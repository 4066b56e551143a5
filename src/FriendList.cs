using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Friend list page (Home page FRIEND_LIST). MC_GameMaster.TargetMode decides what it lists and
/// what a row tap does: StageSelect lists the helpers for the chosen quest and a tap picks one
/// for DeckSelect; List / Apply / Reservation list friends, sent applications and received ones,
/// and a tap opens FriendInfo. On the quest result screen (QuestClear) QuestResult fills listFriend
/// with the helpers met in the quest and a tap sends them a friend application.
/// </summary>
public class FriendList : PageBase
{
	private const string prefabFriendNode = "Graphics/Home/Prefab/FriendNode";

	public List<L_FRIEND> listFriend = new List<L_FRIEND>();

	private Home cHome;
	private MC_Friend mFriend;
	private bool isPageChange;

	void Start()
	{
		cHome = GetComponentInParent<Home>();
		mFriend = GetComponent<MC_Friend>();
		FriendMode eMode = Singleton<MC_GameMaster>.getInstance.TargetMode;

		// The quest result panel is not a page: nothing animates it and the list is already set.
		if (eMode == FriendMode.QuestClear) {
			createRows();
			return;
		}

		// Parts with MC_DrawStyle start hidden for the act-in.
		MC_Master.actAllGameObject(gameObject, (GameObject go) => {
			if (!go.GetComponent<MC_DrawStyle>()) {
				return;
			}
			addParts(go);
			go.SetActive(false);
		}, true);

		string sTitle = (eMode == FriendMode.Apply) ? "FriendApply" : (eMode == FriendMode.Reservation) ? "FriendRequest" : "FriendList";
		transform.FindChild("NavigationBar/Text").GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get(sTitle);

		// Helpers for a quest come from their own API; the friend menu lists use the friend list.
		MC_ApiBase api;
		if (eMode == FriendMode.StageSelect) {
			api = new GetUserFriendQuestAPI(_onGetUserFriendAPI);
		} else {
			api = new GetUserFriendAPI(_onGetUserFriendAPI);
		}
		Singleton<MC_ApiMng>.getInstance.createApi(api.GetType().Name, api);
		Singleton<MC_ApiMng>.getInstance.request(api.GetType().Name);
	}

	void Update()
	{
		switch (ePhase) {
		case E_PHASE.ACT_IN:
			updateActIn();
			break;
		case E_PHASE.ACT_OUT:
			updateActOut();
			break;
		case E_PHASE.HIDE:
			if (isPartsAnimComplete()) {
				ePhase = E_PHASE.NONE;
			}
			break;
		}
	}

	private void _onGetUserFriendAPI(bool bConnect)
	{
		if (bConnect == false) {
			return;
		}
		switch (Singleton<MC_GameMaster>.getInstance.TargetMode) {
		case FriendMode.StageSelect:
			listFriend = mFriend.getStageSelectFriend();
			break;
		case FriendMode.Apply:
			listFriend = mFriend.GetLocalUserFriend((int)FriendStateID.Apply);
			break;
		case FriendMode.Reservation:
			listFriend = mFriend.GetLocalUserFriend((int)FriendStateID.Applied);
			break;
		default:
			listFriend = mFriend.GetLocalUserFriend((int)FriendStateID.Friend);
			break;
		}
		if (listFriend == null) {
			listFriend = new List<L_FRIEND>();
		}
		createRows();
	}

	/// <summary>
	/// One FriendNode row per friend: name, level, last access and leader card.
	/// </summary>
	private void createRows()
	{
		Transform content = transform.FindChild("ScrollView/ScrollContent");
		GameObject prefab = Resources.Load(prefabFriendNode) as GameObject;
		foreach (L_FRIEND lFriend in listFriend) {
			GameObject row = Instantiate(prefab);
			row.name = "Friend_" + lFriend.USER_ID;
			row.transform.SetParent(content);
			row.transform.localScale = Vector3.one;
			row.GetComponent<FriendListComponent>().SetFriendData(lFriend);
			row.transform.FindChild("Name").GetComponent<Text>().text = lFriend.FRIEND_NAME;
			row.transform.FindChild("Level").GetComponent<Text>().text = "Lv." + lFriend.LV;
			row.transform.FindChild("LastAccess").GetComponent<Text>().text = mFriend.CalDate(lFriend.LAST_ACCESS_DATE);
			row.transform.FindChild("Card").gameObject.AddComponent<MC_Card>().setup(MC_Def.E_CARD_TYPE.CARD_S, lFriend.LEADER_CARD_ID);
			L_FRIEND target = lFriend;
			row.GetComponent<Button>().onClick.AddListener(() => onRowClick(row, target));
		}
	}

	private void onRowClick(GameObject row, L_FRIEND lFriend)
	{
		if (isPageChange) {
			return;
		}
		switch (Singleton<MC_GameMaster>.getInstance.TargetMode) {
		case FriendMode.StageSelect:
			// DeckSelect reads the chosen helper and its leader card.
			UserSelectQuestInfo.SelectFriendId = lFriend.USER_ID;
			UserSelectQuestInfo.SelectFriendCardData = mFriend.GetFriendCardData(lFriend.USER_ID);
			changePage(Home.E_PAGE.DECK_SELECT);
			break;
		case FriendMode.QuestClear:
			// The row stays disabled once the application has gone through.
			row.GetComponent<Button>().interactable = false;
			ApplyUserFriendAPI api = new ApplyUserFriendAPI(lFriend.USER_ID, (int)FriendStateID.Apply, (bool bConnect) => {
				row.GetComponent<Button>().interactable = !bConnect;
			});
			Singleton<MC_ApiMng>.getInstance.createApi("ApplyUserFriendAPI", api);
			Singleton<MC_ApiMng>.getInstance.request("ApplyUserFriendAPI");
			break;
		default:
			Singleton<MC_GameMaster>.getInstance.TargetFriendId = lFriend.USER_ID;
			changePage(Home.E_PAGE.FRIEND_INFO);
			break;
		}
	}

	public void OnBackButtonClick()
	{
		if (isPageChange) {
			return;
		}
		changePage((Singleton<MC_GameMaster>.getInstance.TargetMode == FriendMode.StageSelect) ? Home.E_PAGE.QUEST_STAGE_SELECT : Home.E_PAGE.FRIEND_MENU);
	}

	private void changePage(Home.E_PAGE ePage)
	{
		isPageChange = true;
		cHome.changePage(ePage);
		ePhase = E_PHASE.ACT_OUT;
	}
}
