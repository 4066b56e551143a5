/*
 * Pairs an area with a bonus volume ID and an integer weight, all defaulting to -1. copy
 * overwrites the three from another L_TEMP_BONUS_VOLUME.
 */
using System;

public class L_TEMP_BONUS_VOLUME : DB_TableBase
{
    public L_TEMP_BONUS_VOLUME()
    {
        this.AREA_ID = -1;
        this.BONUS_VOLUME = -1;
        this.WEIGHT = -1;
    }
/// <summary>エリアID</summary>
    public Int32 AREA_ID { get; set; }
/// <summary>ボリュームID</summary>
    public Int32 BONUS_VOLUME { get; set; }
/// <summary>ボーナス率</summary>
    public Int32 WEIGHT { get; set; }
    public override void copy(Object objParam)
    {
        // Passing a different row type throws at this cast before AREA_ID changes.
        L_TEMP_BONUS_VOLUME copyParam = (L_TEMP_BONUS_VOLUME)objParam;
        this.AREA_ID = copyParam.AREA_ID;
        this.BONUS_VOLUME = copyParam.BONUS_VOLUME;
        this.WEIGHT = copyParam.WEIGHT;
    }
}
