/*
 * Drives the mission list page through a per-frame phase machine. Start enters CONNECTING, where
 * the material asset bundle is downloaded if it is not already loaded. Once the page reaches DRAW
 * with that download finished, InitializeScene skins the UI and restores the tab and mode from the
 * MC_GameMaster singleton. It then requests the server list, and showMissionList filters, sorts
 * and draws rows from local data. Button handlers send clear or receive requests, guarded by
 * isReceiveWait, whose callbacks update the local mission and reward stores and open dialogs.
 * Closing a dialog or switching mode runs ListReload, which waits for isCompletedShowAll, saves
 * the tab and mode, and leaves through ACT_OUT so the HIDE phase reloads the page via
 * Home.changePage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class MissionList : PageBase
{
	#region Member
	/// <summary>
	/// Download sub-phase read by CONNECTING and DRAW. Start sets SETUP, _updateConnecting moves it
	/// to WAIT while a download is pending, and it becomes END either at once or from the download
	/// callback. DRAW does nothing until it is END.
	/// </summary>
	private enum E_SUB_PHASE_DATADL : int
	{
		WAIT = 0	// 待機中
		,
		SETUP		// データ準備中
		,
		END			// 終了
	}

	/// <summary>
	/// Rows for the current tab and mode, replaced on each showMissionList call after filtering,
	/// sorting and, in log mode, truncation.
	/// </summary>
	private List<L_MISSION> lMissionList = null;
	/// <summary>
	/// All local reward rows, searched by REWARD_ID to find each mission's reward.
	/// </summary>
	private List<L_REWARD> lMissionRewardList = null;
		
	/// <summary>
	/// Selected tab as a raw int (0 Normal, 1 Event, 2 Daily), used directly as the IS_EVENT filter
	/// value. InitializeScene overwrites it from MC_GameMaster.
	/// </summary>
	private int nMissionEventType = (int)MissionList.MissionEventType.Daily;
	/// <summary>
	/// 100 shows unreceived missions sorted by VIEW_ORDER, and 200 shows the received log sorted
	/// newest first.
	/// </summary>
	private int nMissionDisplayStatusCode = (int)MissionList.MissionDisplayStatusCode.Normal;
	/// <summary>
	/// Upper bounds CalDate uses when choosing between hour and minute text.
	/// </summary>
	private const int Hours24 = 24;
	private const int Minutes59 = 59;
	private const int Seconds59 = 59;
	/// <summary>
	/// Asset bundle names; MaterialAssetPath also forms the last segment of the download path.
	/// </summary>
	private const string MaterialAssetPath = "material";
	private const string UIAssetPath = "uiparts";
	private const string UIAssetPath02 = "uiparts02";

	private GameObject missionListScrollViewObj = null;
	private GameObject missionListTableObj = null;
	private GameObject receiveItemBaseObj = null;
	/// <summary>
	/// Length of the addObjList buffer that holds newly created rows before they are activated.
	/// </summary>
	private int displayCountPerPage = 10;
	/// <summary>
	/// Maximum rows kept in log mode. The default is 20, and Awake replaces it with the
	/// MISSION_LOG_LIST_MAX setting when that setting exists.
	/// </summary>
	private int displayLogListMax = 20;
	/// <summary>
	/// The four flags below tell the HIDE phase which page to open next, checked in the order back,
	/// option, reload, quest select.
	/// </summary>
	private bool isBackButton = false;
	private bool isOptionButton = false;
	private bool isReload = false;
	private bool isQuestSelect = false;
	/// <summary>
	/// While true, further receive and clear requests are ignored, so only one of them is in
	/// flight. The response callbacks clear it.
	/// </summary>
	private bool isReceiveWait = false;
	/// <summary>
	/// Set when a list build finishes, including the empty-list case. ListReload waits on it so
	/// that a reload never starts while rows are still being created.
	/// </summary>
	private bool isCompletedShowAll = false;
	private E_SUB_PHASE_DATADL eSubPhaseDataDL = E_SUB_PHASE_DATADL.WAIT;
	private GameObject pageInfoAreaObj = null;

	/// <summary>
	/// The same numbers, 100 and 200, are written as mission LIST_STATUS in
	/// ReceiveLocalMissionReward, and ListReload compares against 100 directly.
	/// </summary>
	public enum MissionDisplayStatusCode : int
	{
		Normal = 100,
		Log = 200
	}

	/// <summary>
	/// Server status for a reward receipt. Only AllReceived triggers the local update, and TimeOver
	/// or DailyTimeOver select the time-over message.
	/// </summary>
	public enum ReceiveRewardStatusCode : int
	{
		AllReceived = 0,
		Error = 1,
		TimeOver = 10,
		DailyTimeOver = 20
	}

	/// <summary>
	/// The enum name, not its number, goes into the asset bundle download path.
	/// </summary>
	public enum PlatFormType : int
	{
		iOS = 1,
		Android = 2,
	}

	/// <summary>
	/// Values of L_MISSION.TRY_MOVE_TYPE. None gives a one-button info dialog, and the others give
	/// a two-button dialog handled in onWindowClick.
	/// </summary>
	public enum MissionTryMoveType : int
	{
		None = 0,
		Browser = 1,
		WebView = 2,
		BrowserClear = 3,
		WebViewClear = 4,
		AppScene = 5,
		EventQuest = 6
	}

	public enum MissionType : int
	{
		LoginTotal = 1,
		WriteReview = 2
	}

	/// <summary>
	/// Values of L_MISSION.IS_RECEIVED. Rows are built differently for Received and NotReceived,
	/// and SystemStash rows get neither the received layout nor a receive button.
	/// </summary>
	public enum MissionState
		: int
	{
		Received = 1,		// 受領済
		NotReceived = 0,	// 未領取
		SystemStash = 2,	// 仮登録
	}

	/// <summary>
	/// Values of L_MISSION.IS_EVENT. The code also uses the plain ints 0, 1 and 2 for these.
	/// </summary>
	public enum MissionEventType
		: int
	{
		Normal     = 0,	//デイリー以外
		Event      = 1,	//デイリー以外
		Daily      = 2,
	}

	/// <summary>
	/// Starts as Error and is replaced by the server status on each receive response.
	/// showNotReceiveDialogAction reads it.
	/// </summary>
	public int receiveRewardStatus = (int)ReceiveRewardStatusCode.Error;
	/// <summary>
	/// Holds the enum name "Android", used as a path segment when downloading bundles.
	/// </summary>
	private string sPlatform = PlatFormType.Android.ToString();

	#endregion

	#region Event Driven Method

	private void Awake()
	{
		// The local variable shadows the field, so the field is written through this. int.Parse
		// throws if the setting is not numeric.
		var displayLogListMax = Singleton<MC_CommonSetting>.getInstance.Get("MISSION_LOG_LIST_MAX");
		if (displayLogListMax != null)
		{
			this.displayLogListMax = int.Parse(displayLogListMax);
		}
	}

	/// <summary>
	/// Registers five child objects with the base page, then sets CONNECTING with SETUP so the
	/// first Update starts the bundle check.
	/// </summary>
	void Start()
	{
		if (null == listUiParts) { listUiParts = new List<GameObject>(); }

		addParts(base.gameObject.transform.FindChild("NavigationBar").gameObject);
		addParts(base.gameObject.transform.FindChild("MissionListPageInfo").gameObject);
		addParts(base.gameObject.transform.FindChild("TabContainer").gameObject);
		addParts(base.gameObject.transform.FindChild("border").gameObject);
		addParts(base.gameObject.transform.FindChild("ScrollView").gameObject);

		ePhase = PageBase.E_PHASE.CONNECTING;

		eSubPhaseDataDL = E_SUB_PHASE_DATADL.SETUP;
	}
		
	void OnDestroy()
	{
	}
		
	/// <summary>
	/// Runs one step of the page phase each frame. Transitions happen by assigning ePhase here, in
	/// button handlers or in API callbacks.
	/// </summary>
	void Update()
	{
		switch(ePhase)
		{
		case PageBase.E_PHASE.CONNECTING:
			_updateConnecting();
			break;
		case PageBase.E_PHASE.ACT_IN:
			updateActIn();
			break;
		case PageBase.E_PHASE.DRAW:
			// DRAW waits until the material download is finished.
			if(E_SUB_PHASE_DATADL.END != eSubPhaseDataDL)
			{
				break;
			}

			Singleton<MC_IconConnect>.getInstance.hide();

			// The phase is cleared before InitializeScene so that scene setup runs only once.
			ePhase = PageBase.E_PHASE.NONE;

			// ページ構成
			InitializeScene();

			// Makes the page visible once its content has been set up.
			base.gameObject.GetComponent<CanvasGroup>().alpha = 1.0f;
			break;
		case PageBase.E_PHASE.ACT_OUT:
			updateActOut();
			break;
		case PageBase.E_PHASE.HIDE:
			// Waits for the navigation bar animation to end before switching pages.
			if(base.gameObject.transform.FindChild("NavigationBar").gameObject.GetComponent<MC_DrawStyle>().isDrawAnim())
			{
				break;
			}

			// Cleared first so that the page change below runs only once.
			ePhase = PageBase.E_PHASE.NONE;

			// isBackButton is not reset here; ListInitialize resets it when a list is next shown.
			if (isBackButton == true)
			{
				Home buf = base.GetComponentInParent<Home>();
				buf.changePage(Home.E_PAGE.MY_PAGE);
			}
			else if (isOptionButton == true)
			{
				// Option and reload both reopen MISSION_LIST, which rebuilds this page with the
				// tab and mode that ListReload stored in MC_GameMaster.
				this.isOptionButton = false;
				Home buf = base.GetComponentInParent<Home>();
				buf.changePage(Home.E_PAGE.MISSION_LIST);
			}
			else if (isReload == true)
			{
				this.isReload = false;
				Home buf = base.GetComponentInParent<Home>();
				buf.changePage(Home.E_PAGE.MISSION_LIST);
			}
			else if (isQuestSelect == true)
			{
				this.isQuestSelect = false;
				Home buf = base.GetComponentInParent<Home>();
				buf.changePage(Home.E_PAGE.QUEST_AREA_SELECT);
			}
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// The sub-phase moves to WAIT at once, so the download is requested only once. WAIT has no
	/// case here, so the page idles until _onGetAssetBundleMaterial sets END.
	/// </summary>
	void _updateConnecting()
	{
		switch(eSubPhaseDataDL)
		{
		case E_SUB_PHASE_DATADL.SETUP:
			eSubPhaseDataDL = E_SUB_PHASE_DATADL.WAIT;

			Singleton<MC_IconConnect>.getInstance.draw();

			// When the material bundle is not loaded yet, its HASH, CRC and VERSION come from the
			// first row of the local bundle list for that name. The code expects at least one row.
			if (!Singleton<AssetBundleMng>.getInstance.isAssetBundle(MissionList.MaterialAssetPath))
			{
				Dictionary<string, object> dicCondition = new Dictionary<string, object>();
				dicCondition.Add("ASSET_BUNDLE_NAME", MissionList.MaterialAssetPath);

				List<M_ASSET_BUNDLE_LIST_2> assetBundleListM = Singleton<MC_LocalData>.getInstance.loadData<M_ASSET_BUNDLE_LIST_2>(dicCondition);
				M_ASSET_BUNDLE_LIST_2 assetBundleM = assetBundleListM[0];

				// Builds the download path from the platform name, for example
				// "renewal/Android/material" with the current sPlatform.
				string sPath = "renewal/" + sPlatform + "/material";
				GetAssetBundleAPI _api = new GetAssetBundleAPI(sPath, MissionList.MaterialAssetPath, assetBundleM.HASH, assetBundleM.CRC, assetBundleM.VERSION, new MC_ApiBase.OnAssetSuccess(_onGetAssetBundleMaterial));
				Singleton<MC_ApiAssetMng>.getInstance.createApi("GetAssetBundleAPI_material", _api);
				Singleton<MC_ApiAssetMng>.getInstance.request("GetAssetBundleAPI_material");
			}
			else
			{
				// The bundle is already present, so the next frame takes the END case without
				// downloading.
				eSubPhaseDataDL = E_SUB_PHASE_DATADL.END;
			}
			break;
		// eSubPhaseDataDL stays END from here on, which lets the DRAW case proceed.
		case E_SUB_PHASE_DATADL.END:
			Singleton<MC_IconConnect>.getInstance.hide();
			ePhase = PageBase.E_PHASE.ACT_IN;
			break;
		}
	}

	#endregion

	#region API

	/// <summary>
	/// ローカルDBのミッションリストを取得する
	/// </summary>
	private void ListInitialize(bool getNewList)
	{
		
		// The list is built asynchronously. The flag and button changes below take effect
		// immediately and do not wait for it.
		StartCoroutine(showMissionListScene(getNewList));
		this.isBackButton = false;

		// Re-enables the option button so it can be tapped again after a reload.
		GameObject obj = base.gameObject.transform.FindChild("NavigationBar").FindChild("OptionButton").gameObject;
		Button btn = obj.GetComponent<Button>();
		btn.enabled = true;
		btn.interactable = true;
	}


	/// <summary>
	/// ミッションリストを再読み込みする
	/// </summary>
	private IEnumerator ListReload(bool getNewList)
	{
		// Waits frame by frame until the current build sets isCompletedShowAll, so the page is not
		// torn down while rows are still being created.
		while (isCompletedShowAll == false)
		{
			yield return null;
		}
		// 画面情報をGameMasterに登録
		if (this.nMissionEventType == 0) Singleton<MC_GameMaster>.getInstance.eMissionEventType = MissionList.MissionEventType.Normal;
		else if (this.nMissionEventType == 1) Singleton<MC_GameMaster>.getInstance.eMissionEventType = MissionList.MissionEventType.Event;
		else Singleton<MC_GameMaster>.getInstance.eMissionEventType = MissionList.MissionEventType.Daily;

		// 100 restores the normal list, and any other value restores the log.
		if (this.nMissionDisplayStatusCode == 100) Singleton<MC_GameMaster>.getInstance.eMissionDisplayStatusCode = MissionList.MissionDisplayStatusCode.Normal;
		else Singleton<MC_GameMaster>.getInstance.eMissionDisplayStatusCode = MissionList.MissionDisplayStatusCode.Log;

		// The HIDE phase reads isReload after ACT_OUT and reopens MISSION_LIST.
		this.isReload = true;
		ePhase = PageBase.E_PHASE.ACT_OUT;
	}

	/// <summary>
	/// 戻るボタンが押された時に呼び出される
	/// </summary>
	public void OnBackButtonClick()
	{
		this.isBackButton = true;
		Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK");
		ePhase = PageBase.E_PHASE.ACT_OUT;
	}

	/// <summary>
	/// オプションボタンが押された時に呼び出される
	/// </summary>
	public void OnOptionButtonClick(int nNextMissionEventType)
	{
		// Ignores repeated taps until the page is rebuilt. The flag is reset when HIDE reopens the
		// page.
		if (this.isOptionButton) {
			return;
		}
		this.isOptionButton = true;
		Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK");

		// Destroys every row under ScrollContent before the reload.
		GameObject missionNodeObjectParent = base.gameObject.transform.FindChild("ScrollView/ScrollContent").gameObject;

		// 子供を全削除
		foreach (Transform n in missionNodeObjectParent.gameObject.transform) {
			if( n.gameObject == missionNodeObjectParent ) {
				continue;
			}
			UnityEngine.Object.Destroy(n.gameObject);
		}

		// 2, 0 and 1 select Daily, Normal and Event. Any other value leaves the tab unchanged but
		// still reloads.
		if (nNextMissionEventType == 2) {
			this.nMissionEventType = 2;
			Singleton<MC_GameMaster>.getInstance.eMissionEventType = MissionList.MissionEventType.Daily;
		} else if (nNextMissionEventType == 0) {
			this.nMissionEventType = 0;
			Singleton<MC_GameMaster>.getInstance.eMissionEventType = MissionList.MissionEventType.Normal;
		} else if (nNextMissionEventType == 1) {
			this.nMissionEventType = 1;
			Singleton<MC_GameMaster>.getInstance.eMissionEventType = MissionList.MissionEventType.Event;
		}

		// false means the reloaded page is not told to fetch a new list here; InitializeScene
		// still fetches one when the page is rebuilt.
		StartCoroutine(ListReload(false));
	}

	/// <summary>
	/// 切り替えボタンが押された時に呼び出される
	/// </summary>
	public void OnSwitchButtonClick()
	{
		// Toggles between the unreceived list and the received log, then reloads. InitializeScene
		// wires the option button to this handler.
		Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK");
		if (this.nMissionDisplayStatusCode == (int)MissionList.MissionDisplayStatusCode.Log)
		{
			this.nMissionDisplayStatusCode = (int)MissionList.MissionDisplayStatusCode.Normal;
		}
		else
		{
			this.nMissionDisplayStatusCode = (int)MissionList.MissionDisplayStatusCode.Log;
		}

		StartCoroutine(ListReload(false));
	}

	//================================================================
	// オブジェクトの表示
	//================================================================

	/// <summary>
	/// ミッション一覧画面を表示
	/// </summary>
	private IEnumerator showMissionListScene(bool getNewList)
	{
		// InitObject must run before InitView, because InitView and InitloadSprite configure the
		// template that InitObject creates.
		this.InitObject();
		yield return StartCoroutine(InitView());
		// With getNewList, rows are drawn in the list API callback once the response arrives.
		// Otherwise they are drawn right away from local data.
		if (getNewList)
		{
			GetMissionListAPI _api = new GetMissionListAPI(new MC_ApiBase.OnSuccess(_onGetMissionListAPI));
			Singleton<MC_ApiMng>.getInstance.createApi("GetMissionListAPI", _api);
			Singleton<MC_ApiMng>.getInstance.request("GetMissionListAPI");
		}
		else
		{	
			StartCoroutine(this.showMissionList());
		}
		yield return null;
	}

	private IEnumerator showMissionList()
	{
		// ローカルDBからマスター情報を取得する
		this.lMissionList = Singleton<MC_LocalData>.getInstance.loadData<L_MISSION>();

		// リストを表示
		Dictionary<string, object> dicCondition = new Dictionary<string, object>();
		// Filter by tab and by receipt state. For example, the Daily tab in normal mode loads rows
		// with IS_EVENT 2 and IS_RECEIVED 0.
		dicCondition.Add("IS_EVENT", this.nMissionEventType);
		if (nMissionDisplayStatusCode == (int)MissionList.MissionDisplayStatusCode.Log)
		{
			dicCondition.Add("IS_RECEIVED", 1);
		}
		else
		{
			dicCondition.Add("IS_RECEIVED", 0);			
		}

		this.lMissionList = Singleton<MC_LocalData>.getInstance.loadData<L_MISSION>(dicCondition);		
		this.lMissionList = this.sortLocalMissionList(this.lMissionList, nMissionDisplayStatusCode);	
		// The log is sorted newest first, so cutting it keeps the most recent entries. With 35
		// rows and a limit of 20, RemoveRange(20, 15) drops the oldest 15.
		if (nMissionDisplayStatusCode == (int)MissionList.MissionDisplayStatusCode.Log && this.lMissionList != null 
			&& this.lMissionList.Count > displayLogListMax)
		{
			// １ページ分に絞る
			this.lMissionList.RemoveRange(displayLogListMax,lMissionList.Count - displayLogListMax);
		}

		this.lMissionRewardList = Singleton<MC_LocalData>.getInstance.loadData<L_REWARD>();
		yield return StartCoroutine(this.createMissionObjectList(this.lMissionList,this.lMissionRewardList));
	}

	/// <summary>
	/// Creates the inactive row template under ScrollContent. createMissionObjectList clones it for
	/// each row and destroys it when done.
	/// </summary>
	private void InitObject()
	{
		// UIPartsを取得
		missionListScrollViewObj = base.gameObject.transform.FindChild("ScrollView").gameObject;
		missionListTableObj = missionListScrollViewObj.transform.FindChild("ScrollContent").gameObject;

		// ミッション大元を生成
		var t_gameObject = (GameObject)Resources.Load("Graphics/Home/Prefab/MissionNode");
		receiveItemBaseObj = UnityEngine.Object.Instantiate(t_gameObject) as GameObject;
		receiveItemBaseObj.name = "MissionNode";
		receiveItemBaseObj.transform.SetParent(missionListTableObj.transform);
		receiveItemBaseObj.transform.localScale = new Vector3(1, 1, 1);
		receiveItemBaseObj.SetActive(false);
	}

	/// <summary>
	/// Builds one row per displayed mission, waiting for each row's setup to finish before
	/// activating it.
	/// </summary>
	private IEnumerator createMissionObjectList(List<L_MISSION> lMissionList,List<L_REWARD> lMissionRewardlist)
	{
		//ページ関係のボタンを設定
		setListInfoButtonLabel(this.nMissionEventType, this.nMissionDisplayStatusCode, this.displayLogListMax);

		if (lMissionList != null && lMissionList.Count > 0)
		{
			// ミッションリストあり
			bool isFirstShow = true;
			int addCnt=0;
			GameObject[] addObjList = new GameObject[displayCountPerPage];
			for (int i = 1; i <= lMissionList.Count; i++)
			{
				L_MISSION lMission = lMissionList[i -1];
				L_REWARD lMissionReward = this.GetRewardInfo(lMission.REWARD_ID,lMissionRewardlist);
				// An unreceived mission with no matching reward row is skipped unless it is a
				// Daily mission. Received missions are always shown.
				if(lMission.IS_RECEIVED != (int)MissionList.MissionState.Received) {
					if( lMissionReward == null &&  lMission.IS_EVENT != (int)MissionList.MissionEventType.Daily )
					{
						continue;
					}
				}

				addCnt++;
				// Without the template no row can be built. The page asks for a reload through
				// ACT_OUT and ends without setting isCompletedShowAll.
				if (receiveItemBaseObj == null)
				{
					isReload = true;
					ePhase = PageBase.E_PHASE.ACT_OUT;
					yield break;
				}
				addObjList[(addCnt - 1)] = UnityEngine.Object.Instantiate(receiveItemBaseObj) as GameObject;
				// The name uses i, the 1-based position in the sorted list including skipped
				// missions. For example, i = 3 with MISSION_ID 57 gives "0003_57_receiveItemObj".
				addObjList[(addCnt - 1)].name = i.ToString("D4") + "_" + lMission.MISSION_ID + "_receiveItemObj";
				addObjList[(addCnt - 1)].transform.SetParent(missionListTableObj.transform);
				addObjList[(addCnt - 1)].transform.localScale = new Vector3(1, 1, 1);

				// The row is configured while still inactive, so it appears already filled in when
				// activated below.
				yield return StartCoroutine(InitReceiveItemObject(addObjList[(addCnt - 1)],lMission,lMissionReward));

				if (isFirstShow == true)
				{
					StartCoroutine(WaitResetPosition(true));
					isFirstShow = false;
				}
				else
				{
					StartCoroutine(WaitResetPosition(false));
				}

				missionListScrollViewObj.SetActive(true);

				// Activates every buffered row, then resets the buffer for the next mission.
				for (int j = 0; j < addObjList.Length; j++)
				{
					if (addObjList[j] != null)
					{
						addObjList[j].SetActive(true);
					}
				}
				addCnt = 0;
				addObjList = new GameObject[displayCountPerPage];
			}

			// The template is no longer needed once all clones exist. It is nulled so that
			// InitView looks one up again next time.
			UnityEngine.Object.Destroy(receiveItemBaseObj);
			receiveItemBaseObj = null;

			StartCoroutine(WaitResetPosition(false));
			isCompletedShowAll = true;
		}
		else
		{
			// No rows: a single placeholder node with the nothing-found message is shown instead.
			var missionNothingResources = (GameObject)Resources.Load("Graphics/Home/Prefab/MissionNothingNode");
			// ミッションノードを生成
			GameObject nothingMessageObj = UnityEngine.Object.Instantiate(missionNothingResources) as GameObject;
			nothingMessageObj.transform.SetParent(missionListTableObj.transform);
			nothingMessageObj.transform.localScale = new Vector3(1, 1, 1);
			nothingMessageObj.SetActive(true);

			yield return StartCoroutine(InitNothingMessageObj(nothingMessageObj));

			isCompletedShowAll = true;
		}
	}

	/// <summary>
	/// リストの再配置
	/// </summary>
	IEnumerator WaitResetPosition(bool isReset) {
		yield return new WaitForEndOfFrame();
	}

	void OnClickReceiveButton(int missionId)
	{
		// Only one receive or clear request at a time. _onReceiveMissionRewardAPI clears the flag.
		if (isReceiveWait == true)
		{
			return;
		}
		isReceiveWait = true;
		Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK");
		ReceiveMissionRewardAPI _api = new ReceiveMissionRewardAPI(missionId, new MC_ApiBase.OnSuccess(_onReceiveMissionRewardAPI));
		Singleton<MC_ApiMng>.getInstance.createApi("ReceiveMissionRewardAPI", _api);
		Singleton<MC_ApiMng>.getInstance.request("ReceiveMissionRewardAPI");
	}

	/// <summary>
	/// Loads the tapped mission by ID and stores it in MC_GameMaster.cDetailMission, because
	/// onWindowClick reads it after the dialog closes. The lookup expects at least one row.
	/// </summary>
	void OnClickTryButton(int missionId)
	{
		Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK");
		Dictionary<string, object> dicCondition = new Dictionary<string, object>();
		dicCondition.Add("MISSION_ID", missionId);

		List<L_MISSION> lMissionList = Singleton<MC_LocalData>.getInstance.loadData<L_MISSION>(dicCondition);
		Singleton<MC_GameMaster>.getInstance.cDetailMission = new L_MISSION();
		Singleton<MC_GameMaster>.getInstance.cDetailMission = lMissionList[0];

		// Missions with a move type get a two-button "Win_Try_Two" dialog whose second button is
		// labeled TRY_LABEL. Others get a single-button info dialog.
		if (lMissionList[0].TRY_MOVE_TYPE != (int)MissionList.MissionTryMoveType.None)
		{
			Dictionary<string,string> _param = new Dictionary<string, string>();
			_param.Add( MC_WindowMng.KEY_TITLE, lMissionList[0].MISSION_TITLE );
			_param.Add( MC_WindowMng.KEY_MESSAGE, lMissionList[0].MISSION_DESCRIPTION );
			_param.Add( MC_WindowMng.KEY_L_BTN, Singleton<MC_CommonText>.getInstance.Get("OK") );
			_param.Add( MC_WindowMng.KEY_R_BTN, lMissionList[0].TRY_LABEL );

			Singleton<MC_WindowMng>.getInstance.addCommonPrefab( MC_WindowMng.E_ADD_MODE.CHANGE, "Win_Try_Two", _param, MC_WindowMng.E_BTN_TYPE.TWO, 0f, onWindowClick, onWindowClick, null, null );
		}
		else
		{
			Dictionary<string,string> _param = new Dictionary<string, string>();
			_param.Add( MC_WindowMng.KEY_TITLE, lMissionList[0].MISSION_TITLE );
			_param.Add( MC_WindowMng.KEY_MESSAGE, lMissionList[0].MISSION_DESCRIPTION );
			_param.Add( MC_WindowMng.KEY_C_BTN, Singleton<MC_CommonText>.getInstance.Get("OK") );

			Singleton<MC_WindowMng>.getInstance.addCommonPrefab( MC_WindowMng.E_ADD_MODE.CHANGE, "Win_Try", _param, MC_WindowMng.E_BTN_TYPE.ONE, 0f, null, null, onWindowClick, null );
		}
	}
	#endregion


	#region View/ローカルデータ操作
	/// <summary>
	/// Used after a successful clear. It waits for the current build, then reloads the page.
	/// </summary>
	void reloadScene()
	{
		StartCoroutine(ListReload(true));
	}
    
	/// <summary>
	/// The window name "Win_Receive" makes onWindowClick reload the list when the dialog is closed.
	/// </summary>
	void showCompleteReceiveDialogAction()
	{
		string content = "Mission_ReceivePresent_Complete";
		string head = "Mission_ReceivePresent_CompleteTitle";

		Dictionary<string,string> _param = new Dictionary<string, string>();
		_param.Add( MC_WindowMng.KEY_TITLE, Singleton<MC_CommonText>.getInstance.Get(head) );
		_param.Add( MC_WindowMng.KEY_MESSAGE, Singleton<MC_CommonText>.getInstance.Get(content) );
		_param.Add( MC_WindowMng.KEY_C_BTN, Singleton<MC_CommonText>.getInstance.Get("OK") );

		Singleton<MC_WindowMng>.getInstance.addCommonPrefab( MC_WindowMng.E_ADD_MODE.CHANGE, "Win_Receive", _param, MC_WindowMng.E_BTN_TYPE.ONE, 0f, null, null, onWindowClick, null );
    }

	void showNotReceiveDialogAction()
	{
		string content = "Mission_Receive_Fail";
		string head = "Mission_ReceivePresent_ErrorTitle";
		// Both time-over codes (10 and 20) share one message, and every other failure uses the
		// generic failure text.
		if( receiveRewardStatus == (int)(ReceiveRewardStatusCode.TimeOver) || receiveRewardStatus  == (int)(ReceiveRewardStatusCode.DailyTimeOver))
		{
			content = "Mission_ReceivePresent_TimeOver";
		}

		Dictionary<string,string> _param = new Dictionary<string, string>();
		_param.Add( MC_WindowMng.KEY_TITLE, Singleton<MC_CommonText>.getInstance.Get(head) );
		_param.Add( MC_WindowMng.KEY_MESSAGE, Singleton<MC_CommonText>.getInstance.Get(content) );
		_param.Add( MC_WindowMng.KEY_C_BTN, Singleton<MC_CommonText>.getInstance.Get("OK") );
		
		Singleton<MC_WindowMng>.getInstance.addCommonPrefab( MC_WindowMng.E_ADD_MODE.CHANGE, "Win_NotReceive", _param, MC_WindowMng.E_BTN_TYPE.ONE, 0f, null, null, onWindowClick, null );
	}

	/// <summary>
	/// Named "Win_Try", so closing it only closes the window.
	/// </summary>
	void showErrorClearDialogAction()
	{
		Dictionary<string,string> _param = new Dictionary<string, string>();
		_param.Add( MC_WindowMng.KEY_TITLE, "" );
		_param.Add( MC_WindowMng.KEY_MESSAGE, Singleton<MC_CommonText>.getInstance.Get("Mission_Clear_Fail") );
		_param.Add( MC_WindowMng.KEY_C_BTN, Singleton<MC_CommonText>.getInstance.Get("OK") );

		Singleton<MC_WindowMng>.getInstance.addCommonPrefab( MC_WindowMng.E_ADD_MODE.CHANGE, "Win_Try", _param, MC_WindowMng.E_BTN_TYPE.ONE, 0f, null, null, onWindowClick, null );
	}

	void showNoMissionDialogAction()
	{
		Dictionary<string,string> _param = new Dictionary<string, string>();
		_param.Add( MC_WindowMng.KEY_TITLE, "" );
		_param.Add( MC_WindowMng.KEY_MESSAGE, Singleton<MC_CommonText>.getInstance.Get("Message_Mission_Nothing") );
		_param.Add( MC_WindowMng.KEY_C_BTN, Singleton<MC_CommonText>.getInstance.Get("OK") );

		Singleton<MC_WindowMng>.getInstance.addCommonPrefab( MC_WindowMng.E_ADD_MODE.CHANGE, "Win_Try", _param, MC_WindowMng.E_BTN_TYPE.ONE, 0f, null, null, onWindowClick, null );
	}

    /// <summary>
    /// Parses "year-month-day hour:minute:second" by splitting on '-', then ' ', then ':'. Empty or
    /// null input gives the current time. Other shapes throw from indexing or int.Parse.
    /// </summary>
    DateTime getDateTimeObj(string time)
	{
		if (string.IsNullOrEmpty(time)) {
			return DateTime.Now;
		}
		string[] list1 = time.Split('-');	//2018-08-22 10:17:06
		string yyyy =  list1[0];
		string mm = list1[1];
		string list1Left = list1[2].ToString();
		string[] list2 = list1Left.Split(' ');
		string dd = list2[0];
		string timeText = list2[1];
		string[] list3 = timeText.Split(':');
		DateTime endDateObj = new DateTime(int.Parse(yyyy), int.Parse(mm), int.Parse(dd), int.Parse(list3[0]), int.Parse(list3[1]), int.Parse(list3[2]));
		return endDateObj;
	}

	/// <summary>
	/// Replaces sprites on the template before it is cloned, so every row inherits them. When a
	/// sprite is not found, the prefab default stays.
	/// </summary>
	IEnumerator InitloadSprite()
	{
		AssetBundle assetBundle = null;
		Sprite sprite = null;

		assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(MissionList.UIAssetPath);
		sprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_WhitePanel_Short"));
		if (null != sprite)
		{
			receiveItemBaseObj.gameObject.GetComponent<Image>().sprite = sprite;
		}

		assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(MissionList.UIAssetPath);
		sprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Button_3"));
		if (null != sprite)
		{
			receiveItemBaseObj.transform.FindChild("ReceiveBtn").gameObject.GetComponent<Image>().sprite = sprite;
		}

		assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(MissionList.UIAssetPath);
		sprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Button_2"));
		if (null != sprite)
		{
			receiveItemBaseObj.transform.FindChild("DetailBtn").gameObject.GetComponent<Image>().sprite = sprite;
		}

		assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(MissionList.UIAssetPath);
		sprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_ListIcon_Clear"));
		if (null != sprite)
		{
			receiveItemBaseObj.transform.FindChild("ClearIcon").gameObject.GetComponent<Image>().sprite = sprite;
		}
		yield return null;
	}

	/// <summary>
	/// 画面情報を初期化する
	/// </summary>
	public void InitializeScene()
	{
		AssetBundle assetBundle = null;
		Sprite sprite = null;

		// ヘッダー
		GameObject parent = base.gameObject.transform.FindChild("NavigationBar").gameObject;

		// UIコンポーネント差し替え
		assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(MissionList.UIAssetPath);
		sprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Background"));
		if (null != sprite)
		{
			parent.GetComponent<Image>().sprite = sprite;
		}

		// 戻るボタン
		GameObject obj = parent.transform.FindChild("BackButton").gameObject;

		// UIコンポーネント差し替え
		sprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Button_Back"));
		if (null != sprite)
		{
			obj.GetComponent<Image>().sprite = sprite;
		}
		UnityEngine.Events.UnityAction onClickAction = new UnityEngine.Events.UnityAction(() => {
			this.OnBackButtonClick();
		});
		// Listeners are added, not replaced, so each call adds another handler to the same button.
		obj.GetComponent<Button>().onClick.AddListener(onClickAction);

		// オプションボタン
		obj = parent.transform.FindChild("OptionButton").gameObject;

		// UIコンポーネント差し替え
		sprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Button"));
		if (null != sprite)
		{
			obj.GetComponent<Image>().sprite = sprite;
		}
		onClickAction = new UnityEngine.Events.UnityAction(() => {
			this.OnSwitchButtonClick();
		});
		// The option button toggles list and log mode; it does not switch tabs.
		obj.GetComponent<Button>().onClick.AddListener(onClickAction);

		// 切替用のフラグの代入
		this.nMissionEventType = (int)Singleton<MC_GameMaster>.getInstance.eMissionEventType;
		this.nMissionDisplayStatusCode = (int)Singleton<MC_GameMaster>.getInstance.eMissionDisplayStatusCode;

		// Registers every sub-sprite of "MC_SP_Mission" under that key, so the getSprite calls
		// below can look them up by file name.
		Singleton<GX_Sprite>.getInstance.add("MC_SP_Mission", Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath).LoadAssetWithSubAssets<Sprite>("MC_SP_Mission"), GX_Sprite.E_LOAD_TYPE.GAME);
		GameObject parentTab = base.gameObject.transform.FindChild("TabContainer").gameObject.transform.FindChild("Tab").gameObject;
		GameObject parentBack = base.gameObject.transform.FindChild("TabContainer").gameObject.transform.FindChild("Background").gameObject;
		GameObject parentBorder = base.gameObject.transform.FindChild("border").gameObject;

		// UIコンポーネント差し替え
		// OFF用
		parentTab.transform.FindChild("daily_off").gameObject.GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Mission", "tab_daily_off.png");
		parentTab.transform.FindChild("normal_off").gameObject.GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Mission", "tab_normal_off.png");
		parentTab.transform.FindChild("event_off").gameObject.GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Mission", "tab_event_off.png");
		parentTab.transform.FindChild("border").gameObject.GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Mission", "tab_top.png");

		// ON用
		parentTab.transform.FindChild("daily_on").gameObject.GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Mission", "tab_daily.png");
		parentTab.transform.FindChild("normal_on").gameObject.GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Mission", "tab_normal.png");
		parentTab.transform.FindChild("event_on").gameObject.GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Mission", "tab_event.png");
		// 背景
		parentBack.GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Mission", "tab_bg.png");
		// ボーダー
		parentBorder.GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Mission", "tab_top.png");

		assetBundle = null;
		sprite = null;

		// Must follow the tab restore above, since it shows the "_on" image for nMissionEventType.
		this.changeTab();
		ListInitialize(true);
	}

	/// <summary>
	/// 画面情報を破棄する
	/// </summary>
	public void FinalizeScene()
	{
	}

	/// <summary>
	/// ミッションクリアを送信
	/// </summary>
	public void ClearMissionApi(int missionId, int missionType, Action clearAction, Action errorAction)
	{
		// Shares the isReceiveWait guard with receiving, so a clear is ignored while any request
		// is pending. _onClearMissionAPI clears it.
		if (isReceiveWait == true)
		{
			return;
		}
		isReceiveWait = true;
		ClearMissionAPI _api = new ClearMissionAPI(missionId, missionType, new MC_ApiBase.OnSuccess(_onClearMissionAPI));
		Singleton<MC_ApiMng>.getInstance.createApi("ClearMissionAPI", _api);
		Singleton<MC_ApiMng>.getInstance.request("ClearMissionAPI");
	}

	public void SetLocalMission(List<L_MISSION> missionList, bool isRefresh)
	{
		// Replaces the in-memory mission cache and writes the same list to local storage.
		Singleton<MC_GameData>.getInstance.listL_Mission = missionList;
		Singleton<MC_LocalData>.getInstance.saveData<L_MISSION>(Singleton<MC_GameData>.getInstance.listL_Mission);
	}

	public void SetLocalMissionReward(List<L_REWARD> missionRewardList)
	{
		// Replaces the in-memory reward cache and persists it.
		Singleton<MC_GameData>.getInstance.listL_Reward = missionRewardList;
		Singleton<MC_LocalData>.getInstance.saveData<L_REWARD>(Singleton<MC_GameData>.getInstance.listL_Reward);
	}

	public void ReceiveLocalMissionReward(U_STATUS uStatus, int lMissionID)
	{
		// The user status is applied only when a status with a positive USER_ID is supplied.
		if (uStatus != null && uStatus.USER_ID > 0)
		{
			MC_User.SetU_Status(uStatus);
		}
		int rewardId = 0;

		List<L_MISSION> list = new List<L_MISSION>();
		// Marks the matching mission as received with LIST_STATUS 200 and remembers its reward ID.
		// If no mission matches, rewardId stays 0.
		foreach(L_MISSION mission in Singleton<MC_GameData>.getInstance.listL_Mission)
		{
			if (mission.MISSION_ID == lMissionID)
			{
				mission.IS_RECEIVED = (int)MissionList.MissionState.Received;
				mission.LIST_STATUS = 200;
				rewardId = mission.REWARD_ID;
			}
			list.Add(mission);
		}

		Singleton<MC_GameData>.getInstance.listL_Mission = list;
		Singleton<MC_LocalData>.getInstance.saveData<L_MISSION>(Singleton<MC_GameData>.getInstance.listL_Mission);


		Dictionary<string, object> dicCondition = new Dictionary<string, object>();
		dicCondition.Add("LIST_STATUS", 100);
		dicCondition.Add("REWARD_ID", rewardId);
		// The reward row is removed only when no mission with LIST_STATUS 100 still uses it. For
		// example, if missions 3 and 4 share reward 7, receiving 3 keeps reward 7 and receiving 4
		// later drops it.
		List<L_MISSION> lMISSIONS = Singleton<MC_LocalData>.getInstance.loadData<L_MISSION>(dicCondition);
		if (lMISSIONS.Count == 0)
		{
			List<L_REWARD> deleteList = new List<L_REWARD>();
			List<L_REWARD> lREWARDS = Singleton<MC_LocalData>.getInstance.loadData<L_REWARD>();
			// Keeps every reward except the one just received, then persists that list.
			foreach (L_REWARD reward in lREWARDS)
			{
				if (reward.REWARD_ID != rewardId)
				{
					deleteList.Add(reward);
				}
			}
			Singleton<MC_GameData>.getInstance.listL_Reward = new List<L_REWARD>(deleteList);
			Singleton<MC_LocalData>.getInstance.saveData<L_REWARD>(Singleton<MC_GameData>.getInstance.listL_Reward);
		}
	}

	public void ClearLocalMissionReward(int lMissionID)
	{
		// Stamps CLEARED_DATE with the current local time. A non-empty CLEARED_DATE is what
		// InitReceiveItemObject treats as cleared.
		List<L_MISSION> list = new List<L_MISSION>();
		foreach (L_MISSION mission in Singleton<MC_GameData>.getInstance.listL_Mission)
		{
			if (mission.MISSION_ID == lMissionID)
			{
				mission.CLEARED_DATE = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
			}
			list.Add(mission);
		}
		Singleton<MC_GameData>.getInstance.listL_Mission = list;
		Singleton<MC_LocalData>.getInstance.saveData<L_MISSION>(Singleton<MC_GameData>.getInstance.listL_Mission);
	}

	public List<L_MISSION> GetLocalMissionList(Dictionary<string, object> dicCondition)
	{
		// Returns the local store's result for the given field conditions unchanged.
		List<L_MISSION> lMISSION = Singleton<MC_LocalData>.getInstance.loadData<L_MISSION>(dicCondition);

		return lMISSION;
	}

	/// <summary>
	/// Sorts the list in place and returns the same instance. A null list comes back as null.
	/// </summary>
	public List<L_MISSION> sortLocalMissionList(List<L_MISSION> lMission, int diaplayStatus)
	{
		if (lMission == null)
		{
			return lMission;
		}

		if (diaplayStatus == (int)MissionDisplayStatusCode.Log)
		{
			lMission.Sort((L_MISSION a, L_MISSION b) =>
			{
				// Newest CLEARED_DATE comes first. An empty date parses as now, so such rows sort
				// as newest.
				return this.getDateTimeObj(b.CLEARED_DATE).CompareTo(this.getDateTimeObj(a.CLEARED_DATE));
			});
		}
		else
		{
			lMission.Sort((L_MISSION a, L_MISSION b) =>
			{
				// Ascending VIEW_ORDER. For example, 5 against 2 gives 3, which is positive, so
				// the row with 2 comes first.
				return a.VIEW_ORDER - b.VIEW_ORDER;
			});
		}

		return lMission;
	}

	public List<L_REWARD> GetLocalMissionRewardList()
	{
		List<L_REWARD> lMISSIONREWARD = Singleton<MC_LocalData>.getInstance.loadData<L_REWARD>();
		return lMISSIONREWARD;
	}

	public L_REWARD GetRewardInfo(int rewardId, List<L_REWARD> lMissionRewardList)
	{
		L_REWARD result = null;
		// Linear search that returns the first reward with a matching ID, or null when there is
		// none.
		for (int i = 0, j = lMissionRewardList.Count; i < j; i++)
		{
			if (lMissionRewardList[i].REWARD_ID == rewardId)
			{
				result = lMissionRewardList[i];
				break;
			}
		}
		return result;
	}

	public string getMissionTryUrl(L_MISSION lMission)
	{
		// int.Parse throws if the configured user ID is not numeric.
		string userId = MC_User.ConvertDispUserID(int.Parse(Singleton<MC_Config>.getInstance.sUserId));
		string uuId = Singleton<MC_Config>.getInstance.sUuId;
		string tryMoveValue = lMission.TRY_MOVE_VALUE;
		if (string.IsNullOrEmpty(tryMoveValue) == false)
		{
			// TRY_MOVE_VALUE is a format template: {0} is the web base URL with a trailing slash,
			// {1} the display user ID, and {2} the UUID. A null or empty value is returned as is.
			tryMoveValue = string.Format(tryMoveValue, Singleton<MC_Config>.getInstance.sWebUrl + "/", userId, uuId);
		}
		return tryMoveValue;
	}

	public IEnumerator InitView()
	{
		// Falls back to a "MissionNode" child of the page when no template was created.
		if (receiveItemBaseObj == null)
		{
			receiveItemBaseObj = base.gameObject.transform.FindChild("MissionNode").gameObject;
		}
		GameObject receiveBaseButtonObj = receiveItemBaseObj.transform.FindChild("ReceiveBtn").gameObject;
		receiveBaseButtonObj.transform.FindChild("Text").gameObject.GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("Receive");

		pageInfoAreaObj = base.gameObject.transform.FindChild("MissionListPageInfo").gameObject;
		// The page info area is hidden on every list build.
		pageInfoAreaObj.SetActive(false);

		yield return StartCoroutine(InitloadSprite());
	}

	public IEnumerator InitNothingMessageObj(GameObject nothingMessageObj)
	{
		// A null node yields nothing. Otherwise the node gets the dialog background sprite and the
		// nothing-found message.
		if (nothingMessageObj == null)
		{
			yield break;
		}

		AssetBundle assetBundle = null;
		Sprite sprite = null;

		assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(MissionList.UIAssetPath);
		sprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Dialog_S_Background"));
		if (null != sprite)
		{
			nothingMessageObj.GetComponent<Image>().sprite = sprite;
		}
		nothingMessageObj.transform.FindChild("Text").gameObject.GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("Message_Mission_Nothing");
	}

	public void setListInfoButtonLabel(int timerStatus, int diaplayStatus, int listMax)
	{
		GameObject parent = base.gameObject.transform.FindChild("NavigationBar").gameObject;
		GameObject obj = parent.transform.FindChild("OptionButton").gameObject;

		// Only the display mode is read. The button shows the mode a tap switches to: the list
		// label in log mode, and the history label otherwise.
		if (diaplayStatus == (int)MissionList.MissionDisplayStatusCode.Log)
		{
			obj.transform.FindChild("Text").gameObject.GetComponent<Text>().text = "一覧";
		}
		else
		{
			obj.transform.FindChild("Text").gameObject.GetComponent<Text>().text = "履歴";
		}
	}

	/// <summary>
	/// Fills one row in one of three layouts: received (title and clear icon only), cleared but not
	/// received (receive button and deadline), or not cleared (progress, detail button and term).
	/// </summary>
	public IEnumerator InitReceiveItemObject(GameObject receiveItemObj, L_MISSION lMISSION, L_REWARD lMISSIONREWARD )
	{
		// The mission IDs are stored on the button components as well as captured in the click
		// listeners below.
		receiveItemObj.transform.FindChild("ReceiveBtn").gameObject.GetComponent<ReceiveItemInfoComponent>().presentId = lMISSION.MISSION_ID;
		receiveItemObj.transform.FindChild("DetailBtn").gameObject.GetComponent<MissionTryItemInfoComponent>().missionId = lMISSION.MISSION_ID;
		receiveItemObj.transform.FindChild("DetailBtn").gameObject.GetComponent<MissionTryItemInfoComponent>().missionTypeId = lMISSION.MISSION_TYPE_ID;

		if (lMISSION.IS_RECEIVED == (int)MissionState.Received)
		{
			// Moves the title, since the other elements are hidden in this layout.
			// anchoredPosition is set last, so it decides the final position.
			receiveItemObj.transform.FindChild("Title").gameObject.GetComponent<RectTransform>().anchorMin = new Vector2(0, 0.5f);
			receiveItemObj.transform.FindChild("Title").gameObject.GetComponent<RectTransform>().anchorMax = new Vector2(0, 0.5f);
			receiveItemObj.transform.FindChild("Title").gameObject.GetComponent<RectTransform>().localPosition = new Vector3(-63, 25, 0);
			receiveItemObj.transform.FindChild("Title").gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(230, 25);

			receiveItemObj.transform.FindChild("Title").gameObject.transform.FindChild("Text").GetComponent<Text>().text = lMISSION.MISSION_TITLE;
			receiveItemObj.transform.FindChild("ItemImg").gameObject.SetActive(false);
			receiveItemObj.transform.FindChild("Quantity").gameObject.SetActive(false);
			receiveItemObj.transform.FindChild("ClearIcon").gameObject.SetActive(true);
			receiveItemObj.transform.FindChild("Challenge").gameObject.SetActive(false);
			receiveItemObj.transform.FindChild("Term").gameObject.SetActive(false);
			receiveItemObj.transform.FindChild("DetailBtn").gameObject.SetActive(false);
			receiveItemObj.transform.FindChild("ReceiveBtn").gameObject.SetActive(false);
			// Destroy takes effect at the end of the frame, which is why the buttons were also
			// deactivated above so they disappear at once.
			GameObject.Destroy(receiveItemObj.transform.FindChild("DetailBtn").gameObject);
			GameObject.Destroy(receiveItemObj.transform.FindChild("ReceiveBtn").gameObject);
		}
		else
		{
			receiveItemObj.transform.FindChild("Title").gameObject.transform.FindChild("Text").GetComponent<Text>().text = lMISSION.MISSION_TITLE;
			receiveItemObj.transform.FindChild("Title").gameObject.SetActive(true);

			// A reward image needs a reward row with both ASSET_PATH and ASSET_NAME. Otherwise the
			// image and quantity are hidden.
			if (lMISSIONREWARD != null && lMISSIONREWARD.ASSET_PATH != null && lMISSIONREWARD.ASSET_NAME != null)
			{

				// Item type 201 is drawn as a card, with ASSET_NAME parsed as an int card ID.
				// Other types load an image from the lower-cased bundle path.
				if (lMISSIONREWARD.ITEM_TYPE_ID == 201)
				{
					receiveItemObj.transform.FindChild("ItemImg").gameObject.AddComponent<MC_Card>();
					receiveItemObj.transform.FindChild("ItemImg").gameObject.GetComponent<MC_Card>().setup( MC_Def.E_CARD_TYPE.CARD_S, int.Parse(lMISSIONREWARD.ASSET_NAME));
				}
				else {
					receiveItemObj.transform.FindChild("ItemImg").gameObject.AddComponent<MC_ImageLoader>();
					receiveItemObj.transform.FindChild("ItemImg").gameObject.GetComponent<MC_ImageLoader>().setup_assetBundle(0, lMISSIONREWARD.ASSET_PATH.ToLower(), lMISSIONREWARD.ASSET_NAME);
				}

				// Shows the count with a multiplication sign, for example "× 3".
				receiveItemObj.transform.FindChild("Quantity").transform.FindChild("Text").gameObject.GetComponent<Text>().text = "× " + lMISSIONREWARD.ITEM_COUNT.ToString();
			}
			else
			{
				receiveItemObj.transform.FindChild("ItemImg").gameObject.SetActive(false);
				receiveItemObj.transform.FindChild("Quantity").gameObject.SetActive(false);

			}		

			// A non-empty CLEARED_DATE selects the cleared layout: everything is hidden first, and
			// then only what applies is shown again.
			if (!string.IsNullOrEmpty(lMISSION.CLEARED_DATE))
			{
				receiveItemObj.transform.FindChild("ClearIcon").gameObject.SetActive(true);
				receiveItemObj.transform.FindChild("Challenge").gameObject.SetActive(false);
				receiveItemObj.transform.FindChild("Term").gameObject.SetActive(false);
				receiveItemObj.transform.FindChild("DetailBtn").gameObject.SetActive(false);
				receiveItemObj.transform.FindChild("ReceiveBtn").gameObject.SetActive(false);

				// チャレンジ回数達成

				if (lMISSION.IS_RECEIVED == (int)MissionList.MissionState.NotReceived)
				{
					receiveItemObj.transform.FindChild("ReceiveBtn").gameObject.SetActive(true);

					GameObject receiveButton = receiveItemObj.transform.FindChild("ReceiveBtn").gameObject;

					// The lambda captures this row's mission, so each button sends its own
					// MISSION_ID.
					UnityEngine.Events.UnityAction _onClickAction = new UnityEngine.Events.UnityAction(() =>
					{
						OnClickReceiveButton(lMISSION.MISSION_ID);
					});
					receiveButton.GetComponent<Button>().onClick.AddListener(_onClickAction);



					// The deadline comes from RECEIVE_END_DATE when present. Without it, the Daily
					// tab uses the end of today, and otherwise the term stays hidden.
					if (!string.IsNullOrEmpty(lMISSION.RECEIVE_END_DATE))
					{
						/// 受け取り期日が指定されている場合

						// 期限表示
						receiveItemObj.transform.FindChild("Term").gameObject.transform.FindChild("Text").GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("ReceiveLimit") + " " + this.CalDate(lMISSION.RECEIVE_END_DATE);

						// 有効の場合の表示
						receiveItemObj.transform.FindChild("Term").gameObject.SetActive(true);
					}
					else if (this.nMissionEventType == (int)MissionList.MissionEventType.Daily)
					{
						/// NextDateがない場合&&デイリーモードは当日を期日とする。

						string[] sReceiveEndDate = Singleton<MC_GameMaster>.getInstance.sMissionNowDate.Split(' ');
						// 期限表示
						receiveItemObj.transform.FindChild("Term").gameObject.transform.FindChild("Text").GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("ReceiveLimit") + " " + this.CalDate(sReceiveEndDate[0] + " 23:59:59");

						// 有効の場合の表示
						receiveItemObj.transform.FindChild("Term").gameObject.SetActive(true);
					}
					else
					{
						// 有効期限がない場合は非表示にする
						receiveItemObj.transform.FindChild("Term").gameObject.SetActive(false);

					}
				}
				// Cleared rows never show the detail button, so it is removed.
				GameObject.Destroy(receiveItemObj.transform.FindChild("DetailBtn").gameObject);
			}
			else
			{
				receiveItemObj.transform.FindChild("ClearIcon").gameObject.SetActive(false);
				receiveItemObj.transform.FindChild("Term").gameObject.SetActive(false);
				receiveItemObj.transform.FindChild("ReceiveBtn").gameObject.SetActive(false);

				// Not-cleared rows never show the clear icon or receive button, so they are
				// removed.
				GameObject.Destroy(receiveItemObj.transform.FindChild("ClearIcon").gameObject);
				GameObject.Destroy(receiveItemObj.transform.FindChild("ReceiveBtn").gameObject);

				// Progress text is built from CHALLENGE_COUNT and CONDITION_CLEAR_COUNT.
				receiveItemObj.transform.FindChild("Challenge").transform.FindChild("Text").GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("Mission_ChallengeStatus", lMISSION.CHALLENGE_COUNT.ToString(), lMISSION.CONDITION_CLEAR_COUNT.ToString());
				receiveItemObj.transform.FindChild("Challenge").gameObject.SetActive(true);

				receiveItemObj.transform.FindChild("DetailBtn").transform.FindChild("Text").GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("Mission_DetailBtn");
				receiveItemObj.transform.FindChild("DetailBtn").gameObject.SetActive(true);

				GameObject tryButton = receiveItemObj.transform.FindChild("DetailBtn").gameObject;

				UnityEngine.Events.UnityAction _onClickAction = new UnityEngine.Events.UnityAction(() =>
				{
					OnClickTryButton(lMISSION.MISSION_ID);
				});
				tryButton.GetComponent<Button>().onClick.AddListener(_onClickAction);

				// On the Daily tab, the end of today takes precedence over TRY_END_DATE. On other
				// tabs with no TRY_END_DATE, Term stays hidden from the step above.
				if (this.nMissionEventType == (int)MissionList.MissionEventType.Daily)
				{	//新デイリーは今日が有効期間

					// 指定がない場合は今日をして表示する
					string[] sReceiveEndDate = Singleton<MC_GameMaster>.getInstance.sMissionNowDate.Split(' ');
					receiveItemObj.transform.FindChild("Term").gameObject.transform.FindChild("Text").GetComponent<Text>().text = this.CalDate(sReceiveEndDate[0] + " 23:59:59");
					receiveItemObj.transform.FindChild("Term").gameObject.SetActive(true);

				}
				else if (!string.IsNullOrEmpty(lMISSION.TRY_END_DATE))
				{
					// 期限表示
					receiveItemObj.transform.FindChild("Term").gameObject.transform.FindChild("Text").GetComponent<Text>().text = this.CalDate(lMISSION.TRY_END_DATE);
					receiveItemObj.transform.FindChild("Term").gameObject.SetActive(true);
				}
			}
			// Only the unreceived layout yields a frame; the received layout finishes in the same
			// frame.
			yield return null;
		}
	}

	/// <summary>
	/// Reports only the largest positive unit of time left. For example, 2 days 5 hours gives
	/// "LeftDay" with 2, 3 hours 40 minutes gives "LeftHour" with 3, and 45 minutes gives
	/// "LeftMinute" with 45. An empty input, a past time or less than a minute gives "EndEvent".
	/// </summary>
	public string CalDate(string targetData)
	{
		if (string.IsNullOrEmpty(targetData)) {
			return Singleton<MC_CommonText>.getInstance.Get("EndEvent");
		}

		// Uses the same parsing as getDateTimeObj, but a malformed string is caught here and
		// reported as ended.
		try {
			string[] list1 = targetData.Split('-');	//2018-08-22 10:17:06
			string yyyy =  list1[0];
			string mm = list1[1];
			string list1Left = list1[2].ToString();
			string[] list2 = list1Left.Split(' ');
			string dd = list2[0];
			string timeText = list2[1];
			string[] list3 = timeText.Split(':');
			DateTime endDateObj = new DateTime(int.Parse(yyyy), int.Parse(mm), int.Parse(dd), int.Parse(list3[0]), int.Parse(list3[1]), int.Parse(list3[2]));

			DateTime nowDate = DateTime.Now;
			TimeSpan timespan = endDateObj - nowDate;
			
			// TimeSpan.Days truncates toward zero, so 23 hours gives 0 and the hour branch is
			// used. A past deadline gives negative parts that fall through every branch.
			int diffDay = timespan.Days;
			
			if (diffDay > 0)
			{
				// x日単位
				return Singleton<MC_CommonText>.getInstance.Get("LeftDay", diffDay.ToString());
			}

			int diffHour = timespan.Hours;
			if (diffHour > 0 && diffHour < Hours24)
			{
				// x時間単位
				return Singleton<MC_CommonText>.getInstance.Get("LeftHour", diffHour.ToString());
			}

			// 分単位
			int diffMin = timespan.Minutes;
			if (diffMin > 0 && diffMin <= Minutes59)
			{
				return Singleton<MC_CommonText>.getInstance.Get("LeftMinute", diffMin.ToString());
			}
			
			return Singleton<MC_CommonText>.getInstance.Get("EndEvent");
		} catch (Exception) {
			return Singleton<MC_CommonText>.getInstance.Get("EndEvent");
		}
	}
	#endregion

	/// <summary>
	/// Dispatches on the window object's name, which comes from the prefab name passed when the
	/// dialog was opened.
	/// </summary>
	public void onWindowClick( GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType )
	{
		switch( go.name )
		{
		case "Win_Try_Two":
			// E_BTN_TYPE.ONE acts on the mission saved by OnClickTryButton; any other button just
			// cancels.
			if( eBtnType == MC_WindowMng.E_BTN_TYPE.ONE )
			{
				Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK");

				Singleton<MC_WindowMng>.getInstance.closeWindow();


				L_MISSION lMISSION = Singleton<MC_GameMaster>.getInstance.cDetailMission;
				switch (lMISSION.TRY_MOVE_TYPE)
				{
				// Clear-type moves send the clear request first. The URL is opened in
				// _onClearMissionAPI only after the server confirms the clear.
				case (int)MissionTryMoveType.BrowserClear:
				case (int)MissionTryMoveType.WebViewClear:
					this.ClearMissionApi(lMISSION.MISSION_ID,lMISSION.MISSION_TYPE_ID,reloadScene,showErrorClearDialogAction);


					break;
				// Browser and WebView both open the URL through Application.OpenURL.
				case (int)MissionTryMoveType.Browser:
					{
						string resultUrl = this.getMissionTryUrl(lMISSION);
						Application.OpenURL(resultUrl);
					}
					break;
				case (int)MissionTryMoveType.WebView:
					{
						string resultUrl = this.getMissionTryUrl(lMISSION);
						Application.OpenURL(resultUrl);
					}

					break;
				case (int)MissionTryMoveType.AppScene:
					{
						// Sets the quest type, then leaves through ACT_OUT so the HIDE phase opens
						// the quest area select page.
						UserSelectQuestInfo.QuestType = QuestAreaSelect.E_QUEST_TYPES.NormalQuest;
						this.isQuestSelect = true;
						ePhase = PageBase.E_PHASE.ACT_OUT;
					}
					break;
				case (int)MissionTryMoveType.EventQuest:
					{
						UserSelectQuestInfo.QuestType = QuestAreaSelect.E_QUEST_TYPES.EventQuest;
						this.isQuestSelect = true;
						ePhase = PageBase.E_PHASE.ACT_OUT;
					}
					break;
				default:
					break;
				}
			}
			else
			{
				Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_Cancel");
				Singleton<MC_WindowMng>.getInstance.closeWindow();
			}
			break;
		case "Win_Try":
			{
				Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK");
				Singleton<MC_WindowMng>.getInstance.closeWindow();
			}
			break;
		case "Win_Receive":
			{
				Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK");
				Singleton<MC_WindowMng>.getInstance.closeWindow();
				// Closing either receive result dialog reloads the list so the received row moves
				// out of it.
				StartCoroutine(ListReload(false));
			}
			break;
		case "Win_NotReceive":
			{
				Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK");
				Singleton<MC_WindowMng>.getInstance.closeWindow();
				StartCoroutine(ListReload(false));
			}
			break;
		case "Win_Error":
			{
				Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK");
				Singleton<MC_WindowMng>.getInstance.closeWindow();
				// The error dialog returns to the title scene.
				Singleton<MC_GameMain>.getInstance.changeScene( MC_GameMain.E_SCENE.TITLE );
			}
			break;
		default:
			Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK");
			Singleton<MC_WindowMng>.getInstance.closeWindow();
			break;
		}
	}
	#region API - Response
	/// <summary>
	/// 通信成功
	/// </summary>
	void _onGetMissionListAPI(bool bConnect)
	{
		// On a failed connection nothing is drawn. On success, rows are drawn from local data.
		if (false == bConnect)
		{
			return;
		}
		StartCoroutine(this.showMissionList());
	}

	/// <summary>
	/// クリアレスポンス
	/// </summary>
	void _onClearMissionAPI(bool bConnect)
	{
		if (false == bConnect)
		{
			return;
		}

		// 1 means cleared. The mission ID and result are read from MC_GameMaster instead of from
		// the request.
		if (Singleton<MC_GameMaster>.getInstance.nMissionMissionIsClear == 1)
		{
			this.ClearLocalMissionReward(Singleton<MC_GameMaster>.getInstance.nMissionMissionId);

			Dictionary<string, object> dicCondition = new Dictionary<string, object>();
			dicCondition.Add("MISSION_ID", Singleton<MC_GameMaster>.getInstance.nMissionMissionId);
			List<L_MISSION> l_missionList = Singleton<MC_LocalData>.getInstance.loadData<L_MISSION>(dicCondition);
			// Reloads the cleared mission to build its URL. Only the two clear-type moves open it.
			if (l_missionList != null)
			{
				string resultUrl = this.getMissionTryUrl(l_missionList[0]);
				if (l_missionList[0].TRY_MOVE_TYPE == (int)MissionTryMoveType.BrowserClear)
				{
					Application.OpenURL(resultUrl);
				}
				else if (l_missionList[0].TRY_MOVE_TYPE == (int)MissionTryMoveType.WebViewClear)
				{
					Application.OpenURL(resultUrl);
				}
			}

			reloadScene();
		}
		else
		{
			showErrorClearDialogAction();
		}
		// Reached only on a successful connection; the early return above keeps the flag set.
		isReceiveWait = false;
	}

	/// <summary>
	/// ミッション報酬受領レスポンス
	/// </summary>
	void _onReceiveMissionRewardAPI(bool bConnect)
	{
		if (false == bConnect)
		{
			return;
		}
		// Keeps the status for showNotReceiveDialogAction's message choice.
		this.receiveRewardStatus = Singleton<MC_GameMaster>.getInstance.nMissionRewardStatus;
		// The local stores are updated only when the request succeeded and the status is
		// AllReceived. For example, success with status 0 updates the stores and shows the
		// completion dialog, while a failure with status 10 shows the time-over message.
		if (Singleton<MC_GameMaster>.getInstance.bMissionRewardIsSuccess && receiveRewardStatus == (int)ReceiveRewardStatusCode.AllReceived)
		{
			this.ReceiveLocalMissionReward(Singleton<MC_GameData>.getInstance.cU_Status, Singleton<MC_GameMaster>.getInstance.nMissionRewardMissionId);
			Home userInfoComp = base.GetComponentInParent<Home>();
			userInfoComp.UpdateUserStatus();

		}

		// The dialog choice depends only on the success flag, not on the status code.
		if (Singleton<MC_GameMaster>.getInstance.bMissionRewardIsSuccess)
		{
			this.showCompleteReceiveDialogAction();
		}
		else
		{
			this.showNotReceiveDialogAction();
		}
		isReceiveWait = false;
	}
	
	private void _onGetAssetBundleMaterial(string sKey, AssetBundle assetBundle)
	{
		// A null bundle leaves the sub-phase at WAIT, so the page stays in CONNECTING.
		if (null == assetBundle)
		{
			return;
		}
		eSubPhaseDataDL = E_SUB_PHASE_DATADL.END;
	}
	#endregion

	/// <summary>
	/// Shows only the "_on" image of the selected tab. Any value other than Normal or Event is
	/// shown as Daily.
	/// </summary>
	void changeTab() {
		GameObject parent = base.gameObject.transform.FindChild("TabContainer").gameObject.transform.FindChild("Tab").gameObject;

		if (this.nMissionEventType == (int)MissionEventType.Normal ) {

			parent.transform.FindChild("daily_on").gameObject.SetActive( false );
			parent.transform.FindChild("normal_on").gameObject.SetActive( true );
			parent.transform.FindChild("event_on").gameObject.SetActive( false );

		} else if (this.nMissionEventType == (int)MissionEventType.Event ) {

			parent.transform.FindChild("daily_on").gameObject.SetActive( false );
			parent.transform.FindChild("normal_on").gameObject.SetActive( false );
			parent.transform.FindChild("event_on").gameObject.SetActive( true );

		} else {

			parent.transform.FindChild("daily_on").gameObject.SetActive( true );
			parent.transform.FindChild("normal_on").gameObject.SetActive( false );
			parent.transform.FindChild("event_on").gameObject.SetActive( false );
		}
	}
}
