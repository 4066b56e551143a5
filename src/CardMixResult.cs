/*
 * Shows the before-and-after result of enhancing a card and animates the change. A caller passes
 * two card snapshots, a result type and a mode to ShowCardMixResult, which stores them in static
 * fields and runs Init. Init binds the labels through InitView, fills in the "before" values,
 * hides the "after" values and starts the animateShowResult coroutine. That coroutine plays the
 * enhance effect and animates the EXP gauge and level steps, then calls showResult, which reveals
 * the new values and may swap the card art in afterResult. Until showResult has run, the OK button
 * acts as Skip: it sets isShowResultSkip, which the animation loops poll, stops the coroutines and
 * jumps straight to showResult.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

/// <summary>
/// カード強化結果表示画面
/// </summary>
public class CardMixResult : PageBase {
    /// <summary>
    /// リソース名
    /// </summary>
    private struct ResourceName {
        /// <summary>
        /// Asset names inside the uiparts bundle. InitView loads the image entries with ".png"
        /// appended, and the effect setup loads the prefab entries with ".prefab" appended.
        /// </summary>
        public const string Background = "_UI_Background";                          // バックグラウンド
        public const string CardNameHeader = "_UI_Title_Background";                // カード名ヘッダー
        public const string CardLevelBox = "_UI_LevelBox";                           // カードレベル箱
        public const string ExpBarMainBackground = "Card_Detail_Gauge_EXP";          // 経験値ゲージ背景
        public const string ExpBarBackground = "Card_Detail_Gauge_EXP_Background";   // 経験値ゲージ
        public const string ExpBarForeground = "Card_Detail_Gauge_EXP_Foreground";   // 経験値ゲージ額縁
        public const string CardDataBackground = "Player_Detail_Background";         // カードステータス欄背景
        public const string CardDataStatusBackground = "Card_Detail_Background_Cost";// カードステータス欄背景（個別項目）
        public const string CardDataSkillBackground = "Card_Detail_Background_Text"; // カードスキル説明欄背景
        public const string SkillIcon = "Card_Detail_Text_Skill";                    // スキルアイコン
        public const string OkButton = "_UI_Dialog_Button_OK";                       // ボタン
        /// <summary>
        /// The voice and sound entries are passed to MC_Sound.loadPlaySE as they are. The two
        /// LimitBreak_Change entries share one name: one is loaded as a prefab and the other is
        /// played as a sound effect.
        /// </summary>
        public const string LevelUpVoiceName = "miku_voice_008";                     // レベルアップ時ボイス
        public const string LevelUpSoundName = "CardMix_LevelUp";                    // レベルアップ時サウンド
        public const string SmallEnhanceEffectName = "Effect_Enhance_S";             // ミニ強化エフェクト
        public const string MediumEnhanceEffectName = "Effect_Enhance_M";            // 中強化エフェクト
        public const string LargeEnhanceEffectName = "Effect_Enhance_L";             // 大強化エフェクト
        public const string LimitBreakChangeEffectName = "LimitBreak_Change";        // 限界突破エフェクト
        public const string LimitBreakChangeSoundName = "LimitBreak_Change";         // 限界突破課演出サウンド
        public const string SuccessSoundName = "miku_voice_005";                     // 通常強化時音声
        public const string GreatSuccessSoundName = "miku_voice_004";                // 大強化時音声
    }

    /// <summary>
    /// アセットバンドルパス
    /// </summary>
    private const string UiAssetPath = "uiparts";

    /// <summary>
    /// カード強化合成レベルステップ数
    /// </summary>
    public const int MaxLevelStepValue = 10;

    #region GameObject

    /// <summary>
    /// カード強化合成のゲームオブジェクト
    /// </summary>
    public GameObject CardMixObj;

    /// <summary>
    /// カード画像
    /// </summary>
    public CardSprite CardSprite;

    #endregion

    /// <summary>
    /// カードリスト管理クラス
    /// </summary>
    MC_CardList mCardList;

    /// <summary>
    /// カードオブジェクト
    /// </summary>
    private static UserCard afterResultCardData;                     // 結果表示後のカード
    /// <summary>
    /// These are static, so ShowCardMixResult can store them before Init reads them. Init
    /// dereferences both cards right away, so both must be set before Init runs.
    /// </summary>
    private static UserCard beforeResultCardData = null;             // 結果表示前のカード
    /// <summary>
    /// Chooses the enhance effect prefab in setEnhanceEffect and which voice animateShowResult
    /// plays.
    /// </summary>
    private static CardEnhanceResultType enhanceResultType;          // 強化結果タイプ
    /// <summary>
    /// Only CardStrengthenResultMode.AfterMix triggers the card swap in afterResult and the return
    /// to the CardMix screen in OnOkButtonClick.
    /// </summary>
    private static CardStrengthenResultMode resultMode;              // カード強化結果モード

    /// <summary>
    /// 結果表示フラグ
    /// </summary>
    private bool isShowResult;

    /// <summary>
    /// 演出オブジェクト
    /// </summary>
    private GameObject enhanceEffectObj;                             // 強化演出Obj
    /// <summary>
    /// Each effect object is parented under UI_Canvas rather than this page, so OnDestroy destroys
    /// it explicitly if it is still alive.
    /// </summary>
    private GameObject limitBreakChangeEffectObj;                    // 限界突破演出Obj

    /// <summary>
    /// カメラObj
    /// </summary>
    private GameObject touchParticleCameraObj;

    /// <summary>
    /// UIテキスト
    /// </summary>
    private Text beforeAttLabel;                                     // 攻撃力（前）
    /// <summary>
    /// The before labels hold the old stats and stay visible throughout.
    /// </summary>
    private Text beforeDefLabel;                                     // 防御力（前）
    private Text beforeHpLabel;                                      // 体力（前）
    private Text beforeCardLevelLabel;                               // カードレベル（前）
    /// <summary>
    /// The arrow labels are hidden by scaling them to zero width, not by clearing their text, so
    /// the "→" set in InitView is kept.
    /// </summary>
    private Text arrowAttLabel;                                      // 矢印（攻撃力）
    private Text arrowDefLabel;                                      // 矢印（防御力）
    private Text arrowHpLabel;                                       // 矢印（体力）
    private Text arrowCardLevelLabel;                                // 矢印（カードレベル）
    /// <summary>
    /// Init writes the after labels but hides them at zero width. showResult slides them in with
    /// iTween.
    /// </summary>
    private Text afterAttLabel;                                      // 攻撃力（後）
    private Text afterDefLabel;                                      // 防御力（後）
    private Text afterHpLabel;                                       // 体力（後）
    private Text afterCardLevelLabel;                                // カードレベル（強化回数）
    /// <summary>
    /// The text of the box labels is also the counter for the step methods: they parse the shown
    /// number, add to it and write it back.
    /// </summary>
    private Text boxLevelValueLabel;                                 // 必要レベルValue
    private Text boxMaxLevelValueLabel;                              // 最大レベルValue
    private Text boxMixValueLabel;                                   // 合成回数Value
    private Text boxMixMaxValueLabel;                                // 合成回数最大値
    private Text skillDetailLabel;                                   // スキル説明テキスト
    private Text skillNameLabel;                                     // スキル名イテキスト
    private Text skilllvLabel;                                       // スキルレベルテキスト
    /// <summary>
    /// This child text sits inside expValueObject. Hiding or showing that parent controls it.
    /// </summary>
    private Text expValueLabel;                                      // 経験値テキスト（ゲージ上）
    /// <summary>
    /// Filled from 0 to 1 once per gained level by AnimateExpGauge, then moved to the fraction of
    /// the final level.
    /// </summary>
    private Slider expBarSlider;                                     // 経験値ゲージ
    private Text cardNameLabel;                                      // カード名
    /// <summary>
    /// The whole ExpOnExpBar node. HideExpValueLabel and ShowExpValueLabel toggle it, so it must be
    /// assigned before Init calls HideExpValueLabel.
    /// </summary>
    private GameObject expValueObject;
    private Text okButtonLabel;                                      // OKボタン

    /// <summary>
    /// ボタン
    /// </summary>
    private Button okButton;

    /// <summary>
    /// 結果表示スキップフラグ
    /// </summary>
    private bool isShowResultSkip;

    /// <summary>
    /// 起動時
    /// </summary>
    void Start() {
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    void Update() {
    }

    /// <summary>
    /// 画面コンポーネント初期化
    /// </summary>
    public void InitView() {
        // ベースオブジェクト
        var uiAssetBdl = Singleton<AssetBundleMng>.getInstance.getAssetBundle(CardMixResult.UiAssetPath);
        // One sprite variable is reused by every block below. A block that assigns it without
        // loading keeps whatever was loaded most recently.
        Sprite sprite = null;

        #region 背景
        // FindChild looks up a child by name under this page's transform. Each section below binds
        // its node's Image sprite and caches the Text components the setters use later.
        var baseGameObject = gameObject.transform.FindChild("Background").gameObject;

        if (baseGameObject != null) {
            var image = baseGameObject.GetComponent<Image>();

            if (image != null) {
                // Loads "_UI_Background.png" from the bundle and shows it on the page background.
                sprite = uiAssetBdl.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.Background));
                image.sprite = sprite;
            }
        }
        #endregion

        #region 明細一覧
        var cardDetailNode = gameObject.transform.FindChild("CardDataTexts").gameObject;

        if (cardDetailNode != null) {
            // 背景
            var bgImage = cardDetailNode.GetComponent<Image>();

            if (bgImage != null) {
                sprite = uiAssetBdl.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.CardDataBackground));
                bgImage.sprite = sprite;
            }

            #region 攻撃力
            // The attack, defence, HP and level rows share one layout: a caption "Text", a
            // "BeforeValue", an "Arrow" and an "AfterValue" child.
            var cardAttackNodeParent = cardDetailNode.transform.FindChild("CardDataFrame_Att").gameObject;

            if (cardAttackNodeParent != null) {
                // テキスト
                var textAttackNode = cardAttackNodeParent.transform.FindChild("Text").gameObject;

                if (textAttackNode != null) {
                    var textAttack = textAttackNode.GetComponent<Text>();

                    if (textAttack != null) {
                        // The caption comes from MC_CommonText by key. The numbers are written
                        // later by SetAtt.
                        textAttack.text = Singleton<MC_CommonText>.getInstance.Get("Attack");
                    }
                }

                // 背景
                var cardDataImage = cardAttackNodeParent.GetComponent<Image>();

                if (cardDataImage != null) {
                    // The status-background sprite is loaded only here. The defence, HP and level
                    // rows reuse it from the sprite variable, so this block must run first.
                    sprite = uiAssetBdl.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.CardDataStatusBackground));
                    cardDataImage.sprite = sprite;
                }

                // 変更前攻撃力
                var cardAttackValueNode = cardAttackNodeParent.transform.FindChild("BeforeValue").gameObject;

                if (cardAttackValueNode != null) {
                    beforeAttLabel = cardAttackValueNode.GetComponent<Text>();
                }

                // 矢印
                var cardArrowValueNode = cardAttackNodeParent.transform.FindChild("Arrow").gameObject;

                if (cardArrowValueNode != null) {
                    arrowAttLabel = cardArrowValueNode.GetComponent<Text>();
                    // The arrow text is fixed once here. Visibility is handled later by the
                    // x-scale of the label.
                    arrowAttLabel.text = "→";
                }

                // 変更後攻撃力
                var afterCardAttackValueNode = cardAttackNodeParent.transform.FindChild("AfterValue").gameObject;

                if (afterCardAttackValueNode != null) {
                    afterAttLabel = afterCardAttackValueNode.GetComponent<Text>();
                }
            }
            #endregion

            #region 防御力
            var cardDefenceNodeParent = cardDetailNode.transform.FindChild("CardDataFrame_Def").gameObject;

            if (cardDefenceNodeParent != null) {
                // テキスト
                var textDefenceNode = cardDefenceNodeParent.transform.FindChild("Text").gameObject;

                if (textDefenceNode != null) {
                    var textDefence = textDefenceNode.GetComponent<Text>();

                    if (textDefence != null) {
                        textDefence.text = Singleton<MC_CommonText>.getInstance.Get("Def");
                    }
                }

                // 背景
                var cardDataImage = cardDefenceNodeParent.GetComponent<Image>();

                if (cardDataImage != null) {
                    // Reuses the sprite loaded for the attack row. If the attack row had no Image,
                    // this gets the card-data background loaded earlier instead.
                    cardDataImage.sprite = sprite;
                }

                // 変更前防御力
                var cardDefenceValueNode = cardDefenceNodeParent.transform.FindChild("BeforeValue").gameObject;

                if (cardDefenceValueNode != null) {
                    beforeDefLabel = cardDefenceValueNode.GetComponent<Text>();
                }

                // 矢印
                var cardArrowValueNode = cardDefenceNodeParent.transform.FindChild("Arrow").gameObject;

                if (cardArrowValueNode != null) {
                    arrowDefLabel = cardArrowValueNode.GetComponent<Text>();
                    arrowDefLabel.text = "→";
                }

                // 変更後防御力
                var afterCardDefenceValueNode = cardDefenceNodeParent.transform.FindChild("AfterValue").gameObject;

                if (afterCardDefenceValueNode != null) {
                    afterDefLabel = afterCardDefenceValueNode.GetComponent<Text>();
                }
            }
            #endregion

            #region 体力
            var cardHPNodeParent = cardDetailNode.transform.FindChild("CardDataFrame_Hp").gameObject;

            if (cardHPNodeParent != null) {
                // テキスト
                var textHpNode = cardHPNodeParent.transform.FindChild("Text").gameObject;

                if (textHpNode != null) {
                    var textHp = textHpNode.GetComponent<Text>();

                    if (textHp != null) {
                        textHp.text = Singleton<MC_CommonText>.getInstance.Get("HP");
                    }
                }

                // 背景
                var cardDataImage = cardHPNodeParent.GetComponent<Image>();

                if (cardDataImage != null) {
                    // Same reuse as the defence row: this is whatever sprite was loaded last.
                    cardDataImage.sprite = sprite;
                }

                // 変更前HP
                var cardHpValueNode = cardHPNodeParent.transform.FindChild("BeforeValue").gameObject;

                if (cardHpValueNode != null) {
                    beforeHpLabel = cardHpValueNode.GetComponent<Text>();
                }

                // 矢印
                var cardArrowValueNode = cardHPNodeParent.transform.FindChild("Arrow").gameObject;

                if (cardArrowValueNode != null) {
                    arrowHpLabel = cardArrowValueNode.GetComponent<Text>();
                    arrowHpLabel.text = "→";
                }

                // 変更後HP
                var afterCardHpValueNode = cardHPNodeParent.transform.FindChild("AfterValue").gameObject;

                if (afterCardHpValueNode != null) {
                    afterHpLabel = afterCardHpValueNode.GetComponent<Text>();
                }
            }
            #endregion

            #region カードレベル
            var cardLevelNodeParent = cardDetailNode.transform.FindChild("CardDataFrame_Level").gameObject;

            if (cardLevelNodeParent != null) {
                // テキスト
                var textCardLevelNode = cardLevelNodeParent.transform.FindChild("Text").gameObject;

                if (textCardLevelNode != null) {
                    var textCardLevel = textCardLevelNode.GetComponent<Text>();

                    if (textCardLevel != null) {
                        textCardLevel.text = Singleton<MC_CommonText>.getInstance.Get("Level");
                    }
                }

                // 背景
                var cardDataImage = cardLevelNodeParent.GetComponent<Image>();

                if (cardDataImage != null) {
                    // Same reuse of the last loaded sprite for the level row background.
                    cardDataImage.sprite = sprite;
                }

                // 変更前カードレベル
                var cardLevelValueNode = cardLevelNodeParent.transform.FindChild("BeforeValue").gameObject;

                if (cardLevelValueNode != null) {
                    beforeCardLevelLabel = cardLevelValueNode.GetComponent<Text>();
                }

                // 矢印
                var cardArrowValueNode = cardLevelNodeParent.transform.FindChild("Arrow").gameObject;

                if (cardArrowValueNode != null) {
                    arrowCardLevelLabel = cardArrowValueNode.GetComponent<Text>();

                    // The arrow text is set only if the Text component exists.
                    if (arrowCardLevelLabel != null) {
                        arrowCardLevelLabel.text = "→";
                    }
                }

                // 変更後カードレベル
                var afterCardLevelValueNode = cardLevelNodeParent.transform.FindChild("AfterValue").gameObject;

                if (afterCardLevelValueNode != null) {
                    afterCardLevelLabel = afterCardLevelValueNode.GetComponent<Text>();
                }
            }
            #endregion
        }
        #endregion

        #region カード強化合成状況明細欄
        // The Transform itself is checked here, so a missing CardLevelBox child skips the whole
        // level and limit-break block.
        var cardLevelBoxNode = gameObject.transform.FindChild("CardLevelBox");

        if (cardLevelBoxNode != null) {
            var boxImage = cardLevelBoxNode.GetComponent<Image>();

            if (boxImage != null) {
                sprite = uiAssetBdl.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.CardLevelBox));
                boxImage.sprite = sprite;
            }

            /*
             * カード合成状況
             */
            var limitBreakValueTextsNode = cardLevelBoxNode.transform.FindChild("LimitBreakValueTexts");

            if (limitBreakValueTextsNode != null) {
                // 限界突破値
                var boxMixValueNode = limitBreakValueTextsNode.transform.FindChild("LimitBreakValue").gameObject;

                if (boxMixValueNode != null) {
                    // Shows the current limit-break count. stepBoxCardMixValue increments this
                    // label's own text.
                    boxMixValueLabel = boxMixValueNode.GetComponent<Text>();
                }

                // セパレーター
                var separateNode = limitBreakValueTextsNode.transform.FindChild("Separate").gameObject;

                if (separateNode != null) {
                    var separateText = separateNode.GetComponent<Text>();

                    if (separateText != null) {
                        // Fixed separator between the current and maximum counts.
                        separateText.text = "/";
                    }
                }

                // 最大限界突破値
                var boxMixMaxValueNode = limitBreakValueTextsNode.transform.FindChild("MaxLimitBreakValue").gameObject;

                if (boxMixMaxValueNode != null) {
                    boxMixMaxValueLabel = boxMixMaxValueNode.GetComponent<Text>();
                }
            }

            /*
             * カードレベル状況
             */
            var levelValueTextsNode = cardLevelBoxNode.transform.FindChild("LevelValueTexts");

            if (levelValueTextsNode != null) {
                // レベルテキスト
                var levelLabelNode = levelValueTextsNode.transform.FindChild("Text").gameObject;

                if (levelLabelNode != null) {
                    var levelLabelText = levelLabelNode.GetComponent<Text>();

                    if (levelLabelText != null) {
                        levelLabelText.text = Singleton<MC_CommonText>.getInstance.Get("Level");
                    }
                }

                // レベル値
                var boxLevelValueNode = levelValueTextsNode.transform.FindChild("LevelValue").gameObject;

                if (boxLevelValueNode != null) {
                    // The current level in the box. StepAnimateScaleBoxLevelLabel steps it by one
                    // per level gained during the gauge animation.
                    boxLevelValueLabel = boxLevelValueNode.GetComponent<Text>();
                }

                // セパレーター
                var separateNode = levelValueTextsNode.transform.FindChild("Separate").gameObject;

                if (separateNode != null) {
                    // Level separator between the current and maximum level.
                    separateNode.GetComponent<Text>().text = "/";
                }

                // 最大レベル値
                var boxLevelMaxValueNode = levelValueTextsNode.transform.FindChild("MaxLevelValue").gameObject;

                if (boxLevelMaxValueNode != null) {
                    // The maximum level in the box. stepBoxCardMaxLevelValue raises it by
                    // MaxLevelStepValue.
                    boxMaxLevelValueLabel = boxLevelMaxValueNode.GetComponent<Text>();
                }
            }
        }
        #endregion
        #region スキル説明
        var skillDetailNode = gameObject.transform.FindChild("SkillTexts");

        if (skillDetailNode != null) {
            // 背景
            var skillDetailImage = skillDetailNode.GetComponent<Image>();

            if (skillDetailImage != null) {
                sprite = uiAssetBdl.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.CardDataSkillBackground));
                skillDetailImage.sprite = sprite;
            }

            // スキルアイコン
            var skillIconNode = skillDetailNode.transform.FindChild("CardDetailFrame_Skill").gameObject;

            if (skillIconNode != null) {
                var skillIcon = skillIconNode.GetComponent<Image>();

                if (skillIcon != null) {
                    // Reassigns the shared sprite to the skill icon image.
                    sprite = uiAssetBdl.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.SkillIcon));
                    skillIcon.sprite = sprite;
                }
            }

            // スキル説明テキスト
            var skillDetailTextNode = skillDetailNode.transform.FindChild("CardDetail_SkillDetail").gameObject;

            if (skillDetailTextNode != null) {
                skillDetailLabel = skillDetailTextNode.GetComponent<Text>();
            }

            // スキル名
            var skillNameTextNode = skillDetailNode.transform.FindChild("CardDetail_SkillName").gameObject;

            if (skillNameTextNode != null) {
                skillNameLabel = skillNameTextNode.GetComponent<Text>();
            }

            // スキルレベル
            var skillLevelTextNode = skillDetailNode.transform.FindChild("CardDetail_SkillLv").gameObject;

            if (skillLevelTextNode != null) {
                // SetSkill writes this as "LV." plus a number, and stepSkillLevelValue parses that
                // format back.
                skilllvLabel = skillLevelTextNode.GetComponent<Text>();
            }
        }
        #endregion
        #region カード経験値明細欄
        var cardExpDetailNode = gameObject.transform.FindChild("ExpTexts");

        if (cardExpDetailNode != null) {
            // 経験値ゲージ
            var cardExpBarNode = cardExpDetailNode.transform.FindChild("ExpBar");

            if (cardExpBarNode != null) {
                // The slider is cached for AnimateExpGauge, which reads and writes its value
                // directly.
                expBarSlider = cardExpBarNode.GetComponent<Slider>();

                // テキスト
                var cardExpBarTextNode = cardExpBarNode.transform.FindChild("Text").gameObject;

                if (cardExpBarTextNode != null) {
                    var expBarText = cardExpBarTextNode.GetComponent<Text>();

                    if (expBarText != null) {
                        expBarText.text = Singleton<MC_CommonText>.getInstance.Get("ExpLabel");
                    }
                }

                // 背景
                var cardExpBarBackgroundNode = cardExpBarNode.transform.FindChild("Background").gameObject;

                if (cardExpBarBackgroundNode != null) {
                    var cardExpBarBackground = cardExpBarBackgroundNode.GetComponent<Image>();

                    if (cardExpBarBackground != null) {
                        sprite = uiAssetBdl.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.ExpBarBackground));
                        cardExpBarBackground.sprite = sprite;
                    }
                }

                // 額縁
                var cardExpBarForegroundNode = cardExpBarNode.transform.FindChild("Fill Area").transform.FindChild("Foreground").gameObject;

                if (cardExpBarForegroundNode != null) {
                    var cardExpBarBackground = cardExpBarForegroundNode.GetComponent<Image>();

                    if (cardExpBarBackground != null) {
                        sprite = uiAssetBdl.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.ExpBarForeground));
                        cardExpBarBackground.sprite = sprite;
                    }
                }

                // ゲージ本体
                var cardExpBarMainBackgroundNode = cardExpBarNode.transform.FindChild("MainBackground").gameObject;

                if (cardExpBarMainBackgroundNode != null) {
                    var cardExpBarMainBackground = cardExpBarMainBackgroundNode.GetComponent<Image>();

                    if (cardExpBarMainBackground != null) {
                        // Loads the gauge body sprite for the MainBackground child.
                        sprite = uiAssetBdl.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.ExpBarMainBackground));
                        cardExpBarMainBackground.sprite = sprite;
                    }
                }
            }

            // 経験値テキスト（ゲージ上）
            var expValueNode = cardExpDetailNode.transform.FindChild("ExpOnExpBar").gameObject;

            if (expValueNode != null) {
                var expKickerNode = expValueNode.transform.FindChild("ExpValue").gameObject;

                if (expKickerNode != null) {
                    expValueLabel = expKickerNode.GetComponent<Text>();
                }

                // Assigned even when the ExpValue child has no Text component, because the show
                // and hide methods only toggle this parent.
                expValueObject = expValueNode;
            }
        }
        #endregion
        #region カード名
        var cardNameNode = gameObject.transform.FindChild("CardName").gameObject;

        if (cardNameNode != null) {
            var cardNameImage = cardNameNode.GetComponent<Image>();

            if (cardNameImage != null) {
                sprite = uiAssetBdl.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.CardNameHeader));
                cardNameImage.sprite = sprite;
            }

            var cardNameTextNode = cardNameNode.transform.FindChild("Text").gameObject;

            if (cardNameTextNode != null) {
                cardNameLabel = cardNameTextNode.GetComponent<Text>();
            }
        }
        #endregion
        #region OKボタン
        var okButtonNode = gameObject.transform.FindChild("OkButton").gameObject;

        if (okButtonNode != null) {
            // okButton is needed later by SetOkButtonEnable while afterResult swaps the card.
            okButton = okButtonNode.GetComponent<Button>();

            var okButtonImage = okButtonNode.GetComponent<Image>();

            if (okButtonImage != null) {
                sprite = uiAssetBdl.LoadAsset<Sprite>(string.Format("{0}.png", ResourceName.OkButton));
                okButtonImage.sprite = sprite;
            }

            var okButtonTextNode = okButtonNode.transform.FindChild("Text").gameObject;

            if (okButtonTextNode != null) {
                okButtonLabel = okButtonTextNode.GetComponent<Text>();
            }
        }
        #endregion

        // Clears the skip flag so a fresh showing starts unskipped. Init sets it again after
        // InitView.
        isShowResultSkip = false;
    }

    /// <summary>
    /// 初期処理
    /// </summary>
    public void Init() {
        // GameObject.Find only returns active objects, so the CardMix object must be active when
        // Init runs. OnOkButtonClick uses it to return to that screen.
        CardMixObj = GameObject.Find("CardMix");
        // The camera object is only tested for null. When it is missing, neither effect object is
        // created.
        touchParticleCameraObj = GameObject.Find("Front_Camera");
        // InitView must run first because every setter below writes into labels it binds.
        InitView();

        // 現在存在するカードの情報（強化前です）
        SetName(beforeResultCardData.Name);
        // The box starts with the old limit-break count and level. The level value is stepped up
        // as the gauge fills.
        SetBoxCardMixValue(beforeResultCardData.LimitBreakCount, beforeResultCardData.MaxLimitBreakCount);
        SetBoxCardLevelValue(beforeResultCardData.Level, beforeResultCardData.MaxLevel);

        // 現在存在するカードと、強化後のカードのパラメータを表示する
        SetAtt(beforeResultCardData.Attack, afterResultCardData.Attack);
        SetDef(beforeResultCardData.Defense, afterResultCardData.Defense);
        SetHp(beforeResultCardData.Hp, afterResultCardData.Hp);
        SetLevel(beforeResultCardData.Level, afterResultCardData.Level);

        // Shows the old card's skill first. showResult replaces it with the new card's skill.
        SetSkill(beforeResultCardData);

        // 現在存在するカードの情報で、カード画像を表示する
        if (CardSprite != null) {
            // AssetName is parsed with int.Parse, so a non-numeric name throws a FormatException
            // here. The image shows the old card until afterResult swaps it.
            CardSprite.GetComponent<MC_Card>().setup(MC_Def.E_CARD_TYPE.CARD_M, int.Parse(beforeResultCardData.AssetName));
        }

        // 現在の情報で、経験値を表示する
        SetExpText(GetExpText(afterResultCardData));
        SetExpBarValue(beforeResultCardData.Exp, beforeResultCardData.LevelBeginExp, beforeResultCardData.LevelEndExp);

        // OrkButtonの文字をスキップに変える
        SetOkButtonLabelText(Singleton<MC_CommonText>.getInstance.Get("Skip"));

        // 結果表示前
        isShowResult = false;

        // 経験値を非表示
        HideExpValueLabel();

        // Shrinks each arrow and after value to zero width so showResult can slide them in.
        HideAnimateAfterAttLabel();
        HideAnimateAfterDefLabel();
        HideAnimateAfterHpLabel();
        HideAnimateAfterLevelLabel();

        // スキップフラグ
        SetShowResultSkipFlag(false);

        // Starts the sequence: effect, gauge, then showResult.
        StartCoroutine(animateShowResult());
    }

    /// <summary>
    /// カード合成レベル表示
    /// </summary>
    public void SetBoxCardLevelValue(int level, int maxLevel) {
        boxLevelValueLabel.text = level.ToString();
        boxMaxLevelValueLabel.text = maxLevel.ToString();
    }

    /// <summary>
    /// カード強化値婆表示
    /// </summary>
    private void stepBoxCardLevelValue() {
        // Parses the number shown, adds one and writes it back, e.g. "12" → "13". If the text is
        // not an integer, it stays unchanged and the waiting loop in StepAnimateScaleBoxLevelLabel
        // keeps polling until skip is set.
        var value = -1;

        if (int.TryParse(boxLevelValueLabel.text, out value)) {
            boxLevelValueLabel.text = (++value).ToString();
        }
    }

    /// <summary>
    /// カード最大レベル値
    /// </summary>
    private void stepBoxCardMaxLevelValue() {
        // Raises the shown maximum by MaxLevelStepValue, e.g. "50" → "60". Non-numeric text is
        // left unchanged.
        var value = -1;

        if (int.TryParse(boxMaxLevelValueLabel.text, out value)) {
            boxMaxLevelValueLabel.text = (value + MaxLevelStepValue).ToString();
        }
    }

    /// <summary>
    /// カード強化回数表示
    /// </summary>
    public void SetBoxCardMixValue(int limitBreak, int maxMix) {
        boxMixValueLabel.text = limitBreak.ToString();
        boxMixMaxValueLabel.text = maxMix.ToString();
    }

    /// <summary>
    /// カード強化回数値
    /// </summary>
    private void stepBoxCardMixValue() {
        // Increments only the current limit-break count, e.g. "2" → "3". The maximum label is left
        // as it is.
        var value = -1;

        if (int.TryParse(boxMixValueLabel.text, out value)) {
            boxMixValueLabel.text = (++value).ToString();
        }
    }

    /// <summary>
    /// 経験値表示文言セット
    /// </summary>
    public void SetExpText(string text) {
        expValueLabel.text = text;
    }

    /// <summary>
    /// カード攻撃力表示
    /// </summary>
    public void SetAtt(int beforeValue, int afterValue) {
        beforeAttLabel.text = beforeValue.ToString();
        afterAttLabel.text = afterValue.ToString();
        // Red marks a changed value. Identical values stay black.
        afterAttLabel.color = beforeValue == afterValue ? Color.black : Color.red;
    }

    /// <summary>
    /// カード防御力表示
    /// </summary>
    public void SetDef(int beforeValue, int afterValue) {
        beforeDefLabel.text = beforeValue.ToString();
        afterDefLabel.text = afterValue.ToString();
        afterDefLabel.color = beforeValue == afterValue ? Color.black : Color.red;
    }

    /// <summary>
    /// カードHP表示
    /// </summary>
    public void SetHp(int beforeValue, int afterValue) {
        beforeHpLabel.text = beforeValue.ToString();
        afterHpLabel.text = afterValue.ToString();
        afterHpLabel.color = beforeValue == afterValue ? Color.black : Color.red;
    }

    /// <summary>
    /// カードレベル表示
    /// </summary>
    public void SetLevel(int beforeValue, int afterValue) {
        beforeCardLevelLabel.text = beforeValue.ToString();
        afterCardLevelLabel.text = afterValue.ToString();
        afterCardLevelLabel.color = beforeValue == afterValue ? Color.black : Color.red;
    }

    /// <summary>
    /// カード名表示
    /// </summary>
    public void SetName(string text) {
        cardNameLabel.text = text;
    }

    /// <summary>
    /// スキル表示
    /// </summary>
    public void SetSkill(UserCard cardData) {
        // A null or empty skill name hides all three skill labels. Otherwise the name and
        // description are shown, and the level label is hidden only when SkillLevel is -1.
        if (string.IsNullOrEmpty(cardData.SkillName)) {
            skillNameLabel.gameObject.SetActive(false);
            skillDetailLabel.gameObject.SetActive(false);
            skilllvLabel.gameObject.SetActive(false);
        }
        else {
            skillNameLabel.gameObject.SetActive(true);
            skillDetailLabel.gameObject.SetActive(true);

            skillNameLabel.text = cardData.SkillName;
            skillDetailLabel.text = cardData.SkillExplain;

            if (cardData.SkillLevel == -1) {
                skilllvLabel.gameObject.SetActive(false);
            }
            else {
                skilllvLabel.gameObject.SetActive(true);
                // Written as "LV." plus the number, e.g. "LV.3", the format stepSkillLevelValue
                // parses back.
                skilllvLabel.text = "LV." + cardData.SkillLevel.ToString();
            }
        }
    }

    /// <summary>
    /// スキルレベル値変更
    /// </summary>
    private void stepSkillLevelValue() {
        var value = -1;
        // Strips the "LV." prefix before parsing, so "LV.3" becomes "LV.4". Any other text is left
        // unchanged.
        if (int.TryParse(skilllvLabel.text.Replace("LV.", string.Empty), out value)) {
            skilllvLabel.text = "LV." + (++value).ToString();
        }
    }

    /// <summary>
    /// カード経験値表示
    /// </summary>
    public void SetExpBarValue(float exp, float beginExp, float endExp) {
        if (expBarSlider != null) {
        }
    }

    /// <summary>
    /// 経験値テキスト表示
    /// </summary>
    public void ShowExpValueLabel() {
        // Throws if InitView never found the ExpOnExpBar node, because expValueObject would be
        // null.
        expValueObject.SetActive(true);
    }

    /// <summary>
    /// 経験値テキスト非表示
    /// </summary>
    public void HideExpValueLabel() {
        expValueObject.SetActive(false);
    }

    /// <summary>
    /// OKボタンテキスト設定
    /// </summary>
    public void SetOkButtonLabelText(string text) {
        okButtonLabel.text = text;
    }

    /// <summary>
    /// 強化結果表示スキップフラグ
    /// </summary>
    public void SetShowResultSkipFlag(bool flag) {
        isShowResultSkip = flag;
    }

    /// <summary>
    /// OKボタン活性状態設定
    /// </summary>
    public void SetOkButtonEnable(bool enable) {
        // Blocks presses while afterResult swaps the card, and is re-enabled when the swap ends.
        okButton.interactable = enable;
    }

    /// <summary>
    /// 強化情報非表示
    /// </summary>
    /// <param name="arrowLabel">矢印テキスト</param>
    /// <param name="afterValueLabel">強化後数字テキスト</param>
    private void hideAnimateAfterLabel(Text arrowLabel, Text afterValueLabel) {
        // Only the x-scale goes to zero. y, z, text and layout stay, so scaling x back to 1
        // restores the label.
        arrowLabel.transform.localScale = new Vector3(0f, arrowLabel.transform.localScale.y, arrowLabel.transform.localScale.z);
        afterValueLabel.transform.localScale = new Vector3(0f, afterValueLabel.transform.localScale.y, afterValueLabel.transform.localScale.z);
    }

    /// <summary>
    /// 強化情報（攻撃）非表示
    /// </summary>
    public void HideAnimateAfterAttLabel() {
        hideAnimateAfterLabel(arrowAttLabel, afterAttLabel);
    }

    /// <summary>
    /// 強化情報（防御）非表示
    /// </summary>
    public void HideAnimateAfterDefLabel() {
        hideAnimateAfterLabel(arrowDefLabel, afterDefLabel);
    }
    /// <summary>
    /// 強化情報（HP）非表示
    /// </summary>
    public void HideAnimateAfterHpLabel() {
        hideAnimateAfterLabel(arrowHpLabel, afterHpLabel);
    }

    /// <summary>
    /// 強化情報（カードレベル）非表示
    /// </summary>
    public void HideAnimateAfterLevelLabel() {
        hideAnimateAfterLabel(arrowCardLevelLabel, afterCardLevelLabel);
    }

    /// <summary>
    /// ラベル表示
    /// </summary>
    /// <param name="arrowLabel">矢印テキスト</param>
    /// <param name="afterLabel">強化後数字テキスト</param>
    /// <param name="delay">遅延値</param>
    private void showAnimateSlideInLabel(Text arrowLabel, Text afterLabel, float delay) {
        // The arrow starts growing after the delay, and the value starts 0.7s later. Each takes
        // 0.8s, so with showResult's 0.3s delay for the level row, that value is fully shown at
        // 0.3 + 0.7 + 0.8 = 1.8s.
        iTween.ScaleTo(arrowLabel.gameObject, iTween.Hash("time", 0.8f, "delay", delay, "x", 1f));
        iTween.ScaleTo(afterLabel.gameObject, iTween.Hash("time", 0.8f, "delay", delay + 0.7f, "x", 1f));
    }

    /// <summary>
    /// 強化情報（攻撃）変更表示
    /// </summary>
    /// <param name="delay">遅延値</param>
    public void ShowAnimateAfterAttLabel(float delay) {
        showAnimateSlideInLabel(arrowAttLabel, afterAttLabel, delay);
    }

    /// <summary>
    /// 強化情報（防御）変更表示
    /// </summary>
    /// <param name="delay">遅延値</param>
    public void ShowAnimateAfterDefLabel(float delay) {
        showAnimateSlideInLabel(arrowDefLabel, afterDefLabel, delay);
    }

    /// <summary>
    /// 強化情報（HP）変更表示
    /// </summary>
    /// <param name="delay">遅延値</param>
    public void ShowAnimateAfterHpLabel(float delay) {
        showAnimateSlideInLabel(arrowHpLabel, afterHpLabel, delay);
    }

    /// <summary>
    /// 強化情報（カードレベル）変更表示
    /// </summary>
    /// <param name="delay">遅延値</param>
    public void ShowAnimateAfterLevelLabel(float delay) {
        showAnimateSlideInLabel(arrowCardLevelLabel, afterCardLevelLabel, delay);
    }

    /// <summary>
    /// ラベルスケール変更アニメーション
    /// </summary>
    private IEnumerator animateScaleLabel(Text targetLabel, float delay, Action callBack) {
        // Three chained tweens start 0.2s apart: shrink to 0.5, grow to 1.5, settle at 1. With a
        // delay of 0 they run over 0–0.2s, 0.2–0.4s and 0.4–0.6s, and the coroutine waits delay +
        // 0.6s before the callback.
        if (!isShowResultSkip) {
            iTween.ScaleTo(targetLabel.gameObject, iTween.Hash("time", 0.2f, "delay", delay, "x", 0.5f, "y", 0.5f));
            iTween.ScaleTo(targetLabel.gameObject, iTween.Hash("time", 0.2f, "delay", delay + 0.2f, "x", 1.5f, "y", 1.5f));
            iTween.ScaleTo(targetLabel.gameObject, iTween.Hash("time", 0.2f, "delay", delay + 0.2f + 0.2f, "x", 1f, "y", 1f));

            yield return new WaitForSeconds(delay + 0.2f + 0.2f + 0.2f);
        }

        // Skip is checked again after the wait. When skipping, the callback that steps the number
        // is not called, and showResult sets the final values instead.
        if (!isShowResultSkip && callBack != null) {
            callBack();
        }
    }

    /// <summary>
    /// 限界突破値変更アニメーション
    /// </summary>
    public IEnumerator StepAnimateScaleBoxMixLabel(float delay) {
        // Records the current text, starts the pulse, then polls every frame until the callback
        // changes the text or skip is set.
        var beforeValue = boxMixValueLabel.text; ;

        StartCoroutine(animateScaleLabel(boxMixValueLabel, delay, stepBoxCardMixValue));

        while (!isShowResultSkip && beforeValue == boxMixValueLabel.text) {
            yield return null;
        }

        // Forces the scale back to 1 so a pulse that was cut short does not leave the label
        // distorted.
        boxMixValueLabel.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// レベル値変更アニメーション
    /// </summary>
    public IEnumerator StepAnimateScaleBoxLevelLabel(float delay) {
        var beforeValue = boxLevelValueLabel.text; ;

        StartCoroutine(animateScaleLabel(boxLevelValueLabel, delay, stepBoxCardLevelValue));

        while (!isShowResultSkip && beforeValue == boxLevelValueLabel.text) {
            yield return null;
        }

        // Same reset to full scale after the level step.
        boxLevelValueLabel.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// 最大レベル値変更アニメーション
    /// </summary>
    public IEnumerator StepAnimateScaleBoxMaxLevelLabel(float delay) {
        // Same text-change wait for the maximum level label.
        var beforeValue = boxMaxLevelValueLabel.text; ;

        StartCoroutine(animateScaleLabel(boxMaxLevelValueLabel, delay, stepBoxCardMaxLevelValue));

        while (!isShowResultSkip && beforeValue == boxMaxLevelValueLabel.text) {
            yield return null;
        }

        boxMaxLevelValueLabel.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// スキルレベル変更アニメーション
    /// </summary>
    public IEnumerator StepAnimateScaleSkillLevelLabel(float delay) {
        // Same text-change wait for the skill level label.
        var beforeValue = skilllvLabel.text; ;

        StartCoroutine(animateScaleLabel(skilllvLabel, delay, stepSkillLevelValue));

        while (!isShowResultSkip && beforeValue == skilllvLabel.text) {
            yield return null;
        }

        skilllvLabel.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// 経験値ゲージ変更アニメーション
    /// </summary>
    public IEnumerator AnimateExpGauge(int levelUpCount, float afterExp, float afterBeginExp, float afterEndExp) {
        // The level-up voice plays once before the loop, and only when at least one level was
        // gained.
        if (levelUpCount > 0) {
            Singleton<MC_Sound>.getInstance.loadPlaySE(ResourceName.LevelUpVoiceName);
        }

        // For each gained level, the bar fills from its current value to 1 in 0.05 steps every
        // 0.01s, a sound plays, the box level steps up and the bar restarts at 0. For example,
        // level 5 → 7 gives two fills and "5" → "6" → "7".
        for (var i = 0; i < levelUpCount; i++) {
            while (!isShowResultSkip && expBarSlider.value < 1f) {
                expBarSlider.value += 0.05f;

                yield return new WaitForSeconds(0.01f);
            }

            if (!isShowResultSkip) {
                Singleton<MC_Sound>.getInstance.loadPlaySE(ResourceName.LevelUpSoundName);
            }

            // Waits for the level label to change before resetting the bar, so the number and the
            // bar stay in step.
            yield return StartCoroutine(StepAnimateScaleBoxLevelLabel(0f));

            // The bar restarts at 0 even when skipping, so the final fill below is measured from
            // an empty bar.
            expBarSlider.value = 0f;
        }

        // The fraction of the new level reached. For example, Exp 250 with a level range of
        // 200–400 gives 0.25. A value of 0 or less skips the final fill.
        var endValue = CalcUiSliderValue(afterExp, afterBeginExp, afterEndExp);

        if (endValue > 0f) {
            var stepValue = 0.05f;
            var leftValue = endValue - expBarSlider.value;
            while (!isShowResultSkip && expBarSlider.value < endValue) {
                stepValue = (leftValue >= 0.05f) ? 0.05f : 0.05f - leftValue;

                leftValue -= stepValue;

		        expBarSlider.value += stepValue;

                yield return new WaitForSeconds(0.01f);
            }
        }
    }

    /// <summary>
    /// 強化演出セット
    /// </summary>
    private void setEnhanceEffect() {
        // Nothing is created when Front_Camera was not found, and animateShowResult then skips the
        // effect, its voice and its 3s wait.
        if (touchParticleCameraObj != null) {
            string enhanceEffectName = string.Empty;

            // Types without a case here, such as Success, leave enhanceEffectName empty.
            switch (enhanceResultType) {
                case CardEnhanceResultType.Large:
                    enhanceEffectName = ResourceName.LargeEnhanceEffectName;
                    break;
                case CardEnhanceResultType.Medium:
                    enhanceEffectName = ResourceName.MediumEnhanceEffectName;
                    break;
                case CardEnhanceResultType.Small:
                    enhanceEffectName = ResourceName.SmallEnhanceEffectName;
                    break;
            }

            var uiAssetBdl = Singleton<AssetBundleMng>.getInstance.getAssetBundle(CardMixResult.UiAssetPath);
            var original = uiAssetBdl.LoadAsset<GameObject>(string.Format("{0}.prefab", enhanceEffectName));

            // When no prefab is loaded, an empty GameObject is used instead, so animateShowResult
            // still plays the voice and keeps its 3s timing.
            enhanceEffectObj = original != null ? (GameObject)GameObject.Instantiate(original) : new GameObject();

            var mat = new Material(Shader.Find("Sprites/Default"));

            // The callback puts each object that actAllGameObject passes it on layer 9 and, where
            // it has a Renderer, on sorting layer "FG".
            MC_Master.actAllGameObject(enhanceEffectObj, (go) => {
                go.layer = 9;

                if (go.GetComponent<Renderer>()) {
                    go.GetComponent<Renderer>().sortingLayerName = "FG";
                }
            }, true);

            // 演出の親はMyHomeのCanvasにしておく
            enhanceEffectObj.transform.parent = GameObject.Find("UI_Canvas").transform;

            // Starts inactive. animateShowResult activates it after a 0.5s wait.
            enhanceEffectObj.SetActive(false);
        }
    }

    /// <summary>
    /// 強化変更演出セット
    /// </summary>
    private void setMixChangeEffect() {
        if (touchParticleCameraObj != null) {
            var uiAssetBdl = Singleton<AssetBundleMng>.getInstance.getAssetBundle(CardMixResult.UiAssetPath);
            var original = uiAssetBdl.LoadAsset<GameObject>(string.Format("{0}.prefab", ResourceName.LimitBreakChangeEffectName));

            // Unlike setEnhanceEffect, there is no fallback here, so the prefab must be present in
            // the bundle.
            limitBreakChangeEffectObj = (GameObject)GameObject.Instantiate(original);

            var mat = new Material(Shader.Find("Sprites/Default"));

            MC_Master.actAllGameObject(limitBreakChangeEffectObj, (go) => {
                go.layer = 9;

                if (go.GetComponent<Renderer>()) {
                    go.GetComponent<Renderer>().sortingLayerName = "FG";
                }
            }, true);

            // 演出の親はMyHomeのCanvasにしておく
            limitBreakChangeEffectObj.transform.parent = GameObject.Find("UI_Canvas").transform;

            // Starts inactive. afterResult activates it once the new card data is ready.
            limitBreakChangeEffectObj.SetActive(false);
        }
    }

    /// <summary>
    /// 結果表示前アニメーション
    /// </summary>
    private IEnumerator animateShowResult() {
        // 強化演出セット
        setEnhanceEffect();

        yield return new WaitForSeconds(0.5f); // なるたけ処理が終わってから表示

        // Null only when the camera was missing. Success plays the normal voice, and every other
        // type plays the great-success voice.
        if (enhanceEffectObj != null) {
            if (enhanceResultType == CardEnhanceResultType.Success) {
                Singleton<MC_Sound>.getInstance.loadPlaySE(ResourceName.SuccessSoundName);
            }
            else {
                Singleton<MC_Sound>.getInstance.loadPlaySE(ResourceName.GreatSuccessSoundName);
            }

            enhanceEffectObj.SetActive(true);

            // The effect stays on screen for 3s, then is destroyed. OnDestroy handles the case
            // where the page goes away first.
            yield return new WaitForSeconds(3f);

            Destroy(enhanceEffectObj);
        }

        // levelUpCount is the after level minus the before level, e.g. 10 − 8 = 2. The after
        // card's EXP range sets the final gauge fill.
        yield return StartCoroutine(AnimateExpGauge(afterResultCardData.Level - beforeResultCardData.Level, afterResultCardData.Exp, afterResultCardData.LevelBeginExp, afterResultCardData.LevelEndExp));

        // Only reached when the sequence was not skipped. The skip path calls showResult itself.
        showResult();
    }

    /// <summary>
    /// 結果表示
    /// </summary>
    private void showResult() {
        // 経験値情報を強化後として表示
        SetExpBarValue(afterResultCardData.Exp, afterResultCardData.LevelBeginExp, afterResultCardData.LevelEndExp);
        ShowExpValueLabel();
        // Overwrites any partly stepped level in the box with the final level and maximum level,
        // so skipping mid-animation still shows the right numbers.
        SetBoxCardLevelValue(afterResultCardData.Level, afterResultCardData.MaxLevel);

        // 強化情報アニメーション
        ShowAnimateAfterAttLabel(0f);
        ShowAnimateAfterDefLabel(0.1f);
        ShowAnimateAfterHpLabel(0.2f);
        ShowAnimateAfterLevelLabel(0.3f);

        SetSkill(afterResultCardData);

        // 強化結果適応
        StartCoroutine(afterResult());

        // From here on, an OK press leaves the screen instead of skipping, and the label changes
        // to the OK text.
        isShowResult = true;
        SetOkButtonLabelText(Singleton<MC_CommonText>.getInstance.Get("OkButtonText"));
    }

    /// <summary>
    /// 結果表示後処理
    /// </summary>
    private IEnumerator afterResult() {
        // The swap runs only after a mix whose result is a card with a different Id. Otherwise
        // nothing happens and the OK button stays enabled.
        if (resultMode == CardStrengthenResultMode.AfterMix && beforeResultCardData.Id != afterResultCardData.Id) {
            // Okボタン不活性にして変更演出
            SetOkButtonEnable(false);

            setMixChangeEffect();

            // ベースカード差換えアニメーション
            CardSprite.CardSize = MC_Def.CardSpriteSize.Medium;
            // Loads the new card's data into CardSprite ahead of time. The loop polls
            // IsPresetReady every frame until it can be switched in.
            CardSprite.PresetCardData(afterResultCardData);

            while (!CardSprite.IsPresetReady) {
                yield return null;
            }

            // Waits 0.5s before the change effect starts.
            yield return new WaitForSeconds(0.5f); // なるたけ処理が終わってから表示

            if (limitBreakChangeEffectObj != null) {
                limitBreakChangeEffectObj.SetActive(true);

                Singleton<MC_Sound>.getInstance.loadPlaySE(ResourceName.LimitBreakChangeSoundName);

                yield return new WaitForSeconds(0.5f);

                // Hides the card 0.5s into the effect and, 1.2s later, switches in the preset data
                // and shows it again.
                CardSprite.gameObject.SetActive(false);

                yield return new WaitForSeconds(1.2f);

                CardSprite.SwitchCardData();

                CardSprite.gameObject.SetActive(true);
            }

            // カードネーム変更
            SetName(afterResultCardData.Name);

            // Okボタン復活
            SetOkButtonEnable(true);
        }
    }

    /// <summary>
    /// 破棄処理
    /// </summary>
    void OnDestroy() {
        // The effect objects live under UI_Canvas, not under this page, so they must be destroyed
        // here or they would outlive it.
        if (enhanceEffectObj != null) {
            Destroy(enhanceEffectObj);
        }

        if (limitBreakChangeEffectObj != null) {
            Destroy(limitBreakChangeEffectObj);
        }
    }

    /// <summary>
    /// カード強化合成結果ページ表示
    /// </summary>
    public void ShowCardMixResult(UserCard beforeCardData, UserCard afterCardData, CardEnhanceResultType type, CardStrengthenResultMode mode) {
        // This entry point stores the inputs in static fields and then runs Init, which reads them
        // immediately.
        beforeResultCardData = beforeCardData;
        afterResultCardData = afterCardData;
        enhanceResultType = type;
        resultMode = mode;

        Init();
    }

    /// <summary>
    /// Okボタン押下
    /// </summary>
    public void OnOkButtonClick() {
        var home = GameObject.Find("Home").GetComponent<Home>();

        // While the result is not yet shown, a press means Skip. After showResult, a press in
        // AfterMix mode returns to the CardMix screen. Other modes do nothing here.
        if (isShowResult) {
            switch (resultMode) {
                case CardStrengthenResultMode.AfterMix: // カード合成

                    // カード強化画面を表示
                    CardMixObj.SetActive(true);
                    // CardMix is re-activated, moved to the origin over 0.2s and re-initialised,
                    // then this page destroys itself.
                    iTween.MoveTo(CardMixObj, new Vector3(0, 0, 0), 0.2f);
                    CardMixObj.GetComponent<CardMix>().Init();
                    Destroy(gameObject);
                    // 諸々の後始末は次の画面で実行する.

                    break;
            }
        } else {
            // スキップフラグ
            SetShowResultSkipFlag(true);

            // コルーチン全停止
            StopAllCoroutines();

            // 演出物を削除
            if (enhanceEffectObj != null) {
                // Deactivated first because Destroy takes effect at the end of the frame, so this
                // hides the effect immediately.
                enhanceEffectObj.SetActive(false);
                Destroy(enhanceEffectObj);
            }

            // showResult writes the final values directly, so any stepping left unfinished by the
            // skip does not matter.
            showResult();
        }
    }

    /// <summary>
    /// UIスライダーゲージ値算出
    /// </summary>
    public float CalcUiSliderValue(float nowValue, float startValue, float endValue) {
        // The EXP progress inside the level, as a fraction. For example, now 150 with a range of
        // 100–300 gives 50 / 200 = 0.25. A difference of 0 or less is returned as it is, so the
        // result is 0 or negative.
        var sliderValue = nowValue - startValue;

        if (sliderValue > 0) {
            sliderValue = sliderValue / (endValue - startValue);
        }

        return sliderValue;
    }

    /// <summary>
    /// カード経験値表示文言取得
    /// </summary>
    public string GetExpText(UserCard cardData) {
        // A null card gives an empty string. A card at its maximum level gives the ExpMax text.
        // Otherwise the text is "Exp/LevelEndExp", e.g. "450/600".
        string expText = string.Empty;

        if (cardData != null) {

            if (cardData.Level == cardData.MaxLevel) {
                expText = Singleton<MC_CommonText>.getInstance.Get("ExpMax");
            }
            else {
                expText = cardData.Exp.ToString() + "/" + cardData.LevelEndExp.ToString();
            }
        }

        return expText;
    }
}
