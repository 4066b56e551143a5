using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// デバッグメニューシーンDebugAvatar
/// </summary>
public class DebugAvatar : SceneBase
{
}
