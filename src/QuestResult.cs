/*
 * Runs the quest result screen as a per-frame state machine: Update dispatches on ePhase, and each
 * handler sets the next phase itself. LOAD requests the UI, quest, material and dropped-item
 * bundles. SETUP waits for those requests, builds the panels, buttons and item icons, then
 * releases the bundles. After the fade-in, RESULT runs its own sub-phase chain: it fills the EXP
 * gauge once per level gained, reveals the drops one per second, shows character-release
 * navigation, a new-area window and any queued special dialogs, and then waits on the OK button.
 * From there the OK button leads to the tutorial name entry or to the friend panel, whose retry
 * button chains prepare API, start API and a coroutine that changes the scene. Shared state is
 * changed as it goes: cUStatus.LV is raised during the animation, and listReleaseCharaId and the
 * game master's dialog list are consumed from the front.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//--------------------------------------------------------------------------------------------
/**
 *
 */
//--------------------------------------------------------------------------------------------
public class QuestResult : SceneBase
{
	/// <summary>
	/// Captions for the bottom button. It starts as SKIP and switches to OK once the level and item
	/// animations are done or skipped. BUTTON_TEXT_OK is also used as a lookup key into
	/// MC_CommonText for the name-change windows.
	/// </summary>
	const string						BUTTON_TEXT_OK		                = "OK";
    const string                        BUTTON_TEXT_SKIP                    = "SKIP";

    /// <summary>
    /// Length in seconds of one EXP gauge pass. fRatio = elapsed / MOVE_TIME, and Mathf.Lerp clamps
    /// its t to 0..1, so the gauge holds at its end value once a pass runs past one second.
    /// </summary>
    const float                         MOVE_TIME                           = 1.0f;

	/// <summary>
	/// Grid step for dropped items, laid out five per row from POS_ITEM_FIRST. Item index 7 gives
	/// column 7 % 5 = 2 and row 7 / 5 = 1, so x = -250 + 125 * 2 = 0 and y = 130 - 165 = -35.
	/// </summary>
	const float							OFSSET_ITEM_X						= 125f;
	const float							OFSSET_ITEM_Y						= -165f;

	//	メインフェイズ
	private enum E_PHASE
	{
		/// <summary>
		/// Main phases, advanced in order LOAD, SETUP, FRAME_WAIT, FADE_IN, RESULT; then either
		/// FADE_OUT straight away or FADE_TUTORIAL and TUTORIAL before FADE_OUT. Update has no case
		/// for MAX.
		/// </summary>
		LOAD = 0,
		SETUP,
		FRAME_WAIT,
		FADE_IN,
		RESULT,
		FADE_OUT,
		FADE_TUTORIAL,
		TUTORIAL,
		MAX,
	};

	//	リザルトフェイズ
	private enum E_SUB_RESULT_PHASE
	{
		/// <summary>
		/// Result sub-phases. _checkReleaseChara compares them with "&lt;", so the declared order
		/// matters: moving RELEASE_CHARA relative to GET_CARD or the later values changes which
		/// calls return early.
		/// </summary>
		SETUP = 0,
		LV_UP,
		GET_CARD,
		RELEASE_CHARA,
		RELEASE_AREA,
		SP_WINDOW,
		RESULT_WAIT,
		FRIEND_REQUEST,
	};

	//	チュートリアルフェイズ
	private enum E_SUB_TUTORIAL_PHASE
	{
		/// <summary>
		/// Tutorial steps. _updateTutorial moves one step forward on a frame where no navigation is
		/// loading and no tips or window are drawn.
		/// </summary>
		START_TALK = 0,
		INPUT_NAME,
		END_TALK,
	};

	//	フレンドリクエストフェイズ
	private enum E_SUB_FRIEND_PHASE
	{
		LV_UP = 0,
		GET_CARD,
		RESULT_WAIT,
		FRIEND_REQUEST,
	};
	
	//	レイアウト
	private Vector3 						POS_ITEM_FIRST						= new Vector3(-250, 130, 0);

	//	ゲットアイテム
	private class	GetItem
	{
		/// <summary>
		/// goItem is an empty parent made per drop. The flash effect and the ItemGet prefab, with
		/// its Icon and Item children, are parented under it, so positioning goItem moves both.
		/// </summary>
		public	GameObject					goItem;
		public	GameObject					goBubbleFlash;
        public	GameObject					goGetItem;
        /// <summary>
        /// 0 = idle after setup, 1 = opened and waiting for a start time, 2 = timing the swap from
        /// icon to item image.
        /// </summary>
        public int                          eState;
        public float                        fStartTime;

        /// <summary>
        /// Puts the item in its unrevealed look: icon shown, item image and flash hidden. It is
        /// called once per item right after creation in SETUP.
        /// </summary>
        public void setup()
        {
            goGetItem.transform.FindChild("Icon").gameObject.SetActive(true);
            goGetItem.transform.FindChild("Item").gameObject.SetActive(false);
            goBubbleFlash.SetActive(false);

            eState = 0;
        }

        /// <summary>
        /// Starts the reveal. It turns the flash on and plays each ParticleSystem that
        /// actAllGameObject visits under it. State 1 makes the next update() stamp the start time.
        /// </summary>
        public void open ()
		{
            goGetItem.transform.FindChild("Icon").gameObject.SetActive(true);
            goGetItem.transform.FindChild("Item").gameObject.SetActive(false);
            goBubbleFlash.SetActive(true);
            MC_Master.actAllGameObject(goBubbleFlash, (go) => { if (go.GetComponent<ParticleSystem>()) { go.GetComponent<ParticleSystem>().Play(); } },true);
            eState = 1;
        }

        /// <summary>
        /// Called every frame in GET_CARD for all items, whether opened or not. Items still in
        /// state 0 do nothing. The first call after open() records Time.time, and once more than
        /// 0.9 s has passed the Icon child is hidden and the Item child shown. Example: stamped at
        /// t = 4.00, the swap happens on the first frame after t = 4.90.
        /// </summary>
        public void update ()
        {
            switch(eState)
            {
                case 1:
                    fStartTime                  = Time.time;
                    eState                      = 2;
                    break;
                case 2:
                    float   fTime               = Time.time - fStartTime;
                    if (0.9f < fTime)
                    {
                        eState                  = 2;
                        goGetItem.transform.FindChild("Icon").gameObject.SetActive(false);
                        goGetItem.transform.FindChild("Item").gameObject.SetActive(true);
                    }
                    break;
            }
           
        }

        /// <summary>
        /// Jumps straight to the revealed look without the flash. The OK button uses it during
        /// GET_CARD, including on items that were never opened.
        /// </summary>
        public void skip()
        {
            goGetItem.transform.FindChild("Icon").gameObject.SetActive(false);
            goGetItem.transform.FindChild("Item").gameObject.SetActive(true);
        }
	};

	//	メンバ変数
	private	E_PHASE							ePhase;
	/// <summary>
	/// Current sub-phase inside RESULT. It is reset to SETUP in _updateFadeIn before RESULT starts.
	/// </summary>
	private	E_SUB_RESULT_PHASE				eSubResultPhase;
	private	E_SUB_FRIEND_PHASE				eSubFriendPhase;
    private E_SUB_TUTORIAL_PHASE            eSubTutorialPhase;
    
    /// <summary>
    /// Panels found by path in SETUP. FRAME_WAIT shows the result panel and hides the friend panel;
    /// the OK handler later swaps them.
    /// </summary>
    private GameObject						goQuestResult;
    private GameObject						goFriendRequest;
    private GameObject                      goTutorialFilter;

    /// <summary>
    /// Stays null when the quest dropped nothing, which is why LV_UP and the OK handler test for
    /// null before Count.
    /// </summary>
    private	List<GetItem>					listGetItem;
	
	/// <summary>
	/// These hold the Text objects created on the buttons, not the buttons.
	/// goQuestButton.transform.parent is used to reach the retry button itself.
	/// </summary>
	private	GameObject						goOkButton;
	private	GameObject						goQuestButton;
	private	GameObject						goLvUPTelop;

	/// <summary>
	/// Player status as stored before the results. Its LV is raised step by step while the gauge
	/// animates, and _drawStatusValue sets it to the post-quest level.
	/// </summary>
	private U_STATUS						cUStatus;
    /// <summary>
    /// Pre-quest quest record. Its AREA_ID is compared with the post-quest record to decide whether
    /// the new-area window appears.
    /// </summary>
    private U_QUEST                         cUQuest;

	/// <summary>
	/// Level-up passes shown so far, and the number needed: post-quest LV minus pre-quest LV.
	/// </summary>
	private	int								nLvUpCount;
	private	int								nLvUpCountMax;

	/// <summary>
	/// Post-quest EXP and the EXP bounds of the post-quest level. They give the gauge's final
	/// fraction.
	/// </summary>
	private	float							fAfterBeginExp;
	private	float							fAfterExp;
	private	float							fAfterEndExp;
	private	float							fMoveStartTime;
	/// <summary>
	/// Gauge scale range, as fractions of the level's span, for the pass currently animating.
	/// </summary>
	private	float							fExpStart;
	private	float							fExpEnd;

	/// <summary>
	/// Distinct CHARACTER_IDs taken from the user's avatars. One is removed per navigation shown in
	/// the RELEASE_CHARA step.
	/// </summary>
	private	List<int>						listReleaseCharaId;
	/// <summary>
	/// Index of the next dropped item to open in GET_CARD.
	/// </summary>
	private	int								nOpenGetItemCount;

	private	GameObject						goFriendList;

	/// <summary>
	/// Name last entered in the name window (emptied on an NG-word reply), and the error text shown
	/// when the input window is reopened.
	/// </summary>
	private string                          sUserName;
	private string                          sErrorMess;

	//	ApiReq用ローカルデータ
	private L_TEMP_PREPARE					cL_TempPrepare;

	//---------------------------------------------------------------------------
	/**
	 *	@brief	Awake処理
	 */
	//---------------------------------------------------------------------------
	void Awake()
	{
		// Base-class setup runs first. The phase is set to LOAD last, so the first Update issues
		// the asset requests.
		setup();
		
		//	シーン変更
		MC_Master.setSceneNum(MC_Master.E_SCENE_NUM.QUEST_RESULT);

		ePhase							= E_PHASE.LOAD;
	}
	
