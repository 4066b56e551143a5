/*
 * Attaches a single integer present ID to a GameObject as a component.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 受け取ったプレゼント情報保存用コンポーネント
/// </summary>
public class ReceiveItemInfoComponent : MonoBehaviour
{
	/// <summary>
	/// Zero until set in the Inspector or by code.
	/// </summary>
	public int presentId;
}
