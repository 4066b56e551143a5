/*
 * Builds a debug scene picker: a vertical scroll list with one button per entry of
 * MC_GameMain.sSceneName, driven by a small phase machine in Update. The first Update builds the
 * list and starts the fade-in, and later frames wait for MC_Loading to finish fading before
 * entering PLAY. A button click reads the target scene from the button's object name and starts a
 * fade-out. Once the fade ends, the scene changes and the phase parks in END, which Update
 * ignores.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

//==============================================================================
//  [DebugMenu] 
//==============================================================================
public class DebugMenu : SceneBase
{
                            // [DebugMenu]
    private enum E_PHASE
    {
        SETUP = 0,                          // セットアップ
        FADE_IN,                            // フェードイン
        PLAY,                               // 再生
        FADE_OUT,                           // フェードアウト
        END,                                // 終了
        MAX
    }
    private E_PHASE ePhase;                 // フェーズ

    // メニュー
    private GameObject goScroll = null;     // スクロール
    private GameObject goGrid = null;       // グリッド
    /// <summary>
    /// Written only by _onClick, and read by _updateFadeOut once the fade-out has finished.
    /// </summary>
    private MC_GameMain.E_SCENE eSceneNext; // 遷移先のシーン   

    //------------------------------------------------------------
    //  Instance
    //------------------------------------------------------------
    public DebugMenu()
    {
    }


    //------------------------------------------------------------
    //  MonoBehaviour methods
    //------------------------------------------------------------
    // Awake
    void Awake()
    {
        // ゲームの初期化処理
        setup();
        // Starting in SETUP means the first Update call builds the menu and starts the fade-in,
        // instead of Awake doing it.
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
    }

    // Update
    void Update()
    {
        // END has no case, so after the scene change has been requested nothing further runs each
        // frame.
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
        // Canvasのスクロールビュー作成
        goScroll = GX_ugUtility.createScrollView("Debug_scroll", GameObject.Find("UI_Canvas"));
        // One fixed column of 500 by 100 cells with 10 units of vertical spacing stacks the
        // buttons top-down. With the preferred-size fitter added next, three buttons give the grid
        // a height of 3 × 100 + 2 × 10 = 320, before any padding.
        goGrid = GX_ugUtility.createGrid
        (
            "Debug_grid", goScroll, 
            new Vector2(500, 100),                          // セルサイズ
            new Vector2(0, 10),                             // スペースサイズ
            GridLayoutGroup.Axis.Vertical,                  // 配置方向
            TextAnchor.UpperCenter,                         // 配置位置
            GridLayoutGroup.Constraint.FixedColumnCount,    // 配置制限（列に固定）
            1                                               // 配置する列の数
        );
        // グリッドにインジケータ（自動サイズ調整）を付ける
        GX_ugUtility.addContentSizeFitter
        (
            goGrid,
            ContentSizeFitter.FitMode.PreferredSize,        // 横幅
            ContentSizeFitter.FitMode.PreferredSize         // 縦幅
        );

        // メニュー表示をセットアップ
        GameObject goMenu = null;
        Font font = Resources.Load<Font>("Font/FOT-SeuratProN-B");
        // The loop index is appended to each button's object name, and _onClick strips the name
        // down to its digits to recover this index as the E_SCENE value. For example, index 3 with
        // a scene name of Abc gives Abc3, which parses back to 3.
        for (int i = 0; i < MC_GameMain.sSceneName.Length; i++)
        {
            goMenu = GX_ugUtility.createButton_none
            (
                MC_GameMain.sSceneName[i] + i,              // オブジェクト名（シーン名実機）
                goGrid,                                     // 配置先の親
                Singleton<GX_Sprite>.getInstance.getSprite  // スプライト
                (
                    "MC_SP_Common", "_UI_Dialog_S_Button_No.png"
                ),
                _onClick                                    // クリック時のコールバック
            );
            // goMenu is reassigned to the label, so the size fitter below goes on the text rather
            // than on the button.
            goMenu = GX_ugUtility.createText
            (
                "Debug_Text" + i,                           // オブジェクト名
                goMenu,                                     // 配置先の親
                font,                                       // フォント
                MC_GameMain.sSceneName[i],                  // テキスト
                32, Color.black,                            // 文字サイズ/文字色
                FontStyle.Normal, 0.5f,                     // フォントスタイル/行間
                TextAnchor.MiddleCenter                     // 基準点
            );
            // 自動サイズ調整を付ける（ボタンより優先度を上に）
            GX_ugUtility.addContentSizeFitter
            (
                goMenu,
                ContentSizeFitter.FitMode.PreferredSize,    // 横幅
                ContentSizeFitter.FitMode.PreferredSize     // 縦幅
            );
        }
        // Called after the loop, so every button has already been created with this sprite.
        Singleton<GX_Sprite>.getInstance.unload("_UI_Dialog_S_Button_No", false);
        // スクロール対象がgoScrollの中身になるように更新
        goScroll.GetComponent<ScrollRect>().content = 
            goGrid.GetComponent<RectTransform>();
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
        // Polled each frame; PLAY begins on the first frame on which MC_Loading no longer reports
        // a fade.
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
    }
    //------------------------------------------------------------
    // フェードアウトの更新
    //------------------------------------------------------------
    private void _updateFadeOut()
    {
        // The scene change waits until the fade-out has finished.
        if (Singleton<MC_Loading>.getInstance.isFade() == true)
        {
            return;
        }
        // Moving to END right after this call keeps changeScene from being called again on later
        // frames.
        Singleton<MC_GameMain>.getInstance.changeScene(eSceneNext);
        ePhase = E_PHASE.END;
    }

    //------------------------------------------------------------
    // クリック時のコールバック
    //------------------------------------------------------------
    private void _onClick(GameObject go)
    {
        // 遷移先のシーン取得
        eSceneNext = (MC_GameMain.E_SCENE)
        (
            int.Parse(Regex.Replace(go.name, "[^0-9]", string.Empty))
        );
        // ローディングセット
        Singleton<MC_Loading>.getInstance.setDrawMode(MC_Loading.E_DRAW_MODE.MIKU);
        // フェードアウト開始
        Singleton<MC_Loading>.getInstance.startFadeOut();
        // 遷移
        ePhase = E_PHASE.FADE_OUT;
    }

    //------------------------------------------------------------
    // タッチした瞬間に呼ばれるメソッド
    //------------------------------------------------------------
    public void cbTouchStart()
    {
        // Touches only act in PLAY, so a touch during setup or during either fade does not start
        // another fade-out.
        if (ePhase != E_PHASE.PLAY)
        {
            return;
        }
        // フェードアウト開始
        Singleton<MC_Loading>.getInstance.startFadeOut();
        // 遷移
        ePhase = E_PHASE.FADE_OUT;
    }
}
