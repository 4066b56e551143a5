/*
 * Describes one status effect cast by a skill: growth ID and level, the targeted character, enemy
 * or index, the affected status, a fixed value with min and max bounds, a damage-calculation
 * value, a percent flag, a turn count and a normalized probability. Unlike most rows here, the
 * constructor sets every numeric field to zero and the string to empty instead of using -1. copy
 * overwrites all thirteen properties from another L_TEMP_CAST_STATUS.
 */
using System;

public class L_TEMP_CAST_STATUS : DB_TableBase
{
    public L_TEMP_CAST_STATUS()
    {
        this.SKILL_GROWTH_ID = string.Empty;
        // SKILL_LV starts at 0 here, while the skill level fields in other rows start at -1 or as
        // an empty string.
        this.SKILL_LV = 0;
        this.CAST_CHARACTER = 0;
        this.CAST_ENEMY_ID = 0;
        this.CAST_CHARACTER_IDX = 0;
        this.CAST_STATUS = 0;
        // CAST_VALUE, CAST_VALUE_MIN, CAST_VALUE_MAX and CAST_VALUE_EFFECT are Singles starting at
        // 0.0f, so an unfilled row has a zero-width range with min equal to max.
        this.CAST_VALUE = 0;
        this.CAST_VALUE_MIN = 0;
        this.CAST_VALUE_MAX = 0;
        this.CAST_VALUE_EFFECT = 0;
        this.IS_PERCENT = 0;
        // TURN and NORMALIZE_PROBABILITY start at 0, so an unfilled row reports zero turns and
        // zero probability.
        this.TURN = 0;
        this.NORMALIZE_PROBABILITY = 0;
    }
/// <summary>スキルグロース</summary>
    public String SKILL_GROWTH_ID { get; set; }
/// <summary>スキルレベル</summary>
    public Int32 SKILL_LV { get; set; }
/// <summary>対象キャラクター</summary>
    public Int32 CAST_CHARACTER { get; set; }
/// <summary>対象エネミーID</summary>
    public Int32 CAST_ENEMY_ID { get; set; }
/// <summary>対象キャラクターIDX</summary>
    public Int32 CAST_CHARACTER_IDX { get; set; }
/// <summary>対象ステータス</summary>
    public Int32 CAST_STATUS { get; set; }
/// <summary>効果値(指定値が最優先)</summary>
    public Single CAST_VALUE { get; set; }
/// <summary>効果値MIN(指定値が最優先)(乱数時)</summary>
    public Single CAST_VALUE_MIN { get; set; }
/// <summary>効果値MAX(指定値が最優先)(乱数時)</summary>
    public Single CAST_VALUE_MAX { get; set; }
/// <summary>効果値ダメージ計算用</summary>
    public Single CAST_VALUE_EFFECT { get; set; }
/// <summary>効果値が割合かどうか</summary>
    public Int32 IS_PERCENT { get; set; }
/// <summary>効果継続ターン数</summary>
    public Int32 TURN { get; set; }
/// <summary>発動率正規化(0～1000)</summary>
    public Int32 NORMALIZE_PROBABILITY { get; set; }
    public override void copy(Object objParam)
    {
        // If objParam is another row type, the cast throws before SKILL_GROWTH_ID changes; a null
        // objParam throws NullReferenceException on the next line.
        L_TEMP_CAST_STATUS copyParam = (L_TEMP_CAST_STATUS)objParam;
        this.SKILL_GROWTH_ID = copyParam.SKILL_GROWTH_ID;
        this.SKILL_LV = copyParam.SKILL_LV;
        this.CAST_CHARACTER = copyParam.CAST_CHARACTER;
        this.CAST_ENEMY_ID = copyParam.CAST_ENEMY_ID;
        this.CAST_CHARACTER_IDX = copyParam.CAST_CHARACTER_IDX;
        this.CAST_STATUS = copyParam.CAST_STATUS;
        this.CAST_VALUE = copyParam.CAST_VALUE;
        this.CAST_VALUE_MIN = copyParam.CAST_VALUE_MIN;
        this.CAST_VALUE_MAX = copyParam.CAST_VALUE_MAX;
        this.CAST_VALUE_EFFECT = copyParam.CAST_VALUE_EFFECT;
        this.IS_PERCENT = copyParam.IS_PERCENT;
        this.TURN = copyParam.TURN;
        this.NORMALIZE_PROBABILITY = copyParam.NORMALIZE_PROBABILITY;
    }
}