	//---------------------------------------------------------------------------
	/**
	 *	@brief	Start処理
	 */
	//---------------------------------------------------------------------------
	void Start()
	{
	}

	//---------------------------------------------------------------------------
	/**
	 *	@brief	破棄呼び出し
	 */
	//---------------------------------------------------------------------------
	void OnDestroy()
	{
	}

	//---------------------------------------------------------------------------
	/**
	 *	@brief	Update処理
	 */
	//---------------------------------------------------------------------------
	void Update()
	{
		// Each handler decides the next ePhase itself, so this switch only routes one frame to one
		// handler.
		switch(ePhase)
		{
			case E_PHASE.LOAD:
				_updateLoad();
				break;

			case E_PHASE.SETUP:
				_updateSetup();
				break;

			case E_PHASE.FRAME_WAIT:
				_updateFrameWait();
				break;

			case E_PHASE.FADE_IN:
				_updateFadeIn();
				break;

			case E_PHASE.RESULT:
				_updateResult();
				break;

			case E_PHASE.FADE_OUT:
				_updateFadeOut();
				break;

            case E_PHASE.FADE_TUTORIAL:
                _updateFadeTutorial();
                break;

            case E_PHASE.TUTORIAL:
                _updateTutorial();
                break;
        }
    }
        
        //---------------------------------------------------------------------------
    /**
        *	@brief	ロード
        */
        //---------------------------------------------------------------------------
    void _updateLoad ()
	{
        {
            // Each request is registered under "GetAssetBundleAPI_" plus the bundle name and sent
            // at once. Bundle names are looked up lowercased in dicM_AssetBundleList2, and an
            // absent key throws KeyNotFoundException.
            M_ASSET_BUNDLE_LIST_2       cM_AssetBundleList2         = null;
            GetAssetBundleAPI           cApi                        = null;

            // The uiparts, uiparts02 and quest bundles are requested on every run. The quest
            // bundle supplies the level-up prefab and the quest sprite sheet used in SETUP.
            string                      sAssetName                  = "uiparts";
            cM_AssetBundleList2                                     = Singleton<MC_GameData>.getInstance.dicM_AssetBundleList2[sAssetName.ToLower()];
            cApi                                                    = new GetAssetBundleAPI(cM_AssetBundleList2, _onGetAssetBundleAPI);
            Singleton<MC_ApiAssetMng>.getInstance.createApi("GetAssetBundleAPI_" + cM_AssetBundleList2.ASSET_BUNDLE_NAME, cApi);
            Singleton<MC_ApiAssetMng>.getInstance.request("GetAssetBundleAPI_" + cM_AssetBundleList2.ASSET_BUNDLE_NAME);

            sAssetName                                              = "uiparts02";
            cM_AssetBundleList2                                     = Singleton<MC_GameData>.getInstance.dicM_AssetBundleList2[sAssetName.ToLower()];
            cApi                                                    = new GetAssetBundleAPI(cM_AssetBundleList2, _onGetAssetBundleAPI);
            Singleton<MC_ApiAssetMng>.getInstance.createApi("GetAssetBundleAPI_" + cM_AssetBundleList2.ASSET_BUNDLE_NAME, cApi);
            Singleton<MC_ApiAssetMng>.getInstance.request("GetAssetBundleAPI_" + cM_AssetBundleList2.ASSET_BUNDLE_NAME);

            sAssetName                                              = "quest";
            cM_AssetBundleList2                                     = Singleton<MC_GameData>.getInstance.dicM_AssetBundleList2[sAssetName.ToLower()];
            cApi                                                    = new GetAssetBundleAPI(cM_AssetBundleList2, _onGetAssetBundleAPI);
            Singleton<MC_ApiAssetMng>.getInstance.createApi("GetAssetBundleAPI_" + cM_AssetBundleList2.ASSET_BUNDLE_NAME, cApi);
            Singleton<MC_ApiAssetMng>.getInstance.request("GetAssetBundleAPI_" + cM_AssetBundleList2.ASSET_BUNDLE_NAME);

            //	素材
            if (Singleton<MC_GameMaster>.getInstance.cUserEventQuestResultItem != null && 0 < Singleton<MC_GameMaster>.getInstance.cUserEventQuestResultItem.Count)
            {
                // The material sprite sheet is only needed when there are drops, so its bundle is
                // requested only inside this check.
                sAssetName                                          = "material";
                cM_AssetBundleList2                                 = Singleton<MC_GameData>.getInstance.dicM_AssetBundleList2[sAssetName.ToLower()];
                cApi                                                = new GetAssetBundleAPI(cM_AssetBundleList2, _onGetAssetBundleAPI);
                Singleton<MC_ApiAssetMng>.getInstance.createApi("GetAssetBundleAPI_" + cM_AssetBundleList2.ASSET_BUNDLE_NAME, cApi);
                Singleton<MC_ApiAssetMng>.getInstance.request("GetAssetBundleAPI_" + cM_AssetBundleList2.ASSET_BUNDLE_NAME);

                // Requests a bundle for each dropped card or costume, since those sprites come
                // from their own bundles and not from a shared sheet.
                for (int ii = 0; ii < Singleton<MC_GameMaster>.getInstance.cUserEventQuestResultItem.Count; ii++)
                {
                    //	コスチューム
                    if (MC_QuestDef.E_ITEM.AVATAR == (MC_QuestDef.E_ITEM)Singleton<MC_GameMaster>.getInstance.cUserEventQuestResultItem[ii].ITEM_TYPE)
                    {
                        // This changes ITEM_ASSET_PATH in place on the shared result list. The
                        // bundle lookup below, SETUP's LoadAsset and the unload loop then all use
                        // the "_s" path for costumes.
                        Singleton<MC_GameMaster>.getInstance.cUserEventQuestResultItem[ii].ITEM_ASSET_PATH += "_s";
                    }

                    //	キャラ or コスチューム
                    if ((int)MC_QuestDef.E_ITEM.CARD != Singleton<MC_GameMaster>.getInstance.cUserEventQuestResultItem[ii].ITEM_TYPE &&
                        (int)MC_QuestDef.E_ITEM.AVATAR != Singleton<MC_GameMaster>.getInstance.cUserEventQuestResultItem[ii].ITEM_TYPE)
                    {
                        // Coin and material drops use sprites from the quest and material sheets
                        // and need no bundle of their own.
                        continue;
                    }

                    sAssetName                                      = Singleton<MC_GameMaster>.getInstance.cUserEventQuestResultItem[ii].ITEM_ASSET_PATH;
                    cM_AssetBundleList2                             = Singleton<MC_GameData>.getInstance.dicM_AssetBundleList2[sAssetName.ToLower()];

                    // A request already registered under this key is not made again. This covers
                    // repeated drops of the same card or costume within one result list.
                    if (Singleton<MC_ApiAssetMng>.getInstance.isContainsKey("GetAssetBundleAPI_" + sAssetName))
                    {
                        Debug.Log("Connected AssetList_____" + sAssetName);
                        continue;
                    }

                    cApi                                            = new GetAssetBundleAPI(cM_AssetBundleList2, _onGetAssetBundleAPI);
                    Singleton<MC_ApiAssetMng>.getInstance.createApi("GetAssetBundleAPI_" + cM_AssetBundleList2.ASSET_BUNDLE_NAME, cApi);
                    Singleton<MC_ApiAssetMng>.getInstance.request("GetAssetBundleAPI_" + cM_AssetBundleList2.ASSET_BUNDLE_NAME);
                }
            }
        }

        // The BGM clip is loaded here and started at the end of SETUP.
        Singleton<AudioMng>.getInstance.loadAudioClip("BGM_ROOTERS", "Sound/", AudioMng.E_LOAD_TYPE.GAME);

        // Moves on at once. SETUP then polls until the requests made above have finished.
        ePhase							= E_PHASE.SETUP;
	}
        
