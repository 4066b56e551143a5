/*
 * Creates a web view on a new GameObject, loads a URL into it and fits it with margins worked out
 * from the screen size and the sizes of the common canvas and its Win_WebView window.
 * createWebView is the entry point: it builds the object through createWebViewObject, initialises
 * and loads it, then gets margins from getAppropriateMargins and makes it visible.
 */
using UnityEngine;

public class MC_WebView : MonoBehaviour
{
    /// <summary>
    /// Pixel insets handed to SetMargins in the order left, top, right, bottom.
    /// </summary>
    struct WebViewMargins
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    void Awake()
    {
    }

    // Use this for initialization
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

    //============================================================


    private WebViewObject createWebViewObject()
    {
        // Each call makes a new root GameObject; nothing here keeps or destroys it, so the caller
        // owns the returned component.
        GameObject goWebViewObject = new GameObject("WebViewObject");
        return goWebViewObject.AddComponent<WebViewObject>();
    }

    private void getAppropriateMargins(out WebViewMargins webViewMargins)
    {
        // Canvasとスクリーンからマージンを求める
        int canvasWidth = (int)GameObject.Find("Common/Common_Canvas").GetComponent<RectTransform>().sizeDelta.x;
        int screenHeight = Screen.height;

        //canvasの比
        Vector2 fixedResolution = new Vector2(4, 5);

        float canvasAspect = fixedResolution.y / fixedResolution.x; //Canvasの縦横比
        float screenAspect = (float)Screen.height / (float)Screen.width;
        float webviewSizeRatio = 0.32f;
        float upperSpaceRatio = 0.45f;

        //canvasに対するWebViewの高さ
        float webviewHeight = Screen.height * webviewSizeRatio;
        // Top and bottom are 45% and 55% of a band 32% of the screen height: on a 1920-pixel
        // screen the band is 614.4, so top is 276 and bottom 337 after truncation.
        webViewMargins.top = (int)(webviewHeight * upperSpaceRatio);
        webViewMargins.bottom = (int)(webviewHeight * (1f - upperSpaceRatio));

        //canvasに対するWebViewの幅
        //WebViewのキャンバスの幅
        float webviewCanvasWidth;
        // The window is still inactive here (setParam runs after MC_WinBase.setup hides it), so it is
        // found under its parent: GameObject.Find finds active objects only.
        Vector2 webviewSize = GameObject.Find("Common/Common_Canvas/Window").transform.FindChild("Win_WebView").GetComponent<RectTransform>().sizeDelta;
        // The window's share of the canvas width is mapped onto 400, reduced by 5 and rounded
        // down: a window 360 wide on a 400-wide canvas gives floor(360 - 5) = 355.
        webviewCanvasWidth = Mathf.Floor(400 * (webviewSize.x / canvasWidth) - 5);

        // Float division: Screen.width / canvasWidth keeps the fraction, e.g. 1080 / 400 is 2.7.
        float restSpace = (canvasWidth - webviewCanvasWidth) * ((float)Screen.width / canvasWidth) / 2;
        // The canvas width left over by the window, converted to screen pixels, is split evenly
        // between the sides: with canvas 400, width 355 and a 1080 screen, 45 * 2.7 / 2 = 60.75,
        // so left and right are both 60.
        webViewMargins.left = (int)restSpace;
        webViewMargins.right = (int)restSpace;
    }

    public WebViewObject createWebView(string webViewUrl)
    {
        WebViewObject webViewObject = this.createWebViewObject();

        // WebView初期化
        webViewObject.Init(
            cb: (msg) =>
            {
                // Every message the view passes to this callback is opened as a URL through
                // Application.OpenURL.
                Application.OpenURL(msg);
                return;
            });

        // URLを表示
        webViewObject.LoadURL(webViewUrl);

        // マージン設定
        WebViewMargins webViewMargins = new WebViewMargins();
        // getAppropriateMargins assigns all four fields, so the default-constructed values are
        // always replaced.
        this.getAppropriateMargins(out webViewMargins);
        webViewObject.SetMargins(webViewMargins.left, webViewMargins.top, webViewMargins.right, webViewMargins.bottom);

        webViewObject.SetVisibility(true);

        return webViewObject;
    }
}
