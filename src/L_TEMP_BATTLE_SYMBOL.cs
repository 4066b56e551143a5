/*
 * Stores one roulette stop: the roulette ID, the symbol and tension value it stopped on, and its
 * speed as a Single. All four default to -1, and copy overwrites them from another
 * L_TEMP_BATTLE_SYMBOL.
 */
using System;

public class L_TEMP_BATTLE_SYMBOL : DB_TableBase
{
    public L_TEMP_BATTLE_SYMBOL()
    {
        this.CIRCLE_ID = -1;
        this.SYMBOL = -1;
        this.VOLUME = -1;
        // SPEED is a Single, so the literal -1 becomes -1.0f.
        this.SPEED = -1;
    }
/// <summary>ルーレットID</summary>
    public Int32 CIRCLE_ID { get; set; }
/// <summary>停止させた記号ID</summary>
    public Int32 SYMBOL { get; set; }
/// <summary>停止させたテンションポイント</summary>
    public Int32 VOLUME { get; set; }
/// <summary>ルーレット速度</summary>
    public Single SPEED { get; set; }
    public override void copy(Object objParam)
    {
        L_TEMP_BATTLE_SYMBOL copyParam = (L_TEMP_BATTLE_SYMBOL)objParam;
        this.CIRCLE_ID = copyParam.CIRCLE_ID;
        this.SYMBOL = copyParam.SYMBOL;
        this.VOLUME = copyParam.VOLUME;
        this.SPEED = copyParam.SPEED;
    }
}
