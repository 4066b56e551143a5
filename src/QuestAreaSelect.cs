/*
 * Drives the quest area selection page as a phase machine inside a Home parent. Start registers
 * and hides the child parts that carry an MC_DrawStyle component, then enters CONNECTING, where
 * the "banner" asset bundle is downloaded if it is not already loaded. On the first DRAW frame
 * after that download, InitializeScene builds either the normal area list (M_AREA, U_QUEST,
 * U_QUEST_DETAIL) or the event list (M_EVENT, U_EVENT_DETAIL), chosen by
 * UserSelectQuestInfo.QuestType. Both lists are joined with M_MUSIC and M_TARGET_SET into AreaInfo
 * records and instantiated as prefab nodes under ScrollView/ScrollContent. Clicking a node records
 * the choice in UserSelectQuestInfo and leaves through ACT_OUT, and HIDE then asks Home for the
 * next page. A missing master or user row opens an error window whose button returns to the title
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// データ：クエスト選択画面クラス.
/// </summary>
public class QuestAreaSelect : PageBase 
{

	/// <summary>
	/// First area number. createAreaData numbers areas AreaStartNum + i, so index 0 becomes area 1.
	/// It is also the first numeric suffix of the "Character" child objects.
	/// </summary>
	public const int AreaStartNum = 1;	///エリア番号開始値
	/// <summary>
	/// ステータス
	/// </summary>
	private enum EventStatus
	{
		/// <summary>
		/// Chooses the comparison calEventDate makes. EventStart is true once the given time has
		/// passed, and EventEnd is true while the given time is still ahead.
		/// </summary>
		EventStart = 0,				//イベント開始
		EventEnd,					//イベント終了
	}

	/// <summary>
	/// イベントクエスト定義.
	/// </summary>
	public enum E_EVENT_QUEST_TYPE
	{
		/// <summary>
		/// Compared as ints against M_EVENT.EVENT_TYPE in ViewSelectEventArea. Values start at 1,
		/// so a type of 0 or any unlisted value falls to the default case and is shown without date
		/// filtering.
		/// </summary>
		Daily = 1,		//日替わり
		PrivateQuest,	//プライベートクエスト
		MeetQuest,		//メデッタクエスト
		ClearQuest,		//クリアクエスト
		ExtraQuest,		//エクストラクエスト
		RaidQuest,		//レイドクエスト
	}

	/// <summary>
	/// クエスト種別.
	/// </summary>
	public enum E_QUEST_TYPES
	{
		/// <summary>
		/// Held in UserSelectQuestInfo.QuestType. InitializeScene uses it to choose the list to
		/// build, and OnQuestOptionButtonClick flips it between NormalQuest and EventQuest.
		/// </summary>
		NormalQuest = 0,	//通常クエスト
		EventQuest,			//イベントクエスト
		/// <summary>
		/// Story aliases NormalQuest, so both are 0 and compare equal.
		/// </summary>
		Story = NormalQuest,	// as EVENT_FLAG / IS_PLAYING: 0
	}

	/// <summary>
	/// 戻るボタン判定
	/// </summary>
	bool isBackButton = false;
	/// <summary>
	/// 選択ボタン判定
	/// </summary>
	bool isSelectButton = false;
	/// <summary>
	/// オプションボタン判定
	/// </summary>
	bool isOptionButton = false;
	/// <summary>
	/// 初期化判定.
	/// </summary>
	bool isInit = false;
	/// <summary>
	/// ナビゲーションチュートリアル判定.
	/// </summary>
	bool isTutorialNavi = false;
	/// <summary>
	/// 期間制限.
	/// </summary>
	bool isCheckLimitOver = false;
	/// <summary>
	/// 期間制限チェック中.
	/// </summary>
	bool isCheckingLimitOver = false;
	/// <summary>
	/// エリアオブジェクトリスト.
	/// </summary>
	GameObject[] areaObjects = null;
	/// <summary>
	/// イベントエリアオブジェクトリスト.
	/// </summary>
	GameObject[] eventObjects = null;
	/// <summary>
	/// リロードパネルオブジェクト.
	/// </summary>
	GameObject reloadPanelObj = null;
	/// <summary>
	/// Webパネルオブジェクト.
	/// </summary>
	GameObject webPanelObj = null;
	/// <summary>
	/// 遷移先URL.
	/// </summary>
	public string RaidWebUrl = null;
	/// <summary>
	/// リロードボタン.
	/// </summary>
	bool isReloadButton = false;

	List<M_ASSET_BUNDLE_LIST_2> listM_AssetBundleList2 = null;				//データローダ　アセットバンドルリスト２
	Dictionary<string, M_ASSET_BUNDLE_LIST_2> dicM_AssetBundleList2 = null;	//データローダ　アセットバンドルリスト２
	////////////////////////////////////////////////////////
	// データローダ用
	private E_SUB_PHASE_DATADL eSubPhaseDataDL = E_SUB_PHASE_DATADL.SETUP;			// サブフェーズ.

	/// <summary>
	/// Inserted into the banner download path, giving "renewal/Android/banner" with the default
	/// value.
	/// </summary>
	private string sPlatform = "Android";

	/// <summary>
	/// Hex colour without the leading '#'. SetMusicDetail prefixes it with '#' inside a rich-text
	/// color tag.
	/// </summary>
	public string UrlColor = "2200CC";
	public string AnchorText = "Website...";
	public bool SetAnchor = true; 
	
	/// <summary>
	/// For every object visited under the object found by keyName, one with an MC_DrawStyle
	/// component is passed to addParts and deactivated, and one without it is left untouched. The
	/// sub-phase is then reset to SETUP so the first CONNECTING frame starts the banner check.
	/// </summary>
	private void Start()
	{
		MC_Master.actAllGameObject( GameObject.Find( keyName ), ( go ) => {

			var style = go.GetComponent<MC_DrawStyle>();

			if (style == null) {
				return;
			}
			
			addParts(go);
			go.SetActive(false);
		}, true);
		//
		ePhase = PageBase.E_PHASE.CONNECTING;
		//
		eSubPhaseDataDL = E_SUB_PHASE_DATADL.SETUP;
	}

	private void OnDestroy(){
		
	}
	
	// Update is called once per frame
	private void Update()
	{
		// ePhase is inherited from PageBase. CONNECTING, DRAW and HIDE are handled here, ACT_IN
		// and ACT_OUT hand over to the inherited updateActIn and updateActOut, and NONE does
		// nothing.
		switch( ePhase )
		{
		case PageBase.E_PHASE.CONNECTING:
			_updateConnecting();
			break;
			
		//
		case PageBase.E_PHASE.ACT_IN:
			updateActIn();
			break;
		case PageBase.E_PHASE.DRAW:
			// DRAW runs in three stages gated by isInit, isCheckLimitOver and isTutorialNavi. The
			// first stage waits until the banner sub-phase reaches END. ePhase is set to NONE
			// before InitializeScene because that method sets DRAW again only when it completes.
			// If it returns early because no U_QUEST rows exist, the page stays in NONE with the
			// error window open.
			if (isInit == false) {
				if (eSubPhaseDataDL != E_SUB_PHASE_DATADL.END) {
					return;
				}
				Singleton<MC_IconConnect>.getInstance.hide(false);
				ePhase = E_PHASE.NONE;
			 	InitializeScene();
				// The CanvasGroup is set fully opaque only after the list has been built.
				gameObject.GetComponent<CanvasGroup>().alpha = 1f;
			} else if (isInit == true && isCheckLimitOver == false) {
				// MC_User.CheckLimitOver is called once, guarded by isCheckingLimitOver. If it
				// returns false, later frames keep entering this branch without calling it again,
				// so the navigation stage below is reached only when it returned true.
				if (isCheckingLimitOver == false) {
					isCheckingLimitOver = true;
					isCheckLimitOver = MC_User.CheckLimitOver();
				}
			} else if (isInit == true && isTutorialNavi == false) {
				 // The navigation is postponed while tips, a window or the connect icon are drawn.
				 // It is then shown once, and ePhase becomes NONE so DRAW is no longer processed.
				 isCheckingLimitOver = false;
				if (Singleton<MC_TipsMng>.getInstance.isDraw() == true
				 || Singleton<MC_WindowMng>.getInstance.isDrawWindow() == true
				|| Singleton<MC_IconConnect>.getInstance.isDraw() == true) {
					return;
				}
				ePhase = E_PHASE.NONE;
				isTutorialNavi = true;
				Singleton<MC_Navigation>.getInstance.drawNavigation("QuestAreaSelect", string.Empty);
			}
			break;
		case PageBase.E_PHASE.ACT_OUT:
			updateActOut();
			break;
			
		case PageBase.E_PHASE.HIDE:
			// The flags are checked in the order back, select, option. The option case reloads
			// QUEST_AREA_SELECT itself, so a fresh page builds the list for the quest type that
			// OnQuestOptionButtonClick just toggled.
			if( true == isPartsAnimComplete() )
			{
				ePhase = E_PHASE.NONE;
				//
				if (isBackButton)
				{
					Home home = GetComponentInParent<Home>();
					home.changePage(Home.E_PAGE.MY_PAGE);
				}
				else if (isSelectButton)
				{
					Home home = GetComponentInParent<Home>();
					home.changePage(Home.E_PAGE.QUEST_STAGE_SELECT);
				} else if (isOptionButton)
				{
					Home home = GetComponentInParent<Home>();
					home.changePage(Home.E_PAGE.QUEST_AREA_SELECT);
				}
				
			}
			break;
			
		default:
			break;
		}
	}
	
	/// <summary>
	/// SETUP moves to WAIT at once, so the request is sent only one time. WAIT has no case here, so
	/// the page idles until _onGetAssetBundleBanner sets END. END hides the connect icon and starts
	/// ACT_IN.
	/// </summary>
	private void _updateConnecting()
	{
		switch (eSubPhaseDataDL) {
		case E_SUB_PHASE_DATADL.SETUP:
			eSubPhaseDataDL = E_SUB_PHASE_DATADL.WAIT;
				
			Singleton<MC_IconConnect>.getInstance.draw();
				
			// If the bundle is already loaded, no download is made and the sub-phase goes straight
			// to END.
			if (Singleton<AssetBundleMng>.getInstance.isAssetBundle(BannerAssetPath) == false) {
				
				Dictionary<string, object> dicParamsMakeAssetBundleQuery = new Dictionary<string, object> ();
				dicParamsMakeAssetBundleQuery.Add ("ASSET_BUNDLE_NAME", BannerAssetPath);
				List<M_ASSET_BUNDLE_LIST_2> M_ASSET_BUNDLE_LIST_2_LIST = Singleton<MC_LocalData> .getInstance.loadData<M_ASSET_BUNDLE_LIST_2> (dicParamsMakeAssetBundleQuery, MC_LocalData.E_CONDITION.AND);
				// Takes the first M_ASSET_BUNDLE_LIST_2 row named "banner" without a count check,
				// so the table must hold such a row. The row's HASH, CRC and VERSION are passed to
				// the download request.
				M_ASSET_BUNDLE_LIST_2 cMasterAssetBundle = M_ASSET_BUNDLE_LIST_2_LIST[0];
				GetAssetBundleAPI cGetAssetBundleAPIBanner = new GetAssetBundleAPI ("renewal/" + sPlatform + "/banner", BannerAssetPath, cMasterAssetBundle.HASH, cMasterAssetBundle.CRC, cMasterAssetBundle.VERSION, new MC_ApiBase.OnAssetSuccess (_onGetAssetBundleBanner));
				// The request is registered under the key "GetAssetBundleAPI_banner" and then
				// started by that same key.
				Singleton<MC_ApiAssetMng>.getInstance.createApi ("GetAssetBundleAPI_banner", cGetAssetBundleAPIBanner);
				Singleton<MC_ApiAssetMng>.getInstance.request ("GetAssetBundleAPI_banner");
			} else {
				eSubPhaseDataDL = E_SUB_PHASE_DATADL.END;
			}
			break;
		case E_SUB_PHASE_DATADL.END:
			Singleton<MC_IconConnect>.getInstance.hide(false);
			ePhase = PageBase.E_PHASE.ACT_IN;
			break;
		}

	}


	/// <summary>
	/// Creates the event area data.
	/// </summary>
	/// <param name="userEventList">User event list.</param>
	void createEventAreaData(List<U_EVENT_DETAIL> userEventList)
	{
		//エリアマスタを読み込む
		List<M_EVENT> mEventList = Singleton<MC_LocalData>.getInstance.loadData<M_EVENT>(null, MC_LocalData.E_CONDITION.AND);

		// An empty or missing event master aborts with -3 before any objects are touched.
		if (mEventList == null || mEventList.Count < 1) {
			_createErrorDialog((int)E_QUEST_AREA_SELECT_ERROR_CODE.GetMasterEventError);
			return;
		}

		List<M_MUSIC> mMusicList = Singleton<MC_LocalData>.getInstance.loadData<M_MUSIC>(null, MC_LocalData.E_CONDITION.AND);
		if (mMusicList == null || mMusicList.Count == 0) {
			_createErrorDialog((int)E_QUEST_AREA_SELECT_ERROR_CODE.GetMasterMusicError);
			return;
		}

		// Maps MUSIC_ID to its row. When an id appears more than once, the first row wins and
		// later duplicates are skipped.
		Dictionary<int,M_MUSIC> musicDictionary = null; 

		if(mMusicList != null)
		{
			musicDictionary = new Dictionary<int, M_MUSIC>();

			for(int i =0 ; i<mMusicList.Count ; i++)
			{
				if(musicDictionary.ContainsKey(mMusicList[i].MUSIC_ID))
				{
					continue;
				}
				
				musicDictionary.Add(mMusicList[i].MUSIC_ID ,mMusicList[i]);
			}
		}

		//エリア数分AreaInfo構造体インスタンスを作成する.
		var areaInfoDatas = new AreaInfo[mEventList.Count];
		// Builds one AreaInfo per M_EVENT row, in master order. AreaId here holds the EVENT_ID,
		// not a sequential area number.
		for (int i = 0; i < mEventList.Count; i++) {
			areaInfoDatas[i] = new AreaInfo();
			areaInfoDatas[i].AreaId = mEventList[i].EVENT_ID;
			areaInfoDatas[i].TypeOfEvent = mEventList[i].EVENT_TYPE;
			areaInfoDatas[i].DayOfWeek   = mEventList[i].DAY_TYPE;
			areaInfoDatas[i].EventStart  = mEventList[i].START_DATE;
			areaInfoDatas[i].EventEnd    = mEventList[i].END_DATE;
			areaInfoDatas[i].AreaImagePath = mEventList[i].RESOURCES_IMG_PATH;
			areaInfoDatas[i].AreaImageFileName = mEventList[i].RESOURCES_IMG_FILE_NAME;
			areaInfoDatas[i].AreaMusicPath = mEventList[i].RESOURCES_BGM_PATH;
			areaInfoDatas[i].AreaMusicFileName = mEventList[i].RESOURCES_BGM_FILE_NAME;
			List<U_EVENT_DETAIL> sortList = null;				// イベント時に使用するリスト

			// userEventList may be null or empty, and then every event is treated as having no
			// user progress.
			if (userEventList != null && userEventList.Count > 0) {
				sortList = userEventList.FindAll(data => data.EVENT_ID == areaInfoDatas[i].AreaId);
			}

			// Without a matching user row the event is New and not cleared. With at least one row
			// it counts as cleared just by that row existing, and the raid and enemy fields come
			// from the first matching row.
			if (sortList == null || sortList.Count == 0) {
				areaInfoDatas[i].IsNew = true;
				areaInfoDatas[i].IsClear = false;
			} else {
				areaInfoDatas[i].IsNew = false;
				areaInfoDatas[i].IsClear = true;
				areaInfoDatas[i].NoteCount = 0;
				areaInfoDatas[i].FirstUserId = sortList[0].FIRST_USER_ID;
				areaInfoDatas[i].UserRaidBossId = sortList[0].USER_RAID_BOSS_ID;
				areaInfoDatas[i].IsRaid = sortList[0].IS_RAID;
				areaInfoDatas[i].EnemyName = sortList[0].ENEMY_NAME;
				areaInfoDatas[i].EnemyHP = sortList[0].ENEMY_HP;
				areaInfoDatas[i].EnemyLevel = sortList[0].ENEMY_LEVEL;
				areaInfoDatas[i].FirstUserName = sortList[0].FIRST_USER_NAME;
				// Only ClearQuest events sum NOTE_COUNT over all matching rows, so rows with 2 and
				// 3 give 5. Other types keep NoteCount 0.
				if (mEventList[i].EVENT_TYPE == (int)E_EVENT_QUEST_TYPE.ClearQuest) {
					for (int j = 0; j < sortList.Count; j++) {
						areaInfoDatas[i].NoteCount = areaInfoDatas[i].NoteCount + sortList[j].NOTE_COUNT;
					}
				}
			}

			// An event whose MUSIC_ID is not in M_MUSIC aborts the whole build. A music row with
			// no M_TARGET_SET rows leaves AreaCharacterTypes null.
			if (musicDictionary.ContainsKey(mEventList [i].MUSIC_ID)) 
			{
				areaInfoDatas[i].MasterMusicData = musicDictionary[mEventList [i].MUSIC_ID];
				
				Dictionary<string,object> dicParamsMakeTargetSetQuery = new Dictionary<string, object>();
				dicParamsMakeTargetSetQuery.Add("TARGET_SET_ID",musicDictionary[mEventList[i].MUSIC_ID].CHARACTER);
				List<M_TARGET_SET> targetSetList = Singleton<MC_LocalData>.getInstance.loadData<M_TARGET_SET>(dicParamsMakeTargetSetQuery, MC_LocalData.E_CONDITION.AND);
				
				if(targetSetList == null || targetSetList.Count==0)
				{


				}
				else
				{
					areaInfoDatas[i].AreaCharacterTypes = new CharacterType[targetSetList.Count];
					for(int j=0 ; j<targetSetList.Count ; j++)
					{
						areaInfoDatas[i].AreaCharacterTypes[j] = (CharacterType)targetSetList[j].TARGET_ID;
					}
				}
			} else {
				// The detail code is the base minus the id. For example, event 12 with missing
				// music gives -3000 - 12 = -3012.
				_createErrorDialog((int)E_QUEST_AREA_SELECT_ERROR_CODE.GetMasterMusicFromAreaIdError - (int)areaInfoDatas[i].AreaId);
				return;
			}
		}

		//エリアを表示する.
		ClearEventObjects();
		ViewSelectEventArea(areaInfoDatas, OnClickAreaImage);
	}

	/// <summary>
	/// エリア情報を作成する.
	/// </summary>
	/// <param name="userQuestList">User quest list.</param>
	void createAreaData(List<U_QUEST> userQuestList)
	{
		//エリアマスタを読み込む
		List<M_AREA> mAreaList = Singleton<MC_LocalData>.getInstance.loadData<M_AREA>(null, MC_LocalData.E_CONDITION.AND);
	
		// Error codes -5 and -4 abort before any object is touched when the area or music master
		// is empty.
		if (mAreaList == null || mAreaList.Count < 1) {
			_createErrorDialog((int)E_QUEST_AREA_SELECT_ERROR_CODE.GetMasterAreaError);
			return;
		}

		List<M_MUSIC> mMusicList = Singleton<MC_LocalData>.getInstance.loadData<M_MUSIC>(null, MC_LocalData.E_CONDITION.AND);
		if (mMusicList == null || mMusicList.Count == 0) {
			_createErrorDialog((int)E_QUEST_AREA_SELECT_ERROR_CODE.GetMasterMusicError);
			return;
		}
		
		Dictionary<int,M_MUSIC> musicDictionary = null; 

		if(mMusicList != null)
		{
			musicDictionary = new Dictionary<int, M_MUSIC>();

			for(int i =0 ; i<mMusicList.Count ; i++)
			{
				if(musicDictionary.ContainsKey(mMusicList[i].MUSIC_ID))
				{
					continue;
				}

				musicDictionary.Add(mMusicList[i].MUSIC_ID ,mMusicList[i]);
			}
		}

		//各楽曲の取得状態を取得するためのユーザ楽曲詳細データをロードする.
		List<U_QUEST_DETAIL> uQuestDetailList = Singleton<MC_LocalData>.getInstance.loadData<U_QUEST_DETAIL>(null, MC_LocalData.E_CONDITION.AND);
		// Without any U_QUEST_DETAIL row no area state can be computed, so the build stops with
		// -6.
		if (uQuestDetailList == null || uQuestDetailList.Count == 0) {
			_createErrorDialog((int)E_QUEST_AREA_SELECT_ERROR_CODE.GetUserQuestDetailError);
			return;
		}

		//エリア数分AreaInfo構造体インスタンスを作成する.
		var areaInfoDatas = new AreaInfo[userQuestList[0].AREA_ID];
		// The first U_QUEST row's AREA_ID is taken as the number of areas to show, counted from
		// AreaStartNum. For example, AREA_ID 3 builds areas 1, 2 and 3, and an AREA_ID of 0 gives
		// an empty list.
		for (int i = 0; i < userQuestList[0].AREA_ID; i++) {
			areaInfoDatas[i] = new AreaInfo();
			areaInfoDatas[i].AreaId = AreaStartNum + i;

			//エリアマスタからエリア情報を取得する.
			M_AREA mArea = mAreaList.Find(data => data.AREA_ID == areaInfoDatas[i].AreaId);

			//もし、マスタから見つからない場合は、エラーを表示する.
			if (mArea == null) {
				// Each area from 1 to the count must exist in M_AREA. A missing area 2, for
				// example, aborts with -1002.
				_createErrorDialog((int)E_QUEST_AREA_SELECT_ERROR_CODE.GetMasterAreaFromAreaIdError - (int)areaInfoDatas[i].AreaId);
				return;
			} 

			//エリアマスタのデータから取得したエリア情報をセットする.
			areaInfoDatas[i].AreaImagePath = mArea.RESOURCES_IMG_PATH;
			areaInfoDatas[i].AreaImageFileName = mArea.RESOURCES_IMG_FILE_NAME;
			areaInfoDatas[i].AreaMusicPath = mArea.RESOURCES_BGM_PATH;
			areaInfoDatas[i].AreaMusicFileName = mArea.RESOURCES_BGM_FILE_NAME;

			// ユーザー楽曲データからエリアIdで該当するクエストデータをセットする
			// ユーザ楽曲詳細データを参照し、楽曲IDと一致するユーザ楽曲詳細データのクリア状態を参照する.
			var sortList = uQuestDetailList.FindAll(data => data.AREA_ID == areaInfoDatas[i].AreaId);

			// An area with no U_QUEST_DETAIL rows aborts with -2000 minus its id.
			if (sortList == null || sortList.Count == 0) {
				_createErrorDialog((int)E_QUEST_AREA_SELECT_ERROR_CODE.GetQuestDetailFromAreaIdError - (int)areaInfoDatas[i].AreaId);
				return;
			} else {
				// IsNew stays true only if no row has CHALLENGE_COUNT >= 1. IsClear needs every
				// row to have CLEAR_COUNT >= 1, and NoteCount sums all NOTE_COUNT values. For
				// example, rows (challenge 1, clear 1, notes 2) and (challenge 0, clear 0, notes
				// 1) give IsNew false, IsClear false (1 of 2 cleared) and NoteCount 3.
				int clearCount = 0;
				
				areaInfoDatas[i].NoteCount = 0;
				areaInfoDatas[i].IsNew = true;
				areaInfoDatas[i].IsClear = false;
				for (int j = 0; j < sortList.Count; j++) {
					if (areaInfoDatas[i].IsNew == true && sortList[j].CHALLENGE_COUNT >= 1) {
						areaInfoDatas[i].IsNew = false;
					}
					clearCount += (sortList[j].CLEAR_COUNT >= 1) ? 1 : 0;
					areaInfoDatas[i].NoteCount = areaInfoDatas[i].NoteCount + sortList[j].NOTE_COUNT;
				}
				areaInfoDatas[i].IsClear = (clearCount == sortList.Count) ? true : false;
			}
				
			//エリア情報に紐づく楽曲データを取得する
			if (musicDictionary.ContainsKey(mArea.MUSIC_ID)) 
			{
				areaInfoDatas[i].MasterMusicData = musicDictionary[mArea.MUSIC_ID];
				
				Dictionary<string,object> dicParamsMakeTargetSetQuery = new Dictionary<string, object>();
				dicParamsMakeTargetSetQuery.Add("TARGET_SET_ID",musicDictionary[mArea.MUSIC_ID].CHARACTER);
				List<M_TARGET_SET> targetSetList = Singleton<MC_LocalData>.getInstance.loadData<M_TARGET_SET>(dicParamsMakeTargetSetQuery, MC_LocalData.E_CONDITION.AND);
				
				if(targetSetList == null || targetSetList.Count==0)
				{
				}
				else
				{
					areaInfoDatas[i].AreaCharacterTypes = new CharacterType[targetSetList.Count];
					for(int j=0 ; j<targetSetList.Count ; j++)
					{
						areaInfoDatas[i].AreaCharacterTypes[j] = (CharacterType)targetSetList[j].TARGET_ID;
					}
				}
			} else {
				_createErrorDialog((int)E_QUEST_AREA_SELECT_ERROR_CODE.GetMasterMusicFromAreaIdError - (int)areaInfoDatas[i].AreaId);
				return;
			}
		}

		//エリアを降順にソートしておく.
		Array.Sort(areaInfoDatas, delegate(AreaInfo x, AreaInfo y) { return y.AreaId.CompareTo(x.AreaId); });
		
		//エリアを表示する.
		ClearAreaObjects();
		ViewSelectArea(areaInfoDatas, OnClickAreaImage);
	}


	/// <summary>
	/// Whole-table failures use -1 to -6. Per-area failures use a base of -1000, -2000 or -3000
	/// minus the area or event id.
	/// </summary>
	private enum E_QUEST_AREA_SELECT_ERROR_CODE
	{
		GetUserQuestError = -1,
	
		GetUserEventDetailError = -2,
		
		GetMasterEventError = -3,
		
		GetMasterMusicError = -4,
		
		GetMasterAreaError = -5,
		
		GetUserQuestDetailError = -6,

		GetMasterAreaFromAreaIdError = -1000,
	
		GetQuestDetailFromAreaIdError = -2000,
	
		GetMasterMusicFromAreaIdError = -3000,
	}
	
	/// <summary>
	/// Opens a one-button "Win_Error" window in CHANGE mode. Its message is the NoQuestDataMessage
	/// text, and the value of eErrorDetail is not placed in the window data. onWindowClick handles
	/// the button and sends the game to the title scene.
	/// </summary>
	private void _createErrorDialog(int eErrorDetail)
	{
		//エラー用のデータ
		var errorDatas = new Dictionary<string, string> ();
		errorDatas.Add (MC_WindowMng.KEY_TITLE, Singleton<MC_CommonText>.getInstance.Get(string.Empty));
		errorDatas.Add (MC_WindowMng.KEY_MESSAGE, Singleton<MC_CommonText>.getInstance.Get(NoQuestDataMessage));
		errorDatas.Add (MC_WindowMng.KEY_C_BTN, Singleton<MC_CommonText>.getInstance.Get(CloseButtonLabel));
		Singleton<MC_WindowMng>.getInstance.addCommonPrefab (MC_WindowMng.E_ADD_MODE.CHANGE, "Win_Error", errorDatas, MC_WindowMng.E_BTN_TYPE.ONE, 0f, null, null, onWindowClick, null);
	}

	/// <summary>
	/// キャラクターアイコン設定
	/// </summary>
	/// <param name="areaGameObjects"></param>
	/// <param name="areaInfo"></param>
	void setCharacterIcon(GameObject areaGameObjects,AreaInfo areaInfo)
	{
		// Hides "Character1" up to "CharacterN" for the N listed types, then keeps hiding
		// consecutively numbered children until one is missing. With 2 types and children
		// Character1 to Character4, the for loop hides 1 and 2, and the while loop hides 3 and 4
		// and stops at the missing Character5.
		Transform characterParentObj = areaGameObjects.transform.FindChild(CharacterParentObjectName);
		
		if (characterParentObj != null) {
			int charCount = 0;
			if (areaInfo.AreaCharacterTypes != null) {
				for(;charCount< areaInfo.AreaCharacterTypes.Length ;charCount++)
				{
					Transform characterImgObj = characterParentObj.Find(CharacterObjectName + (AreaStartNum + charCount).ToString());
					if(characterImgObj != null)
					{
						characterImgObj.gameObject.SetActive(false);
					}
				}
			}
			
			//余分なキャラクターアイコンは無効にする.
			Transform addHomeNaviViewObj = null;
			while((addHomeNaviViewObj = characterParentObj.gameObject.transform.FindChild(CharacterObjectName+ (AreaStartNum + charCount).ToString())) != null)
			{
				addHomeNaviViewObj.gameObject.SetActive(false);
				charCount++;
			}
		}
	}


	/// <summary>
	/// 曜日取得.
	/// </summary>
	/// <returns>The day of week.</returns>
	public int GetDayOfWeek()
	{
		// Formats the current local time and reparses it through the string overload. The result
		// is a .NET DayOfWeek value, 0 for Sunday through 6 for Saturday, which is compared with
		// M_EVENT.DAY_TYPE.
		DateTime dayOfWeek = DateTime.Now;
		return GetDayOfWeek(dayOfWeek.ToString("yyyy-MM-dd HH:mm:ss"));
	}

	/// <summary>
	/// 当日が何曜日かを取得する
	/// </summary>
	/// <returns>The day of week.</returns>
	public int GetDayOfWeek(string targetData)
	{
		// Parses "yyyy-MM-dd HH:mm:ss" by hand. Splitting on '-' gives year, month and "dd
		// HH:mm:ss", splitting on the space separates the day from the time, and splitting on ':'
		// gives hour, minute and second. Unlike calEventDate and CalDate there is no try here, so
		// malformed input throws.
		string[] date = targetData.Split('-');
		string time = date[2].ToString();
		string[] hour = time.Split(' ');
		string[] minute = hour[ 1 ].Split(':');
		
		// 変換して終了日時と比較する	
		var EndDateTime = new DateTime(
			int.Parse(date[0]),
			int.Parse(date[1]),
			int.Parse(hour[0]),
			int.Parse(minute[0]),
			int.Parse(minute[1]),
			int.Parse(minute[2]));
		
		return (int)EndDateTime.DayOfWeek;
	}

	/// <summary>
	/// 現在時刻とイベント時間の差分比較.
	/// </summary>
	/// <returns><c>true</c>, if event date was calculated, <c>false</c> otherwise.</returns>
	/// <param name="targetData">Target data.</param>
	private bool calEventDate(string targetData, EventStatus status)
	{
		// A null or empty date never counts as started or as still running.
		if (string.IsNullOrEmpty(targetData) == true) {
			return false;
		}
		try {
			string[] date = targetData.Split('-');
			string time = date[2].ToString();
			string[] hour = time.Split(' ');
			string[] minute = hour[1].Split(':');
			
			// 変換して終了日時と比較する	
			var EndDateTime = new DateTime(
				int.Parse(date[0]),
				int.Parse(date[1]),
				int.Parse(hour[0]),
				int.Parse(minute[0]),
				int.Parse(minute[1]),
				int.Parse(minute[2]));
			
			DateTime now = DateTime.Now;
			// retSec is the target time minus now. For example, an end 90 seconds ahead gives 90,
			// so CheckEventEnd is true. A start 10 seconds ago gives -10, so CheckEventStart is
			// true. An exact match of 0 is false for both.
			TimeSpan span = EndDateTime - now;
			double retSec = span.TotalSeconds;
			
			switch (status) {
			case EventStatus.EventStart:
				if (retSec < 0) {
					return true;
				}
				break;
			case EventStatus.EventEnd:
				if (retSec > 0) {
					return true;
				}
				break;
			default:
				return false;
			}
			return false;
		} catch  {
			return false;
		}
	}

	/// <summary>
	/// イベント日付チェック（開始）
	/// </summary>
	/// <returns></returns>
	public bool CheckEventStart(string targetData)
	{
		return calEventDate(targetData, EventStatus.EventStart);
	}
	
	/// <summary>
	/// イベント日付チェック（終了）
	/// </summary>
	/// <returns></returns>
	public bool CheckEventEnd(string targetData)
	{
		return calEventDate(targetData, EventStatus.EventEnd);
	}
	
	/// <summary>
	/// イベント終了日時計算
	/// </summary>
	/// <returns></returns>
	public string CalDate(string targetData)
	{
		// Returns the "EndEvent" text for null, empty, unparsable or past dates. Otherwise it
		// returns one remaining-time text using the largest non-zero unit.
		if (string.IsNullOrEmpty(targetData) == true) {
			return Singleton<MC_CommonText>.getInstance.Get("EndEvent");
		}
		
		try
		{
			string[] date = targetData.Split('-');
			string time = date[2].ToString();
			string[] hour = time.Split(' ');
			string[] minute = hour[1].Split(':');
			
			// 変換して終了日時と比較する	
			var EndDateTime = new DateTime(
				int.Parse(date[0]),
				int.Parse(date[1]),
				int.Parse(hour[0]),
				int.Parse(minute[0]),
				int.Parse(minute[1]),
				int.Parse(minute[2]));
			
			DateTime now = DateTime.Now;
			TimeSpan span = EndDateTime - now;
			
			// Days win first, so 1 day 5 hours gives LeftDay with "1". With 0 days, 3 hours 20
			// minutes gives LeftHour with "3", and 0 hours 30 minutes gives LeftMinute with "30".
			// With under a minute left, every component is 0 and the "EndEvent" text is returned.
			// A past end gives negative components, which also return "EndEvent".
			int retDay = span.Days;
			if(retDay > 0)
			{
				return Singleton<MC_CommonText>.getInstance.Get("LeftDay",retDay.ToString());
			}
			
			int retHour = span.Hours;
			if(0 < retHour && retHour < 24)
			{
				return Singleton<MC_CommonText>.getInstance.Get("LeftHour",retHour.ToString());
			}
			
			int retMinute = span.Minutes;
			if(0 < retMinute && retMinute <= 59)
			{
				return Singleton<MC_CommonText>.getInstance.Get("LeftMinute",retMinute.ToString());
			}
			
			return Singleton<MC_CommonText>.getInstance.Get("EndEvent");
		} catch {
			return Singleton<MC_CommonText>.getInstance.Get("EndEvent");
		}
	}

	/// <summary>
	/// 同じ日かチェック
	/// </summary>
	/// <returns></returns>
	public bool CheckSameDay(string targetData)
	{
		// Compares only the day-of-month of the parsed value with today's. An unparsable string
		// returns false.
		DateTime targetTime = DateTime.MinValue;
		if (DateTime.TryParse (targetData, out targetTime)) {
			return DateTime.Now.Day - targetTime.Day == 0;
		} else {
			return false;
		}
	}
	
	public void InitializeScene()
	{
		// Only isBackButton is reset here. isSelectButton and isOptionButton keep their values.
		isBackButton = false;

		// The page expects a NavigationBar child containing BackButton and OptionButton children,
		// each with an Image and a Button.
		Transform navigationBarObj = gameObject.transform.FindChild("NavigationBar");
		GameObject goNavigationBar = navigationBarObj.gameObject;

		AssetBundle ull;
		Sprite us;

		// NavigationBar Background
		ull = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);
		// The navigation sprites come from the "uiparts" bundle. When a sprite is not found, the
		// image keeps its current sprite.
		us = ull.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Background"));
		if (us != null) {
			goNavigationBar.GetComponent<Image>().sprite = us;
		}
				
		// NavigationBar BackButton
		Transform backButtonTransform = navigationBarObj.FindChild("BackButton");
		GameObject backButtonObj = backButtonTransform.gameObject;

		ull = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);
		us = ull.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Button_Back"));
		if (us != null) {
			backButtonObj.GetComponent<Image>().sprite = us;
		}
		UnityAction backButtonOnclickEvent = delegate () { OnBackButtonClick(); };
		backButtonObj.GetComponent<Button>().onClick.AddListener(backButtonOnclickEvent);

		// NavigationBar OptionButton
		Transform optionButtonTransform = navigationBarObj.FindChild("OptionButton");
		GameObject optionButtonObj = optionButtonTransform.gameObject;

		ull = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);
		us = ull.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Button"));
		if (us != null) {
			optionButtonObj.GetComponent<Image>().sprite = us;
		}
		UnityAction optionButtonOnclickEvent = delegate () { OnQuestOptionButtonClick(); };
		optionButtonObj.GetComponent<Button>().onClick.AddListener(optionButtonOnclickEvent);
		// The option button label names the mode it switches to: "NormalQuest" while event quests
		// are shown, and "EventQuest" otherwise.
		if (UserSelectQuestInfo.QuestType == E_QUEST_TYPES.EventQuest) {
			optionButtonObj.transform.FindChild("Text").gameObject.GetComponent<Text>().text =  Singleton<MC_CommonText>.getInstance.Get("NormalQuest");
			//ユーザ楽曲情報からイベントクエスト情報を取得する
			List<U_EVENT_DETAIL> uEventList = Singleton<MC_LocalData>.getInstance.loadData<U_EVENT_DETAIL>(null, MC_LocalData.E_CONDITION.AND);
			if (uEventList != null && uEventList.Count == 0) {

			}
			// A null or empty user event list is allowed, and createEventAreaData then marks every
			// event as New.
			createEventAreaData(uEventList);
		} else {
			optionButtonObj.transform.FindChild("Text").gameObject.GetComponent<Text>().text =  Singleton<MC_CommonText>.getInstance.Get("EventQuest");
			//ユーザ楽曲情報からクエスト情報を取得する
			List<U_QUEST> uQuestList = Singleton<MC_LocalData>.getInstance.loadData<U_QUEST>(null, MC_LocalData.E_CONDITION.AND);
			// In normal mode at least one U_QUEST row is needed, because createAreaData reads the
			// first row's AREA_ID.
			if (uQuestList == null || uQuestList.Count == 0) {
				_createErrorDialog((int)E_QUEST_AREA_SELECT_ERROR_CODE.GetUserQuestError);
				return;
			}

			//エリア情報作成
			createAreaData(uQuestList);
		}
			
		// This point is reached even when createAreaData or createEventAreaData stopped at an
		// error dialog. DRAW then proceeds to the limit check with that dialog open.
		isInit = true;
		ePhase = PageBase.E_PHASE.DRAW;
	}

	/// <summary>
	/// The area node's delegate has already stored the music path and file in UserSelectQuestInfo
	/// before this runs. isSelectButton is not cleared in this class, so only the first click on
	/// this page instance starts the transition.
	/// </summary>
	public void OnClickAreaImage()
	{
		if (isSelectButton == false)
		{
			isSelectButton = true;
			
			string bgmAssetPath = UserSelectQuestInfo.SelectMusicAssetPath.ToLower();
			string bgmAssetFileName = UserSelectQuestInfo.SelectMusicAssetFileName.ToLower();
			
			// The clip is unloaded by the lower-cased file name read from UserSelectQuestInfo.
			Singleton<AudioMng>.getInstance.unloadAudioClip(bgmAssetFileName, false);
			
			//取得遷移処理
			Home home = GetComponentInParent<Home>();
			// Marks the next transition as a quest-BGM change on Home before the page leaves.
			home.isQuestBGM	= true;		// クエストBGM遷移
			home.playSe_Button(true);	// 決定音
			StartCoroutine(WaitSyncBGM(bgmAssetPath, bgmAssetFileName));
		}
	}
	
	/// <summary>
	/// Shows the connect icon, stops the BGM with a 0.4 argument, waits one frame, and then starts
	/// ACT_OUT. The HIDE phase later sends Home to QUEST_STAGE_SELECT.
	/// </summary>
	IEnumerator WaitSyncBGM(string sBgmAssetPath, string sBgmAssetFileName)
	{
		Singleton<MC_IconConnect>.getInstance.draw();
		Singleton<AudioMng>.getInstance.stopBGM(0.4f);			// 0.4F遅いかも
		
		yield return null;
		
		ePhase = PageBase.E_PHASE.ACT_OUT;
	}
	
	public void OnBackButtonClick() 
	{
		// The isBackButton flag blocks repeated clicks, and HIDE later reads it to open MY_PAGE.
		if (isBackButton == false)
		{
			isBackButton = true;
			Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty);
			
			ePhase = PageBase.E_PHASE.ACT_OUT;
		}
	}

	public void OnQuestOptionButtonClick()
	{
		// This is gated on isBackButton rather than isOptionButton, so it is ignored once a back
		// click has started leaving.
		if (isBackButton == false)
		{
			isOptionButton = true;
			Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty);
			// Destroys the generated area nodes under ScrollView/ScrollContent before QuestType is
			// flipped. The HIDE phase then reloads this page type, which builds the other list.
			var scrollViewObj = gameObject.transform.FindChild(AreaScrollViewObjectName + "/" + AreaTableObjectName).gameObject;

			foreach (Transform n in scrollViewObj.gameObject.transform) {
				if(n.gameObject == scrollViewObj)
				{
					continue;
				}
				else{
					Destroy(n.gameObject);
				}
			}
			
			if(UserSelectQuestInfo.QuestType == E_QUEST_TYPES.NormalQuest)
			{
				UserSelectQuestInfo.QuestType = E_QUEST_TYPES.EventQuest;
			}
			else{
				UserSelectQuestInfo.QuestType = E_QUEST_TYPES.NormalQuest;
			}
			ePhase = PageBase.E_PHASE.ACT_OUT;
			
			isBackButton = false;
		}
	}

	/// <summary>
	/// Starts leaving the page without setting any button flag, so HIDE opens no page.
	/// </summary>
	public void SetActOut()
	{
		ePhase = PageBase.E_PHASE.ACT_OUT;
	}

    public IEnumerator SetReloadButton()
    {
		// A setting value of "0" disables the reload panel, and any other value enables it.
		// isReloadButton then decides the ShowEventQuest offset and whether setScrollView shows
		// the panels.
		isReloadButton = Singleton<MC_CommonSetting>.getInstance.Get("AREA_RELOAD_LIST_ENABLED").Equals("0") ? false : true;
		//リロードパネル
		if (reloadPanelObj != null) {
			Transform buttonTransform = reloadPanelObj.transform.FindChild("Button");
			if (buttonTransform != null){
			}
			buttonTransform = null;
		}
		yield return null;
    }

	/// <summary>
	/// 曲の情報を表示.
	/// </summary>
	/// <param name="mMusic">M music.</param>
	public void SetMusicDetail(M_MUSIC mMusic)
	{
		// mMusic.URL must not be null, because IndexOf is called on it.
		Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty);
		
		string url = mMusic.URL;
		string anchortag = string.Empty;
		if (url.IndexOf("http://") > -1 || url.IndexOf("https://") > -1)
		{
			anchortag = "<color=#"+ UrlColor + ">Website...</color>";
		}
		//作詞・作曲の情報ダイアログを表示する
		var musicDetailData = new Dictionary<string, string> ();
		musicDetailData.Add("url", url);
		musicDetailData.Add (MC_WindowMng.KEY_TITLE, mMusic.MUSIC_NAME);
		// The "MusicDetail" text is filled with composer, songwriter, the anchor (possibly empty)
		// and comment, in that order.
		musicDetailData.Add (MC_WindowMng.KEY_MESSAGE, Singleton<MC_CommonText>.getInstance.Get("MusicDetail",mMusic.COMPOSER, mMusic.SONGWRITER, anchortag, mMusic.COMMENT));
		musicDetailData.Add (MC_WindowMng.KEY_C_BTN, Singleton<MC_CommonText>.getInstance.Get(CloseButtonLabel));
		// Loads "Win_MusicDetail" from Graphics/Common/Prefab/. Its button is handled by
		// onWindowClick, which closes the window.
		Singleton<MC_WindowMng>.getInstance.addLoadPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, "Win_MusicDetail", "Graphics/Common/Prefab/", musicDetailData, onWindowClick, null, null, null);
	}
	
	/// <summary>
	/// "banner" is the bundle downloaded during CONNECTING and holds the area images. "uiparts"
	/// holds the navigation and area-zone sprites.
	/// </summary>
	const string BannerAssetPath = "banner";
	const string UIAssetPath = "uiparts";
	const string UIAssetPath02 = "uiparts02";
	const string EventMusicAssetPath = "_Music";
	public void ViewSelectEventArea(AreaInfo[] areaInfoDatas, Action areaImageOnClickEvent)
	{
		// A null list leaves existing nodes alone, but a missing ScrollView or ScrollContent also
		// returns before anything is cleared.
		if (areaInfoDatas == null) {
			return;
		}
		
		AssetBundle assetBundle = null;
		Sprite sprite = null;
		
		GameObject tmpAreaObj = (GameObject)Resources.Load(AreaPrefabsPath);
		Transform scrollView = gameObject.transform.FindChild(AreaScrollViewObjectName);
		if (scrollView == null) {
			return;
		}
		Transform areaTable = scrollView.gameObject.transform.FindChild(AreaTableObjectName); 
		if (areaTable == null) {
			return;
		}
		
		// 前登録されているエリアを削除する
		ClearEventObjects();
		// The array has one slot per event, but filtered events `continue` before instantiation,
		// so their slots stay null. setQuestActive skips null slots.
		eventObjects = new GameObject[areaInfoDatas.Length];
		//AreaInfo構造体の配列の個数分エリアを生成する.
		for (int areaObjectIndex = 0; areaObjectIndex < areaInfoDatas.Length; areaObjectIndex++) 
		{
			//取得したUI用イベントのタイプを参照して表示するイベントを制限.
			switch (areaInfoDatas[areaObjectIndex].TypeOfEvent) {
			case (int)E_EVENT_QUEST_TYPE.Daily:
				if (GetDayOfWeek() != areaInfoDatas[areaObjectIndex].DayOfWeek || !CheckEventEnd (areaInfoDatas [areaObjectIndex].EventEnd)) {
					continue;
				}
				break;
			case (int)E_EVENT_QUEST_TYPE.PrivateQuest:
			case (int)E_EVENT_QUEST_TYPE.MeetQuest:
			case (int)E_EVENT_QUEST_TYPE.ClearQuest:
			case (int)E_EVENT_QUEST_TYPE.ExtraQuest:
			case (int)E_EVENT_QUEST_TYPE.RaidQuest:
				if (!CheckEventStart (areaInfoDatas [areaObjectIndex].EventStart) || !CheckEventEnd (areaInfoDatas [areaObjectIndex].EventEnd)) {
					continue;
				}
				break;
			default:
				break;
			}
 
			
			//エリア画像を生成
			eventObjects[areaObjectIndex] = Instantiate(tmpAreaObj);
			// Node names are "Event_" plus the event id, for example "Event_12".
			eventObjects[areaObjectIndex].name = PreEventName + areaInfoDatas[areaObjectIndex].AreaId;
			eventObjects[areaObjectIndex].transform.SetParent(areaTable.transform);
			eventObjects[areaObjectIndex].transform.localScale = new Vector3(1,1,1);

			int areaId = areaInfoDatas[areaObjectIndex].AreaId;
			// areaId, cnt and the other locals are copied each iteration because the for-loop
			// variable is shared by all closures. Without the copy, every delegate would see the
			// final index.
			int cnt = areaObjectIndex;
			
			CharacterType[] areaCharacterTypes = areaInfoDatas[areaObjectIndex].AreaCharacterTypes;
			string musicAssetPath = new string(areaInfoDatas[areaObjectIndex].AreaMusicPath.ToCharArray());
			// The selected BGM file name is the area file name plus "_" and NoteCount, so a file X
			// with NoteCount 5 becomes "X_5". Event types other than ClearQuest always use "_0".
			string musicAssetFileName = new string((areaInfoDatas[areaObjectIndex].AreaMusicFileName + "_" + areaInfoDatas[areaObjectIndex].NoteCount).ToCharArray());

			if (eventObjects[areaObjectIndex] != null)
			{
				//エリア画像
				assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(BannerAssetPath);
				sprite = assetBundle.LoadAsset<Sprite>(areaInfoDatas[areaObjectIndex].AreaImageFileName + ".png");
				
				if (sprite != null) {
					eventObjects[areaObjectIndex].GetComponent<Image>().sprite = sprite;
				}
				
				// Only a different area replaces the stored selection. The old clone in
				// MC_GameMaster is destroyed, and an inactive copy of the clicked node is stored
				// together with its characters and music. Clicking the already selected area keeps
				// them unchanged and goes straight to OnClickAreaImage.
				UnityAction areaOnClickEvent = delegate() {
					
					if (UserSelectQuestInfo.SelectAreaId != areaId) {
						//前登録されているエリアを削除する
						if (Singleton<MC_GameMaster>.getInstance.goSelectAreaObject != null) {
							Destroy(Singleton<MC_GameMaster>.getInstance.goSelectAreaObject);
							Singleton<MC_GameMaster>.getInstance.goSelectAreaObject = null;
						}
						UserSelectQuestInfo.SelectAreaId = areaId;
						UserSelectQuestInfo.AreaCharacterTypes = areaCharacterTypes;
						
						Singleton<MC_GameMaster>.getInstance.goSelectAreaObject = Instantiate(eventObjects[cnt]);
						Singleton<MC_GameMaster>.getInstance.goSelectAreaObject.SetActive(false);
						
						UserSelectQuestInfo.SelectMusicAssetPath = musicAssetPath;
						UserSelectQuestInfo.SelectMusicAssetFileName = musicAssetFileName;
					}
					
					//処理
					OnClickAreaImage();
				};
				eventObjects[areaObjectIndex].GetComponent<Button>().onClick.AddListener(areaOnClickEvent);
			}
			
			//楽曲詳細ボタン
			Transform musicDetailButtonTransform = eventObjects[areaObjectIndex].transform.FindChild(MusicDetailButtonObjectName);
			if (musicDetailButtonTransform != null) {
				assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);
				sprite = assetBundle.LoadAsset<Sprite>(ResourceName.MusicDetailButton + ".png");
				if (sprite != null) {
					musicDetailButtonTransform.GetComponent<Image>().sprite = sprite;
				}
				
				//楽曲情報取得
				var _cM_Music = areaInfoDatas[areaObjectIndex].MasterMusicData;
				
				UnityAction musicDetailButtonClickEvent = delegate() {
					//SE再生
					SetMusicDetail(_cM_Music);
				};
				musicDetailButtonTransform.GetComponent<Button>().onClick.AddListener(musicDetailButtonClickEvent);
			}
			
			// Event nodes do not use the area-number zone, so it is hidden.
			Transform areaZoneTransform = eventObjects[areaObjectIndex].transform.FindChild(AreaZoneObjectName);
			if (areaZoneTransform != null) {
				areaZoneTransform.gameObject.SetActive(false);
			}
			
			//残り時間
			Transform remainTimeTransform = eventObjects[areaObjectIndex].transform.FindChild(RemainTimeObjectName);
			if (remainTimeTransform != null) {
				remainTimeTransform.gameObject.SetActive(true);				

				Text remainTimeText = remainTimeTransform.transform.FindChild("Text").GetComponent<Text>();
				if (remainTimeText != null) {
					// Shows the remaining time to EventEnd as formatted by CalDate.
					remainTimeText.text = CalDate(areaInfoDatas[areaObjectIndex].EventEnd);
				}
			}
			
			//キャラクターアイコン
			setCharacterIcon( eventObjects[areaObjectIndex] ,areaInfoDatas[areaObjectIndex] );
			
			
			//イベント期間内かどうかで制御する.
			if (CheckEventEnd(areaInfoDatas[areaObjectIndex].EventEnd) == false) {
				//エリア.
				eventObjects[areaObjectIndex].GetComponent<Button>().enabled = false;
			}
		}

		//イベントクエストを表示する.
		ShowEventQuest();
	}
	


	/// <summary>
	/// エリアを表示する.
	/// </summary>
	/// <param name="areaInfoDatas">Area info datas.</param>
	/// <param name="areaImageOnClickEvent">Area image on click event.</param>
	public void ViewSelectArea(AreaInfo[] areaInfoDatas, Action areaImageOnClickEvent)
	{
		if (areaInfoDatas == null) {
			return;
		}

		AssetBundle assetBundle = null;
		Sprite sprite = null;

		// The prefab is loaded once per call and instantiated for every area node.
		GameObject tmpAreaObj = (GameObject)Resources.Load(AreaPrefabsPath);

		Transform scrollView = gameObject.transform.FindChild(AreaScrollViewObjectName);
		if (scrollView == null) {
			return;
		}
		Transform areaTable = scrollView.Find(AreaTableObjectName);
		if (areaTable == null) {
			return;
		}
		
		// 前登録されているエリアを削除する
		ClearAreaObjects();
		// Unlike the event list, every slot here gets a node, because no area is filtered out.
		areaObjects = new GameObject[areaInfoDatas.Length];
		//AreaInfo構造体の配列の個数分エリアを生成する.
		for (int areaObjectIndex = 0; areaObjectIndex < areaInfoDatas.Length; areaObjectIndex++) 
		{
			//エリア画像を生成
			areaObjects[areaObjectIndex] = Instantiate(tmpAreaObj);
			// Node names are "Area_" plus the area number, for example "Area_3".
			areaObjects[areaObjectIndex].name = PreAreaName + areaInfoDatas[areaObjectIndex].AreaId;
			areaObjects[areaObjectIndex].transform.SetParent(areaTable.transform);
			areaObjects[areaObjectIndex].transform.localScale = new Vector3(1,1,1);

			int areaId = areaInfoDatas[areaObjectIndex].AreaId;
			int cnt = areaObjectIndex;

			CharacterType[] areaCharacterTypes = areaInfoDatas[areaObjectIndex].AreaCharacterTypes;
			string musicAssetPath = new string(areaInfoDatas[areaObjectIndex].AreaMusicPath.ToCharArray());
			string musicAssetFileName = new string((areaInfoDatas[areaObjectIndex].AreaMusicFileName + "_" + areaInfoDatas[areaObjectIndex].NoteCount).ToCharArray());

			if (areaObjects[areaObjectIndex] != null)
			{

				//エリア画像
				assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(BannerAssetPath);
				sprite = assetBundle.LoadAsset<Sprite>(areaInfoDatas[areaObjectIndex].AreaImageFileName + ".png");

				if (sprite != null) {
					areaObjects[areaObjectIndex].GetComponent<Image>().sprite = sprite;
				}

				UnityAction areaOnClickEvent = delegate() {

					// Same selection rule as the event delegate: only a different area replaces
					// the stored clone and music.
					if (UserSelectQuestInfo.SelectAreaId != areaId) {
						//前登録されているエリアを削除する
						if (Singleton<MC_GameMaster>.getInstance.goSelectAreaObject != null) {
							Destroy(Singleton<MC_GameMaster>.getInstance.goSelectAreaObject);
							Singleton<MC_GameMaster>.getInstance.goSelectAreaObject = null;
						}
						UserSelectQuestInfo.SelectAreaId = areaId;
						UserSelectQuestInfo.AreaCharacterTypes = areaCharacterTypes;
						
						Singleton<MC_GameMaster>.getInstance.goSelectAreaObject = Instantiate(areaObjects[cnt]);
						Singleton<MC_GameMaster>.getInstance.goSelectAreaObject.SetActive(false);
						
						UserSelectQuestInfo.SelectMusicAssetPath = musicAssetPath;
						UserSelectQuestInfo.SelectMusicAssetFileName = musicAssetFileName;
					}

					//処理
					OnClickAreaImage();
				};
				areaObjects[areaObjectIndex].GetComponent<Button>().onClick.AddListener(areaOnClickEvent);
			}

			//楽曲詳細ボタン
			Transform musicDetailButtonTransform = areaObjects[areaObjectIndex].transform.FindChild(MusicDetailButtonObjectName);

			if (musicDetailButtonTransform != null) {
				assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);
				sprite = assetBundle.LoadAsset<Sprite>(ResourceName.MusicDetailButton + ".png");
				if (sprite != null) {
					musicDetailButtonTransform.GetComponent<Image>().sprite = sprite;
				}

				//楽曲情報取得
				var _cM_Music = areaInfoDatas[areaObjectIndex].MasterMusicData;

				UnityAction musicDetailButtonClickEvent = delegate() {
					//SE再生
					SetMusicDetail(_cM_Music);
				};
				musicDetailButtonTransform.GetComponent<Button>().onClick.AddListener(musicDetailButtonClickEvent);
			}

			Transform areaZoneTransform = areaObjects[areaObjectIndex].transform.FindChild(AreaZoneObjectName);
			if (areaZoneTransform != null) {
				assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);
				sprite = assetBundle.LoadAsset<Sprite>(ResourceName.AreaZoneBackground + ".png");
				if (sprite != null) {
					areaZoneTransform.GetComponent<Image>().sprite = sprite;
				}

				//ラベル
				Transform labelTransform = areaZoneTransform.transform.FindChild(AreaLabelObjectName);
				if (labelTransform != null) {
					// AreaLabelText is used as a text key for MC_CommonText, not as an object
					// name.
					labelTransform.gameObject.transform.FindChild("Text").GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get(AreaLabelText);
				}

				//エリアID
				Transform areaIdTransform = areaZoneTransform.transform.FindChild(AreaIdObjectName);
				if (areaIdTransform != null) {
					areaIdTransform.gameObject.transform.FindChild("Text").GetComponent<Text>().text = areaInfoDatas[areaObjectIndex].AreaId.ToString();
				}

				//クリア状況
				Transform areaStatusTransform = areaZoneTransform.Find(AreaStatusObjectName);
				if (areaStatusTransform != null) {
					// Clear takes precedence over New, so a cleared area shows the clear mark even
					// when it was never challenged.
					if (areaInfoDatas[areaObjectIndex].IsClear == true) {
						assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);
						sprite = assetBundle.LoadAsset<Sprite>(ResourceName.QuestSelectClearMark + ".png");
						if (sprite != null) {
							areaStatusTransform.GetComponent<Image>().sprite = sprite;
						}
					} else if (areaInfoDatas[areaObjectIndex].IsNew == true) {
						assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);
						sprite = assetBundle.LoadAsset<Sprite>(ResourceName.QuestSelectNewMark + ".png");
						if (sprite != null) {
							areaStatusTransform.GetComponent<Image>().sprite = sprite;
						}
					} else {
						areaStatusTransform.gameObject.SetActive(false);
					}
					areaStatusTransform.gameObject.SetActive(false);
				}

				//ノーツ
				Transform noteParentTransform = areaZoneTransform.transform.FindChild(NoteParentObjectName);
				if (noteParentTransform != null) {
					int noteCount;
					// Note1 through NoteCount get the enabled sprite, then following Note children
					// get the disabled sprite until a missing one ends the loop. With NoteCount 3
					// and children Note1 to Note5, notes 1 to 3 are enabled, 4 and 5 are disabled,
					// and the loop stops at Note6. A NoteCount of 0 disables every note.
					for (noteCount = NoteStartNum; noteCount <= areaInfoDatas[areaObjectIndex].NoteCount; noteCount++) {
						Transform noteTransform = noteParentTransform.gameObject.transform.FindChild(NoteObjectName + noteCount);
						if (noteTransform != null) {
							assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);
							sprite = assetBundle.LoadAsset<Sprite>(ResourceName.NoteEnableIcon + ".png");
							if (sprite != null) {
								noteTransform.GetComponent<Image>().sprite = sprite;
							}
						}
					}
					while(true) {
						Transform noteTransform = noteParentTransform.gameObject.transform.FindChild(NoteObjectName + noteCount);
						if(noteTransform == null) {
							break;
						}
						assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIAssetPath);
						sprite = assetBundle.LoadAsset<Sprite>(ResourceName.NoteDisableIcon + ".png");
						if (sprite != null) {
							noteTransform.GetComponent<Image>().sprite = sprite;
						}
						noteCount++;
					}
				}
			} 
			
			//残り時間
			Transform remainTimeTransform = areaObjects[areaObjectIndex].transform.FindChild(RemainTimeObjectName);

			if (remainTimeTransform != null) {
				// Normal areas have no end time, so the remaining-time object is hidden.
				remainTimeTransform.gameObject.SetActive(false);
			}
				
			//キャラクターアイコン
			Transform characterParentTransform = areaObjects[areaObjectIndex].transform.FindChild(CharacterParentObjectName);

			if (characterParentTransform != null) {
				int charCount = 0;
				if (areaInfoDatas[areaObjectIndex].AreaCharacterTypes != null) {
					for(;charCount< areaInfoDatas[areaObjectIndex].AreaCharacterTypes.Length ;charCount++)
					{
						Transform characterImgObj = characterParentTransform.gameObject.transform.FindChild(CharacterObjectName + (AreaStartNum + charCount).ToString());

						if(characterImgObj != null)
						{
							// Icons for the six known character types are left as they are, and an
							// icon for any other value is hidden. The loop below then hides icons
							// beyond the listed count, unlike setCharacterIcon, which hides all of
							// them.
							switch(areaInfoDatas[areaObjectIndex].AreaCharacterTypes[charCount])
							{
							case CharacterType.Miku:
								break;
							case CharacterType.Len:
								break;
							case CharacterType.Meiko:
								break;
							case CharacterType.Luka:
								break;
							case CharacterType.Kaito:
								break;
							case CharacterType.Rin:
								break;
							default:
								characterImgObj.gameObject.SetActive(false);
								break;
							}
						}
					}
				}
				//余分なキャラクターアイコンは無効にする.
				Transform addHomeNaviViewObj = null;
				while((addHomeNaviViewObj = characterParentTransform.gameObject.transform.FindChild(CharacterObjectName+ (AreaStartNum + charCount).ToString())) != null)
				{
					addHomeNaviViewObj.gameObject.SetActive(false);
					charCount++;
				}
			}
		}

		//クエストを表示する.
		ShowQuest();
	}
	
	/// <summary>
	/// 生成したエリアを削除する.
	/// </summary>
	public void ClearAreaObjects() {
		// The array is nulled after destroying its nodes, so a second call does nothing.
		if (areaObjects != null) {
			for (int i = 0; i < areaObjects.Length; i++) {
				Destroy(areaObjects[i]);
				areaObjects[i] = null;
			}
			areaObjects = null;
		}
	}

	/// <summary>
	/// 生成したイベントエリアを削除する.
	/// </summary>
	public void ClearEventObjects() {
		// Same teardown for event nodes. Slots left null by filtering are passed to Destroy as
		// null.
		if (eventObjects != null) {
			for (int i = 0; i < eventObjects.Length; i++) {
				Destroy(eventObjects[i]);
				eventObjects[i] = null;
			}
			eventObjects = null;
		}
	}

	/// <summary>
	/// クエストを表示する.
	/// </summary>
	public void ShowQuest() {
		// Shows the normal area nodes and hides any event nodes. Both views exist only when both
		// lists were built during this page's life.
		setScrollView(false, -162.0f);
		setQuestActive(true, false);
	}

	/// <summary>
	/// イベントクエストを表示する.
	/// </summary>
	public void ShowEventQuest() {
		// A vertical offset of -218 is passed when the reload panel is enabled, and -162
		// otherwise.
		if (isReloadButton == false) {
			setScrollView(true, -162.0f);
		} else {
			setScrollView(true, -218.0f);
		}
		setQuestActive(false, true);
	}

    /// <summary>
    /// set Area Button Interactable
    /// </summary>
    /// <param name="enabled"></param>
    public void SetAreaButtonEnable(bool enabled)
    {
    }

    /// <summary>
    /// scrollViewにオフセットをつける.
    /// </summary>
    /// <param name="enabled">If set to <c>true</c> enabled.</param>
	/// <param name="fromToTopSize">対象オブジェクトのサイズ調整用オフセット</param>
	void setScrollView(bool enabled, float fromToTopSize) {
		Transform scorllViewTransform = gameObject.transform.FindChild(AreaScrollViewObjectName);
		if (scorllViewTransform != null) {
		}

		// リロードパネルの表示切替
		if (isReloadButton == false) {
			if (reloadPanelObj != null) {
				reloadPanelObj.SetActive(false);
			}
			if (webPanelObj != null) {
				webPanelObj.SetActive(false);
			}
			
			return;
		}

		if (reloadPanelObj != null) {
		}

		// Webパネルの表示切替
		if (webPanelObj != null) {
			string webStartDate = Singleton<MC_CommonSetting>.getInstance.Get("RAID_HISTORY_WEB_START_DATE");
			string webEndDate = Singleton<MC_CommonSetting>.getInstance.Get("RAID_HISTORY_WEB_END_DATE");
			string webUrl = Singleton<MC_CommonSetting>.getInstance.Get("RAID_HISTORY_WEB_URL");
			if (!string.IsNullOrEmpty(webUrl)) {
			}
			// The web panel is hidden first. It is then shown only when `enabled` is true and the
			// current time lies after RAID_HISTORY_WEB_START_DATE and before
			// RAID_HISTORY_WEB_END_DATE. An empty or unparsable date keeps it hidden.
			webPanelObj.SetActive(false);
			if (CheckEventStart(webStartDate) && CheckEventEnd(webEndDate)) {
				webPanelObj.SetActive(enabled);
			}
		}
	}	

	/// <summary>
	/// 各教室のアクティブ処理を行う.
	/// </summary>
	/// <param name="normalStatus">If set to <c>true</c> normal status.</param>
	/// <param name="eventStatus">If set to <c>true</c> event status.</param>
	void setQuestActive(bool normalStatus, bool eventStatus) {
		// Null entries are skipped, including event slots left empty by date filtering.
		if (areaObjects != null) {
			foreach (var areaObj in areaObjects) {
				if (areaObj != null) {
					areaObj.SetActive(normalStatus);
				}
			}
		}
		
		if (eventObjects != null) {
			foreach (var areaObj in eventObjects) {
				if (areaObj != null) {
					areaObj.SetActive(eventStatus);
				}
			}
		}
	}
	
	// バナー取得.
	private void _onGetAssetBundleBanner( string sKey, AssetBundle assetBundle )
	{
		// A null bundle leaves the sub-phase at WAIT, so the page stays in CONNECTING with the
		// connect icon shown.
		if( null == assetBundle ) { 
			return;
		}
		
		eSubPhaseDataDL = E_SUB_PHASE_DATADL.END;
	}

    #region Event Alert
    public void onWindowClick(GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType)
    {
        // Windows are told apart by their object name. The music window just closes, and the error
        // window closes and returns to the title scene.
        switch (go.name)
        {
        case "Win_MusicDetail":
            Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty);
            Singleton<MC_WindowMng>.getInstance.closeWindow(0);
            break;
        case "Win_Error":
            Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty);
            Singleton<MC_WindowMng>.getInstance.closeWindow(0);
            Singleton<MC_GameMain>.getInstance.changeScene(MC_GameMain.E_SCENE.TITLE); 
            break;	
			
        }
    }
    #endregion
	
	/// <summary>
	/// データローダ 筐体情報
	/// </summary>
	enum E_SUB_PHASE_DATADL
	{
		/// <summary>
		/// WAIT is 0 but is not the starting state. Start sets SETUP explicitly, and WAIT means the
		/// banner request is in flight.
		/// </summary>
		WAIT=0,		// 待機.
		SETUP,		// セットアップ.
		END,			// 終了.
	}

	#region resource
	/// <summary>
	/// Base names of sprites in the "uiparts" bundle, with ".png" appended when loaded.
	/// </summary>
	struct ResourceName
	{
		public const string MusicDetailButton	 = "QuestSelect_Button_MusicInformation";					//楽曲詳細ボタンICON
		public const string AreaZoneBackground 	= "QuestSelect_AreaNumber_Background";					//エリア説明背景
		public const string QuestSelectNewMark   = "QuestSelect_Text_New";								//クリア状況New!!
		public const string QuestSelectClearMark  = "QuestSelect_Text_Clear";							//クリア状況Clear!!
		public const string NoteEnableIcon	 	= "QuestSelect_Note_Enable";								// ノーツ有効
		public const string NoteDisableIcon 		= "QuestSelect_Note_Disable";							// ノーツ無効
		public const string MikuIcon 				= "_UI_Header_AvatarIcon_Miku";							// ミクIcon
		public const string KaitoIcon 			= "_UI_Header_AvatarIcon_Kaito";							// カイトIcon
		public const string LenIcon 				= "_UI_Header_AvatarIcon_Len";							// レンIcon
		public const string LukaIcon 				= "_UI_Header_AvatarIcon_Luka";							// ルカIcon
		public const string MeikoIcon 			= "_UI_Header_AvatarIcon_Meiko";							// メイコIcon
		public const string RinIcon 				= "_UI_Header_AvatarIcon_Rin";								// リンIcon
		//
		public const string ReloadPanel = "ReloadPanel";
		public const string WebPanel = "WebPanel";
		public const string ButtonListSize = "Button_ListSize";
		public const string ButtonListSize2 = "Button_ListSize2";	//2.2.0仕様でネックがチャレンジ数UP後の表示位置

		public const string EnemyNameBackground = "";
		public const string EnemyHpBackground = "";
		public const string FirstUserNameBackground = "";
	};

	private const string ReloadPanel = "ReloadPanel";
	private const string WebPanel = "WebPanel";
	/// <summary>
	/// Resources path of the node prefab used for both normal and event areas.
	/// </summary>
	private const string AreaPrefabsPath = "Graphics/Home/Prefab/QuestAreaNode";	//エリアプレハブのパス

	/// <summary>
	/// First numeric suffix of the "Note" children, as in Note1.
	/// </summary>
	private const int NoteStartNum = 1;									//ノーツ生成開始値
	private const int CharacterStartNum = 1;							//キャラクター生成開始値
	/// <summary>
	/// Area nodes live at ScrollView/ScrollContent. OnQuestOptionButtonClick joins these two names
	/// with '/' to reach the same object.
	/// </summary>
	private const string AreaScrollViewObjectName = "ScrollView";		//エリア一覧スクロールビューのオブジェクト名
	private const string AreaTableObjectName = "ScrollContent";		//エリア一覧テーブルのオブジェクト名
	private const string PreAreaName = "Area_";							//エリア一覧スクロールビュー内のオブジェクト名接頭子
	private const string PreEventName = "Event_";							//エリア一覧スクロールビュー内のオブジェクト名接頭子
	/// <summary>
	/// Despite its comment, this is a text key passed to MC_CommonText.Get for the area label.
	/// </summary>
	private const string AreaLabelText = "AreaName";					//ラベルのオブジェクト名
	private const string MusicDetailButtonObjectName = "MusicDetailBtn";//楽曲詳細ボタンのオブジェクト名
	private const string AreaZoneObjectName = "AreaZone";				//エリア説明のオブジェクト名

	private const string RemainTimeObjectName = "RemainTime";			//イベント開催中オブジェクト名

	private const string AreaLabelObjectName = "AreaLabel";				//エリアラベルオブジェクト名
	private const string AreaIdObjectName = "AreaId";					//エリアIdオブジェクト名
	private const string AreaStatusObjectName = "Status";				//クリア状況オブジェクト名

	private const string NoteParentObjectName = "Notes";				//ノーツ親オブジェクト名
	private const string NoteObjectName = "Note";						//ノーツオブジェクト名

	private const string CharacterParentObjectName = "Characters";		//キャラクター親オブジェクト名
	/// <summary>
	/// Combined with AreaStartNum + index to give "Character1", "Character2" and so on.
	/// </summary>
	private const string CharacterObjectName = "Character";				//キャラクターオブジェクト名

	private const string EnemyHPTextObjectName = "HP";					//敵HP_Text
	private const string EnemyNameTextObjectName = "EnemyName";			//敵名Text
	private const string FirstUserNameTextObjectName = "FirstUserName";	//１番に倒したユーザ名Text
	
	//Path
	static string CloseButtonLabel = "Close";
	/// <summary>
	/// Text key for the error window's message.
	/// </summary>
	static string NoQuestDataMessage = "Message_NoQuestData";//クエスト情報なしダイアログ本文

	#endregion
}
