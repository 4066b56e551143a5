/*
 * Holds the constants, lookup tables and enumerations shared by the quest map and the card battle:
 * move and warp timings, scales and sizes, sort priorities, asset bundle names, scene hierarchy
 * paths, effect, sound and window names, and the enums for skills, targets, ailments, items and
 * sounds. The class has no instance state or behaviour; every member is either const or static.
 * Several string arrays list their entries in the same order as an enum, so an enum value cast to
 * int lines up with an array slot. Some enums reuse a value under a second name or skip numbers,
 * so their values are not always contiguous.
 */
using UnityEngine;

public class MC_QuestDef
{
	public enum E_TARGET_SEARCH_TYPE
	{
		WEIGHT = 0,
		RANDOM,
		/// <summary>
		/// Because NORMAL and WEIGHT share the value 0, a switch cannot have a case for each, and
		/// turning the value back into a name may give either one.
		/// </summary>
		NORMAL = WEIGHT,	// the normal attack searches with WEIGHT
	}//enum E_TARGET_SEARCH_TYPE

	public enum E_BIT { OFF = 0, ON = 1 }
	public enum PARAMETER_FORMAT { NORMAL = 0 }							// IS_PERCENT 0: plain value
	public enum E_CHARA_LAYER { ENEMY = 0 }								// battle enemies on the default layer, under the UI
	public enum E_PASSIVE_SKILL_TYPE { TILE_DAMAGE_S = 50, TILE_DAMAGE_D = 51 }	// SKILL_TYPE, as E_SKILL.PASSIVE_TILE_DAMAGE_S / PASSIVE_TILE_DAMAGE
	public enum E_QUEST_ERROR { PREPARE_API = 1 }
	public enum E_QUEST_LIMIT_FLAG { OK = 1, NG = 2 }						// QUEST_LIMIT_FLAG
	/// <summary>
	/// Values 3 and 4 are left out of this enum, so a status read as an int can fall outside its
	/// named members.
	/// </summary>
	public enum E_QUEST_STATUS { OK = 0, STAMINA_LACKING = 1, TIME_LIMIT_CONSOLE = 2, QUEST_LIMIT_NG = 5 }	// MC_GameMaster.nQuestStatus (3, 4: raid)

	// 巡回用定数
	public const float TIME_MOVE_WALK = 0.25f;			//! 移動所要時間(通常)
	public const float TIME_MOVE_SKATE = 0.3f;			//! 移動所要時間(高速)
	public const float Y_OFFSET_WALK_MIDPOINT = 1.5f;	//! 通常移動時の中継高さ
	public const float TIME_WARP_IN = 0.3f;
	public const float TIME_WARP_OUT = 0.1f;
	public const float TIME_WARP_MOVE = 0.7f;			//! ワープの移動にかかる時間
	public const float TIME_WARP_JUMP = 0.5f;			//! ワープの移動の山の高低差
	public const float SPEED_NORMAL = 1.0f;
	public const float SPEED_UP = 1.5f;
	public const float INTERVAL_TILE_Z_POS = 1.0f;		//! 3D表示時のタイルZ間隔
	public const int PROGRESS_BAR_W = 410;
	public const int PROGRESS_BAR_H = 16;

	// バトル用定数
	public const int DECK_CARD_NUM_MAX = 10;
	public const float TIME_MAP_LONG_TAP = 0.3f;
	public const int MAX_ATTACK_CARD = 3;				//! 一度に使用するカードの数
	public const float TIME_SKILL_WAIT = 0.7f;
	public const float TIME_REPEAT_WAIT = 0.2f;
	public const float TIME_ATTACK_WAIT = 0.5f;
	public const float TIME_ATTACK_WAIT_SKILL = 1.0f;
	public const float TIME_ENEMY_DEAD = 0.6f;
	public const float TIME_MOVE_CARD = 0.2f;
	public const float TIME_MOVE_EFFECT = 0.3f;

	public const float SCALE_ATK_CARD = 1.5f;
	public const float SCALE_ENEMY = 0.7f;

	public const int SIZE_HP_BAR_W = 557;
	public const float SPEED_CIRCLE_ROT_MIN = 0.75f;
	public const float SPEED_CIRCLE_ROT_MAX = 1.5f;
	public const float TIME_SKILL_NAME = 2.0f;

