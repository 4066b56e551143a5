/*
 * Holds one enemy's battle data within a group. It covers identity, position slot, name and size,
 * EXP, GP and YELL rewards, current and maximum HP, ATT and DEF, skill and cool-time values, sound
 * and asset names, a drop ID, skill level, trigger, point, attack amount and a defeat flag. The
 * constructor sets most integers to -1 but starts YELL, TEMP_COOL_TIME, SKILL_POINT and IS_DEFEAT
 * at 0. copy overwrites all twenty-six properties.
 */
using System;

public class L_TEMP_ENEMY_DETAIL : DB_TableBase
{
    public L_TEMP_ENEMY_DETAIL()
    {
        // ENEMY_GROUP_ID has the same name and Int32 type as the property in L_TEMP_ENEMY.
        this.ENEMY_GROUP_ID = -1;
        this.APPEAR_POSITION = -1;
        this.ENEMY_ID = -1;
        this.ENEMY_TYPE = -1;
        this.ENEMY_NAME = string.Empty;
        this.SIZE = -1;
        this.EXP = -1;
        this.GP = -1;
        // YELL starts at 0, while EXP and GP start at -1.
        this.YELL = 0;
        // HP and HP_MAX both start at -1, so on an unfilled row the integer division HP / HP_MAX
        // evaluates to 1.
        this.HP = -1;
        this.HP_MAX = -1;
        this.ATT = -1;
        this.DEF = -1;
        this.SKILL_ID = -1;
        this.COOL_TIME = -1;
        // TEMP_COOL_TIME starts at 0 while COOL_TIME starts at -1, the same pairing of defaults as
        // in L_TEMP_DECK.
        this.TEMP_COOL_TIME = 0;
        this.ATTACK_SE = string.Empty;
        this.SKILL_SE = string.Empty;
        this.DROP_ID = -1;
        this.ASSET_NAME = string.Empty;
        this.ASSET_PATH = string.Empty;
        this.SKILL_LV = -1;
        this.SKILL_TRIGGER = -1;
        this.SKILL_POINT = 0;
        // ATTACK_AMMOUNT defaults to -1, so an unfilled row has a negative attack count.
        this.ATTACK_AMMOUNT = -1;
        // IS_DEFEAT starts at 0 here rather than -1.
        this.IS_DEFEAT = 0;
    }
/// <summary>戦闘が発生するエネミーグループID</summary>
    public Int32 ENEMY_GROUP_ID { get; set; }
/// <summary>エネミー配置位置(1～3)</summary>
    public Int32 APPEAR_POSITION { get; set; }
/// <summary>エネミーID</summary>
    public Int32 ENEMY_ID { get; set; }
/// <summary>エネミー種別</summary>
    public Int32 ENEMY_TYPE { get; set; }
/// <summary>エネミー名</summary>
    public String ENEMY_NAME { get; set; }
/// <summary>エネミーサイズ（大きさ）</summary>
    public Int32 SIZE { get; set; }
/// <summary>エネミー経験値</summary>
    public Int32 EXP { get; set; }
/// <summary>エネミー友情ポイント</summary>
    public Int32 GP { get; set; }
/// <summary>エネミーイエルボーナス</summary>
    public Int32 YELL { get; set; }
/// <summary>エネミーHP　現在HP</summary>
    public Int32 HP { get; set; }
/// <summary>エネミーHP　最大HP</summary>
    public Int32 HP_MAX { get; set; }
/// <summary>エネミーアタック</summary>
    public Int32 ATT { get; set; }
/// <summary>エネミーディフェンス</summary>
    public Int32 DEF { get; set; }
/// <summary>エネミースキルID</summary>
    public Int32 SKILL_ID { get; set; }
/// <summary>エネミークールタイム</summary>
    public Int32 COOL_TIME { get; set; }
/// <summary>エネミークールタイム一時計算用</summary>
    public Int32 TEMP_COOL_TIME { get; set; }
/// <summary>エネミー通常攻撃SEアセット名称</summary>
    public String ATTACK_SE { get; set; }
/// <summary>エネミースキルSEアセット名称</summary>
    public String SKILL_SE { get; set; }
/// <summary>エネミードロップID</summary>
    public Int32 DROP_ID { get; set; }
/// <summary>エネミーアセット名称</summary>
    public String ASSET_NAME { get; set; }
/// <summary>エネミーアセットパス</summary>
    public String ASSET_PATH { get; set; }
    /// <summary>
    /// SKILL_LV has no summary; it is an Int32 that defaults to -1 and sits with the skill trigger
    /// and point fields.
    /// </summary>
    public Int32 SKILL_LV { get; set; }
/// <summary>エネミー発動トリガー</summary>
    public Int32 SKILL_TRIGGER { get; set; }
/// <summary>エネミーが攻撃した場合の加算ポイント</summary>
    public Int32 SKILL_POINT { get; set; }
/// <summary>エネミー同時攻撃回数</summary>
    public Int32 ATTACK_AMMOUNT { get; set; }
/// <summary>撃破フラグ</summary>
    public Int32 IS_DEFEAT { get; set; }
    public override void copy(Object objParam)
    {
        // If objParam is another row type, the cast throws InvalidCastException before
        // ENEMY_GROUP_ID changes, leaving this row intact; a null objParam throws
        // NullReferenceException on the next line.
        L_TEMP_ENEMY_DETAIL copyParam = (L_TEMP_ENEMY_DETAIL)objParam;
        this.ENEMY_GROUP_ID = copyParam.ENEMY_GROUP_ID;
        this.APPEAR_POSITION = copyParam.APPEAR_POSITION;
        this.ENEMY_ID = copyParam.ENEMY_ID;
        this.ENEMY_TYPE = copyParam.ENEMY_TYPE;
        this.ENEMY_NAME = copyParam.ENEMY_NAME;
        this.SIZE = copyParam.SIZE;
        this.EXP = copyParam.EXP;
        this.GP = copyParam.GP;
        this.YELL = copyParam.YELL;
        this.HP = copyParam.HP;
        this.HP_MAX = copyParam.HP_MAX;
        this.ATT = copyParam.ATT;
        this.DEF = copyParam.DEF;
        this.SKILL_ID = copyParam.SKILL_ID;
        this.COOL_TIME = copyParam.COOL_TIME;
        this.TEMP_COOL_TIME = copyParam.TEMP_COOL_TIME;
        this.ATTACK_SE = copyParam.ATTACK_SE;
        this.SKILL_SE = copyParam.SKILL_SE;
        this.DROP_ID = copyParam.DROP_ID;
        this.ASSET_NAME = copyParam.ASSET_NAME;
        this.ASSET_PATH = copyParam.ASSET_PATH;
        this.SKILL_LV = copyParam.SKILL_LV;
        this.SKILL_TRIGGER = copyParam.SKILL_TRIGGER;
        this.SKILL_POINT = copyParam.SKILL_POINT;
        this.ATTACK_AMMOUNT = copyParam.ATTACK_AMMOUNT;
        this.IS_DEFEAT = copyParam.IS_DEFEAT;
    }
}
