/*
 * Holds one deck slot for battle: slot order, card identity and rarity, HP, ATT, DEF, critical
 * rate, cool-time values, skill settings, and leader and friend flags. The constructor sets most
 * integers to -1 and strings to string.Empty. It starts CRITICAL_RATE, TEMP_COOL_TIME,
 * EX_COOL_TIME and SKILL_POINT at 0. copy overwrites all nineteen properties from another
 * L_TEMP_DECK.
 */
using System;

public class L_TEMP_DECK : DB_TableBase
{
    public L_TEMP_DECK()
    {
        this.DECK_ORDER = -1;
        this.CARD_ID = -1;
        this.CARD_NAME = string.Empty;
        this.TYPE = -1;
        this.RARE = -1;
        this.HP = -1;
        this.ATT = -1;
        this.DEF = -1;
        // CRITICAL_RATE is a Single that starts at 0 rather than -1, so an unfilled slot has a
        // zero rate instead of a negative one.
        this.CRITICAL_RATE = 0;
        this.COOL_TIME = -1;
        // TEMP_COOL_TIME and EX_COOL_TIME both start at 0 while COOL_TIME starts at -1. On an
        // unfilled slot, adding either to COOL_TIME still gives -1.
        this.TEMP_COOL_TIME = 0;
        this.EX_COOL_TIME = 0;
        this.SKILL_ID = -1;
        this.SKILL_LV = -1;
        this.SKILL_TRIGGER = -1;
        // SKILL_POINT starts at 0, unlike SKILL_ID, SKILL_LV and SKILL_TRIGGER, which start at -1.
        this.SKILL_POINT = 0;
        this.SKILL_SE = string.Empty;
        this.IS_LEADER = -1;
        this.IS_FRIEND = -1;
    }
/// <summary>デッキ順</summary>
    public Int32 DECK_ORDER { get; set; }
/// <summary>キャラクターID</summary>
    public Int32 CARD_ID { get; set; }
/// <summary>キャラクター名</summary>
    public String CARD_NAME { get; set; }
/// <summary>種別</summary>
    public Int32 TYPE { get; set; }
/// <summary>レアリティ</summary>
    public Int32 RARE { get; set; }
/// <summary>HP</summary>
    public Int32 HP { get; set; }
/// <summary>ATK</summary>
    public Int32 ATT { get; set; }
/// <summary>DEF</summary>
    public Int32 DEF { get; set; }
/// <summary>クリティカル確率</summary>
    public Single CRITICAL_RATE { get; set; }
/// <summary>クールタイム</summary>
    public Int32 COOL_TIME { get; set; }
/// <summary>クールタイム一時計算用</summary>
    public Int32 TEMP_COOL_TIME { get; set; }
/// <summary>EXクエスト用クールタイム短縮値</summary>
    public Int32 EX_COOL_TIME { get; set; }
/// <summary>スキルID</summary>
    public Int32 SKILL_ID { get; set; }
/// <summary>スキルレベル</summary>
    public Int32 SKILL_LV { get; set; }
/// <summary>スキル発動条件</summary>
    public Int32 SKILL_TRIGGER { get; set; }
/// <summary>スキル発動ポイント（前衛）</summary>
    public Int32 SKILL_POINT { get; set; }
/// <summary>スキルSE</summary>
    public String SKILL_SE { get; set; }
/// <summary>デッキリーダー設定フラグ</summary>
    public Int32 IS_LEADER { get; set; }
/// <summary>デッキフレンド設定フラグ</summary>
    public Int32 IS_FRIEND { get; set; }
    public override void copy(Object objParam)
    {
        // If objParam is another row type, the cast throws before DECK_ORDER changes; a null
        // objParam throws NullReferenceException on the next line.
        L_TEMP_DECK copyParam = (L_TEMP_DECK)objParam;
        this.DECK_ORDER = copyParam.DECK_ORDER;
        this.CARD_ID = copyParam.CARD_ID;
        this.CARD_NAME = copyParam.CARD_NAME;
        this.TYPE = copyParam.TYPE;
        this.RARE = copyParam.RARE;
        this.HP = copyParam.HP;
        this.ATT = copyParam.ATT;
        this.DEF = copyParam.DEF;
        this.CRITICAL_RATE = copyParam.CRITICAL_RATE;
        this.COOL_TIME = copyParam.COOL_TIME;
        this.TEMP_COOL_TIME = copyParam.TEMP_COOL_TIME;
        this.EX_COOL_TIME = copyParam.EX_COOL_TIME;
        this.SKILL_ID = copyParam.SKILL_ID;
        this.SKILL_LV = copyParam.SKILL_LV;
        this.SKILL_TRIGGER = copyParam.SKILL_TRIGGER;
        this.SKILL_POINT = copyParam.SKILL_POINT;
        this.SKILL_SE = copyParam.SKILL_SE;
        this.IS_LEADER = copyParam.IS_LEADER;
        this.IS_FRIEND = copyParam.IS_FRIEND;
    }
}