	public const int FONT_SIZE_DAMAGE_S = 0X00000;
	public const int FONT_SIZE_DAMAGE_M = 0X003E8;
	public const int FONT_SIZE_DAMAGE = 0X01388;
	public const int FONT_SIZE_DAMAGE_L = 0X02710;
	public const int FONT_SIZE_DAMAGE_LL = 0X04E20;
	public const int FONT_SIZE_FRY_MESSAGE_S = 0X00018;
	public const int FONT_SIZE_FRY_MESSAGE_M = 0X0001C;
	public const int FONT_SIZE_FRY_MESSAGE = 0X00020;
	public const int FONT_SIZE_FRY_MESSAGE_L = 0X00026;
	public const int FONT_SIZE_FRY_MESSAGE_LL = 0X00030;
	public const int FONT_SIZE_SKILL_NAME = 0X00032;

	public const float RATE_BASE_ATTACK_HIT = 100.0f;
	/// <summary>
	/// The priorities rise in display order from tile (0.0) to player (0.8), leaving gaps such as
	/// 0.2 to 0.4 where a new kind of object can fit.
	/// </summary>
	public const float PRIORITY_TILE = 0.000f;
	public const float PRIORITY_GIMMICK = 0.100f;
	public const float PRIORITY_ITEM = 0.200f;
	public const float PRIORITY_ENEMY = 0.400f;
	public const float PRIORITY_FRIEND = 0.700f;
	public const float PRIORITY_PLAYER = 0.800f;
	public const int MULTIPLE_SE_PLAY_NUM = 2;
	public const int NOT_DENY_CONTINUE = 0;
	/// <summary>
	/// These static fields are not const, so any code can reassign them at runtime and every later
	/// reader sees the new value.
	/// </summary>
	public static int CIRCLE_JUDGE_LV_MAX = 8;			//! オーラサークルのQTE判定最大数
	public static int ATK_ADD_SKILLPOINT_MIN = 50;
	/// <summary>
	/// With MIN at 50 and MAX at 100, the amount a normal attack adds to skill points falls between
	/// 50 and 100.
	/// </summary>
	public static int ATK_ADD_SKILLPOINT_MAX = 100;		//! 通常攻撃でのスキルポイント加算量の幅
	/// <summary>
	/// Holds three bonuses, one for each member before MAX in E_ATTACKER_SYMBOL and
	/// E_ATTACKER_VOLUME.
	/// </summary>
	public static int[] CIRCLE_SYMBOL_BONUS = new int[3]{ 10, 20, 30 };
	public static float	CIRCLE_QUICK_TIME = 0.0f;		//! オーラサークルの外側をタッチしてから表示までの猶予
	public static int	CIRCLE_QUICK_BONUS = 30;			//! クヰックタッチによるオーラサークルQTE判定のボーナス
	public static int	CIRCLE_CHARA_BONUS = 50;			//! キャラタッチによるオーラサークルQTE判定のボーナス
	public const int TILE_JUMP_LARGE_SIZE = 2;
	public static int CIRCLE_NUM = 3;					//! オーラサークルQTEの数
	public const float GRAPHIC_SCALE = 0.457746f;		//! グラフィック倍率
	public const string ASSETBUNDLE_AREA = "area_";
	public const string ASSETBUNDLE_PATH_QUEST = "quest";
	public const string ASSETBUNDLE_PATH_BATTLE_EFFECT = "battle_effect_001";
	public const string ASSETBUNDLE_PATH_BATTLE_PREFABS = "battle_prefabs";
	public const string ASSETBUNDLE_PATH_BATTLE_UI = "battle_uiparts";
	public const string ASSETBUNDLE_PATH_UIPARTS_NAVI = "uiparts_navigation";
	public const string HIERARCHY_QUEST_UI = "Quest_UI";
	public const string HIERARCHY_BATTLE_UI = "Battle_UI";
	/// <summary>
	/// Unlike the other paths, this one ends in a slash, so a child name can be appended directly:
	/// adding "X" gives "Quest/UI_Canvas/X".
	/// </summary>
	public const string HIERARCHY_QUEST_CANVAS = "Quest/UI_Canvas/";
	/// <summary>
	/// The battle paths all start under HIERARCHY_BATTLE_UI, so renaming that root object means
	/// updating every one of these strings.
	/// </summary>
	public const string HIERARCHY_BATTLE_EFFECT = "Battle_UI/PlayerArea/Effect";
	public const string HIERARCHY_BATTLE_CIRCLE = "Battle_UI/PlayerArea/CircleArea";
	public const string HIERARCHY_BATTLE_DECK_BASE = "Battle_UI/PlayerArea/Under/Deck_Base";
	public const string HIERARCHY_BATTLE_PLAYER = "Battle_UI/PlayerArea";
	public const string HIERARCHY_BATTLE_PLAYER_POINT = "Battle_UI/PlayerArea/PlayerPoint";
	public const float DEFAULT_CRITICAL_RATIO = 1.0f;
	public const float CRITICAL_RATIO = 2.0f;
	public const string EFFECT_PLAYER_ATK = "PlayerNormal";
	public const string EFFECT_ENEMY_ATK = "EnemyNormal";
	public const string EFFECT_BONUS_BUF_ATK = "SkillBuffSingle";
	public const string EFFECT_BONUS_HEAL = "SkillHeal";
	public const string EFFECT_BONUS_SKILL_POINT = "SkillPoint";
	public const string EFFECT_STATE_POISON = "Damage_Poison";
	public const float	DAMAGE_SHAKE_TIME = 0.5f;
	public const float	DAMAGE_SHAKE_WIDTH = 40.0f;
	/// <summary>
	/// Used as a format string: formatting it with 3 gives "Music_3".
	/// </summary>
	public const string BGM_STAGE = "Music_{0}";					//! バトルBGM
	public const string SE_INCREASE = "Sound_Increase";				//! スキルポイント増加SE
	public const string SE_S_JUMP = "Sound_Jump";					//! 小移動
	public const string SE_L_JUMP = "Sound_LargeJump";				//! 大移動
	public const string SE_S_DAMAGE = "Sound_SmallDamage";			//! 小ダメージ
	public const string SE_L_DAMAGE = "Sound_LargeDamage";			//! 大ダメージ
	public const string SE_WARP = "Sound_Warp";						//! ワープ
	public const string SE_RECOVERY = "Sound_Recovery";				//! 回復
	public const float BGM_FADE_IN_TIME = 2.0f;						//! BGMのフェードイン時間

