/*
 * Singleton that stacks window prefabs under Common_Canvas/Window, gives each a reusable id and
 * drives their show and hide animations through MC_DrawStyle. The add methods instantiate a
 * prefab, register it, call MC_WinBase.setup and setParam, and start animations according to
 * E_ADD_MODE; closeWindow and closeWindow_next only start the current window's out animation and
 * record where to go. update finishes the transition on a call after that animation ends: it
 * deletes or swaps windows, moves nCurrentWindow and may start the next animation. init must run
 * first, since it creates the dictionary and id lists the others use.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class MC_WindowMng : Singleton<MC_WindowMng>
{
    /// <summary>
    /// update compares the numeric value: anything above PREV (CHANGE, ADD, NEXT, MAX) takes the
    /// forward path that shows nNextWindow, while WAIT and PREV walk back through previous windows.
    /// </summary>
    public enum E_ADD_MODE : int
    {
        WAIT = 0,
        PREV,
        CHANGE,
        ADD,
        NEXT,
        MAX,
    }
    /// <summary>
    /// The value is also part of the common prefab name: TWO loads Win_Common2Button.
    /// </summary>
    public enum E_BTN_TYPE : int
    {
        ZERO = 0,               // Navigation
        ONE,                    // OK
        TWO,                    // OK,Cancel
        THREE,                  // EX
    }

    /////////////////////////////////////////////////////////////////////////////////////

    private const float COMMON_WINDOW_HEIGHT = 475f;

    /// <summary>
    /// Set by the add and close methods; update returns it to WAIT when a transition completes.
    /// </summary>
    private MC_WindowMng.E_ADD_MODE eAddMode = E_ADD_MODE.WAIT;
    /// <summary>
    /// Ids start at 1, so 0 in these fields means no window.
    /// </summary>
    private int nCurrentWindow = 0;
    /// <summary>
    /// Window to show once the current one has gone out: the newly added id, the target passed to
    /// closeWindow, or the current window's nNextId.
    /// </summary>
    private int nNextWindow = 0;
    /// <summary>
    /// Window to step back to on the backward path, taken from the closing window's stored previous
    /// id.
    /// </summary>
    private int nPrevWindow = 0;
    private int nTargetWindow = 0;
    private GameObject goWindowRoot = null;
    private GameObject goFilter = null;

    // 画面表示プレハブ
    private Dictionary<int, GameObject> dicWindow;

    // 使用中リスト
    private List<int> listEntry = null;
    // 未使用リスト
    private List<int> listEnpty = null;
    // 親の場所
    private string PARENT_PATH = "Common_Canvas/Window";

    // 設定変更用のキー
    public static string KEY_TITLE = "Title";        // タイトル
    /// <summary>
    /// Keys of the dictionary handed to each window's setParam; addNavigationPrefab fills title,
    /// message, center button and alignment itself.
    /// </summary>
    public static string KEY_MESSAGE = "Message";      // 表示テキスト
    public static string KEY_L_BTN = "LeftButton";     // ボタン
    public static string KEY_R_BTN = "RightButton";    // ボタン
    public static string KEY_C_BTN = "CenterButton";    // ボタン
    public static string KEY_WIN_SIZE_HEIGHT = "Win_Size_H";    // Windowのサイズ補正
    public static string KEY_MESSAGE_ALIGNMENT = "Mess_Alignment";  // テキスト位置 
    public static string KEY_ENABLE_ESCAPE = "Escape_Enable";  // Escapeキーが有効か

    public static string KEY_SE_L_CLICK = "LeftClickSE";    // 左ボタンSE
    public static string KEY_SE_R_CLICK = "RightClickSE";    // 右ボタンSE
    public static string KEY_SE_C_CLICK = "CenterClickSE";    // 中央ボタンSE

    public static string KEY_SE_CLOSE = "CloseClickSE";    // 閉じるボタンSE

    //////////////////////////////////////////////////////////////////////////////////////
    // ------------------------------------------------
    // id
    // ------------------------------------------------
    // idの空きを取得します
    private int _entryWindowId()
    {
        int id;

        // Freed ids are reused first, oldest freed first; otherwise the id is one past the used
        // count. While only used ids are deleted, used and free ids together are exactly 1..N, so
        // Count + 1 is unused: with 1, 2, 3 in use and 2 freed, the next call returns 2 and the
        // one after 4.
        if (listEnpty.Count == 0)
        {
            id = listEntry.Count + 1;    // idに使用数指定
        }
        else
        {
            id = listEnpty[0];   // idに最初の空きを指定
            listEnpty.RemoveAt(0);      // 空き枠リストから削除
        }
        listEntry.Add(id);  // 使用中リストに追加
        return id;
    }

    // ------------------------------------------------
    // id
    // ------------------------------------------------
    // idを削除します
    private void _deleteWindowId(int nId)
    {
        listEntry.Remove(nId);  // 使用中リストから削除
        // Appended at the end, so freed ids are handed out again in the order they were freed.
        listEnpty.Add(nId);     // 空き枠リストに追加
    }

    // ------------------------------------------------
    // botton
    // ------------------------------------------------
    // ボタンの有効化設定
    public void _setButtonEnable(GameObject goWindow, bool bEnable)
    {
        // Sets the enabled flag of each Button that MC_Master.actAllGameObject visits under the
        // window; ADD mode turns the lower window's buttons off and update turns them on again
        // when a window plays in.
        MC_Master.actAllGameObject(goWindow, (go) =>
        {
            if (go.GetComponent<Button>())
            {
                go.GetComponent<Button>().enabled = bEnable;
            }
        }, true);
    }

    // ------------------------------------------------
    // event
    // ------------------------------------------------
    // Navigationクリック
    public void _onNavigationClick(GameObject go, E_BTN_TYPE eBtnType)
    {
        // 自分は閉じて戻る
        this.closeWindow_next();
    }

    // ------------------------------------------------
    // public
    // ------------------------------------------------
    // 初期化
    public void init()
    {
        // 垂れ流し専用画面だったら終了
        if (GameObject.Find(PARENT_PATH) == false)
        {
            // Without the parent, dicWindow, the id lists and the filter are all left unset.
            return;
        }

        // 動的追加方式初期化
        eAddMode = MC_WindowMng.E_ADD_MODE.WAIT;

        // 単体画面表示用の辞書登録
        dicWindow = new Dictionary<int, GameObject>();

        // 使用中リスト
        listEntry = new List<int>();
        // 未使用リスト
        listEnpty = new List<int>();

        // 親要素取得
        goWindowRoot = GameObject.Find(PARENT_PATH);

        // 背景用のフィルター取得
        goFilter = GameObject.Find(PARENT_PATH + "/WindowFilter");

        // 非表示にする
        goFilter.SetActive(false);
    }
    public void remove()
    {
    }
    // 更新
    public void update()
    {
        // １つ以上画面が出ている
        if (dicWindow.Count == 0) return;

        // 画面存在
        GameObject goCurrent = dicWindow[nCurrentWindow];

        // 画面動作が終了していたら以下の処理を行う
        if (goCurrent.GetComponent<MC_DrawStyle>().getState() != MC_DrawStyle.E_ACT_STATE.PLAY && goCurrent.GetComponent<MC_DrawStyle>().getActType() == MC_DrawStyle.E_ACT_TYPE.OUT)
        {
            // The current window's animation has stopped in OUT; onCloseWindow, which
            // addNavigationPrefab sets, is called with null before the next window is chosen.
            GameObject goNext = null;
            if (goCurrent.GetComponent<MC_WinBase>().onCloseWindow != null)
            {
                goCurrent.GetComponent<MC_WinBase>().onCloseWindow(null);
            }
            // 画面が閉じる（完全に閉じきってから）
            if (1 < (int)eAddMode)
            {
                // 前の画面を表示を行っていない場合、前の画面をINする
                if (0 < nNextWindow && dicWindow.ContainsKey(nNextWindow) == true)
                {
                    // Forward path: the next window plays in only if it is currently out, and its
                    // buttons are re-enabled.
                    goNext = dicWindow[nNextWindow];
                    if (goNext.GetComponent<MC_DrawStyle>().getActType() == MC_DrawStyle.E_ACT_TYPE.OUT)
                    {
                        goNext.GetComponent<MC_DrawStyle>().startActIn();
                        _setButtonEnable(goNext, true);
                    }
                }
                // 画面削除
                if (eAddMode == MC_WindowMng.E_ADD_MODE.NEXT)
                {
                    // In NEXT mode the finished window is deleted and its id freed; the mode stays
                    // NEXT when a next window was found, so that window goes through the same path
                    // when it closes.
                    _deleteWindowId(nCurrentWindow);
                    dicWindow.Remove(nCurrentWindow);
                    UnityEngine.Object.Destroy(goCurrent);

                    // すでに表示ずみは ADD動作を終了
                    if (null == goNext)
                    {
                        eAddMode = MC_WindowMng.E_ADD_MODE.WAIT;
                    }
                }
                else
                {
                    // 動作終了
                    eAddMode = MC_WindowMng.E_ADD_MODE.WAIT;
                }

                // CHANGE and ADD keep the finished window registered; in every forward case the
                // next window becomes current.
                nCurrentWindow = nNextWindow;
            }
            // 一個前の画面を表示（単体画面の場合はnCurrentWindowがnPrevWindowの時もちゃんと動く様になっているので気にしない事）
            else
            {
                // 画面削除
                if (nPrevWindow != nCurrentWindow)
                {
                    // Backward path, one step per finished animation: with windows 1, 2, 3 each
                    // opened from the one before and closeWindow(1) on 3, window 3 is deleted and
                    // 2 starts going out with nPrevWindow 1; when 2 finishes it is deleted,
                    // current becomes 1, which equals nNextWindow, so 1 plays in with its buttons
                    // on and the mode returns to WAIT.
                    _deleteWindowId(nCurrentWindow);
                    dicWindow.Remove(nCurrentWindow);
                    UnityEngine.Object.Destroy(goCurrent);
                }
                nCurrentWindow = nPrevWindow;

                // 前の画面
                if (0 < nCurrentWindow && nNextWindow != nCurrentWindow)
                {
                    goNext = dicWindow[nCurrentWindow];
                    goNext.GetComponent<MC_DrawStyle>().startActOut();
                    // Taking the stepped-to window's own previous id lets the next pass continue
                    // the walk.
                    nPrevWindow = goNext.GetComponent<MC_WinBase>().getPrevWindowId();
                }
                // 前の画面が無い場合ADD動作を終了
                else
                {
                    // The walk has reached the target or run out of windows; a nonzero target is
                    // brought in and made current, while with target 0 nCurrentWindow stays 0.
                    if (0 < nNextWindow)
                    {
                        goCurrent = dicWindow[nNextWindow];
                        goCurrent.GetComponent<MC_DrawStyle>().startActIn();
                        _setButtonEnable(goCurrent, true);
                        nCurrentWindow = nNextWindow;
                    }
                    eAddMode = MC_WindowMng.E_ADD_MODE.WAIT;
                }
            }

            // フィルター処理
            if (dicWindow.Count == 0)
            {
                // The background filter hides once no window is registered.
                goFilter.SetActive(false);
            }
        }
    }
    /// <summary>
    /// The window class is found by reflection from sName, so a type of exactly that name must
    /// exist, or Type.GetType returns null; sPash + sName is the resource path.
    /// </summary>
    public int addAssetPrefab(E_ADD_MODE eMode, string sName, string sPash, Dictionary<string, string> dicParam, OnButtonClick actRightBtn = null, OnButtonClick actLeftBtn = null, OnButtonClick actCenterBtn = null, OnButtonClick actCloseBtn = null)
    {
        // 動作モード登録
        eAddMode = eMode;
        int id;

        // アセット取得
        UnityEngine.Object assetObj = SingletonMono<ResourceMng>.getInstance.load(sName, sPash + sName);

        // プレハブインスタンス作成、名前
        GameObject goWindow = UnityEngine.Object.Instantiate(assetObj) as GameObject;
        goWindow.name = sName;

        // コンポーネント化
        Type type = Type.GetType(sName);

        // 親指定
        goWindow.GetComponent<RectTransform>().SetParent(goWindowRoot.transform);
        goWindow.transform.localPosition = Vector3.zero;
        goWindow.transform.localScale = Vector3.one;

        // 画面登録用ID 指定
        id = this._entryWindowId();
        nNextWindow = id;

        // Added before any GetComponent<MC_WinBase> below, which needs it.
        goWindow.AddComponent(type);
        // setup comes before the delegates and setParam because it resets the sound names and
        // Escape flag that setParam may override; the new window's previous id is whichever window
        // is current now.
        goWindow.GetComponent<MC_WinBase>().setup(nNextWindow, nCurrentWindow, 0);
        goWindow.GetComponent<MC_WinBase>().onRightClick = actRightBtn;
        goWindow.GetComponent<MC_WinBase>().onLeftClick = actLeftBtn;
        goWindow.GetComponent<MC_WinBase>().onCenterClick = actCenterBtn;
        goWindow.GetComponent<MC_WinBase>().onCloseClick = actCloseBtn;
        goWindow.GetComponent<MC_WinBase>().setParam(dicParam);

        // 画面登録
        dicWindow.Add(id, goWindow);

        // アセット開放
        SingletonMono<ResourceMng>.getInstance.unload(sName);

        // 追加モードによる動的ON、OFF制御
        if (1 < dicWindow.Count)
        {
            // 表示切り替え
            if (eMode == MC_WindowMng.E_ADD_MODE.CHANGE)
            {
                // CHANGE only starts the current window's out animation and update brings the new
                // one in afterwards. NEXT and other modes leave the new window unstarted and the
                // current id unchanged, while a lone window always plays in and becomes current
                // whatever the mode.
                GameObject gObj = dicWindow[nCurrentWindow];
                gObj.GetComponent<MC_DrawStyle>().startActOut();
            }
            // 追加と消去
            else if (eMode == MC_WindowMng.E_ADD_MODE.ADD)
            {
                GameObject gObj = dicWindow[nNextWindow];
                gObj.GetComponent<MC_DrawStyle>().startActIn();
                // As in addLoadPrefab, the window underneath stops taking clicks while the new one
                // stacks on top.
                _setButtonEnable(dicWindow[nCurrentWindow], false);
                nCurrentWindow = nNextWindow;
            }
        }
        else
        {
            // 単体画面表示
            GameObject gObj = dicWindow[nNextWindow];
            gObj.GetComponent<MC_DrawStyle>().startActIn();
            nCurrentWindow = nNextWindow;
        }
        // フィルター処理
        goFilter.SetActive(true);

        return id;
    }
    /// <summary>
    /// Same flow as addAssetPrefab, except that the prefab must already carry its
    /// MC_WinBase-derived component and the lower window's buttons are turned off before the new
    /// one starts in.
    /// </summary>
    public int addLoadPrefab(E_ADD_MODE eMode, string sName, string sPash, Dictionary<string, string> dicParam, OnButtonClick actRightBtn = null, OnButtonClick actLeftBtn = null, OnButtonClick actCenterBtn = null, OnButtonClick actCloseBtn = null)
    {
        // 動作モード登録
        eAddMode = eMode;
        int id;

        // アセット取得
        UnityEngine.Object assetObj = SingletonMono<ResourceMng>.getInstance.load(sName, sPash + sName);

        // プレハブインスタンス作成、名前
        GameObject goWindow = UnityEngine.Object.Instantiate(assetObj) as GameObject;
        goWindow.name = sName;

        // 親指定
        goWindow.GetComponent<RectTransform>().SetParent(goWindowRoot.transform);
        goWindow.transform.localPosition = Vector3.zero;
        goWindow.transform.localScale = Vector3.one;

        // 画面登録用ID 指定
        id = this._entryWindowId();
        nNextWindow = id;
        // Every window starts with nNextId 0; only addNavigationPrefab links windows through it.
        goWindow.GetComponent<MC_WinBase>().setup(nNextWindow, nCurrentWindow, 0);
        goWindow.GetComponent<MC_WinBase>().onRightClick = actRightBtn;
        goWindow.GetComponent<MC_WinBase>().onLeftClick = actLeftBtn;
        goWindow.GetComponent<MC_WinBase>().onCenterClick = actCenterBtn;
        goWindow.GetComponent<MC_WinBase>().onCloseClick = actCloseBtn;
        goWindow.GetComponent<MC_WinBase>().setParam(dicParam);

        // 画面登録
        dicWindow.Add(id, goWindow);

        // アセット開放
        SingletonMono<ResourceMng>.getInstance.unload(sName);

        // 追加モードによる動的ON、OFF制御
        if (1 < dicWindow.Count)
        {
            // 表示切り替え
            if (eMode == MC_WindowMng.E_ADD_MODE.CHANGE)
            {
                GameObject gObj = dicWindow[nCurrentWindow];
                gObj.GetComponent<MC_DrawStyle>().startActOut();
            }
            // 追加と消去
            else if (eMode == MC_WindowMng.E_ADD_MODE.ADD)
            {
                _setButtonEnable(dicWindow[nCurrentWindow], false);
                GameObject gObj = dicWindow[nNextWindow];
                gObj.GetComponent<MC_DrawStyle>().startActIn();
                nCurrentWindow = nNextWindow;
            }
        }
        else
        {
            // 単体画面表示
            GameObject gObj = dicWindow[nNextWindow];
            gObj.GetComponent<MC_DrawStyle>().startActIn();
            nCurrentWindow = nNextWindow;
        }
        // フィルター処理
        goFilter.SetActive(true);

        return id;
    }
    public int addCommonPrefab(E_ADD_MODE eMode, string sName, Dictionary<string, string> dicParam, E_BTN_TYPE eBtnType, float fHeight = 0, OnButtonClick actRightBtn = null, OnButtonClick actLeftBtn = null, OnButtonClick actCenterBtn = null, OnButtonClick actCloseBtn = null)
    {
        int id;
        // プレハブ読み込む
        id = this.addLoadPrefab(eMode, "Win_Common" + (int)eBtnType + "Button", "Graphics/Common/Prefab/", dicParam, actRightBtn, actLeftBtn, actCenterBtn, actCloseBtn);

        // The prefab height is replaced only when fHeight exceeds 475, so the default 0 keeps it;
        // the object is then renamed to sName, replacing the layout prefab's name.
        if (COMMON_WINDOW_HEIGHT < fHeight)
        {
            dicWindow[id].GetComponent<RectTransform>().sizeDelta = new Vector2(dicWindow[id].GetComponent<RectTransform>().sizeDelta.x, fHeight);
        }
        // 名前蹂躙
        dicWindow[id].name = string.Format("{0}", sName);

        return id;
    }
    public int addNavigationPrefab(string sName, string sTitle, string sIconName, string sIconPath, string sMess, TextAnchor textAnchor, OnCloseWindow actClose = null)
    {
        const string PASH_PATH = "Graphics/Common/Prefab/";
        
        int id;

        // Param Create
        Dictionary<string, string> dicParam = new Dictionary<string, string>();
        dicParam.Add(MC_WindowMng.KEY_TITLE, sTitle);
        dicParam.Add(MC_WindowMng.KEY_MESSAGE, sMess);
        dicParam.Add(MC_WindowMng.KEY_C_BTN, "ＯＫ");
        // Alignment travels as the TextAnchor's integer value written as text.
        dicParam.Add(MC_WindowMng.KEY_MESSAGE_ALIGNMENT, string.Format("{0}", (int)textAnchor));

        // 動作モード登録
        eAddMode = MC_WindowMng.E_ADD_MODE.NEXT;

        // アセット取得
        UnityEngine.Object assetObj = SingletonMono<ResourceMng>.getInstance.load(sName, PASH_PATH + "Win_Navigation");

        // プレハブインスタンス作成、名前
        GameObject goWindow = UnityEngine.Object.Instantiate(assetObj) as GameObject;
        // The Win_Navigation prefab is loaded and later unloaded under the key sName, and the
        // object also takes sName as its name.
        goWindow.name = sName;

        // 親指定
        goWindow.GetComponent<RectTransform>().SetParent(goWindowRoot.transform);
        goWindow.transform.localPosition = Vector3.zero;
        goWindow.transform.localScale = Vector3.one;

        // 画面登録用ID 指定
        id = this._entryWindowId();
        nNextWindow = id;

        goWindow.GetComponent<MC_WinBase>().setup(nNextWindow, nCurrentWindow, 0);
        goWindow.GetComponent<MC_WinBase>().onRightClick = null;
        goWindow.GetComponent<MC_WinBase>().onLeftClick = null;
        // OK on a navigation window calls _onNavigationClick, which closes it through
        // closeWindow_next so the next queued window follows; actClose runs from update once it
        // has gone out.
        goWindow.GetComponent<MC_WinBase>().onCenterClick = _onNavigationClick;
        goWindow.GetComponent<MC_WinBase>().onCloseClick = null;
        goWindow.GetComponent<MC_WinBase>().onCloseWindow = actClose;

        // The icon is loaded only when both its name and path are given.
        if (!string.IsNullOrEmpty(sIconName) && !string.IsNullOrEmpty(sIconPath))
        {
            // The bundle is looked up by the lower-cased path; the Image receives the sprite even
            // when LoadAsset finds none, but is resized to the sprite's rect only when one was
            // found.
            Sprite sprite = Singleton<AssetBundleMng>.getInstance.getAssetBundle(sIconPath.ToLower()).LoadAsset<Sprite>(sIconName);
            goWindow.transform.FindChild("Image").GetComponent<Image>().sprite = sprite;

            if (null != sprite)
            {
                // 表示サイズ整合
                goWindow.transform.FindChild("Image").GetComponent<RectTransform>().sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
            }
        }

        goWindow.GetComponent<MC_WinBase>().setParam(dicParam);

        // 画面登録
        dicWindow.Add(id, goWindow);

        // アセット開放
        SingletonMono<ResourceMng>.getInstance.unload(sName);

        // 追加モードによる動的ON、OFF制御
        if (1 < dicWindow.Count)
        {
            // 表示切り替え
            int nLastId = nCurrentWindow;
            int nLinkId = dicWindow[nLastId].GetComponent<MC_WinBase>().nNextId;
            // With other windows present the new one is not shown; it is appended to the nNextId
            // chain starting at the current window, stopping at 0, at itself or at an unregistered
            // id. With current 1 linking to 3 and 3 linking to 0, a new id 4 is linked from 3 and
            // appears after 1 and then 3 close through closeWindow_next.
            while (0 < nLinkId && nLinkId != nNextWindow && dicWindow.ContainsKey(nLinkId))
            {
                nLastId = nLinkId;
                nLinkId = dicWindow[nLastId].GetComponent<MC_WinBase>().nNextId;
            }
            dicWindow[nLastId].GetComponent<MC_WinBase>().nNextId = nNextWindow;
        }
        else
        {
            // 単体画面表示
            GameObject gObj = dicWindow[nNextWindow];
            gObj.GetComponent<MC_DrawStyle>().startActIn();
            nCurrentWindow = nNextWindow;
        }
        // フィルター処理
        goFilter.SetActive(true);

        return id;
    }

    // ウィンドウを閉じる
    // With no id the walk back goes through every predecessor, as closeWindow(0) does.
    public void closeWindow(int nPrevId = 0)
    {
        // Only starts the out animation; update deletes windows and walks back once it ends,
        // stopping at nPrevId.
        eAddMode = MC_WindowMng.E_ADD_MODE.PREV;
        GameObject goCurrent = dicWindow[nCurrentWindow];
        goCurrent.GetComponent<MC_DrawStyle>().startActOut();
        nNextWindow = nPrevId;
        nPrevWindow = goCurrent.GetComponent<MC_WinBase>().getPrevWindowId();
    }

    // Escapeキーが押された場合
    public void onClickEscape()
    {
        // The current window decides whether Escape closes it.
        GameObject goCurrent = dicWindow[nCurrentWindow];
        goCurrent.GetComponent<MC_WinBase>().onClickEscape();
    }
    // ウィンドウを閉じる
    public void closeWindow_next()
    {
        // The target becomes the current window's nNextId and nPrevWindow 0, so update deletes the
        // current window and shows the linked one, or shows none when nNextId is 0.
        eAddMode = MC_WindowMng.E_ADD_MODE.PREV;
        GameObject goCurrent = dicWindow[nCurrentWindow];
        goCurrent.GetComponent<MC_DrawStyle>().startActOut();
        nNextWindow = goCurrent.GetComponent<MC_WinBase>().nNextId;
        nPrevWindow = 0;
    }

    // ------------------------------------------------
    // Accessor
    // ------------------------------------------------
    public int getCurrentWindowId()
    {
        // 0 before any window is shown, and 0 again after a close that leaves no window to return
        // to.
        return nCurrentWindow;
    }
    public bool isDrawWindow()
    {
        return (0 < dicWindow.Count);
    }

    // ------------------------------------------------
    // Delegate
    // ------------------------------------------------
    public delegate void OnButtonClick(GameObject go = null, MC_WindowMng.E_BTN_TYPE eBtnType = E_BTN_TYPE.ONE);
    /// <summary>
    /// update calls it with null once the window has finished closing.
    /// </summary>
    public delegate void OnCloseWindow(GameObject go = null);
}
