/*
 * Shows a scrolling news ticker. Initialize runs once, after an outside caller sets bIsSetUp. It
 * reads the short-news JSON from the first U_STATUS row, loads it into the shared game data, and
 * shows the first item. Each frame, _updateNews moves the text left. When the text has fully left
 * the view, it moves to the next item in a loop and resets the position. A tap on the ticker runs
 * the current item's link: it opens a URL or changes the Home page.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using System.Collections.Generic;
using System;
using Random = UnityEngine.Random;
using MiniJSON;

public class News : MonoBehaviour
{
    public  GameObject   goScrollView;
    public  GameObject   goNewsText;
    /// <summary>
    /// The scroll speed in local units per second. At 60 frames per second, 39 gives about 0.65
    /// units per frame.
    /// </summary>
    public  float        fMoveDistanceSec = 39.0f;
    private float        fWidthScrollView = 0;
    private float        fWidthText       = 0;
    private Vector3      startPos;
    /// <summary>
    /// Null until Initialize runs, and then the list kept by MC_GameData.
    /// </summary>
    private List<L_SHORT_NEWS>  listL_ShortNews;
    /// <summary>
    /// The index of the item shown now. Both the ticker and OnShortNews use it.
    /// </summary>
    private int nNewsPointer = 0;
    /// <summary>
    /// Initialize waits until this is true, so data that is not ready yet is never read.
    /// </summary>
    public  bool        bIsSetUp { get; set; }
    private bool        bIsInit      = false;
    private bool        bIsUpdate    = false;

	/// <summary>
	/// No code shown here uses this field.
	/// </summary>
	private static Dictionary<string, int> pl;

    /// <summary>
    /// ショートニュース移動種別
    /// </summary>
    private enum ShortNewsTryMoveType : int
    {
        None = 0,
        Browser = 1,
        WebView = 2,
        BrowserClear = 3,
        WebViewClear = 4,
        AppScene = 5,
        EventQuest = 6,
    }

    /// <summary>
    /// 初期化
    /// </summary>
    void Awake() {
    }

    /// <summary>
    /// Use this for initialization
    /// </summary>
    void Start() {
    }

    void OnDestroy() {
    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update() {
        // Initialize must run first; _updateNews does nothing until Initialize has found at least
        // one item.
        Initialize();
        _updateNews();
    }

    void _updateNews()
    {
        if (!bIsUpdate)
        {
            return;
        }

        Vector3 pos = goNewsText.GetComponent<RectTransform>().localPosition;

        // The item moves on once its x drops below -(view width / 4 + text width). For example,
        // with a 400-wide view and 300-wide text, that is below -400.
        if (((fWidthScrollView / 4.0f) + fWidthText) * -1.0f > pos.x)
        {
            nNewsPointer++;
            // The pointer wraps around: with 3 items it goes 0, 1, 2, 0.
            if (listL_ShortNews.Count <= nNewsPointer)
            {
                nNewsPointer = 0;
            }

            goNewsText.GetComponent<Text>().text = listL_ShortNews[nNewsPointer].DESCRIPTION;
            // The width is measured again for the new text, so the next check uses that item's own
            // length.
            fWidthText = goNewsText.GetComponent<Text>().preferredWidth;
            goNewsText.GetComponent<RectTransform>().localPosition = startPos;
            return;
        }

        // Multiplying by deltaTime keeps the speed the same at any frame rate.
        float fDist = fMoveDistanceSec * Time.deltaTime;
        goNewsText.GetComponent<RectTransform>().localPosition = new Vector3(pos.x - fDist, pos.y, pos.z);
    }

    /// <summary>
    /// ショートニュース読み込み
    /// </summary>
    void Initialize()
    {
        // Runs only once, and only after bIsSetUp is true.
        if(!bIsSetUp || bIsInit){ return; }
        bIsInit = true;

        listL_ShortNews = new List<L_SHORT_NEWS>();

        //L_STATUSから、ショートニュースを再取得
        //ショートニュースを取得する
        string shortNews = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>(null, MC_LocalData.E_CONDITION.AND)[0].MY_ROOM_SHORT_NEWS;
        if (!string.IsNullOrEmpty(shortNews))
        {
            Dictionary<string, object> dicShortNews = Json.Deserialize(shortNews) as Dictionary<string, object>;
            // When the JSON does not deserialize to an object, dicShortNews is null and this
            // throws.
            if (dicShortNews.ContainsKey("L_SHORT_NEWS"))
            {
                //L_SHORT_NEWSにデータを追加
                Singleton<MC_GameData>.getInstance.setParams<L_SHORT_NEWS>((Dictionary<string, object>)dicShortNews["L_SHORT_NEWS"]);
                // The list is the shared MC_GameData list, read after setParams has filled it.
                listL_ShortNews = Singleton<MC_GameData>.getInstance.listL_ShortNews;
                goNewsText.GetComponent<Text>().text = 0 < listL_ShortNews.Count ? listL_ShortNews[nNewsPointer].DESCRIPTION : string.Empty;
            }
            else
            {
                goNewsText.GetComponent<Text>().text = string.Empty;
            }
        }
        else
        {
            goNewsText.GetComponent<Text>().text = string.Empty;
        }

        fWidthText = goNewsText.GetComponent<Text>().preferredWidth;
        // The text width, the view width and the start position are taken once and are not updated
        // when the view is resized.
        fWidthScrollView = this.gameObject.GetComponent<RectTransform>().sizeDelta.x;
        startPos = goNewsText.GetComponent<RectTransform>().localPosition;

        if (0 < listL_ShortNews.Count)
        {
            // The ticker starts moving only when there is at least one item; with no items the
            // text stays empty and still.
            bIsUpdate = true;
        }
    }

    /// <summary>
    /// ショートニュースタップ
    /// </summary>
    public void OnShortNews()
    {
        // An empty list makes the tap do nothing.
        if (listL_ShortNews.Count <= 0)
        {
            return;
        }

        //Homeオブジェクト扱いするのでコンポーネントを取得しておく
        Home hoc = this.GetComponentInParent<Home>();
        
        //フッタ強制解除
        var footer = GameObject.Find("Footer");
        // Before the page changes, the footer's end-tap callback is called with an empty string
        // when one is set.
        if (footer != null && footer.GetComponent<Footer>().onEndTap != null)
        {
            footer.GetComponent<Footer>().onEndTap.Invoke(string.Empty);
        }
        
        //SE
        hoc.GetComponent<Home>().playSe_Button(true);

        //サーバー登録用に種別を通知
        switch (listL_ShortNews[nNewsPointer].TRY_MOVE_TYPE)
        {
            case (int)News.ShortNewsTryMoveType.Browser:
            case (int)News.ShortNewsTryMoveType.BrowserClear:
            // These three types open SETTING_KEY as an absolute URL with no changes.
            case (int)News.ShortNewsTryMoveType.WebViewClear:
                //外部サイトを起動
                Application.OpenURL(listL_ShortNews[nNewsPointer].SETTING_KEY);
                break;
                
            case (int)News.ShortNewsTryMoveType.WebView:
                string url = listL_ShortNews[nNewsPointer].SETTING_KEY;

                if (!string.IsNullOrEmpty(url))
                {
                    //サーバーから取得するWebドメインと結合する
                    url = Singleton<MC_Config>.getInstance.sWebUrl + "/" + url;
                }

                Application.OpenURL(url);
                break;

            case (int)News.ShortNewsTryMoveType.AppScene:
                //SceneIDに応じて処理を分岐
                switch (listL_ShortNews[nNewsPointer].SETTING_KEY)
                {
                    case "CardMenu":        //カードメニュー
                    case "CardMix":         //カードメニュー
                    case "CardStrengthen":  //カードメニュー
                        hoc.changePage(Home.E_PAGE.CARD_MENU);
                        break;

                    case "Gacha":           //ガシャ結果画面
                        hoc.changePage(Home.E_PAGE.GACHA);
                        break;

                    case "GachaTypeSelection": //ガシャ一覧
                    case "GachaMenu":       //ガシャ一覧
                        hoc.changePage(Home.E_PAGE.GACHA_MENU);
                        break;

                    case "MikucoinShop":    //ミクストーンショップ
                    case "StoneShop":       //ミクストーンショップ
                        hoc.changePage(Home.E_PAGE.MIKUCOIN_SHOP);
                        break;

                    case "Exchange":        //プレゼント交換
                        hoc.changePage(Home.E_PAGE.EXCHANGE);
                        break;

                    case "MissionList":     //ミッション
                    case "Mission":         //ミッション
                        hoc.changePage(Home.E_PAGE.MISSION_LIST);
                        break;

                    case "PresentBox":      //プレゼント受取り箱
                    case "Present":         //プレゼント受取り箱
                        hoc.changePage(Home.E_PAGE.PRESENT_BOX);
                        break;

                    case "EventAreaSelect": //イベントクエストエリア選択
                    case "EventQuestAreaSelect": //イベントクエストエリア選択
                        UserSelectQuestInfo.QuestType = QuestAreaSelect.E_QUEST_TYPES.EventQuest;
                        hoc.changePage(Home.E_PAGE.QUEST_AREA_SELECT);
                        break;

                    case "EventQuest": //イベントクエスト
                        UserSelectQuestInfo.QuestType = QuestAreaSelect.E_QUEST_TYPES.EventQuest;
                        hoc.changePage(Home.E_PAGE.QUEST_AREA_SELECT);
                        break;

                    case "QuestAreaSelect": //通常クエストエリア選択
                    case "Quest":           //クエスト
                    // Any unknown scene name falls back to normal quest area selection.
                    default:
                        //通常クエストに設定
                        UserSelectQuestInfo.QuestType = QuestAreaSelect.E_QUEST_TYPES.NormalQuest;
                        hoc.changePage(Home.E_PAGE.QUEST_AREA_SELECT);
                        break;
                }
                break;

            // Gives the same result as the "EventQuest" scene name above.
            case (int)News.ShortNewsTryMoveType.EventQuest: //イベントエリア選択
                UserSelectQuestInfo.QuestType = QuestAreaSelect.E_QUEST_TYPES.EventQuest;
                hoc.changePage(Home.E_PAGE.QUEST_AREA_SELECT);
                break;
                
            default:
                break;
        }
    }
}
