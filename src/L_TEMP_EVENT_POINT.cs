/*
 * Holds one collectible event point: a string ID, its numeric value and type, the asset path and
 * name used to show it, the sound path and name for collection, and a collected flag. Strings
 * default to string.Empty and the value and type to -1, but IS_GET starts at 0. copy overwrites
 * all eight properties from another L_TEMP_EVENT_POINT.
 */
using System;

public class L_TEMP_EVENT_POINT : DB_TableBase
{
    public L_TEMP_EVENT_POINT()
    {
        this.EVENT_POINT_ID = string.Empty;
        this.EVENT_POINT_VALUE = -1;
        this.EVENT_POINT_TYPE = -1;
        this.ASSET_PATH = string.Empty;
        this.ASSET_NAME = string.Empty;
        this.SOUND_PATH = string.Empty;
        this.SOUND_NAME = string.Empty;
        // IS_GET starts at 0, while the property of the same name in L_TEMP_COIN starts at -1.
        this.IS_GET = 0;
    }
/// <summary>イベントポイントID</summary>
    public String EVENT_POINT_ID { get; set; }
/// <summary>ポイント数値</summary>
    public Int32 EVENT_POINT_VALUE { get; set; }
/// <summary>種別</summary>
    public Int32 EVENT_POINT_TYPE { get; set; }
/// <summary>イベントポイントアセットパス</summary>
    public String ASSET_PATH { get; set; }
/// <summary>イベントポイントアセット名</summary>
    public String ASSET_NAME { get; set; }
/// <summary>ポイント回収時サウンドパス</summary>
    public String SOUND_PATH { get; set; }
/// <summary>ポイント回収時サウンドファイル名</summary>
    public String SOUND_NAME { get; set; }
/// <summary>回収済みフラグ</summary>
    public Int32 IS_GET { get; set; }
    public override void copy(Object objParam)
    {
        // If objParam is another row type, the cast throws before EVENT_POINT_ID changes; a null
        // objParam throws NullReferenceException on the next line.
        L_TEMP_EVENT_POINT copyParam = (L_TEMP_EVENT_POINT)objParam;
        this.EVENT_POINT_ID = copyParam.EVENT_POINT_ID;
        this.EVENT_POINT_VALUE = copyParam.EVENT_POINT_VALUE;
        this.EVENT_POINT_TYPE = copyParam.EVENT_POINT_TYPE;
        this.ASSET_PATH = copyParam.ASSET_PATH;
        this.ASSET_NAME = copyParam.ASSET_NAME;
        this.SOUND_PATH = copyParam.SOUND_PATH;
        this.SOUND_NAME = copyParam.SOUND_NAME;
        this.IS_GET = copyParam.IS_GET;
    }
}
