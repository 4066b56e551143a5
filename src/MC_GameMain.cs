/*
 * Central game controller that brings up the shared managers, ticks them every frame and drives
 * scene changes. init() must run before update() or changeScene(), because it fills every manager
 * field, sets cache and frame-rate limits, and preloads the common sprite sheet, font and click
 * sounds. update() advances the managers in a fixed order, then plays the touch effect on a left
 * click. On Escape, update() gives priority to an open window, then to the delegate the current
 * scene registered. changeScene() records the previous and new scene indices, releases sound,
 * pending asset connections and navigation, and starts the load coroutine on the Main component of
 * the "Common" object.
 */
using UnityEngine;
using System;

public class MC_GameMain : Singleton<MC_GameMain>
{
	/// <summary>
	/// Each value is an index into sSceneName, so the order of the members must match that array
	/// exactly.
	/// </summary>
	public enum E_SCENE {
		TITLE = 0,				// タイトル
		HOME,					// ホーム画面
		QUEST,					// クエスト画面
		QUEST_RESULT,			// クエストリザルト画面
		DEBUG_MENU,				// デバッグメニュー画面
		DEBUG_SOUND,			// デバッグサウンド画面
		DEBUG_TEMPO,			// デバッグテンポ画面
		DEBUG_LOCAL_DATA,		// デバッグローカルデータ画面
		DEBUG_AVATAR,			// デバッグアバター画面
		DEBUG_TELOP,			// デバッグテロップ画面
		DEBUG_CARD,				// デバッグカード画面
		CARD,					// カード画面
		Avatar,					// アバター画面
		Friend,                 // フレンド画面
		Gacha,					// ガチャ画面
		/// <summary>
		/// Alias of TITLE, value 0, so changeScene(BOOT) loads "Title".
		/// </summary>
		BOOT = TITLE,			// the boot scene leads to the title
	};

	/// <summary>
	/// Holds the scene currently requested as an int, and changeScene uses it directly to index
	/// sSceneName.
	/// </summary>
	public int nSceneNum;
	public int nSceneNumPrev;

	private SceneMng				m_cScene;				// シーン管理
	private AudioMng				m_cAudio;				// オーディオ管理
	private ResourceMng				m_cResource;			// リソース管理
	private AssetBundleMng			m_cAssetBundle;			// アセットバンドル管理
	private GX_Sprite				m_cTexture;				// テクスチャ管理
	private MC_ApiMng				m_cApi;					// API管理
	private MC_ApiAssetMng			m_cApiAsset;			// アセットAPI管理
	private MC_LocalData			m_cLocalData;			// ローカルデータ管理
	private MC_GameData				m_cGameData;			// ゲームデータ管理
	private MC_Loading				m_cLoading;				// ローディング画面
	private MC_IconConnect			m_cConnectIcon;			// 通信中アイコン画面
	private MC_WindowMng			m_cWindowMng;			// ウィンドー管理
	private MC_TipsMng				m_cTips;				// チップス
	private MC_Navigation			m_cNavigation;			// ナビゲーション

	private MC_PlayerPrefs			m_cPlayerPrefs;			// PlayerPrefsラッパー
	private MC_Config				m_cConfig;				// コンフィグラッパー
	private MC_GameMaster			m_cMastar;				// マスタデータ
	private MC_CommonText			m_cText;				// テキスト
	private MC_CommonSetting		m_cSetting;				// セッティングデータ
	private MC_Sound				m_cSound;				// サウンド
	private MC_TouchEffect			m_cTouchEffect;			// タッチエフェクト

	/// <summary>
	/// There are 15 names for E_SCENE values 0 to 14, so Gacha (14) loads "Scene/Gacha". Adding a
	/// scene means adding both an enum member and a name at the same position.
	/// </summary>
	public static string[] sSceneName = {
		"Title",
		"Home",
		"Quest",
		"QuestResult",
		"Scene/DebugMenu",
		"Scene/DebugSound",
		"Scene/DebugTempo",
		"Scene/DebugLocalData",
		"Scene/DebugAvatar",
		"Scene/DebugTelop",
		"Scene/DebugCard",
		"Scene/Card",
		"Scene/Avatar",
		"Scene/Friend",
		"Scene/Gacha" };

	/// <summary>
	/// Set by setOnClickEscape and invoked by update() only when no window is drawn. If it is null,
	/// Escape does nothing outside windows.
	/// </summary>
	private UnityEngine.Events.UnityAction onClickEscape;
	
	~MC_GameMain()
	{
	}

