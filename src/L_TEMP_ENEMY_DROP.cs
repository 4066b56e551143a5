/*
 * Lists one drop entry: an ID, item type, item ID, quantity, and the icon asset name and path.
 * Integers default to -1 and strings to string.Empty. copy transfers all six properties from
 * another L_TEMP_ENEMY_DROP.
 */
using System;

public class L_TEMP_ENEMY_DROP : DB_TableBase
{
    public L_TEMP_ENEMY_DROP()
    {
        this.ID = -1;
        this.ITEM_TYPE = -1;
        this.ITEM_ID = -1;
        this.ITEM_NUM = -1;
        this.ICON_ASSET_NAME = string.Empty;
        this.ICON_ASSET_PATH = string.Empty;
    }
    /// <summary>
    /// ID has no summary; it defaults to -1 like the other integer fields of this row.
    /// </summary>
    public Int32 ID { get; set; }
/// <summary>アイテム種別</summary>
    public Int32 ITEM_TYPE { get; set; }
/// <summary>アイテムID</summary>
    public Int32 ITEM_ID { get; set; }
/// <summary>アイテム個数</summary>
    public Int32 ITEM_NUM { get; set; }
/// <summary>アセット名称</summary>
    public String ICON_ASSET_NAME { get; set; }
/// <summary>アセットパス</summary>
    public String ICON_ASSET_PATH { get; set; }
    public override void copy(Object objParam)
    {
        // Passing a different row type throws at this cast before ID changes.
        L_TEMP_ENEMY_DROP copyParam = (L_TEMP_ENEMY_DROP)objParam;
        this.ID = copyParam.ID;
        this.ITEM_TYPE = copyParam.ITEM_TYPE;
        this.ITEM_ID = copyParam.ITEM_ID;
        this.ITEM_NUM = copyParam.ITEM_NUM;
        this.ICON_ASSET_NAME = copyParam.ICON_ASSET_NAME;
        this.ICON_ASSET_PATH = copyParam.ICON_ASSET_PATH;
    }
}
