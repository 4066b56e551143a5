/*
 * A message dialog with a title, a message, an optional center button label and an optional URL.
 * Awake finds the text objects, and setParam must come after it because it writes into them.
 * OnGoToUrlButton opens the stored URL, and CloseDialog closes window 0.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using MiniJSON;


public class MusicDetailDialog : MC_WinBase
{
    /// <summary> UIアセットのパス </summary>
    private const string UIAssetPath = "uiparts";

    private GameObject goTitle;
    private GameObject goMessage;

    private string sUrl;

    // Use this for initialization
    void Awake()
    {
        // This throws when "Title/Text" is missing. For the message, a nested "Message/Text" is
        // used first, and "Message" itself when there is none.
        this.goTitle = this.gameObject.transform.FindChild("Title/Text").gameObject;
        if (this.gameObject.transform.FindChild("Message/Text"))
        {
            this.goMessage = this.gameObject.transform.FindChild("Message/Text").gameObject;
        }
        else if (this.gameObject.transform.FindChild("Message"))
        {
            this.goMessage = this.gameObject.transform.FindChild("Message").gameObject;
        }
        else
        {
        }
    }

    void Start()
    {
    }

    void OnDestroy()
    {
    }


    // Update is called once per frame
    void Update()
    {
    }


    public override void setParam(Dictionary<string, string> dicParam)
    {
        // When dicParam is null this throws; unlike the login dialog, there is no null check.
        if (dicParam.ContainsKey(MC_WindowMng.KEY_TITLE))
        {
            this.goTitle.GetComponent<Text>().text = dicParam[MC_WindowMng.KEY_TITLE];
        }

        if (dicParam.ContainsKey(MC_WindowMng.KEY_MESSAGE))
        {
            this.goMessage.GetComponent<Text>().text = dicParam[MC_WindowMng.KEY_MESSAGE];
        }

        if (dicParam.ContainsKey(MC_WindowMng.KEY_MESSAGE_ALIGNMENT))
        {
            // The value is parsed as an integer and cast to Unity's TextAnchor. For example, "4"
            // gives MiddleCenter.
            this.goMessage.GetComponent<Text>().alignment = (TextAnchor)int.Parse(dicParam[MC_WindowMng.KEY_MESSAGE_ALIGNMENT]);
        }

        // The label is changed only when the key exists and the dialog has the
        // "Button/CenterButton/Text" child; otherwise the value is ignored.
        if (dicParam.ContainsKey(MC_WindowMng.KEY_C_BTN) && this.gameObject.transform.FindChild("Button/CenterButton/Text"))
        {
            this.gameObject.transform.FindChild("Button/CenterButton/Text").GetComponent<Text>().text = dicParam[MC_WindowMng.KEY_C_BTN];
        }
        if (dicParam.ContainsKey("url"))
        {
            sUrl = dicParam["url"];
        }
    }
    //URL遷移ボタン返答
    public void OnGoToUrlButton()
    {
        // Only strings longer than 8 characters are opened. A URL of exactly 8 characters is
        // ignored; one of 9 is opened.
        if (sUrl != null && sUrl != string.Empty && sUrl.Length > 8)
        {
            Application.OpenURL(sUrl);
        }
    }

    // ダイアログクローズ
    public void CloseDialog()
    {
        Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty);
        Singleton<MC_WindowMng>.getInstance.closeWindow(0);
    }

}
