/*
 * Window that lists avatars, each with an on/off toggle, built from string parameters. setParam
 * reads the title, click sounds and an AVATAR_COUNT-long run of indexed avatar entries into
 * dicAvatar, then sets or hides the ToggleAvatar under each child of Setting to match. The click
 * handlers act only while the window's MC_DrawStyle is playing or in its IN state; they play the
 * configured sound and call the delegate the manager stored. Escape, or a close with no delegate,
 * asks MC_WindowMng to walk back to the previous window.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MC_WinCharaMenu : MC_WinBase
{
    private GameObject goTitle;
    private GameObject goSetting;
    public string sSelectAvatar;
    private string sInitAvatar;
    /// <summary>
    /// Avatars keyed by ASSET_NAME; ENABLE 0 hides that avatar's toggle and IS_ACTIVE 1 turns it
    /// on.
    /// </summary>
    Dictionary<string, L_USER_AVATAR> dicAvatar;

    void Awake()
    {
        // Cached in Awake so setParam can write the title through goTitle.
        goTitle = transform.FindChild("Title/Text").gameObject;
        goSetting = transform.FindChild("Setting").gameObject;
        sSelectAvatar = string.Empty;

        dicAvatar = new Dictionary<string, L_USER_AVATAR>();
    }

    // ------------------------------------------------
    // private
    // ------------------------------------------------
    void _setSettingView(string sName)
    {
        // The name is stored even when the panel is then hidden for an unknown or disabled avatar.
        sSelectAvatar = sName;
        if (dicAvatar.ContainsKey(sName) == false || dicAvatar[sName].ENABLE == 0)
        {
            goSetting.SetActive(false);
            return;
        }

        goSetting.SetActive(true);
        if (dicAvatar[sName].IS_ACTIVE == 1)
        {
            // 表示スタイル処理
            (goSetting.transform.Find("Enable/AvatarToggle")).GetComponent<Toggle>().isOn = true;
        }
        else
        {
            (goSetting.transform.Find("Enable/AvatarToggle")).GetComponent<Toggle>().isOn = false;
        }
    }

    // ------------------------------------------------
    // public
    // ------------------------------------------------
    public override void setParam(Dictionary<string, string> dicParam)
    {
        if (dicParam != null)
        {
            if (dicParam.ContainsKey(MC_WindowMng.KEY_TITLE)) goTitle.GetComponent<Text>().text = dicParam[MC_WindowMng.KEY_TITLE];
            if (dicParam.ContainsKey(MC_WindowMng.KEY_SE_L_CLICK)) sSeLeftClick = dicParam[MC_WindowMng.KEY_SE_L_CLICK];
            if (dicParam.ContainsKey(MC_WindowMng.KEY_SE_R_CLICK)) sSeRightClick = dicParam[MC_WindowMng.KEY_SE_R_CLICK];
            if (dicParam.ContainsKey(MC_WindowMng.KEY_SE_C_CLICK)) sSeCenterClick = dicParam[MC_WindowMng.KEY_SE_C_CLICK];
            if (dicParam.ContainsKey(MC_WindowMng.KEY_SE_CLOSE)) sSeCloseClick = dicParam[MC_WindowMng.KEY_SE_CLOSE];

            // Requires AVATAR_COUNT and, for each i below it, AVATAR_NAME_i, AVATAR_ENABLE_i and
            // AVATAR_ACTIVE_i; a missing key or a non-numeric value throws. With AVATAR_COUNT "2"
            // the loop reads indexes 0 and 1.
            for (int i = 0; i < int.Parse(dicParam["AVATAR_COUNT"]); ++i )
            {
                L_USER_AVATAR avatar = new L_USER_AVATAR();
                avatar.ASSET_NAME = dicParam["AVATAR_NAME_" + i];
                avatar.ENABLE = int.Parse(dicParam["AVATAR_ENABLE_" + i]);
                avatar.IS_ACTIVE = int.Parse(dicParam["AVATAR_ACTIVE_" + i]);
                // Add throws on a name already present, including one kept from an earlier
                // setParam call, since dicAvatar is never cleared.
                dicAvatar.Add(avatar.ASSET_NAME, avatar);
            }

            // Toggle初期化
            foreach (Transform t in transform.FindChild("Setting").GetComponentInChildren<Transform>())
            {
                // GetComponentInChildren returns Setting's own Transform, and enumerating a
                // Transform visits its direct children, so each child of Setting is matched to an
                // avatar by name. Children with no entry or a disabled one still need a
                // ToggleAvatar child, which is hidden.
                if ( false == dicAvatar.ContainsKey(t.name) || 0 == dicAvatar[t.name].ENABLE)
                {
                    transform.FindChild("Setting/" + t.name + "/ToggleAvatar").gameObject.SetActive(false);
                    continue;
                }
                // The toggle is on exactly when IS_ACTIVE is 1.
                transform.FindChild("Setting/" + t.name + "/ToggleAvatar").GetComponent<Toggle>().isOn = (true == (dicAvatar[t.name].IS_ACTIVE == 1 ? true : false)) ? true : false;
            }

            // Escapeキーが有効か
            if( dicParam.ContainsKey(MC_WindowMng.KEY_ENABLE_ESCAPE))
            {
                // Only "1" enables Escape; any other value disables it, and a missing key keeps
                // the true set by setup.
                if("1" == dicParam[MC_WindowMng.KEY_ENABLE_ESCAPE])
                {
                    bEnableEscape = true;
                }
                else
                {
                    bEnableEscape = false;
                }
            }
        }
    }
    /// <summary>
    /// Reached through MC_WindowMng.onClickEscape; closes back to nPrevId only while the draw style
    /// is playing or in IN, so a window that has finished going out ignores Escape.
    /// </summary>
    public override void onClickEscape()
    {
        // Escape無効なら戻る
        if (bEnableEscape == false) return;

        // 動作中 または 表示画面の場合
        if (this.GetComponent<MC_DrawStyle>().getState() == MC_DrawStyle.E_ACT_STATE.PLAY || this.GetComponent<MC_DrawStyle>().getActType() == MC_DrawStyle.E_ACT_TYPE.IN)
        {
            MC_WindowMng.getInstance.closeWindow(nPrevId);
        }
        return;
    }

    // ボタンクリック
    public void onRightButtonClick()
    {
        // 動作中 または 表示画面の場合
        if (this.GetComponent<MC_DrawStyle>().getState() == MC_DrawStyle.E_ACT_STATE.PLAY || this.GetComponent<MC_DrawStyle>().getActType() == MC_DrawStyle.E_ACT_TYPE.IN)
        {
            if (!string.IsNullOrEmpty(sSeRightClick))   // SE
            {
                MC_Sound.getInstance.loadPlaySE(sSeRightClick);
            }
            if (onRightClick != null)
            {
                // Right passes ONE, left TWO, center THREE and close ZERO, together with this
                // window's GameObject (the clicked object for center).
                onRightClick(this.gameObject, MC_WindowMng.E_BTN_TYPE.ONE);
            }
        }
    }
    public void onLeftButtonClick()
    {
        // 動作中 または 表示画面の場合
        if (this.GetComponent<MC_DrawStyle>().getState() == MC_DrawStyle.E_ACT_STATE.PLAY || this.GetComponent<MC_DrawStyle>().getActType() == MC_DrawStyle.E_ACT_TYPE.IN)
        {
            if (!string.IsNullOrEmpty(sSeLeftClick))    // SE
            {
                MC_Sound.getInstance.loadPlaySE(sSeLeftClick);
            }
            if (onLeftClick != null)
            {
                onLeftClick(this.gameObject, MC_WindowMng.E_BTN_TYPE.TWO);
            }
        }
    }
    public void onCenterButtonClick(GameObject go)
    {

        // 動作中 または 表示画面の場合
        if (this.GetComponent<MC_DrawStyle>().getState() == MC_DrawStyle.E_ACT_STATE.PLAY || this.GetComponent<MC_DrawStyle>().getActType() == MC_DrawStyle.E_ACT_TYPE.IN)
        {
            // Dispatch is by the clicked object's name: only ToggleAvatar plays the sound and
            // calls onCenterClick, passing the toggle itself; WeaponToggle and any other name do
            // nothing.
            switch (go.name)
            {
                case "ToggleAvatar":
                    {
                        if (!string.IsNullOrEmpty(sSeCenterClick))   // SE
                        {
                            MC_Sound.getInstance.loadPlaySE(sSeCenterClick);
                        }
                        if (onCenterClick != null)
                        {
                            onCenterClick(go, MC_WindowMng.E_BTN_TYPE.THREE);
                        }
                    } break;
                case "WeaponToggle":
                    break;
            }
        }
    }

    public void onCloseButtonClick()
    {
        // 動作中 または 表示画面の場合
        if (this.GetComponent<MC_DrawStyle>().getState() == MC_DrawStyle.E_ACT_STATE.PLAY || this.GetComponent<MC_DrawStyle>().getActType() == MC_DrawStyle.E_ACT_TYPE.IN)
        {
            if (!string.IsNullOrEmpty(sSeCloseClick))   // SE
            {
                MC_Sound.getInstance.loadPlaySE(sSeCloseClick);
            }
            // A close delegate replaces the default close entirely; without one the manager walks
            // back to nPrevId.
            if (onCloseClick != null)
            {
                onCloseClick(this.gameObject, MC_WindowMng.E_BTN_TYPE.ZERO);
            }
            else
            {
                MC_WindowMng.getInstance.closeWindow(nPrevId);
            }
        }
    }
}
