/*
 * Static battle rules for quests: random helpers built on the shared UnityEngine.Random state,
 * stat and damage formulas, avatar skill bonuses, and the lifecycle of cast statuses (buffs,
 * debuffs and ailments) held as L_TEMP_CAST_STATUS lists. addCastStatus builds a status and hands
 * it to a caller-supplied callback. getAttack, getDefense and isHitAttack read such a list when an
 * attack resolves, courseCastStatus ages the statuses on each call, and releaseCastStatus ends
 * them by kind, all by editing TURN in place rather than removing entries. Tuning values come from
 * MC_CommonSetting as strings. The remaining helpers clear quest-scoped local tables, play sounds
 * and open confirmation dialogs through MC_WindowMng.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MC_BattleMaster
{
    // The tutorial quest is area 1, stage 1, quest 0 (see Quest: the 1-1-1 start navigation), played with deck 1.
    public static class E_QUEST_AREA_ID { public const int TUTORIAL_01 = 1; }
    public static class E_QUEST_STAGE_INDEX { public const int STAGE_INDEX_NORMAL = 1; }
    public static class E_QUEST_STAGE_ID { public const int STAGE_ID_01 = 1; }

    public class CastInfo
    {
        public int nType;
        public int nStock;

        public GameObject goIcon;
    }

    private static Dictionary<string, int> kf;

    /// <summary>
    /// Draws from the shared UnityEngine.Random state that getRandom also uses. Random.value can be 0
    /// or 1, so an fValue of 1 or more always returns true.
    /// </summary>
    public static bool checkprobability(float fValue)
    {
        // For example, an fValue of 0.25 passes about one call in four; a negative fValue never
        // passes, and 0 passes only when Random.value is exactly 0.
        return UnityEngine.Random.value <= fValue;
    }

    /// <summary>
    /// Weighted pick: returns index n with chance fValue[n] divided by the sum of all weights, by
    /// drawing once in [0, total] and walking the running sum. Weights {1, 3} give a total of 4; a
    /// draw of 0.6 returns 0 and a draw of 2.5 returns 1. The float draw can equal the total, and
    /// an empty or all-zero array leaves no bucket, so those cases fall through to index 0.
    /// </summary>
    public static int winningProbability(float[] fValue)
    {
        float allValue = 0;
        for (int n = 0;n < fValue.Length;n++)
        {
            allValue += fValue[n];
        }
        float ran = getRandom(0, allValue);
        float curValue = 0;
        for (int n = 0; n < fValue.Length; n++)
        {
            curValue += fValue[n];
            if (ran < curValue)
            {
                return n;
            }
        }
        return 0;
    }

    /// <summary>
    /// Unity's integer Range excludes nMax, so getRandom(0, 3) yields 0, 1 or 2; with nMin equal to
    /// nMax it returns nMin.
    /// </summary>
    public static int getRandom(int nMin, int nMax)
    {
        return UnityEngine.Random.Range(nMin, nMax);
    }

    /// <summary>
    /// The float overload includes both ends, so a draw can equal fMax; winningProbability's
    /// fallback to index 0 covers that case.
    /// </summary>
    public static float getRandom(float fMin, float fMax)
    {
        return UnityEngine.Random.Range(fMin, fMax);
    }

    /// <summary>
    /// Returns the numbers 0 to nCount-1 in random order, each exactly once: every pass takes a
    /// random remaining value out of the work list. nCount 3 might give {2, 0, 1}. Zero or negative
    /// counts return null, not an empty list, so callers must check.
    /// </summary>
    public static List<int> getNotConflictRandom(int nCount)
    {
        if (nCount <= 0)
        {
            return null;
        }

        int ran;
        List<int> listResultRand;
        List<int> listWorkRand = new List<int>();
        listResultRand = new List<int>();
        for (int n = 0; n < nCount; n++)
        {
            listWorkRand.Add(n);
        }
        for (int n = 0; n < nCount; n++)
        {
            // Range's upper bound is exclusive, so the index always falls inside the shrinking
            // work list.
            ran = listWorkRand[UnityEngine.Random.Range(0, listWorkRand.Count)];
            listResultRand.Add(ran);
            // Removing by value is exact here because each number occurs only once in the work
            // list.
            listWorkRand.Remove(ran);
        }

        return listResultRand;
    }

    /// <summary>
    /// Returns false when the attack misses. Without any DARKNESS entry the attack always hits.
    /// Otherwise each DARKNESS entry draws a miss percentage between CAST_VALUE_MIN and
    /// CAST_VALUE_MAX and rolls against the remainder, and the last such entry in the list decides
    /// the result.
    /// </summary>
    public static bool isHitAttack(List<L_TEMP_CAST_STATUS> listCastStatus)
    {

        // 暗闇（攻撃ミス）チェック
        if (!isCastStatus(MC_QuestDef.E_CAST_STATUS.DARKNESS, listCastStatus))
        {
            return true;
        }
        bool ret = true;
        foreach (L_TEMP_CAST_STATUS castStatus in listCastStatus)
        {
            MC_QuestDef.E_CAST_STATUS ecastStatus = (MC_QuestDef.E_CAST_STATUS)castStatus.CAST_STATUS;
            switch (ecastStatus)
            {
                case MC_QuestDef.E_CAST_STATUS.DARKNESS:
                    // Example: min 20 and max 40 drawing 30 gives a hit chance of (100 - 30) / 100
                    // = 0.7.
                    ret = MC_BattleMaster.checkprobability((float)(100f - MC_BattleMaster.getRandom((float)castStatus.CAST_VALUE_MIN, (float)castStatus.CAST_VALUE_MAX)) / 100f);
                    break;
                default:
                    continue;
            }
        }
        return ret;
    }

    /// <summary>
    /// Applies every BUF_ATK and DEB_ATK entry to nAtk and ignores all other statuses. Each entry
    /// draws a value between CAST_VALUE_MIN and CAST_VALUE_MAX, negated for a debuff, and the
    /// effects add up in list order.
    /// </summary>
    public static int getAttack(int nAtk, List<L_TEMP_CAST_STATUS> listCastStatus)
    {
        int ret = nAtk;
        float calcValue;

        foreach (L_TEMP_CAST_STATUS castStatus in listCastStatus)
        {
            switch ((MC_QuestDef.E_CAST_STATUS)castStatus.CAST_STATUS)
            {
                case MC_QuestDef.E_CAST_STATUS.BUF_ATK:
                case MC_QuestDef.E_CAST_STATUS.DEB_ATK:
                    calcValue = getRandom((float)castStatus.CAST_VALUE_MIN, (float)castStatus.CAST_VALUE_MAX);
                    calcValue *= (castStatus.CAST_STATUS == (int)(MC_QuestDef.E_CAST_STATUS.DEB_ATK)) ? -1 : 1;
                    // Flat entries add the draw truncated toward zero: nAtk 100 with a debuff
                    // drawing 15.7 becomes 100 - 15 = 85. Percent entries scale CAST_VALUE, not
                    // nAtk, and round up: CAST_VALUE 200 with a buff drawing 15 adds 30, while a
                    // debuff drawing 15.2 adds ceil(-30.4) = -30.
                    if (castStatus.IS_PERCENT == (int)MC_QuestDef.PARAMETER_FORMAT.NORMAL)
                    {
                        ret += (int)calcValue;
                    }
                    else
                    {
                        ret += Mathf.CeilToInt(castStatus.CAST_VALUE * (calcValue / 100));
                    }
                    break;
            }
        }

        // Stacked debuffs can push the total below zero, so the result is clamped to keep it at 0
        // or above.
        if (ret <= 0)
        {
            ret = 0;
        }
        return ret;
    }

    /// <summary>
    /// Follows the same rules as getAttack, but only BUF_DEF and DEB_DEF entries change nDef, and
    /// the total is clamped at 0.
    /// </summary>
    public static int getDefense(int nDef, List<L_TEMP_CAST_STATUS> listCastStatus)
    {
        int ret = nDef;
        float calcValue;

        foreach (L_TEMP_CAST_STATUS castStatus in listCastStatus)
        {
            switch ((MC_QuestDef.E_CAST_STATUS)castStatus.CAST_STATUS)
            {
                case MC_QuestDef.E_CAST_STATUS.BUF_DEF:
                case MC_QuestDef.E_CAST_STATUS.DEB_DEF:
                    calcValue = getRandom((float)castStatus.CAST_VALUE_MIN, (float)castStatus.CAST_VALUE_MAX);
                    calcValue *= (castStatus.CAST_STATUS == (int)(MC_QuestDef.E_CAST_STATUS.DEB_DEF)) ? -1 : 1;
                    if (castStatus.IS_PERCENT == (int)MC_QuestDef.PARAMETER_FORMAT.NORMAL)
                    {
                        ret += (int)calcValue;
                    }
                    else
                    {
                        ret += Mathf.CeilToInt(castStatus.CAST_VALUE * (calcValue / 100));
                    }
                    break;
            }
        }

        if (ret <= 0)
        {
            ret = 0;
        }
        return ret;
    }

    /// <summary>
    /// Normal-attack damage is nAtk, doubled on a critical, times min(nAtk / nDef, 1), times a
    /// random spread, halved for a combo, then rounded up. Example without a critical or combo:
    /// nAtk 80, nDef 100 and a spread of 1.05 give ceil(80 * 0.8 * 1.05) = ceil(67.2) = 68.
    /// </summary>
    public static int mathDamageValue(int nAtk, int nDef, float fCritical, bool bCombo)
    {
        float fDamage;
        float fCriticalRatio = 0;

        // If the setting does not parse, TryParse leaves 0 and criticals are disabled. Otherwise
        // the critical chance is the setting times fCritical, for example 0.1 * 0.5 = 0.05.
        float.TryParse(Singleton<MC_CommonSetting>.getInstance.Get("BATTLE_DEFAULT_CRITICAL_RATIO"), out fCriticalRatio);

        if (0 < fCriticalRatio && 0 < fCritical)
        {
            if (MC_BattleMaster.checkprobability(fCriticalRatio * fCritical))
            {
                // クリティカルヒットです
                fDamage = nAtk * 2.0f;
            }
            else
            {
                fDamage = nAtk * 1.0f;
            }
        }
        else
        {
            fDamage = nAtk * 1.0f;
        }

        // The ratio uses the unmodified nAtk and only ever reduces damage: attacks at or above the
        // defence keep the full value. Float division means nDef 0 with a positive nAtk gives
        // infinity, which the cap turns into 1.
        float fRatio = (float)nAtk / nDef;
        fRatio = fRatio < 1 ? fRatio : 1;

        float fDamageDeflection;
        float fDamageHigh;

        // Both bounds are read from the same setting, so a value of 10 gives a symmetric spread
        // drawn from [0.9, 1.1]; an unparsable value gives 0 and a fixed factor of 1.
        float.TryParse(Singleton<MC_CommonSetting>.getInstance.Get("BATTLE_NORMAL_ATTACK_DAMAGE_DEFLECTION"), out fDamageDeflection);
        float.TryParse(Singleton<MC_CommonSetting>.getInstance.Get("BATTLE_NORMAL_ATTACK_DAMAGE_DEFLECTION"), out fDamageHigh);

        fDamageDeflection = 1.0f - (fDamageDeflection / 100.0f);
        fDamageHigh = 1.0f + (fDamageHigh / 100.0f);

        float fDeflection = UnityEngine.Random.Range(fDamageDeflection, fDamageHigh);
        return (Mathf.CeilToInt(fDamage * fRatio * fDeflection * (bCombo ? 0.5f : 1.0f)));
    }

    /// <summary>
    /// Damage for a fixed amount is nDamage times min(nDamage / nDef, 1), halved for a combo, then
    /// rounded up, with no random spread. nDamage 50 against nDef 200 gives ceil(12.5) = 13, or
    /// ceil(6.25) = 7 as a combo; with nDef at 0 or below the full amount applies.
    /// </summary>
    public static int mathDamageValue_fixing(int nDamage, int nDef, bool bCombo)
    {
        float fDamage = (float)nDamage;

        float fRatio;
        float fDeflection;

        if (0 < nDef)
        {
            fRatio = (float)nDamage / nDef;
            fRatio = fRatio < 1 ? fRatio : 1;
            fDeflection = 1;
        }
        else
        {
            fRatio = 1;
            fDeflection = 1;
        }
        return (Mathf.CeilToInt(fDamage * fRatio * fDeflection * (bCombo ? 0.5f : 1.0f)));
    }

    /// <summary>
    /// Returns the bonus amount fValue * VALUE when the avatar skill applies to the requested
    /// effect, and 0 otherwise. It also returns 0 when eScene is NONE, or when eScene is QUEST or
    /// BATTLE and the skill's SCENE equals that same scene.
    /// </summary>
    public static float getAvatarSkillParamater(float fValue, int nAmount, MC_QuestDef.E_SKILL eSkillType, MC_QuestDef.E_SCENE eScene, L_TEMP_AVATAR_SKILL cLavatarSkill)
    {
        float fRet = 0.0f;

        if (eScene == MC_QuestDef.E_SCENE.NONE)
        {
            return fRet;
        }
        else if (eScene == MC_QuestDef.E_SCENE.QUEST && (int)cLavatarSkill.SCENE == (int)MC_QuestDef.E_SCENE.QUEST)
        {
            return fRet;
        }
        else if (eScene == MC_QuestDef.E_SCENE.BATTLE && (int)cLavatarSkill.SCENE == (int)MC_QuestDef.E_SCENE.BATTLE)
        {
            return fRet;
        }

        // An nAmount of 99 switches ATK, REPEAT_ATTACK and HEAL to the VICTORY_ATK,
        // VICTORY_REPEAT_ATK and VICTORY_HEAL target parameters; any other value uses the plain
        // ATK, REPEAT_ATK and HEAL ones. For example, fValue 100 with VALUE 0.2 yields 20.
        if (nAmount != 99)
        {
            switch (eSkillType)
            {
                case MC_QuestDef.E_SKILL.ATK:
                    if (cLavatarSkill.TARGET_PARAMATER == (int)MC_QuestDef.E_SKILL_TARGET_PARAM_TYPE.ATK)
                    {
                        fRet = fValue * cLavatarSkill.VALUE;
                    }
                    break;
                case MC_QuestDef.E_SKILL.REPEAT_ATTACK:
                    if (cLavatarSkill.TARGET_PARAMATER == (int)MC_QuestDef.E_SKILL_TARGET_PARAM_TYPE.REPEAT_ATK)
                    {
                        fRet = fValue * cLavatarSkill.VALUE;
                    }
                    break;
                case MC_QuestDef.E_SKILL.HEAL:
                    if (cLavatarSkill.TARGET_PARAMATER == (int)MC_QuestDef.E_SKILL_TARGET_PARAM_TYPE.HEAL)
                    {
                        fRet = fValue * cLavatarSkill.VALUE;
                    }
                    break;
                // The cooldown, skill point, buff, debuff and ailment skill types produce no bonus
                // here, so they return 0.
                case MC_QuestDef.E_SKILL.PLUS_COOLTIME:
                    break;
                case MC_QuestDef.E_SKILL.MINUS_COOLTIME:
                    break;
                case MC_QuestDef.E_SKILL.PLUS_SKILLPOINT:
                    break;
                case MC_QuestDef.E_SKILL.MINUS_SKILLPOINT:
                    break;
                case MC_QuestDef.E_SKILL.BUFF:
                    break;
                case MC_QuestDef.E_SKILL.DEBUFF:
                    break;
                case MC_QuestDef.E_SKILL.COUNTER_ATTACK:
                    break;
                case MC_QuestDef.E_SKILL.POISON:
                    break;
                case MC_QuestDef.E_SKILL.DEADLY_POISON:
                    break;
                case MC_QuestDef.E_SKILL.FREEZE:
                    break;
                case MC_QuestDef.E_SKILL.DARKNESS:
                    break;
                // Passive tile damage checks SKILL_TYPE instead of TARGET_PARAMATER, and the
                // general PASSIVE_TILE_DAMAGE request accepts both the D and S variants. These two
                // cases are the same in both branches of nAmount.
                case MC_QuestDef.E_SKILL.PASSIVE_TILE_DAMAGE_S:
                    if (cLavatarSkill.SKILL_TYPE == (int)MC_QuestDef.E_PASSIVE_SKILL_TYPE.TILE_DAMAGE_S)
                    {
                        fRet = fValue * cLavatarSkill.VALUE;
                    }
                    break;
                case MC_QuestDef.E_SKILL.PASSIVE_TILE_DAMAGE:
                    if (cLavatarSkill.SKILL_TYPE == (int)MC_QuestDef.E_PASSIVE_SKILL_TYPE.TILE_DAMAGE_D ||
                        cLavatarSkill.SKILL_TYPE == (int)MC_QuestDef.E_PASSIVE_SKILL_TYPE.TILE_DAMAGE_S)
                    {
                        fRet = fValue * cLavatarSkill.VALUE;
                    }
                    break;
            }
        }
        else
        {
            switch (eSkillType)
            {
                case MC_QuestDef.E_SKILL.ATK:
                    if (cLavatarSkill.TARGET_PARAMATER == (int)MC_QuestDef.E_SKILL_TARGET_PARAM_TYPE.VICTORY_ATK)
                    {
                        fRet = fValue * cLavatarSkill.VALUE;
                    }
                    break;
                case MC_QuestDef.E_SKILL.REPEAT_ATTACK:
                    if (cLavatarSkill.TARGET_PARAMATER == (int)MC_QuestDef.E_SKILL_TARGET_PARAM_TYPE.VICTORY_REPEAT_ATK)
                    {
                        fRet = fValue * cLavatarSkill.VALUE;
                    }
                    break;
                case MC_QuestDef.E_SKILL.HEAL:
                    if (cLavatarSkill.TARGET_PARAMATER == (int)MC_QuestDef.E_SKILL_TARGET_PARAM_TYPE.VICTORY_HEAL)
                    {
                        fRet = fValue * cLavatarSkill.VALUE;
                    }
                    break;
                case MC_QuestDef.E_SKILL.PLUS_COOLTIME:
                    break;
                case MC_QuestDef.E_SKILL.MINUS_COOLTIME:
                    break;
                case MC_QuestDef.E_SKILL.PLUS_SKILLPOINT:
                    break;
                case MC_QuestDef.E_SKILL.MINUS_SKILLPOINT:
                    break;
                case MC_QuestDef.E_SKILL.BUFF:
                    break;
                case MC_QuestDef.E_SKILL.DEBUFF:
                    break;
                case MC_QuestDef.E_SKILL.COUNTER_ATTACK:
                    break;
                case MC_QuestDef.E_SKILL.POISON:
                    break;
                case MC_QuestDef.E_SKILL.DEADLY_POISON:
                    break;
                case MC_QuestDef.E_SKILL.FREEZE:
                    break;
                case MC_QuestDef.E_SKILL.DARKNESS:
                    break;
                case MC_QuestDef.E_SKILL.PASSIVE_TILE_DAMAGE_S:
                    if (cLavatarSkill.SKILL_TYPE == (int)MC_QuestDef.E_PASSIVE_SKILL_TYPE.TILE_DAMAGE_S)
                    {
                        fRet = fValue * cLavatarSkill.VALUE;
                    }
                    break;
                case MC_QuestDef.E_SKILL.PASSIVE_TILE_DAMAGE:
                    if (cLavatarSkill.SKILL_TYPE == (int)MC_QuestDef.E_PASSIVE_SKILL_TYPE.TILE_DAMAGE_D ||
                        cLavatarSkill.SKILL_TYPE == (int)MC_QuestDef.E_PASSIVE_SKILL_TYPE.TILE_DAMAGE_S)
                    {
                        fRet = fValue * cLavatarSkill.VALUE;
                    }
                    break;
            }
        }

        return fRet;
    }

    /// <summary>
    /// Fills a new L_TEMP_CAST_STATUS from the arguments and passes it, with nIdx and false, to
    /// onCastStatus, then returns whatever that callback returns; storing the status is left to the
    /// callback. The nSkillId argument is stored in SKILL_LV.
    /// </summary>
    public static float addCastStatus(
        MC_QuestDef.E_CHARA_TYPE eChara, int nEnemyId, int nIdx, string sSkillGrowthId, int nSkillId,
        MC_QuestDef.E_SKILL eSkillType, MC_QuestDef.E_SKILL_TARGET_PARAM_TYPE eCastParameter,
        float fCastValue, float fCastValueMin, float fCastValueMax, float fCastValueEffect,
        int bParcent, int nTurn, int nNormalizeProbability, Func<int, L_TEMP_CAST_STATUS, bool, float> onCastStatus
    )
    {
        L_TEMP_CAST_STATUS tmpStatus = new L_TEMP_CAST_STATUS();

        tmpStatus.SKILL_GROWTH_ID = sSkillGrowthId;
        tmpStatus.SKILL_LV = nSkillId;
        tmpStatus.CAST_CHARACTER = (int)eChara;
        tmpStatus.CAST_ENEMY_ID = nEnemyId;
        tmpStatus.CAST_CHARACTER_IDX = nIdx;

        // BUFF and DEBUFF map to an ATK or DEF status only for those two target parameters. Any
        // other parameter, like any skill type without a case here, leaves CAST_STATUS unassigned.
        switch (eSkillType)
        {
            case MC_QuestDef.E_SKILL.BUFF:
                if (eCastParameter == MC_QuestDef.E_SKILL_TARGET_PARAM_TYPE.ATK) { tmpStatus.CAST_STATUS = (int)MC_QuestDef.E_CAST_STATUS.BUF_ATK; }
                if (eCastParameter == MC_QuestDef.E_SKILL_TARGET_PARAM_TYPE.DEF) { tmpStatus.CAST_STATUS = (int)MC_QuestDef.E_CAST_STATUS.BUF_DEF; }
                break;
            case MC_QuestDef.E_SKILL.DEBUFF:
                if (eCastParameter == MC_QuestDef.E_SKILL_TARGET_PARAM_TYPE.ATK) { tmpStatus.CAST_STATUS = (int)MC_QuestDef.E_CAST_STATUS.DEB_ATK; }
                if (eCastParameter == MC_QuestDef.E_SKILL_TARGET_PARAM_TYPE.DEF) { tmpStatus.CAST_STATUS = (int)MC_QuestDef.E_CAST_STATUS.DEB_DEF; }
                break;
            case MC_QuestDef.E_SKILL.COUNTER_ATTACK:
                tmpStatus.CAST_STATUS = (int)MC_QuestDef.E_CAST_STATUS.COUNTER;
                break;
            case MC_QuestDef.E_SKILL.POISON:
                tmpStatus.CAST_STATUS = (int)MC_QuestDef.E_CAST_STATUS.POIZON;
                break;
            case MC_QuestDef.E_SKILL.DEADLY_POISON:
                tmpStatus.CAST_STATUS = (int)MC_QuestDef.E_CAST_STATUS.DEADLY_POIZON;
                break;
            case MC_QuestDef.E_SKILL.FREEZE:
                tmpStatus.CAST_STATUS = (int)MC_QuestDef.E_CAST_STATUS.FREEZE;
                break;
            case MC_QuestDef.E_SKILL.DARKNESS:
                tmpStatus.CAST_STATUS = (int)MC_QuestDef.E_CAST_STATUS.DARKNESS;
                break;
        }
        tmpStatus.CAST_VALUE = fCastValue;
        tmpStatus.CAST_VALUE_MIN = fCastValueMin;
        tmpStatus.CAST_VALUE_MAX = fCastValueMax;
        tmpStatus.CAST_VALUE_EFFECT = fCastValueEffect;
        tmpStatus.IS_PERCENT = bParcent;
        tmpStatus.TURN = nTurn;
        tmpStatus.NORMALIZE_PROBABILITY = nNormalizeProbability;

        // With a positive continuation percentage the turn count is fixed at 1 and
        // courseCastStatus does not decrement it, so the status lasts until a roll or
        // releaseCastStatus sets TURN to 0.
        if (0 < tmpStatus.NORMALIZE_PROBABILITY)
        {
            // 継続確率が設定されていたら自動消滅はオフ
            tmpStatus.TURN = 1;
        }

        return(onCastStatus(nIdx, tmpStatus, false));
    }

    /// <summary>
    /// Reports whether any entry carries exactly this status; a null list counts as having none.
    /// The group values ALL, BUFF and DEBUFF match only entries stored with that same value.
    /// </summary>
    public static bool isCastStatus(MC_QuestDef.E_CAST_STATUS eCastStatus,
        List<L_TEMP_CAST_STATUS> listCastStatus)
    {
        if (listCastStatus == null)
        {
            return false;
        }
        for (int i = 0; i < listCastStatus.Count; i++)
        {
            if ((int)eCastStatus == listCastStatus[i].CAST_STATUS)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Ages every status by one step in place and returns the same list; no entries are removed
    /// here. A turn-based entry goes from TURN 3 to 2, and from 0 to -1 if it is still in the list.
    /// An entry with NORMALIZE_PROBABILITY 30 keeps its TURN but has a 30% chance on each call of
    /// having it set to 0.
    /// </summary>
    public static List<L_TEMP_CAST_STATUS> courseCastStatus(List<L_TEMP_CAST_STATUS> listCastStatus)
    {
        for (int i = 0; i < listCastStatus.Count; i++)
        {
            if (0 < listCastStatus[i].NORMALIZE_PROBABILITY)
            {
                // 継続確率が設定されていたらターン数はデクリメントしない
                if (MC_BattleMaster.checkprobability((float)listCastStatus[i].NORMALIZE_PROBABILITY / 100f))
                {
                    listCastStatus[i].TURN = 0;
                }
            }
            else
            {
                listCastStatus[i].TURN--;
            }

        }
        return listCastStatus;
    }

    /// <summary>
    /// Ends statuses in place by setting TURN to 0, without removing entries. Each argument is ALL
    /// (every entry), BUFF (attack and defence buffs plus COUNTER), DEBUFF (attack and defence
    /// debuffs, both poisons, DARKNESS and FREEZE) or a single status matched exactly. Several may
    /// be passed together, and an empty argument list changes nothing.
    /// </summary>
    public static List<L_TEMP_CAST_STATUS> releaseCastStatus(List<L_TEMP_CAST_STATUS> listCastStatus,
        params MC_QuestDef.E_CAST_STATUS[] eCastStatus)
    {
        for (int i = 0; i < listCastStatus.Count; i++)
        {
            int nMaxArg = eCastStatus.Length;
            for (int n = 0; n < nMaxArg; n++)
            {
                if (eCastStatus[n] == MC_QuestDef.E_CAST_STATUS.ALL)
                {
                    listCastStatus[i].TURN = 0;
                }
                else if (eCastStatus[n] == MC_QuestDef.E_CAST_STATUS.BUFF)
                {
                    switch ((MC_QuestDef.E_CAST_STATUS)listCastStatus[i].CAST_STATUS)
                    {
                        case MC_QuestDef.E_CAST_STATUS.BUF_ATK:
                        case MC_QuestDef.E_CAST_STATUS.BUF_DEF:
                        case MC_QuestDef.E_CAST_STATUS.COUNTER:
                            listCastStatus[i].TURN = 0;
                            break;
                    }
                }
                else if (eCastStatus[n] == MC_QuestDef.E_CAST_STATUS.DEBUFF)
                {
                    switch ((MC_QuestDef.E_CAST_STATUS)listCastStatus[i].CAST_STATUS)
                    {
                        case MC_QuestDef.E_CAST_STATUS.DEB_ATK:
                        case MC_QuestDef.E_CAST_STATUS.DEB_DEF:
                        case MC_QuestDef.E_CAST_STATUS.POIZON:
                        case MC_QuestDef.E_CAST_STATUS.DEADLY_POIZON:
                        case MC_QuestDef.E_CAST_STATUS.DARKNESS:
                        case MC_QuestDef.E_CAST_STATUS.FREEZE:
                            listCastStatus[i].TURN = 0;
                            break;
                    }
                }
                else if ((int)eCastStatus[n] == listCastStatus[i].CAST_STATUS)
                {
                    listCastStatus[i].TURN = 0;
                }
            }
        }
        return listCastStatus;
    }

    /// <summary>
    /// Removes each L_TEMP table listed below from MC_LocalData, among them the cast statuses,
    /// deck, enemies, drops and stage data.
    /// </summary>
    public static void removeQuestLocalData()
    {
        Singleton<MC_LocalData>.getInstance.removeData<L_TEMP_AVATAR_SKILL>();
        Singleton<MC_LocalData>.getInstance.removeData<L_TEMP_BATTLE_SKILL>();
        Singleton<MC_LocalData>.getInstance.removeData<L_TEMP_BATTLE_SYMBOL>();
        Singleton<MC_LocalData>.getInstance.removeData<L_TEMP_BONUS_CHARACTER>();
        Singleton<MC_LocalData>.getInstance.removeData<L_TEMP_BONUS_SYMBOL>();
        Singleton<MC_LocalData>.getInstance.removeData<L_TEMP_BONUS_VOLUME>();
        Singleton<MC_LocalData>.getInstance.removeData<L_TEMP_CAST_STATUS>();
        Singleton<MC_LocalData>.getInstance.removeData<L_TEMP_COIN>();
        Singleton<MC_LocalData>.getInstance.removeData<L_TEMP_DECK>();
        Singleton<MC_LocalData>.getInstance.removeData<L_TEMP_ENEMY>();
        Singleton<MC_LocalData>.getInstance.removeData<L_TEMP_ENEMY_DETAIL>();
        Singleton<MC_LocalData>.getInstance.removeData<L_TEMP_ENEMY_DROP>();
        Singleton<MC_LocalData>.getInstance.removeData<L_TEMP_EVENT_POINT>();
        Singleton<MC_LocalData>.getInstance.removeData<L_TEMP_GET_ITEM>();
        Singleton<MC_LocalData>.getInstance.removeData<L_TEMP_NOTE>();
        Singleton<MC_LocalData>.getInstance.removeData<L_TEMP_RECOVERY>();
        Singleton<MC_LocalData>.getInstance.removeData<L_TEMP_SIGNBOARD>();
        Singleton<MC_LocalData>.getInstance.removeData<L_TEMP_SKILL>();
        Singleton<MC_LocalData>.getInstance.removeData<L_TEMP_SKILL_UPPER>();
        Singleton<MC_LocalData>.getInstance.removeData<L_TEMP_STAGE>();
        Singleton<MC_LocalData>.getInstance.removeData<L_TEMP_STATUS>();
        Singleton<MC_LocalData>.getInstance.removeData<L_TEMP_TREASURE>();
    }

    /// <summary>
    /// The track is chosen by name, Music_ followed by nNoteLv, so level 3 loads Music_3 from
    /// sAssetPath.
    /// </summary>
    public static void playBgm(int nNoteLv, string sAssetPath)
    {
        Singleton<MC_Sound>.getInstance.loadPlayBGM(string.Format("Music_{0}", nNoteLv), sAssetPath, 2f);
    }

    public static void playSe(MC_QuestDef.E_SE eSe)
    {
        // The enum's integer value indexes SE_NAME, so the order of E_SE must match that array.
        Singleton<MC_Sound>.getInstance.loadPlaySE(MC_QuestDef.SE_NAME[(int)eSe]);
    }

    /// <summary>
    /// 確認ダイアログの表示
    /// </summary>
    public static void drawWindow(string sWinName, MC_WindowMng.OnButtonClick onClick)
    {
        // Every dialog gets the same left, right and centre button labels and click sounds; only
        // the title, message, button count and escape entry vary by name.
        Dictionary<string, string> dicParam = new Dictionary<string, string>();
        dicParam.Add(MC_WindowMng.KEY_L_BTN, "いいえ");
        dicParam.Add(MC_WindowMng.KEY_R_BTN, "はい");
        dicParam.Add(MC_WindowMng.KEY_C_BTN, "ＯＫ");
        dicParam.Add(MC_WindowMng.KEY_SE_L_CLICK, "ClickSound_Cancel");
        dicParam.Add(MC_WindowMng.KEY_SE_R_CLICK, "ClickSound_OK");
        dicParam.Add(MC_WindowMng.KEY_SE_C_CLICK, "ClickSound_OK");
        dicParam.Add(MC_WindowMng.KEY_SE_CLOSE, "ClickSound_Cancel");

        // Two buttons is the default; only Win_NotMikuCoin switches to a single button.
        MC_WindowMng.E_BTN_TYPE bt = MC_WindowMng.E_BTN_TYPE.TWO;

        switch (sWinName)
        {
            case "Win_QuestRetire":
                {
                    dicParam.Add(MC_WindowMng.KEY_TITLE, "クエストのリタイア");
                    dicParam.Add(MC_WindowMng.KEY_MESSAGE, "クエストをリタイアします。\nよろしいですか？");
                }
                break;
            case "Win_ReQuestRetire":
                {
                    dicParam.Add(MC_WindowMng.KEY_TITLE, "クエストのリタイア");
                    dicParam.Add(MC_WindowMng.KEY_MESSAGE, "取得したアイテム、経験値、\nGPなどが失われてしまいます。\n\n本当にリタイアしても\nよろしいですか？");
                }
                break;
            case "Win_Continue":
                {
                    dicParam.Add(MC_WindowMng.KEY_TITLE, "バトルに負けちゃった！");
                    // The message embeds the player's coin count from MC_User.GetUserStone at the
                    // moment the dialog opens, and only this dialog sets KEY_ENABLE_ESCAPE to "0".
                    dicParam.Add(MC_WindowMng.KEY_MESSAGE, string.Format("ＨＰがゼロになりました。\nミクコインを１枚消費して\n復活できます。\n復活しますか？\n所持ミクコイン：{0}枚", MC_User.GetUserStone()));
                    dicParam.Add(MC_WindowMng.KEY_ENABLE_ESCAPE, "0");
                }
                break;
            case "Win_ReContinue":
                {
                    dicParam.Add(MC_WindowMng.KEY_TITLE, "バトルに負けちゃった！");
                    dicParam.Add(MC_WindowMng.KEY_MESSAGE, "クエストで入手したアイテムや\n経験値、ＧＰは放棄されます。\n本当によろしいですか？");
                }
                break;
            case "Win_UseMikuCoin":
                {
                    dicParam.Add(MC_WindowMng.KEY_TITLE, "バトルに負けちゃった！");
                    dicParam.Add(MC_WindowMng.KEY_MESSAGE, "ミクコインを１枚消費します。\nよろしいですか？");
                }
                break;
            case "Win_NotMikuCoin":
                {
                    dicParam.Add(MC_WindowMng.KEY_TITLE, "バトルに負けちゃった！");
                    dicParam.Add(MC_WindowMng.KEY_MESSAGE, "ミクコインが不足しています！");
                    bt = MC_WindowMng.E_BTN_TYPE.ONE;
                }
                break;
            case "Win_BattleRetire":
                {
                    dicParam.Add(MC_WindowMng.KEY_TITLE, "クエストのリタイア");
                    dicParam.Add(MC_WindowMng.KEY_MESSAGE, "クエストをリタイアします。\nよろしいですか？");
                }
                break;
            case "Win_ReBattleRetire":
                {
                    dicParam.Add(MC_WindowMng.KEY_TITLE, "クエストのリタイア");
                    dicParam.Add(MC_WindowMng.KEY_MESSAGE, "取得したアイテム、経験値、GPなどが失われてしまいます。\n本当にリタイアしてもよろしいですか？");
                }
                break;
        }

        // An unlisted window name still opens, with no title or message entries. The same onClick
        // is passed for all three button handlers.
        Singleton<MC_WindowMng>.getInstance.addCommonPrefab(MC_WindowMng.E_ADD_MODE.CHANGE, sWinName, dicParam, bt, 0f, onClick, onClick, onClick, null);
    }
}
