/*
 * Holds one short news line: display text, an integer destination category and a string setting
 * key. The constructor defaults them to empty, -1 and empty, and copy transfers all three.
 */
using System;

public class L_SHORT_NEWS: DB_TableBase
{
    public L_SHORT_NEWS()
    {
        this.DESCRIPTION = string.Empty;
        this.TRY_MOVE_TYPE = -1;
        this.SETTING_KEY = string.Empty;
    }
/// <summary>表示テキスト</summary>
    public String DESCRIPTION { get; set; }
/// <summary>移動先分類</summary>
    public Int32 TRY_MOVE_TYPE { get; set; }
/// <summary>遷移先設定</summary>
    public String SETTING_KEY { get; set; }
    public override void copy(Object objParam)
    {
        L_SHORT_NEWS copyParam = (L_SHORT_NEWS)objParam;
        this.DESCRIPTION = copyParam.DESCRIPTION;
        this.TRY_MOVE_TYPE = copyParam.TRY_MOVE_TYPE;
        this.SETTING_KEY = copyParam.SETTING_KEY;
    }
}
