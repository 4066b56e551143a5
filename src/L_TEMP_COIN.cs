/*
 * Holds one coin pickup: a string ID, a type, the GP it awards and a taken flag. The integers
 * default to -1 and the ID to string.Empty, and copy transfers all four.
 */
using System;

/// <summary>
/// IS_GET here starts at -1, while the property of the same name in L_TEMP_EVENT_POINT starts at 0.
/// </summary>
public class L_TEMP_COIN : DB_TableBase
{
    public L_TEMP_COIN()
    {
        this.ID = string.Empty;
        this.TYPE = -1;
        this.GP = -1;
        this.IS_GET = -1;
    }
/// <summary>コインID</summary>
    public String ID { get; set; }
/// <summary>コイン種別</summary>
    public Int32 TYPE { get; set; }
/// <summary>獲得GP</summary>
    public Int32 GP { get; set; }
/// <summary>取得フラグ</summary>
    public Int32 IS_GET { get; set; }
    public override void copy(Object objParam)
    {
        L_TEMP_COIN copyParam = (L_TEMP_COIN)objParam;
        this.ID = copyParam.ID;
        this.TYPE = copyParam.TYPE;
        this.GP = copyParam.GP;
        this.IS_GET = copyParam.IS_GET;
    }
}
