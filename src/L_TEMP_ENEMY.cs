/*
 * Places one enemy on the field: its group and displayed enemy IDs, battle type and flags,
 * movement pattern and index, X and Y position, asset name and path, and a gimmick type. Every
 * integer defaults to -1 and both strings to string.Empty. copy overwrites all twelve properties
 * from another L_TEMP_ENEMY.
 */
using System;

public class L_TEMP_ENEMY : DB_TableBase
{
    public L_TEMP_ENEMY()
    {
        this.ENEMY_GROUP_ID = -1;
        this.VIEW_ENEMY_ID = -1;
        this.BATTLE_TYPE = -1;
        // IS_DEFEAT starts at -1 here but at 0 in L_TEMP_ENEMY_DETAIL, so the two rows use
        // different defaults for a flag of the same name.
        this.IS_BATTLE = -1;
        this.IS_DEFEAT = -1;
        this.MOVE_PATTERN = -1;
        this.MOVE_PATTERN_INDEX = -1;
        // POINT_X and POINT_Y both default to -1, so an unplaced enemy reads as position (-1, -1).
        this.POINT_X = -1;
        this.POINT_Y = -1;
        this.ASSET_NAME = string.Empty;
        this.ASSET_PATH = string.Empty;
        this.GIMMICK_TYPE = -1;
    }
/// <summary>エネミーグループID</summary>
    public Int32 ENEMY_GROUP_ID { get; set; }
/// <summary>見た目エネミーID</summary>
    public Int32 VIEW_ENEMY_ID { get; set; }
/// <summary>戦闘対象エネミーID種別</summary>
    public Int32 BATTLE_TYPE { get; set; }
/// <summary>戦闘対象エネミーフラグ</summary>
    public Int32 IS_BATTLE { get; set; }
/// <summary>撃破フラグ</summary>
    public Int32 IS_DEFEAT { get; set; }
/// <summary>移動パターンID</summary>
    public Int32 MOVE_PATTERN { get; set; }
/// <summary>移動パターンINDEX</summary>
    public Int32 MOVE_PATTERN_INDEX { get; set; }
    /// <summary>
    /// POINT_X is the X counterpart of POINT_Y, with the same Int32 type and -1 default.
    /// </summary>
    public Int32 POINT_X { get; set; }
/// <summary>有効位置Y（視点座標)</summary>
    public Int32 POINT_Y { get; set; }
/// <summary>アセット</summary>
    public String ASSET_NAME { get; set; }
/// <summary>アセットPATH</summary>
    public String ASSET_PATH { get; set; }
/// <summary>読み込みするギミックプレハブ種別</summary>
    public Int32 GIMMICK_TYPE { get; set; }
    public override void copy(Object objParam)
    {
        L_TEMP_ENEMY copyParam = (L_TEMP_ENEMY)objParam;
        this.ENEMY_GROUP_ID = copyParam.ENEMY_GROUP_ID;
        this.VIEW_ENEMY_ID = copyParam.VIEW_ENEMY_ID;
        this.BATTLE_TYPE = copyParam.BATTLE_TYPE;
        this.IS_BATTLE = copyParam.IS_BATTLE;
        this.IS_DEFEAT = copyParam.IS_DEFEAT;
        this.MOVE_PATTERN = copyParam.MOVE_PATTERN;
        this.MOVE_PATTERN_INDEX = copyParam.MOVE_PATTERN_INDEX;
        this.POINT_X = copyParam.POINT_X;
        this.POINT_Y = copyParam.POINT_Y;
        this.ASSET_NAME = copyParam.ASSET_NAME;
        this.ASSET_PATH = copyParam.ASSET_PATH;
        this.GIMMICK_TYPE = copyParam.GIMMICK_TYPE;
    }
}
