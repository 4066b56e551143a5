/*
 * Runs a sound test screen built from a master volume slider, BGM and SE controls, an Exit label
 * and a beat counter. The BGM and SE controls each have a name label that cycles through the sound
 * asset names, a Play/Stop button and a volume slider. As in the other debug scenes, Update drives
 * a phase machine: the first frame builds all the UI and sets every volume to 1.0, then the scene
 * waits for MC_Loading's fade-in before accepting input. Clicks and slider moves both arrive
 * through callbacks that dispatch on the GameObject's name and are ignored outside PLAY. Exit
 * fades out and returns to the debug menu scene, and OnDestroy stops the audio and unloads its
 * clips.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

//==============================================================================
//  [DebugSound] 
//==============================================================================
public class DebugSound : SceneBase
{
                            // [DebugSound]
    private enum E_PHASE
    {
        SETUP  = 0,                         // セットアップ
        FADE_IN,                            // フェードイン
        PLAY,                               // プレイ
        FADE_OUT,                           // フェードアウト
        MAX
    }
    private E_PHASE ePhase;                 // フェーズ

    /// <summary>
    /// Filled in setup with the ASSET_NAME of every MC_Sound entry. The BGM and SE selectors both
    /// index this same list, so nBgmNum and nSeNum each stay between 0 and Count - 1.
    /// </summary>
    List<string> listSeList = null;         // 音再生のリスト
    /// <summary>
    /// Holds AudioMng's BGM state as last seen by _updatePlay. It decides both the button label and
    /// whether a Button_bgm click plays or stops the BGM.
    /// </summary>
    bool bPlayBgm = false;                  // BGMが再生中かどうか
    /// <summary>
    /// Holds AudioMng's SE state as last seen by _updatePlay; it is used only to keep the Button_se
    /// label in step.
    /// </summary>
    bool bPlaySe = false;                   // SEが再生中かどうか
    /// <summary>
    /// Buttons whose child Text _updatePlay relabels as Play or Stop through
    /// GetComponentInChildren.
    /// </summary>
    GameObject goPlayBtnBgm = null;         // BGM再生/停止テキスト
    GameObject goPlayBtnSe = null;          // SE再生/停止テキスト
    /// <summary>
    /// Indexes of the selected BGM and SE in listSeList. Clicking the matching name label advances
    /// them, and they wrap to 0 past the end.
    /// </summary>
    int nBgmNum = 0;                        // BGMの番号
    int nSeNum = 0;                         // SEの番号       
    /// <summary>
    /// Created in setup and written by Update every frame, so it must exist before the last line of
    /// Update runs.
    /// </summary>
    GameObject goBeat = null;               // ビートの数表示テキスト

    // グリッド
    GameObject goGrid = null;               // グリッドの親  

    //------------------------------------------------------------
    //  Instance
    //------------------------------------------------------------

    //------------------------------------------------------------
    //  MonoBehaviour methods
    //------------------------------------------------------------
    // Awake
    void Awake()
    {
        // Sets Unity's target frame rate to 60 while this scene is loaded.
        Application.targetFrameRate = 60;
        // ゲームの初期化処理
        setup();
        // Both sounds start out treated as stopped, with index 0 selected, to match the first
        // asset name that setup shows on both labels.
        bPlayBgm = false;
        bPlaySe = false;
        nBgmNum = 0;
        nSeNum = 0;
        // フェーズの初期化
        ePhase = E_PHASE.SETUP;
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
    }

    // Update
    void Update()
    {
        // The phase step runs before the beat text is written. On the first frame, _updateSetup
        // creates goBeat inside this switch, so the line below never finds goBeat null.
        switch (ePhase)
        {
            case E_PHASE.SETUP:         _updateSetup();         break;
            case E_PHASE.FADE_IN:       _updateFadeIn();        break;
            case E_PHASE.PLAY:          _updatePlay();          break;
            case E_PHASE.FADE_OUT:      _updateFadeOut();       break;
        }
        // ビート数を毎フレーム取得し表示する
        goBeat.GetComponent<Text>().text = Singleton<AudioMng>.getInstance.nBeat.ToString();
    }
    
	//------------------------------------------------------------
	// セットアップの更新
	//------------------------------------------------------------
    private void _updateSetup()
	{
        GameObject go = null;
        GameObject Bg = null;
        GameObject Fill = null;
        GameObject Slide = null;
        // Vertical layout cursor for the stacked controls. It steps down 200 after each slider and
        // 100 after each name label or play button, placing them at: master slider 500, BGM name
        // 300, BGM button 200, BGM slider 100, SE name -100, SE button -200, SE slider -300.
        float fTextPosY = 500.0f;
        Font font = Resources.Load<Font>("Font/FOT-SeuratProN-B");
        // サウンドマネージャ初期化
        Singleton<MC_Sound>.getInstance.setup();

        // 文字列配列を取得
        Dictionary<string, M_SOUND> d = Singleton<MC_Sound>.getInstance.getSoundList();
        // The dictionary keys only reach each entry, so the list holds asset names in the
        // dictionary's enumeration order, which is also the order the selectors cycle through. An
        // empty dictionary leaves the list empty, and listSeList[0] below then throws.
        listSeList = new List<string>();
        foreach (string s in d.Keys)
        {
            listSeList.Add(d[s].ASSET_NAME);
        }

        // まずはマスター音量から設定
        Bg = GX_ugUtility.createImage
        (
            "Bg",                                       // オブジェクト名
            GameObject.Find("UI_Canvas"),               // 配置先の親
            Singleton<GX_Sprite>.getInstance.getSprite  // スプライト
            (
                "MC_SP_Common", "SoundSetting_Gauge_Back"
            )
        );
        Fill = GX_ugUtility.createImage
        (
            "Fill",                                     // オブジェクト名
            GameObject.Find("UI_Canvas"),               // 配置先の親
            Singleton<GX_Sprite>.getInstance.getSprite  // スプライト
            (
                "MC_SP_Common", "SoundSetting_Gauge"
            )
        );
        Slide = GX_ugUtility.createImage
        (
            "Slide",                                    // オブジェクト名
            GameObject.Find("UI_Canvas"),               // 配置先の親
            Singleton<GX_Sprite>.getInstance.getSprite  // スプライト
            (
                "MC_SP_Common", "SoundSetting_Arrow"
            )
        );
        // The arrow image is moved 20 units up before it goes to createSlider together with the
        // back and fill images.
        Slide.GetComponent<RectTransform>().localPosition = new Vector3(0.0f, 20.0f, 0.0f);
        // The object name is the key that _onSlider switches on, so renaming it breaks master
        // volume routing. The 0 to 1 range reaches AudioMng unchanged as the volume.
        go = GX_ugUtility.createSlider
        (
            "master_volume",                            // オブジェクト名
            GameObject.Find("UI_Canvas"),               // 配置先の親
            Bg,                                         
            Fill,                                       
            Slide,                                      
            0,                                          // 最小値
            1,                                          // 最大値
            _onSlider,                                  // コールバック
            386, 13, 10,                                // サイズ
            false,                                      // 反対方向に動かすのか
            Slider.Direction.LeftToRight                // 動く方向
        );
        // The slider starts full to match the setVolumeMaster(1.0f) call at the end of setup. If
        // this assignment raises the slider callback, _onSlider drops it because the phase is
        // still SETUP.
        go.GetComponent<Slider>().value = 1.0f;
        go.GetComponent<RectTransform>().localPosition = new Vector3(0.0f, fTextPosY, 0.0f);
        fTextPosY -= 200.0f;
        // Shows the first asset name, matching nBgmNum = 0; the name bgm_name routes its clicks to
        // the BGM selector in _onClick.
        go = GX_ugUtility.createText
        (
            "bgm_name",                                 // オブジェクト名
            GameObject.Find("UI_Canvas"),               // 配置先の親
            font,                                       // フォント
            listSeList[0],                              // テキスト
            32, Color.white,                            // 文字サイズ/文字色
            FontStyle.Normal,                           // フォントスタイル
            0.5f,                                       // 行間
            TextAnchor.MiddleCenter                     // 基準点
        );
        go.GetComponent<RectTransform>().localPosition = new Vector3(0.0f, fTextPosY, 0.0f);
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
        fTextPosY -= 100.0f;
        // _onClick uses the name Button_bgm for the BGM play/stop toggle.
        goPlayBtnBgm = GX_ugUtility.createButton_none
        (
            "Button_bgm",                               // オブジェクト名
            GameObject.Find("UI_Canvas"),               // 配置先の親
            Singleton<GX_Sprite>.getInstance.getSprite  // スプライト
            (
                "MC_SP_Common", "_UI_Dialog_S_Button_No"
            ),
            _onClick                                    // クリック時のコールバック
        );
        goPlayBtnBgm.GetComponent<RectTransform>().localPosition = 
                                new Vector3(0.0f, fTextPosY, 0.0f);
        // The button has a fixed size of 400 by 100, and the Play label created next is its child,
        // so the label moves with it.
        goPlayBtnBgm.GetComponent<RectTransform>().sizeDelta = new Vector2(400.0f, 100.0f);
        fTextPosY -= 100.0f;
        go = GX_ugUtility.createText
        (
            "play",                                     // オブジェクト名
            goPlayBtnBgm,                               // 配置先の親
            font,                                       // フォント
            "Play",                                     // テキスト
            64, Color.black,                            // 文字サイズ/文字色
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

        // bgm音量調整
        Bg = GX_ugUtility.createImage
        (
            "Bg",                                       // オブジェクト名
            GameObject.Find("UI_Canvas"),               // 配置先の親
            Singleton<GX_Sprite>.getInstance.getSprite  // スプライト
            (
                "MC_SP_Common", "SoundSetting_Gauge_Back"
            )
        );
        Fill = GX_ugUtility.createImage
        (
            "Fill",                                     // オブジェクト名
            GameObject.Find("UI_Canvas"),               // 配置先の親
            Singleton<GX_Sprite>.getInstance.getSprite  // スプライト
            (
                "MC_SP_Common", "SoundSetting_Gauge"
            )
        );
        Slide = GX_ugUtility.createImage
        (
            "Slide",                                    // オブジェクト名
            GameObject.Find("UI_Canvas"),               // 配置先の親
            Singleton<GX_Sprite>.getInstance.getSprite  // スプライト
            (
                "MC_SP_Common", "SoundSetting_Arrow"
            )
        );
        Slide.GetComponent<RectTransform>().localPosition = new Vector3(0.0f, 20.0f, 0.0f);
        // Built the same way as the master slider; only the name, which _onSlider maps to
        // setVolumeBgm, and the position differ.
        go = GX_ugUtility.createSlider
        (
            "bgm_volume",                               // オブジェクト名
            GameObject.Find("UI_Canvas"),               // 配置先の親
            Bg, 
            Fill, 
            Slide, 
            0,                                          // 最小値
            1,                                          // 最大値
            _onSlider,                                  // コールバック
            386, 13, 10,                                // サイズ
            false,                                      // 反対方向に動かすのか
            Slider.Direction.LeftToRight                // 動く方向
        );
        go.GetComponent<Slider>().value = 1.0f;
        go.GetComponent<RectTransform>().localPosition = new Vector3(0.0f, fTextPosY, 0.0f);
        fTextPosY -= 200.0f;
        // SE selector label, which also starts at listSeList[0] because nSeNum is 0.
        go = GX_ugUtility.createText
        (
            "se_name",                                  // オブジェクト名
            GameObject.Find("UI_Canvas"),               // 配置先の親
            font,                                       // フォント
            listSeList[0],                              // テキスト
            32, Color.white,                            // 文字サイズ/文字色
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
        go.GetComponent<RectTransform>().localPosition = new Vector3(0.0f, fTextPosY, 0.0f);
        // ボタンを追加
        GX_ugUtility.addButton_None
        ( 
            go,
            _onClick
        );
        fTextPosY -= 100.0f;
        // _onClick maps Button_se to an SE play call with no stop branch, so this button's Stop
        // label only reflects what AudioMng reports.
        goPlayBtnSe = GX_ugUtility.createButton_none
        (
            "Button_se",                                // オブジェクト名
            GameObject.Find("UI_Canvas"),               // 配置先の親
            Singleton<GX_Sprite>.getInstance.getSprite  // スプライト
            (
                "MC_SP_Common", "_UI_Dialog_S_Button_No"
            ),
            _onClick                                    // クリック時のコールバック
        );
        goPlayBtnSe.GetComponent<RectTransform>().localPosition = 
                                new Vector3(0.0f, fTextPosY, 0.0f);
        goPlayBtnSe.GetComponent<RectTransform>().sizeDelta = new Vector2(400.0f, 100.0f);
        fTextPosY -= 100.0f;
        go = GX_ugUtility.createText
        (
            "play",                                     // オブジェクト名
            goPlayBtnSe,                                // 配置先の親
            font,                                       // フォント
            "Play",                                     // テキスト
            64, Color.black,                            // 文字サイズ/文字色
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

        // se音量調整
        Bg = GX_ugUtility.createImage
        (
            "Bg",                                       // オブジェクト名
            GameObject.Find("UI_Canvas"),               // 配置先の親
            Singleton<GX_Sprite>.getInstance.getSprite  // スプライト
            (
                "MC_SP_Common", "SoundSetting_Gauge_Back"
            )
        );
        Fill = GX_ugUtility.createImage
        (
            "Fill",                                     // オブジェクト名
            GameObject.Find("UI_Canvas"),               // 配置先の親
            Singleton<GX_Sprite>.getInstance.getSprite  // スプライト
            (
                "MC_SP_Common", "SoundSetting_Gauge"
            )
        );
        Slide = GX_ugUtility.createImage
        (
            "Slide",                                    // オブジェクト名
            GameObject.Find("UI_Canvas"),               // 配置先の親
            Singleton<GX_Sprite>.getInstance.getSprite  // スプライト
            (
                "MC_SP_Common", "SoundSetting_Arrow"
            )
        );
        Slide.GetComponent<RectTransform>().localPosition = new Vector3(0.0f, 20.0f, 0.0f);
        // Third slider, which _onSlider routes by the name se_volume to setVolumeSe.
        go = GX_ugUtility.createSlider
        (
            "se_volume",                                // オブジェクト名
            GameObject.Find("UI_Canvas"),               // 配置先の親
            Bg, 
            Fill, 
            Slide, 
            0,                                          // 最小値
            1,                                          // 最大値
            _onSlider,                                  // コールバック
            386, 13, 10,                                // サイズ
            false,                                      // 反対方向に動かすのか
            Slider.Direction.LeftToRight                // 動く方向
        );
        go.GetComponent<Slider>().value = 1.0f;
        go.GetComponent<RectTransform>().localPosition = new Vector3(0.0f, fTextPosY, 0.0f);
        // Leaves the cursor at -500, the same height at which the exit label is placed explicitly
        // below.
        fTextPosY -= 200.0f;
        // The exit label is made clickable itself; its name starts the fade-out back to the menu.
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
        go.GetComponent<RectTransform>().localPosition =
                                                new Vector3(0.0f, -500.0f, 0.0f);

        // ビートの数だけ表示する
        goBeat = GX_ugUtility.createText
        (
            "Beat",                                     // オブジェクト名
            GameObject.Find("UI_Canvas"),               // 配置先の親
            font,                                       // フォント
            "Beat",                                     // テキスト
            32, Color.white,                            // 文字サイズ/文字色
            FontStyle.Normal,                           // フォントスタイル
            0.5f,                                       // 行間
            TextAnchor.MiddleCenter                     // 基準点
        );
        // 自動サイズ調整を付ける（文字列より優先度を上に）
        GX_ugUtility.addContentSizeFitter
        (
            goBeat,
            ContentSizeFitter.FitMode.PreferredSize,    // 横幅
            ContentSizeFitter.FitMode.PreferredSize     // 縦幅
        );
        // ボタンを追加
        GX_ugUtility.addButton_None
        (
            goBeat,
            _onClick
        );
        // The beat counter sits at the lower right. Its name, Beat, matches no case in _onClick,
        // so clicking it changes nothing.
        goBeat.GetComponent<RectTransform>().localPosition =
                                                    new Vector3(300.0f, -450.0f, 0.0f);

        // 各音量の初期化
        Singleton<AudioMng>.getInstance.setVolumeMaster(1.0f);
        // Together with the master volume call above, these calls bring AudioMng in line with the
        // three sliders, which were all set to 1.0.
        Singleton<AudioMng>.getInstance.setVolumeBgm(1.0f);
        Singleton<AudioMng>.getInstance.setVolumeSe(1.0f);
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
        // PLAY, and with it every click and slider callback, begins only on the first frame on
        // which MC_Loading no longer reports a fade.
        if (Singleton<MC_Loading>.getInstance.isFade() == true)
        {
            return;
        }
        ePhase = E_PHASE.PLAY;
    }
    //------------------------------------------------------------
	// プレイの更新
	//------------------------------------------------------------
    private void _updatePlay()
	{
        // A label changes only when AudioMng's state differs from the cached flag, so each change
        // writes the text once rather than every frame. Clicking Play does not relabel the button
        // directly: the label reads Stop from the first frame isPlayBgm reports true, and goes
        // back to Play when the BGM ends or is stopped.
        if (Singleton<AudioMng>.getInstance.isPlayBgm() == true && bPlayBgm == false)
        {
            bPlayBgm = true;
            goPlayBtnBgm.GetComponentInChildren<Text>().text = "Stop";
        }
        else if (Singleton<AudioMng>.getInstance.isPlayBgm() == false && bPlayBgm == true)
        {
            bPlayBgm = false;
            goPlayBtnBgm.GetComponentInChildren<Text>().text = "Play";
        }
        // Same edge check for SE; the label goes back to Play by itself once AudioMng stops
        // reporting an SE as playing.
        if (Singleton<AudioMng>.getInstance.isPlaySe() == true && bPlaySe == false)
        {
            bPlaySe = true;
            goPlayBtnSe.GetComponentInChildren<Text>().text = "Stop";
        }
        else if (Singleton<AudioMng>.getInstance.isPlaySe() == false && bPlaySe == true)
        {
            bPlaySe = false;
            goPlayBtnSe.GetComponentInChildren<Text>().text = "Play";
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
            // BGM名編集
            case "bgm_name":
            {
                // Steps through the list and wraps around: with three names, successive clicks
                // move the index to 1, 2, then 0.
                nBgmNum++;
                if (listSeList.Count <= nBgmNum)
                {
                    nBgmNum = 0;
                }
                go.GetComponent<Text>().text = listSeList[nBgmNum];
                break;
            }
            // BGMで再生停止
            case "Button_bgm":
            {
                // The choice follows the cached flag, and so the label the user sees, rather than
                // a fresh query to AudioMng. Both the play call and the stop call receive the same
                // 0.3f value.
                if (bPlayBgm == false)
                {
                    Singleton<AudioMng>.getInstance.playBGM(listSeList[nBgmNum], 0.3f);
                }
                else
                {
                    Singleton<AudioMng>.getInstance.stopBGM(0.3f);
                }
                break;
            }
            // SE名編集
            case "se_name":
            {
                nSeNum++;
                if (listSeList.Count <= nSeNum)
                {
                    nSeNum = 0;
                }
                go.GetComponent<Text>().text = listSeList[nSeNum];
                break;
            }
            // SE再生
            case "Button_se":
            {
                // Plays through MC_Sound rather than AudioMng, using the selected asset name.
                Singleton<MC_Sound>.getInstance.loadPlaySE(listSeList[nSeNum]);
                break;
            }
            // Only the phase changes here. _updateFadeOut performs the scene switch after the fade
            // completes, and later clicks are ignored because ePhase is no longer PLAY.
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
    //------------------------------------------------------------
    // スライド時のコールバック
    //------------------------------------------------------------
    private void _onSlider(GameObject go, float fValue)
    {
        // エディットシーン以外の場合は通さない
        if (ePhase != E_PHASE.PLAY)
        {
            return;
        }
        // タッチしたオブジェクトの名前で分岐
        switch (go.name)
        {
            // マスター音量スライド
            case "master_volume":
            {
                // fValue is passed to AudioMng directly, within the 0 to 1 range the slider was
                // built with; the BGM and SE cases below work the same way.
                Singleton<AudioMng>.getInstance.setVolumeMaster(fValue);
                break;
            }
            // BGM音量スライド
            case "bgm_volume":
            {
                Singleton<AudioMng>.getInstance.setVolumeBgm(fValue);
                break;
            }
            // SE音量スライド
            case "se_volume":
            {
                Singleton<AudioMng>.getInstance.setVolumeSe(fValue);
                break;
            }
        }
    }
}
