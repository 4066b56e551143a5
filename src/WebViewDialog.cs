/*
 * Shows a notice dialog that holds a web view: on start it skins the background and close button
 * from the UI asset bundle and fills the title and button labels with localized text. setParam
 * reads optional flags and a URL from the caller. Closing plays a click sound, hides and destroys
 * the web view component, destroys the GameObject named WebViewObject, optionally tells Home to
 * refresh its news, and closes the dialog window by its tag.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;

public class WebViewDialog : MC_WinBase
{
    //テキストパス
    private const string Path_Title = "Title";
	private const string Path_CloseButton = "CenterButton";
	private const string Path_Label = "Label";

    private const string UIAssetPath = "uiparts";

    //UnityRoom開始用に追加
    private GameObject webViewObject = null;
    public WebViewObject webViewObjInstance;

    //背景（黒枠）
    public GameObject backgroundObj;

    //閉じるボタンタイトルオブジェクト
    public GameObject titleLabelObj;

	//閉じるボタン
	public GameObject closeButtonObj;

    //ニュース用
    private bool bLoadingFlag = false;

    public WebViewDialog()
    {}

    void Awake()
    {
        // 何もしない
    }

    // Use this for initialization
    void Start()
    {
        //画面の描画をスタート（エレメントを表示）
        InitWebViewDialog();
    }

    // 破棄
    void OnDestroy()
    {
        // 何もしない
    }

    // Update is called once per frame
    void Update()
    {
        // 何もしない
    }

    //WebView用のインスタンスを生成
    private void initWebViewInstance(string webViewUrl)
    {
        if (webViewObjInstance != null)
        {
            MC_WebView webView = new MC_WebView();
            webViewObjInstance = webView.createWebView(webViewUrl);
        }
    }

	// 閉じるボタンイベント登録
	private void SetCloseButtonEvent()
	{

	}

	//	ボタンを押した時のイベント
	private void OnClickCloseButton()
	{
		//コールバック設定受付
		CloseDialog();
	}

	//	ダイアログにパラメータ渡す場合に使用するメソッド
	public override void setParam(Dictionary<string, string> dicParam)
	{
		if (dicParam != null) {
		
            //ニュース用のフラグ受け取り
            if (dicParam.ContainsKey ("LoadingFlag") && dicParam ["LoadingFlag"] != null) {
                // The value is read with bool.Parse, so it must be "True" or "False" in any letter
                // case, or parsing throws.
                bLoadingFlag = bool.Parse (dicParam ["LoadingFlag"]);
            }
            
            //webView用URL受付
			if (dicParam.ContainsKey("WebViewURL") && dicParam ["WebViewURL"] != null) {
				initWebViewInstance (dicParam ["WebViewURL"]);
			}

		}
	}

    //ダイアログ本体の初期化
    public void InitWebViewDialog()
    {
		AssetBundle assetbundle = null;
		Sprite tempSprite = null;

		// アセットバンドルの取得
		assetbundle = Singleton<AssetBundleMng> .getInstance.getAssetBundle( UIAssetPath );

        // 背景
		tempSprite = assetbundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Dialog_LL_Background") );
		// Both sprites are assigned without a null check, so a missing asset leaves the image with
		// no sprite.
		backgroundObj.GetComponent<Image>().sprite = tempSprite;
		tempSprite = null;

		// 閉じるボタン
		tempSprite = assetbundle.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Dialog_Button_No") );
		closeButtonObj.transform.FindChild("Button").gameObject.GetComponent<Image>().sprite = tempSprite;
		tempSprite = null;

        // タイトル
        string sTitleLabel = Singleton<MC_CommonText> .getInstance.Get("Notice");
        // Labels are overwritten only when the localized text is non-empty, so the prefab's own
        // text remains otherwise.
        if( false == string.IsNullOrEmpty(sTitleLabel) )
        {
            Text title = titleLabelObj.GetComponent<Text>();
            if( null != title )
            {
                title.text = sTitleLabel;
            }
        }

        //ボタンもローカライズ
        string sButtonLabel = Singleton<MC_CommonText> .getInstance.Get("OkButtonText");
        if (false == string.IsNullOrEmpty(sButtonLabel))
        {
            Text beriCountText = closeButtonObj.transform.FindChild("Text").gameObject.GetComponent<Text>();
            if (null != beriCountText)
            {
                beriCountText.text = sButtonLabel;
            }
        }

    }

    //ボタンの「OK」を押した時
    public void CloseDialog()
    {
        //共通のサウンドを再生
		Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty);

        //webViewObjectの表示を解除
        if (webViewObjInstance != null)
        {
            // The view is hidden before the component is destroyed, and the field is cleared so a
            // second close skips this block.
            webViewObjInstance.SetVisibility(false);

            //webViewObjectを削除
            Destroy(webViewObjInstance);
            webViewObjInstance = null;
        }

        //WebView用のGameObjectを除去
        webViewObject = GameObject.Find("WebViewObject");
        // The web view's GameObject is found by name, so it only works if that object keeps the
        // name WebViewObject.
        Destroy(webViewObject);

        // Only dialogs opened with LoadingFlag set to true notify Home, which finds its object by
        // the name "Home".
        if (bLoadingFlag) {
            //ニュースの裏更新
            Home home = GameObject.Find("Home").GetComponent<Home>();
            home._onCloseWebView();
        }
        
        //最前面のダイアログを閉じる
		Singleton<MC_WindowMng> .getInstance.closeWindow( WINDOW_TAG.DIALOG_WEBVIEW_2 );

    }
}