	// ウィンドウNameID
	public const string WIN_QUEST_RETIRE = "Win_QuestRetire";
	public const string WIN_QUEST_RE_RETIRE = "Win_ReQuestRetire";
	public const string WIN_BATTLE_CONTINUE = "Win_Continue";
	public const string WIN_BATTLE_RE_CONTINUE = "Win_ReContinue";
	public const string WIN_BATTLE_USE_MIKUCOIN = "Win_UseMikuCoin";
	public const string WIN_BATTLE_NOT_MIKUCOIN = "Win_NotMikuCoin";
	public const string WIN_BATTLE_RETIRE = "Win_BattleRetire";
	public const string WIN_BATTLE_RE_RETIRE = "Win_ReBattleRetire";

	/// <summary>
	/// The nine entries follow the order of E_STATUS_AILMENT (ATK_UP 0 through COUNTER 8) and the
	/// first nine members of E_CAST_STATUS. A new ailment needs an entry here and in
	/// CAST_STATUS_NAME at the same position.
	/// </summary>
	public static string[] ICON_CAST_STATUS = new string[] {
		"Battle_StatusIcon_AttackUp.png",
		"Battle_StatusIcon_DefenseUp.png",
		"Battle_StatusIcon_AttackDown.png",
		"Battle_StatusIcon_DefenseDown.png",
		"Battle_StatusIcon_Poison.png",
		"Battle_StatusIcon_DeadlyPoison.png",
		"Battle_StatusIcon_Darkness.png",
		"Battle_StatusIcon_Freeze.png",
		"Battle_StatusIcon_Counter.png",
	};
	public static string[] CAST_STATUS_NAME = new string[] {
		"歌唱力\nUP",
		"防御力\nUP",
		"歌唱力\nDOWN",
		"防御力\nDOWN",
		"どく",
		"もうどく",
		"くらやみ",
		"フリーズ",
		"ｶｳﾝﾀｰ"
	};
	public static string FRY_MESS_MISS = "ミス！";
	public static string FEY_MESS_COOLTIME = "ｸｰﾙﾀｲﾑ\n";
	public static string FEY_MESS_EXP = "経験値\n";
	public static string FEY_MESS_GP = "GP\n";
	public static string FEY_MESS_YELL = "エール\n";
	/// <summary>
	/// The {0} is filled by string formatting, so a note count of 120 shows as "♪120".
	/// </summary>
	public static string FRY_MESS_NOTE = "♪{0}";
	public static string FRY_MESS_HEART = "♡{0}";
	public static string FRY_MESS_STAR = "★{0}";

