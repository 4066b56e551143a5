/*
 * Tracks one API call by transaction ID and API name, together with a download count. The count
 * starts at -1 and both strings start empty, and copy transfers all three properties.
 */
using System;

public class L_SYNC_TABLE: DB_TableBase
{
    public L_SYNC_TABLE()
    {
        this.TRANSACTIONID = string.Empty;
        this.API = string.Empty;
        this.DOWNLOAD_CNT = -1;
    }
/// <summary>トランザクションID</summary>
    public String TRANSACTIONID { get; set; }
/// <summary>API名</summary>
    public String API { get; set; }
/// <summary>成功したAPIのダウンロード回数</summary>
    public Int32 DOWNLOAD_CNT { get; set; }
    public override void copy(Object objParam)
    {
        L_SYNC_TABLE copyParam = (L_SYNC_TABLE)objParam;
        this.TRANSACTIONID = copyParam.TRANSACTIONID;
        this.API = copyParam.API;
        this.DOWNLOAD_CNT = copyParam.DOWNLOAD_CNT;
    }
}
