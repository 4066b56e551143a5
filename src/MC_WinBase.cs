/*
 * Base component of the windows MC_WindowMng creates, holding the window's own id, the id it
 * returns to, the id queued after it, and the sounds and click delegates the manager assigns. The
 * manager calls setup first, then sets the delegates and calls setParam, which subclasses override
 * to read their parameters.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MC_WinBase : MonoBehaviour
{
    protected int nEntryId;
    protected int nPrevId;
    /// <summary>
    /// Window shown after this one by closeWindow_next; addNavigationPrefab links queued windows
    /// through it.
    /// </summary>
    public int nNextId { get; set; }
    public bool bEnableEscape;

    public string sSeRightClick;    // 右ボタンSE
    public string sSeLeftClick;     // 左ボタンSE
    public string sSeCenterClick;   // 中央ボタンSE
    public string sSeCloseClick;   // 閉じるボタンSE
    public MC_WindowMng.OnButtonClick onRightClick = null;
    public MC_WindowMng.OnButtonClick onLeftClick = null;
    public MC_WindowMng.OnButtonClick onCenterClick = null;
    public MC_WindowMng.OnButtonClick onCloseClick = null;
    public MC_WindowMng.OnCloseWindow onCloseWindow = null;

    void Awake()
    {
    }
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnDestroy()
    {
    }

    //============================================================

    // ------------------------------------------------
    // public
    // ------------------------------------------------
    // 初期化
    public void setup(int nEntryId, int nPrevId, int nNextId = 0)
    {
        this.nEntryId = nEntryId;
        this.nPrevId = nPrevId;
        this.nNextId = nNextId;

        // Empty sound names mean no sound in the click handlers; because setup clears them and
        // enables Escape, setParam must come after it to override them.
        sSeRightClick = string.Empty;
        sSeLeftClick = string.Empty;
        sSeCenterClick = string.Empty;
        sSeCloseClick = string.Empty;
        bEnableEscape = true;

        this.gameObject.SetActive(false);
    }
    public int getPrevWindowId()
    {
        return nPrevId;
    }
    virtual public void setParam(Dictionary<string, string> dicParam) { }
    virtual public void onClickEscape() { }
}
