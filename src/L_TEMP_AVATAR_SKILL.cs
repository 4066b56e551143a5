/*
 * Holds one avatar skill row: identifiers, a level stored as a string, an effect type, a target
 * set, two reference parameters, a floating-point effect value and a trigger scene. The
 * constructor sets most fields to -1 or string.Empty but sets SCENE to 0. copy overwrites all nine
 * properties from another L_TEMP_AVATAR_SKILL.
 */
using System;

public class L_TEMP_AVATAR_SKILL: DB_TableBase
{
    public L_TEMP_AVATAR_SKILL()
    {
        this.ID = -1;
        // SKILL_ID and SKILL_LV are strings even though the row's own ID is an Int32, so comparing
        // them with numeric IDs requires a conversion.
        this.SKILL_ID = string.Empty;
        this.SKILL_LV = string.Empty;
        this.SKILL_TYPE = -1;
        this.TARGET_SET_ID = -1;
        this.BASE_PARAMATER = -1;
        this.TARGET_PARAMATER = -1;
        // VALUE is a Single, so the integer literal -1 converts to -1.0f.
        this.VALUE = -1;
        // SCENE defaults to 0 instead of -1, so an unfilled row reads as scene 0.
        this.SCENE = 0;
    }
/// <summary>アバタースキルID</summary>
    public Int32 ID { get; set; }
/// <summary>スキルID</summary>
    public String SKILL_ID { get; set; }
/// <summary>スキルレベル</summary>
    public String SKILL_LV { get; set; }
/// <summary>効果種別</summary>
    public Int32 SKILL_TYPE { get; set; }
/// <summary>ターゲットIDセット</summary>
    public Int32 TARGET_SET_ID { get; set; }
/// <summary>基礎参照値</summary>
    public Int32 BASE_PARAMATER { get; set; }
/// <summary>結果参照値</summary>
    public Int32 TARGET_PARAMATER { get; set; }
/// <summary>スキル効果値</summary>
    public Single VALUE { get; set; }
/// <summary>発動シーン</summary>
    public Int32 SCENE { get; set; }
    public override void copy(Object objParam)
    {
        L_TEMP_AVATAR_SKILL copyParam = (L_TEMP_AVATAR_SKILL)objParam;
        this.ID = copyParam.ID;
        this.SKILL_ID = copyParam.SKILL_ID;
        this.SKILL_LV = copyParam.SKILL_LV;
        this.SKILL_TYPE = copyParam.SKILL_TYPE;
        this.TARGET_SET_ID = copyParam.TARGET_SET_ID;
        this.BASE_PARAMATER = copyParam.BASE_PARAMATER;
        this.TARGET_PARAMATER = copyParam.TARGET_PARAMATER;
        this.VALUE = copyParam.VALUE;
        this.SCENE = copyParam.SCENE;
    }
}
