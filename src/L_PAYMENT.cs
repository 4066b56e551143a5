/*
 * Holds one payment record. The constructor sets the four identifying strings to string.Empty and
 * leaves the three platform receipt strings, IOS_RECEIPT, ANDROID_SIGNED_DATA and
 * ANDROID_SIGNATURE, null.
 */
using System;

public class L_PAYMENT: DB_TableBase
{
    public L_PAYMENT()
    {
        this.PAYMENT_ID = string.Empty;
        this.PRODUCT_ID = string.Empty;
        this.PAY = string.Empty;
        this.RECEIPT_ID = string.Empty;
    }
/// <summary>課金ID</summary>
    public String PAYMENT_ID { get; set; }
/// <summary>商品ID</summary>
    public String PRODUCT_ID { get; set; }
/// <summary>課金状態</summary>
    public String PAY { get; set; }
/// <summary>レシートID</summary>
    public String RECEIPT_ID { get; set; }
/// <summary>iOS用Receipt</summary>
    public String IOS_RECEIPT { get; set; }
/// <summary>Android用Signed Data</summary>
    public String ANDROID_SIGNED_DATA { get; set; }
/// <summary>Android用署名</summary>
    public String ANDROID_SIGNATURE { get; set; }
    /// <summary>
    /// Copies PAYMENT_ID, PRODUCT_ID, PAY and RECEIPT_ID from another L_PAYMENT. Passing a
    /// different row type makes the cast throw before anything is assigned.
    /// </summary>
    public override void copy(Object objParam)
    {
        L_PAYMENT copyParam = (L_PAYMENT)objParam;
        this.PAYMENT_ID = copyParam.PAYMENT_ID;
        this.PRODUCT_ID = copyParam.PRODUCT_ID;
        this.PAY = copyParam.PAY;
        this.RECEIPT_ID = copyParam.RECEIPT_ID;
    }
}