	// Use this for initialization
	public void init()
	{
		// 各 Managerの初期化処理
		nSceneNum = 0;
		nSceneNumPrev = 0;

		// Unity に提案し最大の利用可能なキャッシュサイズに設定（1GB）
		Caching.maximumAvailableDiskSpace = 1073741824L;
		// Android のデフォルトキャッシュクリア期間に設定（150日間）
		Caching.expirationDelay = 12960000;
		// Trueに設定すると圧縮してキャッシュに保存されます。
		Caching.compressionEnabled = true;

		// フレームレートを設定
		Application.targetFrameRate = MC_Def.FPS_DEFAULT;

		// Unity ignores targetFrameRate on desktop platforms when vSyncCount is nonzero, so
		// MC_Def.VSYNC_COUNT decides which of the two settings takes effect there.
		QualitySettings.vSyncCount = MC_Def.VSYNC_COUNT;


		// 各マネージャーのインスタンスを取得
		this.m_cScene = Singleton<SceneMng>.getInstance;
		this.m_cAudio = Singleton<AudioMng>.getInstance;
		this.m_cAudio.init ();
		this.m_cResource = SingletonMono<ResourceMng>.getInstance;
		this.m_cAssetBundle = Singleton<AssetBundleMng>.getInstance;
		this.m_cAssetBundle.init ();
		this.m_cTexture = Singleton<GX_Sprite>.getInstance;
		this.m_cTexture.init ();
		this.m_cGameData = Singleton<MC_GameData>.getInstance;
		this.m_cGameData.init ();
		this.m_cApi = Singleton<MC_ApiMng>.getInstance;
		this.m_cApi.init ();
		this.m_cApiAsset = Singleton<MC_ApiAssetMng>.getInstance;
		this.m_cApiAsset.init ();
		this.m_cLocalData = Singleton<MC_LocalData>.getInstance;
		this.m_cLoading = Singleton<MC_Loading>.getInstance;
		this.m_cLoading.init ();
		// Starts the loading cover fully opaque white in MIKU mode, with no download balloon or
		// progress bar.
		this.m_cLoading.setFadeColor(Color.white);
		this.m_cLoading.setAlpha (1.0f);
		this.m_cLoading.setDrawMode(MC_Loading.E_DRAW_MODE.MIKU);
		this.m_cLoading.hideDLBalloon ();
		this.m_cLoading.hideProgressBar ();
		// Created with new rather than taken from a singleton, so this instance is the only holder
		// of the touch effect.
		this.m_cTouchEffect = new MC_TouchEffect ();
		this.m_cTouchEffect.init ();
		this.m_cConnectIcon = Singleton<MC_IconConnect>.getInstance;
		this.m_cConnectIcon.init ();
		this.m_cWindowMng = Singleton<MC_WindowMng>.getInstance;
		this.m_cWindowMng.init ();
		this.m_cTips = Singleton<MC_TipsMng>.getInstance;
		this.m_cTips.init ();
		this.m_cNavigation = Singleton<MC_Navigation>.getInstance;
		this.m_cNavigation.init ();

		this.m_cPlayerPrefs = Singleton<MC_PlayerPrefs>.getInstance;
		this.m_cConfig = Singleton<MC_Config>.getInstance;
		this.m_cMastar = Singleton<MC_GameMaster>.getInstance;
		this.m_cText = Singleton<MC_CommonText>.getInstance;
		this.m_cText.init ();
		this.m_cSetting = Singleton<MC_CommonSetting>.getInstance;
		this.m_cSetting.init ();
		this.m_cSound = Singleton<MC_Sound>.getInstance;
		this.m_cSound.init ();
		
		// 共通UI用スプライトシートを読み込み
		this.m_cTexture.loadSprite("MC_SP_Common", "Graphics/Common/Texture/", GX_Sprite.E_LOAD_TYPE.SYS);
		// フォントを読み込み
		this.m_cResource.load<UnityEngine.Font>("Font", "Font/FOT-SeuratProN-B");
		// ボタン音を先読み
		Singleton<AudioMng>.getInstance.loadAudioClip ("ClickSound_OK", "Sound/", AudioMng.E_LOAD_TYPE.SYS);
		Singleton<AudioMng>.getInstance.loadAudioClip ("ClickSound_Cancel", "Sound/", AudioMng.E_LOAD_TYPE.SYS);
        // 空（無音）を先読み
        Singleton<AudioMng>.getInstance.loadAudioClip("SE-C01-0929_4416", "Sound/", AudioMng.E_LOAD_TYPE.SYS);
	}

