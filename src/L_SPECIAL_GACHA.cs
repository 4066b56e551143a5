/*
 * Records one special gacha entry by ID, with an acquisition status and a reward icon path and
 * name. Integers default to -1 and strings to string.Empty. copy overwrites all four properties
 * from another L_SPECIAL_GACHA.
 */
using System;

public class L_SPECIAL_GACHA : DB_TableBase
{
    public L_SPECIAL_GACHA()
    {
        this.ID = -1;
        this.GET_STATUS = -1;
        this.REWARD_ICON_PATH = string.Empty;
        this.REWARD_ICON_NAME = string.Empty;
    }
/// <summary>記録ID</summary>
    public Int32 ID { get; set; }
/// <summary>入手状況</summary>
    public Int32 GET_STATUS { get; set; }
/// <summary>報酬アイコンパス</summary>
    public String REWARD_ICON_PATH { get; set; }
/// <summary>報酬アイコンアセット名称</summary>
    public String REWARD_ICON_NAME { get; set; }
    public override void copy(Object objParam)
    {
        // Passing a different row type throws InvalidCastException here, before ID changes.
        L_SPECIAL_GACHA copyParam = (L_SPECIAL_GACHA)objParam;
        this.ID = copyParam.ID;
        this.GET_STATUS = copyParam.GET_STATUS;
        this.REWARD_ICON_PATH = copyParam.REWARD_ICON_PATH;
        this.REWARD_ICON_NAME = copyParam.REWARD_ICON_NAME;
    }
}
