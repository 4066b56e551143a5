using UnityEngine;

public enum SceneNames
{
    /// <summary>
    /// MyRoom is 0, so it is the default value.
    /// </summary>
    MyRoom = 0,
    AvatarChange,
    AvatarCharacterChange,
    AvatarRankUp,
    AvatarBox,
    AvatarBook,
    AvatarRecycle,
    Gacha
}
