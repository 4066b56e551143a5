/*
 * Gathers game-wide constants and enums: server and platform values, local storage folders,
 * frame-rate levels, audio asset names, input thresholds, concurrency caps and the types used by
 * card screens and sorting. The storage paths are static fields computed from
 * InternalDataPath.getInternalDataPath() when the type initialises. Several enums carry explicit
 * or aliased values, so adding or reordering members can shift their numbers.
 */
using UnityEngine;

public class MC_Def {
    public enum E_DEFAULT_LAYER { FG_UI = 9 }  // layer drawn in front of the UI
    // 基本情報
    public const string BASE_SCHEME = "https";
    public const string BASE_URL = "https://api.game.example/";
	public const int PLATFORM = 2;

    // 保存先情報
    public static string LOCAL_SAVEPOINT_DIR = (string.Concat(InternalDataPath.getInternalDataPath(), "/LocalData/"));
    /// <summary>
    /// This is the same LocalData folder as LOCAL_SAVEPOINT_DIR. These paths are static rather than
    /// const because their value comes from a runtime call.
    /// </summary>
    public static string LOCAL_SAVECACHE_DIR = (string.Concat(InternalDataPath.getInternalDataPath(), "/LocalData/"));
    public static string LOCAL_ASSETBUNDLE_DIR = (string.Concat(InternalDataPath.getInternalDataPath(), "/"));

    // FPS
    public static int FPS_LV1 = 20;
    public static int FPS_LV2 = 30;
    public static int FPS_LV3 = 45;
    public static int FPS_LV4 = 60;
    public static int FPS_LV5 = 120;
    /// <summary>
    /// This is static, not const, so it copies FPS_LV2's value (30) at type initialisation; later
    /// changes to FPS_LV2 do not carry over.
    /// </summary>
    public static int FPS_DEFAULT = FPS_LV2;

    // VSYNC
    public static int VSYNC_COUNT = 0;

    // READ_ONLY FILE IDENTIFIER
    public const string RES_FONT = "Font";

    /// <summary>
    /// OTHER is 0, so IOS and ANDROID take 1 and 2 by position.
    /// </summary>
    public enum E_PLATFORM{
        OTHER = 0,
        IOS,
        ANDROID
    };

    // リソース名
    public const string TEX_NAME_SYS = "MC_SP_Common";

    // BGM名
    public const string BGM_MAIN = "Ghost_Rule_Master1";
    public const string BGM_ROOTERS_SONG = "Rooters_Song_Master1";
    public const string BGM_ROOTERS_INST = "BGM_ROOTERS";

    // SE名
    public const string SE_CLICK_OK = "ClickSound_OK";
    public const string SE_CLICK_CANCEL = "ClickSound_Cancel";
    public const string SE_CLICK_TIPS = "SE-C01-0929_4416";

    // VO名
    public const string VO_TITLE_CALL = "miku_voice_001";
    public const string VO_START_CALL = "miku_voice_002";

    // パフォーマンス基準
    public static float DEFAULT_FADE_TIME = 0.4f;
    public static float LONG_TAP_TIME = 1.0f; // ロングタップ判定時間
    public static float SWIPE_DISTANCE = 40.0f; // スワイプ判定幅

    // プロセス実行上限
    public static int MULTIPLE_API_CONNECT_NUM = 1;
    /// <summary>
    /// API connections run one at a time, while up to 20 asset connections may be open together.
    /// </summary>
    public static int MULTIPLE_ASSET_CONNECT_NUM = 20;
    public static int MULTIPLE_BGM_PLAY_NUM = 1;
    public static int MULTIPLE_SE_PLAY_NUM = 4;

    public enum E_NAVI_TYPE {
        NONE,
        TIPS,
        WINDOW
    };
    // Clickサウンドタイプ
    public enum ClickSoundType {
        None,
        OK,
        Cancel,
    }

    // 並び順
    public enum SortOrder {
        /// <summary>
        /// Asc is 1 and Desc is -1, so the int value works as a sign that reverses a comparison
        /// when multiplied in.
        /// </summary>
        Asc   = 1,
        Desc  = -1,
    }

    // キャラクター
    public enum E_CHARA_TYPE {
        /// <summary>
        /// NONE is 100 rather than 0 because ENEMY holds 0. The values 20, 1001 and 20000 sit
        /// outside the 1–6 range of the single members.
        /// </summary>
        NONE        = 100,
        ENEMY       = 0,
        MIKU        = 1,
        RIN         = 2,
        LEN         = 3,
        LUKA        = 4,
        KAITO       = 5,
        MEIKO       = 6,
        UNIT        = 20,
        RIN_LEN     = 1001,
        ALL         = 20000
    };

    // カード画面
    public enum E_CARD_SCENE {
        NONE,
        EDIT,
        STRENGTHEN,
        STRENGTHEN_SELECT,
        LIMITBREAK,
        LIMITBREAK_SELECT,
        SELL,
        BOX,
        /// <summary>
        /// MAX follows the last screen, so its value (8) equals the number of entries before it,
        /// NONE included.
        /// </summary>
        MAX
    };

    // カード種類
    public enum E_CARD_TYPE {
        CUT_IN,
        CARD_M,   // 画面中
        CARD_S,   // 画面左右
    };

    public class CardSortData {
        public CardSortType SortType;
        public SortOrder    Order;
    }

    // カードの入手種類
    public enum CardCategory
    {
        Normal,
        LimitBreak,
        Mix,
        Gold,
    }

    // レア度のソート可能な型
    public enum CardRarity
    {
        NONE,
        Normal,
        NormalPlus,
        Rare,
        RarePlus,
        SRare,
        SRarePlus,
        SSRare,
        SSRarePlus,
        /// <summary>
        /// Members run from lowest to highest, so the int values rank rarity; MAX is 9.
        /// </summary>
        MAX
    }

    // カードの編集リストに表示するタイプ
    public enum CardOwnType
    {
        None,
        Owned,
        Owning,
        /// <summary>
        /// Unowned and None are both 0 and compare equal.
        /// </summary>
        Unowned = None
    }

    // カードのソート可能な型
    public enum CardSortType
    {
        None,           
        Attack,         //攻撃力
        Defense,        //防御力
        HP,             //HP
        StrengthenCard, //強化率
        Cost,           //コスト
        Rarity,         //レア度(仕様書にはないけど追加)
        Favorite,       //お気に入り登録
        GotDate,        //入手日時
        Level,          //レベル
        BookId,         //図鑑ID
        CardId,         //カードID
        Id              //ID
    }

    // カード画像のサイズ種類
    public enum CardSpriteSize
    {
        Small,      // S
        Medium,     // M
        Large,      // L
    }
    public struct CardSpriteSizeName
    {
        public const string Small  = "_S";
        public const string Medium = "_M";
        public const string Large  = "_L";
    }

    // カード画像上のラベルタイプ
    public enum CardViewLabelType
    {
        /// <summary>
        /// The values match CardSortType through BookId (10). After that they differ: Id is 12
        /// there but 11 here, and Name and Type exist only here.
        /// </summary>
        None,
        Attack,     //攻撃
        Defense,    //防御
        HP,         //HP
        Strengthen, //強化率
        Cost,       //コスト
        Rarity,     //レアリティ
        Favorite,   //お気に入り
        GotDate,    //入手日時
        Level,      //レベル
        BookId,     //図鑑ID
        Id,         //ID
        Name,       //名前
        Type        //属性
    }
}
