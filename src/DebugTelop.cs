/*
 * Runs a viewer for telop animations. It loads the nine telops listed in TELOP_ID into its own
 * MC_Telop, then shows a black full-screen backdrop, an index label, a Play/Stop label and an Exit
 * label. Update drives the usual SETUP, FADE_IN, PLAY and FADE_OUT phases, and input is accepted
 * only in PLAY. Clicking the index label chooses which telop the Play label controls, and PLAY
 * polls for the end of that animation to reset the label. Exit fades back to the debug menu, and
 * the MC_Telop instance created in Awake is released in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

//==============================================================================
//  [DebugTelop] 
//==============================================================================
public class DebugTelop : SceneBase
{
                            // [DebugTelop]
    private enum E_PHASE
    {
        SETUP = 0,                          // セットアップ
        FADE_IN,                            // フェードイン
        PLAY,                               // プレイ
        FADE_OUT,                           // フェードアウト
        MAX
    }
    private E_PHASE ePhase;                 // フェーズ

    /// <summary>
    /// Index into TELOP_ID, kept between 0 and TELOP_ID.Length - 1 by the wrap in _onClick. It
    /// selects the telop that is played, stopped and polled.
    /// </summary>
    private int nAnimIdx = 0;               // アニメの番号
    /// <summary>
    /// Owned by this scene: it is built and initialised in Awake, loaded in setup, and released and
    /// cleared in OnDestroy.
    /// </summary>
    private MC_Telop _telop = null;                 // テロップ管理
    /// <summary>
    /// The anim_play text, kept so that _updatePlay and the stop branch can set its label back to
    /// Play.
    /// </summary>
    private GameObject goPlayText;
    /// <summary>
    /// The index label steps through this array in order; with nine entries, the number shown runs
    /// from 0 to 8.
    /// </summary>
    private MC_Telop.E_TELOP[] TELOP_ID = new MC_Telop.E_TELOP[]
    {
        MC_Telop.E_TELOP.BATTLE_START,
        MC_Telop.E_TELOP.BATTLE_DECK_LIGHT,
        MC_Telop.E_TELOP.BATTLE_START_BOSS,
        MC_Telop.E_TELOP.BATTLE_ATTACK,
        MC_Telop.E_TELOP.BATTLE_COUNT_DOWN,
        MC_Telop.E_TELOP.BATTLE_MAGICAL_SKILL,
        MC_Telop.E_TELOP.BATTLE_FRIEND_SKILL,
        MC_Telop.E_TELOP.BATTLE_WIN,
        MC_Telop.E_TELOP.BATTLE_LOSE
    };

    //------------------------------------------------------------
    //  Instance
    //------------------------------------------------------------

    //------------------------------------------------------------
    //  MonoBehaviour methods
    //------------------------------------------------------------
    // Awake
    void Awake()
    {
        // ゲームの初期化処理
        setup();
        ePhase = E_PHASE.SETUP;
        nAnimIdx = 0;
        // テロップマネージャーを初期化
        _telop = new MC_Telop();
        // init runs in Awake, so the manager is ready before the first Update loads the telops.
        _telop.init();
    }
    // Start
    void Start()
    {
        // 初回のみの処理
    }
    // OnDestroy
    void OnDestroy()
    {
        // 再生中の音を止める
        Singleton<AudioMng>.getInstance.stop();
        // シーンで使用したものを解呪
        Singleton<AudioMng>.getInstance.unloadAudioClip(false);
        // テロップマネージャーを破棄
        _telop.release();
        _telop = null;
    }

    // Update
    void Update()
    {
        switch (ePhase)
        {
            case E_PHASE.SETUP:         _updateSetup();         break;
            case E_PHASE.FADE_IN:       _updateFadeIn();        break;
            case E_PHASE.PLAY:          _updatePlay();          break;
            case E_PHASE.FADE_OUT:      _updateFadeOut();       break;
        }
    }
    
	//------------------------------------------------------------
	// セットアップの更新
	//------------------------------------------------------------
    private void _updateSetup()
	{
        GameObject go = null;
        Font font = Resources.Load<Font>("Font/FOT-SeuratProN-B");

        // Every listed telop is loaded up front, so any index chosen later can be played without
        // loading first.
        for (int i = 0; i < TELOP_ID.Length; i++)
        {
            _telop.load(TELOP_ID[i]);
        }

        // 土台画面
        go = GX_ugUtility.createImage
        (
            "bg",                                       // オブジェクト名
            GameObject.Find("UI_Canvas"),               // 配置先の親
            Singleton<GX_Sprite>.getInstance.getSprite  // スプライト
            (
                "MC_SP_Common", "_Blank_Black"
            )
        );
        go.GetComponent<RectTransform>().localPosition = Vector3.zero;
        // Anchors spanning 0 to 1 with a zero sizeDelta stretch the rect to the full size of its
        // parent, so the black image covers the whole canvas.
        go.GetComponent<RectTransform>().anchorMin = Vector2.zero;
        go.GetComponent<RectTransform>().anchorMax = Vector2.one;
        go.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
        // Sets the image to opaque black, overriding any colour left by the sprite setup.
        go.GetComponent<Image>().color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
        // ボタンを追加したスプライトがボタンイメージになる
        GX_ugUtility.addButton_None
        (
            go,
            _onClick
        );
        // アニメ番号
        go = GX_ugUtility.createText
        (
            "anim_name",                                       // オブジェクト名
            GameObject.Find("UI_Canvas"),               // 配置先の親
            font,                                       // フォント
            "0",                                     // テキスト
            32, Color.white,                            // 文字サイズ/文字色
            FontStyle.Normal,                           // フォントスタイル
            0.5f,                                       // 行間
            TextAnchor.MiddleCenter                     // 基準点
        );
        // Placed at the top left. Because it is created after bg under the same canvas, it sits
        // later in the hierarchy and draws over the backdrop.
        go.GetComponent<RectTransform>().localPosition = new Vector3(-300.0f, 500.0f, 0.0f);
        // 自動サイズ調整を付ける（ボタンより優先度を上に）
        GX_ugUtility.addContentSizeFitter
        (
            go,
            ContentSizeFitter.FitMode.PreferredSize,    // 横幅
            ContentSizeFitter.FitMode.PreferredSize     // 縦幅
        );
        // ボタンを追加
        GX_ugUtility.addButton_None
        ( 
            go,
            _onClick
        );
        // アニメ再生
        go = GX_ugUtility.createText
        (
            "anim_play",                                       // オブジェクト名
            GameObject.Find("UI_Canvas"),               // 配置先の親
            font,                                       // フォント
            "Play",                                     // テキスト
            32, Color.white,                            // 文字サイズ/文字色
            FontStyle.Normal,                           // フォントスタイル
            0.5f,                                       // 行間
            TextAnchor.MiddleCenter                     // 基準点
        );
        go.GetComponent<RectTransform>().localPosition = new Vector3(300.0f, 500.0f, 0.0f);
        // 自動サイズ調整を付ける（ボタンより優先度を上に）
        GX_ugUtility.addContentSizeFitter
        (
            go,
            ContentSizeFitter.FitMode.PreferredSize,    // 横幅
            ContentSizeFitter.FitMode.PreferredSize     // 縦幅
        );
        // ボタンを追加
        GX_ugUtility.addButton_None
        ( 
            go,
            _onClick
        );
        // Keeps the Play/Stop label so the completion check and the stop branch can relabel it.
        goPlayText = go;
        // おわり
        go = GX_ugUtility.createText
        (
            "exit",                                     // オブジェクト名
            GameObject.Find("UI_Canvas"),               // 配置先の親
            font,                                       // フォント
            "Exit",                                     // テキスト
            64, Color.white,                            // 文字サイズ/文字色
            FontStyle.Normal,                           // フォントスタイル
            0.5f,                                       // 行間
            TextAnchor.MiddleCenter                     // 基準点
        );
        // 自動サイズ調整を付ける（文字列より優先度を上に）
        GX_ugUtility.addContentSizeFitter
        (
            go,
            ContentSizeFitter.FitMode.PreferredSize,    // 横幅
            ContentSizeFitter.FitMode.PreferredSize     // 縦幅
        );
        // ボタンを追加
        GX_ugUtility.addButton_None
        ( 
            go,
            _onClick
        );
        go.GetComponent<RectTransform>().localPosition = new Vector3(0.0f, -500.0f, 0.0f);
        // フェードイン開始
        Singleton<MC_Loading>.getInstance.startFadeIn();
        // 遷移
        ePhase = E_PHASE.FADE_IN;
    }
    //------------------------------------------------------------
	// フェードインの更新
	//------------------------------------------------------------
    private void _updateFadeIn()
	{
        if (Singleton<MC_Loading>.getInstance.isFade() == true)
        {
            return;
        }
        // Input is accepted from the first frame after the fade-in has ended.
        ePhase = E_PHASE.PLAY;
    }
    //------------------------------------------------------------
	// プレイの更新
	//------------------------------------------------------------
    private void _updatePlay()
	{
        // Only the selected telop is polled; when its animation completes, it is stopped and the
        // label goes back to Play.
        if (_telop.isAnimComplete(TELOP_ID[nAnimIdx]) == true)
        {
            _telop.stop(TELOP_ID[nAnimIdx]);
            goPlayText.GetComponent<Text>().text = "Play";
        }
    }
    //------------------------------------------------------------
	// フェードアウトの更新
	//------------------------------------------------------------
    private void _updateFadeOut()
	{
        if (Singleton<MC_Loading>.getInstance.isFade() == true)
        {
            return;
        }
        // Returns to the debug menu once the fade-out has finished.
        Singleton<MC_GameMain>.getInstance.changeScene(MC_GameMain.E_SCENE.DEBUG_MENU);
    }

    //------------------------------------------------------------
    // クリック時のコールバック
    //------------------------------------------------------------
    private void _onClick(GameObject go)
    {
        // エディットシーン以外の場合は通さない
        if (ePhase != E_PHASE.PLAY)
        {
            return;
        }
        // タッチしたオブジェクトの名前で分岐
        switch (go.name)
        {
            // The backdrop is clickable, but a click on it does nothing.
            case "bg":
            {
                break;
            }
            // アニメ名編集
            case "anim_name":
            {
                Debug.Log("bg_clock");
                // Wraps after the last entry: from index 8, a click returns to 0, and the label
                // shows the new number.
                nAnimIdx++;
                if (TELOP_ID.Length <= nAnimIdx)
                {
                    nAnimIdx = 0;
                }
                go.GetComponent<Text>().text = string.Empty + nAnimIdx;
                break;
            }
            // Playボタン
            case "anim_play":
            {
                // The toggle follows the manager's play state for the selected telop, not the
                // label text.
                if (_telop.isPlay(TELOP_ID[nAnimIdx]) == true)
                {
                    _telop.stop(TELOP_ID[nAnimIdx]);
                    goPlayText.GetComponent<Text>().text = "Play";
                }
                else
                {
                    _telop.play(TELOP_ID[nAnimIdx]);
                    go.GetComponent<Text>().text = "Stop";
                }
                break;
            }
            // Switching to FADE_OUT ends input, and _updateFadeOut changes to the debug menu once
            // the fade is over.
            case "exit":
            {
                // フェードアウト開始
                Singleton<MC_Loading>.getInstance.startFadeOut();
                // 遷移
                ePhase = E_PHASE.FADE_OUT;
                break;
            }
        }
    }

    /// <summary>
    /// Only writes a log line when called.
    /// </summary>
    public void DeckEffectComplete()
    {
        Debug.Log("コンプリート");
    }
}
