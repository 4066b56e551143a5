/*
 * Runs the whole quest scene as one state machine driven from Update, where ePhase chooses the
 * handler for each frame. Setup loads data and assets over several frames. The phases then go
 * START, TALK, FADE_IN and PLAY, switch between PLAY and BATTLE on enemy contact, and end with
 * FADE_OUT and CONNECT_WAIT. The L_TEMP_* lists are the quest's working state: they are read once
 * in setup, changed as the player picks up items, meets friends and fights, and written back
 * through saveLocalData and saveLocalData_battle. Map, battle and deck helpers get this object
 * (cMap.setup, cBattle.init) and call back into its public methods for damage, targets, movement
 * and telops. Touch and window callbacks (onClick, onSwipe, onWindowClick) only act when the phase
 * and sub-phase allow input.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using E_MOVE_DIR = MC_QuestDef.E_MOVE_DIR;
using E_SE = MC_QuestDef.E_SE;
using E_BATTLE_SE = MC_QuestDef.E_BATTLE_SE;
using E_ITEM = MC_QuestDef.E_ITEM;
using E_TARGET_TYPE = MC_QuestDef.E_TARGET_TYPE;
using E_TARGET_RANGE = MC_QuestDef.E_TARGET_RANGE;
using E_TARGET_SEARCH_TYPE = MC_QuestDef.E_TARGET_SEARCH_TYPE;

/// <summary>
/// Scene controller derived from SceneBase. Its helper managers are plain objects built in Awake,
/// so all per-frame work reaches them through this class's Update.
/// </summary>
public class Quest : SceneBase {
    //------------------------------------------------------------------------------
    #region 定数

    /// <summary>
    /// マスサイズ
    /// </summary>
    public const float TILE_W = 1.4f;

    /// <summary>
    /// マスサイズ
    /// </summary>
    public const float TILE_H = 1.9f;

    /// <summary>
    /// マスサイズ
    /// </summary>
    public const float TILE_W_HALF = 0.7f;

    /// <summary>
    /// マスサイズ
    /// </summary>
    public const float TILE_H_HALF = 0.95f;

    /// <summary>
    /// ケア可能な仲間の数
    /// </summary>
    public const int FRIEND_MAX = 1;

    /// <summary>
    /// カメラの左右オフセット
    /// </summary>
    public const float X_OFFSET_CAM_POS = 2;

    /// <summary>
    /// 獲得アイテムのZ位置
    /// </summary>
    public const float Z_POS_GET_ITEM = 10.0f;

    /// <summary>
    /// 背景のZ位置
    /// </summary>
    public const float Z_POS_BACKGROUND = 1.0f;

    /// <summary>
    /// ドローアニメ時間
    /// </summary>
    public const float DRAW_ANIM_TIME = 0.4f;

    /// <summary>
    /// 進捗パーセント：初期化
    /// </summary>
    public const int PROGRESS_INIT = 0;
    /// <summary>
    /// 進捗パーセント：開始
    /// </summary>
    public const int PROGRESS_START = 1;
    /// <summary>
    /// 進捗パーセント：ローカルデータ
    /// </summary>
    public const int PROGRESS_LOAD_LOCAL = 10;
    /// <summary>
    /// 進捗パーセント：素材ダウンロード
    /// </summary>
    public const int PROGRESS_ASSET_DL = 39;
    /// <summary>
    /// 進捗パーセント：素材読み込み
    /// </summary>
    public const int PROGRESS_SETUP_RESOURCE = 70;
    /// <summary>
    /// 進捗パーセント：ステージセットアップ
    /// </summary>
    public const int PROGRESS_SETUP_STAGE = 75;
    /// <summary>
    /// 進捗パーセント：オブジェクトセットアップ
    /// </summary>
    public const int PROGRESS_SETUP_OBJECT = 80;
    /// <summary>
    /// 進捗パーセント：UIクエストセットアップ
    /// </summary>
    public const int PROGRESS_SETUP_UI = 85;
    /// <summary>
    /// 進捗パーセント：UIバトルセットアップ
    /// </summary>
    public const int PROGRESS_SETUP_UI_BATTLE = 90;
    /// <summary>
    /// 進捗パーセント：ロード完了
    /// </summary>
    public const int PROGRESS_COMPLETE = 100;

    /// <summary>
    /// フェーズ
    /// </summary>
	private enum E_PHASE
	{
        DATA_LOAD = 0,
        SETUP,                  //! セットアップ
        /// <summary>
        /// FADE_IN is declared before START, but it runs after TALK at run time. Because of the
        /// ordering test in Update, the quest UI and telop already update every frame during START
        /// and TALK.
        /// </summary>
        FADE_IN,                //! フェードイン
        START,                  //! 開始

        TALK,                   //! セリフ中
		PLAY,			        //! プレイ中
        BATTLE,					//! 戦闘準備
        GOAL,                   //! ゴール開始

        FADE_OUT,               //! フェードアウト
        /// <summary>
        /// Update has no case for CONNECT_WAIT, so the scene only runs the shared per-frame updates
        /// until _onClearUserQuestAPI receives success and changes the scene.
        /// </summary>
        CONNECT_WAIT,           //! 通信待機

        MAX,
    }

    /// <summary>
    /// サブフェーズセットアップ
    /// </summary>
    private enum E_SUB_PHASE_SETUP
    {
        /// <summary>
        /// _updateSetup handles one of these per frame, in declared order, and each step sets the
        /// next one itself. RESOURCE is the only step that can take several frames, because it
        /// waits for the bundle downloads requested in ASSET_BUNDLE.
        /// </summary>
        LOCAL_DATA = 0,         //! DB登録確認
        ASSET_BUNDLE,           //! 素材ダウンロード
        RESOURCE,               //! 素材読み込み
        STAGE_TILE,             //! ステージ：マス
        STAGE_OBJECT,           //! ステージ：オブジェクト
        UI_QUEST,               //! メニュー：クエスト
        UI_BATTLE,              //! メニュー：バトル
        COMPLETE,               //! プレイ
    }

    /// <summary>
    /// サブフェーズプレイ
    /// </summary>
    private enum E_SUB_PHASE_PLAY
    {
        /// <summary>
        /// START jumps straight to AFTER rather than SEARCH, so the encounter and tile checks run
        /// once on the tile the player loads onto before any movement is searched.
        /// </summary>
        START = 0,              //! 開始
        SEARCH,                 //! 移動方向探索中
        /// <summary>
        /// onClick tests the order with 'eSubPhasePlay &lt; WAIT', so START and SEARCH must stay
        /// declared before WAIT; during them the speed button is ignored.
        /// </summary>
        WAIT,                   //! 入力待ち
        /// <summary>
        /// MOVE is never assigned in the code shown. Movement happens while the sub-phase is AFTER,
        /// which waits on cChara.isWait before doing anything.
        /// </summary>
        MOVE,                   //! 移動中
        AFTER,                  //! 移動後処理
        GOAL,                   //! ゴール到達
        GAME_OVER,              //! ゲームオーバー
    }

    /// <summary>
    /// サブフェーズバトル
    /// </summary>
    private enum E_SUB_PHASE_BATTLE
    {
        /// <summary>
        /// The battle sub-phase runs START, START_WAIT, BATTLE_DRAW_WAIT and BATTLE in that order.
        /// END is set from outside by endBattlePhase, and END_WAIT returns control to PLAY.
        /// </summary>
        START = 0,              //! バトル開始
        START_WAIT,             //! バトル開始終了待ち
        BATTLE_DRAW_WAIT,       //! バトル開始終了待ち
        BATTLE,                 //! バトル中
        END,                    //! バトル終了
        END_WAIT,               //! バトル終了終了待ち
        GAMEOVER,               //! ゲームオーバー
    }

    #endregion

    //------------------------------------------------------------------------------
    #region デバッグ機能

    public enum E_DEBUG
    {
        /// <summary>
        /// Each value indexes both bDebugMode and DEBUG_MENU_TXT, and MAX sizes bDebugMode.
        /// onDebugWindowClick toggles a flag using the number found in the button name, so new
        /// values must keep the same position in all three places.
        /// </summary>
        DAMAGE_CUT = 0,//! ダメージ無効
        POIZON_DAMAGE_CUT,//! 毒ダメージ無効
        SKILL_POINT_UP,//! Sポイント上昇＋200
        CARD_SKILL_POINT_ZERO,//! Sポイント上昇0
        ENEMY_INVINCIBLE,//! 敵無敵
        CHARA_SKILL_INFINITY,//! Mスキル無限
        NOT_ENEMY_ENCOUNTER,//! 敵素通り
        ENEMY_SUBJUGATION_10,//! 敵討伐x10
        CHARA_MOVE_FREE,//! キャラ自由移動
        GOAL_TO_START,//! ゴール→スタート
        GOTO_START,//! Sスタートに戻る

        MAX,
    }
    /// <summary>
    /// Holds one label per E_DEBUG value before MAX, 11 in all, in the same order. onLongTap sends
    /// label i and flag i together to the debug window as DebugMess_i and DebugMode_i.
    /// </summary>
    string[] DEBUG_MENU_TXT = new string[]
    {
       "全ダメージ無効",
       "毒ダメージ無効",
       "Ｓポイント上昇＋200",
       "Ｓポイント上昇±0",
       "敵無敵",
       "Ｍスキル無限",
       "敵素通り",
       "敵討伐x10",
       "キャラ自由移動",
       "ゴール→スタート",
       "スタートに戻る"
    };

    /// <summary>
    /// デバッグモード
    /// </summary>
    public bool[] bDebugMode;

    #endregion

    /// <summary>
    /// Top-level state that Update switches on. Changing it from a callback takes effect on the
    /// next frame's dispatch.
    /// </summary>
    private E_PHASE ePhase;                                                 //! フェーズ
    private MC_GameMain.E_SCENE eNextScene;                                 //! 次シーン
    private E_SUB_PHASE_SETUP eSubPhaseSetup;                               //! サブフェーズセットアップ
    private E_SUB_PHASE_PLAY eSubPhasePlay;                                 //! サブフェーズクエスト
    private E_SUB_PHASE_BATTLE eSubPhaseBattle;                             //! サブフェーズバトル
    /// <summary>
    /// Written by the auto search, by taps and by swipes, and read by _walkChara. In free-move mode
    /// it is also tested as a bit mask against the tile's allowed directions.
    /// </summary>
    private MC_QuestDef.E_MOVE_DIR eNextDir;                                //! 次方向
    /// <summary>
    /// In _updateStart its y and z are fixed to 3.5 and -20. _updatePlay then uses them every
    /// frame, so the camera follows the player only along x.
    /// </summary>
    private Vector3 vecCamOriginPos;//! カメラ座標原点
    /// <summary>
    /// Only 1.0 and 1.5 are used. UI_QUEST resets any other stored value to 1.0, and the speed
    /// button toggles between the two.
    /// </summary>
    private float fSpeed;                                                   //! 倍速
    /// <summary>
    /// Starts at 0, which fSpeed never holds, so the first switchQuestSpeed call always pushes the
    /// speed to the character and enemy managers.
    /// </summary>
    private float fSpeedPrev;                                               //! 前回倍速

    private bool bGameOver;                                                 //! ゲームオーバーフラグ
    /// <summary>
    /// True when the saved POINT_X and POINT_Y are both 0. The player then starts on start tile 0
    /// instead of the saved tile.
    /// </summary>
    private bool bFirstPlay;                                                //! 初プレーフラグ

    /// <summary>
    /// Set only while CHARA_MOVE_FREE is on. While it is true, the WAIT sub-phase calls
    /// _inputCharaMove every frame, so holding a finger down keeps the player moving.
    /// </summary>
    private bool bMapLongTap;                                               //! ロングタップフラグ

    public Material mtlSpriteDefault;
    public Shader sdMeshRenderer;
    public Shader sdParticleSys;

    /// <summary>
    /// Used as a set of lowercased enemy bundle names; the int values are always 0. It is filled in
    /// ASSET_BUNDLE, each key is unloaded in COMPLETE, and it is then set to null, so nothing may
    /// read it after setup.
    /// </summary>
    public Dictionary<string,int> dicKey_Enemy;

    private GameObject goBg;//! 背景のゲームオーバー
    /// <summary>
    /// Only created when the stage bundle has an InCameraObject asset, so every use first tests it
    /// for null.
    /// </summary>
    private GameObject goCameraObject;//! カメラカバーオブジェクト

    public MC_Map cMap;                                                     //! ステージマップ
    private MC_Map.E_TYPE eNowTiletype;                                     //! 現在のタイル

    /// <summary>
    /// When true, taps and swipes swap up and down. _moveChara clears it on every walk step, while
    /// _skateChara leaves it as it is.
    /// </summary>
    public bool bReversal;                                                  //! 逆走フラグ

    public GameObject goPlayerArrow;                                        //! プレイヤーの矢印

    private MC_QuestItem cQuestItem;                                        //! クエストアイテム
    /// <summary>
    /// Holds handles returned by cQuestItem.addItem for items not yet collected.
    /// _checkItemEncounter removes a handle on pickup, so _drawChange and later checks skip that
    /// item.
    /// </summary>
    private List<int> listItemId;                                           //! アイテムのインデックス

    public MC_Character cChara;                                             //! 主人公
    /// <summary>
    /// Handle returned by cChara.addChara for the player in STAGE_OBJECT. It is 0 until then, and
    /// every player call on cChara uses it.
    /// </summary>
    public int nPlayerId;                                                   //! 主人公IDX
    /// <summary>
    /// Friend handles from cChara.addChara. The friend-skill methods read only element 0.
    /// </summary>
    public List<int> listFriendId;                                          //! 仲間情報


    public MC_QuestEnemy cEnemy;                                            //! 敵
    /// <summary>
    /// Handles of enemies still on the map. deleteEncounterEnemy removes the one just fought, so it
    /// cannot be met again.
    /// </summary>
    private List<int> listEnemyId;                                          //! 敵リスト

    public Battle cBattle;                                                  //! 対戦
    public MC_BattleCircle cCircle;                                         //! アルケミー
    public MC_BattleEffect cBattleEffect;                                   //! 戦闘エフェクト
    public MC_BattleItem cBattleItem;                                       //! 戦闘アイテム
    public MC_BattleCountDown cBattleCountDown;                             //! 戦闘カウントダウン

    /// <summary>
    /// Groups M_TARGET_SET rows by TARGET_SET_ID into lists of TARGET_ID, built in LOCAL_DATA and
    /// searched by isTargetSetId.
    /// </summary>
    public Dictionary<int, List<int>> dicTargetSetid;

    private Camera cCamUI;                                                  //! カメラ
    private Camera cCam3d;                                                  //! 3Dカメラ
    /// <summary>
    /// Ratio of the 3D camera's orthographic size to the UI camera's. It is computed once in Awake
    /// and scales a tap's UI y into 3D units in _inputCharaMove: with sizes 10 and 5 the ratio is
    /// 2.
    /// </summary>
    private float fCamRatio;                                                //! 3DカメラとUIカメラの比率

    public MC_Telop cTelop;                                                 //! 演出マネージャー（リザルト型）
    /// <summary>
    /// Remembers the telop last started through playTelop. Direct cTelop.play calls, such as the
    /// friend and note telops, do not update it.
    /// </summary>
    public MC_Telop.E_TELOP eTelopId;                                       //! テロップID

    /// <summary>
    /// Objects registered through addDrawParts_quest. They animate out when a battle starts and
    /// back in when it ends.
    /// </summary>
    List<GameObject> listDrawParts_Quest;                                   //! ドローパーツ
    /// <summary>
    /// Objects registered through addDrawParts_battle. They animate in at battle start, and
    /// BATTLE_DRAW_WAIT waits until none of them reports isDrawAnim.
    /// </summary>
    List<GameObject> listDrawParts_Battle;                                  //! ドローパーツ

    public MC_QuestUI cQuestUI;                                             //! ＵＩ表示クラス
    public MC_QuestFryMess cFryMess;

    public MC_QuestDeck cQuestDeck;                                         //! ＵＩカードクラス
    /// <summary>
    /// The shop instance created by drawMikucoinShip and destroyed by cbMikucoinShip when the shop
    /// hands control back.
    /// </summary>
    private GameObject goMikuCoinShop;                                      //! ミクコインショップ

    /// <summary>
    /// These lists form the quest's working data. Most come from the MC_GameData cache and are read
    /// from the local DB when the cached list is empty. They are changed as play goes on and
    /// written back by saveLocalData or saveLocalData_battle.
    /// </summary>
    public List<L_TEMP_AVATAR_SKILL> cLTempAvatarSkill;
    private List<L_TEMP_BATTLE_SKILL> cLTempBattleSkill;
    private List<L_TEMP_BATTLE_SYMBOL> cLTempBattleSymbol;
    private List<L_TEMP_BONUS_CHARACTER> cLTempBonusCharacter;
    private List<L_TEMP_BONUS_SYMBOL> cLTempBonusSymbol;
    private List<L_TEMP_BONUS_VOLUME> cLTempBonusVolume;
    public List<L_TEMP_CAST_STATUS> cLTempCastStatus;
    public List<L_TEMP_COIN> cLTempCoin;
    private List<L_TEMP_DECK> cLTempDeck;
    private List<L_TEMP_ENEMY> cLTempEnemy;
    private List<L_TEMP_ENEMY_DETAIL> cLTempEnemyDetail;
    private List<L_TEMP_ENEMY_DROP> cLTempEnemyDrop;
    private List<L_TEMP_EVENT_POINT> cLTempEventPoint;
    private List<L_TEMP_FRIEND> cLTempFriend;
    private List<L_TEMP_GET_ITEM> cLTempGetItem;
    private List<L_TEMP_NOTE> cLTempNote;
    private List<L_TEMP_RECOVERY> cLTempRecovery;
    private List<L_TEMP_SIGNBOARD> cLTempSignBoard;
    private List<L_TEMP_SKILL> cLTempSkill;
    private List<L_TEMP_SKILL_UPPER> cLTempSkillUpper;
    /// <summary>
    /// First row of the L_TEMP_STAGE table. Note pickups increase NOTE_LV, which also chooses the
    /// BGM level.
    /// </summary>
    public L_TEMP_STAGE cLTempStage;
    /// <summary>
    /// First row of the L_TEMP_STATUS table. It holds HP, HP_TOTAL, the resume tile POINT_X/POINT_Y
    /// and CONTINUE_COUNT, which damage, healing, movement and continues all change.
    /// </summary>
    public L_TEMP_STATUS cL_TempStatus;
    private List<L_TEMP_TREASURE> cLTempTreasure;

    private List<U_TUTORIAL> cUTutorial;
    private List<L_USER_AVATAR> cUserAvatar;

    /// <summary>
    /// Battle sound rows, searched by playBattleSE for entries that match the battle type and SE
    /// key.
    /// </summary>
    private List<M_BATTLE_SOUND> cMBattleSound;
    private List<M_TARGET_SET> cMTargetSet;


    private void Awake()
    {
        // Base-class setup runs first, before any of this scene's state is created.
        setup();

        MC_Master.setSceneNum(MC_Master.E_SCENE_NUM.QUEST_MAP);

        // クエストのfpsを切り替える
        float fQuestPerformanceValue = PlayerPrefs.GetFloat("QuestPerformanceValue", 2);
        // Chooses the frame rate from the PlayerPrefs key QuestPerformanceValue, which defaults to
        // 2. A value of 1 selects FPS_LV2 and 0 selects FPS_LV1; anything else, including the
        // default 2, selects FPS_LV3.
        int nFps = 0;
        if ( fQuestPerformanceValue == 1.0f )
        {
            nFps = MC_Def.FPS_LV2;
        }
        else if ( fQuestPerformanceValue == 0.0f )
        {
            nFps = MC_Def.FPS_LV1;
        }
        else
        {
            nFps = MC_Def.FPS_LV3;
        }
        Application.targetFrameRate = nFps;


        nPlayerId = 0;
        fSpeed = 1.0f;
        fSpeedPrev = 0.0f;
        bReversal = false;

        listFriendId = new List<int>();
        listItemId = new List<int>();
        listEnemyId = new List<int>();
        listDrawParts_Quest = new List<GameObject>();
        listDrawParts_Battle = new List<GameObject>();

        // Awake leaves the machine at SETUP/LOCAL_DATA, so the first Update starts loading. The
        // play and battle sub-phases are reset as well, so both machines begin at START.
        ePhase = E_PHASE.SETUP;
        eSubPhaseSetup = E_SUB_PHASE_SETUP.LOCAL_DATA;
        eSubPhasePlay = E_SUB_PHASE_PLAY.START;
        eSubPhaseBattle = E_SUB_PHASE_BATTLE.START;

        goCameraObject = null;

        // The shaders and material are looked up once by name and reused by setMaterial_Shader for
        // every object under 3DWorld.
        mtlSpriteDefault = new Material(Shader.Find("Sprites/Default"));
        sdMeshRenderer = Shader.Find("Unlit/Transparent Cutout");
        sdParticleSys = Shader.Find("Mobile/Particles/Additive");

        cCamUI = GameObject.Find("Front_Camera").GetComponent<Camera>();
        cCam3d = GameObject.Find("Quest/Camera/Camera").GetComponent<Camera>();
        // Both cameras are found by hierarchy path, so renaming those objects breaks Awake. The
        // ratio is taken once, so later changes to either orthographic size are not reflected.
        fCamRatio = cCam3d.orthographicSize / cCamUI.orthographicSize;
        //! 演出インスタンス
        cTelop = new MC_Telop();
        cTelop.init();



        // The managers are plain objects, not components. Update ticks cChara, cQuestItem, cEnemy,
        // cCircle and cFryMess from the first frame, including during SETUP, before their setup
        // calls have run.
        cMap = new MC_Map();
        cQuestItem = new MC_QuestItem();

        cChara = new MC_Character();
        cEnemy = new MC_QuestEnemy();
        cEnemy.init();
        cBattle = new Battle();
        cCircle = new MC_BattleCircle();
        cCircle.init();
        cQuestDeck = new MC_QuestDeck();
        cBattleEffect = new MC_BattleEffect();
        cBattleItem = new MC_BattleItem();
        cBattleItem.init();
        cBattleCountDown = new MC_BattleCountDown();


        cQuestUI = new MC_QuestUI();
        cQuestUI.init();

        cFryMess = new MC_QuestFryMess();

        // Every debug flag starts off. The array length comes from E_DEBUG.MAX, so it matches the
        // menu text list.
        bDebugMode = new bool[(int)E_DEBUG.MAX];
        for (int i = 0; i < (int)E_DEBUG.MAX; i++)
        {
            bDebugMode[i] = false;
        }

        // The loading bar is drawn at 0 here. Start resets and redraws it, and each setup step
        // then raises it.
        Singleton<MC_Loading>.getInstance.drawProgressBar();
        Singleton<MC_Loading>.getInstance.setBarCount(PROGRESS_INIT);
        Singleton<AssetBundleMng>.getInstance.logLoadAssetBundle();
    }

    private void Start()
    {
        Singleton<MC_Loading>.getInstance.reset();
        Singleton<MC_Loading>.getInstance.drawProgressBar();

        Debug.TimeStart();
    }

    private void OnDestroy()
    {
        // Only cTelop gets an explicit release call. The other managers are simply dropped.
        mtlSpriteDefault = null;

        cTelop.release();
        cTelop = null;

        cMap = null;
        cQuestItem = null;

        cChara = null;
        cEnemy = null;
        cBattle = null;
        cCircle = null;
        cQuestDeck = null;
        cBattleEffect = null;
        cBattleItem = null;
        cBattleCountDown = null;
        cQuestUI = null;
    }

    private void Update()
    {
        // Only one phase handler runs per frame. A handler that changes ePhase takes effect on the
        // next frame.
        switch (ePhase)
        {
            case E_PHASE.SETUP:
                _updateSetup();
                break;

            case E_PHASE.START:
                _updateStart();
                break;

            case E_PHASE.TALK:
                _updateTutorialTalk();
                break;

            case E_PHASE.FADE_IN:
                _updateFadeIn();
                break;

            case E_PHASE.PLAY:
                _updatePlay();
                break;

            case E_PHASE.BATTLE:
                _updateBattle();
                break;

            case E_PHASE.FADE_OUT:
                _updateFadeOut();
                break;
        }
        // These five managers are ticked in every phase, including SETUP and FADE_OUT, after the
        // phase handler has run.
        cChara.update();
        cQuestItem.update();
        cEnemy.update();
        cCircle.update();
        cFryMess.update();

        // Runs for every phase declared after FADE_IN: START, TALK, PLAY, BATTLE, GOAL, FADE_OUT
        // and CONNECT_WAIT. It does not run during SETUP or FADE_IN.
        if (ePhase > E_PHASE.FADE_IN)
        {
            cQuestUI.update();
            cTelop.update();
        }
    }

    /// <summary>
    /// アップデート
    /// </summary>
    private void _updateSetup()
    {
        // Item and character handle returned by the add calls in STAGE_OBJECT, reused across the
        // item, enemy and friend loops.
        int nCollection;
        // Each case does one loading step, moves eSubPhaseSetup on and raises the loading bar, so
        // the work is spread over several frames.
        switch (eSubPhaseSetup)
        {
            case E_SUB_PHASE_SETUP.LOCAL_DATA:
				// LOCAL_DATA fills every working list. Lists with an MC_GameData cache are taken
				// from it and read from the local DB only when the cached list is empty.
				Singleton<MC_Loading>.getInstance.setBarCount(PROGRESS_START);

                // アバタースキル情報
                cLTempAvatarSkill = Singleton<MC_GameData>.getInstance.listL_TempAvatarSkill;
                if (cLTempAvatarSkill.Count == 0)
                {
                    cLTempAvatarSkill = Singleton<MC_LocalData>.getInstance.loadData<L_TEMP_AVATAR_SKILL>(null , MC_LocalData.E_CONDITION.AND);
                }
                // バトルスキル情報
                cLTempBattleSkill = Singleton<MC_GameData>.getInstance.listL_TempBattleSkill;
                if (cLTempBattleSkill.Count == 0)
                {
                    cLTempBattleSkill = Singleton<MC_LocalData>.getInstance.loadData<L_TEMP_BATTLE_SKILL>(null , MC_LocalData.E_CONDITION.AND);
                }
                // アルケミー情報
                cLTempBattleSymbol = Singleton<MC_LocalData>.getInstance.loadData<L_TEMP_BATTLE_SYMBOL>(null , MC_LocalData.E_CONDITION.AND);
                if (cLTempBattleSymbol == null)
                {
                    cLTempBattleSymbol = new List<L_TEMP_BATTLE_SYMBOL>();
                }
                // ボーナスキャラクター
                cLTempBonusCharacter = Singleton<MC_GameData>.getInstance.listL_TempBonusCharacter;
                if (cLTempBonusCharacter.Count == 0)
                {
                    cLTempBonusCharacter = Singleton<MC_LocalData>.getInstance.loadData<L_TEMP_BONUS_CHARACTER>(null , MC_LocalData.E_CONDITION.AND);
                }
                // ボーナスシンボル
                cLTempBonusSymbol = Singleton<MC_GameData>.getInstance.listL_TempBonusSymbol;
                if (cLTempBonusSymbol.Count == 0)
                {
                    cLTempBonusSymbol = Singleton<MC_LocalData>.getInstance.loadData<L_TEMP_BONUS_SYMBOL>(null , MC_LocalData.E_CONDITION.AND);
                }
                // ボーナストレジャー
                cLTempBonusVolume = Singleton<MC_GameData>.getInstance.listL_TempBonusVolume;
                if (cLTempBonusVolume.Count == 0)
                {
                    cLTempBonusVolume = Singleton<MC_LocalData>.getInstance.loadData<L_TEMP_BONUS_VOLUME>(null , MC_LocalData.E_CONDITION.AND);
                }
                // キャストステータス情報
                cLTempCastStatus = Singleton<MC_LocalData>.getInstance.loadData<L_TEMP_CAST_STATUS>(null , MC_LocalData.E_CONDITION.AND);
                if (cLTempCastStatus == null)
                {
                    cLTempCastStatus = new List<L_TEMP_CAST_STATUS>();
                }
                // 先送りのミクコイン
                cLTempCoin = Singleton<MC_GameData>.getInstance.listL_TempCoin;
                if (cLTempCoin.Count == 0)
                {
                    cLTempCoin = Singleton<MC_LocalData>.getInstance.loadData<L_TEMP_COIN>(null , MC_LocalData.E_CONDITION.AND);
                }
                // カード情報
                cLTempDeck = Singleton<MC_GameData>.getInstance.listL_TempDeck;
                if (cLTempDeck.Count == 0)
                {
                    cLTempDeck = Singleton<MC_LocalData>.getInstance.loadData<L_TEMP_DECK>(null , MC_LocalData.E_CONDITION.AND);
                }
                // 敵情報
                cLTempEnemy = Singleton<MC_GameData>.getInstance.listL_TempEnemy;
                if (cLTempEnemy.Count == 0)
                {
                    cLTempEnemy = Singleton<MC_LocalData>.getInstance.loadData<L_TEMP_ENEMY>(null , MC_LocalData.E_CONDITION.AND);
                }
                // 敵詳細情報
                cLTempEnemyDetail = Singleton<MC_GameData>.getInstance.listL_TempEnemyDetail;
                if (cLTempEnemyDetail.Count == 0)
                {
                    cLTempEnemyDetail = Singleton<MC_LocalData>.getInstance.loadData<L_TEMP_ENEMY_DETAIL>(null , MC_LocalData.E_CONDITION.AND);
                }
                // 敵ドロップ情報
                cLTempEnemyDrop = Singleton<MC_GameData>.getInstance.listL_TempEnemyDrop;
                if (cLTempEnemyDrop.Count == 0)
                {
                    cLTempEnemyDrop = Singleton<MC_LocalData>.getInstance.loadData<L_TEMP_ENEMY_DROP>(null , MC_LocalData.E_CONDITION.AND);
                }
                // イベントポイント情報
                cLTempEventPoint = Singleton<MC_GameData>.getInstance.listL_TempEventPoint;
                if (cLTempEventPoint.Count == 0)
                {
                    cLTempEventPoint = Singleton<MC_LocalData>.getInstance.loadData<L_TEMP_EVENT_POINT>(null , MC_LocalData.E_CONDITION.AND);
                }
                if (cLTempEventPoint == null)
                {
                    cLTempEventPoint = new List<L_TEMP_EVENT_POINT>();
                }

                // クエスト仲間情報
                cLTempFriend = Singleton<MC_GameData>.getInstance.listL_TempFriend;
                if (cLTempFriend.Count == 0)
                {
                    cLTempFriend = Singleton<MC_LocalData>.getInstance.loadData<L_TEMP_FRIEND>(null , MC_LocalData.E_CONDITION.AND);
                }
                // 取得アイテム情報
                cLTempGetItem = Singleton<MC_LocalData>.getInstance.loadData<L_TEMP_GET_ITEM>(null , MC_LocalData.E_CONDITION.AND);
                if (cLTempGetItem == null)
                {
                    cLTempGetItem = new List<L_TEMP_GET_ITEM>();
                }
                // 音楽ファイル情報
                cLTempNote = Singleton<MC_GameData>.getInstance.listL_TempNote;
                if (cLTempNote.Count == 0)
                {
                    cLTempNote = Singleton<MC_LocalData>.getInstance.loadData<L_TEMP_NOTE>(null , MC_LocalData.E_CONDITION.AND);
                }

                // 回復タイル
                cLTempRecovery = Singleton<MC_GameData>.getInstance.listL_TempRecovery;
                if (cLTempRecovery.Count == 0)
                {
                    cLTempRecovery = Singleton<MC_LocalData>.getInstance.loadData<L_TEMP_RECOVERY>(null , MC_LocalData.E_CONDITION.AND);
                }
                // クエスト看板情報
                cLTempSignBoard = Singleton<MC_GameData>.getInstance.listL_TempSignboard;
                if (cLTempSignBoard.Count == 0)
                {
                    cLTempSignBoard = Singleton<MC_LocalData>.getInstance.loadData<L_TEMP_SIGNBOARD>(null , MC_LocalData.E_CONDITION.AND);
                }

                // スキル
                cLTempSkill = Singleton<MC_GameData>.getInstance.listL_TempSkill;
                if (cLTempSkill.Count == 0)
                {
                    cLTempSkill = Singleton<MC_LocalData>.getInstance.loadData<L_TEMP_SKILL>(null , MC_LocalData.E_CONDITION.AND);
                }
                cLTempSkillUpper = Singleton<MC_GameData>.getInstance.listL_TempSkillUpper;
                if (cLTempSkillUpper.Count == 0)
                {
                    cLTempSkillUpper =  Singleton<MC_LocalData>.getInstance.loadData<L_TEMP_SKILL_UPPER>(null , MC_LocalData.E_CONDITION.AND);
                }
                // Copies UPPER_VALUE into each skill whose four fields match an upper row:
                // TARGET_TYPE to TARGET_SET_ID, SKILL_CATEGORY to SKILL_TYPE, EFFECT_TYPE to
                // TARGET_PARAMATER, and TARGET_AMOUNT to TARGET_AMOUNT_TYPE. If two upper rows
                // match the same skill, the later row's value stays.
                if (cLTempSkillUpper != null && cLTempSkill != null)
                {
                    for (int i = 0; i < cLTempSkillUpper.Count; i++)
                    {
                        for (int j = 0; j < cLTempSkill.Count; j++)
                        {
                            if (cLTempSkillUpper[i].TARGET_TYPE == cLTempSkill[j].TARGET_SET_ID &&
                                cLTempSkillUpper[i].SKILL_CATEGORY == cLTempSkill[j].SKILL_TYPE &&
                                cLTempSkillUpper[i].EFFECT_TYPE == cLTempSkill[j].TARGET_PARAMATER &&
                                cLTempSkillUpper[i].TARGET_AMOUNT == cLTempSkill[j].TARGET_AMOUNT_TYPE)
                            {
                                cLTempSkill[j].UPPER_VALUE = cLTempSkillUpper[i].UPPER_VALUE;
                            }
                        }
                    }
                }

                // ステージ情報
                List<L_TEMP_STAGE> cL_TempStagelist = Singleton<MC_LocalData>.getInstance.loadData<L_TEMP_STAGE>(null , MC_LocalData.E_CONDITION.AND);
                // Only the first stage row is used, so the table must hold at least one row. The
                // stage name and EVENT_FLAG are published to singletons, and EVENT_FLAG later
                // chooses the BGM path, the navigation keys and which clear API is called.
                cLTempStage = cL_TempStagelist[0];
                Singleton<MC_GameMaster>.getInstance.sUserEventQuestStageName = cLTempStage.NAME;
                Singleton<MC_Config>.getInstance.nEventFlag = cLTempStage.EVENT_FLAG;
                // プレイヤーステータス
                List<L_TEMP_STATUS> cL_TempStatuslist = Singleton<MC_LocalData>.getInstance.loadData<L_TEMP_STATUS>(null , MC_LocalData.E_CONDITION.AND);
                // Only the first status row is used. When POINT_X and POINT_Y are both 0, the
                // quest counts as a first play and the player spawns on start tile 0.
                cL_TempStatus = cL_TempStatuslist[0];
                bFirstPlay = (cL_TempStatus.POINT_X == 0 && cL_TempStatus.POINT_Y == 0);

                // 宝
                cLTempTreasure = Singleton<MC_GameData>.getInstance.listL_TempTreasure;
                if (cLTempTreasure.Count == 0)
                {
                    cLTempTreasure = Singleton<MC_LocalData>.getInstance.loadData<L_TEMP_TREASURE>(null , MC_LocalData.E_CONDITION.AND);
                }


                // チュートリアル
                cUTutorial = Singleton<MC_LocalData>.getInstance.loadData<U_TUTORIAL>(null , MC_LocalData.E_CONDITION.AND);
                // The tutorial rows are copied into MC_GameData. The result screen rereads them
                // from the local DB in _updateFadeOut.
                Singleton<MC_GameData>.getInstance.copyParams<U_TUTORIAL>(cUTutorial);

                // 重複のないアバター情報
                cUserAvatar = Singleton<MC_GameData>.getInstance.listL_UserAvatar;
                if (cUserAvatar.Count == 0)
                {
                    cUserAvatar = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR>(null , MC_LocalData.E_CONDITION.AND);
                }
                cMBattleSound = Singleton<MC_LocalData>.getInstance.loadData<M_BATTLE_SOUND>();
                cMTargetSet = Singleton<MC_LocalData>.getInstance.loadData<M_TARGET_SET>();
                // Groups target rows by set. For example, rows (5,1), (5,3) and (7,2) give
                // {5:[1,3], 7:[2]}.
                dicTargetSetid = new Dictionary<int, List<int>>();
                for (int i = 0; i < cMTargetSet.Count; i++)
                {
                    if ( !dicTargetSetid.ContainsKey(cMTargetSet[i].TARGET_SET_ID))
                    {
                        dicTargetSetid.Add(cMTargetSet[i].TARGET_SET_ID, new List<int>());
                    }
                    dicTargetSetid[cMTargetSet[i].TARGET_SET_ID].Add(cMTargetSet[i].TARGET_ID);
                }


                // Records the time of this step under its enum name, then sets the next step.
                // ASSET_BUNDLE runs on the next frame.
                Debug.TimeLap(eSubPhaseSetup.ToString());
                eSubPhaseSetup = E_SUB_PHASE_SETUP.ASSET_BUNDLE;
                Singleton<MC_Loading>.getInstance.setBarCount(PROGRESS_LOAD_LOCAL);
                break;

            case E_SUB_PHASE_SETUP.ASSET_BUNDLE:
                // ----------------------------------
                // ダウンロードリストの追加
                // ----------------------------------
                // ステージ素材
                M_ASSET_BUNDLE_LIST_2 cAsset = Singleton<MC_GameData>.getInstance.dicM_AssetBundleList2[cLTempStage.RESOURCES_PATH.ToLower()];
                // APIで取得する素材
                GetAssetBundleAPI cGetAssetAPI = new GetAssetBundleAPI(cAsset, _onGetAssetBundleAPI);
                Singleton<MC_ApiAssetMng>.getInstance.createApi("GetAssetBundleAPI_" + cAsset.ASSET_BUNDLE_NAME, cGetAssetAPI);
                Singleton<MC_ApiAssetMng>.getInstance.request("GetAssetBundleAPI_" + cAsset.ASSET_BUNDLE_NAME);

                // クエスト共通素材
                cAsset = Singleton<MC_GameData>.getInstance.dicM_AssetBundleList2["quest"];
                // APIで取得する素材
                cGetAssetAPI = new GetAssetBundleAPI(cAsset, _onGetAssetBundleAPI);
                Singleton<MC_ApiAssetMng>.getInstance.createApi("GetAssetBundleAPI_" + cAsset.ASSET_BUNDLE_NAME, cGetAssetAPI);
                Singleton<MC_ApiAssetMng>.getInstance.request("GetAssetBundleAPI_" + cAsset.ASSET_BUNDLE_NAME);

                // バトル素材
                cAsset = Singleton<MC_GameData>.getInstance.dicM_AssetBundleList2["battle_prefabs"];
                // APIで取得する素材
                cGetAssetAPI = new GetAssetBundleAPI(cAsset, _onGetAssetBundleAPI);
                Singleton<MC_ApiAssetMng>.getInstance.createApi("GetAssetBundleAPI_" + cAsset.ASSET_BUNDLE_NAME, cGetAssetAPI);
                Singleton<MC_ApiAssetMng>.getInstance.request("GetAssetBundleAPI_" + cAsset.ASSET_BUNDLE_NAME);

                // バトルエフェクト素材
                cAsset = Singleton<MC_GameData>.getInstance.dicM_AssetBundleList2["battle_effect_001"];
                cGetAssetAPI = new GetAssetBundleAPI(cAsset, _onGetAssetBundleAPI);
                Singleton<MC_ApiAssetMng>.getInstance.createApi("GetAssetBundleAPI_" + cAsset.ASSET_BUNDLE_NAME, cGetAssetAPI);
                Singleton<MC_ApiAssetMng>.getInstance.request("GetAssetBundleAPI_" + cAsset.ASSET_BUNDLE_NAME);
                // 敵素材
                dicKey_Enemy = new Dictionary<string,int>();
                for ( int i = 0; i < cLTempEnemy.Count; i++ )
                {
                    if ( !dicKey_Enemy.ContainsKey(cLTempEnemy[i].ASSET_PATH.ToLower()) )
                    {
                        dicKey_Enemy.Add(cLTempEnemy[i].ASSET_PATH.ToLower() , 0);
                    }
                }
                for ( int i = 0; i < cLTempEnemyDetail.Count; i++ )
                {
                    if ( !dicKey_Enemy.ContainsKey(cLTempEnemyDetail[i].ASSET_PATH.ToLower()) )
                    {
                        dicKey_Enemy.Add(cLTempEnemyDetail[i].ASSET_PATH.ToLower() , 0);
                    }
                }
                foreach ( KeyValuePair<string , int> kvp in dicKey_Enemy )
                {
                    cAsset = Singleton<MC_GameData>.getInstance.dicM_AssetBundleList2[kvp.Key];
                    cGetAssetAPI = new GetAssetBundleAPI(cAsset , _onGetAssetBundleAPI);
                    Singleton<MC_ApiAssetMng>.getInstance.createApi("GetAssetBundleAPI_" + cAsset.ASSET_BUNDLE_NAME , cGetAssetAPI);
                    Singleton<MC_ApiAssetMng>.getInstance.request("GetAssetBundleAPI_" + cAsset.ASSET_BUNDLE_NAME);
                }
                // Requests a cut-in bundle for each deck card that has a skill. Rows are skipped
                // when SKILL_ID is 0 or below, when the card is missing from dicM_Card, or when
                // that bundle key is already registered. The bundle name is the card's ASSET_PATH
                // plus "_cutin", lowercased: "Card01" becomes "card01_cutin".
                for ( int i = 0; i < cLTempDeck.Count; i++ )
                {
                    if ( cLTempDeck[i].SKILL_ID <= 0 )
                    {
                        continue;
                    }
                    if ( !Singleton<MC_GameData>.getInstance.dicM_Card.ContainsKey(cLTempDeck[i].CARD_ID.ToString()) )
                    {
                        continue;
                    }
                    M_CARD m_Card = Singleton<MC_GameData>.getInstance.dicM_Card[cLTempDeck[i].CARD_ID.ToString()];
                    if ( m_Card == null )
                    {
                        continue;
                    }
                    cAsset = Singleton<MC_GameData>.getInstance.dicM_AssetBundleList2[(m_Card.ASSET_PATH + "_cutin").ToLower()];
                    if ( Singleton<MC_ApiAssetMng>.getInstance.isContainsKey("GetAssetBundleAPI_" + cAsset.ASSET_BUNDLE_NAME) )
                    {
                        continue;
                    }
                    cGetAssetAPI = new GetAssetBundleAPI(cAsset , _onGetAssetBundleAPI);
                    Singleton<MC_ApiAssetMng>.getInstance.createApi("GetAssetBundleAPI_" + cAsset.ASSET_BUNDLE_NAME , cGetAssetAPI);
                    Singleton<MC_ApiAssetMng>.getInstance.request("GetAssetBundleAPI_" + cAsset.ASSET_BUNDLE_NAME);
                }

                // ----------------------------------
                // 素材の取得
                // ----------------------------------
                for ( int i = 0; i < (int)E_SE.MAX; i++ )
                {
                    Singleton<MC_Sound>.getInstance.loadAudioClip_notUnload(MC_QuestDef.SE_NAME[i]);
                }
                for ( int i = 0; i < (int)E_BATTLE_SE.MAX; i++ )
                {
                    Singleton<MC_Sound>.getInstance.loadAudioClip_notUnload(MC_QuestDef.SE_BATTLE_NAME[i]);
                }
                List<M_EFFECT> cMEffect = Singleton<MC_LocalData>.getInstance.loadData<M_EFFECT>();
                for ( int i = 0; i < cMEffect.Count; i++ )
                {
                    Singleton<MC_Sound>.getInstance.loadAudioClip_notUnload(cMEffect[i].SE);
                }

                // These seven stage sounds are loaded from the stage's own RESOURCES_PATH, so each
                // stage bundle has to contain clips with these names.
                Singleton<MC_Sound>.getInstance.loadAudioClip_notUnload("Sound_Increase", cLTempStage.RESOURCES_PATH);
                Singleton<MC_Sound>.getInstance.loadAudioClip_notUnload("Sound_Jump", cLTempStage.RESOURCES_PATH);
                Singleton<MC_Sound>.getInstance.loadAudioClip_notUnload("Sound_LargeJump", cLTempStage.RESOURCES_PATH);
                Singleton<MC_Sound>.getInstance.loadAudioClip_notUnload("Sound_SmallDamage", cLTempStage.RESOURCES_PATH);
                Singleton<MC_Sound>.getInstance.loadAudioClip_notUnload("Sound_LargeDamage", cLTempStage.RESOURCES_PATH);
                Singleton<MC_Sound>.getInstance.loadAudioClip_notUnload("Sound_Recovery", cLTempStage.RESOURCES_PATH);
                Singleton<MC_Sound>.getInstance.loadAudioClip_notUnload("Sound_Warp", cLTempStage.RESOURCES_PATH);

                // ----------------------------------
                // 素材の取得
                // ----------------------------------
                Dictionary<string, int> dicKey_EventPoint = new Dictionary<string, int>();
                for (int i = 0; i < cLTempEnemy.Count; i++)
                {
                    if ( !dicKey_Enemy.ContainsKey(cLTempEnemy[i].ASSET_PATH.ToLower()) )
                    {
                        dicKey_Enemy.Add(cLTempEnemy[i].ASSET_PATH.ToLower() , 0);
                    }
                }
                // Event points need both their sound bundle and their asset bundle. Both
                // lowercased paths go into one set, so a bundle shared by several points, or used
                // for both purposes, is requested only once.
                for ( int i = 0; i < cLTempEventPoint.Count; i++ )
                {
                    if ( !dicKey_EventPoint.ContainsKey(cLTempEventPoint[i].SOUND_PATH.ToLower()) )
                    {
                        dicKey_EventPoint.Add(cLTempEventPoint[i].SOUND_PATH.ToLower() , 0);
                    }
                    if ( !dicKey_EventPoint.ContainsKey(cLTempEventPoint[i].ASSET_PATH.ToLower()) )
                    {
                        dicKey_EventPoint.Add(cLTempEventPoint[i].ASSET_PATH.ToLower() , 0);
                    }
                }
                foreach (KeyValuePair<string, int> kvp in dicKey_EventPoint)
                {
                    cAsset = Singleton<MC_GameData>.getInstance.dicM_AssetBundleList2[kvp.Key];
                    cGetAssetAPI = new GetAssetBundleAPI(cAsset, _onGetAssetBundleAPI);
                    Singleton<MC_ApiAssetMng>.getInstance.createApi("GetAssetBundleAPI_" + cAsset.ASSET_BUNDLE_NAME, cGetAssetAPI);
                    Singleton<MC_ApiAssetMng>.getInstance.request("GetAssetBundleAPI_" + cAsset.ASSET_BUNDLE_NAME);
                }

				// Sets the bar to PROGRESS_ASSET_DL. From here _onGetAssetBundleAPI adds 2 for
				// each bundle that finishes, until RESOURCE sets PROGRESS_SETUP_RESOURCE.
				Debug.TimeLap(eSubPhaseSetup.ToString());
                Singleton<MC_Loading>.getInstance.setBarCount(PROGRESS_ASSET_DL);
				eSubPhaseSetup = E_SUB_PHASE_SETUP.RESOURCE;
                break;

            case E_SUB_PHASE_SETUP.RESOURCE:
                // Returns every frame while any bundle request is still connecting. The step
                // advances only after all downloads end, since the sprite loads below need those
                // bundles.
                if (Singleton<MC_ApiAssetMng>.getInstance.isConnect())
                {
                    return;
                }
				
                // ----------------------------------
                // グラフィックロード
                // ----------------------------------
                // クエスト共通パーツ
                Singleton<GX_Sprite>.getInstance.add("MC_SP_Quest", Singleton<AssetBundleMng>.getInstance.getAssetBundle("quest").LoadAssetWithSubAssets<Sprite>("MC_SP_Quest") , GX_Sprite.E_LOAD_TYPE.GAME);
                // The quest sprite sheets are registered with GX_Sprite under fixed keys that
                // later calls use, such as getSprite("MC_SP_QuestUI", ...) for the speed and auto
                // buttons.
                Singleton<GX_Sprite>.getInstance.add("MC_SP_QuestUI", Singleton<AssetBundleMng>.getInstance.getAssetBundle("quest").LoadAssetWithSubAssets<Sprite>("MC_SP_QuestUI") , GX_Sprite.E_LOAD_TYPE.GAME);
                // バトル素材
                Singleton<GX_Sprite>.getInstance.add("Cutin_SkillCombo", Singleton<AssetBundleMng>.getInstance.getAssetBundle("battle_prefabs").LoadAsset<Sprite>("Cutin_SkillCombo") , GX_Sprite.E_LOAD_TYPE.GAME);

                // ----------------------------------
                // 音声素材
                // ----------------------------------
                // クエスト共通SE
                Singleton<MC_Sound>.getInstance.loadAudioClip_notUnload(MC_QuestDef.SE_NAME[(int)E_SE.GET], "quest");
                // Each event point's sound is loaded from that point's own bundle, named by its
                // lowercased SOUND_PATH and requested in ASSET_BUNDLE.
                for ( int i = 0; i < cLTempEventPoint.Count; i++ )
                {
                    Singleton<MC_Sound>.getInstance.loadAudioClip_notUnload(cLTempEventPoint[i].SOUND_NAME, cLTempEventPoint[i].SOUND_PATH.ToLower());
                }



                Debug.TimeLap(eSubPhaseSetup.ToString());
                Singleton<MC_Loading>.getInstance.setBarCount(PROGRESS_SETUP_RESOURCE);
                eSubPhaseSetup = E_SUB_PHASE_SETUP.STAGE_TILE;
                break;

            case E_SUB_PHASE_SETUP.STAGE_TILE:
                // ----------------------------------
                // 背景
                // ----------------------------------
                goBg = Instantiate(Singleton<AssetBundleMng>.getInstance.getAssetBundle(cLTempStage.RESOURCES_PATH.ToLower()).LoadAsset("Backgrounds")) as GameObject;
                goBg.transform.SetParent(GameObject.Find("Quest/3DWorld/BG").transform);
                goBg.transform.localPosition = new Vector3(0f, 0f, Z_POS_BACKGROUND);

                // カメラカバーオブジェクト
                GameObject goTempCam = Singleton<AssetBundleMng>.getInstance.getAssetBundle(cLTempStage.RESOURCES_PATH.ToLower()).LoadAsset<GameObject>("InCameraObject");
                if (null != goTempCam)
                {
                    goCameraObject = Instantiate<GameObject>(goTempCam) as GameObject;
                    goCameraObject.transform.SetParent(GameObject.Find("Quest/3DWorld/BG").transform);
                }

                // Builds the tile map from MAP_DATA, the Tiles asset and the recovery table. It is
                // given this scene so map code can call back into it. All of 3DWorld is then set
                // to 3DWorld's own layer with the shared shaders.
                cMap.setup(this, cLTempStage.MAP_DATA, Singleton<AssetBundleMng>.getInstance.getAssetBundle(cLTempStage.RESOURCES_PATH.ToLower()).LoadAsset("Tiles"), GameObject.Find("Quest/3DWorld/Tile") , cLTempRecovery);
                setMaterial_Shader(GameObject.Find("Quest/3DWorld"), GameObject.Find("Quest/3DWorld").gameObject.layer);

                Debug.TimeLap(eSubPhaseSetup.ToString());
                eSubPhaseSetup = E_SUB_PHASE_SETUP.STAGE_OBJECT;
                Singleton<MC_Loading>.getInstance.setBarCount(PROGRESS_SETUP_STAGE);
                break;


            case E_SUB_PHASE_SETUP.STAGE_OBJECT:
                // ----------------------------------
                // アイテム
                // ----------------------------------
                List<MC_TileBase> cItemTile;
                // ミクコイン
                cItemTile = cMap.getItemTilePos(MC_Map.E_TYPE.COIN);
                // For each coin tile, the first coin row whose ID matches the tile index and is
                // not yet collected is placed. A collected row only skips to the next row; it does
                // not end the search. The row index j is passed in, so _getItem can later mark
                // that exact row as collected.
                for (int i = 0; i < cItemTile.Count; i++)
                {
                    for ( int j = 0; j < cLTempCoin.Count; j++ )
                    {
                        if (int.Parse(cLTempCoin[j].ID) == cItemTile[i].nTileIdx)
                        {
                            // Local情報反映用
                            if (cLTempCoin[j].IS_GET != 0)
                            {
                                continue;
                            }

                            nCollection = cQuestItem.addItem(cItemTile[i].vecPos, GameObject.Find("Quest/3DWorld/Item"), cItemTile[i].eTile, j);
                            listItemId.Add(nCollection);
                            break;
                        }
                    }
                }
                // 宝
                cItemTile = cMap.getItemTilePos(MC_Map.E_TYPE.TREASURE);
                for ( int i = 0; i < cItemTile.Count; i++ )
                {
                    for ( int j = 0; j < cLTempTreasure.Count; j++ )
                    {
                        if ( int.Parse(cLTempTreasure[j].ID) == cItemTile[i].nTileIdx )
                        {
                            // Local情報反映用
                            if ( cLTempTreasure[j].IS_GET != 0 )
                            {
                                continue;
                            }

                            nCollection = cQuestItem.addItem( cItemTile[i].vecPos , GameObject.Find( "Quest/3DWorld/Item" ) , cItemTile[i].eTile , j );
                            listItemId.Add( nCollection );
                            break;
                        }
                    }
                }
                // 音楽ファイル
                cItemTile = cMap.getItemTilePos(MC_Map.E_TYPE.NOTE);
                for ( int i = 0; i < cItemTile.Count; i++ )
                {
                    for ( int j = 0; j < cLTempNote.Count; j++ )
                    {
                        if ( (int)cLTempNote[j].ID == cItemTile[i].nTileIdx )
                        {
                            // Local情報反映用
                            if ( cLTempNote[j].IS_GET != 0 )
                            {
                                continue;
                            }

                            nCollection = cQuestItem.addItem( cItemTile[i].vecPos , GameObject.Find( "Quest/3DWorld/Item" ) , cItemTile[i].eTile , j );
                            listItemId.Add( nCollection );
                            break;
                        }
                    }
                }
                // イベントポイント
                cItemTile = cMap.getItemTilePos(MC_Map.E_TYPE.EVENT_POINT);
                for ( int i = 0; i < cItemTile.Count; i++ )
                {
                    for ( int j = 0; j < cLTempEventPoint.Count; j++ )
                    {
                        if ( int.Parse(cLTempEventPoint[j].EVENT_POINT_ID) == cItemTile[i].nTileIdx )
                        {
                            // Local情報反映用
                            if ( cLTempEventPoint[j].IS_GET != 0 )
                            {
                                continue;
                            }

                            // Event points use addItem_ep because their display asset comes from
                            // each row's own bundle and asset name, not from a fixed item prefab.
                            nCollection = cQuestItem.addItem_ep( cLTempEventPoint[j].ASSET_PATH.ToLower() , cLTempEventPoint[j].ASSET_NAME , cItemTile[i].vecPos, GameObject.Find("Quest/3DWorld/Item"), cItemTile[i].eTile , j );
                            listItemId.Add(nCollection);
                            break;
                        }
                    }
                }
                

                // ----------------------------------
                // 敵
                // ----------------------------------
                List<MC_TileBase> cStartTiles;
                cStartTiles = cMap.getStartTilePos(MC_Map.E_TYPE.ENEMY);
                // Unlike the item loops, this loop has no break. Every undefeated enemy row whose
                // ENEMY_GROUP_ID equals the start tile index spawns an enemy there, and each
                // detail row of that group is attached as a battle member.
                for (int i = 0; i < cStartTiles.Count; i++)
                {
                    for (int j = 0; j < cLTempEnemy.Count; j++)
                    {
                        if (cLTempEnemy[j].ENEMY_GROUP_ID == cStartTiles[i].nTileIdx)
                        {
                            // Local情報反映用
                            if (cLTempEnemy[j].IS_DEFEAT != 0)
                            {
                                continue;
                            }

                            nCollection = cEnemy.addEnemy(cStartTiles[i].vecPos, GameObject.Find("Quest/3DWorld/Enemy"), cLTempEnemy[j], j);

                            for (int k = 0; k < cLTempEnemyDetail.Count; k++)
                            {
                                if (cLTempEnemyDetail[k].ENEMY_GROUP_ID == cLTempEnemy[j].ENEMY_GROUP_ID)
                                {
                                    cEnemy.addEnemy_battle(nCollection, cLTempEnemyDetail[k], cLTempEnemyDrop, k , cLTempSkill);
                                }
                            }
                            listEnemyId.Add(nCollection);
                        }
                    }
                }


                // ----------------------------------
                // プレイヤー
                // ----------------------------------
                for (int i = 0; i < cUserAvatar.Count; i++)
                {
                    if (cUserAvatar[i].IS_ACTIVE == 0)
                    {
                        continue;
                    }

                    Vector3 vecLoadPosition;
                    if (bFirstPlay)
                    {
                        vecLoadPosition = (Vector3)cMap.getStartTilePos(0);
                    }
                    else
                    {
                        vecLoadPosition = new Vector3((float)cL_TempStatus.POINT_X, (float)cL_TempStatus.POINT_Y, 0f);
                    }
                    nPlayerId = cChara.addChara(vecLoadPosition, GameObject.Find("Quest/3DWorld/Chara"), MC_Character.E_CHARA.PLAYER, cUserAvatar[i], 0 , cLTempSkill , cLTempBattleSkill );
                    break;
                }


                // ----------------------------------
                // 初期位置に配置される可能性があるタイルの情報
                // ----------------------------------
                cStartTiles = cMap.getStartTilePos(MC_Map.E_TYPE.FRIEND);
                if (null != cStartTiles && 0 <= cStartTiles.Count)
                {
                    for (int i = 0; i < cStartTiles.Count; i++)
                    {
                        for (int j = 0; j < cLTempFriend.Count; j++)
                        {
                            if (cLTempFriend[j].ID == cStartTiles[i].nTileIdx)
                            {
                                // Local情報反映用
                                if (cLTempFriend[j].IS_EXEC != 0)
                                {
                                    continue;
                                }

                                nCollection = cChara.addChara(cStartTiles[i].vecPos, GameObject.Find("Quest/3DWorld/Chara"), MC_Character.E_CHARA.FRIEND, cLTempFriend[j], j , cLTempSkill , cLTempBattleSkill);
                                listFriendId.Add(nCollection);
                            }
                        }
                    }
                }

                // ----------------------------------
                // プレイヤーの矢印
                // ----------------------------------
                goPlayerArrow = Instantiate(Singleton<AssetBundleMng>.getInstance.getAssetBundle("quest").LoadAsset("Quest_Player_Arrow")) as GameObject;
                // The arrow stays hidden until SEARCH finds a free-choice tile and enters WAIT.
                goPlayerArrow.SetActive(false);
                goPlayerArrow.transform.SetParent(GameObject.Find("Quest/3DWorld/Chara").transform);

                // Each call goes through the objects actAllGameObject visits under 3DWorld and
                // gives them the layer passed in. They run in this order, so an object visited by
                // all three ends on the Chara layer.
                setMaterial_Shader(GameObject.Find("Quest/3DWorld"), GameObject.Find("Quest/3DWorld/Item").gameObject.layer);
                setMaterial_Shader(GameObject.Find("Quest/3DWorld"), GameObject.Find("Quest/3DWorld/Enemy").gameObject.layer);
                setMaterial_Shader(GameObject.Find("Quest/3DWorld"), GameObject.Find("Quest/3DWorld/Chara").gameObject.layer);
                Debug.TimeLap(eSubPhaseSetup.ToString());
                Singleton<MC_Loading>.getInstance.setBarCount(PROGRESS_SETUP_OBJECT);
                eSubPhaseSetup = E_SUB_PHASE_SETUP.UI_QUEST;
                break;


            case E_SUB_PHASE_SETUP.UI_QUEST:
                // ゲームスピード
                fSpeed = (float)Singleton<MC_PlayerPrefs>.getInstance.getData(MC_PlayerPrefs.E_KEY.QUEST_SPEEDUP);
                if (fSpeed != 1.0f && fSpeed != 1.5f)
                {
                    fSpeed = 1.0f;
                }

                cQuestUI.setupQuestUI();
                // Items collected earlier in this quest and kept in the local DB are replayed into
                // the UI, so a resumed quest shows its previous pickups.
                for (int i = 0; i < cLTempGetItem.Count; i++)
                {
                    cQuestUI.updateGetItem(cLTempGetItem[i]);
                }

                // タッチエリア作成
                {
                    // Builds a fully transparent image that stretches over the whole touch area.
                    // It must be named FieldTouch, because onClick and onSwipe choose their action
                    // by switching on go.name.
                    GameObject goBase = GameObject.Find("Quest/UI_Canvas/Quest_UI/TouchArea") as GameObject;

                    GameObject goTarget = GX_ugUtility.createImage("FieldTouch", goBase, Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Common", "_Blank_Black"));
                    goTarget.GetComponent<RectTransform>().localPosition = Vector3.zero;
                    goTarget.GetComponent<RectTransform>().anchorMin = Vector2.zero;
                    goTarget.GetComponent<RectTransform>().anchorMax = Vector2.one;
                    goTarget.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
                    goTarget.AddComponent<MC_MouseEvent_Avatar>();
                    goTarget.GetComponent<MC_MouseEvent_Avatar>().onShortTap = onClick;
                    goTarget.GetComponent<MC_MouseEvent_Avatar>().onSwipe = onSwipe;
                    goTarget.GetComponent<MC_MouseEvent_Avatar>().onLongTap = onMapLongTap;

                    goTarget.GetComponent<MC_MouseEvent_Avatar>().setup(0.3f);
                }

                Debug.TimeLap(eSubPhaseSetup.ToString());
                Singleton<MC_Loading>.getInstance.setBarCount(PROGRESS_SETUP_UI);
                eSubPhaseSetup = E_SUB_PHASE_SETUP.UI_BATTLE;
                break;


            case E_SUB_PHASE_SETUP.UI_BATTLE:
                // The battle UI, battle logic, symbol circle, battle items, countdown and deck are
                // set up now, before the first encounter, even though the battle UI stays hidden
                // until a battle starts.
                cQuestUI.setupBattleUI();

                // 戦闘
                cBattle.init(this);
                // アルケミー
                cCircle.setup(cLTempBattleSymbol);
                // バトルアイテム
                cBattleItem.setup();
                // カウントダウン
                cBattleCountDown.setup();
                // デッキ
                cQuestDeck.init();
                cQuestDeck.setup(cLTempDeck , cLTempSkill);

                

                // 演出表示場所設定
                {
                    // Creates a stretched container named Telop under the canvas and preloads
                    // every telop type into it. _updateStart later finds it by the path
                    // Quest/UI_Canvas/Telop.
                    GameObject goBase = GameObject.Find("Quest/UI_Canvas/");

                    GameObject goTarget = GX_ugUtility.createGo("Telop", goBase);
                    goTarget.GetComponent<RectTransform>().localPosition = Vector3.zero;
                    goTarget.GetComponent<RectTransform>().anchorMin = Vector2.zero;
                    goTarget.GetComponent<RectTransform>().anchorMax = Vector2.one;
                    goTarget.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
                
                    cTelop.setup(goTarget);

                    for (int i = 0; i < (int)MC_Telop.E_TELOP.MAX; i++)
                    {
                        cTelop.load((MC_Telop.E_TELOP)i);
                    }
                }
                Debug.TimeLap(eSubPhaseSetup.ToString());
                Singleton<MC_Loading>.getInstance.setBarCount(PROGRESS_SETUP_UI_BATTLE);
                eSubPhaseSetup = E_SUB_PHASE_SETUP.COMPLETE;
                break;


            case E_SUB_PHASE_SETUP.COMPLETE:
                // Quest draw parts registered by now are drawn once, so they are visible when play
                // begins.
                foreach (GameObject goPart in listDrawParts_Quest)
                {
                    goPart.GetComponent<MC_DrawStyle>().draw();
                }
                cFryMess.setup();

                cQuestUI.update();
                updateHpBar();


                // The stage, quest and enemy bundles are unloaded once their assets have been
                // instantiated. dicKey_Enemy is cleared and set to null afterwards.
                Singleton<AssetBundleMng>.getInstance.unload(cLTempStage.RESOURCES_PATH.ToLower(), false, false);
                Singleton<AssetBundleMng>.getInstance.unload("quest", false, false);

                foreach ( KeyValuePair<string , int> kvp in dicKey_Enemy )
                {
                    Singleton<AssetBundleMng>.getInstance.unload(kvp.Key , false , false );
                }
                dicKey_Enemy.Clear();
                dicKey_Enemy = null;

                Singleton<MC_Loading>.getInstance.setBarCount(PROGRESS_COMPLETE);
                // START runs on the next frame. The setup machine is not re-entered, because
                // ePhase never returns to SETUP.
                ePhase = E_PHASE.START;

                Debug.TimeLap(eSubPhaseSetup.ToString());
                UnityEngine.Debug.Log(Debug.EndTime_ToString_InLaptime());
                break;
        }

    }

    private void _updateStart()
    {
        // Runs for exactly one frame. It moves the telop and enemy displays to their final
        // parents, hides the battle UI and places the camera before TALK.
        cTelop.setParent(GameObject.Find("Quest/UI_Canvas/Telop"));
        cEnemy.setParent(cQuestUI.goBattleUI.transform.FindChild("Enemy").gameObject);
        cQuestUI.goBattleUI.SetActive(false);

        // Puts the camera X_OFFSET_CAM_POS to the right of the player. vecCamOriginPos keeps that
        // x with a fixed height of 3.5 and depth of -20, which _updatePlay reuses every frame.
        cCam3d.gameObject.transform.localPosition = new Vector3(cChara.getWorldPos(nPlayerId).x + X_OFFSET_CAM_POS, cCam3d.gameObject.transform.localPosition.y, cCam3d.gameObject.transform.localPosition.z);
        vecCamOriginPos = cCam3d.transform.localPosition;
        vecCamOriginPos.y = 3.5f;
        vecCamOriginPos.z = -20.0f;

        cCam3d.GetComponent<MC_ShakeObject>().setPos_origin(new Vector3(cChara.getWorldPos(nPlayerId).x + X_OFFSET_CAM_POS, vecCamOriginPos.y, vecCamOriginPos.z));
        if ( goCameraObject )
        {
            goCameraObject.transform.localPosition = new Vector3(cChara.getWorldPos(nPlayerId).x + X_OFFSET_CAM_POS, -3f, Z_POS_GET_ITEM);
        }

        // チュートリアル
        if (Singleton<MC_GameData>.getInstance.cU_Status.IS_TUTORIAL_DONE == 0)
        {
            Singleton<MC_Navigation>.getInstance.drawNavigation("Tutorial01", "");
            // 赤四角ロゴの非表示　ロゴ表示とゲームシーンのロゴ表示と赤四角ロゴ表示のゲームで、Boolは組み合わせて一箇所で処理して良いが
            // 分岐を明確化するため複数処理する
            Singleton<MC_Loading>.getInstance.hideProgressBar();
        }

        // First call after load. Because fSpeedPrev starts at 0, it always pushes the saved speed
        // to the player and the enemies.
        switchQuestSpeed();
        ePhase = E_PHASE.TALK;
    }

    private void _updateTutorialTalk()
    {
        // ナビゲーションが終了したら何かを読み込んだりはする
        if (Singleton<MC_Navigation>.getInstance.isLoading() ||
            Singleton<MC_TipsMng>.getInstance.isDraw() ||
            Singleton<MC_WindowMng>.getInstance.isDrawWindow() ||
            !cChara.isLoadComplete(nPlayerId)
            )
        {
            return;
        }

        // Event quests, where EVENT_FLAG is not 0, take their BGM from RESOURCES_PATH plus
        // "_Music"; for example "stage01" becomes "stage01_Music".
        if ( 0 == Singleton<MC_Config>.getInstance.nEventFlag )
        {
            MC_BattleMaster.playBgm(cLTempStage.NOTE_LV, cLTempStage.RESOURCES_PATH);
        }
        else
        {
            MC_BattleMaster.playBgm(cLTempStage.NOTE_LV, cLTempStage.RESOURCES_PATH + "_Music");
        }

        Singleton<MC_Loading>.getInstance.startFadeIn();
        ePhase = E_PHASE.FADE_IN;
    }

    private void _updateFadeIn()
    {
        // PLAY starts only after the fade has finished, so input cannot move the player while the
        // screen is still fading in.
        if (Singleton<MC_Loading>.getInstance.isFade())
        {
            return;
        }
        ePhase = E_PHASE.PLAY;
    }

    private void _updatePlay()
    {
        // While tips, a window or the connection icon is showing, the whole frame is skipped,
        // camera tracking included.
        if ( Singleton<MC_TipsMng>.getInstance.isDraw() ||
             Singleton<MC_WindowMng>.getInstance.isDrawWindow()||
            Singleton<MC_IconConnect>.getInstance.isDraw()
 )
        {
            return;
        }

        Vector3 vecPos;
        switch (eSubPhasePlay)
        {
            case E_SUB_PHASE_PLAY.START:
                // Goes to AFTER, not SEARCH, so the starting tile is checked for enemies, friends,
                // items and tile effects first.
                eSubPhasePlay = E_SUB_PHASE_PLAY.AFTER;
                MC_BattleMaster.playSe(E_SE.J_QUEST_START);
                break;

            case E_SUB_PHASE_PLAY.SEARCH:
                // SEARCH does nothing until the player is idle. The speed setting and the
                // stage-start navigation are handled before the next move is chosen.
                if (!cChara.isWait(nPlayerId))
                {
                    break;
                }

                switchQuestSpeed();
                // When the navigation on the start tile is shown, the frame ends and SEARCH runs
                // again on a later frame.
                if (_drawStageStartNavigation())
                {
                    return;
                }

                
                if (!bDebugMode[(int)E_DEBUG.CHARA_MOVE_FREE])
                {
                    vecPos = cChara.getTilePos(nPlayerId);
                    // In normal play the map picks the next direction from the player's tile. The
                    // CHARA_MOVE_FREE debug flag forces R_FREE, so every step waits for input.
                    eNextDir = cMap.searchPlayerMoveDir((int)vecPos.x, (int)vecPos.y);
                }
                else
                {
                    eNextDir = E_MOVE_DIR.R_FREE;
                }

                // R_NON leaves the sub-phase at SEARCH, so the search repeats each frame. R_FREE
                // shows the arrow and waits for a tap. Any other result walks the player one tile
                // and steps every enemy once.
                if (eNextDir == E_MOVE_DIR.R_NON)
                {

                }
                else if (eNextDir == E_MOVE_DIR.R_FREE) 
                {
                    eSubPhasePlay = E_SUB_PHASE_PLAY.WAIT;
                    goPlayerArrow.SetActive(true);
                }
                else
                {
                    _walkChara( eNextDir );
                    _walkEnemy_Pattern();

                    eSubPhasePlay = E_SUB_PHASE_PLAY.AFTER;
                }
                break;

            case E_SUB_PHASE_PLAY.WAIT:
                switchQuestSpeed();

                if (bMapLongTap)
                {
                    _inputCharaMove();
                }

                break;

            case E_SUB_PHASE_PLAY.AFTER:
                // AFTER waits for the player to stop. It then checks enemy, friend and item
                // contact in that order. A check that returns true ends the frame, and AFTER runs
                // again next frame, when that contact has been used up and the next check can run.
                if (!cChara.isWait(nPlayerId))
                {
                    break;
                }

                //計画にない処理
                if (_checkEnemyEncounter())
                {
                    break;
                }
                if (_checkFriendEncounter())
                {
                    break;
                }
                //計画にない処理
                if (_checkItemEncounter())
                {
                    break;
                }

                switchQuestSpeed();

                vecPos = cChara.getTilePos(nPlayerId);
                // The tile type is stored in eNowTiletype, where _drawStageStartNavigation also
                // reads it during the next SEARCH.
                eNowTiletype = cMap.getTileType((int)vecPos.x, (int)vecPos.y);

                // Tile effects are started by the map. Warp and auto-move tiles leave the
                // sub-phase at AFTER, so the checks run again once the resulting movement
                // finishes.
                cMap.playGimmickAction((int)vecPos.x, (int)vecPos.y);
                if (eNowTiletype == MC_Map.E_TYPE.WARP_I)
                {
                    //何もしない
                }
                else if (cMap.isAutoMoveTile(eNowTiletype))
                {
                    //何もしない
                }
                else if (eNowTiletype == MC_Map.E_TYPE.GORL)
                {
                    // With GOAL_TO_START on, reaching the goal puts the player back on start tile
                    // 0 and stays in AFTER instead of finishing the quest.
                    if ( bDebugMode[ (int)E_DEBUG.GOAL_TO_START ] )
                    {
                        vecPos = (Vector3)cMap.getStartTilePos(0);
                        cChara.setPos(nPlayerId, vecPos);
                        cChara.setAnim_fixed(nPlayerId , MC_Avatar.E_ANIM.RESET);
                    }
                    else
                    {
                        eSubPhasePlay = E_SUB_PHASE_PLAY.GOAL;
                        playTelop(MC_Telop.E_TELOP.QUEST_CREAR);
                        Singleton<AudioMng>.getInstance.stopBGM(0.0f);
                        MC_BattleMaster.playSe(MC_QuestDef.E_SE.J_QUEST_GOAL);
                        MC_BattleMaster.playSe(MC_QuestDef.E_SE.V_QUEST_STAGE_CLEAR);
                    }
                }
                else
                {
                    // Any other tile returns to SEARCH. On a reverse tile the R navigation is
                    // shown first; that return also skips this frame's camera update.
                    eSubPhasePlay = E_SUB_PHASE_PLAY.SEARCH;

                    // リバースタイルならメッセージを出したい
                    if (eNowTiletype == MC_Map.E_TYPE.REVARSE)
                    {
                        if (Singleton<MC_Navigation>.getInstance.drawNavigation("Quest", "R"))
                        {
                            return;
                        }
                    }
                }
                break;

            case E_SUB_PHASE_PLAY.GOAL:
                // Leaves the goal only when the goal animation, the clear telop and all playing
                // SEs have finished. It then fades to white with the logo and sets the result
                // scene.
                if (!cChara.isGoalAnimComplete(nPlayerId) || !cTelop.isAnimComplete() || Singleton<AudioMng>.getInstance.isPlaySe()) 
                {
                    break;
                }

                eNextScene = MC_GameMain.E_SCENE.QUEST_RESULT;
                Singleton<MC_Loading>.getInstance.setFadeColor(Color.white);
                Singleton<MC_Loading>.getInstance.drawLogo();
                Singleton<MC_Loading>.getInstance.setDrawMode(MC_Loading.E_DRAW_MODE.MIKU);

                Singleton<MC_Loading>.getInstance.startFadeOut();
                ePhase = E_PHASE.FADE_OUT;
                break;
            case E_SUB_PHASE_PLAY.GAME_OVER:
                // GAME_OVER is entered through setGameOver from a lost battle or a confirmed
                // retire. It waits only for the telop, then fades out towards the home scene.
                if ( !cTelop.isAnimComplete() )
                {
                    break;
                }

                eNextScene = MC_GameMain.E_SCENE.HOME;
                Singleton<MC_Loading>.getInstance.setFadeColor(Color.white);
                Singleton<MC_Loading>.getInstance.drawLogo();
                Singleton<MC_Loading>.getInstance.setDrawMode(MC_Loading.E_DRAW_MODE.MIKU);

                Singleton<MC_Loading>.getInstance.startFadeOut();
                ePhase = E_PHASE.FADE_OUT;
                break;
        }

        //このあとにカメラ制御

        // カメラの移動
        vecPos = cChara.getWorldPos(nPlayerId);
        if ( !bDebugMode[ (int)E_DEBUG.CHARA_MOVE_FREE ] )
        {
            cCam3d.GetComponent<MC_ShakeObject>().setPos_origin(new Vector3(vecPos.x + X_OFFSET_CAM_POS , vecCamOriginPos.y , vecCamOriginPos.z ));
        }
        else
        {
            cCam3d.GetComponent<MC_ShakeObject>().setPos_origin(new Vector3(vecPos.x, vecPos.y, vecPos.z - 7f));
        }
        

        if ( goCameraObject )
        {
            goCameraObject.transform.localPosition = new Vector3( vecPos.x + X_OFFSET_CAM_POS , 0f , Z_POS_BACKGROUND);
        }

        // プレイヤー矢印の移動
        vecPos.y += 0.2f;                           // 位置修正
        vecPos.z -= 5f;
        goPlayerArrow.transform.localPosition = vecPos;
    }

    private void _updateBattle()
    {
        // Battle steps pause while tips, a window or the connection icon is showing. The retire
        // and continue windows rely on this to stop the battle flow.
        if (Singleton<MC_TipsMng>.getInstance.isDraw() ||
            Singleton<MC_WindowMng>.getInstance.isDrawWindow() ||
            Singleton<MC_IconConnect>.getInstance.isDraw()
            )
        {
            return;
        }

        switch (eSubPhaseBattle)
        {
            // 戦闘前アニメ開始
            case E_SUB_PHASE_BATTLE.START:
                // Hides the player, items, enemies and friends on the map, and starts the
                // out-animation of every quest draw part.
                _drawChange(false);
                for (int i = 0; i < listDrawParts_Quest.Count; i++)
                {
                    listDrawParts_Quest[i].GetComponent<MC_DrawStyle>().startActOut();
                }

                eSubPhaseBattle = E_SUB_PHASE_BATTLE.START_WAIT;
                break;
            // 戦闘前アニメ終了待ち
            case E_SUB_PHASE_BATTLE.START_WAIT:
                cQuestUI.goBattleUI.SetActive(true);
                // nBattleType is set in _checkEnemyEncounter; any value other than 0 plays the
                // boss start telop.
                if (cBattle.nBattleType == 0)
                {
                    playTelop(MC_Telop.E_TELOP.BATTLE_START);
                }
                else
                {
                    playTelop(MC_Telop.E_TELOP.BATTLE_START_BOSS);
                }

                playBattleSE(MC_QuestDef.E_BATTLE_SE.J_BATTLE_START);
                playTelop(MC_Telop.E_TELOP.BATTLE_DECK_LIGHT);

                for (int i = 0; i < listDrawParts_Battle.Count; i++)
                {
                    listDrawParts_Battle[i].GetComponent<MC_DrawStyle>().startActIn();
                }
                eSubPhaseBattle = E_SUB_PHASE_BATTLE.BATTLE_DRAW_WAIT;
                break;

            case E_SUB_PHASE_BATTLE.BATTLE_DRAW_WAIT:
                // Returns while any battle draw part is still animating. Once all have finished,
                // the deck and the enemy display switch to battle mode.
                for (int i = 0; i < listDrawParts_Battle.Count; i++)
                {
                    if (listDrawParts_Battle[i].GetComponent<MC_DrawStyle>().isDrawAnim())
                    {
                        return;
                    }
                }

                drawstartBattle();

                eSubPhaseBattle = E_SUB_PHASE_BATTLE.BATTLE;
                break;

            // 戦闘中
            case E_SUB_PHASE_BATTLE.BATTLE:
                // cBattle.update drives the fight until something calls endBattlePhase, which
                // moves this machine to END.
                cBattle.update();
                break;

            // 戦闘後アニメ開始
            case E_SUB_PHASE_BATTLE.END:
                // Brings the quest draw parts back, removes dropped items, and removes the enemy
                // just fought from the map and from listEnemyId.
                for (int i = 0; i < listDrawParts_Quest.Count; i++)
                {
                    listDrawParts_Quest[i].GetComponent<MC_DrawStyle>().startActIn();
                }

                cBattleItem.deleteDropItem_all();
                deleteEncounterEnemy();

                eSubPhaseBattle = E_SUB_PHASE_BATTLE.END_WAIT;
                break;
            // 戦闘後アニメ終了待ち
            case E_SUB_PHASE_BATTLE.END_WAIT:
                // After the quest parts finish animating, the battle UI is hidden, the auto
                // button's sprite is reset to off and the map objects are shown. eSubPhasePlay is
                // still AFTER from the encounter, so play continues with the checks on the same
                // tile.
                for (int i = 0; i < listDrawParts_Quest.Count; i++)
                {
                    if (listDrawParts_Quest[i].GetComponent<MC_DrawStyle>().isDrawAnim())
                    {
                        return;
                    }
                }
                cQuestUI.goBattleUI.SetActive(false);
                cQuestUI.goBattleAutoBtn.GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_QuestUI", "autobtn_off.png");
                _drawChange(true);
                ePhase = E_PHASE.PLAY;

                // ゲームオーバー
                if (!isAlivePlayer())
                {
                    setGameOver();
                }
                break;

            // ゲームオーバー
            case E_SUB_PHASE_BATTLE.GAMEOVER:
                // Fades to white with the logo and sets the home scene as the next scene.
                eNextScene = MC_GameMain.E_SCENE.HOME;
                Singleton<MC_Loading>.getInstance.setFadeColor(Color.white);
                Singleton<MC_Loading>.getInstance.drawLogo();
                Singleton<MC_Loading>.getInstance.setDrawMode(MC_Loading.E_DRAW_MODE.MIKU);

                Singleton<MC_Loading>.getInstance.startFadeOut();
                ePhase = E_PHASE.FADE_OUT;
                break;
        }
    }

    private void _updateFadeOut()
    {
        // Nothing runs until the fade-out has finished. After that this handler runs once, because
        // both branches change the scene or the phase.
        if (Singleton<MC_Loading>.getInstance.isFade())
        {
            return;
        }

        // For a clear, the collected-item rows are totalled by type. For example, EXP 30, EXP 20
        // and GP 100 give nEXP 50 and nGp 100. Card, avatar and material rows add one ITEM_ID
        // each, and their COUNT is not used.
        if (eNextScene == MC_GameMain.E_SCENE.QUEST_RESULT)
        {
            //! ミクコイン
            int nMikuCoin = 0;
            //! EXP
            int nEXP = 0;
            //! GP
            int nGp = 0;
            //! 歓声     
            int nYELL = 0;
            //! ノート
            int nNote = 0;
            //! イベントポイント
            int nEp = 0;
            //! カードリスト
            List<int> arrCardId = new List<int>();
            //! アバターリスト
            List<int> arrAvatarId = new List<int>();
            //! 素材リスト
            List<int> arrMaterialId = new List<int>();

            // ゲット項目
            for (int i = 0; i < cLTempGetItem.Count; i++)
            {
                switch ((E_ITEM)cLTempGetItem[i].TYPE)
                {
                    case E_ITEM.EXP:
                        nEXP += cLTempGetItem[i].COUNT;
                        break;
                    case E_ITEM.GP:
                        nGp += cLTempGetItem[i].COUNT;
                        break;
                    case E_ITEM.YELL:
                        nYELL += cLTempGetItem[i].COUNT;
                        break;
                    case E_ITEM.MIKUCOIN:
                        nMikuCoin += cLTempGetItem[i].COUNT;
                        break;
                    case E_ITEM.NOTE:
                        nNote += cLTempGetItem[i].COUNT;
                        break;
                    case E_ITEM.EP:
                        nEp += cLTempGetItem[i].COUNT;
                        break;
                    case E_ITEM.CARD:
                        arrCardId.Add(cLTempGetItem[i].ITEM_ID);
                        break;
                    case E_ITEM.AVATAR:
                        arrAvatarId.Add(cLTempGetItem[i].ITEM_ID);
                        break;
                    case E_ITEM.MATERIAL:
                        arrMaterialId.Add(cLTempGetItem[i].ITEM_ID);
                        break;
                }
            }


            // 保有項目
            List<U_TUTORIAL> cUTutorial = Singleton<MC_LocalData>.getInstance.loadData<U_TUTORIAL>(null , MC_LocalData.E_CONDITION.AND);

            // 宝箱
            int nIsCheckConfirm = 0;
            // The treasure flag sent to the server is the first treasure row's IS_GET, or 0 when
            // the stage has no treasure.
            if (0 < cLTempTreasure.Count)
            {
                nIsCheckConfirm = cLTempTreasure[0].IS_GET;
            }

            // フレンドID
            int nFriendId = cLTempFriend[0].FRIEND_ID;

            // イベントポイントリスト
            List<L_TEMP_EVENT_POINT> cLEp = new List<L_TEMP_EVENT_POINT>();
            // Only event points whose IS_GET is exactly 1 are sent, and only the event clear API
            // takes them.
            if ( null != cLTempEventPoint )
            {
                for ( int i = 0; i < cLTempEventPoint.Count; i++ )
                {
                    if ( cLTempEventPoint[i].IS_GET == 1 )
                    {
                        cLEp.Add( cLTempEventPoint[i] );
                    }
                }
            }

            // EVENT_FLAG 0 calls ClearUserQuestAPI. Any other value calls ClearUserEventQuestAPI,
            // which also takes the EP total and the event-point list. Both report back to
            // _onClearUserQuestAPI.
            if ( 0 == Singleton<MC_Config>.getInstance.nEventFlag )
            {
                ClearUserQuestAPI cClearUserQuestAPI = new ClearUserQuestAPI(cLTempStage.AREA_ID , cLTempStage.STAGE_ID , cLTempStage.QUEST_ID , nEXP , nGp , nYELL , nNote , nIsCheckConfirm , nMikuCoin , nFriendId ,
                                                                                arrCardId , arrAvatarId , arrMaterialId , cL_TempStatus.CONTINUE_COUNT , cLTempTreasure , cLTempEnemyDetail , cLTempCoin , cUTutorial , _onClearUserQuestAPI);
                Singleton<MC_ApiMng>.getInstance.createApi("ClearUserQuestAPI" , cClearUserQuestAPI);
                Singleton<MC_ApiMng>.getInstance.request("ClearUserQuestAPI");
            }
            else
            {
                ClearUserEventQuestAPI cClearUserEventQuestAPI = new ClearUserEventQuestAPI(cLTempStage.AREA_ID , cLTempStage.STAGE_ID , cLTempStage.QUEST_ID , nEXP , nGp , nYELL , nEp , nNote , nIsCheckConfirm , nMikuCoin ,  nFriendId ,
                                                                                arrCardId , arrAvatarId , arrMaterialId , cL_TempStatus.CONTINUE_COUNT , cLTempTreasure , cLTempEnemyDetail , cLTempCoin , cLEp , cUTutorial , _onClearUserQuestAPI);
                Singleton<MC_ApiMng>.getInstance.createApi("ClearUserEventQuestAPI" , cClearUserEventQuestAPI);
                Singleton<MC_ApiMng>.getInstance.request("ClearUserEventQuestAPI");
            }

            // The totals are also stored in MC_GameMaster, where the result scene can read them.
            // The scene then waits in CONNECT_WAIT for the API callback.
            Singleton<MC_GameMaster>.getInstance.nUserEventQuestGetGp = nGp;
            Singleton<MC_GameMaster>.getInstance.nUserEventQuestGetExp = nEXP;
            Singleton<MC_GameMaster>.getInstance.nUserEventQuestGetYell = nYELL;
            Singleton<MC_GameMaster>.getInstance.nUserEventQuestGetNoteLv = cLTempStage.NOTE_LV;
            ePhase = E_PHASE.CONNECT_WAIT;
        }
        else
        {
            _nextScene();
        }

        //素材解放
        Singleton<AssetBundleMng>.getInstance.unload( "battle_prefabs" , false , false );
        Singleton<AssetBundleMng>.getInstance.unload("battle_effect_001", false , false);
    }

    private void _nextScene()
    {
        // The quest's local tables are removed before the scene changes. That happens on a
        // confirmed clear and when leaving for home.
        MC_BattleMaster.removeQuestLocalData();
        Singleton<MC_GameMain>.getInstance.changeScene(eNextScene);
    }


    /// <summary>
    /// APIのコールバック：クリアチェック
    /// </summary>
    /// <param name="bConnect">true = 成功</param>
    private void _onClearUserQuestAPI(bool bConnect)
    {
        // On failure nothing happens and ePhase stays CONNECT_WAIT, so the scene does not move on
        // without a successful clear request.
        if (!bConnect)
        {
            return;
        }
        _nextScene();
    }

    /// <summary>
    /// AssetBundle素材ロード、アセットバンドル読み込み完了
    /// </summary>
    private void _onGetAssetBundleAPI( string sKey , AssetBundle assetBundle )
    {
        // Each bundle that loads raises the bar by 2. Starting from 39, ten bundles bring it to
        // 59, until RESOURCE sets 70. A null bundle does not move the bar.
        if (null == assetBundle)
        {
            return;
        }

        int nBar = (int)Singleton<MC_Loading>.getInstance.getBarCount();
        nBar += 2;

        Singleton<MC_Loading>.getInstance.setBarCount(nBar);
    }

    /// <summary>
    /// APIのコールバック：コンティニュー
    /// </summary>
    /// <param name="bConnect">true = 成功</param>
    private void _onContinueBattleAPI( bool bConnect )
    {
        // The continue is applied only when the call succeeds and nErrorCode is 0. Code 103 opens
        // the Win_NotMikuCoin window. Any other error code does nothing.
        if ( !bConnect )
        {
            return;
        }
        if ( Singleton<MC_GameMaster>.getInstance.nErrorCode == 0 )
        {
            // A continue increases CONTINUE_COUNT, restores full HP, refreshes the bar, restores
            // the deck, the current enemy and the player, restarts the BGM and resumes the battle.
            cL_TempStatus.CONTINUE_COUNT++;
            cL_TempStatus.HP = cL_TempStatus.HP_TOTAL;

            updateHpBar();
            cQuestDeck.continuePlayer();
            cEnemy.continueEnemy(cBattle.nEncounterEnemyId);
            cChara.continueChara(nPlayerId);

            MC_BattleMaster.playBgm(cLTempStage.NOTE_LV , cLTempStage.RESOURCES_PATH);
            cBattle.continueGame();
            Singleton<MC_WindowMng>.getInstance.closeWindow(0);
        }
        else if ( Singleton<MC_GameMaster>.getInstance.nErrorCode == 103 )
        {
            MC_BattleMaster.drawWindow("Win_NotMikuCoin" , onWindowClick);
        }
    }


    /// <summary>
    /// 敵エンカウントチェック
    /// </summary>
    /// <returns>表示できればtrue</returns>
    private bool _checkEnemyEncounter()
    {

        // On a V_0_0_60 build the NOT_ENEMY_ENCOUNTER debug flag turns this check off. On any
        // other version the check always runs.
        if (!MC_Master.isVarsion(MC_Master.E_VERSION.V_0_0_60) ||
             ( MC_Master.isVarsion(MC_Master.E_VERSION.V_0_0_60) && !bDebugMode[ (int)E_DEBUG.NOT_ENEMY_ENCOUNTER ] ))
        {
            Vector3 vecPlayer = cChara.getTilePos(nPlayerId);
            for (int i = 0; i < listEnemyId.Count; i++)
            {
                Vector3 vecEnemy = cEnemy.getTilePos(listEnemyId[i]);
                // Contact means the player and an enemy share the same tile position. A boss
                // (BATTLE_TYPE 1) shows the Boss navigation and other enemies show E. If it shows,
                // the function returns true without starting a battle, and AFTER checks again on a
                // later frame.
                if (vecPlayer == vecEnemy)
                {
                    // ボスならメッセージを出したい
                    if (cLTempEnemy[cEnemy.getQuestEnemyDBIdx(listEnemyId[i])].BATTLE_TYPE == 1)
                    {
                        if (Singleton<MC_Navigation>.getInstance.drawNavigation("Quest", "Boss"))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (Singleton<MC_Navigation>.getInstance.drawNavigation("Quest", "E"))
                        {
                            return true;
                        }
                    }

                    // Starts the battle with this enemy's handle and enters BATTLE/START. The row
                    // is marked IS_BATTLE and saved at once, so the local data shows this fight
                    // even before it ends.
                    cBattle.setup(cQuestDeck, cEnemy, cBattleEffect, listEnemyId[i]);
                    ePhase = E_PHASE.BATTLE;
                    eSubPhaseBattle = E_SUB_PHASE_BATTLE.START;
                    cBattle.nBattleType = cLTempEnemy[cEnemy.getQuestEnemyDBIdx(listEnemyId[i])].BATTLE_TYPE;

                    // local保存用に反映
                    cLTempEnemy[cEnemy.getQuestEnemyDBIdx(listEnemyId[i])].IS_BATTLE = 1;
                    saveLocalData();

                    return true;
                }
            }
        }
        return false;
    }


    /// <summary>
    /// 仲間エンカウントチェック
    /// </summary>
    /// <returns>表示できればtrue</returns>
    private bool _checkFriendEncounter()
    {
        // A friend on the player's tile that has not been met yet (IS_MEET 0) triggers a one-time
        // greeting. The F navigation comes first, then IS_MEET is set so that later passes skip
        // this friend.
        Vector3 vecPlayer = cChara.getTilePos(nPlayerId);
        for (int i = 0; i < listFriendId.Count; i++)
        {
            Vector3 vecFriend = cChara.getTilePos(listFriendId[i]);
            if (vecPlayer == vecFriend)
            {
                if (cLTempFriend[cChara.getDbIdx(listFriendId[i])].IS_MEET != 0)
                {
                    continue;
                }

                if (Singleton<MC_Navigation>.getInstance.drawNavigation("Quest", "F"))
                {
                    return true;
                }

                cLTempFriend[cChara.getDbIdx(listFriendId[i])].IS_MEET = 1;

                cChara.setAnim(nPlayerId, MC_Avatar.E_ANIM.WAVEHAND);
                cChara.playAnim_FriendEncounter(listFriendId[i]);

                //！演出実行 
                cTelop.play(MC_Telop.E_TELOP.QUEST_FRIEND_ENCOUNTER);
                MC_BattleMaster.playSe(MC_QuestDef.E_SE.J_QUEST_FRIEND_GET);

                // local保存用に反映
                saveLocalData();

                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// アイテム取得チェック
    /// </summary>
    /// <returns>表示できればtrue</returns>
    private bool _checkItemEncounter()
    {
        // While any friend is still animating, the function returns true, which holds AFTER in
        // place. Item pickup and tile effects wait until every friend is idle.
        if (0 < listFriendId.Count)
        {
            int idx;
            for (idx = 0; idx < listFriendId.Count; idx++)
            {
                if (!cChara.isWait(listFriendId[idx]))
                {
                    break;
                }
            }

            if (idx < listFriendId.Count)
            {
                return true;
            }
        }

        Vector3 vecPlayer = cChara.getTilePos(nPlayerId);
        for (int i = 0; i < listItemId.Count; i++)
        {
            Vector3 vecItem = cQuestItem.getTilePos(listItemId[i]);

            // A pickup happens when an item shares the player's tile. Treasure and note items may
            // first show their T or N navigation; coins and event points show none.
            if (vecPlayer == vecItem)
            {
                // コインの場合は画面が邪魔になるのでメッセージ表示をしない
                if (cQuestItem.getQuestItemType(listItemId[i]) == MC_QuestItem.E_QUESTITEM.COIN)
                {

                }
                else if (cQuestItem.getQuestItemType(listItemId[i]) == MC_QuestItem.E_QUESTITEM.TREASURE)
                {
                    if (Singleton<MC_Navigation>.getInstance.drawNavigation("Quest", "T"))
                    {
                        return true;
                    }
                }
                else if (cQuestItem.getQuestItemType(listItemId[i]) == MC_QuestItem.E_QUESTITEM.NOTE)
                {
                    if (Singleton<MC_Navigation>.getInstance.drawNavigation("Quest", "N"))
                    {
                        return true;
                    }
                }


                _getItem(listItemId[i]);
                cQuestItem.playGetAnim(listItemId[i]);
                // The handle is removed so the item is not picked up twice. The function returns
                // straight afterwards, so the i-- has no effect on the loop.
                listItemId.RemoveAt(i--);

                // local保存用に反映
                saveLocalData();

                return true;

            }
        }
        return false;
    }


    /// <summary>
    /// キャラクター移動実行
    /// </summary>
    private void _inputCharaMove()
    {
        
        // Acts only in PLAY/WAIT with an idle player, because a tap on FieldTouch arrives through
        // onClick whatever the phase.
        if ( ePhase != E_PHASE.PLAY || 
             eSubPhasePlay != E_SUB_PHASE_PLAY.WAIT ||
             cChara == null ||
             !cChara.isWait(nPlayerId) )
        {
            return;
        }

        if ( ! bDebugMode[ (int)E_DEBUG.CHARA_MOVE_FREE ] )
        {
            if ( !bReversal )
            {
                // Compares the player's 3D y with the tap converted to 3D: the tap's UI world y
                // times fCamRatio, plus the camera's local y. For example, with UI y 1.0, ratio 2
                // and camera y 3.5 the tap maps to 5.5, so a player at y 4 goes R_UP, or R_DOWN
                // when bReversal is set.
                if ( cChara.getWorldPos( nPlayerId ).y <
                    cCamUI.ScreenToWorldPoint( Input.mousePosition ).y * fCamRatio + cCam3d.transform.localPosition.y )
                {
                    eNextDir = E_MOVE_DIR.R_UP;
                }
                else
                {
                    eNextDir = E_MOVE_DIR.R_DOWN;
                }
            }
            else
            {
                if ( cChara.getWorldPos( nPlayerId ).y <
                    cCamUI.ScreenToWorldPoint( Input.mousePosition ).y * fCamRatio + cCam3d.transform.localPosition.y )
                {
                    eNextDir = E_MOVE_DIR.R_DOWN;
                }
                else
                {
                    eNextDir = E_MOVE_DIR.R_UP;
                }
            }
        }
        else
        {
            // In free-move debug, the side of the UI world x=0 the tap lands on picks right or
            // left, and the height picks up or down.
            if ( 0.0f <= cCamUI.ScreenToWorldPoint( Input.mousePosition ).x )
            {
                if ( !bReversal )
                {
                    if ( cChara.getWorldPos( nPlayerId ).y <
                        cCamUI.ScreenToWorldPoint( Input.mousePosition ).y * fCamRatio + cCam3d.transform.localPosition.y )
                    {
                        eNextDir = E_MOVE_DIR.R_UP;
                    }
                    else
                    {
                        eNextDir = E_MOVE_DIR.R_DOWN;
                    }
                }
                else
                {
                    if ( cChara.getWorldPos( nPlayerId ).y <
                        cCamUI.ScreenToWorldPoint( Input.mousePosition ).y * fCamRatio + cCam3d.transform.localPosition.y )
                    {
                        eNextDir = E_MOVE_DIR.R_DOWN;
                    }
                    else
                    {
                        eNextDir = E_MOVE_DIR.R_UP;
                    }
                }
            }
            else
            {
                if ( !bReversal )
                {
                    if ( cChara.getWorldPos( nPlayerId ).y <
                        cCamUI.ScreenToWorldPoint( Input.mousePosition ).y * fCamRatio + cCam3d.transform.localPosition.y )
                    {
                        eNextDir = E_MOVE_DIR.L_UP;
                    }
                    else
                    {
                        eNextDir = E_MOVE_DIR.L_DOWN;
                    }
                }
                else
                {
                    if ( cChara.getWorldPos( nPlayerId ).y <
                        cCamUI.ScreenToWorldPoint( Input.mousePosition ).y * fCamRatio + cCam3d.transform.localPosition.y )
                    {
                        eNextDir = E_MOVE_DIR.L_DOWN;
                    }
                    else
                    {
                        eNextDir = E_MOVE_DIR.L_UP;
                    }
                }
            }
            int nMoveDir;
            Vector3 vecPlayer = cChara.getTilePos( nPlayerId );
            // In free-move mode the chosen direction is tested as a bit against the mask of
            // allowed directions for the tile. A blocked direction returns with the sub-phase
            // still at WAIT.
            nMoveDir = cMap.searchEnemyMoveDir( (int)vecPlayer.x , (int)vecPlayer.y );
            if ( ( nMoveDir & (int)( eNextDir ) ) == 0 )
            {
                return;
            }
        }

        // Moves the player one tile, steps every enemy, hides the arrow and goes to AFTER.
        _walkChara( eNextDir );
        _walkEnemy_Pattern();
        goPlayerArrow.SetActive( false );
        eSubPhasePlay = E_SUB_PHASE_PLAY.AFTER;
    }

    /// <summary>
    /// キャラクター移動
    /// </summary>
    /// <param name="x">始点位置</param>
    /// <param name="y">始点位置</param>
    /// <param name="eDir">方向</param>
    /// <param name="nDis">距離</param>
    private void _moveChara(int x, int y, E_MOVE_DIR eDir, int nDis)
    {
        // Finds the tile nDis steps away in eDir and clears bReversal. It stores the tile in the
        // status row first, so a save taken during or after the walk resumes there.
        Vector3 vecPos = MC_Map.getNextTilePos(x, y, eDir, nDis);

        // 逆走してたら直しとく
        bReversal = false;

        //! ローカルのステータス更新
        cL_TempStatus.POINT_X = (int)vecPos.x;
        cL_TempStatus.POINT_Y = (int)vecPos.y;

        cChara.walkChara(nPlayerId, eDir, vecPos);
    }


    /// <summary>
    /// キャラクター滑走
    /// </summary>
    /// <param name="x">始点位置</param>
    /// <param name="y">始点位置</param>
    /// <param name="eDir">方向</param>
    /// <param name="nDis">距離</param>
    private void _skateChara( int x , int y , E_MOVE_DIR eDir , int nDis )
    {
        // Same as _moveChara except for the skate animation, and bReversal is left unchanged.
        Vector3 vecPos = MC_Map.getNextTilePos( x , y , eDir , nDis );

        //! ローカルのステータス更新
        cL_TempStatus.POINT_X = (int)vecPos.x;
        cL_TempStatus.POINT_Y = (int)vecPos.y;

        cChara.skateChara( nPlayerId , eDir , vecPos );
    }

    /// <summary>
    /// キャラクター移動
    /// </summary>
    /// <param name="eDir">方向</param>
    private void _walkChara(E_MOVE_DIR eDir)
    {
        // Plays the step sound and walks exactly one tile from the player's current tile. Taps,
        // swipes and the auto search all use it.
        Vector3 vecPos = cChara.getTilePos(nPlayerId);

        MC_BattleMaster.playSe( MC_QuestDef.E_SE.S_QUEST_MOVE );
        _moveChara((int)vecPos.x, (int)vecPos.y, eDir, 1);
    }


    /// <summary>
    /// 敵移動
    /// </summary>
    private void _walkEnemy_Pattern()
    {
        int nMoveDir;
        Vector3 vecEnemy;
        // Every remaining enemy takes one step per player step. Its possible directions come from
        // the map's mask for its own tile, and cEnemy.movePattern makes the choice.
        for (int i = 0; i < listEnemyId.Count; i++)
        {
            vecEnemy = cEnemy.getTilePos(listEnemyId[i]);
            nMoveDir = cMap.searchEnemyMoveDir((int)vecEnemy.x, (int)vecEnemy.y);
            cEnemy.movePattern(listEnemyId[i], nMoveDir, 1);
        }
    }


    /// <summary>
    /// 表示制御
    /// </summary>
    private void _drawChange(bool bDraw)
    {
        // Shows or hides every map object, including items, enemies and friends, together with the
        // player. The battle start and end sequences call it.
        cChara.setActive(nPlayerId, bDraw);
        for (int i = 0; i < listItemId.Count; i++)
        {
            cQuestItem.setActive(listItemId[i], bDraw);
        }
        for (int i = 0; i < listEnemyId.Count; i++)
        {
            cEnemy.setActive(listEnemyId[i], bDraw);
        }
        for (int i = 0; i < listFriendId.Count; i++)
        {
            cChara.setActive(listFriendId[i], bDraw);
        }

    }

    /// <summary>
    /// 取得アイテム実行
    /// </summary>
    /// <param name="nItemId">取得アイテム</param>
    private void _getItem(int nItemId)
    {
        // nItemIdx is the table row index that STAGE_OBJECT passed to addItem. The matching row of
        // the right table is marked IS_GET so that saves and the clear request include it.
        int nItemIdx = cQuestItem.getDbIdx(nItemId);
        if (cQuestItem.getQuestItemType(nItemId) == MC_QuestItem.E_QUESTITEM.COIN)
        {
            cLTempCoin[nItemIdx].IS_GET = 1;
            // A coin grants GP equal to the row's GP value. A treasure grants one E_ITEM.MIKUCOIN
            // entry.
            addGetItem(E_ITEM.GP, cLTempCoin[nItemIdx].GP, 0, string.Empty, string.Empty);
            Singleton<MC_Sound>.getInstance.loadPlaySE(MC_QuestDef.SE_NAME[(int)E_SE.GET], "quest");
        }
        else if (cQuestItem.getQuestItemType(nItemId) == MC_QuestItem.E_QUESTITEM.TREASURE)
        {
            cLTempTreasure[nItemIdx].IS_GET = 1;
            addGetItem(E_ITEM.MIKUCOIN, 1, 0, string.Empty, string.Empty);
            Singleton<MC_Sound>.getInstance.loadPlaySE(MC_QuestDef.SE_NAME[(int)E_SE.GET], "quest");
        }
        else if (cQuestItem.getQuestItemType(nItemId) == MC_QuestItem.E_QUESTITEM.NOTE)
        {
            // A note raises the stage's NOTE_LV by one and restarts the BGM at the new level, so
            // the music changes as soon as the note is picked up.
            cLTempNote[nItemIdx].IS_GET = 1;
            addGetItem(E_ITEM.NOTE, 1, 0, string.Empty, string.Empty);
            cLTempStage.NOTE_LV++;
            cTelop.play(MC_Telop.E_TELOP.QUEST_MUSIC_LV_UP);
            MC_BattleMaster.playSe(MC_QuestDef.E_SE.J_QUEST_NOTE_GET);
            MC_BattleMaster.playSe(MC_QuestDef.E_SE.V_QUEST_LV_UP);
            MC_BattleMaster.playBgm(cLTempStage.NOTE_LV , cLTempStage.RESOURCES_PATH);
        }
        else if ( cQuestItem.getQuestItemType( nItemId ) == MC_QuestItem.E_QUESTITEM.EVENT_POINT )
        {
            cLTempEventPoint[nItemIdx].IS_GET = 1;
            // An event point grants its row's EVENT_POINT_VALUE as EP and plays its own sound.
            addGetItem( E_ITEM.EP , cLTempEventPoint[nItemIdx].EVENT_POINT_VALUE , 0 , string.Empty , string.Empty );
            Singleton<MC_Sound>.getInstance.loadPlaySE(cLTempEventPoint[nItemIdx].SOUND_NAME, string.Empty);
        }

    }

    /// <summary>
    /// ステージ開始ナビゲーション実行
    /// </summary>
    private bool _drawStageStartNavigation()
    {
        string str;
        string strNavId;
        // Builds the key for the navigation shown on the start tile. For example, area 2, stage 3,
        // quest 4 gives ("Quest", "N2-3-4"), or ("EventQuest", "E2-3-4") when EVENT_FLAG is 1.
        // Area 1, stage 1, quest 0 uses the QuestStart entry instead.
        if (Singleton<MC_Config>.getInstance.nEventFlag == 1)
        {
            strNavId = "E";
            str = "EventQuest";
        }
        else
        {
            strNavId = "N";
            str = "Quest";
        }
        // Off the start tile it returns false, so SEARCH continues.
        if (eNowTiletype == MC_Map.E_TYPE.START)
        {
            // １−１−１はクエストスタートナビゲーションを呼び出す
            if (cLTempStage.AREA_ID == 1 && cLTempStage.STAGE_ID == 1 && cLTempStage.QUEST_ID == 0)
            {
                return Singleton<MC_Navigation>.getInstance.drawNavigation("Quest", "QuestStart");
            }
            else
            {
                string strParam = string.Format("{0}{1}-{2}-{3}", strNavId, cLTempStage.AREA_ID, cLTempStage.STAGE_ID, cLTempStage.QUEST_ID);
                return Singleton<MC_Navigation>.getInstance.drawNavigation(str, strParam);
            }
        }
        return false;
    }

    /// <summary>
    /// クエスト用倍速操作
    /// </summary>
    private void switchQuestSpeed()
    {
        // Pushes the speed only when it has changed since the last push. SEARCH, WAIT and AFTER
        // call this, so a toggle takes effect at the next such frame, not mid-move.
        if (fSpeed == fSpeedPrev)
        {
            return;
        }

        // 主人公
        cChara.switchSpeed(fSpeed);
        // 敵
        cEnemy.switchSpeed(fSpeed);
        //! 前回の速度を保存
        fSpeedPrev = fSpeed;
    }

    /// <summary>
    /// Escapeキー
    /// </summary>
    public override void onClickEscape()
    {
    }

    /// <summary>
    /// ローカルデータ保存
    /// </summary>
    public void saveLocalData()
    {
        // Writes the 11 quest tables that map play changes. Every encounter, pickup and defeat
        // calls it, so a resumed quest reflects progress up to that point.
        Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_COIN>(cLTempCoin);
        Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_DECK>(cLTempDeck);
        Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_ENEMY>(cLTempEnemy);
        Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_ENEMY_DETAIL>(cLTempEnemyDetail);
        Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_EVENT_POINT>(cLTempEventPoint);
        Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_FRIEND>(cLTempFriend);
        Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_GET_ITEM>(cLTempGetItem);
        Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_NOTE>(cLTempNote);
        Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_STAGE>(cLTempStage);
        Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_STATUS>(cL_TempStatus);
        Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_TREASURE>(cLTempTreasure);
    }

    /// <summary>
    /// ローカルデータ保存（戦闘）
    /// </summary>
    public void saveLocalData_battle()
    {
        // バトルスキル
        List<L_TEMP_BATTLE_SKILL> listBattleSkill = cChara.getBattleSkill(nPlayerId);
        // Copies the player's current battle-skill rows over the stored ones with the same ID,
        // then saves the table.
        for (int i = 0; i < cLTempBattleSkill.Count; i++)
        {
            for (int j = 0; j < listBattleSkill.Count; j++)
            {
                if (cLTempBattleSkill[i].ID == listBattleSkill[j].ID)
                {
                    cLTempBattleSkill[i] = listBattleSkill[j];
                }
            }
        }
        Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_BATTLE_SKILL>(cLTempBattleSkill);

        // アルケミー
        for (int i = 0; i < MC_QuestDef.CIRCLE_NUM; i++)
        {
            if (cLTempBattleSymbol.Count <= i)
            {
                cLTempBattleSymbol.Add(cCircle.getSymbolData(i));
            }
            else
            {
                cLTempBattleSymbol[i] = cCircle.getSymbolData(i);
            }
        }
        Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_BATTLE_SYMBOL>(cLTempBattleSymbol);

        // キャストステータス
        List<L_TEMP_CAST_STATUS> listCastStatus;
        List<L_TEMP_CAST_STATUS> listSaveCastStatus = new List<L_TEMP_CAST_STATUS>();
        // Collects cast statuses from deck slots 0 to 9, skipping empty ones. The current enemy's
        // statuses are added only when an encounter id above 0 is set, which deleteEncounterEnemy
        // resets to 0.
        for (int i = 0; i < 10; i++)
        {
            listCastStatus = cQuestDeck.getCardCastStatus(i);
            if (listCastStatus == null || listCastStatus.Count == 0)
            {
                continue;
            }
            listSaveCastStatus.AddRange(listCastStatus);
        }
        if (0 < cBattle.nEncounterEnemyId)
        {
            listCastStatus = cEnemy.getCardCastStatus(cBattle.nEncounterEnemyId);
            listSaveCastStatus.AddRange(listCastStatus);
        }
        Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_CAST_STATUS>(listSaveCastStatus);

        // デッキ
        L_TEMP_DECK cLDeck;
        List<L_TEMP_DECK> listDeck = new List<L_TEMP_DECK>();
        // The deck is saved from the live card data in slots 0 to 9, skipping empty slots.
        // cLTempDeck itself is not replaced.
        for (int i = 0; i < 10; i++)
        {
            cLDeck = cQuestDeck.getCardData(i);
            if (cLDeck == null)
            {
                continue;
            }
            listDeck.Add(cLDeck);
        }
        Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_DECK>(listDeck);
        Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_ENEMY>(cLTempEnemy);

        // 敵詳細
        L_TEMP_ENEMY_DETAIL[] arrEnemyDetail = cEnemy.getAllBattleEnemyDetail(cBattle.nEncounterEnemyId);
        // Replaces each stored enemy detail row with the live battle data whose group and
        // APPEAR_POSITION match. The first match ends the search for that row.
        for (int i = 0; i < cLTempEnemyDetail.Count; i++)
        {
            for (int j = 0; j < arrEnemyDetail.Length; j++)
            {
                if (cLTempEnemyDetail[i].ENEMY_GROUP_ID == arrEnemyDetail[j].ENEMY_GROUP_ID &&
                    cLTempEnemyDetail[i].APPEAR_POSITION == arrEnemyDetail[j].APPEAR_POSITION)
                {
                    cLTempEnemyDetail[i] = arrEnemyDetail[j];
                    break;
                }
            }
        }
        Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_ENEMY_DETAIL>(cLTempEnemyDetail);
        Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_FRIEND>(cLTempFriend);
        Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_GET_ITEM>(cLTempGetItem);
        Singleton<MC_LocalData>.getInstance.saveData<L_TEMP_STATUS>(cL_TempStatus);
    }

    /// <summary>
    /// ゴール時のローカルデータ削除
    /// </summary>
    public void deleteLocalData_goal()
    {
        // Removes the stage-only tables. The tables that saveLocalData writes are not removed
        // here, apart from STAGE, STATUS, NOTE and TREASURE.
        Singleton<MC_LocalData>.getInstance.removeData<L_TEMP_BATTLE_SYMBOL>();
        Singleton<MC_LocalData>.getInstance.removeData<L_TEMP_CAST_STATUS>();
        Singleton<MC_LocalData>.getInstance.removeData<L_TEMP_NOTE>();
        Singleton<MC_LocalData>.getInstance.removeData<L_TEMP_SIGNBOARD>();
        Singleton<MC_LocalData>.getInstance.removeData<L_TEMP_SKILL>();
        Singleton<MC_LocalData>.getInstance.removeData<L_TEMP_SKILL_UPPER>();
        Singleton<MC_LocalData>.getInstance.removeData<L_TEMP_STAGE>();
        Singleton<MC_LocalData>.getInstance.removeData<L_TEMP_STATUS>();
        Singleton<MC_LocalData>.getInstance.removeData<L_TEMP_TREASURE>();
    }

    public void setMaterial_Shader( GameObject goBase , int nLayer , System.Func<GameObject, bool> act = null )
    {
        // For each object that actAllGameObject visits, the callback sets the layer, the particle
        // and mesh renderer shaders and the default sprite material. It then runs the optional act
        // callback, whose bool result is not used.
        MC_Master.actAllGameObject( goBase , ( go ) =>
        {
            go.layer = nLayer;
            //パーティクルシステム
            if ( go.GetComponent<ParticleSystem>() )
            {
                go.GetComponent<ParticleSystem>().GetComponent<Renderer>().material.shader = sdParticleSys;
            }
            //! スプライトレンダラー
            if ( go.GetComponent<SpriteRenderer>() )
            {
                go.GetComponent<SpriteRenderer>().material = mtlSpriteDefault;
            }
            //! メッシュレンダー
            if ( go.GetComponent<MeshRenderer>() )
            {
                go.GetComponent<MeshRenderer>().material.shader = sdMeshRenderer;
            }
            //! 呼び出し元の処理
            if ( null != act )
            {
                act( go );
            }
        } , true );
    }
    public void playStageSE(string sSeName)
    {
        // Plays a sound stored in the stage's own bundle path.
        Singleton<MC_Sound>.getInstance.loadPlaySE(sSeName, cLTempStage.RESOURCES_PATH);
    }

    public void playBattleSE(E_BATTLE_SE eSe)
    {
        List<string> listSeName = new List<string>();
        // Battle sound rows number battle types from 1, so BATTLE_TYPE - 1 is compared with
        // nBattleType. For example, a normal battle with type 0 uses rows with BATTLE_TYPE 1. If
        // several rows match, one is picked through getRandom; if none match, nothing plays.
        for ( int i = 0; i < cMBattleSound.Count; i++ )
        {
            if ( cBattle.nBattleType == cMBattleSound[i].BATTLE_TYPE - 1 &&
                 MC_QuestDef.SE_BATTLE_NAME[(int)eSe] == cMBattleSound[i].SE_KEY_NAME )
            {
                listSeName.Add(cMBattleSound[i].SE_NAME);
            }
        }
        if ( listSeName.Count == 0 )
        {
            return;
        }
        if ( 1 < listSeName.Count )
        {
            Singleton<MC_Sound>.getInstance.loadPlaySE(listSeName[MC_BattleMaster.getRandom(0 , listSeName.Count - 1)]);
        }
        else
        {
            Singleton<MC_Sound>.getInstance.loadPlaySE(listSeName[0]);
        }
    }

    public void drawstartBattle()
    {
        // Moves the deck cards to their battle parent and shows the enemies of the current
        // encounter.
        cQuestDeck.changeDrawParent(MC_QuestDeck.E_PARENT.BATTLE);
        cEnemy.drawBattleEnemy(cBattle.nEncounterEnemyId);
    }

    public void addDrawParts_quest(GameObject goParts)
    {
        // Other objects register their quest-screen parts here. The lists must be filled before
        // setup reaches COMPLETE to be drawn there.
        listDrawParts_Quest.Add(goParts);
    }
    public void addDrawParts_battle(GameObject goParts)
    {
        listDrawParts_Battle.Add(goParts);
    }

    public void playTelop(MC_Telop.E_TELOP eTelop)
    {
        // Saves the telop id before playing it, so eTelopId always names the telop last started
        // through either overload.
        eTelopId = eTelop;
        cTelop.play(eTelopId);
    }
    public void playTelop(MC_Telop.E_TELOP eTelop, string sSpPath, Sprite sp)
    {
        eTelopId = eTelop;
        cTelop.play(eTelopId, sSpPath, sp);
    }

    public bool isBattlePhase()
    {
        // Lets battle and map code ask whether a battle is running without seeing the private
        // phase enum.
        return E_PHASE.BATTLE == ePhase;
    }

    //! 主人公移動
    public void movePlayer(E_MOVE_DIR eDir, int nDis)
    {
        // Moves the player nDis tiles from its current tile, with the same side effects as a walk
        // step.
        Vector3 vecPos = cChara.getTilePos(nPlayerId);
        _moveChara((int)vecPos.x, (int)vecPos.y, eDir, nDis);
    }
    //! 主人公滑走
    public void skatePlayer( E_MOVE_DIR eDir , int nDis )
    {
        Vector3 vecPos = cChara.getTilePos( nPlayerId );
        _skateChara( (int)vecPos.x , (int)vecPos.y , eDir , nDis );
    }
    //! 指定の場所にワープ
    public void warpPlayer(int nTileIdx)
    {
        // Looks for a WARP_O tile with the given index and warps the player there. If no tile
        // matches, nothing happens.
        List<MC_TileBase> cList = cMap.getItemTilePos(MC_Map.E_TYPE.WARP_O);

        for (int i = 0; i < cList.Count; i++)
        {
            if (cList[i].nTileIdx == nTileIdx)
            {
                cChara.warpChara(nPlayerId, cList[i].vecPos);
                return;
            }
        }
    }

    /// <summary>
    /// 敵の攻撃座標
    /// </summary>
    /// <param name="nAttackPoint">攻撃先インデックス</param>
    /// <returns>座標</returns>
    public Vector3 getEnemyAttackPoint(int nAttackPoint)
    {
        // An attack target index of 0 means the player; n above 0 means deck slot n-1. For
        // example, 3 gives the position of slot 2.
        if (0 < nAttackPoint)
        {
            return cQuestDeck.getBattleCardWorldPos(nAttackPoint - 1);
        }
        return GameObject.Find("Battle_UI/PlayerArea/PlayerPoint").transform.position;
    }

    /// <summary>
    /// 敵の攻撃座標
    /// </summary>
    /// <param name="listAttackPoint">攻撃先インデックス</param>
    /// <returns>座標</returns>
    public List<Vector3> getEnemyAttackPoint(List<int> listAttackPoint)
    {
        // Uses the same index rule, but player entries (0) are dropped, so the result can be
        // shorter than the input.
        List<Vector3> list = new List<Vector3>();
        for (int i = 0; i < listAttackPoint.Count; i++)
        {
            if (0 < listAttackPoint[i])
            {
                list.Add(cQuestDeck.getBattleCardWorldPos(listAttackPoint[i] - 1));
            }
        }
        return list;
    }




    /// <summary>
    /// 敵の攻撃情報
    /// </summary>
    /// <param name="nCardIdx">攻撃先インデックス</param>
    /// <returns>攻撃先オブジェクト</returns>
    public GameObject getEnemyAttack_toPlayerObj(int nCardIdx)
    {
        // 0 returns the PlayerArea object; n above 0 returns the card in deck slot n-1.
        if (0 < nCardIdx)
        {
            return cQuestDeck.getBattleCardObj(nCardIdx - 1);
        }
        return GameObject.Find("Battle_UI/PlayerArea").gameObject;
    }

    /// <summary>
    /// 敵の攻撃情報
    /// </summary>
    /// <param name="nAttackPoint">攻撃先インデックス</param>
    /// <returns>防御値</returns>
    public int getPlayerDefValue(int nAttackPoint)
    {
        // The player has no defence value of its own, so index 0 returns 0; n above 0 returns the
        // defence of slot n-1.
        if (0 < nAttackPoint)
        {
            return cQuestDeck.getCardDefValue(nAttackPoint - 1);
        }
        return 0;
    }


    /// <summary>
    /// 敵の防御値
    /// </summary>
    /// <param name="nTarget">敵のインデックス</param>
    /// <returns>防御値</returns>
    public int getEnemyDefValue(int nTarget)
    {
        // These queries pass the current encounter's enemy handle, so they are only meaningful
        // while cBattle.nEncounterEnemyId is set.
        return cEnemy.getEnemyDefValue(cBattle.nEncounterEnemyId, nTarget);
    }

    /// <summary>
    /// 指定した敵の画像情報
    /// </summary>
    /// <param name="nEnemyIdx">指定インデックス</param>
    /// <returns>画像情報</returns>
    public GameObject getTarget_BattleEnemyObj(int nEnemyIdx)
    {
        return cEnemy.getBattleEnemyObj(cBattle.nEncounterEnemyId, nEnemyIdx);
    }

    /// <summary>
    /// 敵のスキル前の攻撃対象
    /// </summary>
    public int getEnemyTarget()
    {
        return cEnemy.getEnemyTarget(cBattle.nEncounterEnemyId);
    }

    public List<int> getTargetPlayer(E_TARGET_TYPE eTarget, E_TARGET_RANGE eRange)
    {
        // Card selection is passed on entirely to the deck.
        List<int> list = cQuestDeck.getTargetCardIdx(eTarget, eRange);
        return list;
    }

    public List<int> getTargetEnemy(E_TARGET_TYPE eTarget, E_TARGET_RANGE eRange, E_TARGET_SEARCH_TYPE eSearch )
    {
        List<int> list = new List<int>();
        // Only these four target types give enemy indexes; any other type returns an empty list. A
        // NORMAL search over a range other than ALL returns the single current target, like a
        // normal attack. Otherwise the enemy manager returns every match.
        switch (eTarget)
        {
            case E_TARGET_TYPE.NON_ACTIVE:
            case E_TARGET_TYPE.CHARACTER_ALL:
            case E_TARGET_TYPE.ENEMY:
            case E_TARGET_TYPE.RI_E:

                if (eSearch == E_TARGET_SEARCH_TYPE.NORMAL && eRange != E_TARGET_RANGE.ALL)//通常攻撃と同じ処理
                {
                    list.Add(cEnemy.getEnemyTarget(cBattle.nEncounterEnemyId));
                }
                else
                {
                    list.AddRange(cEnemy.getTargetEenmyIdx(cBattle.nEncounterEnemyId, eTarget, eRange));
                }
                break;
        }
        return list;
    }



    public bool isTargetSetId(int nTargetSetId, int eType)
    {
        // Returns true only when the set exists and lists eType among its TARGET_IDs. An unknown
        // or empty set returns false.
        if (!dicTargetSetid.ContainsKey(nTargetSetId) ||
            dicTargetSetid[nTargetSetId].Count == 0)
        {
            return false;
        }
        for (int i = 0; i < dicTargetSetid[nTargetSetId].Count; i++)
        {
            if (eType == dicTargetSetid[nTargetSetId][i])
            {
                return true;
            }
        }
        return false;
    }



    /// <summary>
    /// 主人公へのダメージ
    /// </summary>
    /// <param name="nAtkIdx">攻撃戦カード位置</param>
    /// <param name="nTargetIdx">受け手カード位置</param>
    /// <param name="nDamage">ダメージ数値</param>
    /// <param name="bEnableCounter">カウンター受付</param>
    public void damagePlayer(int nAtkIdx, int nTargetIdx, int nDamage, bool bEnableCounter)
    {
        // A card target (index above 0) takes the damage on that card. The player's HP is reduced
        // by the full amount as well, unless DAMAGE_CUT is on in a V_0_0_60 build. HP is clamped
        // at 0: HP 50 hit for 80 ends at 0.
        if (0 < nTargetIdx)
        {
            cQuestDeck.damageCard(nTargetIdx - 1, nAtkIdx, nDamage, bEnableCounter);
        }
        if (!MC_Master.isVarsion(MC_Master.E_VERSION.V_0_0_60) ||
            (MC_Master.isVarsion(MC_Master.E_VERSION.V_0_0_60) && !bDebugMode[(int)E_DEBUG.DAMAGE_CUT]))
        {
            cL_TempStatus.HP -= nDamage;
        }
        if (cL_TempStatus.HP <= 0)
        {
            cL_TempStatus.HP = 0;
        }
        updateHpBar();
    }


    /// <summary>
    /// 主人公へのダメージ：割合
    /// </summary>
    /// <param name="nAtkIdx">攻撃戦カード位置</param>
    /// <param name="nTargetIdx">受け手カード位置</param>
    /// <param name="fDamageRate">ダメージ割合</param>
    /// <param name="bEnableCounter">カウンター受付</param>
    public void damagePlayer_rate(int nAtkIdx, int nTargetIdx, float fDamageRate, bool bEnableCounter, bool bAlive = false)
    {
        // Removes a share of the current HP, truncated to int. For example, HP 200 at rate 0.25
        // loses 50 and ends at 150. With bAlive set, a result of 0 or below is raised to 1.
        if (!MC_Master.isVarsion(MC_Master.E_VERSION.V_0_0_60) ||
            (MC_Master.isVarsion(MC_Master.E_VERSION.V_0_0_60) && !bDebugMode[(int)E_DEBUG.DAMAGE_CUT]))
        {
            cL_TempStatus.HP -= (int)(this.cL_TempStatus.HP * fDamageRate);
        }
        if (cL_TempStatus.HP <= 0)
        {
            cL_TempStatus.HP = 0;
            if (bAlive)
            {
                cL_TempStatus.HP = 1;
            }
        }
        updateHpBar();
    }

    /// <summary>
    /// タイルダメージ
    /// </summary>
    /// <param name="eType">タイルタイプ</param>
    public void hitDamageTile(MC_Map.E_TYPE eType)
    {
        // DAMAGE_S tiles use the stage's small rate and every other type uses the big rate. bAlive
        // is passed as true, so tile damage never takes HP below 1.
        float fRate = eType == MC_Map.E_TYPE.DAMAGE_S ? cLTempStage.SMALL_DAMAGE_RATE : cLTempStage.BIG_DAMAGE_RATE;
        damagePlayer_rate( 0 , 0 , fRate , false , true );
    }

    /// <summary>
    /// タイル回復
    /// </summary>
    /// <param name="fHeal">回復値</param>
    /// <param name="nHealType">回復タイプ</param>
    public void hitRecoveryTile(float fHeal, int nHealType)
    {
        //! 指定した回復値で回復
        if (nHealType == 1)
        {
            cL_TempStatus.HP += (int)fHeal;
        }
        //! 指定した％回復（最大値対象）
        else if (nHealType == 2)
        {
            cL_TempStatus.HP += (int)(cL_TempStatus.HP_TOTAL * (fHeal / 100.0f));
        }
        //! 指定した％回復（現在値対象）
        else if (nHealType == 3)
        {
            cL_TempStatus.HP += (int)(cL_TempStatus.HP * (fHeal / 100.0f));
        }

        if (cL_TempStatus.HP_TOTAL <= cL_TempStatus.HP)
        {
            cL_TempStatus.HP = cL_TempStatus.HP_TOTAL;
        }

        updateHpBar();
    }
    
    /// <summary>
    /// タイル回復（マップ情報を参照,回復スキル込みバージョン）
    /// </summary>
    /// <param name="cLRecovery">回復情報</param>
    public void hitRecoveryTile( L_TEMP_RECOVERY cLRecovery )
    {
        //! スキル計算
        float fSkillHealRate = 0;
        float fFloat;
        L_TEMP_AVATAR_SKILL cLTempAvatarSkill;
        // The local cLTempAvatarSkill hides the field of the same name, so the field list is
        // reached through this. Only skills whose SCENE is not 1 and whose SKILL_TYPE is 32 or 33
        // count. Type 32 adds each computed value divided by 100 and type 33 subtracts it. Each
        // skill is computed twice, once with 1 and once with 99.
        for (int k = 0; k < this.cLTempAvatarSkill.Count; k++)
        {
            cLTempAvatarSkill = this.cLTempAvatarSkill[k];
            if (this.cLTempAvatarSkill[k].SCENE == 1 ||
                (   cLTempAvatarSkill.SKILL_TYPE != 32 &&
                    cLTempAvatarSkill.SKILL_TYPE != 33))
            {
                continue;
            }
            fFloat = MC_BattleMaster.getAvatarSkillParamater( cLRecovery.RECOVERY_VALUE, 1, MC_QuestDef.E_SKILL.HEAL, MC_QuestDef.E_SCENE.ALL, cLTempAvatarSkill);
            fSkillHealRate += (cLTempAvatarSkill.SKILL_TYPE == 32 ? fFloat / 100 : -(fFloat / 100));
            fFloat = MC_BattleMaster.getAvatarSkillParamater(cLRecovery.RECOVERY_VALUE, 99, MC_QuestDef.E_SKILL.HEAL, MC_QuestDef.E_SCENE.ALL, cLTempAvatarSkill);
            fSkillHealRate += (cLTempAvatarSkill.SKILL_TYPE == 32 ? fFloat / 100 : -(fFloat / 100));
        }
        //! スキル計算ここまで

        fSkillHealRate += cLRecovery.RECOVERY_VALUE;

        hitRecoveryTile(fSkillHealRate, cLRecovery.RECOVERY_VALUE_TYPE);
    }


    /// <summary>
    /// 生存確認
    /// </summary>
    /// <returns>生存:true/死亡時:false</returns>
    public bool isAlivePlayer()
    {
        // HP is clamped at 0, so any value above 0 means the player is alive. END_WAIT uses this
        // to decide on game over.
        return 0 < cL_TempStatus.HP;
    }



    /// <summary>
    /// 敵へのダメージ
    /// </summary>
    /// <param name="nAtkIdx">攻撃戦カード位置</param>
    /// <param name="nTargetIdx">受け手カード位置</param>
    /// <param name="nDamage">ダメージ数値</param>
    /// <param name="bEnableCounter">カウンター受付</param>
    public void damageEnemy(int nAtkIdx, int nTargetIdx, int nDamage, bool bEnableCounter)
    {
        // Passes the damage on to the enemy group of the current encounter.
        cEnemy.damageEnemy(cBattle.nEncounterEnemyId, nTargetIdx, nAtkIdx, nDamage, bEnableCounter);
    }


    /// <summary>
    /// 残エネミー数を取得
    /// </summary>
    /// <returns></returns>
    public int getEnemyAliveCount()
    {
        return cEnemy.getEnemyAliveCount(cBattle.nEncounterEnemyId);
    }




    /// <summary>
    /// HPBArの描画更新
    /// </summary>
    public void updateHpBar()
    {
        // The bar fraction is HP over HP_TOTAL in floats, so 150 of 200 gives 0.75. A HP_TOTAL of
        // 0 gives infinity or NaN rather than an exception.
        float fScale = (1.0f * cL_TempStatus.HP) / (1.0f * cL_TempStatus.HP_TOTAL);
        Vector3 vecScale = Vector3.one;
        vecScale.x = fScale;
        cQuestUI.updateHpBar(fScale);
    }

    /// <summary>
    /// 戦闘終了フェーズ
    /// </summary>
    public void endBattlePhase()
    {
        // Battle code, or the give-up confirmation window, calls this to end the fight. The battle
        // parts start animating out, and _updateBattle picks up END on its next frame.
        eSubPhaseBattle = E_SUB_PHASE_BATTLE.END;
        for (int i = 0; i < listDrawParts_Battle.Count; i++)
        {
            listDrawParts_Battle[i].GetComponent<MC_DrawStyle>().startActOut();
        }
    }

    /// <summary>
    /// エンカウント敵削除
    /// </summary>
    public void deleteEncounterEnemy()
    {
        // The enemy's row is marked defeated and saved only when the player survived, so after a
        // loss the row keeps IS_DEFEAT 0. Either way the enemy is removed from the map and the
        // encounter handle is reset to 0.
        if (isAlivePlayer())
        {
            cLTempEnemy[cEnemy.getQuestEnemyDBIdx(cBattle.nEncounterEnemyId)].IS_DEFEAT = 1;
            saveLocalData();
        }
        listEnemyId.Remove(cBattle.nEncounterEnemyId);
        cEnemy.deleteEnemy(cBattle.nEncounterEnemyId);
        cBattle.nEncounterEnemyId = 0;
    }

    /// <summary>
    /// 敵詳細を新規に作成したものと差し替える
    /// </summary>
    /// <param name="cL_EnemyDetail">新規に取得した敵情報</param>
    public void replicationEnemyDetail(L_TEMP_ENEMY_DETAIL cL_EnemyDetail)
    {
        // Adds the new detail row to the list. saveLocalData and saveLocalData_battle write it out
        // together with the rest.
        cLTempEnemyDetail.Add(cL_EnemyDetail);
    }

    /// <summary>
    /// 取得アイテム設定
    /// </summary>
    /// <param name="eItem">アイテム種類</param>
    /// <param name="nCount">獲得数</param>
    /// <param name="nItemId">素材ID/カードID/ステッカーId</param>
    public void addGetItem(E_ITEM eItem, int nCount, int nItemId, string sIconName, string sIconPath)
    {
        // IDs are numbered from 1 by list size. With three rows already present, the new row gets
        // ID 4. The row is also shown in the pickup UI at once.
        L_TEMP_GET_ITEM cLGetItem = new L_TEMP_GET_ITEM();
        cLGetItem.ID = cLTempGetItem.Count + 1;
        cLGetItem.TYPE = (int)eItem;
        cLGetItem.COUNT = nCount;
        cLGetItem.ITEM_ID = nItemId;
        cLGetItem.ICON_ASSET_NAME = sIconName;
        cLGetItem.ICON_ASSET_PATH = sIconPath;

        cLTempGetItem.Add(cLGetItem);
        cQuestUI.updateGetItem(cLGetItem);
    }

    /// <summary>
    /// ボーナスシンボルを取得
    /// </summary>
    /// <returns></returns>
    public int getBonusSymbol()
    {
        // Builds three weights indexed by BONUS_SYMBOL. Only the first row for each value counts,
        // and values outside 0 to 2 are ignored. For example, rows (0, weight 10) and (2, weight
        // 30) give [10, 0, 30], and winningProbability draws from these weights.
        float[] arrParam = new float[3];
        for (int i = 0; i < 3; i++)
        {
            arrParam[i] = 0.0f;
            for (int j = 0; j < cLTempBonusSymbol.Count; j++)
            {
                if (i != cLTempBonusSymbol[j].BONUS_SYMBOL)
                {
                    continue;
                }
                arrParam[i] += cLTempBonusSymbol[j].WEIGHT;
                break;
            }
        }

        return MC_BattleMaster.winningProbability(arrParam);
    }

    /// <summary>
    /// ボーナス手数を取得
    /// </summary>
    /// <returns></returns>
    public int getBonusVolume()
    {
        // Same weighting as getBonusSymbol, using BONUS_VOLUME rows.
        float[] arrParam = new float[3];
        for (int i = 0; i < 3; i++)
        {
            arrParam[i] = 0.0f;
            for (int j = 0; j < cLTempBonusVolume.Count; j++)
            {
                if (i != cLTempBonusVolume[j].BONUS_VOLUME)
                {
                    continue;
                }
                arrParam[i] += cLTempBonusVolume[j].WEIGHT;
                break;
            }
        }

        return MC_BattleMaster.winningProbability(arrParam);
    }

    /// <summary>
    /// スタートフラグチェック
    /// </summary>
    /// <returns></returns>
    public bool isUseFriendSkill()
    {
        // Only the first friend's skill is checked. With no friends the answer is false.
        if (listFriendId.Count == 0)
        {
            return false;
        }

        return cChara.isUseSkill_friend(listFriendId[0]);
    }

    /// <summary>
    /// スキル実行
    /// </summary>
    public void useFriendSkill()
    {
        // The character id is mapped to its row in the friend table before it is marked executed.
        cLTempFriend[cChara.getDbIdx(listFriendId[0])].IS_EXEC = 1;
    }


    /// <summary>
    /// カメラを揺らす
    /// </summary>
    /// <param name="fAnimTime">揺れてる時間</param>
    /// <param name="fShakingWidth">揺れ幅</param>
    public void shakeCamera(float fAnimTime, float fShakingWidth)
    {
        // Sets the length and width of the shake on the 3D camera's shake component, then starts
        // it. _updatePlay keeps moving its origin while it shakes.
        cCam3d.GetComponent<MC_ShakeObject>().setup(fAnimTime, fShakingWidth);
        cCam3d.GetComponent<MC_ShakeObject>().shake();
    }

    /// <summary>
    /// ゲームオーバー実行
    /// </summary>
    public void setGameOver()
    {
        // Only sets the play sub-phase, plays the game-over telop and stops the BGM. The GAME_OVER
        // case runs in _updatePlay, so ePhase must be PLAY for it to advance.
        eSubPhasePlay = E_SUB_PHASE_PLAY.GAME_OVER;
        playTelop(MC_Telop.E_TELOP.QUEST_GAMEOVER);
        Singleton<AudioMng>.getInstance.stopBGM(0.0f);
    }

    /// <summary>
    /// スキルを探す
    /// </summary>
    /// <param name="sGrowthId"></param>
    /// <param name="nSkillLv"></param>
    /// <returns></returns>
    public L_TEMP_SKILL getTempSkill(string sGrowthId, int nSkillLv)
    {
        // Returns the first skill that matches both growth id and level, or null when none does.
        for (int i = 0; i < cLTempSkill.Count; i++)
        {
            if (cLTempSkill[i].SKILL_GROWTH_ID == sGrowthId && cLTempSkill[i].SKILL_LV == nSkillLv)
            {
                return cLTempSkill[i];
            }
        }
        return null;
    }


    /// <summary>
    /// 看板のナビゲーションを表示
    /// </summary>
    /// <param name="nId">メッセージポジション</param>
    public void drawSignBoard(int nId)
    {
        // nId is 1-based, so nId 2 shows row index 1 under the window key "SIGNBOARD_2". An id
        // above the row count shows nothing.
        if (null == cLTempSignBoard || cLTempSignBoard.Count == 0)
        {
            return;
        }

        for (int i = 0; i < cLTempSignBoard.Count; i++)
        {
            if (nId == (i + 1))
            {
                Singleton<MC_WindowMng>.getInstance.addNavigationPrefab("SIGNBOARD_" + nId, cLTempSignBoard[i].TITLE, cLTempSignBoard[i].ASSET_NAME, cLTempSignBoard[i].ASSET_PATH, cLTempSignBoard[i].MESSAGE, TextAnchor.MiddleCenter );
            }
        }
    }

    public void drawMikucoinShip()
    {
        // Creates the Shop container under the canvas only if it does not exist yet. Each call
        // then adds a new shop instance from Resources.
        GameObject goUISC = GameObject.Find("Quest/UI_Canvas/Shop");
        if (!goUISC)
        {
            goUISC = GX_ugUtility.createGo("Shop", GameObject.Find("Quest/UI_Canvas/"));
            goUISC.GetComponent<RectTransform>().anchorMin = Vector2.zero;
            goUISC.GetComponent<RectTransform>().anchorMax = Vector2.one;
            goUISC.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
        }
        goMikuCoinShop = Instantiate(Resources.Load("Graphics/Home/Prefab/MikucoinShop")) as GameObject;
        goMikuCoinShop.transform.SetParent(goUISC.transform);
        goMikuCoinShop.transform.localScale = Vector3.one;
        goMikuCoinShop.GetComponent<RectTransform>().anchorMin = Vector2.zero;
        goMikuCoinShop.GetComponent<RectTransform>().anchorMax = Vector2.one;
        // With stretched anchors, a sizeDelta of (0, -100) makes the shop 100 units shorter than
        // its container.
        goMikuCoinShop.GetComponent<RectTransform>().sizeDelta = new Vector2(0f,-100f);
        goMikuCoinShop.GetComponent<MikucoinShop>().setQuestBackAction(this.cbMikucoinShip);
    }

    public void cbMikucoinShip()
    {
        // When the shop closes, the player returns to the continue window, so the continue flow
        // can resume after buying.
        Destroy(goMikuCoinShop);
        MC_BattleMaster.drawWindow("Win_Continue", onWindowClick);
    }

    public void onSwipe(GameObject go, MC_MouseEvent_Avatar.E_DIR eDir)
    {
        switch (go.name)
        {
            case "FieldTouch":
                // Swipes act only on FieldTouch in PLAY/WAIT with an idle player, and left or
                // right swipes are ignored. Unlike a free-move tap, a swipe does not test the
                // direction mask.
                if (ePhase != E_PHASE.PLAY || 
                    eSubPhasePlay != E_SUB_PHASE_PLAY.WAIT || 
                    cChara == null || 
                    !cChara.isWait(nPlayerId)||
                    eDir == MC_MouseEvent_Avatar.E_DIR.LEFT||
                    eDir == MC_MouseEvent_Avatar.E_DIR.RIGHT
                    )
                {
                    return;
                }


                // Swipe up means R_UP and swipe down means R_DOWN; bReversal swaps them. The
                // result is then walked exactly like a tap.
                if ( !bReversal )
                {
                    if ( eDir == MC_MouseEvent_Avatar.E_DIR.UP )
                    {
                        eNextDir = E_MOVE_DIR.R_UP;
                    }
                    else
                    {
                        eNextDir = E_MOVE_DIR.R_DOWN;
                    }
                }
                else
                {
                    if ( eDir == MC_MouseEvent_Avatar.E_DIR.UP )
                    {
                        eNextDir = E_MOVE_DIR.R_DOWN;
                    }
                    else
                    {
                        eNextDir = E_MOVE_DIR.R_UP;
                    }
                }


                _walkChara(eNextDir);
                _walkEnemy_Pattern();
                goPlayerArrow.SetActive(false);
                eSubPhasePlay = E_SUB_PHASE_PLAY.AFTER;
                break;
        }
    }

    /// <summary>
    /// ロングタップ
    /// </summary>
    /// <param name="go">対象ゲームオブジェクト</param>
    public void onMapLongTap(GameObject go, bool bTap)
    {
        // The long-tap flag is only stored in free-move debug. In normal play it stays false, so
        // WAIT never moves the player by itself.
        if ( !bDebugMode[ (int)E_DEBUG.CHARA_MOVE_FREE ] )
        {
            return;
        }
        bMapLongTap = bTap;
    }
    /// <summary>
    /// ロングタップ
    /// </summary>
    /// <param name="go">対象ゲームオブジェクト</param>
    public void onLongTap(GameObject go)
    {
        switch (go.name)
        {
            case "Pause_Btn":
                Dictionary<string, string> dicParam = new Dictionary<string, string>();

                // クエストポーズ
                if (ePhase == E_PHASE.PLAY && eSubPhasePlay == E_SUB_PHASE_PLAY.WAIT)
                {
                    dicParam.Add("DebugMess_count" , DEBUG_MENU_TXT.Length.ToString());
                    for (int i = 0; i < DEBUG_MENU_TXT.Length; i++)
                    {
                        dicParam.Add("DebugMess_" + i , DEBUG_MENU_TXT[ i ]);
                        dicParam.Add("DebugMode_" + i , ( bDebugMode[ i ] ? "1" : "0" ));
                    }
                    Singleton<MC_WindowMng>.getInstance.addLoadPrefab(MC_WindowMng.E_ADD_MODE.CHANGE , "Win_QuestDebug" , "Graphics/Battle/Prefab/" , dicParam , onDebugWindowClick);
                }
                // 戦闘ポーズ
                else if (ePhase == E_PHASE.BATTLE && cBattle.isCardSetPhase())
                {
                    dicParam.Add("DebugMess_count" , DEBUG_MENU_TXT.Length.ToString());
                    for (int i = 0; i < DEBUG_MENU_TXT.Length; i++)
                    {
                        dicParam.Add("DebugMess_" + i , DEBUG_MENU_TXT[ i ]);
                        dicParam.Add("DebugMode_" + i , ( bDebugMode[ i ] ? "1" : "0" ));
                    }
                    Singleton<MC_WindowMng>.getInstance.addLoadPrefab(MC_WindowMng.E_ADD_MODE.CHANGE , "Win_QuestDebug" , "Graphics/Battle/Prefab/" , dicParam , onDebugWindowClick);
                }
                break;
        }
    }

    /// <summary>
    /// クリック
    /// </summary>
    /// <param name="go">対象ゲームオブジェクト</param>
    public void onClick(GameObject go)
    {
        switch (go.name)
        {
            // A short tap on the field goes to _inputCharaMove, which does its own phase checks.
            case "FieldTouch":
                _inputCharaMove();
                break;
            case "SpeedUp_Btn":
                // Speed changes are accepted only in PLAY at WAIT or later in the sub-phase order.
                // The new value is saved to PlayerPrefs and reaches the characters at the next
                // switchQuestSpeed.
                if (ePhase != E_PHASE.PLAY || 
                    eSubPhasePlay < E_SUB_PHASE_PLAY.WAIT)
                {
                    return;
                }
                Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty);
                if (fSpeed == 1.0f)
                {
                    fSpeed = 1.5f;
                    go.GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_QuestUI", "speed_on.png");
                }
                else if (fSpeed == 1.5f)
                {
                    fSpeed = 1.0f;
                    go.GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_QuestUI", "speed_off.png");
                }
                Singleton<MC_PlayerPrefs>.getInstance.setData(MC_PlayerPrefs.E_KEY.QUEST_SPEEDUP, fSpeed);
                break;
            case "Pause_Btn":
                // クエストポーズ
                if (ePhase == E_PHASE.PLAY && eSubPhasePlay == E_SUB_PHASE_PLAY.WAIT)
                {
                    Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty);
                    MC_BattleMaster.drawWindow("Win_QuestRetire",onWindowClick);
                }
                // 戦闘ポーズ
                else if (ePhase == E_PHASE.BATTLE && cBattle.isCardSetPhase())
                {
                    Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty);
                    cBattleCountDown.pause();
                    cQuestDeck.pauseCardMove();
                    MC_BattleMaster.drawWindow("Win_BattleRetire", onWindowClick);
                }
                break;
            case "Skip_Btn":
                // Skip is ignored while auto card setting is on. The Auto button toggles it and
                // swaps its sprite to show the new state.
                if (cBattle.bAutoSet)
                {
                    break;
                }

                Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty);
                cBattle.skipCardSet(false);
                break;
            case "Auto_Btn":
                Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty);
                cBattle.autoCardSet();
                if (cBattle.bAutoSet)
                {
                    go.GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_QuestUI", "autobtn_on.png");
                }
                else
                {
                    go.GetComponent<Image>().sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_QuestUI", "autobtn_off.png");
                }
                break;
            case "Skill_Button":
                // The skill window opens only during manual card setting. Card movement and the
                // countdown are paused first, so the battle clock does not run while the window is
                // open.
                if (cBattle.bAutoSet)
                {
                    return;
                }
                if (cBattle.isCardSetPhase())
                {
                    Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty);
                    cQuestDeck.pauseCardMove();
                    cBattleCountDown.pause();

                    cChara.openWindow_MagicalSkill(nPlayerId);
                }
                break;
        }
    }

    public void onWindowClick(GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType)
    {
        // Routes every window button by window name. Quest retire needs two confirmations before
        // setGameOver. Continue goes either to the coin-use confirmation, which calls
        // ContinueBattleAPI, or to a give-up confirmation, which ends the battle.
        switch (go.name)
        {
            case "Win_QuestRetire":
                if (eBtnType == MC_WindowMng.E_BTN_TYPE.TWO)
                {
                    Singleton<MC_WindowMng>.getInstance.closeWindow(0);
                }
                else
                {
                    MC_BattleMaster.drawWindow("Win_ReQuestRetire", onWindowClick);
                }
                break;
            case "Win_ReQuestRetire":
                if (eBtnType == MC_WindowMng.E_BTN_TYPE.TWO)
                {
                    Singleton<MC_WindowMng>.getInstance.closeWindow(0);
                }
                else
                {
                    Singleton<MC_WindowMng>.getInstance.closeWindow(0);
                    setGameOver();
                }
                break;

            case "Win_Continue":
                if (eBtnType == MC_WindowMng.E_BTN_TYPE.TWO)
                {
                    MC_BattleMaster.drawWindow("Win_ReContinue", onWindowClick);
                }
                else
                {
                    MC_BattleMaster.drawWindow("Win_UseMikuCoin", onWindowClick);
                }
                break;
            case "Win_ReContinue":
                if (eBtnType == MC_WindowMng.E_BTN_TYPE.TWO)
                {
                    MC_BattleMaster.drawWindow("Win_Continue", onWindowClick);
                }
                else
                {
                    Singleton<MC_WindowMng>.getInstance.closeWindow(0);
                    endBattlePhase();
                    MC_BattleMaster.playSe(MC_QuestDef.E_SE.V_BATTLE_RETIRE);
                }
                break;
            case "Win_UseMikuCoin":
                if (eBtnType == MC_WindowMng.E_BTN_TYPE.TWO)
                {
                    MC_BattleMaster.drawWindow("Win_Continue", onWindowClick);
                }
                else
                {
                    ContinueBattleAPI cContinueBattleAPI = new ContinueBattleAPI(1, _onContinueBattleAPI);
                    Singleton<MC_ApiMng>.getInstance.createApi("ContinueBattleAPI", cContinueBattleAPI);
                    Singleton<MC_ApiMng>.getInstance.request("ContinueBattleAPI");
                }
                break;
            // The not-enough-coins window opens the shop only for button THREE.
            case "Win_NotMikuCoin":
                if (eBtnType == MC_WindowMng.E_BTN_TYPE.THREE)
                {
                    Singleton<MC_WindowMng>.getInstance.closeWindow(0);
                    drawMikucoinShip();
                }
                break;
            case "Win_BattleRetire":
                if (eBtnType == MC_WindowMng.E_BTN_TYPE.ONE)
                {
                    MC_BattleMaster.drawWindow("Win_ReBattleRetire", onWindowClick);
                }
                else if (eBtnType == MC_WindowMng.E_BTN_TYPE.TWO)
                {
                    Singleton<MC_WindowMng>.getInstance.closeWindow(0);
                }
                break;
            case "Win_ReBattleRetire":
                // A confirmed battle retire calls retireGame and sets HP to 0, so END_WAIT sees a
                // dead player and triggers game over.
                if (eBtnType == MC_WindowMng.E_BTN_TYPE.ONE)
                {
                    Singleton<MC_WindowMng>.getInstance.closeWindow(0);
                    MC_BattleMaster.playSe(MC_QuestDef.E_SE.V_BATTLE_RETIRE);
                    cBattle.retireGame();
                    cL_TempStatus.HP = 0;
                }
                else if (eBtnType == MC_WindowMng.E_BTN_TYPE.TWO)
                {
                    MC_BattleMaster.drawWindow("Win_BattleRetire", onWindowClick);
                }
                break;
        }
    }

    public void onDebugWindowClick(GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType)
    {
        // Every digit in the button name is joined into one index. A name such as "Btn_8" gives 8,
        // which is CHARA_MOVE_FREE. A name with no digits makes int.Parse throw a FormatException.
        int idx = int.Parse(System.Text.RegularExpressions.Regex.Replace(go.name, "[^0-9]", ""));
        bDebugMode[idx] = !bDebugMode[idx];
        // GOTO_START works as a one-shot action: it moves the player to start tile 0 and clears
        // its own flag again.
        if (idx == (int)E_DEBUG.GOTO_START)
        {
            Vector3 vecEnemy = (Vector3)cMap.getStartTilePos(0);
            cChara.setPos(nPlayerId, vecEnemy);
            bDebugMode[idx] = false;
        }
    }

}