	// タイルの移動先判別用
	public enum E_MOVE_DIR
	{
		/// <summary>
		/// Each direction is a bit, and an exit set is the OR of its bits. R_FREE is R_UP | R_DOWN
		/// (1 | 2 = 3), and a tile with exits right-up and left-down is 0x01 | 0x08 = 0x09. The
		/// enum has no Flags attribute, so a combined value prints as a number rather than a list
		/// of names.
		/// </summary>
		DEAD_END = 0X00,
		R_UP	 = 0X01,
		R_DOWN	 = 0X02,
		R_FREE	 = 0X03,
		L_UP	 = 0X04,
		L_DOWN	 = 0X08,
		/// <summary>
		/// R_NON has the same value as DEAD_END, so testing a value against either name gives the
		/// same result.
		/// </summary>
		R_NON	 = 0X00,	// no exit to the right
	};

	// キャラクター属性
	public enum E_CHARA_TYPE
	{
		PLAYER,
		CARD,
		ENEMY,
		ALL,
	};

	// シーン管理用
	public enum E_SCENE : int
	{
		NONE = 0,
		BATTLE,
		QUEST,
		ALL,
	}

	public enum E_STATUS_AILMENT
	{
		ATK_UP,
		DEF_UP ,
		ATK_DOWN,
		DEF_DOWN,
		POISON,
		DEADLY_POISON,
		DARKNESS,
		FREEZE,
		COUNTER,
	}

	public enum E_CAST_STATUS
	{
		BUF_ATK,
		BUF_DEF,
		DEB_ATK,
		DEB_DEF,
		POIZON,
		DEADLY_POIZON,
		DARKNESS,
		FREEZE,
		COUNTER,
		/// <summary>
		/// BUFF, DEBUFF and ALL (9, 10, 11) have no entries in the two nine-item status arrays, so
		/// indexing those arrays with them runs past the end.
		/// </summary>
		BUFF,
		DEBUFF,
		ALL,
	}

	// スキルの種類
	public enum E_SKILL
	{
		NONE = 0,
		ATK,
		HEAL,
		BUFF,
		DEBUFF,
		PLUS_COOLTIME,
		MINUS_COOLTIME,
		PLUS_SKILLPOINT,
		MINUS_SKILLPOINT,
		REPEAT_ATTACK = 11,
		COUNTER_ATTACK = 12,
		POISON = 20,
		/// <summary>
		/// Takes 21 by following POISON; FREEZE and DARKNESS are pinned to 22 and 23, so inserting
		/// a member here would collide with them.
		/// </summary>
		DEADLY_POISON,
		FREEZE = 22,
		DARKNESS = 23,
		PASSIVE_BUFF = 30,
		PASSIVE_DEBUFF = 31,
		PASSIVE_SKILL_BUFF = 32,
		PASSIVE_SKILL_DEBUFF = 33,
		/// <summary>
		/// These two values match E_PASSIVE_SKILL_TYPE.TILE_DAMAGE_S and TILE_DAMAGE_D (50 and 51),
		/// so changing either side breaks the casts between the two enums.
		/// </summary>
		PASSIVE_TILE_DAMAGE_S = 50,
		PASSIVE_TILE_DAMAGE = 51,
		PASSIVE_HP_MAX_UP = 64,
	}

	// ターゲットレンジ
	public enum E_TARGET_RANGE
	{
		ZERO = 0,
		ONE,
		/// <summary>
		/// ALL is 99, which is the same amount the VICTORY_* parameter types stand for.
		/// </summary>
		ALL = 99,
	};

	// ターゲットタイプ
	public enum E_TARGET_TYPE
	{
		NONE	= 0,
		MIKU	= 1,
		RIN		= 2,
		LEN		= 3,
		LUKA	= 4,
		KAITO	= 5,
		MEIKO	= 6,

		UNIT		= 20,
		ACTIVE		= 40,
		/// <summary>
		/// Counting on from ACTIVE (40), PLAYER through NON_ACTIVE take 41 to 46.
		/// </summary>
		PLAYER,
		FRIEND,
		LEADER,
		PLAYER_FRONT,
		PLAYER_BACK,
		NON_ACTIVE,
		CHARACTER_ALL = 50,
		ENEMY = 60,
		/// <summary>
		/// These aliases add no new values: ALLIES_AND_ENEMIES is 50 and TEAM is 60, so a switch
		/// can use only one name of each pair.
		/// </summary>
		ALLIES_AND_ENEMIES = CHARACTER_ALL,	// enemies and allies
		TEAM = ENEMY,						// the enemy team

