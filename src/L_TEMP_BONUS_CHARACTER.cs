/*
 * Pairs an area with a character and an integer weight, all defaulting to -1; copy transfers the
 * three values. The symbol and volume bonus rows have the same shape.
 */
using System;

public class L_TEMP_BONUS_CHARACTER : DB_TableBase
{
    public L_TEMP_BONUS_CHARACTER()
    {
        this.AREA_ID = -1;
        this.CHARACTER_ID = -1;
        this.WEIGHT = -1;
    }
/// <summary>エリアID</summary>
    public Int32 AREA_ID { get; set; }
/// <summary>キャラクターID</summary>
    public Int32 CHARACTER_ID { get; set; }
/// <summary>ボーナス率</summary>
    public Int32 WEIGHT { get; set; }
    public override void copy(Object objParam)
    {
        L_TEMP_BONUS_CHARACTER copyParam = (L_TEMP_BONUS_CHARACTER)objParam;
        this.AREA_ID = copyParam.AREA_ID;
        this.CHARACTER_ID = copyParam.CHARACTER_ID;
        this.WEIGHT = copyParam.WEIGHT;
    }
}
