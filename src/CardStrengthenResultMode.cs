using UnityEngine;

public enum CardStrengthenResultMode
{
    /// <summary>
    /// Mix is the first member, so it is the default value.
    /// </summary>
    Mix,                                // 能力強化
    LimitBreak,                         // 限界突破
    AfterMix = Mix,                     // result page after a mix
}