		/// <summary>
		/// Counting on from 1001, the members up to MI_LE_LU_ME_KA take 1001 to 1005. LE_KA is
		/// pinned to 1008, so the members after it take 1009 to 1011.
		/// </summary>
		RI_LE	= 1001,
		MI_RI_LE,
		MY_RI_LE,
		MI_LE_LU_ME_KA_U,
		MI_LE_LU_ME_KA,
		LE_KA = 1008,
		MY_MI_LU,
		MY_ME_KA,
		MI_RI_LE_LU_ME_U,

		MY_RI = 1240,
		RI_E = 1260,

		MY_LE = 1340,

		MI_RI_LE_LU_ME_KA_U = 20000,
	};

	public enum E_SKILL_TARGET_PARAM_TYPE
	{
		NONE,
		HP,
		DEF,
		ATK,
		MAX_HP,
		STATUS,
		COOL_TIME,
		SKILL_POINT,
		REPEAT_ATK = 23,
		HEAL = 24,
		/// <summary>
		/// Following the rule in the comment, ATK 3 becomes 103, REPEAT_ATK 23 becomes 123 and HEAL
		/// 24 becomes 124.
		/// </summary>
		VICTORY_ATK = 103,			// VICTORY_*: the plain type + 100, for an amount of 99 (all)
		VICTORY_REPEAT_ATK = 123,
		VICTORY_HEAL = 124,
		/// <summary>
		/// The four blocks of ten keep the same order of effects. Each M block is its S block plus
		/// 20 and each BATTLE block is its CARD block plus 50, so CARD_S_HEAL 203 matches
		/// CARD_M_HEAL 223, BATTLE_S_HEAL 253 and BATTLE_M_HEAL 273.
		/// </summary>
		CARD_S_ATK = 201,
		CARD_S_REPEAT_ATK,
		CARD_S_HEAL,
		CARD_S_BUFF_ATK,
		CARD_S_BUFF_DEF,
		CARD_S_COOL_TIME,
		CARD_S_POISON,
		CARD_S_DEADLY_POISON,
		CARD_S_FREEZE,
		CARD_S_DARKNESS,
		CARD_M_ATK = 221,
		CARD_M_REPEAT_ATK,
		CARD_M_HEAL,
		CARD_M_BUFF_ATK,
		CARD_M_BUFF_DEF,
		CARD_M_COOL_TIME,
		CARD_M_POISON,
		CARD_M_DEADLY_POISON,
		CARD_M_FREEZE,
		CARD_M_DARKNESS,
		BATTLE_S_ATK = 251,
		BATTLE_S_REPEAT_ATK,
		BATTLE_S_HEAL,
		BATTLE_S_BUFF_ATK,
		BATTLE_S_BUFF_DEF,
		BATTLE_S_COOL_TIME,
		BATTLE_S_POISON,
		BATTLE_S_DEADLY_POISON,
		BATTLE_S_FREEZE,
		BATTLE_S_DARKNESS,
		BATTLE_M_ATK = 271,
		BATTLE_M_REPEAT_ATK,
		BATTLE_M_HEAL,
		BATTLE_M_BUFF_ATK,
		BATTLE_M_BUFF_DEF,
		BATTLE_M_COOL_TIME,
		BATTLE_M_POISON,
		BATTLE_M_DEADLY_POISON,
		BATTLE_M_FREEZE,
		BATTLE_M_DARKNESS
	}

	public enum E_SKILL_PARAM_BASE_TYPE
	{
		NONE,
		SET_VALUE,
		DEF,
		ATK,
		SKILL_VALUE,
		DAMAGE,
		MAX_HP,
		HP,
		HP_GAP,
		SKILL_TRIGGER,
		SKILL_POINT,
		SKILL_POINT_GAP
	}

	// 索敵設定
	public enum E_ENEMY
	{
		NORMAL = 0,
		BOSS,
		MIMIC,
	};

	public enum E_ITEM
	{
		EXP  = 302,
		GP = 101,
		YELL = 102,
		MIKUCOIN = 1,
		CARD = 201,
		AVATAR = 202,
		MATERIAL = 203,
		NOTE = 301,
		EP = 1001,
		/// <summary>
		/// The values here are item codes, not in order, so MAX (1002, one past EP) is not a member
		/// count and cannot size an array.
		/// </summary>
		MAX = 1002,
	};

