using UnityEngine;

public enum AreaType
{
	/// <summary>
	/// None is the first member, so it is the default value.
	/// </summary>
	None,   // なし
	Normal, // 通常エリア
	Event,	// イベントエリア
}
