/*
 * Pairs an area with a bonus symbol ID and an integer weight, all defaulting to -1. copy
 * overwrites the three from another L_TEMP_BONUS_SYMBOL.
 */
using System;

public class L_TEMP_BONUS_SYMBOL : DB_TableBase
{
    public L_TEMP_BONUS_SYMBOL()
    {
        this.AREA_ID = -1;
        this.BONUS_SYMBOL = -1;
        this.WEIGHT = -1;
    }
/// <summary>エリアID</summary>
    public Int32 AREA_ID { get; set; }
/// <summary>記号ID</summary>
    public Int32 BONUS_SYMBOL { get; set; }
/// <summary>ボーナス率</summary>
    public Int32 WEIGHT { get; set; }
    public override void copy(Object objParam)
    {
        // Passing a different row type throws at this cast before AREA_ID changes.
        L_TEMP_BONUS_SYMBOL copyParam = (L_TEMP_BONUS_SYMBOL)objParam;
        this.AREA_ID = copyParam.AREA_ID;
        this.BONUS_SYMBOL = copyParam.BONUS_SYMBOL;
        this.WEIGHT = copyParam.WEIGHT;
    }
}
