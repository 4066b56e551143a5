/*
 * Holds one present-box entry: its owner (USER_ID), the item type, ID, count and name, the display
 * asset name and path, the post date as a raw string, and a message. The constructor sets integers
 * to -1 and strings to string.Empty. copy overwrites all eleven properties from another L_PRESENT.
 */
using System;

public class L_PRESENT : DB_TableBase
{
    public L_PRESENT()
    {
        this.ID = -1;
        this.USER_ID = -1;
        this.ITEM_TYPE_ID = -1;
        this.ITEM_ID = -1;
        this.ITEM_COUNT = -1;
        this.ITEM_NAME = string.Empty;
        this.ASSET_NAME = string.Empty;
        this.ASSET_PATH = string.Empty;
        this.POST_DATE = string.Empty;
        this.PRESENT_MESSAGE = string.Empty;
        this.ENABLE = -1;
    }
    /// <summary>
    /// ID has no summary of its own; it defaults to -1 and copy transfers it like the other keys.
    /// </summary>
    public Int32 ID { get; set; }
/// <summary>ユーザーID</summary>
    public Int32 USER_ID { get; set; }
/// <summary>種別ID</summary>
    public Int32 ITEM_TYPE_ID { get; set; }
/// <summary>アイテムID</summary>
    public Int32 ITEM_ID { get; set; }
/// <summary>アイテム数</summary>
    public Int32 ITEM_COUNT { get; set; }
/// <summary>アイテム名</summary>
    public String ITEM_NAME { get; set; }
/// <summary>アセット名称</summary>
    public String ASSET_NAME { get; set; }
/// <summary>アセットパス</summary>
    public String ASSET_PATH { get; set; }
/// <summary>贈り物登録日</summary>
    public String POST_DATE { get; set; }
/// <summary>贈り物記事</summary>
    public String PRESENT_MESSAGE { get; set; }
    /// <summary>
    /// ENABLE is an Int32 rather than a bool, and like the other flags in these rows it starts at
    /// -1, neither 0 nor 1.
    /// </summary>
    public Int32 ENABLE { get; set; }
    public override void copy(Object objParam)
    {
        // A null objParam gets past this cast and then throws NullReferenceException when ID is
        // read.
        L_PRESENT copyParam = (L_PRESENT)objParam;
        this.ID = copyParam.ID;
        this.USER_ID = copyParam.USER_ID;
        this.ITEM_TYPE_ID = copyParam.ITEM_TYPE_ID;
        this.ITEM_ID = copyParam.ITEM_ID;
        this.ITEM_COUNT = copyParam.ITEM_COUNT;
        this.ITEM_NAME = copyParam.ITEM_NAME;
        this.ASSET_NAME = copyParam.ASSET_NAME;
        this.ASSET_PATH = copyParam.ASSET_PATH;
        this.POST_DATE = copyParam.POST_DATE;
        this.PRESENT_MESSAGE = copyParam.PRESENT_MESSAGE;
        this.ENABLE = copyParam.ENABLE;
    }
}