        //---------------------------------------------------------------------------
    /**
        *	@brief	セットアップ
        */
        //---------------------------------------------------------------------------
    void _updateSetup ()
	{
        //	API接続中なら待機
        if (Singleton<MC_ApiAssetMng>.getInstance.isConnect())
        {
            // Everything below loads from the requested bundles, so SETUP returns each frame while
            // the asset manager still reports a connection.
            return;
        }

        GameObject				goButton;
        GameObject				goButton2;
		// Font for both button captions.
		Font					cFont   				    = SingletonMono<ResourceMng>.getInstance.load<Font>("Font", "Font/FOT-SeuratProN-B") as Font;

		//	ステータス取得
		cUStatus											= Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>(null, MC_LocalData.E_CONDITION.AND)[0];
		
        //  Quest Result Panel.
		goQuestResult										= GameObject.Find("UI_Canvas/QuestResult");
        
		// Both loads take element 0. An empty result would throw here, so a stored status and a
		// stored quest record are required.
		cUQuest												= Singleton<MC_LocalData>.getInstance.loadData<U_QUEST>(null, MC_LocalData.E_CONDITION.AND)[0];
		
        //	タイトル
		goQuestResult.transform.FindChild("QuestInfo/Title/QuestTitle").GetComponent<Text>().text = Singleton<MC_GameMaster>.getInstance.sUserEventQuestStageName;
        
        //	非再生時
        if (0 == Singleton<MC_Config>.getInstance.nEventFlag)
        {
            //	ノートイベント再生
            if (0 < Singleton<MC_GameMaster>.getInstance.nUserEventQuestGetNoteLv)
            {
                // Only when nEventFlag is 0 and at least one note level was earned. NoteLv1 to
                // NoteLvN get the "on" sprite; for example, 3 earned levels light NoteLv1, NoteLv2
                // and NoteLv3.
                Singleton<GX_Sprite>.getInstance.add("Quest_AcquireNote_On",			SingletonMono<ResourceMng>.getInstance.load<Sprite>("Quest_AcquireNote_On",			"Graphics/Result/Texture/Quest_AcquireNote_On") as Sprite,	GX_Sprite.E_LOAD_TYPE.GAME);
                
                for(int ii = 0; ii < Singleton<MC_GameMaster>.getInstance.nUserEventQuestGetNoteLv; ii++)
                {
                    goQuestResult.transform.FindChild("QuestInfo/Info/Note/NoteLv" + (ii+1)).GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("Quest_AcquireNote_On", string.Empty);
                }

                // The temporary resource and sprite entry are released once the images have been
                // assigned.
                SingletonMono<ResourceMng>.getInstance.unload("Quest_AcquireNote_On");
                Singleton<GX_Sprite>.getInstance.unload("Quest_AcquireNote_On", false);
            }
        }else
        {
            //	ノートを獲得できない
            goQuestResult.transform.FindChild("QuestInfo/Info/Note").gameObject.SetActive(false);
        }

        //	情報
        goQuestResult.transform.FindChild("QuestInfo/Info/Acquisition/GP/Value").GetComponent<Text>().text    = Singleton<MC_GameMaster>.getInstance.nUserEventQuestGetGp   .ToString();
		// Gains are shown as plain integers from the game master's result fields.
		goQuestResult.transform.FindChild("QuestInfo/Info/Acquisition/YELL/Value").GetComponent<Text>().text  = Singleton<MC_GameMaster>.getInstance.nUserEventQuestGetYell .ToString();
		goQuestResult.transform.FindChild("QuestInfo/Info/Acquisition/EXP/Value").GetComponent<Text>().text   = Singleton<MC_GameMaster>.getInstance.nUserEventQuestGetExp  .ToString();

		goQuestResult.transform.FindChild("QuestInfo/Info/PlayerStatus/EXP_Bar/Lv/Value").GetComponent<Text>().text			= cUStatus.LV.ToString();
		// Remaining EXP to the next level, taken from the post-quest status. Example: END_EXP
		// 1200, EXP 1050 shows 150. It stays hidden until _drawStatusValue enables it at the end
		// of the gauge animation.
		goQuestResult.transform.FindChild("QuestInfo/Info/NextLv/Value").GetComponent<Text>().text 				    = (Singleton<MC_GameMaster>.getInstance.cUserEventQuestUStatus.END_EXP - Singleton<MC_GameMaster>.getInstance.cUserEventQuestUStatus.EXP).ToString();
		goQuestResult.transform.FindChild("QuestInfo/Info/NextLv/Value").gameObject.SetActive(false);

		//	レベルアップ演出
        goLvUPTelop                                         = Instantiate(Singleton<AssetBundleMng>.getInstance.getAssetBundle("quest").LoadAsset("Levelup")) as GameObject;
        // The level-up telop is built from the quest bundle before that bundle is unloaded below.
        // It is parented under Telop and kept inactive until a level is gained.
        goLvUPTelop.transform.SetParent(goQuestResult       .transform.FindChild("Telop"));
        goLvUPTelop.transform.localScale                    = Vector3.one;
        goLvUPTelop.SetActive(false);
        // Every object in the telop is moved to the FG_UI layer, and its renderers are put on the
        // TELOP sorting layer, so the effect draws above the result UI.
        MC_Master.actAllGameObject(goLvUPTelop, (GameObject go) => { go.layer = (int)MC_Def.E_DEFAULT_LAYER.FG_UI;
            if (go.GetComponent<Renderer>())
            {
                go.GetComponent<Renderer>().sortingLayerName = "TELOP";
            }
            if (null != go.GetComponent<ParticleSystem>())
            {
                go.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = "TELOP";
            }
            if (null != go.GetComponent<SpriteRenderer>())
            {
                go.GetComponent<SpriteRenderer>().sortingLayerName = "TELOP";
            };
        },true);
        
		// The level-up sound is loaded ahead of time so playSe in LV_UP and _drawStatusValue can
		// play it.
		Singleton<MC_Sound>.getInstance.loadAudioClip_notUnload(MC_QuestDef.SE_NAME[(int)MC_BattleDef.E_SE.V_BAT_LV_UP]);

		//	カードゲット演出準備
		if(Singleton<MC_GameMaster>.getInstance.cUserEventQuestResultItem != null && 0 < Singleton<MC_GameMaster>.getInstance.cUserEventQuestResultItem.Count)
		{
			// Created only when there are drops; otherwise listGetItem stays null and the GET_CARD
			// step is skipped.
			listGetItem										= new List<GetItem>();

            //	イベント画像
            Singleton<GX_Sprite>.getInstance.add("MC_SP_Quest",	Singleton<AssetBundleMng>.getInstance.getAssetBundle("quest").     LoadAssetWithSubAssets <Sprite>("MC_SP_Quest"),     GX_Sprite.E_LOAD_TYPE.GAME);
            // Sprite sheets for drop icons and material images. They are registered before the
            // loop that reads from them.
            Singleton<GX_Sprite>.getInstance.add("Material",	Singleton<AssetBundleMng>.getInstance.getAssetBundle("material").  LoadAssetWithSubAssets <Sprite>("MC_SP_Materallcon"),  GX_Sprite.E_LOAD_TYPE.GAME);            
            
            // List order is reveal order: GET_CARD opens listGetItem[0] first.
            for(int ii = 0; ii < Singleton<MC_GameMaster>.getInstance.cUserEventQuestResultItem.Count; ii++)
			{
				string						sIconName							= Singleton<MC_GameMaster>.getInstance.cUserEventQuestResultItem[ii].ICON_ASSET_NAME;
				string						sItemName							= Singleton<MC_GameMaster>.getInstance.cUserEventQuestResultItem[ii].ITEM_ASSET_NAME;
				string						sItemPath							= Singleton<MC_GameMaster>.getInstance.cUserEventQuestResultItem[ii].ITEM_ASSET_PATH;
                
                GetItem						cGetItem							= new GetItem();
                // The parent is created without a parent of its own and is attached to
                // DropItem/Item below, after both children have been added.
                cGetItem    .goItem				                                = GX_ugUtility.createGo("item_" + ii, null);
                // Flash effect prefab. setup() hides it until open().
                cGetItem.goBubbleFlash			                                = (GameObject)Instantiate(SingletonMono<ResourceMng>.getInstance.load("BubbleFlash", "Graphics/Result/Prefab/Effect_ItemGet"));
                cGetItem.goBubbleFlash.transform.SetParent(cGetItem.goItem.transform);
                
                cGetItem.goGetItem				                                = (GameObject)Instantiate(SingletonMono<ResourceMng>.getInstance.load("ItemGet", "Graphics/Result/Prefab/ItemGet"));
                cGetItem.goGetItem.transform.SetParent(cGetItem.goItem.transform);
                
                // Scale is reset to one after reparenting under the canvas.
                cGetItem.goItem.transform.SetParent(goQuestResult.transform.FindChild("DropItem/Item"));
                cGetItem.goItem.transform.localScale			                = Vector3.one;

                //  Icon
                cGetItem.goGetItem.transform.FindChild("Icon").GetComponent<Image>().sprite        = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Quest", sIconName + ".png");

                // Drop types not listed in the switch leave cSprite null, so the Item image gets
                // no sprite.
                Sprite                      cSprite                             = null;
                switch ((MC_QuestDef.E_ITEM)Singleton<MC_GameMaster>.getInstance.cUserEventQuestResultItem[ii].ITEM_TYPE)
                {
                    //  みくコイン
                    case MC_QuestDef.E_ITEM.MIKUCOIN:           cSprite                                 = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Quest", "QuestItem_MikuCoin.png");    break;
                    //  キャラ
                    case MC_QuestDef.E_ITEM.CARD:               cSprite                                 = Singleton<AssetBundleMng>.getInstance.getAssetBundle(sItemPath.ToLower()).LoadAsset<Sprite>(string.Format("{0}.png", sItemName));           break;
                    //  素材
                    case MC_QuestDef.E_ITEM.MATERIAL:           cSprite                                 = Singleton<GX_Sprite>.getInstance.getSprite("Material", Singleton<MC_GameMaster>.getInstance.cUserEventQuestResultItem[ii].ITEM_ASSET_NAME+".png");break;
                    //  コスチューム
                    case MC_QuestDef.E_ITEM.AVATAR:		        cSprite                                 = Singleton<AssetBundleMng>.getInstance.getAssetBundle(sItemPath.ToLower()).LoadAsset<Sprite>(string.Format("{0}.png", sItemName));           break;
                }

                //	画像切り替え
                cGetItem.goGetItem.transform.FindChild("Item").GetComponent<Image>().sprite = cSprite;

                //	気持ち程度にアイテム画像サイズをあわした
                if ((int)MC_QuestDef.E_ITEM.CARD != Singleton<MC_GameMaster>.getInstance.cUserEventQuestResultItem[ii].ITEM_TYPE &&
                    (int)MC_QuestDef.E_ITEM.AVATAR != Singleton<MC_GameMaster>.getInstance.cUserEventQuestResultItem[ii].ITEM_TYPE)
                {
                    // Coin and material sprites are resized to their native size; card and costume
                    // images keep the prefab's size.
                    cGetItem.goGetItem.transform.FindChild("Item").GetComponent<Image>().SetNativeSize();
                }

                //  init
                cGetItem.setup();

                //	カードを配置
                cGetItem.goItem.transform.localPosition	= new Vector3(POS_ITEM_FIRST.x + OFSSET_ITEM_X * (ii % 5), POS_ITEM_FIRST.y + OFSSET_ITEM_Y * (ii / 5), 0);

                // Position was set just above from the index, five per row (see OFSSET_ITEM_X).
                listGetItem.Add(cGetItem);
            }
        }
        
		// Removes duplicates from avatar character IDs while keeping first-seen order. IDs 3, 3, 7
		// give [3, 7], so each character's navigation is shown once.
		listReleaseCharaId									= new List<int>();
		for(int ii = 0; ii < Singleton<MC_GameData>.getInstance.listL_UserAvatar.Count; ii++)
		{
			if(!listReleaseCharaId.Contains(Singleton<MC_GameData>.getInstance.listL_UserAvatar[ii].CHARACTER_ID))
			{
				listReleaseCharaId.Add(Singleton<MC_GameData>.getInstance.listL_UserAvatar[ii].CHARACTER_ID);
			}
		}

        //  Friend Result Panel
        goFriendRequest										= GameObject.Find("UI_Canvas/FriendRequest");
        
        //  リクエストモード
        Singleton<MC_GameMaster>.getInstance.TargetMode     = FriendMode.QuestClear;
        //  生成
        goFriendList                                        = Instantiate(SingletonMono<ResourceMng>.getInstance.load("FriendList", "Graphics/Result/Prefab/FriendList")) as GameObject;
        // The friend list is parented under the friend request panel, which stays hidden until the
        // OK button is pressed in RESULT_WAIT.
        goFriendList.                                       transform.SetParent(goFriendRequest.transform);
        goFriendList.                                       transform.localScale        = Vector3.one;
        
        // The FriendList component's entries come from the MC_Friend component on the same
        // instantiated object.
        goFriendList.GetComponent<FriendList>().listFriend  = goFriendList.GetComponent<MC_Friend>().GetQuestClearFriend(4);
        
        string sMessage;
        // The message format depends on whether any friends were returned. Both formats get the
        // same yell point value.
        if (0 < goFriendList.GetComponent<FriendList>().listFriend.Count)
        {
            sMessage                                        = string.Format(Singleton<MC_CommonText>     .getInstance.Get("Message_QuestResult_YellPoint_WithFriend"), Singleton<MC_GameMaster>.getInstance.nUserEventQuestYellPoint);
        }
        else
        {
            sMessage                                        = string.Format(Singleton<MC_CommonText>     .getInstance.Get("Message_QuestResult_YellPoint"), Singleton<MC_GameMaster>.getInstance.nUserEventQuestYellPoint);
        }
        
        // Placed in the friend panel's Info/Text.
        goFriendRequest.transform.FindChild("Info/Text").GetComponent<Text>().text      = sMessage;

        //	チュートリアル用フィルター
        goTutorialFilter                                    = transform.FindChild("UI_Canvas/Tutorial/Filter").gameObject;
        // The tutorial filter starts hidden and inactive. The OK button starts its fade-in
        // animation only when the tutorial flag is 0.
        goTutorialFilter.GetComponent<MC_DrawStyle>()		.hide();
        goTutorialFilter.GetComponent<Canvas>()				.sortingLayerName = "FG";
        goTutorialFilter.SetActive(false);

        //	ボタン等
        goButton                                            = GX_ugUtility.createButton_none ("OkButton", GameObject.Find("UI_Canvas"), Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Common", "_UI_Dialog_S_Button_No.png"), _onClick);
        // OK button at the bottom centre. Its caption starts as SKIP because the gauge and item
        // animations are still running when RESULT starts.
        goButton.transform.localPosition					= new Vector3(0, -440, 0);
        // goOkButton is the Text child, so later caption changes go through its Text component.
        goOkButton											= GX_ugUtility.createText("Text", goButton, cFont, BUTTON_TEXT_SKIP, 32, new Color(1f, 0.584313f, 0f), FontStyle.Normal, 0.5f, TextAnchor.MiddleCenter, null, true);
		goOkButton.AddComponent<Outline>();
		goOkButton.GetComponent<Outline>().effectColor		= new Color(0f, 0.196078f, 0.392156f);
		goOkButton.GetComponent<Outline>().effectDistance	= new Vector2(2f, 2f);
		GX_ugUtility            .addContentSizeFitter(goOkButton, ContentSizeFitter.FitMode.PreferredSize, ContentSizeFitter.FitMode.PreferredSize);
        
        // Retry button, to the right of OK. It stays hidden until the friend request step decides
        // whether a retry is possible.
        goButton2                                           = GX_ugUtility.createButton_none("QuestButton", GameObject.Find("UI_Canvas"), Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Common", "_UI_Dialog_S_Button_No.png"), _onQuestClick);
        goButton2                                           . transform.localPosition = new Vector3(200, -440, 0);
        goQuestButton                                       = GX_ugUtility.createText("Text", goButton2, cFont, "もう１回", 32, new Color(1f, 0.584313f, 0f), FontStyle.Normal, 0.5f, TextAnchor.MiddleCenter, null, true);
        goQuestButton.AddComponent<Outline>();
        goQuestButton.GetComponent<Outline>().effectColor = new Color(0f, 0.196078f, 0.392156f);
        goQuestButton.GetComponent<Outline>().effectDistance = new Vector2(2f, 2f);
        GX_ugUtility.addContentSizeFitter(goQuestButton, ContentSizeFitter.FitMode.PreferredSize, ContentSizeFitter.FitMode.PreferredSize);

        // Hidden here. The OK handler's stamina, card and costume checks set its final visibility.
        goButton2.SetActive(false);

        //	リソース解放等
        SingletonMono<ResourceMng>.getInstance              .unload("FriendList");

        // Unloaded only after every LoadAsset and LoadAssetWithSubAssets call in this method, so
        // any new load from these bundles must be placed above these lines.
        Singleton<AssetBundleMng>.getInstance.unload("quest", false, false);
        Singleton<AssetBundleMng>.getInstance.unload("material", false, false);

        // Unloads the path of every drop, including coins and materials, using the same lowercased
        // (and, for costumes, "_s") path that LOAD set.
        if (Singleton<MC_GameMaster>.getInstance.cUserEventQuestResultItem != null)
        {
            for(int ii=0;ii<Singleton<MC_GameMaster>.getInstance.cUserEventQuestResultItem.Count;ii++)
            {
                Singleton<AssetBundleMng>.getInstance.unload(Singleton<MC_GameMaster>.getInstance.cUserEventQuestResultItem[ii].ITEM_ASSET_PATH.ToLower(), false, false);
            }
        }

        //	BGM
        Singleton<MC_Sound>.getInstance.loadPlayBGM("BGM_ROOTERS", string.Empty, MC_Def.DEFAULT_FADE_TIME);

        // The next frame shows the panel and starts the fade.
        ePhase											= E_PHASE.FRAME_WAIT;
	}
        
        //---------------------------------------------------------------------------
    /**
        *	@brief	フレーム待ち
        */
        //------------------------------------------------------------------------
    void _updateFrameWait ()
	{
		// Runs for one frame: sets the panel visibility and starts the fade-in, which
		// _updateFadeIn then waits on.
		goQuestResult.SetActive(true);
		goFriendRequest.SetActive(false);

        //	フェードイン開始
        Singleton<MC_Loading>.getInstance.startFadeIn();
		
        ePhase											= E_PHASE.FADE_IN;
	}
        
        //---------------------------------------------------------------------------
    /**
        *	@brief	フェードイン中
        */
        //---------------------------------------------------------------------------
    void _updateFadeIn ()
	{
		//	ロード完了待ち
		if (Singleton<MC_Loading>.getInstance.isFade())
		{
			// Waits until MC_Loading reports that the fade has ended.
			return;
		}

        // The sub-phase is reset before entering RESULT, so its SETUP step computes the gauge
        // values on the first RESULT frame.
        eSubResultPhase									= E_SUB_RESULT_PHASE.SETUP;
		ePhase											= E_PHASE.RESULT;
	}
        
        //---------------------------------------------------------------------------
    /**
        *	@brief	セットアップ
        */
        //---------------------------------------------------------------------------
    void _updateResult ()
	{
        //  ウインドウ描画中なら操作不能
        if (Singleton<MC_TipsMng>.getInstance.isDraw() ||
            Singleton<MC_WindowMng>.getInstance.isDrawWindow() ||
            Singleton<MC_IconConnect>.getInstance.isDraw())
		{
			// While tips, a window or the icon-connect overlay is drawn, the whole sub-phase
			// chain, including the telop check, is paused.
			return;
		}

        //	レベルアップ演出終了
        if (goLvUPTelop.activeInHierarchy && !goLvUPTelop.transform.FindChild("Font").GetComponent<Animation>().isPlaying)
		{
			// Runs every RESULT frame, whatever the sub-phase: the telop hides itself once its
			// Font animation stops playing.
			goLvUPTelop.SetActive(false);
		}

		switch(eSubResultPhase)
		{
			case E_SUB_RESULT_PHASE.SETUP:
				// Runs on one frame only. It gathers the before and after values and starts the
				// first gauge pass.
				nOpenGetItemCount										= 0;

				// Example: level 5 before and level 7 after gives 2 level-up passes after the
				// first fill.
				nLvUpCountMax											= Singleton<MC_GameMaster>.getInstance.cUserEventQuestUStatus.LV - cUStatus.LV;

				fAfterExp												= Singleton<MC_GameMaster>.getInstance.cUserEventQuestUStatus.EXP;
				fAfterBeginExp											= Singleton<MC_GameMaster>.getInstance.cUserEventQuestUStatus.BEGIN_EXP;
				fAfterEndExp											= Singleton<MC_GameMaster>.getInstance.cUserEventQuestUStatus.END_EXP;

				nLvUpCount												= 0;

				fMoveStartTime											= Time.time;

				// Fraction of the old level already filled. EXP 150 within BEGIN 100 and END 300
				// gives 50 / 200 = 0.25.
				fExpStart												= (float)(cUStatus.EXP - cUStatus.BEGIN_EXP) / (float)(cUStatus.END_EXP - cUStatus.BEGIN_EXP);

				// With no level gained, the single pass ends at the new fraction within the same
				// level. Otherwise the first pass fills to 1.0.
				if(0 == nLvUpCountMax)
				{
					fExpEnd												= (fAfterExp - fAfterBeginExp) / (fAfterEndExp - fAfterBeginExp);
				}
				else
				{
					fExpEnd												= 1.0f;
				}

				eSubResultPhase											= E_SUB_RESULT_PHASE.LV_UP;
				break;

			case E_SUB_RESULT_PHASE.LV_UP:
			{
				// Elapsed time since the current pass started, scaled by MOVE_TIME. Lerp clamps
				// values above 1, so the gauge holds at fExpEnd.
				float					fRatio								= (Time.time - fMoveStartTime) / MOVE_TIME; 

				goQuestResult.transform.FindChild("QuestInfo/Info/PlayerStatus/EXP_Bar/Bar/GaugeBack/Gauge").GetComponent<RectTransform>().localScale	= new Vector3(Mathf.Lerp(fExpStart, fExpEnd, fRatio), 1.0f, 1.0f);

				// A pass ends once a full MOVE_TIME has elapsed. The next step is decided then.
				if (MOVE_TIME <= fRatio)
				{
					// All level passes are done. The final level and NextLv are shown, then the
					// item reveal starts, or it goes straight to release checks with the caption
					// set to OK when there are no drops.
					if(nLvUpCountMax <= nLvUpCount)
					{
						_drawStatusValue();
						if (listGetItem == null ||listGetItem.Count == 0)
                        {
                            eSubResultPhase                         = E_SUB_RESULT_PHASE.RELEASE_CHARA;
                            goOkButton.GetComponent<Text>().text    = BUTTON_TEXT_OK;
                        }
						else
						{
                            eSubResultPhase							= E_SUB_RESULT_PHASE.GET_CARD;
                        }
					}
					else
					{
                        // Starts the next pass from an empty gauge. Trace from level 5 to 7:
                        // 0.25→1.0, then 0→1.0, then 0→final fraction, which is three passes with
                        // two sound and telop plays here.
                        nLvUpCount++;

						fExpStart									= 0.0f;

						if(nLvUpCountMax <= nLvUpCount)
						{
							fExpEnd									= (fAfterExp - fAfterBeginExp) / (fAfterEndExp - fAfterBeginExp);
						}
						else
						{
							fExpEnd									= 1.0f;
						}

						MC_BattleMaster.playSe(MC_QuestDef.E_SE.V_QUEST_LV_UP);
						goLvUPTelop.SetActive(true);

						fMoveStartTime								= Time.time;

						// The displayed level goes up by one per pass, so intermediate levels
						// appear before _drawStatusValue sets the final one.
						cUStatus.LV++;
						goQuestResult.transform.FindChild("QuestInfo/Info/PlayerStatus/EXP_Bar/Lv/Value").GetComponent<Text>().text			    = cUStatus.LV.ToString();
						
						//	バブルをクリック時に再取得するため時刻を削除
						PlayerPrefs.DeleteKey("lrecvTime");
						PlayerPrefs.Save();
                    }
				}
			}
				break;
			
			case E_SUB_RESULT_PHASE.GET_CARD:
			{
				// Every item is ticked each frame so opened ones finish their icon-to-item swap. A
				// new item opens each time more than one second has passed since the last open.
				float					fTime								= Time.time - fMoveStartTime;

				for(int ii = 0; ii < listGetItem.Count; ii++)
				{
					listGetItem[ii].update();
				}

				if (1.0f < fTime)
				{
					// With three drops, opens happen at roughly 1 s intervals, and one more second
					// after the third the flow moves on to release checks. After a normal LV_UP
					// end the first open comes on the next frame, because fMoveStartTime is
					// already over a second old; after the OK skip it comes one second later.
					if(listGetItem.Count <= nOpenGetItemCount)
					{
						//	解放演出準備
						_checkReleaseChara();
					}
					else
					{
						fMoveStartTime						= Time.time;
						listGetItem[nOpenGetItemCount].open();
						nOpenGetItemCount++;
                    }
                }
            }
				break;

			case E_SUB_RESULT_PHASE.RELEASE_CHARA:
				// _checkReleaseChara is called each frame in this step. Each call shows navigation
				// for one character and removes it; it moves to the area check once the list is
				// empty.
				_checkReleaseChara();
                break;

			case E_SUB_RESULT_PHASE.RELEASE_AREA:
				//	ウインドウ対応
				if(Singleton<MC_WindowMng>.getInstance.isDrawWindow())
				{
					return;
				}

				//	スペシャルウインドウ表示
				_checkSpWindow();
				break;

			case E_SUB_RESULT_PHASE.SP_WINDOW:
				//	ウインドウ対応
				if(Singleton<MC_WindowMng>.getInstance.isDrawWindow())
				{
					// Each special dialog must be closed before _checkSpWindow shows the next
					// queued one.
					return;
				}

				//	スペシャルウインドウ表示
				_checkSpWindow();
				break;
				
			// Nothing runs per frame here; the OK button's handler moves on from this state.
			case E_SUB_RESULT_PHASE.RESULT_WAIT:
				//	Nothing
				break;

			case E_SUB_RESULT_PHASE.FRIEND_REQUEST:
				//	Nothing
				break;
		}
	}

    //---------------------------------------------------------------------------
    /**
        *	@brief	フェードチュートリアル
        */
        //---------------------------------------------------------------------------
    void _updateFadeTutorial()
    {
        //	チュートリアルフィルター表示中は操作しない
        if (goTutorialFilter.GetComponent<MC_DrawStyle>().isDrawAnim())
        {
            // Waits for the filter's fade-in animation to finish before the tutorial talk starts.
            return;
        }

        // The first tutorial navigation is shown on entry, so START_TALK runs only after it stops
        // loading.
        Singleton<MC_Navigation>.getInstance.drawNavigation("TutorialSecond01", string.Empty);

        eSubTutorialPhase								= E_SUB_TUTORIAL_PHASE.START_TALK;
        ePhase											= E_PHASE.TUTORIAL;
    }
        
        //---------------------------------------------------------------------------
    /**
        *	@brief	チュートリアル
        */
        //---------------------------------------------------------------------------
    void _updateTutorial()
    {
        //	API接続中、会話中は通常通り不可
        if (Singleton<MC_Navigation>.getInstance.isLoading() || 
            Singleton<MC_TipsMng>.getInstance.isDraw() || 
            Singleton<MC_WindowMng>.getInstance.isDrawWindow())
        {
            // These checks also stop the step from advancing while the name window or a name API
            // reply window is open.
            return;
        }

        switch (eSubTutorialPhase)
        {
            case E_SUB_TUTORIAL_PHASE.START_TALK:
                // Opens the name input window. Its button goes to _onNameEntry, which sends the
                // name to the server.
                Singleton<MC_WindowMng>.getInstance.addLoadPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, "Win_NameInput", "Graphics/Common/Prefab/", null, null, null, new MC_WindowMng.OnButtonClick(_onNameEntry), null);
                eSubTutorialPhase						= E_SUB_TUTORIAL_PHASE.INPUT_NAME;
                break;

            case E_SUB_TUTORIAL_PHASE.INPUT_NAME:
                // Reached only once the name window and the success window have closed, because of
                // the check above. The closing navigation is then shown.
                Singleton<MC_Navigation>.getInstance.drawNavigation("TutorialSecondEnd", string.Empty);

                eSubTutorialPhase						= E_SUB_TUTORIAL_PHASE.END_TALK;
                break;

            case E_SUB_TUTORIAL_PHASE.END_TALK:
                // Fades out after the closing talk. _updateFadeOut then changes to the home scene.
                Singleton<MC_Loading>.getInstance.startFadeOut();
                ePhase									= E_PHASE.FADE_OUT;
                break;
        }
    }
        
        //---------------------------------------------------------------------------
    /**
        *	@brief	フェードアウト
        */
        //---------------------------------------------------------------------------
    void _updateFadeOut ()
	{
		//	フェードアウト待ち
		if (Singleton<MC_Loading>.getInstance.isFade())
		{
			// Waits until the fade-out has finished before changing scene.
			return;
		}

		//	Q2実装でロビーに送るのに変更
		Singleton<MC_GameMain>.getInstance.changeScene(MC_GameMain.E_SCENE.HOME);
        
    }

    //---------------------------------------------------------------------------
    /**
        *	@brief	ステータス表示
        */
        //---------------------------------------------------------------------------
    void _drawStatusValue()
	{
		//	レベルアップ
		if(Singleton<MC_GameMaster>.getInstance.cUserEventQuestUStatus.LV != cUStatus.LV)
		{
			// True when the animation was skipped before all passes ran, or when no pass raised LV
			// yet. It then plays the level-up sound and telop once. After a full animation the
			// levels already match, so nothing extra plays.
			MC_BattleMaster.playSe(MC_QuestDef.E_SE.V_QUEST_LV_UP);
			goLvUPTelop.SetActive(true);
		}
		
		cUStatus.LV																	= Singleton<MC_GameMaster>.getInstance.cUserEventQuestUStatus.LV;
		// Sets the level display to the post-quest level and reveals the remaining EXP value that
		// SETUP prepared.
		goQuestResult.transform.FindChild("QuestInfo/Info/PlayerStatus/EXP_Bar/Lv/Value").GetComponent<Text>().text	= cUStatus.LV.ToString();
		goQuestResult.transform.FindChild("QuestInfo/Info/NextLv/Value")		.gameObject.SetActive(true);
	}

	//---------------------------------------------------------------------------
	/**
		*	@brief	キャラ解放チェック
		*/
	//---------------------------------------------------------------------------
	void _checkReleaseChara()
	{
		// Works only from GET_CARD or RELEASE_CHARA. Once the flow is past RELEASE_CHARA, repeated
		// calls do nothing, because this uses the enum's declared order.
		if(E_SUB_RESULT_PHASE.RELEASE_CHARA < eSubResultPhase)
		{
			return;
		}

		// The caption becomes OK as soon as the release checks begin, whichever step led here.
		goOkButton.GetComponent<Text>().text									= BUTTON_TEXT_OK;

		//	キャラ解放演出中なら解放する
		if(0 < listReleaseCharaId.Count)
		{
			// Shows navigation for the first remaining character and removes it. The sub-phase
			// stays RELEASE_CHARA so the next frame handles the next one.
			Singleton<MC_Navigation>.getInstance.drawNavigation("QuestResult", listReleaseCharaId[0].ToString());
			listReleaseCharaId.RemoveAt(0);

			eSubResultPhase												= E_SUB_RESULT_PHASE.RELEASE_CHARA;
		}
		else
		{
			// The area check runs once there are no character IDs left.
			_checkReleaseArea();
		}
	}

	//---------------------------------------------------------------------------
	/**
		*	@brief	エリア解放チェック
		*/
	//---------------------------------------------------------------------------
	void _checkReleaseArea ()
	{
		// The sub-phase is set first, so RELEASE_AREA waits on the window added below and goes
		// straight to special dialogs when none is added.
		eSubResultPhase															= E_SUB_RESULT_PHASE.RELEASE_AREA;

		if(Singleton<MC_GameMaster>.getInstance.cUserEventQuestUQuest != null)
		{
			// The new-area window appears only when the post-quest AREA_ID is greater than the one
			// stored before the quest; a null post-quest record skips it.
			if(cUQuest.AREA_ID < Singleton<MC_GameMaster>.getInstance.cUserEventQuestUQuest.AREA_ID)
			{
				Dictionary<string, string>		dicText								= new Dictionary<string, string>();
				dicText.															Add(MC_WindowMng.KEY_TITLE,     string.Empty);
				dicText.															Add(MC_WindowMng.KEY_MESSAGE,   Singleton<MC_CommonText>.getInstance.Get("Message_New_QuestArea"));
				dicText.															Add(MC_WindowMng.KEY_C_BTN,     Singleton<MC_CommonText>.getInstance.Get("Close"));

				// Its close button reaches _onWindowClick, whose default branch closes the window.
				Singleton<MC_WindowMng>.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, "Win_ReBattleRetire", dicText, MC_WindowMng.E_BTN_TYPE.ONE, 0.0f, null, null, _onWindowClick, null);
			}
		}
	}