	/** リリース処理 */
	public void remove()
	{
		// 共通スプライト破棄
		this.m_cTexture.unload("MC_SP_Common", true);

		// Only some references are cleared. Because changeScene checks m_cSound, m_cApiAsset and
		// m_cNavigation for null, after this it skips stopping BGM, releasing sound and releasing
		// navigation.
		m_cResource = null;
		m_cLocalData = null;
		m_cConfig = null;
		m_cMastar = null;
		m_cText = null;
		m_cSetting = null;
		m_cNavigation = null;
		
		m_cSound = null;
	}

	// Update is called once per frame
	public void update()
	{
		// Managers are ticked before input is read, so a window opened during this frame's update
		// already receives this frame's Escape.
		m_cAudio.update ();
		m_cApi.update ();
		m_cApiAsset.update ();
		m_cLoading.update ();
		m_cConnectIcon.update ();
		m_cNavigation.update ();
		m_cWindowMng.update ();
		m_cTips.update ();
		
		// マウスクリックを検出
		if( Input.GetMouseButtonDown(0) )
		{
			// エフェクト再生
			m_cTouchEffect.playEffect();
		}

		// Androidの戻るボタンが押された時の処理
		if (Input.GetKeyDown(KeyCode.Escape)) {

			// An open window consumes Escape first. The scene delegate runs only when no window is
			// drawn, so Escape never reaches both.
			if (m_cWindowMng.isDrawWindow ()) {
				// ウィンドウ出ているとき
				m_cWindowMng.onClickEscape ();
			}
			else if (onClickEscape != null) {
				// ウィンドウ出ていないとき
				// 登録デリゲート（Action）を実行し、該当シーンの処理を呼び出す
				onClickEscape();
			}
		}
	}

	/** シーンを切り替える */
	public void changeScene( E_SCENE eScene )
	{
		// 現在のシーンを保持
		nSceneNumPrev = nSceneNum;
		// eScene must be within sSceneName's range, because it is used unchecked as an index.
		nSceneNum = (int)eScene;

		// サウンドを解放
		if (m_cSound != null) {
			// Sound cleanup depends on m_cSound, so stopBGM is skipped whenever m_cSound is null.
			m_cAudio.stopBGM(0.0f);
			m_cSound.releaseAsset ();
		}
		// API待ちを解除
		if (m_cApiAsset != null) {
			m_cApiAsset.disponeAllConnect ();
		}
		// ナビゲーション解放
		if (m_cNavigation != null) {
			m_cNavigation.releaseForced ();
		}
		// シーン切替え
		GameObject gObj = GameObject.Find( "Common" );
		// This class derives from Singleton, not MonoBehaviour, so the coroutine is hosted on
		// Main. If no "Common" object exists, Find returns null and GetComponent throws.
		Main m = gObj.GetComponent<Main>();
		m.StartCoroutine( this.m_cScene.changeScene( sSceneName[ nSceneNum ] ) );
	}

	/// 前のシーンを取得する
	public E_SCENE getPrevScene()
	{
		// The previous name is matched by substring against every entry, and the last match wins.
		// For "QuestResult", both "Quest" (2) and "QuestResult" (3) match, so QUEST_RESULT is
		// returned. A name that matches nothing gives 0, which is TITLE.
		string sName = this.m_cScene.getPrevSceneName ();
		// This local hides the field of the same name, so lookup leaves the current scene index
		// unchanged.
		int nSceneNum = 0;
		int i;

		for( i = 0; i < sSceneName.Length; i++ )
		{
			if( sName.Contains( sSceneName[i] ) )
			{
				nSceneNum = i;
			}
		}
		return (E_SCENE)nSceneNum;
	}

	/** DLエラー発生時の処理 */
	public enum E_ERROR_CODE
	{
		/// <summary>
		/// Codes are grouped by tens: 10s are connection states, 20 is asset download, 30s are
		/// payment and maintenance, and 40 is stage data.
		/// </summary>
		NONE = 0,

		CONNECT = 10,            // 接続待ち
		RESTART = 11,            // 再起動
		TIMEOUT = 12,            // タイムアウト

		ASSET_DL = 20,           // アセットDL
        PEYMENT = 30,			// 決済
		MAINTENANCE = 39,		// メンテナンス
        STAGE_DATA = 40,           // ステージデータ取得失敗

	}


	/** タッチエフェクト有効の設定 */
	public void setTouchEffectEnable( bool isEnable = true )
	{
		// Passes straight through to the MC_TouchEffect instance created in init().
		m_cTouchEffect.setEnable( isEnable );
	}

	/// <summary>
	/// Replaces any earlier delegate, since only one is kept. Passing null turns off scene-level
	/// Escape handling.
	/// </summary>
	public void setOnClickEscape( UnityEngine.Events.UnityAction act )
	{
		this.onClickEscape = act;
	}
}
