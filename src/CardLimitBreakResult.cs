/*
 * Shows the result of a card enhancement or limit break. It compares before and after stats,
 * animates the level, max level, limit break and skill level counters, fills the exp gauge, then
 * reveals the final values. ShowCardStrengthenResult stores both card snapshots, the result type
 * and the mode in static fields, then calls Init. Init binds the UI through InitView, writes the
 * "before" values, hides the "after" labels and starts the animateShowResult coroutine. That
 * coroutine ends in showResult, which writes every final value and starts afterResult to swap the
 * card art when the card Id changed. OnOkButtonClick either skips straight to showResult or, once
 * results are shown, returns to the limit break screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

/// <summary>
/// カード強化結果画面
/// </summary>
public class CardLimitBreakResult : MonoBehaviour
{
    /// <summary>
    /// UIアセットバンドルパス
    /// </summary>
    const string UiAssetPath = "uiparts";

    // 結果反映時（最大レベル１上昇）にカードの最大レベルを上げる際に使用する、最大レベル加算値。
    public const int MaxLevelStepValue = 10;

    //カードレベル制限突破メインクラスオブジェクト
    public GameObject CardLimitBreakObj;
    
    //カードスプライト
    public CardSprite CardSprite;

    //カードリストのクラスのインスタンスを格納する変数
    private MC_CardList mCardList;

    #region ResourceName
    /// <summary>
    /// リソースファイル名
    /// </summary>
    private struct ResourceName
    {
        // 背景画像
        public const string Background = "_UI_Background";
        // カード名ヘッダ
        public const string CardNameHeader = "_UI_Title_Background";
        // カード限界突破数・強化数ボックス
        public const string CardLevelBox = "_UI_LevelBox";
        // 経験値バー
        public const string ExpBarMainBackground = "Card_Detail_Gauge_EXP";
        /// <summary>
        /// These two sprites go to the slider's Background child and its Fill Area/Foreground
        /// child, while ExpBarMainBackground goes to the MainBackground child.
        /// </summary>
        public const string ExpBarBackground = "Card_Detail_Gauge_EXP_Background";
        public const string ExpBarForeground = "Card_Detail_Gauge_EXP_Foreground";
        // カードデータ
        public const string CardDataBackground = "Player_Detail_Background";
        /// <summary>
        /// InitView loads this sprite only for the Att frame. The Def, Hp and Level frames reuse
        /// the same local sprite variable instead of loading it again.
        /// </summary>
        public const string CardDataStatusBackground = "Card_Detail_Background_Cost";
        public const string CardDataSkillBackground = "Card_Detail_Background_Text";
        /// <summary>
        /// Assigned to the Image on the CardDetailFrame_Skill child inside SkillTexts.
        /// </summary>
        public const string SkillIcon = "Card_Detail_Text_Skill";
        // OKボタン
        public const string OkButton = "_UI_Dialog_Button_OK";
        // レベルアップ時の音声、SEファイル名
        public const string LevelUpVoiceName = "miku_voice_008";
        /// <summary>
        /// AnimateExpGauge plays this SE once for each gained level, but only while not skipping.
        /// The level-up voice above plays once per gauge animation, when at least one level was
        /// gained.
        /// </summary>
        public const string LevelUpSoundName = "CardMix_LevelUp";
        // 各レベルの強化演出エフェクト
        public const string SmallEnhanceEffectName = "Effect_Enhance_S";
        /// <summary>
        /// setEnhanceEffect maps Large, Medium and Small result types to the L, M and S prefabs.
        /// Any other result type matches none of these names.
        /// </summary>
        public const string MediumEnhanceEffectName = "Effect_Enhance_M";
        public const string LargeEnhanceEffectName = "Effect_Enhance_L";
        // カード限界値突破時のエフェクト名
        public const string LimitBreakChangeEffectName = "LimitBreak_Change";
        // カード限界値突破時のSE名
        public const string LimitBreakChangeSoundName = "LimitBreak_Change";
        // 強化成功/大成功時に再生するボイス名
        public const string SuccessSoundName = "miku_voice_005";
        /// <summary>
        /// animateShowResult plays SuccessSoundName only when the result type is Success. Every
        /// other result type, including Small, Medium and Large, falls to the else branch and plays
        /// this voice.
        /// </summary>
        public const string GreatSuccessSoundName = "miku_voice_004";
    }
    #endregion

    #region class members
    // 強化演出後のカードデータ
    private static UserCard afterResultCardData;
    // 演出前のカードデータ
    private static UserCard beforeResultCardData = null;
    // 強化結果
    private static CardEnhanceResultType enhanceResultType;
    // 結果モード
    private static CardStrengthenResultMode resultMode;
    // 結果表示済みフラグ
    private bool isShowResult = false; 
    #endregion
  
    #region UIs
    // 演出エフェクトオブジェクト
    private GameObject enhanceEffectObj { get; set; }
    /// <summary>
    /// Created by setLimitBreakChangeEffect only from afterResult, when a limit break produced a
    /// card with a different Id. OnDestroy destroys it if it still exists.
    /// </summary>
    private GameObject limitBreakChangeEffectObj { get; set; }
    
    /// <summary>
    /// Found by name in Init. When no Front_Camera object exists, neither effect is created, and
    /// the effect steps in animateShowResult and afterResult are passed over.
    /// </summary>
    private GameObject touchParticleCameraObj = null;
    //カードパラメータラベル群
    private Text beforeAttLabel { get; set; }
    /// <summary>
    /// The before labels get their text once in Init. showResult does not rewrite them, so they
    /// keep showing the pre-enhancement values.
    /// </summary>
    private Text beforeDefLabel { get; set; }
    private Text beforeHpLabel { get; set; }
    private Text beforeCardLevelLabel { get; set; }

    /// <summary>
    /// Each arrow label gets the text "→" in InitView. Its x scale is set to 0 in Init, and
    /// showAnimateSlideInLabel later scales it back to 1.
    /// </summary>
    private Text arrowAttLabel { get; set; }
    private Text arrowDefLabel { get; set; }
    private Text arrowHpLabel { get; set; }
    private Text arrowCardLevelLabel { get; set; }

    /// <summary>
    /// The after labels already hold the post-enhancement values from Init. They stay invisible
    /// through an x scale of 0 until showResult slides them in.
    /// </summary>
    private Text afterAttLabel { get; set; }
    private Text afterDefLabel { get; set; }
    private Text afterHpLabel { get; set; }
    private Text afterCardLevelLabel { get; set; }
    
    // カードレベル・限界突破数ボックスラベル群
    private Text boxLevelValueLabel { get; set; }
    /// <summary>
    /// The step methods parse the current text of these box labels as integers to increment them.
    /// Their text must therefore stay a plain number, as SetBoxCardLevelValue and
    /// SetBoxCardLimitBreakValue write it.
    /// </summary>
    private Text boxMaxLevelValueLabel { get; set; }
    private Text boxLimitBreakValueLabel { get; set; }
    private Text boxLimitBreakMaxValueLabel { get; set; }

    //カードデータラベル群
    private Text skillDetailLabel { get; set; }
    private Text skillNameLabel { get; set; }
    /// <summary>
    /// Holds text in the form "LV.n", written by SetSkill and parsed back by stepSkillLevelValue
    /// after stripping the "LV." prefix.
    /// </summary>
    private Text skilllvLabel { get; set; }
    private Text expValueLabel { get; set; }
    /// <summary>
    /// Slider value in the 0..1 range. AnimateExpGauge fills it toward 1 for each gained level,
    /// resets it to 0, then moves it toward the final position.
    /// </summary>
    private Slider expBarSlider { get; set; }

    //カード名ラベル
    private Text cardNameLabel { get; set; }

    //経験値ラベル
    private GameObject expValueObject { get; set; }

    //OKボタンのラベル
    private Text okButtonLabel { get; set; }
    
    // OKボタン
    private UnityEngine.UI.Button okButton { get; set; }
    #endregion
    
    // 演出スキップフラグ
    private bool isShowResultSkip = false;
    #region unity method
    void Start () {
    }

    void Update () {
    }
    #endregion
    
    #region init
    /// <summary>
    /// Binds every label, button and slider field and assigns sprites, each loaded from the
    /// "uiparts" bundle as "&lt;name&gt;.png". It must run before any setter, because the setters
    /// use the bound fields without null checks.
    /// </summary>
    public void InitView()
    {
        // 背景
        AssetBundle resUiAssetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UiAssetPath);
        // This single sprite variable is reused across sections, so a frame that does not load its
        // own sprite shows whatever was loaded last.
        Sprite sprite = null;
        {
            GameObject backgroundObj = gameObject.transform.FindChild("Background").gameObject;
            if (backgroundObj != null)
            {
                Image image = backgroundObj.GetComponent<Image>();
                if (image != null)
                {
                    sprite = resUiAssetBundle.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.Background));
                    image.sprite = sprite;
                }
            }
        }
        
        // カードデータ（パラメータ）
        GameObject tmpObject = null;
        // These temporaries are reused for every frame and child below. Each section overwrites
        // them before reading them.
        GameObject tmpTextObj = null;
        Image tmpImage = null;
        Text tmpTextCompo = null;
        GameObject cardDataObj = gameObject.transform.FindChild("CardDataTexts").gameObject;
        if (cardDataObj != null)
        {
            // 背景
            {
                tmpImage = cardDataObj.GetComponent<Image>();
                if (tmpImage != null)
                {
                    sprite = resUiAssetBundle.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.CardDataBackground));
                    tmpImage.sprite = sprite;
                }
            }
            
            // Att
            tmpObject = cardDataObj.transform.FindChild("CardDataFrame_Att").gameObject;
            if (tmpObject != null)
            {
                // 固定文字列
                {
                    tmpTextObj = tmpObject.transform.FindChild("Text").gameObject;
                    if (tmpTextObj != null)
                    {
                        tmpTextCompo = tmpTextObj.GetComponent<Text>();
                        if (tmpTextCompo != null)
                        {
                            // Fixed captions come from MC_CommonText by key. The same pattern is
                            // used for "Def", "HP", "Level" and "ExpLabel".
                            tmpTextCompo.text = Singleton<MC_CommonText>.getInstance.Get("Attack");
                        }
                    }
                }
                
                // 背景
                {
                    tmpImage = tmpObject.GetComponent<Image>();
                    if (tmpImage != null)
                    {
                        // This status background stays in the sprite variable for the next three
                        // frames, because nothing reloads it before the Def, Hp and Level Image
                        // assignments.
                        sprite = resUiAssetBundle.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.CardDataStatusBackground));
                        tmpImage.sprite = sprite;
                    }
                }
                
                // 表示前Attステータス
                {
                    tmpTextObj = tmpObject.transform.FindChild("BeforeValue").gameObject;
                    if (tmpTextObj != null)
                    {
                        beforeAttLabel = tmpTextObj.GetComponent<Text>();
                    }
                }
                
                // 表示矢印オブジェクト
                {
                    tmpTextObj = tmpObject.transform.FindChild("Arrow").gameObject;
                    if (tmpTextObj != null)
                    {
                        arrowAttLabel = tmpTextObj.GetComponent<Text>();
                        arrowAttLabel.text = "→";
                    }
                }
                
                // 表示後Attステータス
                {
                    tmpTextObj = tmpObject.transform.FindChild("AfterValue").gameObject;
                    if (tmpTextObj != null)
                    {
                        afterAttLabel = tmpTextObj.GetComponent<Text>();
                    }
                }
            }
        
            // Def
            tmpObject = cardDataObj.transform.FindChild("CardDataFrame_Def").gameObject;
            if (tmpObject != null)
            {
                // 固定文字列
                {
                    tmpTextObj = tmpObject.transform.FindChild("Text").gameObject;
                    if (tmpTextObj != null)
                    {
                        tmpTextCompo = tmpTextObj.GetComponent<Text>();
                        if (tmpTextCompo != null)
                        {
                            tmpTextCompo.text = Singleton<MC_CommonText>.getInstance.Get("Def");
                        }
                    }
                }
                
                // 背景
                {
                    tmpImage = tmpObject.GetComponent<Image>();
                    if (tmpImage != null)
                    {
                        // Uses the sprite loaded for the Att frame, which is still held in the
                        // variable at this point.
                        tmpImage.sprite = sprite;
                    }
                }
                
                // 表示前Defステータス
                {
                    tmpTextObj = tmpObject.transform.FindChild("BeforeValue").gameObject;
                    if (tmpTextObj != null)
                    {
                        beforeDefLabel = tmpTextObj.GetComponent<Text>();
                    }
                }
                
                // 表示矢印オブジェクト
                {
                    tmpTextObj = tmpObject.transform.FindChild("Arrow").gameObject;
                    if (tmpTextObj != null)
                    {
                        arrowDefLabel = tmpTextObj.GetComponent<Text>();
                        arrowDefLabel.text = "→";
                    }
                }
                
                // 表示後Defステータス
                {
                    tmpTextObj = tmpObject.transform.FindChild("AfterValue").gameObject;
                    if (tmpTextObj != null)
                    {
                        afterDefLabel = tmpTextObj.GetComponent<Text>();
                    }
                }
            }
            
            // Hp
            tmpObject = cardDataObj.transform.FindChild("CardDataFrame_Hp").gameObject;
            if (tmpObject != null)
            {
                // 固定文字列
                {
                    tmpTextObj = tmpObject.transform.FindChild("Text").gameObject;
                    if (tmpTextObj != null)
                    {
                        tmpTextCompo = tmpTextObj.GetComponent<Text>();
                        if (tmpTextCompo != null)
                        {
                            tmpTextCompo.text = Singleton<MC_CommonText>.getInstance.Get("HP");
                        }
                    }
                }
                
                // 背景
                {
                    tmpImage = tmpObject.GetComponent<Image>();
                    if (tmpImage != null)
                    {
                        tmpImage.sprite = sprite;
                    }
                }
                
                // 表示前Hpステータス
                {
                    tmpTextObj = tmpObject.transform.FindChild("BeforeValue").gameObject;
                    if (tmpTextObj != null)
                    {
                        beforeHpLabel = tmpTextObj.GetComponent<Text>();
                    }
                }
                
                // 表示矢印オブジェクト
                {
                    tmpTextObj = tmpObject.transform.FindChild("Arrow").gameObject;
                    if (tmpTextObj != null)
                    {
                        arrowHpLabel = tmpTextObj.GetComponent<Text>();
                        arrowHpLabel.text = "→";
                    }
                }
                
                // 表示後Hpステータス
                {
                    tmpTextObj = tmpObject.transform.FindChild("AfterValue").gameObject;
                    if (tmpTextObj != null)
                    {
                        afterHpLabel = tmpTextObj.GetComponent<Text>();
                    }
                }
            }
            
            // Level
            tmpObject = cardDataObj.transform.FindChild("CardDataFrame_Level").gameObject;
            if (tmpObject != null)
            {
                // 固定文字列
                {
                    tmpTextObj = tmpObject.transform.FindChild("Text").gameObject;
                    if (tmpTextObj != null)
                    {
                        tmpTextCompo = tmpTextObj.GetComponent<Text>();
                        if (tmpTextCompo != null)
                        {
                            tmpTextCompo.text = Singleton<MC_CommonText>.getInstance.Get("Level");
                        }
                    }
                }
                
                // 背景
                {
                    tmpImage = tmpObject.GetComponent<Image>();
                    if (tmpImage != null)
                    {
                        tmpImage.sprite = sprite;
                    }
                }
                
                // 表示前カードLevelステータス
                {
                    tmpTextObj = tmpObject.transform.FindChild("BeforeValue").gameObject;
                    if (tmpTextObj != null)
                    {
                        beforeCardLevelLabel = tmpTextObj.GetComponent<Text>();
                    }
                }
                
                // 表示矢印オブジェクト
                {
                    tmpTextObj = tmpObject.transform.FindChild("Arrow").gameObject;
                    if (tmpTextObj != null)
                    {
                        arrowCardLevelLabel = tmpTextObj.GetComponent<Text>();
                        if (arrowCardLevelLabel != null)
                        {
                            arrowCardLevelLabel.text = "→";
                        }
                    }
                }
                
                // 表示後カードLevelステータス
                {
                    tmpTextObj = tmpObject.transform.FindChild("AfterValue").gameObject;
                    if (tmpTextObj != null)
                    {
                        afterCardLevelLabel = tmpTextObj.GetComponent<Text>();
                    }
                }
            }
        }

        // カードレベルボックス
        Transform cardLevelBoxObj = gameObject.transform.FindChild("CardLevelBox");
        if (cardLevelBoxObj != null)
        {
            Image image = cardLevelBoxObj.GetComponent<Image>();
            if (image != null)
            {
                sprite = resUiAssetBundle.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.CardLevelBox));
                image.sprite = sprite;
            }
                
            // カード限界突破数表示
            Transform levelValueTextsObj = cardLevelBoxObj.transform.FindChild("LimitBreakValueTexts");
            if (levelValueTextsObj != null)
            {
                // 分数の左側を表示するテキストオブジェクト
                {
                    GameObject textObj = levelValueTextsObj.transform.FindChild("LimitBreakValue").gameObject;
                    if (textObj != null)
                    {
                        boxLimitBreakValueLabel = textObj.GetComponent<Text>();
                    }
                }
                
                // 分数の区切りを表示するテキストオブジェクト
                {
                    GameObject textObj = levelValueTextsObj.transform.FindChild("Separate").gameObject;
                    if (textObj != null)
                    {
                        Text valueText = textObj.GetComponent<Text>();
                        if (valueText != null)
                        {
                            valueText.text = "/";
                        }
                    }
                }

                // 分数の右側を表示するテキストオブジェクト
                {
                    GameObject textObj = levelValueTextsObj.transform.FindChild("MaxLimitBreakValue").gameObject;
                    if (textObj != null)
                    {
                        boxLimitBreakMaxValueLabel = textObj.GetComponent<Text>();
                    }
                }
            }
            
            // 強化数表示
            Transform limitBreakTextObj = cardLevelBoxObj.transform.FindChild("LevelValueTexts");
            if (limitBreakTextObj != null)
            {
                // 固定文字列を表示するテキストオブジェクト
                {
                    GameObject textObj = limitBreakTextObj.transform.FindChild("Text").gameObject;
                    if (textObj != null)
                    {
                        Text valueText = textObj.GetComponent<Text>();
                        if (valueText != null)
                        {
                            valueText.text = Singleton<MC_CommonText>.getInstance.Get("Level");
                        }
                    }
                }
                
                // 分数の左側を表示するテキストオブジェクト
                {
                    GameObject textObj = limitBreakTextObj.transform.FindChild("LevelValue").gameObject;
                    if (textObj != null)
                    {
                        boxLevelValueLabel = textObj.GetComponent<Text>();
                    }
                }
                
                // 分数の区切りを表示するテキストオブジェクト
                {
                    GameObject textObj = limitBreakTextObj.transform.FindChild("Separate").gameObject;
                    if (textObj != null)
                    {
                        Text valueText = textObj.GetComponent<Text>();
                        if (valueText != null)
                        {
                            valueText.text = "/";
                        }
                    }
                }
                
                // 分数の右側を表示するテキストオブジェクト
                {
                    GameObject textObj = limitBreakTextObj.transform.FindChild("MaxLevelValue").gameObject;
                    if (textObj != null)
                    {
                        boxMaxLevelValueLabel = textObj.GetComponent<Text>();
                    }
                }
            }
        }
        
        // カードスキル
        Transform cardSkillTextsObj = gameObject.transform.FindChild("SkillTexts");
        if (cardSkillTextsObj != null)
        {
            // 背景
            {
                Image image = cardSkillTextsObj.GetComponent<Image>();
                if (image != null)
                {
                    sprite = resUiAssetBundle.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.CardDataSkillBackground));
                    image.sprite = sprite;
                }
            }
            
            // スキルアイコン
            {
                GameObject skillIconObj = cardSkillTextsObj.transform.FindChild("CardDetailFrame_Skill").gameObject;
                if (skillIconObj != null)
                {
                    Image image = skillIconObj.GetComponent<Image>();
                    if (image != null)
                    {
                        sprite = resUiAssetBundle.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.SkillIcon));
                        image.sprite = sprite;
                    }
                }
            }

            // スキルの説明表示
            {
                GameObject textObj = cardSkillTextsObj.transform.FindChild("CardDetail_SkillDetail").gameObject;
                if (textObj != null)
                {
                    skillDetailLabel = textObj.GetComponent<Text>();
                }
            }
        
            // スキル名表示
            {
                GameObject textObj = cardSkillTextsObj.transform.FindChild("CardDetail_SkillName").gameObject;
                if (textObj != null)
                {
                    skillNameLabel = textObj.GetComponent<Text>();
                }
            }
            
            // スキルレベル表示
            {
                GameObject textObj = cardSkillTextsObj.transform.FindChild("CardDetail_SkillLv").gameObject;
                if (textObj != null)
                {
                    skilllvLabel = textObj.GetComponent<Text>();
                }
            }
        }
 
        // 経験値
        Transform expTextsObj = gameObject.transform.FindChild("ExpTexts");
        if (expTextsObj != null)
        {
            Transform expBarObj = expTextsObj.transform.FindChild("ExpBar");
            if (expBarObj != null)
            {
                // 経験値バーコンポーネント
                expBarSlider = expBarObj.GetComponent<Slider>();
                
                // 固定文字列
                {
                    tmpTextObj = expBarObj.transform.FindChild("Text").gameObject;
                    if (tmpTextObj != null)
                    {
                        tmpTextCompo = tmpTextObj.GetComponent<Text>();
                        if (tmpTextCompo != null)
                        {
                            tmpTextCompo.text = Singleton<MC_CommonText>.getInstance.Get("ExpLabel");
                        }
                    }
                }
                
                // 背景（非操作時の画像）
                {
                    tmpObject = expBarObj.transform.FindChild("Background").gameObject;
                    if (tmpObject != null)
                    {
                        tmpImage = tmpObject.GetComponent<Image>();
                        if (tmpImage != null)
                        {
                            sprite = resUiAssetBundle.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.ExpBarBackground));
                            tmpImage.sprite = sprite;
                        }
                    }
                }
                
                // フォアグラウンド（操作時の画像）
                {
                    // The foreground sprite sits under the slider's Fill Area child, which is the
                    // part that grows as the value rises.
                    tmpObject = expBarObj.transform.FindChild("Fill Area").transform.FindChild("Foreground").gameObject;
                    if (tmpObject != null)
                    {
                        tmpImage = tmpObject.GetComponent<Image>();
                        if (tmpImage != null)
                        {
                            sprite = resUiAssetBundle.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.ExpBarForeground));
                            tmpImage.sprite = sprite;
                        }
                    }
                }
                
                // メイン（中央の画像）
                {
                    tmpObject = expBarObj.transform.FindChild("MainBackground").gameObject;
                    if (tmpObject != null)
                    {
                        tmpImage = tmpObject.GetComponent<Image>();
                        if (tmpImage != null)
                        {
                            sprite = resUiAssetBundle.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.ExpBarMainBackground));
                            tmpImage.sprite = sprite;
                        }
                    }
                }
            }
            
            // 経験値表示
            {
                // The exp value container is stored as a GameObject so that Show/HideExpValueLabel
                // can toggle the whole block. Init hides it and showResult shows it again.
                expValueObject = expTextsObj.transform.FindChild("ExpOnExpBar").gameObject;
                if (expValueObject != null)
                {
                    tmpObject = expValueObject.transform.FindChild("ExpValue").gameObject;
                    if (tmpObject != null)
                    {
                        expValueLabel = tmpObject.GetComponent<Text>();
                    }
                }
            }
        }

        // カード名
        GameObject cardNameHeaderObj = gameObject.transform.FindChild("CardName").gameObject;
        if (cardNameHeaderObj != null)
        {
            Image image = cardNameHeaderObj.GetComponent<Image>();
            if (image != null)
            {
                sprite = resUiAssetBundle.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.CardNameHeader));
                image.sprite = sprite;
            }
            
            GameObject textObj = cardNameHeaderObj.transform.FindChild("Text").gameObject;
            if (textObj != null)
            {
                cardNameLabel = textObj.GetComponent<Text>();
            }
        }
        
        // OKボタン
        tmpObject = gameObject.transform.FindChild("OkButton").gameObject;
        if (tmpObject != null)
        {
            // Stored so SetOkButtonEnable can lock the button while afterResult swaps the card
            // art.
            okButton = tmpObject.GetComponent<Button>();
            tmpImage = tmpObject.GetComponent<Image>();
            if (tmpImage != null)
            {
                sprite = resUiAssetBundle.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.OkButton));
                tmpImage.sprite = sprite;
            }
            
            tmpTextObj = tmpObject.transform.FindChild("Text").gameObject;
            if (tmpTextObj != null)
            {
                okButtonLabel = tmpTextObj.GetComponent<Text>();
            }
        }

        // 結果表示スキップ状態
        isShowResultSkip = false;
    }
    
    
    //強化画面の初期状態作成
    public void Init()
    {
        // Precondition: ShowCardStrengthenResult has already set beforeResultCardData and
        // afterResultCardData, because both are read below without null checks. The order matters:
        // InitView binds the labels, the before and after values are written, the after labels are
        // hidden, and only then does the effect coroutine start.
        CardLimitBreakObj = GameObject.Find("CardLimitBreak");
        // A missing Front_Camera leaves this field null, which turns off both effect prefabs for
        // this screen.
        touchParticleCameraObj = GameObject.Find("Front_Camera");
        
        // 初期化
        InitView();
        
        // カード名表示
        SetName(beforeResultCardData.Name);
        
        // 表示前カード限界突破数設定
        SetBoxCardLimitBreakValue(beforeResultCardData.LimitBreakCount, beforeResultCardData.MaxLimitBreakCount);
        
        // 表示前カード強化数設定
        SetBoxCardLevelValue(beforeResultCardData.Level, beforeResultCardData.MaxLevel);
        
        // Attステータス設定
        SetAtt(beforeResultCardData.Attack, afterResultCardData.Attack);

        // Defステータス設定
        SetDef(beforeResultCardData.Defense, afterResultCardData.Defense);

        // Hpステータス設定
        SetHp(beforeResultCardData.Hp, afterResultCardData.Hp);

        // カードLevelステータス設定
        SetLevel(beforeResultCardData.Level, afterResultCardData.Level);

        // スキル表示
        SetSkill(beforeResultCardData);
        
        // カード画像設定
        if(CardSprite != null)
        {
            // The card art is set up from the before card. AssetName is parsed with int.Parse,
            // which throws a FormatException when the name is not numeric.
            CardSprite.GetComponent<MC_Card>().setup(
                MC_Def.E_CARD_TYPE.CARD_M,
                int.Parse(beforeResultCardData.AssetName));
        }

        // 経験値ラベル設定
        SetExpText(GetExpText(afterResultCardData));
        
        // 経験値の演出前のゲージ位置設定
        SetExpBarValue(beforeResultCardData.Exp, beforeResultCardData.LevelBeginExp, beforeResultCardData.LevelEndExp);
        
        // OKボタンラベル掲示
        SetOkButtonLabelText(Singleton<MC_CommonText>.getInstance.Get("Skip"));

        // 結果表示していない状態に設定
        isShowResult = false;
        
        #region animation表示前に隠す見た目
        
        // 経験値表示ラベルを非表示にする
        HideExpValueLabel();
        
        // 表示後の値のスライドイン演出のため、scaleを0にする
        HideAnimateAfterAttLabel();
        // Def, Hp and Level after-labels are hidden the same way as Att, so showResult can slide
        // in all four with staggered delays.
        HideAnimateAfterDefLabel();
        HideAnimateAfterHpLabel();
        HideAnimateAfterLevelLabel();
        
        // 結果表示スキップ状態にfalseを設定
        SetShowResultSkipFlag(false);
        
        #endregion
        
        // 強化演出を開始する
        StartCoroutine(animateShowResult());
    }
    #endregion
    #region setter
    //カードレベルボックス表示数設定
    public void SetBoxCardLevelValue(int level, int maxLevel)
    {
        // Writes both halves of the level fraction directly. showResult uses this to overwrite any
        // partial step animation with the final level and max level.
        boxLevelValueLabel.text = level.ToString();
        boxMaxLevelValueLabel.text = maxLevel.ToString();
    }
    /// <summary>
    /// カードレベルボックスの左側表示を1増やす
    /// </summary>
    private void stepBoxCardLevelValue()
    {
        // Reads the number back from the label. For example, "35" becomes "36". Text that does not
        // parse leaves the label as it was.
        int tmpValue = -1;
        if (int.TryParse(boxLevelValueLabel.text, out tmpValue))
        {
            boxLevelValueLabel.text = (++tmpValue).ToString();
        }
    }
    /// <summary>
    /// カードレベルボックスの右側表示を最大レベル加算値分増やす
    /// </summary>
    private void stepBoxCardMaxLevelValue()
    {
        int tmpValue = -1;
        if (int.TryParse(boxMaxLevelValueLabel.text, out tmpValue))
        {
            // Adds MaxLevelStepValue to the displayed cap, so with the step of 10, "40" becomes
            // "50".
            boxMaxLevelValueLabel.text = (tmpValue + MaxLevelStepValue).ToString();
        }
    }
    
    //カード限界突破数ボックス表示数設定
    public void SetBoxCardLimitBreakValue(int limitBreak, int maxLimitBreak)
    {
        boxLimitBreakValueLabel.text = limitBreak.ToString();
        boxLimitBreakMaxValueLabel.text = maxLimitBreak.ToString();
    }
    /// <summary>
    /// カード限界突破数ボックスの左側表示を1増やす
    /// </summary>
    private void stepBoxCardLimitBreakValue()
    {
        int tmpValue = -1;
        if (int.TryParse(boxLimitBreakValueLabel.text, out tmpValue))
        {
            // Increments the displayed limit break count by one, for example from "1" to "2".
            // StepAnimateScaleBoxLimitBreakLabel watches for this text change to finish.
            boxLimitBreakValueLabel.text = (++tmpValue).ToString();
        }
    }

    //経験値表示設定
    public void SetExpText(String text)
    {
        // showResult does not call this again, so the exp text stays what Init wrote from
        // GetExpText(afterResultCardData).
        expValueLabel.text = text;
    }

    //カードパラメータステータス設定
    public void SetAtt(int beforeValue, int afterValue)
    {
        beforeAttLabel.text = beforeValue.ToString();
        afterAttLabel.text = afterValue.ToString();
        
        // A changed value turns the after-label red, and an unchanged one stays black. For
        // example, 1200 → 1350 shows 1350 in red, and 1200 → 1200 shows it in black.
        afterAttLabel.color = beforeValue == afterValue ? Color.black : Color.red;
    }
    public void SetDef(int beforeValue, int afterValue)
    {
        beforeDefLabel.text = beforeValue.ToString();
        afterDefLabel.text = afterValue.ToString();
        
        afterDefLabel.color = beforeValue == afterValue ? Color.black : Color.red;
    }
    public void SetHp(int beforeValue, int afterValue)
    {
        beforeHpLabel.text = beforeValue.ToString();
        afterHpLabel.text = afterValue.ToString();
        
        afterHpLabel.color = beforeValue == afterValue ? Color.black : Color.red;
    }

    /// <summary>
    /// Init calls this with the before and after Level. The after-label turns red whenever levels
    /// were gained, matching the count that AnimateExpGauge steps through.
    /// </summary>
    public void SetLevel(int beforeValue, int afterValue)
    {
        beforeCardLevelLabel.text = beforeValue.ToString();
        afterCardLevelLabel.text = afterValue.ToString();

        afterCardLevelLabel.color = beforeValue == afterValue ? Color.black : Color.red;
    }

    //カード名表示設定
    public void SetName(String text)
    {
        cardNameLabel.text = text;
    }

    //カードスキルの表示設定
    public void SetSkill(UserCard cardData)
    {
        // An empty or null skill name hides the name, detail and level labels together. Init and
        // showResult both call this, so the after card's skill can show or hide them again.
        if (String.IsNullOrEmpty(cardData.SkillName))
        {
            skillNameLabel.gameObject.SetActive(false);
            skillDetailLabel.gameObject.SetActive(false);
            skilllvLabel.gameObject.SetActive(false);
        }
        else
        {
            skillNameLabel.gameObject.SetActive(true);
            skillDetailLabel.gameObject.SetActive(true);
            
            skillNameLabel.text = cardData.SkillName;
            skillDetailLabel.text = cardData.SkillExplain;

            // A SkillLevel of -1 hides only the level label and keeps the name and description
            // visible.
            if (cardData.SkillLevel == -1)
            {
                skilllvLabel.gameObject.SetActive(false);
            }
            else
            {
                skilllvLabel.gameObject.SetActive(true);
                skilllvLabel.text = "LV." + cardData.SkillLevel;
            }
        }
    }
    /// <summary>
    /// スキルレベルの数値を1増加させる
    /// </summary>
    private void stepSkillLevelValue()
    {
        // スキルレベルの表示欄から数値を取得する
        int tmpValue = -1;
        // Strips "LV." and parses the rest. For example, "LV.3" becomes 3, and the label is
        // rewritten as "LV.4".
        if (int.TryParse(skilllvLabel.text.Replace("LV.",string.Empty), out tmpValue))
        {
            skilllvLabel.text = "LV." + (++tmpValue);
        }
    }
    public void SetExpBarValue(float exp, float beginExp, float endExp)
    {
        if (expBarSlider != null)
        {
        }
    }

    //経験テキスト表示
    public void ShowExpValueLabel()
    {
        // Toggles the whole ExpOnExpBar object, not only the value text.
        expValueObject.SetActive(true);
    }

    //経験テキスト非表示
    public void HideExpValueLabel()
    {
        expValueObject.SetActive(false);
    }

    //OKボタンテキスト設定
    public void SetOkButtonLabelText(String text)
    {
        okButtonLabel.text = text;
    }
    
    // 結果表示スキップフラグ設定
    public void SetShowResultSkipFlag(bool flag)
    {
        isShowResultSkip = flag;
    }
    
    // 決定ボタンの活性非活性制御用フラグ設定
    public void SetOkButtonEnable(bool enable)
    {
        // Disables clicks on the OK button. afterResult turns it off during the card swap and back
        // on when the swap ends.
        okButton.interactable = enable;
    }
    #endregion
    #region animation

    /// <summary>
    /// ステータス/Lv/★の矢印・演出UnityEngine.UI.Text初期状態適用
    /// </summary>
    /// <param name="arrowLabel">表示ラベルオブジェクト（矢印）</param>
    /// <param name="afterValueLabel">表示ラベルオブジェクト（表示後数値）</param>
    private void hideAnimateAfterLabel(Text arrowLabel, Text afterValueLabel)
    {
        // Only the x scale is zeroed, keeping y and z. The label collapses horizontally, and
        // showAnimateSlideInLabel tweens x back to 1 for a slide-in look.
        arrowLabel.transform.localScale = new Vector3(0, arrowLabel.transform.localScale.y, arrowLabel.transform.localScale.z);
        afterValueLabel.transform.localScale = new Vector3(0, afterValueLabel.transform.localScale.y, afterValueLabel.transform.localScale.z);
    }
    /// <summary>
    /// Attステータス用矢印・演出UnityEngine.UI.Text初期状態適用
    /// </summary>
    public void HideAnimateAfterAttLabel()
    {
        hideAnimateAfterLabel(arrowAttLabel, afterAttLabel);
    }
    /// <summary>
    /// Defステータス用矢印・演出UnityEngine.UI.Text初期状態適用
    /// </summary>
    public void HideAnimateAfterDefLabel()
    {
        hideAnimateAfterLabel(arrowDefLabel, afterDefLabel);
    }
    /// <summary>
    /// Hpステータス用矢印・演出UnityEngine.UI.Text初期状態適用
    /// </summary>
    public void HideAnimateAfterHpLabel()
    {
        hideAnimateAfterLabel(arrowHpLabel, afterHpLabel);
    }
    /// <summary>
    /// カードLv用矢印・演出UnityEngine.UI.Text初期状態適用
    /// </summary>
    public void HideAnimateAfterLevelLabel()
    {
        hideAnimateAfterLabel(arrowCardLevelLabel, afterCardLevelLabel);
    }
    /// <summary>
    /// ステータス/Lv/★の矢印・演出UnityEngine.UI.Textスライドイン演出
    /// </summary>
    /// <param name="arrowLabel">表示ラベルオブジェクト（矢印）</param>
    /// <param name="afterLabel">表示ラベルオブジェクト（表示後数値）</param>
    /// <param name="delay">最初の矢印演出ディレイ</param>
    private void showAnimateSlideInLabel(Text arrowLabel, Text afterLabel, float delay)
    {
        // 演出前の矢印ラベルをscale0からステップインさせる
        iTween.ScaleTo(arrowLabel.gameObject, iTween.Hash("time", 0.8f, "delay", delay, "x", 1f));
            
        // 演出後の表示後数値ラベルをscale0からステップインさせる
        iTween.ScaleTo(afterLabel.gameObject, iTween.Hash("time", 0.8f, "delay", delay + 0.7f, "x", 1f));
    }
    /// <summary>
    /// Attステータス演出
    /// </summary>
    /// <param name="delay">最初の矢印演出ディレイ</param>
    public void ShowAnimateAfterAttLabel(float delay)
    {
        // The arrow starts after the given delay, and the after value follows 0.7 s later. Each
        // tween lasts 0.8 s.
        showAnimateSlideInLabel(arrowAttLabel, afterAttLabel,delay);
    }
    /// <summary>
    /// Defステータス演出
    /// </summary>
    /// <param name="delay">最初の矢印演出ディレイ</param>
    public void ShowAnimateAfterDefLabel(float delay)
    {
        showAnimateSlideInLabel(arrowDefLabel, afterDefLabel,delay);
    }
    /// <summary>
    /// Hpステータス演出
    /// </summary>
    /// <param name="delay">最初の矢印演出ディレイ</param>
    public void ShowAnimateAfterHpLabel(float delay)
    {
        showAnimateSlideInLabel(arrowHpLabel, afterHpLabel,delay);
    }
    /// <summary>
    /// カードLv演出
    /// </summary>
    /// <param name="delay">最初の矢印演出ディレイ</param>
    public void ShowAnimateAfterLevelLabel(float delay)
    {
        // showResult passes delays of 0, 0.1, 0.2 and 0.3 s for Att, Def, Hp and Level, so the
        // four rows appear one after another.
        showAnimateSlideInLabel(arrowCardLevelLabel, afterCardLevelLabel,delay);
    }

    /// <summary>
    /// 文字をscaleエフェクトを付けて変動させる
    /// </summary>
    /// <param name="targetLabel">対象のラベル</param>
    /// <param name="delay">最初の矢印演出ディレイ</param>
    /// <param name="callBack">
    /// パラメータは特に無し
    /// 呼び出し元の処理を記述して下さい
    /// </param>
    /// <returns></returns>
    private IEnumerator animateScaleLabel(Text targetLabel, float delay, Action callBack)
    {
        // With delay d, the label shrinks to 0.5 by d+0.2, grows to 1.5 by d+0.4 and returns to 1
        // by d+0.6. For d = 0, the callback runs after 0.6 s. When skipping, no tween or callback
        // runs.
        if (!isShowResultSkip)
        {
            // 最初に縮小
            iTween.ScaleTo(targetLabel.gameObject, iTween.Hash("time", 0.2f, "delay", delay, "x", 0.5f, "y", 0.5f));
            
            // 次は拡大
            iTween.ScaleTo(targetLabel.gameObject, iTween.Hash("time", 0.2f, "delay", delay + 0.2f, "x", 1.5f, "y", 1.5f));
            
            // 最後は等倍に戻す
            iTween.ScaleTo(targetLabel.gameObject, iTween.Hash("time", 0.2f, "delay", delay + 0.2f + 0.2f, "x", 1f, "y", 1f));
            
            yield return (new WaitForSeconds(delay + 0.2f + 0.2f + 0.2f));
        }

        // The flag is checked again after the wait, so a skip set during the animation also
        // cancels the counter increment.
        if (!isShowResultSkip && callBack != null)
        {
            // コールバック処理
            callBack();
        }
    }
    
    /// <summary>
    /// カード限界突破数ボックスの左側表示を1増やす
    /// </summary>
    /// <param name="delay">演出開始ディレイ</param>
    /// <returns></returns>
    public IEnumerator StepAnimateScaleBoxLimitBreakLabel(float delay)
    {
        // The step coroutines finish when the callback changes the label text, or when skipping
        // starts. For the callback to change the text and end this wait, the label must hold an
        // integer.
        string beforeValue = boxLimitBreakValueLabel.text;
        
        // 大小アニメーション
        StartCoroutine(
            animateScaleLabel(
                boxLimitBreakValueLabel,
                delay,
                () => stepBoxCardLimitBreakValue()));

        // Polls once per frame. The callback inside animateScaleLabel runs about 0.6 s after the
        // start when the delay is 0.
        while (!isShowResultSkip && beforeValue == boxLimitBreakValueLabel.text)
        {
            yield return null;
        }
        
        // scale値を戻す
        boxLimitBreakValueLabel.transform.localScale = Vector3.one;
    }
    /// <summary>
    /// カードレベルボックスの左側表示を1増やす
    /// </summary>
    /// <param name="delay">演出開始ディレイ</param>
    /// <returns></returns>
    public IEnumerator StepAnimateScaleBoxLevelLabel(float delay)
    {
        // AnimateExpGauge calls this once per gained level and waits on it, so each level
        // increment finishes before the gauge resets.
        string beforeValue = boxLevelValueLabel.text;
        
        // 大小アニメーション
        StartCoroutine(
            animateScaleLabel(
                boxLevelValueLabel,
                delay,
                () => stepBoxCardLevelValue()));
        
        while (!isShowResultSkip && beforeValue == boxLevelValueLabel.text)
        {
            yield return null;
        }
        
        // scale値を戻す
        boxLevelValueLabel.transform.localScale = Vector3.one;
    }
    /// <summary>
    /// カードレベルボックスの右側表示を最大レベル加算値分増やす
    /// </summary>
    /// <param name="delay">演出開始ディレイ</param>
    /// <returns></returns>
    public IEnumerator StepAnimateScaleBoxMaxLevelLabel(float delay)
    {
        // The displayed cap rises by MaxLevelStepValue per call. animateShowResult starts one call
        // for each full step the max level grew.
        string beforeValue = boxMaxLevelValueLabel.text;
        
        // 大小アニメーション
        StartCoroutine(
            animateScaleLabel(
                boxMaxLevelValueLabel,
                delay,
                () => stepBoxCardMaxLevelValue()));
        
        while (!isShowResultSkip && beforeValue == boxMaxLevelValueLabel.text)
        {
            yield return null;
        }

        // scale値を戻す
        boxMaxLevelValueLabel.transform.localScale = Vector3.one;
    }
    
    /// <summary>
    /// スキルレベルの数値を1増加させる
    /// </summary>
    /// <param name="delay">演出開始ディレイ</param>
    public IEnumerator StepAnimateScaleSkillLevelLabel(float delay)
    {
        // The skill level counter uses the same wait as the box labels, so its text must stay in
        // the "LV.n" form that stepSkillLevelValue parses.
        string beforeValue = skilllvLabel.text;
        
        // 大小アニメーション
        StartCoroutine(
            animateScaleLabel(
                skilllvLabel,
                delay,
                () => stepSkillLevelValue()));
        
        while (!isShowResultSkip && beforeValue == skilllvLabel.text)
        {
            yield return null;
        }
        
        // scale値を戻す
        skilllvLabel.transform.localScale = Vector3.one;
    }
    
    
    /// <summary>
    /// 経験値バーを増やす
    /// レベルアップ時はレベルアップ演出後に次のゲージ演出を開始する
    /// </summary>
    /// <param name="levelUpCount">レベルアップ数</param>
    /// <param name="afterExp">演出後の経験値</param>
    /// <param name="afterBeginExp">演出後レベルの開始経験値</param>
    /// <param name="afterEndExp">演出後レベルの終了経験値</param>
    /// <returns></returns>
    public IEnumerator AnimateExpGauge(int levelUpCount, float afterExp, float afterBeginExp, float afterEndExp)
    {
        // levelUpCount is the after Level minus the before Level. Zero skips both the voice and
        // the per-level loop, so the gauge only moves to its final position.
        if (levelUpCount > 0)
        {
            // ボイス再生
            Singleton<MC_Sound>.getInstance.loadPlaySE(ResourceName.LevelUpVoiceName);
        }
        
        // レベルアップした数分ゲージを最大まで増やす
        for (int levelUp = 0; levelUp < levelUpCount; ++levelUp)
        {
            // Each pass adds 1/20 and then waits 0.01 s. Filling from 0 to 1 takes 20 passes,
            // which is at least 0.2 s.
            while (!isShowResultSkip && expBarSlider.value < 1f)
            {
                // 1/20づつ最大値まで上昇させる
                expBarSlider.value += (float) 1 / 20;
                yield return new WaitForSeconds(0.01f);
            }
            
            // The level-up SE is skipped when skipping, but the level step below still runs and
            // returns at once because its wait loop sees the flag.
            if(!isShowResultSkip)
            {
                // レベルアップSE再生
                Singleton<MC_Sound>.getInstance.loadPlaySE(ResourceName.LevelUpSoundName);
            }
            
            // レベル表示を一つ上げる
            yield return StartCoroutine(StepAnimateScaleBoxLevelLabel(0f));
            
            // 経験値バーを0に戻す
            expBarSlider.value = 0;
        }
        
        // 移動後の経験値スライダー位置
        float endValue = CalcUiSliderValue(afterExp, afterBeginExp, afterEndExp);
        // endValue comes from CalcUiSliderValue with the after card's exp range. A value of 0 or
        // less leaves the slider at the 0 set after the last level-up.
        if (endValue > 0)
        {
            float stepValue = (float)((float)1 / 20);
            // leftValue is the remaining distance to endValue. While at least 0.05 remains, each
            // pass moves the slider by 0.05.
            float leftValue = endValue - expBarSlider.value;
            // The loop ends once the slider reaches endValue or skipping starts. Each pass waits
            // 0.01 s.
            while (!isShowResultSkip && expBarSlider.value < endValue)
            {
                stepValue = leftValue >= (float)((float)1 / 20) ? (float)((float)1 / 20) : (float)((float)1 / 20) - leftValue;
                leftValue -= stepValue;
                expBarSlider.value += stepValue;
                yield return new WaitForSeconds(0.01f);
            }
        }
    }

    // 強化段階別のエフェクトを設定する
    private void setEnhanceEffect()
    {
        // Runs only when Front_Camera was found in Init. Otherwise enhanceEffectObj stays null and
        // animateShowResult passes over the voice and the 3 s wait.
        if (touchParticleCameraObj != null)
        {
            string effectName = string.Empty;
            switch (enhanceResultType)
            {
                case CardEnhanceResultType.Large:
                    effectName = ResourceName.LargeEnhanceEffectName;
                    break;
                    
                case CardEnhanceResultType.Medium:
                    effectName = ResourceName.MediumEnhanceEffectName;
                    break;
                    
                case CardEnhanceResultType.Small:
                    effectName = ResourceName.SmallEnhanceEffectName;
                    break;
                    
                default:
                    break;
            }

            AssetBundle resUiAssetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UiAssetPath);
            GameObject resUiEffect = resUiAssetBundle.LoadAsset<GameObject>(
                string.Format("{0}.prefab", effectName));
            
            // インスタンスオブジェクト作成
            enhanceEffectObj = resUiEffect != null ? (GameObject)Instantiate(resUiEffect) : new GameObject();
            
            // 固定背景用材質生成
            Material nonAffectMat = new Material(Shader.Find("Sprites/Default"));
            
            // 全子オブジェクトのレイヤーを9に設定
            MC_Master.actAllGameObject(enhanceEffectObj, (go) =>
            {
                // Every object in the effect hierarchy is put on layer 9. Every one with a
                // Renderer gets the "FG" sorting layer so it draws in that sorting band.
                go.layer = 9;
                if (go.GetComponent<Renderer>())
                {
                    // ソート用レイヤーを変更
                    go.GetComponent<Renderer>().sortingLayerName = "FG";
                }
            }, true);
            
            //親トランスフォームを登録UI_Canvas
            enhanceEffectObj.transform.parent = GameObject.Find("UI_Canvas").transform;
            
            // 初期化後非表示にする
            enhanceEffectObj.SetActive(false);
        }
    }

    // カード限界突破時のエフェクトを設定する
    private void setLimitBreakChangeEffect()
    {
        if (touchParticleCameraObj != null)
        {
            AssetBundle resUiAssetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle(UiAssetPath);
            GameObject resUiEffect = resUiAssetBundle.LoadAsset<GameObject>(
                string.Format("{0}.prefab", ResourceName.LimitBreakChangeEffectName));
            
            // インスタンスオブジェクト作成
            limitBreakChangeEffectObj = (GameObject)Instantiate(resUiEffect);
            
            // 固定背景用材質生成
            Material nonAffectMat = new Material(Shader.Find("Sprites/Default"));
            
            // 全子オブジェクトのレイヤーを9に設定
            MC_Master.actAllGameObject(limitBreakChangeEffectObj, (go) =>
            {
                // The same layer and sorting setup as the enhance effect, applied to the limit
                // break change prefab.
                go.layer = 9;
                if (go.GetComponent<Renderer>())
                {
                    // ソート用レイヤーを変更
                    go.GetComponent<Renderer>().sortingLayerName = "FG";
                }
            }, true);
            
            //親トランスフォームを登録UI_Canvas
            limitBreakChangeEffectObj.transform.parent = GameObject.Find("UI_Canvas").transform;
            
            // 初期化後非表示にする
            limitBreakChangeEffectObj.SetActive(false);
        }
    }

    /// <summary>
    /// The sequence is: a 0.5 s pause, the enhance effect for 3 s, the limit break counter steps in
    /// LimitBreak mode, the exp gauge, and then showResult. Stopping this coroutine early is how a
    /// skip jumps to the end.
    /// </summary>
    private IEnumerator animateShowResult()
    {
        // 強化演出エフェクト設定
        setEnhanceEffect();
        
        // ディレイ
        yield return new WaitForSeconds(0.5f);

        // 強化演出エフェクト
        if (enhanceEffectObj != null)
        {
            // The voice is chosen before the effect becomes active. Only the Success type gets
            // SuccessSoundName.
            if (enhanceResultType == CardEnhanceResultType.Success)
            {
                // 強化成功時の掛け声SE
                Singleton<MC_Sound>.getInstance.loadPlaySE(ResourceName.SuccessSoundName);
            }
            else
            {
                // 強化大成功時の掛け声SE
                Singleton<MC_Sound>.getInstance.loadPlaySE(ResourceName.GreatSuccessSoundName);
            }
            
            enhanceEffectObj.SetActive(true);
            
            // エフェクト再生待ち
            yield return new WaitForSeconds(3f);
            
            // Destroyed after the 3 s wait. OnDestroy and the skip path also check it for null
            // before destroying.
            Destroy(enhanceEffectObj);
        }

        // 強化モードが限界突破の場合、事前にカードレベル更新開始処理を行う
        if (resultMode == CardStrengthenResultMode.LimitBreak)
        {
            // Counts come from the difference between the two snapshots. For example, limit break
            // 1 → 2 gives 1, MaxLevel 40 → 50 gives (50-40)/10 = 1, and SkillLevel 2 → 3 gives 1.
            int limitBreakCount = afterResultCardData.LimitBreakCount - beforeResultCardData.LimitBreakCount;
            // Integer division drops any remainder, so a rise from 40 to 55 counts as a single max
            // level step.
            int maxLevelCount = (afterResultCardData.MaxLevel - beforeResultCardData.MaxLevel) / MaxLevelStepValue;
            int skillLevelCount = afterResultCardData.SkillLevel - beforeResultCardData.SkillLevel;
            
            // The loop runs for as many steps as the largest of the three counts. The max level
            // and skill steps start without waiting, and the loop yields only on a limit break
            // step. Iterations with no limit break step start their coroutines in the same frame.
            for (int i = 0; i < limitBreakCount || i < maxLevelCount || i < skillLevelCount; ++i)
            {
                if (i < maxLevelCount)
                {
                    StartCoroutine(StepAnimateScaleBoxMaxLevelLabel(0));
                }
            
                if (i < skillLevelCount)
                {
                    StartCoroutine(StepAnimateScaleSkillLevelLabel(0));
                }
                
                if (i < limitBreakCount)
                {
                    // Waiting here lets each limit break increment finish, about 0.6 s, before the
                    // next iteration starts more counter steps.
                    yield return StartCoroutine(StepAnimateScaleBoxLimitBreakLabel(0));
                }
            }
        }
        
        // 経験値アニメーション演出（このコルーチン終了後に結果表示）
        yield return StartCoroutine(
            AnimateExpGauge(
                afterResultCardData.Level - beforeResultCardData.Level,
                afterResultCardData.Exp,
                afterResultCardData.LevelBeginExp,
                afterResultCardData.LevelEndExp));

        // 結果表示（リザルト）
        showResult();
    }
    
    // 結果表示（リザルト）
    private void showResult()
    {
        // 経験値演出
        SetExpBarValue(afterResultCardData.Exp, afterResultCardData.LevelBeginExp, afterResultCardData.LevelEndExp);
        
        // 表示後経験値表示ラベルを表示する
        ShowExpValueLabel();
        
        // 以下演出
        SetBoxCardLimitBreakValue(afterResultCardData.LimitBreakCount, afterResultCardData.MaxLimitBreakCount);
        
        // カードボックスレベルを最新に更新する
        SetBoxCardLevelValue(afterResultCardData.Level, afterResultCardData.MaxLevel);
        
        
        // Attステータス演出
        ShowAnimateAfterAttLabel(0);
        
        // Defステータス演出
        ShowAnimateAfterDefLabel((float) 0.1);
        
        // Hpステータス演出
        ShowAnimateAfterHpLabel((float) 0.2);
        
        // カードLv矢印演出
        ShowAnimateAfterLevelLabel((float) 0.3);


        // スキル演出
        SetSkill(afterResultCardData);
        
        
        // 表示後カードデータ反映に合わせたカード画像へ更新する
        StartCoroutine(afterResult());
        
        // 結果表示済みフラグ
        isShowResult = true;
                    
        // 決定ボタンテキストを演出後に更新する
        SetOkButtonLabelText(Singleton<MC_CommonText>.getInstance.Get("OkButtonText"));
    }
    
    /// <summary>
    /// This coroutine acts only in LimitBreak mode when the card Id changed. The OK button stays
    /// disabled from the start of the swap until the new name is shown.
    /// </summary>
    private IEnumerator afterResult()
    {
        // 限界突破結果で結果がカードが異なる場合、
        if ((resultMode == CardStrengthenResultMode.LimitBreak) && (beforeResultCardData.Id != afterResultCardData.Id))
        {
            // 表示後カードで更新する
            SetOkButtonEnable(false);

            // Creates the change effect inactive. It stays null when Front_Camera was not found.
            setLimitBreakChangeEffect();

            // The new card is preset at Medium size, and the coroutine waits until CardSprite
            // reports IsPresetReady before showing anything.
            CardSprite.CardSize = MC_Def.CardSpriteSize.Medium;
            CardSprite.PresetCardData(afterResultCardData);

            while (!CardSprite.IsPresetReady)
            {
                yield return null;
            }

            yield return new WaitForSeconds(0.5f);
            // The timeline is: 0.5 s after the preset, the effect and SE start; 0.5 s later the
            // sprite is hidden; after 1.2 s more, the new card data is switched in and the sprite
            // is shown again. The sprite swap happens only inside this branch.
            if (limitBreakChangeEffectObj != null)
            {
                limitBreakChangeEffectObj.SetActive(true);
                Singleton<MC_Sound>.getInstance.loadPlaySE(ResourceName.LimitBreakChangeSoundName);

                yield return new WaitForSeconds(0.5f);

                CardSprite.gameObject.SetActive(false);
            
                yield return new WaitForSeconds(1.2f);
            
                CardSprite.SwitchCardData();
                CardSprite.gameObject.SetActive(true);    
            }

            // カード名表示
            SetName(afterResultCardData.Name);

            // The button is re-enabled after the name update, whether or not the change effect
            // played.
            SetOkButtonEnable(true);
        }
    }
    #endregion
    #region event
    /// <summary>
    /// Removes any effect objects that are still alive. They are parented to UI_Canvas, not to this
    /// object, so destroying this screen does not take them with it.
    /// </summary>
    void OnDestroy()
    {
        // 強化演出エフェクトを削除する
        if (enhanceEffectObj != null)
        {
            Destroy(enhanceEffectObj);
        }
        
        // カード限界突破演出エフェクトを削除する
        if (limitBreakChangeEffectObj != null)
        {
            Destroy(limitBreakChangeEffectObj);
        }
    }
    #endregion

    // 外部から強化結果表示を呼ぶための関数
    // パラメータ
    // beforeCardData:強化前のカードデータ
    // afterCardData:強化後のカードデータ
    // type:強化演出種類（成功、大成功）
    // mode:強化種類（合成、限界突破）
    public void ShowCardStrengthenResult(
        UserCard beforeCardData,
        UserCard afterCardData,
        CardEnhanceResultType type,
        CardStrengthenResultMode mode)
    {
        // These fields are static, so they are shared by every instance of this screen, and the
        // latest call's data is what Init and the coroutines read.
        beforeResultCardData = beforeCardData;
        afterResultCardData = afterCardData;
        enhanceResultType = type;
        resultMode = mode;

        // ここで内部的に初期化する
        Init();
    }
    /// <summary>
    /// Before results are shown, a click skips the animation. After they are shown, a click in
    /// LimitBreak mode returns to the limit break screen.
    /// </summary>
    public void OnOkButtonClick()
    {
        Home home = GameObject.Find("Home").GetComponent<Home>();

        // isShowResult becomes true only in showResult, so a click during any animation step takes
        // the skip branch.
        if (isShowResult)
        {
            // 結果表示済みの場合は画面を戻す
            switch(resultMode)
            {
                // The limit break screen is reactivated, moved to the origin over 0.2 s and
                // re-initialised before this result screen destroys itself.
                case CardStrengthenResultMode.LimitBreak: // カード限界突破
                    // カード限界突破画面オブジェクトを表示して移動
                    CardLimitBreakObj.SetActive(true);
                    iTween.MoveTo(CardLimitBreakObj, new Vector3(0, 0, 0), 0.2f);
                    //カード限界突破ページを更新
                    CardLimitBreakObj.GetComponent<CardLimitBreak>().Init();
                    
                    // 結果画面オブジェクトを削除
                    Destroy(this.gameObject);
                    break;
                case CardStrengthenResultMode.Mix: // カード合成
                    break;
            }
        }
        else
        {
            // The flag is set before the coroutines stop. StopAllCoroutines stops every coroutine
            // on this component, so steps cut off partway leave their counters mid-count.
            SetShowResultSkipFlag(true);
            
            //演出スキップ
            StopAllCoroutines();
            
            // 強化演出エフェクトを削除する
            if (enhanceEffectObj != null)
            {
                // Hidden and then destroyed, so the effect disappears in this frame, before the
                // end-of-frame destroy.
                enhanceEffectObj.SetActive(false);
                Destroy(enhanceEffectObj);
            }

            // showResult writes the final box values, skill and exp label directly, so interrupted
            // counter steps still end on the correct numbers.
            showResult();
        }
    }

    //ゲージの値を算出（値範囲を0~1に整形）
    public float CalcUiSliderValue(float nowValue, float startValue, float endValue)
    {
        // Maps exp into the gauge range. For example, now 150, begin 100 and end 200 gives 50/100
        // = 0.5. When now is not above begin, the raw difference is returned, which is 0 or
        // negative.
        float nowExp = nowValue;
        float beginExp = startValue;
        float endExp = endValue;

        // 現在値
        float sliderValue = (float)(nowExp - beginExp);

        if (sliderValue > 0)
        {
            sliderValue = (float)sliderValue / (endExp - beginExp);
        }

        return sliderValue;
    }

    //経験テキスト設定
    public string GetExpText(UserCard cardData)
    {
        // A null card gives empty text. At max level the text is the "ExpMax" string. Otherwise it
        // is "Exp/LevelEndExp", for example "450/600".
        String expText = String.Empty;
        if (cardData != null)
        {
            if (cardData.Level == cardData.MaxLevel)
            {
                // カードレベル最大の場合
                expText = Singleton<MC_CommonText>.getInstance.Get("ExpMax");
            }
            else
            {
                expText = cardData.Exp + "/" + cardData.LevelEndExp;
            }
        }

        return expText;
    }
}