	//---------------------------------------------------------------------------
	/**
		*	@brief	スペシャルウインドウチェック
		*/
	//---------------------------------------------------------------------------
	void _checkSpWindow ()
	{
		// Also sets the OK caption here.
		goOkButton.GetComponent<Text>().text										= BUTTON_TEXT_OK;

		//	特殊ウインドウ表示対応
		if(Singleton<MC_GameMaster>.getInstance.cUserEventQuestLDialog != null && 0 < Singleton<MC_GameMaster>.getInstance.cUserEventQuestLDialog.Count)
		{
			// Shows the first queued dialog and removes it from the shared list. Every button of
			// the window goes to _onWindowClick, whose default branch closes it, and the next
			// frame in SP_WINDOW shows the next one.
			Dictionary<string, string>		dicText								= new Dictionary<string, string>();
			dicText.															Add(MC_WindowMng.KEY_TITLE,		Singleton<MC_GameMaster>.getInstance.cUserEventQuestLDialog[0].TITLE);
			dicText.															Add(MC_WindowMng.KEY_MESSAGE,	Singleton<MC_GameMaster>.getInstance.cUserEventQuestLDialog[0].DESCRIPTION);
			dicText.															Add(MC_WindowMng.KEY_C_BTN,		"ＯＫ");
			dicText.															Add(MC_WindowMng.KEY_SE_C_CLICK, "ClickSound_OK");
			Singleton<MC_WindowMng>.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, "Win_SpDialog", dicText, MC_WindowMng.E_BTN_TYPE.ONE, 0.0f, _onWindowClick, _onWindowClick, _onWindowClick, null);

			Singleton<MC_GameMaster>.getInstance.cUserEventQuestLDialog.RemoveAt(0);

			eSubResultPhase															= E_SUB_RESULT_PHASE.SP_WINDOW;
		}
		else
		{
			// With no dialogs left, the result waits for the OK button.
			eSubResultPhase															= E_SUB_RESULT_PHASE.RESULT_WAIT;
		}
	}

	//---------------------------------------------------------------------------
	/**
		*	@brief	リトライウィンドウ
		*/
	//---------------------------------------------------------------------------
	void _createRetryDialog()
	{
		// Two-button retry confirmation. _onWindowClick handles it by the name "Win_Retry_Quest";
		// E_BTN_TYPE.ONE starts _prepareQuest and any other type only closes.
		Dictionary<string, string>							dicMessageText   = new Dictionary<string, string>();

		dicMessageText.										Add(MC_WindowMng.KEY_TITLE, Singleton<MC_CommonText>.getInstance.Get("QuestResultRetry_DialogTitle"));
		dicMessageText.										Add(MC_WindowMng.KEY_MESSAGE, Singleton<MC_CommonText>.getInstance.Get("QuestResultRetry_DialogMessage"));
		dicMessageText.										Add(MC_WindowMng.KEY_L_BTN, Singleton<MC_CommonText>.getInstance.Get("No"));
		dicMessageText.										Add(MC_WindowMng.KEY_R_BTN, Singleton<MC_CommonText>.getInstance.Get("Yes"));

		Singleton<MC_WindowMng>.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, "Win_Retry_Quest", dicMessageText, MC_WindowMng.E_BTN_TYPE.TWO, 0.0f, _onWindowClick, _onWindowClick, null, null);
	}

    //---------------------------------------------------------------------------
    /**
     *	@brief	クエスト開始準備
     */
    //---------------------------------------------------------------------------
    void _prepareQuest()
    {
        // Clears the stored quest-in-progress data, then sends the event or normal prepare
        // request. It uses cL_TempPrepare, which the OK handler loads before the retry button can
        // be shown.
        MC_BattleMaster.removeQuestLocalData();

        //	開始API
        if (1 == cL_TempPrepare.IS_EVENT)
        {
            // The event version also passes the first user and raid boss IDs from the stored
            // prepare data.
            PrepareEventQuestAPI cApi = new PrepareEventQuestAPI(cL_TempPrepare.AREA_ID, cL_TempPrepare.STAGE_ID, cL_TempPrepare.QUEST_ID, cL_TempPrepare.DECK_ID, cL_TempPrepare.FRIEND_ID, cL_TempPrepare.FIRST_USER_ID, cL_TempPrepare.USER_RAID_BOSS_ID, 0, _onPrepareEventQuestAPI);
            Singleton<MC_ApiMng>.getInstance.createApi("PrepareEventQuestAPI", cApi);
            Singleton<MC_ApiMng>.getInstance.request("PrepareEventQuestAPI");
        }
        else
        {
            PrepareQuestAPI cApi = new PrepareQuestAPI(cL_TempPrepare.AREA_ID, cL_TempPrepare.STAGE_ID, cL_TempPrepare.QUEST_ID, cL_TempPrepare.DECK_ID, cL_TempPrepare.FRIEND_ID, 0, _onPrepareQuestAPI);
            Singleton<MC_ApiMng>.getInstance.createApi("PrepareQuestAPI", cApi);
            Singleton<MC_ApiMng>.getInstance.request("PrepareQuestAPI");
        }
    }

    //---------------------------------------------------------------------------
    /**
     *	@brief	クエスト開始準備結果チェック
     */
    //---------------------------------------------------------------------------
    void _resultCheckPrepareQuest()
    {
		// Reads the status the prepare API stored on the game master. The limit flag is read for
		// events only, so normal quests keep 0 here.
		int										nStatus;
        int										nQuestLimitFlag					= 0;

		if (1 == cL_TempPrepare.IS_EVENT)
        {
            nStatus								= Singleton<MC_GameMaster>.getInstance.nEventQuestStatus;
			nQuestLimitFlag						= Singleton<MC_GameMaster>.getInstance.nQuestLimitFlag;
        }else
        {
            nStatus								= Singleton<MC_GameMaster>.getInstance.nQuestStatus;
        }

		// Stays null unless the limit flag is NG, so the later error dialogs close without extra
		// action.
		UnityEngine.Events.UnityAction			cOkAction						= null;

		//	制限時間チェック
		switch(nQuestLimitFlag)
		{
			case (int)MC_QuestDef.E_QUEST_LIMIT_FLAG.OK:
				break;
			case (int)MC_QuestDef.E_QUEST_LIMIT_FLAG.NG:
				//	初期画面に戻る
				cOkAction							= () =>
													  {
														  //	ゲーム側の状態は遷移
														  Singleton<MC_GameMain>.getInstance.changeScene(MC_GameMain.E_SCENE.TITLE);
													  };
				// For a limit NG, closing the error dialog changes to the title scene.
				_createErrorDialog((int)MC_QuestDef.E_QUEST_ERROR.PREPARE_API, Singleton<MC_CommonText>.getInstance.Get("MessageQuestLimitTitle"),	Singleton<MC_CommonText>.getInstance	.Get("MessageQuestLimitError"),	1,	cOkAction,	null, "MessageQuestLimitTitle");
				break;
		}

		//	エラーならスルー
		if((int)MC_QuestDef.E_QUEST_LIMIT_FLAG.NG == nQuestLimitFlag)
		{
			// With a limit error the quest status is not checked, so no start request or stamina
			// window follows.
			return;
		}
		
		switch(nStatus)
		{
			case (int)MC_QuestDef.E_QUEST_STATUS.OK:
				// The prepare check passed, so the start request is sent.
				_startApi();
				break;

			case (int)MC_QuestDef.E_QUEST_STATUS.STAMINA_LACKING:
			{
				// Stamina shortage opens a cancel or recover window with the current stone count
				// in its message. _onWindowClick handles it by the name "Win_Stm_Lack_Recovery".
				Dictionary<string, string>		dicMessageText					= new Dictionary<string, string>();

				dicMessageText.													Add(MC_WindowMng.KEY_TITLE, Singleton<MC_CommonText>.getInstance.Get("Message_NonStamina"));
                dicMessageText.                                                 Add(MC_WindowMng.KEY_MESSAGE, Singleton<MC_CommonText>.getInstance.Get("Message_QuestMikuCoin", MC_User.GetUserStone().ToString()));
				dicMessageText.													Add(MC_WindowMng.KEY_L_BTN, Singleton<MC_CommonText>.getInstance.Get("Cancel"));
				dicMessageText.													Add(MC_WindowMng.KEY_R_BTN, Singleton<MC_CommonText>.getInstance.Get("Recovery"));

				Singleton<MC_WindowMng>.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, "Win_Stm_Lack_Recovery", dicMessageText, MC_WindowMng.E_BTN_TYPE.TWO, 0.0f, _onWindowClick, _onWindowClick, null, null);
			}
				break;

			case (int)MC_QuestDef.E_QUEST_STATUS.TIME_LIMIT_CONSOLE:
				// cOkAction is null on this path, so the dialog only closes.
				_createErrorDialog((int)MC_QuestDef.E_QUEST_ERROR.PREPARE_API, Singleton<MC_CommonText>.getInstance.Get("EndEvent"),	Singleton<MC_CommonText>.getInstance	.Get("OverTimeEvent"),	1,	cOkAction,	null,"Win_EndEvent");
				break;
				
			case (int)MC_QuestDef.E_QUEST_STATUS.QUEST_LIMIT_NG:
				_createErrorDialog((int)MC_QuestDef.E_QUEST_ERROR.PREPARE_API, Singleton<MC_CommonText>.getInstance.Get("MessageQuestLimitTitle"),	Singleton<MC_CommonText>.getInstance	.Get("MessageQuestLimitError"),	1,	cOkAction,	null,"Message_QuestLimitNg");
				break;
		}
    }
        
        //---------------------------------------------------------------------------
    /**
        *	@brief	開始API
        */
        //---------------------------------------------------------------------------
    void _startApi()
    {
        // Sends the start request matching IS_EVENT. Its callback starts the coroutine that
        // changes to the quest scene.
        if (1 == cL_TempPrepare.IS_EVENT)
        {
            StartEventQuestAPI										cApi						= new StartEventQuestAPI(cL_TempPrepare.AREA_ID, cL_TempPrepare.STAGE_ID, cL_TempPrepare.QUEST_ID, cL_TempPrepare.FIRST_USER_ID, cL_TempPrepare.USER_RAID_BOSS_ID, 0, _onStartEventQuestAPI);
            Singleton<MC_ApiMng>.													getInstance.createApi("StartEventQuestAPI", cApi);
            Singleton<MC_ApiMng>.													getInstance.request("StartEventQuestAPI");
        }
        else
        {
            StartQuestAPI											cApi						= new StartQuestAPI(cL_TempPrepare.AREA_ID, cL_TempPrepare.STAGE_ID, cL_TempPrepare.QUEST_ID, 0, _onStartQuestAPI);
            Singleton<MC_ApiMng>.													getInstance.createApi("StartQuestAPI", cApi);
            Singleton<MC_ApiMng>.													getInstance.request("StartQuestAPI");
        }
    }

	//---------------------------------------------------------------------------
	/**
		*	@brief	クエストエラーウィンドウ
		*/
	//---------------------------------------------------------------------------
	void _createErrorDialog(int eErrorDetail, string title, string message, int button, UnityEngine.Events.UnityAction action ,  UnityEngine.Events.UnityAction action2,string sDialogType="")
	{
		// Builds a one-button dialog with a Close caption. Its close callback first passes the
		// click to _onWindowClick, then runs action when it is not null.
		Dictionary<string, string>				dicMessageText						= new Dictionary<string, string>();

		dicMessageText.															Add(MC_WindowMng.KEY_TITLE,		title);
		dicMessageText.															Add(MC_WindowMng.KEY_MESSAGE,	message);
        dicMessageText.                                                         Add(MC_WindowMng.KEY_C_BTN,     Singleton<MC_CommonText>.getInstance.Get("Close"));

        Singleton<MC_WindowMng>.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, sDialogType, dicMessageText, MC_WindowMng.E_BTN_TYPE.ONE, 0.0f, null, null, (go, eBtnType) => { _onWindowClick(go, eBtnType); if (action != null) { action(); } }, null);
	}

	//---------------------------------------------------------------------------
	/**
		*	@brief	スタミナ回復
		*/
	//---------------------------------------------------------------------------
	void _RecoveryUserStaminaAPI()
	{
		// Sends a stamina recovery request. Its callback closes the window and sends the prepare
		// request again.
		RecoveryUserStaminaAPI					    cApi								= new RecoveryUserStaminaAPI(1,_onRecoveryUserStaminaAPI);
		Singleton<MC_ApiMng>.												getInstance.createApi("RecoveryUserStaminaAPI", cApi);
		Singleton<MC_ApiMng>.												getInstance.request("RecoveryUserStaminaAPI");
	}

	//---------------------------------------------------------------------------
	/**
		*	@brief	クエスト画面に移動
		*/
	//---------------------------------------------------------------------------
	IEnumerator _moveToQuestScene()
	{
		// Disables the retry Button so further taps do nothing while this coroutine runs.
		goQuestButton.transform.parent.gameObject.GetComponent<Button>().enabled = false;

		// Sets the quest-start flag on the first stored temp status, makes it the current one and
		// saves it. If no record is stored, nothing is written.
		List<L_TEMP_STATUS>								_listL_TempStatus			= Singleton<MC_LocalData>.getInstance.loadData<L_TEMP_STATUS>(null, MC_LocalData.E_CONDITION.AND);

		if(_listL_TempStatus != null && 0 < _listL_TempStatus.Count)
		{
			_listL_TempStatus[0].						QUEST_START_FLAG			= 1;
			Singleton<MC_GameData>.getInstance.cL_TempStatus                        = _listL_TempStatus[0];
			Singleton<MC_LocalData>.getInstance.        saveData<L_TEMP_STATUS>     (Singleton<MC_GameData>.getInstance.cL_TempStatus);
		}

		//	バブルをクリック時に再取得するため時刻を保存
		PlayerPrefs.SetString("lrecvTime", System.DateTime.UtcNow.ToString());
		// Saves the preference change at once, before the wait and the scene change.
		PlayerPrefs.Save();
		
		//	停止させる
		Singleton<AudioMng>.getInstance.stopBGM(0.0f);
		
		// Plays the voice and then waits 1.5 s, so the clip is not cut off by the fade and the
		// scene change.
		Singleton<MC_Sound>.getInstance.loadPlaySE("miku_voice_006");
		
		//	音の切れを無くすためちょっと待つ
		yield						                        return new WaitForSeconds(1.5f);
		
		//	フェードアウト開始
		Singleton<MC_Loading>.getInstance.startFadeOut();
		// Yields one frame at a time until the fade-out ends, then changes scene.
		while (Singleton<MC_Loading>.getInstance.isFade())
		{
			yield					                        return null;
		}
		
		//	シーン遷移
		Singleton<MC_GameMain>.getInstance.changeScene(MC_GameMain.E_SCENE.QUEST);
	}

    //---------------------------------------------------------------------------
    /**
     *	@brief	ボタンクリック時
     */
    //---------------------------------------------------------------------------
    void _onClick (GameObject go)
	{
		// Clicks are ignored outside RESULT, for example during the fades or the tutorial.
		if (E_PHASE.RESULT != ePhase)
		{
			return;
		}

		// go is the clicked button, named "OkButton" in SETUP. No other name is handled here.
		switch(go.name)
		{
			case "OkButton":
            {
                //	カウントアップ中
                if (E_SUB_RESULT_PHASE.LV_UP == eSubResultPhase)
                {
                    // Skips the gauge animation: no passes remain, and the gauge is set directly
                    // to the final fraction.
                    nLvUpCount																		= nLvUpCountMax;
                    fExpEnd																			= (fAfterExp - fAfterBeginExp) / (fAfterEndExp - fAfterBeginExp);
                    goQuestResult.transform.FindChild("QuestInfo/Info/PlayerStatus/EXP_Bar/Bar/GaugeBack/Gauge").GetComponent<RectTransform>().localScale	= new Vector3(fExpEnd, 1.0f, 1.0f);
                    // Resetting the timer means GET_CARD waits a full second before opening the
                    // first item.
                    fMoveStartTime																	= Time.time;
                    _drawStatusValue	();
                    if (listGetItem == null || listGetItem.Count == 0)
                    { 
                        eSubResultPhase																= E_SUB_RESULT_PHASE.RELEASE_CHARA;
                    }else
                    {
                        eSubResultPhase																= E_SUB_RESULT_PHASE.GET_CARD;
                    }
                }
                else if (E_SUB_RESULT_PHASE.GET_CARD == eSubResultPhase)
                {
                    // Skips the reveal. Every item shows its item image at once, and release
                    // checks start on the next frame.
                    goOkButton.GetComponent<Text>().text											= BUTTON_TEXT_OK;
                    eSubResultPhase																	= E_SUB_RESULT_PHASE.RELEASE_CHARA;
                                                                                                                        // すべて取得済みにする
                    for (int ii = 0; ii < listGetItem.Count; ii++)
                    {
                        listGetItem[ii]			                                                    .skip();
                    }
                }
                else if (E_SUB_RESULT_PHASE.RESULT_WAIT == eSubResultPhase)
                {
                    //	チュートリアル処理始まり
                    if(0 == Singleton<MC_GameData>.getInstance.cU_Status.IS_TUTORIAL_DONE)
                    {
                        //	フィルター開始
                        goTutorialFilter.                                                           GetComponent<MC_DrawStyle>().startActIn();
                        ePhase                                                                      = E_PHASE.FADE_TUTORIAL;
                    }
                    else
                    {
                        // Switches to the friend request panel. The next OK press in this step
                        // fades out to the home scene.
                        eSubResultPhase                                                             = E_SUB_RESULT_PHASE.FRIEND_REQUEST;

                        goQuestResult.SetActive(false);
                        goFriendRequest.SetActive(true);

                        {
                            // The stored prepare data from the last quest start is what the retry
                            // button would resend. Without a record, the button stays hidden.
                            List<L_TEMP_PREPARE>                                                    _listL_TempPrepare              = Singleton<MC_LocalData>.getInstance.loadData<L_TEMP_PREPARE>(null, MC_LocalData.E_CONDITION.AND);
                        
                            if (_listL_TempPrepare != null && _listL_TempPrepare.Count > 0)
                            {
                                cL_TempPrepare                                                      = _listL_TempPrepare[0];

                                // The retry button is hidden when the stored stamina cost can't be
                                // paid and there are no stones, or when the card or costume count
                                // exceeds its maximum. Example: stamina 5, cost 10 and 0 stones
                                // hides it; with 3 stones the card and costume checks decide.
                                if (MC_User.GetUserStamina() < cL_TempPrepare.USE_STAMINA && MC_User.GetUserStone() <= 0)
                                {
                                    goQuestButton.transform.parent.                                 gameObject.SetActive(false);
                                }else if (MC_User.GetUserCardMax() < cL_TempPrepare.USER_CARD_CNT)
                                {
                                    goQuestButton.transform.parent.                                 gameObject.SetActive(false);
                                }else if (MC_User.GetUserCostumeMax() < cL_TempPrepare.USER_COSTUME_CNT)
                                {
                                    goQuestButton.transform.parent.                                 gameObject.SetActive(false);
                                }else
                                {
                                    goQuestButton.transform.parent.                                 gameObject.SetActive(true);   
                                }
                            }
                        }
                    }
                }else if (E_SUB_RESULT_PHASE.FRIEND_REQUEST == eSubResultPhase)
                {
                    //	フェードアウト開始
                    Singleton<MC_Loading>.getInstance.startFadeOut();
                    // From the friend panel, OK fades out; _updateFadeOut then changes to the home
                    // scene.
                    ePhase																				= E_PHASE.FADE_OUT;
                }
            }
				break;
		}
    }

    //---------------------------------------------------------------------------
    /**
     *	@brief	クエストリトライボタン
     */
    //---------------------------------------------------------------------------
    void _onQuestClick(GameObject go)
    {
        // Only opens the confirmation. The prepare request is sent from _onWindowClick.
        _createRetryDialog();
    }
        
        //---------------------------------------------------------------------------
    /**
        *	@brief	ウィンドウクリック
        */
        //---------------------------------------------------------------------------
    void _onWindowClick (GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType)
	{
		// Dispatches on the window object's name. Windows not named here are just closed.
		switch (go.name)
		{
			case "Win_Retry_Quest":
				if (MC_WindowMng.E_BTN_TYPE.ONE != eBtnType)
				{
					// Any button other than ONE only closes the window.
					Singleton<MC_WindowMng>.getInstance.closeWindow(0);
				}else
                {
                    Singleton<MC_WindowMng>.getInstance.closeWindow(0);
					_prepareQuest();
				}
				break;
            case "Win_Stm_Lack_Recovery":
                // Button ONE sends the recovery request and leaves the window open;
                // _onRecoveryUserStaminaAPI closes it on success.
                if (MC_WindowMng.E_BTN_TYPE.ONE == eBtnType)
				{
					_RecoveryUserStaminaAPI();
				}else
				{
					Singleton<MC_WindowMng>.getInstance.closeWindow(0);
					// Cancel closes the window and clears the stored quest-in-progress data.
					MC_BattleMaster.removeQuestLocalData();           
                }
			    break;
            default:
				// Covers the area, special, success and error windows that route through here.
				Singleton<MC_WindowMng>.getInstance.closeWindow(0);
                break;
		}
    }

    //---------------------------------------------------------------------------
    /**
     *	@brief	ネームエントリークリック
     */
    //---------------------------------------------------------------------------
    void _onNameEntry(GameObject go,MC_WindowMng.E_BTN_TYPE eBtnType)
    {
        // Reads the typed name from the window. An empty name returns without sending a request.
        sUserName = go.GetComponent<MC_WinNameInput>().sInputName;

        if (string.IsNullOrEmpty(sUserName))
        {
            return;
        }

        //	APIリクエスト作成
        SetUserNameAPI                                          cApi                                            = new SetUserNameAPI(sUserName, _onSetUserNameAPI);
        // The reply is handled in _onSetUserNameAPI, which reads the result code from the game
        // master.
        Singleton<MC_ApiMng>.                                   getInstance.                                    createApi("SetUserNameAPI", cApi);

        Singleton<MC_ApiMng>.                                   getInstance.                                    request("SetUserNameAPI");
    }

    //---------------------------------------------------------------------------
    /**
     *	@brief	ネームエラークリック
     */
    //---------------------------------------------------------------------------
    void _onNameError(GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType)
    {
        // Reopens the name input window with the error caption and the previous name. After an NG
        // word that name has been emptied.
        Dictionary<string, string> dicText = new Dictionary<string, string>();
        dicText.Add("Caution", string.Format("{0} : {1}", Singleton<MC_CommonText>.getInstance.Get("UserNameChange_Error"), sErrorMess));
        dicText.Add("Name", sUserName);
        dicText.Add(MC_WindowMng.KEY_MESSAGE, string.Format("{0}\n{1} : {2}", Singleton<MC_CommonText>.getInstance.Get("UserNameChange_SuccessMessage"), Singleton<MC_CommonText>.getInstance.Get("UserNameChange_UserName"), sUserName));
        dicText.Add(MC_WindowMng.KEY_C_BTN, Singleton<MC_CommonText>.getInstance.Get(BUTTON_TEXT_OK));
        Singleton<MC_WindowMng>.getInstance.addLoadPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, "Win_NameInput", "Graphics/Common/Prefab/", dicText, null, null, new MC_WindowMng.OnButtonClick(_onNameEntry), null);
        return;
    }

    //---------------------------------------------------------------------------
    /**
     *	@brief	アセットバンドルAPIコールバック
     */
    //---------------------------------------------------------------------------
    private void _onGetAssetBundleAPI(string sKey, AssetBundle assetBundle)
    {
        // A failed download is only logged. SETUP still goes ahead once the asset manager stops
        // reporting a connection.
        if(null == assetBundle)
        {
            Debug.Log(sKey + " : _onGetAssetBundleAPI Error");
            return;
        }

        return;
    }
        
        //---------------------------------------------------------------------------
    /**
        *	@brief	ユーザー名設定
        */
        //---------------------------------------------------------------------------
    private void _onSetUserNameAPI (bool bSuccess)
    {
        // The outcome is taken from nUserNameErrCode, not from bSuccess. Code 0 shows the success
        // window, 2 is an NG word, 3 is a name that is too long, and other codes add no text.
        string sPrefabName = string.Empty;
        string sTitle = string.Empty;
        string sMessage = string.Empty;
        Dictionary<string, string> dicText = new Dictionary<string, string>();
        switch (Singleton<MC_GameMaster>.getInstance.nUserNameErrCode)
        {
            //	成功
            case 0:

                 dicText.Add(MC_WindowMng.KEY_TITLE, Singleton<MC_CommonText>.getInstance.Get("UserNameChange_UserName"));
	             dicText.Add(MC_WindowMng.KEY_MESSAGE, string.Format("{0}\n{1} : {2}", Singleton<MC_CommonText>.getInstance.Get("UserNameChange_SuccessMessage"), Singleton<MC_CommonText>.getInstance.Get("UserNameChange_UserName"), sUserName));
	             dicText.Add(MC_WindowMng.KEY_C_BTN, Singleton<MC_CommonText>.getInstance.Get(BUTTON_TEXT_OK));
	             Singleton<MC_WindowMng>.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, "Win_SuccessEdit", dicText, MC_WindowMng.E_BTN_TYPE.ONE, 0.0f, null, null, _onWindowClick, null);
        	// Returns so that no error window is built after the success window.
        	return;
            
            //	NGワード
            case 2:
                sPrefabName                     = "Win_NGWord";
                sTitle                          = Singleton<MC_CommonText>.getInstance.Get("UserNameChange_UserName") + Singleton<MC_CommonText>.getInstance.Get("UserNameChange_Error");
                sMessage                        = Singleton<MC_CommonText>.getInstance.Get("UserNameChange_NGWord");
                // The rejected name is emptied, so the reopened input window starts blank; the
                // too-long case keeps it.
                sUserName                       = string.Empty;
                sErrorMess                      = Singleton<MC_CommonText>.getInstance.Get("UserNameChange_NGWord");
                break;
            //	文字数オーバー
            case 3:
                sPrefabName                     = "Win_LengthOver";
                sTitle                          = Singleton<MC_CommonText>.getInstance.Get("UserNameChange_UserName") + Singleton<MC_CommonText>.getInstance.Get("UserNameChange_Error");
                sMessage                        = Singleton<MC_CommonText>.getInstance.Get("UserNameChange_LengthOver");
                sErrorMess                      = Singleton<MC_CommonText>.getInstance.Get("UserNameChange_LengthOver");
                break;
            default:
                break;
        }

        dicText.Add(MC_WindowMng.KEY_TITLE,             sTitle);
        dicText.Add(MC_WindowMng.KEY_MESSAGE,           sMessage);
        dicText.Add(MC_WindowMng.KEY_C_BTN,             Singleton<MC_CommonText>.getInstance.Get(BUTTON_TEXT_OK));
        // Closing this error window calls _onNameError, which reopens the input window.
        Singleton<MC_WindowMng>.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, sPrefabName, dicText, MC_WindowMng.E_BTN_TYPE.ONE, 0.0f, null, null, _onNameError, null);
    }

    //---------------------------------------------------------------------------
    /**
     *	@brief	クエスト開始準備
     */
    //---------------------------------------------------------------------------
    private void _onPrepareEventQuestAPI(bool bConnect)
    {
        // When the request fails, nothing further happens here.
        if (!bConnect)
        {
            return;
        }

        // Connection succeeded, so the status the API stored is checked.
        _resultCheckPrepareQuest();
    }

    //---------------------------------------------------------------------------
    /**
     *	@brief	クエスト開始準備
     */
    //---------------------------------------------------------------------------
    private void _onPrepareQuestAPI(bool bConnect)
    {
        if (!bConnect)
        {
            return;
        }

        // Same handling as the event variant.
        _resultCheckPrepareQuest();
    }

    //---------------------------------------------------------------------------
    /**
     *	@brief	クエスト開始
     */
    //---------------------------------------------------------------------------
    private void _onStartEventQuestAPI(bool bConnect)
    {
        if (!bConnect)
        {
            return;
        }
        
        // The scene change is done in a coroutine so it can wait for the voice clip and the fade.
        StartCoroutine(_moveToQuestScene());
    }

    //---------------------------------------------------------------------------
    /**
     *	@brief	クエスト開始
     */
    //---------------------------------------------------------------------------
    private void _onStartQuestAPI(bool bConnect)
    {
        if (!bConnect)
        {
            return;
        }

        // Same as the event variant.
        StartCoroutine(_moveToQuestScene());
    }
        
        //---------------------------------------------------------------------------
    /**
     *	@brief	スタミナ回復APIコールバック
     */
    //---------------------------------------------------------------------------
    private void _onRecoveryUserStaminaAPI(bool bConnect)
    {
        if (!bConnect)
        {
            return;
        }
		
		// After recovery succeeds, the stamina window is closed and the prepare request is sent
		// again with the same stored data.
		Singleton<MC_WindowMng>.																			getInstance.closeWindow(0);
		_prepareQuest();
    }
}
