/*
 * Holds one battle skill's ID, skill ID, level string, remaining use count and running total. copy
 * transfers all five from another L_TEMP_BATTLE_SKILL.
 */
using System;

public class L_TEMP_BATTLE_SKILL : DB_TableBase
{
    public L_TEMP_BATTLE_SKILL()
    {
        this.ID = -1;
        this.SKILL_ID = string.Empty;
        this.SKILL_LV = string.Empty;
        this.COUNT = -1;
        // COUNT_TOTAL starts at 0 while COUNT starts at -1, so a fresh row reads as a zero total.
        this.COUNT_TOTAL = 0;
    }
/// <summary>スキルID</summary>
    public Int32 ID { get; set; }
/// <summary>スキル種別</summary>
    public String SKILL_ID { get; set; }
/// <summary>スキルレベル</summary>
    public String SKILL_LV { get; set; }
/// <summary>発動可能回数</summary>
    public Int32 COUNT { get; set; }
/// <summary>累計発動回数</summary>
    public Int32 COUNT_TOTAL { get; set; }
    public override void copy(Object objParam)
    {
        L_TEMP_BATTLE_SKILL copyParam = (L_TEMP_BATTLE_SKILL)objParam;
        this.ID = copyParam.ID;
        this.SKILL_ID = copyParam.SKILL_ID;
        this.SKILL_LV = copyParam.SKILL_LV;
        this.COUNT = copyParam.COUNT;
        this.COUNT_TOTAL = copyParam.COUNT_TOTAL;
    }
}
