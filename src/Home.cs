/*
 * Runs the home scene as a per-frame state machine. Update dispatches on ePhase, which moves from
 * SETUP through DATADL, DRAW, WINDOW and FADE_IN to PLAY, and to FADE_OUT once another scene is
 * chosen. DATADL is its own sub-machine: it starts one server or asset request at a time and parks
 * in WAIT, and that request's callback picks the next step, so Update and the callbacks share
 * eSubPhaseDataDL. In PLAY, page prefabs are swapped through ePagePhase, a chain of bonus, news
 * and navigation dialogs runs through eSubPhaseDialog, and the avatar moves only after that chain
 * reaches END. Stamina regeneration runs apart from this on a repeating invoke that Start sets up,
 * and it keeps the last recovery time in PlayerPrefs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Home : SceneBase
{
	/// <summary>
	/// Top-level phase that Update switches on. Awake sets it to SETUP, and each phase handler
	/// advances it.
	/// </summary>
	private E_PHASE ePhase;
	/// <summary>
	/// Step of the data download sequence. API callbacks write it as well as _updateDataDL, and
	/// WAIT has no case in that switch, so the sequence idles until a callback or window click
	/// moves it on.
	/// </summary>
	private E_SUB_PHASE_DATADL eSubPhaseDataDL;
	/// <summary>
	/// Step of the post-load dialog chain. As with the download steps, WAIT and END have no branch,
	/// so only callbacks and the _onClose methods move it out of WAIT.
	/// </summary>
	private E_SUB_PHASE_DIALOG eSubPhaseDialog;
    /// <summary>
    /// Public because SetAvatarStatus is public and takes one of these values, which lets a delayed
    /// coroutine force the avatar into a given state.
    /// </summary>
    public enum E_SUB_PHASE_AVATAR
    {
        WAIT,
        SETUP,
        WALK_WAIT,
        WALK,
        HIDDEN,
        DRAW,
        END,
    }
    /// <summary>
    /// Awake starts this at SETUP, so the first call to _updateAvatar that gets past the dialog
    /// gate creates the avatar.
    /// </summary>
    private E_SUB_PHASE_AVATAR eSubPhaseAvatar;
	/// <summary>
	/// Scene loaded when a fade-out finishes. Awake defaults it to QUEST, and the title-return path
	/// switches it to TITLE.
	/// </summary>
	private MC_GameMain.E_SCENE eNextScene;

	/// <summary>
	/// Snapshot of the locally stored master management rows, taken before the server list is
	/// fetched. It stays null when nothing is stored, and that null makes every server table count
	/// as changed.
	/// </summary>
	private List<M_MASTER_MANAGEMENT> listOldM_MasterManagement;
	/// <summary>
	/// Tables still to download. They are processed from the end of the list, and an entry is
	/// removed only after its table is fully fetched.
	/// </summary>
	private List<M_MASTER_MANAGEMENT> listTargetTable;

	private List<L_CARD> listL_Card;
	private List<L_USER_AVATAR_ITEM> listL_UserAvatarItem;
	private List<M_ASSET_BUNDLE_LIST_2> listM_AssetBundleList2;

	private Dictionary<string, L_CARD> dicL_Card;
	private Dictionary<string, M_ASSET_BUNDLE_LIST_2> dicM_AssetBundleList2;
	
	/// <summary>
	/// Set once every requested asset bundle has arrived. downloadCount and requestCount drive that
	/// test and also the progress bar.
	/// </summary>
	public bool isDownloaded = false;
	public int downloadCount = 0;
	public int requestCount = 0;
	/// <summary>
	/// Stays false while bundle requests are still being issued, so a response that lands early
	/// cannot make downloadCount equal a requestCount that is about to grow.
	/// </summary>
	private bool bRequestLastEnd = false;

	public GameObject goBackground;
	public GameObject goBackgroundMenu;
	
	private E_PAGE ePage;
	private E_PAGE eNextPage;
	private E_PAGE ePrevPage;
    private E_PAGE_PHASE ePagePhase;
	
	private GameObject goPage;

	//フッター
	public Footer cFooter;

	//アバター
	private GameObject goAvatar;
	public GameObject goAvatarTouchArea;
	/// <summary>
	/// For example, with 4 s, the avatar is halfway between fAvatarStartX and fAvatarEndX after 2 s
	/// of walking.
	/// </summary>
	private float fAvatarAnimTime = 4f;   //移動開始から終了地点までの時間
	/// <summary>
	/// Start and Y positions are local coordinates under the 3DWorld object of the 3D canvas, where
	/// SETUP parents the avatar.
	/// </summary>
	private float fAvatarStartX = -7.5f;
	private float fAvatarEndX;
	private float fAvatarPosY = -1.3f;
	private float fAvatarRandSpanAnimSec;    //アバター単体で行動する場合の、アニメーションランダム
	private float fAvatarSpanAnimSec = 10.0f;        //アバター単体でアニメーションする場合の、再生スパン
	private float fAvatarTimeFromLastAnim = 0f;     //前回アニメーションしてからの経過時間
	private float fAvatarSumTime = 0f;
	/// <summary>
	/// Set when the first walk reaches its end point. The WAIT state uses it to switch from waiting
	/// for a walk to playing idle animations, and nothing in this class clears it.
	/// </summary>
	private bool bAvatarWalkEndFlag = false;

	/// <summary>
	/// Indexed by (int)E_PAGE in _loadPage, so its order must match E_PAGE entry for entry. NONE
	/// maps to the empty first entry, and MAX has no entry.
	/// </summary>
	private string[] PAGE_NAME =
	{
		"",
		"MyPage",
		"QuestAreaSelect",
		"QuestStageSelect",
		"CardMenu",
		"CardList",
		"DeckEdit",
		"DeckSelect",
		"CardMix",
		"CardLimit",
		"CardSell",
		"CardBox",
		"CardBook",
		"CardBoxExpand",
		"AvatarMenu",
		"AvatarBoxExpand",
		"GachaMenu",
		"Gacha",
		"MikucoinShop",
		"FriendMenu",
		"FriendList",
		"FriendInfo",
		"FriendSearch",
		"MissionList",
		"PresentBox",
		"Exchange",
		"ItemList",
		"OptionMenu",
		"BgmSetting",
		"Setting",
		"PerformanceSetting",
		"Profile",
		"ProfileEditMessage",
		"ProfileEditName",
		"TransferMenu",
		"TransferPublishId",
		"TransferPublishIdConfirm",
		"TransferInputId",
		"TransferConfirm",
		"Help",
		"Campaign",
		"PurchaseHistory",
		"Policy",
		"Inquiry",
		"Credit",
	};

    public List<L_USER_AVATAR> listLUserAvatar;

    /// <summary>
    /// Created fresh in _updateDataLoad and ticked every frame in PLAY by _updatePlay.
    /// </summary>
    public MC_HomeAvatar cHomeAvatar;

    public GameObject goNews;
    public GameObject goStaminaBar;
    /// <summary>
    /// Moment of the last stamina point gained, in UTC. Start, SetStaminaUpdates and the saved
    /// lrecvTime key keep it up to date, and the countdown to the next point is measured from it.
    /// </summary>
    private DateTime LastRecoveryTime;
    private DateTime LastRecoveryTimelog;
    /// <summary>
    /// Time elapsed since LastRecoveryTime. SetStaminaUpdates must refresh it before
    /// CalculateRecoveryTime runs, because the countdown text is read from it.
    /// </summary>
    private TimeSpan TempRecoverySpan;
    private bool isStaminaTimer = false;
    private int nLastStamHealDate;

    /// <summary>
    /// Seconds per stamina point. Start replaces the default with the STM_HEAL_MINUTE setting times
    /// 60, so a setting of 5 gives 300.
    /// </summary>
    private int RecoverySettingTime = 300;
    /// <summary>
    /// Both the first delay and the repeat interval of the SetStaminaUpdates invoke.
    /// </summary>
    private float updateStaminaDisplayTime = 0.5f;
    private string DisplayStmRecoveryDate = "00:00";
    private DateTime TempDateTimeNow = DateTime.UtcNow;
    /// <summary>
    /// Server time used for the first stamina resync. While it is empty, SetStaminaUpdates derives
    /// LastRecoveryTime from the server clock, and once filled that step never runs again for this
    /// Home instance.
    /// </summary>
    private string sLastNowDate;

    /// <summary>
    /// 1 means the tutorial is finished. Any other value sends the download sequence into the
    /// tutorial quest and changes how cbTouchStart and forceRefresh behave.
    /// </summary>
    private int isTutorialDoneFlag;
    /// <summary>
    /// True when the previous scene was a quest or quest result. It skips the user table fetch and
    /// the bonus dialogs, and it shows the menu background first.
    /// </summary>
    private bool isQuestReturn;

    /// <summary>
    /// Lets changePage restart the home BGM only when leaving for a page that doesn't keep the
    /// quest music.
    /// </summary>
    public bool isQuestBGM;

    /// <summary>
    /// Pool of idle animations that SetAnimRandom picks from uniformly.
    /// </summary>
    MC_Avatar.E_ANIM[] ANIM_NAME = { MC_Avatar.E_ANIM.CONFUSION, MC_Avatar.E_ANIM.WAVEHAND, MC_Avatar.E_ANIM.SKIP, MC_Avatar.E_ANIM.SNOOZE
        , MC_Avatar.E_ANIM.GOODHUMOR, MC_Avatar.E_ANIM.ONEDARI, MC_Avatar.E_ANIM.SING, MC_Avatar.E_ANIM.APPLAUSE, MC_Avatar.E_ANIM.THINKING
    };

    //for Camera2.0
    GameObject goCanvas3d;
    GameObject goCanvasBg;
    GameObject goStand;

    //暫定設定
    public const int PROGRESS_INIT                 = 0;       //開始時
    /// <summary>
    /// Progress bar values for each download step, from 0 to 100. Asset bundle progress is spread
    /// over the range between PROGRESS_GET_MASTER_ASSET_BUNDLE and PROGRESS_CHECK_TUTORIAL.
    /// </summary>
    public const int PROGRESS_GET_MASTER_MANAGEMENT= 5;
    public const int PROGRESS_GET_MASTER_TABLE     = 10;
    public const int PROGRESS_CHECK_MASTER_TABLEL  = 15;
    public const int PROGRESS_GET_USER_MANAGEMEN   = 20;
    public const int PROGRESS_GET_USER_TABLE       = 25;
    public const int PROGRESS_GET_MASTER_ASSET_BUNDLE = 30;
    public const int PROGRESS_GET_ASSET_BUNDLE     = 39;
    public const int PROGRESS_CHECK_TUTORIAL       = 70;
    public const int PROGRESS_GET_MAIN_SCENE_DATA  = 80;
    public const int PROGRESS_COMPLETE             = 100;
    public const int PROGRESS_LOAD_ASSET_PLUS_NUM  = 3;


    /// <summary>
    /// The numeric order of these values doubles as the index into PAGE_NAME.
    /// </summary>
    public enum E_PAGE
	{
		NONE,
		MY_PAGE,
		QUEST_AREA_SELECT,
		QUEST_STAGE_SELECT,
		CARD_MENU,
		CARD_LIST,
		DECK_EDIT,
		DECK_SELECT,
		CARD_MIX,
		CARD_LIMIT,
		CARD_SELL,
		CARD_BOX,
		CARD_BOOK,
		CARD_BOX_EXPAND,
		AVATAR_MENU,
		AVATAR_BOX_EXPAND,
		GACHA_MENU,
		GACHA,
		MIKUCOIN_SHOP,
		FRIEND_MENU,
		FRIEND_LIST,
		FRIEND_INFO,
		FRIEND_SEARCH,
		MISSION_LIST,
		PRESENT_BOX,
		EXCHANGE,
		ITEM_LIST,
		OPTION_MENU,
		BGM_SETTING,
		SETTING,
		PERFORMANCE_SETTING,
		PROFILE,
		PROFILE_EDIT_MESSAGE,
		PROFILE_EDIT_NAME,
		TRANSFER_MENU,
		TRANSFER_PUBLISH_ID,
		TRANSFER_PUBLISH_ID_CONFIRM,
		TRANSFER_INPUT_ID,
		TRANSFER_CONFIRM,
		HELP,
		CAMPAIGN,
		PURCHASE_HISTORY,
		POLICY,
		INQUIRY,
		CREDIT,
		MAX,
	}

	/// <summary>
	/// Bundle names with requests under way, filled in _onGetMasterAssetBundleAPI.
	/// </summary>
	private Dictionary<string, int> dicApiRequest = new Dictionary<string, int>();	//API実行中リスト

    private const string PAGE_PREFAB_PATH						= "Graphics/Home/Prefab/";
	private const string UI_CANVAS								= "Home/UI_Canvas";
	private enum E_PHASE
	{
		SETUP,
		DATADL,
		DRAW,
		WINDOW,
		FADE_IN,
		PLAY,
		FADE_OUT,
		MAX,
	}
	/// <summary>
	/// Listed in the usual order of the download sequence. Callbacks and the quest-return and
	/// tutorial checks can skip steps.
	/// </summary>
	private enum E_SUB_PHASE_DATADL
	{
		WAIT,
		SETUP,
		API_GET_MASTER_MANAGEMENT,
		API_GET_MASTER_TABLE,
		API_CHECK_MASTER_TABLE,
		API_GET_USER_MANAGEMENT,
		API_GET_USER_TABLE,
		API_GET_MASTER_ASSET_BUNDLE,
		CHECK_TUTORIAL_DONE,
        CHECK_RESUME_QUEST,
		API_GET_MAIN_SCENE_DATA,
		END,
	}
	private enum E_SUB_PHASE_DIALOG
	{
		WAIT,
		SETUP,
		API_CHECK_LOGIN_BONUS,
		API_CHECK_ROOKIE_BONUS,
		WEB_VIEW,
		TUTORIAL_NAVI,
		END,

	}
	/// <summary>
	/// LOAD is the default value, but the first page skips it: _updateDataDL loads that page
	/// directly, and _updateWindow sets DRAW.
	/// </summary>
	private enum E_PAGE_PHASE
	{
		LOAD,		// ページ読み込み
		DRAW_WAIT,  // ページ描画を待つ
		DRAW,		// ページ描画
		DELETE,		// ページ削除
	}
	
	private void Awake()
	{
		// setup() runs before the canvases are looked up.
		setup();

		goCanvas3d = GameObject.Find("3D_Canvas");
		goCanvasBg = GameObject.Find("BG_Canvas");
		// Only when a Front_Camera exists are the background and 3D canvases moved to camera space
		// on that camera. The background sits at plane distance 12, behind the 3D canvas at 11,
		// and the UI canvas gets sorting order 1 so it draws on top.
		if(null != GameObject.Find("Front_Camera"))
		{
			goCanvasBg.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
			goCanvasBg.GetComponent<Canvas>().worldCamera = GameObject.Find("Front_Camera").GetComponent<Camera>();
			goCanvasBg.GetComponent<Canvas>().planeDistance = 12;
			goCanvasBg.GetComponent<Canvas>().sortingOrder = 0;

			goCanvas3d.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
			goCanvas3d.GetComponent<Canvas>().worldCamera = GameObject.Find("Front_Camera").GetComponent<Camera>();
			goCanvas3d.GetComponent<Canvas>().planeDistance = 11;
			goCanvas3d.GetComponent<Canvas>().sortingLayerName = "BG";
			goCanvas3d.GetComponent<Canvas>().sortingOrder = 0;

			goCanvasUI.GetComponent<Canvas>().sortingOrder = 1;
		}

		// All sub-machines start at SETUP, so each one runs its setup branch the first time it is
		// ticked.
		ePhase = E_PHASE.SETUP;
		eSubPhaseDataDL = E_SUB_PHASE_DATADL.SETUP;
		eSubPhaseDialog = E_SUB_PHASE_DIALOG.SETUP;
		eSubPhaseAvatar = E_SUB_PHASE_AVATAR.SETUP;

		eNextScene = MC_GameMain.E_SCENE.QUEST;

		MC_Master.setSceneNum(MC_Master.E_SCENE_NUM.MYROOM);
		goStand = GameObject.Find("Stand");
		// The Stand object starts hidden, and ToggleStand changes it later.
		ToggleStand(false);

		// The footer must exist before _updateSetup, which calls SetFocus on it in the first
		// Update.
		cFooter = GetComponentInChildren<Footer>();
	}

	/// <summary>
	/// Starts stamina regeneration before the first Update. When stamina is below max, it catches
	/// up the saved recovery time and starts the repeating SetStaminaUpdates. At max, it clears the
	/// saved time instead.
	/// </summary>
	private void Start()
	{
	    //-------スタミナ回復-------
		Debug.TimeStart();
		// Takes the first U_STATUS row, so at least one stored status row is required.
		U_STATUS oneStatus = (U_STATUS)MC_LocalData.getInstance.loadData<U_STATUS>(null, MC_LocalData.E_CONDITION.AND)[0];
        string strCommonSettingSTM_HEAL_MINUTE = MC_CommonSetting.getInstance.Get("STM_HEAL_MINUTE");
        if (strCommonSettingSTM_HEAL_MINUTE != null)
        {
            // int.Parse throws if the setting isn't an integer string. A missing setting keeps the
            // 300-second default.
            RecoverySettingTime = int.Parse(strCommonSettingSTM_HEAL_MINUTE) * 60;
        }
        
        if (oneStatus.STM < oneStatus.STM_MAX)
        {
            // Guards against starting a second repeating invoke.
            if (!isStaminaTimer)
            {
                DateTime TempDateTimeload = DateTime.UtcNow;
                // With no saved lrecvTime, the default is the current time as a string, so the two
                // times match and no catch-up is applied.
                DateTime TempDateTimeUserLoad = DateTime.Parse(PlayerPrefs.GetString("lrecvTime", TempDateTimeload.ToString()));
				if(TempDateTimeload > TempDateTimeUserLoad)
				{
					// Both times are turned into whole seconds since the Unix epoch so the elapsed
					// time can be split into full recovery periods.
					TimeSpan span = TempDateTimeload.ToUniversalTime() - new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
					int TempDateTimeloadtoint = (int)span.TotalSeconds;
					TimeSpan span2 = TempDateTimeUserLoad.ToUniversalTime() - new DateTime(1970,1, 1, 0, 0, 0, DateTimeKind.Utc);
					int TempDateTimeUserLoadtoint = (int)span2.TotalSeconds;
					
					int passedTimer = TempDateTimeloadtoint - TempDateTimeUserLoadtoint;
					// Only more than one full period moves the anchor. For example, with 300 s per
					// point and 1000 s elapsed, the remainder is 100 s, so LastRecoveryTime
					// becomes now minus 100 s and the next point is 200 s away.
					if (passedTimer > RecoverySettingTime)
					{
						int timeComp = passedTimer % RecoverySettingTime;
						TempDateTimeUserLoadtoint = TempDateTimeloadtoint - timeComp;
						TempDateTimeUserLoad = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(TempDateTimeUserLoadtoint);
						LastRecoveryTime = TempDateTimeUserLoad;
					}
				}
                nLastStamHealDate = oneStatus.STM_HEAL_DATE;
                // Repeats every 0.5 s until SetStaminaUpdates cancels it at full stamina.
                InvokeRepeating("SetStaminaUpdates", updateStaminaDisplayTime, updateStaminaDisplayTime);
                isStaminaTimer = true;
            }
        }
        else
        {
            // At full stamina no recovery anchor is needed, so a stale saved time is removed.
            PlayerPrefs.DeleteKey("lrecvTime");
            PlayerPrefs.Save();
        }
    }

	private void OnDestroy()
	{
	}

	private void Update()
	{
		// SETUP and DRAW each run for one frame, because their handlers set the next phase right
		// away. The other phases poll until their condition holds.
		switch (ePhase)
		{
		case E_PHASE.SETUP:
			_updateSetup();
			break;
		case E_PHASE.DATADL:
			_updateDataDL();
			break;
		case E_PHASE.DRAW:
			_updateDataLoad();
			break;
		case E_PHASE.WINDOW:
			_updateWindow();
			break;
		case E_PHASE.FADE_IN:
			_updateFadeIn();
			break;
		case E_PHASE.PLAY:
			_updatePlay();
			break;
		case E_PHASE.FADE_OUT:
			_updateFadeOut();
			break;
		}
	}

	/// <summary>
	/// Phaseの更新
	/// </summary>
	private void _updateSetup()
	{
		// SETUP is a single-frame step, so the phase moves on before the rest of the setup runs in
		// this same call.
		ePhase = E_PHASE.DATADL;

		// ページ表示がどちらにするか
		MC_GameMain.E_SCENE eScenePrev = MC_GameMain.getInstance.getPrevScene();
		ePage = E_PAGE.NONE;
		// Coming back from a quest opens the area select page, and the stored quest selection is
		// reset to -1 so that page starts with nothing chosen.
		if (eScenePrev == MC_GameMain.E_SCENE.QUEST ||
			eScenePrev == MC_GameMain.E_SCENE.QUEST_RESULT)
		{
            isQuestReturn = true;
			UserSelectQuestInfo.SelectAreaId = -1;
			UserSelectQuestInfo.SelectStageId = -1;
			UserSelectQuestInfo.SelectQuestId = -1;
			MC_GameMaster.getInstance.goSelectAreaObject = null;
			MC_GameMaster.getInstance.TargetMode = FriendMode.List;
			eNextPage = E_PAGE.QUEST_AREA_SELECT;
		}
		else
		{
			eNextPage = E_PAGE.MY_PAGE;
		}


        //-------端末ごちゃパフォーマンス設定切り替え対応-------
        int pfreset = PlayerPrefs.GetInt("pfReset", 0);
        // One-time migration guarded by pfReset. Both performance values are forced to 2 once, and
        // then the flag is set so later user choices are kept.
        if (pfreset == 0)
        {
            PlayerPrefs.SetFloat("HomePerformanceValue", 2);
            PlayerPrefs.SetFloat("QuestPerformanceValue", 2);
            PlayerPrefs.SetInt("pfReset", 1);
            PlayerPrefs.Save();
        }

		float _PerformanceValue = PlayerPrefs.GetFloat("HomePerformanceValue", 2);
		int targetFPS = 0;
		// Performance value 0 selects FPS_LV1 and 1 selects FPS_LV2. Any other value, including
		// the default 2, selects FPS_LV3.
		if(_PerformanceValue == 1)
        {
			targetFPS = MC_Def.FPS_LV2;
        }
        else if (_PerformanceValue == 0)
        {
			targetFPS = MC_Def.FPS_LV1;
        }
        else
        {
			targetFPS = MC_Def.FPS_LV3;
        }
        Application.targetFrameRate = targetFPS;

		//フッター設定
		cFooter.SetFocus(eNextPage);

		// Sets up the loading overlay that covers the download sequence. _updateWindow later waits
		// for it to report completion.
		MC_Loading.getInstance.setFadeColor(Color.white);
		MC_Loading.getInstance.setDrawMode(MC_Loading.E_DRAW_MODE.MIKU);
		MC_Loading.getInstance.drawProgressBar();

		Debug.TimeLap("_updateSetup");
	}
	
	/// <summary>
	/// Runs the download sequence one step per frame. Request steps start an API call and park in
	/// WAIT, and the callback sets the next step. When a callback reports a failed connection, it
	/// returns without changing anything, so the sequence stays in WAIT.
	/// </summary>
	private void _updateDataDL()
	{
		switch (eSubPhaseDataDL)
		{
		case E_SUB_PHASE_DATADL.SETUP:
			MC_Loading.getInstance.setBarCount(PROGRESS_INIT);

			// Reads the tutorial flag once here. Later steps, cbTouchStart and forceRefresh all
			// use this cached value.
			List<U_STATUS> listU_Status = MC_LocalData.getInstance.loadData<U_STATUS>(null, MC_LocalData.E_CONDITION.AND);
			isTutorialDoneFlag = listU_Status[0].IS_TUTORIAL_DONE;

			// プレイ時データがなければ処理を飛ばして渡す
			if (null != MC_LocalData.getInstance.loadData<M_MASTER_MANAGEMENT>(null, MC_LocalData.E_CONDITION.AND) &&
				MC_LocalData.getInstance.loadData<M_MASTER_MANAGEMENT>(null, MC_LocalData.E_CONDITION.AND).Count > 0)
			{
				// Copies the stored master management rows so _onGetMasterManagementAPI can
				// compare versions against the server.
				listOldM_MasterManagement = new List<M_MASTER_MANAGEMENT>(MC_LocalData.getInstance.loadData<M_MASTER_MANAGEMENT>(null, MC_LocalData.E_CONDITION.AND));
			}

			Debug.TimeLap(eSubPhaseDataDL.ToString());
			eSubPhaseDataDL = E_SUB_PHASE_DATADL.API_GET_MASTER_MANAGEMENT;
			break;

		case E_SUB_PHASE_DATADL.API_GET_MASTER_MANAGEMENT:

			// The callback builds listTargetTable from the version differences and chooses between
			// the table download loop and skipping to user management.
			GetMasterManagementAPI api = new GetMasterManagementAPI(_onGetMasterManagementAPI);
			MC_ApiMng.getInstance.createApi("GetMasterManagementAPI", api);
			MC_ApiMng.getInstance.request("GetMasterManagementAPI");
			Debug.TimeLap(eSubPhaseDataDL.ToString());
			eSubPhaseDataDL = E_SUB_PHASE_DATADL.WAIT;

			//---------
			MC_Loading.getInstance.setBarCount(PROGRESS_GET_MASTER_MANAGEMENT);
			break;

		// Loop that fetches one table per request, always the last entry. The callback removes
		// that entry only when the sync list comes back empty. Otherwise the same table is
		// requested again, and its DOWNLOAD_CNT from the sync list is passed as the offset.
		case E_SUB_PHASE_DATADL.API_GET_MASTER_TABLE:
			// 追加が終わったら所属するテーブルのデータを要求
			if (listTargetTable.Count > 0)
			{
				// 　プレイ時データと更新情報を比べて必要なデータを取得
                // リストの最後尾データからAPI処理
                int nIndex = listTargetTable.Count - 1;

				// Stays 0 when the sync list has no entry for this table, for example on the first
				// request after _onGetMasterManagementAPI clears it.
				int nOffset = 0;
				foreach (L_SYNC_TABLE one in MC_GameData.getInstance.listL_SyncTable)
				{
					if (one.API == listTargetTable[nIndex].TABLE_ID)
					{
						nOffset = one.DOWNLOAD_CNT;
					}
				}
                // This table is fetched through the asset bundle list API with fixed arguments,
                // and the offset is not used for it.
                if (listTargetTable[nIndex].TABLE_ID == "M_ASSET_BUNDLE_LIST_2")
                {
                    GetMasterAssetBundleAPI api5 = new GetMasterAssetBundleAPI(2, 0, _onGetMasterTableAPI);
                    MC_ApiMng.getInstance.createApi("GetMasterAssetBundleAPI", api5);
                    MC_ApiMng.getInstance.request("GetMasterAssetBundleAPI");
                }
                else
                {
                    GetMasterTableAPI api2 = new GetMasterTableAPI(listTargetTable[nIndex].TABLE_ID, _onGetMasterTableAPI, nOffset);
                    MC_ApiMng.getInstance.createApi("GetMasterTableAPI", api2);
                    MC_ApiMng.getInstance.request("GetMasterTableAPI");
                }
				Debug.TimeLap(eSubPhaseDataDL.ToString());
				eSubPhaseDataDL = E_SUB_PHASE_DATADL.WAIT;
			}
			// すべて終わったら終了
			else
			{
				// Every changed table is done, so the snapshots are dropped before the check step.
				listOldM_MasterManagement = null;
				listTargetTable = null;
				Debug.TimeLap(eSubPhaseDataDL.ToString());
				eSubPhaseDataDL = E_SUB_PHASE_DATADL.API_CHECK_MASTER_TABLE;
			}
			//---------
			MC_Loading.getInstance.setBarCount(PROGRESS_GET_MASTER_TABLE);
			break;
		// After the check succeeds, its callback sends the sequence to API_GET_USER_MANAGEMENT.
		case E_SUB_PHASE_DATADL.API_CHECK_MASTER_TABLE:
			CheckMasterTableAPI checkMstAPI = new CheckMasterTableAPI(_onCheckMasterTableAPI);
			MC_ApiMng.getInstance.createApi("CheckMasterTableAPI", checkMstAPI);
			MC_ApiMng.getInstance.request("CheckMasterTableAPI");
			Debug.TimeLap(eSubPhaseDataDL.ToString());
			eSubPhaseDataDL = E_SUB_PHASE_DATADL.WAIT;

			//---------
			MC_Loading.getInstance.setBarCount(PROGRESS_CHECK_MASTER_TABLEL);
			break;
		// Loads card, avatar item, avatar book and tutorial data from local storage into the
		// in-memory caches, but only the ones that are still empty. That way data already held in
		// memory is not reloaded.
		case E_SUB_PHASE_DATADL.API_GET_USER_MANAGEMENT:
		//カードマスター取得
			if(MC_GameData.getInstance.dicM_Card.Count == 0)
			{
				Dictionary<string, M_CARD> dicM_Card = MC_LocalData.getInstance.loadData<M_CARD>("CARD_ID");
				if (dicM_Card != null)
				{
					MC_GameData.getInstance.mergeParamDic(dicM_Card);
				}
			}
		//アバターアイテムマスター取得
			if(MC_GameData.getInstance.dicL_UserAvatarItem.Count == 0)
			{
				Dictionary<string, L_USER_AVATAR_ITEM> dicL_UserAvatarItem = MC_LocalData.getInstance.loadData<L_USER_AVATAR_ITEM>("AVATAR_ITEM_ID");
				if (dicL_UserAvatarItem != null)
				{
					MC_GameData.getInstance.mergeParamDic(dicL_UserAvatarItem);
				}
			}
			// アバター所持取得
			if(MC_GameData.getInstance.dicL_UserAvatarBook.Count == 0)
			{
				Dictionary<string, L_USER_AVATAR_BOOK> dicL_UserAvatarBook = MC_LocalData.getInstance.loadData<L_USER_AVATAR_BOOK>("AVATAR_ITEM_ID");
				if (dicL_UserAvatarBook != null)
				{
					MC_GameData.getInstance.mergeParamDic(dicL_UserAvatarBook);
				}
			}
		//ナビゲーションマスター取得
			List<M_TUTORIAL_NAVI_LIST> listM_TutorialNaviList = MC_GameData.getInstance.listM_TutorialNaviList;
			if (listM_TutorialNaviList.Count == 0)
			{
				listM_TutorialNaviList = MC_LocalData.getInstance.loadData<M_TUTORIAL_NAVI_LIST>(null, MC_LocalData.E_CONDITION.AND);
			}
			MC_Navigation.getInstance.setup(listM_TutorialNaviList);

		//チュートリアルゲット
			if(MC_GameData.getInstance.dicU_Tutorial.Count == 0)
			{
				Dictionary<string, U_TUTORIAL> dicU_Tutorial = MC_LocalData.getInstance.loadData<U_TUTORIAL>("TUTORIAL_ID");
				if (dicU_Tutorial != null)
				{
					MC_GameData.getInstance.mergeParamDic(dicU_Tutorial);
				}
			}

			//---------
			MC_CommonSetting.getInstance.setSettingDic(MC_GameData.getInstance.listM_Setting);
			// Settings and texts must be loaded before checkForceRefresh, which reads a setting
			// and builds a window from texts.
			MC_CommonText.getInstance.setTextDic(MC_GameData.getInstance.listM_Text);

			MC_Sound.getInstance.setup();

            //-------クライアント強制リフレッシュ対応-------
			bool bRefresh = checkForceRefresh();
            // When a forced refresh is under way the sequence parks in WAIT, and the refresh
            // window's click then leaves for the title scene.
            if(!bRefresh)
            {
                Debug.TimeLap(eSubPhaseDataDL.ToString());
                eSubPhaseDataDL = E_SUB_PHASE_DATADL.API_GET_USER_TABLE;
            }
            else
            {
                Debug.TimeLap(eSubPhaseDataDL.ToString());
                eSubPhaseDataDL = E_SUB_PHASE_DATADL.WAIT;
            }

			//---------
			MC_Loading.getInstance.setBarCount(PROGRESS_GET_USER_MANAGEMEN);
			break;

		case E_SUB_PHASE_DATADL.API_GET_USER_TABLE:
			// After a quest the server user table is not fetched again, and the sequence goes
			// straight to the asset bundle step.
			if(isQuestReturn)
			{
				eSubPhaseDataDL = E_SUB_PHASE_DATADL.API_GET_MASTER_ASSET_BUNDLE;
            }
            else
            {
				GetUserTableAPI api3 = new GetUserTableAPI(null, _onGetUserTableAPI);
				MC_ApiMng.getInstance.createApi("GetUserTableAPI", api3);
				MC_ApiMng.getInstance.request("GetUserTableAPI");
				Debug.TimeLap(eSubPhaseDataDL.ToString());
				eSubPhaseDataDL = E_SUB_PHASE_DATADL.WAIT;
				//---------
				MC_Loading.getInstance.setBarCount(PROGRESS_GET_USER_TABLE);
            }
			break;

		case E_SUB_PHASE_DATADL.API_GET_MASTER_ASSET_BUNDLE:
			// Runs synchronously and starts the bundle requests. The _loadImage callbacks advance
			// the sequence once every bundle has arrived.
			_onGetMasterAssetBundleAPI();
			Debug.TimeLap(eSubPhaseDataDL.ToString());
			eSubPhaseDataDL = E_SUB_PHASE_DATADL.WAIT;	//asset獲得が終わるまで待つ、

			//---------
			MC_Loading.getInstance.setBarCount(PROGRESS_GET_MASTER_ASSET_BUNDLE);
			break;

		case E_SUB_PHASE_DATADL.CHECK_TUTORIAL_DONE:
			// チュートリアル未クリア判定
			if(isTutorialDoneFlag == 1)
			{
				// A finished tutorial continues to the leftover-quest check.
				Debug.TimeLap(eSubPhaseDataDL.ToString());
                eSubPhaseDataDL = E_SUB_PHASE_DATADL.CHECK_RESUME_QUEST;
			}
			else
			{
				// An unfinished tutorial clears leftover quest data and prepares the tutorial
				// quest. _onPrepareQuestAPI then starts it, and _onStartQuestAPI fades out to the
				// quest scene, so this sequence never reaches END.
				MC_BattleMaster.removeQuestLocalData();

                // Int32.Parse throws unless sUserId is a plain integer string.
                PrepareQuestAPI api4 = new PrepareQuestAPI(MC_BattleMaster.E_QUEST_AREA_ID.TUTORIAL_01
                                                        ,MC_BattleMaster.E_QUEST_STAGE_INDEX.STAGE_INDEX_NORMAL
                                                        ,0
                                                        ,(int)MC_BattleMaster.E_QUEST_STAGE_ID.STAGE_ID_01
                                                        , Int32.Parse(MC_Config.getInstance.sUserId)
														, 0 //ここで親密度ボーナスを送る
                                                        , _onPrepareQuestAPI);
				MC_ApiMng.getInstance.createApi("PrepareQuestAPI", api4);
				MC_ApiMng.getInstance.request("PrepareQuestAPI");
				Debug.TimeLap(eSubPhaseDataDL.ToString());
				eSubPhaseDataDL = E_SUB_PHASE_DATADL.WAIT;
			}
			//---------
			MC_Loading.getInstance.setBarCount(PROGRESS_CHECK_TUTORIAL);
			break;

        case E_SUB_PHASE_DATADL.CHECK_RESUME_QUEST:
            // クエスト残骸確認
            List<L_TEMP_STATUS> listQuestTemp = MC_LocalData.getInstance.loadData<L_TEMP_STATUS>(null, MC_LocalData.E_CONDITION.AND);
            // A quest counts as interrupted only when the first temp status row has
            // QUEST_START_FLAG equal to 1. Otherwise any leftovers are deleted and loading goes
            // on.
            if(listQuestTemp == null || listQuestTemp.Count == 0 || listQuestTemp[0].QUEST_START_FLAG != 1)
            {
                MC_BattleMaster.removeQuestLocalData();
                Debug.TimeLap(eSubPhaseDataDL.ToString());
                eSubPhaseDataDL = E_SUB_PHASE_DATADL.API_GET_MAIN_SCENE_DATA;
            }
            else
            {
                Dictionary<string, string> dicOption = new Dictionary<string, string>();
                dicOption.Add(MC_WindowMng.KEY_TITLE, MC_CommonText.getInstance.Get("ResumeQuest"));
                dicOption.Add(MC_WindowMng.KEY_MESSAGE, MC_CommonText.getInstance.Get("Message_ResumeQuest"));
                dicOption.Add(MC_WindowMng.KEY_L_BTN, MC_CommonText.getInstance.Get("No"));
                dicOption.Add(MC_WindowMng.KEY_R_BTN, MC_CommonText.getInstance.Get("Yes"));

	     		// Both buttons go to onWindowClick, which either resumes the quest or deletes its
	     		// data and continues to API_GET_MAIN_SCENE_DATA.
	     		MC_WindowMng.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE,
	     			"Win_Resume_Quest",
					dicOption, 
					MC_WindowMng.E_BTN_TYPE.TWO,
					0,
					onWindowClick,
					onWindowClick
				);

                Debug.TimeLap(eSubPhaseDataDL.ToString());
                eSubPhaseDataDL = E_SUB_PHASE_DATADL.WAIT;
            }
            break;
		case E_SUB_PHASE_DATADL.API_GET_MAIN_SCENE_DATA:
			// 必見リスト
			List<L_USER_AVATAR> listUserAvatar = MC_GameData.getInstance.listL_UserAvatar;
			List<L_USER_AVATAR_ITEM> listUserAvataritem = MC_GameData.getInstance.listL_UserAvatarItem;
			List<L_FRIEND> listFriend = MC_GameData.getInstance.listL_Friend;
			List<M_EVENT> listEvent = MC_LocalData.getInstance.loadData<M_EVENT>(null, MC_LocalData.E_CONDITION.AND);
			List<M_EVENT_QUEST> listEventQuest = MC_LocalData.getInstance.loadData<M_EVENT_QUEST>(null, MC_LocalData.E_CONDITION.AND);
			// The server fetch is skipped only when all five lists are present and non-empty. A
			// single missing or empty list triggers the request.
			if (
				null != listUserAvatar && listUserAvatar.Count > 0 &&
				null != listUserAvataritem && listUserAvataritem.Count > 0 &&
				null != listFriend && listFriend.Count > 0 &&
				null != listEvent && listEvent.Count > 0&&
				null != listEventQuest && listEventQuest.Count > 0
				)
			{
				Debug.TimeLap(eSubPhaseDataDL.ToString());
				eSubPhaseDataDL = E_SUB_PHASE_DATADL.END;
			}
			else
			{
				GetMainSceneDataAPI api6 = new GetMainSceneDataAPI(MC_Config.getInstance.sVersion, _onGetMainSceneDataAPI);
                MC_ApiMng.getInstance.createApi("GetMainSceneDataAPI", api6);
				MC_ApiMng.getInstance.request("GetMainSceneDataAPI");
				Debug.TimeLap(eSubPhaseDataDL.ToString());
				eSubPhaseDataDL = E_SUB_PHASE_DATADL.WAIT;
				MC_Loading.getInstance.setBarCount(PROGRESS_GET_MAIN_SCENE_DATA);
			}
			break;
		case E_SUB_PHASE_DATADL.END:
			// チュートリアル
			int iTutoHome = PlayerPrefs.GetInt("tutoHome", 0);
			// The tutoHome flag is set only by _onSetUserTutorialAPI after a successful send, so a
			// failed send adds the record again on a later visit.
			if(iTutoHome == 0)
			{
				if(!MC_GameData.getInstance.dicU_Tutorial.ContainsKey("100"))
				{
					U_TUTORIAL tmpU_Tutorial = new U_TUTORIAL();
					// Strips every non-digit before parsing. For example, "12a3" becomes 123.
					tmpU_Tutorial.USER_ID = Int32.Parse(System.Text.RegularExpressions.Regex.Replace(MC_Config.getInstance.sUserId, @"[^0-9]", ""));
					tmpU_Tutorial.TUTORIAL_ID = 100;
					tmpU_Tutorial.INS_DATE = "";
					tmpU_Tutorial.UPD_DATE = "";
					tmpU_Tutorial.ENABLE = 1;

					// Adds to the in-memory dictionary at once, so the ContainsKey check above is
					// true for the rest of this session.
					MC_GameData.getInstance.dicU_Tutorial.Add(tmpU_Tutorial.TUTORIAL_ID.ToString(), tmpU_Tutorial);

					//ここでDBに書き込む
					List<U_TUTORIAL> listU_TutorialDelivery = new List<U_TUTORIAL>();
					listU_TutorialDelivery.Add(tmpU_Tutorial);

					SetUserTutorialAPI api2 = new SetUserTutorialAPI(listU_TutorialDelivery, _onSetUserTutorialAPI);

					MC_ApiMng.getInstance.createApi("SetUserTutorialAPI", api2);
					MC_ApiMng.getInstance.request("SetUserTutorialAPI");
				}
				else
				{
					// The record already exists, so it is only re-enabled in memory and nothing is
					// sent.
					MC_GameData.getInstance.dicU_Tutorial["100"].ENABLE = 1;
				}
			}

            PlayHomeBGM();

            goNews.GetComponent<News>().bIsSetUp = true;
            // Loads the first page picked in _updateSetup. _updateWindow then draws it and sets
            // the page phase to DRAW, skipping LOAD.
            _loadPage(eNextPage);
			ePhase = E_PHASE.DRAW;
			Debug.TimeLap(eSubPhaseDataDL.ToString());
			break;
		}
	}
	
	/// <summary>
	/// Runs for a single frame after the downloads. It skins the header, footer and popup with
	/// sprites from the uiparts bundle, picks the background, fills the header status, and hands
	/// over to WINDOW.
	/// </summary>
	private void _updateDataLoad()
	{
		// My Room: the user's avatars, which the footer's avatar menu shows or hides.
		listLUserAvatar = MC_GameData.getInstance.listL_UserAvatar;
		// A new avatar controller is created each time this phase runs and is ticked in PLAY.
		cHomeAvatar = new MC_HomeAvatar();
		cHomeAvatar.init();
		//--------
		AssetBundle assetBundle = null;
		Sprite sprite = null;
		string sBundleId = "uiparts";
		assetBundle = AssetBundleMng.getInstance.getAssetBundle(sBundleId);
		// Registers the sprite set under the key MC_SP_Home. Every getSprite call below and in
		// UpdateUserStatus looks up sprites by that key and a file name.
		GX_Sprite.getInstance.add("MC_SP_Home", AssetBundleMng.getInstance.getAssetBundle(sBundleId).LoadAssetWithSubAssets<Sprite>("MC_SP_Home"),GX_Sprite.E_LOAD_TYPE.GAME);


        //--------
		GameObject center = gameObject.transform.FindChild("UI_Canvas").gameObject;
		// Header, footer and popup are found by child name, so renaming them in the prefab breaks
		// these lookups.
		GameObject goHeader = center.transform.FindChild("Header").gameObject;
		GameObject goFooter = center.transform.FindChild("Footer").gameObject;
        GameObject goPopup = center.transform.FindChild("PopUp").gameObject;

        goBackground = goCanvasBg.transform.FindChild("Background").gameObject;
        goBackgroundMenu = goCanvasBg.transform.FindChild("BackgroundMenu").gameObject;

        //---------------- パーツ関係 ---------------
        // ヘッダー部
        goHeader.transform.FindChild("Background").gameObject.GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Home", "header_background.png");
		goHeader.transform.FindChild("ExpBar").gameObject.transform.FindChild("Background").gameObject.GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Home", "exp_bar.png");
		goHeader.transform.FindChild("ExpBar").gameObject.transform.FindChild("Fill Area").gameObject.transform.FindChild("Fill").gameObject.GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Home", "exp_bar.png");
		goHeader.transform.FindChild("ExpBar").gameObject.transform.FindChild("Fill_Filter").gameObject.GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Home", "exp_waku.png");
		goHeader.transform.FindChild("StaminaBar").gameObject.transform.FindChild("Background").gameObject.GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Home", "stamina_bar.png");
		goHeader.transform.FindChild("StaminaBar").gameObject.transform.FindChild("Fill Area").gameObject.transform.FindChild("Fill").gameObject.GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Home", "stamina_bar.png");
		goHeader.transform.FindChild("StaminaBar").gameObject.transform.FindChild("Fill_Filter").gameObject.GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Home", "stamina_waku.png");
		goHeader.transform.FindChild("Lv").gameObject.GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Home", "level_bg.png");
        
    	// フッター部
		goFooter.transform.FindChild("Background").gameObject.GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Home", "footer_background.png");
        // Tiled draw mode repeats the footer sprite across the width instead of stretching it.
        goFooter.transform.FindChild("Background").gameObject.GetComponent<Image>().type = Image.Type.Tiled;
        goFooter.transform.FindChild("HomeIcon").gameObject.transform.FindChild("off").gameObject.GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Home", "home_off.png");
		goFooter.transform.FindChild("HomeIcon").gameObject.transform.FindChild("on").gameObject.GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Home", "home_on.png");
		goFooter.transform.FindChild("QuestIcon").gameObject.transform.FindChild("off").gameObject.GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Home", "quest_off.png");
		goFooter.transform.FindChild("QuestIcon").gameObject.transform.FindChild("on").gameObject.GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Home", "quest_on.png");
		goFooter.transform.FindChild("CardCostumeIcon").gameObject.transform.FindChild("off").gameObject.GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Home", "card_clothes_off.png");
		goFooter.transform.FindChild("CardCostumeIcon").gameObject.transform.FindChild("on").gameObject.GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Home", "card_clothes_on.png");
		goFooter.transform.FindChild("GachaIcon").gameObject.transform.FindChild("off").gameObject.GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Home", "gacha_off.png");
		goFooter.transform.FindChild("GachaIcon").gameObject.transform.FindChild("on").gameObject.GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Home", "gacha_on.png");
        goFooter.transform.FindChild("ShopIcon").gameObject.transform.FindChild("off").gameObject.GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Home", "shop_off.png");
		goFooter.transform.FindChild("ShopIcon").gameObject.transform.FindChild("on").gameObject.GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Home", "shop_on.png");

        // ポップアップ
        goPopup.GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Home", "card_clothes_bg.png");
        goPopup.transform.FindChild("CardIcon").gameObject.GetComponent<Image>().sprite =GX_Sprite.getInstance.getSprite("MC_SP_Home", "btn_card.png");
        goPopup.transform.FindChild("CostumeIcon").gameObject.GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Home", "btn_clothes.png");

        //1枚のみのアセットバンドル
		assetBundle = AssetBundleMng.getInstance.getAssetBundle(sBundleId);

        //---------------- 背景系 ---------------
        // 背景
		sprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "home_background"));
		// Background images are loaded straight from the bundle by name, not through the
		// registered sprite set.
		goBackground.GetComponent<Image>().sprite = sprite;
		sprite = null;

        sprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Background"));
        goBackgroundMenu.GetComponent<Image>().sprite = sprite;
        // Hidden by default. The quest-return check below and changePage decide which background
        // shows.
        goBackgroundMenu.SetActive(false);

        //番号
        sprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Icon_Number"));
		goHeader.transform.FindChild("MenuBtn").gameObject.transform.FindChild("CountIcon").GetComponent<Image>().sprite = sprite;

        // A quest return opens a menu page, so the menu background is shown. Otherwise the home
        // background is shown.
        if (isQuestReturn)
        {
            //-------クエストからの戻し対応-------
            goBackgroundMenu.SetActive(true);
            goBackground.SetActive(false);
        }
        else
        {
            goBackground.SetActive(true);
            goBackgroundMenu.SetActive(false);
        }

        // Fills the header before the WINDOW phase, so the first frame after the fade shows real
        // values.
        UpdateUserStatus();

		ePhase = E_PHASE.WINDOW;
		Debug.TimeLap("_updateDataLoad");

		UnityEngine.Debug.Log(Debug.EndTime_ToString_InLaptime());

		// Reaching 100 lets the loading overlay finish, which _updateWindow waits for.
		MC_Loading.getInstance.setBarCount(PROGRESS_COMPLETE);
	}

    /// <summary>
    /// Refreshes the header from the cached status: EXP and stamina bars, gold and coin counts,
    /// character image, level, and the pending friend request badge. It is public so other code can
    /// call it after the status changes.
    /// </summary>
    public void UpdateUserStatus()
    {
        GameObject center = gameObject.transform.FindChild("UI_Canvas").gameObject;
        GameObject goHeader = center.transform.FindChild("Header").gameObject;


		// Uses the in-memory status, while Start and SetStaminaUpdates read the stored one.
		U_STATUS oneStatus = MC_GameData.getInstance.cU_Status;

        // EXPバー更新
        goHeader.transform.FindChild("ExpBar").GetComponent<Slider>().value = MC_User.GatProgressValue(oneStatus.EXP, oneStatus.END_EXP);
		goHeader.transform.FindChild("ExpBar").gameObject.transform.FindChild("Value").gameObject.GetComponent<Text>().text =
			oneStatus.EXP.ToString() + "/" + oneStatus.END_EXP.ToString();
        
        // スタミナバー更新
        goStaminaBar.GetComponent<Slider>().value = MC_User.GatProgressValue(oneStatus.STM, oneStatus.STM_MAX);
		goStaminaBar.transform.FindChild("Value").gameObject.GetComponent<Text>().text =
			oneStatus.STM.ToString() + "/" + oneStatus.STM_MAX.ToString();

		// The recovery countdown only means something below max, so the label and timer are shown
		// only then.
		if (oneStatus.STM  < oneStatus.STM_MAX)
		{
			goStaminaBar.transform.FindChild("RecoveryLabel").gameObject.SetActive(true);
			goStaminaBar.transform.FindChild("RecoveryTime").gameObject.SetActive(true);
		}
		else
		{
			goStaminaBar.transform.FindChild("RecoveryLabel").gameObject.SetActive(false);
			goStaminaBar.transform.FindChild("RecoveryTime").gameObject.SetActive(false);			
		}

        // ゴールド更新
		goHeader.transform.FindChild("GP").gameObject.transform.FindChild("Text").gameObject.GetComponent<Text>().text =
			string.Format("{0:#,0}", oneStatus.GOLD);
		
		// ミクコイン更新
        goHeader.transform.FindChild("MikuCoin").gameObject.transform.FindChild("Text").gameObject.GetComponent<Text>().text =
			string.Format("{0:#,0}", MC_User.GetUserStone());

        // マイルームのトレーナーキャラ変更
		int nCharaId = MC_User.GetCharaId();
        // The sprite name is built from the character ID. IDs 1 to 6 each get their own size and
        // vertical offset, and any other ID keeps the previous rect.
        goHeader.transform.FindChild("Chara").gameObject.GetComponent<Image>().sprite = GX_Sprite.getInstance.getSprite("MC_SP_Home", "chara" + nCharaId + ".png");
        if (nCharaId == (int)M_CHARA.E_CHARA_ID.CHARA_01)
        {
            goHeader.transform.FindChild("Chara").gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(188, 117);
            goHeader.transform.FindChild("Chara").gameObject.GetComponent<RectTransform>().localPosition = new Vector3(0, 32.5f, 0);
        }
        else if (nCharaId == (int)M_CHARA.E_CHARA_ID.CHARA_02)
        {
            goHeader.transform.FindChild("Chara").gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(188, 129);
            goHeader.transform.FindChild("Chara").gameObject.GetComponent<RectTransform>().localPosition = new Vector3(0, 37f, 0);
        }
        else if (nCharaId == (int)M_CHARA.E_CHARA_ID.CHARA_03)
        {
            goHeader.transform.FindChild("Chara").gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(188, 128);
            goHeader.transform.FindChild("Chara").gameObject.GetComponent<RectTransform>().localPosition = new Vector3(0, 36f, 0);
        }
        else if (nCharaId == (int)M_CHARA.E_CHARA_ID.CHARA_04)
        {
            goHeader.transform.FindChild("Chara").gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(188, 116);
            goHeader.transform.FindChild("Chara").gameObject.GetComponent<RectTransform>().localPosition = new Vector3(0, 31.5f, 0);
        }
        else if (nCharaId == (int)M_CHARA.E_CHARA_ID.CHARA_05)
        {
            goHeader.transform.FindChild("Chara").gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(189, 120);
            goHeader.transform.FindChild("Chara").gameObject.GetComponent<RectTransform>().localPosition = new Vector3(0, 33f, 0);
        }
        else if (nCharaId == (int)M_CHARA.E_CHARA_ID.CHARA_06)
        {
            goHeader.transform.FindChild("Chara").gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(188, 115);
            goHeader.transform.FindChild("Chara").gameObject.GetComponent<RectTransform>().localPosition = new Vector3(0, 31.5f, 0);
        }

		// トレーナーレベル
		goHeader.transform.FindChild("Lv").gameObject.transform.FindChild("Text").gameObject.GetComponent<Text>().text =
			oneStatus.LV.ToString();

		// Counts friend rows whose state is APPLICATION, to fill the menu button badge.
		List<L_FRIEND> listL_FriendM = new List<L_FRIEND>();

		// StateIDが申請中を出す
		Dictionary<string, object> dicWhereM = new Dictionary<string, object>();
		dicWhereM.Add("STATE_ID", (int)MC_Friend.E_STATE.APPLICATION);

		listL_FriendM = MC_LocalData.getInstance.loadData<L_FRIEND>(dicWhereM, MC_LocalData.E_CONDITION.AND);

		GameObject goCountIcon = goHeader.transform.FindChild("MenuBtn").gameObject.transform.FindChild("CountIcon").gameObject;
		if (listL_FriendM != null && listL_FriendM.Count > 0)
		{
			// More than 99 shows "99+" at a smaller font size. From 1 to 99 the count is shown at
			// size 24, and zero or a null result hides the badge.
			if (listL_FriendM.Count > 99)
			{
				goCountIcon.transform.FindChild("Text").GetComponent<Text>().text = "99+";
				goCountIcon.transform.FindChild("Text").GetComponent<Text>().fontSize = 20;
			}
			else
			{
				goCountIcon.transform.FindChild("Text").GetComponent<Text>().text = listL_FriendM.Count.ToString();
				goCountIcon.transform.FindChild("Text").GetComponent<Text>().fontSize = 24;
			}
			goCountIcon.SetActive(true);
		}
		else
		{
			goCountIcon.SetActive(false);
		}
    }
	
	/// <summary>
	/// Waits until the loading overlay is done and no window is open. Then it draws the first page,
	/// marks the page phase DRAW, and starts the fade-in.
	/// </summary>
	private void _updateWindow()
	{
		if(!MC_Loading.getInstance.isLoadComplete() || MC_WindowMng.getInstance.isDrawWindow())
		{
			return;
		}
		
		// drawNatural is used here instead of the drawParts that later page loads use.
		goPage.GetComponent<PageBase>().drawNatural();
		ePagePhase = E_PAGE_PHASE.DRAW;

		// The FADE_IN phase polls isFade until this fade finishes.
		MC_Loading.getInstance.startFadeIn();
		ePhase = E_PHASE.FADE_IN;
	}
	
	private void _updateFadeIn()
	{
		if(MC_Loading.getInstance.isFade())
		{
			return;
		}
		
		ePhase = E_PHASE.PLAY;
	}
	
	/// <summary>
	/// PLAY ticks the avatar controller and the page machine every frame.
	/// </summary>
	private void _updatePlay()
	{
		cHomeAvatar.update();
		_updatePage();
	}
	
	/// <summary>
	/// Waits for the fade that cbTouchStart or the title window started, then switches to
	/// eNextScene.
	/// </summary>
	private void _updateFadeOut()
	{
		if(MC_Loading.getInstance.isFade())
		{
			return;
		}
		
		MC_GameMain.getInstance.changeScene(eNextScene);
	}
	
	/// <summary>
	/// Page swap machine. changePage hides the current page and sets DELETE. DELETE destroys it
	/// once its exit finishes, LOAD builds eNextPage, DRAW_WAIT waits for it to finish drawing, and
	/// DRAW runs the avatar and dialog machines.
	/// </summary>
	private void _updatePage()
	{
		switch(ePagePhase)
		{
		case E_PAGE_PHASE.LOAD:
			// _loadPage clears eNextPage to NONE, so the target must already be set by changePage.
			_loadPage(eNextPage);
			goPage.GetComponent<PageBase>().drawParts();
			ePagePhase = E_PAGE_PHASE.DRAW_WAIT;
			break;
		case E_PAGE_PHASE.DRAW_WAIT:
		
			// A page still missing here makes this frame return and try again on the next one.
			if(!goPage){ return; }
			
			if(goPage.GetComponent<PageBase>().isDraw())
			{
				ePagePhase = E_PAGE_PHASE.DRAW;
				// Footer buttons, turned off in changePage, come back on only once the new page
				// has drawn.
				setEnableMenuBtn(true);
			}
			break;
		// The avatar is ticked before the dialog chain. It does nothing until the chain reaches
		// END.
		case E_PAGE_PHASE.DRAW:
			// Stateベースのアバター遷移
			// アニメーション変更した場合はこっちで状態管理
			_updateAvatar();
			_updateDialog();
			break;
		case E_PAGE_PHASE.DELETE:
			if(goPage.GetComponent<PageBase>().isEndComplete())
			{
				// The old page is destroyed only after its exit reports complete.
				Destroy(goPage);
				ePagePhase = E_PAGE_PHASE.LOAD;
				// Asset connections from the old page are dropped before the next page loads.
				MC_ApiAssetMng.getInstance.disponeAllConnect();
			}
			break;
		}
	}
	
	/// <summary>
	/// Runs the dialog chain in order: login bonus, rookie bonus, news web view, navigation info.
	/// Each step sets WAIT, and a callback or window close moves it to the next step.
	/// </summary>
	private void _updateDialog()
	{
		// ログインボーナスとお知らせを表示させる
		if(eSubPhaseDialog == E_SUB_PHASE_DIALOG.SETUP)
		{
			// Set to WAIT first, so this branch runs once even if the login bonus check is still
			// pending.
			eSubPhaseDialog = E_SUB_PHASE_DIALOG.WAIT;
          if (!isQuestReturn)
          {
              // Builds the next 04:00 after the time the login bonus was last shown. A time of
              // 02:00 keeps 04:00 that day, and 10:00 moves it to 04:00 the next day. The check is
              // called only when server time is past that boundary, and with no saved time the
              // boundary is long past, so the check runs.
              DateTime TempDateTimeSaveLB = DateTime.Parse(PlayerPrefs.GetString("lbonusTime", "1970-01-01 00:00:00"));
              DateTime TempNowDatelb = new DateTime(TempDateTimeSaveLB.Year, TempDateTimeSaveLB.Month, TempDateTimeSaveLB.Day, 4, 0, 0);
              if (TempDateTimeSaveLB > TempNowDatelb)
              {
                  TempNowDatelb = TempNowDatelb.AddDays(1);
              }

              if (DateTime.Parse(MC_GameMaster.getInstance.sMasterManagementNowDate) > TempNowDatelb)
              {
                  CheckLoginBonusAPI api = new CheckLoginBonusAPI(_onCheckLoginBonusAPI);
                  MC_ApiMng.getInstance.createApi("CheckLoginBonusAPI", api);
                  MC_ApiMng.getInstance.request("CheckLoginBonusAPI");
              }
              else
              {
                  eSubPhaseDialog = E_SUB_PHASE_DIALOG.WEB_VIEW;
              }

          }
          else
          {
              // A quest return skips every dialog, and the avatar logic starts at once.
              eSubPhaseDialog = E_SUB_PHASE_DIALOG.END;
          }
			return;
		}
		if(eSubPhaseDialog == E_SUB_PHASE_DIALOG.API_CHECK_ROOKIE_BONUS)
		{
			eSubPhaseDialog = E_SUB_PHASE_DIALOG.WAIT;

			// The rookie bonus check runs only while its done flag is 0. Otherwise the chain goes
			// on to the news view.
			U_STATUS oneStatus = MC_LocalData.getInstance.loadData<U_STATUS>(null, MC_LocalData.E_CONDITION.AND)[0];
			if(oneStatus.IS_ROOKIE_BONUS_DONE == 0)
			{
				CheckRookieBonusAPI checkRookieBonusAPI = new CheckRookieBonusAPI(_onCheckRookieBonusAPI);
				MC_ApiMng.getInstance.createApi("CheckRookieBonusAPI", checkRookieBonusAPI);
				MC_ApiMng.getInstance.request("CheckRookieBonusAPI");
			}
			else
			{
				eSubPhaseDialog = E_SUB_PHASE_DIALOG.WEB_VIEW;
			}
			return;
		}
		else if(eSubPhaseDialog == E_SUB_PHASE_DIALOG.WEB_VIEW)
		{
			// News opens only while its status is INIT_CACHE. That status is set to CREATED right
			// away, so it opens at most once until something resets it.
			eSubPhaseDialog = E_SUB_PHASE_DIALOG.WAIT;

			if(MC_GameMaster.getInstance.eNewsStatus == MC_GameMaster.E_NEWS_STATUS.INIT_CACHE)
			{
				MC_GameMaster.getInstance.eNewsStatus = MC_GameMaster.E_NEWS_STATUS.CREATED;
				Dictionary<string, string> dic = new Dictionary<string, string>();
				string sURLFormat = MC_CommonSetting.getInstance.Get("AnnounceURL");
				// The AnnounceURL setting is used as a format string, and the web base URL with a
				// trailing slash fills its first placeholder.
				string sURL = string.Format(sURLFormat, MC_Config.getInstance.sWebUrl+"/");
				dic.Add("WebViewURL", sURL);
				dic.Add("LoadingFlag", "True");
				MC_WindowMng.getInstance.addLoadPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, "Win_WebView", "Graphics/Common/Prefab/", dic, onWindowClick);
			}
			else
			{
				eSubPhaseDialog = E_SUB_PHASE_DIALOG.TUTORIAL_NAVI;
			}
		}
		else if(eSubPhaseDialog == E_SUB_PHASE_DIALOG.TUTORIAL_NAVI)
		{
			// Navigation info waits until no tips, windows or connection icon are on screen. Only
			// then is the chain marked END.
			if(MC_TipsMng.getInstance.isDraw() || MC_WindowMng.getInstance.isDrawWindow() ||MC_IconConnect.getInstance.isDraw())
			{
				return;
			}

			eSubPhaseDialog = E_SUB_PHASE_DIALOG.END;

			MC_Navigation.getInstance.drawInfomation("MyRoom", "","1");

		}
	}


	/// <summary>
	/// Avatar state machine for My Page. It runs only after the dialog chain ends. It creates the
	/// avatar, walks it once from start X to end X, and then plays random idle animations, hiding
	/// and redrawing it as windows open or the page changes.
	/// </summary>
	private void _updateAvatar()
	{
		if(eSubPhaseDialog != E_SUB_PHASE_DIALOG.END)
		{
			return;
		}

		// ポップアップとページ判定
		if(MC_WindowMng.getInstance.isDrawWindow() || ePage != E_PAGE.MY_PAGE)
		{
			// An open window or any page other than My Page forces HIDDEN. The HIDDEN case then
			// hides the avatar and moves to WAIT in this same call.
			if(E_SUB_PHASE_AVATAR.HIDDEN != eSubPhaseAvatar)
			{
				eSubPhaseAvatar = E_SUB_PHASE_AVATAR.HIDDEN;
			}
		}
		else if(ePage == E_PAGE.MY_PAGE)
		{
			// Only catches the HIDDEN state set by the SetAvatarStatus coroutine. After a normal
			// hide, WAIT finds the inactive avatar and requests DRAW itself.
			if(E_SUB_PHASE_AVATAR.HIDDEN == eSubPhaseAvatar)
			{
				eSubPhaseAvatar = E_SUB_PHASE_AVATAR.DRAW;
			}
		}

		switch(eSubPhaseAvatar)
		{
		case E_SUB_PHASE_AVATAR.SETUP:
			// END is only a placeholder, because the branch always finishes at WALK_WAIT.
			eSubPhaseAvatar = E_SUB_PHASE_AVATAR.END;

			// The prefab is created once and reused on later SETUP passes.
			if (goAvatar == null)
			{
				goAvatar = Instantiate(Resources.Load("Graphics/Common/Prefab/Character") as GameObject) as GameObject;
			}
			else
			{
				goAvatar.SetActive(true);
			}


			// Placed at the walk start position at half scale.
			goAvatar.transform.SetParent(goCanvas3d.transform.FindChild("3DWorld"));
			goAvatar.AddComponent<RectTransform>();
			goAvatar.GetComponent<RectTransform>().localPosition = new Vector3(fAvatarStartX, fAvatarPosY, 0);
			goAvatar.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
			goAvatar.GetComponent<RectTransform>().localScale = new Vector3(0.5f, 0.5f, 1);

			Dictionary<string, object> dicWhere = new Dictionary<string, object>();
			dicWhere.Add("IS_ACTIVE", 1);
	     		List<L_USER_AVATAR> listL_UserAvatar = MC_LocalData.getInstance.loadData<L_USER_AVATAR>(dicWhere, MC_LocalData.E_CONDITION.AND);

			goAvatar.GetComponent<MC_Avatar>().enabled = true;
			// Uses the first avatar row with IS_ACTIVE equal to 1, so at least one active avatar
			// row must exist.
			goAvatar.GetComponent<MC_Avatar>().setup(listL_UserAvatar[0]);
			goAvatar.GetComponent<MC_Avatar>().MoveSpeed = 1;
			eSubPhaseAvatar = E_SUB_PHASE_AVATAR.WALK_WAIT;
			break;
		// Waits for the Animator to enter the Walking state before moving the avatar, so the walk
		// only starts once the walk animation plays.
		case E_SUB_PHASE_AVATAR.WALK_WAIT:

			if(ePage != E_PAGE.MY_PAGE)
			{
				return;
			}

			// sceneのMCAvatarエラー対応
			if (goAvatar == null)
			{
				// The avatar object disappeared, so it is created again.
				eSubPhaseAvatar = E_SUB_PHASE_AVATAR.SETUP;
			}
			else if(goAvatar.transform.FindChild("Avatar").gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Walking"))
			{
				eSubPhaseAvatar = E_SUB_PHASE_AVATAR.WALK;
			}
			else
			{
				// Keeps the avatar visible and MoveSpeed at 1 so its animator can move into
				// Walking.
				goAvatar.SetActive(true);
				goAvatarTouchArea.SetActive(true);
				goAvatar.GetComponent<MC_Avatar>().MoveSpeed = 1;
			}
			break;
		case E_SUB_PHASE_AVATAR.WALK:
			if(ePage != E_PAGE.MY_PAGE)
			{
				return;
			}
			// fAvatarSumTime is never reset, so the walk happens only once per Home instance.
			fAvatarSumTime += Time.deltaTime;
			// Linear interpolation over fAvatarAnimTime. For example, after 2 s of a 4 s walk, x
			// is halfway from start to end.
			float x = fAvatarStartX + (fAvatarEndX - fAvatarStartX) * fAvatarSumTime / fAvatarAnimTime;

			//終点判定
			if(fAvatarEndX < x)
			{
				// Passing the end point snaps the avatar to it, stops movement, and enables
				// touches and idle animations.
				eSubPhaseAvatar = E_SUB_PHASE_AVATAR.WAIT;
				goAvatar.GetComponent<RectTransform>().localPosition = new Vector3(fAvatarEndX, fAvatarPosY, 0);
				goAvatar.GetComponent<MC_Avatar>().MoveSpeed = 0;
				goAvatarTouchArea.SetActive(true);
				bAvatarWalkEndFlag = true;
			}
			else
			{
				goAvatar.GetComponent<RectTransform>().localPosition = new Vector3(x, fAvatarPosY, 0);
			}


			break;
		case E_SUB_PHASE_AVATAR.DRAW:
			// Redraws the avatar from the current active avatar row, so changes to the avatar made
			// on other pages appear when it comes back.
			eSubPhaseAvatar = E_SUB_PHASE_AVATAR.WAIT;

			if(goAvatar != null)
			{
				Dictionary<string, object> dicWhereDraw = new Dictionary<string, object>();
				dicWhereDraw.Add("IS_ACTIVE", 1);
				List<L_USER_AVATAR> listL_UserAvatarDraw = MC_LocalData.getInstance.loadData<L_USER_AVATAR>(dicWhereDraw, MC_LocalData.E_CONDITION.AND);

				goAvatar.GetComponent<MC_Avatar>().enabled = true;
				goAvatar.GetComponent<MC_Avatar>().setup(listL_UserAvatarDraw[0]);
				goAvatar.SetActive(true);
			}

			if(goAvatarTouchArea != null)
			{
				goAvatarTouchArea.SetActive(true);
			}

			break;
		case E_SUB_PHASE_AVATAR.HIDDEN:
			// Hides the avatar and its touch area, then waits in WAIT.
			eSubPhaseAvatar = E_SUB_PHASE_AVATAR.WAIT;

			if(goAvatar != null)
			{
				goAvatar.SetActive(false);
			}

			if(goAvatarTouchArea != null)
			{
				goAvatarTouchArea.SetActive(false);
			}
			break;
		// After the walk, counts time toward the next random idle animation and asks for DRAW if
		// the avatar was hidden. Before the walk, it returns to WALK_WAIT whenever My Page is
		// shown.
		case E_SUB_PHASE_AVATAR.WAIT:
			// 指定のアニメーション→アニメなしの状況でしか実行しないようにする

			// MyPage画面に遷移したら最初はWALK_WAIT状態からwalkにして待つ


			if(bAvatarWalkEndFlag)
			{
				// 非アクティブになっていたらアクティブに戻す
				if(!goAvatar.activeSelf)
				{
					// The avatar was hidden by a window or page change, so it is redrawn.
					eSubPhaseAvatar = E_SUB_PHASE_AVATAR.DRAW;
				}

				// アニメーションランダム判定処理
				fAvatarTimeFromLastAnim += Time.deltaTime;
				// The idle period is 10 s plus a random 0–10 s that SetAnimRandom picks anew each
				// time.
				if(fAvatarSpanAnimSec + fAvatarRandSpanAnimSec < fAvatarTimeFromLastAnim)
				{
					SetAnimRandom();
				}
			}
			else if(ePage == E_PAGE.MY_PAGE)
			{
				eSubPhaseAvatar = E_SUB_PHASE_AVATAR.WALK_WAIT;
			}

			break;
		}
	}


    /// <summary>
    /// Sets the avatar state after a delay. changePage uses it so the avatar is hidden 0.15 s
    /// later, after its wave animation starts.
    /// </summary>
    public IEnumerator SetAvatarStatus(E_SUB_PHASE_AVATAR eAvatarStatus, float fDelayTime = 0f)
    {
        yield return new WaitForSeconds(fDelayTime);
        eSubPhaseAvatar = eAvatarStatus;
    }


	/// <summary>
	/// Plays one random idle animation when the avatar is standing. The timer is reset and a new
	/// random extra delay is picked even when nothing plays.
	/// </summary>
	public void SetAnimRandom()
	{
		fAvatarTimeFromLastAnim = 0;
		// The float overload of Random.Range includes both ends, so the extra wait is between 0
		// and 10 s.
		fAvatarRandSpanAnimSec = UnityEngine.Random.Range(0f, 10f);	// ランダムに待ち時間を追加

		if(goAvatar.GetComponent<MC_Avatar>().isStand())
		{
			// The int overload excludes the upper bound, so the index stays inside ANIM_NAME.
			int nPlayAnimIndex = UnityEngine.Random.Range(0, ANIM_NAME.Length);
			goAvatar.GetComponent<MC_Avatar>().playAnim(ANIM_NAME[nPlayAnimIndex]);
		}
	}

	/// <summary>
	/// Touching the avatar triggers the same random animation and restarts the idle timer.
	/// </summary>
	public void OnTouchAvatar()
	{
		SetAnimRandom();
	}


	/// <summary>
	/// Creates the page prefab named by PAGE_NAME under UI_Canvas, stretches it to the parent, and
	/// records the current and previous page. It also clears eNextPage so a LOAD step can't load
	/// the same page twice.
	/// </summary>
	private void _loadPage( E_PAGE ePage)
	{
		UnityEngine.Object objPrefab = SingletonMono<ResourceMng>.getInstance.load(PAGE_NAME[(int)ePage], PAGE_PREFAB_PATH + PAGE_NAME[(int)ePage]);
		goPage = Instantiate(objPrefab) as GameObject;
		// Parenting goes through a global Find on the UI_CANVAS path, not a cached reference.
		goPage.transform.SetParent(GameObject.Find(UI_CANVAS).transform);
		goPage.GetComponent<RectTransform>().localScale = Vector3.one;
		// A zero sizeDelta makes the page rect match its anchors inside the canvas.
		goPage.GetComponent<RectTransform>().sizeDelta = new Vector2(0,0);

		ePrevPage = this.ePage;
		this.ePage = ePage;
		eNextPage = E_PAGE.NONE;

		// The loaded prefab is released once the instance exists.
		SingletonMono<ResourceMng>.getInstance.unload(PAGE_NAME[(int)ePage]);
	}
	
	/// <summary>
	/// Builds the list of tables to download by comparing server and stored master management rows
	/// by TABLE_ID. For example, if the server has A v2, B v1 and C v1 and the device has A v1 and
	/// B v1, the list is A and C. Any version difference counts, not only newer versions.
	/// </summary>
	private void _onGetMasterManagementAPI(bool bConnect)
	{
		if(!bConnect)
		{
			return;
		}

		// プレイ時データのnullチェック
		// データがなければ処理を飛ばして渡す
		if (null == listOldM_MasterManagement)
		{
			// With no stored snapshot, every server table is downloaded.
			listTargetTable = new List<M_MASTER_MANAGEMENT>(MC_GameData.getInstance.listM_MasterManagement);
		}
		else
		{
			listTargetTable = new List<M_MASTER_MANAGEMENT>();
			// サーバー新規データとプレイ時データ比較
			foreach(M_MASTER_MANAGEMENT serverOne in MC_GameData.getInstance.listM_MasterManagement)
			{
				bool bFind = false;
				foreach(M_MASTER_MANAGEMENT clientOne in listOldM_MasterManagement)
				{
					if(serverOne.TABLE_ID == clientOne.TABLE_ID)
					{
						bFind = true;
						// バージョンを比較して古かったらアウト
						if (serverOne.VERSION != clientOne.VERSION)
						{
							listTargetTable.Add(serverOne);
						}
						break;
					}
				}
				// 既存データになかったら追加
				if (!bFind)
				{
					listTargetTable.Add(serverOne);
				}
			}
		}
		
		// The sync list is emptied in memory and in storage, so the table loop starts with offset
		// 0.
		MC_GameData.getInstance.listL_SyncTable.Clear();
		MC_LocalData.getInstance.emptyData<L_SYNC_TABLE>();
		if (listTargetTable.Count > 0)
		{
			eSubPhaseDataDL = E_SUB_PHASE_DATADL.API_GET_MASTER_TABLE;
		}
		else
		{
			// With nothing to download, the bar jumps to the check value and the loop and check
			// steps are skipped.
			MC_Loading.getInstance.setBarCount(PROGRESS_CHECK_MASTER_TABLEL); // dummy
			eSubPhaseDataDL = E_SUB_PHASE_DATADL.API_GET_USER_MANAGEMENT;
		}
	}

	/// <summary>
	/// Called after each table request. An empty sync list means the last table in listTargetTable
	/// is complete, so it is removed. The loop step then runs again.
	/// </summary>
	private void _onGetMasterTableAPI(bool bConnect)
	{
		if(!bConnect)
		{
			return;
		}
		
		if (listTargetTable.Count > 0)
		{
			// リストの最後尾データからAPI処理 同じならここをスルー
			if (MC_GameData.getInstance.listL_SyncTable.Count <= 0)
			{
				int nIndex = listTargetTable.Count - 1;
				listTargetTable.RemoveAt(nIndex);
				// 全部終わったらローカルに更新したマスターデータを格納
				if (listTargetTable.Count <= 0 &&
					MC_GameData.getInstance.listM_MasterManagement.Count > 0)
				{
					// Server versions are saved only after the last table arrives. If the app
					// stops partway, the old versions remain, and the same diff is downloaded
					// again next time.
					MC_LocalData.getInstance.saveData(MC_GameData.getInstance.listM_MasterManagement);
				}
			}
		}
		// Always returns to the loop step, which either requests the next table or moves on when
		// the list is empty.
		eSubPhaseDataDL = E_SUB_PHASE_DATADL.API_GET_MASTER_TABLE;
	}

	private void _onCheckMasterTableAPI(bool bConnect)
	{


		if(!bConnect)
		{
			return;
		}
		
		eSubPhaseDataDL = E_SUB_PHASE_DATADL.API_GET_USER_MANAGEMENT;
	}
	/// <summary>
	/// A successful user table fetch moves on to loading asset bundles.
	/// </summary>
	private void _onGetUserTableAPI(bool bConnect)
	{
		if(!bConnect)
		{
			return;
		}

		eSubPhaseDataDL = E_SUB_PHASE_DATADL.API_GET_MASTER_ASSET_BUNDLE;
	}

	/// <summary>
	/// Starts the three home bundle requests and fills the bundle list cache from local data if it
	/// is empty. The first run also deletes assets stored in the old format. It is called directly
	/// from _updateDataDL, not as an API callback.
	/// </summary>
	private void _onGetMasterAssetBundleAPI()
	{
        // old asset bundle 削除
		int nRmAssetFlag = PlayerPrefs.GetInt("rmAssetV1",0);

		// The rmAssetV1 flag makes the old-asset removal run once per install.
		if(nRmAssetFlag == 0)
		{
			MC_LocalData.getInstance.removeAssetDataAll_v1();

			PlayerPrefs.SetInt("rmAssetV1", 1);
			PlayerPrefs.Save();
		}

		// 読み込みが終わってないのに再読み込みを開始した際に重複して読み込みが開始される
		bRequestLastEnd = false;
		// Counters are reset before requesting, so the completion test in _loadImage covers only
		// this batch.
		downloadCount = 0;
		requestCount = 0;

        // データ読み込み
        if (MC_GameData.getInstance.dicM_AssetBundleList2.Count > 0)
        {
            // The cached dictionary is reused when it is filled. Otherwise it is built from
            // storage keyed by ASSET_BUNDLE_NAME and cached, and a repeated name makes Add throw.
            dicM_AssetBundleList2 = MC_GameData.getInstance.dicM_AssetBundleList2;
        }
        else
        {
            dicM_AssetBundleList2 = new Dictionary<string, M_ASSET_BUNDLE_LIST_2>();
            List<M_ASSET_BUNDLE_LIST_2> listAssetBundleList2 = MC_LocalData.getInstance.loadData<M_ASSET_BUNDLE_LIST_2>(null, MC_LocalData.E_CONDITION.AND);
            foreach (M_ASSET_BUNDLE_LIST_2 _item in listAssetBundleList2)
            {
                dicM_AssetBundleList2.Add(_item.ASSET_BUNDLE_NAME, _item);
            }
            
            MC_GameData.getInstance.dicM_AssetBundleList2 = dicM_AssetBundleList2;
        }

		//読み込みのapiスタート

		//---1
		requestCount++;	//attatch

        // uiparts, uiparts02 and home_banner must all be in the bundle list, because a missing key
        // throws here.
        GetAssetBundleAPI homeParts = new GetAssetBundleAPI(dicM_AssetBundleList2["uiparts"], _loadImage);
		MC_ApiAssetMng.getInstance.createApi("GetAssetBundleAPI_uiparts", homeParts);
        MC_ApiAssetMng.getInstance.request("GetAssetBundleAPI_uiparts");
		dicApiRequest.Add("uiparts", 1);	//uipartsリクエスト中

		//---2
		requestCount++;	//attatch
        GetAssetBundleAPI homeParts02 = new GetAssetBundleAPI(dicM_AssetBundleList2["uiparts02"],_loadImage);
		MC_ApiAssetMng.getInstance.createApi("GetAssetBundleAPI_uiparts02", homeParts02);
        MC_ApiAssetMng.getInstance.request("GetAssetBundleAPI_uiparts02");
		dicApiRequest.Add("uiparts02", 1);	//uiparts02リクエスト中
        
		//---3
		requestCount++;	//attatch
        GetAssetBundleAPI homeBanner = new GetAssetBundleAPI(dicM_AssetBundleList2["home_banner"],_loadImage);
		MC_ApiAssetMng.getInstance.createApi("GetAssetBundleAPI_home_banner", homeBanner);
        MC_ApiAssetMng.getInstance.request("GetAssetBundleAPI_home_banner");
		dicApiRequest.Add("home_banner", 1);	//home_bannerリクエスト中

		// 最後のリクエスト終了した
		bRequestLastEnd = true;

		// The bar is set to the asset step value, and the _loadImage callbacks change it from
		// there.
		MC_Loading.getInstance.setBarCount(PROGRESS_GET_ASSET_BUNDLE);
	}

	/// <summary>
	/// Success ends the download sequence. The END step then loads the first page.
	/// </summary>
	private void _onGetMainSceneDataAPI(bool bConnect)
	{
		if(!bConnect)
		{
			return;
		}
		eSubPhaseDataDL = E_SUB_PHASE_DATADL.END;
	}

	/// <summary>
	/// A positive login count opens the login bonus window. Zero moves straight to the rookie bonus
	/// check.
	/// </summary>
	private void _onCheckLoginBonusAPI(bool bConnect)
	{
		if(!bConnect)
		{
			return;
		}
		if(MC_GameMaster.getInstance.nLoginBonusLoginCount > 0)
		{
            //-------ログインボーナスで連打すると新聞が出ない不具合対応-------
            if (!string.IsNullOrEmpty(MC_GameMaster.getInstance.sMasterManagementNowDate))
            {
                // The shown time is saved first, so the 04:00 check in _updateDialog skips the
                // bonus call until the next boundary.
                PlayerPrefs.SetString("lbonusTime", MC_GameMaster.getInstance.sMasterManagementNowDate);
                PlayerPrefs.Save();
            }

			Dictionary<string, string> dicOption = new Dictionary<string, string>();
			dicOption.Add("LoginBonusFlag", "True");
			MC_WindowMng.getInstance.addLoadPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, "Win_LoginBonus", "Graphics/Common/Prefab/", dicOption,onWindowClick);
		}
		else
		{
			// No bonus to show, so the chain skips to the rookie bonus.
			eSubPhaseDialog = E_SUB_PHASE_DIALOG.API_CHECK_ROOKIE_BONUS;
		}
	}
	
	private void _onCheckRookieBonusAPI(bool bConnect)
	{
		if(!bConnect)
		{
			return;
		}
		
		// A positive count opens the rookie bonus window. Otherwise the chain moves on to the news
		// view.
		if(MC_GameMaster.getInstance.nRookieBonusLoginCount > 0)
		{
			Dictionary<string, string> dicOption = new Dictionary<string, string>();
			dicOption.Add("RookieBonusFlag", "True");
			MC_WindowMng.getInstance.addLoadPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, "Win_RookieBonus", "Graphics/Common/Prefab/", dicOption,onWindowClick);
		}
		else
		{
			eSubPhaseDialog = E_SUB_PHASE_DIALOG.WEB_VIEW;
		}
	}

	/// <summary>
	/// Moves the dialog chain on to the rookie bonus check once the login bonus window is done.
	/// </summary>
	public void _onCloseLoginBonus()
	{
		eSubPhaseDialog = E_SUB_PHASE_DIALOG.API_CHECK_ROOKIE_BONUS;
	}
	/// <summary>
	/// Moves the chain on to the news view after the rookie bonus window.
	/// </summary>
	public void _onCloseRookieBonus()
	{
		eSubPhaseDialog = E_SUB_PHASE_DIALOG.WEB_VIEW;
	}
	/// <summary>
	/// Moves the chain on to the navigation info after the news view.
	/// </summary>
	public void _onCloseWebView()
	{
		eSubPhaseDialog = E_SUB_PHASE_DIALOG.TUTORIAL_NAVI;
	}

	/// <summary>
	/// Shows or hides the Stand object found in Awake.
	/// </summary>
	public void ToggleStand(bool isView)
	{
		goStand.SetActive(isView);
	}


	/// <summary>
	/// Second step of the tutorial start. After the quest is prepared, the quest is started for the
	/// same tutorial area and stage.
	/// </summary>
	private void _onPrepareQuestAPI( bool bConnect )
	{
		if( !bConnect )
		{
			return;
		}
		
		StartQuestAPI startquestAPI = new StartQuestAPI(MC_BattleMaster.E_QUEST_AREA_ID.TUTORIAL_01
		                                                , MC_BattleMaster.E_QUEST_STAGE_INDEX.STAGE_INDEX_NORMAL
		                                                , 0
		                                                , 0
		                                                , _onStartQuestAPI);
		MC_ApiMng.getInstance.createApi("StartQuestAPI", startquestAPI);
		MC_ApiMng.getInstance.request("StartQuestAPI");

		return;
	}

	private void _onStartQuestAPI(bool bConnect)
	{
		if(!bConnect)
		{
			return;
		}

		// The tutorial quest has started, so the scene fades out to the quest scene.
		cbTouchStart();
	}

	/// <summary>
	/// Marks the home tutorial record as sent, so the END step doesn't create it again.
	/// </summary>
	private void _onSetUserTutorialAPI(bool bConnect)
	{
		if(!bConnect)
		{
			return;
		}
		
		PlayerPrefs.SetInt("tutoHome", 1);
		PlayerPrefs.Save();
	}


	/// <summary>
	/// Bundle callback that also registers one sprite, named by objKeyward, under the key plus that
	/// name. Progress is spread over the asset range. For example, 2 of 4 bundles gives 30 + 40 ×
	/// 0.5 = 50.
	/// </summary>
	private void _loadImage_card( string sKey, AssetBundle assetBundle, object objKeyward )
	{
		Sprite sprite = null;

		//ファイルなしだった場合の対策
		if(null == assetBundle)
		{
			// A null bundle returns before counting, so it never adds to downloadCount.
			return;
		}
		sprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", (string)objKeyward));

		GX_Sprite.getInstance.add(sKey + (string)objKeyward, sprite,GX_Sprite.E_LOAD_TYPE.GAME);
		downloadCount++;
		int nProgress = (int)MC_Loading.getInstance.getBarCount();	//PROGRESS_GET_MASTER_ASSET_BUNDLE
		nProgress = PROGRESS_GET_MASTER_ASSET_BUNDLE + (int)((PROGRESS_CHECK_TUTORIAL - PROGRESS_GET_MASTER_ASSET_BUNDLE) * ((float)downloadCount / (float)requestCount));
		MC_Loading.getInstance.setBarCount(nProgress);
		// Completion needs every request counted and all requests issued, and then the sequence
		// moves on to the tutorial check.
		if(downloadCount >= requestCount && bRequestLastEnd)
		{
			bRequestLastEnd = false;
			isDownloaded = true;

			eSubPhaseDataDL = E_SUB_PHASE_DATADL.CHECK_TUTORIAL_DONE;
		}
		
	}

	/// <summary>
	/// Callback for the three home bundles. Each bundle that arrives adds to the count and updates
	/// the bar.
	/// </summary>
	private void _loadImage( string sKey, AssetBundle assetBundle )
	{
		//ファイルなしだった場合の対策
		if(null == assetBundle)
		{
			// A null bundle is not counted, so downloadCount can't reach requestCount, and the
			// sequence stays in WAIT.
			return;
		}
		downloadCount++;

		int nProgress = (int)MC_Loading.getInstance.getBarCount();	//PROGRESS_GET_MASTER_ASSET_BUNDLE
		nProgress = PROGRESS_GET_MASTER_ASSET_BUNDLE - nProgress + Mathf.FloorToInt(100f * ((float)downloadCount / (float)requestCount));
		MC_Loading.getInstance.setBarCount(nProgress);
        
        // Clearing bRequestLastEnd makes completion fire once even if more callbacks follow.
        if (downloadCount >= requestCount && bRequestLastEnd)
        {
            bRequestLastEnd = false;
            isDownloaded = true;

            eSubPhaseDataDL = E_SUB_PHASE_DATADL.CHECK_TUTORIAL_DONE;
        }
	}
	
	/// <summary>
	/// The back key only offers a return to the title while My Page is active.
	/// </summary>
	public override void onClickEscape()
	{
		if(getActivePage() != Home.E_PAGE.MY_PAGE)
		{
			return;
		}

		// PC版のBackキー対応
		drawGotoTitleWindow();
	}

	/// <summary>
	/// Leaves for the quest scene. With the tutorial unfinished, it switches to a black fade
	/// without a logo and runs in any phase, because it is called during the download sequence.
	/// With the tutorial done, it only works during PLAY.
	/// </summary>
	public void cbTouchStart()
	{
		if(isTutorialDoneFlag != 1)
		{
			MC_Loading.getInstance.setFadeColor(Color.black);
			MC_Loading.getInstance.hideLogo();			//ロゴ非表示
			MC_Loading.getInstance.setDrawMode(MC_Loading.E_DRAW_MODE.NONE);
		}
		else if(ePhase != E_PHASE.PLAY)
		{
			// For example, the resume-quest window calls this during DATADL and returns here. That
			// is why the window handler then changes the scene itself.
			return;
		}
		
		// _updateFadeOut changes to eNextScene once this fade ends.
		MC_Loading.getInstance.startFadeOut();
		eNextScene = MC_GameMain.E_SCENE.QUEST;
		ePhase = E_PHASE.FADE_OUT;
	}

    /// <summary>
    /// Handles button clicks for the windows this class opens, told apart by the window
    /// GameObject's name. Other names are ignored.
    /// </summary>
    public void onWindowClick(GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType)
    {
		switch(go.name)
		{
		case "Win_Resume_Quest":
			// The ONE button resumes the interrupted quest. Because the phase is not PLAY yet,
			// cbTouchStart returns early and the scene is changed here instead.
			if(eBtnType == MC_WindowMng.E_BTN_TYPE.ONE)
			{
				MC_WindowMng.getInstance.closeWindow(0);
				cbTouchStart();
				MC_GameMain.getInstance.changeScene(MC_GameMain.E_SCENE.QUEST);
			}
			else
			{
				// Any other button deletes the interrupted quest's data and continues loading from
				// the main scene data step.
				MC_WindowMng.getInstance.closeWindow(0);
				MC_BattleMaster.removeQuestLocalData();
				eSubPhaseDataDL = E_SUB_PHASE_DATADL.API_GET_MAIN_SCENE_DATA;
			}
			break;
		case "Win_BackTitle":
			// Confirming fades out to the title. Any other button closes back to the previous
			// window.
			if(eBtnType == MC_WindowMng.E_BTN_TYPE.ONE)
			{
				MC_WindowMng.getInstance.closeWindow(0);
				MC_Loading.getInstance.startFadeOut();
				eNextScene = MC_GameMain.E_SCENE.TITLE;
				ePhase = E_PHASE.FADE_OUT;
			}
			else
			{
				MC_WindowMng.getInstance.closeWindow(go.GetComponent<MC_WinBase>().getPrevWindowId());
			}
			break;
		case "Win_ForceRefresh":
			// Local data was already wiped in forceRefresh, so going back to the title reloads
			// everything.
			MC_WindowMng.getInstance.closeWindow(0);
			MC_GameMain.getInstance.changeScene(MC_GameMain.E_SCENE.TITLE);
			break;
		}
    }

    /// <summary>
    /// スタミナを更新(0.5秒間隔で呼び出されるので、最後に時間から回復したか計算するようにしました)
    /// </summary>
    void SetStaminaUpdates()
    {
        // Runs every 0.5 s. It first anchors LastRecoveryTime to the server's heal time once, then
        // grants one point per full RecoverySettingTime since that anchor, up to the max. It saves
        // the new anchor and updates the bar or countdown.
        U_STATUS userstatus = MC_User.GetLocalUserStatus();
        int statusSTM = userstatus.STM;
		int statusSTMMAX = userstatus.STM_MAX;

        // スタミナ最大値でない場合回復計算する

        if (statusSTM < statusSTMMAX)
        {
            // Also read by CalculateRecoveryTime through TempRecoverySpan, so both use the same
            // "now".
            TempDateTimeNow = DateTime.UtcNow;
            //最後のストミナ回復時間を設定しなおす処理 
            if (string.IsNullOrEmpty(sLastNowDate))
            {
                // First resync per Home instance. With no server time yet it returns, and the next
                // tick tries again.
                sLastNowDate = MC_GameMaster.getInstance.sMasterManagementNowDate;
                if (string.IsNullOrEmpty(sLastNowDate))
                {
                    return;
                }
                else
                {
					// STM_HEAL_DATE is subtracted from Unix seconds, so it is used as a timestamp
					// in seconds. The gap becomes how far back LastRecoveryTime is placed from the
					// local UTC time.
					int staminaLastHealDate = userstatus.STM_HEAL_DATE;
                    DateTime masterManagedTime = DateTime.Parse(MC_GameMaster.getInstance.sMasterManagementNowDate);
					TimeSpan span = masterManagedTime.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
					int masterManagedTimeint = (int)span.TotalSeconds;

                    int passedTimer = masterManagedTimeint - staminaLastHealDate;

                    LastRecoveryTime = TempDateTimeNow.AddSeconds(passedTimer * -1);
                    LastRecoveryTimelog = LastRecoveryTime;

                    PlayerPrefs.SetString("lrecvTime", LastRecoveryTime.ToString());
                    PlayerPrefs.Save();
                }
            }

            //最後に回復した時間から次回復する時間を計算する
            TempRecoverySpan = TempDateTimeNow - LastRecoveryTime;
            
			// For example, with 300 s per point and 700 s elapsed, 2 points are added, capped at
			// the max. The 100 s remainder places the new anchor 100 s before now, so the
			// countdown shows 03:20.
			if ((int)TempRecoverySpan.TotalSeconds >= RecoverySettingTime)
			{
				statusSTM += (int)Math.Floor(TempRecoverySpan.TotalSeconds / RecoverySettingTime);
				if (statusSTM > statusSTMMAX)
				{
	                statusSTM = statusSTMMAX;
	            }
				//時間の余り計算
				int ReplusTime = (int)Math.Floor(TempRecoverySpan.TotalSeconds % RecoverySettingTime);
				
				if (ReplusTime > 0)
	            {
	                LastRecoveryTime = TempDateTimeNow.AddSeconds(ReplusTime * -1);
	            }
	            else
	            {
	                LastRecoveryTime = TempDateTimeNow;
	            }
	             
				//スタミナを更新
				userstatus.STM = statusSTM;
				// The new stamina is saved to the user status before the bar is redrawn.
				MC_User.SetU_Status(userstatus);
	            
				//回復時間更新
	            PlayerPrefs.SetString("lrecvTime", LastRecoveryTime.ToString());
	            // The remainder-adjusted anchor is saved, so Start can catch up after a restart.
	            PlayerPrefs.Save();

	            // The span is recomputed from the new anchor before the countdown is formatted.
	            TempRecoverySpan = TempDateTimeNow - LastRecoveryTime;
	            DisplayStmRecoveryDate = CalculateRecoveryTime();
	            SetStaminaBarUpdates(statusSTM, statusSTMMAX);

				// Full stamina stops the repeating invoke and clears the saved anchor, as Start
				// does.
				if (statusSTM >= statusSTMMAX)
	            {
	                CancelInvoke("SetStaminaUpdates");
	                isStaminaTimer = false;
	                PlayerPrefs.DeleteKey("lrecvTime");
	                PlayerPrefs.Save();
	            }
	        }
			else
			{
				// No point earned yet, so only the countdown text changes.
				DisplayStmRecoveryDate = CalculateRecoveryTime();
                goStaminaBar.transform.FindChild("RecoveryTime").gameObject.GetComponent<Text>().text = DisplayStmRecoveryDate;
            }
        }
	}

	/// <summary>
	/// Draws the stamina slider and the "current/max" text. The countdown is refreshed and shown
	/// only below the max.
	/// </summary>
	public void SetStaminaBarUpdates( int nStamina, int nStaminaMax )
	{
		goStaminaBar.GetComponent<Slider>().value = MC_User.GatProgressValue(nStamina, nStaminaMax);
		goStaminaBar.transform.FindChild("Value").gameObject.GetComponent<Text>().text =
			nStamina.ToString() + "/" + nStaminaMax.ToString();
		if (nStamina < nStaminaMax)
		{
			DisplayStmRecoveryDate = CalculateRecoveryTime();
			goStaminaBar.transform.FindChild("RecoveryTime").gameObject.GetComponent<Text>().text = DisplayStmRecoveryDate;
			goStaminaBar.transform.FindChild("RecoveryLabel").gameObject.SetActive(true);
			goStaminaBar.transform.FindChild("RecoveryTime").gameObject.SetActive(true);
		}
		else
		{
			goStaminaBar.transform.FindChild("RecoveryLabel").gameObject.SetActive(false);
			goStaminaBar.transform.FindChild("RecoveryTime").gameObject.SetActive(false);			
		}
	}

	/// <summary>
	/// 回復時間を計算する
	/// </summary>
    private string CalculateRecoveryTime()
    {
		// Reads stamina from the in-memory status, not the stored row that SetStaminaUpdates
		// changes.
		U_STATUS userstatus = MC_GameData.getInstance.cU_Status;
        string calcstaminaTime = "00:00";
		if (userstatus.STM < userstatus.STM_MAX)
        {

            // Seconds left until the next point. For example, 300 − 100 = 200 shows "03:20". At
            // zero or below it shows a full period, "05:00" for 300 s.
            int totalcalc =  RecoverySettingTime - (int)TempRecoverySpan.TotalSeconds;
            if (totalcalc > 0)
            {
				calcstaminaTime = string.Format("{0:00}:{1:00}", Math.Floor((double)(totalcalc / 60)), Math.Floor((double)(totalcalc % 60)));
            }
            else
            {
				calcstaminaTime = string.Format("{0:00}:{1:00}", Math.Floor((double)(RecoverySettingTime / 60)), Math.Floor((double)(RecoverySettingTime % 60)));
            }
        }
        return calcstaminaTime;
    }
	/// <summary>
	/// マイルームBGMを再生
	/// </summary>
	public void PlayHomeBGM()
	{
		// A stored path equal to the default file name is swapped for bgm_001. Without stored
		// values, bgm_001 plays with the default file name.
		string bgmPath = PlayerPrefs.GetString("BGM_PATH", "bgm_001");
		if (bgmPath == "MyRoom_DefaultBGM")
		{
			bgmPath = "bgm_001";
		}
		string bgmFile = PlayerPrefs.GetString("BGM_FILE", "MyRoom_DefaultBGM");
		MC_Sound.getInstance.loadPlayBGM(bgmFile, bgmPath, 0.2f); ;
	}

	/// <summary>
	/// Starts a page switch. It hides the current page, sets the page phase to DELETE with the new
	/// target, and moves the footer focus. It also switches music, background and avatar for home
	/// or menu, then closes the footer popup and disables footer buttons until the new page draws.
	/// </summary>
	public void changePage(E_PAGE ePage)
	{
		// _updatePage destroys the page once this hide reports its exit complete.
		goPage.GetComponent<PageBase>().hideParts();
		ePagePhase = E_PAGE_PHASE.DELETE;
		eNextPage = ePage;

		//フッターフォーカス
		cFooter.SetFocus(eNextPage);

		// Going home restores the home background, and it restarts home music only if quest music
		// was playing.
		if (ePage == E_PAGE.MY_PAGE)
		{
			//背景
			if (isQuestBGM)
			{
				// Cleared before playing, so repeated calls don't restart the BGM.
				isQuestBGM = false;
				PlayHomeBGM();
			}

			goBackground.SetActive(true);
			goBackgroundMenu.SetActive(false);
		}
		else
		{
			// Quest stage select, friend list, deck select and friend info keep the quest music.
			// Any other menu page switches back to home music.
			if (ePage != E_PAGE.QUEST_STAGE_SELECT && ePage != E_PAGE.FRIEND_LIST && ePage != E_PAGE.DECK_SELECT && ePage != E_PAGE.FRIEND_INFO && isQuestBGM)
            {
                isQuestBGM = false;
                PlayHomeBGM();
            }

			goBackgroundMenu.SetActive(true);
			goBackground.SetActive(false);

			// A standing avatar waves, and it is hidden 0.15 s later through the coroutine, so the
			// wave starts before it disappears.
			if (goAvatar != null && goAvatar.GetComponent<MC_Avatar>())
			{
				if (goAvatar.GetComponent<MC_Avatar>().isStand())
				{
					goAvatar.GetComponent<MC_Avatar>().playAnim("WaveHand");
				}
                // The delayed state change is later caught by _updateAvatar.
                StartCoroutine(SetAvatarStatus(E_SUB_PHASE_AVATAR.HIDDEN, 0.15f));
			}
		}

		//フッターポップアップ切り替え
		cFooter.setActivePopUp(false);

		//フッターのクリック操作制限
		setEnableMenuBtn(false);
    }

	/// <summary>
	/// Page accessors used by other code. setActivePage changes only the recorded page and loads
	/// nothing.
	/// </summary>
	public E_PAGE getActivePage(){ return this.ePage; }
	public E_PAGE getPrevPage() { return this.ePrevPage; }
	public void setActivePage(E_PAGE page){ this.ePage = page; }

	/// <summary>
	/// True only while the page phase is DRAW, so it is false during loading and deletion.
	/// </summary>
	public bool isPageDrawComplete()
	{
		return E_PAGE_PHASE.DRAW == ePagePhase;
	}

	//フッター操作許可、操作制限
	public void setEnableMenuBtn(bool bEnable)
	{
		// Unity's null check on the component covers a footer that was never found or has been
		// destroyed.
		if(!cFooter)
		{
			return;
		}
		cFooter.bMenuButton = bEnable;
	}
	
	// タイトルに戻るウィンドウを表示
	public void drawGotoTitleWindow()
	{
		// The title window is refused only when a PageBase sits on this same object while a page
		// swap is under way.
		if(GetComponent<PageBase>() && !isPageDrawComplete())
		{
			return;
		}
		
		// Yes and No use the OK and Cancel click sounds.
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add(MC_WindowMng.KEY_TITLE, MC_CommonText.getInstance.Get("Attention"));
		dic.Add(MC_WindowMng.KEY_MESSAGE, MC_CommonText.getInstance.Get("Message_Back_Title"));
		dic.Add(MC_WindowMng.KEY_R_BTN, MC_CommonText.getInstance.Get("Yes"));
		dic.Add(MC_WindowMng.KEY_L_BTN, MC_CommonText.getInstance.Get("No"));
		dic.Add(MC_WindowMng.KEY_SE_R_CLICK, "ClickSound_OK");
		dic.Add(MC_WindowMng.KEY_SE_L_CLICK, "ClickSound_Cancel");

		// The same handler is passed for all three button callbacks, and it tells buttons apart by
		// button type.
		MC_WindowMng.getInstance.addCommonPrefab(
			MC_WindowMng.E_ADD_MODE.ADD,
			"Win_BackTitle",
			dic,
			MC_WindowMng.E_BTN_TYPE.TWO,
			0f,
			onWindowClick,
			onWindowClick,
			onWindowClick);
	}
	
	/// <summary>
	/// Button sounds play only while a page is fully drawn, so clicks during a swap are silent.
	/// </summary>
	public void playSe_Button(bool bOK = true)
	{
		if(ePagePhase != E_PAGE_PHASE.DRAW)
		{
			return;
		}
		if(bOK)
		{
			MC_Sound.getInstance.loadPlaySE("ClickSound_OK");
		}
		else
		{
			MC_Sound.getInstance.loadPlaySE("ClickSound_Cancel");
		}
	}

	//クライアント強制リフレッシュ対応
	bool checkForceRefresh()
	{
		// Returns true when a forced refresh has started. That happens when the server trigger
		// date is set and either no local refresh date is stored or the server date is later than
		// the stored one.
		string smStrCommonSettingBounusToDate = MC_CommonSetting.getInstance.Get("CLIENT_DATA_REFRESH_TRIGGER_DATE");
		string sLocalRefDate = PlayerPrefs.GetString("refDate");

		// An empty or missing server date disables the check.
		if (!string.IsNullOrEmpty(smStrCommonSettingBounusToDate))
		{
            // Devices that have never stored a refresh date always go through forceRefresh.
            if (string.IsNullOrEmpty(sLocalRefDate))
            {
                return forceRefresh(smStrCommonSettingBounusToDate);
            }

			// Dashes become slashes in both strings before parsing, so both formats parse the same
			// way.
			smStrCommonSettingBounusToDate =  smStrCommonSettingBounusToDate.Replace("-","/");
			sLocalRefDate = sLocalRefDate.Replace("-","/");

			DateTime tmpValueSrv;
			// A server date that won't parse disables the check.
			if(DateTime.TryParse(smStrCommonSettingBounusToDate, out tmpValueSrv))
			{
				DateTime tmpValueLocal;
				if(DateTime.TryParse(sLocalRefDate, out tmpValueLocal))
				{
					// Equal or older server dates are ignored, so each trigger date fires once per
					// device.
					if(tmpValueSrv > tmpValueLocal)
                    {
                        return forceRefresh(smStrCommonSettingBounusToDate);
                    }
				}
				else
				{
					// An unreadable local date is replaced by the server date without refreshing.
					PlayerPrefs.SetString("refDate", smStrCommonSettingBounusToDate);
					PlayerPrefs.Save();
				}
			}
		}
        return false;
    }

    bool forceRefresh(string sServerForceRefDate)
    {
        // Only a finished tutorial triggers the wipe and title window. Otherwise just the date is
        // stored, so a device mid-tutorial keeps its data.
        if(isTutorialDoneFlag == 1)
        {
            MC_LocalData.getInstance.removeDataAll();
            PlayerPrefs.SetString("refDate", sServerForceRefDate);
            PlayerPrefs.Save();

			Dictionary<string, string> dicOption = new Dictionary<string, string>();
			dicOption.Add(MC_WindowMng.KEY_TITLE, "新しいデータがあります。");
			dicOption.Add(MC_WindowMng.KEY_MESSAGE, "データを最新化する為、タイトルへ戻ります。");
			dicOption.Add(MC_WindowMng.KEY_C_BTN, MC_CommonText.getInstance.Get("OK"));
			MC_WindowMng.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE,
				"Win_ForceRefresh",
				dicOption, 
				MC_WindowMng.E_BTN_TYPE.ONE,
				0,
				null,
				null,
				onWindowClick);
            return true;
        }
        else
        {
            // Stored so this trigger date doesn't fire again after the tutorial is done.
            PlayerPrefs.SetString("refDate", sServerForceRefDate);
            PlayerPrefs.Save();
        }
        return false;

    }
}
