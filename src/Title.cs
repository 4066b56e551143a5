/*
 * Runs the title screen as a per-frame phase machine that chains server requests before the player
 * may start. Update dispatches on ePhase. SETUP loads sounds and starts a fade-in, then DATADL
 * sends the domain-server request. Each request's callback then sends the next one: maintenance
 * check, then start-app for a known user, old-data migration, an auth-error window or user
 * creation, then master payment. The master-payment callback fills the screen and sets FADE_IN.
 * Taps, corner buttons and dialogs set eMode, eNextScene and ePhase, and _updateFadeOut acts on
 * eMode once a fade ends.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Security.Cryptography;
using System;

/// <summary>
/// Title scene; besides the per-frame update it overrides onClickEscape and exposes the callbacks
/// that the UI and dialogs invoke.
/// </summary>
public class Title : SceneBase 
{
	//---------------------------------------------------
	// 定数
	//---------------------------------------------------
	const float START_WAIT_TIME = 1;			// 開始待ち時間
	
	//---------------------------------------------------
	// 列挙型
	//---------------------------------------------------
	enum E_PHASE
	{
		/// <summary>
		/// On a normal start these run in declared order, but FADE_OUT can return to PLAY for
		/// non-NEXT modes, and cbConnect and the maintenance branch jump straight to FADE_OUT.
		/// Update has no case for MAX.
		/// </summary>
		SETUP = 0,
		DATADL,
		FADE_IN,
		PLAY,
		START_WAIT,
		FADE_OUT,
		MAX,
	}
	/// <summary>
	/// Marks which request is in flight. Only SETUP and API_GET_DOMAIN_SERVER make _updateDataDL do
	/// work; the other values are set by callbacks, and the switch idles on them.
	/// </summary>
	enum E_SUB_PHASE_DATADL
	{
		WAIT = 0,
		SETUP,
		API_GET_DOMAIN_SERVER,
		API_CHECK_MAINTENANCE,
		API_START_APP,
		API_GET_MASTER_PAYMENT,
		API_CREATE_USER,
		API_SET_USER_NAME,
		END,
	}
	/// <summary>
	/// Chosen before entering FADE_OUT; _updateFadeOut reads it once the fade finishes to decide
	/// between a scene change and reopening a menu.
	/// </summary>
	private enum E_MODE
	{
		NEXT,
		INHERITING,
		MAINTENANCE,
		CHACHE_CLEAR,
	}

	//---------------------------------------------------
	// メンバ変数
	//---------------------------------------------------
	private E_PHASE ePhase;								// フェーズ
	E_SUB_PHASE_DATADL eSubPhaseDataDL;					// データDLフェーズ
	E_MODE eMode;
	/// <summary>
	/// Read only in NEXT mode; cbTouchStart sets HOME and cbConnect sets TITLE.
	/// </summary>
	MC_GameMain.E_SCENE eNextScene;						// 次のシーン

	/// <summary>
	/// Snapshot of Time.time taken by cbTouchStart; _updateStartWait measures the start delay from
	/// it.
	/// </summary>
	float fStartTime;									// 処理開始時間
	GameObject goTouchStart = null;						// TouchStart画像

	GameObject goVersionText = null;                    // バージョンテキスト
	private GameObject goUserId;						// ユーザID

	private GameObject goInheritingButton;
	private GameObject goRecoveryButton;
	private GameObject goCacheClearButton;

	GameObject goInheritingMenu = null;
	private GameObject goMaintenanceMenu;

	private GameObject goOpening = null;

	/// <summary>
	/// Copied from the first U_STATUS row's IS_TUTORIAL_DONE. A value of 1 shows the recovery and
	/// cache buttons and sends a tap to HOME; any other value shows the inheriting button and the
	/// user-policy window.
	/// </summary>
	private int isTutorialDoneFlag = 0;
	/// <summary>
	/// Set by the first accepted start tap and never cleared here, so the corner-button handlers
	/// ignore presses after it.
	/// </summary>
	private bool isTouchStart = false;
	public bool isOpeningSkipFlag = false;

	// Use this for initialization
	void Awake () 
	{
		setup();

		// 各種変数初期化
		ePhase = E_PHASE.SETUP;
		eSubPhaseDataDL = E_SUB_PHASE_DATADL.SETUP;
		eMode = E_MODE.NEXT;

		MC_Master.setSceneNum(MC_Master.E_SCENE_NUM.TITLE);

		// GameObject.Find only finds active objects, so all lookups happen before the
		// SetActive(false) calls below; later code reaches these objects through the cached
		// references.
		goTouchStart = GameObject.Find("TouchStart");
        goVersionText = GameObject.Find("AppVersion");
		goUserId = GameObject.Find("UserID");
		goInheritingButton = GameObject.Find("InheritingButton");
		goRecoveryButton = GameObject.Find("RecoveryButton");
		goCacheClearButton = GameObject.Find("CacheClearButton");

		goInheritingMenu = GameObject.Find("InheritingMenu");
		goMaintenanceMenu = GameObject.Find("MaintenanceMenu");
		goInheritingMenu.SetActive(false);
		goMaintenanceMenu.SetActive(false);
		goTouchStart.SetActive(false);
		goInheritingButton.SetActive(false);
		goRecoveryButton.SetActive(false);
		goCacheClearButton.SetActive(false);

		// Instantiate appends "(Clone)" to the name, so it is renamed to let other code find it by
		// the plain prefab name.
		GameObject goCashShop = (GameObject)Resources.Load("Graphics/Home/Prefab/MikucoinShop");
		var go = Instantiate(goCashShop);
		go.name = "MikucoinShop";
	 }

	// Use this for initialization
	void Start () 
	{
		// Created only when no object of that name exists, so a second copy is not made while one
		// is already present.
		GameObject goFelloPush = GameObject.Find ("FelloPush");
		if (goFelloPush == null)
		{
            goFelloPush = Instantiate(Resources.Load("Graphics/Common/Prefab/FelloPush")) as GameObject;
			goFelloPush.name = "FelloPush";
		}
	}
	
	// 破棄通知
	void OnDestroy()
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Each phase method may change ePhase, and the new phase runs on the next frame.
		switch (ePhase)
		{
			case E_PHASE.SETUP:
			{
				_updateSetup();
				break;
			}
			case E_PHASE.DATADL:
			{
				_updateDataDL();
				break;
			}
			case E_PHASE.FADE_IN:
			{
				_updateFadeIn();
				break;
			}
			case E_PHASE.PLAY:
			{
				_updatePlay();
				break;
			}
			case E_PHASE.START_WAIT:
			{
				_updateStartWait();
				break;
			}
			case E_PHASE.FADE_OUT:
			{
				_updateFadeOut();
				break;
			}
		}
	}
	
	// セットアップ更新
	void _updateSetup()
	{
		// The version stored here is passed to the domain-server and create-user requests and
		// shown by setVersionNum. _updateSetup runs only once because it ends by moving to DATADL.
		Singleton<MC_Config>.getInstance.sVersion = VersionInfo.GetVersionName();
		// サウンドデータ読み込み
		Singleton<AudioMng>.getInstance.loadAudioClip("Ghost_Rule_Master1", "Sound/", AudioMng.E_LOAD_TYPE.GAME);
		Singleton<AudioMng>.getInstance.loadAudioClip("miku_voice_001", "Sound/", AudioMng.E_LOAD_TYPE.GAME);
		Singleton<AudioMng>.getInstance.loadAudioClip("miku_voice_002", "Sound/", AudioMng.E_LOAD_TYPE.GAME);
		
		// 全て非表示にしてフェードインさせる
		Singleton<MC_Loading>.getInstance.startFadeIn();

		// データDLフェーズ設定
		ePhase = E_PHASE.DATADL;

	}

	// データDL更新
	void _updateDataDL()
	{
		switch (eSubPhaseDataDL)
		{
			case E_SUB_PHASE_DATADL.SETUP:	// セットアップ
			{
				eSubPhaseDataDL = E_SUB_PHASE_DATADL.API_GET_DOMAIN_SERVER;
				break;
			}
			case E_SUB_PHASE_DATADL.API_GET_DOMAIN_SERVER:
			{
				// Set to WAIT before sending, so later frames do not resend while the reply is
				// pending. The callback advances the sub-phase. On a failed connection it returns
				// early, so the flow stays in WAIT.
				eSubPhaseDataDL = E_SUB_PHASE_DATADL.WAIT;

				GetDomainServerAPI getDomainServerAPI = new GetDomainServerAPI(Singleton<MC_Config>.getInstance.sVersion, _onGetDomainServerAPI);
				Singleton<MC_ApiMng>.getInstance.createApi("GetDomainServerAPI", getDomainServerAPI);
				Singleton<MC_ApiMng>.getInstance.request("GetDomainServerAPI");
				break;
			}
			case E_SUB_PHASE_DATADL.API_CHECK_MAINTENANCE:
			{
				// These sub-phases only record progress; their requests are sent from the
				// preceding callbacks, so nothing is done per frame.
				break;
			}
			case E_SUB_PHASE_DATADL.API_START_APP:
			{
				break;
			}
			case E_SUB_PHASE_DATADL.API_GET_MASTER_PAYMENT:
			{
				break;
			}
			case E_SUB_PHASE_DATADL.END:	// 終了待ち
			{
				break;
			}
		}
	}
	
	// フェードイン更新
	void _updateFadeIn()
	{
		// 待ち
		if (Singleton<MC_Loading>.getInstance.isFade() == true)
		{
			// Stays in FADE_IN until the loading fade reports finished.
			return;
		}

		// MODEに遷移
		ePhase = E_PHASE.PLAY;
		// The voice plays as soon as the screen is in; the BGM call is given a 2.5 delay.
		Singleton<MC_Sound>.getInstance.loadPlaySE("miku_voice_001", string.Empty);

		// BGM再生
		Singleton<AudioMng>.getInstance.playBGM_deley("Ghost_Rule_Master1", 2.5f);
	}

	// プレイ更新
	void _updatePlay()
	{
	}
	
	// 開始待ち更新
	void _updateStartWait()
	{
		// START_WAIT_TIMEたてば自動的にシーンチェンジ
		if (Time.time - fStartTime < START_WAIT_TIME)
		{
			// Example: a tap at Time.time 10.3 keeps returning until Time.time reaches 11.3,
			// because START_WAIT_TIME is 1.
			return;
		}

		// フェードアウト
		Singleton<MC_Loading>.getInstance.setDrawMode(MC_Loading.E_DRAW_MODE.MIKU);
		Singleton<MC_Loading>.getInstance.startFadeOut();
		ePhase = E_PHASE.FADE_OUT;

		// BGM停止
		Singleton<AudioMng>.getInstance.stopBGM(0.4f);
	}

	// フェードアウト待ち更新
	void _updateFadeOut()
	{
		// 待ち
		if (Singleton<MC_Loading>.getInstance.isFade() == true)
		{
			return;
		}

		// Reached only after any fade has ended; every mode except NEXT returns to PLAY so the
		// title stays interactive.
		switch(eMode)
		{
			case E_MODE.NEXT:
			{
				Singleton<MC_GameMain>.getInstance.changeScene(eNextScene);
				break;
			}
			case E_MODE.INHERITING:
			{
				// Reopens the inheriting menu after the fade instead of changing scene.
				ePhase = E_PHASE.PLAY;
				goInheritingMenu.SetActive(true);
				break;
			}
			case E_MODE.MAINTENANCE:
			{
				ePhase = E_PHASE.PLAY;
				goMaintenanceMenu.SetActive(true);
				break;
			}
			case E_MODE.CHACHE_CLEAR:
			{
				// Returns to PLAY without showing a menu.
				ePhase = E_PHASE.PLAY;
				break;
			}
		}
	}

	/// <summary>
	/// ユーザID設定
	/// </summary>
	private void setUserId()
	{
		// sUserId must hold a number by now, because int.Parse throws otherwise. The "{0:#,0}"
		// format groups digits, so a converted value of 1234567 shows as "ID : 1,234,567" with the
		// culture's separator.
		goUserId.GetComponent<Text>().text = "ID : " + string.Format("{0:#,0}", MC_User.ConvertDispUserID(int.Parse(Singleton<MC_Config>.getInstance.sUserId)));
	}

	/// <summary>
	/// バージョン設定
	/// </summary>
	private void setVersionNum()
	{
		goVersionText.GetComponent<Text>().text = "Version " + Singleton<MC_Config>.getInstance.sVersion;
	}

	/// <summary>
	/// CornerBtnの設定
	/// </summary>
	private void setCornerButton()
	{
		// All three buttons are hidden first, so repeated calls leave exactly the set chosen
		// below.
		goInheritingButton.SetActive(false);
		goRecoveryButton.SetActive(false);
		goCacheClearButton.SetActive(false);

		if (this.isTutorialDoneFlag == 1)
		{
		    goRecoveryButton.SetActive(true);
			goCacheClearButton.SetActive(true);
		}
		else
		{
			goInheritingButton.SetActive(true);
		}

		// The start prompt first becomes visible here, at the end of the master-payment callback.
		goTouchStart.SetActive(true);
	}

	/// <summary>
	/// ドメインサーバ選択API
	/// </summary>
	/// <param name="bConnect">接続の成否</param>
	private void _onGetDomainServerAPI(bool bConnect)
	{
		// No further request is sent on failure, and the sub-phase stays WAIT.
		if (bConnect == false)
		{
            return;
		}

		// ---データベースからデータ読み込み
		List<U_STATUS> list_U_STATUS = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>(null, MC_LocalData.E_CONDITION.AND);
		
		// A user counts only if the first row has a positive USER_ID; its ID and UUID are cached
		// in MC_Config for the next request.
		if (list_U_STATUS != null && list_U_STATUS.Count > 0 && list_U_STATUS[0].USER_ID > 0)		// ユーザーがいるか確認
		{
			Singleton<MC_Config>.getInstance.sUserId = list_U_STATUS[0].USER_ID.ToString();
			Singleton<MC_Config>.getInstance.sUuId = list_U_STATUS[0].UUID;
		}

		// 次の処理へ進む
		eSubPhaseDataDL = E_SUB_PHASE_DATADL.API_CHECK_MAINTENANCE;

		// メンテ確認
		string sKey = System.DateTime.Now.ToString();
		// StartAppAPI is reused here as the maintenance probe, and the callback reads the server
		// result code from MC_GameData.
		StartAppAPI startAppApiCheckMaintenance = new StartAppAPI(_onCheckMaintenanceAPI);
		Singleton<MC_ApiMng>.getInstance.createApi("CheckMaintenanceAPI " + sKey, startAppApiCheckMaintenance);
		Singleton<MC_ApiMng>.getInstance.request("CheckMaintenanceAPI " + sKey);
	}

	private void _onCheckMaintenanceAPI(bool bConnect)
	{
		if (bConnect == false)
		{
			return;
		}

        var result = (MC_ApiMng.E_SERVER_ERROR)Singleton<MC_GameData>.getInstance.cResult.CODE;

		// Either maintenance code skips all further requests. No fade is started here, so
		// _updateFadeOut shows the maintenance menu as soon as any running fade ends.
		if (result == MC_ApiMng.E_SERVER_ERROR.MAINTENANCE
		    || result == MC_ApiMng.E_SERVER_ERROR.EMERGENCY_MAINTENANCE)
        {
        	eMode = E_MODE.MAINTENANCE;
			ePhase = E_PHASE.FADE_OUT;
            return;
        }

		// ニュースフラグを未読に初期化
		Singleton<MC_GameMaster>.getInstance.eNewsStatus = MC_GameMaster.E_NEWS_STATUS.NONE;

		List<U_STATUS> list_U_STATUS = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>(null, MC_LocalData.E_CONDITION.AND);
		// 以前のver情報取得
		List<U_STATUS> list_U_STATUS_old = Singleton<MC_LocalData>.getInstance.loadData_old<U_STATUS>(null, MC_LocalData.E_CONDITION.AND);

		// Three cases: a current-format user continues to start-app; only an old-format user
		// triggers migration; no user leads to the auth error or user creation, decided by
		// PlayerPrefs.
		if (list_U_STATUS != null && list_U_STATUS.Count > 0 && list_U_STATUS[0].USER_ID > 0)		// ユーザーがいるか確認
		{

			List<U_TRANSFER> list_U_TRANSFER = Singleton<MC_LocalData>.getInstance.loadData<U_TRANSFER>(null, MC_LocalData.E_CONDITION.AND);   // UUIDが変わっていたら、強制復帰

			// A transfer row with a non-empty OLD_UUID clears caches and removes local data. The
			// ID and UUID assigned next still come from list_U_STATUS, which was loaded before
			// that removal.
			if (list_U_TRANSFER != null && list_U_TRANSFER.Count > 0 && string.IsNullOrEmpty(list_U_TRANSFER[0].OLD_UUID) == false)
			{
                this.CacheClear();
                ForceRecovery();
			}

			Singleton<MC_Config>.getInstance.sUserId = list_U_STATUS[0].USER_ID.ToString();
			Singleton<MC_Config>.getInstance.sUuId = list_U_STATUS[0].UUID;

			// 次の処理へ進む
			eSubPhaseDataDL = E_SUB_PHASE_DATADL.API_START_APP;

			// Existing-user start-app request; _onStartAppAPI continues the chain.
			string sKey = System.DateTime.Now.ToString();
			StartAppAPI startAppApi = new StartAppAPI(_onStartAppAPI);
			Singleton<MC_ApiMng>.getInstance.createApi("StartAppAPI-v2User " + sKey, startAppApi);
			Singleton<MC_ApiMng>.getInstance.request("StartAppAPI-v2User " + sKey);
		}
		else if (list_U_STATUS_old != null && list_U_STATUS_old.Count > 0 && list_U_STATUS_old[0].USER_ID > 0)  // ver変更後のデータのリライトが必要かチェック
		{
			//旧データからユーザーID、UUIDをリライト
		    PlayerPrefs.SetInt("userid", list_U_STATUS_old[0].USER_ID);
			PlayerPrefs.Save();
            Singleton<MC_LocalData>.getInstance.dataUpdate_toVer2<U_STATUS>();
            this.CacheClear();
            ForceRecovery();
            Singleton<MC_GameMain>.getInstance.changeScene(MC_GameMain.E_SCENE.TITLE);
		}
		else    // ユーザーが見つからなかったので、ユーザーを作成
		{
		    // GetInt returns 0 when the key is absent, so 0 leads to user creation. A positive
		    // value means an ID was saved earlier but no status row exists, which shows the
		    // auth-error window.
		    int userId = PlayerPrefs.GetInt("userid");
		    if (userId > 0)
		    {
                var dispid = "ユーザーID: " + MC_User.ConvertDispUserID(userId);
                var message = "お手数おかけいたしますが、\nこの画面のスクリーンショットを添付の上、\n下記、お問い合わせより\nご連絡下さいますようお願いいたします。\n\nご返信にて引継ぎIDを発行させていただきます\n";
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add(MC_WindowMng.KEY_TITLE, dispid);
                dic.Add(MC_WindowMng.KEY_MESSAGE, message);
                dic.Add(MC_WindowMng.KEY_C_BTN, "お問い合わせ");
                // Opened with a single button whose handler opens the inquiry URL. The request
                // chain stops here.
                Singleton<MC_WindowMng>.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, "Win_AuthError", dic, MC_WindowMng.E_BTN_TYPE.ONE, default(float), null, null, onWindowClick);
            }
		    else
		    {
                // 次の処理へ進む
                eSubPhaseDataDL = E_SUB_PHASE_DATADL.API_CREATE_USER;

                // The sub-phase stays API_CREATE_USER until _onStartAppAPI moves it on.
                CreateUserAPI createUserApi = new CreateUserAPI(Singleton<MC_Config>.getInstance.sVersion, _onCreateUserAPI);
                Singleton<MC_ApiMng>.getInstance.createApi("CreateUserAPI", createUserApi);
                Singleton<MC_ApiMng>.getInstance.request("CreateUserAPI");
            }
		}
	}

	/// <summary>
	/// スタートアップ
	/// </summary>
	/// <param name="bConnect">接続の成否</param>
	private void _onStartAppAPI(bool bConnect)
	{
		if (bConnect == false)
		{
			return;
		}
		
		// When a newer app version is flagged, only the version-up dialog is shown and master
		// payment is never requested; its button opens the store URL.
		if(Singleton<MC_GameMaster>.getInstance.nAppExistNewVersion == 1)
		{
			Dictionary<string, string> dic = new Dictionary<string, string>();
			dic.Add(MC_WindowMng.KEY_TITLE, Singleton<MC_CommonText>.getInstance.Get("AppVersionUpRequest_Dialog_Title"));
			dic.Add(MC_WindowMng.KEY_MESSAGE, Singleton<MC_CommonText>.getInstance.Get("AppVersionUpRequest_Dialog_Message"));
			dic.Add(MC_WindowMng.KEY_C_BTN, Singleton<MC_CommonText>.getInstance.Get("OK"));
			
			Singleton<MC_WindowMng>.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, "Win_VersionUp", dic, MC_WindowMng.E_BTN_TYPE.ONE, default(float), null, null, onWindowClick);
		}
		else
		{
			if(Singleton<MC_GameMaster>.getInstance.nAppIsInitData == 1)
			{
			}

			// でデータベースからデータ読み込み
			List<U_STATUS> list_U_STATUS = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>(null, MC_LocalData.E_CONDITION.AND);
			// The first row is indexed without a check, so a null or empty result throws here.
			this.isTutorialDoneFlag = list_U_STATUS[0].IS_TUTORIAL_DONE;

			// 次の処理へ進む
			eSubPhaseDataDL = E_SUB_PHASE_DATADL.API_GET_MASTER_PAYMENT;

			GetMasterPaymentAPI getMasterPaymentAPI = new GetMasterPaymentAPI(_onGetMasterPaymentAPI);
			Singleton<MC_ApiMng>.getInstance.createApi("GetMasterPaymentAPI", getMasterPaymentAPI);
			Singleton<MC_ApiMng>.getInstance.request("GetMasterPaymentAPI");
		}
	}

	/// <summary>
	/// マスターデータ再配置API
	/// </summary>
	/// <param name="bConnect">接続の成否</param>
	private void _onGetMasterPaymentAPI(bool bConnect)
	{
		// Failure is only logged; the screen never fades in from this path.
		if(bConnect == false)
		{
			Debug.Log("_onGetMasterPaymentAPI Error");
			return;
		}
		
		Debug.Log("_onGetMasterPaymentAPI Success" + Singleton<MC_GameData>.getInstance.cResult.CODE);

		// 次の処理へ進む
		eSubPhaseDataDL = E_SUB_PHASE_DATADL.END;

        var iap = GameObject.Find("IAPMng");
		
		if (iap == null)
		{
            Debug.Log("IAPMng create.");
            var goIAP = (GameObject) Resources.Load("Graphics/Shop/Prefab/IAPMng");
            var go = Instantiate(goIAP);
            go.name = "IAPMng";
		}
		else
		{
			// 画面遷移から戻ってきてるので、マスターデータ再取得に伴って初期化
			IAPMng.m_Singleton.InitializeIAP();
		}
		
		// バージョン表示
		setVersionNum();

		// ユーザId表示
		setUserId();

		// 右下ボタンをの設定
		setCornerButton();

		// 環境設定データ読み込み
		List<L_CONFIG> list_L_CONFIG = Singleton<MC_LocalData>.getInstance.loadData<L_CONFIG>(null, MC_LocalData.E_CONDITION.AND);

		// サウンド調整
		if (list_L_CONFIG != null && list_L_CONFIG.Count > 0)
		{
			// Volumes come from the first L_CONFIG row; when there is none, AudioMng keeps its
			// current levels.
			Singleton<AudioMng>.getInstance.setVolumeSe(list_L_CONFIG[0].SE_VOLUME);
			Singleton<AudioMng>.getInstance.setVolumeBgm(list_L_CONFIG[0].BGM_VOLUMED);
		}
		else	
		{
		}

		// フェードイン開始
		ePhase = E_PHASE.FADE_IN;
	}

	/// <summary>
	/// 引継ぎユーザーIDの作成API
	/// </summary>
	/// <param name="bConnect">接続の成否</param>
	private void _onCreateUserAPI(bool bConnect)
	{
		if (bConnect == false)
		{
            return;
		}

		// でデータベースからデータ読み込み
		List<U_STATUS> list_U_STATUS = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>(null, MC_LocalData.E_CONDITION.AND);

		if (list_U_STATUS != null && list_U_STATUS.Count > 0)		// ユーザーがいるか確認
		{
			Singleton<MC_Config>.getInstance.sUserId = list_U_STATUS[0].USER_ID.ToString();
			Singleton<MC_Config>.getInstance.sUuId = list_U_STATUS[0].UUID;
		}

        // The saved ID is what _onCheckMaintenanceAPI checks on later runs: a positive ID with no
        // status row brings up the auth-error window.
        PlayerPrefs.SetInt("userid", list_U_STATUS[0].USER_ID);
        PlayerPrefs.Save();
		// 次の処理へ進む
		string sKey = System.DateTime.Now.ToString();
		// New users go through the same start-app callback as existing ones.
		StartAppAPI startAppApi = new StartAppAPI(_onStartAppAPI);
		Singleton<MC_ApiMng>.getInstance.createApi("StartAppAPI-newUser " + sKey, startAppApi);
		Singleton<MC_ApiMng>.getInstance.request("StartAppAPI-newUser " + sKey);
	}

	// 戻る押下
	public override void onClickEscape()
	{
		// 当シーンの状況遷移が完了していない場合は戻る処理を行わない
		if (ePhase != E_PHASE.PLAY)
		{
			// Ignored during startup, fades and the start wait.
			return;
		}
		
		// ウィンドウ表示中+ウィンドウ変更中の場合は戻る処理を行わない
		if (Singleton<MC_WindowMng>.getInstance.isDrawWindow() == true)
		{
			return;
		}
		
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add(MC_WindowMng.KEY_TITLE, string.Empty);
		dic.Add(MC_WindowMng.KEY_MESSAGE, "アプリを終了しますか？");
		dic.Add(MC_WindowMng.KEY_L_BTN, "いいえ");
		dic.Add(MC_WindowMng.KEY_R_BTN, "はい");
		// Both buttons route to onWindowClick, whose Win_Quit case quits only when the reported
		// button type is ONE.
		Singleton<MC_WindowMng>.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.ADD, "Win_Quit", dic, MC_WindowMng.E_BTN_TYPE.TWO, default(float), onWindowClick, onWindowClick, null);
	}

	//---------------------------------------------------
	// コールバック
	//---------------------------------------------------
	public void cbTouchStart()
	{
		// Only accepted in PLAY; on the tutorial-done path the phase change below makes later taps
		// return here.
		if (ePhase != E_PHASE.PLAY)
		{
			return;
		}

        Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty);
		isTouchStart = true;
		Singleton<AudioMng>.getInstance.stopSE();
		Singleton<MC_Sound>.getInstance.loadPlaySE("miku_voice_002", string.Empty);

		if (null != goTouchStart)
		{
			goTouchStart.GetComponent<Animator>().SetBool("isClick", true);
		}

		// A finished tutorial waits START_WAIT_TIME and then fades to HOME. Otherwise the screen
		// fades to black without a logo, the BGM stops, and the user-policy window opens while the
		// phase stays PLAY.
		if (this.isTutorialDoneFlag == 1)
		{
			eMode = E_MODE.NEXT;
			fStartTime = Time.time;
			ePhase = E_PHASE.START_WAIT;
			eNextScene = MC_GameMain.E_SCENE.HOME;
		}
		else
		{
			Singleton<MC_Loading>.getInstance.setFadeColor(Color.black);
			Singleton<MC_Loading>.getInstance.hideLogo();
			Singleton<MC_Loading>.getInstance.setDrawMode(MC_Loading.E_DRAW_MODE.NONE);
			Singleton<MC_Loading>.getInstance.startFadeOut();

			Singleton<AudioMng>.getInstance.stopBGM(0.2f);

			Dictionary<string, string> dic = new Dictionary<string, string>();
			Singleton<MC_WindowMng>.getInstance.addLoadPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, "Win_UserPolicy", "Graphics/Common/Prefab/", dic, onWindowClick, null, null);
		}
	}

	/// <summary>
	/// On failure the next scene is set to TITLE, but eMode is not changed, so the result after the
	/// fade depends on the current eMode, which is NEXT unless something else set it.
	/// </summary>
	public void cbConnect(bool bConnect)
	{
		if (bConnect == false)
		{
			// nextシーンはタイトル
			eNextScene = MC_GameMain.E_SCENE.TITLE;
			Singleton<MC_Loading>.getInstance.startFadeOut();
			ePhase = E_PHASE.FADE_OUT;
			return;
		}
	}

	/// <summary>
	/// Ignored once the start prompt has been tapped.
	/// </summary>
	public void cbInheritingButton()
	{
		if (isTouchStart)
			return;
		
		Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty);

		// The child tweaks are made on the loaded prefab before Instantiate, so the copy is
		// created with the navigation bar hidden and the input box at the origin.
		GameObject setting = (GameObject)Resources.Load("Graphics/Home/Prefab/TransferInputId");
		setting.transform.FindChild("NavigationBar").gameObject.SetActive(false);
		setting.transform.FindChild("TransferInputBox").gameObject.GetComponent<RectTransform>().localPosition = Vector3.zero;
		GameObject go = Instantiate(setting);

		GameObject newMenu = goInheritingMenu;
		// SetParent keeps world position by default, so local position and scale are reset to
		// place the copy at the menu's origin at unit scale.
		go.transform.SetParent(newMenu.transform);
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;

		goInheritingMenu.SetActive(true);
	}

	/// <summary>
	/// Only asks for confirmation; the clear itself runs in onWindowClick when the Win_CacheClear
	/// window reports button type ONE.
	/// </summary>
	public void onClickCacheClear()
	{
		if (isTouchStart)
			return;
		
		Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty);
		var title = "キャッシュデータ削除の実行確認";
		var message = "全てのキャッシュを削除します。\nプレイヤーデータは削除されません。\nこの操作を行うと再度ゲームを始める際にリソースデータを全てダウンロードし直します。\n再取得には時間が掛かります。\n本当によろしいですか？";
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add(MC_WindowMng.KEY_TITLE, title);
		dic.Add(MC_WindowMng.KEY_MESSAGE, message);
		dic.Add(MC_WindowMng.KEY_L_BTN, Singleton<MC_CommonText>.getInstance.Get("No"));
		dic.Add(MC_WindowMng.KEY_R_BTN, Singleton<MC_CommonText>.getInstance.Get("Yes"));
		Singleton<MC_WindowMng>.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, "Win_CacheClear", dic, MC_WindowMng.E_BTN_TYPE.TWO, default(float), onWindowClick, onWindowClick, null);
	}

    public void onClickForceRecovery()
    {
        if (isTouchStart)
            return;

        Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty);
        var title = "データ復旧の実行確認";
        var message = "修復データをダウンロードします。\nプレイヤーデータは削除されません。\nこの操作には時間がかかる可能性があります。\n本当によろしいですか？";
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add(MC_WindowMng.KEY_TITLE, title);
        dic.Add(MC_WindowMng.KEY_MESSAGE, message);
        dic.Add(MC_WindowMng.KEY_L_BTN, Singleton<MC_CommonText>.getInstance.Get("No"));
        dic.Add(MC_WindowMng.KEY_R_BTN, Singleton<MC_CommonText>.getInstance.Get("Yes"));
        Singleton<MC_WindowMng>.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, "Win_ForceRecovery", dic, MC_WindowMng.E_BTN_TYPE.TWO, default(float), onWindowClick, onWindowClick, null);
    }

    /// <summary>
	/// ウィンドウクリック
	/// </summary>
	public void onWindowClick(GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType)
	{
		// Dispatch relies on the window object's name matching the prefab name given when the
		// dialog was opened.
		switch (go.name)
		{
		case "Win_CacheClear":
			// ONE is treated as confirm; any other button type closes the dialog with the cancel
			// sound.
			if (eBtnType == MC_WindowMng.E_BTN_TYPE.ONE) 
			{
				Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty);
				Singleton<MC_WindowMng>.getInstance.closeWindow(0);
                this.CacheClear();

				var title = "完了";
				var message = "キャッシュクリアが完了しました。\nゲームを開始するとリソースの再ダウンロードが始まります。";
				Dictionary<string, string> dic = new Dictionary<string, string>();
				dic.Add(MC_WindowMng.KEY_TITLE, title);
				dic.Add(MC_WindowMng.KEY_MESSAGE, message);
				dic.Add(MC_WindowMng.KEY_C_BTN, Singleton<MC_CommonText>.getInstance.Get("OK"));
				// The completion window's handler (Win_BackTitle) reloads the title scene, so
				// startup reruns with the cleared data.
				Singleton<MC_WindowMng>.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, "Win_BackTitle", dic, MC_WindowMng.E_BTN_TYPE.ONE, default(float), null, null, onWindowClick);
			}
			else
			{
				Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_Cancel", string.Empty);
				Singleton<MC_WindowMng>.getInstance.closeWindow(0);
			}
			break;
		case "Win_ForceRecovery":
			if (eBtnType == MC_WindowMng.E_BTN_TYPE.ONE)
			{
				Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty);
				Singleton<MC_WindowMng>.getInstance.closeWindow(0);
			    this.ForceRecovery();

				var title = "完了";
				var message = "ゲームを開始すると修復データをダウンロードします。";
				Dictionary<string, string> dic = new Dictionary<string, string>();
				dic.Add(MC_WindowMng.KEY_TITLE, title);
				dic.Add(MC_WindowMng.KEY_MESSAGE, message);
				dic.Add(MC_WindowMng.KEY_C_BTN, Singleton<MC_CommonText>.getInstance.Get("OK"));
				Singleton<MC_WindowMng>.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, "Win_BackTitle", dic, MC_WindowMng.E_BTN_TYPE.ONE, default(float), null, null, onWindowClick);
			}
			else
			{
				Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_Cancel", string.Empty);
				Singleton<MC_WindowMng>.getInstance.closeWindow(0);
			}
			break;
		case "Win_VersionUp":
			Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty);
			// Fills the store-redirect format with the web base URL plus a trailing slash and the
			// fixed argument 2.
			string sUrl = string.Format(Singleton<MC_CommonSetting>.getInstance.Get("AppStoreRedirectURL"), Singleton<MC_Config>.getInstance.sWebUrl + "/", 2);
			Application.OpenURL(sUrl);
			break;
		case "Win_AuthError":
			Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty);
			// No closeWindow call here, unlike most other cases.
			Application.OpenURL(MC_Master.getInquiryUrl());
			break;
		case "Win_Close":
			Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty);
			Singleton<MC_WindowMng>.getInstance.closeWindow(0);
			break;
		case "Win_BackTitle":
			Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty);
			Singleton<MC_WindowMng>.getInstance.closeWindow(0);
            Singleton<MC_GameMain>.getInstance.changeScene(MC_GameMain.E_SCENE.TITLE);
			break;
		case "Win_Quit":
            if (eBtnType == MC_WindowMng.E_BTN_TYPE.ONE)
			{
                Application.Quit();
			}
			else
			{
			}
			// Closes the dialog for either button type.
			Singleton<MC_WindowMng>.getInstance.closeWindow(0);
			break;
		}
	}

    private void CacheClear()
    {
        // Clears Unity's cached asset bundles, unloads loaded bundles, removes the stored v1 asset
        // data and saves the rmAssetV1 flag as 1.
        Caching.CleanCache();
		Singleton<AssetBundleMng>.getInstance.unload_all(false, true);
		Singleton<MC_LocalData>.getInstance.removeAssetDataAll_v1();
		PlayerPrefs.SetInt("rmAssetV1", 1);
		PlayerPrefs.Save();
    }

    private void ForceRecovery()
    {
        // Called by the recovery dialog and by the transfer and migration paths, where CacheClear
        // runs just before it.
        Singleton<MC_LocalData>.getInstance.removeDataAll();
    }
}
