using UnityEngine;

public enum ClickSoundType
{
    /// <summary>
    /// None is 0, so it is the default value.
    /// </summary>
    None,               //無音
    OK,                 //決定SE
    Cancel,             //キャンセルSE
    NONE = None,
}
