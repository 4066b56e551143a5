/*
 * Describes one reward entry under a REWARD_ID: item type, item ID, count, name, and the asset
 * name and path used to display it. Integers default to -1 and strings to string.Empty. copy
 * overwrites all seven properties from another L_REWARD.
 */
using System;

/// <summary>
/// L_MISSION rows carry a REWARD_ID property with the same name and Int32 type.
/// </summary>
public class L_REWARD: DB_TableBase
{
    public L_REWARD()
    {
        this.REWARD_ID = -1;
        this.ITEM_TYPE_ID = -1;
        this.ITEM_ID = -1;
        this.ITEM_COUNT = -1;
        this.ITEM_NAME = string.Empty;
        this.ASSET_NAME = string.Empty;
        this.ASSET_PATH = string.Empty;
    }
/// <summary>報酬ID</summary>
    public Int32 REWARD_ID { get; set; }
/// <summary>種別</summary>
    public Int32 ITEM_TYPE_ID { get; set; }
/// <summary>アイテムID</summary>
    public Int32 ITEM_ID { get; set; }
/// <summary>個数</summary>
    public Int32 ITEM_COUNT { get; set; }
/// <summary>アイテム名</summary>
    public String ITEM_NAME { get; set; }
/// <summary>アセット名称</summary>
    public String ASSET_NAME { get; set; }
/// <summary>アセットパス</summary>
    public String ASSET_PATH { get; set; }
    public override void copy(Object objParam)
    {
        L_REWARD copyParam = (L_REWARD)objParam;
        this.REWARD_ID = copyParam.REWARD_ID;
        this.ITEM_TYPE_ID = copyParam.ITEM_TYPE_ID;
        this.ITEM_ID = copyParam.ITEM_ID;
        this.ITEM_COUNT = copyParam.ITEM_COUNT;
        this.ITEM_NAME = copyParam.ITEM_NAME;
        this.ASSET_NAME = copyParam.ASSET_NAME;
        this.ASSET_PATH = copyParam.ASSET_PATH;
    }
}
