/*
 * Holds one rookie-bonus step: its ID, the required count, the acquisition status, and the icon
 * path and asset name. Integers start at -1 and strings at string.Empty. copy transfers all five
 * properties from another L_ROOKIE_BONUS.
 */
using System;

public class L_ROOKIE_BONUS : DB_TableBase
{
    public L_ROOKIE_BONUS()
    {
        this.BONUS_ID = -1;
        this.BONUS_COUNT = -1;
        // GET_STATUS starts at -1, outside the 0/1 flag values, until a loaded value is assigned.
        this.GET_STATUS = -1;
        this.REWARD_ICON_PATH = string.Empty;
        this.REWARD_ICON_NAME = string.Empty;
    }
/// <summary>ボーナスID</summary>
    public Int32 BONUS_ID { get; set; }
/// <summary>ボーナス達成条件数</summary>
    public Int32 BONUS_COUNT { get; set; }
/// <summary>ボーナス取得状態</summary>
    public Int32 GET_STATUS { get; set; }
/// <summary>報酬アイコンパス</summary>
    public String REWARD_ICON_PATH { get; set; }
/// <summary>報酬アイコンアセット名称</summary>
    public String REWARD_ICON_NAME { get; set; }
    public override void copy(Object objParam)
    {
        L_ROOKIE_BONUS copyParam = (L_ROOKIE_BONUS)objParam;
        this.BONUS_ID = copyParam.BONUS_ID;
        this.BONUS_COUNT = copyParam.BONUS_COUNT;
        this.GET_STATUS = copyParam.GET_STATUS;
        this.REWARD_ICON_PATH = copyParam.REWARD_ICON_PATH;
        this.REWARD_ICON_NAME = copyParam.REWARD_ICON_NAME;
    }
}
