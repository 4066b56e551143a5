using UnityEngine;

public enum CardEnhanceResultType
{
    /// <summary>
    /// Small is the first member, so it is the default value.
    /// </summary>
    Small,                             // 小合成結果表示
    Medium,                             // 中合成結果表示
    Large,                              // 大合成結果表示
    Success,                            // plain success: success voice
}