	public enum E_ATTACKER_SYMBOL
	{
		STAR = 0,
		NOTE,
		HEART,
		/// <summary>
		/// MAX follows the last real member and so equals the count, 3.
		/// </summary>
		MAX
	}

	public enum E_ATTACKER_VOLUME
	{
		SMALL,
		MIDDLE,
		BIG,
		MAX
	}

	// SE
	public enum E_SE
	{
		J_QUEST_START = 0,
		J_QUEST_GOAL,		//! ゴール
		J_QUEST_NOTE_GET,	//! 音符獲得
		J_QUEST_FRIEND_GET,	//! フレンドカード獲得
		V_QUEST_LV_UP,		//! レベルアップ(ボイス)
		V_QUEST_STAGE_CLEAR,//! ステージクリア(ボイス)
		V_BATTLE_START,		//! バトル開始(ボイス)
		V_BATTLE_WIN,		//! バトル勝利時(ボイス)
		V_BATTLE_RETIRE,	//! リタイア(ボイス)
		S_QUEST_MOVE,		//! 移動時
		S_QUEST_GET_COIN,	//! コイン獲得
		MAX,
		/// <summary>
		/// GET is another name for S_QUEST_GET_COIN (10), so it reads SE_NAME's last entry.
		/// </summary>
		GET = S_QUEST_GET_COIN,	// coin or treasure picked up
	};

	public enum E_BATTLE_SE
	{
		J_BATTLE_START = 0,	// バトル開始
		J_BATTLE_WIN,		// 勝利
		J_BATTLE_LOSE,		// 敗北
		S_MAGICAL_SKILL,	// カードスキル使用
		S_SKILL_COMBO,		// コンボスキル
		S_PERFECT,			// パーフェクト攻撃
		S_ATTACKER_LV_0,	// Attackerレベル = ★☆☆
		S_ATTACKER_LV_1,	// Attackerレベル = ★★☆
		S_ATTACKER_LV_2,	// Attackerレベル = ★★★
		S_ATTACKER_LV_3,	// Attackerレベル = ★♡☆
		S_ATTACKER_LV_4,	// Attackerレベル = ★♡♡
		S_ATTACKER_LV_5,	// Attackerレベル = ★♡★
		S_ATTACKER_LV_6,	// Attackerレベル = ♡♡♡
		S_ATTACKER_LV_7,	// Attackerレベル = ♡♡♪
		/// <summary>
		/// MAX is 14, the length of SE_BATTLE_NAME.
		/// </summary>
		MAX,
		/// <summary>
		/// S_HIT0 is 6, so level n reads slot 6 + n: level 0 gives "se_gauge_level_1" and level 3
		/// gives slot 9, "se_gauge_level_4".
		/// </summary>
		S_HIT0 = S_ATTACKER_LV_0,	// + hit level 0..7
	}

	/// <summary>
	/// The eleven entries follow E_SE from J_QUEST_START (0) to S_QUEST_GET_COIN (10), and E_SE.MAX
	/// is 11, so a new sound needs an entry here at its enum position.
	/// </summary>
	public static string[] SE_NAME = new string[] {
		"SE-Q51_0915_4416",		//! クエスト開始
		"SE-Q52-0920_4416",		//! クエストゴール
		"SE-Q50-0921_4416",		//! 音符獲得
		"SE-Q53-0921_4416",		//! フレンド入手
		"miku_voice_008",		//! レベルアップ
		"miku_voice_007",		//! クエストゴール
		"miku_voice_009",		//! バトル開始
		"miku_voice_016",		//! バトル勝利
		"miku_voice_012",		//! 退却
		"jump_small_yuki",		//! 移動
		"Quest_Sound_GetCoin",	//! コイン獲得
	};

	// SE
	public static string[] SE_BATTLE_NAME = new string[] {
		"se_start",				// バトルスタート
		"se_end_win",			// バトル勝利
		"se_end_lose",			// バトル敗北
		"se_cutin_skill",		// カットシーズスキル
		"se_skill_combo",		// コンボスキル
		"se_gauge_perfect",		// 攻撃パーフェクト
		"se_gauge_level_1",		// 攻撃レベル1
		"se_gauge_level_2",		// 同レベル2
		"se_gauge_level_3",		// 同レベル3
		"se_gauge_level_4",		// 同レベル4
		"se_gauge_level_5",		// 同レベル5
		"se_gauge_level_6",		// 同レベル6
		"se_gauge_level_7",		// 同レベル7
		"se_gauge_level_8",		// 同レベル8
	};
}
