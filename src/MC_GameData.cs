/*
 * Keeps the game's table data in memory as single records, lists and string-keyed dictionaries,
 * all on one singleton instance. Three Type arrays register which table types exist in each shape,
 * and three private lookups map a type to its field by building an array of the current field
 * values in the same order and returning the entry at the matching index. setParam, setParams and
 * setParamDic fill those fields from parsed JSON dictionaries by matching property names through
 * reflection, while copyParam, copyParams and mergeParamDic take already typed objects. init
 * creates the objects that these methods write into; while a field is still null, its lookup
 * yields null and those methods return without doing anything.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// ゲームデータ管理クラス(Singleton).
/// </summary>
public class MC_GameData : Singleton<MC_GameData> {

    // ================ MDB =================
    #region 各データ定義

    public RESULT cResult;
    public U_STATUS cU_Status;
    public U_QUEST cU_Quest;
    public L_TEMP_STATUS cL_TempStatus;
    public U_TRANSFER cU_Transfer;
    public L_TEMP_STAGE cL_TempStage;
    public U_EVENT cU_Event;
    public L_CARD cL_Card;
    public L_PAYMENT cL_Payment;
    public L_CONFIG cL_Config;

    #endregion

    #region リスト定義

    public List<U_STATUS> listU_Status;
    /// <summary>
    /// The lists from here on are reached by setParams and copyParams through _getDataList, which
    /// empty and refill the existing List instance rather than assigning a new one, so any
    /// reference taken earlier sees the new rows.
    /// </summary>
    public List<M_AVATAR> listM_Avatar;
    public List<M_AVATAR_ITEM> listM_AvatarItem;
    public List<M_MASTER_MANAGEMENT> listM_MasterManagement;
    public List<L_BONUS_REWARD> listL_BonusReward;
    public List<L_PAYMENT> listL_Payment;
    public List<L_PAYMENT_ITEM> listL_PaymentItem;
    public List<L_USER_AVATAR> listL_UserAvatar;
    public List<L_USER_AVATAR_ITEM> listL_UserAvatarItem;
    public List<L_USER_AVATAR_CHANGE> listL_UserAvatarChange;
    public List<L_FRIEND> listL_Friend;
    public List<M_EVENT> listM_Event;
    public List<M_EVENT_QUEST> listM_EventQuest;
    public List<U_DECK> listU_Deck;
    public List<U_DECK_STATUS> listU_DeckStatus;
    public List<U_QUEST_DETAIL> listU_QuestDetail;
    public List<U_EVENT> listU_Event;
    public List<U_EVENT_DETAIL> listU_EventDetail;

    public List<U_MATERIAL> listU_Material;
    public List<L_BOOK> listL_Book;
    public List<L_CARD> listL_Card;
    public List<L_GACHA_RATE> listL_GachaRate;
    public List<L_GACHA_LIST> listL_GachaList;
    public List<L_SPECIAL_GACHA> listL_SpecialGacha;
    public List<L_MISSION> listL_Mission;
    public List<L_PRESENT> listL_Present;
    public List<L_REWARD> listL_Reward;
    public List<L_USER_AVATAR_BOOK> listL_UserAvatarBook;
    public List<L_USER_AVATAR_MATERIAL> listL_UserAvatarMaterial;
    public List<M_AREA> listM_Area;
    public List<M_ATTRIBUTE> listM_Attribute;
    public List<M_AVATAR_ITEM_RANK_UP_MATERIAL_ITEM> listM_AvatarItemRankUpMaterialItem;
    public List<M_BATTLE_SOUND> listM_BattleSound;
    public List<M_CHARACTER> listM_Character;
    public List<M_EFFECT> listM_Effect;
    public List<M_HOME_BANNER> listM_HomeBanner;
    public List<M_INFORMATION> listM_Information;
    public List<M_MUSIC> listM_Music;
    public List<M_QUEST> listM_Quest;
    public List<M_SETTING> listM_Setting;
    public List<M_SOUND> listM_Sound;
    public List<M_STAGE> listM_Stage;
    public List<M_TARGET> listM_Target;
    public List<M_TARGET_CHARACTER> listM_TargetCharacter;
    public List<M_TARGET_SET> listM_TargetSet;
    public List<M_TEXT> listM_Text;
    public List<M_TUTORIAL_NAVI_LIST> listM_TutorialNaviList;
    public List<M_USER_MANAGEMENT> listM_UserManagement;
    public List<L_LOGIN_BONUS> listL_LoginBonus;
    public List<L_ROOKIE_BONUS> listL_RookieBonus;
    public List<L_ITEM_INFO> listL_ItemInfo;
    public List<ID_LIST> listIdList;
    public List<L_EXCHANGE> listL_Exchange;
    public List<L_EXCHANGE_ITEM> listL_ExchangeItem;
    public List<DELETE_CARD_ID_LIST> listDeleteCardIdList;
    public List<DELETE_AVATAR_ITEM_ID_LIST> listDeleteAvatarItemIdList;

    public List<L_TEMP_FRIEND> listL_TempFriend;
    public List<L_TEMP_DECK> listL_TempDeck;
    public List<L_TEMP_AVATAR_SKILL> listL_TempAvatarSkill;
    public List<L_TEMP_BATTLE_SKILL> listL_TempBattleSkill;
    public List<L_TEMP_CAST_STATUS> listL_TempCastStatus;
    public List<L_TEMP_SKILL_UPPER> listL_TempSkillUpper;
    public List<L_TEMP_SKILL> listL_TempSkill;
    public List<L_TEMP_ENEMY> listL_TempEnemy;
    public List<L_TEMP_ENEMY_DETAIL> listL_TempEnemyDetail;
    public List<L_TEMP_ENEMY_DROP> listL_TempEnemyDrop;
    public List<L_TEMP_EVENT_POINT> listL_TempEventPoint;
    public List<L_TEMP_COIN> listL_TempCoin;
    public List<L_TEMP_TREASURE> listL_TempTreasure;
    public List<L_TEMP_NOTE> listL_TempNote;
    public List<L_TEMP_BONUS_CHARACTER> listL_TempBonusCharacter;
    public List<L_TEMP_BONUS_SYMBOL> listL_TempBonusSymbol;
    public List<L_TEMP_BONUS_VOLUME> listL_TempBonusVolume;
    public List<L_TEMP_SIGNBOARD> listL_TempSignboard;
    public List<L_DECK_STATUS> listL_DeckStatus;
    public List<L_DECK_SPECIAL_CARD> listL_DeckSpecialCard;
    public List<INT_LIST> listIntList;
    public List<CNT_LIST> listCntList;
    public List<L_TEMP_RESULT_ITEM> listL_TempResultItem;
    public List<L_DIALOG> listL_Dialog;
    public List<L_SYNC_TABLE> listL_SyncTable;
    public List<M_GACHA_LIST> listM_GachaList;
    public List<M_SKILL> listM_Skill;
    public List<M_SKILL_DETAIL> listM_SkillDetail;
    public List<M_SKILL_GROWTH> listM_SkillGrowth;
    public List<M_SKILL_TARGET> listM_SkillTarget;
    public List<QUEST_LIMIT_CHECK_DATA> listQuest_Limit_Check_Data;
    public List<L_TEMP_RECOVERY> listL_TempRecovery;
    public List<L_SHORT_NEWS> listL_ShortNews;
    public List<L_EVENT_POINT> listL_EventPoint;
    public List<L_TEMP_PREPARE> listL_TempPrepare;

    #endregion

    #region Dictionary定義

    // SQLでDic追加ならここに追加
    public Dictionary<string, M_CARD> dicM_Card;
    /// <summary>
    /// Each dictionary is keyed by the text form of the property named by the sKeyParam argument to
    /// setParamDic, for example the string "5" for a row whose key property holds the number 5.
    /// </summary>
    public Dictionary<string, M_ASSET_BUNDLE_LIST> dicM_AssetBundleList;
    public Dictionary<string, M_ASSET_BUNDLE_LIST_2> dicM_AssetBundleList2;
    public Dictionary<string, U_TUTORIAL> dicU_Tutorial;
    public Dictionary<string, L_USER_AVATAR_ITEM> dicL_UserAvatarItem;
    public Dictionary<string, L_USER_AVATAR_BOOK> dicL_UserAvatarBook;
    /// <summary>
    /// This holds the same M_EFFECT type as listM_Effect; setParams&lt;M_EFFECT&gt; fills only the
    /// list and setParamDic&lt;M_EFFECT&gt; fills only this dictionary, because the two go through
    /// separate lookups.
    /// </summary>
    public Dictionary<string, M_EFFECT> dicM_Effetct;

    #endregion

    #region 各データリスト

    // SQLで追加したらここに追加。
    private System.Type[] typeData = new System.Type[]{
        typeof(RESULT),
        typeof(U_STATUS),
        typeof(U_QUEST),
        typeof(L_TEMP_STATUS),
        typeof(U_TRANSFER),
        typeof(L_TEMP_STAGE),
        typeof(U_EVENT),
        typeof(L_CARD),
        typeof(L_PAYMENT),
        typeof(L_CONFIG)
    };

    /// <summary>
    /// The order here must match the array built in _getDataList position for position, because
    /// lookup uses the index where the type is found. M_INFORMATION appears twice, and
    /// listM_Information sits at both matching positions, so the lookup stops at the first one and
    /// resolves to the same list either way; the repetition does show up for callers of
    /// GetTypeDataList.
    /// </summary>
    private System.Type[] typeDataList = new System.Type[]{
        typeof(M_AVATAR),
        typeof(M_AVATAR_ITEM),
        typeof(M_MASTER_MANAGEMENT),
        typeof(L_BONUS_REWARD),
        typeof(L_PAYMENT),
        typeof(L_PAYMENT_ITEM),
        typeof(L_USER_AVATAR),
        typeof(L_USER_AVATAR_ITEM),
        typeof(L_USER_AVATAR_CHANGE),
        typeof(L_FRIEND),
        typeof(M_EVENT),
        typeof(M_EVENT_QUEST),
        typeof(U_DECK),
        typeof(U_DECK_STATUS),
        typeof(U_QUEST_DETAIL),
        typeof(U_EVENT),
        typeof(U_EVENT_DETAIL),
        typeof(L_BOOK),
        typeof(L_CARD),
        typeof(L_SPECIAL_GACHA),
        typeof(L_GACHA_RATE),
        typeof(L_GACHA_LIST),
        typeof(L_MISSION),
        typeof(L_PRESENT),
        typeof(L_REWARD),
        typeof(L_USER_AVATAR_BOOK),
        typeof(L_USER_AVATAR_MATERIAL),
        typeof(M_AREA),
        typeof(M_ATTRIBUTE),
        typeof(M_AVATAR_ITEM_RANK_UP_MATERIAL_ITEM),
        typeof(M_BATTLE_SOUND),
        typeof(M_CHARACTER),
        typeof(M_EFFECT),
        typeof(M_HOME_BANNER),
        typeof(M_INFORMATION),
        typeof(M_MUSIC),
        typeof(M_QUEST),
        typeof(M_SETTING),
        typeof(M_SOUND),
        typeof(M_STAGE),
        typeof(M_TARGET),
        typeof(M_TARGET_CHARACTER),
        typeof(M_TARGET_SET),
        typeof(M_TEXT),
        typeof(M_TUTORIAL_NAVI_LIST),
        typeof(M_USER_MANAGEMENT),
        typeof(L_LOGIN_BONUS),
        typeof(L_ROOKIE_BONUS),
        typeof(L_ITEM_INFO),
        typeof(ID_LIST),
        typeof(L_EXCHANGE),
        typeof(L_EXCHANGE_ITEM),
        typeof(DELETE_CARD_ID_LIST),
        typeof(DELETE_AVATAR_ITEM_ID_LIST),
        typeof(L_TEMP_FRIEND),
        typeof(L_TEMP_DECK),
        typeof(L_TEMP_AVATAR_SKILL),
        typeof(L_TEMP_BATTLE_SKILL),
        typeof(L_TEMP_CAST_STATUS),
        typeof(L_TEMP_SKILL_UPPER),
        typeof(L_TEMP_SKILL),
        typeof(L_TEMP_ENEMY),
        typeof(L_TEMP_ENEMY_DETAIL),
        typeof(L_TEMP_ENEMY_DROP),
        typeof(L_TEMP_EVENT_POINT),
        typeof(L_TEMP_COIN),
        typeof(L_TEMP_TREASURE),
        typeof(L_TEMP_NOTE),
        typeof(L_TEMP_BONUS_CHARACTER),
        typeof(L_TEMP_BONUS_SYMBOL),
        typeof(L_TEMP_BONUS_VOLUME),
        typeof(L_TEMP_SIGNBOARD),
        typeof(L_DECK_STATUS),
        typeof(L_DECK_SPECIAL_CARD),
        typeof(INT_LIST),
        typeof(CNT_LIST),
        typeof(L_TEMP_RESULT_ITEM),
        typeof(L_DIALOG),
        typeof(L_SYNC_TABLE),
        typeof(M_GACHA_LIST),
        typeof(M_INFORMATION),
        typeof(M_SKILL),
        typeof(M_SKILL_DETAIL),
        typeof(M_SKILL_GROWTH),
        typeof(M_SKILL_TARGET),
        typeof(QUEST_LIMIT_CHECK_DATA),
        typeof(L_TEMP_RECOVERY),
        typeof(L_SHORT_NEWS),
        typeof(L_EVENT_POINT),
        typeof(L_TEMP_PREPARE),
    };


    // SQLで追加したらここに追加。
    private System.Type[] typeDataDic = new System.Type[]{
        typeof(M_CARD),
        typeof(M_ASSET_BUNDLE_LIST),
        typeof(M_ASSET_BUNDLE_LIST_2),
        typeof(U_TUTORIAL),
        typeof(L_USER_AVATAR_ITEM),
        typeof(L_USER_AVATAR_BOOK),
        typeof(M_EFFECT)
    };

    #endregion

    #region 内部関数

    // DB_TableBaseを返す
    private DB_TableBase _getDataValue(System.Type type)
    {
        // Built anew on every call from the current field values, so it follows init replacing the
        // objects. Index i must hold the field for typeData[i]; for example typeof(U_QUEST) is at
        // index 2 in typeData, so it returns cU_Quest.
        DB_TableBase[] list = {
            cResult,
            cU_Status,
            cU_Quest,
            cL_TempStatus,
            cU_Transfer,
            cL_TempStage,
            cU_Event,
            cL_Card,
            cL_Payment,
            cL_Config
        };
        // A linear scan using exact Type equality, so a subclass of a registered type does not
        // match and yields null.
        for (int i = 0; i < typeData.Length;i++)
        {
            if(typeData[i] == type) return list[i];
        }

        // A type that is not in typeData gives null, which makes setParam and copyParam return
        // without effect.
        return null;
    }

    // Listを返す
    private System.Object _getDataList(System.Type type)
    {
        // Same position-for-position pairing as _getDataValue, here against typeDataList. Returned
        // as object, because the lists have different element types; setParams and copyParams cast
        // it back to List<T>.
        System.Object[] list = {
            listM_Avatar,
            listM_AvatarItem,
            listM_MasterManagement,
            listL_BonusReward,
            listL_Payment,
            listL_PaymentItem,
            listL_UserAvatar,
            listL_UserAvatarItem,
            listL_UserAvatarChange,
            listL_Friend,
            listM_Event,
            listM_EventQuest,
            listU_Deck,
            listU_DeckStatus,
            listU_QuestDetail,
            listU_Event,
            listU_EventDetail,
            listL_Book,
            listL_Card,
            listL_SpecialGacha,
            listL_GachaRate,
            listL_GachaList,
            listL_Mission,
            listL_Present,
            listL_Reward,
            listL_UserAvatarBook,
            listL_UserAvatarMaterial,
            listM_Area,
            listM_Attribute,
            listM_AvatarItemRankUpMaterialItem,
            listM_BattleSound,
            listM_Character,
            listM_Effect,
            listM_HomeBanner,
            listM_Information,
            listM_Music,
            listM_Quest,
            listM_Setting,
            listM_Sound,
            listM_Stage,
            listM_Target,
            listM_TargetCharacter,
            listM_TargetSet,
            listM_Text,
            listM_TutorialNaviList,
            listM_UserManagement,
            listL_LoginBonus,
            listL_RookieBonus,
            listL_ItemInfo,
            listIdList,
            listL_Exchange,
            listL_ExchangeItem,
            listDeleteCardIdList,
            listDeleteAvatarItemIdList,
            listL_TempFriend,
            listL_TempDeck,
            listL_TempAvatarSkill,
            listL_TempBattleSkill,
            listL_TempCastStatus,
            listL_TempSkillUpper,
            listL_TempSkill,
            listL_TempEnemy,
            listL_TempEnemyDetail,
            listL_TempEnemyDrop,
            listL_TempEventPoint,
            listL_TempCoin,
            listL_TempTreasure,
            listL_TempNote,
            listL_TempBonusCharacter,
            listL_TempBonusSymbol,
            listL_TempBonusVolume,
            listL_TempSignboard,
            listL_DeckStatus,
            listL_DeckSpecialCard,
            listIntList,
            listCntList,
            listL_TempResultItem,
            listL_Dialog,
            listL_SyncTable,
            listM_GachaList,
            listM_Information,
            listM_Skill,
            listM_SkillDetail,
            listM_SkillGrowth,
            listM_SkillTarget,
            listQuest_Limit_Check_Data,
            listL_TempRecovery,
            listL_ShortNews,
            listL_EventPoint,
            listL_TempPrepare
        };
        // The first index whose type equals the argument decides the result, so for a type listed
        // twice only the first position is ever returned.
        for (int i = 0; i < typeDataList.Length; i++)
        {
            if (typeDataList[i] == type) return list[i];
        }

        // Unregistered types give null; the callers' cast of null to List<T> succeeds, and they
        // then return early.
        return null;
    }

    // Dictionaryを返す
    private System.Object _getDataDic(System.Type type)
    {
        // Must follow the order of typeDataDic exactly; the result is cast to Dictionary<string,
        // T> by setParamDic and mergeParamDic.
        System.Object[] list =
        {
            dicM_Card,
            dicM_AssetBundleList,
            dicM_AssetBundleList2,
            dicU_Tutorial,
            dicL_UserAvatarItem,
            dicL_UserAvatarBook,
            dicM_Effetct
        };

        // Exact type match, first hit wins, as in the other two lookups.
        for (int i = 0; i < typeDataDic.Length; i++)
        {
            if (typeDataDic[i] == type) return list[i];
        }

        // Null here makes setParamDic do nothing and makes mergeParamDic return null.
        return null;
    }

    #endregion

    /// <summary>
    /// 初期化
    /// </summary>
    public void init ()
    {
        // Table
        cResult = new RESULT();
        // Each record is replaced by a fresh default instance; code that kept a reference to an
        // earlier instance keeps the old object and its values.
        cU_Status = new U_STATUS();
        cU_Quest = new U_QUEST();
        cL_TempStatus = new L_TEMP_STATUS();
        cU_Transfer = new U_TRANSFER();
        cL_TempStage = new L_TEMP_STAGE();
        cU_Event = new U_EVENT();
        cL_Card = new L_CARD();
        cL_Payment = new L_PAYMENT();
        cL_Config = new L_CONFIG();
        
        // List
        listM_Avatar = new List<M_AVATAR>();
        // Every list is a new empty one, so calling init again drops all previously loaded rows
        // from this instance while earlier references keep their old lists.
        listM_AvatarItem = new List<M_AVATAR_ITEM>();
        listM_MasterManagement = new List<M_MASTER_MANAGEMENT>();
        listL_BonusReward = new List<L_BONUS_REWARD>();
        listL_Payment = new List<L_PAYMENT>();
        listL_PaymentItem = new List<L_PAYMENT_ITEM>();
        listL_UserAvatar = new List<L_USER_AVATAR>();
        listL_UserAvatarItem = new List<L_USER_AVATAR_ITEM>();
        listL_UserAvatarChange = new List<L_USER_AVATAR_CHANGE>();
        listL_Friend = new List<L_FRIEND>();
        listM_Event = new List<M_EVENT>();
        listM_EventQuest = new List<M_EVENT_QUEST>();
        listU_Deck = new List<U_DECK>();
        listU_DeckStatus = new List<U_DECK_STATUS>();
        listU_QuestDetail = new List<U_QUEST_DETAIL>();
        listU_Event = new List<U_EVENT>();
        listU_EventDetail = new List<U_EVENT_DETAIL>();
        listL_Book = new List<L_BOOK>();
        listL_Card = new List<L_CARD>();
        listL_SpecialGacha = new List<L_SPECIAL_GACHA>();
        listL_GachaRate = new List<L_GACHA_RATE>();
        listL_GachaList = new List<L_GACHA_LIST>();
        listL_Mission = new List<L_MISSION>();
        listL_Present = new List<L_PRESENT>();
        listL_Reward = new List<L_REWARD>();
        listL_UserAvatarBook = new List<L_USER_AVATAR_BOOK>();
        listL_UserAvatarMaterial = new List<L_USER_AVATAR_MATERIAL>();
        listM_Area = new List<M_AREA>();
        listM_Attribute = new List<M_ATTRIBUTE>();
        listM_AvatarItemRankUpMaterialItem = new List<M_AVATAR_ITEM_RANK_UP_MATERIAL_ITEM>();
        listM_BattleSound = new List<M_BATTLE_SOUND>();
        listM_Character = new List<M_CHARACTER>();
        listM_Effect = new List<M_EFFECT>();
        listM_HomeBanner = new List<M_HOME_BANNER>();
        listM_Information = new List<M_INFORMATION>();
        listM_Music = new List<M_MUSIC>();
        listM_Quest = new List<M_QUEST>();
        listM_Setting = new List<M_SETTING>();
        listM_Sound = new List<M_SOUND>();
        listM_Stage = new List<M_STAGE>();
        listM_Target = new List<M_TARGET>();
        listM_TargetCharacter = new List<M_TARGET_CHARACTER>();
        listM_TargetSet = new List<M_TARGET_SET>();
        listM_Text = new List<M_TEXT>();
        listM_TutorialNaviList = new List<M_TUTORIAL_NAVI_LIST>();
        listM_UserManagement = new List<M_USER_MANAGEMENT>();
        listL_LoginBonus = new List<L_LOGIN_BONUS>();
        listL_RookieBonus = new List<L_ROOKIE_BONUS>();
        listL_ItemInfo = new List<L_ITEM_INFO>();
        listIdList = new List<ID_LIST>();
        listL_Exchange = new List<L_EXCHANGE>();
        listL_ExchangeItem = new List<L_EXCHANGE_ITEM>();
        listDeleteCardIdList = new List<DELETE_CARD_ID_LIST>();
        listDeleteAvatarItemIdList = new List<DELETE_AVATAR_ITEM_ID_LIST>();
        listL_TempFriend = new List<L_TEMP_FRIEND>();
        listL_TempDeck = new List<L_TEMP_DECK>();
        listL_TempAvatarSkill = new List<L_TEMP_AVATAR_SKILL>();
        listL_TempBattleSkill = new List<L_TEMP_BATTLE_SKILL>();
        listL_TempCastStatus = new List<L_TEMP_CAST_STATUS>();
        listL_TempSkillUpper = new List<L_TEMP_SKILL_UPPER>();
        listL_TempSkill = new List<L_TEMP_SKILL>();
        listL_TempEnemy = new List<L_TEMP_ENEMY>();
        listL_TempEnemyDetail = new List<L_TEMP_ENEMY_DETAIL>();
        listL_TempEnemyDrop = new List<L_TEMP_ENEMY_DROP>();
        listL_TempEventPoint = new List<L_TEMP_EVENT_POINT>();
        listL_TempCoin = new List<L_TEMP_COIN>();
        listL_TempTreasure = new List<L_TEMP_TREASURE>();
        listL_TempNote = new List<L_TEMP_NOTE>();
        listL_TempBonusCharacter = new List<L_TEMP_BONUS_CHARACTER>();
        listL_TempBonusSymbol = new List<L_TEMP_BONUS_SYMBOL>();
        listL_TempBonusVolume = new List<L_TEMP_BONUS_VOLUME>();
        listL_TempSignboard = new List<L_TEMP_SIGNBOARD>();
        listL_DeckStatus = new List<L_DECK_STATUS>();
        listL_DeckSpecialCard = new List<L_DECK_SPECIAL_CARD>();
        listIntList = new List<INT_LIST>();
        listCntList = new List<CNT_LIST>();
        listL_TempResultItem = new List<L_TEMP_RESULT_ITEM>();
        listL_Dialog = new List<L_DIALOG>();
        listL_SyncTable = new List<L_SYNC_TABLE>();
        listM_GachaList = new List<M_GACHA_LIST>();
        listM_Skill = new List<M_SKILL>();
        listM_SkillDetail = new List<M_SKILL_DETAIL>();
        listM_SkillGrowth = new List<M_SKILL_GROWTH>();
        listM_SkillTarget = new List<M_SKILL_TARGET>();
        listQuest_Limit_Check_Data = new List<QUEST_LIMIT_CHECK_DATA>();
        listL_TempRecovery = new List<L_TEMP_RECOVERY>();
        listL_ShortNews = new List<L_SHORT_NEWS>();
        listL_EventPoint = new List<L_EVENT_POINT>();
        listL_TempPrepare = new List<L_TEMP_PREPARE>();

        // Dictionary
        dicM_Card = new Dictionary<string, M_CARD>();
        // The dictionaries start empty; setParamDic and mergeParamDic then fill these instances in
        // place.
        dicM_AssetBundleList = new Dictionary<string, M_ASSET_BUNDLE_LIST>();
        dicM_AssetBundleList2 = new Dictionary<string, M_ASSET_BUNDLE_LIST_2>();
        dicU_Tutorial = new Dictionary<string, U_TUTORIAL>();
        dicL_UserAvatarItem = new Dictionary<string, L_USER_AVATAR_ITEM>();
        dicL_UserAvatarBook = new Dictionary<string, L_USER_AVATAR_BOOK>();
        dicM_Effetct = new Dictionary<string, M_EFFECT>();
    }

    /// <summary>
    /// 各テーブルデータをセットする
    /// </summary>
    /// <param name="dicJson"></param>
    public void setParam<T>(Dictionary<string, System.Object> dicJson)
    {
        // 対象Tableを取得する
        DB_TableBase cData = _getDataValue(typeof(T));

        // Returns silently when no JSON was given or when T is not registered in typeData or its
        // field is null, so a wrong type argument leaves the data unchanged without an error.
        if (dicJson == null || cData == null) return;

        // クラスの型情報を取得する
        var dataType = typeof(T);

        // プロパティ名をキーにdicJsonの値を設定する。
        var properties = dataType.GetProperties();
        // Goes over every public property of T; the properties are written on the stored record
        // itself, so the record instance keeps its identity and only its values change.
        for (int i = 0; i < properties.Length; i++)
        {
            // A property with no key of the same name in the JSON keeps its current value, so a
            // partial object updates just the fields it names.
            if (!dicJson.ContainsKey(properties[i].Name)) continue;

            // The branch is chosen by the property's declared type, then by the runtime type of
            // the JSON value, since the same field may arrive as a number or as a string.
            if (typeof(int) == properties[i].PropertyType)
            {
                // Calling GetType on the value means a JSON null for an int or float property
                // throws NullReferenceException here.
                if (typeof(string) == dicJson[properties[i].Name].GetType())
                {
                    // All non-digit characters are removed before parsing: "1,200" becomes 1200
                    // and "-12.5" becomes 125. A string with no digits leaves an empty string, and
                    // int.Parse then throws FormatException; more digits than an int can hold
                    // throw OverflowException.
                    properties[i].SetValue(cData, int.Parse(Regex.Replace(
                        (string) dicJson[properties[i].Name], "[^0-9]", string.Empty)),
                        null);
                }
                else
                {
                    // The value is unboxed as Int64, which only succeeds when the JSON parser
                    // produced a long; any other boxed type throws InvalidCastException. The cast
                    // to int then keeps the low 32 bits in the default unchecked context, so
                    // 4294967297 becomes 1.
                    properties[i].SetValue(cData, (int) (System.Int64) dicJson[properties[i].Name],
                        null);
                }
            }
            else if (typeof(float) == properties[i].PropertyType)
            {
                // A JSON number with a fraction arrives as double and is narrowed to float, so it
                // may lose precision beyond about seven significant digits.
                if (typeof(double) == dicJson[properties[i].Name].GetType())
                {
                    properties[i].SetValue(cData, (float) (System.Double) dicJson[properties[i].Name],
                        null);
                }
                else if (typeof(System.Int64) == dicJson[properties[i].Name].GetType())
                {
                    // A whole JSON number arrives as Int64 and is converted to the nearest float;
                    // for example 3 becomes 3.0f.
                    properties[i].SetValue(cData, (float) (System.Int64) dicJson[properties[i].Name],
                        null);
                }
                else if (typeof(string) == dicJson[properties[i].Name].GetType())
                {
                    // A numeric string is parsed as double with the current culture's number
                    // format and then narrowed to float, so "1.5" parses as 1.5 only where the
                    // culture uses a dot as the decimal separator.
                    properties[i].SetValue(cData,
                        (float) (double.Parse((string) dicJson[properties[i].Name])),
                        null);
                }
                else if (typeof(float) == dicJson[properties[i].Name].GetType())
                {
                    properties[i].SetValue(cData,
                        (float.Parse((string) dicJson[properties[i].Name])),
                        null);
                }
            }
            else if (properties[i].Name == "CODE")
            {
                properties[i].SetValue(cData, (string) dicJson[properties[i].Name], null);
            }
            else
            {
                // Every other property is assigned the JSON value cast to string; a JSON null is
                // stored as null, while a boxed number or bool throws InvalidCastException at the
                // cast.
                properties[i].SetValue(cData, (string) dicJson[properties[i].Name], null);
            }
        }
    }

    /// <summary>
    /// 各テーブルリストデータの総入れ替え更新を行います。
    /// </summary>
    /// <param name="dicJson"></param>
    public void setParams<T>(Dictionary<string, System.Object> dicJson) where T : new()
    {
        // 対象Tableを取得する
        var cDataList = (List<T>)_getDataList(typeof(T));

        // A null or unregistered target makes the method return before the list is touched, so the
        // old rows stay in place.
        if (dicJson == null || cDataList == null) return;

        // クラスの型情報を取得する
        var dataType = typeof(T);

        // プロパティ名をキーにdicJsonの値を設定する。
        var properties = dataType.GetProperties();

        // 一度、初期化しておく
        for (int i = 0; i < cDataList.Count; i++)
        {
            // Each slot is set to the default of T before the list is cleared, so the list holds
            // no references to the old rows between the two steps.
            cDataList[i] = default(T);
        }

        // From here the stored list is empty, so it ends up holding exactly the rows built from
        // this JSON and nothing from before.
        cDataList.Clear();

        // dicJson
        foreach (var key in dicJson.Keys)
        {
            // Table定義クラスで新たに定義する
            var data = (T) Activator.CreateInstance(typeof(T));

            // The keys of the outer dictionary are only used to reach the rows; each value must be
            // a Dictionary<string, object> holding one row, or the cast throws
            // InvalidCastException. Rows are added in the enumeration order of dicJson.
            for (int i = 0; i < properties.Length; i++)
            {
                // Fields missing from a row keep the defaults that T's parameterless constructor
                // gives them.
                if (!((Dictionary<string, System.Object>) dicJson[key]).ContainsKey(properties[i].Name)) continue;

                if (typeof(int) == properties[i].PropertyType)
                {
                    if (typeof(string) == ((Dictionary<string, System.Object>) dicJson[key])[properties[i].Name].GetType())
                    {
                        // Same digit stripping as in setParam: "007" becomes 7, and a value with
                        // no digits throws FormatException, which leaves the list holding only the
                        // rows added before the failing one.
                        properties[i].SetValue(data,
                            int.Parse(Regex.Replace(
                                (string)
                                    ((Dictionary<string, System.Object>) dicJson[key])[properties[i].Name],
                                "[^0-9]", string.Empty)),
                            null);
                    }
                    else
                    {
                        // The row value must be a boxed Int64; the int cast keeps the low 32 bits.
                        properties[i].SetValue(data,
                            (int) (System.Int64) ((Dictionary<string, System.Object>) dicJson[key])[properties[i].Name],
                            null);
                    }
                }
                else if (typeof(float) == properties[i].PropertyType)
                {
                    if (typeof(double) ==
                        ((Dictionary<string, System.Object>) dicJson[key])[properties[i].Name].GetType())
                    {
                        properties[i].SetValue(data,
                            (float)
                                (System.Double)
                                    ((Dictionary<string, System.Object>) dicJson[key])[properties[i].Name],
                            null);
                    }
                    else if (typeof(System.Int64) ==
                             ((Dictionary<string, System.Object>) dicJson[key])[properties[i].Name].GetType())
                    {
                        properties[i].SetValue(data,
                            (float)
                                (System.Int64)
                                    ((Dictionary<string, System.Object>) dicJson[key])[properties[i].Name],
                            null);
                    }
                    else if (typeof(string) ==
                             ((Dictionary<string, System.Object>) dicJson[key])[properties[i].Name].GetType())
                    {
                        properties[i].SetValue(data,
                            (float)
                                (double.Parse((string)
                                    ((Dictionary<string, System.Object>) dicJson[key])[properties[i].Name])),
                            null);
                    }
                    else if (typeof(float) ==
                             ((Dictionary<string, System.Object>) dicJson[key])[properties[i].Name].GetType())
                    {
                        properties[i].SetValue(data,
                            (float.Parse(
                                (string)
                                    ((Dictionary<string, System.Object>) dicJson[key])[properties[i].Name])),
                            null);
                    }
                }
                else if (properties[i].Name == "CODE")
                {
                    properties[i].SetValue(data, (string) ((Dictionary<string, System.Object>) dicJson[key])[properties[i].Name], null);
                }
                else
                {
                    properties[i].SetValue(data, (string) ((Dictionary<string, System.Object>) dicJson[key])[properties[i].Name], null);
                }
            }

            // A row is added only after all of its properties are set, so an exception partway
            // through a row never adds a half-filled row.
            cDataList.Add(data);
        }
    }

    /// <summary>
    /// 各テーブル辞書型データをセットします。
    /// </summary>
    /// <param name="dicJson"></param>
    /// <param name="sKeyParam"></param>
    public void setParamDic<T>(Dictionary<string, System.Object> dicJson, string sKeyParam) where T : new()
    {
        // 対象Tableを取得する
        var cDataDic = (Dictionary<string, T>)_getDataDic(typeof(T));

        // The dictionary is left untouched when the JSON is null or T is not registered in
        // typeDataDic.
        if (dicJson == null || cDataDic == null) return;

        // クラスの型情報を取得する
        var dataType = typeof(T);

        // プロパティ名をキーにdicJsonの値を設定する。
        var properties = dataType.GetProperties();
        //sKeyParamのPropertyインデックスを取得する
        int iKey = -1;
        // Finds the index of the property whose name equals sKeyParam exactly, case included; the
        // first match is used.
        for (int i = 0; i < properties.Length; i++)
        {
            if (properties[i].Name == sKeyParam)
            {
                // iKey points into properties, so properties[iKey].Name is sKeyParam itself and is
                // used below as the key to read from each row.
                iKey = i;
                break;
            }
        }
        // keyのparamが見つからない場合は抜ける。
        if (iKey < 0) return;

        // 初期化
        cDataDic.Clear();

        // dicJson
        foreach (var key in dicJson.Keys)
        {
            // The row must contain the key field, or the indexer throws KeyNotFoundException; a
            // null value throws NullReferenceException at ToString. A number becomes its text, so
            // an Int64 value of 12 gives the dictionary key "12".
            string sKeyData = ((Dictionary<string, System.Object>) dicJson[key])[((System.Reflection.MemberInfo) properties[iKey]).Name]
                .ToString();

            //押しkeyが見つからない場合は何もしない
            if (string.IsNullOrEmpty(sKeyData) || cDataDic.ContainsKey(sKeyData)) continue;

            // Table定義クラスで新たに定義する
            var data = (T) Activator.CreateInstance(typeof(T));

            // For a row that passes the key check, every property is filled with the same
            // conversion rules as setParams; the key property itself is also set from its own
            // field.
            for (int i = 0; i < properties.Length; i++)
            {
                if (!((Dictionary<string, System.Object>) dicJson[key]).ContainsKey(properties[i].Name)) continue;

                if (typeof(int) == properties[i].PropertyType)
                {
                    if (typeof(string) == ((Dictionary<string, System.Object>) dicJson[key])[properties[i].Name].GetType())
                    {
                        properties[i].SetValue(data,
                            int.Parse(Regex.Replace(
                                (string)
                                    ((Dictionary<string, System.Object>) dicJson[key])[properties[i].Name],
                                "[^0-9]", string.Empty)),
                            null);
                    }
                    else
                    {
                        properties[i].SetValue(data,
                            (int) (System.Int64) ((Dictionary<string, System.Object>) dicJson[key])[properties[i].Name],
                            null);
                    }
                }
                else if (typeof(float) == properties[i].PropertyType)
                {
                    if (typeof(double) ==
                        ((Dictionary<string, System.Object>) dicJson[key])[properties[i].Name].GetType())
                    {
                        properties[i].SetValue(data,
                            (float)
                                (System.Double)
                                    ((Dictionary<string, System.Object>) dicJson[key])[properties[i].Name],
                            null);
                    }
                    else if (typeof(System.Int64) ==
                             ((Dictionary<string, System.Object>) dicJson[key])[properties[i].Name].GetType())
                    {
                        properties[i].SetValue(data,
                            (float)
                                (System.Int64)
                                    ((Dictionary<string, System.Object>) dicJson[key])[properties[i].Name],
                            null);
                    }
                    else if (typeof(string) ==
                             ((Dictionary<string, System.Object>) dicJson[key])[properties[i].Name].GetType())
                    {
                        properties[i].SetValue(data,
                            (float)
                                (double.Parse((string)
                                    ((Dictionary<string, System.Object>) dicJson[key])[properties[i].Name])),
                            null);
                    }
                    else if (typeof(float) ==
                             ((Dictionary<string, System.Object>) dicJson[key])[properties[i].Name].GetType())
                    {
                        properties[i].SetValue(data,
                            (float.Parse(
                                (string)
                                    ((Dictionary<string, System.Object>) dicJson[key])[properties[i].Name])),
                            null);
                    }
                }
                else if (properties[i].Name == "CODE")
                {
                    properties[i].SetValue(data,
                        (string) ((Dictionary<string, System.Object>) dicJson[key])[properties[i].Name], null);
                }
                else
                {
                    properties[i].SetValue(data,
                        (string) ((Dictionary<string, System.Object>) dicJson[key])[properties[i].Name], null);
                }
            }

            // Because rows with an empty key or an already used key are skipped before this point,
            // the first row seen for each key wins; for example, two rows that both have a key
            // value of 5 leave only the earlier one under "5".
            cDataDic.Add(sKeyData, data);
        }
    }

    /// <summary>
    /// 各テーブルデータをセットする
    /// </summary>
    /// <param name="data"></param>
    public void copyParam<T>(T data)
    {
        // 対象Tableを取得する
        DB_TableBase cData = _getDataValue(typeof(T));

        // A null argument or an unregistered T returns without any change to the stored record.
        if (data == null || cData == null) return;

        // Delegates to the record's own copy method, so the stored instance keeps its identity and
        // which values move is decided by DB_TableBase.
        cData.copy(data);
    }

    /// <summary>
    /// 各テーブルリストデータの総入れ替え更新を行います。
    /// </summary>
    /// <param name="data"></param>
    public void copyParams<T>(List<T> data)
    {
        // 対象Tableを取得する
        var cDataList = (List<T>)_getDataList(typeof(T));

        // Returns early for a null source or an unregistered T; an empty source list is not an
        // early return and leaves the stored list empty.
        if (data == null || cDataList == null) return;

        // 一度、初期化しておく
        cDataList.Clear();
        // The stored list receives the same element objects, not new ones, so changing an element
        // through the source list also changes the stored row.
        foreach (var tmp in data)
        {
            cDataList.Add(tmp);
        }
    }
    /// <summary>
    /// SQLを流す際に実行するテーブルリスト
    /// </summary>
    /// <returns></returns>
    public Type[] GetTypeData()
    {
        // Returns the array itself rather than a copy, so writing into the result changes which
        // record _getDataValue finds at that index.
        return typeData;
    }

    /// <summary>
    /// 定期的にSQLを流す際に実行するテーブルリスト
    /// </summary>
    /// <returns></returns>
    public Type[] GetTypeDataList()
    {
        // Returns the internal array, including the repeated M_INFORMATION entry; writing into it
        // changes later lookups in _getDataList.
        return typeDataList;
    }

    /// <summary>
    ///　必要なテーブルデータのマージ処理
    /// </summary>
    /// <param name="dicSrc"></param>
    public Dictionary<string, T> mergeParamDic<T>(Dictionary<string, T> dicSrc) where T : new()
    {
        // Unlike setParamDic, this method does not clear anything first: rows that are already
        // stored and missing from dicSrc are kept.
        var data = (Dictionary<string, T>)_getDataDic(typeof(T));

        // Whichever argument is missing, the stored dictionary is returned as it is, which is null
        // when T is not registered in typeDataDic.
        if (dicSrc == null || data == null)
        {
            return data;
        }

        // Every source key is upserted one by one; for example stored {"1","2"} merged with source
        // {"2","3"} ends with "1" unchanged, "2" replaced and "3" added.
        foreach (var key in dicSrc.Keys)
        {
            if (data.ContainsKey(key))
            {
                // The stored entry is replaced by the source object itself, so later changes to
                // that object through dicSrc also appear here.
                data[key] = dicSrc[key];
            }
            else
            {
                data.Add(key, dicSrc[key]);
            }
        }
        // The caller receives the stored dictionary, not a copy, so changes made to the result go
        // straight into the singleton's data.
        return data;
    }
}
