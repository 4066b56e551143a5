/*
 * Builds and runs the daily login-bonus or new-user bonus dialog. setParam sets the two flags from
 * string values before Start runs, and the rookie flag then picks which background, local table,
 * text templates and close callback are used. Start calls InitView, which loads sprites from two
 * asset bundles, fills one icon slot per bonus row and builds the reward message. During that fill
 * SetBonusIcons remembers the slot stamped today, and Start then plays that slot's stamp
 * animation. CloseDialog notifies the Home page and closes the window.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using System;

/// <summary>
/// ClassName:LoginBonusDialog
/// Function: ログインボーナスダイアログ
/// </summary>
public class LoginBonusDialog : MC_WinBase
{

    /// <summary> UIアセットのパス </summary>
    private const string UIAssetPath = "uiparts";
    
    /// <summary> テキスト </summary>
    const string Path_Label = "OKButton";
    /// <summary> 配置階層（最前面） </summary>
    const int Layer_ForeGround = 12;

    /// <summary> 最大ログインボーナス数 </summary>
    const int MaxLoginBonus = 30;
    /// <summary>
    /// Slots are indexed by row position in InitView, so a bonus table must have no more than
    /// MaxLoginBonus (30) rows, or the indexing throws.
    /// </summary>
    public LoginBonusDialog_PartsComponent[] bonusIcons = new LoginBonusDialog_PartsComponent[MaxLoginBonus];
    public bool bLoginBonusFlag;       //ログインボーナスフラグ
    public bool bRookieBonusFlag;       //新規登録特典フラグ
    public string BackgroundSpriteName; //背景アセット名

    /// <summary> ベーステクスチャ名 </summary>
    const string UIBase = "UIParts";
   

    /// <summary> ○ボタンのスプライト名（ベーステクスチャ）</summary>
    const string OKButtonSpriteName = "_UI_Dialog_Button_No";
    /// <summary> はんこ（ベーステクスチャ）</summary>
    const string StampSpriteName = "LoginBonus_Stamp";
    /// <summary> ふきだし（ベーステクスチャ）</summary>
    const string BubbleSpriteName = "LoginBonus_Bubble";
    /// <summary> キャラクター02（ベーステクスチャ）</summary>
    const string CharacterSpriteName = "LoginBonus_Jaxy";

    /// <summary> 独自テクスチャ名 </summary>
    const string UIPath = "UIParts02";
    
    public string TableSpriteName; //テーブルアセット名

    public Text TitleLabel;
    public Text SubTitleLabel;
    public GameObject BonusSheet;
    public Text BonusMessageLabel;
    public Image BonusBadgeSprite;
    public Image BackGroundSprite;
    public GameObject OKButton;
    public Image OKButtonSprite;

    /// <summary>
    /// Set by SetBonusIcons for the row whose status is TODAY_GET; when several rows have it, the
    /// last one wins. It stays null when none do, and then no stamp animation plays.
    /// </summary>
    LoginBonusDialog_PartsComponent todayBonus;
    /// <summary>
    /// Loaded in InitView before the icon loop, because SetBonusIcons copies this sprite into every
    /// stamped slot.
    /// </summary>
    Sprite stampSprite;

    /// <summary>
    /// No code shown here reads or writes this dictionary.
    /// </summary>
    protected Dictionary<string, Sprite> tempSpriteDic;




    /// <summary>
    /// 初期化
    /// </summary>
    private void Awake()
    {
    }

    /// <summary>
    /// 生成後の初期処理
    /// </summary>
    void Start()
    {
        // InitView has to finish before the check below, because it is what sets todayBonus.
        InitView();
        if (todayBonus != null)
        {
            this.StartCoroutine(todayBonus.PushStamp());
        }
    }

    void OnDestroy()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    // パラメータ設定
    public override void setParam(Dictionary<string, string> dicParam)
    {
        // bool.Parse accepts only "True" or "False", in any letter case, and throws on other text.
        // Keys that are missing leave the flag at false.
        if (null != dicParam)
        {
            if (dicParam.ContainsKey("LoginBonusFlag") && dicParam["LoginBonusFlag"] != null)
            {
                //ログインボーナスフラグを設定
                bLoginBonusFlag = bool.Parse(dicParam["LoginBonusFlag"]);
            }
            if (dicParam.ContainsKey("RookieBonusFlag") && dicParam["RookieBonusFlag"] != null)
            {
                //新規登録特典フラグを設定
                bRookieBonusFlag = bool.Parse(dicParam["RookieBonusFlag"]);
            }
        }
    }

    /// <summary>
    /// ビューを初期化
    /// </summary>
    public void InitView()
    {

        // The same variable first holds the "uiparts" bundle (the OK button) and then the
        // "uiparts02" bundle (background and stamp), so the order of the loads matters.
        AssetBundle bundle = null;

        //ベーステクスチャからアセットを読む
        bundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIBase.ToLower());

        //OKボタンのテクスチャをセット
        this.OKButtonSprite.sprite = bundle.LoadAsset<Sprite>(string.Format("{0}.png", OKButtonSpriteName));

        //ログインボーナスもしくは新規登録特典をセット
        if (bRookieBonusFlag == false)
        {
            // The background asset name comes from game master data and is not fixed, so each of
            // the two dialog modes can use its own art.
            BackgroundSpriteName = Singleton<MC_GameMaster>.getInstance.sLoginBonusBackground;
        }
        else
        {
            BackgroundSpriteName = Singleton<MC_GameMaster>.getInstance.sRookieBonusBackground;
        }

        //独自テクスチャからアセットを読む
        bundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UIPath.ToLower());
        //背景をセット
        this.BackGroundSprite.sprite = bundle.LoadAsset<Sprite>(string.Format("{0}.png", BackgroundSpriteName));

        //はんこをセット
        this.stampSprite = bundle.LoadAsset<Sprite>(string.Format("{0}.png", StampSpriteName));


        //OK押下
        Text resource = this.OKButton.transform.FindChild("Text").gameObject.GetComponent<Text>();
        // FindChild returns null when the OK button has no child named "Text", and then
        // .gameObject throws before this check is reached.
        if (resource != null)
        {
            resource.text = Singleton<MC_CommonText>.getInstance.Get("OkButtonText");
        }

        //------------------------
        //ログインボーナス
        //------------------------
        if (bRookieBonusFlag == false)
        {
            //ログイン情報を取得
            List<L_LOGIN_BONUS> loginBonus = Singleton<MC_LocalData>.getInstance.loadData<L_LOGIN_BONUS>(null, MC_LocalData.E_CONDITION.AND);

            if (loginBonus.Count > 0)
            {
                // Always null, so each slot's icon image is cleared and no item icon is shown.
                Sprite bonusIconSprite = null;
                for (int i = 0; i < loginBonus.Count; i++)
                {
                    // Each row goes into the slot at the same index: row 0 goes into
                    // bonusIcons[0], and so on. The row's LOGIN_COUNT becomes the day number shown
                    // on that slot.
                    this.SetBonusIcons(bonusIcons[i], loginBonus[i].LOGIN_COUNT, bonusIconSprite, loginBonus[i].GET_STATUS);
                }                
            }
        }
        //------------------------
        //新規登録特典
        //------------------------
        else
        {
            //新規登録情報を取得
            List<L_ROOKIE_BONUS> rookieBonus = Singleton<MC_LocalData>.getInstance.loadData<L_ROOKIE_BONUS>(null, MC_LocalData.E_CONDITION.AND);
            
            if (rookieBonus.Count > 0)
            {
                Sprite bonusIconSprite = null;
                for (int i = 0; i < rookieBonus.Count; i++)
                {
                    // The same filling as for the login bonus, using BONUS_COUNT as the number
                    // shown.
                    this.SetBonusIcons(bonusIcons[i], rookieBonus[i].BONUS_COUNT, bonusIconSprite, rookieBonus[i].GET_STATUS);
                }                
            }
        }


        //ボーナスアイテムをリストで出力
        string itemTemplate = string.Empty;
        // Both the item line and the outer message template depend on the mode.
        string baseTemplate = string.Empty;
        string message = string.Empty;


        if (bRookieBonusFlag == false)
        {
            //ログインボーナス
            itemTemplate = Singleton<MC_CommonText>.getInstance.Get("Dialog_Message_LoginBonus_OutputTemplate");
            baseTemplate = Singleton<MC_CommonText>.getInstance.Get("Dialog_Message_LoginBonus");
        }
        else
        {
            //新規登録特典
            itemTemplate = Singleton<MC_CommonText>.getInstance.Get("Dialog_Message_RookieBonus_OutputTemplate");
            baseTemplate = Singleton<MC_CommonText>.getInstance.Get("Dialog_Message_RookieBonus");
        }

        //ボーナスアイテム取得
        List<L_ITEM_INFO> itemInfoList = Singleton<MC_LocalData>.getInstance.loadData<L_ITEM_INFO>(null, MC_LocalData.E_CONDITION.AND);
        if (itemInfoList.Count > 0)
        {
            foreach (L_ITEM_INFO item in itemInfoList)
            {
                // Every item adds a line that starts with a newline. For example, two items with
                // the template "{0} x{1}" give "\nA x1\nB x2".
                message += "\n" + string.Format(itemTemplate, item.ITEM_NAME, item.ITEM_COUNT);
            }
        }

        //表題など
        if (TitleLabel != null)
        {
            // The title is built from the login-month value whatever the mode, so the rookie
            // dialog shows the same title.
            TitleLabel.text = Singleton<MC_CommonText>.getInstance.Get("Dialog_Title_LoginBonus", new string[] { Singleton<MC_GameMaster>.getInstance.nLoginBonusLoginMonth.ToString() });
        }

        if (BonusMessageLabel != null)
        {
            if (bRookieBonusFlag == false)
            {
                //ログインボーナス
                BonusMessageLabel.text = string.Format(baseTemplate, message);
            }
            else
            {
                //新規登録特典
                BonusMessageLabel.text = string.Format(baseTemplate, Singleton<MC_GameMaster>.getInstance.nRookieBonusLoginCount, message);
            }
        }


        // Layer 12 puts the dialog in the foreground layer named in the constant. Child objects
        // keep their own layers.
        this.gameObject.layer = Layer_ForeGround;

    }
    
    //アニメーション再生、ログイン情報更新
    public IEnumerator PlayAnimations()
    {
        // Waits one frame so that InitView has set up the slots before the stamp starts.
        yield return null;
        if (todayBonus != null)
        {
            yield return StartCoroutine(todayBonus.PushStamp());
        }
    }
    
    /// <summary>
    /// Fills one slot from one bonus row and makes it active. A null slot is skipped and stays
    /// inactive.
    /// </summary>
    public void SetBonusIcons(LoginBonusDialog_PartsComponent bonusPars, int bonusCount, Sprite iconSprite, int getStatus)
    {

        if (bonusPars == null)
        {
            return;
        }

        bonusPars.BonusCount = bonusCount;
        // Receives the null from InitView, which clears the slot's icon.
        bonusPars.BonusIcon = iconSprite;

        //未押印なら押します
        if (getStatus != (int)CommonConstants.E_LOGIN_BONUS_STATE.NOT_GET)
        {
            //取得済み
            bonusPars.BonusStamp = stampSprite;
            //本日取得済み
            if (getStatus == (int)CommonConstants.E_LOGIN_BONUS_STATE.TODAY_GET)
            {
                //押下するパーツを退避
                todayBonus = bonusPars;
                //透明に
                Color color;
                // Alpha 0 hides today's stamp until PushStamp sets it back to opaque after its
                // animation.
                color.a = 0.0f;
                color.r = 255;
                color.g = 255;
                color.b = 255;
                bonusPars.StampSprite.color = color;
            }
        }


        bonusPars.gameObject.SetActive(true);
    }



    /// <summary>
    /// Returns early when the connection fails. When it succeeds, the method does nothing further
    /// either.
    /// </summary>
    private void _onCheckRookieBonusAPI(bool bConnect)
    {
        if (!bConnect)
        {
            //通信失敗
            return;
        }
    }

    /// <summary>
    /// ログインボーナスチェック
    /// </summary>
    public void CheckLoginBonus()
    {
        // The API is registered under a name and then requested under that same name, so the two
        // strings must match. The result arrives later through the callback.
        CheckLoginBonusAPI api = new CheckLoginBonusAPI(_onCheckLoginBonusAPI);
        Singleton<MC_ApiMng>.getInstance.createApi("CheckLoginBonusAPI", api);
        Singleton<MC_ApiMng>.getInstance.request("CheckLoginBonusAPI");
    }

    private void _onCheckLoginBonusAPI(bool bConnect)
    {
        if (!bConnect)
        {
            //通信失敗
            return;
        }
    }

    /// <summary>
    /// ダイアログクローズ
    /// </summary>
    public void CloseDialog()
    {
        // When both flags are set, only the login-bonus close callback runs.
        if (bLoginBonusFlag == true)
        {
            Home page = GameObject.Find("Home").GetComponent<Home>();
            page._onCloseLoginBonus();
        }
        else if (bRookieBonusFlag == true)
        {
            Home page = GameObject.Find("Home").GetComponent<Home>();
            page._onCloseRookieBonus();
        }

        Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty);
        // Closes window 0 of the window manager after the Home callback has run.
        Singleton<MC_WindowMng>.getInstance.closeWindow(0);
    }
}
