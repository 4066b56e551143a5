/*
 * Describes one purchasable product in six properties. PRICE and NUM are integers that default to
 * -1, and the text fields default to string.Empty. copy transfers all six from another
 * L_PAYMENT_ITEM.
 */
using System;

public class L_PAYMENT_ITEM: DB_TableBase
{
    public L_PAYMENT_ITEM()
    {
        this.PRODUCT_ID = string.Empty;
        // PRICE is an Int32 that starts at -1, so an unfilled item shows a negative price rather
        // than zero.
        this.PRICE = -1;
        this.PRODUCT_NAME = string.Empty;
        this.DESCRIPTION = string.Empty;
        this.NUM = -1;
        this.ASSET_NAME = string.Empty;
    }
/// <summary>商品ID</summary>
    public String PRODUCT_ID { get; set; }
/// <summary>価格</summary>
    public Int32 PRICE { get; set; }
/// <summary>商品名</summary>
    public String PRODUCT_NAME { get; set; }
/// <summary>詳細</summary>
    public String DESCRIPTION { get; set; }
/// <summary>個数</summary>
    public Int32 NUM { get; set; }
/// <summary>アセット名称</summary>
    public String ASSET_NAME { get; set; }
    public override void copy(Object objParam)
    {
        L_PAYMENT_ITEM copyParam = (L_PAYMENT_ITEM)objParam;
        this.PRODUCT_ID = copyParam.PRODUCT_ID;
        this.PRICE = copyParam.PRICE;
        this.PRODUCT_NAME = copyParam.PRODUCT_NAME;
        this.DESCRIPTION = copyParam.DESCRIPTION;
        this.NUM = copyParam.NUM;
        this.ASSET_NAME = copyParam.ASSET_NAME;
    }
}
